/*
 * Sets up the start of the next payroll year. The target year is the login year plus one and is
 * shown read-only. Each ticked checkbox sets a matching flag on an Initialize object, which is
 * sent with the country, year and cycle to the new-year service in one call, and the outcome is
 * shown in a message box.
 */
using System;
using System.Web;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.InitializeNewYearService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class N_InitializeNewYear : EPayrollBasePage
    {
        AccessToken accesstoken;

        protected void Page_Load(object sender, EventArgs e)
        {
            //Session Validation 
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

            accesstoken = GetAccessToken();

            // Always login year + 1, e.g. 2 for login year 1. It is read-only so btnOK sends
            // exactly this value.
            txtDatabaseYear.Text = (Convert.ToInt16(LoginSession.Year) + 1).ToString();
            txtDatabaseYear.Attributes.Add("readonly", "readonly");
            // Only the label text depends on the country; the checkbox still sets the same
            // bIniCpfLevy flag.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                lblCpfLevy.Text = "Initialize CPF/Levy Table?";

            }
            if (EPayrollSession.Country == "INDONESIA")
            {
                lblCpfLevy.Text = "Initialize Income Tax Table?";

            }
            lblFooterMsg.Text = "";
        }
        private void AuditTrailUpdate()
        {
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.Initialize BO_Init = new Lorrerex.eSolution.ePayroll.BO.Initialize();
            Country ctry = new Country();
            ctry.Name = EPayrollSession.Country;
            BO_Init.Period.IniYear = Convert.ToInt16(txtDatabaseYear.Text);
            BO_Init.Period.Year = LoginSession.Year;
            BO_Init.Period.Value = LoginSession.Year;
            BO_Init.Cycle.Code = LoginSession.Cycle;
            BO_Init.Query.Country = EPayrollSession.Country;

            // Unticked boxes leave their flags at whatever the Initialize constructor sets.
            if (chkIniPayGroup.Checked)
            {
                BO_Init.bIniPayGorup = true;
            }
            if (chkIniEmpCal.Checked)
            {
                BO_Init.bIniEmpCld = true;
            }

            if (chkIniCpfLevy.Checked)
            {
                BO_Init.bIniCpfLevy = true;
            }

            if (chkIniAllowance.Checked)
            {
                BO_Init.bIniAllownace = true;
            }

            if (chkIniEmpCosCenter.Checked)
            {
                BO_Init.bIniEmpCostCenter = true;
            }

            if (chkMisc.Checked)
            {
                BO_Init.bIniMisc = true;
            }

            if (chkIniEmpServ.Checked)
            {
                BO_Init.bIniEmpServ = true;
            }

            IInitializeNewYearBAL client = new InitializeNewYearBALClient();
            try
            {
                // Any service exception is shown through MsgBox.ErrCatch rather than raised, so
                // the page still renders.
                client.InitializeNewYear(ctry,BO_Init, accesstoken);
                MsgBox.MsgPrompt(this.Page, "Initialization successful.");
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

        protected void btnCancelProcess_Click(object sender, EventArgs e)
        {
        }
    }

}
