/*
 * Builds the POSB transfer report. GenerateReport stores both parameter objects in fields and
 * calls MakeDataTablePOSB. That method runs the main query, copies each employee row into an
 * in-memory table, and accumulates a row count and a wage total in instance fields. GenerateReport
 * then writes those totals, a hash total from BankExportEngine, and header text from the
 * parameters and session into formula fields, and binds the table. The totals are set only after
 * the table is built, because building it is what fills them.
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
    internal class AttachRptPOSB : CReport
    {
        private StaticParams staticParams = null;
        private EngineParams engineParams = null;
        /// <summary>
        /// MakeDataTablePOSB fills these, and GenerateReport reads them for NOOFREC and
        /// TOTALAMOUNT. Nothing resets them, so they add up over every call made on the same
        /// instance.
        /// </summary>
        private int noOfRec = 0;
        private double totalAmount = 0;

        /// <summary>
        /// Runs engineParams.sMainQuery and returns one row per result row, with trimmed text plus
        /// NEW_IC and REC columns. On a failed OpenTable, the table has no rows and both totals
        /// stay unchanged.
        /// </summary>
        private DataTable MakeDataTablePOSB()
        {
            DataRow rowData = null;
            DbConnect dbConnect = new DbConnect();
            DataTable dt1 = new DataTable();
            dt1.Columns.Add("REC", System.Type.GetType("System.Int32"));
            dt1.Columns.Add("USERID", System.Type.GetType("System.String"));
            dt1.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            dt1.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            dt1.Columns.Add("ACTUALNETTWAGE", System.Type.GetType("System.Double"));
            dt1.Columns.Add("NEW_IC", System.Type.GetType("System.String"));
            dt1.Columns.Add("BANK_AC_NO", System.Type.GetType("System.String"));
            dt1.Columns.Add("BANK_ID", System.Type.GetType("System.String"));
            dt1.Columns.Add("BANK_BRANCH", System.Type.GetType("System.String"));

            dbConnect.OpenConnection((DbToken)(HttpContext.Current.Session["DbToken"]));

            engineParams.retVal = dbConnect.OpenTable(engineParams.sMainQuery, "TableEmpTrxHdrRpt");


            if (engineParams.retVal == true)
            {
                foreach (DataRow dr in dbConnect.dbDataSet.Tables["TableEmpTrxHdrRpt"].Rows)
                {
                    rowData = dt1.NewRow();
                    // Every row gets REC = 1, so summing REC over the table counts the rows.
                    rowData["REC"] = 1;
                    rowData["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    rowData["EMP_NAME"] = dr["EMP_NAME"].ToString().Trim();
                    rowData["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(dr["NETT_WAGE"].ToString().Trim());
                    rowData["NEW_IC"] = dr["NEW_IC"].ToString().Trim();
                    rowData["BANK_AC_NO"] = dr["BANK_AC_NO"].ToString().Trim();
                    rowData["BANK_ID"] = dr["BANK_ID"].ToString().Trim();
                    rowData["BANK_BRANCH"] = dr["BANK_BRANCH"].ToString().Trim();
                    dt1.Rows.Add(rowData);

                    // The total is read back from the new row, so it uses the value that
                    // checkNullToZero produced. Wages of 100.5 and 200 give totalAmount 300.5 and
                    // noOfRec 2.
                    totalAmount += Convert.ToDouble(rowData["ACTUALNETTWAGE"]);
                    noOfRec++;
                }
            }
            dbConnect.CloseConnection();

            return dt1;
        }

        public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {

            this.staticParams = staticParams;
            // This must come before MakeDataTablePOSB, which reads engineParams from this field.
            this.engineParams = engineParams;
            // Create the report,setting the data source to the dataset
            ReportDocument rpt = new CRPOSB();
            DbConnect dbConnect2 = new DbConnect();
            System.Data.DataSet datasetPOSB = new DataSet();
            // This must run before NOOFREC and TOTALAMOUNT are set, since it fills noOfRec and
            // totalAmount.
            datasetPOSB.Tables.Add(MakeDataTablePOSB());
            datasetPOSB.Tables[0].TableName = "dtPOSB";

            // The code is trimmed and upper-cased: ' posb ' becomes 'POSB'.
            rpt.DataDefinition.FormulaFields["PBANKCODE"].Text = "'" + staticParams.PBankCode.Trim().ToUpper() + "'";
            // engineParams.company is printed as given, with no lookup. Apostrophes are doubled to
            // keep the formula literal intact.
            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + (engineParams.company ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["DATEEDIT1"].Text = "'" + staticParams.DateEdit1.ToShortDateString() + "'";
            rpt.DataDefinition.FormulaFields["DATEEDIT2"].Text = "'" + staticParams.DateEdit2.ToShortDateString() + "'";

            rpt.DataDefinition.FormulaFields["TEXTBOX2"].Text = "'" + (staticParams.TextBox2 ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TEXTBOX4"].Text = "'" + (staticParams.TextBox4 ?? string.Empty).Replace("'", "''") + "'";

            rpt.DataDefinition.FormulaFields["NOOFREC"].Text = "'" + noOfRec.ToString() + "'";
            // The format '#,##0.00' groups thousands and keeps two decimals: 1234.5 prints as
            // '1,234.50' under a culture that uses a comma and a dot.
            rpt.DataDefinition.FormulaFields["TOTALAMOUNT"].Text = "'" + totalAmount.ToString("#,##0.00") + "'";

            BankExportEngine bankExportEngine = new BankExportEngine(staticParams, engineParams);
            rpt.DataDefinition.FormulaFields["HASHTOTAL"].Text = "'" + Convert.ToDouble(GlobalMethods.checkNullToZero(bankExportEngine.getSpecialValue("ACL", dbConnect2))).ToString() + "'";

            rpt.DataDefinition.FormulaFields["PERIOD"].Text = "'" + staticParams.CPeriod + "'";
            string sCycle = string.Empty;
            // Only values 0 to 10 get a label. Any other value leaves sCycle empty before the
            // suffixes below are added.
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

            // The flag is inverted: checked gives 'FALSE', unchecked gives 'TRUE'.
            rpt.DataDefinition.FormulaFields["HidePeriodCycleQuery"].Text = "'" + (staticParams.cbxPeriodCycleQuery ? "FALSE" : "TRUE") + "'";

            rpt.SetDataSource(datasetPOSB.Tables["dtPOSB"]);

            return rpt;
        }
    }
}
