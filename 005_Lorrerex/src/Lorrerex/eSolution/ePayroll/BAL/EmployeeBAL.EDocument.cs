/*
 * Business-layer methods of EmployeeBAL for the global mid-month pay update, e-document storage,
 * download and deletion with audit rows, child records held through EmpPayItemMyDAL, and employee
 * auto-complete lookups. Every method works through the shared zo field. A method that finds zo
 * null calls OpenDB first. The Audit helpers set openDbObj only when they opened zo themselves,
 * and only then begin, commit, roll back and close. Because of this, SaveDocument, DeleteDocument,
 * GetDocumentByID and DeleteMidMonthPayrollByID can call them while zo is already open, and the
 * audit row is written through the caller's zo. Some public methods set zo to null after CloseDB
 * and others leave it as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using DataAccess;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL
    {
        /// <summary>
        /// Writes one audit row for a deleted mid-month pay setting on table MIDMTH_PAYROLL. The
        /// department code goes into OldValue and the salary band and amount go into
        /// Otherdesciption. It can run standalone, opening zo inside its own transaction, or nested
        /// inside a caller that already holds zo. When nested, the insert goes through the caller's
        /// zo and the caller decides on commit and close.
        /// </summary>
        public void AuditDeleteMidMonthPay(MidMonthPayroll obj, AccessTokenDB accesstoken, DbToken dbToken)
        {
            // True only when this call opened zo. It controls whether the commit, rollback and
            // CloseDB below run, so a caller's open zo is never committed or closed here.
            bool openDbObj = false;
            try
            {
                if (zo == null)
                {
                    openDbObj = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                // Runs on both paths, so a zo passed in by a caller also gets the encryption flag
                // from this access token.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL auditDAL = new AuditDAL();
                Audit anAudit = new Audit();
                anAudit.OldValue = obj.DEPARTMENT_CODE;
                anAudit.Operation = "DELETE";
                anAudit.Description = "DELETE GLOBAL UPDATE MID MONTH PAY";
                anAudit.TranStamp = DateTime.Now;
                anAudit.User.UserID = accesstoken.User;
                anAudit.FieldName = "DEPARTMENT_CODE";
                anAudit.TableName = "MIDMTH_PAYROLL";
                anAudit.Period.Value = obj.Period.Value;
                anAudit.Cycle.Code = obj.Period.sCycle;
                // Builds the band text by concatenation. For example, BS_MIN 1000, BS_MAX 2000 and
                // MID_MONTH_AMT 500 give "Salary Min: 1000, Max: 2000,Mid Month Amt: 500".
                anAudit.Otherdesciption = "Salary Min: " + obj.BS_MIN + ", Max: " + obj.BS_MAX + ",Mid Month Amt: " + obj.MID_MONTH_AMT;
               
                auditDAL.Insert(anAudit, zo);

                if (openDbObj)
                {
                    zo.TransCommit();
                   
                }
            }
            catch (Exception ex)
            {
                // Rolls back only a transaction this call began. When zo came from a caller, the
                // exception is rethrown and the caller handles its own state.
                if (openDbObj)
                {
                    zo.TransRollback();
                  
                }
                throw ex;
            }
            finally
            {
                // Closes only when this call opened zo, so a nested call leaves the caller's zo
                // open for its later steps.
                if (openDbObj)
                {
                    CloseDB();
                 
                }              
            }
        }

        /// <summary>
        /// Deletes one mid-month payroll row and then writes its delete audit through the same zo.
        /// No transaction is begun here, so AuditDeleteMidMonthPay sees zo as non-null and neither
        /// commits nor closes. The finally block closes and clears zo whether or not this call
        /// opened it.
        /// </summary>
        public void DeleteMidMonthPayrollByID(MidMonthPayroll obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);           

            MidMonthPayrollDAL dal = new MidMonthPayrollDAL();            

            try
            {                
                if (zo == null)
                {
                                       
                    OpenDB(dbToken);
                    
                }

                dal.DeleteByID(obj, zo);  
               
                // Runs only after DeleteByID returns. If the delete throws, no audit row is
                // written.
                AuditDeleteMidMonthPay(obj, accesstoken, dbToken);
            }
            catch (Exception ex)
            {                
                throw ex;
            }
            finally
            {
                dal = null;
                CloseDB();
                // Clearing zo means the next method called on this instance takes its zo == null
                // branch and calls OpenDB again.
                zo = null;              
            }
        }

        /// <summary>
        /// Sets each selected employee's mid-month amount from the checked mid-month settings and
        /// audits every change, all inside one transaction. For each employee, the pay group
        /// supplies the progression date. The progression lookup at that date supplies department,
        /// benefit scheme and new salary. The first setting row whose department, benefit and
        /// salary band fit gives the amount. Any exception rolls back every update made so far in
        /// the run.
        /// </summary>
        public void ProcessMidMonthUpdate(MidMonthPayroll obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dal = new EmployeeDAL();
            EmployeeProgressionDAL empprogressDAL = new EmployeeProgressionDAL();
            PayGroupMasterDAL paygpDAL = new PayGroupMasterDAL();
            MidMonthPayrollDAL midMonthDAL = new MidMonthPayrollDAL();

            DataTable dtPaygpDetail;
            DataTable dtEmp;
            DataTable dtcalcMidMonth;

         
             try
            {

                if (zo == null)
                {                  
                    OpenDB(dbToken);                    
                    zo.TransBegin();
                }
                // Set unconditionally, so the flag also applies when zo was already open on entry.
                zo.IsEncrypt = accesstoken.IsEncrypt;
                
                dtPaygpDetail = paygpDAL.GetPayGroupSettingByPeriod(obj.Period.Value, zo);                
                dtEmp = dal.GetEmployeeForMidMonthProcess(obj, zo);
               
                dtcalcMidMonth = midMonthDAL.GetAllByChecked(zo);

                if (dtEmp != null && dtEmp.Rows.Count > 0)
                {
                    // Rows.Find below needs PAY_GROUP to be the primary key. Assigning the key
                    // throws if the table holds duplicate PAY_GROUP values.
                    dtPaygpDetail.PrimaryKey = new DataColumn[] { dtPaygpDetail.Columns["PAY_GROUP"] };

                    for (int ec = 0; ec < dtEmp.Rows.Count; ec++)
                    {
                        string empno = dtEmp.Rows[ec]["EMP_NO"].ToString().Trim();
                        string paygp = dtEmp.Rows[ec]["PAY_GROUP"].ToString().Trim();
                        // DBNull converts to an empty string, so a missing MID_MTH_AMT is taken as
                        // 0 and audited as OldValue "0".
                        decimal oldMidMonth = dtEmp.Rows[ec]["MID_MTH_AMT"].ToString() == "" ? 0 : Convert.ToDecimal(dtEmp.Rows[ec]["MID_MTH_AMT"]);

                        DataRow dr = dtPaygpDetail.Rows.Find(paygp);

                        // A single employee with an unknown pay group aborts the whole run, and
                        // the catch rolls back all earlier updates.
                        if (dr == null) throw new Exception("Paygroup not found.");

                        // Cycle "M" uses the pay group's MID_DATE as the progression date. Any
                        // other cycle code uses END_DATE.
                        if (obj.Period.sCycle == "M")
                            obj.ProgressionDate = Convert.ToDateTime(dr["MID_DATE"]);
                        else
                            obj.ProgressionDate = Convert.ToDateTime(dr["END_DATE"]);

                        // The same obj is reused for every employee. EMP_NO and ProgressionDate
                        // are overwritten each pass before GetDepartmentAndSalaryByEmpNo reads
                        // them.
                        obj.EMP_NO = empno;

                        DataTable dtEmpProgression = empprogressDAL.GetDepartmentAndSalaryByEmpNo(obj, zo);

                        // An employee with no progression row is skipped and keeps its current
                        // amount, with no audit row written.
                        if (dtEmpProgression != null && dtEmpProgression.Rows.Count > 0)
                        {
                            String empDept = dtEmpProgression.Rows[0]["DEPARTMENT"].ToString().Trim();
                            String newSalary = dtEmpProgression.Rows[0]["NEW_SALARY"].ToString().Trim();
                            String empBenefit = dtEmpProgression.Rows[0]["BENEFIT_SCHEME"].ToString().Trim();

                            if (dtcalcMidMonth != null && dtcalcMidMonth.Rows.Count > 0)
                            {
                                // Setting rows are scanned in the order GetAllByChecked returns
                                // them. The break after the first match means that when bands
                                // overlap, the earlier row's amount is used.
                                for (int ec2 = 0; ec2 < dtcalcMidMonth.Rows.Count; ec2++)
                                {
                                    DataRow midMonth = dtcalcMidMonth.Rows[ec2];

                                    // Department and benefit compare trimmed and case-insensitive,
                                    // and the salary band is inclusive at both ends. For example,
                                    // NEW_SALARY "1500" matches BS_MIN 1000 with BS_MAX 1500, but
                                    // not BS_MAX 1499.99. A NEW_SALARY that Convert.ToDecimal
                                    // cannot parse, such as an empty string, throws and rolls back
                                    // the run.
                                    if (midMonth["DEPARTMENT_CODE"].ToString().Trim().ToUpper() == empDept.ToUpper() &&
                                        midMonth["BENEFIT"].ToString().Trim().ToUpper() == empBenefit.ToUpper() &&
                                        Convert.ToDecimal(newSalary) >= Convert.ToDecimal(midMonth["BS_MIN"]) &&
                                        Convert.ToDecimal(newSalary) <= Convert.ToDecimal(midMonth["BS_MAX"]))
                                    {
                                        decimal midMonthAmt = Convert.ToDecimal(midMonth["MID_MONTH_AMT"]);

                                        dal.UpdateMidMonthAmountByEmpNo(obj.EMP_NO, midMonthAmt, zo);
                                       
                                        AuditBAL audBAL = new AuditBAL(zo);

                                        Audit anAud = new Audit();
                                        anAud.Period.Value = obj.Period.Value;
                                        anAud.Cycle.Code = obj.Period.sCycle;
                                        anAud.TableName = "EMPLOYEE";
                                        anAud.FieldName = "MID_MTH_AMT";                                     
                                        anAud.NewValue = midMonthAmt.ToString();
                                        anAud.OldValue = oldMidMonth.ToString();
                                        anAud.Empno = obj.EMP_NO;
                                        // The audit user comes from obj.USERID here, while the
                                        // other audit helpers in this class take accesstoken.User.
                                        anAud.User.UserID = obj.USERID;
                                        anAud.TranStamp = DateTime.Now;
                                        anAud.Operation = "UPDATE";
                                        anAud.Description = "GLOBAL UPDATE MID MONTH PAY";
                                        // Any XQuery value other than string.Empty marks the row
                                        // "AD-HOC QUERY USED", and that includes null.
                                        anAud.Otherdesciption = obj.Query.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";

                                        audBAL.InsertAuditMainDB(anAud, accesstoken);

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // One commit covers every employee update and audit row written in the loop.
                zo.TransCommit();
               

            }
            catch (Exception ex)
            {               
                // Undoes every employee update and audit insert made before the failure, then
                // rethrows.
                zo.TransRollback();             
                throw ex;
            }
            finally
            {
                dal = null;
                empprogressDAL = null;
                paygpDAL = null;
                midMonthDAL = null;

                CloseDB();
                
            }
        }

        /// <summary>
        /// Audits an uploaded e-document. The stored name "FileName.FileExtension" goes into
        /// NewValue, and the row is written with the employee number through InsertWithEmpNo. It
        /// follows the same ownership rule as the other Audit helpers, so SaveDocument and
        /// SaveDocumentMassUpload can call it while their zo is open.
        /// </summary>
        public void AuditInsertEdocument(EDocument obj, AccessTokenDB accesstoken, DbToken dbToken)
        {

            bool openDbObj = false;
            try
            {
                if (zo == null)
                {
                    openDbObj = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL auditDAL = new AuditDAL();
                Audit anAudit = new Audit();
                // For example, FileName "payslip" and FileExtension "pdf" give "payslip.pdf". An
                // empty extension still leaves the trailing dot, giving "payslip.".
                anAudit.NewValue = obj.FileName + "." + obj.FileExtension;
                anAudit.Operation = "INSERT";
                anAudit.Description = "EDOCUMENT";
                anAudit.TranStamp = DateTime.Now;
                anAudit.User.UserID = accesstoken.User;
                anAudit.Empno = obj.EmpNo;
                anAudit.Period.Value = obj.Period.Value;
                anAudit.Cycle.Code = obj.Period.sCycle;
                anAudit.TableName = "EDOCUMENT";
                anAudit.FieldName = "FILECONTENT";
                auditDAL.InsertWithEmpNo(anAudit, zo,false);

                if (openDbObj)
                {
                    zo.TransCommit();

                }
            }
            catch (Exception ex)
            {
                if (openDbObj)
                {
                    zo.TransRollback();

                }
                throw ex;
            }
            finally
            {
                if (openDbObj)
                {
                    CloseDB();

                }
            }

        }

        /// <summary>
        /// Audits an action on a CFG_DOC link record, using the upper-cased Operation text. A
        /// caller passing "insert" therefore stores "INSERT". The description embeds FK_DOC, so
        /// FK_DOC 42 gives "CFG DOCUMENT - Link To EDOCUMENT ID (42)". SaveDocument passes INSERT
        /// or UPDATE and DeleteDocument passes DELETE.
        /// </summary>
        public void AuditCfgDocument(EDocument obj, String Operation, AccessTokenDB accesstoken, DbToken dbToken)
        {

            bool openDbObj = false;
            try
            {
                if (zo == null)
                {
                    openDbObj = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL auditDAL = new AuditDAL();
                Audit anAudit = new Audit();
                // ZipFileName is logged as the new value, and it may be null or empty for items
                // saved without a zip.
                anAudit.NewValue = obj.ZipFileName;
                anAudit.Operation = Operation.ToUpper();
                anAudit.Description = "CFG DOCUMENT - Link To EDOCUMENT ID (" + obj.FK_DOC.ToString() + ")";
                anAudit.TranStamp = DateTime.Now;
                anAudit.User.UserID = accesstoken.User;
                anAudit.Empno = obj.EmpNo;
                anAudit.Period.Value = obj.Period.Value;
                anAudit.Cycle.Code = obj.Period.sCycle;
                anAudit.TableName = "CFG_DOC";
                anAudit.FieldName = "FILE";
                auditDAL.InsertWithEmpNo(anAudit, zo, false);

                if (openDbObj)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (openDbObj)
                {
                    zo.TransRollback();

                }
                throw ex;
            }
            finally
            {
                if (openDbObj)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Audits an e-document deletion and logs the stored "FILENAME.FILEEXTENSION" as OldValue.
        /// It reads the stored row through GetByFileID, so it must run before the row is removed.
        /// DeleteDocument calls it before DeleteByFieldID for that reason.
        /// </summary>
        public void AuditDeleteEdocument(EDocument obj, AccessTokenDB accesstoken, DbToken dbToken)
        {

            bool openDbObj = false;
            try
            {
                if (zo == null)
                {
                    openDbObj = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL auditDAL = new AuditDAL();
                Audit anAudit = new Audit();
                EDocumentDAL eDAL = new EDocumentDAL();
                DataTable dtDoc = eDAL.GetByFileID(obj, zo);
                // If no stored row is found, the name and extension already on obj are used as
                // they are.
                if (dtDoc != null && dtDoc.Rows.Count > 0)
                {
                    // Overwrites the caller's obj fields, so the caller sees the stored file name
                    // after this call returns.
                    obj.FileName = dtDoc.Rows[0]["FILENAME"].ToString();
                    obj.FileExtension = dtDoc.Rows[0]["FILEEXTENSION"].ToString();

                }
                anAudit.OldValue = obj.FileName + "." + obj.FileExtension;
                anAudit.Operation = "DELETE";
                anAudit.Description = "EDOCUMENT";
                anAudit.TranStamp = DateTime.Now;
                anAudit.User.UserID = accesstoken.User;
                anAudit.FieldName = "FILECONTENT";
                anAudit.TableName = "EDOCUMENT";
                anAudit.Period.Value = obj.Period.Value;
                anAudit.Cycle.Code = obj.Period.sCycle;
                anAudit.Otherdesciption = "";
                // Uses Insert rather than InsertWithEmpNo, so no employee number is attached to
                // this audit row.
                auditDAL.Insert(anAudit, zo);

                if (openDbObj)
                {
                    zo.TransCommit();

                }
            }
            catch (Exception ex)
            {
                if (openDbObj)
                {
                    zo.TransRollback();

                }
                throw ex;
            }
            finally
            {
                if (openDbObj)
                {
                    CloseDB();

                }
            }
        }

        /// <summary>
        /// Audits a download and logs the stored "FILENAME.FILEEXTENSION" as NewValue with
        /// Operation "DOWNLOAD". Like the delete audit, it refreshes obj's FileName and
        /// FileExtension from GetByFileID when a row exists. GetDocumentByID calls it after
        /// fetching the file, on the same open zo.
        /// </summary>
        public void AuditDownloadEdocument(EDocument obj, AccessTokenDB accesstoken, DbToken dbToken)
        {

            bool openDbObj = false;
            try
            {
                if (zo == null)
                {
                    openDbObj = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL auditDAL = new AuditDAL();
                Audit anAudit = new Audit();
                EDocumentDAL eDAL = new EDocumentDAL();
                DataTable dtDoc = eDAL.GetByFileID(obj, zo);
                if (dtDoc != null && dtDoc.Rows.Count > 0)
                {
                    obj.FileName = dtDoc.Rows[0]["FILENAME"].ToString();
                    obj.FileExtension = dtDoc.Rows[0]["FILEEXTENSION"].ToString();

                }
                anAudit.NewValue = obj.FileName + "." + obj.FileExtension;
                anAudit.Operation = "DOWNLOAD";
                anAudit.Description = "EDOCUMENT";
                anAudit.TranStamp = DateTime.Now;
                anAudit.User.UserID = accesstoken.User;
                
                anAudit.Period.Value = obj.Period.Value;
                anAudit.Cycle.Code = obj.Period.sCycle;
                anAudit.TableName = "EDOCUMENT";
                anAudit.FieldName = "FILECONTENT";
               
                auditDAL.Insert(anAudit, zo);

                if (openDbObj)
                {
                    zo.TransCommit();

                }
            }
            catch (Exception ex)
            {
                if (openDbObj)
                {
                    zo.TransRollback();

                }
                throw ex;
            }
            finally
            {
                if (openDbObj)
                {
                    CloseDB();

                }
            }
        }

        /// <summary>
        /// Returns the employee's documents as a single-table DataSet. When CustomMessage is
        /// "CFGDOC", it adds ISLINK, ZIPFILENAME and, if the link data has it, GENRE. It then marks
        /// every document whose EMP_NO and FK_CFG_DOC match a link row's EMP_NO and ID, filling in
        /// the zip file name and genre.
        /// </summary>
        public DataSet GetDocumentByEmpNo(FilterBy obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EDocumentDAL dal = new EDocumentDAL();
            DataSet ds = new DataSet();

            try
            {
                if (zo == null)
                {
                  
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                DataTable dtDoc = dal.GetByEmpNo(obj, zo);

                if (obj.CustomMessage == "CFGDOC")
                {
                    DataTable dtlink = dal.GetByFileNameAndDocumentName(obj, zo);
                    // The columns are added even when there are no link rows, so in CFGDOC mode
                    // callers always see them. Documents that are not matched keep DBNull in them.
                    dtDoc.Columns.Add(new DataColumn("ISLINK", typeof(string)));
                    dtDoc.Columns.Add(new DataColumn("ZIPFILENAME", typeof(string)));

                    bool genreColExists = false;

                    // GENRE is added and copied only when the link table has that column.
                    // genreColExists records that choice for the copy loop below.
                    if (dtlink.Columns.Contains("GENRE")) {
                        genreColExists = true;
                        dtDoc.Columns.Add(new DataColumn("GENRE", typeof(string)));
                    }
                        

                    
                    if (dtlink != null && dtlink.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtlink.Rows)
                        {
                            string empno = dr["EMP_NO"].ToString().Trim();
                            string Fk_Cfg_Doc_ID = dr["ID"].ToString().Trim();

                            // The filter compares both values as quoted text. For example, EMP_NO
                            // "E01" and ID "7" give "EMP_NO='E01' AND FK_CFG_DOC='7'".
                            DataRow[] foundRows = dtDoc.Select("EMP_NO='" + empno + "' AND FK_CFG_DOC='" + Fk_Cfg_Doc_ID + "'");

                            if (foundRows.Length == 0)
                                continue;
                            for (int ec = 0; ec < foundRows.Length; ec++)
                            {
                                foundRows[ec]["ISLINK"] = "T";
                                foundRows[ec]["ZIPFILENAME"] = dr["FILE"].ToString().Trim();
                                if(genreColExists)
                                    foundRows[ec]["GENRE"] = dr["GENRE"].ToString().Trim();

                            }
                        }
                        // Marks the filled-in values as unchanged, so the returned table carries
                        // no pending row modifications.
                        dtDoc.AcceptChanges();
                    }
                }

                ds.Tables.Add(dtDoc);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseDB();                               
            }

            return ds;
        }

        /// <summary>
        /// Fetches one document by its file ID and then records a DOWNLOAD audit through the same
        /// open zo, so the audit helper neither commits nor closes. The audit call runs GetByFileID
        /// a second time to read the stored name. The finally block closes and clears zo.
        /// </summary>
        public DataSet GetDocumentByID(EDocument obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);           
            EDocumentDAL dal = new EDocumentDAL();            
            DataSet ds = new DataSet();
           
            try
            {
                if (zo == null)
                {
                   
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
               
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                ds.Tables.Add(dal.GetByFileID(obj, zo));
                AuditDownloadEdocument(obj, accesstoken, dbToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseDB();
                zo = null;
            }

            return ds;
        }       

        /// <summary>
        /// Saves each item according to its FK_DOC value. A value above 0 only updates the existing
        /// CFG document fields. A value of -1 inserts a plain document and audits it. A value of
        /// -100 creates a CFG document, links it through UpdateFkDoc and audits an UPDATE. Any
        /// other value (0 or another negative) creates a CFG document, inserts the document with
        /// that key and audits both. This method begins no transaction of its own.
        /// </summary>
        public void SaveDocument(List<EDocument> lstObj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);           

            EDocumentDAL dal = new EDocumentDAL();            

            try
            {
                if (zo == null)
                {                    
                    OpenDB(dbToken);                   
                }

                if (lstObj.Count > 0)
                {
                    for (int ec = 0; ec < lstObj.Count; ec++)
                    {
                        if (lstObj[ec].FK_DOC > 0)
                        {
                            dal.UpdateCfgDocProFields(lstObj[ec], zo);
                        }
                        else if (lstObj[ec].FK_DOC == -1)
                        {
                            dal.Insert(lstObj[ec], zo); // For Normal Document 
                            // zo is open here, so the audit helper writes through it without
                            // committing or closing.
                            AuditInsertEdocument(lstObj[ec], accesstoken, dbToken);
                        }
                        else if (lstObj[ec].FK_DOC == -100)
                        {
                            // FK_DOC is replaced by the ID returned from InsertCfgDoc. UpdateFkDoc
                            // and the UPDATE audit description therefore use the new ID instead of
                            // -100.
                            lstObj[ec].FK_DOC = dal.InsertCfgDoc(lstObj[ec], zo);
                            dal.UpdateFkDoc(lstObj[ec], zo);
                            AuditCfgDocument(lstObj[ec], "UPDATE", accesstoken, dbToken);
                        }
                        else
                        {
                            // Same ID replacement as the -100 branch, so InsertWithFK stores the
                            // new CFG document ID and both audits show it.
                            lstObj[ec].FK_DOC = dal.InsertCfgDoc(lstObj[ec], zo);
                            dal.InsertWithFK(lstObj[ec], zo);
                            AuditInsertEdocument(lstObj[ec], accesstoken, dbToken);
                            AuditCfgDocument(lstObj[ec], "INSERT", accesstoken, dbToken);
                           
                        }
                    }
                }
            }
            catch (Exception ex)
            {                
                throw ex;
            }
            finally
            {
                dal = null;                
                CloseDB();                
                zo = null;
            }
        }

        /// <summary>
        /// Bulk version of SaveDocument. Items whose EmpNo is not found by ExistEmpNo are skipped
        /// without error. An item with a zip name gets a CFG document, a keyed insert and a CFG
        /// audit, and any other item is inserted as a plain document. Every saved item gets an
        /// e-document insert audit. The returned value is the ExistEmpNo result for the last item
        /// checked, and an empty list returns 0.
        /// </summary>
        public Int32 SaveDocumentMassUpload(List<EDocument> lstObj, AccessTokenDB accesstoken) {
            Int32 existcount = 0;

            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EDocumentDAL dal = new EDocumentDAL();
            EmployeeDAL empdal = new EmployeeDAL();
         
            try
            {
                if (zo == null)
                {                   
                    OpenDB(dbToken);                   
                }
                
                if (lstObj.Count > 0)
                {
                    for (int ec = 0; ec < lstObj.Count; ec++)
                    {

                        existcount = empdal.ExistEmpNo(lstObj[ec].EmpNo, zo);

                        if (existcount > 0)
                        {
                            // Null and empty zip names both take the plain insert path.
                            if (lstObj[ec].ZipFileName != null && lstObj[ec].ZipFileName != string.Empty)
                            {                                                              
                                lstObj[ec].FK_DOC = dal.InsertCfgDoc(lstObj[ec], zo);
                                dal.InsertWithFK(lstObj[ec], zo);
                                AuditCfgDocument(lstObj[ec], "INSERT", accesstoken, dbToken);
                            }
                            else {
                                dal.Insert(lstObj[ec], zo);
                            }

                            AuditInsertEdocument(lstObj[ec], accesstoken, dbToken);
                        }
                    }
                }
            }
            catch (Exception ex)
            {                
                throw ex;
            }
            finally
            {
                dal = null;
                CloseDB();               
            }

            return existcount;
        }

        /// <summary>
        /// Removes a document in one of two modes chosen by ErrMsg. "deletecfgdoc" removes only the
        /// CFG link and keeps the document itself. Any other value audits and deletes the document,
        /// and also deletes its CFG record when FK_DOC is not -1.
        /// </summary>
        public void DeleteDocument(EDocument obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);         

            EDocumentDAL dal = new EDocumentDAL();            

            try
            {
                if (zo == null)
                {                    
                    OpenDB(dbToken);                 
                }

                if (obj.ErrMsg == "deletecfgdoc")
                {
                    dal.DeleteByID(obj, zo);
                    // -1 is the FK_DOC value SaveDocument treats as a plain document, so after
                    // UpdateFkDoc the document no longer points at the deleted link.
                    obj.FK_DOC = -1;
                    dal.UpdateFkDoc(obj, zo);
                    AuditCfgDocument(obj, "DELETE", accesstoken, dbToken);
                }
                else {
                    // Must come before DeleteByFieldID, because the audit reads the stored file
                    // name through GetByFileID and would find nothing once the row is gone.
                    AuditDeleteEdocument(obj, accesstoken, dbToken);
                    dal.DeleteByFieldID(obj, zo);
                    // A value of -1 marks a document with no CFG link, so only linked documents
                    // have a CFG record to remove by ID.
                    if (obj.FK_DOC != -1)
                    {
                        dal.DeleteByID(obj, zo);
                    }
                }
            }
            catch (Exception ex)
            {              
                throw ex;
            }
            finally
            {
                dal = null;
                CloseDB();                
            }
        }

        /// <summary>
        /// Updates one e-document through the DAL in a single call. Like SaveDocument, it closes
        /// and clears zo afterwards, so the next call on this instance opens again.
        /// </summary>
        public void UpdateEDocument(EDocument obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);           
            EDocumentDAL dal = new EDocumentDAL();            
           
            try
            {
                if (zo == null)
                {                    
                    OpenDB(dbToken);                    
                }
                dal.UpdateEdoucment(obj, zo);                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                CloseDB();
                zo = null;  
            }
        }

        
        /// <summary>
        /// Calls OpenDB unconditionally, reads the employee's child rows and returns them as JSON
        /// through ToJson. A non-empty zo.ErrMsg after the DAL call is turned into an exception, so
        /// errors reported that way reach the caller. CloseDB runs on both the success path and the
        /// failure path.
        /// </summary>
        public string GetEmpChildByEmpNo(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                OpenDB(dbToken);
                zo.IsEncrypt = accessTokenDB.IsEncrypt;                

                EmpPayItemMyDAL childDAL = new EmpPayItemMyDAL();

                DataTable data = childDAL.GetEmpChildByEmpNo(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                CloseDB();
                return ToJson(data);
            }
            catch
            {
                CloseDB();
                throw;
            }
        }

        /// <summary>
        /// Same flow as GetEmpChildByEmpNo, but the DAL query is the period-specific variant and
        /// takes the same param dictionary.
        /// </summary>
        public string GetEmpChildByEmpNoPeriod(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                OpenDB(dbToken);
                zo.IsEncrypt = accessTokenDB.IsEncrypt;                

                EmpPayItemMyDAL childDAL = new EmpPayItemMyDAL();

                DataTable data = childDAL.GetEmpChildByEmpNoPeriod(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                CloseDB();
                return ToJson(data);
            }
            catch
            {
                CloseDB();
                throw;
            }
        }

        /// <summary>
        /// Saves a child record from the param dictionary and raises an exception when zo.ErrMsg is
        /// set afterwards. Unlike the read methods, its catch calls zo.CloseConnection instead of
        /// CloseDB before rethrowing.
        /// </summary>
        public void SaveEmpChild(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                OpenDB(dbToken);
                zo.IsEncrypt = accessTokenDB.IsEncrypt;

                DataSet ds = new DataSet();

                EmpPayItemMyDAL childDAL = new EmpPayItemMyDAL();

                childDAL.SaveEmpChild(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                CloseDB();
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Updates a child record and follows the same ErrMsg check and CloseConnection-on-failure
        /// pattern as SaveEmpChild.
        /// </summary>
        public void UpdateEmpChild(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                OpenDB(dbToken);
                zo.IsEncrypt = accessTokenDB.IsEncrypt;

                DataSet ds = new DataSet();

                EmpPayItemMyDAL childDAL = new EmpPayItemMyDAL();

                childDAL.UpdateEmpChild(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                CloseDB();
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Deletes a child record and follows the same ErrMsg check and CloseConnection-on-failure
        /// pattern as SaveEmpChild.
        /// </summary>
        public void DeleteEmpChild(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                OpenDB(dbToken);
                zo.IsEncrypt = accessTokenDB.IsEncrypt;

                DataSet ds = new DataSet();

                EmpPayItemMyDAL childDAL = new EmpPayItemMyDAL();

                childDAL.DeleteEmpChild(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                CloseDB();
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Passes param to UpdateDepChildToEmpPayItem and follows the same ErrMsg check and
        /// CloseConnection-on-failure pattern as SaveEmpChild.
        /// </summary>
        public void UpdateDepChildToEmpPayItem(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                OpenDB(dbToken);
                zo.IsEncrypt = accessTokenDB.IsEncrypt;                

                DataSet ds = new DataSet();

                EmpPayItemMyDAL childDAL = new EmpPayItemMyDAL();

                childDAL.UpdateDepChildToEmpPayItem(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                CloseDB();
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        public void WebServiceMethod(AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            OpenDB(dbToken);
            zo.TransBegin();
            zo.IsEncrypt = accesstoken.IsEncrypt;

            try
            {
                
            }
            catch (Exception ex)
            {
                zo.TransRollback();
                throw ex;
            }

            zo.TransCommit();
            CloseDB();
        }

        /// <summary>
        /// Returns auto-complete employee rows in a one-table DataSet. CustomKey "retention"
        /// selects the retention query, and any other key uses the standard one. It closes zo only
        /// when it opened zo itself, so it can run inside a caller that already holds zo.
        /// </summary>
        public DataSet GetAllEmpNoAndNameByQuery(EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
           

            EmployeeDAL dal = new EmployeeDAL();
            DataSet ds = new DataSet();

            bool openDbObj = false;
            try
            {
                if (zo == null)
                {
                    openDbObj = true;                  
                    OpenDB(dbToken);                                        
                }
                if (accesstoken.CustomKey == "retention") {
                    ds.Tables.Add(dal.LoadEmployeeForAutoCompleteForRetention(obj, zo));
                }
                else
                    ds.Tables.Add(dal.LoadEmployeeForAutoComplete(obj, zo));
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (openDbObj)
                {
                    CloseDB();
                }                
            }
            return ds;
        }

        /// <summary>
        /// Returns auto-complete employee rows filtered with LastPaymentDate through
        /// LoadEmployeeForAutoCompleteByPassYear. Like the query variant above, it closes zo only
        /// when this call opened it.
        /// </summary>
        public DataSet GetAllEmpNoAndNameByPassYear(EmployeeSearchParam obj, DateTime LastPaymentDate, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            

            EmployeeDAL dal = new EmployeeDAL();
            DataSet ds = new DataSet();

            bool openDbObj = false;
            try
            {
                if (zo == null)
                {
                    openDbObj = true;                 
                    OpenDB(dbToken);                   
                }
                ds.Tables.Add(dal.LoadEmployeeForAutoCompleteByPassYear(obj, LastPaymentDate, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (openDbObj)
                {
                    CloseDB();
                }
            }
            return ds;
        }

    }
}
