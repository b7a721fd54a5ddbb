/*
 * Builds the ePayroll left menu as nested collapsible panels from rows carrying NODE_ID,
 * PARENT_ID, WORD, IMG_PATH, ORDER_NO and CONTROL. BuildMenu loads the rows once into dtMenu, then
 * starts CreateMenu at a synthetic root with node id 0. CreateMenu recurses down the PARENT_ID
 * links: an item with children, or any top-level item, becomes a WebPanel, and a deeper childless
 * item becomes a Node that opens its CONTROL in the "mainframe" frame. Leaves under the same panel
 * share one tree control. CheckVersion runs first because it sets the image path prefix that leaf
 * nodes use.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Reflection;
using System.Web.UI.WebControls;


using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;


namespace Lorrerex.eSolution.ePayroll
{

    public class LeftMenuBuilder
    {
        
        
        /// <summary>
        /// Caches the loaded rows, and its TableName records which menu they belong to. A second
        /// BuildMenu call with the same name on the same instance therefore adds no controls.
        /// </summary>
        DataTable dtMenu = null;
        /// <summary>
        /// Holds the most recently created panel, and each deeper recursion overwrites it.
        /// </summary>
        WebPanel wpnlControl = null;
        /// <summary>
        /// Set to "." when the navigator assembly loads, otherwise empty. With "." an IMG_PATH of
        /// "x.png" becomes "../x.png", and with "" it becomes "./x.png".
        /// </summary>
        string sImagePath = "";

        private void CheckVersion()
        {
            try
            {
                // CodeBase is a URI, so its file prefix is stripped to leave a plain folder path
                // for LoadFile.
                string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(@"file:\", "").Replace("file:/","/");
                // LoadFile throws when the assembly is absent, which sends control to the catch
                // that clears the prefix.
                Assembly assembly = Assembly.LoadFile(path + @"\Infragistics4.WebUI.UltraWebNavigator.v11.1.dll");
                sImagePath = ".";
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                sImagePath = "";
            }
        }
        /// <summary>
        /// Build Menu
        /// </summary>
        /// <param name="control"></param>
        public void BuildMenu(System.Web.UI.UserControl control, string access, string userId)
        {
            // The public entry always uses the table name "DTMenu", so repeat calls on one
            // instance reuse the cached rows.
            BuildMenu("DTMenu" ,control, access, userId);
        }

        private void BuildMenu(string param, System.Web.UI.UserControl control, string access, string userId)
        {
            CheckVersion();
            if (dtMenu == null || dtMenu.TableName != param)
            {
                string strAccess = access;
                string strUser = userId;
                
                // Only the first table of the returned set is used.
                DataSet dsMenu = new LeftMenuDataSet().GetMenuDataSet(strAccess, strUser, "EPAYROLL");
                dtMenu = dsMenu.Tables[0];
                dtMenu.TableName = param;

                // The root item with node id 0 gets no panel of its own. CreateMenu uses it only
                // to select rows whose PARENT_ID is null or 0.
                MenuBarItem MenuBarItem = new MenuBarItem();
                MenuBarItem.nodeId = 0;
                MenuBarItem.item = "";
                MenuBarItem.imgPath = "";
                CreateMenu(MenuBarItem, 0, control);
            }
        }

        /// <summary>
        /// Create Menu
        /// </summary>
        /// <param name="MenuBarItem"></param>
        /// <param name="level"></param>
        /// <param name="parent"></param>
        private void CreateMenu(MenuBarItem MenuBarItem, int level, Control parent)
        {
            string strCond = "";
            // Each call builds a fresh view over the whole cached table and narrows it to the
            // current item's children.
            DataView dv = new DataView(dtMenu);
            if (MenuBarItem.nodeId == 0) 
                strCond = "PARENT_ID is null or PARENT_ID=0";
            else 
                strCond = "PARENT_ID =" + MenuBarItem.nodeId.ToString();
            dv.RowFilter = strCond;
            // Only the root level is sorted by ORDER_NO then NODE_ID here; other levels keep table
            // order unless a case below sets a sort.
            if (MenuBarItem.nodeId == 0) dv.Sort = "ORDER_NO, NODE_ID";

            #region Custom Ordering
            // ReorderItemInDV moves node 13600 to follow 13200 when both are at this level. It
            // returns a view over a copied table that is already filtered, so the sorts below act
            // on that copy.
            dv = ReorderItemInDV(dv, "NODE_ID", "13600", "13200");
            #endregion
            // Children of these five nodes are sorted alphabetically by WORD, which overrides the
            // reordering above.
            if (MenuBarItem.nodeId == 4000 || MenuBarItem.nodeId == 14000 || MenuBarItem.nodeId == 8000 || MenuBarItem.nodeId == 16000 || MenuBarItem.nodeId == 11000)
            {
                dv.Sort = "WORD ASC";
            }
            if (MenuBarItem.nodeId == 10000)
            {
                dv.Sort = "ORDER_NO, NODE_ID";
            }


            Control ctrlBase = null;
            UltraWebTree utrMenuBar = null;

            // A panel is made for an item with children and for every top-level item, even one
            // with no children. Only childless items deeper than level 1 reach the leaf branch
            // below.
            if (dv.Count > 0 || level == 1)
            {
                if (MenuBarItem.nodeId != 0)
                {
                    string sId = "";
                    sId = MenuBarItem.nodeId.ToString();
                    wpnlControl = BuildWebPanel(level, MenuBarItem.nodeId);
                    wpnlControl.ID = sId;
                    wpnlControl.Text = MenuBarItem.item;
                    // Node 5000 starts expanded and every other panel starts collapsed.
                    if (sId == "5000")
                    {
                        wpnlControl.Expanded = true;
                    }
                    else {
                        wpnlControl.Expanded = false;
                    }
                    parent.Controls.Add(wpnlControl);
                    string sMenuClientId = wpnlControl.ClientID;
                    // The script names are built only when ClientID splits into exactly two parts.
                    // For example, "uc_5000" gives "uc$5000$5000" and then
                    // "igtree_uc$5000$5000tn_Events".
                    string[] arrclientid = sMenuClientId.Split('_');
                    if (arrclientid.Length == 2)
                    {
                        sMenuClientId = sMenuClientId.Replace("_", "$") + "$" + arrclientid[1];

                        string sFnClientClick = "igtree_" + sMenuClientId + "tn_Events";
                        string sFnClientClick1 = "igtree_" + sMenuClientId + "tn_Levels";
                        string sFnClientClick2 = "igtree_" + sMenuClientId + "tn_cs";

                        if (!parent.Page.ClientScript.IsClientScriptBlockRegistered(sFnClientClick))
                        {
                            // This defines three empty JavaScript functions under the derived tree
                            // names.
                            parent.Page.ClientScript.RegisterClientScriptBlock(parent.Page.GetType(), sMenuClientId, "<script language=javascript>function " + sFnClientClick + "(){} function " + sFnClientClick1 + "(){} function " + sFnClientClick2 + "(){}</script>");
                        }
                    }
                }
                if (dv.Count > 0)
                {
                    WebPanel wpnlParent = wpnlControl;
                    foreach (DataRowView dr in dv)
                    {
                        MenuBarItem mnItem = CreateMenuBarItem(dr);
                        // Children of the root go straight under the parent control. Deeper items
                        // go under the panel created just above. The recursion overwrites
                        // wpnlControl, so the panel is kept in a local before the loop.
                        if (MenuBarItem.nodeId != 0)
                            CreateMenu(mnItem, level + 1, wpnlParent);
                        else
                            CreateMenu(mnItem, level + 1, parent);
                    }
                }
            }
            else if (level != 0)
            {


                string id = "";
                // The tree is looked up under the parent's ID plus "tn". Leaves under one panel
                // therefore land in a single shared tree, and only the first leaf creates it.
                id = parent.ID + "tn";
                ctrlBase = parent.FindControl(id);
                if (ctrlBase == null)
                {
                    utrMenuBar = this.BuildWebTree();
                    utrMenuBar.ID = id;
                }
                else
                {
                    utrMenuBar = ctrlBase as UltraWebTree;
                }
                Node nNode = new Node();
                nNode.DataKey = MenuBarItem.nodeId.ToString();
                nNode.TargetUrl = MenuBarItem.control;
                nNode.TargetFrame = "mainframe";
                // A blank or null IMG_PATH gives no image; otherwise the sImagePath prefix from
                // CheckVersion is applied.
                nNode.ImageUrl = (MenuBarItem.imgPath == "" || MenuBarItem.imgPath == null) ? "" : sImagePath + "./" + MenuBarItem.imgPath;
                nNode.Text = MenuBarItem.item;
                nNode.Tag = MenuBarItem;
                nNode.HoverClass = "nodeHover";
                nNode.HiliteClass = "nodeHiligth";
                utrMenuBar.Nodes.Add(nNode);
                nNode.Collapse(true);
            }
            // The tree is added to the parent only when it was just created here; a reused tree is
            // already in place, and the panel branch leaves utrMenuBar null.
            if (ctrlBase == null && utrMenuBar!=null)
            {
                parent.Controls.Add(utrMenuBar);
            }
        }
        private MenuBarItem CreateMenuBarItem(System.Data.DataRowView dr)
        {
            MenuBarItem _MenuBarItem = new MenuBarItem();
            // NODE_ID and ORDER_NO go through Convert.ToInt32, which throws on a DBNull value.
            // Text columns are trimmed before use.
            _MenuBarItem.nodeId = Convert.ToInt32(dr["NODE_ID"]);
            _MenuBarItem.parentId = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(dr["PARENT_ID"]);
            _MenuBarItem.item = dr["WORD"].ToString().Trim();

            _MenuBarItem.imgPath = dr["IMG_PATH"].ToString().Trim();
            _MenuBarItem.orderNo = Convert.ToInt32(dr["ORDER_NO"]);
            string sURL = dr["CONTROL"].ToString().Trim();
            _MenuBarItem.control = sURL;
            return _MenuBarItem;
        }
        /// <summary>
        /// Build Web Panel
        /// </summary>
        /// <param name="level"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private WebPanel BuildWebPanel(int level, int id)
        {
            // Every panel gets the same fixed 200px width and styling, and
            // ControlUtil.FormatWebPanel runs after these settings.
            WebPanel wpnl = new WebPanel();
            wpnl.CssClass = "c-menu_header c-menu_header_bg";
            wpnl.Style.Add("width", "200px");
            wpnl.Header.ExpandedAppearance.Style.Width = System.Web.UI.WebControls.Unit.Pixel(200);
            wpnl.Header.ExpandedAppearance.Styles.Height = System.Web.UI.WebControls.Unit.Pixel(25);
            wpnl.Header.ExpandedAppearance.Styles.Padding.Left = System.Web.UI.WebControls.Unit.Pixel(10);
            wpnl.Header.ExpandedAppearance.Styles.BorderColor =  System.Drawing.Color.Gray;
            wpnl.PanelStyle.BorderColor = System.Drawing.Color.Gray;
            wpnl.PanelStyle.BorderDetails.ColorBottom = System.Drawing.Color.Transparent;
            wpnl.Header.BorderColor = System.Drawing.Color.Gray;
            wpnl.Header.HoverAppearance.Styles.BackgroundImage = "../Image/hovermenu.png";
            wpnl.Header.CollapsedAppearance.Styles.BackgroundImage = "../LeftIcon/menubar.png";
            wpnl.PanelStyle.Padding.Top = System.Web.UI.WebControls.Unit.Pixel(5);
            wpnl.PanelStyle.Padding.Bottom = System.Web.UI.WebControls.Unit.Pixel(10);
            ControlUtil.FormatWebPanel(wpnl);
            return wpnl;
        }
        /// <summary>
        /// Build Web Tree
        /// </summary>
        /// <returns></returns>
        private UltraWebTree BuildWebTree()
        {
            Lorrerex.eSolution.Controls.UltraWebTree utrMenuBar = new Lorrerex.eSolution.Controls.UltraWebTree();
            ControlUtil.FormatWebTree(utrMenuBar);
            return utrMenuBar;
        }
        /// <summary>
        /// Moves the row whose findColumn equals findValue to just after the row equal to
        /// NextToValue. For example, [13200, 13500, 13600] becomes [13200, 13600, 13500]. If either
        /// row is missing, the original view comes back unchanged.
        /// </summary>
        private DataView ReorderItemInDV(DataView dv, string findColumn, string findValue, string NextToValue)
        {
            DataTable tempDataTable = dv.ToTable();

            DataRow[] rowToFind = tempDataTable.Select(findColumn + "='" + findValue + "'");
            DataRow[] rowToStay = tempDataTable.Select(findColumn + "='" + NextToValue + "'");
            if (rowToFind.Length != 0 && rowToStay.Length != 0)
            {
                int currentIndex = tempDataTable.Rows.IndexOf(rowToFind[0]);
                int newIndex = tempDataTable.Rows.IndexOf(rowToStay[0]);
                DataRow currentRow = tempDataTable.Rows[currentIndex];
                // The row is cloned through ItemArray because a removed DataRow cannot be inserted
                // again.
                DataRow newRow = tempDataTable.NewRow();
                newRow.ItemArray = currentRow.ItemArray;
                tempDataTable.Rows.Remove(currentRow);
                tempDataTable.Rows.InsertAt(newRow, newIndex + 1);
                dv = new DataView(tempDataTable);
            }
            return dv;
        }
    }
}
