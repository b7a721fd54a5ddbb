/*
 * Fills the derived columns of one GL transaction DataRow at a time, such as remarks, subledger,
 * account strings, channel codes and descriptions. It reads the employee row, the GL header
 * mapping row and class-level state: PromoterGLCategoryList, GL_ASACCList, CRRemarkGLList,
 * CRCSTACCList, Bank_Acc, Car_Loan, dtMappedGroup, LineMapList, companyMapcodeDictionary,
 * sectionEDict and bankGlCodeList. The shared helpers apply to every layout and several of them
 * end by blanking their column when the row's PayCode is in GL_ASACCList. The named helpers build
 * layout-specific account, reference and description strings. Table-wide passes convert show
 * amounts and drop AS ACC rows, and the provision routines append accrual rows copied from the
 * table's first row.
 */
using System;
using System.Data;
using Lorrerex.eSolution;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.WebUtil;
using System.Linq;
using Lorrerex.DbUtil;
using System.Text.RegularExpressions;
using Lorrerex.Misc;
using System.Globalization;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        #region Shared subroutines

        /// <summary>
        /// Sets the Remark column. A match in dtMappedGroup on the row's GL code wins outright, and
        /// the AS ACC blanking is then skipped too. Otherwise the text comes from the header's
        /// DRGLRemark or CRGLRemark, chosen by DEBIT_CREDIT. When the GL code is in CRRemarkGLList,
        /// " (value " plus DateofPosting in ddMMMyy format and ")" is appended. DataRow column
        /// lookup ignores case, so "GLCode" and "GLCODE" read the same column.
        /// </summary>
        private void RenderRemark(ref DataRow dr, GL glObj, DataRow drEmployee, DataRow drGLHeaderNew)
        {

            // The filter is built by string concatenation, so the GL code is matched as a quoted
            // literal against the ACC column; only the first matching row's DESC is used.
            DataRow[] dataRows = dtMappedGroup.Select("ACC = '" + dr["GLCode"].ToString().Trim() + "'");
            if (dataRows.Length > 0)
            {
                dr["Remark"] = dataRows[0]["DESC"].ToString().Trim();
            }
            else
            {

                //CR Remark
                bool isCrRemark = false;
                // Computed once here and reused by every branch below to decide whether the
                // posting-date suffix is appended.
                if (CRRemarkGLList.Contains(dr["GLCODE"].ToString().Trim()))
                    isCrRemark = true;

                //For promoter
                if (PromoterGLCategoryList.Contains(drEmployee["Category"].ToString().Trim()))
                {
                    // Promoter rows with a pay item group code take the code's description from
                    // code category F19, falling back to the raw group code when no row or a
                    // DBNull DESC comes back. Without a group code they use the debit or credit
                    // remark. Either way the value suffix is added only for CR remark GL codes.
                    if (drGLHeaderNew["PayItemGroupCode"].ToString().Trim() != string.Empty)
                    {
                        CodeDAL codeDal = new CodeDAL();
                        Code codeObj = new Code();
                        codeObj.Category.Code = "F19";
                        codeObj.CODE = drGLHeaderNew["PayItemGroupCode"].ToString().Trim();
                        DataTable dt = new DataTable();
                        // This lookup runs once per promoter row that has a group code, so a large
                        // run issues one code query per such row.
                        dt = codeDal.LoadCodeandDescriptionbyCategoryandCode(codeObj, zo);

                        dr["Remark"] = (dt != null && dt.Rows.Count > 0 && !(dt.Rows[0]["DESC"] is System.DBNull)) ? dt.Rows[0]["DESC"].ToString().Trim() : drGLHeaderNew["PayItemGroupCode"].ToString().Trim();
                        // Runs after the line above, so the suffix is appended to whichever text
                        // was just chosen, whether description or fallback code.
                        dr["Remark"] = (isCrRemark == true) ? dr["Remark"].ToString().Trim() + " (value " + glObj.DateofPosting.ToString("ddMMMyy") + ")" : dr["Remark"].ToString().Trim();
                    }
                    else
                        dr["Remark"] = (drGLHeaderNew["DEBIT_CREDIT"].ToString().Trim() == "D") ? ((isCrRemark == true) ? drGLHeaderNew["DRGLRemark"].ToString().Trim() + " (value " + glObj.DateofPosting.ToString("ddMMMyy") + ")" : drGLHeaderNew["DRGLRemark"].ToString().Trim()) : ((isCrRemark == true) ? drGLHeaderNew["CRGLRemark"].ToString().Trim() + " (value " + glObj.DateofPosting.ToString("ddMMMyy") + ")" : drGLHeaderNew["CRGLRemark"].ToString().Trim());
                }
                //For others
                else
                {
                    //SubLedger
                    if (drEmployee["Subledger"].ToString().Trim() != string.Empty)
                        dr["Remark"] = ((drGLHeaderNew["DEBIT_CREDIT"].ToString().Trim() == "D") ? (drGLHeaderNew["GLCODE"].ToString().Trim() == Bank_Acc.Trim()) ? drGLHeaderNew["DRGLRemark"].ToString().Trim() : drGLHeaderNew["DRGLRemark"].ToString().Trim() + drEmployee["COSTCENTER_MAPCODE"].ToString().Trim() : drGLHeaderNew["CRGLRemark"].ToString().Trim()) + ((dr["GLTYPE"].ToString().Trim() == "P") ? " Expat" : (isCrRemark == true) ? " (value " + glObj.DateofPosting.ToString("ddMMMyy") + ")" : "");
                    //GL Account without subledger
                    else
                    {
                        // A row whose Cost_Centre equals the employee's RechargeCST is a recharge
                        // line, and its P-type rows get the fixed text "Xchg". In the other cases
                        // a debit appends COSTCENTER_MAPCODE unless the GL code is Bank_Acc, where
                        // the value suffix is used instead. A credit takes the value suffix for CR
                        // remark codes, and otherwise appends the map code only when the GL code
                        // is in CRCSTACCList.
                        if (drEmployee["RechargeCST"].ToString().Trim() == dr["Cost_Centre"].ToString().Trim())
                        {
                            dr["Remark"] = (drGLHeaderNew["GLTYPE"].ToString().Trim() == "P") ? "Xchg" : ((drGLHeaderNew["DEBIT_CREDIT"].ToString().Trim() == "D") ? (drGLHeaderNew["GLCODE"].ToString().Trim() == Bank_Acc.Trim()) ? drGLHeaderNew["DRGLRemark"].ToString().Trim() + ((isCrRemark == true) ? " (value " + glObj.DateofPosting.ToString("ddMMMyy") + ")" : "") : drGLHeaderNew["DRGLRemark"].ToString().Trim() + drEmployee["COSTCENTER_MAPCODE"].ToString().Trim() : (isCrRemark == true) ? drGLHeaderNew["CRGLRemark"].ToString().Trim() + " (value " + glObj.DateofPosting.ToString("ddMMMyy") + ")" : (CRCSTACCList.Contains(drGLHeaderNew["GLCODE"].ToString().Trim()) ? drGLHeaderNew["CRGLRemark"].ToString().Trim() + drEmployee["COSTCENTER_MAPCODE"].ToString().Trim() : drGLHeaderNew["CRGLRemark"].ToString().Trim()));
                        }
                        else
                            dr["Remark"] = (drGLHeaderNew["DEBIT_CREDIT"].ToString().Trim() == "D") ? (drGLHeaderNew["GLCODE"].ToString().Trim() == Bank_Acc.Trim()) ? drGLHeaderNew["DRGLRemark"].ToString().Trim() + ((isCrRemark == true) ? " (value " + glObj.DateofPosting.ToString("ddMMMyy") + ")" : "") : drGLHeaderNew["DRGLRemark"].ToString().Trim() + drEmployee["COSTCENTER_MAPCODE"].ToString().Trim() : (isCrRemark == true) ? drGLHeaderNew["CRGLRemark"].ToString().Trim() + " (value " + glObj.DateofPosting.ToString("ddMMMyy") + ")" : (CRCSTACCList.Contains(drGLHeaderNew["GLCODE"].ToString().Trim()) ? drGLHeaderNew["CRGLRemark"].ToString().Trim() + drEmployee["COSTCENTER_MAPCODE"].ToString().Trim() : drGLHeaderNew["CRGLRemark"].ToString().Trim());
                    }
                }

                //For AS ACC, set blank to Remark
                if (GL_ASACCList.Contains(dr["PayCode"].ToString().Trim()))
                    dr["Remark"] = "";
            }
        }

        /// <summary>
        /// Sets KEY, which the amount grouping uses, from dtMappedGroup on GL_Account.
        /// </summary>
        private void RenderForAmountGroupping(ref DataRow dr)
        {
            // Cleared first so a row with no mapping ends up with an empty key instead of any
            // value left over from earlier.
            dr["KEY"] = "";
            DataRow[] dataRows = dtMappedGroup.Select("ACC = '" + dr["GL_Account"].ToString().Trim() + "'");
            if (dataRows.Length > 0)
            {
                dr["KEY"] = dataRows[0]["KEY"].ToString().Trim();
            }
        }

        /// <summary>
        /// Only a non-promoter employee with a subledger, on a P-type row, gets a Subledger value;
        /// every other row, and any AS ACC pay code, is left blank.
        /// </summary>
        private void RenderSubledger(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            //For promoter
            if (PromoterGLCategoryList.Contains(drEmployee["Category"].ToString().Trim()))
                dr["Subledger"] = "";
            else
            {
                if (drEmployee["Subledger"].ToString().Trim() != string.Empty)
                    dr["Subledger"] = (dr["GLTYPE"].ToString().Trim() == "P") ? drEmployee["Subledger"].ToString().Trim() : "";
                else
                    dr["Subledger"] = "";
            }

            //For AS ACC, set empty to Subledger
            if (GL_ASACCList.Contains(dr["PayCode"].ToString().Trim()))
                dr["Subledger"] = "";
        }

        /// <summary>
        /// Mirrors RenderSubledger: the employee's SubledgerType is copied only where
        /// RenderSubledger copies the subledger, so the two columns stay paired.
        /// </summary>
        private void RenderSubledgerType(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            //For promoter
            if (PromoterGLCategoryList.Contains(drEmployee["Category"].ToString().Trim()))
                dr["Subledger_Type"] = "";
            else
            {
                dr["Subledger_Type"] = "";
                if (drEmployee["Subledger"].ToString().Trim() != string.Empty)
                    dr["Subledger_Type"] = (dr["GLTYPE"].ToString().Trim() == "P") ? drEmployee["SubledgerType"].ToString().Trim() : "";
            }

            //For AS ACC, set empty to Subledger Type
            if (GL_ASACCList.Contains(dr["PayCode"].ToString().Trim()))
                dr["Subledger_Type"] = "";
        }

        private void RenderCodeType2B(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            //For promoter
            if (PromoterGLCategoryList.Contains(drEmployee["Category"].ToString().Trim()))
            {
                if (dr["GLTYPE"].ToString().Trim() == "P")
                {
                    dr["COType2B"] = "";
                }
                else
                {
                    dr["COType2B"] = "";
                }
            }
            else
            {
                dr["COType2B"] = "";
            }

            //For AS ACC, set empty to COType2B
            if (GL_ASACCList.Contains(dr["PayCode"].ToString().Trim()))
                dr["COType2B"] = "";
        }
        private void RenderCO2BrandLineExtnPackTy(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            //For promoter
            if (PromoterGLCategoryList.Contains(drEmployee["Category"].ToString().Trim()))
            {
                dr["CO2BrandLineExtnPackTy"] = "";
            }
            else
                dr["CO2BrandLineExtnPackTy"] = "";
        }

        private void RenderCOType3T(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            //For promoter
            if (PromoterGLCategoryList.Contains(drEmployee["Category"].ToString().Trim()))
            {
                dr["COType3T"] = "";
            }
            else
            {
                dr["COType3T"] = "";
            }
        }

        /// <summary>
        /// Non-promoter rows carry the employee's TradingPartner, and promoter rows or AS ACC pay
        /// codes are blanked.
        /// </summary>
        private void RenderTradingPartner(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            //For promoter
            if (PromoterGLCategoryList.Contains(drEmployee["Category"].ToString().Trim()))
            {
                dr["CO3TradingPartner"] = "";
            }
            else
            {
                dr["CO3TradingPartner"] = drEmployee["TradingPartner"].ToString().Trim();
            }

            //For AS ACC, set empty to Trading Partner
            if (GL_ASACCList.Contains(dr["PayCode"].ToString().Trim()))
                dr["CO3TradingPartner"] = "";
        }

        /// <summary>
        /// A recharge row, where Cost_Centre equals RechargeCST, always gets "M". Otherwise P-type
        /// rows get blank and other rows get "M". The AS ACC override sits inside the non-recharge
        /// branch, so a recharge row keeps "M" even for an AS ACC pay code.
        /// </summary>
        private void RenderCOType4M_C(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            //For CST
            if (drEmployee["RechargeCST"].ToString().Trim() == dr["Cost_Centre"].ToString().Trim())
            {
                dr["COType4M_C"] = "M";
            }
            else
            {
                //For promoter
                if (dr["GLTYPE"].ToString().Trim() == "P")
                {
                    if (PromoterGLCategoryList.Contains(drEmployee["Category"].ToString().Trim()))
                    {
                        dr["COType4M_C"] = "";
                    }
                    else
                    {
                        dr["COType4M_C"] = "";
                    }
                }
                else
                {
                    dr["COType4M_C"] = "M";
                }

                //For AS ACC, set empty to COType4M_C
                if (GL_ASACCList.Contains(dr["PayCode"].ToString().Trim()))
                    dr["COType4M_C"] = "";
            }
        }

        /// <summary>
        /// For promoters, P-type rows take the employee's Division and other rows take 903 for the
        /// bank GL or 808 otherwise. For non-promoters, B-type rows take 903 for Bank_Acc, 902 for
        /// Car_Loan and 808 otherwise, and the remaining rows are blank.
        /// </summary>
        private void RenderCO4MovementType_Channel(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            //For promoter
            if (PromoterGLCategoryList.Contains(drEmployee["Category"].ToString().Trim()))
            {
                if (dr["GLTYPE"].ToString().Trim() == "P")
                {
                    dr["CO4MovementType_Channel"] = drEmployee["Division"].ToString().Trim();
                }
                else
                {
                    if (Bank_Acc == dr["GLCode"].ToString().Trim())
                        dr["CO4MovementType_Channel"] = "903";
                    else
                        dr["CO4MovementType_Channel"] = "808";
                }
            }
            else
            {
                //For CST
                if (drEmployee["RechargeCST"].ToString().Trim() == dr["Cost_Centre"].ToString().Trim() && dr["GLTYPE"].ToString().Trim() == "P")
                {
                    dr["CO4MovementType_Channel"] = "808";
                    // Returning here skips the AS ACC override at the end, so a non-promoter
                    // recharge P-type row keeps 808 whatever its pay code.
                    return;
                }


                if (dr["GLTYPE"].ToString().Trim() == "B")
                {
                    if (Bank_Acc == dr["GLCode"].ToString().Trim())
                        dr["CO4MovementType_Channel"] = "903";
                    else if (Car_Loan == dr["GLCode"].ToString().Trim())
                        dr["CO4MovementType_Channel"] = "902";
                    else
                        dr["CO4MovementType_Channel"] = "808";
                }
                else
                    dr["CO4MovementType_Channel"] = "";
            }

            //For AS ACC, set empty to Movement Type / Channel
            if (GL_ASACCList.Contains(dr["PayCode"].ToString().Trim()))
                dr["CO4MovementType_Channel"] = "";
        }
        #endregion

        #region For DataBase GL
        /// <summary>
        /// The GL code SS001 is the only vendor line here; it gets Account_Type "Vendor", and every
        /// other code is a ledger account.
        /// </summary>
        private void RenderAccount_Type(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLCODE"].ToString().Trim() == "SS001")
                dr["Account_Type"] = "Vendor";
            else
                dr["Account_Type"] = "Ledger";
        }
        /// <summary>
        /// Pairs with RenderAccount_Type: SS001 is marked Vendor and every other row has an empty
        /// non-ledger account.
        /// </summary>
        private void RenderNon_ledgerAccount(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLCODE"].ToString().Trim() == "SS001")
                dr["NonLedger_Account"] = "Vendor";
            else
                dr["NonLedger_Account"] = "";
        }
        /// <summary>
        /// SS001 gets an empty MAIN_ACCOUNT and other rows repeat their GL code, so vendor and
        /// ledger lines fill opposite columns.
        /// </summary>
        private void RenderMain_Account(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLCODE"].ToString().Trim() == "SS001")
                dr["MAIN_ACCOUNT"] = "";
            else
                dr["MAIN_ACCOUNT"] = dr["GLCODE"].ToString().Trim();
        }
        /// <summary>
        /// P-type rows become GL code, a dash, the employee's COSTCENTER and three trailing dashes,
        /// for example 61000 and CC1 give "61000-CC1---". GL 20500.0020 gets the same form even
        /// when it is not P-type, and all other rows carry the bare GL code.
        /// </summary>
        private void RenderAccount(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLTYPE"].ToString().Trim() == "P")
                dr["ACCOUNT"] = dr["GLCODE"].ToString().Trim() + "-" + drEmployee["COSTCENTER"].ToString().Trim() + "---";
            else
            {
                if (dr["GLCODE"].ToString().Trim() == "20500.0020")
                    dr["ACCOUNT"] = dr["ACCOUNT"] = dr["GLCODE"].ToString().Trim() + "-" + drEmployee["COSTCENTER"].ToString().Trim() + "---";
                else
                    dr["ACCOUNT"] = dr["GLCODE"].ToString().Trim();
            }

        }
        /// <summary>
        /// INVOICE and DOCUMENT get the same text: the division with FTTRAINEE shortened to FT,
        /// then " SALARY-", then the period end month abbreviation in upper case and the two-digit
        /// year, for example "FT SALARY-MAR24".
        /// </summary>
        private void RenderInvoiceANDDocument(ref DataRow dr, GL glObj, DataRow drEmployee, Period period)
        {
            dr["INVOICE"] = (drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim()) + " SALARY-" + period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim();
            dr["DOCUMENT"] = (drEmployee["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmployee["DIVISION"].ToString().Trim()) + " SALARY-" + period.EndDate.ToString("MMM").ToUpper().Trim() + period.EndDate.ToString("yy").ToUpper().Trim();
        }
        #endregion
        #region For customised
        /// <summary>
        /// Removes every transaction row whose PAYCODE is in GL_ASACCList. The Select result is a
        /// separate array, so rows can be deleted while looping over it.
        /// </summary>
        private void RemoveASACC(ref DataTable dtTransaction)
        {
            foreach (string row in GL_ASACCList)
            {
                DataRow[] drFound = dtTransaction.Select("PAYCODE = '" + row + "'");

                foreach (DataRow dr1 in drFound)
                {
                    dr1.Delete();
                }
            }

            // Deleted rows stay in the table in the Deleted state until this call, which removes
            // them so later loops and Select calls no longer see them.
            dtTransaction.AcceptChanges();
        }


        /// <summary>
        /// A row is split per employee when its side's line ID, DRLineID for debits and CRLineID
        /// for credits, is in LineMapList. The return value is what the SELTADEX account, subledger
        /// type and subledger helpers take as isSplit.
        /// </summary>
        private bool getSELTADEXIsSplitByEmployee(ref DataRow dr, DataRow drGLHeaderNew)
        {
            string LineRemapCurrent = (dr["Debit_Credit"].ToString().Trim() == "D") ? drGLHeaderNew["DRLineID"].ToString().Trim() : drGLHeaderNew["CRLineID"].ToString().Trim();

            if (LineMapList.Contains(LineRemapCurrent))
            {
                dr["IS_SPLIT"] = "T";
                // Putting the employee code in ID_FOR_SPLIT keeps split rows apart when rows are
                // grouped, while unsplit rows share the empty value.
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
        //get Vendor Code
        private string renderSELTADEXAccount(DataRow drEmployee, DataRow drGLHeaderNew, bool isSplit, string debitCredit, string glType)
        {
            // The vendor segment comes from the header's DR or CR vendor code. "NONE" means no
            // segment, blank falls back to the employee's DIVISION_MAPCODE, and any other value is
            // used as is; each real segment is prefixed with a dot.
            string vendorCode = "";
            string toReturn = "";
            if (debitCredit == "D")
            {
                vendorCode = drGLHeaderNew["DR_VENDOR_CODE"].ToString().Trim();
            }
            else
            {
                vendorCode = drGLHeaderNew["CR_VENDOR_CODE"].ToString().Trim();
            }

            if (vendorCode == "NONE")
            {
                vendorCode = "";
            }
            else if (vendorCode == "")
            {
                vendorCode = "." + drEmployee["DIVISION_MAPCODE"].ToString().Trim();
            }
            else
            {
                vendorCode = "." + vendorCode;
            }

            string companyMapCode = "";
            // TryGetValue leaves companyMapCode null when the company has no entry, and string
            // concatenation treats null as empty, so the account then starts with a dot.
            companyMapcodeDictionary.TryGetValue
                (drEmployee["Company"].ToString().Trim(), out companyMapCode);
            // B-type rows are company map code, dot, GL code, with the vendor segment only when
            // split. For example C1, GL 2100 and a fallback division map code D2 give "C1.2100.D2"
            // when split and "C1.2100" when not. Other rows are "D", then SECTION, then dot and GL
            // code, always with the vendor segment.
            if (glType == "B")
            {
                if (isSplit)
                {
                    toReturn = companyMapCode + "." + drGLHeaderNew["GLCODE"].ToString().Trim() + vendorCode;
                }
                else
                {
                    toReturn = companyMapCode + "." + drGLHeaderNew["GLCODE"].ToString().Trim();
                }
            }
            else
            {
                toReturn = "D" + drEmployee["SECTION"].ToString().Trim() + "." + drGLHeaderNew["GLCODE"].ToString().Trim() + vendorCode;
            }


            return toReturn;
        }

        /// <summary>
        /// Only split rows are touched, and they get "A"; unsplit rows keep whatever SUBLEDGER_TYPE
        /// already held.
        /// </summary>
        private void renderSELTADEXSubledgerType(ref DataRow dr, GL glObj, bool isSplit)
        {
            //If is Split, show A
            if (isSplit == true)
            {
                dr["SUBLEDGER_TYPE"] = "A";
            }
        }

        /// <summary>
        /// Like the subledger type, this writes the employee's SUBLEDGER only on split rows and
        /// leaves other rows unchanged.
        /// </summary>
        private void renderSELTADEXSubledger(ref DataRow dr, DataRow drEmployee, bool isSplit)
        {
            if (isSplit == true)
            {
                dr["SUBLEDGER"] = drEmployee["SUBLEDGER"].ToString().Trim();
            }
        }

        private void renderSELTADEXRemark(ref DataRow dr, GL glObj, Period period)
        {
            // period.Value must be exactly yyyyMM, since ParseExact throws FormatException
            // otherwise; the result is the four-digit year, a space and the month abbreviation,
            // then LineDesc.
            dr["REMARK"] = DateTime.ParseExact(period.Value, "yyyyMM", CultureInfo.InvariantCulture).ToString("yyyy MMM").Trim() + " " + dr["LineDesc"].ToString().Trim();
        }

        /// <summary>
        /// Copies ShowDebit into AMOUNT_DEBIT for debit rows and ShowCredit into AMOUNT_CREDIT for
        /// all other rows; the opposite column is not written.
        /// </summary>
        private void renderShowToAmountDebitCredit(ref DataTable dtTransaction)
        {
            foreach (DataRow dr in dtTransaction.Rows)
            {
                if (dr["Debit_Credit"].ToString() == "D")
                {
                    // Convert.ToDecimal parses with the current culture and throws on an empty
                    // string, so ShowDebit and ShowCredit must hold a number on the side being
                    // read.
                    dr["AMOUNT_DEBIT"] = Convert.ToDecimal(dr["ShowDebit"].ToString().Trim());
                }
                else
                {
                    dr["AMOUNT_CREDIT"] = Convert.ToDecimal(dr["ShowCredit"].ToString().Trim());
                }
            }

            dtTransaction.AcceptChanges();
        }

        /// <summary>
        /// GL codes starting with 000 are never prefixed. Other P-type rows put the transaction
        /// row's COSTCENTRE_MAPCODE directly before the GL code with no separator, for example CC1
        /// and 5000 give "CC15000".
        /// </summary>
        private string renderTELRIRIXAccount(ref DataRow dr, DataRow drEmployee, DataRow drGLHeaderNew, string glType)
        {
            string account = "";
            //GL codes starting with "000" are not prefixed with the cost centre
            bool isStartWith000 = drGLHeaderNew["GLCODE"].ToString().Trim().StartsWith("000");

            if (glType == "P" && !isStartWith000)
            {
                account = dr["COSTCENTRE_MAPCODE"].ToString().Trim() + drGLHeaderNew["GLCODE"].ToString().Trim();
            }
            else
            {
                account = drGLHeaderNew["GLCODE"].ToString().Trim();
            }

            return account;
        }

        /// <summary>
        /// P-type rows start with the cost centre description before LineDesc and the period as
        /// month abbreviation and four-digit year. Other rows end with CLASSIFICATION instead. Here
        /// GLType is compared without Trim, unlike the other helpers.
        /// </summary>
        private void renderTELRIRIXReference(ref DataRow dr, GL glObj, Period period, DataRow drEmployee)
        {
            if (dr["GLType"].ToString() == "P")
            {
                dr["REF"] = dr["COST_CENTRE_DESC"].ToString().Trim() + " " + dr["LineDesc"].ToString().Trim() + " " + DateTime.ParseExact(period.Value, "yyyyMM", CultureInfo.InvariantCulture).ToString("MMM yyyy").Trim();
            }
            else
            {
                dr["REF"] = dr["LineDesc"].ToString().Trim() + " " + DateTime.ParseExact(period.Value, "yyyyMM", CultureInfo.InvariantCulture).ToString("MMM yyyy").Trim() + " " + dr["CLASSIFICATION"].ToString().Trim();
            }

        }

        private void RenderVELTATRADescription(ref DataRow dr, GL glObj, Period period)
        {
            // Reads DIV_MAPCODE, so RenderVELTATRADivisionMapCode has to run on the row first.
            // Single quotes in LineDesc are doubled so the text can sit inside a single-quoted
            // literal.
            dr["DESCRIPTION"] = dr["LineDesc"].ToString().Trim().Replace("'", "''") + "-" + dr["DIV_MAPCODE"].ToString().Trim() + "-" + DateTime.ParseExact(period.Value, "yyyyMM", CultureInfo.InvariantCulture).ToString("MMMyy").Trim() + "-" + glObj.Cost_Centre;
        }

        /// <summary>
        /// Looks up the division's map code in code category DIV and leaves DIV_MAPCODE empty when
        /// no row or a DBNull MAPCODE comes back. Each call issues its own query.
        /// </summary>
        private void RenderVELTATRADivisionMapCode(ref DataRow dr, GL glObj)
        {
            CodeDAL codeDal = new CodeDAL();
            Code codeObj = new Code();
            codeObj.Category.Code = "DIV";
            codeObj.CODE = glObj.DIVISION_CODE.Trim();
            DataTable dataTable = new DataTable();
            dataTable = codeDal.LoadCodeandDescriptionandMAPCODEbyCategoryandCode(codeObj, zo);
            dr["DIV_MAPCODE"] = (dataTable != null && dataTable.Rows.Count > 0 && !(dataTable.Rows[0]["MAPCODE"] is System.DBNull)) ? dataTable.Rows[0]["MAPCODE"].ToString().Trim() : "";
        }

        /// <summary>
        /// SPLIT_TYPE becomes "D" or "C" only when the header's break flag for the row's side is T
        /// or Y; otherwise it stays blank.
        /// </summary>
        private void RenderIsRequireLumpSum(ref DataRow dr, GL glObj, DataRow drGLHeaderNew)
        {
            dr["SPLIT_TYPE"] = "";
            if (dr["Debit_Credit"].ToString().Trim() == "D")
            {
                if (drGLHeaderNew["DRBreak"].ToString().Trim() == "T" || drGLHeaderNew["DRBreak"].ToString().Trim() == "Y")
                {
                    dr["SPLIT_TYPE"] = "D";
                }
            }
            else
            {
                if (drGLHeaderNew["CRBreak"].ToString().Trim() == "T" || drGLHeaderNew["CRBreak"].ToString().Trim() == "Y")
                {
                    dr["SPLIT_TYPE"] = "C";
                }
            }

        }

        /// <summary>
        /// GL code "2" marks the bank line and every other code is a ledger line;
        /// renderIxmezoLedgerDimension uses the same test.
        /// </summary>
        private void renderIxmezoAccountType(ref DataRow dr)
        {
            if (dr["GlCode"].ToString().Trim() == "2")
            {
                dr["ACCOUNT_TYPE"] = "Bank";
            }
            else
            {
                dr["ACCOUNT_TYPE"] = "Ledger";
            }
        }

        private void renderIxmezoLedgerDimension(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GlCode"].ToString().Trim() == "2")
            {
                dr["LEDGER_DIMENSION"] = "2";
            }
            else
            {
                // The ledger dimension is GL code, employee MAPCODE, division, network code,
                // section value, three dashes, cost centre and two trailing dashes.
                string glCode = dr["GlCode"].ToString().Trim();
                string mapcode = drEmployee["MAPCODE"].ToString().Trim();
                string costCentre = "";
                string networkCode = drEmployee["NETWORK_CODE"].ToString().Trim();
                string valueC = "";

                // Map code D4670 with a GL code starting with 9 overrides the employee's network
                // code with R16.
                if (mapcode == "D4670" && glCode.StartsWith("9"))
                {
                    networkCode = "R16";
                }

                // Put simply, F301 is used unless the GL code starts with 4 on a non-B row; only
                // those rows leave the cost centre segment empty.
                if
                    (
                        (!glCode.StartsWith("4"))
                        ||
                        (
                            (glCode.StartsWith("4"))
                            &&
                            dr["GLType"].ToString().Trim() == "B"
                        )
                    )
                {
                    costCentre = "F301";
                }

                // Only non-B rows look up a section value by pay code in sectionEDict, and a
                // missing pay code leaves it empty.
                if (dr["GLType"].ToString().Trim() != "B")
                {
                    if (sectionEDict.ContainsKey(dr["PAYCODE"].ToString().Trim()))
                    {
                        valueC = sectionEDict[dr["PAYCODE"].ToString().Trim()].ToString().Trim();
                    }
                }

                // For example GL 6100 on a B row with map code D1, division DV and network N1
                // gives "6100-D1-DV-N1----F301--". GL 4100 on a P row with section value E1 gives
                // "4100-D1-DV-N1-E1-----".
                dr["LEDGER_DIMENSION"] = glCode + "-" + mapcode + "-" + drEmployee["DIVISION"].ToString().Trim() + "-" + networkCode + "-" + valueC + "---" + costCentre + "--";
            }
        }

        private void renderIxmezoTXT(ref DataRow dr, Period period)
        {
            // TXT is LineDesc followed by the period end as month abbreviation and two-digit year.
            dr["TXT"] = dr["LineDesc"].ToString().Trim() + " " + period.EndDate.ToString("MMM yy");
        }

        /// <summary>
        /// Builds string amount columns that are empty instead of zero.
        /// </summary>
        private void renderStringDebitCreditWithEmpty(ref DataTable dtTransaction)
        {
            foreach (DataRow dr in dtTransaction.Rows)
            {
                //Re-render so that can replace 0 into empty string
                dr["STRING_AMOUNT_DEBIT"] = "";
                dr["STRING_AMOUNT_CREDIT"] = "";

                // The test is a literal string compare, so only "0" is blanked; a value such as
                // "0.00" would be copied as it stands.
                if (dr["ShowDebit"].ToString().Trim() != "0")
                {
                    dr["STRING_AMOUNT_DEBIT"] = dr["ShowDebit"].ToString().Trim();
                }

                if (dr["ShowCredit"].ToString().Trim() != "0")
                {
                    dr["STRING_AMOUNT_CREDIT"] = dr["ShowCredit"].ToString().Trim();
                }
            }

            dtTransaction.AcceptChanges();
        }
        #endregion
        /// <summary>
        /// Appends the AWS accrual row first and then the STIP accrual row. Both copy shared fields
        /// from Rows[0], so dtTransaction must already hold at least one row.
        /// </summary>
        private void processIxmezoProvision(ref DataTable dtTransaction, DataRow drEmployee, Period period, GL globj)
        {
            insertAwsAccrual(ref dtTransaction, drEmployee, period);
            insertSTIPAccrual(ref dtTransaction, drEmployee, period, globj);
        }

        /// <summary>
        /// Appends one AWS_ACCRUAL row worth a twelfth of NEW_SALARY. A blank or DBNull
        /// TERMINATION_DATE counts as not terminated.
        /// </summary>
        private void insertAwsAccrual(ref DataTable dtTransaction, DataRow drEmployee, Period period)
        {
            //AWS_ACCRUAL will not be processed for employees terminated on or before the last date of the year
            if (drEmployee["TERMINATION_DATE"].ToString().Trim() != "")
            {
                // Convert.ToDateTime parses with the current culture; an employee terminated on or
                // before period.LastDateOfYear gets no row.
                if (Convert.ToDateTime(drEmployee["TERMINATION_DATE"].ToString()) <= period.LastDateOfYear)
                {
                    return;
                }
            }

            // A zero salary adds no row, so no zero-amount accrual lines appear.
            if (Convert.ToDecimal(drEmployee["NEW_SALARY"].ToString().Trim()) != 0)
            {
                DataRow dr = dtTransaction.NewRow();
                dr["EMPCODE"] = drEmployee["EMP_CODE"].ToString().Trim();
                dr["PAYCODE"] = "AWS_ACCRUAL";
                // Math.Round on decimals rounds midpoints to even by default: 5000 gives 416.67,
                // while 6000.06 gives 500.005, which rounds to 500.00.
                dr["AMT_EE"] = Math.Round(Convert.ToDecimal(drEmployee["NEW_SALARY"].ToString()) / 12, 2);
                dr["AMT_ER"] = 0;
                // Batch fields are copied from the table's first row, so the new row matches the
                // existing rows; CATEGORY and CYCLE are copied only where those columns exist.
                dr["TRIAL_RUN"] = dtTransaction.Rows[0]["TRIAL_RUN"].ToString().Trim();
                dr["SELECT"] = dtTransaction.Rows[0]["SELECT"].ToString().Trim();
                dr["COMPANY"] = dtTransaction.Rows[0]["COMPANY"].ToString().Trim();
                dr["DEPARTMENT"] = dtTransaction.Rows[0]["DEPARTMENT"].ToString().Trim();

                if (dtTransaction.Columns.Contains("CATEGORY"))
                    dr["CATEGORY"] = dtTransaction.Rows[0]["CATEGORY"].ToString().Trim();

                if (dtTransaction.Columns.Contains("CYCLE"))
                    dr["CYCLE"] = dtTransaction.Rows[0]["CYCLE"].ToString().Trim();

                dtTransaction.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Appends one STIP_ACCRUAL row for an OFFICE employee who is still employed after the
        /// period end and has a parseable INDIVIDUAL_TARGET. Non-office employees return before the
        /// target is read.
        /// </summary>
        private void insertSTIPAccrual(ref DataTable dtTransaction, DataRow drEmployee, Period period, GL glObj)
        {
            //STIP_ACCRUAL will not be processed for employees terminated on or before the period end date
            if (drEmployee["TERMINATION_DATE"].ToString().Trim() != "")
            {
                if (Convert.ToDateTime(drEmployee["TERMINATION_DATE"].ToString()) <= period.EndDate)
                {
                    return;
                }
            }

            //STIP_ACCRUAL will only be processed for employees under office category
            if (drEmployee["CATEGORY"].ToString().Trim() != "OFFICE")
            { return; }
            else if (drEmployee["INDIVIDUAL_TARGET"].ToString().Trim() == "")
            {
                // A missing target is logged and the method returns normally without adding a row,
                // so processing of the other employees goes on.
                glObj.GLErrorMsg = "Employee: " + drEmployee["EMP_CODE"].ToString().Trim() + " Individual Target is missing, Please proceed to set the Individual Target for this employee";
                glErrorLogDAL.GLErrorLog_Insert(glObj.GLErrorMsg, zo);
            }
            else
            {
                try
                {
                    //Individual target is taken from the digits of the target value as a percentage
                    string numberOnly = Regex.Replace(drEmployee["INDIVIDUAL_TARGET"].ToString().Trim(), @"[^\d.]", "");
                    // The target's digits and decimal point are read as a percentage, e.g. "15%"
                    // becomes 15 and then 0.15, and "12.5%" becomes 12.5 and then 0.125. If
                    // no digit is left, Convert.ToDecimal throws, and the catch below turns that
                    // into the message about the target.
                    decimal intNumberValue = Convert.ToDecimal(numberOnly, CultureInfo.InvariantCulture) / 100;

                    // For example NEW_SALARY 5000 with target 15% gives 5000 × 13 × 0.15 / 12 =
                    // 812.50, rounded to two places.
                    if (Convert.ToDecimal(drEmployee["NEW_SALARY"].ToString().Trim()) != 0)
                    {
                        DataRow dr = dtTransaction.NewRow();
                        dr["EMPCODE"] = drEmployee["EMP_CODE"].ToString().Trim();
                        dr["PAYCODE"] = "STIP_ACCRUAL";
                        dr["AMT_EE"] = Math.Round((Convert.ToDecimal(drEmployee["NEW_SALARY"].ToString()) * ((decimal)13) * intNumberValue) / ((decimal)12), 2);
                        dr["AMT_ER"] = 0;
                        dr["TRIAL_RUN"] = dtTransaction.Rows[0]["TRIAL_RUN"].ToString().Trim();
                        dr["SELECT"] = dtTransaction.Rows[0]["SELECT"].ToString().Trim();
                        dr["COMPANY"] = dtTransaction.Rows[0]["COMPANY"].ToString().Trim();
                        dr["DEPARTMENT"] = dtTransaction.Rows[0]["DEPARTMENT"].ToString().Trim();

                        if (dtTransaction.Columns.Contains("CATEGORY"))
                            dr["CATEGORY"] = dtTransaction.Rows[0]["CATEGORY"].ToString().Trim();

                        if (dtTransaction.Columns.Contains("CYCLE"))
                            dr["CYCLE"] = dtTransaction.Rows[0]["CYCLE"].ToString().Trim();

                        dtTransaction.Rows.Add(dr);
                    }
                }
                catch (Exception)
                {
                    // Any failure inside the try, including an unparseable NEW_SALARY, is reported
                    // with this target message, which names the employee by EMP_NO.
                    throw new Exception("Employee-Char1 INDIVIDUAL_TARGET  is set incorrectly for employee no :" + drEmployee["EMP_NO"].ToString().Trim());
                }
            }
        }

        /// <summary>
        /// Bank GL codes in bankGlCodeList are checked first, so a bank row never takes the P-type
        /// format. Bank rows get the month and two-digit year, LineDesc and the untrimmed division;
        /// P rows append the GL object's cost centre, and others get only month and LineDesc.
        /// </summary>
        private void renderZENTEDEXLineDescription(ref DataRow dr, Period period, GL glObj, DataRow drEmployee)
        {
            if (bankGlCodeList.Contains(dr["GLCODE"].ToString().Trim()))
            {
                dr["CUSTOM_LINE_DESCRIPTION"] = string.Format("{0} {1}-{2}", period.EndDate.ToString("MMMyy").Trim()
                    , dr["LineDesc"].ToString().Trim(), drEmployee["DIVISION"]);
            }
            else if (dr["GLType"].ToString().Trim() == "P")
            {
                dr["CUSTOM_LINE_DESCRIPTION"] = period.EndDate.ToString("MMMyy").Trim() + " " + dr["LineDesc"].ToString().Trim() + "-" + glObj.Cost_Centre;
            }
            else
            {
                dr["CUSTOM_LINE_DESCRIPTION"] = period.EndDate.ToString("MMMyy").Trim() + " " + dr["LineDesc"].ToString().Trim();
            }
        }

        /// <summary>
        /// Overwrites Cost_Centre: P rows take the GL object's cost centre and all others take MO.
        /// Helpers that compare Cost_Centre with RechargeCST see this value if they run afterwards.
        /// </summary>
        private void renderZENTEDEXCostCentreMapcode(ref DataRow dr, GL glObj, DataRow drEmployee)
        {
            if (dr["GLType"].ToString().Trim() == "P")
            {
                dr["Cost_Centre"] = glObj.Cost_Centre;
            }
            else
            {
                dr["Cost_Centre"] = "MO";
            }
        }

        private void processZENTEDEXProvision(ref DataTable dtTransaction, DataRow drEmployee, Period period)
        {
            // The employer CPF percentage is fetched once and divided by 100, for example 17
            // becomes 0.17, and the same fraction is passed to all three accrual inserts.
            decimal cpfEmployerPercentInNewValue = (CPFEMPER_PERCENT(drEmployee["EMP_CODE"].ToString().Trim(), period) / 100);
            insertPrvSalaryAccrual(ref dtTransaction, drEmployee, period, cpfEmployerPercentInNewValue);
            insertPrvLvAccrual(ref dtTransaction, drEmployee, period, cpfEmployerPercentInNewValue);
            insertPrvSDFAccrual(ref dtTransaction, drEmployee, period, cpfEmployerPercentInNewValue);
        }
    }
}
