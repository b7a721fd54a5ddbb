/*
 * Builds payroll report tables in the shared DbConn data set. Two methods read grouped bank
 * transactions and fold them into BANK, CASH, CHEQ and OTHER totals for each grouping value. One
 * method fills an employee-count table from a stored procedure, and two turn a yyyyMM period into
 * first-day and last-day date strings. The bank methods share one flow: normalise itemPayroll.GB1,
 * build SQL from Query1 plus the ReportEngine fragments and session filters, load the result as
 * CASHTABLE, bucket each row into a new table, then label each group value with a description
 * fetched through adpCompanyName. They write the class fields sHideWage and WQuery and change
 * itemPayroll.GB1, so callers see the normalised value afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Returns false when the query cannot be opened. Otherwise the bucketed table named
        /// sTableName is added to DbConn.dbDataSet and true is returned. DataTableCollection.Add
        /// rejects a duplicate name, so sTableName must not already be in the data set. The raw
        /// query result also stays there as CASHTABLE.
        /// </summary>
        public bool OpenBankTrxTablebyGB1(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            // GB1 is spliced into the GROUP BY as EMPSERV.<GB1> and also picks the description
            // lookup, so it is limited to four column names. The alias COSTCENTER becomes
            // COST_CENTRE, and any other value is blanked: " COSTCENTER" becomes COST_CENTRE,
            // while "BRANCH" becomes an empty string.
            if (itemPayroll.GB1.Trim() == "COSTCENTER") itemPayroll.GB1 = "COST_CENTRE";
            if (!new[] { "DEPARTMENT", "COST_CENTRE", "CATEGORY", "COMPANY" }.Contains(itemPayroll.GB1.Trim())) itemPayroll.GB1 = "";
            // Query1 builds the base statement from itemPayroll, and the two ReportEngine
            // fragments are appended before the filters below, each of which starts with "and".
            string sSQL = Query1(itemPayroll);
            sSQL += ReportEngine.UQuery();
            sSQL += ReportEngine.XQuery();
            // The hide-wage flag and the WQUERY condition are cached in class fields from the
            // session token. The session must hold an EPayrollToken, because a missing entry casts
            // to null and the member access then throws.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // Flag Y adds EMP_NO='', which keeps only rows whose employee number is empty. Flag Q
            // instead removes every employee matched by the WQUERY condition. Any other flag value
            // adds no filter.
            if (sHideWage == "Y")
            {
                sSQL = sSQL + " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sSQL = sSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            // A company code other than empty or ALL limits rows to that EMPSERV.COMPANY. The code
            // and the employee-number bounds pass through EscapeSqlValue before being quoted.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") sSQL = sSQL + "and EMPSERV.COMPANY='" + EscapeSqlValue(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (itemPayroll.EmpNoFrom != "") sSQL = sSQL + "and EMPSERV.EMP_NO >='" + EscapeSqlValue(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sSQL = sSQL + "and EMPSERV.EMP_NO <='" + EscapeSqlValue(itemPayroll.EmpNoTo) + "'";

            // DepFromTo is inserted as a ready-made IN list, so it must already be a
            // comma-separated list of quoted department codes.
            if ((itemPayroll.DepFromTo) != "") sSQL = sSQL + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            // Grouping by employee, period, the chosen EMPSERV column and BANK_ID yields one
            // source row per such combination. The loop below folds these rows into per-group
            // buckets.
            sSQL = sSQL + " GROUP BY BANKTRX.EMP_NO, BANKTRX.PERIOD, EMPSERV." + itemPayroll.GB1 + ", BANKTRX.BANK_ID ";
            // dtCash holds one row per pair of NAME (BANK, CASH, CHEQ or OTHER) and GB1 group
            // value. AMOUNT is the summed TRAN_AMT. EMP_NO records the employee whose source row
            // created the bucket, which the COUNT rules below compare against.
            DataTable dtCash = new DataTable(sTableName);
            dtCash.Columns.Add("EMP_NO", typeof(string));
            dtCash.Columns.Add("NAME", typeof(string));
            dtCash.Columns.Add("AMOUNT", typeof(decimal));
            dtCash.Columns.Add("COUNT", typeof(int));
            dtCash.Columns.Add("GB1", typeof(string));

            dtCash.Rows.Clear();
            // The query result is loaded into the data set as CASHTABLE. On failure dtCash is
            // never added and false is returned.
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "CASHTABLE");
            if (!bResult) return false;
            int Found = 0;
            string sCat = "";
            string sDesc = "";
            if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
            {
                for (int j = 0; j < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; j++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[j];

                    // Each source row must supply EMP_NO, BANK_ID, TRAN_AMT and GB1. BANK_ID is
                    // upper-cased so cash and cheque match in any case. decimal.Parse throws if
                    // TRAN_AMT is null or not numeric.
                    string MY_EMP_NO = dr["EMP_NO"].ToString().Trim();
                    string MY_BANK_ID = dr["BANK_ID"].ToString().Trim().ToUpper();
                    decimal MY_AMOUNT = decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                    string MY_GB1 = dr["GB1"].ToString().Trim();
                    // Each row lands in exactly one of three branches: CASH or CHEQ by name, ids
                    // accepted by ConvertBankID under BANK, and all remaining ids under OTHER.
                    if (MY_BANK_ID == "CASH" || MY_BANK_ID == "CHEQ")
                    {
                        // drr is taken before any row is added. When it is empty, the new row
                        // below already carries this amount and the update loop after it does
                        // nothing.
                        DataRow[] drr = dtCash.Select("NAME='" + MY_BANK_ID + "' and GB1='" + EscapeSqlValue(MY_GB1) + "'");
                        if (drr.Length == 0)
                        {
                            DataRow drc = dtCash.NewRow();
                            drc["EMP_NO"] = MY_EMP_NO;
                            drc["NAME"] = MY_BANK_ID;
                            drc["AMOUNT"] = MY_AMOUNT;
                            drc["COUNT"] = 1;
                            drc["GB1"] = MY_GB1;
                            dtCash.Rows.Add(drc);

                            // While Found is 0, creating a bucket also adds zero rows for the
                            // other three names with the same GB1, so the group shows all four
                            // payment methods.
                            if (Found == 0)
                            {
                                DataRow drc2 = null;
                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                drc2["NAME"] = "BANK";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);

                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                if (MY_BANK_ID == "CASH") drc2["NAME"] = "CHEQ"; else if (MY_BANK_ID == "CHEQ") drc2["NAME"] = "CASH";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);

                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                drc2["NAME"] = "OTHER";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);

                                Found = 1;
                            }
                        }

                        // Only the first match is updated, because of the break. AMOUNT always
                        // grows by this row's TRAN_AMT, but COUNT grows only when this row's
                        // employee differs from the bucket's EMP_NO. With rows A 100, B 50 and B
                        // 20 in one group, the bucket ends at 170 with COUNT 3, and a further row
                        // for A would not raise COUNT.
                        foreach (DataRow dr1 in drr)
                        {
                            dr1["AMOUNT"] = decimal.Parse(dr1["AMOUNT"].ToString()) + MY_AMOUNT;
                            if (MY_EMP_NO.Trim() != dr1["EMP_NO"].ToString().Trim()) dr1["COUNT"] = int.Parse(dr1["COUNT"].ToString()) + 1;
                            break;
                        }
                    }


                    // Non-cash ids that ConvertBankID accepts share one BANK bucket per group
                    // value.
                    if (MY_BANK_ID != "CASH" && MY_BANK_ID != "CHEQ" && ConvertBankID(MY_BANK_ID)) //その他の場合には
                    {
                        // The BANK bucket is found by group value alone, so every accepted bank id
                        // and every employee in a group is summed into one row.
                        DataRow[] dr1 = dtCash.Select("GB1='" + EscapeSqlValue(MY_GB1) + "' and NAME='BANK'");
                        if (dr1.Length == 0)
                        {
                            DataRow dr5 = dtCash.NewRow();
                            dr5["EMP_NO"] = MY_EMP_NO;
                            dr5["NAME"] = "BANK";
                            dr5["AMOUNT"] = MY_AMOUNT;
                            dr5["COUNT"] = 1;
                            dr5["GB1"] = MY_GB1;
                            dtCash.Rows.Add(dr5);

                            // Creating a BANK bucket while Found is 0 adds zero CASH, CHEQ and
                            // OTHER rows for the same group.
                            if (Found == 0)
                            {
                                DataRow drc2 = null;
                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                drc2["NAME"] = "CASH";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);

                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                drc2["NAME"] = "CHEQ";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);

                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                drc2["NAME"] = "OTHER";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);
                            }
                        }
                        // Same update rule as the cash branch: sum into the first match, and count
                        // rows from employees other than the bucket's creator.
                        foreach (DataRow dr2 in dr1)
                        {
                            dr2["AMOUNT"] = decimal.Parse(dr2["AMOUNT"].ToString()) + MY_AMOUNT;
                            if (MY_EMP_NO.Trim() != dr2["EMP_NO"].ToString().Trim()) dr2["COUNT"] = int.Parse(dr2["COUNT"].ToString()) + 1;
                            break;
                        }
                    }

                    // Ids rejected by ConvertBankID are pooled in the group's OTHER bucket, using
                    // the same create-or-add logic as the two branches above.
                    if (MY_BANK_ID != "CASH" && MY_BANK_ID != "CHEQ" && !ConvertBankID(MY_BANK_ID)) //その他の場合には
                    {
                        DataRow[] dr3 = dtCash.Select("GB1='" + EscapeSqlValue(MY_GB1) + "' and NAME='OTHER'");
                        if (dr3.Length == 0)
                        {
                            DataRow dr10 = dtCash.NewRow();
                            dr10["EMP_NO"] = MY_EMP_NO;
                            dr10["NAME"] = "OTHER";
                            dr10["AMOUNT"] = MY_AMOUNT;
                            dr10["COUNT"] = 1;
                            dr10["GB1"] = MY_GB1;
                            dtCash.Rows.Add(dr10);

                            if (Found == 0)
                            {
                                DataRow dr12 = null;
                                dr12 = dtCash.NewRow();
                                dr12["EMP_NO"] = MY_EMP_NO;
                                dr12["NAME"] = "BANK";
                                dr12["AMOUNT"] = 0;
                                dr12["COUNT"] = 0;
                                dr12["GB1"] = MY_GB1;
                                dtCash.Rows.Add(dr12);

                                dr12 = dtCash.NewRow();
                                dr12["EMP_NO"] = MY_EMP_NO;
                                dr12["NAME"] = "CASH";
                                dr12["AMOUNT"] = 0;
                                dr12["COUNT"] = 0;
                                dr12["GB1"] = MY_GB1;
                                dtCash.Rows.Add(dr12);

                                dr12 = dtCash.NewRow();
                                dr12["EMP_NO"] = MY_EMP_NO;
                                dr12["NAME"] = "CHEQ";
                                dr12["AMOUNT"] = 0;
                                dr12["COUNT"] = 0;
                                dr12["GB1"] = MY_GB1;
                                dtCash.Rows.Add(dr12);
                            }

                        }
                        foreach (DataRow dr4 in dr3)
                        {
                            dr4["AMOUNT"] = decimal.Parse(dr4["AMOUNT"].ToString()) + MY_AMOUNT;
                            if (MY_EMP_NO.Trim() != dr4["EMP_NO"].ToString().Trim()) dr4["COUNT"] = int.Parse(dr4["COUNT"].ToString()) + 1;
                            break;
                        }
                    }
                }
            }
            // sCat maps the validated GB1 column to the category code the description lookups
            // take: DEP, CST, CAT, or CPY for company. When GB1 is empty, sCat stays empty and the
            // labels are left unchanged.
            sCat = "";
            sDesc = "";

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT") { sCat = "DEP"; }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COST_CENTRE") { sCat = "CST"; }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY") { sCat = "CAT"; }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY") { sCat = "CPY"; }

            // Each bucket's GB1 value is rewritten as code(description); a department D01
            // described as Sales becomes D01(Sales). DEP, CST and CAT use GetDescription and CPY
            // uses GetCompanyName. One lookup is made per row, so a group with four buckets is
            // looked up four times.
            for (int k = 0; k < dtCash.Rows.Count; k++)
            {
                DataRow dr = dtCash.Rows[k];

                if (sCat == "DEP" || sCat == "CST" || (sCat == "CAT"))
                {
                    sDesc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim(), sCat);
                }

                if (sCat == "CPY")
                {
                    sDesc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim());
                }
                if (itemPayroll.GB1.Trim() != "")
                {
                    dr["GB1"] = dr["GB1"].ToString().Trim() + "(" + sDesc + ")";
                }
            }

            // The table is added only after labelling, so readers of the data set see the finished
            // GB1 labels.
            DbConn.dbDataSet.Tables.Add(dtCash);
            return true;
        }

        /// <summary>
        /// Uses the same query, buckets and labelling as OpenBankTrxTablebyGB1, with three
        /// differences. Source rows arrive sorted by employee and descending amount. A per-employee
        /// balance routes cash, cheque and bank amounts that would go below zero into OTHER. The
        /// finished table is sorted by NAME.
        /// </summary>
        public bool OpenBankTrxTablebyGB1JEFF(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            if (itemPayroll.GB1.Trim() == "COSTCENTER") itemPayroll.GB1 = "COST_CENTRE";
            if (!new[] { "DEPARTMENT", "COST_CENTRE", "CATEGORY", "COMPANY" }.Contains(itemPayroll.GB1.Trim())) itemPayroll.GB1 = "";
            string sSQL = Query1(itemPayroll);
            sSQL += ReportEngine.UQuery();
            sSQL += ReportEngine.XQuery();
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                sSQL = sSQL + " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sSQL = sSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL") sSQL = sSQL + "and EMPSERV.COMPANY='" + EscapeSqlValue(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            if (itemPayroll.EmpNoFrom != "") sSQL = sSQL + "and EMPSERV.EMP_NO >='" + EscapeSqlValue(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sSQL = sSQL + "and EMPSERV.EMP_NO <='" + EscapeSqlValue(itemPayroll.EmpNoTo) + "'";

            if ((itemPayroll.DepFromTo) != "") sSQL = sSQL + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            // ORDER BY EMP_NO, TRAN_AMT DESC keeps each employee's rows consecutive with the
            // largest amount first, which the previous-row test for CHKDUP depends on.
            sSQL = sSQL + " GROUP BY BANKTRX.EMP_NO, BANKTRX.PERIOD, EMPSERV." + itemPayroll.GB1 + ", BANKTRX.BANK_ID ORDER BY EMP_NO,TRAN_AMT DESC";
            DataTable dtCash = new DataTable(sTableName);
            dtCash.Columns.Add("EMP_NO", typeof(string));
            dtCash.Columns.Add("NAME", typeof(string));
            dtCash.Columns.Add("AMOUNT", typeof(decimal));
            dtCash.Columns.Add("COUNT", typeof(int));
            dtCash.Columns.Add("GB1", typeof(string));

            dtCash.Rows.Clear();
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "CASHTABLE");
            if (!bResult) return false;
            int Found = 0;
            string sCat = "";
            string sDesc = "";
            if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
            {
                for (int j = 0; j < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; j++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[j];

                    string MY_EMP_NO = dr["EMP_NO"].ToString().Trim();
                    string MY_BANK_ID = dr["BANK_ID"].ToString().Trim().ToUpper();
                    decimal MY_AMOUNT = decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                    string MY_GB1 = dr["GB1"].ToString().Trim();
                    // balance and CHKDUP are reset for every source row. balance holds the total
                    // this employee's own bucket would reach, and CHKDUP marks a bank row that
                    // follows another row of the same employee.
                    decimal balance;
                    balance = 0;
                    int CHKDUP = 0;
                    // CHKDUP becomes 1 for an id accepted by ConvertBankID when CASHTABLE has rows
                    // for this employee and group and the immediately preceding source row has the
                    // same employee number. With the sort above, that is any such row that is not
                    // the employee's first row. The BANK update later skips the COUNT increase for
                    // it.
                    if (ConvertBankID(MY_BANK_ID))
                    {
                        DataRow[] oddddd = DbConn.dbDataSet.Tables["CASHTABLE"].Select("EMP_NO='" + EscapeSqlValue(MY_EMP_NO) + "' and GB1='" + EscapeSqlValue(MY_GB1) + "'");
                        if (oddddd.Length > 0 && j > 0 && DbConn.dbDataSet.Tables["CASHTABLE"].Rows[j - 1]["EMP_NO"].ToString().Trim() == MY_EMP_NO)
                        {
                            CHKDUP++;
                        }
                    }
                    if (MY_BANK_ID == "CASH" || MY_BANK_ID == "CHEQ")
                    {
                        DataRow[] drr = null;
                        // drMyBalance looks for a CASH or CHEQ bucket this employee created in
                        // this group, and adding the current amount to it gives balance. Below
                        // zero, the amount goes to the group's OTHER bucket instead; with no such
                        // bucket, balance is 0 and the named bucket is used. Example: E1's CASH
                        // bucket holds 100 and E1's next CASH row is -150, so balance is -50 and
                        // the -150 goes to OTHER.
                        DataRow[] drMyBalance = dtCash.Select("EMP_NO ='" + EscapeSqlValue(MY_EMP_NO) + "' and NAME='" + MY_BANK_ID + "' and GB1='" + EscapeSqlValue(MY_GB1) + "'");
                        if (drMyBalance.Length > 0)
                        {
                            balance = decimal.Parse(drMyBalance[0]["AMOUNT"].ToString()) + MY_AMOUNT;
                        }
                        else
                        {
                            balance = 0;
                        }
                        if (balance < 0)
                            drr = dtCash.Select("NAME='OTHER' and GB1='" + EscapeSqlValue(MY_GB1) + "'");
                        else
                            drr = dtCash.Select("NAME='" + MY_BANK_ID + "' and GB1='" + EscapeSqlValue(MY_GB1) + "'");

                        // When no target bucket exists, a positive amount opens the named bucket
                        // with COUNT 1, and a zero or negative amount opens it at zero. Found
                        // stays 0 in this method, so each new group also gets BANK, the other cash
                        // or cheque row and OTHER, with OTHER taking a non-positive amount and
                        // COUNT 1.
                        if (drr.Length == 0)
                        {
                            DataRow drc = null;

                            if ((MY_BANK_ID == "CHEQ" || MY_BANK_ID == "CASH") && MY_AMOUNT > 0)
                            {
                                drc = dtCash.NewRow();
                                drc["EMP_NO"] = MY_EMP_NO;
                                drc["NAME"] = MY_BANK_ID;
                                drc["AMOUNT"] = MY_AMOUNT;
                                drc["COUNT"] = 1;
                                drc["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc);
                            }
                            else
                            {
                                drc = dtCash.NewRow();
                                drc["EMP_NO"] = MY_EMP_NO;
                                drc["NAME"] = MY_BANK_ID;
                                drc["AMOUNT"] = 0;
                                drc["COUNT"] = 0;
                                drc["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc);
                            }
                            if (Found == 0)
                            {
                                DataRow drc2 = null;
                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                drc2["NAME"] = "BANK";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);

                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                if (MY_BANK_ID == "CASH") drc2["NAME"] = "CHEQ"; else if (MY_BANK_ID == "CHEQ") drc2["NAME"] = "CASH";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);

                                if ((MY_BANK_ID == "CHEQ" || MY_BANK_ID == "CASH") && MY_AMOUNT > 0)
                                {
                                    drc2 = dtCash.NewRow();
                                    drc2["EMP_NO"] = MY_EMP_NO;
                                    drc2["NAME"] = "OTHER";
                                    drc2["AMOUNT"] = 0;
                                    drc2["COUNT"] = 0;
                                    drc2["GB1"] = MY_GB1;
                                    dtCash.Rows.Add(drc2);
                                }
                                else
                                {
                                    drc2 = dtCash.NewRow();
                                    drc2["EMP_NO"] = MY_EMP_NO;
                                    drc2["NAME"] = "OTHER";
                                    drc2["AMOUNT"] = MY_AMOUNT;
                                    drc2["COUNT"] = 1;
                                    drc2["GB1"] = MY_GB1;
                                    dtCash.Rows.Add(drc2);
                                }
                            }
                        }

                        // The first target bucket takes the amount, and COUNT always rises by one
                        // here. If the bucket total then drops below zero, its whole amount and
                        // count move onto the group's first OTHER row and the bucket resets to
                        // zero. A CASH bucket created by another employee at 30 with COUNT 1 that
                        // receives -50 ends at 0 and 0, while OTHER gains -20 and 2.
                        foreach (DataRow dr1 in drr)
                        {
                            dr1["AMOUNT"] = decimal.Parse(dr1["AMOUNT"].ToString()) + MY_AMOUNT;
                            dr1["COUNT"] = int.Parse(dr1["COUNT"].ToString()) + 1;
                            if (decimal.Parse(dr1["AMOUNT"].ToString()) < 0)
                            {
                                decimal amount;
                                amount = 0;
                                int count = 0;
                                drr = dtCash.Select("NAME='OTHER' and GB1='" + EscapeSqlValue(MY_GB1) + "'");
                                amount = decimal.Parse(dr1["AMOUNT"].ToString());
                                count = Convert.ToInt32(dr1["COUNT"].ToString());
                                dr1["AMOUNT"] = 0;
                                dr1["COUNT"] = 0;
                                drr[0]["AMOUNT"] = decimal.Parse(drr[0]["AMOUNT"].ToString()) + amount;
                                drr[0]["COUNT"] = int.Parse(drr[0]["COUNT"].ToString()) + count;
                            }
                            break;
                        }
                    }

                    // Ids accepted by ConvertBankID use the same balance test against a BANK
                    // bucket this employee created. The BANK bucket update has no transfer to
                    // OTHER when its total turns negative.
                    if (MY_BANK_ID != "CASH" && MY_BANK_ID != "CHEQ" && ConvertBankID(MY_BANK_ID)) //その他の場合には
                    {
                        DataRow[] dr1 = null;
                        DataRow[] drBankBalance = dtCash.Select("EMP_NO ='" + EscapeSqlValue(MY_EMP_NO) + "' and NAME='BANK' and GB1='" + EscapeSqlValue(MY_GB1) + "'");
                        if (drBankBalance.Length > 0)
                        {
                            balance = decimal.Parse(drBankBalance[0]["AMOUNT"].ToString()) + MY_AMOUNT;
                        }
                        else
                        {
                            balance = 0;
                        }
                        if (balance < 0)
                            dr1 = dtCash.Select("NAME='OTHER' and GB1='" + EscapeSqlValue(MY_GB1) + "'");
                        else
                            dr1 = dtCash.Select("NAME='BANK' and GB1='" + EscapeSqlValue(MY_GB1) + "'");

                        if (dr1.Length == 0)
                        {
                            DataRow dr5 = null;
                            // Inside this branch ConvertBankID has already returned true, so the
                            // test reduces to a positive amount. A positive first amount opens
                            // BANK with COUNT 1; otherwise BANK opens at zero and, for a new
                            // group, OTHER takes the amount.
                            if ((MY_BANK_ID == "BANK" || ConvertBankID(MY_BANK_ID)) && MY_AMOUNT > 0)
                            {
                                dr5 = dtCash.NewRow();
                                dr5["EMP_NO"] = MY_EMP_NO;
                                dr5["NAME"] = "BANK";
                                dr5["AMOUNT"] = MY_AMOUNT;
                                dr5["COUNT"] = 1;
                                dr5["GB1"] = MY_GB1;
                                dtCash.Rows.Add(dr5);
                            }
                            else
                            {
                                dr5 = dtCash.NewRow();
                                dr5["EMP_NO"] = MY_EMP_NO;
                                dr5["NAME"] = "BANK";
                                dr5["AMOUNT"] = 0;
                                dr5["COUNT"] = 0;
                                dr5["GB1"] = MY_GB1;
                                dtCash.Rows.Add(dr5);
                            }
                            if (Found == 0)
                            {
                                DataRow drc2 = null;
                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                drc2["NAME"] = "CASH";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);

                                drc2 = dtCash.NewRow();
                                drc2["EMP_NO"] = MY_EMP_NO;
                                drc2["NAME"] = "CHEQ";
                                drc2["AMOUNT"] = 0;
                                drc2["COUNT"] = 0;
                                drc2["GB1"] = MY_GB1;
                                dtCash.Rows.Add(drc2);

                                if ((MY_BANK_ID == "BANK" || ConvertBankID(MY_BANK_ID)) && MY_AMOUNT > 0)
                                {
                                    drc2 = dtCash.NewRow();
                                    drc2["EMP_NO"] = MY_EMP_NO;
                                    drc2["NAME"] = "OTHER";
                                    drc2["AMOUNT"] = 0;
                                    drc2["COUNT"] = 0;
                                    drc2["GB1"] = MY_GB1;
                                    dtCash.Rows.Add(drc2);
                                }
                                else
                                {
                                    drc2 = dtCash.NewRow();
                                    drc2["EMP_NO"] = MY_EMP_NO;
                                    drc2["NAME"] = "OTHER";
                                    drc2["AMOUNT"] = MY_AMOUNT;
                                    drc2["COUNT"] = 1;
                                    drc2["GB1"] = MY_GB1;
                                    dtCash.Rows.Add(drc2);
                                }
                            }
                        }
                        // AMOUNT always takes the current row. COUNT stays unchanged when CHKDUP
                        // is set, so a bank row that directly follows another row of the same
                        // employee adds money but not headcount.
                        foreach (DataRow dr2 in dr1)
                        {
                            dr2["AMOUNT"] = decimal.Parse(dr2["AMOUNT"].ToString()) + MY_AMOUNT;
                            if (CHKDUP > 0)
                                dr2["COUNT"] = int.Parse(dr2["COUNT"].ToString());
                            else
                                dr2["COUNT"] = int.Parse(dr2["COUNT"].ToString()) + 1;
                            break;
                        }
                    }

                    // Rows not accepted as bank ids go to OTHER exactly as in the first method,
                    // counting only employees other than the bucket's creator.
                    if (MY_BANK_ID != "CASH" && MY_BANK_ID != "CHEQ" && !ConvertBankID(MY_BANK_ID)) //その他の場合には
                    {
                        DataRow[] dr3 = dtCash.Select("GB1='" + EscapeSqlValue(MY_GB1) + "' and NAME='OTHER'");
                        if (dr3.Length == 0)
                        {
                            DataRow dr10 = dtCash.NewRow();
                            dr10["EMP_NO"] = MY_EMP_NO;
                            dr10["NAME"] = "OTHER";
                            dr10["AMOUNT"] = MY_AMOUNT;
                            dr10["COUNT"] = 1;
                            dr10["GB1"] = MY_GB1;
                            dtCash.Rows.Add(dr10);

                            if (Found == 0)
                            {
                                DataRow dr12 = null;
                                dr12 = dtCash.NewRow();
                                dr12["EMP_NO"] = MY_EMP_NO;
                                dr12["NAME"] = "BANK";
                                dr12["AMOUNT"] = 0;
                                dr12["COUNT"] = 0;
                                dr12["GB1"] = MY_GB1;
                                dtCash.Rows.Add(dr12);

                                dr12 = dtCash.NewRow();
                                dr12["EMP_NO"] = MY_EMP_NO;
                                dr12["NAME"] = "CASH";
                                dr12["AMOUNT"] = 0;
                                dr12["COUNT"] = 0;
                                dr12["GB1"] = MY_GB1;
                                dtCash.Rows.Add(dr12);

                                dr12 = dtCash.NewRow();
                                dr12["EMP_NO"] = MY_EMP_NO;
                                dr12["NAME"] = "CHEQ";
                                dr12["AMOUNT"] = 0;
                                dr12["COUNT"] = 0;
                                dr12["GB1"] = MY_GB1;
                                dtCash.Rows.Add(dr12);
                            }

                        }
                        foreach (DataRow dr4 in dr3)
                        {
                            dr4["AMOUNT"] = decimal.Parse(dr4["AMOUNT"].ToString()) + MY_AMOUNT;
                            if (MY_EMP_NO.Trim() != dr4["EMP_NO"].ToString().Trim()) dr4["COUNT"] = int.Parse(dr4["COUNT"].ToString()) + 1;
                            break;
                        }
                    }
                }
            }
            sCat = "";
            sDesc = "";

            // Same category mapping as in the first method.
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT") { sCat = "DEP"; }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COST_CENTRE") { sCat = "CST"; }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY") { sCat = "CAT"; }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY") { sCat = "CPY"; }

            for (int k = 0; k < dtCash.Rows.Count; k++)
            {
                DataRow dr = dtCash.Rows[k];

                if (sCat == "DEP" || sCat == "CST" || (sCat == "CAT"))
                {
                    sDesc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim(), sCat);
                }

                if (sCat == "CPY")
                {
                    sDesc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim());
                }
                // Unlike the first method, a space separates code and description, giving D01
                // (Sales).
                if (itemPayroll.GB1.Trim() != "")
                {
                    dr["GB1"] = dr["GB1"].ToString().Trim() + " (" + sDesc + ")";
                }
            }

            // Sorting by NAME and copying with ToTable puts the buckets in the order BANK, CASH,
            // CHEQ, OTHER. The sorted copy, not dtCash as built, is what enters the data set.
            DataView dataView = new DataView(dtCash);
            dataView.Sort = "NAME";

            dtCash = dataView.ToTable();
            DbConn.dbDataSet.Tables.Add(dtCash);
            return true;
        }


        /// <summary>
        /// Turns a yyyyMM period into the first instant of that month as yyyy-MM-dd HH:mm:ss text:
        /// 202403 gives 2024-03-01 00:00:00. sPeriod needs at least six characters or Substring
        /// throws, and a non-numeric month makes int.Parse throw. A month outside 1 to 12 matches
        /// no case, so the digits come back unchanged: 202413 gives 202413.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            string sYear, sMonth;
            sYear = sPeriod.Substring(0, 4);
            sMonth = sPeriod.Substring(4, 2);

            int iMonth = int.Parse(sMonth);
            switch (iMonth)
            {
                case 1: sMonth = "-01-01 00:00:00"; break;
                case 2: sMonth = "-02-01 00:00:00"; break;
                case 3: sMonth = "-03-01 00:00:00"; break;
                case 4: sMonth = "-04-01 00:00:00"; break;
                case 5: sMonth = "-05-01 00:00:00"; break;
                case 6: sMonth = "-06-01 00:00:00"; break;
                case 7: sMonth = "-07-01 00:00:00"; break;
                case 8: sMonth = "-08-01 00:00:00"; break;
                case 9: sMonth = "-09-01 00:00:00"; break;
                case 10: sMonth = "-10-01 00:00:00"; break;
                case 11: sMonth = "-11-01 00:00:00"; break;
                case 12: sMonth = "-12-01 00:00:00"; break;
            }

            return sYear + sMonth;
        }

        /// <summary>
        /// Returns the last day of the period's month as yyyy-MM-dd with no time part, using
        /// DateTime.IsLeapYear for February: 202402 gives 2024-02-29 and 202302 gives 2023-02-28.
        /// The year is parsed as well, so the first four characters must be numeric too. An
        /// unmatched month returns the digits unchanged, as in GetBeginDate.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            string sYear, sMonth;
            sYear = sPeriod.Substring(0, 4);
            sMonth = sPeriod.Substring(4, 2);
            int iYear = int.Parse(sYear);
            int iMonth = int.Parse(sMonth);

            switch (iMonth)
            {
                case 1: sMonth = "-01-31"; break;
                case 2:
                    if (DateTime.IsLeapYear(iYear))
                        sMonth = "-02-29";
                    else
                        sMonth = "-02-28";
                    break;
                case 3: sMonth = "-03-31"; break;
                case 4: sMonth = "-04-30"; break;
                case 5: sMonth = "-05-31"; break;
                case 6: sMonth = "-06-30"; break;
                case 7: sMonth = "-07-31"; break;
                case 8: sMonth = "-08-31"; break;
                case 9: sMonth = "-09-30"; break;
                case 10: sMonth = "-10-31"; break;
                case 11: sMonth = "-11-30"; break;
                case 12: sMonth = "-12-31"; break;
            }
            return sYear + sMonth;
        }

        /// <summary>
        /// Fills an employee-count table by calling a stored procedure with named parameters
        /// instead of building SQL text. It returns true whenever no exception is thrown and adds
        /// the result under sTableName.
        /// </summary>
        public bool OpenEmpCountbyPeriod(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();

            string CAT1 = string.Empty;
            string CAT2 = string.Empty;

            // Unlike the bank methods, GB1 is compared untrimmed here and cost centre must be
            // spelled COSTCENTER. Company maps to COM rather than CPY, and any other value leaves
            // both category parameters empty. CAT1 and CAT2 always carry the same code.
            if (itemPayroll.GB1 == "COSTCENTER") { CAT1 = "CST"; CAT2 = "CST"; }
            else if (itemPayroll.GB1 == "CATEGORY") { CAT1 = "CAT"; CAT2 = "CAT"; }
            else if (itemPayroll.GB1 == "DEPARTMENT") { CAT1 = "DEP"; CAT2 = "DEP"; }
            else if (itemPayroll.GB1 == "COMPANY") { CAT1 = "COM"; CAT2 = "COM"; }

            // The same period is passed as the login period and as both ends of the range, so the
            // range covers a single period.
            dicParams.Add("@LOGINPERIOD", itemPayroll.Period);
            dicParams.Add("@PERIODFROM", itemPayroll.Period);
            dicParams.Add("@PERIODTO", itemPayroll.Period);
            dicParams.Add("@EMPLOYEEFROM", itemPayroll.EmpNoFrom);
            dicParams.Add("@EMPLOYEETO", itemPayroll.EmpNoTo);
            // Single quotes are stripped from the cycle value before it is passed.
            dicParams.Add("@Cycle", itemPayroll.Cycle.Replace("'",""));
            dicParams.Add("@DATETYPE", "");
            dicParams.Add("@CAT1", CAT1);
            dicParams.Add("@CAT2", CAT2);
            dicParams.Add("@GB1", "");
            dicParams.Add("@GB2", "");
            dicParams.Add("@ORDERBY", "");
            // The hide-wage setting and the X and U filter fragments come from ReportEngine.
            // UQuery receives a mapping from the two EMPLOYEE company column names to P.COMPANY.
            dicParams.Add("@HIDEWAGE", ReportEngine.HideWage());
            dicParams.Add("@XQUERY", ReportEngine.XQuery());
            dicParams.Add("@UQUERY", ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P.COMPANY" } }));
            dicParams.Add("@IsEncrypt", PayrollSession.IsEncrypt);
            dicParams.Add("@Department", itemPayroll.DepFromTo);
            // The session must hold ExcludeZeroStaff, since ToString is called on it directly.
            // Only the value 1 turns the option on; anything else is sent as 0.
            dicParams.Add("@ExcludeZeroStaff", HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1" ? "1" : "0");
            dicParams.Add("@showOCU", "");
            dicParams.Add("@ReportType", "");
            // IsNewMethod picks New_Payroll_EmployeeCount, which alone also receives @UserId, over
            // Payroll_EmployeeCount.
            if (IsNewMethod) dicParams.Add("@UserId", PayrollSession.sUserId);

            DataTable dtEmpCount = new DataTable(sTableName);
            // The procedure's result reaches dtEmpCount through the ref argument before the table
            // is added to the data set.
            if (IsNewMethod) DbConn.ExecuteStoredProcedure("New_Payroll_EmployeeCount", ref dtEmpCount, dicParams);
            else DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount", ref dtEmpCount, dicParams);
            DbConn.dbDataSet.Tables.Add(dtEmpCount);

            return true;
        }
    }
}
