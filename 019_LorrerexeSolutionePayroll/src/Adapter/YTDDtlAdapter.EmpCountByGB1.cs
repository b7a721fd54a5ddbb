/*
 * Builds one table of employee counts per group, where the group is the department, cost centre,
 * category or company picked by itemPayroll.GB1. OpenEmpCountbyGB1 runs five grouped count queries
 * through DbConn, one after another. Each query lands in its own table in DbConn.dbDataSet. The
 * results are merged by group value into rows holding new-hire, active, last-payment, termination
 * and hired-and-terminated counts. Every query takes the same filters from the session token and
 * the employee-number range. After merging, each group code gets its description appended and the
 * finished table is added to the shared dataset. MathRound is a separate helper that drops a
 * decimal's fractional digits.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
	public partial class YTDDtlAdapter
	{

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Acts as a whitelist that turns the GB1 choice into an EMPSERV column name. The name is
        /// pasted straight into the select and group by clauses, so only these four choices reach
        /// the SQL, and COSTCENTER maps to the differently spelled COST_CENTRE. Any other value
        /// returns null, which makes the caller stop before running a query.
        /// </summary>
        private static string GetGroupColumn(string sGroupBy)
        {
            switch (sGroupBy)
            {
                case "COSTCENTER":
                    return "COST_CENTRE";
                case "DEPARTMENT":
                case "CATEGORY":
                case "COMPANY":
                    return sGroupBy;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns true only after all five queries open and the merged table is added to
        /// DbConn.dbDataSet under sTableName. Any failed OpenTable returns false at once, and the
        /// tables already opened stay in the dataset while the local result table is dropped.
        /// </summary>
        public bool OpenEmpCountbyGB1(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {

            int i = 0;
            DataTable table = new DataTable(sTableName);
            table.Columns.Add("ACTIVE", typeof(int));
            table.Columns.Add("NEW", typeof(int));
            table.Columns.Add("RESIGN", typeof(int));
            table.Columns.Add("LASTPAY", typeof(int));
            table.Columns.Add("NEWRESIGN", typeof(int));
            table.Columns.Add("GB1", typeof(string));
            // With every count column defaulting to 0, a group found by only some of the queries
            // still shows 0 in the others. This also lets the merge loops below run int.Parse on a
            // column that no earlier query filled.
            table.Columns["ACTIVE"].DefaultValue = 0;
            table.Columns["NEW"].DefaultValue = 0;
            table.Columns["RESIGN"].DefaultValue = 0;
            table.Columns["LASTPAY"].DefaultValue = 0;
            table.Columns["NEWRESIGN"].DefaultValue = 0;

            // This check runs before anything else touches the database, so an unknown grouping
            // costs no query.
            string sGroupColumn = GetGroupColumn(itemPayroll.GB1);
            if (sGroupColumn == null)
                return false;
            string sPeriod = EscapeSqlLiteral(itemPayroll.Period);
            string sCurrentPeriod = EscapeSqlLiteral(itemPayroll.CurrentPeriod);
            // Two date windows are derived here. sBeginDate and sEndDate come from Period and are
            // used only by the active-employee query. The Current pair comes from CurrentPeriod
            // and bounds the hire, last-payment and termination windows in the other four queries.
            string sBeginDate = EscapeSqlLiteral(Convert.ToString(GetBeginDate(itemPayroll.Period)));
            string sEndDate = EscapeSqlLiteral(Convert.ToString(GetEndDate(itemPayroll.Period)));
            string sCurrentBeginDate = EscapeSqlLiteral(Convert.ToString(GetBeginDate(itemPayroll.CurrentPeriod)));
            string sCurrentEndDate = EscapeSqlLiteral(Convert.ToString(GetEndDate(itemPayroll.CurrentPeriod)));

            string sql;
            // Because GetGroupColumn already maps COSTCENTER to COST_CENTRE, both branches produce
            // the same select text. The same holds for every similar branch below.
            if (itemPayroll.GB1 == "COSTCENTER")
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE,EMPSERV B ";
            else
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B." + sGroupColumn + " as GB1 from EMPLOYEE,EMPSERV B ";

            // Counts hires dated inside the current period's window. The inner join means only
            // employees that have an EMPSERV row for CurrentPeriod are counted.
            sql += "where EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + sCurrentPeriod + "' " +
                " and EMPLOYEE.HIRED_DATE is not null and EMPLOYEE.HIRED_DATE between '" +
                sCurrentBeginDate + "' and '" +
                sCurrentEndDate + "' ";
            // sHideWage and WQuery are class fields that are reassigned on every call from the
            // session's EPayrollToken. If the session holds no token, the cast yields null and
            // reading its property throws a NullReferenceException.
            sHideWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // With "Y", every query is limited to rows whose EMP_NO equals the empty string.
            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            // With "Q", WQuery is appended verbatim to the subquery's where clause. The employees
            // it selects are left out, so WQuery has to start with a connector such as "and".
            if (sHideWage == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            // A company code of "" or "ALL" means no company restriction. Any other code limits
            // COMPANYCODE to that value.
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sql += " and COMPANYCODE='" + EscapeSqlLiteral(((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            // Both bounds are inclusive string comparisons on EMP_NO, and an empty bound leaves
            // that side of the range open.
            if (itemPayroll.EmpNoFrom != "")
                sql += "and EMPLOYEE.EMP_NO>='" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "")
                sql += "and EMPLOYEE.EMP_NO<='" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";

            if (itemPayroll.GB1 == "COSTCENTER")
                sql += "group by B.COST_CENTRE";
            else
                sql += "group by B." + sGroupColumn;

            // Each query is opened into its own named table, EMP1, EMP, EMP2, EMP3 and EMP4.
            // sTableName therefore has to differ from these names.
            bool IsOpen = DbConn.OpenTable(sql, bWithTrans, "EMP1");
            if (!IsOpen)
                return false;
            i = 0;
            // The first result set seeds the table with one row per group and only NEW filled. No
            // lookup is needed because the rows grouped by a single column have distinct keys.
            while (i < DbConn.dbDataSet.Tables["EMP1"].Rows.Count)
            {
                DataRow drData = DbConn.dbDataSet.Tables["EMP1"].Rows[i];
                DataRow newrow = table.NewRow();
                // The string count is converted to int by the int-typed NEW column when it is
                // assigned.
                newrow["NEW"] = drData["mycount"].ToString();
                newrow["GB1"] = drData["GB1"].ToString();
                table.Rows.Add(newrow);
                i++;
            }

            if (itemPayroll.GB1 == "COSTCENTER")
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE left outer join EMPSERV B ";
            else
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B." + sGroupColumn + " as GB1 from EMPLOYEE left outer join EMPSERV B ";

            // Because the join is a left outer join and the period test sits in the on clause,
            // employees with no EMPSERV row for CurrentPeriod are still counted. Their group comes
            // back null, and DBNull.ToString() files them under an empty GB1.
            sql += "on EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + sCurrentPeriod + "' ";

            // Counts employees hired before Period's begin date who are not terminated or are
            // terminated after Period's end date. This uses Period's dates, not CurrentPeriod's.
            sql += "where EMPLOYEE. HIRED_DATE<'" + sBeginDate + "' " +
                "and (EMPLOYEE.TERMINATION_DATE is null " +
                "or EMPLOYEE.TERMINATION_DATE>'" + sEndDate + "') ";
            
            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sql += " and COMPANYCODE='" + EscapeSqlLiteral(((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            if (itemPayroll.EmpNoFrom != "")
                sql += "and EMPLOYEE.EMP_NO>='" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "")
                sql += "and EMPLOYEE.EMP_NO<='" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";

            if (itemPayroll.GB1 == "COSTCENTER")
                sql += "group by B.COST_CENTRE";
            else
                sql += "group by B." + sGroupColumn;

            IsOpen = DbConn.OpenTable(sql, bWithTrans, "EMP");
            if (!IsOpen)
                return false;
            i = 0;
            while (i < DbConn.dbDataSet.Tables["EMP"].Rows.Count)
            {
                DataRow drData = DbConn.dbDataSet.Tables["EMP"].Rows[i];
                // The lookup matches on the trimmed group value. If no row matches, a new row with
                // only ACTIVE set is added. For example, if D01 has NEW=3 from EMP1 and EMP
                // returns D01 with 10, the row ends up NEW=3 and ACTIVE=0+10=10.
                DataRow[] rows = table.Select("GB1='" + drData["GB1"].ToString().Trim() + "'");
                if (rows.Length == 0)
                {
                    DataRow newrow = table.NewRow();
                    newrow["ACTIVE"] = drData["mycount"].ToString();
                    newrow["GB1"] = drData["GB1"].ToString();
                    table.Rows.Add(newrow);
                }
                else
                {
                    // If several rows match, each of them receives the count.
                    foreach (DataRow row in rows)
                        row["ACTIVE"] = int.Parse(row["ACTIVE"].ToString().Trim()) +
                            int.Parse(drData["mycount"].ToString().Trim());
                }
                i++;
            }

            if (itemPayroll.GB1 == "COSTCENTER")
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE,EMPSERV B ";
            else
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B." + sGroupColumn + " as GB1 from EMPLOYEE,EMPSERV B ";

            // Counts employees whose last payment date falls in the current period's window,
            // grouped through their EMPSERV row for Period rather than CurrentPeriod. The same
            // holds for the next two queries.
            sql += "where EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + sPeriod + "' " +
                " and EMPLOYEE.LAST_PAYMENT_DATE is not null and EMPLOYEE.LAST_PAYMENT_DATE " +
                "between '" + sCurrentBeginDate + "' and '" +
                sCurrentEndDate + "' ";
            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sql += "and COMPANYCODE='" + EscapeSqlLiteral(((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            if (itemPayroll.EmpNoFrom != "")
                sql += "and EMPLOYEE.EMP_NO>='" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "")
                sql += "and EMPLOYEE.EMP_NO<='" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";

            if (itemPayroll.GB1 == "COSTCENTER")
                sql += "group by B.COST_CENTRE";
            else
                sql += "group by B." + sGroupColumn;

            IsOpen = DbConn.OpenTable(sql, bWithTrans, "EMP2");
            if (!IsOpen)
                return false;
            i = 0;
            while (i < DbConn.dbDataSet.Tables["EMP2"].Rows.Count)
            {
                DataRow drData = DbConn.dbDataSet.Tables["EMP2"].Rows[i];
                DataRow[] rows = table.Select("GB1='" + drData["GB1"].ToString().Trim() + "'");
                if (rows.Length == 0)
                {
                    DataRow newrow = table.NewRow();
                    newrow["LASTPAY"] = drData["mycount"].ToString();
                    newrow["GB1"] = drData["GB1"].ToString();
                    table.Rows.Add(newrow);
                }
                else
                {
                    foreach (DataRow row in rows)
                        row["LASTPAY"] = int.Parse(row["LASTPAY"].ToString().Trim()) +
                            int.Parse(drData["mycount"].ToString().Trim());
                }
                i++;
            }

            if (itemPayroll.GB1 == "COSTCENTER")
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE,EMPSERV B ";
            else
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B." + sGroupColumn + " as GB1 from EMPLOYEE,EMPSERV B ";

            // Counts terminations dated inside the current period's window and merges them into
            // RESIGN.
            sql += "where EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + sPeriod + "' " +
                " and EMPLOYEE.TERMINATION_DATE is not null and EMPLOYEE.TERMINATION_DATE " +
                "between '" + sCurrentBeginDate + "' and '" +
                sCurrentEndDate + "' ";
            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sql += " and COMPANYCODE='" + EscapeSqlLiteral(((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            if (itemPayroll.EmpNoFrom != "")
                sql += "and EMPLOYEE.EMP_NO>='" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "")
                sql += "and EMPLOYEE.EMP_NO<='" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";

            if (itemPayroll.GB1 == "COSTCENTER")
                sql += "group by B.COST_CENTRE";
            else
                sql += "group by B." + sGroupColumn;

            IsOpen = DbConn.OpenTable(sql, bWithTrans, "EMP3");
            if (!IsOpen)
                return false;
            i = 0;
            while (i < DbConn.dbDataSet.Tables["EMP3"].Rows.Count)
            {
                DataRow drData = DbConn.dbDataSet.Tables["EMP3"].Rows[i];
                DataRow[] rows = table.Select("GB1='" + drData["GB1"].ToString().Trim() + "'");
                if (rows.Length == 0)
                {
                    DataRow newrow = table.NewRow();
                    newrow["RESIGN"] = drData["mycount"].ToString();
                    newrow["GB1"] = drData["GB1"].ToString();
                    table.Rows.Add(newrow);
                }
                else
                {
                    foreach (DataRow row in rows)
                        row["RESIGN"] = int.Parse(row["RESIGN"].ToString().Trim()) +
                          int.Parse(drData["mycount"].ToString().Trim());
                }
                i++;
            }

            if (itemPayroll.GB1 == "COSTCENTER")
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B.COST_CENTRE as GB1 from EMPLOYEE,EMPSERV B ";
            else
                sql = "select count(EMPLOYEE.EMP_NO)mycount,B." + sGroupColumn + " as GB1 from EMPLOYEE,EMPSERV B ";

            // Counts employees both hired and terminated inside the current period's window. These
            // are the same people counted in NEW and RESIGN, here grouped through Period's EMPSERV
            // row.
            sql += "where EMPLOYEE.EMP_NO=B.EMP_NO and B.PERIOD='" + sPeriod + "' " +
    "and EMPLOYEE.HIRED_DATE is not null and EMPLOYEE.HIRED_DATE " +
    "between '" + sCurrentBeginDate + "' and '" +
    sCurrentEndDate + "' and EMPLOYEE.TERMINATION_DATE is not " +
    "null and EMPLOYEE.TERMINATION_DATE between '" + sCurrentBeginDate + "' and '" +
    sCurrentEndDate + "' ";

            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sql += " and COMPANYCODE='" + EscapeSqlLiteral(((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            if (itemPayroll.EmpNoFrom != "")
                sql += "and EMPLOYEE.EMP_NO>='" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "")
                sql += "and EMPLOYEE.EMP_NO<='" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "' ";

            if (itemPayroll.GB1 == "COSTCENTER")
                sql += "group by B.COST_CENTRE";
            else
                sql += "group by B." + sGroupColumn;

            IsOpen = DbConn.OpenTable(sql, bWithTrans, "EMP4");
            if (!IsOpen)
                return false;
            i = 0;
            while (i < DbConn.dbDataSet.Tables["EMP4"].Rows.Count)
            {
                DataRow drData = DbConn.dbDataSet.Tables["EMP4"].Rows[i];
                DataRow[] rows = table.Select("GB1='" + drData["GB1"].ToString().Trim() + "'");
                if (rows.Length == 0)
                {
                    DataRow newrow = table.NewRow();
                    newrow["NEWRESIGN"] = drData["mycount"].ToString();
                    newrow["GB1"] = drData["GB1"].ToString();
                    table.Rows.Add(newrow);
                }
                else
                {
                    foreach (DataRow row in rows)
                        row["NEWRESIGN"] = int.Parse(row["NEWRESIGN"].ToString().Trim()) +
                          int.Parse(drData["mycount"].ToString().Trim());
                }
                i++;
            }

            // The group codes are relabelled only after all merges finish, because the Select
            // lookups above match on the bare code. Relabelling earlier would make later result
            // sets add duplicate rows.
            string sType;
            string sDesc = "";
            sType = "";
            if (itemPayroll.GB1 == "DEPARTMENT") sType = "DEP";
            if (itemPayroll.GB1 == "COSTCENTER") sType = "CST";
            if (itemPayroll.GB1 == "CATEGORY") sType = "CAT";
            if (itemPayroll.GB1 == "COMPANY") sType = "CMP";
            for (i = 0; i < table.Rows.Count; i++)
            {
                DataRow drData = table.Rows[i];
                // Department, cost centre and category codes are resolved by GetDescription with
                // the three-letter type. COMPANY, the only remaining case after the whitelist,
                // uses GetCompanyName.
                if (sType == "DEP" || sType == "CST" || sType == "CAT")
                {
                    sDesc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drData["GB1"].ToString().Trim(), sType);
                }
                else
                {
                    sDesc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drData["GB1"].ToString().Trim());
                }
                // An empty description leaves the code as it is; otherwise, for example, D01
                // becomes D01(desc).
                if (sDesc != "")
                    drData["GB1"] = drData["GB1"].ToString().Trim() + "(" + sDesc + ")";
            }
            // DataTableCollection.Add throws if the dataset already holds a table named
            // sTableName. A second call with the same name needs that table removed first.
            DbConn.dbDataSet.Tables.Add(table);
            return true;
        }

        /// <summary>
        /// Truncates toward zero by splitting the default string form at '.' and parsing the
        /// integer part. For example, 12.7 gives 12 and -12.7 gives -12. A value with no '.' in its
        /// text, such as 5, comes back unchanged, as does any value under a culture whose decimal
        /// separator is not '.'.
        /// </summary>
        public decimal MathRound(decimal d)
        {
            string[] sArr = d.ToString().Split('.');
            if (sArr.Length == 1) return d;
            else
                return decimal.Parse(sArr[0]);
        }

    }
}
