/*
 * Builds and runs SQL queries over the EMPLOYEE table and the TPAYSLIP and TEASLIP tables,
 * returning DataTables of employees to email payslips or yearly tax slips to, plus lookup lists
 * and period headcounts. Each method builds a SQL string and appends caller-supplied filter text
 * from Query, Category, ReportCodeM or Casual objects. Most then rewrite every '@' to
 * dbconn.ParamSyntax and fill a table through dbconn.FillTable inside dbconn.dbTrans. FillTable
 * failures are read from dbconn.ErrMsg and rethrown as exceptions. Parameters travel through the
 * class-level param member, which each method replaces and then nulls in its finally block, so
 * concurrent calls on one instance would overwrite each other's values.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Returns one row per employee for payslip emailing. query.IncomeTaxNo acts as a mode
        /// switch: the text "join_payslip_period" lists every matching employee with a 0/1 payslip
        /// flag, and any other value lists only employees with a payslip for the period and cycle.
        /// </summary>
        public DataTable LoadEmpNoAndNameForEmailPayslip(Category groupby, Category filterby,
            Company company, Period period, Query query, DbConnect dbconn)
        {
            DataTable dtAll = new DataTable();

            // Default mode lists both tables in FROM; the EMP_NO = EMPCODE and PERIOD conditions
            // appended below turn this into an inner match. ROWNO is zero-based, so the first
            // employee by EMP_NO gets 0.
            string sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, RTRIM(EMP_NO) CODE, EMP_NAME [DESC],EMAIL_AC_NO,E_PASS" +
            " FROM EMPLOYEE,TPAYSLIP" +
            " WHERE EMP_NO<>'' ";
            if(query.IncomeTaxNo == "join_payslip_period")
            {
                // Join mode keeps employees without a payslip through the LEFT JOIN. TPAYSLIP is 1
                // when a payslip row matched for @PERIOD and the cycle, otherwise 0. The cycle
                // text goes straight inside the quoted IN list rather than through a parameter.
                sSQL = "SELECT EMP_NO,EMP_NAME,CATEGORY_CODE, (SELECT TOP 1[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = DEPARTMENT_CODE)DEPARTMENT, CASE WHEN TPAYSLIP.EMPCODE IS NOT NULL THEN 1 ELSE 0 END AS TPAYSLIP,CYCLE,E_PASS" +
                       " FROM EMPLOYEE " +
                       " LEFT JOIN TPAYSLIP " +
                       " ON EMPLOYEE.EMP_NO = TPAYSLIP.EMPCODE AND TPAYSLIP.PERIOD = @PERIOD AND CYCLE IN ('"+ period.sCycle +"')" +
                       " WHERE EMPLOYEE.EMP_NO<>'' ";
            }
            else
            {
                // In default mode the cycle is a bound parameter, while join mode puts it inside
                // the join condition.
                sSQL += " AND CYCLE = @CYCLE";
            }

            // An empty company code selects employees of any non-blank company. Any other code
            // restricts the list to that one company.
            if (company.Code == "")
            { sSQL = sSQL + " AND EMPLOYEE.COMPANYCODE<>'' "; }
            else
            { sSQL = sSQL + " AND EMPLOYEE.COMPANYCODE=@COMPANYCODE "; }

            // The category filter applies only when groupby.Code is set. filterby.Description is
            // used as the EMPLOYEE column name to test, and groupby.Code becomes @CATEGORY. With
            // filterby.Code set, only that single active code is allowed; otherwise any active
            // code of the category matches.
            if (groupby.Code != "")
            {
                if (filterby.Code != "")
                {
                    sSQL = sSQL + " AND " + filterby.Description + " IN (SELECT CODE FROM CODE WHERE CATEGORY = @CATEGORY AND CODE=@CODE AND ISACTIVE = 1)";
                }
                else
                {
                    sSQL = sSQL + " AND " + filterby.Description + " IN (SELECT CODE FROM CODE WHERE CATEGORY = @CATEGORY AND ISACTIVE = 1)";
                }
            }

            // Keeps employees whose LAST_PAYMENT_DATE is on or after the period's first date of
            // year, is NULL, or equals the fixed literal date. query.UQuery is appended raw, so it
            // must start with its own AND or OR. The GROUP BY list and ORDER BY differ per mode so
            // that each mode's select list stays valid.
            sSQL = sSQL + 
            " AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE" +
            " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" +
            " AND EMPLOYEE.EMP_NO <>'' " + query.UQuery +
            (query.IncomeTaxNo == "join_payslip_period" ? "" : " AND EMP_NO = EMPCODE AND PERIOD = @PERIOD") +
            " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME," + (query.IncomeTaxNo == "join_payslip_period" ? "EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,CATEGORY_CODE,TPAYSLIP.CYCLE,TPAYSLIP.EMPCODE,TPAYSLIP.CYCLE,EMPLOYEE.E_PASS" : "EMPLOYEE.EMAIL_AC_NO, EMPLOYEE.E_PASS ") + 
            ((query.IncomeTaxNo == "join_payslip_period") ? " ORDER BY TPAYSLIP DESC,EMP_NO" : "ORDER BY EMPLOYEE.EMP_NO");
            // This runs after all concatenation, so every '@' in the text, including any in
            // query.UQuery or filterby.Description, becomes the provider's parameter prefix.
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            // Keys carry the same prefix so they match the rewritten placeholders. All six entries
            // are supplied whichever placeholders the text actually contains.
            param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear },
                { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                { dbconn.ParamSyntax + "CODE", filterby.Code },
                { dbconn.ParamSyntax + "PERIOD", period.sPeriod },
                { dbconn.ParamSyntax + "CYCLE", period.sCycle},
                { dbconn.ParamSyntax + "CATEGORY", groupby.Code }
            };
            try
            {
                // FillTable reports failure through dbconn.ErrMsg, so a non-blank message is
                // turned into an exception here.
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtAll, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the shared member even when the query fails, so a later call cannot reuse
                // these values.
                param = null;
            }
            return dtAll;
        }

        /// <summary>
        /// Returns employees that have stored tax slips for the year, one row per employee per
        /// requested slip type, sorted by CODE and TYPE. In this overload a company code of "ALL"
        /// is treated the same as an empty code.
        /// </summary>
        public DataTable LoadEmpNoAndNameForEmailIrasMY(string Type, Category groupby, Category filterby,
            Company company, Period period, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            DataTable dtAll = new DataTable();
          
            string company_code = string.Empty;
            // Type is a comma-separated list of type numbers, optionally quoted. For example
            // "'1','3'" splits into two tokens, the quotes are stripped, and the EA and BIK
            // queries run.
            string[] IrasType = Type.Split(',');

            // Each of the four queries differs only in its TYPE and IRAS labels and in which
            // TEASLIP column must convert to a binary value greater than zero, which marks that
            // slip type as present for the employee.
            string sSQL = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, 
  RTRIM(EMP_NO) CODE, EMP_NAME[DESC],EMAIL_AC_NO,E_PASS,'1' AS[TYPE], 
  'EA' AS IRAS, 
  EMPLOYEE.COMPANY_CODE 
  FROM EMPLOYEE,TEASLIP 
  WHERE EMP_NO <> '' 
  AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO 
  AND CONVERT(binary, TEASLIP.TPAYSLIP)> 0";
            string sSQL1 = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, 
 RTRIM(EMP_NO) CODE, EMP_NAME[DESC],EMAIL_AC_NO,E_PASS,'2' AS[TYPE], 
 'PCB2' AS IRAS, 
 EMPLOYEE.COMPANY_CODE 
 FROM EMPLOYEE,TEASLIP 
 WHERE EMP_NO <> '' 
 AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO 
 AND CONVERT(binary, TEASLIP.TSLIPJWP)  > 0";
            string sSQL2 = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO,
 RTRIM(EMP_NO) CODE, EMP_NAME[DESC],EMAIL_AC_NO,E_PASS,'3' AS[TYPE],
 'BIK' AS IRAS,
 EMPLOYEE.COMPANY_CODE
 FROM EMPLOYEE,TEASLIP
 WHERE EMP_NO <> ''
 AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO
 AND CONVERT(binary, TEASLIP.TSECT_G)  > 0";
            string sSQL3 = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, 
 RTRIM(EMP_NO) CODE, EMP_NAME[DESC],EMAIL_AC_NO,E_PASS,'4' AS[TYPE], 
 'PAYHIS' AS IRAS, 
 EMPLOYEE.COMPANY_CODE 
 FROM EMPLOYEE,TEASLIP 
 WHERE EMP_NO <> '' 
 AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO 
 AND CONVERT(binary, TEASLIP.TPAYHIS)  > 0";


            // An empty code or "ALL" keeps only TEASLIP rows with a blank company code. Any other
            // code filters on the employee's own company code instead of the slip's.
            if (company.Code == "")
                company_code = company_code + " AND TEASLIP.COMPANY_CODE='' ";
            else if (company.Code == "ALL")
                company_code = company_code + " AND TEASLIP.COMPANY_CODE='' ";
            else
                company_code = company_code + " AND EMPLOYEE.COMPANY_CODE=@COMPANYCODE ";

            // Same column-by-description category filter as the payslip query: it applies only
            // when groupby.Code is set, and it narrows to one code when filterby.Code is set.
            if (groupby.Code != "")
            {
                if (filterby.Code != "")
                {
                    company_code = company_code + " AND " + filterby.Description + " IN (SELECT CODE FROM CODE WHERE CATEGORY = @CATEGORY AND CODE=@CODE AND ISACTIVE = 1)";
                }
                else
                {
                    company_code = company_code + " AND " + filterby.Description + " IN (SELECT CODE FROM CODE WHERE CATEGORY = @CATEGORY AND ISACTIVE = 1)";
                }
            }

            // This shared tail is appended to whichever base query runs. PERIOD is compared with
            // @YEAR, which is built below as the year followed by the text 12.
            company_code = company_code +
            " AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE" +
            " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" +
            " AND EMPLOYEE.EMP_NO <>'' " + query.UQuery +
            " AND PERIOD = @YEAR" +
            " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME," +
            " EMPLOYEE.EMAIL_AC_NO, EMPLOYEE.E_PASS," +
            " EMPLOYEE.COMPANY_CODE " +
            " ORDER BY EMPLOYEE.EMP_NO";
            // Only the shared tail holds placeholders, so only it needs rewriting. The base SELECT
            // strings contain no '@'.
            company_code = company_code.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear },
                { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                { dbconn.ParamSyntax + "CODE", filterby.Code },            
                { dbconn.ParamSyntax + "YEAR", period.Year + "12" },
                { dbconn.ParamSyntax + "CATEGORY", groupby.Code }
            };
            try
            {
                DataTable dt1 = new DataTable();
                DataTable dt2 = new DataTable();
                DataTable dt3 = new DataTable();
                DataTable dt4 = new DataTable();

                // Tokens other than 1 to 4 are ignored. Each type fills its own table, so the
                // result columns stay consistent per type before the tables are merged.
                for (int i = 0; i < IrasType.Count(); i++)
                {

                    if (IrasType[i].Replace("'", "") == "1")
                    {
                        dbconn.FillTable(sSQL + company_code, dbconn.dbTrans, dt1, param);
                        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    else if (IrasType[i].Replace("'", "") == "2")
                    {
                        dbconn.FillTable(sSQL1 + company_code, dbconn.dbTrans, dt2, param);
                        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    else if (IrasType[i].Replace("'", "")=="3")
                    {
                        dbconn.FillTable(sSQL2 + company_code, dbconn.dbTrans, dt3, param);
                        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    else if (IrasType[i].Replace("'", "") =="4")
                    {
                        dbconn.FillTable(sSQL3 + company_code, dbconn.dbTrans, dt4, param);
                        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                // Merging into the empty dtAll takes its columns from the first non-empty table.
                // ROWNO restarts at 0 in each type's query, so after the merge it is not unique
                // across types.
                if (dt1 != null && dt1.Rows.Count > 0) dtAll.Merge(dt1);
                if (dt2 != null && dt2.Rows.Count > 0) dtAll.Merge(dt2);
                if (dt3 != null && dt3.Rows.Count > 0) dtAll.Merge(dt3);
                if (dt4 != null && dt4.Rows.Count > 0) dtAll.Merge(dt4);

                // When no requested type returned rows, the view is empty and the method returns a
                // new DataTable with no columns.
                DataView dvMain = dtAll.DefaultView;
                if (dvMain != null && dvMain.Count > 0)
                {
                    // Sorting by CODE then TYPE groups each employee's slips together, for example
                    // EA (1) before PCB2 (2).
                    dvMain.Sort = "CODE, TYPE";
                    dt = dvMain.ToTable();
                }

                dtAll = null;
                dt1 = null;
                dt2 = null;
                dt3 = null;
                dt4 = null;
            }

            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Same as the other overload except that company filtering and the returned COMPANY_CODE
        /// come from TEASLIP rather than EMPLOYEE, and "ALL" is passed through as a literal code.
        /// sIsPersonalEmail does not change the query.
        /// </summary>
        public DataTable LoadEmpNoAndNameForEmailIrasMY(string Type, Category groupby, Category filterby,
            Company company, Period period, Query query, DbConnect dbconn,string sIsPersonalEmail)
        {
            DataTable dt = new DataTable();
            DataTable dtAll = new DataTable();
            string company_code = string.Empty;
            string[] IrasType = Type.Split(',');
            string sSQL = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, 
  RTRIM(EMP_NO) CODE, EMP_NAME[DESC],EMAIL_AC_NO,E_PASS,'1' AS[TYPE], 
  'EA' AS IRAS, 
  TEASLIP.COMPANY_CODE 
  FROM EMPLOYEE,TEASLIP 
  WHERE EMP_NO <> '' 
  AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO 
  AND CONVERT(binary, TEASLIP.TPAYSLIP)> 0";
            string sSQL1 = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, 
 RTRIM(EMP_NO) CODE, EMP_NAME[DESC],EMAIL_AC_NO,E_PASS,'2' AS[TYPE], 
 'PCB2' AS IRAS, 
 TEASLIP.COMPANY_CODE 
 FROM EMPLOYEE,TEASLIP 
 WHERE EMP_NO <> '' 
 AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO 
 AND CONVERT(binary, TEASLIP.TSLIPJWP)  > 0";
            string sSQL2 = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO,
 RTRIM(EMP_NO) CODE, EMP_NAME[DESC],EMAIL_AC_NO,E_PASS,'3' AS[TYPE],
 'BIK' AS IRAS,
 TEASLIP.COMPANY_CODE
 FROM EMPLOYEE,TEASLIP
 WHERE EMP_NO <> ''
 AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO
 AND CONVERT(binary, TEASLIP.TSECT_G)  > 0";
            string sSQL3 = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, 
 RTRIM(EMP_NO) CODE, EMP_NAME[DESC],EMAIL_AC_NO,E_PASS,'4' AS[TYPE], 
 'PAYHIS' AS IRAS, 
 TEASLIP.COMPANY_CODE 
 FROM EMPLOYEE,TEASLIP 
 WHERE EMP_NO <> '' 
 AND EMPLOYEE.EMP_NO = TEASLIP.EMPNO 
 AND CONVERT(binary, TEASLIP.TPAYHIS)  > 0";

            // Only an empty code maps to blank TEASLIP company codes. Every other value, including
            // "ALL", must match TEASLIP.COMPANY_CODE exactly.
            if (company.Code == "")
                company_code = company_code + " AND TEASLIP.COMPANY_CODE='' ";
            else
                company_code = company_code + " AND TEASLIP.COMPANY_CODE=@COMPANYCODE ";

            if (groupby.Code != "")
            {
                if (filterby.Code != "")
                {
                    company_code = company_code + " AND " + filterby.Description + " IN (SELECT CODE FROM CODE WHERE CATEGORY = @CATEGORY AND CODE=@CODE AND ISACTIVE = 1)";
                }
                else
                {
                    company_code = company_code + " AND " + filterby.Description + " IN (SELECT CODE FROM CODE WHERE CATEGORY = @CATEGORY AND ISACTIVE = 1)";
                }
            }

            // The GROUP BY uses TEASLIP.COMPANY_CODE to match the select list. An employee whose
            // slips carry two company codes can therefore appear twice for one type.
            company_code = company_code +
            " AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE" +
            " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" +
            " AND EMPLOYEE.EMP_NO <>'' " + query.UQuery +
            " AND PERIOD = @YEAR" +
            " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME," +
            " EMPLOYEE.EMAIL_AC_NO, EMPLOYEE.E_PASS," +
            " TEASLIP.COMPANY_CODE " +
            " ORDER BY EMPLOYEE.EMP_NO";
            company_code = company_code.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear },
                { dbconn.ParamSyntax + "COMPANYCODE", company.Code },
                { dbconn.ParamSyntax + "CODE", filterby.Code },
                { dbconn.ParamSyntax + "YEAR", period.Year + "12" },
                { dbconn.ParamSyntax + "CATEGORY", groupby.Code }
            };
            try
            {
                DataTable dt1 = new DataTable();
                DataTable dt2 = new DataTable();
                DataTable dt3 = new DataTable();
                DataTable dt4 = new DataTable();

                for (int i = 0; i < IrasType.Count(); i++)
                {

                    if (IrasType[i].Replace("'", "") == "1")
                    {
                        dbconn.FillTable(sSQL + company_code, dbconn.dbTrans, dt1, param);
                        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    else if (IrasType[i].Replace("'", "") == "2")
                    {
                        dbconn.FillTable(sSQL1 + company_code, dbconn.dbTrans, dt2, param);
                        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    else if (IrasType[i].Replace("'", "") == "3")
                    {
                        dbconn.FillTable(sSQL2 + company_code, dbconn.dbTrans, dt3, param);
                        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    else if (IrasType[i].Replace("'", "") == "4")
                    {
                        dbconn.FillTable(sSQL3 + company_code, dbconn.dbTrans, dt4, param);
                        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                // Tables are merged in type order and then re-sorted, so the order of tokens in
                // Type does not affect the result.
                if (dt1 != null && dt1.Rows.Count > 0) dtAll.Merge(dt1);
                if (dt2 != null && dt2.Rows.Count > 0) dtAll.Merge(dt2);
                if (dt3 != null && dt3.Rows.Count > 0) dtAll.Merge(dt3);
                if (dt4 != null && dt4.Rows.Count > 0) dtAll.Merge(dt4);

                DataView dvMain = dtAll.DefaultView;
                if (dvMain != null && dvMain.Count > 0)
                {
                    dvMain.Sort = "CODE, TYPE";
                    dt = dvMain.ToTable();
                }
               
                dtAll = null;
                dt1 = null;
                dt2 = null;
                dt3 = null;
                dt4 = null;
            }

            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Runs an ad hoc employee listing filtered by obj.QUERYSTRING, which is appended unchanged
        /// after the built-in WHERE and is not parameter-rewritten.
        /// </summary>
        public DataTable GetQueryResult(ReportCodeM obj, DbConnect dbconn)
        {


            DataTable dt = new DataTable();
            try
            {
                // Department text comes from a scalar subquery on CODE. SEX codes F and M become
                // FEMALE and MALE, and any other value becomes an empty string.
                string sSQL = " SELECT RTRIM(EMP_NO) AS EMP_NO,RTRIM(EMP_NAME) AS EMP_NAME,DOB,(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'DEP' AND CODE = DEPARTMENT_CODE)DEPARTMENT_CODE," +
                              "CASE WHEN SEX = 'F' THEN 'FEMALE'" +
                              "WHEN SEX = 'M' THEN 'MALE' " +
                              "ELSE '' END SEX, " +
                              " HIRED_DATE,TERMINATION_DATE FROM EMPLOYEE WHERE EMP_NO <> '' " + obj.QUERYSTRING;


                // This overload of FillTable is called without a parameter dictionary, so
                // QUERYSTRING must hold literal values.
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                // Every failure, including the ErrMsg-based one, is replaced by a generic message.
                // The original text is checked only to detect the scalar-subquery error raised
                // when one department code maps to several CODE rows.
                if (ex.Message.ToLower().Contains("subquery returned more than 1 value"))
                    throw new Exception("Invalid Query.\r\n" + "Query result fail due to duplicate department code found in code table.");
                else 
                    throw new Exception("Invalid Query");
            }

            return dt;
        }

        /// <summary>
        /// Lists employee numbers and names still relevant for the period's year, using the same
        /// last-payment-date rule as the email queries plus query.UQuery.
        /// </summary>
        public DataTable LoadEmpNoAndNameByLastPaymentDate(Period period,Query query,DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // GROUP BY on EMP_NO and EMP_NAME collapses any duplicate rows, and the list is
            // ordered by employee number.
            string sSQL = " SELECT RTRIM(EMP_NO) EMP_NO, RTRIM(EMP_NAME) EMP_NAME" +
            " FROM EMPLOYEE" +
            " WHERE EMP_NO<>'' AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE" +
            " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" +
            " AND EMPLOYEE.EMP_NO <>'' " + query.UQuery + 
            " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME" +
            " ORDER BY EMPLOYEE.EMP_NO";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear }
            };
            try
            {
               dbconn.FillTable(sSQL, dbconn.dbTrans,dt,param);
               if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                   throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }


        /// <summary>
        /// Returns the distinct PAY_GROUP values among employees that pass the year's last-payment
        /// filter and query.UQuery. The result has no ORDER BY, so row order is not fixed.
        /// </summary>
        public DataTable LoadPayGroup(Period period, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sSQL = " SELECT DISTINCT PAY_GROUP " +
            " FROM EMPLOYEE" +
            " WHERE EMP_NO<>'' AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE" +
            " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" +
            " AND EMPLOYEE.EMP_NO <>'' " + query.UQuery;

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear }
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }


        /// <summary>
        /// Returns the distinct COMPANY_CODE values with their names for employees in the year's
        /// filter. A code with no Companies row gets a NULL COMPANYNAME.
        /// </summary>
        public DataTable LoadCompany_Code(Period period, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // The name subquery is correlated on the employee's COMPANY_CODE. Two Companies rows
            // with one code would make this scalar subquery fail.
            string sSQL = " SELECT DISTINCT RTRIM(COMPANY_CODE)COMPANY_CODE, " +
            " (SELECT RTRIM(CompanyName) FROM Companies WHERE COMPANY_CODE = CompanyCode) COMPANYNAME " +
            " FROM EMPLOYEE" +
            " WHERE EMP_NO<>'' AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE" +
            " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" +
            " AND EMPLOYEE.EMP_NO <>'' " + query.UQuery;

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear }
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Same as LoadCompany_Code but reads the EMPLOYEE.COMPANYCODE column and returns it as
        /// COMPANYCODE, qualifying both tables in the correlation.
        /// </summary>
        public DataTable LoadCompanyCode(Period period, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sSQL = " SELECT DISTINCT RTRIM(COMPANYCODE)COMPANYCODE, " +
            " (SELECT RTRIM(CompanyName) FROM Companies WHERE EMPLOYEE.COMPANYCODE = Companies.CompanyCode) COMPANYNAME " +
            " FROM EMPLOYEE" +
            " WHERE EMP_NO<>'' AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE" +
            " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" +
            " AND EMPLOYEE.EMP_NO <>'' " + query.UQuery;

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear }
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }


        /// <summary>
        /// Returns each distinct FUND_LEVY class of employees in the year's filter with its
        /// upper-cased FW_LEVY description for period.Year.
        /// </summary>
        public DataTable LoadFundLevy(Period period, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // DISTINCT inside the subquery tolerates repeated identical descriptions for a class
            // and year. Differing descriptions still return more than one value and fail, and a
            // class with no match gets NULL.
            string sSQL = " SELECT DISTINCT RTRIM(FUND_LEVY)FUND_LEVY, " +
            " (SELECT DISTINCT RTRIM(UPPER([DESCRIPTION])) FROM FW_LEVY WHERE CLASS = FUND_LEVY AND [YEAR] = @YEAR) DESCRIPTION" +
            " FROM EMPLOYEE" +
            " WHERE EMP_NO<>'' AND (LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE" +
            " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')" +
            " AND EMPLOYEE.EMP_NO <>'' " + query.UQuery;

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            // LAST_PAYMENT_DATE and YEAR are both bound here because this is the only lookup whose
            // subquery also needs the year.
            param = new Dictionary<string, object>
            { 
                { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", period.FirstDateOfYear },
                { dbconn.ParamSyntax + "YEAR", period.Year }
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns one row with four counts for the employees listed in obj.EMPCODE between
        /// BEGINDDATE and ENDDATE: ACTIVE, NEWHIRED, LASTPAY and RESIGN.
        /// </summary>
        public DataTable GetEmployeeStatusByPeriod(Casual obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // obj.EMPCODE is placed inside IN (...) as-is, so it must already be a comma-separated
            // list of SQL literals. An employee hired on the begin date counts as NEWHIRED, not
            // ACTIVE. An employee hired and terminated inside the range falls in none of the four
            // counts.
            string strSQL = @"SELECT  
 (SELECT COUNT(EMP_NO)MYCOUNT FROM EMPLOYEE 
 WHERE HIRED_DATE < @BEGINDATE AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > @ENDDATE) AND EMP_NO IN (" + obj.EMPCODE + ")) AS ACTIVE, " +
            "(SELECT COUNT(EMP_NO)MYCOUNT FROM EMPLOYEE " +
            " WHERE HIRED_DATE IS NOT NULL AND HIRED_DATE BETWEEN @BEGINDATE AND @ENDDATE AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE = '') AND EMP_NO IN (" + obj.EMPCODE + "))  AS NEWHIRED, " +
            "(SELECT COUNT(EMP_NO)MYCOUNT FROM EMPLOYEE  " +
            " WHERE (TERMINATION_DATE < @BEGINDATE) AND (LAST_PAYMENT_DATE BETWEEN @BEGINDATE AND @ENDDATE) AND EMP_NO IN (" + obj.EMPCODE + "))  AS LASTPAY, " +
            " (SELECT COUNT(EMP_NO)MYCOUNT FROM EMPLOYEE " +
            " WHERE ((TERMINATION_DATE BETWEEN @BEGINDATE AND @ENDDATE)) AND (HIRED_DATE < @BEGINDATE) AND EMP_NO IN (" + obj.EMPCODE + "))  AS RESIGN ";
            // Replacing '@' after concatenation also rewrites any '@' that appears inside
            // obj.EMPCODE.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "BEGINDATE", obj.BEGINDDATE },
                { dbconn.ParamSyntax + "ENDDATE", obj.ENDDATE }
            };
            try
            {
                // The result is always a single row, because every column is a scalar COUNT
                // subquery with no FROM clause at the outer level.
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
    }
}
