/*
 * Builds IRAS API submission batches for the selected company and year, driven by the page's
 * form-type check boxes and the batch indicator drop-down. GetBatchEmployeeForAPI loads employees
 * through CommonAdapter and has the IrasApiBALClient service split them into chunks. It deletes
 * the existing batch and then calls ProcessAPI per chunk. ProcessAPI loads pay codes into the
 * shared item object and runs the per-form generators, which fill dtIrasData, dtIrasDataEmpNo and
 * dtSummary. CreateBatchString turns those rows into numbered IrasApi payloads, sends them to the
 * service and adds to per-form totals passed by ref. After all chunks, the totals go to Session
 * and the page shows a result message, popups or a downloadable text log; two event handlers
 * refresh data on company change and download submitted IRAS messages.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class.Part;
using Lorrerex.eSolution.Class.Adapter;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.AmendWageDeduct;
using Lorrerex.eSolution.ePayroll.Function;
using Lorrerex.eSolution.ePayroll.Summary.Adapter;
using Lorrerex.eSolution.Class.WCAEnforcement;


using Lorrerex.PayrollCore;
using Lorrerex.Payroll.Interface.IRAS;
using Lorrerex.eSolution.ADBCPS_IDF.Core.Adapter;
using Lorrerex.eSolution.ePayroll.Payroll.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using System.Data;
using System.Data.Common;
using Lorrerex.eSolution.Class;
using Lorrerex.Solution;


using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;
using Lorrerex.Payroll.Interface.IRAS;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Function;
using DAO = Lorrerex.eSolution.ePayroll.Function.DataAccessObject;

using System.Collections.Generic;
using System.Runtime.InteropServices;


using AttachmentCls;
using NotificationCls;

using Lorrerex.eSolution.InterfaceReport.BO;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
   public partial class IRAS_API : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
       /// <summary>
       /// Opens the database, resets the Session totals and checks that at least one form type is
       /// ticked. It then loads and chunks the employees, runs ProcessAPI per chunk and reports the
       /// outcome. The whole run uses the one DbConn, which ProcessAPI may reopen, and it is closed
       /// once after all chunks.
       /// </summary>
       protected void GetBatchEmployeeForAPI()
       {
           #region open db
           base.OpenDB();
           DbConn.Timeout = 0;
           #endregion


           #region Parameter

           // The 1/0 comparison makes IsExcludeIr21Emp true exactly when chkExclude21 is checked.
           item.IsExcludeIr21Emp = (chkExclude21.Checked ? 1 : 0) == 1;
           item.sBatchIndicator = ddlBatchIndi.SelectedValue;
           #endregion


           #region Declaration

           // One row per generated document: DATA holds the document text, TOTAL its record count,
           // and NAME a code that CreateBatchString matches against "A", "8", "S" and "B".
           DataTable dtIrasData = new DataTable();
           DataColumn dcData = new DataColumn("DATA", typeof(string));
           DataColumn dcTotal = new DataColumn("TOTAL", typeof(Int32));
           DataColumn dcName = new DataColumn("NAME", typeof(string));


           dtIrasData.Columns.Add(dcData);
           dtIrasData.Columns.Add(dcTotal);
           dtIrasData.Columns.Add(dcName);



           // Per-employee detail rows for the current chunk; CreateBatchString converts this table
           // to a list of IrasApiDetail objects before sending it.
           DataTable dtIrasDataEmpNo = new DataTable();
           DataColumn dcEmpCode = new DataColumn("EMPCODE", typeof(string));
           DataColumn dcID = new DataColumn("ID", typeof(string));
           DataColumn dcFlagActive = new DataColumn("ACTIVE", typeof(string));
           DataColumn dcRecordid = new DataColumn("RECORDID", typeof(string));
           DataColumn dcDocId = new DataColumn("DOCUMENTID", typeof(string));

           dtIrasDataEmpNo.Columns.Add(dcEmpCode);
           dtIrasDataEmpNo.Columns.Add(dcID);
           dtIrasDataEmpNo.Columns.Add(dcFlagActive);
           dtIrasDataEmpNo.Columns.Add(dcRecordid);
           dtIrasDataEmpNo.Columns.Add(dcDocId);

           // Running counts of generated records per form, passed by ref down to
           // CreateBatchString. The "O" path resets them to 0 at the start of each chunk, while
           // the other path lets them carry across its ProcessAPI calls.
           Int32 IR8A = 0, A8A = 0, IR8S = 0, IR8B = 0;

           CommonAdapter adapter = new CommonAdapter();
           // dtbAppendix receives the IR8A (or all-employee) list and later each chunk of it;
           // dtbAppendix2 receives the A8A amendment list.
           DataTable dtbAppendix = new DataTable();
           DataTable dtbAppendix2 = new DataTable();
           
           string sEmp = string.Empty;
           string sEmp2 = string.Empty;
           // Set when an employee in a chunk is skipped because dtb already holds a record for
           // that form; the result message at the end reads them.
           Boolean IsCheckA8A = false;
           Boolean IsCheckA8B = false;
           Boolean IsCheckIR8A = false;
           Boolean IsCheckIR8S = false;
           Lorrerex.eSolution.ePayroll.IrasApiService.IrasApiBALClient client = new Lorrerex.eSolution.ePayroll.IrasApiService.IrasApiBALClient();
           List<DataTable> dtbAll = new List<DataTable>();
           List<DataTable> dtbFull = new List<DataTable>();
           Lorrerex.eSolution.ePayroll.BO.IrasApi ia = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
           // One token serves the service calls in this method; CreateBatchString obtains its own
           // for its insert.
           Lorrerex.eSolution.ePayroll.BO.AccessToken token = GetAccessToken();
           // Reset before validation, so a run that stops early still leaves zero totals in
           // Session instead of values from an earlier run.
           Session["total_ir8a"] = "0";
           Session["total_a8a"] = "0";
           Session["total_8s"] = "0";
           Session["total_8asupp"] = "0";
           Session["total_8b"] = "0";
           // Cleared so that the MessageDialog popup at the end only appears if something during
           // this run sets the value again.
           Session["sb_residence_value"] = null;

           // Summary row per employee; only GetIR8A2015 receives it among the generators, and
           // CreateBatchString sends it with the batch.
           DataTable dtSummary = new DataTable("dtSummary");

           DataColumn dcIdType = new DataColumn("IDTYPE", typeof(string));
           DataColumn dcEMPNo = new DataColumn("EMP_NO", typeof(string));
           DataColumn dcSalary = new DataColumn("SALARY", typeof(decimal));
           DataColumn dcBonus = new DataColumn("BONUS", typeof(decimal));
           DataColumn dcDirectorFee = new DataColumn("DIRECTORFEE", typeof(decimal));
           DataColumn dcOthers = new DataColumn("OTHERS", typeof(decimal));
           DataColumn dcCPF = new DataColumn("CPF", typeof(decimal));
           DataColumn dcDAF = new DataColumn("DONATION", typeof(decimal));
           DataColumn dcMBF = new DataColumn("MBF", typeof(decimal));
           DataColumn dcIR8S = new DataColumn("IR8S", typeof(string));
           DataColumn dcA8A = new DataColumn("A8A", typeof(string));
           DataColumn dcIR8B = new DataColumn("IR8B", typeof(string));
           DataColumn dcReocrdID = new DataColumn("RECORDID", typeof(Int32));

           DataColumn dcHireDate = new DataColumn("HIRED_DATE", typeof(DateTime));
           DataColumn dcTerminationDate = new DataColumn("TERMINATION_DATE", typeof(DateTime));
           DataColumn dcProfit = new DataColumn("PROFIT", typeof(decimal));

           dtSummary.Columns.Add(dcIdType);
           dtSummary.Columns.Add(dcEMPNo);
           dtSummary.Columns.Add(dcSalary);
           dtSummary.Columns.Add(dcBonus);
           dtSummary.Columns.Add(dcDirectorFee);
           dtSummary.Columns.Add(dcOthers);
           dtSummary.Columns.Add(dcCPF);
           dtSummary.Columns.Add(dcDAF);
           dtSummary.Columns.Add(dcMBF);
           dtSummary.Columns.Add(dcIR8S);
           dtSummary.Columns.Add(dcA8A);
           dtSummary.Columns.Add(dcIR8B);
           dtSummary.Columns.Add(dcReocrdID);
           dtSummary.Columns.Add(dcHireDate);
           dtSummary.Columns.Add(dcTerminationDate);
           dtSummary.Columns.Add(dcProfit);
           #endregion
           // This check comes after OpenDB and the Session resets, so those have already happened
           // when it returns.
           if (!chkA8A.Checked && !chkIR8A.Checked && !chkIR8S.Checked && !chkA8B.Checked)
           {
               MsgBoxPayroll(this.Page, MessageIcon.Info, "Please select file type before generate.", false);
               return;
           }
           DataTable dtb = new DataTable();
           // For "O", dtb receives the records already processed through the API; the duplicate
           // checks below search it by EMPCODE and DOCUMENTID. For any other indicator dtb stays
           // empty, so no employee is skipped as a duplicate.
           if (ddlBatchIndi.SelectedValue == "O")
           {
               if (!adapter.GetAPIProcessed(ref DbConn, false, item, ddlBatchIndi.SelectedValue, ref dtb))
               { MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false); return; }
           }
           if (ddlBatchIndi.SelectedValue == "A")
           {
               // item.sPARAM is set to the indicator before the adapter calls that receive item.
               item.sPARAM = "A";
               if (chkA8A.Checked)
               {
                   // The A8A amendment list is only loaded when A8A is ticked, so dtbAll stays
                   // empty otherwise and the A8A amendment loop below does not run.
                   adapter.GetAmendmentEmployeeAppendix(ref DbConn, false, item, ref dtbAppendix2);
                   if (dtbAppendix2 != null && dtbAppendix2.Rows.Count > 0)
                   {
                       // The 200 passed to SplitTable is the chunk size argument; each table in
                       // the returned list later becomes one numbered batch.
                       dtbAll = client.SplitTable(dtbAppendix2, 200);
                       
                   }
               }
               adapter.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dtbAppendix);
               if (dtbAppendix != null && dtbAppendix.Rows.Count > 0)
               {
                   dtbFull = client.SplitTable(dtbAppendix, 200);
               }
           }
           else
           {
               item.sPARAM = "O";
               adapter.GetAllEmployee(ref DbConn, false, item, ref dtbAppendix);
               if (dtbAppendix != null && dtbAppendix.Rows.Count > 0)
               {
                   dtbFull = client.SplitTable(dtbAppendix, 200);
               }
           }

           int loopcounter = 0;
           // Builds two lists over every employee loaded, not per chunk. For rows E1 and E2, sEmp
           // grows to "E1','E2','" and loses its last three characters to become "E1','E2"; sEmp2
           // becomes "E1,E2" after dropping its final comma. The outer quotes are not added here.
           // ProcessAPI clears these three item fields before any generator runs.
           if (dtbAppendix != null && dtbAppendix.Rows.Count > 0)
           {
               for (int i = 0; i < dtbAppendix.Rows.Count; i++)
               {
                   sEmp = sEmp + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                   sEmp2 = sEmp2 + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + ",";
               }

               if (sEmp != string.Empty)
               {
                   sEmp = sEmp.Substring(0, sEmp.Length - 3);
               }
               if (sEmp2 != string.Empty)
               {
                   sEmp2 = sEmp2.Substring(0, sEmp2.Length - 1);
               }
               item.sEmployeeList = sEmp;
               item.sEmp2 = sEmp;
               item.sEmpAll_SP = sEmp2;
               
           }
           if (ddlBatchIndi.SelectedValue == "O")
           {
               ia.COMPANY_CODE = item.sCompanyCode;
               ia.YEAR = LoginSession.Year;
               ia.USERID = EPayrollSession.sUserId;
               ia.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
               // Called once before any chunk is inserted, keyed on company, year, user and
               // indicator.
               client.DeleteBatchBeforeInsert(ia, token);

               if (dtbFull != null && dtbFull.Count() > 0)
               {
                   for (int k = 0; k < dtbFull.Count(); k++)
                   {
                       // loopcounter starts at 1 and becomes the batch ID of this chunk; chunk 3
                       // is sent as batch "0003".
                       loopcounter++;
                       dtbAppendix.Clear();
                       // The working table is replaced by a copy of the chunk, so later changes to
                       // dtbAppendix leave dtbFull unchanged.
                       dtbAppendix = dtbFull[k].Copy();

                       // The per-form employee lists are rebuilt from scratch for each chunk.
                       Api_A8A = string.Empty;
                       Api_A8A_All = string.Empty;
                       Api_A8B = string.Empty;
                       Api_A8B_All = string.Empty;
                       Api_IR8A = string.Empty;
                       Api_IR8A_All = string.Empty;
                       Api_IR8S = string.Empty;
                       Api_IR8S_All = string.Empty;

                       // Cleared so each batch carries only the rows generated for its own chunk.
                       dtIrasData.Rows.Clear();
                       dtIrasDataEmpNo.Rows.Clear();
                       dtSummary.Rows.Clear();

                       A8A = 0;
                       IR8A = 0;
                       IR8S = 0;
                       IR8B = 0;                       
                       
                       #region Dup Checking
                       // Each of the four loops scans the chunk for one document ID. An employee
                       // that dtb already holds for that ID is skipped and sets the matching
                       // IsCheck flag; every other employee is appended to both the comma list and
                       // the quoted list. With chunk E1, E2 and a dtb row E1/A8A, Api_A8A ends as
                       // "E2" and IsCheckA8A becomes true. The Select filter is built by joining
                       // the EMP_NO text straight into the expression.
                       if (dtbAppendix != null && dtbAppendix.Rows.Count > 0)
                       {
                           for (int i = 0; i < dtbAppendix.Rows.Count; i++)
                           {
                               if (dtb != null && dtb.Rows.Count > 0)
                               {
                                   DataRow[] dr = dtb.Select("EMPCODE = '" + dtbAppendix.Rows[i]["EMP_NO"].ToString() + "' AND DOCUMENTID='A8A'");
                                   if (dr != null && dr.Length > 0)
                                   {
                                       IsCheckA8A = true;
                                       continue;
                                   }
                               }
                               Api_A8A = Api_A8A + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                               Api_A8A_All = Api_A8A_All + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                           }
                           for (int i = 0; i < dtbAppendix.Rows.Count; i++)
                           {
                               if (dtb != null && dtb.Rows.Count > 0)
                               {
                                   DataRow[] dr = dtb.Select("EMPCODE = '" + dtbAppendix.Rows[i]["EMP_NO"].ToString() + "' AND DOCUMENTID='A8B'");
                                   if (dr != null && dr.Length > 0)
                                   {
                                       IsCheckA8B = true;
                                       continue;
                                   }
                               }
                               Api_A8B = Api_A8B + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                               Api_A8B_All = Api_A8B_All + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                           }
                           for (int i = 0; i < dtbAppendix.Rows.Count; i++)
                           {
                               if (dtb != null && dtb.Rows.Count > 0)
                               {
                                   DataRow[] dr = dtb.Select("EMPCODE = '" + dtbAppendix.Rows[i]["EMP_NO"].ToString() + "' AND DOCUMENTID='IR8A'");
                                   if (dr != null && dr.Length > 0)
                                   {
                                       IsCheckIR8A = true;
                                       continue;
                                   }
                               }
                               Api_IR8A = Api_IR8A + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                               Api_IR8A_All = Api_IR8A_All + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                           }
                           for (int i = 0; i < dtbAppendix.Rows.Count; i++)
                           {
                               if (dtb != null && dtb.Rows.Count > 0)
                               {
                                   DataRow[] dr = dtb.Select("EMPCODE = '" + dtbAppendix.Rows[i]["EMP_NO"].ToString() + "' AND DOCUMENTID='IR8S'");
                                   if (dr != null && dr.Length > 0)
                                   {
                                       IsCheckIR8S = true;
                                       continue;
                                   }
                               }
                               Api_IR8S = Api_IR8S + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                               Api_IR8S_All = Api_IR8S_All + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                           }
                       }
                       // Removes the trailing separator: one character for the "," lists and three
                       // for the "','" lists.
                       if (Api_A8A != string.Empty)
                           Api_A8A = Api_A8A.Substring(0, Api_A8A.Length - 1);
                       if (Api_A8A_All != string.Empty)
                           Api_A8A_All = Api_A8A_All.Substring(0, Api_A8A_All.Length - 3);
                       if (Api_A8B != string.Empty)
                           Api_A8B = Api_A8B.Substring(0, Api_A8B.Length - 1);
                       if (Api_A8B_All != string.Empty)
                           Api_A8B_All = Api_A8B_All.Substring(0, Api_A8B_All.Length - 3);
                       if (Api_IR8A != string.Empty)
                           Api_IR8A = Api_IR8A.Substring(0, Api_IR8A.Length - 1);
                       if (Api_IR8A_All != string.Empty)
                           Api_IR8A_All = Api_IR8A_All.Substring(0, Api_IR8A_All.Length - 3);
                       if (Api_IR8S != string.Empty)
                           Api_IR8S = Api_IR8S.Substring(0, Api_IR8S.Length - 1);
                       if (Api_IR8S_All != string.Empty)
                           Api_IR8S_All = Api_IR8S_All.Substring(0, Api_IR8S_All.Length - 3);


                       if (ddlBatchIndi.SelectedValue == "O")
                       {
                           // Of the lists built above, only the quoted A8A list is copied into
                           // item here.
                           item.AppendixEmployee = Api_A8A_All;
                       }
                       #endregion

                       // Amendment is left null, so ProcessAPI runs every ticked generator for
                       // this chunk.
                       ProcessAPI(dtSummary, dtIrasData, dtIrasDataEmpNo, ref A8A, ref IR8A, ref IR8S, ref IR8B, loopcounter);
                   }
               }
           }
           else
           {
               // Reached for any indicator other than "O". When the indicator is neither "O" nor
               // "A", dtbAll is empty and the IR8A chunk loop is skipped. ProcessAPI is then
               // called once with loopcounter still 0, which gives batch "0000".
               ia.COMPANY_CODE = item.sCompanyCode;
               ia.YEAR = LoginSession.Year;
               ia.USERID = EPayrollSession.sUserId;
               ia.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
               client.DeleteBatchBeforeInsert(ia, token);

               #region Amendment
               // Each pass sets AppendixEmployee to its own chunk's employees, and loopcounter
               // numbers the chunks.
               if (dtbAll != null && dtbAll.Count() > 0)
               {
                   loopcounter = 0;
                   item.AppendixEmployee = string.Empty;
                   for (int k = 0; k < dtbAll.Count(); k++)
                   {
                       loopcounter++;
                       dtbAppendix2.Clear();
                       dtbAppendix2 = dtbAll[k].Copy();
                       string opendmsappendix = "";
                       // Builds a quoted list of this chunk's A8A employees the same way as sEmp
                       // above; for E3 and E4 the result is "E3','E4".
                       if (chkA8A.Checked && ddlBatchIndi.SelectedValue == "A")
                       {
                           if (dtbAppendix2 != null && dtbAppendix2.Rows.Count > 0)
                           {
                               for (int i = 0; i < dtbAppendix2.Rows.Count; i++)
                               {
                                   opendmsappendix = opendmsappendix + dtbAppendix2.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                               }
                               if (opendmsappendix != string.Empty)
                               {
                                   opendmsappendix = opendmsappendix.Substring(0, opendmsappendix.Length - 3);
                               }
                           }
                           item.AppendixEmployee = opendmsappendix;
                       }
                       // dtIrasData is not cleared here because ProcessAPI clears it itself at its
                       // start.
                       dtIrasDataEmpNo.Rows.Clear();
                       dtSummary.Rows.Clear();
                       // Each A8A chunk is built and inserted as its own batch, with loopcounter as the batch ID.
                       ProcessAPI(dtSummary, dtIrasData, dtIrasDataEmpNo, ref A8A, ref IR8A, ref IR8S, ref IR8B, loopcounter, "A8A");
                       
                   }
               }
               #endregion
               #region IR8A
               if (dtbFull != null && dtbFull.Count() > 0)
               {
                   item.sEmployeeList = string.Empty;
                   // With IR8A ticked under "A", this loop only accumulates the employee lists
                   // across all chunks and leaves loopcounter equal to the chunk count. A single
                   // ProcessAPI call after the loop then uses that count as the batch ID, so three
                   // chunks give batch "0003".
                   if (chkIR8A.Checked && ddlBatchIndi.SelectedValue == "A")
                   {
                       loopcounter = 0;
                       for (int k = 0; k < dtbFull.Count(); k++)
                       {
                           loopcounter++;
                           dtbAppendix.Clear();
                           dtbAppendix = dtbFull[k].Copy();

                           if (dtbAppendix != null && dtbAppendix.Rows.Count > 0)
                           {
                               // Adds a separator before a new chunk's names so the chunks join
                               // up. After chunk one gives "E1,E2", chunk two appends "," and then
                               // "E3,", and the trim below yields "E1,E2,E3".
                               if (Api_IR8A != string.Empty)
                                   Api_IR8A = Api_IR8A + ",";
                               if (Api_IR8A_All != string.Empty)
                                   Api_IR8A_All = Api_IR8A_All + "','";
                               for (int i = 0; i < dtbAppendix.Rows.Count; i++)
                               {
                                   Api_IR8A = Api_IR8A + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                                   Api_IR8A_All = Api_IR8A_All + dtbAppendix.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                               }
                           }
                           if (Api_IR8A != string.Empty)
                           {
                               Api_IR8A = Api_IR8A.Substring(0, Api_IR8A.Length - 1);
                           }

                           if (Api_IR8A_All != string.Empty)
                           {
                               Api_IR8A_All = Api_IR8A_All.Substring(0, Api_IR8A_All.Length - 3);
                           }

                           item.sEmployeeList = sEmp;
                           item.sEmp2 = sEmp;
                           item.sEmpAll_SP = sEmp2;
                       }
                   }
                   dtIrasDataEmpNo.Rows.Clear();
                   dtSummary.Rows.Clear();
                   ProcessAPI(dtSummary, dtIrasData, dtIrasDataEmpNo, ref A8A, ref IR8A, ref IR8S, ref IR8B, loopcounter, "IR8A");
               }
               #endregion               
           }
                      
           #region close db
           // Closed once for the whole run, after every ProcessAPI call.
           base.CloseDB();
           #endregion

           // result true shows the "already submitted" message instead of "Completed". Each type
           // that had duplicates overwrites result in turn, so the last such type decides unless a record was generated. For
           // example, with A8A duplicates and A8A count 0, followed by IR8S duplicates and IR8S
           // count 5, result ends false.
           bool result = true;
           if (IsCheckA8A)
           {
               if (chkA8A.Checked && A8A == 0)
               {
                   result = true;
               }
               else
               {
                   result = false;
               }
           }
           if (IsCheckIR8A)
           {
               if (chkIR8A.Checked && IR8A == 0)
               {
                   result = true;
               }
               else
               {
                   result = false;
               }
           }
           if (IsCheckIR8S)
           {
               if (chkIR8S.Checked && IR8S == 0)
               {
                   result = true;
               }
               else
               {
                   result = false;
               }
           }
           if (IsCheckA8B)
           {
               if (chkA8B.Checked && IR8B == 0)
               {
                   result = true;
               }
               else
               {
                   result = false;
               }
           }
           // Any generated record of any type forces the "Completed" message, whatever the
           // duplicate flags say.
           if (A8A > 0 || IR8A > 0 || IR8S > 0 || IR8B > 0)
           {
               result = false;
           }
           // With no duplicates found at all, the message is "Completed" even if nothing was
           // generated.
           if (!IsCheckA8A && !IsCheckIR8A && !IsCheckA8B && !IsCheckIR8S)
           {
               result = false;
           }
           if (result)
           {
               MsgBoxPayroll(this.Page, MessageIcon.Info, "No new record generated."
                   + "<br>The employee(s) that you selected already submitted IRAS."
                   + "<br>Please check at Iras Api -> Submitted Records.", 500, false);
           }
           else
           {
               MsgBoxPayroll(this.Page, MessageIcon.Success, "Completed!!!", false);
           }

           // When chkGeneratePayZero is ticked, the zero-pay report popup is considered and the
           // residence popup is not.
           if (chkGeneratePayZero.Checked)
           {
               if (iZeroCount > 0)
               {
                   string url = "ZeroEmployeeReport.aspx";
                   this.ShowDialogPopup(Page, url, true, true, true, true, true, 1000, 600);
               }
           }
           else
           {
               if (Session["sb_residence_value"] != null)
               {
                   string url = "MessageDialog.aspx?";
                   this.ShowDialogPopup(Page, url, true, true, true, true, true, 1000, 600);
               }
           }

           // Any rows in the dtStock_Duplicate_Record table of DbConn's DataSet are listed with
           // employee number, section and RCB number. They are written to ErrorLog.txt, and the
           // method then returns before the Session totals are stored. Each TYPE value needs an
           // underscore, since element 1 of its split is read as the section and padded to 5
           // characters.
           if (chkA8B.Checked)
           {
               DataTable dt = DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"];
               if (dt != null && dt.Rows.Count > 0)
               {
                   System.Text.StringBuilder sb = new System.Text.StringBuilder();
                   sb.Append("Duplicate sub-record exists.\r\nPlease combine the same transaction in one record.");
                   sb.Append("\r\n--------------------------------------------------\r\n\r\n");
                   sb.Append("Employee Number       Section        RCB NO\r\n");
                   sb.Append("-----------------------------------------------\r\n");
                   for (Int32 i = 0; i < dt.Rows.Count; i++)
                   {
                       sb.Append(dt.Rows[i]["EMP_NO"].ToString().Trim() + "                  " +
                                        dt.Rows[i]["TYPE"].ToString().Trim().Split('_')[1].PadRight(5, ' ').ToString() +
                                        "         " + dt.Rows[i]["RCB_NO"]); sb.Append("\r\n");

                   }
                   GenerateTextFile(sb.ToString(), "ErrorLog.txt");
                   MsgBoxPayroll(this.Page, MessageIcon.Error, "Duplicate sub-record exists. Please check records file.", false);
                   return;
               }
           }


           // sbErrLog is filled through ErrorLog; its download uses the same ErrorLog.txt name as
           // the duplicate list above.
           if (sbErrLog.Length > 0)
           {
               MsgBox.MsgPrompt(this.Page, "Error/Invalid data found. Please download the Error Log file.!!!");
               GenerateTextFile(sbErrLog.ToString(), "ErrorLog.txt");

           }

           // Stored as strings; in the "O" path each value is the count from the last chunk only,
           // since the counters are reset per chunk.
           Session["total_ir8a"] = IR8A.ToString();
           Session["total_a8a"] = A8A.ToString();
           Session["total_8s"] = IR8S.ToString();
           Session["total_8b"] = IR8B.ToString();

       }
       /// <summary>
       /// Prepares item and runs the generators for one chunk or pass, then hands the filled tables
       /// to CreateBatchString. Amendment "A8A" or "IR8A" runs only that one generator. Otherwise
       /// every ticked generator runs in the fixed order A8A, IR8A, IR8S, A8B. The first generator
       /// that returns false ends the call with no batch sent, and if none is ticked bProcessed
       /// stays false and nothing is sent.
       /// </summary>
       protected void ProcessAPI(DataTable dtSummary, DataTable dtIrasData, DataTable dtIrasDataEmpNo, 
           ref Int32 A8A, ref Int32 IR8A, ref Int32 IR8S, ref Int32 IR8B, Int32 BatchID, string Amendment = null)
       {
           #region Declarations for database
           // Each call starts with an empty dtIrasData, so CreateBatchString only sees documents
           // generated in this call.
           dtIrasData.Rows.Clear();
           CommonAdapter adapter = new CommonAdapter();
           #endregion
           #region Check Invalid Empcode should not reflect all (Casual Labour System)
           Boolean bProcessed = false;
           // The connection is reopened only when it is null, so repeated calls within one run
           // share the open connection.
           if (DbConn.dbConn == null) { base.OpenDB(); }

           // A failed employee-code check closes the database and returns, so nothing is generated
           // or inserted for this chunk.
           if (!CheckInvalidEmpNo())
           {
               base.CloseDB();
               return;
           }
           #endregion
           #region IsNegative
           // In "O" mode the negative-conversion box is forced off and disabled; for other
           // indicators it is re-enabled and its value is used. The same flag is copied into both
           // itemIR8 and item.
           if (ddlBatchIndi.SelectedValue == "O")
           {
               chkIsNegative.Checked = false;
               chkIsNegative.Enabled = false;
           }
           else
           {
               chkIsNegative.Enabled = true;
           }
           if (chkIsNegative.Checked)
           {
               itemIR8.IS_CONV_NEGATIVE = true;
               item.IsNegative = true;
           }
           else
           {
               itemIR8.IS_CONV_NEGATIVE = false;
               item.IsNegative = false;
           }
           #endregion

           if (EPayrollSession.CasualLabourSystem == "1")
           {
               // Sets CASUAL_EE_BORN_BY_ER to true only when the adapter returns "T".
               item.CASUAL_EE_BORN_BY_ER = (adapter.IsCasualEeBornByEr(ref DbConn, true) == "T");
           }
           #region Parameters preparation

           item.FORMAT = sFormat;

           item.sPayCodeGrossWage = GetGrossPayCode();
           item.sBatchIndicator = ddlBatchIndi.SelectedValue;
           item.IsESubmission = true;
           // Allowances are loaded for A8A or IR8A only; on failure the error is shown and the
           // call returns before any generator runs.
           if ((chkA8A.Checked || chkIR8A.Checked))
           {
               bResult = adapter.GetAllAllownace(ref DbConn, true, item);
               if (!bResult)
               {
                   MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                   return;
               }
           }

           // The IR8A pay-code groups are filled into item only when IR8A is ticked.
           if (chkIR8A.Checked)
           {
               item.sPayCodeBonus = GetBonusPayCode();
               item.sPayCodeDirectorFees = GetDirectorPayCode();
               item.sPayCodeGrossCommision = GetCommissionPayCode();
               item.sPayCodePension = GetPensionPayCode();
               item.sPayCodeTransPort = GetTransportPayCode();
               item.sPayCOdeEntertainment = GetEntertainmentPayCode();
               item.sPayCodeOther = GetOtherAllowPayCode();
               item.sPayCodeGratuity = GetGratuityPayCode();
               item.sPayCodeCompensation = GetCompensationPayCode();
               item.sPayCodeNoticePay = GetNoticePayPayCode();
               item.sPayCodeExGratia = GetExGratiaPayCode();
               item.sPayCodeOtherLumpSum = GetOtherLumpSumPayCode();
               item.sPayCodeOtherFundContribution = GetOtherFundContribution();
               item.sLifeInsuranceDeduction = GetLifeInsurancePremiumDeduction();
           }

           if (chkA8A.Checked || chkIR8A.Checked)
           {
               item.sPayCodeBenefitInKind = GetBenefitInKind();

           }
           // Clears the employee lists that GetBatchEmployeeForAPI set on item, before any
           // generator below reads item.
           item.sEmployeeList = string.Empty;
           item.sEmp2 = string.Empty;
           item.sEmpAll_SP = string.Empty;

           #endregion
           
           // Only the "A8A" and "IR8A" values select a single generator; null or any other value
           // takes the full path.
           if (Amendment == "A8A")
           {
               if (chkA8A.Checked)
               {
                   if (DbConn.dbConn == null) { base.OpenDB(); }
                   bProcessed = GetAppendix2015(item, dtIrasData, dtIrasDataEmpNo);
                   if (!bProcessed) { return; }
               }
           }
           else if (Amendment == "IR8A")
           {
               
               if (chkIR8A.Checked)
               {
                   if (DbConn.dbConn == null) { base.OpenDB(); }
                   bProcessed = GetIR8A2015(item, dtSummary, dtIrasData, dtIrasDataEmpNo);
                   if (!bProcessed) { return; }
               }
           }
           else
           {
               if (chkA8A.Checked)
               {
                   if (DbConn.dbConn == null) { base.OpenDB(); }
                   bProcessed = GetAppendix2015(item, dtIrasData, dtIrasDataEmpNo);
                   if (!bProcessed) { return; }
               }
               
               if (chkIR8A.Checked)
               {
                   if (DbConn.dbConn == null) { base.OpenDB(); }
                   bProcessed = GetIR8A2015(item, dtSummary, dtIrasData, dtIrasDataEmpNo);
                   if (!bProcessed) { return; }
               }
               if (chkIR8S.Checked)
               {
                   if (DbConn.dbConn == null) { base.OpenDB(); }
                   bProcessed = GetIR8S2015(item, dtIrasData, dtIrasDataEmpNo);
                   if (!bProcessed) { return; }
               }
               if (chkA8B.Checked)
               {
                   if (DbConn.dbConn == null) { base.OpenDB(); }
                   bProcessed = GetAppendix8BE2015(item, dtIrasData, dtIrasDataEmpNo);
                   if (!bProcessed) { return; }
               }
           }
           // bProcessed reflects the last generator that ran; reaching here with true means every
           // generator that ran returned true.
           if (bProcessed)
           {
               CreateBatchString(dtSummary, dtIrasData, dtIrasDataEmpNo, ref A8A, ref IR8A, ref IR8S, ref IR8B, BatchID);
           }
       }

       /// <summary>
       /// Turns each row of dtData into an IrasApi payload and sends the whole list, the employee
       /// details and the summary in one service call. Rows whose NAME is not "A", "8", "S" or "B",
       /// or whose TOTAL is 0, are skipped. Each payload's TOTAL is the running counter after
       /// adding the row, not the row's own count. For example, A8A at 150 plus a row TOTAL of 40
       /// gives A8A 190, and the payload is sent with TOTAL 190.
       /// </summary>
       protected void CreateBatchString(DataTable dtSummary, DataTable dtData, DataTable dtIrasDataEmpNo, ref Int32 A8A, ref Int32 IR8A, ref Int32 IR8S, ref Int32 IR8B, Int32 batchId)
       {

           Lorrerex.eSolution.ePayroll.BO.AccessToken token = GetAccessToken();
           Lorrerex.eSolution.ePayroll.IrasApiService.IrasApiBALClient client = new Lorrerex.eSolution.ePayroll.IrasApiService.IrasApiBALClient();
           List<Lorrerex.eSolution.ePayroll.BO.IrasApi> lApi = new List<Lorrerex.eSolution.ePayroll.BO.IrasApi>();

           string doctypedata = string.Empty;
           string typedata = string.Empty;
           // documentindicator is copied onto every payload of this batch.
           string documentindicator = ddlBatchIndi.SelectedValue; //Document Indicator A or O
           Int32 totalrecords = 0;

           if (dtData != null && dtData.Rows.Count > 0)
           {
               for (int i = 0; i < dtData.Rows.Count; i++)
               {
                   // typedata is reset per row, so a row that matches none of the four codes
                   // reaches the continue below.
                   typedata = string.Empty;
                   if (dtData.Rows[i]["NAME"].ToString() == "A" && Convert.ToInt32(dtData.Rows[i]["TOTAL"])>0)
                   {
                       doctypedata = dtData.Rows[i]["DATA"].ToString();
                       A8A = A8A + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                       typedata = "A8A";
                       totalrecords = A8A;
                   }
                   if (dtData.Rows[i]["NAME"].ToString() == "8" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                   {
                       doctypedata = dtData.Rows[i]["DATA"].ToString();
                       IR8A = IR8A + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                       typedata = "IR8A";
                       totalrecords = IR8A;
                   }
                   if (dtData.Rows[i]["NAME"].ToString() == "S" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                   {
                       doctypedata = dtData.Rows[i]["DATA"].ToString();
                       IR8S = IR8S + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                       typedata = "IR8S";
                       totalrecords = IR8S;
                   }
                   if (dtData.Rows[i]["NAME"].ToString() == "B" && Convert.ToInt32(dtData.Rows[i]["TOTAL"]) > 0)
                   {
                       doctypedata = dtData.Rows[i]["DATA"].ToString();
                       IR8B = IR8B + Convert.ToInt16(dtData.Rows[i]["TOTAL"]);
                       typedata = "A8B";
                       totalrecords = IR8B;
                   }

                   if (typedata == string.Empty) { continue; }
                   Lorrerex.eSolution.ePayroll.BO.IrasApi spotpayload = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
                   spotpayload.COMPANY_CODE = item.sCompanyCode;
                   spotpayload.YEAR = LoginSession.Year;
                   // The batch ID is left-padded with zeros to four characters, so 7 becomes
                   // "0007".
                   spotpayload.BATCH = batchId.ToString().PadLeft(4, '0');
                   spotpayload.DOCUMENT_IND = documentindicator;
                   spotpayload.DOCUMENTID = typedata;
                   spotpayload.DOCUMENTDATA = doctypedata;
                   spotpayload.SUB_STATUS = "";
                   // New payloads start with status code "0", empty status and message, and the
                   // current time as the submission date.
                   spotpayload.IRAS_STATUSCODE = "0";
                   spotpayload.IRAS_MESSAGE = "";
                   spotpayload.SUB_DATE = DateTime.Now;
                   spotpayload.TOTAL = totalrecords;
                   spotpayload.USERID = EPayrollSession.sUserId;
                   lApi.Add(spotpayload);
               }

               // The service call is made whenever dtData has rows, even if every row was skipped
               // and lApi is empty.
               List<Lorrerex.eSolution.ePayroll.BO.IrasApiDetail> du = (List<Lorrerex.eSolution.ePayroll.BO.IrasApiDetail>)Lorrerex.eSolution.ePayroll.BO.CollectionHelper.ConvertTo<Lorrerex.eSolution.ePayroll.BO.IrasApiDetail>(dtIrasDataEmpNo);
               client.InsertBatchDataAndSummary(lApi, du, dtSummary, token);
           }
       }
       /// <summary>
       /// Appends one line in the form "module : message! Empcode: code! SN" followed by CRLF, with
       /// the module shown as the enum value's name.
       /// </summary>
       protected void ErrorLog(ErrorModule m, string sMsg, string sEmpCode, string sSN)
       {
           sbErrLog.Append(m + " : " + sMsg + "! Empcode: " + sEmpCode + "! " + sSN);
           sbErrLog.Append("\r\n");
       }

       #region Drop Down List SelectedIndexChanged Event
       /// <summary>
       /// Stores the chosen company in item and Session, then reloads the page data through
       /// GetApiData.
       /// </summary>
       protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
       {
           item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
           Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;

           // Prefix used elsewhere on the page: " abc " becomes "ABC_".
           sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";

           GetApiData();
       }

       /// <summary>
       /// Requests the submitted-message pivot for this user, company, year, user IC and selected
       /// batch indicator, then downloads every IRAS_MESSAGE joined into one text file. Nothing is
       /// downloaded when no rows come back.
       /// </summary>
       protected void btnSubmittedIrasReport_Click(object sender, EventArgs e)
       {
           Lorrerex.eSolution.ePayroll.IrasApiService.IrasApiBALClient client = new Lorrerex.eSolution.ePayroll.IrasApiService.IrasApiBALClient();
           Lorrerex.eSolution.ePayroll.BO.IrasApi ia = new Lorrerex.eSolution.ePayroll.BO.IrasApi();
           Lorrerex.eSolution.ePayroll.BO.AccessToken token = GetAccessToken();

           ia.USERID = EPayrollSession.sUserId;
           ia.COMPANY_CODE = item.sCompanyCode;
           ia.YEAR = LoginSession.Year;
           ia.USER_IC = txtUserIC.Text;
           ia.SUB_STATUS = "SubmittedIrasMessage";
           ia.DOCUMENT_IND = ddlSubmittedBatch.SelectedValue;

           DataSet ds = client.GetEmployeeDetailPivot(ia, token);
           if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
           {
               DataTable dt = ds.Tables[0];
               string message = string.Empty;
               for (int i = 0; i < dt.Rows.Count; i++)
               {
                   // From the second message on, a line of '#' characters between blank lines
                   // separates consecutive messages.
                   if (i > 0)
                       message += "\r\n\r\n################################################################################################\r\n\r\n";
                   message += dt.Rows[i]["IRAS_MESSAGE"].ToString().Trim();
               }

               GenerateTextFile(message, "IRAS_API_SubmittedMessage.txt");
           }
       }
       #endregion

    }
}
