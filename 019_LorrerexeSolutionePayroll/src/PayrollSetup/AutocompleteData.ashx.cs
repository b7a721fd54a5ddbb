/*
 * Serves bank-name suggestions as plain text, one BANKNAME per line, for names starting with the q
 * query value. It opens a connection with the session's DbToken, runs the query into a "DESC"
 * table and writes each row, or writes the connection's error text when the query fails.
 * IReadOnlySessionState gives it read access to the session.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.None)]
    public class AutocompleteData : IHttpHandler, IReadOnlySessionState
    {
        private DbConnect dbConn = new DbConnect();

        public void ProcessRequest(HttpContext context)
        {
            string varValue = context.Request.QueryString["q"];

            dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            string strSql = "SELECT " +
                                "BANKNAME " +
                            "FROM " +
                                "BANKMASTER " +
                            "WHERE BANKNAME LIKE '" + (varValue ?? "").Replace("'", "''") + "%'";
            if (dbConn.OpenTable(strSql, "DESC"))
            {
                DataView dv = new DataView(dbConn.dbDataSet.Tables["DESC"]);
                // Write out all the names for the prefix
                for (int i = 0; i < dv.Count; i++)
                    context.Response.Write(dv[i]["BANKNAME"].ToString() + Environment.NewLine);
            }
            else
            {
                context.Response.Write(dbConn.ErrMsg + Environment.NewLine);
            }
            dbConn.CloseConnection();
            // The connection is disposed after each request; IsReusable is false, so the handler
            // is not used again.
            dbConn.Dispose();
            dbConn = null;
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
