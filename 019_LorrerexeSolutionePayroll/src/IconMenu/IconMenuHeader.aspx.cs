/*
 * Works out which top-level menu tabs a user may see, from the access table held in the session's
 * EPayrollToken. UserAccess filters that table one node ID at a time and reads the ALLOW_VIEW
 * value of the first matching row. It groups the node IDs into an employee group (5010–5030), a
 * payroll processing and records group (6010–6040, 7010–7030) and a setup group (1010–4170). A
 * group's bool field is cleared only when every node in it reads exactly "F"; otherwise it keeps
 * its starting value of true.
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

    public partial class IconMenuHeader : EPayrollBasePage
    {
        /// <summary>
        /// Filled from the session token inside UserAccess; stays null while no token is present.
        /// </summary>
        DataTable dtUserAccess = null;
        string view = string.Empty, NodeID = string.Empty;
        private int activetab = 0;
        /// <summary>
        /// Each flag starts true, meaning the tab is shown; UserAccess only sets bEmpTab,
        /// bPayProcRec and bSetup to false, never back to true.
        /// </summary>
        private bool bEmpTab = true, bPayProcRec = true, bSetup = true, bInternalReport = true;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads ALLOW_VIEW for a fixed list of node IDs and clears a tab flag when all of that
        /// tab's nodes deny viewing. A node with no row leaves its local string empty, which counts
        /// as allowed, so a tab is cleared only when every one of its nodes has a row saying "F".
        /// </summary>
        private void UserAccess()
        {
            // Without a token nothing is read and all three flags stay true, so every tab remains
            // shown.
            if (Session["EPayrollToken"] != null)
            {
                // Keeps the table in the field as well, so it stays reachable after UserAccess
                // returns.
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                // One view is reused for every lookup; each RowFilter assignment replaces the
                // previous filter, so the view holds only the rows for the node just named.
                DataView dvUserAccess = new DataView(dtUserAccess);
                string EmployeeMaint = string.Empty, LeaveDetails = string.Empty, ResignDissmisal = string.Empty;
                //Menu
                dvUserAccess.RowFilter = "NODE_ID = '5010'";
                // Only the first matching row is read, so if a node ID appears twice the later
                // rows are ignored. A DBNull ALLOW_VIEW becomes an empty string, which is not "F".
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    // Trimmed so trailing spaces in the stored value do not stop the "F" match.
                    EmployeeMaint = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '5020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    LeaveDetails = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '5030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    ResignDissmisal = dvUserAccess[0]["ALLOW_VIEW"].ToString();
                }

                // Example: 5010 and 5020 read "F" but 5030 has no row, so ResignDissmisal stays
                // empty, the test fails and bEmpTab stays true. The comparison is case-sensitive,
                // so "f" also counts as allowed.
                if (EmployeeMaint == "F" && LeaveDetails == "F" && ResignDissmisal == "F")
                {
                    bEmpTab = false;
                }

                // The processing nodes (6010–6040) and the records nodes (7010–7030) feed one
                // combined flag here, whereas the payroll menu page judges them as two groups.
                string Pay_Proc = string.Empty, Bonus_Proc = string.Empty, Special_Proc = string.Empty, festival_adv = string.Empty,
                    PayRec = string.Empty, BonusRec = string.Empty, SpecialRec = string.Empty;

                // 6040 sits in the processing range with 6010–6030 and takes part in the same
                // all-"F" test.
                dvUserAccess.RowFilter = "NODE_ID = '6010'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Pay_Proc = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '6020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Bonus_Proc = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '6030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    Special_Proc = dvUserAccess[0]["ALLOW_VIEW"].ToString();
                }

                dvUserAccess.RowFilter = "NODE_ID = '6040'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    festival_adv = dvUserAccess[0]["ALLOW_VIEW"].ToString();
                }

                // The records nodes 7010–7030 follow, and their values join the processing ones in
                // the single check below.
                dvUserAccess.RowFilter = "NODE_ID = '7010'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    PayRec = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '7020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    BonusRec = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '7030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    SpecialRec = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                // All seven must read "F" for bPayProcRec to be cleared; one allowed or missing
                // node in either the processing or the records range keeps the tab.
                if (Pay_Proc == "F" && Bonus_Proc == "F" && Special_Proc == "F" && festival_adv == "F"
                    && PayRec == "F" && BonusRec == "F" && SpecialRec == "F")
                {
                    bPayProcRec = false;
                }

                //Setup
                string bGrp = string.Empty, bComp = string.Empty, bGlobal = string.Empty, bUsr = string.Empty,
                 bAllowDedu = string.Empty, bbank = string.Empty, bCode = string.Empty, bCost = string.Empty,
                  bFrml = string.Empty, bPayGrp = string.Empty, bWrk = string.Empty,
                  bCommFnd = string.Empty, bCPF = string.Empty, bLevy = string.Empty,
                  bGlobalChg = string.Empty, bYear = string.Empty, bFileBk = string.Empty, bFileRest = string.Empty,
                  bInactive = string.Empty, bSection = string.Empty, bImport = string.Empty, bLeaveRpt = string.Empty;

                //Company Setup
                dvUserAccess.RowFilter = "NODE_ID = '1010'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bGrp = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '1020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bComp = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '1030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bGlobal = dvUserAccess[0]["ALLOW_VIEW"].ToString();
                }

                dvUserAccess.RowFilter = "NODE_ID = '1040'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bUsr = dvUserAccess[0]["ALLOW_VIEW"].ToString();
                }

                //Payroll Setup
                dvUserAccess.RowFilter = "NODE_ID = '2010'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bAllowDedu = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '2020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bbank = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '2030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bCode = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '2040'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bCost = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '2050'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bFrml = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '2060'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bPayGrp = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '2070'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bWrk = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                //Stutory Setup
                dvUserAccess.RowFilter = "NODE_ID = '3010'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bCommFnd = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '3020'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bCPF = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '3030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bLevy = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }


                //Utility Setup
                dvUserAccess.RowFilter = "NODE_ID = '4010'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bGlobalChg = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '4030'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bYear = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }
                // The utility node IDs are not evenly spaced: 4115 and 4116 sit between 4030 and
                // 4100, and the setup menu page reads the same list.
                dvUserAccess.RowFilter = "NODE_ID = '4115'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bFileBk = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }
                dvUserAccess.RowFilter = "NODE_ID = '4116'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bFileRest = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '4100'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bInactive = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '4120'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bSection = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '4130'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bImport = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                dvUserAccess.RowFilter = "NODE_ID = '4170'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    bLeaveRpt = dvUserAccess[0]["ALLOW_VIEW"].ToString().Trim();
                }

                // All twenty-two setup nodes across the company, payroll, statutory and utility
                // ranges must read "F" to clear bSetup, so one allowed node anywhere keeps the
                // setup tab.
                if (bGrp == "F" && bComp == "F" && bGlobal == "F"
                    && bUsr == "F" && bAllowDedu == "F" && bbank == "F"
                    && bCode == "F" && bCost == "F" && bFrml == "F"
                    && bPayGrp == "F" && bWrk == "F" && bCommFnd == "F"
                    && bCPF == "F" && bLevy == "F" && bGlobalChg == "F"
                    && bYear == "F" && bFileBk == "F" && bFileRest == "F"
                    && bInactive == "F" && bSection == "F" && bImport == "F"
                    && bLeaveRpt == "F")
                {
                    bSetup = false;
                }

            }
        }
    }
}
