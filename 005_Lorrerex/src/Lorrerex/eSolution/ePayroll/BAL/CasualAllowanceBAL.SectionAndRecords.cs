/*
 * Builds casual-worker payroll reports and reads, saves and audits casual entries, with CasualDAL,
 * EmployeeDAL, AllowanceDAL and AuditDAL doing the database work. The section listing report loads
 * per-section amounts, company-wide statutory contributions and payment totals. It then spreads
 * each total across sections in proportion to their amounts, and the last section takes the
 * remainder so the columns add back up. Every method uses the shared objDbConnect field: when it
 * is null on entry the method opens a connection and closes and clears it in finally, and when a
 * caller has already set it the method reuses it and leaves it open. SaveCasualDataCasual relies
 * on this when it calls LoadAllDataBybyID while its own connection is open, so the nested call
 * does not close it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class CasualAllowanceBAL : BaseBAL, ICasualAllowanceBAL
    {

        /// <summary>
        /// Returns one TransListReport per row of the section summary, in that table's order. Each
        /// row's AMOUNT is raised by the section's non-"N" allowance amounts, and each statutory
        /// and payment column is set to the section's share of the company total. An empty or null
        /// summary table gives an empty list, although the contribution and payment tables are
        /// still read.
        /// </summary>
        public List<TransListReport> GetTransactionListingReportBySection(Casual obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL Dal = new CasualDAL();
            DataTable Summarytable = new DataTable();
            DataTable Trans = new DataTable();
            DataTable SSTrans = new DataTable();
            DataTable Paytable = new DataTable();
            List<TransListReport> Results = new List<TransListReport>();
            TransListReport TransrsList = new TransListReport();
            IDataReader Summaryrs;
            DataRow[] foundRows = null;
            // amt first sums one section's allowance amounts and later holds the total AMOUNT of
            // all sections, which is the divisor of every share.
            double amt = 0.0;
            double ee = 0.0;
            // ee_ctr holds the current section's AMOUNT, the numerator of its share.
            double ee_ctr = 0.0;
            // Company-wide totals, set from the section summary rows and the payment rows before
            // any section is allocated.
            double sdf = 0.0;
            double cpf_ee = 0.0;
            double cpf_er = 0.0;
            double cdac = 0.0;
            double mosq = 0.0;
            double sinda = 0.0;
            double eucf = 0.0;
            double bank = 0.0;
            double cash = 0.0;
            double cheq = 0.0;
            double other = 0.0;

            // The current section's share of each company-wide total.
            double row_cpf_ee = 0.0;
            double row_cpf_er = 0.0;
            double row_sdf = 0.0;
            double row_cdac = 0.0;
            double row_mosq = 0.0;
            double row_sinda = 0.0;
            double row_eucf = 0.0;
            double row_bank = 0.0;
            double row_cash = 0.0;
            double row_cheq = 0.0;
            double row_other = 0.0;

            // Running sums of the shares given to every section before the last, used to work out
            // the last section's remainder.
            double ctot_cpf_ee = 0.0;
            double ctot_cpf_er = 0.0;
            double ctot_sdf = 0.0;
            double ctot_cdac = 0.0;
            double ctot_mosq = 0.0;
            double ctot_sinda = 0.0;
            double ctot_eucf = 0.0;
            double ctot_bank = 0.0;
            double ctot_cash = 0.0;
            double ctot_cheq = 0.0;
            double ctot_other = 0.0;

            // True only when this call opened the connection itself; finally checks it before
            // closing.
            bool AutoFlag = false;
            try
            {

                // With no shared connection this call opens one, sets its encryption flag and
                // begins a transaction on it.
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    OpenDB(token);
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                    objDbConnect.TransBegin();
                }
                if (objDbConnect != null)
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                // Summarytable gives one row per section with SECTION_CODE, SECTION_CODE_DESC,
                // HEADCOUNT, HOUR and AMOUNT, plus the CPFEE to OTHER columns that the allocation
                // loop fills. SSTrans gives company-wide rows keyed by PAYCODE with AMT_EE and
                // AMT_ER.
                Summarytable = Dal.LoadTransactionListingReportBySection(obj, objDbConnect);
                SSTrans = Dal.LoadSectionSummaryReportFromP_HTRX(obj, objDbConnect);
                // When the caller gives no WORKERTYPE, all worker types are used for the allowance
                // and payment loads that follow. The caller's own value is put back afterwards.
                string callerWorkerType = obj.WORKERTYPE;
                if (string.IsNullOrEmpty(obj.WORKERTYPE)) obj.WORKERTYPE = "'C','N','A'";
                Trans = Dal.LoadAllownceWithFundTypeBySection(obj, objDbConnect);
                Paytable = Dal.LoadPaymentTransactionBySection(obj, objDbConnect);
                obj.WORKERTYPE = callerWorkerType;

                if (SSTrans != null && SSTrans.Rows.Count > 0)
                {
                    for (int i = 0; i < SSTrans.Rows.Count; i++)
                    {
                        // Each recognised PAYCODE sets its total by assignment, so when two rows
                        // share a PAYCODE the later row wins, and unlisted PAYCODEs are ignored.
                        // Employee-side AMT_EE values are negated, CPF employer takes AMT_ER as it
                        // is, and SDF takes AMT_ER negated.
                        if (SSTrans.Rows[i]["PAYCODE"].ToString().Trim() == "CPFEMP")
                        {
                            cpf_ee = Convert.ToDouble(SSTrans.Rows[i]["AMT_EE"]) * -1;
                            cpf_er = Convert.ToDouble(SSTrans.Rows[i]["AMT_ER"]);
                        }
                        else if (SSTrans.Rows[i]["PAYCODE"].ToString().Trim() == "CDAC")
                        {
                            cdac = Convert.ToDouble(SSTrans.Rows[i]["AMT_EE"]) * -1;
                        }
                        else if (SSTrans.Rows[i]["PAYCODE"].ToString().Trim() == "SINDA")
                        {
                            sinda = Convert.ToDouble(SSTrans.Rows[i]["AMT_EE"]) * -1;
                        }
                        else if (SSTrans.Rows[i]["PAYCODE"].ToString().Trim() == "MOSQ")
                        {
                            mosq = Convert.ToDouble(SSTrans.Rows[i]["AMT_EE"]) * -1;

                        }
                        else if (SSTrans.Rows[i]["PAYCODE"].ToString().Trim() == "EUCF")
                        {
                            eucf = Convert.ToDouble(SSTrans.Rows[i]["AMT_EE"]) * -1;
                        }
                        else if (SSTrans.Rows[i]["PAYCODE"].ToString().Trim() == "SDF")
                        {
                            sdf = Convert.ToDouble(SSTrans.Rows[i]["AMT_ER"]) * -1;
                        }
                    }
                }

                if (Paytable != null && Paytable.Rows.Count > 0)
                {
                    // Payment types follow the same rule: BANK, CASH, CHEQ and OTHER are each
                    // assigned from PAYMENT_AMT, a repeated type keeps the last row, and any other
                    // type is ignored.
                    foreach (DataRow dr in Paytable.Rows)
                    {
                        if (dr["PAYMENT_TYPE"].ToString().Trim() == "BANK")
                        {
                            bank = Convert.ToDouble(dr["PAYMENT_AMT"]);
                        }
                        else if (dr["PAYMENT_TYPE"].ToString().Trim() == "CASH")
                        {
                            cash = Convert.ToDouble(dr["PAYMENT_AMT"]);
                        }
                        else if (dr["PAYMENT_TYPE"].ToString().Trim() == "CHEQ")
                        {
                            cheq = Convert.ToDouble(dr["PAYMENT_AMT"]);
                        }
                        else if (dr["PAYMENT_TYPE"].ToString().Trim() == "OTHER")
                        {
                            other = Convert.ToDouble(dr["PAYMENT_AMT"]);
                        }
                    }
                }

                if (Summarytable != null && Summarytable.Rows.Count > 0)
                {
                    for (int i = 0; i < Summarytable.Rows.Count; i++)
                    {
                        // Single quotes in the section code are doubled so the DataTable filter
                        // stays valid, e.g. code O'B becomes SECTION_CODE= 'O''B'. A section with
                        // no allowance rows keeps its AMOUNT unchanged.
                        foundRows = Trans.Select("SECTION_CODE= '" + Summarytable.Rows[i]["SECTION_CODE"].ToString().Trim().Replace("'", "''") + "'");
                        if (foundRows.Length != 0)
                        {
                            // Reset for each section so one section's allowances never carry into
                            // the next.
                            ee = 0.0; amt = 0.0; ee_ctr = 0.0;

                            for (int j = 0; j < foundRows.Length; j++)
                            {
                                // In each of the five code/amount slots, the amount goes to ee
                                // when its trimmed code is exactly "N" and to amt otherwise. A
                                // blank or DBNull code counts as otherwise, since DBNull gives an
                                // empty string. Example: codes N, Y, blank, N, Y with amounts 10,
                                // 20, 5, 0, 3 give ee 10 and amt 28.
                                if (foundRows[j]["CODE1"].ToString().Trim() == "N")
                                {
                                    ee += Convert.ToDouble(foundRows[j]["AMOUNT1"]);
                                }
                                else
                                {
                                    amt += Convert.ToDouble(foundRows[j]["AMOUNT1"]);
                                }

                                if (foundRows[j]["CODE2"].ToString().Trim() == "N")
                                {
                                    ee += Convert.ToDouble(foundRows[j]["AMOUNT2"]);
                                }
                                else
                                {
                                    amt += Convert.ToDouble(foundRows[j]["AMOUNT2"]);
                                }

                                if (foundRows[j]["CODE3"].ToString().Trim() == "N")
                                {
                                    ee += Convert.ToDouble(foundRows[j]["AMOUNT3"]);
                                }
                                else
                                {
                                    amt += Convert.ToDouble(foundRows[j]["AMOUNT3"]);
                                }

                                if (foundRows[j]["CODE4"].ToString().Trim() == "N")
                                {
                                    ee += Convert.ToDouble(foundRows[j]["AMOUNT4"]);
                                }
                                else
                                {
                                    amt += Convert.ToDouble(foundRows[j]["AMOUNT4"]);
                                }

                                if (foundRows[j]["CODE5"].ToString().Trim() == "N")
                                {
                                    ee += Convert.ToDouble(foundRows[j]["AMOUNT5"]);
                                }
                                else
                                {
                                    amt += Convert.ToDouble(foundRows[j]["AMOUNT5"]);
                                }
                            }
                            // Only amt is added to the section: with the example above, a section
                            // AMOUNT of 100 becomes 128.
                            Summarytable.Rows[i]["AMOUNT"] = Convert.ToDouble(Summarytable.Rows[i]["AMOUNT"]) + amt;
                        }
                    }

                    // AcceptChanges commits the row edits, then Compute totals the updated AMOUNT
                    // over every section. That total divides each section's share below; with
                    // doubles a zero total does not throw, but the ratios become NaN or infinity.
                    Summarytable.AcceptChanges();
                    amt = Convert.ToDouble(Summarytable.Compute("Sum(AMOUNT)", ""));
                    ctot_cpf_ee = 0.0;
                    ctot_cpf_er = 0.0;
                    ctot_sdf = 0.0;
                    ctot_cdac = 0.0;
                    ctot_mosq = 0.0;
                    ctot_sinda = 0.0;
                    ctot_eucf = 0.0;
                    ctot_bank = 0.0;
                    ctot_cash = 0.0;
                    ctot_cheq = 0.0;
                    ctot_other = 0.0;

                    // Every section except the last gets its AMOUNT divided by the total, times
                    // each company figure, rounded. The last gets each company figure minus what
                    // the earlier sections received, so each column sums exactly to its total.
                    // Example with sections of 100 and 200 (total 300), CPF employee 101 and bank
                    // 1000: the first gets ceiling(33.667) = 34 and 333.33, and the last gets 67
                    // and 666.67. A single section takes the full totals.
                    for (int i = 0; i < Summarytable.Rows.Count; i++)
                    {
                        ee_ctr = Convert.ToDouble(Summarytable.Rows[i]["AMOUNT"]);
                        if (i != Summarytable.Rows.Count - 1)
                        {
                            row_cpf_ee = (ee_ctr / amt) * cpf_ee;
                            row_cpf_er = (ee_ctr / amt) * cpf_er;
                            row_sdf = (ee_ctr / amt) * sdf;
                            row_cdac = (ee_ctr / amt) * cdac;
                            row_mosq = (ee_ctr / amt) * mosq;
                            row_sinda = (ee_ctr / amt) * sinda;
                            row_eucf = (ee_ctr / amt) * eucf;
                            row_bank = (ee_ctr / amt) * bank;
                            row_cash = (ee_ctr / amt) * cash;
                            row_cheq = (ee_ctr / amt) * cheq;
                            row_other = (ee_ctr / amt) * other;

                            // CPF shares go up to a whole number with Math.Ceiling, which rounds
                            // toward positive infinity, so -33.6 becomes -33. The other shares
                            // round to cents with halves going away from zero, so 0.125 becomes
                            // 0.13.
                            row_cpf_ee = Math.Ceiling(row_cpf_ee);
                            row_cpf_er = Math.Ceiling(row_cpf_er);
                            row_sdf = Math.Round(row_sdf, 2, MidpointRounding.AwayFromZero);
                            row_cdac = Math.Round(row_cdac, 2, MidpointRounding.AwayFromZero);
                            row_mosq = Math.Round(row_mosq, 2, MidpointRounding.AwayFromZero);
                            row_sinda = Math.Round(row_sinda, 2, MidpointRounding.AwayFromZero);
                            row_eucf = Math.Round(row_eucf, 2, MidpointRounding.AwayFromZero);
                            row_bank = Math.Round(row_bank, 2, MidpointRounding.AwayFromZero);
                            row_cash = Math.Round(row_cash, 2, MidpointRounding.AwayFromZero);
                            row_cheq = Math.Round(row_cheq, 2, MidpointRounding.AwayFromZero);
                            row_other = Math.Round(row_other, 2, MidpointRounding.AwayFromZero);

                            ctot_cpf_ee = ctot_cpf_ee + row_cpf_ee;
                            ctot_cpf_er = ctot_cpf_er + row_cpf_er;
                            ctot_sdf = ctot_sdf + row_sdf;
                            ctot_cdac = ctot_cdac + row_cdac;
                            ctot_mosq = ctot_mosq + row_mosq;
                            ctot_sinda = ctot_sinda + row_sinda;
                            ctot_eucf = ctot_eucf + row_eucf;
                            ctot_bank = ctot_bank + row_bank;
                            ctot_cash = ctot_cash + row_cash;
                            ctot_cheq = ctot_cheq + row_cheq;
                            ctot_other = ctot_other + row_other;
                        }
                        else
                        {
                            // The last section's remainder absorbs all the rounding differences of
                            // the earlier sections.
                            row_cpf_ee = cpf_ee - ctot_cpf_ee;
                            row_cpf_er = cpf_er - ctot_cpf_er;
                            row_sdf = sdf - ctot_sdf;
                            row_cdac = cdac - ctot_cdac;
                            row_mosq = mosq - ctot_mosq;
                            row_sinda = sinda - ctot_sinda;
                            row_eucf = eucf - ctot_eucf;
                            row_bank = bank - ctot_bank;
                            row_cash = cash - ctot_cash;
                            row_cheq = cheq - ctot_cheq;
                            row_other = other - ctot_other;
                        }
                        // CPFEE and SDF are stored negated. CPFEE is negated again when read back
                        // below, so the report's CPFEE equals the computed share while its SDF
                        // stays negated.
                        Summarytable.Rows[i]["CPFEE"] = row_cpf_ee * -1;
                        Summarytable.Rows[i]["CPFER"] = row_cpf_er;
                        Summarytable.Rows[i]["SDF"] = row_sdf * -1;
                        Summarytable.Rows[i]["CDAC"] = row_cdac;
                        Summarytable.Rows[i]["MOSQ"] = row_mosq;
                        Summarytable.Rows[i]["SINDA"] = row_sinda;
                        Summarytable.Rows[i]["EUCF"] = row_eucf;
                        Summarytable.Rows[i]["BANK"] = row_bank;
                        Summarytable.Rows[i]["CASH"] = row_cash;
                        Summarytable.Rows[i]["CHEQ"] = row_cheq;
                        Summarytable.Rows[i]["OTHER"] = row_other;

                        ee_ctr = 0.0;
                        row_cpf_ee = 0.0; row_cpf_er = 0.0; row_sdf = 0.0; row_cdac = 0.0; row_mosq = 0.0; row_sinda = 0.0; row_eucf = 0.0;
                        row_other = 0.0; row_cheq = 0.0; row_cash = 0.0; row_bank = 0.0;
                    }
                    // The reader walks the rows in table order; a DBNull column leaves the
                    // matching TransListReport property at its default.
                    Summaryrs = Summarytable.CreateDataReader();
                    while (Summaryrs.Read())
                    {
                        TransrsList = new TransListReport();

                        if (Summaryrs["SECTION_CODE_DESC"] != DBNull.Value)
                        {
                            TransrsList.SECTION_CODE_DESC = (String)Summaryrs["SECTION_CODE_DESC"];
                        }
                        if (Summaryrs["HEADCOUNT"] != DBNull.Value)
                        {
                            TransrsList.HEADCOUNT = Convert.ToInt32(Summaryrs["HEADCOUNT"]);
                        }
                        if (Summaryrs["HOUR"] != DBNull.Value)
                        {
                            TransrsList.HOUR = Convert.ToDouble(Summaryrs["HOUR"]);
                        }
                        if (Summaryrs["AMOUNT"] != DBNull.Value)
                        {
                            TransrsList.AMOUNT = Convert.ToDouble(Summaryrs["AMOUNT"]);
                        }
                        if (Summaryrs["CPFEE"] != DBNull.Value)
                        {
                            // Undoes the negation applied when CPFEE was written in the allocation
                            // loop.
                            TransrsList.CPFEE = Convert.ToDouble(Summaryrs["CPFEE"]) * -1.00;
                        }
                        if (Summaryrs["CPFER"] != DBNull.Value)
                        {
                            TransrsList.CPFER = Convert.ToDouble(Summaryrs["CPFER"]);
                        }
                        if (Summaryrs["SDF"] != DBNull.Value)
                        {
                            TransrsList.SDF = Convert.ToDouble(Summaryrs["SDF"]);
                        }
                        if (Summaryrs["CDAC"] != DBNull.Value)
                        {
                            TransrsList.CDAC = Convert.ToDouble(Summaryrs["CDAC"]);
                        }
                        if (Summaryrs["MOSQ"] != DBNull.Value)
                        {
                            TransrsList.MOSQ = Convert.ToDouble(Summaryrs["MOSQ"]);
                        }
                        if (Summaryrs["SINDA"] != DBNull.Value)
                        {
                            TransrsList.SINDA = Convert.ToDouble(Summaryrs["SINDA"]);
                        }
                        if (Summaryrs["EUCF"] != DBNull.Value)
                        {
                            TransrsList.EUCF = Convert.ToDouble(Summaryrs["EUCF"]);
                        }
                        if (Summaryrs["CASH"] != DBNull.Value)
                        {
                            TransrsList.CASH = Convert.ToDouble(Summaryrs["CASH"]);
                        }
                        if (Summaryrs["BANK"] != DBNull.Value)
                        {
                            TransrsList.BANK = Convert.ToDouble(Summaryrs["BANK"]);
                        }
                        if (Summaryrs["CHEQ"] != DBNull.Value)
                        {
                            TransrsList.CHEQ = Convert.ToDouble(Summaryrs["CHEQ"]);
                        }
                        if (Summaryrs["OTHER"] != DBNull.Value)
                        {
                            TransrsList.OTHER = Convert.ToDouble(Summaryrs["OTHER"]);
                        }
                        Results.Add(TransrsList);
                    }
                }
            }
            catch (Exception Exp)
            {
                throw Exp;
            }
            finally
            {
                // The connection is closed and cleared only when this call opened it, so a
                // caller's shared connection stays open after both success and failure.
                Dal = null;
                if (AutoFlag)
                {
                    objDbConnect.CloseConnection();
                    objDbConnect = null;
                }
            }
            return Results;
        }

        /// <summary>
        /// Returns one Casual per row from LoadSummaryRecordsForProcess, carrying only BATCHNO,
        /// RecordCount and EmpCount. The parameter is passed to the DAL and then reassigned in the
        /// loop, so the caller's object is left unchanged.
        /// </summary>
        public List<Casual> LoadRecordListForProcess(Casual obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL Dal = new CasualDAL();
            DataTable table = new DataTable();
            List<Casual> list = new List<Casual>();
            bool AutoFlag = false;

            try
            {
                // Opens a DbConnect directly and does not set IsEncrypt on it, unlike the methods
                // that go through OpenDB.
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    objDbConnect = new DbConnect();
                    objDbConnect.OpenConnection(token);
                }
                table = Dal.LoadSummaryRecordsForProcess(obj, objDbConnect);

                if (table != null && table.Rows.Count > 0)
                {

                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        obj = new Casual();
                        obj.BATCHNO = table.Rows[i]["BATCHNO"].ToString().Trim();
                        // The direct casts need RECORD and EMPCOUNT to arrive as Int32; another
                        // numeric type or DBNull throws InvalidCastException.
                        obj.RecordCount = (int)table.Rows[i]["RECORD"];
                        obj.EmpCount = (int)table.Rows[i]["EMPCOUNT"];
                        list.Add(obj);
                    }
                }
            }
            catch (Exception Exp)
            {
                throw Exp;
            }
            finally
            {
                Dal = null;
                if (AutoFlag)
                {
                    objDbConnect.CloseConnection();
                    objDbConnect = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Returns a DataSet holding the single table from LoadDataForSummaryReportOfEmployee,
        /// after naming the temporary table the DAL works with.
        /// </summary>
        public DataSet GetDataForSummaryReportOfEmployee(Casual obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL Dal = new CasualDAL();
            DataSet ds = new DataSet();
            bool AutoFlag = false;
            try
            {
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    OpenDB(token);
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                }
                else
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;

                // The name starts with "#", which SQL Server treats as a session-local temporary
                // table. Spaces in the user ID become underscores, so user ID "AB CD" with company
                // key "K1" gives "#AB_CDK1_EMP_CASUAL_SUMMARY_EMP". The name stays set on the
                // caller's object after return.
                obj.TempTableName = "#" + accesstoken.User.UserID.Replace(" ", "_") + accesstoken.CompanyKey + "_EMP_CASUAL_SUMMARY_EMP";

                ds.Tables.Add(Dal.LoadDataForSummaryReportOfEmployee(obj, objDbConnect));
            }
            catch (Exception Exp)
            {
                // On failure the same temp table name is passed to
                // EmployeeDAL.GetTempTableFromInValue on this connection before the exception is
                // rethrown. This runs before finally, so the connection is still open at that
                // point.
                EmployeeDAL Dap = new EmployeeDAL();
                Dap.GetTempTableFromInValue(obj.TempTableName, objDbConnect);
                throw (Exp);
            }
            finally
            {
                Dal = null;
                if (AutoFlag)
                {
                    CloseDB();
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns a DataSet with the one table the DAL selects for the batch and row range; both
        /// arguments pass through unchanged.
        /// </summary>
        public DataSet GetDataByBatchNoAndRowRange(Casual casualObj, RowRange rowrange, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL Dal = new CasualDAL();
            DataSet ds = new DataSet();
            bool AutoFlag = false;
            try
            {
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    OpenDB(token);
                }
                // The encryption flag is applied whether the connection is new or shared.
                if (objDbConnect != null)
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                ds.Tables.Add(Dal.LoadAllDataByBatchNoAndRowRangeDataTable(casualObj, rowrange, objDbConnect));
            }
            catch (Exception Exp)
            {
                throw (Exp);
            }
            finally
            {
                Dal = null;
                if (AutoFlag)
                {
                    objDbConnect.CloseConnection();
                    objDbConnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns a DataSet with one table for the given ID; SaveCasualDataCasual reads its first
        /// row as the stored record.
        /// </summary>
        public DataSet LoadAllDataBybyID(int ID, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL Dal = new CasualDAL();
            DataSet ds = new DataSet();
            bool AutoFlag = false;

            try
            {
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    OpenDB(token);
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (objDbConnect != null)
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                ds.Tables.Add(Dal.LoadAllDataBybyID(ID, objDbConnect));
            }
            catch (Exception Exp)
            {
                throw (Exp);
            }
            finally
            {
                Dal = null;
                if (AutoFlag)
                {
                    CloseDB();
                }
            }
            return ds;
        }

        /// <summary>
        /// Updates the record when obj.ID is positive and inserts it otherwise, auditing either
        /// way, then updates the company code for the employee. On update, the stored row is read
        /// and audited before Dal.Update overwrites it; on insert, the audit follows Dal.Insert.
        /// </summary>
        public void SaveCasualDataCasual(Casual obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL Dal = new CasualDAL();
            DataTable ds = new DataTable();
            bool AutoFlag = false;
            try
            {
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    OpenDB(token);
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (objDbConnect != null)
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                if (obj.ID > 0)
                {
                    // objDbConnect is already open here, so LoadAllDataBybyID reuses it and leaves
                    // it open. An ID with no stored row makes Rows[0] throw, and the catch
                    // rethrows that.
                    DataTable dtAudit = LoadAllDataBybyID(obj.ID, accesstoken).Tables[0];
                    Casual oldCasual = new Casual();
                    DataRow oldDr = dtAudit.Rows[0];
                    // Copies each non-null stored column into oldCasual; a DBNull column leaves
                    // that property at its default for the audit.
                    if (oldDr["EMPCODE"] != DBNull.Value)
                    {
                        oldCasual.EMPCODE = (String)oldDr["EMPCODE"];
                    }
                    if (oldDr["PDATE"] != DBNull.Value)
                    {
                        oldCasual.PDATE = (DateTime)oldDr["PDATE"];
                    }
                    if (oldDr["VOUCHER"] != DBNull.Value)
                    {
                        oldCasual.VOUCHER = (String)oldDr["VOUCHER"];
                    }
                    if (oldDr["DEPARTMENT_CODE"] != DBNull.Value)
                    {
                        oldCasual.DEPARTMENT_CODE = (String)oldDr["DEPARTMENT_CODE"];
                    }
                    if (oldDr["RATE"] != DBNull.Value)
                    {
                        oldCasual.RATE = Convert.ToDouble(oldDr["RATE"]);
                    }
                    if (oldDr["HOUR"] != DBNull.Value)
                    {
                        oldCasual.HOUR = Convert.ToDouble(oldDr["HOUR"]);
                    }
                    if (oldDr["AMOUNT"] != DBNull.Value)
                    {
                        oldCasual.AMOUNT = Convert.ToDouble(oldDr["AMOUNT"]);
                    }
                    if (oldDr["ALLOW_CODE1"] != DBNull.Value)
                    {
                        oldCasual.ALLOW_CODE1 = (String)oldDr["ALLOW_CODE1"];
                    }
                    if (oldDr["ALLOW_CODE2"] != DBNull.Value)
                    {
                        oldCasual.ALLOW_CODE2 = (String)oldDr["ALLOW_CODE2"];
                    }
                    if (oldDr["ALLOW_CODE3"] != DBNull.Value)
                    {
                        oldCasual.ALLOW_CODE3 = (String)oldDr["ALLOW_CODE3"];
                    }
                    if (oldDr["ALLOW_CODE4"] != DBNull.Value)
                    {
                        oldCasual.ALLOW_CODE4 = (String)oldDr["ALLOW_CODE4"];
                    }
                    if (oldDr["ALLOW_CODE5"] != DBNull.Value)
                    {
                        oldCasual.ALLOW_CODE5 = (String)oldDr["ALLOW_CODE5"];
                    }
                    if (oldDr["AMOUNT1"] != DBNull.Value)
                    {
                        oldCasual.AMOUNT1 = Convert.ToDouble(oldDr["AMOUNT1"]);
                    }
                    if (oldDr["AMOUNT2"] != DBNull.Value)
                    {
                        oldCasual.AMOUNT2 = Convert.ToDouble(oldDr["AMOUNT2"]);
                    }
                    if (oldDr["AMOUNT3"] != DBNull.Value)
                    {
                        oldCasual.AMOUNT3 = Convert.ToDouble(oldDr["AMOUNT3"]);
                    }
                    if (oldDr["AMOUNT4"] != DBNull.Value)
                    {
                        oldCasual.AMOUNT4 = Convert.ToDouble(oldDr["AMOUNT4"]);
                    }
                    if (oldDr["AMOUNT5"] != DBNull.Value)
                    {
                        oldCasual.AMOUNT5 = Convert.ToDouble(oldDr["AMOUNT5"]);
                    }
                    if (oldDr["OTHOURS"] != DBNull.Value)
                    {
                        oldCasual.OTHOURS = Convert.ToDouble(oldDr["OTHOURS"]);
                    }
                    if (oldDr["OTAMOUNT"] != DBNull.Value)
                    {
                        oldCasual.OTAMOUNT = Convert.ToDouble(oldDr["OTAMOUNT"]);
                    }
                    if (oldDr["TOTAL_AMOUNT"] != DBNull.Value)
                    {
                        oldCasual.TOTAL_AMOUNT = Convert.ToDouble(oldDr["TOTAL_AMOUNT"]);
                    }
                    if (oldDr["SECTION_CODE"] != DBNull.Value)
                    {
                        oldCasual.SECTION_CODE = (String)oldDr["SECTION_CODE"];
                    }

                    AuditUpdateCasual(obj, oldCasual, accesstoken);
                    Dal.Update(obj, objDbConnect);
                }
                else
                {
                    Dal.Insert(obj, objDbConnect);
                    AuditInsertCasual(obj, accesstoken);
                }
                // The last three characters of EMPCODE are removed before
                // UpdateCompanyCodeByEmpNo, e.g. ABC123XYZ becomes ABC123. The shortened value
                // stays on the caller's object, and a code shorter than three characters makes
                // Substring throw.
                if (obj.EMPCODE != string.Empty)
                {
                    if (obj.EMPCODE != string.Empty)
                        obj.EMPCODE = obj.EMPCODE.Substring(0, obj.EMPCODE.Length - 3);
                    obj.PERIOD = obj.PERIOD;
                    obj.BATCHNO = obj.BATCHNO;
                    Dal.UpdateCompanyCodeByEmpNo(obj, objDbConnect);
                }
            }
            catch (Exception Exp)
            {
                // CloseDB runs here whether or not this call opened the connection. The error is
                // then rethrown as a plain Exception that keeps only the original message.
                CloseDB();
                throw new Exception(Exp.Message);
            }
            finally
            {
                Dal = null;
                if (AutoFlag)
                {
                    CloseDB();
                }
            }


        }

        /// <summary>
        /// Returns a DataSet with the single table EmployeeDAL gives for the employee number,
        /// opening a connection only when none is shared.
        /// </summary>
        public DataSet GetDepartmentAndSectionByEmpNo(string EmpNo, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL Dal = new EmployeeDAL();
            DataSet ds = new DataSet();
            bool AutoFlag = false;
            try
            {
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    OpenDB(token);
                }
                ds.Tables.Add(Dal.GetDepartmentAndSectionByEmpNo(EmpNo, objDbConnect));
            }
            catch (Exception Exp)
            {
                throw (Exp);
            }
            finally
            {
                Dal = null;
                if (AutoFlag)
                {
                    CloseDB();
                }
            }
            return ds;
        }

        /// <summary>
        /// Works like the method above, with the department passed through to the DAL as well.
        /// </summary>
        public DataSet GetDepartmentAndSectionAndRateByEmpNo(string EmpNo, string Department, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL Dal = new EmployeeDAL();
            DataSet ds = new DataSet();
            bool AutoFlag = false;
            try
            {
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    OpenDB(token);
                }
                ds.Tables.Add(Dal.GetDepartmentAndSectionAndRateByEmpNo(EmpNo, Department, objDbConnect));
            }
            catch (Exception Exp)
            {
                throw (Exp);
            }
            finally
            {
                Dal = null;
                if (AutoFlag)
                {
                    CloseDB();
                }
            }
            return ds;
        }

        /// <summary>
        /// Writes four audit rows for a deleted casual entry, one each for EMPCODE, BATCHNO, PDATE
        /// and TOTAL_AMOUNT, each with its value in NewValue.
        /// </summary>
        public void AuditDeleteCasual(Casual obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool autoFlag = false;
            try
            {
                // A connection opened here gets its encryption flag set before it is opened.
                if (objDbConnect == null)
                {
                    autoFlag = true;
                    objDbConnect = new DbConnect();
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                    objDbConnect.OpenConnection(token);
                }
                if (objDbConnect != null)
                    objDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL Dal = new AuditDAL();
                // One Audit object is reused for all four inserts, so operation, description,
                // user, period, cycle and the TranStamp taken once here match on every row. Only
                // the table, field and value change between inserts.
                Audit audit = new Audit();
                audit.Operation = "DELETE";
                audit.Description = "DELETE CASUAL ENTRY";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Period.Value = obj.PERIOD;
                audit.Cycle.Code = obj.CYCLE;

                audit.TableName = "CASUAL";
                audit.FieldName = "EMPCODE";
                audit.NewValue = obj.EMPCODE;
                Dal.Insert(audit, objDbConnect);

                audit.TableName = "CASUAL";
                audit.FieldName = "BATCHNO";
                audit.NewValue = obj.BATCHNO;
                Dal.Insert(audit, objDbConnect);

                audit.TableName = "CASUAL";
                audit.FieldName = "PDATE";
                // ToShortDateString and ToString use the current culture, so the stored text
                // follows the regional settings where this runs.
                audit.NewValue = obj.PDATE.ToShortDateString();
                Dal.Insert(audit, objDbConnect);

                audit.TableName = "CASUAL";
                audit.FieldName = "TOTAL_AMOUNT";
                audit.NewValue = obj.TOTAL_AMOUNT.ToString();
                Dal.Insert(audit, objDbConnect);

                // Commits only when this call opened the connection; on a shared connection,
                // commit or rollback is left to the caller.
                if (autoFlag)
                {
                    objDbConnect.TransCommit();
                }
            }
            catch (Exception Exp)
            {
                // Rolls back only the connection this call opened, then rethrows so the caller
                // still sees the failure.
                if (autoFlag)
                {
                    objDbConnect.TransRollback();
                }
                throw (Exp);
            }
            finally
            {
                if (autoFlag)
                {
                    objDbConnect.CloseConnection();
                    objDbConnect = null;
                }
            }
        }

        /// <summary>
        /// Runs one year-wide allowance update for period.Year, then UpdateCasualAllowance for each
        /// ID in list order. It commits only when it opened the connection itself.
        /// </summary>
        public void SaveAllowanceCasualID(List<int> ids, Period period, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL Dal = new AllowanceDAL();
            DataTable ds = new DataTable();
            bool AutoFlag = false;
            try
            {
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    OpenDB(token);
                }

                // The year-wide call must run before the per-ID updates; reversing them would let
                // it act on rows the loop had just changed. An empty list runs only this call, and
                // a repeated ID is updated twice.
                Dal.UpdateCasualAllowanceFalse(period.Year, objDbConnect);

                for (int i = 0; i < ids.Count; i++)
                {
                    Dal.UpdateCasualAllowance(ids[i], objDbConnect);
                }
                if (AutoFlag)
                {
                    objDbConnect.TransCommit();
                }
            }
            catch (Exception Exp)
            {
                // CloseDB runs whether or not this call opened the connection. The error is then
                // rethrown as a plain Exception that keeps only the message.
                CloseDB();
                throw new Exception(Exp.Message);
            }
            finally
            {
                Dal = null;
                if (AutoFlag)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Takes an AccessTokenDB rather than an AccessToken and returns a DataSet with the one
        /// table LoadDataAllwithCasual gives for period.Year. Like LoadRecordListForProcess, it
        /// opens a DbConnect directly without setting IsEncrypt.
        /// </summary>
        public DataSet LoadAllowanceWithCasual(Period period, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            AllowanceDAL Dal = new AllowanceDAL();
            DataSet ds = new DataSet();
            bool AutoFlag = false;
            try
            {
                if (objDbConnect == null)
                {
                    AutoFlag = true;
                    objDbConnect = new DbConnect();
                    objDbConnect.OpenConnection(token);
                }
                ds.Tables.Add(Dal.LoadDataAllwithCasual(period.Year, objDbConnect));
            }
            catch (Exception Exp)
            {
                throw (Exp);
            }
            finally
            {
                Dal = null;
                if (AutoFlag)
                {
                    objDbConnect.CloseConnection();
                    objDbConnect = null;
                }
            }
            return ds;
        }
    }
}
