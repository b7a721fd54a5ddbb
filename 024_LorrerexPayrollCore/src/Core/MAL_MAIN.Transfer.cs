// MAL_MAIN's transfer step, written from INDO_MAIN.TransferStart (INDO_MAIN.Transfer.cs) for the Malaysian engine.
using System;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Engine.Leave;


namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_MAIN
    {
        /// <summary>
        /// Moves this employee's pending staging rows into payroll transaction records, then runs
        /// payroll processing for the cycle. It returns true once the loop and the processing have
        /// run, even if single rows failed, because per-row errors are recorded on the staging row
        /// rather than thrown. It also returns true early when a basic-salary import is rejected,
        /// and in that case no processing runs. It returns false only when something outside the
        /// per-row handling throws.
        /// </summary>
        public bool TransferStart(ref int iProcessed, ref int iNotProcessed, string EMP_NO, string UserID = null)
        {

            // A transaction that is already open is reused, so this work joins the caller's unit
            // of work. Every data object below is built on CONNECTIONS and TRANSACTIONS, so all of
            // them must be created after this point.
            bool bOwnTransaction = TRANSACTIONS == null;
            if (TRANSACTIONS == null)
            {
                TRANSACTIONS = CONNECTIONS.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
            }

            Boolean bTransferStart = false;

            string sEmpNo = "";
            string sPaycode = "";
            string sLocalCurrCode = "";
            Boolean bImportAllowanceBreakdown = false;

            Library clsLibrary = new Library();
            _TABLE_REF objTABLE_REF = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
            _P_HTRX objP_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _P_HTRX objP_HTRXbasic = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _EMPLOYEE objEmployee = new _EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            _EMP_ALW objEMP_ALW = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE objAllowance = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW objP_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _EXRATE objEXRATE = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            
            _IMPORTTRXDT objImportTrxDt = new _IMPORTTRXDT(CONNECTIONS, TRANSACTIONS);
            _CATEGORY objCategory = new _CATEGORY(CONNECTIONS, TRANSACTIONS);
            MESSAGELOG clsMessageLog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
            _PPARA_SF objPPARA_SF = new _PPARA_SF(CONNECTIONS,TRANSACTIONS);


            _E_SETUP0 objE_SetUp0 =  new _E_SETUP0(CONNECTIONS, TRANSACTIONS);

            DataTable objDt = null;
            DataRow objDataRow = null;

            bPROCESSTRANSFER = true;
            // The transfer pages set no local currency on the engine; the rows then carry none, as
            // in PAYROLL_MAIN's transfer.
            if (this.Local_Curr_Code == null)
                this.Local_Curr_Code = string.Empty;

            objEmployee.COUNTRY = this.COUNTRY;

            _E_SETUP0 _objE_SetUp0 =  new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            // The TORMENEX flag is on only when the setup row exists and its trimmed value is
            // exactly "1". A missing row, a null value or any other value leaves it off.
            if (_objE_SetUp0.LoadByKey("ePayroll", "PAYROLL_CUSTOM_TORMENEX") && _objE_SetUp0.VALUE != null && _objE_SetUp0.VALUE.Trim() == "1")
                this._TORMENEX_ENABLED = true;
            else
                this._TORMENEX_ENABLED = false;
            // The XMONTH flag depends on the TORMENEX flag. With TORMENEX off, XMONTH stays off
            // whatever _IS_XMONTH holds.
            if (this._TORMENEX_ENABLED && this._IS_XMONTH)
                this._XMONTH_ENABLED = true;
            else
                this._XMONTH_ENABLED = false;

            // The same setup object is reused for a second key, so the first key's rows are
            // cleared before the next load.
            if (_objE_SetUp0 != null && _objE_SetUp0.RowCount > 0) _objE_SetUp0.ClearDataSet();

            if (_objE_SetUp0.LoadByKey("ePayroll", "import_allow_breakdown") && _objE_SetUp0.VALUE != null && _objE_SetUp0.VALUE.Trim() == "1")
                bImportAllowanceBreakdown = true;
            else
                bImportAllowanceBreakdown = false;
            _objE_SetUp0 = null;

            try
            {

                // Empty period and cycle filters mean every pending staging row for the employee
                // is picked up. Only TransferByPeriodAndCycle == "1" limits the rows to the
                // current period and cycle.
                string sPeriod = string.Empty;
                string sCycle = string.Empty;
                if ( this.TransferByPeriodAndCycle == "1")
                {
                    sPeriod = this.PERIOD;
                    sCycle = this.CYCLE;
                }
                Boolean adjust_basic = false;
                // adjust_basic is true only for a trimmed "1". The dataset is cleared so the next
                // LoadByKey on the same object starts empty.
                if (objE_SetUp0.LoadByKey("ePayroll", "adjust_basic"))
                {
                    adjust_basic = objE_SetUp0.VALUE.Trim() == "1";
                    objE_SetUp0.ClearDataSet();
                }
                Boolean basic_compute = false;
                // basic_compute holds the cycle code this setting applies to, compared
                // case-insensitively with the current CYCLE. For example, a setting of "m" matches
                // cycle "M".
                if (objE_SetUp0.LoadByKey("ePayroll", "basic_compute"))
                {
                    basic_compute = objE_SetUp0.VALUE.Trim().ToUpper() == this.CYCLE.ToUpper().Trim();
                    objE_SetUp0.ClearDataSet();
                }

                
                // Any one of the three conditions is enough to re-read the flag. When none holds,
                // _TRANSFERBASIC keeps whatever value it already had.
                if ((CYCLE == "E" || CYCLE == "M") | adjust_basic | basic_compute)
                {

                    objP_HTRX.ClearDataSet();
                    // _TRANSFERBASIC follows the ADJ_BASIC flag ("T") on the existing BASIC/WAGES
                    // record for this period and cycle. With no such record it is false.
                    if (!objP_HTRX.LoadByKey(this.PERIOD, this.CYCLE, EMP_NO, "BASIC", "WAGES", 'F')) this._TRANSFERBASIC = false;
                    else
                    {
                        objP_HTRX.Rewind();
                        this._TRANSFERBASIC = ((objP_HTRX.ADJ_BASIC == "T") ? true : false);
                    }
                }

                // The rows are copied because staging rows are deleted inside the loop. Iterating
                // over a copy keeps the row indexes stable while the source table shrinks. If
                // nothing is found, objDt stays null and the loop is skipped, but processing below
                // still runs.
                if (objTABLE_REF.LoadByKeySummation(EMP_NO, sPeriod, sCycle, bImportAllowanceBreakdown, null))
                    objDt = objTABLE_REF.GetDataSet.Tables[0].Copy();

                if (objDt != null)
                {
                    for (int iRow = 0; iRow < objDt.Rows.Count; iRow++)
                    {

                        // Rows with neither a frequency nor an employee value are skipped and stay
                        // in staging. They are not counted as processed or as not processed.
                        if (objDt.Rows[iRow]["FREQUENCY"].ToString().Trim() == string.Empty &&
                            objDt.Rows[iRow]["VALUE_EE"].ToString().Trim().Trim() == string.Empty)
                            continue;

                        try
                        {
                            // Any employee data left from an earlier row is cleared before this
                            // row's employee is loaded.
                            if (objEmployee != null && objEmployee.LoadByKey(EMP_NO)) objEmployee.ClearDataSet();
                            // If the row's employee cannot be loaded, objDataRow becomes null and
                            // none of the branches below run. The row then stays in staging with
                            // no message.
                            if (objDt.Rows[iRow]["EMP_NO"] != null && objEmployee.LoadByKey(objDt.Rows[iRow]["EMP_NO"].ToString().Trim()))
                            {
                                sEmpNo = objDt.Rows[iRow]["EMP_NO"].ToString().Trim();

                                // sLocalCurrCode keeps its previous value when FCURR_CODE is
                                // empty. It is reset only when the employee lookup fails.
                                if (!string.IsNullOrEmpty(objEmployee.FCURR_CODE)) sLocalCurrCode = objEmployee.FCURR_CODE.Trim();

                                objDataRow = objEmployee.GetDataSet.Tables[0].Rows[0];
                            }
                            else
                            {
                                sEmpNo = "";
                                sLocalCurrCode = "";
                                objDataRow = null;
                            }

                            if (objDt.Rows[iRow]["FIELD"] != null) sPaycode = objDt.Rows[iRow]["FIELD"].ToString().Trim();
                            else sPaycode = "";
                            if (objDataRow != null)
                            {
                                // A new COMPUTATIONS instance is built for each row. It is bound
                                // to the row's employee, the current cycle and period, and the
                                // shared transaction.
                                ComObj = new COMPUTATIONS(
                                    sEmpNo,
                                    this.CYCLE,
                                    this.PERIOD,
                                    this.CONNECTIONS,
                                    this.TRANSACTIONS
                                );

                                StoreProfileParams(objDataRow);

                                ComObj.IS_XMONTH = this._XMONTH_ENABLED;
                                ComObj.TORMENEX_ENABLED = this._TORMENEX_ENABLED;

                                // XMONTH_EMPLOYEE is true only when the employee's category is
                                // active and is flagged IS_XMONTH.
                                if (!string.IsNullOrEmpty(this._CategoryCode) && objCategory.LoadByActiveKey(this._CategoryCode.Trim()) && objCategory.IS_XMONTH)
                                    this._XMONTH_EMPLOYEE = true;
                                else
                                    this._XMONTH_EMPLOYEE = false;
                                ComObj.XMONTH_EMPLOYEE = this._XMONTH_EMPLOYEE;

                                // These rules reject wrong-shaped basic-salary imports for
                                // non-casual employees. Pay types starting with "D" or "H" must
                                // not carry a VALUE_EE amount. All other pay types must not carry
                                // a non-zero FREQUENCY. A rejection returns true at once: later
                                // rows are not transferred, no payroll processing runs, and the
                                // reason is left in sEmpStatus.
                                if (sPaycode.Trim().ToUpper() == "BASIC" && CTYPE != "CASUAL")  // casual employees may import frequency for basic
                                {
                                    if (_Pay_Type.Length > 0 && (_Pay_Type.Substring(0, 1).Trim() == "D" || _Pay_Type.Substring(0, 1).Trim() == "H"))
                                    {
                                        if (objDt.Rows[iRow]["VALUE_EE"] != null &&
                                            clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float) &&
                                            Convert.ToDouble(objDt.Rows[iRow]["VALUE_EE"].ToString().Trim()) != 0)
                                        {
                                            this.sEmpStatus = "Employee Code[" + sEmpNo.Trim() + "] - Skip: Hourly rated employee cannot import amount for basic salary.";
                                            return true;
                                        }
                                    }
                                    else
                                    {
                                        if (objDt.Rows[iRow]["FREQUENCY"] != null &&
                                            clsLibrary.isNumeric(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float) &&
                                            Convert.ToDouble(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim()) != 0)
                                        {
                                            this.sEmpStatus = "Employee Code[" + sEmpNo.Trim() + "] - Skip: Monthly rated employee cannot import frequency for basic salary.";
                                            return true;
                                        }
                                    }
                                }

                                // A BASIC row for a pay type not starting with "D" or "H" forces
                                // the basic salary to be transferred. This includes an empty pay
                                // type.
                                if (sPaycode.Trim().ToUpper() == "BASIC" && (_Pay_Type.Length <= 0 || (_Pay_Type.Substring(0, 1).Trim() != "D" && _Pay_Type.Substring(0, 1).Trim() != "H")))
                                    this._TRANSFERBASIC = true;

                                // The record object is shared by all branches, so its previous
                                // row's data is cleared before this row's lookup.
                                if (objP_HTRX != null && objP_HTRX.RowCount > 0) objP_HTRX.ClearDataSet();

                                // This branch handles rest day, overtime, unpaid leave by day or
                                // by hour, and absence codes. Allowance and shift codes never
                                // reach it.
                                if (GetTransType(sPaycode.Trim()).Trim() != "ALLOW" && 
                                    GetTransType(sPaycode.Trim()).Trim() != "SHIFT" && 
                                   (GetTransType(sPaycode.Trim()).Trim() == "RESTDAY" ||
                                    GetTransType(sPaycode.Trim()).Trim() == "OVERTIME" ||
                                    GetTransType(sPaycode.Trim()).Trim() == "NPL_DAY" ||
                                    GetTransType(sPaycode.Trim()).Trim() == "NPL_HOUR" ||
                                    GetTransType(sPaycode.Trim()).Trim() == "ABSENT"))
                                {
                                    #region HTRX
                                    // An overtime row with no rate type is stored under the BASIC
                                    // pay code when its field is "OT1.0C" or "BASIC".
                                    if (GetTransType(sPaycode.Trim()).Trim() == "OVERTIME")
                                    {
                                        if (objDt.Rows[iRow]["RATETYPE"] == null ||
                                           (objDt.Rows[iRow]["RATETYPE"] != null &&
                                            string.IsNullOrEmpty(objDt.Rows[iRow]["RATETYPE"].ToString())))
                                        {
                                            if ((objDt.Rows[iRow]["FIELD"] != null && objDt.Rows[iRow]["FIELD"].ToString().Trim() == "OT1.0C") ||
                                                objDt.Rows[iRow]["FIELD"].ToString().Trim().ToUpper() == "BASIC")
                                            {
                                                sPaycode = "BASIC";
                                            }
                                        }
                                    }


                                    // This is an upsert keyed on period, cycle, employee, pay
                                    // code, transaction type and the 'F' flag. An existing record
                                    // is updated in place; otherwise a new one is added.
                                    if (!objP_HTRX.LoadByKey(this.PERIOD, this.CYCLE, sEmpNo, sPaycode, GetTransType(sPaycode.Trim()), 'F')) objP_HTRX.AddNew();
                                    else
                                    {
                                        objP_HTRX.Rewind();
                                        objP_HTRX.ID = objP_HTRX.ID;
                                    }

                                    objP_HTRX.PERIOD = this.PERIOD;
                                    objP_HTRX.CYCLE = this.CYCLE;
                                    objP_HTRX.EMPCODE = sEmpNo;
                                    objP_HTRX.PAYCODE = sPaycode;
                                    // The sequence number is looked up from the profile code and
                                    // the transaction type, not taken from the staging row.
                                    objP_HTRX.NO = GetOTNO(sPaycode, this.ProfileCode, GetTransType(sPaycode));
                                    objP_HTRX.SCURR_CODE = this.Local_Curr_Code;
                                    objP_HTRX.DEPARTMENT = this.DepartmentCode;
                                    objP_HTRX.COSTCENTER = this.CostCenterCode;
                                    objP_HTRX.CATEGORY = this.CategoryCode;
                                    objP_HTRX.COMPANY = this.Company;
                                    objP_HTRX.TRANSTYPE = GetTransType(sPaycode);
                                    objP_HTRX.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                                    objP_HTRX.CPFTYPE = objP_HTRX.CPFTYPE;

                                    // A non-null CURR_CODE, even an empty one, replaces the stored
                                    // foreign currency.
                                    if (objDt.Rows[iRow]["CURR_CODE"] != null)
                                        objP_HTRX.FCURR_CODE = objDt.Rows[iRow]["CURR_CODE"].ToString().Trim();
                                    else objP_HTRX.FCURR_CODE = objP_HTRX.FCURR_CODE;

                                    if (objEXRATE != null && objEXRATE.RowCount > 0) objEXRATE.ClearDataSet();

                                    // The exchange rate is chosen in this order. The rate is 1
                                    // when the row's currency equals the employee's currency.
                                    // Otherwise a numeric EXRATE on the row is used. Otherwise the
                                    // rate table is read for local currency to row currency in
                                    // this period. Otherwise the rate already on the record is
                                    // kept.
                                    if (!string.IsNullOrEmpty(objP_HTRX.FCURR_CODE) && sLocalCurrCode == objP_HTRX.FCURR_CODE)
                                        objP_HTRX.EXCHANGE_RATE = 1;
                                    else if (objDt.Rows[iRow]["EXRATE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.EXCHANGE_RATE = Convert.ToDouble(objDt.Rows[iRow]["EXRATE"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11013). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["EXRATE"] != null ? objDt.Rows[iRow]["EXRATE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }

                                    else if (objDt.Rows[iRow]["CURR_CODE"] != null && objEXRATE.LoadByKey(sLocalCurrCode, objDt.Rows[iRow]["CURR_CODE"].ToString(), PERIOD)) objP_HTRX.EXCHANGE_RATE = objEXRATE.EX_RATE;
                                    else objP_HTRX.EXCHANGE_RATE = objP_HTRX.EXCHANGE_RATE;

                                    double dRate;
                                    try
                                    {
                                        dRate = string.IsNullOrWhiteSpace(Convert.ToString(objDt.Rows[iRow]["RATE"])) ? 0 : Convert.ToDouble(objDt.Rows[iRow]["RATE"]);
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11031). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["RATE"] != null ? objDt.Rows[iRow]["RATE"].ToString() : " null") + " " + ex.Message);
                                    }

                                    // A rate that is non-numeric or zero leaves the stored rate
                                    // unchanged, so a blank import does not wipe a configured
                                    // rate.
                                    if (objDt.Rows[iRow]["RATE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(objDt.Rows[iRow]["RATE"]) != 0)
                                    {
                                        try
                                        {
                                            objP_HTRX.RATE = Convert.ToDouble(objDt.Rows[iRow]["RATE"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11042). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["RATE"] != null ? objDt.Rows[iRow]["RATE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.RATE = objP_HTRX.RATE;

                                    // A missing or non-numeric frequency resets it to 0. Otherwise
                                    // an updated record would keep an earlier frequency and
                                    // recompute its amount from it.
                                    if (objDt.Rows[iRow]["FREQUENCY"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.FREQUENCY = Convert.ToDouble(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11055). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["FREQUENCY"] != null ? objDt.Rows[iRow]["FREQUENCY"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.FREQUENCY = 0;
                                    // The amount is frequency times rate when both are non-zero;
                                    // otherwise the imported VALUE_EE is used. For example, 4 ×
                                    // 25000 = 100000, whatever VALUE_EE says.
                                    if (objP_HTRX.FREQUENCY != 0 && objP_HTRX.RATE != 0)
                                        objP_HTRX.AMT_EE = (objP_HTRX.FREQUENCY * objP_HTRX.RATE);
                                    else if (objDt.Rows[iRow]["VALUE_EE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.AMT_EE = Convert.ToDouble(objDt.Rows[iRow]["VALUE_EE"].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11070). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["VALUE_EE"] != null ? objDt.Rows[iRow]["VALUE_EE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.AMT_EE = 0;

                                    // The employer amount is always taken from VALUE_ER and never
                                    // derived from rate. It becomes 0 when VALUE_ER is missing or
                                    // non-numeric.
                                    if (objDt.Rows[iRow]["VALUE_ER"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.AMT_ER = Convert.ToDouble(objDt.Rows[iRow]["VALUE_ER"].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11083). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["VALUE_ER"] != null ? objDt.Rows[iRow]["VALUE_ER"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.AMT_ER = 0;

                                    clsLibrary = new Library();
                                    // Only the employee amount is rounded. For INDONESIA it is
                                    // rounded to whole units with halves going away from zero:
                                    // 12345.5 becomes 12346 and -12345.5 becomes -12346. Other
                                    // countries round to 8 places and then to 2.
                                    if (this.COUNTRY == "INDONESIA")
                                        objP_HTRX.AMT_EE = Math.Round(objP_HTRX.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                    else
                                    {
                                        objP_HTRX.AMT_EE = clsLibrary.FltRound(clsLibrary.FltRound(objP_HTRX.AMT_EE, 8), 2);
                                    }

                                    objP_HTRX.FAMOUNT_EE = objP_HTRX.EXCHANGE_RATE * objP_HTRX.AMT_EE;
                                    objP_HTRX.FAMOUNT_ER = objP_HTRX.EXCHANGE_RATE * objP_HTRX.AMT_ER;

                                    objP_HTRX.FACTOR = objP_HTRX.FACTOR;
                                    objP_HTRX.OT_TYPE = objP_HTRX.OT_TYPE;
                                    objP_HTRX.DESCR = objP_HTRX.DESCR;
                                    objP_HTRX.DAY = objP_HTRX.DAY;
                                    objP_HTRX.HOUR = objP_HTRX.HOUR;
                                    objP_HTRX.HOURLYRATE = objP_HTRX.HOURLYRATE;
                                    objP_HTRX.DAILYRATE = objP_HTRX.DAILYRATE;
                                    objP_HTRX.DAILYAMT = objP_HTRX.DAILYAMT;
                                    objP_HTRX.HOURLYAMT = objP_HTRX.HOURLYAMT;

                                    objP_HTRX.CV_AMT_EE = objP_HTRX.CV_AMT_EE;
                                    objP_HTRX.CV_AMT_ER = objP_HTRX.CV_AMT_ER;

                                    objP_HTRX.BATCH_GROUP = this.BATCH_GROUP;
                                    // The record is saved as a final entry with TRIAL_RUN "F".
                                    objP_HTRX.TRIAL_RUN = "F";

                                    objP_HTRX.Save();
                                    // The count goes up only after a successful save. If the save
                                    // throws, the staging row is left in place and receives the
                                    // error message.
                                    iProcessed++;

                                    // With breakdown import on, only this staging row is deleted
                                    // by its ID. Without it, every staging row with the same
                                    // table, field and employee is deleted, including any that
                                    // were not iterated.
                                    if (bImportAllowanceBreakdown) objTABLE_REF.DeletePerID(objDt.Rows[iRow]["ID"]);
                                    else objTABLE_REF.DeletePerTabFieldEmpNo(objDt.Rows[iRow]["TABLE_NAME"].ToString().Trim(), objDt.Rows[iRow]["FIELD"].ToString().Trim(), sEmpNo);
                                    #endregion
                                }
                                else if (GetTransType(sPaycode.Trim()).Trim() == "ALLOW")
                                {
                                    #region P_HTRX
                                    // Allowance records use their own negative sequence numbers,
                                    // kept apart from the numbers used by other types.
                                    int iHTRXNo = 0;
                                    double dHTRXAmtEE = 0;

                                    /*
                                     * Flush previous computed allowances
                                     */
                                    if (!bImportAllowanceBreakdown)
                                    {
                                        if (objP_DTRXAW.RowCount > 0) objP_DTRXAW.ClearDataSet();
                                        if (objP_DTRXAW.LoadByKey(this.PERIOD, this.CYCLE, sEmpNo, sPaycode, 'F'))
                                        {
                                            objP_DTRXAW.Rewind();
                                            for (int x = 0; x < objP_DTRXAW.RowCount; x++)
                                            {
                                                if (objP_DTRXAW.NO < 0 && objP_DTRXAW.NO != -993)
                                                {
                                                    objP_DTRXAW.ID = objP_DTRXAW.ID;
                                                    // Each deletion is saved at once, and the cursor
                                                    // then moves on through the rows that were loaded.
                                                    objP_DTRXAW.DeleteCurrentRow();
                                                    objP_DTRXAW.Save(0);
                                                }
                                                objP_DTRXAW.MoveNext();
                                            }
                                        }
                                    }

                                    if (objP_DTRXAW.RowCount > 0) objP_DTRXAW.ClearDataSet();
                                    // The next allowance number comes from the lowest number
                                    // already used in this period and cycle. If that lowest number
                                    // is -993 or higher, -994 is used; otherwise the lowest minus
                                    // 1. For example, a minimum of -996 gives -997, and a minimum
                                    // of -5 gives -994. When nothing is found, the number stays 0.
                                    if (objP_DTRXAW.LoadMinNo(this.PERIOD, this.CYCLE, sEmpNo, 'F'))
                                    {
                                        if (objP_DTRXAW.NO >= -993) iHTRXNo = -994;
                                        else iHTRXNo = objP_DTRXAW.NO - 1;
                                    }

                                    // The lookup includes the new number, so each import normally
                                    // creates a fresh allowance record instead of overwriting an
                                    // earlier one.
                                    if (!objP_HTRX.LoadByKey(this.PERIOD, this.CYCLE, sEmpNo, sPaycode, GetTransType(sPaycode.Trim()), 'F', iHTRXNo))
                                    {
                                        objP_HTRX.AddNew();
                                        objP_HTRX.NO = iHTRXNo;
                                    }
                                    else
                                    {
                                        objP_HTRX.ID = objP_HTRX.ID;
                                        objP_HTRX.NO = objP_HTRX.NO;
                                    }

                                    objP_HTRX.PERIOD = this.PERIOD;
                                    objP_HTRX.CYCLE = this.CYCLE;
                                    objP_HTRX.EMPCODE = sEmpNo;
                                    objP_HTRX.PAYCODE = sPaycode;
                                    objP_HTRX.SCURR_CODE = this.Local_Curr_Code;
                                    objP_HTRX.DEPARTMENT = this.DepartmentCode;
                                    objP_HTRX.COSTCENTER = this.CostCenterCode;
                                    objP_HTRX.CATEGORY = this.CategoryCode;
                                    objP_HTRX.COMPANY = this.Company;
                                    objP_HTRX.TRANSTYPE = GetTransType(sPaycode);
                                    objP_HTRX.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                                    objP_HTRX.CPFTYPE = objP_HTRX.CPFTYPE;

                                    if (objDt.Rows[iRow]["CURR_CODE"] != null)
                                        objP_HTRX.FCURR_CODE = objDt.Rows[iRow]["CURR_CODE"].ToString().Trim();
                                    else objP_HTRX.FCURR_CODE = objP_HTRX.FCURR_CODE;

                                    // Unlike the overtime branch, a numeric rate of zero is
                                    // applied here.
                                    if (objDt.Rows[iRow]["RATE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.RATE = Convert.ToDouble(objDt.Rows[iRow]["RATE"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11198). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["RATE"] != null ? objDt.Rows[iRow]["RATE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.RATE = objP_HTRX.RATE;

                                    if (objDt.Rows[iRow]["FREQUENCY"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.FREQUENCY = Convert.ToDouble(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11213). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["FREQUENCY"] != null ? objDt.Rows[iRow]["FREQUENCY"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.FREQUENCY = objP_HTRX.FREQUENCY;

                                    // For a BASIC code of allowance type, the frequency logic
                                    // below is bypassed. Its amount comes only from VALUE_EE in
                                    // the else-if further down, with the employer amount set to 0.
                                    if (sPaycode.Trim().ToUpper() != "BASIC")
                                    {
                                        if (objDt.Rows[iRow]["VALUE_ER"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objP_HTRX.AMT_ER = Convert.ToDouble(objDt.Rows[iRow]["VALUE_ER"].ToString());
                                            }
                                            catch (Exception ex)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11229). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["VALUE_ER"] != null ? objDt.Rows[iRow]["VALUE_ER"].ToString() : " null") + " " + ex.Message);
                                            }
                                        }
                                        else objP_HTRX.AMT_ER = 0;

                                        if (objDt.Rows[iRow]["VALUE_EE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                        {
                                            try
                                            {
                                                objP_HTRX.AMT_EE = Convert.ToDouble(objDt.Rows[iRow]["VALUE_EE"].ToString());
                                            }
                                            catch (Exception ex)
                                            {
                                                throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11247). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["VALUE_EE"] != null ? objDt.Rows[iRow]["VALUE_EE"].ToString() : " null") + " " + ex.Message);
                                            }
                                        }
                                        else objP_HTRX.AMT_EE = 0;

                                        // A frequency that cannot be converted counts as 0.
                                        // Pricing from frequency is then skipped, and the VALUE_EE
                                        // amount read just above stands.
                                        double _FREQ = 0;
                                        try
                                        {
                                            _FREQ = Convert.ToDouble(objDt.Rows[iRow]["FREQUENCY"].ToString());
                                        }
                                        catch (Exception)
                                        {
                                            _FREQ = 0;
                                        }

                                        if (objDt.Rows[iRow]["FREQUENCY"] != null &&
                                            !string.IsNullOrEmpty(objDt.Rows[iRow]["FREQUENCY"].ToString()) &&
                                            _FREQ != 0
                                            )
                                        {
                                            string _RATETYPE = string.Empty;
                                            if (objDt.Rows[iRow]["RATETYPE"] != null && !string.IsNullOrEmpty(objDt.Rows[iRow]["RATETYPE"].ToString()))
                                                _RATETYPE = objDt.Rows[iRow]["RATETYPE"].ToString().Trim();

                                            // With no rate type and an import definition for
                                            // frequency on this allowance code, the rate is the
                                            // recurring ("R") employee allowance effective on the
                                            // last day of the payroll month. The lookup uses
                                            // this.EMPCODE. If no such allowance exists, the
                                            // amount becomes 0, replacing any VALUE_EE.
                                            if (string.IsNullOrEmpty(_RATETYPE) && objImportTrxDt.LoadByKey("FREQUENCY", sPaycode, "ALLOWANCE"))
                                            {
                                                int _iMonth;
                                                int _iYear;
                                                int _DaysInMonth;
                                                DateTime _DaysDate;
                                                try
                                                {
                                                    // PERIOD must start with a four-digit year followed
                                                    // by a two-digit month. A malformed value fails this
                                                    // row only.
                                                    _iMonth = Convert.ToInt32(this.PERIOD.Substring(4, 2));
                                                    _iYear = Convert.ToInt32(this.PERIOD.Substring(0, 4));
                                                }
                                                catch (Exception ex)
                                                {
                                                    throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:11282). Code: " + sPaycode + " Value: " + (this.PERIOD != null ? this.PERIOD : " null") + " " + ex.Message);
                                                }
                                                // This finds the month-end date. For example,
                                                // "202402" gives year 2024, month 2, 29 days, and
                                                // the date 2024-02-29.
                                                _DaysInMonth = System.DateTime.DaysInMonth(_iYear, _iMonth);
                                                _DaysDate = clsLibrary.ResetDateTime(_iMonth.ToString(), _DaysInMonth.ToString(), _iYear.ToString());
                                                if (objEMP_ALW.LoadByKey(this.EMPCODE, sPaycode, _DaysDate, "R"))
                                                {

                                                    objP_HTRX.RATE = objEMP_ALW.AMT;

                                                    try
                                                    {
                                                        // The amount is frequency times the allowance
                                                        // amount. For example, 3 × 50000 = 150000.
                                                        objP_HTRX.AMT_EE = Convert.ToDouble(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim()) * objEMP_ALW.AMT;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11298). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["FREQUENCY"] != null ? objDt.Rows[iRow]["FREQUENCY"].ToString() : " null") + " " + ex.Message);
                                                    }
                                                }
                                                else objP_HTRX.AMT_EE = 0;
                                            }
                                            //if _RATETYPE=DR, compute amount based on employee's current daily rate
                                            else if (!string.IsNullOrEmpty(_RATETYPE) && _RATETYPE.Trim().ToUpper() == "DR")
                                            {
                                                // The daily rate comes from the employee's pay group
                                                // formulas, pay type, work hours and days. An empty
                                                // hours or days value counts as 0.
                                                Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL _ObjDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
                                                Lorrerex.eSolution.ePayroll.BO.Employee _Obj = new Lorrerex.eSolution.ePayroll.BO.Employee();
                                                _Obj.PayGroup.DailyRateFormula = objEmployee.DAYRATE_FMLR_CODE.Trim();
                                                _Obj.PayGroup.NplFormula = objEmployee.NPLRATE_FMLR_CODE.Trim();
                                                _Obj.PayType.Code = objEmployee.PAY_TYPE.Trim();
                                                _Obj.PayGroup.HourWorkPerYear = objEmployee.HRS_WORK_PERYEAR.ToString().Trim() == string.Empty ? 0D : Convert.ToDouble(objEmployee.HRS_WORK_PERYEAR);
                                                _Obj.PayGroup.DayWorkPerWeek = objEmployee.DAY_WORK_PERWEEK.ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(objEmployee.DAY_WORK_PERWEEK);
                                                _Obj.FundInitial = objEmployee.FUND_INITIAL.Trim();
                                                _Obj.IsCP22A_old = objEmployee.IS_CP22A_OLD.Trim();
                                                _Obj.WorkType = objEmployee.WP_TYPE.Trim();
                                                _Obj.PayGroup.Code = objEmployee.PAY_GROUP.Trim();
                                                _Obj.Period.Value = this.PERIOD;
                                                _Obj.Period.Year = this.PERIOD.Substring(0, 4);
                                                _Obj.No = this.EMPCODE;
                                                objP_HTRX.DAILYRATE = _ObjDAL.GetDailyRate(
                                                    _Obj,
                                                    this.COUNTRY,
                                                    this.ProfileCode,
                                                    this.CONNECTIONS,
                                                    this.TRANSACTIONS
                                                );

                                                // A daily rate that is zero or negative gives an
                                                // amount of 0. Otherwise the amount is frequency
                                                // times the daily rate; for example, 2 × 120000 =
                                                // 240000.
                                                if (objP_HTRX.DAILYRATE > 0)
                                                {
                                                    try
                                                    {
                                                        objP_HTRX.AMT_EE = Convert.ToDouble(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim()) * objP_HTRX.DAILYRATE;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11316). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["FREQUENCY"] != null ? objDt.Rows[iRow]["FREQUENCY"].ToString() : " null") + " " + ex.Message);
                                                    }
                                                }
                                                else objP_HTRX.AMT_EE = 0;
                                            }
                                            //if _RATETYPE=AT, compute amount based on the allowance's rate
                                            else if (!string.IsNullOrEmpty(_RATETYPE) && _RATETYPE.Trim().ToUpper() == "AT") //Allowance by type
                                            {
                                                // The allowance master is read for this code and the
                                                // year part of PERIOD. If it is missing, the amount
                                                // becomes 0.
                                                if (objAllowance != null && objAllowance.RowCount > 0) objAllowance.ClearDataSet();

                                                if (objAllowance.LoadByKey(sPaycode, PERIOD.Substring(0, 4)))
                                                {
                                                    objP_HTRX.RATE = objAllowance.RATE;

                                                    try
                                                    {
                                                        objP_HTRX.AMT_EE = Convert.ToDouble(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim()) * objAllowance.RATE;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11336). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["FREQUENCY"] != null ? objDt.Rows[iRow]["FREQUENCY"].ToString() : " null") + " " + ex.Message);
                                                    }
                                                }
                                                else objP_HTRX.AMT_EE = 0;
                                            }
                                        }
                                    }
                                    else if (clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.AMT_EE = Convert.ToDouble(objDt.Rows[iRow]["VALUE_EE"].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11355). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["VALUE_EE"] != null ? objDt.Rows[iRow]["VALUE_EE"].ToString() : " null") + " " + ex.Message);
                                        }
                                        objP_HTRX.AMT_ER = 0;
                                    }
                                    else
                                    {
                                        objP_HTRX.AMT_EE = 0;
                                        objP_HTRX.AMT_ER = 0;
                                    }

                                    // Rounding happens before the TORMENEX sign is applied, so the
                                    // sign change works on an amount that is already rounded.
                                    clsLibrary = new Library();
                                    if (this.COUNTRY == "INDONESIA")
                                        objP_HTRX.AMT_EE = Math.Round(objP_HTRX.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                    else
                                    {
                                        objP_HTRX.AMT_EE = clsLibrary.FltRound(clsLibrary.FltRound(objP_HTRX.AMT_EE, 8), 2);
                                    }

                                    // With TORMENEX on, the amount's size is kept and its sign
                                    // comes from the multiplier for this pay code and period. For
                                    // example, a rounded 5000 with a multiplier of -1 is stored as
                                    // -5000.
                                    if (_TORMENEX_ENABLED)
                                    {
                                        objP_HTRX.AMT_EE = Math.Abs(objP_HTRX.AMT_EE) * ComObj.MultipliedPosNeg(sPaycode,PERIOD, CONNECTIONS, TRANSACTIONS);
                                    }

                                    // The final employee amount is kept here for the zero check
                                    // after the save.
                                    dHTRXAmtEE = objP_HTRX.AMT_EE;


                                    if (objEXRATE != null && objEXRATE.RowCount > 0) objEXRATE.ClearDataSet();

                                    // The exchange rate uses the same order as in the overtime
                                    // branch, applied after the allowance amount has been set.
                                    if (!string.IsNullOrEmpty(objP_HTRX.FCURR_CODE) && sLocalCurrCode == objP_HTRX.FCURR_CODE)
                                        objP_HTRX.EXCHANGE_RATE = 1;
                                    else if (objDt.Rows[iRow]["EXRATE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.EXCHANGE_RATE = Convert.ToDouble(objDt.Rows[iRow]["EXRATE"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11391). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["EXRATE"] != null ? objDt.Rows[iRow]["EXRATE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else if (objDt.Rows[iRow]["CURR_CODE"] != null && objEXRATE.LoadByKey(sLocalCurrCode, objDt.Rows[iRow]["CURR_CODE"].ToString(), PERIOD)) objP_HTRX.EXCHANGE_RATE = objEXRATE.EX_RATE;
                                    else objP_HTRX.EXCHANGE_RATE = objP_HTRX.EXCHANGE_RATE;

                                    objP_HTRX.FAMOUNT_EE = objP_HTRX.EXCHANGE_RATE * objP_HTRX.AMT_EE;
                                    objP_HTRX.FAMOUNT_ER = objP_HTRX.EXCHANGE_RATE * objP_HTRX.AMT_ER;

                                    objP_HTRX.FACTOR = objP_HTRX.FACTOR;
                                    objP_HTRX.OT_TYPE = objP_HTRX.OT_TYPE;

                                    // An existing description is kept. Otherwise it is taken from
                                    // the allowance master for the period's year, or left empty.
                                    if (!string.IsNullOrEmpty(objP_HTRX.DESCR)) objP_HTRX.DESCR = objP_HTRX.DESCR;
                                    else
                                    {
                                        if (objAllowance.RowCount > 0) objAllowance.ClearDataSet();
                                        if (objAllowance.LoadByKey(sPaycode, PERIOD.Substring(0, 4)))
                                            objP_HTRX.DESCR = objAllowance.DESC;
                                        else objP_HTRX.DESCR = "";
                                    }

                                    objP_HTRX.DAY = objP_HTRX.DAY;
                                    objP_HTRX.HOUR = objP_HTRX.HOUR;
                                    objP_HTRX.HOURLYRATE = objP_HTRX.HOURLYRATE;
                                    objP_HTRX.DAILYRATE = objP_HTRX.DAILYRATE;
                                    objP_HTRX.DAILYAMT = objP_HTRX.DAILYAMT;
                                    objP_HTRX.HOURLYAMT = objP_HTRX.HOURLYAMT;

                                    objP_HTRX.CV_AMT_EE = objP_HTRX.CV_AMT_EE;
                                    objP_HTRX.CV_AMT_ER = objP_HTRX.CV_AMT_ER;

                                    objP_HTRX.BATCH_GROUP = this.BATCH_GROUP;
                                    objP_HTRX.TRIAL_RUN = "F";
                                    objP_HTRX.Save();

                                    /*
                                     * Remove the breakdown allowance when the amount is zero
                                     * */
                                    if (objP_DTRXAW.RowCount > 0) objP_DTRXAW.ClearDataSet();
                                    // After the save, a zero amount removes the matching breakdown
                                    // row for this record's number. Codes starting with "&" are
                                    // kept even when zero. The lookup uses this.EMPCODE.
                                    if (dHTRXAmtEE == 0 &&
                                        objP_DTRXAW.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, sPaycode, objP_HTRX.NO, 'F') &&
                                        !sPaycode.StartsWith("&"))
                                    {
                                        objP_DTRXAW.ID = objP_DTRXAW.ID;
                                        objP_DTRXAW.DeleteCurrentRow();
                                        objP_DTRXAW.Save(0);
                                    }

                                    iProcessed++;
                                    
                                    // The staging row is removed only after the record and any
                                    // breakdown cleanup have been saved.
                                    if (bImportAllowanceBreakdown) objTABLE_REF.DeletePerID(objDt.Rows[iRow]["ID"]);
                                    else objTABLE_REF.DeletePerTabFieldEmpNo(objDt.Rows[iRow]["TABLE_NAME"].ToString().Trim(), objDt.Rows[iRow]["FIELD"].ToString().Trim(), sEmpNo);
                                    #endregion
                                }
                                else if (GetTransType(sPaycode.Trim()).Trim() == "SHIFT" && !string.IsNullOrEmpty(sPaycode) && objPPARA_SF.LoadByKeyByProfileCode(ProfileCode, sPaycode.Trim()))
                                {
                                    #region
                                    int _iNo;
                                    double _dRate;
                                    try
                                    {
                                        // The record's number comes from the shift setting's
                                        // SHIFT_STATUS.
                                        _iNo = objPPARA_SF.SHIFT_STATUS;
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("P_HTRX.NO variable data error. Payrollmain.cs(ln:11461). Code: " + sPaycode + " Value: " + (objPPARA_SF.SHIFT_STATUS != 0 ? objPPARA_SF.SHIFT_STATUS.ToString() : " 0") + " " + ex.Message);
                                    }


                                    // Shift records are stored and looked up under the shift
                                    // description, not under the imported code.
                                    if (!objP_HTRX.LoadByKey(this.PERIOD, this.CYCLE, sEmpNo, objPPARA_SF.SHIFT_DESC.Trim(), GetTransType(sPaycode.Trim()), 'F', _iNo))
                                        objP_HTRX.AddNew();
                                    else
                                    {
                                        objP_HTRX.Rewind();
                                        objP_HTRX.ID = objP_HTRX.ID;
                                    }
                                    objP_HTRX.PERIOD = this.PERIOD;
                                    objP_HTRX.CYCLE = this.CYCLE;
                                    objP_HTRX.EMPCODE = sEmpNo;
                                    objP_HTRX.PAYCODE = objPPARA_SF.SHIFT_DESC;
                                    objP_HTRX.NO = _iNo;
                                    objP_HTRX.SCURR_CODE = this.Local_Curr_Code;
                                    objP_HTRX.DEPARTMENT = this.DepartmentCode;
                                    objP_HTRX.COSTCENTER = this.CostCenterCode;
                                    objP_HTRX.CATEGORY = this.CategoryCode;
                                    objP_HTRX.COMPANY = this.Company;
                                    objP_HTRX.TRANSTYPE = GetTransType(sPaycode);
                                    objP_HTRX.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                                    objP_HTRX.CPFTYPE = objP_HTRX.CPFTYPE;

                                    if (objDt.Rows[iRow]["CURR_CODE"] != null)
                                        objP_HTRX.FCURR_CODE = objDt.Rows[iRow]["CURR_CODE"].ToString().Trim();
                                    else objP_HTRX.FCURR_CODE = objP_HTRX.FCURR_CODE;

                                    if (objEXRATE != null && objEXRATE.RowCount > 0) objEXRATE.ClearDataSet();

                                    if (!string.IsNullOrEmpty(objP_HTRX.FCURR_CODE) && sLocalCurrCode == objP_HTRX.FCURR_CODE)
                                        objP_HTRX.EXCHANGE_RATE = 1;
                                    else if (objDt.Rows[iRow]["EXRATE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.EXCHANGE_RATE = Convert.ToDouble(objDt.Rows[iRow]["EXRATE"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11503). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["EXRATE"] != null ? objDt.Rows[iRow]["EXRATE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else if (objDt.Rows[iRow]["CURR_CODE"] != null && objEXRATE.LoadByKey(sLocalCurrCode, objDt.Rows[iRow]["CURR_CODE"].ToString(), PERIOD)) objP_HTRX.EXCHANGE_RATE = objEXRATE.EX_RATE;
                                    else objP_HTRX.EXCHANGE_RATE = objP_HTRX.EXCHANGE_RATE;

                                    try
                                    {
                                        // The row's RATE must convert to a number even when it is
                                        // later ignored. A blank or invalid rate throws, and the
                                        // row is marked failed.
                                        _dRate = Convert.ToDouble(objDt.Rows[iRow]["RATE"].ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11521). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["RATE"] != null ? objDt.Rows[iRow]["RATE"].ToString() : " null") + " " + ex.Message);
                                    }
                                    // A rate that is non-numeric or zero keeps the stored rate.
                                    if (objDt.Rows[iRow]["RATE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(objDt.Rows[iRow]["RATE"].ToString()) != 0)
                                        objP_HTRX.RATE = Convert.ToDouble(objDt.Rows[iRow]["RATE"].ToString().Trim());
                                    else objP_HTRX.RATE = objP_HTRX.RATE;

                                    if (objDt.Rows[iRow]["FREQUENCY"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.FREQUENCY = Convert.ToDouble(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11536). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["FREQUENCY"] != null ? objDt.Rows[iRow]["FREQUENCY"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.FREQUENCY = 0;
                                    // A BASIC code is never priced as frequency times rate here;
                                    // it always takes VALUE_EE. For other codes, 2 × 15000 =
                                    // 30000.
                                    if (sPaycode.Trim().ToUpper() != "BASIC" && objP_HTRX.FREQUENCY != 0 && objP_HTRX.RATE != 0)
                                        objP_HTRX.AMT_EE = (objP_HTRX.FREQUENCY * objP_HTRX.RATE);
                                    else if (objDt.Rows[iRow]["VALUE_EE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.AMT_EE = Convert.ToDouble(objDt.Rows[iRow]["VALUE_EE"].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11551). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["VALUE_EE"] != null ? objDt.Rows[iRow]["VALUE_EE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.AMT_EE = 0;

                                    if (objDt.Rows[iRow]["VALUE_ER"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.AMT_ER = Convert.ToDouble(objDt.Rows[iRow]["VALUE_ER"].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11564). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["VALUE_ER"] != null ? objDt.Rows[iRow]["VALUE_ER"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.AMT_ER = 0;

                                    clsLibrary = new Library();
                                    if (this.COUNTRY == "INDONESIA")
                                        objP_HTRX.AMT_EE = Math.Round(objP_HTRX.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                    else
                                    {
                                        objP_HTRX.AMT_EE = clsLibrary.FltRound(clsLibrary.FltRound(objP_HTRX.AMT_EE, 8), 2);
                                    }

                                    objP_HTRX.FAMOUNT_EE = objP_HTRX.EXCHANGE_RATE * objP_HTRX.AMT_EE;
                                    objP_HTRX.FAMOUNT_ER = objP_HTRX.EXCHANGE_RATE * objP_HTRX.AMT_ER;

                                    objP_HTRX.FACTOR = objP_HTRX.FACTOR;
                                    objP_HTRX.OT_TYPE = objP_HTRX.OT_TYPE;

                                    objP_HTRX.DESCR = objP_HTRX.DESCR;

                                    objP_HTRX.DAY = objP_HTRX.DAY;
                                    objP_HTRX.HOUR = objP_HTRX.HOUR;
                                    objP_HTRX.HOURLYRATE = objP_HTRX.HOURLYRATE;
                                    objP_HTRX.DAILYRATE = objP_HTRX.DAILYRATE;
                                    objP_HTRX.DAILYAMT = objP_HTRX.DAILYAMT;
                                    objP_HTRX.HOURLYAMT = objP_HTRX.HOURLYAMT;

                                    objP_HTRX.CV_AMT_EE = objP_HTRX.CV_AMT_EE;
                                    objP_HTRX.CV_AMT_ER = objP_HTRX.CV_AMT_ER;

                                    objP_HTRX.BATCH_GROUP = this.BATCH_GROUP;
                                    objP_HTRX.TRIAL_RUN = "F";
                                    objP_HTRX.Save();
                                    iProcessed++;

                                    if (bImportAllowanceBreakdown) objTABLE_REF.DeletePerID(objDt.Rows[iRow]["ID"]);
                                    else objTABLE_REF.DeletePerTabFieldEmpNo(objDt.Rows[iRow]["TABLE_NAME"].ToString().Trim(), objDt.Rows[iRow]["FIELD"].ToString().Trim(), sEmpNo);

                                    // The shift settings are cleared so the next row's lookup
                                    // starts empty.
                                    if (objPPARA_SF.RowCount > 0) objPPARA_SF.ClearDataSet();
                                    #endregion
                                }
                                else if (CodeInWages(sPaycode.Trim().ToUpper()))
                                {
                                    if (!objP_HTRX.LoadByKey(this.PERIOD, this.CYCLE, sEmpNo, sPaycode, GetTransType(sPaycode.Trim()), 'F')) objP_HTRX.AddNew();
                                    else
                                    {
                                        objP_HTRX.Rewind();
                                        objP_HTRX.ID = objP_HTRX.ID;
                                    }
                                    objP_HTRX.PERIOD = this.PERIOD;
                                    objP_HTRX.CYCLE = this.CYCLE;
                                    objP_HTRX.EMPCODE = sEmpNo;
                                    objP_HTRX.PAYCODE = sPaycode;

                                    // Allowance-type codes arriving here get the fixed number -69,
                                    // which is outside the range of numbers counted from -994
                                    // downward. Other types get a number from the profile.
                                    if (GetTransType(sPaycode).ToString().ToUpper().Trim() == "ALLOW")
                                        objP_HTRX.NO = -69;
                                    else
                                        objP_HTRX.NO = GetOTNO(sPaycode, this.ProfileCode, GetTransType(sPaycode));

                                    objP_HTRX.SCURR_CODE = this.Local_Curr_Code;
                                    objP_HTRX.DEPARTMENT = this.DepartmentCode;
                                    objP_HTRX.COSTCENTER = this.CostCenterCode;
                                    objP_HTRX.CATEGORY = this.CategoryCode;
                                    objP_HTRX.COMPANY = this.Company;
                                    objP_HTRX.TRANSTYPE = GetTransType(sPaycode);
                                    objP_HTRX.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                                    objP_HTRX.CPFTYPE = objP_HTRX.CPFTYPE;

                                    if (objDt.Rows[iRow]["CURR_CODE"] != null)
                                        objP_HTRX.FCURR_CODE = objDt.Rows[iRow]["CURR_CODE"].ToString().Trim();
                                    else objP_HTRX.FCURR_CODE = objP_HTRX.FCURR_CODE;

                                    if (objEXRATE != null && objEXRATE.RowCount > 0) objEXRATE.ClearDataSet();

                                    if (!string.IsNullOrEmpty(objP_HTRX.FCURR_CODE) && sLocalCurrCode == objP_HTRX.FCURR_CODE)
                                        objP_HTRX.EXCHANGE_RATE = 1;
                                    else if (objDt.Rows[iRow]["EXRATE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["EXRATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.EXCHANGE_RATE = Convert.ToDouble(objDt.Rows[iRow]["EXRATE"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.EXRATE variable data error. Payrollmain.cs(ln:11650). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["EXRATE"] != null ? objDt.Rows[iRow]["EXRATE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else if (objDt.Rows[iRow]["CURR_CODE"] != null && objEXRATE.LoadByKey(sLocalCurrCode, objDt.Rows[iRow]["CURR_CODE"].ToString(), PERIOD)) objP_HTRX.EXCHANGE_RATE = objEXRATE.EX_RATE;
                                    else objP_HTRX.EXCHANGE_RATE = objP_HTRX.EXCHANGE_RATE;

                                    if (objDt.Rows[iRow]["RATE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["RATE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.RATE = Convert.ToDouble(objDt.Rows[iRow]["RATE"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.RATE variable data error. Payrollmain.cs(ln:11668). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["RATE"] != null ? objDt.Rows[iRow]["RATE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.RATE = 0;

                                    if (objDt.Rows[iRow]["FREQUENCY"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.FREQUENCY = Convert.ToDouble(objDt.Rows[iRow]["FREQUENCY"].ToString().Trim());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.FREQUENCY variable data error. Payrollmain.cs(ln:11681). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["FREQUENCY"] != null ? objDt.Rows[iRow]["FREQUENCY"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.FREQUENCY = 0; // reset so a previous row's frequency is not carried over

                                    // The BASIC check reads the record's pay code as just set from
                                    // sPaycode. A BASIC record always takes VALUE_EE.
                                    if (objP_HTRX.PAYCODE.Trim().ToUpper() != "BASIC" && objP_HTRX.FREQUENCY != 0 && objP_HTRX.RATE != 0)
                                        objP_HTRX.AMT_EE = (objP_HTRX.FREQUENCY * objP_HTRX.RATE);
                                    else if (objDt.Rows[iRow]["VALUE_EE"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_EE"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.AMT_EE = Convert.ToDouble(objDt.Rows[iRow]["VALUE_EE"].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.VALUE_EE variable data error. Payrollmain.cs(ln:11696). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["VALUE_EE"] != null ? objDt.Rows[iRow]["VALUE_EE"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.AMT_EE = 0;

                                    if (objDt.Rows[iRow]["VALUE_ER"] != null && clsLibrary.isNumeric(objDt.Rows[iRow]["VALUE_ER"].ToString().Trim(), System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            objP_HTRX.AMT_ER = Convert.ToDouble(objDt.Rows[iRow]["VALUE_ER"].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("TABLE_REF.VALUE_ER variable data error. Payrollmain.cs(ln:11709). Code: " + sPaycode + " Value: " + (objDt.Rows[iRow]["VALUE_ER"] != null ? objDt.Rows[iRow]["VALUE_ER"].ToString() : " null") + " " + ex.Message);
                                        }
                                    }
                                    else objP_HTRX.AMT_ER = 0;

                                    clsLibrary = new Library();
                                    if (this.COUNTRY == "INDONESIA")
                                        objP_HTRX.AMT_EE = Math.Round(objP_HTRX.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                    else
                                    {
                                        objP_HTRX.AMT_EE = clsLibrary.FltRound(clsLibrary.FltRound(objP_HTRX.AMT_EE, 8), 2);
                                    }

                                    objP_HTRX.FAMOUNT_EE = objP_HTRX.EXCHANGE_RATE * objP_HTRX.AMT_EE;
                                    objP_HTRX.FAMOUNT_ER = objP_HTRX.EXCHANGE_RATE * objP_HTRX.AMT_ER;

                                    objP_HTRX.FACTOR = objP_HTRX.FACTOR;
                                    objP_HTRX.OT_TYPE = objP_HTRX.OT_TYPE;

                                    objP_HTRX.DESCR = objP_HTRX.DESCR;

                                    objP_HTRX.DAY = objP_HTRX.DAY;
                                    objP_HTRX.HOUR = objP_HTRX.HOUR;
                                    objP_HTRX.HOURLYRATE = objP_HTRX.HOURLYRATE;
                                    objP_HTRX.DAILYRATE = objP_HTRX.DAILYRATE;
                                    objP_HTRX.DAILYAMT = objP_HTRX.DAILYAMT;
                                    objP_HTRX.HOURLYAMT = objP_HTRX.HOURLYAMT;

                                    objP_HTRX.CV_AMT_EE = objP_HTRX.CV_AMT_EE;
                                    objP_HTRX.CV_AMT_ER = objP_HTRX.CV_AMT_ER;

                                    objP_HTRX.BATCH_GROUP = this.BATCH_GROUP;
                                    objP_HTRX.TRIAL_RUN = "F";
                                    objP_HTRX.Save();
                                    iProcessed++;

                                    if (bImportAllowanceBreakdown) objTABLE_REF.DeletePerID(objDt.Rows[iRow]["ID"]);
                                    else objTABLE_REF.DeletePerTabFieldEmpNo(objDt.Rows[iRow]["TABLE_NAME"].ToString().Trim(), objDt.Rows[iRow]["FIELD"].ToString().Trim(), sEmpNo);
                                }
                                else if (!string.IsNullOrEmpty(sPaycode) && sPaycode.Trim().ToUpper() == "PAYCODE")
                                {
                                    if (bImportAllowanceBreakdown) objTABLE_REF.DeletePerID(objDt.Rows[iRow]["ID"]);
                                    else objTABLE_REF.DeletePerTabFieldEmpNo(objDt.Rows[iRow]["TABLE_NAME"].ToString().Trim(), objDt.Rows[iRow]["FIELD"].ToString().Trim(), sEmpNo);
                                    continue;
                                }
                                else
                                {
                                    // For an unknown code, the message is stored on the staging
                                    // row, which stays for correction. The miss is counted in
                                    // _INOTPROCESSED, not in the iNotProcessed parameter.
                                    objTABLE_REF.UpdateMessagePerID(objDt.Rows[iRow]["ID"], "CODE TYPE DOESN'T EXIST.");
                                    this._iNotProcessed++;
                                    clsMessageLog.LogThis("ERROR: '" + sPaycode + "' CODE TYPE INVALID! EMPCODE=" + sEmpNo, 0, "PAYROLLMAIN.CS", this.PERIOD, this.CYCLE, "SYSTEM-TABLE_REF", "PROCESS");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A row-level failure writes the message onto that staging row and
                            // logs it. The loop then goes on to the next row, and the failed row
                            // stays in staging.
                            objTABLE_REF.UpdateMessagePerID(objDt.Rows[iRow]["ID"], ex.Message.ToString());
                            clsMessageLog.LogThis(ex.Message + " EMPCODE: " + sEmpNo, 0, "PAYROLLMAIN.CS", this.PERIOD, this.CYCLE, "SYSTEM-TABLE_REF", "PROCESS");

                        }
                    }
                }

                // The transfer counts as started even if every row failed. Payroll processing
                // below still runs.
                bTransferStart = true;

                // ProcessedEmployees is saved and restored around processing, so running it for
                // one employee here does not change the caller's count.
                int iPE = this.ProcessedEmployees;
                this._ReloadBasic = true;
                // Cycle "B" runs bonus processing and cycle "S" runs special processing, each
                // after setting CTYPE. Every other cycle uses normal processing with the CTYPE it
                // already had.
                if (this.CYCLE.Trim() == "B")
                {
                    this.CTYPE = "BONUS";
                    this.ProcessBonus(EMP_NO);
                }
                else if (this.CYCLE.Trim() == "S")
                {
                    this.CTYPE = "SPECIAL";
                    this.Process(EMP_NO);
                }
                else
                    this.Process(EMP_NO);

                this.ProcessedEmployees = iPE;

                // The run of an employee commits only a transaction it opened itself, so the
                // transfer commits the one it opened here.
                if (bOwnTransaction)
                {
                    TRANSACTIONS.Commit();
                    TRANSACTIONS = null;
                }

                // These overtime totals are reset so the next employee's transfer starts from
                // zero.
                this._NORMAL_OT10C = 0;
                this._NORMAL_OT15C = 0;
                this._NORMAL_OT20C = 0;
            }
            catch (Exception ex)
            {
                // A failure outside the per-row handling is logged and makes the method return
                // false. A transaction opened here is rolled back; a caller's is left to it.
                string sMsg = (ex.Message.ToString());

                bTransferStart = false;
                if (bOwnTransaction && TRANSACTIONS != null)
                {
                    TRANSACTIONS.Rollback();
                    TRANSACTIONS = null;
                    clsMessageLog.TRANSACTIONS = null;
                }
                clsMessageLog.LogThis(sMsg + " EMPCODE: " + sEmpNo, 0, "PAYROLLMAIN.CS", this.PERIOD, this.CYCLE, "SYSTEM-TABLE_REF", "PROCESS");
            }

            objCategory = null;
            return bTransferStart;
        }
    }
}
