/*
 * Builds and adjusts the rows of a payroll general-ledger posting table held in DataTables. Two
 * split methods move amounts out of credit rows into new rows, using bank transaction totals per
 * pay item. The Render and render helpers fill output columns of one row, or a whole table, from
 * its GL type, GL code, debit/credit flag, the employee row, the header row and the period. The
 * Generate methods add CPF rows derived from &ANL pay rows and adjust the matching CPF rows.
 * Filters are built by concatenating values into DataTable.Select expressions, and several methods
 * call AcceptChanges so deleted rows leave the table.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.Web.UI.HtmlControl;
using Lorrerex.DbUtil;
using System.Threading;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BAL;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GLPerformanceAdapter
    {
        /// <summary>
        /// For the "UEMS" GL code only, takes bank transaction totals per employee off a pay item's
        /// credit row and adds each total as its own credit row on the CHEQ_ACC GL code. Rows are
        /// collected in drList and appended only at the end.
        /// </summary>
        private void SplitPayItemsExcludeNegativeNettPay(List<string> allowCodes, ref DataTable dt, ref DataRow[] drNegativeNetPay, DataTable dtGLLine, DataTable dtHeaderNewGetAll, DataTable dtGLCode, ReportUtility reportUtil, Period period, Cycle cycle, string empInList, GL glObj, Query query, AccessToken accessToken, DbConnect DbConn)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accessToken);
            // When no connection is passed, a new one is opened here. The parameter is not ref, so
            // that connection stays local to this call.
            if (DbConn == null)
            {
                DbConn = new DbConnect();
                DbConn.OpenConnection(dbToken);
                DbConn.Timeout = 0;
                DbConn.IsEncrypt = accessToken.IsEncrypt;
            }
            // The timeout is set to 0 on a passed-in connection as well as on a new one.
            DbConn.Timeout = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                GlheadernewDAL headerDAL = new GlheadernewDAL();
                BankTrxDAL bankTrxDAL = new BankTrxDAL();
                if (allowCodes != null)
                {
                    List<DataRow> drList = new List<DataRow>();
                    // Each allow code is handled against the header row found for the GL object's
                    // category and that allow code. Codes whose header row has a blank CR_ACCOUNT
                    // are skipped.
                    foreach (string allow_Code in allowCodes)
                    {
                        GL PaysummaryPayItemObj = new GL();
                        PaysummaryPayItemObj.Category = glObj.Category.Trim();
                        PaysummaryPayItemObj.Allow_Code = allow_Code.Trim();
                        DataTable dtGLheadernewPayItem = dtHeaderNewGetAll.Select("CATEGORY='" + glObj.Category.Trim() + "' AND ALLOW_CODE='" + allow_Code.Trim() + "'").CopyToDataTable();
                        if (dtGLheadernewPayItem != null && dtGLheadernewPayItem.Rows.Count > 0 && dtGLheadernewPayItem.Rows[0]["CR_ACCOUNT"].ToString().Trim() != string.Empty)
                        {
                            DataRow[] drSelectContainPayItemAndCRAccount = null;
                            string glLineDesc = string.Empty;
                            // With GL lines on, the credit row must also match the line
                            // description of the header's DRLineID. New rows later take the
                            // description of CRLineID.
                            if (glObj.HasGLLine == true)
                            {
                                glLineDesc = GetGLLINEDescByID(dtGLheadernewPayItem.Rows[0]["DRLineID"].ToString(), dtGLLine).Trim();
                                drSelectContainPayItemAndCRAccount = dt.Select("Debit_Credit='C' AND GLCode='" + dtGLheadernewPayItem.Rows[0]["CR_ACCOUNT"].ToString() + "' AND LineDesc = '" + glLineDesc + "'");
                            }
                            else
                                drSelectContainPayItemAndCRAccount = dt.Select("Debit_Credit='C' AND GLCode='" + dtGLheadernewPayItem.Rows[0]["CR_ACCOUNT"].ToString() + "'");
                            if (drSelectContainPayItemAndCRAccount != null && drSelectContainPayItemAndCRAccount.Count() > 0)
                            {
                                // Only the "UEMS" GL code is split. For any other code this method
                                // finds the credit rows but changes nothing.
                                if (glObj.CODE == "UEMS")
                                {
                                    bankTrxDAL = new BankTrxDAL();
                                    DataTable dtbankTrxByPayItemCode = new DataTable();
                                    dtbankTrxByPayItemCode = bankTrxDAL.LoadBankTrxByAccNoByEMPNameAndTerminationDate(allow_Code.Trim(), period, cycle, empInList, DbConn);
                                    if (dtbankTrxByPayItemCode != null && dtbankTrxByPayItemCode.Rows.Count > 0)
                                    {
                                        // empInList is split on commas. Each part is put unquoted
                                        // into the EMP_NO filter below, so the parts must be plain
                                        // numbers.
                                        List<string> arREMNos = empInList.Split(new char[] { ',' })
                                                .ToList();
                                        foreach (string remNo in arREMNos)
                                        {
                                            DataRow[] drSelectbankTrxByPayitemCode = dtbankTrxByPayItemCode.Select("EMP_NO=" + remNo + "");
                                            // Only the first matching credit row is used. A row
                                            // that was Added and then deleted becomes Detached in
                                            // ADO.NET, hence both state checks.
                                            if (drSelectbankTrxByPayitemCode != null && drSelectbankTrxByPayitemCode.Count() > 0 && drSelectContainPayItemAndCRAccount[0].RowState != DataRowState.Deleted && drSelectContainPayItemAndCRAccount[0].RowState != DataRowState.Detached)
                                            {
                                                // Negative amounts are set to 0 in a copy, so the
                                                // bank table itself is not changed. Example: rows of
                                                // 300 and -50 give a sum of 300, not 250.
                                                DataTable dtbankTrxByPayItemCode_New = drSelectbankTrxByPayitemCode.CopyToDataTable();
                                                foreach (DataRow row in dtbankTrxByPayItemCode_New.Rows)
                                                {
                                                    if (decimal.Parse(row["TRAN_AMT"].ToString().Trim()) < 0)
                                                        row["TRAN_AMT"] = 0;
                                                }
                                                dtbankTrxByPayItemCode_New.AcceptChanges();
                                                Object sumObject;
                                                sumObject = dtbankTrxByPayItemCode_New.Compute("Sum(TRAN_AMT)", "");
                                                // Nothing is split when the clamped sum is 0 or the
                                                // sum is empty.
                                                if (!string.IsNullOrEmpty(sumObject.ToString()) && decimal.Parse(sumObject.ToString()) > 0)
                                                {

                                                    // Example: a credit row of 1000 and an employee sum
                                                    // of 300 leave 700 on the original and give 300 to
                                                    // the new row.
                                                    drSelectContainPayItemAndCRAccount[0]["ShowCredit"] = (decimal)drSelectContainPayItemAndCRAccount[0]["ShowCredit"] - decimal.Parse(sumObject.ToString());

                                                    DataRow newRow = dt.NewRow();
                                                    // The new row starts as a copy of every column of
                                                    // the credit row. Only the amount, GL code, GL type,
                                                    // description, cost centre and line description are
                                                    // then replaced.
                                                    newRow.ItemArray = (object[])drSelectContainPayItemAndCRAccount[0].ItemArray.Clone();
                                                    newRow["ShowCredit"] = decimal.Parse(sumObject.ToString());
                                                    newRow["GLCode"] = CHEQ_ACC.ToString().Trim();

                                                    GLCodeDAL glCodeDAL = new GLCodeDAL();
                                                    // This also overwrites GLCODE on the caller's glObj
                                                    // with CHEQ_ACC.
                                                    glObj.GLCODE = CHEQ_ACC.ToString().Trim();
                                                    DataTable dt2 = dtGLCode.Select("GLCODE='" + glObj.GLCODE + "'").CopyToDataTable();
                                                    newRow["GLTYPE"] = dt2.Rows.Count > 0 ? dt2.Rows[0]["GLTYPE"].ToString().Trim() : "";
                                                    newRow["GLCodeDesc"] = dt2.Rows.Count > 0 ? dt2.Rows[0]["DESC"].ToString().Trim() : "";
                                                    // The cost centre comes from the employee's first
                                                    // bank transaction row, not from the credit row.
                                                    newRow["Cost_Centre"] = drSelectbankTrxByPayitemCode[0]["COST_CENTRE"].ToString().Trim();
                                                    if (glObj.HasGLLine == true)
                                                    {
                                                        string drLineIDByPayItem = GetGLLINEDescByID(dtGLheadernewPayItem.Rows[0]["CRLineID"].ToString(), dtGLLine);
                                                        newRow["LineDesc"] = drLineIDByPayItem.Trim();
                                                    }
                                                    drList.Add(newRow);
                                                }
                                                // This runs even when no sum was taken off. A credit
                                                // row already at 0 is deleted. Once deleted, the
                                                // row is skipped for later employees.
                                                decimal amendAmount = (decimal)drSelectContainPayItemAndCRAccount[0]["ShowCredit"];
                                                if (amendAmount == 0)
                                                    drSelectContainPayItemAndCRAccount[0].Delete();
                                            }
                                        }
                                    }
                                }
								
                            }
                        }
                    }
                    // Rows are added only after every allow code is done. This way the Select
                    // calls in the loop see only the original rows, and no new CHEQ_ACC row can be
                    // picked up as a credit row.
                    foreach (DataRow row in drList)
                        dt.Rows.Add(row);
                }
            }
        }
        /// <summary>
        /// Splits each pay item's credit rows by the total bank transaction amount for that pay
        /// item. Unlike the method above, it makes no per-employee split, sets no negatives to 0,
        /// keeps the original GL code and handles every matching credit row.
        /// </summary>
        private void SplitPayItems(List<string> allowCodes, ref DataTable dt, DataTable dtGLLine, DataTable dtHeaderNewGetAll, Period period, Cycle cycle, string empInList, GL glObj, Query query, AccessToken accessToken, DbConnect DbConn)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                GlheadernewDAL headerDAL = new GlheadernewDAL();
                BankTrxDAL bankTrxDAL = new BankTrxDAL();
                if (allowCodes != null)
                {
                    List<DataRow> drList = new List<DataRow>();
                    foreach (string allow_Code in allowCodes)
                    {
                        DataTable dtbankTrxByPayItemCode = new DataTable();
                        // Bank transactions are loaded for every allow code, even one whose header
                        // row is later skipped.
                        dtbankTrxByPayItemCode = bankTrxDAL.LoadBankTrxByAccNo(allow_Code.Trim(), period, cycle, empInList, DbConn, false);
                        GL PaysummaryPayItemObj = new GL();
                        PaysummaryPayItemObj.Category = glObj.Category.Trim();
                        PaysummaryPayItemObj.Allow_Code = allow_Code.Trim();
                        DataTable dtGLheadernewPayItem = dtHeaderNewGetAll.Select("CATEGORY='" + glObj.Category.Trim() + "' AND ALLOW_CODE='" + allow_Code.Trim() + "'").CopyToDataTable();
                        if (dtGLheadernewPayItem != null && dtGLheadernewPayItem.Rows.Count > 0 && dtGLheadernewPayItem.Rows[0]["CR_ACCOUNT"].ToString().Trim() != string.Empty)
                        {
                            DataRow[] drSelectContainPayItemAndCRAccount = null;
                            string glLineDesc = string.Empty;
                            if (glObj.HasGLLine == true)
                            {
                                glLineDesc = GetGLLINEDescByID(dtGLheadernewPayItem.Rows[0]["DRLineID"].ToString(), dtGLLine).Trim();
                                drSelectContainPayItemAndCRAccount = dt.Select("Debit_Credit='C' AND GLCode='" + dtGLheadernewPayItem.Rows[0]["CR_ACCOUNT"].ToString() + "' AND LineDesc = '" + glLineDesc + "'");
                            }
                            else
                                drSelectContainPayItemAndCRAccount = dt.Select("Debit_Credit='C' AND GLCode='" + dtGLheadernewPayItem.Rows[0]["CR_ACCOUNT"].ToString() + "'");
                            if (drSelectContainPayItemAndCRAccount != null && drSelectContainPayItemAndCRAccount.Count() > 0)
                            {
                                // Each matching credit row has the whole sum taken off and gets
                                // its own split row of that sum.
                                foreach (DataRow row in drSelectContainPayItemAndCRAccount)
                                {
                                    if (dtbankTrxByPayItemCode != null && dtbankTrxByPayItemCode.Rows.Count > 0)
                                    {
                                            Object sumObject;
                                            sumObject = dtbankTrxByPayItemCode.Compute("Sum(TRAN_AMT)", "");
                                            // The sum is skipped when empty or when its text is
                                            // exactly "0". A negative sum is still split, which
                                            // raises the original row's credit.
                                            if (!string.IsNullOrEmpty(sumObject.ToString()) && sumObject.ToString() != "0")
                                            {

                                                row["ShowCredit"] = (decimal)row["ShowCredit"] - decimal.Parse(sumObject.ToString());

                                                DataRow newRow = dt.NewRow();
                                                newRow.ItemArray = (object[])row.ItemArray.Clone();
                                                newRow["ShowCredit"] = decimal.Parse(sumObject.ToString());

                                                if (glObj.HasGLLine == true)
                                                {
                                                    string drLineIDByPayItem = GetGLLINEDescByID(dtGLheadernewPayItem.Rows[0]["CRLineID"].ToString(), dtGLLine);
                                                    newRow["LineDesc"] = drLineIDByPayItem.Trim();
                                                }
                                                drList.Add(newRow);
                                            }
                                            // This check runs whether or not a split happened. Any
                                            // credit row left at exactly 0 is deleted.
                                            decimal amendAmount = (decimal)row["ShowCredit"];
                                            if (amendAmount == 0)
                                                row.Delete();
                                    }
                                }
                                
                            }
                        }
                    }
                    // New rows are appended after all allow codes, for the same reason as in the
                    // method above.
                    foreach (DataRow row in drList)
                        dt.Rows.Add(row);
                }
            }
        }
		/// <summary>
		/// Rows of GL type "P" get an empty company area code. Every other type gets the literal
		/// "0011".
		/// </summary>
		private void RenderSAP_COMPANY_AREACODE(ref DataRow dr, GL glObj)
        {

            if (dr["GLTYPE"].ToString().Trim() == "P")
                dr["SAP_COMPANYAREACODE"] = "";
            else
                dr["SAP_COMPANYAREACODE"] = "0011";


        }

        /// <summary>
        /// For GL type "P", looks up the GL object's cost centre in dtCodeTableByCst and writes its
        /// MAPCODE without the first two characters. Example: "AB1234" gives "1234", while "AB"
        /// stays "AB". All other types get an empty SAPCODE.
        /// </summary>
        private void RenderSAPCODE(ref DataRow dr, DataTable dtCodeTableByCst, GL glObj)
        {

            if (dr["GLTYPE"].ToString().Trim() == "P")
            {
                CodeDAL codeDAL = new CodeDAL();
                DataTable dt = new DataTable();
                dt = dtCodeTableByCst.Select("CODE='" + glObj.Cost_Centre.Trim() + "'").CopyToDataTable();
                String mapcode = string.Empty;

                if (dt != null && dt.Rows.Count > 0)
                {
                    // A DBNull or blank MAPCODE gives an empty string, and so does a cost centre
                    // with no row.
                    mapcode = dt.Rows[0]["MAPCODE"] is System.DBNull || dt.Rows[0]["MAPCODE"].ToString().Trim() == "" ? "" : dt.Rows[0]["MAPCODE"].ToString().Trim();
                }

                dr["SAPCODE"] = mapcode.Length > 2 ? mapcode.Substring(2) : mapcode;
            }
            else
                dr["SAPCODE"] = "";
        }

        private void RenderSAP_INTERNALCODE(ref DataRow dr, GL glObj, DataRow drGLHeaderNew)
        {
            dr["SAP_INTERNALCODE"] = drGLHeaderNew["SAP_INTERNAL_CODE"].ToString().Trim();
        }
        /// <summary>
        /// The memo reads "SALARY POSTING " plus the period end month abbreviation in upper case,
        /// the four-digit year with no space, a hyphen and the row's LineDesc. The month name
        /// follows the current thread culture, and single quotes in LineDesc are doubled in the
        /// stored text.
        /// </summary>
        private void RenderGL_MEMOLINE(ref DataRow dr, GL glObj, Period period)
        {

            dr["GL_MEMOLINE"] = "SALARY POSTING " + ((Period)period).EndDate.ToString("MMM").ToUpper().Trim() + ((Period)period).EndDate.ToString("yyyy").ToUpper().Trim() + "-" + dr["LineDesc"].ToString().Trim().Replace("'", "''");

        }
        /// <summary>
        /// Credit rows take the header's credit text code. Any other flag, including blank, takes
        /// the debit text code.
        /// </summary>
        private void RenderSAP_TEXTCODE(ref DataRow dr, GL glObj, DataRow drGLHeaderNew)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "C")
                dr["SAP_TEXTCODE"] = drGLHeaderNew["SAP_TEXT_CODE_CR"].ToString().Trim();
            else
                dr["SAP_TEXTCODE"] = drGLHeaderNew["SAP_TEXT_CODE_DR"].ToString().Trim();
        }
        /// <summary>
        /// Writes the description of the GL object's category from dtCodeTableByCLS, with single
        /// quotes doubled. It is empty when the category has no row.
        /// </summary>
        private void RenderSAP_CLDESC(ref DataRow dr, DataTable dtCodeTableByCLS, GL glObj)
        {

            CodeDAL codeDAL = new CodeDAL();
            DataTable dt = new DataTable();
            dt = dtCodeTableByCLS.Select("CODE='" + glObj.Category + "'").CopyToDataTable();
            string desc = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                desc = dt.Rows[0]["DESC"].ToString().Trim().Replace("'", "''");
            }

            dr["CL_DESC"] = desc;
        }
        /// <summary>
        /// The GL code "SS001" is the only one marked as a vendor account. Every other code is a
        /// ledger account.
        /// </summary>
        private void RenderAccount_Type(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLCODE"].ToString().Trim() == "SS001")
                dr["Account_Type"] = "Vendor";
            else
                dr["Account_Type"] = "Ledger";
        }
        /// <summary>
        /// The non-ledger account is "SS001" for that code only and empty for all others. This
        /// matches the Account_Type rule above.
        /// </summary>
        private void RenderNon_ledgerAccount(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLCODE"].ToString().Trim() == "SS001")
                dr["NonLedger_Account"] = "SS001";
            else
                dr["NonLedger_Account"] = "";
        }

        /// <summary>
        /// The main account is left empty for "SS001" and holds the trimmed GL code otherwise.
        /// </summary>
        private void RenderMain_Account(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLCODE"].ToString().Trim() == "SS001")
                dr["MAIN_ACCOUNT"] = "";
            else
                dr["MAIN_ACCOUNT"] = dr["GLCODE"].ToString().Trim();
        }

        /// <summary>
        /// Example: type "P", GL code "6000" and cost centre "C1" give "6000-C1---". Non-"P" rows
        /// use that same format only for the GL code "20500.0020" and use the bare GL code
        /// otherwise.
        /// </summary>
        private void RenderAccount(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLTYPE"].ToString().Trim() == "P")
                dr["ACCOUNT"] = dr["GLCODE"].ToString().Trim() + "-" + dr["COST_CENTRE"].ToString().Trim() + "---";
            else
            {
                if (dr["GLCODE"].ToString().Trim() == "20500.0020")
                {
                    dr["ACCOUNT"] = dr["ACCOUNT"] = dr["GLCODE"].ToString().Trim() + "-" + dr["COST_CENTRE"].ToString().Trim() + "---";
                }
                else
                    dr["ACCOUNT"] = dr["GLCODE"].ToString().Trim();
            }
        }
        /// <summary>
        /// Invoice and document get the same text: the employee's division ("FTTRAINEE" shortened
        /// to "FT"), " SALARY-", then the first four characters of period.Value, a hyphen and the
        /// next two. Value must be at least six characters long, or Substring throws.
        /// </summary>
        private void RenderInvoiceANDDocument(ref DataRow dr, GL glObj, DataRow drEmployee, Period period)
        {
            dr["INVOICE"] = ((drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim()) + " SALARY-" + period.Value.Substring(0, 4) + "-" + period.Value.Substring(4, 2));
            dr["DOCUMENT"] = ((drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim()) + " SALARY-" + period.Value.Substring(0, 4) + "-" + period.Value.Substring(4, 2));

        }

        /// <summary>
        /// For the "CBTL" GL code the text is "SS001-", the division (with "FTTRAINEE" as "FT"),
        /// LineDesc and a hyphen, ending with the upper-case month abbreviation and two-digit year.
        /// Other codes use the employee's company, " Payroll " and the same month and year.
        /// </summary>
        private void RenderDescription(ref DataRow dr, GL glObj, DataRow drEmployee, Period period)
        {
            if (glObj.CODE == "CBTL")
                dr["Description"] = "SS001-" + ((drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim()) + " " + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "-" + period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim());
            else
                dr["Description"] = drEmployee["COMPANY"].ToString().Trim() + " Payroll " + period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim();
        }
        /// <summary>
        /// Deletes every row whose PAYCODE is in GL_ASACCList. AcceptChanges then removes the
        /// deleted rows from Rows, so later loops and counts no longer see them.
        /// </summary>
        private void RemoveASACC(ref DataTable dtTransaction)
        {
            foreach (string paycodeToRemove in GL_ASACCList)
            {
                DataRow[] drPaycodeToRemoves = dtTransaction.Select("PAYCODE = '" + paycodeToRemove + "'");
                foreach (DataRow dr in drPaycodeToRemoves)
                {
                    dr.Delete();
                }
            }
            dtTransaction.AcceptChanges();
        }
        /// <summary>
        /// Replaces COST_CENTRE with the mapped value from CST_MAP_List for the row's GL code. If
        /// there is no entry or the value is empty, the row is left as it is.
        /// </summary>
        private void RenderCostCentreMapcode(ref DataRow dr)
        {
            string map = FindValueFromListDictionary(CST_MAP_List, "GLCODE", "COST_CENTRE", dr["GLCODE"].ToString().Trim());
            if (!string.IsNullOrEmpty(map))
            {
                dr["COST_CENTRE"] = map;
            }
        }
        /// <summary>
        /// Debit rows check the header's DRLineID and all other rows check CRLineID. If that line
        /// ID is in LineMapList, the row is marked split by employee code. The returned flag is
        /// what the renderDMES methods take as isSplit.
        /// </summary>
        private bool getDMESIsSplitByEmployee(ref DataRow dr, DataRow drGLHeaderNew)
        {
            string drLineIDGetFromPayItemSelection = dr["Debit_Credit"].ToString().Trim() == "D" ? drGLHeaderNew["DRLineID"].ToString().Trim() : drGLHeaderNew["CRLineID"].ToString().Trim();
            if (LineMapList.Contains(drLineIDGetFromPayItemSelection))
            {
                dr["IS_SPLIT"] = "T";
                dr["ID_FOR_SPLIT"] = dr["EMPCODE"].ToString().Trim();
                return true;
            }
            else
            {
                dr["IS_SPLIT"] = "F";
                dr["ID_FOR_SPLIT"] = "";
                return false;
            }
        }
        /// <summary>
        /// Builds a dotted account string from the company map code, the header GL code and a
        /// division suffix. The suffix comes from the debit or credit vendor code: "NONE" gives no
        /// suffix, an empty code gives "." plus the employee's DIVISION_MAPCODE, and any other code
        /// gives "." plus that code.
        /// </summary>
        private string renderDMESAccount(DataRow drEmployee, DataRow drGLHeaderNew, bool isSplit, string debitCredit, string glType, string drVendorCode, string crVendorCode)
        {
            string divisionMapcode = "";
            string result = "";
            if (debitCredit == "D")
            {
                divisionMapcode = drVendorCode;
            }
            else
            {
                divisionMapcode = crVendorCode;
            }
            if (divisionMapcode == "NONE")
            {
                divisionMapcode = "";
            }
            else if (divisionMapcode == "")
            {
                divisionMapcode = "." + drEmployee["DIVISION_MAPCODE"].ToString().Trim();
            }
            else
            {
                divisionMapcode = "." + divisionMapcode;
            }

            String companyMapcode = "";
            // TryGetValue leaves companyMapcode null for an unknown company. String concatenation
            // treats null as empty, so the result then starts with ".".
            companyMapcodeDictionary.TryGetValue(drEmployee["Company"].ToString().Trim(), out companyMapcode);
            // Example: company map "C1", GL code "5000" and suffix ".X9" give "C1.5000.X9" for a
            // split type "B" row and "C1.5000" when not split. A non-"B" row in section "S2" gives
            // "DS2.5000.X9" whatever the split flag.
            if (glType == "B")
            {
                if (isSplit)
                {
                    result = companyMapcode + "." + drGLHeaderNew["GLCODE"].ToString().Trim() + divisionMapcode;
                }
                else
                {
                    result = companyMapcode + "." + drGLHeaderNew["GLCODE"].ToString().Trim();
                }
            }
            else
            {
                result = "D" + drEmployee["SECTION"].ToString().Trim() + "." + drGLHeaderNew["GLCODE"].ToString().Trim() + divisionMapcode;
            }
            return result;
        }
        /// <summary>
        /// Only split rows get a subledger type. Otherwise the column keeps whatever value it
        /// already had.
        /// </summary>
        private void renderDMESSubledgerType(ref DataRow dr, bool isSplit)
        {
            if (isSplit)
                dr["SUBLEDGER_TYPE"] = "A";
        }
        /// <summary>
        /// As with the type, only split rows take the employee's SUBLEDGER, and other rows are left
        /// unchanged.
        /// </summary>
        private void renderDMESSubledger(ref DataRow dr, DataRow drEmployee, bool isSplit)
        {
            if (isSplit)
                dr["SUBLEDGER"] = drEmployee["SUBLEDGER"].ToString().Trim();
        }
        private void renderDMESRemark(ref DataRow dr, Period period)
        {
            // period.Value must be exactly in yyyyMM form, or ParseExact throws. The output is the
            // year, a space and the month abbreviation in the current culture, then a space and
            // LineDesc.
            dr["REMARK"] = DateTime.ParseExact(period.Value, "yyyyMM", CultureInfo.InvariantCulture).ToString("yyyy MMM").Trim() + " " + dr["LineDesc"].ToString().Trim();
        }
        /// <summary>
        /// Copies the shown amount into the debit or credit column by the row's flag. Any flag
        /// other than "D" is treated as a credit, and the other amount column is not touched.
        /// </summary>
        private void renderShowToAmountDebitCredit(ref DataTable dtTransaction)
        {
            foreach (DataRow row in dtTransaction.Rows)
            {
                if (row["Debit_Credit"].ToString() == "D")
                {
                    // Convert.ToDecimal on the text uses the current culture. ShowDebit, and
                    // ShowCredit below, must hold a number, since an empty string throws.
                    row["AMOUNT_DEBIT"] = Convert.ToDecimal(row["ShowDebit"].ToString().Trim());
                }
                else
                {
                    row["AMOUNT_CREDIT"] = Convert.ToDecimal(row["ShowCredit"].ToString().Trim());
                }
            }
            dtTransaction.AcceptChanges();
        }
        /// <summary>
        /// For each non-bonus &amp;ANL row with a positive employee amount, adds CPF rows for that
        /// amount and moves the same amount into the employee's existing CPFEE and CPFER rows of
        /// the same cycle. Rates come from the CPF percent functions through the class's DbConn.
        /// </summary>
        private void Generate_ANLCPF(ref DataTable dtTemp2, GL GLObj, Period period, bool isIncludeContractCurrency = false)
        {
            DataRow[] drsAnl = dtTemp2.Select("PAYCODE = '&ANL' and AMT_EE > 0 and CYCLE<>'B' ");
            foreach (DataRow dr in drsAnl)
            {
                DataRow[] drsCPFEE = dtTemp2.Select("PAYCODE = 'CPFEE'  and CYCLE ='" + dr["CYCLE"].ToString().Trim() + "' and EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "'");
                if (drsCPFEE.Length > 0)
                {
                    // The stored value is a percentage, so it is divided by 100. Example: 1000 at
                    // 20 percent gives 200.00, rounded to two places with midpoint values away
                    // from zero.
                    decimal CPFEE = CPFEMPEE_PERCENT(ref DbConn, dr["EMPCODE"].ToString().Trim(), period) / 100;
                    decimal cpfeerValue = Math.Round((Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) * CPFEE), 2, MidpointRounding.AwayFromZero);

                    DataRow drNewCPFEE = dtTemp2.NewRow();
                    drNewCPFEE["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewCPFEE["PAYCODE"] = "&ANLCPFEE";
                    drNewCPFEE["AMT_EE"] = cpfeerValue;
                    drNewCPFEE["AMT_ER"] = 0;
                    drNewCPFEE["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewCPFEE["SELECT"] = dr["SELECT"].ToString().Trim();
                    // CATEGORY is copied only when the table has that column. The CYCLE guard also
                    // protects tables built without it.
                    if (dtTemp2.Columns.Contains("CATEGORY")) drNewCPFEE["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) drNewCPFEE["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(drNewCPFEE);

                    // Only the first matching CPFEE row is raised by the new employee amount.
                    drsCPFEE[0]["AMT_EE"] = Convert.ToDecimal(drsCPFEE[0]["AMT_EE"].ToString().Trim()) + cpfeerValue;
                }

                DataRow[] drsCPFER = dtTemp2.Select("PAYCODE = 'CPFER' and CYCLE ='" + dr["CYCLE"].ToString().Trim() + "' and EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "'");
                if (drsCPFER.Length > 0)
                {
                    decimal CPFER = CPFEMPER_PERCENT(ref DbConn, dr["EMPCODE"].ToString().Trim(), period) / 100;
                    // The employer share is also computed on the &ANL row's employee amount.
                    // Example: 1000 at 17 percent gives 170.00.
                    decimal cpferValue = Math.Round((Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) * CPFER), 2, MidpointRounding.AwayFromZero);
                    DataRow drNewCPFER = dtTemp2.NewRow();
                    drNewCPFER["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewCPFER["PAYCODE"] = "&ANLCPFER";
                    drNewCPFER["AMT_EE"] = 0;
                    drNewCPFER["AMT_ER"] = cpferValue;
                    drNewCPFER["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewCPFER["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) drNewCPFER["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) drNewCPFER["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(drNewCPFER);

                    // The employer amount is taken off the first CPFER row, unlike the employee
                    // side, which is added. Example: 500 becomes 330.
                    drsCPFER[0]["AMT_ER"] = Convert.ToDecimal(drsCPFER[0]["AMT_ER"].ToString().Trim()) - cpferValue;
                }
                // The new rows carry &ANLCPFEE or &ANLCPFER, not &ANL. The drsAnl array was also
                // fixed before the loop, so rows added here are never processed as &ANL rows.
                dtTemp2.AcceptChanges();
            }
        }
        /// <summary>
        /// Does the same as Generate_ANLCPF for bonus-cycle &amp;ANL rows. It matches BONUCPFEE and
        /// BONUCPFER rows by employee in any cycle, but the new rows still use the &amp;ANLCPFEE
        /// and &amp;ANLCPFER pay codes.
        /// </summary>
        private void Generate_ANLBONUCPF(ref DataTable dtTemp2, GL GLObj, Period period, bool isIncludeContractCurrency = false)
        {
            DataRow[] drsAnl = dtTemp2.Select("PAYCODE = '&ANL' and AMT_EE > 0 and CYCLE='B' ");
            foreach (DataRow dr in drsAnl)
            {
                DataRow[] drsCPFEE = dtTemp2.Select("PAYCODE = 'BONUCPFEE' and EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "'");
                if (drsCPFEE.Length > 0)
                {
                    decimal CPFEE = CPFEMPEE_PERCENT(ref DbConn, dr["EMPCODE"].ToString().Trim(), period) / 100;
                    decimal cpfeerValue = Math.Round((Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) * CPFEE), 2, MidpointRounding.AwayFromZero);

                    DataRow drNewCPFEE = dtTemp2.NewRow();
                    drNewCPFEE["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewCPFEE["PAYCODE"] = "&ANLCPFEE";
                    drNewCPFEE["AMT_EE"] = cpfeerValue;
                    drNewCPFEE["AMT_ER"] = 0;
                    drNewCPFEE["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewCPFEE["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) drNewCPFEE["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) drNewCPFEE["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(drNewCPFEE);

                    drsCPFEE[0]["AMT_EE"] = Convert.ToDecimal(drsCPFEE[0]["AMT_EE"].ToString().Trim()) + cpfeerValue;
                }

                DataRow[] drsCPFER = dtTemp2.Select("PAYCODE = 'BONUCPFER' and EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "'");
                if (drsCPFER.Length > 0)
                {
                    decimal CPFER = CPFEMPER_PERCENT(ref DbConn, dr["EMPCODE"].ToString().Trim(), period) / 100;
                    decimal cpferValue = Math.Round((Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) * CPFER), 2, MidpointRounding.AwayFromZero);
                    DataRow drNewCPFER = dtTemp2.NewRow();
                    drNewCPFER["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    drNewCPFER["PAYCODE"] = "&ANLCPFER";
                    drNewCPFER["AMT_EE"] = 0;
                    drNewCPFER["AMT_ER"] = cpferValue;
                    drNewCPFER["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    drNewCPFER["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) drNewCPFER["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) drNewCPFER["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(drNewCPFER);

                    drsCPFER[0]["AMT_ER"] = Convert.ToDecimal(drsCPFER[0]["AMT_ER"].ToString().Trim()) - cpferValue;
                }
                dtTemp2.AcceptChanges();
            }
        }
        /// <summary>
        /// Returns the employer CPF percentage for the employee and period from the
        /// GET_CPFPERCENT_EMPEEER function. A null maximum becomes 0, and a null employee number or
        /// period value is sent as an empty string with quotes doubled.
        /// </summary>
        public decimal CPFEMPER_PERCENT(ref DbConnect DbConn, string EmpNo, Period period)
        {
            double temp = 0;
            string sQuery = "select TOP 1 Convert(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0))  from dbo.[GET_CPFPERCENT_EMPEEER] ('" + (EmpNo ?? "").Replace("'", "''") + "','" + (period.Value ?? "").Replace("'", "''") + "') ";
            // The scalar is read into a double and then cast to decimal. Callers divide the result
            // by 100.
            bool bResult = DbConn.ExecuteScalar(sQuery, true, ref temp);
            return (decimal)temp;
        }
        /// <summary>
        /// Same query as the employer version, but it reads EMPLOYEE_MAX.
        /// </summary>
        private decimal CPFEMPEE_PERCENT(ref DbConnect DbConn, string EmpNo, Period period)
        {
            double temp = 0;
            string sQuery = "select TOP 1 Convert(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0))  from dbo.[GET_CPFPERCENT_EMPEEER] ('" + (EmpNo ?? "").Replace("'", "''") + "','" + (period.Value ?? "").Replace("'", "''") + "') ";
            bool bResult = DbConn.ExecuteScalar(sQuery, true, ref temp);
            return (decimal)temp;
        }
        /// <summary>
        /// Returns the trimmed keyToTake value of the first dictionary whose keyToCheck entry
        /// equals valueToSearch, or "" when none matches. Both key names are upper-cased, the value
        /// comparison is case-sensitive, and a matched dictionary must contain keyToTake or the
        /// indexer throws.
        /// </summary>
        private string FindValueFromListDictionary(List<Dictionary<string, string>> keyValuePairs, string keyToCheck, string keyToTake, string valueToSearch)
        {
            var dictionaryWithIdSix = keyValuePairs.FirstOrDefault(row => row.ContainsKey(keyToCheck.ToUpper()) && row[keyToCheck.ToUpper()] == valueToSearch);
            if (dictionaryWithIdSix != null)
            {
                return dictionaryWithIdSix[keyToTake.ToUpper()].ToString().Trim();
            }
            return "";
        }
    }
}
