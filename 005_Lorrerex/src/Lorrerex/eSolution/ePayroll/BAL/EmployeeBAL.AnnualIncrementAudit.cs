/*
 * Builds one employee progression (EMP_PROS) record from the latest salary-increment or bonus row,
 * audits it field by field, links it back to the increment record and creates its default
 * allocation rows. It also audits the generate and delete runs of the annual increment.
 * SelectAndInsertEmpPros maps the first row of its query into a BO.EmployeeProgression, skips
 * repeats, then calls InsertAuditAnnualIncrement before inserting. Both audit methods work through
 * the shared zo connection: they join the caller's open connection and transaction when zo is set,
 * and otherwise open, begin, commit or roll back, and close their own. The EMP_PROS insert and the
 * follow-up updates go through the DbConn passed in, while the audit rows go through zo.
 */
using System;
using System.Data;
using System.Globalization;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.DAL;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// ProcessType "B" loads the latest bonus row by filter.EmpNo; any other value loads the
        /// latest increment row by filter.ID. AwsDate and NextAwsDate default to DateTime.MinValue
        /// and are read only on the "B" path.
        /// </summary>
        protected void SelectAndInsertEmpPros(BO.FilterBy filter, BO.AccessToken accesstoken, string ProcessType, DbConnect DbConn, DbToken dbToken, DateTime AwsDate = new DateTime(), DateTime NextAwsDate = new DateTime())
        {
            EmployeeProgressionDAL objFa = new EmployeeProgressionDAL();
            AnnualIncrementDAL objAnnual = new AnnualIncrementDAL();
            EmpServDAL objEmpserv = new EmpServDAL();
            EmployeeDAL objEmployee = new EmployeeDAL();
            // Only Rows[0] of this table is ever read; any further rows are ignored.
            DataTable objdatatable = new DataTable();
            // Receives the identity of the new EMP_PROS row through the ref argument of
            // InsertEmpProsAndReturnIdentity, and is then passed to UpdateIncrementID or
            // UpdateNoWPRCount.
            int x = 0;

            try
            {
                BO.EmployeeProgression FaProgObj = new BO.EmployeeProgression();
                EmployeeCostCentreBAL oEMPCCBAL = new EmployeeCostCentreBAL(DbConn);

                // Select EMPPROS
                if (ProcessType == "B")
                    // Only select those records with M_INTERNAL and mark
                    // in emp_pros.M_INTERNAL record, emp_pros.M_MARK = 0 & accomplished is checked
                    // then generate.
                    // but when 'Generate Bonus' in process menu, this part is not necessary.
                    objdatatable = objFa.LoadLatestRecordByBonusCareerID_v2(filter.EmpNo, DbConn);
                else
                    objdatatable = objFa.LoadLatestRecordBySalaryIncID(filter.ID, DbConn);

                FaProgObj.Employee.Esetup0.Customize_Company = accesstoken.Customize_Company;

                // With no row found, nothing is audited, inserted or updated, and the method
                // simply returns.
                if (objdatatable.Rows.Count > 0)
                {
                    FaProgObj.Employee.No = objdatatable.Rows[0]["EMP_NO"].ToString();

                    // Payment path: dates and amounts come from the PD, ED, AID, CS, OS and NS
                    // columns, and the increment is computed rather than read. For example, OS
                    // 2000 and NS 2150 give Incrementsalary 150. The Reason text uses the n2
                    // format in the current culture, so 1234.5 becomes "1,234.50" under an English
                    // culture.
                    if (filter.IsPayment == "T" && ProcessType == "I")
                    {
                        FaProgObj.ProgressionDate = Convert.ToDateTime(objdatatable.Rows[0]["PD"]);
                        FaProgObj.PayeffectiveDate = Convert.ToDateTime(objdatatable.Rows[0]["ED"]);
                        FaProgObj.IncrementReviewDate = ReturnDate(objdatatable.Rows[0]["PD"]);
                        FaProgObj.NextincrementDate = ReturnDate(objdatatable.Rows[0]["AID"]);
                        FaProgObj.ComputedAmount = Convert.ToDecimal(objdatatable.Rows[0]["CS"]);
                        FaProgObj.Oldsalary = Convert.ToDouble(objdatatable.Rows[0]["OS"]);
                        FaProgObj.Newslary = Convert.ToDouble(objdatatable.Rows[0]["NS"]);
                        FaProgObj.Incrementsalary = FaProgObj.Newslary - FaProgObj.Oldsalary;
                        FaProgObj.Code = "INCR";
                        if (Convert.ToDecimal(objdatatable.Rows[0]["S_PB_BONUS"]) != 0)
                            FaProgObj.Reason = "Reached wage ceiling - Performance Bonus. [ " + string.Format("{0:n2}", Convert.ToDecimal(objdatatable.Rows[0]["S_PB_BONUS"])) + " ]";
                        // On this path Grade comes from PB_RATING, so the GRADE fallback further
                        // down applies only when PB_RATING is blank.
                        FaProgObj.Employee.Grade.Value = objdatatable.Rows[0]["PB_RATING"].ToString();
                        FaProgObj.PerformanceBonus = Convert.ToDecimal(objdatatable.Rows[0]["S_PB_BONUS"]);
                    }
                    else
                    {
                        // The progression date is built from the yyyyMM period. For example,
                        // period "202403" gives 2024-03-01 for cycle "M" and 2024-03-16 for any
                        // other cycle. ParseExact throws FormatException if the period is not in
                        // yyyyMM form.
                        DateTime IncDate = new DateTime();
                        if (filter.Period.sCycle == "M")
                            IncDate = DateTime.ParseExact(filter.Period.Value + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                        else
                            IncDate = DateTime.ParseExact(filter.Period.Value + "16", "yyyyMMdd", CultureInfo.InvariantCulture);

                        //Set all date as the same date
                        FaProgObj.ProgressionDate = IncDate;
                        FaProgObj.PayeffectiveDate = IncDate;

                        // Unlike the payment path, the increment is read from INCREMENT_AMT
                        // instead of being computed as new minus old salary, and ComputedAmount is
                        // forced to 0.
                        FaProgObj.IncrementReviewDate = ReturnDate(objdatatable.Rows[0]["INCRE_REVIEW_DATE"]);
                        FaProgObj.NextincrementDate = ReturnDate(objdatatable.Rows[0]["NEXT_INCR_DATE"]);
                        FaProgObj.ComputedAmount = 0;
                        FaProgObj.Oldsalary = Convert.ToDouble(objdatatable.Rows[0]["OLD_SALARY"]);
                        FaProgObj.Newslary = Convert.ToDouble(objdatatable.Rows[0]["NEW_SALARY"]);
                        FaProgObj.Incrementsalary = Convert.ToDouble(objdatatable.Rows[0]["INCREMENT_AMT"]);
                        // "I" without payment becomes NOWPR, while "I" with payment became INCR
                        // above. "B" gets its code further down. For any other ProcessType, Code
                        // keeps the object's default.
                        if (ProcessType == "I")
                        {
                            FaProgObj.Code = "NOWPR";
                            FaProgObj.PerformanceBonus = 0;
                        }
                    }
                    FaProgObj.CreationDate = DateTime.Now;
                    FaProgObj.LastupdateDate = DateTime.Now;

                    // Fills Grade from the row's GRADE only when no earlier branch has set a
                    // non-blank grade.
                    if (FaProgObj.Employee.Grade.Value.Trim() == string.Empty)
                        FaProgObj.Employee.Grade.Value = objdatatable.Rows[0]["GRADE"].ToString();
                    if (ProcessType == "I")
                    {
                        // ToString of a DBNull column is empty, so a missing AWS date becomes
                        // DateTime.MinValue instead of throwing.
                        FaProgObj.AWS_DATE = objdatatable.Rows[0]["AWS_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(objdatatable.Rows[0]["AWS_DATE"]);
                        FaProgObj.NEXT_AWS_DATE = objdatatable.Rows[0]["NEXT_AWS_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(objdatatable.Rows[0]["NEXT_AWS_DATE"]);
                        FaProgObj.IS_AWS = objdatatable.Rows[0]["IS_AWS"].ToString();
                    }

                    // "B" overrides the code to NOBONUS, and it takes the AWS dates from the
                    // method parameters rather than from the row.
                    if (ProcessType == "B")
                    {
                        FaProgObj.Code = "NOBONUS";
                        FaProgObj.PerformanceBonus = 0;
                        FaProgObj.AWS_DATE = AwsDate;
                        FaProgObj.NEXT_AWS_DATE = NextAwsDate;
                        FaProgObj.IS_AWS = objdatatable.Rows[0]["IS_AWS"].ToString();
                    }


                    FaProgObj.Employee.Department.Value = objdatatable.Rows[0]["DEPARTMENT"].ToString();
                    FaProgObj.Employee.SalaryRange = objdatatable.Rows[0]["SALARY_SCALE"].ToString();
                    FaProgObj.Employee.Section.Value = objdatatable.Rows[0]["SECTION"].ToString();

                    FaProgObj.Employee.JobGrade.Value = objdatatable.Rows[0]["JOBGRADE"].ToString();
                    FaProgObj.Employee.Category.Value = objdatatable.Rows[0]["CATEGORY"].ToString();
                    FaProgObj.Employee.Occupation.Value = objdatatable.Rows[0]["OCCUPATION"].ToString();
                    // Requires the progression's EmployeeCostCentre collection to already hold an
                    // element at index 0; the same element is read back for EMPOBJ.COSTCENTRE.
                    FaProgObj.Employee.EmployeeCostCentre[0].CostCentre.Value = objdatatable.Rows[0]["COST_CENTRE"].ToString();
                    FaProgObj.Employee.Division.Value = objdatatable.Rows[0]["DIVISION"].ToString();
                    FaProgObj.Employee.Classification.Value = objdatatable.Rows[0]["CLASSIFICATION_CODE"].ToString();
                    FaProgObj.Employee.Company.Code = objdatatable.Rows[0]["COMPANYCODE"].ToString().Trim();
                    FaProgObj.EmploymentType = objdatatable.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                    FaProgObj.WorkGroup = objdatatable.Rows[0]["WORKGROUP"].ToString();
                    FaProgObj.Scheme = objdatatable.Rows[0]["SCHEME"].ToString();
                    FaProgObj.SalaryType.Value = objdatatable.Rows[0]["SALTYPE"].ToString();
                    FaProgObj.Percent = 100;
                    FaProgObj.Isdelete = "0";
                    FaProgObj.Employee.PayGroup.Code = objdatatable.Rows[0]["PAY_GROUP"].ToString();
                    // Each of these six columns becomes 0 when it is NULL or empty; otherwise it
                    // is converted to double.
                    FaProgObj.Mvc.nvc = string.IsNullOrEmpty(objdatatable.Rows[0]["NVC"].ToString()) ? 0 : Convert.ToDouble(objdatatable.Rows[0]["NVC"]);
                    FaProgObj.Mvc.nvcaccum = string.IsNullOrEmpty(objdatatable.Rows[0]["NVCACCUM"].ToString()) ? 0 : Convert.ToDouble(objdatatable.Rows[0]["NVCACCUM"]);
                    FaProgObj.Mvc.nvcpercent = string.IsNullOrEmpty(objdatatable.Rows[0]["NVCPERCENT"].ToString()) ? 0 : Convert.ToDouble(objdatatable.Rows[0]["NVCPERCENT"]);
                    FaProgObj.Mvc.annualIncPer = string.IsNullOrEmpty(objdatatable.Rows[0]["AIPERCENT"].ToString()) ? 0 : Convert.ToDouble(objdatatable.Rows[0]["AIPERCENT"]);
                    FaProgObj.Mvc.annualAmt = string.IsNullOrEmpty(objdatatable.Rows[0]["ANNUALINC"].ToString()) ? 0 : Convert.ToDouble(objdatatable.Rows[0]["ANNUALINC"]);
                    FaProgObj.Mvc.nvcmax = string.IsNullOrEmpty(objdatatable.Rows[0]["NVCMAX"].ToString()) ? 0 : Convert.ToDouble(objdatatable.Rows[0]["NVCMAX"]);
                    // When the source row has no CREATION_DATE, Status_update falls back to
                    // PayeffectiveDate. That is ED on the payment path and the period date
                    // otherwise. EMPOBJ.CREATION_DATE is later taken from Status_update.
                    if (String.IsNullOrEmpty(objdatatable.Rows[0]["CREATION_DATE"].ToString()))
                    {
                        FaProgObj.Status_update = FaProgObj.PayeffectiveDate;
                    }
                    else
                    {
                        FaProgObj.Status_update = String.IsNullOrEmpty(objdatatable.Rows[0]["CREATION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(objdatatable.Rows[0]["CREATION_DATE"]);
                    }
                    // The new record carries no allowances or gross wage; all twelve allowances
                    // and GrossWage start at 0.
                    FaProgObj.Allow1 = 0;
                    FaProgObj.Allow2 = 0;
                    FaProgObj.Allow3 = 0;
                    FaProgObj.Allow4 = 0;
                    FaProgObj.Allow5 = 0;
                    FaProgObj.Allow6 = 0;
                    FaProgObj.Allow7 = 0;
                    FaProgObj.Allow8 = 0;
                    FaProgObj.Allow9 = 0;
                    FaProgObj.Allow10 = 0;
                    FaProgObj.Allow11 = 0;
                    FaProgObj.Allow12 = 0;
                    FaProgObj.GrossWage = 0;
                    FaProgObj.IsTORMENEXApplication = true; // Added for emp_pros, support salary review by Grade

                    // InsertAuditAnnualIncrement reads these two values for the audit rows' period
                    // and cycle, so they must be set before it is called.
                    FaProgObj.Employee.Period.Value = filter.Period.Value;
                    FaProgObj.Employee.Cycle.Code = filter.Period.sCycle;
                    

                    // To avoid duplicate
                    if (ProcessType == "I" || ProcessType == "B")
                    {
                        // A NOWPR or NOBONUS row whose CODE and INC_PERIOD already match the
                        // latest record for this period would be a repeat, so this employee is
                        // skipped and the caller's transaction goes on.
                        if ((FaProgObj.Code.Trim().ToUpper() == "NOWPR" || FaProgObj.Code.Trim().ToUpper() == "NOBONUS") && FaProgObj.Code.Trim().ToUpper()== objdatatable.Rows[0]["CODE"].ToString().Trim().ToUpper() && objdatatable.Rows[0]["INC_PERIOD"].ToString().Trim() == filter.Period.Value)
                        {
                            // Example: the latest row has CODE "nowpr " and INC_PERIOD "202403",
                            // and the filter period is "202403". The codes match after trimming
                            // and upper-casing, so the method returns before any audit or insert.
                            // INCR records never take this exit.
                            return;
                        }
                    }
                    // The audit runs before the insert. When zo was not already open, the audit
                    // commits in its own transaction at this point, separately from DbConn. The
                    // audit rows carry no reference to the identity x.
                    InsertAuditAnnualIncrement(FaProgObj, accesstoken, dbToken);
                    objFa.InsertEmpProsAndReturnIdentity(ref x, FaProgObj, DbConn);

                    // Only "I" links back to the increment record. An INCR record stores its
                    // identity through UpdateIncrementID, a NOWPR record goes through
                    // UpdateNoWPRCount with filter.NOWPR, and "B" updates neither.
                    if (ProcessType == "I")
                    {
                        if (FaProgObj.Code.Trim().ToUpper() != "NOWPR")
                        {
                            objAnnual.UpdateIncrementID(filter.ID, x, DbConn);
                        }
                        else
                        {
                            objAnnual.UpdateNoWPRCount(filter.ID, filter.NOWPR, x, DbConn);
                        }
                    }

                    // Snapshot of the saved progression's salary, organisation and date fields,
                    // handed to GenerateDefalultTable together with the filter's period.
                    BO.EMPPROS_OBJ EMPOBJ = new BO.EMPPROS_OBJ();
                    EMPOBJ.EMP_NO = FaProgObj.Employee.No;
                    EMPOBJ.CODE = FaProgObj.Code;
                    EMPOBJ.NEW_SALARY = FaProgObj.Newslary;
                    EMPOBJ.OLD_SALARY = FaProgObj.Oldsalary;
                    EMPOBJ.INCREMENT_AMT = FaProgObj.Incrementsalary;
                    EMPOBJ.COSTCENTRE = FaProgObj.Employee.EmployeeCostCentre[0].CostCentre.Value;

                    EMPOBJ.CATEGORY = FaProgObj.Employee.Category.Value;
                    EMPOBJ.COMPANYCODE = FaProgObj.Employee.Company.Code;
                    EMPOBJ.DEPARTMENT = FaProgObj.Employee.Department.Value;
                    EMPOBJ.OCCUPATION = FaProgObj.Employee.Occupation.Value;
                    EMPOBJ.SECTION = FaProgObj.Employee.Section.Value;
                    EMPOBJ.DIVISION = FaProgObj.Employee.Division.Value;
                    EMPOBJ.GRADE = FaProgObj.Employee.Grade.Value;
                    EMPOBJ.JOBGRADE = FaProgObj.Employee.JobGrade.Value;
                    EMPOBJ.GROSSWAGE = FaProgObj.GrossWage;
                    EMPOBJ.PROGRESSION_DATE = FaProgObj.ProgressionDate;
                    EMPOBJ.PAY_EFFECTIVE_DATE = FaProgObj.PayeffectiveDate;
                    EMPOBJ.PERIOD = filter.Period.Value;
                    EMPOBJ.CREATION_DATE = Convert.ToDateTime(FaProgObj.Status_update);

                    // EmploymentType is carried into the default table only for the LORREVEX company.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        EMPOBJ.EmploymentType = FaProgObj.EmploymentType;
                    }
                    // Creates the default allocation rows for the new progression record. For LORREVEX
                    // the employment type is also passed.
                    GenerateDefalultTable(EMPOBJ, accesstoken.Customize_Company, true, false, DbConn);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objFa = null;
                objAnnual = null;
            }
        }

        /// <summary>
        /// Writes one audit row per EMP_PROS field for a new progression. A NOWPR code writes only
        /// the CODE row. Any other code, NOBONUS included, writes CODE plus seven more rows, eight
        /// in all. When zo is null, the method opens its own connection from dbToken in a
        /// transaction, then commits, rolls back and closes it. Otherwise it neither commits nor
        /// closes, and leaves those steps to the caller.
        /// </summary>
        public void InsertAuditAnnualIncrement(BO.EmployeeProgression obj, BO.AccessToken accesstoken, DbToken dbToken)
        {
            bool IsLocalOpen = false;
            try
            {
                if (zo == null)
                {
                    IsLocalOpen = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                // The encryption flag follows the access token on every call, including when the
                // connection belongs to the caller.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL objAudit = new AuditDAL();
                BO.Audit audit = new BO.Audit();
                // Outside the header branch, transID stays 0 and audit.TransID keeps whatever
                // BO.Audit starts with for the CODE row.
                int transID = 0;
                // LORREVEX first creates a header with status 'P'. Its TransID is attached only to the
                // first (CODE) row, then reset to 0 for the remaining rows.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    BO.AuditMainHeader obj1 = new BO.AuditMainHeader();
                    obj1.EMP_NO = obj.Employee.No;
                    obj1.STATUS = 'P';
                    obj1.REMARKS = "Create Annual Increment";
                    // The header is written through the same zo transaction, so a later failure
                    // inside a locally opened transaction rolls it back together with the detail
                    // rows.
                    objAudit.UpdateAndReturnID(obj1, ref transID, zo);

                    audit.TransID = transID;
                }
                audit.Operation = "INSERT";
                audit.Description = "Annual Increment";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = obj.Employee.No;
                audit.Period.Value = obj.Employee.Period.Value;
                audit.Cycle.Code = obj.Employee.Cycle.Code;

                audit.TableName = "EMP_PROS";
                audit.FieldName = "CODE";
                audit.NewValue = obj.Code;
                objAudit.InsertWithEmpNo(audit, zo, false);

                audit.TransID = 0;

                // At this point NewValue still holds obj.Code. The comparison is exact and
                // case-sensitive, so only the untrimmed upper-case "NOWPR" limits the audit to the
                // single CODE row.
                if (audit.NewValue != "NOWPR")
                {
                    // The same audit object is reused. Only TableName, FieldName and NewValue
                    // change, so every row shares the operation, user, timestamp, employee, period
                    // and cycle set above.
                    audit.TableName = "EMP_PROS";
                    audit.FieldName = "NEW_SALARY";
                    // Numbers here and dates below are turned into text with the server's current
                    // culture, so the stored audit text depends on that culture.
                    audit.NewValue = obj.Newslary.ToString();
                    objAudit.InsertWithEmpNo(audit, zo, false);

                    audit.TableName = "EMP_PROS";
                    audit.FieldName = "INCREMENT_AMT";
                    audit.NewValue = obj.Incrementsalary.ToString();
                    objAudit.InsertWithEmpNo(audit, zo, false);

                    audit.TableName = "EMP_PROS";
                    audit.FieldName = "COMPUTED_AMT";
                    audit.NewValue = obj.ComputedAmount.ToString();
                    objAudit.InsertWithEmpNo(audit, zo, false);

                    audit.TableName = "EMP_PROS";
                    audit.FieldName = "PROGRESSION_DATE";
                    audit.NewValue = obj.ProgressionDate.ToShortDateString();
                    objAudit.InsertWithEmpNo(audit, zo, false);

                    audit.TableName = "EMP_PROS";
                    audit.FieldName = "PAY_EFFECTIVE_DATE";
                    audit.NewValue = obj.PayeffectiveDate.ToShortDateString();
                    objAudit.InsertWithEmpNo(audit, zo, false);

                    audit.TableName = "EMP_PROS";
                    audit.FieldName = "INCRE_REVIEW_DATE";
                    audit.NewValue = obj.IncrementReviewDate.ToShortDateString();
                    objAudit.InsertWithEmpNo(audit, zo, false);

                    audit.TableName = "EMP_PROS";
                    audit.FieldName = "NEXT_INCR_DATE";
                    audit.NewValue = obj.NextincrementDate.ToShortDateString();
                    objAudit.InsertWithEmpNo(audit, zo, false);
                }

                // A transaction is committed only when this method opened it; a caller-owned
                // transaction stays open for the caller.
                if (IsLocalOpen)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                // A rollback happens only for a local transaction; on a caller's transaction the
                // exception is rethrown, and rolling back is left to the caller.
                if (IsLocalOpen)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (IsLocalOpen)
                {
                    CloseDB();
                }
            }

        }

        /// <summary>
        /// Records a generate or delete run of the annual increment as two SALARY_INC audit rows,
        /// one holding the filter's department and one its employment type. IsGenerate picks
        /// GENERATE or DELETE as the operation. The connection and transaction ownership follows
        /// the same rule as InsertAuditAnnualIncrement. No employee number is set, and rows go
        /// through Insert rather than InsertWithEmpNo.
        /// </summary>
        public void AuditAnnualIncrementGenerateClear(BO.FilterBy obj, bool IsGenerate, BO.AccessToken accesstoken, DbToken dbToken)
        {
            bool IsLocalOpen = false;
            try
            {
                if (zo == null)
                {
                    IsLocalOpen = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL objAudit = new AuditDAL();
                BO.Audit audit = new BO.Audit();

                if (IsGenerate)
                {
                    audit.Operation = "GENERATE";
                    audit.Description = "GENERATE ANNUAL INCREMENT";
                    audit.TranStamp = DateTime.Now;
                    audit.User.UserID = accesstoken.User.UserID;
                }
                else
                {
                    audit.Operation = "DELETE";
                    audit.Description = "DELETE ANNUAL INCREMENT";
                    audit.TranStamp = DateTime.Now;
                    audit.User.UserID = accesstoken.User.UserID;
                }

                // Period and cycle are set once and shared by both rows, because only TableName,
                // FieldName and NewValue change between the two inserts.
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Period.sCycle;

                audit.TableName = "SALARY_INC";
                audit.FieldName = "DEPARTMENT_CODE";
                audit.NewValue = obj.Department;
                objAudit.Insert(audit, zo);

                audit.TableName = "SALARY_INC";
                audit.FieldName = "EMPLOYMENT_TYPE";
                audit.NewValue = obj.EmploymentType;
                objAudit.Insert(audit, zo);

                // As above, the commit happens only when this method began the transaction itself.
                if (IsLocalOpen)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (IsLocalOpen)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                // The connection is closed only when it was opened here; a caller's zo remains
                // open.
                if (IsLocalOpen)
                {
                    CloseDB();
                }
            }
        }
    }
}
