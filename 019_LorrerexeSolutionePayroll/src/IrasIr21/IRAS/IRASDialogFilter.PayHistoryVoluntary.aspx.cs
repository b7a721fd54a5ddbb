/*
 * Builds the data and Excel workbooks for the page's pay history, excess/short and voluntary
 * contribution reports, and rebinds the employee range lists when the IR21 exclusion box changes.
 * The data methods fill the shared DbConn.dbDataSet through adapters, driven by the page-wide item
 * criteria object. The report methods hand that DataSet to a FlexCel template, set header values
 * and return the filled XlsFile, or null on failure. For pay history, Aspose.Cells first rewrites
 * the template cells and saves them back over the template file on disk. FlexCel then opens that
 * same file, so the edit must come before the FlexCel run.
 */
using EPayrollConstant;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using System.Data.OracleClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using System.Configuration.Assemblies;
using System.Web.Configuration;
using AjaxControlToolkit;
using System.Security.Cryptography;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Aspose.Cells;
using Lorrerex.eSolution.ePayroll.Core.LoginComponent;
using System.Collections.Generic;
using Lorrerex.Core;
using System.Diagnostics;
using System.Drawing;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayhistoryAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter;




namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRASDialogFilter : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        HttpCookie irasdgcookies = new HttpCookie("IRASdgCookies");
        public string Param = "";
        string ZerorizeList = string.Empty;

        #region LoadPayHistory
        /// <summary>
        /// Opens EMPTABLE, PAYTABLE, PAYTABLE2 and STATUTORY into DbConn.dbDataSet, then edits
        /// those tables in place and returns that same DataSet rather than a copy.
        /// </summary>
        private DataSet LoadPayHistory(PayhisProfileItem itemPayhis)
        {
            PayhistoryAdapter adtPayhis = new PayhistoryAdapter();

            adtPayhis.OpenEmpTable(ref this.DbConn, false, "EMPTABLE", itemPayhis, true, null, false, null);
            adtPayhis.OpenTempPaymentTable(ref this.DbConn, false, "PAYTABLE", "PAYTABLE2", itemPayhis, true,false,null, false, null);
            adtPayhis.GetStatutoryInfo(ref this.DbConn, "STATUTORY", null);

            List<DataRow> newDrList = new List<DataRow>();

            // Only in print-by-employee mode "E" are employees filtered, split per company and
            // re-sorted. In other modes EMPTABLE stays as loaded and only the pay-code cleanup
            // below applies.
            if (itemPayhis.Printby == "E")
            {
                foreach (DataRow dr in this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    // An employee survives this first check only with at least one row in both pay
                    // tables, in any company. Delete only marks the row; it is removed at the
                    // AcceptChanges after the loop.
                    DataRow[] dr1 = DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    DataRow[] dr2 = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    if (dr1.Length == 0 || dr2.Length == 0)
                    {
                        dr.Delete();
                        continue;
                    }

                    // Collects the distinct company codes in this employee's PAYTABLE rows.
                    // Example: the EMPTABLE row says company A and pay exists in A and B, so one
                    // clone with COMPANYCODE B is built. Its department comes from the adapter and
                    // its name from the company service.
                    DataView view = new DataView(DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'").CopyToDataTable());
                    DataTable distinct = view.ToTable(true, new string[] { "COMPANYCODE" });

                    var companies = GetUENCompany();

                    if (distinct != null && distinct.Rows.Count > 0)
                    {
                        foreach (DataRow newDR in distinct.Rows)
                        {
                            if (!dr["COMPANYCODE"].ToString().Trim().Equals(newDR["COMPANYCODE"].ToString().Trim()))
                            {
                                // A clone is allowed when not on the MCO version, or MCO with a
                                // single company chosen, or MCO with "ALL" and the company in the
                                // list from GetUENCompany.
                                if (!item.IsMcoVersion || (item.IsMcoVersion && item.sCompanyCode != "ALL" || item.IsMcoVersion && item.sCompanyCode == "ALL" && companies.Contains(newDR["COMPANYCODE"].ToString().Trim())))
                                {
                                    DataRow newRow = DbConn.dbDataSet.Tables["EMPTABLE"].NewRow();
                                    // Clones copy every column and then override company,
                                    // department and name. They are held in newDrList and added
                                    // only after the loop, so the Rows collection being enumerated
                                    // is not changed mid-loop.
                                    newRow.ItemArray = dr.ItemArray.Clone() as object[];
                                    newRow["COMPANYCODE"] = newDR["COMPANYCODE"].ToString().Trim();
                                    newRow["DEPARTMENT"] = adtPayhis.GETDEPARTMENT(newDR["COMPANYCODE"].ToString().Trim(), dr["EMP_NO"].ToString().Trim(), ref this.DbConn, false, itemPayhis);
                                    CompanyBALClient lCompanyBAL = new CompanyBALClient();
                                    newRow["COMPANYNAME"] = lCompanyBAL.LoadNamebyCode(new Company { Code = newDR["COMPANYCODE"].ToString().Trim() }, this.accessToken);
                                    newDrList.Add(newRow);
                                }
                            }
                        }
                    }

                    // Rechecks pay rows for the row's own company only. An employee paid only in B
                    // loses the original A row, which leaves just the B clone from above.
                    dr1 = DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "' AND COMPANYCODE='" + dr["COMPANYCODE"].ToString().Trim() + "'");
                    dr2 = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "' AND COMPANYCODE='" + dr["COMPANYCODE"].ToString().Trim() + "'");

                    if (dr1.Length == 0 || dr2.Length == 0)
                    {
                        dr.Delete();
                        continue;
                    }
                    else if (item.IsMcoVersion && item.sCompanyCode == "ALL" && !companies.Contains(dr["COMPANYCODE"].ToString().Trim()))
                    {
                        dr.Delete();
                        continue;
                    }
                }

                // Commits the marked deletions before the clones are appended, so the clones enter
                // the table as new rows and are untouched by this commit.
                this.DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
                if (newDrList.Count > 0)
                {
                    foreach (var newDR in newDrList)
                    {
                        this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Add(newDR);
                    }

                    // Both arms sort EMPTABLE ascending by the chosen sort column. They copy the
                    // sorted view into a new table also named EMPTABLE and swap it in, so later
                    // lookups by name and the report see the sorted order.
                    DataView viewSort = DbConn.dbDataSet.Tables["EMPTABLE"].DefaultView;
                    viewSort.Sort = ddlSortBy.SelectedValue + " ASC";
                    DataTable dtSort = viewSort.ToTable("EMPTABLE");
                    DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                    DbConn.dbDataSet.Tables.Add(dtSort);
                }
                else
                {
                    DataView viewSort = DbConn.dbDataSet.Tables["EMPTABLE"].DefaultView;
                    viewSort.Sort = ddlSortBy.SelectedValue + " ASC";
                    DataTable dtSort = viewSort.ToTable("EMPTABLE");
                    DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                    DbConn.dbDataSet.Tables.Add(dtSort);
                }
            }

            DataRow[] dr3 = null;

            // Rows with PAYCODE 'NVC' are removed from both pay tables in every print mode, each
            // table committed separately.
            dr3 = this.DbConn.dbDataSet.Tables["PAYTABLE"].Select("PAYCODE = 'NVC'");
            foreach (DataRow drNVC in dr3)
            {
                drNVC.Delete();
            }
            this.DbConn.dbDataSet.Tables["PAYTABLE"].AcceptChanges();

            dr3 = this.DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'NVC'");
            foreach (DataRow drNVC in dr3)
            {
                drNVC.Delete();
            }

            this.DbConn.dbDataSet.Tables["PAYTABLE2"].AcceptChanges();

            // With no employees left, both pay tables are emptied so the report shows no detail
            // for unmatched employees.
            if (this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count == 0)
            {
                this.DbConn.dbDataSet.Tables["PAYTABLE"].Clear();
                this.DbConn.dbDataSet.Tables["PAYTABLE2"].Clear();
            }

            return this.DbConn.dbDataSet;
        }

        /// <summary>
        /// Returns the company codes sharing the session's registration number. It queries only on
        /// the MCO version with "ALL" selected; otherwise the list is empty.
        /// </summary>
        private List<string> GetUENCompany()
        {
            DataTable dtCompanies = new DataTable();

            Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter cAdd = new Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.CommonAdapter();

            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                var result = cAdd.LoadCompanyByUEN(ref DbConn, false, ref dtCompanies, EPayrollSession.CompanyRegistrationNumber);
                // On a failed query an error box is shown and the connection closed, and the empty
                // list is still returned.
                if (!result)
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                    this.CloseDB();
                }
            }

            List<string> listCpmanies = new List<string>();
            if (dtCompanies != null && dtCompanies.Rows.Count > 0)
            {
                foreach (DataRow dr in dtCompanies.Rows)
                {
                    listCpmanies.Add(dr["CODE"].ToString());
                }
            }
            return listCpmanies;
        }
        #endregion

        #region function for export to excel with template fileName

        #region pay history report
        #region CreatePayHistory
        /// <summary>
        /// Prepares the pay history template, then fills it with FlexCel from the given DataSet and
        /// header values.
        /// </summary>
        private XlsFile CreatePayHistory(DataSet dataSet)
        {
            XlsFile xlsFile = new XlsFile(true);

            string qry = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"]))
                                .QueryCode;
            qry = (qry == "") ? "ALL" : qry;
            string template = string.Empty;
            Core.BaseAdapter adt = new Core.BaseAdapter();

            // Setup parameter PAYHIST_DYN_COL = "1" selects the dynamic-column template, whose
            // month columns WriteToExcel builds for January to December of the login year.
            if (adt.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
            {
                template = "../../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic.xls";

                WriteToExcel(dataSet, "E", LoginSession.Year + "01", LoginSession.Year + "12");
            }
            else
            {
                template = "../../Upload/ReportFlex/PayHistoryReport_EMP.xls";
                // Static template path: Aspose writes the company tag, statutory line, user ID
                // position, a column label and number formats, then saves over the template file
                // before FlexCel opens it below.
                Workbook workBook = new Workbook();
                workBook.Open(Page.MapPath(template));
                Cells cells = workBook.Worksheets[0].Cells;
                // B1 and C1 act as format sources. NoDecimal "F" applies B1's number format and
                // anything else C1's, to rows 12 and 15, with only the number format copied
                // because of the flag.
                Aspose.Cells.Style oDefaultStyle = cells[0, 1].GetStyle();
                Aspose.Cells.Style oStyle4 = cells[0, 2].GetStyle(); //NoDecimal
                StyleFlag flag = new StyleFlag();
                flag.NumberFormat = true;

                // Malaysia skips these header edits and keeps the template as stored.
                if (EPayrollSession.Country != "MALAYSIA")
                {
                    cells[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>"); 
                    string Statutory = string.Empty; 
                    // Example: both boxes checked gives "Company Reg. No: <#STATUTORY.COM_REGNO>
                    // CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>"; only the CPF box gives the "CPF ACC.
                    // No:" text with no leading spaces.
                    if (this.chkIncRCB.Checked)
                    {
                        Statutory += "Company Reg. No: <#STATUTORY.COM_REGNO>";
                    }
                    if (this.chkIncErCPFAcc.Checked)
                    {
                        Statutory += string.IsNullOrEmpty(Statutory) ? "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>" : "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>"; 
                    }
                    cells[1, 0].PutValue(Statutory); 

                    // With no statutory line, the second row is hidden and the User ID label moves
                    // from M2/N2 down to M3/N3 so it stays visible. The else arm reverses this.
                    if (!this.chkIncErCPFAcc.Checked && !this.chkIncRCB.Checked)
                    {
                        cells.HideRow(1); 
                        cells["M3"].PutValue("User ID:"); 
                        cells["N3"].PutValue("<#UserId>"); 
                        cells["M2"].PutValue(""); 
                        cells["N2"].PutValue(""); 
                    }
                    else
                    {
                        cells.UnhideRow(1, cells.StandardHeight); 
                        cells["M3"].PutValue(""); 
                        cells["N3"].PutValue(""); 
                        cells["M2"].PutValue("User ID:"); 
                        cells["N2"].PutValue("<#UserId>"); 
                    }


                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        cells["C11"].PutValue("JST");
                    }
                    else
                    {
                        cells["C11"].PutValue("TAX");
                    }

                    workBook.Worksheets[0].Cells.Rows[12].ApplyStyle(
                                  (EPayrollSession.NoDecimal == "F") ? oDefaultStyle : oStyle4, flag);

                    workBook.Worksheets[0].Cells.Rows[15].ApplyStyle(
                                  (EPayrollSession.NoDecimal == "F") ? oDefaultStyle : oStyle4, flag);
                }

                workBook.Save(Page.MapPath(template));
            }

            if (!string.IsNullOrEmpty(template))
            {
                xlsFile.Open(Page.MapPath(template));

                // create the report
                using (FlexCelReport rpt = new FlexCelReport())
                {
                    // A null DataSet returns null without running the report; the using block
                    // still disposes the report object.
                    if (dataSet != null)
                    {
                        // attach the Data Set
                        rpt.AddTable(dataSet);
                        rpt.SetValue("CompanyName", GetCompanyName());
                        rpt.SetValue("query", (!string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL"));
                        rpt.SetValue("Days", DateTime.Now.Day.ToString());
                        rpt.SetValue("Months", DateTime.Now.Month.ToString());
                        rpt.SetValue("Years", DateTime.Now.Year.ToString());
                        rpt.SetValue("Month", "Full Month");
                        rpt.SetValue("Time", DateTime.Now.ToLongTimeString());
                        rpt.SetValue("UserId", EPayrollSession.sUserId);
                        // Example: login year 2024 gives " From Period 202401 To Period 202412".
                        rpt.SetValue("PeriodFromAndTo", " From Period " + LoginSession.Year + "01" + " To Period " + LoginSession.Year + "12");
                        rpt.SetValue("EmpNoFrom", ddlEmployeeFrom.SelectedValue);
                        rpt.SetValue("EmpNoTo", ddlEmployeeTo.SelectedValue);
                        rpt.SetValue("Paging", "P");

                        //// run the report
                        rpt.Run(xlsFile);

                        return xlsFile;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Invalid file path for template!");
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Rewrites the month columns of the dynamic template on disk with FlexCel tags for the
        /// period range. The ds argument is read into dtData but the layout depends only on the
        /// period strings and page settings.
        /// </summary>
        private void WriteToExcel(DataSet ds, string sPrintby, string PeriodFrom, string PeriodTo)
        {
            string template = "../../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic.xls";
            DataTable dtData = ds.Tables["PAYTABLE"];
            string path = Server.MapPath(template);
            Workbook workBook = new Workbook();
            workBook.Open(path);
            Cells cells = workBook.Worksheets[0].Cells;

            Aspose.Cells.Style oDefaultStyle = cells[0, 1].GetStyle();
            Aspose.Cells.Style oStyle4 = cells[0, 2].GetStyle(); //NoDecimal
            Int32 Month_count;
            Int32 Month_FromValue;
            Int32 Month_ToValue;
            StyleFlag flag = new StyleFlag();
            flag.NumberFormat = true;

            // "E" layout uses rows 10 (month names), 12 (PAYTABLE amounts) and 15 (PAYTABLE2
            // amounts). Columns 3 to 19 are blanked first because the template is saved back each
            // run, and earlier columns would otherwise remain.
            if (sPrintby.Trim().ToUpper() == "E")
            {
                Month_count = 10;
                Month_FromValue = 12;
                Month_ToValue = 15;

                cells[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>");

                string Statutory = string.Empty;
                if (this.chkIncRCB.Checked)
                {
                    Statutory += "Company Reg. No: <#STATUTORY.COM_REGNO>";
                }
                if (this.chkIncErCPFAcc.Checked)
                {
                    Statutory += string.IsNullOrEmpty(Statutory) ? "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>" : "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>";
                }
                cells[1, 0].PutValue(Statutory);

                if (!this.chkIncErCPFAcc.Checked && !this.chkIncRCB.Checked)
                {
                    cells.HideRow(1);
                    cells["M3"].PutValue("User ID:");
                    cells["N3"].PutValue("<#UserId>");
                    cells["M2"].PutValue("");
                    cells["N2"].PutValue("");
                }
                else
                {
                    cells.UnhideRow(1, cells.StandardHeight);
                    cells["M3"].PutValue("");
                    cells["N3"].PutValue("");
                    cells["M2"].PutValue("User ID:");
                    cells["N2"].PutValue("<#UserId>");
                }

                for (int i = 3; i < 20; i++)
                {
                    cells[Month_count, i].PutValue("");
                    cells[Month_FromValue, i].PutValue("");
                    cells[Month_ToValue, i].PutValue("");
                }

                // Months come from characters 4-5 of a yyyymm period. "202401" and "202412" give
                // Month_From 1 and Month_To 12 - 1 = 11, so the loop below runs 12 times.
                Int32 Month_From = PeriodFrom.Substring(4, 2).ToInt();
                Int32 Month_To = PeriodTo.Substring(4, 2).ToInt() - Month_From;

                int j = 3;
                {
                    // The B11 label is "JST" for Indonesia and "CPF" for other countries, except
                    // Malaysia, which keeps the template text.
                    if (EPayrollSession.Country != "MALAYSIA")
                    {
                        if (EPayrollSession.Country == "INDONESIA")
                        {
                            if (sPrintby.Trim().ToUpper() == "E")
                            {
                                cells["B11"].PutValue("JST");
                            }
                        }
                        else
                        {
                            cells["B11"].PutValue("CPF");
                        }
                    }

                    workBook.Worksheets[0].Cells.Rows[12].ApplyStyle(
                                   (EPayrollSession.NoDecimal == "F") ? oDefaultStyle : oStyle4, flag);
                    workBook.Worksheets[0].Cells.Rows[15].ApplyStyle(
                                  (EPayrollSession.NoDecimal == "F") ? oDefaultStyle : oStyle4, flag);
                }

                // Writes one column per month from column 3, with tags like <#PAYTABLE.AMOUNT1>,
                // and the month wraps from 12 to 1. A full year fills columns 3 to 14 and puts
                // "YTD Total" in column 15.
                for (int i = 1; i <= Month_To + 1; i++)
                {
                    cells[Month_count, j].PutValue(GetMonthName(Month_From));
                    cells[Month_FromValue, j].PutValue("<#PAYTABLE.AMOUNT" + Month_From + ">");
                    cells[Month_ToValue, j].PutValue("<#PAYTABLE2.AMOUNT" + Month_From + ">");
                    j++;
                    Month_From = Month_From == 12 ? 1 : Month_From + 1;
                }
                cells[Month_count, j].PutValue("YTD Total");
                cells[Month_FromValue, j].PutValue("<#PAYTABLE.TAMOUNT>");
                // The FlexCel expression deletes the PAYTABLE2 row when its total is 0 and
                // otherwise shows the total.
                cells[Month_ToValue, j].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;<#PAYTABLE2.TAMOUNT>)>");
            }
            else
            {
                // For other print modes the rows are 4, 6 and 9, and the country label goes in B5.
                // Both arms of each conditional give the same row.
                Month_count = EPayrollSession.Country == "MALAYSIA" ? 4 : 4;
                Month_FromValue = EPayrollSession.Country == "MALAYSIA" ? 6 : 6;
                Month_ToValue = EPayrollSession.Country == "MALAYSIA" ? 9 : 9;

                for (int i = 3; i < 20; i++)
                {
                    cells[Month_count, i].PutValue("");
                    cells[Month_FromValue, i].PutValue("");
                    cells[Month_ToValue, i].PutValue("");
                }

                Int32 Month_From = PeriodFrom.Substring(Month_count, 2).ToInt();
                Int32 Month_To = PeriodTo.Substring(Month_count, 2).ToInt();

                int j = 3;
                {
                    if (EPayrollSession.Country != "MALAYSIA")
                    {
                        if (EPayrollSession.Country == "INDONESIA")
                        {
                            cells["B5"].PutValue("JST");
                        }
                        else
                        {
                            cells["B5"].PutValue("CPF");
                        }
                    }

                    workBook.Worksheets[0].Cells.Rows[Month_FromValue].ApplyStyle(
                                   (EPayrollSession.NoDecimal == "F") ? oDefaultStyle : oStyle4, flag);
                    workBook.Worksheets[0].Cells.Rows[Month_ToValue].ApplyStyle(
                                  (EPayrollSession.NoDecimal == "F") ? oDefaultStyle : oStyle4, flag);
                }

                for (int i = 1; i <= Difference + 1; i++)
                {
                    cells[Month_count, j].PutValue(GetMonthName(Month_From));
                    cells[Month_FromValue, j].PutValue("<#PAYTABLE.AMOUNT" + Month_From + ">");
                    cells[Month_ToValue, j].PutValue("<#PAYTABLE2.AMOUNT" + Month_From + ">");
                    j++;
                    Month_From = Month_From == 12 ? 1 : Month_From + 1;
                }
                cells[Month_count, j].PutValue("YTD Total");
                cells[Month_FromValue, j].PutValue("<#PAYTABLE.TAMOUNT>");
                cells[Month_ToValue, j].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;<#PAYTABLE2.TAMOUNT>)>");
            }

            workBook.Save(path);
            // Saving is followed by closing every local process named "Excel".
            KillProcess("Excel");
        }
        /// <summary>
        /// Asks each process with the name to close its main window and kills it when that request
        /// returns false. Any exception is swallowed, so failures are silent.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process process = new Process();
            try
            {
                foreach (Process process2 in Process.GetProcessesByName(processName))
                {
                    if (!process2.CloseMainWindow())
                    {
                        process2.Kill();
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Maps 1 to 12 to a three-letter month name; any other value gives an empty string.
        /// </summary>
        private string GetMonthName(int Value)
        {
            switch (Value)
            {
                case 1:
                    return "Jan";
                case 2:
                    return "Feb";
                case 3:
                    return "Mar";
                case 4:
                    return "Apr";
                case 5:
                    return "May";
                case 6:
                    return "Jun";
                case 7:
                    return "Jul";
                case 8:
                    return "Aug";
                case 9:
                    return "Sep";
                case 10:
                    return "Oct";
                case 11:
                    return "Nov";
                case 12:
                    return "Dec";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Opens the connection and returns the trimmed COMPANY value from the first row of the
        /// company profile table. It returns "" if the table cannot be opened.
        /// </summary>
        private string GetCompanyName()
        {
            this.OpenDB();
            string companyName = string.Empty;
            CompanynameAdapter adtCompany = new CompanynameAdapter();
            if (!adtCompany.OpenTableCompanyProfile(ref this.DbConn, false, "CompanyTable"))
            {
                return "";
            }           

            companyName = this.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();        

            this.CloseDB();
            return companyName;
        }
        #endregion

        #region Generate Exess Short Report

        /// <summary>
        /// Picks the name-sorted template only for SORTBY "EMP_NAME"; "EMP_NO" and any other value
        /// use the default template.
        /// </summary>
        private string GetExcessFile()
        {
            if (item.SORTBY == "EMP_NO")
            {
                return "../../IrasIr21/IRAS_Template/ExcessShort.xls";
            }
            else if (item.SORTBY == "EMP_NAME")
            {
                return "../../IrasIr21/IRAS_Template/ExcessShort_Emp_Name.xls";
            }
            return "../../IrasIr21/IRAS_Template/ExcessShort.xls";
        }

        /// <summary>
        /// Sets sHeading to "T" when the employee number box is checked, then lets the adapter fill
        /// DbConn.dbDataSet with the excess/short data.
        /// </summary>
        private DataSet LoadDataExcessReport(string fileName, IRAS_REPORT adt)
        {
            item.sHeading = this.chkPrintEmpNo.Checked ? "T" : "";

            adt.GetExcessShortReport(ref this.DbConn, true, item);
            return this.DbConn.dbDataSet;
        }

        /// <summary>
        /// Fills the excess/short template with the DataSet and header values. Every failure,
        /// including a null DataSet, ends in null, after a prompt where an exception occurred.
        /// </summary>
        private XlsFile CreateReportExcessReport(DataSet dataSet)
        {
            try
            {
                XlsFile xlsFile = new XlsFile(true);
                string fileName = GetExcessFile();
                // load the template
                if (!String.IsNullOrEmpty(fileName))
                {
                    xlsFile.Open(Page.MapPath(fileName));

                    // create the report
                    using (FlexCelReport rpt = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // attach the Data Set
                            rpt.AddTable(dataSet);

                            // add the parameter values
                            rpt.SetValue("dt_Year", item.sYear);
                            rpt.SetValue("dt_LoginYear", item.iIrasYear.ToString());
                            rpt.SetValue("dt_Date", Convert.ToDateTime(this.txtPrintDate.Text).ToShortDateString());
                            rpt.SetValue("dt_companayName", item.sCompanyName);
                            rpt.SetValue("dt_UserID", item.sUserID);
                        }
                        else
                        {
                            return null;
                        }

                        //// run the report
                        rpt.Run(xlsFile);

                        return xlsFile;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by the exception message text. It forces a collection
                // and asks the user for a shorter date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }
        #endregion

        #region Recompute Voluntary Contribution
        /// <summary>
        /// Runs the voluntary contribution recomputation with the current criteria and reports
        /// success or the connection's error message. It returns the DataSet in either case.
        /// </summary>
        private DataSet RecComputVol()
        {
            IRAS_REPORT adt = new IRAS_REPORT();
            item.sHeading = this.chkPrintEmpNo.Checked ? "T" : "";
            if (adt.ComputVoluntary(ref this.DbConn, true, item))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Process done.", false, null);
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
            }

            return this.DbConn.dbDataSet;
        }
        #endregion

        #region Generate Voluntary Report
        /// <summary>
        /// Same choice as GetExcessFile: only "EMP_NAME" selects the name-sorted voluntary
        /// template.
        /// </summary>
        private string GetVoluntaryFile()
        {
            if (item.SORTBY == "EMP_NO")
            {
                return "../../IrasIr21/IRAS_Template/VoluntaryReport_EMP_NO.xlsx";
            }
            else if (item.SORTBY == "EMP_NAME")
            {
                return "../../IrasIr21/IRAS_Template/VoluntaryReport_EMP_NAME.xlsx";
            }
            return "../../IrasIr21/IRAS_Template/VoluntaryReport_EMP_NO.xlsx";
        }

        /// <summary>
        /// The adapter sees the raw period selection in sFromPeriod. Only afterwards does "D"
        /// replace it with January of sYear (e.g. "2024" gives "202401"), the start that the
        /// report's AsPeriod label shows.
        /// </summary>
        private DataSet LoadDataVoluntaryReport(IRAS_REPORT adt)
        {
            item.sHeading = this.chkPrintEmpNo.Checked ? "T" : "";
            item.sFromPeriod = ddlPeriod.SelectedValue;
            adt.GenerateVoluntryReport(ref this.DbConn, true, item);

            if (ddlPeriod.SelectedValue == "D")
            {
                item.sFromPeriod = item.sYear + "01";
            }

            return this.DbConn.dbDataSet;
        }

        /// <summary>
        /// Fills the voluntary template, adding query, user, print date, period label and a head
        /// count to the usual header values.
        /// </summary>
        private XlsFile CreateReportVoluntaryReport(DataSet dataSet)
        {
            try
            {
                XlsFile xlsFile = new XlsFile(true);

                string fileName = GetVoluntaryFile();

                // load the template
                if (!String.IsNullOrEmpty(fileName))
                {
                    xlsFile.Open(Page.MapPath(fileName));

                    // create the report
                    using (FlexCelReport rpt = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // attach the Data Set
                            rpt.AddTable(dataSet);

                            // add the parameter values
                            rpt.SetValue("dt_Year", item.sYear);
                            rpt.SetValue("dt_LoginYear", item.iIrasYear.ToString());
                            rpt.SetValue("dt_Date", Convert.ToDateTime(this.txtPrintDate.Text).ToShortDateString());
                            rpt.SetValue("dt_companayName", item.sCompanyName);
                            rpt.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL")); 
                            
                            rpt.SetValue("PrintDate", Convert.ToDateTime(this.txtPrintDate.Text).ToShortDateString());
                            rpt.SetValue("dt_User", EPayrollSession.sUserId);
                            // For "D" the label reads "FROM 202401 TO " plus sToPeriod; other
                            // selections print the selected value as-is.
                            if (ddlPeriod.SelectedValue == "D")
                            {
                                rpt.SetValue("AsPeriod", "FROM " + item.sFromPeriod + " TO " + item.sToPeriod);
                            }
                            else
                            {
                                rpt.SetValue("AsPeriod", ddlPeriod.SelectedValue);
                            }

                            // Head count is the number of distinct EMP_NO values in dtCPF_CPF.
                            // Three rows for two employees give 2.
                            DataView view = new DataView(dataSet.Tables["dtCPF_CPF"]);
                            DataTable distinct = new DataTable();
                            if (view != null)
                            {
                                distinct = view.ToTable(true, new string[] { "EMP_NO" });
                                rpt.SetValue("dt_HeadCount", distinct.Rows.Count);
                            }
                            else
                            {
                                rpt.SetValue("#dt_HeadCount", 0);
                            }
                        }
                        else
                        {
                            return null;
                        }

                        //// run the report
                        rpt.Run(xlsFile);

                        return xlsFile;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }
        #endregion
        #endregion

        private EMSGlobal adtEG = new EMSGlobal();
        string SearchString = "";
        string fileformatname = "";
        /// <summary>
        /// Page-wide report criteria shared by every handler and report method here. Fields such as
        /// sHeading and sFromPeriod are overwritten before each adapter call.
        /// </summary>
        CommonClass item = new CommonClass();
        DataTable empDT = new DataTable();
        string EMPNAME = "";

        /// <summary>
        /// Stores the exclusion flag in the criteria and then rebinds both employee range lists,
        /// with the connection open only around the bind.
        /// </summary>
        protected void chkExclude21_CheckedChanged(object sender, EventArgs e)
        {
            item.IsExcludeIr21Emp = chkExclude21.Checked;

            this.OpenDB();
            this.BindEmployee(this.ddlEmployeeFrom, this.ddlEmployeeTo, item);
            this.CloseDB();

            // The amendment, original and IR21 counters are reset to 0, and the total becomes the
            // number of employees now in the From list.
            lblIR8AAmendment.Text = "0";
            lblIR8AoriginalCount.Text = "0";
            lblIR21Count.Text = "0";

            if (ddlEmployeeFrom != null)
            {
                lblTotalCount.Text = ddlEmployeeFrom.Items.Count.ToString();

                // With an empty list both action buttons are disabled; otherwise both are
                // re-enabled.
                if (ddlEmployeeFrom.Items.Count == 0)
                {
                    btnPDF.Enabled = false;
                    btnGenerateEIras.Enabled = false;
                    return;
                }

                btnPDF.Enabled = true;
                btnGenerateEIras.Enabled = true;
            }


        }
    }
}
