/*
 * Builds job-costing lines for one employee and checks or filters import tables before payroll
 * use. JobCostingImport and JobCostingProcess each take one source row and find its columns by
 * position in tdetails. Row 1 gives the cost center, row 3 the date, row 4 the basic frequency,
 * and rows 5 to 8 four overtime codes. Both methods fill one reused JobCostingInterface object and
 * call DAL.Insert for each line they emit. GetTransType sorts a pay code into a category, first by
 * fixed lists and then by lookup tables. ValidateCasualImport, SkipInvalidEmployee and
 * SkipMonthlyEmployee check rows against the EMPLOYEE table and remove failing rows from the
 * caller's DataTable in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EpayrollServiceLibrary;
using ObjectLayer;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class PDetailBAL : BaseBAL, IPDetailBAL
    {

        /// <summary>
        /// Writes import-sourced lines (SocurceDoc "I") for one employee row. The basic line comes
        /// first, then one line per tdetails row from index 5 onward. JCBo is a single object that
        /// is changed and inserted again and again, so every field a line depends on must be set or
        /// reset before its insert. sRetMsg is never assigned here, so the method returns an empty
        /// string.
        /// </summary>
        private string JobCostingImport(DataRow row, decimal dTotalBasicFrequecy, DataTable dtPHtrx, DataTable dtOverTime, DataTable tdetails, DataTable dtAllow, string Period, string EmpNo, String Department, JobCostingInterfaceDAL DAL, DataTable dtImportAllownace, DbConnect dbconn)
        {

            string sRetMsg = string.Empty;
            JobCostingInterface JCBo = new JobCostingInterface();
            decimal decGrossWage = 0;
            JCBo.EmpCode = EmpNo;
            JCBo.Period = Period;
            JCBo.Cycle = "E";
            JCBo.SocurceDoc = "I";
            //############################################################ Cost Center
            JCBo.CostCenter = row[tdetails.Rows[1]["TDExternalColumnName"].ToString()].ToString().Trim();
            //############################################################
            JCBo.PDate = (row[tdetails.Rows[3]["TDExternalColumnName"].ToString()].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(row[tdetails.Rows[3]["TDExternalColumnName"].ToString()]));
            //########################################################
            JCBo.Department = Department;
            //########################################################
            decimal decBasicFrq = ConvertDecimal(row[tdetails.Rows[4]["TDExternalColumnName"].ToString()].ToString());
            // ############################################## 
            string SysRestdayCode = tdetails.Rows[5]["TDExternalColumnName"].ToString();
            // These four column names are used three ways below: to read frequencies from the row,
            // as PAYCODE values when searching dtOverTime, and to pick the DR branch by comparing
            // against each looped column name.
            string SysSpextraCode = tdetails.Rows[6]["TDExternalColumnName"].ToString();
            string SysPhextraCode = tdetails.Rows[7]["TDExternalColumnName"].ToString();
            string SysOttotalCode = tdetails.Rows[8]["TDExternalColumnName"].ToString();
            //##### Set Frequecy
            decimal dRestdayFrq = ConvertDecimal(row[SysRestdayCode].ToString());
            // Each frequency cell must hold decimal text or be empty; ConvertDecimal turns empty
            // into 0 and lets Convert.ToDecimal throw on anything else.
            decimal dSpextraFrq = ConvertDecimal(row[SysSpextraCode].ToString());
            decimal dPhextraFrq = ConvertDecimal(row[SysPhextraCode].ToString());
            decimal dOttotalFrq = ConvertDecimal(row[SysOttotalCode].ToString());

            // Only the first BASIC row of dtPHtrx supplies the gross wage. With no such row,
            // decGrossWage stays 0 and the basic line still gets inserted with amount 0.
            if (dtPHtrx != null && dtPHtrx.Rows.Count > 0)
            {
                DataRow[] dr = dtPHtrx.Select("PAYCODE='BASIC'");
                if (dr != null && dr.Count() > 0)
                {
                    decGrossWage = ConvertDecimal(dr[0]["AMT_EE"].ToString());

                }
            }

            //#################################### Basic
            JCBo.Amount = decimal.Zero;
            JCBo.Rate = decimal.Zero;
            JCBo.Descr = "1000-BASIC";
            JCBo.AllowCode = "BASIC";
            JCBo.Feq = decBasicFrq;
            // The gross wage is split by this row's share of the total basic frequency. For
            // example, with frequency 10, total 40 and gross 3000, FltRound(10/40, 4) gives 0.25,
            // and 0.25 × 3000 gives 750. A zero total skips the division and the amount stays 0.
            if (dTotalBasicFrequecy != decimal.Zero)
                JCBo.Amount = FltRound(FltRound(JCBo.Feq / dTotalBasicFrequecy, 4) * decGrossWage, 2);
            else
                JCBo.Amount = decimal.Zero;

            // Unlike the lines in the loop, the basic line is inserted even when both its amount
            // and its frequency are 0.
            DAL.Insert(JCBo, dbconn);
            //#################################### Allow
            for (int i = 5; i <= tdetails.Rows.Count - 1; i++)
            {
                // The loop starts at tdetails row 5, so the four overtime code rows are visited
                // too, along with every later row. Descr, Feq and Amount are cleared on each pass
                // because JCBo still holds the previous line's values.
                JCBo.AllowCode = tdetails.Rows[i]["TDExternalColumnName"].ToString();
                // A code containing "_1" loses its last two characters; for example, "MEAL_1"
                // becomes "MEAL". The untrimmed name is still used further down to read the cell
                // from the row.
                if (JCBo.AllowCode.Contains("_1"))
                    JCBo.AllowCode = JCBo.AllowCode.Substring(0, JCBo.AllowCode.Length - 2);
                // Column type "AT" marks a direct amount and "DR" marks a frequency-based value.
                // Any other type is left with an empty description and zero amount and frequency,
                // so the zero check below skips it.
                string sTDType = tdetails.Rows[i]["TDColumnType"].ToString().Trim().ToUpper();
                JCBo.Descr = string.Empty;
                JCBo.Feq = decimal.Zero;
                JCBo.Amount = decimal.Zero;
                if (sTDType == "AT")
                {
                    // The description comes from the first dtAllow row with a matching CODE, as
                    // "ID-CODEDESC", or falls back to the bare code when no row matches. The
                    // amount is taken from the row cell as it is.
                    DataRow[] drAllowCode = dtAllow.Select("CODE='" + JCBo.AllowCode + "'");
                    JCBo.Feq = decimal.Zero;
                    if (drAllowCode != null && drAllowCode.Length > 0)
                        JCBo.Descr = drAllowCode[0]["ID"].ToString() + "-" + drAllowCode[0]["CODEDESC"].ToString().Trim();
                    else
                        JCBo.Descr = JCBo.AllowCode;
                    JCBo.Amount = ConvertDecimal(row[tdetails.Rows[i]["TDExternalColumnName"].ToString()].ToString());
                }
                else if (sTDType == "DR")
                {
                    decimal dRate = 0;
                    decimal dFrqNot = 0;

                    // Each of the four overtime branches takes AMT_EE and FREQUENCY from the first
                    // dtOverTime row with that PAYCODE and prorates the amount by this row's
                    // frequency. For example, a row frequency of 4, a FREQUENCY of 8 and an AMT_EE
                    // of 200 give 0.5 × 200 = 100. If FREQUENCY is 0, the full AMT_EE is used; if
                    // there is no matching row, the amount is 0. The code is untrimmed while the
                    // looped name is trimmed, so a code with spaces around it never matches here.
                    if (SysRestdayCode == tdetails.Rows[i]["TDExternalColumnName"].ToString().Trim())
                    {
                        if (dtOverTime != null && dtOverTime.Rows.Count > 0)
                        {
                            DataRow[] dr = dtOverTime.Select("PAYCODE='" + SysRestdayCode + "'");
                            if (dr != null && dr.Count() > 0)
                            {
                                dRate = ConvertDecimal(dr[0]["AMT_EE"].ToString());
                                dFrqNot = ConvertDecimal(dr[0]["FREQUENCY"].ToString());
                                if (dFrqNot != decimal.Zero)
                                {
                                    dRate = FltRound(FltRound(dRestdayFrq / dFrqNot, 4) * dRate, 2);
                                }
                            }
                        }
                        JCBo.Feq = dRestdayFrq;
                        JCBo.Amount = dRate;
                        // The rest day column is stored under the fixed code OT10 with a 3000-
                        // description; the next two branches do the same with OT15 and OT20.
                        JCBo.AllowCode = "OT10";
                        JCBo.Descr = "3000-" + JCBo.AllowCode;
                    }
                    else if (SysSpextraCode == tdetails.Rows[i]["TDExternalColumnName"].ToString().Trim())
                    {
                        if (dtOverTime != null && dtOverTime.Rows.Count > 0)
                        {
                            DataRow[] dr = dtOverTime.Select("PAYCODE='" + SysSpextraCode + "'");
                            if (dr != null && dr.Count() > 0)
                            {
                                dRate = ConvertDecimal(dr[0]["AMT_EE"].ToString());
                                dFrqNot = ConvertDecimal(dr[0]["FREQUENCY"].ToString());
                                if (dFrqNot != decimal.Zero)
                                {
                                    dRate = FltRound(FltRound(dSpextraFrq / dFrqNot, 4) * dRate, 2);
                                }
                            }
                        }
                        JCBo.Feq = dSpextraFrq;
                        JCBo.Amount = dRate;
                        JCBo.AllowCode = "OT15";
                        JCBo.Descr = "3000-" + JCBo.AllowCode;
                    }
                    else if (SysPhextraCode == tdetails.Rows[i]["TDExternalColumnName"].ToString().Trim())
                    {
                        if (dtOverTime != null && dtOverTime.Rows.Count > 0)
                        {
                            DataRow[] dr = dtOverTime.Select("PAYCODE='" + SysPhextraCode + "'");
                            if (dr != null && dr.Count() > 0)
                            {
                                dRate = ConvertDecimal(dr[0]["AMT_EE"].ToString());
                                dFrqNot = ConvertDecimal(dr[0]["FREQUENCY"].ToString());
                                if (dFrqNot != decimal.Zero)
                                {
                                    dRate = FltRound(FltRound(dPhextraFrq / dFrqNot, 4) * dRate, 2);
                                }
                            }
                        }
                        JCBo.Feq = dPhextraFrq;
                        JCBo.Amount = dRate;
                        JCBo.AllowCode = "OT20";
                        JCBo.Descr = "3000-" + JCBo.AllowCode;
                    }
                    else if (SysOttotalCode == tdetails.Rows[i]["TDExternalColumnName"].ToString().Trim())
                    {
                        if (dtOverTime != null && dtOverTime.Rows.Count > 0)
                        {
                            DataRow[] dr = dtOverTime.Select("PAYCODE='" + SysOttotalCode + "'");
                            if (dr != null && dr.Count() > 0)
                            {
                                dRate = ConvertDecimal(dr[0]["AMT_EE"].ToString());
                                dFrqNot = ConvertDecimal(dr[0]["FREQUENCY"].ToString());
                                if (dFrqNot != decimal.Zero)
                                {
                                    dRate = FltRound(FltRound(dOttotalFrq / dFrqNot, 4) * dRate, 2);
                                }
                            }
                        }
                        JCBo.Feq = dOttotalFrq;
                        JCBo.Amount = dRate;
                        JCBo.AllowCode = SysOttotalCode;
                        JCBo.Descr = "3501-" + JCBo.AllowCode;
                        // After the overtime total line, every RESTAMT row in dtPHtrx is deleted
                        // unless both that row's AMT_EE and the rounded line amount are positive
                        // and differ. This is the caller's table, so the removal is seen by any
                        // later use of it in the same run.
                        if (dtPHtrx != null && dtPHtrx.Rows.Count > 0)
                        {
                            DataRow[] dr = dtPHtrx.Select("PAYCODE='RESTAMT'");
                            if (dr != null && dr.Count() > 0)
                            {
                                decimal dPhtrxAmount = ConvertDecimal(dr[0]["AMT_EE"].ToString());
                                decimal dDetailAmount = FltRound(JCBo.Amount, 2);
                                if (dPhtrxAmount > decimal.Zero && dDetailAmount > decimal.Zero && dPhtrxAmount != dDetailAmount)
                                {
                                }
                                else
                                {
                                    // Walking backwards keeps the indices valid even when Delete
                                    // drops a newly added row at once. AcceptChanges then removes
                                    // the rows that were only marked as deleted.
                                    for (int j = dtPHtrx.Rows.Count - 1; j >= 0; j--)
                                    {
                                        DataRow dataRow = dtPHtrx.Rows[j];

                                        if (dataRow["PAYCODE"].ToString().Trim() == "RESTAMT")
                                            dataRow.Delete();
                                    }
                                    dtPHtrx.AcceptChanges();
                                }
                            }

                        }
                    }
                    else
                    {
                        // A DR column that is not one of the four overtime codes records only its
                        // frequency from the row cell; its amount stays 0.
                        JCBo.Amount = decimal.Zero;
                        JCBo.Feq = ConvertDecimal(row[tdetails.Rows[i]["TDExternalColumnName"].ToString().Trim()].ToString());

                    }

                }
                // Rounding to 2 places also applies to AT amounts, which were taken straight from
                // the row without rounding.
                JCBo.Amount = FltRound(JCBo.Amount, 2);
                // Rows where both the amount and the frequency are 0 are never inserted. Types
                // other than AT or DR keep Descr empty and the amount at 0.
                if (JCBo.Amount != decimal.Zero || JCBo.Feq != decimal.Zero)
                    DAL.Insert(JCBo, dbconn);
            }
            // Nothing in this method edits dtImportAllownace; this call commits any row changes
            // the caller left pending on it.
            dtImportAllownace.AcceptChanges();
            return sRetMsg;

        }

        /// <summary>
        /// Writes payroll-sourced lines (SocurceDoc "P"). First it inserts a HEADCOUNT line whose
        /// amount is this row's share of the total basic plus overtime frequency. That share then
        /// scales every payroll, bank and allowance amount. Nothing is inserted when both dtPHtrx
        /// and dtPHtrxAllow are null or empty. The return value collects mismatch messages for
        /// allowances whose payroll amount differs from the imported amount.
        /// </summary>
        private string JobCostingProcess(DataRow row, decimal dTotalBasicFrequecy, decimal dTotalOT, DataTable dtPHtrx, DataTable dtPHtrxAllow, DataTable dtBank, DataTable tdetails, DataTable dtAllow, string Period, string EmpNo, String Department,
            DataTable dtImportAllownace, JobCostingInterfaceDAL DAL, DbConnect dbconn)
        {

            string sRetMsg = string.Empty;
            // The two arrays are parallel: the description at index i in sAllowance belongs to the
            // code at index i in sALLOW_CODE. An entry added to one must be added to the other at
            // the same position.
            string[] sAllowance = { "6001-GROSSWAGE$", "4000-RESTAMT$", "4001-SHIFTAMT$", "6001-TOTAL CPF", "5000-NPL", "8002-CPFEMPER", "8001-SDF", "8003-FWL" ,"6000-CPFEMPEE"};
            string[] sALLOW_CODE = { "GROSS_WAGE", "RESTAMT", "SHIFTAMT", "TOTAL_CPF", "TOTAL_NPL", "CPFEMPER", "SDF", "FWL" , "CPFEMPEE"};
            JobCostingInterface JCBo = new JobCostingInterface();
            decimal decAmount = 0;

            JCBo.EmpCode = EmpNo;
            JCBo.Period = Period;
            JCBo.Cycle = "E";
            JCBo.SocurceDoc = "P";
            //############################################################ Cost Center
            JCBo.CostCenter = row[tdetails.Rows[1]["TDExternalColumnName"].ToString()].ToString().Trim();
            //############################################################
            JCBo.PDate = (row[tdetails.Rows[3]["TDExternalColumnName"].ToString()].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(row[tdetails.Rows[3]["TDExternalColumnName"].ToString()]));
            //########################################################
            JCBo.Department = Department;
            //########################################################
            decimal decBasicFrq = ConvertDecimal(row[tdetails.Rows[4]["TDExternalColumnName"].ToString()].ToString());
            // ############################################## 
            string SysRestdayCode = tdetails.Rows[5]["TDExternalColumnName"].ToString();
            string SysSpextraCode = tdetails.Rows[6]["TDExternalColumnName"].ToString();
            string SysPhextraCode = tdetails.Rows[7]["TDExternalColumnName"].ToString();
            string SysOttotalCode = tdetails.Rows[8]["TDExternalColumnName"].ToString();
            //##### Set Frequecy
            decimal decOTRestday = ConvertDecimal(row[SysRestdayCode].ToString());
            decimal decOTSpextra = ConvertDecimal(row[SysSpextraCode].ToString());
            decimal decOTPhextra = ConvertDecimal(row[SysPhextraCode].ToString());
            decimal decOTTotal = ConvertDecimal(row[SysOttotalCode].ToString());
            // Inserts happen only if at least one of the two payroll tables has rows; otherwise
            // the method returns an empty message.
            if ((dtPHtrx != null && dtPHtrx.Rows.Count > 0) ||
                (dtPHtrxAllow != null && dtPHtrxAllow.Rows.Count > 0))
            {
                JCBo.Amount = decimal.Zero;
                JCBo.Rate = decimal.Zero;
                JCBo.Descr = "9999-HEADCOUNT";
                JCBo.AllowCode = "HEADCOUNT";
                JCBo.Feq = decimal.Zero;
                // The share sums the row's basic frequency and its four overtime frequencies and
                // divides by both totals. For example, 10 plus 2 over totals of 100 plus 20 gives
                // 12/120 = 0.1.
                if (dTotalBasicFrequecy + dTotalOT == decimal.Zero)
                    JCBo.Amount = decimal.Zero;
                else
                    JCBo.Amount = FltRound((decBasicFrq + decOTRestday + decOTSpextra + decOTPhextra + decOTTotal) / (dTotalBasicFrequecy + dTotalOT), 4);
                // A share of 0, including the case where both totals are 0, is replaced by 1. The
                // headcount line then never shows 0, and the amounts below are charged in full.
                if (JCBo.Amount == decimal.Zero)
                    JCBo.Amount = 1;
                DAL.Insert(JCBo, dbconn);
                //#####################
                decimal decBasic = JCBo.Amount;

                for (int i = 0; i < sALLOW_CODE.Length; i++)
                {
                    string allow_code = sALLOW_CODE[i].ToString();
                    // CPFEMPER and CPFEMPEE both look up PAYCODE "CPFEMP" in dtPHtrx but keep
                    // their own codes and descriptions. CPFEMPER and SDF read AMT_ER, while all
                    // other codes, CPFEMPEE included, read AMT_EE.
                    if (sALLOW_CODE[i].ToString() == "CPFEMPER")
                    {
                        JCBo.AllowCode = allow_code;
                        JCBo.Descr = sAllowance[i].ToString();
                        allow_code = "CPFEMP";
                    }
                    else if (sALLOW_CODE[i].ToString() == "CPFEMPEE")
                    {
                        JCBo.AllowCode = allow_code;
                        JCBo.Descr = sAllowance[i].ToString();
                        allow_code = "CPFEMP";
                    }
                    else
                    {
                        JCBo.AllowCode = sALLOW_CODE[i].ToString();
                        JCBo.Descr = sAllowance[i].ToString();
                    }
                    if (dtPHtrx != null && dtPHtrx.Rows.Count > 0)
                    {
                        DataRow[] dr = dtPHtrx.Select("PAYCODE='" + allow_code + "'");
                        if (dr != null && dr.Count() > 0)
                        {
                            if (sALLOW_CODE[i].ToString() == "SDF" || sALLOW_CODE[i].ToString() == "CPFEMPER")
                                decAmount = ConvertDecimal(dr[0]["AMT_ER"].ToString());
                            else
                                decAmount = ConvertDecimal(dr[0]["AMT_EE"].ToString());
                            // Zero payroll amounts are skipped. Others are scaled by the share;
                            // for example, 0.1 × 2500 gives 250.00. A result that rounds to 0 is
                            // not inserted.
                            if (decAmount != decimal.Zero)
                            {
                                JCBo.Amount = FltRound(decBasic * decAmount, 2);
                                JCBo.Feq = decimal.Zero;
                                if (JCBo.Amount != decimal.Zero)
                                    DAL.Insert(JCBo, dbconn);
                            }

                        }
                    }
                }

                // Each non-zero bank row becomes its own line: CHEQ and CASH get their own codes,
                // and any other BANK_ID is filed as giro. Several rows with the same kind of bank
                // therefore insert several lines with the same code.
                if (dtBank != null && dtBank.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtBank.Rows)
                    {
                        string sBankID = dr["BANK_ID"].ToString().Trim();
                        decAmount = ConvertDecimal(dr["AMOUNT"].ToString());
                        if (decAmount != decimal.Zero)
                        {
                            if (sBankID == "CHEQ")
                            {
                                JCBo.AllowCode = "NETT_CHEQ";
                                JCBo.Descr = "7001-NETT_CHEQ";
                            }
                            else if (sBankID == "CASH")
                            {
                                JCBo.AllowCode = "NETT_CASH";
                                JCBo.Descr = "7001-7002-NETT_CASH";
                            }
                            else
                            {
                                JCBo.AllowCode = "NETT_WAGE";
                                JCBo.Descr = "7000-NETT_GIRO";
                            }
                            JCBo.Amount = FltRound(decBasic * decAmount, 2);
                            JCBo.Feq = decimal.Zero;
                            if (JCBo.Amount != decimal.Zero)
                                DAL.Insert(JCBo, dbconn);
                        }
                    }
                }
                if (dtPHtrxAllow != null && dtPHtrxAllow.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtPHtrxAllow.Rows)
                    {

                        // Payroll allowances are compared with the imported rows for the same code
                        // and employee before being written. A code that was imported is skipped
                        // if the imported total equals the payroll amount or is 0 or less. It is
                        // reported, and still written, when the imported total is positive and
                        // differs.
                        JCBo.AllowCode = dr["PAYCODE"].ToString().Trim().ToUpper();
                        decAmount = ConvertDecimal(dr["AMT_EE"].ToString().Trim());

                        // The employee filter uses the first column of the source row, not the
                        // EmpNo parameter, so column 0 must hold the same value as EMP_NO in
                        // dtImportAllownace.
                        DataRow[] drImportAllowance = dtImportAllownace.Select("PAYCODE='" + JCBo.AllowCode + "' AND EMP_NO='" + row[0].ToString().Trim() + "'");
                        if (drImportAllowance != null && drImportAllowance.Length > 0)
                        {
                            // The AMT values of all matching imported rows are summed. For
                            // example, imported rows of 50 and 30 give 80: a payroll amount of 80
                            // skips the code, while 90 adds a message and the code is written. If
                            // every AMT is DBNull, the sum is DBNull, which converts to 0, so the
                            // code is skipped.
                            Object dImportAmount = drImportAllowance.CopyToDataTable().Compute("Sum(AMT)", "");
                            if (ConvertDecimal(dImportAmount.ToString()) > decimal.Zero && decAmount != ConvertDecimal(dImportAmount.ToString()))
                            {
                                sRetMsg += "EMPLOYEE# " + EmpNo + " CODE " + JCBo.AllowCode + " import amount not tally with payroll amount!\r\n";
                            }
                            else
                            {
                                continue;
                            }
                        }

                        DataRow[] drAllowCode = dtAllow.Select("CODE='" + JCBo.AllowCode + "'");
                        JCBo.Feq = decimal.Zero;
                        if (drAllowCode != null && drAllowCode.Length > 0)
                            JCBo.Descr = drAllowCode[0]["ID"].ToString() + "-" + drAllowCode[0]["CODEDESC"].ToString().Trim();
                        else
                            JCBo.Descr = JCBo.AllowCode;
                        JCBo.Amount = FltRound(decBasic * decAmount, 2);
                        JCBo.Feq = decimal.Zero;
                        if (JCBo.Amount != decimal.Zero)
                            DAL.Insert(JCBo, dbconn);
                    }
                }
            }
            return sRetMsg;
        }

        /// <summary>
        /// Only an exact empty string maps to 0, and DBNull also reaches this as an empty string
        /// through ToString. Whitespace or other non-numeric text makes Convert.ToDecimal throw,
        /// and parsing follows the current culture.
        /// </summary>
        private decimal ConvertDecimal(string Amount)
        {

            if (Amount == string.Empty)
                return 0;
            else
                return Convert.ToDecimal(Amount);
        }

        /// <summary>
        /// Returns a category name for a pay code, or an empty string when nothing matches. The
        /// fixed lists are checked in order, ignoring case and surrounding spaces, and the first
        /// list that contains the code wins. After that, the overtime, rest day, shift and
        /// allowance tables are searched in that order with the trimmed, upper-cased code.
        /// </summary>
        protected string GetTransType(string PayCode, DataTable dtOverTime, DataTable dtRestDay, DataTable dtShift, DataTable dtAllowace)
        {
            string[] sNPLDay = { "NPL Day-C", "NPL Day-L", "NPL Day-N", "NPL Day-O" };
            string[] sNPLHour = { "NPL Hr-L", "NPL Hr-C" };
            string[] sAbsent = { "Absent-C", "Absent-L", "Absent-N", "Absent-O" };
            string[] sRestDay = { "0.5D Day", "1.0D Day", "2.0D Day", "0.5LDay#", "1.0LDay#", "2.0LDay#", "0.5LDay", "1.0LDay", "2.0LDay" };
            string[] sOT = { "OT1.0C", "OT1.5C", "OT2.0C", "OT3.0C", "OT1.0L", "OT1.5L", "OT2.0L", "OT3.0L" };
            string[] sShift = { "SHIFT 1", "SHIFT 2", "SHIFT 3", "SHIFT 4", "SHIFT 5", "SHIFT 6", "SHIFT 7", "SHIFT 8", "SHIFT 9", "SHIFT 10" };
            string[] sAllow = { "EUCF", "SINDA", "CDAC", "MOSQ" };
            if (CheckArrayString(sNPLDay, PayCode.Trim()))
                return "NPL_DAY";
            else if (CheckArrayString(sNPLHour, PayCode.Trim()))
                return "NPL_HOUR";
            else if (CheckArrayString(sAbsent, PayCode.Trim()))
                return "ABSENT";
            else if (CheckArrayString(sRestDay, PayCode.Trim()))
                return "RESTDAY";
            else if (CheckArrayString(sOT, PayCode.Trim()))
                return "OVERTIME";
            else if (CheckArrayString(sShift, PayCode.Trim()))
                return "SHIFT";
            else if (CheckArrayString(sAllow, PayCode.Trim()))
                return "ALLOW";
            else
            {
                DataRow[] drArray = null;
                if (dtOverTime != null && dtOverTime.Rows.Count > 0)
                {
                    drArray = dtOverTime.Select("OT_DESC = '" + PayCode.Trim().ToUpper() + "'");
                    if (drArray != null && drArray.Length > 0)
                        return "OVERTIME";
                }

                if (dtRestDay != null && dtRestDay.Rows.Count > 0)
                {
                    drArray = dtRestDay.Select("RESTDAY_TYPE = '" + PayCode.Trim().ToUpper() + "'");
                    if (drArray != null && drArray.Length > 0)
                        return "RESTDAY";
                }
                if (dtShift != null && dtShift.Rows.Count > 0)
                {
                    drArray = dtShift.Select("SHIFT_DESC = '" + PayCode.Trim().ToUpper() + "'");
                    if (drArray != null && drArray.Length > 0)
                        return "SHIFT";
                }
                if (dtAllowace != null && dtAllowace.Rows.Count > 0)
                {
                    drArray = dtAllowace.Select("ALLOW_CODE = '" + PayCode.Trim().ToUpper() + "'");
                    if (drArray != null && drArray.Length > 0)
                        return "ALLOW";
                }

                return "";
            }

        }

        /// <summary>
        /// Trims and upper-cases both sides before comparing and stops at the first match; an empty
        /// array returns false.
        /// </summary>
        protected bool CheckArrayString(string[] sArray, string sElement)
        {
            bool bRetVal = false;
            foreach (string s in sArray)
            {
                if (s.Trim().ToUpper() == sElement.Trim().ToUpper())
                {

                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Checks each casual import row, collects the messages, and removes every flagged row from
        /// dt. Rows are removed only after the loop, so the index-based loop keeps valid positions.
        /// The returned text holds all row messages and is empty when every row passed.
        /// </summary>
        private string ValidateCasualImport(DataTable dt, string customize_company, string companyCode, DbConnect dbconn)
        {
            StringBuilder sbValidationMsg = new StringBuilder();
            SQLDAL SQLDAL = new SQLDAL();
            List<string> empNoList = new List<string>();
            List<DataRow> invalidRows = new List<DataRow>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                StringBuilder sbRowValidation = new StringBuilder();
                string EMPCODE = string.Empty;
                if (dt.Columns.Contains("EMPCODE"))
                {
                    EMPCODE = dt.Rows[i]["EMPCODE"].ToString().Trim();
                    Search search = new Search();
                    List<Search> listSearch = new List<Search>();
                    search.SearchParam = EMPCODE;
                    search.SearchType = "EMP_NO";
                    listSearch.Add(search);
                    bool dtEXIST = SQLDAL.HasRecord(dbconn, listSearch, "EMPLOYEE");

                    if (!dtEXIST)
                    {
                        if (empNoList.All(emp => emp != EMPCODE))
                        {
                            sbRowValidation.AppendLine("Line " + (i + 1).ToString() + " Employee Code [" + EMPCODE + "] not found in Employee Table.");
                            empNoList.Add(EMPCODE);
                        }
                    }

                    // These JFH checks run only for employees that exist and use the first
                    // EMPLOYEE row returned. A PAY_TYPE containing "D" anywhere is flagged, and so
                    // is a COMPANY_CODE that differs from companyCode, ignoring case and spaces.
                    if (customize_company == "JFH" & dtEXIST)
                    {

                        string[] Columns = { "PAY_TYPE", "COMPANY_CODE" };
                        Search mySearch = new Search();
                        List<Search> mySearchClause = new List<Search>();
                        mySearch.SearchType = "EMP_NO";
                        mySearch.SearchParam = EMPCODE;
                        mySearchClause.Add(mySearch);
                        DataTable dtEmp = SQLDAL.GetData(dbconn, Columns, mySearchClause, "EMPLOYEE");


                        if (dtEmp.Rows[0]["PAY_TYPE"].ToString().Trim().ToUpper().Contains("D"))
                            sbRowValidation.AppendLine("Line " + (i + 1).ToString() + " Employee Code [" + EMPCODE + "] is daily rated - skipped.");

                        if (dtEmp.Rows[0]["COMPANY_CODE"].ToString().Trim().ToUpper() != companyCode.Trim().ToUpper())
                            sbRowValidation.AppendLine("Line " + (i + 1).ToString() + " Employee Code [" + EMPCODE + "] not from the company [" + companyCode.Trim().ToUpper() + "] - skipped.");
                    }
                }
                else
                    sbRowValidation.AppendLine("EMPCODE column is required to import casual.");

                // This and the missing-EMPCODE message are checks on the columns, not the values,
                // yet they are added to every row. If such a column is absent, every row is
                // flagged and removed, and the message repeats once per row.
                if (!dt.Columns.Contains("AMOUNT") && !dt.Columns.Contains("HOUR"))
                    sbRowValidation.AppendLine("Either import Basic Salary Amount or Day/Hour.");

                if (dt.Columns.Contains("COMPANYCODE"))
                {
                    string COMPANYCODE = dt.Rows[i]["COMPANYCODE"].ToString().Trim();
                    List<Search> listSearch2 = new List<Search>();
                    Search search1 = new Search();
                    search1.SearchType = "COMPANY_CODE";
                    search1.SearchParam = COMPANYCODE;
                    listSearch2.Add(search1);


                    // A message is added when ValidateRecord returns false for this company code
                    // against the EMPLOYEE table; the column is checked only if it is present.
                    if (!SQLDAL.ValidateRecord("EMPLOYEE", listSearch2, dbconn))
                        sbRowValidation.AppendLine("Line " + (i + 1).ToString() + " Company Code [" + COMPANYCODE + "] does not match with the database. Please try again.");
                }

                // An empty cost centre code is flagged only for JFH, and only when the
                // DEPARTMENT_CODE column exists.
                if (dt.Columns.Contains("DEPARTMENT_CODE") && customize_company == "JFH")
                {
                    if (string.IsNullOrEmpty(dt.Rows[i]["DEPARTMENT_CODE"].ToString().Trim()))
                        sbRowValidation.AppendLine("Line " + (i + 1).ToString() + " Cost Centre Code is empty");
                }
                ValidateCasualAllowance(dt, i, "AMOUNT1", sbRowValidation);
                ValidateCasualAllowance(dt, i, "AMOUNT2", sbRowValidation);
                ValidateCasualAllowance(dt, i, "AMOUNT3", sbRowValidation);
                ValidateCasualAllowance(dt, i, "AMOUNT4", sbRowValidation);
                ValidateCasualAllowance(dt, i, "AMOUNT5", sbRowValidation);

                // A row is dropped if it produced any message or if its employee code was already
                // reported as unknown on an earlier line.
                if (sbRowValidation.Length > 0 || empNoList.Contains(EMPCODE))
                {
                    if (sbRowValidation.Length > 0)
                        sbValidationMsg.AppendLine(sbRowValidation.ToString());
                    invalidRows.Add(dt.Rows[i]);
                }
            }

            if (invalidRows.Count > 0)
            {
                foreach (var row in invalidRows)
                {
                    dt.Rows.Remove(row);
                }
                dt.AcceptChanges();
            }

            string sResult = sbValidationMsg.ToString();

            return sResult;
        }

        /// <summary>
        /// Reads the column caption, which holds the mapping set in the template, and splits it on
        /// "::". A message is added only when the split gives no parts; an absent column is
        /// ignored.
        /// </summary>
        private void ValidateCasualAllowance(DataTable dt, int index, string columnName, StringBuilder validation_message)
        {
            if (dt.Columns.Contains(columnName))
            {
                string sMapping = dt.Columns[columnName].Caption;
                string[] ArrayMapping = sMapping.Split(new string[] { "::" }, StringSplitOptions.None);
                if (ArrayMapping.Length < 1)
                {
                    validation_message.AppendLine("Line " + (index + 1).ToString() + " Mapping is required for " + columnName + ". Please set inside template.");
                }

            }
        }
        /// <summary>
        /// Removes rows whose EMP_NO has no EMPLOYEE record and adds a skip note to message for
        /// each one. Rows are collected first and removed after the foreach, because changing
        /// dt.Rows during enumeration would throw. If an exception is thrown, no rows are removed,
        /// notes already added stay in message, and the return value holds the error text instead
        /// of an empty string.
        /// </summary>
        private string SkipInvalidEmployee(ref DataTable dt, ref string message, DbConnect dbconn)
        {
            string sResult = string.Empty;
            SQLDAL SQLDAL = new SQLDAL();
            List<DataRow> rowsToRemove = new List<DataRow>();
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string sEmpNo = dr["EMP_NO"].ToString().Trim();
                    Search mySearch = new Search();
                    List<Search> mySearchClause = new List<Search>();
                    mySearch.SearchType = "EMP_NO";
                    mySearch.SearchParam = sEmpNo;
                    mySearchClause.Add(mySearch);
                    bool dtEXIST = SQLDAL.HasRecord(dbconn, mySearchClause, "EMPLOYEE");
                    if (!dtEXIST)
                    {
                        rowsToRemove.Add(dr);
                        message += "\r\n Skipped invalid employee " + sEmpNo + " \r\n";
                    }
                }

                if (rowsToRemove.Count > 0)
                {
                    foreach (var row in rowsToRemove)
                    {
                        dt.Rows.Remove(row);
                    }
                    dt.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                sResult = "Error during skip monthly employee : " + ex.Message;
            }

            return sResult;
        }
        /// <summary>
        /// Removes rows whose employee PAY_TYPE, trimmed and upper-cased, is exactly SN or SE. Any
        /// exception, for example if dtEmp comes back with no rows for an unknown employee, stops
        /// the pass before any removal and is returned as text. Unknown employees should therefore
        /// be removed first, as SkipInvalidEmployee does.
        /// </summary>
        private string SkipMonthlyEmployee(ref DataTable dt, DbConnect dbconn)
        {
            string sResult = string.Empty;
            SQLDAL SQLDAL = new SQLDAL();
            List<DataRow> rowsToRemove = new List<DataRow>();
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string sEmpNo = dr["EMP_NO"].ToString().Trim();
                    string[] outputColumns = { "PAY_TYPE" };
                    Search mySearch = new Search();
                    List<Search> mySearchClause = new List<Search>();
                    mySearch.SearchType = "EMP_NO";
                    mySearch.SearchParam = sEmpNo;
                    mySearchClause.Add(mySearch);
                    DataTable dtEmp = SQLDAL.GetData(dbconn, outputColumns, mySearchClause, "EMPLOYEE");

                    string sPayType = dtEmp.Rows[0]["PAY_TYPE"].ToString().Trim().ToUpper();
                    if (sPayType == "SN" || sPayType == "SE")
                    {
                        rowsToRemove.Add(dr);
                    }
                }

                if (rowsToRemove.Count > 0)
                {
                    foreach (var row in rowsToRemove)
                    {
                        dt.Rows.Remove(row);
                    }
                    dt.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                sResult = "Error during skip monthly employee : " + ex.Message;
            }

            return sResult;
        }
    }
}
