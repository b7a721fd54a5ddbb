/*
 * Loads every TMS_WORKGROUP row into a DataTable named tablename, with WORKGROUP and
 * WORKGROUP_DESC right-trimmed and upper-cased by the SQL itself; no parameters or ordering apply.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class WorkGroupDAL
    {
        public const String tablename = "TMS_WORKGROUP";
      
        public DataTable Get(DbConnect dbconn)
        {
            String strSQL = "";
            strSQL = "SELECT UPPER(RTRIM(WORKGROUP))WORKGROUP,UPPER(RTRIM(WORKGROUP_DESC))WORKGROUP_DESC FROM TMS_WORKGROUP";
            DataTable dt = new DataTable(tablename);
            dbconn.FillTable(strSQL, false, ref dt);
            return dt;
        }
    }
}
