/*
 * Builds a Crystal bank listing bound to a table named dtMIZ from engineParams.sMainQuery. Header
 * formulas cover company, bank account, value date, text boxes, record count, total, hash total,
 * period, cycle and query code. MakeDataTableMIZ fills the table and also the noOfRec and
 * totalAmount fields, so it runs before the formulas that print them. Free text passes through
 * QuoteText before being embedded.
 */
using System;
using System.Data;
using System.Web;
using CrystalDecisions.CrystalReports.Engine;

using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.DbUtil;
using MethodsUtil;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
 internal class AttachRptMIZ: CReport
 {
  private StaticParams staticParams=null;
  private EngineParams engineParams=null;
  private int noOfRec=0;
  private double totalAmount=0;
  /// <summary>
  /// Single quotes are doubled, so Staff's Fund becomes Staff''s Fund. A null is returned as is,
  /// and concatenating it yields the empty literal ''.
  /// </summary>
  private static string QuoteText(string s)
  {
   return s == null ? s : s.Replace("'", "''");
  }
  private DataTable MakeDataTableMIZ()
  {
   DataRow dataRow=null;

   DbConnect dbConnect= new DbConnect();

   DataTable dataTable= new DataTable();
   // USERID is never assigned in the loop, so it stays DBNull on each row.
   dataTable.Columns.Add("USERID"             , System.Type.GetType("System.String"));
   dataTable.Columns.Add("REC"                , System.Type.GetType("System.Int32"));
   dataTable.Columns.Add("EMPCODE"            , System.Type.GetType("System.String"));
   dataTable.Columns.Add("EMP_NAME"           , System.Type.GetType("System.String"));
   dataTable.Columns.Add("ACTUALNETTWAGE"     , System.Type.GetType("System.Double"));
   dataTable.Columns.Add("NEW_IC"             , System.Type.GetType("System.String"));
   dataTable.Columns.Add("BANK_AC_NO"         , System.Type.GetType("System.String"));
   dataTable.Columns.Add("BANK_ID"            , System.Type.GetType("System.String"));
   dataTable.Columns.Add("BANK_BRANCH"        , System.Type.GetType("System.String"));

   dbConnect.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

   // If the query fails, the table is returned empty and both counters are left unchanged.
   engineParams.retVal= dbConnect.OpenTable(engineParams.sMainQuery, "TableEmpTrxHdrRpt");
   if(engineParams.retVal)
   {
    foreach (DataRow myRow in dbConnect.dbDataSet.Tables["TableEmpTrxHdrRpt"].Rows)
    {
     dataRow= dataTable.NewRow();
     // REC is the Int32 value 1 on every row.
     dataRow["REC"]= 1;
     dataRow["EMPCODE"]             = myRow["EMPCODE"].ToString().Trim();
     dataRow["EMP_NAME"]            = myRow["EMP_NAME"].ToString().Trim();
     dataRow["ACTUALNETTWAGE"]      = GlobalMethods.checkNullToZero(myRow["NETT_WAGE"].ToString().Trim());
     dataRow["NEW_IC"]              = myRow["NEW_IC"].ToString().Trim();
     dataRow["BANK_AC_NO"]          = myRow["BANK_AC_NO"].ToString().Trim();
     dataRow["BANK_ID"]             = myRow["BANK_ID"].ToString().Trim();
     dataRow["BANK_BRANCH"]         = myRow["BANK_BRANCH"].ToString().Trim();
     dataTable.Rows.Add(dataRow);

     // This adds to instance fields that start at zero only when the object is created. For
     // example, wages of 800 and 1200.25 give a total of 2000.25 and a count of 2.
     totalAmount= totalAmount + Convert.ToDouble(dataRow["ACTUALNETTWAGE"]);
     noOfRec++;
    }
   }


   dbConnect.CloseConnection();

   return dataTable;
  }
  public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
  {
   this.staticParams= staticParams;
   this.engineParams= engineParams;
   ReportDocument crRpt=new CRMIZ();
   DbConnect dbConnect= new DbConnect();

   DataSet dataSet= new DataSet();
   // This must run before the NOOFREC and TOTALAMOUNT formulas, which read the counters this call
   // fills.
   dataSet.Tables.Add(MakeDataTableMIZ());
   dataSet.Tables[0].TableName= "dtMIZ";

   // Single quotes in text values are doubled so the formula string literals stay valid.
   crRpt.DataDefinition.FormulaFields["COMPANY"].Text= "'"+ QuoteText(engineParams.company) +"'";
   crRpt.DataDefinition.FormulaFields["COMPANYBANKACCOUNTNO"].Text= "'"+ QuoteText(engineParams.companyBankAccountNo) +"'";

   crRpt.DataDefinition.FormulaFields["DATEEDIT1"].Text= "'"+ staticParams.DateEdit1.ToShortDateString() +"'";
   crRpt.DataDefinition.FormulaFields["TEXTBOX3"].Text= "'"+ QuoteText(staticParams.TextBox3) +"'";
   crRpt.DataDefinition.FormulaFields["TEXTBOX4"].Text= "'"+ QuoteText(staticParams.TextBox4) +"'";
   crRpt.DataDefinition.FormulaFields["NOOFREC"].Text= "'"+ noOfRec.ToString() +"'";
   crRpt.DataDefinition.FormulaFields["TOTALAMOUNT"].Text= "'"+ totalAmount.ToString("#,##0.00") +"'";
   // Unlike the listed total, the hash total comes from getSpecialValue under key HMIZ and uses
   // default number formatting.
   crRpt.DataDefinition.FormulaFields["HASHTOTAL"].Text= "'"+ Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("HMIZ", dbConnect))).ToString() +"'";
   // CPeriod is printed as stored, without reformatting.
   crRpt.DataDefinition.FormulaFields["PERIOD"].Text= "'"+ staticParams.CPeriod +"'";

   string sCycle= string.Empty;
   // Codes 0 to 10 each have a label, and any other code leaves the text empty. The bonus and
   // special suffixes are then appended, so Cycle 0 with IncludeBonus gives 'Mid Month /Bonus
   // Period'.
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
   string sQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode.Trim();
   // QueryCode is trimmed first, so an empty or blank code prints as ALL.
   crRpt.DataDefinition.FormulaFields["QUERY"].Text = "'"+ (string.IsNullOrEmpty(sQuery) ? "ALL" : sQuery) +"'";
   // The flag is inverted: cbxPeriodCycleQuery true writes 'FALSE' to HidePeriodCycleQuery.
   crRpt.DataDefinition.FormulaFields["HidePeriodCycleQuery"].Text= "'"+ (staticParams.cbxPeriodCycleQuery ? "FALSE" : "TRUE") +"'";

   crRpt.SetDataSource(dataSet.Tables["dtMIZ"]);

   return crRpt;
  }
 }
}
