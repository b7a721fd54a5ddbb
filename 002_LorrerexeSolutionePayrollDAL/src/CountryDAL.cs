/*
 * Reads country codes and names from COUNTRIES with trailing spaces trimmed, using the
 * connection's dbTrans, and raises an exception when the connection's ErrMsg is non-blank after
 * the fill.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class CountryDAL
    {
        public const string tablename = "COUNTRIES";

        public DataTable LoadCodeandName(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // RTRIM strips padding, so 'US   ' is returned as 'US'.
            string cmdtext = @"Select
RTRIM(CountryCode) as CountryCode,
RTRIM(Country) as Country
From COUNTRIES";

            try
            {
                dbconn.FillTable(cmdtext, dbconn.dbTrans, dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
            }

            return dt;
        }
    }
}
