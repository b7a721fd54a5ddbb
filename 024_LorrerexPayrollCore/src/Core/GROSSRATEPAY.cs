/*
 * Recomputes one employee's allowance, leave, overtime, shift and rest-day pay transactions for a
 * period and cycle. It also rebuilds the wage bases and subject totals (CPF, EPF, SOCSO, EIS, HRD,
 * PCB, union, NPL, GRP and OT) that later stages read from its public properties.
 * GeneratePayTransaction is the entry point and runs Recalc_Allw_GRP. That method walks the
 * allowance rows, prices leave-type codes through ProcessGRP and GetGRPrate, passes prorated codes
 * to PRORATEDALLOWANCE, and then rebuilds subject totals through CalGRPNPLOTMain. GetGRPrate in
 * "GRP" mode regenerates overtime through OVERTIME and swaps the old OT share of the CPF bases for
 * the new one. The caller must fill the identity, period, staff-type and salary properties and
 * assign Com and lib first, and many bases are only ever added to, so a repeated run on the same
 * instance adds the same amounts again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.PayrollCore;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core {
    /// <summary>
    /// Holds the whole per-employee run state in public properties and fields. The helper
    /// calculators (OVERTIME, PRORATEDALLOWANCE, BASICSALARY) receive this state as field-by-field
    /// copies made at the moment each one is built or called.
    /// </summary>
    public class GROSSRATEPAY {
        /// <summary>
        /// Per-month shift totals written by CalcShift in call order. There are seven slots; totals
        /// for later months still count toward the shift average but are not stored here.
        /// </summary>
        public double[] ar = new double[7];
        /// <summary>
        /// Decimal places used for rounding. GeneratePayTransaction overwrites it with Com.DECIMALP
        /// after Com.GetDecimal runs, so the initial value of 2 holds only before that call.
        /// </summary>
        public int DECIMALP = 2;
        /// <summary>
        /// Results of the last ProcessGRP call: the leave amount, its daily rate and its hourly
        /// rate. Recalc_Allw_GRP clears all three for each row and then writes them into the
        /// allowance transaction.
        /// </summary>
        protected double LEAVEAMT;
        protected double LEAVEDRATE;
        protected double LEAVEHRATE;
        /// <summary>
        /// Row number of the allowance transaction being priced. ProcessGRP uses it to find that
        /// row's frequency.
        /// </summary>
        protected int LEAVENO;
        /// <summary>
        /// Compared with FCURR_CODE and each row's source currency to choose exchange rates. When
        /// it is empty, ApplyAllowanceExchangeRate falls back to a rate of 1 and CV_AMT_EE is taken
        /// from the foreign amount.
        /// </summary>
        public string LOCAL_CURR_CODE = string.Empty;
        /// <summary>
        /// When "1", the looked-up rate is used even when the currencies match. In a reload run it
        /// also multiplies the local amount by the row's rate.
        /// </summary>
        public string IsCurrencyPO = string.Empty;
        /// <summary>
        /// Only the trimmed value "MULTI" enables the rate lookup and the filling of blank foreign
        /// amounts in ApplyAllowanceExchangeRate.
        /// </summary>
        public string IS_MULTI_CURRENCY = string.Empty;
        /// <summary>
        /// Leave pay row for the code last handled by ProcessGRP. GetGRPrate reads its OT_TYPE, and
        /// returns 0 when this table holds no rows.
        /// </summary>
        protected _P_DTRXLV wwTableLvpay;
        /// <summary>
        /// Script engine. Recalc_Allw_GRP and several total builders create it; some of them set it
        /// to null when they finish. Methods that read SM therefore rely on one of those having
        /// just created it.
        /// </summary>
        protected Lorrerex.PayrollScript.Core.SCRIPT_MAIN SM;
        /// <summary>
        /// Shared by every table object created here, so all reads and saves run on the caller's
        /// connection and transaction.
        /// </summary>
        public IDbConnection CONNECTIONS;
        public IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Must be assigned before any call. It supplies decimal places, period stepping, the pay
        /// transaction check and the rate formulas.
        /// </summary>
        public COMPUTATIONS Com;
        /// <summary>
        /// Must be assigned before ProcessGRP, GetGRPrate or the shift totals run, because they
        /// round with it before creating their own. Several methods replace it with a new Library
        /// as they go.
        /// </summary>
        public Library lib;
        /// <summary>
        /// Rate of the last factor-1 overtime row seen while TORMENEX_ENABLED is set; overtime rows
        /// with a higher factor are priced from it. It starts at 0 and keeps its value between
        /// calls.
        /// </summary>
        private double OT_10_TORMENEX = 0;
        /// <summary>
        /// Set to "99" before each allowance row and replaced by the allowance's formula code at
        /// the end of GetGRPrate. Recalc_Allw_GRP reads "99" to mean that no formula was applied to
        /// the row.
        /// </summary>
        private string GLOBAL_FORMULA_TYPE;
        /// <summary>
        /// Sum of GRP-flagged shift amounts from getTotalShiftSubj_toOT. Nothing here resets it, so
        /// it grows across calls on one instance.
        /// </summary>
        private double TOTALSHIFT_SUB_GRP = 0;
        /// <summary>
        /// Foreign-currency counterparts of the CPF total, additional and ordinary wage bases. They
        /// are kept beside CPFWAGE, CPFAWWAGE and CPFORDWAGE and updated in the same places.
        /// </summary>
        public double FCPFWAGE = 0;
        public double FCPFAWWAGE = 0;
        public double FCPFOWWAGE = 0;
        /// <summary>
        /// In a MED run with an empty fixed-allowance list, prorated codes are skipped unless this
        /// flag is set.
        /// </summary>
        public bool TransferClaimProrateAllowance = false;

        /// <summary>
        /// Leaves the identity fields, the connection and wwTableLvpay unset, so callers using this
        /// constructor must fill them before a run.
        /// </summary>
        public GROSSRATEPAY() {
        }
        /// <summary>
        /// Stores the keys and the shared connection and transaction. It also prepares an empty
        /// leave pay table, so GetGRPrate can test wwTableLvpay before ProcessGRP has run.
        /// </summary>
        public GROSSRATEPAY(string EMPCODE, string PERIOD, string CYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS) : this() {
            this.EMPCODE = EMPCODE;
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
            wwTableLvpay = new _P_DTRXLV(CONNECTIONS, TRANSACTIONS);
        }

        /// <summary>
        /// When "T", CalGRPNPLOTMain also adds the OT-subject allowance and shift amounts that
        /// other cycles of the same period paid.
        /// </summary>
        public string OTRDAllCycle {
            get {
                return _OTRDAllCycle;
            }
            set {
                _OTRDAllCycle = value;
            }
        }
        private string _OTRDAllCycle;
        /// <summary>
        /// Country switch for the wage-base rules. "SINGAPORE" (the default), "MALAYSIA" and
        /// "INDONESIA" take separate branches; any other value follows the non-Malaysian paths.
        /// </summary>
        public string COUNTRY {
            get {
                return _COUNTRY;
            }
            set {
                _COUNTRY = value;
            }
        }
        /// <summary>
        /// Passed through to OVERTIME; not read here.
        /// </summary>
        public string LINK_LEAVE {
            get {
                return _LINK_LEAVE;
            }
            set {
                _LINK_LEAVE = value;
            }
        }
        /// <summary>
        /// Passed through to OVERTIME; not read here.
        /// </summary>
        public string AUTO_BAOT {
            get {
                return _AUTO_BAOT;
            }
            set {
                _AUTO_BAOT = value;
            }
        }
        /// <summary>
        /// Malaysian wage bases: EPF total and ordinary, voluntary EPF, SOCSO, EIS, HRD and PCB.
        /// Allowance, shift and rest-day rows add to them while ISCPF is true, and nothing in this
        /// class resets them.
        /// </summary>
        public double EPF_WAGE {
            get {
                return _EPF_WAGE;
            }
            set {
                _EPF_WAGE = value;
            }
        }
        public double EPFORD_WAGE {
            get {
                return _EPFORD_WAGE;
            }
            set {
                _EPFORD_WAGE = value;
            }
        }
        public double EPFVOL_WAGE {
            get {
                return _EPFVOL_WAGE;
            }
            set {
                _EPFVOL_WAGE = value;
            }
        }

        public double EPFVOLORD_WAGE {
            get {
                return _EPFVOLORD_WAGE;
            }
            set {
                _EPFVOLORD_WAGE = value;
            }
        }
        public double SOCSO_WAGE {
            get {
                return _SOCSO_WAGE;
            }
            set {
                _SOCSO_WAGE = value;
            }
        }
        public double EIS_WAGE {
            get {
                return _EIS_WAGE;
            }
            set {
                _EIS_WAGE = value;
            }
        }
        public double HRD_WAGE {
            get {
                return _HRD_WAGE;
            }
            set {
                _HRD_WAGE = value;
            }
        }
        public double PCB_WAGE {
            get {
                return _PCB_WAGE;
            }
            set {
                _PCB_WAGE = value;
            }
        }
        public double MSO_WAGE {
            get {
                return _MSO_WAGE;
            }
            set {
                _MSO_WAGE = value;
            }
        }
        /// <summary>
        /// Bonus-side tax and EPF bases for rows whose PCB frequency marks them as additional pay.
        /// GetTaxExemption lowers BONUS_PCB_WAGE by the exempt part of such rows.
        /// </summary>
        public double BONUS_PCB_WAGE {
            get {
                return _BONUS_PCB_WAGE;
            }
            set {
                _BONUS_PCB_WAGE = value;
            }
        }
        public double BONUS_EPF_WAGE {
            get {
                return _BONUS_EPF_WAGE;
            }
            set {
                _BONUS_EPF_WAGE = value;
            }
        }
        public double BONUS_EPFVOL_WAGE {
            get {
                return _BONUS_EPFVOL_WAGE;
            }
            set {
                _BONUS_EPFVOL_WAGE = value;
            }
        }
        /// <summary>
        /// Tax exemption found for the period. It is written only when the exemption is positive,
        /// so a zero result leaves the earlier value in place.
        /// </summary>
        public double NTAXEXEMPTAMT {
            get {
                return _NTAXEXEMPTAMT;
            }
            set {
                _NTAXEXEMPTAMT = value;
            }
        }
        public double TOTAL_EPFEE {
            get {
                return _TOTAL_EPFEE;
            }
            set {
                _TOTAL_EPFEE = value;
            }
        }
        public double TOTAL_EPFER {
            get {
                return _TOTAL_EPFER;
            }
            set {
                _TOTAL_EPFER = value;
            }
        }
        public double TOTAL_EPFVOLEE {
            get {
                return _TOTAL_EPFVOLEE;
            }
            set {
                _TOTAL_EPFVOLEE = value;
            }
        }
        public double TOTAL_EPFVOLER {
            get {
                return _TOTAL_EPFVOLER;
            }
            set {
                _TOTAL_EPFVOLER = value;
            }
        }
        public double TOTAL_SOCSOEE {
            get {
                return _TOTAL_SOCSOEE;
            }
            set {
                _TOTAL_SOCSOEE = value;
            }
        }
        public double TOTAL_SOCSOER {
            get {
                return _TOTAL_SOCSOER;
            }
            set {
                _TOTAL_SOCSOER = value;
            }
        }
        public double TOTAL_HRD {
            get {
                return _TOTAL_HRD;
            }
            set {
                _TOTAL_HRD = value;
            }
        }
        public double TOTAL_EPFWAGE {
            get {
                return _TOTAL_EPFWAGE;
            }
            set {
                _TOTAL_EPFWAGE = value;
            }
        }
        public double TOTAL_SOCSOWAGE {
            get {
                return _TOTAL_SOCSOWAGE;
            }
            set {
                _TOTAL_SOCSOWAGE = value;
            }
        }
        /// <summary>
        /// Passed to PRORATEDALLOWANCE; this class does not read it itself.
        /// </summary>
        public DataTable NPL_TABLE {
            get {
                return _NPL_TABLE;
            }
            set {
                _NPL_TABLE = value;
            }
        }
        private DataTable _NPL_TABLE;
        public bool DO_SPEED_UP_CPF {
            get {
                return _DO_SPEED_UP_CPF;
            }
            set {
                _DO_SPEED_UP_CPF = value;
            }
        }
        private bool _DO_SPEED_UP_CPF;
        public string IS_FOREIGN_TAX {
            get {
                return _IS_FOREIGN_TAX;
            }
            set {
                _IS_FOREIGN_TAX = value;
            }
        }
        private string _IS_FOREIGN_TAX;
        /// <summary>
        /// Unit of the allowance being priced, read from the allowance master. "H" prices leave by
        /// the hour; "O" or "A" lets a script rate replace the computed rate for "&amp;" codes.
        /// </summary>
        public string FACTOR_UNIT {
            get;
            set;
        }
        /// <summary>
        /// Malaysian bonus totals: nCPFBonusAmt holds all IS_BONUS rows and nCPFBonusAmt2 the bonus
        /// rows that are not voluntary. Both are reset only when ISCPF is true at the start of
        /// getTotalAllowSubj_toOT.
        /// </summary>
        public double nCPFBonusAmt {
            get;
            set;
        }
        public double nCPFBonusAmt2 {
            get;
            set;
        }
        /// <summary>
        /// Divides a daily script rate into an hourly rate in ProcessGRP. A value of 0 gives an
        /// infinite or NaN hourly rate, since double division does not throw.
        /// </summary>
        public double WORKINGHOURS {
            get;
            set;
        }
        /// <summary>
        /// Period in yyyymm form, passed from CalShfNPL_GRP to CalcShift for each month visited.
        /// </summary>
        public string STARTPERIOD;
        /// <summary>
        /// Counters shared by CalShfNPL_GRP and CalcShift. NKOUNT counts months with a positive
        /// shift total, ii is the next ar slot, NYMONTH and NYYEAR walk back month by month, and
        /// COUNT is the averaging window.
        /// </summary>
        public int NKOUNT = 0, ii = 0, i = 0, NYMONTH = 0, NYYEAR = 0, COUNT = 0;
        /// <summary>
        /// Passed through to OVERTIME.
        /// </summary>
        public double NO_MTH_SALARY {
            get {
                return _No_Mth_Salary;
            }
            set {
                _No_Mth_Salary = value;
            }
        }
        /// <summary>
        /// Allowance code for leave encashment. When it is set, or the cycle is "DEDLV",
        /// Recalc_Allw_GRP copies that code's amount into P_HIST1.
        /// </summary>
        public string ALENCASH {
            get;
            set;
        }
        /// <summary>
        /// Key, together with EMPCODE, of the P_HIST1 row. A null value is turned into an empty
        /// string before the lookup.
        /// </summary>
        public string USERID {
            get;
            set;
        }
        /// <summary>
        /// Shift total of the month last handled by CalcShift.
        /// </summary>
        public double TOTAL = 0;
        /// <summary>
        /// The value "L" makes leave pricing use the previous basic salary instead of the current
        /// one.
        /// </summary>
        public string ALEncahsMethod {
            get;
            set;
        }
        /// <summary>
        /// The value "MIDMTH" makes getTotalAllowSubj_toOT add the fixed NPL amounts of the M
        /// cycle.
        /// </summary>
        public string CUSTOMID {
            get {
                return _CUSTOMID;
            }
            set {
                _CUSTOMID = value;
            }
        }
        public double MODIFYBASESALARY {
            get {
                return _MODIFYBASESALARY;
            }
            set {
                _MODIFYBASESALARY = value;
            }
        }
        public string EMPLOYER_CPF_REF {
            get {
                return _EMPLOYER_CPF_REF;
            }
            set {
                _EMPLOYER_CPF_REF = value;
            }
        }
        public string PRORATE_ALLW_FMLRX {
            get {
                return _PRORATE_ALLW_FMLRX;
            }
            set {
                _PRORATE_ALLW_FMLRX = value;
            }
        }
        /// <summary>
        /// Together with IS_XMONTH, sends non-leave allowance rows through proration even when
        /// ISPRORATEALLOWANCE is false.
        /// </summary>
        public bool XMONTH_EMPLOYEE {
            get {
                return _XMONTH_EMPLOYEE;
            }
            set {
                _XMONTH_EMPLOYEE = value;
            }
        }
        public bool IS_XMONTH {
            get {
                return _IS_XMONTH;
            }
            set {
                _IS_XMONTH = value;
            }
        }
        /// <summary>
        /// Enables sign forcing on leave amounts and factor-based overtime pricing from
        /// OT_10_TORMENEX.
        /// </summary>
        public bool TORMENEX_ENABLED {
            get {
                return _TORMENEX_ENABLED;
            }
            set {
                _TORMENEX_ENABLED = value;
            }
        }
        public DateTime DOB {
            get {
                return _DOB;
            }
            set {
                _DOB = value;
            }
        }
        /// <summary>
        /// Trial flag as the one-character key the transaction tables are loaded with: 'T' for a
        /// trial run, 'F' otherwise.
        /// </summary>
        public char TRIAL_RAN {
            get {
                if (TRIAL_RUN) return 'T';
                else return 'F';
            }
        }
        public bool TRIAL_RUN {
            get {
                return _TRIAL_RUN;
            }
            set {
                _TRIAL_RUN = value;
            }
        }
        /// <summary>
        /// When set, a non-zero value from the script engine for a pay code replaces the computed
        /// amount.
        /// </summary>
        public bool SCRIPT_RUN {
            get {
                return _SCRIPT_RUN;
            }
            set {
                _SCRIPT_RUN = value;
            }
        }
        /// <summary>
        /// Reload mode. It changes which source wins for leave amounts and exchange rates, and it
        /// gates the P_HIST1 update.
        /// </summary>
        public bool RELOADBASIC {
            get {
                return _RELOADBASIC;
            }
            set {
                _RELOADBASIC = value;
            }
        }
        /// <summary>
        /// Timestamps taken around OVERTIME.GeneratePayTransaction in GetGRPrate. They keep their
        /// default values until a GRP-mode rate is computed.
        /// </summary>
        public DateTime TESTSTART {
            get {
                return _TESTSTART;
            }
        }
        public DateTime TESTEND {
            get {
                return _TESTEND;
            }
        }

        public string CP38_CODE {
            get {
                return _CP38_CODE;
            }
            set {
                _CP38_CODE = value;
            }
        }
        public double TOTALOTSUBJ {
            get {
                return _TOTALOTSUBJ;
            }
            set {
                _TOTALOTSUBJ = value;
            }
        }
        public double SDF_MAX {
            get {
                return _SDF_MAX;
            }
            set {
                _SDF_MAX = value;
            }
        }
        public double SDF_MIN {
            get {
                return _SDF_MIN;
            }
            set {
                _SDF_MIN = value;
            }
        }
        public string PRORATE_ALLW_FMLR {
            get {
                return _PRORATE_ALLW_FMLR;
            }
            set {
                _PRORATE_ALLW_FMLR = value;
            }
        }

        public string BATCH_GROUP {
            get {
                return _BATCH_GROUP;
            }
            set {
                _BATCH_GROUP = value;
            }
        }

        /// <summary>
        /// When "T", NPL-subject allowances count at their fixed employee-setup amount from
        /// GetFixAllowEmp instead of the transaction amount. IS_FIX_GRP and IS_FIX_OT do the same
        /// for GRP and OT.
        /// </summary>
        public string IS_FIX_NPL {
            get {
                return _IS_FIX_NPL;
            }
            set {
                _IS_FIX_NPL = value;
            }
        }
        public string IS_FIX_GRP {
            get {
                return _IS_FIX_GRP;
            }
            set {
                _IS_FIX_GRP = value;
            }
        }
        public string IS_FIX_OT {
            get {
                return _IS_FIX_OT;
            }
            set {
                _IS_FIX_OT = value;
            }
        }
        /// <summary>
        /// Passed through to OVERTIME.
        /// </summary>
        public DataTable COMPANYOTTABLE {
            get {
                return _COMPANYOTTABLE;
            }
            set {
                _COMPANYOTTABLE = value;
            }
        }

        /// <summary>
        /// Rest-day setup rows for the profile, with RESTDAY_TYPE, RESTDAY_OT, RESTDAY_NPL and
        /// wage-flag columns. getTotalRDSubj_toOT loads it on demand for Singapore only.
        /// </summary>
        public DataTable TablePParaRD {
            get {
                return _TablePParaRD;
            }
            set {
                _TablePParaRD = value;
            }
        }
        public double SDF {
            get {
                return _SDF;
            }
            set {
                _SDF = value;
            }
        }

        /// <summary>
        /// Rest-day calculator used by CalGRP_RD_Recalculate. When it is null, rest-day pay is not
        /// reprocessed after GRP totals change.
        /// </summary>
        public RESTDAY Restday;
        public string DEPARTMENT {
            get {
                return _DEPARTMENT;
            }
            set {
                _DEPARTMENT = value;
            }
        }
        public string CATEGORY {
            get {
                return _CATEGORY;
            }
            set {
                _CATEGORY = value;
            }
        }
        public string COSTCENTER {
            get {
                return _COSTCENTER;
            }
            set {
                _COSTCENTER = value;
            }
        }

        public string FCURR_CODE {
            get {
                return _FCURR_CODE;
            }
            set {
                _FCURR_CODE = value;
            }
        }

        public string NPLRATE_FMLR_CODE {
            get {
                return _NPLRATE_FMLR_CODE;
            }
            set {
                _NPLRATE_FMLR_CODE = value;
            }
        }

        public string DAYRATE_FMLR_CODE {
            get {
                return _DAYRATE_FMLR_CODE;
            }
            set {
                _DAYRATE_FMLR_CODE = value;
            }
        }

        public string CLASSIFICATION_CODE {
            get {
                return _CLASSIFICATION_CODE;
            }
            set {
                _CLASSIFICATION_CODE = value;
            }
        }

        public double SERVICE_POINT {
            get {
                return _SERVICE_POINT;
            }
            set {
                _SERVICE_POINT = value;
            }
        }
        public double POINT_AMT {
            get {
                return _POINT_AMT;
            }
            set {
                _POINT_AMT = value;
            }
        }
        public string CODE1 {
            get {
                return _CODE1;
            }
            set {
                _CODE1 = value;
            }
        }

        public string CODE6 {
            get {
                return _CODE6;
            }
            set {
                _CODE6 = value;
            }
        }
        public string OT_CEILING_BASIC {
            get {
                return _OT_CEILING_BASIC;
            }
            set {
                _OT_CEILING_BASIC = value;
            }
        }
        public double OT_CEILING_MAX {
            get {
                return _OT_CEILING_MAX;
            }
            set {
                _OT_CEILING_MAX = value;
            }
        }
        public double OT_CEILING_MIN {
            get {
                return _OT_CEILING_MIN;
            }
            set {
                _OT_CEILING_MIN = value;
            }
        }

        /// <summary>
        /// Key for every table load. The loops that stop at the first row of another employee
        /// compare it with trimmed row values, so it must be held trimmed.
        /// </summary>
        public string EMPCODE {
            get {
                return _EMPCODE;
            }
            set {
                _EMPCODE = value;
            }
        }
        /// <summary>
        /// Period in yyyymm form. The first four characters serve as the year for allowance master
        /// lookups and the next two as the month; a shorter or non-numeric value throws in those
        /// steps.
        /// </summary>
        public string PERIOD {
            get {
                return _PERIOD;
            }
            set {
                _PERIOD = value;
            }
        }
        /// <summary>
        /// Payroll cycle code. Rows from other cycles of the same period count as earlier amounts,
        /// and "E", "M", "S", "B" and "DEDLV" select special handling.
        /// </summary>
        public string CYCLE {
            get {
                return _CYCLE;
            }
            set {
                _CYCLE = value;
            }
        }
        public string PAY_GROUP {
            get {
                return _PAY_GROUP;
            }
            set {
                _PAY_GROUP = value;
            }
        }
        public DateTime TERMINATION_DATE {
            get {
                return _TERMINATION_DATE;
            }
            set {
                _TERMINATION_DATE = value;
            }
        }
        public DateTime HIRED_DATE {
            get {
                return _HIRED_DATE;
            }
            set {
                _HIRED_DATE = value;
            }
        }
        /// <summary>
        /// A value starting with "H" marks hourly pay in ProcessGRP. The values "HR1" to "HR5" also
        /// get the reload rules in Recalc_Allw_GRP.
        /// </summary>
        public string PAY_TYPE {
            get {
                return _PAY_TYPE;
            }
            set {
                _PAY_TYPE = value;
            }
        }

        public double HRSWORKPERYEAR {
            get {
                return _HRSWORKPERYEAR;
            }
            set {
                _HRSWORKPERYEAR = value;
            }
        }
        /// <summary>
        /// Staff-type flags. GetGRPrate treats semi-monthly staff like monthly staff, and uses
        /// hourly handling when none of the three flags is set.
        /// </summary>
        public bool ISSEMIMONTHLYSTAFF {
            get {
                return _ISSEMIMONTHLYSTAFF;
            }
            set {
                _ISSEMIMONTHLYSTAFF = value;
            }
        }

        public string IS_SEMI_MTH {
            get {
                return _IS_SEMI_MTH;
            }
            set {
                _IS_SEMI_MTH = value;
            }
        }
        /// <summary>
        /// Leave days and hours, copied from the last leave pay row that ProcessGRP loaded.
        /// </summary>
        public double NDAY {
            get {
                return _NDAY;
            }
            set {
                _NDAY = value;
            }
        }
        public double NHOUR {
            get {
                return _NHOUR;
            }
            set {
                _NHOUR = value;
            }
        }

        public bool ISMONTHLYSTAFF {
            get {
                return _ISMONTHLYSTAFF;
            }
            set {
                _ISMONTHLYSTAFF = value;
            }
        }
        public bool ISDAILYSTAFF {
            get {
                return _ISDAILYSTAFF;
            }
            set {
                _ISDAILYSTAFF = value;
            }
        }

        public bool ISPROCESSGRP {
            get {
                return _ISPROCESSGRP;
            }
            set {
                _ISPROCESSGRP = value;
            }
        }
        /// <summary>
        /// Current base salary. ProcessGRP converts it by yearly months and hours for monthly staff
        /// and by daily hours for daily staff, and uses it directly as the hourly rate for other
        /// staff.
        /// </summary>
        public double BASESALARY {
            get {
                return _BASESALARY;
            }
            set {
                _BASESALARY = value;
            }
        }
        /// <summary>
        /// Previous base salary, used instead of BASESALARY when OT_TYPE is "L" or the encash
        /// method is "L".
        /// </summary>
        public double BASEPREVIOUSSALARY {
            get {
                return _BASEPREVIOUSSALARY;
            }
            set {
                _BASEPREVIOUSSALARY = value;
            }
        }
        public int MONTHPERYEAR {
            get {
                return _MONTHPERYEAR;
            }
            set {
                _MONTHPERYEAR = value;
            }
        }
        public double HRSWORKPERDAY {
            get {
                return _HRSWORKPERDAY;
            }
            set {
                _HRSWORKPERDAY = value;
            }
        }
        /// <summary>
        /// Allowances subject to GRP. CalGRPNPLOTMain("") resets it to 0; allowance, OT and
        /// averaged shift amounts then raise it, and GetGRPrate adds it into the effective salary.
        /// </summary>
        public double ALLOWANCESUBGRP {
            get {
                return _ALLOWANCESUBGRP;
            }
            set {
                _ALLOWANCESUBGRP = value;
            }
        }
        public string SERVICE_CODE {
            get {
                return _SERVICE_CODE;
            }
            set {
                _SERVICE_CODE = value;
            }
        }
        public double TOTAL_SERVAMT {
            get {
                return _TOTAL_SERVAMT;
            }
            set {
                _TOTAL_SERVAMT = value;
            }
        }
        public int NMONTH {
            get {
                return _NMONTH;
            }
            set {
                _NMONTH = value;
            }
        }
        public int NYEAR {
            get {
                return _NYEAR;
            }
            set {
                _NYEAR = value;
            }
        }
        /// <summary>
        /// Total subject to NPL, built the same way from allowance, OT, shift and rest-day rows.
        /// </summary>
        public double ALLOWANCESUBNPL {
            get {
                return _ALLOWANCESUBNPL;
            }
            set {
                _ALLOWANCESUBNPL = value;
            }
        }

        /// <summary>
        /// Non-fund voluntary allowances (IS_FUND "N" with IS_VOL "T"); only ever added to.
        /// </summary>
        public double NTSDFWAGE {
            get {
                return _NTSDFWAGE;
            }
            set {
                _NTSDFWAGE = value;
            }
        }
        /// <summary>
        /// Amounts that reached no CPF class. Shift and rest-day rows add any amount to it;
        /// allowance rows add only positive amounts.
        /// </summary>
        public double NONCPFWAGE {
            get {
                return _NONCPFWAGE;
            }
            set {
                _NONCPFWAGE = value;
            }
        }
        /// <summary>
        /// CPF total wage base. Every ordinary ("O") or additional ("A") addition in this class
        /// also goes into it, and GetGRPrate swaps OT changes into it.
        /// </summary>
        public double CPFWAGE {
            get {
                return _CPFWAGE;
            }
            set {
                _CPFWAGE = value;
            }
        }
        public double CPFORDWAGE {
            get {
                return _CPFORDWAGE;
            }
            set {
                _CPFORDWAGE = value;
            }
        }
        public double CPFAWWAGE {
            get {
                return _CPFAWWAGE;
            }
            set {
                _CPFAWWAGE = value;
            }
        }
        /// <summary>
        /// CPF allowance total: positive "@$" allowance amounts plus the absolute value of negative
        /// gross-type "A" amounts.
        /// </summary>
        public double NTOTALCPFALLW {
            get {
                return _NTOTALCPFALLW;
            }
            set {
                _NTOTALCPFALLW = value;
            }
        }
        public double NMSOWAGE {
            get {
                return _NMSOWAGE;
            }
            set {
                _NMSOWAGE = value;
            }
        }
        /// <summary>
        /// Gates every wage-base addition in the subject-total builders. Recalc_Allw_GRP sets it
        /// true before rebuilding totals, and bonus-type runs set it false again afterwards.
        /// </summary>
        public bool ISCPF {
            get {
                return _ISCPF;
            }
            set {
                _ISCPF = value;
            }
        }

        public double NUNIONWAGE {
            get {
                return _NUNIONWAGE;
            }
            set {
                _NUNIONWAGE = value;
            }
        }
        public double NBONUSUNIONWAGE {
            get {
                return _NBONUSUNIONWAGE;
            }
            set {
                _NBONUSUNIONWAGE = value;
            }
        }
        public double NALLOWWAGE {
            get {
                return _NALLOWWAGE;
            }
            set {
                _NALLOWWAGE = value;
            }
        }
        public bool ISGROSS {
            get {
                return _ISGROSS;
            }
            set {
                _ISGROSS = value;
            }
        }
        /// <summary>
        /// Amount used for the OT adjustment allowance when its master has a formula code; see
        /// GetResult.
        /// </summary>
        public double NOTADJUST {
            get {
                return _NOTADJUST;
            }
            set {
                _NOTADJUST = value;
            }
        }

        /// <summary>
        /// 0 when no OT adjustment row applied, 1 when the employee amount was used, 2 when
        /// NOTADJUST was used.
        /// </summary>
        public int OTADJUSTMENT {
            get {
                return _OTADJUSTMENT;
            }
            set {
                _OTADJUSTMENT = value;
            }
        }

        /// <summary>
        /// OT-subject totals of allowances, shifts and rest days, which OVERTIME uses as its rate
        /// base.
        /// </summary>
        public double TOTALALLOWSUBJ_TOOT {
            get {
                return _TOTALALLOWSUBJ_TOOT;
            }
            set {
                _TOTALALLOWSUBJ_TOOT = value;
            }
        }
        public double TOTALSHIFTSUBJ_TOOT {
            get {
                return _TOTALSHIFTSUBJ_TOOT;
            }
            set {
                _TOTALSHIFTSUBJ_TOOT = value;
            }
        }
        public double TOTALRDSUBJ_TOOT {
            get {
                return _TOTALRDSUBJ_TOOT;
            }
            set {
                _TOTALRDSUBJ_TOOT = value;
            }
        }
        public string PAYCODE {
            get {
                return _PAYCODE;
            }
            set {
                _PAYCODE = value;
            }
        }
        public bool ISPRORATEALLOWANCE {
            get {
                return _ISPRORATEALLOWANCE;
            }
            set {
                _ISPRORATEALLOWANCE = value;
            }
        }
        /// <summary>
        /// Clamped to the 1900 floor on both get and set, so an unset value (DateTime.MinValue)
        /// reads as 1 January 1900.
        /// </summary>
        public DateTime PERIODSTARTDATE {
            get {
                if (_PERIODSTARTDATE < Convert.ToDateTime("01/01/1900"))
                    return Convert.ToDateTime("01/01/1900");
                else
                    return _PERIODSTARTDATE;
            }
            set {
                if (value >= Convert.ToDateTime("01/01/1900"))
                    _PERIODSTARTDATE = value;
                else
                    _PERIODSTARTDATE = Convert.ToDateTime("01/01/1900");
            }
        }

        /// <summary>
        /// Same 1900 floor as PERIODSTARTDATE.
        /// </summary>
        public DateTime PERIODMIDDATE {
            get {
                if (_PERIODMIDDATE < Convert.ToDateTime("01/01/1900"))
                    return Convert.ToDateTime("01/01/1900");
                else
                    return _PERIODMIDDATE;
            }
            set {
                if (value >= Convert.ToDateTime("01/01/1900"))
                    _PERIODMIDDATE = value;
                else
                    _PERIODMIDDATE = Convert.ToDateTime("01/01/1900");
            }
        }

        /// <summary>
        /// Same 1900 floor as PERIODSTARTDATE.
        /// </summary>
        public DateTime PERIODENDDATE {
            get {
                if (_PERIODENDDATE < Convert.ToDateTime("01/01/1900"))
                    return Convert.ToDateTime("01/01/1900");
                else
                    return _PERIODENDDATE;
            }
            set {
                if (value >= Convert.ToDateTime("01/01/1900"))
                    _PERIODENDDATE = value;
                else
                    _PERIODENDDATE = Convert.ToDateTime("01/01/1900");
            }
        }

        public double NWKMONTH {
            get {
                return _NWKMONTH;
            }
            set {
                _NWKMONTH = value;
            }
        }
        public double WKDAYVALUE {
            get {
                return _WKDAYVALUE;
            }
            set {
                _WKDAYVALUE = value;
            }
        }
        /// <summary>
        /// Monthly amount that GetGRPrate feeds to the chosen formula. It stays readable after the
        /// call.
        /// </summary>
        public double EFFECTIVEBASESALARY {
            get {
                return _EFFECTIVEBASESALARY;
            }
            set {
                _EFFECTIVEBASESALARY = value;
            }
        }
        /// <summary>
        /// Salary from two months back, reloaded by GetGRPrate from career history for leave rows
        /// with OT_TYPE "P".
        /// </summary>
        public double LAST2MTHSALARY {
            get {
                return _LAST2MTHSALARY;
            }
            set {
                _LAST2MTHSALARY = value;
            }
        }
        /// <summary>
        /// Working days in the first and second half of the month, used by the
        /// working-days-per-month formula.
        /// </summary>
        public double WORKDAYFHALF {
            get {
                return _WORKDAYFHALF;
            }
            set {
                _WORKDAYFHALF = value;
            }
        }
        public double WORKDAYSHALF {
            get {
                return _WORKDAYSHALF;
            }
            set {
                _WORKDAYSHALF = value;
            }
        }
        public double LASTMTHNDAYS {
            get {
                return _LASTMTHNDAYS;
            }
            set {
                _LASTMTHNDAYS = value;
            }
        }
        public double DAYWORKPERWEEK {
            get {
                return _DAYWORKPERWEEK;
            }
            set {
                _DAYWORKPERWEEK = value;
            }
        }
        /// <summary>
        /// Divisor for the user-defined-days formula; also passed to the prorate and basic-salary
        /// helpers.
        /// </summary>
        public double DAYS_PER_USER {
            get {
                return _DAYS_PER_USER;
            }
            set {
                _DAYS_PER_USER = value;
            }
        }
        /// <summary>
        /// Averaging window for shift amounts. A positive value N averages over N + 1 earlier
        /// months; 0 or less uses none.
        /// </summary>
        public int SHF_AVG_MTH {
            get {
                return _SHF_AVG_MTH;
            }
            set {
                _SHF_AVG_MTH = value;
            }
        }
        public string COMPANYCODE {
            get {
                return _COMPANYCODE;
            }
            set {
                _COMPANYCODE = value;
            }
        }
        public string PROFILECODE {
            get {
                return _PROFILECODE;
            }
            set {
                _PROFILECODE = value;
            }
        }
        /// <summary>
        /// Run type of the current GeneratePayTransaction call, such as "BONUS" or "MED".
        /// </summary>
        public string CTYPE {
            get {
                return _CTYPE;
            }
            set {
                _CTYPE = value;
            }
        }

        /// <summary>
        /// When "T", and FUND_CLASS is not "A", rest-day amounts also count toward the MSO wage.
        /// </summary>
        public string IS_PREMIUM_GRP {
            get {
                return _IS_PREMIUM_GRP;
            }
            set {
                _IS_PREMIUM_GRP = value;
            }
        }
        public string RESTDAY_OT {
            get {
                return _RESTDAY_OT;
            }
            set {
                _RESTDAY_OT = value;
            }
        }
        /// <summary>
        /// CPF class for rest-day pay outside Malaysia: "O" for ordinary, "A" for additional,
        /// anything else for non-CPF.
        /// </summary>
        public string RESTDAY_FUND {
            get {
                return _RESTDAY_FUND;
            }
            set {
                _RESTDAY_FUND = value;
            }
        }
        public string RESTDAY_NPL {
            get {
                return _RESTDAY_NPL;
            }
            set {
                _RESTDAY_NPL = value;
            }
        }

        public double BASEOTPREVIOUSSALARY {
            get {
                return _BASEOTPREVIOUSSALARY;
            }
            set {
                _BASEOTPREVIOUSSALARY = value;
            }
        }

        public string WEEKLY_PAYROLL_CUSTOM {
            get {
                return _WEEKLY_PAYROLL_CUSTOM;
            }
            set {
                _WEEKLY_PAYROLL_CUSTOM = value;
            }
        }
        public bool Is_Found_Basic {
            get {
                return _Is_Found_Basic;
            }
            set {
                _Is_Found_Basic = value;
            }
        }

        /// <summary>
        /// Rate from the employee's currency to local currency. It defaults to 1 and converts
        /// FAMOUNT_EE into CV_AMT_EE.
        /// </summary>
        public double NEXRATE_LOCAL {
            get {
                return _NEXRATE_LOCAL;
            }
            set {
                _NEXRATE_LOCAL = value;
            }
        }

        public bool Is_Found_Basic_Now {
            get {
                return _Is_Found_Basic_Now;
            }
            set {
                _Is_Found_Basic_Now = value;
            }
        }
        public string FUND_CLASS {
            get {
                return _FUND_CLASS;
            }
            set {
                _FUND_CLASS = value;
            }
        }
        /// <summary>
        /// Overtime cap outcome. A value of 1 lets the OT allowance code into the CPF bases; 3
        /// makes GetGRPrate fold the capped OT allowance rows into the OT wage swap.
        /// </summary>
        public double OT_MAX_RESULT {
            get {
                return _OT_MAX_RESULT;
            }
            set {
                _OT_MAX_RESULT = value;
            }
        }
        /// <summary>
        /// Last known OT share of each CPF base. GetGRPrate subtracts these values from the bases
        /// before adding OVERTIME's new figures.
        /// </summary>
        public double OT_CPFWAGE {
            get;
            set;
        }

        public double OT_CPFORDWAGE {
            get;
            set;
        }

        public double OT_FCPFWAGE {
            get;
            set;
        }
        public double OT_FCPFOWWAGE {
            get;
            set;
        }
        public double OT_CPFAWWAGE {
            get;
            set;
        }
        public double OT_FCPFAWWAGE {
            get;
            set;
        }

        public double NCPFORDWAGE {
            get;
            set;
        }

        public double MID_MTH_PERCENT {
            get {
                return _MID_MTH_PERCENT;
            }
            set {
                _MID_MTH_PERCENT = value;
            }
        }

        /// <summary>
        /// Indonesian JKN allowance total; only ever added to.
        /// </summary>
        public double JKN_ALLOW = 0;

        /// <summary>
        /// Indonesian JP allowance total; only ever added to.
        /// </summary>
        public double JP_ALLOW = 0;

        /// <summary>
        /// Compared with a fixed list of types that skip the "&amp;ANL" code under one
        /// customization.
        /// </summary>
        public string EmploymentType {
            get {
                return _EmploymentType;
            }
            set {
                _EmploymentType = value;
            }
        }

        public string CustomizationCompany {
            get {
                return _CustomizationCompany;
            }
            set {
                _CustomizationCompany = value;
            }
        }

        /// <summary>
        /// Set true when Recalc_Allw_GRP itself reprocessed rest-day pay and OT because no GRP
        /// leave code was processed.
        /// </summary>
        public bool reprocessRD_OT_Done_In_GRP {
            get;
            set;
        }

        public bool IS_USE_EMPLOYEE_WORKINGHOURS {
            get {
                return _IS_USE_EMPLOYEE_WORKINGHOURS;
            }
            set {
                _IS_USE_EMPLOYEE_WORKINGHOURS = value;
            }
        }

        #region declare private variable      
        /// <summary>
        /// Default country, so an instance that never sets COUNTRY follows the Singapore CPF
        /// branches.
        /// </summary>
        private string _COUNTRY = "SINGAPORE";

        private string _LINK_LEAVE = "F";

        private string _AUTO_BAOT = "";

        private double _EPF_WAGE = 0;

        private double _EPFORD_WAGE = 0;

        private double _EPFVOL_WAGE = 0;

        private double _EPFVOLORD_WAGE = 0;

        private double _SOCSO_WAGE = 0;

        private double _EIS_WAGE = 0;

        private double _HRD_WAGE = 0;

        private double _PCB_WAGE = 0;
        private double _MSO_WAGE = 0;
        private double _BONUS_PCB_WAGE = 0;

        private double _BONUS_EPF_WAGE = 0;

        private double _BONUS_EPFVOL_WAGE = 0;

        private double _NTAXEXEMPTAMT = 0;

        private double _TOTAL_EPFEE = 0;

        private double _TOTAL_EPFER = 0;

        private double _TOTAL_EPFVOLEE = 0;

        private double _TOTAL_EPFVOLER = 0;

        private double _TOTAL_SOCSOEE = 0;

        private double _TOTAL_SOCSOER = 0;

        private double _TOTAL_HRD = 0;

        private double _TOTAL_EPFWAGE = 0;

        private double _TOTAL_SOCSOWAGE = 0;

        private double _No_Mth_Salary = 0;

        private string _CUSTOMID;
        private double _MODIFYBASESALARY;
        private string _EMPLOYER_CPF_REF;
        private string _PRORATE_ALLW_FMLRX;
        private bool _XMONTH_EMPLOYEE;
        private bool _IS_XMONTH;
        private bool _TORMENEX_ENABLED;
        private bool _TRIAL_RUN;
        private DateTime _TESTSTART;
        private DateTime _TESTEND;

        private double _OT_MAX_RESULT = 0;


        private string _CODE6 = string.Empty;
        private double _SDF;
        private string _BATCH_GROUP;

        private string _EMPCODE;
        private string _PERIOD;
        private string _CYCLE;
        private string _PAY_GROUP;
        private DateTime _TERMINATION_DATE;
        private DateTime _HIRED_DATE;
        private string _IS_SEMI_MTH;
        private string _PAY_TYPE;
        private bool _ISSEMIMONTHLYSTAFF;
        private double _HRSWORKPERYEAR;
        private double _NDAY;
        private double _NHOUR;
        private bool _ISMONTHLYSTAFF;
        private bool _ISDAILYSTAFF;
        private string _PAYCODE;
        private bool _ISPRORATEALLOWANCE;
        private double _BASESALARY;
        private double _BASEPREVIOUSSALARY;
        private bool _ISPROCESSGRP;
        private int _MONTHPERYEAR;
        private double _HRSWORKPERDAY;
        private double _ALLOWANCESUBGRP;
        private double _ALLOWANCESUBNPL;
        private string _SERVICE_CODE;
        private double _TOTAL_SERVAMT;

        private double _TOTALALLOWSUBJ_TOOT;
        private double _TOTALSHIFTSUBJ_TOOT;
        private double _TOTALRDSUBJ_TOOT;

        private double _NTSDFWAGE;

        private double _NONCPFWAGE;
        private double _CPFWAGE;
        private double _CPFORDWAGE;
        private double _CPFAWWAGE;
        private bool _ISCPF;

        private double _NMSOWAGE;
        private bool _ISGROSS;
        private int _NMONTH;
        private int _NYEAR;

        private double _NUNIONWAGE;
        private double _NBONUSUNIONWAGE;

        private double _NTOTALCPFALLW;

        private double _NALLOWWAGE;

        private int _OTADJUSTMENT;
        private DateTime _PERIODSTARTDATE;
        private DateTime _PERIODMIDDATE;
        private DateTime _PERIODENDDATE;
        private double _NWKMONTH;
        private double _WKDAYVALUE;
        private double _EFFECTIVEBASESALARY;
        private double _LAST2MTHSALARY;
        private double _WORKDAYFHALF;
        private double _WORKDAYSHALF;
        private double _LASTMTHNDAYS;
        private double _DAYWORKPERWEEK;
        private double _DAYS_PER_USER = 0;
        private int _SHF_AVG_MTH;
        private string _COMPANYCODE;
        private string _PROFILECODE;
        private string _CTYPE;

        private double _NOTADJUST;

        private string _CODE1;

        private string _OT_CEILING_BASIC;
        private double _OT_CEILING_MAX;
        private double _OT_CEILING_MIN;
        private string _NPLRATE_FMLR_CODE;
        private string _DAYRATE_FMLR_CODE;
        private string _CLASSIFICATION_CODE;
        private double _SERVICE_POINT;
        private double _POINT_AMT;
        private string _DEPARTMENT;
        private string _CATEGORY;
        private string _COSTCENTER;
        private string _FCURR_CODE;
        private DataTable _COMPANYOTTABLE;
        private string _IS_PREMIUM_GRP;
        private string _RESTDAY_OT;
        private string _RESTDAY_FUND;
        private string _RESTDAY_NPL;
        private string _IS_FIX_NPL;
        private string _IS_FIX_GRP;
        private string _IS_FIX_OT;
        private string _PRORATE_ALLW_FMLR;

        private double _SDF_MIN;

        private double _SDF_MAX;
        private double _TOTALOTSUBJ;
        private string _CP38_CODE;

        private bool _RELOADBASIC;

        private bool _SCRIPT_RUN;

        private DateTime _DOB;

        private DataTable _TablePParaRD;

        private double _BASEOTPREVIOUSSALARY;

        private string _WEEKLY_PAYROLL_CUSTOM = string.Empty;
        private bool _Is_Found_Basic = false;

        /// <summary>
        /// Neutral rate, so CV_AMT_EE equals FAMOUNT_EE until a different rate is set.
        /// </summary>
        private double _NEXRATE_LOCAL = 1;

        private bool _Is_Found_Basic_Now = false;

        string _FUND_CLASS = string.Empty;

        /// <summary>
        /// Pay codes, trimmed and upper-cased, mapped to a leave. A mapped code whose value is
        /// non-empty has its saved amount and rates negated.
        /// </summary>
        public Dictionary<string, object> AllowanceLeaveMapped = new Dictionary<string, object>();

        private double _MID_MTH_PERCENT = 0;

        private string _EmploymentType = string.Empty;
        private string _CustomizationCompany = string.Empty;

        private bool _IS_USE_EMPLOYEE_WORKINGHOURS = false;
        #endregion
        public string ISENCRYPT = "F";
        /// <summary>
        /// Rates used as they are for hourly pay types in ProcessGRP; the caller sets them.
        /// </summary>
        public double DAILYRATE = 0;
        public double HOURLYRATE = 0;
        public string IsOtFormulaCustomize = string.Empty;
        /// <summary>
        /// In MED runs, a prorated code is processed only if some entry contains its pay code as a
        /// substring.
        /// </summary>
        public List<string> listFixedAllowance = new List<string>();
        /// <summary>
        /// When non-empty in a reload run for HR1 to HR5 pay, the leave amount overwrites the row
        /// amount at once.
        /// </summary>
        public string AlEncahsCode = string.Empty;
        /// <summary>
        /// Sum of negative additional-wage allowance amounts kept out of CPF; only ever added to.
        /// </summary>
        public double NegativeAWWage = 0;
        /// <summary>
        /// Pay code of the OT allowance; it defaults to "OTALLW" when empty. It must be held in
        /// upper case without padding, because only the row side of the comparison is trimmed and
        /// upper-cased.
        /// </summary>
        public string OTALLOWCODE = string.Empty;
        /// <summary>
        /// When false, overtime rows keep their stored amount instead of being recomputed as
        /// FREQUENCY times RATE.
        /// </summary>
        public bool bIsComputeAmount = true;
        public string FormulaRateCode = string.Empty;
        /// <summary>
        /// OT-subject amounts from last-salary (OT_TYPE "L") rows, with SubjectToGrp_L as the GRP
        /// counterpart. Both are passed on to OVERTIME.
        /// </summary>
        public double SubjectToOverTime_L = 0;
        public double SubjectToGrp_L = 0;
        /// <summary>
        /// Codes loaded by start date for one customization in GetMIDMonthNPL_AMOUNT; cleared at
        /// each fallback.
        /// </summary>
        private List<string> SameAllowanceCode = new List<string>();
        /// <summary>
        /// Added to the effective salary of GRP rates and passed to OVERTIME.
        /// </summary>
        public double SalaryComponent = 0;
        public double SalaryComponent_L = 0;

        /// <summary>
        /// Total of allowances subject to rest-day pay but not to GRP. It is compared with
        /// Restday.TotalAllowRD to decide whether rest-day pay must be reprocessed, and it is only
        /// ever added to.
        /// </summary>
        public double ProratedAlwSubjectToRd = 0;

        public string ProrateAllw = string.Empty;

        /// <summary>
        /// Bonus-type runs reprice allowances without wage bases and then rebuild the OT and NPL
        /// totals. Other run types recalculate only when Com reports pay transactions for that
        /// type.
        /// </summary>
        public void GeneratePayTransaction(string CTYPE) {
            // Loads the default decimal setting before anything rounds; DECIMALP mirrors it.
            Com.GetDecimal("");
            DECIMALP = Com.DECIMALP;
            _CTYPE = CTYPE;

            // _CTYPE has just been set from CTYPE, so both names hold the same value here.
            if (_CTYPE == "BONUS" || CTYPE == "SPECIAL" || CTYPE == "BONUSTRIAL") {
                // ISCPF is cleared both before and after Recalc_Allw_GRP, because that method sets
                // it true near its end. This keeps the totals rebuilt below out of the CPF, EPF
                // and tax bases.
                ISCPF = false;
                Recalc_Allw_GRP();
                ISCPF = false;
                //bonus trial run recalculates OT/NPL transactions
                CalGRPNPLOTMain("");
                // The "OTNPL" pass only adds overtime on top of the totals just rebuilt. Running
                // it first would let the reset in the empty-type pass wipe out the OT part.
                CalGRPNPLOTMain("OTNPL");
            } else {
                // Com.CheckPayTransaction decides whether there is anything to recalculate for
                // this run type. When it returns false, nothing changes.
                if (Com.CheckPayTransaction(CTYPE))
                    Recalc_Allw_GRP();
            }

        }

        /// <summary>
        /// Walks this employee's allowance rows for the period, cycle and trial flag and reprices
        /// them one at a time. NPL-linked infant and other codes take the NPL day rate, "%" and
        /// "&amp;" codes are priced as leave through ProcessGRP, and other codes go to
        /// PRORATEDALLOWANCE when proration applies. It then rebuilds subject totals with ISCPF on,
        /// reprocesses rest-day pay and OT if no leave code was handled, and copies an encashed
        /// amount into P_HIST1.
        /// </summary>
        public void Recalc_Allw_GRP() {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            // Records whether any leave code was priced; after the loop it decides whether
            // rest-day pay and OT must be reprocessed.
            ISPROCESSGRP = false;
            PAYCODE = "";
            // Malaysia switches Com to the GRP decimal setting for this run.
            if (COUNTRY == "MALAYSIA")
                Com.GetDecimal("GRP");

            _P_DTRXAW wwTable = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // One prorate helper serves every prorated row. Settings that do not change per row
            // are copied once here, the rest inside the loop.
            PRORATEDALLOWANCE TProrate = new PRORATEDALLOWANCE(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE TableAllow = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            TProrate.ISENCRYPT = ISENCRYPT;
            TProrate.NPL_TABLE = NPL_TABLE;
            TProrate.DO_SPEED_UP_CPF = DO_SPEED_UP_CPF;
            TProrate.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            TProrate.FCURR_CODE = FCURR_CODE;
            TProrate.IsCurrencyPO = IsCurrencyPO;
            TProrate.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
            TProrate.DAYS_PER_USER = DAYS_PER_USER;
            TProrate.COUNTRY = COUNTRY;

            // LoadByKey fills the cursor, and Rewind and MoveNext drive it. Every path through the
            // loop body must end in MoveNext, or the same row is processed again.
            if (wwTable.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN)) {
                wwTable.Rewind();
                for (int x = 0; x < wwTable.RowCount; x++) {
                    // Cleared for each row, so a code that ProcessGRP does not price cannot carry
                    // the previous row's amount.
                    LEAVEAMT = 0;
                    LEAVEDRATE = 0;
                    LEAVEHRATE = 0;
                    LEAVENO = wwTable.NO;
                    PAYCODE = wwTable.PAYCODE.Trim();
                    // Reset to "99" for each row. GetGRPrate changes it only if it reaches its
                    // formula step.
                    GLOBAL_FORMULA_TYPE = "99";

                    bool bAutoDeductInfant = false;
                    // The setting is read again on every row. The value "1" turns on NPL day-rate
                    // pricing for the four infant codes.
                    _E_SETUP0 TableSetup = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
                    if (TableSetup.LoadByKey("ePayroll", "auto_deduct_infantleave"))
                        bAutoDeductInfant = TableSetup.VALUE.Trim() == "1";

                    // Infant codes take the matching NPL day rate only when the setting is on.
                    // Otherwise they fall through to the "&" leave branch below.
                    if (bAutoDeductInfant && (PAYCODE == "&INFANT" || PAYCODE == "&INFANTL" || PAYCODE == "&INFANTN" || PAYCODE == "&INFANTO")) {
                        ApplyNplDayRate(wwTable, "&INFANT", "&INFANTL", "&INFANTN", "&INFANTO");
                    } else if (PAYCODE == "&OTHNPL" || PAYCODE == "&OTHNPL_L" || PAYCODE == "&OTHNPL_N" || PAYCODE == "&OTHNPL_O") {
                        // The four other-NPL variants always take the NPL day rate.
                        ApplyNplDayRate(wwTable, "&OTHNPL", "&OTHNPL_L", "&OTHNPL_N", "&OTHNPL_O");
                    } else if (PAYCODE.Length > 0 && (PAYCODE.Substring(0, 1) == "%" || PAYCODE.Substring(0, 1) == "&")) {
                        // Leave-type codes start with "%" or "&"; the length check stops Substring
                        // from throwing on an empty code. The allowance master is reloaded for
                        // this code and year.
                        TableAllow.ClearDataSet();
                        // When the master for this code and year is missing, FACTOR_UNIT keeps the
                        // previous row's value.
                        if (TableAllow.LoadByKey(PAYCODE, PERIOD.Substring(0, 4)))
                            FACTOR_UNIT = TableAllow.FACTOR_UNIT;

                        // Under one customization, "&ANL" is skipped for these employment types
                        // and keeps its stored values.
                        if (CustomizationCompany == "LORREVEX" && PAYCODE.Trim().ToUpper() == "&ANL" &&
                            (EmploymentType == "HRRT" || EmploymentType == "HRCO" || EmploymentType == "HRNC" || EmploymentType == "HRFM" || EmploymentType == "HRGE")) {
                            wwTable.MoveNext();
                            continue;
                        }

                        // ProcessGRP writes the leave pay row and leaves LEAVEAMT, LEAVEDRATE and
                        // LEAVEHRATE set for this row.
                        ProcessGRP(PAYCODE);
                        ISPROCESSGRP = true;

                        if (PAY_TYPE == "HR1" || PAY_TYPE == "HR2" || PAY_TYPE == "HR3" || PAY_TYPE == "HR4" || PAY_TYPE == "HR5") {
                            // For hourly pay types in reload runs, a leave amount with neither an
                            // encash code nor a script rate is dropped, so the row keeps its
                            // stored values. With an encash code, the leave amount is written at
                            // once.
                            if (_RELOADBASIC && string.IsNullOrEmpty(AlEncahsCode) && SM.RateType == string.Empty)
                                LEAVEAMT = 0;
                            if (_RELOADBASIC && !string.IsNullOrEmpty(AlEncahsCode))
                                wwTable.AMT_EE = LEAVEAMT;
                        }

                        // A zero leave amount leaves the row unsaved, so rows whose frequency is 0
                        // or missing keep their stored amount.
                        if (LEAVEAMT != 0) {
                            bool bRateChanged = false;
                            wwTable.ID = wwTable.ID;
                            // Choice of amount: with a script rate type, the leave amount is used.
                            // Otherwise, outside reload or when a formula was applied, a non-zero
                            // script value wins over the leave amount. In a reload with no
                            // formula, the stored amount stays unless the script returns a value.
                            if (SM.RateType != string.Empty)
                                wwTable.AMT_EE = LEAVEAMT;
                            else if (!_RELOADBASIC || GLOBAL_FORMULA_TYPE != "99") {
                                if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                                    wwTable.AMT_EE = SM.GetValueFromFormulaCode(PAYCODE, EMPCODE, PERIOD, CYCLE);
                                else
                                    wwTable.AMT_EE = LEAVEAMT;
                            } else if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                                wwTable.AMT_EE = SM.GetValueFromFormulaCode(PAYCODE, EMPCODE, PERIOD, CYCLE);
                            else
                                wwTable.AMT_EE = wwTable.AMT_EE;

                            // Forces the sign. A negative frequency with a multiplier of 1 gives a
                            // negative amount; otherwise the absolute amount takes the multiplier
                            // Com.MultipliedPosNeg returns for the code. For example, frequency
                            // -2, amount 150 and multiplier 1 give -150.
                            if (_TORMENEX_ENABLED) {
                                if (wwTable.FREQUENCY < 0 && Com.MultipliedPosNeg(wwTable.PAYCODE, PERIOD) == 1)
                                    wwTable.AMT_EE = Math.Abs(wwTable.AMT_EE) * -1;
                                else
                                    wwTable.AMT_EE = Math.Abs(wwTable.AMT_EE) * Com.MultipliedPosNeg(wwTable.PAYCODE, PERIOD);
                            }

                            // Unchanged columns are assigned to themselves, alongside the
                            // organisation, currency and batch fields taken from this instance,
                            // before the save.
                            wwTable.PERIOD = wwTable.PERIOD;
                            wwTable.CYCLE = wwTable.CYCLE;
                            wwTable.EMPCODE = wwTable.EMPCODE;
                            wwTable.NO = wwTable.NO;
                            wwTable.PAYCODE = wwTable.PAYCODE;
                            wwTable.FREQUENCY = wwTable.FREQUENCY;
                            wwTable.RATE = wwTable.RATE;
                            wwTable.DESCR = wwTable.DESCR;
                            wwTable.COMPANY = _COMPANYCODE;
                            wwTable.DEPARTMENT = _DEPARTMENT;
                            wwTable.CATEGORY = _CATEGORY;
                            wwTable.COSTCENTER = _COSTCENTER;
                            wwTable.FCURR_CODE = _FCURR_CODE;
                            if (TRIAL_RUN)
                                wwTable.TRIAL_RUN = "T";
                            else
                                wwTable.TRIAL_RUN = "F";
                            wwTable.EXCHANGE_RATE = wwTable.EXCHANGE_RATE;
                            wwTable.BATCH_GROUP = _BATCH_GROUP;
                            wwTable.CPFREFERENCE = _EMPLOYER_CPF_REF;
                            // Checked before RATE is overwritten. A stored non-zero rate that
                            // differs from the new daily rate forces the foreign amount to be
                            // recomputed; stored 120 against new 125 sets the flag, stored 0 never
                            // does.
                            if (wwTable.RATE != 0 && wwTable.RATE != LEAVEDRATE)
                                bRateChanged = true;
                            wwTable.RATE = LEAVEDRATE;
                            wwTable.DAILYRATE = LEAVEDRATE;
                            wwTable.HOURLYRATE = LEAVEHRATE;
                            wwTable.OT_TYPE = wwTable.OT_TYPE;

                            // Runs after the rates are set, so the foreign and converted amounts
                            // come from the final local amount.
                            ApplyAllowanceExchangeRate(wwTable, bRateChanged);

                            // Allowances mapped to a leave are saved as deductions: the amount and
                            // all three rates are negated, so 300 at 100 a day becomes -300 at
                            // -100.
                            if (AllowanceLeaveMapped.Count > 0) {
                                string sMappedLeave = string.Empty;
                                if (AllowanceLeaveMapped.ContainsKey(PAYCODE.Trim().ToUpper()))
                                    sMappedLeave = AllowanceLeaveMapped[PAYCODE.Trim().ToUpper()].ToString();
                                if (sMappedLeave != string.Empty) {
                                    wwTable.AMT_EE = wwTable.AMT_EE * -1;
                                    wwTable.RATE = wwTable.RATE * -1;
                                    wwTable.DAILYRATE = wwTable.DAILYRATE * -1;
                                    wwTable.HOURLYRATE = wwTable.HOURLYRATE * -1;
                                }
                            }
                            wwTable.Save(7);
                        }
                    } else if (ISPRORATEALLOWANCE || (_IS_XMONTH && _XMONTH_EMPLOYEE)) {
                        // Non-leave codes are prorated when ISPRORATEALLOWANCE is set, or when
                        // IS_XMONTH and XMONTH_EMPLOYEE are both set. The helper receives this
                        // instance's current settings before each row.
                        TProrate.COMPANYCODE = COMPANYCODE;
                        TProrate.DEPARTMENT = DEPARTMENT;
                        TProrate.CATEGORY = CATEGORY;
                        TProrate.COSTCENTER = COSTCENTER;
                        TProrate.FCURR_CODE = FCURR_CODE;
                        TProrate.BATCH_GROUP = BATCH_GROUP;
                        TProrate.PROFILECODE = PROFILECODE;
                        TProrate.ISMONTHLYSTAFF = ISMONTHLYSTAFF;
                        TProrate.ISDAILYSTAFF = ISDAILYSTAFF;
                        TProrate.PAY_GROUP = PAY_GROUP;
                        TProrate.PAY_TYPE = PAY_TYPE;
                        TProrate.HIRED_DATE = HIRED_DATE;
                        TProrate.TERMINATION_DATE = TERMINATION_DATE;
                        TProrate.MONTHPERYEAR = MONTHPERYEAR;
                        TProrate.HRSWORKPERDAY = HRSWORKPERDAY;
                        TProrate.HRSWORKPERYEAR = HRSWORKPERYEAR;
                        TProrate.IS_USE_EMPLOYEE_WORKINGHOURS = IS_USE_EMPLOYEE_WORKINGHOURS;
                        TProrate.WORKINGHOURS = WORKINGHOURS;
                        TProrate.ALLOWANCESUBGRP = ALLOWANCESUBGRP;
                        TProrate.PERIODSTARTDATE = PERIODSTARTDATE;
                        TProrate.PERIODMIDDATE = PERIODMIDDATE;
                        TProrate.PERIODENDDATE = PERIODENDDATE;
                        TProrate.WORKDAYFHALF = WORKDAYFHALF;
                        TProrate.WORKDAYSHALF = WORKDAYSHALF;
                        TProrate.BASESALARY = BASESALARY;
                        TProrate.BASEPREVIOUSSALARY = BASEPREVIOUSSALARY;
                        TProrate.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
                        TProrate.CP38_CODE = CP38_CODE;
                        TProrate.Com = Com;
                        TProrate.RELOADBASIC = RELOADBASIC;
                        TProrate.SCRIPT_RUN = _SCRIPT_RUN;
                        TProrate.TRIAL_RUN = _TRIAL_RUN;
                        TProrate.IS_XMONTH = _IS_XMONTH;
                        TProrate.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
                        TProrate.PRORATE_ALLW_FMLRX = _PRORATE_ALLW_FMLRX;
                        TProrate.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                        // PERIOD is split as yyyymm. A short or non-numeric value is rethrown with
                        // the original message appended.
                        try {
                            TProrate.NYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                            TProrate.NMONTH = Convert.ToInt32(PERIOD.Substring(4, 2));
                        } catch (Exception Ex) {
                            throw new Exception("PERIOD variable data error. Grossratepay.cs(ln:1380). " + Ex.Message);
                        }
                        TProrate.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
                        TProrate.TORMENEX_ENABLED = _TORMENEX_ENABLED;
                        // The helper works on the same allowance cursor, so its changes land on
                        // the row being visited.
                        TProrate.TablePayTrxAllowance = wwTable;
                        TProrate.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
                        TProrate.Is_Found_Basic = Is_Found_Basic;
                        TProrate.Is_Found_Basic_Now = Is_Found_Basic_Now;
                        TProrate.DAYS_PER_USER = DAYS_PER_USER;
                        TProrate.IS_SEMI_MTH = IS_SEMI_MTH;
                        TProrate.NEXRATE_LOCAL = NEXRATE_LOCAL;
                        TProrate.MID_MTH_PERCENT = MID_MTH_PERCENT;
                        TProrate.CUSTOMIZE_COMPANY = CustomizationCompany;
                        TProrate._CTYPE = CTYPE;
                        TProrate.TransferClaimProrateAllowance = TransferClaimProrateAllowance;
                        TProrate.FormulaRateCode = FormulaRateCode;
                        TProrate.NPL_TABLE = NPL_TABLE;
                        // MED runs prorate only the allowances named in listFixedAllowance. With
                        // no list, every code is skipped unless TransferClaimProrateAllowance is
                        // set.
                        if (CTYPE == "MED") {
                            if (listFixedAllowance != null && listFixedAllowance.Count > 0) {
                                // Matches by substring: an entry only has to contain PAYCODE, so
                                // "ALW1" is also found inside "ALW10".
                                string sFixedAllowance = listFixedAllowance.FirstOrDefault(stringToCheck => stringToCheck.Contains(PAYCODE));
                                if (sFixedAllowance == null) {
                                    wwTable.MoveNext();
                                    continue;
                                }
                            } else if (!TransferClaimProrateAllowance) {
                                wwTable.MoveNext();
                                continue;
                            }
                        }
                        TProrate.ProrateAllw = ProrateAllw;
                        // Prorates this code using the current row's number and frequency.
                        TProrate.ProrateAllowance(PAYCODE, wwTable.NO, wwTable.FREQUENCY);
                    }
                    wwTable.MoveNext();
                }
            }

            // Wage bases are filled from this point on. CalGRPNPLOTMain resets the GRP and NPL
            // totals and adds each row's share into the CPF, EPF and other bases.
            ISCPF = true;
            CalGRPNPLOTMain("");
            // When no leave code was priced, nothing has yet regenerated OT against the new GRP
            // total, so rest-day pay is reprocessed and GetGRPrate("GRP") is called for its side
            // effects. Its return value is discarded; with no leave row loaded it is 0.
            if (!ISPROCESSGRP) {
                CalGRP_RD_Recalculate("GRP");
                GetGRPrate("GRP");
                reprocessRD_OT_Done_In_GRP = true;
            }

            // A null USERID is replaced with an empty string so the P_HIST1 key lookup gets a
            // string.
            if (USERID == null)
                USERID = "";
            // Encashment copy. It happens only in reload runs, and only when a P_HIST1 row exists
            // for this employee and user.
            if ((ALENCASH != null && ALENCASH != "") || CYCLE == "DEDLV") {
                _P_HIST1 TableHist = new _P_HIST1(CONNECTIONS, TRANSACTIONS);
                if (TableHist.LoadByKey(EMPCODE, USERID) && _RELOADBASIC) {
                    wwTable.ClearDataSet();
                    // Reloads just the encashment code's rows. The cursor then sits on the first
                    // one, whose AMT_EE is copied into MAR.
                    if (wwTable.LoadByKey(PERIOD, CYCLE, EMPCODE, ALENCASH, TRIAL_RAN)) {
                        Dictionary<string, object> aValues = new Dictionary<string, object>();
                        Dictionary<string, object> aKeys = new Dictionary<string, object>();
                        aKeys.Clear();
                        aValues.Clear();
                        aKeys.Add("USERID", USERID);
                        aKeys.Add("EMPCODE", EMPCODE);
                        aValues.Add("MAR", wwTable.AMT_EE);
                        // The statement is built from the MAR value and the two keys. The key
                        // values are then added to the same dictionary, so one parameter set
                        // serves the execute call.
                        string sUpdateSQL = TableHist.PrepareUpdateStatement("P_HIST1", aValues, aKeys);
                        aValues.Add("USERID", USERID);
                        aValues.Add("EMPCODE", EMPCODE);
                        TableHist.ExecutePreparedStatement(sUpdateSQL, aValues);
                    }
                }
            }
            // Dropped at the end; any later method that reads SM must create it again.
            SM = null;
        }

        /// <summary>
        /// Prices an NPL-linked allowance row from the NPL day transaction with the matching
        /// suffix. The C, L, N and O variants map to "NPL Day-C", "NPL Day-L", "NPL Day-N" and "NPL
        /// Day-O".
        /// </summary>
        private void ApplyNplDayRate(_P_DTRXAW wwTable, string sCodeC, string sCodeL, string sCodeN, string sCodeO) {
            _P_DTRXND TableNpl = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            // NPL rows are always loaded with the 'F' trial flag, whatever TRIAL_RUN is. When
            // there are none, the allowance row is left unchanged.
            if (!TableNpl.LoadByKey(PERIOD, CYCLE, EMPCODE, 'F'))
                return;
            TableNpl.Rewind();
            for (int i = 0; i < TableNpl.RowCount; i++) {
                string sNplCode = TableNpl.PAYCODE.Trim();
                bool bMatch = (PAYCODE == sCodeC && sNplCode == "NPL Day-C") ||
                              (PAYCODE == sCodeL && sNplCode == "NPL Day-L") ||
                              (PAYCODE == sCodeN && sNplCode == "NPL Day-N") ||
                              (PAYCODE == sCodeO && sNplCode == "NPL Day-O");
                if (bMatch) {
                    wwTable.ID = wwTable.ID;
                    // The NPL rate is negated so the allowance row becomes a deduction: rate 100
                    // and frequency 2 give RATE -100 and AMT_EE -200.
                    wwTable.RATE = TableNpl.RATE * -1;
                    wwTable.AMT_EE = wwTable.FREQUENCY * wwTable.RATE;
                    // No forced foreign recalculation here; FAMOUNT_EE is refreshed only under the
                    // multi-currency rule for row number 0.
                    ApplyAllowanceExchangeRate(wwTable, false);
                    wwTable.Save(11);
                    // Only the first matching NPL row is used.
                    break;
                }
                TableNpl.MoveNext();
            }
        }

        /// <summary>
        /// Sets a row's exchange rate when a multi-currency setup has not yet converted it. It then
        /// derives FAMOUNT_EE and CV_AMT_EE from AMT_EE and rounds all three to 2 places;
        /// bRecalcForeign forces FAMOUNT_EE to be recomputed.
        /// </summary>
        private void ApplyAllowanceExchangeRate(_P_DTRXAW wwTable, bool bRecalcForeign) {
            string sCurrCode = wwTable.SCURR_CODE;
            // A non-zero CV_AMT_EE means the row was converted before, so its exchange rate is
            // kept as it is.
            if (wwTable.CV_AMT_EE == 0 && IS_MULTI_CURRENCY.Trim() == "MULTI") {
                double dExRate = 0;
                _EXRATE TableExRate = new _EXRATE(CONNECTIONS, TRANSACTIONS);
                if (LOCAL_CURR_CODE.Trim() != string.Empty && sCurrCode.Trim() != string.Empty) {
                    TableExRate.ClearDataSet();
                    // The table rate is looked up only when the row's currency differs from the
                    // employee's currency. Otherwise dExRate stays 0.
                    if (FCURR_CODE.Trim().ToUpper() != sCurrCode.Trim().ToUpper()) {
                        TableExRate.LoadByKey(sCurrCode, FCURR_CODE, PERIOD);
                        dExRate = TableExRate.EX_RATE;
                    }
                }
                if (sCurrCode.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty) {
                    // Outside reload runs, the row's stored rate replaces the looked-up one, so
                    // only reloads pick up new table rates.
                    if (!RELOADBASIC)
                        dExRate = wwTable.EXCHANGE_RATE;
                    // The order matters: with IsCurrencyPO "1" the chosen rate is used even when
                    // the currencies match; otherwise matching currencies get a rate of 1.
                    if (string.IsNullOrEmpty(FCURR_CODE))
                        wwTable.EXCHANGE_RATE = 1;
                    else if (IsCurrencyPO == "1")
                        wwTable.EXCHANGE_RATE = dExRate;
                    else if (sCurrCode.Trim() == FCURR_CODE.Trim())
                        wwTable.EXCHANGE_RATE = 1;
                    else
                        wwTable.EXCHANGE_RATE = dExRate;
                } else {
                    // A missing currency code of any kind leaves the row at a rate of 1.
                    wwTable.EXCHANGE_RATE = 1;
                }
            }
            // Only reloads with IsCurrencyPO "1" rescale the local amount by the rate, so 100 at
            // rate 1.35 becomes 135.
            if (IsCurrencyPO == "1" && RELOADBASIC)
                wwTable.AMT_EE = wwTable.AMT_EE * wwTable.EXCHANGE_RATE;
            // FAMOUNT_EE is recomputed when forced, or for a multi-currency row with no foreign
            // amount and row number 0; otherwise it is kept. For example, AMT_EE 200 at rate 0.74
            // gives 148.
            if (bRecalcForeign || (IS_MULTI_CURRENCY.Trim() == "MULTI" && wwTable.FAMOUNT_EE == 0 && wwTable.NO == 0))
                wwTable.FAMOUNT_EE = wwTable.AMT_EE * wwTable.EXCHANGE_RATE;
            else
                wwTable.FAMOUNT_EE = wwTable.FAMOUNT_EE;
            // Rows in a currency other than local convert from the foreign amount with
            // NEXRATE_LOCAL; local-currency rows copy AMT_EE. The two codes are compared
            // untrimmed.
            if (LOCAL_CURR_CODE != sCurrCode)
                wwTable.CV_AMT_EE = wwTable.FAMOUNT_EE * NEXRATE_LOCAL;
            else
                wwTable.CV_AMT_EE = wwTable.AMT_EE;
            lib = new Library();
            // Each amount is rounded to 8 places before it is rounded to 2, so floating-point
            // error in the multiplied values is settled before the cents are fixed.
            wwTable.AMT_EE = lib.FltRound(lib.FltRound(wwTable.AMT_EE, 8), 2);
            wwTable.CV_AMT_EE = lib.FltRound(lib.FltRound(wwTable.CV_AMT_EE, 8), 2);
            wwTable.FAMOUNT_EE = lib.FltRound(lib.FltRound(wwTable.FAMOUNT_EE, 8), 2);
        }

        /// <summary>
        /// Reprices rest-day pay when the GRP total or the rest-day-subject allowance total it was
        /// last run with has changed. It then corrects this instance's wage bases by the
        /// difference.
        /// </summary>
        private void CalGRP_RD_Recalculate(string CTYPE) {
            if (Restday == null)
                return;
            bool bChanged = false;
            // Nothing is redone when both inputs still match what Restday last used.
            if (Restday.NALLOWANCESUB_GRP != ALLOWANCESUBGRP)
                bChanged = true;
            if (Restday.TotalAllowRD != ProratedAlwSubjectToRd)
                bChanged = true;
            if (!bChanged)
                return;

            // The old contributions are captured before the new inputs are set, so they can be
            // backed out exactly.
            double dOldCPFWAGE = Restday.CPFWAGE;
            double dOldCPFAWWAGE = Restday.CPFAWWAGE;
            double dOldCPFORDWAGE = Restday.CPFORDWAGE;
            double dOldMSOWAGE = Restday.MSOWAGE;
            double dOldFCPFWAGE = Restday.FCPFWAGE;
            double dOldFCPFAWWAGE = Restday.FCPFAWWAGE;
            double dOldFCPFOWWAGE = Restday.FCPFOWWAGE;
            double dOldTotalRD = Restday.NTOTAL_RD;
            Restday.NALLOWANCESUB_GRP = ALLOWANCESUBGRP;
            Restday.TotalAllowRD = ProratedAlwSubjectToRd;
            // Read after the inputs change but before reprocessing, so these values still total
            // the existing rest-day rows.
            double dOldSubNPL = Restday.GetTotalRDSubTo("NPL");
            double dOldSubOT = Restday.GetTotalRDSubTo("OT");
            // The bases change only when reprocessing returns true; otherwise the old figures stay
            // in place.
            if (Restday.ReprocessRestDayPayTransaction(CTYPE)) {
                if (COUNTRY == "SINGAPORE") {
                    // Singapore swaps each old rest-day contribution for the new one. A CPFWAGE of
                    // 3000 that held 200 of rest-day pay becomes 3060 when the new figure is 260.
                    CPFWAGE = CPFWAGE - dOldCPFWAGE + Restday.CPFWAGE;
                    CPFAWWAGE = CPFAWWAGE - dOldCPFAWWAGE + Restday.CPFAWWAGE;
                    CPFORDWAGE = CPFORDWAGE - dOldCPFORDWAGE + Restday.CPFORDWAGE;
                    NMSOWAGE = NMSOWAGE - dOldMSOWAGE + Restday.MSOWAGE;
                    FCPFWAGE = FCPFWAGE - dOldFCPFWAGE + Restday.FCPFWAGE;
                    FCPFAWWAGE = FCPFAWWAGE - dOldFCPFAWWAGE + Restday.FCPFAWWAGE;
                    FCPFOWWAGE = FCPFOWWAGE - dOldFCPFOWWAGE + Restday.FCPFOWWAGE;
                    double dNewSubNPL = Restday.GetTotalRDSubTo("NPL");
                    double dNewSubOT = Restday.GetTotalRDSubTo("OT");
                    // The NPL-subject and OT-subject totals get the same old-for-new swap.
                    ALLOWANCESUBNPL = ALLOWANCESUBNPL - dOldSubNPL + dNewSubNPL;
                    TOTALRDSUBJ_TOOT = TOTALRDSUBJ_TOOT - dOldSubOT + dNewSubOT;
                } else {
                    // Other countries add only the change in total rest-day pay, to the CPF total
                    // and to both ordinary bases.
                    CPFWAGE += Restday.NTOTAL_RD - dOldTotalRD;
                    CPFORDWAGE += Restday.NTOTAL_RD - dOldTotalRD;
                    NCPFORDWAGE += Restday.NTOTAL_RD - dOldTotalRD;
                }
            }
        }

        /// <summary>
        /// Prices one leave-type allowance code. It loads or creates the leave pay row, works out
        /// daily and hourly rates from salary, allowances, script values or GRP formulas, and saves
        /// the leave amount. It then leaves in LEAVEAMT the matching allowance row's frequency
        /// times rate. SM and lib must be non-null when it runs.
        /// </summary>
        public void ProcessGRP(string CODE) {
            // A fresh table object replaces the field on each call. It is filled before the
            // GetGRPrate calls below, because that method reads the row's OT_TYPE.
            wwTableLvpay = new _P_DTRXLV(CONNECTIONS, TRANSACTIONS);
            if (wwTableLvpay != null && wwTableLvpay.RowCount > 0)
                wwTableLvpay.ClearDataSet();
            // A missing row for this code and trial flag is added; an existing row keeps its days,
            // hours, currency and OT type.
            if (!wwTableLvpay.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
                wwTableLvpay.AddNew();
            else
                wwTableLvpay.ID = wwTableLvpay.ID;

            wwTableLvpay.PERIOD = PERIOD;
            wwTableLvpay.CYCLE = CYCLE;
            wwTableLvpay.EMPCODE = EMPCODE;
            wwTableLvpay.PAYCODE = CODE;
            wwTableLvpay.BATCH_GROUP = _BATCH_GROUP;
            wwTableLvpay.NO = wwTableLvpay.NO;
            wwTableLvpay.SCURR_CODE = wwTableLvpay.SCURR_CODE;
            wwTableLvpay.AMT_ER = wwTableLvpay.AMT_ER;
            wwTableLvpay.DEPARTMENT = _DEPARTMENT;
            wwTableLvpay.COSTCENTER = _COSTCENTER;
            wwTableLvpay.CATEGORY = _CATEGORY;
            wwTableLvpay.COMPANY = _COMPANYCODE;
            wwTableLvpay.TRANSTYPE = wwTableLvpay.TRANSTYPE;
            wwTableLvpay.CPFREFERENCE = _EMPLOYER_CPF_REF;
            wwTableLvpay.CPFTYPE = wwTableLvpay.CPFTYPE;
            wwTableLvpay.FCURR_CODE = wwTableLvpay.FCURR_CODE;
            wwTableLvpay.EXCHANGE_RATE = wwTableLvpay.EXCHANGE_RATE;
            wwTableLvpay.FAMOUNT_EE = wwTableLvpay.FAMOUNT_EE;
            wwTableLvpay.FAMOUNT_ER = wwTableLvpay.FAMOUNT_ER;
            wwTableLvpay.FREQUENCY = wwTableLvpay.FREQUENCY;
            wwTableLvpay.RATE = wwTableLvpay.RATE;
            wwTableLvpay.FACTOR = wwTableLvpay.FACTOR;
            wwTableLvpay.OT_TYPE = wwTableLvpay.OT_TYPE;
            wwTableLvpay.DESCR = wwTableLvpay.DESCR;
            wwTableLvpay.DAY = wwTableLvpay.DAY;
            wwTableLvpay.HOUR = wwTableLvpay.HOUR;
            wwTableLvpay.CV_AMT_EE = wwTableLvpay.CV_AMT_EE;
            wwTableLvpay.CV_AMT_ER = wwTableLvpay.CV_AMT_ER;
            if (TRIAL_RUN)
                wwTableLvpay.TRIAL_RUN = "T";
            else
                wwTableLvpay.TRIAL_RUN = "F";
            // Days and hours come from the leave row and drive the amounts computed below.
            NDAY = wwTableLvpay.DAY;
            NHOUR = wwTableLvpay.HOUR;

            // Hourly pay is any PAY_TYPE starting with "H"; an empty type counts as not hourly.
            bool bHourlyPayType = !string.IsNullOrEmpty(_PAY_TYPE) && _PAY_TYPE.Substring(0, 1) == "H";

            // Codes starting with "%" are priced on base salary alone, while the "&" codes below
            // also add GRP-subject allowances. CODE must be non-empty here.
            if (CODE.Substring(0, 1) == "%") {
                if (bHourlyPayType) {
                    wwTableLvpay.DAILYRATE = DAILYRATE;
                    wwTableLvpay.HOURLYRATE = HOURLYRATE;
                    // For hourly pay, an hour-based factor uses the hourly rate as the daily rate.
                    if (FACTOR_UNIT == "H")
                        wwTableLvpay.DAILYRATE = HOURLYRATE;
                } else {
                    // GetGRPrate("") computes the formula rate without regenerating overtime.
                    wwTableLvpay.DAILYRATE = GetGRPrate("");
                }
                // Hourly rate from base salary. Monthly staff use salary × months per year ÷
                // yearly hours (3000 × 12 ÷ 2288 = 15.73); daily staff use day rate ÷ daily hours
                // (120 ÷ 8 = 15); other staff already hold an hourly base. This replaces any
                // hourly rate set above.
                if (ISMONTHLYSTAFF && HRSWORKPERYEAR != 0) {
                    if (wwTableLvpay.OT_TYPE == "L")
                        wwTableLvpay.HOURLYRATE = lib.FltRound(BASEPREVIOUSSALARY * MONTHPERYEAR / HRSWORKPERYEAR, Com.DECIMALP);
                    else
                        wwTableLvpay.HOURLYRATE = lib.FltRound(BASESALARY * MONTHPERYEAR / HRSWORKPERYEAR, Com.DECIMALP);
                } else if (ISDAILYSTAFF && HRSWORKPERDAY != 0) {
                    if (wwTableLvpay.OT_TYPE == "L")
                        wwTableLvpay.HOURLYRATE = lib.FltRound(BASEPREVIOUSSALARY / HRSWORKPERDAY, Com.DECIMALP);
                    else
                        wwTableLvpay.HOURLYRATE = lib.FltRound(BASESALARY / HRSWORKPERDAY, Com.DECIMALP);
                } else {
                    if (wwTableLvpay.OT_TYPE == "L")
                        wwTableLvpay.HOURLYRATE = BASEPREVIOUSSALARY;
                    else
                        wwTableLvpay.HOURLYRATE = BASESALARY;
                }
            } else {
                double dScriptValue = 0;
                // The script value is fetched once and reused; without SCRIPT_RUN it stays 0.
                if (SCRIPT_RUN)
                    dScriptValue = SM.GetValueFromFormulaCode(CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                // A script rate replaces the computed rates only for factor units "O" and "A",
                // with a non-zero value and a known rate type. A daily script rate is split by
                // WORKINGHOURS, so 160 ÷ 8 gives 20 an hour.
                if ((FACTOR_UNIT == "O" || FACTOR_UNIT == "A") && _SCRIPT_RUN && dScriptValue != 0 && SM.RateType != "") {
                    if (SM.RateType == "Daily") {
                        wwTableLvpay.DAILYRATE = dScriptValue;
                        wwTableLvpay.HOURLYRATE = wwTableLvpay.DAILYRATE / WORKINGHOURS;
                    }
                    if (SM.RateType == "Hourly") {
                        wwTableLvpay.DAILYRATE = dScriptValue;
                        wwTableLvpay.HOURLYRATE = wwTableLvpay.DAILYRATE;
                    }
                } else if (bHourlyPayType) {
                    wwTableLvpay.DAILYRATE = DAILYRATE;
                    wwTableLvpay.HOURLYRATE = HOURLYRATE;
                    if (FACTOR_UNIT == "H")
                        wwTableLvpay.DAILYRATE = HOURLYRATE;
                } else {
                    // GetGRPrate("GRP") regenerates overtime and updates the CPF bases and
                    // ALLOWANCESUBGRP before it returns the daily rate, so the hourly rate below
                    // sees the updated allowance total.
                    wwTableLvpay.DAILYRATE = GetGRPrate("GRP");
                }

                // With no script rate type, the hourly rate includes GRP allowances. Monthly:
                // (3000 + 300) × 12 ÷ 2288 = 17.31. Daily: 120 ÷ 8 + 300 × 12 ÷ 2288 = 16.57.
                // Last-salary leave or encash method "L" uses the previous salary.
                if (SM.RateType == string.Empty) {
                    bool bUseLastBasic = wwTableLvpay.OT_TYPE == "L" || ALEncahsMethod == "L";
                    if (ISMONTHLYSTAFF && HRSWORKPERYEAR != 0) {
                        if (bUseLastBasic)
                            wwTableLvpay.HOURLYRATE = lib.FltRound((BASEPREVIOUSSALARY + ALLOWANCESUBGRP) * MONTHPERYEAR / HRSWORKPERYEAR, Com.DECIMALP);
                        else
                            wwTableLvpay.HOURLYRATE = lib.FltRound((BASESALARY + ALLOWANCESUBGRP) * MONTHPERYEAR / HRSWORKPERYEAR, Com.DECIMALP);
                    } else if (ISDAILYSTAFF && HRSWORKPERDAY != 0 && HRSWORKPERYEAR != 0) {
                        if (bUseLastBasic)
                            wwTableLvpay.HOURLYRATE = lib.FltRound(BASEPREVIOUSSALARY / HRSWORKPERDAY + ALLOWANCESUBGRP * MONTHPERYEAR / HRSWORKPERYEAR, Com.DECIMALP);
                        else
                            wwTableLvpay.HOURLYRATE = lib.FltRound(BASESALARY / HRSWORKPERDAY + ALLOWANCESUBGRP * MONTHPERYEAR / HRSWORKPERYEAR, Com.DECIMALP);
                    } else {
                        if (bUseLastBasic)
                            wwTableLvpay.HOURLYRATE = BASEPREVIOUSSALARY;
                        else
                            wwTableLvpay.HOURLYRATE = BASESALARY;
                    }
                }
            }

            // The leave amount is days × daily rate plus hours × hourly rate, each rounded: 2 ×
            // 136.36 = 272.72 and 3 × 17.31 = 51.93 give 324.65. A zero total is not saved, and
            // with a script rate type nothing is saved here.
            if (SM.RateType == string.Empty) {
                wwTableLvpay.DAILYAMT = lib.FltRound(wwTableLvpay.DAILYRATE * wwTableLvpay.DAY, Com.DECIMALP);
                wwTableLvpay.HOURLYAMT = lib.FltRound(wwTableLvpay.HOURLYRATE * wwTableLvpay.HOUR, Com.DECIMALP);
                wwTableLvpay.AMT_EE = wwTableLvpay.DAILYAMT + wwTableLvpay.HOURLYAMT;
                if (wwTableLvpay.AMT_EE != 0)
                    wwTableLvpay.Save();
            }

            // The leave row's amount and rates are passed back to Recalc_Allw_GRP through the
            // shared fields.
            LEAVEAMT = wwTableLvpay.AMT_EE;
            LEAVEDRATE = wwTableLvpay.DAILYRATE;
            LEAVEHRATE = wwTableLvpay.HOURLYRATE;
            // Malaysia rounds the passed-back rates half-to-even, so 0.125 to 2 places becomes
            // 0.12.
            if (COUNTRY == "MALAYSIA") {
                LEAVEDRATE = Math.Round(LEAVEDRATE, Com.DECIMALP, MidpointRounding.ToEven);
                LEAVEHRATE = Math.Round(LEAVEHRATE, Com.DECIMALP, MidpointRounding.ToEven);
            }

            // The allowance row for this code and LEAVENO supplies the frequency. If the row is
            // missing, the frequency is 0 and so is LEAVEAMT.
            _P_DTRXAW wwTable = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            double dFrequency = 0;
            if (wwTable.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, LEAVENO, TRIAL_RAN))
                dFrequency = wwTable.FREQUENCY;
            // LEAVEAMT becomes frequency × rounded rate. Hourly pay uses the hourly rate for
            // factor "H" or "O", and otherwise the hourly rate × daily hours (2 × 15.00 × 8 =
            // 240). Other pay uses the daily rate (2 × 136.36 = 272.72).
            if (bHourlyPayType) {
                if (FACTOR_UNIT == "H" || FACTOR_UNIT == "O")
                    LEAVEAMT = dFrequency * lib.FltRound(wwTableLvpay.HOURLYRATE, Com.DECIMALP);
                else
                    LEAVEAMT = dFrequency * lib.FltRound(wwTableLvpay.HOURLYRATE, Com.DECIMALP) * HRSWORKPERDAY;
            } else
                LEAVEAMT = dFrequency * lib.FltRound(wwTableLvpay.DAILYRATE, Com.DECIMALP);
            wwTable = null;
        }

        /// <summary>
        /// Returns the GRP allowance recorded in the year-to-date table two periods before PERIOD,
        /// or 0 when no row is found.
        /// </summary>
        protected double GetGRPAllowFromYTDEmp() {
            string LastPeriod;
            double AMT = 0;
            _YTDEMPL YtdEmp = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            // GetLastPeriod is applied twice to step back two periods.
            LastPeriod = Com.GetLastPeriod(PERIOD);
            LastPeriod = Com.GetLastPeriod(LastPeriod);
            if (YtdEmp.LoadByKey(EMPCODE, LastPeriod, "E", null))
                AMT = YtdEmp.GRP_ALLOWANCE;
            YtdEmp = null;
            return AMT;
        }


        /// <summary>
        /// Returns the GRP rate for the current leave row. An effective monthly salary is chosen
        /// from salary type, OT_TYPE and encash method, converted by the allowance's formula and
        /// rounded. With CTYPE "GRP" it first regenerates overtime through OVERTIME and folds the
        /// change into the CPF and GRP totals. It returns 0 when no leave row is loaded.
        /// </summary>
        public double GetGRPrate(string CTYPE) {
            double AEFFECTIVERATE = 0;

            // Stays empty until the formula step, so OVERTIME always receives an empty
            // FORMULATYPE.
            string AisGrossRatePay = "";
            double iBaseSalary = 0;
            OVERTIME TOT = null;
            // A fresh OVERTIME is filled with a copy of this instance's state on every call.
            TOT = new OVERTIME(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            TOT.SDF_MIN = SDF_MIN;
            TOT.COMPANYOTTABLE = _COMPANYOTTABLE;
            TOT.PERIODSTARTDATE = PERIODSTARTDATE;
            TOT.PERIODMIDDATE = PERIODMIDDATE;
            TOT.DAYWORKPERWEEK = DAYWORKPERWEEK;
            TOT.PERIODENDDATE = PERIODENDDATE;
            TOT.ISMONTHLYSTAFF = ISMONTHLYSTAFF;
            TOT.HRSWORKPERDAY = HRSWORKPERDAY;
            TOT.HRSWORKPERYEAR = HRSWORKPERYEAR;
            TOT.NWKMONTH = NWKMONTH;
            TOT.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
            TOT.WORKDAYFHALF = WORKDAYFHALF;
            TOT.WORKDAYSHALF = WORKDAYSHALF;
            TOT.WKDAYVALUE = WKDAYVALUE;
            TOT.MONTHPERYEAR = MONTHPERYEAR;

            TOT.MSOWAGE = NMSOWAGE;
            TOT.CPFAWWAGE = CPFAWWAGE;
            TOT.CPFORDWAGE = CPFORDWAGE;
            TOT.CPFWAGE = CPFWAGE;

            TOT.BASESALARY = BASESALARY;
            TOT.BASEPREVIOUSSALARY = BASEPREVIOUSSALARY;
            TOT.LASTMTHSALARY = LAST2MTHSALARY;

            TOT.CS_CODE1 = _CODE1;

            TOT.CS_OT_CEILING_BASIC = _OT_CEILING_BASIC;

            TOT.ISDAILYRATESTAFF = ISDAILYSTAFF;
            TOT.CS_OT_CEILING_MAX = _OT_CEILING_MAX;
            TOT.CS_OT_CEILING_MIN = _OT_CEILING_MIN;
            TOT.NPLRATE_FMLR_CODE = _NPLRATE_FMLR_CODE;
            TOT.DAYRATE_FMLR_CODE = _DAYRATE_FMLR_CODE;
            TOT.CLASSIFICATION_CODE = _CLASSIFICATION_CODE;
            TOT.SERVICE_POINT = _SERVICE_POINT;
            TOT.POINT_AMT = _POINT_AMT;
            TOT.PAY_TYPE = _PAY_TYPE;
            TOT.COMPANYCODE = _COMPANYCODE;
            TOT.DEPARTMENT = _DEPARTMENT;
            TOT.CATEGORY = _CATEGORY;
            TOT.COSTCENTER = _COSTCENTER;
            TOT.FCURR_CODE = _FCURR_CODE;
            TOT.BATCH_GROUP = _BATCH_GROUP;
            TOT.PAY_GROUP = _PAY_GROUP;
            TOT.lib = lib;
            Com.PROFILECODE = _PROFILECODE;
            Com.COUNTRY = COUNTRY;
            TOT.FORMULATYPE = AisGrossRatePay;
            TOT.PROFILECODE = _PROFILECODE;
            TOT.TERMINATION_DATE = _TERMINATION_DATE;
            TOT.SCRIPT_RUN = _SCRIPT_RUN;

            TOT.TRIAL_RUN = _TRIAL_RUN;
            TOT.Com = Com;
            TOT.IS_XMONTH = _IS_XMONTH;
            TOT.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            TOT.TORMENEX_ENABLED = _TORMENEX_ENABLED;
            TOT.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            TOT.COUNTRY = COUNTRY;
            TOT.LINK_LEAVE = LINK_LEAVE;
            TOT.AUTO_BAOT = AUTO_BAOT;
            TOT.CODE6 = _CODE6;
            TOT.NEXRATE_LOCAL = NEXRATE_LOCAL;
            TOT.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            TOT.FCURR_CODE = FCURR_CODE;
            TOT.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
            TOT.FCPFWAGE = FCPFWAGE;
            TOT.FCPFAWWAGE = FCPFAWWAGE;
            TOT.FCPFOWWAGE = FCPFOWWAGE;
            TOT.WORKINGHOURS = WORKINGHOURS;
            TOT.USERID = USERID;
            TOT.CTYPE = CTYPE;
            TOT.ALENCASH = ALENCASH;
            TOT.NO_MTH_SALARY = NO_MTH_SALARY;
            // Only Malaysia passes the ISCPF flag on to OVERTIME.
            if (COUNTRY == "MALAYSIA")
                TOT.ISCPF = ISCPF;
            TOT.bIsComputeAmount = bIsComputeAmount;

            // GRP mode: OVERTIME receives the OT-subject totals and regenerates OT pay, and its
            // wage bases are then copied back.
            if (CTYPE == "GRP") {
                TOT.CPFAWWAGE = CPFAWWAGE;
                TOT.CPFORDWAGE = CPFORDWAGE;
                TOT.CPFWAGE = CPFWAGE;
                TOT.MSOWAGE = NMSOWAGE;


                TOT.TOTALALLOWSUBJ_TOOT = TOTALALLOWSUBJ_TOOT;
                TOT.TOTALRDSUBJ_TOOT = TOTALRDSUBJ_TOOT;
                TOT.TOTALSHIFTSUBJ_TOOT = TOTALSHIFTSUBJ_TOOT;
                TOT.RELOADBASIC = RELOADBASIC;
                TOT.BASEOTPREVIOUSSALARY = BASEOTPREVIOUSSALARY;
                TOT.ISMONTHLYSTAFF = ISMONTHLYSTAFF;
                // Timestamps around generation, exposed as TESTSTART and TESTEND.
                _TESTSTART = DateTime.Now;
                TOT.FUND_CLASS = FUND_CLASS;
                TOT.IsOtFormulaCustomize = IsOtFormulaCustomize;
                TOT.OTALLOWCODE = OTALLOWCODE;
                TOT.SubjectToOverTime_L = SubjectToOverTime_L;
                TOT.SalaryComponent = SalaryComponent;
                TOT.SalaryComponent_L = SalaryComponent_L;
                TOT.GeneratePayTransaction(CTYPE);

                // When the OT share of the CPF wage has changed, the bases inside TOT swap the old
                // OT share (this instance's OT_* values) for TOT's new share, field by field.
                if (OT_CPFWAGE != TOT.OT_CPFWAGE) {
                    // When OT_MAX_RESULT is 3, capped OT allowance rows (row number 77777 of the
                    // "OTALLW" code) are first added to the new OT shares, and a net change of
                    // 0.01 or less is ignored.
                    if (OT_MAX_RESULT == 3) {
                        //OT Allowance exceeded OTMAX cap
                        double OT_ALW_AMT1 = 0, OT_ALW_AMT1F = 0;
                        _P_DTRXAW wwTable11 = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                        if (wwTable11.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTALLW", TRIAL_RAN)) {
                            for (int i = 0; i < wwTable11.RowCount; i++) {
                                // Only rows numbered 77777 count toward the capped amount; other
                                // OTALLW rows are skipped.
                                if (wwTable11.NO == 77777) {
                                    OT_ALW_AMT1 = OT_ALW_AMT1 + wwTable11.AMT_EE;
                                    OT_ALW_AMT1F = OT_ALW_AMT1F + wwTable11.FAMOUNT_EE;
                                }
                                wwTable11.MoveNext();
                            }
                        }
                        TOT.OT_CPFWAGE = TOT.OT_CPFWAGE + OT_ALW_AMT1;

                        TOT.OT_CPFORDWAGE = TOT.OT_CPFORDWAGE + OT_ALW_AMT1;

                        TOT.OT_FCPFWAGE = TOT.OT_FCPFWAGE + OT_ALW_AMT1F;
                        TOT.OT_FCPFOWWAGE = TOT.OT_FCPFOWWAGE + OT_ALW_AMT1F;

                        // For example, an old OT share of 400 and a new one of 400.005 after
                        // adding the cap rows are within 0.01, so the bases stay as OVERTIME left
                        // them.
                        if (Math.Abs(OT_CPFWAGE - TOT.OT_CPFWAGE) <= 0.01) {
                            //ignore as same as before                            
                        } else {
                            // Swap example: a CPF total of 5000 holding 400 of OT becomes 5050
                            // when the new OT share is 450.
                            TOT.CPFWAGE = TOT.CPFWAGE - OT_CPFWAGE + TOT.OT_CPFWAGE;
                            if (OT_CPFORDWAGE != TOT.OT_CPFORDWAGE) {
                                TOT.CPFORDWAGE = TOT.CPFORDWAGE - OT_CPFORDWAGE + TOT.OT_CPFORDWAGE;
                            }
                            if (OT_CPFAWWAGE != TOT.OT_CPFAWWAGE) {
                                TOT.CPFAWWAGE = TOT.CPFAWWAGE - OT_CPFAWWAGE + TOT.OT_CPFAWWAGE;
                            }
                            if (OT_FCPFWAGE != TOT.OT_FCPFWAGE) {
                                TOT.FCPFWAGE = TOT.FCPFWAGE - OT_FCPFWAGE + TOT.OT_FCPFWAGE;
                            }
                            if (OT_FCPFOWWAGE != TOT.OT_FCPFOWWAGE) {
                                TOT.FCPFOWWAGE = TOT.FCPFOWWAGE - OT_FCPFOWWAGE + TOT.OT_FCPFOWWAGE;
                            }
                            if (OT_FCPFAWWAGE != TOT.OT_FCPFAWWAGE) {
                                TOT.FCPFAWWAGE = TOT.FCPFAWWAGE - OT_FCPFAWWAGE + TOT.OT_FCPFAWWAGE;
                            }
                        }
                    } else {
                        // Without the cap result, the swap is always applied.
                        TOT.CPFWAGE = TOT.CPFWAGE - OT_CPFWAGE + TOT.OT_CPFWAGE;
                        if (OT_CPFORDWAGE != TOT.OT_CPFORDWAGE) {
                            TOT.CPFORDWAGE = TOT.CPFORDWAGE - OT_CPFORDWAGE + TOT.OT_CPFORDWAGE;
                        }
                        if (OT_CPFAWWAGE != TOT.OT_CPFAWWAGE) {
                            TOT.CPFAWWAGE = TOT.CPFAWWAGE - OT_CPFAWWAGE + TOT.OT_CPFAWWAGE;
                        }
                        if (OT_FCPFWAGE != TOT.OT_FCPFWAGE) {
                            TOT.FCPFWAGE = TOT.FCPFWAGE - OT_FCPFWAGE + TOT.OT_FCPFWAGE;
                        }
                        if (OT_FCPFOWWAGE != TOT.OT_FCPFOWWAGE) {
                            TOT.FCPFOWWAGE = TOT.FCPFOWWAGE - OT_FCPFOWWAGE + TOT.OT_FCPFOWWAGE;
                        }
                        if (OT_FCPFAWWAGE != TOT.OT_FCPFAWWAGE) {
                            TOT.FCPFAWWAGE = TOT.FCPFAWWAGE - OT_FCPFAWWAGE + TOT.OT_FCPFAWWAGE;
                        }
                    }
                }

                _TESTEND = DateTime.Now;
                // OVERTIME's bases, including the swaps, replace this instance's bases.
                NMSOWAGE = TOT.MSOWAGE;
                CPFWAGE = TOT.CPFWAGE;
                CPFORDWAGE = TOT.CPFORDWAGE;
                CPFAWWAGE = TOT.CPFAWWAGE;
                FCPFWAGE = TOT.FCPFWAGE;
                FCPFOWWAGE = TOT.FCPFOWWAGE;
                FCPFAWWAGE = TOT.FCPFAWWAGE;
                // Adds the regenerated OT amounts to the GRP and NPL totals, then adds the
                // averaged shift amount to the GRP total; both feed EFFECTIVEBASESALARY below.
                CalGRPNPLOTMain("OTNPL");
                ALLOWANCESUBGRP = ALLOWANCESUBGRP + CalShfNPL_GRP();
            }
            //calculate salary accd to pay method
            if ((wwTableLvpay != null) && wwTableLvpay.RowCount > 0) {
                // OT_TYPE "P" loads the salary from two months back out of career history into
                // LAST2MTHSALARY.
                if (wwTableLvpay.OT_TYPE == "P") {
                    BASICSALARY TBasicsalary = new BASICSALARY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    TBasicsalary.PAY_GROUP = PAY_GROUP;
                    TBasicsalary.PERIODSTARTDATE = PERIODENDDATE;
                    TBasicsalary.PERIODMIDDATE = PERIODMIDDATE;
                    TBasicsalary.BATCH_GROUP = BATCH_GROUP;
                    TBasicsalary.HRSWORKPERDAY = HRSWORKPERDAY;
                    TBasicsalary.HRSWORKPERYEAR = HRSWORKPERYEAR;
                    TBasicsalary.ISMONTHLYSTAFF = ISMONTHLYSTAFF;
                    TBasicsalary.ISDAILYSTAFF = ISDAILYSTAFF;
                    TBasicsalary.NMONTH = NMONTH;
                    TBasicsalary.NYEAR = NYEAR;
                    TBasicsalary.WKDAYVALUE = WKDAYVALUE;
                    TBasicsalary.NWKMONTH = NWKMONTH;
                    TBasicsalary.PERIODSTARTDATE = PERIODSTARTDATE;
                    TBasicsalary.PERIODMIDDATE = PERIODMIDDATE;
                    TBasicsalary.PERIODENDDATE = PERIODENDDATE;
                    TBasicsalary.COMPANY = COMPANYCODE;
                    TBasicsalary.DEPT = DEPARTMENT;
                    TBasicsalary.CATEG = CATEGORY;
                    TBasicsalary.COSTCENTER = COSTCENTER;
                    TBasicsalary.FCURR_CODE = FCURR_CODE;
                    TBasicsalary.PAY_GROUP = PAY_GROUP;
                    TBasicsalary.PROFILECODE = PROFILECODE;
                    TBasicsalary.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
                    TBasicsalary.Lib = lib;
                    TBasicsalary.DOB = DOB;
                    TBasicsalary.DAYS_PER_USER = DAYS_PER_USER;
                    LAST2MTHSALARY = TBasicsalary.GetBasicSalaryFromCareer("L2MTH");
                    TBasicsalary = null;
                }
            }
            // Without a leave row no rate can be formed, though the OT regeneration above has
            // still happened.
            if ((wwTableLvpay == null) || (wwTableLvpay.RowCount == 0))
                return AEFFECTIVERATE;
            // Decimal places for the final rounding; Malaysia uses the GRP setting.
            if (COUNTRY == "MALAYSIA")
                Com.GetDecimal("GRP");
            else
                Com.GetDecimal("");
            // Monthly, semi-monthly and daily staff go through a formula; other staff are treated
            // as hourly in the else branch.
            if (ISSEMIMONTHLYSTAFF || ISMONTHLYSTAFF || ISDAILYSTAFF) {
                if (ISMONTHLYSTAFF || ISSEMIMONTHLYSTAFF) {
                    // In GRP mode the effective salary includes GRP allowances and the salary
                    // component. Encash method "L" uses the previous salary; OT_TYPE "P" uses the
                    // two-months-back salary plus the GRP allowance recorded then.
                    if (CTYPE == "GRP") {
                        if (ALEncahsMethod == "L")
                            EFFECTIVEBASESALARY = BASEPREVIOUSSALARY + ALLOWANCESUBGRP;
                        else if (wwTableLvpay.OT_TYPE == "P")
                            EFFECTIVEBASESALARY = LAST2MTHSALARY + GetGRP_ALLW_FROMYTDEMPL();
                        else if (wwTableLvpay.OT_TYPE == "C" || wwTableLvpay.OT_TYPE == "") {
                            // A staff member flagged both monthly and daily gets only the
                            // allowance part here, because the day rate is added after the
                            // formula.
                            if (ISDAILYSTAFF)
                                EFFECTIVEBASESALARY = ALLOWANCESUBGRP;
                            else
                                EFFECTIVEBASESALARY = BASESALARY + ALLOWANCESUBGRP + SalaryComponent;
                        }
                        else {
                            if (ISDAILYSTAFF)
                                EFFECTIVEBASESALARY = ALLOWANCESUBGRP;
                            else
                                EFFECTIVEBASESALARY = BASESALARY + ALLOWANCESUBGRP + SalaryComponent;
                        }
                    } else {
                        // Outside GRP mode the effective salary is the plain salary: the current
                        // one for OT_TYPE "C" or empty, the previous one for "L" or any other type
                        // except "P".
                        if (ALEncahsMethod == "L")
                            EFFECTIVEBASESALARY = BASEPREVIOUSSALARY;
                        else if (wwTableLvpay.OT_TYPE == "P")
                            EFFECTIVEBASESALARY = LAST2MTHSALARY;
                        else if (wwTableLvpay.OT_TYPE == "C" || wwTableLvpay.OT_TYPE == "")
                            EFFECTIVEBASESALARY = BASESALARY;
                        else
                            EFFECTIVEBASESALARY = BASEPREVIOUSSALARY;
                    }
                } else {
                    // Pure daily staff convert only the allowance part, and their day rate is
                    // added after the formula, so outside GRP mode the formula gets 0.
                    if (CTYPE == "GRP")
                        EFFECTIVEBASESALARY = ALLOWANCESUBGRP + SalaryComponent;
                    else
                        EFFECTIVEBASESALARY = 0;
                }
                ALLOWANCE A = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                // The formula comes from the allowance master of PAYCODE, the current row's code,
                // for the period's year. A missing master defaults to "01".
                if (A.LoadByKey(PAYCODE, PERIOD.Substring(0, 4)))
                    AisGrossRatePay = A.IS_GROSS_RATEPAY;
                else
                    AisGrossRatePay = "01";
                // Dispatches on the formula code; a code that matches none of these leaves the
                // rate at 0.
                if (AisGrossRatePay == Com.WORKING_YEAR) {
                    AEFFECTIVERATE = Com.CalWorkDayMonthFormulaYear(EFFECTIVEBASESALARY, WKDAYVALUE, NWKMONTH);
                } else if (AisGrossRatePay == Com.WORKINGDAY_PER_MTH) {
                    // Working days per month: OT_TYPE "P" and "L" pass false as the first
                    // argument, all other types pass true.
                    if (wwTableLvpay.OT_TYPE == "P")
                        AEFFECTIVERATE = Com.CalWorkDayMonthFormula(false, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                    else if (wwTableLvpay.OT_TYPE == "L")
                        AEFFECTIVERATE = Com.CalWorkDayMonthFormula(false, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                    else
                        AEFFECTIVERATE = Com.CalWorkDayMonthFormula(true, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                } else if (AisGrossRatePay == Com.WORKINGDAY_PER_WEEK) {
                    AEFFECTIVERATE = Com.CalWorkDayWeekFormula(EFFECTIVEBASESALARY, DAYWORKPERWEEK);
                } else if (AisGrossRatePay == Com.DAY14_PER_MTH) {
                    AEFFECTIVERATE = Com.CalDay14MonthFormula(EFFECTIVEBASESALARY);
                } else if (AisGrossRatePay == Com.DAY24_PER_MTH) {
                    AEFFECTIVERATE = Com.CalDay24MonthFormula(EFFECTIVEBASESALARY);
                } else if (AisGrossRatePay == Com.DAY16_PER_MTH) {
                    AEFFECTIVERATE = Com.CalDay16MonthFormula(EFFECTIVEBASESALARY);
                } else if (AisGrossRatePay == Com.DAY30_PER_MTH) {
                    AEFFECTIVERATE = Com.CalDay30MonthFormula(EFFECTIVEBASESALARY);
                } else if (AisGrossRatePay == Com.DAY26_PER_MTH) {
                    AEFFECTIVERATE = Com.CalDay26MonthFormula(EFFECTIVEBASESALARY);
                } else if (AisGrossRatePay == Com.DAY22_PER_MTH) {
                    AEFFECTIVERATE = Com.CalDay22MonthFormula(EFFECTIVEBASESALARY);
                } else if (AisGrossRatePay == Com.CALENDAR_DAY) {
                    AEFFECTIVERATE = Com.CalendarDayFormula(EFFECTIVEBASESALARY);
                } else if (AisGrossRatePay == Com.WORKING_HRS) {
                    AEFFECTIVERATE = Com.WorkingHrsYearFormula(EFFECTIVEBASESALARY);
                } else if (AisGrossRatePay == Com.USER_DEFINED_DAYS) {
                    AEFFECTIVERATE = Com.UserDefinedDaysFormula(EFFECTIVEBASESALARY, DAYS_PER_USER);
                }
                // Daily staff add their day rate to the converted allowance, so a converted 20
                // plus a day rate of 80 gives 100. Encash method "L" returns the previous day rate
                // alone.
                if (ISDAILYSTAFF) {
                    if (ALEncahsMethod == "L")
                        AEFFECTIVERATE = BASEPREVIOUSSALARY;
                    else if (wwTableLvpay.OT_TYPE == "C" || wwTableLvpay.OT_TYPE == "")
                        AEFFECTIVERATE = AEFFECTIVERATE + BASESALARY;
                    else
                        AEFFECTIVERATE = AEFFECTIVERATE + BASEPREVIOUSSALARY;
                }
                A = null;
            } else {
                // Hourly staff: the daily rate is the hourly base × daily hours (12.50 × 8 = 100).
                // Encash method "L" returns the previous base without multiplying it.
                if (ALEncahsMethod == "L")
                    AEFFECTIVERATE = BASEPREVIOUSSALARY;
                else if (wwTableLvpay.OT_TYPE == "C" || wwTableLvpay.OT_TYPE == "")
                    AEFFECTIVERATE = BASESALARY * HRSWORKPERDAY;
                else
                    AEFFECTIVERATE = BASEPREVIOUSSALARY * HRSWORKPERDAY;
            }

            // Hour-based allowances divide back to an hourly rate (100 ÷ 8 = 12.50). A
            // HRSWORKPERDAY of 0 gives infinity or NaN rather than an exception.
            if (FACTOR_UNIT == "H") {
                AEFFECTIVERATE = AEFFECTIVERATE / HRSWORKPERDAY;
            }

            iBaseSalary = lib.FltRound(AEFFECTIVERATE, Com.DECIMALP);
            // An empty formula code records "99", which Recalc_Allw_GRP reads as "no formula
            // applied".
            GLOBAL_FORMULA_TYPE = (!string.IsNullOrEmpty(AisGrossRatePay) ? AisGrossRatePay : "99");
            return iBaseSalary;
        }
        /// <summary>
        /// GRP allowance from the year-to-date row two periods back, loaded with a list naming
        /// GRP_ALLOWANCE; 0 when there is no row. Used for OT_TYPE "P" leave.
        /// </summary>
        protected double GetGRP_ALLW_FROMYTDEMPL() {
            string LastPeriod;
            double AMT = 0;
            _YTDEMPL YtdEmp = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            List<string> ExcludeThis = new List<string>();
            ExcludeThis.Add("GRP_ALLOWANCE");

            LastPeriod = Com.GetLastPeriod(PERIOD);
            LastPeriod = Com.GetLastPeriod(LastPeriod);
            if (YtdEmp.LoadByKey(EMPCODE, LastPeriod, "E", ExcludeThis))
                AMT = YtdEmp.GRP_ALLOWANCE;
            ExcludeThis.Clear();
            return AMT;
        }
        /// <summary>
        /// Averages GRP-subject shift pay over earlier months. It visits SHF_AVG_MTH + 1 months
        /// before NMONTH/NYEAR, sums each month's total from CalcShift, and divides by the number
        /// of months whose total was positive.
        /// </summary>
        protected double CalShfNPL_GRP() {
            double AMOUNT = 0;
            // The shared counters and ar are reset first, because CalcShift adds to them.
            NKOUNT = 0;
            ii = 0;
            TOTAL = 0;
            for (int i = 0; i <= 6; i++)
                ar[i] = 0;

            NYMONTH = NMONTH;
            NYYEAR = NYEAR;
            COUNT = this.SHF_AVG_MTH;

            if (COUNT > 0) {
                // Runs COUNT + 1 times and steps back before each visit, so the current month
                // itself is never visited. For month 2 with a window of 2, it visits month 1, then
                // months 12 and 11 of the previous year.
                for (int x = COUNT; x >= 0; x--) {
                    NYMONTH = NYMONTH - 1;
                    // Month 0 wraps to month 12 of the previous year.
                    if (NYMONTH == 0) {
                        NYYEAR = NYYEAR - 1;
                        NYMONTH = 12;
                    }
                    // STARTPERIOD is built as yyyymm, with a leading zero for months 1 to 9.
                    STARTPERIOD = NYYEAR.ToString();
                    if (!(NYMONTH > 9))
                        STARTPERIOD = STARTPERIOD + "0" + NYMONTH.ToString(); else
                        STARTPERIOD = STARTPERIOD + NYMONTH.ToString();
                    CalcShift(1);
                    AMOUNT = AMOUNT + TOTAL;
                }
            } else {
                // Without a window, CalcShift is called with IND 2, which loads no rows itself.
                STARTPERIOD = PERIOD;

                CalcShift(2);
                AMOUNT = AMOUNT + TOTAL;
            }

            // Months with a zero or negative total are left out of the divisor, but their amounts
            // stay in the sum: totals 300, 0 and 150 give 450 ÷ 2 = 225. If no month is positive,
            // the raw sum is returned.
            if (NKOUNT > 0)
                AMOUNT = AMOUNT / NKOUNT;

            return AMOUNT;
        }
        /// <summary>
        /// Adds up GRP-subject shift amounts for STARTPERIOD, counts the month when the total is
        /// positive, and stores it in the next ar slot while one is free. A pay code that is not numeric is looked up
        /// as shift code 0.
        /// </summary>
        protected void CalcShift(int IND) {
            double D1 = 0;
            TOTAL = 0;
            _P_DTRXSF wwTable = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            _PPARA_SF PCFG = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);
            // Only IND 1 loads shift rows, for this employee with STARTPERIOD and the trial flag;
            // other values load nothing.
            if (IND == 1) {
                wwTable.LoadByKeyLEPeriod(EMPCODE, STARTPERIOD, TRIAL_RAN);
            }

            for (int i = 0; i < wwTable.RowCount; i++) {
                int SCODE;
                try {
                    SCODE = int.Parse(wwTable.PAYCODE);
                } catch {
                    SCODE = 0;
                }

                // Each shift code is looked up in the profile's shift setup, and only rows flagged
                // IS_GRP "T" count.
                if (PCFG.LoadByKey(PROFILECODE, SCODE)) {
                    if (PCFG.IS_GRP == "T") {
                        D1 = D1 + wwTable.AMT_EE;
                        TOTAL = TOTAL + wwTable.AMT_EE;
                    }
                }

                wwTable.MoveNext();
            }
            // A month counts toward the average divisor only when its total is positive.
            if (TOTAL > 0)
                NKOUNT = NKOUNT + 1;

            // The slot index advances even past the seventh month, so later totals are counted but
            // not stored.
            if (ii < ar.Length)
                ar[ii] = TOTAL;
            ii = ii + 1;
        }
        /// <summary>
        /// Has two modes. "OTNPL" adds overtime amounts to the GRP and NPL totals. Any other value
        /// zeroes both totals and rebuilds them from allowance, shift and rest-day rows, together
        /// with the OT-subject totals and the wage bases.
        /// </summary>
        public void CalGRPNPLOTMain(string CTYPE) {
            if (CTYPE == "OTNPL") {
                CalOTNPLGrp();
            } else {
                //initialise variables
                ALLOWANCESUBNPL = 0;
                ALLOWANCESUBGRP = 0;
                // The getters add into ALLOWANCESUBNPL, ALLOWANCESUBGRP and the wage bases, so the
                // two totals must be zeroed first. The wage bases themselves are not reset here.
                TOTALALLOWSUBJ_TOOT = getTotalAllowSubj_toOT() + getSpecialAllwSubj_toOT();
                TOTALSHIFTSUBJ_TOOT = getTotalShiftSubj_toOT();
                TOTALRDSUBJ_TOOT = getTotalRDSubj_toOT();

                // When OTRDAllCycle is "T", OT-subject allowances and shifts from the period's
                // other cycles are added as well.
                if (OTRDAllCycle == "T") {
                    TOTALALLOWSUBJ_TOOT += getPrevTotalAllowSubj_toOT();
                    TOTALSHIFTSUBJ_TOOT += getPrevTotalShiftSubj_toOT();
                }
            }
        }

        /// <summary>
        /// Reprices every overtime row for the period, cycle and trial flag and saves it with the
        /// setup's factor and OT type. Each amount is added to the NPL or GRP total when the OT
        /// setup flags it. It only adds, so calling it twice counts overtime twice.
        /// </summary>
        public void CalOTNPLGrp() {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            _P_DTRXOT wwTableOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);

            wwTableOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN);
            if (wwTableOT.RowCount > 0)
                wwTableOT.Rewind();
            for (int i = 0; i < wwTableOT.RowCount; i++) {

                // With TORMENEX_ENABLED, the rate of a factor-1 row becomes the base for
                // higher-factor rows processed after it.
                if (_TORMENEX_ENABLED && wwTableOT.FACTOR == 1)
                    OT_10_TORMENEX = wwTableOT.RATE;

                // A non-zero script value overrides everything. Otherwise higher factors are
                // FREQUENCY × FACTOR × base (4 × 1.5 × 10 = 60), and normal rows are FREQUENCY ×
                // RATE unless bIsComputeAmount is false.
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode(wwTableOT.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0))
                    wwTableOT.AMT_EE = SM.GetValueFromFormulaCode(wwTableOT.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE);
                else {
                    if (_TORMENEX_ENABLED && wwTableOT.FACTOR > 1)
                        wwTableOT.AMT_EE = wwTableOT.FREQUENCY * wwTableOT.FACTOR * OT_10_TORMENEX;
                    else {
                        if (bIsComputeAmount)
                            wwTableOT.AMT_EE = wwTableOT.FREQUENCY * wwTableOT.RATE;
                        else
                            wwTableOT.AMT_EE = wwTableOT.AMT_EE;
                    }
                }

                lib = new Library();

                // Indonesia rounds to whole units with halves away from zero (2.5 becomes 3);
                // other countries round to 2 places through the 8-place step.
                if (COUNTRY == "INDONESIA") {
                    wwTableOT.AMT_EE = Math.Round(wwTableOT.AMT_EE, 0, MidpointRounding.AwayFromZero);
                } else {
                    wwTableOT.AMT_EE = lib.FltRound(lib.FltRound(wwTableOT.AMT_EE, 8), 2);
                }

                _PPARA_OT wwConst = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);
                // The OT setup is keyed on row number, pay code and profile. Without a match, the
                // amount adds to neither total.
                if (wwConst.LoadByKey(wwTableOT.NO, wwTableOT.PAYCODE.Trim(), PROFILECODE.Trim())) {
                    if (wwConst.IS_NPL == "T")
                        ALLOWANCESUBNPL = ALLOWANCESUBNPL + wwTableOT.AMT_EE;

                    if (wwConst.IS_GRP == "T")
                        ALLOWANCESUBGRP = ALLOWANCESUBGRP + wwTableOT.AMT_EE;
                }

                if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty) {
                    if (string.IsNullOrEmpty(FCURR_CODE))
                        wwTableOT.EXCHANGE_RATE = 1;
                    else
                        if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                        wwTableOT.EXCHANGE_RATE = 1;
                    else
                        wwTableOT.EXCHANGE_RATE = NEXRATE_LOCAL;
                } else {
                    wwTableOT.EXCHANGE_RATE = 1;
                }

                if (TRIAL_RUN)
                    wwTableOT.TRIAL_RUN = "T";
                else
                    wwTableOT.TRIAL_RUN = "F";

                // Whenever the setup gives an OT type, the factor is replaced from the setup's
                // OT_RATE. A non-numeric rate throws with the original message appended.
                if (wwConst.OTTYPE.ToString().Trim() != "") {
                    try {
                        wwTableOT.FACTOR = Convert.ToDouble(wwConst.OT_RATE);
                    } catch (Exception Ex) {
                        throw new Exception("TableCompanyOTSetup.OT_RATE variable data error. Grossratepay.cs(ln:1908). " + Ex.Message);
                    }
                } else
                    wwTableOT.FACTOR = wwTableOT.FACTOR;
                // The setup's OT status, when present, overrides the row's OT type.
                if (wwConst.OT_STATUS.Trim() != "")
                    wwTableOT.OT_TYPE = wwConst.OT_STATUS.Trim();
                else
                    wwTableOT.OT_TYPE = wwTableOT.OT_TYPE;

                wwTableOT.ID = wwTableOT.ID;
                wwTableOT.PERIOD = wwTableOT.PERIOD;
                wwTableOT.CYCLE = wwTableOT.CYCLE;
                wwTableOT.EMPCODE = wwTableOT.EMPCODE;
                wwTableOT.NO = wwTableOT.NO;
                wwTableOT.PAYCODE = wwTableOT.PAYCODE;
                wwTableOT.FREQUENCY = wwTableOT.FREQUENCY;

                wwTableOT.RATE = wwTableOT.RATE;
                wwTableOT.DESCR = wwTableOT.DESCR;
                wwTableOT.COMPANY = _COMPANYCODE;
                wwTableOT.DEPARTMENT = _DEPARTMENT;
                wwTableOT.CATEGORY = _CATEGORY;
                wwTableOT.COSTCENTER = _COSTCENTER;
                wwTableOT.FCURR_CODE = _FCURR_CODE;
                wwTableOT.BATCH_GROUP = _BATCH_GROUP;
                if (TRIAL_RUN)
                    wwTableOT.TRIAL_RUN = "T";
                else
                    wwTableOT.TRIAL_RUN = "F";
                wwTableOT.CPFREFERENCE = _EMPLOYER_CPF_REF;
                wwTableOT.SCURR_CODE = _FCURR_CODE;
                wwTableOT.EXCHANGE_RATE = 1;

                wwTableOT.Save(2);

                wwTableOT.MoveNext();
            }
        }

        /// <summary>
        /// Reprices and saves the period's rest-day rows, adds each amount to the wage bases the
        /// rest-day setup allows, and returns the total of rows whose setup allows OT. Outside
        /// Singapore it does nothing and returns 0 when the caller supplied no setup table.
        /// </summary>
        protected double getTotalRDSubj_toOT() {
            if (COUNTRY == "SINGAPORE") {
                // Singapore loads the profile's setup once and caches it in TablePParaRD; other
                // countries rely on the caller's table, so the Malaysian lookup below always has
                // one.
                if (TablePParaRD == null || TablePParaRD.Rows.Count == 0) {
                    _PPARA_RD WTableRD = new _PPARA_RD(CONNECTIONS, TRANSACTIONS);
                    if (WTableRD.LoadAll(PROFILECODE)) {
                        TablePParaRD = WTableRD.GetDataSet.Tables[0];
                    }
                    WTableRD = null;
                }
            } else {
                if (TablePParaRD == null || TablePParaRD.Rows.Count == 0)
                    return 0;
            }

            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            double AMT = 0;
            _P_DTRXRD tableRD = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);

            if (tableRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN)) {
                tableRD.Rewind();
                for (int i = 0; i < tableRD.RowCount; i++) {
                    bool bIsAllowRestDayOT = false;
                    bool bIsAllowRestDayNPL = false;
                    if (TablePParaRD != null) {
                        // Single quotes are doubled so a pay code containing one cannot break the
                        // Select filter text.
                        string sRestDayType = tableRD.PAYCODE.Trim().Replace("'", "''");

                        // A rest-day type counts toward OT or NPL only when a setup row of that
                        // type has the flag set to "Y".
                        DataRow[] drsParaRD = TablePParaRD.Select("RESTDAY_TYPE = '" + sRestDayType + "' AND RESTDAY_OT = 'Y'");
                        if (drsParaRD.Length > 0)
                            bIsAllowRestDayOT = true;

                        DataRow[] drsParaRD2 = TablePParaRD.Select("RESTDAY_TYPE = '" + sRestDayType + "' AND RESTDAY_NPL = 'Y'");
                        if (drsParaRD2.Length > 0)
                            bIsAllowRestDayNPL = true;
                    }

                    // A non-zero script value wins; otherwise the amount is FREQUENCY × RATE,
                    // rounded by country as for overtime.
                    if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(tableRD.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                        tableRD.AMT_EE = SM.GetValueFromFormulaCode(tableRD.PAYCODE, EMPCODE, PERIOD, CYCLE);
                    else
                        tableRD.AMT_EE = tableRD.FREQUENCY * tableRD.RATE;



                    lib = new Library();

                    if (COUNTRY == "INDONESIA") {
                        tableRD.AMT_EE = Math.Round(tableRD.AMT_EE, 0, MidpointRounding.AwayFromZero);
                    } else {
                        tableRD.AMT_EE = lib.FltRound(lib.FltRound(tableRD.AMT_EE, 8), 2);

                    }
                    tableRD.ID = tableRD.ID;
                    tableRD.PERIOD = tableRD.PERIOD;
                    tableRD.CYCLE = tableRD.CYCLE;
                    tableRD.EMPCODE = tableRD.EMPCODE;
                    tableRD.PAYCODE = tableRD.PAYCODE;
                    tableRD.DEPARTMENT = _DEPARTMENT;
                    tableRD.COSTCENTER = _COSTCENTER;
                    tableRD.CATEGORY = _CATEGORY;
                    tableRD.COMPANY = _COMPANYCODE;
                    tableRD.BATCH_GROUP = _BATCH_GROUP;
                    if (TRIAL_RUN)
                        tableRD.TRIAL_RUN = "T";
                    else
                        tableRD.TRIAL_RUN = "F";
                    tableRD.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    tableRD.Save(2);

                    // Premium GRP adds rest-day pay to the MSO wage unless FUND_CLASS is "A".
                    if (_IS_PREMIUM_GRP == "T" && (FUND_CLASS.Trim() != "A"))
                        NMSOWAGE = NMSOWAGE + tableRD.AMT_EE;
                    if (bIsAllowRestDayOT)
                        AMT = AMT + tableRD.AMT_EE;
                    // Wage bases are changed only while ISCPF is true.
                    if (ISCPF == true) {
                        if (COUNTRY == "MALAYSIA") {
                            // The setup row is matched on the rest-day pay code, as for the OT and
                            // NPL flags above. Without a matching row no wage base is added.
                            DataRow drParaRD = TablePParaRD.Select("RESTDAY_TYPE = '" + tableRD.PAYCODE.Trim().Replace("'", "''") + "'").FirstOrDefault();
                            if (drParaRD != null) {
                                if (drParaRD["IS_SDF"].ToString().Trim() == "T")
                                    HRD_WAGE = HRD_WAGE + tableRD.AMT_EE;

                                // A PCB frequency of 0 marks normal-wage tax. A positive frequency
                                // sends the amount to the bonus tax and EPF bases instead. An empty
                                // IS_PCB_FREQ counts as 0; any other value must be numeric, or
                                // double.Parse throws.
                                if (drParaRD["IS_PCB"].ToString().Trim() == "T" && (drParaRD["IS_PCB_FREQ"].ToString().Trim() == "" || double.Parse(drParaRD["IS_PCB_FREQ"].ToString().Trim()) == 0)) {
                                    PCB_WAGE = PCB_WAGE + tableRD.AMT_EE;
                                }

                                if (drParaRD["IS_PCB_FREQ"].ToString().Trim() != "") {
                                    if (double.Parse(drParaRD["IS_PCB_FREQ"].ToString()) > 0 &&
                                        drParaRD["IS_PCB"].ToString().Trim() == "T") {
                                        BONUS_PCB_WAGE = BONUS_PCB_WAGE + tableRD.AMT_EE;

                                        if (drParaRD["IS_FUND"].ToString().Trim() == "T") {
                                            BONUS_EPF_WAGE = BONUS_EPF_WAGE + tableRD.AMT_EE;
                                            if (drParaRD["IS_VOLUNTARY"].ToString().Trim() == "T")
                                                BONUS_EPFVOL_WAGE = BONUS_EPFVOL_WAGE + tableRD.AMT_EE;
                                        }
                                    }
                                }


                                if (drParaRD["IS_FUND"].ToString().Trim() == "T") {
                                    EPF_WAGE = EPF_WAGE + tableRD.AMT_EE;
                                    EPFORD_WAGE = EPFORD_WAGE + tableRD.AMT_EE;
                                }

                                if (drParaRD["IS_SOCSO"].ToString().Trim() == "T")
                                    SOCSO_WAGE = SOCSO_WAGE + tableRD.AMT_EE;

                                if (drParaRD["IS_EIS"].ToString().Trim() == "T")
                                    EIS_WAGE = EIS_WAGE + tableRD.AMT_EE;
                            }

                        } else {
                            // Outside Malaysia, RESTDAY_FUND picks the CPF class: "O" adds to the
                            // total and ordinary bases, "A" to the total and additional bases,
                            // anything else to NONCPFWAGE. The foreign bases take FAMOUNT_EE.
                            if (_RESTDAY_FUND == "O") {
                                CPFWAGE += tableRD.AMT_EE;      //ordinary only
                                CPFORDWAGE += tableRD.AMT_EE;

                                FCPFWAGE += tableRD.FAMOUNT_EE;
                                FCPFOWWAGE += tableRD.FAMOUNT_EE;
                            } else if (_RESTDAY_FUND == "A") {
                                CPFAWWAGE = CPFAWWAGE + tableRD.AMT_EE;
                                CPFWAGE += tableRD.AMT_EE;

                                FCPFAWWAGE += tableRD.FAMOUNT_EE;
                                FCPFWAGE += tableRD.FAMOUNT_EE;
                            }
                            else
                                NONCPFWAGE = NONCPFWAGE + tableRD.AMT_EE;
                        }
                    }

                    // NPL-flagged rest days add to the NPL total whether or not ISCPF is set.
                    if (bIsAllowRestDayNPL) {
                        ALLOWANCESUBNPL = ALLOWANCESUBNPL + tableRD.AMT_EE;
                    }
                    tableRD.MoveNext();

                }
            }
            SM = null;
            return AMT;
        }
        /// <summary>
        /// Sums OT-subject shift amounts from the period's other cycles. Each amount is recomputed
        /// as in the current-cycle version but not saved. lib must be set before the call, because
        /// the first row may use it before it is replaced.
        /// </summary>
        protected double getPrevTotalShiftSubj_toOT() {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            double wAMOUNT = 0;
            _P_DTRXSF wwTable = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            _PPARA_SF Ppara = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);

            if (wwTable.LoadByKeyLEPeriod(PERIOD, EMPCODE, TRIAL_RAN)) {
                wwTable.Rewind();
                for (int i = 0; i < wwTable.RowCount; i++) {
                    if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(wwTable.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                        wwTable.AMT_EE = SM.GetValueFromFormulaCode(wwTable.PAYCODE, EMPCODE, PERIOD, CYCLE);
                    else
                        wwTable.AMT_EE = lib.FormatFloat(lib.FltRound(wwTable.FREQUENCY * wwTable.RATE, 2), "0.00");

                    lib = new Library();

                    if (COUNTRY == "INDONESIA") {
                        wwTable.AMT_EE = Math.Round(wwTable.AMT_EE, 0, MidpointRounding.AwayFromZero);
                    } else {
                        wwTable.AMT_EE = lib.FltRound(lib.FltRound(wwTable.AMT_EE, 8), 2);
                    }

                    Ppara.ClearDataSet();
                    if (Ppara.LoadByKey(PROFILECODE, wwTable.NO, wwTable.PAYCODE)) {
                        // Only rows from another cycle whose shift setup has IS_OT "T" count;
                        // current-cycle rows are left to getTotalShiftSubj_toOT.
                        if (Ppara.IS_OT == "T" && wwTable.CYCLE != CYCLE) {

                            wAMOUNT = wAMOUNT + wwTable.AMT_EE;
                        }
                    }
                    wwTable.MoveNext();

                }
            }
            SM = null;
            return wAMOUNT;
        }
        /// <summary>
        /// Reprices and saves the current cycle's shift rows. Using the shift setup for the
        /// profile, row number and pay code, it adds each row to the OT-subject total it returns,
        /// to the MSO, CPF or Malaysian wage bases, to the NPL total and to TOTALSHIFT_SUB_GRP. lib
        /// must be set before the call.
        /// </summary>
        protected double getTotalShiftSubj_toOT() {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            double wAMOUNT = 0;
            _P_DTRXSF wwTable = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            _PPARA_SF Ppara = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);

            if (wwTable.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN)) {
                wwTable.Rewind();
                for (int i = 0; i < wwTable.RowCount; i++) {
                    // A non-zero script value wins; otherwise the amount is FREQUENCY × RATE
                    // rounded to 2 places.
                    if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(wwTable.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                        wwTable.AMT_EE = SM.GetValueFromFormulaCode(wwTable.PAYCODE, EMPCODE, PERIOD, CYCLE);
                    else
                        wwTable.AMT_EE = lib.FormatFloat(lib.FltRound(wwTable.FREQUENCY * wwTable.RATE, 2), "0.00");

                    lib = new Library();

                    // Indonesia rounds to whole units with halves away from zero; other countries
                    // round to 2 places.
                    if (COUNTRY == "INDONESIA") {
                        wwTable.AMT_EE = Math.Round(wwTable.AMT_EE, 0, MidpointRounding.AwayFromZero);
                    } else {
                        wwTable.AMT_EE = lib.FltRound(lib.FltRound(wwTable.AMT_EE, 8), 2);
                    }

                    wwTable.ID = wwTable.ID;
                    wwTable.PERIOD = wwTable.PERIOD;
                    wwTable.CYCLE = wwTable.CYCLE;
                    wwTable.EMPCODE = wwTable.EMPCODE;
                    wwTable.NO = wwTable.NO;
                    wwTable.PAYCODE = wwTable.PAYCODE;
                    wwTable.SCURR_CODE = wwTable.SCURR_CODE;
                    wwTable.AMT_ER = wwTable.AMT_ER;
                    wwTable.DEPARTMENT = wwTable.DEPARTMENT;
                    wwTable.COSTCENTER = wwTable.COSTCENTER;
                    wwTable.CATEGORY = wwTable.CATEGORY;
                    wwTable.COMPANY = wwTable.COMPANY;
                    wwTable.TRANSTYPE = wwTable.TRANSTYPE;
                    wwTable.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    wwTable.CPFTYPE = wwTable.CPFTYPE;
                    wwTable.FCURR_CODE = wwTable.FCURR_CODE;
                    wwTable.EXCHANGE_RATE = wwTable.EXCHANGE_RATE;
                    wwTable.FAMOUNT_EE = wwTable.FAMOUNT_EE;
                    wwTable.FAMOUNT_ER = wwTable.FAMOUNT_ER;
                    wwTable.FREQUENCY = wwTable.FREQUENCY;
                    wwTable.RATE = wwTable.RATE;
                    wwTable.FACTOR = wwTable.FACTOR;
                    wwTable.OT_TYPE = wwTable.OT_TYPE;
                    wwTable.DESCR = wwTable.DESCR;
                    wwTable.DAY = wwTable.DAY;
                    wwTable.HOUR = wwTable.HOUR;
                    wwTable.HOURLYRATE = wwTable.HOURLYRATE;
                    wwTable.DAILYRATE = wwTable.DAILYRATE;
                    wwTable.DAILYAMT = wwTable.DAILYAMT;
                    wwTable.HOURLYAMT = wwTable.HOURLYAMT;
                    wwTable.CV_AMT_EE = wwTable.CV_AMT_EE;
                    wwTable.CV_AMT_ER = wwTable.CV_AMT_ER;
                    wwTable.BATCH_GROUP = _BATCH_GROUP;
                    if (TRIAL_RUN)
                        wwTable.TRIAL_RUN = "T";
                    else
                        wwTable.TRIAL_RUN = "F";

                    // The row is saved before the setup lookup, so the repriced amount is stored
                    // even for codes with no setup.
                    wwTable.Save(0);

                    Ppara.ClearDataSet();
                    if (Ppara.LoadByKey(PROFILECODE, wwTable.NO, wwTable.PAYCODE)) {
                        if (Ppara.IS_OT == "T")
                            wAMOUNT = wAMOUNT + wwTable.AMT_EE;
                        // SOCSO-flagged shifts add to the MSO wage unless FUND_CLASS is "A".
                        if (Ppara.IS_SOCSO == "T" && (FUND_CLASS.Trim() != "A"))
                            NMSOWAGE = NMSOWAGE + wwTable.AMT_EE;

                        if (ISCPF == true) {
                            if (COUNTRY == "MALAYSIA") {
                                if (Ppara.IS_HRD.Trim() == "T")
                                    HRD_WAGE = HRD_WAGE + wwTable.AMT_EE;
                                // Here IS_PCB_FREQ is a "T" flag. Without it, the amount is normal
                                // PCB wage. With it and IS_PCB, the amount goes to the bonus PCB
                                // base, plus bonus EPF when IS_FUND is "T", plus the voluntary and
                                // bonus-voluntary bases when IS_VOLUNTARY is also "T".
                                if (Ppara.IS_PCB.Trim() == "T" && (Ppara.IS_PCB_FREQ.Trim() != "T" || Ppara.IS_PCB_FREQ.Trim() == ""))
                                    PCB_WAGE = PCB_WAGE + wwTable.AMT_EE;

                                if (Ppara.IS_PCB_FREQ.Trim() != "") {
                                    if (Ppara.IS_PCB_FREQ.Trim() == "T" && Ppara.IS_PCB.Trim() == "T") {        //GROUP PCB
                                        BONUS_PCB_WAGE = BONUS_PCB_WAGE + wwTable.AMT_EE;
                                        if (Ppara.IS_FUND.Trim() == "T") {
                                            BONUS_EPF_WAGE = BONUS_EPF_WAGE + wwTable.AMT_EE;
                                            if (Ppara.IS_VOLUNTARY.Trim() == "T") {
                                                EPFVOL_WAGE = EPFVOL_WAGE + wwTable.AMT_EE;
                                                EPFVOLORD_WAGE = EPFVOLORD_WAGE + wwTable.AMT_EE;

                                                BONUS_EPFVOL_WAGE = BONUS_EPFVOL_WAGE + wwTable.AMT_EE;
                                            }
                                        }
                                    }
                                }

                                if (Ppara.IS_FUND.Trim() == "T") {              //EPF CONTRIBUTION
                                    EPF_WAGE = EPF_WAGE + wwTable.AMT_EE;
                                    EPFORD_WAGE = EPFORD_WAGE + wwTable.AMT_EE;
                                }
                                if (Ppara.IS_SOCSO.Trim() == "T")               //SOCSO                                          
                                    SOCSO_WAGE = SOCSO_WAGE + wwTable.AMT_EE;
                                if (Ppara.IS_EIS.Trim() == "T")                 //EIS
                                    EIS_WAGE = EIS_WAGE + wwTable.AMT_EE;
                            } else {
                                // Outside Malaysia, IS_FUND picks the CPF class: "O" for ordinary,
                                // "A" for additional, anything else for non-CPF.
                                if (Ppara.IS_FUND == "O") {
                                    CPFWAGE = CPFWAGE + wwTable.AMT_EE;
                                    CPFORDWAGE = CPFORDWAGE + wwTable.AMT_EE;
                                    FCPFWAGE += wwTable.AMT_EE;
                                    FCPFOWWAGE += wwTable.AMT_EE;
                                }
                                else if (Ppara.IS_FUND == "A") {
                                    CPFAWWAGE = CPFAWWAGE + wwTable.AMT_EE;
                                    CPFWAGE = CPFWAGE + wwTable.AMT_EE;

                                    FCPFAWWAGE += wwTable.AMT_EE;
                                    FCPFWAGE += wwTable.AMT_EE;
                                }
                                else
                                    NONCPFWAGE = NONCPFWAGE + wwTable.AMT_EE;
                            }
                        }
                        // The NPL and GRP flags apply whether or not ISCPF is set.
                        if (Ppara.IS_NPL == "T")
                            ALLOWANCESUBNPL = ALLOWANCESUBNPL + wwTable.AMT_EE;
                        if (Ppara.IS_GRP == "T")
                            TOTALSHIFT_SUB_GRP = TOTALSHIFT_SUB_GRP + wwTable.AMT_EE;

                    }
                    wwTable.MoveNext();

                }
            }
            SM = null;
            return wAMOUNT;
        }
        /// <summary>
        /// Returns the OT adjustment amount from the employee's "@$OTADJU" allowance setup. The
        /// first row that is undated or covers the current month decides, and it pays only when its
        /// pay-monthly flag fits the cycle.
        /// </summary>
        protected double getSpecialAllwSubj_toOT() {
            int sCurMonth;

            double wRetVal = (double)(0);

            // Months are counted as year × 12 + month, so ranges that cross a year boundary
            // compare as plain integers.
            sCurMonth = NYEAR * 12 + NMONTH;
            // Reset so that 0 shows no adjustment row was applied in this run.
            OTADJUSTMENT = 0;
            _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            if (TableEmpAllowance.LoadByKey(EMPCODE, "@$OTADJU")) {
                TableEmpAllowance.Rewind();
                for (int i = 0; i < TableEmpAllowance.RowCount; i++) {
                    int sStartMth = TableEmpAllowance.STARTDATE.Month + (TableEmpAllowance.STARTDATE.Year * 12);
                    int sStopMth = TableEmpAllowance.ENDDATE.Month + (TableEmpAllowance.ENDDATE.Year * 12);

                    // A row whose start and end both fall in January 1900 carries no dates and
                    // applies to every period.
                    if (TableEmpAllowance.STARTDATE.Month == 1 && TableEmpAllowance.STARTDATE.Year == 1900 && TableEmpAllowance.ENDDATE.Month == 1 && TableEmpAllowance.ENDDATE.Year == 1900) {
                        // IS_PAY_MONTHLY "T" pays in cycle "E" and "F" pays in cycle "M"; any
                        // other pairing gives 0 but still ends the search.
                        if (TableEmpAllowance.IS_PAY_MONTHLY == "T" && CYCLE == "E")
                            wRetVal = GetResult(TableEmpAllowance.AMT);        //Pay EVERY PAYROLL
                        else if (TableEmpAllowance.IS_PAY_MONTHLY == "F" && CYCLE == "M")
                            wRetVal = GetResult(TableEmpAllowance.AMT);
                        break;
                    }
                    else if (sStartMth <= sCurMonth && sStopMth >= sCurMonth) {
                        if (TableEmpAllowance.IS_PAY_MONTHLY == "T" && CYCLE == "E")
                            wRetVal = GetResult(TableEmpAllowance.AMT);        //Pay EVERY PAYROLL
                        else if (TableEmpAllowance.IS_PAY_MONTHLY == "F" && CYCLE == "M")
                            wRetVal = GetResult(TableEmpAllowance.AMT);
                        break;
                    }
                    TableEmpAllowance.MoveNext();
                }
            }
            return wRetVal;
        }

        /// <summary>
        /// Chooses the adjustment amount. When the "@$OTADJU" master for the year has a formula
        /// code, it returns NOTADJUST and sets OTADJUSTMENT to 2; otherwise it returns the employee
        /// amount and sets OTADJUSTMENT to 1.
        /// </summary>
        protected double GetResult(double EMPAMT) {
            double wRetVal = (double)(0);
            ALLOWANCE t_Allow = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
            if (t_Allow.LoadByKey("@$OTADJU", PERIOD.Substring(0, 4)) && t_Allow.FORMULA_CODE != "")
                OTADJUSTMENT = 2;
            else
                OTADJUSTMENT = 1;

            if (OTADJUSTMENT == 1)
                wRetVal = EMPAMT;
            else
                wRetVal = NOTADJUST;
            return wRetVal;
        }
        /// <summary>
        /// Sums the OT-subject allowances that other cycles of the same period paid. It uses the
        /// fixed setup amount for "NWC", for every code when IS_FIX_OT is "T", or for GRP codes
        /// when IS_FIX_GRP is "T"; otherwise it uses the transaction amount.
        /// </summary>
        protected double getPrevTotalAllowSubj_toOT() {
            double wRetVal = 0;
            _ALLOWNCE tableAllow = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW preDtrxAw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (preDtrxAw.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN)) {
                preDtrxAw.Rewind();
                for (int i = 0; i < preDtrxAw.RowCount; i++) {
                    if (tableAllow != null && tableAllow.RowCount > 0)
                        tableAllow.ClearDataSet();
                    if (tableAllow.LoadByKey(preDtrxAw.PAYCODE.Trim(), PERIOD.Substring(0, 4))) {

                        // Allowances tied to a currency other than the employee's are skipped;
                        // blank, "NONE" and "99" mean no currency tie.
                        if (tableAllow.MULTI_CURR != null && tableAllow.MULTI_CURR.Trim() != "" && tableAllow.MULTI_CURR.Trim() != "NONE" && tableAllow.MULTI_CURR.Trim() != "99" && FCURR_CODE != tableAllow.MULTI_CURR.Trim())
                        {
                            preDtrxAw.MoveNext();
                            continue;
                        }
                        
                        // Current-cycle rows are excluded, because getTotalAllowSubj_toOT counts
                        // them.
                        if (tableAllow.IS_OT == "T" && preDtrxAw.CYCLE != CYCLE) {
                            if (preDtrxAw.PAYCODE == "NWC") {
                                wRetVal += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                            } else if (IS_FIX_OT == "T") {
                                wRetVal += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                            } else if (tableAllow.IS_GRP == "T" && _IS_FIX_GRP == "T") {
                                wRetVal += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                            } else {
                                wRetVal += preDtrxAw.AMT_EE;
                            }
                        }
                    }
                    preDtrxAw.MoveNext();
                }
            }
            return wRetVal;
        }

        /// <summary>
        /// Walks the current cycle's allowance rows once and, following the allowance master flags,
        /// builds the OT-subject total it returns and the union, NPL, GRP and RD subject totals.
        /// While ISCPF is true it also builds the CPF or Malaysian EPF, SOCSO, EIS, HRD and PCB
        /// bases. Malaysian tax-exempt amounts are grouped by exemption code and taken off PCB_WAGE
        /// after the loop, and mid-month amounts are added at the end.
        /// </summary>
        protected double getTotalAllowSubj_toOT() {
            double wRetVal = (double)(0);
            // The union, gross, CPF-allowance and bonus-union totals are reset here; the wage
            // bases and the _L, RD, JKN and JP totals are only added to.
            NUNIONWAGE = (double)(0);
            NALLOWWAGE = (double)(0);
            ISGROSS = false;
            NTOTALCPFALLW = (double)(0);
            NBONUSUNIONWAGE = (double)(0);
            double TaxExemptAmt = 0;
            double TaxExemptAmt1 = 0;
            Dictionary<string, TCustom_TaxObj> aTaxObjList = new Dictionary<string, TCustom_TaxObj>();
            _ALLOWNCE TableAllow = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW preDtrxAw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            bool bTrxFound = false;
            bTrxFound = preDtrxAw.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN);
            if (bTrxFound) {
                preDtrxAw.Rewind();
                // The Malaysian bonus amounts are reset only when ISCPF is on, since only then are
                // they rebuilt.
                if (COUNTRY == "MALAYSIA") {
                    if (ISCPF == true) {
                        nCPFBonusAmt = 0;
                        nCPFBonusAmt2 = 0;
                    }
                }
                for (int i = 0; i < preDtrxAw.RowCount; i++) {
                    if (TableAllow != null && TableAllow.RowCount > 0)
                        TableAllow.ClearDataSet();
                    if (TableAllow.LoadByKey(preDtrxAw.PAYCODE.Trim(), PERIOD.Substring(0, 4))) {

                        if (TableAllow.MULTI_CURR != null && TableAllow.MULTI_CURR.Trim() != "" && TableAllow.MULTI_CURR.Trim() != "NONE" && TableAllow.MULTI_CURR.Trim() != "99" && FCURR_CODE != TableAllow.MULTI_CURR.Trim()) {
                            preDtrxAw.MoveNext();
                            continue;
                        }
                        
                        // Prorated allowances count as union wage; row number -1 marks the bonus
                        // part.
                        if (TableAllow.IS_PRORATE == "T") {
                            if (preDtrxAw.NO == -1)
                                NBONUSUNIONWAGE = NBONUSUNIONWAGE + preDtrxAw.AMT_EE;
                            else
                                NUNIONWAGE = NUNIONWAGE + preDtrxAw.AMT_EE;
                        }
                        // Union allowances go to the bonus union total in cycle "B".
                        if (TableAllow.IS_UNION == "T") {
                            if (CYCLE == "B")
                                NBONUSUNIONWAGE = NBONUSUNIONWAGE + preDtrxAw.AMT_EE;
                            else
                                NUNIONWAGE = NUNIONWAGE + preDtrxAw.AMT_EE;
                        }

                        if (TableAllow.IS_OT == "T") {
                            // Under one customization, last-salary or untyped OT rows also go to
                            // SubjectToOverTime_L, and rows with OT_TYPE "L" stay out of the main
                            // OT total.
                            if (CustomizationCompany == "FLEX" && (preDtrxAw.OT_TYPE == "L" || preDtrxAw.OT_TYPE == "")) {
                                if (preDtrxAw.PAYCODE == "NWC") {
                                    SubjectToOverTime_L += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                                } else if (IS_FIX_OT == "T") {
                                    SubjectToOverTime_L += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                                } else {
                                    SubjectToOverTime_L += preDtrxAw.AMT_EE;
                                }
                            }
                            // All other rows add to the OT total, at the fixed setup amount for
                            // "NWC" or when IS_FIX_OT is "T".
                            if (!(CustomizationCompany == "FLEX") || !(preDtrxAw.OT_TYPE == "L")) {
                                if (preDtrxAw.PAYCODE == "NWC") {
                                    wRetVal += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                                } else if (IS_FIX_OT == "T") {
                                    wRetVal += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                                } else {
                                    wRetVal += preDtrxAw.AMT_EE;
                                }
                            }
                            // An untyped row resets SubjectToOverTime_L to the running OT total,
                            // discarding what was added to it earlier.
                            if (preDtrxAw.OT_TYPE == string.Empty)
                                SubjectToOverTime_L = wRetVal;
                        }
                        // Allowances subject to rest-day pay but not to GRP add to
                        // ProratedAlwSubjectToRd.
                        if (TableAllow.IS_RD == "T" && TableAllow.IS_GRP != "T") {
                            if (IS_FIX_OT == "T") {
                                ProratedAlwSubjectToRd += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                            } else {
                                ProratedAlwSubjectToRd += preDtrxAw.AMT_EE;
                            }
                        }

                        if (ISCPF == true) {
                            if (COUNTRY != "MALAYSIA") {
                                // Non-Malaysian MSO wage: MSO-flagged allowances of fund class "N"
                                // or "O".
                                if (TableAllow.IS_MSO == "T" && TableAllow.IS_FUND == "N")
                                    NMSOWAGE = NMSOWAGE + preDtrxAw.AMT_EE;
                                else if (TableAllow.IS_FUND == "O") {
                                    if (TableAllow.IS_MSO == "T")
                                        NMSOWAGE = NMSOWAGE + preDtrxAw.AMT_EE;
                                }

                                // The CPF allowance total takes positive "@$" codes and the
                                // absolute value of negative gross-type "A" amounts.
                                if (preDtrxAw.AMT_EE > 0 && preDtrxAw.PAYCODE.Length >= 2 && preDtrxAw.PAYCODE.Substring(0, 2) == "@$")
                                    NTOTALCPFALLW += preDtrxAw.AMT_EE;
                                else if (TableAllow.IS_GROSS == "A" && preDtrxAw.AMT_EE < 0)
                                    NTOTALCPFALLW += Math.Abs(preDtrxAw.AMT_EE);

                                // Defaults the OT allowance code when none is set.
                                if (OTALLOWCODE.Trim().ToUpper() == string.Empty)
                                    OTALLOWCODE = "OTALLW";

                                if (TableAllow.IS_FUND == "O") {
                                    // The OT allowance code counts toward CPF only when
                                    // OT_MAX_RESULT is 1; every other code always counts.
                                    if (preDtrxAw.PAYCODE.Trim().ToUpper() == OTALLOWCODE) {
                                        if (OT_MAX_RESULT == 1) {
                                            CPFWAGE = CPFWAGE + preDtrxAw.AMT_EE;
                                            CPFORDWAGE = CPFORDWAGE + preDtrxAw.AMT_EE;
                                            FCPFWAGE += preDtrxAw.FAMOUNT_EE;
                                            FCPFOWWAGE += preDtrxAw.FAMOUNT_EE;
                                        }
                                    } else {
                                        CPFWAGE = CPFWAGE + preDtrxAw.AMT_EE;
                                        CPFORDWAGE = CPFORDWAGE + preDtrxAw.AMT_EE;
                                        FCPFWAGE += preDtrxAw.FAMOUNT_EE;
                                        FCPFOWWAGE += preDtrxAw.FAMOUNT_EE;
                                    }
                                }
                                else if (TableAllow.IS_FUND == "A") {
                                    if (preDtrxAw.PAYCODE.Trim().ToUpper() == OTALLOWCODE) {
                                        if (OT_MAX_RESULT == 1) {
                                            // Additional-wage amounts enter CPF only when
                                            // positive; negative amounts collect in NegativeAWWage
                                            // instead.
                                            if (preDtrxAw.AMT_EE > 0) {
                                                //CPF only calculated if the amt for AWW wage is > 0
                                                CPFAWWAGE = CPFAWWAGE + preDtrxAw.AMT_EE;
                                                CPFWAGE = CPFWAGE + preDtrxAw.AMT_EE;
                                                FCPFAWWAGE += preDtrxAw.FAMOUNT_EE;
                                                FCPFWAGE += preDtrxAw.FAMOUNT_EE;
                                            } else {
                                                NegativeAWWage += preDtrxAw.AMT_EE;
                                            }
                                        }
                                    } else {
                                        if (preDtrxAw.AMT_EE > 0) {
                                            //CPF only calculated if the amt for AWW wage is > 0
                                            CPFAWWAGE = CPFAWWAGE + preDtrxAw.AMT_EE;
                                            CPFWAGE = CPFWAGE + preDtrxAw.AMT_EE;
                                            FCPFAWWAGE += preDtrxAw.FAMOUNT_EE;
                                            FCPFWAGE += preDtrxAw.FAMOUNT_EE;
                                        } else {
                                            NegativeAWWage += preDtrxAw.AMT_EE;
                                        }
                                    }
                                } else if (preDtrxAw.AMT_EE > 0)
                                    NONCPFWAGE = NONCPFWAGE + preDtrxAw.AMT_EE;

                                // Non-fund voluntary allowances go to NTSDFWAGE.
                                if (TableAllow.IS_FUND == "N" && TableAllow.IS_VOL == "T")
                                    NTSDFWAGE = NTSDFWAGE + preDtrxAw.AMT_EE;
                            }
                            if (COUNTRY == "MALAYSIA") {
                                // Malaysia: the bonus totals first, then each statutory base whose
                                // flag is set.
                                if (TableAllow.IS_BONUS == "T") {
                                    nCPFBonusAmt += preDtrxAw.AMT_EE;
                                }
                                if (TableAllow.IS_BONUS == "T" && TableAllow.IS_VOL != "T") {
                                    nCPFBonusAmt2 += preDtrxAw.AMT_EE;
                                }
                                if (TableAllow.IS_VOL == "T") {
                                    EPFVOL_WAGE = EPFVOL_WAGE + preDtrxAw.AMT_EE;
                                    EPFVOLORD_WAGE = EPFVOLORD_WAGE + preDtrxAw.AMT_EE;
                                }
                                if (TableAllow.IS_FUND == "T") { // EPF
                                    EPF_WAGE = EPF_WAGE + preDtrxAw.AMT_EE;
                                    EPFORD_WAGE = EPFORD_WAGE + preDtrxAw.AMT_EE;
                                }
                                if (TableAllow.IS_SOCSO == "T") {
                                    SOCSO_WAGE = SOCSO_WAGE + preDtrxAw.AMT_EE;
                                }
                                if (TableAllow.IS_EIS == "T")  // EIS
                                    EIS_WAGE = EIS_WAGE + preDtrxAw.AMT_EE;
                                if (TableAllow.IS_HRD == "T") {
                                    HRD_WAGE = HRD_WAGE + preDtrxAw.AMT_EE;  //HRD
                                }
                                if (TableAllow.IS_PCB == "T") {
                                    // An allowance with a positive PCB frequency and no tax-exempt
                                    // code stays out of normal PCB wage, because it is taxed
                                    // through the bonus base below. IS_PCB_FREQ must be numeric,
                                    // or Convert.ToInt32 throws.
                                    if (IS_FOREIGN_TAX == "F" || IS_FOREIGN_TAX == string.Empty) {
                                        if ((!string.IsNullOrEmpty(TableAllow.IS_PCB_FREQ)) && System.Convert.ToInt32(TableAllow.IS_PCB_FREQ.ToString().Trim()) > 0 && string.IsNullOrEmpty(TableAllow.TAX_EXEMPT_CODE)) {
                                            PCB_WAGE = PCB_WAGE;
                                        } else {
                                           
                                            PCB_WAGE = PCB_WAGE + preDtrxAw.AMT_EE; // PCB
                                        }
                                    } else {
                                        if ((!string.IsNullOrEmpty(TableAllow.IS_PCB_FREQ)) && System.Convert.ToInt32(TableAllow.IS_PCB_FREQ.ToString().Trim()) > 0 && string.IsNullOrEmpty(TableAllow.TAX_EXEMPT_CODE)) {
                                            PCB_WAGE = PCB_WAGE;
                                        } else {
                                            PCB_WAGE = PCB_WAGE + preDtrxAw.AMT_EE;
                                        }
                                    }
                                }

                                 // Tax-exempt allowances are grouped by code. The first row
                                 // creates the entry, marked as additional pay when its PCB
                                 // frequency is positive and IS_PCB is "T"; later rows add to its
                                 // month amount.
                                 if ((!string.IsNullOrEmpty(TableAllow.TAX_EXEMPT_CODE))) {
                                    string sTaxCode = TableAllow.TAX_EXEMPT_CODE.Trim();
                                    if (sTaxCode != "") {
                                        if (!aTaxObjList.ContainsKey(sTaxCode)) {
                                            TCustom_TaxObj aTCustomTaxObj = new TCustom_TaxObj();
                                            aTCustomTaxObj.FCode = sTaxCode;
                                            aTCustomTaxObj.FIsGroupCode = false;
                                            aTCustomTaxObj.FMaxLimit = 0;
                                            aTCustomTaxObj.FAccumulateAmt = 0;
                                            aTCustomTaxObj.FCurrMth_Amt = preDtrxAw.AMT_EE;
                                            TaxExemptAmt1 += preDtrxAw.AMT_EE;
                                            aTCustomTaxObj.FCurrMth_Amt_Allow = 0;

                                            if ((!string.IsNullOrEmpty(TableAllow.IS_PCB_FREQ)) && ((System.Convert.ToInt32(TableAllow.IS_PCB_FREQ.ToString().Trim()) > 0) && TableAllow.IS_PCB == "T")) {
                                                aTCustomTaxObj.isADDPAY = true;
                                            }

                                            aTaxObjList.Add(aTCustomTaxObj.FCode, aTCustomTaxObj);
                                        } else {
                                            if (aTaxObjList[sTaxCode] != null) {
                                                aTaxObjList[sTaxCode].FCurrMth_Amt = aTaxObjList[sTaxCode].FCurrMth_Amt + preDtrxAw.AMT_EE;
                                                TaxExemptAmt1 += preDtrxAw.AMT_EE;
                                            }
                                        }
                                    }
                                }
                                // A positive PCB frequency with IS_PCB "T" sends the amount to the
                                // bonus PCB base, plus bonus EPF and bonus voluntary EPF when
                                // those flags are set.
                                if (!string.IsNullOrEmpty(TableAllow.IS_PCB_FREQ)) {
                                    if (System.Convert.ToInt32(TableAllow.IS_PCB_FREQ.ToString().Trim()) > 0 && TableAllow.IS_PCB == "T") {

                                        if (TableAllow.IS_PCB == "T") {        //GROUP PCB
                                            BONUS_PCB_WAGE = BONUS_PCB_WAGE + preDtrxAw.AMT_EE;
                                            if (TableAllow.IS_FUND == "T") {
                                                BONUS_EPF_WAGE = BONUS_EPF_WAGE + preDtrxAw.AMT_EE;
                                                if (TableAllow.IS_VOL == "T")
                                                    BONUS_EPFVOL_WAGE = BONUS_EPFVOL_WAGE + preDtrxAw.AMT_EE;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        // Indonesia collects the JKN and JP allowance totals.
                        if (TableAllow.IS_JKN == "T" && COUNTRY == "INDONESIA") {
                            JKN_ALLOW = JKN_ALLOW + preDtrxAw.AMT_EE;
                        }
                        if (TableAllow.IS_JP == "T" && COUNTRY == "INDONESIA") {
                            JP_ALLOW = JP_ALLOW + preDtrxAw.AMT_EE;
                        }
                        // NPL-subject allowances use the fixed setup amount when IS_FIX_NPL is
                        // "T".
                        if (TableAllow.IS_NPL == "T") {
                            if (_IS_FIX_NPL == "T") {
                                ALLOWANCESUBNPL += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                            } else {
                                ALLOWANCESUBNPL = ALLOWANCESUBNPL + preDtrxAw.AMT_EE;
                            }
                        }
                        // GRP-subject allowances: with IS_FIX_GRP "T", fixed amounts go to
                        // SubjectToGrp_L for OT_TYPE "L" and to ALLOWANCESUBGRP otherwise.
                        if (TableAllow.IS_GRP == "T") {
                            if (_IS_FIX_GRP == "T") {
                                if (preDtrxAw.OT_TYPE == "L") {
                                    SubjectToGrp_L += GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                                } else {
                                    ALLOWANCESUBGRP = ALLOWANCESUBGRP + GetFixAllowEmp(preDtrxAw.PAYCODE, preDtrxAw.NO, preDtrxAw.AMT_EE);
                                }
                            } else {
                                ALLOWANCESUBGRP = ALLOWANCESUBGRP + preDtrxAw.AMT_EE;
                            }
                        }
                    }
                    preDtrxAw.MoveNext();
                }
            }
            //calculate the tax exemption for this period before the GRP is recalculated
            if (COUNTRY == "MALAYSIA") {
                // The exemption found is taken off PCB_WAGE and recorded in NTAXEXEMPTAMT only
                // when it is positive.
                if (aTaxObjList.Count > 0) {
                    TaxExemptAmt = GetTaxExemption(ref aTaxObjList, EMPCODE, PERIOD.Substring(0, 4), PERIOD);
                    if (TaxExemptAmt > 0) {
                        PCB_WAGE -= TaxExemptAmt;
                        NTAXEXEMPTAMT = TaxExemptAmt;
                    }
                }
                #region Clear anything
                aTaxObjList.Clear();
                aTaxObjList = null;
                #endregion
            }
            // Cycle "S" adds mid-month OT amounts to the result. With CUSTOMID "MIDMTH", the call
            // is made only for its NPL and GRP side effects, and it returns at once in cycle "M".
            if (this.CYCLE == "S")
                wRetVal = wRetVal + GetMIDMonthNPL_AMOUNT("S");
            else if (this.CUSTOMID == "MIDMTH")
                GetMIDMonthNPL_AMOUNT("M");

            return wRetVal;
        }

        #region Added for MIDMONTH   

        /// <summary>
        /// Adds fixed NPL, OT and GRP amounts from the period's other cycles. With CYCLE1 "M" it
        /// looks only at M-cycle rows, and only for NPL; otherwise E and M rows count for NPL,
        /// fixed OT (returned) and fixed GRP. If no such row exists, it falls back to the
        /// employee's allowance setup for the month.
        /// </summary>
        protected double GetMIDMonthNPL_AMOUNT(string CYCLE1) {
            // There is nothing to add in cycle "M", or in "S" mode for Malaysia.
            if (CYCLE == "M")
                return 0;
            if (CYCLE1 == "S" && COUNTRY == "MALAYSIA")
                return 0;

            double AMT = 0;
            bool bTrxFound = false;

            _P_DTRXAW wwTable = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE Tableallow = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            if (wwTable.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN)) {
                wwTable.Rewind();
                for (int i = 0; i < wwTable.RowCount; i++) {
                    // Rows are expected to be sorted by employee and period, and the first row of
                    // another employee or period ends the walk. Both keys must be held trimmed.
                    if (wwTable.EMPCODE.Trim() != EMPCODE)
                        break;
                    if (wwTable.PERIOD.Trim() != PERIOD)
                        break;

                    // Current-cycle rows are skipped; the current-cycle builders count them.
                    if (wwTable.CYCLE.Trim() == CYCLE) {
                        wwTable.MoveNext();
                        continue;
                    }

                    // Under one customization the walk stops at the first other-cycle row, so for
                    // that customization the setup fallback below always runs.
                    if (CustomizationCompany == "FLEX")
                        break;

                    if (CYCLE1 == "M") {
                        if (wwTable.CYCLE.Trim() == "M") {
                            bTrxFound = true;
                            if (Tableallow != null && Tableallow.RowCount > 0)
                                Tableallow.ClearDataSet();
                            if (Tableallow.LoadByKey(wwTable.PAYCODE.Trim(), PERIOD.Substring(0, 4))) {
                                if (Tableallow.IS_NPL == "T")
                                    ALLOWANCESUBNPL = ALLOWANCESUBNPL + GetFixAllowEmp(wwTable.PAYCODE, wwTable.NO, wwTable.AMT_EE);
                            }
                        }
                    } else if (wwTable.CYCLE == "E" || wwTable.CYCLE == "M") {
                        bTrxFound = true;
                        if (Tableallow != null && Tableallow.RowCount > 0)
                            Tableallow.ClearDataSet();
                        if (Tableallow.LoadByKey(wwTable.PAYCODE.Trim(), PERIOD.Substring(0, 4))) {
                            if (Tableallow.IS_NPL == "T")
                                ALLOWANCESUBNPL = ALLOWANCESUBNPL + GetFixAllowEmp(wwTable.PAYCODE, wwTable.NO, wwTable.AMT_EE);
                            if (Tableallow.IS_OT == "T" && IS_FIX_OT == "T")
                                AMT = AMT + GetFixAllowEmp(wwTable.PAYCODE, wwTable.NO, wwTable.AMT_EE);
                            if (Tableallow.IS_GRP == "T" && _IS_FIX_GRP == "T") {
                                // Fixed GRP amounts count only for current-salary ("C") or untyped
                                // rows.
                                if (wwTable.OT_TYPE == "C" || wwTable.OT_TYPE == "")
                                    ALLOWANCESUBGRP = ALLOWANCESUBGRP + GetFixAllowEmp(wwTable.PAYCODE, wwTable.NO, wwTable.AMT_EE);
                            }
                        }
                    }

                    wwTable.MoveNext();
                }
            }

            // Fallback when no other-cycle row was found: amounts come from the employee allowance
            // setup rows that cover the current month.
            if (bTrxFound == false) {
                _PPARA_PR TableConst = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
                _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
                SameAllowanceCode.Clear();

                // Under one customization, the codes of allowances starting from the period start
                // are recorded when there is more than one, so that repeated codes can be classed
                // as ending or starting mid-period.
                if (CustomizationCompany == "FLEX" && TableEmpAllowance.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE, IS_MULTI_CURRENCY == "MULTI")) {
                    DataSet aDs = new DataSet();
                    DataTable tabObj = new DataTable();
                    aDs = TableEmpAllowance.GetDataSet;
                    if (aDs != null && aDs.Tables != null && aDs.Tables.Count > 0)
                        tabObj = aDs.Tables[0];
                    if (tabObj != null && tabObj.Rows.Count > 1) {
                        foreach (DataRow dr in tabObj.Rows) {
                            SameAllowanceCode.Add(dr["ALLOW_CODE"].ToString().Trim());
                        }
                    }
                    TableEmpAllowance.ClearDataSet();
                }

                if (TableEmpAllowance.LoadByKey(EMPCODE, false)) {
                    TableEmpAllowance.Rewind();
                    for (int j = 0; j < TableEmpAllowance.RowCount; j++) {
                        // Setup rows are expected to be grouped by employee; the first row of
                        // another employee ends the loop.
                        if (TableEmpAllowance.EMP_NO.Trim() != EMPCODE.Trim())
                            break;
                        if (Tableallow != null && Tableallow.RowCount > 0)
                            Tableallow.ClearDataSet();
                        if (Tableallow.LoadByKey(TableEmpAllowance.ALLOW_CODE.Trim(), PERIOD.Substring(0, 4))) {
                            int iStartMth, iStopMth, iCurMonth;
                            string allwCat = "";
                            iStartMth = TableEmpAllowance.STARTDATE.Month + (TableEmpAllowance.STARTDATE.Year * 12);
                            iStopMth = TableEmpAllowance.ENDDATE.Month + (TableEmpAllowance.ENDDATE.Year * 12);
                            iCurMonth = (NMONTH + (NYEAR * 12));

                            // A code that occurs more than once (by substring match) is classed
                            // "L" if it ends before the period end and "C" if it starts after the
                            // period start.
                            if (SameAllowanceCode != null && SameAllowanceCode.Count > 1 && SameAllowanceCode.FindAll(match => match.Contains(TableEmpAllowance.ALLOW_CODE.Trim())).Count > 1) {
                                if (TableEmpAllowance.ENDDATE.Year > 1900 && TableEmpAllowance.ENDDATE < Com.PERIODENDDATE)
                                    allwCat = "L";
                                else if (TableEmpAllowance.STARTDATE.Year > 1900 && TableEmpAllowance.STARTDATE > Com.PERIODSTARTDATE)
                                    allwCat = "C";
                            }

                            bool bInPeriod;
                            // Effective-dated rows run from the effective month to the end month,
                            // or stay open-ended (year 2999, month 12) when no end date is set.
                            if (TableEmpAllowance.EFFDATE > DateTime.Parse("01/01/1900")) {
                                int iEffYear = TableEmpAllowance.EFFDATE.Year;
                                int iEffMonth = TableEmpAllowance.EFFDATE.Month;
                                int iStopYear, iStopMonth;
                                if (TableEmpAllowance.ENDDATE > DateTime.Parse("01/01/1900")) {
                                    iStopYear = TableEmpAllowance.ENDDATE.Year;
                                    iStopMonth = TableEmpAllowance.ENDDATE.Month;
                                } else {
                                    iStopYear = 2999;
                                    iStopMonth = 12;
                                }
                                iStartMth = (iEffYear * 12 + iEffMonth);
                                iStopMth = (iStopYear * 12 + iStopMonth);
                                bInPeriod = iCurMonth >= iStartMth && iCurMonth <= iStopMth;
                            } else if ((iStartMth == 22801 && iStopMth == 22801) || (iStartMth == 0 && iStopMth == 0)) {
                                // 22801 is 1900 × 12 + 1, the month index of January 1900. A start
                                // and end both there, or both 0, mark an undated row that always
                                // applies.
                                bInPeriod = true;
                            } else {
                                bInPeriod = iCurMonth >= iStartMth && iCurMonth <= iStopMth;
                            }

                            // Only rows with IS_PCB "A" contribute.
                            if (bInPeriod && TableEmpAllowance.IS_PCB.Trim() == "A") {
                                if (Tableallow.IS_NPL == "T")
                                    ALLOWANCESUBNPL = ALLOWANCESUBNPL + TableEmpAllowance.AMT;
                                if (Tableallow.IS_OT == "T" && IS_FIX_OT == "T") {
                                    // OT amounts of an ending ("L") allowance go to
                                    // SubjectToOverTime_L only. Others go to the returned total,
                                    // and under one customization an unclassed code also goes to
                                    // SubjectToOverTime_L.
                                    if (allwCat == "L") {
                                        SubjectToOverTime_L = SubjectToOverTime_L + TableEmpAllowance.AMT;
                                    } else {
                                        if (allwCat == "" && CustomizationCompany == "FLEX")
                                            SubjectToOverTime_L = SubjectToOverTime_L + TableEmpAllowance.AMT;
                                        AMT = AMT + TableEmpAllowance.AMT;
                                    }
                                }
                                if (Tableallow.IS_GRP == "T" && _IS_FIX_GRP == "T")
                                    ALLOWANCESUBGRP = ALLOWANCESUBGRP + TableEmpAllowance.AMT;
                            }
                        }
                        TableEmpAllowance.MoveNext();
                    }
                }
            }
            return AMT;
        }

        /// <summary>
        /// Marked obsolete; it adds the fixed NPL amounts of M-cycle rows only. The methods here
        /// call the overload that takes CYCLE1.
        /// </summary>
        [Obsolete]
        protected void GetMIDMonthNPL_AMOUNT() {
            if (CYCLE == "M") return;
            _P_DTRXAW wwTable = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            ALLOWANCE Tableallow = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);

            if (wwTable.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN)) {
                for (int i = 0; i < wwTable.RowCount; i++) {
                    if (wwTable.EMPCODE != EMPCODE)
                        break;
                    if (wwTable.PERIOD != PERIOD)
                        break;

                    if (wwTable.CYCLE == "M") {
                        if (Tableallow.LoadByKey(wwTable.PAYCODE, PERIOD.Substring(0, 4)))
                        {
                            if (Tableallow.IS_NPL == "T")
                                ALLOWANCESUBNPL = ALLOWANCESUBNPL + GetFixAllowEmp(wwTable.PAYCODE, wwTable.NO, wwTable.AMT_EE);
                        }
                    }

                    wwTable.MoveNext();
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the fixed amount of an allowance from the employee's setup for the current
        /// month, falling back to NAMOUNT or to the employee's service amount. On every call it
        /// also refreshes _SERVICE_CODE and _TOTAL_SERVAMT from the employee record.
        /// </summary>
        protected double GetFixAllowEmp(string CALLOWCODE, int No, double NAMOUNT) {
            int iStartMth2, iStopMth2, iCurMonth, iEffYear, iEffMonth, iStopYear, iStopMonth;
            double dMAmt = 0;
            EMPLOYEE wwMainEmp = new EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            if (wwMainEmp.LoadByKey(EMPCODE)) {
                _SERVICE_CODE = wwMainEmp.SERVICE_CODE;
                _TOTAL_SERVAMT = wwMainEmp.TOTAL_SERVAMT;
            }
            wwMainEmp = null;

            _PPARA_PR ppApr = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            // Without a pay-rule entry for the code and profile, the transaction amount is
            // returned unchanged.
            if (ppApr.LoadByKey(CALLOWCODE.Trim(), PROFILECODE)) {
                _EMP_ALW wwTableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
                // Setup rows are found by the transaction's row number, and the walk stops at a
                // row of another employee or code.
                if (wwTableEmpAllowance.LoadByKey(No)) {
                    wwTableEmpAllowance.Rewind();
                    for (int i = 0; i < wwTableEmpAllowance.RowCount; i++) {
                        if (wwTableEmpAllowance.EMP_NO.Trim() != EMPCODE) {
                            break;
                        }
                        if (wwTableEmpAllowance.ALLOW_CODE.Trim() != CALLOWCODE.Trim()) {
                            break;
                        }
                        // Month indices are year × 12 + month, as in the other range checks.
                        iStartMth2 = wwTableEmpAllowance.START_MTH + (wwTableEmpAllowance.START_YEAR * 12);
                        iStopMth2 = wwTableEmpAllowance.END_MTH + (wwTableEmpAllowance.END_YEAR * 12);
                        iCurMonth = NMONTH + (NYEAR * 12);
                        // Uses the same three range rules as the mid-month fallback:
                        // effective-dated, undated (22801 or 0), or start month to end month. The
                        // first in-range row with IS_PCB "A" gives the amount.
                        if (wwTableEmpAllowance.EFFDATE > DateTime.Parse("01/01/1900")) {
                            iEffYear = wwTableEmpAllowance.EFFDATE.Year;
                            iEffMonth = wwTableEmpAllowance.EFFDATE.Month;
                            if (wwTableEmpAllowance.ENDDATE > DateTime.Parse("01/01/1900")) {
                                iStopYear = wwTableEmpAllowance.ENDDATE.Year;
                                iStopMonth = wwTableEmpAllowance.ENDDATE.Month;
                            } else {
                                iStopYear = 2999;
                                iStopMonth = 12;
                            }
                            iStartMth2 = (iEffYear * 12 + iEffMonth);
                            iStopMth2 = (iStopYear * 12 + iStopMonth);
                            if (iCurMonth >= iStartMth2 && iCurMonth <= iStopMth2) {
                                if (wwTableEmpAllowance.IS_PCB.Trim() == "A") {
                                    dMAmt = wwTableEmpAllowance.AMT;
                                    break;
                                }
                            }
                        } else {
                            if ((iStartMth2 == 22801 && iStopMth2 == 22801) || (iStartMth2 == 0 && iStopMth2 == 0)) {
                                if (wwTableEmpAllowance.IS_PCB.Trim() == "A") {
                                    dMAmt = wwTableEmpAllowance.AMT;
                                    break;
                                }
                            } else if (iCurMonth >= iStartMth2 && iCurMonth <= iStopMth2) {
                                if (wwTableEmpAllowance.IS_PCB.Trim() == "A") {
                                    dMAmt = wwTableEmpAllowance.AMT;
                                    break;
                                }
                            }
                        }
                        wwTableEmpAllowance.MoveNext();
                    }
                } else {
                    // When no row has that number, non-Malaysian runs search by employee and code
                    // instead, then fall back to NAMOUNT.
                    if (COUNTRY != "MALAYSIA")
                    {
                        if (wwTableEmpAllowance.LoadByKey(EMPCODE.Trim(), CALLOWCODE.Trim()))
                        {
                            wwTableEmpAllowance.Rewind();
                            for (int i = 0; i < wwTableEmpAllowance.RowCount; i++)
                            {
                                iStartMth2 = wwTableEmpAllowance.START_MTH + (wwTableEmpAllowance.START_YEAR * 12);
                                iStopMth2 = wwTableEmpAllowance.END_MTH + (wwTableEmpAllowance.END_YEAR * 12);
                                iCurMonth = NMONTH + (NYEAR * 12);
                                if (wwTableEmpAllowance.EFFDATE > DateTime.Parse("01/01/1900"))
                                {
                                    iEffYear = wwTableEmpAllowance.EFFDATE.Year;
                                    iEffMonth = wwTableEmpAllowance.EFFDATE.Month;
                                    if (wwTableEmpAllowance.ENDDATE > DateTime.Parse("01/01/1900"))
                                    {
                                        iStopYear = wwTableEmpAllowance.ENDDATE.Year;
                                        iStopMonth = wwTableEmpAllowance.ENDDATE.Month;
                                    }
                                    else
                                    {
                                        iStopYear = 2999;
                                        iStopMonth = 12;
                                    }
                                    iStartMth2 = (iEffYear * 12 + iEffMonth);
                                    iStopMth2 = (iStopYear * 12 + iStopMonth);
                                    if (iCurMonth >= iStartMth2 && iCurMonth <= iStopMth2)
                                    {
                                        if (wwTableEmpAllowance.IS_PCB.Trim() == "A")
                                        {
                                            return dMAmt;
                                        }
                                    }
                                }
                                else
                                {
                                    if ((iStartMth2 == 22801 && iStopMth2 == 22801) || (iStartMth2 == 0 && iStopMth2 == 0))
                                    {
                                        if (wwTableEmpAllowance.IS_PCB.Trim() == "A")
                                        {
                                            return dMAmt;
                                        }
                                    }
                                    else if (iCurMonth >= iStartMth2 && iCurMonth <= iStopMth2)
                                    {
                                        if (wwTableEmpAllowance.IS_PCB.Trim() == "A")
                                        {
                                            return dMAmt;
                                        }
                                    }
                                }
                                wwTableEmpAllowance.MoveNext();
                            }
                            dMAmt = NAMOUNT;
                        }
                        else
                        {
                            // With no setup row at all, a zero amount on the employee's service
                            // code takes the total service amount.
                            if (SERVICE_CODE == CALLOWCODE.Trim() && NAMOUNT == 0)
                            {
                                return _TOTAL_SERVAMT;
                            }
                            dMAmt = NAMOUNT;
                        }
                    }
                }
                // A zero result, whether from no match or from a matched row worth 0, falls back
                // to the service amount for the service code. Malaysia otherwise uses NAMOUNT,
                // while other countries keep 0.
                if (dMAmt == 0) {
                    if (COUNTRY != "MALAYSIA") {
                        if (SERVICE_CODE == CALLOWCODE.Trim()) dMAmt = _TOTAL_SERVAMT;
                    } else {
                        dMAmt = (SERVICE_CODE == CALLOWCODE.Trim() ? _TOTAL_SERVAMT : NAMOUNT);
                    }
                }
            } else dMAmt = NAMOUNT;
            return dMAmt;
        }
        /// <summary>
        /// Reads the active (STATUS "A") maximum exemption for a tax-exempt code and year from
        /// TAXEXMP_TBL, with the values bound as parameters. dAMT starts at 0 and receives the
        /// scalar by reference.
        /// </summary>
        public double Get_TaxExempt_MaxLimit(string aYear, string aCode) {
            double dAMT = (double)(0);
            DbConnect aDbConn = new DbConnect();
            Dictionary<string, object> aParams = new Dictionary<string, object>();
            aParams.Add("YEAR", aYear);
            aParams.Add("TAX_EXEMPT_CODE", aCode);
            aParams.Add("STATUS", "A");
            aDbConn.dbConn = CONNECTIONS;
            aDbConn.dbTrans = TRANSACTIONS;
            aDbConn.DbSource = DbUtil.DbUtil.enumCompDB.SQL;
            aDbConn.ExecuteScalar("SELECT   MAX_EXEMPTION" + " FROM TAXEXMP_TBL" + " WHERE ( YEAR = " + aDbConn.GetParamSyntax() + "YEAR )" + "   AND" + " 		  ( TAX_EXEMPT_CODE = " + aDbConn.GetParamSyntax() + "TAX_EXEMPT_CODE )" + "   AND" + " 		  ( STATUS = " + aDbConn.GetParamSyntax() + "STATUS )" + ";", true, ref dAMT, aParams);
            aDbConn = null;
            return dAMT;
        }
        /// <summary>
        /// Returns the exempt-code allowance amounts already paid this year before the current
        /// month, plus the previous-employment figure for Malaysia. aPeriod must be in yyyymm form.
        /// </summary>
        protected double Get_TaxExempt_Accum_Amt(string aYear, string aPeriod, string aEmpCode, string aCode) {
            string prePeriod_Year, sCurrPeriod_Month, sCurrPeriod_Year, sCVPeriod;
            int iCurrPeriod_Month;
            double dAMT = (double)(0);
            sCurrPeriod_Year = aPeriod.Substring(0, 4);
            sCurrPeriod_Month = aPeriod.Substring(4, 2);

            iCurrPeriod_Month = int.Parse(sCurrPeriod_Month);

            //Aggregate the current (for past employees) as the TAXCAL_F list may not be the full list if past employee
            double CVAmt = 0;
            // Previous-employment figures sit in TAXCAL_F under period yyyy00, with one column per
            // exemption code. The column must exist and hold a number, or double.Parse throws.
            var prevEmpPayData = GetPrevEmploymentPayData(aEmpCode, sCurrPeriod_Year);

            if (prevEmpPayData != null && prevEmpPayData.Rows.Count > 0) {
                CVAmt = double.Parse(prevEmpPayData.Rows[0][aCode].ToString());
            }

            // In month 1 nothing has been paid yet this year, so only the previous-employment
            // figure is returned.
            if (iCurrPeriod_Month > 1) {
                iCurrPeriod_Month--;
            } else {
                dAMT = CVAmt;

                return dAMT;
            }
            // The range runs from month 01 to the month before the current one, so for yyyy05 it
            // is yyyy01 to yyyy04.
            sCVPeriod = sCurrPeriod_Year + string.Format("{0:00}", iCurrPeriod_Month); //not include current period
            prePeriod_Year = sCurrPeriod_Year + "01";

            DbConnect aDbConn = new DbConnect();
            Dictionary<string, object> aParams = new Dictionary<string, object>();
            aParams.Add("YEAR", aYear);
            aParams.Add("EMPCODE", aEmpCode);
            aParams.Add("PERIOD_FROM", prePeriod_Year);
            aParams.Add("PERIOD_TO", sCVPeriod);
            aParams.Add("TAX_EXEMPT_CODE", aCode);
            aDbConn.dbConn = CONNECTIONS;
            aDbConn.dbTrans = TRANSACTIONS;
            aDbConn.DbSource = DbUtil.DbUtil.enumCompDB.SQL;
            // Sums allowance history joined to the year's allowance master on the exemption code,
            // with every value bound as a parameter.
            aDbConn.ExecuteScalar("SELECT   SUM( P_DTRXAW.AMT_EE )" + " FROM P_HTRX P_DTRXAW," + "       ALLOWNCE ALLOWNCE" + " WHERE ( P_DTRXAW.PAYCODE = ALLOWNCE.ALLOW_CODE )   AND" + "       ( P_DTRXAW.TRANSTYPE = 'ALLOW' )   AND" + "       ( ALLOWNCE.YEAR = " + aDbConn.GetParamSyntax() + "YEAR )   AND" + "       ( P_DTRXAW.EMPCODE = " + aDbConn.GetParamSyntax() + "EMPCODE ) AND" + "       ( P_DTRXAW.PERIOD >= " + aDbConn.GetParamSyntax() + "PERIOD_FROM AND" + "         P_DTRXAW.PERIOD <= " + aDbConn.GetParamSyntax() + "PERIOD_TO ) " + "  AND ( ALLOWNCE.TAX_EXEMPT_CODE = " + aDbConn.GetParamSyntax() + "TAX_EXEMPT_CODE );", true, ref dAMT, aParams);
            aDbConn = null;


            // Malaysia adds the previous-employment figure; other countries return the history sum
            // alone.
            if (COUNTRY == "MALAYSIA") {
                dAMT += CVAmt;
            }

            return dAMT;
        }
        /// <summary>
        /// Loads the TAXCAL_F rows stored under period yyyy00 for the employee, starting from an
        /// empty table that FillTable fills by reference.
        /// </summary>
        protected DataTable GetPrevEmploymentPayData(string aEmpCode, string aCurrentYear) {
            string aYear = aCurrentYear + "00";
            DataTable ResultTab = new DataTable();

            DbConnect aDbConn = new DbConnect();
            Dictionary<string, object> aParams = new Dictionary<string, object>();
            aParams.Add("EMPCODE", aEmpCode);
            aParams.Add("PERIOD", aYear);

            aDbConn.dbConn = CONNECTIONS;
            aDbConn.dbTrans = TRANSACTIONS;
            aDbConn.DbSource = DbUtil.DbUtil.enumCompDB.SQL;

            aDbConn.FillTable("SELECT   *" + " FROM TAXCAL_F" + "  WHERE ( EMPCODE = " + aDbConn.GetParamSyntax() + "EMPCODE )" + "   AND ( PERIOD = " + aDbConn.GetParamSyntax() + "PERIOD);", true, ref ResultTab, aParams);

            aDbConn = null;

            return ResultTab;
        }


        /// <summary>
        /// Totals the PCB exemption for each grouped code with a positive amount this month, capped
        /// by the yearly limit less the amount exempted before. It also lowers BONUS_PCB_WAGE for
        /// codes paid as additional pay. The caller takes the returned total off PCB_WAGE.
        /// </summary>
        public double GetTaxExemption(ref Dictionary<string, TCustom_TaxObj> ATaxObjList, string aEmpCode, string aYear, string aPeriod) {
            double dMaxLimit, dAmt, dThisMth_Amt;
            double TaxExemptAmt = (double)(0);
            double num = 0;
            foreach (KeyValuePair<string, TCustom_TaxObj> pair in ATaxObjList) {
                if (pair.Value != null) {
                    num = 0.0;
                    dThisMth_Amt = pair.Value.FCurrMth_Amt;
                    if (dThisMth_Amt > 0) {
                        dMaxLimit = Get_TaxExempt_MaxLimit(aYear, pair.Value.FCode);
                        dAmt = Get_TaxExempt_Accum_Amt(aYear, aPeriod, aEmpCode, pair.Value.FCode);

                        // While there is room under the limit, num is the excess when this month
                        // pushes past it. For example, limit 2400, earlier 2000 and this month 600
                        // give num 200.
                        if (dAmt < dMaxLimit) {
                            if (dAmt + dThisMth_Amt >= dMaxLimit) {
                                num = dAmt + dThisMth_Amt - dMaxLimit;
                            }
                            // Over the limit, normal pay is exempted only up to the room left
                            // (2400 − 2000 = 400), or up to the full limit when nothing was
                            // exempted before. Additional pay adds its whole month amount.
                            if (num > 0) {
                                if (pair.Value.isADDPAY) {
                                    TaxExemptAmt += dThisMth_Amt;
                                }
                                else if (dAmt != 0) {
                                    TaxExemptAmt += dMaxLimit - dAmt;
                                }
                                else {
                                    TaxExemptAmt += dMaxLimit;
                                }
                            }
                            else {
                                // Within the limit, the whole month amount is exempt.
                                if (pair.Value.isADDPAY) {
                                    TaxExemptAmt += dThisMth_Amt;
                                }
                                else {
                                    TaxExemptAmt += dThisMth_Amt;
                                }
                            }
                            

                            // For additional pay, the bonus PCB base drops by the exempt portion:
                            // the full limit when a first payment alone reaches it, the room left
                            // when the total crosses it (400 in the example), and otherwise the
                            // month amount.
                            if (pair.Value.isADDPAY) {
                                if (dAmt == 0 && dThisMth_Amt >= dMaxLimit) {
                                    _BONUS_PCB_WAGE -= dMaxLimit;
                                }
                                else if (dAmt + dThisMth_Amt >= dMaxLimit) {
                                    _BONUS_PCB_WAGE -= dMaxLimit - dAmt;
                                }
                                else {
                                    _BONUS_PCB_WAGE -= dThisMth_Amt;
                                }
                            }
                        }
                        else {
                            // Once the limit was reached earlier, only additional-pay codes still
                            // add their month amount, and the bonus base is not reduced.
                            if (pair.Value.isADDPAY) {
                                TaxExemptAmt += dThisMth_Amt;
                            }
                        }
                        
                    }
                }
            }
            return TaxExemptAmt;
        }
    }
}
