/*
 * Master page for the casual pay screens that decides which menu links show and where the data
 * entry link points. On first load UserAccess hides the menu items that the user's access rows
 * mark as not viewable. It also hides the transfer link when no target database is set up. On
 * every load the new_casual app setting may redirect the data entry link. CasualHourLimit is
 * shared between the two methods: UserAccess fills it on first load and Page_Load refills it on
 * postbacks.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualMaster : MasterPage
    {
        /// <summary>
        /// Stores and returns a string; nothing in this class reads it.
        /// </summary>
        public string PageAccess
        {
            get
            {
                return _PageAccess;
            }
            set
            {
                _PageAccess = value;
            }
         }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Menu items are hidden only on the first load, not on postbacks.
                UserAccess();

            }
                
            if (System.Configuration.ConfigurationManager.AppSettings["new_casual"] != null && System.Configuration.ConfigurationManager.AppSettings["new_casual"].ToString() == "1")
            {
                // Setting "1" sends the data entry link to NewCasualDataEntry.aspx; any value
                // other than "1" or "2" leaves the link as set in the markup.
                menu_casualentry.HRef = "NewCasualDataEntry.aspx";
            }
            // Setting 2 picks the data entry page by whether a daily hour limit is configured.
            // UserAccess does not run on postbacks, so the limit is loaded here in that case.
            if (System.Configuration.ConfigurationManager.AppSettings["new_casual"] != null && System.Configuration.ConfigurationManager.AppSettings["new_casual"].ToString() == "2")
            {
                if (IsPostBack)
                    CasualHourLimit = new Core.BaseAdapter().LoadSetupParam("casual_hours_per_day", "ePayroll");
                if(CasualHourLimit!=string.Empty)
                    menu_casualentry.HRef = "CasualDataEntryWithPagingWithOT.aspx";
                else
                    menu_casualentry.HRef = "CasualDataEntryWithPaging.aspx";
            }

        }
        private string _PageAccess = "";
        /// <summary>
        /// Holds the raw casual_hours_per_day setup value; in Page_Load an empty value selects the
        /// paging page without OT.
        /// </summary>
        string CasualHourLimit = string.Empty;
        private void UserAccess()
        {
            Core.BaseAdapter objbase = new Core.BaseAdapter();
            string SetupTargetEPayrollDB = objbase.LoadSetupParam("casual_targetdb", "ePayroll").Trim();
            CasualHourLimit = objbase.LoadSetupParam("casual_hours_per_day", "ePayroll");

            // Without an EPayrollToken in session nothing below runs, so no menu item is hidden,
            // the transfer link included.
            if (((EPayrollToken)this.Session["EPayrollToken"]) != null)
            {
                System.Data.DataTable dtuseraccess = ((EPayrollToken)this.Session["EPayrollToken"]).DtUserAccess;
                System.Data.DataView dvView = new System.Data.DataView(dtuseraccess);
                // A node under parent 10070000 hides its menu item when at least one row for it
                // has ALLOW_VIEW 'F'; the same view is reused, and each filter replaces the
                // previous one.
                string rowfilter = "PARENT_ID = '10070000' AND NODE_ID='1070010' AND ALLOW_VIEW='F'";
                dvView.RowFilter = rowfilter;
                if (dvView.Count > 0)
                {
                    menu_casualentry.Visible = false;

                }
                rowfilter = "PARENT_ID = '10070000' AND NODE_ID='1070012' AND ALLOW_VIEW='F'";
                dvView.RowFilter = rowfilter;
                if (dvView.Count > 0)
                {
                    menu_import.Visible = false;

                }

                rowfilter = "PARENT_ID = '10070000' AND NODE_ID='1070014' AND ALLOW_VIEW='F'";
                dvView.RowFilter = rowfilter;
                if (dvView.Count > 0)
                {
                    menu_process.Visible = false;

                }

                rowfilter = "PARENT_ID = '10070000' AND NODE_ID='1070016' AND ALLOW_VIEW='F'";
                dvView.RowFilter = rowfilter;
                if (dvView.Count > 0)
                {
                    menu_allow.Visible = false;

                }
                rowfilter = "PARENT_ID = '10070000' AND NODE_ID='1070018' AND ALLOW_VIEW='F'";
                dvView.RowFilter = rowfilter;
                if (dvView.Count > 0)
                {
                    menu_batch.Visible = false;

                }
                // The transfer link is hidden whenever no target database is set up, whatever the
                // access rows say; its access row is checked only when a target database is set.
                if (SetupTargetEPayrollDB.Trim() == string.Empty)
                {
                    menu_transfer.Visible = false;
                }
                else
                {
                    rowfilter = "PARENT_ID = '10070000' AND NODE_ID='1070020' AND ALLOW_VIEW='F'";
                    dvView.RowFilter = rowfilter;
                    if (dvView.Count > 0)
                    {
                        menu_transfer.Visible = false;

                    }
                }
            }
        
        }
    }
}
