/*
 * Hides links in the export/import menu according to the signed-in user's view rights, the user id
 * and two app settings. UserAccess walks the access rows whose PARENT_ID is '350001' and hides the
 * anchor matching each row's NODE_ID when ALLOW_VIEW is "F". Anchors are only ever hidden here, so
 * otherwise the markup default holds. Page_Load runs UserAccess and then hides the template-table
 * link unless the UseTemplateTable setting is exactly "1".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class ExportImportMasterPage : MasterPage
    {
        private string QueryStringIconMenu = string.Empty;

        /// <summary>
        /// Hold the current access row's node id and view flag while UserAccess loops; each row
        /// overwrites them.
        /// </summary>
        private string NodeID = string.Empty;
        private string View = string.Empty;
        private DataTable dtUserAccess;

        protected void Page_Load(object sender, EventArgs e)
        {
            UserAccess();
            ////Remove menu llink for Template Table
            if (ConfigurationManager.AppSettings["UseTemplateTable"] == null || ConfigurationManager.AppSettings["UseTemplateTable"] != "1")
            {
                // A missing UseTemplateTable setting also hides the link.
                node_350001_350008.Visible = false;
            }
        }

        private void UserAccess() 
        {
           
            // With no session token, no link is hidden because of access rights.
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "PARENT_ID = '350001'";
                if (dv != null && dv.Count > 0)
                {
                    for (int i = 0; i < dv.Count; i++)
                    {

                        NodeID = dv[i]["NODE_ID"].ToString();
                        View = dv[i]["ALLOW_VIEW"].ToString();
                        
                        //nodeImportExportGeneral
                        if (NodeID == "350002" && View == "F")
                        {
                             node_350001_350002.Visible = false;
                        }

                        //nodePayTransferCodeSetup
                        if (NodeID == "350003" && View == "F")
                        {
                            node_350001_350003.Visible = false;
                        }

                        //PayTransferCodeMap
                        if (NodeID == "350004" && View == "F")
                        {
                            node_350001_350004.Visible = false;
                        }
                        
                        //PayTransferCodeCategoryMapping
                        if (NodeID == "350005" && View == "F")
                        {
                            node_350001_350005.Visible = false;
                        }

                        //PayTransferGlobalSetup                        
                        if (NodeID == "350006" && View == "F")
                        {
                            node_350001_350006.Visible = false;
                        }

                        //YEPayTransferBalance
                        if (ConfigurationManager.AppSettings["NewRun"] != null && ConfigurationManager.AppSettings["NewRun"] != "1")
                        {
                            // Hides the year-end link only when the NewRun setting exists and is
                            // not "1"; a missing setting leaves it visible. This check and the
                            // user-id check below repeat for each row, and run only when at least
                            // one child row exists.
                            node_350001_350007.Visible = false;
                        }
                        if (NodeID == "350007" && View == "F")
                        {
                            node_350001_350007.Visible = false;
                        }

                        //YETemplateTable
                        if (EPayrollSession.sUserId != "SUPPORT")
                        {
                            // Apart from its access flag and the setting checked in Page_Load, the
                            // template-table link stays visible only for the user id "SUPPORT".
                            node_350001_350008.Visible = false;
                        }
                        if (NodeID == "350008" && View == "F")
                        {
                            node_350001_350008.Visible = false;
                        }


                    }
                }
            }
            
            
        }
    }
}
