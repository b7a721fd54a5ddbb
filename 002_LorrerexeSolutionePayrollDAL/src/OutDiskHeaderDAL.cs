/*
 * Loads CODE and DESC for the OUTDSK_H rows not marked hidden, sorted by CODE, as a DataTable for
 * a selection list.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class OutDiskHeaderDAL
    {
        public const string Tablename = "OUTDSK_H";

        /// <summary>
        /// Load OUTDSK_H to get the combo list
        /// </summary>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable Load(DbConnect dbconn)
        {
            var dt = new DataTable();

            // IS_HIDDEN<>'Y' on its own would also drop rows where IS_HIDDEN is NULL, because a
            // comparison with NULL is not true, so those rows are added back explicitly; the text
            // has no @, so the Replace changes nothing.
            var sql = @"SELECT CODE, [DESC] FROM OUTDSK_H WHERE IS_HIDDEN<>'Y' OR IS_HIDDEN IS NULL ORDER BY CODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
    }
}
