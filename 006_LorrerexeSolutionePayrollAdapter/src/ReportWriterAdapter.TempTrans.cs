using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Writes the layout of the report whose working tables OpenTempTransTable built into the template at sPath,
        /// which the report writer's export and print preview then fill: the heading values in rows 1-4, each report
        /// column's header in row 5 and its EMPTRAX tag in row 6, row 6 named __EMPTRAX__ so that it is repeated for
        /// each employee, and the employee count under it.
        /// </summary>
        public static void WriteEmpTraxTemplate(DataSet ds, string sPath)
        {
            XlsFile xls = new XlsFile(true);
            xls.NewFile(1);
            xls.SetCellValue(1, 1, "<#Report>");
            xls.SetCellValue(2, 1, "<#CompanyName>");
            xls.SetCellValue(3, 1, "<#Period>");
            xls.SetCellValue(4, 1, "<#Cycle>");

            DataTable dtColumn = ds.Tables["ColumnTable"];
            DataTable dtEmpTrax = ds.Tables["EMPTRAX"];
            int col = 1;
            foreach (DataRow dr in dtColumn.Rows)
            {
                string name = dr["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");
                if (!dtEmpTrax.Columns.Contains(name)) continue;
                xls.SetCellValue(5, col, string.IsNullOrEmpty(dr["Header"].ToString().Trim()) ? name : dr["Header"].ToString().Trim());
                xls.SetCellValue(6, col, "<#EMPTRAX." + name + ">");
                col++;
            }
            xls.SetNamedRange(new TXlsNamedRange("__EMPTRAX__", 0, 0, "=Sheet1!$6:$6"));
            xls.SetCellValue(7, 1, "<#ReportCount>");

            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            xls.Save(sPath);
        }

        /// <summary>
        /// Builds the working tables that OpenEmpTraxTable and the sum tables read for the report of
        /// itemReportWriter.ReportId: "ReportField" and iTrxFlag (GetTrxFlag), "ColumnTable" (the report's
        /// columns in FieldId order, a repeated column numbered in IDX), "dtBACKPAYGROUP" (the BACKPAY groups),
        /// "GTOTAL" (Count and one column per numeric report column) and sTableName (EMPTRAX). With P_HTRX
        /// columns, EMPTRAX holds one row per employee (EMPCODE) with each P_HTRX column summed over his pay
        /// records (AMT_EE of the column's REPORTCODE_M pay code, else the column name) from PeriodFrom to
        /// PeriodTo in the report's cycles, trial runs left out, for the employees the report selects; without, it is empty and OpenEmpTraxTable
        /// fills it from EMPTABLE. dtSQL, dtDateFromTo and the group-bys are read by OpenEmpTraxTable.
        /// </summary>
        public bool OpenTempTransTable(DataTable dtSQL, DataTable dtDateFromTo, ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sGroupBy1, string sGroupBy2, string sGroupBy3, string sGroupBy4, string sTableName)
        {
            iTrxFlag = GetTrxFlag(ref DbConn, bWithTrans, itemReportWriter.ReportId);

            if (!OpenReportDetailTable(ref DbConn, bWithTrans, itemReportWriter, "ColumnTable"))
                return false;
            DataTable dtColumn = DbConn.dbDataSet.Tables["ColumnTable"];
            if (!dtColumn.Columns.Contains("IDX")) dtColumn.Columns.Add("IDX", typeof(int));
            foreach (DataRow dr in dtColumn.Rows)
            {
                string name = dr["COLUMNNAME"].ToString().Trim().Replace("[", "").Replace("]", "");
                DataRow[] same = dtColumn.Select("COLUMNNAME = '" + name.Replace("'", "''") + "' OR COLUMNNAME = '[" + name.Replace("'", "''") + "]'", "ColumnMFlag,FieldId");
                dr["IDX"] = Array.IndexOf(same, dr) + 1;
            }

            if (!BACKPAY_GetAll(ref DbConn, "dtBACKPAYGROUP"))
                return false;

            DataTable dtGTotal = new DataTable("GTOTAL");
            dtGTotal.Columns.Add("Count", typeof(int));
            foreach (DataRow dr in dtColumn.Rows)
            {
                string fieldType = dr["FieldType"].ToString().Trim().ToUpper();
                string name = dr["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");
                if ((fieldType.Contains("FLOAT") || fieldType.Contains("DOUBLE") || fieldType.Contains("SINGLE") || fieldType.Contains("DECIMAL")) && !dtGTotal.Columns.Contains(name))
                    dtGTotal.Columns.Add(name, typeof(decimal));
            }
            if (DbConn.dbDataSet.Tables.Contains("GTOTAL")) DbConn.dbDataSet.Tables.Remove("GTOTAL");
            DbConn.dbDataSet.Tables.Add(dtGTotal);

            DataRow[] trxColumns = dtColumn.Select("TableName = 'P_HTRX'");
            IsP_HTRXInclude = trxColumns.Length > 0;
            if (DbConn.dbDataSet.Tables.Contains(sTableName)) DbConn.dbDataSet.Tables.Remove(sTableName);
            if (!IsP_HTRXInclude)
            {
                DbConn.dbDataSet.Tables.Add(new DataTable(sTableName));
                return true;
            }

            string sPeriodFrom = !string.IsNullOrEmpty(itemReportWriter.PeriodFrom) ? itemReportWriter.PeriodFrom : itemReportWriter.Period;
            string sPeriodTo = !string.IsNullOrEmpty(itemReportWriter.PeriodTo) ? itemReportWriter.PeriodTo : itemReportWriter.Period;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "PERIODFROM", sPeriodFrom);
            param.Add(DbConn.ParamSyntax + "PERIODTO", sPeriodTo);

            string sCycleIn = string.Empty;
            string[] cycles = (itemReportWriter.Cycle ?? string.Empty).Split(new string[] { "','", "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < cycles.Length; i++)
            {
                param.Add(DbConn.ParamSyntax + "CYCLE" + i, cycles[i].Trim().Trim('\''));
                sCycleIn += (i > 0 ? "," : "") + DbConn.ParamSyntax + "CYCLE" + i;
            }

            DataTable dtReportCode = new DataTable();
            DbConn.FillTable("SELECT CODE, PAYCODE FROM REPORTCODE_M WHERE ISUSING = '1'", bWithTrans, ref dtReportCode);

            string sColumns = string.Empty;
            List<string> added = new List<string>();
            for (int i = 0; i < trxColumns.Length; i++)
            {
                string name = trxColumns[i]["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");
                if (added.Contains(name)) continue;
                added.Add(name);
                param.Add(DbConn.ParamSyntax + "PAYCODE" + i, RetrieveReportCodePaycode(dtReportCode, trxColumns[i]["ColumnName"].ToString().Trim()));
                sColumns += ", SUM(CASE WHEN T.PAYCODE = " + DbConn.ParamSyntax + "PAYCODE" + i + " THEN ISNULL(" + DecryptColumn("T.AMT_EE", "P_HTRX") + ", 0) ELSE 0 END) AS [" + name + "]";
            }

            string sSQL = "SELECT T.EMPCODE" + sColumns
                + " FROM P_HTRX T WHERE T.PERIOD >= " + DbConn.ParamSyntax + "PERIODFROM AND T.PERIOD <= " + DbConn.ParamSyntax + "PERIODTO"
                + " AND ISNULL(T.TRIAL_RUN, '') <> 'T'"
                + (sCycleIn != string.Empty ? " AND T.CYCLE IN (" + sCycleIn + ")" : string.Empty)
                + " AND T.EMPCODE IN (" + EmployeeSelection(DbConn, itemReportWriter, param) + ")"
                + " GROUP BY T.EMPCODE ORDER BY T.EMPCODE";

            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sTableName, param);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// The employees that OpenEmpTraxTable selects for the report (EMPTABLE), as far as EMPLOYEE decides: the login
        /// company unless ALL, the last payment date by the report's resign options (CM, CY, PM, PY; else those still
        /// paid at the end of the login period) and the user's and session's queries.
        /// </summary>
        private string EmployeeSelection(DbConnect DbConn, ReportWriterProfileItem itemReportWriter, Dictionary<string, object> param)
        {
            LoginToken login = (LoginToken)System.Web.HttpContext.Current.Session["LoginToken"];
            EPayrollToken token = (EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"];
            string p = DbConn.ParamSyntax;
            param.Add(p + "EMPEND", GetEndDate(login.Period));
            param.Add(p + "EMPCM", GetBeginDate(login.Period));
            param.Add(p + "EMPPM", GetPreviousBeginDate(login.Period));
            param.Add(p + "EMPCY", login.Year.Trim() + "-01-01");
            param.Add(p + "EMPCYEND", login.Year.Trim() + "-12-31");
            param.Add(p + "EMPPY", DateTime.Now.ToString("yyyy-MM-dd"));
            string unpaid = "EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE ";
            string sResign = string.Empty;
            foreach (string option in (itemReportWriter.IncludeResign ?? string.Empty).Split(','))
            {
                string o = option.Trim();
                if (o == "CM" || o == "CY" || o == "PM")
                    sResign += " OR (" + unpaid + "> " + p + "EMPEND OR EMPLOYEE.LAST_PAYMENT_DATE BETWEEN " + p + "EMP" + o + " AND " + p + (o == "CY" ? "EMPCYEND" : "EMPEND") + ")";
                else if (o == "PY")
                    sResign += " OR (" + unpaid + "< " + p + "EMPPY)";
            }

            string sSQL = "SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' AND "
                + (sResign != string.Empty ? "(" + sResign.Substring(4) + ")" : "(" + unpaid + "> " + p + "EMPEND)");
            if (token.SCompanyCode != "" && token.SCompanyCode != "ALL")
            {
                param.Add(p + "EMPCOMPANY", token.SCompanyCode);
                sSQL += " AND EMPLOYEE.COMPANYCODE = " + p + "EMPCOMPANY";
            }
            return sSQL + " " + EMSGlobal.UserQuery() + " " + token.XQuery;
        }
    }
}
