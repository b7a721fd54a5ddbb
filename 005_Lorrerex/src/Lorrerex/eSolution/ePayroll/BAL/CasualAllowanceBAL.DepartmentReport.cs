/*
 * Builds per-department report rows for casual workers, as lists of TransListReport, for two
 * reports: a department summary and a transaction listing by department. Both methods load
 * department rows, paycode totals and allowance rows through CasualDAL on the zo member. When zo
 * is null they open it with OpenDB, and only in that case close it in finally. Allowance amounts
 * are added into each department row. Each paycode total is then split across the rows in
 * proportion to a row amount: every row but the last is rounded, and the last row takes the
 * remainder. The filled DataTable is read back into the result list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class CasualAllowanceBAL : BaseBAL, ICasualAllowanceBAL
    {

        /// <summary>
        /// Returns one TransListReport per row loaded by LoadDepartmentSummaryReport, in table
        /// order. It returns an empty list when that load gives no rows. Each row's weight for the
        /// split is its TOTAL_AMOUNT, which is AMOUNT plus the department's subject allowance.
        /// </summary>
        public List<TransListReport> GetDepartmentSummaryReport(Casual obj, AccessToken accesstoken)
        {
            // The token is only used if this method has to open zo itself.
            DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL casualDAL = new CasualDAL();

            DataTable dtTransaction = new DataTable();
            DataTable dtPHTRX = new DataTable();
            DataTable dtAllowance = new DataTable();
            List<TransListReport> list = new List<TransListReport>();
            // This instance is replaced for every row read, so it never reaches the list.
            TransListReport _row = new TransListReport();

            IDataReader dr;

            DataRow[] drFund = null;

            double SubjAllowance = 0;
            double NonSubjAllowance = 0;
            double rowsTotal = 0;
            double grandTotal = 0;
            // These totals hold each paycode's amount from the P_HTRX load, after its sign is set.
            // A paycode that is absent from that load keeps 0, so its per-department share is 0 as
            // well.
            double totalCPFEE = 0;
            double totalCPFER = 0;
            double totalSDF = 0;
            double totalCDAC = 0;
            double totalMOSQUE = 0;
            double totalSINDA = 0;
            double totalEUCF = 0;

            // These hold one department's share of each total for the current row. They are reset
            // to 0 after each row is written.
            double CPFEE = 0;
            double CPFER = 0;
            double SDF = 0;
            double CDAC = 0;
            double MOSQUE = 0;
            double SINDA = 0;
            double EUCF = 0;
            // This is set only when this method opened zo. It tells finally to close zo, so a zo
            // supplied by an enclosing caller is left open for that caller.
            bool isLocalTran = false;
            try
            {
                if (zo == null)
                {
                    isLocalTran = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                }
                // This covers the case where zo was already set before the call, so the IsEncrypt
                // flag from this access token applies on both paths.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                // All three loads run on the same zo. The P_HTRX table gives overall paycode
                // totals, and the allowance table gives per-department allowance rows with
                // fund-type codes.
                dtTransaction = casualDAL.LoadDepartmentSummaryReport(obj, zo);
                dtPHTRX = casualDAL.LoadDepartmentSummaryReportFromP_HTRX(obj, zo);
                dtAllowance = casualDAL.LoadAllownceWithFundType(obj, zo);


                // The paycode cases are assigned, not added. If a paycode appears in several rows,
                // the later row replaces the earlier amount. Paycodes that match no case are
                // ignored.
                if (dtPHTRX != null && dtPHTRX.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPHTRX.Rows.Count; i++)
                    {
                        if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "CPFEMP")
                        {
                            // CPFEMP is the one case that fills two totals: the employee part from
                            // AMT_EE, sign reversed, and the employer part from AMT_ER, sign
                            // unchanged. For example, AMT_EE of -155 gives totalCPFEE 155.
                            totalCPFEE = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                            totalCPFER = Convert.ToDouble(dtPHTRX.Rows[i]["AMT_ER"]);
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "CDAC")
                        {
                            totalCDAC = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "SINDA")
                        {
                            totalSINDA = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "MOSQ")
                        {
                            totalMOSQUE = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "EUCF")
                        {
                            totalEUCF = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "SDF")
                        {
                            // SDF is the only case here that takes AMT_ER, with its sign reversed.
                            // Every other deduction uses AMT_EE.
                            totalSDF = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_ER"])) * -1;
                        }
                    }
                }


                // When no department rows load, the method skips the split and the reading step
                // and returns the empty list.
                if (dtTransaction != null && dtTransaction.Rows.Count > 0)
                {
                    for (int i = 0; i < dtTransaction.Rows.Count; i++)
                    {
                        // Any single quote in the department code is doubled so the
                        // DataTable.Select filter stays a valid string literal. The filter can
                        // match several allowance rows for one department.
                        drFund = dtAllowance.Select("DEPARTMENT_CODE= '" + dtTransaction.Rows[i]["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''") + "'");
                        // Departments with no allowance rows keep ALLOW_N, ALLOW_O and
                        // TOTAL_AMOUNT exactly as loaded.
                        if (drFund.Length > 0)
                        {
                            NonSubjAllowance = 0;
                            SubjAllowance = 0;
                            rowsTotal = 0;
                            for (int k = 0; k < drFund.Length; k++)
                            {
                                // Each allowance row has five code/amount pairs. A pair goes to
                                // non-subject only when its code trims to "N". Any other code,
                                // including a blank one, counts as subject.
                                if (drFund[k]["CODE1"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT1"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT1"]); }
                                if (drFund[k]["CODE2"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT2"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT2"]); }
                                if (drFund[k]["CODE3"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT3"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT3"]); }
                                if (drFund[k]["CODE4"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT4"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT4"]); }
                                if (drFund[k]["CODE5"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT5"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT5"]); }
                            }

                            // A department whose allowances sum to zero is left untouched. This
                            // avoids converting a possibly null ALLOW_N or ALLOW_O cell.
                            if (NonSubjAllowance != 0)
                            {
                                dtTransaction.Rows[i]["ALLOW_N"] = Convert.ToDouble(dtTransaction.Rows[i]["ALLOW_N"]) + NonSubjAllowance;
                            }
                            if (SubjAllowance != 0)
                            {
                                dtTransaction.Rows[i]["ALLOW_O"] = Convert.ToDouble(dtTransaction.Rows[i]["ALLOW_O"]) + SubjAllowance;
                            }
                            // Only the subject allowance goes into TOTAL_AMOUNT. The non-subject
                            // sum is shown in ALLOW_N alone. For example, AMOUNT 500 with subject
                            // allowance 40 and non-subject 10 gives TOTAL_AMOUNT 540.
                            dtTransaction.Rows[i]["TOTAL_AMOUNT"] = Convert.ToDouble(dtTransaction.Rows[i]["AMOUNT"]) + SubjAllowance;
                        }
                    }

                    dtTransaction.AcceptChanges();
                    // The sum is taken after the allowance pass, so the weights include subject
                    // allowances. The shares of all rows add up to 1.
                    grandTotal = Convert.ToDouble(dtTransaction.Compute("Sum(TOTAL_AMOUNT)", ""));
                    // These running sums hold the rounded shares given out so far. The last row
                    // uses them to take the exact remainder.
                    double tempCPFEE = 0;
                    double tempCPFER = 0;
                    double tempSDF = 0;
                    double tempCDAC = 0;
                    double tempMOSQUE = 0;
                    double tempSINDA = 0;
                    double tempEUCF = 0;
                    for (int i = 0; i < dtTransaction.Rows.Count; i++)
                    {
                        rowsTotal = Convert.ToDouble(dtTransaction.Rows[i]["TOTAL_AMOUNT"]);
                        // Example with TOTAL_AMOUNT rows 100, 200 and 700 (grandTotal 1000) and
                        // totalCPFEE 155. Row one gets 15.5, which ceils to 16. Row two gets 31.
                        // The last row gets 155 - 47 = 108, so the three shares add back to
                        // exactly 155.
                        if (i != dtTransaction.Rows.Count - 1)
                        {
                            CPFEE = (rowsTotal / grandTotal) * totalCPFEE;
                            CPFER = (rowsTotal / grandTotal) * totalCPFER;
                            SDF = (rowsTotal / grandTotal) * totalSDF;
                            CDAC = (rowsTotal / grandTotal) * totalCDAC;
                            MOSQUE = (rowsTotal / grandTotal) * totalMOSQUE;
                            SINDA = (rowsTotal / grandTotal) * totalSINDA;
                            EUCF = (rowsTotal / grandTotal) * totalEUCF;

                            // The two CPF parts are rounded up to a whole unit. The other
                            // deductions are rounded to 2 decimals, with halves moving away from
                            // zero. Rounding up makes the early rows take slightly more, so the
                            // last row's remainder can be smaller than its plain proportional
                            // share.
                            CPFEE = Math.Ceiling(CPFEE);
                            CPFER = Math.Ceiling(CPFER);
                            SDF = Math.Round(SDF, 2, MidpointRounding.AwayFromZero);
                            CDAC = Math.Round(CDAC, 2, MidpointRounding.AwayFromZero);
                            MOSQUE = Math.Round(MOSQUE, 2, MidpointRounding.AwayFromZero);
                            SINDA = Math.Round(SINDA, 2, MidpointRounding.AwayFromZero);
                            EUCF = Math.Round(EUCF, 2, MidpointRounding.AwayFromZero);

                            tempCPFEE = tempCPFEE + CPFEE;
                            tempCPFER = tempCPFER + CPFER;
                            tempSDF = tempSDF + SDF;
                            tempCDAC = tempCDAC + CDAC;
                            tempMOSQUE = tempMOSQUE + MOSQUE;
                            tempSINDA = tempSINDA + SINDA;
                            tempEUCF = tempEUCF + EUCF;
                        }
                        else
                        {
                            // The last row is not computed from its own weight. It takes whatever
                            // the earlier rounded shares left, so rounding differences all land on
                            // the final department in table order.
                            CPFEE = totalCPFEE - tempCPFEE;
                            CPFER = totalCPFER - tempCPFER;                            
                            SDF = totalSDF - tempSDF;
                            CDAC = totalCDAC - tempCDAC;
                            MOSQUE = totalMOSQUE - tempMOSQUE;
                            SINDA = totalSINDA - tempSINDA;
                            EUCF = totalEUCF - tempEUCF;
                        }

                        // CPFEE and SDF are stored with their sign reversed, while the other
                        // deductions are stored as computed. The reading step below reverses CPFEE
                        // again, so TransListReport.CPFEE ends up holding the share of totalCPFEE.
                        dtTransaction.Rows[i]["CPFEE"] = CPFEE * -1;
                        dtTransaction.Rows[i]["CPFER"] = CPFER;
                        dtTransaction.Rows[i]["SDF"] = SDF * -1;
                        dtTransaction.Rows[i]["CDAC"] = CDAC;
                        dtTransaction.Rows[i]["MOSQ"] = MOSQUE;
                        dtTransaction.Rows[i]["SINDA"] = SINDA;
                        dtTransaction.Rows[i]["EUCF"] = EUCF;


                        // The per-row values are cleared so nothing carries into the next row.
                        rowsTotal = 0;
                        CPFEE = 0;
                        CPFER = 0;                        
                        SDF = 0;
                        CDAC = 0;
                        MOSQUE = 0;
                        SINDA = 0;
                        EUCF = 0;
                    }

                    // The reader walks the updated table in the same row order as the split above.
                    dr = dtTransaction.CreateDataReader();
                    while (dr.Read())
                    {
                        _row = new TransListReport();

                        // A DBNull cell leaves the matching TransListReport property at its
                        // default value.
                        if (dr["DEPARTMENT_CODE_DESC"] != System.DBNull.Value)
                        {
                            _row.DEPARTMENT_CODE_DESC = (string)dr["DEPARTMENT_CODE_DESC"];
                        }
                        if (dr["HEADCOUNT"] != System.DBNull.Value)
                        {
                            _row.HEADCOUNT = Convert.ToInt32(dr["HEADCOUNT"]);
                        }
                        if (dr["HOUR"] != System.DBNull.Value)
                        {
                            _row.HOUR = Convert.ToDouble(dr["HOUR"]);
                        }
                        if (dr["AMOUNT"] != System.DBNull.Value)
                        {
                            _row.AMOUNT = Convert.ToDouble(dr["AMOUNT"]);
                        }
                        if (dr["TOTAL_AMOUNT"] != System.DBNull.Value)
                        {
                            _row.TOTAL_AMOUNT = Convert.ToDouble(dr["TOTAL_AMOUNT"]);
                        }
                        if (dr["CPFEE"] != System.DBNull.Value)
                        {
                            // This second sign reversal cancels the one applied when the column
                            // was written. SDF below is read without reversal, so it keeps the
                            // reversed sign from the column.
                            _row.CPFEE = Convert.ToDouble(dr["CPFEE"]) * -1;
                        }
                        if (dr["CPFER"] != System.DBNull.Value)
                        {
                            _row.CPFER = Convert.ToDouble(dr["CPFER"]);
                        }
                        if (dr["SDF"] != System.DBNull.Value)
                        {
                            _row.SDF = Convert.ToDouble(dr["SDF"]);
                        }
                        if (dr["CDAC"] != System.DBNull.Value)
                        {
                            _row.CDAC = Convert.ToDouble(dr["CDAC"]);
                        }
                        if (dr["MOSQ"] != System.DBNull.Value)
                        {
                            _row.MOSQ = Convert.ToDouble(dr["MOSQ"]);
                        }
                        if (dr["SINDA"] != System.DBNull.Value)
                        {
                            _row.SINDA = Convert.ToDouble(dr["SINDA"]);
                        }
                        if (dr["EUCF"] != System.DBNull.Value)
                        {
                            _row.EUCF = Convert.ToDouble(dr["EUCF"]);
                        }
                        if (dr["ALLOW_N"] != System.DBNull.Value)
                        {
                            // ALLOW_N and ALLOW_O feed the non-subject and subject allowance
                            // properties of the report row.
                            _row.ALLOW_NON_SUBJ_AMT = Convert.ToDouble(dr["ALLOW_N"]);
                        }
                        if (dr["ALLOW_O"] != System.DBNull.Value)
                        {
                            _row.ALLOW_SUBJ_AMT = Convert.ToDouble(dr["ALLOW_O"]);
                        }

                        // TOTAL_CPF is derived after both CPF properties are set. It uses whatever
                        // values those properties hold, including defaults when a column was
                        // DBNull.
                        _row.TOTAL_CPF = _row.CPFEE + _row.CPFER;

                        list.Add(_row);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure is passed on to the caller. The finally block still runs first, so a
                // connection this method opened is closed on both paths.
                throw ex;
            }

            finally
            {
                // zo is closed and cleared only when this call opened it. This leaves zo null
                // again for the next call that finds it unset.
                casualDAL = null;
                if (isLocalTran == true)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Works like the summary report, with two differences. Here the department's subject
        /// allowance is added into AMOUNT itself, which becomes the split weight. Payment totals
        /// for bank, cash, cheque and other payments are also split across departments.
        /// </summary>
        public List<TransListReport>GetTransactionListingReportByDepartment(Casual obj, AccessToken accesstoken)
        {
            DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL casualDAL = new CasualDAL();

            DataTable dtTransaction = new DataTable();
            DataTable dtPHTRX = new DataTable();
            DataTable dtAllowance = new DataTable();
            // This table holds payment totals by PAYMENT_TYPE. They are split across departments
            // in the same way as the paycode totals.
            DataTable dtPYTRX = new DataTable();
            List<TransListReport> list = new List<TransListReport>();
            TransListReport _row = new TransListReport();

            IDataReader dr;

            DataRow[] drFund = null;

            double rowsTotal = 0;
            double grandTotal = 0;
            double SubjAllowance = 0;
            double NonSubjAllowance = 0;
            double totalCPFEE = 0;
            double totalCPFER = 0;
            double totalSDF = 0;
            double totalCDAC = 0;
            double totalMOSQUE = 0;
            double totalSINDA = 0;
            double totalEUCF = 0;
            // Payment totals that do not appear in the load stay at 0, so their shares are 0 as
            // well.
            double totalBank = 0;
            double totalCash = 0;
            double totalCheq = 0;
            double totalOther = 0;

            double CPFEE = 0;
            double CPFER = 0;
            double SDF = 0;
            double CDAC = 0;
            double MOSQUE = 0;
            double SINDA = 0;
            double EUCF = 0;
            double BANK = 0;
            double CASH = 0;
            double CHEQ = 0;
            double OTHER = 0;
            bool isLocalTran = false;
            try
            {
                if (zo == null)
                {
                    isLocalTran = true;
                    OpenDB(dbToken);
                    // When this method opens zo itself, it also calls TransBegin on it before any
                    // load runs.
                    zo.IsEncrypt = accesstoken.IsEncrypt; zo.TransBegin();
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                // The department rows and the paycode totals are loaded with the caller's
                // WORKERTYPE unchanged. Only the two loads inside the substitution window below
                // see the default value.
                dtTransaction = casualDAL.LoadTransactionListingReportByDepartment(obj, zo);
                dtPHTRX = casualDAL.LoadDepartmentSummaryReportFromP_HTRX(obj, zo);
                // When the caller gives no WORKERTYPE, all worker types are used for the allowance
                // and payment loads that follow. The caller's own value is put back afterwards.
                string callerWorkerType = obj.WORKERTYPE;
                if (string.IsNullOrEmpty(obj.WORKERTYPE)) obj.WORKERTYPE = "'C','N','A'";
                dtAllowance = casualDAL.LoadAllownceWithFundType(obj, zo);
                dtPYTRX = casualDAL.LoadPaymentTransaction(obj, zo);
                obj.WORKERTYPE = callerWorkerType;

                // This pass matches the summary report's paycode handling: the same cases, the
                // same sign rules, and later rows replacing earlier ones.
                if (dtPHTRX != null && dtPHTRX.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPHTRX.Rows.Count; i++)
                    {
                        if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "CPFEMP")
                        {
                            totalCPFEE = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                            totalCPFER = Convert.ToDouble(dtPHTRX.Rows[i]["AMT_ER"]);
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "CDAC")
                        {
                            totalCDAC = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "SINDA")
                        {
                            totalSINDA = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "MOSQ")
                        {
                            totalMOSQUE = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "EUCF")
                        {
                            totalEUCF = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_EE"])) * -1;
                        }
                        else if (dtPHTRX.Rows[i]["PAYCODE"].ToString().Trim() == "SDF")
                        {
                            totalSDF = (Convert.ToDouble(dtPHTRX.Rows[i]["AMT_ER"])) * -1;
                        }
                    }
                }

                // Each recognised payment type assigns its total, so a repeated PAYMENT_TYPE keeps
                // the last row's amount. Types other than BANK, CASH, CHEQ and OTHER are ignored.
                if (dtPYTRX != null && dtPYTRX.Rows.Count > 0)
                {
                    foreach (DataRow row in dtPYTRX.Rows)
                    {
                        if (row["PAYMENT_TYPE"].ToString().Trim() == "BANK")
                        {
                            totalBank = Convert.ToDouble(row["PAYMENT_AMT"]);
                        }
                        else if (row["PAYMENT_TYPE"].ToString().Trim() == "CASH")
                        {
                            totalCash = Convert.ToDouble(row["PAYMENT_AMT"]);
                        }
                        else if (row["PAYMENT_TYPE"].ToString().Trim() == "CHEQ")
                        {
                            totalCheq = Convert.ToDouble(row["PAYMENT_AMT"]);
                        }
                        else if (row["PAYMENT_TYPE"].ToString().Trim() == "OTHER")
                        {
                            totalOther = Convert.ToDouble(row["PAYMENT_AMT"]);
                        }
                    }
                }


                // When no department rows load, the payment and paycode totals are never split,
                // and an empty list is returned.
                if (dtTransaction != null && dtTransaction.Rows.Count > 0)
                {
                    for (int i = 0; i < dtTransaction.Rows.Count; i++)
                    {
                        // The quote doubling and the department match work as in the summary
                        // report, but the allowance rows here come from the load run under the
                        // substituted WORKERTYPE.
                        drFund = dtAllowance.Select("DEPARTMENT_CODE= '" + dtTransaction.Rows[i]["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''") + "'");
                        if (drFund.Length > 0)
                        {
                            SubjAllowance = 0;
                            NonSubjAllowance = 0;
                            rowsTotal = 0;
                            for (int k = 0; k < drFund.Length; k++)
                            {
                                // The codes are classified the same way, with "N" as non-subject
                                // and anything else as subject. Only the subject sum is used
                                // afterwards; the non-subject sum has no effect on this report.
                                if (drFund[k]["CODE1"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT1"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT1"]); }
                                if (drFund[k]["CODE2"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT2"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT2"]); }
                                if (drFund[k]["CODE3"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT3"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT3"]); }
                                if (drFund[k]["CODE4"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT4"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT4"]); }
                                if (drFund[k]["CODE5"].ToString().Trim() == "N") { NonSubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT5"]); } else { SubjAllowance += Convert.ToDouble(drFund[k]["AMOUNT5"]); }
                            }

                            // AMOUNT is overwritten in place, so it already includes the subject
                            // allowance both as the weight below and as the value reported as
                            // AMOUNT. For example, 500 plus 40 gives 540.
                            dtTransaction.Rows[i]["AMOUNT"] = Convert.ToDouble(dtTransaction.Rows[i]["AMOUNT"]) + SubjAllowance;
                        }
                    }

                    dtTransaction.AcceptChanges();
                    // The grand total is summed over the updated AMOUNT column, so the row weights
                    // and the grand total stay consistent.
                    grandTotal = Convert.ToDouble(dtTransaction.Compute("Sum(AMOUNT)", ""));
                    double tempCPFEE = 0;
                    double tempCPFER = 0;
                    double tempSDF = 0;
                    double tempCDAC = 0;
                    double tempMOSQUE = 0;
                    double tempSINDA = 0;
                    double tempEUCF = 0;
                    double tempBANK = 0;
                    double tempCASH = 0;
                    double tempCHEQ = 0;
                    double tempOTHER = 0;
                    for (int i = 0; i < dtTransaction.Rows.Count; i++)
                    {
                        rowsTotal = Convert.ToDouble(dtTransaction.Rows[i]["AMOUNT"]);
                        // The split works as in the summary report: every row but the last gets
                        // its rounded proportional share, and the last row takes the remainder.
                        // For example, a bank total of 1000.00 over weights 1, 1 and 1 gives
                        // 333.33, 333.33 and 333.34.
                        if (i != dtTransaction.Rows.Count - 1)
                        {
                            CPFEE = (rowsTotal / grandTotal) * totalCPFEE;
                            CPFER = (rowsTotal / grandTotal) * totalCPFER;
                            SDF = (rowsTotal / grandTotal) * totalSDF;
                            CDAC = (rowsTotal / grandTotal) * totalCDAC;
                            MOSQUE = (rowsTotal / grandTotal) * totalMOSQUE;
                            SINDA = (rowsTotal / grandTotal) * totalSINDA;
                            EUCF = (rowsTotal / grandTotal) * totalEUCF;

                            // The payment shares use the same weight, AMOUNT over grandTotal, as
                            // the deductions.
                            BANK = (rowsTotal / grandTotal) * totalBank;
                            CASH = (rowsTotal / grandTotal) * totalCash;
                            CHEQ = (rowsTotal / grandTotal) * totalCheq;
                            OTHER = (rowsTotal / grandTotal) * totalOther;

                            CPFEE = Math.Ceiling(CPFEE);
                            CPFER = Math.Ceiling(CPFER);
                            SDF = Math.Round(SDF, 2, MidpointRounding.AwayFromZero);
                            CDAC = Math.Round(CDAC, 2, MidpointRounding.AwayFromZero);
                            MOSQUE = Math.Round(MOSQUE, 2, MidpointRounding.AwayFromZero);
                            SINDA = Math.Round(SINDA, 2, MidpointRounding.AwayFromZero);
                            EUCF = Math.Round(EUCF, 2, MidpointRounding.AwayFromZero);

                            // Payment shares are rounded to 2 decimals with halves moving away
                            // from zero. Unlike CPF, they are never rounded up to whole units.
                            BANK = Math.Round(BANK, 2, MidpointRounding.AwayFromZero);
                            CASH = Math.Round(CASH, 2, MidpointRounding.AwayFromZero);
                            CHEQ = Math.Round(CHEQ, 2, MidpointRounding.AwayFromZero);
                            OTHER = Math.Round(OTHER, 2, MidpointRounding.AwayFromZero);

                            tempCPFEE = tempCPFEE + CPFEE;
                            tempCPFER = tempCPFER + CPFER;
                            tempSDF = tempSDF + SDF;
                            tempCDAC = tempCDAC + CDAC;
                            tempMOSQUE = tempMOSQUE + MOSQUE;
                            tempSINDA = tempSINDA + SINDA;
                            tempEUCF = tempEUCF + EUCF;

                            tempBANK = tempBANK + BANK;
                            tempCASH = tempCASH + CASH;
                            tempCHEQ = tempCHEQ + CHEQ;
                            tempOTHER = tempOTHER + OTHER;
                        }
                        else
                        {
                            // The remainder is taken for every total, including the payment types.
                            // Each column therefore adds back exactly to the total loaded for it.
                            CPFEE = totalCPFEE - tempCPFEE;
                            CPFER = totalCPFER - tempCPFER;
                            SDF = totalSDF - tempSDF;
                            CDAC = totalCDAC - tempCDAC;
                            MOSQUE = totalMOSQUE - tempMOSQUE;
                            SINDA = totalSINDA - tempSINDA;
                            EUCF = totalEUCF - tempEUCF;

                            BANK = totalBank - tempBANK;
                            CASH = totalCash - tempCASH;
                            CHEQ = totalCheq - tempCHEQ;
                            OTHER = totalOther - tempOTHER;
                        }

                        // The stored signs follow the summary report, with CPFEE and SDF reversed.
                        // Payment shares are stored with their signs unchanged.
                        dtTransaction.Rows[i]["CPFEE"] = CPFEE * -1;
                        dtTransaction.Rows[i]["CPFER"] = CPFER;
                        dtTransaction.Rows[i]["SDF"] = SDF * -1;
                        dtTransaction.Rows[i]["CDAC"] = CDAC;
                        dtTransaction.Rows[i]["MOSQ"] = MOSQUE;
                        dtTransaction.Rows[i]["SINDA"] = SINDA;
                        dtTransaction.Rows[i]["EUCF"] = EUCF;

                        dtTransaction.Rows[i]["BANK"] = BANK;
                        dtTransaction.Rows[i]["CASH"] = CASH;
                        dtTransaction.Rows[i]["CHEQ"] = CHEQ;
                        dtTransaction.Rows[i]["OTHER"] = OTHER;


                        rowsTotal = 0;
                        CPFEE = 0;
                        CPFER = 0;
                        SDF = 0;
                        CDAC = 0;
                        MOSQUE = 0;
                        SINDA = 0;
                        EUCF = 0;
                        // The chained assignment clears all four payment shares at once before the
                        // next row.
                        OTHER = BANK = CASH = CHEQ = 0;
                    }

                    dr = dtTransaction.CreateDataReader();
                    while (dr.Read())
                    {
                        _row = new TransListReport();

                        if (dr["DEPARTMENT_CODE_DESC"] != System.DBNull.Value)
                        {
                            _row.DEPARTMENT_CODE_DESC = (string)dr["DEPARTMENT_CODE_DESC"];
                        }
                        if (dr["HEADCOUNT"] != System.DBNull.Value)
                        {
                            _row.HEADCOUNT = Convert.ToInt32(dr["HEADCOUNT"]);
                        }
                        if (dr["HOUR"] != System.DBNull.Value)
                        {
                            _row.HOUR = Convert.ToDouble(dr["HOUR"]);
                        }
                        if (dr["AMOUNT"] != System.DBNull.Value)
                        {
                            _row.AMOUNT = Convert.ToDouble(dr["AMOUNT"]);
                        }
                        // As in the summary report, CPFEE is reversed again on read, and SDF and
                        // the other deductions are copied as stored.
                        if (dr["CPFEE"] != System.DBNull.Value)
                        {
                            _row.CPFEE = Convert.ToDouble(dr["CPFEE"]) * -1;
                        }
                        if (dr["CPFER"] != System.DBNull.Value)
                        {
                            _row.CPFER = Convert.ToDouble(dr["CPFER"]);
                        }
                        if (dr["SDF"] != System.DBNull.Value)
                        {
                            _row.SDF = Convert.ToDouble(dr["SDF"]);
                        }
                        if (dr["CDAC"] != System.DBNull.Value)
                        {
                            _row.CDAC = Convert.ToDouble(dr["CDAC"]);
                        }
                        if (dr["MOSQ"] != System.DBNull.Value)
                        {
                            _row.MOSQ = Convert.ToDouble(dr["MOSQ"]);
                        }
                        if (dr["SINDA"] != System.DBNull.Value)
                        {
                            _row.SINDA = Convert.ToDouble(dr["SINDA"]);
                        }
                        if (dr["EUCF"] != System.DBNull.Value)
                        {
                            _row.EUCF = Convert.ToDouble(dr["EUCF"]);
                        }
                        // The payment columns are copied directly. No total or CPF sum is derived
                        // for this report.
                        if (dr["CASH"] != System.DBNull.Value)
                        {
                            _row.CASH = Convert.ToDouble(dr["CASH"]);
                        }
                        if (dr["BANK"] != System.DBNull.Value)
                        {
                            _row.BANK = Convert.ToDouble(dr["BANK"]);
                        }
                        if (dr["CHEQ"] != System.DBNull.Value)
                        {
                            _row.CHEQ = Convert.ToDouble(dr["CHEQ"]);
                        }
                        if (dr["OTHER"] != System.DBNull.Value)
                        {
                            _row.OTHER = Convert.ToDouble(dr["OTHER"]);
                        }

                        list.Add(_row);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure propagates to the caller after finally has run.
                throw ex;
            }

            finally
            {
                // Only a zo opened by this call is closed and cleared here. No commit or rollback
                // is called in this method.
                casualDAL = null;
                if (isLocalTran == true)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            // The list holds one entry per department row, in table order, and is empty when no
            // department rows were loaded.
            return list;

        }
    }
}
