/*
 * Renders the period or pay history chosen on the login page, but only while
 * PaySlipToken.Authenticated is "OK". It first asks PaySlipHandler for stored PDF bytes and
 * streams them inline; when none come back it asks again for HTML and puts it in the page under
 * the company logo. The HTML path clears the authenticated flag after rendering, and an empty
 * result hides the logo and print button through EnablePrint.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.PaySlip.Handlers;
using Lorrerex.Solution.PaySlip.Web.Base.Core;

namespace Lorrerex.Solution.PaySlip.Web.Base
{
    public class BasePaySlipViewer : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Image imgCompanyLogo;
        protected Literal litPaySlip;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected Label Label1;

        private string sImageFile;
        /// <summary>
        /// Set by GetCycleYear from PaySlipToken.YearMonthCycle before any handler call.
        /// </summary>
        private string sCyle = string.Empty;
        private string sYearMonth = string.Empty;
        private string sEmpCode = string.Empty;
        /// <summary>
        /// Logo from OpenCompanyLogo; an empty value falls back to PaySlipToken.Logo.
        /// </summary>
        private string sLogoValue = string.Empty;

        private string sCompanyFieldGlobal = "COMPANY_CODE";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (PaySlipToken.Authenticated == "OK")
            {
                var objhr = new PaySlipHandler(Credential);
                // The company code and, below, the records are looked up for Credential.EmpNo.
                var sCompanyCode = objhr.GetCompanyCode(Credential.EmpNo);

                sLogoValue = objhr.OpenCompanyLogo(sCompanyCode);

                // Pixel sizes are applied only when both are set; otherwise the image keeps its
                // own size.
                if (!string.IsNullOrEmpty(PaySlipToken.LogoHeight) && !string.IsNullOrEmpty(PaySlipToken.LogoWidth))
                {
                    imgCompanyLogo.Style.Add("Width", PaySlipToken.LogoWidth + "px");
                    imgCompanyLogo.Style.Add("Height", PaySlipToken.LogoHeight + "px");
                }
                sEmpCode = Credential.EmpNo;
                GetCycleYear();

                object objPaySlip = null;

                // History uses only the first four characters of sYearMonth, so that value needs
                // at least four characters; the payslip call passes false here and true in the
                // HTML fallback.
                if (PaySlipToken.RptType == "2")
                    objPaySlip = objhr.GetPayHistory(sEmpCode.Trim(), sYearMonth.Substring(0, 4));
                else
                    objPaySlip = objhr.GetPaySlip(sCyle, sEmpCode.Trim(), sYearMonth, false);

                // Null or DBNull means no PDF, and the fallback queries the handler again.
                if (objPaySlip == null || objPaySlip == DBNull.Value)
                {
                    GetHtmlPaySlip();
                }
                else
                {
                    // Any other result is cast to byte[] and sent as an inline PDF; Response.End
                    // stops the page, so none of the form markup follows the bytes.
                    Response.Clear();
                    MemoryStream objMemoryStream = new MemoryStream((byte[]) objPaySlip);
                    Response.ContentType = "application/pdf";
                    Response.AddHeader("content-disposition", "inline;filename=report.pdf");
                    Response.Buffer = true;
                    objMemoryStream.WriteTo(Response.OutputStream);
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Same logo and no-record handling as the parameterless overload, for HTML supplied by the
        /// caller; null shows the no-record message.
        /// </summary>
        private void GetHtmlPaySlip(string payslip)
        {
            if (payslip != null)
            {
                if (sLogoValue == string.Empty)
                    sImageFile = PaySlipToken.Logo;
                else
                    sImageFile = sLogoValue;
                imgCompanyLogo.ImageUrl = "~/ePaySlip/Image/" + sImageFile;
                litPaySlip.Text = payslip;
                PaySlipToken.Authenticated = string.Empty;
            }
            else
            {
                litPaySlip.Text = "No record available for viewing.";
                EnablePrint("3");
                imgCompanyLogo.Visible = false;
            }
        }

        private void GetHtmlPaySlip()
        {
            var objhr = new PaySlipHandler(Credential);

            // The empty-string start is replaced in both branches.
            object objPaySlip = "";
            if (PaySlipToken.RptType == "2")
                objPaySlip = objhr.GetPayHistory(sEmpCode.Trim(), sYearMonth.Substring(0, 4));
            else
                objPaySlip = objhr.GetPaySlip(sCyle, sEmpCode.Trim(), sYearMonth, true);

            if (objPaySlip != null)
            {
                if (sLogoValue == string.Empty)
                    sImageFile = PaySlipToken.Logo;
                else
                    sImageFile = sLogoValue;
                // The logo image is served from the ePaySlip/Image folder under the application
                // root.
                imgCompanyLogo.ImageUrl = "~/ePaySlip/Image/" + sImageFile;
                litPaySlip.Text = objPaySlip.ToString();
                // Clearing the flag means reloading the viewer afterwards shows nothing until the
                // login page authenticates again.
                PaySlipToken.Authenticated = string.Empty;
            }
            else
            {
                litPaySlip.Text = "No record available for viewing.";
                EnablePrint("3");
                imgCompanyLogo.Visible = false;
            }
        }

        private void GetCycleYear()
        {
            // Seven or more characters split into a six-character year-month and a one-character
            // cycle: "2024031" gives "202403" and "1". Shorter values become the year-month with
            // an empty cycle.
            if (PaySlipToken.YearMonthCycle.Length > 6)
            {
                sCyle = PaySlipToken.YearMonthCycle.Substring(6, 1);
                sYearMonth = PaySlipToken.YearMonthCycle.Substring(0, 6);
            }
            else
            {
                sYearMonth = PaySlipToken.YearMonthCycle;
            }
        }

        private void EnablePrint(string sCheck)
        {
            // "0", null or blank follows EnablePrint alone; "1" and "2" also require the PDF
            // payslip or PDF pay-history setting not to be "1"; any other value, such as "3",
            // hides the print button and the logo.
            if (sCheck == "0" || sCheck == null || sCheck.Trim() == string.Empty)
            {
                if (PaySlipToken.EnablePrint == "1")
                    btnPrint.Style.Add("display", string.Empty);
                else
                    btnPrint.Style.Add("display", "none");
            }
            else if (sCheck == "1")
            {
                if (PaySlipToken.EnablePrint == "1" && PaySlipToken.PdfPaySlip != "1")
                    btnPrint.Style.Add("display", string.Empty);
                else
                    btnPrint.Style.Add("display", "none");
            }
            else if (sCheck == "2")
            {
                if (PaySlipToken.EnablePrint == "1" && PaySlipToken.PdfPayHistory != "1")
                    btnPrint.Style.Add("display", string.Empty);
                else
                    btnPrint.Style.Add("display", "none");
            }
            else
            {
                imgCompanyLogo.Visible = false;
                btnPrint.Style.Add("display", "none");
            }
        }

        private string ChangeA4Paper(string sPicture)
        {
            // Replacements run in order and each sees the previous results, so order matters:
            // "left: 885px" becomes "left: 787px" only after the "left: 787px" replacement has
            // run, and "font-size: 9pt" becomes 8pt after 8pt has become 7pt. Swapping either pair
            // would shift those values twice.
            sPicture = sPicture.Replace("width=\"1059\"", "width=\"0\"");
            sPicture = sPicture.Replace("font-size: 12pt;", "font-size: 10pt;");
            sPicture = sPicture.Replace("font-size: 8pt;", "font-size: 7pt;");
            sPicture = sPicture.Replace("font-size: 9pt;", "font-size: 8pt;");
            sPicture = sPicture.Replace("left: 168px", "left: 154px");
            sPicture = sPicture.Replace("left: 188px", "left: 174px");
            sPicture = sPicture.Replace("left: 249px", "left: 212px");
            sPicture = sPicture.Replace("left: 319px", "left: 275px");
            sPicture = sPicture.Replace("left: 442px", "left: 389px");
            sPicture = sPicture.Replace("left: 381px", "left: 328px");
            sPicture = sPicture.Replace("left: 584px", "left: 519px");
            sPicture = sPicture.Replace("left: 517px", "left: 460px");
            sPicture = sPicture.Replace("left: 617px", "left: 545px");
            sPicture = sPicture.Replace("left: 787px", "left: 695px");
            sPicture = sPicture.Replace("left: 702px", "left: 626px");
            sPicture = sPicture.Replace("left: 924px", "left: 827px");
            sPicture = sPicture.Replace("left: 860px", "left: 760px");
            sPicture = sPicture.Replace("left: 1027px", "left: 910px");
            sPicture = sPicture.Replace("left: 991px", "left: 891px");
            sPicture = sPicture.Replace("left: 171px", "left: 161px");
            sPicture = sPicture.Replace("left: 191px", "left: 181px");
            sPicture = sPicture.Replace("left: 208px", "left: 172px");
            sPicture = sPicture.Replace("left: 276px", "left: 232px");
            sPicture = sPicture.Replace("left: 344px", "left: 291px");
            sPicture = sPicture.Replace("left: 412px", "left: 357px");
            sPicture = sPicture.Replace("left: 480px", "left: 423px");
            sPicture = sPicture.Replace("left: 548px", "left: 484px");
            sPicture = sPicture.Replace("left: 821px", "left: 720px");
            sPicture = sPicture.Replace("left: 616px", "left: 544px");
            sPicture = sPicture.Replace("left: 684px", "left: 605px");
            sPicture = sPicture.Replace("left: 752px", "left: 658px");
            sPicture = sPicture.Replace("left: 950px", "left: 851px");
            sPicture = sPicture.Replace("left: 885px", "left: 787px");
            sPicture = sPicture.Replace("left: 1015px", "left: 900px");
            return sPicture;
        }
    }
}
