/*
 * Serves a payroll chart page that fills its filter controls from several service clients and
 * supplies chart data as JSON to a client-side script. On the first load it binds the period,
 * cycle, chart option and group type lists, then the multi-select department list, whose source
 * depends on the selected group type. Changing the group type rebinds that list and reopens the
 * range popup. The static web method reads its eight arguments by position and builds a filter
 * plus a session-based query. It loads the data once, or twice when comparing periods, and returns
 * both result sets in one JSON object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.GraphicService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.CountryService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CycleService;
using Lorrerex.eSolution.Class;
using Newtonsoft.Json;
using System.Data.Common;
using Lorrerex.eSolution.ePayroll.ReportService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Chart
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GraphicalAnalysis : EPayrollBasePage
    {
        /// <summary>
        /// Each bind method creates a new client and stores it here, and a Web Forms page instance
        /// lives for one request, so no client is reused across requests.
        /// </summary>
        CycleBALClient cycleBAL;
        PeriodBALClient periodBAL;
        CompanyBALClient companyBAL;
        CodeBALClient codeBAL;
        GraphicBALClient graphicBAL;
        ReportBALClient reportBAL;

        #region "Page Event"


        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request lets postbacks keep the user's selections through
            // view state instead of resetting them.
            if (!Page.IsPostBack)
            {

                Period period = new Period();
                // The login session's period picks which year's periods are listed and is also the
                // item preselected in both lists.
                period.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
                BindDDLPeriod(ddlPeriodFrom, period);
                BindDDLPeriod(ddlPeriodTo, period);

                // Group types must be bound before departments, because BindDepartment reads
                // ddlType.SelectedValue, which after DataBind is the first item's value.
                BindCycle();
                BindGraphicReportType();
                BindGraphicGroupType();
                BindDepartment();

            }
        }

        #endregion

        protected void BindDepartment()
        {
            var accessToken = GetAccessToken();
            string strTextField = "";
            string strValuefield = "";
            DataTable oCountryTable;

            // "COMPANY" lists companies by name and code; any other group type value is used as a
            // code category, limited to active codes.
            if (ddlType.SelectedValue == "COMPANY")
            {
                companyBAL = new CompanyBALClient();
                strTextField = "CompanyName"; strValuefield = "CompanyCode";
                oCountryTable = companyBAL.LoadCodeandName(accessToken).Tables[0];
            }
            else
            {
                codeBAL = new CodeBALClient();
                Code code = new Code();
                code.IsActive = 1;
                code.Category.Code = ddlType.SelectedValue;
                strTextField = "DESC";
                strValuefield = "CODE";
                oCountryTable = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accessToken).Tables[0];
            }
            // The sort uses the display column, so the list is alphabetical by name or description
            // rather than by code.
            oCountryTable.DefaultView.Sort = strTextField + " ASC";
            mtsddlDepartment.TextFieldName = strTextField;
            mtsddlDepartment.ValueFieldName = strValuefield;
            mtsddlDepartment.ClickOnCheckAll(false);
            mtsddlDepartment.DataBind(oCountryTable);
        }

        protected void BindCycle()
        {
            var accessToken = GetAccessToken();
            cycleBAL = new CycleBALClient();
            var records = cycleBAL.Load(accessToken).ToTable();
            mtsddlCycle.DataBind(records);
        }

        protected void BindGraphicReportType()
        {
            var accessToken = GetAccessToken();
            graphicBAL = new GraphicBALClient();
            var records = graphicBAL.LoadReportType(accessToken);
            ddlChartOption.DataSource = records;
            ddlChartOption.DataBind();
        }
        protected void BindGraphicGroupType()
        {
            var accessToken = GetAccessToken();
            reportBAL = new ReportBALClient();
            // These names must match properties of the records returned by LoadGroupType, or
            // DataBind throws.
            ddlType.DataTextField = "Desc";
            ddlType.DataValueField = "Value";
            var records = reportBAL.LoadGroupType(accessToken);
            ddlType.DataSource = records;
            ddlType.DataBind();
        }

        protected void BindDDLPeriod(DropDownList ddl, Period period)
        {
            var accessToken = GetAccessToken();
            periodBAL = new PeriodBALClient();
            ddl.DataSource = periodBAL.LoadbyYear(period, accessToken);
            ddl.DataBind();
            // FindByValue returns null when the session period is not among the loaded periods,
            // and setting Selected then throws, so that period must exist in its year's list.
            ddl.Items.FindByValue(period.Value).Selected = true;
        }

        protected void ddlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDepartment();

            // Reopens the range popup after the autopostback caused by the type change, so the
            // user stays in the dialog.
            ModalPopupRange.Show();
        }

        /// <summary>
        /// One chart point. JavaScriptSerializer writes it as {"ITEM":...,"AMT":...}, so the client
        /// script reads these exact property names.
        /// </summary>
        public class YourDataModel
        {
            public string ITEM { get; set; }
            public double AMT { get; set; }
        }


        /// <summary>
        /// The web method is static and cannot call the instance GetAccessToken, so it builds the
        /// token from session values here.
        /// </summary>
        protected static AccessToken GetAccessTokenStatic()
        {
            AccessToken accessToken = new AccessToken();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            return accessToken;
        }

        /// <summary>
        /// The true argument enables session state, which GetAccessTokenStatic and the query setup
        /// both read.
        /// </summary>
        [WebMethod(true)]
        public static string GetAllRecords(Dictionary<string, string>
 param)
        {
            GraphicBALClient obj = new GraphicBALClient();
            GraphicGroup o = new GraphicGroup();

            // Keys are ignored. Values are taken by position as search param, search type, cycles,
            // item group, report type, period from, period to and compare flag, so fewer than
            // eight values throws.
            List<string> para = param.Values.ToList();
            o.GroupBy.SearchParam = para[0].ToString();
            o.GroupBy.SearchType = para[1].ToString();
            o.Cycles = para[2].ToString();
            string ItemGroup = para[3].ToString();
            o.ReportType = para[4].ToString();
            o.PeriodFrom.Value = para[5].ToString();
            o.PeriodTo.Value = para[6].ToString();
            var ischangeperiod = para[7].ToString();
            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace.
            // Anything else throws FormatException.
            bool isChange = bool.Parse(ischangeperiod);

            EMSGlobal _emsGlobal = new EMSGlobal();

            // The row filters come from the session, so results follow the logged-in user's
            // restrictions.
            Query query = new Query()
            {
                UQuery = _emsGlobal.EmsGlobalQuery(),
                XQuery = EPayrollSession.XQuery,
                WQuery = EPayrollSession.WQuery,
                WageQuery = EPayrollSession.sIsWageHIde,
                AccessQuery = EPayrollSession.sIsQuery
            };

            AccessToken accessToken = GetAccessTokenStatic();

            var itemAmt1List = new List<YourDataModel>();
            var itemAmt2List = new List<YourDataModel>();
            // Without comparison, one load covers the whole range and itemAmt2 stays empty,
            // serializing as [].
            if (!isChange)
            {
                var table = obj.LoadData(o, query, accessToken).Tables[0];

                foreach (DataRow row in table.Rows)
                {
                    itemAmt1List.Add(new YourDataModel
                    {
                        ITEM = row["ITEM"].ToTrim(),
                        AMT = row["AMT"].ToDouble()
                    });
                }
            }
            else
            {
                var periodFrom = para[5].ToString();
                var periodTo = para[6].ToString();

                o.PeriodFrom.Value = periodFrom;
                o.PeriodTo.Value = periodTo;

                var table1 = obj.LoadData(o, query, accessToken).Tables[0];

                foreach (DataRow row in table1.Rows)
                {
                    itemAmt1List.Add(new YourDataModel
                    {
                        ITEM = row["ITEM"].ToTrim(),
                        AMT = row["AMT"].ToDouble()
                    });
                }

                // The second load covers only the end period. For a range 01 to 06, itemAmt1
                // covers 01–06 and itemAmt2 covers 06 alone.
                o.PeriodFrom.Value = periodTo;
                o.PeriodTo.Value = periodTo;

                var table2 = obj.LoadData(o, query, accessToken).Tables[0];

                foreach (DataRow row in table2.Rows)
                {
                    itemAmt2List.Add(new YourDataModel
                    {
                        ITEM = row["ITEM"].ToTrim(),
                        AMT = row["AMT"].ToDouble()
                    });
                }
            }


            var serializer = new JavaScriptSerializer();
            string json = serializer.Serialize(itemAmt1List);
            string itemAmt2 = serializer.Serialize(itemAmt2List);

            // Both parts are already JSON arrays, giving for example { "itemAmt1":
            // [{"ITEM":"A","AMT":10}], "itemAmt2": [] }.
            return "{ \"itemAmt1\": " + json + ", \"itemAmt2\": " + itemAmt2 + " }";
        }
    }
}
