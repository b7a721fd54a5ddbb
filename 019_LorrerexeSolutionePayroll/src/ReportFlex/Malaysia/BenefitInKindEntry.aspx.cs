/*
 * Serves a page whose browser script reads and edits benefit-in-kind records and their details
 * through static page web methods. Page_Load only applies an access-right check against the hidden
 * field. Each web method builds a fresh AccessTokenDB from the current session values and creates
 * a new IncomeTaxReportBALClient. It then passes the caller's parameter dictionary straight to one
 * service operation. Reads return the service's string unchanged and writes return nothing, so the
 * page keeps no state of its own between calls.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class BenefitInKindEntry : EPayrollBasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            #region Set The Access Rights

            // The numeric code is passed as given, together with the hidden field that AccessRight
            // receives; this is the page's only load step.
            AccessRight("13510", hdnAccessRight);

            #endregion
        }

        #region webmethods
        /// <summary>
        /// This is a static web method, so it has no page instance: everything it uses comes from
        /// the param dictionary and from the session values read below.
        /// </summary>
        [WebMethod()]
        public static string EABenefit_GetByEmpNo(Dictionary<string, object> param)
        {
            // The token is rebuilt from the session on each call, so a changed login or company
            // takes effect on the next request. The same seven assignments appear in every web
            // method here and must be kept in step if one of them changes.
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            // A new service client is made per call. The dictionary is forwarded unchanged, and
            // the service's string result goes back to the caller as is, so its format is set by
            // the service.
            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            return bal.EABenefit_GetByEmpNo(param, accessTokenDB);
        }

        /// <summary>
        /// Returns nothing to the caller; any exception thrown by the service call propagates out
        /// of the web method.
        /// </summary>
        [WebMethod()]
        public static void EABenefit_Insert(Dictionary<string, object> param)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            bal.EABenefit_Insert(param, accessTokenDB);
        }

        /// <summary>
        /// Follows the same steps as EABenefit_Insert, forwarding to the service's update
        /// operation.
        /// </summary>
        [WebMethod()]
        public static void EABenefit_Update(Dictionary<string, object> param)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            bal.EABenefit_Update(param, accessTokenDB);
        }

        /// <summary>
        /// Forwards to the service's delete operation; the record affected is chosen by the service
        /// from param and the token.
        /// </summary>
        [WebMethod()]
        public static void EABenefit_Delete(Dictionary<string, object> param)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            bal.EABenefit_Delete(param, accessTokenDB);
        }

        /// <summary>
        /// Exposed to the page as Save while forwarding to the service's EABenefitDetail_Insert
        /// operation.
        /// </summary>
        [WebMethod()]
        public static void EABenefitDetail_Save(Dictionary<string, object> param)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            bal.EABenefitDetail_Insert(param, accessTokenDB);
        }

        /// <summary>
        /// Forwards the detail delete to the service with the same token built from the session.
        /// </summary>
        [WebMethod()]
        public static void EABenefitDetail_Delete(Dictionary<string, object> param)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            bal.EABenefitDetail_Delete(param, accessTokenDB);
        }

        /// <summary>
        /// Returns the service's detail result string unchanged, just as EABenefit_GetByEmpNo does
        /// for the header records.
        /// </summary>
        [WebMethod()]
        public static string EABenefitDetail_Get(Dictionary<string, object> param)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            return bal.EABenefitDetail_Get(param, accessTokenDB);
        }

        /// <summary>
        /// Get Allowance Description
        /// </summary>
        [WebMethod()]
        public static string GetAllowance(Dictionary<string, object> param)
        {
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB = new Lorrerex.eSolution.ePayroll.BO.AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IIncomeTaxReportBAL bal = new Lorrerex.eSolution.ePayroll.IncomeTaxReportService.IncomeTaxReportBALClient();
            // The page-level name GetAllowance maps onto the service's
            // GetAllowanceForBenefitInKind operation, with param forwarded unchanged.
            return bal.GetAllowanceForBenefitInKind(param, accessTokenDB);
        }

        #endregion

    }
}
