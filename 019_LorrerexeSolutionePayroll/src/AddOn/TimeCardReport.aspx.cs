/*
 * Collects time card report criteria and hands them to TimeCardReportFlexCel.aspx. Every request
 * reads the user, year and period from the session tokens. The first request also opens the
 * database connection, fills the default date range and the employee and department range lists,
 * then closes the connection. The report and PDF buttons copy the chosen criteria into a
 * TimeCardItem that differs only in ExportTo, store it in Session under TimeCardItem and redirect,
 * so the next page relies on that session entry.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.Class;



namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class TimeCardReport : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Variables
        protected string sUserId = string.Empty;
        private string Period;
        private string sYear;
        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;
        private string XQuery;
        private string UQuery;
        private Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEmsGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

        /// <summary>
        /// Bounds of the login year, built in Page_Load and passed only to the employee list fills.
        /// </summary>
        private DateTime FromDate ;
        private DateTime ToDate;
        #endregion



        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {
           
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();


            sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToString();
            string sMonth = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month;
            Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // The strings are written day first, so year 2024 gives 01/01/2024 and 31/12/2024.
            // Convert.ToDateTime reads them as intended only under a culture that parses the day
            // before the month.
            FromDate = Convert.ToDateTime("01/01/" + sYear);
            ToDate = Convert.ToDateTime("31/12/" + sYear);
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (!IsPostBack)
            {
                // The fill calls between OpenDB and CloseDB use DbConn, so the connection must be
                // open while they run.
                OpenDB();

                Date_Bind();

                empddlDatabinding();
                BindDepartment();
                
                CloseDB();
               
            }
        }

        #endregion
        
        protected void btnReport_Click(object sender, EventArgs e)
         {
             TimeCardItem item = new TimeCardItem();
             item.FromEmployee = ddlFromEmployee.SelectedValue.Trim();
             item.ToEmployee = ddlToEmployee.SelectedValue.Trim();
             // Both dates go through DateTime.Parse under the current culture, and text that does
             // not parse throws here.
             item.FromDate = DateTime.Parse(txtStartDate.Text);
             item.ToDate = DateTime.Parse(txtEndDate.Text);
             item.GroupBy = ddlGroup.SelectedValue.Trim();
             item.FilterBy = ddlFilter.SelectedValue.Trim();
             item.ReportType = ddlReport.SelectedValue.Trim();
             item.ExportTo = "EXCEL";
             item.SortBy = ddlSortBy.SelectedValue;

             item.Department = EMSGlobal.SetFromToQuery(ddlDepFrom,ddlDepTo);
             // Group DEP maps to DEPARTMENT_CODE and SEC to SECTION_CODE; any other value,
             // including empty, maps to DIVISION_CODE. The comparison ignores case and surrounding
             // spaces.
             if (ddlGroup.SelectedValue.Trim().ToUpper() == "DEP")
             {
                 item.Code = "DEPARTMENT_CODE";
             }
             else if (ddlGroup.SelectedValue.Trim().ToUpper() == "SEC")
             {
                 item.Code = "SECTION_CODE";
             }
             else
             {
                 item.Code = "DIVISION_CODE";
             }


             // Turns each date into a yyyyMM period: 15/03/2024 formats as dd/MM/yyyy,
             // Substring(6,4) takes 2024 and Substring(3,2) takes 03, giving 202403.
             item.FromPeriod = DateTime.Parse(txtStartDate.Text).ToString("dd/MM/yyyy").Substring(6, 4) + DateTime.Parse(txtStartDate.Text).ToString("dd/MM/yyyy").Substring(3, 2);
             item.ToPeriod = DateTime.Parse(txtEndDate.Text).ToString("dd/MM/yyyy").Substring(6, 4) + DateTime.Parse(txtEndDate.Text).ToString("dd/MM/yyyy").Substring(3, 2);
             
             // The item reaches the report page only through this session entry; Response.Redirect
             // then ends this request.
             Session["TimeCardItem"] = item;
             Response.Redirect("TimeCardReportFlexCel.aspx");

         }

         protected void btnExportPDF_Click(object sender, EventArgs e)
         {
             // Same criteria as the report button, but ExportTo is "PDF".
             TimeCardItem item = new TimeCardItem();
             item.FromEmployee = ddlFromEmployee.SelectedValue.Trim();
             item.ToEmployee = ddlToEmployee.SelectedValue.Trim();
             item.FromDate = DateTime.Parse(txtStartDate.Text);
             item.ToDate = DateTime.Parse(txtEndDate.Text);

             item.GroupBy = ddlGroup.SelectedValue.Trim();
             item.FilterBy = ddlFilter.SelectedValue.Trim();
             item.ReportType = ddlReport.SelectedValue.Trim();
             item.ExportTo = "PDF";
             item.SortBy = ddlSortBy.SelectedValue;
             item.Department = EMSGlobal.SetFromToQuery(ddlDepFrom,ddlDepTo);

             if (ddlGroup.SelectedValue.Trim().ToUpper() == "DEP")
             {
                 item.Code = "DEPARTMENT_CODE";
             }
             else if (ddlGroup.SelectedValue.Trim().ToUpper() == "SEC")
             {
                 item.Code = "SECTION_CODE";
             }
             else
             {
                 item.Code = "DIVISION_CODE";
             }

             item.FromPeriod = DateTime.Parse(txtStartDate.Text).ToString("dd/MM/yyyy").Substring(6, 4) + DateTime.Parse(txtStartDate.Text).ToString("dd/MM/yyyy").Substring(3, 2);
             item.ToPeriod = DateTime.Parse(txtEndDate.Text).ToString("dd/MM/yyyy").Substring(6, 4) + DateTime.Parse(txtEndDate.Text).ToString("dd/MM/yyyy").Substring(3, 2);

             Session["TimeCardItem"] = item;
             Response.Redirect("TimeCardReportFlexCel.aspx");
         }

         /// <summary>
         /// Fills the date boxes with the whole login period. Period 202402 splits into year 2024
         /// and month 02, and DaysInMonth gives 29, so the range is 01/02/2024 to 29/02/2024.
         /// Period must hold at least six characters.
         /// </summary>
         private void Date_Bind()
         {
             string year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim().Substring(0, 4);
             string period1 = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim().Substring(4, 2);
             string period2 = DateTime.DaysInMonth(year.ToInt(), period1.ToInt()).ToString();


             txtStartDate.Text = "01/" + period1 + "/" + year;
             txtEndDate.Text = period2 + "/" + period1 + "/" + year;

         }

         private void empddlDatabinding()
         {
             
             // Both lists are filled with identical arguments, including the query filters and the
             // login-year dates.
             Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, sYear.ToString());
             Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, sYear.ToString());
             
             // The defaults span the whole list, with the first entry as From and the last as To.
             // With no entries, each list gets one blank item so SelectedValue reads as an empty
             // string.
             if (ddlFromEmployee.Items.Count > 0)
             {
                 ddlFromEmployee.SelectedIndex = 0;
                 ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
                 
             }
             else
             {
                 ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                 ddlToEmployee.Items.Insert(0, new ListItem("", ""));
             }
         }

         protected void BindDepartment()
         {
             // Both department lists are filled with the same arguments so they hold the same
             // entries.
             Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDepFrom, "CODE", "Code", "DESC", "CATEGORY", "DEP", "IsActive", "1", "[DESC]");
             Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDepTo, "CODE", "Code", "DESC", "CATEGORY", "DEP", "IsActive", "1", "[DESC]");

             // Uses the same defaults as the employee range: the first and last entries, or a
             // blank item when the list is empty.
             if (ddlDepFrom.Items.Count > 0)
             {
                 ddlDepFrom.SelectedIndex = 0;
                 ddlDepTo.SelectedIndex = ddlDepTo.Items.Count - 1;
             }
             else
             {
                 ddlDepFrom.Items.Insert(0, new ListItem("", ""));
                 ddlDepTo.Items.Insert(0, new ListItem("", ""));
             }

         }
    }
}
