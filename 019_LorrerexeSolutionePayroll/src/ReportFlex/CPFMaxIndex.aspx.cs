/*
 * Builds the CPF max and CPF variance reports for a range of employees in the login year and sends
 * them as Excel or PDF downloads, or hands the chosen options to a preview page. Page_Load reads
 * session context and, on first load, fills the From/To employee lists. Each button first turns
 * away users whose hide-wage flag is "Y", then GetParameter packs the form into a CPFMaxItem kept
 * in session under "CPFMaxItem". For exports, CreateReport_Armand calls LoadData_Armand, which
 * reads that item back into a field, loads the data and fills a FlexCel template. The workbook is
 * parked in session as "CPFMax_Report" and ExportReport streams it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    /// <summary>
    /// CPFMax
    /// </summary>
    public partial class CPFMaxIndex : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// EmployeeAdapter
        /// </summary>
        private EmployeeAdapter adpTrnEmployee = new EmployeeAdapter();
        /// <summary>
        /// Access token for the employee and company service calls; it is fetched again before each
        /// use rather than kept across calls.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        protected string sYear = string.Empty;
        protected string sMonth = string.Empty;
        /// <summary>
        /// Query fragment taken from the EPayrollToken session object on every request.
        /// LoadData_Armand puts it ahead of UQuery when it builds the employee filter for the
        /// all-company case.
        /// </summary>
        private string XQuery;
        private string UQuery;

        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;
        /// <summary>
        /// FromDate and ToDate span the whole login year and are passed to the employee list fill.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;
        /// <summary>
        /// The field is filled only in LoadData_Armand, from session. FilePath reads it, so
        /// FilePath is valid only after that load has run.
        /// </summary>
        private CPFMaxItem CPFMaxItem;
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Company code used in the "not defined under IR8APARA" message. LoadData_Armand sets it,
        /// and in the all-company loop it ends up holding the code of the last company listed.
        /// </summary>
        private string comCode = string.Empty;

        #region "Properties"

        /// <summary>
        /// FilePath
        /// </summary>
        public string FilePath
        {
            // Picks the template for the current report type. Type "C" (variance) uses the IRAS
            // ExcessShort templates under the solution root, and every other type uses the CPF max
            // detail templates under the upload folder.
            get
            {
                if (CPFMaxItem.ReportType == "C")
                {
                    // Any sort value other than "EMPNO" selects the employee-name variant of the
                    // template.
                    if (CPFMaxItem.IsSortBy == "EMPNO")
                    {
                        return "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/ePayroll/eIRAS/IrasTemplate/ExcessShort.xls";
                    }
                    else
                    {
                        return "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/ePayroll/eIRAS/IrasTemplate/ExcessShort_Emp_Name.xls";
                    }
                }
                else
                {
                    if (CPFMaxItem.IsSortBy == "EMPNO")
                    {
                        return ("../upload/reportflex/CPFMaxReportDetailNew_EMP_NO.xls");
                    }
                    else
                    {
                        return ("../upload/reportflex/CPFMaxReportDetailNew_EMP_NAME.xls");
                    }
                }
            }
        }

        // SOLI-37625 cpf max no record
        /// <summary>
        /// FilePathNoRecord
        /// </summary>
        public string FilePathNoRecord
        {
            get {
                // Template opened when a non-variance report returns no rows in its Result table.
                return ("../upload/reportflex/CPFMaxReportDetailNew_NoData.xls");
            }
        }

        #endregion


        #region "Excess / Short"
        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Year and month come from the login token on every request, postbacks included,
            // because the export handlers need them as well.
            sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToString();
            sMonth = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.ToString();
            // Both strings are parsed with the current culture. "31/12/<year>" therefore parses
            // only where dates are read day first.
            FromDate = Convert.ToDateTime("01/01/" + sYear);
            ToDate = Convert.ToDateTime("31/12/" + sYear);
            // UQuery and XQuery are rebuilt on each request and are not kept in view state, so
            // they are set here before the click handlers read them.
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            // The employee lists are bound only on the first load, so a postback keeps the user's
            // From/To choice.
            if (!Page.IsPostBack)
            {
                adpTrnEmployee = new EmployeeAdapter();
                rdoEmpNo.Checked = true;
                
                // FillDropDownList uses DbConn, so the connection is opened around the binding and
                // closed afterwards.
                base.OpenDB();
                empddlDatabinding();
                base.CloseDB();
            }
        }

        /// <summary>
        /// DataBind
        /// </summary>
        private void empddlDatabinding()
        {
            // Both lists come from the same query, and by default they cover the whole list, from
            // the first item to the last.
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, sYear);
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, sYear);
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // When no employees are found, a blank item is added so each list still has a
                // selected value, which is an empty string.
                ddlFromEmployee.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
            }
        }

        /// <summary>
        /// btnPreview_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            // The same hide-wage gate guards all three buttons. Only the value "Y" blocks, and
            // LoadData_Armand treats "Q" separately.
            if (((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde == "Y")
            {
                MsgBox.MsgPrompt(Page, "You do not have access to view this report.\\n[Hide Wage = Yes].");
            }
            else
            {
                // GetParameter stores the item in session before the redirect, so
                // CPFMaxReportNew.aspx can find it under "CPFMaxItem" on the next request.
                GetParameter();
                Response.Redirect("CPFMaxReportNew.aspx");
            }
        }

        /// <summary>
        /// btnExportToExcel_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            if (((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde == "Y")
            {
                MsgBox.MsgPrompt(Page, "You do not have access to view this report.\\n[Hide Wage = Yes].");
            }
            else
            {
                GetParameter();
                // CreateReport_Armand returns null after it shows an error. The session key is
                // then removed so ExportReport does not send a report left over from an earlier
                // click.
                FlexCel.Core.ExcelFile xlsFile = CreateReport_Armand();
                if (xlsFile != null)
                {
                    Session["CPFMax_Report"] = xlsFile;
                }
                else
                {
                    Session.Remove("CPFMax_Report");
                }
                // ExportReport reads the workbook back from session rather than taking it as an
                // argument.
                ExportReport(ReportFormat.Excel);
            }
        }

        /// <summary>
        /// btnExportToPDF_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            if (((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde == "Y")
            {
                MsgBox.MsgPrompt(Page, "You do not have access to view this report.\\n[Hide Wage = Yes].");
            }
            else
            {
                GetParameter();
                // Same flow as the Excel export. Only the output format passed to ExportReport
                // differs.
                FlexCel.Core.ExcelFile xlsFile = CreateReport_Armand();
                if (xlsFile != null)
                {
                    Session["CPFMax_Report"] = xlsFile;
                }
                else
                {
                    Session.Remove("CPFMax_Report");
                }
                ExportReport(ReportFormat.PDF);
            }
        }

        /// <summary>
        /// GetParameter
        /// </summary>
        protected void GetParameter()
        {
            string IsHideWage = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            // The period string starts with a four-digit year, so the range starts at month 01 of
            // that year; for example a period "202406" gives "202401".
            string FromPeriod =
                  ((LoginToken)Session["LoginToken"]).Period.Trim().Substring(0, 4) + "01";
            // This local hides the field of the same name. It reaches the field only when
            // LoadData_Armand reads it back from session.
            CPFMaxItem CPFMaxItem = new CPFMaxItem();
            CPFMaxItem.FromEmployee = ddlFromEmployee.SelectedValue;
            CPFMaxItem.ToEmployee = ddlToEmployee.SelectedValue;
            // The option value is trimmed and upper-cased. "C" selects the variance report, "S"
            // the summary and anything else the detail report.
            CPFMaxItem.ReportType = ddlOption.SelectedItem.Value.Trim().ToUpper();
            CPFMaxItem.IsPageBreak = chkboxGroup.Checked;
            CPFMaxItem.FromPeriod = FromPeriod;
            CPFMaxItem.ToPeriod = ((LoginToken)Session["LoginToken"]).Period.Trim();
            CPFMaxItem.Year = sYear.Trim();
            CPFMaxItem.Month = sMonth.Trim();
            CPFMaxItem.UserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString().Trim();
            CPFMaxItem.Country = ((EPayrollToken)Session["EPayrollToken"]).Country.ToString().Trim();
            CPFMaxItem.LoginCycle = ((LoginToken)Session["LoginToken"]).Cycle.Trim();
            // Employee filter for the non-variance reports. The variance report builds its own
            // list with GetListEMPNO.
            CPFMaxItem.EmpList = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            CPFMaxItem.IsHideWage = IsHideWage;

            if (rdoEmpNo.Checked)
            {
                // "EMPNO" and "EMPNAME" select the template variant in FilePath.
                CPFMaxItem.IsSortBy = "EMPNO";
            }
            else
            {
                CPFMaxItem.IsSortBy = "EMPNAME";
            }
            if (chkOnlyCPFVariance.Checked)
            {
                // "T"/"F" flag passed to the CPF max queries to limit output to variance rows.
                CPFMaxItem.IsOnlyCPFValriance = "T";
            }
            else
            {
                CPFMaxItem.IsOnlyCPFValriance = "F";
            }
            // Store information in session
            Session["CPFMaxItem"] = CPFMaxItem;
        }
        #region FlexcelReport
        /// <summary>
        /// Loads the data, picks a template, fills it with FlexCelReport and returns the workbook.
        /// It returns null after showing an error when the data set has no tables.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport_Armand()
        {
            // The load has to come first: it sets the CPFMaxItem field that FilePath and the
            // branches below read.
            DataSet ds = LoadData_Armand();
            FlexCel.XlsAdapter.XlsFile xlsFile = new FlexCel.XlsAdapter.XlsFile(true);
            #region Report which no data generated
            // The non-variance path always adds its Result table, so an empty data set comes from
            // the variance path, where the tables are whatever the adapter put into DbConn.
            if (ds.Tables.Count == 0)
            {
                if (ddlOption.SelectedValue == "C")
                {
                    // comCode holds the last code LoadData_Armand handled, which in the
                    // all-company case is the last company listed.
                    MsgBox.ErrPrompt(Page, "Company Code [ " + comCode + "] not defined under IR8APARA table.");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, "No data");
                    return null;
                }
            }
            #endregion
            else
            {
                // SOLI-37625
                // cpf max no record
                if ((ds.Tables["Result"] != null && ds.Tables["Result"].Rows.Count > 0) || CPFMaxItem.ReportType == "C")
                {
                    xlsFile.Open(MapPath(FilePath));
                }
                else
                {
                    xlsFile.Open(MapPath(FilePathNoRecord));
                }

                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                {
                    // All tables in the data set are exposed to the template under their own
                    // names, for example "Result" or "dtCPF_CPF".
                    fr.AddTable(ds);
                    // The connection is opened here because GetCompanyName reads the company
                    // profile through DbConn.
                    base.OpenDB();

                    if (CPFMaxItem.ReportType == "C")
                    {
                        // The variance template and the CPF max template use different placeholder
                        // names, so each type sets its own values.
                        fr.SetValue("dt_companayName", GetCompanyName());
                        fr.SetValue("dt_Year", CPFMaxItem.Year);
                        fr.SetValue("dt_Date", DateTime.Now.ToShortDateString()); // CPF Variance
                        fr.SetValue("dt_UserID", CPFMaxItem.UserID);
                    }
                    else 
                    {
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        // GetMonth turns the login month number into an English name, so month "6"
                        // shows as "June" followed by the year.
                        fr.SetValue("Period", GetMonth(CPFMaxItem.Month) + " " + CPFMaxItem.Year);
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", CPFMaxItem.UserID);
                    }
                    
                    if (CPFMaxItem.IsPageBreak)
                    {
                        // Paging is passed to the template as the string "1" or "0", following the
                        // group checkbox.
                        fr.SetValue("Paging", "1");
                    }
                    else
                    {
                        fr.SetValue("Paging", "0");
                    }
                    

                    fr.Run(xlsFile);
                    base.CloseDB(); //Close connection

                    return xlsFile;
                }
            }

        }
        #endregion

        /// <summary>
        /// Builds a quoted list of employee numbers for an SQL IN clause. It walks the From list
        /// from the selected index and stops after the item equal to the To selection. If no such
        /// item follows, it runs to the end of the list. For items A, B and C, with From A and To
        /// B, the loop gives "A,B," and the replace gives "A','B','". Wrapped as "('" + list +
        /// "')", this reads ('A','B','').
        /// </summary>
        private string GetListEMPNO(System.Web.UI.WebControls.DropDownList ddlFrom, System.Web.UI.WebControls.DropDownList ddlTo)
        {
            string strEmpList = string.Empty;
            int empFrom = 0;
            empFrom = ddlFrom.SelectedIndex;
            for (int iloop = empFrom; iloop < ddlFrom.Items.Count; iloop++)
            {
                strEmpList += (ddlFrom.Items[iloop].Value.Trim() + ",");
                if (ddlFrom.Items[iloop].Value.Trim().ToString() == ddlTo.SelectedValue.Trim().ToString())
                {
                    break;
                }
            }
            strEmpList = strEmpList.Replace(",", "','");
            return strEmpList;
        }
        /// <summary>
        /// LoadData_Armand
        /// </summary>
        /// <returns></returns>
        private DataSet LoadData_Armand()
        {
            // Re-reads the item saved by GetParameter into the field, which FilePath and
            // CreateReport_Armand then use.
            CPFMaxItem =
                   Session["CPFMaxItem"] as CPFMaxItem;

            DataSet objDs = new DataSet();
            PayrollRunAdapter objRun = new PayrollRunAdapter();

            // The variance report runs the IRAS excess/short adapter, which fills
            // DbConn.dbDataSet. The other types call PayrollRunAdapter and return a single
            // "Result" table.
            if (CPFMaxItem.ReportType == "C")
            {
                EPayrollToken objToken = Session["EPayrollToken"] as EPayrollToken;
                Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT excessAdapter = new Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT();
                Lorrerex.eSolution.ePayroll.Adapters.CommonClass objCommonClass = new Lorrerex.eSolution.ePayroll.Adapters.CommonClass();

                objCommonClass.sCountryName = objToken.Country;
                objCommonClass.sEmployeeList = GetListEMPNO(ddlFromEmployee, ddlToEmployee);
                objCommonClass.sIR8A_Adj_EmpList = "";
                objCommonClass.sYear = LoginSession.Year;
                objCommonClass.sSubQuery = ""; // No use field
                objCommonClass.sCycle = LoginSession.Cycle;
                // A "T" heading flag mirrors the only-variance checkbox for the adapter.
                objCommonClass.sHeading = chkOnlyCPFVariance.Checked ? "T" : "";
                objCommonClass.IsCpfMaxReport = true;
                comCode = EPayrollSession.sCompanyCode;
                objCommonClass.sCompanyCode = comCode; 
               
                Lorrerex.eSolution.ePayroll.BO.Period objPeriod = new Lorrerex.eSolution.ePayroll.BO.Period();
                objPeriod.Country = EPayrollSession.Country;
                objPeriod.Profile_code = EPayrollSession.sCompanyProfileCode;

                Lorrerex.eSolution.ePayroll.BO.Query objQuery = new Lorrerex.eSolution.ePayroll.BO.Query();


                // In the multi-company version with code "ALL", the report runs once per company
                // and the rows are merged. Otherwise it runs once for the session company.
                if (comCode == "ALL" && EPayrollSession.IsMcoVersion == "1")
                {
                    // Restricts the company lookup to the employees in the chosen range.
                    objQuery.UQuery = XQuery + UQuery + " AND EMPLOYEE.EMP_NO IN ('" + objCommonClass.sEmployeeList + "') ";
                    List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> strEntityCompanyList = new List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc>();
                    accesstoken = GetAccessToken();
                    Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeclient = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                    Lorrerex.eSolution.ePayroll.BO.Company objcompany = new Lorrerex.eSolution.ePayroll.BO.Company();
                    strEntityCompanyList = employeeclient.GetAllCompanyCode(objPeriod, objQuery, accesstoken);
                    DataTable dtsAll = new DataTable();
                    int AllComCount = 0;
                    for (int i = 0; i < strEntityCompanyList.Count; i++)
                    {
                        // Each run overwrites the adapter's "dtCPF_CPF" table, so its rows are
                        // copied out before the next company runs.
                        comCode = strEntityCompanyList[i].Code;
                        // The "NONE" and "ALL" pseudo codes are skipped; only real companies are
                        // queried.
                        if (comCode != "NONE" && comCode != "ALL")
                        {
                            objCommonClass.sRCBNo = GetRCBNo(comCode);
                            excessAdapter.GetExcessShortReport(ref DbConn, true, objCommonClass);
                            if (DbConn.dbDataSet.Tables.Contains("dtCPF_CPF"))
                            {
                                if (AllComCount == 0)
                                    dtsAll = DbConn.dbDataSet.Tables["dtCPF_CPF"].Clone();
                                foreach (DataRow obr in DbConn.dbDataSet.Tables["dtCPF_CPF"].Rows)
                                {
                                    // Rows are removed by EMP_NO, so the first company to return
                                    // an employee wins. For example, if X returns E1 and E2 and Y
                                    // returns E2 and E3, the merge holds E1, E2 (from X) and E3.
                                    DataRow[] isTemp = dtsAll.Select("EMP_NO='" + obr["EMP_NO"].ToString() + "'");
                                    if (isTemp.Length == 0)
                                        dtsAll.Rows.Add(obr.ItemArray);
                                }
                                AllComCount++;
                            }
                        }
                    }
                    dtsAll.TableName = "dtCPF_CPF";
                    // The merged table replaces the adapter's table only if the last run left a
                    // "dtCPF_CPF" table in the data set.
                    if(DbConn.dbDataSet.Tables.Contains("dtCPF_CPF"))
                    {
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtCPF_CPF"]);
                        DbConn.dbDataSet.Tables.Add(dtsAll);
                    }
                }
                else
                {
                    // Outside the multi-company version no registration number is passed.
                    if (EPayrollSession.IsMcoVersion == "1")
                        objCommonClass.sRCBNo = GetRCBNo(comCode);
                    else
                        objCommonClass.sRCBNo = "";

                    try
                    {
                        excessAdapter.GetExcessShortReport(ref DbConn, true, objCommonClass);
                    }
                    catch (Exception er) 
                    {
                        throw er;
                    }
                }
                // The variance result is the connection's own data set, not a copy.
                objDs = DbConn.dbDataSet;
            }
            else
            {
                objRun.OpenDB();

                DataTable  dtbResult;
                bool IsHideWage = false;
                // Only the hide-wage value "Q" asks the queries to hide wages; "Y" never gets this
                // far.
                if (CPFMaxItem.IsHideWage == "Q")
                {
                    IsHideWage = true;
                }
                if (CPFMaxItem.ReportType == "S") //Summary
                    dtbResult = objRun.GetCPFMaxSummaryReport(
                        CPFMaxItem.EmpList,
                        CPFMaxItem.FromPeriod,
                        CPFMaxItem.ToPeriod,
                        CPFMaxItem.Year,
                        CPFMaxItem.LoginCycle,
                        CPFMaxItem.Country,
                        IsHideWage,
                        CPFMaxItem.IsOnlyCPFValriance,
                        true);
                else//Report Detail
                    dtbResult = objRun.GetCPFMaxReport(
                        CPFMaxItem.EmpList,
                        CPFMaxItem.FromPeriod,
                        CPFMaxItem.ToPeriod,
                        CPFMaxItem.Year,
                        CPFMaxItem.LoginCycle,
                        CPFMaxItem.Country,
                        IsHideWage,
                        CPFMaxItem.IsOnlyCPFValriance,
                        true);

                objRun.CloseDB();
                // CreateReport_Armand looks the table up by this name to choose between the data
                // and no-data templates.
                dtbResult.TableName = "Result";
                objDs.Tables.Add(dtbResult);
            }
            return objDs;
        }

        /// <summary>
        /// Asks the company service for the registration number of the given company code, using a
        /// freshly fetched access token.
        /// </summary>
        private string GetRCBNo(string ComCode)
        {
            string CompanyRCBNo = string.Empty;
            accesstoken = GetAccessToken();
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyClient = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Company objCompany = new Lorrerex.eSolution.ePayroll.BO.Company();
            objCompany.Code = ComCode;
            CompanyRCBNo = companyClient.LoadRegistrationNumberbyCode(objCompany, accesstoken);
            return CompanyRCBNo;
        }
        /// <summary>
        /// Output format chosen by the export buttons and switched on in ExportReport.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// Streams the workbook parked in session as a file download. If that key is missing,
        /// nothing is written and the page simply posts back with the earlier error message.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile fileReturn = Session["CPFMax_Report"] as FlexCel.Core.ExcelFile;
            if (fileReturn != null)
            {
                string strFileName = string.Empty;
                // The download name follows the option: "C" gives CPFVarianceReport, and every
                // other option gives CPFMaxReport.
                if (ddlOption.SelectedValue == "C") strFileName = "CPFVarianceReport"; else strFileName = "CPFMaxReport";

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            #region Excel
                            // Row heights are fitted to content before saving.
                            fileReturn.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            fileReturn.Save(memoryStream, FlexCel.Core.TFileFormats.Xlsx);

                            // The stream is rewound after Save, before the response is written.
                            memoryStream.Position = 0;
                            Response.Clear();

                            // Sets a fileDownloadToken cookie carrying the value posted in the
                            // hidden TokenValue field.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + strFileName + ".xlsx");
                            Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(memoryStream.ToArray());
                            Response.Flush();
                            // Response.End stops the rest of the page's processing, so nothing
                            // more is rendered into the file.
                            Response.End();

                            break;
                        #endregion
                        case ReportFormat.PDF:
                            #region PDF
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // All fonts are replaced with the PDF standard fonts, so the
                                // output does not depend on fonts installed on the server.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                // FlexCel sheet indexes start at 1. ExportSheet writes only the
                                // active sheet, so only the first sheet goes into the PDF.
                                fileReturn.ActiveSheet = 1;
                                pdf.Workbook = fileReturn;
                                pdf.BeginExport(memoryStream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                memoryStream.Position = 0;
                                Response.Clear();

                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + strFileName + ".pdf");
                                Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(memoryStream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            #endregion
                            break;
                    }
                }
            }


        }
        #endregion
        #region "GetValue"
        /// <summary>
        /// Returns the COMPANY column of the first row of the company profile, or "" when the read
        /// fails. It needs DbConn to be open, and it adds a "CompanyTable" table to
        /// DbConn.dbDataSet.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter objCompany = new CompanynameAdapter();
            string strCompanyName = string.Empty;
            bool isRead = objCompany.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!isRead)//Load Null First
            {
                return "";
            }
            DataRow rowCompany = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strCompanyName = rowCompany["COMPANY"].ToString().Trim();
            return strCompanyName;
        }

        /// <summary>
        /// GetMonth
        /// </summary>
        /// <returns>Month</returns>
        protected string GetMonth(string sMonth)
        {
            // int.Parse throws on text that is not a number. Numbers 1 to 12 map to English month
            // names, and any other number gives "".
            int month = int.Parse(sMonth);
            switch (month)
            {
                case 1:
                    sMonth = "January";
                    break;
                case 2:
                    sMonth = "February";
                    break;
                case 3:
                    sMonth = "March";
                    break;
                case 4:
                    sMonth = "April";
                    break;
                case 5:
                    sMonth = "May";
                    break;
                case 6:
                    sMonth = "June";
                    break;
                case 7:
                    sMonth = "July";
                    break;
                case 8:
                    sMonth = "August";
                    break;
                case 9:
                    sMonth = "September";
                    break;
                case 10:
                    sMonth = "October";
                    break;
                case 11:
                    sMonth = "November";
                    break;
                case 12:
                    sMonth = "December";
                    break;
                default:
                    sMonth = "";
                    break;
            }
            return sMonth;

        }
        #endregion
    }
}
