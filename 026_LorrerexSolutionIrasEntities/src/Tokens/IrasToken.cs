using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Iras.Tokens
{
    /// <summary>
    /// Settings of the IRAS self-service module (CFG_PARAM, module "Iras") and the user's
    /// choices on its pages. Written like PaySlipToken: defaults hold until a stored setting of the
    /// same key overwrites them.
    /// </summary>
    [Serializable]
    public class IrasToken : BaseToken
    {
        public IrasToken()
        {
            PwdMtd = "0";
            Logo = "logo.jpg";
            LogoWidth = "150";
            LogoHeight = "100";
            SelectCompany = "0";
            HtmlIRAS = "0";
            AdobeReaderUrlText = "Click here to DownLoad Adobe Acrobat Reader";
            AdobeReaderUrlLink = "http://www.adobe.com/products/acrobat/readstep2.html";
        }

        public string Page { get; set; }

        public string EmpNo { get; set; }

        public string WinId { get; set; }

        /// <summary>
        /// The year chosen on the sign-in page.
        /// </summary>
        public string YearMonthCycle { get; set; }

        /// <summary>
        /// The form type chosen (E_IRAS.TYPE).
        /// </summary>
        public string Type { get; set; }

        public string CompanyCode { get; set; }

        public string AdobeReaderUrlLink { get; set; }

        public string AdobeReaderUrlText { get; set; }

        [Token("disclaimer", 1)]
        public string Disclaimer { get; set; }

        [Token("have_url_link", 1)]
        public string HaveUrlLink { get; set; }

        [Token("select_company", 1)]
        public string SelectCompany { get; set; }

        [Token("new_page", 1)]
        public string NewPage { get; set; }

        [Token("pwd_mtd", 1)]
        public string PwdMtd { get; set; }

        [Token("enable_print", 1)]
        public string EnablePrint { get; set; }

        /// <summary>
        /// "1": the forms are stored as HTML pages, shown in the viewer page.
        /// </summary>
        [Token("html_iras", 1)]
        public string HtmlIRAS { get; set; }

        [Token("logo", 1)]
        public string Logo { get; set; }

        [Token("logo_width", 2)]
        public string LogoWidth { get; set; }

        [Token("logo_height", 3)]
        public string LogoHeight { get; set; }

        [Token("2FA", 1)]
        public string TwoFA { get; set; }

        [Token("skip_pwd", 1)]
        public string SkipPwd { get; set; }

        [Token("captcha", 1)]
        public string Captcha { get; set; }
    }
}
