/*
 * Builds a month-by-month presence table for one reporting year, one row per employee. A single
 * query returns the employees that match the year, the employee-number range, the department and
 * category lists, and the extra XQuery and UQuery filters, together with looked-up descriptions
 * and a company label. A loop then turns each hire date and termination date into twelve decimal
 * cells, H1 to H12, each 1 for a month that counts and 0 for one that does not, with day 15 as the
 * cutoff in the hire or termination month. SplitInList breaks the department and category strings
 * into values, and each value is bound to its own numbered parameter. The parameters live in the
 * instance field param while the query runs and are cleared in finally. An error recorded on the
 * connection is raised only after every row has been built.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

using System.Linq;
namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// 職員類文件
    /// </summary>
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Output rows come out in the same order as the query rows, one for each. reportUtil
        /// supplies YEAR, EmpFrom, EmpTo and the delimited DEPFROMTO and CATFROMTO lists. query
        /// supplies XQuery and UQuery, which are pasted unchanged into the WHERE clause. dbconn
        /// runs the statement and sets the parameter prefix. Each H cell holds 1 or 0, so H1 to H12
        /// add up to the number of months counted in YEAR.
        /// </summary>
        public DataTable LoadFTEAndHeadCount(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            // Output rows are made from this table's schema, so every column must exist before the
            // loop calls NewRow. eTable starts empty and takes whatever columns the query returns,
            // and the loop reads them by name.
            DataTable table = new DataTable();
            DataTable eTable = new DataTable();
            // The six text columns are filled row by row from the query. DEPARTMENT and OCCUPATION
            // get the query columns that already hold descriptions, COMPANY gets the built company
            // label, and DIVISION stays a raw code.
            table.Columns.Add("COMPANY");
            table.Columns.Add("DEPARTMENT");
            table.Columns.Add("OCCUPATION");
            table.Columns.Add("EMP_NO");
            table.Columns.Add("EMP_NAME");
            table.Columns.Add("DIVISION");
            // H1 to H12 stand for months one to twelve of YEAR. They are typed decimal so the 1m
            // and 0m values stay numeric and can be summed. A cell that no branch writes keeps
            // DBNull.
            table.Columns.Add("H1",typeof(decimal));
            table.Columns.Add("H2", typeof(decimal));
            table.Columns.Add("H3", typeof(decimal));
            table.Columns.Add("H4", typeof(decimal));
            table.Columns.Add("H5", typeof(decimal));
            table.Columns.Add("H6", typeof(decimal));
            table.Columns.Add("H7", typeof(decimal));
            table.Columns.Add("H8", typeof(decimal));
            table.Columns.Add("H9", typeof(decimal));
            table.Columns.Add("H10", typeof(decimal));
            table.Columns.Add("H11", typeof(decimal));
            table.Columns.Add("H12", typeof(decimal));


            // The termination date parts are filled only on the path where the termination year is
            // not after YEAR. The hire date parts are declared inside the try block instead.
            int termyear; int termmonth; int termday;

            // Each delimited value becomes its own bound parameter, so the IN lists hold
            // placeholders and never the raw text; for example a DEPFROMTO of A','B gives the two
            // values A and B.
            string[] depCodes = SplitInList(reportUtil.DEPFROMTO);
            string[] catCodes = SplitInList(reportUtil.CATFROMTO);
            // The indexed Select overload numbers the placeholders from zero, so two department
            // values give "@DEP0,@DEP1". The loops further down add dictionary entries with the
            // same numbers, and the two must stay in step.
            string depParams = string.Join(",", depCodes.Select((v, i) => "@DEP" + i));
            // Categories use the CAT prefix so their names never clash with the department names,
            // even when both lists have the same length.
            string catParams = string.Join(",", catCodes.Select((v, i) => "@CAT" + i));

            // The WHERE clause guarantees that the hire year is at or before @YEAR and that any
            // termination falls inside @YEAR or later. The date branches below depend on this: an employee
            // with a termination date in @YEAR who was not hired in @YEAR was hired in an earlier year.
            // DEPARTMENT_CODE and OCCUPATION_CODE are returned as code descriptions, or as an
            // empty string when no CODE row matches. The LAST_PAYMENT_DATE test keeps rows with no
            // last payment, with the 1900-01-01 placeholder, or with a last payment in @YEAR or
            // later.
            string sql = @"SELECT EMP_NO,RTRIM(EMP_NAME)EMP_NAME,HIRED_DATE,TERMINATION_DATE,
 ISNULL((SELECT TOP 1 RTRIM([DESC])FROM CODE WHERE CATEGORY='DEP' AND CODE=DEPARTMENT_CODE ),'') DEPARTMENT_CODE,
 ISNULL((SELECT TOP 1 RTRIM([DESC])FROM CODE WHERE CATEGORY='OCU' AND CODE=OCCUPATION_CODE ),'') OCCUPATION_CODE,
 DIVISION_CODE,
 +'Company: '+(select DISTINCT RTRIM(CompanyName) from Companies c WHERE c.CompanyCode=EMPLOYEE.COMPANY_CODE)+' ( '+RTRIM(EMPLOYEE.COMPANY_CODE)+' )' AS COMPANY_CODE FROM EMPLOYEE 
 WHERE YEAR(HIRED_DATE)<=@YEAR AND (TERMINATION_DATE IS NULL OR YEAR(TERMINATION_DATE)>=@YEAR) 
 AND EMP_NO BETWEEN @EmpFrom AND @EmpTo
 AND DEPARTMENT_CODE IN( " + depParams + @")
 AND CATEGORY_CODE IN( " + catParams + @")
" + query.XQuery + query.UQuery + @"
 AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR @YEAR <=YEAR(LAST_PAYMENT_DATE))
 ORDER BY COMPANY_CODE,EMP_NO";
            // The prefix swap runs on the finished text, after XQuery and UQuery are appended, so
            // any @ inside those fragments is rewritten as well. The dictionary keys are built
            // from the same dbconn.ParamSyntax, which is what makes placeholders and values match.
            // With a prefix of @ the text is left unchanged.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            //参数
            this.param = new Dictionary<string, object>
                {   
                    { dbconn.ParamSyntax+"YEAR",reportUtil.YEAR },
                    { dbconn.ParamSyntax+"EmpFrom",reportUtil.EmpFrom },
                    { dbconn.ParamSyntax+"EmpTo",reportUtil.EmpTo }
                };
            // Each key uses the same prefix and index as its placeholder, so DEP0 binds
            // depCodes[0], DEP1 binds depCodes[1], and so on. The indexes are unique, so
            // Dictionary.Add never meets a duplicate key here.
            for (int i = 0; i < depCodes.Length; i++)
            {
                this.param.Add(dbconn.ParamSyntax + "DEP" + i, depCodes[i]);
            }
            // The category list is paired the same way. A null CATFROMTO still adds one entry,
            // because SplitInList returns one element for it, and so the SQL IN list is never
            // empty.
            for (int i = 0; i < catCodes.Length; i++)
            {
                this.param.Add(dbconn.ParamSyntax + "CAT" + i, catCodes[i]);
            }

            // The try block wraps both the query and the whole row-building loop. The finally
            // below therefore clears param wherever a failure happens, including a date conversion
            // error on a single row.
            try
            {
                // FillTable gets the final SQL and the parameter dictionary and fills eTable
                // through the ref argument. Every later step reads only eTable, so no output row
                // is built before the query has finished.
                dbconn.FillTable(sql, false, ref eTable, param);

                // small is the value for a month that counts and big for one that does not. Every
                // written H cell gets one of the two, so a fully written row sums to between 0 and
                // 12.
                decimal small = 1m; decimal big = 0m;

                // The hire date parts are reassigned from each row's dates at the top of both
                // branches, so values from the previous employee never carry over. tRow gets a
                // fresh row on every pass.
                int Myear = 0, Mmonth = 0, Mday = 0; DataRow tRow = null;

                // Rows are handled in the query's ORDER BY sequence, and each input row gives
                // exactly one output row, so the output keeps the company-then-employee order.
                foreach (DataRow row in eTable.Rows)
                {
                    // NewRow returns a detached row with the table's schema. It joins the table
                    // only at Rows.Add at the end of this pass, after the month cells are set.
                    tRow = table.NewRow();
                    // ToString turns DBNull into an empty string, so a missing label, description
                    // or division code arrives as empty text instead of raising an error. Trim
                    // strips only outer whitespace.
                    tRow["COMPANY"] = row["COMPANY_CODE"].ToString().Trim();
                    tRow["DEPARTMENT"] = row["DEPARTMENT_CODE"].ToString().Trim();
                    tRow["OCCUPATION"] = row["OCCUPATION_CODE"].ToString().Trim();
                    // The SQL does not trim EMP_NO, so this Trim is what removes surrounding
                    // whitespace in the output. The BETWEEN filter in the query still compared the
                    // untrimmed value.
                    tRow["EMP_NO"] = row["EMP_NO"].ToString().Trim();
                    tRow["EMP_NAME"] = row["EMP_NAME"].ToString().Trim();
                    // DIVISION gets the raw DIVISION_CODE, unlike DEPARTMENT and OCCUPATION, which
                    // hold descriptions.
                    tRow["DIVISION"] = row["DIVISION_CODE"].ToString().Trim();

                    // A DBNull termination date turns into an empty string here, so this branch
                    // covers employees who are still employed, as are those leaving after @YEAR.
                    if (string.IsNullOrEmpty(row["TERMINATION_DATE"].ToString()) || Convert.ToDateTime(row["TERMINATION_DATE"]).Year > Convert.ToInt32(reportUtil.YEAR))
                    {
                        // The SQL test YEAR(HIRED_DATE)<=@YEAR is never true for a null hire date,
                        // so every row that reaches this point has one and Convert.ToDateTime
                        // receives a date. Passing each part through ToString and int.Parse gives
                        // back the same integer.
                        Myear = int.Parse(Convert.ToDateTime(row["HIRED_DATE"]).Year.ToString());
                        Mmonth = int.Parse(Convert.ToDateTime(row["HIRED_DATE"]).Month.ToString());
                        Mday = int.Parse(Convert.ToDateTime(row["HIRED_DATE"]).Day.ToString());

                        // The employee was hired in an earlier year and does not leave before the
                        // end of YEAR, so all twelve months count and the row sums to 12. The
                        // WHERE clause excludes later hire years, so the else arm means the hire
                        // year equals YEAR.
                        if (Myear < Convert.ToInt32(reportUtil.YEAR))
                        {
                            tRow["H1"] = small;
                            tRow["H2"] = small;
                            tRow["H3"] = small;
                            tRow["H4"] = small;
                            tRow["H5"] = small;
                            tRow["H6"] = small;
                            tRow["H7"] = small;
                            tRow["H8"] = small;
                            tRow["H9"] = small;
                            tRow["H10"] = small;
                            tRow["H11"] = small;
                            tRow["H12"] = small;
                        }
                        else
                        {
                            // For a hire during YEAR, every month starts as counted. Each month
                            // arm below then zeroes the months before the hire month and decides
                            // the hire month by its day. No month after the hire month is changed,
                            // so those months all stay 1.
                            tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small; tRow["H4"] = small;
                            tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                            tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = small; tRow["H12"] = small;

                            // Day 15 is the cutoff for the hire month: a hire on day 1 to 15
                            // counts the month, and day 16 onward does not. A hire on day 15 of
                            // month 1 keeps H1 at 1 for a total of 12, while day 16 gives 11.
                            if (Mmonth == 1)
                            {
                                tRow["H1"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 2)
                            {
                                // With a hire in month 2, H1 is always 0. A hire on day 10 sums to
                                // 11 (H2 to H12), and a hire on day 28 sums to 10.
                                tRow["H1"] = big;
                                tRow["H2"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 3)
                            {
                                // A hire in month 3 zeroes H1 and H2. A hire on day 20 also zeroes
                                // H3, which leaves H4 to H12 for a total of 9.
                                tRow["H1"] = big; tRow["H2"] = big;
                                tRow["H3"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 4)
                            {
                                // A hire in month 4 zeroes the three months before it. The row
                                // sums to 9 when the hire day is at most 15 and to 8 otherwise.
                                tRow["H1"] = big; tRow["H2"] = big;tRow["H3"] = big;
                                tRow["H4"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 5)
                            {
                                tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                tRow["H5"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 6)
                            {
                                // A hire on day 5 of month 6 counts H6 to H12, seven months; a
                                // hire on day 25 counts six.
                                tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                tRow["H6"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 7)
                            {
                                tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big; tRow["H6"] = big;
                                tRow["H7"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 8)
                            {
                                tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                // For month 8, the hire-month test sits on the same line as the
                                // zeroing of H5 to H7. A hire on day 15 still counts H8, so the
                                // row sums to 5.
                                tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 9)
                            {
                                tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big;
                                tRow["H9"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 10)
                            {
                                tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big;
                                // A hire in month 10 leaves at most H10 to H12 at 1, so the row
                                // sums to 3 or 2.
                                tRow["H10"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 11)
                            {
                                tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                tRow["H11"] = (Mday <= 15) ? small : big;
                            }
                            else if (Mmonth == 12)
                            {
                                tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                tRow["H11"] = big;
                                // A hire in month 12 leaves only H12 open. A hire on day 16 or
                                // later gives a row of twelve zeros, and that row is still added
                                // to the output.
                                tRow["H12"] = (Mday <= 15) ? small : big;
                            }
                        }
                    }
                    else
                    {
                        // On this path the termination year is not after YEAR. The query keeps
                        // only terminations in YEAR or later, so the termination year equals YEAR.
                        // The hire date is read again because the first branch's reads are not
                        // reached on this path.
                        Myear = int.Parse(Convert.ToDateTime(row["HIRED_DATE"]).Year.ToString());
                        Mmonth = int.Parse(Convert.ToDateTime(row["HIRED_DATE"]).Month.ToString());
                        Mday = int.Parse(Convert.ToDateTime(row["HIRED_DATE"]).Day.ToString());

                        // The termination day is judged the opposite way to the hire day: a
                        // termination on day 1 to 15 does not count its month, and day 16 onward
                        // does. A termination on day 15 of month 6 gives H6 = 0, while day 16
                        // gives H6 = 1.
                        termyear = int.Parse(Convert.ToDateTime(row["TERMINATION_DATE"]).Year.ToString());
                        termmonth = int.Parse(Convert.ToDateTime(row["TERMINATION_DATE"]).Month.ToString());
                        termday = int.Parse(Convert.ToDateTime(row["TERMINATION_DATE"]).Day.ToString());
                        // For a hire and termination both within YEAR, the outer test picks the
                        // hire month and the inner test picks the termination month. Each inner
                        // arm sets the months before the hire month to 0 and the hire month by the
                        // hire-day cutoff. Months strictly between are set to 1, the termination
                        // month follows the termination-day cutoff, and months after it are 0.
                        if (Myear == Convert.ToInt32(reportUtil.YEAR) && termyear == Convert.ToInt32(reportUtil.YEAR))
                        {
                            // Each hire-month arm tests only termination months from the hire
                            // month up to 12. A termination month earlier than the hire month
                            // matches no arm, and that row keeps DBNull in all twelve H cells.
                            if (Mmonth == 1)
                            {
                                //入职时间和离职时间都是1月
                                if (termmonth == 1)
                                {
                                    // When hire and termination fall in the same month, H1 is
                                    // written twice and the second write wins, so only the
                                    // termination day decides. Leaving on day 10 gives 0 and
                                    // leaving on day 20 gives 1, whatever the hire day.
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    tRow["H1"] = (termday <= 15) ? big : small;
                                    tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                    tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 2)
                                {
                                    // Hire in month 1 and termination in month 2 leave no month
                                    // between. A hire on day 5 and a termination on day 25 give H1
                                    // = 1 and H2 = 1, a total of 2.
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    tRow["H2"] = (termday <= 15) ? big : small;
                                    tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big; tRow["H6"] = big;
                                    tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 3)
                                {
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    // From this arm on, the months strictly between hire and
                                    // termination are set to 1. With a termination in month 3,
                                    // only H2 lies between.
                                    tRow["H2"] = small;
                                    tRow["H3"] = (termday <= 15) ? big : small;
                                    tRow["H4"] = big; tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 4)
                                {
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    // The chained assignment sets both months between to 1. A hire
                                    // on day 20 of month 1 and a termination on day 10 of month 4
                                    // give H1 = 0, H2 = H3 = 1 and H4 = 0, a total of 2.
                                    tRow["H2"] = tRow["H3"] = small;
                                    tRow["H4"] = (termday <= 15) ? big : small;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 5)
                                {
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    tRow["H2"] = tRow["H3"] = tRow["H4"] = small;
                                    tRow["H5"] = (termday <= 15) ? big : small;
                                    tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 6)
                                {
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    tRow["H2"] = tRow["H3"] = tRow["H4"] = tRow["H5"] = small;
                                    tRow["H6"] = (termday <= 15) ? big : small;
                                    tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 7)
                                {
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    tRow["H2"] = tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = small;
                                    tRow["H7"] = (termday <= 15) ? big : small;
                                    tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 8)
                                {
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    // A hire on day 1 of month 1 and a termination on day 31 of
                                    // month 8 count H1 through H8, a total of 8.
                                    tRow["H2"] = tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = small;
                                    tRow["H8"] = (termday <= 15) ? big : small;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 9)
                                {
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    tRow["H2"] = tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = small;
                                    tRow["H9"] = (termday <= 15) ? big : small;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 10)
                                {
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    tRow["H2"] = tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = tRow["H9"] = small;
                                    tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    tRow["H2"] = tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = tRow["H9"] = tRow["H10"] = small;
                                    tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    // A termination in month 12 leaves no later month to zero. A
                                    // hire on day 1 of month 1 and a termination on day 31 of
                                    // month 12 count all twelve months.
                                    tRow["H1"] = (Mday <= 15) ? small : big;
                                    tRow["H2"] = tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = tRow["H9"] = tRow["H10"] = tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 2)
                            {
                                //二月可定了
                                if (termmonth == 2)
                                {
                                    // With a hire in month 2, H1 is 0 on every termination arm
                                    // below.
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    // As in month 1, the termination cutoff overwrites H2. A hire
                                    // on day 20 and a termination on day 28 of month 2 still give
                                    // H2 = 1.
                                    tRow["H2"] = (termday <= 15) ? big : small;
                                    tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big; tRow["H6"] = big;
                                    tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 3)
                                {
                                    // In adjacent months, a hire on day 10 of month 2 and a
                                    // termination on day 5 of month 3 give H2 = 1 and H3 = 0, a
                                    // total of 1.
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    tRow["H3"] = (termday <= 15) ? big : small;
                                    tRow["H4"] = big; tRow["H5"] = big; tRow["H6"] = big;
                                    tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 4)
                                {
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    // H3 is the only month between a month-2 hire and a month-4
                                    // termination.
                                    tRow["H3"] = small;
                                    tRow["H4"] = (termday <= 15) ? big : small;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 5)
                                {
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    tRow["H3"] = tRow["H4"] = small;
                                    tRow["H5"] = (termday <= 15) ? big : small;
                                    tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 6)
                                {
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    tRow["H3"] = tRow["H4"] = tRow["H5"] = small;
                                    tRow["H6"] = (termday <= 15) ? big : small;
                                    tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 7)
                                {
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = small;
                                    tRow["H7"] = (termday <= 15) ? big : small;
                                    tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 8)
                                {
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = small;
                                    tRow["H8"] = (termday <= 15) ? big : small;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 9)
                                {
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    // Months 3 to 8 lie between a month-2 hire and a month-9
                                    // termination. A hire on day 16 and a termination on day 16
                                    // give 0 + 6 + 1 = 7.
                                    tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = small;
                                    tRow["H9"] = (termday <= 15) ? big : small;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 10)
                                {
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = tRow["H9"] = small;
                                    tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = tRow["H9"] = tRow["H10"] = small;
                                    tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big;
                                    tRow["H2"] = (Mday <= 15) ? small : big;
                                    // Between a month-2 hire and a month-12 termination, H3 to H11
                                    // count nine months, plus up to one each for H2 and H12.
                                    tRow["H3"] = tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = tRow["H9"] = tRow["H10"] = tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 3)
                            {
                                //三月可定了
                                if (termmonth == 3)
                                {
                                    // A hire in month 3 zeroes H1 and H2. In the same-month case,
                                    // the second write to H3 replaces the hire-day value.
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    tRow["H3"] = (termday <= 15) ? big : small;
                                    tRow["H4"] = big; tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 4)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    tRow["H4"] = (termday <= 15) ? big : small;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 5)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    // A hire on day 1 of month 3 and a termination on day 20 of
                                    // month 5 give H3 = 1, H4 = 1 and H5 = 1, a total of 3.
                                    tRow["H4"] = small; tRow["H5"] = (termday <= 15) ? big : small;
                                    tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 6)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    tRow["H4"] = tRow["H5"] = small;
                                    tRow["H6"] = (termday <= 15) ? big : small;
                                    tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 7)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    tRow["H4"] = tRow["H5"] = tRow["H6"] = small;
                                    tRow["H7"] = (termday <= 15) ? big : small;
                                    tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 8)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = small;
                                    tRow["H8"] = (termday <= 15) ? big : small;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 9)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = small;
                                    tRow["H9"] = (termday <= 15) ? big : small;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 10)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = tRow["H9"] = small;
                                    tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = tRow["H9"] = tRow["H10"] = small;
                                    tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = (Mday <= 15) ? small : big;
                                    // From a month-3 hire to a month-12 termination, H4 to H11
                                    // count eight months, plus up to one each for H3 and H12.
                                    tRow["H4"] = tRow["H5"] = tRow["H6"] = tRow["H7"] = tRow["H8"] = tRow["H9"] = tRow["H10"] = tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 4)
                            {
                                //四月
                                if (termmonth == 4)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = (Mday <= 15) ? small : big;
                                    // In the month-4 same-month case, the hire-day result is
                                    // written first and then replaced by the termination-day
                                    // result.
                                    tRow["H4"] = (termday <= 15) ? big : small;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big;
                                    tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 5)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = (Mday <= 15) ? small : big;
                                    // Months 4 and 5 are adjacent, so no month between is set and
                                    // the row sums to H4 plus H5.
                                    tRow["H5"] = (termday <= 15) ? big : small; tRow["H6"] = big; tRow["H7"] = big;
                                    tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 6)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = (Mday <= 15) ? small : big;
                                    tRow["H5"] = small; tRow["H6"] = (termday <= 15) ? big : small;
                                    tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 7)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = (Mday <= 15) ? small : big;
                                    tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = (termday <= 15) ? big : small;
                                    tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 8)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = (Mday <= 15) ? small : big;
                                    // Months 5 to 7 lie between a month-4 hire and a month-8
                                    // termination.
                                    tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = (termday <= 15) ? big : small;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 9)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = (Mday <= 15) ? small : big;
                                    tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                                    tRow["H9"] = (termday <= 15) ? big : small;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 10)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = (Mday <= 15) ? small : big;
                                    tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small; tRow["H9"] = small;
                                    tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = (Mday <= 15) ? small : big;
                                    tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                                    tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = (Mday <= 15) ? small : big;
                                    // From a month-4 hire to a month-12 termination, H5 to H11
                                    // count seven months.
                                    tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                                    tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 5)
                            {
                                //五月
                                if (termmonth == 5)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    // The month-5 same-month case puts both writes on one line,
                                    // and the right-hand assignment is the one that remains.
                                    tRow["H5"] = (Mday <= 15) ? small : big; tRow["H5"] = (termday <= 15) ? big : small;
                                    tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 6)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    // Months 5 and 6 are adjacent. A hire on day 20 of month 5 and
                                    // a termination on day 10 of month 6 give a row of zeros.
                                    tRow["H5"] = (Mday <= 15) ? small : big; tRow["H6"] = (termday <= 15) ? big : small;
                                    tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 7)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = (Mday <= 15) ? small : big; tRow["H6"] = small; tRow["H7"] = (termday <= 15) ? big : small;
                                    tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 8)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = (Mday <= 15) ? small : big; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = (termday <= 15) ? big : small;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 9)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = (Mday <= 15) ? small : big; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                                    tRow["H9"] = (termday <= 15) ? big : small;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 10)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = (Mday <= 15) ? small : big; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small; tRow["H9"] = small;
                                    tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = (Mday <= 15) ? small : big; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                                    tRow["H9"] = small; tRow["H10"] = small;
                                    tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    // From a month-5 hire to a month-12 termination, H6 to H11 are
                                    // 1.
                                    tRow["H5"] = (Mday <= 15) ? small : big; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small; tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 6)
                            {
                                //六月
                                if (termmonth == 6)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    // In the month-6 same-month case, both writes share a line and
                                    // the termination-day value is kept.
                                    tRow["H5"] = big; tRow["H6"] = (Mday <= 15) ? small : big; tRow["H6"] = (termday <= 15) ? big : small;
                                    tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 7)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = (Mday <= 15) ? small : big; tRow["H7"] = (termday <= 15) ? big : small;
                                    tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 8)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                    // A hire on day 16 of month 6 and a termination on day 10 of
                                    // month 8 leave only H7 counted, a total of 1.
                                    tRow["H6"] = (Mday <= 15) ? small : big; tRow["H7"] = small; tRow["H8"] = (termday <= 15) ? big : small;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 9)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                    tRow["H6"] = (Mday <= 15) ? small : big; tRow["H7"] = small; tRow["H8"] = small; tRow["H9"] = (termday <= 15) ? big : small;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 10)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                    tRow["H6"] = (Mday <= 15) ? small : big; tRow["H7"] = small; tRow["H8"] = small; tRow["H9"] = small;
                                    tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                    tRow["H6"] = (Mday <= 15) ? small : big; tRow["H7"] = small; tRow["H8"] = small; tRow["H9"] = small; tRow["H10"] = small;
                                    tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                    tRow["H6"] = (Mday <= 15) ? small : big; tRow["H7"] = small; tRow["H8"] = small; tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 7)
                            {
                                //七月
                                if (termmonth == 7)
                                {
                                    // A hire in month 7 zeroes H1 to H6 on every arm below.
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = (Mday <= 15) ? small : big;
                                    tRow["H7"] = (termday <= 15) ? big : small;
                                    tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 8)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = (Mday <= 15) ? small : big;
                                    tRow["H8"] = (termday <= 15) ? big : small;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 9)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = (Mday <= 15) ? small : big;
                                    // H8 is the only month between a month-7 hire and a month-9
                                    // termination.
                                    tRow["H8"] = small; tRow["H9"] = (termday <= 15) ? big : small;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 10)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = (Mday <= 15) ? small : big;
                                    tRow["H8"] = small; tRow["H9"] = small; tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = (Mday <= 15) ? small : big;
                                    tRow["H8"] = small; tRow["H9"] = small; tRow["H10"] = small;
                                    tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = (Mday <= 15) ? small : big;
                                    // From a month-7 hire to a month-12 termination, H8 to H11 are
                                    // 1.
                                    tRow["H8"] = small; tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 8)
                            {
                                //八月
                                if (termmonth == 8)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = (Mday <= 15) ? small : big;
                                    // In the month-8 same-month case, the termination-day result
                                    // replaces the hire-day result in H8.
                                    tRow["H8"] = (termday <= 15) ? big : small;
                                    tRow["H9"] = big; tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 9)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = (Mday <= 15) ? small : big;
                                    tRow["H9"] = (termday <= 15) ? big : small;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 10)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = (Mday <= 15) ? small : big;
                                    // H9 lies between a month-8 hire and a month-10 termination.
                                    tRow["H9"] = small; tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = (Mday <= 15) ? small : big;
                                    tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = (Mday <= 15) ? small : big;
                                    tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 9)
                            {
                                //九月
                                if (termmonth == 9)
                                {
                                    // A hire in month 9 leaves at most H9 to H12 open, so rows on
                                    // this arm sum to at most 4.
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = (Mday <= 15) ? small : big;
                                    tRow["H9"] = (termday <= 15) ? big : small;
                                    tRow["H10"] = big; tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 10)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = (Mday <= 15) ? small : big;
                                    tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big;
                                    tRow["H9"] = (Mday <= 15) ? small : big;
                                    // A hire on day 9 of month 9 and a termination on day 30 of
                                    // month 11 give H9 = 1, H10 = 1, H11 = 1 and H12 = 0, a total
                                    // of 3.
                                    tRow["H10"] = small;
                                    tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big; tRow["H5"] = big;
                                    tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = (Mday <= 15) ? small : big;
                                    tRow["H10"] = small; tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 10)
                            {
                                //十月
                                if (termmonth == 10)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big;
                                    tRow["H10"] = (Mday <= 15) ? small : big;
                                    // In the month-10 same-month case, the second write to H10
                                    // keeps only the termination-day result.
                                    tRow["H10"] = (termday <= 15) ? big : small;
                                    tRow["H11"] = big; tRow["H12"] = big;
                                }
                                else if (termmonth == 11)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big;
                                    tRow["H10"] = (Mday <= 15) ? small : big;
                                    tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big;
                                    tRow["H10"] = (Mday <= 15) ? small : big;
                                    // H11 is the only month between a month-10 hire and a month-12
                                    // termination.
                                    tRow["H11"] = small;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 11)
                            {
                                //十一月
                                if (termmonth == 11)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                    tRow["H11"] = (Mday <= 15) ? small : big;
                                    // In the month-11 same-month case, H11 ends up 1 only when the
                                    // termination day is after 15.
                                    tRow["H11"] = (termday <= 15) ? big : small;
                                    tRow["H12"] = big;
                                }
                                else if (termmonth == 12)
                                {
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                                    tRow["H11"] = (Mday <= 15) ? small : big;
                                    // Months 11 and 12 are adjacent, so the row sums to at most 2.
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                            else if (Mmonth == 12)
                            {
                                //十二月
                                if (termmonth == 12)
                                {
                                    // After a month-12 hire, only a month-12 termination is
                                    // tested. H1 to H11 are 0, and H12 takes the termination-day
                                    // result.
                                    tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                                    tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big;
                                    tRow["H10"] = big; tRow["H11"] = big;
                                    tRow["H12"] = (Mday <= 15) ? small : big;
                                    tRow["H12"] = (termday <= 15) ? big : small;
                                }
                            }
                        }
                        else
                        {
                            // For a hire before YEAR and a termination within it, every month
                            // starts at zero. Each termination-month arm below sets the months
                            // before the termination month to 1 and decides the termination month
                            // by its day. Months after the termination month stay 0.
                            tRow["H1"] = big; tRow["H2"] = big; tRow["H3"] = big; tRow["H4"] = big;
                            tRow["H5"] = big; tRow["H6"] = big; tRow["H7"] = big; tRow["H8"] = big; tRow["H9"] = big; tRow["H10"] = big;
                            tRow["H11"] = big; tRow["H12"] = big;
                            //离职日期是本年内的某月
                            if (termmonth == 1)
                                tRow["H1"] = (termday <= 15) ? big : small;
                            else if (termmonth == 2)
                            {
                                // With a termination in month 2, H1 counts in full, so leaving on
                                // day 10 gives 1 and leaving on day 20 gives 2.
                                tRow["H1"] = small;
                                tRow["H2"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 3)
                            {
                                tRow["H1"] = small; tRow["H2"] = small;
                                tRow["H3"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 4)
                            {
                                tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small;
                                // A termination on day 15 of month 4 gives H1 to H3 = 1 and H4 =
                                // 0, a total of 3.
                                tRow["H4"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 5)
                            {
                                tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small; tRow["H4"] = small;
                                tRow["H5"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 6)
                            {
                                tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small; tRow["H4"] = small;
                                // A termination on day 16 of month 6 gives 6: H1 to H5 plus H6.
                                tRow["H5"] = small; tRow["H6"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 7)
                            {
                                tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small; tRow["H4"] = small; tRow["H5"] = small;
                                tRow["H6"] = small; tRow["H7"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 8)
                            {
                                tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small; tRow["H4"] = small;
                                tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small;
                                // A termination in month 8 counts H1 to H7, seven months, plus H8
                                // when the day is after 15.
                                tRow["H8"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 9)
                            {
                                tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small; tRow["H4"] = small;
                                tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                                tRow["H9"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 10)
                            {
                                tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small; tRow["H4"] = small;
                                tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                                // A termination on day 31 of month 10 gives 10.
                                tRow["H9"] = small; tRow["H10"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 11)
                            {
                                tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small; tRow["H4"] = small;
                                tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                                tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = (termday <= 15) ? big : small;
                            }
                            else if (termmonth == 12)
                            {
                                tRow["H1"] = small; tRow["H2"] = small; tRow["H3"] = small; tRow["H4"] = small;
                                tRow["H5"] = small; tRow["H6"] = small; tRow["H7"] = small; tRow["H8"] = small;
                                tRow["H9"] = small; tRow["H10"] = small; tRow["H11"] = small;
                                // A termination in month 12 counts H1 to H11. A termination on day
                                // 31 makes the row 12, the same as an employee who stayed all
                                // year.
                                tRow["H12"] = (termday <= 15) ? big : small;
                            }
                        }
                    }

                    // Every query row is added, including rows that sum to 0 or keep DBNull cells,
                    // so the output has as many rows as eTable.
                    table.Rows.Add(tRow);
                }

                // The connection's error text is checked only after the loop. Any error recorded
                // during FillTable comes out here as an Exception carrying that text, and the
                // built table is never returned because the throw skips the return.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception err)
            {
                // The caught exception goes back to the caller, and the finally block runs either
                // way.
                throw err;
            }
            finally
            {
                // param is an instance field, not a local. Clearing it here means it holds none of
                // this call's values once the method returns or throws.
                this.param = null;
            }
            // This line is reached only when nothing was thrown. The table holds one row per
            // employee, with the text columns and twelve month values.
            return table;
        }

        /// <summary>
        /// Splits a delimited list on the three-character separator quote, comma, quote and returns
        /// the pieces unchanged. It is static because it uses no instance state.
        /// </summary>
        private static string[] SplitInList(string values)
        {
            // A null input is treated as empty, and splitting an empty string gives one empty
            // element, so callers always get at least one value and one placeholder.
            // StringSplitOptions.None keeps empty pieces, so a doubled or trailing separator also
            // gives empty entries. For example, X','Y','Z gives three elements.
            return (values ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
        }
 
    }
}
