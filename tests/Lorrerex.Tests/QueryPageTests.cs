using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Query;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The web application's (019) query pages, their handlers run in-process on the SQL Server stand-in
    /// (stubs/SqlServer/run.sh, db/*.sql loaded) with the controls the markup would hold.
    /// </summary>
    public class QueryPageTests
    {
        private static readonly DbToken Token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };

        private static DbConnect Open(params string[] sql)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            foreach (string s in sql)
                Assert.True(db.ExecuteNonQuery(s, false), db.ErrMsg);
            return db;
        }

        private static DropDownList List(params string[] values)
        {
            var list = new DropDownList();
            foreach (string v in values)
                list.Items.Add(v);
            return list;
        }

        [Fact]
        public void BackPaySaveAddsTheBackPayCodeAndListsIt()
        {
            Open("DELETE FROM BACKPAY WHERE [GROUP] = 'QPT'").CloseConnection();

            // The page is made before the request context: Page's constructor reads the web configuration, which a hand-made context lacks.
            var page = new BackPay();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/Query/BackPay.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("S1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
            var grid = new GridView { AllowPaging = true };
            try
            {
                var controls = new object[] { "ddlPAYCODE", List("", "BASIC"), "ddlEXCLUDEFROM", List("A"), "ddlSortyBy", List("ID"),
                    "ddlSearchBy", List("GROUP"), "ddlPageSize", List("10"), "gvBackPay", grid, "btnAddBackPay", new Button { Text = "Save" } };
                for (int i = 0; i < controls.Length; i += 2)
                    typeof(BackPay).GetField((string)controls[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, controls[i + 1]);
                foreach (FieldInfo field in typeof(BackPay).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                    if ((field.FieldType == typeof(TextBox) || field.FieldType == typeof(Label)) && field.GetValue(page) == null)
                        field.SetValue(page, Activator.CreateInstance(field.FieldType));
                ((DropDownList)controls[1]).SelectedValue = "BASIC";
                ((TextBox)typeof(BackPay).GetField("txtGROUP", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Text = "QPT";
                ((TextBox)typeof(BackPay).GetField("txtSearch", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Text = "QPT";

                typeof(BackPay).GetMethod("btnAddBackPay_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, EventArgs.Empty });
            }
            finally
            {
                HttpContext.Current = null;
            }

            var db = Open();
            Assert.True(db.OpenTable("SELECT PAYCODE, EXCLUDEFROM FROM BACKPAY WHERE [GROUP] = 'QPT'", "T"), db.ErrMsg);
            db.CloseConnection();
            Assert.Single(db.dbDataSet.Tables["T"].Rows);
            Assert.Equal("BASIC", db.dbDataSet.Tables["T"].Rows[0]["PAYCODE"].ToString().Trim());
            Assert.Single(grid.Rows);
        }
    }
}
