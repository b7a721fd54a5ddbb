/*
 * Recomputes an employee's CPF ordinary-wage and additional-wage year-to-date figures for one
 * payroll period, and records the employee's yearly CPF ceiling. GetYTDCPF takes the period's pay
 * transactions and the stored YTD row and totals the month's ordinary and additional wages. It
 * then reads the year's earlier YTD rows to total capped ordinary wages and the additional wages
 * already paid, and projects the rest of the year. From these it writes the CPF max record and
 * limits the month's actual additional wage to the room left under that ceiling.
 * RunDynamicPayHistoryRecalcuate drives it over a range of stored periods and saves each
 * recalculated row by ID before moving on. Both entry points open the shared dbconn on first use,
 * and every data-access call here goes through it.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using System.Linq; 

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, EpayrollServiceLibrary.ISQLBAL
    {
        /// <summary>
        /// Returns drYtd itself, changed in place when FUND_LEVY is one of the listed schemes and
        /// the period is not before PR approval; otherwise the row comes back untouched. dtPhtrx
        /// must hold at least one row, because its first row supplies the period (yyyyMM), cycle
        /// and employee code used for every lookup. When IsAdjustCpfAwWage is true, ACTUAL_AW_PAID
        /// keeps its stored value.
        /// </summary>
        protected DataRow GetYTDCPF(DataTable dtPhtrx, DataRow drYtd,bool IsRecalculate, AccessToken accesstoken,bool IsAdjustCpfAwWage=false)
        {
            // dbconn is opened from the token only when it is still null, so the method works
            // whether or not the caller opened it.
            if (this.dbconn == null) this.OpenDB(MiscBAL.initsqlserverDbToken(accesstoken));// initialize database
            YTDEmployeeDAL ytdEmployeeDAL = new YTDEmployeeDAL();
            CpfMaxDAL oCpfMax_DAL = new CpfMaxDAL();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet dataSet = new DataSet();
            DataRow ytdValue;
            // convert field value to value of variables
            DataRow DrPhTrx = dtPhtrx.Rows[0];
            string TranscationType = string.Empty;
            string rowsSort = DrPhTrx["PERIOD"].ToString().Trim();
            string TransCycle = DrPhTrx["CYCLE"].ToString().Trim();
            string empno = DrPhTrx["EMPCODE"].ToString().Trim(); ;
            string PeriodSort = DrPhTrx["PERIOD"].ToString().Trim();

            Int16 MthYear, pweriod;
            DateTime MthStartDate, TempMthEndDate, MthEndDate;
            
            // PERIOD is read as yyyyMM: for 202304, MthYear is 2023 and pweriod is 4, and pweriod
            // later counts the months left in the year.
            MthYear = Convert.ToInt16(rowsSort.Substring(0, 4));
            pweriod = Convert.ToInt16(rowsSort.Substring(4, 2));

            MthStartDate = DateTime.ParseExact(rowsSort + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            TempMthEndDate = MthStartDate.AddMonths(1);

            
            
            DataTable dtEmp;

            
            // MthEndDate must be taken here, before the date expressions below reuse
            // TempMthEndDate as scratch; for 202302 it is 28 February.
            MthEndDate = TempMthEndDate.AddDays(-1);

            YTDEmployeeBAL YtdBAL = new YTDEmployeeBAL(this.dbconn);


            dtEmp = employeeDAL.GetDataForYTDWageComputation(empno, this.dbconn); // Get Data  Termination_Date, Last_Payment_Date, Hired_Date, Emp_Name

            // A blank date, or one in 1900 or earlier, becomes default(DateTime), which the later
            // checks treat as not set.
            DateTime Termination_Date = (dtEmp.Rows[0]["TERMINATION_DATE"].ToString() == string.Empty || dtEmp.Rows[0]["TERMINATION_DATE"] == null) ?
                default(DateTime) : ((TempMthEndDate = Convert.ToDateTime(dtEmp.Rows[0]["TERMINATION_DATE"])).Year > 1900) ?
                Convert.ToDateTime(dtEmp.Rows[0]["TERMINATION_DATE"]) : default(DateTime);

            DateTime Last_Payment_Date = (dtEmp.Rows[0]["LAST_PAYMENT_DATE"].ToString() == string.Empty || dtEmp.Rows[0]["LAST_PAYMENT_DATE"] == null) ?
                default(DateTime) : ((TempMthEndDate = Convert.ToDateTime(dtEmp.Rows[0]["LAST_PAYMENT_DATE"])).Year > 1900) ?
                Convert.ToDateTime(dtEmp.Rows[0]["LAST_PAYMENT_DATE"]) : default(DateTime);

            DateTime Hired_Date = (dtEmp.Rows[0]["HIRED_DATE"].ToString() == string.Empty || dtEmp.Rows[0]["HIRED_DATE"] == null) ?
                            default(DateTime) : ((TempMthEndDate = Convert.ToDateTime(dtEmp.Rows[0]["HIRED_DATE"])).Year > 1900) ?
                                Convert.ToDateTime(dtEmp.Rows[0]["HIRED_DATE"]) : default(DateTime);

            string Emp_Name = dtEmp.Rows[0]["EMP_NAME"].ToString().Trim();
            string FundLevy = dtEmp.Rows[0]["FUND_LEVY"].ToString().Trim();

            DateTime PrApprove_Date = (dtEmp.Rows[0]["PR_APPROVE_DATE"].ToString() == string.Empty || dtEmp.Rows[0]["PR_APPROVE_DATE"] == null) ?
              default(DateTime) : ((TempMthEndDate = Convert.ToDateTime(dtEmp.Rows[0]["PR_APPROVE_DATE"])).Year > 1900) ?
               Convert.ToDateTime(dtEmp.Rows[0]["PR_APPROVE_DATE"]) : default(DateTime);

            // Only these fund levy codes are recalculated; any other code returns drYtd unchanged
            // from the final else.
            if (FundLevy == "PR_ER" || FundLevy == "PR" || FundLevy == "CSM" || FundLevy == "PEN" || FundLevy == "NPE" || FundLevy == "MPF" || FundLevy == "FIX"
                || FundLevy == "VOL1" || FundLevy == "VOL2" || FundLevy == "VOL3" || FundLevy == "VOL4" || FundLevy == "VOL5" || FundLevy == "CLASS1" || FundLevy == "COW"
                || FundLevy == "PR_ER" || FundLevy == "PR")
            {
                // Year plus padded month is string concatenation giving yyyyMM: approval on 10 May
                // 2023 yields 202305, so period 202304 lies before approval and the row is
                // returned as it is.
                if (PrApprove_Date != default(DateTime) && PrApprove_Date >= Hired_Date && Convert.ToInt32(PrApprove_Date.Year + PrApprove_Date.Month.ToString().PadLeft(2, '0')) > Convert.ToInt32(PeriodSort))
                {
                    ytdValue = drYtd;
                }
                else
                {

                    if (Termination_Date >= MthStartDate && Termination_Date.Year > 1900)
                    {
                        TranscationType = "RE";
                    }
                    else if (Termination_Date >= MthStartDate && Last_Payment_Date <= MthEndDate)
                    {
                        TranscationType = "TD";
                    }
                    else if (Termination_Date < MthStartDate)
                    {
                        if (Termination_Date > System.DateTime.Parse("01/01/1901"))
                        {
                            TranscationType = "TD";
                        }
                    }


                    // The BASIC pay row for this period, cycle and employee gives Total_Dat_Emp,
                    // the monthly basic used later for the rest-of-year projection; without such a
                    // row it is zero.
                    DataRow dr = dtPhtrx.AsEnumerable().FirstOrDefault(x =>
                                                                      x["PAYCODE"].ToString().Trim() == "BASIC" &&
                                                                      x["PERIOD"].ToString().Trim() == PeriodSort &&
                                                                      x["CYCLE"].ToString().Trim() == TransCycle &&
                                                                      x["EMPCODE"].ToString().Trim() == empno
                                                                );
                    Decimal Total_Dat_Emp = dr != null && dr["AMT_EE"] != null ? Convert.ToDecimal(dr["AMT_EE"]) : decimal.Zero;
                    Decimal CpfOWWage = Decimal.Zero, OtherAWord = Decimal.Zero, CpfCWage = Decimal.Zero, OtherAwPaid = Decimal.Zero,
                       MSO_Add = Decimal.Zero;
                    double CpfDiff = 0,
                            OwGrossWage = 0,
                            AwGrossWage = 0,
                            AddAwWage = 0;
                    bool IsmpfCw=true;

                    decimal Total_Dat_EE = Decimal.Zero, CpfAWWage = Decimal.Zero, OtherWage = Decimal.Zero;

                    DataTable dtAll = new DataTable();
                    DataTable dtAllMain = new DataTable();
                    // Picks the employee's allowance rows; their pay codes are classed by fund
                    // code below.
                    var allowancerows = from x in dtPhtrx.AsEnumerable()
                                            where x["TRANSTYPE"].ToString().Trim() == "ALLOW" && x["EMPCODE"].ToString().Trim() == empno
                                            select x;
                    if (allowancerows != null && allowancerows.Count() > 0) dtAll = allowancerows.CopyToDataTable();
                    if (dtAll != null && dtAll.Rows.Count > 0)
                    {
                        // Builds a quoted list for GetFundCode, skipping CDAC, SINDA, EUCF and
                        // MOSQ; for codes TA and MEAL the loop makes TA','MEAL',' and the
                        // Substring drops the trailing three characters, leaving TA','MEAL.
                        string code = "";

                        foreach (DataRow ita in dtAll.Rows)
                        {
                            string att = ita["PAYCODE"].ToString().Trim();
                            if ((att == "CDAC") || (att == "SINDA") || (att == "EUCF") || (att == "MOSQ") == true) continue;
                            code += att + "','";
                        }
                        if (code != string.Empty) code = code.Substring(0, code.Length - 3);
                        AllowanceDAL Alldal = new AllowanceDAL();
                        dtAllMain = Alldal.GetFundCode(code, MthYear, this.dbconn);
                    }
                    DataTable dtAllAWOW = new DataTable();
                    // Leave, absence, rest-day, shift and overtime rows form the base of this
                    // month's ordinary wage.
                    var phtrxrows = from x in dtPhtrx.AsEnumerable()
                                    where x["TRANSTYPE"].ToString().Trim() == "NPL_HOUR" ||
                                          x["TRANSTYPE"].ToString().Trim() == "NPL_DAY" ||
                                          x["TRANSTYPE"].ToString().Trim() == "ABSENT" ||
                                          x["TRANSTYPE"].ToString().Trim() == "RESTDAY" ||
                                          x["TRANSTYPE"].ToString().Trim() == "SHIFT" ||
                                          (x["TRANSTYPE"].ToString().Trim() == "OVERTIME" && x["EMPCODE"].ToString().Trim() == empno)
                                    select x;
                    if (phtrxrows != null && phtrxrows.Count() > 0) dtAllAWOW = phtrxrows.CopyToDataTable();

                    int i;



                    double CPFOWiLimit = 0;

                    // Compute returns DBNull over an empty table, hence the row count guard before
                    // converting.
                    if (dtAllAWOW != null && dtAllAWOW.Rows.Count > 0)
                        Total_Dat_EE = Convert.ToDecimal(dtAllAWOW.Compute("Sum(AMT_EE)", ""));

                    if (dtAll != null && dtAll.Rows.Count > 0)
                    {
                        if (dtAllMain != null && dtAllMain.Rows.Count > 0)
                        {
                            // For each fund code row, matching allowances marked A add to the
                            // month's additional wage CpfAWWage and those marked O add to the
                            // ordinary wage Total_Dat_EE; any other marking counts toward neither.
                            for (i = 0; i < dtAllMain.Rows.Count; i++)
                            {
                                var payrowAllow = from x in dtAll.AsEnumerable()
                                                  where x["PAYCODE"].ToString().Trim() == dtAllMain.Rows[i]["ALLOW_CODE"].ToString().Trim()
                                                  select x;
                                if (payrowAllow != null && payrowAllow.Count() > 0)
                                {
                                    DataTable dtAllExcepAWOW = payrowAllow.CopyToDataTable();
                                    if (dtAllMain.Rows[i]["IS_FUND"].ToString().Trim() == "A")
                                    {
                                        CpfAWWage += Convert.ToDecimal(dtAllExcepAWOW.Compute("Sum(AMT_EE)", ""));
                                    }

                                    if (dtAllMain.Rows[i]["IS_FUND"].ToString().Trim() == "O")
                                    {
                                        Total_Dat_EE += Convert.ToDecimal(dtAllExcepAWOW.Compute("Sum(AMT_EE)", ""));
                                    }
                                }
                            }
                        }
                    }
                    // Adding the basic completes the month's ordinary wage.
                    Total_Dat_EE += Total_Dat_Emp;
                    DataTable dataTableAw = new DataTable();
                    // rowsSort now starts at January, so the history read below spans January
                    // through the current period; from here on it also tracks the period of the
                    // group being summed.
                    rowsSort = rowsSort.Substring(0, 4) + "01";
                    double AnewHistory = 0;
                    int mthforMSofAdd = 0;
                    double AddWage = 0;
                    string cpfmaxPeriod = string.Empty;


                    dataTableAw = ytdEmployeeDAL.LoadByKeyOverPeriodBetweenDataTable(empno, rowsSort, PeriodSort, this.dbconn);

                    if (dataTableAw != null && dataTableAw.Rows.Count > 0)
                    {
                        for (i = 0; i < dataTableAw.Rows.Count; i++)
                        {
                            DataRow drDataRow = dataTableAw.Rows[i];

                            if (IsRecalculate)
                            {
                                if (Convert.ToDateTime(PrApprove_Date) != default(DateTime) && Convert.ToDateTime(PrApprove_Date) >= Hired_Date)
                                {
                                    if (Convert.ToInt32(PrApprove_Date.Year + PrApprove_Date.Month.ToString().PadLeft(2, '0')) > Convert.ToInt32(PeriodSort))
                                    {
                                        continue;
                                    }
                                }
                            }

                            // rowsSort moves forward only in the else branch, so once it equals
                            // the current period (from the start when the current period is
                            // January) the remaining rows only add ACTUAL_AW_PAID of other cycles
                            // to CpfCWage.
                            if (PeriodSort == rowsSort)
                            {
                                if (drDataRow["CYCLE"].ToString().Trim() != TransCycle)
                                {
                                    // Get Current AW Wage
                                    CpfCWage += Convert.ToDecimal(drDataRow["ACTUAL_AW_PAID"]);
                                }
                            }
                            else
                            {
                                // Blank history values are written back as 0 into the loaded table
                                // so that the decimal conversions below do not throw.
                                if (drDataRow["CPFOWWAGE"] == null || drDataRow["CPFOWWAGE"].ToString() == string.Empty) drDataRow["CPFOWWAGE"] = 0;
                                if (drDataRow["CPFAWWAGE"] == null || drDataRow["CPFAWWAGE"].ToString() == string.Empty) drDataRow["CPFAWWAGE"] = 0;

                                if (drDataRow["MSOADDWAGE"] == null || drDataRow["MSOADDWAGE"].ToString() == string.Empty) drDataRow["MSOADDWAGE"] = 0;

                                if (drDataRow["ACTUAL_AW_PAID"] == null || drDataRow["ACTUAL_AW_PAID"].ToString() == string.Empty) drDataRow["ACTUAL_AW_PAID"] = 0;

                                // Additional wages and the AW actually paid in earlier periods
                                // accumulate over the whole history.
                                OtherAWord += Convert.ToDecimal(drDataRow["CPFAWWAGE"]);
                                MSO_Add += Convert.ToDecimal(drDataRow["MSOADDWAGE"]);
                                OtherAwPaid += Convert.ToDecimal(drDataRow["ACTUAL_AW_PAID"]);

                                // 'Check Monthly OwLimit

                                if (drDataRow["PERIOD"].ToString() == rowsSort)
                                    OtherWage += Convert.ToDecimal(drDataRow["CPFOWWAGE"]);
                                else
                                {
                                    CpfOWWage += Convert.ToDecimal(YtdBAL.GetOWLIMIT(rowsSort, TransCycle, Convert.ToDouble(OtherWage), Termination_Date, Last_Payment_Date));
                                    OtherWage = Convert.ToDecimal(drDataRow["CPFOWWAGE"]);
                                    rowsSort = drDataRow["PERIOD"].ToString();
                                }
                            } //Else
                        } //For
                    } // if

                    // Caps the last open period group, which the loop never closes; with no
                    // history rows it caps zero.
                    CpfOWWage += Convert.ToDecimal(YtdBAL.GetOWLIMIT(rowsSort, TransCycle, Convert.ToDouble(OtherWage), Termination_Date, Last_Payment_Date));

                    // dataTableAw is reused for the employee's CPF max row of the year, and
                    // whether that row exists decides insert or update below.
                    dataTableAw = oCpfMax_DAL.LoadCpfMaxByempNoAndYear(empno, MthYear, this.dbconn);

                    // In December, or when employment ends by this month's end, no further basic
                    // is projected.
                    if (rowsSort.Substring(4, 2) == "12" || (MthEndDate >= Termination_Date && Termination_Date.Year > 1900))
                    {
                        Total_Dat_Emp = 0;
                    }


                    // Parameters are taken for rowsSort, the last period grouped above, or January
                    // when no history was read. TotalMax is the yearly OW/AW ceiling; the others
                    // are capped monthly amounts: the month's ordinary wage plus the basic, the
                    // month's ordinary wage alone, and, for cycle E only, the basic alone.
                    double TotalMax = YtdBAL.GetCPFParameter(rowsSort, "OWAW", Termination_Date, Last_Payment_Date, TransCycle);//Get CPF Max Parameter
                    double OwWageWithEmp = YtdBAL.GetOWLIMIT(rowsSort, TransCycle, Convert.ToDouble(Total_Dat_EE) + Convert.ToDouble(Total_Dat_Emp), Termination_Date, Last_Payment_Date);
                    double CurrentOwWage = YtdBAL.GetOWLIMIT(rowsSort, TransCycle, Convert.ToDouble(Total_Dat_EE), Termination_Date, Last_Payment_Date);
                    double MSOAdd = 0;
                    if (TransCycle == "E") MSOAdd = YtdBAL.GetOWLIMIT(rowsSort, TransCycle, Convert.ToDouble(Total_Dat_Emp), Termination_Date, Last_Payment_Date);


                    // CpfDiff is the ceiling minus the projected yearly ordinary wage, and
                    // OwGrossWage is that projection. At year end or termination nothing is
                    // projected, and cycle B with no current ordinary wage uses OwWageWithEmp in
                    // place of CurrentOwWage. CPFOWiLimit stays 0 throughout.
                    if (rowsSort.Substring(4, 2) == "12" || (MthEndDate >= Termination_Date && Termination_Date.Year > 1900))
                    {
                        Total_Dat_Emp = 0;
                        if (TransCycle == "B" && Total_Dat_EE == decimal.Zero)
                        {
                            CpfDiff = TotalMax - (Convert.ToDouble(CpfOWWage) + OwWageWithEmp);
                            OwGrossWage = Convert.ToDouble(CpfOWWage) + OwWageWithEmp;
                        }
                        else
                        {
                            CpfDiff = TotalMax - (CPFOWiLimit + Convert.ToDouble(CpfOWWage) + CurrentOwWage);
                            OwGrossWage = CPFOWiLimit + Convert.ToDouble(CpfOWWage) + CurrentOwWage;
                        }

                    }
                    else
                    {
                        // For 2023 the projection adds, for each month after pweriod, the basic
                        // capped twice with that month's GetOWLIMIT; period 202309 sums 202310,
                        // 202311 and 202312. Months up to 9 get a leading zero to keep the yyyyMM
                        // form.
                        if (rowsSort.Substring(0, 4) == "2023")
                        {
                            AnewHistory = 0;
                            mthforMSofAdd = pweriod + 1;
                            while (!(mthforMSofAdd > 12))
                            {
                                if (mthforMSofAdd <= 9)
                                    cpfmaxPeriod = "20230" + mthforMSofAdd;
                                else
                                    cpfmaxPeriod = "2023" + mthforMSofAdd;



                                AddWage = Convert.ToDouble(Total_Dat_Emp);
                                AddWage = YtdBAL.GetOWLIMIT(cpfmaxPeriod, TransCycle,
                                                              AddWage, Termination_Date,
                                                              Last_Payment_Date);


                                AnewHistory +=
                                    YtdBAL.GetOWLIMIT(cpfmaxPeriod, TransCycle,
                                                       AddWage, Termination_Date,
                                                       Last_Payment_Date);

                                mthforMSofAdd++;
                            }
                            CpfDiff = TotalMax - (CPFOWiLimit + Convert.ToDouble(CpfOWWage) + CurrentOwWage + AnewHistory);
                            OwGrossWage = CPFOWiLimit + Convert.ToDouble(CpfOWWage) + CurrentOwWage + AnewHistory;
                        }
                        else
                        {
                            // Other years project (12 - pweriod) months of MSOAdd, which is
                            // nonzero only in cycle E: with pweriod 4 and MSOAdd 6000, 48000 is
                            // added.
                            CpfDiff = TotalMax - (CPFOWiLimit + Convert.ToDouble(CpfOWWage) + CurrentOwWage + (12 - pweriod) * MSOAdd);  //Cpf Differences
                            OwGrossWage = CPFOWiLimit + Convert.ToDouble(CpfOWWage) + CurrentOwWage + (12 - pweriod) * MSOAdd;
                        }
                    }



                    // With no ordinary wage this month, the AW figure is estimated by annualising
                    // the capped history: CpfOWWage 10000 plus MSOAdd 0 at pweriod 4 gives 10000 *
                    // 12 / 4 = 30000. Otherwise it is the history AW plus this month's AW.
                    if ((CPFOWiLimit + Convert.ToDouble(Total_Dat_EE) == 0))
                    {
                        AwGrossWage = FltRound((Convert.ToDouble(CpfOWWage) + MSOAdd) * 12 / pweriod, 2); //'Blank AW WAGE For New Emply
                    }
                    else
                    {
                        AwGrossWage = Convert.ToDouble(OtherAWord + CpfAWWage);
                    }

                    // The record is keyed by employee and the rowsSort period, and CPFMAX holds
                    // CpfDiff.
                    CPFMax cpfmax = new CPFMax();
                    cpfmax.EMP_NO = empno;
                    cpfmax.PERIOD = rowsSort;
                    cpfmax.CPFOWWAGE = OwGrossWage;
                    cpfmax.CPFAWWAGE = AwGrossWage;
                    cpfmax.EMP_NAME = Emp_Name;
                    cpfmax.CPFMAX = CpfDiff;

                    if (dataTableAw.Rows.Count == 0)
                    {
                        oCpfMax_DAL.Insert(cpfmax, this.dbconn);
                    }
                    else
                    {
                        oCpfMax_DAL.Update(cpfmax, this.dbconn);
                    }

                    // Remaining AW room is the CPF max less the AW actually paid in earlier
                    // periods, floored at zero; CpfDiff 20000 with 5000 already paid leaves 15000.
                    double cpfDiffAfterCal = cpfmax.CPFMAX - Convert.ToDouble(OtherAwPaid);

                    if (cpfDiffAfterCal < 0)
                        cpfDiffAfterCal = 0;



                    // AddAwWage stays 0, so AddCpfWage equals this month's additional wage.
                    double AddCpfWage;

                    // Calculate actual paid aw

                    AddCpfWage = (Convert.ToDouble(CpfAWWage) * 1) + (AddAwWage * 1);

                   
                    //If Approve Date is null or Date employee hired within the following period,
                    //only allow to pay the aw till sum of aw actual paid up to cpf max.


                    if ((FundLevy == "MPF" || FundLevy == "FIX"))
                    {

                    }
                    else
                    {
                        // IsmpfCw is always true, so for levies other than MPF and FIX a
                        // non-negative AW is cut to the remaining room: 20000 against 15000
                        // becomes 15000, and no room makes it 0. A negative amount, and any amount
                        // under MPF or FIX, passes unchanged.
                        if ((IsmpfCw) || (Hired_Date.Year == Int32.Parse(rowsSort.Substring(0, 4)) && AddCpfWage != 0))
                        {
                            if (AddCpfWage < 0)
                            {

                            }
                            else
                            {
                                if (cpfDiffAfterCal <= 0)
                                    AddCpfWage = 0;
                                else if (AddCpfWage > cpfDiffAfterCal * 1)
                                    AddCpfWage = cpfDiffAfterCal * 1;
                            }
                        }

                    }
                    // CPFOWWAGE receives the uncapped monthly ordinary wage and CPFAWWAGE the
                    // month's AW; ACTUAL_AW_PAID gets the capped amount unless IsAdjustCpfAwWage
                    // is set.
                    drYtd["CPFOWWAGE"] = Total_Dat_EE;
                    drYtd["CPFAWWAGE"] = CpfAWWage;
                    if(!IsAdjustCpfAwWage)
                         drYtd["ACTUAL_AW_PAID"] = AddCpfWage;
                        
                   

                    ytdValue = drYtd;
                }
            }
            else
            {
                ytdValue = drYtd;
            }


            return ytdValue;
        }

        /// <summary>
        /// Rounds half up at Decimals places: the value is scaled by IntPow10(Decimals), and its
        /// fractional part picks Math.Ceiling when 0.5 or more and Math.Floor otherwise, before the
        /// result is scaled back. Example: 1234.5678 at 2 places, with a factor of 100, becomes
        /// 123456.78; fraction 0.78 rounds up to 123457, giving 1234.57. Results inside the FLTZERO
        /// band become exactly 0.
        /// </summary>
        public double FltRound(double P, int Decimals)
        {
            long intPow;
            double num;
            double temp8;
            string StrR;
            long temp2;
            string strPattern = "0";

            if (Decimals > 0)
            {
                strPattern += ".";
                strPattern.PadRight(Decimals, '0');
            }

            intPow = IntPow10(Decimals);
            num = P * intPow;
            temp2 = Convert.ToInt64(Math.Floor(num));
            temp8 = num - temp2;

            temp8 = Convert.ToDouble(String.Format("{0:" + strPattern + "}", temp8));

            StrR = String.Format("{0:" + strPattern + "}", num);



            if (temp8 >= 0.5)
            {
                num = Math.Ceiling(Double.Parse(StrR));
            }
            else
            {
                num = Math.Floor(Double.Parse(StrR));
            }

            num = num / intPow;

            if (FltEqualZero(num)) num = 0;

            return num;
        }

        /// <summary>
        /// True when P lies strictly between -FLTZERO and FLTZERO.
        /// </summary>
        public bool FltEqualZero(double P)
        {
            return P > -FLTZERO && P < FLTZERO;
        }

        #region Dyapay History Recalculate Process
        /// <summary>
        /// Recalculates the stored YTD CPF rows of one employee and cycle between FROMPERIOD and
        /// TOPERIOD, all read from the first row of dt. finalytd is replaced by the loaded rows, so
        /// the caller sees the recalculated values. Returns an empty string on success, or a
        /// newline followed by the exception message on failure.
        /// </summary>
        string RunDynamicPayHistoryRecalcuate(DataTable dt, ref DataTable finalytd, AccessToken accesstoken,  bool IsAdjustAwWage=false)
        {
            if (this.dbconn == null) this.OpenDB(MiscBAL.initsqlserverDbToken(accesstoken));// initialize database
            string msg = "";
            DataTable dtSource = new DataTable();
            try
            {
                string fromperiod = dt.Rows[0]["FROMPERIOD"].ToString().Trim();
                string toperiod = dt.Rows[0]["TOPERIOD"].ToString().Trim();
                string cycle = dt.Rows[0]["CYCLE"].ToString().Trim();
                string empno = dt.Rows[0]["EMPCODE"].ToString().Trim();
                PHtrxDAL Phtrxdal = new PHtrxDAL();
                YTDEmployeeDAL ytddal = new YTDEmployeeDAL();

                finalytd = ytddal.LoadYtdByPeriodAndCycle(empno, fromperiod, toperiod, cycle, this.dbconn);
                DataRow drytd = finalytd.NewRow();
                if (finalytd != null && finalytd.Rows.Count > 0)
                {
                    // Each row's new values are written by ID before the next row is processed.
                    // GetYTDCPF reads the year's earlier YTD rows from the database, so a later
                    // period sees the recalculated earlier periods when rows come in period order.
                    for (int sa = 0; sa < finalytd.Rows.Count; sa++)
                    {
                        drytd = finalytd.Rows[sa];
                        string Period = drytd["PERIOD"].ToString();
                        // cycle is overwritten with the row's own CYCLE, so transactions load for
                        // the cycle actually stored on that row.
                        cycle = drytd["CYCLE"].ToString();
                        dtSource = Phtrxdal.LoadPhTrxByPeriodAndCycle(Period, cycle, empno, this.dbconn);


                        //original OWLIMIT and AWLIMIT calculation process 
                        if (drytd != null)
                        {
                            // IsRecalculate is passed as true, and IsAdjustAwWage keeps
                            // ACTUAL_AW_PAID at its stored value.
                            drytd = GetYTDCPF(dtSource, drytd,true,accesstoken,IsAdjustAwWage);
                           
                            // AcceptChanges only marks the row unchanged in finalytd; the database
                            // write is the explicit UpdateYtdByID below.
                            drytd.AcceptChanges();
                            Decimal OwCpfWage = Convert.ToDecimal(drytd["CPFOWWAGE"]);
                            Decimal AwCpfWage = Convert.ToDecimal(drytd["CPFAWWAGE"]);
                            Decimal ActualPaidAw = Convert.ToDecimal(drytd["ACTUAL_AW_PAID"]);
                            int YTDID = Convert.ToInt32(drytd["ID"]);
                            ytddal.UpdateYtdByID(YTDID, OwCpfWage, AwCpfWage, ActualPaidAw, this.dbconn);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return msg = msg + "\r\n" + ex.Message;
            }
            return string.Empty;
        }

        #endregion Dyapay History Recalculate Process
    }
}
