/*
 * Lets an administrator set the add, edit, view and delete rights of a user group on each menu
 * node, and saves them through UserBALClient. On first load, Page_Load fills the group list and
 * the copy-source list. BindParentMenu then merges the database left menu with child rows read
 * from XML files into one flat table, binds it to gvMenu and ticks each row from the selected
 * group's stored rights, while per-node rules hide the boxes a node cannot use.
 * BindParentMenuForCopy shows another group's ticks in the same grid, and btnSave_Click writes
 * every grid row back under ddlGroup's group. UserAccess runs last, at PreRender, and decides
 * whether Save and Cancel show.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using Lorrerex.DBUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.eSolution.ePayroll.UserProfileSetup;
using System.Xml;

namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class N_MenuSetup : EPayrollBasePage
    {
        DataTable dtLeft = new DataTable();
        /// <summary>
        /// Rights rows of the group whose ticks are being applied. The bind methods fill it and
        /// then look up each grid row in it. Because it starts as an empty table on each request, a
        /// bind with no group selected changes no checkbox from its markup state.
        /// </summary>
        DataTable dtDb = new DataTable();
        /// <summary>
        /// Reused for every XML menu file in turn. Each assignment replaces the previous reader,
        /// and LoadMenuFromXMLFile then reads that file to its end.
        /// </summary>
        XmlTextReader reader = null;
        /// <summary>
        /// Set from the session or from ddlGroup in several handlers. A new page instance serves
        /// each request, so this starts empty on every postback and carries nothing between
        /// requests by itself.
        /// </summary>
        private string GroupID = string.Empty;
        private int _ShowDialog = 0;
        /// <summary>
        /// Lower-cased casual_batch_mapping setting, read on every request in Page_Load.
        /// BindParentMenu keeps casual report node 1070021 only when this equals "dep".
        /// </summary>
        private string batchSetupMapping = "";
        /// <summary>
        /// Lower-cased payslip_api setting, also read on every request. Payslip child node 100086
        /// is listed in either grid build only when this is exactly "1".
        /// </summary>
        private string isPayslipApi = string.Empty;
        /// <summary>
        /// Token passed to every UserBALClient call. Page_Load sets it on each request before any
        /// bind or event handler runs, so every method below can rely on it being assigned.
        /// </summary>
        AccessTokenDB accesstoken;


        public int ShowDialog
        {
            get { return _ShowDialog; }
            set { _ShowDialog = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the master page's new_menu link as pressed on every request. This assumes the
            // master page contains a control with that ID; a null result would fail on the
            // Attributes call.
            HtmlAnchor ancNew = (HtmlAnchor)this.Master.FindControl("new_menu");
            ancNew.Attributes.Add("class", "pressed");

            // Both setup values are read on every request, postbacks included, because the bind
            // methods called later from event handlers filter menu rows on them.
            BaseAdapter ba = new BaseAdapter();

            //* Check Batch or Mapping for Casual
            batchSetupMapping = ba.LoadSetupParam("casual_batch_mapping", "ePayroll").ToLower();
            isPayslipApi = ba.LoadSetupParam("payslip_api", "ePayroll").ToLower();

            accesstoken = GetAccessTokenDB();

            Session["boolMenu"] = true;
            // The dropdowns and the grid are bound only on the first request. On postbacks the
            // controls keep their posted and view state, and each event handler rebinds what it
            // needs.
            if (!IsPostBack)
            {
                GroupID = EPayrollSession.sGroupId;
                // BindDropdown must run first. BindDropdownForPopup reads ddlGroup.SelectedValue
                // to know which group to leave out of the copy list, and BindParentMenu reads it
                // to know whose rights to tick.
                BindDropdown();


                BindDropdownForPopup();

                BindParentMenu();

                // The copy button is offered only when a real group is selected, since
                // btnSave_Click stores copied ticks under ddlGroup's group. The blank first item
                // gives an empty SelectedValue and hides it.
                if (ddlGroup.SelectedValue == string.Empty)
                {
                    btnCopy.Visible = false;
                }
                else
                {
                    btnCopy.Visible = true;
                }
            }
            // Registered on every request, postbacks included, so the divCopy dialog stays
            // attached to btnCopy after each round trip and not only after the first load.
            JQueryDialog("divCopy", btnCopy.ID, "Select Role", 220, true, true
            , JQueryUIEffectShow.fade
            , JQueryUIEffectHide.fade);
        }

        /// <summary>
        /// Fills ddlGroup with the groups of the DEFAULT profile and preselects the session's
        /// group. The blank item is inserted at index 0 after binding, so real groups start at
        /// index 1 and an empty SelectedValue always means that no group is chosen.
        /// </summary>
        protected void BindDropdown()
        {
            UserBALClient userclient = new UserBALClient();
            DataSet ds = userclient.LoadProfile(accesstoken);

            ds = new DataSet();
            ds = userclient.LoadGroupMaster("DEFAULT", accesstoken);
            ddlGroup.DataSource = ds;
            ddlGroup.DataBind();

            ddlGroup.Items.Insert(0, new ListItem("", ""));


            // Prefers the session group, and the selection falls back to the blank item when that
            // value is not in the list. Example: a session group of "HR" that is missing from the
            // list gives SelectedValue "", so BindParentMenu ticks nothing and Page_Load hides
            // btnCopy.
            GroupID = (EPayrollSession.sGroupId != string.Empty) ? EPayrollSession.sGroupId : ddlGroup.SelectedValue;
            ddlGroup.SelectedValue = (ddlGroup.Items.FindByValue(GroupID) != null) ? GroupID : "";
        }

        /// <summary>
        /// Fills the copy-source list with the same groups but without a blank item. It then
        /// removes the group selected in ddlGroup, so a group is never offered as its own source.
        /// Callers rerun it whenever ddlGroup changes so that the removed item follows the
        /// selection.
        /// </summary>
        protected void BindDropdownForPopup()
        {
            UserBALClient userclient = new UserBALClient();
            DataSet ds = userclient.LoadProfile(accesstoken);
            ds = new DataSet();
            ds = userclient.LoadGroupMaster("DEFAULT", accesstoken);

            ddlCopy.DataSource = ds;
            ddlCopy.DataBind();
            if (ddlGroup.SelectedValue != string.Empty)
            {
                ddlCopy.Items.Remove(ddlCopy.Items.FindByValue(ddlGroup.SelectedValue));
            }
        }

        /// <summary>
        /// Builds the full menu grid and applies the selected group's rights. It loads the base
        /// menu, loads the XML child menus, interleaves them into one flat table, binds it, fetches
        /// the group's rights, and then walks gvMenu.Rows to set ticks, indentation, colours and
        /// per-node checkbox visibility. Save, cancel and group changes all call it again, so the
        /// grid always reflects stored data and never unsaved ticks.
        /// </summary>
        private void BindParentMenu()
        {
            DataTable dt = new DataTable();
            LeftMenuDataSet leftset = new LeftMenuDataSet();
            UserBALClient userclient = new UserBALClient();

            DataTable dtleft = new DataTable();
            // When EmsOnly is "1", the base menu is loaded with the EMP argument in place of
            // Admin. Both calls use the EPAYROLL menu set, and only Tables[0] of the result is
            // used.
            if (EPayrollSession.EmsOnly == "1")
            {
                dtleft = leftset.GetMenuDataSet("EMP", "Admin", "EPAYROLL").Tables[0]; 
            }
            else
            {
                dtleft = leftset.GetMenuDataSet("Admin", "Admin", "EPAYROLL").Tables[0];
            }

            // Drops node 10400 from the base menu before the merge. Select returns every matching
            // row, but only the first match is removed.
            DataRow[] rowleave = dtleft.Select("NODE_ID = 10400");
            if (rowleave.Length != 0)
            {
                dtleft.Rows.Remove(rowleave[0]);
            }

            // Each XML file yields a table with string columns ID, WORD, NODE_ID and PARENT_ID.
            // Inside LoadMenuFromXMLFile, rows are already filtered by session settings before
            // they reach the merge below.
            reader = new XmlTextReader(Server.MapPath("../UserProfileSetup/userprofile.xml"));
            DataTable dtuser = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../PayrollSetup/TabMap.xml"));
            DataTable dtpayrollsetup = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../PayrollSetup/payrollMenu.xml"));
            DataTable dtremuneration = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../CompanySetup/GlobalSettingTab.xml"));
            DataTable dtglobalsetting = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../CompanySetup/CompanyTab.xml"));
            DataTable dtcompany = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../Resources/XML/ExportImport/Main.xml"));
            DataTable dtExportImport = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../Resources/CasualMenu.xml"));
            DataTable dtcasualmenu = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../Resources/CasualReports.xml"));
            DataTable dtcasualreport = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../Resources/PayslipAccessRight.xml"));
            DataTable dtpayslipright = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../Resources/TabGlobal.xml"));
            DataTable DtGoberBal = LoadMenuFromXMLFile(reader);

            // These three tables stay empty unless Customize_Company matches. In that case the
            // loops for nodes 301000, 302000 and 303000 add no child rows, even when the base menu
            // holds those nodes.
            DataTable dtsas = new DataTable();
            DataTable dtsas1 = new DataTable();
            DataTable dtsas2 = new DataTable();
            if (EPayrollSession.Customize_Company == "SAS")
            {
                reader = new XmlTextReader(Server.MapPath("../Resources/SasSetup.xml"));
                dtsas = LoadMenuFromXMLFile(reader);

                reader = new XmlTextReader(Server.MapPath("../Resources/SasProcess.xml"));
                dtsas1 = LoadMenuFromXMLFile(reader);

                reader = new XmlTextReader(Server.MapPath("../Resources/SasReport.xml"));
                dtsas2 = LoadMenuFromXMLFile(reader);
            }

            // Loaded for every company. Its rows are merged under base node 6097 only.
            DataTable dtJobCosting = new DataTable();
            reader = new XmlTextReader(Server.MapPath("../Resources/JobCosting.xml"));
            dtJobCosting = LoadMenuFromXMLFile(reader);

            // The merged table types PARENT_ID, NODE_ID and ORDER_NO as Int32, so the strings
            // copied from the XML tables are converted on assignment and must be numeric text.
            // SUB_MENU stays a string because the formatting loop compares it as text.
            DataColumn myDataColumn1 = new DataColumn("WORD", typeof(string));
            DataColumn myDataColumn2 = new DataColumn("PARENT_ID", typeof(Int32));
            DataColumn myDataColumn3 = new DataColumn("NODE_ID", typeof(Int32));
            DataColumn myDataColumn4 = new DataColumn("ORDER_NO", typeof(Int32));
            DataColumn myDataColumn5 = new DataColumn("SUB_MENU", typeof(string));

            dt.Columns.Add(myDataColumn1);
            dt.Columns.Add(myDataColumn2);
            dt.Columns.Add(myDataColumn3);
            dt.Columns.Add(myDataColumn4);
            dt.Columns.Add(myDataColumn5);

            DataRow dr = null;
            // Each base row is copied with SUB_MENU "0" and is followed at once by the child rows
            // of its node. The grid order is therefore the base order with each submenu placed
            // right under its parent. Example: base rows 1030 then 1040 give 1030, its
            // GlobalSettingTab rows tagged "1030", then 1040, then its userprofile rows tagged
            // "1040".
            for (int i = 0; i < dtleft.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["WORD"] = dtleft.Rows[i]["WORD"];
                dr["PARENT_ID"] = dtleft.Rows[i]["PARENT_ID"];
                dr["NODE_ID"] = dtleft.Rows[i]["NODE_ID"];
                dr["ORDER_NO"] = dtleft.Rows[i]["ORDER_NO"];
                dr["SUB_MENU"] = "0";
                dt.Rows.Add(dr);

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "1040")
                {
                    for (int j = 0; j < dtuser.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtuser.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtuser.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtuser.Rows[j]["NODE_ID"];
                        // Child rows take ORDER_NO from the XML ID, the running counter that
                        // LoadMenuFromXMLFile assigns from 1. Order numbers therefore restart at 1
                        // for each XML file, not for each parent.
                        dr["ORDER_NO"] = dtuser.Rows[j]["ID"];
                        dr["SUB_MENU"] = "1040";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "5010")
                {
                    for (int j = 0; j < dtpayrollsetup.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtpayrollsetup.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtpayrollsetup.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtpayrollsetup.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtpayrollsetup.Rows[j]["ID"];
                        dr["SUB_MENU"] = "5010";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "5020")
                {
                    for (int j = 0; j < dtremuneration.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtremuneration.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtremuneration.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtremuneration.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtremuneration.Rows[j]["ID"];
                        dr["SUB_MENU"] = "5020";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "1030")
                {
                    for (int j = 0; j < dtglobalsetting.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtglobalsetting.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtglobalsetting.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtglobalsetting.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtglobalsetting.Rows[j]["ID"];
                        dr["SUB_MENU"] = "1030";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "1020")
                {
                    for (int j = 0; j < dtcompany.Rows.Count; j++)
                    {
                        // Hide Masters - Employment Type for Malaysia 
                        if (EPayrollSession.Country == "MALAYSIA" &&
                            dtcompany.Rows[j]["NODE_ID"].ToString() == "500012")
                        {
                            continue;
                        }

                        dr = dt.NewRow();
                        dr["WORD"] = dtcompany.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtcompany.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtcompany.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtcompany.Rows[j]["ID"];
                        dr["SUB_MENU"] = "1020";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "4180")
                {
                    for (int j = 0; j < dtExportImport.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtExportImport.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtExportImport.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtExportImport.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtExportImport.Rows[j]["ID"];
                        dr["SUB_MENU"] = "4180";

                        dt.Rows.Add(dr);
                    }
                }

                // Casual children are merged only when CasualLabourSystem is "1". Otherwise nodes
                // 70010 and 70020 still appear as base rows, but with no child rows under them.
                if (EPayrollSession.CasualLabourSystem == "1")
                {
                    if (dtleft.Rows[i]["NODE_ID"].ToString() == "70010")
                    {
                        for (int j = 0; j < dtcasualmenu.Rows.Count; j++)
                        {
                            dr = dt.NewRow();
                            dr["WORD"] = dtcasualmenu.Rows[j]["WORD"];
                            dr["PARENT_ID"] = dtcasualmenu.Rows[j]["PARENT_ID"];
                            dr["NODE_ID"] = dtcasualmenu.Rows[j]["NODE_ID"];
                            dr["ORDER_NO"] = dtcasualmenu.Rows[j]["ID"];
                            dr["SUB_MENU"] = "70010";

                            dt.Rows.Add(dr);
                        }
                    }

                    if (dtleft.Rows[i]["NODE_ID"].ToString() == "70020")
                    {
                        for (int j = 0; j < dtcasualreport.Rows.Count; j++)
                        {
                            dr = dt.NewRow();
                            dr["WORD"] = dtcasualreport.Rows[j]["WORD"];
                            dr["PARENT_ID"] = dtcasualreport.Rows[j]["PARENT_ID"];
                            dr["NODE_ID"] = dtcasualreport.Rows[j]["NODE_ID"];
                            dr["ORDER_NO"] = dtcasualreport.Rows[j]["ID"];
                            dr["SUB_MENU"] = "70020";
                            // The row is built before this test but is skipped unless
                            // casual_batch_mapping is "dep". With any other setting, report
                            // 1070021 never enters the grid, so btnSave_Click never writes a right
                            // for it.
                            if (batchSetupMapping != "dep" && dtcasualreport.Rows[j]["NODE_ID"].ToString().Trim() == "1070021")
                            {
                                continue;
                            }
                            dt.Rows.Add(dr);
                        }
                    }
                }

                // The same payslip rights list is attached under 10081 and under 10080, tagged
                // with whichever parent matched. If the base menu holds both nodes, each payslip
                // child appears twice, once with each SUB_MENU value.
                string rtr66 = dtleft.Rows[i]["NODE_ID"].ToString();
                if (rtr66 == "10081" || rtr66 == "10080")
                {
                    for (int k = 0; k < dtpayslipright.Rows.Count; k++)
                    {
                        // Each skip drops the row entirely. 100081 needs IsDirectPrint, 100082 to
                        // 100085 need TPayslip "1", and 100086 needs payslip_api "1". Example:
                        // IsDirectPrint true, TPayslip "0" and api "1" keep 100081 and 100086 but
                        // drop the four nodes between them.
                        if (EPayrollSession.IsDirectPrint == false
                            && dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100081")
                        {
                            continue;
                        }

                        // Condition to show/hide TPayslip Menu in Menu Setup Main Page
                        if(EPayrollSession.TPayslip != "1")
                        {
                            if (dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100082")
                            {
                                continue;
                            }
                            else if (dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100083")
                            {
                                continue;
                            }
                            else if (dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100084")
                            {
                                continue;
                            }
                            else if (dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100085")
                            {
                                continue;
                            }
                        }
                        if(isPayslipApi != "1" && dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100086")
                        {
                            continue;
                        }

                        dr = dt.NewRow();
                        dr["WORD"] = dtpayslipright.Rows[k]["WORD"];
                        dr["PARENT_ID"] = dtpayslipright.Rows[k]["PARENT_ID"];
                        dr["NODE_ID"] = dtpayslipright.Rows[k]["NODE_ID"];
                        dr["ORDER_NO"] = dtpayslipright.Rows[k]["ID"];
                        dr["SUB_MENU"] = rtr66;

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "4181")
                {
                    for (int j = 0; j < DtGoberBal.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = DtGoberBal.Rows[j]["WORD"];
                        dr["PARENT_ID"] = DtGoberBal.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = DtGoberBal.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = DtGoberBal.Rows[j]["ID"];
                        dr["SUB_MENU"] = "4181";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "301000")
                {
                    for (int j = 0; j < dtsas.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtsas.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtsas.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtsas.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtsas.Rows[j]["ID"];
                        // Unlike the fixed tags in the other blocks, SUB_MENU here is taken from
                        // the matched base node ID, which is always "301000" inside this branch.
                        dr["SUB_MENU"] = dtleft.Rows[i]["NODE_ID"].ToString();

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "302000")
                {
                    for (int j = 0; j < dtsas1.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtsas1.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtsas1.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtsas1.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtsas1.Rows[j]["ID"];
                        dr["SUB_MENU"] = dtleft.Rows[i]["NODE_ID"].ToString();

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "303000")
                {
                    for (int j = 0; j < dtsas2.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtsas2.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtsas2.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtsas2.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtsas2.Rows[j]["ID"];
                        dr["SUB_MENU"] = dtleft.Rows[i]["NODE_ID"].ToString();

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "6097")
                {
                    for (int j = 0; j < dtJobCosting.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtJobCosting.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtJobCosting.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtJobCosting.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtJobCosting.Rows[j]["ID"];
                        dr["SUB_MENU"] = "6097";

                        dt.Rows.Add(dr);
                    }
                }
            }

            // Binding happens before rights are loaded. The loop below reads each row back through
            // gvMenu.DataKeys, so the grid's DataKeyNames must include PARENT_ID, NODE_ID and
            // SUB_MENU, and ORDER_NO for btnSave_Click.
            gvMenu.DataSource = dt;
            gvMenu.DataBind();
            DataTable dtFlag = new DataTable();
            if (ddlGroup.SelectedValue != string.Empty)
            {
                // Rights are loaded for the DEFAULT profile, the same one btnSave_Click writes.
                // Table 0 holds the per-node rights. Table 1 holds approval flags and is read only
                // for Singapore, and only when the result has a second table.
                var groupDetail = userclient.LoadGroupProfileDetailByGroupIDAndProfileID(ddlGroup.SelectedValue, "DEFAULT", accesstoken);

                if (groupDetail != null && groupDetail.Tables.Count > 0)
                    dtDb = groupDetail.Tables[0];

                if (EPayrollSession.Country == "SINGAPORE")
                {
                    if (groupDetail != null && groupDetail.Tables.Count > 1)
                        dtFlag = groupDetail.Tables[1];
                }
            }

            string PARENTID = string.Empty;
            string NODEID = string.Empty;
            string SUBMENUID = string.Empty;
            // Any exception inside the loop ends it at that row and is discarded. Rows after the
            // failing one keep their default look and visibility, and the method still reaches its
            // Dispose calls.
            try
            {
                if (EPayrollSession.Country != "SINGAPORE")
                    lblApproval.Visible = false;

                // Cell indexes below follow one layout: 0 is the menu name, 1 Add, 2 Edit, 3 View,
                // 4 Delete and 5 the approval column. Each rule that hides a checkbox shades the
                // cell with the same index AntiqueWhite.
                for (int j = 0; j < gvMenu.Rows.Count; j++)
                {
                    PARENTID = gvMenu.DataKeys[j].Values["PARENT_ID"].ToString();
                    NODEID = gvMenu.DataKeys[j].Values["NODE_ID"].ToString();
                    SUBMENUID = gvMenu.DataKeys[j].Values["SUB_MENU"].ToString();

                    CheckBox chkGridAdd = (CheckBox)gvMenu.Rows[j].FindControl("chkGridAdd");
                    CheckBox chkGridEdit = (CheckBox)gvMenu.Rows[j].FindControl("chkGridEdit");
                    CheckBox chkGridView = (CheckBox)gvMenu.Rows[j].FindControl("chkGridView");
                    CheckBox chkGridDelete = (CheckBox)gvMenu.Rows[j].FindControl("chkGridDelete");
                    HtmlInputControl hdnId = (HtmlInputControl)gvMenu.Rows[j].FindControl("hdnId");

                    // Base rows get "H" plus their own node ID, and child rows get their parent's
                    // node ID, so a submenu and its parent share the same number. Example: base
                    // 5010 gets "H5010", and every TabMap.xml child merged under it gets "5010".
                    if (SUBMENUID == "0")
                    {
                        hdnId.Value = "H" + NODEID;
                    }
                    else
                    {
                        hdnId.Value = SUBMENUID;
                    }

                    if (dtDb != null && dtDb.Rows.Count > 0)
                    {

                        // Rights are matched on both PARENT_ID and NODE_ID after trimming the
                        // stored values, and the first match wins. On a match all four boxes are
                        // cleared first, and only "T" sets one. With no match the boxes keep their
                        // markup state. Example: ALLOW_ADD "T", ALLOW_EDIT "F", ALLOW_VIEW "T" and
                        // a null ALLOW_DELETE tick only Add and View.
                        DataRow drDb = dtDb.AsEnumerable().FirstOrDefault(x => x["PARENT_ID"].ToString().Trim() == PARENTID && x["NODE_ID"].ToString().Trim() == NODEID);
                        if (drDb != null)
                        {
                            chkGridAdd.Checked = false;
                            chkGridEdit.Checked = false;
                            chkGridView.Checked = false;
                            chkGridDelete.Checked = false;

                            if (drDb["ALLOW_ADD"].ToString() == "T") { chkGridAdd.Checked = true; }
                            if (drDb["ALLOW_EDIT"].ToString() == "T") { chkGridEdit.Checked = true; }
                            if (drDb["ALLOW_VIEW"].ToString() == "T") { chkGridView.Checked = true; }
                            if (drDb["ALLOW_DELETE"].ToString() == "T") { chkGridDelete.Checked = true; }
                        }
                    }

                    if (dtFlag != null && dtFlag.Rows.Count > 0)
                    {
                        // Approval flags are matched on node ID alone. The box is cleared before
                        // "T" sets it, and without a flag row it keeps its markup state.
                        DataRow drFlag = dtFlag.AsEnumerable().FirstOrDefault(x => x["NODEID"].ToString().Trim() == NODEID);
                        CheckBox chkApp = (CheckBox)gvMenu.Rows[j].FindControl("chkApproval");
                        if (drFlag != null)
                        {
                            chkApp.Checked = false;
                            if (drFlag["ISAUDITFORAPPROVAL"].ToString() == "T") { chkApp.Checked = true; }
                        }
                    }

                    // Rows with PARENT_ID "0" become section headers. Cells are removed from index
                    // 5 down to 1 so that each index still names the intended cell during removal.
                    // Afterwards the row holds only cell 0, so a later rule that reaches cells 1
                    // to 5 for such a row throws and ends the loop through the catch.
                    if (PARENTID == "0")
                    {
                        gvMenu.Rows[j].Cells[0].Attributes.Add("style", "padding-bottom:8px; padding-top:8px;");
                        gvMenu.Rows[j].Cells[0].HorizontalAlign = HorizontalAlign.Left;
                        gvMenu.Rows[j].Cells[0].BackColor = System.Drawing.Color.Bisque;
                        gvMenu.Rows[j].Cells[1].ColumnSpan = 5;

                        gvMenu.Rows[j].Cells.RemoveAt(5);
                        gvMenu.Rows[j].Cells.RemoveAt(4);
                        gvMenu.Rows[j].Cells.RemoveAt(3);
                        gvMenu.Rows[j].Cells.RemoveAt(2);
                        gvMenu.Rows[j].Cells.RemoveAt(1);

                        Image imgExpend = (Image)gvMenu.Rows[j].FindControl("imgExpend");
                        imgExpend.Visible = false;
                    }
                    else
                    {
                        // Non-header rows get a 20px indent and an arrow icon, and the menu icon
                        // in the name cell is hidden.
                        gvMenu.Rows[j].Cells[0].Attributes.Add("style", "padding-left:20px;");
                        Image imgMenu = (Image)gvMenu.Rows[j].FindControl("imgMenu");
                        imgMenu.Visible = false;
                        Image imgExpend = (Image)gvMenu.Rows[j].FindControl("imgExpend");
                        imgExpend.ImageUrl = "../Image/arrow_right-.png";
                    }
                    // Base nodes that own merged child rows are shaded Gainsboro across cells 0 to
                    // 4, marking them as parents of the indented rows that follow.
                    if (NODEID == "1040" || NODEID == "5010" ||
                        NODEID == "5020" || NODEID == "1030" ||
                        NODEID == "1020" || NODEID == "6097" ||
                        NODEID == "4180" || NODEID == "4181" ||
                        NODEID == "70010" || NODEID == "70020" || NODEID == "301000" || NODEID == "302000" || NODEID == "303000")
                    {
                        gvMenu.Rows[j].Cells[0].BackColor = System.Drawing.Color.Gainsboro;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.Gainsboro;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.Gainsboro;
                        gvMenu.Rows[j].Cells[3].BackColor = System.Drawing.Color.Gainsboro;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.Gainsboro;
                    }
                    // The payslip parents get the same shading only when direct print is on or
                    // TPayslip is "1", that is, when at least one of their optional children can
                    // be listed.
                    if (NODEID == "10081" || NODEID == "10080")
                    {
                        if (EPayrollSession.IsDirectPrint
                            || EPayrollSession.TPayslip == "1")
                        {
                            gvMenu.Rows[j].Cells[0].BackColor = System.Drawing.Color.Gainsboro;
                            gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.Gainsboro;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.Gainsboro;
                            gvMenu.Rows[j].Cells[3].BackColor = System.Drawing.Color.Gainsboro;
                            gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.Gainsboro;
                        }
                    }
                    // Child rows of merged submenus get a 40px indent that replaces the 20px style
                    // set above, and the expand icon replaces the arrow.
                    if (SUBMENUID == "1040" || SUBMENUID == "5010" ||
                        SUBMENUID == "5020" || SUBMENUID == "1030" ||
                        SUBMENUID == "1020" || SUBMENUID == "6097" ||
                        SUBMENUID == "4180" || SUBMENUID == "4181" ||
                        SUBMENUID == "70010" || SUBMENUID == "70020" || SUBMENUID == "301000" || SUBMENUID == "302000" || SUBMENUID == "303000")
                    {
                        gvMenu.Rows[j].Cells[0].Attributes.Add("style", "padding-left:40px;");
                        Image imgExpend = (Image)gvMenu.Rows[j].FindControl("imgExpend");
                        imgExpend.ImageUrl = "../Image/expand.gif";
                    }

                    if (SUBMENUID == "10081" || SUBMENUID == "10080")
                    {
                        gvMenu.Rows[j].Cells[0].Attributes.Add("style", "padding-left:40px;");
                        Image imgExpend = (Image)gvMenu.Rows[j].FindControl("imgExpend");
                        imgExpend.ImageUrl = "../Image/expand.gif";
                    }

                    // For these nodes, Add and Delete are hidden and their cells shaded, while
                    // Edit and View stay available.
                    if (NODEID == "100011" || NODEID == "100013" ||
                        NODEID == "100012" || NODEID == "100013" ||
                        NODEID == "300010" || NODEID == "300011" ||
                        NODEID == "300013" || NODEID == "300014" ||
                        NODEID == "200017" || NODEID == "200016" ||
                        NODEID == "200018" || NODEID == "400011" ||
                        NODEID == "400013" || NODEID == "500011" ||
                        NODEID == "2055" || NODEID == "3036" ||
                        NODEID == "2050" || NODEID == "3010" ||
                        NODEID == "3020" || NODEID == "2041" ||
                        NODEID == "2042" || NODEID == "18039")
                    {
                        chkGridAdd.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // These two also lose View, which leaves Edit as their only box.
                    if (NODEID == "100011" || NODEID == "100013")
                    {
                        chkGridView.Visible = false;
                        gvMenu.Rows[j].Cells[3].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // The nodes in this list keep only the View box: Add, Edit and Delete are
                    // hidden, and cells 1, 2 and 4 are shaded. Many blocks below apply the same
                    // view-only pattern to other node sets. The rules add up, and a node listed in
                    // several blocks gets the same changes again; no rule in this method shows a
                    // box again once it is hidden.
                    if (NODEID == "100080" || NODEID == "100081" ||
                        NODEID == "100082" || NODEID == "100083" ||
                        NODEID == "100084" || NODEID == "100085" ||
                        NODEID == "100086" || NODEID == "4030" ||
                        NODEID == "4175" || NODEID == "4176" ||
                        NODEID == "14080" || NODEID == "4181" ||
                        NODEID == "1002010" || NODEID == "1002020" ||
                        NODEID == "1002030" || NODEID == "6025" ||
                        NODEID == "4179" || NODEID == "10501" ||
                        NODEID == "10502" || NODEID == "10503" ||
                        NODEID == "2015" || NODEID == "4185" ||
                        NODEID == "4192" || NODEID == "2072" || NODEID == "11160")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // For these three nodes, Add and Delete are hidden, while Edit and View
                    // remain.
                    if (NODEID == "100014" || NODEID == "2810" || NODEID == "2812")
                    {
                        chkGridAdd.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // A PARENTID of 10080000 makes every child of that parent view-only, whatever
                    // its node ID, alongside the listed nodes.
                    if (NODEID == "6070" || NODEID == "6015" ||
                        NODEID == "6040" || NODEID == "6050" ||
                        NODEID == "6060" || NODEID == "6080" ||
                        NODEID == "6090" || NODEID == "6095" ||
                        NODEID == "6097" || PARENTID == "10080000" || NODEID == "11065")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // Only Edit is hidden here, so Add, View and Delete remain available for these
                    // nodes.
                    if (NODEID == "6010" || NODEID == "6020" || NODEID == "6030")
                    {
                        chkGridEdit.Visible = false;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // These nodes keep only the Edit box; Add, Delete and View are hidden.
                    if (NODEID == "60010" || NODEID == "60020" || NODEID == "60030")
                    {
                        chkGridAdd.Visible = false;
                        chkGridDelete.Visible = false;
                        chkGridView.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[3].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // These three nodes are view-only only for the LORREVEX company.
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        if (NODEID == "2110" || NODEID == "2115" || NODEID == "2116")
                        {
                            chkGridAdd.Visible = false;
                            chkGridEdit.Visible = false;
                            chkGridDelete.Visible = false;
                            gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        }
                    }

                    // In Singapore, the approval box shows only on rows under parents 1005010 or
                    // 3005020 and on nodes 5010 and 5020, and then only when EmsApproval is "Y".
                    // btnSave_Click records approval only for the two parents. Outside Singapore
                    // the box is always hidden.
                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        CheckBox chkApp = (CheckBox)gvMenu.Rows[j].FindControl("chkApproval");
                        if (PARENTID != "1005010" && PARENTID != "3005020" && NODEID != "5010" && NODEID != "5020")
                        {
                            chkApp.Visible = false;
                        }
                        if (NODEID == "5010" || NODEID == "5020")
                            gvMenu.Rows[j].Cells[5].BackColor = System.Drawing.Color.Gainsboro;
                        if (EPayrollSession.EmsApproval != "Y")
                        {
                            chkApp.Visible = false;
                        }
                    }
                    else
                    {
                        CheckBox chkApp = (CheckBox)gvMenu.Rows[j].FindControl("chkApproval");
                        chkApp.Visible = false;
                    }

                    // These four nodes are view-only. Node 5030 also has View forced on and
                    // disabled, so it always displays as ticked, whatever its stored value.
                    if (NODEID == "5015" || NODEID == "5030" || NODEID == "5040" || NODEID == "5035")
                    {
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        if (NODEID == "5030")
                        {
                            chkGridView.Enabled = false;
                            chkGridView.Checked = true;
                        }
                    }

                    if (NODEID == "20010" || NODEID == "20020" ||
                        NODEID == "20030" || NODEID == "20040" ||
                        NODEID == "20050" || NODEID == "20060" ||
                        NODEID == "20080" || NODEID == "20090" ||
                        NODEID == "20150" || NODEID == "20110" ||
                        NODEID == "20115" || NODEID == "20105" || NODEID == "20100")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "8010" || NODEID == "8015" ||
                        NODEID == "8020" || NODEID == "8030" ||
                        NODEID == "8031" || NODEID == "8040" ||
                        NODEID == "8050" || NODEID == "8080" || NODEID == "8090")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "9010" || NODEID == "9020" || NODEID == "6605" || NODEID == "6615" || NODEID == "6620" || NODEID == "6625")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // Script Module Menu Settings
                    if (NODEID == "10010" || NODEID == "10020" ||
                        NODEID == "10030" || NODEID == "10035" ||
                        NODEID == "10040" || NODEID == "10050" ||
                        NODEID == "10060" || NODEID == "10070" ||
                        NODEID == "10080" || NODEID == "10083" ||
                        NODEID == "10090" || NODEID == "10100" ||
                        NODEID == "10091" ||
                        NODEID == "1070020" || NODEID == "1070022" ||
                        NODEID == "1070024" || NODEID == "1070012" ||
                        NODEID == "1070021" || NODEID == "1070014" ||
                        NODEID == "1070016" || NODEID == "1070026" ||
                        NODEID == "10081" || NODEID == "10080" ||
                        NODEID == "10041" || NODEID == "10082" ||
                        NODEID == "10091" || NODEID == "10200" ||
                        NODEID == "10075" || NODEID == "10300" ||
                        NODEID == "10400" ||
                        NODEID == "10025" || NODEID == "10095" ||
                        NODEID == "10600" || NODEID == "10390" ||
                        NODEID == "301001" || NODEID == "301002" ||
                        NODEID == "301003" || NODEID == "302001" ||
                        NODEID == "302002" || NODEID == "302003" ||
                        NODEID == "302004" || NODEID == "303001" ||
                        NODEID == "303002" || NODEID == "303003" ||
                        NODEID == "303004" || NODEID == "303005")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "11010" || NODEID == "11020" ||
                        NODEID == "11030" || NODEID == "11040" ||
                        NODEID == "11050" || NODEID == "11060" ||
                        NODEID == "11070" || NODEID == "11080" ||
                        NODEID == "11090" || NODEID == "11100" ||
                        NODEID == "11110" || NODEID == "11120" ||
                        NODEID == "11130" || NODEID == "11140" ||
                        NODEID == "11150" || NODEID == "11155" ||
                        NODEID == "11170" ||
                        NODEID == "11035" || NODEID == "11380")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "12010" || NODEID == "12020" ||
                        NODEID == "12025" || NODEID == "12030" ||
                        NODEID == "13011" || NODEID == "12015" ||
                        NODEID == "12012" || NODEID == "12050" ||
                        NODEID == "12040" || NODEID == "12060")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "13010" || NODEID == "13020" ||
                        NODEID == "13030" || NODEID == "13040" ||
                        NODEID == "13050" || NODEID == "13060" ||
                        NODEID == "13070" || NODEID == "13080" ||
                        NODEID == "13090" || NODEID == "13095" ||
                        NODEID == "13110" ||
                        NODEID == "13120" || NODEID == "13130" ||
                        NODEID == "13140" || NODEID == "13150" ||
                        NODEID == "13160" || NODEID == "13170" ||
                        NODEID == "13180" || NODEID == "13190" ||
                        NODEID == "13210" || NODEID == "13220" ||
                        NODEID == "13230" || NODEID == "13240" ||
                        NODEID == "13250" || NODEID == "13260" ||
                        NODEID == "13270" || NODEID == "13221" ||
                        NODEID == "13310" || NODEID == "13320" ||
                        NODEID == "13330" || NODEID == "13340" ||
                        NODEID == "13350" || NODEID == "13360" ||
                        NODEID == "13370" || NODEID == "13380" ||
                        NODEID == "13390" || NODEID == "13395" ||
                        NODEID == "13396" || NODEID == "13410" ||
                        NODEID == "13510" || NODEID == "13520" ||
                        NODEID == "13530" || NODEID == "13540" ||
                        NODEID == "13053" || NODEID == "13052" ||
                        NODEID == "13051" || NODEID == "13032" ||
                        NODEID == "13031" || NODEID == "13041" ||
                        NODEID == "13075" ||
                        NODEID == "13061" || NODEID == "13395")
                    {
                        // Within this set, 13380 loses only Edit, and 13530 becomes view-only like
                        // the rest. 13510 is left untouched even though it is listed, and every
                        // other node in the list becomes view-only.
                        if (NODEID == "13380")
                        {
                            chkGridEdit.Visible = false;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        }
                        else if (NODEID == "13530")
                        {
                            chkGridAdd.Visible = false;
                            chkGridEdit.Visible = false;
                            chkGridDelete.Visible = false;
                            gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        }
                        else if (NODEID != "13510")
                        {
                            chkGridAdd.Visible = false;
                            chkGridEdit.Visible = false;
                            chkGridDelete.Visible = false;
                            gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        }
                    }

                    if (NODEID == "14010" || NODEID == "14020" ||
                        NODEID == "14030" || NODEID == "14040" ||
                        NODEID == "14050" || NODEID == "14060" ||
                        NODEID == "14070" || NODEID == "4062" ||
                        NODEID == "4061")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "15010" || NODEID == "15020" ||
                        NODEID == "15040")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "13610" || NODEID == "13620" ||
                        NODEID == "13630" || NODEID == "13640")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "16010" || NODEID == "16020")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "17010" || NODEID == "17020" ||
                        NODEID == "17030" || NODEID == "17055" ||
                        NODEID == "4182" || NODEID == "17060" ||
                        NODEID == "17061" || NODEID == "17100" ||
                        NODEID == "17062" || NODEID == "17063" ||
                        NODEID == "17040" || NODEID == "17070" ||
                        NODEID == "17090" || NODEID == "17300")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // Node 4183 loses only Add; Edit, View and Delete stay.
                    if (NODEID == "4183")
                    {
                        chkGridAdd.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "30010" || NODEID == "30020")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "19010")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "21100" || NODEID == "21110")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "18010" || NODEID == "18100" ||
                        NODEID == "18900" || NODEID == "18040" ||
                        NODEID == "18050" || NODEID == "80010" ||
                        NODEID == "80015" || NODEID == "85010" ||
                        NODEID == "85015" || NODEID == "85020" ||
                        NODEID == "85030")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // Node 1050 is made view-only and then either kept or hidden. It stays visible
                    // only when the DefaultCompany app setting exists, trims to "MASTERDB" and
                    // equals the logged-in company; continue then skips the parent rule below for
                    // this row. Otherwise the row is hidden but stays in gvMenu.Rows, so
                    // btnSave_Click still writes a right for it.
                    if (NODEID == "1050")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        if (ConfigurationManager.AppSettings["DefaultCompany"] != null && ConfigurationManager.AppSettings["DefaultCompany"].ToString().Trim() == "MASTERDB" && LoginSession.Company == ConfigurationManager.AppSettings["DefaultCompany"].ToString().Trim())
                        {
                            continue;
                        }
                        else
                        {
                            gvMenu.Rows[j].Visible = false;
                        }
                    }

                    // Children of these parent IDs are view-only regardless of their node ID.
                    if (PARENTID == "200000" || PARENTID == "210000" || PARENTID == "220000" || PARENTID == "230000" ||
                        PARENTID == "200001" || PARENTID == "300000")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }
                }
            }
            catch (Exception)
            {
            }


            dtuser.Dispose();
            dtpayrollsetup.Dispose();
            dtremuneration.Dispose();
            dtglobalsetting.Dispose();
            dtcompany.Dispose();
            dtExportImport.Dispose();
            dtpayslipright.Dispose();
            dtleft.Dispose();
        }

        /// <summary>
        /// Rebuilds the grid like BindParentMenu but takes the ticks from the group chosen in
        /// ddlCopy, while ddlGroup still names the target group. Nothing is written here. The
        /// copied ticks become the target's rights only when btnSave_Click runs, because it saves
        /// every row under ddlGroup's value. The merge and rule lists differ from BindParentMenu in
        /// places, so this view can hide or show different boxes for some nodes.
        /// </summary>
        private void BindParentMenuForCopy()
        {
            DataTable dt = new DataTable();
            LeftMenuDataSet leftset = new LeftMenuDataSet();
            UserBALClient userclient = new UserBALClient();

            // Always uses the Admin base menu and keeps node 10400, with neither the EmsOnly
            // switch nor the removal done in BindParentMenu.
            DataTable dtleft = leftset.GetMenuDataSet("Admin", "Admin", "EPAYROLL").Tables[0];

            reader = new XmlTextReader(Server.MapPath("../UserProfileSetup/userprofile.xml"));
            DataTable dtuser = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../PayrollSetup/TabMap.xml"));
            DataTable dtpayrollsetup = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../PayrollSetup/payrollMenu.xml"));
            DataTable dtremuneration = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../CompanySetup/GlobalSettingTab.xml"));
            DataTable dtglobalsetting = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../CompanySetup/CompanyTab.xml"));
            DataTable dtcompany = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../Resources/XML/ExportImport/Main.xml"));
            DataTable dtExportImport = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../Resources/CasualMenu.xml"));
            DataTable dtcasualmenu = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../Resources/CasualReports.xml"));
            DataTable dtcasualreport = LoadMenuFromXMLFile(reader);
            reader = new XmlTextReader(Server.MapPath("../Resources/PayslipAccessRight.xml"));
            // No TabGlobal or JobCosting file is loaded here, so nodes 4181 and 6097 get no child
            // rows in this view.
            DataTable dtpayslipright = LoadMenuFromXMLFile(reader);

            DataTable dtsas = new DataTable();
            DataTable dtsas1 = new DataTable();
            DataTable dtsas2 = new DataTable();
            if (EPayrollSession.Customize_Company == "SAS")
            {
                reader = new XmlTextReader(Server.MapPath("../Resources/SasSetup.xml"));
                dtsas = LoadMenuFromXMLFile(reader);

                reader = new XmlTextReader(Server.MapPath("../Resources/SasProcess.xml"));
                dtsas1 = LoadMenuFromXMLFile(reader);

                reader = new XmlTextReader(Server.MapPath("../Resources/SasReport.xml"));
                dtsas2 = LoadMenuFromXMLFile(reader);
            }

            DataColumn myDataColumn1 = new DataColumn("WORD", typeof(string));
            DataColumn myDataColumn2 = new DataColumn("PARENT_ID", typeof(Int32));
            DataColumn myDataColumn3 = new DataColumn("NODE_ID", typeof(Int32));
            DataColumn myDataColumn4 = new DataColumn("ORDER_NO", typeof(Int32));
            DataColumn myDataColumn5 = new DataColumn("SUB_MENU", typeof(string));

            dt.Columns.Add(myDataColumn1);
            dt.Columns.Add(myDataColumn2);
            dt.Columns.Add(myDataColumn3);
            dt.Columns.Add(myDataColumn4);
            dt.Columns.Add(myDataColumn5);

            DataRow dr = null;
            for (int i = 0; i < dtleft.Rows.Count; i++)
            {
                dr = dt.NewRow();
                dr["WORD"] = dtleft.Rows[i]["WORD"];
                dr["PARENT_ID"] = dtleft.Rows[i]["PARENT_ID"];
                dr["NODE_ID"] = dtleft.Rows[i]["NODE_ID"];
                dr["ORDER_NO"] = dtleft.Rows[i]["ORDER_NO"];
                dr["SUB_MENU"] = "0";
                dt.Rows.Add(dr);

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "1040")
                {
                    for (int j = 0; j < dtuser.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtuser.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtuser.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtuser.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtuser.Rows[j]["ID"];
                        dr["SUB_MENU"] = "1040";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "5010")
                {
                    for (int j = 0; j < dtpayrollsetup.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtpayrollsetup.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtpayrollsetup.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtpayrollsetup.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtpayrollsetup.Rows[j]["ID"];
                        dr["SUB_MENU"] = "5010";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "5020")
                {
                    for (int j = 0; j < dtremuneration.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtremuneration.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtremuneration.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtremuneration.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtremuneration.Rows[j]["ID"];
                        dr["SUB_MENU"] = "5020";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "1030")
                {
                    for (int j = 0; j < dtglobalsetting.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtglobalsetting.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtglobalsetting.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtglobalsetting.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtglobalsetting.Rows[j]["ID"];
                        dr["SUB_MENU"] = "1030";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "1020")
                {
                    // The Malaysia skip of node 500012 used in BindParentMenu is not applied here,
                    // so that child row is listed for any country.
                    for (int j = 0; j < dtcompany.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtcompany.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtcompany.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtcompany.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtcompany.Rows[j]["ID"];
                        dr["SUB_MENU"] = "1020";

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "4180")
                {
                    for (int j = 0; j < dtExportImport.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtExportImport.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtExportImport.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtExportImport.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtExportImport.Rows[j]["ID"];
                        dr["SUB_MENU"] = "4180";

                        dt.Rows.Add(dr);
                    }
                }

                if (EPayrollSession.CasualLabourSystem == "1")
                {
                    if (dtleft.Rows[i]["NODE_ID"].ToString() == "70010")
                    {
                        for (int j = 0; j < dtcasualmenu.Rows.Count; j++)
                        {
                            dr = dt.NewRow();
                            dr["WORD"] = dtcasualmenu.Rows[j]["WORD"];
                            dr["PARENT_ID"] = dtcasualmenu.Rows[j]["PARENT_ID"];
                            dr["NODE_ID"] = dtcasualmenu.Rows[j]["NODE_ID"];
                            dr["ORDER_NO"] = dtcasualmenu.Rows[j]["ID"];
                            dr["SUB_MENU"] = "70010";

                            dt.Rows.Add(dr);
                        }
                    }

                    if (dtleft.Rows[i]["NODE_ID"].ToString() == "70020")
                    {
                        // No casual_batch_mapping filter applies here, so report 1070021 is kept
                        // whenever the casual labour system is on.
                        for (int j = 0; j < dtcasualreport.Rows.Count; j++)
                        {
                            dr = dt.NewRow();
                            dr["WORD"] = dtcasualreport.Rows[j]["WORD"];
                            dr["PARENT_ID"] = dtcasualreport.Rows[j]["PARENT_ID"];
                            dr["NODE_ID"] = dtcasualreport.Rows[j]["NODE_ID"];
                            dr["ORDER_NO"] = dtcasualreport.Rows[j]["ID"];
                            dr["SUB_MENU"] = "70020";
                            dt.Rows.Add(dr);
                        }
                    }
                }

                string trt43 = dtleft.Rows[i]["NODE_ID"].ToString();
                if (trt43 == "10081" || trt43 == "10080")
                {
                    for (int k = 0; k < dtpayslipright.Rows.Count; k++)
                    {
                        if (EPayrollSession.IsDirectPrint == false
                            && dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100081")
                        {
                            continue;
                        }

                        // Condition to show/hide TPayslip Menu in Menu Setup Main Page
                        if (EPayrollSession.TPayslip != "1")
                        {
                            if (dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100082")
                            {
                                continue;
                            }
                            else if (dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100083")
                            {
                                continue;
                            }
                            else if (dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100084")
                            {
                                continue;
                            }
                            else if (dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100085")
                            {
                                continue;
                            }
                        }
                        if (isPayslipApi != "1" && dtpayslipright.Rows[k]["NODE_ID"].ToString() == "100086")
                        {
                            continue;
                        }

                        dr = dt.NewRow();
                        dr["WORD"] = dtpayslipright.Rows[k]["WORD"];
                        dr["PARENT_ID"] = dtpayslipright.Rows[k]["PARENT_ID"];
                        dr["NODE_ID"] = dtpayslipright.Rows[k]["NODE_ID"];
                        dr["ORDER_NO"] = dtpayslipright.Rows[k]["ID"];
                        dr["SUB_MENU"] = trt43;

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "301000")
                {
                    for (int j = 0; j < dtsas.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtsas.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtsas.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtsas.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtsas.Rows[j]["ID"];
                        dr["SUB_MENU"] = dtleft.Rows[i]["NODE_ID"].ToString();

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "302000")
                {
                    for (int j = 0; j < dtsas1.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtsas1.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtsas1.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtsas1.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtsas1.Rows[j]["ID"];
                        dr["SUB_MENU"] = dtleft.Rows[i]["NODE_ID"].ToString();

                        dt.Rows.Add(dr);
                    }
                }

                if (dtleft.Rows[i]["NODE_ID"].ToString() == "303000")
                {
                    for (int j = 0; j < dtsas2.Rows.Count; j++)
                    {
                        dr = dt.NewRow();
                        dr["WORD"] = dtsas2.Rows[j]["WORD"];
                        dr["PARENT_ID"] = dtsas2.Rows[j]["PARENT_ID"];
                        dr["NODE_ID"] = dtsas2.Rows[j]["NODE_ID"];
                        dr["ORDER_NO"] = dtsas2.Rows[j]["ID"];
                        dr["SUB_MENU"] = dtleft.Rows[i]["NODE_ID"].ToString();

                        dt.Rows.Add(dr);
                    }
                }
            }

            gvMenu.DataSource = dt;
            gvMenu.DataBind();

            string profile = ddlCopy.SelectedValue;
            string profilename = ddlCopy.SelectedItem.Text;

            // Ticks come from ddlCopy's group, and Tables[0] is read directly. No approval flags
            // are loaded, and the approval box is not touched below, so it keeps its markup state
            // and visibility in this view.
            if (ddlCopy.SelectedValue != string.Empty)
            {
                dtDb = userclient.LoadGroupProfileDetailByGroupIDAndProfileID(
                    ddlCopy.SelectedValue, "DEFAULT", accesstoken).Tables[0];
            }

            string PARENTID = string.Empty;
            string NODEID = string.Empty;
            string SUBMENUID = string.Empty;
            try
            {
                for (int j = 0; j < gvMenu.Rows.Count; j++)
                {
                    PARENTID = gvMenu.DataKeys[j].Values["PARENT_ID"].ToString();
                    NODEID = gvMenu.DataKeys[j].Values["NODE_ID"].ToString();
                    SUBMENUID = gvMenu.DataKeys[j].Values["SUB_MENU"].ToString();

                    CheckBox chkGridAdd = (CheckBox)gvMenu.Rows[j].FindControl("chkGridAdd");
                    CheckBox chkGridEdit = (CheckBox)gvMenu.Rows[j].FindControl("chkGridEdit");
                    CheckBox chkGridView = (CheckBox)gvMenu.Rows[j].FindControl("chkGridView");
                    CheckBox chkGridDelete = (CheckBox)gvMenu.Rows[j].FindControl("chkGridDelete");
                    HtmlInputControl hdnId = (HtmlInputControl)gvMenu.Rows[j].FindControl("hdnId");

                    if (SUBMENUID == "0")
                    {
                        hdnId.Value = "H" + NODEID;
                    }
                    else
                    {
                        hdnId.Value = SUBMENUID;
                    }

                    if (dtDb != null && dtDb.Rows.Count > 0)
                    {
                        DataRow drDb = dtDb.AsEnumerable().FirstOrDefault(x => x["PARENT_ID"].ToString().Trim() == PARENTID && x["NODE_ID"].ToString().Trim() == NODEID);
                        if (drDb != null)
                        {
                            chkGridAdd.Checked = false;
                            chkGridEdit.Checked = false;
                            chkGridView.Checked = false;
                            chkGridDelete.Checked = false;

                            if (drDb["ALLOW_ADD"].ToString() == "T") { chkGridAdd.Checked = true; }
                            if (drDb["ALLOW_EDIT"].ToString() == "T") { chkGridEdit.Checked = true; }
                            if (drDb["ALLOW_VIEW"].ToString() == "T") { chkGridView.Checked = true; }
                            if (drDb["ALLOW_DELETE"].ToString() == "T") { chkGridDelete.Checked = true; }
                        }
                    }

                    // Header, indentation and icon handling here follows the same steps as in
                    // BindParentMenu, including the removal of cells 1 to 5 from header rows.
                    if (PARENTID == "0")
                    {
                        gvMenu.Rows[j].Cells[0].Attributes.Add("style", "padding-bottom:8px; padding-top:8px;");
                        gvMenu.Rows[j].Cells[0].HorizontalAlign = HorizontalAlign.Left;
                        gvMenu.Rows[j].Cells[0].BackColor = System.Drawing.Color.Bisque;
                        gvMenu.Rows[j].Cells[1].ColumnSpan = 5;

                        gvMenu.Rows[j].Cells.RemoveAt(5);
                        gvMenu.Rows[j].Cells.RemoveAt(4);
                        gvMenu.Rows[j].Cells.RemoveAt(3);
                        gvMenu.Rows[j].Cells.RemoveAt(2);
                        gvMenu.Rows[j].Cells.RemoveAt(1);

                        Image imgExpend = (Image)gvMenu.Rows[j].FindControl("imgExpend");
                        imgExpend.Visible = false;
                    }
                    else
                    {
                        gvMenu.Rows[j].Cells[0].Attributes.Add("style", "padding-left:20px;");
                        Image imgMenu = (Image)gvMenu.Rows[j].FindControl("imgMenu");
                        imgMenu.Visible = false;
                        Image imgExpend = (Image)gvMenu.Rows[j].FindControl("imgExpend");
                        imgExpend.ImageUrl = "../Image/arrow_right-.png";
                    }
                    if (NODEID == "1040" || NODEID == "5010" ||
                        NODEID == "5020" || NODEID == "1030" ||
                        NODEID == "1020" || NODEID == "6097" ||
                        NODEID == "4180" || NODEID == "4181" ||
                        NODEID == "70010" || NODEID == "70020" || NODEID == "301000" || NODEID == "302000" || NODEID == "303000")
                    {
                        gvMenu.Rows[j].Cells[0].BackColor = System.Drawing.Color.Gainsboro;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.Gainsboro;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.Gainsboro;
                        gvMenu.Rows[j].Cells[3].BackColor = System.Drawing.Color.Gainsboro;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.Gainsboro;
                    }

                    if (NODEID == "10081" || NODEID == "10080")
                    {
                        if (EPayrollSession.IsDirectPrint
                            || EPayrollSession.TPayslip == "1")
                        {
                            gvMenu.Rows[j].Cells[0].BackColor = System.Drawing.Color.Gainsboro;
                            gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.Gainsboro;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.Gainsboro;
                            gvMenu.Rows[j].Cells[3].BackColor = System.Drawing.Color.Gainsboro;
                            gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.Gainsboro;
                        }
                    }

                    if (SUBMENUID == "1040" || SUBMENUID == "5010" ||
                        SUBMENUID == "5020" || SUBMENUID == "1030" ||
                        SUBMENUID == "1020" || SUBMENUID == "6097" ||
                        SUBMENUID == "4180" || SUBMENUID == "4181" ||
                        SUBMENUID == "70010" || SUBMENUID == "70020" || SUBMENUID == "301000" || SUBMENUID == "302000" || SUBMENUID == "303000")
                    {
                        gvMenu.Rows[j].Cells[0].Attributes.Add("style", "padding-left:40px;");
                        Image imgExpend = (Image)gvMenu.Rows[j].FindControl("imgExpend");
                        imgExpend.ImageUrl = "../Image/expand.gif";
                    }

                    if (SUBMENUID == "10081" || SUBMENUID == "10080")
                    {
                        gvMenu.Rows[j].Cells[0].Attributes.Add("style", "padding-left:40px;");
                        Image imgExpend = (Image)gvMenu.Rows[j].FindControl("imgExpend");
                        imgExpend.ImageUrl = "../Image/expand.gif";
                    }

                    // This list leaves out 100011 and 18039. The view-only list that follows adds
                    // 100013, so 100013 ends up with only View here, while BindParentMenu leaves
                    // it with only Edit.
                    if (NODEID == "100012" || NODEID == "100013" ||
                        NODEID == "300010" || NODEID == "300011" ||
                        NODEID == "300013" || NODEID == "300014" ||
                        NODEID == "200017" || NODEID == "200016" ||
                        NODEID == "200018" || NODEID == "400011" ||
                        NODEID == "400013" || NODEID == "500011" ||
                        NODEID == "2055" || NODEID == "3036" ||
                        NODEID == "2050" || NODEID == "3010" ||
                        NODEID == "3020" || NODEID == "2041" || NODEID == "2042")
                    {
                        chkGridAdd.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // Nodes here are view-only, a narrower list than the matching block in
                    // BindParentMenu.
                    if (NODEID == "100013" || NODEID == "100080" ||
                        NODEID == "100081" || NODEID == "100082" ||
                        NODEID == "100083" || NODEID == "100084" ||
                        NODEID == "100085" || NODEID == "100086" ||
                        NODEID == "4030" || NODEID == "4175" ||
                        NODEID == "14080" || NODEID == "6025" ||
                        NODEID == "4179" || NODEID == "2015")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "100014")
                    {
                        chkGridAdd.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "6070" || NODEID == "6015" ||
                        NODEID == "6040" || NODEID == "6050" ||
                        NODEID == "6060" || NODEID == "6097" || PARENTID == "10080000" || NODEID == "11065")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "6010" || NODEID == "6020" || NODEID == "6030")
                    {
                        chkGridEdit.Visible = false;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "60010" || NODEID == "60020" || NODEID == "60030")
                    {
                        chkGridAdd.Visible = false;
                        chkGridDelete.Visible = false;
                        chkGridView.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[3].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        if (NODEID == "2110" || NODEID == "2115" || NODEID == "2116")
                        {
                            chkGridAdd.Visible = false;
                            chkGridEdit.Visible = false;
                            chkGridDelete.Visible = false;
                            gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        }
                    }

                    if (NODEID == "5015" || NODEID == "5030" || NODEID == "5040" || NODEID == "5035")
                    {
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;

                        if (NODEID == "5030")
                        {
                            chkGridView.Enabled = false;
                            chkGridView.Checked = true;
                        }
                    }

                    if (NODEID == "20010" || NODEID == "20020" ||
                        NODEID == "20030" || NODEID == "20040" ||
                        NODEID == "20050" || NODEID == "20060" ||
                        NODEID == "20080" || NODEID == "20090" ||
                        NODEID == "20150" || NODEID == "20110" ||
                        NODEID == "20115" || NODEID == "20105" || NODEID == "20100")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "8010" || NODEID == "8015" ||
                        NODEID == "8020" || NODEID == "8030" ||
                        NODEID == "8031" || NODEID == "8040" ||
                        NODEID == "8050" || NODEID == "8080" || NODEID == "8090")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "9010" || NODEID == "9020")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }
                    // Script Module Menu Settings
                    if (NODEID == "10010" || NODEID == "10020" ||
                        NODEID == "10030" || NODEID == "10035" ||
                        NODEID == "10040" || NODEID == "10050" ||
                        NODEID == "10060" || NODEID == "10070" ||
                        NODEID == "10080" ||
                        NODEID == "10090" || NODEID == "10100" ||
                        NODEID == "10091" ||
                        NODEID == "1070020" || NODEID == "1070022" ||
                        NODEID == "1070024" || NODEID == "1070012" ||
                        NODEID == "1070021" || NODEID == "1070014" ||
                        NODEID == "1070016" || NODEID == "1070026" ||
                        NODEID == "10081" || NODEID == "10080" ||
                        NODEID == "10041" || NODEID == "10082" ||
                        NODEID == "10091" ||
                        NODEID == "10075" ||
                        NODEID == "10025" ||
                        NODEID == "301001" || NODEID == "301002" ||
                        NODEID == "301003" || NODEID == "302001" ||
                        NODEID == "302002" || NODEID == "302003" ||
                        NODEID == "302004" || NODEID == "303001" ||
                        NODEID == "303002" || NODEID == "303003" ||
                        NODEID == "303004" || NODEID == "303005")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "11010" || NODEID == "11020" ||
                        NODEID == "11030" || NODEID == "11040" ||
                        NODEID == "11050" || NODEID == "11060" ||
                        NODEID == "11070" || NODEID == "11080" ||
                        NODEID == "11090" || NODEID == "11100" ||
                        NODEID == "11110" || NODEID == "11120" ||
                        NODEID == "11130" || NODEID == "11150" ||
                        NODEID == "11170" || NODEID == "11035" || NODEID == "11380")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "12010" || NODEID == "12020" ||
                        NODEID == "12025" || NODEID == "12030" ||
                        NODEID == "13011" || NODEID == "12012")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "13010" || NODEID == "13020" ||
                        NODEID == "13030" || NODEID == "13040" ||
                        NODEID == "13050" || NODEID == "13060" ||
                        NODEID == "13070" || NODEID == "13080" ||
                        NODEID == "13090" || NODEID == "13110" ||
                        NODEID == "13120" || NODEID == "13130" ||
                        NODEID == "13140" || NODEID == "13150" ||
                        NODEID == "13160" || NODEID == "13170" ||
                        NODEID == "13180" || NODEID == "13190" ||
                        NODEID == "13210" || NODEID == "13220" ||
                        NODEID == "13230" || NODEID == "13240" ||
                        NODEID == "13250" || NODEID == "13260" ||
                        NODEID == "13270" || NODEID == "13221" ||
                        NODEID == "13310" || NODEID == "13320" ||
                        NODEID == "13330" || NODEID == "13340" ||
                        NODEID == "13350" || NODEID == "13360" ||
                        NODEID == "13370" || NODEID == "13380" ||
                        NODEID == "13390" || NODEID == "13395" ||
                        NODEID == "13396" || NODEID == "13410" ||
                        NODEID == "13510" || NODEID == "13520" ||
                        NODEID == "13530" || NODEID == "13540" ||
                        NODEID == "13053" || NODEID == "13052" ||
                        NODEID == "13051" || NODEID == "13032" ||
                        NODEID == "13031" || NODEID == "13041" ||
                        NODEID == "13075" || NODEID == "13061")
                    {
                        if (NODEID == "13380")
                        {
                            chkGridEdit.Visible = false;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        }
                        else if (NODEID == "13530")
                        {
                            chkGridEdit.Visible = false;
                            chkGridDelete.Visible = false;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        }
                        else if (NODEID != "13510")
                        {
                            chkGridAdd.Visible = false;
                            chkGridEdit.Visible = false;
                            chkGridDelete.Visible = false;
                            gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                            gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        }
                    }

                    if (NODEID == "14010" || NODEID == "14020" ||
                        NODEID == "14030" || NODEID == "14040" ||
                        NODEID == "14050" || NODEID == "14060" ||
                        NODEID == "14070")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "15010" || NODEID == "15020" ||
                        NODEID == "15040")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "13610" || NODEID == "13620" ||
                        NODEID == "13630" || NODEID == "13640")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "16010" || NODEID == "16020")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "17010" || NODEID == "17020" ||
                        NODEID == "17030" || NODEID == "17055" ||
                        NODEID == "4182" || NODEID == "17060" ||
                        NODEID == "17070" || NODEID == "17300")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "30010" || NODEID == "30020")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "19010")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "21100" || NODEID == "21110")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    if (NODEID == "18010" || NODEID == "18100" ||
                        NODEID == "18900" || NODEID == "18040" ||
                        NODEID == "18050" || NODEID == "80010" ||
                        NODEID == "80015" || NODEID == "85010" ||
                        NODEID == "85015" || NODEID == "85020" ||
                        NODEID == "85030")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                    }

                    // Same view-only and DefaultCompany rule for node 1050 as in BindParentMenu;
                    // when the row stays visible, continue skips the 2075 step below.
                    if (NODEID == "1050")
                    {
                        chkGridAdd.Visible = false;
                        chkGridEdit.Visible = false;
                        chkGridDelete.Visible = false;
                        gvMenu.Rows[j].Cells[1].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[2].BackColor = System.Drawing.Color.AntiqueWhite;
                        gvMenu.Rows[j].Cells[4].BackColor = System.Drawing.Color.AntiqueWhite;
                        if (ConfigurationManager.AppSettings["DefaultCompany"] != null && ConfigurationManager.AppSettings["DefaultCompany"].ToString().Trim() == "MASTERDB" && LoginSession.Company == ConfigurationManager.AppSettings["DefaultCompany"].ToString().Trim())
                        {
                            continue;
                        }
                        else
                        {
                            gvMenu.Rows[j].Visible = false;
                        }
                    }

                    // Runs after every rule above, so node 2075 shows Add, Edit and Delete even if
                    // an earlier rule, such as the PARENTID 10080000 one, hid them. Any cell
                    // shading that rule applied stays.
                    if (NODEID == "2075")
                    {
                        chkGridAdd.Visible = true;
                        chkGridEdit.Visible = true;
                        chkGridDelete.Visible = true;
                    }
                }
            }
            catch (Exception)
            {
            }


            dtuser.Dispose();
            dtpayrollsetup.Dispose();
            dtremuneration.Dispose();
            dtglobalsetting.Dispose();
            dtcompany.Dispose();
            dtExportImport.Dispose();
            dtpayslipright.Dispose();
            dtleft.Dispose();
        }
        /// <summary>
        /// Reads the whole XML stream and turns each TabMap element into one row, copying its Text,
        /// NodeId and ParentID attributes into WORD, NODE_ID and PARENT_ID. Attributes are scanned
        /// in document order, and some attribute values drop the row or stop it being filled,
        /// depending on session settings. All four columns are strings, and callers convert them
        /// when copying into the merged menu table.
        /// </summary>
        protected DataTable LoadMenuFromXMLFile(XmlTextReader reader)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("WORD");
            dt.Columns.Add("NODE_ID");
            dt.Columns.Add("PARENT_ID");
            // Numbers rows in the order their Text attribute is read, starting at 1. The counter
            // still advances for a row dropped by a later attribute, so IDs can have gaps.
            // Example: rows A, B and C, with B dropped after its Text is read, get IDs 1 and 3.
            int iCount = 0;

            while (reader.Read())
            {
                XmlNodeType nType = reader.NodeType;

                switch (nType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "TabMap")
                        {
                            DataRow dr = dt.NewRow();
                            if (reader.HasAttributes)
                            {
                                for (int i = 0; i < reader.AttributeCount; i++)
                                {
                                    reader.MoveToAttribute(i);
                                    // The value is tested for whichever attribute is current, not
                                    // only NodeId. A plain break keeps dr but stops filling it, so
                                    // attributes after the match are never copied. When the match
                                    // is on NodeId, NODE_ID stays null and the EmsOnly cleanup at
                                    // the end removes the row. Example: Text, then NodeId
                                    // "500012", then ParentID, with EmsOnly "1", gives a row with
                                    // only ID and WORD, which is then deleted.
                                    if (reader.Value == "500012" && EPayrollSession.EmsOnly == "1")
                                    {
                                        break;
                                    }
                                    // Setting dr to null before breaking drops the row outright.
                                    // Here, 500013 is kept only when the country is Malaysia.
                                    if (EPayrollSession.Country != "MALAYSIA")
                                    {
                                        if (reader.Value == "500013")
                                        {
                                            dr = null;
                                            break;
                                        }
                                    }
                                    // Same partial-row break as for 500012, applied to these four
                                    // nodes when EmsOnly is "1"; the cleanup at the end then
                                    // removes them.
                                    if ((reader.Value == "400011" ||
                                        reader.Value == "400012" ||
                                        reader.Value == "400014" ||
                                        reader.Value == "400016") && EPayrollSession.EmsOnly == "1")
                                    {
                                        break;
                                    }
                                    // 400016 is dropped unless the country is Malaysia or
                                    // Singapore.
                                    if (reader.Value == "400016")
                                    {
                                        if (EPayrollSession.Country != "MALAYSIA" && EPayrollSession.Country != "SINGAPORE")
                                        {
                                            dr = null;
                                            break;
                                        }
                                    }
                                    // 100014 is kept only when MultiLevelAccess is "1".
                                    if (EPayrollSession.MultiLevelAccess != "1" && reader.Value == "100014")
                                    {
                                        dr = null;
                                        break;
                                    }
                                    if (reader.Name == "NodeId")
                                    {
                                        dr["NODE_ID"] = reader.Value;
                                        // 300014 is kept only for one Customize_Company value, and
                                        // 200021 in the next block only for another; for any other
                                        // company each is dropped.
                                        if (reader.Value == "300014")
                                        {
                                            if (EPayrollSession.Customize_Company != "TPL")
                                            {
                                                dr = null;
                                                break;
                                            }
                                        }
                                    }
                                    if (reader.Name == "NodeId")
                                    {
                                        dr["NODE_ID"] = reader.Value;
                                        if (reader.Value == "200021")
                                        {
                                            if (EPayrollSession.Customize_Company != "OES")
                                            {
                                                dr = null;
                                                break;
                                            }
                                        }
                                    }
                                    if (reader.Name == "Text")
                                    {
                                        // The ID is set here, when Text is read, so a TabMap
                                        // element without a Text attribute gets no ID and no WORD.
                                        dr["ID"] = ++iCount;
                                        dr["WORD"] = reader.Value;
                                    }
                                    if (reader.Name == "NodeId")
                                    {
                                        dr["NODE_ID"] = reader.Value;
                                    }
                                    if (reader.Name == "ParentID")
                                    {
                                        dr["PARENT_ID"] = reader.Value;
                                    }
                                }
                            }
                            // A dropped row is null and is skipped. Under parent 1001040, the WORD
                            // of nodes 100011 and 100013 is replaced with fixed labels, whatever
                            // the XML text says.
                            if (dr != null)
                            {
                                if (dr["PARENT_ID"].ToString() == "1001040" && dr["NODE_ID"].ToString() == "100011") dr["WORD"] = "Role Setup";
                                if (dr["PARENT_ID"].ToString() == "1001040" && dr["NODE_ID"].ToString() == "100013") dr["WORD"] = "Role Mapping";

                                dt.Rows.Add(dr);
                            }
                        }
                        break;

                    // Element text is written to the console and never enters the table; only
                    // attributes supply row data.
                    case XmlNodeType.Text:
                        Console.WriteLine("Value is: " + reader.Value);
                        break;

                    default:
                        break;
                }
            }

            // Removes the rows left without NODE_ID by the partial-row breaks above. Outside
            // EmsOnly "1", a row that lacks a NodeId attribute is kept with a null NODE_ID.
            if (EPayrollSession.EmsOnly == "1")
            {
                DataRow[] rows = dt.Select("NODE_ID is null");
                foreach (DataRow dr in rows)
                {
                    dt.Rows.Remove(dr);
                }
            }
            return dt;
        }
        /// <summary>
        /// Rebinds the copy list first so it leaves out the newly selected group, then reloads the
        /// grid with that group's stored rights, which discards unsaved ticks. Choosing the blank
        /// item shows the menu with no ticks applied and hides the copy button.
        /// </summary>
        protected void ddlGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            GroupID = ddlGroup.SelectedValue;
            BindDropdownForPopup();
            BindParentMenu();

            if (ddlGroup.SelectedValue == string.Empty)
            {
                btnCopy.Visible = false;
            }
            else
            {
                btnCopy.Visible = true;
            }
        }
        protected void ddlCopy_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Writes one GroupProfileDetail per grid row, hidden rows and hidden checkboxes included,
        /// for ddlGroup's group under profile DEFAULT, and then reloads the grid from storage. A
        /// hidden checkbox is still read, so its saved value is whatever Checked state the last
        /// bind left on it.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool isError = false;

            // The check trims and upper-cases first, so a value such as " itadmin " is refused
            // with a warning and nothing is saved.
            if (ddlGroup.SelectedValue.ToUpper().Trim() == "ITADMIN")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "User IT ADMIN cannot changed.");
                return;
            }

            // An empty grid returns before the list is built, which also ensures collection[0]
            // exists further down.
            if (gvMenu.Rows.Count == 0) return;
            try
            {
                List<GroupProfileDetail> collection = new List<GroupProfileDetail>();

                for (int j = 0; j < gvMenu.Rows.Count; j++)
                {
                    CheckBox chkGridAdd = (CheckBox)gvMenu.Rows[j].FindControl("chkGridAdd");
                    CheckBox chkGridEdit = (CheckBox)gvMenu.Rows[j].FindControl("chkGridEdit");
                    CheckBox chkGridView = (CheckBox)gvMenu.Rows[j].FindControl("chkGridView");
                    CheckBox chkGridDelete = (CheckBox)gvMenu.Rows[j].FindControl("chkGridDelete");

                    Label lblGridWord = (Label)gvMenu.Rows[j].FindControl("lblGridWord");

                    // IDs come from DataKeys, not from the cells, so header rows whose cells were
                    // removed still supply their keys.
                    Int32 iOrderNo = Convert.ToInt32(gvMenu.DataKeys[j].Values["ORDER_NO"]);
                    Int32 iParentId = Convert.ToInt32(gvMenu.DataKeys[j].Values["PARENT_ID"]);
                    Int32 iNodeId = Convert.ToInt32(gvMenu.DataKeys[j].Values["NODE_ID"]);

                    GroupProfileDetail itemDetail = new GroupProfileDetail();
                    // Each box maps to 'T' or 'F', the same letters the bind methods test for when
                    // ticking.
                    itemDetail.ALLOW_ADD = chkGridAdd.Checked ? 'T' : 'F';
                    itemDetail.ALLOW_DELETE = chkGridDelete.Checked ? 'T' : 'F';
                    itemDetail.ALLOW_EDIT = chkGridEdit.Checked ? 'T' : 'F';
                    itemDetail.ALLOW_VIEW = chkGridView.Checked ? 'T' : 'F';
                    itemDetail.WORD = lblGridWord.Text;

                    // This label carries an HTML line break and spaces for display. It is stored
                    // as plain single-line text so that WORD holds no markup.
                    if (lblGridWord.Text == "SOCSO Foreign Worker </br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Registration Form")
                    {
                        itemDetail.WORD = "SOCSO Foreign Worker Registration Form";
                    }

                    itemDetail.ORDER_NO = Convert.ToInt32(iOrderNo);
                    itemDetail.PARENT_ID = Convert.ToInt32(iParentId);
                    itemDetail.NODE_ID = Convert.ToInt32(iNodeId);
                    itemDetail.PROFILE_ID = "DEFAULT";
                    // GROUP_ID is always ddlGroup's value, even after a copy, and this is how
                    // copied ticks become the target group's rights.
                    itemDetail.GROUP_ID = ddlGroup.SelectedValue;
                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        CheckBox chkApp = (CheckBox)gvMenu.Rows[j].FindControl("chkApproval");
                        // Approval settings are attached only to rows under parents 1005010 and
                        // 3005020, copying the node, page name, profile and group into
                        // AuditPageAccess. Other rows send no approval setting, including nodes
                        // 5010 and 5020, whose approval box can show.
                        if (itemDetail.PARENT_ID.ToString() == "1005010" ||
                            itemDetail.PARENT_ID.ToString() == "3005020")
                        {
                            itemDetail.AuditPageAccess.NodeID = itemDetail.NODE_ID;
                            itemDetail.AuditPageAccess.PageName = itemDetail.WORD;
                            itemDetail.AuditPageAccess.IsAuditForApproval = chkApp.Checked ? "T" : "F";
                            itemDetail.AuditPageAccess.ProfileID = itemDetail.PROFILE_ID;
                            itemDetail.AuditPageAccess.RoleID = itemDetail.GROUP_ID;
                        }
                    }
                    collection.Add(itemDetail);
                }

                // The login period and cycle are set only on the first item; the rest of the
                // collection does not carry them.
                collection[0].Period.Value = LoginSession.Period;
                collection[0].Period.sCycle = LoginSession.Cycle;

                UserBALClient userClient = new UserBALClient();
                userClient.SaveMenuSetup(collection.ToArray(), accesstoken);
            }
            catch (Exception ex)
            {
                // The exception is rethrown, so after any failure the success message and the
                // rebind below do not run.
                isError = true;
                throw ex;
            }

            if (isError == false)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                // After a successful save, the grid is rebuilt from storage so it shows what was
                // actually stored.
                BindParentMenu();
            }
        }
        /// <summary>
        /// Discards unsaved ticks by rebuilding the grid from the stored rights of ddlGroup's
        /// group.
        /// </summary>
        protected void btnCacel_Click(object sender, EventArgs e)
        {
            BindParentMenu();
        }
        /// <summary>
        /// Refreshes the copy-source list so it leaves out the current group, and reloads the grid.
        /// The divCopy dialog is attached to this button by the JQueryDialog call in Page_Load.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            BindDropdownForPopup();
            BindParentMenu();
        }
        /// <summary>
        /// Fills the grid with the copy source's rights. The target group's stored rights stay
        /// unchanged until Save is pressed.
        /// </summary>
        protected void btnCopyData_Click(object sender, EventArgs e)
        {
            BindParentMenuForCopy();
        }
        /// <summary>
        /// Rebinds the group list, which reselects the session group. If that leaves the blank item
        /// selected, it moves to index 1, the first real group after the blank item inserted by
        /// BindDropdown. It then reloads the grid for the chosen group.
        /// </summary>
        protected void ddlProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDropdown();
            if (ddlGroup.SelectedValue == string.Empty)
            {
                ddlGroup.SelectedIndex = 1;
                if (ddlGroup.Items.Count > 0)
                {
                    GroupID = ddlGroup.SelectedValue;
                }
            }
            else
            {
                GroupID = ddlGroup.SelectedValue;
            }
            BindParentMenu();
        }
        /// <summary>
        /// UserAccess runs at PreRender, after every event handler, so the Save and Cancel
        /// visibility it sets overrides any set earlier in the request.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }

        /// <summary>
        /// Runs at PreRender, after all handlers. If the user's own access table has a row for
        /// 100012, Save and Cancel are hidden and are shown again only when that row's ALLOW_EDIT
        /// is "T" and its ALLOW_ADD is not "F". Without a 100012 row, both
        /// buttons keep their markup visibility.
        /// </summary>
        private void UserAccess()
        {
            if (((EPayrollToken)Session["EPayrollToken"]) != null)
            {
                // This is the logged-in user's own access table from the session token, not the
                // rights of the group being edited in the grid.
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                dv.RowFilter = "NODE_ID = '100012'";

                if (dv != null && dv.Count > 0)
                {
                    //user dv[0] to get data from the row needed
                    btnSave.Visible = false;
                    btnCacel.Visible = false;

                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dv[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnSave.Visible = false;
                            btnCacel.Visible = false;
                        }
                        else
                        {
                            btnSave.Visible = true;
                            btnCacel.Visible = true;
                        }
                    }
                }
            }
        }
    }
}
