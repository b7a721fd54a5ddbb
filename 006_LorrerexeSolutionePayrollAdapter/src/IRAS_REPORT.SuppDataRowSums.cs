/*
 * Removes given rows from a DataTable and adds one row's BONUS onto another's, changing the
 * caller's rows in place.
 */
using System;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        protected void RemoveDataRowSUPP(DataTable dt, DataRow[] dr)
        {
            if (dr.Length > 0)
            {
                foreach (var value in dr)
                {
                    dt.Rows.Remove(value);
                }
            }

        }

        protected void SumDataRowGrossSUPP(DataRow[] drold, DataRow[] drnew)
        {
            // Only the first row of each array is used, e.g. old 200 plus new 300 stores 500 in
            // the new row.
            drnew[0]["BONUS"] = Convert.ToDecimal(drold[0]["BONUS"]) + Convert.ToDecimal(drnew[0]["BONUS"]); ;
        }
    }
}
