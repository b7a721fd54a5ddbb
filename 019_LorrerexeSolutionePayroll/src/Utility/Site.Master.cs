/*
 * Hides entries in the page's menu that the signed-in user may not view, on every load of this
 * master page. Page_Load calls UserAccess, which reads the access table from the session token,
 * keeps the rows whose PARENT_ID is 1002000, and hides the matching anchor when that row's
 * ALLOW_VIEW is "F".
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Infragistics.WebUI.UltraWebChart;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public class GlobalChangePage : System.Web.UI.MasterPage
    {
        #region "Declaration Section"

        DataTable dtUserAccess = null;
        private string QueryStringIconMenu = string.Empty;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlAnchor node_1002000_1002010;
        protected HtmlAnchor node_1002000_1002020;
        protected HtmlAnchor node_1002000_1002030;
        protected ContentPlaceHolder cpGlobalChange;

        #endregion

        #region "Page Event"

        protected void Page_Load(object sender, EventArgs e)
        {
            UserAccess();
        }

        #endregion

        #region "User Defined Function"

        private void UserAccess()
        {
            // Without a token nothing is hidden, so all three links keep their markup visibility.
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvNode = new DataView(dtUserAccess);
                // The filter compares against a quoted string, so PARENT_ID must match the text
                // exactly.
                dvNode.RowFilter = "PARENT_ID = '1002000'";
                if (dvNode != null && dvNode.Count > 0)
                {
                    for (int i = 0; i < dvNode.Count; i++)
                    {
                        // Each row overwrites the shared NodeID and View fields, which keep the
                        // last row's values after the loop.
                        NodeID = dvNode[i]["NODE_ID"].ToString();
                        View = dvNode[i]["ALLOW_VIEW"].ToString();

                        if (NodeID == "1002010")
                        {
                            // Only an exact "F" hides a link; any other value, including "f" or
                            // empty, leaves it as declared. Visible is never set back to true.
                            if (View == "F")
                            {
                                this.node_1002000_1002010.Visible = false;
                            }
                        }

                        if (NodeID == "1002020")
                        {
                            if (View == "F")
                            {
                                this.node_1002000_1002020.Visible = false;
                            }
                        }      

                        if (NodeID == "1002030")
                        {
                            if (View == "F")
                            {
                                this.node_1002000_1002030.Visible = false;
                            }
                        }                

                    }

                }

            }
        }

        #endregion

        private string NodeID = string.Empty;
        private string View = string.Empty;

    }



   
}
