/*
 * Works out a yearly residence value for each selected employee and writes it back to IRDX8A,
 * along with a text trace of every step. GetResidentValue runs five queries through the shared
 * DbConn into named tables of its dataset. It then loops over the employee rows from IRDX8A and
 * looks up that employee's rows in each lookup table and in the caller's gross table. For each
 * employee it takes 10% of income less benefits and furniture, scales it by working days over
 * calendar days, caps it at the rent paid by the employer, subtracts any rent paid by the
 * employee, floors it and updates the row. The trace goes into the web session only after the loop
 * has updated every employee row.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Holds the last error text and the working SQL between the steps of GetResidentValue; each
    /// call overwrites sSQL, bResult and sCompanyCode, so nothing from a previous call is relied
    /// on.
    /// </summary>
    public class ResidentValue
    {
        /// <summary>
        /// Set from DbConn.ErrMsg whenever a query or an update fails, so callers read ErrMsg after
        /// a false return.
        /// </summary>
        private String sErrMsg;
        private Boolean _bResult;
        private String _sSQL;
        private String _SPERIODALL;
        private String _COMPANYCODE;
        private DataTable dtFurniture = new DataTable();


        public String ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        protected Boolean bResult
        {
            get { return _bResult; }
            set { _bResult = value; }
        }
        protected String sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }
        protected String sPeriodAll
        {
            get { return _SPERIODALL; }
            set { _SPERIODALL = value; }
        }
        protected String sCompanyCode
        {
            get { return _COMPANYCODE; }
            set { _COMPANYCODE = value; }
        }
        /// <summary>
        /// Returns false with ErrMsg set as soon as any query or row update fails, and otherwise
        /// returns true. dtGross must hold a row per processed employee keyed by EMP_NO, with
        /// EMP_NAME, the two rent columns, the fund, accrued, commission, pension, gratuity,
        /// entertainment, transport, other, profit, gross wage, bonus and director fee columns.
        /// When sReportType is "E" it must also have a column named "42".
        /// </summary>
        public Boolean GetResidentValue(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, CommonClass item, DataTable dtGross, string sReportType)
        {
            ResidentValueCalss dtResidentValue = new ResidentValueCalss();
            CommonAdapter oCommonAdapter = new CommonAdapter();
            sCompanyCode = item.sCompanyCode;
            // Empty unless rounding is on. It is placed directly before the parentheses of the SUM
            // in the furniture query, so an empty value leaves a plain parenthesised sum and
            // "FLOOR" turns it into FLOOR(SUM(A.F)). Example: a sum of 1234.56 gives 1234 with
            // rounding and 1234.56 without.
            string _Func = "";
            var sFullMessage = new StringBuilder();
            DataTable dtFurniture = new DataTable();
            DataTable dtNoBenefit = new DataTable();
            DataTable dtValueInKind = new DataTable();
            DataTable dtCalenderDay = new DataTable();
            DataTable dtMain = new DataTable();
            DataTable dtTotalAnually = new DataTable();
            DataRow[] rowFurniture = null;
            DataRow[] rowNobenefit = null;
            DataRow[] rowValueInKind = null;
            DataRow[] rowCalenderDay = null;
            DataRow[] rowGross = null;
            DataRow[] rowTotalAnually = null;

            if (item.bIsRound)
            {
                _Func = "FLOOR";
            }

            // Picks the employees to process: the IRDX8A rows of the year whose EMPCODE is in
            // sEmp2 and not in sIR8A_Adj_EmpList. Each value sits inside one pair of quotes, so a
            // list of several codes must already carry the inner separators; for example A01','A02
            // gives IN ('A01','A02'). Each returned row drives one pass of the loop below and
            // supplies NO_OF_DAY, YEAR and REC_ID for it.
            sSQL = "SELECT EMPCODE EMP_NO,[YEAR],NO_OF_DAY,REC_ID FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE IN ('" + item.sEmp2 + "') AND EMPCODE NOT IN ('" + item.sIR8A_Adj_EmpList + "')";

            // Each OpenTable call loads its result into DbConn.dbDataSet under the given name. The
            // table is only taken over when it has rows, so an empty result leaves the local empty
            // DataTable in place; for this main table that means the loop does nothing and the
            // method returns true with an empty trace.
            bResult = DbConn.OpenTable(sSQL, true, "dt_MainRv");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dt_MainRv"] != null && DbConn.dbDataSet.Tables["dt_MainRv"].Rows.Count > 0)
                {
                    dtMain = DbConn.dbDataSet.Tables["dt_MainRv"];
                }
            }

            // For each employee with IR8AREC rows in the year, adds up the TOTAL of the REC_ID 'O'
            // records for every listed code. ISNULL turns a code with no rows into 0, so a missing
            // code adds nothing instead of making the whole sum NULL. The column is named F to
            // line up with the F of the next query.
            string sBuilding = "SELECT  I.EMPCODE EMP_NO,\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='A-1' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='B-1' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='B-2' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='C-1' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='C-2' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='C-3' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-1' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-2' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-3' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-4' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='D-5' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-1' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-2' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-3' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-4' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='E-5' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='F-1' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='F-2' AND [YEAR]='" + item.sYear + "'),0)+\n" +
                            "ISNULL((SELECT SUM(TOTAL) FROM IR8AREC R WHERE R.EMPCODE=I.EMPCODE AND REC_ID='O' AND CODE='G-1' AND [YEAR]='" + item.sYear + "'),0)AS F\n" +
                             " FROM IR8AREC I\n" +
                             " WHERE I.[YEAR] = '" + item.sYear + "' AND I.EMPCODE IN ('" + item.sEmp2 + "') GROUP BY I.EMPCODE";

            // For each IRDX8A row of the year, adds ten amount columns with NULL read as 0, again
            // exposed as F.
            string sVehicle = "SELECT I.EMPCODE EMP_NO,\n" +
                            "ISNULL(I.PUBLICUTILITIES,0)+\n" +
                            "ISNULL(I.TEL,0)+\n" +
                            "ISNULL(I.PAGER,0)+\n" +
                            "ISNULL(I.SUITCASE,0)+\n" +
                            "ISNULL(I.GOLFBAG,0)+\n" +
                            "ISNULL(I.CAMERA,0)+\n" +
                            "ISNULL(I.SERVANT,0)+\n" +
                            "ISNULL(I.DRIVER,0)+\n" +
                            "ISNULL(I.UPKEEP,0)+\n" +
                            "ISNULL(I.TOTAL_BENEFIT,0) AS F\n" +
                            " FROM  IRDX8A I\n" +
                            " WHERE I.[YEAR] = '" + item.sYear + "' AND I.EMPCODE IN ('" + item.sEmp2 + "')";

            // The outer query groups the rows of both parts by EMP_NO and sums F into FURNITURE.
            // This becomes dFurniture in the loop, which is deducted before the 10% step.
            sSQL = "SELECT A.EMP_NO," + _Func + "(SUM(A.F)) FURNITURE FROM(  " + sBuilding + "\n" +
                "\n" +
                "UNION\n" +
                "\n" +
                sVehicle + " )A GROUP BY A.EMP_NO";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Furniture");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dt_Furniture"] != null && DbConn.dbDataSet.Tables["dt_Furniture"].Rows.Count > 0)
                {
                    dtFurniture = DbConn.dbDataSet.Tables["dt_Furniture"];
                }
            }


            // BENEFIT is the sum of the seven columns returned before it, each NULL read as 0. The
            // parts are returned as well because the trace prints each one next to the total.
            sSQL = "\n SELECT I.EMPCODE,\n" +
                        "ISNULL(I.HOTEL_ACCOMMODATION,0)HOTEL_ACCOMMODATION,\n" +
                        "ISNULL(I.HOTEL_AMT,0)HOTEL_AMT,\n" +
                        " ISNULL(I.VALUESELF,0)VALUESELF,\n" +
                        " ISNULL(I.VALUE8TO20YEAROLD,0)VALUE8TO20YEAROLD,\n" +
                        " ISNULL(I.VALUE3TO7YEAROLD,0)VALUE3TO7YEAROLD,\n" +
                        " ISNULL(I.VALUEL3YEAROLD,0)VALUEL3YEAROLD,\n" +
                        " ISNULL(I.SecPctBASE_SALARY,0)SecPctBASE_SALARY,\n" +
                        "ISNULL(I.VALUESELF,0)+\n" +
                        "ISNULL(I.VALUE8TO20YEAROLD,0)+\n" +
                        "ISNULL(I.VALUE3TO7YEAROLD,0)+\n" +
                        "ISNULL(I.VALUEL3YEAROLD,0)+\n" +
                        "ISNULL(I.SecPctBASE_SALARY,0)+\n" +
                        "ISNULL(I.HOTEL_AMT,0)+\n" +
                        "ISNULL(I.HOTEL_ACCOMMODATION,0) AS BENEFIT\n" +
                        " FROM  IRDX8A I\n" +
                        " WHERE I.[YEAR] = '" + item.sYear + "' AND I.EMPCODE IN ('" + item.sEmp2 + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_nbenefit");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dt_nbenefit"] != null && DbConn.dbDataSet.Tables["dt_nbenefit"].Rows.Count > 0)
                {
                    dtNoBenefit = DbConn.dbDataSet.Tables["dt_nbenefit"];
                }
            }

            // VALINKIND is the sum of all eighteen columns returned before it, with NULL read as
            // 0. It goes into dTotal and so raises the income the 10% is taken from; the separate
            // columns only feed the trace.
            sSQL = " SELECT I.EMPCODE,\n" +
                         "ISNULL(I.VALUESELF,0)VALUESELF,\n" +
                         "ISNULL(I.VALUE8TO20YEAROLD,0)VALUE8TO20YEAROLD,\n" +
                         "ISNULL(I.VALUE3TO7YEAROLD,0)VALUE3TO7YEAROLD,\n" +
                         "ISNULL(I.VALUEL3YEAROLD,0)VALUEL3YEAROLD,\n" +
                         "ISNULL(I.SecPctBASE_SALARY,0)SecPctBASE_SALARY,\n" +
                         "ISNULL(I.HOTEL_ACCOMMODATION,0)HOTEL_ACCOMMODATION,\n" +
                         "ISNULL(I.HOTEL_AMT,0)HOTEL_AMT,\n" +
                         "ISNULL(I.COST_OF_HOME,0)COST_OF_HOME,\n" +
                         "ISNULL(I.INTEREST_PAYMENT,0)INTEREST_PAYMENT,\n" +
                         "ISNULL(I.LIFE_INSURANCE,0)LIFE_INSURANCE,\n" +
                         "ISNULL(I.FREE_HOLIDAY,0)FREE_HOLIDAY,\n" +
                         "ISNULL(I.EDUCATIOANL_EXPENSE,0)EDUCATIOANL_EXPENSE,\n" +
                         "ISNULL(I.NON_MONETORY_AWARD,0)NON_MONETORY_AWARD,\n" +
                         "ISNULL(I.CLUD_FEE,0)CLUD_FEE,\n" +
                         "ISNULL(I.ASSET_GAIN,0)ASSET_GAIN,\n" +
                         "ISNULL(I.VEHICLE_COST,0)VEHICLE_COST,\n" +
                         "ISNULL(I.CAR_BENEFIT1,0)CAR_BENEFIT1,\n" +
                         "ISNULL(I.OTHER_BENEFIT1,0)OTHER_BENEFIT1,\n" +
                        "+ISNULL(I.VALUESELF,0)\n" +
                                        "+ISNULL(I.VALUE8TO20YEAROLD,0)\n" +
                                        "+ISNULL(I.VALUE3TO7YEAROLD,0)\n" +
                                        "+ISNULL(I.VALUEL3YEAROLD,0)\n" +
                                        "+ISNULL(I.SecPctBASE_SALARY,0)\n" +
                                        "+ISNULL(I.HOTEL_ACCOMMODATION,0)\n" +
                                        "+ISNULL(I.HOTEL_AMT,0)\n" +
                                        "+ISNULL(I.COST_OF_HOME,0)\n" +
                                        "+ISNULL(I.INTEREST_PAYMENT,0)\n" +
                                        "+ISNULL(I.LIFE_INSURANCE,0)\n" +
                                        "+ISNULL(I.FREE_HOLIDAY,0)\n" +
                                        "+ISNULL(I.EDUCATIOANL_EXPENSE,0)\n" +
                                        "+ISNULL(I.NON_MONETORY_AWARD,0)\n" +
                                        "+ISNULL(I.CLUD_FEE,0)\n" +
                                        "+ISNULL(I.ASSET_GAIN,0)\n" +
                                        "+ISNULL(I.VEHICLE_COST,0)\n" +
                                        "+ISNULL(I.CAR_BENEFIT1,0)\n" +
                                        "+ISNULL(I.OTHER_BENEFIT1,0) AS VALINKIND\n" +
                        " FROM  IRDX8A I\n" +
                        " WHERE I.[YEAR] = '" + item.sYear + "' AND I.EMPCODE IN ('" + item.sEmp2 + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_VALINKIND");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dt_VALINKIND"] != null && DbConn.dbDataSet.Tables["dt_VALINKIND"].Rows.Count > 0)
                {
                    dtValueInKind = DbConn.dbDataSet.Tables["dt_VALINKIND"];
                }
            }

            // CALENDARDAY counts the days from the first day of item.sYear to TERMINATION_DATE,
            // both ends included: a termination on the 40th day of the year gives DATEDIFF 39,
            // plus 1, so 40. When the CASE does not match it is 0, and the loop then falls back to
            // CommonAdapter.CalendarDays.
            sSQL = " SELECT EMP_NO, CASE WHEN TERMINATION_DATE <> NULL OR TERMINATION_DATE <> '1900-01-01' THEN \n" +
                    " ((SELECT DATEDIFF(DAY,CONVERT(VARCHAR,'" + item.sYear + "-01-01',103),TERMINATION_DATE))+1)\n" +
                    " ELSE 0 END  CALENDARDAY FROM EMPLOYEE WHERE EMP_NO IN ('" + item.sEmp2 + "') ";

            bResult = DbConn.OpenTable(sSQL, true, "dt_nCalendarDay");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dt_nCalendarDay"] != null && DbConn.dbDataSet.Tables["dt_nCalendarDay"].Rows.Count > 0)
                {
                    dtCalenderDay = DbConn.dbDataSet.Tables["dt_nCalendarDay"];
                }
                // dtDetail_4_41 is not loaded by this method; it is read from whatever
                // DbConn.dbDataSet already holds. For report type "E" it must therefore be there
                // before the call, with EMP_NO and the columns "40" and "41".
                if (DbConn.dbDataSet.Tables["dtDetail_4_41"] != null && DbConn.dbDataSet.Tables["dtDetail_4_41"].Rows.Count > 0)
                {
                    dtTotalAnually = DbConn.dbDataSet.Tables["dtDetail_4_41"];
                }
            }
            int i = 0;
            // One pass per employee row from the main query. Every lookup below is keyed on that
            // row's EMP_NO, matched against EMPCODE in the two IRDX8A benefit tables.
            foreach (DataRow row in dtMain.Rows)
            {
                double dFund = 0, dVariance = 0, dAccrued = 0;
                rowFurniture = dtFurniture.Select("EMP_NO='" + row["EMP_NO"].ToString() + "'");
                rowNobenefit = dtNoBenefit.Select("EMPCODE='" + row["EMP_NO"].ToString() + "'");
                rowValueInKind = dtValueInKind.Select("EMPCODE='" + row["EMP_NO"].ToString() + "'");
                rowCalenderDay = dtCalenderDay.Select("EMP_NO='" + row["EMP_NO"].ToString() + "'");
                rowGross = dtGross.Select("EMP_NO='" + row["EMP_NO"].ToString() + "'");
                // A new result object per employee, so no figure from the previous employee
                // carries over.
                dtResidentValue = new ResidentValueCalss();
                // Only report type "E" takes the fund and accrued amounts from dtDetail_4_41;
                // other report types take them from dtGross.
                if (sReportType == "E")
                {
                    rowTotalAnually = dtTotalAnually.Select("EMP_NO='" + row["EMP_NO"].ToString() + "'");
                }

                if (rowNobenefit != null)
                {
                    // When more than one benefit row matches, the second one supplies dBenefit;
                    // with a single row the first one does.
                    if (rowNobenefit.Length > 1)
                        dtResidentValue.dBenefit = Convert.ToDouble(rowNobenefit[1]["BENEFIT"]);
                    else
                        dtResidentValue.dBenefit = Convert.ToDouble(rowNobenefit[0]["BENEFIT"]);
                }

                if (rowValueInKind != null)
                {
                    dtResidentValue.dValueInKind = Convert.ToDouble(rowValueInKind[0]["VALINKIND"]);
                }

                if (rowCalenderDay != null)
                {
                    // A value of 0 from the calendar-day query is replaced by what
                    // CommonAdapter.CalendarDays returns for the year. That count is the divisor
                    // in the day ratio further down.
                    dtResidentValue.nCalendarDay = Convert.ToInt16(rowCalenderDay[0]["CALENDARDAY"]);
                    if (dtResidentValue.nCalendarDay == 0) dtResidentValue.nCalendarDay = CommonAdapter.CalendarDays(item.sYear);
                }

                // An empty or zero NO_OF_DAY makes working days equal to calendar days, so the day
                // ratio is 1. Example: NO_OF_DAY 0 with 365 calendar days gives 365/365.
                if (string.IsNullOrEmpty(row["NO_OF_DAY"].ToString()) || row["NO_OF_DAY"].ToString().Trim() == "0")
                {
                    dtResidentValue.nWorkingDay = dtResidentValue.nCalendarDay;
                }
                else
                {
                    dtResidentValue.nWorkingDay = Convert.ToInt16(row["NO_OF_DAY"]);
                }
                if (rowGross != null)
                {
                    if (rowGross[0]["PROFIT"].ToString() == string.Empty) rowGross[0]["PROFIT"] = 0;

                    dtResidentValue.dRentPaidByEmployer = Convert.ToDouble(rowGross[0]["AV_RENT_EMPLOYER"]);
                    dtResidentValue.dRentPaidByEmployee = Convert.ToDouble(rowGross[0]["AV_RENT_EMPLOYEE"]);

                    // For report type "E", the variance comes from dtGross column "42", and fund
                    // and accrued come from dtDetail_4_41 columns "41" and "40". Otherwise all
                    // three come from named dtGross columns.
                    if (sReportType == "E")
                    {
                        dVariance = Convert.ToDouble(rowGross[0]["42"]);
                        dFund = Convert.ToDouble(rowTotalAnually[0]["41"]);
                        dAccrued = Convert.ToDouble(rowTotalAnually[0]["40"]);
                    }
                    else
                    {
                        dVariance = Convert.ToDouble(rowGross[0]["EREXCESSVOL"]);
                        dFund = Convert.ToDouble(rowGross[0]["FUND_PAID_EMPLOYER"]);
                        dAccrued = Convert.ToDouble(rowGross[0]["ACCRUED_2"]);
                    }
                    // Example: fund 2000, accrued 0, commission 5000, pension, gratuity,
                    // entertainment, transport and other 0, value in kind 3000, profit 0 and
                    // variance 1000 give a dTotal of 11000.
                    dtResidentValue.dTotal = dFund + dAccrued + Convert.ToDouble(rowGross[0]["COMMISSIONAMT"]) +
                        Convert.ToDouble(rowGross[0]["PENSIONAMT"]) + Convert.ToDouble(rowGross[0]["GRATUITY_AMT"]) +
                        Convert.ToDouble(rowGross[0]["ENTERAMT"]) + Convert.ToDouble(rowGross[0]["TRANSAMT"]) + Convert.ToDouble(rowGross[0]["OTHERAMT"]) +
                        dtResidentValue.dValueInKind + Convert.ToDouble(rowGross[0]["PROFIT"]) + dVariance;
                    dtResidentValue.dGrossWage = Convert.ToDouble(rowGross[0]["GROSSWAGE"]);
                    dtResidentValue.dBonus = Convert.ToDouble(rowGross[0]["BONUS"]);
                    dtResidentValue.dDirectorFee = Convert.ToDouble(rowGross[0]["DIRECTORFEE"]);
                }
                if (rowFurniture != null)
                {
                    dtResidentValue.dFurniture = Convert.ToDouble(rowFurniture[0]["FURNITURE"]);
                }
                // Each employee's trace opens with the EMP_NAME from dtGross, followed by the
                // rent, benefit and working-day lines. These lines are written before the
                // residence value is worked out.
                sFullMessage.Append("Employee : " + row["EMP_NO"].ToString().Trim() + " Name : " + rowGross[0]["EMP_NAME"].ToString().Trim()); sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append("Rent Paid by Employer : " + Math.Round(dtResidentValue.dRentPaidByEmployer, 2).ToString()); 
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append("Rent Paid by Employee : " + Math.Round(dtResidentValue.dRentPaidByEmployee, 2).ToString().Trim());
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append("Benefit = HotelAccomodation[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["HOTEL_ACCOMMODATION"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("HotelAmount[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["HOTEL_AMT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Benefit = SelfWifeChildOver20[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["VALUESELF"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Child8To20[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["VALUE8TO20YEAROLD"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Child3To7[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["VALUE3TO7YEAROLD"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("ChildUnder3[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["VALUEL3YEAROLD"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Plus2%Basic[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["SecPctBASE_SALARY"]), 2).ToString().Trim() + "] = " + Math.Round(dtResidentValue.dBenefit, 2).ToString());
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append("WorkDay : " + dtResidentValue.nWorkingDay.ToString());
                sFullMessage.Append(Environment.NewLine);

                // Takes 10% of income less benefit and furniture. Example: total 11000 + gross
                // wage 60000 - benefit 5000 + bonus 10000 + director fee 0 - furniture 3000 =
                // 73000, divided by 100 and multiplied by 10 gives 7300.
                dtResidentValue.dResident1 = ((dtResidentValue.dTotal + dtResidentValue.dGrossWage - dtResidentValue.dBenefit +
                    dtResidentValue.dBonus + dtResidentValue.dDirectorFee - dtResidentValue.dFurniture) / 100) * 10;

                sFullMessage.Append("Residence = (Total [" + Math.Round(dtResidentValue.dTotal, 2).ToString().Trim() + "] + ");
                sFullMessage.Append("GrossWage [" + Math.Round(dtResidentValue.dGrossWage).ToString().Trim() + "] - Benefit [" 
                    + Math.Round(dtResidentValue.dBenefit).ToString().Trim() + "] + ");
                sFullMessage.Append("DirectorFee [" + Math.Round(dtResidentValue.dDirectorFee).ToString().Trim() + "] - Furniture [" 
                    + Math.Round(dtResidentValue.dFurniture).ToString().Trim() + "]) * 10% = " + Math.Round(dtResidentValue.dResident1, 2).ToString());
                sFullMessage.Append(Environment.NewLine);
                // Scales the 10% figure by working days over calendar days. Example: 7300 * 183 /
                // 365 = 3660.
                dtResidentValue.dResident2 = ((dtResidentValue.dResident1 * dtResidentValue.nWorkingDay) / dtResidentValue.nCalendarDay);

                sFullMessage.Append("Resident = Residence[" + Math.Round(dtResidentValue.dResident1, 2).ToString().Trim() + "] * NoOfDays["
                    + dtResidentValue.nWorkingDay.ToString() + "] / WorkDay [" + dtResidentValue.nCalendarDay.ToString() + "] = " + Math.Round(dtResidentValue.dResident2, 2).ToString("#.##"));
                sFullMessage.Append(Environment.NewLine);
                // Example: 3660 + 10% of furniture 3000 = 3960. This sum goes into the trace line
                // that follows, and the comparison below then assigns dResidentValue afresh.
                dtResidentValue.dResidentValue = dtResidentValue.dResident2 + ((dtResidentValue.dFurniture / 100) * 10);

                sFullMessage.Append("ResidenceValue = Residence[" + Math.Round(dtResidentValue.dResident2, 2).ToString().Trim() + "] + (Furniture[" 
                    + Math.Round(dtResidentValue.dFurniture, 2).ToString().Trim() + "]* 10% ) = " + Math.Round(dtResidentValue.dResidentValue, 2).ToString().Trim());
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append(Environment.NewLine);

                // Keeps the smaller of the scaled figure and the rent paid by the employer; on a
                // tie the employer's rent is taken, which is the same amount. Example: 3660
                // against a rent of 5000 keeps 3660, and against a rent of 3000 keeps 3000.
                if (dtResidentValue.dResident2 < dtResidentValue.dRentPaidByEmployer)
                {
                    dtResidentValue.dResidentValue = dtResidentValue.dResident2;
                    sFullMessage.Append("If Residence Value < Rent Paid by Employer --> ResidenceValue = Residence[" + Math.Round(dtResidentValue.dResident2, 2).ToString("#.##").Trim() + "]");
                }
                else
                {
                    dtResidentValue.dResidentValue = dtResidentValue.dRentPaidByEmployer;
                    sFullMessage.Append("If Residence Value > Rent Paid by Employer --> ResidenceValue = Rent Paid by Employer[" + Math.Round(dtResidentValue.dRentPaidByEmployer, 2).ToString("#.##").Trim() + "]");
                }
                // Rent paid by the employee is only subtracted when both it and the current value
                // are above zero. Example: 3660 - 1200 = 2460. When the employee's rent is larger,
                // the result is negative: 1000 - 1500 = -500.
                if (dtResidentValue.dRentPaidByEmployee > 0 && dtResidentValue.dResidentValue > 0)
                {
                    sFullMessage.Append(Environment.NewLine);
                    sFullMessage.Append(Environment.NewLine);
                    dtResidentValue.dResidentValue = dtResidentValue.dResidentValue - dtResidentValue.dRentPaidByEmployee;
                    sFullMessage.Append("If Rent Paid by Employee > 0 --> ResidenceValue = (ResidenceValue - Rent Paid by Employee)[" + Math.Round(dtResidentValue.dResidentValue, 2).ToString().Trim() + "]");
                }

                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append(Environment.NewLine);
                // This value-in-kind trace reads the child, hotel and SecPctBASE_SALARY parts from
                // the benefit row and the rest from the value-in-kind row. It is text only and
                // changes no figure.
                sFullMessage.Append("ValueInKind = \t");
                sFullMessage.Append("Child8To20[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["VALUE8TO20YEAROLD"]), 2).ToString("#.##").Trim() + "] + ");
                sFullMessage.Append("Child3To7[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["VALUE3TO7YEAROLD"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("HotelAccomodation[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["HOTEL_ACCOMMODATION"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("HotelAmount[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["HOTEL_AMT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("ChildUnder3[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["VALUEL3YEAROLD"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Plus2%Basic[" + Math.Round(Convert.ToDouble(rowNobenefit[0]["SecPctBASE_SALARY"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append("\t\tCostOfHome[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["COST_OF_HOME"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("InterestPayment[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["INTEREST_PAYMENT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("LifeInsurance[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["LIFE_INSURANCE"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("FreeHoliday[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["FREE_HOLIDAY"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("EducationExpenses[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["EDUCATIOANL_EXPENSE"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append("\t\tNonMonetaryAward[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["NON_MONETORY_AWARD"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("ClubFee[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["CLUD_FEE"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("AssetGain[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["ASSET_GAIN"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("VehicleCost[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["VEHICLE_COST"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("CarBenefit[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["CAR_BENEFIT1"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append("\t\tOtherBenefit[" + Math.Round(Convert.ToDouble(rowValueInKind[0]["OTHER_BENEFIT1"]), 2).ToString().Trim() + "]=" + Math.Round(dtResidentValue.dValueInKind, 2).ToString().Trim());
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append(Environment.NewLine);
                // Repeats the dTotal terms in the same order, with a fixed Retirement[0] entry
                // that adds nothing to the total.
                sFullMessage.Append("Total = \tFundPaidEmployer[" + Math.Round(dFund, 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Accrued[" + Math.Round(dAccrued, 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Commission[" + Math.Round(Convert.ToDouble(rowGross[0]["COMMISSIONAMT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Pension[" + Math.Round(Convert.ToDouble(rowGross[0]["PENSIONAMT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Gratuity[" + Math.Round(Convert.ToDouble(rowGross[0]["GRATUITY_AMT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Retirement[0] +");
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append("\t\tEntertainment[" + Math.Round(Convert.ToDouble(rowGross[0]["ENTERAMT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Transport[" + Math.Round(Convert.ToDouble(rowGross[0]["TRANSAMT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Others[" + Math.Round(Convert.ToDouble(rowGross[0]["OTHERAMT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("ValueInKind[" + Math.Round(dtResidentValue.dValueInKind, 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Profit[" + Math.Round(Convert.ToDouble(rowGross[0]["PROFIT"]), 2).ToString().Trim() + "] + ");
                sFullMessage.Append("Variance[" + Math.Round(dVariance, 2).ToString().Trim() + "] = " + Math.Round(dtResidentValue.dTotal, 2).ToString());
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append("--------------------------------------------------------------------------------------------------------------------");
                sFullMessage.Append(Environment.NewLine);
                sFullMessage.Append(Environment.NewLine);
                // sColumnItem receives RESIDENCE_VALUE and REC_ID, and sCondition receives EMPCODE
                // and YEAR, all taken from the current main row. Both are handed to
                // CommonAdapter.UpdateTable for the IRDX8A table.
                Dictionary<string, object> sColumnItem = new Dictionary<string, object>();
                Dictionary<string, object> sCondition = new Dictionary<string, object>();

                // Round it down to 0 decimal, in favour of the employees.
                dtResidentValue.dResidentValue = Math.Floor(dtResidentValue.dResidentValue);
                // The floored value is the one stored. Math.Floor moves toward negative infinity,
                // so 2460.9 becomes 2460 and -340.5 becomes -341.
                sColumnItem.Add("RESIDENCE_VALUE", dtResidentValue.dResidentValue);

                sCondition.Add("EMPCODE", row["EMP_NO"].ToString());
                sCondition.Add("YEAR", row["YEAR"].ToString());
                sColumnItem.Add("REC_ID", row["REC_ID"].ToString());

                // A failed update stops processing at this employee and returns false, and the
                // trace built so far is not put into the session.
                bResult = oCommonAdapter.UpdateTable(ref DbConn, true, "IRDX8A", sColumnItem, sCondition, "", "", "", "");
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return false;
                }

                i++;
            }
            // The StringBuilder itself, not a string, is stored under "sb_residence_value" and
            // replaces any earlier trace. This needs HttpContext.Current, so the method expects to
            // run inside a web request.
            HttpContext.Current.Session["sb_residence_value"]=sFullMessage;
            // After a full loop this is the result of the last update, which is true. With no
            // employee rows it is the result of the last OpenTable call, which is also true.
            return bResult;
        }
    }
}
