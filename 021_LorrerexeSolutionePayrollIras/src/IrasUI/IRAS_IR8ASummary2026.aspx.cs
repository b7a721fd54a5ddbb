/*
 * Shows the totals of one stored IRAS IR8A submission for the current company and year, and
 * exports them as a PDF or Excel report. On the first request GetData calls GetDatafromApiSummary,
 * which reads the stored record whose id is in session, fills the header labels and turns its JSON
 * into document data. GetIr8aSummary then matches each employee to an employee number and hire
 * date, builds one summary row per match and adds each figure into the instance totals. GetData
 * writes those totals into labels, keeps the rows in session under a key held in view state, and
 * binds the grid. The export buttons call ExportReport, which fills a spreadsheet template through
 * CreateReport from the session rows and the label texts. NullToDefaultConverter lets JSON nulls
 * become default values during that reading.
 */
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Newtonsoft.Json;
using ObjectLayer.BO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Api;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    /// <summary>
    /// Relies on members of the base page: the session wrappers, the shared DbConn with OpenDB and
    /// CloseDB, and MsgBoxPayroll.
    /// </summary>
    public class IRAS_IR8ASummary2026 : EPayrollBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Label lblOrgantionName;
        protected System.Web.UI.WebControls.Label lblAcknowledgement;
        protected System.Web.UI.WebControls.Label lblOrganizationID;
        protected System.Web.UI.WebControls.Label lblUserId;
        protected System.Web.UI.WebControls.Label lblBathIndicator;
        protected System.Web.UI.WebControls.Label lblBasicYear;
        protected System.Web.UI.WebControls.Label lblRevision;
        protected System.Web.UI.WebControls.Label lblNumberofRecord;
        protected System.Web.UI.WebControls.Label lblSalary;
        protected System.Web.UI.WebControls.Label lblCpf;
        protected System.Web.UI.WebControls.Label lblBonus;
        protected System.Web.UI.WebControls.Label lblDirectorFees;
        protected System.Web.UI.WebControls.Label lblOther;
        protected System.Web.UI.WebControls.Label lblDonation;
        protected System.Web.UI.WebControls.Label lblMBF;
        protected System.Web.UI.WebControls.Button btnPDF;
        protected System.Web.UI.WebControls.Button btnExcel;
        protected System.Web.UI.WebControls.GridView gvSummary;

        /// <summary>
        /// Running totals, summed only by GetIr8aSummary and formatted into labels by GetData. The
        /// exports read the labels, not these fields.
        /// </summary>
        decimal salary = 0,
            bonus = 0,
            director = 0,
            other = 0,
            cpf = 0,
            donation = 0,
            mbs = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // This entry is cleared on every load, postbacks included.
            Session["success_year_off_assessment"] = null;
            if (!IsPostBack)
            {           
                // The data is loaded only on the first request. On the PDF and Excel postbacks the
                // labels keep their text through view state, and the rows come from the session
                // entry whose key this page keeps in view state.
                GetData();
            }
           
        }
        /// <summary>
        /// Returns null after showing a message box whenever a step fails, so every caller must
        /// test for null before going on. The header labels are set here as a side effect.
        /// </summary>
        protected IrasApiDocumentData GetDatafromApiSummary()
        {         
            string year = LoginSession.Year;
            string creator = PayrollSession.sUserId;
            // A missing session value converts to 0. A value outside the short range throws.
            short apiId = Convert.ToInt16(Session["dt_summary_recordId"]);
            string uen = PayrollSession.CompanyRegistrationNumber;

            List<string> compNameList = new List<string>();


            
            IrasApiBALClient irasApi = new IrasApiBALClient();

            // The connection stays open across both queries and is closed before the error check
            // on the record lookup.
            OpenDB();
            IrasApiAdapter irapApiAdapter = new IrasApiAdapter();
            CommonAdapter commonAdapter = new CommonAdapter();

            DataTable dtCompany = new DataTable();
            if (!commonAdapter.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, uen))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Load Company Failed : " + DbConn.ErrMsg);
                return null;
            }
            // Every company row that shares the UEN is kept. For example, rows "Alpha " and "Beta"
            // show as "Alpha,Beta".
            compNameList = dtCompany.AsEnumerable().Select(compRow => compRow["COMPANYNAME"].ToString().Trim()).ToList();

            DataTable dtDocDetails = irapApiAdapter.GetIrasApiById(apiId, ref DbConn);
            CloseDB();
            // A non-empty error message left on the connection after the lookup ends the method
            // with an error box.
            if (!string.IsNullOrEmpty(DbConn.ErrMsg))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                return null;
            }

            if (dtDocDetails == null || dtDocDetails.Rows.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Cannot get details from this ID");              
                return null;
            }

            // Only the first row is used if the id matches more than one.
            DataRow dr = dtDocDetails.Rows[0];


            lblOrgantionName.Text = string.Join(",", compNameList);
            lblOrganizationID.Text = uen;
            lblBathIndicator.Text = dr["DOCUMENT_IND"].ToString();
            lblRevision.Text = dr["REVISION"].ToString();
            lblBasicYear.Text = year;
            lblUserId.Text = creator;
            

            // Without these converters, a JSON null in an int, DateTime or decimal field would
            // fail to load. With them it becomes 0 or DateTime.MinValue, so the decimal sums later
            // never meet a null.
            var jsonSettings = new JsonSerializerSettings();
            jsonSettings.Converters.Add(new NullToDefaultConverter<int>());
            jsonSettings.Converters.Add(new NullToDefaultConverter<DateTime>());
            jsonSettings.Converters.Add(new NullToDefaultConverter<decimal>());

            // deserialize from database
            IrasApiDocumentData docData;
            string documentData = dr["DOCUMENTDATA"].ToString();
            docData = JsonConvert.DeserializeObject<IrasApiDocumentData>(documentData, jsonSettings);
            if (docData != null)
            {
                // Null or empty values of these two text fields are replaced with "0". Any other
                // text is left as it is.
                foreach (var particular in docData.employeePersonalParticulars)
                {
                    particular.ir8a.exemptIncomeOrIncomeSubjectToTaxRemission = string.IsNullOrEmpty(particular.ir8a.exemptIncomeOrIncomeSubjectToTaxRemission) ? "0" : particular.ir8a.exemptIncomeOrIncomeSubjectToTaxRemission;
                    particular.ir8a.pensionRetirementBenefitsAccruedFrom1993 = string.IsNullOrEmpty(particular.ir8a.pensionRetirementBenefitsAccruedFrom1993) ? "0" : particular.ir8a.pensionRetirementBenefitsAccruedFrom1993;

                }
            }



            // For a submitted record, the same DOCUMENTDATA text is read a second time as an API
            // response to get the acknowledgement code. If it has no data part, the whole summary
            // is dropped, although the header labels are already filled.
            if (dr["SUB_STATUS"].ToString().Trim() == "Y")
            {
                // deserialize from api response
                ObjectLayer.BO.IrasApiResponseModel apiResObj = JsonConvert.DeserializeObject<ObjectLayer.BO.IrasApiResponseModel>(documentData, jsonSettings);

                if (apiResObj == null || apiResObj.data == null)
                {                   
                    MsgBoxPayroll(Page, MessageIcon.Info, "Cannot get acknowledgement code from this ID");

                    return null;
                }
                lblAcknowledgement.Text = apiResObj.data.acknowledgementCode;
            }
          

            return docData;
        }
       


        /// <summary>
        /// Builds one row for each employee whose id number is found in the employee table.
        /// Employees with no match are skipped and left out of the totals. A database error closes
        /// the connection and returns null. The totals are added onto the instance fields, not
        /// reset here.
        /// </summary>
        private List<Ir8aSummary> GetIr8aSummary(IrasApiDocumentData documentData)
        {
            List<Ir8aSummary> iRAS8ASummaryList = new List<Ir8aSummary>();
            OpenDB();

            IrasApiAdapter irapApiAdapter = new IrasApiAdapter();

            List<EmployeePersonalParticular> employeePersonalParticulars = documentData.employeePersonalParticulars;

            // The record count comes from the submission header, not from the rows built below, so
            // skipped employees still count.
            lblNumberofRecord.Text = documentData.orgAndSubmissionInfo.totalNumberIR8A.ToString();
            if (employeePersonalParticulars != null)
            {
                for (int i= 0; i < employeePersonalParticulars.Count; i++)
                {
                    DataTable dt = irapApiAdapter.GetEmpNoHiredDateByIC(employeePersonalParticulars[i].idNumber, ref DbConn);
                    if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return null;
                    }
                    else if (dt == null || dt.Rows.Count == 0) continue;
                    else
                    {
                        // The commencement date in the document wins. The stored hire date is used
                        // only when that date is null or empty.
                        var startDate = string.IsNullOrEmpty(employeePersonalParticulars[i].commencementDate)
             ? dt.Rows[0]["HIRED_DATE"].ToString().Trim()
             : employeePersonalParticulars[i].commencementDate;
                        // Each appendix flag is true only when the appendix exists and holds at
                        // least one record.
                        bool hasAp8A = employeePersonalParticulars[i].appendix8A != null &&
                                       employeePersonalParticulars[i].appendix8A.accommodationRecords != null &&
                                       employeePersonalParticulars[i].appendix8A.accommodationRecords.Count > 0;

                        bool hasAp8B = employeePersonalParticulars[i].appendix8B != null &&
                        employeePersonalParticulars[i].appendix8B.eebrRecords != null &&
                        employeePersonalParticulars[i].appendix8B.eebrRecords.Count > 0;

                        Ir8aSummary ir8aSummary = Ir8aSummary.Create(
                            employeePersonalParticulars[i].ir8a,
                            dt.Rows[0]["EMP_NO"].ToString().Trim(),
                            employeePersonalParticulars[i].idType,
                            employeePersonalParticulars[i].name,
                            startDate,
                            employeePersonalParticulars[i].cessationDate,
                            hasAp8A,
                            hasAp8B
                        );

                        iRAS8ASummaryList.Add(ir8aSummary);

                        // Each figure adds to its total. For example, salaries 3000.50 and 2000
                        // give a salary total of 5000.50.
                        salary = salary + employeePersonalParticulars[i].ir8a.salary;
                        bonus = bonus + employeePersonalParticulars[i].ir8a.bonus;
                        director = director + employeePersonalParticulars[i].ir8a.directorFees;
                        other = other + employeePersonalParticulars[i].ir8a.othersIncome;
                        cpf = cpf + employeePersonalParticulars[i].ir8a.cpfOrDesignatedFund;
                        donation = donation + employeePersonalParticulars[i].ir8a.donationsDeductedThroughSalaries;
                        mbs = mbs + employeePersonalParticulars[i].ir8a.contributionsToMosqueBuildingFund;
                    }
                }
            }
           

            CloseDB();

            return iRAS8ASummaryList;
        }

        protected void GetData()
        {
            var docData= GetDatafromApiSummary();
            if (docData == null) return;
            var iras8aList = GetIr8aSummary(docData);
            if (iras8aList == null) return;
            // A fresh key is made on each full load and kept in view state. Later postbacks of
            // this page read back their own list from session through it.
            string cacheKey = "iras_summary_ds_" + Guid.NewGuid().ToString("N");
            ViewState["iras_summary_key"] = cacheKey;
            Session[cacheKey] = iras8aList;

          
            lblSalary.Text = "$ " + salary.ToString("#,#");
            // The "#,#" format turns zero into an empty string, so these totals show "0" when
            // zero. Values are rounded to whole dollars with group separators, e.g. 12345.6
            // becomes "$ 12,346".
            lblBonus.Text = "$ " + (bonus == 0 ? "0" : bonus.ToString("#,#"));
            lblDirectorFees.Text = "$ " + (director == 0 ? "0" : director.ToString("#,#"));
            lblOther.Text = "$ " + (other == 0 ? "0" : other.ToString("#,#"));
            lblCpf.Text = "$ " + (cpf == 0 ? "0" : cpf.ToString("#,#"));
            lblDonation.Text = "$ " + (donation == 0 ? "0" : donation.ToString("#,#"));
            lblMBF.Text = "$ " + (mbs == 0 ? "0" : mbs.ToString("#,#"));



            gvSummary.DataSource = iras8aList;
            gvSummary.DataBind();
        }

        /// <summary>
        /// Returns an empty string for DBNull, blank text, DateTime's default value, or any date
        /// whose short form reads "01/01/1900". That last check depends on the current culture's
        /// short date pattern. Text that is not a date makes Convert.ToDateTime throw.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || string.IsNullOrEmpty(value.ToString().Trim()) || Convert.ToDateTime(value) == new DateTime() || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";

            return Convert.ToDateTime(value).ToShortDateString();

        }

        /// <summary>
        /// "P" sends a PDF and "E" sends an Excel file. Any other code, or a null workbook from
        /// CreateReport, sends nothing.
        /// </summary>
        public void ExportReport(string ReportType)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    //generate pdf
                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                    {
                        if (ReportType == "P")
                        {

                            TPaperSize paperSize = TPaperSize.A4;
                            pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);

                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                            // Only the active sheet is exported, so the PDF holds the first sheet
                            // alone.
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(stream);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=IR8A_Summary.pdf");
                            // The length is taken from the whole memory stream, which holds only
                            // this export.
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            // Response.End stops the rest of the request after the file is
                            // written, so the page is not rendered after the download.
                            Response.End();
                        }


                        //generate excel
                        if (ReportType == "E")
                        {
                            // Row heights are fitted to their contents across the workbook before
                            // saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=IR8A_Summary.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                        }


                    }

                }


            }
        }
        /// <summary>
        /// Opens the template, resolved relative to this page, and fills it with the row table
        /// "dtSummary" plus named values. Returns null after showing a message on any failure. Any
        /// exception is caught here, so ExportReport only sees null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                // Create the spreadsheet and a report component
                XlsFile xls = new XlsFile(true);
              

               

                string templatePath = "../IrasTemplate/FormIR8A_Summary2026.xls";

                // The path is a constant non-empty string, so the else branch runs only if that
                // constant is emptied.
                if (!string.IsNullOrEmpty(templatePath))
                {
                    xls.Open(Page.MapPath(templatePath));
                    using (FlexCelReport rep = new FlexCelReport())
                    {
                       

                        // Run the report

                        List<Ir8aSummary> ir8aSummaries = new List<Ir8aSummary>();
                        string cacheKey = ViewState["iras_summary_key"] as string;
                        // If the session entry is gone, the data is rebuilt from the database.
                        // This also refills the header labels that the values below read.
                        if (cacheKey != null && Session[cacheKey] != null)
                        {
                            ir8aSummaries = (List<Ir8aSummary>)Session[cacheKey];
                        }
                        else
                        {
                            var docData = GetDatafromApiSummary();
                            if (docData == null) return null;
                            ir8aSummaries = GetIr8aSummary(docData);
                            if (ir8aSummaries == null) return null;

                        }


                        if (ir8aSummaries != null)
                        {
                            rep.AddTable("dtSummary", ir8aSummaries);


                            rep.SetValue("ReportTitle", "IRAS Summary");
                            // The header and total values come from label texts, which on a
                            // postback are the ones restored from view state.
                            rep.SetValue("CompanyName", lblOrgantionName.Text);
                            // The current server date is split into parts without padding. For
                            // example, 5 March gives Days "5" and Months "3".
                            rep.SetValue("Days", DateTime.Now.Day.ToString());
                            rep.SetValue("Months", DateTime.Now.Month.ToString());
                            rep.SetValue("Years", DateTime.Now.Year.ToString());
                            rep.SetValue("Time", DateTime.Now.ToLongTimeString());
                            rep.SetValue("UserId", PayrollSession.sUserId);
                            rep.SetValue("TotalCount", lblNumberofRecord.Text);
                            rep.SetValue("Acknowledgement", lblAcknowledgement.Text);

                            rep.SetValue("OID", lblOrganizationID.Text);
                            rep.SetValue("BYear", lblBasicYear.Text);
                            rep.SetValue("BInc", lblBathIndicator.Text);
                            rep.SetValue("Rev", lblRevision.Text);
                            rep.SetValue("TSalary", lblSalary.Text);
                            rep.SetValue("TBonus", lblBonus.Text);
                            rep.SetValue("TDicFee", lblDirectorFees.Text);
                            rep.SetValue("TOthers", lblOther.Text);
                            rep.SetValue("TDonation", lblDonation.Text);
                            rep.SetValue("TMBF", lblMBF.Text);
                            rep.SetValue("TCpf", lblCpf.Text);

                            rep.Run(xls);

                            return xls;
                        }

                        return null;

                    }

                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }


            }
            catch (Exception ex)
            {

                // The message text is searched for the exception name. Any other failure shows its
                // own message instead.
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

        /// <summary>
        /// Exports the summary as a PDF download.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport("P");
        }

        /// <summary>
        /// Exports the summary as an Excel download.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport("E");
        }
    }



    /// <summary>
    /// A JSON converter for value types. A null token gives default(T), e.g. 0 for int or decimal
    /// and DateTime.MinValue for DateTime. Any other value goes through Convert.ChangeType with the
    /// current culture, so a string "12.5" becomes the decimal 12.5.
    /// </summary>
    public class NullToDefaultConverter<T> : JsonConverter<T>
    {
        public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return default(T); // Return default(T) if the property is null

            // For other tokens (string, number, boolean), convert them to the appropriate type
            try
            {
                // A token with no value, such as the start of an object, falls through to
                // default(T) instead of throwing.
                if (reader.Value != null)
                {
                    // Convert the value to the appropriate type
                    return (T)Convert.ChangeType(reader.Value, typeof(T));
                }
            }
            catch (FormatException ex)
            {
                // Handle the case where the value cannot be converted to the target type (e.g., string to int)
                throw new JsonSerializationException($"Invalid format for property '{reader.Path}'. " +
                    $"Expected type {typeof(T).Name}, but got value '{reader.Value}'.", ex);
            }
            catch (InvalidCastException ex)
            {
                // Format and cast failures are both rethrown as serialization errors that name the
                // JSON path and the value that failed.
                throw new JsonSerializationException($"Invalid cast for property '{reader.Path}'. " +
                    $"Expected type {typeof(T).Name}, but got value '{reader.Value}'.", ex);
            }

            return default(T); // Default fallback if value cannot be deserialized
        }

        /// <summary>
        /// Writing is not changed: the value is written as it stands, so default values are written
        /// out, not turned back into null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
        {
            // Serialize the value normally
            writer.WriteValue(value);
        }
    }

}
