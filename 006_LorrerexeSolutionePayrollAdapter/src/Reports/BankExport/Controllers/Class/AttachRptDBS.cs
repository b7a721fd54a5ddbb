/*
 * Fills a Crystal bank submission form entirely through formula fields and never binds a data
 * source. Fixed-width values (company code, batch number, submission and value dates, transaction
 * count) are split into one formula per character, each set to a one-character quoted string
 * literal. Counts and totals come from BankExportEngine.getSpecialValue under different keys, all
 * sharing one DbConnect. The organisation name is read from COMPANIES through a second connection
 * opened from the session's DbToken.
 */
using System;
using CrystalDecisions.CrystalReports.Engine;

using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.DbUtil;
using MethodsUtil;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
 internal class AttachRptDBS: CReport
 {

  /// <summary>
  /// Both fields are assigned at the top of GenerateReport and point at the same objects the caller
  /// passed in.
  /// </summary>
  private StaticParams staticParams=null;
  private EngineParams engineParams=null;

  public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
  {
   this.staticParams= staticParams;
   this.engineParams= engineParams;
   // This connection is passed to each getSpecialValue call in this method without being opened
   // here. The organisation lookup below uses its own connection instead.
   DbConnect dbConnect= new DbConnect();

   ReportDocument crRpt= new CRDBS();

   //COMPANYCODE
   string sCompanyCode= GlobalMethods.getFixLengthText(staticParams.TextBox3, 5 ,0, ' ');
   // Substring(4,1) needs the fixed-length text to be at least five characters, otherwise
   // ArgumentOutOfRangeException is thrown. The batch number below has the same requirement.
   crRpt.DataDefinition.FormulaFields["COMPANYCODE_1"].Text= "'"+ sCompanyCode.Substring(0,1) +"'";
   crRpt.DataDefinition.FormulaFields["COMPANYCODE_2"].Text= "'"+ sCompanyCode.Substring(1,1) +"'";
   crRpt.DataDefinition.FormulaFields["COMPANYCODE_3"].Text= "'"+ sCompanyCode.Substring(2,1) +"'";
   crRpt.DataDefinition.FormulaFields["COMPANYCODE_4"].Text= "'"+ sCompanyCode.Substring(3,1) +"'";
   crRpt.DataDefinition.FormulaFields["COMPANYCODE_5"].Text= "'"+ sCompanyCode.Substring(4,1) +"'";

   //BATCHNO
   string sBatchNo= GlobalMethods.getFixLengthText(staticParams.TextBox2, 5 ,0, ' ');
   crRpt.DataDefinition.FormulaFields["BATCHNO_1"].Text= "'"+ sBatchNo.Substring(0,1) +"'";
   crRpt.DataDefinition.FormulaFields["BATCHNO_2"].Text= "'"+ sBatchNo.Substring(1,1) +"'";
   crRpt.DataDefinition.FormulaFields["BATCHNO_3"].Text= "'"+ sBatchNo.Substring(2,1) +"'";
   crRpt.DataDefinition.FormulaFields["BATCHNO_4"].Text= "'"+ sBatchNo.Substring(3,1) +"'";
   crRpt.DataDefinition.FormulaFields["BATCHNO_5"].Text= "'"+ sBatchNo.Substring(4,1) +"'";

   //SUBMISSIONDATE
   string subDate= System.DateTime.Now.ToString("ddMMyyyy");
   // The date is taken from the server clock at generation time. The ddMMyyyy pattern yields eight
   // characters: day 7 of month 11 puts '0', '7', '1', '1' in boxes 1 to 4 and the year digits in
   // boxes 5 to 8.
   crRpt.DataDefinition.FormulaFields["SUBMISSIONDATE_1"].Text= "'"+ subDate.Substring(0,1) +"'";
   crRpt.DataDefinition.FormulaFields["SUBMISSIONDATE_2"].Text= "'"+ subDate.Substring(1,1) +"'";
   crRpt.DataDefinition.FormulaFields["SUBMISSIONDATE_3"].Text= "'"+ subDate.Substring(2,1) +"'";
   crRpt.DataDefinition.FormulaFields["SUBMISSIONDATE_4"].Text= "'"+ subDate.Substring(3,1) +"'";
   crRpt.DataDefinition.FormulaFields["SUBMISSIONDATE_5"].Text= "'"+ subDate.Substring(4,1) +"'";
   crRpt.DataDefinition.FormulaFields["SUBMISSIONDATE_6"].Text= "'"+ subDate.Substring(5,1) +"'";
   crRpt.DataDefinition.FormulaFields["SUBMISSIONDATE_7"].Text= "'"+ subDate.Substring(6,1) +"'";
   crRpt.DataDefinition.FormulaFields["SUBMISSIONDATE_8"].Text= "'"+ subDate.Substring(7,1) +"'";

   //VALUEDATE
   string valDate= staticParams.DateEdit1.ToString("ddMMyyyy");
   // This uses the same eight-box split, but the date comes from staticParams.DateEdit1 rather
   // than the clock.
   crRpt.DataDefinition.FormulaFields["VALUEDATE_1"].Text= "'"+ valDate.Substring(0,1) +"'";
   crRpt.DataDefinition.FormulaFields["VALUEDATE_2"].Text= "'"+ valDate.Substring(1,1) +"'";
   crRpt.DataDefinition.FormulaFields["VALUEDATE_3"].Text= "'"+ valDate.Substring(2,1) +"'";
   crRpt.DataDefinition.FormulaFields["VALUEDATE_4"].Text= "'"+ valDate.Substring(3,1) +"'";
   crRpt.DataDefinition.FormulaFields["VALUEDATE_5"].Text= "'"+ valDate.Substring(4,1) +"'";
   crRpt.DataDefinition.FormulaFields["VALUEDATE_6"].Text= "'"+ valDate.Substring(5,1) +"'";
   crRpt.DataDefinition.FormulaFields["VALUEDATE_7"].Text= "'"+ valDate.Substring(6,1) +"'";
   crRpt.DataDefinition.FormulaFields["VALUEDATE_8"].Text= "'"+ valDate.Substring(7,1) +"'";

   //NOOFTRANSACTION
   string noOfTrans= (Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("NRN2", dbConnect)))).ToString("000000");
   // The NRN2 value is formatted to six digits, so 42 becomes '000042' with one digit per box. A
   // value above 999999 gives seven digits, of which only the first six are placed.
   crRpt.DataDefinition.FormulaFields["NOOFTRANSACTION_1"].Text= "'"+ noOfTrans.Substring(0,1) +"'";
   crRpt.DataDefinition.FormulaFields["NOOFTRANSACTION_2"].Text= "'"+ noOfTrans.Substring(1,1) +"'";
   crRpt.DataDefinition.FormulaFields["NOOFTRANSACTION_3"].Text= "'"+ noOfTrans.Substring(2,1) +"'";
   crRpt.DataDefinition.FormulaFields["NOOFTRANSACTION_4"].Text= "'"+ noOfTrans.Substring(3,1) +"'";
   crRpt.DataDefinition.FormulaFields["NOOFTRANSACTION_5"].Text= "'"+ noOfTrans.Substring(4,1) +"'";
   crRpt.DataDefinition.FormulaFields["NOOFTRANSACTION_6"].Text= "'"+ noOfTrans.Substring(5,1) +"'";

   //HASHTOTAL
   if(staticParams.PBankCode=="DBSG3")
    crRpt.DataDefinition.FormulaFields["HASHTOTAL"].Text= "'"+ (Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("DBSG3", dbConnect)))).ToString("###0.00") +"'";
   else
    crRpt.DataDefinition.FormulaFields["HASHTOTAL"].Text= "'"+ (Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("ACL", dbConnect)))).ToString("###0.00") +"'";

   //ACCOUNTNO
   crRpt.DataDefinition.FormulaFields["ACCOUNTNO"].Text= "'"+ engineParams.companyBankAccountNo +"'";

   //AMOUNT
   crRpt.DataDefinition.FormulaFields["AMOUNT"].Text= "'"+ (Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("CRD", dbConnect)))/100).ToString("#,##0.00") +"'";

   //CONTACT
   crRpt.DataDefinition.FormulaFields["CONTACT"].Text= "'"+ (staticParams.TextBox7 ?? string.Empty).Replace("'", "''") +"'";

   //TELP
   crRpt.DataDefinition.FormulaFields["TELP"].Text= "'"+ staticParams.TextBox8 +"'";

   //ORGANISATION
   string companyName= string.Empty;
   // A separate connection, opened from the session's DbToken, serves only the company name lookup
   // and is closed right after. The company code has its single quotes doubled before it goes into
   // the SQL text.
   DbConnect dc= new DbConnect();
   dc.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
   dc.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='"+ (engineParams.company ?? string.Empty).Replace("'", "''") +"'", false, ref companyName);
   dc.CloseConnection();
   // Doubling single quotes keeps the Crystal string literal intact, so Acme's Ltd is written as
   // 'Acme''s Ltd'.
   crRpt.DataDefinition.FormulaFields["ORGANISATION"].Text= "'"+ companyName.Replace("'", "''") +"'";

   // The report is returned without SetDataSource, so every value set here lives in formula
   // fields.
   return crRpt;
  }
 }
}
