/*
 * Hides setup menu items the session user may not view, then hides each of four groups whose nodes
 * are all denied, and finally decides whether to hide menuAll. UserAccess runs on every load and
 * filters the session token's access table one node ID at a time: company setup 1010–1040, payroll
 * setup 2010–2070, statutory setup 3010–3030 and utility setup 4010–4170. An item is hidden when
 * its ALLOW_VIEW reads "F". A group is hidden when every node in it reads "F", and each group left
 * visible adds one to a counter. menuAll is hidden when exactly one group remains.
 */
namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Core;

    public partial class IconMenu_Setup : EPayrollBasePage
    {
        /// <summary>
        /// Assigned from the session token on each load; stays null when there is no token.
        /// </summary>
        DataTable dtUserAccess = null;
        private string NodeID = string.Empty;

        /// <summary>
        /// Recomputes visibility on every request, postbacks included, since nothing checks
        /// IsPostBack.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            UserAccess();
        }

        /// <summary>
        /// Walks the four groups in order, and the counter must have seen all four groups before
        /// the final test on menuAll.
        /// </summary>
        private void UserAccess()
        {
            // Without a token no control is touched and count is never checked, so every item,
            // every group and menuAll keep the visibility they already had.
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                // One view serves every lookup: each RowFilter assignment replaces the last, so
                // Count and row 0 refer to the node just named, and extra rows for the same node
                // are ignored.
                DataView dvUserAccess = new DataView(dtUserAccess);
                // Each string stays empty unless its node has a row. An empty value never equals
                // "F", so a missing node counts as allowed for both its item and its group.
                string Batch_Group = string.Empty, Compainy_Setup = string.Empty, Global_Setup = string.Empty, UserProfile_Setup = string.Empty,
                   Allow_Deduc = string.Empty, Bank_Master = string.Empty, Code_Setup = string.Empty, Cost_Centre = string.Empty,
                   Formula_Setup = string.Empty, Pay_Group_Setup = string.Empty, Worker_Code_Setup = string.Empty,
                   Com_Fund = string.Empty, CPF_Setup = string.Empty, Foreign_Levy = string.Empty,
                   Global_change = string.Empty, New_year_rollover = string.Empty, File_Backup = string.Empty, File_Restore = string.Empty,
                   Termin_InActive = string.Empty, Change_Section = string.Empty, Import_Module = string.Empty, Leave_taken_rpt = string.Empty;

                // Counts the groups left visible, from 0 to 4; each group's else branch adds one.
                int count = 0;
                //Company Setup
                dvUserAccess.RowFilter = "NODE_ID = '1010'";
                // Reading ALLOW_VIEW and hiding the item both happen inside the same Count check,
                // so a node without a row neither hides its item nor sets its string.
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Batch_Group = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    // The match is exact and case-sensitive, so "f" keeps the item shown, and so
                    // does a DBNull value, which becomes an empty string.
                    if (Batch_Group == "F")
                    {
                        libatchgroup.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '1020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    // Trimmed so padding in the stored value still matches "F".
                    Compainy_Setup = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Compainy_Setup == "F")
                    {
                        licompaniessetup.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '1030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Global_Setup = dvUserAccess[0]["ALLOW_VIEW"].ToString();
                    if (Global_Setup == "F")
                    {
                        liglobalsetup.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '1040'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    UserProfile_Setup = dvUserAccess[0]["ALLOW_VIEW"].ToString();
                    if (UserProfile_Setup == "F")
                    {
                        liuserprofilesetup.Visible = false;
                    }
                }

                // Example: 1010–1030 read "F" but 1040 has no row, so UserProfile_Setup is empty.
                // The test fails, menuCompanySetup stays and count goes to 1.
                if (Batch_Group == "F" && Compainy_Setup == "F" && Global_Setup == "F" && UserProfile_Setup == "F")
                {
                    menuCompanySetup.Visible = false;
                }
                else
                {
                    // A group counts as visible even when only some of its items are shown.
                    count++;
                }

                //Payroll Setup
                dvUserAccess.RowFilter = "NODE_ID = '2010'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Allow_Deduc = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Allow_Deduc == "F")
                    {
                        liallowdeduc.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '2020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Bank_Master = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Bank_Master == "F")
                    {
                        libankmaster.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '2030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Code_Setup = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Code_Setup == "F")
                    {
                        licodesetup.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '2040'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Cost_Centre = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Cost_Centre == "F")
                    {
                        licostcentre.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '2050'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Formula_Setup = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Formula_Setup == "F")
                    {
                        liformulasetup.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '2060'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Pay_Group_Setup = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Pay_Group_Setup == "F")
                    {
                        lipaygroupsetup.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '2070'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Worker_Code_Setup = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Worker_Code_Setup == "F")
                    {
                        liworkcodesetup.Visible = false;
                    }
                }

                // All seven payroll setup nodes must read "F" to hide this group; any one allowed
                // or missing node keeps it and adds to count.
                if (Allow_Deduc == "F" && Bank_Master == "F" && Code_Setup == "F" && Cost_Centre == "F"
                    && Formula_Setup == "F" && Pay_Group_Setup == "F" && Worker_Code_Setup == "F")
                {
                    // Hiding the group does not reset anything for its items, which were already
                    // hidden one by one above.
                    menuPayrollSetup.Visible = false;
                }
                else
                {
                    count++;
                }

                //Statutory Setup
                dvUserAccess.RowFilter = "NODE_ID = '3010'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Com_Fund = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Com_Fund == "F")
                    {
                        licommunityfund.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '3020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    CPF_Setup = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (CPF_Setup == "F")
                    {
                        licpfsetup.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '3030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Foreign_Levy = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Foreign_Levy == "F")
                    {
                        liforeignlevy.Visible = false;
                    }
                }

                // The statutory group has three nodes, and the same all-"F" rule applies.
                if (Com_Fund == "F" && CPF_Setup == "F" && Foreign_Levy == "F")
                {
                    menuStatutorySetup.Visible = false;
                }
                else
                {
                    count++;
                }

                //Utility Setup
                dvUserAccess.RowFilter = "NODE_ID = '4010'";
                // Utility nodes are not evenly spaced (4010, 4030, 4115, 4116, 4100, 4120, 4130,
                // 4170), and each if here guards a single unbraced statement.
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Global_change = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Global_change == "F")
                        liuglobalchange.Visible = false;
                }

                dvUserAccess.RowFilter = "NODE_ID = '4030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    New_year_rollover = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (New_year_rollover == "F")
                        liuininewyear.Visible = false;
                }
                dvUserAccess.RowFilter = "NODE_ID = '4115'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    File_Backup = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (File_Backup == "F")
                        liufilebackup.Visible = false;
                }
                dvUserAccess.RowFilter = "NODE_ID = '4116'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    File_Restore = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (File_Restore == "F")
                        liufilerestore.Visible = false;
                }

                dvUserAccess.RowFilter = "NODE_ID = '4100'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Termin_InActive = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Termin_InActive == "F")
                        liuterinactivestaff.Visible = false;
                }
                dvUserAccess.RowFilter = "NODE_ID = '4120'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Change_Section = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Change_Section == "F")
                        liuchangesectioncode.Visible = false;
                }

                dvUserAccess.RowFilter = "NODE_ID = '4130'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Import_Module = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Import_Module == "F")
                        liuimportmodule.Visible = false;
                }

                dvUserAccess.RowFilter = "NODE_ID = '4170'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Leave_taken_rpt = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Leave_taken_rpt == "F")
                        liuleavetakenrpt.Visible = false;
                }

                // All eight utility nodes must read "F" to hide this group and leave count
                // unchanged.
                if (Global_change == "F" && New_year_rollover == "F" && File_Backup == "F"
                    && File_Restore == "F" && Termin_InActive == "F" && Change_Section == "F"
                    && Import_Module == "F" && Leave_taken_rpt == "F")
                {
                    // Hidden groups add nothing to count, which drives the menuAll test below.
                    menuUtilitySetup.Visible = false;
                }
                else
                {
                    count++;
                }

                // Example: only payroll setup has an allowed node, so count is 1 and menuAll is
                // hidden while menuPayrollSetup keeps its visibility. With count 0 (every group
                // hidden) or 2 to 4, menuAll is left as it was.
                if (count == 1)
                {
                    // Only menuAll is changed here; the single visible group and its items keep
                    // the visibility set above.
                    menuAll.Visible = false;
                }
            }
        }
    }
}
