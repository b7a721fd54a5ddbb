/*
 * Counts how often an allowance or deduction code appears in the Advance table. The two overloads
 * run the same COUNT query, one taking the code from an Allowance object and one from a plain
 * string. Both build the parameter in the shared param field, read the scalar into count, and
 * raise the connection's ErrMsg as an exception if it is set.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class AdvanceDAL
    {
        Dictionary<string, object> param = null;
        public const string tablename = "Advance";

        /// <summary>
        /// Returns the number of Advance rows whose ALLW_DED_CODE equals allowance.Code; 0 means
        /// none.
        /// </summary>
        public int AllowanceCodeCount(Allowance allowance, DbConnect dbconn)
        {
            int count = 0;
            string q = @"Select
Count(*)
from Advance
where 
[ALLW_DED_CODE]=@ALLW_DED_CODE";
            q = q.Replace("@", dbconn.ParamSyntax);

            
            param = new Dictionary<string, object>()
{
    { dbconn.ParamSyntax +  "ALLW_DED_CODE", allowance.Code }
};
            try
            {
                // count starts at 0 and is filled by reference.
                dbconn.ExecuteScalar(q, dbconn.dbTrans, ref count, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            // Reached only when no error was raised, so a returned 0 is a real count.
            return count;

        }

        /// <summary>
        /// Same query as the Allowance overload, for callers that have only the code string.
        /// </summary>
        public int AllowanceCodeCount(string AllowCode, DbConnect dbconn)
        {
            int count = 0;
            string q = @"Select
Count(*)
from Advance
where 
[ALLW_DED_CODE]=@ALLW_DED_CODE";
            q = q.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>()
{
    { dbconn.ParamSyntax +  "ALLW_DED_CODE", AllowCode }
};
            try
            {
                dbconn.ExecuteScalar(q, dbconn.dbTrans, ref count, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return count;

        }
    }
}
