/*
 * Produces testimonial letters for a chosen period as a PDF or Excel download from a FlexCel
 * template. Every request rebuilds the access token and query filters from the session. The first
 * load also fills the period dropdown and restores the signer name from the "Testimonial" cookie.
 * Each button calls GetPageValue before ExportReport: it captures the selected period into sPeriod
 * and saves the signer name cookie. ExportReport then runs SP_Get_TestimonialLetter, spells out
 * month names in the hire and termination dates, sets the letter-level values from sPeriod and the
 * page, and streams the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared.Config;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using System.Web.Security;
using System.Web;
using System.IO;
using FlexCel.XlsAdapter;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class TestimonialLetterReport : Core.EPayrollBasePage
    {
        #region Fields
        /// <summary>
        /// Set on every request in Page_Load, because the button handlers' service calls need it.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Created only on the first load, so only BindDDLPeriod can use it.
        /// </summary>
        private Period periodObj;
        private Query query = new Query();
        PeriodBALClient periodBAL = new PeriodBALClient();
        /// <summary>
        /// Empty until GetPageValue runs. Both the stored procedure parameter and the MonthFull and
        /// Year values in ExportReport read it.
        /// </summary>
        protected string sPeriod = string.Empty;
        
        /// <summary>
        /// Written with the signer name in GetPageValue and read back by name in Page_Load on later
        /// visits.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("Testimonial");
        #endregion

        #region Main Routine
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            // Rebuilt on every request, including postbacks, so the stored procedure always gets
            // the current session's XQuery and UQuery.
            this.query.XQuery = EPayrollSession.XQuery;
            this.query.UQuery = ReportEngine.UQuery();
            if (!IsPostBack)
            {
                this.periodObj = new BO.Period();
                this.periodObj.Value = LoginSession.Period;
                this.BindDDLPeriod();

                // Prefills the signer name saved by an earlier export, if the browser sent the
                // cookie back.
                if (Request.Cookies["Testimonial"]!=null)
                    txtHRName.Text = Request.Cookies["Testimonial"].Values["signature_name"];
            }


        }
        /// <summary>
        /// Loads the periods from the period service and preselects the login period. A
        /// SelectedValue set before DataBind is applied during binding, and binding throws if that
        /// period is not in the list.
        /// </summary>
        protected void BindDDLPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new PeriodBALClient();
            periodObj.Value = LoginSession.Period;            
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.SelectedValue = LoginSession.Period;
            ddlPeriod.DataBind();


        }
        /// <summary>
        /// Must run before ExportReport. The cookie expires in a year and is marked Secure only
        /// when forms authentication requires SSL and the request is HTTPS.
        /// </summary>
        private void GetPageValue()
        {
          
            sPeriod = ddlPeriod.SelectedValue;

            mycookie.Values["signature_name"] = txtHRName.Text.ToString();
            mycookie.Expires = DateTime.Now.AddYears(1);
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }
            Response.AppendCookie(mycookie);
        }
        protected string GetCompanyName()
        {
            CompanyBALClient adp = new CompanyBALClient();

            BO.Company comp = new BO.Company();
            // The company code comes from the session token, upper-cased before the name lookup.
            comp.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();

            string sCompanyName = adp.LoadNamebyCode(comp, accesstoken);

            return sCompanyName;
        }
        /// <summary>
        /// Prefers the xlsx template if it exists on disk, otherwise falls back to xls. It returns
        /// the relative path, which ExportReport maps again.
        /// </summary>
        private string GetFileName()
        {
            string sFileName = Server.MapPath("../upload/reportflex/TestimonialLetterReport.xlsx");
            if (File.Exists(sFileName))
                sFileName = "../upload/reportflex/TestimonialLetterReport.xlsx";
            else
                sFileName = "../upload/reportflex/TestimonialLetterReport.xls";
            return sFileName;
        }
        /// <summary>
        /// Accepts a month number with or without a leading zero, or an English three-letter
        /// abbreviation (case-sensitive). It returns the full name, or the Roman numeral when roman
        /// is true. For example, "05" gives "May", or "V" with roman. Anything else gives an empty
        /// string.
        /// </summary>
        private string GetMonth(string iMonth, bool roman = false)
        {
            string szRet = string.Empty;
            switch (iMonth)
            {
                case "1":
                case "01":
                case "Jan":
                    szRet = roman ? "I" : "January";
                    break;
                case "2":
                case "02":
                case "Feb":
                    szRet = roman ? "II" : "February";
                    break;
                case "3":
                case "03":
                case "Mar":
                    szRet = roman ? "III" : "March";
                    break;
                case "4":
                case "04":
                case "Apr":
                    szRet = roman ? "IV" : "April";
                    break;
                case "5":
                case "05":
                case "May":
                    szRet = roman ? "V" : "May";
                    break;
                case "6":
                case "06":
                case "Jun":
                    szRet = roman ? "VI" : "June";
                    break;
                case "7":
                case "07":
                case "Jul":
                    szRet = roman ? "VII" : "July";
                    break;
                case "8":
                case "08":
                case "Aug":
                    szRet = roman ? "VIII" : "August";
                    break;
                case "9":
                case "09":
                case "Sep":
                    szRet = roman ? "IX" : "September";
                    break;
                case "10":
                case "Oct":
                    szRet = roman ? "X" : "October";
                    break;
                case "11":
                case "Nov":
                    szRet = roman ? "XI" : "November";
                    break;
                case "12":
                case "Dec":
                    szRet = roman ? "XII" : "December";
                    break;
                default:
                    szRet = "";
                    break;
            }
            return szRet;
        }
        /// <summary>
        /// Only the first table is processed. The first three characters of each date, for example
        /// "Mar" in "Mar 05, 2020", are replaced everywhere in that value by GetMonth's result,
        /// giving "March 05, 2020". A value shorter than three characters, such as an empty string
        /// from a null date, makes Substring throw. Characters that are not a GetMonth key are
        /// replaced by an empty string.
        /// </summary>
        private DataSet replaceMonth(DataSet ds)
        {
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                dr["HIRED_DATE"] = dr["HIRED_DATE"].ToString().Replace(dr["HIRED_DATE"].ToString().Substring(0, 3), GetMonth(dr["HIRED_DATE"].ToString().Substring(0, 3)));
                dr["TERMINATION_DATE"] = dr["TERMINATION_DATE"].ToString().Replace(dr["TERMINATION_DATE"].ToString().Substring(0, 3), GetMonth(dr["TERMINATION_DATE"].ToString().Substring(0, 3)));
            }
            return ds;
        }
        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);
            string sFile = GetFileName();
            using (FlexCelReport fr = new FlexCelReport())
            {

                // Either returns the procedure's dataset or throws; the template is opened only
                // when data is present.
                DataSet dsDS = getTestimonialLetterCustomize();
                if (dsDS != null)
                {
                    dsDS = replaceMonth(dsDS);
                    xls.Open(MapPath(sFile));
                    fr.AddTable(dsDS);
                }

                fr.SetValue("Company", GetCompanyName());
                fr.SetValue("Country", EPayrollSession.Country);
                fr.SetValue("LogoPosition", "L");
                // sPeriod must be at least four characters. For 202403, the last two characters
                // give MonthFull "III" and the first four give Year "2024".
                fr.SetValue("MonthFull", GetMonth(sPeriod.Substring(sPeriod.Length - 2), true));
                fr.SetValue("Year", sPeriod.Substring(0, 4));
                fr.SetValue("HRName", txtHRName.Text);
                // The " 0" prefix pads single-digit days, so 5 March 2024 becomes "March 05,
                // 2024".
                fr.SetValue("TodayDate", GetMonth(DateTime.Today.Month.ToString()) + (DateTime.Today.Day.ToString().Length == 1 ? " 0" : " ") + DateTime.Today.Day.ToString() + ", " + DateTime.Today.Year.ToString());

                fr.Run(xls);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The A4 page size is applied only on the PDF path.
                    FlexCel.Core.TPaperSize paperSize = FlexCel.Core.TPaperSize.A4;

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;

                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=TestimonialLetterReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Ends the request after the file is written, so no page markup
                                // follows the download.
                                Response.End();
                            }
                            break;
                        default:
                            // Rows are autofitted only for the Excel download, before saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=TestimonialLetterReport.xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }

                }
            }

        }
        #endregion

        #region Button Clicked
        /// <summary>
        /// GetPageValue must precede ExportReport so sPeriod and the cookie are set. Failures are
        /// logged and rethrown.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            try
            {
                GetPageValue();
                ExportReport(ReportFormat.Excel);
            }
            catch (Exception ex)
            {
                Log("Failed to generate Testimonial Letter Report.", ex);
                throw ex;
            }
        }
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            try
            {
                GetPageValue();
                ExportReport(ReportFormat.PDF);
            }
            catch (Exception ex)
            {
                Log("Failed to generate Testimonial Letter Report.", ex);
                throw ex;
            }
        }
        #endregion

        #region SQL Routine
        /// <summary>
        /// Opens a connection from the session DbToken and runs SP_Get_TestimonialLetter into a
        /// table named dtMain, using the period, the EMP_NO ordering, the query filters and the
        /// company code. A false result becomes an exception carrying the tracked error message.
        /// The connection is closed and disposed on every path.
        /// </summary>
        private DataSet getTestimonialLetterCustomize()
        {
            DbConnect dbCon = new DbConnect();
            try
            {
                dbCon.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                Dictionary<string, object> sParamDict = new Dictionary<string, object>();
                sParamDict.Add("@PERIOD", sPeriod.ToString());
                sParamDict.Add("@ORDERBY", "EMP_NO");
                sParamDict.Add("@XQUERY", query.XQuery);
                sParamDict.Add("@UQUERY", query.UQuery);
                sParamDict.Add("@COMPANY", EPayrollSession.sCompanyCode);
                dbCon.Timeout = 0;
                bool bRet = dbCon.ExecuteStoredProcedure("SP_Get_TestimonialLetter", "dtMain", sParamDict);
                if (!bRet) throw new Exception(ReportEngine.TrackErrMsg(dbCon.ErrMsg, "SP_Get_TestimonialLetter"));
                return dbCon.dbDataSet;
            }
            catch (Exception ex)
            {
                // Rewraps the error so that only its message reaches the caller.
                throw new Exception(ex.Message);
            }
            finally
            {
                dbCon.CloseConnection();
                dbCon.Dispose();
                dbCon = null;
            }

        }
       
        #endregion

        #region Exporting
        /// <summary>
        /// Excel is 1 and PDF is 2; ExportReport's default branch handles every value other than
        /// PDF.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1, PDF
        };
       
        #endregion Exporting
    }
}
