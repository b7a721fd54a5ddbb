/*
 * Stores and lists saved flexible reports in the FLEXREPORT table, upserts one report per
 * employee, year and type into E_IRAS, and builds the paging tables that report pages read from
 * the session. Every public method takes the caller's DbConnect by reference, builds its SQL, and
 * runs it through OpenTable, FillTable or ExecuteNonQuery. Query results are read back from
 * DbConn.dbDataSet under the table name the method passed in. On failure most methods copy
 * DbConn.ErrMsg into ErrMsg and return false. The paging methods return nothing and leave their
 * result in EPayrollToken.ReportPaging in the session, so that token must already be in the
 * session.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Data.SqlClient;
using System.Collections.Generic;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public class FlexReportAdapter
    {
        /// <summary>
        /// Last error text copied from the connection by a failing call. A later successful call
        /// does not clear it, so read it only right after a call returns false.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Returns the next REPORTID as a zero-padded string of at least four digits. Reads
        /// FLEXREPORT sorted by REPORTID descending, takes the first row, and adds one.
        /// </summary>
        public string GetReportID(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans)
        {
            // The ordering by REPORTID descending is what puts the highest existing id in row 0 of
            // IDTEMP.
            string sSQL = "select * from FLEXREPORT order by REPORTID desc";
            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, "IDTEMP");

            // An empty table gives the first id, "0001".
            if (DbConn.dbDataSet.Tables["IDTEMP"].Rows.Count == 0)
            {
                return "0001";
            }
            else
            {
                DataRow rowNew = DbConn.dbDataSet.Tables["IDTEMP"].Rows[0];
                // REPORTID must parse as an integer; otherwise int.Parse throws.
                int iSeq = int.Parse(rowNew["REPORTID"].ToString().Trim());
                iSeq = iSeq + 1;

                // Pads to four digits. For example, a top row of "0041" becomes 42 and then
                // "0042", while 9999 becomes 10000 and is returned as "10000" with no padding.
                if (iSeq > 0 && iSeq < 10)
                    return "000" + iSeq.ToString();
                else if
                    (iSeq > 9 && iSeq < 100)
                    return "00" + iSeq.ToString();
                else if
                    (iSeq > 99 && iSeq < 1000)
                    return "0" + iSeq.ToString();
                else
                    return iSeq.ToString();
            }
        }

        /// <summary>
        /// Insert-or-update keyed on EMPNO, YEAR (the LoginYear) and TYPE. A lookup on that key
        /// chooses the branch, so each key keeps a single row whose REPORT and USERID the latest
        /// call replaces.
        /// </summary>
        public bool UploadToTableIRAS(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,
                                Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem itemFlexReport)
        {
            // The lookup escapes quotes with SqlText, while the insert and update below go through
            // the connection's parameter dictionaries.
            string sSQL = "select * from E_IRAS where EMPNO='" + SqlText(itemFlexReport.EmpNo) + "' and [YEAR]='"
                          + SqlText(itemFlexReport.LoginYear) + "' and TYPE='" + SqlText(itemFlexReport.Type) + "'";
            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, "IRAS");                    
            // No matching row means this is the first upload for that employee, year and type, so
            // a full row is inserted.
            if (DbConn.dbDataSet.Tables["IRAS"].Rows.Count == 0)
            {
                Dictionary<string, object> insertDictionary = new Dictionary<string, object>();
                insertDictionary.Add("EMPNO", (object)itemFlexReport.EmpNo);
                insertDictionary.Add("YEAR", (object)itemFlexReport.LoginYear);
                insertDictionary.Add("REPORT", (object)itemFlexReport.PdfReport);
                insertDictionary.Add("TYPE", (object)itemFlexReport.Type);
                insertDictionary.Add("USERID", (object)itemFlexReport.UserId);
                // The dictionary keys are the column names. GetParamDictionary turns the same
                // values into the parameters for the prepared statement.
                string InsertSql = DbConn.PrepareInsertStatement("E_IRAS", insertDictionary);
                Dictionary<string, object> insertparamDictionary = DbConn.GetParamDictionary(insertDictionary);

                // Passes true for the transaction flag here, not bWithTrans; the lookup above uses
                // bWithTrans.
                bOpen = DbConn.ExecuteNonQuery(InsertSql, true, insertparamDictionary);
                if (!(bOpen))
                    ErrMsg = DbConn.ErrMsg;
                return (bOpen);
            }
            else
            {
                // In this branch, despite its name, insertDictionary holds the key columns that
                // become the WHERE condition of the update.
                Dictionary<string, object> insertDictionary = new Dictionary<string, object>();
                insertDictionary.Add("EMPNO", (object)itemFlexReport.EmpNo);
                insertDictionary.Add("YEAR", (object)itemFlexReport.LoginYear);
                insertDictionary.Add("TYPE", (object)itemFlexReport.Type);
                Dictionary<string, object> UpdateDictionary = new Dictionary<string, object>();
                UpdateDictionary.Add("REPORT", (object)itemFlexReport.PdfReport);
                UpdateDictionary.Add("USERID", (object)itemFlexReport.UserId);
                // Only REPORT and USERID are set; the three key columns stay as they are.
                string UpdateSql = DbConn.PrepareUpdateStatement("E_IRAS", UpdateDictionary, insertDictionary);
                // The key values and their parameters are combined using DbConn.ConditionText, so
                // the condition parameters line up with the ones in the generated UPDATE text.
                Dictionary<string, object> updateParamDictionary = DbConn.GetParamDictionary(UpdateDictionary, insertDictionary, DbConn.ConditionText);
                bOpen = DbConn.ExecuteNonQuery(UpdateSql, true, updateParamDictionary);

                if (!(bOpen))
                    ErrMsg = DbConn.ErrMsg;
                return (bOpen);
            }
        }

        /// <summary>
        /// Inserts one FLEXREPORT row from the profile item, including RPTTYPE. Every value is
        /// quoted as text after SqlText doubles its single quotes.
        /// </summary>
        public bool InsertTableFlexReport(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,
                                   Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem itemFlexReport)
        {
            // The column list and the values list must stay in the same order. ReportCode goes in
            // as the stored report content text.
            string sSQL = "insert into FlexReport(REPORTID,RPTNAME,RPTDESCR,RPTFORMAT,REMARK,RPTCODE,ADD_USER,ADD_DATE,IS_SHARE,RPTTYPE)"
                + "values('" + SqlText(itemFlexReport.ReportID) + "','" + SqlText(itemFlexReport.ReportName) + "','" + SqlText(itemFlexReport.ReportDescr) + "','"
                + SqlText(itemFlexReport.ReportFormat) + "','" + SqlText(itemFlexReport.Remarks) + "','" + SqlText(itemFlexReport.ReportCode) + "','" + SqlText(itemFlexReport.AddUser)
                + "','" + SqlText(itemFlexReport.AddDate) + "','" + SqlText(itemFlexReport.IsShare) + "','" + SqlText(itemFlexReport.RptType) + "')";

            bool bOpen = DbConn.ExecuteNonQuery(sSQL, bWithTrans);

            if (!(bOpen))
                ErrMsg = DbConn.ErrMsg;
            return (bOpen);
        }

        /// <summary>
        /// Lists one user's own saved reports, meaning rows added by UserId whose RPTTYPE is null,
        /// into sTableName. The rows are sorted by the item's sort field and direction.
        /// </summary>
        public bool OpenTableFlexReport(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,
                                         Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem itemFlexReport,
                                         string sTableName)
        {
            // left(ADD_DATE,16) keeps only the first 16 characters of the add date. SqlIdentifier
            // bracket-quotes the sort column. SqlSortDirection lets only ASC or DESC through; any
            // other value adds nothing, leaving the server's default ascending order.
            string sSQL = "select REPORTID,RPTNAME,RPTDESCR,RPTCODE,left(ADD_DATE,16)ADD_DATE,IS_SHARE from FLEXREPORT where ADD_USER='" + SqlText(itemFlexReport.UserId) +
                          "' and RPTTYPE is null order by " + SqlIdentifier(itemFlexReport.SortField) + " " + SqlSortDirection(itemFlexReport.SortDirect);

            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, sTableName);

            if (!(bOpen))
                ErrMsg = DbConn.ErrMsg;
            return (bOpen);
        }

        /// <summary>
        /// Loads the FLEXREPORT rows with the given REPORTID into sTableName. The result is empty
        /// when no row matches.
        /// </summary>
        public bool OpenFlexReportbyFilter(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string sReportID,
                                           string sTableName)
        {
            string sSQL = "select * from FLEXREPORT where REPORTID='" + SqlText(sReportID) + "'";

            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, sTableName);

            if (!(bOpen))
                ErrMsg = DbConn.ErrMsg;
            return (bOpen);
        }

        /// <summary>
        /// Deletes every FLEXREPORT row with the given REPORTID. No matching row is not a failure,
        /// because ExecuteNonQuery still succeeds.
        /// </summary>
        public bool DeleteFlexReportbyFilter(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string sRptID)
        {
            string sSQL = "delete from FLEXREPORT where REPORTID='" + SqlText(sRptID) + "'";
            bool bOpen = DbConn.ExecuteNonQuery(sSQL, bWithTrans);

            if (!(bOpen))
                ErrMsg = DbConn.ErrMsg;
            return (bOpen);
        }

        /// <summary>
        /// Lists the template rows a user added, meaning those with RPTTYPE 'T' or 'C', into
        /// sTableName.
        /// </summary>
        public bool OpenTableReportTemplate(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,
                                      Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem itemFlexReport,
                                      string sTableName)
        {
            // These RPTTYPE values are the opposite set from OpenTableFlexReport, which takes only
            // rows with a null RPTTYPE.
            string sSQL = "select * from FLEXREPORT where RPTTYPE in ('T','C') and ADD_USER='" + SqlText(itemFlexReport.UserId) + "'";

            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, sTableName);

            if (!(bOpen))
                ErrMsg = DbConn.ErrMsg;
            return (bOpen);
        }

        /// <summary>
        /// Loads the shared standard template row into sTableName by fixed name and owner,
        /// independent of the current user.
        /// </summary>
        public bool OpenStandardTemplate(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,string sTableName) {
            string sSQL = "select * from FLEXREPORT where RPTNAME = 'StandardTemplate' AND ADD_USER = 'SUPPORT'";
            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, sTableName);

            if (!(bOpen))
                ErrMsg = DbConn.ErrMsg;
            return (bOpen);        
        }

        /// <summary>
        /// Renders the FlexCel workbook into PDF or Excel bytes, stores them Base64-encoded in
        /// itemFlexReport.ReportCode, and inserts a FLEXREPORT row. Returns false when xls is null
        /// or the insert throws; neither case sets ErrMsg.
        /// </summary>
        public bool SaveReportToFile(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,
                                     FlexCel.Core.ExcelFile xls,
                                     Lorrerex.eSolution.ePayroll.Class.FlexReportProfileItem itemFlexReport)
        {
            // Stays null unless ReportFormat is exactly "PDF" or "Excel", because both comparisons
            // are case-sensitive.
            byte[] bRptCode = null;

            // A null workbook skips both rendering and storing, and the method returns false.
            if (xls != null)
            {
                // A single memory stream receives whichever export runs; its ToArray result
                // becomes the stored content.
                MemoryStream ms = new MemoryStream();

                //
                // Save to stream
                //
                if (itemFlexReport.ReportFormat == "PDF")
                {
                    // The PDF exporter is disposed at the end of the using block. The bytes are
                    // taken from the stream inside the block, before that happens.
                    using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                    {
                        // A4 portrait is the default page size; only the exact text "A4Rotated" in
                        // PaperSizes switches to landscape.
                        FlexCel.Core.TPaperSize paperSize = FlexCel.Core.TPaperSize.A4;

                        if (itemFlexReport.PaperSizes == ("A4Rotated"))
                            paperSize = FlexCel.Core.TPaperSize.A4Rotated;

                        pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                        // Standard PDF fonts are substituted for the workbook fonts during export.
                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                        // ExportSheet exports the active sheet, so setting it to sheet 1 here
                        // fixes which sheet the PDF contains.
                        xls.ActiveSheet = 1;
                        pdf.Workbook = xls;
                        // BeginExport, ExportSheet and EndExport must run in this order on the
                        // same stream, and the stream is read only after EndExport.
                        pdf.BeginExport(ms);
                        pdf.ExportSheet();
                        pdf.EndExport();
                        // ToArray copies the whole stream content regardless of its position, so
                        // bRptCode already holds the full file.
                        bRptCode = ms.ToArray();
                        ms.Read(bRptCode, 0, (int)ms.Length);
                    }
                }

                // Excel output saves the whole workbook after autofitting its row heights, not
                // just one sheet.
                if (itemFlexReport.ReportFormat == "Excel")
                {
                    // float.Parse("1") yields 1.0, the scaling value passed to the row autofit.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
                    bRptCode = ms.ToArray();
                    ms.Read(bRptCode, 0, (int)ms.Length);
                }

                // Base64 turns the binary file into text, so it can sit inside the quoted SQL
                // literal below.
                itemFlexReport.ReportCode = Convert.ToBase64String(bRptCode);

                //
                // Store in SQL
                //

                try
                {
                    // Unlike InsertTableFlexReport, RPTTYPE is left out of the column list, so the
                    // row gets the table's value for an omitted column. OpenTableFlexReport lists
                    // only rows where RPTTYPE is null.
                    string sSQL = "insert into FlexReport(REPORTID,RPTNAME,RPTDESCR,RPTFORMAT,REMARK,RPTCODE,ADD_USER,ADD_DATE,IS_SHARE)"
                        + "values('" + SqlText(itemFlexReport.ReportID) + "','" + SqlText(itemFlexReport.ReportName) + "','" + SqlText(itemFlexReport.ReportDescr) + "','"
                        + SqlText(itemFlexReport.ReportFormat) + "','" + SqlText(itemFlexReport.Remarks) + "','" + SqlText(itemFlexReport.ReportCode) + "','" + SqlText(itemFlexReport.AddUser)
                        + "','" + SqlText(itemFlexReport.AddDate) + "','" + SqlText(itemFlexReport.IsShare) + "')";

                    bool bOpen = DbConn.ExecuteNonQuery(sSQL, bWithTrans);

                    // A failed ExecuteNonQuery returns false here without copying DbConn.ErrMsg
                    // into ErrMsg.
                    return (bOpen);
                }
                catch (Exception) { return false; }
            }

            // Reached only when xls is null.
            return false;
        }

        /// <summary>
        /// Splits the employees in an EMP_NO range into pages of 30 and stores each page's first
        /// and last EMP_NO in the session's ReportPaging. An empty string for either end leaves
        /// that side of the range open.
        /// </summary>
        public void InitializeReportPagebyEmpNo(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, String sEmpNoFrom,
                                                string sEmpNoTo, string sCompanyCode) { 
            // The trailing space matters because the WHERE clauses below are appended straight
            // after it.
            string sSQL = "select EMP_NO from EMPLOYEE ";

            if (sEmpNoFrom != "" && sEmpNoTo == "")
                sSQL = sSQL + "where EMP_NO >='" + SqlText(sEmpNoFrom) + "' ";

            if (sEmpNoFrom == "" && sEmpNoTo != "")
                sSQL = sSQL + "where EMP_NO <='" + SqlText(sEmpNoTo) + "' ";

            if (sEmpNoFrom != "" && sEmpNoTo != "")
                sSQL = sSQL + "where EMP_NO between '" + SqlText(sEmpNoFrom) + "' and '" + SqlText(sEmpNoTo) + "' ";

            // The company filter needs "where" when no range clause was added and "and" when one
            // was. The test reads the session token's company code, but the filter value is the
            // sCompanyCode argument.
            if (sEmpNoFrom == "" && sEmpNoTo == "")
            {  
                // An empty session company code or "ALL" means no company filter.
                if ((((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "") &&
                    (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != ("ALL")))
                    sSQL = sSQL + "where CompanyCode='" + SqlText(sCompanyCode) + "' ";
            }
            else
            {
                if ((((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "") &&
                    (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != ("ALL")))
                    sSQL = sSQL + "and CompanyCode='" + SqlText(sCompanyCode) + "' ";
            }

            // Sorting by EMP_NO is what makes each page's first and last rows its lower and upper
            // bounds.
            sSQL = sSQL + " order by EMP_NO";          

            // The query result is read back from dbDataSet under the name "EMP_NO", which is also
            // the column name.
            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, "EMP_NO");

            // The page count is iRows divided by 30, rounded up. For example, 65 rows give 65 % 30
            // = 5, so iLoop = 3. Zero rows give iLoop = 0, and an empty paging table is stored.
            int iRows = DbConn.dbDataSet.Tables["EMP_NO"].Rows.Count;            
            int iLoop = 0;

            if (iRows % 30 == 0)
                iLoop = iRows / 30;
            else
                iLoop = (iRows / 30) + 1;            

            // Each page row holds a zero-based Index and the EmpNoFrom and EmpNoTo bounds of that
            // page.
            DataTable dtPaging = new DataTable();
            dtPaging.Columns.Add("Index", typeof(int));
            dtPaging.Columns.Add("EmpNoFrom", typeof(string));
            dtPaging.Columns.Add("EmpNoTo", typeof(string));

            // Page j covers rows j*30 to j*30+29. With 65 rows the pages are rows 0–29, 30–59 and
            // 60–64.
            for (int j = 0; j < iLoop; j++)
            {
                // Thirty rows or fewer make a single page spanning rows 0 to iRows-1; the break
                // ends the loop after it.
                if (iRows <= 30)
                {
                    DataRow newRow = dtPaging.NewRow();
                    newRow["Index"] = 0;
                    newRow["EmpNoFrom"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[0]["EMP_NO"].ToString().Trim();
                    newRow["EmpNoTo"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[iRows - 1]["EMP_NO"].ToString().Trim();
                    dtPaging.Rows.Add(newRow);
                    break;
                }                    
                else {
                    // Every page but the last is full, so its bound is row j*30+29.
                    if (j != iLoop - 1)
                    {
                        DataRow newRow = dtPaging.NewRow();
                        newRow["Index"] = j;
                        newRow["EmpNoFrom"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[j * 30]["EMP_NO"].ToString().Trim();
                        newRow["EmpNoTo"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[(j * 30) + 29]["EMP_NO"].ToString().Trim();
                        dtPaging.Rows.Add(newRow);                        
                    }
                    else
                    {
                        DataRow newRow = dtPaging.NewRow();
                        newRow["Index"] = j;
                        newRow["EmpNoFrom"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[j * 30]["EMP_NO"].ToString().Trim();

                        // The last page ends on row j*30+29 when the count is an exact multiple of
                        // 30. For example, with 60 rows the last page is rows 30–59. Otherwise it
                        // ends on the final row.
                        if (iRows % 30 == 0)
                        {
                            newRow["EmpNoTo"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[(j * 30) + 29]["EMP_NO"].ToString().Trim();
                        }
                        else
                        {
                            newRow["EmpNoTo"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[DbConn.dbDataSet.Tables["EMP_NO"].Rows.Count - 1]["EMP_NO"].ToString().Trim();
                        }
                                
                        dtPaging.Rows.Add(newRow);
                    }                                        
                }   
            }
              
            ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging = dtPaging;         
        }

        /// <summary>
        /// Same paging by EMP_NO, but the employees come from a join of EMPLOYEE and EMPSERV. When
        /// sEmpNoFrom is given they are limited to the IN list that ReportEngine builds from
        /// employeeList and the trimmed range.
        /// </summary>
        public void InitializeReportPagebyEmpNo(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, List<System.Web.UI.WebControls.ListItem> employeeList, 
                                                String sEmpNoFrom, string sEmpNoTo, string sCompanyCode)
        {
            // The returned text is inserted into the IN clause exactly as it comes back, without
            // SqlText.
            string employeeListString = ReportEngine.GetEmployeeListQueryString (employeeList, sEmpNoFrom.Trim(), sEmpNoTo.Trim());

            // DISTINCT gives an employee with several EMPSERV rows a single row, so pages count
            // employees, not service records.
            string sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO from EMPLOYEE, EMPSERV WHERE EMPLOYEE.EMP_NO=EMPSERV.EMP_NO ";

            // Only sEmpNoFrom decides whether the list filter is applied; sEmpNoTo alone adds
            // nothing.
            if (sEmpNoFrom != "")
                sSQL = sSQL + "AND EMPLOYEE.EMP_NO IN (" + employeeListString + ") ";

            // The company filter uses EMPSERV.COMPANY here, not EMPLOYEE's company column. The
            // base query already has a WHERE, so it is always appended with AND.
            if ((((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "") &&
                (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != ("ALL")))
                sSQL = sSQL + " AND EMPSERV.COMPANY='" + SqlText(sCompanyCode) + "' ";
        
            sSQL = sSQL + " order by EMPLOYEE.EMP_NO";

            

            // Stored as "EMP_NO" with column EMP_NO. This works because the selected
            // EMPLOYEE.EMP_NO comes back under its bare column name.
            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, "EMP_NO");

            int iRows = DbConn.dbDataSet.Tables["EMP_NO"].Rows.Count;
            int iLoop = 0;
            // The paging math from here on is the same as in the other overload: 30 rows per page,
            // the page count rounded up, and a shorter last page.
            if (iRows % 30 == 0)
                iLoop = iRows / 30;
            else
                iLoop = (iRows / 30) + 1;

            DataTable dtPaging = new DataTable();
            dtPaging.Columns.Add("Index", typeof(int));
            dtPaging.Columns.Add("EmpNoFrom", typeof(string));
            dtPaging.Columns.Add("EmpNoTo", typeof(string));
            for (int j = 0; j < iLoop; j++)
            {
                if (iRows <= 30)
                {
                    DataRow newRow = dtPaging.NewRow();
                    newRow["Index"] = 0;
                    newRow["EmpNoFrom"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[0]["EMP_NO"].ToString().Trim();
                    newRow["EmpNoTo"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[iRows - 1]["EMP_NO"].ToString().Trim();
                    dtPaging.Rows.Add(newRow);
                    break;
                }
                else
                {
                    if (j != iLoop - 1)
                    {
                        DataRow newRow = dtPaging.NewRow();
                        newRow["Index"] = j;
                        newRow["EmpNoFrom"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[j * 30]["EMP_NO"].ToString().Trim();
                        newRow["EmpNoTo"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[(j * 30) + 29]["EMP_NO"].ToString().Trim();
                        dtPaging.Rows.Add(newRow);
                    }
                    else
                    {
                        DataRow newRow = dtPaging.NewRow();
                        newRow["Index"] = j;
                        newRow["EmpNoFrom"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[j * 30]["EMP_NO"].ToString().Trim();

                        if (iRows % 30 == 0)
                        {
                            newRow["EmpNoTo"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[(j * 30) + 29]["EMP_NO"].ToString().Trim();
                        }
                        else
                        {
                            newRow["EmpNoTo"] = DbConn.dbDataSet.Tables["EMP_NO"].Rows[DbConn.dbDataSet.Tables["EMP_NO"].Rows.Count - 1]["EMP_NO"].ToString().Trim();
                        }

                        dtPaging.Rows.Add(newRow);
                    }
                }
            }

            ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging = dtPaging;
        }

        /// <summary>
        /// Builds one paging row per department code between sDepFrom and sDepTo, both inclusive.
        /// No grouping into 30s is done, so Index equals the row position.
        /// </summary>
        public void InitializeReportPagebyDepartment(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,
                             string sDepFrom, string sDepTo)
        {
            // BETWEEN compares the codes as text, so the range follows string order.
            string sSQL = "select Code as DepCode from CODE where CATEGORY='DEP' and Code between '" + SqlText(sDepFrom) + "' and '" + SqlText(sDepTo) + "'";         

            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, "DEP");

            int iRows = DbConn.dbDataSet.Tables["DEP"].Rows.Count;

            DataTable dtPaging = new DataTable();
            dtPaging.Columns.Add("Index", typeof(int));
            dtPaging.Columns.Add("DepCode", typeof(string));

            // An empty result leaves ReportPaging set to an empty table with the Index and DepCode
            // columns.
            for (int j= 0; j < DbConn.dbDataSet.Tables["DEP"].Rows.Count; j ++)
            {                
                DataRow newRow = dtPaging.NewRow();
                newRow["Index"] = j;
                newRow["DepCode"] = DbConn.dbDataSet.Tables["DEP"].Rows[j]["DepCode"].ToString().Trim();
                dtPaging.Rows.Add(newRow);
            }


            ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging = dtPaging;
        }


        /// <summary>
        /// Same as InitializeReportPagebyDepartment, but for cost-centre codes in CODE category
        /// 'CST'. The result is one paging row per code, with an Index and a CstCode column.
        /// </summary>
        public void InitializeReportPagebyCostcenter(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,
                             string sCstFrom, string sCstTo)
        {
            // The bounds are inclusive and compared as text, as for departments.
            string sSQL = "select Code as CstCode from CODE where CATEGORY='CST' and Code between '" + SqlText(sCstFrom) + "' and '" + SqlText(sCstTo) + "'";          

            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, "CST");

            int iRows = DbConn.dbDataSet.Tables["CST"].Rows.Count;

            DataTable dtPaging = new DataTable();
            dtPaging.Columns.Add("Index", typeof(int));
            dtPaging.Columns.Add("CstCode", typeof(string));

            for (int j = 0; j < DbConn.dbDataSet.Tables["CST"].Rows.Count; j++)
            {
                DataRow newRow = dtPaging.NewRow();
                newRow["Index"] = j;
                newRow["CstCode"] = DbConn.dbDataSet.Tables["CST"].Rows[j]["CstCode"].ToString().Trim();
                dtPaging.Rows.Add(newRow);
            }


            ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging = dtPaging;
        }

        /// <summary>
        /// Builds one paging row per company code. A specific session company gives a single row;
        /// "ALL" gives every distinct company code among the employees the login token lets the
        /// user see.
        /// </summary>
        public void InitializeReportPagebyCompany(ref Lorrerex.DbUtil.DbConnect dbConn)
        {
            DataTable dtPaging = new DataTable();
            dtPaging.Columns.Add("Index", typeof(int));
            dtPaging.Columns.Add("CmpCode", typeof(string));

            // The two tests are mutually exclusive. When the session company code is empty,
            // neither block runs and ReportPaging keeps its previous value.
            if ((((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "") &&
                (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != ("ALL")))
            {
                DataRow newRow = dtPaging.NewRow();
                newRow["Index"] = 0;
                newRow["CmpCode"] = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim();
                dtPaging.Rows.Add(newRow);

                ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging = dtPaging;
            }


            // For "ALL", the company codes are collected from EMPLOYEE rows, not from a code
            // table.
            if ((((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "") &&
                (((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode == ("ALL")))
            {                
                DataTable dtEmployee = new DataTable();
                // With AccessQuery "Y", the login entity's UQuery is added before XQuery. Both are
                // appended as raw SQL after the EMP_NO <> '' condition.
                if (((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).PayrollEntity.AccessQuery == "Y")
                    dbConn.FillTable("select EMP_NO, COMPANYCODE from EMPLOYEE where EMP_NO <> '' " + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).PayrollEntity.UQuery + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).PayrollEntity.XQuery, true, ref dtEmployee);
                else
                    dbConn.FillTable("select EMP_NO, COMPANYCODE from EMPLOYEE where EMP_NO <> '' " + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).PayrollEntity.XQuery, true, ref dtEmployee);
                
                // Sorting by COMPANYCODE groups the codes, so the first occurrence of each decides
                // its position in the paging table.
                DataRow[] dr = dtEmployee.Select("","COMPANYCODE");
                        
                foreach (DataRow row in dr)
                {
                    // Skips codes already in dtPaging, so each company appears once whatever its
                    // number of employees.
                    DataRow[] drFound = dtPaging.Select("CmpCode='" + row["COMPANYCODE"].ToString().Trim() + "'");
                    if (drFound.Length > 0)
                        continue;

                    DataRow newRow = dtPaging.NewRow ();
                    // Using the current row count as Index keeps the indexes 0, 1, 2… with no gaps
                    // left by skipped duplicates.
                    newRow["Index"] = dtPaging.Rows.Count;
                    newRow["CmpCode"] = row["COMPANYCODE"].ToString().Trim();
                    dtPaging.Rows.Add(newRow);                      
                }

                ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging = dtPaging;
            }
        }


        /// <summary>
        /// Pages of up to 30 department codes taken from a comma-separated list, storing DepFrom
        /// and DepTo per page. sDepFrom and sDepTo are not used in the query.
        /// </summary>
        public void InitializeReportPagebyDepartment_Thet(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,
                             string sDepFrom, string sDepTo, string Department)
        {
            // SqlTextList turns the list into quoted IN items. For example, "'D01', D02" becomes
            // 'D01','D02'.
            string sSQL = "select Code as DepCode from CODE where CATEGORY='DEP' and Code IN (" + SqlTextList(Department) + ")";

            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, "DEP");

            int iRows = DbConn.dbDataSet.Tables["DEP"].Rows.Count;
            int iLoop = 0;

            // The pages are cut by rows in query order, which has no ORDER BY. For example, 31
            // codes give iLoop = 2: rows 0–29 and then row 30 alone.
            if (iRows % 30 == 0)
                iLoop = iRows / 30;
            else
                iLoop = (iRows / 30) + 1;

            DataTable dtPaging = new DataTable();
            dtPaging.Columns.Add("Index", typeof(int));
            dtPaging.Columns.Add("DepFrom", typeof(string));
            dtPaging.Columns.Add("DepTo", typeof(string));

            // The loop mirrors the employee paging, with the first and last DepCode of each 30-row
            // slice as its bounds.
            for (int j = 0; j < iLoop; j++)
            {
                if (iRows <= 30)
                {
                    DataRow newRow = dtPaging.NewRow();
                    newRow["Index"] = 0;
                    newRow["DepFrom"] = DbConn.dbDataSet.Tables["DEP"].Rows[0]["DepCode"].ToString().Trim();
                    newRow["DepTo"] = DbConn.dbDataSet.Tables["DEP"].Rows[iRows - 1]["DepCode"].ToString().Trim();
                    dtPaging.Rows.Add(newRow);
                    break;
                }
                else
                {
                    if (j != iLoop - 1)
                    {
                        DataRow newRow = dtPaging.NewRow();
                        newRow["Index"] = j;
                        newRow["DepFrom"] = DbConn.dbDataSet.Tables["DEP"].Rows[j * 30]["DepCode"].ToString().Trim();
                        newRow["DepTo"] = DbConn.dbDataSet.Tables["DEP"].Rows[(j * 30) + 29]["DepCode"].ToString().Trim();
                        dtPaging.Rows.Add(newRow);
                    }
                    else
                    {
                        DataRow newRow = dtPaging.NewRow();
                        newRow["Index"] = j;
                        newRow["DepFrom"] = DbConn.dbDataSet.Tables["DEP"].Rows[j * 30]["DepCode"].ToString().Trim();

                        if (iRows % 30 == 0)
                        {
                            newRow["DepTo"] = DbConn.dbDataSet.Tables["DEP"].Rows[(j * 30) + 29]["DepCode"].ToString().Trim();
                        }
                        else
                        {
                            newRow["DepTo"] = DbConn.dbDataSet.Tables["DEP"].Rows[DbConn.dbDataSet.Tables["DEP"].Rows.Count - 1]["DepCode"].ToString().Trim();
                        }

                        dtPaging.Rows.Add(newRow);
                    }
                }
            }

            ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging = dtPaging;
        }


        /// <summary>
        /// Cost-centre version of InitializeReportPagebyDepartment_Thet, using codes from the
        /// CostCentre list in CODE category 'CST'. It stores CstFrom and CstTo for each 30-row
        /// page.
        /// </summary>
        public void InitializeReportPagebyCostcenter_Thet(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,
                             string sCstFrom, string sCstTo, string CostCentre)
        {
            // The list is re-quoted item by item with SqlTextList, so quoted and unquoted entries
            // are both accepted.
            string sSQL = "select Code as CstCode from CODE where CATEGORY='CST' and Code IN (" + SqlTextList(CostCentre) + ")";

            bool bOpen = DbConn.OpenTable(sSQL, bWithTrans, "CST");

            int iRows = DbConn.dbDataSet.Tables["CST"].Rows.Count;
            int iLoop = 0;

            if (iRows % 30 == 0)
                iLoop = iRows / 30;
            else
                iLoop = (iRows / 30) + 1;

            DataTable dtPaging = new DataTable();
            dtPaging.Columns.Add("Index", typeof(int));
            dtPaging.Columns.Add("CstFrom", typeof(string));
            dtPaging.Columns.Add("CstTo", typeof(string));

            for (int j = 0; j < iLoop; j++) {
                if (iRows <= 30)
                {
                    DataRow newRow = dtPaging.NewRow();
                    newRow["Index"] = 0;
                    newRow["CstFrom"] = DbConn.dbDataSet.Tables["CST"].Rows[0]["CstCode"].ToString().Trim();
                    newRow["CstTo"] = DbConn.dbDataSet.Tables["CST"].Rows[iRows - 1]["CstCode"].ToString().Trim();
                    dtPaging.Rows.Add(newRow);
                    break;
                }
                else
                {
                    if (j != iLoop - 1)
                    {
                        DataRow newRow = dtPaging.NewRow();
                        newRow["Index"] = j;
                        newRow["CstFrom"] = DbConn.dbDataSet.Tables["CST"].Rows[j * 30]["CstCode"].ToString().Trim();
                        newRow["CstTo"] = DbConn.dbDataSet.Tables["CST"].Rows[(j * 30) + 29]["CstCode"].ToString().Trim();
                        dtPaging.Rows.Add(newRow);
                    }
                    else
                    {
                        DataRow newRow = dtPaging.NewRow();
                        newRow["Index"] = j;
                        newRow["CstFrom"] = DbConn.dbDataSet.Tables["CST"].Rows[j * 30]["CstCode"].ToString().Trim();

                        if (iRows % 30 == 0)
                        {
                            newRow["CstTo"] = DbConn.dbDataSet.Tables["CST"].Rows[(j * 30) + 29]["CstCode"].ToString().Trim();
                        }
                        else
                        {
                            newRow["CstTo"] = DbConn.dbDataSet.Tables["CST"].Rows[DbConn.dbDataSet.Tables["CST"].Rows.Count - 1]["CstCode"].ToString().Trim();
                        }

                        dtPaging.Rows.Add(newRow);
                    }
                }
            }

            ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging = dtPaging;
        }


        /// <summary>
        /// Returns the distinct non-empty MAILMERGE values from EDOCUMENT, most recently uploaded
        /// first. On failure it sets sErrMsg and returns whatever the table holds, possibly no
        /// rows.
        /// </summary>
        public DataTable GetMailMergeItemFromEdocument(ref Lorrerex.DbUtil.DbConnect dbConnect)
        {
            DataTable result = new DataTable();
            // Grouping by MAILMERGE and ordering by MAX(UPLOAD_DATE) ranks each value by its
            // newest upload. ISNULL(..., '') <> '' removes both NULL and empty values.
            string sql =
            @"
 SELECT MAILMERGE 
 FROM( 
     SELECT MAILMERGE, UPLOAD_DATE 
     FROM EDOCUMENT WHERE ISNULL(MAILMERGE, '') <> '' 
 ) AS subquery 
 GROUP BY MAILMERGE 
 ORDER BY MAX(UPLOAD_DATE) DESC";

            // The false argument is the same transaction flag the other calls take as bWithTrans.
            if (!dbConnect.FillTable(sql, false, ref result))
            {
                sErrMsg = dbConnect.ErrMsg;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal. The caller supplies the
        /// surrounding quotes.
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubling each quote keeps it as a literal character. For example, O'Neil becomes
            // O''Neil. A null value becomes an empty string through Convert.ToString(object).
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Bracket-quotes a possibly dotted column name. For example, "E.RPTNAME" becomes
        /// [E].[RPTNAME], and an existing "[RPTNAME]" is not double-wrapped.
        /// </summary>
        private static string SqlIdentifier(string value)
        {
            List<string> parts = new List<string>();
            foreach (string part in Convert.ToString(value).Trim().Split('.'))
            {
                // Any surrounding brackets are stripped first, then inner "]" is doubled, because
                // that is how a closing bracket is escaped inside a bracketed name.
                string name = part.Trim().TrimStart('[').TrimEnd(']');
                parts.Add("[" + name.Replace("]", "]]") + "]");
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Allows only ASC or DESC into the ORDER BY. Anything else returns an empty string, which
        /// leaves the server's default ascending order.
        /// </summary>
        private static string SqlSortDirection(string value)
        {
            // Trimmed and uppercased first, so " desc" is accepted as "DESC".
            string direction = Convert.ToString(value).Trim().ToUpperInvariant();
            if (direction == "ASC" || direction == "DESC")
                return direction;
            return "";
        }

        /// <summary>
        /// Rebuilds a comma-separated list as quoted SQL literals for an IN clause. It accepts
        /// items that are already single-quoted as well as bare ones.
        /// </summary>
        private static string SqlTextList(string value)
        {
            List<string> items = new List<string>();
            foreach (string part in Convert.ToString(value).Split(','))
            {
                string item = part.Trim();
                // An item wrapped in quotes is unwrapped and its doubled quotes undone. SqlText
                // then escapes it again, so every item is quoted exactly once.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                items.Add("'" + SqlText(item) + "'");
            }
            return string.Join(",", items);
        }
    }
}
