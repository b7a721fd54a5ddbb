/*
 * Builds the tab strip for the global setting pages and trims it to the user's view rights. On the
 * first request it binds the strip and, when the session token's custom flag is "1", appends a
 * Customize Setting tab. It then replaces tabs 0 to 3 for nodes under parent 4001030 whose view
 * right is "F". Choosing a tab redirects to that tab's URL, so every tab is a separate page that
 * loads this master again.
 */
using System.Web.UI;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class GlobalSetting : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Holds the session token's custom flag. It stays empty when there is no token, and then
        /// the extra tab is not added.
        /// </summary>
        private string isEpayrollCusTORMENEX = string.Empty;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                tabStripGlobal.DataBind();

                if (Session["EPayrollToken"] != null) isEpayrollCusTORMENEX = ((EPayrollToken)Session["EPayrollToken"]).Payroll_Custom_TORMENEX;
                if (isEpayrollCusTORMENEX == "1")
                {
                    AjaxControlToolkit.Tab tabCusSetting = new AjaxControlToolkit.Tab("Customize Setting", "CusSetting.aspx", false, -1);
                    AjaxControlToolkit.Tab tabCustomize = new AjaxControlToolkit.Tab();
                    tabCustomize.Text = "Customize Setting";
                    tabCustomize.Url = "CusSetting.aspx";
                    tabStripGlobal.Tabs.Add(tabCustomize);

                    // Marks the appended tab active when the current URL is CusSetting.aspx. Index
                    // 4 points at that tab only when the strip held four tabs before the append.
                    if (this.Request.RawUrl.IndexOf("CusSetting.aspx") > -1)
                    {
                        tabStripGlobal.ActiveTabIndex = 4;
                    }
                }

                UserAccess(); 
            }
        }

        /// <summary>
        /// Switching tabs is a full redirect to the tab's URL, not an in-page switch.
        /// </summary>
        protected void OnActiveItemChanged1(object sender, AjaxControlToolkit.ActiveItemChangedEventArgs e)
        {
            Page.Response.Redirect(e.Url);
        }

        #region Authentication
        private DataTable dtUserAccess;

        /// <summary>
        /// Scratch fields for the row that UserAccess is currently examining. After the loop they
        /// keep the last row's values.
        /// </summary>
        private string NodeID = string.Empty;
        private string View = string.Empty;

        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvUserAccess = new DataView(dtUserAccess);

                // Each placeholder takes the slot of a hidden tab so that later RemoveAt calls
                // still hit the tab they are meant for. Without it, removing tab 0 would shift tab
                // 1 into slot 0, and the check for node 400011 would then remove the wrong tab.
                AjaxControlToolkit.Tab tabFakeCS0 = new AjaxControlToolkit.Tab("Fake", "Fake", false, 0);
                AjaxControlToolkit.Tab tabFakeCS1 = new AjaxControlToolkit.Tab("Fake", "Fake", false, 1);
                AjaxControlToolkit.Tab tabFakeCS2 = new AjaxControlToolkit.Tab("Fake", "Fake", false, 2);
                AjaxControlToolkit.Tab tabFakeCS3 = new AjaxControlToolkit.Tab("Fake", "Fake", false, 3);

                // Only children of node 4001030 are examined. Nodes 400010 to 400013 map to tab
                // slots 0 to 3, and a tab is hidden only when ALLOW_VIEW is exactly "F".
                dvUserAccess.RowFilter = "PARENT_ID = '4001030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    for (int i = 0; i < dvUserAccess.Count; i++)
                    {
                        NodeID = dvUserAccess[i]["NODE_ID"].ToString();
                        View = dvUserAccess[i]["ALLOW_VIEW"].ToString();

                        if (NodeID == "400010" && View == "F")
                        {
                            tabStripGlobal.Tabs.RemoveAt(0);
                            tabStripGlobal.Tabs.AddAt(0, tabFakeCS0);
                        }

                        if (NodeID == "400011" && View == "F")
                        {
                            tabStripGlobal.Tabs.RemoveAt(1);
                            tabStripGlobal.Tabs.AddAt(1, tabFakeCS1);
                        }

                        if (NodeID == "400012" && View == "F")
                        {
                            tabStripGlobal.Tabs.RemoveAt(2);
                            tabStripGlobal.Tabs.AddAt(2, tabFakeCS2);
                        }

                        if (NodeID == "400013" && View == "F")
                        {
                            tabStripGlobal.Tabs.RemoveAt(3);
                            tabStripGlobal.Tabs.AddAt(3, tabFakeCS3);
                        }                                              
                    }

                    // remove the placeholder tabs that keep the tab indexes stable
                    tabStripGlobal.Tabs.Remove(tabFakeCS0);
                    tabStripGlobal.Tabs.Remove(tabFakeCS1);
                    tabStripGlobal.Tabs.Remove(tabFakeCS2);
                    tabStripGlobal.Tabs.Remove(tabFakeCS3);
                }
            }
        }
        #endregion

    }
}
