/*
 * Backs the settlement bank setup page: Page_Load prepares the form, and the static web methods
 * serve the page's script. Page_Load checks access for node 1070, locks the country list, attaches
 * a Bank Master dialog whose URL param is 2 or 1 depending on currency mode, country and company,
 * and hides parts of the page for querytype=IframeSett. Each web method builds a service token
 * from session values and calls one service. Save, Update and Delete first pass CheckRight, and
 * the lookups return rows as JSON through ToJson, except GetSettlement, which returns the
 * service's string as it is.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.MultiCurrencyService;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Web.Services;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using System.Web;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.CodeService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class SettlementBankSetup : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // AccessRight and the disabling of ddlCountry come before the IsPostBack check, so
            // they also run on postbacks.
            AccessRight("1070", hdnAccessRight);
            ddlCountry.Enabled = false;
            if (!IsPostBack)
            {
                if (EPayrollSession.Customize_Company == "TPLM")
                {
                    labCompanyAndEPF.Text = "EPF Account No.";
                }
                else
                {
                    labCompanyAndEPF.Text = "Company Name";
                }

                // Param 2 goes to multi-currency mode, country MALAYSIA, or company KST, BEINSG or
                // LAP; every other session gets param 1. Both dialogs are 750 by 395.
                if ((EPayrollSession.sMultiCurrency == "MULTI" ) 
                    || (EPayrollSession.Country == "MALAYSIA")
                    || (EPayrollSession.Customize_Company == "KST")
                    || (EPayrollSession.Customize_Company == "BEINSG")
                    || (EPayrollSession.Customize_Company == "LAP"))
                {
                    string sURL = "../../PayrollCodeSetup/N_BankMasterSetup.aspx?param=2";
                    JQueryDialogAppendIFrame(btnBankMasterBrowse2.ID, "Bank Master",
                                             750, 395, false, true, JQueryUIEffectShow.fade,
                                             JQueryUIEffectHide.fade, sURL);
                }
                else
                {
                    string sURL = "../../PayrollCodeSetup/N_BankMasterSetup.aspx?param=1";
                    JQueryDialogAppendIFrame(btnBankMasterBrowse2.ID, "Bank Master",
                                             750, 395, false, true, JQueryUIEffectShow.fade,
                                             JQueryUIEffectHide.fade, sURL);
                }
            }

            // With querytype=IframeSett the header is hidden on the server, and btnClose gets an
            // inline display:none, so it still renders but is not shown. Any other querytype value
            // changes nothing.
            if (Request.QueryString["querytype"] != null)
            {
                if (Request.QueryString["querytype"] == "IframeSett")
                {
                    header.Visible = false;
                    btnClose.Attributes.Add("style", "display:none");
                }
            }
        }

        /// <summary>
        /// Throws unless a user is signed in and, where the user's access rows (the session token's, which
        /// page load's AccessRight reads) hold this page's node 1070, its right (ALLOW_ADD, ALLOW_EDIT or
        /// ALLOW_DELETE) is "T". Without a row for the node, page load's AccessRight leaves the rights open.
        /// </summary>
        private static void CheckRight(string sAllow)
        {
            EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            DataRow[] rows = (token == null || token.DtUserAccess == null) ? new DataRow[0] : token.DtUserAccess.Select("NODE_ID = '1070'");
            if (token == null || (rows.Length > 0 && rows[0][sAllow].ToString().Trim() != "T"))
                throw new UnauthorizedAccessException("You have no right to change the settlement banks.");
        }

        [WebMethod]
        public static void Save(Dictionary<string, object> param)
        {
            // The right is checked before the token is built, so a refused call throws
            // UnauthorizedAccessException and never reaches the service. Update and Delete build
            // the token the same way.
            CheckRight("ALLOW_ADD");
            AccessTokenDB token = new AccessTokenDB();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            token.LoginCountry = EPayrollSession.Country;
            token.LoginProfile = EPayrollSession.sProfileID;
            token.DefaultCompany = EPayrollSession.sCompanyCode;

            MultiCurrencyBALClient theService = new MultiCurrencyBALClient();
            theService.Settlement_Save(token, param);
        }

        [WebMethod]
        public static void Update(Dictionary<string, object> param)
        {
            // Needs ALLOW_EDIT; apart from the service call it matches Save.
            CheckRight("ALLOW_EDIT");
            AccessTokenDB token = new AccessTokenDB();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            token.LoginCountry = EPayrollSession.Country;
            token.LoginProfile = EPayrollSession.sProfileID;
            token.DefaultCompany = EPayrollSession.sCompanyCode;

            MultiCurrencyBALClient theService = new MultiCurrencyBALClient();
            theService.Settlement_Update(token, param);
        }

        [WebMethod]
        public static void Delete(Dictionary<string, object> param)
        {
            // Needs ALLOW_DELETE and passes param to Settlement_Delete unchanged.
            CheckRight("ALLOW_DELETE");
            AccessTokenDB token = new AccessTokenDB();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            token.LoginCountry = EPayrollSession.Country;
            token.LoginProfile = EPayrollSession.sProfileID;
            token.DefaultCompany = EPayrollSession.sCompanyCode;

            MultiCurrencyBALClient theService = new MultiCurrencyBALClient();
            theService.Settlement_Delete(token, param);
        }

        [WebMethod]
        public static string ddlCountry_DataBind(Dictionary<string, object> param)
        {
            // Ignores param and returns one row whose Code and Desc are both the session country,
            // or SINGAPORE when that is an empty string. For MALAYSIA the result is
            // [{"Code":"MALAYSIA","Desc":"MALAYSIA"}].
            DataTable dt = new DataTable();
            string sCountry = (EPayrollSession.Country != string.Empty) ? EPayrollSession.Country : "SINGAPORE";
            dt.Columns.Add("Code", typeof(string));
            dt.Columns.Add("Desc", typeof(string));
            dt.Rows.Add(sCountry, sCountry);

            return ToJson(dt);
        }

        [WebMethod]
        public static string ddlCompanyAndEPF_DataBind(Dictionary<string, object> param)
        {
            // Query is added to the caller's dictionary with Add, so a request that already sends
            // a Query key throws ArgumentException rather than being overwritten.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            AccessTokenDB token = new AccessTokenDB();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            token.LoginCountry = EPayrollSession.Country;
            token.LoginProfile = EPayrollSession.sProfileID;
            token.DefaultCompany = EPayrollSession.sCompanyCode;

            StatutoryService.StatutoryBALClient statutoryService = new StatutoryService.StatutoryBALClient();
            DataTable dt = statutoryService.Statutory_Get_Various_Fields_By_Param(token, param);

            // Multi-currency mode and companies KST, BEINSG and LAP get an extra ALL entry at the
            // end of the list. Unlike Page_Load's dialog choice, country MALAYSIA alone does not
            // add it, and the service table must have the four columns set here.
            if ((EPayrollSession.sMultiCurrency == "MULTI") 
                || (EPayrollSession.Customize_Company == "KST") 
                || (EPayrollSession.Customize_Company == "BEINSG")
                || (EPayrollSession.Customize_Company == "LAP"))
            {
                DataRow Row = null;
                Row = dt.NewRow();
                Row["COMPANYCODE"] = "ALL";
                Row["CompanyName"] = "ALL";
                // The value follows the page's pipe-separated layout: code first and name second,
                // both ALL, with the remaining fields empty.
                Row["DataValueField"] = "ALL|ALL||||||||";
                Row["CompName_CCode"] = "ALL (ALL)";
                dt.Rows.Add(Row);
            }

            return ToJson(dt);
        }

        [WebMethod]
        public static string GetBankInfo(Dictionary<string, object> param)
        {
            // Uses BO.AccessToken rather than AccessTokenDB and sets User.UserID, so it relies on
            // User existing once the token is constructed.
            BO.AccessToken token = new BO.AccessToken();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User.UserID = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            token.Customize_Company = EPayrollSession.Customize_Company;
            token.Country = EPayrollSession.Country;
            token.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;

            BO.Country country = new BO.Country();
            // param must carry a Country key; if the key is missing, KeyNotFoundException is
            // thrown.
            country.Name = param["Country"].ToString();

            BankBALClient theService = new BankBALClient();
            DataSet ds = theService.LoadByCountry(country, token);

            DataTable dt = new DataTable();
            dt.Columns.Add("BANK_ID");
            dt.Columns.Add("BANK_BRANCH");
            dt.Columns.Add("BankName");

            // Copies only BANK_ID, BANK_BRANCH and BankName from the first table, trimmed, so "
            // B01  " becomes "B01". An empty first table yields [].
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                DataRow dr = dt.NewRow();
                dr["BANK_ID"] = ds.Tables[0].Rows[i]["BANK_ID"].ToString().Trim();
                dr["BANK_BRANCH"] = ds.Tables[0].Rows[i]["BANK_BRANCH"].ToString().Trim();
                dr["BankName"] = ds.Tables[0].Rows[i]["BankName"].ToString().Trim();
                dt.Rows.Add(dr);
            }

            return ToJson(dt);
        }

        [WebMethod]
        public static string GetSettlement(Dictionary<string, object> param)
        {
            // BankCode is added as an empty string and Query as the user's filters. Both use Add,
            // so the caller must not send either key.
            param.Add("BankCode", "");
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            AccessTokenDB token = new AccessTokenDB();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            token.LoginCountry = EPayrollSession.Country;
            token.LoginProfile = EPayrollSession.sProfileID;
            token.DefaultCompany = EPayrollSession.sCompanyCode;

            MultiCurrencyBALClient theService = new MultiCurrencyBALClient();
            return theService.Settlement_GetBy_CompanyCode(token, param);
        }

        [WebMethod]
        public static string GetCurrencyCode(Dictionary<string, object> param)
        {
            AccessTokenDB token = new AccessTokenDB();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;
            token.LoginCountry = EPayrollSession.Country;
            token.LoginProfile = EPayrollSession.sProfileID;
            token.DefaultCompany = EPayrollSession.sCompanyCode;

            CodeBALClient theService = new CodeBALClient();
            DataSet ds = theService.GetByCategory(param, token);
            DataTable dt = new DataTable();

            // When the service returns no table, the result stays an empty table, which ToJson
            // turns into []. Otherwise rows are ordered by the DESC column, ascending.
            if (ds.Tables.Count > 0)
            {
                DataView dv = ds.Tables[0].DefaultView;
                dv.Sort = "DESC ASC";
                dt = dv.ToTable();
            }

            return ToJson(dt);
        }

        /// <summary>
        /// Turns each row into a dictionary of column name to cell value and serializes the list.
        /// The result is a JSON array with one object per row in table order, so a Code/Desc row
        /// becomes {"Code":"X","Desc":"X"}.
        /// </summary>
        public static string ToJson(DataTable dt)
        {
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            List<Dictionary<string, object>> parentRow = new List<Dictionary<string, object>>();
            Dictionary<string, object> childRow;

            foreach (DataRow parentDr in dt.Rows)
            {
                childRow = new Dictionary<string, object>();

                foreach (DataColumn parentDc in dt.Columns)
                {
                    childRow.Add(parentDc.ColumnName, parentDr[parentDc]);
                }

                parentRow.Add(childRow);
            }

            return serializer.Serialize(parentRow);
        }
    }
}
