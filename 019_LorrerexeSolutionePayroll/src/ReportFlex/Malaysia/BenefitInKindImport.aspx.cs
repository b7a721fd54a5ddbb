/*
 * Imports benefit-in-kind data from an uploaded Excel workbook in one of two layouts, chosen by
 * ddlImportType. btnImport_Click checks the extension, the file header, the name length and
 * characters, and the size, then calls ImportBenefitInKindMaster or ImportBenefitInKindDetail.
 * Each import first scans the first worksheet to find where the data ends; the master import also
 * type-checks every cell, collecting messages in a StringBuilder. With messages present the text
 * is sent back as a downloadable log. Otherwise the workbook is opened again, exported to a
 * DataTable named "dt" and passed to the income-tax report service with a whole-year search range.
 * The detail import first reshapes each employee row into one row per filled allowance column.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using Lorrerex.eSolution.ePayroll.Core;


namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class BenefitInKindImport : EPayrollBasePage
    {
        /// <summary>
        /// Number of master columns: 43 means indexes 0 to 42 are checked and exported.
        /// CheckTemplateForMaster treats everything from index 41 up to this value minus one as
        /// DateTime, so raising it widens that range.
        /// </summary>
        int readLastColumnForMaster = 43; //extract only up to the last column
        /// <summary>
        /// Set by CheckTemplateForDetail on each detail import, because the field is passed there
        /// as an out argument; it stays 0 until then.
        /// </summary>
        int readLastColumnForDetail = 0;
        private Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ objError = new Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ();
        protected void Page_Load(object sender, EventArgs e)
        {
            AccessRight("13530", hdnAccessRight);
            // Uses the first four characters of the login period's string form; a string shorter
            // than four characters makes Substring throw.
            hdnYear.Value = Lorrerex.WebUtil.LoginSession.Period.ToString().Substring(0, 4);
        }

        #region Events
        protected void btnImport_Click(object sender, EventArgs e)
        {
            // FileName is the client-supplied name. It is used below for the length and character
            // checks and is echoed in the alert messages.
            string uploadFile = uploadTemplate.PostedFile.FileName;
            string uploadFileExtension = Path.GetExtension(uploadTemplate.PostedFile.FileName);
            // Default limit in bytes, 10 × 1,048,576, used when no larger session limit is
            // configured.
            double dblMaxFileSize = 10485760;  // 10MB   
            double intMaxFileSize = 0;

            if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
            {
                intMaxFileSize = Math.Truncate(intMaxFileSize);
                intMaxFileSize = Convert.ToDouble(EPayrollSession.max_upload_size);
            }

            // Only a configured limit above 1 MB is used. For example, "5" gives 5 × 1,048,576 =
            // 5,242,880 bytes, while "1", "0.5" or an empty setting all fall back to the 10 MB
            // default.
            if (intMaxFileSize > 1)
            {
                intMaxFileSize = intMaxFileSize * 1048576;
            }
            else
            {
                intMaxFileSize = dblMaxFileSize; // Set to 10MB
            }


            // The comparison ignores case and surrounding spaces, so ".XLSX" passes.
            // JavaScriptStringEncode escapes the echoed extension so its quotes cannot break the
            // alert string.
            if (uploadFileExtension.Trim().ToLower() != ".xls" &&
                uploadFileExtension.Trim().ToLower() != ".xlsx"
                )
            {
                ScriptManager.RegisterStartupScript(this, typeof(System.Type), "script", "alert('File extension " + HttpUtility.JavaScriptStringEncode(uploadFileExtension) + " is not allowed!')", true);
                return;
            }
            else
            {
                //check type of file that being uploaded
                if (!ValidateUploadedFileHeader(uploadTemplate, uploadFileExtension))
                {
                    // Runs only after the extension check has passed; a false result stops the
                    // import here, before the name and size checks.
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid File Type selected!", false, null);
                    return;
                }
                else
                {
                    //check for filename length for security purpose
                    int intFileNameLength = uploadFile.Length;

                    // The length counts the extension too; 255 characters is the longest name
                    // accepted.
                    if (intFileNameLength > 255)
                    {
                        ScriptManager.RegisterStartupScript(this, typeof(System.Type), "script", "alert('File name with extension is too long." + HttpUtility.JavaScriptStringEncode(uploadFile) + "')", true);
                        return;
                    }

                    //check for File name with extension
                    System.Text.RegularExpressions.Regex invalidFileNameChars = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9? ,_-]+)\.(?!\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\.)$");
                    if (!invalidFileNameChars.IsMatch(uploadFile))
                    {
                        ScriptManager.RegisterStartupScript(this, typeof(System.Type), "script", "alert('Invalid file name.\\nOnly accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.\\n" + HttpUtility.JavaScriptStringEncode(uploadFile) + "')", true);
                        return;
                    }
                    else
                    {
                        int contentLength = uploadTemplate.PostedFile.ContentLength;
                        // ContentLength and the limit are both in bytes. In the message, the file
                        // size is divided with integer division, so a 12.5 MB file is reported as
                        // 12.
                        if (contentLength > intMaxFileSize)
                        {
                            ScriptManager.RegisterStartupScript(this, typeof(Type), "script", "alert('File size is too large. Please select file size not exceed " + (intMaxFileSize / 1048576) + " Mb.<br>[" + HttpUtility.JavaScriptStringEncode(uploadFile) + "] files size: " + (contentLength / 1048576) + " Mb')", true);
                            return;
                        }
                        else
                        {
                            // Any selected value other than "Master" runs the detail import.
                            if (ddlImportType.SelectedValue == "Master")
                            {
                                ImportBenefitInKindMaster();
                            }
                            else
                            {
                                ImportBenefitInKindDetail();
                            }


                        }
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        private bool CheckTemplate1(out int r)
        {
            r = 1;

            string strDataType = string.Empty;
            string strCellAddress = string.Empty;

            try
            {
                Aspose.Cells.Workbook wb = new Aspose.Cells.Workbook();
                wb.Open(uploadTemplate.PostedFile.InputStream);

                Aspose.Cells.Worksheet objworksheet = wb.Worksheets[0];
                Aspose.Cells.Cells cells = objworksheet.Cells;

                string strEMPCODE = objworksheet.Cells[r, 0].Value.ToString();
                string strYEAR = objworksheet.Cells[r, 1].Value.ToString();

                while (!string.IsNullOrEmpty(strEMPCODE) &&
                    !string.IsNullOrEmpty(strYEAR))
                {
                    #region "EMP Code will refer B6 - AE6"

                    for (int i = 2; i < readLastColumnForMaster; i++)
                    {
                        strCellAddress = Aspose.Cells.CellsHelper.CellIndexToName(r, i);

                        if (
                            i <= 25
                            ||
                            i == 27
                            ||
                            i >= 32
                            )
                        {
                            strDataType = "Double";
                            double value = ((objworksheet.Cells[r, i].Value != null) ? cells[r, i].DoubleValue : 0.0);
                        }
                        else if (i >= 28 && i <= 31)
                        {
                            //whatever type you need in this column like Double,int,decimal,dateTime,string
                            strDataType = "String";
                            string value = ((objworksheet.Cells[r, i].Value != null) ? cells[r, i].StringValue : string.Empty);
                        }
                        else
                        {
                            //whatever type you need in this column like Double,int,decimal,dateTime,string
                            strDataType = "DateTime";
                            DateTime value = ((objworksheet.Cells[r, i].Value != null) ? DateTime.Parse(objworksheet.Cells[r, i].Value.ToString()) : DateTime.Now);
                        }
                    }
                    #endregion

                    ++r;

                    strEMPCODE = (objworksheet.Cells[r, 0].Value != null ? objworksheet.Cells[r, 0].Value.ToString() : string.Empty);
                    strYEAR = (objworksheet.Cells[r, 1].Value != null ? objworksheet.Cells[r, 1].Value.ToString() : string.Empty);

                }

                return true;
            }
            catch (Exception ex)
            {
                if (string.IsNullOrEmpty(strCellAddress) || string.IsNullOrEmpty(strDataType))
                {
                    ScriptManager.RegisterStartupScript(this, typeof(System.Type), "script", "alert('Your excel template has error.  Please check!  Error is: " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
                }
                else
                {
                    ScriptManager.RegisterStartupScript(this, typeof(System.Type), "script", "alert('" + strCellAddress + " has error! Expected data type is " + strDataType + "');", true);

                }
                return false;
            }
        }

        /// <summary>
        /// Walks the first worksheet from row index 2 while both column 0 and column 1 hold text,
        /// reading every column from 2 up to readLastColumnForMaster in its expected type. The
        /// values are discarded and only failures are recorded, one line each, in sb. On return, r
        /// is the index of the first row whose employee code or year is empty;
        /// ImportBenefitInKindMaster uses it to size the export.
        /// </summary>
        private void CheckTemplateForMaster(out int r, StringBuilder sb)
        {
            r = 2; //start from 3rd row

            string strDataType = string.Empty;
            string strCellAddress = string.Empty;
            string strEMPCODE = string.Empty;
            string strYEAR = string.Empty;

            // Opens its own workbook from the posted stream; the import step opens the stream
            // again afterwards.
            Aspose.Cells.Workbook wb = new Aspose.Cells.Workbook();
            wb.Open(uploadTemplate.PostedFile.InputStream);

            Aspose.Cells.Worksheet objworksheet = wb.Worksheets[0];
            Aspose.Cells.Cells cells = objworksheet.Cells;

            //try catch to catch null exception error
            //0 and 1 is empcode and year
            try
            {
                // A missing value in row index 2 leaves Value null, so ToString throws. The
                // message is logged and both strings stay empty, which skips the row loop and
                // sends the log instead of importing.
                strEMPCODE = objworksheet.Cells[r, 0].Value.ToString();
                strYEAR = objworksheet.Cells[r, 1].Value.ToString();
            }
            catch (Exception ex)
            {
                sb.Append("Your excel template has error.  Please check!  Error is: " + ex.Message + Environment.NewLine);
            }

            while (!string.IsNullOrEmpty(strEMPCODE) &&
            !string.IsNullOrEmpty(strYEAR))
            {
                #region "EMP Code will refer B6 - AE6"

                for (int i = 2; i < readLastColumnForMaster; i++)
                {
                    // CellIndexToName turns the zero-based row and column into an A1-style name
                    // for the log; for example, row 2, column 2 gives "C3".
                    strCellAddress = Aspose.Cells.CellsHelper.CellIndexToName(r, i);

                    try
                    {
                        // Columns 2–35 are read through DoubleValue, with empty cells counting as
                        // 0. Columns 36–40 are read as text, and 41 and 42 through DateTime.Parse
                        // under the current culture, with empty cells accepted. A read that throws
                        // is logged with the cell name and expected type, and checking moves on to
                        // the next cell, so one row can add several lines.
                        if (i <= 35)
                        {
                            strDataType = "Double";
                            double value = ((objworksheet.Cells[r, i].Value != null) ? cells[r, i].DoubleValue : 0.0);
                        }
                        else if (i >= 36 && i <= 40)
                        {
                            //whatever type you need in this column like Double,int,decimal,dateTime,string
                            strDataType = "String";
                            string value = ((objworksheet.Cells[r, i].Value != null) ? cells[r, i].StringValue : string.Empty);
                        }
                        else
                        {
                            //whatever type you need in this column like Double,int,decimal,dateTime,string
                            strDataType = "DateTime";
                            DateTime value = ((objworksheet.Cells[r, i].Value != null) ? DateTime.Parse(objworksheet.Cells[r, i].Value.ToString()) : DateTime.Now);
                        }
                    }
                    catch
                    {
                        sb.Append(strCellAddress + " has error!  Expected type is " + strDataType + "." + System.Environment.NewLine);
                    }
                }
                #endregion

                // The next row is read with null checks, so the first empty employee code or year
                // ends the scan without an exception.
                ++r;

                strEMPCODE = (objworksheet.Cells[r, 0].Value != null ? objworksheet.Cells[r, 0].Value.ToString() : string.Empty);
                strYEAR = (objworksheet.Cells[r, 1].Value != null ? objworksheet.Cells[r, 1].Value.ToString() : string.Empty);
            }
        }

        /// <summary>
        /// Sizes the detail sheet without type-checking any cell. readLastColumnForDetail becomes
        /// the number of contiguous non-empty header cells in row 0, and r the number of rows from
        /// row 0 through the last row holding both employee code and year. For example, headers
        /// EMPCODE, YEAR, A1, A2 followed by an empty cell give 4.
        /// </summary>
        private void CheckTemplateForDetail(out int r, out int readLastColumnForDetail)
        {
            Aspose.Cells.Workbook wb = new Aspose.Cells.Workbook();
            wb.Open(uploadTemplate.PostedFile.InputStream);

            //get the last column
            Aspose.Cells.Worksheet objworksheet = wb.Worksheets[0];
            Aspose.Cells.Cells cells = objworksheet.Cells;

            readLastColumnForDetail = 0;

            string strHeader = (objworksheet.Cells[0, readLastColumnForDetail].Value != null ? objworksheet.Cells[0, readLastColumnForDetail].Value.ToString() : string.Empty);

            while (!string.IsNullOrEmpty(strHeader))
            {
                readLastColumnForDetail = readLastColumnForDetail + 1;

                strHeader = (objworksheet.Cells[0, readLastColumnForDetail].Value != null ? objworksheet.Cells[0, readLastColumnForDetail].Value.ToString() : string.Empty);

            }

            r = 1; //start from 1 row since the first column are empno and year

            string strEMPCODE = (objworksheet.Cells[r, 0].Value != null ? objworksheet.Cells[r, 0].Value.ToString() : string.Empty);
            string strYEAR = (objworksheet.Cells[r, 1].Value != null ? objworksheet.Cells[r, 1].Value.ToString() : string.Empty);

            // The loop reads row r and then advances, so it also steps past the first empty row:
            // with data in rows 1–3 and row 4 empty, it ends with r = 5.
            while (!string.IsNullOrEmpty(strEMPCODE) &&
            !string.IsNullOrEmpty(strYEAR))
            {
                strEMPCODE = (objworksheet.Cells[r, 0].Value != null ? objworksheet.Cells[r, 0].Value.ToString() : string.Empty);
                strYEAR = (objworksheet.Cells[r, 1].Value != null ? objworksheet.Cells[r, 1].Value.ToString() : string.Empty);

                ++r;
            }
            // Subtracting one gives 4 in that example, the header plus three data rows. When row 1
            // is already empty the loop never runs and r becomes 0.
            r = r - 1;  //r is the last row
        }

        /// <summary>
        /// Validates first. Any logged problem sends the log as a file and imports nothing;
        /// otherwise the checked range is exported and passed to the service in one call.
        /// </summary>
        private void ImportBenefitInKindMaster()
        {
            int r;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            CheckTemplateForMaster(out r, sb);

            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    using (StreamWriter writer = new StreamWriter(memory))
                    {
                        // Drops the last two characters, the Environment.NewLine that ends the
                        // final message. The builder cannot be empty here because of the check
                        // above.
                        writer.Write(sb.ToString().Substring(0, sb.Length - 2));

                        writer.Flush();
                        memory.Position = 0;
                        // Clearing the response means only the log text is sent. The cookie
                        // returns TokenValue's value with the download, and SuppressContent
                        // together with CompleteRequest keeps the page's own markup out of the
                        // file.
                        Response.Clear();

                        Response.AddHeader("Content-Disposition", "attachment; filename=Error Log for Import Benefit In Kind Excel Template.txt");
                        Response.AddHeader("Content-Length", memory.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "text/plain";
                        Response.BinaryWrite(memory.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.SuppressContent = true;
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                    }
                }
            }
            else
            {
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = GetAccessTokenDB();

                Aspose.Cells.Workbook wb = new Aspose.Cells.Workbook();
                wb.Open(uploadTemplate.PostedFile.InputStream);

                //should be Worksheets[0]
                Aspose.Cells.Worksheet objworksheet = wb.Worksheets[0];
                Aspose.Cells.Cells cells = objworksheet.Cells;

                // The posted stream is disposed after the workbook has been loaded from it.
                uploadTemplate.PostedFile.InputStream.Dispose();
                // Exports from row index 1, using its cells as column names, over r − 1 rows and
                // readLastColumnForMaster columns. With data in rows 2–4 and row 5 empty, r is 5,
                // so rows 1–4 are taken: one header plus three data rows.
                var dataTable = objworksheet.Cells.ExportDataTable(1, 0, r - 1, readLastColumnForMaster, true);
                dataTable.TableName = "dt";
                try
                {
                    Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
                    // The search range covers the whole login year: StartDate is 1 January, and
                    // EndDate is the first of December plus one month minus one day, which is 31
                    // December. int.Parse throws if LoginSession.Year is not numeric.
                    bal.ImportBenefitInKind(dataTable, accessTokenDB, new Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam
                    {
                        Year = Lorrerex.WebUtil.LoginSession.Year,
                        XQuery = EPayrollSession.XQuery,
                        UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery(),
                        StartDate = new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("01"), 1),
                        EndDate = new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1)
                    }
                    );

                    ScriptManager.RegisterStartupScript(this, typeof(System.Type), "script", "alert('Import is done!');", true);
                }
                catch (Exception ex)
                {
                    // A service failure shows its message in an error box; only a call that
                    // returns normally reaches the done alert above.
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                }
            }
        }

        /// <summary>
        /// Sizes the sheet with CheckTemplateForDetail and exports it with row 0 as column names.
        /// It then turns each employee row into one row per non-empty allowance column and makes a
        /// single service call.
        /// </summary>
        private void ImportBenefitInKindDetail()
        {
            int r;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            CheckTemplateForDetail(out r, out readLastColumnForDetail);

            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    using (StreamWriter writer = new StreamWriter(memory))
                    {
                        writer.Write(sb.ToString().Substring(0, sb.Length - 2));

                        writer.Flush();
                        memory.Position = 0;
                        Response.Clear();

                        Response.AddHeader("Content-Disposition", "attachment; filename=Error Log for Import Benefit In Kind Excel Template.txt");
                        Response.AddHeader("Content-Length", memory.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "text/plain";
                        Response.BinaryWrite(memory.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.SuppressContent = true;
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                    }
                }
            }
            else
            {
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = GetAccessTokenDB();
                Aspose.Cells.Workbook wb = new Aspose.Cells.Workbook();
                wb.Open(uploadTemplate.PostedFile.InputStream);

                //should be Worksheets[0]
                Aspose.Cells.Worksheet objworksheet = wb.Worksheets[0];
                Aspose.Cells.Cells cells = objworksheet.Cells;

                uploadTemplate.PostedFile.InputStream.Dispose();
                // Because row 0 supplies the column names, the sheet needs headers named exactly
                // EMPCODE and YEAR for the lookups below, and every other header is taken as an
                // allowance code.
                var dataTableBefore = objworksheet.Cells.ExportDataTable(0, 0, r, readLastColumnForDetail, true);

                DataTable dataTable = new DataTable("dt");

                // Add all 10 columns
                dataTable.Columns.Add("EMPCODE");
                dataTable.Columns.Add("YEAR");
                dataTable.Columns.Add("ALLOWANCE_CODE");
                dataTable.Columns.Add("ALLOWANCE_CODE_DESC");
                dataTable.Columns.Add("AMOUNT", typeof(decimal));
                dataTable.Columns.Add("RATE");
                dataTable.Columns.Add("FREQUENCY");
                dataTable.Columns.Add("REMARKS");
                dataTable.Columns.Add("MODIFIED_BY");
                dataTable.Columns.Add("MODIFIED_DATE");

                // Example: headers EMPCODE, YEAR, A1, A2 and a row E1, Y1, 150, empty produce one
                // output row (E1, Y1, A1, A1's description, 150); the empty A2 cell produces none.
                for (int i = 0; i < dataTableBefore.Rows.Count; i++)
                {
                    DataRow dr = dataTableBefore.Rows[i];

                    // Starting at 2 skips the employee code and year columns; the bound is the
                    // header count found while sizing the sheet.
                    for (int col = 2; col < readLastColumnForDetail; col++)
                    {
                        if (!string.IsNullOrEmpty(dr[col].ToString()))
                        {
                            DataRow newRow = dataTable.NewRow();
                            newRow["EMPCODE"] = dr["EMPCODE"].ToString();
                            newRow["YEAR"] = dr["YEAR"].ToString();
                            newRow["ALLOWANCE_CODE"] = dr.Table.Columns[col].ColumnName;
                            // Each filled cell costs one service call for its description, made
                            // with that row's year.
                            newRow["ALLOWANCE_CODE_DESC"] = GetAllowanceDescription(dr.Table.Columns[col].ColumnName, dr["YEAR"].ToString()); //ALLOWANCE_CODE_DESC
                            // decimal.Parse uses the current culture and throws FormatException on
                            // non-numeric text. This happens before the try block, so the
                            // exception propagates out of btnImport_Click rather than reaching the
                            // error box below.
                            newRow["AMOUNT"] = decimal.Parse(dr[col].ToString());
                            newRow["RATE"] = DBNull.Value;
                            newRow["FREQUENCY"] = DBNull.Value;
                            newRow["REMARKS"] = DBNull.Value;
                            newRow["MODIFIED_BY"] = DBNull.Value;
                            newRow["MODIFIED_DATE"] = DBNull.Value;

                            dataTable.Rows.Add(newRow);
                        }
                    }
                }


                try
                {
                    Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
                    // Uses the same whole-year search range as the master import, built from
                    // LoginSession.Year.
                    bal.ImportBenefitInKindDetail(dataTable, accessTokenDB, new Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam
                    {
                        Year = Lorrerex.WebUtil.LoginSession.Year,
                        XQuery = EPayrollSession.XQuery,
                        UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery(),
                        StartDate = new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("01"), 1),
                        EndDate = new DateTime(int.Parse(Lorrerex.WebUtil.LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1)
                    }
                        );


                    ScriptManager.RegisterStartupScript(this, typeof(System.Type), "script", "alert('Import is done!');", true);
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                }
            }
        }

        /// <summary>
        /// Creates a new service client and access token on every call; a null or empty result from
        /// the service is returned as string.Empty.
        /// </summary>
        private string GetAllowanceDescription(string Code, string Year)
        {
            string AllowanceDesc = string.Empty;
            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();

            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = GetAccessTokenDB();

            AllowanceDesc = bal.GetAllowanceCodeByCodeAndYear(Code, Year, accessTokenDB);

            if (string.IsNullOrEmpty(AllowanceDesc))
            {
                AllowanceDesc = string.Empty;
            }

            return AllowanceDesc;
        }

        #endregion

    }
}
