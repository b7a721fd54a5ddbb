/*
 * Builds a timesheet exception report and sends it to the browser as a download. On every load,
 * one service call fetches the codes of six organisational categories into codeTable, and that
 * table fills the six filter lists. An export click runs ExportReport. It joins the session's
 * query fragments, a wage-visibility clause and the filter clause from GetDDLQuery, then creates a
 * report manager by reflection and calls the method picked by the report type list. The file that
 * comes back is written to the response. BuildCodeList reads codeTable, so Page_Load must run
 * before GetDDLQuery in the same request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared.Tokens;
using System.Web.UI.WebControls;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class LORREVEX_TimeSheetExceptionRpt : EPayrollBasePage
    {
        /// <summary>
        /// Refreshed on every load and passed to the code service.
        /// </summary>
        private BO.AccessToken accesstoken;
        private CodeService.CodeBALClient codeBAL;
        /// <summary>
        /// Holds every code of the six categories loaded in Page_Load; BuildCodeList checks later
        /// selections against it.
        /// </summary>
        private DataTable codeTable;

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            DataTable dt = new DataTable(); //all Codes get here
            Code code = new Code();
            codeBAL = new CodeService.CodeBALClient();

            // Six category codes are sent as one string with ',' and quotes between them, and
            // LoadAllCodeByCategoryIn receives it as one value.
            code.Category.Code = "DEP','CST','DIV','SEC','CAT','OCU";
            dt = codeBAL.LoadAllCodeByCategoryIn(code, accesstoken).Tables[0];
            // Kept in a field so the filter step checks selections against the same codes that
            // filled the lists.
            codeTable = dt;

            LoadCodeAndBindDropDown(dt, mtsddlDepartment, "DEP");
            LoadCodeAndBindDropDown(dt, mtsddlCostCentre, "CST");
            LoadCodeAndBindDropDown(dt, mtsddlDivision, "DIV");
            LoadCodeAndBindDropDown(dt, mtsddlSection, "SEC");
            LoadCodeAndBindDropDown(dt, mtsddlCategory, "CAT");
            LoadCodeAndBindDropDown(dt, mtsddlOccupation, "OCU");
        }

        //Get each multi dropdown query
        private string GetDDLQuery()
        {
            //If multi dropdown never even clicked once. All will not get selected. This is to handle blank selection
            if (string.IsNullOrEmpty(mtsddlDepartment.Value))
                mtsddlDepartment.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlCostCentre.Value))
                mtsddlCostCentre.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlDivision.Value))
                mtsddlDivision.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlSection.Value))
                mtsddlSection.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlCategory.Value))
                mtsddlCategory.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlOccupation.Value))
                mtsddlOccupation.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlCompany.Value))
                mtsddlCompany.ClickOnCheckAll(true);

            // Each value is a comma-separated selection. Example: "A,B,X", where only A and B are
            // DEP codes, becomes "A','B", and the clause below reads IN('A','B').
            string sDepartment = BuildCodeList(mtsddlDepartment.Value, "DEP");
            string sCostCentre = BuildCodeList(mtsddlCostCentre.Value, "CST");
            string sDivision = BuildCodeList(mtsddlDivision.Value, "DIV");
            string sSection = BuildCodeList(mtsddlSection.Value, "SEC");
            string sCategory = BuildCodeList(mtsddlCategory.Value, "CAT");
            string sOccupation = BuildCodeList(mtsddlOccupation.Value, "OCU");


            // Every clause starts with AND, so the result can be appended straight after the
            // session conditions in ExportReport.
            string query = " AND EMPLOYEE.DEPARTMENT IN('" + sDepartment + "') " +
                                " AND EMPLOYEE.COST_CENTRE IN('" + sCostCentre + "') " +
                                " AND EMPLOYEE.DIVISION IN('" + sDivision + "') " +
                                " AND EMPLOYEE.SECTION IN('" + sSection + "') " +
                                " AND EMPLOYEE.CATEGORY IN('" + sCategory + "') " +
                                " AND EMPLOYEE.OCCUPATION IN('" + sOccupation + "') ";

            return query;
        }

        //Keep only selected values that are known codes of the category
        private string BuildCodeList(string selected, string codeType)
        {
            // Takes the CODE values of codeTable rows whose CATEGORY, trimmed and upper-cased,
            // equals codeType; codeType must be passed in upper case to match.
            var allowed = new HashSet<string>(codeTable.AsEnumerable()
                .Where(r => r.Field<string>("CATEGORY").Trim().ToUpper() == codeType)
                .Select(r => r["CODE"].ToString().Trim()));
            // A null selection is treated as empty. Entries are trimmed only for the lookup, and
            // single quotes are doubled so that a code cannot end the SQL string literal early.
            var codes = (selected ?? string.Empty).Split(',')
                .Where(c => allowed.Contains(c.Trim()))
                .Select(c => c.Replace("'", "''"));
            return string.Join("','", codes);
        }

        //Fill Code List
        private void LoadCodeAndBindDropDown(DataTable dt, MultiSelectDropDownList ddl, string CodeType)
        {
            // Uses the same category match as BuildCodeList, so the lists show exactly the codes
            // the filter later accepts.
            var drc = from myRow in dt.AsEnumerable()
                      where myRow.Field<string>("CATEGORY").Trim().ToUpper() == CodeType
                      select myRow;

            if (drc != null && drc.Count() > 0)
            {
                // CopyToDataTable throws on an empty sequence, which is why the count is checked
                // first.
                DataTable col = drc.CopyToDataTable();

                //Sort by description
                if (col.Rows.Count > 0)
                {
                    // Sorts the table's default view by its second column, in ascending order.
                    col.DefaultView.Sort = col.Columns[1].ColumnName + " ASC";

                    if (CodeType == "CAT" || CodeType == "CLS")
                    {
                        // Walks backwards because deleting a row of the freshly copied table
                        // removes it from Rows at once, and a forward loop would skip the next
                        // row.
                        for (int i = col.Rows.Count - 1; i >= 0; i--)
                        {
                            DataRow dr = col.Rows[i];
                            if (dr["CODE"].ToString().Trim().ToUpper() == "NONE")
                                dr.Delete();
                        }
                    }
                    ddl.TextFieldName = "[DESC]";
                    ddl.ValueFieldName = "CODE";
                    ddl.DataBind(col);
                }

            }
        }

        /// <summary>
        /// fileType is "PDF" or "EXCEL"; it is passed through to the engine and also picks the
        /// response content type.
        /// </summary>
        private void ExportReport(string fileType)
        {
            try
            {
                string exportFileName = string.Empty;
                byte[] exportFile = null;
                string methodName = string.Empty;

                // An empty box gives DateTime.MinValue rather than null. Convert.ToDateTime throws
                // on text it can't parse, and the catch block reports that.
                DateTime? start = txtFromDate.Text == string.Empty ? default(DateTime) : Convert.ToDateTime(txtFromDate.Text);
                DateTime? end = txtToDate.Text == string.Empty ? default(DateTime) : Convert.ToDateTime(txtToDate.Text);

                // All four fragments come from the session token; if the token is missing, the
                // property access throws and the catch block handles it.
                var XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
                var UQUERY = ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
                var hideSalary = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                var wageQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

                // "Y" keeps only rows whose EMP_NO is empty; "Q" wraps the group's wage clause in
                // NOT(...) to leave out the employees it matches; "N" drops the clause; any other
                // value keeps WQUERY as stored.
                if (hideSalary == "Y")           //--Hide Wage             
                    wageQUERY = ((" AND EMPLOYEE.EMP_NO = '' "));

                else if (hideSalary == "Q")      //--User Group
                    wageQUERY = " AND NOT (EMPLOYEE.EMP_NO <> '' " + wageQUERY + ") ";

                else if (hideSalary == "N")      //--Default
                    wageQUERY = ("");

                string DDLQuery = GetDDLQuery();
                // The order is session fragments, wage clause, then filters. Every "EMPLOYEE."
                // prefix, including those inside the session fragments, is then rewritten to
                // "EMP.".
                string finalQuery = ((XQuery + UQUERY) + wageQUERY + DDLQuery);
                finalQuery = finalQuery.Replace("EMPLOYEE.", "EMP.");
                string info = "startDate:" + start.ToString() + ", endDate: " + end.ToString() + ", XQuery:" + XQuery + "UQuery: " + UQUERY + "isHideWage: " + hideSalary+ "WQuery:" + wageQUERY;

                Log("Export TimeSheet Exception Report. Params: " + info, null);
                Log("Export TimeSheet Exception Report. query pass to reflection: " + finalQuery, null);

                // Report types "1", "2" and "3" map to engine method names; any other value leaves
                // methodName empty.
                if (ddlRptType.SelectedValue == "1")
                {
                    methodName = "Nft35WorkHrs";
                }
                else if (ddlRptType.SelectedValue == "2")
                {
                    methodName = "Nft145WorkHrs";
                }
                if (ddlRptType.SelectedValue == "3")
                {
                    methodName = "FtLess44WorkHrs";
                }
                
                // Company, period and cycle come from the login session, with an empty employee
                // number.
                CredentialToken credentialToken = new CredentialToken();
                credentialToken.Company = Lorrerex.WebUtil.LoginSession.Company;
                credentialToken.Period = Lorrerex.WebUtil.LoginSession.Period;
                credentialToken.Cycle = Lorrerex.WebUtil.LoginSession.Cycle;
                credentialToken.EmpNo = "";

                var engine = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.CreateInstance(
                            "Lorrerex.Solution.TimeSheet.EvdeVia", //--Assembly Name
                            "Lorrerex.Solution.TimeSheet.EvdeVia.Reports.ReportManager", //--Class Name
                            new object[] { credentialToken }); //--Constructor parameters

                if (engine != null)
                {
                    // The arguments are passed by position as query, start date, end date and file
                    // type.
                    var methodResult = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.InvokeMethod(
                                                 engine, //--object
                                                 methodName, //--Method Name
                                                 new object[] { finalQuery, start, end, fileType }); //--method paramter      

                    if (methodResult != null)
                    {
                        // ConvertToTuple throws ArgumentException for any other result type; the
                        // catch block shows its message.
                        Tuple<string, byte[]> result = ConvertToTuple(methodResult);

                        Log("TimeSheet returns. FileName: " + result.Item1 + ", FileContents: " + (result.Item2 == null ? "No Bytes" : "Have file bytes"), null);
                        exportFileName = result.Item1;
                        exportFile = result.Item2;


                        // Needs both a file name and the bytes; otherwise the user gets the error
                        // message instead of a download.
                        if (exportFileName != "" && exportFile != null)
                        {
                            Response.Clear();
                            MemoryStream ms = new MemoryStream(exportFile);
                            // Sends the hidden TokenValue field's value back in a cookie named
                            // fileDownloadToken along with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            if (fileType == "PDF")
                                Response.ContentType = "application/pdf";
                            else
                                Response.ContentType = "application/ms-excel";

                            Response.AddHeader("content-disposition",  "attachment;filename=" + exportFileName);
                            Response.Buffer = true;
                            ms.WriteTo(Response.OutputStream);
                            Response.End();
                        }
                        else
                        {
                            //- Control Page Message
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to generate report. Please contact Administrator to check.", false, null);
                        }
                    }
                    else
                    {
                        Log("Error Timesheet exception rpt type 1. Reflection return null.", null);
                        //- Control Page Message
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to generate report. Please contact Administrator to check. TimeSheet Engine returns null.", false, null);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Error Timesheet exception report.", ex);
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to generate report. Please contact Administrator to check. Error Detail: " + ex.Message, false, null);
            }
        }

        /// <summary>
        /// Returns the same instance when the engine result is a Tuple&lt;string, byte[]&gt;.
        /// </summary>
        public static Tuple<string, byte[]> ConvertToTuple(object obj)
        {
            if (obj is Tuple<string, byte[]> tuple)
            {
                return tuple;
            }
            else
            {
                throw new ArgumentException("The object is not of expected type Tuple<string, byte[]>.");
            }
        }


        /// <summary>
        /// Both export buttons share ExportReport and differ only in the file type string.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            ExportReport("PDF");
        }



        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport("EXCEL");
        }

}
}
