/*
 * Reads and writes the EMPSERV table, whose rows are keyed in practice by employee number and a
 * six-character year-month period; the work covers searches, report loads, progression inserts and
 * updates, and copies or deletes over ranges of periods. Nearly every method takes the same path:
 * build SQL text, rewrite each '@' into dbconn.ParamSyntax, fill a dictionary whose keys carry
 * that same prefix, run it through DbConnect on dbconn.dbTrans, then raise an exception when
 * dbconn.ErrMsg is non-empty. Filter fragments from Query (UQuery, XQuery, cQuery, PeriodIn) are
 * spliced into the text as they are, while most single values go in as parameters. Salary columns
 * pass through Query.Encrypt or Query.Decrypt text that depends on dbconn.IsEncrypt. Most methods
 * share the dParams field and clear it in finally, so one instance must not run two calls at once.
 */
#region NameSpaces

using System;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Holds no data apart from dParams; callers pass an open DbConnect whose dbTrans scopes every
    /// statement, so several calls here can form one unit that the caller commits or rolls back.
    /// </summary>
    public class EmpServDAL
    {
        #region decleration

        /// <summary>
        /// Parameter dictionary reused by most methods: each call overwrites it before running and
        /// sets it back to null in finally, so nothing carries over between calls, but two
        /// overlapping calls on one instance would overwrite each other's values. The search
        /// loaders, UpdateEmpServFromGlobalChange and GetLenOfServiceYear use local dictionaries
        /// and leave this field alone.
        /// </summary>
        private Dictionary<string, Object> dParams = null;
        /// <summary>
        /// Table name matching the EMPSERV literal written into the statements of this class.
        /// </summary>
        public const string tablename = "EMPSERV";

        #endregion

        #region public function

        /// <summary>
        /// Returns right-trimmed EMP_NO and EMP_NAME of employees with EMPSERV rows in the chosen
        /// period or periods. An inner DISTINCT set applies every filter; an outer LEFT JOIN then
        /// adds each pay group's earliest START_DATE and latest END_DATE from PGRP_TRX for the
        /// year's first period in weeks 0 and 1. It keeps rows that have no LAST_PAYMENT_DATE, have
        /// the placeholder date, or have a last payment on or after that start. Rows come back
        /// ordered by EMP_NO.
        /// </summary>
        public DataTable LoadEmployeeCodeAndNamebyQueryandYear(Query query, DbConnect dbconn)
        {
            DataTable dtEmplployee = new DataTable();
            string sYear = string.Empty;
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            try
            {

                // The inner query is built as text in a fixed order: base join, UQuery, period
                // filter, optional company filter, then XQuery. Only after XQuery is the derived
                // table closed. Each appended fragment must bring its own leading AND, because
                // nothing is inserted between them.
                string sql = "SELECT A.EMP_NO,A.EMP_NAME FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME, PAY_GROUP, LAST_PAYMENT_DATE, HIRED_DATE " +
                            "\r\n FROM EMPSERV\r\n INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO\r\n WHERE EMPLOYEE.EMP_NO<>'' ";
                // Trim removes the outer spaces of UQuery, so a UQuery that starts with AND still
                // follows the trailing space of the base text. UQuery, PeriodIn and Period must
                // not be null, because Trim is called on each of them directly.
                if (!string.IsNullOrEmpty(query.UQuery.Trim())) sql += query.UQuery.Trim();
                // A non-empty PeriodIn wins over Period and is pasted in as a literal IN list of
                // quoted, comma-separated periods. Period is then not referenced in the SQL, yet
                // it is still trimmed and bound in the parameter block, so it must be non-null on
                // both paths.
                if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                {
                    sql += " AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
                    // The year comes from the first list entry only: quotes are removed, the text
                    // is split on commas, and the first four characters are taken. For entries of
                    // the form 'YYYYMM' this yields YYYY. A first entry shorter than four
                    // characters makes Substring throw ArgumentOutOfRangeException.
                    string[] tmp = query.PeriodIn.Trim().Replace("'", "").Split(',');
                    sYear = tmp[0].Substring(0, 4);
                }
                else
                {
                    sql += "\r\n AND EMPSERV.PERIOD = @Period ";
                    // Period needs at least four characters; a six-character YYYYMM value gives
                    // YYYY.
                    sYear = query.Period.Trim().Substring(0, 4);
                }
                // Null, empty and the exact string ALL skip the company clause. The parameter
                // block below repeats this test when it binds @Company, so any other code is both
                // filtered on and bound.
                if (query.CompanyCode != null && query.CompanyCode != "ALL" && query.CompanyCode != "")
                {
                    // A code made only of spaces passes the outer test but fails this one, so no
                    // clause is added, while the repeated test below still binds @Company.
                    if (!string.IsNullOrEmpty(query.CompanyCode.ToString().Trim()))
                    {
                        sql += "AND EMPLOYEE.COMPANY_CODE = @Company ";
                    }
                }
                // XQuery is appended inside derived table A, so it filters employees before the
                // pay-group join. A null XQuery adds nothing, because C# string concatenation
                // treats null as empty.
                sql += query.XQuery;
                // PGRP_TRX is reduced to one row per PAY_GROUP for period @ReportYear, limited to
                // WEEKNUMBER 0 or 1. Because this is a LEFT JOIN, an employee whose pay group has
                // no such row gets a NULL START_DATE. The comparison is then unknown, so that
                // employee stays only if LAST_PAYMENT_DATE is NULL or the placeholder date.
                sql += @") A
LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD = @ReportYear AND WEEKNUMBER IN (0, 1) GROUP BY PAY_GROUP) PGRP_TRX 
ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
WHERE (LAST_PAYMENT_DATE IS NULL 
OR LAST_PAYMENT_DATE = '1900-01-01' 
OR START_DATE <= LAST_PAYMENT_DATE)
ORDER BY EMP_NO";

                // Every '@' in the finished text becomes the provider's parameter prefix,
                // including any '@' inside the UQuery, XQuery or PeriodIn fragments. That is why
                // the dictionary keys below are built with the same prefix rather than a literal
                // '@'.
                sql = sql.Replace("@", dbconn.ParamSyntax);

                // ReportYear is the year plus "01", the first month of that year, so YYYY becomes
                // YYYY01. Period is bound even when PeriodIn kept the SQL from using it.
                param = new Dictionary<string, object>
                        {
                           {dbconn.ParamSyntax + "ReportYear", sYear + "01"},
                           {dbconn.ParamSyntax + "Period", query.Period.Trim()}
                        };

                if (query.CompanyCode != null && query.CompanyCode != "ALL" && query.CompanyCode != "") param.Add(dbconn.ParamSyntax + "Company", query.CompanyCode.Trim());

                // FillTable runs the query on the caller's open transaction and loads the rows
                // into the new DataTable, so the method always returns a table object, which may
                // have no rows.
                dbconn.FillTable(sql, dbconn.dbTrans, dtEmplployee, param);

                // A failure recorded in ErrMsg is turned into an exception here so callers see it
                // as one. ErrMsg must be non-null at this point, because Trim is called on it.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            return dtEmplployee;
        }

        /// <summary>
        /// Lists the distinct active JOB codes from CODE that are held by employees with an EMPSERV
        /// row in Period. Each code comes with its description and a MAPCODE label: GEN becomes
        /// General, MGT becomes Management and anything else an empty string. An employee counts
        /// only while LAST_PAYMENT_DATE is NULL, is the placeholder date, or falls in or after the
        /// year of Period.
        /// </summary>
        public DataTable LoadEMPSERVJobGradebyPeriod(Query query, DbConnect dbconn)
        {
            DataTable dtEmplployee = new DataTable();
            string sYear = string.Empty;
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            try
            {

                string sql = @"SELECT DISTINCT RTRIM(CODE.CODE) CODE,RTRIM(CODE.[DESC])[DESC],
(CASE WHEN rtrim([MAPCODE]) = 'GEN' THEN 'General' 
WHEN rtrim([MAPCODE])='MGT' THEN 'Management' ELSE '' END) MAPCODE FROM EMPSERV
INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO
INNER JOIN CODE ON CODE.CATEGORY = 'JOB' AND EMPSERV.JOB_GRADE = CODE.CODE AND CODE.[IsActive]=1 
 WHERE EMPLOYEE.EMP_NO<>''  ";
                // This if governs only the UQuery append; the Period clause and the year below
                // always run, so PeriodIn is never used by this method.
                if (!string.IsNullOrEmpty(query.UQuery.Trim())) sql += query.UQuery.Trim();
                    sql += "\r\n AND EMPSERV.PERIOD = @Period ";
                    sYear = query.Period.Trim().Substring(0, 4);

                sql += query.XQuery;
                // @ReportYear is the four-character year string, which SQL Server converts to a
                // number to compare with YEAR(LAST_PAYMENT_DATE). With a Period of YYYYMM, an
                // employee last paid in an earlier year is dropped, and one last paid in YYYY or
                // later is kept.
                sql += "AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR @ReportYear <= YEAR(LAST_PAYMENT_DATE))";

                sql = sql.Replace("@", dbconn.ParamSyntax);

                // Only the year and the period are bound; this method has no company filter.
                param = new Dictionary<string, object>
                        {
                           {dbconn.ParamSyntax + "ReportYear", sYear},
                           {dbconn.ParamSyntax + "Period", query.Period.Trim()}
                        };
                dbconn.FillTable(sql, dbconn.dbTrans, dtEmplployee, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            return dtEmplployee;
        }

        /// <summary>
        /// Returns each distinct EMPSERV.COMPANY code in Period with its name. The name is looked
        /// up per row from Companies by a correlated subquery and is NULL when no company matches.
        /// The same UQuery, XQuery and last-payment-year filters as the job-grade list apply.
        /// </summary>
        public DataTable LoadEMPSERVCOMPANYbyPeriod(Query query, DbConnect dbconn)
        {
            DataTable dtEmplployee = new DataTable();
            string sYear = string.Empty;
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            try
            {

                string sql = @"SELECT DISTINCT RTRIM(EMPSERV.COMPANY) COMPANYCODE,(SELECT RTRIM(CompanyName) FROM Companies WHERE CompanyCode = EMPSERV.COMPANY) CompanyName  FROM EMPSERV
INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";
                if (!string.IsNullOrEmpty(query.UQuery.Trim())) sql += query.UQuery.Trim();
                sql += "\r\n AND EMPSERV.PERIOD = @Period ";
                sYear = query.Period.Trim().Substring(0, 4);

                sql += query.XQuery;
                sql += "AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR @ReportYear <= YEAR(LAST_PAYMENT_DATE))";

                sql = sql.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>
                        {
                           {dbconn.ParamSyntax + "ReportYear", sYear},
                           {dbconn.ParamSyntax + "Period", query.Period.Trim()}
                        };
                dbconn.FillTable(sql, dbconn.dbTrans, dtEmplployee, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            return dtEmplployee;
        }

        /// <summary>
        /// Returns employees in the period or periods whose JOB_GRADE_CODE is among the MAP_CODE2
        /// values that OCCU_MAP maps from query.Page under MAP_TYPE EMS_AP. The distinct employee
        /// set is wrapped as derived table A, carrying the UQuery, period and XQuery filters plus
        /// the last-payment-year test. The job-grade test is then applied to A.
        /// </summary>
        public DataTable LoadEmployeeCodeAndNamebyQueryandYearByJobGrade(Query query, DbConnect dbconn)
        {
            DataTable dtJob = new DataTable();
            string sYear = string.Empty;
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            String mapCode = string.Empty;

            // The mapping subquery text is built only when Page is not empty; Page is also bound
            // as @MAP_CODE1 in the parameter block.
            if (query.Page != "")
            {
                mapCode = "SELECT MAP_CODE2 FROM OCCU_MAP where  MAP_CODE1= @MAP_CODE1 and MAP_TYPE = 'EMS_AP'";
            }
            try
            {

                string sql = "SELECT * FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,JOB_GRADE_CODE FROM EMPSERV\r\n INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO\r\n WHERE EMPLOYEE.EMP_NO<>'' ";

                if (!string.IsNullOrEmpty(query.UQuery.Trim())) sql += query.UQuery.Trim();
                // Same period choice as the name loader: PeriodIn as a literal list with the year
                // taken from its first entry, otherwise Period bound as @PERIOD.
                if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                {
                    sql += " AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
                    string[] tmp = query.PeriodIn.Trim().Replace("'", "").Split(',');
                    sYear = tmp[0].Substring(0, 4);
                }
                else
                {
                    sql += "\r\n AND EMPSERV.PERIOD = @PERIOD ";
                    sYear = query.Period.Trim().Substring(0, 4);
                }
                // XQuery and the last-payment-year condition go inside A. ")A" then closes the
                // derived table, and the OCCU_MAP subquery text is pasted into the IN list.
                sql += query.XQuery + "\r\n AND (\r\n LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR @ReportYear <=YEAR(LAST_PAYMENT_DATE))\r\n )A\r\n WHERE A.JOB_GRADE_CODE IN( " + mapCode + " )";

                sql = sql.Replace("@", dbconn.ParamSyntax);

                // MAP_CODE1 carries Page as it is, without the Trim that Period gets.
                param = new Dictionary<string, object>
                        {
                           {dbconn.ParamSyntax + "ReportYear", sYear},
                           {dbconn.ParamSyntax + "MAP_CODE1", query.Page},
                           {dbconn.ParamSyntax + "PERIOD", query.Period.Trim()}
                        };

                dbconn.FillTable(sql, dbconn.dbTrans, dtJob, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception db)
            {
                throw db;
            }
            return dtJob;
        }

        /// <summary>
        /// Returns one page of the employee search. It takes EMPLOYEE rows whose EMP_NO appears in
        /// the EMPSERV subquery for the chosen periods, optionally narrows them by cQuery, numbers
        /// them with ROW_NUMBER in EMP_NO order, and keeps RANK from StartRowNo to EndRowNo
        /// inclusive. GetEmployeeSearchByPeriodCount builds the same subquery for the total, so a
        /// filter changed here must be changed there as well, or the page and the count disagree.
        /// </summary>
        public DataTable LoadEmployeeSearchByPeriod(Query query, DbConnect dbconn)
        {
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            DataTable dt = new DataTable();
            try
            {
                string sql = "SELECT * FROM ( \r\n SELECT RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME)EMP_NAME, NEW_IC, HIRED_DATE, COMPANYCODE, CATEGORY_CODE, DEPARTMENT_CODE, \r\n " +
                                "DIVISION_CODE,EDUCATION_CODE,JOB_GRADE_CODE,OCCUPATION_CODE,SECTION_CODE, COST_CENTRE_CODE,LAST_PAYMENT_DATE" +
                                ",ROW_NUMBER() OVER (ORDER BY EMP_NO) AS RANK \r\n FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' AND EMP_NO IN ( \r\n ";
                // tmpsql selects the distinct employee numbers that become the IN list of the
                // outer EMPLOYEE query.
                string tmpsql = "SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV\r\n INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO\r\n WHERE EMPLOYEE.EMP_NO<>'' ";
                if (!string.IsNullOrEmpty(query.UQuery.Trim())) tmpsql += query.UQuery.Trim();
                // A given PeriodIn is pasted in literally; otherwise @PERIOD is bound from Period.
                if (!string.IsNullOrEmpty(query.PeriodIn.Trim())) tmpsql += "AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
                else tmpsql += "\r\n AND EMPSERV.PERIOD=@PERIOD ";
                tmpsql += query.XQuery + "\r\n AND (\r\n LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR @YEAR <=YEAR(LAST_PAYMENT_DATE))"; ;
                // CompanyCode is compared to ALL ignoring case. Any other value, including an
                // empty string, adds a filter on EMPSERV.COMPANY, so an empty code matches only
                // rows whose company is empty. CompanyCode must not be null, because ToString is
                // called on it.
                tmpsql += (query.CompanyCode.ToString().ToUpper() == "ALL" ? "" : "\r\n AND EMPSERV.COMPANY=@COMPANYCODE ");
                sql += tmpsql;
                sql += "\r\n ) ";
                // cQuery is added inside the ranked query after the IN list closes. It therefore
                // filters EMPLOYEE before ROW_NUMBER runs, and the ranks count only the rows that
                // pass it.
                sql += !string.IsNullOrEmpty(query.cQuery.Trim()) ? " AND " + query.cQuery : "";



                // For example, StartRowNo 11 and EndRowNo 20 return the eleventh to twentieth
                // ranked employees, a page of ten.
                sql += " ) AS EMPLOYEE WHERE RANK BETWEEN @START AND @END";
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, Object>
                        {
                           { dbconn.ParamSyntax + "YEAR", (!string.IsNullOrEmpty(query.Period.Trim()) ? query.Period.Trim().Substring(0, 4):"")},
                           { dbconn.ParamSyntax + "START", query.StartRowNo},
                           { dbconn.ParamSyntax + "END", query.EndRowNo},
                           { dbconn.ParamSyntax + "COMPANYCODE", query.CompanyCode},
                           { dbconn.ParamSyntax + "PERIOD", query.Period.Trim()}
                        };
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }


            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns how many EMPLOYEE rows match the search filter. It uses the same tmpsql and
        /// cQuery as LoadEmployeeSearchByPeriod but has no ranking, so it gives the total that the
        /// paged loader slices.
        /// </summary>
        public int GetEmployeeSearchByPeriodCount(Query query, DbConnect dbconn)
        {
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            DataTable dt = new DataTable();
            int itemp = 0;
            try
            {
                string sql = "SELECT COUNT(*) FROM EMPLOYEE \r\n WHERE EMPLOYEE.EMP_NO<>'' AND EMP_NO IN ( \r\n ";
                string tmpsql = "SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV\r\n INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO\r\n WHERE EMPLOYEE.EMP_NO<>'' ";
                if (!string.IsNullOrEmpty(query.UQuery.Trim())) tmpsql += query.UQuery.Trim();
                if (!string.IsNullOrEmpty(query.PeriodIn.Trim())) tmpsql += "AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
                else tmpsql += "\r\n AND EMPSERV.PERIOD=@PERIOD ";
                tmpsql += query.XQuery + "\r\n AND (\r\n LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR @YEAR <=YEAR(LAST_PAYMENT_DATE))"; ;
                tmpsql += (query.CompanyCode.ToString().ToUpper() == "ALL" ? "" : "\r\n AND EMPSERV.COMPANY=@COMPANYCODE ");
                sql += tmpsql;
                sql += "\r\n ) ";
                sql += !string.IsNullOrEmpty(query.cQuery.Trim()) ? " AND " + query.cQuery : "";

                sql = sql.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, Object>
                        {
                           { dbconn.ParamSyntax + "YEAR", (!string.IsNullOrEmpty(query.Period.Trim()) ? query.Period.Trim().Substring(0, 4):"")},
                           { dbconn.ParamSyntax + "COMPANYCODE", query.CompanyCode},
                           { dbconn.ParamSyntax + "PERIOD", query.Period.Trim()}
                        };
                // ExecuteScalar writes the single COUNT(*) value into itemp by reference; itemp
                // starts at 0 and is what the method returns.
                dbconn.ExecuteScalar(sql, false, ref itemp, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }


            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                param = null;
            }
            return itemp;
        }

        /// <summary>
        /// Inserts a new EMPSERV row for the employee and period from an EmployeeProgression. The
        /// progression code picks an optional creation-date column, and the employee status
        /// defaults from that choice. Salaries go in as Query.Encrypt text, and the OLD_* columns
        /// get the same values as their current counterparts. For example, code RESIGN maps to
        /// RESIGN_CREATION_DATE, sets an empty status to RE, and stores Status_update in that
        /// column.
        /// </summary>
        public void InsertEmpServ(EmployeeProgression empproObj, DbConnect dbconn)
        {
            String fieldname = "";
            fieldname = GetFieldNamebyProgressionCode(empproObj.Code);

            // Only an empty status is given a default: RE for resign codes, NH for first-join
            // codes, AC otherwise. The change is made on the caller's Employee object, so it is
            // still visible after the call. A null status does not equal string.Empty and is left
            // as it is.
            if (empproObj.Employee.Termination_status == string.Empty)
            {
                if (fieldname == "RESIGN_CREATION_DATE") empproObj.Employee.Termination_status = "RE";
                else if (fieldname == "NEWHIRE_CREATION_DATE") empproObj.Employee.Termination_status = "NH";
                else empproObj.Employee.Termination_status = "AC";
            }

            string sql = @" INSERT INTO EMPSERV (EMP_NO, PERIOD, CODE, EMP_STATUS, NEW_SALARY, OLD_SALARY, INCREMENT_SALARY, EFFECTIVE_DATE, 
PAYMENT_DATE, COST_CENTRE, CATEGORY, COMPANY, DEPARTMENT, OCCUPATION, SECTION, DIVISION, GRADE, JOB_GRADE,
GROSS_WAGE, OLD_DIVISION, OLD_CATEGORY, OLD_DEPARTMENT, OLD_COMPANY, OLD_SECTION, OLD_COST_CENTRE, OLD_OCCUPATION,
OLD_GRADE, OLD_JOBGRADE,PROFESSION_CODE,JOB_BAND_CODE,OLD_PROFESSION_CODE,OLD_JOB_BAND_CODE,";

            // The exact, case-sensitive customization value adds EMPLOYMENT_TYPE and
            // OLD_EMPLOYMENT_TYPE to the column list. A matching test below adds their two values,
            // and the two tests must stay in step so the column and value counts agree.
            if (empproObj.Customize_Company == "LORREVEX")
            {
                sql += @"
EMPLOYMENT_TYPE,OLD_EMPLOYMENT_TYPE,";
            }
            sql += @"
JOBLEVEL,";
            // Salaries are not parameters: Query.Encrypt turns each amount, together with the
            // IsEncrypt flag, into SQL text that is pasted into VALUES. {mycolumn} after AGE is a
            // placeholder for the optional creation-date column name.
            sql += @"
AGE
{mycolumn})
VALUES ( 
@EmpNo, @sPeriod, @Code, @EmpStatus,
" + Query.Encrypt(empproObj.Newslary.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(empproObj.Oldsalary.ToString(), dbconn.IsEncrypt) + @",
" + Query.Encrypt(empproObj.Incrementsalary.ToString(), dbconn.IsEncrypt) + @",
@EffectiveDate,
@PaymentDate, @CostCentre, @Category, @Company, @Department, @Occupation, @Section, @Division, @Grade, @JobGrade,
@GrossWage, @Division, @Category, @Department, @Company, @Section, @CostCentre, @Occupation,
@Grade, @JobGrade,@PROFESSION_CODE,@JOB_BAND_CODE,@PROFESSION_CODE,@JOB_BAND_CODE,";
            // Paired with the column test above, this binds EMPLOYMENT_TYPE twice: once for the
            // current column and once for the old one.
            if (empproObj.Customize_Company == "LORREVEX")
            {
                sql += @"@EMPLOYMENT_TYPE,@EMPLOYMENT_TYPE,";
            }
            sql += @"
@JOBLEVEL,";

            // {mycolumnval} holds the value marker for the optional column and comes just before
            // the VALUES list closes.
            sql += @"@Age {mycolumnval} )";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            // EmployeeCostCentre must hold at least one entry, since index 0 is read; an empty
            // list throws before any SQL runs.
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EmpNo", empproObj.Employee.No},
                            {dbconn.ParamSyntax + "sPeriod", empproObj.Employee.Period.Value},
                            {dbconn.ParamSyntax + "Code", empproObj.Code},
                            {dbconn.ParamSyntax + "EmpStatus", empproObj.Employee.Termination_status},
                            {dbconn.ParamSyntax + "CostCentre", empproObj.Employee.EmployeeCostCentre[0].CostCentre.Value},
                            {dbconn.ParamSyntax + "Category", empproObj.Employee.Category.Value},
                            {dbconn.ParamSyntax + "Company", empproObj.Employee.Company.Code},
                            {dbconn.ParamSyntax + "Department", empproObj.Employee.Department.Value},
                            {dbconn.ParamSyntax + "Occupation", empproObj.Employee.Occupation.Value},
                            {dbconn.ParamSyntax + "Section", empproObj.Employee.Section.Value},
                            {dbconn.ParamSyntax + "Division", empproObj.Employee.Division.Value},
                            {dbconn.ParamSyntax + "Grade", empproObj.Employee.Grade.Value},
                            {dbconn.ParamSyntax + "JobGrade", empproObj.Employee.JobGrade.Value},
                            {dbconn.ParamSyntax + "GrossWage", empproObj.GrossWage},
                            {dbconn.ParamSyntax + "Age", empproObj.Employee.Myage},
                            {dbconn.ParamSyntax + "EMPLOYMENT_TYPE", empproObj.EmploymentType},
                            {dbconn.ParamSyntax + "PROFESSION_CODE", empproObj.PROFESSION_CODE},
                            {dbconn.ParamSyntax + "JOB_BAND_CODE", empproObj.JOB_BAND_CODE},
                            {dbconn.ParamSyntax + "JOBLEVEL", empproObj.Employee.JobLevel.Value}
                        };

            // When there is a creation-date column, its name goes into the column list and its
            // marker into the values list. Each gets a leading comma, because AGE comes before the
            // placeholder. Without such a column, both placeholders are removed.
            if (fieldname != string.Empty)
            {
                dParams.Add(dbconn.ParamSyntax + fieldname, empproObj.Status_update);
                sql = sql.Replace("{mycolumn}", "," + fieldname);
                sql = sql.Replace("{mycolumnval}", ",@" + fieldname);
            }
            else
            {
                sql = sql.Replace("{mycolumn}", "");
                sql = sql.Replace("{mycolumnval}", "");
            }
            // DateTime.MinValue stands for no date and is sent as DBNull, so the column stores
            // NULL instead of the minimum date. PaymentDate follows the same rule using
            // PayeffectiveDate.
            if (empproObj.ProgressionDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "EffectiveDate", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "EffectiveDate", empproObj.ProgressionDate);
            }
            if (empproObj.PayeffectiveDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "PaymentDate", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "PaymentDate", empproObj.PayeffectiveDate);
            }
            try
            {
                // Runs on the caller's transaction; nothing is committed here.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Sets AGE only on the row matching the employee's number and Period.Value; other periods
        /// keep their age.
        /// </summary>
        public void UpdateAge(Employee employee, DbConnect dbconn)
        {
            string sql = " UPDATE EMPSERV SET AGE = @MY_AGE WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "MY_AGE", employee.Myage},
                            {dbconn.ParamSyntax + "EMP_NO", employee.No},
                            {dbconn.ParamSyntax + "PERIOD", employee.Period.Value}
                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Rewrites one EMPSERV row, the one for the employee's number and Period.Value, from a
        /// progression. Unlike InsertEmpServ, the OLD_* columns take the progression's separate Old
        /// values and OLD_PROGRESSION takes OldCode, so the row records the move from old to new.
        /// Status defaulting and the optional creation-date column follow the same rules as the
        /// insert.
        /// </summary>
        public void UpdateEmpServ(EmployeeProgression empproObj, DbConnect dbconn)
        {
            String fieldname = "";
            fieldname = GetFieldNamebyProgressionCode(empproObj.Code);

            if (empproObj.Employee.Termination_status == string.Empty)
            {
                if (fieldname == "RESIGN_CREATION_DATE") empproObj.Employee.Termination_status = "RE";
                else if (fieldname == "NEWHIRE_CREATION_DATE") empproObj.Employee.Termination_status = "NH";
                else empproObj.Employee.Termination_status = "AC";
            }

            // EMPLOYMENT_TYPE and OLD_EMPLOYMENT_TYPE are set only when their values are
            // non-empty, so a blank value keeps what the row already holds. {mycolumn} sits just
            // before AGE and, when filled, carries its own trailing comma.
            string sql = @" UPDATE EMPSERV
 SET CODE=@Code,
 EMP_STATUS=@EmpStatus,
 [OLD_SALARY] = " + Query.Encrypt(empproObj.Oldsalary.ToString(), dbconn.IsEncrypt) + @",
 [INCREMENT_SALARY] = " + Query.Encrypt(empproObj.Incrementsalary.ToString(), dbconn.IsEncrypt) + @",
 [NEW_SALARY] = " + Query.Encrypt(empproObj.Newslary.ToString(), dbconn.IsEncrypt) + @",
 EFFECTIVE_DATE=@EffectiveDate,
 PAYMENT_DATE=@PaymentDate,
 COST_CENTRE=@CostCentre,
 CATEGORY=@Category,
 COMPANY=@Company,
 DEPARTMENT=@Department,
 OCCUPATION=@Occupation,
 SECTION=@Section,
 DIVISION=@Division,
 GRADE=@Grade,
 JOB_GRADE=@JobGrade,
 GROSS_WAGE=@GrossWage,
 OLD_DIVISION=@OldDivision,
 OLD_CATEGORY=@OldCategory,
 OLD_DEPARTMENT=@OldDepartment,
 OLD_COMPANY=@OldCompany,
 OLD_SECTION=@OldSection,
 OLD_COST_CENTRE=@OldCostCentre,
 OLD_OCCUPATION=@OldOccupation,
 OLD_GRADE=@OldGrade,
 OLD_JOBGRADE=@OldJobGrade,
 OLD_PROGRESSION=@OldProgression, 
 PROFESSION_CODE=@PROFESSION_CODE,
 JOB_BAND_CODE=@JOB_BAND_CODE,
 OLD_PROFESSION_CODE=@OLD_PROFESSION_CODE,
 OLD_JOB_BAND_CODE=@OLD_JOB_BAND_CODE,
JOBLEVEL=@JOBLEVEL," + (!string.IsNullOrEmpty(empproObj.EmploymentType) ? @"
 EMPLOYMENT_TYPE=@EMPLOYMENT_TYPE," : "") + (!string.IsNullOrEmpty(empproObj.Old_EmploymentType) ? @"
 OLD_EMPLOYMENT_TYPE=@OLD_EMPLOYMENT_TYPE," : "") + @"
 {mycolumn}
 AGE=@Age
 WHERE EMP_NO=@EmpNo AND PERIOD=@sPeriod;";


            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EmpNo", empproObj.Employee.No},
                            {dbconn.ParamSyntax + "sPeriod", empproObj.Employee.Period.Value},
                            {dbconn.ParamSyntax + "Code", empproObj.Code},
                            {dbconn.ParamSyntax + "EmpStatus", empproObj.Employee.Termination_status},
                            {dbconn.ParamSyntax + "CostCentre", empproObj.Employee.EmployeeCostCentre[0].CostCentre.Value},
                            {dbconn.ParamSyntax + "Category", empproObj.Employee.Category.Value},
                            {dbconn.ParamSyntax + "Company", empproObj.Employee.Company.Code},
                            {dbconn.ParamSyntax + "Department", empproObj.Employee.Department.Value},
                            {dbconn.ParamSyntax + "Occupation", empproObj.Employee.Occupation.Value},
                            {dbconn.ParamSyntax + "Section", empproObj.Employee.Section.Value},
                            {dbconn.ParamSyntax + "Division", empproObj.Employee.Division.Value},
                            {dbconn.ParamSyntax + "Grade", empproObj.Employee.Grade.Value},
                            {dbconn.ParamSyntax + "JobGrade", empproObj.Employee.JobGrade.Value},
                            {dbconn.ParamSyntax + "GrossWage", empproObj.GrossWage},
                            {dbconn.ParamSyntax + "Age", empproObj.Employee.Myage},
                            {dbconn.ParamSyntax + "EMPLOYMENT_TYPE", empproObj.EmploymentType},
                            {dbconn.ParamSyntax + "OldDepartment", empproObj.OldDepartment},
                            {dbconn.ParamSyntax + "OldDivision", empproObj.OdlDivision},
                            {dbconn.ParamSyntax + "OldCategory", empproObj.OldCategory},
                            {dbconn.ParamSyntax + "OldCompany", empproObj.OldCompany},
                            {dbconn.ParamSyntax + "OldSection", empproObj.OldSection},
                            {dbconn.ParamSyntax + "OldCostCentre", empproObj.OldCostCenter},
                            {dbconn.ParamSyntax + "OldOccupation", empproObj.OldOccupation},
                            {dbconn.ParamSyntax + "OldGrade", empproObj.OldGrade},
                            {dbconn.ParamSyntax + "OldJobGrade", empproObj.OldJobGrade},
                            {dbconn.ParamSyntax + "OldProgression", empproObj.OldCode},
                            {dbconn.ParamSyntax + "PROFESSION_CODE", empproObj.PROFESSION_CODE},
                            {dbconn.ParamSyntax + "JOB_BAND_CODE", empproObj.JOB_BAND_CODE},
                            {dbconn.ParamSyntax + "OLD_PROFESSION_CODE", empproObj.OLD_PROFESSION_CODE},
                            {dbconn.ParamSyntax + "OLD_JOB_BAND_CODE", empproObj.OLD_JOB_BAND_CODE},
                            {dbconn.ParamSyntax + "OLD_EMPLOYMENT_TYPE", empproObj.Old_EmploymentType},
                            {dbconn.ParamSyntax + "JOBLEVEL", empproObj.Employee.JobLevel.Value}
                        };

            // The placeholder becomes NAME=@NAME, before the '@' rewrite below, so its marker gets
            // converted along with the rest.
            if (fieldname != string.Empty)
            {
                dParams.Add(dbconn.ParamSyntax + fieldname, empproObj.Status_update);
                sql = sql.Replace("{mycolumn}", fieldname + "=@" + fieldname + ",");
            }
            else
            {
                sql = sql.Replace("{mycolumn}", "");
            }
            if (empproObj.ProgressionDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "EffectiveDate", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "EffectiveDate", empproObj.ProgressionDate);
            }
            if (empproObj.PayeffectiveDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "PaymentDate", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "PaymentDate", empproObj.PayeffectiveDate);
            }

            // This rewrite comes after the placeholder is filled, so the optional column's marker
            // also gets the provider prefix.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Sets the same columns as UpdateEmpServ, except the profession, job band, job level and
        /// OLD_PROGRESSION columns. It does not default the employee status. It matches PERIOD
        /// &gt;= Period.Value, so the values reach the given period and every later row of that
        /// employee. For example, a Period of YYYY03 also rewrites YYYY04 through the last stored
        /// period.
        /// </summary>
        public void UpdateEmpServ2(EmployeeProgression empproObj, DbConnect dbconn)
        {
            String fieldname = "";
            fieldname = GetFieldNamebyProgressionCode(empproObj.Code);

            string sql = @" UPDATE EMPSERV
 SET CODE=@Code,
 EMP_STATUS=@EmpStatus,
 [NEW_SALARY] = " + Query.Encrypt(empproObj.Newslary.ToString(), dbconn.IsEncrypt) + @",
 [OLD_SALARY] = " + Query.Encrypt(empproObj.Oldsalary.ToString(), dbconn.IsEncrypt) + @",
 [INCREMENT_SALARY] = " + Query.Encrypt(empproObj.Incrementsalary.ToString(), dbconn.IsEncrypt) + @",
 EFFECTIVE_DATE=@EffectiveDate,
 PAYMENT_DATE=@PaymentDate,
 COST_CENTRE=@CostCentre,
 CATEGORY=@Category,
 COMPANY=@Company,
 DEPARTMENT=@Department,
 OCCUPATION=@Occupation,
 SECTION=@Section,
 DIVISION=@Division,
 GRADE=@Grade,
 JOB_GRADE=@JobGrade,
 GROSS_WAGE=@GrossWage,
 OLD_DIVISION=@OldDivision,
 OLD_CATEGORY=@OldCategory,
 OLD_DEPARTMENT=@OldDepartment,
 OLD_COMPANY=@OldCompany,
 OLD_SECTION=@OldSection,
 OLD_COST_CENTRE=@OldCostCentre,
 OLD_OCCUPATION=@OldOccupation,
 OLD_GRADE=@OldGrade,
 OLD_JOBGRADE=@OldJobGrade," + (!string.IsNullOrEmpty(empproObj.EmploymentType) ? @"
 EMPLOYMENT_TYPE=@EMPLOYMENT_TYPE," : "") + (!string.IsNullOrEmpty(empproObj.Old_EmploymentType) ? @"
 OLD_EMPLOYMENT_TYPE=@OLD_EMPLOYMENT_TYPE," : "") + @"
 {mycolumn}
 AGE=@Age
 WHERE EMP_NO=@EmpNo AND PERIOD>=@sPeriod;";


            // Only the markers this statement uses are bound; AGE is still written, so every
            // period from Period.Value onward gets the current age.
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EmpNo", empproObj.Employee.No},
                            {dbconn.ParamSyntax + "sPeriod", empproObj.Employee.Period.Value},
                            {dbconn.ParamSyntax + "Code", empproObj.Code},
                            {dbconn.ParamSyntax + "EmpStatus", empproObj.Employee.Termination_status},
                            {dbconn.ParamSyntax + "CostCentre", empproObj.Employee.EmployeeCostCentre[0].CostCentre.Value},
                            {dbconn.ParamSyntax + "Category", empproObj.Employee.Category.Value},
                            {dbconn.ParamSyntax + "Company", empproObj.Employee.Company.Code},
                            {dbconn.ParamSyntax + "Department", empproObj.Employee.Department.Value},
                            {dbconn.ParamSyntax + "Occupation", empproObj.Employee.Occupation.Value},
                            {dbconn.ParamSyntax + "Section", empproObj.Employee.Section.Value},
                            {dbconn.ParamSyntax + "Division", empproObj.Employee.Division.Value},
                            {dbconn.ParamSyntax + "Grade", empproObj.Employee.Grade.Value},
                            {dbconn.ParamSyntax + "JobGrade", empproObj.Employee.JobGrade.Value},
                            {dbconn.ParamSyntax + "GrossWage", empproObj.GrossWage},
                            {dbconn.ParamSyntax + "OldDivision", empproObj.OdlDivision},
                            {dbconn.ParamSyntax + "OldCategory", empproObj.OldCategory},
                            {dbconn.ParamSyntax + "OldDepartment", empproObj.OldDepartment},
                            {dbconn.ParamSyntax + "OldCompany", empproObj.OldCompany},
                            {dbconn.ParamSyntax + "OldSection", empproObj.OldSection},
                            {dbconn.ParamSyntax + "OldCostCentre", empproObj.OldCostCenter},
                            {dbconn.ParamSyntax + "OldOccupation", empproObj.OldOccupation},
                            {dbconn.ParamSyntax + "OldGrade", empproObj.OldGrade},
                            {dbconn.ParamSyntax + "OldJobGrade", empproObj.OldJobGrade},
                            {dbconn.ParamSyntax + "Age", empproObj.Employee.Myage},
                            {dbconn.ParamSyntax + "EMPLOYMENT_TYPE", empproObj.EmploymentType},
                            {dbconn.ParamSyntax + "OLD_EMPLOYMENT_TYPE", empproObj.Old_EmploymentType}
                        };

            // Same optional creation-date column as in UpdateEmpServ, filled in before the prefix
            // rewrite.
            if (fieldname != string.Empty)
            {
                dParams.Add(dbconn.ParamSyntax + fieldname, empproObj.Status_update);
                sql = sql.Replace("{mycolumn}", fieldname + "=@" + fieldname + ",");
            }
            else
            {
                sql = sql.Replace("{mycolumn}", "");
            }
            if (empproObj.ProgressionDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "EffectiveDate", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "EffectiveDate", empproObj.ProgressionDate);
            }
            if (empproObj.PayeffectiveDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "PaymentDate", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "PaymentDate", empproObj.PayeffectiveDate);
            }

            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Makes the employee's rows from period onward repeat the last row before that period,
        /// while each row keeps its own age and service length. The batch lists every EMPSERV
        /// column except ID, PERIOD, AGE and the two service lengths, and finds INS_PERIOD as the
        /// latest period before DEL_PERIOD. It saves AGE and the service values from the DEL_PERIOD
        /// row, then uses dynamic SQL to record the affected periods, delete them, and reinsert a
        /// copy of the INS_PERIOD row for each one. Finally it writes the saved values back onto
        /// every row from DEL_PERIOD onward.
        /// </summary>
        public void UpdateEmpServ3(string empNo, string period, DbConnect dbconn)
        {
            // The text is sent without the '@' rewrite, since its T-SQL variables and
            // sp_executesql parameters also begin with '@'. Dynamic SQL is needed because the
            // column list is known only at run time. #TEMP_EMPSERV is created inside that
            // sp_executesql batch and is dropped when the batch ends.
            string sql = @"                        
                            DECLARE @Columns NVARCHAR(MAX);
                            DECLARE @SQL NVARCHAR(MAX);
                            DECLARE @INS_PERIOD VARCHAR(6);
                            DECLARE @AGE decimal(10, 2);
                            DECLARE @LEN_OF_SVS_YRS FLOAT;
                            DECLARE @LEN_OF_SVS_MTH FLOAT;

                            SELECT @Columns = STUFF((
                                SELECT ', ' + QUOTENAME(COLUMN_NAME)
                                FROM INFORMATION_SCHEMA.COLUMNS
                                WHERE TABLE_NAME = 'EMPSERV'
                                    AND TABLE_SCHEMA = 'dbo'
                                    AND COLUMN_NAME NOT IN ('ID','PERIOD','AGE','LEN_OF_SVS_YRS','LEN_OF_SVS_MTH')  -- Exclude the primary key column
                                FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 1, 2, '');

                            SELECT @INS_PERIOD = MAX(PERIOD)
                            FROM EMPSERV
                            WHERE EMP_NO  = @EMP_NO
                            AND PERIOD < @DEL_PERIOD;

                            SELECT @AGE = AGE,
	                            @LEN_OF_SVS_YRS = LEN_OF_SVS_YRS,
	                            @LEN_OF_SVS_MTH = LEN_OF_SVS_MTH
                            FROM EMPSERV
                            WHERE EMP_NO  = @EMP_NO
                            AND PERIOD = @DEL_PERIOD

                            -- Step 2: Construct the DELETE and INSERT queries
                            SET @SQL = N'

                            SELECT EMP_NO AS EMP_NO2, PERIOD AS PERIOD2 INTO #TEMP_EMPSERV FROM EMPSERV WHERE  EMP_NO = @P_EMP_NO AND PERIOD >= @P_DEL_PERIOD

                            DELETE FROM ' + QUOTENAME('EMPSERV') + '
                            WHERE EMP_NO = @P_EMP_NO AND PERIOD >= @P_DEL_PERIOD

                            INSERT INTO ' + QUOTENAME('EMPSERV') + ' (' + @Columns + ', PERIOD)
                            SELECT ' + @Columns + ',TES.PERIOD2
                            FROM EMPSERV ES
                            INNER JOIN #TEMP_EMPSERV TES
                            ON ES.EMP_NO = TES.EMP_NO2
                            WHERE ES.EMP_NO = @P_EMP_NO AND ES.PERIOD = @P_INS_PERIOD;'

                            -- Step 3: Execute the dynamic SQL
                            IF @INS_PERIOD IS NOT NULL AND @EMP_NO IS NOT NULL AND @DEL_PERIOD IS NOT NULL
                                EXEC sp_executesql @SQL,
                                    N'@P_EMP_NO NVARCHAR(MAX), @P_DEL_PERIOD NVARCHAR(MAX), @P_INS_PERIOD VARCHAR(6)',
                                    @P_EMP_NO = @EMP_NO, @P_DEL_PERIOD = @DEL_PERIOD, @P_INS_PERIOD = @INS_PERIOD;

                            UPDATE EMPSERV 
                            SET  AGE = @AGE ,
	                            LEN_OF_SVS_YRS = @LEN_OF_SVS_YRS,
	                            LEN_OF_SVS_MTH = @LEN_OF_SVS_MTH
                            FROM EMPSERV
                            WHERE EMP_NO  = @EMP_NO
                            AND PERIOD >= @DEL_PERIOD 
                        ";


            // Example: with rows for months 01 to 06 of one year and a period of month 04,
            // INS_PERIOD is month 03. Months 04 to 06 are deleted and reinserted as copies of
            // month 03, each with its own PERIOD, and then get month 04's saved AGE and service
            // values. With no earlier period, INS_PERIOD is NULL and nothing is copied, but the
            // final UPDATE still runs. With no row at period, the saved values stay NULL and that
            // UPDATE writes NULL.
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", empNo},
                            {dbconn.ParamSyntax + "DEL_PERIOD", period}
                        };


            try
            {
                // The whole batch runs as one command on the caller's transaction, so the delete,
                // the reinsert and the final update commit or roll back together.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Clears REJOIN_CREATION_DATE on every EMPSERV row, for any employee, whose date equals
        /// ProgressionDate and whose CODE equals OldCode; the statement has no EMP_NO condition.
        /// </summary>
        public void UpdateRejoinCreationNull(EmployeeProgression empproObj, DbConnect dbconn)
        {
            string sql = @" UPDATE EMPSERV SET REJOIN_CREATION_DATE = NULL WHERE REJOIN_CREATION_DATE = @REJOIN_CREATION_DATE AND CODE = @CODE ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "REJOIN_CREATION_DATE", empproObj.ProgressionDate},
                            {dbconn.ParamSyntax + "CODE", empproObj.OldCode}
                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Sets NEW_SALARY, as Query.Encrypt text, on the employee's rows from EffectivePeriod
        /// onward. For example, an EffectivePeriod of YYYY07 changes YYYY07 and every later period
        /// but leaves earlier ones alone.
        /// </summary>
        public void UpdateNewSalaryByEmpNo(EmployeeProgression empproObj, DbConnect dbconn)
        {
            string sql = @" UPDATE EMPSERV SET NEW_SALARY = " + Query.Encrypt(empproObj.Newslary.ToString(), dbconn.IsEncrypt) + @" WHERE EMP_NO = @EMP_NO AND PERIOD >= @PERIOD ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", empproObj.Employee.No},
                            {dbconn.ParamSyntax + "PERIOD", empproObj.EffectivePeriod}
                        };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Runs the stored procedure SP_GET_SALARYVARIANCE and names the result table dtMain. It
        /// passes as parameters the period range, the selected period, four date strings, the group
        /// code, the encryption flag and three filter fragments. A false result is raised as an
        /// exception carrying ErrMsg, and dParams is still cleared in finally.
        /// </summary>
        public DataTable GetSalaryVarianceMain(string FROM_PERIOD, string TO_PERIOD, string PERIOD_SELECTED, string DATE1, string DATE2, string DATE3, string DATE4, string GROUPCODE, DbConnect DBObj, Query queryObj)
        {
            DataTable dtReport = new DataTable();

            dParams = new Dictionary<string, object>();
            // The filter fragments reach the procedure as parameter values, not as text spliced
            // into a statement here.
            dParams.Add(DBObj.GetParamSyntax() + "FROM_PERIOD", FROM_PERIOD);
            dParams.Add(DBObj.GetParamSyntax() + "TO_PERIOD", TO_PERIOD);
            dParams.Add(DBObj.GetParamSyntax() + "PERIOD_SELECTED", PERIOD_SELECTED);
            dParams.Add(DBObj.GetParamSyntax() + "DATE1", DATE1);
            dParams.Add(DBObj.GetParamSyntax() + "DATE2", DATE2);
            dParams.Add(DBObj.GetParamSyntax() + "DATE3", DATE3);
            dParams.Add(DBObj.GetParamSyntax() + "DATE4", DATE4);
            dParams.Add(DBObj.GetParamSyntax() + "GROUP_CODE", GROUPCODE);
            dParams.Add(DBObj.GetParamSyntax() + "Encrypt", DBObj.IsEncrypt);
            dParams.Add(DBObj.GetParamSyntax() + "HideWage", queryObj.WQuery);
            dParams.Add(DBObj.GetParamSyntax() + "XQuery", queryObj.XQuery);
            dParams.Add(DBObj.GetParamSyntax() + "UQuery", queryObj.UQuery);

            try
            {
                bool Result = DBObj.ExecuteStoredProcedure("SP_GET_SALARYVARIANCE", ref dtReport, dParams);
                if (!Result) throw new Exception(DBObj.ErrMsg.Trim());
                dtReport.TableName = "dtMain";

                
            }
            finally
            {
                dParams = null;
            }
            return dtReport;
        }

        /// <summary>
        /// Returns the detail rows for the salary variance report. It takes each employee with an
        /// EMPSERV row that passes FILTER_QUERY. For each, it adds department, cost centre,
        /// category and company from the latest EMP_PROS record whose PAY_EFFECTIVE_DATE is before
        /// DATE4, with ties broken by the higher ID, plus each code's CODE description. DISTINCT
        /// folds an employee's several period rows into one. FILTER_QUERY follows the base WHERE
        /// and must begin with AND.
        /// </summary>
        public DataTable GetSalaryVarianceDetails(string DATE4, string GROUPCODE, string FILTER_QUERY, DbConnect dbconn)
        {
            DataTable dtSalVariance = new DataTable();
            string sql = string.Empty;
            string sqlOrderby = "ORDER BY ";

            dParams = new Dictionary<string, object>();
            dParams.Add(dbconn.GetParamSyntax() + "DATE4", DATE4);
            // Rows are ordered by GROUPCODE first and then by column position 5, which is
            // HIRED_DATE in this select list. For example, GROUPCODE DEPARTMENT gives ORDER BY
            // DEPARTMENT, 5. Because the query is DISTINCT, SQL Server requires GROUPCODE to name
            // a column that is in the select list.
            sqlOrderby += (!string.IsNullOrEmpty(GROUPCODE) ? GROUPCODE + ", " + "5 " : "5 ");

            sql = @"SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.HIRED_DATE, ";
            // Each column repeats the same TOP 1 EMP_PROS lookup. The description subqueries nest
            // that lookup again, so a code and its description come from the same latest record.
            // They are NULL when the employee has no record before DATE4.
            sql += @"(SELECT TOP 1 DEPARTMENT FROM EMP_PROS WHERE EMP_NO=EMPLOYEE.EMP_NO AND PAY_EFFECTIVE_DATE < @DATE4 ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC) DEPARTMENT, ";
            sql += @"(SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY='DEP' AND CODE IN (SELECT TOP 1 DEPARTMENT FROM EMP_PROS WHERE EMP_NO=EMPLOYEE.EMP_NO AND PAY_EFFECTIVE_DATE < @DATE4 ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC)) DEPARTMENT_DESC, ";
            sql += @"(SELECT TOP 1 COST_CENTRE FROM EMP_PROS WHERE EMP_NO=EMPLOYEE.EMP_NO AND PAY_EFFECTIVE_DATE < @DATE4 ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC) COST_CENTRE, ";
            sql += @"(SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY='CST' AND CODE IN (SELECT TOP 1 COST_CENTRE FROM EMP_PROS WHERE EMP_NO=EMPLOYEE.EMP_NO AND PAY_EFFECTIVE_DATE < @DATE4 ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC)) COST_CENTRE_DESC, ";
            sql += @"(SELECT TOP 1 CATEGORY FROM EMP_PROS WHERE EMP_NO=EMPLOYEE.EMP_NO AND PAY_EFFECTIVE_DATE < @DATE4 ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC) CATEGORY, ";
            sql += @"(SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY='CAT' AND CODE IN (SELECT TOP 1 CATEGORY FROM EMP_PROS WHERE EMP_NO=EMPLOYEE.EMP_NO AND PAY_EFFECTIVE_DATE < @DATE4 ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC)) CATEGORY_DESC, ";
            sql += @"(SELECT TOP 1 COMPANY FROM EMP_PROS WHERE EMP_NO=EMPLOYEE.EMP_NO AND PAY_EFFECTIVE_DATE < @DATE4 ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC) COMPANY, ";
            sql += @"(SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY='COM' AND CODE IN (SELECT TOP 1 COMPANY FROM EMP_PROS WHERE EMP_NO=EMPLOYEE.EMP_NO AND PAY_EFFECTIVE_DATE < @DATE4 ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC)) COMPANY_DESC ";
            sql += @"FROM EMPLOYEE INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO WHERE EMPLOYEE.EMP_NO IS NOT NULL ";
            sql += FILTER_QUERY;
            sql += sqlOrderby;

            dbconn.FillTable(sql, dbconn.dbTrans, dtSalVariance, dParams);

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dtSalVariance;
        }

        /// <summary>
        /// Returns every column of the employee's rows from Period onward, ordered by PERIOD
        /// ascending, so the first row is the given period or the next one stored.
        /// </summary>
        public DataTable LoadEmpSerbByEmpNo(string EmpNo, string Period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT * FROM EMPSERV WHERE EMP_NO=@EMP_NO " +
                "" +
                " AND PERIOD >= @PERIOD ORDER BY PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                            {dbconn.ParamSyntax + "PERIOD", Period}
                        };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns only EMP_NO and PERIOD of the employee's rows from Period.Value onward, with no
        /// ORDER BY. That is enough to tell whether later periods exist and which ones.
        /// </summary>
        public DataTable LoadDataByEmpNoAndPeriod(Employee employee, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT EMP_NO,PERIOD FROM EMPSERV WHERE EMP_NO=@EMP_NO " +
                "" +
                " AND PERIOD >= @PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", employee.No},
                            {dbconn.ParamSyntax + "PERIOD", employee.Period.Value}
                        };

            try
            {

                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns EMP_NO and PERIOD for every period stored for the employee; the statement
        /// filters on EMP_NO only.
        /// </summary>
        public DataTable LoadDataByEmpNo(Employee employee, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT EMP_NO,PERIOD FROM EMPSERV WHERE EMP_NO=@EMP_NO";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", employee.No},
                            {dbconn.ParamSyntax + "PERIOD", employee.Period.Value}
                        };

            try
            {

                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the full row for one exact employee and period; the table is empty when that
        /// period has no row.
        /// </summary>
        public DataTable LoadDataByEmpNoAndPeriod(string EmpNo, string Period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = " SELECT * FROM EMPSERV WHERE EMP_NO=@EMP_NO AND PERIOD = @PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                            {dbconn.ParamSyntax + "PERIOD", Period}
                        };

            try
            {

                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// Maps a code category to the EMPSERV column it fills, ignoring case. DEP, CST, CAT, JOB,
        /// SEC and OCU map to their own columns, and both CPY and COM map to COMPANY. Any other
        /// code returns an empty string, and a null code throws because ToUpper is called on it.
        /// </summary>
        public static string GetFieldNamebyCode(string code)
        {
            string fieldname = "";

            if (code.ToUpper() == "DEP")
            {
                fieldname = "DEPARTMENT";
            }
            else if (code.ToUpper() == "CST")
            {
                fieldname = "COST_CENTRE";
            }
            else if (code.ToUpper() == "CAT")
            {
                fieldname = "CATEGORY";
            }
            else if (code.ToUpper() == "JOB")
            {
                fieldname = "JOB_GRADE";
            }
            else if (code.ToUpper() == "SEC")
            {
                fieldname = "SECTION";
            }
            else if (code.ToUpper() == "OCU")
            {
                fieldname = "OCCUPATION";
            }
            else if(code.ToUpper() == "CPY")
            {
                fieldname = "COMPANY";
            }
            else if(code.ToUpper() == "COM")
            {
                fieldname = "COMPANY";
            }
            return fieldname;
        }

        /// <summary>
        /// Maps a progression code to the creation-date column it stamps, with case-sensitive
        /// comparisons. Rejoin and rehire codes map to REJOIN_CREATION_DATE, FSTART and FJOIN to
        /// NEWHIRE_CREATION_DATE, and resign, terminate and purge codes to RESIGN_CREATION_DATE.
        /// Anything else, lower-case variants included, gives an empty string, which tells the
        /// insert and update methods to add no extra column.
        /// </summary>
        private string GetFieldNamebyProgressionCode(string code)
        {
            string fieldname = "";
            if (code == "REJOIN" || code == "REHIRED" || code == "REHIRE")
            {
                fieldname = "REJOIN_CREATION_DATE";
            }
            else if (code == "FSTART" || code == "FJOIN")
            {
                fieldname = "NEWHIRE_CREATION_DATE";
            }
            else if (code == "RESIGNED" || code == "TERMINATED" || code == "PURGE" || code == "RESIGN")
            {
                fieldname = "RESIGN_CREATION_DATE";
            }
            else
            {
                fieldname = "";
            }
            return fieldname;
        }

        /// <summary>
        /// Sets EMP_STATUS on the employee's rows from Progression.EffectivePeriod onward. Statuses
        /// RE, TD and PURGE also write RESIGN_CREATION_DATE, as NULL when ResignCreationDate is
        /// MinValue. Other statuses leave that column as it is.
        /// </summary>
        public void UpdateEmployeeStatus(Employee empobj, DbConnect dbconn)
        {
            string sql = "";
            if (empobj.EmpStatus == "RE" || empobj.EmpStatus == "TD" || empobj.EmpStatus == "PURGE")
                sql = " UPDATE EMPSERV SET EMP_STATUS=@EMP_STATUS, RESIGN_CREATION_DATE=@RESIGN_DATE WHERE PERIOD >= @PERIOD AND EMP_NO = @EMP_NO";
            else
                sql = " UPDATE EMPSERV SET EMP_STATUS=@EMP_STATUS WHERE PERIOD >= @PERIOD AND EMP_NO = @EMP_NO";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", empobj.No},
                            {dbconn.ParamSyntax + "EMP_STATUS", empobj.EmpStatus},
                            {dbconn.ParamSyntax + "RESIGN_DATE", empobj.ResignCreationDate == DateTime.MinValue ? (object)DBNull.Value : empobj.ResignCreationDate},
                            {dbconn.ParamSyntax + "PERIOD", empobj.Progression.EffectivePeriod}
                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Deletes the EMPSERV rows of all employees for period.IniYear and every later period. It
        /// runs on the caller's transaction, so a rollback restores them.
        /// </summary>
        public void InitializeDelete(Period period, DbConnect dbconn)
        {
            string sql = "DELETE FROM EMPSERV WHERE PERIOD >= @PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "PERIOD", period.IniYear}
                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Returns the grouping columns of the employee's first stored row at or after
        /// Period.Value: the subquery finds that period, and the outer TOP 1 in descending order
        /// lands on it. Example: with rows at YYYY01 and YYYY05 and a Period of YYYY03, the YYYY05
        /// row is returned. With no row at or after Period, the subquery is NULL and the table is
        /// empty.
        /// </summary>
        public DataTable LoadLastRecordByPeriod(Employee empobj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = @"SELECT TOP 1 OLD_DIVISION,
 CATEGORY,
 DEPARTMENT,
 COMPANY,
 SECTION,
 COST_CENTRE,
 OCCUPATION,
 GRADE,
 JOB_GRADE
 FROM EMPSERV WHERE EMP_NO = @EMP_NO AND PERIOD<=(SELECT TOP 1 PERIOD FROM EMPSERV WHERE EMP_NO = @EMP_NO AND PERIOD >= @PERIOD ORDER BY PERIOD)
 ORDER BY PERIOD DESC ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", empobj.No},
                            {dbconn.ParamSyntax + "PERIOD", empobj.Period.Value}
                        };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }

            return dt;
        }

        /// <summary>
        /// Returns the employee's earliest stored period at or after Period.Value as a one-row
        /// table, or an empty table when there is none.
        /// </summary>
        public DataTable GetPeriodByEmpNoAndEffectivePeriod(Employee empobj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT TOP 1 PERIOD FROM EMPSERV WHERE EMP_NO = @EMP_NO AND PERIOD >= @PERIOD ORDER BY PERIOD ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "PERIOD", empobj.Period.Value},
                            {dbconn.ParamSyntax + "EMP_NO", empobj.No}
                        };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// Loads the grouping columns of the listed employees for one period, with GLObj.GLTYPE
        /// choosing how reportUtil.EmpNo is read. Type F splits it into separate bound values. Any
        /// other type passes the whole string as EMPNOLIST to dbo.Convert_IN and uses the rows that
        /// come back as the IN list.
        /// </summary>
        public DataTable EMPSERV(GL GLObj, ReportUtility reportUtil, Period periodObj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sql = string.Empty;
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "PERIOD", periodObj.Value},
                            {dbconn.ParamSyntax + "EMPNOLIST", reportUtil.EmpNo ?? string.Empty}
                        };
            if (GLObj.GLTYPE == "F")
            {
                // The F list is the quoted one ('A', 'B'); each code goes in as a parameter of its own.
                List<string> empNoNames = new List<string>();
                // Example: 'A01', 'B''02' becomes A01 and B'02, bound as EMPNO0 and EMPNO1, and
                // the IN list reads @EMPNO0,@EMPNO1. An entry without surrounding quotes is bound
                // trimmed but otherwise unchanged, and a null or empty EmpNo gives a single empty
                // entry.
                foreach (string item in (reportUtil.EmpNo ?? string.Empty).Split(','))
                {
                    string value = item.Trim();
                    // A length of at least 2 keeps a lone quote from counting as both the opening
                    // and the closing quote.
                    if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'"))
                        value = value.Substring(1, value.Length - 2).Replace("''", "'");
                    dParams.Add(dbconn.ParamSyntax + "EMPNO" + empNoNames.Count, value);
                    // The marker is written with '@' and converted by the prefix rewrite below,
                    // while the key is built with ParamSyntax, so both end up with the same
                    // prefix.
                    empNoNames.Add("@EMPNO" + empNoNames.Count);
                }
                sql = "SELECT EMP_NO,COST_CENTRE,DEPARTMENT,COMPANY,CATEGORY,DIVISION,SECTION FROM EMPSERV WHERE EMP_NO IN (" + string.Join(",", empNoNames) + ") and PERIOD=@Period";
            }
            else sql = "SELECT EMP_NO,COST_CENTRE,DEPARTMENT,COMPANY,CATEGORY,DIVISION,SECTION FROM EMPSERV WHERE EMP_NO IN ((SELECT * FROM dbo.[Convert_IN] (@EMPNOLIST))) and PERIOD=@Period";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            try
            {

                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;

        }

        /// <summary>
        /// Stamps a resignation onto the employee's rows from Period.sPeriod onward: progression
        /// code, status, RESIGN_CREATION_DATE (NULL for MinValue) and both service-length values.
        /// </summary>
        public void GenerateResignCreationDate(Employee obj, DbConnect dbconn)
        {
            string sql = @"UPDATE EMPSERV SET CODE=@CODE, EMP_STATUS=@EMP_STATUS, RESIGN_CREATION_DATE=@RESIGN_DATE, 
 LEN_OF_SVS_YRS=@LEN_OF_SVS_YRS,LEN_OF_SVS_MTH=@LEN_OF_SVS_MTH 
 WHERE PERIOD >= @PERIOD AND EMP_NO = @EMP_NO";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                          {dbconn.ParamSyntax + "CODE", obj.Progression.Code},
                            {dbconn.ParamSyntax + "EMP_STATUS", obj.EmpStatus},
                            {dbconn.ParamSyntax + "PERIOD", obj.Period.sPeriod},
                            {dbconn.ParamSyntax + "LEN_OF_SVS_YRS", obj.LengthOfServiceYear},
                            {dbconn.ParamSyntax + "LEN_OF_SVS_MTH", obj.LengthOfServiceMonth},
                            {dbconn.ParamSyntax + "EMP_NO", obj.No}
                        };
            if (obj.ResignCreationDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "RESIGN_DATE", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "RESIGN_DATE", obj.ResignCreationDate);
            }
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Makes the same stamp as GenerateResignCreationDate but does not set LEN_OF_SVS_YRS or
        /// LEN_OF_SVS_MTH, so the stored service lengths stay as they are.
        /// </summary>
        public void GenerateResignCreationDateWhenDeleteTermination(Employee obj, DbConnect dbconn)
        {
            string sql = @"UPDATE EMPSERV SET CODE=@CODE, EMP_STATUS=@EMP_STATUS, RESIGN_CREATION_DATE=@RESIGN_DATE 
 WHERE PERIOD >= @PERIOD AND EMP_NO = @EMP_NO";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                          {dbconn.ParamSyntax + "CODE", obj.Progression.Code},
                            {dbconn.ParamSyntax + "EMP_STATUS", obj.EmpStatus},
                            {dbconn.ParamSyntax + "PERIOD", obj.Period.sPeriod},
                            {dbconn.ParamSyntax + "EMP_NO", obj.No}
                        };
            if (obj.ResignCreationDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "RESIGN_DATE", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "RESIGN_DATE", obj.ResignCreationDate);
            }
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Returns the employee's row with the highest PERIOD. Columns are listed by name so that
        /// NEW_SALARY, OLD_SALARY and INCREMENT_SALARY can go through Query.Decrypt and keep their
        /// own names as aliases. The table is empty when the employee has no rows.
        /// </summary>
        public DataTable LoadLatestRecordByEmpNo(Employee obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT TOP 1 [EMP_NO] " +
                "," + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY" +
                ",[EMP_STATUS] " +
                ",[PERIOD] " +
                ",[AGE] " +
                ",[LEN_OF_SVS_YRS] " +
                ",[LEN_OF_SVS_MTH] " +
                "," + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) +
                " OLD_SALARY" +
                "," + Query.Decrypt("INCREMENT_SALARY", dbconn.IsEncrypt) +
                " INCREMENT_SALARY" +
                ",[EFFECTIVE_DATE] " +
                ",[PAYMENT_DATE] " +
                ",[COST_CENTRE] " +
                ",[SECTION] " +
                ",[CATEGORY] " +
                ",[DIVISION] " +
                ",[DEPARTMENT] " +
                ",[OCCUPATION] " +
                ",[NVCAMT] " +
                ",[ANNUALINC] " +
                ",[AIPERCENT] " +
                ",[NVCPERCENT] " +
                ",[NVCACCUM] " +
                ",[NVCMAX] " +
                ",[COMPANY] " +
                ",[GROSS_WAGE] " +
                ",[SVC] " +
                ",[SVCTOTAL] " +
                ",[GRADE] " +
                ",[JOB_GRADE] " +
                ",[LAST_SALARY] " +
                ",[LAST_INCREMENT] " +
                ",[CODE] " +
                ",[OLD_DIVISION] " +
                ",[OLD_CATEGORY] " +
                ",[OLD_DEPARTMENT] " +
                ",[OLD_COMPANY] " +
                ",[OLD_SECTION] " +
                ",[OLD_COST_CENTRE] " +
                ",[OLD_PROGRESSION] " +
                ",[OLD_SCALE] " +
                ",[OLD_OCCUPATION] " +
                ",[OLD_GRADE] " +
                ",[OLD_JOBGRADE] " +
                ",[USERID] " +
                ",[REJOIN_CREATION_DATE] " +
                ",[NEWHIRE_CREATION_DATE] " +
                ",[RESIGN_CREATION_DATE] " +
                ",[id] " +
                " FROM EMPSERV " +
                "" +
                "WHERE EMP_NO = @EMP_NO ORDER BY PERIOD DESC";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", obj.No}
                        };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// Inserts a full EMPSERV row from a progression, including the service lengths and the
        /// three creation dates, with any MinValue date sent as NULL. Salaries are Query.Encrypt
        /// text. Status comes from Employee.EmpStatus without a default, and the OLD_* columns take
        /// the progression's Old values.
        /// </summary>
        public void InsertEmpServAll(EmployeeProgression empprosObj, DbConnect dbconn)
        {
            string sql = "INSERT INTO EMPSERV" +
                " ( " +
                " [EMP_NO] " +
                " ,[NEW_SALARY] " +
                " ,[EMP_STATUS] " +
                " ,[PERIOD] " +
                " ,[AGE] " +
                " ,[LEN_OF_SVS_YRS] " +
                " ,[LEN_OF_SVS_MTH] " +
                " ,[OLD_SALARY] " +
                " ,[INCREMENT_SALARY] " +
                " ,[EFFECTIVE_DATE] " +
                " ,[PAYMENT_DATE] " +
                " ,[COST_CENTRE] " +
                " ,[SECTION] " +
                " ,[CATEGORY] " +
                " ,[DIVISION] " +
                " ,[DEPARTMENT] " +
                " ,[OCCUPATION] " +
                " ,[COMPANY] " +
                " ,[GROSS_WAGE] " +
                " ,[GRADE] " +
                " ,[JOB_GRADE] " +
                " ,[CODE] " +
                " ,[OLD_CATEGORY] " +
                " ,[OLD_DEPARTMENT] " +
                " ,[OLD_COMPANY] " +
                " ,[OLD_SECTION] " +
                " ,[OLD_COST_CENTRE] " +
                " ,[OLD_PROGRESSION] " +
                " ,[OLD_SCALE] " +
                " ,[OLD_OCCUPATION] " +
                " ,[OLD_GRADE] " +
                " ,[OLD_JOBGRADE] " +
                " ,[REJOIN_CREATION_DATE] " +
                " ,[NEWHIRE_CREATION_DATE] " +
                " ,[RESIGN_CREATION_DATE] " +
                " ) " +
                " values( " +
                " @EMP_NO " +
                " ," + Query.Encrypt(empprosObj.Newslary.ToString(), dbconn.IsEncrypt) +
                " ,@EMP_STATUS " +
                " ,@PERIOD " +
                " ,@AGE " +
                " ,@LEN_OF_SVS_YRS " +
                " ,@LEN_OF_SVS_MTH " +
                " ," + Query.Encrypt(empprosObj.Oldsalary.ToString(), dbconn.IsEncrypt) +
                " ," + Query.Encrypt(empprosObj.Incrementsalary.ToString(), dbconn.IsEncrypt) +
                " ,@EFFECTIVE_DATE " +
                " ,@PAYMENT_DATE " +
                " ,@COST_CENTRE " +
                " ,@SECTION " +
                " ,@CATEGORY " +
                " ,@DIVISION " +
                " ,@DEPARTMENT " +
                " ,@OCCUPATION " +
                " ,@COMPANY " +
                " ,@GROSS_WAGE " +
                " ,@GRADE " +
                " ,@JOB_GRADE " +
                " ,@CODE " +
                " ,@OLD_CATEGORY " +
                " ,@OLD_DEPARTMENT " +
                " ,@OLD_COMPANY " +
                " ,@OLD_SECTION " +
                " ,@OLD_COST_CENTRE " +
                " ,@OLD_PROGRESSION " +
                " ,@OLD_SCALE " +
                " ,@OLD_OCCUPATION " +
                " ,@OLD_GRADE " +
                " ,@OLD_JOBGRADE " +
                " ,@REJOIN_CREATION_DATE " +
                " ,@NEWHIRE_CREATION_DATE " +
                " ,@RESIGN_CREATION_DATE) ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
                     
            // OLD_SCALE is bound from Oldsalary as a plain parameter, while OLD_SALARY uses the
            // Encrypt text.
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", empprosObj.Employee.No},
                            {dbconn.ParamSyntax + "PERIOD", empprosObj.Employee.Period.Value},
                            {dbconn.ParamSyntax + "CODE", empprosObj.Code},
                            {dbconn.ParamSyntax + "COST_CENTRE", empprosObj.Employee.EmployeeCostCentre[0].CostCentre.Value},
                            {dbconn.ParamSyntax + "CATEGORY", empprosObj.Employee.Category.Value},
                            {dbconn.ParamSyntax + "DEPARTMENT", empprosObj.Employee.Department.Value},
                            {dbconn.ParamSyntax + "OCCUPATION", empprosObj.Employee.Occupation.Value},
                            {dbconn.ParamSyntax + "SECTION", empprosObj.Employee.Section.Value},
                            {dbconn.ParamSyntax + "DIVISION", empprosObj.Employee.Division.Value},
                            {dbconn.ParamSyntax + "GRADE", empprosObj.Employee.Grade.Value},
                            {dbconn.ParamSyntax + "GROSS_WAGE", empprosObj.GrossWage},
                            {dbconn.ParamSyntax + "EMP_STATUS", empprosObj.Employee.EmpStatus},
                            {dbconn.ParamSyntax + "AGE", empprosObj.Employee.Myage},
                            {dbconn.ParamSyntax + "LEN_OF_SVS_YRS", empprosObj.Employee.LengthOfServiceYear},
                            {dbconn.ParamSyntax + "LEN_OF_SVS_MTH", empprosObj.Employee.LengthOfServiceMonth},
                            {dbconn.ParamSyntax + "COMPANY", empprosObj.Employee.Company.Code},
                            {dbconn.ParamSyntax + "JOB_GRADE", empprosObj.Employee.JobGrade.Value},
                            {dbconn.ParamSyntax + "OLD_CATEGORY", empprosObj.OldCategory},
                            {dbconn.ParamSyntax + "OLD_DEPARTMENT", empprosObj.OldDepartment},
                            {dbconn.ParamSyntax + "OLD_COMPANY", empprosObj.OldCompany},
                            {dbconn.ParamSyntax + "OLD_SECTION", empprosObj.OldSection},
                            {dbconn.ParamSyntax + "OLD_COST_CENTRE", empprosObj.OldCostCenter},
                            {dbconn.ParamSyntax + "OLD_PROGRESSION", empprosObj.OldCode},
                            {dbconn.ParamSyntax + "OLD_SCALE", empprosObj.Oldsalary},
                            {dbconn.ParamSyntax + "OLD_OCCUPATION", empprosObj.OldOccupation},
                            {dbconn.ParamSyntax + "OLD_JOBGRADE", empprosObj.OldJobGrade},
                            {dbconn.ParamSyntax + "OLD_GRADE", empprosObj.OldGrade}
                        };
            // Both EFFECTIVE_DATE and PAYMENT_DATE are taken from ProgressionDate;
            // PayeffectiveDate is not read in this method.
            if (empprosObj.ProgressionDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", empprosObj.ProgressionDate);
            }
            if (empprosObj.ProgressionDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "PAYMENT_DATE", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "PAYMENT_DATE", empprosObj.ProgressionDate);
            }
            if (empprosObj.Employee.ReJoinCreationDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "REJOIN_CREATION_DATE", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "REJOIN_CREATION_DATE", empprosObj.Employee.ReJoinCreationDate);
            }
            if (empprosObj.Employee.NewHiredCreationDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "NEWHIRE_CREATION_DATE", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "NEWHIRE_CREATION_DATE", empprosObj.Employee.NewHiredCreationDate);
            }
            if (empprosObj.Employee.ResignCreationDate == DateTime.MinValue)
            {
                dParams.Add(dbconn.ParamSyntax + "RESIGN_CREATION_DATE", DBNull.Value);
            }
            else
            {
                dParams.Add(dbconn.ParamSyntax + "RESIGN_CREATION_DATE", empprosObj.Employee.ResignCreationDate);
            }

            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Deletes the employee's rows for periods strictly after Period.Value; the given period
        /// itself is kept.
        /// </summary>
        public void DeleteForNextYearByEmpNoAndPeriod(Employee obj, DbConnect dbconn)
        {
            string sql = "DELETE FROM EMPSERV WHERE PERIOD > @PERIOD AND EMP_NO = @EMP_NO";
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", obj.No},
                            {dbconn.ParamSyntax + "PERIOD", obj.Period.Value}
                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Deletes the employee's rows from PERIOD1 to PERIOD2, both ends included, comparing them
        /// as period strings. For example, YYYY03 and YYYY05 remove three months, and a PERIOD1
        /// later than PERIOD2 removes nothing.
        /// </summary>
        public void DeleteEmpServByPeriodFromTo(string PERIOD1, string PERIOD2, string EMPCODE, DbConnect dbconn)
        {
            string sql = "DELETE EMPSERV WHERE PERIOD BETWEEN @PERIOD1 AND @PERIOD2 AND EMP_NO = @EMPCODE";
            dParams = new Dictionary<string, object>
                        {
                        {dbconn.ParamSyntax + "EMPCODE", EMPCODE},
                            {dbconn.ParamSyntax + "PERIOD1", PERIOD1},
                            {dbconn.ParamSyntax + "PERIOD2", PERIOD2}

                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Same query as the Employee overload of LoadDataByEmpNoAndPeriod, but it takes the
        /// employee number and period as strings.
        /// </summary>
        public DataTable LoadDataByEmpNoAndPeriodDB(string EmpNo, string Period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT EMP_NO,PERIOD FROM EMPSERV WHERE EMP_NO=@EMP_NO " +
                "" +
                " AND PERIOD >= @PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                            {dbconn.ParamSyntax + "PERIOD", Period}
                        };

            try
            {

                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns every column of the employee's rows from Period onward; unlike
        /// LoadEmpSerbByEmpNo, it sets no ORDER BY.
        /// </summary>
        public DataTable LoadDataAllByPeriodAndEmpNo(string EmpNo, string Period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT * FROM EMPSERV WHERE EMP_NO=@EMP_NO " +
                "" +
                " AND PERIOD >= @PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                            {dbconn.ParamSyntax + "PERIOD", Period}
                        };

            try
            {

                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// String-and-number form of UpdateAge: writes Age to one exact period only.
        /// </summary>
        public void UpdateAgeDB(string EmpNo, Double Age, string Period, DbConnect dbconn)
        {
            string sql = " UPDATE EMPSERV SET AGE = @MY_AGE WHERE EMP_NO = @EMP_NO AND PERIOD = @PERIOD ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "MY_AGE", Age},
                            {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                            {dbconn.ParamSyntax + "PERIOD", Period}
                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Writes one column chosen at run time on the rows from Period onward. COLUMN_NAME and
        /// EMP_NO_COLUMN go into the text in square brackets as identifiers, while COLUMN_VALUE and
        /// EMP_NO_VALUE are sent as parameters. The dictionary is a local that hides the dParams
        /// field, so the finally block clears the local and leaves the field untouched.
        /// </summary>
        public void UpdateEmpServFromGlobalChange(GlobalChangeSchema obj, string Period, DbConnect dbconn)
        {
            string sql = " UPDATE EMPSERV\r\n SET [" + obj.COLUMN_NAME + "] = @COLUMN_VALUE\r\n WHERE [" + obj.EMP_NO_COLUMN + "] = @KEY_VALUE\r\n AND PERIOD>=@PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, Object> dParams = new Dictionary<string, Object>
                        {
                            {dbconn.ParamSyntax + "COLUMN_VALUE", obj.COLUMN_VALUE},
                            {dbconn.ParamSyntax + "KEY_VALUE", obj.EMP_NO_VALUE},
                            {dbconn.ParamSyntax + "PERIOD", Period}
                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Recomputes LEN_OF_SVS_YRS and LEN_OF_SVS_MTH for one employee and period from the months
        /// between HIRED_DATE and the first day of the period, PERIOD+'01'. The current month
        /// counts as a month of service, so a remainder of 11 rolls into a whole year. For example,
        /// 47 months gives 3+1 = 4 years with month '', which the integer CASE turns into 0, while
        /// 48 months gives 4 years and 0+1 = 1 month. A NULL hire date makes both values NULL.
        /// </summary>
        public void UpdateServiceYearAndMonth(string EMPNO, string PERIOD, DbConnect dbconn)
        {
            string sql = @"UPDATE EMPSERV SET LEN_OF_SVS_YRS=A.SER_YEAR,LEN_OF_SVS_MTH=A.SER_MONTH 
FROM 
( 
SELECT EMPLOYEE.EMP_NO,PERIOD, 
(CASE WHEN (DATEDIFF(M, HIRED_DATE, PERIOD+'01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE, PERIOD+'01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE, PERIOD+'01') / 12) END)SER_YEAR, 
(CASE WHEN (DATEDIFF(M, HIRED_DATE, PERIOD+'01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE, PERIOD+'01') % 12)+1 END)SER_MONTH 
FROM EMPSERV,EMPLOYEE 
WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO 
AND EMPLOYEE.EMP_NO=@EMP_NO 
AND PERIOD = @PERIOD 
)A 
WHERE A.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD=A.PERIOD ";
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", EMPNO},
                            {dbconn.ParamSyntax + "PERIOD", PERIOD}
                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Sets both service lengths to zero on the employee's rows for periods before the hire
        /// month. The subquery builds a YYYYMM string from HIRED_DATE with the month padded to two
        /// digits; a March hire gives YYYY03, so YYYY01 and YYYY02 are zeroed. A NULL hire date or
        /// an unknown employee makes the subquery NULL, and no row changes.
        /// </summary>
        public void SetZeroBeforeHidredDate(string EMP_NO, DbConnect dbconn)
        {
            string sql = @"UPDATE EMPSERV SET LEN_OF_SVS_MTH=0, LEN_OF_SVS_YRS =0 
 WHERE PERIOD < (SELECT CONVERT(VARCHAR,YEAR(HIRED_DATE))+ 
				RIGHT('0' + RTRIM(MONTH(HIRED_DATE)),2) 
				FROM EMPLOYEE WHERE EMP_NO = @EMP_NO)
 AND EMP_NO = @EMP_NO ";

            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", EMP_NO}
                        };
            try
            {

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Returns AGE and both service lengths for one exact period, with each NULL replaced by 0;
        /// the table is empty when that period has no row.
        /// </summary>
        public DataTable GetAgeAndServiceYear(string EmpNo, string Period, DbConnect dbconn)
        {
            string sql = @"SELECT ISNULL(AGE,0)AGE,ISNULL(LEN_OF_SVS_YRS,0)LEN_OF_SVS_YRS,ISNULL(LEN_OF_SVS_MTH,0)LEN_OF_SVS_MTH FROM EMPSERV WHERE EMP_NO = @EMP_NO AND PERIOD =@PERIOD";

            DataTable dtage = new DataTable();

            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                         {
                            {dbconn.ParamSyntax + "EMP_NO", EmpNo},
                            {dbconn.ParamSyntax + "PERIOD", Period}
                        };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dtage, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dtage;
        }

        /// <summary>
        /// Builds the list of male employees for the locking period in one of two shapes, chosen by
        /// nspObj.Method. Method 1 inner-joins EMPLOYEE to EMPSERV at that period and sets
        /// NS_START_DATE to the current date. Any other value uses DISTINCT, left-joins EMPSERV and
        /// LEAV_TRX, keeps only leave rows with the profile's code (CP38_CODE when set, otherwise
        /// NSP), and takes a leave DATE as NS_START_DATE. Both shapes add the decrypted BASIC
        /// hourly and daily rates from P_HTRX for the period, and the company name or, failing
        /// that, the company code.
        /// </summary>
        public DataTable GetdtEmployees(DbConnect dbconn, string sLockingPeriod, nsp nspObj, string xquery, string uQuery, string HideWage)
        {
            // An empty profilecode falls back to DEFAULT, which picks the PAYPARA1 row whose leave
            // code the second shape reads.
            string profileCode = (nspObj.profilecode == "" ? "DEFAULT" : nspObj.profilecode);

            // EmpFromTo is pasted between single quotes, so it must already be a quote-joined
            // list: E01','E02 becomes IN ('E01','E02'). xquery, uQuery and HideWage follow the sex
            // test in that order, and each must be empty or start with its own AND.
            string sql = @"SELECT" + (nspObj.Method == "1" ? "" : " DISTINCT") + @"
EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, 
 (SELECT TOP 1 CODE.[DESC] FROM CODE WHERE CODE=EMPLOYEE.OCCUPATION_CODE AND CATEGORY='OCU') OCCUPATION_CODE, EMPLOYEE.NEW_IC, 
 CONVERT(VARCHAR, EMPLOYEE.HIRED_DATE, 103) AS HIRED_DATE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.PAY_TYPE, EMPLOYEE.PAY_GROUP, 
 EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.TOTAL_SERVAMT, 
 EMPLOYEE.SERVICE_CODE, CONVERT(DECIMAL(18,2)," + Query.Decrypt("EMPSERV.NEW_SALARY", dbconn.IsEncrypt) + @") NEW_SALARY, 
(SELECT MAX(" + Query.Decrypt("HOURLYRATE", dbconn.IsEncrypt) + ") FROM P_HTRX WHERE EMPCODE=EMPLOYEE.EMP_NO " + @"
AND PERIOD=@sLockingPeriod AND HOURLYRATE IS NOT NULL AND PAYCODE='BASIC') HOURLY_RATE, 
(SELECT MAX(" + Query.Decrypt("DAILYRATE", dbconn.IsEncrypt) + ") FROM P_HTRX WHERE EMPCODE=EMPLOYEE.EMP_NO " +
"AND PERIOD=@sLockingPeriod AND DAILYRATE IS NOT NULL AND PAYCODE='BASIC') DAILY_RATE, \r\n" +
                @"(CASE WHEN ((SELECT TOP 1 C.COMPANYNAME FROM COMPANIES C WHERE C.COMPANYCODE=EMPLOYEE.COMPANYCODE) IS NOT NULL) THEN 
(SELECT TOP 1 C.COMPANYNAME FROM COMPANIES C WHERE C.COMPANYCODE=EMPLOYEE.COMPANYCODE) 
ELSE EMPLOYEE.COMPANYCODE END) COMPANYNAME, EMPLOYEE.COMPANYCODE, " + (nspObj.Method == "1" ? @"
GETDATE() as NS_START_DATE" : @"
(SELECT TOP 1 [DATE] FROM LEAV_TRX L WHERE L.EMPCODE=LT.EMPCODE AND L.LEAVE_CODE=LT.LEAVE_CODE AND L.PERIOD=LT.PERIOD )NS_START_DATE") + (nspObj.Method == "1" ? @"
FROM EMPLOYEE, EMPSERV " : @"
FROM EMPLOYEE LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO") + (nspObj.Method == "1" ? @"
WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO " : @"
LEFT JOIN LEAV_TRX LT ON LT.EMPCODE=EMPLOYEE.EMP_NO AND LT.PERIOD=EMPSERV.PERIOD") + (nspObj.Method == "1" ? @"
AND PERIOD=@sLockingPeriod " : @"
WHERE EMPSERV.PERIOD=@sLockingPeriod AND LEAVE_CODE=(SELECT CASE WHEN CP38_CODE IS NOT NULL AND CP38_CODE <> '' THEN CP38_CODE ELSE 'NSP' END FROM PAYPARA1 WHERE PROFILECODE = @PROFILECODE)") + @"
AND EMPLOYEE.EMP_NO IN ('" + nspObj.EmpFromTo + @"') AND EMPLOYEE.SEX = 'M'" + xquery + @"
" + uQuery + @"
" + HideWage + @"
ORDER BY EMPLOYEE.EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            dParams = new Dictionary<string, Object>
                        {
                            { dbconn.ParamSyntax + "sLockingPeriod", sLockingPeriod },
                            { dbconn.ParamSyntax + "PROFILECODE", profileCode ?? string.Empty }
                        };

            DataTable dt = new DataTable();

            dbconn.FillTable(sql, dbconn.dbTrans, ref dt, dParams);

            return dt;
        }

        /// <summary>
        /// Returns department, cost centre, section and division from the employee's latest
        /// EMP_PROS record, ordered by PAY_EFFECTIVE_DATE and then CAREERID, both descending. The
        /// table is empty when the employee has no record.
        /// </summary>
        public DataTable GetDataByLoginEmpNo(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = @" SELECT TOP 1 
DEPARTMENT,
COST_CENTRE,
SECTION,
DIVISION FROM EMP_PROS 
WHERE EMP_NO=@EmpNo
ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EmpNo", EmpNo}
                        };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns EMP_NO and DEPARTMENT for every employee with a row in Period.
        /// </summary>
        public DataTable GetDepartmentByPeriod(string Period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = " SELECT EMP_NO,DEPARTMENT FROM EMPSERV WHERE PERIOD = @Period ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            dParams = new Dictionary<string, object>
                       { {dbconn.ParamSyntax + "PERIOD", Period}
                        };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the service lengths of every employee row in Period whose EMP_NO passes filter,
        /// with NULL lengths returned as 0. filter is pasted inside the EMPLOYEE subquery after the
        /// non-empty test, so it must begin with AND. The parameter dictionary is local, so dParams
        /// is not touched.
        /// </summary>
        public DataTable GetLenOfServiceYear(string filter,string Period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = " SELECT EMP_NO, PERIOD, ISNULL(LEN_OF_SVS_YRS,0) LEN_OF_SVS_YRS, ISNULL(LEN_OF_SVS_MTH,0) LEN_OF_SVS_MTH FROM EMPSERV WHERE [PERIOD] = @PERIOD AND EMPSERV.EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' " + filter + ")";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, Object> param = new Dictionary<string, Object>
                        {
                            {dbconn.ParamSyntax + "PERIOD", Period}
                        };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception x)
            {
                throw x;
            }
            return dt;
        }

        /// <summary>
        /// Backfills the periods between two progressions. It finds OLDERPERIOD, the YYYYMM of the
        /// employee's latest EMP_PROS record effective on or before prevPayEffDate, with ties
        /// broken by the higher CAREERID. When OLDERPERIOD is earlier than newPeriod, the EMPSERV
        /// row at OLDERPERIOD is copied over every row strictly between the two. PERIOD, AGE and
        /// the service lengths are not in the SET list, so each row keeps its own.
        /// </summary>
        public void BacktraceAndUpdatePeriods(string empNo, string newPeriod, DateTime prevPayEffDate, DbConnect dbconn)
        {
            // Sent without the '@' rewrite, because the batch declares its own T-SQL variable
            // @OLDERPERIOD.
            string sql = @"
                DECLARE @OLDERPERIOD VARCHAR(6);

                SELECT TOP 1 @OLDERPERIOD = CAST(YEAR(PAY_EFFECTIVE_DATE) AS VARCHAR(4)) + RIGHT('0' + CAST(MONTH(PAY_EFFECTIVE_DATE) AS VARCHAR(2)), 2)
                FROM EMP_PROS
                WHERE EMP_NO = @EMP_NO
                AND PAY_EFFECTIVE_DATE <= @prevPayEffDate
                ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC;

                IF @OLDERPERIOD < @newPeriod
                BEGIN
                    UPDATE PRE
                    SET [EMP_NO] = OLDER.EMP_NO,
                        [NEW_SALARY] = OLDER.NEW_SALARY,
                        [EMP_STATUS] = OLDER.EMP_STATUS,
                        [OLD_SALARY] = OLDER.OLD_SALARY,
                        [INCREMENT_SALARY] = OLDER.INCREMENT_SALARY,
                        [EFFECTIVE_DATE] = OLDER.EFFECTIVE_DATE,
                        [PAYMENT_DATE] = OLDER.PAYMENT_DATE,
                        [COST_CENTRE] = OLDER.COST_CENTRE,
                        [SECTION] = OLDER.SECTION,
                        [CATEGORY] = OLDER.CATEGORY,
                        [DIVISION] = OLDER.DIVISION,
                        [DEPARTMENT] = OLDER.DEPARTMENT,
                        [OCCUPATION] = OLDER.OCCUPATION,
                        [NVCAMT] = OLDER.NVCAMT,
                        [ANNUALINC] = OLDER.ANNUALINC,
                        [AIPERCENT] = OLDER.AIPERCENT,
                        [NVCPERCENT] = OLDER.NVCPERCENT,
                        [NVCACCUM] = OLDER.NVCACCUM,
                        [NVCMAX] = OLDER.NVCMAX,
                        [COMPANY] = OLDER.COMPANY,
                        [GROSS_WAGE] = OLDER.GROSS_WAGE,
                        [SVC] = OLDER.SVC,
                        [SVCTOTAL] = OLDER.SVCTOTAL,
                        [GRADE] = OLDER.GRADE,
                        [JOB_GRADE] = OLDER.JOB_GRADE,
                        [LAST_SALARY] = OLDER.LAST_SALARY,
                        [LAST_INCREMENT] = OLDER.LAST_INCREMENT,
                        [CODE] = OLDER.CODE,
                        [OLD_DIVISION] = OLDER.OLD_DIVISION,
                        [OLD_CATEGORY] = OLDER.OLD_CATEGORY,
                        [OLD_DEPARTMENT] = OLDER.OLD_DEPARTMENT,
                        [OLD_COMPANY] = OLDER.OLD_COMPANY,
                        [OLD_SECTION] = OLDER.OLD_SECTION,
                        [OLD_COST_CENTRE] = OLDER.OLD_COST_CENTRE,
                        [OLD_PROGRESSION] = OLDER.OLD_PROGRESSION,
                        [OLD_SCALE] = OLDER.OLD_SCALE,
                        [OLD_OCCUPATION] = OLDER.OLD_OCCUPATION,
                        [OLD_GRADE] = OLDER.OLD_GRADE,
                        [OLD_JOBGRADE] = OLDER.OLD_JOBGRADE,
                        [USERID] = OLDER.USERID,
                        [REJOIN_CREATION_DATE] = OLDER.REJOIN_CREATION_DATE,
                        [NEWHIRE_CREATION_DATE] = OLDER.NEWHIRE_CREATION_DATE,
                        [RESIGN_CREATION_DATE] = OLDER.RESIGN_CREATION_DATE,
                        [PROFESSION_CODE] = OLDER.PROFESSION_CODE,
                        [JOB_BAND_CODE] = OLDER.JOB_BAND_CODE,
                        [OLD_PROFESSION_CODE] = OLDER.OLD_PROFESSION_CODE,
                        [OLD_JOB_BAND_CODE] = OLDER.OLD_JOB_BAND_CODE,
                        [JOBLEVEL] = OLDER.JOBLEVEL
                    FROM EMPSERV PRE
                    INNER JOIN EMPSERV OLDER
                    ON PRE.EMP_NO = OLDER.EMP_NO
                    AND PRE.EMP_NO = @EMP_NO
                    AND PRE.PERIOD > @OLDERPERIOD AND PRE.PERIOD < @newPeriod
                    AND OLDER.PERIOD = @OLDERPERIOD;
                END;";

            // Example: a prevPayEffDate in February of year YYYY gives OLDERPERIOD YYYY02, and a
            // newPeriod of YYYY06 then rewrites YYYY03, YYYY04 and YYYY05 from the YYYY02 row.
            // With no qualifying EMP_PROS record, OLDERPERIOD stays NULL, the IF is false and
            // nothing changes. With no EMPSERV row at OLDERPERIOD, the join finds nothing to copy.
            dParams = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMP_NO", empNo},
                            {dbconn.ParamSyntax + "newPeriod", newPeriod},
                            {dbconn.ParamSyntax + "prevPayEffDate", prevPayEffDate}
                        };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, dParams);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception x)
            {
                throw x;
            }
            finally
            {
                dParams = null;
            }
        }

        /// <summary>
        /// Runs the stored procedure RecalculateEmpStatus for the employee only when sys.objects
        /// lists it as a procedure, so a database without it is skipped without error. The method
        /// returns true whenever no exception escapes, whether or not the procedure ran; the
        /// procedure's own boolean result does not change that.
        /// </summary>
        public bool RecalculateEmpServStatus(string EmpNo, DbConnect dbconn)
        {
            DataTable dtMain = new DataTable();
            dParams = new Dictionary<string, object>();
            dParams.Add(dbconn.GetParamSyntax() + "EmpNo", EmpNo);

            try
            {

                string sql1 = @"
                        SELECT COUNT(*) 
                        FROM sys.objects 
                        WHERE object_id = OBJECT_ID(N'dbo.RecalculateEmpStatus') 
                          AND type = 'P';";
                int itemp = 0;
                // This ExecuteScalar overload takes the transaction and puts the count in itemp;
                // its boolean return value decides whether the count is checked at all.
                if (dbconn.ExecuteScalar(sql1, dbconn.dbTrans, ref itemp))
                {
                    if (Convert.ToInt32(itemp) > 0)
                    {
                        bool Result = dbconn.ExecuteStoredProcedure("RecalculateEmpStatus", dbconn.dbTrans, dParams);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                dParams = null;
            }
            return true;
        }

        #endregion
    }
}
