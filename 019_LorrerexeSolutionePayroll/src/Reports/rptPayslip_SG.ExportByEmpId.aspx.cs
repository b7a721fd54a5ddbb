/*
 * Builds a zip of per-employee PDF payslips and streams it as the HTTP response. When the cycle
 * radio is "F", ten datasets are loaded (one with a multi-letter cycle value and one for each
 * single letter), and every employee in the first dataset is rendered once per cycle that holds
 * rows for them; otherwise one dataset is loaded and each employee gets one PDF. Each payslip's
 * rows are cut into a four-table DataSet, rendered through FlexCel or Crystal Reports according to
 * a setup parameter, named from the FormatList tokens, optionally password-encrypted with the
 * Debenu PDF library, and written as one zip entry. For one customized company, upload records are
 * gathered during the loop and batch-inserted only after the zip is closed. The method relies on
 * page fields shared with the rest of the partial class, among them periodObj, cycleObj, rpt,
 * FormatList and EMPNAME, and it ends the request itself once the zip has been written.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.BO;
using System.IO;
using FlexCel.Core;
using FlexCel.Render;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

using System.Net.Mail;

using System.Web.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using Lorrerex.PayrollCore;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapters.Shared;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_SG : EPayrollBasePage
    {
        /// <summary>
        /// Writes the zip straight into Response and completes the request itself when there is
        /// data. On a load remark or an empty result it only shows a message box and sets no
        /// download headers. The full-month and single-cycle branches below share the same steps
        /// per payslip: slice rows, render, name, optionally encrypt, then write a zip entry.
        /// </summary>
        private void ExportPayslipSlipbyEMPID()
        {
            // Collects upload records across every employee and cycle. The list stays empty unless
            // the customized-company check inside the loop matches, and it is written to the
            // database in one batch only after the zip stream has been closed.
            List<ApiCalreRelData> ApiCalreRelDatas = new List<ApiCalreRelData>();
            // The period fields are filled from the login session first, because the
            // record-building steps later read periodObj.sPeriod and periodObj.Year for every
            // qualifying payslip, and Year must then parse as an integer.
            periodObj.sPeriod = LoginSession.Period;
            periodObj.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
            periodObj.Month = LoginSession.Month;
            periodObj.Year = LoginSession.Year;
            // PayrollType keeps the selected radio value for the single-cycle branch, where it
            // alone decides whether an upload record is built; the full-month branch decides by
            // the loop's cycle letter instead.
            string PayrollType = "";

            PayrollType = rdoCycle.SelectedValue;

            // One adapter serves every setup-parameter lookup in this method. PayslipVersion and
            // split_pdf_encrypt are read again for each payslip, so each entry follows whatever
            // the parameter table holds at the moment it is built.
            Core.BaseAdapter objParamCtrlAdapter = new Core.BaseAdapter();
            // FormatList is rebuilt only when split_pdf is exactly "1"; for any other value it
            // keeps whatever the page field already holds, and the file-name loops below iterate
            // it in either case.
            if (objParamCtrlAdapter.LoadSetupParam("split_pdf", "ePayroll") == "1")
            {
                // The parameter's description carries the file-name template as comma-separated
                // tokens; a description that is blank after trimming falls back to the default
                // template on the next lines.
                fileformatname = objParamCtrlAdapter.LoadSetupParamDesc("split_pdf", "ePayroll");
                if (fileformatname.ToString().ToTrim() == "")
                {
                    fileformatname = "EMPNO,_,EMPNAME,_,PERIOD,CYCLE,_,REPORTNAME";
                }
                // Split keeps empty pieces and does not trim, so "EMPNO, _" yields " _" as a
                // literal piece. With the default template, employee A001 named Sample Name in
                // period 05 and cycle E becomes A001_Sample Name_05E_Payslip, since PERIOD and
                // CYCLE have no separator between them.
                FormatList = fileformatname.Split(',').ToList();
            }
            // Full-month mode: the same cycleObj is loaded once with the combined value and once
            // per single letter, and every employee is then rendered once per cycle that has rows
            // for them.
            if (rdoCycle.SelectedValue == "F")
            {
                // FullMonth drives the inner loop order and has to list exactly the letters
                // handled by the switch below. A letter without a case leaves ds11 with no tables,
                // so the dtEmployee lookup yields null, the row-count check throws, and the outer
                // catch reports it for that pair.
                string FullMonth = "F,E,M,S,B,1,2,3,4,5";
                // cycleObj is a page field; each LoadDataFullMonth call below runs before sCycle
                // is reassigned, so each dataset is loaded with the value set just above it.
                cycleObj = new Cycle();
                // This first value joins all nine letters with quote-and-comma separators between
                // them, unlike the single letters that follow. Its dataset ds supplies the F
                // payslips, the employee code list, the names used in file names and the rows
                // handed to GetPassword.
                cycleObj.sCycle = "E','M','S','B','1','2','3','4','5";
                DataSet ds = LoadDataFullMonth(cycleObj);
                // From here each call fills one dataset per letter: E into ds1, M into ds2, S into
                // ds3, B into ds4, then 1 to 5 into ds5 to ds9, the same pairing the switch uses.
                cycleObj.sCycle = "E";
                DataSet ds1 = LoadDataFullMonth(cycleObj);
                cycleObj.sCycle = "M";
                DataSet ds2 = LoadDataFullMonth(cycleObj);
                cycleObj.sCycle = "S";
                DataSet ds3 = LoadDataFullMonth(cycleObj);
                cycleObj.sCycle = "B";
                DataSet ds4 = LoadDataFullMonth(cycleObj);
                cycleObj.sCycle = "1";
                DataSet ds5 = LoadDataFullMonth(cycleObj);
                cycleObj.sCycle = "2";
                DataSet ds6 = LoadDataFullMonth(cycleObj);
                cycleObj.sCycle = "3";
                DataSet ds7 = LoadDataFullMonth(cycleObj);
                cycleObj.sCycle = "4";
                DataSet ds8 = LoadDataFullMonth(cycleObj);
                cycleObj.sCycle = "5";
                DataSet ds9 = LoadDataFullMonth(cycleObj);
                // reportUtil.Remarks is checked only after all ten loads, so a remark left by any
                // of them stops the whole export before any header or zip byte is written.
                if (this.reportUtil.Remarks != "")
                {
                    // A remark containing a pipe is treated as two parts passed to
                    // ReportEngine.TrackErrMsg; "A|B" gives TrackErrMsg("A", "B"), any parts after
                    // the second are ignored, and a remark without a pipe is shown as it stands.
                    string[] strCustomMsg = this.reportUtil.Remarks.Split('|');
                    string msg = strCustomMsg.Length > 1 ? ReportEngine.TrackErrMsg(strCustomMsg[0], strCustomMsg[1]) : this.reportUtil.Remarks;
                    MsgBoxPayroll(this.Page, MessageIcon.Error, msg, false, null);
                }

                else if (ds.Tables["dtEmployee"].Rows.Count > 0 || ds1.Tables["dtEmployee"].Rows.Count > 0 ||
                        ds2.Tables["dtEmployee"].Rows.Count > 0 || ds3.Tables["dtEmployee"].Rows.Count > 0 ||
                        ds4.Tables["dtEmployee"].Rows.Count > 0 || ds5.Tables["dtEmployee"].Rows.Count > 0 ||
                        ds6.Tables["dtEmployee"].Rows.Count > 0 || ds7.Tables["dtEmployee"].Rows.Count > 0 ||
                        ds8.Tables["dtEmployee"].Rows.Count > 0 || ds9.Tables["dtEmployee"].Rows.Count > 0)
                {
                    // The zip is produced when any of the ten datasets has employee rows, but the
                    // employee list below is taken from ds alone, so only codes present in ds are
                    // visited. Content type and attachment name are set before the zip writer
                    // touches the output stream.
                    this.Response.ContentType = "application/zip";
                    this.Response.AddHeader("Content-Disposition", "attachment; filename=PaySlip Reports.zip");
                    // With buffering on, nothing reaches the client until Response.Flush near the
                    // end, which lets the cookies appended again inside the loop still join the
                    // response headers.
                    Response.Buffer = true;

                    // The fileDownloadToken cookie carries TokenValue's value back with the
                    // download; it is appended here and again for each payslip that reaches the
                    // zip-writing step.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    // The zip writer wraps the response stream directly; it is closed explicitly
                    // after the loops and then disposed by the using block, and each PDF becomes
                    // one entry in loop order.
                    using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream s =
                        new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(this.Response.OutputStream))
                    {
                        List<string> ListEMPCODE = new List<string>();
                        // Employee codes come from ds only, in first-appearance order with
                        // duplicates dropped. For three codes the nested loop visits 3 × 10 = 30
                        // employee-cycle pairs, writing at most one entry per pair, and only where
                        // that cycle's dataset has rows for the employee.
                        ListEMPCODE = ds.Tables["dtEmployee"].AsEnumerable().
                            Select(r => r.Field<string>("EMPCODE").ToString()).Distinct().ToList();

                        List<string> ListCycle = new List<string>();
                        ListCycle = FullMonth.Split(',').ToList();

                        // ListEMPCODE is already distinct, so this Distinct filters nothing;
                        // entries are grouped by employee, each employee's cycles following the F,
                        // E, M, S, B, 1 to 5 order of FullMonth.
                        foreach (var empcode in ListEMPCODE.Distinct())
                        {
                            foreach (var cycle in ListCycle)
                            {
                                // A new DataSet is made for every pair because a DataTable can
                                // belong to only one DataSet; the tables built in each case are
                                // fresh copies or clones added to ds11 alone.
                                DataSet ds11 = new DataSet();
                                DataTable dtEmployee, dtMid, dtYTD, dtBank;

                                // Each case picks the dataset loaded for its letter and cuts this
                                // employee's rows out of the same four tables; the cases differ
                                // only in which dataset they read.
                                switch (cycle)
                                {
                                    // F reads ds, the dataset loaded with the combined cycle
                                    // value.
                                    case "F":
                                        // Count is checked first because CopyToDataTable throws
                                        // InvalidOperationException when no rows are selected;
                                        // Clone instead gives an empty table with the same
                                        // columns, and an empty dtEmployee makes the row-count
                                        // check below skip this pair.
                                        if (ds.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds.Tables["dtEmployee"].Clone();
                                        // Names are set explicitly so each table can be found by
                                        // name in ds11, as the dtEmployee lookup below does; they
                                        // are the same names the loaded datasets use.
                                        dtEmployee.TableName = "dtEmployee";

                                        // As with dtEmployee, when the employee has no rows here
                                        // an empty table with the same columns is used.
                                        if (ds.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds.Tables["dtYTD"].Clone();
                                        // dtYTD and dtBank follow the same select-or-clone rule; a
                                        // missing YTD or bank row leaves an empty table rather
                                        // than skipping the payslip, since only dtEmployee's row
                                        // count decides that.
                                        dtYTD.TableName = "dtYTD";

                                        if (ds.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        // The four tables are added as employee, dtMid, dtYTD,
                                        // dtBank, and the renderers receive ds11 holding exactly
                                        // these named tables.
                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                    // E reads ds1, loaded with the single letter E.
                                    case "E":
                                        if (ds1.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds1.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds1.Tables["dtEmployee"].Clone();
                                        dtEmployee.TableName = "dtEmployee";

                                        if (ds1.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds1.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds1.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds1.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds1.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds1.Tables["dtYTD"].Clone();
                                        dtYTD.TableName = "dtYTD";

                                        if (ds1.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds1.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds1.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                    // M reads ds2.
                                    case "M":
                                        if (ds2.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds2.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds2.Tables["dtEmployee"].Clone();
                                        dtEmployee.TableName = "dtEmployee";

                                        if (ds2.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds2.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds2.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds2.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds2.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds2.Tables["dtYTD"].Clone();
                                        dtYTD.TableName = "dtYTD";

                                        if (ds2.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds2.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds2.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                    // S reads ds3; S is one of the letters that can also produce
                                    // an upload record.
                                    case "S":
                                        if (ds3.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds3.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds3.Tables["dtEmployee"].Clone();
                                        dtEmployee.TableName = "dtEmployee";

                                        if (ds3.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds3.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds3.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds3.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds3.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds3.Tables["dtYTD"].Clone();
                                        dtYTD.TableName = "dtYTD";

                                        if (ds3.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds3.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds3.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                    // B reads ds4; like E and S, it can produce an upload record.
                                    case "B":
                                        if (ds4.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds4.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds4.Tables["dtEmployee"].Clone();
                                        dtEmployee.TableName = "dtEmployee";

                                        if (ds4.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds4.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds4.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds4.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds4.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds4.Tables["dtYTD"].Clone();
                                        dtYTD.TableName = "dtYTD";

                                        if (ds4.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds4.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds4.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                    // Digit cycles 1 to 5 read ds5 to ds9 in turn, starting with
                                    // ds5 here.
                                    case "1":
                                        if (ds5.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds5.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds5.Tables["dtEmployee"].Clone();
                                        dtEmployee.TableName = "dtEmployee";

                                        if (ds5.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds5.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds5.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds5.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds5.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds5.Tables["dtYTD"].Clone();
                                        dtYTD.TableName = "dtYTD";

                                        if (ds5.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds5.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds5.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                    // Cycle 2 reads ds6.
                                    case "2":
                                        if (ds6.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds6.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds6.Tables["dtEmployee"].Clone();
                                        dtEmployee.TableName = "dtEmployee";

                                        if (ds6.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds6.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds6.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds6.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds6.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds6.Tables["dtYTD"].Clone();
                                        dtYTD.TableName = "dtYTD";

                                        if (ds6.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds6.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds6.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                    // Cycle 3 reads ds7.
                                    case "3":
                                        if (ds7.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds7.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds7.Tables["dtEmployee"].Clone();
                                        dtEmployee.TableName = "dtEmployee";

                                        if (ds7.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds7.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds7.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds7.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds7.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds7.Tables["dtYTD"].Clone();
                                        dtYTD.TableName = "dtYTD";

                                        if (ds7.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds7.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds7.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                    // Cycle 4 reads ds8.
                                    case "4":
                                        if (ds8.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds8.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds8.Tables["dtEmployee"].Clone();
                                        dtEmployee.TableName = "dtEmployee";

                                        if (ds8.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds8.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds8.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds8.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds8.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds8.Tables["dtYTD"].Clone();
                                        dtYTD.TableName = "dtYTD";

                                        if (ds8.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds8.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds8.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                    // Cycle 5 reads ds9, the last dataset loaded above.
                                    case "5":
                                        if (ds9.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtEmployee = ds9.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtEmployee = ds9.Tables["dtEmployee"].Clone();
                                        dtEmployee.TableName = "dtEmployee";

                                        if (ds9.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtMid = ds9.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtMid = ds9.Tables["dtMid"].Clone();
                                        dtMid.TableName = "dtMid";

                                        if (ds9.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtYTD = ds9.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtYTD = ds9.Tables["dtYTD"].Clone();
                                        dtYTD.TableName = "dtYTD";

                                        if (ds9.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0)
                                            dtBank = ds9.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                                        else
                                            dtBank = ds9.Tables["dtBank"].Clone();
                                        dtBank.TableName = "dtBank";

                                        ds11.Tables.Add(dtEmployee);
                                        ds11.Tables.Add(dtMid);
                                        ds11.Tables.Add(dtYTD);
                                        ds11.Tables.Add(dtBank);
                                        break;
                                }

                                // The try covers rendering, naming, record building, encryption
                                // and the zip write for one employee-cycle pair; a failure shows a
                                // message box and the loop moves on to the next pair.
                                try
                                {
                                    // A pair whose dtEmployee slice is empty produces nothing: no
                                    // PDF, no upload record, no cookie and no zip entry.
                                    if (ds11.Tables["dtEmployee"].Rows.Count > 0)
                                        {
                                        // MStreamPDF receives the rendered PDF; the Crystal branch
                                        // replaces it with the stream returned by ExportToStream.
                                        Stream MStreamPDF = new MemoryStream();
                                        string FileName = "";
                                        // drEMP is filled after rendering, from ds rather than the
                                        // cycle's dataset, and is later handed to GetPassword when
                                        // encryption is on.
                                        DataRow[] drEMP = null;

                                        #region Flexcel

                                        // The trimmed, lower-cased PayslipVersion has to equal
                                        // "flexcel" for this branch; any other value, including
                                        // empty, renders through Crystal Reports.
                                        if (objParamCtrlAdapter.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
                                            {
                                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                            {
                                                // GetExcelPayslip builds the workbook from ds11;
                                                // only sheet 1 is set active, and ExportSheet
                                                // exports just the active sheet.
                                                FlexCel.Core.ExcelFile xls = GetExcelPayslip(ds11);

                                                // ReplaceAllFonts makes FlexCel use the standard PDF
                                                // fonts in place of the workbook's fonts.
                                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                                xls.ActiveSheet = 1;
                                                pdf.Workbook = xls;

                                                // BeginExport, ExportSheet and EndExport must run in
                                                // this order on the same stream; the PDF is complete
                                                // only after EndExport.
                                                pdf.BeginExport(MStreamPDF);
                                                pdf.ExportSheet();
                                                pdf.EndExport();

                                                // Rewinding is needed because the export leaves the
                                                // position at the end; without it the BinaryReader
                                                // below would read no bytes.
                                                MStreamPDF.Position = 0;
                                            }
                                        }

                                        #endregion

                                        #region Crystal

                                        else
                                        {
                                            // reportDoc starts as an empty document so the catch
                                            // can read its ParameterFields even if the failure
                                            // happens before it is reassigned; in that case the
                                            // list of missing parameters comes out empty.
                                            ReportDocument reportDoc = new ReportDocument();
                                            try
                                            {
                                                // rpt is a page field shared with
                                                // CrystalReportSetting, which is called on the fresh
                                                // document with this pair's four tables.
                                                rpt = new ReportDocument();
                                                CrystalReportSetting(ds11);

                                                // With the item-line box unchecked, the allowance
                                                // and deduction lines are suppressed. Which report
                                                // or subreport holds them depends on the customized
                                                // company and paper size, and each named section and
                                                // object must exist in the loaded layout, or Crystal
                                                // throws into the catch below.
                                                if (chkItemLine.Checked == false)
                                                {
                                                    // For this customized company the lines sit in the
                                                    // main report's Section3, and Line8 in the
                                                    // Reimbursement subreport is hidden as well.
                                                    if (EPayrollSession.Customize_Company == "ZENNETOR")
                                                    {
                                                        rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                                                        rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;

                                                        ReportDocument PDFrpt = rpt.OpenSubreport("Reimbursement");
                                                        PDFrpt.ReportDefinition.Sections["DetailSection1"].ReportObjects["Line8"].ObjectFormat.EnableSuppress = true;
                                                    }
                                                    else
                                                    {
                                                        // For other companies, A4 keeps the lines in the
                                                        // Contents subreport's DetailSection1, while every
                                                        // other size keeps them in the main report's
                                                        // Section3.
                                                        if (ddlSize.SelectedValue == "A4")
                                                        {
                                                            ReportDocument PDFrpt = rpt.OpenSubreport("Contents");
                                                            PDFrpt.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                                                            PDFrpt.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;
                                                        }
                                                        else
                                                        {
                                                            rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                                                            rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;
                                                        }

                                                    }
                                                }

                                                // The report is passed through a CrystalViewerParam
                                                // and read back from crv.rptData for the export,
                                                // with the page title set to the viewer title along
                                                // the way.
                                                CrystalViewerParam crv = new CrystalViewerParam();
                                                crv.rptData = rpt;
                                                crv.rptViewerTitle = "Payslip";
                                                this.Title = crv.rptViewerTitle;
                                                reportDoc = (ReportDocument)crv.rptData;

                                                // ExportToStream renders the whole report as PDF and
                                                // replaces the empty MemoryStream created above.
                                                MStreamPDF = reportDoc.ExportToStream(ExportFormatType.PortableDocFormat);

                                                // The report is closed, disposed and the shared
                                                // field cleared after each export, so the next pair
                                                // starts from a new ReportDocument.
                                                rpt.Close();
                                                rpt.Dispose();
                                                rpt = null;
                                            }
                                            catch (Exception ex)
                                            {
                                                // Only the exact text "Missing parameter values."
                                                // gets the unset parameter names appended. With P1
                                                // set and P2, P3 unset, the message becomes "Missing
                                                // parameter values.inP2,P3," with no spacing added.
                                                if (ex.Message == "Missing parameter values.")
                                                {
                                                    string listmp = string.Empty;
                                                    for (int i = 0; i < reportDoc.ParameterFields.Count; i++)
                                                    {
                                                        if (!(reportDoc.ParameterFields[i].HasCurrentValue))
                                                            listmp += reportDoc.ParameterFields[i].ParameterFieldName + ",";
                                                    }
                                                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message + "in" + listmp, false, null);
                                                }
                                                else
                                                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                                                // This skips only this payslip and moves on to the
                                                // next, so the zip simply lacks that entry.
                                                continue;
                                            }

                                        }

                                        #endregion

                                        // FileName is rebuilt for every pair, and EMPNAME, a page
                                        // field, is overwritten each time.
                                        FileName = "";
                                        EMPNAME = "";

                                        // The name row comes from ds, the same table the code list
                                        // was drawn from, whichever cycle is being rendered.
                                        drEMP = ds.Tables["dtEmployee"].Select("EMPCODE='" + empcode.ToTrim() + "'");
                                        EMPNAME = drEMP[0]["EMP_NAME"].ToString();
                                        // Tokens are matched exactly and case-sensitively; EMPNO,
                                        // EMPNAME, PERIOD, CYCLE and REPORTNAME are substituted,
                                        // and any other token, such as the underscore, is copied
                                        // literally.
                                        foreach (var format in FormatList)
                                        {
                                            if (format.ToString() == "EMPNO")
                                            {
                                                FileName += empcode.ToTrim();
                                            }
                                            else if (format.ToString() == "EMPNAME")
                                            {
                                                FileName += EMPNAME.ToString().Trim();
                                            }
                                            else if (format.ToString() == "PERIOD")
                                            {
                                                // PERIOD is read from the login session at this
                                                // point, not from periodObj.
                                                FileName += Lorrerex.WebUtil.LoginSession.Period;
                                            }
                                            else if (format.ToString() == "CYCLE")
                                            {
                                                // CYCLE here is the loop letter, so one employee's
                                                // entries differ by letter, such as A001_Sample
                                                // Name_05F_Payslip and A001_Sample Name_05E_Payslip;
                                                // a template without CYCLE gives all of an
                                                // employee's entries the same name.
                                                FileName += cycle;
                                            }
                                            else if (format.ToString() == "REPORTNAME")
                                            {
                                                FileName += "Payslip";
                                            }
                                            else
                                            {
                                                FileName += format.ToString();
                                            }
                                        }

                                        #region Generate CALREREL API
                                        // Only CALREREL gets upload records, and only for the E, B
                                        // and S cycles. The records are kept in memory and stored
                                        // after the zip is finished.
                                        if (EPayrollSession.Customize_Company == "CALREREL")
                                        {
                                            // Only the E, B and S letters get a record; F, M and
                                            // the digit cycles produce none.
                                            if (cycle == "E" || cycle == "B" || cycle == "S")
                                            {
                                                ApiCalreRelData ApiCalreRelData = new ApiCalreRelData();
                                                // The pay date text is parsed with ToDateTime once
                                                // per part, so day, month and year all come from the
                                                // same field.
                                                int day = txtPayDate.Text.ToDateTime().Day;
                                                int month = txtPayDate.Text.ToDateTime().Month;
                                                int year = txtPayDate.Text.ToDateTime().Year;

                                                // Cycle stores the radio value, which is F on this
                                                // path, while the label prefix below follows the
                                                // loop letter.
                                                ApiCalreRelData.Period = periodObj.sPeriod;
                                                ApiCalreRelData.Cycle = rdoCycle.SelectedValue;

                                                ApiCalreRelData.FileName = FileName + ".pdf";
                                                ApiCalreRelData.DocumentTypeXRefCode = "DF_DOC_PAY_SLIP";
                                                ApiCalreRelData.EntityTypeXRefCode = "EMPLOYEE_FILE";
                                                ApiCalreRelData.Entity = "CALREREL";
                                                ApiCalreRelData.EmployeeNumber = empcode;
                                                // The label is the prefix, the two-digit pay day, a
                                                // month abbreviation and the pay-date year; pay day
                                                // 7 in the third month gives "Regular 07-Mar-"
                                                // followed by the year. The month name comes from a
                                                // date built on periodObj.Year, so that value must
                                                // parse as an integer, and MMM follows the current
                                                // culture.
                                                if (cycle == "E")
                                                    ApiCalreRelData.LegalEntity = "Regular " + day.ToString().PadLeft(2, '0') + "-" + (new DateTime(Convert.ToInt32(periodObj.Year), month, 1)).ToString("MMM") + "-" + year.ToString();
                                                else if (cycle == "S")
                                                    ApiCalreRelData.LegalEntity = "Special " + day.ToString().PadLeft(2, '0') + "-" + (new DateTime(Convert.ToInt32(periodObj.Year), month, 1)).ToString("MMM") + "-" + year.ToString();
                                                else if (cycle == "B")
                                                    ApiCalreRelData.LegalEntity = "Bonus " + day.ToString().PadLeft(2, '0') + "-" + (new DateTime(Convert.ToInt32(periodObj.Year), month, 1)).ToString("MMM") + "-" + year.ToString();

                                                ApiCalreRelData.PayGroupXRefCode = "SGP_MONTHLY";
                                                ApiCalreRelData.PayDate = txtPayDate.Text.ToDateTime();
                                                // Period start and end are taken from periodObj as
                                                // they stand; this method does not set them.
                                                ApiCalreRelData.PeriodStartDate = periodObj.StartDate;
                                                ApiCalreRelData.PeriodEndDate = periodObj.EndDate;
                                                ApiCalreRelData.CreatedBy = EPayrollSession.sUserId;
                                                ApiCalreRelData.ReportType = "PAYSLIP";
                                                ApiCalreRelDatas.Add(ApiCalreRelData);
                                            }
                                        }
                                        #endregion                                      

                                        // The download cookie is appended again for every payslip
                                        // that reaches this step.
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                        MemoryStream ms = new MemoryStream();

                                        // The PDF library is loaded only when split_pdf_encrypt is
                                        // "1", and the DLL is chosen by process bitness, since a
                                        // 64-bit process cannot load a 32-bit native library.
                                        DebenuPDFLibraryDLL0911.PDFLibrary dllLib = null;
                                        if (objParamCtrlAdapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            if (Environment.Is64BitProcess)
                                                dllLib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                            else
                                                dllLib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                        }

                                        // The whole PDF is read into a byte array from the current
                                        // position, which is why the stream has to sit at its
                                        // start.
                                        BinaryReader br = new BinaryReader(MStreamPDF);
                                        var bytes = br.ReadBytes((int)MStreamPDF.Length);

                                        byte[] newdata = null;
                                        // Encryption unlocks the library, loads the PDF bytes and
                                        // saves an encrypted copy whose user password comes from
                                        // GetPassword with this employee's row; the owner password
                                        // and permission flags are fixed.
                                        if (objParamCtrlAdapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                        {
                                            dllLib.UnlockKey("<DEBENU_LICENSE_KEY>");
                                            dllLib.LoadFromString(bytes, "");
                                            dllLib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);

                                            // Encrypt takes the owner password, the user password,
                                            // a strength code and the permission value computed
                                            // from the flags; SaveToString returns the encrypted
                                            // PDF bytes.
                                            dllLib.Encrypt("<PDF_OWNER_PASSWORD>", GetPassword(drEMP), 2, dllLib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                            newdata = dllLib.SaveToString();
                                        }
                                        else
                                            ms.Write(bytes, 0, bytes.Length);

                                        // Closing the reader also closes MStreamPDF, as
                                        // BinaryReader closes its stream by default; the bytes
                                        // array read earlier stays usable for the write below.
                                        br.Close();

                                        // The entry name is the built FileName plus .pdf;
                                        // PutNextEntry closes the previous entry before this one
                                        // opens.
                                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(FileName + ".pdf");
                                        s.PutNextEntry(entry);
                                        // The encryption parameter is read a third time here and
                                        // picks the encrypted copy or the raw bytes.
                                        if (objParamCtrlAdapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                            s.Write(newdata, 0, newdata.Length);
                                        else
                                            s.Write(bytes, 0, bytes.Length);

                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A non-empty reportUtil.Remarks takes precedence over the
                                    // exception text in the message.
                                    if (this.reportUtil.Remarks != "")
                                        MsgBoxPayroll(this.Page, MessageIcon.Error, this.reportUtil.Remarks, false, null);
                                    else
                                        MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                                }
                                // A full collection after each pair lets the per-payslip streams
                                // and report objects be reclaimed before the next render.
                                GC.Collect();


                            }
                           
                        }

                        // Closing the zip writer writes the zip's central directory, so the
                        // archive is complete only after this and before the records below are
                        // inserted.
                        s.Flush();
                        s.Close();
                    }
                    // The records are stored only after every entry has been streamed.
                    if (EPayrollSession.Customize_Company == "CALREREL" && ApiCalreRelDatas.Count > 0)
                    {
                        // All collected records go in with one BatchInsert on DbConn; when none
                        // were collected, no adapter is created.
                        CalreRelApiDataAdapter db = new CalreRelApiDataAdapter(DbConn);
                        db.BatchInsert(ApiCalreRelDatas);
                    }
                    // Flush sends the buffered zip; SuppressContent then keeps any later page
                    // output from being sent, and CompleteRequest skips the remaining pipeline
                    // events.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {
                    // None of the ten datasets has employee rows; the message wording depends only
                    // on the zero-pay checkbox.
                    if (chkZeroPay.Checked)
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated for zero pay employee.", false, null);
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.", false, null);
                }
            }
            else
            {
                // Single-cycle mode loads one dataset, and its remark check, headers and zip
                // stream follow the full-month branch, with at most one entry per employee.
                DataSet ds = LoadData();
                // As in the full-month branch, a remark containing a pipe is split into two parts
                // for TrackErrMsg.
                if (this.reportUtil.Remarks != "")
                {
                    string[] strCustomMsg = this.reportUtil.Remarks.Split('|');
                    string msg = strCustomMsg.Length > 1 ? ReportEngine.TrackErrMsg(strCustomMsg[0], strCustomMsg[1]) : this.reportUtil.Remarks;
                    MsgBoxPayroll(this.Page, MessageIcon.Error, msg, false, null);
                }

                else if (ds.Tables["dtEmployee"].Rows.Count > 0)
                {
                    // The zip is written only when dtEmployee has rows; the same buffering and
                    // cookie steps apply as in the full-month branch.
                    this.Response.ContentType = "application/zip";
                    this.Response.AddHeader("Content-Disposition", "attachment; filename=PaySlip Reports.zip");
                    Response.Buffer = true;

                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream s =
                        new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(this.Response.OutputStream))
                    {
                        List<string> ListEMPCODE = new List<string>();
                        // Codes are taken in first-appearance order with duplicates dropped, and
                        // each yields at most one entry.
                        ListEMPCODE = ds.Tables["dtEmployee"].AsEnumerable().
                            Select(r => r.Field<string>("EMPCODE").ToString()).Distinct().ToList();

                        foreach (var empcode in ListEMPCODE.Distinct())
                        {
                            // A fresh DataSet per employee is needed because each table can belong
                            // to only one DataSet.
                            DataSet ds1 = new DataSet();

                            // Unlike the other tables, there is no empty fallback here: the codes
                            // come from this same table, and CopyToDataTable throws
                            // InvalidOperationException if the filter matches nothing.
                            DataTable dtEmployee = ds.Tables["dtEmployee"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable();
                            dtEmployee.TableName = "dtEmployee";

                            // When the employee has no rows, an empty table with the same columns
                            // is used, as in the full-month run.
                            DataTable dtMid = ds.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'")
                                .Count() > 0 ? ds.Tables["dtMid"].Select("EMPCODE = '" + empcode.ToTrim() + "'")
                                .CopyToDataTable() : ds.Tables["dtMid"].Clone();
                            dtMid.TableName = "dtMid";

                            // dtYTD and dtBank use the same conditional, so a missing YTD or bank
                            // row leaves an empty table and the payslip is still rendered.
                            DataTable dtYTD = ds.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0 ?
                                ds.Tables["dtYTD"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable() : ds.Tables["dtYTD"].Clone();
                            dtYTD.TableName = "dtYTD";

                            DataTable dtBank = ds.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").Count() > 0 ?
                                ds.Tables["dtBank"].Select("EMPCODE = '" + empcode.ToTrim() + "'").CopyToDataTable() : ds.Tables["dtBank"].Clone();
                            dtBank.TableName = "dtBank";

                            ds1.Tables.Add(dtEmployee);
                            ds1.Tables.Add(dtMid);
                            ds1.Tables.Add(dtYTD);
                            ds1.Tables.Add(dtBank);

                            // A failure anywhere in this try shows a message box and the loop goes
                            // on to the next employee.
                            try
                            {
                                Stream MStreamPDF = new MemoryStream();

                                #region Flexcel

                                // The same PayslipVersion test as in the full-month branch selects
                                // FlexCel or Crystal Reports.
                                if (objParamCtrlAdapter.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
                                {
                                    using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                                    {
                                        FlexCel.Core.ExcelFile xls = GetExcelPayslip(ds1);

                                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;

                                        pdf.BeginExport(MStreamPDF);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        // Rewinding lets the BinaryReader below read the PDF from
                                        // its first byte.
                                        MStreamPDF.Position = 0;
                                    }
                                }

                                #endregion

                                #region Crystal

                                else
                                {
                                    // Created before the try so the catch can still list its
                                    // parameter fields if the failure comes before reassignment.
                                    ReportDocument reportDoc = new ReportDocument();
                                    try
                                    {
                                        rpt = new ReportDocument();
                                        CrystalReportSetting(ds1);

                                        // The suppression choices match the full-month branch:
                                        // customized company first, then paper size, with every
                                        // named section and object required to exist in the
                                        // layout.
                                        if (chkItemLine.Checked == false)
                                        {
                                            if (EPayrollSession.Customize_Company == "ZENNETOR")
                                            {
                                                rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                                                rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;

                                                ReportDocument PDFrpt = rpt.OpenSubreport("Reimbursement");
                                                PDFrpt.ReportDefinition.Sections["DetailSection1"].ReportObjects["Line8"].ObjectFormat.EnableSuppress = true;
                                            }
                                            else
                                            {
                                                if (ddlSize.SelectedValue == "A4")
                                                {
                                                    ReportDocument PDFrpt = rpt.OpenSubreport("Contents");
                                                    PDFrpt.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                                                    PDFrpt.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;
                                                }
                                                else
                                                {
                                                    rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                                                    rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;
                                                }

                                            }
                                        }

                                        CrystalViewerParam crv = new CrystalViewerParam();
                                        crv.rptData = rpt;
                                        crv.rptViewerTitle = "Payslip";
                                        this.Title = crv.rptViewerTitle;
                                        reportDoc = (ReportDocument)crv.rptData;

                                        // Replaces the empty MemoryStream with the exported PDF
                                        // stream.
                                        MStreamPDF = reportDoc.ExportToStream(ExportFormatType.PortableDocFormat);

                                        // Releasing the shared report field here means the next
                                        // employee starts from a new ReportDocument.
                                        rpt.Close();
                                        rpt.Dispose();
                                        rpt = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        // The same missing-parameter listing as in the full-month
                                        // branch, built from whichever document reportDoc holds
                                        // when the failure happens.
                                        if (ex.Message == "Missing parameter values.")
                                        {
                                            string listmp = string.Empty;
                                            for (int i = 0; i < reportDoc.ParameterFields.Count; i++)
                                            {
                                                if (!(reportDoc.ParameterFields[i].HasCurrentValue))
                                                    listmp += reportDoc.ParameterFields[i].ParameterFieldName + ",";
                                            }
                                            MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message + "in" + listmp, false, null);
                                        }
                                        else
                                            MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                                        // As in the full-month run, this skips only this
                                        // employee, so the zip simply lacks that entry.
                                        continue;
                                    }

                                }

                                #endregion

                                // FileName is local on this path; the token loop matches the
                                // full-month one except for CYCLE.
                                string FileName = "";
                                EMPNAME = "";

                                // The name row is read from ds, which on this path is the only
                                // dataset, and is later passed to GetPassword.
                                DataRow[] drEMP = ds.Tables["dtEmployee"].Select("EMPCODE='" + empcode.ToTrim() + "'");
                                EMPNAME = drEMP[0]["EMP_NAME"].ToString();
                                foreach (var format in FormatList)
                                {
                                    if (format.ToString() == "EMPNO")
                                    {
                                        FileName += empcode.ToTrim();
                                    }
                                    else if (format.ToString() == "EMPNAME")
                                    {
                                        FileName += EMPNAME.ToString().Trim();
                                    }
                                    else if (format.ToString() == "PERIOD")
                                    {
                                        FileName += Lorrerex.WebUtil.LoginSession.Period;
                                    }
                                    else if (format.ToString() == "CYCLE")
                                    {
                                        // CYCLE here is the radio value with apostrophes removed,
                                        // so selecting E adds just E to the name.
                                        FileName += rdoCycle.SelectedValue.Replace("'", "");
                                    }
                                    else if (format.ToString() == "REPORTNAME")
                                    {
                                        FileName += "Payslip";
                                    }
                                    else
                                    {
                                        FileName += format.ToString();
                                    }
                                }

                                #region Generate CALREREL API
                                if (EPayrollSession.Customize_Company == "CALREREL")
                                {
                                    // The record decision uses PayrollType, the radio value read
                                    // at the top; only E, B or S qualifies.
                                    if (PayrollType == "E" || PayrollType == "B" || PayrollType == "S")
                                    {
                                        ApiCalreRelData ApiCalreRelData = new ApiCalreRelData();
                                        int day = txtPayDate.Text.ToDateTime().Day;
                                        int month = txtPayDate.Text.ToDateTime().Month;
                                        int year = txtPayDate.Text.ToDateTime().Year;

                                        ApiCalreRelData.Period = periodObj.sPeriod;
                                        // Cycle stores the session cycle from periodObj.sCycle,
                                        // while the label prefix below follows PayrollType from
                                        // the radio.
                                        ApiCalreRelData.Cycle = periodObj.sCycle;

                                        ApiCalreRelData.FileName = FileName + ".pdf";
                                        ApiCalreRelData.DocumentTypeXRefCode = "DF_DOC_PAY_SLIP";
                                        ApiCalreRelData.EntityTypeXRefCode = "EMPLOYEE_FILE";
                                        ApiCalreRelData.Entity = "CALREREL";
                                        ApiCalreRelData.EmployeeNumber = empcode;
                                        // The label is built as in the full-month branch: prefix,
                                        // two-digit pay day, month abbreviation from a date on
                                        // periodObj.Year, then the pay-date year.
                                        if (PayrollType == "E")
                                            ApiCalreRelData.LegalEntity = "Regular " + day.ToString().PadLeft(2, '0') + "-" + (new DateTime(Convert.ToInt32(periodObj.Year),month,1)).ToString("MMM")+"-"+year.ToString();
                                        else if (PayrollType == "S")
                                            ApiCalreRelData.LegalEntity = "Special " + day.ToString().PadLeft(2, '0') + "-" + (new DateTime(Convert.ToInt32(periodObj.Year), month, 1)).ToString("MMM") + "-" + year.ToString();
                                        else if (PayrollType == "B")
                                            ApiCalreRelData.LegalEntity = "Bonus " + day.ToString().PadLeft(2, '0') + "-" + (new DateTime(Convert.ToInt32(periodObj.Year), month, 1)).ToString("MMM") + "-" + year.ToString();

                                        ApiCalreRelData.PayGroupXRefCode = "SGP_MONTHLY";
                                        ApiCalreRelData.PayDate = txtPayDate.Text.ToDateTime();
                                        ApiCalreRelData.PeriodStartDate = periodObj.StartDate;
                                        ApiCalreRelData.PeriodEndDate = periodObj.EndDate;
                                        ApiCalreRelData.CreatedBy = EPayrollSession.sUserId;
                                        ApiCalreRelData.ReportType = "PAYSLIP";
                                        ApiCalreRelDatas.Add(ApiCalreRelData);
                                    }
                                }
                                #endregion

                                // The download cookie is appended again for each employee that
                                // reaches this step.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                MemoryStream ms = new MemoryStream();

                                DebenuPDFLibraryDLL0911.PDFLibrary dllLib = null;
                                // The bitness check picks the matching native DLL, as in the
                                // full-month branch.
                                if (objParamCtrlAdapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                {
                                    if (Environment.Is64BitProcess)
                                        dllLib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                    else
                                        dllLib = new DebenuPDFLibraryDLL0911.PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                }

                                // The whole PDF is read into memory from the start of the stream.
                                BinaryReader br = new BinaryReader(MStreamPDF);
                                var bytes = br.ReadBytes((int)MStreamPDF.Length);

                                byte[] newdata = null;
                                // The encryption steps match the full-month branch, with the user
                                // password from GetPassword on this employee's row.
                                if (objParamCtrlAdapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                {
                                    dllLib.UnlockKey("<DEBENU_LICENSE_KEY>");
                                    dllLib.LoadFromString(bytes, "");
                                    dllLib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);

                                    dllLib.Encrypt("<PDF_OWNER_PASSWORD>", GetPassword(drEMP), 2, dllLib.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                    newdata = dllLib.SaveToString();
                                }
                                else
                                    ms.Write(bytes, 0, bytes.Length);
                                // Closing the reader also closes MStreamPDF.
                                br.Close();

                                // One entry per employee, named FileName plus .pdf.
                                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(FileName + ".pdf");
                                s.PutNextEntry(entry);
                                if (objParamCtrlAdapter.LoadSetupParam("split_pdf_encrypt", "ePayroll") == "1")
                                    s.Write(newdata, 0, newdata.Length);
                                else
                                    s.Write(bytes, 0, bytes.Length);

                            }
                            catch (Exception ex)
                            {
                                if (this.reportUtil.Remarks != "")
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, this.reportUtil.Remarks, false, null);
                                else
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                            }
                            // A full collection after each employee lets the per-payslip objects
                            // be reclaimed before the next render.
                            GC.Collect();
                        }
                        // Closing writes the zip's central directory before the records are
                        // inserted and the response is flushed.
                        s.Flush();
                        s.Close();
                    }
                    // Records are inserted only when the customized-company value matches and at
                    // least one was collected.
                    if (EPayrollSession.Customize_Company == "CALREREL" && ApiCalreRelDatas.Count > 0)
                    {
                        CalreRelApiDataAdapter db = new CalreRelApiDataAdapter(DbConn);
                        db.BatchInsert(ApiCalreRelDatas);
                    }
                    // Sends the buffered zip, suppresses any later page output and skips the
                    // remaining pipeline events.
                    Response.Flush();
                    Response.SuppressContent = true;
                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                }
                else
                {
                    // No employee rows for the selected cycle; the wording depends only on the
                    // zero-pay checkbox.
                    if (chkZeroPay.Checked)
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated for zero pay employee.", false, null);
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.", false, null);
                }
            }
        }
    }
}
