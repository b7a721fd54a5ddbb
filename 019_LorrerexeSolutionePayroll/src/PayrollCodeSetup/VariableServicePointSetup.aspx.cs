using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.WebUtil;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class VariableServicePointSetup : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindCode();

                listboxCompany.SelectedIndex = 0;
                Bind(LoginSession.Year, listboxCompany.SelectedValue);

                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    DataView dvRights = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);
                    dvRights.RowFilter = "NODE_ID = '2812'";

                    if (dvRights != null && dvRights.Count > 0)
                    {
                        if (dvRights[0]["ALLOW_EDIT"].ToString() != "T")
                        {
                            btnSave.Visible = false;
                        }
                    }
                }
            }
        }

        protected void BindCode()
        {
            CompanyService.CompanyBALClient ot = new CompanyService.CompanyBALClient();
            Profile eP = new Profile();
            eP.Code = EPayrollSession.sCompanyProfileCode;
            eP.Country.Name = EPayrollSession.Country;

            AccessToken myToken = GetAccessToken();

            DataTable CodeList = ot.LoadCompanyCodeAndNameByCountryAndProfileCode(eP, myToken).Tables[0];
            if (CodeList != null && CodeList.Rows.Count > 0)
            {
                DataColumn dcAuditDate = CodeList.Columns.Add("DESC_CODE");

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    dcAuditDate.Expression = CodeList.Columns[0].ColumnName + "+' ['+" + CodeList.Columns[1].ColumnName + "+']'";
                }
                else
                {
                    dcAuditDate.Expression = CodeList.Columns[1].ColumnName + "+' ['+" + CodeList.Columns[0].ColumnName + "+']'";
                }

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    CodeList.DefaultView.Sort = CodeList.Columns[0].ColumnName + " ASC";
                }
                else
                {
                    CodeList.DefaultView.Sort = CodeList.Columns[1].ColumnName + " ASC";
                }
                listboxCompany.DataSource = CodeList;
                listboxCompany.DataBind();
                listboxCompany.Items.Remove(listboxCompany.Items.FindByValue("ALL"));

                if (EPayrollSession.ShowAllCompany != "1")
                {
                    listboxCompany.Items.Remove(string.Empty); // Remove first blank row
                }
            }
        }

        private void Bind(string Year, string CompanyCode)
        {

            AllowanceService.AllowanceBALClient ot = new AllowanceService.AllowanceBALClient();
            AccessToken parameters = GetAccessToken();

            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            ds = ot.GetVariableServicePointByCompanyCode(CompanyCode, Convert.ToInt32(Year), parameters);
            if (ds != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }

            gvSvsPeriod.DataSource = dt;
            gvSvsPeriod.DataBind();

            foreach (GridViewRow dr in gvSvsPeriod.Rows)
            {
                if (((Label)dr.FindControl("lblPeriod")).Text == LoginSession.Period)
                {
                    dr.BackColor = System.Drawing.ColorTranslator.FromHtml("#A1DCF2");
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool success = true;

            try
            {
                AllowanceService.AllowanceBALClient ot = new AllowanceService.AllowanceBALClient();
                AccessToken parameters = GetAccessToken();

                List<VariableServicePoint> lstSvs = new List<VariableServicePoint>();
                VariableServicePoint oSvs;

                for (int i = 0; i < gvSvsPeriod.Rows.Count; i++)
                {
                    string sID = ((IDictionary)gvSvsPeriod.DataKeys[i].Values)["ID"].ToString();
                    string sPeriod = ((Label)gvSvsPeriod.Rows[i].FindControl("lblPeriod")).Text;
                    string sPercent = ((TextBox)gvSvsPeriod.Rows[i].FindControl("txtPercent")).Text;
                    string sUserID = ((Label)gvSvsPeriod.Rows[i].FindControl("lblUserID")).Text;

                    string sHidPercent = ((HiddenField)gvSvsPeriod.Rows[i].FindControl("hfPercent")).Value;

                    if (sID.Trim() == string.Empty)
                    {
                        sID = "-1";
                    }
                    if (sPercent.Trim() == string.Empty)
                    {
                        sPercent = "0";
                    }
                    if (sHidPercent.Trim() == string.Empty)
                    {
                        sHidPercent = "0";
                    }

                    oSvs = new VariableServicePoint();
                    oSvs.ID = Convert.ToInt32(sID);
                    oSvs.Percents = Convert.ToDecimal(sPercent);
                    oSvs.Period = sPeriod;
                    oSvs.UserID = sUserID;
                    oSvs.CompanyCode = listboxCompany.SelectedValue;
                    oSvs.Modified_Date = DateTime.Now;
                    oSvs.Cycle = LoginSession.Cycle;

                    if (Convert.ToDecimal(sHidPercent) != oSvs.Percents)
                    {
                        lstSvs.Add(oSvs);
                    }
                }
                if (lstSvs.Count > 0)
                {
                    ot.SaveVariableServicePoint(lstSvs, parameters);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                success = false;
            }

            if (success == true)
            {
                Bind(LoginSession.Year, listboxCompany.SelectedValue);
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
        }

        protected void listboxCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            Bind(LoginSession.Year, listboxCompany.SelectedValue);
            txtSearch.Text = string.Empty;
        }
    }
}
