/*
 * Reads and resets user session and subscribed head count data in a database whose name comes from
 * param["DefaultCompany"]. That name is placed inside square brackets with any ']' doubled, so it
 * is read as one bracketed identifier. If the value is null, the ?. yields null and the text
 * becomes "[]". Every method passes the same dictionary on to DbConnect with false.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;

namespace DataAccess
{
    public class USER_SESSIONDAL
    {
        public DataTable GetAllActiveSessions(DbConnect dbconn, Dictionary<string, object> param)
        {
            string q = "SET NOCOUNT ON;\r\n\r\nSELECT * FROM [" + param["DefaultCompany"]?.ToString().Replace("]", "]]") + "].[dbo].[USER_SESSION] WHERE ISACTIVE = 'Y';\r\n\r\nSET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(q, false, ref dt, param);
            return dt;
        }
        public DataTable GetActiveUserCount(DbConnect dbconn, Dictionary<string, object> param)
        {
            // Returns a one-row table whose ActiveUser column holds the count of sessions with
            // ISACTIVE 'Y'.
            string q = "SET NOCOUNT ON;\r\n\r\nSELECT COUNT(1) AS ActiveUser FROM [" + param["DefaultCompany"]?.ToString().Replace("]", "]]") + "].[dbo].[USER_SESSION] WHERE ISACTIVE='Y';\r\n\r\nSET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(q, false, ref dt, param);
            return dt;
        }
        public DataTable GetSubscribedUserCount(DbConnect dbconn, Dictionary<string, object> param)
        {
            // Returns the HEADCOUNT values of rows with TYPE 'U'; the table is empty if none
            // exists yet.
            string q = "SET NOCOUNT ON;\r\n\r\nSELECT [HEADCOUNT] FROM [" + param["DefaultCompany"]?.ToString().Replace("]", "]]") + "].[dbo].[HEADCOUNT] WHERE [TYPE] = 'U';\r\n\r\nSET NOCOUNT OFF;";

            DataTable dt = new DataTable();
            dbconn.FillTable(q, false, ref dt, param);
            return dt;
        }
        public void HeadCount_SaveUpdate(DbConnect dbconn, Dictionary<string, object> param)
        {
            // Runs as one batch. The TYPE 'U' head count is updated to @Subscribe, or inserted if
            // absent, so one save keeps a single row. Then every USER_SESSION row is marked
            // inactive. param must also hold Subscribe.
            string q = "SET NOCOUNT ON;\r\n\r\nIF EXISTS(SELECT 1 FROM [" + param["DefaultCompany"]?.ToString().Replace("]", "]]") + "].[dbo].[HEADCOUNT] WHERE [TYPE] = 'U')\r\n     UPDATE [" + param["DefaultCompany"]?.ToString().Replace("]", "]]") + "].[dbo].[HEADCOUNT] SET HEADCOUNT = @Subscribe WHERE [TYPE] = 'U';\r\nELSE\r\n    INSERT INTO [" + param["DefaultCompany"]?.ToString().Replace("]", "]]") + "].[dbo].[HEADCOUNT] (HEADCOUNT, [TYPE]) VALUES (@Subscribe, 'U');\r\n\r\nUPDATE [" + param["DefaultCompany"]?.ToString().Replace("]", "]]") + "].[dbo].[USER_SESSION] SET ISACTIVE = 'N';\r\n\r\nSET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(q, false, param);
        }
    }
}
