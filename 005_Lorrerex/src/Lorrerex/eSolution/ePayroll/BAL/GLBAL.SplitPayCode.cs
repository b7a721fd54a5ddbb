/*
 * Reshapes a working DataTable of per-employee pay rows (EMPCODE, PAYCODE, AMT_EE, AMT_ER,
 * TRIAL_RUN, SELECT, plus CATEGORY and CYCLE when present), which every method but the last
 * receives as dtTemp2 and edits in place. The split methods replace one combined row with an
 * employee-only row and an employer-only row. Split_CPFEMPClaim first loads each employee's
 * transactions to apportion CPFEMP between a claim share and the remainder. Split_CPFEMPFund then
 * removes the CPFEE or CPFER rows that the claim split writes. Other methods turn fixed leave
 * balances into ANLV_BAL rows, add rows from other tables, flag employees whose net wage is
 * negative, and fill display debit and credit columns from a signed amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtility;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        #region Split

        /// <summary>
        /// For each row with the given PAYCODE, adds a PAYCODE+"EE" row that carries only AMT_EE
        /// and a PAYCODE+"ER" row that carries only AMT_ER, then drops the original row. For
        /// example, code "ABC" with AMT_EE 50 and AMT_ER 100 becomes "ABCEE" (50, 0) and "ABCER"
        /// (0, 100). The rows to split are picked once before the loop, so the new rows are never
        /// split again.
        /// </summary>
        private void Split_INDO_PAYCODE(ref DataTable dtTemp2, BO.GL GLObj, string PAYCODE, bool isIncludeContractCurrency = false)
        {
            DataRow[] drBPJSKSCPF = dtTemp2.Select("PAYCODE = '" + PAYCODE + "'");
            if (drBPJSKSCPF.Length > 0)
            {
                foreach (DataRow dr in drBPJSKSCPF)
                {
                    DataRow drNewEE = dtTemp2.NewRow();
                    // Text columns are trimmed when copied, but the amount objects are copied
                    // unchanged.
                    drNewEE["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewEE["PAYCODE"] = PAYCODE + "EE";
                    drNewEE["AMT_EE"] = dr["AMT_EE"];
                    drNewEE["AMT_ER"] = 0;
                    drNewEE["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewEE["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        drNewEE["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        drNewEE["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    // COMPANY is copied only for GARVILIO and FCURR_CODE only when the flag is set.
                    // With those options the source table must have those columns.
                    if (GLObj.CODE == "GARVILIO")
                        drNewEE["COMPANY"] = dr["COMPANY"].ToString().Trim();
                    if (isIncludeContractCurrency)
                        drNewEE["FCURR_CODE"] = dr["FCURR_CODE"].ToString().Trim();
                    dtTemp2.Rows.Add(drNewEE);

                    DataRow drNewER = dtTemp2.NewRow();
                    drNewER["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewER["PAYCODE"] = PAYCODE + "ER";
                    drNewER["AMT_EE"] = 0;
                    drNewER["AMT_ER"] = dr["AMT_ER"];
                    drNewER["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewER["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        drNewER["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        drNewER["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    if (GLObj.CODE == "GARVILIO")
                        drNewER["COMPANY"] = dr["COMPANY"].ToString().Trim();
                    if (isIncludeContractCurrency)
                        drNewER["FCURR_CODE"] = dr["FCURR_CODE"].ToString().Trim();
                    dtTemp2.Rows.Add(drNewER);

                    // Remove takes the original out of the collection; AcceptChanges then commits
                    // every pending change in the table, including the two new rows, so afterwards
                    // they all read as Unchanged.
                    dtTemp2.Rows.Remove(dr);
                    dtTemp2.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Works like Split_INDO_PAYCODE, but builds the new codes by replacing every "EMP" in
        /// PAYCODE with "EE" or "ER", so "XEMP" becomes "XEE" and "XER". If PAYCODE has no "EMP",
        /// both new rows keep the original code, and each still carries only one side of the
        /// amount.
        /// </summary>
        private void Split_MY_PAYCODE(ref DataTable dtTemp2, BO.GL GLObj, string PAYCODE, bool isIncludeContractCurrency = false)
        {
            DataRow[] drBPJSKSCPF = dtTemp2.Select("PAYCODE = '" + PAYCODE + "'");
            if (drBPJSKSCPF.Length > 0)
            {
                foreach (DataRow dr in drBPJSKSCPF)
                {
                    DataRow drNewEE = dtTemp2.NewRow();
                    drNewEE["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewEE["PAYCODE"] = PAYCODE.Replace("EMP", "EE");
                    drNewEE["AMT_EE"] = dr["AMT_EE"];
                    drNewEE["AMT_ER"] = 0;
                    drNewEE["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewEE["SELECT"] = dr["SELECT"].ToString().Trim();
                    // For GL code ROCKET, both new rows also copy Section_Desc and Location_Desc,
                    // so the table must have those columns in that case.
                    if (GLObj.CODE == "ROCKET")
                    {
                        drNewEE["Section_Desc"] = dr["Section_Desc"].ToString().Trim();
                        drNewEE["Location_Desc"] = dr["Location_Desc"].ToString().Trim();
                    }
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        drNewEE["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        drNewEE["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    if (GLObj.CODE == "GARVILIO")
                        drNewEE["COMPANY"] = dr["COMPANY"].ToString().Trim();
                    if (isIncludeContractCurrency)
                        drNewEE["FCURR_CODE"] = dr["FCURR_CODE"].ToString().Trim();
                    dtTemp2.Rows.Add(drNewEE);

                    DataRow drNewER = dtTemp2.NewRow();
                    drNewER["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewER["PAYCODE"] = PAYCODE.Replace("EMP", "ER");
                    drNewER["AMT_EE"] = 0;
                    drNewER["AMT_ER"] = dr["AMT_ER"];
                    drNewER["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewER["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (GLObj.CODE == "ROCKET")
                    {
                        drNewER["Section_Desc"] = dr["Section_Desc"].ToString().Trim();
                        drNewER["Location_Desc"] = dr["Location_Desc"].ToString().Trim();
                    }
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        drNewER["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        drNewER["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    if (GLObj.CODE == "GARVILIO")
                        drNewER["COMPANY"] = dr["COMPANY"].ToString().Trim();
                    if (isIncludeContractCurrency)
                        drNewER["FCURR_CODE"] = dr["FCURR_CODE"].ToString().Trim();
                    dtTemp2.Rows.Add(drNewER);

                    dtTemp2.Rows.Remove(dr);
                    dtTemp2.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// For each CPFEMP row, loads that employee's transactions for the period and the row's
        /// cycle and sums the allowance and claim amounts. GetClaimCPFAmt then gives the claim
        /// share for each side. A "CLAIM" report keeps that share as CPFEE and CPFER rows; any
        /// other report type keeps the original amount minus the share. New rows with a zero amount
        /// are not added, and the CPFEMP row is always removed.
        /// </summary>
        private void Split_CPFEMPClaim(ref DataTable dtTemp2, BO.GL GLObj, Period period, ReportUtility reportUtility, AccessToken accessToken)
        {
            DataRow[] dgCPFEMP = dtTemp2.Select("PAYCODE = 'CPFEMP'");
            DataRow[] dgVOLEECPF = dtTemp2.Select("PAYCODE = 'VOLEECPF'");
            DataRow[] dgVOLERCPF = dtTemp2.Select("PAYCODE = 'VOLERCPF'");

            PHtrxDAL phtrxDAL = new PHtrxDAL();

            CodeDAL codeDAL = new CodeDAL();
            AllowanceDAL allowanceDAL = new AllowanceDAL();

            // The "','" inside the string makes a two-item list, SUB and MED, in the same
            // ','-joined form as the code lists built below.
            string mapFieldInCategory = "SUB','MED";
            DataTable dtClaimCodeInCodeCategory = codeDAL.LoadMapFieldInCategory(mapFieldInCategory, _accessToken);
            // The MAPFIELD values of those categories are the claim pay codes.
            string[] ClaimCodeArray = dtClaimCodeInCodeCategory.AsEnumerable().Select(row => row.Field<string>("MAPFIELD")).ToArray();
            string ClaimCodeString = string.Join("','", ClaimCodeArray);

            // Looks up allowance codes flagged IS_FUND "A" for the year, which is the first four
            // characters of the period value, e.g. "2011".
            DataTable dtCategoryCode = allowanceDAL.GetFieldValue("ALLOW_CODE", new Dictionary<string, object>
                        {
                            {"IS_FUND", "A"},
                            {"YEAR", period.Value.Substring(0,4)} //period will be like '201101'
                        }, _accessToken);

            // Keeps only allowance codes that are also claim codes. For example, allowance codes
            // A, B and C with claim codes B and D give just "B".
            string[] arrIndsubCode = dtCategoryCode.AsEnumerable().Where(row => ClaimCodeArray.Contains(row.Field<string>("ALLOW_CODE"))).Select(row => row.Field<string>("ALLOW_CODE")).ToArray();
            string StrIndsubCode = string.Join("','", arrIndsubCode);

            // Joins all fund allowance codes, not just the claim ones; this list drives the INDSUB
            // totals.
            string strCodeCategoryCode = string.Join("','", dtCategoryCode.AsEnumerable().Select(row => row.Field<string>("ALLOW_CODE")).ToArray());

            if (dgCPFEMP.Length > 0)
            {
                foreach (DataRow dr in dgCPFEMP)
                {
                    BO.EmployeeQueryItem queryItem = new BO.EmployeeQueryItem();
                    queryItem.EmpNo = dr["EMPCODE"].ToString().Trim();
                    queryItem.Period = period.Value;
                    queryItem.Cycle = dr["CYCLE"].ToString().Trim();

                    DataTable dtPHtrxClaim = phtrxDAL.GetPHtrxAll(queryItem, _accessToken);
                    // The joined lists become filters such as "PAYCODE in ('A','B','C')". An empty
                    // list becomes "in ('')", which matches only an empty pay code. Because the
                    // claim codes are a subset of the allowance codes, each claim row is counted
                    // in both totals.
                    DataRow[] dtINDSUBs = dtPHtrxClaim.Select("PAYCODE in ('" + strCodeCategoryCode + "')");
                    DataRow[] dtClaims = dtPHtrxClaim.Select("PAYCODE in ('" + StrIndsubCode + "')");
                    double INDSUB_EE = 0;
                    double INDSUB_ER = 0;

                    double CLAIM_EE = 0;
                    double CLAIM_ER = 0;

                    foreach (DataRow drINDSUB in dtINDSUBs)
                    {
                        // A DBNull amount turns into an empty string and is skipped, so it adds
                        // nothing. The cast requires the column to hold double values.
                        if (drINDSUB["AMT_EE"].ToString() != "")
                        {
                            INDSUB_EE += (drINDSUB["AMT_EE"] == null) ? 0 : (double)drINDSUB["AMT_EE"];
                        }
                        if (drINDSUB["AMT_ER"].ToString() != "")
                        {
                            INDSUB_ER += (drINDSUB["AMT_ER"] == null) ? 0 : (double)drINDSUB["AMT_ER"];
                        }
                    }

                    foreach (DataRow drClaim in dtClaims)
                    {
                        if (drClaim["AMT_EE"].ToString() != "")
                        {
                            CLAIM_EE += (drClaim["AMT_EE"] == null) ? 0 : (double)drClaim["AMT_EE"];
                        }
                        if (drClaim["AMT_ER"].ToString() != "")
                        {
                            CLAIM_ER += (drClaim["AMT_ER"] == null) ? 0 : (double)drClaim["AMT_ER"];
                        }
                    }

                    DataRow drNewEEClaim = dtTemp2.NewRow();
                    drNewEEClaim["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewEEClaim["PAYCODE"] = "CPFEE";
                    // Example: AMT_EE 500 with a claim share of 120 gives 120 on a "CLAIM" report
                    // and 380 otherwise. Convert.ToInt32 rounds the original to the nearest
                    // integer, with halves going to the even number.
                    int claimAmt = GetClaimCPFAmt(dr, "CPFEE", INDSUB_EE, CLAIM_EE, period.Value, GLObj);
                    drNewEEClaim["AMT_EE"] = (GLObj.CustomGLReportType == "CLAIM") ? claimAmt : Convert.ToInt32(dr["AMT_EE"]) - claimAmt;
                    drNewEEClaim["AMT_ER"] = 0;
                    drNewEEClaim["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewEEClaim["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        drNewEEClaim["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        drNewEEClaim["CYCLE"] = dr["CYCLE"].ToString().Trim();

                    // The row is added only when its amount is not zero. The check compares the
                    // text form of the amount with "0".
                    if (drNewEEClaim["AMT_EE"].ToString().Trim() != "0")
                    {
                        dtTemp2.Rows.Add(drNewEEClaim);
                    }

                    DataRow drNewERClaim = dtTemp2.NewRow();
                    // The employer side follows the same steps, using the ER totals and AMT_ER.
                    int claimER = GetClaimCPFAmt(dr, "CPFER", INDSUB_ER, CLAIM_ER, period.Value, GLObj);
                    drNewERClaim["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewERClaim["PAYCODE"] = "CPFER";
                    drNewERClaim["AMT_EE"] = 0;
                    drNewERClaim["AMT_ER"] = (GLObj.CustomGLReportType == "CLAIM") ? claimER : Convert.ToInt32(dr["AMT_ER"]) - claimER;
                    drNewERClaim["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewERClaim["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        drNewERClaim["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        drNewERClaim["CYCLE"] = dr["CYCLE"].ToString().Trim();

                    if (drNewERClaim["AMT_ER"].ToString().Trim() != "0")
                    {
                        dtTemp2.Rows.Add(drNewERClaim);
                    }
                    // The CPFEMP row goes even when both new rows were zero and skipped, so that
                    // employee's CPF total leaves the table.
                    dtTemp2.Rows.Remove(dr);
                    dtTemp2.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Report type "CLAIM" keeps everything. "FUND" removes every CPFEE row, and any other
        /// type, including a null one, removes every CPFER row.
        /// </summary>
        private void Split_CPFEMPFund(ref DataTable dtTemp2, BO.GL GLObj, Period period, ReportUtility reportUtility, AccessToken accessToken)
        {
            if (GLObj.CustomGLReportType == "CLAIM")
                return;
            else
            {
                string payCode = "";
                if (GLObj.CustomGLReportType == "FUND")
                {
                    payCode = "CPFEE";
                }
                else
                {
                    payCode = "CPFER";
                }
                DataRow[] dgCPFEMP = dtTemp2.Select("PAYCODE = '" + payCode + "'");
                if (dgCPFEMP.Length > 0)
                {
                    foreach (DataRow dr in dgCPFEMP)
                    {
                        dtTemp2.Rows.Remove(dr);
                        dtTemp2.AcceptChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Turns each FIXED_ANLV_BAL row into an ANLV_BAL row that carries only AMT_EE. If the same
        /// employee and cycle already have an ANLV_BAL row, the fixed row is dropped instead. The
        /// filter always uses CYCLE, so the table needs that column.
        /// </summary>
        private void Map_ANLV_BAL(ref DataTable dtTemp2, BO.GL GLObj)
        {
            DataRow[] drANLV_BAL = dtTemp2.Select("PAYCODE = 'FIXED_ANLV_BAL'");
            if (drANLV_BAL.Length > 0)
            {
                foreach (DataRow dr in drANLV_BAL)
                {
                    // Rows converted earlier in this loop count here. A second FIXED_ANLV_BAL row
                    // for the same employee and cycle finds the first one's ANLV_BAL row and is
                    // dropped.
                    DataRow[] drEmpANLV_BAL = dtTemp2.Select("EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "' and CYCLE = '" + dr["CYCLE"].ToString().Trim() + "' and PAYCODE = 'ANLV_BAL'");
                    if (drEmpANLV_BAL.Length > 0)
                    {
                        dtTemp2.Rows.Remove(dr);
                        dtTemp2.AcceptChanges();
                    }
                    else
                    {
                        DataRow drMapANLV_BAL = dtTemp2.NewRow();
                        drMapANLV_BAL["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                        drMapANLV_BAL["PAYCODE"] = "ANLV_BAL";
                        // The cast requires AMT_EE to hold a double that is not DBNull.
                        drMapANLV_BAL["AMT_EE"] = (double)dr["AMT_EE"];
                        drMapANLV_BAL["AMT_ER"] = 0;
                        drMapANLV_BAL["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                        drMapANLV_BAL["SELECT"] = dr["SELECT"].ToString().Trim();
                        if (dtTemp2.Columns.Contains("CATEGORY"))
                            drMapANLV_BAL["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                        if (dtTemp2.Columns.Contains("CYCLE"))
                            drMapANLV_BAL["CYCLE"] = dr["CYCLE"].ToString().Trim();
                        dtTemp2.Rows.Add(drMapANLV_BAL);

                        dtTemp2.Rows.Remove(dr);
                        dtTemp2.AcceptChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Adds up the employee's NETT_WAGE AMT_EE values and deletes those rows. If the total is
        /// negative, it sets IS_NEGATIVE_NETTWAGE to "T". For example, -100 and 30 give -70, so the
        /// flag is set. A zero or positive total leaves the flag as it was.
        /// </summary>
        private void Modify_Employee_Is_Negative_Nett_Wage(DataRow drEmployee, ref DataTable dtTransaction)
        {
            // The employee row is read by EMP_CODE, while the transaction table's column is
            // EMPCODE.
            DataRow[] drEmployeeNetWagePayCodes = dtTransaction.Select("EMPCODE = '" + drEmployee["EMP_CODE"]?.ToString() + "' AND PAYCODE = 'NETT_WAGE'");
            decimal netWageAmount;
            netWageAmount = decimal.Zero;
            foreach (DataRow drEmployeeNetWagePayCode in drEmployeeNetWagePayCodes)
            {
                // Each NETT_WAGE row needs a numeric AMT_EE. A DBNull value becomes "", and
                // Convert.ToDecimal throws a FormatException on it.
                netWageAmount = netWageAmount + Convert.ToDecimal(drEmployeeNetWagePayCode["AMT_EE"].ToString().Trim());
                drEmployeeNetWagePayCode.Delete();
            }
            if (netWageAmount < 0)
            {
                drEmployee["IS_NEGATIVE_NETTWAGE"] = "T";
                // Commits only the flag on the employee row. The AcceptChanges below then finally
                // removes the deleted wage rows from the table.
                drEmployee.AcceptChanges();
            }
            dtTransaction.AcceptChanges();
        }

        /// <summary>
        /// For each source row, adds a "#AWCPFEMPER" row and a "#OWCPFEMPER" row that carry the
        /// source's AW and OW amounts as employer amounts. A side is skipped when its amount is
        /// zero. TRIAL_RUN, SELECT and CATEGORY come from dtTemp2's first row, so dtTemp2 must not
        /// be empty; CYCLE comes from the source row. The new rows are not committed here.
        /// </summary>
        private void InsertAWOWCPFEMPER(ref DataTable dtTemp2, BO.GL GLObj, DataRow[] drAWOWCPFEMPER)
        {
            foreach (DataRow dr in drAWOWCPFEMPER)
            {
                if (Convert.ToDecimal(dr["AWCPFEMPER"].ToString().Trim()) != 0)
                {
                    DataRow newDr = dtTemp2.NewRow();
                    newDr["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                    newDr["PAYCODE"] = "#AWCPFEMPER";
                    newDr["AMT_EE"] = 0;
                    newDr["AMT_ER"] = dr["AWCPFEMPER"];
                    newDr["TRIAL_RUN"] = dtTemp2.Rows[0]["TRIAL_RUN"].ToString().Trim();
                    newDr["SELECT"] = dtTemp2.Rows[0]["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        newDr["CATEGORY"] = dtTemp2.Rows[0]["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        newDr["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(newDr);
                }
                if (Convert.ToDecimal(dr["OWCPFEMPER"].ToString().Trim()) != 0)
                {
                    DataRow newDrOW = dtTemp2.NewRow();
                    newDrOW["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                    newDrOW["PAYCODE"] = "#OWCPFEMPER";
                    newDrOW["AMT_EE"] = 0;
                    newDrOW["AMT_ER"] = dr["OWCPFEMPER"];
                    newDrOW["TRIAL_RUN"] = dtTemp2.Rows[0]["TRIAL_RUN"].ToString().Trim();
                    newDrOW["SELECT"] = dtTemp2.Rows[0]["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        newDrOW["CATEGORY"] = dtTemp2.Rows[0]["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        newDrOW["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(newDrOW);
                }
            }
        }

        /// <summary>
        /// Reads the same source columns as InsertAWOWCPFEMPER but writes them under "AWCPFER" and
        /// "OWCPFER", with no leading '#'.
        /// </summary>
        private void InsertAWOWCPFER(ref DataTable dtTemp2, BO.GL GLObj, DataRow[] drAWOWCPFER)
        {
            foreach (DataRow dr in drAWOWCPFER)
            {
                if (Convert.ToDecimal(dr["AWCPFEMPER"].ToString().Trim()) != 0)
                {
                    DataRow newDr = dtTemp2.NewRow();
                    newDr["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                    newDr["PAYCODE"] = "AWCPFER";
                    newDr["AMT_EE"] = 0;
                    newDr["AMT_ER"] = dr["AWCPFEMPER"];
                    newDr["TRIAL_RUN"] = dtTemp2.Rows[0]["TRIAL_RUN"].ToString().Trim();
                    newDr["SELECT"] = dtTemp2.Rows[0]["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        newDr["CATEGORY"] = dtTemp2.Rows[0]["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        newDr["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(newDr);
                }
                if (Convert.ToDecimal(dr["OWCPFEMPER"].ToString().Trim()) != 0)
                {
                    DataRow newDrOW = dtTemp2.NewRow();
                    newDrOW["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                    newDrOW["PAYCODE"] = "OWCPFER";
                    newDrOW["AMT_EE"] = 0;
                    newDrOW["AMT_ER"] = dr["OWCPFEMPER"];
                    newDrOW["TRIAL_RUN"] = dtTemp2.Rows[0]["TRIAL_RUN"].ToString().Trim();
                    newDrOW["SELECT"] = dtTemp2.Rows[0]["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        newDrOW["CATEGORY"] = dtTemp2.Rows[0]["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        newDrOW["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(newDrOW);
                }
            }
        }

        /// <summary>
        /// Adds one GROSS_CPFER_SDL row for each source row with a non-zero AMOUNT. Unlike the CPF
        /// inserts, the amount goes to AMT_EE. This method also takes TRIAL_RUN, SELECT and
        /// CATEGORY from dtTemp2's first row.
        /// </summary>
        private void InsertGROSS_CPFER_SDL(ref DataTable dtTemp2, BO.GL GLObj, DataTable dtGROSS_CPFER_SDL)
        {
            foreach (DataRow dr in dtGROSS_CPFER_SDL.Rows)
            {
                if (Convert.ToDecimal(dr["AMOUNT"].ToString().Trim()) != 0)
                {
                    DataRow newDr = dtTemp2.NewRow();
                    newDr["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    newDr["PAYCODE"] = "GROSS_CPFER_SDL";
                    newDr["AMT_EE"] = dr["AMOUNT"];
                    newDr["AMT_ER"] = 0;
                    newDr["TRIAL_RUN"] = dtTemp2.Rows[0]["TRIAL_RUN"].ToString().Trim();
                    newDr["SELECT"] = dtTemp2.Rows[0]["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY"))
                        newDr["CATEGORY"] = dtTemp2.Rows[0]["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE"))
                        newDr["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(newDr);
                }
            }
        }

        /// <summary>
        /// Fills ShowDebit or ShowCredit from Amount1, depending on whether Debit_Credit is "D" or
        /// anything else, and always sets the other column to 0. The GL code decides whether the
        /// sign is kept, made positive or reversed.
        /// </summary>
        private void CheckDebitCredit(ref DataRow dr, BO.GL glObj)
        {
            // PELVEZO, like the default branch at the end, always shows a positive value: -250 and
            // 250 both show as 250.
            if (glObj.CODE == "PELVEZO")
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["ShowDebit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                    dr["ShowCredit"] = 0;
                }
                else
                {
                    dr["ShowCredit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                    dr["ShowDebit"] = 0;
                }
            }
            else if (glObj.CODE == "CBTL")
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    // For CBTL, a DMALLOC row with DMALLOCATION "T" flips the sign instead, so
                    // -250 shows as 250 and 250 shows as -250. All other CBTL rows show the
                    // absolute value.
                    if (dr["PayCode"].ToString().Trim() == "DMALLOC" && dr["DMALLOCATION"].ToString().Trim() == "T")
                    {
                        dr["ShowDebit"] = Convert.ToDecimal(dr["Amount1"].ToString()) * (-1);
                        dr["ShowCredit"] = 0;
                    }
                    else
                    {
                        dr["ShowDebit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                        dr["ShowCredit"] = 0;
                    }
                }
                else
                {
                    if (dr["PayCode"].ToString().Trim() == "DMALLOC" && dr["DMALLOCATION"].ToString().Trim() == "T")
                    {
                        dr["ShowCredit"] = Convert.ToDecimal(dr["Amount1"].ToString()) * (-1);
                        dr["ShowDebit"] = 0;
                    }
                    else
                    {
                        dr["ShowCredit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                        dr["ShowDebit"] = 0;
                    }
                }
            }
            else if (glObj.CODE == "SNCF" && glObj.CustomGLReportType == "CLAIM")
            {
                // SNCF claim reports, PLPP and BRH annual leave balance reports keep the sign, so
                // a negative Amount1 shows as a negative debit or credit.
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["ShowDebit"] = Convert.ToDecimal(dr["Amount1"].ToString());
                    dr["ShowCredit"] = 0;
                }
                else
                {
                    dr["ShowCredit"] = Convert.ToDecimal(dr["Amount1"].ToString());
                    dr["ShowDebit"] = 0;
                }
            }
            else if (glObj.CODE == "PLPP")
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["ShowDebit"] = Convert.ToDecimal(dr["Amount1"].ToString());
                    dr["ShowCredit"] = 0;
                }
                else
                {
                    dr["ShowCredit"] = Convert.ToDecimal(dr["Amount1"].ToString());
                    dr["ShowDebit"] = 0;
                }
            }
            else if (glObj.CODE == "BRH" && glObj.CustomGLReportType == "ANNUAL_LEAVE_BALANCE")
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["ShowDebit"] = Convert.ToDecimal(dr["Amount1"].ToString());
                    dr["ShowCredit"] = 0;
                }
                else
                {
                    dr["ShowCredit"] = Convert.ToDecimal(dr["Amount1"].ToString());
                    dr["ShowDebit"] = 0;
                }
            }
            else
            {
                if (dr["Debit_Credit"].ToString().Trim() == "D")
                {
                    dr["ShowDebit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                    dr["ShowCredit"] = 0;
                }
                else
                {
                    dr["ShowCredit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                    dr["ShowDebit"] = 0;
                }
            }
        }
        #endregion
    }
}
