/*
 * Builds the data for an employee main-information spreadsheet report and fills a FlexCel template
 * with it. CreateReport opens the template file, calls LoadData, hands the returned DataSet to
 * FlexCelReport and returns the filled workbook, passing failures back through its ref error
 * string. LoadData builds one large SQL SELECT from web-session state (country, wage-hiding mode,
 * filter fragments, login period) and the caller's options, then loads it into the shared
 * DbConnect's DataSet as EMPLOYEETABLE. It then adds a company-name table, a user-ID table, a
 * wage-hiding flag column and, on request, masks identity and account numbers. Every table,
 * including the intermediate EmpWQuery table, goes into the same dbConn.dbDataSet, and that
 * DataSet is what the template sees.
 */
using System;
using System.Data;
using System.Web;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Collections.Generic;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    /// <summary>
    /// Keeps no state between calls except the company service client. LoadData creates that client
    /// afresh each time it runs, so an instance can be built with no arguments and used for
    /// repeated reports.
    /// </summary>
    public class csWebRptEmployeeMainInfo
    {
        /// <summary>
        /// Client used only for the company-name lookup in LoadData. It is assigned just before
        /// that single use, so it stays null until LoadData reaches that step.
        /// </summary>
        Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL;

        /// <summary>
        /// Copies the SQL server name, company key, employee number and encryption flag from the
        /// session objects into a new token. LoadData passes this token to the company-name lookup
        /// and also writes the token's user ID into the UserID table.
        /// </summary>
        protected AccessToken GetAccessToken()
        {
            AccessToken token = new AccessToken();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User.UserID = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            return token;
        }

        /// <summary>
        /// Maps a grouping category code to the column alias that the SELECT gives that value, in
        /// any letter case, so ORDER BY can sort by the group first. For example, "cst" gives
        /// COST_CENTRE_CODE. Any other code, NA included, yields an empty string, which is why
        /// LoadData only calls this after ruling NA out.
        /// </summary>
        private string GetFieldNamebyCode(string code)
        {
            string ret = "";

            if (code.ToUpper() == "DEP")
            {
                ret = "DEPARTMENT_CODE";
            }
            else if (code.ToUpper() == "CST")
            {
                ret = "COST_CENTRE_CODE";
            }
            else if (code.ToUpper() == "COM")
            {
                ret = "COMPANY_CODE";
            }

            return ret;
        }

        /// <summary>
        /// Returns a select-list fragment that turns an empty value into NULL and otherwise formats
        /// the column with SQL Server style 103 (dd/mm/yyyy). The fragment is aliased back to the
        /// same column name, so template field names do not change. For DOB it gives CASE WHEN DOB=
        /// '' THEN NULL ELSE CONVERT(varchar, DOB, 103) END AS DOB. Only the Singapore select list
        /// uses it.
        /// </summary>
        private string ConvertToNull(string ColumnName)
        {
            string ret = string.Empty;

            ret = @"
 CASE WHEN " + ColumnName + @"= '' THEN NULL ELSE CONVERT(varchar, " + ColumnName + @", 103) END AS " + ColumnName;

            return ret;
        }

        /// <summary>
        /// Returns dbConn's DataSet with EmpWQuery, EMPLOYEETABLE, CompanyTable and UserID added,
        /// or null if the main query does not open. Each bool except cbMaskNRIC becomes a constant
        /// 'T'/'F' column on every row; cbMaskNRIC masks numbers after loading. category.Code picks
        /// the grouping key columns and the first sort key, and group2 picks employee number or
        /// name as the next sort key. period.Year drops employees whose last payment fell in an
        /// earlier year.
        /// </summary>
        public DataSet LoadData(ref DbConnect dbConn, List<Employee> employees, Category category, string group2,
            bool cbPrintGenSetting, bool cbProgressionData, bool cbWorkDays, bool cbJobID, bool cbConfirm, bool cbContact, 
            bool cbSpouse, bool cbMainBank, bool cbFreeField, bool cbMaskNRIC, Period period)
        {
            // Builds the inside of an SQL IN list by joining the numbers with ',' and doubling
            // each embedded single quote. For example, "A1" and "O'B" become A1','O''B, which the
            // employee condition wraps as ('A1','O''B'). A null number counts as empty, and an
            // empty list produces IN ('').
            string empnos = "";
            for(int i = 0; i < employees.Count; i++)
            {
                empnos += (employees[i].No ?? "").Replace("'", "''");
                if (i < employees.Count - 1)
                {
                    empnos += "','";
                }
            }

            Query query = new Query();

            // The wage-hiding mode and the two filter fragments come from the EPayrollToken held
            // in the web session. They are SQL text pasted straight after other conditions, so
            // each one must be empty or start with its own AND.
            query.WageQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            query.WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            query.XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            EMSGlobal emsGlobal = new EMSGlobal();
            // Extra filter text that is appended to the main WHERE clause after XQuery and before
            // the employee-list condition.
            query.UQuery = emsGlobal.EmsGlobalQuery();

            // Runs the session's WQuery filter on its own and stores the matching employee numbers
            // as the EmpWQuery table. This has to happen before WQuery is rewritten below, because
            // the later IsHideWage pass depends on the filter exactly as the session supplied it.
            string sql_checkUser = @"SELECT EMP_NO FROM dbo.EMPLOYEE WHERE EMP_NO <> '' " + query.WQuery;

            dbConn.OpenTable(sql_checkUser, "EmpWQuery"); //Checking Employee with Query... 

            // Prepares WQuery for the salary CASE expressions. Mode Y swaps in a condition that
            // holds for any non-null number, mode Q keeps the session filter, and any other mode
            // clears it. In mode Y the value only keeps the SQL well formed, because the outer
            // CASE masks every salary before the inner test is ever reached.
            if (query.WageQuery == "Y")
            {
                query.WQuery = " and EMPLOYEE.EMP_NO is not null ";
            }
            else if (query.WageQuery == "Q")
            {
                query.WQuery = query.WQuery;
            }
            else
            {
                query.WQuery = "";
            }

            string Emp_No_Condition = "";

            // Starts with a space, and each piece begins with a comma, so the string can follow
            // the last select column directly. Every call adds exactly nine constant columns, each
            // 'T' or 'F', which the template can test on any row.
            string _cbPrint = " ";

            // This adapter's only use is to refill EMPLOYEETABLE after OpenTable succeeds. Its
            // reference is cleared once the extra tables have been added.
            ReportFlexAdapter flexAdapter = new ReportFlexAdapter();

            if (cbPrintGenSetting)
            {
                _cbPrint += ", 'T' as PRINTGENERAL ";
            }
            else
            {
                _cbPrint += ", 'F' as PRINTGENERAL ";
            }

            if (cbProgressionData)
            {
                _cbPrint += ",  'T' as PRINTPROGRESSIONDATA ";
            }
            else
            {
                _cbPrint += ", 'F' as PRINTPROGRESSIONDATA ";
            }

            if (cbWorkDays)
            {
                _cbPrint += ",  'T' as PRINTWORKDAYS ";
            }
            else
            {
                _cbPrint += ", 'F' as PRINTWORKDAYS ";
            }

            if (cbJobID)
            {
                _cbPrint += ",  'T' as PRINTJOBID ";
            }
            else
            {
                _cbPrint += ", 'F' as PRINTJOBID ";
            }

            if (cbConfirm)
            {
                _cbPrint += ",  'T' as PRINTCONFIRM ";
            }
            else
            {
                _cbPrint += ", 'F' as PRINTCONFIRM ";
            }

            if (cbContact)
            {
                _cbPrint += ",  'T' as PRINTCONTACT ";
            }
            else
            {
                _cbPrint += ", 'F' as PRINTCONTACT ";
            }

            if (cbSpouse)
            {
                _cbPrint += ",  'T' as PRINTSPOUSE ";
            }
            else
            {
                _cbPrint += ", 'F' as PRINTSPOUSE ";
            }

            if (cbMainBank)
            {
                _cbPrint += ",  'T' as PRINTMAINBANK ";
            }
            else
            {
                _cbPrint += ", 'F' as PRINTMAINBANK ";
            }

            if (cbFreeField)
            {
                _cbPrint += ", 'T' as PRINTFREEFIELD ";
            }
            else
            {
                _cbPrint += ", 'F' as PRINTFREEFIELD ";
            }

            // Keeps only the requested employees whose last payment date is null, equals the
            // default date literal, or falls in a year not before the report period. With a period
            // year Y, an employee last paid in year Y-1 is dropped, while one last paid in Y or
            // Y+1 stays. The text starts with AND because it is appended after the other filters.
            Emp_No_Condition = "AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + period.Year + "<=YEAR(LAST_PAYMENT_DATE))  AND EMPLOYEE.EMP_NO in ('" + empnos + "')";

            ReportFlexAdapter adapter = new ReportFlexAdapter();
            string sSql = string.Empty;

            // There are two versions of the select list. This one, used for any country other than
            // Singapore, returns date columns as stored. The Singapore version formats most dates
            // as dd/mm/yyyy text through ConvertToNull, trims many codes, and adds
            // passport-duration, classification and tenure columns. Within this branch, Malaysia
            // reads dependent children, spouse numbers and the tax number from EMP_PAYITEM_MY,
            // which is why a Malaysia query also joins that table.
            if (EPayrollSession.Country != "SINGAPORE")
            {
                // Most looked-up columns are correlated TOP 1 subqueries. Addresses with
                // ISDEFAULT='T' feed the employee's own contact columns, AddressType '3' the
                // SPOUSES_ columns and '4' the emergency-contact columns. Career fields come from
                // the EMP_PROS row with the latest PAY_EFFECTIVE_DATE, with ties going to the
                // highest CareerID, and each code is paired with a CODE-table description looked
                // up by category. EMP_NAME gets the native name appended in brackets when one is
                // present.
                sSql = @" SELECT EMPLOYEE.EMP_NO, RTRIM(EMP_NAME)+  (select case when RTRIM(ISNULL(EMP_NATIVE_NAME,''))='' then '' else ' ('+EMP_NATIVE_NAME+')' end) EMP_NAME,
 RTRIM(ISNULL(WIN_ID, '')) AS AD_ID, 
 FIRSTNAME, MIDDLENAME, SURNAME, EMP_ALIAS, BLOOD_TYPE, FWL_TO_PR_DATE, DOB, SEX, MARITAL_STATUS, SEX_TITLE, EMPLOYEE.SPOUSE_DOB, " +
 (EPayrollSession.Country == "MALAYSIA" ? @"
 EMP_PAYITEM_MY.DEPENDENT_CHILD, " : "EMPLOYEE.DEPENDENT_CHILD, ") + @"
 RACE_CODE,
 NATIONAL_CODE, RELIGION_CODE, EMPLOYEE.OLD_IC, RTRIM(EMPLOYEE.NEW_IC) NEW_IC, PASSPORT_NO, PASSPORT_ISSUE_DATE, PASSPORT_EXPIRE_DATE, PASSPORT_VALIDITY, IC_COLOR, IC_CHECK_NO,
 PR_APPROVE_DATE, PAY_GROUP, REMARK1, REMARK2, MESSAGE1, MESSAGE2, IC_EXPIRED_DATE, SPOUSE_MARRIED_DATE, E_PASS, DOBCTRY, HIRED_DATE,
 ORI_HIRED_DATE, SUPERVISOR_CODE, SUPERVISOR_CODE2, SUPERVISOR_CODE3, CONFIRM_ON_DATE, CONFIRM_DUE_DATE, PHOTOGRAPH, 
 (Select Top 1 Curr_Code from  EMPLOYMT A where  A.EMP_NO = Employee.Emp_No)  as CurrCode , 
 RETIRE_AGE,  RETIRE_AGE_DATE, PROBATION_PRD, 
 (Select top 1 [DESC] from CODE where CATEGORY = 'TER' and Code=REASON_TERMINATE_CODE) as REASON_TERMINATE_CODE, 
 (Select top 1 EMP_NAME from EMPLOYEE B Where B.EMP_NO=EMPLOYEE.SUPERVISOR_CODE) as SUPERVISORNAME1,
 (Select top 1 EMP_NAME from EMPLOYEE B Where B.EMP_NO=EMPLOYEE.SUPERVISOR_CODE2) as SUPERVISORNAME2,
 (Select top 1 EMP_NAME from EMPLOYEE B Where B.EMP_NO=EMPLOYEE.SUPERVISOR_CODE3) as SUPERVISORNAME3, 
 CONFIRM_DUE_DATE, CONFIRM_ON_DATE, LAST_PAYMENT_DATE, CITIZEN_CODE, CLASSIFICATION_CODE, EDUCATION_CODE, 
 (Select Top 1 [DESC] from  EMPLOYMT A INNER JOIN CODE C ON C.CODE = A.TENURE_SERV AND CATEGORY = 'TEN' where  A.EMP_NO = Employee.Emp_No) AS TENURE_SERV,
 (Select Top 1 EXPIRY_DATE from  EMPLOYMT A where  A.EMP_NO = Employee.Emp_No) AS EXPIRY_DATE,
 PHOTOGRAPH , (Select top 1 [DESC] from CODE	where CATEGORY = 'PAT' and code = Pay_Type) as PAY_TYPE, 
 (Select top 1 Address1 from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_ADDRESS1, 
 (Select top 1 Address2 from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_ADDRESS2, 
 (Select top 1 Address3 from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_ADDRESS3, 
 (Select top 1 Postal from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_POSTAL, 
 (Select top 1 PhoneNumber from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_PHONENUMBER, 
 (Select top 1 Case When ISNULL(OFFICEEXT,'') ='' then OFFICEPHONE Else OFFICEPHONE + ' (EXT :' + OFFICEEXT +')' end  
  from addresses where ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_OFFICENUMBER, 
 (Select top 1 MobileNumber from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_MOBILENUMBER, ";
                // Only Malaysia gets PERSONAL_EMAIL in this list, whereas the Singapore list
                // always includes it. Template cells using that field therefore resolve only for
                // those countries.
                if (EPayrollSession.Country == "MALAYSIA")
                    sSql += @"
 (Select top 1 PersonalEmail from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as PERSONAL_EMAIL, ";
                sSql += @"
 (Select top 1 EMAIL from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_EMAIL, 
 (Select top 1 WORKING_STATUS from FAMILY where RELATIONSHIP='SPOUSE' and FAMILY.EMP_NO=Employee.Emp_no) as SPOUSES_WORKING_STATUS, 
 (Select top 1 Address1 from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_ADDRESS1, 
 (Select top 1 Address2 from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_ADDRESS2, 
 (Select top 1 Address3 from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_ADDRESS3, 
 (Select top 1 POSTAL from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_POSTAL, 
 (Select top 1 PHONENUMBER from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_PHONENUMBER, 
 (Select top 1 PAGERNUMBER from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_PAGERNUMBER, 
 (Select top 1 MOBILENUMBER from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_MOBILENUMBER, 
 (Select top 1 PersonalEmail from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_EMAIL, 
 (Select top 1 SPOUSENAME from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_SPOUSENAME, 
 (Select top 1 DESIGNATION from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_DESIGNATION, ";
                // The Malaysian spouse IC and tax numbers are aliased to the same names that other
                // countries read from EMPLOYEE, so one template can use SPOUSE_NEW_IC and
                // SPOUSE_INCOME_TAX whatever the country.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    sSql += @"
 EMP_PAYITEM_MY.SPOUSE_NRIC AS SPOUSE_NEW_IC, EMP_PAYITEM_MY.SPOUSE_INCOME_TAX_AC_NO AS SPOUSE_INCOME_TAX,";
                }
                else
                {
                    sSql += @"
 SPOUSE_NEW_IC, SPOUSE_INCOME_TAX, ";
                }
                sSql += @"
 (Select top 1 EMERGENCYCONTACT from addresses where AddressType='4' and addresses.EMP_NO=Employee.Emp_no) as EMERGENCYCONTACT, 
 (Select top 1 ContactRelationship from addresses where AddressType='4' and addresses.EMP_NO=Employee.Emp_no) as ContactRelationship, 
 (Select top 1 PHONENUMBER from addresses where AddressType='4' and addresses.EMP_NO=Employee.Emp_no) as EMG_PHONENUMBER, 
 (Select top 1 MOBILENUMBER from addresses where AddressType='4' and addresses.EMP_NO=Employee.Emp_no) as EMG_PHONENUMBER2,
 MID_MTH_AMT, MID_MTH_PERCENT, BONUS_FACTOR, 
 BASE_WAGE, INCREMENT, FUND_AC_NO, FUND_LEVY, BATCH_NO,";
                // Either source produces a result column named INCOME_TAX_AC_NO, and the masking
                // pass at the end reads and overwrites that name.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    sSql += @"EMP_PAYITEM_MY.INCOME_TAX_AC_NO,";
                }
                else
                {
                    sSql += @"EMPLOYEE.INCOME_TAX_AC_NO,";
                }
                // The three salary columns are returned as text. In wage mode Y they are always
                // '**********'. In mode Q, the inner CASE masks any employee who meets the session
                // WQuery and otherwise shows the latest EMP_PROS value converted through money. In
                // any other mode the value is always shown. Query.Decrypt supplies the column
                // expression according to the session's encryption flag, and the mode letter is
                // compared as a quoted literal inside the SQL itself.
                sSql += @"
 IS_CHG_FUND, WP_TYPE, EMP_PASS_ISSUE_DATE, EMP_PASS_EFFECTIVE, WORKPERMIT_DURATION, EMP_PASS_EXPIRY, EMP_PASS_CANCEL, RENEWAL, TERMINATION_DATE, 
 case when termination_status='TD' then 'YES' else 'NO' end as Termination_Status, 
 LAST_PAYMENT_DATE, case when (IS_SEMI_MTH='T')  then 'Y' else 'N' end as IS_SEMI_MTH, EMP_PASS_AC_NO, BRANCH_CODE, LOCATION_CODE, 
 LEAVE_SCHEME, BENEFIT_SCHEME, LOCAL_CURR_CODE, FCURR_CODE, STOP_STDATE, STOP_ENDDATE, NK_NO, RFUND_CODE1, RFUND_CODE2, HRS_WORK_PERYEAR, 
 DAY_WORK_PERWEEK, ( Select top 1 [DESC] from CODE where CATEGORY='DAI' and Code= NPLRATE_FMLR_CODE ) as NPLRATE_FMLR_CODE, EMPLOYEE.IS_CP22A_OLD, 
 FUND_INITIAL, ( Select top 1 [DESC] from CODE where CATEGORY='DAI' and Code=DAYRATE_FMLR_CODE ) as DAYRATE_FMLR_CODE , SERVICE_CODE, SVS_PERIOD, 
 SERVICE_POINT, isnull(SERVICE_POINT,0) * isnull(POINT_AMT,0) as TotalAmt, POINT_AMT, QUALIFICATION_CODE, SVS_PERCENT, TOTAL_SERVAMT, VOLNTRY_DESC, 
 EE_VOLNTRY_FUND, ER_VOLNTRY_FUND, FUND_CLASS, REMARK1, REMARK2, NOTICE_PRD, BANK_ID AS Bank_CODE, BANK_ID AS Bank_ID, 
 BANK_AC_NO  AS BANK_AC_NO, BANK_BRANCH_CODE as BANK_BRANCH , 
 isnull((SELECT TOP 1 BANKNAME FROM dbo.EMP_BNK A, BankMaster B WHERE A.EMP_NO = dbo.EMPLOYEE.EMP_NO and A.Bank_Id=B.Bank_Id 
         and A.Bank_ID=Employee.Bank_ID and A.BANK_BRANCH = isnull(EMPLOYEE.BANK_BRANCH_CODE,'000') 
         and A.BANK_AC_NO=isnull(Employee.Bank_AC_NO,Employee.Bank_id) and A.Bank_Branch=B.Bank_Branch ORDER BY TransactionID DESC)
       ,(Select top 1 BankName from BankMaster where Employee.BANK_ID=BankMaster.BANK_ID)) AS BANK_NAME,
 (Select top 1 (Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order By PAY_EFFECTIVE_DATE desc, CareerID desc) as Department_Code,
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='DEP' and Code=(Select top 1 (DEPARTMENT) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO 
  order by PAY_EFFECTIVE_DATE Desc) ) as DepartmentDesc, 
 (Select top 1 (JOBGRADE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order by PAY_EFFECTIVE_DATE desc, CareerID desc) as JOB_GRADE_CODE, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='JOB' and Code=(Select top 1 (JOBGRADE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order by PAY_EFFECTIVE_DATE Desc, careerID desc) ) as JOBGRADENAME,  
 (Select top 1 RTRIM(JOBLEVEL) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by PAY_EFFECTIVE_DATE desc, CareerID desc) as JOB_LEVEL_CODE,  
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='LVL' and Code=(Select top 1 RTRIM(JOBLEVEL) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by PAY_EFFECTIVE_DATE desc, CareerID desc) ) as JOBLEVELNAME,  
 (Select top 1 (CATEGORY) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc) as CATEGORY_CODE, 
 (Select top 1 (CATEGORY) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc) as CATEGORY, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='CAT' and Code=(Select top 1 (CATEGORY) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE Desc, careerID desc) ) as CATEGORYNAME, 
 (Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE  Desc, careerID desc ) as COST_CENTRE_CODE, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='CST' and Code=(Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE Desc, careerID desc) ) as COSTCENTREDesc,  
 (Select top 1 (OCCUPATION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc ) as OCCUPATION_CODE,
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='OCU' and Code=(Select top 1 (OCCUPATION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE Desc, careerID desc ) ) as OCCUPATIONDesc,   
 (Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc ) as DIVISION_CODE, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='DIV' and Code=(Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO      
  order By PAY_EFFECTIVE_DATE desc, careerID desc) ) as DIVISIONDesc,  
 (Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order by PAY_EFFECTIVE_DATE desc , careerID desc) as SECTION_CODE, 
 (Select top 1 [DESC] from CODE Where Code=REASON_TERMINATE_CODE and CATEGORY='TER') as TERMINATED_REASON, 
 (Select top 1 [DESC] from CODE Where Code=MARITAL_STATUS and CATEGORY='MAS') as MARITAL, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='SEC' and Code=(Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO 
  order by PAY_EFFECTIVE_DATE desc, CareerID desc) ) as SECTIONDesc,  
 (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc ) as COMPANY_CODE, 
 (Select top 1 CompanyName from Companies where RTRIM(CompanyCode)= 
 (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc )) as COMPANYNAME, 
 case when '" + query.WageQuery + @"' ='Y' then '**********' 
 
      when '" + query.WageQuery + @"' ='Q' then 

           (SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' " + query.WQuery + @"  then '**********'
      else Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("OLD_SALARY", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
           order by PAY_EFFECTIVE_DATE desc, careerID desc ))end) 

 else 

      Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("OLD_SALARY", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
      order by PAY_EFFECTIVE_DATE desc, careerID desc ))

 end as OLD_SALARY, 
 case when '" + query.WageQuery + @"' ='Y' then '**********' 

 when '" + query.WageQuery + @"' ='Q' then 

      (SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' " + query.WQuery + @"  then '**********'
 else Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("INCREMENT_AMT", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
      order by PAY_EFFECTIVE_DATE desc, careerID desc ))end) 

 else 

      Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("INCREMENT_AMT", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
      order by PAY_EFFECTIVE_DATE desc, careerID desc ))

 end as INCREMENT_AMT, 
 case when '" + query.WageQuery + @"' ='Y' then '**********' 

      when '" + query.WageQuery + @"' ='Q' then 

      (SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' " + query.WQuery + @"  then '**********'
 else Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
             order by PAY_EFFECTIVE_DATE desc, careerID desc ))end) 

 else 

      Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
      order by PAY_EFFECTIVE_DATE desc, careerID desc ))

 end as NEW_SALARY, 
 Convert(varchar,(CASE WHEN (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') / 12) END)) + ' Years '  
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') % 12)+1 END)) + ' month ' as Serv_Years, 
 Convert(varchar,(CASE WHEN (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') % 12)=11 THEN (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') / 12)+1 ELSE (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') / 12) END)) + ' Years '  
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') % 12)=11 THEN '' ELSE (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') % 12)+1 END)) + ' month ' as Ori_Serv_Years, 
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years '  
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='RAC' and Code=RACE_CODE) as RACENAME, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='BRH' and Code=BRANCH_CODE) as BRANCHNAME, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='REL' and Code=RELIGION_CODE) as RELIGIONName, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='EDU' and Code=EDUCATION_CODE) as EDUCATIONNAME, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='NAT' and Code=NATIONAL_CODE) as NATIONALName, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='LOC' and Code=LOCATION_CODE) as LocationName, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='CLS' and Code=CLASSIFICATION_CODE) as CLASSIFICATIONNAME, 
 (case when (SEX='F') then 'FEMALE' when (SEX='M') then 'MALE' else 'UNDEFINED' end) + '  /  ' + (SEX_TITLE) as SEXNAME, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='LSC' and Code=RTRIM(EMPLOYEE.LEAVE_SCHEME)) as LeaveSchemeName, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='BEN' and Code=EMPLOYEE.BENEFIT_SCHEME) as BenefitSchemeName  " + _cbPrint + @"    ";
            }
            else
            {
                // In this Singapore list, PASSPORT_DURATION is the calendar-year difference, plus
                // one when the expiry month and day are not earlier than the issue month and day.
                // Month and day are compared as two-character strings (styles 101 and 3). Issued
                // on day 15 of month 3 and expiring on day 20 of month 3 five years later gives 5
                // + 1 = 6, and missing dates give 0. Some aliases differ from the other list, such
                // as EMG_MOBILENUMBER instead of EMG_PHONENUMBER2 and ContactRelationship as a
                // description, so a template must match its country.
                sSql = @" SELECT EMPLOYEE.EMP_NO, RTRIM(EMP_NAME)+  (select case when RTRIM(ISNULL(EMP_NATIVE_NAME,''))='' then '' else ' ('+EMP_NATIVE_NAME+')' end) EMP_NAME,
 RTRIM(ISNULL(WIN_ID,'')) AS AD_ID, 
 FIRSTNAME, MIDDLENAME, SURNAME, EMP_ALIAS, BLOOD_TYPE, " + ConvertToNull("FWL_TO_PR_DATE") + "," + ConvertToNull("DOB") + @",
 SEX, MARITAL_STATUS, SEX_TITLE, EMPLOYEE.DEPENDENT_CHILD, RACE_CODE,
 NATIONAL_CODE, RTRIM(RELIGION_CODE)AS RELIGION_CODE, EMPLOYEE.OLD_IC, EMPLOYEE.NEW_IC, PASSPORT_NO," + ConvertToNull("PASSPORT_ISSUE_DATE") + "," + ConvertToNull("PASSPORT_EXPIRE_DATE") + @",
 ISNULL(DATEDIFF(YEAR,PASSPORT_ISSUE_DATE,PASSPORT_EXPIRE_DATE) + CASE WHEN (CONVERT(VARCHAR(2), PASSPORT_EXPIRE_DATE, 101) > CONVERT(VARCHAR(2), PASSPORT_ISSUE_DATE, 101)) OR ((CONVERT(VARCHAR(2), PASSPORT_EXPIRE_DATE, 101) = CONVERT(VARCHAR(2), PASSPORT_ISSUE_DATE, 101)) AND(CONVERT(VARCHAR(2), PASSPORT_EXPIRE_DATE, 3) >= CONVERT(VARCHAR(2), PASSPORT_ISSUE_DATE, 3))) THEN 1 ELSE 0 END,0)PASSPORT_DURATION, IC_COLOR, IC_CHECK_NO," + ConvertToNull("PR_APPROVE_DATE") + @",
 PAY_GROUP, REMARK1, REMARK2, MESSAGE1, MESSAGE2, IC_EXPIRED_DATE, SPOUSE_MARRIED_DATE, E_PASS, DOBCTRY," + ConvertToNull("HIRED_DATE") + "," + ConvertToNull("ORI_HIRED_DATE") + @",
 RTRIM(SUPERVISOR_CODE)AS SUPERVISOR_CODE, SUPERVISOR_CODE2, SUPERVISOR_CODE3, " + ConvertToNull("CONFIRM_ON_DATE") + "," + ConvertToNull("CONFIRM_DUE_DATE") + @",
 PHOTOGRAPH, 
 (Select Top 1 Curr_Code from  EMPLOYMT A where  A.EMP_NO = Employee.Emp_No)  as CurrCode , 
 RETIRE_AGE," + ConvertToNull("RETIRE_AGE_DATE") + @",
 PROBATION_PRD, 
 (Select top 1 [DESC] from CODE where CATEGORY = 'TER' and Code=REASON_TERMINATE_CODE) as REASON_TERMINATE_CODE, 
 (Select top 1 RTRIM(EMP_NAME) from EMPLOYEE B Where B.EMP_NO=EMPLOYEE.SUPERVISOR_CODE) as SUPERVISORNAME1,
 (Select top 1 EMP_NAME from EMPLOYEE B Where B.EMP_NO=EMPLOYEE.SUPERVISOR_CODE2) as SUPERVISORNAME2,
 (Select top 1 EMP_NAME from EMPLOYEE B Where B.EMP_NO=EMPLOYEE.SUPERVISOR_CODE3) as SUPERVISORNAME3, " + ConvertToNull("LAST_PAYMENT_DATE") + @",
 CITIZEN_CODE, RTRIM(CLASSIFICATION_CODE)AS CLASSIFICATION_CODE, RTRIM(EDUCATION_CODE)AS EDUCATION_CODE, 
 PHOTOGRAPH , 
  (CASE WHEN Pay_Type='D1W' THEN 'DAILY RATED PAID WEEKLY' 
 WHEN Pay_Type = 'HRW' THEN 'HOURLY RATED PAID WEEKLY' 
 ELSE (Select top 1[DESC] from CODE    where CATEGORY = 'PAT' and code = Pay_Type) END) as PAY_TYPE,
 (Select top 1 Address1 from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_ADDRESS1, 
 (Select top 1 Address2 from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_ADDRESS2, 
 (Select top 1 Address3 from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_ADDRESS3, 
 (Select top 1 Postal from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_POSTAL, 
 (Select top 1 PhoneNumber from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_PHONENUMBER, 
 (Select top 1 Case When ISNULL(OFFICEEXT,'') ='' then OFFICEPHONE Else OFFICEPHONE + ' (EXT :' + OFFICEEXT +')' end  
  from addresses where ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_OFFICENUMBER, 
 (Select top 1 MobileNumber from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_MOBILENUMBER, 
 (Select top 1 EMAIL from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as EMP_EMAIL, 
 (Select top 1 PersonalEmail from addresses where addresses.ISDEFAULT='T' and addresses.EMP_NO=Employee.Emp_no) as PERSONAL_EMAIL, 
 (Select top 1 WORKING_STATUS from FAMILY where RELATIONSHIP='SPOUSE' and FAMILY.EMP_NO=Employee.Emp_no) as SPOUSES_WORKING_STATUS, 
 (Select top 1 Address1 from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_ADDRESS1, 
 (Select top 1 Address2 from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_ADDRESS2, 
 (Select top 1 Address3 from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_ADDRESS3, 
 (Select top 1 POSTAL from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_POSTAL, 
 (Select top 1 PHONENUMBER from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_PHONENUMBER, 
 (Select top 1 PAGERNUMBER from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_PAGERNUMBER, 
 (Select top 1 MOBILENUMBER from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_MOBILENUMBER, 
 (Select top 1 PersonalEmail from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_EMAIL, 
 (Select top 1 SPOUSENAME from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_SPOUSENAME, 
 (Select top 1 DESIGNATION from addresses where AddressType='3' and addresses.EMP_NO=Employee.Emp_no) as SPOUSES_DESIGNATION, 
 SPOUSE_NEW_IC, SPOUSE_INCOME_TAX, 
 (Select top 1 EMERGENCYCONTACT from addresses where AddressType='4' and addresses.EMP_NO=Employee.Emp_no) as EMERGENCYCONTACT, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='RE' and Code=(Select top 1 ContactRelationship from addresses where AddressType = '4' and addresses.EMP_NO = Employee.Emp_no) ) as ContactRelationship, 
 (Select top 1 PHONENUMBER from addresses where AddressType='4' and addresses.EMP_NO=Employee.Emp_no) as EMG_PHONENUMBER, 
 (Select top 1 MOBILENUMBER from addresses where AddressType='4' and addresses.EMP_NO=Employee.Emp_no) as EMG_MOBILENUMBER, 
 MID_MTH_AMT, MID_MTH_PERCENT, BONUS_FACTOR, 
 BASE_WAGE, INCREMENT, FUND_AC_NO, FUND_LEVY, BATCH_NO,";
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    sSql += @"EMP_PAYITEM_MY.INCOME_TAX_AC_NO,";
                }
                else
                {
                    sSql += @"EMPLOYEE.INCOME_TAX_AC_NO,";
                }
                // Service columns count calendar months from the hire date to the first day of the
                // login period (the period text with '01' appended). They print whole years and
                // then the remainder plus one as months, and a remainder of 11 rolls into one
                // extra year. For example, 14 months gives 1 Years 3 month, and 23 months gives 2
                // years with no added months. EMP_AGE follows a similar pattern from DOB. In this
                // list, EMPLOYMT values come from the row with the highest ID, and EXPIRY_DATE
                // becomes dd/mm/yyyy text, or empty when missing or equal to the default date.
                sSql += @"
 IS_CHG_FUND, WP_TYPE, " + ConvertToNull("EMP_PASS_ISSUE_DATE") + @",
 EMP_PASS_EFFECTIVE, WORKPERMIT_DURATION, " + ConvertToNull("EMP_PASS_EXPIRY") + @",
 EMP_PASS_CANCEL, RENEWAL," + ConvertToNull("TERMINATION_DATE") + @",
 case when termination_status='TD' then 'YES' else 'NO' end as Termination_Status, 
 LAST_PAYMENT_DATE, case when (IS_SEMI_MTH='T')  then 'Y' else 'N' end as IS_SEMI_MTH, EMP_PASS_AC_NO, RTRIM(BRANCH_CODE)AS BRANCH_CODE, RTRIM(LOCATION_CODE)AS LOCATION_CODE, 
 RTRIM(LEAVE_SCHEME)AS LEAVE_SCHEME, RTRIM(BENEFIT_SCHEME)AS BENEFIT_SCHEME, LOCAL_CURR_CODE, FCURR_CODE, STOP_STDATE, STOP_ENDDATE, NK_NO, RFUND_CODE1, RFUND_CODE2, HRS_WORK_PERYEAR, 
 DAY_WORK_PERWEEK, ( Select top 1 [DESC] from CODE where CATEGORY='DAI' and Code= NPLRATE_FMLR_CODE ) as NPLRATE_FMLR_CODE, EMPLOYEE.IS_CP22A_OLD, 
 FUND_INITIAL, ( Select top 1 [DESC] from CODE where CATEGORY='DAI' and Code=DAYRATE_FMLR_CODE ) as DAYRATE_FMLR_CODE , SERVICE_CODE, SVS_PERIOD, 
 SERVICE_POINT, isnull(SERVICE_POINT,0) * isnull(POINT_AMT,0) as TotalAmt, POINT_AMT, QUALIFICATION_CODE, SVS_PERCENT, TOTAL_SERVAMT, VOLNTRY_DESC, 
 EE_VOLNTRY_FUND, ER_VOLNTRY_FUND, FUND_CLASS, REMARK1, REMARK2, NOTICE_PRD, BANK_ID AS Bank_CODE, BANK_ID AS Bank_ID, 
 BANK_AC_NO  AS BANK_AC_NO, BANK_BRANCH_CODE as BANK_BRANCH , 
 isnull((SELECT TOP 1 BANKNAME FROM dbo.EMP_BNK A, BankMaster B WHERE A.EMP_NO = dbo.EMPLOYEE.EMP_NO and A.Bank_Id=B.Bank_Id 
         and A.Bank_ID=Employee.Bank_ID and A.BANK_BRANCH = isnull(EMPLOYEE.BANK_BRANCH_CODE,'000') 
         and A.BANK_AC_NO=isnull(Employee.Bank_AC_NO,Employee.Bank_id) and A.Bank_Branch=B.Bank_Branch ORDER BY TransactionID DESC)
       ,(Select top 1 BankName from BankMaster where Employee.BANK_ID=BankMaster.BANK_ID)) AS BANK_NAME,
 (Select top 1 RTRIM(Department) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order By PAY_EFFECTIVE_DATE desc, CareerID desc) as Department_Code,
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='DEP' and Code=(Select top 1 (DEPARTMENT) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO 
  order by PAY_EFFECTIVE_DATE Desc) ) as DepartmentDesc, 
 (Select top 1 RTRIM(JOBGRADE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order by PAY_EFFECTIVE_DATE desc, CareerID desc) as JOB_GRADE_CODE, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='JOB' and Code=(Select top 1 (JOBGRADE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order by PAY_EFFECTIVE_DATE Desc, careerID desc) ) as JOBGRADENAME,  
 (Select top 1 RTRIM(JOBLEVEL) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by PAY_EFFECTIVE_DATE desc, CareerID desc) as JOB_LEVEL_CODE,  
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='LVL' and Code=(Select top 1 RTRIM(JOBLEVEL) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by PAY_EFFECTIVE_DATE desc, CareerID desc) ) as JOBLEVELNAME,  
 (Select top 1 RTRIM((CATEGORY)) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc) as CATEGORY_CODE, 
 (Select top 1 (CATEGORY) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc) as CATEGORY, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='CAT' and Code=(Select top 1 (CATEGORY) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE Desc, careerID desc) ) as CATEGORYNAME, 
 (Select top 1 RTRIM((COST_CENTRE)) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE  Desc, careerID desc ) as COST_CENTRE_CODE, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='CST' and Code=(Select top 1 (COST_CENTRE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE Desc, careerID desc) ) as COSTCENTREDesc,  
 (Select top 1 RTRIM(OCCUPATION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc ) as OCCUPATION_CODE,
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='OCU' and Code=(Select top 1 (OCCUPATION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE Desc, careerID desc ) ) as OCCUPATIONDesc,   
 (Select top 1 RTRIM(DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc ) as DIVISION_CODE, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='DIV' and Code=(Select top 1 (DIVISION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO      
  order By PAY_EFFECTIVE_DATE desc, careerID desc) ) as DIVISIONDesc,  
 (Select top 1 RTRIM(CLASSIFICATION_CODE) from EMP_PROS Where EMP_PROS.EMP_NO = EMPLOYEE.EMP_NO
 order By PAY_EFFECTIVE_DATE desc, careerID desc ) as CLASSIFICATION_CODE, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY = 'CLS' and Code = (Select top 1(CLASSIFICATION_CODE) from EMP_PROS Where EMP_PROS.EMP_NO = EMPLOYEE.EMP_NO
 order By PAY_EFFECTIVE_DATE desc, careerID desc) ) as CLASSIFICATIONDesc, 
 (Select top 1 RTRIM(TENURE_SERV) from EMPLOYMT Where EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO
 order By ID desc) as TEN_CODE, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY = 'TEN' and Code = (Select top 1(TENURE_SERV) from EMPLOYMT Where EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO
 order By ID desc) ) as TEN_CODEDesc, 
   (CASE WHEN(Select top 1 EXPIRY_DATE from EMPLOYMT Where EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO  order By ID desc) = '1900-01-01 00:00:00.000' THEN ''
  ELSE ISNULL(CONVERT(VARCHAR(10), (Select top 1 EXPIRY_DATE from EMPLOYMT Where EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO  order By ID desc), 103),'') END) as EXPIRY_DATE,
 (Select top 1 RTRIM(SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order by PAY_EFFECTIVE_DATE desc , careerID desc) as SECTION_CODE, 
 (Select top 1 [DESC] from CODE Where Code=REASON_TERMINATE_CODE and CATEGORY='TER') as TERMINATED_REASON, 
 (Select top 1 [DESC] from CODE Where Code=MARITAL_STATUS and CATEGORY='MAS') as MARITAL, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='SEC' and Code=(Select top 1 (SECTION) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO 
  order by PAY_EFFECTIVE_DATE desc, CareerID desc) ) as SECTIONDesc,  
 (Select top 1 RTRIM(COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc ) as COMPANY_CODE, 
 (Select top 1 RTRIM(CompanyName) from Companies where RTRIM(CompanyCode)= 
 (Select top 1 (COMPANYCODE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc )) as COMPANYNAME, 
 case when '" + query.WageQuery + @"' ='Y' then '**********' 
 
      when '" + query.WageQuery + @"' ='Q' then 

           (SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' " + query.WQuery + @"  then '**********'
      else Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("OLD_SALARY", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
           order by PAY_EFFECTIVE_DATE desc, careerID desc ))end) 

 else 

      Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("OLD_SALARY", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
      order by PAY_EFFECTIVE_DATE desc, careerID desc ))

 end as OLD_SALARY, 
 case when '" + query.WageQuery + @"' ='Y' then '**********' 

 when '" + query.WageQuery + @"' ='Q' then 

      (SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' " + query.WQuery + @"  then '**********'
 else Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("INCREMENT_AMT", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
      order by PAY_EFFECTIVE_DATE desc, careerID desc ))end) 

 else 

      Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("INCREMENT_AMT", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
      order by PAY_EFFECTIVE_DATE desc, careerID desc ))

 end as INCREMENT_AMT, 
 case when '" + query.WageQuery + @"' ='Y' then '**********' 

      when '" + query.WageQuery + @"' ='Q' then 

      (SELECT CASE WHEN EMPLOYEE.EMP_NO <> '' " + query.WQuery + @"  then '**********'
 else Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
             order by PAY_EFFECTIVE_DATE desc, careerID desc ))end) 

 else 

      Convert(varchar,(Select top 1  convert(money,(" + Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + @" )) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
      order by PAY_EFFECTIVE_DATE desc, careerID desc ))

 end as NEW_SALARY, 
 Convert(varchar,(CASE WHEN (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') / 12) END)) + ' Years '  
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE, '" + LoginSession.Period + @"01') % 12)+1 END)) + ' month ' as Serv_Years, 
 Convert(varchar,(CASE WHEN (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') % 12)=11 THEN (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') / 12)+1 ELSE (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') / 12) END)) + ' Years '  
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') % 12)=11 THEN '' ELSE (DATEDIFF(M, ORI_HIRED_DATE, '" + LoginSession.Period + @"01') % 12)+1 END)) + ' month ' as Ori_Serv_Years, 
 Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN (DATEDIFF(M, DOB, GETDATE()) / 12)+1 ELSE (DATEDIFF(M, DOB, '" + LoginSession.Period + @"01') / 12) END)) + ' Years '  
 + Convert(varchar,(CASE WHEN (DATEDIFF(M, DOB, GETDATE()) % 12)=11 THEN '' ELSE (DATEDIFF(M, DOB, GETDATE()) % 12)+1 END)) + ' month ' as EMP_AGE, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='RAC' and Code=RACE_CODE) as RACENAME, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='BRH' and Code=BRANCH_CODE) as BRANCHNAME, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='REL' and Code=RELIGION_CODE) as RELIGIONName, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='EDU' and Code=EDUCATION_CODE) as EDUCATIONNAME, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='NAT' and Code=NATIONAL_CODE) as NATIONALName, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='LOC' and Code=LOCATION_CODE) as LocationName, 
 (SELECT TOP 1 [DESC] from CODE where CATEGORY='CLS' and Code=CLASSIFICATION_CODE) as CLASSIFICATIONNAME, 
 (case when (SEX='F') then 'FEMALE' when (SEX='M') then 'MALE' else 'UNDEFINED' end) + '  /  ' + (SEX_TITLE) as SEXNAME, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='LSC' and Code=RTRIM(EMPLOYEE.LEAVE_SCHEME)) as LeaveSchemeName, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='BEN' and Code=RTRIM(EMPLOYEE.BENEFIT_SCHEME)) as BenefitSchemeName  " + _cbPrint + @"    ";

                // These extra columns are added only for the "LORREVEX" customised company. Each code
                // column is paired with a CODE description for categories F01–F05. They come after
                // the _cbPrint flags, so the flag columns are not the last ones in this case.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    // These columns are added only when the customised-company setting matches the
                    // literal above. The employment type comes from the latest EMP_PROS row, with
                    // its ETT description. The EMPMISC subqueries have no ORDER BY, so if an
                    // employee has several EMPMISC rows, which row supplies CODE1 to CODE5 is not
                    // fixed.
                    sSql += @"
 , (Select top 1 RTRIM(EMPLOYMENT_TYPE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO  
  order By PAY_EFFECTIVE_DATE desc, careerID desc ) as EMPLOYMENT_TYPE, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='ETT' and Code=(Select top 1 (EMPLOYMENT_TYPE) from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO      
  order By PAY_EFFECTIVE_DATE desc, careerID desc) ) as EMPLOYMENT_TYPE_DESC,  
 (Select top 1 RTRIM(CODE1) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) as SOURCE_OF_HIRE, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='F01' and Code=(Select top 1 (CODE1) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) ) as SOURCE_OF_HIRE_DESC,  
 (Select top 1 RTRIM(CODE2) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) as REPRESENTATIVE, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='F02' and Code=(Select top 1 (CODE2) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) ) as REPRESENTATIVE_DESC,  
 (Select top 1 RTRIM(CODE3) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) as CODE3, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='F03' and Code=(Select top 1 (CODE3) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) ) as CODE3_DESC,  
 (Select top 1 RTRIM(CODE4) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) as CODE4, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='F04' and Code=(Select top 1 (CODE4) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) ) as CODE4_DESC,  
 (Select top 1 RTRIM(CODE5) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) as CODE5, 
 (SELECT TOP 1 RTRIM([DESC]) from CODE where CATEGORY='F05' and Code=(Select top 1 (CODE5) from EMPMISC Where EMPMISC.EMP_NO=EMPLOYEE.EMP_NO ) ) as CODE5_DESC  ";
                }
            }

            // sKeyFldTbl2 holds optional grouping columns that go after the select list, and
            // sOrder holds the ORDER BY clause that ends the statement.
            String sKeyFldTbl2 = "";
            String sOrder = "";

            // For DEP, CST and COM grouping this adds two columns. KeyFldTbl2 is the employee
            // number followed by the latest EMP_PROS code for that grouping, and GroupCodeChild is
            // that code alone. Employee E01 in department HR gives E01HR and HR, and E01 with no
            // department gives E01 and an empty string. This test matches the code exactly as
            // given, while the sort choice below upper-cases it first.
            if (category.Code == "DEP")
            {
                sKeyFldTbl2 = ", EMPLOYEE.EMP_NO + isnull((Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO   order by Pay_Effective_Date Desc, CareerID desc),space(0)) KeyFldTbl2, isnull((Select top 1 DEPARTMENT from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO   order by Pay_Effective_Date Desc, CareerID desc),space(0)) GroupCodeChild ";
            }
            else if (category.Code == "CST")
            {
                sKeyFldTbl2 = " ,EMPLOYEE.EMP_NO + isnull((Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO   order by Pay_Effective_Date Desc, CareerID desc),space(0)) KeyFldTbl2, isnull((Select top 1 COST_CENTRE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO   order by Pay_Effective_Date Desc, CareerID desc),space(0)) GroupCodeChild ";
            }
            else if (category.Code == "COM")
            {
                sKeyFldTbl2 = ", EMPLOYEE.EMP_NO + isnull((Select top 1 COMPANYCODE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO   order by Pay_Effective_Date Desc, CareerID desc),space(0)) KeyFldTbl2, isnull((Select top 1 COMPANYCODE from EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO   order by Pay_Effective_Date Desc, CareerID desc),space(0)) GroupCodeChild ";
            }

            // NA means no grouping, so rows sort by employee number when group2 is EMP_NO in any
            // case, and by name otherwise. Any other category sorts by its group column first and
            // then by the same secondary key. For example, CST with group2 "emp_no" gives order by
            // COST_CENTRE_CODE,EMPLOYEE.Emp_no.
            if (category.Code.ToUpper() == "NA")
            {
                if (group2.ToUpper() == "EMP_NO")
                {
                    sOrder = " order by EMPLOYEE.Emp_no ";
                }
                else
                {
                    sOrder = " order by EMPLOYEE.Emp_Name ";
                }
            }
            else
            {
                if (group2.ToUpper() == "EMP_NO")
                {
                    sOrder = " order by " + GetFieldNamebyCode(category.Code.ToUpper()) + ",EMPLOYEE.Emp_no ";
                }
                else
                {
                    sOrder = " order by " + GetFieldNamebyCode(category.Code.ToUpper()) + ",EMPLOYEE.Emp_Name ";
                }
            }

            // The key columns have to join the select list before any FROM text is appended, so
            // this step comes after the customised columns and before the country-specific tail.
            sSql = sSql + (sKeyFldTbl2);


            // Malaysia appends four statutory columns before the FROM. The SOCSO class code is
            // spelled out, with 1, 2 and 3 mapped to their labels and anything else to an empty
            // string. Because of the INNER JOIN below, a Malaysia report leaves out any employee
            // who has no EMP_PAYITEM_MY row.
            if(EPayrollSession.Country == "MALAYSIA")
            {
                sSql += @", CASE EMP_PAYITEM_MY.SOCSO_CLASS WHEN '1' THEN 'FIRST CATEGORY' WHEN '2' THEN 'SPECIAL' WHEN '3' THEN 'NONE' ELSE '' END AS SOCSO_CLASS, EMP_PAYITEM_MY.SOCSO_AC_NO, EMP_PAYITEM_MY.EPF_CLASS,EPF_AC_NO FROM EMPLOYEE
";
            }
            else
            {
                sSql += @" FROM EMPLOYEE
";
            }

            if (EPayrollSession.Country == "MALAYSIA")
            {
                sSql += @"INNER JOIN EMP_PAYITEM_MY ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO
";
            }

            // The filters follow a base condition in a fixed order so that each fragment can
            // simply begin with AND: first the session XQuery, then the EMSGlobal UQuery, then the
            // employee-list and last-payment condition.
            sSql = sSql + "Where EMPLOYEE.emp_no is not null  " + query.XQuery + query.UQuery + Emp_No_Condition + " ";

            String sXQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery.ToUpper();

            // ORDER BY is added last because no clause can follow it in this statement.
            sSql = sSql + sOrder;

            // OpenTable loads the result into dbConn's DataSet as EMPLOYEETABLE. If it fails, the
            // method returns null with EmpWQuery already in that DataSet, and CreateReport then
            // runs the template without any data tables.
            Boolean ret = dbConn.OpenTable(sSql, "EMPLOYEETABLE");

            if (!ret)
            {
                return null;
            }

            // This is called with the same SQL and table name as OpenTable. Every later step reads
            // EMPLOYEETABLE through dbConn.dbDataSet.
            flexAdapter.FillDataSetForReport(ref dbConn, sSql, "EMPLOYEETABLE");

            // Two one-row tables for the template header. CompanyTable holds the name the company
            // service returns for the session's company code, and UserID holds the employee number
            // taken from the access token.
            DataTable tbl = new DataTable("CompanyTable");

            tbl.Columns.Add("CompanyName");

            DataTable tbl2 = new DataTable("UserID");

            tbl2.Columns.Add("UserID");

            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();

            Company company = new Company();

            AccessToken token = GetAccessToken();

            // Trailing spaces are trimmed from the session company code before the service lookup.
            company.Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

            tbl.Rows.Add(companyBAL.LoadNamebyCode(company, token));

            tbl2.Rows.Add(token.User.UserID);

            // DataTableCollection.Add throws on a duplicate table name. This is why dbConn must
            // arrive without CompanyTable or UserID tables, for example from an earlier LoadData
            // on the same DataSet.
            dbConn.dbDataSet.Tables.Add(tbl);

            dbConn.dbDataSet.Tables.Add(tbl2);

            flexAdapter = null;

            // IsHideWage is a string column added after loading. It is null on every row until the
            // loop below sets "Y".
            dbConn.dbDataSet.Tables["EMPLOYEETABLE"].Columns.Add("IsHideWage");

            //query employee with query
            foreach (DataRow dr in dbConn.dbDataSet.Tables["EmpWQuery"].Rows)
            {
                // Each employee number that matched the session's original WQuery is looked up in
                // EMPLOYEETABLE, and its first matching row gets IsHideWage = "Y". Numbers not in
                // the report, such as employees outside the requested list, are skipped.
                DataRow[] foundRows;
                foundRows = dbConn.dbDataSet.Tables["EMPLOYEETABLE"].Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                if (foundRows.Length == 0)
                {
                    continue;
                }

                foundRows[0]["IsHideWage"] = "Y";
            }

            // With cbMaskNRIC set, NEW_IC and INCOME_TAX_AC_NO keep only their last four
            // characters and FUND_AC_NO its last five, with everything before replaced by '*'. For
            // example, a nine-character IC ABCDEFGHI becomes *****FGHI. A trimmed value of four
            // characters or fewer (five for the fund number) is written back as an empty string
            // rather than kept.
            if (cbMaskNRIC)
            {
                string NewIC = string.Empty;
                string IncomeTaxAcNo = string.Empty;
                string FundAcNo = string.Empty;

                string mskNewIC = string.Empty;
                string mskIncomeTaxAcNo = string.Empty;
                string mskFundAcNo = string.Empty;


                foreach (DataRow row in dbConn.dbDataSet.Tables["EMPLOYEETABLE"].Rows)
                {

                    // Values are trimmed before measuring, so trailing spaces do not count toward
                    // the masked length. A database null reads as an empty string and ends up
                    // empty.
                    NewIC = row["NEW_IC"].ToString().Trim();
                    IncomeTaxAcNo = row["INCOME_TAX_AC_NO"].ToString().Trim();
                    FundAcNo = row["FUND_AC_NO"].ToString().Trim();

                    // The masked values are reset on each row, so a short value never inherits the
                    // previous row's masked text.
                    mskNewIC = string.Empty;
                    mskIncomeTaxAcNo = string.Empty;
                    mskFundAcNo = string.Empty;

                    if (NewIC.Length > 4) mskNewIC = new string('*', NewIC.Length - 4) + NewIC.Substring(NewIC.Length - 4);
                    if (IncomeTaxAcNo.Length > 4) mskIncomeTaxAcNo = new string('*', IncomeTaxAcNo.Length - 4) + IncomeTaxAcNo.Substring(IncomeTaxAcNo.Length - 4);
                    if (FundAcNo.Length > 5) mskFundAcNo = new string('*', FundAcNo.Length - 5) + FundAcNo.Substring(FundAcNo.Length - 5);


                    row.SetField<string>("NEW_IC", mskNewIC);
                    row.SetField<string>("INCOME_TAX_AC_NO", mskIncomeTaxAcNo);
                    row.SetField<string>("FUND_AC_NO", mskFundAcNo);

                }

            }

            // This is the same DataSet object that the caller's DbConnect holds, so the template
            // receives every table added to it, EmpWQuery included.
            return dbConn.dbDataSet;

        }

        /// <summary>
        /// Returns the filled XlsFile, or null when fileName is null or empty or when an exception
        /// is caught. sErrorMsg gets the exception message, except in the out-of-memory case, where
        /// it is left unchanged. If LoadData returns null, the template still runs, just without
        /// data tables or the UserID value.
        /// </summary>
        public ExcelFile CreateReport(ref DbConnect dbConn, string fileName, List<Employee> employees, Category category, 
            string group2, bool cbPrintGenSetting, bool cbProgressionData, bool cbWorkDays, bool cbJobID, bool cbConfirm, 
            bool cbContact, bool cbSpouse, bool cbMainBank, bool cbFreeField, bool cbMaskNRIC, 
            Period period, ref string sErrorMsg)
        {
            try
            {
                // The true argument lets this FlexCel workbook overwrite existing files when it is
                // later saved. The workbook is returned to the caller, who decides what to do with
                // it.
                XlsFile xls = new XlsFile(true);

                if (!string.IsNullOrEmpty(fileName))
                {
                    xls.Open(fileName);

                    // The report object is disposed when the using block exits, including on the
                    // return inside it. The workbook it filled survives, because it is created
                    // outside the block.
                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        DataSet dsLoad = new DataSet();

                        //LOAD DATA
                        dsLoad = LoadData(ref dbConn, employees, category, group2,
                            cbPrintGenSetting, cbProgressionData, cbWorkDays, cbJobID, cbConfirm,
                            cbContact, cbSpouse, cbMainBank, cbFreeField, cbMaskNRIC, period);

                        if (dsLoad != null)
                        {
                            // The UserID report value comes from EPayrollSession.sUserId. This is
                            // separate from the UserID table, which holds the token's employee
                            // number.
                            fr.SetValue("UserID", EPayrollSession.sUserId);
                            fr.AddTable(dsLoad);
                        }

                        // Run fills the template tags in the opened workbook itself, so the same
                        // xls instance is what gets returned.
                        fr.Run(xls);

                        return xls;

                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ec)
            {
                // Only exceptions whose message mentions OutOfMemoryException get special
                // handling: a forced garbage collection, then null with sErrorMsg untouched. A
                // caller that sees null with an empty message cannot tell this case apart from an
                // empty fileName.
                if (ec.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    return null;
                }

                string msg = ec.Message;

                // For every other exception the message is handed back through sErrorMsg, and null
                // is returned in place of a workbook.
                sErrorMsg = msg;

                return null;

            }
        }
    }
}
