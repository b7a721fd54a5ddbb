/*
 * Reads one employee's rate from the database by calling the scalar function
 * UDF_GET_PHENCASH_RATE, with the employee number bound as a parameter named with the connection's
 * ParamSyntax prefix.
 */
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using System;
    using System.Collections.Generic;
    using Lorrerex.DbUtil;

    public class LORREVEXAdapter
    {
        public double GetPhEncashRate(string empNo, DbConnect dbconn)
        {
            double result = 0;

            string sql = @"SELECT dbo.UDF_GET_PHENCASH_RATE(@EMP_NO)";

            Dictionary<string, object> parSql = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", empNo },
            };

            try
            {
                dbconn.ExecuteScalar(sql, false, ref result, parSql);

                // ExecuteScalar reports failure through the connection's ErrMsg, so any non-blank
                // text there is raised as an exception instead of returning result.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
    }
}
