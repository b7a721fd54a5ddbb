/*
 * Loads Appendix 8A data for the IRAS dialog, picks report templates and fills an IR8A workbook
 * through FlexCel. LoadData_Appendix8A reads rows through the adapter into DbConn.dbDataSet. For
 * batch "Z" it folds amendment rows into the original rows; otherwise it runs a checklist. When
 * E-IRAS is on, it renders one PDF per employee, stores it in the E_IRAS table and can post it to
 * an API. CreateReportIR8A opens the template chosen by GetIR8AFileTemplate and binds the dataset
 * and scalar values, calling UpdateLatestEmpInfoIr8a to stamp employer details onto the rows. All
 * of these share the page fields item and DbConn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Report;

using FlexCel.Core;
using FlexCel.Pdf;

using FlexCel.Render;

using FlexCel.Report;
using System.IO;

using AjaxControlToolkit;

using ICSharpCode.SharpZipLib.Zip;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.XlsAdapter;

using Lorrerex.eSolution.Class;





namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {

        #region Load Data given report
        /// <summary>
        /// Returns DbConn.dbDataSet on success and null when an adapter call fails, the checklist
        /// reports a problem or errMsg is left non-empty; a failed E_IRAS insert throws out of the
        /// method. The adapter calls read item, so item must already be populated by the caller.
        /// </summary>
        private DataSet LoadData_Appendix8A(string fileName, NewReportAdapter adt)
        {
            string errMsg = "";
            bool result = false;
            DataTable dtAmend = new DataTable();

            // For batch "Z" the indicator is switched to "A" to fetch amendments and then to "O"
            // to fetch the original batch; the adapter reads item.sBatchIndicator at each call, so
            // this order matters. The indicator is left as "O" afterwards.
            if (item.sBatchIndicator == "Z")
            {
                item.sBatchIndicator = "A";
                // With sPARAM "A", item.iRevision is replaced by the highest revision found before
                // the amendments are read.
                if (item.sPARAM == "A")
                {
                    int results = 0;
                    adt.GetHighestRevision(ref DbConn, true, item, ref results);
                    item.iRevision = results;
                }

                // Amendments come back as a separate table, while GetAppendixParameter leaves its
                // rows in DbConn.dbDataSet under dt_APPENDIX8A, which the merge below reads.
                dtAmend = adt.GetAdjustemntAppendixParameterOnly(ref DbConn, true, item, ref errMsg);

                item.sBatchIndicator = "O";
                result = adt.GetAppendixParameter(ref DbConn, true, item, ref errMsg);
                if (!result)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
                // Each amendment row either adds its amounts onto the matching original row or is
                // moved into the original table as a new row.
                if (dtAmend != null)
                {
                    if (dtAmend.Rows.Count > 0)
                    {
                        DataTable dtResult = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                        for (int i = 0; i < dtAmend.Rows.Count; i++)
                        {
                            // A match needs equal EMP_NO and REC_ID after converting to string and
                            // trimming; if several rows match, only the first one, row[0], is
                            // updated.
                            DataRow[] row = dtResult.AsEnumerable().ToList().Where(m => m["EMP_NO"].ToString().Trim() == dtAmend.Rows[i]["EMP_NO"].ToString().Trim() && m["REC_ID"].ToString().Trim() == dtAmend.Rows[i]["REC_ID"].ToString().Trim()).ToArray();
                            if (row.Length > 0)
                            {
                                
                                row[0]["FURNITURE_RENT"] = Convert.ToDouble(row[0]["FURNITURE_RENT"]) + Convert.ToDouble(dtAmend.Rows[i]["FURNITURE_RENT"]);
                                row[0]["FURNITURE_VALUE"] = Convert.ToDouble(row[0]["FURNITURE_VALUE"]) + Convert.ToDouble(dtAmend.Rows[i]["FURNITURE_VALUE"]);
                                row[0]["AV_RENT_EMPLOYEE"] = Convert.ToDouble(row[0]["AV_RENT_EMPLOYEE"]) + Convert.ToDouble(dtAmend.Rows[i]["AV_RENT_EMPLOYEE"]);
                                row[0]["AV_RENT_EMPLOYER"] = Convert.ToDouble(row[0]["AV_RENT_EMPLOYER"]) + Convert.ToDouble(dtAmend.Rows[i]["AV_RENT_EMPLOYER"]);
                                row[0]["RESIDENCE_VALUE"] = Convert.ToDouble(row[0]["RESIDENCE_VALUE"]) + Convert.ToDouble(dtAmend.Rows[i]["RESIDENCE_VALUE"]);
                                row[0]["HOTEL_ACCOMMODATION"] = Convert.ToDouble(row[0]["HOTEL_ACCOMMODATION"]) + Convert.ToDouble(dtAmend.Rows[i]["HOTEL_ACCOMMODATION"]);
                                row[0]["HOTEL_AMT"] = Convert.ToDouble(row[0]["HOTEL_AMT"]) + Convert.ToDouble(dtAmend.Rows[i]["HOTEL_AMT"]);
                                row[0]["FUND_PAID_EMPLOYER"] = Convert.ToDouble(row[0]["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(dtAmend.Rows[i]["FUND_PAID_EMPLOYER"]);
                                row[0]["ACCRUED_2"] = Convert.ToDouble(row[0]["ACCRUED_2"]) + Convert.ToDouble(dtAmend.Rows[i]["ACCRUED_2"]);
                                row[0]["DIRECTOR_FEE"] = Convert.ToDouble(row[0]["DIRECTOR_FEE"]) + Convert.ToDouble(dtAmend.Rows[i]["DIRECTOR_FEE"]);
                                row[0]["OTHER_CPFER"] = Convert.ToDouble(row[0]["OTHER_CPFER"]) + Convert.ToDouble(dtAmend.Rows[i]["OTHER_CPFER"]);
                                row[0]["OTHER_CPFEE"] = Convert.ToDouble(row[0]["OTHER_CPFEE"]) + Convert.ToDouble(dtAmend.Rows[i]["OTHER_CPFEE"]);
                                row[0]["COST_OF_HOME"] = Convert.ToDouble(row[0]["COST_OF_HOME"]) + Convert.ToDouble(dtAmend.Rows[i]["COST_OF_HOME"]);
                                row[0]["INTEREST_PAYMENT"] = Convert.ToDouble(row[0]["INTEREST_PAYMENT"]) + Convert.ToDouble(dtAmend.Rows[i]["INTEREST_PAYMENT"]);
                                row[0]["LIFE_INSURANCE"] = Convert.ToDouble(row[0]["LIFE_INSURANCE"]) + Convert.ToDouble(dtAmend.Rows[i]["LIFE_INSURANCE"]);
                                row[0]["FREE_HOLIDAY"] = Convert.ToDouble(row[0]["FREE_HOLIDAY"]) + Convert.ToDouble(dtAmend.Rows[i]["FREE_HOLIDAY"]);
                                row[0]["EDUCATIOANL_EXPENSE"] = Convert.ToDouble(row[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDouble(dtAmend.Rows[i]["EDUCATIOANL_EXPENSE"]);
                                row[0]["NON_MONETORY_AWARD"] = Convert.ToDouble(row[0]["NON_MONETORY_AWARD"]) + Convert.ToDouble(dtAmend.Rows[i]["NON_MONETORY_AWARD"]);
                                row[0]["CLUD_FEE"] = Convert.ToDouble(row[0]["CLUD_FEE"]) + Convert.ToDouble(dtAmend.Rows[i]["CLUD_FEE"]);
                                row[0]["ASSET_GAIN"] = Convert.ToDouble(row[0]["ASSET_GAIN"]) + Convert.ToDouble(dtAmend.Rows[i]["ASSET_GAIN"]);
                                row[0]["VEHICLE_COST"] = Convert.ToDouble(row[0]["VEHICLE_COST"]) + Convert.ToDouble(dtAmend.Rows[i]["VEHICLE_COST"]);
                                row[0]["CAR_BENEFIT1"] = Convert.ToDouble(row[0]["CAR_BENEFIT1"]) + Convert.ToDouble(dtAmend.Rows[i]["CAR_BENEFIT1"]);
                                row[0]["OTHER_BENEFIT1"] = Convert.ToDouble(row[0]["OTHER_BENEFIT1"]) + Convert.ToDouble(dtAmend.Rows[i]["OTHER_BENEFIT1"]);
                                row[0]["TOTAL_BENEFIT"] = Convert.ToDouble(row[0]["TOTAL_BENEFIT"]) + Convert.ToDouble(dtAmend.Rows[i]["TOTAL_BENEFIT"]);
                                row[0]["PUBLICUTILITIES"] = Convert.ToDouble(row[0]["PUBLICUTILITIES"]) + Convert.ToDouble(dtAmend.Rows[i]["PUBLICUTILITIES"]);
                                row[0]["TEL"] = Convert.ToDouble(row[0]["TEL"]) + Convert.ToDouble(dtAmend.Rows[i]["TEL"]);
                                row[0]["PAGER"] = Convert.ToDouble(row[0]["PAGER"]) + Convert.ToDouble(dtAmend.Rows[i]["PAGER"]);
                                row[0]["SUITCASE"] = Convert.ToDouble(row[0]["SUITCASE"]) + Convert.ToDouble(dtAmend.Rows[i]["SUITCASE"]);
                                row[0]["GOLFBAG"] = Convert.ToDouble(row[0]["GOLFBAG"]) + Convert.ToDouble(dtAmend.Rows[i]["GOLFBAG"]);
                                row[0]["CAMERA"] = Convert.ToDouble(row[0]["CAMERA"]) + Convert.ToDouble(dtAmend.Rows[i]["CAMERA"]);
                                row[0]["SERVANT"] = Convert.ToDouble(row[0]["SERVANT"]) + Convert.ToDouble(dtAmend.Rows[i]["SERVANT"]);
                                row[0]["DRIVER"] = Convert.ToDouble(row[0]["DRIVER"]) + Convert.ToDouble(dtAmend.Rows[i]["DRIVER"]);
                                row[0]["UPKEEP"] = Convert.ToDouble(row[0]["UPKEEP"]) + Convert.ToDouble(dtAmend.Rows[i]["UPKEEP"]);
                               
                                row[0]["G"] = Convert.ToDouble(row[0]["G"]) + Convert.ToDouble(dtAmend.Rows[i]["G"]);
                                row[0]["H"] = Convert.ToDouble(row[0]["H"]) + Convert.ToDouble(dtAmend.Rows[i]["H"]);
                                
                                row[0]["I"] = Convert.ToDouble(row[0]["I"]) + Convert.ToDouble(dtAmend.Rows[i]["I"]);
                                row[0]["AG"] = Convert.ToDouble(row[0]["AG"]) + Convert.ToDouble(dtAmend.Rows[i]["AG"]);
                                

                                // Commits the edits so the table's rows return to the Unchanged
                                // state before the next amendment is processed.
                                dtResult.AcceptChanges();
                            }
                            else
                            {
                                    // No matching original row, so the amendment is copied by
                                    // column name; every column of dtAmend must also exist in
                                    // dtResult, or the indexer throws.
                                    DataRow tempDataRow2 = dtResult.NewRow();
                                    foreach (DataColumn dc in dtAmend.Columns)
                                        tempDataRow2[dc.ColumnName] = dtAmend.Rows[i][dc.ColumnName];
                                    // Removing the row shifts the later rows down one place, and
                                    // i-- makes the loop revisit the same index. With three rows,
                                    // removing index 1 moves the old index 2 there, and i-- then
                                    // i++ returns the loop to 1.
                                    dtAmend.Rows.Remove(dtAmend.Rows[i]);
                                    dtAmend.AcceptChanges();
                                    dtResult.Rows.Add(tempDataRow2);
                                    i--;
                            }
                        }


                    }

                }

            }
            else
            {
                // Other batch indicators take a single fetch with no amendment merge; the loaded
                // rows are then validated by the checklist.
                result = adt.GetAppendixParameter(ref DbConn, true, item, ref errMsg);
                if (!result)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }

                DataTable dta = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                // The checklist text is cleared before GenerateCheckList fills it through ref, and
                // the employee list is copied so the checklist covers the selected employees.
                CheckListAppendix8A = string.Empty;
                item.sEmployeeList = item.AppendixEmployee;
                string ChecklistResult = adt.GenerateCheckList(item, dta, "A8A", ref CheckListAppendix8A, DbConn);

                // A non-empty return from GenerateCheckList stops the load with null.
                if (ChecklistResult != string.Empty)
                {
                    return null;
                }
                // Checklist text without a failure flags IsHasCheckingReport, but the load still
                // continues.
                if (CheckListAppendix8A != string.Empty) IsHasCheckingReport = "Appendix 8A";
            }


            // E-IRAS output is produced only when the session flag is "1" and either chkEIrasV or
            // GenerateEBtn is set.
            if (PayrollSession.E_IRAS.ToString() == "1")
            {
                if (chkEIrasV || GenerateEBtn)
                {

                    // A copy is used so the per-employee processing leaves the returned dataset
                    // unchanged.
                    DataTable list = DbConn.dbDataSet.Tables["dt_APPENDIX8A"].Copy();

                    DataTable dt = new DataTable();
                    List<WebApiResponse<EVVIRIOPayslipAPIResponse>> lList = new List<WebApiResponse<EVVIRIOPayslipAPIResponse>>();
                    for (var i = 0; i < list.Rows.Count; i++)
                    {
                        // A row is skipped when the row before it has the same EMP_NO, so each run
                        // of adjacent rows for one employee yields one PDF. The Select below
                        // gathers all rows for that employee regardless of their order.
                        if (i != 0 && list.Rows[i - 1]["EMP_NO"].ToString() == list.Rows[i]["EMP_NO"].ToString())
                        {
                            continue;
                        }
                        else
                        {
                            DataSet ds = new DataSet();

                            DataTable tmp = new DataTable();
                            tmp = list.Clone();
                            // The employee's rows become a table named dt_APPENDIX8A, the name the
                            // template's data ranges bind to.
                            DataRow[] rows = list.Select("EMP_NO ='" + list.Rows[i]["EMP_NO"] + "'");
                            tmp = rows.CopyToDataTable();
                            tmp.TableName = "dt_APPENDIX8A";
                            ds.Tables.Add(tmp);

                            // dt_Authorized is copied into every per-employee dataset, so
                            // DbConn.dbDataSet must contain that table.
                            DataTable tmp2 = DbConn.dbDataSet.Tables["dt_Authorized"].Copy();
                            tmp2.TableName = "dt_Authorized";
                            ds.Tables.Add(tmp2);

                            // The template is opened fresh for each employee so that each PDF
                            // holds only that employee's rows.
                            ExcelFile xls2 = new FlexCel.XlsAdapter.XlsFile(true);
                            using (var fr = new FlexCelReport())
                            {
                                if (DbConn.dbDataSet != null)
                                {
                                    xls2.Open(HttpContext.Current.Server.MapPath(fileName));


                                    fr.AddTable(ds);
                                    fr.SetValue("dt_Year", item.sYear);

                                    fr.SetValue("dt_LoginYear", item.iIrasYear.ToString());
                                    // txtPrintDate must parse as a date; otherwise
                                    // Convert.ToDateTime throws.
                                    fr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                                    fr.SetValue("bIsPrintEmpNo", item.bIsPrintEmpNo ? "T" : "F");
                                    fr.Run(xls2);


                                    using (var ms = new MemoryStream())
                                    {
                                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                        {

                                            // Exports the first sheet to A4 with all fonts
                                            // replaced. Rows are autofit before export, with 1.0
                                            // passed as the third argument.
                                            pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                            xls2.ActiveSheet = 1;
                                            pdf.Workbook = xls2;
                                            pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                            pdf.Workbook.AutofitRowsOnWorkbook(true, true, (float.Parse("1")));
                                            // Print-to-fit with 0 vertical pages fits the sheet to
                                            // the page width and leaves the page count in height
                                            // unconstrained.
                                            pdf.Workbook.PrintToFit = true;
                                            pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                            pdf.BeginExport(ms);
                                            pdf.ExportSheet();
                                            pdf.EndExport();
                                            // The PDF bytes are turned into a hex literal for the
                                            // SQL text; for example, bytes 0x25 and 0x50 become
                                            // "0x2550".
                                            ms.Position = 0;
                                            Stream pstream = new MemoryStream(ms.ToArray());
                                            BinaryReader sreader = new BinaryReader(pstream);
                                            byte[] bytepdf = sreader.ReadBytes((int)pstream.Length);
                                            string reportResult = "0x" + BitConverter.ToString(bytepdf).Replace("-", string.Empty);
                                            // Any earlier row for this employee, year, type '3'
                                            // and company is deleted first, so only one stored
                                            // report remains per key. The year is the first four
                                            // characters of sPeriod, which must therefore be at
                                            // least four characters long.
                                            result = DbConn.ExecuteNonQuery("DELETE FROM E_IRAS WHERE EMPNO='" + EscapeSqlValue(list.Rows[i]["EMP_NO"].ToString()) + "' AND YEAR ='" + EscapeSqlValue(item.sPeriod.Substring(0, 4)) + "' AND TYPE='3' AND COMPANY_CODE='" + EscapeSqlValue(item.sCompanyCode) + "'", false);
                                            string sSqlIras = "INSERT INTO E_IRAS(EMPNO, YEAR, TYPE, USERID, REPORT,COMPANY_CODE) VALUES('" + EscapeSqlValue(list.Rows[i]["EMP_NO"].ToString()) + "','" + EscapeSqlValue(item.sPeriod.Substring(0, 4)) + "','3','" + EscapeSqlValue(PayrollSession.sUserId) + "'," + reportResult + ",'" + EscapeSqlValue(item.sCompanyCode) + "')";
                                            result = DbConn.ExecuteNonQuery(sSqlIras, false);
                                            // A failed insert throws out of LoadData_Appendix8A,
                                            // stopping the remaining employees.
                                            if (!result)
                                            {
                                                throw new Exception("E-IRAS generate fail.");
                                            }


                                            #region doing of API

                                            // When the API flag is "1", the same PDF is sent as
                                            // base64 under a name built from the year. A period
                                            // starting "2023" gives "YA2023_Appendix 8A".
                                            if (isIrasApi == "1" && reportResult != null)
                                            {
                                                IRASAdapter IrasAdapter = new IRASAdapter();
                                                string APIKey = IrasAdapter.GetApiKeyFromWebApi(DbConn);

                                                string staffId = list.Rows[i]["EMP_NO"].ToString();

                                                string name = "YA" + item.sPeriod.Substring(0, 4) + "_Appendix 8A";

                                                EVVIRIOIrasAPIRequest request = new EVVIRIOIrasAPIRequest(APIKey, staffId, "hr_letters", "IRAS", Convert.ToBase64String(bytepdf), name, "pdf");

                                                // Each response is appended to lList, which is
                                                // processed once after all employees.
                                                ImportIrasAPI<EVVIRIOIrasAPIRequest, EVVIRIOPayslipAPIResponse>("EVVIRIO", request, ref lList);
                                            }
                                            #endregion
                                        }
                                    }//dispose ms

                                }//dbdataset is not null

                            }//dispose fr

                        }

                    }

                
                    // After the loop, the collected API responses are turned into a table and
                    // BindApiStatus is called.
                    if (lList!=null && lList.Count>0)
                    {
                        dt = lList.ToTable();
                        BindApiStatus();

                    }
                }
            }


            // A message left in errMsg by the adapter calls turns into a warning and a null
            // result, even though the data was loaded.
            if (errMsg != "")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, errMsg);
                return null;
            }
            else
            {
                // The connection is closed before returning the dataset; callers read the tables
                // from the returned object.
                CloseDB();
                return DbConn.dbDataSet;
            }

        }

        /// <summary>
        /// Returns the IR8A template path for the sort order: "EMP_NAME" selects the name-sorted
        /// template, and "EMP_NO" or any other value selects the number-sorted one. The relative
        /// path is resolved by MapPath in CreateReportIR8A.
        /// </summary>
        private string GetIR8AFileTemplate()
        {
            if (item.SORTBY == "EMP_NO")
            {

                return "../IrasTemplate/FormIR8EReport_EMP_NO.xls";
            }

            else if (item.SORTBY == "EMP_NAME")
            {

                return "../IrasTemplate/FormIR8EReport_EMP_NAME.xls";
            }


            else return "../IrasTemplate/FormIR8EReport_EMP_NO.xls";
        }

        /// <summary>
        /// Always returns the same allowance export template path.
        /// </summary>
        private string GetALlownaceReportFileTemplate()
        {

            return "../IrasTemplate/AllowanceExport_EmpNo.xls";

        }

        /// <summary>
        /// Chooses the employee-level AES template when rdoEmployee is checked, and the
        /// company-level template otherwise.
        /// </summary>
        private string GetAESFileTemplate()
        {




            if (rdoEmployee.Checked) return "../IrasTemplate/FormAESReport.xls";
            else return "../IrasTemplate/FormAESReport_COMPANY.xls"; ;



        }



        /// <summary>
        /// Overwrites ER_ADDR1-3, ER_POSTAL and ER_NAME on every dt_IR8E_MAIN row with the first
        /// TempCompAddress row and the given name; a postal code of 123456 is stored as "(123456)".
        /// TempCompAddress is read before any check, so it must exist and have a row. The same
        /// dataset object is changed and returned.
        /// </summary>
        private DataSet UpdateLatestEmpInfoIr8a(DataSet ds, string compName)
        {
            DataTable tmpDataTable = ds.Tables["dt_IR8E_MAIN"];

            string erAddr1 = ds.Tables["TempCompAddress"].Rows[0]["ADDRESS1"].ToString();
            string erAddr2 = ds.Tables["TempCompAddress"].Rows[0]["ADDRESS2"].ToString();
            string erAddr3 = ds.Tables["TempCompAddress"].Rows[0]["ADDRESS3"].ToString();
            string erPostal = "(" + ds.Tables["TempCompAddress"].Rows[0]["POSTAL"].ToString() + ")";

            if (tmpDataTable != null)
            {
                if (tmpDataTable.Rows.Count > 0)
                {
                    foreach (DataRow r in tmpDataTable.Rows)
                    {
                        r["ER_ADDR1"] = erAddr1;
                        r["ER_ADDR2"] = erAddr2;
                        r["ER_ADDR3"] = erAddr3;
                        r["ER_POSTAL"] = erPostal;
                        r["ER_NAME"] = compName;
                    }
                    // Commits the stamped values so the rows show as Unchanged.
                    ds.Tables["dt_IR8E_MAIN"].AcceptChanges();
                }
            }

            return ds;
        }


        /// <summary>
        /// Reads the company address from dsAll and writes it into the dt_IR8E_MAIN rows of
        /// dsResult. It then calls AcceptChanges on dsAll's table of the same name and returns
        /// dsAll.
        /// </summary>
        private DataSet UpdateLatestEmpInfoIr8aEiras(DataSet dsAll, DataSet dsResult, string compName)
        {
            DataTable tmpDataTable = dsResult.Tables["dt_IR8E_MAIN"];

            string erAddr1 = dsAll.Tables["TempCompAddress"].Rows[0]["ADDRESS1"].ToString();
            string erAddr2 = dsAll.Tables["TempCompAddress"].Rows[0]["ADDRESS2"].ToString();
            string erAddr3 = dsAll.Tables["TempCompAddress"].Rows[0]["ADDRESS3"].ToString();
            string erPostal = "(" + dsAll.Tables["TempCompAddress"].Rows[0]["POSTAL"].ToString() + ")";

            if (tmpDataTable != null)
            {
                if (tmpDataTable.Rows.Count > 0)
                {
                    foreach (DataRow r in tmpDataTable.Rows)
                    {
                        r["ER_ADDR1"] = erAddr1;
                        r["ER_ADDR2"] = erAddr2;
                        r["ER_ADDR3"] = erAddr3;
                        r["ER_POSTAL"] = erPostal;
                        r["ER_NAME"] = compName;
                    }
                    dsAll.Tables["dt_IR8E_MAIN"].AcceptChanges();
                }
            }

            return dsAll;
        }
        #endregion


        /// <summary>
        /// Builds the IR8A workbook in memory from the template and dataset and returns it. It
        /// returns null after showing a message when the template path is empty or any step throws.
        /// </summary>
        private ExcelFile CreateReportIR8A(DataSet dataSet)
        {
            // Two fixed texts: title fills dt_Title for the IR8A heading, and FooterMessage fills
            // it for any other heading.
            string FooterMessage = "The income and deductions printed on this statement are NOT REQUIRED to be reported in your tax form. It will be automatically included in your income Tax notice of Assessment. This statement is for your retention.";
            string title = "This Form will take about 10 minutes to complete. Please get ready the employee's personal particulars and details of his/her employment income. Please read the explanatory notes when completing this form.";
            try
            {

                ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string sFileTemplate = GetIR8AFileTemplate();

                if (!string.IsNullOrEmpty(sFileTemplate))
                {
                    // MapPath resolves the relative template path against the current page.
                    xls.Open(MapPath(sFileTemplate));
                    using (var fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // AddTable exposes every table in the dataset to the template by its
                            // table name.
                            fr.AddTable(dataSet);
                            fr.SetValue("dt_IrasYear", item.iIrasYear.ToString());
                            fr.SetValue("dt_Year", item.sYear);
                            // sYear minus one, computed through Int16; for example, "2024" gives
                            // 2023. Text that is not numeric throws here and is caught below.
                            fr.SetValue("dt_LastYear", (Convert.ToInt16(item.sYear) - 1));
                            fr.SetValue("dt_Date", Convert.ToDateTime(txtPrintDate.Text).ToShortDateString());
                            fr.SetValue("dt_Fund", item.sFilterBy);
                            fr.SetValue("dt_FundValue", item.sFilterValue);

                            fr.SetValue("dt_Heading", item.sHeading);
                            fr.SetValue("bIsPrintEmpNo", item.bIsPrintEmpNo ? "T" : "F");

                            // The IR8A heading fills the form texts and sets form type "A"; any
                            // other heading blanks those texts and sets type "E".
                            if (item.sHeading == "IR8A")
                            {
                                fr.SetValue("dt_Title", title);
                                fr.SetValue("dt_FooterYear", "IR8A(1/" + item.iIrasYear.ToString() + ")");
                                fr.SetValue("dt_FooterMsg1", "There are penalties for failing to give a return or furnishing an incorrect or late return.");
                                fr.SetValue("dt_FooterMsg2", "");
                                fr.SetValue("dt_Delete", "*Delete where applicable");
                                fr.SetValue("dt_FormType", "A");
                                // The due-date line uses the IRAS year, so an iIrasYear of 2024
                                // reads "by 1 Mar 2024".
                                fr.SetValue("dt_IR8ATitle", "Fill in this form and give it to your employee by 1 Mar " + item.iIrasYear.ToString() + "\r\n(DO NOT SUBMIT THIS FORM TO IRAS UNLESS REQUESTED TO DO SO)");
                            }
                            else
                            {
                                fr.SetValue("dt_Title", FooterMessage);
                                fr.SetValue("dt_FooterYear", "");
                                fr.SetValue("dt_FooterMsg1", "");
                                fr.SetValue("dt_FooterMsg2", "");
                                fr.SetValue("dt_Delete", "");
                                fr.SetValue("dt_IR8ATitle", "");
                                fr.SetValue("dt_FormType", "E");
                            }

                            // The parameter values and employer details are set only when dt_Param
                            // exists; its first row and the first TempCompAddress row must be
                            // present.
                            if (dataSet.Tables["dt_Param"] != null)
                            {
                                fr.SetValue("dt_COMM_PERIOD1", dataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD1"].ToString());
                                fr.SetValue("dt_COMM_PERIOD2", dataSet.Tables["dt_Param"].Rows[0]["COMM_PERIOD2"].ToString());
                                fr.SetValue("dt_AUTHORISED_PERSON", dataSet.Tables["dt_Param"].Rows[0]["AUTHORISED_PERSON"].ToString());
                                fr.SetValue("dt_DESIGNATION", dataSet.Tables["dt_Param"].Rows[0]["DESIGNATION"].ToString());
                                fr.SetValue("dt_COMM_PAYMENT", dataSet.Tables["dt_Param"].Rows[0]["COMM_PAYMENT"].ToString().Trim());

                                // Employer details are stamped onto the rows unless this is the
                                // MCO version with company code "ALL"; both conditions must hold
                                // to skip the stamp.
                                if (PayrollSession.IsMcoVersion != "1" || ePayrollToken.SCompanyCode != "ALL")
                                {
                                    dataSet = UpdateLatestEmpInfoIr8a(dataSet, item.sCompanyName);
                                }

                                fr.SetValue("Name_Employer", item.sCompanyName);
                                fr.SetValue("Address1", dataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS1"].ToString());
                                fr.SetValue("Address2", dataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS2"].ToString());
                                fr.SetValue("Address3", dataSet.Tables["TempCompAddress"].Rows[0]["ADDRESS3"].ToString());
                                // The postal code is wrapped in parentheses with a space on each
                                // side, such as " (123456) ".
                                fr.SetValue("PostalCode", " (" + dataSet.Tables["TempCompAddress"].Rows[0]["POSTAL"].ToString() + ") ");
                                fr.SetValue("Tel", dataSet.Tables["TempCompAddress"].Rows[0]["TEL"].ToString());
                                fr.SetValue("Email", dataSet.Tables["TempCompAddress"].Rows[0]["EMAIL_ADDR"].ToString());

                            }

                        }
                        // Run still executes when dataSet is null, filling the template with only
                        // whatever values it has.
                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid file path for template!");
                    return null;
                }



            }
            catch (Exception e)
            {
                Log("CreateReportIR8A method error.", e);
                // Out-of-memory is recognised by its name in the message text. Collection is then
                // forced and the user is asked to narrow the date range.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    // Any other error shows its message as an error dialog, and the method returns
                    // null.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, e.Message);
                    return null;
                }

            }


        }

        

    }
}
