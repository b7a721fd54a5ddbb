/*
 * Produces a Crystal payroll bank listing bound to a table named dtAll, with header formulas for
 * company, bank, period, value date, control totals, cycle and query code. MakeDataTableAll runs
 * the main employee query, skips rows whose BANK_ID is TT and maps each employee status to a
 * record letter. It also replaces engineParams.company with the company name read from COMPANIES.
 * GenerateReport must therefore build the table before writing the COMPANY formula, and
 * BankExportEngine instances created after that point see the name rather than the code.
 */
using System;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;

using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.DbUtil;
using MethodsUtil;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
 internal class AttachRptHEX_G3: CReport
 {
  private StaticParams staticParams=null;
  private EngineParams engineParams=null;
  /// <summary>
  /// Both queries run over one connection opened from the session's DbToken and closed at the end.
  /// The main query also sets engineParams.retVal.
  /// </summary>
  private DataTable MakeDataTableAll()
  {
   string sEmployeeStatus= string.Empty;
   DataRow dataRow=null;

   DbConnect dbConnect= new DbConnect();

   DataTable dataTable= new DataTable();
   dataTable.Columns.Add("USERID"         ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("REC"            ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("EMPCODE"        ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("EMP_NAME"       ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("ACTUALNETTWAGE" ,  System.Type.GetType("System.Double"));
   dataTable.Columns.Add("BANK_AC_NO"     ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("BANK_ID"        ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("BANK_BRANCH"    ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("NEW_IC"         ,  typeof(System.String));
   dataTable.Columns.Add("FUND_LEVY"      ,  typeof(System.String));

   dbConnect.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
   dbConnect.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='"+ (engineParams.company ?? string.Empty).Replace("'", "''") +"'", "COMPANY");
   // Rows[0] throws when no company matches the code. From here on, the shared EngineParams holds
   // the trimmed company name instead of the code.
   engineParams.company= dbConnect.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString().Trim();

   // When the query fails, retVal is false and an empty table with all ten columns is returned.
   // The report still binds but lists no employees.
   engineParams.retVal= dbConnect.OpenTable(engineParams.sMainQuery, "TableEmpTrxHdrRpt");
   if(engineParams.retVal)
   {
    foreach (DataRow myRow in dbConnect.dbDataSet.Tables["TableEmpTrxHdrRpt"].Rows)
    {
     //FOR HEX BANK_ID = TT WILL NOT EXPORT IN MASTER ZIP
     if(myRow["BANK_ID"].ToString().Trim()=="TT")
      continue;

     dataRow= dataTable.NewRow();

     dataRow["USERID"]= "USER";

     // A new BankExportEngine is created for each row. Status E maps to A, N and O map to B, and L
     // or any other status maps to C.
     sEmployeeStatus= new BankExportEngine(staticParams, engineParams).CheckEmployeeStatus(myRow);
     if(sEmployeeStatus=="E")
      dataRow["REC"]= "A";
     else if(sEmployeeStatus=="N" || sEmployeeStatus=="O")
      dataRow["REC"]= "B";
     else if(sEmployeeStatus=="L")
      dataRow["REC"]= "C";
     else
      dataRow["REC"]= "C";

     dataRow["EMPCODE"]        = myRow["EMPCODE"].ToString().Trim();
     dataRow["EMP_NAME"]       = myRow["EMP_NAME"].ToString().Trim();
     // The value goes into a Double column, so whatever checkNullToZero returns must convert to a
     // number, or the assignment throws.
     dataRow["ACTUALNETTWAGE"] = GlobalMethods.checkNullToZero(myRow["NETT_WAGE"].ToString().Trim());
     dataRow["BANK_AC_NO"]     = myRow["BANK_AC_NO"].ToString().Trim();
     dataRow["BANK_ID"]        = myRow["BANK_ID"].ToString().Trim();
     dataRow["BANK_BRANCH"]    = myRow["BANK_BRANCH"].ToString().Trim();
     dataRow["NEW_IC"]         = myRow["NEW_IC"].ToString().Trim();
     dataRow["FUND_LEVY"]      = myRow["FUND_LEVY"].ToString().Trim();

     dataTable.Rows.Add(dataRow);
    }
   }

   dbConnect.CloseConnection();
   return dataTable;
  }
  public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
  {
   this.staticParams= staticParams;
   this.engineParams= engineParams;

   // This connection is opened and closed before any query. It is then passed, closed, to
   // getSpecialValue for the control count and amount.
   DbConnect dbConnect= new DbConnect();
   dbConnect.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);

   dbConnect.CloseConnection();


   ReportDocument crRpt=new CRHEX_G3();

   DataSet dataSet= new DataSet();

   // This must run before the COMPANY formula is written, because building the table swaps
   // engineParams.company from code to name.
   dataSet.Tables.Add(MakeDataTableAll());
   dataSet.Tables[0].TableName= "dtAll";

   crRpt.DataDefinition.FormulaFields["COMPANY"].Text= "'"+ engineParams.company.Replace("'", "''") +"'";
   crRpt.DataDefinition.FormulaFields["TEXTBOX2"].Text= "'"+ staticParams.TextBox2 +"'";
   crRpt.DataDefinition.FormulaFields["BANK"].Text = "'"+ staticParams.PBankCode +"'";

   crRpt.SetDataSource(dataSet.Tables["dtAll"]);

   crRpt.DataDefinition.FormulaFields["PERIOD"].Text= "'"+ GlobalMethods.getLongPeriod(staticParams.CPeriod, true) +"'";
   crRpt.DataDefinition.FormulaFields["DATEEDIT1"].Text= "'"+ staticParams.DateEdit1.ToShortDateString() +"'";
   // The raw NRN2 value is written with ToString and no number format.
   crRpt.DataDefinition.FormulaFields["CONTROLCOUNT"].Text= "'"+ new BankExportEngine(staticParams, engineParams).getSpecialValue("NRN2", dbConnect).ToString() +"'";
   // The CRD value is divided by 100 and shown with thousands separators, so 123456 prints as
   // '$1,234.56'.
   crRpt.DataDefinition.FormulaFields["CONTROLAMOUNT"].Text= "'$"+ (Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("CRD", dbConnect))) /100).ToString("#,##0.00") +"'";

   string sCycle= string.Empty;
   // Cycle values 0 to 10 each get a label, and any other value leaves the text empty before the
   // suffixes are added. For example, Cycle 1 with both flags set gives 'End Month /Bonus Period
   // /Special Period'.
   switch (staticParams.Cycle)
   {
    case 0 : sCycle = "Mid Month" ; break;
    case 1 : sCycle = "End Month" ; break;
    case 2 : sCycle = "Mid and End Month" ; break;
    case 3 : sCycle = "Special Period" ; break;
    case 4 : sCycle = "Bonus Period" ; break;
    case 5 : sCycle = "Full Month" ; break;
    case 6 : sCycle = "Week 1" ; break;
    case 7 : sCycle = "Week 2" ; break;
    case 8 : sCycle = "Week 3" ; break;
    case 9 : sCycle = "Week 4" ; break;
    case 10: sCycle = "Week 5" ; break;
   }
   if(staticParams.IncludeBonus)
   {
    sCycle= sCycle + " /Bonus Period";
   }
   if(staticParams.IncludeSpecial)
   {
    sCycle= sCycle + " /Special Period";
   }
   crRpt.DataDefinition.FormulaFields["CYCLE"].Text= "'"+ sCycle +"'";

   //QUERY
   string sQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryCode.Trim();
   // QueryCode is trimmed first, so an empty or blank code is shown as ALL.
   crRpt.DataDefinition.FormulaFields["QUERY"].Text = "'"+ (string.IsNullOrEmpty(sQuery) ? "ALL" : sQuery) +"'";
   // The flag is inverted: a true cbxPeriodCycleQuery writes 'FALSE', so the period, cycle and
   // query lines are not hidden.
   crRpt.DataDefinition.FormulaFields["HidePeriodCycleQuery"].Text= "'"+ (staticParams.cbxPeriodCycleQuery ? "FALSE" : "TRUE") +"'";
   return crRpt;
  }
 }
}
