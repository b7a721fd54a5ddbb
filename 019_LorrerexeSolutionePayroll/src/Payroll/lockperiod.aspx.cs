/*
 * Shows and updates lock flags by period for the company and country held in session. On first
 * load it fills the period dropdown with the twelve months of the login year and binds the grid
 * through a call to the lock service. Picking a period stores it in Session["YEAR"], which
 * RefreshData and PresetDDLItem read before the login token's period. Saving reads every grid
 * row's company, period and lock checkbox and sends them to the service in one call. Cancel
 * rebinds the grid from the service, which overwrites any checkbox changes that were not saved.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;

using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.CompanyCountryLockService;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
public class lockperiod : EPayrollBasePage
{
   CompanyCountryLockBALClient companycountrylockBAL;
    protected HtmlForm frmLockPeriod;
    protected ScriptManager scriptManager;
    protected HtmlGenericControl css3menu1;
    protected UpdatePanel UpdatePanel1;
    protected HtmlTable tblModify;
    protected Button btnSaveLock;
    protected Button btnCancelLock;
    protected Label lblCompanySelected;
    protected TextBox txtCompanySelected;
    protected Label lblYear;
    protected DropDownList ddlYear;
    protected CheckBox chkPaymentAll;
    protected GridView gvLockPeriod;
    protected AjaxControlToolkit.ModalPopupExtender mdlPopup;
    protected Panel pnlPopup;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // Clearing the stored choice on first load makes the page start from the login period,
            // not from a period picked on an earlier visit.
            Session["YEAR"] = null;
            if (Session["EPayrollToken"] != null)
                txtCompanySelected.Text = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
            else
                txtCompanySelected.Text = "";
            FillPeriodDDL();
            FillGrid();
        }

    }
    protected void FillGrid()
    {
        DataTable dt = RefreshData();
        gvLockPeriod.DataSource = dt;
        gvLockPeriod.DataBind();

        // The header row is only used when rows were bound, because with no data the grid may have
        // no header row.
        if (gvLockPeriod.Rows.Count  > 0)
        {
            gvLockPeriod.UseAccessibleHeader = true;
            gvLockPeriod.HeaderRow.TableSection = TableRowSection.TableHeader;
        }
    }

    protected DataTable RefreshData()
    {
        DataTable refreshdatatable;
        Query oQuery = new Query();
        companycountrylockBAL = new CompanyCountryLockBALClient(); 
        Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock Criteria =new BO.CompanyCountryLock();
        // If there is no EPayrollToken in session, the company and country criteria are empty
        // strings.
        Criteria.Company.Code = Session["EPayrollToken"] != null ? ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim() : "";
        Criteria.Country.Name = Session["EPayrollToken"] != null ? ((EPayrollToken)Session["EPayrollToken"]).Country.Trim() : "";
        try
        {
            // The period stored from the dropdown comes first, then the login token's period. Any
            // exception here, such as a missing LoginToken, falls back to the current year
            // followed by "01".
            if (Session["YEAR"] != null)
            {
                Criteria.Period.Value = Session["YEAR"].ToString();
            }
            else
            {
                Criteria.Period.Value = ((LoginToken)Session["LoginToken"]).Period;
            }
        }
        catch
        {
            Criteria.Period.Value = DateTime.Now.Year.ToString() + "01";
        }
        AccessToken oAccessToken = GetAccessToken();
        oQuery.UQuery = EMSGlobal.UserQuery();
        // Only the first table of the returned DataSet is bound.
        refreshdatatable = companycountrylockBAL.LoadbyCompanyandCountryandYearandQuery(Criteria, oQuery, oAccessToken).Tables[0];
        return refreshdatatable;
    }
    protected void FillPeriodDDL()
    {
        List<string> Periods = new List<string>();
        for (int i = 1; i <= 12; i++)
        {
            // Each entry is the year followed by a two-digit month, so month 3 becomes year +
            // "03", giving months 01 to 12.
            Periods.Add(LoginSession.Year + i.ToString().PadLeft(2, '0'));
        }

        ddlYear.DataSource = Periods;
        ddlYear.DataBind();
        PresetDDLItem();

        // This runs after PresetDDLItem, so the final selection is LoginSession.Period, not the
        // preset one.
        ddlYear.SelectedValue = LoginSession.Period;
        Periods = null;
    }
    protected void PresetDDLItem()
    {
        Period period = new Period();
        if (Session["YEAR"] != null)
        {
            period.Value = Session["YEAR"].ToString();
        }
        else if (Session["LoginToken"] != null)
        {
            period.Value = ((LoginToken)Session["LoginToken"]).Period;
        }
        // The match uses sPeriod, not Value. An item is selected only if the list holds it, and
        // any earlier selection is cleared first.
        if (ddlYear.Items.FindByValue(period.sPeriod) != null)
        {
            ddlYear.SelectedIndex = -1;
            ddlYear.Items.FindByValue(period.sPeriod).Selected = true;
        }
    }
    protected void btnSaveLock_Click(object sender, EventArgs e)
    {
        GridView gv = gvLockPeriod;
        List<BO.CompanyCountryLock> oCompanyCountryLockList = new List<BO.CompanyCountryLock>();
        companycountrylockBAL = new CompanyCountryLockBALClient();
        for (int index = 0; index < gv.Rows.Count; index++)
        {
            BO.CompanyCountryLock oCompanyCountryLock = new BO.CompanyCountryLock();

            // The row template must contain lblCompanyCode, lblPeriod and chkLock, because each is
            // cast and read without a null check.
            oCompanyCountryLock.Company.Code = ((Label)gv.Rows[index].FindControl("lblCompanyCode")).Text;
            // The country comes from EPayrollSession.Country for every row, not from the grid.
            oCompanyCountryLock.Country.Name = EPayrollSession.Country;
            oCompanyCountryLock.Period.Value = ((Label)gv.Rows[index].FindControl("lblPeriod")).Text;
            oCompanyCountryLock.Lock = ((CheckBox)gv.Rows[index].FindControl("chkLock")).Checked;

            oCompanyCountryLockList.Add(oCompanyCountryLock);

        }
        AccessToken oAccessToken = GetAccessToken();
        // Every bound row is sent, whether changed or not. The success message follows only if
        // this call returns without an exception.
        companycountrylockBAL.UpdateLockByCompanyandCountryandPeriod(oCompanyCountryLockList.ToArray(),oAccessToken);
        MsgBoxPayroll(Page, MessageIcon.Success, "Data Saved Successfully!", false, null);
    }
    protected void btnCancelLock_Click(object sender, EventArgs e)
    {
        FillGrid();
    }

    protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Keeping the choice in session lets later requests and RefreshData use this period until
        // a new first load clears it.
        Session["YEAR"] = ddlYear.SelectedValue;
        FillGrid();
    }
}
}
