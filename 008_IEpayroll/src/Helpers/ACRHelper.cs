/*
 * Reads access-control data through an IDBMS: active pass records, each pass item's permissions
 * joined to its definition, the full definition list, and the latest login of two administrative
 * user IDs. Each method picks its SQL text by idbms.DBMSType, runs it with OpenTable and returns
 * the resulting DataTable. The class keeps no state, so the caller owns the IDBMS and its
 * connection. Any failure is rethrown as a plain Exception with only the message, so callers lose
 * the original exception type and stack trace.
 */
using System;
using System.Data;
using Lorrerex.DB.DomainModelLayer.Databases;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Helpers
{
    public class ACRHelper
    {
        public DataTable LoadPass(IDBMS idbms)
        {
            string sql = string.Empty;
            DataTable table = new DataTable();
            
            try {
                switch (idbms.DBMSType) {
                    case RepositoryType.MSSQL:
                        // Keeps passes whose deactivation date is today or later, or unset. The
                        // '/' in the format string is the current culture's date separator, so the
                        // date literal depends on the thread culture.
                        sql = @"SELECT ID, PASS_NAME, ACCESS_DATE, BRAROREN_ID, BRAROREN_DEACTIVATION_DATE FROM PASS WHERE (BRAROREN_DEACTIVATION_DATE >= '" + DateTime.Now.ToString("MM/dd/yyyy") + "' OR BRAROREN_DEACTIVATION_DATE IS NULL) AND ID <> '' ";
                        break;
                    case RepositoryType.MYSQL:
                        sql = "";
                        break;
                }
                table = idbms.OpenTable(sql);
            }
            catch (Exception e) {
                // Only the message survives; inner exception and stack trace are dropped.
                throw new Exception(e.Message);
            }
            return table;
        }

        public DataTable LoadPassTBL(IDBMS idbms)
        {
            string sql = string.Empty;
            DataTable table = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.MSSQL:
                        // Although PASSDEF is LEFT JOINed, the DESCRIPTION <> '' filter is not
                        // true for NULL, so pass items with no matching definition are left out.
                        // Rows are ordered by category, then item number.
                        sql = "SELECT PT.ID, PT.CATEGORY, PT.ITEMNO, PD.MENU, PD.DESCRIPTION, PT.ACCESS, PT.WRITE_MODE, PT.DELETE_MODE FROM PASSTBL PT LEFT JOIN PASSDEF PD ON PT.CATEGORY = PD.CATEGORY AND PT.ITEMNO = PD.ITEMNO WHERE ID <> '' AND DESCRIPTION <> '' ORDER BY PT.CATEGORY, PT.ITEMNO";
                        break;
                    case RepositoryType.MYSQL:
                        sql = "";
                        break;
                }
                table = idbms.OpenTable(sql);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return table;
        }

        public DataTable LoadPassDEF(IDBMS idbms)
        {
            string sql = string.Empty;
            DataTable table = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.MSSQL:
                        // Every PASSDEF row and column, ordered by category, then item number.
                        sql = "SELECT * FROM PASSDEF ORDER BY CATEGORY, ITEMNO";
                        break;
                    case RepositoryType.MYSQL:
                        sql = "";
                        break;
                }
                table = idbms.OpenTable(sql);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return table;
        }

        public DataTable LoadAuditDET(IDBMS idbms)
        {
            string sql = string.Empty;
            DataTable table = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.MSSQL:
                        // Each half takes the single newest 'Login' audit row for one user ID. The
                        // first also carries the ID value from the ACCESS_CONTROL setting in
                        // E_SETUP0, and the second an empty ID. The result has at most two rows,
                        // and fewer when a user has no login recorded.
                        sql = "SELECT * FROM ( SELECT TOP 1 USERID, DATE, (SELECT VALUE FROM E_SETUP0 WHERE PARAM = 'MASTER_SCOTIAID' AND CATEGORY = 'ACCESS_CONTROL') ID FROM AUDITDET WHERE OPERATION = 'Login' AND USERID = 'MASTER' ORDER BY DATE DESC) A UNION SELECT * FROM ( SELECT TOP 1 USERID, DATE, '' ID FROM AUDITDET WHERE OPERATION = 'Login' AND USERID = 'SUPERMAS' ORDER BY DATE DESC) B";
                        break;
                    case RepositoryType.MYSQL:
                        sql = "";
                        break;
                }
                table = idbms.OpenTable(sql);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return table;
        }
    }
}
