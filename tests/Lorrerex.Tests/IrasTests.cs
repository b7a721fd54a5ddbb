using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Iras.IrasUI;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Iras.ePayrollAdapter;
using Newtonsoft.Json.Linq;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The IRAS module (021) on the SQL Server stand-in (stubs/SqlServer/run.sh, db/*.sql loaded) and a
    /// document service on 127.0.0.1 run by the test.
    /// </summary>
    public class IrasTests
    {

        [Fact]
        public void FormUploadPostsTheEmployeesFormToTheConfiguredServiceAndLogsTheCall()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            const string url = "http://127.0.0.1:18741/evvirio/documents/";
            Assert.True(db.ExecuteNonQuery("DELETE FROM WEB_API_SETUP WHERE CLIENT = 'IRASTEST'", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("DELETE FROM WEB_API_STATUS WHERE CLIENT = 'IRASTEST'", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO WEB_API_SETUP (TYPE, CLIENT, API_NAME, URL, API_METHODS, AUTH_METHOD, APITOKEN) " +
                "VALUES ('Iras', 'IRASTEST', 'Iras', '" + url + "', 'Post', 'APIKey', 'KEY-1')", false), db.ErrMsg);

            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            string body = null, authorization = null;
            Task service = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                authorization = context.Request.Headers["Authorization"];
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes("{\"status\":\"success\",\"unique_id\":\"DOC-77\"}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            });
            try
            {
                var request = new EVVIRIOIrasAPIRequest("KEY-1", "IR01", "hr_letters", "IRAS", Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF-1.4")), "YA2025_IR8A", "pdf");
                var adapter = new WebAPIAdapter("IRASTEST", db, new AccessToken("DEMO", "ADMIN"), "202512", "E", WebApiType.Iras);
                WebApiResponse<EVVIRIOPayslipAPIResponse> response = adapter.SendRequest<EVVIRIOIrasAPIRequest, EVVIRIOPayslipAPIResponse>("Iras", WebApiRequestMethod.Post, request, WebApiContentType.Json, null, null);
                Assert.True(service.Wait(10000));

                Assert.Equal("KEY-1", authorization);
                JObject sent = JObject.Parse(body);
                Assert.Equal("IR01", (string)sent["employee_id"]);
                Assert.Equal("YA2025_IR8A", (string)sent["file_name"]);
                Assert.Equal("JVBERi0xLjQ=", (string)sent["file_content"]);
                Assert.False(response.Errored, response.Message);
                Assert.Equal("DOC-77", response.Object.UniqueId);

                DataTable log = new DataTable();
                Assert.True(db.FillTable("SELECT STATUS_CODE, ARGUMENT, PERIOD, USERID FROM WEB_API_STATUS WHERE CLIENT = 'IRASTEST'", false, ref log), db.ErrMsg);
                Assert.Equal(1, log.Rows.Count);
                Assert.Equal("200", log.Rows[0]["STATUS_CODE"].ToString());
                Assert.Equal("IR01", (string)JObject.Parse(log.Rows[0]["ARGUMENT"].ToString())["employee_id"]);
                Assert.Equal("ADMIN", log.Rows[0]["USERID"].ToString());
            }
            finally
            {
                listener.Stop();
                db.ExecuteNonQuery("DELETE FROM WEB_API_STATUS WHERE CLIENT = 'IRASTEST'", false);
                db.ExecuteNonQuery("DELETE FROM WEB_API_SETUP WHERE CLIENT = 'IRASTEST'", false);
                db.CloseConnection();
            }
        }

        /// <summary>
        /// A reply of valid JSON in another shape than the response type (an array for an object) is an errored
        /// response holding the reply, and the call is logged, rather than an exception out of SendRequest.
        /// </summary>
        [Fact]
        public void ReplyOfAnotherShapeIsAnErroredResponseAndIsLogged()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            const string url = "http://127.0.0.1:18742/evvirio/documents/";
            Assert.True(db.ExecuteNonQuery("DELETE FROM WEB_API_SETUP WHERE CLIENT = 'IRASTEST2'", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("DELETE FROM WEB_API_STATUS WHERE CLIENT = 'IRASTEST2'", false), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO WEB_API_SETUP (TYPE, CLIENT, API_NAME, URL, API_METHODS, AUTH_METHOD, APITOKEN) " +
                "VALUES ('Iras', 'IRASTEST2', 'Iras', '" + url + "', 'Post', 'APIKey', 'KEY-1')", false), db.ErrMsg);

            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Task service = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                byte[] reply = Encoding.UTF8.GetBytes("[\"DOC-78\"]");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            });
            try
            {
                var request = new EVVIRIOIrasAPIRequest("KEY-1", "IR01", "hr_letters", "IRAS", Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF-1.4")), "YA2025_IR8A", "pdf");
                var adapter = new WebAPIAdapter("IRASTEST2", db, new AccessToken("DEMO", "ADMIN"), "202512", "E", WebApiType.Iras);
                WebApiResponse<EVVIRIOPayslipAPIResponse> response = adapter.SendRequest<EVVIRIOIrasAPIRequest, EVVIRIOPayslipAPIResponse>("Iras", WebApiRequestMethod.Post, request, WebApiContentType.Json, null, null);
                Assert.True(service.Wait(10000));

                Assert.True(response.Errored);
                Assert.Equal("[\"DOC-78\"]", response.Message);
                DataTable log = new DataTable();
                Assert.True(db.FillTable("SELECT STATUS_CODE FROM WEB_API_STATUS WHERE CLIENT = 'IRASTEST2'", false, ref log), db.ErrMsg);
                Assert.Equal(1, log.Rows.Count);
            }
            finally
            {
                listener.Stop();
                db.ExecuteNonQuery("DELETE FROM WEB_API_STATUS WHERE CLIENT = 'IRASTEST2'", false);
                db.ExecuteNonQuery("DELETE FROM WEB_API_SETUP WHERE CLIENT = 'IRASTEST2'", false);
                db.CloseConnection();
            }
        }

        [Fact]
        public void ParameterSetupFindsTheYearsIr8aParameterRowBeforeChoosingInsertOrUpdate()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                Assert.True(db.ExecuteNonQuery("DELETE FROM IR8APARA WHERE [YEAR] IN ('2091', '2092')", false), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO IR8APARA ([YEAR], AUTHORISED_PERSON) VALUES ('2091', 'O''Neil')", false), db.ErrMsg);
                var adapter = new Lorrerex.eSolution.ePayroll.Adapters.IR8ParamAdapter();
                bool exist = false;

                Assert.True(adapter.IsExistRecord(ref db, false, "IR8APARA", "YEAR", "2091", ref exist), adapter.ErrMsg);
                Assert.True(exist);
                Assert.True(adapter.IsExistRecord(ref db, false, "IR8APARA", "YEAR", "2092", ref exist), adapter.ErrMsg);
                Assert.False(exist);
                Assert.True(adapter.IsExistRecord(ref db, false, "IR8APARA", "AUTHORISED_PERSON", "O'Neil", ref exist), adapter.ErrMsg);
                Assert.True(exist);
            }
            finally
            {
                db.ExecuteNonQuery("DELETE FROM IR8APARA WHERE [YEAR] = '2091'", false);
                db.CloseConnection();
            }
        }

        [Fact]
        public void PrintDialogAllowanceSelectionSplitsLineDByTypeWithAFillerRowWhereAnEmployeeHasNone()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE IN ('IRT1', 'IRT2')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('IRT1', 'IRT2')",
                "DELETE FROM ALLOWNCE WHERE [YEAR] = '2089'",
            };
            Run(db, cleanup);
            Run(db,
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE) VALUES ('IRT1', 'Tan Ah Kow', 'IRCO'), ('IRT2', 'Lim Mei', 'IRCO')",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_TAX) VALUES ('TPT', '2089', 'Transport', 61), ('OTH', '2089', 'Phone', 63)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, COMPANY, TRANSTYPE) VALUES " +
                "('208903', 'M', 'IRT1', 'TPT', 100, 'IRCO', 'ALLOW'), ('208904', 'M', 'IRT1', 'TPT', 200, 'IRCO', 'ALLOW'), " +
                "('208904', 'M', 'IRT1', 'OTH', 50, 'IRCO', 'ALLOW'), ('208905', 'M', 'IRT2', 'OTH', 80, 'IRCO', 'ALLOW'), ('209001', 'M', 'IRT2', 'OTH', 999, 'IRCO', 'ALLOW')");
            // The page is made before the request context: its cookie field reads the web configuration, which a hand-made context lacks.
            var selection = new CommonClass
            {
                sPARAM = "AR", sYear = "2089", sFromPeriod = "208901", sToPeriod = "208912", sBatchIndicator = "O", sCompanyCode = "IRCO",
                sEmployeeList = "IRT1','IRT2", sPayCodeTransPort = "TPT", sPayCOdeEntertainment = "ENT", sPayCodeOther = "OTH",
            };
            var pageDb = new DbConnect();
            Assert.True(pageDb.OpenConnection(Token), pageDb.ErrMsg);
            var dialog = new PrintDialog(pageDb, selection);
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/eIRAS/IrasUI/IRASDialogFilter.aspx", "param=AR"), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            try
            {
                DataSet ds = dialog.Select("AR");

                Assert.True(ds != null, pageDb.ErrMsg);
                DataRow transport = Assert.Single(ds.Tables["dtIr8ALineD_61"].Select("EMP_NO = 'IRT1'"));
                Assert.Equal(300m, Convert.ToDecimal(transport["TOTAL_AMOUNT"]));
                Assert.Equal(0m, Convert.ToDecimal(Assert.Single(ds.Tables["dtIr8ALineD_61"].Select("EMP_NO = 'IRT2'"))["TOTAL_AMOUNT"]));
                Assert.Equal(2, ds.Tables["dtIr8ALineD_62"].Select("TOTAL_AMOUNT = 0").Length);
                Assert.Equal(80m, Convert.ToDecimal(Assert.Single(ds.Tables["dtIr8ALineD_63"].Select("EMP_NO = 'IRT2'"))["TOTAL_AMOUNT"]));
                Assert.Equal(50m, Convert.ToDecimal(Assert.Single(ds.Tables["dtIr8ALineD_63"].Select("EMP_NO = 'IRT1'"))["TOTAL_AMOUNT"]));
            }
            finally
            {
                HttpContext.Current = null;
                Run(db, cleanup);
                db.CloseConnection();
                pageDb.CloseConnection();
            }
        }

        /// <summary>
        /// The IR8A print dialog with the choices its form and Page_Load would give it: the original
        /// batch, IR21 employees kept, and the selection the page keeps in its private field item.
        /// </summary>
        private sealed class PrintDialog : IRASDialogFilter
        {
            public PrintDialog(DbConnect db, CommonClass selection)
            {
                DbConn = db;
                ddlBatchIndi = new DropDownList();
                ddlBatchIndi.Items.Add(new ListItem("Original", "O"));
                chkExclude21 = new CheckBox();
                txtPrintDate = new TextBox { Text = DateTime.Today.ToShortDateString() };
                typeof(IRASDialogFilter).GetField("item", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, selection);
            }

            public DataSet Select(string reportType)
            {
                DataSet ds = new DataSet();
                ProcessEngine(ref ds, string.Empty, new IRAS_REPORT(), reportType);
                return ds;
            }
        }

        private static void Run(DbConnect db, params string[] sql)
        {
            foreach (string statement in sql)
                Assert.True(db.ExecuteNonQuery(statement, false), db.ErrMsg + " " + statement);
        }

        // The IRAS API submission (IrasApiBAL.SendToIras) by a user whose ID has only seven characters is answered as an
        // invalid ID number, where the check digit's Substring used to throw.
        [Fact]
        public void SevenCharacterSubmittingIdIsAnsweredAsAnInvalidIdNumber()
        {
            var irasApi = new IrasApi { USER_IC = "S123456", CorpassAccessToken = "" };

            List<List<string>> answer = new Lorrerex.eSolution.ePayroll.BAL.IrasApiBAL().SendToIras(irasApi, new AccessToken());

            Assert.Equal(new[] { "000000", "Invalid ID number." }, answer[0]);
        }
    }
}
