/*
 * Business-layer methods for sunset packages, their audit trail, and several employee and wage
 * lookups, all run through the shared connection held in this.zo. The sunset methods open that
 * connection only when zo is null and track this in a local blnOpenedbyme flag. Only when they
 * opened it do they commit, roll back or close, so a call made while another method holds zo joins
 * that method's work instead of ending it. Read methods wrap DAL result tables in a DataSet or map
 * rows into business objects. Write methods delete or update sunset transactions and then record
 * the change through the audit helpers, which fill BO.Audit objects and insert them via AuditDAL.
 */
#region Reference

using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.IO.Compression;
using System.Xml.Serialization;
using Lorrerex.WebUtil;
using System.Reflection;

#endregion Reference

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        #region -- Sunset Package --

        /// <summary>
        /// Returns a DataSet holding the single table that GetSunsetPackageData produces for the
        /// given Sunset filter. If zo is already open, the query runs on the caller's connection
        /// and leaves it open; otherwise the connection is opened here and closed in finally.
        /// </summary>
        public DataSet GetSunsetTransaction(Sunset obj, AccessToken accesstoken)
        {
            DbUtil.DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.SunsetPackageTransDAL oDAL = new DAL.SunsetPackageTransDAL();
            DataSet ds = new DataSet();
            bool blnOpenedbyme = false;

            try
            {
                // blnOpenedbyme records who owns the connection; only the owner closes it, so a
                // caller that opened zo can keep using it after this returns.
                if ((this.zo == null))
                {
                    blnOpenedbyme = true;
                    this.OpenDB(DBToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                // The token's encryption flag is copied onto the connection whether it was opened
                // here or inherited, so the DAL reads with the caller's setting.
                if ((this.zo != null)) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                ds.Tables.Add(oDAL.GetSunsetPackageData(obj, this.zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                oDAL = null;
                if (blnOpenedbyme)
                {
                    // Closing in finally releases a connection opened here whether the query
                    // succeeds or throws.
                    CloseDB();
                }
            }

            return ds;
        }

        /// <summary>
        /// Loads one sunset package by obj.ID via LoadSunsetPacakgeByID and returns it as the only
        /// table of a new DataSet. It uses the same open-if-needed, close-if-owned steps as
        /// GetSunsetTransaction.
        /// </summary>
        public DataSet GetSunsetPackageByID(FilterBy obj, AccessToken accesstoken)
        {
            DbUtil.DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.SunsetPackageTransDAL oDAL = new DAL.SunsetPackageTransDAL();
            DataSet ds = new DataSet();
            bool blnOpenedbyme = false;

            try
            {
                if ((this.zo == null))
                {
                    blnOpenedbyme = true;
                    this.OpenDB(DBToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                if ((this.zo != null)) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                DataTable dt = new DataTable();
                dt = oDAL.LoadSunsetPacakgeByID(obj.ID, this.zo);

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                oDAL = null;
                if (blnOpenedbyme)
                {
                    CloseDB();
                }
            }

            return ds;
        }

        /// <summary>
        /// Deletes every sunset transaction whose auto ID is in obj.ListID, then writes the
        /// package-delete audit rows on the same connection. When this call opens zo it also begins
        /// a transaction, so the deletes and audit rows are committed or rolled back together; when
        /// zo was already open, the caller's transaction decides.
        /// </summary>
        public void DeleteSunsetTrans(Sunset obj, AccessToken accesstoken)
        {
            DbUtil.DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.SunsetPackageTransDAL oDAL = new DAL.SunsetPackageTransDAL();
            DAL.TableRefDAL TableRefDAL = new DAL.TableRefDAL();
            bool blnOpenedbyme = false;

            try
            {
                if ((this.zo == null))
                {
                    blnOpenedbyme = true;
                    this.OpenDB(DBToken);
                    this.zo.TransBegin();
                }

                // auditFlag becomes true once at least one delete has run, so an empty ListID
                // deletes nothing and writes no audit rows.
                var auditFlag = false;
                for (int i = 0; i < obj.ListID.Count; i++)
                {
                    oDAL.DeleteByAutoID(obj.ListID[i], this.zo);
                    auditFlag = true;
                }

                // Passing false makes AuditSunsetGenerateClear record DELETE SUNSET PACKAGE.
                // Because zo is open at this point, it neither opens nor closes the connection,
                // and its inserts fall inside this method's transaction.
                if (auditFlag)
                    AuditSunsetGenerateClear(false, accesstoken, obj, DBToken);

                // The commit is reached only after all deletes and audit inserts succeed; any
                // exception skips it and goes to the rollback below.
                if (blnOpenedbyme)
                {
                    this.zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Only a transaction this call began is rolled back here, and the exception is
                // then rethrown to the caller.
                if (blnOpenedbyme)
                {
                    this.zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                oDAL = null;
                if (blnOpenedbyme)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Updates the status of each Sunset in lstObj through UpdateStatusByID, then writes one
        /// transfer audit entry. When this call opened zo, all of this runs in a transaction that
        /// it owns.
        /// </summary>
        public void ProcessSunsetPackage(List<Sunset> lstObj, AccessToken accesstoken)
        {
            DbUtil.DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.SunsetPackageTransDAL oDAL = new DAL.SunsetPackageTransDAL();
            DAL.TableRefDAL TableRefDAL = new DAL.TableRefDAL();
            bool blnOpenedbyme = false;

            try
            {
                // A transaction is begun only when this call opens the connection, and only then
                // is it committed or rolled back here.
                if ((this.zo == null))
                {
                    blnOpenedbyme = true;
                    this.OpenDB(DBToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                    this.zo.TransBegin();
                }

                if ((this.zo != null)) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                // flag is set on the first pass of the loop, so it stays false only for an empty
                // list. That also keeps lstObj[0] from being read when there is nothing to audit.
                bool flag = false;
                for (int i = 0; i < lstObj.Count; i++)
                {
                    flag = true;
                    oDAL.UpdateStatusByID(lstObj[i], this.zo);
                }

                // Only the first item is passed to the audit. For a list of three, the audit rows
                // carry the first item's EMP_NO, ALLOW_CODE and AMOUNT. InsertAuditSunsetTranfer
                // finds zo open and writes on this same transaction.
                if (flag)
                    InsertAuditSunsetTranfer(lstObj[0], accesstoken, DBToken);


                if (blnOpenedbyme)
                {
                    this.zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (blnOpenedbyme)
                {
                    this.zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                TableRefDAL = null;
                oDAL = null;
                if (blnOpenedbyme)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes one audit row for a newly inserted sunset setup: table SUNSET_SETUP, field
        /// ALLOW_CODE, new value obj.ALLOW_CODE. The row is stamped with the current time, the
        /// token's user, and obj.Period's value and cycle. It begins and commits its own
        /// transaction only when it opened zo.
        /// </summary>
        public void InsertAuditSunset(Sunset obj, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            bool blnOpenedbyme = false;

            try
            {
                if ((this.zo == null))
                {
                    blnOpenedbyme = true;
                    this.OpenDB(dbToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                    this.zo.TransBegin();
                }

                if ((this.zo != null)) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                DAL.AuditDAL oDAL = new DAL.AuditDAL();
                BO.Audit audit = new BO.Audit();
                {
                    // withBlock is a local alias of audit, so these assignments fill the same
                    // object that is inserted below.
                    var withBlock = audit;
                    withBlock.NewValue = obj.ALLOW_CODE;
                    withBlock.Operation = "INSERT";
                    withBlock.Description = "INSERT SUNSET SETUP";
                    withBlock.TranStamp = System.DateTime.Now;
                    withBlock.User.UserID = accesstoken.User.UserID;
                    withBlock.Period.Value = obj.Period.Value;
                    withBlock.Cycle.Code = obj.Period.sCycle;
                    withBlock.TableName = "SUNSET_SETUP";
                    withBlock.FieldName = "ALLOW_CODE";
                }
                oDAL.Insert(audit, this.zo);

                if (blnOpenedbyme)
                {
                    this.zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (blnOpenedbyme)
                {
                    this.zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (blnOpenedbyme)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes an UPDATE audit row for each listed setup field whose value in obj differs from
        /// the stored row loaded by obj.AUTOID. Old values are read from the database, so if the
        /// update has already been saved they equal obj's values and no rows are written.
        /// </summary>
        public void UpdateAuditSunset(Sunset obj, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            // Only these property names are compared. A name may also take the form
            // Property.SubProperty, which the dotted branch below resolves.
            List<string> fields = new List<string>();
            fields.Add("ALLOW_CODE");
            fields.Add("EMPLOYMENT_TYPE");
            fields.Add("SCHEME");
            fields.Add("TIER");
            fields.Add("AMOUNT");
            bool blnOpenedbyme = false;

            try
            {
                if ((this.zo == null))
                {
                    blnOpenedbyme = true;
                    this.OpenDB(dbToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                    this.zo.TransBegin();
                }

                if ((this.zo != null)) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                DAL.AuditDAL oDAL = new DAL.AuditDAL();
                BO.Audit audit = new BO.Audit();
                DAL.SunsetPackageDAL oSunsePackageDAL = new DAL.SunsetPackageDAL();
                BO.Sunset SunsetOriginal = new BO.Sunset();

                // Only the first row returned is read. String columns are trimmed, and AMOUNT goes
                // through Convert.ToDecimal, which throws if that column is DBNull.
                DataTable dt = oSunsePackageDAL.LoadByID(obj.AUTOID, this.zo);
                if ((dt != null) && dt.Rows.Count > 0)
                {
                    SunsetOriginal.ALLOW_CODE = dt.Rows[0]["ALLOW_CODE"].ToString().Trim();
                    SunsetOriginal.EMPLOYMENT_TYPE = dt.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                    SunsetOriginal.SCHEME = dt.Rows[0]["SCHEME"].ToString().Trim();
                    SunsetOriginal.TIER = dt.Rows[0]["TIER"].ToString().Trim();
                    SunsetOriginal.AMOUNT = Convert.ToDecimal(dt.Rows[0]["AMOUNT"]);
                }

                if (SunsetOriginal == null) return;
                if ((obj != null))
                {
                    Type objSunset = obj.GetType();
                    System.Reflection.PropertyInfo[] objSunsetProxyList = objSunset.GetProperties();
                    object objNew = null;
                    object objOld = null;

                    // For each field name, the loop walks every public property of obj's type. A
                    // property whose name does not match leaves objNew and objOld null; both
                    // become empty strings below and compare equal, so only the matching property
                    // can produce an audit row.
                    for (int i = 0; i <= fields.Count - 1; i++)
                    {
                        for (int d = 0; d <= objSunsetProxyList.Length - 1; d++)
                        {
                            objNew = null;
                            objOld = null;

                            // A dotted name is split in two. The part before the dot selects a
                            // property of obj, and the part after selects a property of that
                            // property's type. The old value is read from SunsetOriginal through
                            // the same property positions d and a.
                            if (fields[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (fields[i].ToString().Trim().ToUpper().Split('.')[0] == objSunsetProxyList[d].Name.Trim().ToUpper())
                                {
                                    if (objSunsetProxyList[d].GetType().IsClass)
                                    {
                                        Type objClass = objSunsetProxyList[d].PropertyType;
                                        PropertyInfo[] columnList = objClass.GetProperties();

                                        for (int a = 0; a <= columnList.Length - 1; a++)
                                        {
                                            if (fields[i].ToString().Trim().ToUpper().Split('.')[1] == columnList[a].Name.Trim().ToUpper())
                                            {
                                                objNew = columnList[a].GetValue(objSunsetProxyList[d].GetValue(obj, null), null);

                                                Type objDOOld = SunsetOriginal.GetType();
                                                PropertyInfo[] objSunsetDOOld = objDOOld.GetProperties();
                                                Type objClass1 = objSunsetDOOld[d].PropertyType;
                                                PropertyInfo[] columnList1 = objClass1.GetProperties();
                                                objOld = columnList1[a].GetValue(objSunsetDOOld[d].GetValue(SunsetOriginal, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        objNew = objSunsetProxyList[d].GetValue(obj, null);
                                        Type objSunsetDOOld = SunsetOriginal.GetType();
                                        PropertyInfo[] objSunsetProxyListDOOld = objSunsetDOOld.GetProperties();
                                        objOld = objSunsetProxyListDOOld[d].GetValue(SunsetOriginal, null);
                                    }
                                }
                            }
                            else
                            {
                                // Names are compared trimmed and upper-cased, so ALLOW_CODE also
                                // matches a property named Allow_Code. The old value is read by
                                // applying the PropertyInfo from obj's type to SunsetOriginal.
                                if (fields[i].ToString().Trim().ToUpper() == objSunsetProxyList[d].Name.Trim().ToUpper())
                                {
                                    objNew = objSunsetProxyList[d].GetValue(obj, null);
                                    objOld = objSunset.GetProperties()[d].GetValue(SunsetOriginal, null);
                                }
                            }

                            // Nulls become empty strings, so a null on one side and an empty or
                            // blank string on the other count as unchanged.
                            if (objNew == null) objNew = "";
                            if (objOld == null) objOld = "";

                            // Values are compared as trimmed strings. For example, TIER stored as
                            // "A " and sent as "B" compares "A" with "B"; they differ, so one row
                            // is written with OldValue A and NewValue B.
                            if (objNew.ToString().Trim().CompareTo(objOld.ToString().Trim()) != 0)
                            {
                                // A fresh Audit object for each change keeps the values of each
                                // inserted row separate.
                                audit = new BO.Audit();

                                // For DateTime properties, values are rewritten as dd/MM/yyyy, and
                                // the default DateTime becomes an empty string. This happens after
                                // the comparison, so it changes only what is stored, not whether a
                                // row is written.
                                if (objSunsetProxyList[d].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (objNew != null)
                                    {
                                        if ((Convert.ToDateTime(objNew) != null && Convert.ToDateTime(objNew) != new DateTime()))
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
                                        if ((Convert.ToDateTime(objOld) != null && Convert.ToDateTime(objOld) != new DateTime()))
                                        {
                                            objOld = Convert.ToDateTime(objOld).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            objOld = "";
                                        }
                                    }
                                }

                                audit.NewValue = objNew.ToString().Trim();
                                audit.OldValue = objOld.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "UPDATE SUNSET SETUP";
                                audit.TranStamp = System.DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Period.sCycle;
                                audit.TableName = "SUNSET_SETUP";

                                // FieldName is the upper-cased field name, or, for a dotted name,
                                // only the part before the dot.
                                if (fields[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = fields[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = fields[i].ToString().Trim().ToUpper();
                                }

                                oDAL.Insert(audit, this.zo);
                            }
                        }
                    }
                }

                // Once every changed field has its row, the transaction is committed here only if
                // this call began it.
                if (blnOpenedbyme)
                {
                    this.zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (blnOpenedbyme)
                {
                    this.zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (blnOpenedbyme)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes one DELETE audit row for a removed sunset setup, keyed by ALLOW_CODE on
        /// SUNSET_SETUP, with Otherdesciption set to an empty string. Unlike the insert audit, it
        /// sets no period or cycle on the row.
        /// </summary>
        public void DeleteAuditSunset(Sunset obj, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            bool blnOpenedbyme = false;

            try
            {
                if ((this.zo == null))
                {
                    blnOpenedbyme = true;
                    this.OpenDB(dbToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                    this.zo.TransBegin();
                }

                if ((this.zo != null)) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                DAL.AuditDAL oDAL = new DAL.AuditDAL();
                BO.Audit audit = new BO.Audit();
                {
                    var withBlock = audit;
                    withBlock.NewValue = obj.ALLOW_CODE;
                    withBlock.Operation = "DELETE";
                    withBlock.Description = "DELETE SUNSET SETUP";
                    withBlock.TranStamp = System.DateTime.Now;
                    withBlock.User.UserID = accesstoken.User.UserID;
                    withBlock.FieldName = "ALLOW_CODE";
                    withBlock.Otherdesciption = "";
                    withBlock.TableName = "SUNSET_SETUP";
                }
                oDAL.Insert(audit, this.zo);

                if (blnOpenedbyme)
                {
                    this.zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (blnOpenedbyme)
                {
                    this.zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (blnOpenedbyme)
                {
                    CloseDB();
                }
            }
        }
        /// <summary>
        /// Records a generate or delete of a sunset package as two SUNSET_TRANS audit rows taken
        /// from obj: one for DEPARTMENT_CODE and one for EMPLOYMENT_TYPE. IsGenerate true gives
        /// operation GENERATE; false gives DELETE. No transaction is begun here, so when
        /// DeleteSunsetTrans calls it, the rows join that method's transaction.
        /// </summary>
        public void AuditSunsetGenerateClear(bool IsGenerate, AccessToken accesstoken, Sunset obj, DbUtil.DbToken dbToken)
        {
            bool blnOpenedbyme = false;

            try
            {
                if ((this.zo == null))
                {
                    blnOpenedbyme = true;
                    this.OpenDB(dbToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                if ((this.zo != null)) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                DAL.AuditDAL oDAL = new DAL.AuditDAL();
                BO.Audit audit = new BO.Audit();

                // Both branches set the same time and user; only the operation and description
                // text differ.
                if (IsGenerate)
                {
                    audit.Operation = "GENERATE";
                    audit.Description = "GENERATE SUNSET PACKAGE";
                    audit.TranStamp = System.DateTime.Now;
                    audit.User.UserID = accesstoken.User.UserID;
                }
                else
                {
                    audit.Operation = "DELETE";
                    audit.Description = "DELETE SUNSET PACKAGE";
                    audit.TranStamp = System.DateTime.Now;
                    audit.User.UserID = accesstoken.User.UserID;
                }

                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Period.sCycle;

                // The same Audit object is inserted twice, and only TableName, FieldName and
                // NewValue change between inserts. Both rows therefore share operation, time,
                // user, period and cycle.
                audit.TableName = "SUNSET_TRANS";
                audit.FieldName = "DEPARTMENT_CODE";
                audit.NewValue = obj.DEPARTMENT_CODE;
                oDAL.Insert(audit, this.zo);


                audit.TableName = "SUNSET_TRANS";
                audit.FieldName = "EMPLOYMENT_TYPE";
                audit.NewValue = obj.EMPLOYMENT_TYPE;
                oDAL.Insert(audit, this.zo);

            }
            catch (Exception ex)
            {
                if (blnOpenedbyme)
                {
                    this.zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (blnOpenedbyme)
                {
                    CloseDB();
                }
            }
        }
        /// <summary>
        /// Writes two SUNSET_TRANS audit rows tagged with obj.EMP_NO through InsertWithEmpNo: field
        /// CODE with obj.ALLOW_CODE, and field AMT with obj.AMOUNT as text. It has no commit,
        /// rollback or close of its own; when ProcessSunsetPackage calls it, the rows become part
        /// of that method's transaction.
        /// </summary>
        public void InsertAuditSunsetTranfer(Sunset obj, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            try
            {
                if ((this.zo == null))
                {
                    this.OpenDB(dbToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                if ((this.zo != null)) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                DAL.AuditDAL oDAL = new DAL.AuditDAL();
                BO.Audit audit = new BO.Audit();

                audit.Operation = "INSERT";
                audit.Description = "Sunset Package";
                audit.TranStamp = System.DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = obj.EMP_NO;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Period.sCycle;

                audit.TableName = "SUNSET_TRANS";
                audit.FieldName = "CODE";
                audit.NewValue = obj.ALLOW_CODE;
                oDAL.InsertWithEmpNo(audit, this.zo, false);

                audit.TableName = "SUNSET_TRANS";
                audit.FieldName = "AMT";
                // AMOUNT is stored with the default ToString formatting, which follows the current
                // culture.
                audit.NewValue = obj.AMOUNT.ToString();
                oDAL.InsertWithEmpNo(audit, this.zo, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns employee numbers and names that match the search parameters, one EmployeeNN per
        /// result row, with both values trimmed. A null or empty result gives an empty list, not
        /// null.
        /// </summary>
        public List<EmployeeNN> GetEmpNoByEmploymentTypeAndDepartment(EmployeeSearchParam obj, FilterBy filter, AccessTokenDB accesstoken)
        {
            DbUtil.DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            DAL.EmployeeDAL oDAL = new DAL.EmployeeDAL();
            List<EmployeeNN> lObj = new List<EmployeeNN>();
            EmployeeNN obj1 = new EmployeeNN();

            try
            {
                // --- PROCESS --
                if ((base.zo == null))
                {
                    this.OpenDB(DBToken);
                }

                // The custom message "P_LORREVEX" switches the query to its process-LORREVEX variant. Any
                // other value uses the standard lookup.
                if (filter.CustomMessage == "P_LORREVEX")
                    dt = oDAL.GetEmpNoByEmploymentTypeAndDepartment_ProcessLORREVEX(obj, filter, this.zo);
                else
                    dt = oDAL.GetEmpNoByEmploymentTypeAndDepartment(obj, filter, this.zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row needs its own EmployeeNN because the list stores references;
                        // reusing one object would leave every entry holding the last row's
                        // values.
                        obj1 = new EmployeeNN();
                        obj1.EMP_NO = dt.Rows[i]["EMP_NO"].ToString().Trim();
                        obj1.EMP_NAME = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                        lObj.Add(obj1);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lObj;
        }

        /// <summary>
        /// Get Career Record of an Employee with the LORREVEX Periods of the Employment Type.
        /// </summary>
        /// <param name="obj">Filter for Employee.</param>
        /// <param name="accesstoken">Access Token.</param>
        /// <returns>DataSet.</returns>
        public DataSet GetCaeerRecordByEmpNoLORREVEX(FilterBy obj, AccessTokenDB accesstoken)
        {
            DbUtil.DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DAL.EmployeeDAL oDAL = new DAL.EmployeeDAL();
            DAL.PeriodLorrevexDAL periodDAL = new DAL.PeriodLorrevexDAL();
            DAL.CodeDAL oCodeDAL = new DAL.CodeDAL();


            try
            {
                // --- LOAD --- 
                if ((base.zo == null))
                {
                    this.OpenDB(DBToken);
                }

                // The career table is always the first table of the result. The LORREVEX period
                // table is added as the second only when the career record has rows, so callers
                // must check the table count before reading it.
                DataTable dtCareerRecord = oDAL.GetCaeerRecordByEmpNoLORREVEX(obj, zo);
                ds.Tables.Add(dtCareerRecord);

                if (dtCareerRecord != null && dtCareerRecord.Rows.Count > 0)
                {
                    // The caller's filter is changed here: EmploymentType is replaced by the first
                    // career row's value before the LORREVEX periods are loaded.
                    obj.EmploymentType = dtCareerRecord.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();

                    ds.Tables.Add(periodDAL.GetPeriodLorrevexByEmpType(obj.EmploymentType, zo));
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        #endregion

        #region ---  nNews --------

        /// <summary>
        /// Returns the salary range for obj's department and tier as the first table. When
        /// obj.DEPARTMENT is not the empty string, it also adds the GetCostDivSecByDepCode result
        /// for that department.
        /// </summary>
        public DataSet GetWageSalaryByTier(WageHeader obj, AccessTokenDB accesstoken)
        {
            DataSet ds = new DataSet();
            DAL.WageHeaderDAL oDAL = new DAL.WageHeaderDAL();
            DbUtil.DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);

            try
            {
                // --- LOAD --- 
                if ((base.zo == null))
                {
                    this.OpenDB(DBToken);
                }

                ds.Tables.Add(oDAL.GetSalaryRangeByDepartmentTier(obj, zo));

                if (obj.DEPARTMENT != string.Empty)
                {
                    DAL.CodeDAL dalCode = new DAL.CodeDAL();
                    DataTable dtDep = dalCode.GetCostDivSecByDepCode(obj.DEPARTMENT, zo);
                    // The name DEP_MAPP lets this second table be found by name in the returned
                    // DataSet.
                    dtDep.TableName = "DEP_MAPP";

                    ds.Tables.Add(dtDep);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// GetWageDataByAppraisalTierForSalaryUpdate
        /// </summary>
        public DataSet GetWageSalaryByTierAndWageType(WageHeader obj, AccessTokenDB accesstoken)
        {
            DbUtil.DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DAL.WageHeaderDAL oDAL = new DAL.WageHeaderDAL();

            try
            {
                // --- LOAD --- 
                if ((base.zo == null))
                {
                    this.OpenDB(DBToken);
                }

                // The DataSet's only table is the GetWageDataByAppraisalTier result for obj; the
                // connection is opened here only if zo is null.
                ds.Tables.Add(oDAL.GetWageDataByAppraisalTier(obj, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// GetWageDataByOcuupationAndEmploymentAndScheme
        /// </summary>
        public DataSet GetWageDataByOcuupationAndEmploymentAndScheme(WageHeader obj, AccessTokenDB accesstoken)
        {
            DbUtil.DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DAL.WageHeaderDAL oDAL = new DAL.WageHeaderDAL();
            DAL.CodeDAL oDALCode = new DAL.CodeDAL();

            try
            {
                // --- LOAD --- 
                if ((base.zo == null))
                {
                    this.OpenDB(DBToken);
                }

                // A map type of MT2HR selects the query that also filters by job grade; any other
                // map type uses the plain occupation, employment and scheme query. Either way,
                // this result is the first table.
                if (obj.OccuMap.mapType == "MT2HR")
                {
                    ds.Tables.Add(oDAL.GetWageDataByOcuupationAndEmploymentAndSchemeAndJobGrade(obj, zo));
                }
                else
                {
                    ds.Tables.Add(oDAL.GetWageDataByOcuupationAndEmploymentAndScheme(obj, zo));
                }


                // Only ETT_OCU adds a second table: the active JOB-category grade mappings, with
                // OccuMap.Code as MapFor and Code2 as ETT.
                if (obj.OccuMap.mapType == "ETT_OCU")
                {
                    BO.Code oCode = new BO.Code();

                    oCode.MapType = obj.OccuMap.mapType;
                    oCode.MapFor = obj.OccuMap.Code;
                    oCode.ETT = obj.OccuMap.Code2;
                    oCode.Category.Code = "JOB";
                    oCode.IsActive = 1;
                    ds.Tables.Add(oDALCode.LoadJobGradeMapCode(oCode, zo));

                    // The special table is considered only when Code2 is HRCO and PromoType is R.
                    // Its date window comes from the EPAYROLL setup parameters
                    // special_ai_start_date and special_ai_end_date.
                    if (obj.OccuMap.Code2 == "HRCO" && obj.PromoType == "R")
                    {
                        //spical-AI
                        DAL.ESETUP0DAL oDALEssetup = new DAL.ESETUP0DAL();
                        DataTable dt = oDALEssetup.GetStartDateAndEndDateSpecial("EPAYROLL", this.zo);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            DateTime dtSpecialAIStartDate = new DateTime();
                            DateTime dtSpecialAIEndDate = new DateTime();
                            // PERIOD.Value must be a yyyyMM string. Appending 01 and parsing as
                            // yyyyMMdd gives the first day of that month, and
                            // AddMonths(1).AddDays(-1) gives its last day, so a 30-day month runs
                            // from day 1 to day 30. Any other format makes ParseExact throw.
                            DateTime periodStartMonth = DateTime.ParseExact(obj.PERIOD.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            DateTime periodEndMonth = periodStartMonth.AddMonths(1).AddDays(-1);

                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                // Parameter names are matched trimmed and case-insensitively. An
                                // empty VALUE leaves the date at the default DateTime, and if a
                                // name appears twice, the later row wins.
                                if (dt.Rows[i]["PARAM"].ToString().ToLower().Trim() == "special_ai_start_date")
                                {
                                    dtSpecialAIStartDate = dt.Rows[i]["VALUE"].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dt.Rows[i]["VALUE"]);
                                }

                                if (dt.Rows[i]["PARAM"].ToString().ToLower().Trim() == "special_ai_end_date")
                                {
                                    dtSpecialAIEndDate = dt.Rows[i]["VALUE"].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dt.Rows[i]["VALUE"]);
                                }
                            }

                            // The whole period month must lie inside the window, with both ends
                            // inclusive. A missing or empty start date is the default DateTime,
                            // which any month passes. A missing or empty end date is also the
                            // default, which no month passes, so no special table is added.
                            if (periodStartMonth >= dtSpecialAIStartDate && periodEndMonth <= dtSpecialAIEndDate)
                            {
                                ds.Tables.Add(oDAL.GetSpecialAi(obj.SCHEME, this.zo));
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        #endregion --- News ---

    }
}
