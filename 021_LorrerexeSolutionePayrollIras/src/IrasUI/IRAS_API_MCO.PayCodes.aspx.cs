/*
 * Looks up, through CommonAdapter, the pay code set up for each IRAS income or deduction category,
 * using the page's shared DbConn connection and item object. Every lookup follows one pattern: on
 * failure it shows the connection's error message, closes the database and still returns whatever
 * the output string holds. CheckInvalidEmpNo runs two employee checks and, if either returns rows,
 * builds a plain-text report and sends it as a file download through GenerateTextFile, which takes
 * over the whole response and ends the request. Rounding turns a numeric string into a whole
 * number of decimal units.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

using ObjectLayer;

using System.IO;
using System.Runtime.InteropServices.ComTypes;


namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        #region "Definition"

        /// <summary>
        /// The adapter fills sValue by ref and reports success as a bool. The caller gets only the
        /// string, so a failed lookup cannot be told apart from a lookup that leaves sValue empty.
        /// The sibling Get...PayCode methods below differ only in the adapter call they make.
        /// </summary>
        protected string GetCommissionPayCode() {
			CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
			// Both DbConn and item are page-level state shared by every lookup in this class. The
			// adapter reads its filter values from item, and DbConn carries the error text shown
			// when the call fails.
			bool IsValid = clsCommon.GetCommisionPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                // CloseDB runs on the failure path only. Any later lookup in the same request then
                // works against a closed connection, so callers chaining several lookups should
                // check the prompt state.
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
		}

		protected string GetPensionPayCode() {
			CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
			bool IsValid = clsCommon.GetPensionPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        protected string GetTransportPayCode()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            bool IsValid = clsCommon.GetTransportPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        protected string GetEntertainmentPayCode()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            bool IsValid = clsCommon.GetEntertainmentPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        protected string GetOtherAllowPayCode()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            bool IsValid = clsCommon.GetOtherAllowPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        protected string GetGratuityPayCode()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            bool IsValid = clsCommon.GetGratuityPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        protected string GetCompensationPayCode()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            bool IsValid = clsCommon.GetCompensionPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        protected string GetNoticePayPayCode()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            bool IsValid = clsCommon.GetNoticePayPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        protected string GetExGratiaPayCode()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            bool IsValid = clsCommon.GetExGratiaPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        protected string GetOtherLumpSumPayCode() {
			CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
			bool IsValid = clsCommon.GetOtherLumpSumPayCode(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        /// <summary>
        /// Unlike the other lookups, this call returns a second value. That value is written into
        /// item.sBfield only on success, so code that reads item later sees the new value. On
        /// failure item.sBfield keeps whatever it held before.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            string sBfieldValue = string.Empty;
            bool IsValid = clsCommon.GetBenefitInKind(ref DbConn, true, item, ref sValue, ref sBfieldValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                // This call has a side effect on the shared item object, which the plain pay-code
                // lookups do not have.
                item.sBfield = sBfieldValue;
                return sValue;
            }
        }

        protected string GetOtherFundContribution()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            bool IsValid = clsCommon.GetOtherFundContribution(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        protected string GetLifeInsurancePremiumDeduction()
        {
            CommonAdapter clsCommon = new CommonAdapter();
            string sValue = string.Empty;
            bool IsValid = clsCommon.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, item, ref sValue);
            if (!IsValid)
            {
                // This lookup reports failure as a payroll warning box, not the error prompt the
                // other lookups use, but it still closes the database.
                MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sValue;
            }
            else
            {
                return sValue;
            }
        }

        /// <summary>
        /// This method returns true only when both checks succeed and neither one returns any rows.
        /// A false return means one of two things: either a report download has already been
        /// written to the response, or a query failed and its message was shown.
        /// </summary>
        public bool CheckInvalidEmpNo()
        {
            bool bValid = true;
            CommonAdapter clsCommon = new CommonAdapter();
            System.Text.StringBuilder strSB = new System.Text.StringBuilder();

            DataTable dtCheckFutureHiredDate = new DataTable();
            DataTable dtCheckPayrollTransaction = new DataTable();

            // Both checks always run, even if the first one fails. When both fail, only the text
            // in DbConn.ErrMsg at that point is shown.
            bool isSuccess = clsCommon.IsFutureHiredDateHavePayrollThisYear(ref DbConn, true, item, ref dtCheckFutureHiredDate, true);
            bool isSuccess2 = clsCommon.IsPreviousYearLastPaymentHavePayrollThisYear(ref DbConn, true, item, ref dtCheckPayrollTransaction, true);
            if (isSuccess && isSuccess2)
            {
                // The first section lists employees whose hired date comes after the current IRAS
                // year. It is built only when that table has rows.
                if (dtCheckFutureHiredDate != null && dtCheckFutureHiredDate.Rows.Count > 0)
                {
                    strSB.Append("Following employee(s) has invalid hired date (hired date greater than current IRAS year).\r\nPlease check & input the previous hired date and/ or resignation date at IRAS -> Update Employee -> Update commencement/cessation date page.");
                    strSB.Append("\r\n");
                    strSB.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strSB.Append("\r\n");
                    strSB.Append("\r\n");
				    strSB.Append("     Employee No        \t\tName                                                  Hired Date");
                    strSB.Append("\r\n");
                    strSB.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strSB.Append("\r\n");
                    for (int i = 0; i < dtCheckFutureHiredDate.Rows.Count; i++)
                    {
                        // Columns are separated by fixed runs of spaces rather than padded to a
                        // width. Rows line up only when employee numbers and names have similar
                        // lengths.
                        strSB.Append("     " + dtCheckFutureHiredDate.Rows[i]["EMP_NO"].ToString().Trim() + "                              " + dtCheckFutureHiredDate.Rows[i]["EMP_NAME"].ToString().Trim() + "                              " + Convert.ToDateTime(dtCheckFutureHiredDate.Rows[i]["HIRED_DATE"]).ToShortDateString());
                        strSB.Append("\r\n");
                    }
                    // bValid is cleared but the method keeps going. If both sections have rows,
                    // both are written to the same report.
                    bValid = false;
                }

                if (dtCheckPayrollTransaction != null && dtCheckPayrollTransaction.Rows.Count > 0)
                {
                    // AppendLine adds a newline, and the Append that follows adds another. This
                    // section therefore gets a blank line between the message and the divider,
                    // which the first section does not have.
                    strSB.AppendLine("Following employee(s) has invalid payroll transaction record (payroll transaction date greater than last payment date).\r\nPlease check again.");
                    strSB.Append("\r\n");
                    strSB.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strSB.Append("\r\n");
                    strSB.Append("\r\n");
                    strSB.Append("     Employee No        \t\tName                                         Last Payment Date");
                    strSB.Append("\r\n");
                    strSB.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strSB.Append("\r\n");
                    for (int i = 0; i < dtCheckPayrollTransaction.Rows.Count; i++)
                    {
                        strSB.Append("     " + dtCheckPayrollTransaction.Rows[i]["EMP_NO"].ToString().Trim() + "                              " + dtCheckPayrollTransaction.Rows[i]["EMP_NAME"].ToString().Trim() + "                              " + Convert.ToDateTime(dtCheckPayrollTransaction.Rows[i]["LAST_PAYMENT_DATE"]).ToShortDateString());
                        strSB.Append("\r\n");
                    }
                    bValid = false;
                }

                // The file is produced only when a problem was found. GenerateTextFile ends the
                // request, so the returned value matters only to code that runs before the
                // response is completed.
                if(!bValid) GenerateTextFile(strSB.ToString(), "InvalidEmployee.txt");

                return bValid;
            }
            else
            {
                // A query failure is shown as a prompt, not a download. It returns false, the same
                // value as "invalid employees found".
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                return false;
            }

        }

        /// <summary>
        /// This method replaces the page output with message as a downloadable text file named
        /// fileName. It also passes two cookies back and stops normal page rendering, so nothing
        /// meant for the page should be written after this call.
        /// </summary>
        protected void GenerateTextFile(string message, string fileName)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // StreamWriter is built on ms without an explicit encoding. Closing the writer also
            // closes ms, but MemoryStream.ToArray still works on a closed stream, so output is
            // read after the Close.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(ms);
            Byte[] output = null;

            sw.Write(message);
            sw.Flush();
            sw.Close();
            output = ms.ToArray();
            ms.Flush();
            ms.Close();
            Response.Buffer = true;
            // The buffer and headers are cleared first so that only the file bytes and the headers
            // below reach the client.
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            // Content-Length is the byte count of the encoded text, not its character count.
            Response.AddHeader("Content-Length", output.Length.ToString());

            Response.BinaryWrite(output);

            // The fileDownloadToken cookie carries TokenValue.Value back with the file response.
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            // The session flag takes priority over the current field value. Clearing it just below
            // means the flag is sent on one download only.
            if (Session["IsHasCheckingReport"] != null)
                IsHasCheckingReport = Session["IsHasCheckingReport"].ToString();
            if (IsHasCheckingReport != string.Empty)
                Response.AppendCookie(new HttpCookie("IsHasCheckingReport", IsHasCheckingReport));
            else
                Response.AppendCookie(new HttpCookie("IsHasCheckingReport", ""));
            Session["IsHasCheckingReport"] = null;

            // Flush sends the file. SuppressContent stops the rest of the page markup from being
            // appended. CompleteRequest skips the remaining pipeline events without throwing,
            // which Response.End would do.
            Response.Flush();
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        #endregion

        /// <summary>
        /// The value is rounded to dDecimalPlace places and returned as an integer count of those
        /// units, not as a rounded decimal. For example, Rounding("12.345", 2) sets the multiplier
        /// to 100. Decimal.Round uses round-half-to-even, so 12.345 becomes 12.34. Multiplying
        /// gives 1234.00, and the method returns 1234.
        /// </summary>
        public decimal Rounding(string Value, int dDecimalPlace)
        {
            
            decimal decimalValue = 0;
            string decimalPlace = "0";

            // Only 0 to 5 places set a multiplier. For 6 to 28 places the multiplier stays 0, so
            // the result is 0. Decimal.Round throws for a negative or larger count.
            if (dDecimalPlace == 0)
            {
                decimalPlace = "1";
            }
            else if (dDecimalPlace == 1)
            {
                decimalPlace = "10";
            }
            else if (dDecimalPlace == 2)
            {
                decimalPlace = "100";
            }
            else if (dDecimalPlace == 3)
            {
                decimalPlace = "1000";
            }
            else if (dDecimalPlace == 4)
            {
                decimalPlace = "10000";
            }
            else if (dDecimalPlace == 5)
            {
                decimalPlace = "100000";
            }

            // A null or empty Value yields 0. Any other Value is parsed with decimal.Parse under
            // the current culture and throws if it is not a number.
            if (!string.IsNullOrEmpty(Value))
            {
                decimalValue = Decimal.Round(decimal.Parse(Value), dDecimalPlace);
            }
            else
            {
                decimalValue = 0;
            }

            // After rounding, the product is already a whole number, so Truncate only drops its
            // trailing zero scale. The result goes through a string and back to decimal before it
            // is returned.
            Value = Math.Truncate(decimalValue * Convert.ToInt32(decimalPlace)).ToString();

            return Convert.ToDecimal(Value);
        }
    }
}
