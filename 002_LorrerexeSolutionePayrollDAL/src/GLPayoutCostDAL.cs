/*
 * Fetches payout cost data by running the stored procedure SP_GET_PAYOUT_COST into a DataTable. It
 * passes report filters, pay period, cycle, query text, company, department and the connection's
 * encryption flag as named parameters, plus any extra ones the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLPayoutCostDAL
    {
        /// <summary>
        /// Parameters of the most recent Load; rebuilt on every call and not cleared afterwards.
        /// </summary>
        Dictionary<string, object> param;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GLPayoutCostDAL()
        { }

        /// <summary>
        /// Load payout cost.
        /// </summary>
        public DataTable Load(ReportUtility rptUtil, Period payPeriod, Cycle payCycle, Query adQuery, Dictionary<string, object> additionalParam, DbConnect dbConn)
        {
            DataTable dt = new DataTable();

            // FROMTOSQL is bound to rptUtil.EmpNo and DEPARTMENT to rptUtil.DepFrom. Every key
            // gets the ParamSyntax prefix.
            param = new Dictionary<string, object> { { dbConn.ParamSyntax + "FROMTOSQL", rptUtil.EmpNo },
                                                     { dbConn.ParamSyntax + "Period", payPeriod.Value },
                                                     { dbConn.ParamSyntax + "Cycle", payCycle.sCycle },
                                                     { dbConn.ParamSyntax + "XQUERY", adQuery.XQuery },
                                                     { dbConn.ParamSyntax + "UQUERY", adQuery.UQuery },
                                                     { dbConn.ParamSyntax + "COMPANY", rptUtil.Company},
                                                     { dbConn.ParamSyntax + "DEPARTMENT", rptUtil.DepFrom},
                                                     { dbConn.ParamSyntax + "IsEncrypt", dbConn.IsEncrypt}
                                                   };

            if (additionalParam != null && additionalParam.Count > 0)
            {
                // Extra entries get the same prefix and follow the fixed ones. A key equal to one
                // already present, such as 'Period', makes Dictionary.Add throw ArgumentException
                // before the procedure runs.
                foreach (var addParm in additionalParam)
                    param.Add(dbConn.ParamSyntax + addParm.Key, addParm.Value);
            }

            dbConn.ExecuteStoredProcedure("SP_GET_PAYOUT_COST", dt, param);

            // This method has no try block, but a non-empty ErrMsg is still turned into an
            // exception.
            if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
            {
                throw new Exception(dbConn.ErrMsg.Trim());
            }

            return dt;
        }     
    }
}
