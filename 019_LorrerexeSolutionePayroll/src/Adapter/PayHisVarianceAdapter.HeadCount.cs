/*
 * Builds a payroll-history head-count comparison between two periods and stores it in the
 * connection's shared DataSet. OpenHeadCountByPeriod first counts employees company-wide for
 * PeriodFrom and PeriodTo into a one-row table, then counts per department for each period, merges
 * the two department lists by name and computes each variance. Each query is built as SQL text;
 * quoted values pass through EscapeLiteral, and the cycle list passes through CycleInList. Every
 * query result is read back from DbConn.dbDataSet under a fixed temporary name (Temp1 to Temp4),
 * so the DataSet collects those tables beside the result tables.
 */
using System;
using System.Data;
using System.Web;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Payroll History Variance Report
    /// </summary>

    public partial class PayHisVarianceAdapter
    {
        /// <summary>
        /// Returns the whole DbConn.dbDataSet, holding the totals table named sTableName and the
        /// department table "DEPTABLE". If any query fails it returns null, and the tables already
        /// added stay in the DataSet.
        /// </summary>
        public DataSet OpenHeadCountByPeriod(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis, string sTableName)
        {

            // /////////////////////////
            // For 1st Payhis Period //
            // /////////////////////////
            DataTable dtbHeadCountash = new DataTable();
            dtbHeadCountash.TableName = sTableName;
            dtbHeadCountash.Columns.Add("HeadCount1", typeof(int));
            dtbHeadCountash.Columns["HeadCount1"].DefaultValue = 0;

            dtbHeadCountash.Columns.Add("HeadCount2", typeof(int));
            dtbHeadCountash.Columns["HeadCount2"].DefaultValue = 0;

            dtbHeadCountash.Columns.Add("Variance", typeof(int));
            dtbHeadCountash.Columns["Variance"].DefaultValue = 0;

            // A DataSet rejects a second table with the same name, so neither sTableName nor
            // "DEPTABLE" may already be in DbConn.dbDataSet when this runs.
            DbConn.dbDataSet.Tables.Add(dtbHeadCountash);

            DataRow row = dtbHeadCountash.NewRow();
            // Counts employees with no termination date, or with one between the bounds
            // GetBeginDate and GetEndDate give for PeriodFrom. COUNT(*) without GROUP BY yields
            // exactly one row, which is why Rows[0] can be read below.
            string sSql = "select COUNT(*) Head1 from EMPLOYEE where (TERMINATION_DATE is null or (TERMINATION_DATE between '"
                                + GetBeginDate(itemPayhis.PeriodFrom)
                                + "' and '"
                                + GetEndDate(itemPayhis.PeriodFrom)
                                + "')) ";
            // The company filter is added only when the session token's company code is neither
            // empty nor "ALL". Otherwise every company is counted. The session must hold an
            // EPayrollToken under this key.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" &&
                 ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                sSql = sSql + " and COMPANYCODE='" + EscapeLiteral(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            }

            bool bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "Temp1");
            if (bResult == false)
                return null;

            int HeadCount1 = int.Parse(DbConn.dbDataSet.Tables["Temp1"].Rows[0]["Head1"].ToString());
            row["HeadCount1"] = HeadCount1;


            // /////////////////////////
            // For 2nd Payhis Period //
            // /////////////////////////
            sSql = "select COUNT(*) Head2 from EMPLOYEE where (TERMINATION_DATE is null or (TERMINATION_DATE between '"
                                 + GetBeginDate(itemPayhis.PeriodTo)
                                 + "' and '"
                                 + GetEndDate(itemPayhis.PeriodTo)
                                 + "')) ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" &&
                ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                sSql = sSql + " and COMPANYCODE='" + EscapeLiteral(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            }

            bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "Temp2");
            if (bResult == false)
                return null;

            int HeadCount2 = int.Parse(DbConn.dbDataSet.Tables["Temp2"].Rows[0]["Head2"].ToString());
            row["HeadCount2"] = HeadCount2;

            // Second period minus first, so 120 heads in PeriodFrom and 115 in PeriodTo give a
            // variance of -5.
            row["Variance"] = HeadCount2 - HeadCount1;
            dtbHeadCountash.Rows.Add(row);

            // /////////////////////
            // For each Department
            // /////////////////////

            DataTable dtbDepartment = new DataTable();
            dtbDepartment.TableName = "DEPTABLE";
            dtbDepartment.Columns.Add("DEPNAME", typeof(String));

            dtbDepartment.Columns.Add("HeadCount1", typeof(int));
            dtbDepartment.Columns["HeadCount1"].DefaultValue = 0;

            dtbDepartment.Columns.Add("HeadCount2", typeof(int));
            dtbDepartment.Columns["HeadCount2"].DefaultValue = 0;

            dtbDepartment.Columns.Add("Variance", typeof(int));
            dtbDepartment.Columns["Variance"].DefaultValue = 0;

            DbConn.dbDataSet.Tables.Add(dtbDepartment);

            // Per-department count for PeriodFrom. It joins EMPSERV rows of that period and keeps
            // only employees who have P_HTRX entries for the same period in one of the given
            // cycles. It uses the same termination and company filters as the totals.
            sSql = "select DEPARTMENT, COUNT(*) Head1 from EMPLOYEE,EMPSERV where EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and EMPSERV.PERIOD='"
                        + EscapeLiteral(itemPayhis.PeriodFrom)
                        + "'"
                       + "  and EMPSERV.EMP_NO IN (SELECT EMPCODE FROM P_HTRX WHERE PERIOD=EMPSERV.PERIOD and Cycle IN ('" + CycleInList(itemPayhis.Cycle) + "')) "
                        + " and (TERMINATION_DATE is null or (TERMINATION_DATE between '"
                        + GetBeginDate(itemPayhis.PeriodFrom)
                        + "' and '"
                        + GetEndDate(itemPayhis.PeriodFrom)
                        + "')) ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" &&
                ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                sSql = sSql + " and COMPANYCODE='" + EscapeLiteral(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            }
            sSql += "group by DEPARTMENT";

            bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "Temp3");
            if (bResult == false)
                return null;

            // Each first-period department gets a row here. HeadCount2 keeps its default of 0
            // until the second pass.
            foreach (DataRow rowTemp in DbConn.dbDataSet.Tables["Temp3"].Rows)
            {
                DataRow rowD = dtbDepartment.NewRow();
                rowD["DEPNAME"] = rowTemp["DEPARTMENT"].ToString();
                rowD["HeadCount1"] = int.Parse(rowTemp["Head1"].ToString());
                dtbDepartment.Rows.Add(rowD);
            }






            sSql = "select DEPARTMENT, COUNT(*) Head2 from EMPLOYEE,EMPSERV where EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and EMPSERV.PERIOD='"
                        + EscapeLiteral(itemPayhis.PeriodTo)
                        + "'"
                        + "  and EMPSERV.EMP_NO IN (SELECT EMPCODE FROM P_HTRX WHERE PERIOD=EMPSERV.PERIOD and Cycle IN ('" + CycleInList(itemPayhis.Cycle) + "')) "
                        + " and (TERMINATION_DATE is null or (TERMINATION_DATE between '"
                        + GetBeginDate(itemPayhis.PeriodTo)
                        + "' and '"
                        + GetEndDate(itemPayhis.PeriodTo)
                        + "')) ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" &&
                ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
            {
                sSql = sSql + " and COMPANYCODE='" + EscapeLiteral(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
            }
            sSql += "group by DEPARTMENT";

            bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "Temp4");
            if (bResult == false)
                return null;

            foreach (DataRow rowTemp in DbConn.dbDataSet.Tables["Temp4"].Rows)
            {

                // The second-period rows are merged into the first by trimmed department name. A
                // match has its HeadCount2 set. A department missing from the first period is
                // added with HeadCount1 left at 0.
                DataRow[] arrDep = dtbDepartment.Select("DEPNAME='" + EscapeLiteral(rowTemp["DEPARTMENT"].ToString().Trim()) + "'");
                if (arrDep.Length == 0)
                {
                    DataRow rowD = dtbDepartment.NewRow();
                    rowD["DEPNAME"] = rowTemp["DEPARTMENT"].ToString();
                    rowD["HeadCount2"] = int.Parse(rowTemp["Head2"].ToString());
                    dtbDepartment.Rows.Add(rowD);

                }
                else
                {
                    arrDep[0]["HeadCount2"] = int.Parse(rowTemp["Head2"].ToString());
                }
            }

            foreach (DataRow rowDepTemp in dtbDepartment.Rows)
            {
                // The column defaults make one-sided departments work. One with 5 heads only in
                // PeriodFrom gets variance 0 - 5 = -5; one with 3 only in PeriodTo gets 3 - 0 = 3.
                rowDepTemp["Variance"] = int.Parse(rowDepTemp["HeadCount2"].ToString()) - int.Parse(rowDepTemp["HeadCount1"].ToString());
                // When the company adapter returns a non-empty "DEP" description, the name becomes
                // the trimmed code followed by the description in brackets, for example
                // "D01(Sales)". Otherwise the name stays the bare code.
                if (adpCompany.GetDescription(ref DbConn, bWithTrans, rowDepTemp["DEPNAME"].ToString().Trim(), "DEP") != "")
                    rowDepTemp["DEPNAME"] = rowDepTemp["DEPNAME"].ToString().Trim() + "(" + adpCompany.GetDescription(ref DbConn, bWithTrans, rowDepTemp["DEPNAME"].ToString().Trim(), "DEP") + ")";
            }

            return DbConn.dbDataSet;

        }

        private static string EscapeLiteral(object value)
        {
            // Doubles each single quote so the value stays inside one SQL string literal, so
            // O'Neil becomes O''Neil. Convert.ToString turns null into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        private static string CycleInList(object value)
        {
            // The cycle value is expected as items joined by "','". For example, "A','B" splits
            // into A and B, each piece is escaped, and the rejoined text fits inside IN ('...') as
            // IN ('A','B').
            string[] parts = Convert.ToString(value).Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
                parts[i] = EscapeLiteral(parts[i]);
            return string.Join("','", parts);
        }


    }
}
