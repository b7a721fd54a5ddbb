/*
 * Turns the payslip report page's controls into a GlobalParam and formats payslip rows as
 * fixed-width text lines. prepareGlobalParam reads the cycle, employee range, print options and
 * paper size from the controls. It uses getFromToQuery to turn the employee drop-down range into a
 * quoted IN list, saves the chosen options in the response cookie, reads a bank export value date
 * from PAYPARA1, and passes the finished object to CheckData. GetFormattedString and
 * GetFormattedStringOleDB each turn a list of string fields into one line whose layout is chosen
 * by a row-type keyword. Both format their amount columns through GetFormattedDoubleString and
 * share no state with the query builder.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using ObjectLayer;
namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip : EPayrollBasePage
    {
        /// <summary>
        /// Walks ddlFromEmployee from its selected item onward, quoting each value, and stops after
        /// the item whose value equals ddlToEmployee's selection. Example: with items A, B, C, D,
        /// and B and C chosen, the loop builds " 'B',  'C', ", which is trimmed and loses its final
        /// comma to become "'B',  'C'". If the To value is never met, for instance because it sits
        /// before the From item, every item to the end of the list is included.
        /// </summary>
        private string getFromToQuery()
        {
            string sql = string.Empty;

            // With no From employee the method returns an empty string, so the trailing-comma
            // check below never runs on an empty string.
            if (ddlFromEmployee.SelectedValue.Trim() != "")
            {
                for (int idx = ddlFromEmployee.SelectedIndex; idx < ddlFromEmployee.Items.Count; idx++)
                {
                    sql += " '" + ddlFromEmployee.Items[idx].Value.Trim() + "', ";
                    if (ddlFromEmployee.Items[idx].Value.Trim() == ddlToEmployee.SelectedValue.Trim()) break;
                }

                // Trimming removes the trailing space, so the last character is the comma that the
                // next line strips.
                sql = sql.Trim();
                if (sql.Substring((sql.Length - 1), 1) == ",")
                    sql = sql.Substring(0, sql.Length - 1);
            }

            return sql;
        }

        /// <summary>
        /// Builds a new GlobalParam from the page controls and, as a side effect, writes the chosen
        /// options to the response cookie on every call. nType selects the report path handled by
        /// the switch at the end: 0 for the employee payslip, 1 for the bank payslip, 2 for the
        /// checking print.
        /// </summary>
        private GlobalParam prepareGlobalParam(int nType)
        {
            string country = EPayrollSession.Country.Trim();

            string sCycle = "";
            // Maps the cycle radio index to a letter. Indexes 1, 4 and 5 all give "E", and any
            // index outside 0–5, including -1 when nothing is selected, leaves sCycle empty.
            if (rblCycle.SelectedIndex == 0)
            {
                sCycle = "M";
            }
            else if (rblCycle.SelectedIndex == 1)
            {
                sCycle = "E";
            }
            else if (rblCycle.SelectedIndex == 2)
            {
                sCycle = "S";
            }
            else if (rblCycle.SelectedIndex == 3)
            {
                sCycle = "B";
            }
            else if (rblCycle.SelectedIndex == 4)
            {
                sCycle = "E";
            }
            else if (rblCycle.SelectedIndex == 5)
            {
                sCycle = "E";
            }

            GlobalParam oGlobalParam = new GlobalParam();
            PayrollRunAdapter payrollRunAdapter = new PayrollRunAdapter();

            // Indexes Items with SelectedIndex directly, so rdoPaySlipType must have a selection
            // or the lookup throws.
            oGlobalParam.cSortBy = rdoPaySlipType.Items[rdoPaySlipType.SelectedIndex].Value;
            oGlobalParam.sCycle = sCycle;

            // mycookie is written twice: here with only the payslip type, and again at the end of
            // the option block with the filter flags, paper size and MVC option.
            mycookie.Values["rdopayslip"] = rdoPaySlipType.Items[rdoPaySlipType.SelectedIndex].Value;
            mycookie.Expires = DateTime.Now.AddYears(1);
            // The cookie is marked Secure only when forms authentication requires SSL and the
            // current request arrived over HTTPS.
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }
            Response.AppendCookie(mycookie);

            // A blank session company code leaves cCompany at GlobalParam's default, and that
            // default is what GetProfileCode receives below.
            if (EPayrollSession.SCompanyCode.Trim() != "")
                oGlobalParam.cCompany = EPayrollSession.SCompanyCode.Trim();

            // The locking period is the session LoginToken's trimmed year followed directly by its
            // trimmed month, with no separator. The session must hold a LoginToken for the cast
            // and property reads to succeed.
            oGlobalParam.sLockingPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.Trim() + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.Trim();
            oGlobalParam.cCycles = getCycle();
            oGlobalParam.cEmpFrom = ddlFromEmployee.SelectedValue;
            oGlobalParam.cEmpTo = ddlToEmployee.SelectedValue;
            oGlobalParam.FromToQuery = getFromToQuery();
            // The employee condition the payslip queries append (PaySlip's gParam.sSQL): the chosen
            // employee range.
            oGlobalParam.sSQL = "AND EMPLOYEE.EMP_NO IN(" + oGlobalParam.FromToQuery + ") ";
            oGlobalParam.PrintAnnuLeave = chkPrintAnnualLeave.Checked;
            oGlobalParam.PrintSickLeave = chkPrintSickLeave.Checked;
            // PrintOccupation becomes true when either the occupation box or the cost-centre box
            // is ticked. ShowCostCenter is what tells the two cases apart.
            oGlobalParam.PrintOccupation = (chkPrintOccupation.Checked) ? chkPrintOccupation.Checked : chkCostCenter.Checked;
            oGlobalParam.ShowCostCenter = chkCostCenter.Checked;
            oGlobalParam.PrintCategory = chkPrintCategory.Checked;
            oGlobalParam.PrintBankPayAmt = chkPrintBankPaymentAmount.Checked;
            oGlobalParam.PrintEmpAddr = chkPrintEmployeeAddress.Checked;
            oGlobalParam.printEmpRate = chkRate.Checked;
            oGlobalParam.PrintMSO = chkPrintMSO.Checked;

            //===========================YTD====================
            oGlobalParam.PrintYTDAmt = chkPrintYTDAmount.Checked;
            //==================================================
            oGlobalParam.MvcOpt = ddlMVCOpt.SelectedItem.Text;
            oGlobalParam.PrintDMDirect = false;
            oGlobalParam.profilecode = payrollRunAdapter.GetProfileCode(DbConn, country, oGlobalParam.cCompany);
            // At most one message flag is set. Any value other than "Employee" or "Global" leaves
            // both false.
            oGlobalParam.PrintEmpMessage = (rdoPayslipMsg.SelectedValue == "Employee") ? true : false;
            oGlobalParam.PrintGlobalMessage = (rdoPayslipMsg.SelectedValue == "Global") ? true : false;
            oGlobalParam.PrintItemLine = chkPrintItemLine.Checked;
            oGlobalParam.PrintDotMatrix = chkPrintDotMatrix.Checked;
            oGlobalParam.IncludeBenefitInKind = chkBenefitInKind.Checked;
            oGlobalParam.PrintCPFType = chkCPFType.Checked;
            oGlobalParam.PrintZeroPayEmployee = chkPrintZeroPayEmp.Checked;
            // Only an explicit "4.0" selection is kept. An empty or any other value falls back to
            // "5.5".
            oGlobalParam.PrintSize = !string.IsNullOrEmpty(ddlPayslipSize.SelectedValue) && ddlPayslipSize.SelectedValue == "4.0" ? "4.0" : "5.5";
            oGlobalParam.PrintNRIC = chkNRIC.Checked;
            oGlobalParam.ShowSDF = chkSDF.Checked;
            oGlobalParam.ShowFWL = chkFWL.Checked;
            oGlobalParam.HideOTPeriod = chkHideOT.Checked;
            // SELECTION keeps the raw radio index, so cycles 1, 4 and 5, which share the letter
            // "E" in sCycle, remain distinguishable here.
            oGlobalParam.SELECTION = rblCycle.SelectedIndex;


            // Each flag key is written as "T" only when its box is ticked. Nothing in this block
            // writes or removes a key for an unticked box.
            if (chkPrintAnnualLeave.Checked)
            {
                mycookie.Values["filter_printannual"] = "T";
            }
            if (chkPrintSickLeave.Checked)
            {
                mycookie.Values["filter_printsick"] = "T";
            }
            if (chkPrintOccupation.Checked)
            {
                mycookie.Values["filter_printocu"] = "T";
            }
            if (chkPrintCategory.Checked)
            {
                mycookie.Values["filter_printcat"] = "T";
            }
            if (chkPrintBankPaymentAmount.Checked)
            {
                mycookie.Values["filter_printbank"] = "T";
            }
            if (chkPrintEmployeeAddress.Checked)
            {
                mycookie.Values["filter_printempadd"] = "T";
            }
            if (chkPrintMSO.Checked)
            {
                mycookie.Values["filter_printmso"] = "T";
            }
            if (chkPrintYTDAmount.Checked)
            {
                mycookie.Values["filter_printytd"] = "T";
            }
            if (chkPrintItemLine.Checked)
            {
                mycookie.Values["filter_printitem"] = "T";
            }
            if (chkPrintDotMatrix.Checked)
            {
                mycookie.Values["filter_printdot"] = "T";
            }
            if (chkBenefitInKind.Checked)
            {
                mycookie.Values["filter_benefit"] = "T";
            }
            if (chkCPFType.Checked)
            {
                mycookie.Values["filter_cpftype"] = "T";
            }
            // The certify-true-copy flag is stored in the cookie whatever the dot-matrix setting,
            // though GlobalParam receives it only on the non-dot-matrix path below.
            if (chkPrintCertifyTrueCopy.Checked)
            {
                mycookie.Values["filter_printcertifytruecopy"] = "T";
            }

            if (chkPrintZeroPayEmp.Checked)
            {
                mycookie.Values["filter_printzeropayemployee"] = "T";
            }


            if (chkNRIC.Checked)
            {
                mycookie.Values["filter_printNRIC"] = "T";
            }

            if (chkSDF.Checked)
            {
                mycookie.Values["filter_printSDF"] = "T";
            }

            if (chkFWL.Checked)
            {
                mycookie.Values["filter_printFWL"] = "T";
            }

            if (chkRate.Checked)
            {
                mycookie.Values["filter_printRate"] = "T";
            }

            if (chkCostCenter.Checked)
            {
                mycookie.Values["filter_CostCenter"] = "T";
            }

            if (chkHideOT.Checked)
            {
                mycookie.Values["filter_HideOT"] = "T";
            }

            // Paper size and MVC option are stored as the selected Value. GlobalParam.MvcOpt above
            // is taken from the selected item's Text instead.
            mycookie.Values["filter_PaperSize"] = ddlPayslipSize.SelectedValue;
            mycookie.Values["filter_mvcoption"] = ddlMVCOpt.SelectedValue;
            mycookie.Expires = DateTime.Now.AddYears(1);
            // The expiry is refreshed to one year and the cookie is appended again, so the
            // response carries the flags added since the first append.
            Response.AppendCookie(mycookie);

            //Get value date from Bank Export Date in Paypara1
            string valueDate = string.Empty;

            // SQL Server style 103 renders BANK_EXPORT_DATE as dd/mm/yyyy text. Only the
            // PROFILECODE 'DEFAULT' row is read, not the profilecode looked up above.
            DbConn.ExecuteScalar("SELECT CONVERT(nvarchar(10), BANK_EXPORT_DATE, 103) AS BANK_EXPORT_DATE FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'", false, ref valueDate);

            if (valueDate.Trim() != "")
            {
                oGlobalParam.SValueDate = valueDate.Trim();
            }

            // Because && binds tighter than ||, the expiry text box overwrites SValueDate unless
            // Payroll_Custom_TORMENEX is "1" and sPayslipExpire is not "1". Only in that case does
            // the PAYPARA1 date survive, and an empty text box yields an empty SValueDate.
            if (EPayrollSession.Payroll_Custom_TORMENEX == "1" && EPayrollSession.sPayslipExpire.ToString() == "1" || EPayrollSession.Payroll_Custom_TORMENEX != "1")
            {
                oGlobalParam.SValueDate = txtExpiredDate.Text;
            }

            // Dot-matrix output gets an ExpiredDate and never sets CertifyTrueCopy. ExpiredDate is
            // the text box value under the custom flag, otherwise today as dd/MM/yyyy. Other
            // output sets CertifyTrueCopy and leaves ExpiredDate untouched.
            if (oGlobalParam.PrintDotMatrix)
            {
                if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                {
                    oGlobalParam.ExpiredDate = txtExpiredDate.Text;
                }
                else
                {
                    oGlobalParam.ExpiredDate = DateTime.Now.ToString("dd/MM/yyyy");
                }
            }
            else
            {
                oGlobalParam.CertifyTrueCopy = chkPrintCertifyTrueCopy.Checked;
            }

            // Any nType other than 0, 1 or 2 falls through with none of these fields set.
            switch (nType)
            {
                case 0:  //PayslipEmployeeClick
                    oGlobalParam.GeneratePaySlip = true;
                    // CycleAlias is set only on the employee payslip path.
                    oGlobalParam.CycleAlias = sCycle;
                    break;
                case 1:  //PayslipBankClick
                    oGlobalParam.cQuery = "";
                    break;
                case 2:  //cmdPrintChecking

                    oGlobalParam.cQuery = "";
                    oGlobalParam.PrintChecking = true;
                    break;
            }

            // CheckData receives the fully built object before it is returned to the caller.
            CheckData(oGlobalParam);
            return oGlobalParam;
        }

        /// <summary>
        /// Empty or whitespace input comes back unchanged, so blank columns stay blank. Otherwise
        /// the parsed value is formatted, and text that fails to parse prints as zero. Example with
        /// "#,##0.00": "1234.5" gives "1,234.50". Parsing and formatting follow the current
        /// culture, and sData must not be null because Trim is called on it.
        /// </summary>
        private string GetFormattedDoubleString(string sData, string sNumericFormat)
        {
            double number = 0.0;
            // The TryParse result is ignored. A failed parse leaves number at 0.
            double.TryParse(sData, out number);

            if (sData.Trim() == "")
            {
                return sData;
            }

            return number.ToString(sNumericFormat);
        }

        /// <summary>
        /// Builds one payslip line for the given row type, and an unknown type returns an empty
        /// string. In every layout the widths and literal separators add up to 89 characters, the
        /// same as MESSAGE and BLANK. Each branch reads fixed indexes, so rowData must be long
        /// enough for the chosen type (12 entries for DETAIL).
        /// </summary>
        private string GetFormattedString(string type, List<string> rowData)
        {
            string output = string.Empty;
            string sNumericFormat = "#,##0.00";

            if (type == "HEADER")
            {
                // HEADER prints two label/value pairs, taken from indexes 0–1 and 6–7.
                output += GlobalMethods.getFixLengthText(rowData[0], 13, 1, ' ');
                output += " : ";
                output += GlobalMethods.getFixLengthText(rowData[1], 44, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[6], 11, 1, ' ');
                output += " : ";
                output += GlobalMethods.getFixLengthText(rowData[7], 14, 0, ' ');
            }
            else if (type == "DETAIL")
            {
                // DETAIL prints two side-by-side groups: indexes 0–5 on the left and 6–11 on the
                // right, with the amounts at 4 and 10 number-formatted. The left half plus its
                // separator is 15+1+6+1+1+8+1+10+1+1 = 45 characters, and the right half is 44.
                output += GlobalMethods.getFixLengthText(rowData[0], 15, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[1], 6, 0, ' ');
                output += GlobalMethods.getFixLengthText(rowData[2], 1, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[3], 8, 0, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(GetFormattedDoubleString(rowData[4], sNumericFormat), 10, 0, ' ');
                output += GlobalMethods.getFixLengthText(rowData[5], 1, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[6], 15, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[7], 6, 0, ' ');
                output += GlobalMethods.getFixLengthText(rowData[8], 1, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[9], 8, 0, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(GetFormattedDoubleString(rowData[10], sNumericFormat), 10, 0, ' ');
                output += GlobalMethods.getFixLengthText(rowData[11], 1, 1, ' ');
            }
            else if (type == "SUB TOTAL")
            {
                // SUB TOTAL leaves 18 blank columns, then prints caption 1 and amount 4 on the
                // left and caption 7 and amount 10 on the right.
                output += GlobalMethods.getFixLengthText("", 18, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[1], 14, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(GetFormattedDoubleString(rowData[4], sNumericFormat), 10, 0, ' ');
                output += "  ";
                output += GlobalMethods.getFixLengthText("", 16, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[7], 16, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(GetFormattedDoubleString(rowData[10], sNumericFormat), 10, 0, ' ');
                output += " ";
            }
            else if (type == "FOOTER")
            {
                output += GlobalMethods.getFixLengthText(rowData[0], 45, 1, ' ');
                output += "  ";
                output += GlobalMethods.getFixLengthText(rowData[6], 12, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[7], 9, 0, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[9], 9, 0, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[10], 9, 0, ' ');
            }
            else if (type == "FOOTER2")
            {
                // FOOTER2 fills 9+1+20 characters and pads the remaining 59 to reach 89.
                output += GlobalMethods.getFixLengthText(rowData[0], 9, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[1], 20, 1, ' ');
                output += GlobalMethods.getFixLengthText("", 59, 1, ' ');
            }
            else if (type == "MESSAGE")
            {
                output += GlobalMethods.getFixLengthText(rowData[0], 89, 1, ' ');
            }
            else if (type == "COUPONDATE")
            {
                // COUPONDATE places index 0 at offset 4 and index 6 at offset 47 (4+14+29).
                output += GlobalMethods.getFixLengthText("", 4, 0, ' ');
                output += GlobalMethods.getFixLengthText(rowData[0], 14, 1, ' ');
                output += GlobalMethods.getFixLengthText("", 29, 0, ' ');
                output += GlobalMethods.getFixLengthText(rowData[6], 14, 1, ' ');
                output += GlobalMethods.getFixLengthText("", 28, 1, ' ');
            }
            else if (type == "BLANK")
            {
                output += GlobalMethods.getFixLengthText("", 89, 1, ' ');
            }
            return output;
        }

        /// <summary>
        /// Follows the same contract as GetFormattedString but with different layouts and field
        /// positions. DETAIL and several other types read index 26, so those rows need at least 27
        /// entries. HEADER and HEADER2 are tested by separate if statements, while HEADER3 starts
        /// the else-if chain. The keywords differ, so still at most one branch matches. Line widths
        /// vary by type.
        /// </summary>
        private string GetFormattedStringOleDB(string type, List<string> rowData)
        {
            string output = string.Empty;
            string sNumericFormat = "#,##0.00";

            if (type == "HEADER")
            {
                output += GlobalMethods.getFixLengthText(rowData[0], 48, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[12], 9, 1, ' ');
                output += " :";
                output += GlobalMethods.getFixLengthText(rowData[18], 12, 1, ' ');
            }
            // This test is an independent if, not part of the chain that begins with HEADER3.
            if (type == "HEADER2")
            {
                output += GlobalMethods.getFixLengthText(rowData[0], 5, 1, ' ');
                output += " :";
                output += GlobalMethods.getFixLengthText(rowData[2], 41, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[12], 9, 1, ' ');
                output += " :";
                output += GlobalMethods.getFixLengthText(rowData[18], 40, 1, ' ');
            }
            if (type == "HEADER3")
            {
                output += GlobalMethods.getFixLengthText(rowData[0], 48, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[12], 12, 1, ' ');
                output += " :";
                output += GlobalMethods.getFixLengthText(rowData[19], 40, 1, ' ');
            }
            else if (type == "DETAILHeader")
            {
                // DETAILHeader columns start at offsets 0, 19, 28, 33, 40 and 52. DETAIL
                // reproduces these (18 plus a space, then 9, 5, 7, and 8 plus four spaces), so
                // headings sit above their values.
                output += GlobalMethods.getFixLengthText(rowData[0], 19, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[4], 9, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[8], 5, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[9], 7, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[11], 12, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[15], 32, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[26], 21, 1, ' ');
            }
            else if (type == "DETAIL")
            {
                output += GlobalMethods.getFixLengthText(rowData[0], 18, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[4], 9, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[8], 5, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[9], 7, 1, ' ');
                // Only the values at indexes 11 and 26 are number-formatted. The other columns are
                // printed as given.
                output += GlobalMethods.getFixLengthText(GetFormattedDoubleString(rowData[11], sNumericFormat), 8, 0, ' ');
                output += "    ";
                output += GlobalMethods.getFixLengthText(rowData[15], 34, 1, ' ');
                output += GlobalMethods.getFixLengthText(GetFormattedDoubleString(rowData[26], sNumericFormat), 8, 0, ' ');
            }
            else if (type == "SUB TOTAL")
            {
                output += GlobalMethods.getFixLengthText("", 19, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[3], 16, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(GetFormattedDoubleString(rowData[11], sNumericFormat), 12, 0, ' ');
                output += "  ";
                output += GlobalMethods.getFixLengthText("", 15, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[18], 18, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(GetFormattedDoubleString(rowData[26], sNumericFormat), 10, 0, ' ');
                output += " ";
            }
            else if (type == "FooterHeader")
            {
                // FooterHeader pads 64 blank columns before printing labels 19 and 24.
                output += GlobalMethods.getFixLengthText("", 64, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[19], 11, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[24], 9, 1, ' ');
            }
            else if (type == "FOOTER")
            {
                output += GlobalMethods.getFixLengthText(rowData[0], 52, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[15], 12, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[20], 10, 0, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[24], 10, 0, ' ');
            }
            else if (type == "BANK")
            {
                // BANK places index 10 in a 10-wide field directly after the 38-wide first column.
                output += GlobalMethods.getFixLengthText(rowData[0], 38, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[10], 10, 0, ' ');
                output += GlobalMethods.getFixLengthText("", 4, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[15], 12, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[20], 10, 0, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[24], 10, 0, ' ');
            }
            else if (type == "OVERTIME")
            {
                output += GlobalMethods.getFixLengthText(rowData[0], 18, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[5], 34, 1, ' ');
                output += GlobalMethods.getFixLengthText(rowData[15], 12, 1, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[20], 10, 0, ' ');
                output += " ";
                output += GlobalMethods.getFixLengthText(rowData[24], 10, 0, ' ');
            }
            else if (type == "MESSAGE")
            {
                output += GlobalMethods.getFixLengthText(rowData[0], 89, 1, ' ');
            }
            else if (type == "COUPONDATE")
            {
                output += GlobalMethods.getFixLengthText("", 4, 0, ' ');
                output += GlobalMethods.getFixLengthText(rowData[0], 14, 1, ' ');
                output += GlobalMethods.getFixLengthText("", 29, 0, ' ');
                output += GlobalMethods.getFixLengthText(rowData[6], 14, 1, ' ');
                output += GlobalMethods.getFixLengthText("", 28, 1, ' ');
            }
            else if (type == "BLANK")
            {
                // This BLANK line is 104 characters wide, whereas the BLANK line in
                // GetFormattedString is 89.
                output += GlobalMethods.getFixLengthText("", 104, 1, ' ');
            }

            return output;
        }
    }

}
