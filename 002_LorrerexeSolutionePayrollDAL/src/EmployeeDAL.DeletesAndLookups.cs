/*
 * Writes and reads EMPLOYEE rows and a few related code tables through a DbConnect object supplied
 * by the caller. Each method builds SQL text with "@" placeholders and rewrites them to the
 * connection's ParamSyntax prefix. It fills the shared param dictionary with keys built from that
 * same prefix, and passes dbconn.dbTrans to the calls that take it, so those statements join the
 * transaction the connection holds. DbConnect reports failures through its ErrMsg text, which the
 * methods turn into exceptions. Some filters arrive as ready-made SQL fragments on a Query object
 * and are appended to the statement text, and the ad hoc generators build such fragments from a
 * code list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        #region Public Method

        /// <summary>
        /// Sets only ORI_HIRED_DATE on the row whose EMP_NO equals employee.No; the number of rows
        /// affected is not checked, so an unknown employee number passes silently.
        /// </summary>
        public void UpdateEmployeeOriginalHiredDate(Employee employee, DbConnect dbconn)
        {
            string query = @"UPDATE EMPLOYEE
  SET [ORI_HIRED_DATE] = @ORI_HIRED_DATE
   WHERE  [EMP_NO] = @EMP_NO ";
            // Every "@" in the text becomes dbconn.ParamSyntax, so each placeholder name must
            // match a dictionary key, which is built as ParamSyntax plus the same name.
            query = query.Replace("@", dbconn.ParamSyntax);
            // param is a field of the class, not a local; it is reassigned here and set to null in
            // finally, so overlapping calls on one EmployeeDAL instance would share it.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "ORI_HIRED_DATE", employee.OriginalHireddate },
                {dbconn.ParamSyntax+ "EMP_NO", employee.No },
            };

            try
            {
                // DbConnect signals failure through ErrMsg rather than by throwing, so the check
                // after the call is what turns a failed statement into an exception; the catch
                // passes it on to the caller.
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)

            { throw ex; }
            finally { param = null; }

        }

        /// <summary>
        /// Copies the pay group's code, day-rate formula, NPL formula, yearly hours and weekly days
        /// onto the employee row, so these columns hold the group's values as they are at update
        /// time; employee.PayGroup must not be null.
        /// </summary>
        public void UpdateEmployeePayGroup(Employee employee, DbConnect dbconn)
        {
            string query = @"UPDATE EMPLOYEE
  SET [PAY_GROUP] = @PAY_GROUP,
  [DAYRATE_FMLR_CODE] = @DAYRATE_FMLR_CODE,
  [NPLRATE_FMLR_CODE] = @NPLRATE_FMLR_CODE,
  [HRS_WORK_PERYEAR] = @HRS_WORK_PERYEAR,
  [DAY_WORK_PERWEEK] = @DAY_WORK_PERWEEK
   WHERE  [EMP_NO] = @EMP_NO ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "PAY_GROUP", employee.PayGroup.Code },
                {dbconn.ParamSyntax+ "DAYRATE_FMLR_CODE", employee.PayGroup.DailyRateFormula },
                {dbconn.ParamSyntax+ "NPLRATE_FMLR_CODE", employee.PayGroup.NplFormula },
                {dbconn.ParamSyntax+ "HRS_WORK_PERYEAR", employee.PayGroup.HourWorkPerYear },
                {dbconn.ParamSyntax+ "DAY_WORK_PERWEEK", employee.PayGroup.DayWorkPerWeek },
                {dbconn.ParamSyntax+ "EMP_NO", employee.No },
            };

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)

            { throw ex; }
            finally { param = null; }

        }

        public void UpdateEmployeeFromPayRollPage(Employee obj, DbConnect dbconn)
        {
            // The base SET list is extended by login country: MALAYSIA adds IS_MID_DEDUCT_EPF and
            // IS_MID_DEDUCT_SOCSO, and INDONESIA together with Customize_Company "PPS" adds
            // MESSAGE3 to MESSAGE5; any other combination writes the base columns only.
            string query = @"UPDATE EMPLOYEE
 SET    [MID_MTH_PERCENT] = @MID_MTH_PERCENT, 
        [MID_MTH_AMT] = @MID_MTH_AMT, 
        [BONUS_FACTOR] = @BONUS_FACTOR, 
        [DAYRATE_FMLR_CODE] = @DAYRATE_FMLR_CODE, 
        [NPLRATE_FMLR_CODE] = @NPLRATE_FMLR_CODE, 
        [PAY_TYPE] = @PAY_TYPE, 
        [HRS_WORK_PERYEAR] = @HRS_WORK_PERYEAR, 
        [DAY_WORK_PERWEEK] = @DAY_WORK_PERWEEK, 
        [BATCH_GROUP] = @BATCH_GROUP, 
        [MESSAGE1] = @MESSAGE1, 
        [MESSAGE2] = @MESSAGE2, 
        [REMARK1] = @REMARK1, 
        [REMARK2] = @REMARK2, 
        [IS_SEMI_MTH] = @IS_SEMI_MTH, 
        [IS_CHG_FUND] = @IS_CHG_FUND, 
        [IS_CP22A_OLD] = @IS_CP22A_OLD, 
        [FUND_INITIAL] = @FUND_INITIAL, 
        [WORKER_TYPE] = @WORKER_TYPE 
 " + (obj.Esetup0.LoginCountry != "MALAYSIA" ? "" : @",[IS_MID_DEDUCT_EPF] = @IS_MID_DEDUCT_EPF, [IS_MID_DEDUCT_SOCSO] = @IS_MID_DEDUCT_SOCSO ") + @"
 " + (obj.Esetup0.LoginCountry != "INDONESIA" || obj.Esetup0.Customize_Company != "PPS" ? "" : @",[MESSAGE3] = @MESSAGE3, [MESSAGE4] = @MESSAGE4, [MESSAGE5] = @MESSAGE5 ") + @"
 WHERE  [EMP_NO] = @EMP_NO ";


            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "MID_MTH_PERCENT", obj.MidMonthPercent}, 
                {dbconn.ParamSyntax+ "MID_MTH_AMT", obj.MidMonthAmt}, 
                {dbconn.ParamSyntax+ "BONUS_FACTOR", obj.Bonus_factor}, 
                {dbconn.ParamSyntax+ "DAYRATE_FMLR_CODE", obj.PayGroup.DailyRateFormula},
                {dbconn.ParamSyntax+ "NPLRATE_FMLR_CODE", obj.PayGroup.NplFormula}, 
                {dbconn.ParamSyntax+ "PAY_TYPE", obj.PayType.Code}, 
                {dbconn.ParamSyntax+ "HRS_WORK_PERYEAR", obj.PayGroup.HourWorkPerYear}, 
                {dbconn.ParamSyntax+ "DAY_WORK_PERWEEK", obj.PayGroup.DayWorkPerWeek}, 
                {dbconn.ParamSyntax+ "BATCH_GROUP", obj.Batch_group}, 
                {dbconn.ParamSyntax+ "MESSAGE1", obj.Message1}, 
                {dbconn.ParamSyntax+ "MESSAGE2", obj.Message2}, 
                {dbconn.ParamSyntax+ "REMARK1", obj.Remark1}, 
                {dbconn.ParamSyntax+ "REMARK2", obj.Remark2}, 
                {dbconn.ParamSyntax+ "IS_SEMI_MTH", obj.Is_semi_month}, 
                {dbconn.ParamSyntax+ "IS_CP22A_OLD", obj.IsCP22A_old}, 
                {dbconn.ParamSyntax+ "FUND_INITIAL", obj.FundInitial}, 
                {dbconn.ParamSyntax+ "WORKER_TYPE", obj.WorkType},
                {dbconn.ParamSyntax+ "EMP_NO", obj.No}
            };
            // IS_CHG_FUND is stored as the text "T" or "F", derived from bIsChangefund, rather
            // than as a boolean.
            param.Add(dbconn.ParamSyntax + "IS_CHG_FUND", (obj.bIsChangefund == true ? "T" : "F"));
            // These tests mirror the ones used to build the SET clause, so every placeholder in
            // the text gets a value and no unused keys are added; change both places together. For
            // example, INDONESIA with any other Customize_Company adds neither block.
            if (obj.Esetup0.LoginCountry == "MALAYSIA")
            {
                param.Add(dbconn.ParamSyntax + "IS_MID_DEDUCT_EPF", obj.IS_MID_DEDUCT_EPF);
                param.Add(dbconn.ParamSyntax + "IS_MID_DEDUCT_SOCSO", obj.IS_MID_DEDUCT_SOCSO);
            }
            if (obj.Esetup0.LoginCountry == "INDONESIA" && obj.Esetup0.Customize_Company == "PPS")
            {
                param.Add(dbconn.ParamSyntax + "MESSAGE3", obj.Message3);
                param.Add(dbconn.ParamSyntax + "MESSAGE4", obj.Message4);
                param.Add(dbconn.ParamSyntax + "MESSAGE5", obj.Message5);
            }

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            { throw ex; }
            finally { param = null; }

        }

        /// <summary>
        /// Writes the statutory and pass-related columns. Fields that use 0 or the default DateTime
        /// to mean "not set" are sent as DBNull, so the column becomes NULL instead of holding zero
        /// or DateTime.MinValue.
        /// </summary>
        public void UpdateEmployeeFromStatutoryRequirement(Employee obj, DbConnect dbconn)
        {
            string query = @" UPDATE EMPLOYEE
 SET    [FUND_LEVY] = @FUND_LEVY, 
 [FWL1TOFWL2]=@FWL1TOFWL2,
 [FWLCHGDATE]=@FWLCHGDATE,
 [NEW_IC] = @NEW_IC,
 [EMP_PASS_AC_NO] = @EMP_PASS_AC_NO, 
 [WP_TYPE] = @WP_TYPE, 
 [EP_TYPE] = @EP_TYPE, 
 [NTL_DATE] = @NTL_DATE, 
 [EMP_PASS_ISSUE_DATE] = @EMP_PASS_ISSUE_DATE, 
 [EMP_PASS_EXPIRY] = @EMP_PASS_EXPIRY, 
 [EMP_PASS_CANCEL] = @EMP_PASS_CANCEL, 
 [PR_APPROVE_DATE] = @PR_APPROVE_DATE, 
 [FWL_TO_PR_DATE] = @FWL_TO_PR_DATE, 
 [FWL_TO_EP_DATE] = @FWL_TO_EP_DATE, 
 [WORKPERMIT_DURATION] = @WORKPERMIT_DURATION, 
 [RENEWAL] = @RENEWAL, 
 [RFUND_CODE1] = @RFUND_CODE1, 
 [RFUND_CODE2] = @RFUND_CODE2, 
 [INCOME_TAX_AC_NO] = @INCOME_TAX_AC_NO, 
 [FUND_AC_NO] = @FUND_AC_NO, 
 [EMPLOYER_CPF_REF] = @EMPLOYER_CPF_REF, 
 [DEPENDENT_CHILD]=@DEPENDENT_CHILD 
 WHERE  [EMP_NO] = @EMP_NO ";


            query = query.Replace("@", dbconn.ParamSyntax);
            // Values that are always written as they are go in the initializer; the ones that may
            // need NULL are added below.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "NEW_IC", obj.Nric}, 
                {dbconn.ParamSyntax+ "FWL1TOFWL2", obj.Old_fund}, 
                {dbconn.ParamSyntax+ "FUND_LEVY", obj.Fund_levy}, 
                {dbconn.ParamSyntax+ "EMP_PASS_AC_NO", obj.Emp_pass_ac_no}, 
                {dbconn.ParamSyntax+ "WP_TYPE", obj.Wptype}, 
                {dbconn.ParamSyntax+ "EP_TYPE", obj.Eptype}, 
                {dbconn.ParamSyntax+ "RENEWAL", obj.Renewal}, 
                {dbconn.ParamSyntax+ "RFUND_CODE1", obj.Refund_code1}, 
                {dbconn.ParamSyntax+ "RFUND_CODE2", obj.Refund_code2}, 
                {dbconn.ParamSyntax+ "INCOME_TAX_AC_NO", obj.Income_tax_ac_no}, 
                {dbconn.ParamSyntax+ "FUND_AC_NO", obj.Fund_ac_no}, 
                {dbconn.ParamSyntax+ "EMPLOYER_CPF_REF", obj.Employer_cpf_ref}, 
                {dbconn.ParamSyntax+ "DEPENDENT_CHILD", obj.Dependent_child}, 
                {dbconn.ParamSyntax+ "EMP_NO", obj.No}
            };

            // A duration of 0 is written as NULL; any other value, including a negative one, is
            // written unchanged.
            if (obj.Workpermit_duration == 0)
            {
                param.Add(dbconn.ParamSyntax + "WORKPERMIT_DURATION", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "WORKPERMIT_DURATION", obj.Workpermit_duration);
            }
            // default(DateTime) is treated as an unset date and written as NULL; the same test
            // repeats for each date column below.
            if (obj.Ntl_date == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "NTL_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "NTL_DATE", obj.Ntl_date);
            }
            if (obj.Emp_pass_issue_date == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "EMP_PASS_ISSUE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "EMP_PASS_ISSUE_DATE", obj.Emp_pass_issue_date);
            }
            if (obj.Emp_pass_expiry == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "EMP_PASS_EXPIRY", DBNull.Value);
            }

            else
            {
                param.Add(dbconn.ParamSyntax + "EMP_PASS_EXPIRY", obj.Emp_pass_expiry);
            }
            if (obj.Emp_pass_cancel == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "EMP_PASS_CANCEL", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "EMP_PASS_CANCEL", obj.Emp_pass_cancel);
            }
            if (obj.Pr_approve_date == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "PR_APPROVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PR_APPROVE_DATE", obj.Pr_approve_date);
            }
            if (obj.Fwl_to_pr_date == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "FWL_TO_PR_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "FWL_TO_PR_DATE", obj.Fwl_to_pr_date);
            }
            if (obj.Fwl_to_ep_date == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "FWL_TO_EP_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "FWL_TO_EP_DATE", obj.Fwl_to_ep_date);
            }
            // FWLCHGDATE takes its value from Fund_Cancellation, whose name differs from the
            // column's.
            if (obj.Fund_Cancellation == default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "FWLCHGDATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "FWLCHGDATE", obj.Fund_Cancellation);
            }


            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            { throw ex; }
            finally { param = null; }

        }

        /// <summary>
        /// Removes this employee's rows from the table named in employee.TableDetail, matching the
        /// column named there against employee.No. Table and column names cannot be bound as
        /// parameters, so they are placed in the text inside brackets and only EMP_NO is a
        /// parameter.
        /// </summary>
        public int DeleteEmployee(Employee employee, DbConnect dbconn)
        {
            int errCode = 0;

            string query = @"DELETE [" + employee.TableDetail.TDTableName + "] WHERE [" + employee.TableDetail.TDColumnName + "] = @EMP_NO";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "EMP_NO", employee.No},
            };

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                // The exception text carries the table and column names so a failure can be traced
                // to the table being cleared.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim() + "\r\n" + "Table Name: " + employee.TableDetail.TDTableName + "\r\n" + "Column Name:" + employee.TableDetail.TDColumnName); }

            }
            catch (Exception ex)
            {
                // errCode becomes 1 but the exception is rethrown straight after, so that value is
                // never returned; a normal return always yields 0.
                errCode = 1;
                throw ex;
            }
            finally { param = null; }


            return errCode;
        }
        /// <summary>
        /// The IF EXISTS guard runs the delete only when an SL_CODE table is present, so a database
        /// without it completes without error. It removes rows with CATEGORY 'MEM' whose CODE
        /// equals the employee number.
        /// </summary>
        public int DeleteCategoryMEM(Employee employee, DbConnect dbconn)
        {
            int errCode = 0;
            string query = @"IF EXISTS (SELECT NULL FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'SL_CODE') 
 DELETE SL_CODE WHERE CODE =  @EMP_NO AND CATEGORY = 'MEM'";

            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "EMP_NO", employee.No},
            };

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            {
                errCode = 1;
                throw ex;
            }
            finally { param = null; }


            return errCode;
        }
        /// <summary>
        /// Same guard for the CODE table. Here the employee number is matched against the DESC
        /// column, limited to CATEGORY 'ESO' and CODE 'SOLUTION'; DESC is bracketed because it is a
        /// reserved word in SQL.
        /// </summary>
        public int DeleteCategoryESO(Employee employee, DbConnect dbconn)
        {
            int errCode = 0;

            string query = @"IF EXISTS (SELECT NULL FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'CODE') 
 DELETE CODE WHERE [DESC] =  @EMP_NO  AND CATEGORY = 'ESO' AND CODE = 'SOLUTION' ";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "EMP_NO", employee.No},
            };

            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            {
                errCode = 1;
                throw ex;
            }
            finally { param = null; }


            return errCode;
        }

        /// <summary>
        /// Counts EMPLOYEE rows whose CompanyCode is company.Code; ExecuteScalar writes the count
        /// into the ref variable, which starts at 0.
        /// </summary>
        public int CompanyCodeCount(Company company, DbConnect dbconn)
        {
            int CountCompanyCode = 0;
            string strsql = @"Select Count(*) From EMPLOYEE where CompanyCode=@CompanyCode";
            strsql = strsql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
               {dbconn.ParamSyntax+ "CompanyCode", company.Code},
            };
            try
            {
                dbconn.ExecuteScalar(strsql, dbconn.dbTrans, ref CountCompanyCode, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            { throw ex; }
            finally { param = null; }

            return CountCompanyCode;
        }

        /// <summary>
        /// Counts distinct employees hired on or before dates[0] who have no termination date, were
        /// terminated on or after dates[0], or were terminated after dates[1]. They must also join
        /// a CODE row through Occupation_Code with the given APY_MSG and category, pass the
        /// appended UQuery and XQuery fragments, and have a FUND_LEVY in fundlevys. dates needs at
        /// least two entries.
        /// </summary>
        public int GetRowCountbyDatesandCodeandQueryandFundlevys(List<DateTime> dates, Code code, Query query, List<FundLevy> fundlevys, DbConnect dbconn)
        {
            DataTable dtTblEmp = new DataTable();
            string fundlevy = "";
            int RowCount = 0;
            // {Condition} is a text marker replaced below with the OR list of fund levies; it is
            // not a parameter.
            string strQuery = @"Select COUNT(distinct EMP_NO)  from EMPLOYEE left join CODE on Occupation_Code=CODE.Code Where   ((isnull(TERMINATION_DATE ,0) = 0)  or  ( TERMINATION_DATE >=  @DateAt)  or  ( TERMINATION_DATE >  @Date2)  ) and HIRED_DATE <= @DateAt AND Employee.EMP_NO<> '' " + query.UQuery + query.XQuery + @" and APY_MSG = @APY_MSG and CODE.category=@Category and {Condition} ";

            param = new Dictionary<string, object>
            {   
                {dbconn.ParamSyntax+ "DateAt", dates[0]},
                {dbconn.ParamSyntax+ "Date2", dates[1]},
                {dbconn.ParamSyntax+ "APY_MSG", code.ApyMsg},
                {dbconn.ParamSyntax+ "Category", code.Category.Code},
            };

            try
            {
                // Builds one placeholder per fund levy. For two levies the text becomes
                // "(EMPLOYEE.FUND_LEVY=@FUND_LEVY0 OR EMPLOYEE.FUND_LEVY=@FUND_LEVY1 ) ", with
                // keys FUND_LEVY0 and FUND_LEVY1 holding each levy's Code.
                for (int i = 0; i < fundlevys.Count; i++)
                {
                    if (i == 0) { fundlevy = "("; }
                    fundlevy += "EMPLOYEE.FUND_LEVY=@FUND_LEVY" + i;
                    if ((fundlevys.Count == (i + 1))) { fundlevy += " ) "; }
                    else { fundlevy += " OR "; }
                    param.Add(dbconn.ParamSyntax + "FUND_LEVY" + i, fundlevys[i].Code);
                }
                strQuery = strQuery.Replace("{Condition}", fundlevy);
                // The "@" rewrite runs after the condition is inserted so that the FUND_LEVY
                // placeholders are converted too; it also reaches any "@" inside the appended
                // UQuery and XQuery text.
                strQuery = strQuery.Replace("@", dbconn.ParamSyntax);
                dbconn.ExecuteScalar(strQuery, dbconn.dbTrans, ref RowCount, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }


            }
            catch (Exception ex)
            { throw ex; }
            finally { param = null; }

            return RowCount;
        }

        /// <summary>
        /// Tests whether a filter fragment runs: QueryParamTRX is appended to a SELECT on EMPLOYEE
        /// and FillTable's result is returned. Any exception gives false instead of propagating,
        /// and ErrMsg is not consulted here.
        /// </summary>
        public bool VerifySQL(Query query, DbConnect DbConn)
        {
            bool isTrue = false;
            DataTable dtTable = new DataTable();
            try
            {
                isTrue = DbConn.FillTable(@"SELECT * FROM EMPLOYEE WHERE EMP_NO <> '' " + query.QueryParamTRX, DbConn.dbTrans, dtTable);
            }
            catch
            {
                isTrue = false;
            }
            return isTrue;
        }

        /// <summary>
        /// Returns true when the employee's row exists and its LAST_PAYMENT_DATE is NULL or later
        /// than the START_DATE in PGRP_TRX for the employee's pay group and the given period. If
        /// PGRP_TRX has no such row, the comparison is unknown and only a NULL LAST_PAYMENT_DATE
        /// counts.
        /// </summary>
        public bool GetLastPaymentDatebyFilter(Employee employee, Period period, DbConnect dbconn)
        {

            string query = @"select * from EMPLOYEE A where EMP_NO=@EmpNo and  (LAST_PAYMENT_DATE is NULL or LAST_PAYMENT_DATE>(select START_DATE from PGRP_TRX B where B.PERIOD=@Period and B.PAY_GROUP=A.PAY_GROUP))";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {   
                {dbconn.ParamSyntax+ "EmpNo", employee.No},
                {dbconn.ParamSyntax+ "Period", period.Value}
            };
            try
            {
                // OpenTable stores its rows in dbconn.dbDataSet under the name "LPTable", which is
                // how the result is read back just below.
                dbconn.OpenTable(query, false, "LPTable", param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }
                else
                {
                    if (dbconn.dbDataSet.Tables["LPTable"].Rows.Count > 0) { return true; }
                    else { return false; }
                }

            }
            catch (Exception ex)
            { throw ex; }
            finally { param = null; }
        }

        /// <summary>
        /// period[0] is the current period and period[1] the last one, so the list needs at least
        /// two entries. The Query filter strings are passed as parameter values to the stored
        /// procedure SalaryReconsilation_Select, which fills dtData.
        /// </summary>
        public DataTable OpenSalaryReconciliation(List<Period> period, Query query, DbConnect dbconn)
        {
            DataTable dtData = new DataTable();
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+ "sLastPeriod", period[1].Value},
                { dbconn.ParamSyntax+ "sCurrentPeriod", period[0].Value},
                { dbconn.ParamSyntax+ "HideWage", query.WageQuery},
                { dbconn.ParamSyntax+ "WQuery", query.WQuery},
                { dbconn.ParamSyntax+ "UQUERY", query.UQuery},
                { dbconn.ParamSyntax+ "XQUERY", query.XQuery }
            };
            try
            {
                bool isTrue = dbconn.ExecuteStoredProcedure("SalaryReconsilation_Select", dtData, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }
                else
                {
                    // The table TEMP is dropped only after the procedure reported no error, and on
                    // dbconn.dbTrans. If the drop fails, its exception is thrown and the filled
                    // table is not returned.
                    string strquery = "DROP TABLE TEMP";
                    isTrue = dbconn.ExecuteNonQuery(strquery, dbconn.dbTrans);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    { throw new Exception(dbconn.ErrMsg.Trim()); }
                }
            }
            catch (Exception ex)
            { throw ex; }
            finally { param = null; }
            return dtData;
        }

        /// <summary>
        /// Reads the employee's PAY_GROUP through ExecuteScalar, which writes into the ref string
        /// that starts out empty.
        /// </summary>
        public string LoadPayGroupbyEmpNo(Employee employee, DbConnect dbconn)
        {
            string PayGroup = "";
            string strsql = "select PAY_GROUP from EMPLOYEE  where EMP_NO=@EmpNo";
            strsql = strsql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {   
                {dbconn.ParamSyntax+ "EmpNo", employee.No}
            };
            try
            {
                dbconn.ExecuteScalar(strsql, dbconn.dbTrans, ref PayGroup, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            { throw ex; }
            finally { param = null; }

            return PayGroup;
        }

        /// <summary>
        /// Returns HIRED_DATE only when it lies between the START_DATE and END_DATE that PGRP_TRX
        /// holds for the employee's pay group in the given period; BETWEEN includes both ends.
        /// </summary>
        public string GetNewHiredDatebyFilter(Employee employee, Period period, DbConnect dbconn)
        {
            string HireDate = "";
            string strsql = @"select HIRED_DATE from EMPLOYEE A where A.EMP_NO=@EmpNo and A.HIRED_DATE between (select START_DATE from PGRP_TRX B where PERIOD=@Period and A.PAY_GROUP = B.PAY_GROUP) and (select END_DATE from  PGRP_TRX C where PERIOD=@Period and A.PAY_GROUP = C.PAY_GROUP)";
            strsql = strsql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {   
                {dbconn.ParamSyntax+ "EmpNo", employee.No},
                {dbconn.ParamSyntax+ "Period", period.Value}
            };
            try
            {
                dbconn.ExecuteScalar(strsql, dbconn.dbTrans, ref HireDate, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            { throw ex; }
            finally { param = null; }

            return HireDate;
        }

        /// <summary>
        /// Applies the same period-range test to TERMINATION_DATE, but loads the row with OpenTable
        /// into the "DesignTemp" table of dbconn.dbDataSet and returns "" when there is no row.
        /// </summary>
        public string GetResignDatebyFilter(Employee employee, Period period, DbConnect dbconn)
        {
            string query = "select TERMINATION_DATE from EMPLOYEE A where A.EMP_NO=@EmpNo and A.TERMINATION_DATE between (select START_DATE from PGRP_TRX B where PERIOD=@Period and A.PAY_GROUP = B.PAY_GROUP) and (select END_DATE from PGRP_TRX C where PERIOD=@Period and A.PAY_GROUP = C.PAY_GROUP)";
            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {   
                {dbconn.ParamSyntax+ "EmpNo", employee.No},
                {dbconn.ParamSyntax+ "Period", period.Value}
            };
            try
            {
                dbconn.OpenTable(query, false, "DesignTemp", param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }
                else
                {
                    if (dbconn.dbDataSet.Tables["DesignTemp"].Rows.Count == 0) { return ""; }
                    else
                    {
                        DataRow dr = dbconn.dbDataSet.Tables["DesignTemp"].Rows[0];
                        // A row exists only if TERMINATION_DATE passed BETWEEN, so the value is
                        // never NULL here. The first 10 characters of its text form are kept; for
                        // a culture that prints dd/MM/yyyy before the time, that is the date part
                        // alone.
                        return dr["TERMINATION_DATE"].ToString().Trim().Substring(0, 10);
                    }
                }


            }
            catch (Exception ex)
            { throw ex; }
            finally { param = null; }
        }

        /// <summary>
        /// Turns a code list into " AND EMPLOYEE.&lt;column&gt; NOT IN ('...')". GetFieldNamebyCode
        /// supplies the column for the category, and code.Value supplies the list.
        /// </summary>
        public String GenerateSubQueryFromAdHocQueryExclude(Category category, Code code)
        {
            String tmpValue = code.Value;
            // The last three characters of code.Value are dropped before quoting; a value shorter
            // than three characters makes Substring throw.
            tmpValue = tmpValue.Substring(0, tmpValue.Length - 3);
            // Items are escaped one by one so a quote inside a value does not end the literal. For
            // example, "A','O'B" becomes "A','O''B", giving NOT IN ('A','O''B').
            tmpValue = EscapeQuotedListValues(tmpValue);
            string Query = " AND EMPLOYEE." + GetFieldNamebyCode(category.Code) + " NOT IN ('" + tmpValue + "')";
            return Query;
        }

        /// <summary>
        /// Builds the same kind of fragment as the exclude form, but with IN, so only the listed
        /// values are kept.
        /// </summary>
        public String GenerateSubQueryFromAdHocQueryInclude(Category category, Code code)
        {
            String tmpValue = code.Value;
            tmpValue = tmpValue.Substring(0, tmpValue.Length - 3);
            tmpValue = EscapeQuotedListValues(tmpValue);
            string Query = " AND EMPLOYEE." + GetFieldNamebyCode(category.Code) + " IN" + " ('" + tmpValue + "')";
            return Query;
        }

        /// <summary>
        /// Treats "','" as the separator between items, doubles each single quote inside an item,
        /// and rejoins with the same separator. A value without a separator becomes one escaped
        /// item, and an empty string stays empty.
        /// </summary>
        private static string EscapeQuotedListValues(string value)
        {
            string[] items = value.Split(new[] { "','" }, StringSplitOptions.None);
            return String.Join("','", items.Select(item => item.Replace("'", "''")));
        }

        /// <summary>
        /// Loads Employer_CPF_REF, ID and EMP_NO for all employees of company.Code into a new
        /// DataTable; param is not set to null afterwards.
        /// </summary>
        public DataTable LoadCPFREFbyCompanyCode(Company company, DbConnect dbconn)
        {
            DataTable dtData = new DataTable();
            string strsql = @"Select Employer_CPF_REF,ID,EMP_NO From EMPLOYEE where CompanyCode=@CompanyCode";
            strsql = strsql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {   
               {dbconn.ParamSyntax+ "CompanyCode", company.Code},
            };
            try
            {
                dbconn.FillTable(strsql, dbconn.dbTrans, dtData, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            { throw ex; }

            return dtData;

        }

        /// <summary>
        /// Lists each distinct company code and name among employees with a non-empty EMP_NO,
        /// narrowed by the XQuery fragment appended as SQL text. The inner join leaves out
        /// employees whose CompanyCode has no Companies row.
        /// </summary>
        public DataTable LoadUniqueCompanybyXQuery(Query query, DbConnect dbconn)
        {
            DataTable dtData = new DataTable();
            string strsql = @"select distinct EMPLOYEE.COMPANYCODE,CompanyName From EMPLOYEE inner join Companies on Companies.CompanyCode=EMPLOYEE.CompanyCode where EMP_NO<>'' " + query.XQuery;
            try
            {
                dbconn.FillTable(strsql, dbconn.dbTrans, dtData);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            { throw ex; }

            return dtData;

        }

        /// <summary>
        /// Same as LoadUniqueCompanybyXQuery with UQuery appended after XQuery, so both filters
        /// apply; no "@" rewrite is done on this text.
        /// </summary>
        public DataTable LoadUniqueCompanybyUXQuery(Query query, DbConnect dbconn)
        {
            DataTable dtData = new DataTable();
            string strsql = @"select distinct EMPLOYEE.COMPANYCODE,CompanyName From EMPLOYEE inner join Companies on Companies.CompanyCode=EMPLOYEE.CompanyCode where EMP_NO<>'' " + query.XQuery + query.UQuery;
            try
            {
                dbconn.FillTable(strsql, dbconn.dbTrans, dtData);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                { throw new Exception(dbconn.ErrMsg.Trim()); }

            }
            catch (Exception ex)
            { throw ex; }

            return dtData;

        }
        #endregion
    }
}
