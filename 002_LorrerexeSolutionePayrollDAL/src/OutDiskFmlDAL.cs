/*
 * Fills an OutDisk's ProcessType and ValueSrc from OUTDSK_FML, matching FORMULA_CODE against the
 * OutDisk's Code, and returns whether a row was found; the ProcessType set here is the value
 * OutDiskDetailDAL.LoadbyCodeandType matches FIELDTYPE against.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class OutDiskFmlDAL
    {
        public const string Tablename = "OUTDSK_FML";
        private Dictionary<string, object> _param;

        /// <summary>
        /// Load OUTDSK_FML to get the process type and value source
        /// </summary>
        /// <param name="outDisk"></param>
        public bool LoadProcessTypeandValueSrcbyCode(ref OutDisk outDisk, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // TOP 1 keeps at most one row; the query has no ORDER BY, so the database decides
            // which of several matching rows is returned.
            var sql = @"SELECT TOP 1 PROCESSTYPE, VALUE_SRC FROM OUTDSK_FML WHERE FORMULA_CODE=@FormulaCode";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            _param = new Dictionary<string, object>() {
                                                    {dbconn.ParamSyntax + "FormulaCode", outDisk.Code}
                                                    };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, _param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                if (dt.Rows.Count > 0)
                {
                    // Columns are read by position, 0 for PROCESSTYPE and 1 for VALUE_SRC, as in
                    // the SELECT, and a NULL becomes an empty string; when nothing matches,
                    // outDisk keeps its earlier values.
                    outDisk.ProcessType = dt.Rows[0][0].ToString();
                    outDisk.ValueSrc = dt.Rows[0][1].ToString();

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
