/*
 * Builds an overtime report as three related tables and, in a separate helper, removes given
 * employee numbers from a quoted, comma-joined list in place. The report path opens the shared con
 * connection from the caller's access token and loads detail rows through OvertimeDAL. From those
 * rows it derives one subtotal row per DESC value and a single grand-total row, then returns them
 * together as REPORT, SubTotal and GrandTotal. The connection is closed on both the success path
 * and the failure path, and an error message left on the connection by the data layer becomes an
 * exception.
 */
using EpayrollServiceLibrary;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {

        #region Overtime
        /// <summary>
        /// Returns a DataSet holding the raw rows, per-DESC subtotals and one grand-total row; when
        /// the query returns no rows, SubTotal and GrandTotal are present but empty.
        /// </summary>
        public DataSet GetOvertimeReport(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            DbToken token;
            DataSet ds;
            OvertimeDAL overtimeDAL;
            DataTable dtGrandTotal;
            DataRow drtotal;
            try
            {
                // The token is derived from the access token, and the encryption flag is copied
                // onto the connection before it is opened.
                token = MiscBAL.initsqlserverDbToken(accessTokenDB);
                con = new DbConnect();
                con.IsEncrypt = accessTokenDB.IsEncrypt;
                con.OpenConnection(token);
                ds = new DataSet();
                overtimeDAL = new OvertimeDAL();
                // This schema serves only as the template for the detached rows built in the
                // grouping step; when dt has rows, CopyToDataTable replaces this object with a new
                // table of the same columns.
                DataTable dtSubTotal = new DataTable();
                dtSubTotal.Columns.Add("DESC", typeof(string));
                dtSubTotal.Columns.Add("FIXED_OT_C", typeof(double));
                dtSubTotal.Columns.Add("NORMAL_OT_C", typeof(double));
                dtSubTotal.Columns.Add("RESTDAY_OT_C", typeof(double));
                dtSubTotal.Columns.Add("PH_OT_C", typeof(double));
                dtSubTotal.Columns.Add("BACKPAY_OT", typeof(double));
                dtSubTotal.Columns.Add("RESTDAY4_C", typeof(double));
                dtSubTotal.Columns.Add("RESTDAY8_C", typeof(double));
                dtSubTotal.Columns.Add("PHPAY_C", typeof(double));
                dtSubTotal.Columns.Add("BACKPAY_RD", typeof(double));
                dtSubTotal.Columns.Add("BACKPAY_PH", typeof(double));
                dtSubTotal.Columns.Add("FIXED_OT_C_AMT", typeof(double));
                dtSubTotal.Columns.Add("NORMAL_OT_C_AMT", typeof(double));
                dtSubTotal.Columns.Add("RESTDAY_OT_C_AMT", typeof(double));
                dtSubTotal.Columns.Add("PH_OT_C_AMT", typeof(double));
                dtSubTotal.Columns.Add("BACKPAY_OT_AMT", typeof(double));
                dtSubTotal.Columns.Add("RESTDAY4_C_AMT", typeof(double));
                dtSubTotal.Columns.Add("RESTDAY8_C_AMT", typeof(double));
                dtSubTotal.Columns.Add("PHPAY_C_AMT", typeof(double));
                dtSubTotal.Columns.Add("BACKPAY_RD_AMT", typeof(double));
                dtSubTotal.Columns.Add("BACKPAY_PH_AMT", typeof(double));
                dtSubTotal.Columns.Add("TOTAL", typeof(double));



                // Same numeric columns as the subtotal table but without DESC, because it holds a
                // single row over all groups.
                dtGrandTotal = new DataTable();
                dtGrandTotal.Columns.Add("FIXED_OT_C", typeof(double));
                dtGrandTotal.Columns.Add("NORMAL_OT_C", typeof(double));
                dtGrandTotal.Columns.Add("RESTDAY_OT_C", typeof(double));
                dtGrandTotal.Columns.Add("PH_OT_C", typeof(double));
                dtGrandTotal.Columns.Add("BACKPAY_OT", typeof(double));
                dtGrandTotal.Columns.Add("RESTDAY4_C", typeof(double));
                dtGrandTotal.Columns.Add("RESTDAY8_C", typeof(double));
                dtGrandTotal.Columns.Add("PHPAY_C", typeof(double));
                dtGrandTotal.Columns.Add("BACKPAY_RD", typeof(double));
                dtGrandTotal.Columns.Add("BACKPAY_PH", typeof(double));
                dtGrandTotal.Columns.Add("FIXED_OT_C_AMT", typeof(double));
                dtGrandTotal.Columns.Add("NORMAL_OT_C_AMT", typeof(double));
                dtGrandTotal.Columns.Add("RESTDAY_OT_C_AMT", typeof(double));
                dtGrandTotal.Columns.Add("PH_OT_C_AMT", typeof(double));
                dtGrandTotal.Columns.Add("BACKPAY_OT_AMT", typeof(double));
                dtGrandTotal.Columns.Add("RESTDAY4_C_AMT", typeof(double));
                dtGrandTotal.Columns.Add("RESTDAY8_C_AMT", typeof(double));
                dtGrandTotal.Columns.Add("PHPAY_C_AMT", typeof(double));
                dtGrandTotal.Columns.Add("BACKPAY_RD_AMT", typeof(double));
                dtGrandTotal.Columns.Add("BACKPAY_PH_AMT", typeof(double));
                dtGrandTotal.Columns.Add("TOTAL", typeof(double));
                // Every summed column in the returned table must be typed double, because
                // Field<double> below throws InvalidCastException on any other type or on DBNull.
                DataTable dt = overtimeDAL.GetOvertimeReport(con, param);
                // The data layer reports failure through con.ErrMsg rather than by throwing, so
                // the error is raised here and handled by the catch block, which closes the
                // connection.
                if (!string.IsNullOrEmpty(con.ErrMsg))
                {
                    throw new Exception(con.ErrMsg);
                }
                // Needed because CopyToDataTable throws InvalidOperationException on an empty
                // sequence; with at least one row there is at least one group.
                if (dt.Rows.Count > 0)
                {
                    //create grouped dataset.
                    dtSubTotal = dt.AsEnumerable()
                                    .GroupBy(r => r.Field<string>("DESC"))
                                    .Select(g =>
                                    {
                                        // The row is created from dtSubTotal but never added to
                                        // it; CopyToDataTable copies the detached rows into a
                                        // fresh table.
                                        var row = dtSubTotal.NewRow();
                                        row["DESC"] = g.Key;
                                        // Each group sums its own rows; for example, rows (A,
                                        // 2.0), (A, 1.5) and (B, 4.0) in FIXED_OT_C give subtotals
                                        // A = 3.5 and B = 4.0.
                                        row["FIXED_OT_C"] = g.Sum(r => r.Field<double>("FIXED_OT_C"));
                                        row["NORMAL_OT_C"] = g.Sum(r => r.Field<double>("NORMAL_OT_C"));
                                        row["RESTDAY_OT_C"] = g.Sum(r => r.Field<double>("RESTDAY_OT_C"));
                                        row["PH_OT_C"] = g.Sum(r => r.Field<double>("PH_OT_C"));
                                        row["BACKPAY_OT"] = g.Sum(r => r.Field<double>("BACKPAY_OT"));
                                        row["RESTDAY4_C"] = g.Sum(r => r.Field<double>("RESTDAY4_C"));
                                        row["RESTDAY8_C"] = g.Sum(r => r.Field<double>("RESTDAY8_C"));
                                        row["PHPAY_C"] = g.Sum(r => r.Field<double>("PHPAY_C"));
                                        row["BACKPAY_RD"] = g.Sum(r => r.Field<double>("BACKPAY_RD"));
                                        row["BACKPAY_PH"] = g.Sum(r => r.Field<double>("BACKPAY_PH"));
                                        row["FIXED_OT_C_AMT"] = g.Sum(r => r.Field<double>("FIXED_OT_C_AMT"));
                                        row["NORMAL_OT_C_AMT"] = g.Sum(r => r.Field<double>("NORMAL_OT_C_AMT"));
                                        row["RESTDAY_OT_C_AMT"] = g.Sum(r => r.Field<double>("RESTDAY_OT_C_AMT"));
                                        row["PH_OT_C_AMT"] = g.Sum(r => r.Field<double>("PH_OT_C_AMT"));
                                        row["BACKPAY_OT_AMT"] = g.Sum(r => r.Field<double>("BACKPAY_OT_AMT"));
                                        row["RESTDAY4_C_AMT"] = g.Sum(r => r.Field<double>("RESTDAY4_C_AMT"));
                                        row["RESTDAY8_C_AMT"] = g.Sum(r => r.Field<double>("RESTDAY8_C_AMT"));
                                        row["PHPAY_C_AMT"] = g.Sum(r => r.Field<double>("PHPAY_C_AMT"));
                                        row["BACKPAY_RD_AMT"] = g.Sum(r => r.Field<double>("BACKPAY_RD_AMT"));
                                        row["BACKPAY_PH_AMT"] = g.Sum(r => r.Field<double>("BACKPAY_PH_AMT"));
                                        // TOTAL is summed from the source TOTAL column, not
                                        // recomputed from the columns above, so it matches
                                        // whatever the query produced per row.
                                        row["TOTAL"] = g.Sum(r => r.Field<double>("TOTAL"));
                                        return row;
                                    }).CopyToDataTable();

                    //create grand total data table
                    drtotal = dtGrandTotal.NewRow();



                    // An empty filter makes Compute aggregate over every row of dt, so each grand
                    // total equals the sum of that column's subtotals, e.g. 3.5 + 4.0 = 7.5 in the
                    // example above.
                    drtotal["FIXED_OT_C"] = dt.Compute("SUM(FIXED_OT_C)", "");
                    drtotal["NORMAL_OT_C"] = dt.Compute("SUM(NORMAL_OT_C)", "");
                    drtotal["RESTDAY_OT_C"] = dt.Compute("SUM(RESTDAY_OT_C)", "");
                    drtotal["PH_OT_C"] = dt.Compute("SUM(PH_OT_C)", "");
                    drtotal["BACKPAY_OT"] = dt.Compute("SUM(BACKPAY_OT)", "");
                    drtotal["RESTDAY4_C"] = dt.Compute("SUM(RESTDAY4_C)", "");
                    drtotal["RESTDAY8_C"] = dt.Compute("SUM(RESTDAY8_C)", "");
                    drtotal["PHPAY_C"] = dt.Compute("SUM(PHPAY_C)", "");
                    drtotal["BACKPAY_RD"] = dt.Compute("SUM(BACKPAY_RD)", "");
                    drtotal["BACKPAY_PH"] = dt.Compute("SUM(BACKPAY_PH)", "");
                    drtotal["FIXED_OT_C_AMT"] = dt.Compute("SUM(FIXED_OT_C_AMT)", "");
                    drtotal["NORMAL_OT_C_AMT"] = dt.Compute("SUM(NORMAL_OT_C_AMT)", "");
                    drtotal["RESTDAY_OT_C_AMT"] = dt.Compute("SUM(RESTDAY_OT_C_AMT)", "");
                    drtotal["PH_OT_C_AMT"] = dt.Compute("SUM(PH_OT_C_AMT)", "");
                    drtotal["BACKPAY_OT_AMT"] = dt.Compute("SUM(BACKPAY_OT_AMT)", "");
                    drtotal["RESTDAY4_C_AMT"] = dt.Compute("SUM(RESTDAY4_C_AMT)", "");
                    drtotal["RESTDAY8_C_AMT"] = dt.Compute("SUM(RESTDAY8_C_AMT)", "");
                    drtotal["PHPAY_C_AMT"] = dt.Compute("SUM(PHPAY_C_AMT)", "");
                    drtotal["BACKPAY_RD_AMT"] = dt.Compute("SUM(BACKPAY_RD_AMT)", "");
                    drtotal["BACKPAY_PH_AMT"] = dt.Compute("SUM(BACKPAY_PH_AMT)", "");
                    drtotal["TOTAL"] = dt.Compute("SUM(TOTAL)", "");
                    // Exactly one row is added, and only when dt had rows.
                    dtGrandTotal.Rows.Add(drtotal);
                }

                // Consumers find the tables by these names, so renaming them changes the report's
                // contract.
                dt.TableName = "REPORT";
                dtSubTotal.TableName = "SubTotal";
                dtGrandTotal.TableName = "GrandTotal";
                ds.Tables.Add(dt);
                ds.Tables.Add(dtSubTotal);
                ds.Tables.Add(dtGrandTotal);
                dt.Dispose();
                dtSubTotal.Dispose();
                // Closed before returning, because the DataSet holds everything the caller needs.
                con.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                // Closes the connection on any failure, including the ErrMsg case above, before
                // rethrowing.
                con.CloseConnection();
                throw ex;
            }
        }
        #endregion
        /// <summary>
        /// Rewrites reportUtil.EmpNo so it no longer contains any EMP_NO found in
        /// dtEmployeeToExclude, keeping the stored form without outer apostrophes, e.g.
        /// E1','E2','E3.
        /// </summary>
        private void reprocessEmpNoListToExcludeEmployee(ref ReportUtility reportUtil, DataTable dtEmployeeToExclude)
        {
            //remove apostrophe
            var listOfEmpToInclude = reportUtil.EmpNo.Split(',').Select(v => v.Trim('\'')).ToList();

            // Exclusion values are trimmed of spaces only, while the include list was trimmed of
            // apostrophes only, so the two match by ordinal, case-sensitive string equality in
            // Except, which also drops duplicate include entries.
            var listOfEmpToExclude = dtEmployeeToExclude.AsEnumerable()
                                                        .Select(row => row["EMP_NO"].ToString().Trim())
                                                        .ToList();

            //remove the excluded employees from the list to include
            listOfEmpToInclude = listOfEmpToInclude.Except(listOfEmpToExclude).ToList();

            //format with apostrophe and string join with comma
            string EmpNoX = string.Join(",", listOfEmpToInclude.Select(item => "'" + item.Trim() + "'"));
            // Leaves EmpNo untouched when the rebuilt string is exactly two characters longer, as
            // it is when nothing was removed: E1','E2','E3 has length 14 and
            // '\''E1'\'','\''E2'\'','\''E3'\'' has length 16.
            if (reportUtil.EmpNo.Length == EmpNoX.Length - 2)
            {

            }
            else
                if (EmpNoX.Length > 2)
            {
                // Removing E2 from the example gives a rebuilt string of length 9, which is not 14
                // + 2, so EmpNo becomes E1','E3 after the outer apostrophes are stripped.
                reportUtil.EmpNo = EmpNoX.TrimStart('\'').TrimEnd('\'');
            }
            else if (EmpNoX.Length == 0)
            {
                // Reached when every employee was excluded, because joining an empty list gives an
                // empty string; a rebuilt value of exactly '' (length 2) matches neither branch
                // and leaves EmpNo unchanged.
                reportUtil.EmpNo = "";
            }
        }

        /// <summary>
        /// Pairs an employee number with two double amounts, AMT and AMT_DED.
        /// </summary>
        private class EmpRecurrentAmt
        {
            public string EMP_NO { get; set; }
            public double AMT { get; set; }
            public double AMT_DED { get; set; }
        }

    }
}
