/*
 * Turns one payroll period's transaction rows into the DataTables behind a payroll report grouped
 * by one or, through the GB2 wrapper, two employee groupings. OpenTrxTableByGB1 loads the rows
 * into GB1Temp and maps them in a first pass into earning rows, keyed by employee, earning label,
 * group and earning id. It then merges year-to-date wage sums and walks GB1Temp again to place
 * deductions and net pay beside those earnings. Next it runs a per-group totals query and stops if
 * any selected employee's transactions lack a group value. Last, it builds per-group and overall
 * allowance/deduction tables and a stored-procedure company total. Results land in
 * DbConn.dbDataSet under caller-supplied names; a failed step ends the method with false, the
 * error text left in DbConn.ErrMsg and in most cases copied to ErrMsg.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;

using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollCore;

using TS;
namespace Lorrerex.eSolution.ePayroll.Adapters {
    public partial class PayrollAdapter
    {
        // Set by the payroll report page (ReportFlex PayRollIndex) for multi-currency amounts.
        public MultiCurrencyFAMOUNTHelper MultiCurrencyHelper { get; set; }

        /// <summary>
        /// The second group-by load (both groupings chosen on the payroll report): the first group-by load, its rows
        /// read by both groupings, each row given its employee's second group (GB2) as well.
        /// </summary>
        public bool OpenTrxTableByGB2(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll,
                                   string sTableName, string sTotalTableName, string sADTableName, string sCampanyTotalTable, string sADTotalTable, string ZeroEMP)
        {
            // Passing "GB2" as reportGB is what separates this from a plain GB1 call. It turns on
            // the final step that copies each employee's GB2 value from GB1Temp onto the report
            // rows, and it is also handed to getGBTempSQL. GB1Temp must then contain a GB2 column,
            // because that stamping step reads it by name.
            return OpenTrxTableByGB1(ref DbConn, bWithTrans, itemPayroll, sTableName, sTotalTableName, sADTableName, sCampanyTotalTable, sADTotalTable, ZeroEMP, "GB2");
        }


        /// <summary>
        /// Returns true once the report tables sit in DbConn.dbDataSet. These are the sorted
        /// earning/deduction table built from the sTableName schema below, sTotalTableName with
        /// per-group sums, sADTableName with allowances and deductions per group,
        /// sCampanyTotalTable filled by a stored procedure, and sADTotalTable with allowances and
        /// deductions over all groups. ZeroEMP is SQL text used when the session's ExcludeZeroStaff
        /// flag is "1". The method reads EPayrollToken, ExcludeZeroStaff and Param3 from
        /// HttpContext.Current.Session, so it needs a live web request with those entries present.
        /// </summary>
        public bool OpenTrxTableByGB1(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll,
                                   string sTableName, string sTotalTableName, string sADTableName, string sCampanyTotalTable, string sADTotalTable, string ZeroEMP, string reportGB = "GB1")
        {
            // Loads the excluded wage pay codes used in the NOT IN filters further down. The text
            // is spliced straight in front of quoted literals in those lists, so it has to be
            // empty or a list of quoted codes ending in a comma, such as 'A','B', for the SQL to
            // stay valid. A lookup failure shows up in DbConn.ErrMsg, not in a return value.
            this.sPaycode_Wages = this.GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "") return false;

            string sSQlRow = string.Empty;
            // Gets the row query for GB1Temp from getGBTempSQL; reportGB tells it which grouping
            // mode is wanted. The passes below read EMPCODE, TRANSTYPE, DESC, PAYCODE, DAY, HOUR,
            // NPL_Freq, AMT_EE, AMT_ER, GB1, EARNING_ID and PAYCODE_SORT from it by name, plus
            // SORTING for Singapore RESTDAY rows, so the query must return those columns.
            sSQlRow = getGBTempSQL(itemPayroll, ZeroEMP, reportGB);
            
            // IsNewMethod points the query at P_HTRX_TEMP. Replace works on plain substrings, so
            // every occurrence is redirected, including the "P_HTRX." column prefixes. The same
            // replace is repeated after each later query is built, not done once here.
            if (IsNewMethod)
                sSQlRow = sSQlRow.Replace("P_HTRX", "P_HTRX_TEMP");
            // The rows stay in DbConn.dbDataSet as GB1Temp and are read three times: by the
            // earning pass, the deduction pass and the GB2 stamping.
            bool b = DbConn.OpenTable(sSQlRow, bWithTrans, "GB1Temp");
            if (!b)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Sets up the per-employee report row layout. An employee gets several rows, and each
            // row can hold one earning line (EARNING/AMOUNT1) and one deduction line
            // (DEDUCTION/AMOUNT2), so earnings and deductions print side by side. ID carries the
            // sort ordinal from the constants below. GB1/GB2 carry the group codes, which are
            // later extended with their descriptions.
            DataTable dtb = new DataTable(sTableName);
            dtb.Columns.Add("EMPCODE", typeof(string));
            dtb.Columns.Add("PERIOD", typeof(string));
            dtb.Columns.Add("DAY", typeof(decimal));
            dtb.Columns.Add("HOURS", typeof(decimal));
            dtb.Columns.Add("EARNING", typeof(string));
            dtb.Columns.Add("AMOUNT1", typeof(decimal));
            dtb.Columns.Add("DEDUCTION", typeof(string));
            dtb.Columns.Add("NPL_Freq", typeof(string));
            dtb.Columns.Add("AMOUNT2", typeof(decimal));
            dtb.Columns.Add("NETPAY", typeof(decimal));
            dtb.Columns.Add("DEPARTMENT", typeof(string));
            dtb.Columns.Add("COSTCENTER", typeof(string));
            dtb.Columns.Add("CATEGORY", typeof(string));
            dtb.Columns.Add("COMPANY", typeof(string));
            dtb.Columns.Add("GB1", typeof(string));
            dtb.Columns.Add("GB2", typeof(string));
            dtb.Columns.Add("ID", typeof(int));

            // These six columns are added without a type, so they are string columns.
            dtb.Columns.Add("INTSORT");
            dtb.Columns.Add("PAYCODE_SORT");
            dtb.Columns.Add("TRANSTYPE");
            dtb.Columns.Add("AMT_EE");
            dtb.Columns.Add("AMT_ER");
            dtb.Columns.Add("EARNING_ID");
            dtb.Rows.Clear();
            // The key is EMPCODE + EARNING + GB1 + EARNING_ID. It lets the YTD merge use
            // Rows.Find, but Rows.Add throws ConstraintException if two mapped rows share all four
            // values, and none of the four may be null. GB1 is written as "" when no grouping is
            // chosen, which keeps that column non-null.
            dtb.PrimaryKey = new DataColumn[] { dtb.Columns["EMPCODE"]
                                                , dtb.Columns["EARNING"]
                                                , dtb.Columns["GB1"]
                                                , dtb.Columns["EARNING_ID"] };

            // Clone copies dtb's columns, key and TableName but no rows. When GB1Temp is empty the
            // passes below are skipped, and this empty clone is the table that gets published.
            DataTable newDTB = new DataTable();
            newDTB = dtb.Clone();
            newDTB.Rows.Clear();


            DataRow drList = null;
            // The earning pass, YTD merge, sorting and deduction pass all run only when GB1Temp
            // has rows.
            if (DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count > 0)
            {
                string sEmpCode, sTransType;
                string sDescription;
                string sNPL_Freq;
                decimal dFrequency, dFrequency_Hour;
                decimal dAmtEE, dAmtER;
                string sGB1, sEarningID;
                string sPaycodeSort;

                // Sort ordinals written into ID. Basic pay gets 0 and comes first, then normal
                // earnings 1, gross 2, CPF wage 3, and employer shares of CPFEMP, JKN, JMP and
                // SOCSO 4. After those come SDF 5, CPF ordinary and additional wages 6 and 7,
                // additional earned wages 8, overtime 9, NPL 10 and FWL 12. MSO gets 99 and comes
                // last. No ordinal 11 is assigned.
                int Sort_BasicPay = 0;
                int Sort_NormalWage = 1;
                int Sort_GrossWages = 2;
                int Sort_LeviableWages = 3;
                int Sort_ManualCPFEmpr = 4;
                int Sort_ManualCPFEmp = 5;
                int Sort_CPFOW = 6;
                int Sort_CPFAW = 7;
                int Sort_ActualAWEarned = 8;
                int Sort_OTAmount = 9;
                int Sort_NPAmount = 10;
                int Sort_SDF = 12;
                int Sort_MSO = 99;

                // First pass: each GB1Temp row is turned into earning rows in dtb. The description
                // key and the sign of the amount decide the label, the ID, and whether AMT_EE or
                // AMT_ER goes into AMOUNT1. Negative amounts of generic codes and net pay are left
                // for the second pass.
                foreach (DataRow drPeriod in DbConn.dbDataSet.Tables["GB1Temp"].Rows)
                {
                    // A fresh PayrollProfileItem is used per row as scratch space for label, sort
                    // and amount, so nothing carries over between rows.
                    PayrollProfileItem profile = new PayrollProfileItem();
                    sEmpCode = drPeriod["EMPCODE"].ToString().Trim();
                    sTransType = drPeriod["TRANSTYPE"].ToString().Trim();
                    // Picks the description key. ALLOW rows with a non-blank DESC use that DESC,
                    // and every other row uses its PAYCODE; the choice then passes through
                    // GetDesc. For example, a WAGES row with PAYCODE GROSS_WAGE is keyed by
                    // GetDesc("GROSS_WAGE"), while an ALLOW row with DESC "Meal" is keyed by
                    // GetDesc("Meal"). The code comparisons below match this key exactly and
                    // case-sensitively.
                    sDescription = GetDesc(drPeriod["DESC"].ToString().Trim() == "" || sTransType != "ALLOW" ? drPeriod["PAYCODE"].ToString().Trim() : drPeriod["DESC"].ToString().Trim());

                    // Blank text becomes 0, or "" for NPL_Freq. Any other text must parse as a
                    // number under the current culture, or Convert.ToDecimal / decimal.Parse
                    // throws FormatException out of the method.
                    dFrequency = drPeriod["DAY"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(drPeriod["DAY"].ToString().Trim());
                    dFrequency_Hour = drPeriod["HOUR"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(drPeriod["HOUR"].ToString().Trim());
                    sNPL_Freq = drPeriod["NPL_Freq"].ToString().Trim() == "" ? "" : drPeriod["NPL_Freq"].ToString().Trim();
                    dAmtEE = drPeriod["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(drPeriod["AMT_EE"].ToString().Trim());
                    dAmtER = drPeriod["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(drPeriod["AMT_ER"].ToString().Trim());
                    // GB1 is taken from the row only when a first grouping is chosen; otherwise ""
                    // puts all of an employee's lines under one group value.
                    sGB1 = itemPayroll.GB1.Trim() == "" ? "" : drPeriod["GB1"].ToString().Trim();
                    sEarningID = drPeriod["EARNING_ID"].ToString().Trim();
                    sPaycodeSort = drPeriod["PAYCODE_SORT"].ToString().Trim();

                    // Codes in this list produce no row in either pass. The second pass uses the
                    // same list plus GROSS_WAGE and CPF_WAGE.
                    if (sDescription != "VOLCPF"
                        && sDescription != "HOURLY_RATE"
                        && sDescription != "NPL_AMT"
                        && sDescription != "ABSENT_AMT"
                        && sDescription != "BASICNVC"
                        && sDescription != "TOTAL_ALLOWANCE"
                        && sDescription != "TOTAL_DEDUCTION"
                        && sDescription != "TOTAL_CPF"
                        && sDescription != "LATENESS_AMT"
                        && sDescription != "ANLV_YTD" && sDescription != "TOTAL_NPL" && sDescription != "DAILY_RATE" && sDescription != "OTAMT"
                        && sDescription != "BANKAMT" && sDescription != "CASHAMT" && sDescription != "CHEQAMT"
                        && sDescription != "SHIFTAMT"
                        && sDescription != "SICKLV_YTD" && sDescription != "ANLV_YTD"
                        )
                    {
                        // Generic earnings path. The codes that have their own block below (BASIC,
                        // SDF, CPFEMP, NETT_WAGE, FWL, ANLV_BAL, JKN, JMP) are kept out, so they
                        // do not also appear under their raw name. SOCSO is not in this list, so a
                        // positive SOCSO employee amount gets a generic row here as well as any
                        // "Employer SOCSO" row added further down. The two labels differ, so their
                        // keys do not clash.
                        if (sDescription != "BASIC"
                            && sDescription != "SDF"
                            && sDescription != "CPFEMP"
                            && sDescription != "NETT_WAGE"
                            && sDescription != "FWL"
                            && sDescription != "ANLV_BAL"
                            && sDescription != "JKN"
                            && sDescription != "JMP")
                        {
                            // Positive employee amounts become earning rows, and the branch order
                            // matters. GROSS_WAGE and CPF_WAGE are tested first, then any key
                            // longer than two characters starting with "OT", then any key longer
                            // than three starting with "NPL". For example, "OT15" gets ID 9, while
                            // a bare "OT" is too short and falls through to the normal-wage branch
                            // with ID 1.
                            if (dAmtEE > 0)
                            {
                                profile.AmtEE = dAmtEE;
                                if (sDescription == "GROSS_WAGE")
                                {
                                    profile.Earning = "Gross Salary";
                                    profile.Descr = profile.Earning;
                                    profile.Sort = Sort_GrossWages;
                                }
                                else if (sDescription == "CPF_WAGE")
                                {
                                    // The label depends on itemPayroll.Country: INDONESIA shows
                                    // "Taxable Income", any other country "CPF Wage"; the ordinal
                                    // is 3 either way.
                                    profile.Earning = itemPayroll.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage";
                                    profile.Descr = profile.Earning;
                                    profile.Sort = Sort_LeviableWages;
                                }
                                else if (sDescription.Length > 2 && sDescription.Substring(0, 2) == "OT")
                                {
                                    profile.Earning = sDescription;
                                    profile.Descr = profile.Earning;
                                    profile.Sort = Sort_OTAmount;
                                }
                                else if (sDescription.Length > 3 && sDescription.Substring(0, 3) == "NPL")
                                {
                                    profile.Earning = sDescription;
                                    profile.Descr = profile.Earning;
                                    profile.Sort = Sort_NPAmount;
                                }
                                else
                                {
                                    // Normal earnings have their underscores replaced with spaces,
                                    // so "MEAL_ALLOW" becomes "MEAL ALLOW" with ID 1. For RESTDAY
                                    // rows when PayrollSession.Country is SINGAPORE, the raw DESC
                                    // text is shown instead, and the ID is read from the row's
                                    // SORTING column. This test uses the session country, unlike
                                    // the itemPayroll.Country checks elsewhere.
                                    profile.Earning = sTransType == "RESTDAY" && PayrollSession.Country == "SINGAPORE" ? drPeriod["DESC"].ToString().Trim() : sDescription.Replace("_", " ");
                                    profile.Descr = profile.Earning;
                                    profile.Sort = Sort_NormalWage;
                                }

                                drList = dtb.NewRow();
                                drList["EMPCODE"] = sEmpCode;
                                drList["HOURS"] = dFrequency_Hour;
                                drList["DAY"] = dFrequency;
                                drList["NPL_Freq"] = sNPL_Freq;
                                drList["EARNING"] = profile.Earning;
                                drList["AMOUNT1"] = profile.AmtEE;
                                drList["GB1"] = sGB1;                                
                                // For the Singapore RESTDAY case SORTING must hold an integer;
                                // blank or non-numeric text makes Convert.ToInt32 throw.
                                drList["ID"] = (sTransType == "RESTDAY" && PayrollSession.Country == "SINGAPORE") ? Convert.ToInt32(drPeriod["SORTING"].ToString().Trim()) : profile.Sort;
                                drList["PAYCODE_SORT"] = sPaycodeSort;
                                drList["TRANSTYPE"] = sTransType;
                                drList["AMT_EE"] = dAmtEE;
                                drList["AMT_ER"] = dAmtER;
                                drList["EARNING_ID"] = sEarningID;
                                dtb.Rows.Add(drList);
                            }
                            else
                            {
                                // Handles zero or negative employee amounts, where only two cases
                                // add a row. GROSS_WAGE at 0 or below is shown as "Gross Salary"
                                // with ID 2, and CPF_WAGE when non-zero (negative here) is shown
                                // with ID 3. Other non-positive codes add nothing now; their
                                // negative amounts are picked up as deductions in the second pass.
                                profile.AmtEE = dAmtEE;
                                if (sDescription == "GROSS_WAGE")
                                {
                                    profile.Earning = "Gross Salary";
                                    profile.Descr = profile.Earning;
                                    profile.Sort = Sort_GrossWages;
                                }
                                if (sDescription == "CPF_WAGE")
                                {
                                    profile.Earning = itemPayroll.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage";
                                    profile.Descr = profile.Earning;
                                    profile.Sort = Sort_LeviableWages;
                                }
                                // The condition relies on profile.Earning having been set by one
                                // of the two tests just above. For any other code Earning stays
                                // unset, but the condition is false, so no row is built from it.
                                if ((profile.AmtEE != 0 && sDescription == "CPF_WAGE") || profile.AmtEE <= 0 && sDescription == "GROSS_WAGE")
                                {
                                    drList = dtb.NewRow();
                                    drList["EMPCODE"] = sEmpCode;
                                    drList["HOURS"] = dFrequency_Hour;
                                    drList["DAY"] = dFrequency;
                                    drList["NPL_Freq"] = sNPL_Freq;
                                    drList["EARNING"] = profile.Earning;
                                    drList["AMOUNT1"] = profile.AmtEE;
                                    drList["GB1"] = sGB1;                                   
                                    drList["ID"] = profile.Sort;
                                    drList["PAYCODE_SORT"] = sPaycodeSort;
                                    drList["TRANSTYPE"] = sTransType;
                                    drList["AMT_EE"] = dAmtEE;
                                    drList["AMT_ER"] = dAmtER;
                                    drList["EARNING_ID"] = sEarningID;
                                    dtb.Rows.Add(drList);
                                }
                            }
                        }

                        // A positive BASIC becomes "Basic Salary" with ID 0, the lowest ordinal.
                        // BASIC at zero or below produces no row in either pass, because the
                        // second pass also keeps BASIC out of its generic deduction path.
                        if (sDescription == "BASIC" && dAmtEE > 0)
                        {
                            profile.Earning = "Basic Salary";
                            profile.Descr = profile.Earning;
                            profile.AmtEE = dAmtEE;
                            profile.Sort = Sort_BasicPay;

                            drList = dtb.NewRow();
                            drList["EMPCODE"] = sEmpCode;
                            drList["HOURS"] = dFrequency_Hour;
                            drList["DAY"] = dFrequency;
                            drList["NPL_Freq"] = sNPL_Freq;
                            drList["EARNING"] = profile.Earning;
                            drList["AMOUNT1"] = profile.AmtEE;
                            drList["GB1"] = sGB1;                           
                            drList["ID"] = profile.Sort;
                            drList["PAYCODE_SORT"] = sPaycodeSort;
                            drList["TRANSTYPE"] = sTransType;
                            drList["AMT_EE"] = dAmtEE;
                            drList["AMT_ER"] = dAmtER;
                            drList["EARNING_ID"] = sEarningID;
                            dtb.Rows.Add(drList);
                        }

                        // SDF is reported from the employer amount: AMOUNT1 holds AMT_ER, labelled
                        // "Jaminan kesihatan JST" for INDONESIA and "SDF" otherwise, with ID 5. A
                        // row with a zero employer amount is skipped even if AMT_EE is set.
                        if (sDescription == "SDF" && dAmtER != 0)
                        {
                            profile.Earning = itemPayroll.Country == "INDONESIA" ? "Jaminan kesihatan JST" : sDescription;
                            profile.Descr = profile.Earning;
                            profile.AmtEE = dAmtER;
                            profile.Sort = Sort_ManualCPFEmp;

                            drList = dtb.NewRow();
                            drList["EMPCODE"] = sEmpCode;
                            drList["HOURS"] = profile.Hour;
                            drList["DAY"] = dFrequency;
                            drList["NPL_Freq"] = sNPL_Freq;
                            drList["EARNING"] = profile.Earning;
                            drList["AMOUNT1"] = profile.AmtEE;
                            drList["GB1"] = sGB1;                            
                            drList["ID"] = profile.Sort;
                            drList["PAYCODE_SORT"] = sPaycodeSort;
                            drList["TRANSTYPE"] = sTransType;
                            drList["AMT_EE"] = dAmtEE;
                            drList["AMT_ER"] = dAmtER;
                            drList["EARNING_ID"] = sEarningID;
                            dtb.Rows.Add(drList);
                        }

                        // A non-zero ANLV_BAL employee amount appears as "MSO" with ID 99, which
                        // places it after every other earning ordinal.
                        if (sDescription == "ANLV_BAL" && dAmtEE != 0)
                        {
                            profile.Earning = "MSO";
                            profile.Descr = profile.Earning;
                            profile.AmtEE = dAmtEE;
                            profile.Sort = Sort_MSO;

                            drList = dtb.NewRow();
                            drList["EMPCODE"] = sEmpCode;
                            drList["HOURS"] = profile.Hour;
                            drList["DAY"] = dFrequency;
                            drList["NPL_Freq"] = sNPL_Freq;
                            drList["EARNING"] = profile.Earning;
                            drList["AMOUNT1"] = profile.AmtEE;
                            drList["GB1"] = sGB1;
                            drList["ID"] = profile.Sort;
                            drList["PAYCODE_SORT"] = sPaycodeSort;
                            drList["TRANSTYPE"] = sTransType;
                            drList["AMT_EE"] = dAmtEE;
                            drList["AMT_ER"] = dAmtER;
                            drList["EARNING_ID"] = sEarningID;
                            dtb.Rows.Add(drList);
                        }

                        // Non-zero FWL employee amounts of either sign are kept. The label is
                        // "Function" for INDONESIA and "FWL" otherwise, and the ID is 12.
                        if (sDescription == "FWL" && dAmtEE != 0)
                        {
                            profile.Earning = itemPayroll.Country == "INDONESIA" ? "Function" : sDescription;
                            profile.Descr = profile.Earning;
                            profile.AmtEE = dAmtEE;
                            profile.Sort = Sort_SDF;

                            drList = dtb.NewRow();
                            drList["EMPCODE"] = sEmpCode;
                            drList["HOURS"] = profile.Hour;
                            drList["DAY"] = dFrequency;
                            drList["NPL_Freq"] = sNPL_Freq;
                            drList["EARNING"] = profile.Earning;
                            drList["AMOUNT1"] = profile.AmtEE;
                            drList["GB1"] = sGB1;                            
                            drList["ID"] = profile.Sort;
                            drList["PAYCODE_SORT"] = sPaycodeSort;
                            drList["TRANSTYPE"] = sTransType;
                            drList["AMT_EE"] = dAmtEE;
                            drList["AMT_ER"] = dAmtER;
                            drList["EARNING_ID"] = sEarningID;
                            dtb.Rows.Add(drList);
                        }

                        // Only the employer share of CPFEMP becomes an earning-side line:
                        // "Employer JHT" for INDONESIA, otherwise "Employer CPF", with ID 4 and
                        // AMOUNT1 = AMT_ER. The employee share is written as a deduction in the
                        // second pass.
                        if (sDescription == "CPFEMP")
                        {
                            if (dAmtER != 0)
                            {
                                profile.Earning = itemPayroll.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                                profile.Descr = profile.Earning;
                                profile.AmtEE = dAmtER;
                                profile.Sort = Sort_ManualCPFEmpr;

                                drList = dtb.NewRow();
                                drList["EMPCODE"] = sEmpCode;
                                drList["HOURS"] = profile.Hour;
                                drList["DAY"] = dFrequency;
                                drList["NPL_Freq"] = sNPL_Freq;
                                drList["EARNING"] = profile.Earning;
                                drList["AMOUNT1"] = profile.AmtEE;
                                drList["GB1"] = sGB1;                                
                                drList["ID"] = profile.Sort;
                                drList["PAYCODE_SORT"] = sPaycodeSort;
                                drList["TRANSTYPE"] = sTransType;
                                drList["AMT_EE"] = dAmtEE;
                                drList["AMT_ER"] = dAmtER;
                                drList["EARNING_ID"] = sEarningID;
                                dtb.Rows.Add(drList);
                            }
                        }



                        // INDONESIA only: the employer shares of JKN and JMP become "Employer JKN"
                        // and "Employer JP" with ID 4. Their PAYCODE_SORT is set to "CPFEMP"
                        // instead of the row's own value, so they carry the same pay-code sort
                        // value as the employer CPF line.
                        if (itemPayroll.Country == "INDONESIA")
                        {
                            if (dAmtER != 0)
                            {
                                if (sDescription == "JKN")
                                {
                                    profile.Earning = "Employer JKN";
                                    profile.Descr = profile.Earning;
                                    profile.AmtEE = dAmtER;
                                    profile.Sort = Sort_ManualCPFEmpr;

                                    drList = dtb.NewRow();
                                    drList["EMPCODE"] = sEmpCode;
                                    drList["HOURS"] = profile.Hour;
                                    drList["DAY"] = dFrequency;
                                    drList["NPL_Freq"] = sNPL_Freq;
                                    drList["EARNING"] = profile.Earning;
                                    drList["AMOUNT1"] = profile.AmtEE;
                                    drList["GB1"] = sGB1;                                   
                                    drList["ID"] = profile.Sort;
                                    drList["PAYCODE_SORT"] = "CPFEMP";
                                    drList["TRANSTYPE"] = sTransType;
                                    drList["AMT_EE"] = dAmtEE;
                                    drList["AMT_ER"] = dAmtER;
                                    drList["EARNING_ID"] = sEarningID;
                                    dtb.Rows.Add(drList);
                                }
                                if (sDescription == "JMP")
                                {
                                    profile.Earning = "Employer JP";
                                    profile.Descr = profile.Earning;
                                    profile.AmtEE = dAmtER;
                                    profile.Sort = Sort_ManualCPFEmpr;

                                    drList = dtb.NewRow();
                                    drList["EMPCODE"] = sEmpCode;
                                    drList["HOURS"] = profile.Hour;
                                    drList["DAY"] = dFrequency;
                                    drList["NPL_Freq"] = sNPL_Freq;
                                    drList["EARNING"] = profile.Earning;
                                    drList["AMOUNT1"] = profile.AmtEE;
                                    drList["GB1"] = sGB1;                                   
                                    drList["ID"] = profile.Sort;
                                    drList["PAYCODE_SORT"] = "CPFEMP";
                                    drList["TRANSTYPE"] = sTransType;
                                    drList["AMT_EE"] = dAmtEE;
                                    drList["AMT_ER"] = dAmtER;
                                    drList["EARNING_ID"] = sEarningID;
                                    dtb.Rows.Add(drList);
                                }
                            }
                        }

                        // Employer SOCSO share for any country, with ID 4; the employee share goes
                        // to the deduction side in the second pass.
                        if (sDescription == "SOCSO")
                        {
                            if (dAmtER != 0)
                            {
                                profile.Earning = "Employer SOCSO";
                                profile.Descr = profile.Earning;
                                profile.AmtEE = dAmtER;
                                profile.Sort = Sort_ManualCPFEmpr;

                                drList = dtb.NewRow();
                                drList["EMPCODE"] = sEmpCode;
                                drList["HOURS"] = profile.Hour;
                                drList["DAY"] = dFrequency;
                                drList["NPL_Freq"] = sNPL_Freq;
                                drList["EARNING"] = profile.Earning;
                                drList["AMOUNT1"] = profile.AmtEE;
                                drList["GB1"] = sGB1;                            
                                drList["ID"] = profile.Sort;
                                drList["PAYCODE_SORT"] = sPaycodeSort;
                                drList["TRANSTYPE"] = sTransType;
                                drList["AMT_EE"] = dAmtEE;
                                drList["AMT_ER"] = dAmtER;
                                drList["EARNING_ID"] = sEarningID;
                                dtb.Rows.Add(drList);
                            }
                        }
                    }
                }

                // Sums year-to-date wages per employee and grouping value from YTDEMPL for the
                // same period and cycle. Each amount column is wrapped by Query.Decrypt according
                // to PayrollSession.IsEncrypt. EARNING_ID is the constant 'YTD', which is the
                // value the merge below puts in its key lookups.
                sSQlRow = "select EMP_CODE,sum(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + ")CPFOWWAGE,\r\n" +
                        "sum(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + ")CPFAWWAGE,\r\n" +
                        "sum(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID,'YTD' AS EARNING_ID, \r\n";

                // COSTCENTER maps to the COST_CENTRE column. Any other GB1 value is used directly
                // as an EMPSERV column name, here and in the GROUP BY below, so GB1 has to name a
                // real column.
                if (itemPayroll.GB1 == "COSTCENTER")
                    sSQlRow += "COST_CENTRE as GB1 ";
                else
                    sSQlRow += "EMPSERV." + itemPayroll.GB1 + " as GB1 ";

                // Period and Cycle are spliced between single quotes, so their text becomes part
                // of the SQL as it stands.
                sSQlRow = sSQlRow + " from YTDEMPL,EMPSERV,EMPLOYEE where YTDEMPL.PERIOD=EMPSERV.PERIOD and YTDEMPL.EMP_CODE=EMPSERV.EMP_NO and YTDEMPL.EMP_CODE=EMPLOYEE.EMP_NO and YTDEMPL.PERIOD='" + itemPayroll.Period + "' and YTDEMPL.CYCLE in ('" + itemPayroll.Cycle + "') ";

                // The employee filter is switched on by EmpNoFrom but takes its list from
                // EmployeeIn, which must already be valid text for a SQL IN list.
                if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
                {
                    sSQlRow += "AND YTDEMPL.EMP_CODE IN (" + itemPayroll.EmployeeIn + ") ";
                }
                if (itemPayroll.DepFromTo != "")
                    sSQlRow = sSQlRow + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
                // Restricts to the company code on the session token; a blank code or "ALL" means
                // no restriction.
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    sSQlRow = sSQlRow + "and EMPSERV.COMPANY='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";
                if (itemPayroll.GB1 == "COSTCENTER")
                    sSQlRow += " group by EMP_CODE,COST_CENTRE";
                else
                    sSQlRow = sSQlRow + " group by EMP_CODE,EMPSERV." + itemPayroll.GB1.Trim();

                // A failed YTD query ends the method with false; the connection's error text is
                // then in DbConn.ErrMsg.
                b = DbConn.OpenTable(sSQlRow, bWithTrans, "YTD");
                if (!b)
                    return false;

                if (DbConn.dbDataSet.Tables["YTD"].Rows.Count > 0)
                {
                    DataRow drFind = null;

                    // Merges the YTD sums into dtb. Each of the three sums is used only when its
                    // text is neither blank nor exactly "0". A lookup first searches for a row
                    // with the same employee, label, group and EARNING_ID; on a match the sum is
                    // added to AMOUNT1. Otherwise a row is added with the column name as
                    // EARNING_ID and the fixed ordinal 6, 7 or 8.
                    foreach (DataRow drYTD in DbConn.dbDataSet.Tables["YTD"].Rows)
                    {
                        if (drYTD["CPFOWWAGE"].ToString().Trim() != "" && drYTD["CPFOWWAGE"].ToString() != "0")
                        {
                            // The Find key must list its four values in primary-key order:
                            // EMPCODE, EARNING, GB1, EARNING_ID.
                            drFind = dtb.Rows.Find(new object[] { drYTD["EMP_CODE"].ToString().Trim(), "CPF Ordinary Wages"
                                , drYTD["GB1"].ToString(), drYTD["EARNING_ID"].ToString() });

                            if (drFind == null)
                            {
                                drList = dtb.NewRow();
                                drList["EMPCODE"] = drYTD["EMP_CODE"].ToString().Trim();
                                drList["EARNING"] = "CPF Ordinary Wages";
                                drList["AMOUNT1"] = double.Parse(drYTD["CPFOWWAGE"].ToString().Trim());
                                drList["GB1"] = drYTD["GB1"].ToString().Trim();
                                drList["ID"] = Sort_CPFOW;
                                drList["PAYCODE_SORT"] = "CPFOWWAGE";
                                drList["EARNING_ID"] = "CPFOWWAGE";
                                dtb.Rows.Add(drList);
                            }
                            else
                            {
                                // The amounts are added as doubles and stored back into the
                                // decimal AMOUNT1 column, which converts the result.
                                drFind["AMOUNT1"] = double.Parse(drFind["AMOUNT1"].ToString()) + double.Parse(drYTD["CPFOWWAGE"].ToString());
                            }
                        }

                        if (drYTD["CPFAWWAGE"].ToString().Trim() != "" && drYTD["CPFAWWAGE"].ToString() != "0")
                        {
                            drFind = dtb.Rows.Find(new object[] { drYTD["EMP_CODE"].ToString().Trim(), "CPF Additional Wages"
                                , drYTD["GB1"].ToString(), drYTD["EARNING_ID"].ToString() });

                            if (drFind == null)
                            {
                                drList = dtb.NewRow();
                                drList["EMPCODE"] = drYTD["EMP_CODE"].ToString().Trim();
                                drList["EARNING"] = "CPF Additional Wages";
                                drList["AMOUNT1"] = double.Parse(drYTD["CPFAWWAGE"].ToString().Trim());
                                drList["GB1"] = drYTD["GB1"].ToString().Trim();
                                drList["ID"] = Sort_CPFAW;
                                drList["PAYCODE_SORT"] = "CPFAWWAGE";
                                drList["EARNING_ID"] = "CPFAWWAGE";
                                dtb.Rows.Add(drList);
                            }
                            else
                            {
                                drFind["AMOUNT1"] = double.Parse(drFind["AMOUNT1"].ToString()) + double.Parse(drYTD["CPFAWWAGE"].ToString());
                            }
                        }

                        if (drYTD["ACTUAL_AW_PAID"].ToString().Trim() != "" && drYTD["ACTUAL_AW_PAID"].ToString() != "0")
                        {
                            drFind = dtb.Rows.Find(new object[] { drYTD["EMP_CODE"].ToString().Trim(), "Additional Earned Wages"
                                , drYTD["GB1"].ToString(), drYTD["EARNING_ID"].ToString() });

                            if (drFind == null)
                            {
                                drList = dtb.NewRow();
                                drList["EMPCODE"] = drYTD["EMP_CODE"].ToString().Trim();
                                drList["EARNING"] = "Additional Earned Wages";
                                drList["AMOUNT1"] = double.Parse(drYTD["ACTUAL_AW_PAID"].ToString().Trim());
                                drList["GB1"] = drYTD["GB1"].ToString().Trim();
                                drList["ID"] = Sort_ActualAWEarned;
                                drList["PAYCODE_SORT"] = "ACTUAL_AW_PAID";
                                drList["EARNING_ID"] = "ACTUAL_AW_PAID";
                                dtb.Rows.Add(drList);
                            }
                            else
                            {
                                drFind["AMOUNT1"] = double.Parse(drFind["AMOUNT1"].ToString()) + double.Parse(drYTD["ACTUAL_AW_PAID"].ToString());
                            }
                        }
                    }
                }


                // ReportEngine.Sorting returns the table the rest of the method fills and
                // publishes; the dtb instance built above is not read again. All rows labelled
                // "NVC" are then removed from it.
                newDTB = ReportEngine.Sorting(dtb, "EMPCODE", "Earning");
                // Select returns an array snapshot, so deleting its rows one by one does not
                // disturb the iteration.
                DataRow[] arRow = newDTB.Select("EARNING = 'NVC'");

                for (int i = 0; i < arRow.Length; i++)
                {
                    arRow[i].Delete();
                }
                // AcceptChanges physically removes the deleted rows. Without it they would stay in
                // Rows in the Deleted state, and the loops below, which read Row["EMPCODE"] from
                // every row, would throw DeletedRowInaccessibleException.
                newDTB.AcceptChanges();

                DataRow dr;
                // Second pass over the same GB1Temp rows, this time filling the deduction side. A
                // deduction is written onto the first row of the employee, in newDTB order, whose
                // DEDUCTION is still blank, so earnings and deductions share rows. For example, an
                // employee with rows "Basic Salary" and "Gross Salary" and two negative allowances
                // gets the first beside Basic Salary and the second beside Gross Salary. A third
                // would need a new row.
                foreach (DataRow drPeriod in DbConn.dbDataSet.Tables["GB1Temp"].Rows)
                {
                    PayrollProfileItem profile = new PayrollProfileItem();
                    sEmpCode = drPeriod["EMPCODE"].ToString().Trim();
                    sTransType = drPeriod["TRANSTYPE"].ToString().Trim();
                    sDescription = GetDesc(drPeriod["DESC"].ToString().Trim() == "" || sTransType != "ALLOW" ? drPeriod["PAYCODE"].ToString().Trim() : drPeriod["DESC"].ToString().Trim());
                    // Amounts are read as doubles here, unlike the decimal parsing of the first
                    // pass; blank text counts as 0.
                    double dblAmtEE = drPeriod["AMT_EE"].ToString().Trim() == "" ? 0 : Convert.ToDouble(drPeriod["AMT_EE"].ToString().Trim());
                    double dblAmtER = drPeriod["AMT_ER"].ToString().Trim() == "" ? 0 : Convert.ToDouble(drPeriod["AMT_ER"].ToString().Trim());
                    sNPL_Freq = drPeriod["NPL_Freq"].ToString().Trim() == "" ? "" : drPeriod["NPL_Freq"].ToString().Trim();

                    // Uses the same exclusions as the first pass plus GROSS_WAGE and CPF_WAGE,
                    // whose non-positive values were already placed as earning rows.
                    if (sDescription != "VOLCPF"
                        && sDescription != "HOURLY_RATE"
                        && sDescription != "NPL_AMT"
                        && sDescription != "ABSENT_AMT"
                        && sDescription != "BASICNVC"
                        && sDescription != "TOTAL_ALLOWANCE"
                        && sDescription != "TOTAL_DEDUCTION"
                        && sDescription != "TOTAL_CPF"
                        && sDescription != "LATENESS_AMT"
                        && sDescription != "ANLV_YTD" && sDescription != "TOTAL_NPL" && sDescription != "DAILY_RATE" && sDescription != "OTAMT"
                        && sDescription != "BANKAMT" && sDescription != "CASHAMT" && sDescription != "CHEQAMT"
                        && sDescription != "SHIFTAMT"
                        && sDescription != "SICKLV_YTD" && sDescription != "ANLV_YTD"
                        && sDescription != "GROSS_WAGE" && sDescription != "CPF_WAGE"
                        )
                    {
                        // Generic deductions are non-zero employee amounts of codes without a
                        // dedicated block. Only negative ones are handled here; positive ones were
                        // turned into earnings in the first pass.
                        if (sDescription != "BASIC"
                            && sDescription != "SDF"
                            && sDescription != "CPFEMP"
                            && sDescription != "NETT_WAGE"
                            && sDescription != "FWL"
                            && sDescription != "ANLV_BAL"
                            && dblAmtEE != 0
                            && sDescription != "JKN"
                            && sDescription != "JMP")
                        {
                            if (dblAmtEE < 0)
                            {
                                int iCntr = 0;
                                // The first row of this employee with a blank DEDUCTION receives
                                // the TitleCase form of the key and sets iCntr, which stops a new
                                // row being appended. The loop also stops at a row whose DEDUCTION
                                // equals the raw key and adds the amount to its AMOUNT2; in that
                                // case iCntr stays 0.
                                foreach (DataRow Row in newDTB.Rows)
                                {
                                    if (Row["EMPCODE"].ToString().Trim() == sEmpCode
                                        && Row["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        Row["DEDUCTION"] = TitleCase(sDescription);
                                        Row["NPL_Freq"] = sNPL_Freq;
                                        Row["AMOUNT2"] = dblAmtEE;
                                        iCntr = 1;
                                        break;
                                    }
                                    else if (Row["EMPCODE"].ToString().Trim() == sEmpCode
                                        && Row["DEDUCTION"].ToString().Trim() == sDescription)
                                    {
                                        Row["AMOUNT2"] = double.Parse(Row["AMOUNT2"].ToString().Trim()) + dblAmtEE;
                                        break;
                                    }
                                }

                                // When no blank slot was claimed, a deduction-only row is
                                // appended. Its EARNING and EARNING_ID are empty strings, and its
                                // group value is taken straight from the GB1Temp row.
                                if (iCntr == 0)
                                {
                                    dr = newDTB.NewRow();
                                    dr["EARNING"] = string.Empty;
                                    dr["EARNING_ID"] = string.Empty;
                                    dr["EMPCODE"] = sEmpCode;
                                    dr["DEDUCTION"] = sDescription;
                                    dr["NPL_Freq"] = sNPL_Freq;
                                    dr["AMOUNT2"] = dblAmtEE;
                                    dr["GB1"] = drPeriod["GB1"].ToString().Trim();
                                    newDTB.Rows.Add(dr);
                                }
                            }
                        }

                        // Net pay goes onto the first row of the employee whose NETPAY is blank.
                        // No row is appended when no such row exists, so in that case net pay is
                        // not written.
                        if (sDescription == "NETT_WAGE")
                        {
                            foreach (DataRow Row in newDTB.Rows)
                            {
                                if (Row["EMPCODE"].ToString().Trim() == sEmpCode
                                        && Row["NETPAY"].ToString().Trim() == "")
                                {
                                    Row["NETPAY"] = dblAmtEE;
                                    break;
                                }
                            }
                        }

                        // The employee CPFEMP share becomes "Employee JHT" (INDONESIA) or
                        // "Employee CPF" in the first blank deduction slot, or is added to a row
                        // whose DEDUCTION is "CPFEMP". When neither is found nothing is written,
                        // unlike the generic path, which appends a row.
                        if (sDescription == "CPFEMP")
                        {
                            if (dblAmtEE != 0)
                            {
                                foreach (DataRow Row in newDTB.Rows)
                                {
                                    if (Row["EMPCODE"].ToString().Trim() == sEmpCode
                                            && Row["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        Row["DEDUCTION"] = itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                                        Row["NPL_Freq"] = sNPL_Freq;
                                        Row["AMOUNT2"] = dblAmtEE;
                                        break;
                                    }
                                    else if (Row["EMPCODE"].ToString().Trim() == sEmpCode
                                        && Row["DEDUCTION"].ToString().Trim() == sDescription)
                                    {
                                        Row["AMOUNT2"] = double.Parse(Row["AMOUNT2"].ToString().Trim()) + dblAmtEE;
                                        break;
                                    }
                                }
                            }
                        }

                        // INDONESIA only: employee JKN and JMP shares of either sign become
                        // "Employee JKN" and "Employee JP". They fill the employee's first blank
                        // deduction slot or, failing that, get a deduction-only row, as in the
                        // generic path.
                        if (itemPayroll.Country == "INDONESIA")
                        {
                            if (dblAmtEE != 0)
                            {
                                if (sDescription == "JKN")
                                {
                                    int iCntr = 0;
                                    foreach (DataRow Row in newDTB.Rows)
                                    {
                                        if (Row["EMPCODE"].ToString().Trim() == sEmpCode
                                                && Row["DEDUCTION"].ToString().Trim() == "")
                                        {
                                            Row["DEDUCTION"] = "Employee JKN";
                                            Row["NPL_Freq"] = sNPL_Freq;
                                            Row["AMOUNT2"] = dblAmtEE;
                                            iCntr = 1;
                                            break;
                                        }
                                    }

                                    if (iCntr == 0)
                                    {
                                        dr = newDTB.NewRow();
                                        dr["EARNING"] = string.Empty;
                                        dr["EARNING_ID"] = string.Empty;
                                        dr["EMPCODE"] = sEmpCode;
                                        dr["DEDUCTION"] = "Employee JKN";
                                        dr["NPL_Freq"] = sNPL_Freq;
                                        dr["AMOUNT2"] = dblAmtEE;
                                        dr["GB1"] = drPeriod["GB1"].ToString().Trim();
                                        newDTB.Rows.Add(dr);
                                    }
                                }
                                if (sDescription == "JMP")
                            {
                                    int iCntr = 0;
                                    foreach (DataRow Row in newDTB.Rows)
                                    {
                                        if (Row["EMPCODE"].ToString().Trim() == sEmpCode
                                                && Row["DEDUCTION"].ToString().Trim() == "")
                                {
                                            Row["DEDUCTION"] = "Employee JP";
                                            Row["NPL_Freq"] = sNPL_Freq;
                                            Row["AMOUNT2"] = dblAmtEE;
                                            iCntr = 1;
                                        break;
                                        }
                                    }

                                    if (iCntr == 0)
                                    {
                                        dr = newDTB.NewRow();
                                        dr["EARNING"] = string.Empty;
                                        dr["EARNING_ID"] = string.Empty;
                                        dr["EMPCODE"] = sEmpCode;
                                        dr["DEDUCTION"] = "Employee JP";
                                        dr["NPL_Freq"] = sNPL_Freq;
                                        dr["AMOUNT2"] = dblAmtEE;
                                        dr["GB1"] = drPeriod["GB1"].ToString().Trim();
                                        newDTB.Rows.Add(dr);
                                    }
                                }
                            }
                        }

                        // The employee SOCSO share goes into the first blank slot as "Employee
                        // SOCSO", or is added to a row whose DEDUCTION is "SOCSO". No row is
                        // appended when neither exists.
                        if (sDescription == "SOCSO")
                        {
                            if (dblAmtEE != 0)
                            {
                                foreach (DataRow Row in newDTB.Rows)
                                {
                                    if (Row["EMPCODE"].ToString().Trim() == sEmpCode
                                            && Row["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        Row["DEDUCTION"] = "Employee SOCSO";
                                        Row["NPL_Freq"] = sNPL_Freq;
                                        Row["AMOUNT2"] = dblAmtEE;
                                        break;
                                    }
                                    else if (Row["EMPCODE"].ToString().Trim() == sEmpCode
                                        && Row["DEDUCTION"].ToString().Trim() == sDescription)
                                    {
                                        Row["AMOUNT2"] = double.Parse(Row["AMOUNT2"].ToString().Trim()) + dblAmtEE;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // GB2 mode only: each report row takes its GB2 from the employee's GB1Temp rows, and
            // when several match, the last one read wins. Single quotes in the employee code are
            // doubled so the DataTable.Select filter stays valid.
            if (reportGB == "GB2")
                foreach (DataRow drGB2 in newDTB.Rows)
                    foreach (DataRow drPeriod in DbConn.dbDataSet.Tables["GB1Temp"].Select("EMPCODE='" + drGB2["EMPCODE"].ToString().Trim().Replace("'", "''") + "'"))
                        drGB2["GB2"] = drPeriod["GB2"].ToString().Trim();
            // Published now; later edits to newDTB, such as the group descriptions, still show
            // because the dataset holds the same object. Adding throws DuplicateNameException if
            // the dataset already has a table with that name.
            DbConn.dbDataSet.Tables.Add(newDTB);
            string sFieldNameGB1 = "";
            string sFieldNameGB2 = "";

            // Maps each chosen grouping to the code category used for description lookups:
            // DEPARTMENT→DEP, COSTCENTER→CST, CATEGORY→CAT, COMPANY→CPY. Any other value leaves
            // the name "", so no lookup is done for that grouping.
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                sFieldNameGB1 = "DEP";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
            {
                sFieldNameGB1 = "CST";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                sFieldNameGB1 = "CAT";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                sFieldNameGB1 = "CPY";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DEPARTMENT")
            {
                sFieldNameGB2 = "DEP";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COSTCENTER")
            {
                sFieldNameGB2 = "CST";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY")
            {
                sFieldNameGB2 = "CAT";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY")
            {
                sFieldNameGB2 = "CPY";
            }
            string _sDeptDesc = "";
            string _sCostCenterDesc = "";
            // Appends the group description to each row's GB1 and GB2. For example, a GB1 of "D01"
            // whose description is "Sales" becomes "D01(Sales)". Descriptions come from
            // adpCompanyName, one call per row and grouping. With an unmapped grouping the
            // description stays "" and the value becomes "D01()".
            for (int i = 0; i < newDTB.Rows.Count; i++)
            {

                DataRow drDTE = newDTB.Rows[i];

                if (sFieldNameGB1 == "DEP" || sFieldNameGB1 == "CST"
                    || sFieldNameGB1 == "CAT")
                {
                    _sDeptDesc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drDTE["GB1"].ToString().Trim(), sFieldNameGB1);
                }
                if (sFieldNameGB1 == "CPY")
                {
                    _sDeptDesc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drDTE["GB1"].ToString().Trim());
                }

                if (sFieldNameGB2 == "DEP" || sFieldNameGB2 == "CST"
                    || sFieldNameGB2 == "CAT")
                {
                    _sCostCenterDesc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drDTE["GB2"].ToString().Trim(), sFieldNameGB2);
                }
                if (sFieldNameGB2 == "CPY")
                {
                    _sCostCenterDesc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drDTE["GB2"].ToString().Trim());
                }

                // This runs for every row, including deduction-only rows whose GB1 was copied from
                // GB1Temp.
                if (itemPayroll.GB1.Trim() != "")
                {
                    drDTE["GB1"] = drDTE["GB1"].ToString().Trim() + "(" + _sDeptDesc + ")";
                }
                if (itemPayroll.GB2.Trim() != "")
                {
                    drDTE["GB2"] = drDTE["GB2"].ToString().Trim() + "(" + _sCostCenterDesc + ")";
                }

            }

            // The exclusion list is read again into the same field before the totals queries
            // splice it in.
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "") return false;

            sSQlRow = "";
            // sFieldNameGB1 is set again for the Category filter of the GB1 subquery below; an
            // unmapped GB1 keeps the value left by the mapping above.
            switch (itemPayroll.GB1.Trim())
            {
                case "DEPARTMENT": sFieldNameGB1 = "DEP"; break;
                case "COSTCENTER": sFieldNameGB1 = "CST"; break;
                case "CATEGORY": sFieldNameGB1 = "CAT"; break;
                case "COMPANY": sFieldNameGB1 = "CPY"; break;
            }

            sSQlRow = "";
            string sWithChk = "";

            // With ExcludeZeroStaff "1", the batch starts by declaring @ZEROPAYSTAFF and inserting
            // ZeroEMP into it. ZeroEMP therefore has to be a SELECT or VALUES that yields one
            // column of employee codes. The session entry must exist, because ToString is called
            // on it directly.
            if (System.Web.HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1")
                sWithChk = "DECLARE @ZEROPAYSTAFF TABLE (EMPCODE VARCHAR(MAX)) \r\n INSERT INTO @ZEROPAYSTAFF \r\n " + ZeroEMP;

            
            sSQlRow = sWithChk;
            // Outermost level: one row per group value, summing the middle level's category
            // columns. NPL adds NPL and Absent and is cast to decimal(18,2). SDFR truncates the
            // SDF total toward zero, since ROUND with a non-zero third argument truncates, so
            // 12.75 gives 12.00. NegativeWage is a constant text column.
            sSQlRow += "\r\nSELECT \r\n"
                 + " ISNULL(SUM(A.[BASIC]),0) [BASIC], convert(decimal(18,2), SUM(ISNULL(A.[NPL],0) + ISNULL(A.[Absent],0))) [NPL], ISNULL(SUM(A.[OT]),0) [OT], \r\n"
                 + " ISNULL(SUM(A.[CPFEE]),0) [EeCPF], ISNULL(SUM(A.[CPFER]),0) [ErCPF],\r\n"
                 + " ISNULL(SUM(A.[NetPay]),0) [Nettwages],'''' [NegativeWage], ISNULL(SUM(A.[FWL]),0) [FWL], ISNULL(SUM(A.[SDF]),0) [SDF],\r\n"
                 + " ROUND(CAST(ISNULL(SUM(A.[SDF]),0) as DECIMAL(18,2)),0,1) [SDFR], ISNULL(SUM(A.[GrossWage]),0) [GrossWages],\r\n"
                 + " ISNULL(SUM(A.[Allowances]),0) [Allowances], ISNULL(SUM(A.[Deductions]),0) [Deductions], ISNULL(SUM(A.[Bonus]),0) [Bonus],\r\n"
                 + " ISNULL(SUM(A.[Shift]),0) [Shift],ISNULL(SUM(A.[RestDay]),0) [RestDay], ISNULL(SUM(A.[MSO]),0) [MSO],\r\n"
                 + " ISNULL(SUM(A.[CPFWage]),0) [CPFWages] ,\r\n"
                 + " ISNULL(SUM(A.[SOCSOEE]),0) [EeSOCSO],ISNULL(SUM(A.[SOCSOER]),0) [ErSOCSO],ISNULL(SUM(A.[PCB]),0) [PCB],\r\n"
                 + " GB1\r\n"
                 + " FROM \r\n"
                 + " (\r\n";
            
            // Middle level: in each group of inner rows, a column carries the amount only when its
            // pay-code or trans-type test holds, and 0 otherwise. A CPFEMP group with AMT_EE 300
            // and AMT_ER 400 adds 300 to CPFEE and 400 to CPFER. Allowances are positive non-BONU%
            // ALLOW amounts; Deductions are negative ALLOW amounts. The innermost level derives
            // HOUR, DAY and NPL_Freq from summed FREQUENCY: an NPL_DAY sum of 2 gives "(2.00 Day)"
            // and a zero sum gives null. When a custom flag on the session token is "1", these
            // become 0, 0 and ''.
            sSQlRow = sSQlRow +
                "select \r\n" +
                "     (SELECT  ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'BASIC' ) [BASIC],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('NPL_DAY', 'NPL_HOUR') ) [NPL],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('WAGES') AND PAYCODE = 'ABSENT_AMT' ) [Absent],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('OVERTIME') ) [OT],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'CPFEMP' ) [CPFEE],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_ER),0) WHERE PAYCODE = 'CPFEMP' ) [CPFER],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'NETT_WAGE' ) [NetPay],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'FWL' ) [FWL],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_ER),0) WHERE PAYCODE = 'SDF' ) [SDF],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_ER),0) WHERE PAYCODE = 'SDF' ) [ActualSDF],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'GROSS_WAGE' ) [GrossWage],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE NOT LIKE 'BONU%' AND TRANSTYPE ='ALLOW' AND AMT_EE > 0 ) [Allowances],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE = 'ALLOW' AND AMT_EE < 0 ) [Deductions],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE LIKE 'BONU%' ) [Bonus],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('SHIFT') ) [Shift],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('RESTDAY') ) [RestDay],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE = 'WAGES' AND PAYCODE = 'ANLV_BAL') [MSO],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'CPF_WAGE' ) [CPFWage],\r\n" +
                "-- For Malaysia\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'SOCSO') [SOCSOEE],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_ER),0) WHERE PAYCODE = 'SOCSO') [SOCSOER],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'PCB') [PCB],\r\n" +
                "     GB1\r\n" +
                "FROM \r\n" +
                "(\r\n" +
                "select EMPCODE,\r\n" +
                (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "0" : "(case WHEN TRANSTYPE in ('OVERTIME','SHIFT') then  Convert(decimal(18,2), SUM(FREQUENCY)) end)") + "[HOUR] \r\n" +
                "," + (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "0" : "(case WHEN TRANSTYPE in ('RESTDAY') then  \r\n" +
                                 "      case when Convert(decimal(18,2), SUM(FREQUENCY))=0.00 then null\r\n" +
                                 "      else Convert(decimal(18,2), SUM(FREQUENCY)) end \r\nend) ") +
                " \r\n [DAY]," +
                (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "''" :
                                "case when \r\n(case WHEN TRANSTYPE in ('NPL_DAY','NPL_HOUR') then  \r\n" +
                                 "      Convert(decimal(18,2), SUM(FREQUENCY)) \r\n" +
                                 "end) is not null \r\n" +
                                 "then '('+ \r\n" +
                                 "     (case when TRANSTYPE in ('NPL_DAY') then \r\n" +
                                 "                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null \r\n" +
                                 "                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Day' end \r\n" +
                                 "           WHEN TRANSTYPE in ('NPL_HOUR') then \r\n" +
                                 "                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null \r\n" +
                                 "                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Hour' end  \r\n" +
                                 "       end)\r\n" +
                                 "    +')'\r\n" +
                                 "end ") +
                 "\r\n [NPL_Freq],P_HTRX.PAYCODE,[DESC],SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + ")AMT_EE,\r\n" +
                 "SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + ")AMT_ER,TRANSTYPE, P_HTRX.PAYCODE PAYCODE_SORT ";

            // GB1 comes back already formatted as "code(description)". For COMPANY it is built
            // from COMPANIES; otherwise from Code rows of category sFieldNameGB1 that match the
            // P_HTRX column named by GB1. That is why the totals table, unlike the tables built in
            // C#, gets no description step afterward.
            if (itemPayroll.GB1.Trim() != "" && sFieldNameGB1 == "CPY")
                sSQlRow += ",(SELECT RTRIM(LTRIM(CompanyCode)) + '(' + RTRIM(LTRIM(CompanyName)) + ')' FROM COMPANIES WHERE COMPANYCODE = P_HTRX.COMPANY) GB1 ";
            else if(itemPayroll.GB1.Trim() != "")
                sSQlRow += ",(SELECT RTRIM(LTRIM(Code)) + '('  +  RTRIM(LTRIM([DESC])) + ')' FROM Code WHERE Category = '" + sFieldNameGB1 + "' AND Code = P_HTRX." + itemPayroll.GB1.Trim() + ") GB1 ";

            // GB2 is carried only through the innermost level; the middle and outer levels group
            // by GB1 alone.
            if (itemPayroll.GB2.Trim() != "")
                sSQlRow += ",P_HTRX." + itemPayroll.GB2.Trim() + " as GB2 ";

            // ALLOWNCE is left-joined on pay code and on a year taken from the first four
            // characters of Period; Substring throws if Period is shorter. Because of the left
            // join, non-allowance transactions keep their row with null ALLOWNCE columns.
            sSQlRow = sSQlRow +
                "from EMPLOYEE,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + itemPayroll.Period.Substring(0, 4) + "' " +
                "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD='" + itemPayroll.Period + "' ";
            // With isNonPayrollItem "0", items flagged IS_NPITEM 'T' are dropped; the IS NULL test
            // keeps rows that have no ALLOWNCE match.
            if (itemPayroll.isNonPayrollItem == "0")
            {
                sSQlRow += " AND(ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL) ";
            }
            // Under the new method, rows are limited to those tagged with the current
            // PayrollSession user id.
            if (IsNewMethod)
                sSQlRow = sSQlRow + " AND P_HTRX.USERID = '" + PayrollSession.sUserId + "' ";
            // Trial-run rows (TRIAL_RUN 'T') are left out; a null TRIAL_RUN counts as a normal
            // run.
            sSQlRow += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n";
            sSQlRow = sSQlRow + " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sSQlRow = sSQlRow + "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
            if (itemPayroll.DepFromTo != "")
                sSQlRow = sSQlRow + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

            sSQlRow = sSQlRow + "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "')";

            // Applies the wage-hiding mode from the session token. "Y" keeps only rows whose
            // EMP_NO is an empty string, "Q" drops employees selected by the token's WQUERY
            // fragment, and "N" adds nothing. WQUERY must begin with a connector such as AND,
            // because it follows a complete condition. The same three-way block is repeated for
            // each query below.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                sSQlRow += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sSQlRow = sSQlRow + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }

            // UQuery adds further conditions, given a map from the EMPLOYEE company columns to
            // P_HTRX.COMPANY. XQuery and QueryParamTRX from the token are appended verbatim, so
            // each must start with its own connector.
            sSQlRow += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sSQlRow += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") sSQlRow += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            // Uses the @ZEROPAYSTAFF table declared at the top of the batch; both steps test the
            // same session flag, so they are on or off together.
            if (System.Web.HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1")
                sSQlRow += " AND EMPLOYEE.EMP_NO NOT IN ( SELECT EMPCODE FROM @ZEROPAYSTAFF )";


            // Closes the three levels. Temp is grouped per employee, code, description, trans
            // type, GB1 column and raw amount columns (plus GB2), the middle level by PAYCODE,
            // TRANSTYPE, GB1 and AMT_EE, and A by GB1. The result is one row per group value in
            // sTotalTableName.
            sSQlRow = sSQlRow + " group by EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE,P_HTRX." + itemPayroll.GB1.Trim() +
                        " ,P_HTRX.AMT_EE,P_HTRX.AMT_ER" + (itemPayroll.GB2.Trim() != "" ? ",P_HTRX." + itemPayroll.GB2.Trim() : "") + ")Temp group by PAYCODE,TRANSTYPE,GB1,AMT_EE\r\n" +
                        ")A group by GB1";

            if (IsNewMethod)
                sSQlRow = sSQlRow.Replace("P_HTRX", "P_HTRX_TEMP");
            b = DbConn.OpenTable(sSQlRow, bWithTrans, sTotalTableName);
            if (!b)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }


            string sCompanyNoCon = string.Empty;
            // Checks for selected employees whose transactions lack a group value. The variant
            // depends on the IsPayrollReportNewMethod app setting being "1". The temp-table form
            // tests only for NULL, while the P_HTRX form tests for NULL or empty. GB2 is included
            // in the test only when it is non-empty.
            if (System.Configuration.ConfigurationManager.AppSettings["IsPayrollReportNewMethod"] != null &&
                System.Configuration.ConfigurationManager.AppSettings["IsPayrollReportNewMethod"].ToString().Trim() == "1")
                sCompanyNoCon = @"SELECT DISTINCT P.EMPCODE --, P.DEPARTMENT, P.COSTCENTER, P.CATEGORY, P.COMPANY 
 FROM P_HTRX_TEMP P
 WHERE PERIOD = '" + itemPayroll.Period + "' AND (P." + itemPayroll.GB1 + @" IS NULL " + (itemPayroll.GB2 != "" ? @"
 OR P." + itemPayroll.GB2 + @" IS NULL " : "") + @"
) AND EMPCODE IN (" + itemPayroll.EmployeeIn + @") ";
            else
                sCompanyNoCon = @"SELECT DISTINCT P.EMPCODE --, P.DEPARTMENT, P.COSTCENTER, P.CATEGORY, P.COMPANY 
 FROM P_HTRX P
 WHERE PERIOD = '" + itemPayroll.Period + "' AND ((P." + itemPayroll.GB1 + @" IS NULL " + (itemPayroll.GB2 != "" ? @"
 OR P." + itemPayroll.GB2 + @" IS NULL " : "") + @"
) OR (P." + itemPayroll.GB1 + @" = '' " + (itemPayroll.GB2 != "" ? @"
 OR P." + itemPayroll.GB2 + @" = ''" : "") + @"
 )) AND EMPCODE IN (" + itemPayroll.EmployeeIn + @") ";


            // The result is kept in the dataset as ConstraintErrorList.
            b = DbConn.OpenTable(sCompanyNoCon, bWithTrans, "ConstraintErrorList");
            if (!b)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            // Any hit stops the report. The codes are joined with commas, for example E01,E07,
            // into the error message, which is stored in both DbConn.ErrMsg and ErrMsg before
            // returning false. Tables already added stay in the dataset.
            if (DbConn.dbDataSet.Tables["ConstraintErrorList"].Rows.Count > 0)
            {
                string sEmp = string.Empty;
                int iCount = 1;

                foreach (DataRow drTemp in DbConn.dbDataSet.Tables["ConstraintErrorList"].Rows)
                {
                    if (iCount > 1)
                    {
                        sEmp = sEmp + ',' + drTemp["EMPCODE"].ToString().Trim();
                    }
                    else
                        sEmp += drTemp["EMPCODE"].ToString().Trim();

                    iCount++;
                }

                DbConn.ErrMsg = "There is empty record in " + itemPayroll.GB1 + ".\r\n Please contact support for assistance.\r\n Emp no :" + sEmp;


                b = false;
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Allowances and deductions per group, built as a UNION of two branches: one sums
            // positive ALLOW amounts and the other negative ones, each per pay code, description,
            // fund flag and raw GB1 value. The sign test applies to each decrypted amount before
            // summing. UNION drops result rows that are identical in every column.
            sSQlRow = "select P_HTRX.PAYCODE,SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt)
                + ") AS AMT_EE,B.[DESC] DESCRIPTION,IS_FUND,P_HTRX." + itemPayroll.GB1.Trim() + " as GB1 from EMPLOYEE,P_HTRX,ALLOWNCE B "
                 + "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD='" + itemPayroll.Period
               + "' " + (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                sSQlRow += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sSQlRow = sSQlRow + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }

            sSQlRow += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sSQlRow += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") sSQlRow += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sSQlRow = sSQlRow + "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }

            if (itemPayroll.DepFromTo != "")
                sSQlRow = sSQlRow + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";


            sSQlRow = sSQlRow + "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') and TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4) + "'";

            sSQlRow += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND " + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + ">0 ";

            sSQlRow = sSQlRow + " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";

            sSQlRow = sSQlRow + "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,P_HTRX." + itemPayroll.GB1.Trim();

            sSQlRow += "\r\n UNION";
            sSQlRow = sSQlRow + "\r\n select P_HTRX.PAYCODE,SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + ") AS AMT_EE,B.[DESC] DESCRIPTION,IS_FUND,P_HTRX." + itemPayroll.GB1.Trim() + " as GB1 from EMPLOYEE,P_HTRX,ALLOWNCE B "
                              + "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD='" + itemPayroll.Period
                              + "' " + (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");

            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                sSQlRow += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sSQlRow = sSQlRow + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }
            sSQlRow += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sSQlRow += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") sSQlRow += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sSQlRow = sSQlRow + "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }

            if (itemPayroll.DepFromTo != "")
                sSQlRow = sSQlRow + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";


            sSQlRow = sSQlRow + "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') and TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4) + "'";

            if (IsNewMethod)
                sSQlRow = sSQlRow + " AND P_HTRX.USERID = '" + PayrollSession.sUserId + "' ";
            sSQlRow += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND " + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + "<0 ";

            sSQlRow = sSQlRow + " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";

            sSQlRow = sSQlRow + "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,P_HTRX." + itemPayroll.GB1.Trim();
            
            // The ORDER BY applies to the whole union, so rows arrive sorted by description, and
            // that is the order in which the loops below create rows.
            sSQlRow += "\r\n ORDER BY B.[DESC]";
            if (IsNewMethod)
                sSQlRow = sSQlRow.Replace("P_HTRX", "P_HTRX_TEMP");
            // The result is checked only after the sADTableName schema is built; on failure the
            // method returns false before that table is added.
            bool bOpenAD = (DbConn.OpenTable(sSQlRow, bWithTrans, "GB1ADTemp"));
            dtb = new DataTable(sADTableName);
            dtb.Columns.Add("GB1", typeof(string));
            dtb.Columns.Add("Allowance", typeof(string));
            dtb.Columns.Add("Amount1", typeof(decimal));
            dtb.Columns.Add("IsFund1", typeof(string));
            dtb.Columns.Add("Deduction", typeof(string));
            dtb.Columns.Add("Amount2", typeof(decimal));
            dtb.Columns.Add("IsFund2", typeof(string));
            dtb.Columns.Add("PAYCODE", typeof(string));
            dtb.Rows.Clear();
            if (!bOpenAD)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["GB1ADTemp"].Rows.Count > 0)
                {
                    int iFound = 0;
                    iFound = 0;
                    // Allowance pass: positive rows are merged by description, pay code and group.
                    // A match adds to Amount1; otherwise a new row is added. Doubling quotes on
                    // both sides of the comparison gives the same outcome as a plain comparison.
                    // Amount1 is assigned as text and converted by the decimal column.
                    for (int i = 0; i < DbConn.dbDataSet.Tables["GB1ADTemp"].Rows.Count; i++)
                    {
                        DataRow drADTemp = DbConn.dbDataSet.Tables["GB1ADTemp"].Rows[i];
                        if (double.Parse(drADTemp["AMT_EE"].ToString()) > 0)
                        {
                            bool bExist = false;
                            foreach (DataRow Row in dtb.Rows)
                            {
                                if (Row["Allowance"].ToString().Trim().Replace("'", "''") == drADTemp["DESCRIPTION"].ToString().Trim().Replace("'", "''")
                                    && Row["PAYCODE"].ToString().Trim() == drADTemp["PAYCODE"].ToString().Trim()
                                    && Row["GB1"].ToString().Trim() == drADTemp["GB1"].ToString().Trim())
                                {
                                    Row["Amount1"] = double.Parse(Row["Amount1"].ToString().Trim()) + double.Parse(drADTemp["AMT_EE"].ToString());
                                    bExist = true;
                                    break;
                                }
                            }

                            if (!bExist)
                            {
                                DataRow newDtbRow;
                                newDtbRow = dtb.NewRow();
                                newDtbRow["GB1"] = drADTemp["GB1"].ToString().Trim();
                                newDtbRow["Allowance"] = drADTemp["DESCRIPTION"].ToString().Trim();
                                newDtbRow["Amount1"] = drADTemp["AMT_EE"].ToString().Trim();
                                newDtbRow["IsFund1"] = drADTemp["IS_FUND"].ToString().Trim();
                                newDtbRow["PAYCODE"] = drADTemp["PAYCODE"].ToString().Trim();
                                dtb.Rows.Add(newDtbRow);
                            }
                        }
                    }

                    iFound = 0;

                    //select deduction
                    for (int i = 0; i < DbConn.dbDataSet.Tables["GB1ADTemp"].Rows.Count; i++)
                    {
                        // Deduction pass, pairing as in the per-employee table. A negative amount
                        // goes onto the first row of the same group with a blank Deduction, or is
                        // added to a row of that group with the same description; otherwise a
                        // deduction-only row is appended. For example, group D01 with Transport
                        // 200 and Meal 50 and deductions Loan -80 and Levy -20 ends up as
                        // Transport/Loan and Meal/Levy.
                        DataRow drADTemp = DbConn.dbDataSet.Tables["GB1ADTemp"].Rows[i];
                        if (double.Parse(drADTemp["AMT_EE"].ToString()) < 0)
                        {
                            iFound = 0;
                            foreach (DataRow Row in dtb.Rows)
                            {
                                if (Row["GB1"].ToString().Trim().Replace("'", "''") == drADTemp["GB1"].ToString().Trim().Replace("'", "''")
                                    && Row["Deduction"].ToString().Trim() == "")
                                {
                                    Row["Deduction"] = drADTemp["DESCRIPTION"].ToString().Trim();
                                    Row["Amount2"] = drADTemp["AMT_EE"].ToString().Trim();
                                    Row["IsFund2"] = drADTemp["IS_FUND"].ToString().Trim();
                                    iFound = 1;
                                    break;
                                }
                                else if (Row["GB1"].ToString().Trim().Replace("'", "''") == drADTemp["GB1"].ToString().Trim().Replace("'", "''")
                                    && Row["Deduction"].ToString().Trim() == drADTemp["DESCRIPTION"].ToString().Trim())
                                {
                                    Row["Amount2"] = double.Parse(Row["Amount2"].ToString()) + double.Parse(drADTemp["AMT_EE"].ToString().Trim());
                                    iFound = 1;
                                    break;
                                }
                            }

                            if (iFound == 0)
                            {
                                DataRow newDtbRow;
                                newDtbRow = dtb.NewRow();
                                newDtbRow["GB1"] = drADTemp["GB1"].ToString().Trim();
                                newDtbRow["Deduction"] = drADTemp["DESCRIPTION"].ToString().Trim();
                                newDtbRow["Amount2"] = drADTemp["AMT_EE"].ToString().Trim();
                                newDtbRow["IsFund2"] = drADTemp["IS_FUND"].ToString().Trim();
                                dtb.Rows.Add(newDtbRow);
                            }
                        }
                    }

                    #region for companyname
                    // Same description step as for the per-employee table. The GB1 values here are
                    // raw codes from P_HTRX, so "D01" becomes "D01(Sales)".
                    sFieldNameGB1 = "";
                    if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
                    {
                        sFieldNameGB1 = "DEP";
                    }
                    if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
                    {
                        sFieldNameGB1 = "CST";
                    }
                    if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
                    {
                        sFieldNameGB1 = "CAT";
                    }
                    if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
                    {
                        sFieldNameGB1 = "CPY";
                    }

                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        DataRow drDTE = dtb.Rows[i];

                        if (sFieldNameGB1 == "DEP" || sFieldNameGB1 == "CST"
                            || sFieldNameGB1 == "CAT")
                        {
                            _sDeptDesc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drDTE["GB1"].ToString().Trim(), sFieldNameGB1);
                        }
                        if (sFieldNameGB1 == "CPY")
                        {
                            _sDeptDesc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drDTE["GB1"].ToString().Trim());
                        }

                        if (itemPayroll.GB1.Trim() != "")
                        {
                            drDTE["GB1"] = drDTE["GB1"].ToString().Trim() + "(" + _sDeptDesc + ")";
                        }


                    }
                    #endregion

                }



                // Added even when the query returned no rows, so after a successful open the table
                // is always present.
                DbConn.dbDataSet.Tables.Add(dtb);

                #region new add in trlint2
                // Company totals come from a stored procedure fed by the session's Param3
                // dictionary, and IsNewMethod picks the New_ variant. IncludePayItem is added for
                // this call and removed right after, leaving the shared dictionary as it was. Add
                // throws ArgumentException if that key is already present.
                Dictionary<string, object> Param3 = (Dictionary<string, object>)System.Web.HttpContext.Current.Session["Param3"];
                Param3.Add("IncludePayItem", itemPayroll.isNonPayrollItem);
                if (IsNewMethod)
                    DbConn.ExecuteStoredProcedure("New_PayrollReport_Landscape_GetCompanyTotal", sCampanyTotalTable, Param3);
                else
                    DbConn.ExecuteStoredProcedure("PayrollReport_Landscape_GetCompanyTotal", sCampanyTotalTable, Param3);
                Param3.Remove("IncludePayItem");

                // Allowances and deductions over all groups, for sADTotalTable. The query groups
                // by pay code, description, fund flag, the GB1 column and the raw AMT_EE, so one
                // pay code can return several rows, which the loops below merge by description and
                // pay code. No sign filter is applied; the loops split rows by sign and skip zero
                // amounts.
                string sAD = "select P_HTRX.PAYCODE,sum(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt)
                    + ") AS AMT_EE,B.[DESC],IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD='" + itemPayroll.Period
                          + "' and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') " + (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");


                if (IsNewMethod)
                    sAD = sAD + " AND P_HTRX.USERID = '" + PayrollSession.sUserId + "' ";
                sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                if (sHideWage == "Y")
                {
                    sAD += " and EMPLOYEE.EMP_NO='' ";
                }
                if (sHideWage == "Q")
                {
                    sAD = sAD + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
                }
                if (sHideWage == "N")
                {
                }
                sAD += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sAD += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") sAD += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
                if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
                {
                    sAD = sAD + "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
                }

                if (itemPayroll.DepFromTo != "")
                    sAD = sAD + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

                // The ALLOWNCE year filter again uses the first four characters of Period.
                sAD = sAD + "and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4) + "'";
                sAD += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

                sAD = sAD + " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";

                sAD = sAD + "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,P_HTRX." + itemPayroll.GB1.Trim();
                sAD += "\r\n ,P_HTRX.AMT_EE";
                sAD += "\r\n ORDER BY B.[DESC]\r\n";


                // The table is added to the dataset before the query runs. Rows added afterwards
                // through dtb are visible there because it is the same object, and if the query
                // fails the table stays in the dataset empty.
                dtb = new DataTable(sADTotalTable);
                dtb.Columns.Add("Allowance", typeof(string));
                dtb.Columns.Add("Amount1", typeof(decimal));
                dtb.Columns.Add("IsFund1", typeof(string));
                dtb.Columns.Add("Deduction", typeof(string));
                dtb.Columns.Add("Amount2", typeof(decimal));
                dtb.Columns.Add("IsFund2", typeof(string));
                dtb.Columns.Add("PAYCODE", typeof(string));
                dtb.Rows.Clear();

                DbConn.dbDataSet.Tables.Add(dtb);
                if (IsNewMethod)
                    sAD = sAD.Replace("P_HTRX", "P_HTRX_TEMP");

                bOpenAD = (DbConn.OpenTable(sAD, bWithTrans, "ADTotalTemp"));

                if (!bOpenAD)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                else
                {
                    if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
                    {
                        int iFound = 0;
                        iFound = 0;
                        // Allowances are merged by description and pay code only, because this
                        // table has no group column.
                        for (int i = 0; i < DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count; i++)
                        {
                            DataRow drADTemp = DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[i];

                            if (double.Parse(drADTemp["AMT_EE"].ToString()) > 0)
                            {
                                bool bExist = false;
                                foreach (DataRow Row in dtb.Rows)
                                {
                                    if (Row["Allowance"].ToString().Trim().Replace("'", "''") == drADTemp["DESC"].ToString().Trim().Replace("'", "''")
                                        && Row["PAYCODE"].ToString().Trim() == drADTemp["PAYCODE"].ToString().Trim())
                                    {
                                        Row["Amount1"] = double.Parse(Row["Amount1"].ToString().Trim()) + double.Parse(drADTemp["AMT_EE"].ToString());
                                        bExist = true;
                                        break;
                                    }
                                }

                                if (!bExist)
                                {
                                    DataRow newDtbRow;
                                    newDtbRow = dtb.NewRow();
                                    newDtbRow["Allowance"] = drADTemp["DESC"].ToString().Trim();
                                    newDtbRow["Amount1"] = drADTemp["AMT_EE"].ToString().Trim();
                                    newDtbRow["IsFund1"] = drADTemp["IS_FUND"].ToString().Trim();
                                    newDtbRow["PAYCODE"] = drADTemp["PAYCODE"].ToString().Trim();
                                    dtb.Rows.Add(newDtbRow);
                                }
                            }
                        }

                        iFound = 0;

                        for (int i = 0; i < DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count; i++)
                        {
                            DataRow drADTemp = DbConn.dbDataSet.Tables["ADTotalTemp"].Rows[i];

                            // Deductions are paired with the first row whose Deduction is blank,
                            // across all allowances. A row with the same description gets the
                            // amount added; otherwise a deduction-only row is appended.
                            if (double.Parse(drADTemp["AMT_EE"].ToString()) < 0)
                            {
                                iFound = 0;
                                foreach (DataRow Row in dtb.Rows)
                                {
                                    if (Row["Deduction"].ToString().Trim() == "")
                                    {
                                        Row["Deduction"] = drADTemp["DESC"].ToString().Trim();
                                        Row["Amount2"] = drADTemp["AMT_EE"].ToString().Trim();
                                        Row["IsFund2"] = drADTemp["IS_FUND"].ToString().Trim();
                                        iFound = 1;
                                        break;
                                    }
                                    else if (Row["Deduction"].ToString().Trim() == drADTemp["DESC"].ToString().Trim())
                                    {
                                        Row["Amount2"] = double.Parse(Row["Amount2"].ToString()) + double.Parse(drADTemp["AMT_EE"].ToString().Trim());
                                        iFound = 1;
                                        break;
                                    }
                                }

                                if (iFound == 0)
                                {
                                    DataRow newDtbRow;
                                    newDtbRow = dtb.NewRow();
                                    newDtbRow["Deduction"] = drADTemp["DESC"].ToString().Trim();
                                    newDtbRow["Amount2"] = drADTemp["AMT_EE"].ToString().Trim();
                                    newDtbRow["IsFund2"] = drADTemp["IS_FUND"].ToString().Trim();
                                    dtb.Rows.Add(newDtbRow);
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            // Reached after all tables are published, whether or not GB1Temp had any rows.
            return true;
        }
    }
}
