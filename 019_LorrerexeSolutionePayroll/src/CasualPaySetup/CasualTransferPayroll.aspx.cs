/*
 * Transfers the current period's and cycle's casual pay into another payroll database under a
 * target allowance code. Page_Load shows the company, query, period and cycle. It also reads the
 * target database and allowance code from setup parameters. The transfer click then packs these
 * values with the user and query into a Casual object and sends it to the casual allowance
 * service.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.CasualAllowanceService;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualTransferPayroll : EPayrollBasePage
    {
        /// <summary>
        /// These fields are refilled in Page_Load on every request, including the postback that
        /// runs btnTransfer_Click, because Page_Load runs before the click handler.
        /// </summary>
        private string PERIOD = string.Empty;
        private string CYCLE = string.Empty;
        private string XQUERY = string.Empty;
        private string TargetAlllowCode = string.Empty;
        private string TargetDB = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor mainMenu = (HtmlAnchor)Master.FindControl("menu_transfer");
            mainMenu.Attributes.Add("class", "nav-link active");

            if (!IsPostBack)
            {
                
                // An empty or missing query code shows as "ALL".
                string query = !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).QueryCode) ? ((EPayrollToken)Session["EPayrollToken"]).QueryCode : "ALL";
                hfSelectQuery.Value = "QUERY: " + query.ToUpper().Trim();
                lblQuerySelect.Text = query;
                lblCompanySelect.Text = EPayrollSession.sCompanyCode;
                lblPeriod.Text = LoginSession.Period;

                // Numeric cycles "1" to "5" become "W1" to "W5", so "3" shows as "W3". Any other
                // value, such as "M", is shown unchanged.
                if (LoginSession.Cycle == "1")
                {
                    lblCycle.Text = "W1";
                }
                else if (LoginSession.Cycle == "2")
                {
                    lblCycle.Text = "W2";
                }
                else if (LoginSession.Cycle == "3")
                {
                    lblCycle.Text = "W3";
                }
                else if (LoginSession.Cycle == "4")
                {

                    lblCycle.Text = "W4";
                }
                else if (LoginSession.Cycle == "5")
                {

                    lblCycle.Text = "W5";
                }
                else
                {
                    lblCycle.Text = LoginSession.Cycle;
                }                
            }

            // On a postback the labels are not set again, so PERIOD and CYCLE come from the label
            // text kept in view state. The transfer therefore uses the display form, such as "W3",
            // not the raw session cycle.
            PERIOD = lblPeriod.Text;
            CYCLE = lblCycle.Text;
            // A null XQuery becomes empty, so the service never receives null for it.
            XQUERY = EPayrollSession.XQuery ?? string.Empty;

            JqueryConfirmDialog(85);

            BaseAdapter adap = new BaseAdapter();
            // Both values are trimmed and shown in labels, so the user sees exactly where the data
            // will go before confirming.
            TargetDB = adap.LoadSetupParam("casual_targetdb", "ePayroll").Trim();
            TargetAlllowCode = adap.LoadSetupParam("casual_target_allowcode", "ePayroll").Trim();

            lblAllowanceCode.Text = TargetAlllowCode;
            lblFullTimeDB.Text = TargetDB;

            
        }

        protected void btnTransfer_Click(object sender, EventArgs e)
        {
            StringBuilder sbMsg = new StringBuilder();
            AccessToken token = new AccessToken();
            token = GetAccessToken();
            
            CasualAllowanceBALClient bal = new CasualAllowanceBALClient();
            Casual obj = new Casual();
            obj.PERIOD = PERIOD;
            obj.CYCLE = CYCLE;
            obj.User.UserID =EPayrollSession.Empno;

            obj.Query.XQuery =XQUERY;

            // cQuery is set only when casual import is governed by access rights; otherwise it
            // stays at whatever the new Casual holds.
            if (EPayrollSession.CasualImportByAccessRight == "1")
                obj.Query.cQuery = XQUERY;
                 
            
            try
            {
                // The service appends its progress text to sbMsg. On success that log is shown
                // with a completion line. If the service throws, the message box shows the error
                // and txtMessage is left as it was.
                bal.TranferCasualToAnotherDatabase(obj,ref sbMsg,token,TargetDB,TargetAlllowCode);

                txtMessage.Text = sbMsg.ToString() + "\r\n--Transfer completed--" ;
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Transfer completed.");
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
        }
    }
}
