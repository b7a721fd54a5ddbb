/*
 * Builds general ledger rows for a payroll period from two helpers that do not call each other
 * here. Get_GLHeaderNewPerformance chooses the header rows of dtHeaderNew that match the line's
 * pay code. It picks swapped rows when the pay code and the sign of the employer or employee
 * amount call for it, and also filters by category when that applies. SplitInsert takes one GL
 * line and spreads its amount over the cost centre rows in dtTemp4 by percentage. Each share is
 * written into the result table dt, either as a new row, summed into an existing row, or merged
 * into a matching row. Both helpers read the shared BO.GL object, and SplitInsert also writes that
 * object's cost centre fields on every pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.Solution.BLFramework;
using System.Data.Common;
using Lorrerex.DBUtil;
using System.Web;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLPerformanceAdapter
    {
        #region Method
        /// <summary>
        /// Returns the header rows whose ALLOW_CODE equals GLObj.PAYCODE and whose IsSwap filter
        /// text is 'true' or 'false' by the rules below. When the client code is BS or BMWL, or the
        /// GL object has a header category, CATEGORY must also equal GLObj.Category. The result can
        /// be an empty array. The IsSwap parameter is passed in but the filter choice here is made
        /// only from GLObj.
        /// </summary>
        private DataRow[] Get_GLHeaderNewPerformance(ref bool IsSwap, BO.GL GLObj, DataTable dtHeaderNew)
        {

            #region New version code

            DataRow[] dtHeaderNewResult;


            #region list

            // Pay codes that select swapped header rows in the second branch when AMTEE is below
            // zero, for example "OTAMT" with AMTEE -12.50.
            List<string> HEADER_NEW_LIST_EMPLOYER = new List<string>() { "&ANLCPFEE", "&ANLCPFER", "0.5D Day", "0.5DPH", "0.5LDay#", "0.5LPH", "1.0D Day", "1.0DPH", "1.0LDay#", "1.0LPH", "1.5D Day", "1.5DPH", "1.5LDay#", "1.5LPH", "2.0D Day", "2.0DPH", "2.0LDay#",  "2.0LPH", "BONUCPF", "BONUCPFER", "CASHAMT", "CHEQAMT", "FIXED OT2",  "FIXED OT5", "FIXED OT6", "FIXED SFT", "OT0.0C(A)", "OT0.0L(A)", "OT1.0C", "OT1.0C(A)", "OT1.0L", "OT1.0L(A)", "OT1.5C", "OT1.5C(A)", "OT1.5L",  "OT1.5L(A)", "OT2.0C", "OT2.0C(A)", "OT2.0L", "OT2.0L(A)", "OT3.0L", "PRVBONU", "PRVBONUCPFER",  "PRVLEAV", "PRVLEAVCPFER", "RESTAMT", "SHIFT ALOW", "SHIFT10", "SHIFT8", "SHIFT9", "SHIFTAMT",  "VOLERCPF","OTAMT","VOLEECPF" };

            // Pay codes that select swapped header rows in the second branch when AMTEE is above
            // zero, the opposite sign to the list above.
            List<string> HEADER_NEW_LIST_EMPLOYEE = new List<string>() { "ABSENT_AMT", "ANLV_BAL", "BONUCPFEE", "LATENESS_AMT", "NPL_AMT", "TOTAL_NPL" };

            #endregion

            #region ..0.. swap
            // Clients CHEER, GB, GARVILIO, BS and BMWL, and any GL object without GL lines, use
            // the shorter rule set below. It swaps only the statutory employer and employee codes.
            if ((GLObj.CODE == "CHEER" || GLObj.CODE == "GB" || GLObj.CODE == "GARVILIO" || GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || !GLObj.HasGLLine)
            {
                //PAYCODE == "CPFER" || PAYCODE == "JKNER" || PAYCODE == "SDF" || PAYCODE == "FWL"
                if ((GLObj.PAYCODE == "CPFER" || GLObj.PAYCODE == "JKNER" || GLObj.PAYCODE == "SDF" || GLObj.PAYCODE == "FWL") && Math.Sign(Convert.ToDecimal(GLObj.AMTER)) < 0)
                {
                    // The same category test recurs in every branch. It adds the CATEGORY
                    // condition for BS, BMWL or a GL object that has a header category.
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        // Employer statutory codes swap only on a negative AMTER. For example,
                        // CPFER with AMTER -50 lands here, while AMTER 0 or 50 falls through to
                        // the IsSwap='false' rows. Convert.ToDecimal throws if AMTER is not
                        // numeric.
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                }
                //PAYCODE == "CPFEE" || PAYCODE == "JKNEE" || PAYCODE == "CDAC" || PAYCODE == "MOSQ" || PAYCODE == "SINDA" || PAYCODE == "EUCF" 
                else if ((GLObj.PAYCODE == "CPFEE" || GLObj.PAYCODE == "JKNEE" || GLObj.PAYCODE == "CDAC" || GLObj.PAYCODE == "MOSQ" || GLObj.PAYCODE == "SINDA" || GLObj.PAYCODE == "EUCF") && Math.Sign(Convert.ToDecimal(GLObj.AMTEE)) > 0)
                {
                    // Employee statutory codes swap only on a positive AMTEE, so a zero or
                    // negative AMTEE uses the non-swapped rows.
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                }
                else
                {
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        // Default for every other pay code or sign, including a zero amount: the
                        // non-swapped header rows.
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='false' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='false' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                }
            }
            #endregion
            #region ..1.. swap
            else
            {
                //PAYCODE == "CPFER" || PAYCODE == "JKNER" || PAYCODE == "SDF" || PAYCODE == "FWL"
                if ((GLObj.PAYCODE == "CPFER" || GLObj.PAYCODE == "JKNER" || GLObj.PAYCODE == "SDF" || GLObj.PAYCODE == "FWL") && Math.Sign(Convert.ToDecimal(GLObj.AMTER)) < 0)
                {
                    // From here the longer rule set applies. It repeats the two statutory checks,
                    // then adds UEMS-specific codes and the two pay code lists.
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                }
                //PAYCODE == "CPFEE" || PAYCODE == "JKNEE" || PAYCODE == "CDAC" || PAYCODE == "MOSQ" || PAYCODE == "SINDA" || PAYCODE == "EUCF" 
                else if ((GLObj.PAYCODE == "CPFEE" || GLObj.PAYCODE == "JKNEE" || GLObj.PAYCODE == "CDAC" || GLObj.PAYCODE == "MOSQ" || GLObj.PAYCODE == "SINDA" || GLObj.PAYCODE == "EUCF") && Math.Sign(Convert.ToDecimal(GLObj.AMTEE)) > 0)
                {
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                }

                else if (GLObj.CODE == "UEMS" && GLObj.PAYCODE == "NEGATIVE_NETT_PAY" && Math.Sign(Convert.ToDecimal(GLObj.AMTEE)) < 0)
                {
                    // UEMS with a negative nett pay line in AMTEE takes the swapped rows. The
                    // BS/BMWL part of this test is always false here because the code is UEMS.
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");

                    }
                }

                else if (GLObj.CODE == "UEMS" && GLObj.PAYCODE == "BASIC" && Math.Sign(Convert.ToDecimal(GLObj.AMTEE)) < 0)
                {
                    // Only the header category decides the filter here. Because the code is UEMS,
                    // this gives the same result as the wider test used elsewhere.
                    if (GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                }
                else if (GLObj.CODE == "UEMS" && GLObj.PAYCODE == "#AWCPFEMPER" && Math.Sign(Convert.ToDecimal(GLObj.AMTER)) < 0)
                {
                    // UEMS employer CPF codes are tested on AMTER, not AMTEE, and swap when it is
                    // negative.
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");

                    }
                }
                else if (GLObj.CODE == "UEMS" && GLObj.PAYCODE == "#OWCPFEMPER" && Math.Sign(Convert.ToDecimal(GLObj.AMTER)) < 0)
                {
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");

                    }
                }
                else if (HEADER_NEW_LIST_EMPLOYER.Contains(GLObj.PAYCODE) && Math.Sign(Convert.ToDecimal(GLObj.AMTEE)) < 0)
                {
                    // Pay code found in the first list with a negative AMTEE.
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");

                    }
                }
                else if (HEADER_NEW_LIST_EMPLOYEE.Contains(GLObj.PAYCODE) && Math.Sign(Convert.ToDecimal(GLObj.AMTEE)) > 0)
                {
                    // Pay code found in the second list with a positive AMTEE.
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='true' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");

                    }
                }
                else
                {
                    // Anything not matched above, including zero amounts, falls back to the
                    // non-swapped header rows.
                    if ((GLObj.CODE == "BS" || GLObj.CODE == "BMWL") || GLObj.HasGLHeaderCategory)
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("CATEGORY='" + GLObj.Category + "' AND IsSwap='false' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                    else
                    {
                        dtHeaderNewResult = dtHeaderNew.Select("IsSwap='false' AND ALLOW_CODE='" + GLObj.PAYCODE + "'");
                    }
                }
            }
            #endregion

            #endregion
            return dtHeaderNewResult;
        }

        /// <summary>
        /// For each cost centre row in dtTemp4, this builds a GL row through PrepareData and
        /// replaces its Amount1 with that cost centre's share. It then sets debit or credit,
        /// records the cost centre and writes the row into dt. BONU is reset to 0 before every
        /// PrepareData call, so its final value reflects only the last cost centre processed.
        /// </summary>
        private void SplitInsert(ref int BONU, ref bool IsSwap, BO.GL glObj, BO.ReportUtility reportUtil, BO.Period period,
    BO.Cycle cycle, DataSet ds, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, BO.AccessToken accesstoken)
        {


            // dSum is a running total of the rounded shares already written, and it carries across
            // loop passes. dLast receives the remainder for the final row.
            decimal d, dSum, dLast;
            d = 0;
            dSum = 0;
            dLast = 0;
            // One slot per cost centre row, holding each non-final rounded share.
            decimal[] dArr = new decimal[dtTemp4.Rows.Count];
            bool needSplit = true;
            string dCheck = string.Empty;
            #region Insert Cost Centre

            // Order matters: the last row of dtTemp4 takes the remainder, so the row order decides
            // which cost centre absorbs rounding differences.
            for (int iC = 0; iC < dtTemp4.Rows.Count; iC++)
            {
                // glObj is changed in place on each pass, so every call below in this pass
                // receives the current cost centre. The last row's values stay on glObj after the
                // loop.
                glObj.Cost_Centre = dtTemp4.Rows[iC]["COST_CENTRE"].ToString().Trim();
                glObj.Cost_Centre_Desc = dtTemp4.Rows[iC]["DESC"].ToString().Trim();
                // Only GARVOVAN takes the department from the cost centre row.
                if (glObj.CODE == "GARVOVAN") glObj.Department = dtTemp4.Rows[iC]["DEPARTMENT"].ToString().Trim();
                DataTable dt2 = null;
                DataRow selectRow = null;

                if (needSplit)
                {
                    BONU = 0;
                    DataRow newRow = null;
                    // selectRow is null at this point, so the call that passes drTemp3 is the one
                    // taken. Each pass gets a fresh row carrying the full, unsplit amount.
                    if (selectRow != null) newRow = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, ds,
        drTemp1, drTemp2, selectRow, dtTemp4, accesstoken);
                    else newRow = PrepareData(ref BONU, ref IsSwap, glObj, cycle,
        period, dt, ds, drTemp1, drTemp2, drTemp3, dtTemp4, accesstoken);

                    // d is the full amount for this pass and is read again from every new row, not
                    // carried over from the previous one.
                    d = Convert.ToDecimal(newRow["Amount1"].ToString().Trim());

                    // D_PERCENT is a percentage, where 25 means a quarter of d. The last row's
                    // percentage is not used.
                    decimal spilt = Convert.ToDecimal(dtTemp4.Rows[iC]["D_PERCENT"].ToString());
                    // For HIP, a zero-percent cost centre is skipped after PrepareData has already
                    // run. No share is added to dSum, and if that row is the last one, no
                    // remainder row is written.
                    if (spilt == 0 && glObj.CODE == "HIP")
                    {
                        continue;
                    }
                    if (iC != (dtTemp4.Rows.Count - 1))
                    {
                        // Each non-final share is rounded to cents, with halves rounded away from
                        // zero. For example, d = 100.00 over three rows of 33.333 percent gives
                        // 33.33, 33.33 and then 33.34 for the last row.
                        dArr[iC] = Math.Round((spilt / 100) * d, 2, MidpointRounding.AwayFromZero);
                        dSum = dSum + dArr[iC];
                        newRow["Amount1"] = dArr[iC];
                    }
                    else
                    {
                        // The last row takes d minus the rounded shares, so the split amounts
                        // always add up to exactly d, whatever the rounding.
                        dLast = d - dSum;
                        newRow["Amount1"] = dLast;
                    }

                    // Runs after Amount1 holds the share, so it works on the split amount rather
                    // than the full one.
                    CheckDebitCredit(ref newRow, glObj);

                    // Called for every cost centre row, including rows that are later merged into
                    // an existing row of dt.
                    InsertCostCentre(glObj, newRow, accesstoken);
                    DataRow[] exists;
                    // Only ADCO looks for an existing row in dt with the same employee, cost
                    // centre, department, pay code and debit/credit side. Every other client gets
                    // an empty match and always takes the insert path.
                    if (glObj.CODE == "ADCO")
                        exists = dt.Select("EMPCODE='" + newRow["EMPCODE"].ToString().Trim() + "' AND Cost_Centre='" + newRow["Cost_Centre"].ToString().Trim() + "' " +
                            "AND DEPARTMENT='" + newRow["DEPARTMENT"].ToString().Trim() + "' AND PayCode='" + newRow["PayCode"].ToString() + "' AND Debit_Credit='" + newRow["Debit_Credit"].ToString() + "'");
                    else
                        exists = new DataRow[] { };

                    // When a match is found, newRow itself is not added to dt and no custom
                    // processing runs for it; only the matched row's shown amount grows.
                    if (exists.Length > 0)
                    {
                        // The merged amount is added to the matched row. If that row's
                        // ShowCredit is "0", the amount goes to ShowDebit, otherwise to
                        // ShowCredit.
                        if (exists[0]["ShowCredit"].ToString() == "0")
                            exists[0]["ShowDebit"] =
                            Convert.ToString(Convert.ToDecimal(newRow["ShowDebit"].ToString()) + Convert.ToDecimal(exists[0]["ShowDebit"].ToString()));
                        else
                            exists[0]["ShowCredit"] =
                            Convert.ToString(Convert.ToDecimal(newRow["ShowCredit"].ToString()) + Convert.ToDecimal(exists[0]["ShowCredit"].ToString()));
                    }
                    else
                    {
                        // The listed clients, and CHEERSC, ACCOR and QANTAS only with a custom GL
                        // report, pass the row through ProcessCustomInsert first. It receives the
                        // code tables dtCodeTableByCst and dtCodeTableByCLS from ds.
                        if (glObj.CODE == "BMWL" || glObj.CODE == "PSSB" || glObj.CODE == "CBM" || glObj.CODE == "YMCA"
                        || ((glObj.CODE == "CHEERSC") && glObj.IsCustomGLReport) || (glObj.CODE == "SIDLEY" || glObj.CODE == "TGS" || glObj.CODE == "JCD" || glObj.CODE == "APE"
                       || glObj.CODE == "ANH" || glObj.CODE == "SEA" || glObj.CODE == "OMD" || glObj.CODE == "SCS" || glObj.CODE == "NCH" || glObj.CODE == "YKGW"
                       || glObj.CODE == "ITSO" || glObj.CODE == "AMORE" || glObj.CODE == "ZALSAZO" || glObj.CODE == "PAN" || glObj.CODE == "PAN_CL"
                       || glObj.CODE == "KAER" || glObj.CODE == "RAKUTEN" || glObj.CODE == "EXCLITAS" || glObj.CODE == "SMIT" || glObj.CODE == "HIP"
                       || glObj.CODE == "RES" || glObj.CODE == "ST" || glObj.CODE == "NIPPON" || glObj.CODE == "GARVOVAN" || glObj.CODE == "CBTL"
                       || glObj.CODE == "APBS" || glObj.CODE == "HNF" || glObj.CODE == "DMES")
                       || ((glObj.CODE == "ACCOR" || glObj.CODE == "QANTAS") && glObj.IsCustomGLReport))
                             ProcessCustomInsert(ref newRow, glObj, period, ds.Tables["dtCodeTableByCst"],
                                ds.Tables["dtCodeTableByCLS"], drTemp1, drTemp2, drTemp3, accesstoken);

                        // For excel or pdf output, rows are summed only when the first grouping is
                        // by cost centre; otherwise each split row is added on its own.
                        if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
                        {
                            if (reportUtil.GroupBy1 == "Cost_Centre")
                                SumAndInsert(glObj, newRow, dt);
                            else
                                dt.Rows.Add(newRow);
                        }
                        else
                        {

                            // Every other report format always goes through SumAndInsert.
                            SumAndInsert(glObj, newRow, dt);
                        }
                    }
                }
            }
            #endregion

        }

        #endregion
}
}
