/*
 * Builds the menu data for the IRAS section of the payroll module as ADO.NET DataSets.
 * GetMenuDataSet fills one flat node table from a hard-coded binder chosen by the menu number. In
 * that table, group headers have PARENT_ID 0 and their items point at parent id N*1000.
 * GetMenuPayroll then reshapes the node table into a Role table of group headers and a MenuItem
 * table of links, matching header N to the items whose PARENT_ID equals N*1000. Which rows appear
 * depends on session flags, the customized company code and app settings read at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using System.IO;
using Lorrerex.Misc.Web;
using System.Globalization;
using Lorrerex.Misc.Utils;//EncryptUtil

namespace Lorrerex.eSolution.ePayroll.Adapters.Core
{
    public class IrasMenuAdapter
    {
        /// <summary>
        /// Hold the encrypted query strings for the two posting links. Both are set in the
        /// constructor and only read by ReportMenuBind, which appends them after '?'.
        /// </summary>
        private string EncryptI = string.Empty;
        private string EncryptA = string.Empty;
        /// <summary>
        /// Both query strings are encrypted once per instance, and only the CALREREL report links
        /// use them. The scheme depends on the session type and the MergeLorrerexSolution setting,
        /// so the receiving page must decrypt with the same scheme.
        /// </summary>
        public IrasMenuAdapter()
        {
            // AES is used only for a Times session whose MergeLorrerexSolution setting is anything
            // but "1", and that includes a missing key, because null != "1" is true. Every other
            // case falls to CryptorEngine.
            if (PayrollSession.IsTimesSolution && System.Configuration.ConfigurationManager.AppSettings["MergeLorrerexSolution"] != "1")
            {
                EncryptI = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt("Page=I");
                EncryptA = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt("Page=A");
            }
            else
            {
                EncryptI = Lorrerex.WebUtil.CryptorEngine.Encrypt("Page=I", true);
                EncryptA = Lorrerex.WebUtil.CryptorEngine.Encrypt("Page=A", true);
            }
        }
        public DataSet GetMenuDataSet(string Menu)
        {
            // Column order is part of the contract, because the binders write by index: 0 NODE_ID,
            // 1 PARENT_ID, 2 ORDER_NO, 3 IMG_PATH, 4 CONTROL, 5 WORD, 6 ROLE_ID. HEAD_IMGPATH at
            // index 7 is never written and stays DBNull.
            DataSet dataSet = new DataSet("DSMENU"); DataTable dataTable = dataSet.Tables.Add("DTMENU"); DataColumn column = dataTable.Columns.Add("NODE_ID", typeof(int));
            dataTable.Columns.Add("PARENT_ID", typeof(int)); dataTable.Columns.Add("ORDER_NO", typeof(int)); dataTable.Columns.Add("IMG_PATH", typeof(string));
            dataTable.Columns.Add("CONTROL", typeof(string)); dataTable.Columns.Add("WORD", typeof(string)); dataTable.Columns.Add("ROLE_ID", typeof(string));
            // With NODE_ID as the key, adding the same id twice in one menu makes Rows.Add throw a
            // ConstraintException. Ids only need to be unique per menu, since each call builds a
            // new table.
            dataTable.Columns.Add("HEAD_IMGPATH", typeof(string)); dataTable.PrimaryKey = new DataColumn[] { column };
            
            // At most one branch matches. Any other value, null included, leaves the table empty,
            // and GetMenuPayroll then returns empty Role and MenuItem tables.
            if (Menu == "1") //Setting
                MenuSettingBinding(dataTable);
            if (Menu == "2") //IR8AForm
                MenuBinding(dataTable);   //IR8AForm Menu
            if (Menu == "3")
                ReportMenuBind(dataTable);
            if (Menu == "4")// Process MENU
                MenuProcess(dataTable);
            return dataSet;
        }

        /// <summary>
        /// Builds the empty output shape for GetMenuPayroll. Table 0 "Role" holds one row per group
        /// header and table 1 "MenuItem" holds the links, joined on Role_Id. Callers reach both
        /// tables by index, so Role must stay the first table added.
        /// </summary>
        private DataSet MenuEmpTyTable()
        {
            DataSet myDataSet = new DataSet();
            DataTable RoleTable = new DataTable();
            RoleTable.TableName = "Role";
            DataTable MenuItemTable = new DataTable();
            MenuItemTable.TableName = "MenuItem";
            DataColumn Role_Id = new DataColumn("Role_Id", typeof(int));
            DataColumn Text = new DataColumn("Text", typeof(string));
            DataColumn Visible = new DataColumn("Visible", typeof(string));
            DataColumn type = new DataColumn("Type", typeof(string));
            RoleTable.Columns.Add(Role_Id);
            RoleTable.Columns.Add(Text);
            RoleTable.Columns.Add(Visible);
            RoleTable.Columns.Add(type);
            myDataSet.Tables.Add(RoleTable);
            DataColumn ItemName = new DataColumn("ItemName", typeof(string));
            DataColumn ItemUrl = new DataColumn("ItemUrl", typeof(string));
            DataColumn ImgUrl = new DataColumn("ImgUrl", typeof(string));
            DataColumn Visible3 = new DataColumn("Visible", typeof(string));
            DataColumn ORDERNO = new DataColumn("ORDERNO", typeof(string));
            DataColumn Tag = new DataColumn("Tag", typeof(string));
            DataColumn ID = new DataColumn("ID", typeof(int));
            // A second column object is needed because a DataColumn can belong to only one table.
            DataColumn Role_Id2 = new DataColumn("Role_Id", typeof(int));
            MenuItemTable.Columns.Add(ItemName);
            MenuItemTable.Columns.Add(ItemUrl);
            MenuItemTable.Columns.Add(ImgUrl);
            MenuItemTable.Columns.Add(Visible3);
            MenuItemTable.Columns.Add(ORDERNO);
            MenuItemTable.Columns.Add(Tag);
            MenuItemTable.Columns.Add(ID);
            MenuItemTable.Columns.Add(Role_Id2);
            myDataSet.Tables.Add(MenuItemTable);
            return myDataSet;
        }

        /// <summary>
        /// Returns "" for any header that has no text for the menu. GetMenuPayroll drops such
        /// groups, so a group only appears when both a header text and matching rows exist. Menu 3
        /// group 5 gets a header only for CALREREL, the same condition ReportMenuBind uses to add
        /// its rows.
        /// </summary>
        protected string MenuHeader(string HeaderId, string Menu)
        {
            if (Menu == "1")
            {
                if (HeaderId == "1")
                    return "Setting";
            }
            if (Menu == "2")
            {
                if (HeaderId == "2")
                    return "Forms";
                if (HeaderId == "5")
                    return "CPF Voluntary";
            }
            if (Menu == "3")
            {
                if (HeaderId == "1")
                    return "PDF Report";
                if (HeaderId == "2")
                    return "PAT File Submission";
                if (HeaderId == "3")
                    return "API Submission";

                // Header 3 is returned whatever IsAllowApiSubmission holds, so its Role row exists
                // even when ReportMenuBind adds no 3000 rows.
                if (HeaderId == "5" && PayrollSession.Customize_Company == "CALREREL")
                    return "CALREREL-Api Posting";
            }
            if (Menu == "4")
            {
                if (HeaderId == "1")
                    return "Process Income Data"; 
            }
            return "";
        }
        /// <summary>
        /// Returns the menu dataset with a second table appended. Tables[0] is the full node table
        /// and Tables[1] holds only the top-level header rows. When there are none, Tables[1] is a
        /// new table with no columns and no rows.
        /// </summary>
        protected DataSet GetLeftMenu(string Menu)
        {
            DataSet myDataSet = new DataSet();
            DataTable OrgTreeTable = new DataTable();
            DataTable MenuTable = new DataTable();
            myDataSet = GetMenuDataSet(Menu);
            MenuTable = myDataSet.Tables[0];
            // The header rows' WORD text is not what the menu shows, because GetMenuPayroll takes
            // header text from MenuHeader instead. For example, menu 1 stores "Settings" here but
            // displays "Setting".
            var aa = from myRow in MenuTable.AsEnumerable() where myRow.Field<int>("PARENT_ID") == 0 select myRow;
            if (aa != null && aa.Count() > 0)
            {
                OrgTreeTable = MenuTable.Clone();
                OrgTreeTable = aa.CopyToDataTable();
                // The copy starts from the source schema, name included. Clearing the name avoids
                // a second DTMENU in the same dataset, and the collection then gives the table a
                // default name when it is added.
                OrgTreeTable.TableName = string.Empty;
            }
            myDataSet.Tables.Add(OrgTreeTable);
            return myDataSet;
        }
        /// <summary>
        /// Fills the MenuEmpTyTable shape for one menu. Header ids 1 to 10 are asked of MenuHeader,
        /// and each kept id N collects the nodes whose PARENT_ID is N*1000. The ROLE_ID the binders
        /// store plays no part in the match. Example: menu "2" keeps headers 2 and 5, so Forms gets
        /// the 2000 children and CPF Voluntary gets the 5000 children.
        /// </summary>
        public DataSet GetMenuPayroll(string Menu)
        {
            DataTable OrgTreeTable = new DataTable();
           
            DataSet myDataSet = MenuEmpTyTable();
            DataSet OrgtTreeDataSet = new DataSet();//Tag,item No,Org_id
            DataTable MenuItemTable = myDataSet.Tables[1];
            DataTable RoleTable = myDataSet.Tables[0];
            DataTable MenuTable = new DataTable();
            // Only ids 1 to 10 are tried, so a group with parent id 11000 or above would never be
            // shown.
            for (int RoleNo = 1; RoleNo <= 10; RoleNo++)
            {
                DataRow Row = RoleTable.NewRow();
                Row["Role_Id"] = RoleNo.ToString();
                Row["Text"] = MenuHeader(Row["Role_Id"].ToString(), Menu);
                Row["Visible"] = "Y";
                Row["Type"] = "admin";
                // A blank header drops the group here, and its nodes in the node table are then
                // never read.
                if (Row["Text"].ToString() == string.Empty)
                    continue;
                else
                    RoleTable.Rows.Add(Row);
            }

            OrgTreeTable = new DataTable();
            OrgtTreeDataSet = GetLeftMenu(Menu);
            // Tables[1] is the top-level copy and Tables[0] is the full node table, as GetLeftMenu
            // built them.
            OrgTreeTable = OrgtTreeDataSet.Tables[1];
            MenuTable = OrgtTreeDataSet.Tables[0];
            // Every binder adds a PARENT_ID 0 row, so this check fails only for a menu outside "1"
            // to "4", where both output tables stay empty.
            if (OrgTreeTable != null && OrgTreeTable.Rows.Count > 0)
            {
                for (int OrgLevelCount = 0; OrgLevelCount < RoleTable.Rows.Count; OrgLevelCount++)
                {
                    string role = RoleTable.Rows[OrgLevelCount]["Role_Id"].ToString();
                    if (role == "0" || role == string.Empty)
                        continue;
                    // Header id N selects parent id N*1000; for example, role "5" takes the rows
                    // with PARENT_ID 5000. Only direct children of the header are read.
                    var aa = from myRow in MenuTable.AsEnumerable() where myRow.Field<int>("PARENT_ID") == Convert.ToInt32(role) * 1000 select myRow;
                    TextInfo myTI = new CultureInfo("en-US", false).TextInfo;

                    if (aa != null && aa.Count() > 0)
                    {
                        DataTable aTbl = new DataTable();
                        aTbl = OrgTreeTable.Clone();
                        DataTable dataTable1 = aa.CopyToDataTable();
                        for (int numberCount = 0; numberCount < dataTable1.Rows.Count; numberCount++)
                        {
                            // ROLE_ID is filled from the current header, replacing the binder's
                            // value. In menu 3, node 3040 was written with "4" but is grouped
                            // under header 3 here.
                            DataRow Row = aTbl.NewRow();
                            int NODE_ID = Convert.ToInt32(dataTable1.Rows[numberCount]["NODE_ID"]);
                            int PARENT_ID = Convert.ToInt32(dataTable1.Rows[numberCount]["PARENT_ID"]);
                            Row["NODE_ID"] = NODE_ID;
                            Row["PARENT_ID"] = PARENT_ID;
                            Row["WORD"] = dataTable1.Rows[numberCount]["WORD"].ToString();
                            Row["ROLE_ID"] = RoleTable.Rows[OrgLevelCount]["Role_Id"];
                            // CONTROL comes from a second lookup on the PARENT_ID and NODE_ID
                            // pair. A child with no match hits the continue and never reaches
                            // aTbl.
                            var fff = from myRow in MenuTable.AsEnumerable() where myRow.Field<int>("PARENT_ID") == Convert.ToInt32(Row["PARENT_ID"]) && myRow.Field<int>("NODE_ID") == Convert.ToInt32(Row["NODE_ID"]) select myRow;
                            if (fff != null && fff.Count() > 0)
                            {
                                DataTable myTbl = fff.CopyToDataTable();
                                if (myTbl != null && myTbl.Rows.Count > 0)
                                {
                                    Row["CONTROL"] = myTbl.Rows[0]["CONTROL"];
                                }
                                myTbl.Dispose();
                            }
                            else
                                continue;
                            aTbl.Rows.Add(Row);
                        }
                        dataTable1.Dispose();

                        // ORDERNO and ID are the item's 0-based position within its group, so the
                        // binders' ORDER_NO and IMG_PATH values are not carried over. Position
                        // follows insertion order: in menu 3, node 2030 "Crimson Logic" is added
                        // before 2020 "Income Tax", so it gets ID 0 and Income Tax gets ID 1.
                        for (int MenuCount = 0; MenuCount < aTbl.Rows.Count; MenuCount++)
                        {
                            string MenuId = aTbl.Rows[MenuCount]["NODE_ID"].ToString().Trim();
                            DataRow Row = MenuItemTable.NewRow();
                            Row["ItemName"] = aTbl.Rows[MenuCount]["WORD"].ToString();
                            Row["ItemUrl"] = aTbl.Rows[MenuCount]["CONTROL"].ToString().Trim();
                            Row["ImgUrl"] = "Images/bullect.gif";
                            Row["Visible"] = "Y";
                            Row["ORDERNO"] = MenuCount.ToString();
                            // Tag is "epay" followed by the trimmed WORD, for example "epayIR8A".
                            // Every "*" node yields "epay*", so the same Tag can occur twice in
                            // one group.
                            Row["Tag"] = "epay" + aTbl.Rows[MenuCount]["WORD"].ToString().Trim();
                            Row["ID"] = MenuCount;
                            // The columns are named Role_Id. The "Role_ID" lookups resolve through
                            // the case-insensitive column name fallback, and the string header id
                            // is converted to int.
                            Row["Role_ID"] = Convert.ToInt32(aTbl.Rows[MenuCount]["Role_Id"]);
                            MenuItemTable.Rows.Add(Row);
                        }
                    }
                    else
                    {
                        // A header with no children still gets one item row holding only Visible
                        // and a Role_ID of 4, whatever the header id. Its other fields stay
                        // DBNull.
                        DataRow Row = MenuItemTable.NewRow();
                        Row["Visible"] = "Y";
                        Row["Role_ID"] = "4";
                        MenuItemTable.Rows.Add(Row);
                    }
                }
            }
            return myDataSet;
        }

        /// <summary>
        /// Fills menu 1 with one Settings header at 1000 and its children from 1010 to 1400. Each
        /// block ends by taking a fresh row, so a skipped conditional block leaves that row for the
        /// next fixed block to fill. Children with an empty CONTROL still appear, with an empty
        /// ItemUrl.
        /// </summary>
        private void MenuSettingBinding(DataTable dt)
        {
            DataRow Row = dt.NewRow();
            Row[0] = 1000; Row[1] = 0; Row[2] = 10; Row[3] = string.Empty; Row[4] = string.Empty; Row[5] = "Settings"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();

            Row[0] = 1010; Row[1] = 1000; Row[2] = 10; Row[3] = "Images/bullect.gif"; Row[4] = "";
            Row[5] = "Assessment Year Selection"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();

            Row[0] = 1020; Row[1] = 1000; Row[2] = 20; Row[3] = "Images/bullect.gif";
            Row[4] = "IrasUI/IRAS_ParameterSetup.aspx"; Row[5] = "IRAS Setting"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            // Adhoc Query is left out for LORREVEX. The row taken before this block is then used
            // for 1040 instead.
            if (PayrollSession.Customize_Company != "LORREVEX")
            {
                Row[0] = 1030; Row[1] = 1000; Row[2] = 30; Row[3] = "Images/bullect.gif";
                Row[4] = "UserControls/N_ucAdhocQuery.aspx?param=adhoc"; Row[5] = "Adhoc Query"; Row[6] = "1"; dt.Rows.Add(Row);
                Row = dt.NewRow();
            }
            Row[0] = 1040; Row[1] = 1000; Row[2] = 40; Row[3] = "Images/bullect.gif";
            Row[4] = "../Query/QuerySelection.aspx"; Row[5] = "Query Selection"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1061; Row[1] = 1000; Row[2] = 61; Row[3] = "Images/bullect.gif";
            // This node has WORD "*" and no CONTROL. GetMenuPayroll passes it through like any
            // other item, giving it Tag "epay*".
            Row[4] = ""; Row[5] = "*"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1070; Row[1] = 1000; Row[2] = 70; Row[3] = "Images/bullect.gif";
            Row[4] = ""; Row[5] = "Linked Employee"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1080; Row[1] = 1000; Row[2] = 80; Row[3] = "Images/bullect.gif";
            Row[4] = ""; Row[5] = "Update Hired-Resigned"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1100; Row[1] = 1000; Row[2] = 100; Row[3] = "Images/bullect.gif";
            Row[4] = ""; Row[5] = "National Code"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1200; Row[1] = 1000; Row[2] = 120; Row[3] = "Images/bullect.gif";
            Row[4] = ""; Row[5] = "Address Country Code"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();

            // All Entry is added only when new-entry-iras is exactly "1". A missing key or any
            // other value skips it, and the pending row becomes 1400.
            if (ConfigurationManager.AppSettings["new-entry-iras"] != null && ConfigurationManager.AppSettings["new-entry-iras"] == "1")
            {
                Row[0] = 1300; Row[1] = 1000; Row[2] = 130; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IrasRecords.aspx";
                Row[5] = "All Entry"; Row[6] = "1"; dt.Rows.Add(Row); Row = dt.NewRow();
            }

            // ORDER_NO 120 is the same value as on 1200. This has no effect on the menu, because
            // GetMenuPayroll orders items by insertion.
            Row[0] = 1400; Row[1] = 1000; Row[2] = 120; Row[3] = "Images/bullect.gif";
            Row[4] = ""; Row[5] = "Allowances Deductions"; Row[6] = "1"; dt.Rows.Add(Row);
        }
        /// <summary>
        /// Fills menu 2 with two groups, Forms at 2000 and CPF Voluntary at 5000, matching
        /// MenuHeader ids 2 and 5. Several Forms children share ORDER_NO 10, but the shown order is
        /// the insertion order: A8A Benefits In Kind, Claim Code Mapping, IR8A - Adjustment, A8B
        /// Share Option, Refund Info.
        /// </summary>
        private void MenuBinding(DataTable dt)
        {
            DataRow Row = dt.NewRow();
            Row = dt.NewRow();
            Row[0] = 2000; Row[1] = 0; Row[2] = 10; Row[3] = string.Empty; Row[4] = string.Empty; Row[5] = "Forms"; Row[6] = "2"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 2020; Row[1] = 2000; Row[2] = 20; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/FormIndex.aspx?param=A8A&bikmain=Y";
            Row[5] = "A8A Benefits In Kind"; Row[6] = "2"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 2040; Row[1] = 2000; Row[2] = 40; Row[3] = "Images/bullect.gif"; Row[4] = "";
            Row[5] = "Claim Code Mapping"; Row[6] = "2"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 2060; Row[1] = 2000; Row[2] = 10; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/FormIndex.aspx?param=ADJ&Ir8aMain=Y";
            Row[5] = "IR8A - Adjustment"; Row[6] = "2"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 2080; Row[1] = 2000; Row[2] = 10; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/FormIndex.aspx?param=A8B";
            Row[5] = "A8B Share Option"; Row[6] = "2"; dt.Rows.Add(Row);

            Row = dt.NewRow();
            Row[0] = 2090; Row[1] = 2000; Row[2] = 10; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/FormIndex.aspx?param=IRREFUND";
            Row[5] = "Refund Info"; Row[6] = "2"; dt.Rows.Add(Row);


            Row = dt.NewRow();
            //CPF
            Row[0] = 5000; Row[1] = 0; Row[2] = 10; Row[3] = string.Empty; Row[4] = string.Empty; Row[5] = "CPF Voluntary"; Row[6] = "5"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 5020; Row[1] = 5000; Row[2] = 20; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=CPF";
            Row[5] = "Calculate Voluntary"; Row[6] = "5"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 5022; Row[1] = 5000; Row[2] = 22; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=VOL";
            Row[5] = "CPF Voluntary Report"; Row[6] = "5"; dt.Rows.Add(Row);
             Row = dt.NewRow();
            Row[0] = 5025; Row[1] = 5000; Row[2] = 25; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=EXCESS";
            Row[5] = "CPF Excess-Short Report"; Row[6] = "5"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 5030; Row[1] = 5000; Row[2] = 30; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRAS_VOL.aspx";
            Row[5] = "EE Vol Contribution Setup"; Row[6] = "5"; dt.Rows.Add(Row);
            Row = dt.NewRow();

            Row[0] = 5040; Row[1] = 5000; Row[2] = 40; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRAS_MOSQSetup.aspx";
            Row[5] = "MOSQ Setup"; Row[6] = "5"; dt.Rows.Add(Row);
            Row = dt.NewRow();

            Row[0] = 5041; Row[1] = 5000; Row[2] = 41; Row[3] = "Images/bullect.gif"; Row[4] = "";
            Row[5] = "*"; Row[6] = "5"; dt.Rows.Add(Row);

            // Clear E-IRAS and the "*" node after it are added only when the session's E_IRAS
            // value is exactly "1".
            if (PayrollSession.E_IRAS == "1")
            {
                Row = dt.NewRow();
                Row[0] = 5050; Row[1] = 5000; Row[2] = 50; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/RemoveEIRAS.aspx?param=e_remove";
                Row[5] = "Clear E-IRAS"; Row[6] = "5"; dt.Rows.Add(Row);
                Row = dt.NewRow();
                Row[0] = 5051; Row[1] = 5000; Row[2] = 51; Row[3] = "Images/bullect.gif"; Row[4] = "";
                Row[5] = "*"; Row[6] = "5"; dt.Rows.Add(Row);
            }
            Row = dt.NewRow();
            Row[0] = 5060; Row[1] = 5000; Row[2] = 60; Row[3] = "Images/bullect.gif"; Row[4] = "";
            Row[5] = "eFAQ"; Row[6] = "5"; dt.Rows.Add(Row);
        }
        /// <summary>
        /// Fills menu 3 with up to four groups: PDF reports at 1000, text files at 2000, API at
        /// 3000 when the session allows API submission, and posting links at 5000 for one company
        /// code. Ids 1 to 3 match headers MenuHeader always returns. Id 5 matches a header returned
        /// under the same company check.
        /// </summary>
        private void ReportMenuBind(DataTable dt)
        {
            DataRow Row = dt.NewRow();
            Row[0] = 1000; Row[1] = 0; Row[2] = 10; Row[3] = string.Empty; Row[4] = string.Empty; Row[5] = "Reports (PDF)"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1020; Row[1] = 1000; Row[2] = 20; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=IR8A"; Row[5] = "IR8A"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1030; Row[1] = 1000; Row[2] = 30; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=A"; Row[5] = "A8A-Benefits In Kind"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1050; Row[1] = 1000; Row[2] = 50; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=APP8B"; Row[5] = "A8B - Share Option"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1060; Row[1] = 1000; Row[2] = 60; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=PAYHIS"; Row[5] = "Pay History"; Row[6] = "1"; dt.Rows.Add(Row);
            // Two company codes each add one extra PDF report, placed after Pay History and before
            // the "*" node at 1070.
            if (PayrollSession.Customize_Company == "SAS")
            {
                Row = dt.NewRow();
                Row[0] = 1062; Row[1] = 1000; Row[2] = 62; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=AR"; Row[5] = "Allowance Report"; Row[6] = "1"; dt.Rows.Add(Row);
            }
            if (PayrollSession.Customize_Company == "MELRETRA_G3SOCGENSG")
            {
                Row = dt.NewRow();
                Row[0] = 1065; Row[1] = 1000; Row[2] = 65; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=AES"; Row[5] = "Annual Earning Statement"; Row[6] = "1"; dt.Rows.Add(Row);
            }
            Row = dt.NewRow();
            Row[0] = 1070; Row[1] = 1000; Row[2] = 70; Row[3] = "Images/bullect.gif"; Row[4] = "";
            Row[5] = "*"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1080; Row[1] = 1000; Row[2] = 80; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=IR8AGRANDTOTAL"; Row[5] = "IR8A Grand Total"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();

            Row[0] = 1090; Row[1] = 1000; Row[2] = 90; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=IR8ACHECK"; Row[5] = "IR8A - Checking"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();

            Row[0] = 1100; Row[1] = 1000; Row[2] = 100; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=IR8ASUPP"; Row[5] = "IR8A - Supplementary"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1110; Row[1] = 1000; Row[2] = 110; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRASDialogFilter.aspx?param=IRASCHECKLIST"; Row[5] = "IRAS - Check List"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();

            Row[0] = 2000; Row[1] = 0; Row[2] = 10; Row[3] = string.Empty; Row[4] = string.Empty; Row[5] = "Text File"; Row[6] = "2"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 2030; Row[1] = 2000; Row[2] = 30; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/eSubmissionIncomeTax.aspx?param=EINCOMEPAT"; Row[5] = "Crimson Logic"; Row[6] = "2"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 2020; Row[1] = 2000; Row[2] = 20; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/eSubmissionIncomeTax.aspx?param=EINCOMETAX"; Row[5] = "Income Tax"; Row[6] = "2"; dt.Rows.Add(Row);
            Row = dt.NewRow();

            // When API submission is off, the row taken above is never added and is replaced in
            // the CALREREL block.
            if (PayrollSession.IsAllowApiSubmission)
            {
                Row[0] = 3000; Row[1] = 0; Row[2] = 10; Row[3] = string.Empty; Row[4] = string.Empty; Row[5] = "API"; Row[6] = "3"; dt.Rows.Add(Row);
                Row = dt.NewRow();
                // 3070 is added before 3030, so GetMenuPayroll lists IRAS API 2.0 Submission
                // first. Its ORDER_NO of 50, shared with 3050, is not used there.
                Row[0] = 3070; Row[1] = 3000; Row[2] = 50; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/IRAS_API.aspx?param=V"; Row[5] = "IRAS API 2.0 Submission"; Row[6] = "3"; dt.Rows.Add(Row);
                Row = dt.NewRow();
                Row[0] = 3030; Row[1] = 3000; Row[2] = 30; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/ApiDataDownload.aspx"; Row[5] = "API Data Download"; Row[6] = "3"; dt.Rows.Add(Row);
                Row = dt.NewRow();
                Row[0] = 3040; Row[1] = 3000; Row[2] = 40; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/CancellationAPI.aspx";
                Row[5] = "Cancellation of IRAS API"; Row[6] = "4"; dt.Rows.Add(Row);
                Row = dt.NewRow();
                Row[0] = 3050; Row[1] = 3000; Row[2] = 50; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/SubmittedSummaryDetails.aspx";
                Row[5] = "API Submission Details"; Row[6] = "5"; dt.Rows.Add(Row);
            }

            // These rows use header 5000, which only shows when MenuHeader also returns the
            // CALREREL header. Both checks compare the same company code.
            if (PayrollSession.Customize_Company == "CALREREL")
            {
                Row = dt.NewRow();
                Row[0] = 5000; Row[1] = 0; Row[2] = 10; Row[3] = string.Empty; Row[4] = string.Empty; Row[5] = "CALREREL API Posting"; Row[6] = "5"; dt.Rows.Add(Row);
                Row = dt.NewRow();
                // The query string is only the constructor's encrypted text, with no parameter
                // name before it.
                Row[0] = 5010; Row[1] = 5000; Row[2] = 10; Row[3] = "Images/bullect.gif"; Row[4] = "../Reports/CalreRelApiData.aspx?" + EncryptI; Row[5] = "IR8A-Posting"; Row[6] = "5"; dt.Rows.Add(Row);
                Row = dt.NewRow();
                Row[0] = 5020; Row[1] = 5000; Row[2] = 20; Row[3] = "Images/bullect.gif"; Row[4] = "../Reports/CalreRelApiData.aspx?" + EncryptA; Row[5] = "A8A-Posting"; Row[6] = "5"; dt.Rows.Add(Row);
            }
        }
        /// <summary>
        /// Fills menu 4 with a Process header at 1000 and one child. MenuHeader id 1 turns this
        /// into the Process Income Data group.
        /// </summary>
        private void MenuProcess(DataTable dt)
        {
            DataRow Row = dt.NewRow();
            Row[0] = 1000; Row[1] = 0; Row[2] = 10; Row[3] = string.Empty; Row[4] = string.Empty; Row[5] = "Process"; Row[6] = "1"; dt.Rows.Add(Row);
            Row = dt.NewRow();
            Row[0] = 1020; Row[1] = 1000; Row[2] = 20; Row[3] = "Images/bullect.gif"; Row[4] = "IrasUI/ProcessIras.aspx";
            Row[5] = "Process"; Row[6] = "1"; dt.Rows.Add(Row);
        }
    }
}
