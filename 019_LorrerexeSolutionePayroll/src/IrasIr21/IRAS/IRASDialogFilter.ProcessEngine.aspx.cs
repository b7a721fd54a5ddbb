/*
 * Validates the print date, looks up the company name, and then builds the report data picked by
 * item.sPARAM. It does this either for one company or, when the multi-company setup selects "ALL",
 * once for each company under the session's registration number. ProcessEngine maps a report type
 * to a template path and a loader and replaces the caller's DataSet. For VOL it also adds a
 * one-row dtGrand totals table. The connection is opened and closed around each stage through
 * base.OpenDB and base.CloseDB, and the built data goes on to ProcessEnginebyEMPID for
 * employee-level output.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.User;
using Lorrerex.eSolution.Utilities;
using Lorrerex.eSolution.WebBase;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRASDialogFilter : global::Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Stops with a message box and returns early on any validation or database failure. Any
        /// exception is shown as a message instead of propagating.
        /// </summary>
        protected void btnPDFBYEMPNO_Click(object sender, System.EventArgs e)
        {
            try
            {
                string NewFilename = string.Empty;

                #region Validation
                // The else-if only runs when txtPrintDate has text, so a blank first date is
                // always reported before the second date is checked.
                if (txtPrintDate.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Print Date cannot be blank.");
                    return;
                }

                else if (item.sPARAM == "APP8B" || item.sPARAM == "IR8S")
                {
                    if (txtPrintDate2.Text.Trim() == string.Empty)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Print Date cannot be blank.");
                        return;
                    }
                    else
                    {
                        // For APP8B and IR8S the second date field wins: its text overwrites
                        // txtPrintDate, so later code that reads txtPrintDate sees the value the
                        // user typed in txtPrintDate2.
                        this.txtPrintDate.Text = txtPrintDate2.Text;
                    }
                }

                // Cleared here and set to true only when the hidden field hfIsGenEIrs holds
                // exactly "T"; any other value leaves it false.
                chkEIrasV = false;

                if (txtPrintDate.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Print Date cannot be blank.");
                    return;
                }

                else if (item.sPARAM == "APP8B" || item.sPARAM == "IR8S")
                {
                    if (txtPrintDate2.Text.Trim() == string.Empty)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Print Date cannot be blank.");
                        return;
                    }
                    else
                    {
                        this.txtPrintDate.Text = txtPrintDate2.Text;
                    }
                }


                if (hfIsGenEIrs.Value == "T")
                {
                    chkEIrasV = true;
                }



                #endregion

                // This handler always produces the non-submission output.
                item.IsESubmission = false;

                Core.BaseAdapter bs = new Core.BaseAdapter();
                // Paging is turned off only when the trimmed setup value is exactly "1"; "0", an
                // empty value or any other text leaves paging on.
                item.IsA8BPagingDisabled = bs.LoadSetupParam("A8B_NoPaging", "ePayroll").Trim() == "1" ? true : false;

                #region A8E_Processing

                IRAS_REPORT IRAS_report = new IRAS_REPORT();
                string sCompanyName = string.Empty;
                base.OpenDB();
                // Empties the shared connection DataSet so rows from an earlier query do not mix
                // into the company lookup.
                DbConn.dbDataSet.Clear();

                #region Company Info
                // The RCB number is passed only in the multi-company version; otherwise an empty
                // string goes in its place. On failure the adapter's ErrMsg is shown and the
                // connection closed.
                if (!IRAS_report.GetCompanyNameByCode(ref DbConn, true, item.sCompanyCode
                    , item.sCountryName, (item.IsMcoVersion == true ? item.sRCBNo : ""), ref sCompanyName))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }

                item.sCompanyName = sCompanyName;



                #endregion


                System.Data.DataSet dataSet = new System.Data.DataSet();


                // Pay history skips the address lookup and PrepareDataAndValidation. ProcessEngine
                // fills dataSet from LoadDataPayHistory, and the connection is closed before
                // ProcessEnginebyEMPID receives that data.
                if (item.sPARAM == "PAYHIS")
                {
                    base.OpenDB();

                    this.ProcessEngine(ref dataSet, NewFilename, IRAS_report, item.sPARAM);

                    base.CloseDB();

                    this.ProcessEnginebyEMPID(NewFilename, IRAS_report, item.sPARAM, dataSet);
                }

                else if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    // With "ALL" selected, loads every company sharing
                    // EPayrollSession.CompanyRegistrationNumber. If that table comes back empty,
                    // nothing is generated and no message is shown.
                    CommonAdapter adp1 = new CommonAdapter();
                    System.Data.DataTable dtCompanyAll = new System.Data.DataTable();

                    if (!adp1.LoadCompanyByUEN(ref DbConn, false, ref dtCompanyAll, EPayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        base.CloseDB();
                        return;
                    }

                    base.CloseDB();

                    if (dtCompanyAll != null && dtCompanyAll.Rows.Count > 0)
                    {
                        System.Data.DataSet dsMerge = new System.Data.DataSet();

                        for (int i = 0; i < dtCompanyAll.Rows.Count; i++)
                        {
                            base.OpenDB();

                            // Each company starts from a new DataSet, because ProcessEngine
                            // replaces it and dsMerge keeps the earlier results.
                            dataSet = new System.Data.DataSet();

                            // Overwrites item.sCompanyCode, so after the loop it holds the last
                            // company's code rather than "ALL". The address lookup and the loaders
                            // read this field.
                            item.sCompanyCode = dtCompanyAll.Rows[i]["CODE"].ToString().Trim();

                            // CPF does not need the company address, so only the other report
                            // types fetch it.
                            if (item.sPARAM != "CPF")
                            {
                                if (!IRAS_report.GetCompanyAddress(ref DbConn, true, item.sCompanyCode, item.sCountryName
                               , item.sYear, (item.IsMcoVersion == true ? item.sRCBNo : "")))
                                {
                                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                                    base.CloseDB();
                                    return;
                                }
                            }


                            if (!PrepareDataAndValidation())
                            {
                                MsgBoxPayroll(Page, MessageIcon.Warning, "Validation fail.");
                                base.CloseDB();
                                return;
                            }

                            // CPF runs RecComputVol for each company and adds nothing to dsMerge,
                            // so no merge or transfer follows for it.
                            if (item.sPARAM == "CPF")
                            {
                                this.RecComputVol();
                            }
                            else
                            {
                                this.ProcessEngine(ref dataSet, NewFilename, IRAS_report, item.sPARAM);

                                // The first company's tables give the schema. Merge then appends
                                // later companies' rows, or matches them on primary key where a
                                // table defines one. For example, 3 rows from one company and 2
                                // from the next give 5 rows when no key is set.
                                if (dsMerge.Tables.Count == 0)
                                {
                                    dsMerge = dataSet.Clone();
                                }
                                dsMerge.Merge(dataSet, true);
                                // Gives the next company's load a fresh DbConn.dbDataSet, so
                                // tables filled for this company are not carried into the next
                                // pass.
                                DbConn.dbDataSet = new System.Data.DataSet();
                                dataSet = null;
                            }


                        }

                        if (item.IsMcoVersion == true)
                        {
                            // Combines rows that appear under more than one company of the same
                            // registration number before the merged data is passed on.
                            dsMerge = IRAS_report.MergeDuplicateData(dsMerge);
                        }



                        #region transfer N/A employees
                        // The employee-level transfer runs only when EMPID is set and only for
                        // IR8A, IR8S, A, APP8B and IR8ASUPP; other types end with the merged data
                        // unused here.
                        if (item.sPARAM != "CPF" && EMPID
                        && (item.sPARAM == "IR8A" || item.sPARAM == "IR8S" || item.sPARAM == "A" || item.sPARAM == "APP8B" || item.sPARAM == "IR8ASUPP"))
                        {
                            ProcessEnginebyEMPID(NewFilename, IRAS_report, item.sPARAM, dsMerge);
                        }
                        #endregion
                    }
                }
                else
                {
                    // Single-company path: same address, validation and CPF split as the loop, but
                    // for item.sCompanyCode as selected.
                    base.OpenDB();


                    if (!IRAS_report.GetCompanyAddress(ref DbConn, true, item.sCompanyCode, item.sCountryName
                       , item.sYear, (item.IsMcoVersion == true ? item.sRCBNo : "")))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        base.CloseDB();
                        return;
                    }

                    if (!PrepareDataAndValidation())
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Validation fail.");
                        base.CloseDB();
                        return;
                    }

                    if (item.sPARAM == "CPF")
                    {
                        this.RecComputVol();
                    }
                    else
                    {
                        // Reset so that a report type ProcessEngine does not handle passes an
                        // empty DataSet to the transfer step.
                        dataSet = new System.Data.DataSet();
                        this.ProcessEngine(ref dataSet, NewFilename, IRAS_report, item.sPARAM);


                        #region transfer N/A employees
                        if (EMPID)
                        {
                            if (item.sPARAM == "IR8A" || item.sPARAM == "IR8S" || item.sPARAM == "A" || item.sPARAM == "APP8B" || item.sPARAM == "IR8ASUPP")
                            {
                                ProcessEnginebyEMPID(NewFilename, IRAS_report, item.sPARAM, dataSet);
                            }
                        }
                        #endregion

                    }


                }
                // Closes the connection opened for whichever path ran.
                base.CloseDB();

                #endregion
            }
            catch (Exception er)
            {
                // The exact text "Fund Error." is turned into guidance about fund contribution
                // codes set to Tax 99; any other exception message is shown as it is.
                if (er.Message == "Fund Error.")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Some of system reserve fund contribution code ('CDAC',MOSQ','SINDA','EUCF','COMC') was wrongly set as Tax 99.<br>Tax line should be '0'. Please amend accordingly");

                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, er.Message);
                }
            }
        }



        /// <summary>
        /// Each report type is tested by its own if, so at most one branch matches. A type with no
        /// branch, such as CPF, leaves dataSet as passed in. fileName is a by-value parameter, so
        /// the template path chosen here reaches only the loader, never the caller.
        /// </summary>
        protected void ProcessEngine(ref System.Data.DataSet dataSet, string fileName, IRAS_REPORT adt, string ReportType)
        {
            if (ReportType == "IR8A")//IR8A
            {
                fileName = GetIR8AFileTemplate();
                dataSet = LoadDataIR8A(fileName, adt);
            }

            if (ReportType == "A") //Appendix 8A CSV
            {
                fileName = GetGenerateFilename_Appendix8A();
                dataSet = LoadData_Appendix8A(fileName, adt);
            }



            if (ReportType == "EXCESS")//EXCESSIVE CPF
            {
                fileName = GetExcessFile();
                dataSet = LoadDataExcessReport(fileName, adt);
            }


            if (ReportType == "IR8ACHECK")//IR8A CHECKING
            {
                // IR8ACHECK and IR8AGRANDTOTAL use fixed template paths instead of a getter.
                fileName = "../../IrasIr21/IRAS_Template/FormIR8ECheckingReport.xls";
                dataSet = LoadDataIR8ACHECK(fileName, adt);
            }

            if (ReportType == "IR8ASUPP")//SUPPLEMENTARY
            {
                fileName = GetSuppTemplateFile();
                dataSet = LoadDataSupplementary(fileName, adt);
            }

            if (ReportType == "IR8AGRANDTOTAL")//GRAND TOTAL COMPANY
            {
                fileName = "../../IrasIr21/IRAS_Template/GrandTotalCompany.xls";
                dataSet = LoadDataGrandTotal(fileName, adt);
            }

            if (ReportType == "IR8S")//IR8S
            {
                fileName = GetIR8SFileTemplate();
                dataSet = LoadDataIR8S(fileName, adt);
            }

            if (ReportType == "APP8B")//App 8B
            {
                fileName = GetApp8BFileTemplate();
                dataSet = LoadDataApp8B(fileName, adt);
            }

            if (ReportType == "VOL")//VOL
            {
                fileName = GetVoluntaryFile();
                // The VOL loader takes no file name; the template path from GetVoluntaryFile is
                // assigned but not passed on.
                dataSet = LoadDataVoluntaryReport(adt);

                DataTable dt = dataSet.Tables["dtCPF_CPF"];
                DataTable dt1 = new DataTable("GrandTotal");

                // Builds the grand total only when the detail table dtCPF_CPF exists and has at
                // least one row.
                if (dataSet.Tables["dtCPF_CPF"] != null && dataSet.Tables["dtCPF_CPF"].Rows.Count > 0)
                {
                    dt1 = dt.Clone();
                    // The clone keeps the detail columns; renaming it to dtGrand replaces the
                    // "GrandTotal" name given at creation.
                    dt1.TableName = "dtGrand";

                    // Compute with an empty filter sums the column over every detail row. For
                    // example, VOLEE values of 10 and 15 give F = 25 in the single dtGrand row.
                    // Columns not listed below stay null in that row.
                    double A = Convert.ToDouble(dt.Compute("Sum(CPFOWWAGE)", ""));
                    double B = Convert.ToDouble(dt.Compute("Sum(CPFAWWAGE)", ""));
                    double C = Convert.ToDouble(dt.Compute("Sum(ACTUAL_AW_PAID)", ""));
                    double D = Convert.ToDouble(dt.Compute("Sum(EMPLOYEECPF)", ""));
                    double E = Convert.ToDouble(dt.Compute("Sum(EMPLOYERCPF)", ""));
                    double F = Convert.ToDouble(dt.Compute("Sum(VOLEE)", ""));
                    double G = Convert.ToDouble(dt.Compute("Sum(VOLER)", ""));
                    double H = Convert.ToDouble(dt.Compute("Sum(VOLTOTAL)", ""));

                    DataRow row1 = dt1.NewRow();

                    row1["CPFOWWAGE"] = A;
                    row1["CPFAWWAGE"] = B;
                    row1["ACTUAL_AW_PAID"] = C;
                    row1["EMPLOYEECPF"] = D;
                    row1["EMPLOYERCPF"] = E;
                    row1["VOLEE"] = F;
                    row1["VOLER"] = G;
                    row1["VOLTOTAL"] = H;

                    dt1.Rows.Add(row1);

                    // The totals table is added next to the detail table in the same DataSet.
                    dataSet.Tables.Add(dt1);
                }
                else
                {
                    // An empty dtGrand, with the same columns when the detail table exists, is still
                    // added, so the report finds the table even when there are no detail rows.
                    dt1 = dt != null ? dt.Clone() : dt1;
                    dt1.TableName = "dtGrand";
                    dataSet.Tables.Add(dt1);
                }




            }


            if (ReportType == "PAYHIS")//Pay History Record Report
            {
                // Pay history ignores both fileName and the adapter and takes its data from
                // LoadDataPayHistory alone.
                dataSet = LoadDataPayHistory();
            }
        }
    }
}
