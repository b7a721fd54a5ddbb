/*
 * Builds the SWA payroll report by copying the rows of engineParams.sMainQuery into a table named
 * dtSWA and binding it to the report. GenerateReport first stores its arguments, since
 * MakeDataTableSWA reads the query from engineParams and writes the query result flag back to it.
 * It then fills the report's header formulas from both parameter objects.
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
    /// <summary>
    /// Builds the SWA summary report, which shows only the company, its account, the payment date
    /// and the period.
    /// </summary>
    internal class AttachRptSWA : CReport
    {
        private StaticParams staticParams = null;
        /// <summary>
        /// MakeDataTableSWA gets sMainQuery through this field and writes retVal back to it.
        /// </summary>
        private EngineParams engineParams = null;

        /// <summary>
        /// Same row copy as the other bank reports; a failed query gives a table with columns but
        /// no rows.
        /// </summary>
        private DataTable MakeDataTableSWA()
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

            // The connection comes from the DbToken in the current web session, so this needs an
            // HttpContext with a session.
            dbConnect.OpenConnection((DbToken)(HttpContext.Current.Session["DbToken"]));

            // The success flag is stored in the shared engineParams, so the caller can see whether
            // the query ran.
            engineParams.retVal = dbConnect.OpenTable(engineParams.sMainQuery, "TableEmpTrxHdrRpt");


            if (engineParams.retVal == true)
            {
                foreach (DataRow dr in dbConnect.dbDataSet.Tables["TableEmpTrxHdrRpt"].Rows)
                {
                    rowData = dt1.NewRow();
                    rowData["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    rowData["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();                    
                    // checkNullToZero turns a null wage into zero, so that employee's row is still
                    // printed.
                    rowData["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                    rowData["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                    rowData["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                    rowData["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                    dt1.Rows.Add(rowData);
                }                
            }
            // The connection is closed whether or not the query succeeded, and the rows are
            // already copied into dt1 by then.
            dbConnect.CloseConnection();
           
            return dt1;
        }

        public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {
            this.staticParams = staticParams;
            // These fields must be set before MakeDataTableSWA runs, or it would read a null
            // engineParams.
            this.engineParams = engineParams;
            // Create the report,setting the data source to the dataset
            ReportDocument rpt = new CRSWA();
            System.Data.DataSet datasetSWA = new System.Data.DataSet();
            datasetSWA.Tables.Add(MakeDataTableSWA());
            // The table is renamed so that SetDataSource below finds it by the name "dtSWA".
            datasetSWA.Tables[0].TableName = "dtSWA";
            // Formula text is a Crystal string literal, so embedded single quotes are doubled, and
            // a null company prints as empty.
            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + (engineParams.company ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["COMPANYBANKACCOUNTNO"].Text = "'" + (engineParams.companyBankAccountNo ?? string.Empty).Replace("'", "''") + "'";
            // ToShortDateString follows the current culture, so the printed date format depends on
            // the server's settings.
            rpt.DataDefinition.FormulaFields["DATEEDIT1"].Text = "'" + staticParams.DateEdit1.ToShortDateString() + "'";
            // The long form of the period has its dashes replaced with spaces, then the ends are
            // trimmed.
            rpt.DataDefinition.FormulaFields["PERIOD"].Text = "'" + GlobalMethods.getLongPeriod(staticParams.CPeriod, false).Replace('-', ' ').ToString().Trim() + "'";
            rpt.SetDataSource(datasetSWA.Tables["dtSWA"]);
            return rpt;
        }
    }
}
