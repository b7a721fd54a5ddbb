/*
 * Builds a FlexCel Excel report of payroll code tables, filtered by the group codes and categories
 * a user ticks in an ASP.NET TreeView. FillInTreeView fills that tree from the database with every
 * node checked. LoadData reads the checked nodes back, turns them into quoted SQL IN lists, and
 * fills named tables on the shared dbConn.dbDataSet. CreateReport opens a template workbook and
 * runs FlexCelReport over those tables. LoadData also reads session tokens stored under
 * "LoginToken" and "EPayrollToken", so it needs a live HTTP session.
 */
using System;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class csWebRptCodeFlex
    {
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3,
        }

        /// <summary>
        /// Returns dbConn.dbDataSet holding GroupCodeTable, CodeTypeTable, CodeDetailTable,
        /// CompanyTable and UserTable. It returns null when no group or no category is checked, and
        /// a fresh empty DataSet when the group query fails.
        /// </summary>
        public DataSet LoadData(ref Lorrerex.DbUtil.DbConnect dbConn, TreeView TreeOptions, bool ExcludeInactive)
        {
            Lorrerex.DbUtil.DbToken DBConnToken = new Lorrerex.DbUtil.DbToken();
            DBConnToken = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.GetDataConnToken();

            string sCodeType = "";
            string sCategory = "";
            string sCategoryList = "";
            string sCategoryDesc = "";
            string sGroupCode = "";
            string sCategoryCodeType = "";
            // A group enters the group list when its own node or any of its children is checked.
            // Each checked child adds a category+group key, so category RACE under group HR adds
            // 'RACEHR', to both key lists.
            for (int j = 0; j < TreeOptions.Nodes.Count; j++)
            {
                if (TreeOptions.Nodes[j].Checked == true)
                {
                    sGroupCode = TreeOptions.Nodes[j].Value.ToString();
                }
                for (int k = 0; k < TreeOptions.Nodes[j].ChildNodes.Count; k++)
                {
                    if (TreeOptions.Nodes[j].ChildNodes[k].Checked == true)
                    {
                        sGroupCode = TreeOptions.Nodes[j].Value.ToString();
                        sCategory = TreeOptions.Nodes[j].ChildNodes[k].Value.ToString();
                        sCategoryCodeType = sCategory + sGroupCode;
                        if (sCategoryCodeType != "")
                        {
                            // Quotes inside the key are doubled so it stays a valid SQL string
                            // literal. Every entry ends with a comma, so the list always carries
                            // one trailing comma.
                            sCategoryList = sCategoryList + "'" + sCategoryCodeType.Replace("'", "''") + "',";
                            sCategoryDesc = sCategoryDesc + "'" + sCategoryCodeType.Replace("'", "''") + "',";
                        }
                        sCategoryCodeType = "";
                        sCategory = "";
                    }
                }
                if (sGroupCode != "")
                {
                    sCodeType = sCodeType + "'" + sGroupCode.Replace("'", "''") + "',";
                }
            }

            if (sCodeType== "" || sCategoryList == "")
            {
                return null;
            }
            else
            {
                // Substring(1, Length - 2) drops the leading quote and the trailing comma, and the
                // "('" literal puts the quote back. For example, "'A','B'," becomes " and
                // GroupCode in ('A','B')".
                sCodeType = " and GroupCode in ('" + sCodeType.Substring(1, sCodeType.Length - 2) + ")";
                // SEX is rewritten to GENDER before comparing, because FillInTreeView stores
                // GENDER as the node value for that category. Without this, keys built from the
                // tree would never match SEX rows.
                sCategoryList = " and case when (Category = 'SEX') then 'GENDER' else Category end+GroupCode in ('" + sCategoryList.Substring(1, sCategoryList.Length - 2) + ")";
                sCategoryDesc = " and case when (Category = 'SEX') then 'GENDER' else Category end+GroupCode in ('" + sCategoryDesc.Substring(1, sCategoryDesc.Length - 2) + ")";
            }

            string sSelectYear = "2009";
            sSelectYear = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper().Substring(0, 4);
            string sCompanyName = csReportFlex.GetCompanyNameLogon();
            ReportFlexAdapter csADO = new Lorrerex.eSolution.ePayroll.Adapter.ReportFlexAdapter();
            string sRptMonth = "";
            string sCompCode = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            string sCompCat = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();

            // When the session token has no company code, the first CompanyCode found in Companies
            // with a non-null value is used instead.
            if (sCompCode == "")
            {
                sCompCode = csADO.DlookUpStr2(ref dbConn, "CompanyCode", "Companies", "CompanyCode is not null ");
            }

            if (sCompCat == "")
            {
                sCompCat = "SINGAPORE";
            }

            string sSQL1 = "select Top 1 CompanyName from Companies where CompanyCode='" + sCompCode.Replace("'", "''") + "' ";
            string sSQL2 = "select Distinct GroupCode as GroupCodeMaster from Code Where Category in (SELECT Code from CATEGORYTABLE) and (IsNull(GroupCode,'') <> '') " + sCodeType + " order by GroupCode asc";

            string sSQL20 = "select Distinct case when (Category = 'SEX') then 'GENDER' else Category end as CodeTypeChild, RTRIM(case when (Category = 'SEX') then 'GENDER' else Category end) + ' - ' +  isnull((Select top 1 CodeDesc from CategoryTable Where Code=Category),space(0)) as CategoryDesc, GroupCode as GroupCodeChild, Category+GroupCode as KeyFldTbl2  from Code Where Category in (SELECT Code from CATEGORYTABLE) and (IsNull(GroupCode,'') <> '') " + sCategoryList + " order by GroupCode, case when (Category = 'SEX') then 'GENDER' else Category end  ";
                // Detail rows are ordered by group, category and code. ExcludeInactive adds an
                // ISACTIVE = 1 filter, so inactive codes are left out of the report.
                string sSQL21 = "select case when (Category = 'SEX') then 'GENDER' else Category end as CodeTypeDetail, case when (Category = 'SEX') then 'GENDER' else Category end + ' - ' +  isnull((Select top 1 [DESC] from CategoryTable Where Code=Category),space(0)) as CategoryDesc, GroupCode as GroupCodeDetail,  Code,RTRIM([DESC]) as [DESC] , Category+GroupCode as KeyFldTbl3  from Code Where Category in (SELECT Code from CATEGORYTABLE) and (IsNull(GroupCode,'') <> '')  " + sCategoryDesc + (ExcludeInactive ? " AND ISACTIVE = 1" : "") + " order by GroupCode, Category, Code ";

            // For this customised-company setting the detail query is replaced by the same query
            // with an extra MAPCODE column, so the template can show it.
            if (EPayrollSession.Customize_Company == "NIPPON")
                sSQL21 = "select case when (Category = 'SEX') then 'GENDER' else Category end as CodeTypeDetail, case when (Category = 'SEX') then 'GENDER' else Category end + ' - ' +  isnull((Select top 1 [DESC] from CategoryTable Where Code=Category),space(0)) as CategoryDesc, GroupCode as GroupCodeDetail,  Code,RTRIM([DESC]) as [DESC] , Category+GroupCode as KeyFldTbl3 , MAPCODE   from Code Where Category in (SELECT Code from CATEGORYTABLE) and (IsNull(GroupCode,'') <> '')  " + sCategoryDesc + (ExcludeInactive ? " AND ISACTIVE = 1" : "") + " order by GroupCode, Category, Code ";


            string sSQL3 = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // UserTable is a one-row table whose only column is the current user ID as a literal.
            // Companies is read just to yield that row, so the table is empty when no company has
            // a name.
            string sSQL4 = "select Top 1 '" + sSQL3.Replace("'", "''") + "' as UserID from Companies Where (IsNull(CompanyName,'') <> '') order by CompanyName asc";

            DataSet dsRpt = new DataSet();

            //Group Code
            bool blnCheck;
            blnCheck = false;

            // Only this first fill decides an early return. The four fills that follow do not
            // change the returned value.
            blnCheck = csADO.FillDataSetForReport(ref dbConn, sSQL2, "GroupCodeTable");
            if (blnCheck == false)
            {
                return dsRpt;
            }

            DataTable tbl0, tbl1, tbl2, tbl3, tbl4;
            tbl0 = new DataTable();
            tbl1 = new DataTable();
            tbl2 = new DataTable();
            tbl3 = new DataTable();
            tbl4 = new DataTable();

            //Category and GroupCode
            csADO.FillDataSetForReport(ref dbConn, sSQL20, "CodeTypeTable");

            //Detail
            csADO.FillDataSetForReport(ref dbConn, sSQL21, "CodeDetailTable");

            //Company Name
            csADO.FillDataSetForReport(ref dbConn, sSQL1, "CompanyTable");

            //User ID
            csADO.FillDataSetForReport(ref dbConn, sSQL4, "UserTable");

            tbl0 = dbConn.dbDataSet.Tables["GroupCodeTable"];
            tbl1 = dbConn.dbDataSet.Tables["CodeTypeTable"];
            tbl2 = dbConn.dbDataSet.Tables["CodeDetailTable"];
            tbl3 = dbConn.dbDataSet.Tables["CompanyTable"];
            tbl4 = dbConn.dbDataSet.Tables["UserTable"];

            csADO = null;

            // The connection's shared dataset is returned, not dsRpt, so the report sees whatever
            // tables dbConn holds under these names.
            return dbConn.dbDataSet;

        }

        /// <summary>
        /// Opens fileName as the template, runs FlexCelReport on it and returns the filled
        /// workbook. It returns null for an empty name or for any exception. If LoadData returns
        /// null, the report still runs with no tables added.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReport(ref Lorrerex.DbUtil.DbConnect dbConn, string fileName, TreeView TreeOptions, bool ExcludeInactive)
        {
            try
            {
                var xls = new XlsFile(true);

                if (!String.IsNullOrEmpty(fileName))

                {
                    xls.Open(fileName);
                    using (FlexCelReport flexCelReport = new FlexCelReport())
                    {
                        DataSet dsOut = new DataSet();
                        dsOut = LoadData(ref dbConn, TreeOptions, ExcludeInactive);
                        if (dsOut != null)
                        {
                            flexCelReport.AddTable(dsOut);

                        }

                        // Load Report
                        flexCelReport.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // An out-of-memory failure is detected by its message text. A collection is forced
                // before returning null, and every other error also yields null.
                if (e.Message.IndexOf("OutOfMemoryException") > -1)
                {
                    GC.Collect();
                    return null;
                }
                else
                {
                    return null;
                }
            }

        }

        /// <summary>
        /// Every report type falls through to the default branch, so A4 is returned for each one.
        /// </summary>
        private TPaperSize GetTPaperSize(csWebRptCodeFlex.ReportType reportType)
        {
            switch (reportType)
            {

                default:
                    return TPaperSize.A4;
            }
        }


        /// <summary>
        /// Adds one checked node per distinct group code, and under it one checked child per
        /// category used by that group. Node values are what LoadData later reads back. Existing
        /// nodes are not removed, and the returned string is always empty.
        /// </summary>
        public string FillInTreeView(ref Lorrerex.DbUtil.DbConnect dbConn, TreeView TreeOptions)
        {
            string strOut = "";
            DataTable dtblCode = new DataTable();
            ReportFlexAdapter ReportFlexADO = new ReportFlexAdapter();
            string sSQLString = "Select distinct groupcode from CODE Where IsNull(groupcode,'') <> '' and CATEGORY in (SELECT Code from CATEGORYTABLE) order by groupcode ";

            ReportFlexADO.FillDataSetForReport(ref dbConn, sSQLString, "DDLCodeTable");
            dtblCode = dbConn.dbDataSet.Tables["DDLCodeTable"];
            foreach (DataRow dr in dtblCode.Rows)
            {
                string strGroupCode = Convert.ToString(dr["groupcode"]);
                TreeNode myNode = new TreeNode();
                myNode.Text = strGroupCode;
                myNode.Value = strGroupCode;
                myNode.ShowCheckBox = true;
                myNode.Checked = true;
                TreeOptions.Nodes.Add(myNode);

                DataTable dtblCodeType = new DataTable();
                sSQLString = "";
                // The child node value shows SEX as GENDER. CODETYPEDESC is looked up in
                // CATEGORYTABLE by the stored category code.
                sSQLString = "SELECT DISTINCT CASE WHEN (CATEGORY = 'SEX') THEN 'GENDER' ELSE CATEGORY END AS CATEGORY, (SELECT TOP 1 CODEDESC FROM CATEGORYTABLE WHERE CODE = CATEGORY) AS CODETYPEDESC FROM CODE WHERE CATEGORY IN (SELECT CODE FROM CATEGORYTABLE) AND GROUPCODE='" + strGroupCode.Replace("'", "''") + "' ORDER BY CATEGORY ";
                ReportFlexADO.FillDataSetForReport(ref dbConn, sSQLString, "DDLCodeTable");
                dtblCodeType = dbConn.dbDataSet.Tables["DDLCodeTable"];
                foreach (DataRow drType in dtblCodeType.Rows)
                {
                    string strType = Convert.ToString(drType["CATEGORY"]);
                    string strTypeDesc = Convert.ToString(drType["codetypedesc"]);
                    TreeNode myNode2 = new TreeNode();
                    // The text shows "category - description" to the user, while Value keeps only
                    // the category that LoadData joins with the group code.
                    myNode2.Text = strType + " - " + strTypeDesc;
                    myNode2.Value = strType;
                    myNode2.ShowCheckBox = true;
                    myNode2.Checked = true;
                    myNode.ChildNodes.Add(myNode2);
                }
                dtblCodeType.Dispose();
                dtblCodeType.Clear();
            }
            dtblCode.Dispose();
            dtblCode.Clear();
            // The tree starts collapsed; each group is expanded by the user to change its
            // categories.
            TreeOptions.CollapseAll();

            ReportFlexADO = null;
            return strOut;
        }
    }

}
