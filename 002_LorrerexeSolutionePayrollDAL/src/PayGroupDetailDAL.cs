using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for PAYGROUPDETAILS, the week rows (DAY1 to DAY10) of a pay group's year.
    /// </summary>
    public class PayGroupDetailDAL
    {
        public const string tablename = "PAYGROUPDETAILS";
        public PayGroupDetailDAL() { }

        public DataTable LoadPayGroupDetailsByPayGroupAndYear(PayGroup paygroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10,WEEKNUMBER,YEAR,PAYGROUP FROM PAYGROUPDETAILS " +
                " WHERE PAYGROUP = @PAYGROUP AND [YEAR] = @YEAR ORDER BY WEEKNUMBER";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAYGROUP", paygroup.Code}
                        ,{dbconn.ParamSyntax + "YEAR", paygroup.Period.Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// Copies the previous year's week rows of every pay group into the year period.IniYear,
        /// replacing any rows that year already has, as InitializePayGroupMaster does for the
        /// masters. Returns the number of rows the year then holds.
        /// </summary>
        public int InitializePayGroupDetails(Period period, DbConnect dbconn)
        {
            int result = 0;
            string strSQL = @" DELETE FROM PAYGROUPDETAILS WHERE [YEAR] = @YEAR;
 INSERT INTO PAYGROUPDETAILS (PAYGROUP,[YEAR],WEEKNUMBER,DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10)
 SELECT PAYGROUP, [YEAR] + 1, WEEKNUMBER, DAY1, DAY2, DAY3, DAY4, DAY5, DAY6, DAY7, DAY8, DAY9, DAY10
 FROM PAYGROUPDETAILS WHERE [YEAR] = @YEAR - 1;
 SELECT COUNT(*) FROM PAYGROUPDETAILS WHERE [YEAR] = @YEAR;";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", period.IniYear}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return result;
        }
    }
}
