/*
 * Expands payroll rows into payment lines for employees whose pay is split over several rows. For
 * each distinct EMPCODE it gathers that employee's rows and drops zero-percent rows. Each partial
 * row's NETT_WAGE becomes its rounded percentage share, and the first row takes the remainder so
 * the shares add up to the wage. The result keeps the input's schema.
 */
using System;
using System.Data;
using System.Data.Sql;
using Lorrerex.DataUtil;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    public partial class BankExportEngine
    {
        protected DataTable ComputeAmountBySplitEmployee(DataTable dt, bool AllowDuplicateEmpNo = false)
        {
            DataTable dtNew = dt.Clone();
            // Passing true to ToTable gives one row per distinct employee code.
            DataTable dtEmps = new DataView(dt).ToTable(true, new string[] { "EMPCODE" });
            string[] tag = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };
            foreach (DataRow emp in dtEmps.Rows)
            {
                decimal totalAmt = 0;
                DataTable dtEmpDetails = new DataTable();
                // Single quotes are doubled so a code containing an apostrophe stays a valid
                // Select filter.
                DataRow[] rows = dt.Select($"EMPCODE='{emp["EMPCODE"].ToString().Replace("'", "''")}'");
                if (rows != null && rows.Length > 0)
                {
                    dtEmpDetails = rows.CopyToDataTable();
                }

                int i = 0;
                // An employee with one row is copied unchanged, whatever its percentage.
                if (dtEmpDetails != null && dtEmpDetails.Rows.Count > 1)
                {
                    // Walking backwards keeps RemoveAt from shifting rows not yet visited, and
                    // leaves row 0 for last.
                    for (int rowCount = dtEmpDetails.Rows.Count - 1; rowCount >= 0; rowCount--)
                    {
                        DataRow row = dtEmpDetails.Rows[rowCount];
                        decimal pp = Convert.ToDecimal(row["PERCENT_"]);
                        if (pp == 0)
                        {
                            dtEmpDetails.Rows.RemoveAt(rowCount);
                            continue;
                        }

                        if (pp != 100)
                        {
                            // For example, a NETT_WAGE of 1000.01 split 30/70 gives row 1 700.01,
                            // then row 0 gets 1000.01 - 700.01 = 300.00.
                            if (rowCount == 0 && totalAmt > 0)
                                row["NETT_WAGE"] = Convert.ToDecimal(row["NETT_WAGE"]) - totalAmt;
                            else
                            {
                                row["NETT_WAGE"] = Lorrerex.PayrollCore.Lib.Utils.FltRound(Convert.ToDouble(row["NETT_WAGE"]) * Convert.ToDouble(row["PERCENT_"]) / 100, 2);
                                totalAmt += Convert.ToDecimal(row["NETT_WAGE"]);
                            }

                            if (!AllowDuplicateEmpNo)
                                row["EMPCODE"] = row["EMPCODE"].ToString().Trim() + tag[i];
                            i++;
                        }
                    }
                }

                foreach (DataRow dr in dtEmpDetails.Rows)
                {
                    DataRow newRow = dtNew.NewRow();
                    for (int j = 0; j < dtEmpDetails.Columns.Count; j++)
                    {
                        newRow[j] = dr[j];
                    }
                    dtNew.Rows.Add(newRow);
                }
            }
            return dtNew;
        }
    }
}
