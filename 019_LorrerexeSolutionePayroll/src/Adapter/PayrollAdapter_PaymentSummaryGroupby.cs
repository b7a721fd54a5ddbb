/*
 * Builds payroll report tables and adds each one to the shared DbConnect data set.
 * OpenBankTrxTablebyGB1JEFF runs a hand-built SQL query over bank transactions for one period:
 * Query1 starts it, filters come from the session token and the profile's ranges, and values are
 * escaped through SqlText and SqlList. It then folds the rows into CASH, CHEQ, BANK and OTHER
 * totals and counts for each GB1 group, labels each group with a looked-up description and sorts
 * by NAME. The three OpenEmpCount methods instead map GB1 and GB2 to category codes and pass a
 * parameter dictionary to an employee-count stored procedure. GetBeginDate and GetEndDate turn a
 * six-character period into first-day and last-day date strings, and the remaining helpers clean,
 * escape or title-case text.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Collections.Generic;
using System.Threading;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Fills a table named sTableName whose rows are found by NAME and GB1 together, giving one
        /// running total and count for each payment bucket (CASH, CHEQ, BANK, OTHER) in each group.
        /// The EMP_NO on a row is the employee whose source row first created it. When
        /// itemPayroll.GB1 is COSTCENTER it is changed in place, so the caller sees COST_CENTRE
        /// afterwards.
        /// </summary>
        public bool OpenBankTrxTablebyGB1JEFF(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            // Normalised before the column check, so that the query text and the description
            // lookup at the end both see COST_CENTRE.
            if (itemPayroll.GB1.Trim() == "COSTCENTER")
                itemPayroll.GB1 = "COST_CENTRE";

            // GB1 is spliced into the SELECT and GROUP BY as a column name rather than passed as a
            // value, so anything other than letters, digits and underscores is refused here. An
            // empty GB1 passes this check, because All is true for an empty sequence.
            if (!itemPayroll.GB1.Trim().All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw new ArgumentException("Invalid group by column.");

            // Query1 supplies the SELECT, FROM and the period and cycle conditions. The UQuery and
            // XQuery fragments from ReportEngine are appended as returned, and every later
            // condition is added after them.
            string qry = Query1(itemPayroll);
            qry += ReportEngine.UQuery();
            qry += ReportEngine.XQuery();

            // The session must hold an EPayrollToken, or the cast and property reads fail. The
            // values go into the class fields sHideWage and WQuery, not into locals.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            /*******************************   HIDEWAGE   *************************************/
            if (sHideWage == "Y")
            {
                // With hide-wage Y, the query matches only employees whose EMP_NO is empty.
                qry += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                // With Q, employees picked out by the WQuery fragment are excluded. WQuery is
                // appended verbatim after EMP_NO<>'' inside the subquery.
                qry += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            // The company filter is skipped when the token's company is empty or ALL. Otherwise
            // the value is quoted through SqlText.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "")
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    qry += "and EMPSERV.COMPANY='" + SqlText(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            // The employee range bounds are inclusive string comparisons. Either bound can be left
            // empty to leave that side open.
            if (itemPayroll.EmpNoFrom != "")
                qry += "and EMPSERV.EMP_NO >='" + SqlText(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "")
                qry += "and EMPSERV.EMP_NO <='" + SqlText(itemPayroll.EmpNoTo) + "'";
            // DepFromTo and CstFromTo are comma lists. SqlList re-quotes each entry, so 'D1','D2'
            // and D1, D2 give the same IN list.
            if (itemPayroll.DepFromTo != "")
                qry += "and EMPLOYEE.DEPARTMENT_CODE IN (" + SqlList(itemPayroll.DepFromTo) + ") ";
            if (itemPayroll.CstFromTo != "")
                qry += "and EMPLOYEE.COST_CENTRE_CODE IN (" + SqlList(itemPayroll.CstFromTo) + ") ";
            // ORDER BY EMP_NO, TRAN_AMT DESC keeps each employee's rows next to each other, with
            // larger amounts first. The iCnt check below compares a row only with the row before
            // it and depends on that adjacency.
            qry += " GROUP BY BANKTRX.EMP_NO, BANKTRX.PERIOD, EMPSERV." + itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") + ", BANKTRX.BANK_ID ORDER BY EMP_NO,TRAN_AMT DESC";

            // The result shape is one row per bucket NAME per GB1 group, with AMOUNT summed and
            // COUNT raised as source rows are folded in.
            DataTable dt = new DataTable(sTableName);
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("NAME", typeof(string));
            dt.Columns.Add("AMOUNT", typeof(decimal));
            dt.Columns.Add("COUNT", typeof(int));
            dt.Columns.Add("GB1", typeof(string));
            dt.Rows.Clear();

            // Loads the summed rows into the data set table CASHTABLE, which the loop below reads
            // by that name.
            bool load = DbConn.OpenTable(qry, bWithTrans, "CASHTABLE");
            if (!load)
                throw new Exception(DbConn.ErrMsg);

            // cnt is not changed anywhere in this method, so each cnt == 0 test below holds.
            // Padding therefore runs whenever a bucket is first created.
            int cnt = 0;
            if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
            {
                for (int x = 0; x < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; x++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[x];
                    string empno = dr["EMP_NO"].ToString().Trim();
                    string bankType = dr["BANK_ID"].ToString().Trim().ToUpper();
                    // TRAN_AMT is the SUM from the query, taken after Query1 has excluded zero
                    // source amounts. It is parsed from its string form with the current culture.
                    decimal Tran_Amt = Convert.ToDecimal(dr["TRAN_AMT"].ToString().Trim());
                    string GB1 = dr["GB1"].ToString().Trim();

                    decimal iAmount = 0;
                    int iCnt = 0;

                    // iCnt becomes 1 when ConvertBankID accepts the bank ID and the previous
                    // CASHTABLE row belongs to the same employee, so it marks an employee's second
                    // and later rows. Example: rows E1/B1 300 then E1/B2 100 give iCnt 0 and then
                    // 1, and the BANK count below rises only once for E1.
                    if (ConvertBankID(bankType))
                    {
                        DataRow[] dtCnt = DbConn.dbDataSet.Tables["CASHTABLE"].Select("EMP_NO='" + empno + "' and GB1='" + GB1 + "'");
                        if (dtCnt.Length > 0)
                        {
                            if (x > 0)
                                if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows[x - 1]["EMP_NO"].ToString().Trim() == empno)
                                {
                                    iCnt++;
                                }
                        }
                    }
                    // CASH and CHEQ each keep their own bucket per group, and the value of
                    // bankType becomes the bucket NAME.
                    if (bankType == "CASH" || bankType == "CHEQ")
                    {
                        DataRow[] allocChk = null;
                        // drChk looks only at this employee's bucket, while allocChk below looks
                        // at the group's bucket for any employee. Example: group D1 holds CASH
                        // 500, created by E1, and E2 then pays CASH -700. E2 has no CASH row of
                        // its own, so iAmount stays 0 and the D1 CASH bucket is chosen. That
                        // bucket becomes -200 with count 2 and is then moved to OTHER.
                        DataRow[] drChk = dt.Select("EMP_NO ='" + empno + "' and NAME='" + bankType + "' and GB1='" + GB1 + "'");
                        if (drChk.Length > 0)
                            iAmount = Convert.ToDecimal(drChk[0]["AMOUNT"].ToString()) + Tran_Amt;
                        else
                            iAmount = 0;

                        // When this employee's own bucket plus the new amount falls below zero,
                        // the group's OTHER row is updated instead.
                        if (iAmount < 0)
                            allocChk = dt.Select("NAME='OTHER' and GB1='" + GB1 + "'");
                        else
                            allocChk = dt.Select("NAME='" + bankType + "' and GB1='" + GB1 + "'");

                        // This is the first time the bucket appears for the group. Only a positive
                        // amount opens with its amount and a count of 1. Any other row opens the
                        // bucket at zero.
                        if (allocChk.Length == 0)
                        {
                            if (Tran_Amt > 0)
                            {
                                DataRow drs = dt.NewRow();
                                drs["EMP_NO"] = empno;
                                drs["NAME"] = bankType;
                                drs["AMOUNT"] = Tran_Amt;
                                drs["COUNT"] = 1;
                                drs["GB1"] = GB1;
                                dt.Rows.Add(drs);
                            }
                            else
                            {
                                DataRow drs = dt.NewRow();
                                drs["EMP_NO"] = empno;
                                drs["NAME"] = bankType;
                                drs["AMOUNT"] = 0;
                                drs["COUNT"] = 0;
                                drs["GB1"] = GB1;
                                dt.Rows.Add(drs);
                            }

                            // Padding rows are added so the group carries all four buckets. OTHER
                            // takes the amount and a count of 1 unless the amount was positive.
                            if (cnt == 0)
                            {
                                DataRow drr = null;

                                drr = dt.NewRow();
                                drr["EMP_NO"] = empno;
                                drr["NAME"] = "BANK";
                                drr["AMOUNT"] = 0;
                                drr["COUNT"] = 0;
                                drr["GB1"] = GB1;
                                dt.Rows.Add(drr);

                                drr = dt.NewRow();
                                drr["EMP_NO"] = empno;
                                // The second padding row is whichever of CASH and CHEQ this source
                                // row was not.
                                if (bankType == "CASH")
                                    drr["NAME"] = "CHEQ";
                                else if (bankType == "CHEQ")
                                    drr["NAME"] = "CASH";

                                drr["AMOUNT"] = 0;
                                drr["COUNT"] = 0;
                                drr["GB1"] = GB1;
                                dt.Rows.Add(drr);

                                if (Tran_Amt > 0)
                                {
                                    drr = dt.NewRow();
                                    drr["EMP_NO"] = empno;
                                    drr["NAME"] = "OTHER";
                                    drr["AMOUNT"] = 0;
                                    drr["COUNT"] = 0;
                                    drr["GB1"] = GB1;
                                    dt.Rows.Add(drr);
                                }
                                else
                                {
                                    drr = dt.NewRow();
                                    drr["EMP_NO"] = empno;
                                    drr["NAME"] = "OTHER";
                                    drr["AMOUNT"] = Tran_Amt;
                                    drr["COUNT"] = 1;
                                    drr["GB1"] = GB1;
                                    dt.Rows.Add(drr);
                                }

                            }
                        }
                        else
                        {
                            // Because of the break, only the first matching row is updated. The
                            // count rises by one for every source row, including repeat rows of
                            // the same employee.
                            foreach (DataRow drrr in allocChk)
                            {
                                drrr["AMOUNT"] = Convert.ToDecimal(drrr["AMOUNT"].ToString()) + Tran_Amt;
                                drrr["COUNT"] = Convert.ToInt32(drrr["COUNT"].ToString()) + 1;

                                // If the bucket goes negative, its amount and count are added to the
                                // group's OTHER row and the bucket is reset to zero. allocChk[0]
                                // expects that OTHER row to exist already, and the padding above
                                // creates it.
                                if (Convert.ToDecimal(drrr["AMOUNT"].ToString()) < 0)
                                {
                                    decimal amt = 0;
                                    int Count = 0;
                                    allocChk = dt.Select("NAME='OTHER' and GB1='" + GB1 + "'");
                                    amt = Convert.ToDecimal(drrr["AMOUNT"].ToString());
                                    Count = Convert.ToInt32(drrr["COUNT"].ToString());
                                    drrr["AMOUNT"] = 0;
                                    drrr["COUNT"] = 0;
                                    allocChk[0]["AMOUNT"] = Convert.ToDecimal(allocChk[0]["AMOUNT"].ToString()) + amt;
                                    allocChk[0]["COUNT"] = Convert.ToInt32(allocChk[0]["COUNT"].ToString()) + Count;
                                }
                                break;
                            }
                        }
                    }
                    // Every bank ID that ConvertBankID accepts, other than CASH and CHEQ, goes
                    // into a single BANK bucket per group.
                    if (bankType != "CASH" && bankType != "CHEQ" && ConvertBankID(bankType))
                    {
                        DataRow[] allocChk1 = null;
                        // As with CASH and CHEQ, the employee's own BANK row decides whether the
                        // amount is sent to the group's OTHER row. Otherwise the group's BANK row,
                        // whichever employee created it, is updated.
                        DataRow[] drchk = dt.Select("EMP_NO ='" + empno + "' and NAME='BANK' and GB1='" + GB1 + "'");
                        if (drchk.Length > 0)
                            iAmount = Convert.ToDecimal(drchk[0]["AMOUNT"].ToString()) + Tran_Amt;
                        else
                            iAmount = 0;

                        if (iAmount < 0)
                            allocChk1 = dt.Select("NAME='OTHER' and GB1='" + GB1 + "'");
                        else
                            allocChk1 = dt.Select("NAME='BANK' and GB1='" + GB1 + "'");

                        if (allocChk1.Length == 0)
                        {
                            // Inside this branch ConvertBankID has already returned true, so this
                            // test comes down to whether the amount is positive. A non-positive
                            // first amount opens BANK at zero and puts the amount into OTHER
                            // through the padding.
                            if ((bankType == "BANK" || ConvertBankID(bankType)) && Tran_Amt > 0)
                            {
                                DataRow drs = dt.NewRow();
                                drs["EMP_NO"] = empno;
                                drs["NAME"] = "BANK";
                                drs["AMOUNT"] = Tran_Amt;
                                drs["COUNT"] = 1;
                                drs["GB1"] = GB1;
                                dt.Rows.Add(drs);
                            }
                            else
                            {
                                DataRow drs = dt.NewRow();
                                drs["EMP_NO"] = empno;
                                drs["NAME"] = "BANK";
                                drs["AMOUNT"] = 0;
                                drs["COUNT"] = 0;
                                drs["GB1"] = GB1;
                                dt.Rows.Add(drs);
                            }

                            // Padding adds CASH and CHEQ at zero plus an OTHER row, so a group
                            // opened by a bank row also carries all four buckets.
                            if (cnt == 0)
                            {
                                DataRow dr1 = null;


                                dr1 = dt.NewRow();
                                dr1["EMP_NO"] = empno;
                                dr1["NAME"] = "CASH";
                                dr1["AMOUNT"] = 0;
                                dr1["COUNT"] = 0;
                                dr1["GB1"] = GB1;
                                dt.Rows.Add(dr1);

                                dr1 = dt.NewRow();
                                dr1["EMP_NO"] = empno;
                                dr1["NAME"] = "CHEQ";
                                dr1["AMOUNT"] = 0;
                                dr1["COUNT"] = 0;
                                dr1["GB1"] = GB1;
                                dt.Rows.Add(dr1);

                                if ((bankType == "BANK" || ConvertBankID(bankType)) && Tran_Amt > 0)
                                {
                                    dr1 = dt.NewRow();
                                    dr1["EMP_NO"] = empno;
                                    dr1["NAME"] = "OTHER";
                                    dr1["AMOUNT"] = 0;
                                    dr1["COUNT"] = 0;
                                    dr1["GB1"] = GB1;
                                    dt.Rows.Add(dr1);
                                }
                                else
                                {
                                    dr1 = dt.NewRow();
                                    dr1["EMP_NO"] = empno;
                                    dr1["NAME"] = "OTHER";
                                    dr1["AMOUNT"] = Tran_Amt;
                                    dr1["COUNT"] = 1;
                                    dr1["GB1"] = GB1;
                                    dt.Rows.Add(dr1);
                                }

                            }
                        }
                        else
                        {
                            // When iAmount was negative, the row here is the group's OTHER row. A
                            // BANK bucket that goes below zero keeps its negative amount, because
                            // this path has no move to OTHER. When iCnt is 1 the count is left as
                            // it is, so an employee's consecutive bank rows add to the count once.
                            foreach (DataRow drrr in allocChk1)
                            {
                                drrr["AMOUNT"] = Convert.ToDecimal(drrr["AMOUNT"].ToString()) + Tran_Amt;
                                drrr["COUNT"] = (iCnt > 0) ? Convert.ToInt32(drrr["COUNT"].ToString()) : Convert.ToInt32(drrr["COUNT"].ToString()) + 1;
                                break;
                            }
                        }
                    }
                    // Rows whose bank ID is not CASH, not CHEQ and not accepted by ConvertBankID
                    // are summed into the group's OTHER row, whatever the sign of the amount.
                    if (bankType != "CASH" && bankType != "CHEQ" && !ConvertBankID(bankType))
                    {
                        // OTHER may already exist from the padding in the branches above. In that
                        // case this row only adds to it.
                        DataRow[] OTHERchk = dt.Select("GB1='" + GB1 + "' and NAME='OTHER'");
                        if (OTHERchk.Length == 0)
                        {
                            #region--create data table--
                            // The first OTHER row for a group opens with this amount and a count
                            // of 1, then pads BANK, CASH and CHEQ at zero.
                            DataRow drr1 = dt.NewRow();
                            drr1["EMP_NO"] = empno;
                            drr1["NAME"] = "OTHER";
                            drr1["AMOUNT"] = Tran_Amt;
                            drr1["COUNT"] = 1;
                            drr1["GB1"] = GB1;
                            dt.Rows.Add(drr1);
                            if (cnt == 0)
                            {
                                DataRow drs1 = null;
                                drs1 = dt.NewRow();
                                drs1["EMP_NO"] = empno;
                                drs1["NAME"] = "BANK";
                                drs1["AMOUNT"] = 0;
                                drs1["COUNT"] = 0;
                                drs1["GB1"] = GB1;
                                dt.Rows.Add(drs1);

                                drs1 = dt.NewRow();
                                drs1["EMP_NO"] = empno;
                                drs1["NAME"] = "CASH";
                                drs1["AMOUNT"] = 0;
                                drs1["COUNT"] = 0;
                                drs1["GB1"] = GB1;
                                dt.Rows.Add(drs1);

                                drs1 = dt.NewRow();
                                drs1["EMP_NO"] = empno;
                                drs1["NAME"] = "CHEQ";
                                drs1["AMOUNT"] = 0;
                                drs1["COUNT"] = 0;
                                drs1["GB1"] = GB1;
                                dt.Rows.Add(drs1);
                            }
                            #endregion
                        }
                        else
                        {
                            // The count rises only when this employee differs from the one stored
                            // on the OTHER row, which is the employee that created it. Example:
                            // OTHER is created by E1 with count 1. Another E1 row leaves it at 1,
                            // an E2 row makes it 2, and a second E2 row makes it 3.
                            foreach (DataRow drrr in OTHERchk)
                            {
                                drrr["AMOUNT"] = Convert.ToDecimal(drrr["AMOUNT"].ToString()) + Tran_Amt;
                                if (empno.Trim() != drrr["EMP_NO"].ToString().Trim())
                                    drrr["COUNT"] = Convert.ToInt32(drrr["COUNT"].ToString()) + 1;
                                break;
                            }
                        }
                    }
                }
            }

            // Maps the normalised GB1 column to the code the description lookups take. Any other
            // GB1, such as SECTION, leaves both sReportGroup and sGB1 empty.
            string sReportGroup = string.Empty;
            string sGB1 = string.Empty;
            if (itemPayroll.GB1.Trim() != "")
            {
                if (itemPayroll.GB1.Trim() == "DEPARTMENT")
                {
                    sReportGroup = "DEP";
                }
                if (itemPayroll.GB1.Trim() == "COST_CENTRE")
                {
                    sReportGroup = "CST";
                }
                if (itemPayroll.GB1.Trim() == "CATEGORY")
                {
                    sReportGroup = "CAT";
                }
                if (itemPayroll.GB1.Trim() == "COMPANY")
                {
                    sReportGroup = "CPY";
                }
            }
            #region Update GroupBy and Add DESCRIPTion
            // One lookup call runs per result row, not per distinct group, so the four bucket rows
            // of a group repeat the same lookup. DEP, CST and CAT go through GetDescription, and
            // CPY goes through GetCompanyName.
            for (int vv = 0; vv < dt.Rows.Count; vv++)
            {
                DataRow dr = dt.Rows[vv];

                if (sReportGroup == "DEP" || sReportGroup == "CST" || sReportGroup == "CAT")
                {
                    sGB1 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim(), sReportGroup);
                }

                if (sReportGroup == "CPY")
                {
                    sGB1 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim());
                }

                if (itemPayroll.GB1.Trim() != "")
                {
                    // The group code becomes the code plus the description in brackets, so D01
                    // becomes D01 (Sales). For a GB1 that has no lookup, the text is D01 ().
                    dr["GB1"] = dr["GB1"].ToString().Trim() + " (" + sGB1 + ")";
                }
            }
            #endregion

            //sort by NAME
            var dv = new DataView(dt);
            // The sort is alphabetical on NAME, giving BANK, CASH, CHEQ and then OTHER. ToTable
            // builds a new table that keeps dt's name, sTableName, and holds the sorted rows.
            dv.Sort = "NAME";
            dt = dv.ToTable();

            // DataTableCollection.Add throws if the data set already holds a table named
            // sTableName, so each name can be used once per DbConnect. Nothing here removes
            // CASHTABLE.
            DbConn.dbDataSet.Tables.Add(dt);
            return true;
        }
        /// <summary>
        /// Turns a period such as 202403 into 2024-03-01 00:00:00, reading the first four
        /// characters as the year and the next two as the month. A period shorter than six
        /// characters makes Substring throw, and non-digit month text makes int.Parse throw. A
        /// month outside 1 to 12 matches no case and is returned unchanged, so 202413 gives 202413.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            string year = sPeriod.Substring(0, 4);
            string sMth = sPeriod.Substring(4, 2);
            int mth = int.Parse(sMth);
            switch (mth)
            {
                case 1:
                    sMth = "-01-01 00:00:00";
                    break;
                case 2:
                    sMth = "-02-01 00:00:00";
                    break;
                case 3:
                    sMth = "-03-01 00:00:00";
                    break;
                case 4:
                    sMth = "-04-01 00:00:00";
                    break;
                case 5:
                    sMth = "-05-01 00:00:00";
                    break;
                case 6:
                    sMth = "-06-01 00:00:00";
                    break;
                case 7:
                    sMth = "-07-01 00:00:00";
                    break;
                case 8:
                    sMth = "-08-01 00:00:00";
                    break;
                case 9:
                    sMth = "-09-01 00:00:00";
                    break;
                case 10:
                    sMth = "-10-01 00:00:00";
                    break;
                case 11:
                    sMth = "-11-01 00:00:00";
                    break;
                case 12:
                    sMth = "-12-01 00:00:00";
                    break;
            }
            return year + sMth;
        }
        /// <summary>
        /// Gives the last day of the period's month with no time part, so 202404 gives 2024-04-30.
        /// February uses DateTime.IsLeapYear on the parsed year: 202402 gives 2024-02-29 and 202302
        /// gives 2023-02-28. The same length and parse rules as GetBeginDate apply, and an unknown
        /// month also returns the year plus the raw month digits.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            string year = sPeriod.Substring(0, 4);
            string sMth = sPeriod.Substring(4, 2);
            int iYear = int.Parse(year);
            int mth = int.Parse(sMth);
            switch (mth)
            {
                case 1:
                    sMth = "-01-31";
                    break;
                case 2:
                    if (DateTime.IsLeapYear(iYear))
                        sMth = "-02-29";
                    else
                        sMth = "-02-28";
                    break;
                case 3:
                    sMth = "-03-31";
                    break;
                case 4:
                    sMth = "-04-30";
                    break;
                case 5:
                    sMth = "-05-31";
                    break;
                case 6:
                    sMth = "-06-30";
                    break;
                case 7:
                    sMth = "-07-31";
                    break;
                case 8:
                    sMth = "-08-31";
                    break;
                case 9:
                    sMth = "-09-30";
                    break;
                case 10:
                    sMth = "-10-31";
                    break;
                case 11:
                    sMth = "-11-30";
                    break;
                case 12:
                    sMth = "-12-31";
                    break;
            }
            return year + sMth;

        }
        public bool OpenEmpCountbyPeriod(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            // isMultiCurrency is a class field. It is refreshed from the session here and sent as
            // TRUE or FALSE in @MultiCurrency.
            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";


            var param = new Dictionary<string, object>();

            string cat1 = string.Empty;
            string cat2 = string.Empty;

            // GB1 is compared exactly as given here, so COSTCENTER must arrive in that spelling
            // and without padding. Any other value leaves both codes empty.
            if (itemPayroll.GB1 == "COSTCENTER")
            {
                cat1 = "CST";
                cat2 = "CST";
            }
            else if (itemPayroll.GB1 == "CATEGORY")
            {
                cat1 = "CAT";
                cat2 = "CAT";
            }
            else if (itemPayroll.GB1 == "DEPARTMENT")
            {
                cat1 = "DEP";
                cat2 = "DEP";
            }
            else if (itemPayroll.GB1 == "COMPANY")
            {
                cat1 = "COM";
                cat2 = "COM";
            }
            else if (itemPayroll.GB1 == "SECTION")
            {
                cat1 = "SEC";
                cat2 = "SEC";
            }
            else if (itemPayroll.GB1 == "DIVISION")
            {
                cat1 = "DIV";
                cat2 = "DIV";
            }
            else if (itemPayroll.GB1 == "OCCUPATION")
            {
                cat1 = "OCU";
                cat2 = "OCU";
            }
            // The single period fills the login, from and to parameters, so the procedure covers
            // exactly one period.
            param.Add("@LOGINPERIOD", itemPayroll.Period);
            param.Add("@PERIODFROM", itemPayroll.Period);
            param.Add("@PERIODTO", itemPayroll.Period);
            param.Add("@EMPLOYEEFROM", itemPayroll.EmpNoFrom);
            param.Add("@EMPLOYEETO", itemPayroll.EmpNoTo);
            // Apostrophes are removed from the cycle text before it is passed, so a list written
            // as 'A','B' arrives as A,B.
            param.Add("@Cycle", itemPayroll.Cycle.Replace("'", ""));
            param.Add("@DATETYPE", "");
            param.Add("@CAT1", cat1);
            param.Add("@CAT2", cat2);
            param.Add("@GB1", "");
            param.Add("@GB2", "");
            param.Add("@ORDERBY", "");
            param.Add("@HIDEWAGE", ReportEngine.HideWage());
            param.Add("@XQUERY", ReportEngine.XQuery());
            // UQuery receives a map from EMPLOYEE.COMPANY_CODE and EMPLOYEE.COMPANYCODE to
            // P.COMPANY, unlike the call without arguments used for the bank query.
            param.Add("@UQUERY", ReportEngine.UQuery(new Dictionary<string, string>
                {
                    { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" },
                    { "EMPLOYEE.COMPANYCODE", "P.COMPANY" },
                }));
            param.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
            param.Add("@Department", itemPayroll.DepFromTo);
            param.Add("@CostCentre", itemPayroll.CstFromTo);
            // The session must hold ExcludeZeroStaff, because ToString is called on it directly.
            // Any value other than 1 is sent as 0.
            param.Add("@ExcludeZeroStaff", HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1" ? "1" : "0");
            param.Add("@showOCU", "");
            param.Add("@ReportType", "");
            param.Add("@MultiCurrency", isMultiCurrency.ToString().ToUpper());
            // IsNewMethod decides both whether @UserId is sent and which procedure is called, so
            // the two checks must agree. New_Payroll_EmployeeCount gets the user ID and
            // Payroll_EmployeeCount does not.
            if (IsNewMethod)
                param.Add("@UserId", EPayrollSession.sUserId);

            DataTable dt = new DataTable(sTableName);

            bool load;
            if (IsNewMethod)
                load = DbConn.ExecuteStoredProcedure("New_Payroll_EmployeeCount", ref dt, param);
            else
                load = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount", ref dt, param);

            if (!load)
                throw new Exception(DbConn.ErrMsg);
            DbConn.dbDataSet.Tables.Add(dt);

            return true;
        }
        public bool OpenEmpCountbyGB1(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            // Refreshes the class fields sHideWage and WQuery from the session token. The
            // hide-wage value sent to the procedure comes from ReportEngine.HideWage instead.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            string cat1 = string.Empty;
            string cat2 = string.Empty;
            /* get cat based on payrollprofile GB1 GB2 , bcos cat dont have GB1 GB2 , the 2 are different'*/
            if (itemPayroll.GB1 == "COSTCENTER")
            {
                cat1 = "CST";
                cat2 = "CST";
            }
            else if (itemPayroll.GB1 == "CATEGORY")
            {
                cat1 = "CAT";
                cat2 = "CAT";

            }
            else if (itemPayroll.GB1 == "DEPARTMENT")
            {
                cat1 = "DEP";
                cat2 = "DEP";
            }
            else if (itemPayroll.GB1 == "COMPANY")
            {
                cat1 = "COM";
                cat2 = "COM";
            }
            else if (itemPayroll.GB1 == "SECTION")
            {
                cat1 = "SEC";
                cat2 = "SEC";
            }
            else if (itemPayroll.GB1 == "DIVISION")
            {
                cat1 = "DIV";
                cat2 = "DIV";
            }
            else if (itemPayroll.GB1 == "OCCUPATION")
            {
                cat1 = "OCU";
                cat2 = "OCU";
            }
            DataTable dt = new DataTable(sTableName);

            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";
            var param = new Dictionary<string, object>();
            param.Add("@LOGINPERIOD", itemPayroll.Period);
            param.Add("@PERIODFROM", itemPayroll.Period);
            param.Add("@PERIODTO", itemPayroll.Period);
            param.Add("@EMPLOYEEFROM", itemPayroll.EmpNoFrom);
            param.Add("@EMPLOYEETO", itemPayroll.EmpNoTo);
            param.Add("@Cycle", itemPayroll.Cycle.Replace("'", ""));
            param.Add("@DATETYPE", "");
            param.Add("@CAT1", cat1);
            param.Add("@CAT2", cat2);
            // An empty GB1 is passed as empty. Otherwise it gets the EMPSERV. prefix and
            // COSTCENTER becomes COST_CENTRE, so DEPARTMENT gives EMPSERV.DEPARTMENT; GB2 follows
            // the same rule.
            param.Add("@GB1", itemPayroll.GB1 == "" ? itemPayroll.GB1 : "EMPSERV." + itemPayroll.GB1.Replace("COSTCENTER", "COST_CENTRE"));
            param.Add("@GB2", itemPayroll.GB2 == "" ? itemPayroll.GB2 : "EMPSERV." + itemPayroll.GB2.Replace("COSTCENTER", "COST_CENTRE"));
            param.Add("@ORDERBY", "");
            param.Add("@HIDEWAGE", ReportEngine.HideWage());
            param.Add("@XQUERY", ReportEngine.XQuery());
            param.Add("@UQUERY", ReportEngine.UQuery(new Dictionary<string, string>
                {
                    { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" },
                    { "EMPLOYEE.COMPANYCODE", "P.COMPANY" },
                }));
            param.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
            param.Add("@Department", itemPayroll.DepFromTo);
            param.Add("@CostCentre", itemPayroll.CstFromTo);
            param.Add("@ExcludeZeroStaff", HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1" ? "1" : "0");
            param.Add("@showOCU", "");
            param.Add("@ReportType", "");
            param.Add("@MultiCurrency", isMultiCurrency.ToString().ToUpper());
            if (IsNewMethod)
                param.Add("@UserId", EPayrollSession.sUserId);

            bool load;

            if (IsNewMethod)
                load = DbConn.ExecuteStoredProcedure("New_Payroll_EmployeeCount", ref dt, param);
            else
                load = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount", ref dt, param);

            if (!load)
                throw new Exception(DbConn.ErrMsg);
            DbConn.dbDataSet.Tables.Add(dt);

            return true;
        }
        public bool OpenEmpCountbyGB2(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";
            var param = new Dictionary<string, object>();

            string cat1 = string.Empty;
            string cat2 = string.Empty;

            if (itemPayroll.GB1 == "COSTCENTER")
            {
                cat1 = "CST";

            }
            else if (itemPayroll.GB1 == "CATEGORY")
            {
                cat1 = "CAT";

            }
            else if (itemPayroll.GB1 == "DEPARTMENT")
            {
                cat1 = "DEP";

            }
            else if (itemPayroll.GB1 == "COMPANY")
            {
                cat1 = "COM";
            }
            else if (itemPayroll.GB1 == "SECTION")
            {
                cat1 = "SEC";
            }
            else if (itemPayroll.GB1 == "DIVISION")
            {
                cat1 = "DIV";
            }
            else if (itemPayroll.GB1 == "OCCUPATION")
            {
                cat1 = "OCU";
            }

            // An empty or unknown GB2 leaves cat2 empty, while cat1 may still be set from GB1.
            if (itemPayroll.GB2 == "COSTCENTER")
            {
                cat2 = "CST";
            }
            else if (itemPayroll.GB2 == "CATEGORY")
            {
                cat2 = "CAT";
            }
            else if (itemPayroll.GB2 == "DEPARTMENT")
            {
                cat2 = "DEP";
            }
            else if (itemPayroll.GB2 == "COMPANY")
            {
                cat2 = "COM";
            }
            else if (itemPayroll.GB2 == "SECTION")
            {
                cat2 = "SEC";
            }
            else if (itemPayroll.GB2 == "DIVISION")
            {
                cat2 = "DIV";
            }
            else if (itemPayroll.GB2 == "OCCUPATION")
            {
                cat2 = "OCU";
            }
            param.Add("@LOGINPERIOD", itemPayroll.Period);
            param.Add("@PERIODFROM", itemPayroll.Period);
            param.Add("@PERIODTO", itemPayroll.Period);
            param.Add("@EMPLOYEEFROM", itemPayroll.EmpNoFrom);
            param.Add("@EMPLOYEETO", itemPayroll.EmpNoTo);
            param.Add("@Cycle", itemPayroll.Cycle.Replace("'", ""));
            param.Add("@DATETYPE", "");
            param.Add("@CAT1", cat1);
            param.Add("@CAT2", cat2);
            param.Add("@GB1", itemPayroll.GB1 == "" ? itemPayroll.GB1 : "EMPSERV." + itemPayroll.GB1.Replace("COSTCENTER", "COST_CENTRE"));
            param.Add("@GB2", itemPayroll.GB2 == "" ? itemPayroll.GB2 : "EMPSERV." + itemPayroll.GB2.Replace("COSTCENTER", "COST_CENTRE"));
            param.Add("@ORDERBY", "");
            param.Add("@HIDEWAGE", ReportEngine.HideWage());
            param.Add("@XQUERY", ReportEngine.XQuery());
            param.Add("@UQUERY", ReportEngine.UQuery(new Dictionary<string, string>
                {
                    { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" },
                    { "EMPLOYEE.COMPANYCODE", "P.COMPANY" },
                }));
            param.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
            param.Add("@Department", itemPayroll.DepFromTo);
            param.Add("@CostCentre", itemPayroll.CstFromTo);
            param.Add("@ExcludeZeroStaff", HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1" ? "1" : "0");
            param.Add("@showOCU", "");
            param.Add("@ReportType", "");
            param.Add("@MultiCurrency", isMultiCurrency.ToString().ToUpper());


            DataTable dt = new DataTable(sTableName);
            bool load = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCountGB2", ref dt, param);
            if (!load)
                throw new Exception(DbConn.ErrMsg);
            DbConn.dbDataSet.Tables.Add(dt);

            return true;
        }
        /// <summary>
        /// Lower-cases the text first because TextInfo.ToTitleCase leaves all-capital words as they
        /// are, so COST CENTRE gives Cost Centre. The casing rules follow the current thread's
        /// culture.
        /// </summary>
        private string TitleCase(string txt)
        {
            return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(txt.ToLower());
        }
        /// <summary>
        /// Splits on apostrophes and joins the pieces back together, which removes every
        /// apostrophe, so it's gives its. Text with no apostrophe comes back unchanged.
        /// </summary>
        public string DeleteUnWantedText(string txt)
        {
            string[] DelString = txt.Split('\'');
            txt = string.Empty;

            for (int i = 0; i < DelString.Length; i++)
            {
                txt += DelString[i].ToString();
            }
            return txt;
        }

        /// <summary>
        /// Doubles each apostrophe so the value can sit inside a SQL string literal, so a'b gives
        /// a''b. A null value is returned as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds a comma list as quoted SQL literals. Commas inside single quotes do not split,
        /// and each item is trimmed. Surrounding quotes are removed and doubled quotes inside are
        /// undone, then each item is escaped and quoted again. Example: 'A','B,C',D gives
        /// 'A','B,C','D'. An empty list gives one empty literal, ''.
        /// </summary>
        private static string SqlList(string list)
        {
            var items = new List<string>();
            int start = 0;
            bool quoted = false;
            for (int i = 0; i <= list.Length; i++)
            {
                // i runs one past the end, so the last item is emitted when i equals the length.
                if (i == list.Length || (list[i] == ',' && !quoted))
                {
                    string item = list.Substring(start, i - start).Trim();
                    if (item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'')
                        item = item.Substring(1, item.Length - 2).Replace("''", "'");
                    items.Add("'" + SqlText(item) + "'");
                    start = i + 1;
                }
                else if (list[i] == '\'')
                    quoted = !quoted;
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// Builds the SELECT, FROM and WHERE head of the bank query. The group column is aliased as
        /// GB1 and the amount sum as TRAN_AMT, which are the names the loop in
        /// OpenBankTrxTablebyGB1JEFF reads.
        /// </summary>
        private string Query1(PayrollProfileItem itemPayroll)
        {
            string qry = string.Empty;
            qry = "SELECT BANKTRX.EMP_NO,BANKTRX.PERIOD,";

            // CATEGORY is qualified with EMPSERV. and uses GB1 as given. Any other GB1 is trimmed,
            // renamed from COSTCENTER to COST_CENTRE and written without a table prefix.
            if (itemPayroll.GB1.Trim().ToUpper() == "CATEGORY")
                qry += "EMPSERV." + itemPayroll.GB1 +
                            " AS GB1, SUM(" + Query.Decrypt("BANKTRX.TRAN_AMT", EPayrollSession.IsEncrypt) + ") TRAN_AMT, BANKTRX.BANK_ID ";
            else
                qry += itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") +
                            " as GB1, SUM(" + Query.Decrypt("BANKTRX.TRAN_AMT", EPayrollSession.IsEncrypt) + ") TRAN_AMT,BANKTRX.BANK_ID ";

            // The three tables are joined in the WHERE clause: on employee number across all
            // three, and on period between BANKTRX and EMPSERV.
            qry += "FROM EMPLOYEE,BANKTRX,EMPSERV ";
            qry += "WHERE EMPLOYEE.EMP_NO=BANKTRX.EMP_NO and BANKTRX.EMP_NO=EMPSERV.EMP_NO and BANKTRX.PERIOD=EMPSERV.PERIOD ";
            // Zero amounts are dropped before grouping, using the same Query.Decrypt expression as
            // the SUM so the test sees the same value.
            qry += "AND " + Query.Decrypt("BANKTRX.TRAN_AMT", EPayrollSession.IsEncrypt) + " <> 0 and EMPSERV.PERIOD='" + SqlText(itemPayroll.Period) + "' ";
            // The cycle is wrapped in quotes and split by SqlList, so 01 gives '01' and a cycle
            // text of 01','02 gives '01','02'.
            qry += "AND CYCLE IN (" + SqlList("'" + itemPayroll.Cycle + "'") + ") ";
            // The returned text ends with a space, so callers can append further conditions
            // straight after it.
            return qry;
        }
    }
}
