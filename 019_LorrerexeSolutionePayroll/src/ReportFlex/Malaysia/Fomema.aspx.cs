/*
 * Web page that produces the Fomema report from an Excel template with FlexCel and returns it as
 * an Excel or PDF download. On first load it fills the company list from the statutory service and
 * the clinic list from code category HOS. Each export button calls ExportReport, which calls
 * CreateReport. CreateReport gets the login year's data through LoadData for the selected company,
 * then fills the template with that data and with the doctor, clinic, town and sector values
 * entered on the page. The finished workbook is written to the response as an attachment.
 */
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class Fomema : EPayrollBasePage
    {
        #region Enum

        /// <summary>
        /// Selects which branch of the switch in ExportReport builds the response.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        #endregion

        #region Controls

        protected HtmlForm form1;
        protected Label lblErrUserProfileSetup;
        protected Label lblMsgUserProfileSetup;
        protected Label labCompanyAndEPF;
        protected DropDownList ddlCompany;
        protected RequiredFieldValidator rfvCompany;
        protected RadioButtonList rdoSector;
        protected TextBox txtFromDate;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected TextBox txtToDate;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected DropDownList ddlClinicCode;
        protected TextBox txtDoctorName;
        protected TextBox txtClinicName;
        protected TextBox txtTown;
        protected TextBox txtDoctorCode;
        protected TextBox txtReportDate;
        protected RegularExpressionValidator RegularExpressionValidator3;
        protected Button btnPDF;
        protected Button btnExcel;
        /// <summary>
        /// Hidden field whose value is sent back in the fileDownloadToken cookie of each export
        /// response.
        /// </summary>
        protected HtmlInputHidden TokenValue;

        #endregion

        #region Page

        protected void Page_Load(object sender, EventArgs e)
        {
            // Labels and lists are set up only on the first request, so a postback from an export
            // button does not rebind the dropdowns and reset the user's selection.
            if (!IsPostBack)
            {
                // For the TPLM customisation the company list is labelled as an EPF account list.
                // ddlCompany_DataBind makes the same check to choose which column is displayed.
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    labCompanyAndEPF.Text = "EPF Account No.";
                    rfvCompany.Text = "Choose EPF Account No.";
                }
                else
                {
                    labCompanyAndEPF.Text = "Company Name";
                    rfvCompany.Text = "Choose Company Name.";
                }

                ddlCompany_DataBind();
                ddlClinicCode_DataBind();
            }
        }

        #endregion

        #region Button

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        #endregion

        #region Control

        private void ddlCompany_DataBind()
        {
            AccessTokenDB token = GetAccessTokenDB();

            Dictionary<string, object> param_dict = new Dictionary<string, object>();
            param_dict.Add("Country", EPayrollSession.Country);
            // The company filter joins three strings in this order: the session query, the user
            // query and ReportEngine.HideWage().
            param_dict.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            IStatutoryBAL bal = new StatutoryBALClient();
            DataTable dt = bal.Statutory_Get_Various_Fields_By_Param(token, param_dict);

            // Both branches bind the same table and the same value column; only the displayed text
            // column differs. Each item's value is a '|'-separated string, and LoadData and
            // CreateReport read its fields by position.
            if (dt.Rows.Count > 0)
            {
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    ddlCompany.DataTextField = "CFundNo_CompName";
                    ddlCompany.DataValueField = "DataValueField";
                    ddlCompany.DataSource = dt;
                    ddlCompany.DataBind();
                }
                else
                {
                    ddlCompany.DataTextField = "CompName_CCode";
                    ddlCompany.DataValueField = "DataValueField";
                    ddlCompany.DataSource = dt;
                    ddlCompany.DataBind();
                }
            }

            // If exactly one company comes back, no placeholder is added, so that company is
            // already selected. If none or several come back, '-PLEASE SELECT-' with an empty
            // value is placed first.
            if (dt.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
        }

        private void ddlClinicCode_DataBind()
        {
            AccessTokenDB token = GetAccessTokenDB();

            #region Setup Codes & Data

            ICodeBAL bal = new CodeBALClient();

            Dictionary<string, object> param_dist = new Dictionary<string, object>();
            // The clinic list comes from code category HOS, showing DESC and storing CODE as the
            // value.
            param_dist.Add("Category", "HOS");

            ddlClinicCode.DataTextField = "DESC";
            ddlClinicCode.DataValueField = "CODE";
            ddlClinicCode.DataSource = bal.GetByCategory(param_dist, token);
            ddlClinicCode.DataBind();

            // A blank first entry leaves no clinic chosen by default.
            ddlClinicCode.Items.Insert(0, new ListItem(string.Empty, string.Empty));

            #endregion
        }

        #endregion

        #region FlexCel Report

        /// <summary>
        /// Loads the data before opening the template, registers the data set and the single
        /// values, and then Run merges them into xls. The filled workbook is returned for
        /// ExportReport to stream.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);

            String sFilename = GetGenerateFilename;
            using (FlexCelReport fr = new FlexCelReport())
            {
                DataSet ds = LoadData();

                xls.Open(MapPath(sFilename));
                fr.AddTable(ds);

                fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy"));
                // The company name is the item text up to the first '(', trimmed. For example,
                // 'ABC Sdn Bhd (C01)' gives 'ABC Sdn Bhd'.
                fr.SetValue("CompanyName", ddlCompany.SelectedItem.Text.Split('(')[0].ToString().Trim());
                // The registration number is the third '|' field of the item value. The empty
                // placeholder value splits into a single field, so a real company must be selected
                // before this index is read.
                fr.SetValue("RegistrationNumber", ddlCompany.SelectedValue.Split('|')[2].ToString());                
                fr.SetValue("DoctorName", txtDoctorName.Text.Trim());
                fr.SetValue("ClinicName", txtClinicName.Text.Trim());
                fr.SetValue("Town", txtTown.Text.Trim());
                fr.SetValue("DoctorCode", txtDoctorCode.Text.Trim());

                // Sets exactly one of the six sector flags to '1' and the rest to '0'. If no radio
                // item is selected, or the value is not D, S, M, E, A or C, none of the Sector
                // values are set.
                switch (rdoSector.SelectedValue) 
                {
                    case "D":                        
                        fr.SetValue("SectorD", "1");
                        fr.SetValue("SectorS", "0");
                        fr.SetValue("SectorM", "0");
                        fr.SetValue("SectorE", "0");
                        fr.SetValue("SectorA", "0");
                        fr.SetValue("SectorC", "0");
                        break;
                    case "S":
                        fr.SetValue("SectorD", "0");
                        fr.SetValue("SectorS", "1");
                        fr.SetValue("SectorM", "0");
                        fr.SetValue("SectorE", "0");
                        fr.SetValue("SectorA", "0");
                        fr.SetValue("SectorC", "0");
                        break;
                    case "M":
                        fr.SetValue("SectorD", "0");
                        fr.SetValue("SectorS", "0");
                        fr.SetValue("SectorM", "1");
                        fr.SetValue("SectorE", "0");
                        fr.SetValue("SectorA", "0");
                        fr.SetValue("SectorC", "0");
                        break;
                    case "E":
                        fr.SetValue("SectorD", "0");
                        fr.SetValue("SectorS", "0");
                        fr.SetValue("SectorM", "0");
                        fr.SetValue("SectorE", "1");
                        fr.SetValue("SectorA", "0");
                        fr.SetValue("SectorC", "0");
                        break;
                    case "A":
                        fr.SetValue("SectorD", "0");
                        fr.SetValue("SectorS", "0");
                        fr.SetValue("SectorM", "0");
                        fr.SetValue("SectorE", "0");
                        fr.SetValue("SectorA", "1");
                        fr.SetValue("SectorC", "0");
                        break;
                    case "C":
                        fr.SetValue("SectorD", "0");
                        fr.SetValue("SectorS", "0");
                        fr.SetValue("SectorM", "0");
                        fr.SetValue("SectorE", "0");
                        fr.SetValue("SectorA", "0");
                        fr.SetValue("SectorC", "1");
                        break;
                }
                
                // Run fills the opened template in place from the tables and values added above.
                fr.Run(xls);
            }
            return xls;
        }

        /// <summary>
        /// Passes GetFomema the filter, the wage-hiding settings from the session token, the
        /// company code and a date range covering the whole login year.
        /// </summary>
        private DataSet LoadData()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            // The session must hold an EPayrollToken. Otherwise the 'as' cast yields null and
            // reading its members throws.
            dict.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            dict.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);

            // The company code is the first '|' field of the selected value.
            dict.Add("CompanyCode", ddlCompany.SelectedValue.Split('|')[0].ToString());
            dict.Add("Period", LoginSession.Period);
            dict.Add("Year", LoginSession.Year);
            // The range always covers the whole login year. For Year '2024', StartDate is 1 Jan
            // 2024, and EndDate is 1 Dec 2024 plus one month minus one day, which is 31 Dec 2024.
            dict.Add("StartDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1));
            dict.Add("EndDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));

            IReportBAL bal = new ReportBALClient();
            BO.AccessTokenDB t = GetAccessTokenDB();
            DataSet ds = bal.GetFomema(dict, t);
            return ds;
        }

        /// <summary>
        /// Builds the report, writes it to a memory stream and replaces the response with the file
        /// as an attachment. Response.End stops the page, so no page markup follows the file bytes.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            using (MemoryStream outStream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        xls.Save(outStream);
                        outStream.Position = 0;
                        
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=Fomema.xlsx");
                        // Content-Length is taken from the stream, so the header matches the byte
                        // array written next.
                        Response.AddHeader("Content-Length", outStream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(outStream.ToArray());

                        // The cookie carries the hidden TokenValue back to the browser along with
                        // the download.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        
                        Response.Flush();
                        Response.End();

                        break;

                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // ExportSheet renders only the active sheet, so sheet 1 is selected
                            // before exporting.
                            xls.ActiveSheet = 1;

                            pdf.Workbook = xls;

                            pdf.BeginExport(outStream);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            outStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Fomema.pdf");
                            Response.AddHeader("Content-Length", outStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(outStream.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Template path relative to the page, resolved through MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename
        {
            get
            {
                return "Templates/Fomema.xlsx";
            }
        }
        #endregion

        #region FlexCel Assign Parameters

        /// <summary>
        /// Writes the six sector flags from its arguments in the order D, S, M, E, A, C. This is
        /// the same set of names that the switch in CreateReport fills.
        /// </summary>
        private void AssignParameters(ref FlexCelReport fr, String D, String S, String M, String E, String A, String C)
        {
            fr.SetValue("SectorD", D);
            fr.SetValue("SectorS", S);
            fr.SetValue("SectorM", M);
            fr.SetValue("SectorE", E);
            fr.SetValue("SectorA", A);
            fr.SetValue("SectorC", C);
        }

        #endregion
    }
}
