/*
 * Applies one imported employee's data to the payroll career tables: the employment record, the
 * progression row, the cost centre and department, the pay group calendar, and the Singapore tax
 * and fund account numbers. UpdateEmployeeFromEmployment copies the first row of a table into an
 * import object and sends it to the data layer in one call. UpdateCareerByEmployeeTable reads the
 * employee's current state as three result tables and builds a snapshot of the new values and one
 * of the old values. It then writes, in order, progression, employment, pay group and personal
 * account data, each step gated by flags. The ITSO variant only copies termination status onto an
 * existing employment row.
 */
using System;
using System.Data;

using System.ServiceModel;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using EpayrollServiceLibrary;
using System.Web;
using Lorrerex.DbUtil;
using Renci.SshNet;

using System.IO.Compression;
using Ionic.Zip;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Maps only row 0 of dtEmpT onto the employee object and issues one update. Any further
        /// rows are ignored, and an empty table throws when Rows[0] is read.
        /// </summary>
        public void UpdateEmployeeFromEmployment(DataTable dtEmpT, Lorrerex.DbUtil.DbConnect DbConn)
        {
            ImportModule objimp = new ImportModule();
            ImportModuleDAL impmodule = new ImportModuleDAL();
            // A DBNull cell turns into "" through ToString, so an empty probation period becomes
            // 0; any other text must parse as a number. For example, "3" gives 3.0.
            objimp.ET_OBJ.PROBATION_PRD = dtEmpT.Rows[0]["PROBATION_PRD"].ToString() == String.Empty ? 0 : Convert.ToDouble(dtEmpT.Rows[0]["PROBATION_PRD"]);
            // The null test alone would not catch DBNull, because DBNull.Value is an object. The
            // empty-string test is what maps a missing date to DateTime.MinValue.
            objimp.ET_OBJ.CONFIRM_ON_DATE = (dtEmpT.Rows[0]["CONFIRM_ON_DATE"] == null) || (dtEmpT.Rows[0]["CONFIRM_ON_DATE"].ToString() == string.Empty) ? DateTime.MinValue : Convert.ToDateTime(dtEmpT.Rows[0]["CONFIRM_ON_DATE"]);
            objimp.ET_OBJ.CONFIRM_DUE_DATE = (dtEmpT.Rows[0]["CONFIRM_DUE_DATE"] == null) || (dtEmpT.Rows[0]["CONFIRM_DUE_DATE"].ToString() == string.Empty) ? DateTime.MinValue : Convert.ToDateTime(dtEmpT.Rows[0]["CONFIRM_DUE_DATE"]);
            objimp.ET_OBJ.EMP_NO = dtEmpT.Rows[0]["EMP_NO"].ToString();
            // The record is always written as not deleted, whatever the source row holds.
            objimp.ET_OBJ.IS_DELETE = "0";
            objimp.ET_OBJ.RESTRAINT = dtEmpT.Rows[0]["RESTRAINT"].ToString();
            objimp.ET_OBJ.EMPLOYMENT_STATUS = dtEmpT.Rows[0]["EMPLOYMENT_STATUS"].ToString();
            objimp.ET_OBJ.EFFECTIVE_DATE = (dtEmpT.Rows[0]["EFFECTIVE_DATE"] == null) || (dtEmpT.Rows[0]["EFFECTIVE_DATE"].ToString() == string.Empty) ? DateTime.MinValue : Convert.ToDateTime(dtEmpT.Rows[0]["EFFECTIVE_DATE"]);
            objimp.ET_OBJ.NSS_STATUS = dtEmpT.Rows[0]["NSS_STATUS"].ToString();
            objimp.ET_OBJ.IC_CHECK_NO = dtEmpT.Rows[0]["IC_CHECK_NO"].ToString();

            //foreign currency
            objimp.ET_OBJ.FCURR_CODE = dtEmpT.Rows[0]["FCURR_CODE"].ToString();
            // The currency code is stored twice, so CURR_CODE always mirrors the imported foreign
            // currency code.
            objimp.ET_OBJ.CURR_CODE = objimp.ET_OBJ.FCURR_CODE;

            //new field - add on Demerit
            objimp.ET_OBJ.DEMERIT_INDICATOR = dtEmpT.Rows[0]["DEMERIT_INDICATOR"].ToString();
            // The update time comes from the local server clock at the moment of mapping.
            objimp.ET_OBJ.LASTUPDATEDATE = DateTime.Now;
            objimp.ET_OBJ.TENURE_SERV = dtEmpT.Rows[0]["TENURE_SERV"].ToString();
            impmodule.UPDATE_EMPLOYEE_BY_EMPLOYMENT(objimp.ET_OBJ, DbConn);
        }

        /// <summary>
        /// Compares freshly read employee values with the stored career, progression and employment
        /// rows, then writes only the tables selected by CheckTableUpdate. Returns quietly when the
        /// employee or career data cannot be found. Any failure inside the write phase is logged
        /// and rethrown.
        /// </summary>
        private void UpdateCareerByEmployeeTable(DataTable dtEmp, string EmpNo, string PgOld, string Country, string CusCompany, string UserID, string Period, string Cycle, string DoNotComputeConfirmOn, bool IsEmployeeImport, Lorrerex.DbUtil.DbConnect dbconn, AccessTokenDB accesstoken)
        {
            EmployeeBAL MyBAL = new EmployeeBAL(dbconn);
            EmployeeDAL MyDAL = new EmployeeDAL();
            EmployeeProgressionDAL MyProsDAL = new EmployeeProgressionDAL();
            EmploymentDAL MyEmploymentDAL = new EmploymentDAL();
            SQLDAL MySqlDAL = new SQLDAL();
            ESETUP0DAL MyEsetupDAL = new ESETUP0DAL();
            // Result table 0 holds the employee's current field values, including HIRED_DATE and
            // PAY_GROUP. Table 1 holds the stored career row (CAREERID, PAY_EFFECTIVE_DATE and the
            // old codes). Table 2 holds the latest employment row, if there is one.
            var dsEmp = MyDAL.GetEmployeeForCareerUpdate(EmpNo, Country, CusCompany, dbconn);
            bool isUpdateEmpPros = false;
            bool isUpdateEmployment = false;
            bool isUpdateEmployee = false;
            // Read once here and passed to every GetFundAccNumber call further down.
            string skipAlphabeticalNRIC = MyEsetupDAL.LoadSetupParam(new ESetup0() { Category = "ePayroll", Param = "skip_nric_alphabet" }, dbconn);
            // Sets the three flags by ref from the columns present in dtEmp. The ITSO override
            // below can only turn flags on, never off.
            CheckTableUpdate(dtEmp, ref isUpdateEmpPros, ref isUpdateEmployment, ref isUpdateEmployee);
            //ITSO always updates all tables
            if ((CusCompany == "ITSO"))
            {
                isUpdateEmpPros = true;
                isUpdateEmployment = true;
                isUpdateEmployee = true;
            }

            string NewPayGroup = string.Empty;

            // A missing or empty employee or career table ends the method before anything is
            // written.
            if (dsEmp.Tables[0] == null || dsEmp.Tables[0].Rows.Count == 0) { return; }
            if (dsEmp.Tables[1] == null || dsEmp.Tables[1].Rows.Count == 0) { return; }
            // At least three tables are required, but table 2 may be empty. An empty table 2
            // leaves drEmployment null, which later selects the insert branch.
            if (dsEmp.Tables.Count < 3 || dsEmp.Tables[2] == null) { return; }

            DataRow dr = dsEmp.Tables[0].Rows[0];
            DataRow dr1 = dsEmp.Tables[1].Rows[0];
            // Table 2 is used only when exactly three tables came back. With more tables, dt1 is
            // null and the employee is treated as having no employment row.
            DataTable dt1 = (dsEmp.Tables.Count == 3) ? dsEmp.Tables[2] : null;
            DataRow drEmployment; if (dt1 != null && dt1.Rows.Count > 0) drEmployment = dt1.Rows[0]; else drEmployment = null;

            //assign employment 
            Employee eTIM = new Employee();
            Employment empt = new Employment();
            Employment emptOld = new Employment();

            string FundAccountNo = string.Empty;
            string TaxAccountNo = string.Empty;
            string NewIcNo = string.Empty;
            string NationalCode = string.Empty;
            string FundLevy = string.Empty;

            // eTIM carries the new values from table 0; emp, built further down, carries the
            // stored values from table 1 for the audit comparison.
            eTIM.JobGrade.Value = dr["JOB_GRADE_CODE"].ToString().Trim();
            eTIM.Department.Value = dr["DEPARTMENT_CODE"].ToString().Trim();
            eTIM.Category.Value = dr["CATEGORY_CODE"].ToString().Trim();
            eTIM.Occupation.Value = dr["OCCUPATION_CODE"].ToString().Trim();
            eTIM.Division.Value = dr["DIVISION_CODE"].ToString().Trim();
            eTIM.Section.Value = dr["SECTION_CODE"].ToString().Trim();
            eTIM.Grade.Value = dr["GRADE"].ToString().Trim();
            eTIM.Classification.Value = dr["CLASSIFICATION_CODE"].ToString().Trim();
            eTIM.Company.Code = dr["COMPANYCODE"].ToString().Trim();
            eTIM.Progression.PROFESSION_CODE = dr["PROFESSION_CODE"].ToString().Trim();
            eTIM.Progression.JOB_BAND_CODE = dr["JOB_BAND_CODE"].ToString().Trim();
            // An empty cell, or text that is exactly "01/01/1900", counts as no confirmation date
            // and becomes DateTime.MinValue.
            eTIM.Confirm_on_date = string.IsNullOrEmpty(dr["CONFIRM_ON_DATE"].ToString().Trim()) || dr["CONFIRM_ON_DATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(dr["CONFIRM_ON_DATE"]);
            eTIM.Confirm_due_date = string.IsNullOrEmpty(dr["CONFIRM_DUE_DATE"].ToString().Trim()) || dr["CONFIRM_DUE_DATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(dr["CONFIRM_DUE_DATE"]);
            // The pay group is trimmed and uppercased before it is compared with PgOld further
            // down.
            NewPayGroup = dr["PAY_GROUP"].ToString().Trim().ToUpper();
            FundAccountNo = dr["FUND_AC_NO"].ToString().Trim().ToUpper();
            TaxAccountNo = dr["INCOME_TAX_AC_NO"].ToString().Trim().ToUpper();
            NewIcNo = dr["NEW_IC"].ToString().Trim().ToUpper();
            NationalCode = dr["NATIONAL_CODE"].ToString().Trim().ToUpper();
            FundLevy = dr["FUND_LEVY"].ToString().Trim().ToUpper();
            // Location and branch are copied only for Malaysia, so elsewhere they stay at their
            // defaults on both snapshots.
            if (Country == "MALAYSIA")
            {
                eTIM.LocationCode.Value = dr["LOCATION_CODE"].ToString().Trim();
                eTIM.Branch.Value = dr["BRANCH_CODE"].ToString().Trim();
            }
            if (CusCompany == "CHEERS")
                eTIM.SupervisorCode.Value = dr["SUPERVISOR_CODE"].ToString().Trim();
            if (CusCompany == "LORREVEX")
            {
                eTIM.Emp_Type = dr["EMP_TYPE"].ToString().Trim();
                eTIM.Progression.EmploymentType = dr["EMP_TYPE"].ToString().Trim();
                eTIM.Progression.WorkGroup = dr["WORKGROUP"].ToString().Trim();
                // These start as the stored old values. The cost-centre comparison below replaces
                // OldCostCenter when the cost centre has actually changed.
                eTIM.Progression.OldCostCenter = dr1["OLD_COST_CENTRE"].ToString().Trim();
                eTIM.Progression.OldOccupation = dr1["OLD_OCCUPATION"].ToString().Trim();
            }
            eTIM.CostCenter.Value = dr["COST_CENTRE_CODE"].ToString().Trim();
            eTIM.Department.Value = dr["DEPARTMENT_CODE"].ToString().Trim();
            eTIM.No = EmpNo;
            eTIM.Progression.LastupdateDate = DateTime.Now;

            string CostCenterOld = dr1["COST_CENTRE"].ToString().Trim();
            string DepartmentOld = dr1["DEPARTMENT"].ToString().Trim();
            string OccupationOld = dr1["OCCUPATION"].ToString().Trim();
            bool isUpateCostCenterEmpcost = false;
            // Change detection. A new cost centre or a new department flags the employee
            // cost-centre table for update. A new occupation only records the previous occupation.
            // For example, a cost centre that goes from "A" to "B" sets OldCostCenter to "A" and
            // sets the flag.
            if (CostCenterOld != eTIM.CostCenter.Value)
            {
                eTIM.Progression.OldCostCenter = CostCenterOld;
                isUpateCostCenterEmpcost = true;
            }
            if (OccupationOld != eTIM.Occupation.Value)
                eTIM.Progression.OldOccupation = OccupationOld;
            if (DepartmentOld != eTIM.Department.Value)
            {
                isUpateCostCenterEmpcost = true;
            }
            eTIM.Esetup0.Customize_Company = CusCompany;
            // CAREERID identifies which progression row UpdateEmpProsFromImportEmployee rewrites,
            // and it must convert to an integer.
            eTIM.Progression.AutoID = Convert.ToInt32(dr1["CAREERID"]);

            // emp is the before-image passed with eTIM to UpdateAuditEmpPros, so the audit can
            // compare old and new values field by field.
            Employee emp = new Employee();
            emp.Department.Value = dr1["DEPARTMENT"].ToString().Trim();
            emp.Section.Value = dr1["SECTION"].ToString().Trim();
            emp.JobGrade.Value = dr1["JOBGRADE"].ToString().Trim();
            emp.Category.Value = dr1["CATEGORY"].ToString().Trim();
            emp.Occupation.Value = dr1["OCCUPATION"].ToString().Trim();
            emp.Grade.Value = dr1["GRADE"].ToString().Trim();
            emp.CostCenter.Value = dr1["COST_CENTRE"].ToString().Trim();
            emp.Division.Value = dr1["DIVISION"].ToString().Trim();
            emp.Classification.Value = dr1["CLASSIFICATION_CODE"].ToString().Trim();
            emp.Company.Code = dr1["COMPANYCODE"].ToString().Trim();
            emp.Progression.JOB_BAND_CODE = dr1["JOB_BAND_CODE"].ToString().Trim();
            emp.Progression.PROFESSION_CODE = dr1["PROFESSION_CODE"].ToString().Trim();
            if (CusCompany == "LORREVEX")
            {
                emp.Progression.OldCostCenter = dr1["OLD_COST_CENTRE"].ToString().Trim();
                emp.Progression.OldOccupation = dr1["OLD_OCCUPATION"].ToString().Trim();
                emp.Progression.EmploymentType = dr1["EMPLOYMENT_TYPE"].ToString().Trim();
                emp.Emp_Type = dr1["EMPLOYMENT_TYPE"].ToString().Trim();
                emp.Progression.WorkGroup = dr1["WORKGROUP"].ToString().Trim();
            }
            if (CusCompany == "CHEERS")
            {
                emp.SupervisorCode.Value = dr1["SUPERVISOR_CODE"].ToString().Trim();
            }
            if (Country == "MALAYSIA")
            {
                emp.Branch.Value = dr1["BRANCH"].ToString().Trim();
                emp.LocationCode.Value = dr1["LOCATION"].ToString().Trim();
            }
            empt.Employee.No = EmpNo;
            // Probation is in months, and empty text becomes 0. This value is not used for the
            // probation-based confirmation date below; that calculation uses
            // emptOld.Probation_prd.
            empt.Probation_prd = dr["PROBATION_PRD"].ToString().Trim() == "" ? 0 : Convert.ToInt32(dr["PROBATION_PRD"]);
            empt.Nss_status = dr["NS_SERVICE"].ToString().Trim();
            empt.Ic_check_no = dr["IC_CHECK_NO"].ToString().Trim();
            // The termination status from table 0 becomes the employment status only when there is
            // no employment row; otherwise the stored status replaces it further down.
            empt.Employment_status = dr["TERMINATION_STATUS"].ToString().Trim();
            empt.FcurrCode.Value = dr["FCURR_CODE"].ToString().Trim();
            empt.LastUpdateDate = DateTime.Now;

            // HIRED_DATE must hold a date, because Convert.ToDateTime throws on a DBNull or empty
            // value. The hire date decides which employment branch runs.
            eTIM.Hireddate = Convert.ToDateTime(dr["HIRED_DATE"]); //hire date

            // Empty values and DateTime.MinValue both end up as MinValue. Later code tests for a
            // real due date with Year > 1900.
            if (dr["CONFIRM_DUE_DATE"].ToString() != string.Empty && dr["CONFIRM_DUE_DATE"] != null)
            {
                if (Convert.ToDateTime(dr["CONFIRM_DUE_DATE"]) > DateTime.MinValue)
                    empt.Confirm_due_date = dr["CONFIRM_DUE_DATE"].ToString().Trim() == "" ? DateTime.MinValue : Convert.ToDateTime(dr["CONFIRM_DUE_DATE"]);
                else
                    empt.Confirm_due_date = DateTime.MinValue;
            }
            else
                empt.Confirm_due_date = DateTime.MinValue;
            if (dr["CONFIRM_ON_DATE"].ToString() != string.Empty && dr["CONFIRM_ON_DATE"] != null)
                if (Convert.ToDateTime(dr["CONFIRM_ON_DATE"]) > DateTime.MinValue)
                    empt.Confirm_on_date = dr["CONFIRM_ON_DATE"].ToString().Trim() == "" ? DateTime.MinValue : Convert.ToDateTime(dr["CONFIRM_ON_DATE"]);
                else empt.Confirm_on_date = DateTime.MinValue;
            else
                empt.Confirm_on_date = DateTime.MinValue;
            empt.Employee.Period.Value = Period;
            empt.Employee.Cycle.Code = Cycle;

            // This date from the career row drives both the employee-serve regeneration and the
            // year-month key for the cost-centre update.
            DateTime PayEffectiveDate = Convert.ToDateTime(dr1["PAY_EFFECTIVE_DATE"]);

            // Stays MinValue when there is no employment row. ID stays 0, which sends the
            // employment step to the insert branch.
            DateTime OldEffectiveDate = DateTime.MinValue;
            int ID = 0;
            if (drEmployment != null)
            {
                if (drEmployment["EFFECTIVE_DATE"].ToString() != string.Empty && drEmployment["EFFECTIVE_DATE"] != null)
                    if (Convert.ToDateTime(drEmployment["EFFECTIVE_DATE"]) > DateTime.MinValue)
                        OldEffectiveDate = Convert.ToDateTime(drEmployment["EFFECTIVE_DATE"]);
                    else
                        OldEffectiveDate = DateTime.MinValue;
                else
                    OldEffectiveDate = DateTime.MinValue;
                // emptOld is the before-image of the stored employment row, used by
                // UpdateAuditEmployment.
                ID = Convert.ToInt32(drEmployment["ID"]);
                emptOld.ID = ID;
                emptOld.Employment_status = drEmployment["EMPLOYMENT_STATUS"].ToString().Trim();
                emptOld.Probation_prd = drEmployment["PROBATION_PRD"].ToString() == string.Empty ? 0 : Convert.ToInt32(drEmployment["PROBATION_PRD"]);
                emptOld.Ic_check_no = drEmployment["IC_CHECK_NO"].ToString().Trim();
                emptOld.FcurrCode.Value = drEmployment["FCURR_CODE"].ToString().Trim();
                emptOld.Nss_status = drEmployment["NS_SERVICE"].ToString().Trim();
                if (drEmployment["CONFIRM_DUE_DATE"].ToString() != string.Empty && drEmployment["CONFIRM_DUE_DATE"] != null)
                {
                    if (Convert.ToDateTime(drEmployment["CONFIRM_DUE_DATE"]) > DateTime.MinValue)
                    {
                        emptOld.Confirm_due_date = Convert.ToDateTime(drEmployment["CONFIRM_DUE_DATE"]);
                    }
                    else
                        emptOld.Confirm_due_date = DateTime.MinValue;
                }
                else
                    emptOld.Confirm_due_date = DateTime.MinValue;
                if (drEmployment["CONFIRM_ON_DATE"].ToString() != string.Empty && drEmployment["CONFIRM_ON_DATE"] != null)
                    if (Convert.ToDateTime(drEmployment["CONFIRM_ON_DATE"]) > DateTime.MinValue)
                        emptOld.Confirm_on_date = Convert.ToDateTime(drEmployment["CONFIRM_ON_DATE"]);
                    else emptOld.Confirm_on_date = DateTime.MinValue;
                else
                    emptOld.Confirm_on_date = DateTime.MinValue;
                // When an employment row exists, its stored status replaces the imported
                // termination status. An in-place update therefore keeps the current status.
                empt.Employment_status = drEmployment["EMPLOYMENT_STATUS"].ToString().Trim();
            }
            try
            {
                // Order matters here: the audit compares eTIM with emp before the progression row
                // is overwritten, and employee-serve data is regenerated only after the new
                // progression is stored.
                if (isUpdateEmpPros)
                {
                    MyBAL.UpdateAuditEmpPros(eTIM, emp, CusCompany, UserID, dbconn);
                    MyProsDAL.UpdateEmpProsFromImportEmployee(eTIM.Progression, dbconn);
                    MyBAL.GenerateEmployeeServeFromEmpPros(EmpNo, PayEffectiveDate, CusCompany, dbconn);
                    if (isUpateCostCenterEmpcost)
                    {
                        EmployeeCostCentreDAL MyECostDAL = new EmployeeCostCentreDAL();
                        // Builds a yyyyMM key with a zero-padded month. For example, year 2024 and
                        // month 7 give "2024" + "07" = "202407".
                        string dt = PayEffectiveDate.Year.ToString() + PayEffectiveDate.Month.ToString().PadLeft(2, '0');
                        MyECostDAL.UpdateCostCenterAndDepartmentByImportEmployee(eTIM.CostCenter.Value, eTIM.Department.Value, CostCenterOld, DepartmentOld, EmpNo, dt, dbconn);
                    }
                }
                if (isUpdateEmployment)
                {
                    // ID > 0 means an employment row already exists. That row is either updated in
                    // place, shifted to the hire date, or left unchanged if neither condition
                    // below holds.
                    if (ID > 0)
                    {
                        //existing employment record created on hired date
                        if (OldEffectiveDate == eTIM.Hireddate && empt.Confirm_due_date.Year > 1900)
                        {
                            empt.ID = ID;
                            MyBAL.UpdateAuditEmployment(empt, emptOld, CusCompany, UserID, dbconn);
                            MyEmploymentDAL.UpdateEmploymentFromImport(empt, dbconn);
                        }
                        else if (eTIM.Hireddate > OldEffectiveDate & IsEmployeeImport)
                        {
                            bool isUpdateProbationPeriod = false;
                            {
                                string getID = "SELECT TOP 1 ";
                                // A null EmpNo becomes empty. Each single quote in the value is
                                // turned into four, and the value is wrapped in doubled quotes
                                // before being passed as the WHERE text.
                                string getWhere = "EMP_NO=''" + (EmpNo ?? string.Empty).Replace("'", "''''") + "''";
                                string getODR = "ORDER BY EFFECTIVE_DATE DESC, ID DESC";
                                string tbl_name = "EMPLOYMT";
                                // Picks the newest employment row by effective date, with the
                                // highest ID breaking ties. If nothing is found,
                                // eTIM.Employment.ID keeps its existing value.
                                DataTable empid = MySqlDAL.SelectAndInsertDynamically(getID, tbl_name, getWhere, getODR, dbconn);
                                if (empid != null && empid.Rows.Count > 0)
                                    eTIM.Employment.ID = Convert.ToInt32(empid.Rows[0]["ID"]);
                                eTIM.Employment.Effective_Date = eTIM.Hireddate;
                                eTIM.Employment.Confirm_on_date = eTIM.Confirm_on_date;
                                eTIM.Employment.Confirm_due_date = eTIM.Confirm_due_date;
                                // Derives confirmation dates only when none was imported, the
                                // stored probation is non-zero, and the stored IC check is "M".
                                // For example, a hire on the 15th with 3 months of probation gives
                                // a confirm-on date of the 15th three months later and a due date
                                // of the 14th.
                                if (eTIM.Employment.Confirm_on_date == DateTime.MinValue && emptOld.Probation_prd != 0)
                                {
                                    if (emptOld.Ic_check_no == "M")
                                    {
                                        isUpdateProbationPeriod = true;
                                        eTIM.Employment.Confirm_on_date = Convert.ToDateTime(eTIM.Hireddate).AddMonths(Convert.ToInt32(emptOld.Probation_prd));
                                        eTIM.Employment.Confirm_due_date = eTIM.Employment.Confirm_on_date.AddDays(-1);
                                        eTIM.Confirm_on_date = Convert.ToDateTime(eTIM.Hireddate).AddMonths(Convert.ToInt32(emptOld.Probation_prd));
                                        eTIM.Confirm_due_date = eTIM.Employment.Confirm_on_date.AddDays(-1);
                                    }
                                }
                                // When the caller passes "1", the confirm-on date is cleared even
                                // if it was just derived, but the due date is kept.
                                if (DoNotComputeConfirmOn == "1")
                                {
                                    eTIM.Employment.Confirm_on_date = DateTime.MinValue;
                                    eTIM.Confirm_on_date = DateTime.MinValue;
                                }
                                // The shifted row is always written as status "AC", whatever
                                // status it held before.
                                eTIM.Employment.Employment_status = "AC";
                                MyEmploymentDAL.UpdateDate(eTIM.Employment, dbconn);
                                // The employee-level dates are written only when this method
                                // derived them from the probation period.
                                if (isUpdateProbationPeriod)
                                    MyEmploymentDAL.UpdateEmployeeDate(eTIM.Employment, dbconn);

                                //audit
                                Audit epayAudit = new Audit();
                                // The audit user is taken from AuditUser, not from the UserID
                                // parameter. The new value records the hire date followed by the
                                // status in brackets.
                                epayAudit.NewValue = eTIM.Hireddate.ToString() + " [" + eTIM.Employment.Employment_status + "]";
                                epayAudit.OldValue = "";
                                epayAudit.Operation = "INSERT";
                                epayAudit.Description = "";
                                epayAudit.TranStamp = DateTime.Now;
                                epayAudit.User.UserID = AuditUser;
                                epayAudit.Empno = EmpNo;
                                epayAudit.Period.Value = Period;
                                epayAudit.Cycle.Code = Cycle;
                                epayAudit.Otherdesciption = "Insert from Import Employee. Hired Date later than effective Date.";
                                epayAudit.TableName = "EMPLOYMENT";
                                epayAudit.FieldName = "EFFECTIVE_DATE";
                                AuditBAL MyAuditBAL = new AuditBAL();
                                MyAuditBAL.InsertAudit(epayAudit, dbconn);
                            }
                        }
                    }
                    else
                    {
                        // No employment row exists, so the mapped empt is attached to eTIM and a
                        // new row is inserted. InsertFromImport receives the whole employee,
                        // including the hire date.
                        eTIM.Employment = empt;
                        MyEmploymentDAL.InsertFromImport(eTIM, dbconn);
                        Audit epayAudit = new Audit();
                        epayAudit.NewValue = eTIM.Hireddate.ToString() + " [" + eTIM.Employment.Employment_status + "]";
                        epayAudit.OldValue = "";
                        epayAudit.Operation = "INSERT";
                        epayAudit.Description = "";
                        epayAudit.TranStamp = DateTime.Now;
                        epayAudit.User.UserID = AuditUser;
                        epayAudit.Empno = EmpNo;
                        epayAudit.Period.Value = Period;
                        epayAudit.Cycle.Code = Cycle;
                        epayAudit.Otherdesciption = "Insert from Import Employee.";
                        epayAudit.TableName = "EMPLOYMENT";
                        epayAudit.FieldName = "EFFECTIVE_DATE";
                        AuditBAL MyAuditBAL = new AuditBAL();
                        MyAuditBAL.InsertAudit(epayAudit, dbconn);
                    }
                }

                // The pay group calendar is regenerated only when both old and new pay groups are
                // non-empty and different, and the employee table is flagged for update. Period
                // must have at least four characters, for example "202407" gives "2024".
                if (NewPayGroup != string.Empty && PgOld != string.Empty && NewPayGroup != PgOld && isUpdateEmployee)
                {
                    AccessToken at = AccessTokenConvert(accesstoken);
                    MyBAL.GenerateEmployeePayGroupDetailAndCalendar(EmpNo, NewPayGroup, Period.Substring(0, 4), at);

                    Audit epayAudit = new Audit();
                    epayAudit.NewValue = NewPayGroup;
                    epayAudit.OldValue = PgOld;
                    epayAudit.Operation = "UPDATE";
                    epayAudit.Description = "";
                    epayAudit.TranStamp = DateTime.Now;
                    epayAudit.User.UserID = AuditUser;
                    epayAudit.Empno = EmpNo;
                    epayAudit.Period.Value = Period;
                    epayAudit.Cycle.Code = Cycle;
                    epayAudit.Otherdesciption = "Update from Import Employee. Calendar Regenerate";
                    epayAudit.TableName = "EMPLOYEE";
                    epayAudit.FieldName = "PAY_GROUP";
                    AuditBAL MyAuditBAL = new AuditBAL();
                    MyAuditBAL.InsertAudit(epayAudit, dbconn);
                }

                // Tax, fund and levy values are updated only for Singapore tokens with a non-empty
                // IC number. Any changes collect into one write at the end.
                if (NewIcNo != string.Empty && accesstoken.Country == "SINGAPORE")
                {
                    //if tax account no does not exist, copy ic no
                    bool isUpdatePers = false;
                    // When the IC differs from the tax account number, the tax account takes the
                    // IC. Levy then follows nationality: "SING" gives CLASS1, an IC beginning with
                    // S or T gives PR, and anything else gives NONE.
                    if (NewIcNo != TaxAccountNo)
                    {
                        if (accesstoken.Country == "MALAYSIA")
                        {
                            isUpdatePers = true;
                        }
                        else
                        {
                            //load from ic no
                            TaxAccountNo = NewIcNo;
                            isUpdatePers = true;
                        }
                        if (NationalCode == "SING")
                        {
                            FundLevy = "CLASS1";
                        }
                        else
                        {
                            // NewIcNo is known to be non-empty here, so Substring(0, 1) always has
                            // a character to read.
                            if (NewIcNo.Substring(0, 1) == "S" || NewIcNo.Substring(0, 1) == "T")
                            {
                                FundLevy = "PR";
                            }
                            else
                            {
                                FundLevy = "NONE";
                            }
                        }
                    }
                    // With no fund account, the tax account falls back to the IC. A tax account
                    // starting with S or T then yields a fund account from GetFundAccNumber.
                    if (FundAccountNo == string.Empty)
                    {
                        //Malaysia - enable update of fund and income tax account no
                        if (accesstoken.Country == "MALAYSIA")
                        {
                            isUpdatePers = true;
                            if (NewIcNo != string.Empty)
                            {
                                if (NewIcNo.Trim().Substring(0, 1) == "S" || NewIcNo.Trim().Substring(0, 1) == "T")
                                    FundAccountNo = EmployeeBAL.GetFundAccNumber(NewIcNo, skipAlphabeticalNRIC);
                            }
                        }
                        else
                        {
                            if (TaxAccountNo == string.Empty)
                                TaxAccountNo = NewIcNo;
                            isUpdatePers = true; //update tax/fund for singapore too
                            if (TaxAccountNo != string.Empty)
                            {
                                if (TaxAccountNo.Trim().Substring(0, 1) == "S" || TaxAccountNo.Trim().Substring(0, 1) == "T")
                                    FundAccountNo = EmployeeBAL.GetFundAccNumber(TaxAccountNo, skipAlphabeticalNRIC);
                            }
                        }

                    }


                    ////Update Fund Account
                    if (FundAccountNo != "" && accesstoken.Country == "SINGAPORE")
                    {
                        //Update only when no match
                        {
                            //tax account = ic no for SG: fund account is derived even when alphabetical NRIC is skipped
                            string dervfundAccNo = string.Empty;
                            // When the tax account equals the IC and starts with S or T, the
                            // derived fund number replaces a different stored one. An equal value
                            // leaves isUpdatePers as the earlier steps set it.
                            if (TaxAccountNo != string.Empty && NewIcNo != string.Empty && TaxAccountNo == NewIcNo)
                            {
                                if (TaxAccountNo.Trim().Substring(0, 1) == "S" || TaxAccountNo.Trim().Substring(0, 1) == "T")
                                {
                                    dervfundAccNo = EmployeeBAL.GetFundAccNumber(TaxAccountNo, skipAlphabeticalNRIC);
                                    if (dervfundAccNo != FundAccountNo)
                                    {
                                        FundAccountNo = dervfundAccNo;
                                        isUpdatePers = true;
                                    }
                                }

                            }
                        }
                    }

                    // One call writes fund account, tax account and levy together, using the
                    // values as finally adjusted above.
                    if (isUpdatePers)
                        MyDAL.UpdateFundAccountNumber(FundAccountNo, EmpNo, TaxAccountNo, FundLevy, dbconn);
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and then rethrown to the caller. Writes already made
                // inside the try are not undone by this method.
                Log("Failed to UpdateCareerByEmployeeTable", ex);
                throw ex;
            }
            return;
        }

        /// <summary>
        /// ITSO path: copies the imported termination status onto the latest employment row and
        /// writes an audit first. Nothing is written when there is no employment row. Table 0 must
        /// have a row, because Rows[0] is read without a guard.
        /// </summary>
        private void UpdateCareerByEmployeeTable_ITSO(string EmpNo, string Country, string CusCompany, string UserID, Lorrerex.DbUtil.DbConnect dbconn, AccessTokenDB accesstoken)
        {
            EmployeeBAL MyBAL = new EmployeeBAL(dbconn);
            EmployeeDAL MyDAL = new EmployeeDAL();
            EmploymentDAL MyEmploymentDAL = new EmploymentDAL();
            var dsEmp = MyDAL.GetEmployeeForCareerUpdate(EmpNo, Country, CusCompany, dbconn);

            DataRow dr = dsEmp.Tables[0].Rows[0];
            // Table 2 is used only when exactly three tables are returned; otherwise no employment
            // row is found and nothing is updated.
            DataTable dt1 = (dsEmp.Tables.Count == 3) ? dsEmp.Tables[2] : null;
            DataRow drEmployment; if (dt1 != null && dt1.Rows.Count > 0) drEmployment = dt1.Rows[0]; else drEmployment = null;

            //assign employment 
            Employment empt = new Employment();
            Employment emptOld = new Employment();

            empt.Employee.No = EmpNo;
            // Only the status is carried over. No dates or probation values are changed on this
            // path.
            empt.Employment_status = dr["TERMINATION_STATUS"].ToString().Trim();
            int ID = 0;
            if (drEmployment != null)
            {
                ID = Convert.ToInt32(drEmployment["ID"]);
                emptOld.ID = ID;
                emptOld.Employment_status = drEmployment["EMPLOYMENT_STATUS"].ToString().Trim();
            }
            try
            {
                if (ID > 0)
                {
                    empt.ID = ID;
                    // The audit is taken before the update so that emptOld still reflects the
                    // stored status.
                    MyBAL.UpdateAuditEmployment(empt, emptOld, CusCompany, UserID, dbconn);
                    MyEmploymentDAL.UpdateEmploymentFromImport_ITSO(empt, dbconn);
                }
            }
            catch (Exception ex)
            {
                // Rethrown without logging, unlike the main career update.
                throw ex;
            }
        }

    }
}
