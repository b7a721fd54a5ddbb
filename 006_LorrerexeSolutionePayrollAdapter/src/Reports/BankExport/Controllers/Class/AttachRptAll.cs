/*
 * Builds the all-banks payroll listing report: GenerateReport stores both parameter objects in
 * fields, then calls MakeDataTableAll, which reads them to load the company and employee rows into
 * an in-memory table. MakeDataTableAll also overwrites engineParams.company, replacing the company
 * code with the company name. GenerateReport then reads that field as the display name, so the
 * table must be built before the COMPANY formula is set. The finished table, named dtAll, is bound
 * to a CRAll report after the header formula fields (company, bank, period, cycle, query) are
 * filled in.
 */
using CrystalDecisions.CrystalReports.Engine;
using System;
using System.Data;
using Lorrerex.DbUtil;
using MethodsUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
    class AttachRptAll : CReport
    {
        /// <summary>
        /// Both fields are only assigned by GenerateReport, and MakeDataTableAll reads them, so
        /// MakeDataTableAll must not run before GenerateReport has set them.
        /// </summary>
        private StaticParams staticParams=null;
        private EngineParams engineParams = null;

        /// <summary>
        /// Returns one row per employee from the main query whose bank is not "TT", with a status
        /// class in REC. The column names and types give the row shape that GenerateReport binds to
        /// the report.
        /// </summary>
        private DataTable MakeDataTableAll()
        {
            string strRec = string.Empty;
            DataRow dr = null;
            DbConnect DbCon = new DbConnect();

            DataTable dTbl = new DataTable();
            dTbl.Columns.Add("USERID", System.Type.GetType("System.String"));
            dTbl.Columns.Add("REC", System.Type.GetType("System.String"));
            dTbl.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            dTbl.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            dTbl.Columns.Add("ACTUALNETTWAGE", System.Type.GetType("System.Double"));
            dTbl.Columns.Add("BANK_AC_NO", System.Type.GetType("System.String"));
            dTbl.Columns.Add("BANK_ID", System.Type.GetType("System.String"));
            dTbl.Columns.Add("BANK_BRANCH", System.Type.GetType("System.String"));
            dTbl.Columns.Add("NEW_IC", typeof(string));
            dTbl.Columns.Add("FUND_LEVY", typeof(string));

            // The connection token comes from the web session, so this needs a live HttpContext
            // with "DbToken" set.
            DbCon.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
            // A null company code is searched as an empty string, and single quotes are doubled so
            // the code stays inside the SQL literal.
            DbCon.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (engineParams.company ?? string.Empty).Replace("'", "''") + "'", "COMPANY");
            // The code in engineParams.company is replaced by the trimmed company name. If no
            // company row matches, Rows[0] throws before any employee row is read.
            engineParams.company = DbCon.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString().Trim();

            // The success flag is kept on engineParams; when the query does not open, the method
            // returns a table with columns but no rows.
            engineParams.retVal = DbCon.OpenTable(engineParams.sMainQuery, "TableEmpTrxHdrRpt");
            if (engineParams.retVal)
            {
                foreach (DataRow row in DbCon.dbDataSet.Tables["TableEmpTrxHdrRpt"].Rows)
                {
                    // The bank id is trimmed before comparing, so an id of "TT" with padding is
                    // also excluded.
                    if (row["BANK_ID"].ToString().Trim() != "TT")
                    {
                        dr = dTbl.NewRow();
                        dr["USERID"] = "USER";
                        strRec = new BankExportEngine(staticParams, engineParams).CheckEmployeeStatus(row);
                        // Maps the status code to a report group: "E" gives A, "N" or "O" gives B,
                        // and "L" or any other code gives C. For example, "O" puts the employee in
                        // group B.
                        if (strRec == "E")
                            dr["REC"] = "A";
                        else if (strRec == "N" || strRec == "O")
                            dr["REC"] = "B";
                        else if (strRec == "L")
                            dr["REC"] = "C";
                        else
                            dr["REC"] = "C";
                        dr["EMPCODE"] = row["EMPCODE"].ToString().Trim();
                        dr["EMP_NAME"] = row["EMP_NAME"].ToString().Trim();
                        // The nett wage string goes through checkNullToZero before it is stored in
                        // the Double column.
                        dr["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(row["NETT_WAGE"].ToString().Trim());
                        dr["BANK_AC_NO"] = row["BANK_AC_NO"].ToString().Trim();
                        dr["BANK_ID"] = row["BANK_ID"].ToString().Trim();
                        dr["BANK_BRANCH"] = row["BANK_BRANCH"].ToString().Trim();
                        dr["NEW_IC"] = row["NEW_IC"].ToString().Trim();
                        dr["FUND_LEVY"] = row["FUND_LEVY"].ToString().Trim();
                        dTbl.Rows.Add(dr);
                    }
                }
            }
            DbCon.CloseConnection();
            return dTbl;
        }

        /// <summary>
        /// Fills the CRAll report header and data for the given parameters. Every formula value is
        /// wrapped in single quotes so Crystal reads it as a string literal.
        /// </summary>
        public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {
            this.staticParams = staticParams;
            this.engineParams = engineParams;
            ReportDocument rpt = new CRAll();

            DataSet ds = new DataSet();
            // This call rewrites engineParams.company to the company name, which the COMPANY
            // formula below depends on.
            ds.Tables.Add(MakeDataTableAll());
            ds.Tables[0].TableName = "dtAll";

            // Quotes in the name are doubled so it stays one Crystal string literal.
            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + engineParams.company.Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["BANK"].Text = "'" + staticParams.PBankCode + "'";
            rpt.DataDefinition.FormulaFields["PERIOD"].Text = "'" + staticParams.CPeriod + "'";
            string strCycle=string.Empty;
            // Cycle codes 0 to 10 each map to a label; any other code leaves the label empty.
            switch (staticParams.Cycle)
            {
                case 0:
                    strCycle = "Mid Month";
                    break;
                case 1:
                    strCycle = "End Month";
                    break;
                case 2:
                    strCycle = "Mid and End Month";
                    break;
                case 3:
                    strCycle = "Special Period";
                    break;
                case 4:
                    strCycle = "Bonus Period";
                    break;
                case 5:
                    strCycle = "Full Month";
                    break;
                case 6:
                    strCycle = "Week 1";
                    break;
                case 7:
                    strCycle = "Week 2";
                    break;
                case 8:
                    strCycle = "Week 3";
                    break;
                case 9:
                    strCycle = "Week 4";
                    break;
                case 10:
                    strCycle = "Week 5";
                    break;
            }
            // Extra periods are appended as suffixes. For example, Cycle 1 with both flags set
            // gives "End Month /Bonus Period /Special Period".
            if (staticParams.IncludeBonus)
            {
                strCycle = strCycle + " /Bonus Period";
            }
            if (staticParams.IncludeSpecial)
            {
                strCycle = strCycle + " /Special Period";
            }
            rpt.DataDefinition.FormulaFields["CYCLE"].Text = "'" + strCycle + "'";
            // The query code is taken from the session's EPayrollToken and shown as "ALL" when it
            // is empty.
            string qryCode = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryCode.Trim();
            rpt.DataDefinition.FormulaFields["QUERY"].Text = "'" + (string.IsNullOrEmpty(qryCode) ? "ALL" : qryCode) + "'";
            // The value is inverted: a checked cbxPeriodCycleQuery sends "FALSE" to the hide flag.
            rpt.DataDefinition.FormulaFields["HidePeriodCycleQuery"].Text = "'" + (staticParams.cbxPeriodCycleQuery ? "FALSE" : "TRUE") + "'";

            rpt.SetDataSource(ds.Tables["dtAll"]);
            return rpt;
        }
    }
}
