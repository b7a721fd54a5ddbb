/*
 * Shows the "COM" category code mappings for the session's customised company in a grid and writes
 * edited paying code, charging code and profit centre values back through the code service. On
 * first load the grid is filled from the service. On save, each grid row becomes a mapping object
 * sent as an update, a message box reports the outcome, and the grid is reloaded. Both loading and
 * updating pass the page's access token.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class CodeMapping : EPayrollBasePage
    {
        private static int seqId = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps the user's text box edits across postbacks,
            // because rebinding on every load would overwrite them before the save handler reads
            // them.
            if (!IsPostBack)
            {
                BindCodeMappingData();
            }
        }

        #region Events

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // An empty grid saves nothing and shows no message.
            if (gvCodeMapping != null && gvCodeMapping.Rows.Count > 0)
            {
                CodeService.CodeBALClient balCode = new CodeService.CodeBALClient();
                string msg = "";
                bool isSuccess = SaveCodeMapping(gvCodeMapping, ref msg);
                // A non-blank message is shown as a warning, whatever the save result.
                if (msg != "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, msg, false, null);
                }
                else
                {
                    if (isSuccess)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
                        // Rebinding after a successful save shows the values as the service now
                        // returns them.
                        BindCodeMappingData();
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, msg, false, null);
                    }
                }
            }
        }

        #endregion
        private bool SaveCodeMapping(GridView gvCompCodeMapping, ref string msg)
        {
            if (gvCompCodeMapping != null)
            {
                CodeService.CodeBALClient balCode = new CodeService.CodeBALClient();
                // Each row is sent in its own update call, so if a later call throws, the earlier
                // rows' updates have already been sent.
                foreach (GridViewRow row in gvCompCodeMapping.Rows)
                {
                    Label lblId = (Label)row.FindControl("lblId");
                    Label lblCode = (Label)row.FindControl("lblCode");
                    TextBox txtPayingCode = (TextBox)row.FindControl("txtPayingCode");                   
                    TextBox txtChargingCode = (TextBox)row.FindControl("txtChargingCode");
                    TextBox txtProfitCentre = (TextBox)row.FindControl("txtProfitCentre"); 
                    // int.Parse throws if the hidden ID label is empty or not numeric. Category is
                    // fixed to "COM" to match the filter used when loading.
                    BO.CodeMapping boCodeMapping = new BO.CodeMapping()
                    {
                        ID = int.Parse(lblId.Text),
                        Code = lblCode.Text.Trim(),
                        Category = "COM",
                        PayingCode = txtPayingCode.Text.Trim(),
                        ChargingCode = txtChargingCode.Text.Trim(),
                        ProfitCentre = txtProfitCentre.Text.Trim()
                    };

                    balCode.UpdateCodeMapping(boCodeMapping, this.GetAccessToken());
                }

                // Success is judged only by whether msg is blank after trimming.
                return (msg.Trim() == "");
            }

            return true;
        }

        private void BindCodeMappingData(string period = null)
        {
            CodeService.CodeBALClient balCode = new CodeService.CodeBALClient();
            // The grid is bound to the first table of the returned data set.
            DataTable dtCodeMapping = balCode.LoadCodeMapping(new BO.CodeMapping()
            {
                CustomizeCompany = EPayrollSession.Customize_Company.Trim(),
                Category = "COM",
            }, this.GetAccessToken()).Tables[0];
            gvCodeMapping.DataSource = dtCodeMapping;
            gvCodeMapping.DataBind();
        }
    }
}
