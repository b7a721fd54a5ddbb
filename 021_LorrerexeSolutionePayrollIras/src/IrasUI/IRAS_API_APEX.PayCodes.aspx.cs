/*
 * Finds, for the IRAS submission page, which payroll or earning/deduction code is mapped to each
 * IRAS pay category, checks employees before submission, and offers helpers that send a text
 * report to the browser and scale rounded amounts. Each lookup method works the same way: it
 * builds a new CommonAdapter, passes the page's shared DbConn and item, and gets the code back
 * through a ref string. On failure it shows DbConn.ErrMsg on the page, closes the database through
 * the base page and returns the code, which is still empty. CheckInvalidEmpNo gathers its findings
 * into a report and hands it to GenerateTextFile, which writes the download and ends the request.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Text;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        #region Class
        /// <summary>
        /// Get the payroll code or earning/deduction code 
        /// which map to pay code of commission.
        /// </summary>
        /// <returns></returns>
        protected string GetCommissionPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            // Starting from an empty string means a failed lookup returns string.Empty rather than
            // null, so callers can test the result without a null check.
            sEarnCode = string.Empty;

            // The adapter receives the page-level DbConn by ref and the shared item object, and
            // writes the mapped code into sEarnCode; the boolean only reports whether the call
            // succeeded.
            bool bOk = getAdapter.GetCommisionPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                // The message is read from DbConn before CloseDB runs, so the error text is
                // captured while the connection object is still in its failed state.
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        ///  Get the payroll code or earning/deduction code 
        /// which map to pay code of pension.
        /// </summary>
        /// <returns></returns>
        protected string GetPensionPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            // Same pattern as the commission lookup; only the adapter method differs, so a failure
            // here also closes the database before returning an empty code.
            bool bOk = getAdapter.GetPensionPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        /// Get the payroll code or earning/deduction code 
        /// which map to pay code of transport.
        /// </summary>
        /// <returns></returns>
        protected string GetTransportPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            bool bOk = getAdapter.GetTransportPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        /// Get the payroll code or earning/deduction code 
        /// which map to pay code of entertainment.
        /// </summary>
        /// <returns></returns>
        protected string GetEntertainmentPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            bool bOk = getAdapter.GetEntertainmentPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        ///  Get the payroll code or earning/deduction code 
        /// which map to pay code of Other Allowance.
        /// </summary>
        /// <returns></returns>
        protected string GetOtherAllowPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            bool bOk = getAdapter.GetOtherAllowPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        ///  Get the payroll code or earning/deduction code 
        /// which map to pay code of gratuity.
        /// </summary>
        /// <returns></returns>
        protected string GetGratuityPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            // As with the other lookups, the caller gets an empty string both when nothing is
            // mapped and when the query fails; only the failure case shows a message.
            bool bOk = getAdapter.GetGratuityPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        ///  Get the payroll code or earning/deduction code 
        /// which map to pay code of compensation.
        /// </summary>
        /// <returns></returns>
        protected string GetCompensationPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            bool bOk = getAdapter.GetCompensionPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        /// Get the payroll code or earning/deduction code 
        /// which map to pay code of Notice Pay.
        /// </summary>
        /// <returns></returns>
        protected string GetNoticePayPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            bool bOk = getAdapter.GetNoticePayPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        ///  Get the payroll code or earning/deduction code 
        /// which map to pay code of Ex Gratia.
        /// </summary>
        /// <returns></returns>
        protected string GetExGratiaPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            bool bOk = getAdapter.GetExGratiaPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        /// Payroll code / earning deduction code that map to other lump 
        /// sum payment (leave encashment, incentive).
        /// </summary>
        /// <returns></returns>
        protected string GetOtherLumpSumPayCode()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            bool bOk = getAdapter.GetOtherLumpSumPayCode(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        /// Payroll code / earning deduction code that map to benefit in kind.
        /// </summary>
        /// <returns></returns>
        protected string GetBenefitInKind()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            // The @ prefix is only C# verbatim-identifier syntax; the variable is simply sField.
            string @sField = String.Empty;

            // This adapter call returns two values through ref arguments: the earning code and a
            // field value that is copied onto item afterwards.
            bool bOk = getAdapter.GetBenefitInKind(ref DbConn,
                                                    true,
                                                    item,
                                                    ref sEarnCode,
                                                    ref @sField);

            // item.sBfield is written only after a successful call, so a failed lookup leaves any
            // earlier value on item unchanged.
            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }
            //Set the @sField into item.sBfield.
            item.sBfield = @sField;
            return sEarnCode;
        }

        /// <summary>
        /// Payroll code / earning deduction code that map to 
        /// other fund contribution.
        /// </summary>
        /// <returns></returns>
        protected string GetOtherFundContribution()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            // Follows the shared lookup pattern; the code returned is whatever the adapter maps to
            // other fund contributions, or empty on failure.
            bool bOk = getAdapter.GetOtherFundContribution(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        /// <summary>
        /// Payroll code / earning deduction code that map to 
        /// Life Insurance Premiums Deduction From Salaried.
        /// </summary>
        /// <returns></returns>
        protected string GetLifeInsurancePremiumDeduction()
        {
            string sEarnCode;
            CommonAdapter getAdapter = new CommonAdapter();
            sEarnCode = string.Empty;

            bool bOk =
                getAdapter.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, item, ref sEarnCode);

            if (bOk == false)
            {

                // Unlike the other lookups, this failure path uses the base page's MsgBoxPayroll
                // with an error icon instead of WebUtil.MsgBox.ErrPrompt, but it still closes the
                // database and returns an empty code.
                EPayrollBasePage.MessageIcon messageIcon = EPayrollBasePage.MessageIcon.Error;
                
                MsgBoxPayroll(this.Page, messageIcon, DbConn.ErrMsg);
                base.CloseDB();
                return sEarnCode;
            }

            return sEarnCode;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checking invalid employee number (hired date issue or 
        /// resigned date issue)
        /// </summary>
        /// <returns></returns>
        public bool CheckInvalidEmpNo()
        {
            // bResult stays true unless one of the two result tables has rows; it decides both the
            // return value and whether a report file is sent.
            bool bResult = true;
            CommonAdapter getAdapter = new CommonAdapter();
            StringBuilder strMsg = new StringBuilder();

            DataTable dt = new DataTable();
            DataTable dtPayroll = new DataTable();
            // Fills dt with rows carrying EMP_NO, EMP_NAME and HIRED_DATE, the columns read when
            // the report lines are built below.
            bool bHired = getAdapter.IsFutureHiredDateHavePayrollThisYear(ref DbConn,
                                                                true,
                                                                item,
                                                                ref dt,
                                                                true);
            // Runs even when the first check failed, and fills dtPayroll with rows carrying
            // EMP_NO, EMP_NAME and LAST_PAYMENT_DATE.
            bool bPayroll = getAdapter.IsPreviousYearLastPaymentHavePayrollThisYear(ref DbConn,
                                                                        true,
                                                                        item,
                                                                        ref dtPayroll,
                                                                        true);

            // Both queries must succeed before either table is examined; if either fails, the else
            // branch shows DbConn.ErrMsg and returns false without a report.
            if (bHired && bPayroll)
            {

                // The null test covers the adapter having replaced the table with null through the
                // ref argument.
                if (dt != null && dt.Rows.Count > 0)
                {
                    strMsg.Append("Following employee(s) has invalid hired date (hired date greater than current IRAS year).\r\n" +
                           "Please check & input the previous hired date and/ or resignation date at IRAS -> Update Employee -> " +
                           "Update commencement/cessation date page.");
                    strMsg.Append("\r\n");
                    strMsg.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strMsg.Append("\r\n");
                    strMsg.Append("\r\n");
                    strMsg.Append("     Employee No        \t\tName                                                  Hired Date");
                    strMsg.Append("\r\n");
                    strMsg.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strMsg.Append("\r\n");
                    for (int iCount = 0; iCount < dt.Rows.Count; iCount++)
                    {
                        // Columns are separated by fixed runs of spaces, so names of different
                        // lengths do not line up. Convert.ToDateTime throws on a DBNull value, so
                        // every row must carry a hired date, and ToShortDateString formats it in
                        // the server's current culture.
                        strMsg.Append("     " + dt.Rows[iCount]["EMP_NO"].ToString().Trim()
                            + "                              " + dt.Rows[iCount]["EMP_NAME"].ToString().Trim()
                            + "                              " + Convert.ToDateTime(dt.Rows[iCount]["HIRED_DATE"]).ToShortDateString());
                        strMsg.Append("\r\n");
                    }
                    bResult = false;
                }
                // This section goes into the same builder, so when both tables have rows the file
                // holds both lists, hired-date problems first.
                if (dtPayroll != null && dtPayroll.Rows.Count > 0)
                {
                    // AppendLine adds Environment.NewLine after the text and an explicit "\r\n"
                    // follows, which leaves a blank line here that the first section does not
                    // have.
                    strMsg.AppendLine("Following employee(s) has invalid payroll transaction record (payroll transaction date greater than last payment date).\r\n" +
                           "Please check again.");
                    strMsg.Append("\r\n");
                    strMsg.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strMsg.Append("\r\n");
                    strMsg.Append("\r\n");
                    strMsg.Append("     Employee No        \t\tName                                         Last Payment Date");
                    strMsg.Append("\r\n");
                    strMsg.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strMsg.Append("\r\n");
                    for (int iCount = 0; iCount < dtPayroll.Rows.Count; iCount++)
                    {
                        strMsg.Append("     " + dtPayroll.Rows[iCount]["EMP_NO"].ToString().Trim()
                            + "                              " + dtPayroll.Rows[iCount]["EMP_NAME"].ToString().Trim()
                            + "                              " + Convert.ToDateTime(dtPayroll.Rows[iCount]["LAST_PAYMENT_DATE"]).ToShortDateString());
                        strMsg.Append("\r\n");
                    }
                    bResult = false;
                }

                // A file is sent only when at least one problem row was found; because
                // GenerateTextFile completes the request, the response then carries the download
                // instead of the page.
                if (!bResult) GenerateTextFile(strMsg.ToString(), "InvalidEmployee.txt");

                return bResult;
            }
            else
            {
                // A query failure is reported with MsgPrompt rather than the ErrPrompt used by the
                // lookups, and returns false just like a validation failure, so the return value
                // alone does not tell the two apart.
                WebUtil.MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                return false;
            }
           
        }

        /// <summary>
        /// Generate text file
        /// </summary>
        /// <param name="message">Text file content</param>
        /// <param name="fileName">Name of text file</param>
        protected void GenerateTextFile(string message, string fileName)
        {
            // The text is written into memory first so its exact byte count is known for the
            // Content-Length header.
            MemoryStream memStream = new MemoryStream();
            // A StreamWriter created without an encoding writes UTF-8 without a byte order mark,
            // which matches the UTF-8 charset declared on the response.
            StreamWriter streamWriter = new StreamWriter(memStream);
            byte[] bytes = null;

            streamWriter.Write(message);

            // Flush must come before ToArray, or characters still buffered in the writer would be
            // missing from the bytes; closing the writer also closes memStream, but
            // MemoryStream.ToArray still works on a closed stream.
            streamWriter.Flush();
            streamWriter.Close();

            bytes = memStream.ToArray();

            memStream.Flush();
            memStream.Close();

            Response.Buffer = true;
            // Clearing content and headers removes anything the page had already buffered, so the
            // download holds only the report bytes.
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = Encoding.UTF8;
            // The attachment disposition makes the browser save the response under fileName
            // instead of displaying it.
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            Response.AddHeader("Content-Length", bytes.Length.ToString());
            Response.BinaryWrite(bytes);
            // The download also sets a cookie named fileDownloadToken that echoes the value of the
            // TokenValue control.
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

            // A session flag, if present, overrides the page's IsHasCheckingReport value. It is
            // then forwarded as a cookie, with an empty value when no flag is set, and removed
            // from the session so it goes out with one download only.
            if (Session["IsHasCheckingReport"] != null)
                IsHasCheckingReport = Session["IsHasCheckingReport"].ToString();

            if (IsHasCheckingReport != string.Empty)
                Response.AppendCookie(new HttpCookie("IsHasCheckingReport", IsHasCheckingReport));
            else
                Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));

            Session["IsHasCheckingReport"] = null;

            // Flush sends the file, SuppressContent stops the page's own markup from being
            // appended to it, and CompleteRequest skips the rest of the pipeline without the
            // thread abort that Response.End raises.
            Response.Flush();
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// Round with decimal place
        /// </summary>
        /// <param name="Value">Value want to rounding.</param>
        /// <param name="dDecimalPlace">Decimal place want to rounding.</param>
        /// <returns></returns>
        public decimal Rounding(string Value, int dDecimalPlace)
        {
            decimal result;
            result = 0;  //default
            // For any place count outside 0 to 5 the multiplier stays "0", so the final product,
            // and therefore the result, is 0.
            string multipleValue = "0";

            // The multiplier is chosen from the number of places: 0 gives 1, and 1 to 5 give 10
            // to 100000.
            if (dDecimalPlace == 0)
            {
                multipleValue = "1";
            }

            if (dDecimalPlace == 1)
            {
                multipleValue = "10";
            }

            if (dDecimalPlace == 2)
            {
                multipleValue = "100";
            }

            if (dDecimalPlace == 3)
            {
                multipleValue = "1000";
            }

            if (dDecimalPlace == 4)
            {
                multipleValue = "10000";
            }

            if (dDecimalPlace == 5)
            {
                multipleValue = "100000";
            }

            // A null or empty Value yields 0. Otherwise decimal.Parse reads the text in the
            // current culture and throws on text that is not a number.
            if (!string.IsNullOrEmpty(Value))
            {
                // Decimal.Round uses banker's rounding by default, so a midpoint goes to the even
                // digit: "12.345" at 2 places becomes 12.34, while "12.355" becomes 12.36. A place
                // count outside 0 to 28 makes it throw ArgumentOutOfRangeException.
                result = Decimal.Round(decimal.Parse(Value), dDecimalPlace);
            }
            else
            {
                result = 0;
            }
            // The rounded value is scaled to a whole count of the smallest unit. For example,
            // 12.34 at 2 places times 100 gives 1234.00, Truncate keeps 1234, and the method
            // returns 1234, not 12.34.
            Value = Math.Truncate(result * Convert.ToInt32(multipleValue)).ToString();

            return Convert.ToDecimal(Value);
        }

        #endregion

    }
}
