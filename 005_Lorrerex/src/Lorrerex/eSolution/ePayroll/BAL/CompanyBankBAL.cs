/*
 * Reads, writes and deletes company bank records through CompanyBankDAL, and records each insert,
 * update and delete as rows in an audit table through AuditDAL. Every public data method follows
 * one pattern: if the inherited dbconn field is null it opens its own connection from the access
 * token, does the work, and in finally closes it and sets the field back to null; if a connection
 * is already there, it is reused and left open. Insert and Update call UpdateAudit, and Delete
 * calls DeleteAudit, before the DAL write and on the same connection, so the audit rows are
 * written first. UpdateAudit diffs a fixed list of fields by reflection, and two static lookups
 * turn bank ids into long and short display names.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Implements the service library's ICompanyBankBAL contract; every method works on the dbconn
    /// field inherited from BaseBAL.
    /// </summary>
    public class CompanyBankBAL : BaseBAL, EpayrollServiceLibrary.ICompanyBankBAL
    {
        #region Constructor

        public CompanyBankBAL()
            : base()
        { }

        /// <summary>
        /// Every method below reuses a non-null dbconn and leaves closing it to whoever supplied
        /// it.
        /// </summary>
        public CompanyBankBAL(DbConnect dbconnect)
            : base(dbconnect)
        { }

        #endregion

        /// <summary>
        /// The DAL fills companybank, and because it is passed by ref the DAL may also replace the
        /// caller's reference; the DAL's success flag is returned unchanged.
        /// </summary>
        public bool LoadSinglebyCompanyCodeandCountry(ref CompanyBank companybank, AccessToken accessToken)
        {
            // The token is built on every call, even when an existing connection is reused and the
            // token goes unused.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            CompanyBankDAL dalObj = new CompanyBankDAL();
            Boolean isLocalConn = false;
            try
            {
                #region Open Connection

                if (dbconn == null)
                {
                    isLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                return (dalObj.LoadSinglebyCompanyCodeandCountry(ref companybank, dbconn));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Only a connection opened by this call is closed; a shared one stays open for the
                // caller. Setting the field back to null makes the next call open a fresh
                // connection.
                if (isLocalConn)
                {
                    if (dbconn != null)
                        dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Wraps the single DataTable from the DAL in a new DataSet, so callers read it as
        /// Tables[0]; UpdateAudit relies on that index.
        /// </summary>
        public DataSet LoadbyCompanyandCountry(Company company, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyBankDAL dalObj = new CompanyBankDAL();
            Boolean isLocalConn = false;
            DataSet dsRet = new DataSet();
            try
            {
                #region Open Connection

                if (this.dbconn == null)
                {
                    isLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                dsRet.Tables.Add(dalObj.LoadbyCompanyandCountry(company, dbconn));

                return dsRet;
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (isLocalConn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

            }
        }

        /// <summary>
        /// Loads one record by the ID in companybank and copies its columns onto the same object,
        /// including nested Bank and Company fields; those nested objects are written into, not
        /// created, so they must already exist.
        /// </summary>
        public void LoadSingle(ref CompanyBank companybank, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyBankDAL dalObj = new CompanyBankDAL();
            Boolean isLocalConn = false;
            try
            {
                #region Open Connection

                if (this.dbconn == null)
                {
                    isLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                DataTable dt = dalObj.LoadbyID(companybank, dbconn);
                // Only the first row is read and any further rows are ignored; with no rows it
                // throws "No Data" instead of leaving the object unchanged.
                if (dt.Rows.Count > 0)
                {
                    // int.Parse throws a FormatException if the ID column is empty or not an
                    // integer.
                    companybank.ID = int.Parse(dt.Rows[0]["ID"].ToString());
                    companybank.Bank.ID = dt.Rows[0]["Bank_ID"].ToString().Trim();
                    companybank.Bank.Bank_Branch = dt.Rows[0]["Bank_Branch"].ToString().Trim();
                    companybank.Bank.BankName = dt.Rows[0]["BankName"].ToString().Trim();
                    companybank.Company.Code = dt.Rows[0]["CompanyCode"].ToString().Trim();
                    companybank.AccountNo = dt.Rows[0]["AccountNumber"].ToString().Trim();
                    companybank.DefaultTransactCode = dt.Rows[0]["DefaultTransactCode"].ToString().Trim();
                    companybank.Company.CompanyCountry.Country.Name = dt.Rows[0]["Country"].ToString().Trim();
                }
                else
                {
                    throw new Exception("No Data");
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (isLocalConn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

            }
        }

        /// <summary>
        /// Writes the audit rows before the insert itself; if auditing throws, the insert is never
        /// attempted.
        /// </summary>
        public void Insert(CompanyBank companybank, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyBankDAL dalObj = new CompanyBankDAL();
            Boolean isLocalConn = false;
            try
            {
                #region Open Connection

                if (this.dbconn == null)
                {
                    isLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                // dbconn is already open at this point, so UpdateAudit reuses it and neither
                // begins nor commits a transaction of its own.
                UpdateAudit(companybank, "insert", accesstoken);

                dalObj.Insert(companybank, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (isLocalConn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

            }
        }

        /// <summary>
        /// Same order as Insert, audit first and then the DAL update. The audit step reads the
        /// currently stored row as its old values, so it has to run before the update overwrites
        /// that row.
        /// </summary>
        public void Update(CompanyBank companybank, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyBankDAL dalObj = new CompanyBankDAL();
            Boolean isLocalConn = false;
            try
            {
                #region Open Connection

                if (this.dbconn == null)
                {
                    isLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion
                
                UpdateAudit(companybank, "update", accesstoken);

                dalObj.Update(companybank, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (isLocalConn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

            }
        }

        /// <summary>
        /// Records one audit row holding the company code, then deletes the record.
        /// </summary>
        public void Delete(CompanyBank companybank, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyBankDAL dalObj = new CompanyBankDAL();
            Boolean isLocalConn = false;
            try
            {
                #region Open Connection

                if (this.dbconn == null)
                {
                    isLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbToken);
                }

                #endregion

                DeleteAudit(companybank, accesstoken);

                dalObj.Delete(companybank, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
                if (isLocalConn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

            }
        }

        /// <summary>
        /// Compares the four fields listed in ls between obj and a snapshot of the stored row, and
        /// inserts one audit row per field whose text differs. State "update" loads the snapshot
        /// and marks rows UPDATE; any other value, such as "insert", leaves the snapshot as a new
        /// CompanyBank and marks rows INSERT with an empty old value.
        /// </summary>
        public void UpdateAudit(CompanyBank obj, String State, AccessToken accesstoken)
        {
            // Each path is a CompanyBank property name, with at most one dot for a nested
            // property; matching below is case-insensitive, so the spelling must match apart from
            // case.
            List<String> ls = new List<string>();
            ls.Add("Bank.ID");
            ls.Add("Bank.Bank_Branch");
            ls.Add("Company.Code");
            ls.Add("AccountNo");

            

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            Boolean bLocalConn = false;

            try
            {
                #region Open Connection

                // A shared connection also gets the token's encryption flag. Only a connection
                // opened here gets a transaction, which is committed or rolled back below.
                if (this.dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconn == null)
                {
                    bLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }

                #endregion

                Audit audtObj = new Audit();

                AuditDAL obj_AuditDB = new AuditDAL();

                CompanyBankDAL cwdDalObj = new CompanyBankDAL();

                CompanyBank tempObj = new CompanyBank();

                //Get OldObject
                if (State == "update")
                {
                    // Reads the stored rows by company and country. When several rows match, the
                    // loop overwrites tempObj on each pass, so the last row becomes the old
                    // snapshot; with no match tempObj stays a new object.
                    DataTable dt = this.LoadbyCompanyandCountry(obj.Company, accesstoken).Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            tempObj.Bank.ID = dt.Rows[i]["BANK_ID"].ToString().Trim();
                            tempObj.Bank.Bank_Branch = dt.Rows[i]["BANK_BRANCH"].ToString().Trim();
                            tempObj.Company.Code = dt.Rows[i]["CompanyCode"].ToString().Trim();
                            tempObj.AccountNo = dt.Rows[i]["AccountNumber"].ToString().Trim();
                        }
                    }
                }



                if (obj != null)
                {
                    Type objType = obj.GetType();

                    System.Reflection.PropertyInfo[] propInfo = objType.GetProperties();

                    Object objNew = null;
                    Object objOld = null;
                    // The outer loop walks the field paths and the inner loop the top-level
                    // properties of obj. A matching pair fills objNew and objOld; an unmatched
                    // pair leaves both null, they become empty strings, compare equal and write
                    // nothing.
                    for (int i = 0; i <= ls.Count - 1; i++)
                    {
                        for (int j = 0; j <= propInfo.Length - 1; j++)
                        {
                            objNew = null;
                            objOld = null;
                            if (ls[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                #region Contains the pointer.
                                // Example: "Bank.Bank_Branch" upper-cases to "BANK.BANK_BRANCH";
                                // part 0, "BANK", must equal the property name upper-cased, and
                                // part 1, "BANK_BRANCH", is then looked up among that property's
                                // own properties.
                                if (ls[i].ToString().Trim().ToUpper().Split('.')[0] == propInfo[j].Name.Trim().ToUpper())
                                {
                                    if (propInfo[j].GetType().IsClass)
                                    {
                                        Type objType1 = propInfo[j].PropertyType;

                                        System.Reflection.PropertyInfo[] propInfo1 = objType1.GetProperties();

                                        for (int k = 0; k <= propInfo1.Length - 1; k++)
                                        {
                                            if (ls[i].ToString().Trim().ToUpper().Split('.')[1] == propInfo1[k].Name.Trim().ToUpper())
                                            {
                                                // Reads the nested value from obj; if the parent
                                                // property on obj is null, GetValue on it throws.
                                                objNew = propInfo1[k].GetValue(propInfo[j].GetValue(obj, null), null);

                                                Type objType2 = tempObj.GetType();
                                                System.Reflection.PropertyInfo[] propInfo2 = objType2.GetProperties();

                                                // The snapshot is read with the same indexes j and k
                                                // that were found on obj's type, which line up only
                                                // while obj's runtime type is CompanyBank itself.
                                                Type objType3 = propInfo2[j].PropertyType;
                                                System.Reflection.PropertyInfo[] propInfo3 = objType3.GetProperties();

                                                // When the nested type has no public properties
                                                // there is no old value; objNew is blanked so the
                                                // pair compares equal and no audit row is written.
                                                if (propInfo3.Length == 0)
                                                {
                                                    objNew = "";
                                                    break;
                                                }
                                                objOld = propInfo3[k].GetValue(propInfo2[j].GetValue(tempObj, null), null);

                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        objNew = propInfo[j].GetValue(obj, null);

                                        Type objType2 = tempObj.GetType();
                                        System.Reflection.PropertyInfo[] propInfo2 = objType2.GetProperties();
                                        objOld = propInfo2[j].GetValue(tempObj, null);

                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                // A plain path such as "AccountNo" compares the top-level property
                                // directly.
                                if (ls[i].ToString().Trim().ToUpper() == propInfo[j].Name.Trim().ToUpper())
                                {
                                    objNew = propInfo[j].GetValue(obj, null);
                                    objOld = tempObj.GetType().GetProperties()[j].GetValue(tempObj, null);
                                }
                            }

                            if (objNew == null)
                                objNew = "";

                            if (objOld == null)
                                objOld = "";

                            // Values compare by their string forms with culture-sensitive
                            // String.CompareTo, so a null and an empty string count as the same
                            // and produce no audit row.
                            if (objNew.ToString().CompareTo(objOld.ToString()) != 0)
                            {
                                audtObj = new Audit();


                                // The type tested is that of the top-level property, so for a
                                // dotted path it is the parent object's type, not the nested
                                // field's. A default DateTime is logged as empty and any other
                                // date in dd/MM/yyyy form.
                                if (propInfo[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (objNew != null)
                                    {
                                        if (Convert.ToDateTime(objNew) != new DateTime())
                                        {
                                            objNew = Convert.ToDateTime(objNew).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            objNew = "";
                                        }
                                    }

                                    if (objOld != null)
                                    {
                                        if (Convert.ToDateTime(objOld) != new DateTime())
                                        {
                                            objOld = Convert.ToDateTime(objOld).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            objOld = "";
                                        }
                                    }
                                }


                                audtObj.NewValue = objNew.ToString().Trim();
                                if (State == "update")
                                {
                                    audtObj.OldValue = objOld.ToString().Trim();
                                    audtObj.Operation = "UPDATE";
                                    audtObj.Description = "UPDATE " + "Companies_Banks";
                                }

                                else
                                {
                                    audtObj.OldValue = "";
                                    audtObj.Operation = "INSERT";
                                    audtObj.Description = "INSERT " + "Companies_Banks";
                                }

                                // Each row is stamped with local time, the acting user, and the
                                // period and cycle taken from obj, so obj.Period and obj.Cycle
                                // must be non-null.
                                audtObj.TranStamp = DateTime.Now;
                                audtObj.User.UserID = accesstoken.User.UserID;
                                audtObj.Period.Value = obj.Period.Value;
                                audtObj.Cycle.Code = obj.Cycle.sCycle;
                                audtObj.TableName = "Companies_Banks".ToUpper();
                                audtObj.Otherdesciption = "";
                                // Only the part after the dot is stored as the field name, so
                                // "Bank.ID" is logged as "ID".
                                if (ls[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audtObj.FieldName = ls[i].ToString().Trim().ToUpper().Split('.')[1];
                                }
                                else
                                {
                                    audtObj.FieldName = ls[i].ToString().Trim().ToUpper();
                                }

                                obj_AuditDB.Insert(audtObj, dbconn);
                            }
                        }
                    }
                }

                // Commits only a transaction begun here; with a shared connection the caller owns
                // commit and rollback.
                if (bLocalConn == true)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bLocalConn == true)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally {
                if (bLocalConn == true)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Writes one DELETE audit row for the whole record, with the company code as the old value
        /// and no new value, rather than one row per field.
        /// </summary>
        public void DeleteAudit(CompanyBank obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean bLocalConn = false;

            try
            {
                #region Open Connection

                if (this.dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                if (this.dbconn == null)
                {
                    bLocalConn = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbToken);
                    dbconn.TransBegin();
                }

                #endregion

                AuditDAL audDB = new AuditDAL();
                List<String> ls = new List<string>();
                Audit audtObj = new Audit();

                audtObj.TableName = "Companies_Banks".ToUpper();
                // Unlike the names UpdateAudit writes, this field name is stored in mixed case.
                audtObj.FieldName = "CompanyCode";
                // obj.Company.Code must be non-null, since ToString is called on it.
                audtObj.OldValue = obj.Company.Code.ToString().Trim();
                audtObj.User.UserID = accesstoken.User.UserID;
                audtObj.TranStamp = DateTime.Now;
                audtObj.Operation = "DELETE";
                audtObj.Description = "DELETE " + "Companies_Banks";
                audtObj.Otherdesciption = "";
                audtObj.Period.Value = obj.Period.Value;
                audtObj.Cycle.Code = obj.Cycle.sCycle;
                audDB.Insert(audtObj, dbconn);
            }
            catch (Exception ex)
            {
                // Rolls back only a transaction begun here.
                if (bLocalConn == true)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (bLocalConn == true)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }
        /// <summary>
        /// Maps a bank id string to a display name. The match is exact and case-sensitive, and any
        /// unlisted value, including null, returns "OTHERS". CHEQ and CASH map to payment methods
        /// rather than banks, and the ids 7232 and 9548 both return "HSBC BANK".
        /// </summary>
        public static String GetBankName(String bankId)
        {
            switch (bankId)
            {
                case "7065": return "BANK OF AMERICA";
                case "7083": return "BANK OF CHINA";
                case "7092": return "BANK OF EAST ASIA LTD";
                case "7108": return "BANK OF INDIA";
                case "7126": return "BANK OF TOKYO";
                case "7418": return "BNP PARIBAS";
                case "7287": return "HL BANK";
                case "7241": return "INDIAN BANK";
                case "7250": return "INDIAN OVERSEAS BANK";
                case "7153": return "JPMORGAN CHASE BANK";
                case "7171": return "DBS/POSB BANK";
                case "9812": return "POSB BANK";
                case "7375": return "UOB BANK";
                case "7339": return "OCBC BANK";
                case "7986": return "CIMB BANK BHD";
                case "7214": return "CITIBANK SINGAPORE LIMITED";
                case "7232": return "HSBC BANK";
                case "7302": return "MALAYAN BANKING BERHAD";
                case "7144": return "STANDARD CHARTERED BANK";
                case "7621": return "MIZUHO BANK";
                case "7056": return "PT BANK";
                case "7366": return "RHB BANK BERHAD";
                case "9548": return "HSBC BANK";
                case "CHEQ": return "CHEQUE";
                case "CASH": return "CASH";
                default: return "OTHERS";
            }
        }

        /// <summary>
        /// Uses the same keys as GetBankName and returns abbreviations; a new id has to be added to
        /// both switches, or the one that lacks it returns "OTHERS".
        /// </summary>
        public static String GetBankShortName(String bankId)
        {
            switch (bankId)
            {
                case "7065": return "BOA";
                case "7083": return "BOC";
                case "7092": return "BEA";
                case "7108": return "BOI";
                case "7126": return "BOT";
                case "7418": return "BNPP";
                case "7287": return "HLB";
                case "7241": return "IDIB";
                case "7250": return "IOBA";
                case "7153": return "JPMC";
                case "7171": return "DBS/POSB";
                case "9812": return "POSB";
                case "7375": return "UOB";
                case "7339": return "OCBC";
                case "7986": return "CIMB";
                case "7214": return "CITI";
                case "7232": return "HSBC";
                case "7302": return "MBB";
                case "7144": return "SCB";
                case "7621": return "MHBK";
                case "7056": return "BNI";
                case "7366": return "RHB";
                case "9548": return "HSBC";
                case "CHEQ": return "CHEQUE";
                case "CASH": return "CASH";
                default: return "OTHERS";
            }
        }


    }
}
