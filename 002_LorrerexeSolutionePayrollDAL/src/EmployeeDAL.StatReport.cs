/*
 * Builds and runs two payroll statistics reports as SQL text and returns each result as a
 * DataTable. The union listing report sums decrypted AMT_EE amounts per employee for one period.
 * The fixed allowance report labels each employee as new, existing, resigned or inactive from
 * their dates, and turns allowance amounts into one column per header group. Both methods map
 * group-by codes to EMPSERV column names, expand quoted value lists into numbered parameters
 * through SqlInList, and append the caller's query fragments. They then swap every '@' for
 * dbconn.ParamSyntax and fill the table using the class's param field, which is reset to null in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {

        private static string SqlInList(Dictionary<string, object> values, string paramSyntax, string prefix, string list)
        {
            // StringSplitOptions.None keeps empty items, so a trailing separator gives a final
            // empty-string parameter.
            string[] items = (list ?? "").Split(new[] { "','" }, StringSplitOptions.None);
            string[] names = new string[items.Length];
            for (int k = 0; k < items.Length; k++)
            {
                // The placeholder uses a literal '@' because the callers later replace every '@'
                // in the SQL with ParamSyntax, and only then does it match the dictionary key.
                names[k] = "@" + prefix + k.ToString();
                values[paramSyntax + prefix + k.ToString()] = items[k];
            }
            return string.Join(",", names);
        }

        #region Report
        #region StatReport
        #region Report
        /// <summary>
        /// Returns one row per employee and group value, with AMT_EE from P_HTRX summed for the
        /// period. Rows are limited to the company, department, employee, paycode and cycle lists
        /// in reportUtil and cycle.
        /// </summary>
        public DataTable LoadUnionListingReport(Period period, Cycle cycle,ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            // The caller's reportUtil is changed in place. The mapped "COM" is also the value
            // bound to @GroupBy1 as the CODE category.
            reportUtil.GroupBy1 = reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2;
            // The resolved name is concatenated straight into the SQL as an ESERV column, not
            // passed as a parameter.
            string GroupFieldName1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string GroupFieldName2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            DataTable re = new DataTable();
            Dictionary<string, object> listParams = new Dictionary<string, object>();

            // GB1 and GB2 join the raw field value with its CODE description in parentheses. When
            // no grouping is chosen they are the literal ''. UJoinDate takes UNION_JOIN from the
            // latest EMPLOYMT effective date, or from rows with a blank date.
            string SQL = "select * from \r\n" +
            "(select EMPLOYEE.EMP_NO,EMP_NAME,\r\n" +
            "(select [DESC] from CODE where CATEGORY='RAC' and CODE=RACE_CODE) RACE,\r\n" +
            "case when RTRIM(sex)='M' then 'Male' else 'Female' end Sex,\r\n" +
            "(SELECT DISTINCT UNION_JOIN\r\nFROM EMPLOYMT WHERE EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
            "AND (EFFECTIVE_DATE=(SELECT MAX(EFFECTIVE_DATE) FROM EMPLOYMT T1 WHERE T1.EMP_NO=EMPLOYMT.EMP_NO) OR ISNULL(EFFECTIVE_DATE,'') = '') ) UJoinDate,\r\n" +
            "SUM(" + Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + ") AMT_EE,\r\n" +
                (!string.IsNullOrEmpty(reportUtil.GroupBy1) ? "RTRIM(ESERV." + GroupFieldName1 + ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESERV." + GroupFieldName1 + " and CATEGORY=@GroupBy1) +')' GB1,\r\n" : "'' GB1, \r\n") +
                (!string.IsNullOrEmpty(reportUtil.GroupBy2) ? "RTRIM(ESERV." + GroupFieldName2 + ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESERV." + GroupFieldName2 + " and CATEGORY=@GroupBy2) +')' GB2\r\n" : "'' GB2 \r\n") +
                "FROM EMPLOYEE,EMPSERV ESERV,P_HTRX P \r\n" +
                "where EMPLOYEE.EMP_NO=ESERV.EMP_NO \r\n" +
                "and EMPLOYEE.EMP_NO=P.EMPCODE \r\n" +
                "and ESERV.EMP_NO=P.EMPCODE \r\n" +
                "and ESERV.PERIOD=P.PERIOD \r\n" +
                "and EMPLOYEE.COMPANYCODE=ESERV.COMPANY \r\n" +
                "and EMPLOYEE.COMPANYCODE=P.COMPANY \r\n" +
                "and EMPLOYEE.DEPARTMENT_CODE=ESERV.DEPARTMENT \r\n" +
                "and EMPLOYEE.DEPARTMENT_CODE=P.DEPARTMENT \r\n" +
                "and P.PERIOD=@Period \r\n" +
                "and EMPLOYEE.COMPANYCODE IN (" + SqlInList(listParams, dbconn.ParamSyntax, "Company", reportUtil.Company) + ") \r\n" +
                "and EMPLOYEE.DEPARTMENT_CODE IN (" + SqlInList(listParams, dbconn.ParamSyntax, "DepFrom", reportUtil.DepFrom) + ") \r\n" +
                "and EMPLOYEE.EMP_NO IN (" + SqlInList(listParams, dbconn.ParamSyntax, "EmpFrom", reportUtil.EmpFrom) + ") \r\n" +
                "and PAYCODE IN (" + SqlInList(listParams, dbconn.ParamSyntax, "Paycode", reportUtil.Paycode) + ") \r\n" +
                "and CYCLE IN (" + SqlInList(listParams, dbconn.ParamSyntax, "CycleList", cycle.sCycle) + ") \r\n" +
                "" + query.XQuery + query.UQuery;
            // "Y" keeps only employees whose EMP_NO is blank. "Q" excludes employees matched by
            // query.WQuery. Any other value adds no condition.
            if (query.WageQuery == "Y") SQL += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q") SQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";
            // The ESERV group columns must appear in GROUP BY because GB1 and GB2 are built from
            // them. The outer filter starts with WHERE or AND depending on whether GroupBy1
            // already opened it.
            SQL += "group by EMPLOYEE.EMP_NO,EMP_NAME,RACE_CODE,SEX" +
                (!string.IsNullOrEmpty(reportUtil.GroupBy1) ? ",ESERV." + GroupFieldName1 : "") +
                (!string.IsNullOrEmpty(reportUtil.GroupBy2) ? ",ESERV." + GroupFieldName2 : "") + "\r\n" +
                ")A\r\n" +
                (!string.IsNullOrEmpty(reportUtil.GroupBy1) ? "WHERE GB1 IS NOT NULL " : "") + (!string.IsNullOrEmpty(reportUtil.GroupBy2) ? (!string.IsNullOrEmpty(reportUtil.GroupBy1) ? "AND" : "WHERE") + " GB2 IS NOT NULL \r\n" : "\r\n") +
                "ORDER BY " + reportUtil.OrderBy;
            // This also rewrites any '@' inside XQuery, UQuery, WQuery and OrderBy, not only the
            // placeholders.
            SQL = SQL.Replace("@", dbconn.ParamSyntax);

            // Fixed parameters come first and the list parameters are then added. Add throws on a
            // repeated key, and the list prefixes differ from these fixed names.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "Cycle", cycle.sCycle },
                { dbconn.ParamSyntax + "GroupBy1", reportUtil.GroupBy1 },
                { dbconn.ParamSyntax + "GroupBy2", reportUtil.GroupBy2 }
            };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            try
            {
                dbconn.FillTable(SQL, dbconn.dbTrans, re, param);
                // FillTable reports failure through ErrMsg, so a non-blank message is turned into
                // an exception here.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception err) { throw err; }
            finally { param = null; }
            return re;
        }

        /// <summary>
        /// Classifies employees active in the period and adds one summed allowance column per
        /// header group, after BASIC, and before FESTIVAL_ADVANCE.
        /// </summary>
        public DataTable LoadFixedAllowanceReport(Period period, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            reportUtil.GroupBy1 = reportUtil.GroupBy1 == "COMPANY" ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = reportUtil.GroupBy2 == "COMPANY" ? "COM" : reportUtil.GroupBy2;
            string GroupFieldName1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string GroupFieldName2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            // Appending "01" to the period value gives the first day of the period. The SQL then
            // gets the last day as DATEADD(DAY, -DAY(d+1 month), d+1 month). For 20240301 that is
            // 2024-04-01 minus 1 day, which is 2024-03-31.
            string PrevNextPeriod = period.Value + "01";

            DataTable re = new DataTable();


            ReportDetailDAL rdDal = new ReportDetailDAL();
            // Each header row gives a paycode in ColumnName and a display group in Header. The
            // loop below assumes rows with the same Header are next to each other.
            DataTable dtHeader = rdDal.LoadTMSReportHeader(reportUtil, dbconn);
            // Replaces the caller's Paycode list with BASIC plus every header column, in the
            // inner-quoted form SqlInList splits. For columns X and Y it becomes BASIC','X','Y.
            reportUtil.Paycode = "BASIC'," + "'" + string.Join("','", dtHeader.AsEnumerable().Select(x => x.Field<string>("ColumnName").ToString()).ToArray());

            Dictionary<string, object> listParams = new Dictionary<string, object>();
            // The placeholder text is built once and used in both employee IN clauses, so both
            // share the same EmpFrom parameters.
            string empList = SqlInList(listParams, dbconn.ParamSyntax, "EmpFrom", reportUtil.EmpFrom);


            // @EMPSERV holds each selected employee's EMPSERV row for the period. A blank or
            // 'NONE' department or company is filled from the earliest later period. @RESULTS
            // left-joins allowances, so employees without matching allowances still get a row with
            // null amounts. It keeps only employees hired by the month's last day who were not
            // terminated or last paid before its first day. The final Replace also rewrites these
            // table-variable names.
            string SQL = "DECLARE @EMPSERV AS TABLE \r\n" +
            "(EMP_NO NVARCHAR(50),PERIOD NVARCHAR(6),DEPARTMENT NVARCHAR (100),COMPANY NVARCHAR(100),NEW_SALARY float) \r\n" +
            "INSERT INTO @EMPSERV \r\n" +
            "SELECT EMP_NO,PERIOD, \r\n" +
            "CASE WHEN ISNULL(DEPARTMENT,'')='' OR ISNULL(RTRIM(DEPARTMENT),'')='NONE' THEN \r\n" +
            "(SELECT TOP 1 DEPARTMENT FROM EMPSERV E1 WHERE E1.EMP_NO=EMPSERV.EMP_NO \r\n" +
            " AND E1.PERIOD>EMPSERV.PERIOD AND E1.DEPARTMENT IS NOT NULL ORDER BY PERIOD) \r\n" +
            "     ELSE DEPARTMENT END DEPARTMENT, \r\n" +
            "CASE WHEN ISNULL(COMPANY,'')='' OR ISNULL(RTRIM(COMPANY),'')='NONE' THEN \r\n" +
            "(SELECT TOP 1 COMPANY FROM EMPSERV E1 WHERE E1.EMP_NO=EMPSERV.EMP_NO \r\n" +
            " AND E1.PERIOD>EMPSERV.PERIOD AND E1.DEPARTMENT IS NOT NULL ORDER BY PERIOD) \r\n" +
            "     ELSE COMPANY END COMPANY, \r\n" +
            Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY \r\n" +
            "FROM EMPSERV WHERE " + " EMP_NO IN (" + empList + ")\r\n" +
            "AND PERIOD=@Period \r\n" +
            "Declare @RESULTS table (EMP_NO varchar(20),EMP_NAME varchar(150),PAYCODE varchar(30),COMPANYCODE varchar(30),[BASIC] float,AMT float,\r\n" +
            "FESTIVAL_ADVANCE varchar(30),HIRED_DATE datetime,TERMINATION_DATE datetime,LAST_PAYMENT_DATE datetime,STOP_IND varchar(30),EFFDATE datetime,ENDDATE datetime)\r\n" +
            "INSERT INTO @RESULTS \r\n" +
            "select EMPLOYEE.EMP_NO,EMP_NAME,ALLOW_CODE 'PAYCODE',COMPANYCODE,\r\n" +
            "ESVR.NEW_SALARY as 'BASIC',\r\n" +
            Query.Decrypt("AMT", dbconn.IsEncrypt) + " AMT,\r\n" +
            "(SELECT DISTINCT FESTIVAL_ADVANCE \r\nFROM EMPLOYMT WHERE EMPLOYMT.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
            "AND EFFECTIVE_DATE=(SELECT MAX(EFFECTIVE_DATE) FROM EMPLOYMT T1 WHERE T1.EMP_NO=EMPLOYMT.EMP_NO) AND FESTIVAL_ADVANCE is not null) FESTIVAL_ADVANCE,\r\n" +
            "HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE,STOP_IND,EFFDATE,ENDDATE \r\n" +
            "FROM EMPLOYEE left join EMP_ALW EALW on EMPLOYEE.EMP_NO=EALW.EMP_NO AND ALLOW_CODE IN (" + SqlInList(listParams, dbconn.ParamSyntax, "Paycode", reportUtil.Paycode) + ")\r\n" +
            ",@EMPSERV ESVR\r\n" +
            "where EMPLOYEE.EMP_NO=ESVR.EMP_NO\r\n" +
            "AND ESVR.PERIOD=@Period \r\n" +
            "AND ESVR.COMPANY IN (" + SqlInList(listParams, dbconn.ParamSyntax, "Company", reportUtil.Company) + ") \r\n" +
            "AND ESVR.DEPARTMENT IN (" + SqlInList(listParams, dbconn.ParamSyntax, "DepFrom", reportUtil.DepFrom) + ") \r\n" +
            "AND EMPLOYEE.EMP_NO IN (" + empList + ") \r\n" +
            "AND HIRED_DATE<= DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue ))\r\n" +
            "AND (TERMINATION_DATE >= convert(date,@PeriodValue,103) OR TERMINATION_DATE IS NULL) \r\n" +
            "AND (LAST_PAYMENT_DATE ='' OR LAST_PAYMENT_DATE is null OR LAST_PAYMENT_DATE >= convert(date,@PeriodValue,103))\r\n" +
            "" + query.XQuery + query.UQuery;

            // Applies the same WageQuery rule as the union report, to the @RESULTS insert.
            if (query.WageQuery == "Y") SQL += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q") SQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            // The two CASE expressions share the same conditions in the same order, so SORT_NO A
            // to E follows EMP_TYPE. Hired within the month and still active is tested before
            // hired earlier. DISTINCT collapses the per-allowance rows of @RESULTS, because each
            // amount column is summed per employee.
            SQL += "\r\n SELECT DISTINCT \r\n" +
            "(CASE WHEN HIRED_DATE BETWEEN convert(date,@PeriodValue ,103) and DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )) \r\n" +
            "AND (LAST_PAYMENT_DATE = '' OR LAST_PAYMENT_DATE is null OR LAST_PAYMENT_DATE> DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )))\r\n" +
            "AND ISNULL(STOP_IND,'') <> 'E' \r\n" +
            "THEN 'NEW EMPLOYEE' \r\n" +
            "WHEN HIRED_DATE < convert(date,@PeriodValue ,103)\r\n" +
            "AND (LAST_PAYMENT_DATE = '' OR LAST_PAYMENT_DATE is null OR LAST_PAYMENT_DATE> DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )))\r\n" +
            "AND ISNULL(STOP_IND,'') <> 'E'\r\n" +
            "THEN 'EXISTING EMPLOYEE' \r\n" +
            "WHEN LAST_PAYMENT_DATE BETWEEN convert(date,@PeriodValue ,103) and DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )) \r\n" +
            "THEN 'RESIGNED EMPLOYEE' \r\n" +
            "WHEN HIRED_DATE < DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )) \r\n" +
            "AND (LAST_PAYMENT_DATE = '' OR LAST_PAYMENT_DATE is null OR LAST_PAYMENT_DATE> DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )))\r\n" +
            "AND ISNULL(STOP_IND,'') = 'E'\r\n" +
            "THEN 'INACTIVE EMPLOYEE' \r\n" +
            "ELSE 'NULL' \r\n" +
            "END ) EMP_TYPE,\r\n" +
            "(CASE WHEN \r\n" +
            "HIRED_DATE BETWEEN convert(date,@PeriodValue ,103) and DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )) \r\n" +
            "AND (LAST_PAYMENT_DATE = '' OR LAST_PAYMENT_DATE is null OR LAST_PAYMENT_DATE> DATEADD(DAY, -(DAY(DATEADD(MONTH, 1,@PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )))\r\n" +
            "AND ISNULL(STOP_IND,'') <> 'E' \r\n" +
            "THEN 'A' \r\n" +
            "WHEN HIRED_DATE < convert(date,@PeriodValue ,103)\r\n" +
            "AND (LAST_PAYMENT_DATE = '' OR LAST_PAYMENT_DATE is null OR LAST_PAYMENT_DATE> DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )))\r\n" +
            "AND ISNULL(STOP_IND,'') <> 'E'\r\n" +
            "THEN 'B' \r\n" +
            "WHEN LAST_PAYMENT_DATE BETWEEN convert(date,@PeriodValue,103) and DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )) \r\n" +
            "THEN 'C' \r\n" +
            "WHEN HIRED_DATE < DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )) \r\n" +
            "AND (LAST_PAYMENT_DATE = '' OR LAST_PAYMENT_DATE is null OR LAST_PAYMENT_DATE> DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, @PeriodValue ))),DATEADD(MONTH, 1, @PeriodValue )))\r\n" +
            "AND ISNULL(STOP_IND,'') = 'E'\r\n" +
            "THEN 'D' \r\n" +
            "ELSE 'E' \r\n" +
            "END ) SORT_NO,\r\n" +
            "EMP_NO,EMP_NAME,COMPANYCODE,\r\n" +
            "ISNULL(BASIC,0) 'BASIC',\r\n";
            // i numbers the output columns A0, A1 and so on. w collects the current group's
            // paycodes in inner-quoted form.
            int i = 0;
            string w = "";
            // Consecutive rows with the same Header are merged into one column. Take headers H1,
            // H1, H2 with columns P1, P2, P3. Row 0 gives w = P1','. Row 1 closes A0 over P1 and
            // P2. Row 2 is the last row and forms A1 over P3.
            for (int iRow = 0; iRow < dtHeader.Rows.Count; iRow++)
            {
                // The last row has no next row to compare with, so it always closes its group. The
                // "','" added here is removed again by Remove(w.Length - 3).
                if (iRow == dtHeader.Rows.Count - 1)
                {
                    w += dtHeader.Rows[iRow]["ColumnName"].ToString().Trim() + "','";
                    // Allowances with a null or 1900-01-01 ENDDATE, or one on or after the
                    // period's first day, are counted. ISNULL turns a group with no matching rows
                    // into 0.
                    SQL += "\r\n ISNULL((SELECT SUM(AMT) FROM @RESULTS R1 WHERE R1.PAYCODE in (" + SqlInList(listParams, dbconn.ParamSyntax, "Hdr" + i.ToString() + "_", w.Remove(w.Length - 3)) + ") \r\n" +
                                "                                AND R1.EMP_NO=RESULTS.EMP_NO \r\n" +
                                "                                AND (R1.ENDDATE is null OR R1.ENDDATE='1900-01-01'" +
                                "                                OR R1.ENDDATE >= convert(date,@PeriodValue ,103) \r\n" +
                                "                                )),0) 'A" + i.ToString() + "',";
                }
                else
                {
                    // A group stays open while the next row has the same trimmed Header.
                    if (dtHeader.Rows[iRow]["Header"].ToString().Trim() == dtHeader.Rows[iRow + 1]["Header"].ToString().Trim())
                    {
                        w += dtHeader.Rows[iRow]["ColumnName"].ToString().Trim() + "','";
                    }
                    else
                    {
                        w += dtHeader.Rows[iRow]["ColumnName"].ToString().Trim();
                        SQL += "\r\n ISNULL((SELECT SUM(AMT) FROM @RESULTS R1 WHERE R1.PAYCODE in (" + SqlInList(listParams, dbconn.ParamSyntax, "Hdr" + i.ToString() + "_", w) + ") \r\n" +
                                "                                AND R1.EMP_NO=RESULTS.EMP_NO \r\n" +
                                "                                AND (R1.ENDDATE is null OR R1.ENDDATE='1900-01-01'" +
                                "                                OR R1.ENDDATE >= convert(date,@PeriodValue ,103) \r\n" +
                                "                                )),0) 'A" + i.ToString() + "',";
                        // Clearing w and moving i on starts the next group and gives it a new
                        // column name and parameter prefix.
                        w = "";
                        i++;
                    }
                }
            }

            // FESTIVAL_ADVANCE ends the select list, which is why each generated column ends with
            // a comma.
            SQL += "FESTIVAL_ADVANCE";

            SQL += "\r\n FROM @RESULTS RESULTS\r\n" +
            "ORDER BY " + reportUtil.OrderBy;
            SQL = SQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Period", period.Value },
                { dbconn.ParamSyntax + "GroupBy1", reportUtil.GroupBy1 },
                { dbconn.ParamSyntax + "GroupBy2", reportUtil.GroupBy2 },
                { dbconn.ParamSyntax + "PeriodValue", PrevNextPeriod },

            };
            foreach (KeyValuePair<string, object> kv in listParams) param.Add(kv.Key, kv.Value);
            try
            {
                // Only exceptions thrown by FillTable leave this method; dbconn.ErrMsg is not read
                // here.
                dbconn.FillTable(SQL, false, ref re, param);

            }
            catch (Exception err) { throw err; }
            finally { param = null; }
            return re;
        }
        #endregion

        #endregion
        #endregion
    }
}
