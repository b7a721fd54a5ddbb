using System.Data;

namespace Lorrerex.eSolution.ePayroll.Core
{
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// Set Manual code: each pay code of the loaded table's column shows as the description set for it in PAYSETUP.
        /// </summary>
        protected void PAYCODE_REPLACE(string sTableName, string sColumnName, bool bWithTrans)
        {
            DataTable dtCode = new DataTable();
            DbConn.FillTable("SELECT PAYCODE, DESCR FROM PAYSETUP WHERE DESCR <> ''", bWithTrans, ref dtCode);
            foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
                foreach (DataRow code in dtCode.Select("PAYCODE = '" + dr[sColumnName].ToString().Trim().Replace("'", "''") + "'"))
                    dr[sColumnName] = code["DESCR"].ToString().Trim();
        }
    }
}
