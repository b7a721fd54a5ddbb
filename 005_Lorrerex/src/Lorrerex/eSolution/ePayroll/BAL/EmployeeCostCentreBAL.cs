/*
 * Maintains per-employee cost-centre allocation rows keyed by six-character period strings: a
 * four-digit year followed by a two-digit month. Every method reuses the inherited _dbConnect when
 * it is already set. Otherwise the method opens its own connection from the access token and, in
 * its finally block, closes it and sets the field back to null, so that nested calls share one
 * connection. Insert and the audit methods work together: Insert deletes and re-inserts rows and
 * logs each step through DeleteAudit and InsertAudit on the same connection. GenerateCostCentre
 * expands a period range into months through SetCostCentre and PeriodInAYearRange. The two
 * Initialize methods copy one looked-up allocation onto all twelve months of the initialization
 * years.
 */
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// When a method opens its own connection, it owns that connection's transaction and lifetime.
    /// When the connection comes from a caller, committing and closing are left to that caller.
    /// </summary>
    public class EmployeeCostCentreBAL : BaseBAL, IEmployeeCostCentreBAL
    {
        #region Constructor

        public EmployeeCostCentreBAL()
        {

        }

        public EmployeeCostCentreBAL(DbConnect dbconnect)
            : base(dbconnect)
        {


        }

        #endregion

        #region IEmployeeCostCentreBAL Methods

        /// <summary>
        /// With bIsAllocate true, every entry in the list is deleted before insertion; with false,
        /// only the first entry is deleted. Every entry is then inserted. The full set of audit
        /// fields is written only for index 0; later entries get just a PERIOD audit row. Returns 0
        /// on success, and any failure surfaces as the rethrown exception.
        /// </summary>
        public int Insert(bool bIsAllocate, List<EmployeeCostCentre> empcostlist, AccessToken accesstoken)
        {
            int iResult = 0;
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreDAL empcostDAL = new EmployeeCostCentreDAL();

            bool bConnCreated = false;

            try
            {
                // A transaction is begun only on a connection this method created. On a caller's
                // connection, the work joins whatever transaction the caller holds.
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.OpenConnection(sqlserverToken);
                    _dbConnect.TransBegin();
                }
                if (bIsAllocate)
                {
                    for (int i = 0; i < empcostlist.Count; i++)
                    {
                        // DeleteAudit and InsertAudit find _dbConnect already set, so their audit
                        // rows are written inside this same transaction.
                        empcostDAL.Delete(empcostlist[i], _dbConnect);
                        if (i == 0)
                            DeleteAudit(empcostlist[i], accesstoken, true);
                        else
                            DeleteAudit(empcostlist[i], accesstoken, false);
                    }
                }
                else
                {
                    // An empty list throws ArgumentOutOfRangeException here. When bIsAllocate is
                    // true, an empty list instead skips both loops and returns 0.
                    empcostDAL.Delete(empcostlist[0], _dbConnect);
                    DeleteAudit(empcostlist[0], accesstoken, true);
                }

                for (int i = 0; i < empcostlist.Count; i++)
                {
                    empcostDAL.Insert_AllCategories(empcostlist[i], _dbConnect);
                    if (i == 0)
                        InsertAudit(empcostlist[i], accesstoken, true);
                    else
                        InsertAudit(empcostlist[i], accesstoken, false);
                }

                if (bConnCreated) { _dbConnect.TransCommit(); }
            }
            catch (Exception err)
            {
                iResult = 1;
                // Rollback happens only on an owned connection. A caller's transaction is left for
                // the caller to resolve.
                if (bConnCreated) { _dbConnect.TransRollback(); }
                throw err;
            }
            finally
            {
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    // Resetting the field to null makes the next call open a fresh connection
                    // instead of reusing a closed one.
                    _dbConnect = null;
                }
            }

            return iResult;
        }

        /// <summary>
        /// Wraps the single DataTable from the DAL in a new DataSet. No transaction is started,
        /// because the method only reads.
        /// </summary>
        public DataSet LoadByEmpNoAndPeriod(EmployeeCostCentre empcost, AccessToken accesstoken)
        {
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreDAL empcostDAL = new EmployeeCostCentreDAL();
            DataSet ds = new DataSet();

            bool bConnCreated = false;

            try
            {
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.OpenConnection(sqlserverToken);
                }

                ds.Tables.Add(empcostDAL.LoadByEmpNoAndPeriod(empcost, _dbConnect));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                empcostDAL = null;
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Unlike Insert, this delete writes no audit rows and starts no transaction, even on a
        /// connection it opens itself.
        /// </summary>
        public int DeleteByEmpNoAndPeriod(EmployeeCostCentre empcost, AccessToken accesstoken)
        {
            int iResult = 0;
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreDAL empcostDAL = new EmployeeCostCentreDAL();

            bool bConnCreated = false;

            try
            {
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.OpenConnection(sqlserverToken);
                }

                empcostDAL.Delete(empcost, _dbConnect);
            }
            catch (Exception err)
            {
                iResult = 1;
                throw err;
            }
            finally
            {
                empcostDAL = null;
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }

            return iResult;
        }

        /// <summary>
        /// Same connection handling as LoadByEmpNoAndPeriod; the filter values come from the fields
        /// set on empcost.
        /// </summary>
        public DataSet LoadCostCentreByFilter(EmployeeCostCentre empcost, AccessToken accesstoken)
        {
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreDAL empcostDAL = new EmployeeCostCentreDAL();
            DataSet ds = new DataSet();

            bool bConnCreated = false;

            try
            {
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.OpenConnection(sqlserverToken);
                }
                ds.Tables.Add(empcostDAL.LoadCostCentreByFilter(empcost, _dbConnect));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                empcostDAL = null;
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Writes 100% allocation rows for each month from the progression's effective period to
        /// Periodend. Afterwards it sets empcost.bIsAllocate and appends to empcost.periodstring,
        /// based on what CheckAllocate returns. Nothing is returned; results are passed back
        /// through empcost.
        /// </summary>
        public void GenerateCostCentre(EmployeeCostCentre empcost, AccessToken accesstoken)
        {
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL empProDAL = new EmployeeProgressionDAL();
            EmployeeCostCentreDAL empcostDAL = new EmployeeCostCentreDAL();

            DataTable dt = new DataTable();
            Period period = new Period();
            DataTable dt_check = new DataTable();

            empcost.Periodstart = empcost.Employee.Progression.EffectivePeriod;
            // Only an empty Periodend is replaced with the current year followed by "12". A null
            // value is kept, and then fails when SetCostCentre takes its Substring.
            empcost.Periodend = empcost.Periodend == string.Empty ? DateTime.Now.Year.ToString() + "12" : empcost.Periodend;
            bool bConnCreated = false;

            try
            {
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.OpenConnection(sqlserverToken);
                }
                dt = empProDAL.LoadAllDataByEmpNoAndEffectiveDate(empcost.Employee.Progression, _dbConnect);

                // With exactly one progression row, months are written straight away. Otherwise
                // they are written only when the first row's CODE (compared trimmed and
                // upper-cased) and PAY_EFFECTIVE_DATE both equal the progression on empcost. If
                // either differs, nothing is written and bIsAllocate is left unchanged.
                if (dt.Rows.Count == 1)
                {
                    // SetCostCentre finds _dbConnect already set, so it runs on this method's
                    // connection.
                    SetCostCentre(empcost, accesstoken);
                    dt_check = empcostDAL.CheckAllocate(empcost, _dbConnect);

                    if (dt_check.Rows.Count > 0)
                    {
                        empcost.bIsAllocate = true;
                        for (int i = 0; i < dt_check.Rows.Count; i++)
                        {
                            // Appends each PERIOD followed by ", " to whatever periodstring
                            // already holds. Rows "P1" and "P2" add "P1, P2, ", including the
                            // trailing separator.
                            empcost.periodstring = empcost.periodstring + dt_check.Rows[i]["PERIOD"].ToString().Trim() + ", ";
                        }

                    }
                    else
                        empcost.bIsAllocate = false;
                }
                else
                {
                    // Check placing same empno in career & progression table
                    if ((dt.Rows[0]["CODE"].ToString().Trim().ToUpper() == empcost.Employee.Progression.Code.ToUpper().Trim())
                        && (Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"]) == empcost.Employee.Progression.PayeffectiveDate))
                    {
                        empcost.Periodend = empcost.Periodend == string.Empty ? DateTime.Now.Year.ToString() + "12" : empcost.Periodend;
                        SetCostCentre(empcost, accesstoken);

                        dt_check = empcostDAL.CheckAllocate(empcost, _dbConnect);
                        if (dt_check.Rows.Count > 0)
                        {
                            empcost.bIsAllocate = true;
                            for (int i = 0; i < dt_check.Rows.Count; i++)
                            {
                                empcost.periodstring = empcost.periodstring + dt_check.Rows[i]["PERIOD"].ToString().Trim() + ", ";
                            }
                        }
                        else
                            empcost.bIsAllocate = false;

                    }
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                empProDAL = null;
                empcostDAL = null;
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }
        }


        #endregion

        #region IEmployeeCostCentreBAL Partial Methods

        /// <summary>
        /// Upserts one row per month in the Periodstart..Periodend range. It mutates empCost for
        /// each month, so Period.Value ends as the last month and percent is forced to 100,
        /// overwriting the caller's value.
        /// </summary>
        protected void SetCostCentre(EmployeeCostCentre empCost, AccessToken accesstoken)
        {
            EmployeeCostCentreDAL cctrDAL = new EmployeeCostCentreDAL();

            // Both period strings must have at least six characters with digits in the first six.
            // Otherwise Substring throws ArgumentOutOfRangeException or int.Parse throws
            // FormatException.
            int iSYear = int.Parse(empCost.Periodstart.Substring(0, 4));
            int iSMth = int.Parse(empCost.Periodstart.Substring(4, 2));
            int iEYear = int.Parse(empCost.Periodend.ToString().Substring(0, 4));
            int iEMth = int.Parse(empCost.Periodend.ToString().Substring(4, 2));

            List<string> listofPeriod = PeriodInAYearRange(iSYear, iSMth, iEYear, iEMth);

            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool bConnCreated = false;

            try
            {
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.OpenConnection(sqlserverToken);
                }
                // An empty range, such as an end before the start, returns here. The finally block
                // still closes a connection this method opened.
                if (listofPeriod.Count == 0)
                    return;

                for (int j = 0; j < listofPeriod.Count; j++)
                {
                    empCost.Period.Value = listofPeriod[j];
                    empCost.percent = new Decimal(100);
                    DataTable dtResult = cctrDAL.LoadCostCentreByEmpNoAndPeriod(empCost, _dbConnect);
                    // An existing row for this employee and period is updated; otherwise a new row
                    // is inserted.
                    if (dtResult.Rows.Count > 0)
                    {
                        cctrDAL.UpdateCostCtrl(empCost, _dbConnect);
                    }
                    else
                        cctrDAL.Insert(empCost, _dbConnect);
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                cctrDAL = null;
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }
        }

        /// <summary>
        /// Produces each month string from start to end inclusive, with the month zero-padded to
        /// two digits. Starting at year Y month 11 and ending at Y+1 month 2 gives Y11, Y12,
        /// (Y+1)01 and (Y+1)02. An end year before the start year, or an end month before the start
        /// month in the same year, gives an empty list. Months are not range-checked, so month 13
        /// would produce a "13" suffix.
        /// </summary>
        private List<string> PeriodInAYearRange(int iStartYear, int iStartMonth, int iEndYear, int iEndMonth)
        {
            List<string> ListofPeriod = new List<string>();

            for (int iSY = iStartYear; iSY <= iEndYear; iSY++)
            {
                if (iSY == iStartYear)
                {
                    for (int i = iStartMonth; i <= (iSY == iEndYear ? iEndMonth : 12); i++)
                        ListofPeriod.Add(iSY.ToString() + i.ToString().PadLeft(2, '0'));
                }
                else if (iSY == iEndYear)
                {
                    for (int i = 1; i <= iEndMonth; i++)
                        ListofPeriod.Add(iSY.ToString() + i.ToString().PadLeft(2, '0'));
                }
                else
                {
                    for (int i = 1; i <= 12; i++)
                        ListofPeriod.Add(iSY.ToString() + i.ToString().PadLeft(2, '0'));
                }
            }
            return ListofPeriod;
        }

        /// <summary>
        /// Deletes the rows for IniYear's months 01 to 12. It then looks up rows for the period
        /// formed from period.Year plus "12" and inserts each row into all twelve months of
        /// IniYear. No transaction is started here. The caller's period.sPeriod is overwritten.
        /// </summary>
        public int InitializeEmpCostCenter(Period period, AccessToken accesstoken)
        {
            int iResult = 0;
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreDAL empcostDAL = new EmployeeCostCentreDAL();
            DataTable dt = new DataTable();

            string sStartPeriod = period.IniYear.ToString() + "01";
            string sEndPeriod = period.IniYear.ToString() + "12";
            string sStartPeriodTo = period.Year + "01";
            string sEndPeriodTo = period.Year + "12";

            List<Period> listPeriodtype = new List<Period>();

            listPeriodtype.Add(new Period());
            // The DAL receives the range as a two-element list: the start period first, then the
            // end period.
            listPeriodtype[listPeriodtype.Count - 1].sPeriod = sStartPeriod;
            listPeriodtype.Add(new Period());
            listPeriodtype[listPeriodtype.Count - 1].sPeriod = sEndPeriod;

            List<string> result = PeriodInAYearRange(period.IniYear, 1, period.IniYear, 12);

            bool bConnCreated = false;

            try
            {
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.OpenConnection(sqlserverToken);
                }

                empcostDAL.DeleteByPeriod(listPeriodtype, _dbConnect);

                period.sPeriod = sEndPeriodTo;
                dt = empcostDAL.GetCostCenterByEndPeriod(period, _dbConnect);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    EmployeeCostCentre empCost = new EmployeeCostCentre();
                    empCost.Employee.No = dr["EMPCODE"].ToString();
                    empCost.CostCentre.Value = dr["COST_CENTRE"].ToString();
                    empCost.department.Value = dr["DEPARTMENT"].ToString();
                    // A NULL D_PERCENT makes Convert.ToDecimal throw, which ends the whole
                    // initialization.
                    empCost.percent = Convert.ToDecimal(dr["D_PERCENT"]);

                    // The same object is inserted twelve times, with only the period changing.
                    // Three source rows give 36 inserts.
                    for (int j = 0; j < result.Count; j++)
                    {
                        empCost.Period.Value = result[j];
                        empcostDAL.Insert(empCost, _dbConnect);
                    }
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                empcostDAL = null;
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }

            return iResult;
        }

        /// <summary>
        /// Repeats the single-employee copy for each year in iniYears, all inside one transaction
        /// when this method opens the connection. An empty iniYears deletes and inserts nothing,
        /// and commits an empty transaction.
        /// </summary>
        public int InitializeEmpCostCenterByEmpNo(string empNo, string currentLoginYear, List<int> iniYears, AccessToken accesstoken)
        {
            int iResult = 0;
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreDAL empcostDAL = new EmployeeCostCentreDAL();
            DataTable dt = new DataTable();

            string sStartPeriod = string.Empty;
            string sEndPeriod = string.Empty;
            string sStartPeriodTo = currentLoginYear + "01";
            string sEndPeriodTo = currentLoginYear + "12";

            bool bConnCreated = false;

            try
            {
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.OpenConnection(sqlserverToken);
                    _dbConnect.IsEncrypt = accesstoken.IsEncrypt;
                    _dbConnect.TransBegin();
                }

                // The delete and the lookup are rebuilt for each year. The period stays
                // currentLoginYear plus "12" throughout, so each year receives the same looked-up
                // allocation.
                foreach (int iniYear in iniYears)
                {
                    sStartPeriod = iniYear.ToString() + "01";
                    sEndPeriod = iniYear.ToString() + "12";

                    List<Period> listPeriodtype = new List<Period>();

                    listPeriodtype.Add(new Period());
                    listPeriodtype[listPeriodtype.Count - 1].sPeriod = sStartPeriod;
                    listPeriodtype.Add(new Period());
                    listPeriodtype[listPeriodtype.Count - 1].sPeriod = sEndPeriod;

                    List<string> result = PeriodInAYearRange(iniYear, 1, iniYear, 12);

                    empcostDAL.DeleteCostCenterByPeriod(sStartPeriod, sEndPeriod, empNo, ref zo);

                    Period period = new Period() { Value = sEndPeriodTo };
                    dt = empcostDAL.GetCostCenterByEndPeriod(period.Value, period.Year, empNo, ref zo);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        EmployeeCostCentre empCost = new EmployeeCostCentre();
                        empCost.Employee.No = dr["EMPCODE"].ToString();
                        empCost.CostCentre.Value = dr["COST_CENTRE"].ToString();
                        empCost.department.Value = dr["DEPARTMENT"].ToString();
                        empCost.percent = Convert.ToDecimal(dr["D_PERCENT"]);

                        for (int j = 0; j < result.Count; j++)
                        {
                            empCost.Period.Value = result[j];
                            empcostDAL.Insert(empCost, _dbConnect);
                        }
                    }
                }
                // The commit comes after all years have been processed, so a failure in any year
                // rolls back every year on an owned connection.
                if (bConnCreated) { _dbConnect.TransCommit(); }
            }
            catch (Exception err)
            {
                // This rollback runs only when this method opened the connection, so a caller's
                // transaction is left to the caller.
                if (bConnCreated) { _dbConnect.TransRollback(); }
                throw err;
            }
            finally
            {
                empcostDAL = null;
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }

            return iResult;
        }
        #endregion

        #region EmployeeCostCentreBAL Audit Methods
        /// <summary>
        /// Records an insert in the audit table. When IsInsertOneTimeOnly is true, it writes ten
        /// field rows plus a PERIOD row, eleven in all; when false, it writes only the PERIOD row.
        /// </summary>
        public void InsertAudit(EmployeeCostCentre obj, AccessToken accesstoken, bool IsInsertOneTimeOnly)
        {
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool bConnCreated = false;

            try
            {
                // A caller's connection also has its IsEncrypt setting overwritten from the token.
                // The new value stays in place for later calls on that connection.
                if (_dbConnect != null) _dbConnect.IsEncrypt = accesstoken.IsEncrypt;
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.IsEncrypt = accesstoken.IsEncrypt;
                    _dbConnect.OpenConnection(sqlserverToken);
                    _dbConnect.TransBegin();
                }

                AuditDAL auditDAL = new AuditDAL();
                Audit oAudit = new Audit();
                oAudit.Operation = "INSERT";
                oAudit.Description = "INSERT COSTCTR";
                oAudit.TranStamp = DateTime.Now;
                oAudit.User.UserID = accesstoken.User.UserID;
                oAudit.TableName = "COSTCTR";
                oAudit.Otherdesciption = "";
                // The audit header takes the period from Period.sPeriod, while the PERIOD field
                // row below records Period.Value.
                oAudit.Period.Value = obj.Period.sPeriod;
                oAudit.Cycle.Code = obj.Cycle.Code;
                oAudit.Empno = obj.Employee.No;

                if (IsInsertOneTimeOnly)
                {
                    oAudit.FieldName = "EMPCODE";
                    oAudit.NewValue = obj.Employee.No;
                    // One Audit object is reused throughout. Each call writes a row with the
                    // current FieldName and NewValue, and the other fields stay the same.
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect,false);

                    oAudit.FieldName = "COST_CENTRE";
                    oAudit.NewValue = obj.CostCentre.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "DEPARTMENT";
                    oAudit.NewValue = obj.department.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "CLASSIFICATION";
                    oAudit.NewValue = obj.Classification.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "CATEGORY";
                    oAudit.NewValue = obj.Category.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "DIVISION";
                    oAudit.NewValue = obj.Division.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "SECTION";
                    oAudit.NewValue = obj.Section.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "OCCUPATION";
                    oAudit.NewValue = obj.Occupation.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "COMPANY";
                    oAudit.NewValue = obj.Company.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "D_PERCENT";
                    // The percentage is written using decimal.ToString with the current culture's
                    // format.
                    oAudit.NewValue = obj.percent.ToString();
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);
                }

                oAudit.FieldName = "PERIOD";
                oAudit.NewValue = obj.Period.Value;
                auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                if (bConnCreated) { _dbConnect.TransCommit(); }
            }
            catch (Exception err)
            {
                if (bConnCreated) { _dbConnect.TransRollback(); }
                throw err;
            }
            finally
            {
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }
        }

        /// <summary>
        /// Mirrors InsertAudit for deletions, recording the values in OldValue. Its full set has
        /// nine fields plus PERIOD, with no D_PERCENT row, and its Otherdesciption marks the delete
        /// as being by employee number and period.
        /// </summary>
        public void DeleteAudit(EmployeeCostCentre obj, AccessToken accesstoken, bool IsInsertOneTimeOnly)
        {
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool bConnCreated = false;

            try
            {
                if (_dbConnect != null) _dbConnect.IsEncrypt = accesstoken.IsEncrypt;
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.IsEncrypt = accesstoken.IsEncrypt;
                    _dbConnect.OpenConnection(sqlserverToken);
                    _dbConnect.TransBegin();
                }

                AuditDAL auditDAL = new AuditDAL();
                Audit oAudit = new Audit();
                oAudit.Operation = "DELETE";
                oAudit.Description = "DELETE COSTCTR";
                oAudit.TranStamp = DateTime.Now;
                oAudit.User.UserID = accesstoken.User.UserID;
                oAudit.Period.Value = obj.Period.sPeriod;
                oAudit.Cycle.Code = obj.Cycle.Code;
                oAudit.Otherdesciption = "DELETE BY EMP_NO & PERIOD";
                oAudit.TableName = "COSTCTR".ToUpper();
                oAudit.Empno = obj.Employee.No;

                if (IsInsertOneTimeOnly)
                {
                    oAudit.FieldName = "EMPCODE";
                    oAudit.OldValue = obj.Employee.No;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "COST_CENTRE";
                    oAudit.OldValue = obj.CostCentre.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "DEPARTMENT";
                    oAudit.OldValue = obj.department.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "CLASSIFICATION";
                    oAudit.OldValue = obj.Classification.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "CATEGORY";
                    oAudit.OldValue = obj.Category.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "DIVISION";
                    oAudit.OldValue = obj.Division.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "SECTION";
                    oAudit.OldValue = obj.Section.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "OCCUPATION";
                    oAudit.OldValue = obj.Occupation.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                    oAudit.FieldName = "COMPANY";
                    oAudit.OldValue = obj.Company.Value;
                    auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);
                }

                // Only this PERIOD row sets NewValue. The field rows above set only OldValue.
                oAudit.FieldName = "PERIOD";
                oAudit.NewValue = obj.Period.Value;
                auditDAL.InsertWithEmpNo(oAudit, _dbConnect, false);

                if (bConnCreated) { _dbConnect.TransCommit(); }
            }
            catch (Exception err)
            {
                if (bConnCreated) { _dbConnect.TransRollback(); }
                throw err;
            }
            finally
            {
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }
        }
        #endregion

        #region EmployeeCostCtr
        /// <summary>
        /// The token is used only to open a connection. The method takes no filter, and whatever
        /// rows the DAL's LoadAllCostCtr returns are wrapped in a new DataSet.
        /// </summary>
        public DataSet LoadAllCostCtr(AccessToken accessToken)
        {
            DbToken sqlserverToken = MiscBAL.initsqlserverDbToken(accessToken);
            EmployeeCostCentreDAL cCtrDAL = new EmployeeCostCentreDAL();
            DataSet ds = new DataSet();

            bool bConnCreated = false;

            try
            {
                if (_dbConnect == null)
                {
                    bConnCreated = true;
                    _dbConnect = new DbConnect();
                    _dbConnect.OpenConnection(sqlserverToken);
                }

                ds.Tables.Add(cCtrDAL.LoadAllCostCtr(_dbConnect));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                cCtrDAL = null;
                if (bConnCreated)
                {
                    _dbConnect.CloseConnection();
                    _dbConnect = null;
                }
            }

            return ds;
        }

        
        #endregion
    }
}
