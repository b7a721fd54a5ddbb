/*
 * Part of the IRAS_API page that reads IRAS pay-code calculation formats through CommonAdapter,
 * checks employee records before processing, streams a plain-text report to the browser, and
 * scales amounts to whole units. Every getter builds its own CommonAdapter and passes the page's
 * shared DbConn and item into it, receiving the format string through a ref parameter.
 * CheckInvalidEmpNo runs two adapter queries, turns any rows they return into a fixed-layout
 * report, and hands that report to GenerateTextFile, which writes the whole response and ends the
 * request. Rounding is a standalone numeric helper.
 */
using System;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Text;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// On failure the error is shown, CloseDB is called, and calcFormat is returned as the
        /// adapter left it (initially empty), so an empty result alone does not show whether the
        /// lookup failed; the getters below follow the same pattern.
        /// </summary>
        protected string GetPensionPayCode()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            // item is the page field shared by all these calls; the adapter reads it to choose
            // which records to look up.
            if (!oAdapter.GetPensionPayCode(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetTransportPayCode()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            if (!oAdapter.GetTransportPayCode(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetEntertainmentPayCode()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            if (!oAdapter.GetEntertainmentPayCode(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetOtherAllowPayCode()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            if (!oAdapter.GetOtherAllowPayCode(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetGratuityPayCode()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            if (!oAdapter.GetGratuityPayCode(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetCompensationPayCode()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            // The adapter method is spelled GetCompensionPayCode, and the call must use that exact
            // name.
            if (!oAdapter.GetCompensionPayCode(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetNoticePayPayCode()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            if (!oAdapter.GetNoticePayPayCode(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetExGratiaPayCode()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            if (!oAdapter.GetExGratiaPayCode(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetOtherLumpSumPayCode()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            if (!oAdapter.GetOtherLumpSumPayCode(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetBenefitInKind()
        {
            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            string sBfield = string.Empty;
            // This lookup has a second output, sBfield, which is filled alongside the format
            // string.
            if (!oAdapter.GetBenefitInKind(ref DbConn, true, item, ref calcFormat, ref sBfield))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            // item.sBfield is written only on success, so after a failure item keeps whatever
            // value it already held.
            item.sBfield = sBfield;
            return calcFormat;
        }
        protected string GetOtherFundContribution()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            if (!oAdapter.GetOtherFundContribution(ref DbConn, true, item, ref calcFormat))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        protected string GetLifeInsurancePremiumDeduction()
        {

            CommonAdapter oAdapter = new CommonAdapter();
            string calcFormat = string.Empty;
            if (!oAdapter.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, item, ref calcFormat))
            {
                // Unlike the other getters, this failure is reported with MsgBoxPayroll and an
                // Info icon rather than MsgBox.ErrPrompt.
                MsgBoxPayroll(Page, MessageIcon.Info, DbConn.ErrMsg);
                CloseDB();
                return calcFormat;
            }
            return calcFormat;
        }
        /// <summary>
        /// Returns true only when both queries succeed and both return no rows. If either query
        /// fails, DbConn.ErrMsg is shown, false is returned and no file is produced.
        /// </summary>
        public bool CheckInvalidEmpNo()
        {

            bool isSuccess = true;
            CommonAdapter oAdapter = new CommonAdapter();
            StringBuilder sb = new StringBuilder();
            DataTable dtFutureHiredDate = new DataTable();
            DataTable dtPrevLastPayment = new DataTable();
            bool endFutureHiredDate = oAdapter.IsFutureHiredDateHavePayrollThisYear(ref DbConn, true, item, ref dtFutureHiredDate, true);
            // Both queries run even if the first one fails; their results are only checked
            // together on the next line.
            bool endPrevLastPayment = oAdapter.IsPreviousYearLastPaymentHavePayrollThisYear(ref DbConn, true, item, ref dtPrevLastPayment, true);
            if (endFutureHiredDate && endPrevLastPayment)
            {
                // A table that is null or empty adds no section to the report, so a section
                // appears only when there are offending employees.
                if (dtFutureHiredDate != null && dtFutureHiredDate.Rows.Count > 0)
                {
                    sb.Append("Following employee(s) has invalid hired date (hired date greater than current IRAS year).\r\nPlease check & input the previous hired date and/ or resignation date at IRAS -> Update Employee -> Update commencement/cessation date page.");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    sb.Append("     Employee No        \t\tName                                                  Hired Date");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    for (int i = 0; i < dtFutureHiredDate.Rows.Count; i++)
                    {
                        // Columns are separated by fixed runs of spaces, so rows line up with the
                        // header only when values have similar lengths. ToShortDateString follows
                        // the server's current culture.
                        sb.Append("     " + dtFutureHiredDate.Rows[i]["EMP_NO"].ToString().Trim() + "                              " + dtFutureHiredDate.Rows[i]["EMP_NAME"].ToString().Trim() + "                              " + Convert.ToDateTime(dtFutureHiredDate.Rows[i]["HIRED_DATE"]).ToShortDateString());
                        sb.Append("\r\n");
                    }
                    isSuccess = false;

                }
                if (dtPrevLastPayment != null && dtPrevLastPayment.Rows.Count > 0)
                {
                    // AppendLine plus the following "\r\n" leaves a blank line before the dashes,
                    // which the first section does not have.
                    sb.AppendLine("Following employee(s) has invalid payroll transaction record (payroll transaction date greater than last payment date).\r\nPlease check again.");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    sb.Append("     Employee No        \t\tName                                         Last Payment Date");
                    sb.Append("\r\n");
                    sb.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    sb.Append("\r\n");
                    for (int i = 0; i < dtPrevLastPayment.Rows.Count; i++)
                    {
                        sb.Append("     " + dtPrevLastPayment.Rows[i]["EMP_NO"].ToString().Trim() + "                              " + dtPrevLastPayment.Rows[i]["EMP_NAME"].ToString().Trim() + "                              " + Convert.ToDateTime(dtPrevLastPayment.Rows[i]["LAST_PAYMENT_DATE"]).ToShortDateString());
                        sb.Append("\r\n");
                    }

                    isSuccess = false;
                }
                // When both checks find rows, both sections go into one InvalidEmployee.txt, first
                // section first.
                if (!isSuccess)
                    GenerateTextFile(sb.ToString(), "InvalidEmployee.txt");

                // If a file was generated, the response has already been flushed and the request
                // completed, so the caller receives false but can no longer write page output.
                return isSuccess;
            }
            else
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                return false;
            }
        }
        /// <summary>
        /// Replaces the whole HTTP response with message as a downloadable attachment named
        /// fileName, then ends request processing.
        /// </summary>
        protected void GenerateTextFile(string message, string fileName)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            System.IO.StreamWriter sw = new System.IO.StreamWriter(ms);
            byte[] file = null;
            sw.Write(message);
            sw.Flush();
            // Closing the StreamWriter also closes the MemoryStream underneath it.
            sw.Close();

            // MemoryStream.ToArray still works after the stream is closed, so the bytes are copied
            // here.
            file = ms.ToArray();

            ms.Flush();
            ms.Close();

            // Clearing buffered content and headers keeps any page output already written out of
            // the downloaded file.
            Response.Buffer = true;
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();


            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            // Content-Length is the byte count, which can be larger than the number of characters
            // in message when it contains non-ASCII text.
            Response.AddHeader("Content-Length", file.Length.ToString());
            Response.BinaryWrite(file);
            // The page's TokenValue.Value is sent back as the fileDownloadToken cookie together
            // with the download.
            Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));


            #region Check weather is has checking report for certificate
            // If the session entry is missing, IsHasCheckingReport keeps its current value rather
            // than being reset.
            if (Session["IsHasCheckingReport"] != null)
                IsHasCheckingReport = Session["IsHasCheckingReport"].ToString();
            if (IsHasCheckingReport != string.Empty)
                Response.AppendCookie(new System.Web.HttpCookie("IsHasCheckingReport", IsHasCheckingReport));
            else
                Response.AppendCookie(new System.Web.HttpCookie("IsHasCheckingReport", ""));
            // The session entry is cleared so that its value goes out with only one download.
            Session["IsHasCheckingReport"] = null;
            #endregion


            // Flush sends the file, SuppressContent stops the page's own markup from being
            // appended, and CompleteRequest skips the remaining pipeline events without the thread
            // abort that Response.End raises.
            Response.Flush();
            Response.SuppressContent = true;
            System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();

        }

        /// <summary>
        /// Rounds Value to dDecimalPlace places and multiplies by 10 to the power of dDecimalPlace,
        /// returning a whole-number decimal. For example, "12.345" with 2 places rounds to 12.34
        /// (Decimal.Round defaults to round-half-to-even), and 12.34 times 100 gives 1234.
        /// </summary>
        public decimal Rounding(string Value, int dDecimalPlace)
        {
            decimal amount = new decimal();
            amount = 0;
            string value = "0";

            // The scale factor is 10 to the power of dDecimalPlace.
            if (dDecimalPlace == 0)
            {
                value = "1";
            }
            else if (dDecimalPlace == 2)
            {
                value = "100";
            }
            else if (dDecimalPlace == 3)
            {
                value = "1000";
            }
            else if (dDecimalPlace == 4)
            {
                value = "10000";
            }
            else if (dDecimalPlace == 5)
            {
                value = "100000";
            }
            else
            {
                // This branch handles 1 place ("10") and anything above 5. A negative
                // dDecimalPlace makes new string throw ArgumentOutOfRangeException.
                value = "1" + new string('0', dDecimalPlace);
            }

            if (!string.IsNullOrEmpty(Value))
            {
                // decimal.Parse uses the current culture and throws FormatException on non-numeric
                // text. Null or empty input yields 0 instead.
                amount = Decimal.Round(decimal.Parse(Value), dDecimalPlace);
            }
            else
            {
                amount = 0;
            }

            // After rounding to dDecimalPlace places, the product is already whole, so Truncate
            // only drops trailing zero decimals. The result then passes through a string before
            // being converted back to a decimal.
            Value = Math.Truncate(amount * Convert.ToDecimal(value)).ToString();

            return Convert.ToDecimal(Value);
        }
    }
}
