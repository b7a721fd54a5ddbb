using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Report;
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

        // The placeholder appendix row for a payroll benefit is saved with REC_ID '1', the batch indicator in
        // BATCH_IND and the revision in REVISION, so the next run's count (REC_ID '1', company) finds it.
        [Fact]
        public void BenefitInKindPlaceholderRowIsSavedWithRecordIdBatchAndRevisionInTheirColumns()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'IRBK1'");
                var adapter = new AppendixProbe();
                var item = new CommonClass { sYear = "2087", sBatchIndicator = "O", iRevision = 0, sCompanyCode = "IRCO" };

                Assert.True(adapter.InsertPlaceholder(ref db, item, "IRBK1"), adapter.ErrMsg);

                DataRow row = Assert.Single(Read("SELECT REC_ID, BATCH_IND, REVISION, COMPANYCODE FROM IRDX8A WHERE EMPCODE = 'IRBK1'").Rows.Cast<DataRow>());
                Assert.Equal("1", row["REC_ID"].ToString());
                Assert.Equal("O", row["BATCH_IND"].ToString());
                Assert.Equal("0", row["REVISION"].ToString());
                Assert.Equal("IRCO", row["COMPANYCODE"].ToString());
            }
            finally
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'IRBK1'");
                db.CloseConnection();
            }
        }

        private sealed class AppendixProbe : NewReportAdapter
        {
            public bool InsertPlaceholder(ref DbConnect db, CommonClass item, string empNo) => InsertIRDX8ARecordForBenefitIndind(ref db, false, item, empNo);
        }

        // The IR8A appendix's employer medical amounts (NewReportAdapter.GetMedicalAmount): two equal claims of one employee on
        // the same day under the same map code both count.
        [Fact]
        public void EmployerMedicalAmountCountsTwoEqualClaimsOfOneDay()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM MEDICAL WHERE EMPCODE = 'IRMD1'", "DELETE FROM CODE WHERE CODE = 'IRMD' AND CATEGORY = 'MED'" };
            try
            {
                Run(db, cleanup);
                Run(db, "INSERT INTO CODE (CODE, [DESC], CATEGORY, IRAS_MAPCODE) VALUES ('IRMD', 'Clinic', 'MED', 'MED1')",
                    "INSERT INTO MEDICAL (EMPCODE, MEDICAL_CODE, MEDICAL_DATE, DATE_SERIALNUM, EMPLOYER_AMOUNT) VALUES ('IRMD1', 'IRMD', '2087-03-10', 1, 40), ('IRMD1', 'IRMD', '2087-03-10', 2, 40)");
                var item = new CommonClass { dFromDate = new DateTime(2087, 1, 1), dToDate = new DateTime(2087, 12, 31), sEmployeeList = "IRMD1" };
                var adapter = new NewReportAdapter();
                var amounts = (DataTable)typeof(NewReportAdapter).GetMethod("GetMedicalAmount", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(adapter, new object[] { db, false, item });

                Assert.Single(amounts.Rows);
                Assert.Equal(80d, Convert.ToDouble(amounts.Rows[0]["AMOUNT"]));
            }
            finally
            {
                Run(db, cleanup);
                db.CloseConnection();
            }
        }

        // A residence record the user overwrote by hand (OVERWRITE 'T') keeps its value when residence values are recomputed.
        [Fact]
        public void AutoComputedResidenceValueLeavesAManuallyOverwrittenRecordAlone()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'IRRV1'",
                    "INSERT INTO IRDX8A (EMPCODE, [YEAR], REC_ID, BATCH_IND, COMPANYCODE, VALUE_OF_FURNITURE, NO_OF_DAY, NO_OF_EMP_SHARE, FURNITURE_INDICATOR, AV_RENT_EMPLOYEE, RESIDENCE_VALUE, OVERWRITE) " +
                    "VALUES ('IRRV1', '2087', '1', 'O', 'IRCO', 1000, 365, 1, 'F', 0, 5000, 'T')");
                var main = new DataTable();
                main.Columns.Add("EMP_NO");
                main.Rows.Add("IRRV1");
                var adapter = new NewReportAdapter();
                object ok = typeof(NewReportAdapter).GetMethod("GetResidentValue", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(adapter, new object[] { db, false, main, "2087", "IRRV1", "", "O", true, "IRCO", 0 });

                Assert.True((bool)ok, adapter.ErrMsg);
                DataRow row = Read("SELECT RESIDENCE_VALUE, OVERWRITE FROM IRDX8A WHERE EMPCODE = 'IRRV1'").Rows[0];
                Assert.Equal("T", row["OVERWRITE"].ToString());
                Assert.Equal(5000d, Convert.ToDouble(row["RESIDENCE_VALUE"]));
            }
            finally
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'IRRV1'");
                db.CloseConnection();
            }
        }

        // The residence value of an employee whose number holds an apostrophe is computed like any other's.
        [Fact]
        public void ResidenceValueIsComputedForAnEmployeeNumberWithAnApostrophe()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'IR''RV2'",
                    "INSERT INTO IRDX8A (EMPCODE, [YEAR], REC_ID, BATCH_IND, COMPANYCODE, VALUE_OF_FURNITURE, NO_OF_DAY, NO_OF_EMP_SHARE, FURNITURE_INDICATOR, AV_RENT_EMPLOYEE, RESIDENCE_VALUE, OVERWRITE) " +
                    "VALUES ('IR''RV2', '2087', '1', 'O', 'IRCO', 1000, 365, 1, 'F', 0, 0, 'A')");
                var main = new DataTable();
                main.Columns.Add("EMP_NO");
                main.Rows.Add("IR'RV2");
                var report = new IRAS_REPORT();
                object ok = typeof(IRAS_REPORT).GetMethod("GetResidentValue", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(report, new object[] { db, false, main, "2087", "IR'RV2", "", "O", true, "IRCO" });

                Assert.True((bool)ok, report.ErrMsg);
                Assert.Equal(1500d, Convert.ToDouble(Read("SELECT RESIDENCE_VALUE FROM IRDX8A WHERE EMPCODE = 'IR''RV2'").Rows[0]["RESIDENCE_VALUE"]));
            }
            finally
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'IR''RV2'");
                db.CloseConnection();
            }
        }

        [Fact]
        public void MultiCompanyEmployeesOfASecondCompanyReachTheSharedTable()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE IN ('CMT5', 'CMT6')", "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('CMT5', 'CMT6')" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('CMT5', 'Tan Ah Kow'), ('CMT6', 'Lim Mei')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, COMPANY, TRANSTYPE) VALUES ('209303', 'M', 'CMT5', 'BASIC', 100, 'CMA', 'BASIC'), ('209303', 'M', 'CMT6', 'BASIC', 100, 'CMB', 'BASIC')");
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                var adapter = new CommonAdapter();
                var item = new CommonClass { IsMcoVersion = true, sFromPeriod = "209301", sToPeriod = "209312", sYear = "2093", sCompanyCode = "CMA" };
                DataTable dt = new DataTable();
                Assert.True(adapter.GetMultiCompanyEmployee(ref db, false, item, ref dt), adapter.ErrMsg);
                item.sCompanyCode = "CMB";
                Assert.True(adapter.GetMultiCompanyEmployee(ref db, false, item, ref dt), adapter.ErrMsg);

                Assert.Single(db.dbDataSet.Tables["dt_mco_version"].Select("EMP_NO = 'CMT6'"));
            }
            finally
            {
                TestDatabase.Run(cleanup);
                db.CloseConnection();
            }
        }

        [Fact]
        public void FormsInsertAndUpdateWithoutACompanyCodeWriteTheRecord()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'CMT1' AND [YEAR] = '2093'");
                var adapter = new FormsAdapter();

                Assert.True(adapter.IRDX8A_Insert(ref db, new Dictionary<string, object> { { "EMPCODE", "CMT1" }, { "YEAR", "2093" }, { "REC_ID", "O" } }, null, false), adapter.ErrMsg);
                Assert.True(adapter.IRDX8A_Update(ref db, new Dictionary<string, object> { { "REC_ID", "1" } }, new Dictionary<string, object> { { "EMPCODE", "CMT1" }, { "YEAR", "2093" } }, false), adapter.ErrMsg);

                Assert.Equal("1", Assert.Single(Read("SELECT REC_ID FROM IRDX8A WHERE EMPCODE = 'CMT1' AND [YEAR] = '2093'").Rows.Cast<DataRow>())["REC_ID"].ToString());
            }
            finally
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'CMT1' AND [YEAR] = '2093'");
                db.CloseConnection();
            }
        }

        [Fact]
        public void DeletingAnEmployeesFormsKeepsTheRecordsOfAnotherCompany()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'CMT3' AND [YEAR] = '2093'",
                    "INSERT INTO IRDX8A (EMPCODE, [YEAR], BATCH_IND, COMPANYCODE) VALUES ('CMT3', '2093', 'O', 'CO1'), ('CMT3', '2093', 'O', 'CO2')");
                var adapter = new FormsAdapter();
                var item = new CommonClass { sTableName = "IRDX8A", sEmployeeList = "CMT3", sYear = "2093", sBatchIndicator = "O", sCompanyCode = "CO1" };

                Assert.True(adapter.DeleteRecord(ref db, false, item), adapter.ErrMsg);

                Assert.Equal("CO2", Assert.Single(Read("SELECT COMPANYCODE FROM IRDX8A WHERE EMPCODE = 'CMT3' AND [YEAR] = '2093'").Rows.Cast<DataRow>())["COMPANYCODE"].ToString());
            }
            finally
            {
                Run(db, "DELETE FROM IRDX8A WHERE EMPCODE = 'CMT3' AND [YEAR] = '2093'");
                db.CloseConnection();
            }
        }

        // The IR8A grand total with an IR8A adjustment row: its retirement benefit (ACCRUED_2) comes from the
        // employee's Appendix 8A row, where it used to be read from a column the adjustment query never selected.
        [Fact]
        public void GrandTotalAddsTheAdjustmentEmployeesRetirementBenefit()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM IR8A_ADJ WHERE IRYEAR = '2086'", "DELETE FROM IRDX8A WHERE [YEAR] = '2086'" };
            Run(db, cleanup);
            Run(db, "INSERT INTO IR8A_ADJ (EMPCODE, IRYEAR, BATCH_IND, COMPANYCODE, GROSSWAGE) VALUES ('IRS00001', '2086', 'O', 'DEMO', 500)",
                "INSERT INTO IRDX8A (EMPCODE, [YEAR], BATCH_IND, REC_ID, COMPANYCODE, ACCRUED_2) VALUES ('IRS00001', '2086', 'O', 'O', 'DEMO', 1234)");
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/eIRAS/IrasUI/IRASDialogFilter.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            try
            {
                var selection = new CommonClass { sYear = "2086", sEmployeeList = "IRS00001", sCompanyCode = "DEMO", sBatchIndicator = "O", sFromPeriod = "208601", sToPeriod = "208612" };
                var total = new IRASGrandTotalItem();
                var report = new IRAS_REPORT();

                report.GetGrandTotal(ref db, false, selection, ref total);

                Assert.Equal(500m, total.dGrossSalary);
                Assert.Equal(1234m, total.dRetirementBenefit);
            }
            finally
            {
                HttpContext.Current = null;
                Run(db, cleanup);
                db.CloseConnection();
            }
        }

        // The IR8A grand total adds the adjustment row of an employee whose number holds an apostrophe. (Its run stops later
        // on IR8AREC.REC_ID, which the stand-in's table lacks, as the test above does; the adjustment total comes first.)
        [Fact]
        public void GrandTotalAddsTheAdjustmentOfAnEmployeeWithAnApostropheInTheNumber()
        {
            string[] cleanup = { "DELETE FROM IR8A_ADJ WHERE IRYEAR = '2085'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO IR8A_ADJ (EMPCODE, IRYEAR, BATCH_IND, COMPANYCODE, GROSSWAGE) VALUES ('IR''GT1', '2085', 'O', 'DEMO', 700)");
            try
            {
                InIrasSession(db =>
                {
                    var selection = new CommonClass { sYear = "2085", sEmployeeList = "IR'GT1", sCompanyCode = "DEMO", sBatchIndicator = "O", sFromPeriod = "208501", sToPeriod = "208512" };
                    var total = new IRASGrandTotalItem();
                    var report = new IRAS_REPORT();

                    report.GetGrandTotal(ref db, false, selection, ref total);

                    Assert.Equal(700m, total.dGrossSalary);
                });
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        // The IR8A checking report lists an employee whose number holds an apostrophe with the employee's gross wage.
        [Fact]
        public void CheckingReportListsAnEmployeeWithAnApostropheInTheNumber()
        {
            Assert.Equal(900d, CheckingReportGrossWage("IR'CK1", (IRAS_REPORT report, DbConnect db, CommonClass item) => report.GetIR8ACheckingReport(ref db, false, item) ? null : report.ErrMsg));
        }

        // The IR8A checking report of the newer report adapter, likewise.
        [Fact]
        public void NewCheckingReportListsAnEmployeeWithAnApostropheInTheNumber()
        {
            Assert.Equal(900d, CheckingReportGrossWage("IR'CK2", (NewReportAdapter report, DbConnect db, CommonClass item) => report.GetIR8ACheckingReport(ref db, false, item) ? null : report.ErrMsg));
        }

        // The IR8S of an employee whose number holds an apostrophe lists the employee's ordinary wage of the month.
        [Fact]
        public void Ir8sListsTheWageOfAnEmployeeWithAnApostropheInTheNumber()
        {
            string[] cleanup = { "DELETE FROM IR8S WHERE EMPCODE = 'IR''8S1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'IR''8S1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE) VALUES ('IR''8S1', 'Mary O''Neil', 'DEMO')",
                "INSERT INTO IR8S (EMPCODE, REC_ID, PERIOD, CPFOWWAGE) VALUES ('IR''8S1', 'O', '208303', 1200)");
            try
            {
                InIrasSession(db =>
                {
                    var item = new CommonClass { Ir8sEmployee = "IR'8S1", sEmployeeList = "IR'8S1", sCompanyCode = "DEMO", sYear = "2083", iIrasYear = 2084, sFromPeriod = "208301", sToPeriod = "208312", sCountryName = "SINGAPORE", sCycle = "E", sBatchIndicator = "O" };
                    var report = new IRAS_REPORT();

                    Assert.True(report.GetIR8SParameter(ref db, false, item), report.ErrMsg);

                    Assert.Equal(1200d, Convert.ToDouble(Assert.Single(db.dbDataSet.Tables["dt_CPF"].Select("EMP_CODE = 'IR''8S1' AND PERIODN = '208303'"))["CPFOWAGE"]));
                });
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        // The appendix 8A (IRAS_REPORT.GetAppendixParameter) of an employee whose number holds an apostrophe lists the
        // employee's stored benefits.
        [Fact]
        public void AppendixListsTheBenefitsOfAnEmployeeWithAnApostropheInTheNumber()
        {
            string[] cleanup = { "DELETE FROM IRDX8A WHERE EMPCODE = 'IR''AP1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'IR''AP1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE) VALUES ('IR''AP1', 'Mary O''Neil', 'DEMO')",
                "INSERT INTO IRDX8A (EMPCODE, [YEAR], REC_ID, BATCH_IND, COMPANYCODE, DRIVER) VALUES ('IR''AP1', '2086', 'O', 'O', 'DEMO', 300)");
            try
            {
                InIrasSession(db =>
                {
                    var item = new CommonClass { AppendixEmployee = "IR'AP1", sEmployeeList = "IR'AP1", sCompanyCode = "DEMO", sYear = "2086", sFromPeriod = "208601", sToPeriod = "208612", sBatchIndicator = "O" };
                    var report = new IRAS_REPORT();
                    string msg = "";

                    Assert.True(report.GetAppendixParameter(ref db, false, item, ref msg), report.ErrMsg);

                    Assert.Equal(300d, Convert.ToDouble(Assert.Single(db.dbDataSet.Tables["dt_APPENDIX8A"].Select("EMP_NO = 'IR''AP1'"))["DRIVER"]));
                });
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        // The IR8A supplementary form (IRAS_REPORT.GetIR8ASUPPParameter) of an employee whose number holds an apostrophe
        // lists the employee.
        [Fact]
        public void SupplementaryFormListsAnEmployeeWithAnApostropheInTheNumber()
        {
            string[] cleanup = { "DELETE FROM IR8APARA WHERE [YEAR] = '2086'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'IR''SP1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE) VALUES ('IR''SP1', 'Mary O''Neil', 'DEMO')",
                "INSERT INTO IR8APARA ([YEAR], COMPANY_CODE, PAID_1997_1998) VALUES ('2086', 'DEMO', 'T')");
            try
            {
                InIrasSession(db =>
                {
                    var item = new CommonClass { sEmployeeList = "IR'SP1", sCompanyCode = "DEMO", sYear = "2086", iIrasYear = 2086, bShowZeroSalary = true, sFromPeriod = "208601", sToPeriod = "208612", sBatchIndicator = "O" };
                    var report = new IRAS_REPORT();

                    Assert.True(report.GetIR8ASUPPParameter(ref db, false, item), report.ErrMsg + report.CustomMessage);

                    Assert.Single(db.dbDataSet.Tables["dt_IR8E_MAIN_Supp"].Select("EMP_NO = 'IR''SP1'"));
                });
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        // Runs a checking report for one employee with a 2084 adjustment row of gross wage 900 and gives the employee's gross wage in the report.
        private static double CheckingReportGrossWage<TReport>(string empNo, Func<TReport, DbConnect, CommonClass, string> run) where TReport : new()
        {
            string[] cleanup = { "DELETE FROM IR8A_ADJ WHERE EMPCODE = @EMP", "DELETE FROM EMP_PROS WHERE EMP_NO = @EMP", "DELETE FROM EMPSERV WHERE EMP_NO = @EMP", "DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP" };
            var emp = new Dictionary<string, object> { { "@EMP", empNo } };
            TestDatabase.Run(emp, cleanup);
            TestDatabase.Run(emp, "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE) VALUES (@EMP, 'Mary O''Neil', 'DEMO')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES (@EMP, '208406', 'DEMO')",
                "INSERT INTO EMP_PROS (EMP_NO, COMPANYCODE, PAY_EFFECTIVE_DATE, CAREERID) VALUES (@EMP, 'DEMO', '2084-01-01', 1)",
                "INSERT INTO IR8A_ADJ (EMPCODE, IRYEAR, BATCH_IND, COMPANYCODE, [TYPE], GROSSWAGE) VALUES (@EMP, '2084', 'O', 'DEMO', 'C', 900)");
            double grossWage = 0;
            try
            {
                InIrasSession(db =>
                {
                    var item = new CommonClass { sEmployeeList = empNo, sCompanyCode = "DEMO", sYear = "2084", iIrasYear = 2085, sFromPeriod = "208401", sToPeriod = "208412", sCountryName = "SINGAPORE", sCycle = "E", sBatchIndicator = "O" };

                    Assert.Null(run(new TReport(), db, item));

                    grossWage = Convert.ToDouble(Assert.Single(db.dbDataSet.Tables["dt_EmpInfo"].Select("EMP_NO = '" + empNo.Replace("'", "''") + "'"))["GROSSWAGE"]);
                });
            }
            finally
            {
                TestDatabase.Run(emp, cleanup);
            }
            return grossWage;
        }

        // Runs an IRAS report step with a connection of its own, in a request whose session holds the database and payroll
        // tokens that the payroll IRAS adapter reads, and with the application settings its date formats read.
        private static void InIrasSession(Action<DbConnect> run)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/eIRAS/IrasUI/IRASDialogFilter.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            context.Session["PayrollToken"] = AdapterTests.NewPayrollToken();
            HttpContext.Current = context;
            FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object webConfig = configSystem.GetValue(null);
            configSystem.SetValue(null, Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                run(db);
            }
            finally
            {
                db.CloseConnection();
                configSystem.SetValue(null, webConfig);
                HttpContext.Current = null;
            }
        }

        // The voluntary contribution report of an employee whose number holds an apostrophe lists the employee's
        // year-to-date row.
        [Fact]
        public void VoluntaryReportListsAnEmployeeWithAnApostropheInTheNumber()
        {
            string[] cleanup = { "DELETE FROM EMPVOL WHERE EMP_NO = 'O''NEIL1'", "DELETE FROM YTDEMPL WHERE EMP_CODE = 'O''NEIL1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'O''NEIL1'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('O''NEIL1', 'Mary O''Neil')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CPFOWWAGE, NSPDAILY, NSPRATE) VALUES ('O''NEIL1', '208703', 1000, 10, 20)",
                "INSERT INTO EMPVOL (EMP_NO, PERIOD, EE_VOL, ER_VOL) VALUES ('O''NEIL1', '208703', 15, 25)");
            try
            {
                InIrasSession(db =>
                {
                    DataTable report = new PayrollIRAdapter().GetVoluntaryReport(false, "", "D", "SINGAPORE", "O'NEIL1", "", "2087", "", "E", false);

                    DataRow row = Assert.Single(report.Rows.Cast<DataRow>());
                    Assert.Equal("O'NEIL1", row["EMP_NO"].ToString().Trim());
                    Assert.Equal(15d, Convert.ToDouble(row["EE_VOLNTRY_FUND"]));
                });
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        // The IRAS processing page lists the processed employees of a company whose code holds an apostrophe.
        [Fact]
        public void ProcessedEmployeesOfACompanyWithAnApostropheInTheCodeAreListed()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            Assert.True(db.TransBegin(), db.ErrMsg);
            try
            {
                foreach (string statement in new[] { "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE) VALUES ('PIC1', 'Tan Ah Kow', 'O''HARA')",
                    "INSERT INTO EMPMISC (EMP_NO, IR21) VALUES ('PIC1', '0')",
                    "INSERT INTO IR8A2022 (EMP_NO, EMP_NAME, ISDIRTY, IRYEAR, COMPANYCODE) VALUES ('PIC1', 'Tan Ah Kow', '0', '2087', 'O''HARA')" })
                    Assert.True(db.ExecuteNonQuery(statement, true), db.ErrMsg);
                var item = new CommonClass { sSubQuery = "", sCompanyCode = "O'HARA", sYear = "2087" };

                DataTable table = new Lorrerex.eSolution.ePayroll.Adapters.Iras.Process.ProcessIrasAdapter().GetIras2022Data(item, ref db);

                Assert.Equal("PIC1", Assert.Single(table.Rows.Cast<DataRow>())["EMP_NO"].ToString().Trim());
            }
            finally
            {
                db.TransRollback();
                db.CloseConnection();
            }
        }

        // Processing the income of an employee whose number holds an apostrophe gives the employee's income row.
        [Fact]
        public void ProcessingTheIncomeOfAnEmployeeWithAnApostropheInTheNumberGivesTheEmployeesRow()
        {
            string[] cleanup = { "DELETE FROM EMPLOYEE WHERE EMP_NO = 'O''NEIL2'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('O''NEIL2', 'John O''Neil')");
            try
            {
                InIrasSession(db =>
                {
                    var item = new CommonClass { sEmployeeList = "O'NEIL2", sCompanyCode = "DEMO", sYear = "2088", iIrasYear = 2089, sFromPeriod = "208801", sToPeriod = "208812", sCountryName = "SINGAPORE", sCycle = "E", sBatchIndicator = "O" };
                    DataTable income = null, funds = null;

                    new Lorrerex.eSolution.ePayroll.Adapters.Iras.Process.ProcessIrasAdapter().ProcessPayrollData(db, false, item, new DataTable(), ref income, ref funds);

                    Assert.Equal("O'NEIL2", Assert.Single(income.Rows.Cast<DataRow>())["EMP_NO"].ToString().Trim());
                });
            }
            finally
            {
                TestDatabase.Run(cleanup);
            }
        }

        // Two income rows of one employee merge into one even where an amount of one of them is empty.
        [Fact]
        public void MergeOfAnEmployeesIncomeRowsCountsAnEmptyAmountAsZero()
        {
            var income = new DataTable("dt_IR8E_INCOME");
            income.Columns.Add("EMP_NO", typeof(string));
            foreach (string column in new[] { "GROSSWAGE", "BONUS", "NSP", "DIRECTORFEE", "COMMISSIONAMT", "PENSIONAMT", "TRANSAMT", "ENTERAMT", "OTHERAMT",
                "GRATUITY_AMT", "NOTICEPAY_AMT", "COMPENSATION_AMT", "EX_GRATIA_AMT", "OTHERS_AMT", "BENEFIT_IN_KIND", "LIPD", "OTHER_FUND", "INC_BORNE_ER",
                "INC_BORNE_EE", "ACCRUED_2", "ACCRUED_1", "FUND_PAID_EMPLOYER", "AV_RENT_EMPLOYER", "OTHER_CPFEE", "OTHER_CPFER", "VARIANCE_ER", "OVERSEA_CONT_EE",
                "EECONTRIBUTE", "EREXCESSVOL", "AG", "FUND1", "FUND2", "TOTAL_D", "LIFE_INSURANCE", "AV_RENT_EMPLOYEE", "DIRECTOR_FEE_IRDX8A", "DIRECTOR_FEE",
                "EXEMPT_INCOME", "PROFIT_BEFORE_2003", "PROFIT_AFTER_2003", "CONTRIBUTE_AMOUNT", "REMISSION_AMT", "EXEMPT_AMT", "PROFIT", "VOLEMPEE" })
                income.Columns.Add(column, typeof(decimal));
            DataRow first = income.NewRow(); first["EMP_NO"] = "E1"; first["GROSSWAGE"] = 1000m; income.Rows.Add(first);
            DataRow second = income.NewRow(); second["EMP_NO"] = "E1"; second["BONUS"] = 200m; income.Rows.Add(second);
            var ds = new DataSet();
            ds.Tables.Add(income);

            ds = new IRAS_REPORT().MergeDuplicateData(ds);

            Assert.Equal(1, ds.Tables["dt_IR8E_INCOME"].Rows.Count);
            Assert.Equal(1000m, Convert.ToDecimal(ds.Tables["dt_IR8E_INCOME"].Rows[0]["GROSSWAGE"]));
            Assert.Equal(200m, Convert.ToDecimal(ds.Tables["dt_IR8E_INCOME"].Rows[0]["BONUS"]));
        }

        // The company address before 2017 takes the authorised person from the company's own IR8A parameter row
        // (COMPANY_CODE), and from the one row of a single-company setup, which keeps an empty CO_REG.
        [Fact]
        public void CompanyAddressBefore2017TakesTheCompanysOwnParameterRow()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            string[] cleanup = { "DELETE FROM IR8APARA WHERE [YEAR] IN ('2015', '2016')" };
            Run(db, cleanup);
            Run(db, "INSERT INTO IR8APARA ([YEAR], COMPANY_CODE, AUTHORISED_PERSON) VALUES ('2016', 'ZZOTHER', 'OTHER PERSON')",
                "INSERT INTO IR8APARA ([YEAR], COMPANY_CODE, AUTHORISED_PERSON) VALUES ('2016', 'DEMO', 'DEMO PERSON')",
                "INSERT INTO IR8APARA ([YEAR], CO_REG, AUTHORISED_PERSON) VALUES ('2015', '', 'SOLE PERSON')");
            try
            {
                var report = new IRAS_REPORT();
                Assert.True(report.GetCompanyAddress(ref db, false, "DEMO", "SINGAPORE", "2016", ""), db.ErrMsg);
                Assert.Equal("DEMO PERSON", Assert.Single(db.dbDataSet.Tables["TempCompAddress"].Select())["AUTHORISED_PERSON"].ToString());
                db.dbDataSet.Tables.Remove("TempCompAddress");
                Assert.True(report.GetCompanyAddress(ref db, false, "DEMO", "SINGAPORE", "2015", ""), db.ErrMsg);
                Assert.Equal("SOLE PERSON", Assert.Single(db.dbDataSet.Tables["TempCompAddress"].Select())["AUTHORISED_PERSON"].ToString());
            }
            finally
            {
                Run(db, cleanup);
                db.CloseConnection();
            }
        }

        // The ePayroll web API adapter (019's WebAPIAdapter, beside 021's): a valid JSON reply that is an array. Without the mend
        // RenderResponse calls ContainsKey on the JArray and a RuntimeBinderException escapes SendRequest.
        [Fact]
        public void EPayrollWebApiReadsAnArrayReply()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            const string url = "http://127.0.0.1:18743/epayroll/items/";
            string[] cleanup = { "DELETE FROM WEB_API_STATUS WHERE CLIENT = 'EPAYTEST'", "DELETE FROM WEB_API_SETUP WHERE CLIENT = 'EPAYTEST'" };
            TestDatabase.Run(cleanup);
            TestDatabase.Run("INSERT INTO WEB_API_SETUP (TYPE, CLIENT, API_NAME, URL, API_METHODS, AUTH_METHOD, APITOKEN) " +
                "VALUES ('ePAYROLL', 'EPAYTEST', 'Items', '" + url + "', 'POST', 'APIKEY', 'KEY-2')");
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var service = System.Threading.Tasks.Task.Run(() =>
            {
                var context = listener.GetContext();
                byte[] reply = System.Text.Encoding.UTF8.GetBytes("[{\"id\":\"A1\"}]");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            });
            try
            {
                var adapter = new Lorrerex.eSolution.ePayroll.Adapter.WebAPIAdapter("EPAYTEST", db, new Lorrerex.eSolution.ePayroll.BO.AccessToken("DEMO", "ADMIN"), "202601", "E");
                var response = adapter.SendRequest<System.Collections.Generic.Dictionary<string, object>, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>>(
                    "Items", Lorrerex.eSolution.ePayroll.BO.WebApiRequestMethod.POST, new System.Collections.Generic.Dictionary<string, object> { { "q", "x" } });
                Assert.True(service.Wait(10000));
                Assert.False(response.Errored, response.Message);
                Assert.Equal("A1", response.Object[0]["id"].ToString());
            }
            finally
            {
                listener.Stop();
                TestDatabase.Run(cleanup);
                db.CloseConnection();
            }
        }
}
}
