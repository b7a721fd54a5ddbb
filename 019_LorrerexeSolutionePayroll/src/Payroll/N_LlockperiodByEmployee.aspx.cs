/*
 * Shows the lock records of employees for the session's period and for the cycle picked in a
 * drop-down. The user ticks or clears a lock checkbox on each row, and all rows go back to a lock
 * service in one call. Page_Load fills the cycle list on first load only, selects the session's
 * cycle, then calls FillGrid, which gets its table from RefreshData. Saving, cancelling and
 * changing the cycle all reload the grid, so unsaved ticks are dropped. Every service client is
 * released through CloseClient.
 */
#region "NameSpaces"
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
#endregion
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_LlockperiodByEmployee : EPayrollBasePage
    {
        #region "Events"
        protected void Page_Load(object sender, EventArgs e)
        {
            // The cycle list is built only on the first request, so a postback does not rebind it
            // and reset the user's choice.
            if (!Page.IsPostBack)
            {
                List<string> _ListCycle = new List<string>();
                _ListCycle.Add("E");
                _ListCycle.Add("S");
                _ListCycle.Add("M");
                _ListCycle.Add("B");
                _ListCycle.Add("1");
                _ListCycle.Add("2");
                _ListCycle.Add("3");
                _ListCycle.Add("4");
                _ListCycle.Add("5");
                ddlCycle.DataSource = _ListCycle;
                ddlCycle.DataBind();

                if (ddlCycle.Items != null && ddlCycle.Items.Count > 0)
                {
                    // Both sides are trimmed so padded codes still match; if nothing matches, the
                    // first item, "E", stays selected.
                    for (int i = 0; i < ddlCycle.Items.Count; i++)
                        if (ddlCycle.Items[i].Text.Trim() == LoginSession.Cycle.Trim())
                        {
                            ddlCycle.SelectedIndex = i;
                            break;
                        }
                }

                FillGrid();
            }

        }
        #endregion
        #region "Function"
        protected void FillGrid()
        {
            DataTable dt = RefreshData();
            gvMain.DataSource = dt;
            gvMain.DataBind();
            // The header is marked as a thead section only when rows exist, so an empty grid never
            // touches its header row.
            if (gvMain.Rows.Count > 0)
            {
                gvMain.UseAccessibleHeader = true;
                gvMain.HeaderRow.TableSection = TableRowSection.TableHeader;
            }
            lblTotalCount.Text = "Total Record(s) Count: " + gvMain.Rows.Count.ToString();
        }
        protected DataTable RefreshData()
        {
            Lorrerex.eSolution.ePayroll.CompanyCountryLockService.CompanyCountryLockBALClient clientBal =
               new CompanyCountryLockService.CompanyCountryLockBALClient();


            Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam searchparam = new EmployeeSearchParam();
            searchparam.Period.Value = LoginSession.Period;
            searchparam.CompanyCode = EPayrollSession.sCompanyCode;
            searchparam.Period.Year = LoginSession.Year;
            searchparam.UQuery = EMSGlobal.UserQuery();
            searchparam.XQuery = EPayrollSession.XQuery;

            searchparam.CompanyCode = EPayrollSession.sCompanyCode;
            // The cycle comes from the drop-down rather than the session, so the grid follows the
            // user's current choice.
            searchparam.Period.sCycle = ddlCycle.SelectedValue;



            DataTable CompCountryObj;
            AccessTokenDB accessTokenObj = GetAccessTokenDB();
            try
            {
                // Only the first table of the returned set is used; if the call throws, the
                // finally block still releases the client before the exception propagates.
                CompCountryObj = clientBal.LoadLockEmployeeByPeriodAndCycle(searchparam, accessTokenObj).Tables[0];
            }
            finally
            {
                CloseClient(clientBal);
            }

            return CompCountryObj;
        }
        /// <summary>
        /// Builds twelve period codes from the session year and a zero-padded month, so a year Y
        /// gives Y01 through Y12, and binds them to the cycle drop-down.
        /// </summary>
        protected void FillPeriodDDL()
        {
            List<string> _ListCycle = new List<string>();
            for (int i = 1; i <= 12; i++)
            {
                _ListCycle.Add(LoginSession.Year + i.ToString().PadLeft(2, '0'));
            }

            ddlCycle.DataSource = _ListCycle;
            ddlCycle.DataBind();
        }

        /// <summary>
        /// A faulted channel cannot be closed gracefully, so it is aborted; if Close itself throws,
        /// Abort still frees the channel.
        /// </summary>
        private static void CloseClient(System.ServiceModel.ICommunicationObject client)
        {
            try
            {
                if (client.State == System.ServiceModel.CommunicationState.Faulted)
                    client.Abort();
                else
                    client.Close();
            }
            catch (Exception)
            {
                client.Abort();
            }
        }

        #endregion

        protected void btnSaveLock_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.CompanyCountryLockService.CompanyCountryLockBALClient clientBal =
                new CompanyCountryLockService.CompanyCountryLockBALClient();

            System.Web.UI.WebControls.GridView grd = gvMain;

            List<UpdateIsLock> lstIsLock = new List<UpdateIsLock>();
            try
            {
                // DataKeys[i] lines up with Rows[i], and the grid must carry ID among its data
                // keys. Every row is sent, so cleared boxes unlock as well as ticked ones lock.
                for (int i = 0; i < grd.Rows.Count; i++)
                {
                    UpdateIsLock UpdateIsLock = new UpdateIsLock();
                    UpdateIsLock.ID = Convert.ToInt32(grd.DataKeys[i]["ID"]);
                    UpdateIsLock.Is_Lock = ((CheckBox)grd.Rows[i].FindControl("chkSelectMain")).Checked;
                    lstIsLock.Add(UpdateIsLock);
                }
                // Only the first item gets the period and cycle. On an empty grid an empty array
                // is still sent.
                if (lstIsLock.Count > 0)
                {
                    lstIsLock[0].Period = LoginSession.Period;
                    lstIsLock[0].Cycle = ddlCycle.SelectedValue;
                }
                AccessTokenDB accessTokenObj = GetAccessTokenDB();
                clientBal.UpdateLockByID(lstIsLock.ToArray(), accessTokenObj);

                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Data Saved Successfully!", false);
                // Rebinding after the save shows the state just sent to the service.
                FillGrid();
            }
            catch (Exception)
            {
                // The exception is rethrown with its stack intact; the finally block still closes
                // the client.
                throw;
            }
            finally
            {
                CloseClient(clientBal);
            }
        }

        /// <summary>
        /// Reloading from the service discards any checkbox changes not yet saved.
        /// </summary>
        protected void btnCancelLock_Click(object sender, EventArgs e)
        {
            FillGrid();
        }

        protected void gvLockPeriod_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                // Highlights a data row while the pointer is over it; header and footer rows are
                // left alone.
                e.Row.Attributes["onmouseover"] =
                "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";

                e.Row.Attributes["onmouseout"] =
                 "this.style.textDecoration='none';this.style.backgroundColor=''";
            }
        }

        /// <summary>
        /// Reloads the grid for the newly chosen cycle, dropping unsaved ticks.
        /// </summary>
        protected void ddlCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillGrid();
        }
    }
}
