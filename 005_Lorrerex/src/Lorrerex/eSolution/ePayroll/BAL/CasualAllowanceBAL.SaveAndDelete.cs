/*
 * Saves, deletes, copies, renames and counts casual pay records and the casual allowance setup,
 * and writes an Audit row through AuditDAL for each change it makes. The methods share one
 * connection pattern around the zo field. When zo is null, a method opens a connection, sets
 * bIsInitiateDB, and later closes it and sets zo back to null; it also commits or rolls back if it
 * began a transaction. When zo is already set, the method reuses it and leaves those steps to
 * whoever set it. This is how SaveData hands its open transaction to UpdateCasualAllowAudit and
 * InsertCasualAllowAudit, and how UpdateCasualAllowAudit reads the stored setup through
 * LoadCausalAllowance on that same connection.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using LorrerexDbUtil = Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class CasualAllowanceBAL : BaseBAL,EpayrollServiceLibrary.ICasualAllowanceBAL
    {
        /// <summary>
        /// audit for update casual
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="oldobj"></param>
        /// <param name="accesstoken"></param>
        public void AuditUpdateCasual(Casual obj, Casual oldobj, AccessToken accesstoken)
        {
            //--Store List Of Field Name,need to check for audit
            List<string> iFieldNameVector = new List<string>();
            // Each entry is matched to obj's property names after Trim and ToUpper on both sides,
            // so case does not matter here. An entry with no matching property on Casual writes no
            // audit row.
            iFieldNameVector.Add("EMPCODE");
            iFieldNameVector.Add("BATCHNO");
            iFieldNameVector.Add("VOUCHER");
            iFieldNameVector.Add("DEPARTMENT_CODE");

            iFieldNameVector.Add("RATE");

            iFieldNameVector.Add("HOUR");
            iFieldNameVector.Add("ALLOW_CODE1");
            iFieldNameVector.Add("ALLOW_CODE2");
            iFieldNameVector.Add("ALLOW_CODE3");
            iFieldNameVector.Add("ALLOW_CODE4");
            iFieldNameVector.Add("ALLOW_CODE5");

            iFieldNameVector.Add("AMOUNT1");
            iFieldNameVector.Add("AMOUNT2");
            iFieldNameVector.Add("AMOUNT3");
            iFieldNameVector.Add("AMOUNT4");
            iFieldNameVector.Add("AMOUNT5");
            iFieldNameVector.Add("OTAMOUNT");
            iFieldNameVector.Add("OTHOURS");
            iFieldNameVector.Add("SECTION_CODE");
            iFieldNameVector.Add("COMPANYCODE");
            iFieldNameVector.Add("PDATE");

            // The token is built before the try block, but it is used only when zo is null and
            // this call has to open its own connection.
            LorrerexDbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);//Initialize DBToken
            bool bIsInitiateDB = false;
            try
            {
                if (zo != null) { zo.IsEncrypt = accesstoken.IsEncrypt; } //Pass IsEncrypt to DbConnect
                if (zo == null)
                {
                    // bIsInitiateDB records that this call created the connection and transaction.
                    // The commit, rollback and close further down all check it. When a caller has
                    // already set zo, these audit rows are written on the caller's connection and
                    // the connection is left open for that caller.
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;//--API Added for Encryption
                    zo.OpenConnection(dbtoken);
                    // A transaction is begun only on a connection this call created. With a
                    // caller's zo, whatever transaction the caller began is the one the rows join.
                    zo.TransBegin();
                }
                Audit auditrow = new Audit();
                AuditDAL iAuditDal = new AuditDAL();
                // When obj is null nothing is compared. If this call opened the connection, it
                // still commits an empty transaction and closes.
                if (obj != null)
                {
                    Type iObjType = obj.GetType();//--Get Current Type
                    PropertyInfo[] iProperties = iObjType.GetProperties();

                    object filednameNewVal = null;
                    object filednameOldVal = null;
                    // The field list is the outer loop and obj's properties the inner one, so each
                    // field is tested against every property. Both values are reset to null for
                    // each property. A property whose name does not match leaves both sides null,
                    // both become the empty string, and no row is written.
                    for (int j = 0; j < iFieldNameVector.Count; j++)
                    {
                        for (int i = 0; i < iProperties.Length; i++)
                        {
                            filednameNewVal = null;
                            filednameOldVal = null;
                            // A dotted entry such as "A.B" would select property A and then its
                            // sub-property B. None of the names added above contains a dot, so
                            // with this list only the plain-name branch below is taken.
                            if (iFieldNameVector[j].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (iFieldNameVector[j].ToString().Trim().ToUpper().Split('.')[0] == iProperties[i].Name.Trim().ToUpper())//If Have More Object
                                {
                                    if (iProperties[i].GetType().IsClass)
                                    {
                                        Type subType = iProperties[i].PropertyType;
                                        PropertyInfo[] subProperties = subType.GetProperties();
                                        for (int k = 0; k < subProperties.Length; k++)
                                        {
                                            if (iFieldNameVector[j].ToString().Trim().ToUpper().Split('.')[1] == subProperties[k].Name.Trim().ToUpper())
                                            {
                                                filednameNewVal = subProperties[k].GetValue(iProperties[i].GetValue(obj, null), null);
                                                // The old value is read from oldobj's property array
                                                // at the same index i, and the sub-property at index
                                                // k. This picks the same property only while oldobj
                                                // has the same runtime type as obj.
                                                Type oldobjType = oldobj.GetType();
                                                PropertyInfo[] oldobjiPropertyInfos = oldobjType.GetProperties();
                                                Type oldsubType = oldobjiPropertyInfos[i].PropertyType;
                                                PropertyInfo[] oldsubProperties = oldsubType.GetProperties();
                                                filednameOldVal = oldsubProperties[k].GetValue(oldobjiPropertyInfos[i].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //--Match Old Value And New Value
                                        filednameNewVal = iProperties[i].GetValue(obj, null);
                                        Type oldobjType = oldobj.GetType();
                                        PropertyInfo[] oldobjiPropertyInfos = oldobjType.GetProperties();
                                        filednameOldVal = oldobjiPropertyInfos[i].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                // The match is exact after trimming and upper-casing, so the entry
                                // "RATE" matches a property named Rate or RATE.
                                if (iFieldNameVector[j].ToString().Trim().ToUpper() == iProperties[i].Name.Trim().ToUpper())//If Use To Audit Column
                                {
                                    //--Match Old Value And New Value
                                    filednameNewVal = iProperties[i].GetValue(obj, null);
                                    filednameOldVal = oldobj.GetType().GetProperties()[i].GetValue(oldobj, null);
                                }
                            }
                            // Nulls become empty strings, so a value that is null on one side and
                            // empty on the other compares equal and writes no row.
                            if (filednameNewVal == null) //--If New Value NULL
                            {
                                filednameNewVal = "";
                            }
                            if (filednameOldVal == null) //--If Old Value Null
                            {
                                filednameOldVal = "";
                            }
                            // Both values are compared as strings through ToString with
                            // culture-sensitive CompareTo. For example, an old RATE of 12.5 and a
                            // new RATE of 12.5 both give "12.5" and write nothing. An old null
                            // against a new "X" compares "" with "X" and writes one row.
                            if (filednameNewVal.ToString().CompareTo(filednameOldVal.ToString()) != 0) //--If has Differenrt
                            {
                                // A fresh Audit is created for every difference, so no values
                                // carry over from the previous inserted row.
                                auditrow = new Audit();

                                // Only properties whose type name upper-cases to DATETIME are
                                // reformatted. The default DateTime is logged as an empty string;
                                // any other date is logged as two-digit day, two-digit month and
                                // four-digit year separated by slashes.
                                if (iProperties[i].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (filednameNewVal != null)
                                    {
                                        if (Convert.ToDateTime(filednameNewVal) != default(DateTime))
                                        {
                                            filednameNewVal = Convert.ToDateTime(filednameNewVal).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            filednameNewVal = "";
                                        }
                                    }
                                    if (filednameOldVal != null)
                                    {
                                        if (Convert.ToDateTime(filednameOldVal) != default(DateTime))
                                        {
                                            filednameOldVal = Convert.ToDateTime(filednameOldVal).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            filednameOldVal = "";
                                        }
                                    }
                                }
                                //--Audit Log
                                auditrow.Empno = obj.EMPCODE;
                                // Both values are trimmed before logging. A value whose difference
                                // was only leading or trailing spaces is therefore logged with
                                // identical old and new text.
                                auditrow.NewValue = filednameNewVal.ToString().Trim();
                                auditrow.OldValue = filednameOldVal.ToString().Trim();
                                auditrow.Operation = "UPDATE";
                                auditrow.Description = "UPDATE CASUAL";
                                auditrow.TranStamp = DateTime.Now;
                                auditrow.User.UserID = accesstoken.User.UserID;
                                auditrow.Period.Value = obj.PERIOD;
                                auditrow.Cycle.Code = obj.CYCLE;
                                auditrow.TableName = "EMP_ALW";
                                // FieldName keeps only the part before a dot, so a dotted entry
                                // would log under its parent property's name. Plain entries log
                                // their upper-cased name, for example "OTHOURS".
                                if (iFieldNameVector[j].ToString().Trim().ToUpper().Contains("."))
                                {
                                    auditrow.FieldName = iFieldNameVector[j].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    auditrow.FieldName = iFieldNameVector[j].ToString().Trim().ToUpper();
                                }
                                // Each changed field is inserted as its own row through
                                // InsertWithEmpNo on the current zo. The Empno set above from
                                // obj.EMPCODE ties the row to the employee, and period and cycle
                                // are taken from obj, not from oldobj.
                                iAuditDal.InsertWithEmpNo(auditrow, zo, false);
                            }
                        }
                    }
                }
                // The commit runs only when this call began the transaction. Inside a caller's
                // transaction, the rows wait for that caller's commit.
                if (bIsInitiateDB)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The rollback likewise runs only for a transaction this call began. The exception
                // is then rethrown so the failure reaches the caller.
                if (bIsInitiateDB)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (bIsInitiateDB)
                {
                    // zo is set back to null after closing, so the next call on this instance
                    // finds no connection and opens its own.
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// Casual Allowance Master Field
        /// </summary>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public CasualAllowance LoadCausalAllowance(AccessToken accesstoken)
        {
            // A new CasualAllowance is created up front. When the setup table returns no rows, the
            // caller gets an object holding its default values rather than null.
            CasualAllowance obj = new CasualAllowance();

            LorrerexDbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualAllowanceDAL dal = new CasualAllowanceDAL();
            DataTable dt = new DataTable();
            bool bIsInitiateDB = false;
            try
            {
                // No transaction is begun here. When this is called from UpdateCasualAllowAudit,
                // zo is already open in that method's transaction, so the read runs on that
                // connection and this method neither closes it nor clears zo.
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.OpenConnection(dbToken);
                }
                dt = dal.LoadData(zo);
                // Only the first row is read and any further rows are ignored. LUMP_EE_ER is read
                // only when the result contains that column; otherwise LumEeAndEr is set to "X".
                if (dt.Rows.Count > 0)
                {
                    obj.Allow1 = Convert.ToString(dt.Rows[0]["ALLOW1"]);
                    obj.Allow2 = Convert.ToString(dt.Rows[0]["ALLOW2"]);
                    obj.Allow3 = Convert.ToString(dt.Rows[0]["ALLOW3"]);
                    obj.Allow4 = Convert.ToString(dt.Rows[0]["ALLOW4"]);
                    obj.Allow5 = Convert.ToString(dt.Rows[0]["ALLOW5"]);
                    // Convert.ToChar needs the stored BORNED_BY_EMP value to convert to a single
                    // character, or the load fails into the catch below.
                    obj.Borned_By_Emp = Convert.ToChar(dt.Rows[0]["BORNED_BY_EMP"]);
                    obj.Cpf_deduct = dt.Rows[0]["CPF_DEDUCT"].ToString();
                    obj.ID = Convert.ToInt32(dt.Rows[0]["ID"]);
                    if (dt.Columns.Contains("LUMP_EE_ER")) obj.LumEeAndEr = dt.Rows[0]["LUMP_EE_ER"].ToString();
                    else obj.LumEeAndEr = "X";
                }

            }
            catch (Exception ex)
            {
                // The caught exception is replaced by a new Exception that carries only its
                // message, so callers catching a specific exception type will not see that type
                // here.
                throw new Exception(ex.Message);
            }
            finally
            {
                dal = null;//--To Delete DAL Object
                if (bIsInitiateDB)//--True,Then Close the Connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return obj;
        }
        /// <summary>
        /// save casual allowance
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="accesstoken"></param>
        public void SaveData(CasualAllowance obj, AccessToken accesstoken)
        {
            LorrerexDbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualAllowanceDAL dal = new CasualAllowanceDAL();
            DataTable dt = new DataTable();
            bool bIsInitiateDB = false;
            try
            {
                // SaveData is the outermost owner. It opens zo and begins the transaction, so the
                // DAL calls and both audit helpers below all receive this same zo and are
                // committed or rolled back together at the end.
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }
                // The presence of any stored row picks the path: one or more rows means the setup
                // already exists and is updated, and no rows means it is inserted.
                dt = dal.LoadData(zo);
                if (dt.Rows.Count > 0)
                {
                    // The update audit runs before dal.Update because it reloads the stored values
                    // through LoadCausalAllowance as the old side of its comparison. Running it
                    // first makes the comparison see the values as they were before this save.
                    UpdateCasualAllowAudit(obj, accesstoken);
                    dal.Update(obj, zo);
                }
                else
                {
                    // On the insert path the audit follows the insert. It logs each non-blank new
                    // value with no old value.
                    dal.Insert(obj, zo);
                    InsertCasualAllowAudit(obj, accesstoken);
                }
                // Because the helpers saw zo already set, only this commit ends the transaction,
                // covering the setup change and its audit rows together.
                if (bIsInitiateDB)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bIsInitiateDB)
                {
                    zo.TransRollback();
                }
                // The rollback happens only if this call began the transaction. The exception is
                // then rewrapped with its message only.
                throw new Exception(ex.Message);
            }
            finally
            {
                dal = null;//--To Delete DAL Object
                if (bIsInitiateDB)//--True,Then Close the Connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// audit for insert CasualAllowance
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="accesstoken"></param>
        protected void InsertCasualAllowAudit(CasualAllowance obj, AccessToken accesstoken)
        {
            LorrerexDbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);//Initialize DBToken
            bool bIsInitiateDB = false;
            try
            {
                if (zo != null) { zo.IsEncrypt = accesstoken.IsEncrypt; } //Pass IsEncrypt to DbConnect
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;//--API Added for Encryption
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                // Seven passes, one per audited setup field. Passes 0 to 4 take Allow1 to Allow5,
                // pass 5 takes Borned_By_Emp, and pass 6 takes Cpf_deduct. Adding a field means
                // raising this bound and adding a branch at the same time.
                for (int i = 0; i < 7; i++)
                {
                    AuditDAL iAuditDal = new AuditDAL();
                    Audit auditrow = new Audit();
                    if (i == 0)
                    {
                        auditrow.NewValue = obj.Allow1;
                        auditrow.FieldName = "ALLOW1";
                    }
                    else if (i == 1)
                    {
                        auditrow.NewValue = obj.Allow2;
                        auditrow.FieldName = "ALLOW2";
                    }
                    else if (i == 2)
                    {
                        auditrow.NewValue = obj.Allow3;
                        auditrow.FieldName = "ALLOW3";
                    }
                    else if (i == 3)
                    {
                        auditrow.NewValue = obj.Allow4;
                        auditrow.FieldName = "ALLOW4";
                    }
                    else if (i == 4)
                    {
                        auditrow.NewValue = obj.Allow5;
                        auditrow.FieldName = "ALLOW5";
                    }
                    else if (i == 5)
                    {
                        auditrow.NewValue = obj.Borned_By_Emp.ToString();
                        auditrow.FieldName = "BORNED_BY_EMP";
                    }
                    else if (i == 6)
                    {
                        auditrow.NewValue = obj.Cpf_deduct.ToString();
                        auditrow.FieldName = "CPF_DEDUCT";
                    }
                    // Blank or whitespace values are skipped. For example, a setup with only
                    // Allow1 and Allow2 filled and both flags non-blank writes four rows, not
                    // seven.
                    if (String.IsNullOrWhiteSpace(auditrow.NewValue))
                    {
                        continue;
                    }
                    auditrow.Operation = "INSERT";
                    auditrow.Description = "CASUALALLOWANCE";
                    auditrow.TranStamp = DateTime.Now;
                    auditrow.User.UserID = accesstoken.User.UserID;
                    // Period and cycle come from obj.Period.sPeriod and obj.Cycle.sCycle, unlike
                    // the casual audits, which use the PERIOD and CYCLE strings.
                    auditrow.Period.Value = obj.Period.sPeriod;
                    auditrow.Cycle.Code = obj.Cycle.sCycle;
                    auditrow.TableName = "CASUALALLOWANCE";
                    // Setup rows go through Insert rather than InsertWithEmpNo, and no Empno is
                    // set on them.
                    iAuditDal.Insert(auditrow, zo);
                }
                if (bIsInitiateDB)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bIsInitiateDB)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (bIsInitiateDB)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// audit for update CasualAllowance
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="accesstoken"></param>
        public void UpdateCasualAllowAudit(CasualAllowance obj, AccessToken accesstoken)
        {
            //--Store List Of Field Name,need to check for audit
            List<string> iFieldNameVector = new List<string>();
            // Entries use the properties' own casing but are matched after upper-casing both
            // sides. They are logged upper-cased, so "Borned_By_Emp" is logged as "BORNED_BY_EMP",
            // the same FieldName the insert audit writes.
            iFieldNameVector.Add("Allow1");
            iFieldNameVector.Add("Allow2");
            iFieldNameVector.Add("Allow3");
            iFieldNameVector.Add("Allow4");
            iFieldNameVector.Add("Allow5");
            iFieldNameVector.Add("Borned_By_Emp");
            iFieldNameVector.Add("Cpf_deduct");
            // This placeholder is replaced by the stored values once the connection is ready.
            CasualAllowance oldobj = new CasualAllowance();

            LorrerexDbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);//Initialize DBToken
            bool bIsInitiateDB = false;
            try
            {
                if (zo != null) { zo.IsEncrypt = accesstoken.IsEncrypt; } //Pass IsEncrypt to DbConnect
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;//--API Added for Encryption
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                // Loads the currently stored setup as the old side of the comparison. Because zo
                // is set by this point, LoadCausalAllowance reuses this connection and transaction
                // and leaves both open.
                oldobj = LoadCausalAllowance(accesstoken);

                Audit auditrow = new Audit();
                AuditDAL iAuditDal = new AuditDAL();
                if (obj != null)
                {
                    Type iObjType = obj.GetType();//--Get Current Type
                    PropertyInfo[] iProperties = iObjType.GetProperties();

                    object filednameNewVal = null;
                    object filednameOldVal = null;
                    for (int j = 0; j < iFieldNameVector.Count; j++)
                    {
                        // The matching works as in AuditUpdateCasual: a property whose name does
                        // not match the current entry leaves both values null, hence equal, and
                        // writes nothing.
                        for (int i = 0; i < iProperties.Length; i++)
                        {
                            filednameNewVal = null;
                            filednameOldVal = null;
                            if (iFieldNameVector[j].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (iFieldNameVector[j].ToString().Trim().ToUpper().Split('.')[0] == iProperties[i].Name.Trim().ToUpper())//If Have More Object
                                {
                                    if (iProperties[i].GetType().IsClass)
                                    {
                                        Type subType = iProperties[i].PropertyType;
                                        PropertyInfo[] subProperties = subType.GetProperties();
                                        for (int k = 0; k < subProperties.Length; k++)
                                        {
                                            if (iFieldNameVector[j].ToString().Trim().ToUpper().Split('.')[1] == subProperties[k].Name.Trim().ToUpper())
                                            {
                                                filednameNewVal = subProperties[k].GetValue(iProperties[i].GetValue(obj, null), null);
                                                Type oldobjType = oldobj.GetType();
                                                PropertyInfo[] oldobjiPropertyInfos = oldobjType.GetProperties();
                                                Type oldsubType = oldobjiPropertyInfos[i].PropertyType;
                                                PropertyInfo[] oldsubProperties = oldsubType.GetProperties();
                                                filednameOldVal = oldsubProperties[k].GetValue(oldobjiPropertyInfos[i].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //--Match Old Value And New Value
                                        filednameNewVal = iProperties[i].GetValue(obj, null);
                                        Type oldobjType = oldobj.GetType();
                                        PropertyInfo[] oldobjiPropertyInfos = oldobjType.GetProperties();
                                        filednameOldVal = oldobjiPropertyInfos[i].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (iFieldNameVector[j].ToString().Trim().ToUpper() == iProperties[i].Name.Trim().ToUpper())//If Use To Audit Column
                                {
                                    //--Match Old Value And New Value
                                    filednameNewVal = iProperties[i].GetValue(obj, null);
                                    filednameOldVal = oldobj.GetType().GetProperties()[i].GetValue(oldobj, null);
                                }
                            }
                            if (filednameNewVal == null) //--If New Value NULL
                            {
                                filednameNewVal = "";
                            }
                            if (filednameOldVal == null) //--If Old Value Null
                            {
                                filednameOldVal = "";
                            }
                            // Every entry is compared as text, including the Borned_By_Emp
                            // character. A stored 'N' and a new 'Y' give "N" and "Y" and one
                            // UPDATE row.
                            if (filednameNewVal.ToString().CompareTo(filednameOldVal.ToString()) != 0) //--If has Differenrt
                            {
                                auditrow = new Audit();

                                if (iProperties[i].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (filednameNewVal != null)
                                    {
                                        if (Convert.ToDateTime(filednameNewVal) != default(DateTime))
                                        {
                                            filednameNewVal = Convert.ToDateTime(filednameNewVal).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            filednameNewVal = "";
                                        }
                                    }
                                    if (filednameOldVal != null)
                                    {
                                        if (Convert.ToDateTime(filednameOldVal) != default(DateTime))
                                        {
                                            filednameOldVal = Convert.ToDateTime(filednameOldVal).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            filednameOldVal = "";
                                        }
                                    }
                                }
                                //--Audit Log
                                auditrow.NewValue = filednameNewVal.ToString().Trim();
                                auditrow.OldValue = filednameOldVal.ToString().Trim();
                                auditrow.Operation = "UPDATE";
                                auditrow.Description = "ALLOWANCE MAPPING SETUP";
                                auditrow.TranStamp = DateTime.Now;
                                auditrow.User.UserID = accesstoken.User.UserID;
                                // No Empno is set, and the row is written through Insert. Period
                                // and cycle come from the new object's Period and Cycle, so the
                                // log is filed under the values being saved.
                                auditrow.Period.Value = obj.Period.sPeriod;
                                auditrow.Cycle.Code = obj.Cycle.sCycle;
                                auditrow.TableName = "CASUALALLOWANCE";
                                if (iFieldNameVector[j].ToString().Trim().ToUpper().Contains("."))
                                {
                                    auditrow.FieldName = iFieldNameVector[j].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    auditrow.FieldName = iFieldNameVector[j].ToString().Trim().ToUpper();
                                }
                                iAuditDal.Insert(auditrow, zo);
                            }
                        }
                    }
                }
                // When SaveData is the caller, this commit is skipped and SaveData's own commit
                // covers these rows.
                if (bIsInitiateDB)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bIsInitiateDB)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (bIsInitiateDB)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// Delete By Batch & Period & Cycle
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="accesstoken"></param>
        public void DeleteDataByBatchGroup(Casual obj, AccessToken accesstoken)
        {
            LorrerexDbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL dal = new CasualDAL();
            DataTable dt = new DataTable();
            bool bIsInitiateDB = false;
            try
            {
                // With zo null, a plain connection is opened and no transaction is begun. The
                // batch delete is the only database call, and no audit row is written for it here.
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.OpenConnection(dbToken);
                }
                dal.DeleteByBatch(obj, zo);
            }
            catch (Exception ex)
            {
                // The exception is rewrapped with its message only; no rollback is attempted,
                // since no transaction was begun.
                throw new Exception(ex.Message);
            }
            finally
            {
                dal = null;//--To Delete DAL Object
                if (bIsInitiateDB)//--True,Then Close the Connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// Delete ID List
        /// </summary>
        /// <param name="objList"></param>
        /// <param name="accesstoken"></param>
        public void DeleteDataByIDList(List<Casual> objList, AccessToken accesstoken)
        {
            LorrerexDbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL dal = new CasualDAL();
            DataTable dt = new DataTable();
            bool bIsInitiateDB = false;
            try
            {
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    // With zo null, the connection is opened through OpenDB rather than a new
                    // DbConnect, and no transaction is begun in this method. The line after the if
                    // block sets IsEncrypt again, which also covers a zo supplied by a caller.
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) { zo.IsEncrypt = accesstoken.IsEncrypt; } //Pass IsEncrypt to DbConnect
                // For each record, the audit row is written before its delete, logging the
                // employee code and batch of every row removed. For example, a Casual with BATCHNO
                // "B01" logs "DELETE CASUAL [B01]". An empty list writes and deletes nothing, and
                // only opens and closes the connection.
                for (int i = 0; i < objList.Count; i++)
                {
                    //AuditDelete
                    AuditDAL iAuditDal = new AuditDAL();
                    Audit auditrow = new Audit();
                    auditrow.NewValue = objList[i].EMPCODE;
                    auditrow.Operation = "DELETE";
                    auditrow.Description = "DELETE CASUAL [" + objList[i].BATCHNO + "]";
                    auditrow.TranStamp = DateTime.Now;
                    auditrow.User.UserID = accesstoken.User.UserID;
                    auditrow.Empno = objList[i].EMPCODE;
                    auditrow.FieldName = "EMPCODE";
                    auditrow.TableName = "CASUAL";
                    auditrow.Period.Value = objList[i].PERIOD;
                    auditrow.Cycle.Code = objList[i].CYCLE;
                    iAuditDal.InsertWithEmpNo(auditrow, zo, false);
                    //DeleteData
                    dal.DeleteByID(objList[i], zo);

                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                dal = null;//--To Delete DAL Object
                if (bIsInitiateDB)//--True,Then Close the Connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// Delete By ID
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="accesstoken"></param>
        public void DeleteDataByID(Casual obj, AccessToken accesstoken)
        {
            LorrerexDbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL dal = new CasualDAL();
            DataTable dt = new DataTable();
            bool bIsInitiateDB = false;
            try
            {
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) { zo.IsEncrypt = accesstoken.IsEncrypt; } //Pass IsEncrypt to DbConnect
                // Here the delete runs before the audit, the reverse of DeleteDataByIDList.
                // AuditDeleteCasual is called while zo is still set, and zo is closed only
                // afterwards in finally.
                dal.DeleteByID(obj, zo);
                AuditDeleteCasual(obj, accesstoken);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                dal = null;//--To Delete DAL Object
                if (bIsInitiateDB)//--True,Then Close the Connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// Copy Data to primay Casual as required By Casual Copy 
        /// </summary>
        /// <param name="newObj"></param>
        /// <param name="oldObj"></param>
        /// <param name="accesstoken"></param>
        public void CopyCasualDataByBatchNoAndPeriodAndCycle(Casual newObj, Casual oldObj, AccessToken accesstoken)
        {
            LorrerexDbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL dal = new CasualDAL();
            DataTable dt = new DataTable();
            List<Casual> list = new List<Casual>();
            bool bIsInitiateDB = false;
            try
            {
                // When zo is null, this method opens the connection and owns the transaction. The
                // target delete, every insert and the audit row are then committed or rolled back
                // together.
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }
                // The source rows are loaded before the target is cleared. If oldObj and newObj
                // name the same batch, period and cycle, the rows are already in memory when the
                // delete runs and are inserted back.
                list = LoadAllDataByBatchNo(oldObj, accesstoken);
                // Clearing the target first means that copying onto an existing batch replaces its
                // rows instead of adding to them.
                dal.DeleteByBatchNoAndPeriodAndCycle(newObj, zo);
                for (int i = 0; i < list.Count; i++)
                {
                    // Only PERIOD, CYCLE and BATCHNO are overwritten. Every other field is
                    // inserted as loaded, so a row of batch B01 copied to B02 keeps its EMPCODE,
                    // hours and amounts.
                    list[i].PERIOD = newObj.PERIOD;
                    list[i].CYCLE = newObj.CYCLE;
                    list[i].BATCHNO = newObj.BATCHNO;
                    dal.Insert(list[i], zo);
                }

                // One audit row records the whole copy, with the old and new batch numbers under
                // the target period and cycle. No per-employee rows are written.
                AuditDAL iAuditDal = new AuditDAL();
                Audit auditrow = new Audit();
                auditrow.NewValue = newObj.BATCHNO;
                auditrow.OldValue = oldObj.BATCHNO;
                auditrow.Operation = "INSERT";
                auditrow.Description = "COPY BATCH NO";
                auditrow.TranStamp = DateTime.Now;
                auditrow.User.UserID = accesstoken.User.UserID;
                auditrow.Period.Value = newObj.PERIOD;
                auditrow.Cycle.Code = newObj.CYCLE;
                auditrow.TableName = "CASUAL";
                auditrow.FieldName = "BATCH";
                iAuditDal.InsertWithEmpNo(auditrow, zo, false);
                if (bIsInitiateDB)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The rollback here runs only when this method opened the transaction, so a
                // caller's shared transaction is left to the caller.
                if (bIsInitiateDB)
                {
                    zo.TransRollback();
                }
                throw new Exception(ex.Message);
            }
            finally
            {
                dal = null;//--To Delete DAL Object
                if (bIsInitiateDB)//--True,Then Close the Connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// Get List of Period And Cycle By Period
        /// </summary>
        /// <param name="listPeriod"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public List<Casual> LoadPeriodAndCycleByYear(List<Period> listPeriod, AccessToken accesstoken)
        {
            List<Period> iPeriod = new List<Period>();
            LorrerexDbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL dal = new CasualDAL();
            DataTable dt = new DataTable();
            List<Casual> list = new List<Casual>();
            IDataReader idr;
            bool bIsInitiateDB = false;
            try
            {
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.OpenConnection(dbToken);
                }
                // Each reader row becomes a Casual holding only PERIOD and CYCLE, and the list
                // keeps the reader's row order. A DBNull column leaves that property at whatever
                // value a new Casual has.
                idr = dal.LoadDistinctPeriodAndCycleByYear(listPeriod, zo);
                while (idr.Read())
                {
                    Casual row = new Casual();
                    // The direct string cast requires the column to come back as a string. Any
                    // other type throws InvalidCastException, which then reaches the catch below.
                    if (idr["PERIOD"] != DBNull.Value) { row.PERIOD = (string)idr["PERIOD"]; }
                    if (idr["CYCLE"] != DBNull.Value) { row.CYCLE = (string)idr["CYCLE"]; }
                    list.Add(row);
                }
            }
            catch (Exception ex)
            {
                // This method rethrows the caught exception as it is, unlike the loaders here that
                // wrap it in a new Exception.
                throw ex;
            }
            finally
            {
                dal = null;//--To Delete DAL Object
                if (bIsInitiateDB)//--True,Then Close the Connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return list;
        }
        /// <summary>
        /// Rename Data By Period And Cycle
        /// </summary>
        /// <param name="oldObj"></param>
        /// <param name="newObj"></param>
        /// <param name="accesstoken"></param>
        public void RenameCasualDataByPeriodAndCycle(Casual oldObj, Casual newObj, AccessToken accesstoken)
        {
            LorrerexDbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL dal = new CasualDAL();
            DataTable dt = new DataTable();
            List<Casual> list = new List<Casual>();
            bool bIsInitiateDB = false;
            try
            {
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.OpenConnection(dbToken);
                    zo.TransBegin();
                }
                // A single DAL call moves the records from oldObj's batch number to newObj's. The
                // audit row that follows logs both numbers under newObj's period and cycle.
                dal.UpdateBatchNoByPeriodAndCycle(oldObj, newObj, zo);
                //--Audit Insert
                AuditDAL iAuditDal = new AuditDAL();
                Audit auditrow = new Audit();
                auditrow.NewValue = newObj.BATCHNO;
                auditrow.OldValue = oldObj.BATCHNO;
                auditrow.Operation = "UPDATE";
                auditrow.Description = "RENAME BATCH NO";
                auditrow.TranStamp = DateTime.Now;
                auditrow.User.UserID = accesstoken.User.UserID;
                auditrow.Period.Value = newObj.PERIOD;
                auditrow.Cycle.Code = newObj.CYCLE;
                auditrow.TableName = "CASUAL";
                auditrow.FieldName = "BATCH";
                iAuditDal.InsertWithEmpNo(auditrow, zo, false);
                // When this call began the transaction, the rename and its audit row commit
                // together.
                if (bIsInitiateDB)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // As in the copy, this rollback runs only when this method opened the
                // transaction.
                if (bIsInitiateDB)
                {
                    zo.TransRollback();
                }
                throw new Exception(ex.Message);
            }
            finally
            {
                dal = null;//--To Delete DAL Object
                if (bIsInitiateDB)//--True,Then Close the Connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// Get Record Count By Batch & Period & Cycle
        /// </summary>
        /// <param name="casual"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public int GetRecordCountByBatchAndPeriodAndCycle(Casual casual, AccessToken accesstoken)
        {
            LorrerexDbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL dal = new CasualDAL();
            // The count starts at zero, but a failure throws rather than returning zero, so the
            // value returned always comes from the DAL call.
            int count = 0;
            bool bIsInitiateDB = false;
            try
            {
                if (zo == null)
                {
                    bIsInitiateDB = true;
                    zo = new LorrerexDbUtil.DbConnect();
                    zo.OpenConnection(dbToken);
                }
                // The whole Casual is passed, so the batch number, period and cycle on it decide
                // which records are counted.
                count = dal.RecordCountByBatchNoAndPeriodAndCycle(casual, zo);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                dal = null;//--To Delete DAL Object
                if (bIsInitiateDB)//--True,Then Close the Connection
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return count;
        }
    }
}
