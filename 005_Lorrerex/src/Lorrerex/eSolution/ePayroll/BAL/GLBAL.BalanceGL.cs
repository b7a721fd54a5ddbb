/*
 * Adds balancing adjustment lines to a general-ledger DataTable and fills in bank-related columns
 * on GL rows. BalanceGLByT1 nets the employee rows for each client/report combination. It appends
 * one total line cloned from a template row, plus one offsetting line per classification. Those
 * inserted rows get amounts from RenderBaseAmount or set directly, and a LineDesc from
 * RenderEmployerBankAccount. UpdateBankDisbursementAmount overwrites the credit on the bank GL
 * rows with summed bank transactions. RenderStatus marks the first and last rows, and
 * IsGLHeaderSet logs errors when a debit/credit header pair cannot be found.
 */
using System;
using System.Linq;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        /// <summary>
        /// Works in place on dt through ref; nothing is returned, and rows are only appended.
        /// Employee rows are those with a non-empty EmpRefNo, and every inserted row is cloned from
        /// a template with an empty EmpRefNo. Because of that, later Select calls never count the
        /// inserted rows as employee rows. ShowDebit and ShowCredit must hold non-null decimals,
        /// because Field&lt;decimal&gt; throws on DBNull.
        /// </summary>
        private void BalanceGLByT1(ref DataTable dt, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.GL glObj, ref Lorrerex.eSolution.ePayroll.DAL.GLErrorLogDAL glErrorLogDAL, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken)
        {
            // A null or empty table is left untouched.
            if (dt != null && dt.Rows.Count > 0)
            {
                DataView dvGLEmployee = new DataView(dt);
                // The distinct Classification_Desc values are taken once, before any rows are
                // added. Both branches later loop over this snapshot to create the
                // per-classification offsets.
                DataTable dtGroupBy = dvGLEmployee.ToTable(true, "Classification_Desc");
                // With a single classification there is nothing to spread across, so no adjustment
                // is made.
                if (dtGroupBy != null && dtGroupBy.Rows.Count == 1) return;

                // Only two combinations of GL CODE and a PAYROLL custom report type are handled;
                // any other GL object leaves dt unchanged.
                if (glObj.CODE == "ACCOR" && glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                {
                    // Each distinct pair of contract currency and currency type is balanced
                    // separately. For example, rows in a given currency under SINGLE and the same
                    // currency under MULTI form two groups.
                    DataTable dtGroupBy4T1CompounkeyT1 = dvGLEmployee.ToTable(true, "CONTRACT_CURRENCY"
                                        , "CurrencyType"
                                         );

                    foreach (DataRow dr in dtGroupBy4T1CompounkeyT1.Rows)
                    {
                        string strCONTRACT_CURRENCY = dr["CONTRACT_CURRENCY"].ToString().Trim();
                        string strCurrencyType = dr["CurrencyType"].ToString().Trim();

                        // Collects this currency group's employee rows outside the '04749.S0001'
                        // classification; their net becomes the total adjustment.
                        DataRow[] adjRow = dt.Select("Classification_Desc <> '04749.S0001' AND EmpRefNo <> '' " +
                            "AND CONTRACT_CURRENCY = '" + strCONTRACT_CURRENCY + "' " + "AND CurrencyType = '" + strCurrencyType + "' ");

                        DataRow[] adjRowInsertBaseCurrency = null;

                        if (adjRow != null && adjRow.Length > 0)
                        {
                            // The template row depends on the currency type: GLCode 5100318 for
                            // SINGLE and 5100317 for MULTI. Any other currency type leaves the
                            // template null, so the group is skipped below.
                            if (strCurrencyType == "SINGLE")
                                adjRowInsertBaseCurrency = dt.Select("Classification_Desc = '04749.S0001' AND EmpRefNo = '' AND GLCode = '5100318' AND CONTRACT_CURRENCY = '" + strCONTRACT_CURRENCY + "' " + "AND CurrencyType = '" + strCurrencyType + "' ");
                            else if (strCurrencyType == "MULTI")
                                adjRowInsertBaseCurrency = dt.Select("Classification_Desc = '04749.S0001' AND EmpRefNo = '' AND GLCode = '5100317' AND CONTRACT_CURRENCY = '" + strCONTRACT_CURRENCY + "' " + "AND CurrencyType = '" + strCurrencyType + "' ");

                            // Skips only this currency group and moves on to the next one, unlike
                            // the QANTAS branch, which returns.
                            if (adjRowInsertBaseCurrency == null || adjRowInsertBaseCurrency.Length == 0)
                                continue;

                            decimal amt = 0;
                            string DrCr = "D";
                            // Worked example: class A nets debit 100 against credit 30, and class
                            // B nets debit 10 against credit 50. The totals are then 110 debit and
                            // 80 credit, giving a 30 debit line here. The loop below adds a 70
                            // credit for A and a 40 debit for B. In this example the inserted
                            // lines net to zero among themselves (30+40 against 70).
                            decimal totalDebit = adjRow.Sum(row => row.Field<decimal>("ShowDebit"));
                            decimal totalCredit = adjRow.Sum(row => row.Field<decimal>("ShowCredit"));

                            // Equal totals take the debit side with an amount of 0, so a
                            // zero-value line is still inserted.
                            if (totalDebit >= totalCredit)
                            {
                                amt = totalDebit - totalCredit;
                                DrCr = "D";
                            }
                            else
                            {
                                amt = totalCredit - totalDebit;
                                DrCr = "C";
                            }

                            DataRow newDr = dt.NewRow();
                            // Clone the template row so the adjustment keeps its account, company
                            // and currency columns; only the amount, side and description are
                            // overwritten below. Currency groups with no template row were
                            // skipped above.
                            newDr.ItemArray = adjRowInsertBaseCurrency[0].ItemArray.Clone() as object[];
                            newDr["Debit_Credit"] = DrCr;

                            if (DrCr == "D")
                            {
                                newDr["ShowDebit"] = amt;
                                newDr["ShowCredit"] = 0.00M;
                            }
                            else if (DrCr == "C")
                            {
                                newDr["ShowDebit"] = 0.00M;
                                newDr["ShowCredit"] = amt;
                            }


                            // The base amount is derived in USD from the ShowDebit/ShowCredit just
                            // set, so this call must follow the amount assignment.
                            RenderBaseAmount(ref newDr, "USD", glObj, period, accessToken);
                            RenderEmployerBankAccount(ref newDr, glObj, accessToken);

                            // The "ADJT1: " prefix marks inserted lines; the rest of the
                            // description comes from the template row.
                            newDr["PayItemDesc"] = "ADJT1: " + newDr["PayItemDesc"].ToString().Trim();
                            // The new row keeps the template's Classification_Desc and empty
                            // EmpRefNo. It therefore stays out of later employee selects.
                            dt.Rows.Add(newDr);

                            // Each other classification gets an offsetting line on the side
                            // opposite its own net, sized by that classification's own net.
                            foreach (DataRow item in dtGroupBy.Rows)
                            {
                                string itemClassificationCode = item["Classification_Desc"].ToString().Trim();

                                // The template classification is the counter-account and gets no
                                // offset of its own.
                                if (itemClassificationCode == "04749.S0001")
                                {
                                    continue;
                                }

                                // Same currency-group filter as the total adjustment, narrowed to
                                // one classification. A classification with no employee rows in
                                // this group produces no line.
                                DataRow[] adjRowClassificationCode = dt.Select("Classification_Desc = '" + itemClassificationCode + "' " +
                                    "AND EmpRefNo <> '' " + "AND CONTRACT_CURRENCY = '" + strCONTRACT_CURRENCY + "' " + "AND CurrencyType = '" + strCurrencyType + "' ");

                                if (adjRowClassificationCode != null && adjRowClassificationCode.Length > 0)
                                {

                                    // This reuses totalDebit, totalCredit and amt.
                                    totalDebit = adjRowClassificationCode.Sum(row => row.Field<decimal>("ShowDebit"));
                                    totalCredit = adjRowClassificationCode.Sum(row => row.Field<decimal>("ShowCredit"));

                                    // amt is the absolute net, and the side is set from the same
                                    // comparison. A classification that nets exactly to zero still
                                    // gets a 0 line on the credit side.
                                    if (totalDebit >= totalCredit)
                                        amt = totalDebit - totalCredit;
                                    else
                                        amt = totalCredit - totalDebit;

                                    newDr = dt.NewRow();
                                    newDr.ItemArray = adjRowInsertBaseCurrency[0].ItemArray.Clone() as object[];
                                    newDr["Debit_Credit"] = (totalDebit >= totalCredit ? "C" : "D");

                                    if (newDr["Debit_Credit"].ToString().Trim() == "D")
                                    {
                                        newDr["ShowDebit"] = amt;
                                        newDr["ShowCredit"] = 0.00M;
                                    }
                                    else if (newDr["Debit_Credit"].ToString().Trim() == "C")
                                    {
                                        newDr["ShowDebit"] = 0.00M;
                                        newDr["ShowCredit"] = amt;
                                    }

                                    RenderBaseAmount(ref newDr, "USD", glObj, period, accessToken);
                                    // Only the classification is changed after cloning, so the
                                    // offset posts under the original class while keeping the
                                    // template's GL code and currency columns.
                                    newDr["Classification_Desc"] = itemClassificationCode;

                                    RenderEmployerBankAccount(ref newDr, glObj, accessToken);
                                    newDr["PayItemDesc"] = "ADJT1: " + newDr["PayItemDesc"].ToString().Trim();
                                    dt.Rows.Add(newDr);

                                }
                            }
                        }
                    }
                }
                else if (glObj.CODE == "QANTAS" && glObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                {
                    // Load row to be adjusted
                    DataRow[] adjRow = dt.Select("Classification_Desc <> 'L0005' AND EmpRefNo <> '' ");

                    // Unlike the ACCOR branch, this one does not split by currency. The whole
                    // table is balanced against a single 'L0005' template.
                    DataRow[] adjRowInsertBaseCurrency = null;

                    if (adjRow != null && adjRow.Length > 0)
                    {
                        adjRowInsertBaseCurrency = dt.Select("Classification_Desc = 'L0005' AND EmpRefNo = '' AND GLCode = '0060000' ");
                        // Without the template row the method stops, and no adjustment lines are
                        // added at all.
                        if (adjRowInsertBaseCurrency == null || adjRowInsertBaseCurrency.Length == 0)
                            return;

                        // Calculate base currency
                        decimal amt = 0;
                        string DrCr = "D";
                        decimal totalDebit = adjRow.Sum(row => row.Field<decimal>("ShowDebit"));
                        decimal totalCredit = adjRow.Sum(row => row.Field<decimal>("ShowCredit"));

                        if (totalDebit >= totalCredit)
                        {
                            amt = totalDebit - totalCredit;
                            DrCr = "D";
                        }
                        else
                        {
                            amt = totalCredit - totalDebit;
                            DrCr = "C";
                        }
                        // Insert new line 
                        DataRow newDr = dt.NewRow();
                        // A missing L0005 template row returns above.
                        newDr.ItemArray = adjRowInsertBaseCurrency[0].ItemArray.Clone() as object[];
                        newDr["Debit_Credit"] = DrCr;

                        if (DrCr == "D")
                        {
                            newDr["ShowDebit"] = amt;
                            newDr["ShowCredit"] = 0.00M;
                        }
                        else if (DrCr == "C")
                        {
                            newDr["ShowDebit"] = 0.00M;
                            newDr["ShowCredit"] = amt;
                        }

                        // BaseAmount is set to the net amount directly here, with no USD
                        // conversion through RenderBaseAmount.
                        newDr["BaseAmount"] = amt;

                        RenderEmployerBankAccount(ref newDr, glObj, accessToken);
                        newDr["PayItemDesc"] = "ADJT1: " + newDr["PayItemDesc"].ToString().Trim();
                        dt.Rows.Add(newDr);

                        // Uses the same snapshot of classifications; rows added above carry an
                        // empty EmpRefNo and are not counted again.
                        foreach (DataRow item in dtGroupBy.Rows)
                        {
                            string itemClassificationCode = item["Classification_Desc"].ToString().Trim();

                            if (itemClassificationCode == "L0005")
                            {
                                continue;
                            }

                            // Each classification is netted over the whole table, with no currency
                            // filter.
                            DataRow[] adjRowClassificationCode = dt.Select("Classification_Desc = '" + itemClassificationCode + "' AND EmpRefNo <> '' ");

                            if (adjRowClassificationCode != null && adjRowClassificationCode.Length > 0)
                            {

                                totalDebit = adjRowClassificationCode.Sum(row => row.Field<decimal>("ShowDebit"));
                                totalCredit = adjRowClassificationCode.Sum(row => row.Field<decimal>("ShowCredit"));

                                if (totalDebit >= totalCredit)
                                    amt = totalDebit - totalCredit;
                                else
                                    amt = totalCredit - totalDebit;

                                newDr = dt.NewRow();
                                newDr.ItemArray = adjRowInsertBaseCurrency[0].ItemArray.Clone() as object[];
                                // The offsetting line takes the side opposite this
                                // classification's own net.
                                newDr["Debit_Credit"] = (totalDebit >= totalCredit ? "C" : "D");

                                if (newDr["Debit_Credit"].ToString().Trim() == "D")
                                {
                                    newDr["ShowDebit"] = amt;
                                    newDr["ShowCredit"] = 0.00M;
                                }
                                else if (newDr["Debit_Credit"].ToString().Trim() == "C")
                                {
                                    newDr["ShowDebit"] = 0.00M;
                                    newDr["ShowCredit"] = amt;
                                }

                                // As with the total line, the base amount equals the offset
                                // amount.
                                newDr["BaseAmount"] = amt;
                                newDr["Classification_Desc"] = itemClassificationCode;
                                newDr["PayItemDesc"] = "ADJT1: " + newDr["PayItemDesc"].ToString().Trim();

                                RenderEmployerBankAccount(ref newDr, glObj, accessToken);
                                dt.Rows.Add(newDr);

                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// For each bank GL row of the GL object's company, the credit is replaced with the total
        /// BANK_AMT of the matching bank transactions. The period, cycle, employee list, currency
        /// type and contract currency together select those transactions.
        /// </summary>
        private void UpdateBankDisbursementAmount(ref DataTable dt, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle,
                                                            Lorrerex.eSolution.ePayroll.BO.GL glObj, ref Lorrerex.eSolution.ePayroll.DAL.GLErrorLogDAL glErrorLogDAL, string empInList,
                                                            Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken)
        {

            if (dt != null && dt.Rows.Count > 0)
            {
                DataView dvGLEmployee = new DataView(dt);
                // Only rows with the two bank GL codes used by the ACCOR balancing templates are
                // updated. The row filter uses COMPANY and GLCode only, so changing ShowCredit
                // below does not change which rows the view holds.
                dvGLEmployee.RowFilter = "COMPANY = '" + glObj.COMPANY + "' and GLCode in ('5100318', '5100317') ";

                foreach (DataRowView drGLEmployee in dvGLEmployee)
                {
                    string strGLCode = drGLEmployee["GLCode"].ToString().Trim();   // Criteria for BankTrx Processing
                    string strCONTRACT_CURRENCY = drGLEmployee["CONTRACT_CURRENCY"].ToString().Trim();
                    string strCurrencyType = drGLEmployee["CurrencyType"].ToString().Trim();

                    Lorrerex.eSolution.ePayroll.DAL.BankTrxDAL bankTrxDAL = new Lorrerex.eSolution.ePayroll.DAL.BankTrxDAL();
                    DataTable dtBT4Accor = new DataTable();
                    // A separate load runs for each GL row, keyed by that row's currency type and
                    // contract currency. The class's dtParamMapperXtd is passed through to the
                    // load.
                    dtBT4Accor = bankTrxDAL.LoadBankTrxForAccor(period, cycle, empInList, strCurrencyType, strCONTRACT_CURRENCY, dtParamMapperXtd);

                    if (dtBT4Accor != null && dtBT4Accor.Rows.Count > 0)
                    {
                        // Compute returns DBNull when no BANK_AMT value is present, and its string
                        // form is then empty.
                        object objSumBankAmt = dtBT4Accor.Compute("Sum(BANK_AMT)", "");

                        // A row keeps its existing credit when the sum is empty or prints as "0".
                        if (!string.IsNullOrEmpty(objSumBankAmt.ToString()) && objSumBankAmt.ToString() != "0")
                        {
                            // Only ShowCredit is replaced; ShowDebit on the row is left as it was.
                            drGLEmployee["ShowCredit"] = decimal.Parse(objSumBankAmt.ToString());
                            DataRow drBTtoGL = drGLEmployee.Row;
                            // Recomputes the USD base amount from the new credit. DataRowView.Row
                            // returns the underlying row, so the change lands in dt itself.
                            RenderBaseAmount(ref drBTtoGL, "USD", glObj, period, accessToken);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets LineDesc on the row from the company's bank account. If no bank record is found,
        /// LineDesc keeps whatever value it already had, such as the one cloned from a template
        /// row.
        /// </summary>
        private void RenderEmployerBankAccount(ref DataRow dr, Lorrerex.eSolution.ePayroll.BO.GL glObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken)
        {
            CompanyBankBAL companyBankBAL = new CompanyBankBAL();

            // The company code comes from glObj.COMPANY first, then from the row's COMPANY column
            // if the table has one, and otherwise is empty.
            string CompanyCode = !string.IsNullOrEmpty(glObj.COMPANY) ? glObj.COMPANY : dr.Table.Columns.Contains("COMPANY") ? dr["COMPANY"].ToString() : string.Empty;

            Lorrerex.eSolution.ePayroll.BO.CompanyBank cb = new Lorrerex.eSolution.ePayroll.BO.CompanyBank() { Company = new Lorrerex.eSolution.ePayroll.BO.Company() { Code = CompanyCode, CompanyCountry = new Lorrerex.eSolution.ePayroll.BO.CompanyCountry(new Lorrerex.eSolution.ePayroll.BO.Country() { Code = glObj.Country }) } };
            // The lookup is keyed by company code and the GL object's country, and on success
            // fills cb through ref.
            bool res = companyBankBAL.LoadSinglebyCompanyCodeandCountry(ref cb,accessToken);
            string line = string.Empty;

            if (res)
            {
                string bankShortname = CompanyBankBAL.GetBankShortName(cb.Bank.Bank_ID);

                // For example, a bank short name of ABC, branch 01 and account 123 give
                // "ABC-01-123".
                line = bankShortname + "-" + cb.Bank.Bank_Branch + "-" + cb.AccountNo;
                dr["LineDesc"] = line;
            }

        }
        
        /// <summary>
        /// Marks the first row's STATUS as "S" and the last row's as "E". In a one-row table the
        /// same row is written twice and ends as "E". An empty table is left as it is.
        /// </summary>
        public void RenderStatus(DataTable dt)
        {
             if (dt.Rows.Count > 0)
            {
                DataRow firstRow = dt.Rows[0];
                firstRow["STATUS"] = "S";
                int lastRowIndex = dt.Rows.Count - 1;
                DataRow lastRow = dt.Rows[lastRowIndex];
                lastRow["STATUS"] = "E";
                // AcceptChanges commits every pending change in the table, not only these two
                // cells. All rows, including ones added earlier, become Unchanged.
                dt.AcceptChanges();
            }
        }

        /// <summary>
        /// Returns true only if every cost-centre allocation pass loads exactly two GL header rows,
        /// which are expected to be the debit and credit sides. It stops with false at the first
        /// pass that does not, after logging which side is missing. An empty allocation table
        /// returns true and leaves dtGLHeaderNew unchanged. The caller receives the last loaded
        /// header table through ref.
        /// </summary>
        private bool IsGLHeaderSet(ref DataTable dtGLHeaderNew, DataTable dtCostCentreAllocation, bool isSwap,
                                    Lorrerex.eSolution.ePayroll.BO.GL gLObj, Lorrerex.eSolution.ePayroll.DAL.GLErrorLogDAL glErrorLogDAL,
                                    string EMPCODE, DataRow drEmp, Lorrerex.DbUtil.DbConnect dbconn)
        {
            bool strEarningSDLImprest = false;
            Lorrerex.eSolution.ePayroll.BO.GL tGLObj = gLObj;

            foreach (DataRow item in dtCostCentreAllocation.Rows)
            {
                // The header is loaded once per allocation row from tGLObj and dbconn; the
                // allocation row itself is not passed in.
                dtGLHeaderNew = Get_GLHeaderNew(ref strEarningSDLImprest, tGLObj, dbconn);

                // Any count other than 2 fails the check. Zero rows logs both sides, while 1 row,
                // or more than 2, goes to the branches that log only the side opposite the first
                // row.
                if (dtGLHeaderNew.Rows.Count != 2)
                {
                    if (dtGLHeaderNew.Rows.Count == 0)
                    {
                        // The message layout depends on the GL CODE. CHEER, and CHEERSC without a
                        // custom report, quote the employee's CATEGORY. GB, and CHEERSC with one,
                        // quote PAYCODE. Every other code adds a company prefix, the mapped
                        // PAYCODE and the Category.
                        if (tGLObj.CODE == "CHEER" || (tGLObj.CODE == "CHEERSC" && tGLObj.IsCustomGLReport == false))
                        {
                            tGLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + drEmp["CATEGORY"].ToString().Trim() + " DR/CR: C";
                            glErrorLogDAL.GLErrorLog_Insert(tGLObj.GLErrorMsg, dbconn);
                            tGLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + drEmp["CATEGORY"].ToString().Trim() + " DR/CR: D";
                            glErrorLogDAL.GLErrorLog_Insert(tGLObj.GLErrorMsg, dbconn);
                        }
                        else if (tGLObj.CODE == "GB" || (tGLObj.CODE == "CHEERSC" && gLObj.IsCustomGLReport == true))
                        {
                            // Two entries are written, one for the credit side and one for the
                            // debit side, because neither header row was found.
                            tGLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + tGLObj.PAYCODE + " DR/CR: C";
                            glErrorLogDAL.GLErrorLog_Insert(tGLObj.GLErrorMsg, dbconn);
                            tGLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + tGLObj.PAYCODE + " DR/CR: D";
                            glErrorLogDAL.GLErrorLog_Insert(tGLObj.GLErrorMsg, dbconn);
                        }
                        else
                        {
                            // INDO_Mapping is applied to PAYCODE before it is placed in the
                            // message; DisplayEmployeeCompanyAsMsg supplies the leading company
                            // text.
                            tGLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(tGLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(tGLObj, tGLObj.PAYCODE) + " for Category: " + tGLObj.Category + " DR/CR: C";
                            glErrorLogDAL.GLErrorLog_Insert(tGLObj.GLErrorMsg, dbconn);
                            tGLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(tGLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(tGLObj, tGLObj.PAYCODE) + " for Category: " + tGLObj.Category + " DR/CR: D";
                            glErrorLogDAL.GLErrorLog_Insert(tGLObj.GLErrorMsg, dbconn);
                        }
                    }
                    else if (dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim() == "D")
                    {
                        // The only header found is a debit, so the missing side reported is the
                        // credit.
                        if (tGLObj.CODE == "CHEER" || (tGLObj.CODE == "CHEERSC" && gLObj.IsCustomGLReport == false))
                            tGLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + drEmp["CATEGORY"].ToString().Trim() + " DR/CR: C";
                        else if (tGLObj.CODE == "GB" || (tGLObj.CODE == "CHEERSC" && gLObj.IsCustomGLReport == true))
                            tGLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + tGLObj.PAYCODE + " DR/CR: C";
                        else
                            tGLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(tGLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(tGLObj, tGLObj.PAYCODE) + " for Category: " + tGLObj.Category + " DR/CR: C";
                        // One log entry is written for the single missing side.
                        glErrorLogDAL.GLErrorLog_Insert(tGLObj.GLErrorMsg, dbconn);
                    }
                    else
                    {
                        // The first header row is anything other than "D", so the missing side is
                        // reported as the debit.
                        if (tGLObj.CODE == "CHEER" || (tGLObj.CODE == "CHEERSC" && gLObj.IsCustomGLReport == false))
                            tGLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + drEmp["CATEGORY"].ToString().Trim() + " DR/CR: D";
                        else if (tGLObj.CODE == "GB" || (tGLObj.CODE == "CHEERSC" && gLObj.IsCustomGLReport == true))
                            tGLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + tGLObj.PAYCODE + " DR/CR: D";
                        else
                            tGLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(tGLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(tGLObj, tGLObj.PAYCODE) + " for Category: " + tGLObj.Category + " DR/CR: D";
                        glErrorLogDAL.GLErrorLog_Insert(tGLObj.GLErrorMsg, dbconn);
                    }
                    // Returns at the first failing allocation row, so later rows are not checked.
                    return false;
                }
            }

            // Reached only when every pass found exactly two header rows, or there were no
            // allocation rows.
            return true;
        }
    }
}
