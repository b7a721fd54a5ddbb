/*
 * Reads and updates an employee's termination data and builds the row sets for a monthly manpower
 * report. Every method composes SQL text and swaps each '@' for dbconn.ParamSyntax. It then fills
 * the class-level param dictionary with keys built from that same prefix, runs the command on
 * dbconn.dbTrans, and turns a non-blank dbconn.ErrMsg into an exception. param is reassigned at
 * the start of each call and set to null in finally, so it carries nothing between calls. Four of
 * the reads roll back dbconn's transaction before rethrowing. The three updates and the other two
 * reads rethrow without touching it.
 */
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Returns at most one row for obj.No. The joins repeat the employee once per EMP_PROS row
        /// whose COMPANYCODE exists in Companies, and TOP 1 with ORDER BY CAREERID DESC keeps the
        /// row with the highest career id. No EMP_PROS row, or no matching company, gives an empty
        /// table.
        /// </summary>
        public DataTable LoadEmployeeInformationForExistRecord(Employee obj, DbConnect dbconn)
        {
            DataTable rData = new DataTable();

            StringBuilder select_query = new StringBuilder();
            // The fixed column list ends in a comma, because the optional EMP_TYPE column and then
            // the description subqueries are appended directly after it.
            select_query.Append("SELECT TOP 1 E.EMP_NO,E.RETIRE_AGE,EP.CAREERID,E.LAST_PAYMENT_DATE,e.TERMINATION_DATE,e.[AGE ],e.RETIRE_AGE_DATE,");
            // obj.Esetup0 must be non-null, because its Customize_Company is read here. EMP_TYPE
            // is only selected for one specific customization value, so callers can't rely on that
            // column existing.
            select_query.Append(obj.Esetup0.Customize_Company == "LORREVEX" ? "E.EMP_TYPE," : "");
            // Each description is a scalar subquery on CODE filtered by category. DISTINCT lets
            // duplicate rows with the same text collapse to one value. Two different descriptions
            // for one code and category would make SQL Server reject the subquery. The salary
            // scale comparison uses the expression that Query.Decrypt_Audit builds from the column
            // name and dbconn.IsEncrypt.
            select_query.Append(@"
  (SELECT DISTINCT  [DESC] FROM CODE C WHERE C.CODE = E.CATEGORY_CODE AND C.CATEGORY='CAT') AS CATEGORY,
  (SELECT DISTINCT  [DESC] FROM CODE C WHERE C.CODE = E.DEPARTMENT_CODE AND C.CATEGORY='DEP') AS DEPARTMENT,
  (SELECT DISTINCT  [DESC] FROM CODE C WHERE C.CODE = E.OCCUPATION_CODE AND C.CATEGORY='OCU') AS OCUPATION,
  (SELECT DISTINCT  [DESC] FROM CODE C WHERE C.CODE = E.SECTION_CODE AND C.CATEGORY='SEC') AS SECTION,
  (SELECT DISTINCT  [DESC] FROM CODE C WHERE C.CODE = " + Query.Decrypt_Audit("EP.SALARY_SCALE", dbconn.IsEncrypt) + @" AND C.CATEGORY='SAL') AS SALARY_SCALE,
  HIRED_DATE,NOTICE_PRD,NOTICE_BY,DOB,CONFIRM_ON_DATE,TERMINATION_STATUS,E.NATIONAL_CODE 
  FROM EMPLOYEE E INNER JOIN EMP_PROS EP ON EP.EMP_NO=E.EMP_NO INNER JOIN Companies C ON EP.COMPANYCODE = C.COMPANYCODE
  WHERE E.EMP_NO= @EMP_NO ORDER BY EP.CAREERID DESC");

            string cmdText = select_query.ToString();
            // This replaces every '@' in the text, not just parameter markers. For example, with
            // ParamSyntax ":" the marker @EMP_NO becomes :EMP_NO, which matches the dictionary key
            // built on the next statement.
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", obj.No }
            };

            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, ref rData, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    // A failure reported through ErrMsg is raised here, so it reaches the same
                    // catch block as a thrown provider error and triggers the rollback.
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // The rollback runs on dbconn before the exception leaves, so the caller receives
                // the error with the shared transaction already undone.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                // Clearing param in finally runs on success and on failure alike.
                param = null;
            }

            return rData;
        }
        /// <summary>
        /// Writes the termination fields of one EMPLOYEE row, matched by obj.No. Notice period and
        /// notice-by, reason, age and three dates are always written.
        /// </summary>
        public void UpdateTerminateEmployee(Employee obj, DbConnect dbconn)
        {

            StringBuilder insert_query = new StringBuilder();
            // The TERMINATION_STATUS assignment is spliced in only when obj.Termination_status is
            // non-blank after trimming. Otherwise the column keeps its stored value.
            // Termination_status must not be null, because Trim is called on it directly.
            insert_query.Append(@"UPDATE EMPLOYEE
 SET    [REASON_TERMINATE_CODE] = @REASON_TERMINATE_CODE, 
 [NOTICE_PRD] = @NOTICE_PRD, 
 [NOTICE_BY] = @NOTICE_BY, 
 [TERMINATION_DATE] = @TERMINATION_DATE, 
 [RETIRE_AGE_DATE] = @RETIRE_AGE_DATE, 
 [LAST_PAYMENT_DATE] = @LAST_PAYMENT_DATE, 
 [AGE] = @AGE " +
                 (obj.Termination_status.Trim() != string.Empty ? @"
 ,[TERMINATION_STATUS] = @TERMINATION_STATUS " : "") + @"
 WHERE  [EMP_NO] = @EMP_NO ");

            string cmdText = insert_query.ToString();
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            // TERMINATION_STATUS is added to the dictionary whether or not the SET clause above
            // includes it.
            param = new Dictionary<string, object>
            {
                    { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason },
                    { dbconn.ParamSyntax + "NOTICE_PRD", obj.Notice_period },
                    { dbconn.ParamSyntax + "NOTICE_BY", obj.Notice_by },
                    { dbconn.ParamSyntax + "AGE", obj.Myage },
                    { dbconn.ParamSyntax + "TERMINATION_STATUS", obj.Termination_status },
                    { dbconn.ParamSyntax + "EMP_NO", obj.No }
            };
            // default(DateTime), 0001-01-01, stands for "no date" and is sent as DBNull, so the
            // column becomes NULL rather than holding that minimum date. The same rule is applied
            // to the last payment date and the retire-age date.
            if (obj.TerminationDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }
            if (obj.LastPaymentDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LastPaymentDate);
            }
            if (obj.Retired_age_date == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", obj.Retired_age_date);
            }

            try
            {
                // Runs inside dbconn.dbTrans. Committing or rolling back is left to the caller,
                // since this catch only rethrows.
                dbconn.ExecuteNonQuery(cmdText, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Updates the reason, status, termination date, last payment date and age of one EMPLOYEE
        /// row. Unlike UpdateTerminateEmployee, it always writes TERMINATION_STATUS, even a blank
        /// value, and leaves the notice fields and RETIRE_AGE_DATE untouched.
        /// </summary>
        public void UpdateTerminationFromWithdrawn(Employee obj, DbConnect dbconn)
        {
            StringBuilder insert_query = new StringBuilder();

            insert_query.Append(@"UPDATE EMPLOYEE
 SET    [REASON_TERMINATE_CODE] = @REASON_TERMINATE_CODE, 
 [TERMINATION_STATUS] = @TERMINATION_STATUS, 
 [TERMINATION_DATE] =@TERMINATION_DATE, 
 [LAST_PAYMENT_DATE] = @LAST_PAYMENT_DATE, 
 [AGE] = @AGE 
 WHERE  [EMP_NO] = @EMP_NO ");

            string cmdText = insert_query.ToString();
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                    { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason },
                    { dbconn.ParamSyntax + "TERMINATION_STATUS", obj.Termination_status },
                    { dbconn.ParamSyntax + "AGE", obj.Myage },
                    { dbconn.ParamSyntax + "EMP_NO", obj.No }
            };
            // A default DateTime becomes NULL in the column. Any other value is stored as given.
            if (obj.TerminationDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }
            if (obj.LastPaymentDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LastPaymentDate);
            }
            try
            {
                dbconn.ExecuteNonQuery(cmdText, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Writes reason, status, notice period, notice-by and the two dates for one employee,
        /// taking whatever values obj holds. AGE and RETIRE_AGE_DATE are not part of this
        /// statement.
        /// </summary>
        public void UpdateFromDeleteTermination(Employee obj, DbConnect dbconn)
        {
            StringBuilder insert_query = new StringBuilder();

            insert_query.Append(@"UPDATE EMPLOYEE
 SET    [LAST_PAYMENT_DATE] = @LAST_PAYMENT_DATE, 
 [TERMINATION_DATE] = @TERMINATION_DATE, 
 [REASON_TERMINATE_CODE] =@REASON_TERMINATE_CODE, 
 [TERMINATION_STATUS] = @TERMINATION_STATUS, 
 [NOTICE_PRD] = @NOTICE_PRD, 
 [NOTICE_BY] = @NOTICE_BY 
 WHERE  [EMP_NO] = @EMP_NO ");

            string cmdText = insert_query.ToString();
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                    { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.TerminationReason },
                    { dbconn.ParamSyntax + "TERMINATION_STATUS", obj.Termination_status },
                    { dbconn.ParamSyntax + "EMP_NO", obj.No },
                    { dbconn.ParamSyntax + "NOTICE_PRD", obj.Notice_period },
                    { dbconn.ParamSyntax + "NOTICE_BY", obj.Notice_by }
            };
            // An unset termination or last payment date clears the column to NULL. This is how a
            // default DateTime on obj empties the stored date.
            if (obj.TerminationDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TerminationDate);
            }
            if (obj.LastPaymentDate == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LastPaymentDate);
            }
            try
            {
                dbconn.ExecuteNonQuery(cmdText, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        /// <summary>
        /// Returns the payroll settings row for obj.No. Its column set depends on obj.COUNTRY_NAME
        /// and obj.Customize_Company, so callers must check for a column before reading the
        /// country-specific ones.
        /// </summary>
        public DataTable LoadEPayRollDataByEmpNo(Employee obj, DbConnect dbconn)
        {
            string query = "";
            DataTable dtEmploexsytcd = new DataTable();

            // The base column list ends in a comma so that the optional fragments and the final
            // subquery block can follow it without extra separators.
            query = @"SELECT PAY_GROUP, DAYRATE_FMLR_CODE,NPLRATE_FMLR_CODE,PAY_TYPE,MID_MTH_PERCENT,MID_MTH_AMT,BONUS_FACTOR,
 HRS_WORK_PERYEAR,DAY_WORK_PERWEEK,BATCH_GROUP,MESSAGE1,MESSAGE2,REMARK1,REMARK2,FUND_INITIAL,IS_CP22A_OLD,
 IS_CHG_FUND,IS_SEMI_MTH,WORKER_TYPE,CLASSIFICATION_CODE,";
            // MESSAGE3 to MESSAGE5 are added only when the country is INDONESIA and the
            // customization value matches. Either condition alone adds nothing.
            if (obj.COUNTRY_NAME == "INDONESIA" && obj.Customize_Company == "PPS")
            {
                query += "MESSAGE3,MESSAGE4,MESSAGE5,";
            }
            if (obj.COUNTRY_NAME == "MALAYSIA")
            {
                // For MALAYSIA, three mid-month deduction flags come from EMP_PAYITEM_MY through
                // scalar subqueries. These yield NULL when the employee has no row there. IS_HRD
                // and PCB_STATUS are added with them.
                query += " (SELECT IS_MID_DEDUCT_EPF FROM dbo.EMP_PAYITEM_MY WHERE EMP_NO = dbo.EMPLOYEE.EMP_NO) AS IS_MID_DEDUCT_EPF," +
                         "   (SELECT IS_MID_DEDUCT_EIS FROM dbo.EMP_PAYITEM_MY WHERE EMP_NO = dbo.EMPLOYEE.EMP_NO) AS IS_MID_DEDUCT_EIS," +
                         "   (SELECT IS_MID_DEDUCT_SOCSO FROM dbo.EMP_PAYITEM_MY WHERE EMP_NO = dbo.EMPLOYEE.EMP_NO) AS IS_MID_DEDUCT_SOCSO, IS_HRD,PCB_STATUS,";
            }
            // FESTIVAL_ADVANCE and TENURE_SERV come from the EMPLOYMT row with the highest ID,
            // which is the latest one. AWS_IND takes TOP 1 from EMPMISC with no ordering, so with
            // several rows any one of them may be returned.
            query += @"
 (SELECT TOP 1 FESTIVAL_ADVANCE FROM EMPLOYMT WHERE EMP_NO = EMPLOYEE.EMP_NO ORDER BY ID DESC)FESTIVAL_ADVANCE, 
 (SELECT TOP 1 TENURE_SERV FROM EMPLOYMT WHERE EMP_NO = EMPLOYEE.EMP_NO ORDER BY ID DESC)TENURE_SERV, 
 (SELECT TOP 1 AWS_IND FROM EMPMISC WHERE EMP_NO = EMPLOYEE.EMP_NO)AWS_IND,
 IS_CP22A_OLD, FUND_INITIAL FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";

            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                    { dbconn.ParamSyntax + "EMP_NO", obj.No }
            };

            DataTable tmpTable = new DataTable();
            try
            {
                // This overload takes the table without ref and fills the instance created above,
                // which is then returned.
                dbconn.FillTable(query, dbconn.dbTrans, dtEmploexsytcd, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtEmploexsytcd;
        }
        /// <summary>
        /// Returns the statutory and pass details for obj.No. The comma join with EMPMISC means an
        /// employee without an EMPMISC row yields no row at all.
        /// </summary>
        public DataTable LoadPayRollStatutoryByEmpNo(Employee obj, DbConnect dbconn)
        {
            DataTable rData = new DataTable();

            StringBuilder select_query = new StringBuilder();
            // RACE, NAT and REL descriptions use TOP 1, so duplicate CODE entries pick one row
            // instead of failing. The two FW_LEVY descriptions are looked up for the class stored
            // on the employee in the year of obj.Period.
            select_query.Append(@" SELECT E.NEW_IC,E.COMPANY_CODE,E.E_PASS, E.FUND_LEVY,E.EMP_PASS_AC_NO, E.WP_TYPE, E.EP_TYPE, E.EMP_PASS_ISSUE_DATE,E.FWL1TOFWL2,E.FWLCHGDATE,
 E.NTL_DATE, E.WORKPERMIT_DURATION, E.EMP_PASS_EXPIRY, E.EMP_PASS_CANCEL,
 E.RENEWAL, E.RFUND_CODE1, E.RFUND_CODE2, E.PR_APPROVE_DATE,
 (SELECT TOP 1 [DESC] FROM CODE C WHERE C.CODE = E.RACE_CODE AND C.CATEGORY='RAC') AS RACE_CODE,
 (SELECT TOP 1 [DESC] FROM CODE C WHERE C.CODE = E.NATIONAL_CODE AND C.CATEGORY='NAT') AS NATIONALCODE,
 (SELECT TOP 1 [DESC] FROM CODE C WHERE C.CODE = E.RELIGION_CODE AND C.CATEGORY='REL') AS RELIGION_CODE,
 E.FWL_TO_PR_DATE, E.NATIONAL_CODE, E.FWL_TO_EP_DATE, E.INCOME_TAX_AC_NO,E.FUND_AC_NO,
 E.IS_CP22A_OLD, E.FUND_INITIAL,EC.IR21,EC.INCLUDE8A,EC.INCLUDE8B,E.EMPLOYER_CPF_REF,E.PASSPORT_NO,E.DEPENDENT_CHILD, 
 (SELECT TOP 1 [DESCRIPTION] FROM FW_LEVY WHERE CLASS=E.FUND_LEVY AND [YEAR]=@YEAR) LEVYDESC, 
 (SELECT TOP 1 [DESCRIPTION] FROM FW_LEVY WHERE CLASS=E.FWL1TOFWL2 AND [YEAR]=@YEAR) FWL1TOFWL2_DESC 
 FROM EMPLOYEE AS E,EMPMISC AS EC 
 WHERE E.EMP_NO = EC.EMP_NO AND E.EMP_NO = @EMP_NO");

            string cmdText = select_query.ToString();
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            // @YEAR appears twice in the text but needs only one dictionary entry, because both
            // occurrences become the same parameter name after the Replace.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", obj.No },
                { dbconn.ParamSyntax + "YEAR", obj.Period.Year }
            };

            DataTable tmpTable = new DataTable();
            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, rData, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return rData;
        }
        /// <summary>
        /// Lists employees hired within the month given by period, numbered by EMP_NO. Up to three
        /// children are attached per row. The filter text carried by query is appended after the
        /// date condition.
        /// </summary>
        public DataTable LoadManPowerbyQueryandPeriod(Query query, Period period, DbConnect dbconn)
        {
            DataTable rData = new DataTable();

            StringBuilder select_query = new StringBuilder();
            // NEW_IC falls back to PASSPORT_NO when it is NULL, empty or 'NONE'. The empty literal
            // columns keep the result shape fixed for consumers that expect them.
            select_query.Append(@"select row_number() over(order by emp_no) as rownum,EMP_NO,income_tax_ac_no as kpj,EMP_NAME,MAIDEN_NAME,employee.SEX,DOBCTRY,DOB,MARITAL_STATUS,
 case when (NEW_IC is null OR NEW_IC='' OR NEW_IC='NONE') then PASSPORT_NO else NEW_IC end NEW_IC ,SURNAME,RTRIM(ADDR1) + ' ' + RTRIM(ADDR2) + ' ' + RTRIM(ADDR3) as addr,TEL_NO,
 SPOUSE_NAME,'' as spouse_sex,c1.*,c2.*,c3.*,'' as clinic,'' as dental,'' as birth_clinic, EMPLOYEE.LOCATION_CODE 
 FROM EMPLOYEE  outer apply
 (select Child_Name1,Child_Sex1,Child_Birth1 from( select ROW_NUMBER() over(order by birth_date desc) rownum, NAME as Child_Name1,SEX as Child_Sex1,BIRTH_DATE as Child_Birth1 from Family where (RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER') and employee.EMP_NO=EMP_CODE)as e where rownum=1)as c1 outer apply
 (select Child_Name2,Child_Sex2,Child_Birth2 from( select ROW_NUMBER() over(order by birth_date desc) rownum, NAME as Child_Name2,SEX as Child_Sex2,BIRTH_DATE as Child_Birth2 from Family where (RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER') and employee.EMP_NO=EMP_CODE)as e where rownum=2)as c2 outer apply
 (select Child_Name3,Child_Sex3,Child_Birth3 from( select ROW_NUMBER() over(order by birth_date desc) rownum, NAME as Child_Name3,SEX as Child_Sex3,BIRTH_DATE as Child_Birth3 from Family where (RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER') and employee.EMP_NO=EMP_CODE)as e where rownum=3)as c3
 WHERE (HIRED_DATE >= convert(date,@CurrDate) and HIRED_DATE <= DATEADD(d, -1, DATEADD(m, DATEDIFF(m, 0, convert(date,@CurrDate)) + 1, 0)) )");

            // UQuery and XQuery are raw SQL appended after the WHERE condition. They must be empty
            // or begin with a connective such as AND. Any '@' inside them is also converted by the
            // Replace below.
            select_query.Append("\r\n " + query.UQuery);
            select_query.Append("\r\n " + query.XQuery);

            switch (query.WageQuery)
            {
                case "Y":
                    // "Y" adds a condition that only an empty EMP_NO satisfies, so only such rows
                    // can come back.
                    select_query.Append("\r\n and EMPLOYEE.EMP_NO='' ");
                    break;
                case "Q":
                    // "Q" excludes every employee that the WQuery fragment selects. WQuery is
                    // appended after EMP_NO<>'' and so must also start with a connective.
                    select_query.Append("\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")");
                    break;
                default:
                    break;
            }

            string cmdText = select_query.ToString();
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "CurrDate", period.Value + "01" }
            };

            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, ref rData, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            return rData;
        }
        /// <summary>
        /// Returns one employee's personal, bank, spouse and child details, provided the employee
        /// is still payable in the given period. The same appended filters as in the manpower
        /// listing apply.
        /// </summary>
        public DataTable LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(Employee employee, Query query, Period period, DbConnect dbconn)
        {
            DataTable rData = new DataTable();

            StringBuilder select_query = new StringBuilder();
            // The department description comes from a left join on CODE, so an unknown department
            // code gives NULL instead of dropping the employee.
            select_query.Append(@"select EMP_NO,FUND_AC_NO,
 dep.[DESC] as Department_desc,
 DEPARTMENT_CODE,
 Emp_Name,
 FIRSTNAME,
 MIDDLENAME,
 SURNAME,
 SEX_TITLE,
 DOBCTRY,
 EDUCATION_CODE,
 DOB,
 SEX,
 MARITAL_STATUS,
 BLOOD_TYPE,
 [CITIZEN_CODE] AS Citizenship,
 New_Ic,
 NEW_IC_EXPIRED_DATE 'NEW_IC_EXPIRE_DATE',
 PASSPORT_NO,
 PASSPORT_EXPIRE_DATE,
 INCOME_TAX_AC_NO,
 MAIDEN_NAME AS Mother_Name,
 RTRIM(ADDR1) + ' ' + RTRIM(ADDR2) + ' ' + RTRIM(ADDR3) as addr,
 (SELECT RTRIM(City)+','+ RTRIM(Country) FROM Addresses WHERE EMP_NO=EMPLOYEE.EMP_NO AND AddressType='6') as city,
 POSTAL_CODE,
 TEL_NO_HOME,
 TEL_NO,
 TEL_EXT,
 MOBILE_PHONE,
 EMAIL_AC_NO,
 bank.*,
 BANK_BRANCH_CODE,
 spouse.*,
 c1.*,
 c2.*,
 c3.*,
 '' as clinic,
 '' as dental,
 '' as birth_clinic
  from EMPLOYEE
  left join CODE as Dep on dep.CODE=EMPLOYEE.DEPARTMENT_CODE and dep.CATEGORY='DEP'
  left join CODE as CTY on CTY.CODE=EMPLOYEE.CITIZEN_CODE and CTY.CATEGORY='CTY'
  outer apply
  (select BankName,BANK_AC_NO from( select ROW_NUMBER() over(order by emp_no desc) rownum,BANKMASTER.BankName,BANK_AC_NO from EMP_BNK left join BANKMASTER on EMP_BNK.BANK_ID=BANKMASTER.BANK_ID and EMP_BNK.BANK_BRANCH=BANKMASTER.BANK_BRANCH where EMPLOYEE.EMP_NO=EMP_BNK.EMP_NO and EMP_BNK.BANK_ID  NOT IN ('CASH', 'CHEQ') )as e where rownum=1)as bank outer apply
  (select SPOUSE_NAME,Spouse_Sex,Spouse_Birth,Spouse_Blood,Spouse_Marital from( select ROW_NUMBER() over(order by birth_date desc) rownum, NAME as Spouse_Name,SEX as Spouse_Sex,BIRTH_DATE as Spouse_Birth,BLOOD_TYPE as Spouse_Blood,MARITAL_STATUS as Spouse_Marital from Family where (RELATIONSHIP='SPOUSE') and employee.EMP_NO=EMP_CODE)as e where rownum=1)as spouse outer apply
  (select Child_Name1,Child_Sex1,Child_Birth1,Child_Blood1,Child_Marital1 from( select ROW_NUMBER() over(order by birth_date desc) rownum, NAME as Child_Name1,SEX as Child_Sex1,BIRTH_DATE as Child_Birth1,BLOOD_TYPE as Child_Blood1,MARITAL_STATUS as Child_Marital1 from Family where (RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER') and employee.EMP_NO=EMP_CODE)as e where rownum=1)as c1 outer apply
  (select Child_Name2,Child_Sex2,Child_Birth2,Child_Blood2,Child_Marital2 from( select ROW_NUMBER() over(order by birth_date desc) rownum, NAME as Child_Name2,SEX as Child_Sex2,BIRTH_DATE as Child_Birth2,BLOOD_TYPE as Child_Blood2,MARITAL_STATUS as Child_Marital2 from Family where (RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER') and employee.EMP_NO=EMP_CODE)as e where rownum=2)as c2 outer apply
  (select Child_Name3,Child_Sex3,Child_Birth3,Child_Blood3,Child_Marital3 from( select ROW_NUMBER() over(order by birth_date desc) rownum, NAME as Child_Name3,SEX as Child_Sex3,BIRTH_DATE as Child_Birth3,BLOOD_TYPE as Child_Blood3,MARITAL_STATUS as Child_Marital3 from Family where (RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER') and employee.EMP_NO=EMP_CODE)as e where rownum=3)as c3
 where 
  (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select top 1 START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=EMPLOYEE.PAY_GROUP)) and EMP_NO=@Emp_No");

            select_query.Append("\r\n " + query.UQuery);
            select_query.Append("\r\n " + query.XQuery);

            switch (query.WageQuery)
            {
                case "Y":
                    select_query.Append("\r\n and EMPLOYEE.EMP_NO='' ");
                    break;
                case "Q":
                    select_query.Append("\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")");
                    break;
                default:
                    break;
            }

            string cmdText = select_query.ToString();
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);

            // Only Period and Emp_No are bound here, so any other parameter name in the appended
            // fragments would be left unbound.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "Emp_No", employee.No }
            };

            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, ref rData, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            return rData;
        }
        /// <summary>
        /// Lists employees of one department whose TERMINATION_DATE falls in the period's year and
        /// month. Each row carries the previous month's GROSS_WAGE amount as AMT_EE and the
        /// termination reason code as REMARK.
        /// </summary>
        public DataTable LoadManPowerExitbyDepartmentandQueryandPeriod(Department department, Query query, Period period, DbConnect dbconn)
        {
            DataTable rData = new DataTable();

            StringBuilder select_query = new StringBuilder();
            // The AMT_EE expression is produced by Query.Decrypt from the column name and
            // dbconn.IsEncrypt. Its subquery matches the same employee, pay code and department in
            // P_HTRX for the month before the period.
            select_query.Append(@"select row_number() over(order by EMPLOYEE.emp_no) as rownum, EMPLOYEE.EMP_NO,'' as kpj,EMP_NAME,
(SELECT " + Query.Decrypt("P1.AMT_EE", dbconn.IsEncrypt) + @" AMT_EE FROM P_HTRX P1 WHERE P1.EMPCODE=P_HTRX.EMPCODE 
AND P1.PAYCODE=P_HTRX.PAYCODE and P1.DEPARTMENT=DEPARTMENT_CODE 
AND P1.PERIOD= CONVERT(char(6), DateAdd(month, -1, convert(date,@Curdate)), 112)) AMT_EE ,
EMPLOYEE.REASON_TERMINATE_CODE REMARK 
 from EMPLOYEE left join TERMINATION on TERMINATION.EMP_NO=EMPLOYEE.EMP_NO left join P_HTRX on P_HTRX.EMPCODE=EMPLOYEE.EMP_NO  and P_HTRX.PERIOD=@PERIOD
 where  DEPARTMENT_CODE=@Department and p_htrx.PAYCODE='GROSS_WAGE' 
 AND (EMPLOYEE.TERMINATION_DATE IS NOT NULL AND YEAR(EMPLOYEE.TERMINATION_DATE)=@Year
 AND MONTH(EMPLOYEE.TERMINATION_DATE)=@Month )");
            select_query.Append("\r\n " + query.UQuery);
            select_query.Append("\r\n " + query.XQuery);

            // The same WageQuery rules as the other listings apply: "Y" keeps only rows with an
            // empty EMP_NO, "Q" excludes the employees that WQuery selects, and any other value
            // adds nothing.
            if (query.WageQuery == "Y")
                select_query.Append("\r\n and EMPLOYEE.EMP_NO='' ");
            else if (query.WageQuery == "Q")
                select_query.Append("\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ")");

            string cmdText = select_query.ToString();
            cmdText = cmdText.Replace("@", dbconn.ParamSyntax);
            // Year and Month are bound as separate parameters for the YEAR() and MONTH() tests.
            // Curdate supplies the first day of the period for computing the previous month.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PERIOD", period.Value },
                { dbconn.ParamSyntax + "Year", period.Year },
                { dbconn.ParamSyntax + "Month", period.Month },
                { dbconn.ParamSyntax + "Curdate", period.Value + "01" },
                { dbconn.ParamSyntax + "Department", department.Code }
            };

            try
            {
                dbconn.FillTable(cmdText, dbconn.dbTrans, ref rData, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // On any failure the transaction on dbconn is rolled back before the exception
                // reaches the caller, as in the other period-based reads.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }

            return rData;
        }
    }
}
