/*
 * Hides individual payroll menu items, and then whole groups, for nodes the session user may not
 * view. UserAccess runs on every load. It filters the session token's access table by one node ID
 * at a time and hides an item whose ALLOW_VIEW is "F". After each range it hides the group when
 * every node in that range says "F". Processing nodes are 6010–6040 and records nodes are
 * 7010–7030, and menuAll is hidden only when both groups are.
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

    public partial class IconMenu_Payroll : EPayrollBasePage
    {
        /// <summary>
        /// Set from the session token on each load; stays null when the session holds no token.
        /// </summary>
        DataTable dtUserAccess = null;
        private string NodeID = string.Empty;

        /// <summary>
        /// Runs on postbacks as well as first loads, so visibility is recomputed on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            UserAccess();
        }

        private void UserAccess()
        {
            // With no token no control is changed, so every item and group keeps the visibility it
            // already had.
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                // A single view is reused, and each new RowFilter replaces the last one. Count and
                // row 0 therefore refer only to the node just named, and any duplicate rows after
                // the first are ignored.
                DataView dvUserAccess = new DataView(dtUserAccess);
                string Payroll_Process = string.Empty, Bonus_Process = string.Empty,
                       Special_Process = string.Empty, Festival_Advance = string.Empty,
                       Payroll_Rec = string.Empty, Bonus_Rec = string.Empty, Special_Rec = string.Empty;

                //Payroll & Bonus Processing
                dvUserAccess.RowFilter = "NODE_ID = '6010'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Payroll_Process = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    // An item is hidden only for an exact, case-sensitive "F"; a missing row
                    // leaves the local string empty and the item shown, and so does a DBNull
                    // value.
                    if (Payroll_Process == "F")
                    {
                        liProcess.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '6020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Bonus_Process = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Bonus_Process == "F")
                    {
                        liBonusProcess.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '6030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Special_Process = dvUserAccess[0]["ALLOW_VIEW"].ToString();
                    if (Special_Process == "F")
                    {
                        liSpecailProcess.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '6040'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Festival_Advance = dvUserAccess[0]["ALLOW_VIEW"].ToString();
                    if (Festival_Advance == "F")
                    {
                        liFestivalAdvance.Visible = false;
                    }
                }

                // The group is hidden only when all four processing nodes have rows
                // saying "F". One missing or non-"F" node keeps it shown.
                if (Payroll_Process == "F" && Bonus_Process == "F" && Special_Process == "F" && Festival_Advance == "F")
                {
                    menuProcess.Visible = false;
                }

                //Payroll & Bonus & Special Records
                dvUserAccess.RowFilter = "NODE_ID = '7010'";
                // The records group repeats the same per-item pattern for nodes 7010–7030.
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Payroll_Rec = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Payroll_Rec == "F")
                    {
                        liPayRecord.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '7020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Bonus_Rec = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Bonus_Rec == "F")
                    {
                        liBonusRecord.Visible = false;
                    }
                }

                dvUserAccess.RowFilter = "NODE_ID = '7030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Special_Rec = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                    if (Special_Rec == "F")
                    {
                        liSpecailRecord.Visible = false;
                    }
                }

                // This check runs after the processing block and can also hide menuAll. So menuAll
                // is hidden only if both the processing group and the records group are fully denied.
                if (Payroll_Rec == "F" && Bonus_Rec == "F" && Special_Rec == "F")
                {
                    // Example: 7010–7030 all read "F" but 6010 is allowed, so only menuRecord is
                    // hidden; menuProcess and menuAll stay.
                    menuRecord.Visible = false;
                    if (Payroll_Process == "F" && Bonus_Process == "F" && Special_Process == "F" && Festival_Advance == "F")
                    {
                        menuAll.Visible = false;
                    }
                }
            }
        }
    }
}
