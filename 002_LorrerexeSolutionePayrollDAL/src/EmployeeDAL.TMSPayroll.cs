/*
 * Builds and runs T-SQL report batches over posted payroll transactions for one period and returns
 * the final result set as a DataTable. Each method first maps a "COMPANY" group-by code to "COM",
 * resolves the EMPSERV field names for the two group-by levels, and loads the report's column rows
 * through ReportDetailDAL.LoadTMSReportHeader, whose ColumnName values become the paycode filter.
 * It then fills a @RESULTS table variable with filtered transaction rows and appends a reporting
 * SELECT in the same batch. LoadTMSPayrollSummary pivots paycodes into one summed column per
 * header, while the two allowance methods list allowance totals by description, one split by GB1
 * and one as a grand total. All three write GroupBy1, GroupBy2 and Paycode back into the caller's
 * reportUtil, and all fill and then null the class-level param dictionary around FillTable.
 */
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{    
    public partial class EmployeeDAL
    {
        #region "ePayroll_TMS"        

        public DataTable LoadTMSPayrollSummary(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            // The mapped value is written back to reportUtil, so the @GroupBy1/@GroupBy2
            // parameters below also carry "COM" instead of "COMPANY".
            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY") ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY") ? "COM" : reportUtil.GroupBy2;

            // The resolved names are spliced in as ESVR column names for GB1/GB2; they are used
            // only when the matching GroupBy is non-empty.
            string strGroupBy1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string strGroupBy2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            DataTable i_DataReturn = new DataTable();
            DataTable i_DataReportHeader = new DataTable();
            // sSelect collects the outer SUM per header, sSelectSum the inner per-employee
            // expressions, and sAmt the amount column (AMT_EE or AMT_ER) chosen for the header
            // group currently being emitted.
            string sSelect = string.Empty;
            string sSelectSum = string.Empty;
            string sAmt = string.Empty;

            #region "Get Paycode from Report"

            ReportDetailDAL i_DalReportDetail = new ReportDetailDAL();
            // Each header row pairs a ColumnName (paycode) with a Header (output column label).
            // Consecutive rows sharing a Header are merged into one column by the loop below, so
            // the order of returned rows matters.
            i_DataReportHeader = i_DalReportDetail.LoadTMSReportHeader(reportUtil, dbconn);
            // Builds the inner part of a quoted IN list, always led by BASIC: ColumnNames OT and
            // CPFEE give "BASIC','OT','CPFEE", which becomes IN ('BASIC','OT','CPFEE') below. With
            // no header rows it is "BASIC','", so the IN list holds BASIC and an empty string.
            reportUtil.Paycode = "BASIC','" + string.Join("','",
                                    i_DataReportHeader.AsEnumerable()
                                     .Select(x => x.Field<string>("ColumnName").ToString()).ToArray());

            // Contribution codes are stored under a single paycode whose employee and employer
            // shares sit in AMT_EE and AMT_ER, so both EE and ER map to it. For example,
            // "BASIC','CPFEE','CPFER" becomes "BASIC','CPFEMP','CPFEMP". The wage names get
            // underscores to match their stored codes. Replace works on substrings of the whole
            // list.
            reportUtil.Paycode = reportUtil.Paycode.Replace("CPFEE", "CPFEMP").Replace("CPFER", "CPFEMP")
                                                   .Replace("EPFEE", "EPFEMP").Replace("EPFER", "EPFEMP")
                                                   .Replace("GROSS WAGE", "GROSS_WAGE").Replace("NETT WAGE", "NETT_WAGE");
            #endregion 

            // Inserts one @RESULTS row per matching transaction, with amounts passed through
            // Query.Decrypt according to dbconn.IsEncrypt. When a group-by is set, GB1/GB2 hold
            // the trimmed code followed by its code-table description in parentheses for that
            // category; otherwise they are ''. Company, DepFrom, EmpFrom and Paycode are spliced
            // between quotes, so each must already be in the a','b list shape. Rows marked
            // TRIAL_RUN 'T' are excluded, and XQuery and UQuery are appended as raw SQL.
            string sQuery = "DECLARE @RESULTS AS TABLE(\r\n" +
                            "EMP_NO NVARCHAR(15),EMP_NAME NVARCHAR(50),PAYCODE VARCHAR(20),COMPANYCODE VARCHAR(50),NEW_SALARY FLOAT,AMT_EE FLOAT,AMT_ER FLOAT,\r\n" +
                            "TRANSTYPE VARCHAR(20),GB1 VARCHAR(100),GB2 VARCHAR(100))\r\n" +
                            "Insert Into @RESULTS \r\nselect EMPLOYEE.EMP_NO,EMP_NAME,PAYCODE,COMPANYCODE," +
                            Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) +
                            " NEW_SALARY," +
                            Query.Decrypt("AMT_EE", dbconn.IsEncrypt) +
                            " AMT_EE," +
                            Query.Decrypt("AMT_ER", dbconn.IsEncrypt) +
                            " AMT_ER,TRANSTYPE,\r\n" +
                            ((!string.IsNullOrEmpty(reportUtil.GroupBy1)) ? "RTRIM(ESVR." + strGroupBy1 +
                                             ") + ' ('+ (select TOP 1 RTRIM(C.[DESC]) from code C where CODE=ESVR." + strGroupBy1 + " and CATEGORY=@GroupBy1) +')' GB1,\r\n" : "'' GB1, \r\n") +
                            ((!string.IsNullOrEmpty(reportUtil.GroupBy2)) ? "RTRIM(ESVR." + strGroupBy2 +
                                            ") + ' ('+ (select TOP 1 RTRIM(C.[DESC]) from code C where CODE=ESVR." + strGroupBy2 + " and CATEGORY=@GroupBy2) +')' GB2\r\n" : "'' GB2 \r\n") +
                           "FROM EMPLOYEE,P_HTRX P,EMPSERV ESVR\r\n" +
                           "where EMPLOYEE.EMP_NO=P.EMPCODE\r\n" +
                           "AND EMPLOYEE.EMP_NO=ESVR.EMP_NO\r\n" +
                           "AND P.EMPCODE=ESVR.EMP_NO\r\n" +
                           "AND P.PERIOD=ESVR.PERIOD\r\n" +
                           "AND P.PERIOD=@Period \r\n" +
                           "AND ESVR.COMPANY IN ('" + reportUtil.Company + "') \r\n" +
                           "AND ESVR.DEPARTMENT IN ('" + reportUtil.DepFrom + "') \r\n" +
                           "AND EMPLOYEE.EMP_NO IN ('" + reportUtil.EmpFrom + "') \r\n" +
                           "AND PAYCODE IN ('" + reportUtil.Paycode + "') \r\n" +
                           "AND CYCLE IN ('" + cycle.sCycle + "') \r\nAND P.TRIAL_RUN <> 'T' \r\n" +
                           query.XQuery + "\r\n" + query.UQuery;


            // A WageQuery of "Y" adds EMP_NO='' to the insert; "Q" removes employees selected by
            // WQuery. Any other value adds no condition.
            if (query.WageQuery == "Y")
                sQuery += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            // OrderBy must be an EMPLOYEE column name. This closes the insert statement, and the
            // reporting SELECT is appended after it in the same batch.
            sQuery += "ORDER BY EMPLOYEE." + reportUtil.OrderBy + "\r\n";

            // sPaycodes accumulates the quoted paycodes of the header group being built and is
            // emptied each time a group's column is emitted.
            string sPaycodes = "";
            List<string> sHeaderNames;
            string sReportFilter;

            //Assing Case Value and Column Header
            for (int j = 0; j < i_DataReportHeader.Rows.Count; j++)
            {
                // A header's column is emitted only on the last row of a run of equal Header
                // values; earlier rows of the run only add their paycode. The last row of the
                // table is handled here because it has no next row to compare with. Labels are
                // trimmed, spaces become underscores, and dots and parentheses are dropped, so
                // "Over Time (1.5)" becomes Over_Time_15.
                if (j == i_DataReportHeader.Rows.Count - 1)
                {
                    if (i_DataReportHeader.Rows.Count == 1)
                    {
                        // The outer entry has the form SUM(ISNULL([label],0)) 'label', with a
                        // trailing comma, because "GB1,GB2" follows it directly in the final
                        // SELECT.
                        sSelect += "\r\n" +
                       " SUM(ISNULL([" +
                       i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                  .Replace(" ", "_").Replace(".", "")
                                                  .Replace("(", "")
                                                  .Replace(")", "") + "],0))" + "  '" +
                       i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                   .Replace(" ", "_").Replace(".", "")
                                                   .Replace("(", "")
                                                   .Replace(")", "") + "',";

                        // A "','" suffix is added after each code. GROSS WAGE and NETT WAGE take
                        // the same underscore form as in the Paycode filter, so they match the
                        // stored PAYCODE.
                        sPaycodes += ((i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "GROSS WAGE" ||
                                   i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "NETT WAGE") ?
                                        i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()
                                        .Replace(" ", "_") : i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()) + "','";


                    }
                    else if (i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                        == i_DataReportHeader.Rows[j - 1]["Header"].ToString().Trim())
                    {
                        // The last row continues the previous row's run, so its code joins the
                        // codes already gathered for that header.
                        sSelect += "\r\n" +
                       " SUM(ISNULL([" +
                       i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                  .Replace(" ", "_").Replace(".", "")
                                                  .Replace("(", "")
                                                  .Replace(")", "") + "],0))" + "  '" +
                       i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                   .Replace(" ", "_").Replace(".", "")
                                                   .Replace("(", "")
                                                   .Replace(")", "") + "',";

                        sPaycodes += ((i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "GROSS WAGE" ||
                                   i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "NETT WAGE") ?
                                        i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()
                                        .Replace(" ", "_") : i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()) + "','";


                    }
                    else
                    {
                        // The last row starts a group of its own. sPaycodes was emptied when the
                        // previous group was emitted, so the assignment leaves only this row's
                        // code.
                        sSelect += "\r\n" +
                        " SUM(ISNULL([" +
                        i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                   .Replace(" ", "_").Replace(".", "")
                                                   .Replace("(", "")
                                                   .Replace(")", "") + "],0))" + "  '" +
                        i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                    .Replace(" ", "_").Replace(".", "")
                                                    .Replace("(", "")
                                                    .Replace(")", "") + "',";

                        sPaycodes = ((i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "GROSS WAGE" ||
                                   i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "NETT WAGE") ?
                                        i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()
                                        .Replace(" ", "_") : i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()) + "','";
                    }




                    // The employer-share columns CPFER, EPFER, SDF and HRD read AMT_ER; every
                    // other code reads AMT_EE. Only this last row's ColumnName decides the amount
                    // column for its whole group.
                    if (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "CPFEE" ||
                      i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "CPFER")
                        sAmt = (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "CPFER") ? "AMT_ER" : "AMT_EE";
                    else if (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "EPFEE" ||
                        i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "EPFER")
                        sAmt = (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "EPFER") ? "AMT_ER" : "AMT_EE";
                    else if (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "SDF" ||
                        i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "HRD")
                    {
                        sAmt = "AMT_ER";
                    }
                    else { sAmt = "AMT_EE"; }


                    // NEW_SALARY is copied onto every transaction row of an employee, so this
                    // column takes one value per employee instead of summing, which would multiply
                    // it by the row count. Other headers sum the chosen amount over the group's
                    // paycodes. Remove(Length - 3) strips the trailing "','", turning
                    // "OT1','OT2','" into "OT1','OT2".
                    sSelectSum += i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "NEW_SALARY" ? "\r\n" +
                                  " ISNULL((SELECT TOP 1 NEW_SALARY FROM @RESULTS R1 WHERE R1.EMP_NO=RESULTS.EMP_NO),0) '" + i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                  .Replace(" ", "_").Replace(".", "")
                                  .Replace("(", "")
                                  .Replace(")", "") + "'," : "\r\n" +
                                  " SUM(case when PAYCODE in ('" + sPaycodes.Remove(sPaycodes.Length - 3) + "') then ISNULL(" + sAmt +
                                  ",0) else 0 end) '" + i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                         .Replace(" ", "_").Replace(".", "")
                                                         .Replace("(", "")
                                                         .Replace(")", "") + "'," ;
                }
                else
                {
                    // If the next row has the same Header, this row only adds its code and the
                    // column is deferred. For example, with rows (OT1, Overtime), (OT2, Overtime),
                    // (ALW, Allowance), j=0 leaves "OT1','" and j=1 emits Overtime over OT1 and
                    // OT2.
                    if (i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                       == i_DataReportHeader.Rows[j + 1]["Header"].ToString().Trim())
                    {
                        sPaycodes += ((i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "GROSS WAGE" ||
                                      i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "NETT WAGE") ?
                                        i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()
                                        .Replace(" ", "_") : i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()) + "','";
                    }
                    else
                    {
                        // This row ends its run, so the group's outer column is emitted now.
                        sSelect += "\r\n" +
                       " SUM(ISNULL([" +
                       i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                  .Replace(" ", "_").Replace(".", "")
                                                  .Replace("(", "")
                                                  .Replace(")", "") + "],0))" + " '" +
                       i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                   .Replace(" ", "_").Replace(".", "")
                                                   .Replace("(", "")
                                                   .Replace(")", "") + "',";

                        // The final code of a contribution group is added as the stored
                        // CPFEMP/EPFEMP code, matching the Paycode mapping. The EE or ER suffix
                        // picks the amount column. No "','" follows the final code here, so
                        // sPaycodes is used below without trimming.
                        if (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "CPFEE" ||
                          i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "CPFER")
                        {
                            sPaycodes += "CPFEMP";
                            sAmt = i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "CPFER" ? "AMT_ER" : "AMT_EE";
                        }
                        else if (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "EPFEE" ||
                            i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "EPFER")
                        {
                            sPaycodes += "EPFEMP";
                            sAmt = i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "EPFER" ? "AMT_ER" : "AMT_EE";
                        }
                        else if (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "SDF" ||
                            i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "HRD")
                        {
                            sPaycodes += (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "GROSS WAGE" ||
                                        i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "NETT WAGE") ?
                                          i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()
                                          .Replace(" ", "_") : i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim();
                            sAmt = "AMT_ER";
                        }
                        else
                        {
                            sPaycodes += (i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "GROSS WAGE" ||
                                        i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "NETT WAGE") ?
                                          i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim()
                                          .Replace(" ", "_") : i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim();
                            sAmt = "AMT_EE";
                        }
                        // The inner expression has the same shape as in the last-row branch, but
                        // uses sPaycodes as built because it already ends with a bare code.
                        sSelectSum += i_DataReportHeader.Rows[j]["ColumnName"].ToString().Trim() == "NEW_SALARY" ? "\r\n" +
                                    " ISNULL((SELECT TOP 1 NEW_SALARY FROM @RESULTS R1 WHERE R1.EMP_NO=RESULTS.EMP_NO),0) '" + i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                    .Replace(" ", "_").Replace(".", "")
                                    .Replace("(", "")
                                    .Replace(")", "") + "'," : "\r\n" +
                                  " SUM(case when PAYCODE in ('" + sPaycodes + "') then ISNULL(" + sAmt +
                                  ",0) else 0 end) '" + i_DataReportHeader.Rows[j]["Header"].ToString().Trim()
                                                         .Replace(" ", "_").Replace(".", "")
                                                         .Replace("(", "")
                                                         .Replace(")", "") + "',";

                        // Clearing sPaycodes starts the next run empty. The last-row branch relies
                        // on this when it assigns rather than appends.
                        sPaycodes = "";
                    }
                }
            }

            // Only the inner list loses its trailing comma here because ",GB1,GB2" is appended
            // after it; sSelect keeps its comma for the same reason.
            sSelectSum = sSelectSum.Substring(0, sSelectSum.Length - 1);


            #region "Get Report Header"

            // Collects the inner column labels for the zero filter, in the same cleaned form with
            // commas also turned into underscores. The first row is always added. Later non-empty
            // labels are added only if not seen before, and an empty label goes through the else
            // branch and is added as "".
            sHeaderNames = new List<string>();
            foreach (DataRow item in i_DataReportHeader.Rows)
            {
                string sResult = string.Empty;
                if (!string.IsNullOrEmpty(item["HEADER"].ToString().Trim()) && sHeaderNames.Count() > 0)
                {
                    if (!sHeaderNames.Contains(item["HEADER"].ToString().Trim().Replace(" ", "_")
                                                       .Replace(",", "_")
                                                       .Replace("(", "")
                                                       .Replace(")", "")
                                                       .Replace(".", "")))
                    {
                        sResult = item["HEADER"].ToString().Trim().Replace(" ", "_")
                                                .Replace(",", "_")
                                                .Replace("(", "")
                                                .Replace(")", "")
                                                .Replace(".", "");
                        sHeaderNames.Add(sResult);
                    }
                }
                else
                {
                    sResult = item["HEADER"].ToString().Trim().Replace(" ", "_")
                                                .Replace(",", "_")
                                                .Replace("(", "")
                                                .Replace(")", "")
                                                .Replace(".", "");
                    sHeaderNames.Add(sResult);
                }
            }
            #endregion
            #region Print Zero Pay Employee

            sReportFilter = string.Empty;
            // When PrintZeroPayEmployee is set, the filter keeps only rows where some non-BASIC
            // column is non-zero. Headers BASIC, OT and CPF give " WHERE( OT<> 0 OR CPF<> 0 )".
            // The closing parenthesis is added at the last index whether or not that label is
            // BASIC.
            if (reportUtil.PrintZeroPayEmployee == true)
            {
                sReportFilter = " WHERE( ";
                bool bFirstColumn = true;
                for (int col = 0; col < sHeaderNames.Count(); col++)
                {
                    if (sHeaderNames[col].ToString().Trim() != "BASIC")
                    {
                        if (sHeaderNames.Count() > 1)
                        {
                            // bFirstColumn keeps " OR " off the first condition written. That
                            // first condition is not always at index 0, because BASIC is skipped.
                            if (bFirstColumn != true)
                            {
                                sReportFilter += " OR " + sHeaderNames[col].ToString().Trim() + "<> 0";
                            }
                            else
                            {
                                sReportFilter += sHeaderNames[col].ToString().Trim() + "<> 0";
                                bFirstColumn = false;
                            }
                        }
                        else
                        {
                            sReportFilter += sHeaderNames[col].ToString().Trim() + "<> 0";
                            bFirstColumn = false;
                        }
                    }
                    if (col == sHeaderNames.Count() - 1)
                    {
                        sReportFilter += " )";
                    }
                }
            }
            #endregion

            // The outer level re-sums the per-employee columns of subquery A. With format "D",
            // EMP_NO and EMP_NAME are kept, giving per-employee rows within each group.
            sQuery += "SELECT " + sSelect + "GB1,GB2" +
                        (reportUtil.ReportFormat == "D" ? ",EMP_NO,EMP_NAME" : "") + " FROM(\r\n";

            // The inner level produces one row per employee and group, aliased with the header
            // labels that the outer [label] references and the zero filter both use. The filter
            // sits between the subquery and the outer GROUP BY.
            sQuery += "    SELECT " + sSelectSum + ",GB1,GB2" +
                        (reportUtil.ReportFormat == "D" ? ",EMP_NO,EMP_NAME" : "") + "\r\n" +
                        "    FROM @RESULTS RESULTS \r\n" +
                        "    GROUP BY EMP_NO,GB1,GB2" +
                        (reportUtil.ReportFormat == "D" ? ",EMP_NO,EMP_NAME" : "") +
                        "    )A " + sReportFilter +
                        "    GROUP BY " + ((reportUtil.ReportFormat == "D") ? "EMP_NO,EMP_NAME," : "") + "GB1,GB2";

            //Parameter
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax+ "Period", period.Value },
                    { dbconn.ParamSyntax+ "Cycle", cycle.sCycle },
                    { dbconn.ParamSyntax+ "GroupBy1", reportUtil.GroupBy1 },
                    { dbconn.ParamSyntax+ "GroupBy2", reportUtil.GroupBy2 }
                };

            // Process
            try
            {
                // The whole batch, including declare, insert and both selects, runs as one
                // command, and the returned table comes from its final SELECT.
                dbconn.FillTable(sQuery, false, ref i_DataReturn, param);
            }
            finally
            {
                // The shared param field is cleared even when FillTable throws, so it never keeps
                // this call's values.
                param = null;
            }

            // Any rows from FillTable are returned; the table starts empty.
            return i_DataReturn;
        }

        public DataTable LoadTMSPayrollGB1ALW(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            // As in the summary, "COMPANY" becomes "COM" and is written back to reportUtil before
            // the lookup and parameters.
            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY") ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY") ? "COM" : reportUtil.GroupBy2;

            string strGroupBy1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string strGroupBy2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            DataTable i_DataReturn = new DataTable();
            DataTable i_DataReportHeader = new DataTable();

            #region "Get Paycode from Report"

            ReportDetailDAL i_DalReportDetail = new ReportDetailDAL();
            i_DataReportHeader = i_DalReportDetail.LoadTMSReportHeader(reportUtil, dbconn);

            // Here the paycode list is the raw ColumnNames, with no leading BASIC and no
            // contribution or wage renaming.
            reportUtil.Paycode = string.Join("','",
                                    i_DataReportHeader.AsEnumerable()
                                     .Select(x => x.Field<string>("ColumnName").ToString()).ToArray());

            #endregion

            // This @RESULTS has no NEW_SALARY or AMT_ER, because only employee amounts of
            // allowances are totalled. The filters are the same as in the summary insert.
            string sQuery = "DECLARE @RESULTS AS TABLE(\r\n" +
                           "EMP_NO NVARCHAR(15),EMP_NAME NVARCHAR(50),PAYCODE VARCHAR(20),COMPANYCODE VARCHAR(50),AMT_EE FLOAT,\r\n" +
                           "TRANSTYPE VARCHAR(20),GB1 VARCHAR(100),GB2 VARCHAR(100))\r\n" +
                           "Insert Into @RESULTS \r\nselect EMPLOYEE.EMP_NO,EMP_NAME,PAYCODE,COMPANYCODE," +
                           Query.Decrypt("AMT_EE", dbconn.IsEncrypt) +
                           " AMT_EE,TRANSTYPE,\r\n" +
                           ((!string.IsNullOrEmpty(reportUtil.GroupBy1)) ? "RTRIM(ESVR." + strGroupBy1 +
                                            ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + strGroupBy1 + " and CATEGORY=@GroupBy1) +')' GB1,\r\n" : "'' GB1, \r\n") +
                           ((!string.IsNullOrEmpty(reportUtil.GroupBy2)) ? "RTRIM(ESVR." + strGroupBy2 +
                                            ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + strGroupBy2 + " and CATEGORY=@GroupBy2) +')' GB2\r\n" : "'' GB2 \r\n") +
                          "FROM EMPLOYEE,P_HTRX P,EMPSERV ESVR\r\n" +
                          "where EMPLOYEE.EMP_NO=P.EMPCODE\r\n" +
                          "AND EMPLOYEE.EMP_NO=ESVR.EMP_NO\r\n" +
                          "AND P.EMPCODE=ESVR.EMP_NO\r\n" +
                          "AND P.PERIOD=ESVR.PERIOD\r\n" +
                          "AND P.PERIOD=@Period \r\n" +
                          "AND ESVR.COMPANY IN ('" + reportUtil.Company + "') \r\n" +
                          "AND ESVR.DEPARTMENT IN ('" + reportUtil.DepFrom + "') \r\n" +
                          "AND EMPLOYEE.EMP_NO IN ('" + reportUtil.EmpFrom + "') \r\n" +
                          "AND PAYCODE IN ('" + reportUtil.Paycode + "') \r\n" +
                          "AND CYCLE IN ('" + cycle.sCycle + "') \r\nAND P.TRIAL_RUN <> 'T' \r\n" +
                          query.XQuery + "\r\n" + query.UQuery;


            // WageQuery behaves as in the summary: "Y" adds EMP_NO='', "Q" excludes WQuery
            // matches, and other values add nothing.
            if (query.WageQuery == "Y")
                sQuery += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            // The ORDER BY closes the insert statement so the SELECT below can follow in the same
            // batch.
            sQuery += "ORDER BY EMPLOYEE." + reportUtil.OrderBy + "\r\n";

            // Only TRANSTYPE 'ALLOW' rows count. Each is labelled with the ALLOWNCE description
            // for @YEAR and the ReportDetail Header as Title, then summed per paycode, GB1 and
            // Header. Groups that total exactly zero are dropped by the HAVING clause.
            sQuery += "SELECT (select distinct [DESC] from ALLOWNCE where ALLOW_CODE=R.PAYCODE and [YEAR]=@YEAR) PAYCODE ,SUM(AMT_EE) Total,Header 'Title',GB1\r\n" +
                      "from @RESULTS R,ReportDetail RD \r\n" +
                      "where R.PAYCODE=RD.ColumnName and R.TRANSTYPE='ALLOW'\r\n" +
                      "and RD.ReportId in (select reportid from ReportMain where ReportType=@ReportType)\r\n" +
                      "group by PAYCODE,GB1,Header \r\n" +
                      "having SUM(AMT_EE)<>0";
                       
            //Parameter
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax+ "Period", period.Value },
                    { dbconn.ParamSyntax+ "Cycle", cycle.sCycle },
                    { dbconn.ParamSyntax+ "GroupBy1", reportUtil.GroupBy1 },
                    { dbconn.ParamSyntax+ "GroupBy2", reportUtil.GroupBy2 },
                    { dbconn.ParamSyntax+ "YEAR", period.Year },
                    { dbconn.ParamSyntax+ "ReportType", reportUtil.ReportType }
                };

            // Process
            try
            {
                // The batch runs as one command; @YEAR comes from period.Year and @ReportType from
                // reportUtil.ReportType.
                dbconn.FillTable(sQuery, false, ref i_DataReturn, param);
            }
            finally
            {
                // The shared param field is nulled whether or not the query succeeds.
                param = null;
            }

            // The result holds the PAYCODE description, Total, Title and GB1 columns from the
            // final SELECT.
            return i_DataReturn;
        }

        public DataTable LoadTMSPayrollGtoalALW(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            // This applies the same "COMPANY" to "COM" mapping, written back to reportUtil.
            reportUtil.GroupBy1 = (reportUtil.GroupBy1 == "COMPANY") ? "COM" : reportUtil.GroupBy1;
            reportUtil.GroupBy2 = (reportUtil.GroupBy2 == "COMPANY") ? "COM" : reportUtil.GroupBy2;

            string strGroupBy1 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy1));
            string strGroupBy2 = EmpServDAL.GetFieldNamebyCode(MiscDAL.RemoveAllKeyValue(reportUtil.GroupBy2));

            DataTable i_DataReturn = new DataTable();
            DataTable i_DataReportHeader = new DataTable();

            #region "Get Paycode from Report"

            ReportDetailDAL i_DalReportDetail = new ReportDetailDAL();
            i_DataReportHeader = i_DalReportDetail.LoadTMSReportHeader(reportUtil, dbconn);
           
            // The paycode filter is the plain ColumnName list, so only codes on the report reach
            // @RESULTS.
            reportUtil.Paycode = string.Join("','",
                                    i_DataReportHeader.AsEnumerable()
                                     .Select(x => x.Field<string>("ColumnName").ToString()).ToArray());

            #endregion

            // The insert is built the same way as in the GB1 version, including GB1 and GB2, even
            // though the final SELECT ignores them.
            string sQuery = "DECLARE @RESULTS AS TABLE(\r\n" +
                           "EMP_NO NVARCHAR(15),EMP_NAME NVARCHAR(50),PAYCODE VARCHAR(20),COMPANYCODE VARCHAR(50),AMT_EE FLOAT,\r\n" +
                           "TRANSTYPE VARCHAR(20),GB1 VARCHAR(100),GB2 VARCHAR(100))\r\n" +
                           "Insert Into @RESULTS \r\nselect EMPLOYEE.EMP_NO,EMP_NAME,PAYCODE,COMPANYCODE," +
                           Query.Decrypt("AMT_EE", dbconn.IsEncrypt) +
                           " AMT_EE,TRANSTYPE,\r\n" +
                           ((!string.IsNullOrEmpty(reportUtil.GroupBy1)) ? "RTRIM(ESVR." + strGroupBy1 +
                                            ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + strGroupBy1 + " and CATEGORY=@GroupBy1) +')' GB1,\r\n" : "'' GB1, \r\n") +
                           ((!string.IsNullOrEmpty(reportUtil.GroupBy2)) ? "RTRIM(ESVR." + strGroupBy2 +
                                            ") + ' ('+ (select RTRIM(C.[DESC]) from code C where CODE=ESVR." + strGroupBy2 + " and CATEGORY=@GroupBy2) +')' GB2\r\n" : "'' GB2 \r\n") +
                          "FROM EMPLOYEE,P_HTRX P,EMPSERV ESVR\r\n" +
                          "where EMPLOYEE.EMP_NO=P.EMPCODE\r\n" +
                          "AND EMPLOYEE.EMP_NO=ESVR.EMP_NO\r\n" +
                          "AND P.EMPCODE=ESVR.EMP_NO\r\n" +
                          "AND P.PERIOD=ESVR.PERIOD\r\n" +
                          "AND P.PERIOD=@Period \r\n" +
                          "AND ESVR.COMPANY IN ('" + reportUtil.Company + "') \r\n" +
                          "AND ESVR.DEPARTMENT IN ('" + reportUtil.DepFrom + "') \r\n" +
                          "AND EMPLOYEE.EMP_NO IN ('" + reportUtil.EmpFrom + "') \r\n" +
                          "AND PAYCODE IN ('" + reportUtil.Paycode + "') \r\n" +
                          "AND CYCLE IN ('" + cycle.sCycle + "') \r\nAND P.TRIAL_RUN <> 'T' \r\n" +
                          query.XQuery + "\r\n" + query.UQuery;


            // The WageQuery handling is the same as in the other two methods.
            if (query.WageQuery == "Y")
                sQuery += " and EMPLOYEE.EMP_NO='' \r\n";
            else if (query.WageQuery == "Q")
                sQuery += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") \r\n";

            sQuery += "ORDER BY EMPLOYEE." + reportUtil.OrderBy + "\r\n";

            // Grouping by paycode and Header alone folds every GB1/GB2 group into one grand total
            // per allowance; zero totals are dropped.
            sQuery += "SELECT (select distinct [DESC] from ALLOWNCE where ALLOW_CODE=R.PAYCODE and [YEAR]=@YEAR) PAYCODE,SUM(AMT_EE) Total,Header 'Title'\r\n" +
                      "from @RESULTS R,ReportDetail RD \r\n" +
                      "where R.PAYCODE=RD.ColumnName and R.TRANSTYPE='ALLOW' \r\n" +
                      "and RD.ReportId in (select reportid from ReportMain where ReportType=@ReportType)\r\n" +
                      "group by PAYCODE,Header \r\n" +
                      "having SUM(AMT_EE)<>0";                      

            //Parameter
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax+ "Period", period.Value },
                    { dbconn.ParamSyntax+ "Cycle", cycle.sCycle },
                    { dbconn.ParamSyntax+ "GroupBy1", reportUtil.GroupBy1 },
                    { dbconn.ParamSyntax+ "GroupBy2", reportUtil.GroupBy2 },
                    { dbconn.ParamSyntax+ "YEAR", period.Year },
                    { dbconn.ParamSyntax+ "ReportType", reportUtil.ReportType }
                };

            // Process
            try
            {
                // The batch runs in one FillTable call with the six parameters above.
                dbconn.FillTable(sQuery, false, ref i_DataReturn, param);
            }
            finally
            {
                // This keeps the shared param field empty after the call, as the other methods do.
                param = null;
            }

            // The table holds the PAYCODE description, Total and Title per allowance and header.
            return i_DataReturn;
        }
        #endregion
    }
}
