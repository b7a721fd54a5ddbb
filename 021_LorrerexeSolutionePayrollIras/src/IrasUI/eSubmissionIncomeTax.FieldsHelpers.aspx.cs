/*
 * Partial ASP.NET page for the income tax e-submission screen, holding the shared per-request
 * state and small helpers used while building and delivering submission files. Instance fields
 * hold the company, year and file path, error and checklist text, and running decimal totals.
 * Those totals start at zero on each new page instance and are added to as records are processed.
 * DownloadAttachment picks a folder from sFormat and streams a file to the browser.
 * btnGetTotalCount_Click moves the per-form counts from session into labels and clears them.
 * Rounding, SetDecimal and the other helpers convert amounts, codes and column names into
 * submission or display form.
 */
#region Using Header
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
#endregion Using Header

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region Class-Level Variables
        private string sCompnayCode = String.Empty;
        private string sYear = string.Empty;
        private string sfilePath = string.Empty;
        private string sCompanyCode = string.Empty;
        private bool bResult = false;
        private int iZeroCount = 0;
        /// <summary>
        /// Collects text about zero-value employees; it starts empty on every request because the
        /// page instance is recreated.
        /// </summary>
        private StringBuilder sbZeroEmp = new StringBuilder();
        private int iLinCount = 0;
        string ZerorizeList = string.Empty;
        string CheckList = string.Empty;
        string CheckList8A = string.Empty;
        string IsHasCheckingReport = string.Empty;
        string CheckListAppendix8A = string.Empty;
        string CheckListAppendix8B = string.Empty;

        string sFormat = "";
        StringBuilder sbErrLog = new StringBuilder();
        IR8ParamItem itemIR8 = new IR8ParamItem();
        EMSGlobal adtEG = new EMSGlobal();
        CommonClass item = new CommonClass();
        TotalCount tcount = new TotalCount();

        List<StringBuilder> sbList = new List<StringBuilder>();

        List<string> fileNameLsit = new List<string>();
        /// <summary>
        /// One value per form type, so an error can be tagged with the form it came from.
        /// </summary>
        protected enum ErrorModule { IR8A, IR8S, APPENDIX8A, IR8B, IR8ASUPP };

        public string IsSupp = string.Empty;

        /// <summary>
        /// Running totals that are reset only by page recreation, so each request accumulates from
        /// zero.
        /// </summary>
        decimal sum1 = 0;
        decimal sum2 = 0;
        decimal sum3 = 0;
        decimal sum4 = 0;
        decimal total1 = 0;
        decimal total2 = 0;
        decimal total3 = 0;
        decimal total4 = 0;

        decimal item18 = 0;
        decimal item19 = 0;
        decimal item20 = 0;
        decimal item21 = 0;

        decimal item33 = 0;
        decimal item34 = 0;
        decimal item35 = 0;
        decimal item36 = 0;
        decimal item37 = 0;
        decimal item38 = 0;

        decimal item50 = 0;
        decimal item51 = 0;
        decimal item52 = 0;
        decimal item53 = 0;
        decimal item54 = 0;
        decimal item55 = 0;



        decimal ERISitem19 = 0;
        decimal ERISitem20 = 0;
        decimal ERISitem21 = 0;
        decimal ERISitem22 = 0;
        decimal ERISitem23 = 0;
        decimal ERISitem24 = 0;

        decimal MOA304 = 0;
        decimal MOA305 = 0;
        decimal MOA351 = 0;
        decimal MOA352 = 0;
        decimal MOA317 = 0;
        decimal MOA318 = 0;
        decimal MOA353 = 0;
        decimal MOA319 = 0;
        decimal MOA354 = 0;
        decimal MOA355 = 0;
        decimal MOA337 = 0;
        decimal MOA338 = 0;
        decimal MOA339 = 0;
        decimal MOA601 = 0;
        decimal MOA356 = 0;
        decimal MOA357 = 0;
        decimal MOA358 = 0;
        decimal MOA602 = 0;
        decimal MOA603 = 0;
        decimal MOA604 = 0;
        decimal MOA346 = 0;
        decimal MOA347 = 0;
        decimal MOA348 = 0;

        /// <summary>
        /// Accumulator for trailer totals; the MOA7xx fields begin at zero and grow with every Sum
        /// call.
        /// </summary>
        public class CrimsonA8BTrailerInfo
        {
            /// <summary>
            /// Adds each argument to the field of the same number, so the order of arguments must
            /// match the order of fields. For example, two calls passing 1.50 and then 2.25 as
            /// moa710 leave MOA710 at 3.75.
            /// </summary>
            public void Sum(decimal moa710,
                decimal moa711,
                decimal moa712,
                decimal moa713,
                decimal moa714,
                decimal moa715,
                decimal moa716,
                decimal moa717,
                decimal moa718,
                decimal moa719,
                decimal moa720,
                decimal moa721,
                decimal moa722,
                decimal moa723,
                decimal moa724,
                decimal moa725,
                decimal moa726,
                decimal moa727,
                decimal moa728,
                decimal moa729,
                decimal moa730,
                decimal moa731,
                decimal moa732)
            {
                MOA710 += moa710;
                MOA711 += moa711;
                MOA712 += moa712;
                MOA713 += moa713;
                MOA714 += moa714;
                MOA715 += moa715;
                MOA716 += moa716;
                MOA717 += moa717;
                MOA718 += moa718;
                MOA719 += moa719;
                MOA720 += moa720;
                MOA721 += moa721;
                MOA722 += moa722;
                MOA723 += moa723;
                MOA724 += moa724;
                MOA725 += moa725;
                MOA726 += moa726;
                MOA727 += moa727;
                MOA728 += moa728;
                MOA729 += moa729;
                MOA730 += moa730;
                MOA731 += moa731;
                MOA732 += moa732;
            }

            /// <summary>
            /// Public so the caller can read the totals after all records have been summed.
            /// </summary>
            public decimal MOA710 = 0;
            public decimal MOA711 = 0;
            public decimal MOA712 = 0;
            public decimal MOA713 = 0;
            public decimal MOA714 = 0;
            public decimal MOA715 = 0;
            public decimal MOA716 = 0;
            public decimal MOA717 = 0;
            public decimal MOA718 = 0;
            public decimal MOA719 = 0;
            public decimal MOA720 = 0;
            public decimal MOA721 = 0;
            public decimal MOA722 = 0;
            public decimal MOA723 = 0;
            public decimal MOA724 = 0;
            public decimal MOA725 = 0;
            public decimal MOA726 = 0;
            public decimal MOA727 = 0;
            public decimal MOA728 = 0;
            public decimal MOA729 = 0;
            public decimal MOA730 = 0;
            public decimal MOA731 = 0;
            public decimal MOA732 = 0;
        }
        #endregion Class-Level variables

        #region Methods
        protected int[] sizeTotal = new int[]{
            10,10,10,10
        };

        /// <summary>
        /// Twelve widths; SizeB below repeats them with one extra width of 9, and sizeTotalB
        /// extends sizeTotal from four to six entries of 10.
        /// </summary>
        protected int[] Size = new int[]{
            1,12,40,4,8,8,12,12,12,12,9,9
        };

        protected int[] sizeTotalB = new int[]{
            10,10,10,10,10,10
        };

        protected int[] SizeB = new int[]{
            1,12,40,4,8,8,12,12,12,12,9,9,9
        };
        #endregion

        #region Protected Methods

        /// <summary>
        /// Folder choice depends on sFormat being set earlier in the request; the comparison
        /// ignores case.
        /// </summary>
        protected void DownloadAttachment(string filename)
        {
            string sFilePath = "";
            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                sFilePath = Server.MapPath("../../Upload/IRASESubmission/IRAS/" + filename);
            }
            else if (sFormat.ToUpper() == "EINCOMEPAT")
            {
                sFilePath = Server.MapPath("../../Upload/IRASESubmission/CRIMSONLOGIC/" + filename);
            }
            else
            {
                // Unknown formats stop here and disable generation, so no file lookup is
                // attempted.
                MsgBox.ErrPrompt(this.Page, "File format not found.");
                btnGenerate.Enabled = false;
                return;
            }

            FileInfo file = new FileInfo(sFilePath);
            // A missing file produces no response and no message; the method simply returns.
            if (file.Exists)
            {
                HttpContext.Current.Response.ContentType = "application/x-download";
                Response.ContentType = Path.GetExtension(filename);
                Response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(file.Name));
                // Clear empties the output buffer but keeps the headers added above, so the
                // attachment disposition still reaches the browser.
                Response.Clear();
                Response.WriteFile(file.FullName);
                Response.Flush();
                // SuppressContent stops any later page output from being appended to the file, and
                // CompleteRequest skips the rest of the pipeline without the thread abort that
                // Response.End raises.
                Response.SuppressContent = true;
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
        }

        /// <summary>
        /// Each count is shown once and then removed from session, so a second click shows empty
        /// labels until the counts are stored again. The casts throw if a stored value is not a
        /// string; a missing value gives an empty label.
        /// </summary>
        protected void btnGetTotalCount_Click(object sender, EventArgs e)
        {
            lblTotalIR8AEmpCount.Text = (string)Session["total_ir8a"];
            lblTotalAP8AEmpCount.Text = (string)Session["total_a8a"];
            lblTotalIR8SEmpCount.Text = (string)Session["total_8s"];
            lblTotalIR8ASupp.Text = (string)Session["total_8asupp"];
            lblTotalA8BEmpCount.Text = (string)Session["total_8b"];

            Session["total_ir8a"] = null;
            Session["total_a8a"] = null;
            Session["total_8s"] = null;
            Session["total_8asupp"] = null;
            Session["total_8b"] = null;

            // The field is filled only when session holds a value; otherwise it keeps its empty
            // default and no error is shown.
            if (Session["IsHasCheckingReport"] != null)
                IsHasCheckingReport = Session["IsHasCheckingReport"].ToString();

            if (IsHasCheckingReport != String.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Missing " + IsHasCheckingReport + " record.<br>Please check IrasCheckingList.txt for details.", 530, false);
            }
            // Cleared after use so the same missing-record warning is not repeated on a later
            // click.
            Session["IsHasCheckingReport"] = null;
        }

        /// <summary>
        /// Returns the amount scaled to an integer in units of 10 to the power of dDecimalPlace.
        /// For example, "12.345" with 2 places is first rounded to even as 12.34, then multiplied
        /// by 100 and truncated, giving 1234. A null or empty Value gives 0, and non-numeric text
        /// makes decimal.Parse throw.
        /// </summary>
        public decimal Rounding(string Value, int dDecimalPlace)
        {
            decimal value;
            value = 0;
            string iOption = "0";

            if (dDecimalPlace == 0) { iOption = "1"; }
            else if (dDecimalPlace == 2) { iOption = "100"; }
            else if (dDecimalPlace == 3) { iOption = "1000"; }
            else if (dDecimalPlace == 4) { iOption = "10000"; }
            else if (dDecimalPlace == 5) { iOption = "100000"; }

            if (!String.IsNullOrEmpty(Value))
            {
                value = decimal.Round(decimal.Parse(Value), dDecimalPlace);
            }
            else
            {
                value = Convert.ToDecimal(0);
            }
            // The multiplier string is chosen above from the decimal place count, and Truncate
            // drops any fraction left after scaling.
            Value = Math.Truncate(value * Convert.ToInt32(iOption)).ToString();

            return Convert.ToDecimal(Value);
        }

        /// <summary>
        /// Builds a fixed-precision string for 2 or 5 places, rounding midpoints away from zero
        /// first, so 2.345 with 2 places becomes 2.35.
        /// </summary>
        private string SetDecimal(decimal Amt, int decimalplace)
        {
            string str = string.Empty;
            if (decimalplace == 2 || decimalplace == 5) Amt = Math.Round(Amt, decimalplace, MidpointRounding.AwayFromZero);
            decimal integral = Math.Truncate(Amt);
            // Remainder is kept positive so the formatted digits carry no sign; the sign comes
            // from the integral part or the prefix below.
            decimal remainder = (Amt >= 0) ? Amt - integral : (Amt - integral) * -1;
            string strRemainder = "";

            // Whole amounts get zero padding: 7 with 5 places gives "7.00000". For other place
            // counts a whole amount yields an empty string.
            if (remainder == 0)
            {
                if (decimalplace == 2) str = (integral.ToString() + ".00").ToString();
                if (decimalplace == 5) str = (integral.ToString() + ".00000").ToString();
            }
            else
            {
                // Formatting the remainder as 0.xx and taking the text after the point gives the
                // padded fraction digits, e.g. 0.3 becomes "30".
                if (decimalplace == 2) strRemainder = String.Format("{0:0.00}", remainder).Split('.')[1];
                if (decimalplace == 5) strRemainder = String.Format("{0:0.00000}", remainder).Split('.')[1];

                // When the integral part is zero the minus sign is added from Amt itself, so -0.5
                // with 2 places gives "-0.50", while -3.25 keeps its sign from the integral part
                // as "-3.25".
                str = (Amt < 0 && integral == 0 ? "-" : "") + integral.ToString() + "." + strRemainder;
            }
            return str;
        }

        /// <summary>
        /// Returns true only for the codes "1", "3", "4" and "5"; every other value, including
        /// null, returns false.
        /// </summary>
        private bool IsExampTrue(string value)
        {
            if (value == "1")
                return true;
            else if (value == "3")
                return true;
            else if (value == "4")
                return true;
            else if (value == "5")
                return true;
            else if (value == "6")
                return false;
            else if (value == "7")
                return false;
            else
                return false;
        }

        /// <summary>
        /// Maps a column name to a readable label, ignoring case and surrounding spaces. Unknown
        /// names return an empty string, and a null name throws when ToUpper is called.
        /// </summary>
        private string ColumnNameCheckingForUniCode(string Column)
        {
            if (Column.ToUpper().Trim() == "OCCUPATION")
                return "Occupation";
            else if (Column.ToUpper().Trim() == "IRAS_COUNTRY_CODE")
                return "Iras Country Code";
            else if (Column.ToUpper().Trim() == "POSTAL")
                return "Postal Code";
            else if (Column.ToUpper().Trim() == "ADDRESS1")
                return "Address 1";
            else if (Column.ToUpper().Trim() == "ADDRESS2")
                return "Address 2";
            else if (Column.ToUpper().Trim() == "ADDRESS3")
                return "Address 3";
            else if (Column.ToUpper().Trim() == "EMP_NAME")
                return "Employee Name";
            else if (Column.ToUpper().Trim() == "PASSPORT_NO")
                return "Passport Number";
            else if (Column.ToUpper().Trim() == "EMP_PASS_AC_NO")
                return "Employee Pass account Number";
            else if (Column.ToUpper().Trim() == "NEW_IC")
                return "Ic";
            else if (Column.ToUpper().Trim() == "BLOCKNO")
                return "Block Number";
            else if (Column.ToUpper().Trim() == "STREETNAME")
                return "Street Name";
            else if (Column.ToUpper().Trim() == "LEVEL")
                return "Floor Level";
            else if (Column.ToUpper().Trim() == "UNIT")
                return "Unit Number";
            else if (Column.ToUpper().Trim() == "FUND_DESC")
                return "Fund Description";
            else
                return "";

        }
        #endregion Protected Methods
    }
}
