/*
 * Merges the money amounts of matching payroll rows and deletes rows from a DataTable. The summing
 * methods read the first row of one array and add it into the first row of another. They write the
 * totals back into that second row in place. The delete method removes each row in an array from
 * the given table.
 */
using System;
using System.Collections.Generic;
using System.Data;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {
        
     
        /// <summary>
        /// Deletes every row in dr from dt's row collection, in array order; the rows should belong
        /// to dt.
        /// </summary>
        protected void RemoveDataRow(DataTable dt, DataRow[] dr)
        {
            // An empty array leaves the table untouched; a null array throws before any row is
            // removed.
            if (dr.Length != 0)
            {
                foreach(DataRow d in dr)
                {
                    dt.Rows.Remove(d);
                }
            }
        }
        /// <summary>
        /// Adds each listed amount column of drold[0] into drnew[0] and overwrites drnew[0]; drold
        /// is only read. Both arrays need at least one element, and each column must convert to
        /// decimal, so a DBNull value throws InvalidCastException. Calling twice with the same pair
        /// adds drold's amounts twice.
        /// </summary>
        protected void SumDataRowGross(DataRow[] drold, DataRow[] drnew)
        {
            // Example: old GROSSWAGE 1200 and new GROSSWAGE 800 leave 2000 in the new row.
            drnew[0]["GROSSWAGE"] = Convert.ToDecimal(drold[0]["GROSSWAGE"]) + Convert.ToDecimal(drnew[0]["GROSSWAGE"]);
            drnew[0]["BONUS"] = Convert.ToDecimal(drold[0]["BONUS"]) + Convert.ToDecimal(drnew[0]["BONUS"]);
            drnew[0]["DIRECTORFEE"] = Convert.ToDecimal(drold[0]["DIRECTORFEE"]) + Convert.ToDecimal(drnew[0]["DIRECTORFEE"]);
            drnew[0]["COMMISSIONAMT"] = Convert.ToDecimal(drold[0]["COMMISSIONAMT"]) + Convert.ToDecimal(drnew[0]["COMMISSIONAMT"]);
            drnew[0]["PENSIONAMT"] = Convert.ToDecimal(drold[0]["PENSIONAMT"]) + Convert.ToDecimal(drnew[0]["PENSIONAMT"]);
            drnew[0]["TRANSAMT"] = Convert.ToDecimal(drold[0]["TRANSAMT"]) + Convert.ToDecimal(drnew[0]["TRANSAMT"]);
            drnew[0]["ENTERAMT"] = Convert.ToDecimal(drold[0]["ENTERAMT"]) + Convert.ToDecimal(drnew[0]["ENTERAMT"]);
            drnew[0]["OTHERAMT"] = Convert.ToDecimal(drold[0]["OTHERAMT"]) + Convert.ToDecimal(drnew[0]["OTHERAMT"]);
            drnew[0]["GRATUITY_AMT"] = Convert.ToDecimal(drold[0]["GRATUITY_AMT"]) + Convert.ToDecimal(drnew[0]["GRATUITY_AMT"]);
            drnew[0]["COMPENSATION_AMT"] = Convert.ToDecimal(drold[0]["COMPENSATION_AMT"]) + Convert.ToDecimal(drnew[0]["COMPENSATION_AMT"]);
            drnew[0]["NOTICEPAY_AMT"] = Convert.ToDecimal(drold[0]["NOTICEPAY_AMT"]) + Convert.ToDecimal(drnew[0]["NOTICEPAY_AMT"]);
            drnew[0]["EX_GRATIA_AMT"] = Convert.ToDecimal(drold[0]["EX_GRATIA_AMT"]) + Convert.ToDecimal(drnew[0]["EX_GRATIA_AMT"]);
            drnew[0]["OTHERS_AMT"] = Convert.ToDecimal(drold[0]["OTHERS_AMT"]) + Convert.ToDecimal(drnew[0]["OTHERS_AMT"]);
            drnew[0]["ACCRUED_2"] = Convert.ToDecimal(drold[0]["ACCRUED_2"]) + Convert.ToDecimal(drnew[0]["ACCRUED_2"]);
            drnew[0]["ACCRUED_1"] = Convert.ToDecimal(drold[0]["ACCRUED_1"]) + Convert.ToDecimal(drnew[0]["ACCRUED_1"]);
            drnew[0]["FUND_PAID_EMPLOYER"] = Convert.ToDecimal(drold[0]["FUND_PAID_EMPLOYER"]) + Convert.ToDecimal(drnew[0]["FUND_PAID_EMPLOYER"]);
            drnew[0]["AV_RENT_EMPLOYER"] = Convert.ToDecimal(drold[0]["AV_RENT_EMPLOYER"]) + Convert.ToDecimal(drnew[0]["AV_RENT_EMPLOYER"]);
            drnew[0]["OTHER_CPFEE"] = Convert.ToDecimal(drold[0]["OTHER_CPFEE"]) + Convert.ToDecimal(drnew[0]["OTHER_CPFEE"]);
            drnew[0]["OTHER_CPFER"] = Convert.ToDecimal(drold[0]["OTHER_CPFER"]) + Convert.ToDecimal(drnew[0]["OTHER_CPFER"]);
            drnew[0]["VARIANCE_ER"] = Convert.ToDecimal(drold[0]["VARIANCE_ER"]) + Convert.ToDecimal(drnew[0]["VARIANCE_ER"]);
            drnew[0]["OVERSEA_CONT_EE"] = Convert.ToDecimal(drold[0]["OVERSEA_CONT_EE"]) + Convert.ToDecimal(drnew[0]["OVERSEA_CONT_EE"]);
            drnew[0]["EECONTRIBUTE"] = Convert.ToDecimal(drold[0]["EECONTRIBUTE"]) + Convert.ToDecimal(drnew[0]["EECONTRIBUTE"]);
            drnew[0]["EREXCESSVOL"] = Convert.ToDecimal(drold[0]["EREXCESSVOL"]) + Convert.ToDecimal(drnew[0]["EREXCESSVOL"]);
            drnew[0]["AG"] = Convert.ToDecimal(drold[0]["AG"]) + Convert.ToDecimal(drnew[0]["AG"]);
            drnew[0]["FUND1"] = Convert.ToDecimal(drold[0]["FUND1"]) + Convert.ToDecimal(drnew[0]["FUND1"]);
            drnew[0]["FUND2"] = Convert.ToDecimal(drold[0]["FUND2"]) + Convert.ToDecimal(drnew[0]["FUND2"]);
            // TOTAL_D is summed like any other column, not recomputed from the columns above.
            drnew[0]["TOTAL_D"] = Convert.ToDecimal(drold[0]["TOTAL_D"]) + Convert.ToDecimal(drnew[0]["TOTAL_D"]);
        }
        /// <summary>
        /// Sums only FUND1 and FUND2 of drold[0] into drnew[0] and leaves every other column as it
        /// is. It needs the same non-empty arrays and decimal-convertible values as the gross
        /// merge.
        /// </summary>
        protected void SumDataDeduction(DataRow[] drold, DataRow[] drnew)
        {
            drnew[0]["FUND1"] = Convert.ToDecimal(drold[0]["FUND1"]) + Convert.ToDecimal(drnew[0]["FUND1"]);
            drnew[0]["FUND2"] = Convert.ToDecimal(drold[0]["FUND2"]) + Convert.ToDecimal(drnew[0]["FUND2"]);
        }
    }
}
