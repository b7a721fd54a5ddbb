/*
 * Builds a Crystal bank listing bound to a table named dtKPP, with one row per employee from
 * engineParams.sMainQuery. Each row also carries the company's bank code, branch, account number
 * and name, plus the TextBox3 and TextBox4 values. MakeDataTableKPP adds to the noOfRec and
 * totalAmount fields while filling the table. GenerateReport therefore builds the table before
 * writing those fields into the NOOFREC and TOTALAMOUNT formulas. The hash total comes separately
 * from getSpecialValue with key ACL.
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
 internal class AttachRptKPP: CReport
 {

  private StaticParams staticParams=null;
  private EngineParams engineParams=null;
  /// <summary>
  /// Both counters start at zero only when the object is created and are never reset. A second
  /// GenerateReport call on the same instance adds to the figures from the first run.
  /// </summary>
  private int noOfRec=0;
  private double totalAmount=0;
  private DataTable MakeDataTableKPP()
  {
   DataRow dataRow=null;

   DbConnect dbConnect= new DbConnect();

   DataTable dataTable= new DataTable();

   dataTable.Columns.Add("EMPCODE"             ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("EMP_NAME"            ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("ACTUALNETTWAGE"      ,  System.Type.GetType("System.Double"));
   dataTable.Columns.Add("BANK_AC_NO"          ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("BANK_ID"             ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("BANK_BRANCH"         ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("COMPANYBANKCODE"     ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("COMPANYBANKBRANCH"   ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("COMPANYBANKACCOUNTNO",  System.Type.GetType("System.String"));
   dataTable.Columns.Add("COMPANY"             ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("PARTICULARS"         ,  System.Type.GetType("System.String"));
   dataTable.Columns.Add("REFERENCE"           ,  System.Type.GetType("System.String"));

   dbConnect.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);

   // A failed query leaves retVal false and returns the empty table, so NOOFREC and TOTALAMOUNT
   // keep their current values.
   engineParams.retVal= dbConnect.OpenTable(engineParams.sMainQuery, "TableEmpTrxHdrRpt");
   if(engineParams.retVal)
   {
    foreach (DataRow myRow in dbConnect.dbDataSet.Tables["TableEmpTrxHdrRpt"].Rows)
    {
     dataRow= dataTable.NewRow();

     dataRow["EMPCODE"]              = myRow["EMPCODE"].ToString().Trim();
     dataRow["EMP_NAME"]             = myRow["EMP_NAME"].ToString().Trim();
     dataRow["ACTUALNETTWAGE"]       = GlobalMethods.checkNullToZero(myRow["NETT_WAGE"].ToString().Trim());
     dataRow["BANK_AC_NO"]           = myRow["BANK_AC_NO"].ToString().Trim();
     dataRow["BANK_ID"]              = myRow["BANK_ID"].ToString().Trim();
     dataRow["BANK_BRANCH"]          = myRow["BANK_BRANCH"].ToString().Trim();
     // The same company bank values are copied onto every row. Calling Trim on a null member would
     // throw NullReferenceException.
     dataRow["COMPANYBANKCODE"]      = engineParams.companyBankCode.Trim();
     dataRow["COMPANYBANKBRANCH"]    = engineParams.companyBankBranch.Trim();
     dataRow["COMPANYBANKACCOUNTNO"] = engineParams.companyBankAccountNo.Trim();
     dataRow["COMPANY"]              = engineParams.company.Trim();
     dataRow["PARTICULARS"]          = staticParams.TextBox3.Trim();
     dataRow["REFERENCE"]            = staticParams.TextBox4.Trim();

     dataTable.Rows.Add(dataRow);

     // The sum reads back the stored Double: wages of 1500.5 and 2000 give 3500.5, which is
     // printed later as '3,500.50'.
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

   ReportDocument crRpt= new CRKPP();
   DbConnect dbConnect= new DbConnect();

   DataSet dataSet= new DataSet();
   // This runs before the formulas below because it fills noOfRec and totalAmount.
   dataSet.Tables.Add(MakeDataTableKPP());
   dataSet.Tables[0].TableName= "dtKPP";

   crRpt.DataDefinition.FormulaFields["NOOFREC"].Text= "'"+ noOfRec.ToString() +"'";
   crRpt.DataDefinition.FormulaFields["TOTALAMOUNT"].Text= "'"+ totalAmount.ToString("#,##0.00") +"'";
   // The ACL value is written with default ToString formatting and no thousands separator.
   crRpt.DataDefinition.FormulaFields["HASHTOTAL"].Text= "'"+ Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("ACL", dbConnect))).ToString() +"'";

   crRpt.SetDataSource(dataSet.Tables["dtKPP"]);
   return crRpt;
  }
 }
}
