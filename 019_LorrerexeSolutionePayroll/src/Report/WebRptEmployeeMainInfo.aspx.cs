#region "System Imports"
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
#endregion

#region "Application Imports"
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
#if !FULLCLR
using ExcelFile = FlexCel.Core.ExcelFile;
using FlexCelPdfExport = FlexCel.Render.FlexCelPdfExport;
using FontMappingEnum = FlexCel.Pdf.TFontMapping;
using PaperSize = FlexCel.Core.TPaperSize;
#else

using TSDormeLio.OleDb;
#endif
#endregion

namespace Lorrerex.eSolution.ePayroll.Report
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class WebRptEmployeeMainInfo : EPayrollBasePage
    {
        #region "Declarations."

        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3,
        }

        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        private HttpCookie mycookie;
        private AccessToken accesstoken;
        private EmployeeService.EmployeeBALClient employeeBAL;
        private bool isCookieSet = false;

        #endregion

        #region "Events Handling"

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            if (!IsPostBack)
            {
                CheckBoxTextBinding();
                empddlDatabinding();
                retrieveCookie();
            }

            if (EPayrollSession.IsMaskNricByUserId)
            {
                cbMaskNRIC.Checked = true;
                cbMaskNRIC.Enabled = false;
            }

        }

        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            ExportReport(WebRptEmployeeMainInfo.ReportFormat.PDF, WebRptEmployeeMainInfo.ReportType.PivotTable);

        }

        private void CheckBoxTextBinding()
        {
            if (EPayrollSession.Country == "SINGAPORE")
            {
                cbPrintGenSetting.Text = "IC/CPF/FWL /Passport /Personal /Foreigner Info /Service Points";
                cbConfirm.Text = "Main Payroll Data /Working Days/Hours";
                cbProgressionData.Text = "Progression Data /Job Identification /Benefit Scheme";
                cbContact.Text = "Main Bank Info";
                cbWorkDays.Text = "Address/Contact";
                cbSpouse.Text = "Spouse's Details";
                cbJobID.Text = "Employment Confirmation /Termination";
                cbMaskNRIC.Text = "Mask NRIC";
                cbMainBank.Visible = false;
                tdMainBank.Visible = false;

                if (EPayrollSession.Customize_Company == "LORREVEX") tdFreeField.Visible = true;
                else tdFreeField.Visible = false;
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                cbPrintGenSetting.Text = "Print Payroll General Setting";
                cbConfirm.Text = "Print Confirmation/Termination Details";
                cbProgressionData.Text = "Progression Data";
                cbContact.Text = "Print Contact/Address Details";
                cbWorkDays.Text = "Working Days/Hours/IC/EPF/FWL";
                cbSpouse.Text = "Print Spouse Details";
                cbJobID.Text = "Print Job Identity/Personal/Foreigner/Passport Details";
                cbMaskNRIC.Text = "Mask NRIC";
                cbMainBank.Visible = true;
                tdMainBank.Visible = true;
                tdFreeField.Visible = false;
            }
            else
            {
                cbPrintGenSetting.Text = "Print Payroll General Setting";
                cbConfirm.Text = "Print Confirmation/Termination Details";
                cbProgressionData.Text = "Progression Data";
                cbContact.Text = "Print Contact/Address Details";
                cbWorkDays.Text = "Working Days/Hours/IC";
                cbSpouse.Text = "Print Spouse Details";
                cbJobID.Text = "Print Job Identity/Personal/Foreigner/Passport Details";
                cbMaskNRIC.Text = "Mask NRIC";
                cbMainBank.Visible = true;
                tdMainBank.Visible = true;
                tdFreeField.Visible = false;
            }
        }

        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string fileName = "";
            if (EPayrollSession.Country == "SINGAPORE")
            {
                if (EPayrollSession.Customize_Company == "LORREVEX")
                    fileName = "../upload/reportflex/EmployeeMainReport.templateSG_LORREVEX.xls";
                else
                    fileName = "../upload/reportflex/EmployeeMainReport.templateSG.xls";
            }
            else if (EPayrollSession.Country == "MALAYSIA")
                fileName = "../upload/reportflex/EmployeeMainReport.templateMY.xls";
            else
                fileName = "../upload/reportflex/EmployeeMainReport.template.xls";
            fileName = MapPath(fileName);

            OpenDB();
            csWebRptEmployeeMainInfo WebRptEmployeeMainInfo = new csWebRptEmployeeMainInfo();
            string result = "PASSED";

            List<Employee> lstEmployee = new List<Employee>();
            if (mtsddlEmployee.Value.Trim() == "")
            {
                mtsddlEmployee.ClickOnCheckAll(true);
            }
            foreach (string temp in mtsddlEmployee.Value.Split(','))
            {
                lstEmployee.Add(new Employee());
                lstEmployee[lstEmployee.Count - 1].No = temp;
            }

            Category objCategory = new Category();
            objCategory.Code = DDLGROUPBy1.SelectedValue.ToString().TrimEnd();

            Period objPeriod = new Period();
            objPeriod.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();

            ExcelFile flexCelFile = WebRptEmployeeMainInfo.CreateReport(ref DbConn, fileName, lstEmployee, objCategory, DDLGROUPBy2.SelectedValue.ToString().TrimEnd(), cbPrintGenSetting.Checked, cbProgressionData.Checked, cbWorkDays.Checked, cbJobID.Checked, cbConfirm.Checked, cbContact.Checked, cbSpouse.Checked, cbMainBank.Checked, cbFreeField.Checked, cbMaskNRIC.Checked, objPeriod, ref result);

            if (result != "PASSED")
            {
                MsgBox.ErrPrompt(this.Page, result);
            }
            else
            {
                if (flexCelFile != null)
                {
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                    {
                        fileName = "Main Employee Information";
                        switch (reportFormat)
                        {
                            case ReportFormat.Excel:
                                flexCelFile.Save(stream, FlexCel.Core.TFileFormats.Xlsx);
                                stream.Position = 0;
                                Response.Clear();
                                //Add a cookie to tell the browser that the file is downloaded successfully. 
                                Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName(fileName + ".xlsx")));
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                CloseDB();
                                Response.End();
                                break;
                            case ReportFormat.PDF:
#if !FULLCLR
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    PaperSize size = GetTPaperSize(reportType);
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(size); //Here you can specify the size for the pdf.
                                    pdf.FontMapping = FontMappingEnum.ReplaceAllFonts;

                                    int sheet = 1;
                                    flexCelFile.ActiveSheet = sheet;
                                    pdf.Workbook = flexCelFile;
                                    pdf.BeginExport(stream);

                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    stream.Position = 0;
                                    Response.Clear();
                                    //Add a cookie to tell the browser that the file is downloaded successfully. 
                                    Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName(fileName + ".pdf")));
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(stream.ToArray());
                                    CloseDB();
                                    Response.End();
                                }
