/*
 * Handles the button events of a payslip report page. It exports payslips as XML, picks among the
 * PDF and slip export routines, generates or clears e-payslips, sends a Crystal report to a
 * direct-print popup, streams an error-log workbook, rewrites period labels by cycle and shows
 * buttons by user access rights. Most handlers first pass a guard, either Check() or a required
 * text box, and then call GetValue() before using the shared page fields reportUtil, periodObj,
 * cycleObj, query and accesstokenDB in ReportBALClient calls. Download handlers clear the
 * response, add a fileDownloadToken cookie carrying TokenValue, write the file and end the
 * response, so no page markup follows the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
#region
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using CrystalDecisions.Shared;
using Ionic.Zip;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.WebUtil;
using CrystalDecisions.CrystalReports.Engine;
using DataTable = System.Data.DataTable;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Bank;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Path = System.IO.Path;
using Image = iTextSharp.text.Image;
using File = System.IO.File;
using System.Text.RegularExpressions;
using Org.BouncyCastle.Crypto.Engines;

#endregion

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_SG : EPayrollBasePage
    {
        /// <summary>
        /// SecurityElement.Escape turns &lt;, &gt;, &amp;, " and ' into entity references.
        /// CreateXML applies it to names, company text and pay code descriptions, so those values
        /// can hold such characters and the XML still parses.
        /// </summary>
        private static string EscapeXml(string value)
        {
            return System.Security.SecurityElement.Escape(value);
        }
        /// <summary>
        /// Builds one Employee element for each distinct EMP_NO in HEADER. Each element holds its
        /// Header elements, then Payments, Deductions, EmployerContributions and PaySummaries,
        /// filled from the rows of the matching tables that have the same EMP_NO. When a table has
        /// no such rows, one placeholder item with empty children is written, so every section is
        /// present for every employee. The dataset must hold all five named tables, and txtPayDate
        /// must contain a date.
        /// </summary>
        private string CreateXML(DataSet dsResult)
        {
            // ToTable with distinct=true keeps one row per EMP_NO value. For example, header rows
            // for E1, E1 and E2 give two loop passes, and E1's two rows are then both found by the
            // Select below.
            DataTable dtEmp = dsResult.Tables["HEADER"].DefaultView.ToTable(true, new string[] { "EMP_NO" });
            StringBuilder sbXML = new StringBuilder();

            sbXML.Append("<?xml version=\"1.0\"?>");
            sbXML.Append("<myEarnings>");
            sbXML.Append("<Employees>");
            foreach (DataRow drEmp in dtEmp.Rows)
            {
                // The employee number is trimmed and placed between single quotes in a DataTable
                // filter expression. The same filter pattern is used below for PAYMENTS,
                // DEDUCTIONS, EMPLOYERCONTRI and PAYSUMMARY.
                DataRow[] dtHeader = dsResult.Tables["HEADER"].Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");
                if (dtHeader.Length > 0)
                {
                    // The Employee and FormType opening is written once, on the first header row,
                    // and each matching header row writes its own Header. The detail sections below
                    // are written once per employee, after all header rows.
                    for (int i = 0; i < dtHeader.Length; i++)
                    {
                        if (i == 0)
                        {
                            sbXML.Append("<Employee>");
                            sbXML.Append("<FormType FormDesc=\"Payslip\" ID=\"0\">");
                        }
                        sbXML.Append("<Header>");
                        sbXML.Append("<SAPIDLabel>PERSONNEL NUMBER:</SAPIDLabel>");
                        // Every field follows the same pattern. A column whose trimmed text is
                        // empty, including DBNull, whose ToString is empty, gives a self-closing
                        // element. Otherwise the trimmed text is written between the tags.
                        if (string.IsNullOrEmpty(dtHeader[i]["EMP_NO"].ToString().Trim()))
                            sbXML.Append("<SAPIDValue />");
                        else
                            sbXML.Append("<SAPIDValue>" + dtHeader[i]["EMP_NO"].ToString().Trim() + "</SAPIDValue>");
                        // The sequence number is the constant 00 for every header row.
                        sbXML.Append("<SequenceID>00</SequenceID>");
                        sbXML.Append("<PayPeriodLabel>PAY PERIOD:</PayPeriodLabel>");
                        if (string.IsNullOrEmpty(dtHeader[i]["START_DATE"].ToString().Trim()))
                            sbXML.Append("<PayPeriodStartValue />");
                        else
                            sbXML.Append("<PayPeriodStartValue>" + dtHeader[i]["START_DATE"].ToString().Trim() + "</PayPeriodStartValue>");
                        if (string.IsNullOrEmpty(dtHeader[i]["END_DATE"].ToString().Trim()))
                            sbXML.Append("<PayPeriodEndValue />");
                        else
                            sbXML.Append("<PayPeriodEndValue>" + dtHeader[i]["END_DATE"].ToString().Trim() + "</PayPeriodEndValue>");
                        sbXML.Append("<PayDateLabel>PAY DATE:</PayDateLabel>");
                        // The pay date comes from the text box, not from the row, so all headers
                        // in one export share it. Convert.ToDateTime parses with the current
                        // culture and the result is written as day/month/year. Text that does not
                        // parse throws here, before the try block at the end, so CreateXML does
                        // not catch that error.
                        sbXML.Append("<PayDateValue>" + Convert.ToDateTime(this.txtPayDate.Text).ToString("dd/MM/yyyy") + "</PayDateValue>");
                        sbXML.Append("<EmployeeLabel>EMPLOYEE:</EmployeeLabel>");
                        if (string.IsNullOrEmpty(dtHeader[i]["FIRST_NAME"].ToString().Trim()))
                            sbXML.Append("<EmployeeFirstName />");
                        else
                            sbXML.Append("<EmployeeFirstName>" + EscapeXml(dtHeader[i]["FIRST_NAME"].ToString().Trim()) + "</EmployeeFirstName>");
                        if (string.IsNullOrEmpty(dtHeader[i]["MIDDLE_NAME"].ToString().Trim()))
                            sbXML.Append("<EmployeeMiddleInitial />");
                        else
                            sbXML.Append("<EmployeeMiddleInitial>" + EscapeXml(dtHeader[i]["MIDDLE_NAME"].ToString().Trim()) + "</EmployeeMiddleInitial>");
                        if (string.IsNullOrEmpty(dtHeader[i]["LAST_NAME"].ToString().Trim()))
                            sbXML.Append("<EmployeeLastName />");
                        else
                            sbXML.Append("<EmployeeLastName>" + EscapeXml(dtHeader[i]["LAST_NAME"].ToString().Trim()) + "</EmployeeLastName>");
                        if (string.IsNullOrEmpty(dtHeader[i]["COMPANY_CODE"].ToString().Trim()))
                            sbXML.Append("<CompanyCode />");
                        else
                            sbXML.Append("<CompanyCode>" + EscapeXml(dtHeader[i]["COMPANY_CODE"].ToString().Trim()) + "</CompanyCode>");
                        if (string.IsNullOrEmpty(dtHeader[i]["COMPANY_NAME"].ToString().Trim()))
                            sbXML.Append("<CompanyName />");
                        else
                            sbXML.Append("<CompanyName>" + EscapeXml(dtHeader[i]["COMPANY_NAME"].ToString().Trim()) + "</CompanyName>");
                        if (string.IsNullOrEmpty(dtHeader[i]["COMPANY_ADDR"].ToString().Trim()))
                            sbXML.Append("<CompanyAddress />");
                        else
                            sbXML.Append("<CompanyAddress>" + EscapeXml(dtHeader[i]["COMPANY_ADDR"].ToString().Trim()) + "</CompanyAddress>");
                        sbXML.Append("<PersonnelAreaLabel>PERSONNEL AREA:</PersonnelAreaLabel>");
                        if (string.IsNullOrEmpty(dtHeader[i]["COMPANY_DESC"].ToString().Trim()))
                            sbXML.Append("<PersonnelAreaValue />");
                        else
                            sbXML.Append("<PersonnelAreaValue>" + EscapeXml(dtHeader[i]["COMPANY_DESC"].ToString().Trim()) + "</PersonnelAreaValue>");
                        sbXML.Append("<EmployeeGroupLabel>EMPLOYEE GROUP:</EmployeeGroupLabel>");
                        if (string.IsNullOrEmpty(dtHeader[i]["TEN_SERV_DESC"].ToString().Trim()))
                            sbXML.Append("<EmployeeGroupValue />");
                        else
                            sbXML.Append("<EmployeeGroupValue>" + EscapeXml(dtHeader[i]["TEN_SERV_DESC"].ToString().Trim()) + "</EmployeeGroupValue>");
                        sbXML.Append("<CostCenterLabel>COST CENTER:</CostCenterLabel>");
                        if (string.IsNullOrEmpty(dtHeader[i]["COST_CENTER_DESC"].ToString().Trim()))
                            sbXML.Append("<CostCenterValue />");
                        else
                            sbXML.Append("<CostCenterValue>" + EscapeXml(dtHeader[i]["COST_CENTER_DESC"].ToString().Trim()) + "</CostCenterValue>");
                        sbXML.Append("<EmployeeSubAreaLabel>SUB AREA:</EmployeeSubAreaLabel>");
                        if (string.IsNullOrEmpty(dtHeader[i]["SECTION_DESC"].ToString().Trim()))
                            sbXML.Append("<EmployeeSubAreaValue />");
                        else
                            sbXML.Append("<EmployeeSubAreaValue>" + EscapeXml(dtHeader[i]["SECTION_DESC"].ToString().Trim()) + "</EmployeeSubAreaValue>");
                        // The sub group label and value are always written empty.
                        sbXML.Append("<EmployeeSubGroupLabel />");
                        sbXML.Append("<EmployeeSubGroupValue />");
                        sbXML.Append("</Header>");
                    }
                }
                else
                {
                    // This branch writes the Employee and FormType opening itself and adds one
                    // Header whose children are all empty, so the closing tags at the end of the
                    // loop still match.
                    sbXML.Append("<Employee>");
                    sbXML.Append("<FormType FormDesc=\"Payslip\" ID=\"0\">");
                    sbXML.Append("<Header>");
                    sbXML.Append("<SAPIDLabel></SAPIDLabel>");
                    sbXML.Append("<SAPIDValue></SAPIDValue>");
                    sbXML.Append("<SequenceID></SequenceID>");
                    sbXML.Append("<PayPeriodLabel></PayPeriodLabel>");
                    sbXML.Append("<PayPeriodStartValue></PayPeriodStartValue>");
                    sbXML.Append("<PayPeriodEndValue></PayPeriodEndValue>");
                    sbXML.Append("<PayDateLabel></PayDateLabel>");
                    sbXML.Append("<PayDateValue></PayDateValue>");
                    sbXML.Append("<EmployeeLabel></EmployeeLabel>");
                    sbXML.Append("<EmployeeFirstName></EmployeeFirstName>");
                    sbXML.Append("<EmployeeMiddleInitial></EmployeeMiddleInitial>");
                    sbXML.Append("<EmployeeLastName></EmployeeLastName>");
                    sbXML.Append("<CompanyCode></CompanyCode>");
                    sbXML.Append("<CompanyName></CompanyName>");
                    sbXML.Append("<CompanyAddress></CompanyAddress>");
                    sbXML.Append("<PersonnelAreaLabel></PersonnelAreaLabel>");
                    sbXML.Append("<PersonnelAreaValue></PersonnelAreaValue>");
                    sbXML.Append("<EmployeeGroupLabel></EmployeeGroupLabel>");
                    sbXML.Append("<EmployeeGroupValue></EmployeeGroupValue>");
                    sbXML.Append("<CostCenterLabel></CostCenterLabel>");
                    sbXML.Append("<CostCenterValue></CostCenterValue>");
                    sbXML.Append("<EmployeeSubAreaLabel></EmployeeSubAreaLabel>");
                    sbXML.Append("<EmployeeSubAreaValue></EmployeeSubAreaValue>");
                    sbXML.Append("<EmployeeSubGroupLabel></EmployeeSubGroupLabel>");
                    sbXML.Append("<EmployeeSubGroupValue></EmployeeSubGroupValue>");
                    sbXML.Append("</Header>");
                }
                // The Payments wrapper opens at index 0 and closes at the last index. With three
                // rows it opens on pass 0 and closes on pass 2; with one row both happen on the
                // same pass.
                DataRow[] dtPayment = dsResult.Tables["PAYMENTS"].Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");
                if (dtPayment.Length > 0)
                {
                    for (int i = 0; i < dtPayment.Length; i++)
                    {
                        if (i == 0)
                            sbXML.Append("<Payments>");
                        sbXML.Append("<Payment>");
                        if (string.IsNullOrEmpty(dtPayment[i]["PAYCODE"].ToString().Trim()))
                            sbXML.Append("<TypeID />");
                        else
                            sbXML.Append("<TypeID>" + dtPayment[i]["PAYCODE"].ToString().Trim() + "</TypeID>");
                        if (string.IsNullOrEmpty(dtPayment[i]["PAYCODE_DESC"].ToString().Trim()))
                            sbXML.Append("<TypeDesc />");
                        else
                            sbXML.Append("<TypeDesc>" + EscapeXml(dtPayment[i]["PAYCODE_DESC"].ToString().Trim()) + "</TypeDesc>");
                        if (string.IsNullOrEmpty(dtPayment[i]["RATE"].ToString().Trim()))
                            sbXML.Append("<Rate />");
                        else
                            sbXML.Append("<Rate>" + dtPayment[i]["RATE"].ToString().Trim() + "</Rate>");
                        if (string.IsNullOrEmpty(dtPayment[i]["QUANTITY"].ToString().Trim()))
                            sbXML.Append("<Quantity />");
                        else
                            sbXML.Append("<Quantity>" + dtPayment[i]["QUANTITY"].ToString().Trim() + "</Quantity>");
                        if (string.IsNullOrEmpty(dtPayment[i]["AMOUNT"].ToString().Trim()))
                            sbXML.Append("<Amount />");
                        else
                            sbXML.Append("<Amount>" + dtPayment[i]["AMOUNT"].ToString().Trim() + "</Amount>");
                        // StaticNote is always written empty.
                        sbXML.Append("<StaticNote></StaticNote>");
                        sbXML.Append("</Payment>");
                        if (i == (dtPayment.Length - 1))
                            sbXML.Append("</Payments>");
                    }
                }
                else
                {
                    // With no payment rows, one Payment with empty children keeps the Payments
                    // section present for this employee.
                    sbXML.Append("<Payments>");
                    sbXML.Append("<Payment>");
                    sbXML.Append("<TypeID></TypeID>");
                    sbXML.Append("<TypeDesc></TypeDesc>");
                    sbXML.Append("<Rate></Rate>");
                    sbXML.Append("<Quantity></Quantity>");
                    sbXML.Append("<Amount></Amount>");
                    sbXML.Append("<StaticNote></StaticNote>");
                    sbXML.Append("</Payment>");
                    sbXML.Append("</Payments>");
                }
                // Deduction items carry only TypeID, TypeDesc and Amount, with no Rate or
                // Quantity, and use the same open-at-first, close-at-last wrapping as the
                // payments.
                DataRow[] dtDeduction = dsResult.Tables["DEDUCTIONS"].Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");
                if (dtDeduction.Length > 0)
                {
                    for (int i = 0; i < dtDeduction.Length; i++)
                    {
                        if (i == 0)
                            sbXML.Append("<Deductions>");
                        sbXML.Append("<Deduction>");
                        if (string.IsNullOrEmpty(dtDeduction[i]["PAYCODE"].ToString().Trim()))
                            sbXML.Append("<TypeID />");
                        else
                            sbXML.Append("<TypeID>" + dtDeduction[i]["PAYCODE"].ToString().Trim() + "</TypeID>");
                        if (string.IsNullOrEmpty(dtDeduction[i]["PAYCODE_DESC"].ToString().Trim()))
                            sbXML.Append("<TypeDesc />");
                        else
                            sbXML.Append("<TypeDesc>" + EscapeXml(dtDeduction[i]["PAYCODE_DESC"].ToString().Trim()) + "</TypeDesc>");
                        if (string.IsNullOrEmpty(dtDeduction[i]["AMOUNT"].ToString().Trim()))
                            sbXML.Append("<Amount />");
                        else
                            sbXML.Append("<Amount>" + dtDeduction[i]["AMOUNT"].ToString().Trim() + "</Amount>");
                        sbXML.Append("</Deduction>");
                        if (i == (dtDeduction.Length - 1))
                            sbXML.Append("</Deductions>");
                    }
                }
                else
                {
                    sbXML.Append("<Deductions>");
                    sbXML.Append("<Deduction>");
                    sbXML.Append("<TypeID></TypeID>");
                    sbXML.Append("<TypeDesc></TypeDesc>");
                    sbXML.Append("<Amount></Amount>");
                    sbXML.Append("</Deduction>");
                    sbXML.Append("</Deductions>");
                }
                // Employer contribution rows come from the EMPLOYERCONTRI table and are written in
                // the same three-field shape as the deductions.
                DataRow[] dtContri = dsResult.Tables["EMPLOYERCONTRI"].Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");
                if (dtContri.Length > 0)
                {
                    for (int i = 0; i < dtContri.Length; i++)
                    {
                        if (i == 0)
                            sbXML.Append("<EmployerContributions>");
                        sbXML.Append("<EmployerContribution>");
                        if (string.IsNullOrEmpty(dtContri[i]["PAYCODE"].ToString().Trim()))
                            sbXML.Append("<TypeID />");
                        else
                            sbXML.Append("<TypeID>" + dtContri[i]["PAYCODE"].ToString().Trim() + "</TypeID>");
                        if (string.IsNullOrEmpty(dtContri[i]["PAYCODE_DESC"].ToString().Trim()))
                            sbXML.Append("<TypeDesc />");
                        else
                            sbXML.Append("<TypeDesc>" + EscapeXml(dtContri[i]["PAYCODE_DESC"].ToString().Trim()) + "</TypeDesc>");
                        if (string.IsNullOrEmpty(dtContri[i]["AMOUNT"].ToString().Trim()))
                            sbXML.Append("<Amount />");
                        else
                            sbXML.Append("<Amount>" + dtContri[i]["AMOUNT"].ToString().Trim() + "</Amount>");
                        sbXML.Append("</EmployerContribution>");
                        if (i == (dtContri.Length - 1))
                            sbXML.Append("</EmployerContributions>");
                    }
                }
                else
                {
                    sbXML.Append("<EmployerContributions>");
                    sbXML.Append("<EmployerContribution>");
                    sbXML.Append("<TypeID></TypeID>");
                    sbXML.Append("<TypeDesc></TypeDesc>");
                    sbXML.Append("<Amount></Amount>");
                    sbXML.Append("</EmployerContribution>");
                    sbXML.Append("</EmployerContributions>");
                }
                // Pay summary rows come from the PAYSUMMARY table. An empty result again yields a
                // single empty PaySummary.
                DataRow[] dtSummary = dsResult.Tables["PAYSUMMARY"].Select("EMP_NO='" + drEmp["EMP_NO"].ToString().Trim() + "'");
                if (dtSummary.Length > 0)
                {
                    for (int i = 0; i < dtSummary.Length; i++)
                    {
                        if (i == 0)
                            sbXML.Append("<PaySummaries>");
                        sbXML.Append("<PaySummary>");
                        if (string.IsNullOrEmpty(dtSummary[i]["PAYCODE"].ToString().Trim()))
                            sbXML.Append("<TypeID />");
                        else
                            sbXML.Append("<TypeID>" + dtSummary[i]["PAYCODE"].ToString().Trim() + "</TypeID>");
                        if (string.IsNullOrEmpty(dtSummary[i]["PAYCODE_DESC"].ToString().Trim()))
                            sbXML.Append("<TypeDesc />");
                        else
                            sbXML.Append("<TypeDesc>" + EscapeXml(dtSummary[i]["PAYCODE_DESC"].ToString().Trim()) + "</TypeDesc>");
                        if (string.IsNullOrEmpty(dtSummary[i]["AMOUNT"].ToString().Trim()))
                            sbXML.Append("<Amount />");
                        else
                            sbXML.Append("<Amount>" + dtSummary[i]["AMOUNT"].ToString().Trim() + "</Amount>");
                        sbXML.Append("</PaySummary>");
                        if (i == (dtSummary.Length - 1))
                            sbXML.Append("</PaySummaries>");
                    }
                }
                else
                {
                    sbXML.Append("<PaySummaries>");
                    sbXML.Append("<PaySummary>");
                    sbXML.Append("<TypeID></TypeID>");
                    sbXML.Append("<TypeDesc></TypeDesc>");
                    sbXML.Append("<Amount></Amount>");
                    sbXML.Append("</PaySummary>");
                    sbXML.Append("</PaySummaries>");
                }
                // Closes the Employee and FormType that either header branch opened, so each
                // employee becomes one complete element whichever branch ran.
                sbXML.Append("</FormType>");
                sbXML.Append("</Employee>");
            }
            sbXML.Append("</Employees>");
            sbXML.Append("</myEarnings>");

            XDocument doc = null;
            try
            {
                // Parsing the assembled text checks that it is well-formed XML, and ToString
                // re-emits it indented. A value written unescaped that contains markup characters
                // makes the parse fail, and the whole export then returns null.
                doc = XDocument.Parse(sbXML.ToString());
                return doc.ToString();
            }
            catch (Exception ex)
            {
                // The error message box is queued on the page, and null tells btnPayslipXML_Click
                // to skip the download so the page renders and shows the message.
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false);
                return null;
            }
        }

        /// <summary>
        /// The only check is that the pay date text is not empty. CreateXML later converts that
        /// text to a date, so it must also parse.
        /// </summary>
        protected void btnPayslipXML_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtPayDate.Text))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please define Pay Date!!!", false);
            }
            else
            {
                this.GetValue();

                reportBAL = new ReportBALClient();
                // reportUtil is passed by ref, so the service call can replace the page's
                // reportUtil object. The returned DataSet goes straight into CreateXML.
                DataSet ds = reportBAL.ds_LoadPayslip_XML(ref reportUtil, periodObj, cycleObj, query, accesstokenDB);

                string sbXML = this.CreateXML(ds);
                // Null means the XML did not parse and an error box is already queued. Returning
                // here lets the normal page render show it.
                if (sbXML == null)
                    return;
                // Clearing drops any buffered page output so the download holds only the XML.
                // Response.End stops the rest of the page processing after the flush.
                Page.Response.Clear();
                Page.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Page.Response.AddHeader("Content-Disposition", "attachment; filename=Payslip.xml");
                Page.Response.ContentType = "text/xml";
                Page.Response.Write(sbXML);
                Page.Response.Flush();
                Page.Response.End();
            }
        }

        /// <summary>
        /// Chooses an export by currentPage. Payslip runs Check() and then reads the PayslipVersion
        /// setup value, trimmed and lower-cased, so "FlexCel" and "flexcel" both pick the FlexCel
        /// PDF export and anything else picks ExportPayslip. The checking report first validates
        /// its two group-by lists.
        /// </summary>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            switch (currentPage)
            {
                case CurrentPage.Payslip:
                    Core.BaseAdapter baseClass = new Core.BaseAdapter();
                    if (Check())
                    {
                        if (baseClass.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
                            ExportPayslipFlexcel("PDF");
                        else
                            ExportPayslip();
                    }
                    break;
                case CurrentPage.PayslipCheckingReport:
                    // Equal group-by selections are rejected. If both are empty, the message asks
                    // for at least one group. Otherwise they are duplicates, so A and A is
                    // refused. Different values proceed, including one empty and one set, such as
                    // "" and A.
                    if (ddlSortBy1.SelectedValue == ddlSortBy2.SelectedValue)
                    {
                        if (String.IsNullOrEmpty(ddlSortBy1.SelectedValue) && String.IsNullOrEmpty(ddlSortBy2.SelectedValue))
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Report must group by at least one.", false);
                        else
                            MsgBoxPayroll(Page, MessageIcon.Warning, "The two [Group By] fields are same! Retry!", false);
                    }
                    else
                        ExportPayslipCheckingReport();
                    break;
            }
        }

        /// <summary>
        /// Runs only after Check() passes. For the IDS company customization, both Entity1 and
        /// Entity2 need a setup value and a description. Entity1 is checked first, so when both are
        /// missing only the Entity1 message appears.
        /// </summary>
        protected void btnExportToPDFSLIP_Click(object sender, EventArgs e)
        {
            Core.BaseAdapter baseClass = new Core.BaseAdapter();
            if (Check())
            {
                if (EPayrollSession.Customize_Company == "IDS")
                {
                    if (String.IsNullOrEmpty(baseClass.LoadSetupParam("Entity1", "ePayroll")) || String.IsNullOrEmpty(baseClass.LoadSetupParamDesc("Entity1", "ePayroll")))
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Please define Entity1 Description and value in Misc Setup Page", false);
                    else if (String.IsNullOrEmpty(baseClass.LoadSetupParam("Entity2", "ePayroll")) || String.IsNullOrEmpty(baseClass.LoadSetupParamDesc("Entity2", "ePayroll")))
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Please define Entity2 Description and value in Misc Setup Page", false);
                    else
                        ExportPayslipSlipbyEMPIDIDS();
                }
                else
                {
                    ExportPayslipSlipbyEMPID();
                }

            }
        }
        /// <summary>
        /// Exports through ExportPayslipZipbyEMPIDDOR once Check() passes, with no other
        /// conditions.
        /// </summary>
        protected void btnExportToPDFSLIPDOR_Click(object sender, EventArgs e)
        {
            Core.BaseAdapter baseClass = new Core.BaseAdapter();
            if (Check())
            {
                ExportPayslipZipbyEMPIDDOR();
            }
        }

        /// <summary>
        /// Exports through ExportPayslipSlipbyEMPIDFTP once Check() passes, with no other
        /// conditions.
        /// </summary>
        protected void btnExportToPDFSLIPFLEX_Click(object sender, EventArgs e)
        {
            Core.BaseAdapter baseClass = new Core.BaseAdapter();
            if (Check())
            {
                ExportPayslipSlipbyEMPIDFTP();
            }
        }

        /// <summary>
        /// A payslip view date is required only when the session TPayslip flag is "1" and
        /// getPayslipModule() returns "T". In every other case, passing Check() is enough.
        /// </summary>
        protected void btnGeneratePayslip_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                if (EPayrollSession.TPayslip == "1" && getPayslipModule() == "T" && String.IsNullOrEmpty(txtPayViewDate.Text))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please define Payslip View Date!!!", false);
                    return;
                }
                // The flag is set before the call, so it already reads true while GenerateEPayslip
                // runs.
                isGenerateClick = true;
                GenerateEPayslip();
            }
        }

        /// <summary>
        /// Clears e-payslips for the selected period, cycle and employees. When payslips are stored
        /// in Azure, the matching blobs under the TPAYSLIP module are deleted first. ClearEPayslip
        /// is then called, and the audit entry and success message appear only when it returns
        /// true.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            GetValue();

            reportBAL = new ReportBALClient();
            // Set after GetValue(), so choosing cycle F overrides whatever EPayCycle already held.
            // The blob filter below and ClearEPayslip both see F.
            if (rdoCycle.SelectedValue == "F") { reportUtil.EPayCycle = "F"; }
            if (isSaveToAzure == "1") 
            {
                var result = azureStorageAdapter.GetListBlobNamesByModule("TPAYSLIP");
                // Blob names are split on '/' (module/period/cycle/file, as the payslip pages store
                // them): segment 1 must equal the period and segment 2 the cycle.
                var updatedResult = result.FindAll(name => name.Split('/')[1] == periodObj.Value && name.Split('/')[2] == reportUtil.EPayCycle); // FOR CYCLE

                // FOR EMP
                List<string> selectedEmpList = reportUtil.EmpNo.Split(new string[] { "','" }, StringSplitOptions.None).ToList();
                // Contains is a substring test, so employee 12 also selects a blob whose name
                // contains 123. An empty EmpNo splits into one empty string, which every name
                // contains, so every blob of the period and cycle is selected.
                var filteredResult = updatedResult.Where(filterName => selectedEmpList.Any(name => filterName.Contains(name))).ToList();
                foreach (var x in filteredResult)
                {
                    // ErrorMessage is checked after each delete. The first failure shows the error
                    // and returns, so blobs already deleted stay deleted and ClearEPayslip is not
                    // called.
                    azureStorageAdapter.DeleteBlob(x);
                    if (azureStorageAdapter.ErrorMessage != "")
                    {
                        MsgBox.ErrPrompt(Page, azureStorageAdapter.ErrorMessage);
                        return;
                    }
                }
            }
            // When ClearEPayslip returns false, this handler shows no message.
            bool flag = reportBAL.ClearEPayslip(reportUtil, periodObj, query, accesstokenDB);
            if (flag)
            {
                AuditTrail("DELETE", "Clear The E-Payslip", "CLEAR E-PAYSLIP RUN");
                MsgBoxPayroll(Page, MessageIcon.Success, "Clear E-Payslip Process Completed.", false);
            }
        }

        /// <summary>
        /// Clears the session report key first, so a report from an earlier print is never handed
        /// to the popup. A printer name must be set in the session. Errors are reported through
        /// reportUtil.Remarks after LoadData().
        /// </summary>
        protected void btnPrintPayslip_Click(object sender, EventArgs e)
        {
            Session["crViewerParam_DirectPrint"] = null;
            if (EPayrollSession.sPrinterName.Trim() == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid printer name.\r\nPlease contact Support to configure printer name.", false);
                return;
            }

            string recNo = string.Empty;
            string iqSql = string.Empty;

            DataSet ds = LoadData();
            // A non-empty Remarks means the load failed. Text with a pipe is split, so "X|Y"
            // passes X and Y to TrackErrMsg. Text without one is shown as it is.
            if (reportUtil.Remarks != "")
            {
                string[] strArr = reportUtil.Remarks.Split('|');
                var msg = strArr.Length > 1 ? ReportEngine.TrackErrMsg(strArr[0], strArr[1]) : reportUtil.Remarks;
                MsgBoxPayroll(Page, MessageIcon.Error, msg, false);
            }
            else
            {
                // Printing needs at least one dtEmployee row. CrystalReportSetting receives the
                // data on the new document before any section objects are changed.
                if (ds.Tables["dtEmployee"].Rows.Count > 0)
                {
                    rpt = new ReportDocument();
                    CrystalReportSetting(ds);

                    // With item lines unchecked, the lineAllow and lineDeduct objects are
                    // suppressed. For ZENNETOR that is in main Section3 plus Line8 of the
                    // Reimbursement subreport. For A4 it is inside the Contents subreport, and for
                    // other sizes in main Section3, since each layout keeps them in a different
                    // place.
                    if (!chkItemLine.Checked)
                    {
                        if (EPayrollSession.Customize_Company == "ZENNETOR")
                        {
                            rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                            rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;
                            var rptReimbursement = rpt.OpenSubreport("Reimbursement");
                            rptReimbursement.ReportDefinition.Sections["DetailSection1"].ReportObjects["Line8"].ObjectFormat.EnableSuppress = true;
                        }
                        else
                        { 
                            if (ddlSize.SelectedValue == "A4")
                            {
                                var rptContent = rpt.OpenSubreport("Contents");
                                rptContent.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                                rptContent.ReportDefinition.Sections["DetailSection1"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;
                            }
                            else
                            {
                                rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineAllow"].ObjectFormat.EnableSuppress = true;
                                rpt.ReportDefinition.Sections["Section3"].ReportObjects["lineDeduct"].ObjectFormat.EnableSuppress = true;
                            }
                        }
                    }

                    this.OpenDB();
                    int intPeriod = 0;
                    // Counts P_HTRX rows for the login period. A null period becomes empty text,
                    // and single quotes are doubled before the value goes into the SQL literal.
                    DbConn.ExecuteScalar("SELECT COUNT(*) AS RECNO FROM P_HTRX WHERE PERIOD='" + (LoginSession.Period ?? string.Empty).Replace("'", "''") + "'", false, ref intPeriod);
                    // Zero rows means the period has no processed transactions, so the report is
                    // not handed to the print popup.
                    if (intPeriod <= 0)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Period not process yet!!!", false);
                    }
                    else
                    {
                        // The report and paper size are stored in the session before the
                        // CrViewerDirectPrint.aspx popup is opened.
                        Session["crViewerParam_DirectPrint"] = rpt;
                        Session["cr_direct_print_papersize"] = ddlSize.SelectedValue;
                        ShowDialogPopup(Page, "CrViewerDirectPrint.aspx", true);
                    }
                    // The connection is closed on both branches. Clearing rpt drops only the page
                    // field; the session entry still references the document.
                    this.CloseDB();
                    rpt = null;
                }
                else
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No Data.", false);
            }
        }

        /// <summary>
        /// Acts only when a Result table exists and has rows; otherwise it returns without output.
        /// The whole dataset fills the ErrorLogReport2.xls template along with a title, the user
        /// id, today's day, month and year and the current time. The result is autofitted, saved to
        /// memory as xlsx and streamed as ErrorLog.xlsx.
        /// </summary>
        public void CheckGroupALW(DataSet ds)
        {
            if (ds.Tables.Contains("Result") && ds.Tables["Result"].Rows.Count > 0)
            {
                using (FlexCelReport fr = new FlexCelReport())
                {
                    XlsFile xls = new XlsFile(true);
                    xls.Open(MapPath("../upload/reportflex/ErrorLogReport2.xls"));
                    fr.AddTable(ds);
                    fr.SetValue("Header", "PAYSLIP ERROR LOG REPORT");
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    fr.Run(xls);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        // The stream is rewound after saving. Content-Length is taken from the
                        // stream length, which matches the ToArray bytes written below.
                        xls.Save(ms, TFileFormats.Xlsx);
                        ms.Position = 0;
                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=ErrorLog.xlsx");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }
        /// <summary>
        /// Rewrites PERIOD in place on each dtEmployee row, using the original text for every test,
        /// so more than one rule can fire and the later assignment wins. With cycle W, P1 becomes
        /// WKW P1. With cycle B, P1 first becomes WKB P1 and then BONUS P1. With cycle B, BONUS -
        /// P1 stays unchanged.
        /// </summary>
        public void checkCycles(DataSet ds)
        {
            if (ds.Tables.Contains("dtEmployee") && ds.Tables["dtEmployee"].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables["dtEmployee"].Rows)
                {
                    string periodDesc = row["PERIOD"].ToString().Trim();
                    // Define the list of possible substrings
                    List<string> substrings = new List<string> { "END", "MID", "BONUS", "SPE", "FULL" };
                    // Check if any of the substrings exist in periodDesc
                    bool containsAny = substrings.Any(sub => periodDesc.Contains(sub));
                    // Contains is case-sensitive, so a lower-case period keyword does not count
                    // and the WK prefix is added.
                    if (!containsAny) { row["PERIOD"] = "WK" + rdoCycle.SelectedValue + " " + periodDesc; }
                    if (rdoCycle.SelectedValue == "B" && !periodDesc.Contains("BONUS -")) 
                    { 
                        row["PERIOD"] = "BONUS " + periodDesc; 
                    }
                    if (rdoCycle.SelectedValue == "S" && !periodDesc.Contains("SPE -"))
                    {
                        row["PERIOD"] = "SPE " + periodDesc;
                    }
                }
            }
        }
        /// <summary>
        /// Hides the seven action buttons first, so a user with no matching rights sees none of
        /// them. A button is shown only when the access table's first row for its node has
        /// ALLOW_VIEW equal to T. The API status button also needs isPayslipApi to be "1".
        /// </summary>
        private void UserAccess()
        {
            DataTable dtAccess = EPayrollSession.dtUserAccess;
            DataView dv = new DataView(dtAccess);

            string strSql = string.Empty;
            string strEmp = string.Empty;

            // Hide All buttons first
            btnExportToPDF.Visible = false;
            // Buttons are shown only inside the rights checks below, and nothing shows them again
            // in this method, so these settings hold unless a right is found.
            btnPrintPayslip.Visible = false;
            btnPayslipPass.Visible = false;
            btnGeneratePayslip.Visible = false;
            btnEmpPopup.Visible = false;
            btnClear.Visible = false;
            btnPopupApiStatus.Visible = false;

            // Check whether User have the right to access then show the button
            dv.RowFilter = "PARENT_ID = '10000081'";
            // Each later RowFilter replaces this parent filter rather than adding to it. So the
            // parent check only decides whether any node lookup happens, and the node rows are
            // then searched across the whole access table.
            if (dv != null && dv.Count > 0)
            {
                // Download PAYSLIP Button (NODE_ID = 100080)
                dv.RowFilter = "NODE_ID = '100080'";
                if (dv != null && dv.Count > 0)
                {
                    // Only dv[0] is read, so when several rows match a node, the first row in view
                    // order decides.
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnExportToPDF.Visible = true;
                }

                // Print PAYSLIP Button (NODE_ID = 100081)
                dv.RowFilter = "NODE_ID = '100081'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnPrintPayslip.Visible = true;
                }

                // Password-Protected PDF Button (NODE_ID = 100082)
                dv.RowFilter = "NODE_ID = '100082'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnPayslipPass.Visible = true;
                }

                // Generate E-PAYSLIP Button (NODE_ID = 100083)
                dv.RowFilter = "NODE_ID = '100083'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnGeneratePayslip.Visible = true;
                }

                // Employee Button (NODE_ID = 100084)
                dv.RowFilter = "NODE_ID = '100084'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnEmpPopup.Visible = true;
                }

                // Clear Button (NODE_ID = 100085)
                dv.RowFilter = "NODE_ID = '100085'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                        btnClear.Visible = true;
                }

                // Payslip API Status (NODE_ID = 100086)
                dv.RowFilter = "NODE_ID = '100086'";
                if (dv != null && dv.Count > 0)
                {
                    // Besides the right, the page-level isPayslipApi setting must be "1"; with the
                    // right but the setting off, the button stays hidden.
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T" && isPayslipApi == "1")
                        btnPopupApiStatus.Visible = true;
                }
            }
        }
    }
}
