/*
 * Holds the PaySlip module settings and page state as one serializable object. Properties with a
 * Token attribute are tied to a parameter key such as pwd_mtd, which BaseHandler converts from
 * parameter rows; the other properties have no key. Every value is a string, including counts and
 * sizes, except SendEmailNotificationIfLocked.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.PaySlip.Tokens
{
    [Serializable]
    public class PaySlipToken : BaseToken
    {
        public PaySlipToken()
        {
            // Sets starting values for eight properties. Every other string property starts as
            // null and the bool as false.
            PwdMtd = "0";

            Logo = "logo.jpg";
            LogoWidth = "150";
            LogoHeight = "100";
            WrongPassMax = "0";
            SelectCompany = "0";
            AdobeReaderUrlText = "Click here to DownLoad Adobe Acrobat Reader";
            // These two link properties carry no Token attribute, so no parameter key is tied to
            // them.
            AdobeReaderUrlLink = "http://www.adobe.com/products/acrobat/readstep2.html";
        }

        public string Page { get; set; }

        [Token("year_month_cycle", 1)]
        public string YearMonthCycle { get; set; }

        public string EmpNo { get; set; }

        [Token("search_mtd", 1)]
        public string SearchMtd { get; set; }

        public string AdobeReaderUrlLink { get; set; }

        public string AdobeReaderUrlText { get; set; }

        [Token("disclaimer", 1)]
        public string Disclaimer { get; set; }

        [Token("forgot_pwd", 1)]
        public string ForgotPwd { get; set; }

        [Token("have_url_link", 1)]
        public string HaveUrlLink { get; set; }

        [Token("hid_payslip", 1)]
        public string HidPaySlip { get; set; }

        [Token("hid_ddlreport", 1)]
        public string HidDdlReport { get; set; }

        public string WinId { get; set; }

        public string LoginToken { get; set; }

        [Token("pwd_fail_retry", 1)]
        public string WrongPassMax { get; set; }

        [Token("select_company", 1)]
        public string SelectCompany { get; set; }

        public string Authenticated { get; set; }

        [Token("new_page", 1)]
        public string NewPage { get; set; }

        public string RptType { get; set; }

        [Token("hr_email", 1)]
        public string HREmail { get; set; }

        [Token("pwd_mtd", 1)]
        public string PwdMtd { get; set; }

        /// <summary>
        /// This is the only bool property, so unlike the others it cannot hold free text.
        /// </summary>
        [Token("notify_lock", 1)]
        public bool SendEmailNotificationIfLocked { get; set; }

        [Token("pdf_payslip", 1)]
        public string PdfPaySlip { get; set; }

        [Token("enable_print", 1)]
        public string EnablePrint { get; set; }

        [Token("pdf_payhistory", 1)]
        public string PdfPayHistory { get; set; }

        [Token("a4_paper", 1)]
        public string A4Paper { get; set; }

        [Token("logo", 1)]
        public string Logo { get; set; }

        /// <summary>
        /// logo_width and logo_height use the second attribute values 2 and 3, while every other
        /// key here uses 1.
        /// </summary>
        [Token("logo_width", 2)]
        public string LogoWidth { get; set; }

        [Token("logo_height", 3)]
        public string LogoHeight { get; set; }

        [Token("2FA", 1)]
        public string TwoFA { get; set; }

        [Token("skip_pwd", 1)]
        public string SkipPwd { get; set; }

        [Token("view_date", 1)]
        public string ViewDate { get; set; }

        [Token("captcha", 1)]
        public string Captcha { get; set; }
    }
}
