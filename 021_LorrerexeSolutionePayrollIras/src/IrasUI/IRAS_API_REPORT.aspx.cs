/*
 * Defines a report page whose server controls are declared as fields. The page's only logic, its
 * load handler, clears one session entry.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Resources;
using System.Data.Odbc;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Data.SqlTypes;



namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public class IRAS_API_REPORT : EPayrollBasePage
    {
        /// <summary>
        /// Protected fields let the page class generated from the markup assign each declared
        /// control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblIrasYear;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblAssementYear;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblCompanyName;
        protected global::System.Web.UI.WebControls.Label lableUserID;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.Label lblCompany_Select;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblQuery_Selection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl legnedEntry;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoControlType;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;

       /// <summary>
       /// Runs on every request, including postbacks, because there is no IsPostBack check.
       /// </summary>
       protected void Page_Load(object sender, EventArgs e)
        {
            // Any later read of this key in the same session gets null until another page sets it
            // again.
            Session["success_year_off_assessment"]=null;
        }
    }
}
