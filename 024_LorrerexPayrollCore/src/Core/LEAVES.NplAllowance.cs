using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    using System;
    using System.Data;
    using Lorrerex.PayrollScript.Core;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.DAL;

    public partial class LEAVES
    {
        /// <summary>
        /// Creates or updates the pay line for sLeaveCode for the current EMPCODE, PERIOD and
        /// CYCLE, storing RATE, FREQUENCY and AMT_EE = rate × frequency. IsAllowMap chooses how the
        /// line number NO is found: "1" uses ino, "Y" reuses the number of a line with the same
        /// code and rate, and any other value derives a new number. OT_TYPE is used only on the
        /// CHEERS UNAUTHLATE/R path.
        /// </summary>
        private void InsertNPLAllowance(string sLeaveCode, string sNPLCode, double dRate, double dFrequency,
            string IsAllowMap = null, int ino = 0, string OT_TYPE = null)
        {
            // The script evaluator in the shared SM field is built for each call, so the
            // GetValueFromFormulaCode calls below run on the current connection and transaction.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW TablePayMask = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            AllowanceDAL Allowance = new AllowanceDAL();
            Allowance oAllowance = new Allowance();

            // Captures the currency code at entry; the multi-currency block later uses it as the
            // source currency (SCURR_CODE).
            string sFCurrCode = FCURR_CODE;
            bool bIsAutoDedect = false;
            _E_SETUP0 ATableESS0 = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            // The ePayroll / auto_deduct_infantleave setup value "1" turns on auto-deduct. It only
            // changes how the infant-care codes are rounded and whether they keep their stored
            // frequency; when the setting is missing it stays off.
            if (ATableESS0.LoadByKey("ePayroll", "auto_deduct_infantleave"))
                bIsAutoDedect = ATableESS0.VALUE.Trim() == "1" ? true : false;
            // Nothing is written when the frequency is zero, unless the code is ALENCASH, PHENCASH
            // or UNAUTHLATE/R, which are processed even with a zero frequency.
            if (dFrequency != 0 || sLeaveCode == "ALENCASH" || sLeaveCode == "PHENCASH" || sLeaveCode == "UNAUTHLATE/R")
            {
                // Used as the line number when no other rule sets one.
                int iMaxNo = -993;
                // An NPL code of "ABSENT" (checked trimmed and case-insensitively) replaces the
                // leave code, so the line is booked under ABSENT.
                if (!string.IsNullOrEmpty(sNPLCode) && sNPLCode.Trim().ToUpper() == "ABSENT")
                    sLeaveCode = sNPLCode.Trim().ToUpper();
                if (sLeaveCode == string.Empty) sLeaveCode = sNPLCode;
                oAllowance.Code = sLeaveCode;
                oAllowance.Period.Value = PERIOD;
                DbConnect dbConnect = new DbConnect();
                dbConnect.dbConn = CONNECTIONS;
                dbConnect.dbTrans = TRANSACTIONS;
                // Looks up the allowance master for this code in the year of PERIOD; the result
                // also decides later whether DESCR takes the master description or the bare code.
                bool Exist = Allowance.LoadDescriptionByCodeAndYear(ref oAllowance, dbConnect);

                // When no master record exists, a new one is created with default flags and the
                // employee's country. The infant-care and other-no-pay codes override the
                // description and fund: the L and O variants get fund "A" and the rest get "O".
                // The insert is then recorded in the audit table as a SYSTEM operation.
                if (!(Exist))
                {
                    oAllowance.Desc =
                        sNPLCode == "NPL" || sNPLCode == "NPLHOUR" ? "NO PAY LEAVE DEDUCTION" : sNPLCode;
                    oAllowance.Fund = "O";
                    oAllowance.Tax = "1";
                    oAllowance.OT = "F";
                    oAllowance.NSP = "F";
                    oAllowance.NPL = "F";
                    oAllowance.GRP = "F";
                    if (COUNTRY == "SINGAPORE")
                        oAllowance.Country.Name = "SG";
                    if (COUNTRY == "MALAYSIA")
                        oAllowance.Country.Name = "MY";
                    if (COUNTRY == "INDONESIA")
                        oAllowance.Country.Name = "ID";
                    if (sLeaveCode == "&INFANT")
                    {
                        oAllowance.Desc = "INFANT CARE - C";
                        oAllowance.Fund = "O";
                    }
                    else if (sLeaveCode == "&INFANTL")
                    {
                        oAllowance.Desc = "INFANT CARE - L";
                        oAllowance.Fund = "A";
                    }
                    else if (sLeaveCode == "&INFANTN")
                    {
                        oAllowance.Desc = "INFANT CARE - N";
                        oAllowance.Fund = "O";
                    }
                    else if (sLeaveCode == "&INFANTO")
                    {
                        oAllowance.Desc = "INFANT CARE - O";
                        oAllowance.Fund = "A";
                    }
                    else if (sLeaveCode == "$DEDINF")
                    {
                        oAllowance.Desc = "INFANT CARE LEAVE DEDUCTION";
                        oAllowance.Fund = "O";
                    }
                    if (sLeaveCode == "&OTHNPL")
                    {
                        oAllowance.Desc = "OTHER NO PAY LEAVE - C";
                        oAllowance.Fund = "O";
                    }
                    else if (sLeaveCode == "&OTHNPL_L")
                    {
                        oAllowance.Desc = "OTHER NO PAY LEAVE - L";
                        oAllowance.Fund = "A";
                    }
                    else if (sLeaveCode == "&OTHNPL_N")
                    {
                        oAllowance.Desc = "OTHER NO PAY LEAVE - N";
                        oAllowance.Fund = "O";
                    }
                    else if (sLeaveCode == "&OTHNPL_O")
                    {
                        oAllowance.Desc = "OTHER NO PAY LEAVE - O";
                        oAllowance.Fund = "A";
                    }
                    else if (sLeaveCode == "$DEDOTHNPL")
                    {
                        oAllowance.Desc = "OTHER NO PAY LEAVE DEDUCTION";
                        oAllowance.Fund = "O";
                    }
                    Allowance.Insert(oAllowance,dbConnect);

                    AuditDAL oAudit = new AuditDAL();
                    Audit oAuditBO = new Audit();
                    oAuditBO.TableName = "ALLOWNCE";
                    oAuditBO.FieldName = "ALLOW_CODE";
                    oAuditBO.NewValue = sLeaveCode;
                    oAuditBO.User.UserID = "SYSTEM";
                    oAuditBO.TranStamp = DateTime.Now;
                    oAuditBO.Operation = "INSERT";
                    oAuditBO.Description = "SYSTEM CREATED ALLOWANCE";
                    oAuditBO.Otherdesciption = "SYSTEM CREATED ALLOWANCE";
                    oAuditBO.Period.Value = PERIOD;
                    oAuditBO.Cycle.Code = CYCLE;
                    oAudit.InsertWithEmpNo(oAuditBO, dbConnect, false);
                }

                // For hourly allowances the rate is turned into a per-hour rate. For example, a
                // rate of 80 with WORKINGHOURS 8 becomes 10.
                if (oAllowance.FactorUnit == "H")
                    dRate = dRate / WORKINGHOURS;

                // Empties the rows kept from any earlier load, so the next load starts from an
                // empty row set.
                if (TablePayMask.RowCount > 0) TablePayMask.ClearDataSet();

                // The other-no-pay codes (&OTHNPL* and $DEDOTHNPL) are never rounded here. The
                // infant-care codes skip rounding only when auto-deduct is on. Every other code is
                // rounded to DECIMALP places.
                if (bIsAutoDedect)
                {
                    if (sLeaveCode == "$DEDINF" || sLeaveCode == "&INFANT" || sLeaveCode == "&INFANTL" ||
                        sLeaveCode == "&INFANTN" || sLeaveCode == "&INFANTO")
                    {
                    }
                    else if (sLeaveCode != "$DEDOTHNPL" && sLeaveCode != "&OTHNPL" && sLeaveCode != "&OTHNPL_L" &&
                             sLeaveCode != "&OTHNPL_N" && sLeaveCode != "&OTHNPL_O")
                    {
                        dRate = lib.FltRound(lib.FltRound(dRate, DECIMALP), DECIMALP);
                    }
                }
                else
                {
                    if (sLeaveCode != "$DEDOTHNPL" && sLeaveCode != "&OTHNPL" && sLeaveCode != "&OTHNPL_L" &&
                        sLeaveCode != "&OTHNPL_N" && sLeaveCode != "&OTHNPL_O")
                    {
                        dRate = lib.FltRound(lib.FltRound(dRate, DECIMALP), DECIMALP);
                    }
                }

                // The CHEERS UNAUTHLATE/R line keeps the number of the existing row it loads
                // later, so no number is worked out for it.
                if ((sLeaveCode == "UNAUTHLATE/R" && CustomizeCompany == "CHEERS"))
                {
                }
                else
                {
                    if (IsAllowMap != null && IsAllowMap.ToString() == "1")
                    {
                        iMaxNo = ino;
                    }
                    else
                    {
                        if (IsAllowMap == "Y")
                        {
                            // Reuses the number of an existing line that has the same code and
                            // rate, so the update below hits that line; if none is found, iMaxNo
                            // stays -993.
                            if (TablePayMask.LoadByMinKey993(PERIOD, CYCLE, EMPCODE, sLeaveCode, dRate, TRIAL_RAN))
                            {
                                iMaxNo = TablePayMask.NO;
                            }
                        }
                        else
                        {
                            // Loads the row with the lowest number for this employee and period.
                            // Only when that number is -993 or below does the new line take the
                            // next lower one. For example, a minimum of -995 gives -996, while a
                            // minimum of 5 leaves -993.
                            if (TablePayMask.LoadByMinKey993(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                            {
                                if (!(TablePayMask.NO > -993)) iMaxNo = TablePayMask.NO - 1;
                            }
                        }
                    }
                }

                if (TablePayMask.RowCount > 0) TablePayMask.ClearDataSet();

                // On the CHEERS UNAUTHLATE/R path the line must already exist for this OT_TYPE.
                // The method returns without writing anything when it does not, and otherwise
                // keeps the stored frequency and only replaces the rate.
                if ((sLeaveCode == "UNAUTHLATE/R" && CustomizeCompany == "CHEERS"))
                {
                    if (TablePayMask.LoadByKeyOT_Type(PERIOD, CYCLE, EMPCODE, sLeaveCode, OT_TYPE, TRIAL_RAN))
                    {
                        TablePayMask.ID = TablePayMask.ID;
                        TablePayMask.EMPCODE = TablePayMask.EMPCODE;
                        TablePayMask.PERIOD = TablePayMask.PERIOD;
                        TablePayMask.CYCLE = TablePayMask.CYCLE;
                        TablePayMask.PAYCODE = TablePayMask.PAYCODE;
                        TablePayMask.NO = TablePayMask.NO;
                        TablePayMask.RATE = dRate;
                        dFrequency = TablePayMask.FREQUENCY;
                    }
                    else
                    {
                        return;
                    }

                    TablePayMask.OT_TYPE = OT_TYPE;
                }
                else
                {
                    // Matches an existing line by code and rate. A new line gets the number chosen
                    // above, and an existing line keeps its own NO.
                    if (!TablePayMask.LoadByKey(PERIOD, CYCLE, EMPCODE, sLeaveCode, dRate, TRIAL_RAN))
                    {
                        TablePayMask.AddNew();
                        TablePayMask.EMPCODE = EMPCODE;
                        TablePayMask.PERIOD = PERIOD;
                        TablePayMask.CYCLE = CYCLE;
                        TablePayMask.PAYCODE = sLeaveCode;
                        TablePayMask.NO = iMaxNo;
                    }
                    else
                    {
                        TablePayMask.ID = TablePayMask.ID;
                        TablePayMask.EMPCODE = TablePayMask.EMPCODE;
                        TablePayMask.PERIOD = TablePayMask.PERIOD;
                        TablePayMask.CYCLE = TablePayMask.CYCLE;
                        TablePayMask.PAYCODE = TablePayMask.PAYCODE;
                        TablePayMask.NO = TablePayMask.NO;
                        // Because && binds tighter than ||, the infant-care codes keep the stored
                        // frequency only under auto-deduct, while the &OTHNPL* codes always keep
                        // it.
                        if (bIsAutoDedect &&
                            (sLeaveCode == "&INFANT" || sLeaveCode == "&INFANTL" || sLeaveCode == "&INFANTN" ||
                             sLeaveCode == "&INFANTO") || (sLeaveCode == "&OTHNPL" || sLeaveCode == "&OTHNPL_L" ||
                                                           sLeaveCode == "&OTHNPL_N" || sLeaveCode == "&OTHNPL_O"))
                            dFrequency = TablePayMask.FREQUENCY;
                    }

                    // Every line written on this path is tagged with OT_TYPE "SYS".
                    TablePayMask.OT_TYPE = "SYS";
                    TablePayMask.RATE = dRate;
                }

                // For the CHEERS encashment codes the stored frequency wins unless RELOADBASIC is
                // set.
                if ((sLeaveCode == "ALENCASH" || sLeaveCode == "PHENCASH") && CustomizeCompany == "CHEERS")
                {
                    if (!RELOADBASIC)
                    {
                        dFrequency = TablePayMask.FREQUENCY;
                    }
                }

                bool bFlag = false;
                // FormulaRateCode is a comma-separated list of codes compared trimmed and
                // upper-cased. When the leave code is listed and the script gives a non-zero
                // value, that value becomes the rate. bFlag then stops the amount override further
                // down.
                if (FormulaRateCode.Trim() != string.Empty)
                {
                    string[] arrCode = FormulaRateCode.Split(',');
                    for (int i = 0; i < arrCode.Length; i++)
                    {
                        if (arrCode[i].ToString().Trim().ToUpper() == sLeaveCode.Trim().ToUpper())
                        {
                            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(TablePayMask.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                            {
                                dRate = SM.GetValueFromFormulaCode(TablePayMask.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE);
                                TablePayMask.RATE = dRate;
                                bFlag = true;
                                break;
                            }
                        }
                    }
                }

                TablePayMask.FREQUENCY = dFrequency;
                // Amount = rate × frequency rounded to 2 places. For example, 120.5 × 2.5 =
                // 301.25.
                TablePayMask.AMT_EE = lib.FltRound(dRate * TablePayMask.FREQUENCY, 2);
                // A master record created above is not used for the description; the leave code is
                // stored instead.
                TablePayMask.DESCR = Exist ? oAllowance.Desc : sLeaveCode;
                TablePayMask.BATCH_GROUP = BATCH_GROUP;
                TablePayMask.TRIAL_RUN = TRIAL_RUN ? "T" : "F";
                TablePayMask.FCURR_CODE = FCURR_CODE;
                TablePayMask.COMPANY = COMPANYCODE;
                TablePayMask.DEPARTMENT = DEPARTMENT;
                TablePayMask.CATEGORY = CATEGORY;
                TablePayMask.COSTCENTER = COSTCENTER;
                TablePayMask.EXCHANGE_RATE = 1;
                TablePayMask.SPLIT_AMT = TablePayMask.SPLIT_AMT;
                // When the rate was not already taken from a formula, a non-zero script value for
                // the pay code replaces the computed amount directly.
                if (!bFlag && _SCRIPT_RUN && SM.GetValueFromFormulaCode(TablePayMask.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                    TablePayMask.AMT_EE = SM.GetValueFromFormulaCode(TablePayMask.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE);
                // In multi-currency mode the exchange rate is 1 if any of the three currency codes
                // is blank or the source and pay currencies match; otherwise it is the rate from
                // GetExRate. Same currency: FAMOUNT_EE equals AMT_EE and CV_AMT_EE = AMT_EE ×
                // NEXRATE_LOCAL. Different currency: FAMOUNT_EE = AMT_EE × rate, so 100 at 0.74
                // gives 74, and CV_AMT_EE keeps AMT_EE.
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    NEXRATE = GetExRate(sFCurrCode);
                    TablePayMask.FCURR_CODE = FCURR_CODE;
                    TablePayMask.SCURR_CODE = sFCurrCode;
                    if (sFCurrCode.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty &&
                        LOCAL_CURR_CODE.Trim() != string.Empty)
                    {
                        if (string.IsNullOrEmpty(FCURR_CODE))
                            TablePayMask.EXCHANGE_RATE = 1;
                        else if (sFCurrCode.Trim() == FCURR_CODE.Trim())
                            TablePayMask.EXCHANGE_RATE = 1;
                        else
                            TablePayMask.EXCHANGE_RATE = NEXRATE;
                    }
                    else
                        TablePayMask.EXCHANGE_RATE = 1;

                    if (sFCurrCode.Trim() == FCURR_CODE.Trim())
                    {
                        TablePayMask.FAMOUNT_EE = TablePayMask.AMT_EE;
                        TablePayMask.CV_AMT_EE = TablePayMask.AMT_EE * NEXRATE_LOCAL;
                    }
                    else
                    {
                        TablePayMask.FAMOUNT_EE = TablePayMask.AMT_EE * TablePayMask.EXCHANGE_RATE;
                        TablePayMask.CV_AMT_EE = TablePayMask.AMT_EE;
                    }
                }
                else
                {
                    TablePayMask.FAMOUNT_EE = TablePayMask.FAMOUNT_EE;
                    TablePayMask.CV_AMT_EE = TablePayMask.CV_AMT_EE;
                    TablePayMask.EXCHANGE_RATE = TablePayMask.EXCHANGE_RATE;
                    TablePayMask.FCURR_CODE = TablePayMask.FCURR_CODE;
                    TablePayMask.SCURR_CODE = TablePayMask.SCURR_CODE;
                }

                lib = new Library();

                // Indonesian amounts are rounded to whole units with halves away from zero, so
                // 1234.5 becomes 1235. Other countries round to 2 places.
                if (COUNTRY == "INDONESIA")
                {
                    TablePayMask.AMT_EE = Math.Round(TablePayMask.AMT_EE, 0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    TablePayMask.AMT_EE = lib.FltRound(lib.FltRound(TablePayMask.AMT_EE, 2), 2);
                }

                TablePayMask.CPFREFERENCE = _EMPLOYER_CPF_REF;
                TablePayMask.Save(10);

                if (TablePayMask.RowCount > 0) TablePayMask.ClearDataSet();

                // The saved line is reloaded by code and the chosen number, and its frequency is
                // written once more through UpdateDirectSys using the row's ID. On the CHEERS
                // UNAUTHLATE/R path iMaxNo is still -993 at this point.
                if (TablePayMask.LoadByKey(PERIOD, CYCLE, EMPCODE, sLeaveCode, iMaxNo, TRIAL_RAN))
                {
                    int iAllowID = TablePayMask.ID;
                    TablePayMask.UpdateDirectSys(iAllowID, dFrequency);
                }
            }

            SM = null;
        }

        /// <summary>
        /// Adds the period columns that the allowance checks read, all typed as strings. Any table
        /// name other than PERIOD leaves dt unchanged. DataTable rejects a duplicate column name,
        /// so a table can be set up only once.
        /// </summary>
        private void InitializeTables(string sTableName, ref DataTable dt)
        {
            if (sTableName.Trim() == "PERIOD")
            {
                dt.Columns.Add("PERIOD", Type.GetType("System.String"));
                dt.Columns.Add("PERIODSTARTDATE", Type.GetType("System.String"));
                dt.Columns.Add("PERIODMIDDATE", Type.GetType("System.String"));
                dt.Columns.Add("PERIODENDDATE", Type.GetType("System.String"));
                dt.Columns.Add("PERIODSTARTDATEX", Type.GetType("System.String"));
                dt.Columns.Add("PERIODMIDDATEX", Type.GetType("System.String"));
                dt.Columns.Add("PERIODENDDATEX", Type.GetType("System.String"));
                dt.Columns.Add("WORKDAYFHALF", Type.GetType("System.String"));
                dt.Columns.Add("WORKDAYSHALF", Type.GetType("System.String"));
                dt.Columns.Add("WORKDAYFHALFX", Type.GetType("System.String"));
                dt.Columns.Add("WORKDAYSHALFX", Type.GetType("System.String"));
                dt.Columns.Add("PG_PERIODSTARTDATE", Type.GetType("System.String"));
                dt.Columns.Add("PG_PERIODMIDDATE", Type.GetType("System.String"));
                dt.Columns.Add("PG_PERIODENDDATE", Type.GetType("System.String"));
            }
        }

        /// <summary>
        /// Returns the total AMT of the employee's allowances that count toward no-pay leave for
        /// the period in dr (or PERIOD). For example, two qualifying allowances of 200 and 50 give
        /// 250, and 0 is returned when none are loaded.
        /// </summary>
        private double CalNPLAllowance(DataRow dr)
        {
            double dAmount = 0;
            string sPeriod = string.Empty;

            _EMP_ALW ATableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            AllowanceDAL Allowance = new AllowanceDAL();

            DbConnect dbConn = new DbConnect();
            dbConn.dbConn = CONNECTIONS;
            dbConn.dbTrans = TRANSACTIONS;
            if (dr["PERIOD"] != null)
                sPeriod = dr["PERIOD"].ToString();
            else
                sPeriod = PERIOD;

            // Loads the employee's allowances by the period start date, filtered by multi-currency
            // mode, and walks them with Rewind/MoveNext. Every skipped row must call MoveNext
            // before continue, or the loop would read the same row again.
            if (ATableEmpAllowance.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE, IS_MULTI_CURRENCY == "MULTI" ? true : false))
            {
                _PPARA_PR ATablePpara_Pr = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
                ATableEmpAllowance.Rewind();
                for (int i = 0; i < ATableEmpAllowance.RowCount; i++)
                {
                    if (ATableEmpAllowance.ALLOW_CODE.Trim() == "@$OTADJU")
                    {
                        ATableEmpAllowance.MoveNext();
                        continue;
                    }

                    if (ATableEmpAllowance.ALLOW_CODE.Trim() == "")
                    {
                        ATableEmpAllowance.MoveNext();
                        continue;
                    }

                    // An allowance is excluded only when its profile parameter row exists and
                    // IS_NPL is not "T"; allowances with no parameter row still count.
                    if ((ATablePpara_Pr.LoadByKey(ATableEmpAllowance.ALLOW_CODE.Trim(), PROFILECODE))
                        && (ATablePpara_Pr.IS_NPL != "T"))
                    {
                        ATableEmpAllowance.MoveNext();
                        continue;
                    }

                    Allowance oAllowance = new Allowance();
                    oAllowance.Code = ATableEmpAllowance.ALLOW_CODE.Trim();
                    oAllowance.Period.Value = sPeriod;
                    if (Allowance.LoadMultiCurrencyByCodeAndYear(ref oAllowance, dbConn))
                    {
                        // Only allowances with no multi-currency code (null, empty or "NONE") that
                        // are effective for the period are added.
                        if((oAllowance.MultiCurrency.CODE == null || oAllowance.MultiCurrency.CODE == "" || oAllowance.MultiCurrency.CODE == "NONE")
                                && IsAllowanceEffective(ATableEmpAllowance,dr))
                        {
                            dAmount += ATableEmpAllowance.AMT;
                        }
                    }

                    ATableEmpAllowance.MoveNext();
                }
            }
            ATableEmpAllowance = null;
            return dAmount;
        }

        /// <summary>
        /// Decides whether an employee allowance applies in this pay cycle. Cycles 1 to 5 need
        /// IS_PAY_MONTHLY "1", B needs "B", S needs "S", E needs "T" and M needs "F"; any other
        /// cycle returns false. When the cycle matches, the date check in EntitleAllw decides.
        /// </summary>
        public bool IsAllowanceEffective(_EMP_ALW TableEmpAllowance,DataRow dr)
        {
            bool bIsEntitle = false;
            string sPeriod = string.Empty;
            DateTime periodStartDateNew,periodEndtDateNew;
            try
            {
                // Both period dates must convert; otherwise the failure is rethrown with its
                // message appended.
                periodStartDateNew = Convert.ToDateTime(dr["PERIODSTARTDATEX"]);
                periodEndtDateNew = Convert.ToDateTime(dr["PERIODENDDATEX"]);
            }
            catch (Exception e)
            {
                throw new Exception("dr[PERIODSTARTDATEX]/[PERIODENDDATEX] variable data error. Leaves.cs(ln:1952). " + e.Message);
            }
            if (dr["PERIOD"] != null)
                sPeriod = dr["PERIOD"].ToString();
            else
                sPeriod = PERIOD;

            if (dr != null)
            {
                // These shared fields carry the period's month window into EntitleAllw, so they
                // must be set before it is called.
                ALLOWSTARTMTH = periodStartDateNew.Month;
                ALLOWSTARTYEAR = periodStartDateNew.Year;
                ALLOWENDMTH = periodEndtDateNew.Month;
                ALLOWENDYEAR = periodEndtDateNew.Year;
            }
            else
            {
                ALLOWSTARTMTH = TableEmpAllowance.EFFDATE.Month;
                ALLOWSTARTYEAR = TableEmpAllowance.EFFDATE.Year;
                ALLOWENDMTH = TableEmpAllowance.ENDDATE.Month;
                ALLOWENDYEAR = TableEmpAllowance.ENDDATE.Year;
            }

            // Stores the allowance's cycle flag in the shared IS_PAY_MONTHLY field, which the
            // cycle checks below compare against.
            IS_PAY_MONTHLY = TableEmpAllowance.IS_PAY_MONTHLY;
            if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
            {
                if (IS_PAY_MONTHLY.Trim() == "1")
                    bIsEntitle = EntitleAllw(TableEmpAllowance,dr);
            }
            else
            {
                if (CYCLE == "B")
                {
                    if (IS_PAY_MONTHLY.Trim() == "B") bIsEntitle = EntitleAllw(TableEmpAllowance,dr);
                }
                else
                {
                    if (CYCLE == "S")
                    {
                        if (IS_PAY_MONTHLY.Trim() == "S")
                            bIsEntitle = EntitleAllw(TableEmpAllowance,dr);
                    }
                    else
                    {
                        if (CYCLE == "E")
                        {
                            if (IS_PAY_MONTHLY.Trim() == "T")
                                bIsEntitle = EntitleAllw(TableEmpAllowance,dr);
                        }
                        else
                        {
                            if (CYCLE == "M")
                            {
                                if (TableEmpAllowance.IS_PAY_MONTHLY.Trim() == "F")
                                    bIsEntitle = EntitleAllw(TableEmpAllowance,dr);
                            }
                        }
                    }
                }
            }
            return bIsEntitle;
        }

        /// <summary>
        /// Returns true when the pay period's month falls inside the allowance's month window.
        /// Months are compared as year × 12 + month.
        /// </summary>
        public bool EntitleAllw(_EMP_ALW TableEmpAllowance,DataRow dr)
        {
            bool bIsEntitle = false;
            string sPeriod = string.Empty;
            if (dr["PERIOD"] != null)
                sPeriod = dr["PERIOD"].ToString();
            else
                sPeriod = PERIOD;

            DateTime dtNullTimeAllw = Convert.ToDateTime("01/01/1900");
            int iPeriodYearMthFrom, iStartYearMth, iEndYearMth;

            try
            {
                // PERIOD must start with four year digits and two month digits. For example,
                // 200103 gives 2001 × 12 + 3 = 24015; a shorter or non-numeric value raises an
                // exception.
                iPeriodYearMthFrom =
                  (int.Parse(sPeriod.Substring(0, 4)) * 12)
                  + (int.Parse(sPeriod.Substring(4, 2)));
            }
            catch (Exception e)
            {
                throw new Exception("PERIOD variable data error. Leaves.cs(ln:2024). " + e.Message);
            }

            // Window from the period dates that IsAllowanceEffective stored; it is used only when
            // the allowance has no own effective date.
            iStartYearMth = ALLOWSTARTYEAR * 12 + ALLOWSTARTMTH;
            iEndYearMth = ALLOWENDYEAR * 12 + ALLOWENDMTH;
            // When the allowance has its own effective date, that date and its end date replace
            // the window. A missing end date means the window runs open to December 2999. Outside
            // the window the allowance still applies when both its end and start dates equal
            // dtNullTimeAllw.
            if (TableEmpAllowance.EFFDATE != DateTime.Parse("01/01/1900"))
            {
                ALLOWSTARTYEAR = TableEmpAllowance.EFFDATE.Year;
                ALLOWSTARTMTH = TableEmpAllowance.EFFDATE.Month;
                ALLOWSTARTDAY = TableEmpAllowance.EFFDATE.Day;
                if (TableEmpAllowance.ENDDATE != DateTime.Parse("01/01/1900"))
                {
                    ALLOWENDYEAR = TableEmpAllowance.ENDDATE.Year;
                    ALLOWENDMTH = TableEmpAllowance.ENDDATE.Month;
                    ALLOWSTARTDAY = TableEmpAllowance.ENDDATE.Day;
                }
                else
                {
                    ALLOWENDYEAR = 2999;
                    ALLOWENDMTH = 12;
                }
                iStartYearMth = ALLOWSTARTYEAR * 12 + ALLOWSTARTMTH;
                iEndYearMth = ALLOWENDYEAR * 12 + ALLOWENDMTH;

                if ((iPeriodYearMthFrom >= iStartYearMth) && (iPeriodYearMthFrom <= iEndYearMth))
                    bIsEntitle = true;
                else
                {
                    if (dtNullTimeAllw == TableEmpAllowance.ENDDATE &&
                        (dtNullTimeAllw == TableEmpAllowance.STARTDATE))
                        bIsEntitle = true;
                } 
            }
            else if ((iPeriodYearMthFrom >= iStartYearMth) && (iPeriodYearMthFrom <= iEndYearMth))
            {
                bIsEntitle = true;
            }
            else
            {
                // Without an effective date and outside the period window, the allowance applies
                // when its end date is also unset, or when the period month is no later than the
                // end date's month.
                if ((TableEmpAllowance.EFFDATE == DateTime.Parse("01/01/1900"))
                    && (TableEmpAllowance.ENDDATE == DateTime.Parse("01/01/1900")))
                    bIsEntitle = true;
                else
                {
                    if ((TableEmpAllowance.EFFDATE == DateTime.Parse("01/01/1900"))
                        && (iPeriodYearMthFrom) <= (TableEmpAllowance.ENDDATE.Year * 12)
                        + TableEmpAllowance.ENDDATE.Month)
                        bIsEntitle = true;
                }
            }

            return bIsEntitle;
        }

        /// <summary>
        /// Returns a per-day back-pay rate. Monthly staff use salary plus dAllowanceSub through the
        /// profile's daily-rate formula. Daily staff run only dAllowanceSub through the formula and
        /// then add dSalary. Anyone else gets dSalary × HRSWORKPERDAY.
        /// </summary>
        private double CalNPLBackPayRate(double dSalary, DateTime dPeriodStart, DateTime dPeriodMid, DateTime dPeriodEnd, double dAllowanceSub, double dWorkdayFHalf, double dWorkdaySHalf)
        {
            double dBackPayRatePerDay, dRateAmount = 0;

            // Precision is reset to 2 places on each call and copied into Com, since the CODE6
            // branches below may raise it to 6.
            DECIMALP = 2; DECIMALFORMAT = "0.00";
            Com.DECIMALFORMAT = DECIMALFORMAT; Com.DECIMALP = DECIMALP;
            FORMULATYPE = GetDailyRateFormulaType("");
            Com.PROFILECODE = _PROFILECODE;

            if (ISMONTHLYSTAFF || ISDAILYSTAFF)
            {
                if (ISMONTHLYSTAFF)
                    dRateAmount = dSalary + dAllowanceSub;
                else
                    dRateAmount = dAllowanceSub;

                if (FORMULATYPE == WORKING_YEAR)
                    dBackPayRatePerDay = Com.CalWorkDayMonthFormulaYear(dRateAmount, WKDAYVALUE, NWKMONTH);
                else
                {
                    if (FORMULATYPE == WORKINGDAY_PER_MTH)
                    {
                        // The workday counts passed in are recomputed from the dates. When start
                        // equals mid, all working days go to the second half and the first half is
                        // 0; otherwise the second half starts the day after mid.
                        if (dPeriodStart == dPeriodMid)
                        {
                            dWorkdayFHalf = 0;
                            dWorkdaySHalf = Com.GetWorkingDay(dPeriodStart, dPeriodEnd);
                        }
                        else
                        {
                            dWorkdayFHalf = Com.GetWorkingDay(dPeriodStart, dPeriodMid);
                            dWorkdaySHalf =
                                Com.GetWorkingDay(dPeriodMid.AddDays(1), dPeriodEnd);
                        }

                        // CODE6 "6" raises the precision to 6 decimals, but only for the
                        // working-day-per-month and working-hours formulas.
                        if (CODE6 != null && CODE6.Trim() == "6")
                        {
                            DECIMALP = 6;
                            DECIMALFORMAT = "0.000000";
                            Com.DECIMALFORMAT = DECIMALFORMAT;
                            Com.DECIMALP = DECIMALP;
                        }
                        dBackPayRatePerDay = Com.CalWorkDayMonthFormula(true, dRateAmount, dWorkdayFHalf,
                            dWorkdaySHalf, LASTMTHNDAYS);
                    }
                    else
                    {
                        if (FORMULATYPE == WORKINGDAY_PER_WEEK)
                            dBackPayRatePerDay = Com.CalWorkDayWeekFormula(dRateAmount, DAYWORKWEEK);
                        else
                        {
                            if (FORMULATYPE == DAY26_PER_MTH)
                                dBackPayRatePerDay = Com.CalDay26MonthFormula(dRateAmount);
                            else
                            {
                                if (FORMULATYPE == DAY22_PER_MTH)
                                    dBackPayRatePerDay = Com.CalDay22MonthFormula(dRateAmount);
                                else
                                {
                                    if (FORMULATYPE == CALENDAR_DAY)
                                        dBackPayRatePerDay = Com.CalendarDayFormula(dRateAmount, dPeriodStart, dPeriodEnd);
                                    else
                                    {
                                        if (FORMULATYPE == DAY14_PER_MTH)
                                            dBackPayRatePerDay = Com.CalDay14MonthFormula(dRateAmount);
                                        else
                                        {
                                            if (FORMULATYPE == DAY24_PER_MTH)
                                                dBackPayRatePerDay = Com.CalDay24MonthFormula(dRateAmount);
                                            else
                                            {
                                                if (FORMULATYPE == DAY16_PER_MTH)
                                                    dBackPayRatePerDay = Com.CalDay16MonthFormula(dRateAmount);
                                                else
                                                {
                                                    if (FORMULATYPE == USER_DEFINED_DAYS)
                                                        dBackPayRatePerDay =
                                                            Com.UserDefinedDaysFormula(dRateAmount, DAYS_PER_USER);
                                                    else
                                                    {
                                                        if (FORMULATYPE == WORKING_HRS)
                                                        {
                                                            if (CODE6 == "6")
                                                            {
                                                                DECIMALP = 6;
                                                                DECIMALFORMAT = "0.000000";
                                                                Com.DECIMALFORMAT = DECIMALFORMAT;
                                                                Com.DECIMALP = DECIMALP;
                                                            }
                                                            dBackPayRatePerDay =
                                                                Com.WorkingHrsYearFormula(dRateAmount);
                                                        }
                                                        else
                                                        {
                                                            // A formula type that matches none of the known ones
                                                            // gives a rate of 0 (plus the salary for daily
                                                            // staff).
                                                            if (FORMULATYPE == DAY30_PER_MTH)
                                                                dBackPayRatePerDay = Com.CalDay30MonthFormula(dRateAmount);
                                                            else
                                                                dBackPayRatePerDay = 0;
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // For daily staff the salary is already a daily figure, so it is added after the
                // formula has priced the allowance part.
                if (ISDAILYSTAFF)
                    dBackPayRatePerDay += dSalary;
            }
            else
                dBackPayRatePerDay = dSalary * HRSWORKPERDAY;

            return dBackPayRatePerDay;
        }
    }
}
