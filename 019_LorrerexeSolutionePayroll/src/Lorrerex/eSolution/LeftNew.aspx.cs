/*
 * Builds the left-hand navigation menu for the application module selected in the dropdown. On the
 * first request, unless the user must change password, BuildMenu reads the module's menu data set
 * and adds one collapsible WebPanel per role to dvMenu, each holding an UltraWebTree of item
 * nodes; ePayroll without a menu file loads a payroll user control instead. ShowHideMenu then
 * adjusts panels and nodes for the module, either from session and token flags or from action
 * lists returned by ModuleUtil.ProcessLeftNew, all funnelled through SetupMenu. SetupMenu finds
 * panels by the ID "<module>_<role>" and nodes by tag, so BuildMenu must run before it. The public
 * properties hand frame width, claim flag, highlight, colour and auto-hide values to the page
 * markup.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;


using Lorrerex.WebUtil;
using Lorrerex.Web.Misc;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Adapter;

using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution
{
    public partial class LeftNew : Lorrerex.eSolution.Class.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.DropDownList ddlApplication;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvMenu;
        protected System.Web.UI.WebControls.PlaceHolder controlHolder;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdArrowLeft;

        /// <summary>
        /// Default left frame width as text; Page_Load replaces it with the LeftFrameWidth app
        /// setting when that setting exists and is not empty, passing the setting through as
        /// written without checking it is numeric.
        /// </summary>
        protected string sLeftFrameWidth = "240";
        /// <summary>
        /// Shared by GetApplicationTable and GetCustomMenuTable; each of them opens the base page's
        /// DbConn, fills a named table into DbConn.dbDataSet through this adapter, and then closes
        /// the connection.
        /// </summary>
        private Adapter.ParameterAdapter adpMiscSetting = new Adapter.ParameterAdapter();

        #region Properties
        public string LeftFrameWidth
        {
            get { return sLeftFrameWidth; }
            set { sLeftFrameWidth = value; }

        }

        /// <summary>
        /// Holds "TRUE" or "FALSE" in upper case; Page_Load changes it only when the session's
        /// RuneClaim is ECLAIM, copying VersionUtil.IsNewEClaim, so true becomes "TRUE", otherwise
        /// it stays "FALSE".
        /// </summary>
        protected string sIsNewClaim = "FALSE";
        public string IsNewClaim
        {
            get { return sIsNewClaim; }
            set { sIsNewClaim = value; }
        }

        /// <summary>
        /// The "1" default is only a starting value, since Page_Load overwrites it with
        /// LoginSession.HighlightMenu on every request, postbacks included.
        /// </summary>
        protected string sHighlightMenu = "1";
        public string HighlightMenu
        {
            get { return sHighlightMenu; }
            set { sHighlightMenu = value; }

        }
        #endregion

        #region Sub-Procedures and Functions

        /// <summary>
        /// bgcolor from theme
        /// </summary>
        public string BgColor
        {
            // Maps the page theme, upper-cased before matching, to one fixed colour string; for
            // example a theme named "BlueSea" hits the BLUESEA case, and any theme not listed
            // falls through to the default value.
            get
            {
                string _bgcolor = string.Empty;
                string _theme = Page.Theme;

                switch (_theme.ToUpper())
                {
                    case "ORANGETREE":
                        _bgcolor = "#FFCC66";
                        break;
                    case "BLUESEA":
                        _bgcolor = "#ADD8E6";
                        break;
                    case "GREENLEAF":
                        _bgcolor = "#90EE90";
                        break;
                    case "REDAPPLE":
                        _bgcolor = "#FC9A9A";
                        break;
                    default:
                        _bgcolor = "#E5E5E5";
                        break;
                }

                return _bgcolor;
            }
        }

        public string LeftAutoHide
        {
            // Returns the constant "0" on every call, unlike LeftAutoHideSec below, which is read
            // from the login session.
            get
            {
                return "0";
            }
        }

        public string LeftAutoHideSec
        {
            get
            {
                // Read from the login session on each access; no default or conversion is applied
                // here.
                return Lorrerex.WebUtil.LoginSession.LeftAutoHideSec;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs on every request: frame width, claim flag and highlight are refreshed each time,
        /// but the menu is built only on the first, non-postback request and only when no password
        /// change is pending. Dynamically added panels are not recreated by ASP.NET on postback, so
        /// after a postback dvMenu holds panels only if the dropdown change handler rebuilds them.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Both a missing key and an empty value keep the "240" default; only a non-empty
            // setting replaces it.
            if (System.Configuration.ConfigurationManager.AppSettings["LeftFrameWidth"] != null && System.Configuration.ConfigurationManager.AppSettings["LeftFrameWidth"].ToString() != "")
                sLeftFrameWidth = System.Configuration.ConfigurationManager.AppSettings["LeftFrameWidth"].ToString();

            // The comparison ignores case under the current culture, so "eClaim" and "ECLAIM" both
            // set the flag.
            if (LoginSession.RuneClaim.Equals("ECLAIM", StringComparison.CurrentCultureIgnoreCase))
                IsNewClaim = VersionUtil.IsNewEClaim.ToString().ToUpper();

            HighlightMenu = LoginSession.HighlightMenu;

            if (!Page.IsPostBack)
            {
                // When a change is required, IsNeedChangePassword has already hidden the dropdown
                // and pointed session navigation at the Change Password page, and no module menu
                // is built.
                if (!IsNeedChangePassword())
                {
                    InitControl();
                    BindApplicationDropdownList();

                    // Only the value EEMPLOYEE, in any case, selects the eHR menu; every other
                    // value builds the ePayroll menu here, while ShowHideMenu below uses the raw
                    // selected value for its own switch.
                    string sModule = ddlApplication.SelectedValue.ToUpper() == "EEMPLOYEE" ? "eHR" : "ePayroll";

                    // BuildMenu must come before ShowHideMenu because SetupMenu only edits panels
                    // already present in dvMenu; in the other order every visibility or text
                    // change would find nothing.
                    BuildMenu(sModule, dvMenu);
                    ShowHideMenu();

                }
            }
        }

        /// <summary>
        /// Determine the Arrow Left and Right
        /// </summary>
        private void InitControl()
        {
            // With Indexer.aspx as the index page the left-arrow cell is not rendered at all; any
            // other index page keeps it.
            if (LoginSession.IndexPage == "Indexer.aspx")
            {
                tdArrowLeft.Visible = false;
            }

        }

        private void BindApplicationDropdownList()
        {
        }

        /// <summary>
        /// Regroups the dropdown into three blocks: plain names, then names containing "ASP", then
        /// names containing "CGI", each sorted by text, and rebuilds the list in that order. The
        /// tests ignore case and ASP is checked first, so a text containing both lands in the ASP
        /// block. Example: "CGI Pay", "Leave", "ASP HR", "Admin" become "Admin", "Leave", "ASP HR",
        /// "CGI Pay".
        /// </summary>
        private void SortApplicationDropdownList()
        {
            ArrayList alApp = new ArrayList();
            ArrayList alAspApp = new ArrayList();
            ArrayList alCgiApp = new ArrayList();
            ArrayList alappvalue = new ArrayList();
            ArrayList alAspAppValue = new ArrayList();
            ArrayList alCgiAppValue = new ArrayList();

            // Prepare to sort the menu items alphabetically  
            foreach (ListItem item in ddlApplication.Items)
            {
                if (item.Text.ToUpper().Contains("ASP"))
                {
                    alAspApp.Add(item.Text);
                }
                else if (item.Text.ToUpper().Contains("CGI"))
                {
                    alCgiApp.Add(item.Text);
                }
                else
                {
                    alApp.Add(item.Text);
                }
            }

            // Sort the application names and application values  
            alApp.Sort();
            // ArrayList.Sort on strings uses the default comparer, so ordering follows the current
            // culture's string comparison.
            alAspApp.Sort();
            alCgiApp.Sort();

            foreach (object oApp in alAspApp)
            {
                // Values are recovered by looking each sorted text up again with FindByText, which
                // returns the first item with that text; items sharing the same text therefore all
                // come back with the first one's value.
                string sValue = ddlApplication.Items.FindByText(oApp.ToString()).Value;
                alAspAppValue.Add(sValue);
            }

            foreach (object oApp in alCgiApp)
            {
                string sValue = ddlApplication.Items.FindByText(oApp.ToString()).Value;
                alCgiAppValue.Add(sValue);
            }

            foreach (object oApp in alApp)
            {
                string sValue = ddlApplication.Items.FindByText(oApp.ToString()).Value;
                alappvalue.Add(sValue);
            }

            // Clearing has to follow the three value lookups, because FindByText reads the very
            // items being removed here.
            ddlApplication.Items.Clear();

            // Text and value lists were filled in the same sorted order, so index i pairs each
            // text with its own value.
            for (int i = 0; i < alApp.Count; i++)
            {
                ListItem item = new ListItem(alApp[i].ToString(), alappvalue[i].ToString());
                ddlApplication.Items.Add(item);
            }

            for (int i = 0; i < alAspApp.Count; i++)
            {
                ListItem item = new ListItem(alAspApp[i].ToString(), alAspAppValue[i].ToString());
                ddlApplication.Items.Add(item);
            }

            for (int i = 0; i < alCgiApp.Count; i++)
            {
                ListItem item = new ListItem(alCgiApp[i].ToString(), alCgiAppValue[i].ToString());
                ddlApplication.Items.Add(item);
            }
        }

        /// <summary>
        /// Reads the System-category misc settings whose Value is "T" into a table named
        /// MiscSettingTable and returns that table by name from DbConn.dbDataSet, which is read
        /// before the connection is closed.
        /// </summary>
        private DataTable GetApplicationTable()
        {
            Adapter.ParameterAdapter.Parameter qtMiscSetting = new Adapter.ParameterAdapter.Parameter();
            qtMiscSetting.Query.Category = "System";
            qtMiscSetting.Query.Value = "T";

            string sTable = "MiscSettingTable";

            OpenDB();
            bool bResult = adpMiscSetting.Open(ref DbConn, sTable, qtMiscSetting);
            DataSet ds = DbConn.dbDataSet;
            CloseDB();

            return ds.Tables[sTable];
        }

        /// <summary>
        /// Build the menu panels of a module
        /// </summary>
        public void BuildMenu(string sModule, Control control)
        {
            // GetMenuFilePath and GetMenuDataSet belong to the base page; whether the file exists
            // decides between the data-driven panels below and the ePayroll fallback.
            string sMenuFile = GetMenuFilePath(sModule);

            if (!File.Exists(sMenuFile))
            {
                // ePayroll is the only module with a fallback: it loads the payroll menu user
                // control into controlHolder instead of building panels. Any other module without
                // a file clears dvMenu, shows a message box and adds nothing to control.
                if (sModule == "ePayroll")
                {
                    BuildEPayrollMenu();
                }
                else
                {
                    dvMenu.InnerHtml = "";
                    MsgBox.MsgPrompt(Page, "The menu item file can not be loaded.");

                    return;
                }
            }
            else
            {
                // The data set is expected to carry a MenuItem table of items and a Role table of
                // panel headings; when it is null, has no tables, or has no role rows, no panel is
                // added.
                DataSet dsMenu = GetMenuDataSet(sModule);

                if (dsMenu != null && dsMenu.Tables.Count > 0)
                {
                    DataTable dtMenu = dsMenu.Tables.Contains("MenuItem") ? dsMenu.Tables["MenuItem"] : null;
                    DataTable dtRole = dsMenu.Tables.Contains("Role") ? dsMenu.Tables["Role"] : null;

                    // Clone copies only the schema, and switching OrderNo to int on the
                    // still-empty clone makes the later "OrderNo asc" sort numeric: 2 sorts before
                    // 10, where a text sort would put "10" before "2".
                    DataTable dtWorkTable = dtMenu.Clone();
                    dtWorkTable.Columns["OrderNo"].DataType = typeof(int);

                    // Guarantees the Expended column exists so the later drRole["Expended"] read
                    // works; rows in a newly added column hold DBNull, which reads as empty text
                    // and so counts as expanded.
                    if (dtRole != null && !dtRole.Columns.Contains("Expended"))
                        dtRole.Columns.Add("Expended");

                    // Panels are built only when there is at least one role row; items with no
                    // roles produce no menu.
                    if (dtRole != null && dtRole.Rows.Count > 0)
                    {
                        // Supplies caption overrides keyed by item tag; it is null when the
                        // settings read fails, and the node loop checks for null and no rows
                        // before using it.
                        DataTable dtCustomMenu = GetCustomMenuTable();

                        foreach (DataRow drMemu in dtMenu.Rows)
                        {
                            // ImportRow copies each item into the work table, converting OrderNo
                            // into the int column.
                            dtWorkTable.ImportRow(drMemu);
                        }

                        DataView dvRole = new DataView(dtRole);

                        // Roles follow SortNo ascending when that column exists, otherwise the
                        // Role table's own row order.
                        if (dtRole.Columns.Contains("SortNo"))
                            dvRole.Sort = "SortNo asc";


                        string sExpendedCat = string.Empty;
                        string sMenuTitle = string.Empty;

                        // Parses the MenuView token as comma-separated entries; each entry
                        // containing "#" is read from its first "#". For "x#pay:My Pay" the
                        // remainder "#pay:My Pay" yields category "pay" and title "My Pay". When
                        // several entries carry "#", the last one wins, and a colon must follow
                        // the "#" since its index is used as a length.
                        if (eAttendanceUtil.GetTokenValue("MenuView") != "")
                        {
                            string[] sMenuViewArray = eAttendanceUtil.GetTokenValue("MenuView").Split(',');
                            foreach (string MenuView in sMenuViewArray)
                            {
                                if (MenuView.Contains("#"))
                                {
                                    // extract the expanded menu cat and menu title
                                    string sRemainingMenuView = MenuView.Substring(MenuView.IndexOf("#"));
                                    int iCatEnds = sRemainingMenuView.IndexOf(":");
                                    sExpendedCat = sRemainingMenuView.Substring(1, iCatEnds - 1);
                                    sMenuTitle = sRemainingMenuView.Substring(iCatEnds + 1);
                                }
                            }
                        }

                        // One panel per role, in the sorted role order; a role with no matching
                        // item rows is skipped entirely.
                        foreach (DataRow drRole in dvRole.ToTable().Rows)
                        {
                            DataView dvMemu = new DataView(dtWorkTable);
                            dvMemu.RowFilter = "Role_Id='" + drRole["Role_Id"].ToString().Trim() + "'";
                            dvMemu.Sort = "OrderNo asc";

                            if (dvMemu.Count > 0)
                            {
                                Lorrerex.eSolution.Controls.WebPanel wpnl = new Controls.WebPanel();

                                // The panel ID is "<module>_<Type>", for example "ePayroll_emp";
                                // SetupMenu matches panels by exactly this pattern, ignoring case,
                                // so role names passed to VisibleRoleMenu and the other helpers
                                // must equal the Role table's Type values.
                                wpnl.ID = sModule + "_" + drRole["Type"].ToString().Trim();                                                              
                                
                                // The MenuView title replaces the heading only for the role whose
                                // Type equals the parsed category and only when the title is not
                                // empty; every other role keeps its Text.
                                if (string.IsNullOrEmpty(sExpendedCat))
                                    wpnl.Text = drRole["Text"].ToString().Trim();
                                else
                                {
                                    if (drRole["Type"].ToString().Trim() == sExpendedCat.Trim())
                                    {
                                        if (!string.IsNullOrEmpty(sMenuTitle))
                                            wpnl.Text = sMenuTitle.Trim();
                                        else
                                            wpnl.Text = drRole["Text"].ToString().Trim();
                                    }
                                    else
                                        wpnl.Text = drRole["Text"].ToString().Trim();

                                }


                                // The panel's CSS class and header widths and borders are set
                                // first; the enterprise or standard formatting below is applied on
                                // top of them.
                                wpnl.CssClass = "c-menu_header";
                                wpnl.Header.ExpandedAppearance.Style.Width = Unit.Pixel(200);


                                wpnl.Header.CollapsedAppearance.Styles.BorderDetails.WidthBottom = Unit.Pixel(1);
                                wpnl.Header.CollapsedAppearance.Styles.BorderDetails.StyleBottom = BorderStyle.Solid;
                                wpnl.Header.CollapsedAppearance.Styles.CssClass = "c-menu-header2";
                                wpnl.Header.ExpandedAppearance.Styles.CssClass = "c-menu-header2";

                                // The panel starts hidden when none of its items has VISIBLE 'Y'
                                // or null; for example, a role whose items are all 'N' is hidden
                                // until ShowHideMenu reveals it. DataTable.Select ignores case by
                                // default, so 'y' also counts as visible.
                                DataRow[] rows = dtWorkTable.Select("Role_Id='" + drRole["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                                if (rows.Length == 0)
                                    wpnl.Style["display"] = "none";

                                // A role-level Visible of "N", in any case, also hides the panel;
                                // VisibleRoleMenu in ShowHideMenu can later show it again by
                                // clearing the display style.
                                if (dtRole.Columns.Contains("Visible"))
                                {
                                    if (drRole["Visible"] != null && drRole["Visible"].ToString().Trim().Equals("N", StringComparison.CurrentCultureIgnoreCase))
                                        wpnl.Style["display"] = "none";											
                                }

                                // The panel is expanded when Expended is "Y" or empty, DBNull
                                // included; any other value such as "N" starts it collapsed.
                                wpnl.Expanded = drRole["Expended"].ToString().Trim() == "Y" || drRole["Expended"].ToString().Trim() == string.Empty ? true : false;

                                // The enterprise layout applies its own widths, background images
                                // and grey borders before the shared ControlUtil formatting; the
                                // standard layout only sets a black expanded border first.
                                if (LoginSession.Enterprise == "1")
                                {
                                    FormatWebPanelEnt(wpnl);
                                }
                                else
                                {
                                    wpnl.Header.ExpandedAppearance.Styles.BorderColor = Color.Black;
                                    ControlUtil.FormatWebPanel(wpnl);
                                }

                                Controls.UltraWebTree uwnt = new Controls.UltraWebTree();
                                ControlUtil.FormatWebTree(uwnt);
                                // The tree ID is derived from the panel ID, so it is unique for
                                // each module and role pair.
                                uwnt.ID = wpnl.ID + "tn";

                                int Counter = 0;
                                // Nodes are added in OrderNo order from the filtered view, hidden
                                // ones included, so SetupMenu can later reveal or rename them by
                                // tag.
                                foreach (DataRow dr in dvMemu.ToTable().Rows)
                                {
                                    Controls.Node node = new Controls.Node();
                                    // Every node opens its ItemUrl in the frame named mainframe;
                                    // the image path is made application-relative with "~/".
                                    node.TargetFrame = "mainframe";
                                    node.TargetUrl = dr["ItemUrl"].ToString().Trim();
                                    node.ImageUrl = "~/" + dr["ImgUrl"].ToString().Trim();
                                    node.Text = dr["ItemName"].ToString().Trim();

                                    // The Tag is the string SetupMenu passes to the tree's Find,
                                    // so items without a Tag cannot be targeted by VisibleMenuItem
                                    // or SetMenuItemName.
                                    if (dr["Tag"] != System.DBNull.Value)
                                    {
                                        string sTag = dr["Tag"].ToString().Trim();

                                        // A Menu setting whose PARAM equals the tag replaces the
                                        // caption with its VALUE; when several match, the first
                                        // one returned is used.
                                        if (dtCustomMenu != null && dtCustomMenu.Rows.Count > 0)
                                        {
                                            DataRow[] drArray = dtCustomMenu.Select("PARAM='" + sTag + "'");
                                            if (drArray.Length != 0)
                                                node.Text = drArray[0]["VALUE"].ToString().Trim();
                                        }

                                        node.Tag = sTag;
                                    }

                                    node.Style.Padding.Left = Unit.Pixel(0);

                                    // An item Visible of "N", in any case, hides the node; DBNull
                                    // and every other value leave it shown.
                                    if (dr["Visible"] != System.DBNull.Value && dr["Visible"].ToString().Trim().Equals("N", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        node.Hidden = true;
                                    }

                                    // Caption priority is CustomText, then the Menu setting, then
                                    // ItemName, because the non-empty CustomText is applied last
                                    // and overwrites the others.
                                    if (dtWorkTable.Columns.Contains("CustomText"))
                                    {
                                        if (dr["CustomText"] != null && dr["CustomText"].ToString().Trim().Length > 0)
                                        {
                                            node.Text = dr["CustomText"].ToString().Trim();
                                        }
                                    }

                                    uwnt.Nodes.Add(node);
                                    Counter = Counter + 1;
                                }
                                wpnl.Controls.Add(uwnt);

                                if (wpnl != null)
                                    control.Controls.Add(wpnl);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event of ddlModule dropdownlist
        /// </summary>
        protected void ddlModule_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Rebuilds only the panels for the new selection; unlike Page_Load, values other than
            // EEMPLOYEE are passed unchanged, so choosing "eLeave" looks up the eLeave menu file.
            // ShowHideMenu does not run on this path.
            BuildMenu(ddlApplication.SelectedValue.ToUpper() == "EEMPLOYEE" ? "eHR" : ddlApplication.SelectedValue, dvMenu);
        }

        /// <summary>
        /// Decide whether the login password is expired
        /// </summary>
        private bool IsNeedChangePassword()
        {
            // *********** in case program not come from login page ********** //	
            if (!string.IsNullOrEmpty(LoginSession.EApplication))
            {
                //LDAP AD sign on with password change policy
                if (System.Configuration.ConfigurationManager.AppSettings["ADSignOn"] != null && System.Configuration.ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1" && LoginSession.ADChangePwd == "1" && LoginSession.NeedChangePwd == "1")
                {
                    // The module dropdown is hidden and session navigation is set to the employee
                    // module's Change Password page, under employee access.
                    ddlApplication.Visible = false;

                    LoginSession.ELeaveAccess = "emp";
                    LoginSession.Module = "Employee";
                    LoginSession.Page = "Change Password";
                    LoginSession.GoTo = "ChangePwd";

                    return true;
                }
                //Internal sign on            
                else if ((System.Configuration.ConfigurationManager.AppSettings["ADSignOn"] == null || System.Configuration.ConfigurationManager.AppSettings["ADSignOn"].ToString() != "1") && (LoginSession.NeedChangePwd == "1" || LoginSession.NeedChangePwd == "2" || LoginSession.NeedChangePwd == "3"))
                {
                    ddlApplication.Visible = false;

                    LoginSession.ELeaveAccess = "emp";
                    LoginSession.Module = "Employee";
                    LoginSession.Page = "Change Password";
                    LoginSession.GoTo = "ChangePwd";

                    return true;
                }
            }

            // Reached when no EApplication is set or neither branch applies.
            return false;
        }

        /// <summary>
        /// Control the visibility of Menu Item
        /// </summary>
        private void ShowHideMenu()
        {
            // Only EEMPLOYEE, in any case, is mapped to eHR; every other value is kept raw, and
            // the case labels below compare case-sensitively, which is why "ECLAIM" is listed
            // beside "eClaim".
            string sModule = this.ddlApplication.SelectedValue.ToUpper() == "EEMPLOYEE" ? "eHR" : this.ddlApplication.SelectedValue;

            // Cases follow three patterns: direct VisibleRoleMenu and VisibleMenuItem calls driven
            // by session and token flags; action lists from ModuleUtil.ProcessLeftNew applied by
            // ProcessMenuAction; and user-control menus loaded into controlHolder for eClaim and
            // eTravel.
            switch (sModule)
            {
                case "SystemSetup":
                    VisibleRoleMenu(sModule, "sys", true);

                    LoginSession.Page = "Misc Setup";

                    //Misc Setup
                    LoginToken token = Session["LoginToken"] as LoginToken;
                    // Flags from the session login token switch single items of the sys panel:
                    // ViewPwd "1" or "2" shows view-password, HidResetPwd and HidCrossCom "1" hide
                    // their items, and any non-empty PwdLock shows the clear-lock item.
                    if (token.ViewPwd == "1" || token.ViewPwd == "2")
                        VisibleMenuItem(sModule, "sys", "SysViewPwd", true);
                    if (token.HidResetPwd == "1")
                        VisibleMenuItem(sModule, "sys", "SysResetPwd", false);
                    if (token.HidCrossCom == "1")
                        VisibleMenuItem(sModule, "sys", "SysCrossDbSupSetup", false);
                    if (token.PwdLock != "")
                        VisibleMenuItem(sModule, "sys", "SysClearPwdLock", true);

                    // When SettingCompany is configured, the UI setup item is hidden for every
                    // login company other than that one; with no setting it keeps its state from
                    // the menu data.
                    if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
                    {
                        if (ConfigurationManager.AppSettings["SettingCompany"] != token.Company)
                            VisibleMenuItem(sModule, "sys", "SysUISetup", false);
                    }

                    //Login Utility
                    if (token.EmpGroup == "1")
                        VisibleMenuItem(sModule, "sys", "SysEmpGroupSetup", true);
                    if (token.SelectLanguage == "1")
                        VisibleMenuItem(sModule, "sys", "SysLanguageSetup", true);

                    if (token.SQLUtility == "1")
                        VisibleMenuItem(sModule, "sys", "SysMiscUtility", true);
                    if (token.CmdPrompt == "1")
                        VisibleMenuItem(sModule, "sys", "SysMiscCmd", true);
                    if (token.RoleSetup == "1")
                        VisibleMenuItem(sModule, "sys", "SysRoleSetup", true);
                    if (token.QuerySetup == "1")
                        VisibleMenuItem(sModule, "sys", "SysQuerySetup", true);
                    if (token.AuditTrail == "1")
                        VisibleMenuItem(sModule, "sys", "SysAuditTrail", true);

                    break;

                case "eLeave":
                    MenuActionItemList Leave = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eLeave", sModule);
                    ProcessMenuAction(Leave);
                    break;

                case "eTraining":
                    MenuActionItemList Training = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTraining", sModule);
                    ProcessMenuAction(Training);
                    // Coordinators get the eTraining items but lose the module dropdown.
                    if (LoginSession.ETrainingAccess == "Coordinator") ddlApplication.Visible = false;
                    break;

                case "eTimeClock":
                    MenuActionItemList TimeSheet = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTimeClock", sModule);
                    ProcessMenuAction(TimeSheet);
                    break;

                case "eAppraisal":
                    MenuActionItemList Appraisal = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eAppraisal", sModule);
                    ProcessMenuAction(Appraisal);
                    break;

                case "eCrew":
                    MenuActionItemList Crew = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eCrew", sModule);
                    ProcessMenuAction(Crew);
                    break;

                case "eCert":
                    MenuActionItemList Cert = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eCert", sModule);
                    ProcessMenuAction(Cert);
                    break;

                case "eSampleProject":
                    VisibleRoleMenu(sModule, "admin", true);

                    break;

                case "eHR":
                    MenuActionItemList HumanResource = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eHR", sModule);
                    ProcessMenuAction(HumanResource);
                    break;

                case "eEmployee":
                    MenuActionItemList Employee = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eEmployee", sModule);
                    ProcessMenuAction(Employee);
                    break;

                case "ASPeHR":
                    VisibleRoleMenu(sModule, "emp", true);
                    // The administrator test compares EmpNo, upper-cased, to ADMIN or
                    // ADMINISTRATOR; the same test chooses between setup items and employee items
                    // in the ASP, CGI and several e-module cases.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        VisibleMenuItem(sModule, "emp", "ASPeHREmpSetup", true);
                    }

                    VisibleMenuItem(sModule, "emp", "ASPeHREmpHR", true);
                    VisibleMenuItem(sModule, "emp", "ASPeHREmpEmployee", true);

                    break;

                case "ASPeAppraisal":
                    VisibleRoleMenu(sModule, "emp", true);
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        VisibleMenuItem(sModule, "emp", "ASPeApprEmpSetup", true);
                    }
                    else
                    {
                        VisibleMenuItem(sModule, "emp", "ASPeApprEmpAppraise", true);
                    }
                    break;
                case "ASPeBooking":
                    VisibleRoleMenu(sModule, "emp", true);
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        VisibleMenuItem(sModule, "emp", "ASPeBKEmpSetup", true);
                        VisibleMenuItem(sModule, "emp", "ASPeBKEmpApprove", true);
                    }
                    else
                    {
                        VisibleMenuItem(sModule, "emp", "ASPeBKEmpCalendar", true);
                        VisibleMenuItem(sModule, "emp", "ASPeBKEmpSummary", true);
                        VisibleMenuItem(sModule, "emp", "ASPeBKEmpApply", true);
                        VisibleMenuItem(sModule, "emp", "ASPeBKEmpChart", true);
                        VisibleMenuItem(sModule, "emp", "ASPeBKEmpReport", true);

                        // A non-admin user with EBookingAccess "Admin" also gets the approve item,
                        // which ADMIN and ADMINISTRATOR accounts get in the branch above.
                        if (LoginSession.EBookingAccess == "Admin")
                            VisibleMenuItem(sModule, "emp", "ASPeBKEmpApprove", true);
                    }
                    break;
                case "ASPeTransfer":
                    VisibleRoleMenu(sModule, "emp", true);
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        VisibleMenuItem(sModule, "emp", "ASPeTfrEmpSetup", true);
                    }
                    else
                    {
                        VisibleMenuItem(sModule, "emp", "ASPeTfrEmpEntry", true);
                    }

                    break;

                case "ASPeBulletin":
                    VisibleRoleMenu(sModule, "emp", true);
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        VisibleMenuItem(sModule, "emp", "ASPeBltEmpSetup", true);
                    }
                    else
                    {
                        VisibleMenuItem(sModule, "emp", "ASPeBltEmpBulletin", true);
                    }

                    break;

                case "RPeAppraisal":
                    // Appraisal coordinators lose the module dropdown before the items are set.
                    if (LoginSession.EAppraisalAccess == "Coordinator") ddlApplication.Visible = false;

                    VisibleRoleMenu(sModule, "emp", true);

                    // Each appraisal form item is shown only when its flag on the session
                    // RPEAppraisalToken is "1" and VisibleMenuItemByHiredDate allows the form's
                    // year; for example, with a hired year of 2012 the AR2010 item stays hidden
                    // for a supervisor but shows for Admin or Coordinator access.
                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2006 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2006"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpAR2006", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2007 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2007"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpAR2007", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2008 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2008"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpWP2008", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2008 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2008"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpMYR2008", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2008 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2008"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpAR2008", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2009 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2009"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpWP2009", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2009 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2009"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpMYR2009", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2009 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2009"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpAR2009", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2010 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2010"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpWP2010", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2010 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2010"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpMYR2010", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2010 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2010"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpAR2010", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2011 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate,"2011"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpWP2011", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2011 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2011"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpMYR2011", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2011 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2011"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpAR2011", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2012 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2012"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpWP2012", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2012 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2012"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpMYR2012", true);
                    }

                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2012 == "1")
                    {
                        if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2012"))
                            VisibleMenuItem(sModule, "emp", "RPAppEmpAR2012", true);
                    }

                    // Supervisor and Admin access, compared upper-cased, both get the renewal
                    // review item.
                    if (LoginSession.EAppraisalAccess.ToUpper() == "SUPERVISOR" || LoginSession.EAppraisalAccess.ToUpper() == "ADMIN")
                        VisibleMenuItem(sModule, "emp", "RPAppEmpRenewalReview", true);

                    // This item lives in the admin panel rather than emp; only its node is
                    // unhidden here, and the admin panel's own display is left as it was.
                    if (LoginSession.EAppraisalAccess.ToUpper() == "ADMIN")
                        VisibleMenuItem(sModule, "admin", "RPAppAdminMiscSetup", true);

                    break;
                case "CGIeTraining":
                    VisibleRoleMenu(sModule, "emp", true);
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        VisibleMenuItem(sModule, "emp", "CGIeTrnEmpSetup", true);
                        VisibleMenuItem(sModule, "emp", "CGIeTrnEmpMapping", true);
                    }
                    else
                    {
                        VisibleMenuItem(sModule, "emp", "CGIeTrnEmpTraining", true);
                        VisibleMenuItem(sModule, "emp", "CGIeTrnEmpFeedback", true);
                    }

                    break;

                case "CGIePayslip":
                    VisibleRoleMenu(sModule, "emp", true);

                    break;

                case "CGIeIRAS":
                    VisibleRoleMenu(sModule, "emp", true);

                    break;

                case "eCasualLabor":
                    MenuActionItemList CasualLabor = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eCasualLabor", sModule);
                    ProcessMenuAction(CasualLabor);

                    break;

                case "eDutyRoster":
                    MenuActionItemList DutyRoster = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eDutyRoster", sModule);
                    ProcessMenuAction(DutyRoster);

                    break;

                case "eJob":
                    MenuActionItemList Job = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eJob", sModule);
                    ProcessMenuAction(Job);

                    break;

                case "eRecruit":
                    MenuActionItemList Recruit = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eRecruit", sModule);
                    ProcessMenuAction(Recruit);

                    // Applicants get a dropdown reduced to one eRecruit entry labelled with
                    // RuneRecruit, which is then hidden, so they cannot switch modules.
                    if (LoginSession.ERecruitAccess.ToUpper() == "APPLICANT")
                    {
                        //Remove eRecruit Dropdown
                        ddlApplication.Items.Clear();
                        ListItem li = new ListItem();
                        li.Value = "eRecruit";
                        li.Text = LoginSession.RuneRecruit;
                        ddlApplication.Items.Add(li);
                        ddlApplication.Visible = false;
                    }

                    break;

                case "eMeal":
                    MenuActionItemList MealTracking = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eMealTracking", sModule);
                    ProcessMenuAction(MealTracking);

                    break;

                case "eUniform":
                    MenuActionItemList Uniform = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eUniform", sModule);
                    ProcessMenuAction(Uniform);

                    break;

                case "ePaySlip":
                    MenuActionItemList PaySlip = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.ePaySlip", sModule);
                    ProcessMenuAction(PaySlip);

                    break;

                case "eIRAS":
                    MenuActionItemList IRAS = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eIRAS", sModule);
                    ProcessMenuAction(IRAS);

                    break;

                // eClaim
                case "eClaim":
                case "ECLAIM":
                case "eTravel":
                    // Old eClaim loads MenuApplyClaim.ascx from the claim path, falling back to
                    // /eSolution/eClaim, and shows it only when EApplication contains ECLAIM; new
                    // eClaim lets the IMenu from MenuProvider build into controlHolder using the
                    // session DbToken.
                    if (!VersionUtil.IsNewEClaim)
                    {
                        // Clearing first keeps a second build from stacking another menu control
                        // in the holder.
                        controlHolder.Controls.Clear();

                        string sUrl = PathUtil.GetClaimPath();

                        if (string.IsNullOrEmpty(sUrl))
                            sUrl = "/eSolution/eClaim";

                        UserControl ucMenu = (UserControl)LoadControl(sUrl + "/MenuApplyClaim.ascx");
                        controlHolder.Controls.Add(ucMenu);

                        // EApplication is trimmed and upper-cased before the search, so its case
                        // does not matter.
                        if (LoginSession.EApplication.Trim().ToUpper().Contains("ECLAIM"))
                        {
                            controlHolder.Visible = true;
                        }
                        else
                        {
                            controlHolder.Visible = false;
                        }
                    }
                    else
                    {
                        // new eClaim menu
                        controlHolder.Controls.Clear();

                        IMenu menu = MenuProvider.Provide("Lorrerex.eSolution.eClaim.Menu", "eClaim");
                        menu.BuildMenu(Session["DbToken"] as DbToken, controlHolder);
                    }
                    break;

                case "eSharing":
                    MenuActionItemList Share = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eSharing", sModule);
                    ProcessMenuAction(Share);

                    break;

                case "eTicket":
                    VisibleRoleMenu(sModule, "emp", true);

                    break;

                case "eInvoice":
                    VisibleRoleMenu(sModule, "emp", true);

                    break;

                case "eCustomer":
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        VisibleRoleMenu(sModule, "admin", true);
                    else
                        VisibleRoleMenu(sModule, "emp", true);

                    break;
                case "eProject":
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        VisibleRoleMenu(sModule, "admin", true);
                    else
                        VisibleRoleMenu(sModule, "emp", true);

                    break;
                // Nothing to adjust: the ePayroll menu comes either from its data-driven panels or
                // from the payroll user control loaded in BuildMenu.
                case "ePayroll":
                    break;
                case "eAttendance":
                    MenuActionItemList Attendance = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eAttendance", sModule);
                    ProcessMenuAction(Attendance);
                    break;

                case "eTimeSheet":
                    MenuActionItemList TimeSheetTL = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTimeSheet", sModule);
                    ProcessMenuAction(TimeSheetTL);
                    break;

                case "eTransfer":
                    MenuActionItemList Transfer = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTransfer", sModule);
                    ProcessMenuAction(Transfer);
                    break;

                case "eFlow":
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        VisibleRoleMenu(sModule, "admin", true);
                    }
                    else
                    {
                        VisibleRoleMenu(sModule, "emp", true);
                    }

                    break;

                case "eAddress":
                    // Hides the admin panel first, then shows the admin panel when SGroupId is ADM
                    // and the emp panel otherwise, so non-ADM users never see admin.
                    VisibleRoleMenu(sModule, "admin", false);
                    if (ePayrollUtil.GetTokenValue("SGroupId") == "ADM")
                    {
                        VisibleRoleMenu(sModule, "admin", true);
                    }
                    else
                    {
                        VisibleRoleMenu(sModule, "emp", true);
                    }
                    break;

                case "eBooking":
                    MenuActionItemList FBooking = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eBooking", sModule);
                    ProcessMenuAction(FBooking);
                    break;

                default:
                    // Any other module is resolved by naming convention
                    // "Lorrerex.eSolution.<module>". The module name must match that namespace
                    // exactly.
                    MenuActionItemList Other = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution." + sModule, sModule);
                    ProcessMenuAction(Other);

                    break;
            }

            // With the top menu on, these modules register a script that sets the parent
            // frameset's subframe columns to '0,*', collapsing the left frame; the fixed key means
            // only one such block is emitted per page.
            if (LoginSession.TopMenu == "1")
            {
                string scripts = string.Empty;
                scripts = " <script> parent.document.getElementById(\"subframe\").cols = '0,*'; </script>";

                switch (sModule)
                {
                    case "eTicket":
                        this.ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", scripts);
                        break;

                    case "eInvoice":
                        this.ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", scripts);
                        break;

                    case "eCustomer":
                        this.ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", scripts);
                        break;
                    case "eFAQ":
                        this.ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", scripts);
                        break;

                    case "eOrgChart":
                        this.ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", scripts);
                        break;

                    case "eProject":
                        this.ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", scripts);
                        break;
                }
            }

            // A FINANCE account loses the dropdown whatever the module.
            if (LoginSession.EmpNo.ToUpper() == "FINANCE") ddlApplication.Visible = false;
        }

        /// <summary>
        /// Returns true when the hired year is not later than the form year and false when it is
        /// later or the hired date is empty; Admin and Coordinator access always return true.
        /// Example with sYear "2009": a hired year of 2008 gives true and 2010 gives false. The
        /// year comes from DateUtil with format "yy" and is compared as Int16.
        /// </summary>
        private bool VisibleMenuItemByHiredDate(string sAccess, string sHiredDate, string sYear)
        {
            bool sFound = false;

            if (!string.IsNullOrEmpty(sHiredDate))
            {
                int iHiredYear = Convert.ToInt16(DateUtil.GetDayMonthYear(sHiredDate, "yy"));
                if (iHiredYear > Convert.ToInt16(sYear)) sFound = false;
                else
                    sFound = true;
            }

            if (sAccess.ToUpper() == "ADMIN" || sAccess.ToUpper() == "COORDINATOR")
                sFound = true;

            return sFound;
        }

        /// <summary>
        /// VisibleMenuItem
        /// </summary>
        private void VisibleMenuItem(string sModule, string sRole, string sTag, bool bVisible)
        {
            // Converts the flag to "true" or "false" and calls SetupMenu as type "2", the node
            // level, with no text change.
            string sVisible = "false";

            if (bVisible)
                sVisible = "true";

            SetupMenu(sModule, sRole, sTag, sVisible, "", "2");
        }

        /// <summary>
        /// VisibleRoleMenu
        /// </summary>
        private void VisibleRoleMenu(string sModule, string sRole, bool bVisible)
        {
            // Same conversion as VisibleMenuItem, but type "1" acts on the whole role panel, so
            // the tag is empty.
            string sVisible = "false";

            if (bVisible)
                sVisible = "true";

            SetupMenu(sModule, sRole, string.Empty, sVisible, "", "1");
        }

        /// <summary>
        /// SetMenuItemName
        /// </summary>
        private void SetMenuItemName(string sModule, string sRole, string sTag, string sText)
        {
            // The empty visibility string leaves the node's hidden state unchanged and only the
            // caption is replaced.
            SetupMenu(sModule, sRole, sTag, string.Empty, sText, "2");
        }

        /// <summary>
        /// SetRoleMenuName
        /// </summary>
        private void SetRoleMenuName(string sModule, string sRole, string sText)
        {
            // Renames a role panel's heading; the empty visibility string leaves its display style
            // alone.
            SetupMenu(sModule, sRole, string.Empty, string.Empty, sText, "1");
        }

        /// <summary>
        /// SetRoleMenuName
        /// </summary>
        private void SetRoleMenuName(string sModule, string sRole, string sText, string sVisible)
        {
            // sVisible takes effect only as "true" or "false" in any case; SetupMenu ignores any
            // other string for panels.
            SetupMenu(sModule, sRole, string.Empty, sVisible, sText, "1");
        }

        /// <summary>
        /// Walks the direct children of dvMenu that are WebPanels. A panel matches when its ID
        /// equals "&lt;module&gt;_&lt;role&gt;" ignoring case, and every panel matches when sRole
        /// is empty. Type "2" looks up the tag in each tree child and sets Hidden and/or Text; type
        /// "1" sets the panel's display style and heading. Empty sVisible or sText leaves that
        /// property unchanged. Example: VisibleMenuItem("eHR", "emp", "X", true) unhides node X in
        /// panel eHR_emp.
        /// </summary>
        private void SetupMenu(string sModule, string sRole, string sTag, string sVisible, string sText, string sMenuType)
        {
            // When BuildMenu added no panels, for instance with the ePayroll fallback or a missing
            // menu file, every call returns without effect.
            if (dvMenu.Controls.Count > 0)
            {
                bool bFound;

                foreach (Control ctlPanel in dvMenu.Controls)
                {
                    if (ctlPanel is Controls.WebPanel)
                    {
                        //PreSetup
                        bFound = false;

                        if (!string.IsNullOrEmpty(sRole))
                        {
                            if (((Controls.WebPanel)ctlPanel).ID.Equals(sModule + "_" + sRole, StringComparison.CurrentCultureIgnoreCase))
                                bFound = true;
                        }
                        else
                            bFound = true;

                        if (bFound)
                        {
                            if (sMenuType == "2")
                            {
                                for (int i = 0; i < ctlPanel.Controls.Count; i++)
                                {
                                    if (ctlPanel.Controls[i] is Controls.UltraWebTree)
                                    {
                                        Controls.UltraWebTree uwt = ctlPanel.Controls[i] as Controls.UltraWebTree;

                                        if (uwt != null)
                                        {
                                            Controls.Node node = uwt.Find(sTag) as Controls.Node;

                                            if (node != null)
                                            {
                                                // Convert.ToBoolean accepts "true" or "false" in any
                                                // case; any other non-empty string throws
                                                // FormatException here.
                                                if (!string.IsNullOrEmpty(sVisible))
                                                    node.Hidden = !Convert.ToBoolean(sVisible);

                                                if (!string.IsNullOrEmpty(sText))
                                                    node.Text = sText;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (sMenuType == "1")
                            {
                                if (!string.IsNullOrEmpty(sVisible))
                                {
                                    // Setting display to empty removes the inline hide, so the
                                    // panel falls back to its stylesheet display; "none" hides it.
                                    if (sVisible.ToLower() == "true")
                                        ((Controls.WebPanel)ctlPanel).Style["display"] = "";
                                    else if (sVisible.ToLower() == "false")
                                        ((Controls.WebPanel)ctlPanel).Style["display"] = "none";
                                }

                                if (!string.IsNullOrEmpty(sText))
                                    ((Controls.WebPanel)ctlPanel).Text = sText;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enterprise styling: widths of 204 pixels, a 25-pixel header, grey borders, hover and
        /// collapsed background images and panel padding, all applied before the shared
        /// ControlUtil.FormatWebPanel call at the end.
        /// </summary>
        private void FormatWebPanelEnt(Controls.WebPanel wpnlControl)
        {
            wpnlControl.CssClass = "c-menu_header c-menu_header_bg";
            wpnlControl.Style.Add("width", "204px");
            wpnlControl.Header.ExpandedAppearance.Style.Width = Unit.Pixel(204);
            wpnlControl.Header.ExpandedAppearance.Styles.Height = Unit.Pixel(25);
            wpnlControl.Header.ExpandedAppearance.Styles.Padding.Left = Unit.Pixel(10);
            wpnlControl.Header.ExpandedAppearance.Styles.BorderColor = System.Drawing.Color.Gray;
            wpnlControl.PanelStyle.BorderColor = System.Drawing.Color.Gray;
            wpnlControl.PanelStyle.BorderDetails.ColorBottom = System.Drawing.Color.Transparent;
            wpnlControl.Header.BorderColor = System.Drawing.Color.Gray;
            wpnlControl.Header.HoverAppearance.Styles.BackgroundImage = "~/Image/hovermenu.png";
            wpnlControl.Header.CollapsedAppearance.Styles.BackgroundImage = "~/Image/menubar.png";

            wpnlControl.PanelStyle.Padding.Top = Unit.Pixel(5);
            wpnlControl.PanelStyle.Padding.Bottom = Unit.Pixel(10);

            ControlUtil.FormatWebPanel(wpnlControl);
        }

        // Build ePayroll Menu
        private void BuildEPayrollMenu()
        {

            // Clearing first keeps a repeated build from adding a second payroll menu control.
            controlHolder.Controls.Clear();

            string sUrl = PathUtil.GetPayrollPath();

            // When no payroll path is configured, the control is loaded from
            // "~/Payroll/UserControls/MenuPayroll.ascx".
            if (string.IsNullOrEmpty(sUrl))
                sUrl = "~/Payroll";
            
            UserControl ucMenu = (UserControl)LoadControl(sUrl + "/UserControls/MenuPayroll.ascx");
            controlHolder.Controls.Add(ucMenu);

            // The loaded menu is shown only when EApplication, trimmed and upper-cased, contains
            // EPAYROLL; otherwise it stays in the holder but is not rendered.
            if (LoginSession.EApplication.Trim().ToUpper().Contains("EPAYROLL"))
            {
                controlHolder.Visible = true;
            }
            else
            {
                controlHolder.Visible = false;
            }
        }

        /// <summary>
        /// Reads every Menu-category setting into a table named dtMenu and returns null when the
        /// adapter's Open reports failure; BuildMenu uses the PARAM and VALUE columns to rename
        /// nodes by tag.
        /// </summary>
        private DataTable GetCustomMenuTable()
        {
            Adapter.ParameterAdapter.Parameter qtMiscSetting = new Adapter.ParameterAdapter.Parameter();
            qtMiscSetting.Query.Category = "Menu";

            string sTable = "dtMenu";

            OpenDB();
            bool bResult = adpMiscSetting.Open(ref DbConn, sTable, qtMiscSetting);
            CloseDB();

            if (!bResult)
            {
                return null;
            }

            return DbConn.dbDataSet.Tables[sTable];

        }

        /// <summary>
        /// Process action to control the visibility of menu item and user control
        /// </summary>
        private void ProcessMenuAction(MenuActionItemList itmListMenuAction)
        {
            // Dispatches each action by exact, case-sensitive Action name, and unknown actions are
            // skipped. Field use differs per action: VisibleMenuItem takes Item as tag and Value
            // as flag, SetRoleMenuName takes Item as heading and Value as visibility, and
            // SetMenuItemName takes Item as tag and Value as caption.
            foreach (MenuActionItem ma in itmListMenuAction)
            {
                if (ma.Action == "VisibleRoleMenu")
                {
                    // Item must be "true" or "false", or Convert.ToBoolean throws. A null
                    // value gives false.
                    VisibleRoleMenu(ma.Module, ma.Role, Convert.ToBoolean(ma.Item));
                }
                else if (ma.Action == "VisibleMenuItem")
                {
                    // Value must be "true" or "false" text for the conversion to succeed, the same
                    // rule as Item above.
                    VisibleMenuItem(ma.Module, ma.Role, ma.Item, Convert.ToBoolean(ma.Value));
                }
                else if (ma.Action == "SetRoleMenuName")
                {
                    // Value is passed as the visibility string, so "true" or "false" also shows or
                    // hides the panel, and an empty Value only renames it.
                    SetRoleMenuName(ma.Module, ma.Role, ma.Item, ma.Value);
                }
                else if (ma.Action == "SetMenuItemName")
                {
                    // An empty Value leaves the node's caption unchanged, since SetupMenu skips
                    // empty text.
                    SetMenuItemName(ma.Module, ma.Role, ma.Item, ma.Value);
                }
            }
        }
        #endregion
    }
}
