/*
 * Data-access methods for payroll processing that read and update employee records: existence
 * counts, employee-number lists for process reports and for department or mid-month runs, career
 * history, address and name lookups, and updates for conversion, transfer, photo, batch number and
 * mid-month amount. Each method writes SQL with '@' placeholders, rewrites them to
 * dbconn.ParamSyntax, builds a dictionary keyed with the same prefix, runs it through DbConnect,
 * and turns a non-blank ErrMsg into an exception. Several methods append caller-built query
 * fragments (XQuery, UQuery, WQuery) to the WHERE clause. Some methods keep their parameters in
 * the class's param member and null it in finally; others use a local dictionary.
 */
namespace Lorrerex.eSolution.ePayroll.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.BO;

    public partial class EmployeeDAL
    {
        /// <summary>
        /// Returns the number of EMPLOYEE rows whose EMP_NO equals EmpNo. It is 0 when the number
        /// is absent, 1 when present, and higher if the number occurs more than once. The
        /// parameters go into the class-level param member, not a local.
        /// </summary>
        public int HasEmpNo(string EmpNo, DbConnect dbconn)
        {
            int result = 0;
            string strSQL = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
            // Rewrites every '@' in the SQL text to the provider's parameter prefix. The
            // dictionary keys are built with that same prefix, so the names in the text and in the
            // dictionary match.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new()
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo }
            };
            try
            {
                // The count comes back through the ref argument. The statement runs with the
                // connection's dbTrans, the transaction object held on this DbConnect.
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref result, param);

                // DbConnect reports a failure through ErrMsg rather than by throwing, so this
                // check is what surfaces it. A whitespace-only message counts as no error, and
                // ErrMsg must not be null for Trim to run.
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
                // Clears the shared param member whether the query succeeded or threw.
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Takes one string holding several employee numbers joined by the three-character
        /// separator quote-comma-quote. It returns the EMP_NO of each one that exists in EMPLOYEE;
        /// numbers with no matching row are simply absent from the table.
        /// </summary>
        public DataTable GetEmpNoForProcessReport(string EmpNo, DbConnect dbconn)
        {
            Dictionary<string, object> param = new();
            DataTable dtblEmpDetail = new();
            try
            {
                // AddEmpNoInParams adds one dictionary entry per number and returns '@'-prefixed
                // names. The Replace on the next line must come after it so those names are also
                // rewritten to ParamSyntax.
                string strSQL = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IN (" + AddEmpNoInParams(EmpNo, param, dbconn) + ")";
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dtblEmpDetail, param);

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
            return dtblEmpDetail;
        }

        /// <summary>
        /// Same split-and-bind approach as GetEmpNoForProcessReport, but it reads EMPSERV for one
        /// Period. It returns each matching EMP_NO with its EMPLOYMENT_TYPE, so an employee with
        /// several EMPSERV rows for that period appears several times.
        /// </summary>
        public DataTable GetEmpNoForProcessReport_LORREVEX(string EmpNo, string Period, DbConnect dbconn)
        {
            Dictionary<string, object> param = new();
            DataTable dtblEmpDetail = new();
            try
            {
                // The dictionary is replaced here with the Period entry before AddEmpNoInParams
                // runs. Reassigning it after that call would drop all the EMP_NO entries the
                // helper adds.
                param = new()
                {
                    { dbconn.ParamSyntax + "Period", Period }
                };
                string strSQL = "SELECT EMP_NO, EMPLOYMENT_TYPE FROM EMPSERV WHERE EMP_NO IN (" + AddEmpNoInParams(EmpNo, param, dbconn) + ") AND PERIOD=@Period";
                // A single Replace covers both the @EMP_NOn names from the helper and @Period.
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dtblEmpDetail, param);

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
            return dtblEmpDetail;
        }

        private static string AddEmpNoInParams(string EmpNo, Dictionary<string, object> param, DbConnect dbconn)
        {
            // Null becomes an empty string, and Split then yields one empty element. So null or
            // empty input still produces one placeholder, @EMP_NO0 bound to "", and the IN list is
            // never empty.
            string[] empNos = (EmpNo ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> names = new();
            for (int i = 0; i < empNos.Length; i++)
            {
                names.Add("@EMP_NO" + i);
                // Uses the indexer, so an existing key is overwritten rather than throwing.
                // Entries the caller already placed, such as Period, are kept.
                param[dbconn.ParamSyntax + "EMP_NO" + i] = empNos[i];
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Lists employees of one department and employment type, and the result feeds a selection
        /// list. Each row has a trimmed EMP_NO and a display EMP_NAME, both limited by the caller's
        /// fragments and a last-payment window.
        /// </summary>
        public DataTable GetEmpNoByEmploymentTypeAndDepartment(EmployeeSearchParam obj, FilterBy filter, DbConnect dbconn)
        {
            Dictionary<string, object> param = new();
            DataTable dtblEmpNo = new();
            try
            {
                // The display name is the trimmed name, then " [", the trimmed number and " ]".
                // For example, name "X" and number "E01" give "X [E01 ]". XQuery and UQuery are
                // inserted verbatim between fixed clauses, so each must begin with its own
                // connective such as AND. An employee passes the date test if the last payment
                // lies between StartDate and EndDate, is NULL, equals the fixed low date in the
                // query, or falls in a year after Year.
                var strSQL = "SELECT RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME) +' ['+RTRIM(EMP_NO)+' ]' AS EMP_NAME FROM EMPLOYEE" + 
                    "\r\n WHERE EMP_NO<>'' " + obj.XQuery + obj.UQuery + 
                    "\r\n AND DEPARTMENT_CODE=@DEPARTMENT_CODE AND EMP_TYPE=@EMP_TYPE " + 
                    "\r\n AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL " + 
                    "\r\n OR LAST_PAYMENT_DATE = '1900-01-01' OR @Year <YEAR(LAST_PAYMENT_DATE))";

                // The Replace runs after concatenation, so any '@' inside the appended XQuery and
                // UQuery fragments is rewritten too.
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
                param = new()
                {
                    { dbconn.ParamSyntax + "Year", obj.Year },
                    { dbconn.ParamSyntax + "StartDate", obj.StartDate },
                    { dbconn.ParamSyntax + "EndDate", obj.EndDate },
                    { dbconn.ParamSyntax + "EMP_TYPE", filter.EmploymentType },
                    { dbconn.ParamSyntax + "DEPARTMENT_CODE", filter.Department }
                };

                dbconn.FillTable(strSQL, dbconn.dbTrans, dtblEmpNo, param);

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
            return dtblEmpNo;
        }

        /// <summary>
        /// Same selection and output shape as GetEmpNoByEmploymentTypeAndDepartment. An employee
        /// passes the date test when TERMINATION_DATE is after StartDate, NULL, blank, or the fixed
        /// low date in the query, rather than by last payment date.
        /// </summary>
        public DataTable GetEmpNoByEmploymentTypeAndDepartment_ProcessLORREVEX(EmployeeSearchParam obj, FilterBy filter, DbConnect dbconn)
        {
            Dictionary<string, object> param = new();
            DataTable dtblEmpNo = new();
            try
            {
                var strSQL = "SELECT RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME) +' ['+RTRIM(EMP_NO)+' ]' AS EMP_NAME FROM EMPLOYEE" +
                    "\r\n WHERE EMP_NO<>'' " + obj.XQuery + obj.UQuery +
                    "\r\n AND DEPARTMENT_CODE=@DEPARTMENT_CODE AND EMP_TYPE=@EMP_TYPE " +
                    "\r\n AND (TERMINATION_DATE > @StartDate OR TERMINATION_DATE IS NULL OR TERMINATION_DATE = '' OR TERMINATION_DATE = '01/01/1900')";

                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
                param = new()
                {
                    { dbconn.ParamSyntax + "Year", obj.Year },
                    { dbconn.ParamSyntax + "StartDate", obj.StartDate },
                    { dbconn.ParamSyntax + "EndDate", obj.EndDate },
                    { dbconn.ParamSyntax + "EMP_TYPE", filter.EmploymentType },
                    { dbconn.ParamSyntax + "DEPARTMENT_CODE", filter.Department }
                };

                dbconn.FillTable(strSQL, dbconn.dbTrans, dtblEmpNo, param);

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
            return dtblEmpNo;
        }

        /// <summary>
        /// Returns the EMP_PROS career rows for obj.EmpNo. Each row has descriptions looked up in
        /// CODE by category and several EMPLOYEE columns pulled in per row. Rows are ordered newest
        /// PAY_EFFECTIVE_DATE first, with CAREERID descending breaking ties, so row 0 is the latest
        /// record.
        /// </summary>
        public DataTable GetCaeerRecordByEmpNoLORREVEX(FilterBy obj, DbConnect dbconn)
        {
            param = new();
            DataTable dtbl = new();
            try
            {
                // [DESC] is bracketed because DESC is an SQL keyword. Each parenthesised lookup is
                // a scalar subquery, so it yields NULL when nothing matches. SQL Server fails the
                // whole statement if any one lookup matches more than one row, for example two
                // CODE rows with the same code and category.
                string strSQL = "SELECT \r\n" +
                                    " EP.CAREERID,EP.CODE,EP.PAY_EFFECTIVE_DATE,EP.PROGRESSION_DATE,EP.OCCUPATION,EP.GRADE,EP.SCHEME,EP.NEW_SALARY,EP.DEPARTMENT,EP.EMPLOYMENT_TYPE,\r\n" +
                                    " EP.COST_CENTRE,EP.DIVISION,EP.SECTION,EP.OLD_SALARY,EP.NEW_SALARY,EP.INCRE_REVIEW_DATE,EP.NEXT_INCR_DATE,AWS_DATE,NEXT_AWS_DATE,JOBGRADE,PRO_TYPE,EP.CATEGORY,EP.OLD_COST_CENTRE,EP.OLD_OCCUPATION, \r\n" +
                                    " (SELECT [DESC] FROM CODE WHERE CODE=EP.CODE AND CATEGORY ='PRO') PRO_DESC, \r\n" +
                                    " (SELECT [DESC] FROM CODE WHERE CODE=EP.OCCUPATION AND CATEGORY ='OCU') OCU_DESC,\r\n" +
                                    " (SELECT [DESC] FROM CODE WHERE CODE=EP.GRADE AND CATEGORY ='OVL') OVL_DESC,\r\n" +
                                    " (SELECT [DESC] FROM CODE WHERE CODE=EP.COST_CENTRE AND CATEGORY ='CST') CST_DESC,\r\n" +
                                    " (SELECT [DESC] FROM CODE WHERE CODE=EP.DIVISION AND CATEGORY ='DIV') DIV_DESC,\r\n" +
                                    " (SELECT [DESC] FROM CODE WHERE CODE=EP.SECTION AND CATEGORY ='SEC') SEC_DESC,\r\n" +
                                    " (SELECT [DESC] FROM CODE WHERE CODE=EP.WORKGROUP AND CATEGORY ='WGP') WGP_DESC,\r\n" +
                                    " (SELECT [DESC] FROM CODE WHERE CODE=EP.DEPARTMENT AND CATEGORY ='DEP') DEP_DESC,\r\n" +
                                    " EP.WORKGROUP,\r\n" +
                                    " (SELECT RFUND_CODE1 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EP.EMP_NO)FUND_CODE,\r\n" +
                                    " (SELECT RFUND_CODE2 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EP.EMP_NO)FUND_CODE2,\r\n" +
                                    " (SELECT HIRED_DATE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EP.EMP_NO) HIRED_DATE, \r\n" +
                                    " (SELECT FUND_LEVY FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO= EP.EMP_NO) FUND_LEVY,\r\n" +
                                    " (SELECT MAPCODE FROM CODE WHERE CODE = EP.DEPARTMENT AND CATEGORY = 'DEP')TIER, \r\n" +
                                    " (SELECT MAPFIELD FROM CODE WHERE CODE = EP.DEPARTMENT AND CATEGORY = 'DEP')SUNSET_TIER, \r\n" +
                                    " (SELECT EDUCATION_CODE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EP.EMP_NO)EDUCATION_CODE, \r\n" +
                                    " (SELECT EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EP.EMP_NO)EMP_NAME, \r\n" +
                                    " (SELECT LEAVE_SCHEME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EP.EMP_NO)LEAVE_SCHEME, \r\n" +
                                    " (SELECT PAY_GROUP FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EP.EMP_NO)PAY_GROUP \r\n" +
                                    "  FROM EMP_PROS EP \r\n" +
                                    "  WHERE EMP_NO = @EMP_NO \r\n" +
                                    "  ORDER BY EP.PAY_EFFECTIVE_DATE DESC, CAREERID DESC ";
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
                param = new()
                {
                    { dbconn.ParamSyntax + "EMP_NO", obj.EmpNo }
                };
                dbconn.FillTable(strSQL, dbconn.dbTrans, dtbl, param);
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
            return dtbl;
        }

        /// <summary>
        /// Overwrites the identity, fund, tax account, organisational codes, workgroup and pay type
        /// on the EMPLOYEE row for obj.EMP_NO. Every listed column is written on each call, so a
        /// blank or null property clears the stored value. Nothing is returned, and an EMP_NO with
        /// no row updates nothing without error.
        /// </summary>
        public void UpdateConversionLORREVEX(ReDesignationAndPromo obj, DbConnect dbconn)
        {
            string strSQL = " UPDATE EMPLOYEE " +
                           "\r\n SET NEW_IC=@NEW_IC,E_PASS=@E_PASS,PR_APPROVE_DATE=@PR_APPROVE_DATE, FUND_LEVY=@FUND_LEVY, " +
                           "\r\n COST_CENTRE_CODE=@COST_CENTRE_CODE,DIVISION_CODE=@DIVISION_CODE,SECTION_CODE=@SECTION_CODE, " +
                           "\r\n FUND_AC_NO=@FUND_AC_NO,INCOME_TAX_AC_NO=@INCOME_TAX_AC_NO,WORKGROUP=@WORKGROUP,[PAY_TYPE]=@PAY_TYPE " +
                           "\r\n WHERE EMP_NO=@EMP_NO ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new()
            {
                { dbconn.ParamSyntax + "NEW_IC", obj.IC},
                { dbconn.ParamSyntax + "E_PASS", obj.IC},
                { dbconn.ParamSyntax + "PR_APPROVE_DATE", obj.PR_APRR_DATE},
                { dbconn.ParamSyntax + "FUND_LEVY",obj.CPFLEVY },
                { dbconn.ParamSyntax + "COST_CENTRE_CODE", obj.CST},
                { dbconn.ParamSyntax + "DIVISION_CODE", obj.DIV},
                { dbconn.ParamSyntax + "SECTION_CODE", obj.SEC},
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                { dbconn.ParamSyntax + "FUND_AC_NO", obj.CpfAcNo },
                { dbconn.ParamSyntax + "INCOME_TAX_AC_NO", obj.IncomeTaxNo },
                { dbconn.ParamSyntax + "WORKGROUP", obj.WORKGROUP },
                { dbconn.ParamSyntax + "PAY_TYPE", obj.PayType }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        /// Applies a transfer to the EMPLOYEE row for obj.EMP_NO. Cost centre, department,
        /// division, occupation, section, last update date, pay type, semi-month flag and mid-month
        /// percent are always written. Workgroup, employment type, job grade and pay group are
        /// written only when the conditions below hold.
        /// </summary>
        public void UpdateTransferLORREVEX(ReDesignationAndPromo obj, DbConnect dbconn)
        {
            // The optional assignments end with a comma because a fixed DIVISION_CODE assignment
            // follows them. The PAY_GROUP assignment starts with a comma because it follows
            // MID_MTH_PERCENT. WORKGROUP and NEW_EMP_TYPE are trimmed, so they must be non-null.
            // Pay_Group is compared untrimmed, so a null or whitespace value still adds the
            // PAY_GROUP clause. Example: PROMO_TYPE "P" with a blank WORKGROUP writes
            // JOB_GRADE_CODE but leaves WORKGROUP unchanged.
            string strSQL = "UPDATE EMPLOYEE SET " +
                            "\r\n  [COST_CENTRE_CODE] = @COST_CENTRE_CODE," +
                            "\r\n  [DEPARTMENT_CODE] = @DEPARTMENT_CODE," +
                            (obj.WORKGROUP.Trim() != string.Empty ? "[WORKGROUP]=@WORKGROUP," : "") +
                            (obj.NEW_EMP_TYPE.Trim() != string.Empty ? "[EMP_TYPE]=@EMP_TYPE," : "") +
                            (obj.PROMO_TYPE == "P" || obj.PROMO_TYPE == "R" || obj.PROMO_TYPE == "D" ? "[JOB_GRADE_CODE]=@JOB_GRADE_CODE," : "") +
                            "\r\n  [DIVISION_CODE] = @DIVISION_CODE,\r\n [OCCUPATION_CODE]=@OCCUPATION_CODE,\r\n  [SECTION_CODE] = @SECTION_CODE," +
                            "\r\n  [LASTUPDATEDATE] = @LASTUPDATEDATE, " +
                            "\r\n  [PAY_TYPE]=@PAY_TYPE,[IS_SEMI_MTH]=@IS_SEMI_MTH,[MID_MTH_PERCENT]=@MID_MTH_PERCENT " + (obj.Pay_Group != string.Empty ? ",[PAY_GROUP]=@PAY_GROUP" : " ") +
                            "\r\n   WHERE  [EMP_NO] = @EMP_NO ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // Every parameter is supplied whether or not its clause made it into the SQL.
            param = new()
            {
                { dbconn.ParamSyntax + "COST_CENTRE_CODE", obj.CST},
                { dbconn.ParamSyntax + "DEPARTMENT_CODE", obj.DEP},
                { dbconn.ParamSyntax + "OCCUPATION_CODE", obj.OCU},
                { dbconn.ParamSyntax + "DIVISION_CODE", obj.DIV},
                { dbconn.ParamSyntax + "SECTION_CODE",obj.SEC },
                { dbconn.ParamSyntax + "PAY_TYPE",obj.PayType },
                { dbconn.ParamSyntax + "IS_SEMI_MTH", obj.IsSemiMonth },
                { dbconn.ParamSyntax + "MID_MTH_PERCENT",obj.MidMonthPercent },
                { dbconn.ParamSyntax + "LASTUPDATEDATE", obj.MODIFY_DATE},
                { dbconn.ParamSyntax + "PAY_GROUP", obj.Pay_Group},
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                { dbconn.ParamSyntax + "WORKGROUP", obj.WORKGROUP },
                { dbconn.ParamSyntax + "EMP_TYPE", obj.NEW_EMP_TYPE },
                { dbconn.ParamSyntax + "JOB_GRADE_CODE", obj.JOB }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        /// Returns the filtered employees in EMP_NO order, each with the previous and next employee
        /// number and a 1-based row position for record navigation. It uses the same caller
        /// fragments and last-payment window as GetEmpNoByEmploymentTypeAndDepartment.
        /// </summary>
        public DataTable GetPreviousAndNextRow(EmployeeSearchParam obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new();
            DataTable dtblRowValue = new();

            try
            {
                // LAG, LEAD and ROW_NUMBER are computed after the WHERE filter, so neighbours are
                // taken within the filtered set only. With filtered numbers A, B and C, row B has
                // PREVIOUSVALUE A, NEXTVALUE C and ROWNO 2. A has a NULL PREVIOUSVALUE and C has a
                // NULL NEXTVALUE.
                string strSQL = "SELECT " +
                                "\r\n LAG(EMPLOYEE.EMP_NO) OVER (ORDER BY EMPLOYEE.EMP_NO) PREVIOUSVALUE, " +
                                "\r\n EMPLOYEE.EMP_NO, " +
                                "\r\n LEAD(EMPLOYEE.EMP_NO) OVER (ORDER BY EMPLOYEE.EMP_NO) NEXTVALUE, " +
                                "\r\n ROW_NUMBER() OVER (ORDER BY EMP_NO) AS [ROWNO], " +
                                "\r\n EMP_NAME,TERMINATION_DATE,RTRIM(TERMINATION_STATUS)TERMINATION_STATUS, " +
                                "\r\n HIRED_DATE, RTRIM(PAY_GROUP) PAY_GROUP " +
                                "\r\n FROM EMPLOYEE " +
                                "\r\n WHERE EMP_NO<>''  " + obj.XQuery + obj.UQuery +
                                "\r\n AND (LAST_PAYMENT_DATE BETWEEN @StartDate AND @EndDate OR LAST_PAYMENT_DATE IS NULL " +
                                "\r\n OR LAST_PAYMENT_DATE = '1900-01-01' OR @YEAR <YEAR(LAST_PAYMENT_DATE)) " +
                                "\r\n ORDER BY EMPLOYEE.EMP_NO ";
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
                param = new()
                {
                    { dbconn.ParamSyntax + "YEAR", obj.Year },
                    { dbconn.ParamSyntax + "EMP_NO", obj.EmpNo },
                    { dbconn.ParamSyntax + "StartDate", obj.StartDate },
                    { dbconn.ParamSyntax + "EndDate", obj.EndDate }
                };
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dtblRowValue, param);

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
            return dtblRowValue;
        }
        /// <summary>
        /// Returns 1 when the employee exists and FUND_LEVY is NULL or only spaces. It returns 0
        /// when the levy is filled or the employee does not exist, so 0 alone does not confirm that
        /// the employee exists.
        /// </summary>
        public int GetEmployeeFundLevyBlank(string EmpNo, DbConnect dbconn)
        {
            // ISNULL after RTRIM folds NULL and all-space values into '', so a single comparison
            // covers both cases.
            string strSQL = "SELECT COUNT(EMP_NO) FROM EMPLOYEE WHERE ISNULL(RTRIM(FUND_LEVY),'') ='' AND EMP_NO =@EMP_NO";
            int Count = 0;
            Dictionary<string, object> param = new() { { dbconn.ParamSyntax + "EMP_NO", EmpNo } };
            try
            {
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref Count, param);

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
            return Count;
        }

        /// <summary>
        /// Stores the byte array as the PHOTOGRAPH of the employee row, replacing any earlier
        /// photo. An unknown EmpNo updates nothing.
        /// </summary>
        public void UpdatePhoto(string EmpNo, byte[] photo, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMPLOYEE SET " +
                           "\r\n [PHOTOGRAPH]=@PHOTOGRAPH" +
                           "\r\n WHERE [EMP_NO] = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new()
            {
                { dbconn.ParamSyntax + "PHOTOGRAPH", photo },
                { dbconn.ParamSyntax + "EMP_NO", EmpNo }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        /// Same count as HasEmpNo: the number of EMPLOYEE rows with this EMP_NO, 0 when absent.
        /// </summary>
        public int ExistEmpNo(string EmpNo, DbConnect dbconn)
        {
            int result = 0;
            string strSQL = "SELECT COUNT(ID) FROM EMPLOYEE WHERE EMP_NO =@EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new()
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo }
            };
            try
            {

                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref result, param);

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
            return result;
        }

        /// <summary>
        /// Checks whether EmpNo appears in ColumnName of the table named by myTableName. It returns
        /// 1 if at least one row matches and 0 if none match or the column does not exist.
        /// </summary>
        public int ExistEmpNo(string myTableName, string ColumnName, string EmpNo, DbConnect dbconn)
        {
            int result = 0;
            DataTable dtEmployee = new();
            // COL_LENGTH returns NULL for a missing table or column, so the SELECT is skipped and
            // an empty table comes back. The table and column names are pasted into the text
            // rather than bound, so they must be valid identifiers. WITH (NOLOCK) reads without
            // taking shared locks.
            string strSQL = @"IF COL_LENGTH(@myTableName, @ColumnName) IS NOT NULL " +
                "\r\n BEGIN " +
                "\r\n SELECT TOP 1 " + ColumnName + " FROM " + myTableName + " WITH (NOLOCK) WHERE "
               + ColumnName + " =@EMP_NO" + "\r\n END";
            // Rewrites all three placeholders, @myTableName, @ColumnName and @EMP_NO, to the
            // provider prefix.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new()
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                { dbconn.ParamSyntax + "myTableName", myTableName },
                 { dbconn.ParamSyntax + "ColumnName", ColumnName }
            };

            try
            {

                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dtEmployee, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                else if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    // TOP 1 caps the result at one row, so result is only ever 0 or 1.
                    result = dtEmployee.Rows.Count;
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
            return result;
        }

        /// <summary>
        /// Returns the home, other, emergency-contact and spouse address and contact columns, plus
        /// COMPANY_CODE and DOBCTRY, for one employee. The table is empty when EmpNo matches no
        /// row. EMERGENCY_CONTACT2 is selected twice, so the DataTable gets an extra column for the
        /// repeat.
        /// </summary>
        public DataTable GetEmployeeAddressByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dtblAddress = new();
            string strSQL = "SELECT " +
                            "\r\n ADDR1, " +
                            "\r\n ADDR2, " +
                            "\r\n ADDR3, " +
                            "\r\n EMAIL_AC_NO, " +
                            "\r\n MOBILE_PHONE, " +
                            "\r\n TEL_NO, " +
                            "\r\n TEL_EXT, " +
                            "\r\n TEL_NO_HOME, " +
                            "\r\n POSTAL_CODE, " +
                            "\r\n EMG_ADDRESS1, " +
                            "\r\n EMG_ADDRESS2, " +
                            "\r\n EMG_ADDRESS3, " +
                            "\r\n EMG_POSTAL, " +
                            "\r\n EMG_CONTACT_RELATION, " +
                            "\r\n EMG_EMAIL1, " +
                            "\r\n EMG_TEL, " +
                            "\r\n EMERGENCY_CONTACT, " +
                            "\r\n EMERGENCY_CONTACT2, " +
                            "\r\n EMG_ID, " +
                            "\r\n EMG_ALIAS, " +
                            "\r\n EMG_TEL2,EMG_MOBILE1,EMG_MOBILE2, " +
                            "\r\n EMG_ADDR21, " +
                            "\r\n EMG_ADDR22, " +
                            "\r\n EMG_ADDR23, " +
                            "\r\n EMG_POSTAL2, " +
                            "\r\n EMG_EMAIL2, " +
                            "\r\n ADDRO1, " +
                            "\r\n ADDRO2, " +
                            "\r\n ADDRO3, " +
                            "\r\n OPOSTAL_CODE," +
                            "\r\n SPOUSE_ADDRESS1, " +
                            "\r\n SPOUSE_ADDRESS2, " +
                            "\r\n SPOUSE_ADDRESS3, " +
                            "\r\n SPOUSE_EMAIL, " +
                            "\r\n SPOUSE_FAX, " +
                            "\r\n SPOUSE_MPHONE, " +
                            "\r\n SPOUSE_NAME, " +
                            "\r\n SPOUSE_PHONE, " +
                            "\r\n SPOUSE_POSTAL,COMPANY_CODE,DOBCTRY,EMERGENCY_CONTACT2 " +
                            "\r\n FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new()
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo }
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dtblAddress, param);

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
            return dtblAddress;
        }

        /// <summary>
        /// Returns the full name and its surname, first and middle parts for one employee, or an
        /// empty table if EmpNo matches nothing.
        /// </summary>
        public DataTable GetEmployeeNameByEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dtblEmpName = new();
            string strSQL = "SELECT " +
                            "\r\n EMP_NAME, " +
                            "\r\n SURNAME, " +
                            "\r\n FIRSTNAME, " +
                            "\r\n MIDDLENAME " +
                            "\r\n FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new()
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo }
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dtblEmpName, param);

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
            return dtblEmpName;
        }

        /// <summary>
        /// Sets BATCH_NO on the employee's row. An unknown EmpNo changes nothing, and the method
        /// reports nothing back.
        /// </summary>
        public void UpdateBatchNumber(string EmpNo, string BatchNo, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMPLOYEE SET BATCH_NO = @BATCH_NO WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new()
            {
                { dbconn.ParamSyntax + "BATCH_NO", BatchNo },
                { dbconn.ParamSyntax + "EMP_NO", EmpNo }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        /// Lists employees in obj.BatchGroup with a GENERATEDB4 count of their YTDEMPL rows for the
        /// chosen CYCLE and PERIOD. A non-zero count shows that rows already exist for that cycle
        /// and period. The XQuery, UQuery and WQuery fragments from obj.Query are appended to the
        /// WHERE clause.
        /// </summary>
        public DataTable LoadProcessedEmployee(FilterBy obj, DbConnect dbconn)
        {
            DataTable dtbl = new();
            string strSQL = @"SELECT EMPLOYEE.EMP_NO, " +
"(SELECT COUNT(EMP_CODE) FROM YTDEMPL P WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE=@CYCLE AND P.PERIOD=@PERIOD) AS GENERATEDB4 " +
"FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=@BATCH_GROUP " + obj.Query.XQuery + obj.Query.UQuery + obj.Query.WQuery;

            try
            {
                // Rewriting happens after the fragments are joined, so any '@' they contain is
                // converted as well. The shared param member is not cleared in this method.
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
                param = new()
                {
                    { dbconn.ParamSyntax + "PERIOD", obj.Period.Value },
                    { dbconn.ParamSyntax + "CYCLE", obj.Period.sCycle },
                    { dbconn.ParamSyntax + "BATCH_GROUP", obj.BatchGroup }
                };
                dbconn.FillTable(strSQL, dbconn.dbTrans, dtbl, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtbl;
        }

        /// <summary>
        /// Stores the mid-month amount on the employee's row. Rows for other employees are
        /// untouched, and an unknown EmpNo changes nothing.
        /// </summary>
        public void UpdateMidMonthAmountByEmpNo(string EmpNo, decimal MidMonthAmount, DbConnect dbconn)
        {
            string strSQL = " UPDATE EMPLOYEE SET MID_MTH_AMT = @MID_MTH_AMT WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new()
            {
                { dbconn.ParamSyntax + "EMP_NO", EmpNo },
                { dbconn.ParamSyntax + "MID_MTH_AMT", MidMonthAmount }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);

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
        /// Returns each employee's pay group, semi-month flag and stored mid-month amount for a
        /// mid-month run. Only employees whose last payment is on or after the first date of the
        /// period's year, NULL, or equal to the fixed low date in the query are included.
        /// </summary>
        public DataTable GetEmployeeForMidMonthProcess(MidMonthPayroll obj, DbConnect dbconn)
        {
            DataTable dtbl = new();
            // XQuery follows the closing parenthesis with no space, so the fragment must begin
            // with its own space and connective.
            string strSQL = " SELECT EMPLOYEE.EMP_NO, EMPLOYEE.PAY_GROUP, EMPLOYEE.IS_SEMI_MTH,EMPLOYEE.MID_MTH_AMT FROM EMPLOYEE " +
                "\r\n WHERE EMPLOYEE.EMP_NO <> '' AND (EMPLOYEE.LAST_PAYMENT_DATE >= @LAST_PAYMENT_DATE OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900')" +
                obj.Query.XQuery + obj.Query.UQuery;

            try
            {
                strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
                // Only one placeholder is used, and it takes obj.Period.FirstDateOfYear as the
                // lower bound for LAST_PAYMENT_DATE.
                param = new()
                {
                    { dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.Period.FirstDateOfYear }
                };
                dbconn.FillTable(strSQL, dbconn.dbTrans, dtbl, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtbl;
        }
    }
}
