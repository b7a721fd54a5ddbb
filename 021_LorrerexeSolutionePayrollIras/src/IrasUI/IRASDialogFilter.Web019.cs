using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    /// <summary>
    /// The print button of the form print dialog, which the older copy of this page (019 IrasIr21
    /// IRASDialogFilter.GenerateEIras) holds and this one lacks: it loads the chosen form (ProcessEngine) and exports
    /// the filled template as a PDF.
    /// </summary>
    public partial class IRASDialogFilter : IrasBasePage
    {
        /// <summary>
        /// Builds the workbook for item.sPARAM and exports it under the matching name. The checks
        /// are separate ifs, so only the one for the current code runs. For an unlisted code, xls
        /// keeps whatever value it already had and the export name is empty.
        /// </summary>
        protected void ProcessPDFEngine(DataSet ds)
        {
            string strSoftRef = string.Empty;
            if (item.sPARAM == "A")
            {
                xls = CreateReport_Appendix_8A(ds);
                strSoftRef = "Appendix8A";
            }
            if (item.sPARAM == "EXCESS")
            {
                xls = CreateReportExcessReport(ds);
                strSoftRef = "Excess/Short Report";
            }
            if (item.sPARAM == "IR8A")
            {
                xls = CreateReportIR8A(ds);
                strSoftRef = "IR8A";
            }
            if (item.sPARAM == "IR8ACHECK")
            {
                xls = CreateReportIR8ACHECK(ds);
                strSoftRef = "FormIR8ECheckingReport";
            }
            if (item.sPARAM == "IR8ASUPP")
            {
                xls = CreateReportSupplemetary(ds);
                strSoftRef = "IR8ESupplementary";
            }
            if (item.sPARAM == "IR8AGRANDTOTAL")
            {
                xls = CreateIR8AGrandTotal(ds);
                strSoftRef = "GrandTotalForCompany";
            }
            if (item.sPARAM == "APP8B")
            {
                xls = CreateReportApp8B(ds);
                strSoftRef = "APP8B";
            }
            if (item.sPARAM == "VOL")
            {
                xls = CreateReportVoluntaryReport(ds);
                strSoftRef = "VoluntaryReport";
            }
            if (item.sPARAM == "PAYHIS")
            {
                xls = CreatePayHistory(ds);
                strSoftRef = "PayHistory";
            }
            if (item.sPARAM == "IRASCHECKLIST")
            {
                xls = CreateIrasCheckList(ds);
                strSoftRef = "IrasCheckList";
            }

            // strSoftRef is the name the export is given.
            ExportToPDF(xls, strSoftRef);
        }

        /// <summary>
        /// Builds the selected report and exports it as a PDF instead of storing it for submission.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            try
            {
                string strWhere = string.Empty;

                if (txtPrintDate.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Print Date cannot be blank.", false);
                    return;
                }

                // The hidden field value "T" switches electronic submission mode back on for this
                // export. Any other value leaves it off.
                chkEIrasV = false;
                if (hfIsGenEIrs.Value == "T")
                {
                    chkEIrasV = true;
                }

                // PDF export never runs as an electronic submission.
                item.IsESubmission = false;

                BaseAdapter BaseAdap = new BaseAdapter();
                item.IsA8BPagingDisabled = BaseAdap.LoadSetupParam("A8B_NoPaging", "ePayroll").Trim() == "1" ? true : false;

                IRAS_REPORT Irasadap = new IRAS_REPORT();
                string strCompanyName = string.Empty;

                base.OpenDB();
                // Tables left from an earlier request are cleared before the company lookup fills
                // the data set.
                DbConn.dbDataSet.Clear();

                if (!Irasadap.GetCompanyNameByCode(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.IsMcoVersion ? item.sRCBNo : "", ref strCompanyName))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    base.CloseDB();
                    return;
                }
                else
                {
                    item.sCompanyName = strCompanyName;
                }

                DataSet ds = new DataSet();
                if (item.sPARAM == "PAYHIS")
                {
                    base.OpenDB();
                    if (PayrollSession.Country == "SINGAPORE" || PayrollSession.Country == "MALAYSIA")
                    {
                        Dictionary<string, string> tables = new Dictionary<string, string>();
                        tables.Add("PPARA_RD", "PPARA_RD");

                        string strMsg = string.Empty;
                        if (!ReportEngine.AreTableAndDataExists(tables, ref strMsg, ref DbConn))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, strMsg.ToString(), false);
                            return;
                        }
                    }
                    // PAYHIS runs the engine once for all employees and exports a single PDF. It
                    // is not split per employee.
                    ProcessEngine(ref ds, strWhere, Irasadap, item.sPARAM);
                    base.CloseDB();
                    ProcessPDFEngine(ds);
                }
                else
                {
                    if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                    {
                        CommonAdapter ca = new CommonAdapter();
                        DataTable dtCompany = new DataTable();
                        if (!ca.LoadCompanyByUEN(ref this.DbConn, false, ref dtCompany, PayrollSession.CompanyRegistrationNumber))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false);
                            base.CloseDB();
                            return;
                        }
                        base.CloseDB();
                        if ((dtCompany != null) && (dtCompany.Rows.Count > 0))
                        {
                            DataSet dsGen = new DataSet();
                            for (int x = 0; x < dtCompany.Rows.Count; x++)
                            {
                                base.OpenDB();

                                // Each company gets a new data set, so ProcessEngine output from
                                // the previous company is not reused.
                                ds = new DataSet();
                                item.sCompanyCode = dtCompany.Rows[x]["CODE"].ToString().Trim();

                                if (item.sPARAM != "CPF")
                                {
                                    if (!Irasadap.GetCompanyAddress(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.sYear, item.sRCBNo))
                                    {
                                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                                        base.CloseDB();
                                        return;
                                    }
                                }

                                if (!PrepareDataAndValidation())
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Validation fail.", false);
                                    base.CloseDB();
                                    return;
                                }

                                if (item.sPARAM == "CPF")
                                {
                                    RecComputVol();
                                }
                                else
                                {
                                    ProcessEngine(ref ds, strWhere, Irasadap, item.sPARAM);

                                    // The first company's schema is cloned, so the merge has
                                    // matching tables to fill. Each company's rows are then merged
                                    // into dsGen.
                                    if (dsGen.Tables.Count == 0)
                                    {
                                        dsGen = ds.Clone();
                                    }

                                    dsGen.Merge(ds, true);
                                    // Resetting the data set here keeps one company's working
                                    // tables from mixing into the next.
                                    DbConn.dbDataSet = new DataSet();

                                    ds = null;
                                }
                            }

                            // In the MCO version, rows repeated across companies are combined
                            // before the combined PDF is built.
                            if (item.IsMcoVersion)
                            {
                                dsGen = Irasadap.MergeDuplicateData(dsGen);
                            }
                            // CPF produces no PDF. Its work is done by RecComputVol inside the
                            // loop.
                            if (item.sPARAM != "CPF")
                            {
                                ProcessPDFEngine(dsGen);
                            }
                        }
                    }
                    else
                    {
                        base.OpenDB();
                        if (!Irasadap.GetCompanyAddress(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.sYear, item.IsMcoVersion ? item.sRCBNo : ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            base.CloseDB();
                            return;
                        }

                        if (!PrepareDataAndValidation())
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Validation fail.", false);
                            base.CloseDB();
                            return;
                        }

                        if (item.sPARAM == "CPF")
                        {
                            RecComputVol();
                        }
                        else
                        {
                            ds = new DataSet();
                            ProcessEngine(ref ds, strWhere, Irasadap, item.sPARAM);

                            ProcessPDFEngine(ds);
                        }
                    }
                }

                base.CloseDB();
            }
            catch (Exception ex)
            {
                if (ex.Message == "Fund Error.")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Some of system reserve fund contribution code ('CDAC',MOSQ','SINDA','EUCF','COMC') was wrongly set as Tax 99.<br>Tax line should be '0'. Please amend accordingly", false);
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
                }
            }
        }
    }
}
