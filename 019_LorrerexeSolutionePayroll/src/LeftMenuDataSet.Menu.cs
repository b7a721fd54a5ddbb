using System;
using System.Data;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll
{
    public partial class LeftMenuDataSet
    {
        /// <summary>
        /// The ePayroll menu of the user's profile: one row per node of the access rights the user
        /// may view (ALLOW_VIEW 'T'), in the order of the rights, and each section under which the
        /// user may view a page (the menu setup page shows a section as a band with no boxes, so it
        /// saves the section's own right as 'F'). A section opens the first of its
        /// pages the user may view, as the section's access-right lookup finds it; a node of a
        /// section opens the page that lookup gives for that node alone. Nodes outside the known
        /// sections get no page. CONTROL is the page's path from the site root without its leading
        /// '/'. Written from its callers (GetMenuDataSet, SubMenu, LeftMenuBuilder) and the lookups
        /// beside it.
        /// </summary>
        private void FillEPayRollDataTable(DataTable dt, string role, string userId)
        {
            if (dtAccessRight == null)
                return;

            DataView dvAll = dvAccessRight;
            try
            {
                DataRow[] rights = dtAccessRight.Select();
                for (int i = 0; i < rights.Length; i++)
                {
                    DataRow dr = rights[i];
                    int nodeId = ConvertUtil.ConvertObjToInt(dr["NODE_ID"]);
                    int parentId = ConvertUtil.ConvertObjToInt(dr["PARENT_ID"]);
                    if (dr["ALLOW_VIEW"].ToString().Trim() != "T" && (SectionUrlLookup(nodeId) == null || dtAccessRight.Select("PARENT_ID = " + nodeId + " AND ALLOW_VIEW = 'T'").Length == 0))
                        continue;
                    // A node granted under two parents stands once, under the first.
                    if (dt.Rows.Find(nodeId) != null)
                        continue;

                    // A section the role holds no row of (User Profile Setup saves only its entries) stands
                    // before its first entry the user may view.
                    Func<string> section = SectionUrlLookup(parentId);
                    if (section != null && dt.Rows.Find(parentId) == null && dtAccessRight.Select("NODE_ID = " + parentId).Length == 0)
                    {
                        dvAccessRight = dvAll;
                        dt.Rows.Add(parentId, 0, i, string.Empty, section().TrimStart('/'), SectionCaption(parentId), role, string.Empty);
                    }

                    string sControl = string.Empty;
                    Func<string> lookup = SectionUrlLookup(nodeId);
                    if (lookup != null)
                    {
                        dvAccessRight = dvAll;
                        sControl = lookup();
                    }
                    else if ((lookup = SectionUrlLookup(parentId)) != null)
                    {
                        DataTable dtNode = dtAccessRight.Clone();
                        dtNode.ImportRow(dr);
                        dvAccessRight = new DataView(dtNode);
                        sControl = lookup();
                    }

                    int orderNo = dtAccessRight.Columns.Contains("ORDER_NO") ? ConvertUtil.ConvertObjToInt(dr["ORDER_NO"]) : i + 1;
                    dt.Rows.Add(nodeId, parentId, orderNo, string.Empty, sControl.TrimStart('/'), dr["WORD"].ToString().Trim(), role, string.Empty);
                }
            }
            finally
            {
                dvAccessRight = dvAll;
            }
        }

        /// <summary>
        /// The access-right lookup of a menu section, by the section's node; null for any other node.
        /// </summary>
        private Func<string> SectionUrlLookup(int nodeId)
        {
            switch (nodeId)
            {
                case 3005020: return GetEPayroll_UrlByAccessRight;
                case 1005010: return GetEMS_UrlByAccessRight;
                case 5001020: return GetCompany_UrlByAccessRight;
                case 4001030: return GetGlobal_UrlByAccessRight;
                case 1001040: return GetUserSetup_UrlAccessRight;
                case 10070000: return GetCasual_UrlByAccessRight;
                case 10075000: return GetCasualReport_UrlByAccessRight;
                case 1001050: return GetMasterUserSetup_UrlAccessRight;
                case 1002000: return GetGlobalChange_UrlAccessRight;
                case 10080000: return GetJobCostingByAccessRight;
            }
            return null;
        }

        /// <summary>
        /// The caption of a menu section, as the seeded rights of its own node hold it (db/23_start.sql).
        /// </summary>
        private string SectionCaption(int nodeId)
        {
            switch (nodeId)
            {
                case 3005020: return "Payroll Setup";
                case 1005010: return "Employee";
                case 5001020: return "Company Setup";
                case 4001030: return "Global Setup";
                case 1001040: return "User Setup";
                case 10070000: return "Casual Pay";
                case 10075000: return "Casual Report";
                case 1001050: return "Master User Setup";
                case 1002000: return "Global Change";
                case 10080000: return "Job Costing";
            }
            return string.Empty;
        }
    }
}
