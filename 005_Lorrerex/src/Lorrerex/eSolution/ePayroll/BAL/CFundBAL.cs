/*
 * Gives the business layer access to fund salary bands, the SDF levy and foreign-worker levy data,
 * and logs field-level audit rows when funds are edited. Every method shares the inherited
 * dbconnect field: when it is null, the method opens its own connection (and, for writes, its own
 * transaction), then closes it and sets the field back to null in finally; when a caller supplied
 * one, the method works inside it and leaves commit and close to that caller. Reads turn DataTable
 * rows into Cfund or FundLevy objects and map empty numeric columns to 0. UpdateCfund audits each
 * fund before writing it, then does the same for the levy, so the audits compare against the
 * stored rows before they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class CFundBAL : BaseBAL, ICFundBAL
    {
        public CFundBAL(){ }

        /// <summary>
        /// Binds the instance to a caller's open connection, so every method joins that connection
        /// instead of opening its own; the parameterless constructor leaves the field as the base
        /// class sets it.
        /// </summary>
        public CFundBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        /// <summary>
        /// Returns one Cfund for each row the DAL selects for the filter fund, in row order; an
        /// empty table gives an empty list.
        /// </summary>
        public List<Cfund> LoadAllFund(Cfund fund, AccessToken accesstoken)
        {
            // The token is built on every call, but it is only used when this method has to open
            // its own connection.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CfundDAL fundDAL = new CfundDAL();
            DataTable dt = new DataTable();
            List<Cfund> lstFund = new List<Cfund>();

            // createConn records whether this call owns the connection, so finally closes only a
            // connection this call opened and never one a caller passed in.
            bool createConn = false;
            try
            {
                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                dt = fundDAL.LoadAllFund(fund, dbconnect);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    lstFund.Add(new Cfund());
                    // ID is parsed from its text form with no empty check, so a row with an empty
                    // ID makes Convert.ToInt32 throw FormatException.
                    lstFund[lstFund.Count - 1].ID = Convert.ToInt32(dt.Rows[i]["ID"].ToString());
                    lstFund[lstFund.Count - 1].CAT = dt.Rows[i]["CAT"].ToString();
                    lstFund[lstFund.Count - 1].CODE = dt.Rows[i]["CODE"].ToString();
                    // A NULL column turns into an empty string through ToString, so a missing
                    // salary bound or rate becomes 0; text such as "1500.5" is parsed with the
                    // current culture into 1500.5.
                    lstFund[lstFund.Count - 1].FROM_SALARY = string.IsNullOrEmpty(dt.Rows[i]["FROM_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[i]["FROM_SALARY"].ToString());
                    lstFund[lstFund.Count - 1].TO_SALARY = string.IsNullOrEmpty(dt.Rows[i]["TO_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[i]["TO_SALARY"].ToString());
                    lstFund[lstFund.Count - 1].RATE = string.IsNullOrEmpty(dt.Rows[i]["RATE"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[i]["RATE"].ToString());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fundDAL = null;
                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return lstFund;
        }

        /// <summary>
        /// Reads the SDF levy for a period from the first row the DAL returns; any further rows are
        /// ignored.
        /// </summary>
        public FundLevy LoadSDFByPeriod(Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            SdfDAL sdfDAL = new SdfDAL();
            DataTable dt = new DataTable();
            FundLevy fundlvy = new FundLevy();

            bool createConn = false;
            try
            {
                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                dt = sdfDAL.GetSDFbyPeriod(period, dbconnect);

                // When the period has no row, the method returns a FundLevy with ID -1 instead of
                // null, which callers can test for; this return still passes through finally, so
                // an owned connection is closed.
                if (dt == null || dt.Rows.Count == 0)
                {
                    fundlvy.ID = -1;
                    return fundlvy;
                }
                fundlvy.SDF = string.IsNullOrEmpty(dt.Rows[0]["SDF"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["SDF"]);
                fundlvy.SDF_MAX = string.IsNullOrEmpty(dt.Rows[0]["SDF_MAX"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["SDF_MAX"]);
                fundlvy.SDF_MIN = string.IsNullOrEmpty(dt.Rows[0]["SDF_MIN"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["SDF_MIN"]);
                fundlvy.ID = Convert.ToInt32(dt.Rows[0]["ID"]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sdfDAL = null;
                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return fundlvy;
        }

        /// <summary>
        /// Saves edited fund bands and the SDF levy together: when this call owns the connection,
        /// all audit rows and updates go into the transaction begun below and are committed only
        /// after the last write.
        /// </summary>
        public void UpdateCfund(List<Cfund> lstfund, FundLevy fundlevy, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            CfundDAL cfundDAL = new CfundDAL();
            SdfDAL sdfDAL = new SdfDAL();
            bool createConn = false;
            try
            {
                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                    // The transaction is begun only on an owned connection; the audit calls below
                    // then see a non-null dbconnect and write into this same transaction rather
                    // than opening their own.
                    dbconnect.TransBegin();
                }

                for (int i = 0; i < lstfund.Count; i++)
                {
                    // Auditing must come before the update because AuditUpdateCfund loads the
                    // stored row to get the old values; reversing the two would compare the new
                    // values with themselves and log nothing.
                    AuditUpdateCfund(lstfund[i], accesstoken);
                    cfundDAL.Update(lstfund[i], dbconnect);
                }

                // The levy follows the same audit-then-update order, after every fund row has been
                // written.
                AuditUpdateSDF(fundlevy, accesstoken);
                sdfDAL.Update(fundlevy, dbconnect);
                if (createConn)
                {
                    dbconnect.TransCommit();
                }

            }
            catch (Exception ex)
            {
                // Any failure in an audit or update rolls back the transaction on dbconnect before
                // the exception is rethrown, which discards the fund, levy and audit rows written
                // so far.
                dbconnect.TransRollback();
                throw ex;
            }
            finally
            {
                cfundDAL = null;
                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Writes one CFUND audit row for each of FROM_SALARY, TO_SALARY and RATE whose new value
        /// differs from the stored one, found by obj.ID and obj.Period.Year; unchanged fields write
        /// nothing.
        /// </summary>
        public void AuditUpdateCfund(Cfund obj, AccessToken accesstoken)
        {
            //get db token
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            List<string> lstfieldname = new List<string>();
            lstfieldname.Add("FROM_SALARY");
            lstfieldname.Add("TO_SALARY");
            // The trailing space does no harm, because each name is trimmed before it is compared
            // with property names.
            lstfieldname.Add("RATE ");

            bool createConn = false;

            try
            {
                // A borrowed connection still takes the token's encryption setting before any
                // query runs here.
                if( dbconnect != null )
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
                }

                Audit audit = new Audit();
                AuditDAL auditDAL = new AuditDAL();

                Cfund objold = new Cfund();
                CfundDAL objoldDAL = new CfundDAL();
                // When no stored row matches, objold keeps the values new Cfund() gives it, so
                // each audited field is compared against those values.
                DataTable dt = objoldDAL.LoadByID(obj.ID, obj.Period.Year, dbconnect);
                if (dt != null && dt.Rows.Count > 0)
                {
                    objold.FROM_SALARY = string.IsNullOrEmpty(dt.Rows[0]["FROM_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["FROM_SALARY"]);
                    objold.TO_SALARY = string.IsNullOrEmpty(dt.Rows[0]["TO_SALARY"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["TO_SALARY"]);
                    objold.RATE = string.IsNullOrEmpty(dt.Rows[0]["RATE"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["RATE"]);
                }
                if (obj != null)
                {
                    System.Type objtype = obj.GetType();
                    System.Reflection.PropertyInfo[] itemcolPropinfo = objtype.GetProperties();

                    object newobjvalue = null;
                    object oldobjvalue = null;

                    //loop field names
                    for (int i = 0; i < lstfieldname.Count; i++)
                    {
                        //loop property info
                        for (int j = 0; j < itemcolPropinfo.Length; j++)
                        {
                            // Both values are reset for every property, so a property whose name
                            // does not match the current field stays null, becomes empty text
                            // below and counts as unchanged.
                            newobjvalue = null;
                            oldobjvalue = null;

                            // A name written as Property.SubProperty is matched in two steps: the
                            // part before the dot against obj's properties, then the part after it
                            // against that property's type; the old value is read from objold at
                            // the same indexes j and k.
                            if (lstfieldname[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lstfieldname[i].ToString().Trim().ToUpper().Split('.')[0] == itemcolPropinfo[j].Name.Trim().ToUpper())
                                {
                                    if (itemcolPropinfo[j].GetType().IsClass)
                                    {
                                        System.Type objPayItemDetailtype = itemcolPropinfo[j].PropertyType;
                                        System.Reflection.PropertyInfo[] propertyinfo = objPayItemDetailtype.GetProperties();
                                        for (int k = 0; k < propertyinfo.Length; k++)
                                        {
                                            if (lstfieldname[i].ToString().Trim().ToUpper().Split('.')[1] == propertyinfo[k].Name.Trim().ToUpper())
                                            {
                                                newobjvalue = propertyinfo[k].GetValue(itemcolPropinfo[j].GetValue(obj, null), null);

                                                System.Type objPayItemDetailtypeold = objold.GetType();
                                                System.Reflection.PropertyInfo[] itemcolPropinfoold = objPayItemDetailtypeold.GetProperties();

                                                System.Type objPayItemDetailtypeold1 = itemcolPropinfoold[j].PropertyType;
                                                System.Reflection.PropertyInfo[] itemcolPropinfoold1 = objPayItemDetailtypeold1.GetProperties();

                                                oldobjvalue = itemcolPropinfoold1[k].GetValue(itemcolPropinfoold[j].GetValue(objold, null), null);


                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newobjvalue = itemcolPropinfo[j].GetValue(obj, null);

                                        System.Type objtypeold = objold.GetType();
                                        System.Reflection.PropertyInfo[] itemcolPropinfoold = objtypeold.GetProperties();

                                        oldobjvalue = itemcolPropinfoold[j].GetValue(objold, null);

                                    }
                                }
                            }
                            else
                            {
                                // Plain names match without regard to case; the old value is read
                                // from objold at the same index j, which relies on objold's
                                // property list lining up with obj's.
                                if (lstfieldname[i].ToString().Trim().ToUpper() == itemcolPropinfo[j].Name.Trim().ToUpper())
                                {

                                    newobjvalue = itemcolPropinfo[j].GetValue(obj, null);


                                    System.Type objtypeold = objold.GetType();
                                    System.Reflection.PropertyInfo[] itemcolPropinfoold = objtypeold.GetProperties();
                                    oldobjvalue = itemcolPropinfoold[j].GetValue(objold, null);
                                }
                            }

                            if (newobjvalue == null) newobjvalue = "";
                            if (oldobjvalue == null) oldobjvalue = "";

                            // Values are compared as text, so 1500 and 1500.0 count as equal
                            // because both print as "1500". For example, stored RATE 1 and new
                            // RATE 1.5 compare "1.5" with "1"; these differ and produce an audit
                            // row with OldValue "1", NewValue "1.5" and FieldName RATE.
                            if (newobjvalue.ToString().CompareTo(oldobjvalue.ToString()) != 0)
                            {

                                audit = new Audit();

                                // DateTime values are logged as dd/MM/yyyy, and the default
                                // DateTime is logged as empty text.
                                if (itemcolPropinfo[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newobjvalue != null )
                                        if (Convert.ToDateTime(newobjvalue) != new DateTime())
                                            newobjvalue = Convert.ToDateTime(newobjvalue).ToString("dd/MM/yyyy");
                                        else
                                            newobjvalue = "";
                                    if (oldobjvalue != null )
                                        if (Convert.ToDateTime(oldobjvalue) != new DateTime())
                                            oldobjvalue = Convert.ToDateTime(oldobjvalue).ToString("dd/MM/yyyy");
                                        else
                                            oldobjvalue = "";
                                        
                                }

                                audit.NewValue = newobjvalue.ToString().Trim();
                                audit.OldValue = oldobjvalue.ToString().Trim();
                                audit.Operation = "UPDATE";
                                // The description carries the fund's category, and the period and
                                // cycle are taken from obj.Period, so obj.Period must be set.
                                audit.Description = "UPDATE COMMUNITIY FUND [ " + obj.CAT + " ]";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Period.sCycle;
                                audit.TableName = "CFUND";
                                // For a dotted name, only the part before the dot is stored as the
                                // field name.
                                if (lstfieldname[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = lstfieldname[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = lstfieldname[i].ToString().Trim().ToUpper();
                                }


                                // Each changed field gets its own Audit object and insert, on the
                                // same connection as the update that follows in UpdateCfund.
                                auditDAL.Insert(audit, dbconnect);
                             }
                        }
                    }
                }

                //if have transaction, commit
                if (createConn)
                {
                    // Commits only when this call opened the connection; when called from
                    // UpdateCfund, the outer transaction decides.
                    dbconnect.TransCommit();
                }

            }
            catch (Exception ex)
            {
                //if have transaction rollback
                if (createConn)
                {
                    dbconnect.TransRollback();
                }


                throw ex;
            }
            finally
            {
                //if create connection, close it
                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

        }

        /// <summary>
        /// Runs the same comparison as AuditUpdateCfund for the levy's SDF_MAX and SDF_MIN, loading
        /// the stored row by obj.ID and writing audit rows to table SDF; the SDF rate itself is not
        /// compared.
        /// </summary>
        public void AuditUpdateSDF(FundLevy obj, AccessToken accesstoken)
        {
            //get db token
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            List<string> lstfieldname = new List<string>();
            lstfieldname.Add("SDF_MAX");
            lstfieldname.Add("SDF_MIN");

            bool createConn = false;

            try
            {
                if (dbconnect != null)
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
                }

                Audit audit = new Audit();
                AuditDAL auditDAL = new AuditDAL();

                FundLevy objold = new FundLevy();
                SdfDAL objoldDAL = new SdfDAL();
                // If LoadByID returns no row, for instance for a levy that was never saved, objold
                // keeps the values new FundLevy() gives it, and both limits are compared against
                // those values.
                DataTable dt = objoldDAL.LoadByID(obj.ID, dbconnect);
                if (dt != null && dt.Rows.Count > 0)
                {
                    objold.SDF_MAX = string.IsNullOrEmpty(dt.Rows[0]["SDF_MAX"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["SDF_MAX"]);
                    objold.SDF_MIN = string.IsNullOrEmpty(dt.Rows[0]["SDF_MIN"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[0]["SDF_MIN"]);
                }
                if (obj != null)
                {
                    System.Type objtype = obj.GetType();
                    System.Reflection.PropertyInfo[] itemcolPropinfo = objtype.GetProperties();

                    object newobjvalue = null;
                    object oldobjvalue = null;

                    //loop field names
                    for (int i = 0; i < lstfieldname.Count; i++)
                    {
                        //loop property info
                        for (int j = 0; j < itemcolPropinfo.Length; j++)
                        {
                            newobjvalue = null;
                            oldobjvalue = null;

                            if (lstfieldname[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lstfieldname[i].ToString().Trim().ToUpper().Split('.')[0] == itemcolPropinfo[j].Name.Trim().ToUpper())
                                {
                                    if (itemcolPropinfo[j].GetType().IsClass)
                                    {
                                        System.Type objPayItemDetailtype = itemcolPropinfo[j].PropertyType;
                                        System.Reflection.PropertyInfo[] propertyinfo = objPayItemDetailtype.GetProperties();
                                        for (int k = 0; k < propertyinfo.Length; k++)
                                        {
                                            if (lstfieldname[i].ToString().Trim().ToUpper().Split('.')[1] == propertyinfo[k].Name.Trim().ToUpper())
                                            {
                                                newobjvalue = propertyinfo[k].GetValue(itemcolPropinfo[j].GetValue(obj, null), null);

                                                System.Type objPayItemDetailtypeold = objold.GetType();
                                                System.Reflection.PropertyInfo[] itemcolPropinfoold = objPayItemDetailtypeold.GetProperties();

                                                System.Type objPayItemDetailtypeold1 = itemcolPropinfoold[j].PropertyType;
                                                System.Reflection.PropertyInfo[] itemcolPropinfoold1 = objPayItemDetailtypeold1.GetProperties();

                                                oldobjvalue = itemcolPropinfoold1[k].GetValue(itemcolPropinfoold[j].GetValue(objold, null), null);


                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newobjvalue = itemcolPropinfo[j].GetValue(obj, null);

                                        System.Type objtypeold = objold.GetType();
                                        System.Reflection.PropertyInfo[] itemcolPropinfoold = objtypeold.GetProperties();

                                        oldobjvalue = itemcolPropinfoold[j].GetValue(objold, null);

                                    }
                                }
                            }
                            else
                            {
                                if (lstfieldname[i].ToString().Trim().ToUpper() == itemcolPropinfo[j].Name.Trim().ToUpper())
                                {

                                    newobjvalue = itemcolPropinfo[j].GetValue(obj, null);


                                    System.Type objtypeold = objold.GetType();
                                    System.Reflection.PropertyInfo[] itemcolPropinfoold = objtypeold.GetProperties();
                                    oldobjvalue = itemcolPropinfoold[j].GetValue(objold, null);
                                }
                            }

                            if (newobjvalue == null) newobjvalue = "";
                            if (oldobjvalue == null) oldobjvalue = "";

                            if (newobjvalue.ToString().CompareTo(oldobjvalue.ToString()) != 0)
                            {

                                audit = new Audit();

                                if (itemcolPropinfo[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newobjvalue != null)
                                        if (Convert.ToDateTime(newobjvalue) != new DateTime())
                                            newobjvalue = Convert.ToDateTime(newobjvalue).ToString("dd/MM/yyyy");
                                        else
                                            newobjvalue = "";
                                    if (oldobjvalue != null)
                                        if (Convert.ToDateTime(oldobjvalue) != new DateTime())
                                            oldobjvalue = Convert.ToDateTime(oldobjvalue).ToString("dd/MM/yyyy");
                                        else
                                            oldobjvalue = "";

                                }

                                audit.NewValue = newobjvalue.ToString().Trim();
                                audit.OldValue = oldobjvalue.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "UPDATE COMMUNITIY FUND [ SDF ]";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                // Period and cycle are taken from obj.Period, so the levy passed
                                // in must carry its period.
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Period.sCycle;
                                audit.TableName = "SDF";
                                if (lstfieldname[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = lstfieldname[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = lstfieldname[i].ToString().Trim().ToUpper();
                                }


                                auditDAL.Insert(audit, dbconnect);
                            }
                        }
                    }
                }

                //if have transaction, commit
                if (createConn)
                {
                    dbconnect.TransCommit();
                }

            }
            catch (Exception ex)
            {
                //if have transaction rollback
                if (createConn)
                {
                    dbconnect.TransRollback();
                }


                throw ex;
            }
            finally
            {
                //if create connection, close it
                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

        }

        /// <summary>
        /// Wraps the single table of descriptions and codes for the period's year in a new DataSet,
        /// so a successful call returns exactly one table.
        /// </summary>
        public DataSet LoadFWLevyByYear(Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL fwLevyDal = new FWLevyDAL();
            DataSet ds = new DataSet();
            bool createConn = false; 
            try
            {
                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                ds.Tables.Add(fwLevyDal.LoadDescAndCodeByYear(period, dbconnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fwLevyDal = null;
                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Writes one summary audit row for a fund setup change, with an empty field name and new
        /// value, instead of one row per field.
        /// </summary>
        public void InsertAudit(FundLevy obj, AccessToken accesstoken)
        {
            //get db token
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool createConn = false;

            try
            {
                if (dbconnect != null)
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
                }

                AuditDAL auditDAL = new AuditDAL();

                Audit audit = new Audit();
                audit.Otherdesciption = "FUND SETUP";
                audit.NewValue = "";
                audit.Operation = "UPDATE";
                audit.Description = "UPDATE CFUND";
                // The audited table name depends on the year: Year 2016 gives CFUND_NEW and 2014
                // gives CFUND. Year must convert to a 16-bit integer.
                audit.TableName = Convert.ToInt16(obj.Period.Year) >= 2015 ? "CFUND_NEW" : "CFUND";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.FieldName = "";
                audit.Period.Value = obj.Period.Value;
                // Unlike the per-field audits, this method takes the cycle from obj.Cycle rather
                // than obj.Period, so both must be filled on the FundLevy.
                audit.Cycle.Code = obj.Cycle.Code;

                auditDAL.Insert(audit, dbconnect);

                //if have transaction, commit
                if (createConn)
                {
                    dbconnect.TransCommit();
                }

            }
            catch (Exception ex)
            {
                //if have transaction rollback
                if (createConn)
                {
                    dbconnect.TransRollback();
                }


                throw ex;
            }
            finally
            {
                //if create connection, close it
                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }


    }
}
