/*
 * Builds the OCBC transfer report. GenerateReport looks up the name of the selected company,
 * stores both parameter objects in fields, and then calls MakeDataTableOCBC. That method reads
 * those fields to run the main query and copies each employee row into an in-memory table.
 * GenerateReport then fills the report's formula fields with header text taken from the parameters
 * and the session, and binds the table as the report's data source. The fields must be set before
 * MakeDataTableOCBC runs, because it reads engineParams only through them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using CrystalDecisions.CrystalReports.Engine;

using Lorrerex.DbUtil;
using MethodsUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
    internal class AttachRptOCBC : CReport
    {
        /// <summary>
        /// These hold the GenerateReport arguments so that MakeDataTableOCBC can reach them. Both
        /// stay null until GenerateReport assigns them.
        /// </summary>
        private StaticParams staticParams = null;
        private EngineParams engineParams = null;

        /// <summary>
        /// Runs engineParams.sMainQuery and returns one row per result row, with trimmed text
        /// columns and the net wage stored as ACTUALNETTWAGE. If OpenTable fails, the table comes
        /// back with its columns but no rows, and the outcome is left in engineParams.retVal.
        /// </summary>
        private DataTable MakeDataTableOCBC()
        {
            DataRow rowData = null;
            DbConnect dbConnect = new DbConnect();
            DataTable dt1 = new DataTable();
            dt1.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            dt1.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            dt1.Columns.Add("ACTUALNETTWAGE", System.Type.GetType("System.Double"));
            dt1.Columns.Add("BANK_AC_NO", System.Type.GetType("System.String"));
            dt1.Columns.Add("BANK_ID", System.Type.GetType("System.String"));
            dt1.Columns.Add("BANK_BRANCH", System.Type.GetType("System.String"));

            // The connection settings come from the DbToken stored in the web session, so this
            // needs a request whose session holds one.
            dbConnect.OpenConnection((DbToken)(HttpContext.Current.Session["DbToken"]));

            engineParams.retVal = dbConnect.OpenTable(engineParams.sMainQuery, "TableEmpTrxHdrRpt");
            if (engineParams.retVal == true)
            {

                foreach (DataRow dr in dbConnect.dbDataSet.Tables["TableEmpTrxHdrRpt"].Rows)
                {
                    rowData = dt1.NewRow();
                    rowData["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    rowData["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();
                    // NETT_WAGE is passed through checkNullToZero before it lands in the Double
                    // column that the report reads as ACTUALNETTWAGE.
                    rowData["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                    rowData["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                    rowData["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                    rowData["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                    dt1.Rows.Add(rowData);
                }
            }
            // This line is reached whether or not the query succeeded, so the connection is closed
            // before the table is returned.
            dbConnect.CloseConnection();

            return dt1;

        }

        public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {
            DbConnect dbConnect1 = new DbConnect();

            dbConnect1.OpenConnection((DbToken)(HttpContext.Current.Session["DbToken"]));

            string sCompanyName = string.Empty;
            string sQry = string.Empty;
            // The company code is placed inside an SQL string literal, so each apostrophe is
            // doubled: O'K becomes 'O''K'. A null code becomes an empty literal.
            sQry = "SELECT COMPANYNAME FROM COMPANIES WHERE COMPANYCODE='" + (staticParams.CSelectCompany ?? string.Empty).Replace("'", "''") + "'";
            dbConnect1.ExecuteScalar(sQry, false, ref sCompanyName);

            dbConnect1.CloseConnection();
            
            // This must come before MakeDataTableOCBC below, which reads engineParams from this
            // field.
            this.staticParams = staticParams;
            this.engineParams = engineParams;
            // Create the report,setting the data source to the dataset
            ReportDocument rpt = new CROCBC();

            System.Data.DataSet datasetOCBC = new DataSet();
            datasetOCBC.Tables.Add(MakeDataTableOCBC());
            // Renamed so the table can be found by the name dtOCBC at SetDataSource.
            datasetOCBC.Tables[0].TableName = "dtOCBC";

            // The check is case-sensitive after trimming, so any other code, even lower-case ocbc,
            // suppresses Text1 in Section2 and EMPCODE1 in Section3.
            if (staticParams.PBankCode.Trim() != "OCBC")
            {
                rpt.ReportDefinition.Sections["Section2"].ReportObjects["Text1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section3"].ReportObjects["EMPCODE1"].ObjectFormat.EnableSuppress = true;
            }

            // Formula text is a single-quoted string literal, so apostrophes are doubled the same
            // way as in the SQL above.
            rpt.DataDefinition.FormulaFields["EDITCOCODE"].Text = "'" + (staticParams.TextBox1 ?? string.Empty).Replace("'", "''") + "'";

            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + sCompanyName.ToString().Trim().Replace("'", "''") + "'";
            // Trims the bank code, branch and account and joins them with hyphens: code 123,
            // branch 45 and account 6789 give '123-45-6789'.
            rpt.DataDefinition.FormulaFields["COMPANYBANKID"].Text = "'" + (engineParams.companyBankCode.Trim() + "-" + engineParams.companyBankBranch.Trim() + "-" + engineParams.companyBankAccountNo.Trim()).Replace("'", "''") + "'";
            // ToShortDateString follows the server's current culture, so the printed date format
            // changes with it.
            rpt.DataDefinition.FormulaFields["DATEEDIT1"].Text = "'" + staticParams.DateEdit1.ToShortDateString() + "'";
            rpt.DataDefinition.FormulaFields["DATEEDIT2"].Text = "'" + staticParams.DateEdit2.ToShortDateString() + "'";

            rpt.DataDefinition.FormulaFields["TEXTBOX3"].Text = "'" + (staticParams.TextBox2 ?? string.Empty).Replace("'", "''") + "'";

            rpt.DataDefinition.FormulaFields["PERIOD"].Text = "'" + staticParams.CPeriod + "'";
            string sCycle = string.Empty;
            // Cycle values 0 to 10 map to a label. Any other value leaves sCycle empty, and the
            // bonus and special suffixes are still appended after it.
            switch (staticParams.Cycle)
            {
                case 0:
                    sCycle = "Mid Month";
                    break;
                case 1:
                    sCycle = "End Month";
                    break;
                case 2:
                    sCycle = "Mid and End Month";
                    break;
                case 3:
                    sCycle = "Special Period";
                    break;
                case 4:
                    sCycle = "Bonus Period";
                    break;
                case 5:
                    sCycle = "Full Month";
                    break;
                case 6:
                    sCycle = "Week 1";
                    break;
                case 7:
                    sCycle = "Week 2";
                    break;
                case 8:
                    sCycle = "Week 3";
                    break;
                case 9:
                    sCycle = "Week 4";
                    break;
                case 10:
                    sCycle = "Week 5";
                    break;
            }

            if (staticParams.IncludeBonus)
            {
                // Suffixes stack with bonus first, then special: Cycle 1 with both flags set gives
                // 'End Month /Bonus Period /Special Period'.
                sCycle += " /Bonus Period";
            }
            if (staticParams.IncludeSpecial)
            {
                sCycle += " /Special Period";
            }

            rpt.DataDefinition.FormulaFields["CYCLE"].Text = "'" + sCycle + "'";

            // A QueryCode that is blank after trimming is shown as ALL.
            string sQueryCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode.Trim();
            rpt.DataDefinition.FormulaFields["QUERY"].Text = "'" + (string.IsNullOrEmpty(sQueryCode) ? "ALL" : sQueryCode) + "'";

            // The flag is inverted: a checked cbxPeriodCycleQuery yields 'FALSE', and an unchecked
            // one yields 'TRUE'.
            rpt.DataDefinition.FormulaFields["HidePeriodCycleQuery"].Text = "'" + (staticParams.cbxPeriodCycleQuery ? "FALSE" : "TRUE") + "'";

            rpt.SetDataSource(datasetOCBC.Tables["dtOCBC"]);
            return rpt;
        }
    }
}
