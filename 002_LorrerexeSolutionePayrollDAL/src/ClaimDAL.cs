/*
 * Reads approved claims for payroll in two ways. Get runs a fixed query on MEDICAL, joined to
 * CODE, for one employee, pay code and transfer period. Load builds a SELECT on the Claim table
 * from the object's columns plus optional QI conditions. Both methods rewrite '@' markers to the
 * connection's parameter prefix, turn a non-blank ErrMsg into an exception, and reset the shared
 * param field when they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class ClaimDAL
    {
        /// <summary>
        /// Shared by every call on the instance; it is reset to null in each method's finally
        /// block, so nothing carries over from one call to the next.
        /// </summary>
        private Dictionary<string, object> param = null;
       
        public const string tablename = "MEDICAL";
        
        public ClaimDAL() { }

        /// <summary>
        /// Only rows with both CLAIM_APPROVED=1 and TRANSFER_TO_PAYROLL=1 are returned. The LEFT
        /// JOIN keeps a claim whose COST_CENTRE has no CODE row, and leaves CST_DESC null for it.
        /// </summary>
        public DataTable Get(Claim claimObj, DbConnect dbconn)
        {
            DataTable data = new DataTable();
            string sql = @"SELECT EMPCODE, ALLW_DED_CODE, ACCOUNT_CODE, COST_CENTRE, CODE.[DESC] AS CST_DESC, EMPLOYEE_AMOUNT, EMPLOYER_AMOUNT FROM " + tablename +
                        " LEFT JOIN CODE ON " + tablename + ".COST_CENTRE = CODE.CODE" +
                        " WHERE EMPCODE=@EMPCODE AND ALLW_DED_CODE=@PAYCODE AND PERIOD_TO_TRANSFER=@PERIOD AND CLAIM_APPROVED=1 AND TRANSFER_TO_PAYROLL=1";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPCODE", claimObj.EmpCode },
                {dbconn.ParamSyntax + "PAYCODE", claimObj.AllowDedCode },     
                {dbconn.ParamSyntax + "PERIOD", claimObj.PeriodToTransfer }                
            };

            // The dictionary keys already carry ParamSyntax, so after this rewrite the markers in
            // the text match them; for example, @EMPCODE becomes ParamSyntax followed by EMPCODE.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

                // An empty result falls through to the final return, so callers get null rather
                // than an empty table when nothing matches.
                if (data.Rows.Count > 0)
                {                    
                    return data;
                }
               
            }

            catch (Exception e)
            {
                throw e;
            }

            finally
            {
                param = null;
            }

            return null;
        }

        /// <summary>
        /// The column list comes from claimObj through GetColumns. The conditions are added only
        /// when at least one column was found, and the result may be an empty table rather than
        /// null.
        /// </summary>
        public DataTable Load(Claim claimObj, List<QI> conditions, DbConnect dbConn)
        {
            CustomSqlBuilder<Claim> query = new CustomSqlBuilder<Claim>();
            query.TableName = ObjectModelCollectionHelper.GetTableName(typeof(Claim)); 
            List<string> selectedCols = ObjectModelCollectionHelper.GetColumns(claimObj);
            if (selectedCols != null && selectedCols.Count() > 0)
            {
                query.Select(selectedCols.ToArray());
                if (conditions != null && conditions.Count > 0)
                {
                    query.Where(conditions.ToArray());
                }
            }

            string sql = query.Sql;
            sql = sql.Replace("@", dbConn.ParamSyntax);

            DataTable data = new DataTable();
            try
            {
                // Unlike Get, this overload is given false and the builder's own sqlParameters
                // instead of dbTrans and param.
                dbConn.FillTable(sql, false, ref data, query.sqlParameters); 
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                    throw new Exception(dbConn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }

            return data;
        }
    }
}
