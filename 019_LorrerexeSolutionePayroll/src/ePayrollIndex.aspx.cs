/*
 * Sets up the ePayroll frame page by pointing the left frame at the menu page and the main frame
 * at ePayrollMain.aspx, then chooses the theme. The frame sources are set only on the first
 * request. The left frame URL carries the incoming query string along. The theme is recalculated
 * on every request, and a non-empty "TimeSolutionTheme" cookie takes priority over the page's own
 * theme.
 */
#define ePAYROLL
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll
{
    public class ePayrollIndex : System.Web.UI.Page
    {
        private string _QueryString = "";
#pragma warning disable CS2002 // Source file is specified more than once in the project
        protected System.Web.UI.HtmlControls.HtmlHead Head2;
#pragma warning restore CS2002 // Source file is specified more than once in the project
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl leftframe;
        protected System.Web.UI.HtmlControls.HtmlGenericControl e_payroll_mainframe;
        private string sMainFrame = "";
        /// <summary>
        /// The default ends with "?" so the incoming query string can be appended directly.
        /// </summary>
        private string sLeftFramePage = "SubMenu.aspx?";
        public string QueryString
        {
            set
            {
                _QueryString = value;
            }
            get
            {
                return _QueryString;
            }
        }
        public string MainFrame
        {
            set
            {
                sMainFrame = value;
            }
            get
            {
                return sMainFrame;
            }
        }
        public string LeftFramePage
        {
            set
            {
                sLeftFramePage = value;
            }
            get
            {
                return sLeftFramePage;
            }
        }/// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // The raw query string is appended after the page name. A request with "a=1" gives
                // "../ePayroll/SubMenu.aspx?a=1".
                leftframe.Attributes.Add("src", "../ePayroll/" + LeftFramePage + Request.QueryString.ToString());
                e_payroll_mainframe.Attributes.Add("src", "../ePayroll/ePayrollMain.aspx");
            }

            // The page theme is taken first so that a missing or empty cookie falls back to it.
            STheme = this.Theme;

            //check if user changed theme with cookies
            HttpCookie myCookie = Request.Cookies["TimeSolutionTheme"];
            if (myCookie != null && !string.IsNullOrEmpty(myCookie.Value))
            {
                STheme = myCookie.Value;
            }
        }

        private string _sTheme = "";
        public string STheme
        {
            get { return _sTheme; }
            set { _sTheme = value; }
        }
    }
}
