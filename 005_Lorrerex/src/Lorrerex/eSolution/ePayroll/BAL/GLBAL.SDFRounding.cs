/*
 * Adjusts and reshapes GL journal lines held in a DataTable whose rows carry GLCode, Debit_Credit,
 * ShowDebit, ShowCredit, PayCode and Company columns, and builds posting tables from them. One
 * path splits a pay item's summary credit into per-employee, per-cycle lines from bank transaction
 * totals. Two others take the fractional cents of the employer SDF amount off a credit line and,
 * for some GL codes, move them to a separate gain line. Helpers count distinct employees, prorate
 * a YTD CPF value by a claim share, and turn a Result table into header, account and currency
 * tables for an upload. The methods share the zo connection field, which the two public methods
 * open when it is still null, along with the dtGLHeader and sqlExclDivs fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Security.Cryptography;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

#region Document Data Type

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Misc2;
using DataSet = System.Data.DataSet;
using DataTable = System.Data.DataTable;

#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        #region Experimental

        /// <summary>
        /// Works on dt in place. For each allow code whose GL header, looked up by the glObj
        /// category and that code, has a credit account, each credit row on that account is treated
        /// as a summary. That summary is cut into one new row for each employee and cycle whose
        /// bank transactions sum to a non-zero amount. Each new row takes that sum as its credit,
        /// and the same amount is taken off the summary, so the summary and its split rows keep the
        /// original total. For example, a 1000.00 credit with sums of 300.00 and 700.00 ends as two
        /// rows of 300.00 and 700.00, and the summary is deleted at zero.
        /// </summary>
        private void SplitPayItemsByCycle(List<string> allowCodes, ref DataTable dt, Period period, Cycle cycle, string empInList, DataTable dtEmp, GL glObj, Query query, AccessToken accessToken, DbConnect dbConn)
        {
            // A null or empty dt, or a null allowCodes, leaves the table unchanged.
            if (dt != null && dt.Rows.Count > 0)
            {
                var glHeaderDAL = new GlheadernewDAL();
                var bankTrxDAL = new BankTrxDAL();
                if (allowCodes != null)
                {
                    // New rows are collected here and only added after all allow codes are
                    // handled, so the Select for a later allow code cannot pick up clones that
                    // share the same GLCode and 'C' flag.
                    List<DataRow> drAdd = new List<DataRow>();
                    foreach (var allowCode in allowCodes)
                    {
                        var glObj2 = new GL()
                        {
                            Category = glObj.Category.Trim(),
                            Allow_Code = allowCode.Trim()
                        };
                        // The header lookup uses the dbConn argument, while the bank transaction
                        // query below uses the zo field.
                        DataTable dt2 = glHeaderDAL.GLHeaderNew_GetByCategoryAllow_Code(glObj2, dbConn);
                        // Only the first header row counts; an allow code with no header or a
                        // blank CR_ACCOUNT produces no split rows.
                        if (dt2 != null && dt2.Rows.Count > 0 && dt2.Rows[0]["CR_ACCOUNT"].ToString().Trim() != string.Empty)
                        {
                            DataRow[] dr1 = null;

                            string customColumns = string.Empty;
                            dr1 = dt.Select("Debit_Credit='C' AND GLCode='" + dt2.Rows[0]["CR_ACCOUNT"].ToString() + "'");
                            if (dr1 != null && dr1.Count() > 0)
                            {
                                foreach (DataRow dr in dr1)
                                {
                                    DataTable dst = new DataTable();
                                    // cycle.sCycle is a comma list of quoted cycles and its quotes
                                    // are removed here, so "'1','2'" yields cycles "1" and "2".
                                    // Employee values keep their quotes, which the Substring calls
                                    // below strip.
                                    var cycleList = cycle.sCycle.Replace("'", "");
                                    var cycles = cycleList.Split(',');
                                    var empInlines = empInList.Split(',');

                                    // The break inside the cycle loop leaves only that loop; once
                                    // dr is gone, each remaining employee re-enters and breaks at
                                    // once.
                                    foreach (var emp in empInlines)
                                    {
                                        foreach (var cyclecc in cycles)
                                        {
                                            var cycleObj = new Cycle();
                                            cycleObj.sCycle = cyclecc;
                                            // The employee value arrives quoted, as in "'E001'".
                                            // Substring(1, Length-2) strips the quotes for
                                            // descriptions and lookups.
                                            // A summary row already moved out in full has no credit left to split.
                                            if (dr.RowState == DataRowState.Deleted || dr.RowState == DataRowState.Detached)
                                                break;
                                            // Bank transactions are fetched by allow code, period,
                                            // a single cycle and the still-quoted employee value.
                                            dst = bankTrxDAL.LoadBankTrxByAccNo(allowCode.Trim(), period, cycleObj, emp, zo, false);
                                            if (dst != null && dst.Rows.Count > 0)
                                            {
                                                // Sum over no non-null values gives DBNull, whose
                                                // string is empty, so both that case and a plain "0"
                                                // result add no row.
                                                object sumByObject = dst.Compute("Sum(TRAN_AMT)", "");
                                                if (!string.IsNullOrEmpty(sumByObject.ToString()) && sumByObject.ToString() != "0")
                                                {
                                                    dr["ShowCredit"] = (decimal)dr["ShowCredit"] - decimal.Parse(sumByObject.ToString());
                                                    DataRow dr2 = dt.NewRow();
                                                    // The summary is reduced before it is cloned; the
                                                    // clone's ShowCredit is then replaced with this
                                                    // employee's sum.
                                                    dr2.ItemArray = dr.ItemArray.Clone() as object[];
                                                    dr2["ShowCredit"] = decimal.Parse(sumByObject.ToString());
                                                    // Only CHEQ and CASH get a new description; other
                                                    // allow codes keep the summary's Journal_Line_Desc.
                                                    // The suffix is characters 3-4 and 5-6 of
                                                    // Period.Value plus the cycle, so a Period.Value of
                                                    // "202403" with cycle "1" gives "24031".
                                                    if (allowCode == "CHEQ")
                                                    {
                                                        // A cheque whose first transaction row has no bank
                                                        // account number gets the "(UPC) " prefix; otherwise
                                                        // the account number follows "CQ".
                                                        if (dst.Rows[0]["BANK_AC_NO"].ToString().Trim() == "")
                                                            dr2["Journal_Line_Desc"] = "(UPC) " + emp.Substring(1, emp.Length - 2) + " CQ " + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + cyclecc;
                                                        else
                                                            dr2["Journal_Line_Desc"] = emp.Substring(1, emp.Length - 2) + " CQ" + dst.Rows[0]["BANK_AC_NO"].ToString().Trim() + " " + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + cyclecc;
                                                    }
                                                    else if (allowCode == "CASH")
                                                    {
                                                        dr2["Journal_Line_Desc"] = emp.Substring(1, emp.Length - 2) + " " + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + cyclecc;
                                                    }
                                                    dr2["PayCode"] = allowCode;
                                                    // Employee codes in dtEmp are trimmed and
                                                    // upper-cased before matching, but the value from
                                                    // empInList is only unquoted. When several rows
                                                    // match, the last one's DIVISION wins; with none,
                                                    // the division copied from the summary stays.
                                                    var employees = dtEmp.AsEnumerable().Where(r => r.Field<string>("EMP_CODE").Trim().ToUpper() == emp.Substring(1, emp.Length - 2));
                                                    foreach (var employee in employees.ToList())
                                                        dr2["DIVISION"] = employee["DIVISION"];
                                                    drAdd.Add(dr2);
                                                }

                                                // Once the summary row is fully split out to zero it
                                                // is deleted. After that, the remaining employees and
                                                // cycles for the same dr are skipped.
                                                var cValue = (decimal)dr["ShowCredit"];
                                                // Delete on a row added since the last AcceptChanges
                                                // detaches it instead of marking it deleted, which
                                                // is why the guard above checks both states.
                                                if (cValue == 0)
                                                    dr.Delete();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The clones join dt only here, after every summary row has been processed.
                    foreach (var dr1 in drAdd)
                        dt.Rows.Add(dr1);
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Return the value of employees that meet in the criteria
        /// </summary>
        int GetEmployeeHeadCountByPayCodeAndCostCentre(DataTable dt, string PayCode, string CostCentre)
        {
            // Counts distinct EMPCODE values among rows matching both PayCode and Cost_Centre,
            // giving 0 when nothing matches. The length check is needed because CopyToDataTable
            // throws on an empty sequence.
            int totalEmp = 0;
            DataRow[] rows = dt.Select("PayCode ='" + PayCode + "' and Cost_Centre='" + CostCentre + "'");
            if (rows.Length > 0)
            {
                DataTable dt2 = rows.CopyToDataTable();
                totalEmp = dt2.AsEnumerable().Select(s => s.Field<string>("EMPCODE").ToString()).Distinct().Count();
            }
            return totalEmp;
        }



        /// <summary>
        /// Prorates an employee's YTD CPF value by the claim's share of total allowance and floors
        /// it to a whole number. For example, totalClaim 300, totalAllowance 1200 and a YTD value
        /// of 250.40 give 25 percent of 250.40, which is 62.6, and a result of 62.
        /// </summary>
        int GetClaimCPFAmt(DataRow dr, string type, double totalAllowance, double totalClaim, string period, GL GLObj)
        {
            if (totalAllowance == 0)  //to avoid dividing zero; return zero
            {
                return 0;
            }
            else
            {
                string YTDListingType = "";
                // Only CPFEE and CPFER map to a YTD listing type; any other type leaves it empty.
                if (type == "CPFEE")
                {
                    YTDListingType = "awcpfempee";
                }
                if (type == "CPFER")
                {
                    YTDListingType = "awcpfemper";
                }

                YTDEmployeeBAL ytdBal = new YTDEmployeeBAL(zo);
                // The YTD lookup reads from a one-row table built here with the employee code and
                // cycle from dr and the given period.
                DataTable emp = new DataTable();
                emp.Columns.Add("EMP_NO", typeof(string));
                emp.Columns.Add("PERIOD", typeof(string));
                emp.Columns.Add("CYCLE", typeof(string));
                DataRow row = emp.NewRow();
                row["EMP_NO"] = dr.Field<string>("EMPCODE");
                row["PERIOD"] = period;
                row["CYCLE"] = dr.Field<string>("CYCLE");
                double oriCpfamt = ytdBal.GetValue2(YTDListingType, row);
                // Multiplying by 100 and dividing again below leaves the plain ratio totalClaim /
                // totalAllowance applied to the YTD value.
                double percentage2 = totalClaim / totalAllowance * 100;
                int result = (int)Math.Floor(percentage2 / 100 * oriCpfamt);
                // Flooring happens before the sign is dropped, so for CLAIM reports -62.6 floors
                // to -63 and is returned as 63.
                if (GLObj.CustomGLReportType == "CLAIM")
                {
                    return Math.Abs(result);
                }
                else
                    return result;
            }
        }



        /// <summary>
        /// For each company in dt, subtracts the fractional part of the company's employer SDF
        /// amount (AMT_ER) from one SDF credit line and from the SDF debit line, so both sides drop
        /// by the same cents. The debit used is the largest ShowDebit among the company's SDF
        /// lines, and the credit is the first matching credit row. For example, AMT_ER 245.60 with
        /// a debit and a credit of 246.00 each leaves both at 245.40.
        /// </summary>
        private void PerformSDFRounding(ref DataTable dt, Period period, GL GLObj, ref GLErrorLogDAL glErrorLogDAL, Cycle cycle, Query query)
        {
            PHtrxDAL phtrDal = new PHtrxDAL();
            // DT holds AMT_ER values per company; the lookup below reads the first row for the
            // company and needs one to exist.
            DataTable DT = phtrDal.GetAMT_ERbyCompany(period.Value, "SDF", cycle.sCycle, query, zo);
            // SDF header rows with a credit account; only the first is used, for the TORVINEX
            // fallback and the debit-account fallback.
            DataRow[] GLObj2 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>''");
            DataView view = new DataView(dt);
            // One pass per distinct COMPANY value in dt.
            DataTable dt2 = view.ToTable(true, "COMPANY");
            for (int i = 0; i < dt2.Rows.Count; i++)
            {
                DataRow[] dr1;
                object edDebit = null;
                bool useDr = true;
                dr1 = dt.Select("company='" + dt2.Rows[i]["Company"] + "' and Debit_Credit ='C' and PayCode='SDF' and ShowCredit <> '0.00'");
                // MAX over no matching rows yields DBNull, whose string form is empty; that is
                // what the check further down tests.
                edDebit = dt.Compute("MAX(ShowDebit)", "PayCode='SDF' and company='" + dt2.Rows[i]["Company"] + "'");

                // For TORVINEX, when no credit row carries PayCode 'SDF', the credit is located by
                // the SDF header CR_ACCOUNT and the debit by DR_ACCOUNT. This needs at least one
                // SDF row in dtGLHeader.
                if (GLObj.CODE == "TORVINEX" && dr1.Length == 0)
                {
                    dr1 = dt.Select("GLCode='" + GLObj2[0]["CR_ACCOUNT"].ToString().Trim() + "' and company='" + dt2.Rows[i]["Company"] + "' and ShowCredit <> '0.00'");
                    edDebit = dt.Compute("MAX(ShowDebit)", "GLCode='" + GLObj2[0]["DR_ACCOUNT"].ToString().Trim() + "' and PayCode='SDF' and company='" + dt2.Rows[i]["Company"] + "'");
                    useDr = false;
                }

                if (dr1.Length != 0)
                {
                    // When no SDF-coded debit was found, the debit is looked up by the header's
                    // DR_ACCOUNT without the PayCode condition.
                    if (edDebit.ToString().Trim() == "")
                        edDebit = dt.Compute("MAX(ShowDebit)", "GLCode='" + GLObj2[0]["DR_ACCOUNT"].ToString().Trim() + "' and company='" + dt2.Rows[i]["Company"] + "'");

                    // A company for which neither Compute call found a debit row is skipped.
                    if (edDebit is DBNull)
                        continue;
                    // The cast assumes ShowDebit holds decimal values.
                    decimal SDF_G = (decimal)edDebit;
                    var dr2 = DT.Select("Company='" + dt2.Rows[i]["Company"] + "'");
                    // An empty AMT_ER counts as 0, which makes the fraction 0.00 and leaves the
                    // lines unchanged.
                    decimal SDF = dr2[0]["AMT_ER"].ToString() != "" ? (decimal)dr2[0]["AMT_ER"] : 0;
                    // When excluded divisions are set, their employer SDF is subtracted first. The
                    // shared query object's cQuery is overwritten here and keeps that value after
                    // this method returns.
                    if (!string.IsNullOrEmpty(sqlExclDivs))
                    {
                        query.cQuery = " AND EMPSERV.DIVISION IN (" + sqlExclDivs + ") ";
                        DataTable DT2 = phtrDal.GetAMT_ERbyCompanyAndQuery(period.Value, "SDF", cycle.sCycle, query, zo);
                        if (DT2 != null && DT2.Rows.Count > 0)
                        {
                            var dr3 = DT2.Select("Company='" + dt2.Rows[i]["Company"] + "'");
                            // A company with no row in the excluded-division result subtracts 0.
                            decimal SDF_Excl_Div = dr3.Length > 0 && dr3[0]["AMT_ER"].ToString() != "" ? (decimal)dr3[0]["AMT_ER"] : 0;
                            SDF = SDF - SDF_Excl_Div;
                        }
                    }
                    // The fraction is taken from the decimal's text, not by arithmetic: 245.60
                    // splits into "245" and "60" and becomes 0.60, and a whole number gives 0.00.
                    var sdf = SDF.ToString().Split('.');
                    var np = SDF_G - Convert.ToDecimal("0." + (sdf.Length > 1 ? sdf[1] : "00"));
                    // dArr only reduces the first matching credit row. The loop below writes it
                    // back to that row alone.
                    var dArr = Convert.ToDecimal(dr1[0]["ShowCredit"]) - Convert.ToDecimal("0." + (sdf.Length > 1 ? sdf[1] : "00"));
                    bool ispdSDFc = false;
                    bool ispdSDFd = false;
                    // The scan changes the very row object Select returned as dr1[0] for the
                    // credit, and rows whose ShowDebit text equals the maximum for the debit.
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        if (GLObj.CODE == "TORVINEX")
                        {
                            // TORVINEX updates the credit whether dr1[0] was found by PayCode or,
                            // in the fallback, by the header credit account.
                            if (dt.Rows[j] == dr1[0] && dt.Rows[j]["Paycode"].ToString() == "SDF" && dt.Rows[j]["Debit_Credit"].ToString().Trim() == "C" && dt.Rows[j]["Company"].ToString().Trim() == dt2.Rows[i]["Company"].ToString().Trim())
                            {
                                dt.Rows[j]["ShowCredit"] = dArr;
                                ispdSDFc = true;
                            }
                            else if (useDr == false && dt.Rows[j] == dr1[0] && dt.Rows[j]["GLcode"].ToString().Trim() == GLObj2[0]["CR_ACCOUNT"].ToString().Trim() && dt.Rows[j]["Debit_Credit"].ToString().Trim() == "C" && dt.Rows[j]["Company"].ToString().Trim() == dt2.Rows[i]["Company"].ToString().Trim())
                            {
                                dt.Rows[j]["ShowCredit"] = dArr;
                                ispdSDFc = true;
                            }

                            // Comparing the text of ShowDebit with the text of SDF_G finds the row
                            // that produced the maximum; the second branch finds it by DR_ACCOUNT
                            // when the row has another PayCode.
                            if (dt.Rows[j]["Paycode"].ToString() == "SDF" && dt.Rows[j]["ShowDebit"].ToString() == SDF_G.ToString() && dt.Rows[j]["Company"].ToString().Trim() == dt2.Rows[i]["Company"].ToString().Trim())
                            {
                                dt.Rows[j]["ShowDebit"] = np;
                                ispdSDFd = true;
                            }
                            else if (dt.Rows[j]["GLcode"].ToString().Trim() == GLObj2[0]["DR_ACCOUNT"].ToString().Trim() && dt.Rows[j]["ShowDebit"].ToString() == SDF_G.ToString() && dt.Rows[j]["Company"].ToString().Trim() == dt2.Rows[i]["Company"].ToString().Trim())
                            {
                                dt.Rows[j]["ShowDebit"] = np;
                                ispdSDFd = true;
                            }

                        }
                        else
                        {
                            // Other GL codes change only an SDF-coded credit row and SDF-coded
                            // debit rows.
                            if (dt.Rows[j] == dr1[0] && dt.Rows[j]["Paycode"].ToString() == "SDF" && dt.Rows[j]["Debit_Credit"].ToString().Trim() == "C" && dt.Rows[j]["Company"].ToString().Trim() == dt2.Rows[i]["Company"].ToString().Trim())
                            {
                                dt.Rows[j]["ShowCredit"] = dArr;
                                ispdSDFc = true;
                            }

                            if (dt.Rows[j]["Paycode"].ToString() == "SDF" && dt.Rows[j]["ShowDebit"].ToString() == SDF_G.ToString() && dt.Rows[j]["Company"].ToString().Trim() == dt2.Rows[i]["Company"].ToString().Trim())
                            {
                                dt.Rows[j]["ShowDebit"] = np;
                                ispdSDFd = true;
                            }
                        }

                        // The scan stops once both a credit and a debit row have been set; if
                        // debit rows equal to the maximum come before the credit row in dt, each
                        // of them is changed.
                        if (ispdSDFc & ispdSDFd)
                        {
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Rounding of SDF Amount for SOLVATOR
        /// </summary>
        private void PerformSDFRoundingForSolvator(ref DataTable dt, Period period, GL GLObj, ref GLErrorLogDAL glErrorLogDAL, Cycle cycle, Query query, AccessToken accessToken)
        {
            // Variant of the SDF rounding for SOLVATOR and DRAVOVEX. Groups are company plus
            // currency type for SOLVATOR and company plus cost centre for DRAVOVEX. The fractional
            // cents of the group's AMT_ER are taken off one credit line and booked as a gain
            // credit, so the group's credit total stays the same. For example, AMT_ER 812.35 gives
            // 0.35: the credit line drops by 0.35 and a gain line of 0.35 is added or, for
            // DRAVOVEX, added onto an existing one.
            PHtrxDAL phtrDal = new PHtrxDAL();
            DataTable DT = null;
            if (GLObj.CODE == "SOLVATOR")
                DT = phtrDal.GetAMT_ER_Accor(period.Value, "SDF", cycle.sCycle, query, zo);
            else if (GLObj.CODE == "DRAVOVEX")
                DT = phtrDal.GetAMT_ERbyGroup(period.Value, "COMPANY, COSTCENTER", "SDF", cycle.sCycle, query, zo);

            DataView view = new DataView(dt);
            DataTable dt2 = null;
            // The grouping table is filled only for SOLVATOR and DRAVOVEX codes.
            if (GLObj.CODE == "SOLVATOR")
                dt2 = view.ToTable(true, "COMPANY", "CurrencyType");
            else if (GLObj.CODE == "DRAVOVEX")
                dt2 = view.ToTable(true, "COMPANY", "Cost_Centre");

            for (int i = 0; i < dt2.Rows.Count; i++)
            {
                // DRAVOVEX groups with an empty cost centre are skipped. The credit rows updated
                // below are matched only when Cost_Centre is empty, so those rows still get
                // rounded through the other groups of the same company.
                if (GLObj.CODE == "DRAVOVEX" && dt2.Rows[i]["Cost_Centre"].ToString() == string.Empty)
                    continue;
                DataRow[] dr1 = null;
                object edDebit = null;

                DataRow[] GLObj2 = null;
                // The SDF header row is chosen by CATEGORY, matched to the group's currency type
                // or cost centre; the first match supplies the accounts, so each group needs one.
                if (GLObj.CODE == "SOLVATOR")
                    GLObj2 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>'' and CATEGORY = '" + dt2.Rows[i]["CurrencyType"].ToString().Trim() + "'");
                else if (GLObj.CODE == "DRAVOVEX")
                    GLObj2 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>'' and CATEGORY = '" + dt2.Rows[i]["Cost_Centre"].ToString().Trim() + "'");
                else
                    GLObj2 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>''");

                // DRAVOVEX leaves existing 'Gains on SDF Rounding' lines out, so a gain line added
                // earlier is not taken as the credit to reduce.
                if (GLObj.CODE == "SOLVATOR")
                {
                    dr1 = dt.Select("GLCode='" + GLObj2[0]["CR_ACCOUNT"].ToString().Trim() + "' and company='" + dt2.Rows[i]["Company"].ToString().Trim() + "' and Debit_Credit ='C' and ShowCredit <> '0.00' AND CurrencyType = '" + dt2.Rows[i]["CurrencyType"].ToString().Trim() + "'");
                }
                else if (GLObj.CODE == "DRAVOVEX")
                    dr1 = dt.Select("GLCode='" + GLObj2[0]["CR_ACCOUNT"].ToString().Trim() + "' and company='" + dt2.Rows[i]["Company"].ToString().Trim() + "' and Debit_Credit ='C' and ShowCredit <> '0.00' and LineDesc <> 'Gains on SDF Rounding' ");

                // The debit is the largest SDF ShowDebit on the header's DR_ACCOUNT within the
                // group; when none carries PayCode 'SDF', the search repeats without it.
                if (GLObj.CODE == "SOLVATOR")
                    edDebit = dt.Compute("MAX(ShowDebit)", "GLCode='" + GLObj2[0]["DR_ACCOUNT"].ToString().Trim() + "' and PayCode='SDF' and company='" + dt2.Rows[i]["Company"] + "' AND CurrencyType = '" + dt2.Rows[i]["CurrencyType"].ToString().Trim() + "'");
                else if (GLObj.CODE == "DRAVOVEX")
                    edDebit = dt.Compute("MAX(ShowDebit)", "GLCode='" + GLObj2[0]["DR_ACCOUNT"].ToString().Trim() + "' and PayCode='SDF' and company='" + dt2.Rows[i]["Company"] + "' AND Cost_Centre = '" + dt2.Rows[i]["Cost_Centre"].ToString().Trim() + "'");


                if (dr1.Length != 0)
                {
                    if (edDebit.ToString().Trim() == "")
                    {
                        if (GLObj.CODE == "SOLVATOR")
                            edDebit = dt.Compute("MAX(ShowDebit)", "GLCode='" + GLObj2[0]["DR_ACCOUNT"].ToString().Trim() + "' and company='" + dt2.Rows[i]["Company"].ToString().Trim() + "' AND CurrencyType = '" + dt2.Rows[i]["CurrencyType"].ToString().Trim() + "'");
                        else if (GLObj.CODE == "DRAVOVEX")
                            edDebit = dt.Compute("MAX(ShowDebit)", "GLCode='" + GLObj2[0]["DR_ACCOUNT"].ToString().Trim() + "' and company='" + dt2.Rows[i]["Company"].ToString().Trim() + "'  AND Cost_Centre = '" + dt2.Rows[i]["Cost_Centre"].ToString().Trim() + "'");
                    }

                    // A group with no debit row under either search is skipped.
                    if (edDebit is DBNull)
                        continue;
                    decimal SDF_G = (decimal)edDebit;
                    DataRow[] dr2 = null;
                    if (GLObj.CODE == "SOLVATOR")
                        dr2 = DT.Select("Company='" + dt2.Rows[i]["Company"].ToString().Trim() + "' AND CurrencyType = '" + dt2.Rows[i]["CurrencyType"].ToString().Trim() + "'");
                    else if (GLObj.CODE == "DRAVOVEX")
                        dr2 = DT.Select("Company='" + dt2.Rows[i]["Company"].ToString().Trim() + "' AND COSTCENTER = '" + dt2.Rows[i]["Cost_Centre"].ToString().Trim() + "'");
                    // DT needs at least one row for the group; an empty AMT_ER counts as 0.
                    decimal SDF = dr2[0]["AMT_ER"].ToString() != "" ? (decimal)dr2[0]["AMT_ER"] : 0;
                    var sdf = SDF.ToString().Split('.');
                    // Same text-based fraction as in the method above: 812.35 gives 0.35 and 812
                    // gives 0.
                    var fraction = Convert.ToDecimal("0." + (sdf.Length > 1 ? sdf[1] : "00"));
                    // When the fraction is zero this group is skipped and the next group is
                    // handled.
                    if (fraction == 0) continue;
                    var np = SDF_G - fraction;
                    // The reduced value is computed from dr1[0] but written to the first row the
                    // scan below accepts.
                    var dArr = Convert.ToDecimal(dr1[0]["ShowCredit"]) - fraction;
                    bool ispdSDFc = false;
                    // Only the first row meeting the conditions is changed, since the break below
                    // ends the scan after it.
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        var dr3 = dt.Rows[j];
                        // For DRAVOVEX the credit row must have a blank Cost_Centre and not be a
                        // gain line; for SOLVATOR it must match the group's currency type.
                        if (GLObj.CODE == "DRAVOVEX" && dr3["GLcode"].ToString().Trim() == GLObj2[0]["CR_ACCOUNT"].ToString().Trim() && dr3["Debit_Credit"].ToString().Trim() == "C" && dr3["Company"].ToString().Trim() == dt2.Rows[i]["Company"].ToString().Trim()
                             && dr3["Cost_Centre"].ToString().Trim() == "" && dr3["LineDesc"].ToString().Trim() != "Gains on SDF Rounding")
                        {

                            dr3["ShowCredit"] = dArr;
                            ispdSDFc = true;
                        }
                        else if (GLObj.CODE == "SOLVATOR" && dr3["GLcode"].ToString().Trim() == GLObj2[0]["CR_ACCOUNT"].ToString().Trim() && dr3["Debit_Credit"].ToString().Trim() == "C" && dr3["Company"].ToString().Trim() == dt2.Rows[i]["Company"].ToString().Trim()
                          && dr3["CurrencyType"].ToString().Trim() == dt2.Rows[i]["CurrencyType"].ToString().Trim())
                        {
                            dr3["ShowCredit"] = dArr;
                            ispdSDFc = true;
                        }

                        if (ispdSDFc)
                        {
                            DataView dv = dt.DefaultView;
                            if (GLObj.CODE == "DRAVOVEX")
                            {
                                // The filter looks for a DRAVOVEX gain line on account 0081200
                                // with the same company and credit flag.
                                dv.RowFilter = "GLCODE = '0081200' AND COMPANY = '" + dr3["Company"].ToString().Trim() + "' AND Debit_Credit = '" + dr3["Debit_Credit"].ToString().Trim() + "' AND LineDesc = 'Gains on SDF Rounding'";
                            }

                            // For DRAVOVEX an existing 'Gains on SDF Rounding' line for the
                            // company is increased, so the company ends up with a single gain
                            // line. This filter changes dt.DefaultView as it goes.
                            if (GLObj.CODE == "DRAVOVEX" && dv.Count > 0)
                            {
                                // Adding the fraction to the existing gain line offsets the
                                // reduction just made to the credit line.
                                dv[0]["ShowCredit"] = decimal.Parse(dv[0]["ShowCredit"].ToString()) + fraction;
                                DataRow dr = dv[0].Row;

                                // For custom payroll reports the gain line's base amount is
                                // recomputed in SGD, and the credit line's BaseAmount becomes
                                // dr1[0]'s base amount minus the fraction.
                                if (GLObj.CODE == "DRAVOVEX" && GLObj.IsCustomGLReport && GLObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                                {
                                    RenderBaseAmount(ref dr, "SGD", GLObj, period, accessToken);
                                    dr3["BaseAmount"] = Convert.ToDecimal(dr1[0]["BaseAmount"]) - fraction;
                                }
                            }
                            else
                            {
                                // A new gain row starts as a copy of the reduced credit row, so
                                // company, currency type and other columns carry over before the
                                // account, description and amount are replaced.
                                DataRow dr = dt.NewRow();
                                dr.ItemArray = dr3.ItemArray.Clone() as object[];
                                // SOLVATOR books the gain to 6620900 and DRAVOVEX to 0081200.
                                dr["GLCode"] = GLObj.CODE == "SOLVATOR" ? "6620900" : "0081200";
                                // The description comes from the GL code lookup when it returns a
                                // row; otherwise the copied LineDesc stays.
                                DataTable dt3 = Load_GL_CODE_ByID(new ReportUtility() { Condition = dr["GLCode"].ToString().Trim(), GLID = GLObj.CODE }, accessToken).Tables["GLCODE"];
                                if (dt3 != null && dt3.Rows.Count > 0)
                                    dr["LineDesc"] = dt3.Rows[0]["DESC"].ToString().Trim();
                                dr["ShowCredit"] = fraction;

                                // For SOLVATOR payroll reports the base amount is rendered in USD,
                                // and the credit line's BaseAmount becomes dr1[0]'s base minus the
                                // gain row's, so the two still add up to the original.
                                if (GLObj.CODE == "SOLVATOR" && GLObj.IsCustomGLReport && GLObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                                {
                                    dr["LineDesc"] = "Gains on Exchange";
                                    dr["PayItemDesc"] = "CPF PAYABLE";
                                    RenderBaseAmount(ref dr, "USD", GLObj, period, accessToken);
                                    dr3["BaseAmount"] = Convert.ToDecimal(dr1[0]["BaseAmount"]) - Convert.ToDecimal(dr["BaseAmount"]);
                                    RenderCostCentre(ref dr, GLObj, null);
                                    RenderGLAccIndicator(ref dr, GLObj);
                                    dr["EMpRefNo"] = "";
                                    RenderIsEmpRefNoEmpty(ref dr, GLObj);
                                    // With the account set to 6620900 for SOLVATOR above, T10 here
                                    // comes out as OEX.
                                    dr["T10"] = dr["GLCODE"].ToString().Trim() == "6620900" ? "OEX" : "ZZ";
                                }
                                else if (GLObj.CODE == "DRAVOVEX" && GLObj.IsCustomGLReport && GLObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                                {
                                    // This label is what the DRAVOVEX filters match on, both when
                                    // choosing dr1 and when looking for an existing gain line.
                                    dr["LineDesc"] = "Gains on SDF Rounding";
                                    dr["PayItemDesc"] = "CPF CONTRIBUTION (SDL + SINDA / MBMF / CDAC)";
                                    RenderBaseAmount(ref dr, "SGD", GLObj, period, accessToken);
                                    dr3["BaseAmount"] = Convert.ToDecimal(dr1[0]["BaseAmount"]) - Convert.ToDecimal(dr["BaseAmount"]);

                                    RenderCostCentre(ref dr, GLObj, null);
                                    dr["GLAccIndicator"] = "";
                                    dr["Division"] = "";
                                    dr["EmpRefNo"] = "";
                                    RenderIsEmpRefNoEmpty(ref dr, GLObj);
                                }
                                dt.Rows.Add(dr);
                            }

                            // One credit row per group is adjusted.
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region GL Code
        /// <summary>
        /// Returns a DataSet whose single table is the pay group's start-date lookup. The zo
        /// connection is opened from the access token only when it is still null; an already open
        /// connection is reused.
        /// </summary>
        public DataSet GLPostingDate(PayGroup paygroup, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isTransaction = false;


            if (zo == null)
            {
                isTransaction = true;
                zo = new DbConnect(); zo.OpenConnection(dbtoken);
                zo.IsEncrypt = accesstoken.IsEncrypt;
            }

            DataSet dt = new DataSet();
            PayGroupTrxDAL PayGroupTrxdal = new PayGroupTrxDAL();

            dt.Tables.Add(PayGroupTrxdal.GetStartDate(paygroup, zo));
            return dt;

        }

        #region GARVILIO Upload
        /// <summary>
        /// Turns the journal rows in ds.Tables["Result"] into three upload tables, dtDocHeader,
        /// dtAccountGL and dtCurrency, linked by COMPANY, DEPARTMENT and ITEMNO_ACC. The tables are
        /// added to ds, so ds must not already hold tables with these names.
        /// </summary>
        private void GARVILIO_Result(Period period, Cycle cycle, ref DataSet ds, DbConnect dbconn)
        {
            DataTable DocHeader = ds.Tables["Result"].Copy();
            PayGroup PG = new PayGroup();
            PG.Code = "GL";
            PG.Period.sPeriod = period.Value;
            PayGroupTrxDAL payGroupTrxdal = new PayGroupTrxDAL();
            // The GL pay group's start-date lookup for the period must return a row; its END_DATE
            // becomes the posting date.
            DataRow RowPaygroup = payGroupTrxdal.GetStartDate(PG, dbconn).Rows[0];

            //to add header
            var dtHead = new DataTable("dtDocHeader");
            dtHead.Columns.Add("COMP_CODE");
            dtHead.Columns.Add("DOC_DATE");
            dtHead.Columns.Add("PSTING_DATE");
            dtHead.Columns.Add("DOC_TYPE");
            dtHead.Columns.Add("REF_DOC_NO");
            dtHead.Columns.Add("HEADER_TXT");
            dtHead.Columns.Add("USERNAME");
            dtHead.Columns.Add("BUS_ACT");
            dtHead.Columns.Add("COMPANY");
            dtHead.Columns.Add("DEPARTMENT");
            var dtAcc = new DataTable("dtAccountGL");
            dtAcc.Columns.Add("ITEMNO_ACC");
            dtAcc.Columns.Add("GL_ACCOUNT");
            dtAcc.Columns.Add("ITEM_TEXT");
            dtAcc.Columns.Add("COSTCENTER");
            dtAcc.Columns.Add("PROFIT_CTR");
            dtAcc.Columns.Add("WBS_ELEMENT");
            dtAcc.Columns.Add("TRADE_ID");
            dtAcc.Columns.Add("ALLOC_NMBR");
            dtAcc.Columns.Add("TAX_CODE");
            dtAcc.Columns.Add("COMPANY");
            dtAcc.Columns.Add("DEPARTMENT");
            var dtCur = new DataTable("dtCurrency");
            dtCur.Columns.Add("ITEMNO_ACC");
            dtCur.Columns.Add("CURR_TYPE");
            dtCur.Columns.Add("CURRENCY");
            dtCur.Columns.Add("AMT_DOCCUR");
            dtCur.Columns.Add("AMT_BASE");
            dtCur.Columns.Add("COMPANY");
            dtCur.Columns.Add("DEPARTMENT");

            DataTable divcompany = new DataTable();
            DataView view = new DataView(DocHeader);
            divcompany = view.ToTable(true, "COMPANY");

            int item_number;
            for (int j = 0; j < divcompany.Rows.Count; j++)
            {
                // Item numbers restart at 1 for each company.
                item_number = 1;
                var aDocHeader = DocHeader.Select("COMPANY='" + divcompany.Rows[j]["COMPANY"].ToString().Trim() + "'");
                for (int i = 0; i < aDocHeader.Length; i++)
                {
                    if (i > 0)
                    {
                        // A department change is detected only against the previous row, so a
                        // department appearing in two separate runs within a company gets a second
                        // header and starts numbering at 1 again.
                        if (aDocHeader[i]["DEPARTMENT"].ToString() != aDocHeader[i - 1]["DEPARTMENT"].ToString()) item_number = 1;
                    }
                    // Header rows are built once for each company and department, on the row
                    // where the item number restarts.
                    if (item_number == 1)
                    {
                        var row_h = dtHead.NewRow();
                        row_h["COMP_CODE"] = divcompany.Rows[j]["COMPANY"].ToString().Trim();
                        // The document date is the day of the run; both dates are written as
                        // dd/MM/yyyy.
                        row_h["DOC_DATE"] = DateTime.Now.ToString("dd/MM/yyyy");
                        row_h["PSTING_DATE"] = Convert.ToDateTime(RowPaygroup["END_DATE"].ToString()).ToString("dd/MM/yyyy");
                        row_h["DOC_TYPE"] = "I2";
                        row_h["REF_DOC_NO"] = period.Value + cycle.sCycle;
                        row_h["BUS_ACT"] = "RFBU";
                        row_h["COMPANY"] = divcompany.Rows[j]["COMPANY"].ToString().Trim();
                        row_h["HEADER_TXT"] = divcompany.Rows[j]["COMPANY"].ToString().Trim() + "_" + aDocHeader[i]["DEPARTMENT"].ToString().Trim() + "_PAYROLL_" + period.Value + cycle.sCycle;
                        row_h["DEPARTMENT"] = aDocHeader[i]["DEPARTMENT"].ToString().Trim();
                        dtHead.Rows.Add(row_h);
                    }
                    var row_a = dtAcc.NewRow();
                    row_a["ITEMNO_ACC"] = item_number;
                    row_a["GL_ACCOUNT"] = aDocHeader[i]["GLCODE"].ToString().Trim();
                    // The month name uses the invariant culture, so Year "2024" and Month "3" give
                    // "Payroll Mar 24 - " followed by the line description.
                    var month = new DateTime(Convert.ToInt32(period.Year), Convert.ToInt32(period.Month), 1).ToString("MMM",
                    System.Globalization.CultureInfo.InvariantCulture);
                    row_a["ITEM_TEXT"] = "Payroll " + month + " " + period.Year.Substring(2, 2) + " - " + aDocHeader[i]["LineDesc"].ToString().Trim();
                    row_a["COSTCENTER"] = aDocHeader[i]["Cost_Centre"].ToString().Trim();
                    row_a["PROFIT_CTR"] = aDocHeader[i]["PROFIT_CTR"].ToString().Trim();
                    row_a["COMPANY"] = aDocHeader[i]["COMPANY"].ToString().Trim();
                    row_a["DEPARTMENT"] = aDocHeader[i]["DEPARTMENT"].ToString().Trim();
                    dtAcc.Rows.Add(row_a);
                    var row_c = dtCur.NewRow();
                    // The currency row shares the account row's item number, which links the two.
                    row_c["ITEMNO_ACC"] = item_number;
                    row_c["CURR_TYPE"] = "00";
                    row_c["CURRENCY"] = "IDR";
                    // Debits are written as positive text and credits with a leading minus, in
                    // fixed currency IDR with CURR_TYPE "00".
                    row_c["AMT_DOCCUR"] = aDocHeader[i]["DEBIT_CREDIT"].ToString() == "D" ? aDocHeader[i]["ShowDebit"].ToString() : "-" + aDocHeader[i]["ShowCredit"].ToString();
                    row_c["COMPANY"] = aDocHeader[i]["COMPANY"].ToString().Trim();
                    row_c["DEPARTMENT"] = aDocHeader[i]["DEPARTMENT"].ToString().Trim();
                    dtCur.Rows.Add(row_c);
                    item_number += 1;
                }
            }
            ds.Tables.Add(dtHead);
            ds.Tables.Add(dtAcc);
            ds.Tables.Add(dtCur);
        }
        #endregion

        /// <summary>
        /// Writes glObj.GLErrorMsg to the error log through the zo connection, opening it from the
        /// access token when it is still null.
        /// </summary>
        public void GLErrorLog_Insert(GL glObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isTransaction = false;


            if (zo == null)
            {
                isTransaction = true;
                zo = new DbConnect(); zo.OpenConnection(dbtoken);
                zo.IsEncrypt = accesstoken.IsEncrypt;
            }

            GLErrorLogDAL glErrorLogDAL = new GLErrorLogDAL();
            glErrorLogDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);
        }
        #endregion

    }
}
