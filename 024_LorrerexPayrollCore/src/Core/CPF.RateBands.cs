/*
 * Part of the CPF class that picks employee and employer contribution rates from a banded rate
 * table, totals wages already paid in other cycles of the same period, and writes per-employee
 * payroll records. CheckCPFPara_NEW2007 reads the row under the TableCPF cursor together with
 * NCPFWAGE, and calls GetMthCPF to add the other cycles' year-to-date rows. IsAgeBandChange moves
 * the cursor to the row for another age and calls CheckCPFPara_NEW2007 again to compare rates.
 * YTDEMPLOYEEUpdate stores the period's figures, using isFWL and GetGRPCShift. ProcessCPFER_VARAMT
 * and ProcessSRPA write derived transaction amounts. All of these share class fields: the
 * percentages, NCPFWAGE, the TableCPF cursor and the lib helper.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using static Lorrerex.PayrollCore.Lib.Library;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// Writes one employer contribution row under pay code VARCPFER. Its amount is the sum of
        /// the VARAMT rows for the same period, cycle, employee and trial flag, times
        /// EMPER_PERCENTAGE.
        /// </summary>
        protected void ProcessCPFER_VARAMT()
        {
            // Only cycle "E" takes part; every other cycle returns before any table is read.
            if (CYCLE != "E") return;
            double nCPF_ER = 0;
            double AmtVAR = 0;

            AmtVAR = 0;

            Library lib = new Library();

            //Get the total variable amount
            _P_DTRXAW tableTrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            tableTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "VARAMT", TRIAL_RAN);
            // Each pass adds the AMT_EE of the current row and then moves the cursor, so the loop
            // relies on LoadByKey leaving the cursor on the first row.
            for (int ntemp = 0; ntemp < tableTrx.RowCount; ntemp++)
            {
                AmtVAR += tableTrx.AMT_EE;
                tableTrx.MoveNext();
            }

            // Rounded with lib.FltRound at 0 places; for example 1000 of VARAMT at a rate of 0.17
            // gives 170. With no variable amount, or with a CPF wage of zero, the result is 0.
            if ((AmtVAR > 0) && (NCPFWAGE > 0))
                nCPF_ER = lib.FltRound((AmtVAR * EMPER_PERCENTAGE), 0);
            else
                nCPF_ER = 0;

            // The same table object is reused for the second lookup, so any rows from the VARAMT
            // load are cleared first.
            if (tableTrx.RowCount > 0)
                tableTrx.ClearDataSet();

            if (tableTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "VARCPFER", TRIAL_RAN) == false)
            {
                // When there is no VARCPFER row and the amount is zero, nothing is written. An
                // existing row is still updated, and it can be set to zero.
                if (nCPF_ER == 0) return;
                tableTrx.AddNew();
                tableTrx.PERIOD = PERIOD;
                tableTrx.CYCLE = CYCLE;
                tableTrx.EMPCODE = EMPCODE;
                tableTrx.PAYCODE = "VARCPFER";
                tableTrx.RATE = 0;
                tableTrx.FREQUENCY = 0;
                tableTrx.DESCR = "VARCPFER";
                tableTrx.NO = 0;
                tableTrx.COMPANY = COMPANYCODE;
                tableTrx.DEPARTMENT = DEPARTMENT;
                tableTrx.CATEGORY = CATEGORY;
                tableTrx.COSTCENTER = COSTCENTER;
                tableTrx.FCURR_CODE = FCURR_CODE;
                tableTrx.EXCHANGE_RATE = 0;
                tableTrx.BATCH_GROUP = BATCH_GROUP;
                tableTrx.TRIAL_RUN = TRIAL_RUN ? "T" : "F";
                tableTrx.FAMOUNT_EE = 0;
                tableTrx.CPFREFERENCE = EMPLOYER_CPF_REF;
                tableTrx.BATCH_GROUP = tableTrx.BATCH_GROUP;
                tableTrx.EXCHANGE_RATE = 0;

            }
            else
            {
                // The loaded values are assigned back to the same fields. In this branch only
                // TRIAL_RUN and EXCHANGE_RATE take new values.
                tableTrx.PERIOD = tableTrx.PERIOD;
                tableTrx.CYCLE = tableTrx.CYCLE;
                tableTrx.EMPCODE = tableTrx.EMPCODE;
                tableTrx.PAYCODE = tableTrx.PAYCODE;
                tableTrx.RATE = tableTrx.RATE;
                tableTrx.FREQUENCY = tableTrx.FREQUENCY;
                tableTrx.DESCR = tableTrx.DESCR;
                tableTrx.NO = tableTrx.NO;
                tableTrx.COMPANY = tableTrx.COMPANY;
                tableTrx.DEPARTMENT = tableTrx.DEPARTMENT;
                tableTrx.CATEGORY = tableTrx.CATEGORY;
                tableTrx.COSTCENTER = tableTrx.COSTCENTER;
                tableTrx.FCURR_CODE = tableTrx.FCURR_CODE;
                tableTrx.EXCHANGE_RATE = tableTrx.EXCHANGE_RATE;
                tableTrx.BATCH_GROUP = tableTrx.BATCH_GROUP;
                tableTrx.TRIAL_RUN = TRIAL_RUN ? "T" : "F";
                tableTrx.FAMOUNT_EE = tableTrx.FAMOUNT_EE;
                tableTrx.CPFREFERENCE = tableTrx.CPFREFERENCE;
                tableTrx.BATCH_GROUP = tableTrx.BATCH_GROUP;
                tableTrx.EXCHANGE_RATE = 0;
                tableTrx.ID = tableTrx.ID;
            }
            // The amount is passed through lib.FormatFloat with the "0.00" pattern before saving.
            tableTrx.AMT_EE = lib.FormatFloat(nCPF_ER, ("0.00"));
            tableTrx.Save(2);
            lib = null;


        }

        //To save srpa record
        protected void ProcessSRPA(_P_DTRXAW TablePayTrxAllowance)
        {
            // These hold the employer CPF amounts from the CPFEMP history row. They stay 0 when
            // that row is absent, so the full 14% is then booked.
            double nFCPFEMPEE = 0;
            double nCPFEMPER = 0;
            double nExchange_Rate = 0;

            _P_HTRX tableCPF = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            //Get the cpf of employer
            if (tableCPF.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRIAL_RAN))
            {
                nFCPFEMPEE = tableCPF.FAMOUNT_ER;
                nCPFEMPER = tableCPF.CV_AMT_ER;
                nExchange_Rate = tableCPF.EXCHANGE_RATE;
            }
            else
            {
                CPFEMPEE = 0;
                CPFEMPER = 0;
            }

            tableCPF = null;

            // This assigns the class-level lib field, which IsAgeBandChange and YTDEMPLOYEEUpdate
            // also call into.
            lib = new Library();
            double BaseSalary = lib.FltRound(lib.FltRound(BASESALARY, 8), 2);
            // The converted base is the base divided by the CPFEMP exchange rate, for example 5000
            // / 1.35 = 3703.70. When the rate is zero the base is used unchanged.
            double cv_amt_ee = nExchange_Rate != 0 ? lib.FltRound(lib.FltRound(BaseSalary / nExchange_Rate, 8), 2) : BaseSalary;
            // The allowance is 14% of the base minus the employer CPF already computed; for
            // example 5000 * 0.14 - 600 = 100.
            TablePayTrxAllowance.AMT_EE = (BaseSalary * 0.14) - nFCPFEMPEE;
            TablePayTrxAllowance.FAMOUNT_EE = (BaseSalary * 0.14) - nFCPFEMPEE;
            TablePayTrxAllowance.CV_AMT_EE = (cv_amt_ee * 0.14) - nCPFEMPER;
            DbConnect clsSave = new DbConnect();
            clsSave.dbConn = CONNECTIONS;
            clsSave.dbTrans = TRANSACTIONS;
            clsSave.DbSource = 1;
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter.Add("ID", TablePayTrxAllowance.ID);
            // The amounts go into the statement text after DoEncryptDecrypt(..., false), and only
            // the row ID is bound as a parameter. FAMOUNT_EE takes the AMT_EE value.
            string sqlresult = ("UPDATE P_HTRX SET AMT_EE= " + DoEncryptDecrypt(TablePayTrxAllowance.AMT_EE.ToString(),false) + ",CV_AMT_EE= " + DoEncryptDecrypt(TablePayTrxAllowance.CV_AMT_EE.ToString(),false) + ",FAMOUNT_EE=" + DoEncryptDecrypt(TablePayTrxAllowance.AMT_EE.ToString(),false) + "WHERE ID=" + clsSave.GetParamSyntax() + "ID ");
            clsSave.ExecuteNonQuery(sqlresult, true, parameter);
        }

        /// <summary>
        /// Checks whether the employee's age at AwWagesExceedPeriod falls in a different rate row
        /// than AGEOFEMPLOYEE. If it does and the rates differ, the new rates go into
        /// AgeBandChangeEePercent and AgeBandChangeErPercent, and the main percentages are then
        /// rebuilt for the original age.
        /// </summary>
        protected void IsAgeBandChange()
        {
            double nMax_1 = MAX_CPF1;
            double nMax_2 = MAX_CPF2;
            double old_rate_EE = EMPEE_PERCENTAGE;
            double old_rate_ER = EMPER_PERCENTAGE;
            AgeBandChangeErPercent = 0;
            AgeBandChangeEePercent = 0;

            decimal Original_EE_percentage = Convert.ToDecimal(EMPEE_PERCENTAGE);
            decimal Original_ER_percentage = Convert.ToDecimal(EMPER_PERCENTAGE);
            //check if age is change from last perd frm age att emp level
            double age = lib.CalcAge(DOB, AwWagesExceedPeriod);

            // With no age change both AgeBandChange fields stay at the zero set above.
            if (AGEOFEMPLOYEE == age) return;
            TableCPF.Rewind();
            for (int ntemp = 0; ntemp < TableCPF.RowCount; ntemp++)
            {
                // The first row whose AGE_FROM..AGE_TO range holds the age is used, and a row with
                // AGE_TO of 0 matches any age, so row order decides the result. If no row matches,
                // the rates stay as they were and no change is reported.
                if (((age >= TableCPF.AGE_FROM) && (age <= TableCPF.AGE_TO)) || TableCPF.AGE_TO == 0)
                {
                    CheckCPFPara_NEW2007();
                    break;
                }
                TableCPF.MoveNext();
            }
            // CheckCPFPara_NEW2007 can also change NCPFWAGE by doubling it or adding current
            // wages, so this second call works on the value the first call left.
            if ((EMPEE_PERCENTAGE != old_rate_EE) || (EMPER_PERCENTAGE != old_rate_ER))
            {
                AgeBandChangeEePercent = EMPEE_PERCENTAGE;
                AgeBandChangeErPercent = EMPER_PERCENTAGE;
                // The cursor still sits on the row for the new age, so it is rewound before
                // searching for the original age's row.
                TableCPF.Rewind();
                for (int ntemp = 0; ntemp < TableCPF.RowCount; ntemp++)
                {
                    if (((AGEOFEMPLOYEE >= TableCPF.AGE_FROM) && (AGEOFEMPLOYEE <= TableCPF.AGE_TO)) || TableCPF.AGE_TO == 0)
                    {
                        CheckCPFPara_NEW2007();
                        break;
                    }
                    TableCPF.MoveNext();
                }
            }
        }
        /// <summary>
        /// Resets every rate field and then fills it from the row the TableCPF cursor is on, based
        /// on cycle, fund type and NCPFWAGE. Callers must position that cursor first.
        /// </summary>
        protected void CheckCPFPara_NEW2007()
        {
            EMPER_PERCENTAGE = 0;
            EMPEE_PERCENTAGE = 0;
            // Voluntary percentages come from the employee's fund settings, except that fund type
            // "FIXCPF" forces both to zero.
            EMPER_VPERCENTAGE = ER_VOLNTRY_FUND;
            EMPEE_VPERCENTAGE = EE_VOLNTRY_FUND;
            if (VOLNTRY_DESC == "FIXCPF")
            {
                EMPER_VPERCENTAGE = 0;
                EMPEE_VPERCENTAGE = 0;
            }
            PLUSAMOUNT_ER = 0;
            PLUSAMOUNT_EE = 0;
            MINUSWAGES_ER = 0;
            MINUSWAGES_EE = 0;
            MAX_CPF1 = 0;
            MAX_CPF2 = 0;
            FACTOR1_3 = 0;
            FACTOR2_3 = 0;
            FACTOR1A_3 = 0;
            FACTOR2A_3 = 0;
            WAGES1_3 = 0;
            WAGES2_3 = 0;
            // In the monthly cycle the wage may be scaled before band lookup. Every other path
            // keeps the divider and multiplier at 1.
            if (CYCLE == "M")
            {
                NDIVIDER = 1;
                NMULTIPLIER = 1;

                if (CHECKTERM != "RM")
                {
                    if (ISINCPREFIXS == "1") //Period,Cycle,Empcode=TERMINATION
                    {
                        NDIVIDER = 1;
                        NMULTIPLIER = 1;
                    }
                    else if ((NCURRENTEMPERCPF != 0) || NCURRENTEMPEECPF != 0)
                    {
                        NDIVIDER = 1;
                        NMULTIPLIER = 1;
                    }
                    else if (NCPFWAGE < 1500 && (((TERMINATION_DATE > PERIODENDDATE) && (TERMINATION_DATE != DEFAULT_DATE)) || (TERMINATION_DATE == DEFAULT_DATE)))
                    {
                        NDIVIDER = 0.5;
                        NMULTIPLIER = 2;
                        NCPFWAGE *= 2;
                    }
                }
                else
                {
                    NDIVIDER = 1;
                    NMULTIPLIER = 1;
                }
            }
            else
            {
                NDIVIDER = 1;
                NMULTIPLIER = 1;
            }

            // This comes after the multiplier is set, because the other cycles' ordinary and
            // additional wages are added to NCPFWAGE scaled by that multiplier.
            if (!ISGETMTHCPF)
            {
                GetMthCPF();
                NCPFWAGE += (NCURRENTOWWAGE + NCURRENTAWWAGE) * NMULTIPLIER;
            }

            // A bonus cycle whose "B" cycle flag is "L" always takes the group 5 rates and
            // ceilings, whatever the wage.
            if (CYCLE == "B" && BONUSFLAG == "L")
            {
                CPFGROUP = 5;
                EMPER_PERCENTAGE = TableCPF.S5_OW_ER;
                EMPEE_PERCENTAGE = TableCPF.S5_AW_EE;
                MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
                MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;
            }
            else if (FUND_LEVY == "MPF")
            {
                CPFGROUP = 5;
                // In the MPF fund, a wage above SALARY_TO1 and up to SALARY_TO2 gets only the
                // employer rate.
                if (NCPFWAGE > TableCPF.SALARY_TO1 && NCPFWAGE <= TableCPF.SALARY_TO2)
                {
                    EMPER_PERCENTAGE = TableCPF.S5_OW_ER;
                    EMPEE_PERCENTAGE = 0;
                }
                else
                {
                    EMPER_PERCENTAGE = TableCPF.S5_OW_ER;
                    EMPEE_PERCENTAGE = TableCPF.S5_AW_EE;
                }
                MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
                MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;
                // No MPF contribution is due for payroll months that start before the 28th of the
                // month in which the window ends. The window ends 60 days after hire, or earlier
                // on the termination date if that comes first.
                DateTime dt_EMP = HIRE_DATE.AddDays(60);
                if (TERMINATION_DATE > DateTime.Parse("01/01/1900") && TERMINATION_DATE < dt_EMP)
                    dt_EMP = TERMINATION_DATE;
                dt_EMP = DateTime.Parse(dt_EMP.Month + "/28/" + dt_EMP.Year, CultureInfo.InvariantCulture);
                if (DateTime.Parse(NMONTH + "/01/" + NYEAR, CultureInfo.InvariantCulture) < dt_EMP)
                {
                    EMPER_PERCENTAGE = 0;
                    EMPEE_PERCENTAGE = 0;
                }
            }
            else if (NCPFWAGE > TableCPF.SALARY_TO5)
            {
                CPFGROUP = 5;
                EMPER_PERCENTAGE = TableCPF.S5_OW_ER;
                EMPEE_PERCENTAGE = TableCPF.S5_AW_EE;
                MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
                MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;
            }
            else if (NCPFWAGE > TableCPF.SALARY_TO4)
            {
                CPFGROUP = 4;
                EMPER_PERCENTAGE = TableCPF.S4_ER;
                EMPEE_PERCENTAGE = TableCPF.S4_EE;
                PLUSAMOUNT_ER = TableCPF.S4_ADD_ER;
                PLUSAMOUNT_EE = TableCPF.S4_ADD_EE;
                MINUSWAGES_ER = TableCPF.S4_MINUS_ER;
                MINUSWAGES_EE = TableCPF.S4_MINUS_EE;
            }
            else if (NCPFWAGE > TableCPF.SALARY_TO3)
            {
                CPFGROUP = 3;
                EMPER_PERCENTAGE = TableCPF.S3_ER;
                EMPEE_PERCENTAGE = TableCPF.S3_EE;
                PLUSAMOUNT_ER = TableCPF.S3_ADD_ER;
                PLUSAMOUNT_EE = TableCPF.S3_ADD_EE;
                MINUSWAGES_ER = TableCPF.S3_MINUS_ER;
                MINUSWAGES_EE = TableCPF.S3_MINUS_EE;
            }
            else if (NCPFWAGE > TableCPF.SALARY_TO2)
            {
                CPFGROUP = 2;
                EMPER_PERCENTAGE = TableCPF.S2_ER;
                EMPEE_PERCENTAGE = TableCPF.S2_EE;
                PLUSAMOUNT_ER = TableCPF.S2_ADD_ER;
                PLUSAMOUNT_EE = TableCPF.S2_ADD_EE;
                MINUSWAGES_ER = TableCPF.S2_MINUS_ER;
                MINUSWAGES_EE = TableCPF.S2_MINUS_EE;
            }
            else if (NCPFWAGE > TableCPF.SALARY_TO1)
            {
                CPFGROUP = 1;
                EMPER_PERCENTAGE = TableCPF.S1_ER;
                EMPEE_PERCENTAGE = TableCPF.S1_EE;
                PLUSAMOUNT_ER = TableCPF.S1_ADD_ER;
                PLUSAMOUNT_EE = TableCPF.S1_ADD_EE;
                MINUSWAGES_ER = TableCPF.S1_MINUS_ER;
                MINUSWAGES_EE = TableCPF.S1_MINUS_EE;
            }
            else if (NCPFWAGE < TableCPF.SALARY_TO1)
            {
                CPFGROUP = 0;
                EMPER_PERCENTAGE = 0;
                EMPEE_PERCENTAGE = 0;
            }

            // With both flags set, any wage of at least 1 in cycle "B" or "S" is forced to group
            // 5. A "CPF_20_PERCENT" marker is also recorded through Com.UpdateWages.
            if ((_TORMENEX_ENABLED && _CPF_20_PERCENT && NCPFWAGE >= 1) && (CYCLE == "B" || CYCLE == "S"))
            {
                CPFGROUP = 5;
                EMPER_PERCENTAGE = TableCPF.S5_OW_ER;
                EMPEE_PERCENTAGE = TableCPF.S5_AW_EE;
                MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
                MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", -1, 0, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, _EMPLOYER_CPF_REF, "", "", "", 0, 0, 0, 0, 0, "", "20% CPF CALCULATION", 0, 0, 0, 0, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
            }
            else if (!_RELOADBASIC)
            {
                // A "CPF_20_PERCENT" history row written on an earlier run keeps the group 5
                // rates, unless _RELOADBASIC is set.
                _P_HTRX TableHis = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                if (TableHis.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", TRIAL_RAN))
                {
                    CPFGROUP = 5;
                    EMPER_PERCENTAGE = TableCPF.S5_OW_ER;
                    EMPEE_PERCENTAGE = TableCPF.S5_AW_EE;
                    MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
                    MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;
                }
                TableHis = null;
            }

            // The ceilings are always the group 5 values, replacing anything set in the branches
            // above.
            MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
            MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;
            // Rates stored as whole percentages are turned into fractions, so 17 becomes 0.17,
            // while a value of 1 or less is kept as given.
            if (EMPER_PERCENTAGE > 1) EMPER_PERCENTAGE /= 100;
            if (EMPEE_PERCENTAGE > 1) EMPEE_PERCENTAGE /= 100;

        }//*end of CheckCPFPara NEW2007
        /// <summary>
        /// Zeroes the period's running totals and then adds the year-to-date rows of the same
        /// period from every cycle except the current one. It also refreshes BONUSFLAG from the
        /// period's "B" cycle record.
        /// </summary>
        protected void GetMthCPF()
        {
            NCPF_PR_OWAGES = 0;
            NCPF_PR_AWAGES = 0;
            NCURRENTMSOA = 0;
            NCURRENTMSOAWAGE = 0;
            NCURRENTMSO = 0;
            NCURRENTMSOWAGE = 0;
            NCURRENTEMPEECPF = 0;
            NCURRENTEMPERCPF = 0;
            NCURRENTOWWAGE = 0;
            NCURRENTAWWAGE = 0;
            NCURRENT_ACTAWWAGE = 0;
            NCURRENT_ACTOWWAGE = 0;
            NCURRENTGROSSWAGE = 0;
            NACTAWWAGE = 0;
            NCURRENTPAIDAW = 0;
            NCURRENTCPFWAGE = 0;
            NCURRENTUNIONWAGE = 0;
            NCURRENTOW = 0;
            NCURRENTAW = 0;
            nCurrent_AWCPFEMPEE = 0;
            nCurrent_AWCPFEMPER = 0;
            nCurrent_OWCPFEMPEE = 0;
            nCurrent_OWCPFEMPER = 0;
            NegativeWageCurrent = 0;
            NCURRENT_MSO_ADDON = 0;

            _CYCLE tableCycle = new _CYCLE(CONNECTIONS, TRANSACTIONS);
            if (tableCycle.LoadByKey(PERIOD, "B"))
                BONUSFLAG = tableCycle.FLAG;
            else
                BONUSFLAG = "";
            tableCycle = null;

            _YTDEMPL table = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            if (table.LoadNearest(EMPCODE, PERIOD))
                table.Rewind();

            // Rows of the current cycle are skipped. The first row from another cycle and another
            // period then ends the scan, so only the leading rows of this period are summed.
            for (int ntemp = 0; ntemp < table.RowCount; ntemp++)
            {
                if (table.CYCLE == CYCLE)
                {
                    table.MoveNext();
                    continue;
                }

                if (table.PERIOD != PERIOD)
                {
                    break;
                }


                if (Convert.ToInt32(table.PERIOD) < Convert.ToInt32(PERIOD))
                {
                    table.MoveNext();
                    continue;
                }
                // Current cycle is a bonus cycle with flag "L". Wages, MSO and contribution splits
                // are added, but NCURRENTEMPEECPF, NCURRENTEMPERCPF and the OW/AW wage totals are
                // not.
                if (CYCLE == "B" && BONUSFLAG == "L")
                {
                    NCURRENTGROSSWAGE += table.GROSSWAGE;
                    if (table.CPFOWWAGE + table.CPFAWWAGE != 0)
                        NCURRENTCPFWAGE = NCURRENTCPFWAGE + table.CPFOWWAGE + table.CPFAWWAGE;
                    NegativeWageCurrent += table.NPLWAGE;
                    GetCPFWAGE_FOR_PR(table);
                    //MSO Add on need to run in Bonus and Supp
                    NCURRENT_MSO_ADDON += table.MSO_ADD_ON;
                    NCURRENTMSOWAGE += table.MSOWAGE;
                    NCURRENTMSO += table.MSO;
                    NCURRENTMSOA += table.MSOADD;
                    NCURRENTMSOAWAGE += table.MSOADDWAGE;
                    NCURRENTUNIONWAGE += table.UNIONWAGE;
                    NCURRENTOW += table.NSPOT;
                    NCURRENTAW += table.NSPSHIFT;
                    nCurrent_AWCPFEMPEE += table.AWCPFEMPEE;
                    nCurrent_AWCPFEMPER += table.AWCPFEMPER;
                    nCurrent_OWCPFEMPEE += table.OWCPFEMPEE;
                    nCurrent_OWCPFEMPER += table.OWCPFEMPER;
                    table.MoveNext();
                    continue;
                }
                else if (BONUSFLAG == "L" && table.CYCLE == "B")
                {
                        GetCPFWAGE_FOR_PR(table);
                        NCURRENTGROSSWAGE += table.GROSSWAGE;
                        if (table.CPFOWWAGE + table.CPFAWWAGE != 0)
                            NCURRENTCPFWAGE = NCURRENTCPFWAGE + table.CPFOWWAGE + table.CPFAWWAGE;
                        NegativeWageCurrent += table.NPLWAGE;
                    NCURRENT_MSO_ADDON += table.MSO_ADD_ON;
                    NCURRENTMSOWAGE += table.MSOWAGE;
                    NCURRENTMSO += table.MSO;
                    NCURRENTMSOA += table.MSOADD;
                    NCURRENTMSOAWAGE += table.MSOADDWAGE;
                    NCURRENTUNIONWAGE += table.UNIONWAGE;
                    NCURRENTOW += table.NSPOT;
                    NCURRENTAW += table.NSPSHIFT;
                    nCurrent_AWCPFEMPEE += table.AWCPFEMPEE;
                    nCurrent_AWCPFEMPER += table.AWCPFEMPER;
                    nCurrent_OWCPFEMPEE += table.OWCPFEMPEE;
                    nCurrent_OWCPFEMPER += table.OWCPFEMPER;
                    table.MoveNext();
                    continue;
                }
                else
                {
                    // Every other row adds all the totals, including the CPF paid and the original
                    // and actual OW/AW wages.
                    NCURRENTUNIONWAGE += table.UNIONWAGE;
                    //MSO Add on need to run in Bonus and Supp
                    NCURRENT_MSO_ADDON += table.MSO_ADD_ON;
                    NCURRENTMSOWAGE += table.MSOWAGE;
                    NCURRENTMSO += table.MSO;
                    // The MSO add-on amount is counted only when its wage is nonzero, while the
                    // wage itself is always added.
                    if (table.MSOADDWAGE != 0)
                        NCURRENTMSOA += table.MSOADD;
                    NCURRENTMSOAWAGE += table.MSOADDWAGE;
                    if (table.CPFOWWAGE + table.CPFAWWAGE != 0)
                        NCURRENTCPFWAGE = NCURRENTCPFWAGE + table.CPFOWWAGE + table.CPFAWWAGE;
                    NegativeWageCurrent += table.NPLWAGE;
                    GetCPFWAGE_FOR_PR(table);
                    NCURRENTEMPEECPF += table.EMPLOYEECPF;
                    NCURRENTEMPERCPF += table.EMPLOYERCPF;
                    nCurrent_AWCPFEMPEE += table.AWCPFEMPEE;
                    nCurrent_AWCPFEMPER += table.AWCPFEMPER;
                    nCurrent_OWCPFEMPEE += table.OWCPFEMPEE;
                    nCurrent_OWCPFEMPER += table.OWCPFEMPER;
                    NCURRENTOWWAGE += table.ORI_OWWAGE;
                    NCURRENTAWWAGE += table.ORI_AWWAGE;
                    NCURRENT_ACTOWWAGE += table.CPFOWWAGE;
                    NCURRENT_ACTAWWAGE += table.CPFAWWAGE;
                    NCURRENTOW += table.NSPOT;
                    NCURRENTAW += table.NSPSHIFT;
                    NCURRENTGROSSWAGE += table.GROSSWAGE;
                    NACTAWWAGE += table.ACTUAL_AW_PAID;

                    table.MoveNext();
                    continue;
                }
            }
            table = null;
        }

        /// <summary>
        /// True only for a fund type outside the listed exempt ones that has an FWL row for the
        /// year (the first four characters of PERIOD) and no PR approval date. A null or empty fund
        /// type counts as exempt.
        /// </summary>
        private bool isFWL()
        {
            bool bIsFWL = false;

            _FW_LEVY TableFWL = new _FW_LEVY(CONNECTIONS, TRANSACTIONS);

            if (string.IsNullOrEmpty(FUND_LEVY) || FUND_LEVY == @"PR_ER" ||
                FUND_LEVY == @"PR" || FUND_LEVY == @"CLASS1" || FUND_LEVY == @"NONE" || FUND_LEVY.StartsWith(@"VOL"))
            {
            }
            else
            {

                // PERIOD.Substring(0, 4) throws if PERIOD is shorter than four characters.
                if (TableFWL.LoadByKey(PERIOD.Substring(0, 4), FUND_LEVY))
                {
                    if (TableFWL.RowCount > 0 && TableFWL.CATEGORY == "FWL" && PR_APPROVE_DATE == DEFAULT_DATE)
                        bIsFWL = true;
                }
            }
            return bIsFWL;

        }//end isFWL

        /// <summary>
        /// Creates or updates the YTD row for this employee, period and cycle with the CPF paid,
        /// the wage bases, the MSO and union figures and the GRP rate fields, then saves it.
        /// </summary>
        private void YTDEMPLOYEEUpdate(double EMPLOYEECPFPAY, double EMPLOYERCPFPAY)
        {
            _YTDEMPL table = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            if (!table.LoadByKey(EMPCODE, PERIOD, CYCLE))
                table.AddNew();
            else
                table.ID = table.ID;
            table.EMP_CODE = EMPCODE;
            table.PERIOD = PERIOD;
            table.CYCLE = CYCLE;
            table.EMPLOYEECPF = EMPLOYEECPFPAY;
            table.EMPLOYERCPF = EMPLOYERCPFPAY;

            double pf_ow_wages = 0;
            double pf_aw_wages = 0;
            // When manual fund setting is on, the wages already stored on the row are kept aside
            // and put back below, so they survive the recalculation.
            if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == @"T" && _SET_FUNDS)
            {
                pf_ow_wages = table.CPFOWWAGE;
                pf_aw_wages = table.CPFAWWAGE;
            }

            // A zero CPF wage or a fund that isFWL reports as levy-bearing stores no CPF wage
            // base.
            if (NCPFWAGE == 0 || isFWL())
            {
                table.CPFOWWAGE = 0;
                table.CPFAWWAGE = 0;
                table.ORI_AWWAGE = 0;
                table.ORI_OWWAGE = 0;

            }
            else
            {
                // The ordinary wage base is scaled by the proration factor; for example 4000 * 0.5
                // gives 2000.00, while ORI_OWWAGE keeps the unscaled 4000.
                table.CPFOWWAGE = lib.FormatFloat((NCPFORDWAGE * NPRORATE_CPFOW_FACTOR), ("0.00"));
                table.CPFAWWAGE = lib.FormatFloat(NCPFAWWAGE, ("0.00"));
                table.ORI_OWWAGE = NCPFORDWAGE;
                table.ORI_AWWAGE = NCPFAWWAGE;
            }

            table.NSPOT = NACTOW;
            table.NSPSHIFT = NACTAW;

            //USER MANUAL SET EMPLOYEE CPF FUNDS (UPDATE TO YTDEMP TABLE)
            if (!string.IsNullOrEmpty(_IS_CHG_FUND) && _IS_CHG_FUND.Trim() == @"T" && _SET_FUNDS)
            {
                // This restore runs after the zeroing above, so manually set wages win even for
                // levy-bearing funds.
                table.CPFOWWAGE = pf_ow_wages;
                table.CPFAWWAGE = pf_aw_wages;
            }

            table.ACTUAL_AW_PAID = lib.FormatFloat(NCPFAWWAGE_SUB_CEILING, ("0.00"));
            table.ADJCPFWAGE = lib.FormatFloat(YTDSALARY, ("0.00"));
            // NCURRENTPAIDAW is added to rather than reset, so it grows on each call.
            NCURRENTPAIDAW = table.ACTUAL_AW_PAID + NCURRENTPAIDAW;
            table.MSOWAGE = lib.FormatFloat(NMSOWAGE, ("0.00"));
            table.UNIONWAGE = lib.FormatFloat(NUNIONWAGE, ("0.00"));
            table.MSO = lib.FormatFloat(ANLVBAL_AMT, ("0.00"));
            table.MSOADD = lib.FormatFloat(NADDAMT, ("0.00"));
            table.MSOADDWAGE = lib.FormatFloat(NMSOADDWAGE, ("0.00"));
            table.AWCPFEMPEE = lib.FormatFloat(NAWCPFEMPEE, ("0.00"));
            table.OWCPFEMPEE = lib.FormatFloat(NOWCPFEMPEE, "0.00");
            table.AWCPFEMPER = lib.FormatFloat(NAWCPFEMPER, ("0.00"));
            table.OWCPFEMPER = lib.FormatFloat(NOWCPFEMPER, "0.00");
            // These checks read the stored values, including any manual ones restored above. A
            // zero AW paid clears both AW contributions, and a zero OW base clears both OW
            // contributions.
            if (table.ACTUAL_AW_PAID == 0)
                table.AWCPFEMPEE = 0; //if exceed ceiling already then AW = 0
            if (table.CPFOWWAGE == 0)
                table.OWCPFEMPEE = 0;

            if (table.ACTUAL_AW_PAID == 0)
                table.AWCPFEMPER = 0; //if exceed ceiling already then AW = 0
            if (table.CPFOWWAGE == 0)
                table.OWCPFEMPER = 0;
            table.GROSSWAGE = lib.FormatFloat(NGROSSWAGE, ("0.00"));
            table.OTWAGE = lib.FormatFloat(NOTWAGE, ("0.00"));
            table.MSO_ADD_ON = lib.FormatFloat(MSO_ALW, ("0.00"));
            table.NPLDAY = NNPLDAY;
            table.ABSENTDAY = NABSENTDAY;
            table.WORKDAY = NWORKDAY;
            table.NPLWAGE = NegativeAWWage;
            table.GRP_C_SHIFT = GetGRPCShift();
            table.NSPALLW = table.NSPALLW;
            table.NSPDAILY = table.NSPDAILY;
            table.NSPRATE = table.NSPRATE;
            table.BONUSP = BONUSP;
            table.BONUSPEE = BONUSPEE;
            table.BONUSPER = BONUSPER;
            table.CPFMAXBAL = table.CPFMAXBAL;


            // Each GRP amount goes through lib.FltRound at 2 places and then Math.Round with
            // banker's rounding.
            table.GRP_BASIC = Math.Round(lib.FltRound(BASESALARY, 2), 2,MidpointRounding.ToEven);
            table.GRP_ALLOWANCE = Math.Round(lib.FltRound(CalGRPallw(), 2), 2, MidpointRounding.ToEven);
            table.GRP_AVG_SHIFT = Math.Round(lib.FltRound(CalShfNPL_GRP(), 2), 2, MidpointRounding.ToEven);
            // Both branches set GRP_1_SHIFT the same way, and the next five lines run either way,
            // so ar must hold at least six entries.
            if(SHF_AVG_MTH==0)
                table.GRP_1_SHIFT = ar[0];
            else
                table.GRP_1_SHIFT = ar[0];
                table.GRP_2_SHIFT = ar[1];
                table.GRP_3_SHIFT = ar[2];
                 table.GRP_4_SHIFT = ar[3];
                  table.GRP_5_SHIFT = ar[4];
                   table.GRP_6_SHIFT = ar[5];

            // The total uses ORIGINAL_BASESALARY rather than the stored GRP_BASIC.
            table.GRP_TOTAL = lib.FltRound(lib.FltRound(ORIGINAL_BASESALARY + table.GRP_ALLOWANCE + table.GRP_AVG_SHIFT,8), 2);


            // NALLOWANCESUB_GRP is added to rather than reset, and it feeds the hourly rate below.
            NALLOWANCESUB_GRP += Math.Round(lib.FltRound((table.GRP_ALLOWANCE + table.GRP_AVG_SHIFT), 8), 2, MidpointRounding.ToEven);
            table.GRP_D_RATE = lib.FltRound(NDAILYRATE, 2);
            // For example, a monthly base of 3000 with 200 in allowances, 12 months and 2080 hours
            // gives 3200 * 12 / 2080 = 18.46. With no yearly hours the base itself is stored.
            if (ISMONTHLYSTAFF)
            {
                if (HRSWORKPERYEAR > 0)
                    table.GRP_H_RATE = lib.FltRound((ORIGINAL_BASESALARY + NALLOWANCESUB_GRP) * NMONTHPERYEAR / HRSWORKPERYEAR, 2);
                else
                    table.GRP_H_RATE = lib.FltRound(ORIGINAL_BASESALARY, 2);
            }
            else if (ISDAILYRATESTAFF && HRSWORKPERDAY > 0 && HRSWORKPERYEAR > 0)
            {
                table.GRP_H_RATE = lib.FltRound((ORIGINAL_BASESALARY / HRSWORKPERDAY) + (NALLOWANCESUB_GRP * NMONTHPERYEAR / HRSWORKPERYEAR), 2);
            }
            else
                table.GRP_H_RATE = ORIGINAL_BASESALARY;

            table.Save();
            table = null;
        }//end update YTD EMPLOYEE

        /// <summary>
        /// Returns a payment group code from the employee's bank split. The result is 2 when no
        /// bank rows load or a "CASH" row is above 51 percent, and 1 for a "CHEQ" row above 51
        /// percent. It is 0 when rows exist but none qualifies, and exactly 51 does not qualify.
        /// </summary>
        protected double GetGRPCShift()
        {
            double GRP_C_SHIFT = 2;
            _EMP_BNK Table_BNK = new _EMP_BNK(CONNECTIONS, TRANSACTIONS);
            if (Table_BNK.LoadByKey(EMPCODE))
            {
                // The increment clause sets the result to 0 after each row that does not match, so
                // only a matching row followed by break keeps a nonzero value.
                for (int sftac = 0; sftac < Table_BNK.RowCount; sftac++, GRP_C_SHIFT = 0)
                {
                    if (Table_BNK.BANK_ID == "CASH" && Table_BNK.PERCENT_ > 51)
                    {
                        GRP_C_SHIFT = 2;
                        break;
                    }
                    else if (Table_BNK.BANK_ID == "CHEQ" && Table_BNK.PERCENT_ > 51)
                    {
                        GRP_C_SHIFT = 1;
                        break;
                    }
                    Table_BNK.MoveNext();
                }
            }
            return GRP_C_SHIFT;

        }

    }
}
