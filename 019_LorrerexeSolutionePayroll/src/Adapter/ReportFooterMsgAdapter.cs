/*
 * Builds a report-service request from values held in the current EPayroll session and returns the
 * footer text the service sends back as a string. Each public method first refreshes the shared
 * access field from the session, then fills a ReportUtility with the session profile and a footer
 * format code. It calls BindTextEditor on a new ReportBALClient and disposes the client in a
 * finally block.
 */
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil.DBService;
using System.Security.Cryptography;
using Lorrerex.eSolution.ePayroll.ReportService;
using System.Web.Services;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// This class retrieves report footer messages from the report service
    /// </summary>
    public class ReportFooterMsgAdapter
    {
        /// <summary>
        /// This method gets the Access Token DB Instance
        /// </summary>
        /// <returns>
        /// Returns the Access Token DB Instance
        /// </returns>
        private AccessTokenDB GetAccessTokenDB()
        {
            AccessTokenDB objAccessTokenDB = new AccessTokenDB();
            // Every value is read from session state at call time, so the token reflects whoever
            // is logged in when the footer is requested; Country fills both Country and
            // LoginCountry.
            objAccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            objAccessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            objAccessTokenDB.User = EPayrollSession.Empno;
            objAccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            objAccessTokenDB.LoginProfile = EPayrollSession.sCompanyProfileCode;
            objAccessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;
            objAccessTokenDB.Customize_Company = EPayrollSession.Customize_Company;
            objAccessTokenDB.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            objAccessTokenDB.Country = EPayrollSession.Country;
            objAccessTokenDB.LoginCountry = EPayrollSession.Country;
            objAccessTokenDB.IsTimesSolution = EPayrollSession.IsTimesSolution;

            return objAccessTokenDB;
        }
        /// <summary>
        /// Both public methods overwrite this field before using it, so the initial instance is
        /// never passed to the service.
        /// </summary>
        AccessTokenDB access = new AccessTokenDB();

        public string ADDFooterMessage()
        {
            access = GetAccessTokenDB();
            string FooterMessage = string.Empty;
           
            ReportBALClient Client = new ReportBALClient();
            ReportUtility reportUtility = new ReportUtility();
            reportUtility.profilecode = EPayrollSession.sProfileID;
            // The format code is fixed to "R" here, whereas ADDFooterMessageCustomizedReportType
            // takes it from the caller.
            reportUtility.ReportFooterFormat = "R";
            try
            {
                // If BindTextEditor throws, the finally block still runs and the exception
                // propagates, so no empty string is returned in that case.
                FooterMessage = Client.BindTextEditor(reportUtility, access).ToString();
            }
            finally
            {
                // A faulted WCF channel cannot be closed cleanly, so it is aborted; a healthy one
                // is closed normally.
                if (Client.State == System.ServiceModel.CommunicationState.Faulted)
                    Client.Abort();
                else
                    Client.Close();
            }

            return FooterMessage;

        }


        /// <summary>
        /// Calling this with "R" sends the same request as ADDFooterMessage.
        /// </summary>
        public string ADDFooterMessageCustomizedReportType(string reportType)
        {

            access = GetAccessTokenDB();
            string FooterMessage = string.Empty;
            ReportBALClient Client = new ReportBALClient();
            ReportUtility reportUtility = new ReportUtility();
            reportUtility.profilecode = EPayrollSession.sProfileID;
            reportUtility.ReportFooterFormat = reportType;
            try
            {
                FooterMessage = Client.BindTextEditor(reportUtility, access).ToString();
            }
            finally
            {
                if (Client.State == System.ServiceModel.CommunicationState.Faulted)
                    Client.Abort();
                else
                    Client.Close();
            }

            return FooterMessage;
        }



    }




}
