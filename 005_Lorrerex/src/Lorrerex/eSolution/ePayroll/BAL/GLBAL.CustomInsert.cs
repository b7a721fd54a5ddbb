/*
 * Turns one payroll pay-item line into general-ledger journal lines and adds them to the output
 * table dt. Most methods split a single amount across the rows of a percentage table, such as
 * companies, cost centres or brands. Each share is rounded to two decimals, and the last row takes
 * the remainder so the parts add back to the whole amount. RPTRX2SplitInsert instead remaps the
 * pay code with MapRTTRX2PayCode, then CustomRTTRX2Insert adds one cost-transfer line per transfer
 * record. Each line comes from PrepareData and passes through CheckDebitCredit, InsertCostCentre
 * and often ProcessCustomInsert before SumAndInsert or dt.Rows.Add. The methods change the shared
 * glObj (Cost_Centre, Department, GLCODE, PAYCODE) as they go, so later calls see the last values
 * written.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.DAL;
    using Lorrerex.WebUtil;
    using Renci.SshNet;
    using Renci.SshNet.Sftp;
    using Lorrerex.Misc;

    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        #region Private Method

        #region Custom Insert Methods
        /// <summary>
        /// Splits one pay-item amount across the company rows of dtFreeField by D_PERCENT, adding
        /// one journal line per row. For EAST on CALREREL, or DOVER on CALREREL-E, it also adds an
        /// opposite-side line on the GLMIDACC dummy account.
        /// </summary>
        private void CustomFreeFieldInsert(ref int BONU, ref bool IsSwap, GL glObj, ReportUtility reportUtil, Period period, Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataRow drResult, DataTable dtFreeField, AccessToken accesstoken, DbConnect DbConn)
        {
            // The split works like this: every row except the last gets its rounded share, stamt
            // keeps a running total of those shares, and edamt is what the last row receives so
            // that the shares add up to amt exactly.
            decimal amt = 0; // Payment Amount per Cost Centre
            decimal stamt = 0; // Starting Amount to Accumulate
            decimal edamt = 0; // Ending Amount for the last Row
            decimal dpercent = 0; // Percentage of the amount
            // Has one slot per company row, so a table with no rows makes an empty array, the loop
            // does not run and no journal line is added.
            decimal[] pamt = new decimal[dtFreeField.Rows.Count]; // hold all percentage amount
            bool bPost = true;
            string sErrMsg = string.Empty;

            for (int i = 0; i < dtFreeField.Rows.Count; i++)
            {
                DataTable dtADDITIONAL = null;
                DataRow drADDITIONAL = null;
                if (bPost)
                {
                    DataRow dr_result = null;

					if (drADDITIONAL != null)
                        dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drADDITIONAL, dtFreeField, zoneObj, accesstoken);
                    else
                        dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtFreeField, zoneObj, accesstoken);

                    // Copies the amount from the caller's drResult on every pass, so each share is
                    // taken from the full amount and not from a share written on an earlier pass.
                    dr_result["Amount1"] = drResult["Amount1"].ToString().Trim();
                    amt = Convert.ToDecimal(dr_result["Amount1"].ToString().Trim());
                    dpercent = Convert.ToDecimal(dtFreeField.Rows[i]["D_PERCENT"].ToString());

                    // Rounding uses MidpointRounding.AwayFromZero. For example, 10.01 split 50/50
                    // gives round(5.005) = 5.01 for the first row, and the last row gets 10.01 -
                    // 5.01 = 5.00.
                    if (i != dtFreeField.Rows.Count - 1)
                    {
                        pamt[i] = Math.Round(((dpercent / 100) * amt), 2, MidpointRounding.AwayFromZero);
                        stamt += pamt[i];
                        dr_result["Amount1"] = pamt[i];
                    }
                    else
                    {
                        // The last row's D_PERCENT is not used; it simply takes what is left. If
                        // the percentages are 40 and 40 on an amount of 100, the rows get 40 and
                        // 60. A table with one row gets the whole amount.
                        edamt = amt - stamt;
                        dr_result["Amount1"] = edamt;
                    }

                    // Runs only after Amount1 holds this row's share, so CheckDebitCredit and
                    // InsertCostCentre work on the split value and not on the full amount.
                    CheckDebitCredit(ref dr_result, glObj);
                    InsertCostCentre(glObj, dr_result, accesstoken, zoneObj);

					if (glObj.CODE == "SEA")
                        ProcessCustomInsert(ref dr_result, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);
                    
					// COMPANY is written after the helper calls above, so the free-field row's
					// company replaces any value those calls may have set; the swap just below can
					// then change it again.
					dr_result["COMPANY"] = dtFreeField.Rows[i]["COMPANY"].ToString().Trim();

					// Credit lines for EAST in CALREREL are booked under DOVER, and the CALREREL-E
					// rule below mirrors this; debit lines keep the row's company.
					if (glObj.DataBaseName == "CALREREL" && dr_result["DEBIT_CREDIT"].ToString().Trim() == "C" && dtFreeField.Rows[i]["COMPANY"].ToString().Trim() == "EAST")
                        dr_result["COMPANY"] = "DOVER";
                    if (glObj.DataBaseName == "CALREREL-E" && dr_result["DEBIT_CREDIT"].ToString().Trim() == "C" && dtFreeField.Rows[i]["COMPANY"].ToString().Trim() == "DOVER")
                        dr_result["COMPANY"] = "EAST";

					// For excel or pdf output the line goes to SumAndInsert only when the report
					// groups by Cost_Centre; otherwise it is added to dt as a separate row. Any
					// other format always goes through SumAndInsert.
					if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
                    {
                        if (reportUtil.GroupBy1 == "Cost_Centre")
                            SumAndInsert(glObj, dr_result, dt);
                        else
                            dt.Rows.Add(dr_result);
                    }
                    else
                        SumAndInsert(glObj, dr_result, dt);

                    // Tests the company of the free-field row, not the company that may have been
                    // swapped on dr_result. So both debit and credit lines for that company get a
                    // balancing entry on the dummy account.
                    if ((glObj.DataBaseName == "CALREREL" && dtFreeField.Rows[i]["COMPANY"].ToString().Trim() == "EAST") || (glObj.DataBaseName == "CALREREL-E" && dtFreeField.Rows[i]["COMPANY"].ToString().Trim() == "DOVER"))
                    {
                            DataRow drNew = dt.NewRow();
                            // Copies the finished line's values, then overwrites only the account,
                            // the description and the side fields below. Amounts, employee and
                            // period data stay the same as the original line.
                            drNew.ItemArray = dr_result.ItemArray.Clone() as object[];

                            // Both lookups use the key GLMIDACC under the code that GetCODE
                            // returns for the access token, and they run again for every
                            // qualifying row.
                            string sGLCODE = GLPara_GetParameter(new GL { CODE = GetCODE(accesstoken), KEY = "GLMIDACC" }, accesstoken);// dummy GL account
                            string sDESC = GLPara_GetDESC(new GL { CODE = GetCODE(accesstoken), KEY = "GLMIDACC" }, accesstoken); //dummy GL account desc
                            string GlCodeDesc = dr_result["GLCODE"].ToString().Trim(); // actual GL account for  company Cost.

                            drNew["GLCODE"] = sGLCODE;
                            drNew["GLCODEDESC"] = sDESC;
                            drNew["ACCTID"] = sGLCODE;
                            drNew["TRANSDESC"] = sDESC + "-" + dr_result["PayItemDesc"].ToString().Trim() + "-" + glObj.DateofPosting.ToString("MMMyy");
                            drNew["LINEDESC"] = sDESC;

                            // A debit line gets a credit mirror: the debit amount moves into
                            // ShowCredit and JRNLCR, the debit columns are set to zero, and GLType
                            // becomes B.
                            if (dr_result["DEBIT_CREDIT"].ToString().Trim() == "D")
                            {
                                drNew["DEBIT_CREDIT"] = "C";
                                drNew["ShowDebit"] = 0;
                                drNew["ShowCredit"] = dr_result["ShowDebit"];
                                // An empty TRANSAMT counts as 0 before the sign is flipped. For
                                // example, a TRANSAMT of 250 gives -250 in both TRANSAMT and
                                // SCURNAMT on the mirror line.
                                drNew["TRANSAMT"] = decimal.Parse(dr_result["TRANSAMT"].ToString().Trim() == "" ? "0" : dr_result["TRANSAMT"].ToString()) * -1;
                                drNew["SCURNAMT"] = decimal.Parse(dr_result["TRANSAMT"].ToString().Trim() == "" ? "0" : dr_result["TRANSAMT"].ToString()) * -1;
                                drNew["JRNLDR"] = 0;
                                drNew["JRNLCR"] = dr_result["JRNLDR"];
                                drNew["GLType"] = "B";
                            }
                            else if (dr_result["DEBIT_CREDIT"].ToString().Trim() == "C")
                            {
                                drNew["DEBIT_CREDIT"] = "D";
                                drNew["ShowCredit"] = 0;
                                drNew["ShowDebit"] = dr_result["ShowCredit"];
                                drNew["TRANSAMT"] = decimal.Parse(dr_result["TRANSAMT"].ToString().Trim() == "" ? "0" : dr_result["TRANSAMT"].ToString()) * -1;
                                drNew["SCURNAMT"] =decimal.Parse(dr_result["TRANSAMT"].ToString().Trim() == "" ? "0" : dr_result["TRANSAMT"].ToString()) * -1;
                                drNew["JRNLCR"] = 0;
                                drNew["JRNLDR"] = dr_result["JRNLCR"];
                                drNew["GLType"] = "P";

                                 if (glObj.DataBaseName == "CALREREL")
                                {
                                    drNew["COMPANY"] = "DOVER";
                                }
                            else if (glObj.DataBaseName == "CALREREL-E")
                                {
                                    drNew["COMPANY"] = "EAST";
                                }
                            }
                            // The mirror line always goes through SumAndInsert, whatever the
                            // report format, and it is added after the original line.
                            SumAndInsert(glObj, drNew, dt);
                    }
                }

            }

        }

        /// <summary>
        /// Splits one pay item across the cost-centre rows of dtTemp4 by D_PERCENT, using the same
        /// rounding and remainder rule as the free-field split. For promoter categories each share
        /// is then split again by brand; for other categories the recharge account rules are
        /// applied.
        /// </summary>
        private void CustomSplitInsert_BRATATIA(ref int BONU, ref bool IsSwap, GL glObj, ReportUtility reportUtil, Period period, Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, DataTable dtBrandAllocation, AccessToken accesstoken, DbConnect DbConn)
        {
            decimal amt = 0; // Payment Amount per Cost Centre
            decimal stamt = 0; // Starting Amount to Accumulate
            decimal edamt = 0; // Ending Amount for the last Row
            decimal dpercent = 0; // Percentage of the amount
            decimal[] pamt = new decimal[dtTemp4.Rows.Count]; // hold all percentage amount
            bool bPost = true;
            string sErrMsg = string.Empty;
            GLCodeDAL gLCodeDAL = new GLCodeDAL();

            for (int i = 0; i < dtTemp4.Rows.Count; i++)
            {
                // Sets glObj's cost-centre fields before calling PrepareData, so the prepared row
                // is built for this cost centre. When the loop ends, glObj still holds the last
                // row's values.
                glObj.Cost_Centre = dtTemp4.Rows[i]["COST_CENTRE"].ToString().Trim();
                glObj.Cost_Centre_Desc = dtTemp4.Rows[i]["DESC"].ToString().Trim();
                glObj.Department = dtTemp4.Rows[i]["DEPARTMENT"].ToString().Trim();

                DataTable dtADDITIONAL = null;
                DataRow drADDITIONAL = null;
                if (bPost)
                {
                    DataRow dr_result = null;

					if (drADDITIONAL != null)
                        dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drADDITIONAL, dtTemp4, zoneObj, accesstoken);
                    else
                        dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtTemp4, zoneObj, accesstoken);

                    // Unlike the free-field and brand splits, the amount here comes from the row
                    // that PrepareData just built, not from a caller's row.
                    amt = Convert.ToDecimal(dr_result["Amount1"].ToString().Trim());
                    dpercent = Convert.ToDecimal(dtTemp4.Rows[i]["D_PERCENT"].ToString());

                    if (i != dtTemp4.Rows.Count - 1)
                    {
                        pamt[i] = Math.Round(((dpercent / 100) * amt), 2, MidpointRounding.AwayFromZero);
                        stamt += pamt[i];
                        dr_result["Amount1"] = pamt[i];
                    }
                    else
                    {
                        edamt = amt - stamt;
                        dr_result["Amount1"] = edamt;
                    }

                    CheckDebitCredit(ref dr_result, glObj);
                    InsertCostCentre(glObj, dr_result, accesstoken, zoneObj);
                    // Runs for every share, whatever glObj.CODE is; the sibling methods only call
                    // it for a given code.
                    ProcessCustomInsert(ref dr_result, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);

                    // For an employee category found in PromoterGLCategoryList, the line is not
                    // inserted here. It is inserted only when its category's brand percentages
                    // total exactly 0 or exactly 100.
                    if (this.PromoterGLCategoryList.Contains(drTemp1["Category"].ToString().Trim()))
                    {
                        // Keeps only the allocation rows whose CATEGORY_CODE equals the employee's
                        // category.
                        DataRow[] drCatBrandAlloc = dtBrandAllocation.Select("CATEGORY_CODE='" + drTemp1["Category"].ToString().Trim() + "'");
                        DataTable dtBrandAllocationNew = new DataTable();

                        if (drCatBrandAlloc.Length != 0)
                            dtBrandAllocationNew = drCatBrandAlloc.CopyToDataTable();
                        else
                        {
                            // When no rows match, an empty table with the same columns is built,
                            // so the percentage total comes out as 0 and the line is inserted
                            // unsplit.
                            dtBrandAllocationNew.Columns.Add("CATEGORY_CODE", typeof(string));
                            dtBrandAllocationNew.Columns.Add("BRAND_CODE", typeof(string));
                            dtBrandAllocationNew.Columns.Add("PERCENT", typeof(decimal));
                            dtBrandAllocationNew.Columns.Add("PERIOD", typeof(string));
                        }

                        decimal decTotalPercent = 0;
                        bool bCorrectPercent = true;

                        foreach (DataRow dr in dtBrandAllocationNew.Rows)
                        {
                            decTotalPercent += Convert.ToDecimal(dr["PERCENT"].ToString());
                        }

                        // A total other than 0 or 100, such as 90, is written to the GL error log
                        // and sets bCorrectPercent to false, so neither branch below inserts this
                        // share.
                        if (decTotalPercent != 0 && decTotalPercent != 100)
                        {
                            this.glErrorLogDAL.GLErrorLog_Insert("Brand Allocation Setup : Employee [" + drTemp1["EMP_CODE"].ToString().Trim() + "] with total percentage not equal to 100 in Brand Allocation Setup.", zoneObj);
                            bCorrectPercent = false;
                        }

                        DataRow[] drbrandAllocation = null;
                        // Delete only marks the zero-percent rows as deleted.
                        // CustomBrandAllocationInsert calls AcceptChanges first, which removes
                        // them before it counts and indexes the rows.
                        drbrandAllocation = dtBrandAllocationNew.Select("PERCENT=0");
                        foreach (DataRow dr in drbrandAllocation)
                        {
                            dr.Delete();
                        }

                        // A total of exactly 100 sends the share on for a per-brand split. A total
                        // of 0 (no matching setup) inserts the share as it is, using the same
                        // output routing as elsewhere.
                        if ((decTotalPercent == 100) && bCorrectPercent)
                        {
                            if (dtBrandAllocationNew.Rows.Count > 0)
                                CustomBrandAllocationInsert(ref BONU, ref IsSwap, glObj, reportUtil, period, cycle, dt, drTemp1, drTemp2, drTemp3, dr_result, dtBrandAllocationNew, accesstoken, zoneObj);
                        }
                        else if (decTotalPercent == 0 && bCorrectPercent)
                        {
                            if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
                            {
                                if (reportUtil.GroupBy1 == "Cost_Centre")
                                    SumAndInsert(glObj, dr_result, dt);
                                else
                                    dt.Rows.Add(dr_result);
                            }
                            else
                                SumAndInsert(glObj, dr_result, dt);
                        }
                    }
                    else
                    {
                        // Pay codes listed in GL_ASACCList keep the account, description and
                        // remark that PrepareData gave them.
                        if (!this.GL_ASACCList.Contains(dr_result["PayCode"].ToString().Trim()))
                        {
                            // Only when the employee has a RechargeCST value and the line's GLTYPE
                            // is P is the account replaced by RechargeGLAcc. In every other case
                            // the current GL_ACCOUNT is written back unchanged.
                            dr_result["GL_ACCOUNT"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? drTemp1["RechargeGLAcc"].ToString().Trim() : dr_result["GL_ACCOUNT"].ToString().Trim() : dr_result["GL_ACCOUNT"].ToString().Trim();

                            // glObj.GLCODE must be set before the next line, because
                            // Load_GL_CODE_ByID looks the description up through glObj.
                            glObj.GLCODE = dr_result["GL_ACCOUNT"].ToString().Trim();
                            // For a recharged P line the lookup must return at least one row,
                            // since the code reads Rows[0]. Remark becomes "Xchg" in the same
                            // case.
                            dr_result["GLCodeDesc"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? gLCodeDAL.Load_GL_CODE_ByID(glObj, zoneObj).Rows[0]["DESC"].ToString().Trim() : dr_result["GLCodeDesc"].ToString().Trim() : dr_result["GLCodeDesc"].ToString().Trim();
                            dr_result["Remark"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? "Xchg" : dr_result["Remark"].ToString().Trim() : dr_result["Remark"].ToString().Trim();

                            // Recharged P lines are tagged "T" with the employee's TradingPartner.
                            // Recharged lines of any other GLTYPE have both fields cleared to
                            // empty, and lines that are not recharged keep their current values.
                            dr_result["COType3T"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? "T" : "" : dr_result["COType3T"].ToString().Trim();
                            dr_result["CO3TradingPartner"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? drTemp1["TradingPartner"].ToString().Trim() : "" : dr_result["CO3TradingPartner"].ToString().Trim();
                        }
                        if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
                        {
                            if (reportUtil.GroupBy1 == "Cost_Centre")
                                SumAndInsert(glObj, dr_result, dt);
                            else
                                dt.Rows.Add(dr_result);
                        }
                        else
                            SumAndInsert(glObj, dr_result, dt);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a single unsplit line for the pay item, then applies the same brand-allocation or
        /// recharge handling as CustomSplitInsert_BRATATIA.
        /// </summary>
        private void CustomNormalInsert_BRATATIA(ref int BONU, ref bool IsSwap, GL glObj, ReportUtility reportUtil, Period period, Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, DataTable dtBrandAllocation, AccessToken accesstoken, DbConnect DbConn)
        {
            bool bPost = true;
            string sErrMsg = string.Empty;
            DataTable dt_Additional = null;
            DataRow drADDITIONAL = null;
            GLCodeDAL gLCodeDAL = new GLCodeDAL();

            // Leaves glObj.Department set to the last row's DEPARTMENT. If dtTemp4 is empty, the
            // department is left unchanged.
            foreach (DataRow dr in dtTemp4.Rows)
            {
                glObj.Department = dr["DEPARTMENT"].ToString().Trim();
            }

            if (bPost)
            {
                DataRow dr_result = null;

				if (drADDITIONAL != null)
                    dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drADDITIONAL, dtTemp4, zoneObj, accesstoken);
                else
                    dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtTemp4, zoneObj, accesstoken);

                // The cost-centre step is skipped when dtTemp4 has no rows.
                if (dtTemp4.Rows.Count > 0)
                {
                    InsertCostCentre(glObj, dr_result, accesstoken, zoneObj);
                }

				if (glObj.CODE == "BRATATIA")
                    ProcessCustomInsert(ref dr_result, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);

                // Uses the same rules as the split version: the line is dropped when the brand
                // percentages total neither 0 nor 100, split by brand when they total 100, and
                // inserted as it is when they total 0.
                if (this.PromoterGLCategoryList.Contains(drTemp1["Category"].ToString().Trim()))
                {
                    DataRow[] drCatBrandAlloc = dtBrandAllocation.Select("CATEGORY_CODE='" + drTemp1["Category"].ToString().Trim() + "'");
                    DataTable dtBrandAllocationNew = new DataTable();

                    if (drCatBrandAlloc.Length != 0)
                        dtBrandAllocationNew = drCatBrandAlloc.CopyToDataTable();
                    else
                    {
                        dtBrandAllocationNew.Columns.Add("CATEGORY_CODE", typeof(string));
                        dtBrandAllocationNew.Columns.Add("BRAND_CODE", typeof(string));
                        dtBrandAllocationNew.Columns.Add("PERCENT", typeof(decimal));
                        dtBrandAllocationNew.Columns.Add("PERIOD", typeof(string));
                    }

                    decimal decTotalPercent = 0;
                    bool bCorrectPercent = true;

                    foreach (DataRow dr in dtBrandAllocationNew.Rows)
                    {
                        decTotalPercent += Convert.ToDecimal(dr["PERCENT"].ToString());
                    }

                    if (decTotalPercent != 0 && decTotalPercent != 100)
                    {
                        this.glErrorLogDAL.GLErrorLog_Insert("Brand Allocation Setup: Employee[" + drTemp1["EMP_CODE"].ToString().Trim() + "] with total percentage not equal to 100 in Brand Allocation Setup.", zoneObj);
                        bCorrectPercent = false;
                    }

                    DataRow[] drbrandAllocation = null;
                    drbrandAllocation = dtBrandAllocationNew.Select("PERCENT=0");
                    foreach (DataRow dr in drbrandAllocation)
                    {
                        dr.Delete();
                    }

                    if ((decTotalPercent == 100) && bCorrectPercent)
                    {
                        if (dtBrandAllocationNew.Rows.Count > 0)
                            CustomBrandAllocationInsert(ref BONU, ref IsSwap, glObj, reportUtil, period, cycle, dt, drTemp1, drTemp2, drTemp3, dr_result, dtBrandAllocationNew, accesstoken, zoneObj);
                    }
                    else if (decTotalPercent == 0 && bCorrectPercent)
                    {
                        if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
                        {
                            if (reportUtil.GroupBy1 == "Cost_Centre")
                                SumAndInsert(glObj, dr_result, dt);
                            else
                                dt.Rows.Add(dr_result);
                        }
                        else
                        {
                            SumAndInsert(glObj, dr_result, dt);
                        }
                    }
                }
                else
                {
                    // Uses the same recharge rules as the split version: only P lines of an
                    // employee with RechargeCST are moved to RechargeGLAcc and tagged with the
                    // trading partner.
                    if (!this.GL_ASACCList.Contains(dr_result["PayCode"].ToString().Trim()))
                    {
                        dr_result["GL_ACCOUNT"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? drTemp1["RechargeGLAcc"].ToString().Trim() : dr_result["GL_ACCOUNT"].ToString().Trim() : dr_result["GL_ACCOUNT"].ToString().Trim();

                        glObj.GLCODE = dr_result["GL_ACCOUNT"].ToString().Trim();
                        dr_result["GLCodeDesc"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? gLCodeDAL.Load_GL_CODE_ByID(glObj, zoneObj).Rows[0]["DESC"].ToString().Trim() : dr_result["GLCodeDesc"].ToString().Trim() : dr_result["GLCodeDesc"].ToString().Trim();
                        dr_result["Remark"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? "Xchg" : dr_result["Remark"].ToString().Trim() : dr_result["Remark"].ToString().Trim();

                        dr_result["COType3T"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? "T" : "" : dr_result["COType3T"].ToString().Trim();
                        dr_result["CO3TradingPartner"] = drTemp1["RechargeCST"].ToString().Trim() != string.Empty ? dr_result["GLTYPE"].ToString().Trim() == "P" ? drTemp1["TradingPartner"].ToString().Trim() : "" : dr_result["CO3TradingPartner"].ToString().Trim();
                    }

                    if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
                    {
                        if (reportUtil.GroupBy1 == "Cost_Centre")
                            SumAndInsert(glObj, dr_result, dt);
                        else
                            dt.Rows.Add(dr_result);
                    }
                    else
                        SumAndInsert(glObj, dr_result, dt);
                }
            }
        }

        /// <summary>
        /// Splits a line that is already split by cost centre, drResult, across brands by PERCENT.
        /// It uses the same rounding, with the remainder going to the last brand, and tags each
        /// part with its brand and the employee's division.
        /// </summary>
        private void CustomBrandAllocationInsert(ref int BONU, ref bool IsSwap, GL glObj, ReportUtility reportUtil, Period period, Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataRow drResult, DataTable dtBrandAllocation, AccessToken accesstoken, DbConnect DbConn)
        {
            decimal amt = 0; // Payment Amount per Cost Centre
            decimal stamt = 0; // Starting Amount to Accumulate
            decimal edamt = 0; // Ending Amount for the last Row
            decimal dpercent = 0; // Percentage of the amount
            // Removes the rows the caller marked as deleted, so the array size, the loop bound and
            // Rows[j] only see live brand rows.
            dtBrandAllocation.AcceptChanges();
            decimal[] pamt = new decimal[dtBrandAllocation.Rows.Count]; // hold all percentage amount
            bool bPost = true;
            string sErrMsg = string.Empty;

            for (int j = 0; j < dtBrandAllocation.Rows.Count; j++)
            {
                DataTable dt_Additional = null;
                DataRow drADDITIONAL = null;

                if (bPost)
                {
                    DataRow dr_result = null;

					if (drADDITIONAL != null)
                        dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drADDITIONAL, dtBrandAllocation, zoneObj, accesstoken);
                    else
                        dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtBrandAllocation, zoneObj, accesstoken);

                    // Each brand share is taken from the caller's cost-centre amount. For example,
                    // a 50.00 share split 60/40 becomes 30.00 and 20.00.
                    dr_result["Amount1"] = drResult["Amount1"].ToString().Trim();
                    amt = Convert.ToDecimal(dr_result["Amount1"].ToString().Trim());
                    dpercent = Convert.ToDecimal(dtBrandAllocation.Rows[j]["PERCENT"].ToString());

                    if (j != dtBrandAllocation.Rows.Count - 1)
                    {
                        pamt[j] = Math.Round(((dpercent / 100) * amt), 2, MidpointRounding.AwayFromZero);
                        stamt += pamt[j];
                        dr_result["Amount1"] = pamt[j];
                    }
                    else
                    {
                        edamt = amt - stamt;
                        dr_result["Amount1"] = edamt;
                    }

                    CheckDebitCredit(ref dr_result, glObj);
                    InsertCostCentre(glObj, dr_result, accesstoken, zoneObj);

					if (glObj.CODE == "BRATATIA")
                        ProcessCustomInsert(ref dr_result, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);

                    // The B and M type markers are set only on P lines, but the brand code and the
                    // channel columns are filled on every line.
                    dr_result["COType2B"] = dr_result["GLTYPE"].ToString().Trim() == "P" ? "B" : "";
                    dr_result["CO2BrandLineExtnPackTy"] = dtBrandAllocation.Rows[j]["BRAND_CODE"].ToString().Trim();

                    dr_result["COType4M_C"] = dr_result["GLTYPE"].ToString().Trim() == "P" ? "M" : "";
                    // The channel column takes the employee's Division from drTemp1.
                    dr_result["CO4MovementType_Channel"] = drTemp1["Division"].ToString().Trim();


                    if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
                    {
                        if (reportUtil.GroupBy1 == "Cost_Centre")
                            SumAndInsert(glObj, dr_result, dt);
                        else
                            dt.Rows.Add(dr_result);
                    }
                    else
                        SumAndInsert(glObj, dr_result, dt);
                }
            }
        }

        /// <summary>
        /// Prepares the pay item's line for the employee's department. When drTemp3 marks it as a
        /// transfer, it hands over to the RPTRX2 cost-transfer path. This method does not itself
        /// add the prepared line to dt.
        /// </summary>
        private void RPTRX2SplitInsert(ref int BONU, ref bool IsSwap, GL glObj, ReportUtility reportUtil, Period period, Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, AccessToken accesstoken, DbConnect DbConn)
        {
            bool bPost = true;
            string sErrMsg = string.Empty;
            DataTable dt_Additional = null;
            DataRow drADDITIONAL = null;

            foreach (DataRow dr in dtTemp4.Rows)
            {
                glObj.Department = dr["DEPARTMENT"].ToString().Trim();
            }

            if (bPost)
            {
                DataRow dr_result = null;

				if (drADDITIONAL != null)
                    dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drADDITIONAL, dtTemp4, zoneObj, accesstoken);
                else
                    dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtTemp4, zoneObj, accesstoken);
                if (dtTemp4.Rows.Count > 0)
                {
                    InsertCostCentre(glObj, dr_result, accesstoken, zoneObj);
                }
                // The custom step runs only for glObj.CODE equal to "RES".
                if (glObj.CODE == "RES")
                    ProcessCustomInsert(ref dr_result, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);

                // The check is case-insensitive and ignores surrounding spaces. Any value other
                // than "TRUE" ends the method with no lines added.
                if (drTemp3["TRANSFER"].ToString().ToUpper().Trim() == "TRUE" )
                {
                    // The pay code is remapped first, so SplitbyRPTRX2Table and CustomRTTRX2Insert
                    // both receive glObj with the mapped PAYCODE.
                    MapRTTRX2PayCode(ref glObj, drTemp2);

                    DataTable dtRPTRX2 = SplitbyRPTRX2Table(drTemp1, glObj, period, cycle);
                    // If no transfer rows come back, no transfer lines are added.
                    if (dtRPTRX2.Rows.Count > 0)
                        CustomRTTRX2Insert(ref BONU, ref IsSwap, glObj, reportUtil, period, cycle, dt, drTemp1, drTemp2, drTemp3, dtTemp4, dr_result, dtRPTRX2, accesstoken, zoneObj);
                }
            }
        }

        /// <summary>
        /// Changes glObj.PAYCODE in place. The OVERTIME and NPL_HOUR checks on TRANSTYPE come
        /// first; the other branches test the current pay code, and only the first match applies.
        /// </summary>
        private void MapRTTRX2PayCode(ref GL glObj, DataRow drPhtrx)
        {
            if (drPhtrx["TRANSTYPE"].ToString().Trim() == "OVERTIME")
            {
                // FACTOR must hold a boxed double for this cast to work. A factor of 1.5 becomes
                // 15 and the pay code "OT15"; a factor of 2 gives "OT20".
                double dFactor = ((double)drPhtrx["FACTOR"]) * 10;
                glObj.PAYCODE = "OT" + dFactor.ToString().Trim();
            }
            else if (drPhtrx["TRANSTYPE"].ToString().Trim() == "NPL_HOUR")
            {
                glObj.PAYCODE = "NPL HOUR";
            }
            else if (glObj.PAYCODE == "LATENESS_AMT")
            {
                glObj.PAYCODE = "LATENESS";
            }
            else if (glObj.PAYCODE == "CPFEE")
            {
                glObj.PAYCODE = "CPFEMPEE";
            }
            else if (glObj.PAYCODE == "CPFER")
            {
                glObj.PAYCODE = "CPFEMPER";
            }
        }

        /// <summary>
        /// Adds one cost-transfer line for each transfer row that passes the skip rules. It books
        /// the transfer amount against the other cost centre and, for credit lines, may use a dummy
        /// account for that cost centre's company.
        /// </summary>
        private void CustomRTTRX2Insert(ref int BONU, ref bool IsSwap, GL glObj, ReportUtility reportUtil, Period period, Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, DataRow drResult, DataTable dtRPTRX2, AccessToken accesstoken, DbConnect DbConn)
        {
            DataRow dr_result = null;
            GLCodeDAL gLCodeDAL = new GLCodeDAL();

                // PrepareData runs once, and every transfer line is cloned from this one prepared
                // row.
                dr_result = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtTemp4, zoneObj, accesstoken);

            ProcessCustomInsert(ref dr_result, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);

            foreach (DataRow dr in dtRPTRX2.Rows)
            {
                // The filter skips a transfer row if dt already has a matching line for the same
                // side, cost centre, employee and pay code.
                DataRow[] drCheckRow = dt.Select("Debit_Credit = '" + dr_result["DEBIT_CREDIT"].ToString().Trim() + "' and Cost_Centre = '" + dr["COST_CENTRE"].ToString().Trim() + "'  and EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "' and PayCode = '" + dr["ALLW_DED_CODE"].ToString().Trim() + "'");

                if (drCheckRow.Count() > 0)
                    continue;
                else
                {
                    // A transfer to the employee's own cost centre is skipped.
                    if (dr["COST_CENTRE"].ToString().Trim() == drTemp1["COST_CENTRE_CODE"].ToString().Trim())
                        continue;
                    else
                    {
                        string emp_DEPCode = drTemp1["DEPARTMENT_CODE"].ToString().Trim();
                        string rpt_DEPCode = "", COMPANY_CODE = "", rpt_GLCODE = "", DUM_COMMAP_CODE = "";
                        // The mapping table is fetched again for every transfer row. If no mapping
                        // matches, the department and company codes stay empty.
                        DataTable dtDepMappings = this.GetCstDepComMappingFactor();
                        DataRow[] rsDepMap = dtDepMappings.Select("COSTCENTRE_CODE='" + dr["COST_CENTRE"].ToString().Trim() + "'");
                        if (rsDepMap.Count() > 0)
                        {
                            rpt_DEPCode = rsDepMap[0]["DEPARTMENT_CODE"].ToString().Trim();
                            COMPANY_CODE = rsDepMap[0]["COMPANY_CODE"].ToString().Trim();
                        }
						// Compares at most the first three characters, so codes shorter than three
						// characters do not throw. A transfer is skipped when both departments
						// start with "YNG".
						if (emp_DEPCode.Substring(0, Math.Min(3, emp_DEPCode.Length)) == "YNG" && emp_DEPCode.Substring(0, Math.Min(3, emp_DEPCode.Length)) == rpt_DEPCode.Substring(0, Math.Min(3, rpt_DEPCode.Length)))
                        {
                            continue;
                        }

                        // A transfer is also skipped when both departments are exactly "EPLNUS".
                        if (emp_DEPCode == "EPLNUS" && emp_DEPCode == rpt_DEPCode)
                            continue;

                        // Only credit lines are redirected. Each dummyaccountList entry is read as
                        // company:account, and the first entry whose company matches wins.
                        if (dr_result["DEBIT_CREDIT"].ToString().Trim() == "C")
                        {
                            List<string> dummyaccountLst1 = new List<string>();
                            dummyaccountLst1 = dummyaccountList.Select(s => s.ToString()).ToList();

                            foreach (string AccList in dummyaccountLst1)
                            {
                                List<string> lstAccs = AccList.Split(':').ToList();
                                // Spaces are removed from both sides, so "AB C" matches "ABC".
                                if (COMPANY_CODE.Replace(" ", string.Empty) == lstAccs[0].ToString().Trim().Replace(" ", string.Empty))
                                {
                                    // Each matching entry must contain a colon, since the account
                                    // is read from the second part.
                                    rpt_GLCODE = lstAccs[1].ToString().Trim();
                                    DUM_COMMAP_CODE = "DUMMY1";
                                    break;
                                }
                            }
                        }

                        DataRow drNew = dt.NewRow();
                        drNew.ItemArray = dr_result.ItemArray.Clone() as object[];
                        drNew["COST_CENTRE"] = dr["COST_CENTRE"].ToString().Trim();
                        drNew["DEP_MAPCODE"] = rpt_DEPCode;
                        drNew["PayCode"] = dr["ALLW_DED_CODE"].ToString().Trim();
                        drNew["CYCLE"] = dr["CYCLE"].ToString().Trim();
                        // Amount1 is always made positive. For example, an AMOUNT of -120.50
                        // becomes 120.50.
                        if (Convert.ToDecimal(dr["AMOUNT"].ToString().Trim()) < 0)
                            drNew["Amount1"] = Convert.ToDecimal(dr["AMOUNT"].ToString().Trim()) * -1;
                        else
                            drNew["Amount1"] = dr["AMOUNT"].ToString().Trim();

                        // Whichever of ShowDebit or ShowCredit is non-zero on the cloned row takes
                        // the raw AMOUNT, so it keeps the transfer's original sign.
                        if (Convert.ToDecimal(drNew["ShowDebit"].ToString().Trim()) != 0)
                            drNew["ShowDebit"] = dr["AMOUNT"].ToString().Trim();

                        if (Convert.ToDecimal(drNew["ShowCredit"].ToString().Trim()) != 0)
                            drNew["ShowCredit"] = dr["AMOUNT"].ToString().Trim();

                        // When a dummy account was found, the line moves to that account under the
                        // DUMMY1 mapping code and its cost centre is cleared.
                        if (rpt_GLCODE != string.Empty)
                        {
                            drNew["GLCODE"] = rpt_GLCODE;
                            drNew["DEP_MAPCODE"] = DUM_COMMAP_CODE;
                            drNew["COST_CENTRE"] = "";
                        }

                        drNew["LineDescription"] = "Trsfr Cost-" + dr_result["EMPCODE"].ToString().Trim() + " " + dr_result["EMPNAME"].ToString().Trim();
                        // The journal description is the upper-case three-letter month and
                        // two-digit year of the period end date, followed by the mapped company
                        // code in brackets.
                        drNew["JournalDescription"] = period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim() + " Payroll Cost (" + COMPANY_CODE + ")";
                        SumAndInsert(glObj, drNew, dt);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The method body is empty, so a call returns at once without changing dt or any of its
        /// other arguments.
        /// </summary>
        public void GL_SAVETO_ORACLE(GL glObj, Period period, string OracleTable, DataTable dt, DbConnect dbconn)
        {
        }

        #endregion
    }
}
