/*
 * Builds fixed IR21 payroll navigation menus as ADO.NET DataSets, chosen by a menu code: "1" for
 * settings, "2" for IR21 records and share options, and "3" for PDF reports. GetMenuDataSet fills
 * a flat node table through one of three binding methods. In that table each child row points at
 * its parent by PARENT_ID, and top-level rows use 0. GetLeftMenu appends a copy of the top-level
 * rows, and GetMenuPayroll turns the pair into a Role table of headers from MenuHeader and a
 * MenuItem table of links. An item belongs to header h when its parent id is h*1000, and unknown
 * menu codes yield empty tables.
 */
using System;
using System.Data;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapters.Core
{
    /// <summary>
    /// Keeps no fields, so each call builds fresh tables from the row literals below and every
    /// caller gets its own copies to modify.
    /// </summary>
    public class Ir21MenuAdapter
    {
        public Ir21MenuAdapter()
        {
        }

        /// <summary>
        /// Returns a DataSet holding one table, DTMENU, filled by MenuSettingBinding for "1",
        /// MenuBinding for "2" and ReportMenuBind for "3"; any other code, null included, leaves it
        /// empty. The binding methods write by column position, so this Add order is their layout:
        /// 0 NODE_ID, 1 PARENT_ID, 2 ORDER_NO, 3 IMG_PATH, 4 CONTROL, 5 WORD, 6 ROLE_ID;
        /// HEAD_IMGPATH is never set and stays DBNull.
        /// </summary>
        public DataSet GetMenuDataSet(string Menu)
        {
            var DsMenu= new DataSet("DSMENU");
            var DtbMenu = DsMenu.Tables.Add("DTMENU");
            var myCol = DtbMenu.Columns.Add("NODE_ID", typeof(int));
            DtbMenu.Columns.Add("PARENT_ID", typeof(int));
            DtbMenu.Columns.Add("ORDER_NO", typeof(int));
            DtbMenu.Columns.Add("IMG_PATH", typeof(string));
            DtbMenu.Columns.Add("CONTROL", typeof(string));
            DtbMenu.Columns.Add("WORD", typeof(string));
            DtbMenu.Columns.Add("ROLE_ID"  , typeof(string ) );
            DtbMenu.Columns.Add("HEAD_IMGPATH", typeof(string));
            // NODE_ID is the key, so a binding method that adds two rows with the same node id
            // throws a ConstraintException; ids must be unique within one menu.
            DtbMenu.PrimaryKey = new DataColumn[] { myCol };

            if (Menu == "1") MenuSettingBinding(DtbMenu); ;
            if (Menu == "2") MenuBinding(DtbMenu); ;
            if (Menu == "3") ReportMenuBind(DtbMenu); ;

            return DsMenu;
        }

      

        /// <summary>
        /// Creates the output shape for GetMenuPayroll: table 0 "Role" for headers and table 1
        /// "MenuItem" for links. Callers fetch them by index, so the add order matters, and the
        /// Role_Id column in both is what ties an item to its header.
        /// </summary>
        private DataSet MenuEmpTyTable()
        {
            var Ds      = new DataSet ();
            var roleDT  = new DataTable   ();
            roleDT.TableName = "Role";

            var menuDT = new DataTable();
            menuDT.TableName = "MenuItem";

            var wRoleid = new DataColumn("Role_Id"  , typeof(int));
            var wText   = new DataColumn("Text"     , typeof(string));
            var wVisble = new DataColumn("Visible"  , typeof(string));
            var wType   = new DataColumn("Type"     , typeof(string));

            roleDT.Columns.Add(wRoleid);
            roleDT.Columns.Add(wText  );
            roleDT.Columns.Add(wVisble);
            roleDT.Columns.Add(wType  );
            Ds.Tables.Add(roleDT);

            var wItemName = new DataColumn("ItemName", typeof(string));
            var wItemUrl  = new DataColumn("ItemUrl" , typeof(string));
            var wImgurl   = new DataColumn("ImgUrl"  , typeof(string));
            var wDisplay  = new DataColumn("Visible" , typeof(string));
            var wOrderno  = new DataColumn("ORDERNO" , typeof(string));
            var wTag      = new DataColumn("Tag"     , typeof(string));
            // ID is an int while ORDERNO is a string; GetMenuPayroll fills both from the same
            // position under a header.
            var wid       = new DataColumn("ID"      , typeof(int   ));
            var wMenuRoleid = new DataColumn("Role_Id" , typeof(int)    );

            menuDT.Columns.Add(wItemName);
            menuDT.Columns.Add(wItemUrl );
            menuDT.Columns.Add(wImgurl  );
            menuDT.Columns.Add(wDisplay );
            menuDT.Columns.Add(wOrderno );
            menuDT.Columns.Add(wTag     );
            menuDT.Columns.Add(wid      );
            menuDT.Columns.Add(wMenuRoleid);
            Ds.Tables.Add(menuDT);
            return Ds;
        }

       /// <summary>
       /// Maps a header number within a menu to its display text, e.g. ("2", "2") gives "Benefits
       /// In Kind". An empty result means no such header; GetMenuPayroll keeps only headers with
       /// text, so adding one here is what makes items under parent id header*1000 appear.
       /// </summary>
       protected string MenuHeader( string HeaderId ,string Menu)
        {
           if (Menu == "1")
            {
               if (HeaderId == "1") return "Setting";
            }
           if (Menu == "2")
           {
               if (HeaderId == "1") return "IR21 Record";
               if (HeaderId == "2") return "Benefits In Kind";
               if (HeaderId == "3") return "Share Option";
           }
           if (Menu == "3")
           {
               if (HeaderId == "1") return "PDF Report";
           }
            return "";
        }

       /// <summary>
       /// Returns the GetMenuDataSet result with a second table appended: a copy of the rows whose
       /// PARENT_ID is 0, e.g. nodes 1000 and 3000 for menu "2". With no such rows the appended
       /// table is a blank DataTable with no columns, so Tables[1] always exists but may be empty.
       /// </summary>
       protected DataSet GetLeftMenu(string Menu)
       {

           var Ds        = new DataSet();
           var dtTempMenu= new DataTable();
           var dtMenu    = new DataTable();
        
           Ds = GetMenuDataSet(Menu);

           dtMenu = Ds.Tables[0];
          
           // Field<int> would throw on a DBNull PARENT_ID; every binding method sets column 1 on
           // each row it adds.
           EnumerableRowCollection<DataRow> query = from myRow in dtMenu.AsEnumerable()
                                                    where myRow.Field<int>("PARENT_ID") == 0
                                                    select myRow;

           if (query != null && query.Count() > 0)
           {
               dtTempMenu = dtMenu.Clone();
               dtTempMenu = query.CopyToDataTable();
               // CopyToDataTable builds its result from a clone of the source table, which keeps
               // the name DTMENU; clearing it avoids a duplicate-name clash when the copy joins
               // the same DataSet.
               dtTempMenu.TableName = string.Empty;
            }

           Ds.Tables.Add(dtTempMenu);
           return Ds;
       }

        /// <summary>
        /// Role rows are made for headers 1 to 10 and kept only where MenuHeader returns text, so
        /// menu "2" keeps 1, 2 and 3 and the others keep only 1. For each kept header h, the
        /// children of node h*1000 become MenuItem rows in the order they were added to DTMENU, not
        /// by ORDER_NO. Header text comes from MenuHeader rather than the WORD of the top-level
        /// rows, which here only decide whether any items are built.
        /// </summary>
        public DataSet GetMenuPayroll(string Menu)
        {
            var dtTempMenuItem = new DataTable();
            var Ds             = MenuEmpTyTable();
            var Ds_menu        = new DataSet();

            var menuItemDT     = Ds.Tables[1];
            var roleDT         = Ds.Tables[0];
            var dt1            = new DataTable();

            // The upper bound of 10 caps the headers; a header numbered above it in MenuHeader
            // would never be shown.
            for (var i = 1; i <= 10; i++)
            {
                var row =roleDT.NewRow();
                // Role_Id is an int column, so the string is converted on assignment and read back
                // as "1", "2" and so on for the header lookup.
                row["Role_Id"] = i.ToString();
                row["Text"  ] = MenuHeader(row["Role_Id"].ToString(), Menu);
                row["Visible"] = "Y"  ;
                row["Type"  ] = "admin" ;
                if(row["Text"].ToString ()==string.Empty ){ }
                else roleDT.Rows.Add(row);
            }
            dtTempMenuItem = new DataTable();
            Ds_menu = GetLeftMenu(Menu);
            // Tables[1] is the top-level copy from GetLeftMenu and Tables[0] the full node list;
            // items are built only when at least one top-level row exists.
            dtTempMenuItem = Ds_menu.Tables[1];
            dt1            = Ds_menu.Tables[0];

            if (dtTempMenuItem != null && dtTempMenuItem.Rows.Count > 0)
            {
                for (var i = 0; i < roleDT.Rows.Count; i++)
                {
                    var role = roleDT.Rows[i]["Role_Id"].ToString ();
                    if (role == "0" || role == string.Empty) { }
                    else
                    {
                         // For menu "2", header 2 gives parent 2000, matching nodes 2020
                         // "Original" and 2030 "Amendment" even though no node 2000 exists.
                         EnumerableRowCollection<DataRow> query = from myRow in dt1.AsEnumerable()
                                                                  where myRow.Field<int>("PARENT_ID") == Convert.ToInt32(role) * 1000
                                                                  select myRow;
                        var cultureInfo = new System.Globalization.CultureInfo("en-US", false);
                        var txtInfo     = cultureInfo.TextInfo;

                        if (query != null && query.Count() > 0)
                        {
                            var dtMainMenu = new DataTable();
                            
                            // Cloning the top-level copy gives an empty table with the DTMENU
                            // columns to stage this header's children.
                            dtMainMenu = dtTempMenuItem.Clone();
                            DataTable dtTemMainMenu1 = query.CopyToDataTable();
                            
                            for (var j = 0; j < dtTemMainMenu1.Rows.Count; j++)
                            {
                                var drTempMMenu = dtMainMenu.NewRow();
                                var iMainMenuName = Convert.ToInt32(dtTemMainMenu1.Rows[j]["NODE_ID"]);
                                var iMainMenuId   = Convert.ToInt32(dtTemMainMenu1.Rows[j]["PARENT_ID"]);
                               
                                drTempMMenu["NODE_ID"] = iMainMenuName;
                                drTempMMenu["PARENT_ID"] = iMainMenuId;
                                drTempMMenu["WORD"] = dtTemMainMenu1.Rows[j]["WORD"].ToString() ;
                                // ROLE_ID comes from the header loop, not from column 6 of the
                                // node, so the value the binding methods set there is not used
                                // here.
                                drTempMMenu["ROLE_ID"] = roleDT.Rows[i]["Role_Id"];
                                
                               // Looks the node up again in the full list by parent and node id to
                               // read its CONTROL link; since the row came from that list the
                               // lookup finds it, and the continue would only skip a node that is
                               // absent.
                               EnumerableRowCollection<DataRow> query1 = from myRow in dt1.AsEnumerable()
                                                                          where myRow.Field<int>("PARENT_ID") == Convert.ToInt32(drTempMMenu["PARENT_ID"]) &&
                                                                          myRow.Field<int>("NODE_ID") == Convert.ToInt32(drTempMMenu["NODE_ID"])
                                                                          select myRow;
                                if (query1 != null && query1.Count() > 0)
                                {
                                    DataTable dtMMenu = query1.CopyToDataTable();
                                    
                                    if (dtMMenu != null && dtMMenu.Rows.Count > 0)
                                    {

                                        drTempMMenu["CONTROL"] = dtMMenu.Rows[0]["CONTROL"];
                                    }
                                    dtMMenu.Dispose();
                                }
                                else { continue; }
                                dtMainMenu.Rows.Add(drTempMMenu);
                            }
                            dtTemMainMenu1.Dispose();
                            // Position j becomes both ID and ORDERNO, so numbering restarts at 0
                            // under each header; an item is identified only by ID together with
                            // Role_Id.
                            for (var j = 0; j < dtMainMenu.Rows.Count; j++)
                            {
                                var SubmenuId = dtMainMenu.Rows[j]["NODE_ID"].ToString().Trim();

                                var drMenu = menuItemDT.NewRow();
                                drMenu["ItemName"] = dtMainMenu.Rows[j]["WORD"].ToString() ;
                                // A node with an empty CONTROL, such as "Assessment Year
                                // Selection", yields an empty ItemUrl rather than being dropped.
                                drMenu["ItemUrl"] = dtMainMenu.Rows[j]["CONTROL"].ToString().Trim();
                                drMenu["ImgUrl"] = "Images/bullect.gif";
                                drMenu["Visible"] = "Y";
                                drMenu["ORDERNO"] = j.ToString();
                                // Tag is "epay" plus the trimmed label, e.g. "epayIRAS Setting";
                                // inner spaces are kept.
                                drMenu["Tag"] = "epay" + dtMainMenu.Rows[j]["WORD"].ToString().Trim();
                                drMenu["ID"] = j;
                                // The name differs in case from "Role_Id"; DataRow lookup by
                                // column name falls back to a case-insensitive match, so this
                                // writes the same column.
                                drMenu["Role_ID"] = Convert.ToInt32(dtMainMenu.Rows[j]["Role_Id"]);
                                menuItemDT.Rows.Add(drMenu);
                            }
                        }
                        else
                        {
                            // A header with no children still gets one MenuItem row with only
                            // Visible and Role_Id set; its other columns are DBNull and Role_Id is
                            // 4 whatever the header's own number.
                            var drMenu = menuItemDT.NewRow();
                            drMenu["Visible"] = "Y";
                            drMenu["Role_ID"] = "4";
                            menuItemDT.Rows.Add(drMenu);
                        }

                    }
                }
            }
            return Ds;
        }


        #region "PAYROLL SETTING MENU"
        /// <summary>
        /// Fills the settings menu: top-level node 1000 and its children 1010, 1020 and,
        /// conditionally, 1030, all reached through header 1.
        /// </summary>
        private void MenuSettingBinding(DataTable dt)
        {
            var dr = dt.NewRow();

            //PARENT-1
            dr[0] = 1000;
            dr[1] = 0;
            dr[2] = 10;
            dr[3] = string.Empty;
            dr[4] = string.Empty;
            dr[5] = "Settings";
            dr[6] = "1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 1010;
            dr[1] = 1000;
            dr[2] = 10;
            dr[3] = "Images/bullect.gif";
            dr[4] = "";
            dr[5] = "Assessment Year Selection";
            dr[6] = "1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 1020;
            dr[1] = 1000;
            dr[2] = 20;
            dr[3] = "Images/bullect.gif";
            dr[4] = "Ir21UI/IR21ParameterSetup.aspx";
            dr[5] = "IRAS Setting";
            dr[6] = "1";
            dt.Rows.Add(dr);

            // The Adhoc Query row is added only when PayrollSession.Customize_Company differs from
            // the literal it is compared to; string != is ordinal and case-sensitive.
            if (PayrollSession.Customize_Company != "LORREVEX")
            {
                dr = dt.NewRow();
                dr[0] = 1030;
                dr[1] = 1000;
                dr[2] = 30;
                dr[3] = "Images/bullect.gif";
                dr[4] = "UserControls/N_ucAdhocQuery.aspx?param=adhoc";
                dr[5] = "Adhoc Query";
                dr[6] = "1";
                dt.Rows.Add(dr);
            }
        }
        #endregion

        #region "EMPLOYEE MENU"
        /// <summary>
        /// Fills the IR21 record menu. The top-level nodes are 1000 and 3000 only; children 2020
        /// and 2030 point at parent 2000, which has no node of its own but is still matched by
        /// header 2 in GetMenuPayroll.
        /// </summary>
        private void MenuBinding(DataTable dt)
        {
            var dr = dt.NewRow();

            //PARENT-1
            dr = dt.NewRow();
            dr[0] = 1000;
            dr[1] = 0;
            dr[2] = 10;
            dr[3] = string.Empty;
            dr[4] = string.Empty;
            dr[5] = "Ir21 Record";
            dr[6] = "2";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 1020;
            dr[1] = 1000;
            dr[2] = 20;
            dr[3] = "Images/bullect.gif";
            dr[4] = "Ir21UI/FormIndexIr21.aspx?param=IR21";
            dr[5] = "Ir21 Record";
            dr[6] = "2";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 2020;
            dr[1] = 2000;
            dr[2] = 20;
            dr[3] = "Images/bullect.gif";
            dr[4] = "Ir21UI/FormIndexIr21.aspx?param=O";
            dr[5] = "Original";
            dr[6] = "2";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 2030;
            dr[1] = 2000;
            dr[2] = 30;
            dr[3] = "Images/bullect.gif";
            dr[4] = "Ir21UI/FormIndexIr21.aspx?param=A";
            dr[5] = "Amendment";
            dr[6] = "2";
            dt.Rows.Add(dr);

            //Parent-3
            dr = dt.NewRow();
            // Node 3000 gives header 3 its children 3010 and 3020 through the parent = header*1000
            // rule.
            dr[0] = 3000;
            dr[1] = 0;
            dr[2] = 10;
            dr[3] = string.Empty;
            dr[4] = string.Empty;
            dr[5] = "Share Option";
            dr[6] = "3";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 3010;
            dr[1] = 3000;
            dr[2] = 10;
            dr[3] = "Images/bullect.gif";
            dr[4] = "Ir21UI/FormIndexIr21.aspx?param=APPDX2";
            dr[5] = "A8B-Share Option 2";
            dr[6] = "3";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 3020;
            dr[1] = 3000;
            dr[2] = 20;
            dr[3] = "Images/bullect.gif";
            dr[4] = "Ir21UI/FormIndexIr21.aspx?param=APPDX3";
            dr[5] = "A8B-Share Option 3";
            dr[6] = "3";
            dt.Rows.Add(dr);
        }

        #endregion

        #region "REPORT MENU"

        /// <summary>
        /// All items hang under parent 1000, so they appear under role 1, the "PDF Report" header.
        /// Only "Ir21 Report" has a link in CONTROL: the IR21 form's print page.
        /// </summary>
        private void ReportMenuBind(DataTable dt)
        {
            var dr = dt.NewRow();

            //PARENT-1
            dr[0] = 1000;
            dr[1] = 0;
            dr[2] = 10;
            dr[3] = string.Empty;
            dr[4] = string.Empty;
            dr[5] = "Reports (PDF)";
            dr[6] = "1";
            dt.Rows.Add(dr);


            dr = dt.NewRow();
            dr[0] = 1020;
            dr[1] = 1000;
            dr[2] = 20;
            dr[3] = "Images/bullect.gif";
            dr[4] = "Ir21UI/IndexForm_IR21.aspx";
            dr[5] = "Ir21 Report";
            dr[6] = "1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            // Rows labelled "*" with no link still become MenuItem rows; ORDER_NO values such as
            // 22 and 36 are stored, but output order follows the order rows are added here.
            dr[0] = 1022;
            dr[1] = 1000;
            dr[2] = 22;
            dr[3] = "Images/bullect.gif";
            dr[4] = "";
            dr[5] = "*";
            dr[6] = "1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 1030;
            dr[1] = 1000;
            dr[2] = 30;
            dr[3] = "Images/bullect.gif";
            dr[4] = "";
            dr[5] = "Benefit In Kind - Original";
            dr[6] = "1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 1035;
            dr[1] = 1000;
            dr[2] = 35;
            dr[3] = "Images/bullect.gif";
            dr[4] = "";
            dr[5] = "Benefit In Kind - Amendment";
            dr[6] = "1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 1036;
            dr[1] = 1000;
            dr[2] = 36;
            dr[3] = "Images/bullect.gif";
            dr[4] = "";
            dr[5] = "*";
            dr[6] = "1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 1040;
            dr[1] = 1000;
            dr[2] = 40;
            dr[3] = "Images/bullect.gif";
            dr[4] = "";
            dr[5] = "Share Option 2";
            dr[6] = "1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = 1050;
            dr[1] = 1000;
            dr[2] = 50;
            dr[3] = "Images/bullect.gif";
            dr[4] = "";
            dr[5] = "Share Option 3";
            dr[6] = "1";
            dt.Rows.Add(dr);
        }
        #endregion
    }
}
