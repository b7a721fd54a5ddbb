/*
 * Finds OUTDSK_D detail rows for an OutDisk by matching its Code, and matching its ProcessType
 * against the first character of FIELDTYPE, then returns those rows through an out DataTable and
 * whether any were found.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class OutDiskDetailDAL
    {
        public const string Tablename = "OUTDSK_D";
        private Dictionary<string, object> _param;

        /// <summary>
        /// Load OUTDSK_D to check whether exist record using this OutDisk code
        /// </summary>
        /// <param name="outDisk"></param>
        /// <param name="dt"></param>
        public bool LoadbyCodeandType(OutDisk outDisk, out DataTable dt, DbConnect dbconn)
        {
            dt = new DataTable();

            // LEFT(FIELDTYPE,1) yields one character, so a ProcessType of two or more characters
            // matches no row; results are sorted by the full FIELDTYPE.
            var sql = @"SELECT * FROM OUTDSK_D WHERE CODE=@Code AND LEFT(FIELDTYPE,1)=@Type ORDER BY FIELDTYPE";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            _param = new Dictionary<string, object>() {
                                                    {dbconn.ParamSyntax + "Code", outDisk.Code},
                                                    {dbconn.ParamSyntax + "Type", outDisk.ProcessType}
                                                    };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, _param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // True only when at least one row matched; dt carries the rows in both cases and
                // is empty on false.
                if (dt.Rows.Count > 0)
                {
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
