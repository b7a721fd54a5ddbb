/*
 * Holds the working state for one employee's contribution calculation: EIS amount properties,
 * option flags, fixed-amount fields and wage totals. The loading constructor stores the period,
 * cycle, employee code, connection and transaction. It then looks up the employee's BASIC pay
 * transaction to seed days worked per month and basic pay. GeneratePayTransaction only passes its
 * type string on to CalculateEmpTrxValue.
 */
#region USING STATEMENTS

using System.Data.SqlClient;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;
#endregion

namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF
    {
        public double nCurrentEmpEr_EIS
        {
            get { return _nCurrentEmpEr_EIS; }
            set { _nCurrentEmpEr_EIS = value; }
        }
        public double nCurrentEmpEe_EIS
        {
            get { return _nCurrentEmpEe_EIS; }
            set { _nCurrentEmpEe_EIS = value; }
        }
        /// <summary>
        /// Reads and writes _dTotal_EISWage, not the separately declared _dTotal_EisWage, so the
        /// two fields can hold different values.
        /// </summary>
        public double DTotal_EISWage
        {
            get { return _dTotal_EISWage; }
            set { _dTotal_EISWage = value; }
        }

        public string IsDisabledAgeCheckSOCEIS
        {
            get { return _IsDisabledAgeCheckSOCEIS; }
            set { _IsDisabledAgeCheckSOCEIS = value; }
        }

        protected double[] ar = new double[7];
        protected bool bIsNegativeWage = false;
        protected bool bIsExistedVoluntaryEE = false;
        protected bool bIsExistedVoluntaryER = false;
        protected bool bIsUsedActualWageEE = false;
        protected bool bIsUsedActualWageER = false;
        protected bool bIsUsedFixVoluntary = false;
        protected bool bIsUsedActualWageAbove20K = false;
        protected bool bIsUsedEPFStandard = false;
        protected bool bIsUsedRoundTotal = false;
        protected bool bIsSeperateCalculation = false;
        protected bool bIsEECal = false;
        protected bool bIsERCal = false;
        private double _AGEOFEMPLOYEE = 0;
        private string _EPF_AGE_CHECK = string.Empty;
        private double _EIS_Wage = 0;
        private double _EIS_EmpEr = 0;
        private double _EIS_EmpEe = 0;
        private double _EIS_Class = 0;
        private string _Is_Mid_Deduct_Eis = string.Empty;
        private double _nCurrentEIS_Wage = 0;
        private double _nEis_Final = 0;
        private double _nCurrentEmpEr_EIS = 0;
        private double _nCurrentEmpEe_EIS = 0;
        private double _dTotal_EISWage = 0;
        private double _dTotal_EisWage = 0;
        private string _EPF_VOLNTRY_DESC = string.Empty;
        private double _EPFVOL_EE_AMT = 0;
        private double _EPFVOL_ER_AMT = 0;
        private string _IS_HRD = string.Empty;
        private double _SOCSO_CLASS = 0;
        /// <summary>
        /// Starts as "F", while the other private string fields here start empty.
        /// </summary>
        private string _IS_ADJ_BASIC = "F";
        private double FIXED_EPF_EE = 0D;
        private double FIXED_EPF_ER = 0D;
        private double FIXED_SOCSO_EE = 0D;
        private double FIXED_SOCSO_ER = 0D;
        private double FIXED_VOL_EE = 0D;
        private double FIXED_VOL_ER = 0D;
        private double FIXED_HRD = 0D;
        private double FIXED_EIS_EE = 0D;
        private double FIXED_EIS_ER = 0D;
        public double NTOTAL_OT_FREQ = 0D;
        public double NTOTAL_RD_REQ = 0D;
        public double NTOTAL_SHIFTALLOWANCE_FREQ = 0D;
        public double NTOTAL_NPL_FREQ = 0D;
        public double NTOTAL_ABSENT_FREQ = 0D;
        public string IS_MULTI_CURRENCY = string.Empty;
        public double FEisWage = 0.0;
        public double FSocsoWage = 0.0;
        public double FEpfWage = 0.0;
        public double FHrd_Wage = 0.0;
        public double FVol_Wage = 0.0;
        /// <summary>
        /// Starts at 1.0, while the other public amounts in this block start at zero.
        /// </summary>
        public double NextRateLocal = 1.0;
        public double ContractEisWages = 0.0;
        public double famountEpfEE = 0.0;
        public double famountVolEE = 0.0;
        private double famountSocsoEE = 0.0;
        private double famountEisEE = 0.0;
        /// <summary>
        /// Leaves every field at its declared initial value; the loading constructor chains to it
        /// before doing its own work.
        /// </summary>
        public MAL_EPF()
        {
        }
        public MAL_EPF(string aPeriod, string aCycle, string aEmpCode, System.Data.IDbConnection CONNECTIONS, System.Data.IDbTransaction TRANSACTIONS)
            : this()
        {
            PERIOD = aPeriod;
            CYCLE = aCycle;
            EMPCODE = aEmpCode;
            // The lookup below is given this same connection and transaction pair.
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
            // The lookup key is period, cycle, employee code, the literal "BASIC" and TRIAL_RAN.
            // TRIAL_RAN is read during construction, so its value at that moment decides which
            // record matches.
            _P_HTRX hTranx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (hTranx.LoadByKey(aPeriod, aCycle, aEmpCode, "BASIC", TRIAL_RAN)) 
            {
                // On a match, FREQUENCY becomes the days worked per month and AMT_EE becomes the
                // basic pay.
                DaysWorkPerMonth = hTranx.FREQUENCY;
                _nBasic = hTranx.AMT_EE;
            }
            else
            {
                // With no BASIC record, both values are set to zero explicitly rather than left at
                // whatever they held.
                DaysWorkPerMonth = 0;
                _nBasic = 0;
            }
            // Drops the local reference once the two values are copied out.
            hTranx = null;
        }
        /// <summary>
        /// Takes no further steps of its own; the calculation happens in CalculateEmpTrxValue.
        /// </summary>
        public void GeneratePayTransaction(string aType)
        {
            CalculateEmpTrxValue(aType);
        }
    }
}