#endif
                                break;
                        }
                    }
                }

                WebRptEmployeeMainInfo = null;
                CloseDB();
            }
        }

        private List<VariableClass> listVariable()
        {
            List<VariableClass> listVC = new List<VariableClass>();
            listVC.Add(new VariableClass { variableName = "UserID", variable = EPayrollSession.sUserId });

            return listVC;
        }

        string CustomizeTemplate(DataSet ds)
        {
            string strTemplateFile = "";
            if (EPayrollSession.Country == "SINGAPORE")
                strTemplateFile = "../upload/reportflex/EmployeeMainReport.templateSG.xls";
            else
            {
                strTemplateFile = "../upload/reportflex/EmployeeMainReport.template.xls";
                Aspose.Cells.Workbook oWorkbook = new Aspose.Cells.Workbook();
                oWorkbook.Open(MapPath(strTemplateFile));
                Aspose.Cells.Worksheets oWorksheets = oWorkbook.Worksheets;
                Aspose.Cells.Worksheet oWorksheet = oWorksheets[0];
                Aspose.Cells.Cells rCells = oWorksheet.Cells;

                Aspose.Cells.Style myStyleNoFormat = rCells[0, 0].GetStyle();
                Aspose.Cells.Style myStyleFormat = rCells[0, 1].GetStyle();

                #region Malaysia Integration Specific
                // Based on Gen Payroll Setting Integration
                //Fund Code 1
                rCells["Y29"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : (EPayrollSession.Country == "MALAYSIA" ? "SOCSO Class" : "Fund Code 1"));
                rCells["Z29"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "[");
                rCells["AA29"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "<#EMPLOYEETABLE.RFUND_CODE1>");
                rCells["AB29"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "]");
                // Fund Code 2
                rCells["Y30"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : (EPayrollSession.Country == "MALAYSIA" ? "SOCSO No#" : "Fund Code 2"));
                rCells["Z30"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "[");
                rCells["AA30"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "<#EMPLOYEETABLE.RFUND_CODE2>");
                rCells["AB30"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "]");

                // Based on IC/Citizenship
                rCells["C32"].PutValue(EPayrollSession.Country == "INDONESIA" ? "IC" : (EPayrollSession.Country == "MALAYSIA" ? "IC/EPF/FWL" : "IC/CPF/FWL"));
                for (int i = 2; i < 28; i++) rCells[32, i].PutValue(""); // Clear out header labels for Unused Info

                // Personal
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    //IC
                    rCells["C33"].PutValue("IC#   [  <#EMPLOYEETABLE.NEW_IC>");
                    rCells["E33"].PutValue("]");
                    //Fund Levy
                    rCells["F33"].PutValue("EPF Class");
                    rCells["G33"].PutValue("[");
                    rCells["H33"].PutValue("<#EMPLOYEETABLE.FUND_LEVY>");
                    rCells["L33"].PutValue("]");
                    //Fund Account No
                    rCells["M33"].PutValue("EPF A/C #");
                    rCells["Q33"].PutValue("[");
                    rCells["R33"].PutValue("<#EMPLOYEETABLE.FUND_AC_NO>");
                    rCells["U33"].PutValue("]");
                    //Foreigner
                    //Nationality
                    rCells["V33"].PutValue("INIT");
                    rCells["W33"].PutValue("[");
                    rCells["Y33"].PutValue("");
                    rCells["Z33"].PutValue("]");
                    //Ethnic
                    rCells["AA33"].PutValue(" NK [ ");
                    rCells["AB33"].PutValue("]");
                }
                else
                {
                    //IC
                    rCells["D33"].PutValue("IC#");
                    rCells["D33"].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Right;
                    rCells["E33"].PutValue("[");
                    rCells["F33"].PutValue("<#EMPLOYEETABLE.NEW_IC>");
                    rCells["G33"].PutValue("]");
                    //Fund Account No
                    rCells["K33"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "Fund / Levy");
                    rCells["L33"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "[");
                    rCells["M33"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "<#EMPLOYEETABLE.FUND_LEVY>");
                    rCells["Q33"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "]");
                    //Foreigner
                    rCells["T33"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "CPF A/C#");
                    rCells["U33"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "[");
                    rCells["V33"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "<#EMPLOYEETABLE.FUND_AC_NO>");
                    rCells["W33"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "]");
                }

                //other misc
                rCells["K44"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : (EPayrollSession.Country == "MALAYSIA" ? "Change EPF?" : "Change CPF?"));
                rCells["L44"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "[");
                rCells["M44"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "<#EMPLOYEETABLE.IS_CHG_FUND>");
                rCells["Q44"].PutValue(EPayrollSession.Country == "INDONESIA" ? "" : "]");

                // Spouse situation
                rCells["T77"].PutValue(EPayrollSession.Country == "MALAYSIA" ? "Work Status" : "");
                rCells["U77"].PutValue(EPayrollSession.Country == "MALAYSIA" ? "[" : "");
                rCells["V77"].PutValue(EPayrollSession.Country == "MALAYSIA" ? "<#EMPLOYEETABLE.SPOUSES_WORKING_STATUS>" : "");
                rCells["AB77"].PutValue(EPayrollSession.Country == "MALAYSIA" ? "]" : "");
                #endregion

                rCells["U8"].SetStyle(EPayrollSession.NoDecimal == "F" ? myStyleNoFormat : myStyleFormat); //Basic Salary
                rCells["U9"].SetStyle(EPayrollSession.NoDecimal == "F" ? myStyleNoFormat : myStyleFormat); //Contract Rate
                rCells["U10"].SetStyle(EPayrollSession.NoDecimal == "F" ? myStyleNoFormat : myStyleFormat); //Salary Pegging Amount

                oWorkbook.Save(MapPath(strTemplateFile));
            }

            return strTemplateFile;
        }

        protected void btnIntelligentExportExcel_onclick(object sender, EventArgs e)
        {

            GC.Collect();

            OpenDB();
            csWebRptEmployeeMainInfo WebRptEmployeeMainInfo = new csWebRptEmployeeMainInfo();

            List<Employee> lstEmployee = new List<Employee>();
            if (mtsddlEmployee.Value.Trim() == "")
            {
                mtsddlEmployee.ClickOnCheckAll(true);
            }
            foreach (string temp in mtsddlEmployee.Value.Split(','))
            {
                lstEmployee.Add(new Employee());
                lstEmployee[lstEmployee.Count - 1].No = temp;
            }

            Category objCategory = new Category();
            objCategory.Code = DDLGROUPBy1.SelectedValue.ToString().TrimEnd();

            Period objPeriod = new Period();
            objPeriod.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();

            List<VariableClass> tokenVariable = listVariable();
            string sToken = TokenValue.Value;

            string sGroupby = DDLGROUPBy2.SelectedValue.ToString().TrimEnd();

            DataSet ds = new DataSet();
            ds = WebRptEmployeeMainInfo.LoadData(ref DbConn, lstEmployee, objCategory, sGroupby, cbPrintGenSetting.Checked, cbProgressionData.Checked, cbWorkDays.Checked, cbJobID.Checked, cbConfirm.Checked, cbContact.Checked, cbSpouse.Checked, cbMainBank.Checked, cbFreeField.Checked, cbMaskNRIC.Checked, objPeriod);
            if (ds == null)
            {
                MsgBox.MsgPrompt(this, "Empty DataSet.");
                return;
            }

            CloseDB();

            string strTemplateFile = CustomizeTemplate(ds);
            if (string.IsNullOrEmpty(strTemplateFile))
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return;
            }

            string strOutputFileName = "EmployeeMainInfo";
            List<DataTable> listLevelDT = new List<DataTable>();
            string parentTableJoinColumnName = "EMP_NO";
            listLevelDT.Add(ds.Tables["EMPLOYEETABLE"]);

            GenerateReport(ds, listLevelDT, parentTableJoinColumnName, strTemplateFile, tokenVariable, strOutputFileName, sToken,
                false, 0, false, true);
        }

        private PaperSize GetTPaperSize(ReportType reportType)
        {
            return PaperSize.Letter;
        }

        #endregion

        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            SaveCookie();

            ExportReport(WebRptEmployeeMainInfo.ReportFormat.Excel, WebRptEmployeeMainInfo.ReportType.PivotTable);
        }

        private void empddlDatabinding()
        {
            Query aQuery = new Query();

            employeeBAL = new EmployeeService.EmployeeBALClient();

            aQuery.UQuery = adtEmsGlobal.EmsGlobalQuery();
            aQuery.XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;

            Period aPeriod = new Period();
            aPeriod.Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;

            AccessToken myaccesstoken = GetAccessToken();

            DataTable aTable = employeeBAL.LoadEmployeeCodeAndNamebyQueryandYear(aQuery, aPeriod, myaccesstoken).Tables[0];

            if (aTable.Rows.Count > 0)
            {
                DataView aView = aTable.DefaultView;
                aView.Sort = aTable.Columns[0].ColumnName + " ASC";
                aTable = (DataTable)aView.Table;

                aTable.Columns.Add("Show");
                aTable.Columns["Show"].Expression = aTable.Columns[0].ColumnName + " + ' - ' + " + aTable.Columns[1].ColumnName;
                mtsddlEmployee.DataBind(aTable);
            }
        }

        #region "Export"

        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            GC.Collect();
            SaveCookie();

            ExportReport(WebRptEmployeeMainInfo.ReportFormat.PDF, WebRptEmployeeMainInfo.ReportType.PivotTable);
        }

        #endregion

        #region "Cookie"

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        void SaveCookie()
        {
            if (isCookieSet)
                return;

            isCookieSet = true;

            string strReport = "Employee Main Info Report";
            mycookie = new HttpCookie(strReport);
            mycookie.Values["chkbox_printGenSetting"] = cbPrintGenSetting.Checked.ToString();
            mycookie.Values["chkbox_printProgressionData"] = cbProgressionData.Checked.ToString();
            mycookie.Values["chkbox_printWorkDays"] = cbWorkDays.Checked.ToString();
            mycookie.Values["chkbox_printJobId"] = cbJobID.Checked.ToString();
            mycookie.Values["chkbox_printConfirm"] = cbConfirm.Checked.ToString(); ;
            mycookie.Values["chkbox_printContact"] = cbContact.Checked.ToString(); ;
            mycookie.Values["chkbox_printSpouse"] = cbSpouse.Checked.ToString(); ;
            mycookie.Values["chkbox_printMaskNRIC"] = cbMaskNRIC.Checked.ToString(); ;
            mycookie.Values["chkbox_printMainBank"] = cbMainBank.Checked.ToString(); ;
            mycookie.Values["chkbox_printFreeField"] = cbFreeField.Checked.ToString(); ;
            mycookie.Expires = DateTime.Now.AddYears(1);
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                mycookie.Secure = true;
            Response.AppendCookie(mycookie);

            PageFieldDefaultService.PageFieldDefaultBALClient PageFDBAL = new PageFieldDefaultService.PageFieldDefaultBALClient();
            var obj = new {
                chkbox_printGenSetting = cbPrintGenSetting.Checked.ToString(),
                chkbox_printProgressionData = cbProgressionData.Checked.ToString(),
                chkbox_printWorkDays = cbWorkDays.Checked.ToString(),
                chkbox_printJobId = cbJobID.Checked.ToString(),
                chkbox_printConfirm = cbConfirm.Checked.ToString(),
                chkbox_printContact = cbContact.Checked.ToString(),
                chkbox_printSpouse = cbSpouse.Checked.ToString(),
                chkbox_printMaskNRIC = cbMaskNRIC.Checked.ToString(),
                chkbox_printMainBank = cbMainBank.Checked.ToString(),
                chkbox_printFreeField = cbFreeField.Checked.ToString()
            };
            string jsonValueString = Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.None);
            PageFDBAL.SavePageFieldDefault(accesstoken, strReport, jsonValueString);
        }

        void retrieveCookie()
        {
            string strReport = "Employee Main Info Report";

            PageFieldDefaultService.PageFieldDefaultBALClient PageFDBAL = new PageFieldDefaultService.PageFieldDefaultBALClient();
            DataSet pageFD = PageFDBAL.LoadByEmployeeAndPage(accesstoken, strReport);
            DataTable pageFDTable = pageFD.Tables[0];
            if (pageFDTable.Rows.Count > 0)
            {
                string jsonFieldValValue = pageFDTable.Rows[0]["JSON_FIELD_VALUE"].ToString().Trim();
                dynamic readObj = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(jsonFieldValValue);

                cbPrintGenSetting.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printGenSetting") ? Convert.ToBoolean(readObj.chkbox_printGenSetting) : false);
                cbProgressionData.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printProgressionData") ? Convert.ToBoolean(readObj.chkbox_printProgressionData) : false);
                cbWorkDays.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printWorkDays") ? Convert.ToBoolean(readObj.chkbox_printWorkDays) : false);
                cbJobID.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printJobId") ? Convert.ToBoolean(readObj.chkbox_printJobId) : false);
                cbConfirm.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printConfirm") ? Convert.ToBoolean(readObj.chkbox_printConfirm) : false);
                cbContact.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printContact") ? Convert.ToBoolean(readObj.chkbox_printContact) : false);
                cbSpouse.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printSpouse") ? Convert.ToBoolean(readObj.chkbox_printSpouse) : false);
                cbMaskNRIC.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printMaskNRIC") ? Convert.ToBoolean(readObj.chkbox_printMaskNRIC) : false);
                cbMainBank.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printMainBank") ? Convert.ToBoolean(readObj.chkbox_printMainBank) : false);
                cbFreeField.Checked = (bool)(((IDictionary<String, Object>)readObj).ContainsKey("chkbox_printFreeField") ? Convert.ToBoolean(readObj.chkbox_printFreeField) : false);
            }
            else
            {
                if (Request.Cookies[strReport] != null)
                {
                    cbPrintGenSetting.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printGenSetting"]);
                    cbProgressionData.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printProgressionData"]);
                    cbWorkDays.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printWorkDays"]);
                    cbJobID.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printJobId"]);
                    cbConfirm.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printConfirm"]);
                    cbContact.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printContact"]);
                    cbSpouse.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printSpouse"]);
                    cbMaskNRIC.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printMaskNRIC"]);
                    cbMainBank.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printMainBank"]);
                    cbFreeField.Checked = Convert.ToBoolean(Request.Cookies[strReport].Values["chkbox_printFreeField"]);
                }
            }
        }

        #endregion
    }
}
