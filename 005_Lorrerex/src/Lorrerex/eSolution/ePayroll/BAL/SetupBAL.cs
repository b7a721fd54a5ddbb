/*
 * Business-layer operations for payroll setup. It reads a setup parameter and lists and updates
 * inactive-staff pay-period settings, writing an audit row for each changed value. It finds
 * inactive employees over a window of monthly M and E cycles and terminates them with progression,
 * service and employment records. It also loads or replaces wage matrices. Every method works
 * through the inherited dbconnect field: when it is null the method opens its own connection (plus
 * a transaction for writes) and closes it in finally, and when it is set the method reuses it and
 * leaves commit and close to whoever opened it. This lets UpdateInactive, UpdateAuditInactive and
 * LoadInactiveByID share one connection and one transaction when one calls the others.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;




namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// In each method the local bTransact records that the method opened dbconnect itself. Only
    /// then does it commit, roll back or close, and it resets dbconnect to null afterwards so the
    /// next call on this instance opens a fresh connection.
    /// </summary>
    public class SetupBAL : BaseBAL, EpayrollServiceLibrary.ISetupBAL
    {
        #region Constructor
        /// <summary>
        /// With no connection supplied, each method call opens and closes a connection of its own.
        /// </summary>
        public SetupBAL() { }
        /// <summary>
        /// Hands an existing connection to the base class, so methods run on it and leave commit,
        /// rollback and close to the caller that owns it.
        /// </summary>
        public SetupBAL(DbConnect dbconnect) : base(dbconnect) { }
        #endregion

        #region Load Setup Param
        /// <summary>
        /// Returns whatever ESETUP0DAL.LoadSetupParam yields for eSetup0. Unlike most methods here,
        /// it does not copy accesstoken.IsEncrypt onto the connection before opening it.
        /// </summary>
        public string LoadSetupParam(ESetup0 eSetup0, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ESETUP0DAL esetup0DAL = new ESETUP0DAL();

            bool bTransact = false;
            string ProductType = string.Empty;
            try
            {
                // Null means no caller-owned connection, so this call opens one and is responsible
                // for closing it in finally.
                if (dbconnect == null)
                {
                    bTransact = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbtoken);
                }

                ProductType = esetup0DAL.LoadSetupParam(eSetup0, dbconnect);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                esetup0DAL = null;

                // Only a connection opened by this call is closed and cleared; a shared one stays
                // open for its owner.
                if (bTransact)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return ProductType;
        }
        #endregion

        #region Inactive Admin

        #region Load By Function

        /// <summary>
        /// Returns every inactive-settings row converted to Inactive objects. When the query gives
        /// no rows, the list still holds one default Inactive, so callers can always read element
        /// 0.
        /// </summary>
        public List<Inactive> LoadInactive(AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            InactiveDAL dal = new InactiveDAL();
            List<Inactive> resultList = new List<Inactive>();

            bool bTransact = false;
            try
            {
                // The token's encryption flag is applied to a shared connection as well as a new
                // one, so it always follows the current caller's token.
                if (dbconnect != null) dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconnect == null)
                {
                    bTransact = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                }
                                
                DataTable dt = dal.Load(dbconnect);
                if (dt != null && dt.Rows.Count > 0)
                {
                    resultList = (List<Inactive>)CollectionHelper.ConvertTo<Inactive>(dt);
                }
                else
                {
                    // Placeholder element for the empty case, keeping the list non-empty.
                    resultList.Add(new Inactive());
                }
                dt.Dispose();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;

                if (bTransact)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return resultList;
        }

        /// <summary>
        /// Returns the first row found for ID as an Inactive, or a new default Inactive when
        /// nothing matches. UpdateAuditInactive relies on this to read the stored values before
        /// they are changed.
        /// </summary>
        public Inactive LoadInactiveByID(int ID, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            InactiveDAL dal = new InactiveDAL();
            Inactive result = new Inactive();

            bool bTransact = false;
            try
            {
                if (dbconnect != null) dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconnect == null)
                {
                    bTransact = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                }

                DataTable dt = dal.LoadbyID(ID, dbconnect);
                if (dt != null && dt.Rows.Count > 0)
                {
                    result = CollectionHelper.ConvertTo<Inactive>(dt)[0];
                }

                dt.Dispose();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;

                if (bTransact)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return result;
        }

        #endregion

        #region Update
        /// <summary>
        /// Saves the pay period of each list item. When this method opens the connection, all
        /// updates and their audit rows are committed together, or on any exception all of them are
        /// rolled back.
        /// </summary>
        public void UpdateInactive(List<Inactive> listobj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            InactiveDAL dal = new InactiveDAL();

            bool bTransact = false;
            try
            {
                if (dbconnect == null)
                {
                    bTransact = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                    // The transaction is begun before the loop so that UpdateAuditInactive and
                    // LoadInactiveByID find dbconnect already set and join it instead of opening
                    // their own.
                    dbconnect.TransBegin();
                }

                // An empty list commits an empty transaction and returns without writing anything.
                if (listobj.Count > 0)
                {
                    Inactive obj;
                    for (int i = 0; i < listobj.Count; i++)
                    {
                        // Only ID and PAY_PERIOD are copied, so the update covers just those two
                        // values. The audit reads period, cycle and code from the full list item.
                        obj = new Inactive();
                        obj.PAY_PERIOD = listobj[i].PAY_PERIOD;
                        obj.ID = listobj[i].ID;
                        // The audit call comes before dal.Update so that LoadInactiveByID still
                        // returns the stored PAY_PERIOD as the old value. Swapping these two lines
                        // would compare the new value with itself and write no audit row.
                        UpdateAuditInactive(listobj[i], accesstoken);
                        dal.Update(obj, dbconnect);
                    }
                }

                // Commit only if this method began the transaction; a caller-owned transaction is
                // committed by its owner.
                if (bTransact) dbconnect.TransCommit();
            }
            catch (Exception ex)
            {
                if (bTransact) dbconnect.TransRollback();
                throw ex;
            }
            finally
            {
                dal = null;

                if (bTransact)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }
        #endregion

        #region AUDIT TRAIL

        /// <summary>
        /// Writes one Audit row per listed field whose value differs between obj and the stored
        /// record for obj.ID. Names in listTable are matched to property names case-insensitively.
        /// A name containing a dot, such as Parent.Child, is read from a nested property, and a
        /// plain name from a property of obj itself. Only Pay_Period is listed, so at most one row
        /// is written per call.
        /// </summary>
        protected void UpdateAuditInactive(Inactive obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            List<string> listTable = new List<string>();
            listTable.Add("Pay_Period");

            bool bTransact = false;

            try
            {
                if (dbconnect != null) dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconnect == null)
                {
                    bTransact = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
                }

                Audit AO = new Audit();
                AuditDAL ADAL = new AuditDAL();

                Inactive oldobj = new Inactive();
                // Read through the same connection and, when called from UpdateInactive, before
                // the update runs, so it returns the value still stored. If no row has this ID,
                // the default Inactive supplies the old values.
                oldobj = LoadInactiveByID(obj.ID, accesstoken);

                if (obj != null)
                {
                    Type t = obj.GetType();
                    PropertyInfo[] itemProperties = t.GetProperties();

                    object valPros = null;
                    object oldvalPros = null;

                    for (int i = 0; i < listTable.Count; i++)
                    {
                        for (int j = 0; j < itemProperties.Length; j++)
                        {
                            valPros = null;
                            oldvalPros = null;

                            // Dotted names take this branch: the part before the dot picks a
                            // property of obj, and the part after picks a property of that
                            // property's type.
                            if (listTable[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (listTable[i].ToString().Trim().ToUpper().Split('.')[0] == itemProperties[j].Name.Trim().ToUpper())
                                {
                                    if (itemProperties[j].GetType().IsClass)
                                    {
                                        Type it = itemProperties[j].PropertyType;
                                        PropertyInfo[] itss = it.GetProperties();

                                        for (int k = 0; k < itss.Length; k++)
                                        {
                                            if (listTable[i].ToString().Trim().ToUpper().Split('.')[1] == itss[k].Name.Trim().ToUpper())
                                            {
                                                valPros = itss[k].GetValue(itemProperties[j].GetValue(obj, null), null);

                                                
                                                Type t2 = oldobj.GetType();
                                                PropertyInfo[] itemProperties2 = t2.GetProperties();

                                                // The old value is read at the same indexes j and k
                                                // from oldobj's property lists, which assumes oldobj
                                                // exposes the same properties in the same order as
                                                // obj.
                                                Type it2 = itemProperties2[j].PropertyType;
                                                PropertyInfo[] itss2 = it2.GetProperties();
                                                oldvalPros = itss2[k].GetValue(itemProperties2[j].GetValue(oldobj, null), null);

                                                break;

                                            }
                                        }

                                    }
                                    else
                                    {
                                        valPros = itemProperties[j].GetValue(obj, null);
                                        Type t2 = oldobj.GetType();
                                        PropertyInfo[] itemProperties2 = t2.GetProperties();
                                        oldvalPros = itemProperties2[j].GetValue(oldobj, null);
                                    }
                                }

                            }
                            else
                            {
                                // Plain names: "Pay_Period" upper-cased is PAY_PERIOD, which
                                // matches the PAY_PERIOD property; for every other property both
                                // values stay null.
                                if (listTable[i].ToString().Trim().ToUpper() == itemProperties[j].Name.Trim().ToUpper())
                                {
                                    valPros = itemProperties[j].GetValue(obj, null);
                                    oldvalPros = oldobj.GetType().GetProperties()[j].GetValue(oldobj, null);
                                }

                            }


                            // Nulls become empty strings, so unmatched properties, and null
                            // against empty, compare equal and produce no audit row.
                            if (valPros == null) valPros = "";
                            if (oldvalPros == null) oldvalPros = "";

                            // The comparison is on string forms. A new value 3 against an old 4
                            // gives "3" against "4", which is non-zero, so a row is written with
                            // NewValue 3, OldValue 4 and FieldName PAY_PERIOD.
                            if (valPros.ToString().CompareTo(oldvalPros.ToString()) != 0)
                            {
                                AO = new Audit();
                                AO.Empno = "";
                                AO.NewValue = valPros.ToString().Trim();
                                AO.OldValue = oldvalPros.ToString().Trim();
                                AO.Operation = "UPDATE";
                                AO.Description = "UPDATE INACTIVE STAFF LOA & TOIS";
                                AO.TranStamp = System.DateTime.Now;
                                AO.User.UserID = accesstoken.User.UserID;
                                AO.Period.Value = obj.Period.Value;
                                AO.Cycle.Code = obj.Period.sCycle;
                                AO.Otherdesciption = "Function ID [" + obj.CODE + "]";
                                AO.TableName = "Addresses";

                                // For dotted names the recorded field is the parent part only, so
                                // "PARENT.CHILD" is logged as PARENT.
                                if (listTable[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    AO.FieldName = listTable[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    AO.FieldName = listTable[i].ToString().Trim().ToUpper();
                                }

                                // Inserted on the same connection, so inside UpdateInactive's
                                // transaction the audit row commits or rolls back together with
                                // the update.
                                ADAL.InsertWithEmpNo(AO, dbconnect, false);

                            }

                        }


                    }
                }

                if (bTransact) dbconnect.TransCommit();
            }
            catch (Exception ex)
            {
                if (bTransact) dbconnect.TransRollback();
                throw ex;
            }
            finally
            {

                if (bTransact)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

        }

        #endregion

        #endregion

        #region Terminate Inactive Staff

        #region LOAD BAL

        /// <summary>
        /// Finds inactive-employee rows over the last PAY_PERIOD cycles before the login period and
        /// condenses them into at most one summary row, which carries a NO_OF_CYCLE count. The
        /// DataSet always holds exactly one table, possibly empty.
        /// </summary>
        public DataSet LoadTerminateInactive_Old(Query query, Inactive obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL dal = new PHtrxDAL();
            DataSet ds = new DataSet();

            bool bTransact = false;
            try
            {
                if (dbconnect != null) dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconnect == null)
                {
                    bTransact = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                }

                string StartPeriod = string.Empty;
                string EndPeriod = string.Empty;

                DataTable dt;
                DataTable dtPayCycle;
                // GetPayCycle lists M and E rows back from the login period, and only the last
                // PAY_PERIOD of them form the window. For example, period 202403 with cycle M and
                // PAY_PERIOD 4 gives five rows: 202401 M, 202401 E, 202402 M, 202402 E and 202403
                // M. The loop keeps 202401 E through 202403 M.
                dtPayCycle = GetPayCycle(obj.Period.Value, obj.Period.sCycle, obj.PAY_PERIOD);
                DataTable dtCycle = dtPayCycle.Clone();

                // A PAY_PERIOD larger than the generated row count makes the start index negative,
                // and Rows[a] then throws.
                for (int a = dtPayCycle.Rows.Count - obj.PAY_PERIOD; a < dtPayCycle.Rows.Count; a++)
                {
                    dtCycle.ImportRow(dtPayCycle.Rows[a]);
                }

                DateTime dtS = System.DateTime.ParseExact(obj.Period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                DateTime dtF = System.DateTime.ParseExact(dtS.Year.ToString() + dtS.Month.ToString().PadLeft(2, '0') + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-(obj.PAY_PERIOD - 1));

                // The first and last kept rows bound the period range passed to the DAL query; in
                // the example above, 202401 to 202403.
                if (dtCycle != null && dtCycle.Rows.Count > 0)
                {
                    StartPeriod = dtCycle.Rows[0]["PERIOD"].ToString();
                    EndPeriod = dtCycle.Rows[dtCycle.Rows.Count - 1]["PERIOD"].ToString();
                }

                dt = new DataTable();
                // The literal "ALL" searches every department; any other value goes to the
                // per-department query.
                if (obj.DEPARTMENT_CODE == "ALL")
                {
                    dt = dal.GetInActiveEmplyeeByPeriodAll(query, obj, StartPeriod, EndPeriod, dbconnect);
                }
                else
                {
                    dt = dal.GetInActiveEmplyeeByPeriodByDepartment(query, obj, StartPeriod, EndPeriod, dbconnect);
                }

                // dtCopy takes dt's columns plus NO_OF_CYCLE and is what gets returned, so with no
                // qualifying rows the result is an empty table with that schema.
                DataTable dtCopy = dt.Clone();

                if (dt != null && dt.Rows.Count > 0)
                {


                    DataColumn dc = new DataColumn("NO_OF_CYCLE", typeof(System.Int32));
                    dc.DefaultValue = 0;
                    dtCopy.Columns.Add(dc);

                    bool flag = false;

                    // With fewer rows than PAY_PERIOD, the analysis is skipped and the empty table
                    // is returned.
                    if (dt.Rows.Count >= obj.PAY_PERIOD)
                    {
                        string CheckPeriod = "";
                        string NextPeriod = "";

                        // Rows whose period and cycle pair is not in the window are deleted.
                        // Walking backwards keeps the indexes of rows not yet visited valid, and
                        // AcceptChanges then drops every row marked deleted.
                        for (int c = dt.Rows.Count - 1; c >= 0; c--)
                        {
                            string period = dt.Rows[c]["PERIOD"].ToString().Trim();
                            string cycle = dt.Rows[c]["CYCLE"].ToString().Trim();

                            var data = from x in dtCycle.AsEnumerable()
                                       where x["PERIOD"].ToString().Trim() == period && x["CYCLE"].ToString().Trim() == cycle
                                       select x;

                            if (data == null || data.Count() == 0)
                            {
                                dt.Rows[c].Delete();
                            }
                        }

                        dt.AcceptChanges();


                        bool IsMatch = false;

                        // Row 0's period is the reference for all gaps. At i == 0 it is compared
                        // with itself, giving 0 months, so flag becomes true whenever any row
                        // remains. Gaps are counted as year*12+month; for example, 202312 to
                        // 202402 is (2024-2023)*12 + 2 - 12 = 2.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i == 0)
                            {
                                CheckPeriod = dt.Rows[i]["PERIOD"].ToString();
                            }
                            if (i == 0)
                            {
                                NextPeriod = dt.Rows[i]["PERIOD"].ToString();
                                DateTime Firstdate = System.DateTime.ParseExact(CheckPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                DateTime Nextdate = System.DateTime.ParseExact(NextPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                int month = (Nextdate.Year - Firstdate.Year) * 12 + Nextdate.Month - Firstdate.Month;
                                if (month == 1 || month == 0)
                                {
                                    flag = true;
                                }
                            }
                            // For a two-cycle window, a row 1 in the same month as row 0 or the
                            // next month counts as a match and ends the scan.
                            if (i == 1 && obj.PAY_PERIOD == 2 && flag)
                            {
                                NextPeriod = dt.Rows[i]["PERIOD"].ToString();
                                DateTime Firstdate = System.DateTime.ParseExact(CheckPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                DateTime Nextdate = System.DateTime.ParseExact(NextPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                int month = (Nextdate.Year - Firstdate.Year) * 12 + Nextdate.Month - Firstdate.Month;
                                if (month == 1 || month == 0)
                                {
                                    flag = true;
                                    IsMatch = true;
                                    break;
                                }
                            }
                            // Row 2 is checked only for a gap of exactly one month. It can set
                            // flag but never sets IsMatch.
                            if (i == 2)
                            {
                                NextPeriod = dt.Rows[i]["PERIOD"].ToString();
                                DateTime Firstdate = System.DateTime.ParseExact(CheckPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                DateTime Nextdate = System.DateTime.ParseExact(NextPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                int month = (Nextdate.Year - Firstdate.Year) * 12 + Nextdate.Month - Firstdate.Month;
                                if (month == 1)
                                {
                                    flag = true;
                                }
                            }
                            // For a four-cycle window, a row 3 one or two months after row 0 is a
                            // match. For example, 202401 M, 202401 E, 202402 M, 202402 E gives a
                            // gap of 1.
                            if (i == 3 && flag && obj.PAY_PERIOD == 4)
                            {
                                NextPeriod = dt.Rows[i]["PERIOD"].ToString();
                                DateTime Firstdate = System.DateTime.ParseExact(CheckPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                DateTime Nextdate = System.DateTime.ParseExact(NextPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                int month = (Nextdate.Year - Firstdate.Year) * 12 + Nextdate.Month - Firstdate.Month;
                                if (month == 1 || month == 2)
                                {
                                    flag = true;
                                    IsMatch = true;
                                    break;
                                }
                            }
                        }

                        // The summary row copies descriptive columns from the last remaining row
                        // and stores the number of remaining rows as NO_OF_CYCLE; at most one such
                        // row is added per call.
                        if (IsMatch)
                        {
                            DataRow drCopy = dtCopy.NewRow();
                            drCopy["EMPCODE"] = dt.Rows[dt.Rows.Count - 1]["EMPCODE"];
                            drCopy["EMP_NAME"] = dt.Rows[dt.Rows.Count - 1]["EMP_NAME"];
                            drCopy["DEPARTMENT"] = dt.Rows[dt.Rows.Count - 1]["DEPARTMENT"];
                            drCopy["HIRED_DATE"] = dt.Rows[dt.Rows.Count - 1]["HIRED_DATE"];
                            drCopy["NO_OF_CYCLE"] = dt.Rows.Count;
                            drCopy["GENDER"] = dt.Rows[dt.Rows.Count - 1]["GENDER"];
                            drCopy["NATIONALITY"] = dt.Rows[dt.Rows.Count - 1]["NATIONALITY"];
                            drCopy["RACE"] = dt.Rows[dt.Rows.Count - 1]["RACE"];
                            dtCopy.Rows.Add(drCopy);
                            IsMatch = false;
                        }
                    }


                }
                ds.Tables.Add(dtCopy);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;

                if (bTransact)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Returns a DataSet with two tables. "NoInactivePayCycle" holds the pay-cycle setting for
        /// obj.CODE, and "InactiveEmployeeRecords" holds the DAL query result over the computed
        /// period window. It also writes PayEffectiveDateFrom and PayEffectiveDateTo onto obj
        /// before the query receives it.
        /// </summary>
        public DataSet LoadTerminateInactive(Query query, Inactive obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL dal = new PHtrxDAL();
            DataSet result = new DataSet();

            bool bTransact = false;
            try
            {
                if (dbconnect != null) dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconnect == null)
                {
                    bTransact = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                }

                // Set on whichever connection is in use, so a shared connection keeps this timeout
                // for the caller's later work.
                dbconnect.Timeout = 1800;

                DataTable dt = new DataTable();
                DataTable noPayCycle = new DataTable();
                InactiveDAL inactiveDAL = new InactiveDAL();

                noPayCycle = inactiveDAL.GetPayCycleByCode(obj.CODE, dbconnect);
                noPayCycle.TableName = "NoInactivePayCycle";
                result.Tables.Add(noPayCycle);

                // At least one row is required, or Rows[0] throws. An empty or DBNull PAY_PERIOD
                // (DBNull's text is empty) falls back to 4 cycles.
                int paycycle = noPayCycle.Rows[0]["PAY_PERIOD"].ToString() == string.Empty ? 4 : Convert.ToInt32(noPayCycle.Rows[0]["PAY_PERIOD"]);
                string StartPeriod = string.Empty;
                string EndPeriod = string.Empty;
                                
                // The whole generated table is used here, so StartPeriod and EndPeriod span every
                // row; for 202403 M with 4 cycles that is 202401 to 202403.
                DataTable dtPayCycle = GetPayPeriodAndCyle(obj.Period.Value, obj.Period.sCycle, paycycle);

                if (dtPayCycle != null && dtPayCycle.Rows.Count > 0)
                {
                    StartPeriod = dtPayCycle.Rows[0]["PERIOD"].ToString();
                    EndPeriod = dtPayCycle.Rows[dtPayCycle.Rows.Count - 1]["PERIOD"].ToString();
                }

                // Cycle E anchors both dates on the 16th and any other cycle on the 1st, each
                // reaching one month back. Period 202403 with E gives 2024-02-16 to 2024-03-16;
                // with M it gives 2024-02-01 to 2024-03-01.
                if (obj.Period.sCycle == "E")
                {
                    obj.PayEffectiveDateFrom = System.DateTime.ParseExact(obj.Period.Value + "16", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-1);
                    obj.PayEffectiveDateTo = System.DateTime.ParseExact(obj.Period.Value + "16", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    obj.PayEffectiveDateFrom = System.DateTime.ParseExact(obj.Period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-1);
                    obj.PayEffectiveDateTo = System.DateTime.ParseExact(obj.Period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                }

                dt = dal.GetAllInactiveEmployeeRecords(query, obj, StartPeriod, EndPeriod, dbconnect);
                dt.TableName = "InactiveEmployeeRecords";
                result.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;

                if (bTransact)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds PERIOD and CYCLE rows from noOfPayCycle/2 months before LoginPeriod up to
        /// LoginPeriod, with an M and an E row per month. Integer division means 3 cycles reach
        /// back only 1 month. The login month gets only an M row when LoginCycle is "M", and both
        /// rows otherwise.
        /// </summary>
        private DataTable GetPayPeriodAndCyle(string LoginPeriod, string LoginCycle, int noOfPayCycle)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("PERIOD");
            dt.Columns.Add("CYCLE");

            int NoOfMonth = noOfPayCycle / 2;
            DateTime startPeriod = System.DateTime.ParseExact(LoginPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-NoOfMonth);
            DateTime endPeriod = System.DateTime.ParseExact(LoginPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

            for (int a = 0; a <= NoOfMonth; a++)
            {
                DataRow view = null;
                view = dt.NewRow();
                view["PERIOD"] = startPeriod.ToString("yyyyMM");
                view["CYCLE"] = "M";
                dt.Rows.Add(view);

                // Empty branch: for the login month under cycle M, no E row is added and
                // startPeriod is not advanced, so the for-condition ends the loop after this pass.
                if (LoginPeriod == (startPeriod.Year.ToString() + startPeriod.Month.ToString().PadLeft(2, '0')) && LoginCycle == "M")
                {
                }
                else
                {
                    view = dt.NewRow();
                    view["PERIOD"] = startPeriod.ToString("yyyyMM");
                    view["CYCLE"] = "E";
                    dt.Rows.Add(view);
                    startPeriod = startPeriod.AddMonths(1);
                    // After the login month's E row, startPeriod moves past endPeriod and the loop
                    // stops. For 202403 E with 4 cycles, the table ends with 202403 M and 202403
                    // E, six rows in all.
                    if (startPeriod > endPeriod)
                    {
                        break;
                    }
                }
            }

            DataTable dtCopy = dt.Clone();
            for (int a = dt.Rows.Count - noOfPayCycle; a < dt.Rows.Count; a++)
            {
                dtCopy.ImportRow(dt.Rows[a]);
            }

            // The returned table is dt, holding every generated row.
            return dt;
        }

        /// <summary>
        /// Same row generation as GetPayPeriodAndCyle, with paycycle halved in place to the number
        /// of months to step back. LoadTerminateInactive_Old takes the tail of this table itself.
        /// </summary>
        protected DataTable GetPayCycle(string LoginPeriod, string LoginCycle, int paycycle)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("PERIOD");
            dt.Columns.Add("CYCLE");

            paycycle = paycycle / 2;

            DateTime startPeriod = System.DateTime.ParseExact(LoginPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-paycycle);
            DateTime endPeriod = System.DateTime.ParseExact(LoginPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

            for (int a = 0; a <= paycycle; a++)
            {
                DataRow view = null;
                view = dt.NewRow();
                view["PERIOD"] = startPeriod.ToString("yyyyMM");
                view["CYCLE"] = "M";
                dt.Rows.Add(view);

                if (LoginPeriod == (startPeriod.Year.ToString() + startPeriod.Month.ToString().PadLeft(2, '0')) && LoginCycle == "M")
                {
                }
                else
                {
                    view = dt.NewRow();
                    view["PERIOD"] = startPeriod.ToString("yyyyMM");
                    view["CYCLE"] = "E";
                    dt.Rows.Add(view);
                    startPeriod = startPeriod.AddMonths(1);
                    if (startPeriod > endPeriod)
                    {
                        break;
                    }
                }
            }
            return dt;
        }

        #endregion

        #region Update Terminate Status
        /// <summary>
        /// Terminates each listed employee for the action in Inobj. For an employee with a latest
        /// progression record, it inserts a progression row carrying the salary unchanged, then
        /// writes EmpServ rows for each period from the pay-effective year through the current
        /// year. When Inobj.CODE is TOIS, it also inserts a termination record, marks the employee
        /// terminated and adds an employment row with status TD. When this method opens the
        /// connection, everything runs in one transaction, so an exception for any employee rolls
        /// back all of them.
        /// </summary>
        public void TerminateInactiveStaff(Inactive Inobj, List<EmployeeNN> lstempObj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Employee Empobj = new Employee();
            EmployeeProgressionDAL EProDAL = new EmployeeProgressionDAL();
            DataTable dt = new DataTable();
            EmployeeProgression obj = new EmployeeProgression(Empobj);
            DataTable Catdt = new DataTable();
            DataTable prodt = new DataTable();
            DataTable proempdt = new DataTable();
            List<Period> Pd = new List<Period>();
            PayGroupTrxDAL PGTDAL = new PayGroupTrxDAL();
            EmpServDAL ESDAL = new EmpServDAL();
            EmployeeDAL EmpDAL = new EmployeeDAL();
            EmploymentDAL EMDAL = new EmploymentDAL();
            Employment Emobj = new Employment(Empobj);
            TerminationDAL tDAL = new TerminationDAL();

            bool bTransact = false;
            try
            {
                if (dbconnect == null)
                {
                    bTransact = true;
                    OpenDB(dbToken);
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
                }

                if (dbconnect != null) dbconnect.IsEncrypt = accesstoken.IsEncrypt;


                for (int i = 0; i < lstempObj.Count; i++)
                {

                    // obj and Emobj are reused across employees; their employee number is replaced
                    // at the start of each pass.
                    obj.Employee.No = lstempObj[i].EMP_NO;
                    Emobj.Employee.No = lstempObj[i].EMP_NO;
                    dt = EProDAL.LoadLatestRecordByEmpNoOrderByEffDateAndIDMCD(obj, dbconnect);

                    if (dt.Rows.Count > 0)
                    {
                        Empobj.Esetup0.Customize_Company = accesstoken.Customize_Company;
                        // TOIS is stored as progression code RESIGNED and any other code as given;
                        // an empty code becomes RESIGNED when obj.Code is set below.
                        Empobj.Progression.Code = Inobj.CODE == "TOIS" ? "RESIGNED" : Inobj.CODE;
                        obj.ProgressionDate = Convert.ToDateTime(Inobj.PayEfffectiveDate);
                        obj.PayeffectiveDate = Convert.ToDateTime(Inobj.PayEfffectiveDate);
                        Empobj.Department.Value = dt.Rows[0]["DEPARTMENT"].ToString();
                        Empobj.SalaryRange = dt.Rows[0]["SALARY_SCALE"].ToString();
                        Empobj.Section.Value = dt.Rows[0]["SECTION"].ToString();
                        Empobj.JobGrade.Value = dt.Rows[0]["JOBGRADE"].ToString();
                        Empobj.Category.Value = dt.Rows[0]["CATEGORY"].ToString();
                        Empobj.Occupation.Value = dt.Rows[0]["OCCUPATION"].ToString();
                        Empobj.Grade.Value = dt.Rows[0]["GRADE"].ToString();
                        Empobj.EmployeeCostCentre[0].CostCentre.Value = dt.Rows[0]["COST_CENTRE"].ToString();
                        Empobj.Division.Value = dt.Rows[0]["DIVISION"].ToString();
                        Empobj.Classification.Value = dt.Rows[0]["CLASSIFICATION_CODE"].ToString();
                        Empobj.Company.Code = dt.Rows[0]["COMPANYCODE"].ToString().Trim();
                        obj.EmploymentType = dt.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                        obj.WorkGroup = dt.Rows[0]["WORKGROUP"].ToString();
                        obj.Scheme = dt.Rows[0]["SCHEME"].ToString();
                        obj.ComputedAmount = string.IsNullOrEmpty(dt.Rows[0]["COMPUTED_AMT"].ToString()) ? 0M : Convert.ToDecimal(dt.Rows[0]["COMPUTED_AMT"]);
                        // Missing or empty dates become Convert.ToDateTime(null), which is
                        // DateTime.MinValue.
                        obj.IncrementReviewDate = dt.Rows[0]["INCRE_REVIEW_DATE"] != null && dt.Rows[0]["INCRE_REVIEW_DATE"].ToString() != string.Empty ? Convert.ToDateTime(dt.Rows[0]["INCRE_REVIEW_DATE"]) : Convert.ToDateTime(null);
                        obj.NextincrementDate = dt.Rows[0]["NEXT_INCR_DATE"] != null && dt.Rows[0]["NEXT_INCR_DATE"].ToString() != string.Empty ? Convert.ToDateTime(dt.Rows[0]["NEXT_INCR_DATE"]) : Convert.ToDateTime(null);
                        obj.Code = Empobj.Progression.Code == string.Empty ? "RESIGNED" : Empobj.Progression.Code;
                        obj.Oldsalary = string.IsNullOrEmpty(dt.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NEW_SALARY"]);
                        // The progression row records no raise: Newslary equals Oldsalary, which
                        // is taken from the latest NEW_SALARY, or 0 when that is empty.
                        obj.Incrementsalary = 0;
                        obj.Newslary = obj.Oldsalary;
                        obj.SalaryType.Value = dt.Rows[0]["SALTYPE"].ToString();
                        obj.Percent = string.IsNullOrEmpty(dt.Rows[0]["PERCENTAMT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["PERCENTAMT"]);
                        obj.Isdelete = dt.Rows[0]["IS_DELETE"].ToString();
                        obj.Employee.PayGroup.Code = dt.Rows[0]["PAY_GROUP"].ToString();

                        obj.Mvc.nvc = string.IsNullOrEmpty(dt.Rows[0]["NVC"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVC"]);
                        obj.Mvc.nvcaccum = string.IsNullOrEmpty(dt.Rows[0]["NVCACCUM"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVCACCUM"]);
                        obj.Mvc.nvcpercent = string.IsNullOrEmpty(dt.Rows[0]["NVCPERCENT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVCPERCENT"]);
                        obj.Mvc.annualIncPer = string.IsNullOrEmpty(dt.Rows[0]["AIPERCENT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["AIPERCENT"]);
                        obj.Mvc.annualAmt = string.IsNullOrEmpty(dt.Rows[0]["ANNUALINC"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["ANNUALINC"]);
                        obj.Mvc.nvcmax= string.IsNullOrEmpty(dt.Rows[0]["NVCMAX"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NVCMAX"]);

                        obj.CreationDate = DateTime.Now;
                        obj.LastupdateDate = DateTime.Now;
                        obj.Reason = Inobj.CODE == "TOIS" ? "Termination of Inactive Staff" : "";
                        obj.AWS_DATE = dt.Rows[0]["AWS_DATE"] != null && dt.Rows[0]["AWS_DATE"].ToString() != string.Empty ? Convert.ToDateTime(dt.Rows[0]["AWS_DATE"]) : Convert.ToDateTime(null); ;
                        obj.NEXT_AWS_DATE = dt.Rows[0]["NEXT_AWS_DATE"] != null && dt.Rows[0]["NEXT_AWS_DATE"].ToString() != string.Empty ? Convert.ToDateTime(dt.Rows[0]["NEXT_AWS_DATE"]) : Convert.ToDateTime(null); ;
                        EProDAL.InsertEmpPros(obj, dbconnect);

                        PeriodBAL pdbal = new PeriodBAL(dbconnect);

                        // dt now holds the birth-date row; Rows[0] must exist or the next lines
                        // throw.
                        dt = EmpDAL.GetDOBByEmpNo(Empobj, dbconnect);

                        Empobj.Progression.EffectivePeriod = obj.PayeffectiveDate.Year.ToString() + obj.PayeffectiveDate.Month.ToString().PadLeft(2, '0');

                        DateTime dob = Convert.ToDateTime(dt.Rows[0]["DOB"]);
                        String sDob = dob.ToString("dd/MM/yyyy");
                        // Formatting and re-parsing keeps only the date part of the birth date.
                        Empobj.DateOfBirth = System.DateTime.ParseExact(sDob, "d/M/yyyy", CultureInfo.InvariantCulture);

                        Empobj.StartYear.Year = obj.PayeffectiveDate.Year.ToString();
                        Empobj.EndYear.Year = DateTime.Now.Year.ToString();

                        // The periods run from the pay-effective year through the current year,
                        // and each must later match a pay group transaction.
                        Pd = pdbal.PeriodInYearRange(Empobj.StartYear, Empobj.EndYear);

                        Catdt = PGTDAL.LoadByPeriodAndPayGroup(Empobj.PayGroup, dbconnect);
                        proempdt = EProDAL.LoadDataByEmpNoAndPayEffectiveDate(Empobj.Progression, dbconnect);

                        if (proempdt != null && proempdt.Rows.Count > 0)
                        {
                            DateTime proDOB = Convert.ToDateTime(proempdt.Rows[0]["PAY_EFFECTIVE_DATE"]);
                            // Period is set from the first progression row's pay-effective date
                            // before LoadDataByEmpNoAndPeriod reads Empobj.
                            Empobj.Period.Value = proDOB.Year.ToString() + proDOB.Month.ToString().PadLeft(2, '0');
                        }

                        prodt = ESDAL.LoadDataByEmpNoAndPeriod(Empobj, dbconnect);

                        for (int j = 0; j < Pd.Count; j++)
                        {
                            if (Catdt != null && Catdt.Rows.Count > 0)
                            {
                                Empobj.Progression.EffectivePeriod = Pd[j].Value;

                                // Age in years comes from month counts plus one month. Period
                                // 202403 gives 2024*12+3 = 24291 and a May 1990 birth gives
                                // 1990*12+5 = 23885, so (406 + 1) / 12 is about 33.92.
                                int effdob = Convert.ToInt32(Empobj.Progression.EffectivePeriod.Substring(4, 2)) + Convert.ToInt32(Empobj.Progression.EffectivePeriod.Substring(0, 4)) * 12;
                                int birthdate = (Convert.ToDateTime(Empobj.DateOfBirth).Year) * 12 + Convert.ToDateTime(Empobj.DateOfBirth).Month;
                                double age = effdob - birthdate;
                                age = age + 1;
                                age = age / 12;

                                Empobj.Myage = age;

                                // Every period in the range needs a pay group transaction row. A
                                // missing one throws, and in an owned transaction that undoes
                                // every employee processed so far.
                                DataRow[] drCat = Catdt.Select("PERIOD = '" + Pd[j].Value + "'");
                                if (drCat.Length != 0)
                                {
                                    dt = drCat.CopyToDataTable();
                                }
                                else
                                {
                                    throw new Exception("Paygroup Transaction not found.");
                                }

                                Empobj.PayGroup.EndDate = Convert.ToDateTime(dt.Rows[0]["END_DATE"]);
                                Empobj.Period.Value = Pd[j].Value;

                                // Picks progression rows effective on or before this period's pay
                                // group end date, and the first row returned supplies the values.
                                // Periods with no such row write nothing.
                                DataRow[] drPro = proempdt.Select("PAY_EFFECTIVE_DATE <= '" + Empobj.PayGroup.EndDate.ToString() + "'");

                                // A fresh progression object for each period, built on the updated
                                // Empobj.
                                obj = new EmployeeProgression(Empobj);

                                if (drPro.Length != 0)
                                {
                                    dt = drPro.CopyToDataTable();

                                    obj.Code = dt.Rows[0]["CODE"].ToString().Trim();
                                    obj.Newslary = string.IsNullOrEmpty(dt.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["NEW_SALARY"]);
                                    obj.Oldsalary = string.IsNullOrEmpty(dt.Rows[0]["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["OLD_SALARY"]);
                                    obj.Incrementsalary = string.IsNullOrEmpty(dt.Rows[0]["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["INCREMENT_AMT"]);

                                    obj.Employee.EmployeeCostCentre[0].CostCentre.Value = dt.Rows[0]["COST_CENTRE"].ToString();
                                    obj.Employee.Category.Value = dt.Rows[0]["CATEGORY"].ToString();
                                    obj.Employee.Company.Code = dt.Rows[0]["COMPANYCODE"].ToString();
                                    obj.Employee.Department.Value = dt.Rows[0]["DEPARTMENT"].ToString();
                                    obj.Employee.Occupation.Value = dt.Rows[0]["OCCUPATION"].ToString();
                                    obj.Employee.Section.Value = dt.Rows[0]["SECTION"].ToString();
                                    obj.Employee.Division.Value = dt.Rows[0]["DIVISION"].ToString();
                                    obj.Employee.Grade.Value = dt.Rows[0]["GRADE"].ToString();
                                    obj.Employee.JobGrade.Value = dt.Rows[0]["JOBGRADE"].ToString();
                                    obj.GrossWage = string.IsNullOrEmpty(dt.Rows[0]["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["GROSS_WAGE"]);
                                    obj.ProgressionDate = !string.IsNullOrEmpty(dt.Rows[0]["PROGRESSION_DATE"].ToString()) ? Convert.ToDateTime(dt.Rows[0]["PROGRESSION_DATE"]) : Convert.ToDateTime(null);
                                    obj.PayeffectiveDate = !string.IsNullOrEmpty(dt.Rows[0]["PAY_EFFECTIVE_DATE"].ToString()) ? Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"]) : Convert.ToDateTime(null);
                                    obj.Status_update = !string.IsNullOrEmpty(dt.Rows[0]["CREATION_DATE"].ToString()) ? Convert.ToDateTime(dt.Rows[0]["CREATION_DATE"]) : Convert.ToDateTime(null);


                                    
                                    // An existing EmpServ row for the period is updated, otherwise
                                    // one is inserted. Service years and months are then
                                    // recomputed for that period.
                                    drPro = prodt.Select("PERIOD = '" + Pd[j].Value + "'");
                                    if (drPro.Length != 0)
                                    {
                                        ESDAL.UpdateEmpServ(obj, dbconnect);
                                    }
                                    else
                                    {
                                        ESDAL.InsertEmpServ(obj, dbconnect);
                                    }

                                    ESDAL.UpdateServiceYearAndMonth(Empobj.No, Pd[j].Value, dbconnect);

                                }

                                


                            }
                        }

                        

                    }

                    // This check sits outside the progression block, so it runs for TOIS even when
                    // the employee has no progression record.
                    if (Inobj.CODE == "TOIS")
                    {
                        // Age and length of service for the login period; ServiceYear reads, for
                        // example, "5 Year(s) - 3 Month(s)".
                        dt = ESDAL.GetAgeAndServiceYear(Empobj.No, Inobj.Period.Value, dbconnect);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            Empobj.Myage = Convert.ToDouble(dt.Rows[0]["AGE"]);
                            Empobj.ServiceYear = dt.Rows[0]["LEN_OF_SVS_YRS"].ToString() + " Year(s) - " + dt.Rows[0]["LEN_OF_SVS_MTH"].ToString() + " Month(s)";
                        }


                        Empobj.TenderDate = Inobj.PayEfffectiveDate;
                        Empobj.Remark = "Termination of Inactive Staff";
                        Empobj.IsWithDrawn = "F";
                        Empobj.IsReEmploy = "F";
                        Empobj.Reason = "";
                        // The termination record is written with reason R-AUTOTERM. The reason is
                        // then changed to Inobj.CODE before the employee update, so the two writes
                        // carry different reason values.
                        Empobj.TerminationReason = "R-AUTOTERM";
                        Empobj.TerminationDate = Inobj.PayEfffectiveDate;
                        Empobj.WithHeld = "F";

                        tDAL.InsertTerminationToisLORREVEX(Empobj, dbconnect);


                        Empobj.TerminationReason = Inobj.CODE;
                        Empobj.Notice_period = "";
                        Empobj.Notice_by = "";
                        Empobj.Termination_status = "TD";
                        Empobj.TerminationDate = Inobj.PayEfffectiveDate;
                        Empobj.LastPaymentDate = Inobj.PayEfffectiveDate;
                        EmpDAL.UpdateTerminateEmployee(Empobj, dbconnect);

                        // The latest employment record is copied into a new TD row effective on
                        // the pay-effective date; when no record exists, no row is added.
                        dt = EMDAL.LoadLatestRecordByEmpNoOrderByEffDateAndID(Emobj, dbconnect);

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            Emobj.Employee.No = Empobj.No;
                            Emobj.Effective_Date = Inobj.PayEfffectiveDate;
                            Emobj.Employment_status = "TD";
                            Emobj.Subtoccp = dt.Rows[0]["SUBTOCCP"].ToString();
                            Emobj.Joblevel = dt.Rows[0]["JOBLEVEL"].ToString();
                            Emobj.Service_grade = dt.Rows[0]["SERVICE_GRADE"].ToString();
                            Emobj.Curr_code = dt.Rows[0]["CURR_CODE"].ToString();
                            Emobj.Unit = dt.Rows[0]["UNIT"].ToString();
                            Emobj.Nss_status = dt.Rows[0]["NSS_STATUS"].ToString();
                            Emobj.Restraint = dt.Rows[0]["RESTRAINT"].ToString();
                            Emobj.Tenure_serv = dt.Rows[0]["TENURE_SERV"].ToString();
                            Emobj.Isdelete = "0";
                            Emobj.Shift_worker = dt.Rows[0]["SHIFT_WORKER"].ToString();
                            Emobj.Festival_advance = dt.Rows[0]["FESTIVAL_ADVANCE"].ToString();
                            Emobj.Ic_check_no = dt.Rows[0]["IC_CHECK_NO"].ToString();
                            Emobj.FcurrCode.Value = dt.Rows[0]["FCURR_CODE"].ToString();
                            Emobj.Demerit_indicator = dt.Rows[0]["DEMERIT_INDICATOR"].ToString();
                            Emobj.LastUpdateDate = DateTime.Now;
                            Emobj.Reappoint_date = Convert.ToDateTime(null);
                            Emobj.Reemploy_date = Convert.ToDateTime(null);
                            Emobj.Expiry_date = Convert.ToDateTime(null);
                            // A DBNull, empty or "01/01/1900" value leaves the date at
                            // DateTime.MinValue.
                            if (dt.Rows[0]["REAPPOINT_DATE"] != DBNull.Value)
                            {
                                Emobj.Reappoint_date = !string.IsNullOrEmpty(dt.Rows[0]["REAPPOINT_DATE"].ToString().Trim()) ? dt.Rows[0]["REAPPOINT_DATE"].ToString() == "01/01/1900" ? Convert.ToDateTime(null) : Convert.ToDateTime(dt.Rows[0]["REAPPOINT_DATE"]) : Convert.ToDateTime(null);
                            }
                            if (dt.Rows[0]["REEMPLOY_DATE"] != DBNull.Value)
                            {
                                Emobj.Reemploy_date = !string.IsNullOrEmpty(dt.Rows[0]["REEMPLOY_DATE"].ToString().Trim()) ? dt.Rows[0]["REEMPLOY_DATE"].ToString() == "01/01/1900" ? Convert.ToDateTime(null) : Convert.ToDateTime(dt.Rows[0]["REEMPLOY_DATE"]) : Convert.ToDateTime(null);
                            }
                            if (dt.Rows[0]["EXPIRY_DATE"] != DBNull.Value)
                            {
                                Emobj.Expiry_date = !string.IsNullOrEmpty(dt.Rows[0]["EXPIRY_DATE"].ToString().Trim()) ? dt.Rows[0]["EXPIRY_DATE"].ToString() == "01/01/1900" ? Convert.ToDateTime(null) : Convert.ToDateTime(dt.Rows[0]["EXPIRY_DATE"]) : Convert.ToDateTime(null);
                            }

                            
                            EMDAL.InsertEmploymentFromTermination(Emobj, dbconnect);
                        }

                    }
                }

                

                if (bTransact)
                {
                    dbconnect.TransCommit();
                }

            }

            catch (Exception ex)
            {
                // dbconnect is null-checked so that an exception raised before a connection exists
                // does not fail again here.
                if (bTransact && dbconnect != null) dbconnect.TransRollback();
                throw ex;
            }
            finally
            {
                if (bTransact && dbconnect != null)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }

                EProDAL = null;
            }
        }
    
        #endregion

        #endregion

        #region WAGE Setup
        /// <summary>
        /// Returns a DataSet whose tables depend on obj.EMPLOYMENT_TYPE. HRMT gives wage details
        /// and the WTA row for the scheme. SEQS gives one table: the PDS rating when the occupation
        /// map code is PDS, otherwise the wage quartile. SAEE and SATM give salaried wages. Any
        /// other type gives wage details, "dt_special_ai" and "dt_esetup". Callers must read tables
        /// by the position or name matching the type they sent.
        /// </summary>
        public DataSet GetOccupationAndWageMatrix(WageHeader obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            WageHeaderDAL dal = new WageHeaderDAL();
            ESETUP0DAL esetupDal = new ESETUP0DAL();
            DataSet result = new DataSet();

            bool bTransact = false;
            try
            {
                if (dbconnect != null) dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconnect == null)
                {
                    bTransact = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                }
                                
                if (obj.EMPLOYMENT_TYPE == "HRMT")
                {
                    result.Tables.Add(dal.GetWageDetailsByTypeAndEmploymentTypeAndSchemeHourlyToMonthly(obj, dbconnect));
                    result.Tables.Add(dal.LoadWTAByScheme(obj.SCHEME, dbconnect));
                }
                else if(obj.EMPLOYMENT_TYPE == "SEQS")
                {
                    if (obj.OccuMap.Code == "PDS")
                        result.Tables.Add(dal.PdsRating(obj, dbconnect));
                    else
                        result.Tables.Add(dal.GetWageQuartile(obj, dbconnect));
                }
                else if (obj.EMPLOYMENT_TYPE == "SAEE" || obj.EMPLOYMENT_TYPE == "SATM")
                {
                    result.Tables.Add(dal.GetSalariedWages(obj, dbconnect));
                }
                else
                {
                    result.Tables.Add(dal.GetWageDetailsByTypeAndEmploymentTypeAndScheme(obj, dbconnect));
                    DataTable dtsAI = new DataTable();
                    dtsAI = dal.GetSpecialAi(obj.SCHEME, dbconnect);
                    dtsAI.TableName = "dt_special_ai";
                    result.Tables.Add(dtsAI);
                    DataTable Ressetup = new DataTable();
                    Ressetup = esetupDal.GetStartDateAndEndDateSpecial("ePayroll", dbconnect);
                    Ressetup.TableName = "dt_esetup";
                    result.Tables.Add(Ressetup);
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;

                if (bTransact)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return result;
        }

        

        /// <summary>
        /// Replaces a wage setup: existing headers are deleted using the scope of the first header,
        /// then every header and its details are inserted. For HRMT, the tenure adjustment is then
        /// inserted or updated. In an owned transaction the deletes and inserts commit or roll back
        /// together.
        /// </summary>
        public void SaveWageSetup(List<WageHeader> listH, TenureAdjustment obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            WageHeaderDAL dalWageHeader = new WageHeaderDAL();
            WageDetailsDAL dalWageDetails = new WageDetailsDAL();

            bool bTransact = false;
            try
            {

                if (dbconnect == null)
                {
                    bTransact = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
                }

                // listH must hold at least one header, since listH[0] decides what is deleted.
                // SAEE and SATM delete by type, employment type, scheme and occupation; other
                // types delete by type, employment type and scheme.
                if (listH[0].EMPLOYMENT_TYPE == "SAEE" || listH[0].EMPLOYMENT_TYPE == "SATM")
                {
                    dalWageHeader.DeleteByByTypeAndEmploymentTypeAndSchemeAndOccupation(listH[0], dbconnect);
                }
                else
                {
                    dalWageHeader.DeleteByByTypeAndEmploymentTypeAndScheme(listH[0], dbconnect);
                }

                for (int itm = 0; itm < listH.Count; itm++)
                {
                    // The header ID returned by the insert links each of that header's detail
                    // rows.
                    int itmID = dalWageHeader.Insert(listH[itm], dbconnect);
                    
                    for (int it = 0; it < listH[itm].DetailList.Count; it++)
                    {
                        dalWageDetails.Insert(listH[itm].DetailList[it], itmID, dbconnect);
                    }
                }

                if ((listH[0].EMPLOYMENT_TYPE == "HRMT") && (obj != null))
                {
                    // ID 0 means a new WTA row; any other ID updates the existing row.
                    if (obj.ID == 0)
                        dalWageHeader.InsertWTA(obj, dbconnect);
                    else
                        dalWageHeader.UpdateWTA(obj, dbconnect);
                }

                if (bTransact) dbconnect.TransCommit();
            }
            catch (Exception ex)
            {
                if (bTransact) dbconnect.TransRollback();
                throw ex;
            }
            finally
            {
                dalWageHeader = null;
                dalWageDetails = null;

                if (bTransact)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        #endregion

        #region Process LORREVEX
        /// <summary>
        /// Returns the master table from ProcessLorrevexDAL in a new DataSet. There is no
        /// owned-connection flag or finally block, so a connection opened here stays on dbconnect
        /// after return, and later calls on this instance treat it as shared and leave it open.
        /// </summary>
        public DataSet GetLogicMaster(AccessToken accesstoken)
        {
            DataSet result = new DataSet();

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            WageHeaderDAL dalWageHeader = new WageHeaderDAL();
            WageDetailsDAL dalWageDetails = new WageDetailsDAL();
            if (dbconnect == null)
            {
                dbconnect = new DbConnect();
                dbconnect.OpenConnection(dbToken);
            }

            ProcessLorrevexDAL dalProcessLorrevex = new ProcessLorrevexDAL();
            result.Tables.Add(dalProcessLorrevex.LoadMaster(dbconnect));
            
            return result;
        }

        #endregion

    }
}
