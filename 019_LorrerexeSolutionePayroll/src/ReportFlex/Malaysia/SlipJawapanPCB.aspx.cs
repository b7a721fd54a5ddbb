/*
 * Produces a tax slip report from an Excel template for the income tax account chosen in
 * ddlCompanyAndEPF and the login year, and sends it as a PDF download. It can also store a
 * separate PDF for each row of the Report table in the TEASLIP table. Page_Load fills the account
 * list and the printing date on first load, and btnGenerateReport_Click runs ExportReport, then
 * CreateReport, then LoadData. btnGenerateEA_Click works only when the login month is 12; it
 * reuses LoadData and the CreateReport overload that takes a DataSet to render each employee on
 * their own. Three static web methods let client script read, save and delete SLIPJWP records
 * through the income tax report service, and each builds its own access token from session values.
 */
using System;
using System.Data;
using System.Web;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using System.IO;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class SlipJawapanPCB : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {

        #region Class Properties

        /// <summary>
        /// Template path relative to this page, resolved by MapPath in both CreateReport overloads.
        /// </summary>
        string GetGenerateFilename
        {
            get
            {
                return "Templates/SlipJawapanPCB.xlsx";
            }
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// Chooses the branch in ExportReport; the button handler in this page passes PDF.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        };

        #endregion

        #region Page Load

        protected void Page_Load(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter tbAdapter = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            // Checked on every request, postbacks included. The EA button is made visible only
            // when the e_ea setup value for ePayroll is "1"; otherwise it keeps whatever
            // visibility the markup gives it.
            if (tbAdapter.LoadSetupParam("e_ea", "ePayroll") == "1")
            {
                btnGenerateEA.Visible = true;
            }

            AccessRight("13380", hdnAccessRight);
            // First load only: the labels, the account list and the default printing date are set
            // here, so later postbacks keep the user's selection and any edited date.
            if (!IsPostBack)
            {
                labPeriod.Text = LoginSession.Period;

                DateTime dtToday = DateTime.Today;

                labCompanyAndEPF.Text = "Income Tax Account No.";
                rfvCompanyAndEPF.Text = "Choose Income Tax Account No.";
                ddlCompanyAndEPF_DataBind();
                labPrintingDate.Text = "Printing Date";
                // Defaults to today in dd/MM/yyyy. CreateReport passes this text to the template
                // unchanged, so whatever the user types is printed as is.
                txtPrintDate.Text = dtToday.ToString("dd/MM/yyyy");
            }
            JqueryConfirmDialog(85);
        }       

        #endregion

        #region Custom method

        /// <summary>
        /// Static page method called from client script, so there is no page instance. The access
        /// token is filled field by field from session values before the SLIPJWP list is handed to
        /// the service.
        /// </summary>
        [WebMethod]
        public static void btnSaveReceipt_Click(List<SLIPJWP> lstSLIPJWP)
        {
            AccessTokenDB acc = new AccessTokenDB();
            
            acc.SqlServer = EPayrollSession.SqlServerName;
            acc.CompanyKey = LoginSession.Company;
            acc.User = EPayrollSession.Empno;
            
            acc.IsEncrypt = EPayrollSession.IsEncrypt;
            acc.LoginCountry = EPayrollSession.Country;

            acc.LoginProfile = EPayrollSession.sProfileID;
            acc.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL adap = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            adap.SaveSLIPJWP(lstSLIPJWP, acc);

        }

        /// <summary>
        /// Builds the token the same way as btnSaveReceipt_Click and passes the client's parameter
        /// dictionary to the service unchanged.
        /// </summary>
        [WebMethod]
        public static void DeleteSLIPJWP(Dictionary<string, object> param)
        {
            AccessTokenDB acc = new AccessTokenDB();
            
            acc.SqlServer = EPayrollSession.SqlServerName;
            acc.CompanyKey = LoginSession.Company;
            acc.User = EPayrollSession.Empno;
            
            acc.IsEncrypt = EPayrollSession.IsEncrypt;
            acc.LoginCountry = EPayrollSession.Country;

            acc.LoginProfile = EPayrollSession.sProfileID;
            acc.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL adap = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            adap.DeleteSLIPJWP(param, acc);
        }

        #endregion

        #region Event

        protected void btnGenerateReport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnGenerateEA_Click(object sender, EventArgs e)
        {
            // Only a login month of 12 proceeds. Any other month shows an info message and writes
            // nothing.
            if (Convert.ToInt16(LoginSession.Month) == 12)
            {
                bool isSaveSuccess = true;
                // Fetches the Report, Address and SLIPJWP tables once for the chosen account; the
                // loop below slices out one employee at a time.
                DataSet ds = LoadData();
                // The stored period is always December of the login year, so year 2023 gives
                // 202312, the same value LoadData sends as Period2.
                string sPeriod = LoginSession.Year + "12";
                string sCompanyCode = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

                // Each Report row produces one PDF and one TEASLIP write. An employee with several
                // rows is rendered and written once per row, each time with all of that employee's
                // rows.
                foreach (DataRow dr in (ds.Tables["Report"]).Rows)
                {
                    DataSet reportds = new DataSet();
                    DataTable SLIPJWPDT = new DataTable();
                    DataTable ReportDT = new DataTable();
                    DataTable AddressDT = new DataTable();

                    // Filters Report down to this employee, and CopyToDataTable puts the rows into
                    // a new table renamed Report, so the template sees only them. Address and
                    // SLIPJWP are copied whole, because a DataTable can belong to only one
                    // DataSet.
                    ReportDT = (ds.Tables["Report"].Select("EMP_NO = '" + dr["EMP_NO"]?.ToString() + "'")).CopyToDataTable();
                    ReportDT.TableName = "Report";

                    AddressDT = ds.Tables["Address"].Copy();
                    AddressDT.TableName = "Address";

                    SLIPJWPDT = ds.Tables["SLIPJWP"].Copy();
                    SLIPJWPDT.TableName = "SLIPJWP";


                    reportds.Tables.Add(SLIPJWPDT);
                    reportds.Tables.Add(ReportDT);
                    reportds.Tables.Add(AddressDT);                    

                    // This overload takes the prepared DataSet and stamps the current date and
                    // time instead of txtPrintDate.
                    ExcelFile excelFile = CreateReport(reportds);
                    using (MemoryStream aStream = new MemoryStream())
                    {
                        using (FlexCelPdfExport aPDF = new FlexCelPdfExport())
                        {
                            excelFile.ActiveSheet = 1;
                            aPDF.Workbook = excelFile;
                            aPDF.BeginExport(aStream);
                            // ExportSheet renders only the active sheet, which was set to 1 just
                            // above.
                            aPDF.ExportSheet(); 
                            aPDF.EndExport();
                            aStream.Position = 0;
                            byte[] byteInfo = aStream.ToArray(); // loads your pdf to byte[]

                            // The PDF bytes are turned into a hex literal written straight into
                            // the SQL text. BitConverter gives "0A-FF" for bytes 0A and FF, and
                            // removing the dashes yields 0x0AFF, which SQL Server reads as a
                            // binary value.
                            Stream stream = new MemoryStream(aStream.ToArray()); //copies the byte[] into a stream
                            BinaryReader br = new BinaryReader(stream);
                            byte[] PDFData = br.ReadBytes((int)stream.Length);
                            var stringBytes = "0x" + BitConverter.ToString(PDFData).Replace("-", string.Empty);   //Binary data in Hex String
                            
                            // The connection is opened and closed around each employee's
                            // statement. A false result from one write clears isSaveSuccess, but
                            // the loop carries on with the rest.
                            base.OpenDB();
                            // If a row keyed by employee, period and cycle E exists, its TSLIPJWP
                            // column is updated; otherwise a 14-value row is inserted with the PDF
                            // as the ninth value. Because the INSERT names no columns, it depends
                            // on the table's column order. Single quotes in the values are doubled
                            // so the literals stay intact.
                            string sSQL = "IF EXISTS (SELECT * FROM TEASLIP where EMPNO='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "' and PERIOD='" + sPeriod.Replace("'", "''") + "' and CYCLE='E' ) \r\n " +
                                "BEGIN \r\n UPDATE TEASLIP SET \r\n " +
                                "TSLIPJWP = " + stringBytes + "\r\n " +
                                "WHERE EMPNO = '" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "' and PERIOD = '" + sPeriod.Replace("'", "''") + "' and CYCLE = 'E' \r\n END \r\n " +
                                "ELSE \r\n BEGIN \r\n INSERT INTO TEASLIP VALUES(" +
                                "'" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "','" + sPeriod.Replace("'", "''") + "', 'E', '','','', '" + Convert.ToString(EPayrollSession.sUserId).Replace("'", "''") + "'," +
                                "'', " + stringBytes + " ,'','','','','') \r\n END ";
                            isSaveSuccess &= DbConn.ExecuteNonQuery(sSQL, false);
                            base.CloseDB();
                        }
                    }
                }
                // Reports a single result for the whole run, which is success only if every write
                // returned true. With no Report rows it still reports success.
                if (isSaveSuccess)
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, "Generate Successfully.", false);
                else
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, "Generate Failed.", false);
            }
            else
            {
                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Info, "You can only generate E-EA in December.", false);
            }

            
        }


        /// <summary>
        /// Builds the token as the other web methods do and returns the service's string result to
        /// client script unchanged.
        /// </summary>
        [WebMethod]
        public static string SLIPJWP_Get(Dictionary<string, object> param)
        {
            AccessTokenDB acc = new AccessTokenDB();
            
            acc.SqlServer = EPayrollSession.SqlServerName;
            acc.CompanyKey = LoginSession.Company;
            acc.User = EPayrollSession.Empno;
            
            acc.IsEncrypt = EPayrollSession.IsEncrypt;
            acc.LoginCountry = EPayrollSession.Country;

            acc.LoginProfile = EPayrollSession.sProfileID;
            acc.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL adap = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            return adap.GetSLIPJWP(param, acc);

        }

        #endregion

        #region Export & Create Report

        /// <summary>
        /// The template gets Year from the login, PrintDate from the text box, and FORM_E and
        /// CompanyName as character arrays taken from the fourth and second '|'-separated fields of
        /// the account value.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile aExcelFile = new XlsFile(true);

            string strGenerateFilename = GetGenerateFilename;

            using (FlexCelReport fr = new FlexCelReport())
            {
                using (DataSet data = LoadData())
                {
                    aExcelFile.Open(MapPath(strGenerateFilename));
                    fr.AddTable(data);
                }
                fr.SetValue("Year", LoginSession.Year);
                fr.SetValue("PrintDate", txtPrintDate.Text);
                // Index 3 needs at least four '|'-separated fields. The empty placeholder has only
                // one, so this throws unless rfvCompanyAndEPF stopped the post.
                fr.SetValue("FORM_E", ddlCompanyAndEPF.SelectedValue.Split('|')[3].ToCharArray());
                fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1].ToCharArray());
                fr.Run(aExcelFile);

                return aExcelFile;
            }
        }

        /// <summary>
        /// Uses the same template and values as CreateReport(), but takes a DataSet prepared by the
        /// caller and prints the current time in dd/MM/yyyy hh:mm tt, a 12-hour clock with AM/PM.
        /// </summary>
        private ExcelFile CreateReport(DataSet ds)
        {
            XlsFile aExcelFile = new XlsFile(true);

            string strGenerateFilename = GetGenerateFilename;

            using (FlexCelReport fr = new FlexCelReport())
            {
                aExcelFile.Open(MapPath(strGenerateFilename));
                fr.AddTable(ds);
                
                fr.SetValue("Year", LoginSession.Year);
                fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));
                fr.SetValue("FORM_E", ddlCompanyAndEPF.SelectedValue.Split('|')[3].ToCharArray());
                fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1].ToCharArray());
                fr.Run(aExcelFile);

                return aExcelFile;
            }
        }

        /// <summary>
        /// Asks for the whole login year: Period1 and Period2 are January and December of
        /// LoginSession.Year, so 2023 gives 202301 and 202312. The company code is sent under two
        /// keys, ER_INCO_NO is the account value's fourth field, and the three PAYCODE keys are
        /// sent empty.
        /// </summary>
        private DataSet LoadData()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery() + Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage());
            param.Add("YEAR", LoginSession.Year);
            param.Add("LoginYear", LoginSession.Year);
            param.Add("LoginPeriod", LoginSession.Period);
            param.Add("Period1", LoginSession.Year + "01");
            param.Add("Period2", LoginSession.Year + "12");

            param.Add("COMPANYCODE", ddlCompanyAndEPF.SelectedValue.Split('|')[0].ToString());
            param.Add("COMPANY_CODE", ddlCompanyAndEPF.SelectedValue.Split('|')[0].ToString ());
            param.Add("PAYCODE", string.Empty);
            param.Add("PAYCODE1", string.Empty);
            param.Add("PAYCODE2", string.Empty);
            param.Add("ER_INCO_NO", ddlCompanyAndEPF.SelectedValue.Split('|')[3].ToString());

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL adap = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB acc = GetAccessTokenDB();
            DataSet DT = adap.PrepareReportForSlipJawapanPCB(param, acc);
            return DT;
        }

        /// <summary>
        /// Builds the report once and replaces the response with it as an attachment. The Excel
        /// branch saves the workbook as filled, and the PDF branch renders only the first sheet.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile aExcelFile = CreateReport();

            using (MemoryStream aStream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        {
                            aExcelFile.Save(aStream);
                            aStream.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=SlipJawapanPCB.xlsx");
                            Response.AddHeader("Content-Length", aStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(aStream.ToArray());

                            // The cookie returns the posted TokenValue field with the file, and
                            // Response.End then ends the request so the page never renders.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                        break;
                    case ReportFormat.PDF:
                        {
                            using (FlexCelPdfExport aPDF = new FlexCelPdfExport())
                            {
                                aExcelFile.ActiveSheet = 1;
                                aPDF.Workbook = aExcelFile;
                                aPDF.BeginExport(aStream);
                                aPDF.ExportSheet();
                                aPDF.EndExport();
                                aStream.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=SlipJawapanPCB.pdf");
                                Response.AddHeader("Content-Length", aStream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(aStream.ToArray());

                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Binds the same statutory service rows as an account list showing FormE_CompName. Each
        /// value is a '|'-separated string read by index elsewhere: 0 gives the company code, 1 the
        /// CompanyName value, and 3 FORM_E and ER_INCO_NO.
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB acc = GetAccessTokenDB();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery() + Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage());

            Lorrerex.eSolution.ePayroll.StatutoryService.IStatutoryBAL adp = new Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient();
            DataTable dt = adp.Statutory_Get_Various_Fields_By_Param(acc, param);
            
            if (dt.Rows.Count != 0)
            {
                ddlCompanyAndEPF.DataTextField = "FormE_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dt;
                ddlCompanyAndEPF.DataBind();
            }               
            // The placeholder is added unless exactly one account came back, so a single account
            // stays selected and an empty list keeps only the placeholder.
            if (dt.Rows.Count != 1)
            {
                ddlCompanyAndEPF.Items.Insert (0, new ListItem("-PLEASE SELECT-", ""));    
            }            
        }

    }
}
