/*
 * Builds the group pay-rate report. On first load, the employee multi-select is filled from the
 * employee service for the login period and the session query. The generate button loads pay rows
 * for the chosen employees, works out a daily and an hourly rate for each row, and sends the
 * filled GrpReport.xls template as a download. LoadData and GetCompanyName both read through the
 * shared DbConn, so btnGenerate_Click opens it around the whole export. The session wage-hiding
 * flag shapes both the data filter in LoadData and the HideWage value printed on the report.
 * Failures surface as message boxes and a null workbook, in which case no file is sent.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.XlsAdapter;
using System.Drawing;
using System.IO;
using FlexCel.Core;
using FlexCel.Render;
using Lorrerex.DataUtil;
using FlexCel.Report;
using System.Data.SqlClient;
using System.Text;
using Lorrerex.PayrollCore.Core;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public class GrpReport : EPayrollBasePage
    {
        #region Controls
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager;
        protected Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlEmployee;
        protected System.Web.UI.WebControls.Button btnGenerate;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Label Label4;
        #endregion

        #region CONSTRUCTOR
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion

        #region General
        /// <summary>
        /// Loads employees for the login period, filtered by the global query and the session
        /// XQuery. It adds a display column that joins the first two columns, so a row holding E01
        /// and Name1 shows as "E01 - Name1".
        /// </summary>
        private void empddlDatabinding()
        {
            Period period = new Period();
            period.Value = LoginSession.Period;
            EMSGlobal eMSGlobal = new EMSGlobal();
            Query query = new Query();
            query.UQuery = eMSGlobal.EmsGlobalQuery();
            query.XQuery = EPayrollSession.XQuery;
            EmployeeService.EmployeeBALClient employeeService = new EmployeeService.EmployeeBALClient();
            DataTable dtEmp = employeeService.LoadEmployeeCodeAndNamebyQueryandYear(query, period, GetAccessToken()).Tables[0];
            DataColumn col = dtEmp.Columns.Add("Show");
            // The expression uses the raw column names, so both must be valid identifiers in a
            // DataColumn expression.
            col.Expression = dtEmp.Columns[0].ColumnName + " + ' - ' + " + dtEmp.Columns[1].ColumnName;
            mtsddlEmployee.DataBind(dtEmp);
        }
        #endregion

        #region Event
        /// <summary>
        /// Binding only on first load keeps the user's ticked employees across postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                empddlDatabinding();
            }
        }

        /// <summary>
        /// The connection is opened before the export because both the adapter calls in LoadData
        /// and GetCompanyName go through DbConn.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            OpenDB();
            ExportReport();
            CloseDB();
        }
        #endregion

        private void ExportReport()
        {
            if (mtsddlEmployee.Value.Trim() == string.Empty)
                mtsddlEmployee.ClickOnCheckAll(false);
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // The filled workbook is saved to memory and written out as GrpReport.xls.
                    xls.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=GrpReport.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // The hidden TokenValue goes back to the browser as the fileDownloadToken
                    // cookie in the same response as the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the request, so no page markup is appended to the file.
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.", false);
                return;
            }


        }
        
        /// <summary>
        /// The path is relative to this page's folder and is resolved with MapPath in CreateReport.
        /// </summary>
        private String GetGenerateFilename()
        {
                        return "../Upload/Template/GrpReport.xls";
        }
        private ExcelFile CreateReport()
        {
            try
            {
                ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                String fileName = this.GetGenerateFilename();
                if (!String.IsNullOrEmpty(fileName))
                {
                    xls.Open(MapPath(fileName));
                    String sSelectindept = string.Empty;
                    // A QueryCode of Q1 with QueryDescr Staff gives "Q1 (Staff)". If a code is set
                    // but its description is empty, this stays empty and the Query value below
                    // prints blank rather than ALL.
                    if (!string.IsNullOrEmpty(EPayrollSession.QueryCode) && !string.IsNullOrEmpty(EPayrollSession.QueryDescr))
                        sSelectindept = EPayrollSession.QueryCode.ToString().Trim() + " (" + EPayrollSession.QueryDescr.ToString().Trim() + ")";
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsResult = LoadData();
                        if (dsResult == null || dsResult.Tables.Count == 0)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.", false);
                            return null;
                        }
                        // Period must be yyyyMM text, and appending 01 gives the first day of that
                        // month. Each MonthN is the upper-cased short name N months earlier: a
                        // period ending in 03 yields FEB, JAN, DEC, NOV and OCT, the last three
                        // from the previous year. The names follow the thread's current culture.
                        DateTime dtMonth = DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period + "01", "yyyyMMdd",
                                           System.Globalization.CultureInfo.InvariantCulture);
                        fr.AddTable(dsResult);
                        fr.SetValue("Month1", dtMonth.AddMonths(-1).ToString("MMM").ToUpper());
                        fr.SetValue("Month2", dtMonth.AddMonths(-2).ToString("MMM").ToUpper());
                        fr.SetValue("Month3", dtMonth.AddMonths(-3).ToString("MMM").ToUpper());
                        fr.SetValue("Month4", dtMonth.AddMonths(-4).ToString("MMM").ToUpper());
                        fr.SetValue("Month5", dtMonth.AddMonths(-5).ToString("MMM").ToUpper());
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserId", EPayrollSession.sUserId);
                        fr.SetValue("Date", System.DateTime.Now);
                        fr.SetValue("Query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? sSelectindept : "ALL");
                        fr.SetValue("Period", Lorrerex.WebUtil.LoginSession.Period);
                        // Y maps to Yes, Q to Query, and any other value, null included, to No,
                        // matching the three filtering cases in LoadData.
                        if (EPayrollSession.sIsWageHIde == "Y")
                        {
                            fr.SetValue("HideWage", "Yes");
                        }
                        else if (EPayrollSession.sIsWageHIde == "Q")
                        {
                            fr.SetValue("HideWage", "Query");
                        }
                        else
                        {
                            fr.SetValue("HideWage", "No");
                        }

                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }

            }
        }


        /// <summary>
        /// Opens the company profile for the session company code into CompanyTable on the open
        /// DbConn. It returns the first row's COMPANY trimmed, or an empty string when the adapter
        /// reports failure.
        /// </summary>
        protected String GetCompanyName()
        {
            CompanynameAdapter adt = new CompanynameAdapter();

            Boolean ret = adt.OpenTableCompanyProfile(ref DbConn, false, EPayrollSession.sCompanyCode, "CompanyTable");
            if (!ret)
            {
                return "";
            }
            DataRow row = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            return row["COMPANY"].ToString().Trim();
        }

        /// <summary>
        /// Fetches pay rows for the period and employee selection, plus three lookup tables. It
        /// writes DRATE and HRATE into each pay row in place, then returns a new DataSet holding
        /// only the pay table.
        /// </summary>
        private DataSet LoadData()
        {

            if (mtsddlEmployee.Value.Trim() == "")
                mtsddlEmployee.ClickOnCheckAll(true);
            // Single quotes are doubled and each comma becomes a quote-comma-quote separator, so
            // A'1,B2 becomes A''1', 'B2. No outer quotes are added here.
            string sEmployee = mtsddlEmployee.Value.Replace("'", "''").Replace(",", "', '");
            string XQuery = string.Empty;
            // Y sends an empty employee list and no extra query. Q keeps the employee list and
            // adds WQuery. Any other value keeps the employee list with no extra query.
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                sEmployee = string.Empty;
                XQuery = string.Empty;
            }
            else if (EPayrollSession.sIsWageHIde == "Q")
            {
                XQuery = EPayrollSession.WQuery;
            }
            PayrollAdapter adp = new PayrollAdapter();
            DataTable dtCal = adp.GetGrpDataByPeriod(DbConn, LoginSession.Period, sEmployee, XQuery);
            DataTable dtMaster = adp.GetPayGroupMaster(DbConn, LoginSession.Period);
            DataTable dtYrCode = adp.GetYrCode(DbConn, LoginSession.Year);
            DataTable dtPara = adp.GetPaparaDr(DbConn);
            if (dtCal != null && dtCal.Rows.Count > 0)
            {
                foreach (DataRow drTmp in dtCal.Rows)
                {
                    CalculateGrpFormula(drTmp, dtMaster, dtYrCode, dtPara);
                }
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dtCal);
            return ds;
        }

        /// <summary>
        /// Derives a daily rate from TOTAL according to the first letter of PAY_TYPE, and an hourly
        /// rate by dividing by that pay type's DAILY_HOUR. Both are rounded to two places and
        /// written to DRATE and HRATE. Values from the year-code, pay-group and daily-hour lookups
        /// stay 0 when no row matches.
        /// </summary>
        private void CalculateGrpFormula(DataRow dr, DataTable dtMaster, DataTable dtYrCode, DataTable dtPparaDr)
        {
            COMPUTATIONS clsComp = new COMPUTATIONS();
            double dResult = 0;
            double dAmt = Convert.ToDouble(dr["TOTAL"]);
            String dayDesc = dr["PAY_TYPE"].ToString().Trim();


            // This fixed "02" is compared with the DAYxx constants below and matches DAY02, so S
            // rows use CalWorkDayWeekFormula with the pay group's DAYWORKPERWEEK.
            String IsCP22AOLDDivisorPeriod = "02";

            // The IS_CP22A_OLD column serves as the year code for the CODE lookup in dtYrCode.
            String yrYearCode = dr["IS_CP22A_OLD"].ToString().Trim();

            String CYMonthDays = dr["FUND_INITIAL"].ToString();

            String PayGroup = dr["PAY_GROUP"].ToString().Trim();
            double dYrMDays = 0;
            double dPaymonthworkingdayperweek = 0;
            double dPaymonthworkingdays = 0;
            double dPaymonthworkingdays2 = 0;



            double dDayWorkingHour = 0;

            if (dtYrCode != null && dtYrCode.Rows.Count > 0)
            {
                // Only the first matching row is used; any later matches are ignored.
                DataRow[] drrYrCode = dtYrCode.Select("CODE='" + yrYearCode + "'");
                if (drrYrCode != null && drrYrCode.Length > 0)
                    dYrMDays = Convert.ToDouble(drrYrCode[0]["VALUE"]);

            }
            if (dtMaster != null && dtMaster.Rows.Count > 0)
            {
                DataRow[] drrMaster = dtMaster.Select("PAYGROUP='" + PayGroup + "'");
                if (drrMaster != null && drrMaster.Length > 0)
                {
                    dPaymonthworkingdayperweek = Convert.ToDouble(drrMaster[0]["DAYWORKPERWEEK"]);
                    dPaymonthworkingdays = Convert.ToDouble(drrMaster[0]["WORK_DAY1"]);
                    dPaymonthworkingdays2 = Convert.ToDouble(drrMaster[0]["WORK_DAY2"]);

                    // The pay group's period start and end are stored on clsComp before any
                    // formula is called; they stay unset when the pay group has no master row.
                    clsComp.PERIODSTARTDATE = Convert.ToDateTime(drrMaster[0]["START_DATE"]);
                    clsComp.PERIODENDDATE = Convert.ToDateTime(drrMaster[0]["END_DATE"]);

                }

            }
            if (dtPparaDr != null && dtPparaDr.Rows.Count > 0)
            {

                DataRow[] drrPara = dtPparaDr.Select("DAY_DESC='" + dayDesc + "'");
                if (drrPara != null && drrPara.Length > 0)
                {
                    dDayWorkingHour = Convert.ToDouble(drrPara[0]["DAILY_HOUR"]);

                }
            }


            // FUND_INITIAL supplies the month count for the year formula: "6" gives 6, while
            // blank, unparsable or "0" all end as 12.
            int nFundInitial = 12;
            if (CYMonthDays.Trim() != "")
            {
                try
                {
                    nFundInitial = Int32.Parse(CYMonthDays);
                }
                catch
                {
                    nFundInitial = 0;
                }
            }
            if (nFundInitial == 0)
                nFundInitial = 12;

            string DAY01 = "01";
            var DAY02 = "02";
            var DAY03 = "03";
            var DAY04 = "04";
            var DAY00 = "00";
            var DAY06 = "06";
            var DAY07 = "07";
            var DAY08 = "08";
            var DAY09 = "09";
            var DAY11 = "11";
            var DAY10 = "10";




            // A zero total writes zero rates directly, skipping the formulas and the division by
            // daily hours.
            if (dAmt == 0)
            {
                dr["DRATE"] = 0;
                dr["HRATE"] = 0;
            }
            else
            {
                // Only the first character of PAY_TYPE chooses the method. D uses the total as the
                // daily rate, S goes through a divisor formula, and H multiplies by daily hours;
                // any other or empty type leaves the rate at 0.
                if (dayDesc.Length > 0 && dayDesc.Substring(0, 1) == "D")
                {
                    dResult = dAmt;

                }
                else if (dayDesc.Length > 0 && dayDesc.Substring(0, 1) == "S")
                {
                    if (IsCP22AOLDDivisorPeriod == DAY10)
                        dResult = clsComp.CalWorkDayMonthFormulaYear(dAmt, dYrMDays, nFundInitial);
                    else if (IsCP22AOLDDivisorPeriod == DAY01)
                        dResult = clsComp.CalWorkDayMonthFormula(true, dAmt, dPaymonthworkingdays, dPaymonthworkingdays2, 0);
                    else if (IsCP22AOLDDivisorPeriod == DAY02)
                        dResult = clsComp.CalWorkDayWeekFormula(dAmt, dPaymonthworkingdayperweek);
                    else if (IsCP22AOLDDivisorPeriod == DAY07)
                        dResult = clsComp.CalDay14MonthFormula(dAmt);
                    else if (IsCP22AOLDDivisorPeriod == DAY00)
                        dResult = clsComp.CalDay24MonthFormula(dAmt);
                    else if (IsCP22AOLDDivisorPeriod == DAY09)
                        dResult = clsComp.CalDay16MonthFormula(dAmt);
                    else if (IsCP22AOLDDivisorPeriod == DAY08)
                        dResult = clsComp.CalDay30MonthFormula(dAmt);
                    else if (IsCP22AOLDDivisorPeriod == DAY03)
                        dResult = clsComp.CalDay26MonthFormula(dAmt);
                    else if (IsCP22AOLDDivisorPeriod == DAY04)
                        dResult = clsComp.CalDay22MonthFormula(dAmt);
                    else if (IsCP22AOLDDivisorPeriod == DAY06)
                        dResult = clsComp.CalendarDayFormula(dAmt);
                    else if (IsCP22AOLDDivisorPeriod == DAY11)
                        dResult = clsComp.WorkingHrsYearFormula(dAmt);
                    else if (IsCP22AOLDDivisorPeriod == PayGroup)
                        dResult = clsComp.CalPayGroupMonthFormula(dAmt);

                }
                else if (dayDesc.Length > 0 && dayDesc.Substring(0, 1) == "H")
                    dResult = dDayWorkingHour * dAmt;

                // Worked: an H row with TOTAL 10 and DAILY_HOUR 8 gives DRATE 80 and HRATE 10. A D
                // row with TOTAL 120 and DAILY_HOUR 8 gives DRATE 120 and HRATE 15.
                dr["DRATE"] = EPayrollBasePage.FltRound(dResult, 2);
                dr["HRATE"] = EPayrollBasePage.FltRound(dResult / dDayWorkingHour, 2);


            }

        }



    }
}
