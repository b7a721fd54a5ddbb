/*
 * Builds the left-hand payroll menu for the session's user whenever the control is visible,
 * passing the group and user ids from the EPayrollToken held in Session. On the first request it
 * also hands the session's DbToken settings to DbConnect.SetDbVar, the same Session["DbToken"]
 * that WebLabelWizard stores on its first load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll
{
    public class MenuPayroll : System.Web.UI.UserControl
    {

        #region Event Handling
        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                try
                {
                    LoginToken cLoginToken = Session["LoginToken"] as LoginToken;
                    EPayrollToken cEPayrollToken =
                        Session["EPayrollToken"] as EPayrollToken;

                    if (!IsPostBack)
                    {
                        DbToken tok = Session["DbToken"] as DbToken;
                        if (tok != null)
                        {
                            DbConnect.SetDbVar(tok.Server, tok.Database, tok.User, tok.Id, tok.DbSource, tok.PromptDebugInfo, tok.DebugFilePath);
                        }
                    }
                    System.Web.HttpContext.Current.Session["boolMenu"] = false;
                    LeftMenuBuilder menuBuilder = new LeftMenuBuilder();
                    // Every exception in this block, including the NullReferenceException a
                    // missing EPayrollToken in Session would raise, is caught and dropped, so a
                    // failure leaves the menu unbuilt with no message.
                    menuBuilder.BuildMenu(this, cEPayrollToken.SGroupId, cEPayrollToken.SUserId);
                }
                catch
                {
                }
            }
        }

        #endregion
    }
}
