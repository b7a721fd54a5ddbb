using System;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The Malaysian monthly tax deduction (PCB/MTD) step of the EPF stage. MAL_EPF hands it the
    /// employee's EPF and PCB wages of this cycle and of the period's other cycles (nCurrent*),
    /// then calls GeneratePayTransaction and reads back the EPF relief allowed against the
    /// normal remuneration (K1) and against the additional remuneration, i.e. bonus (Kt).
    /// The relief follows the MTD computerised method: the employee's statutory EPF share,
    /// limited so that a year of it stays within the annual EPF relief (K + K1 + K2 x n and
    /// Kt within RM4,000), with the month's normal share projected over the year.
    /// </summary>
    public class MAL_PCB
    {
        // Statutory figures of the MTD method and the EPF Third Schedule.
        private const double EPF_RELIEF_YEAR_LIMIT = 4000.0;
        private const double EPF_EE_RATE = 11.0;
        private const double EPF_EE_RATE_AGE60 = 0.0;
        private const double EPF_AGE_LIMIT = 60.0;

        private Library _LibObj = new Library();
        private bool _TRIAL_RUN;
        private double _AGEOFEMPLOYEE = 0;
        private string _EPF_AGE_CHECK = string.Empty;
        private string _EPF_VOLNTRY_DESC = string.Empty;
        private string _IS_ADJ_BASIC = "F";
        private string _EPF_NO_ROUND;
        private string _VOL_ROUND_METHOD;
        private double _PCB_Wage;
        private double _BONUS_PCB_Wage;
        private double _EPF_Wage;
        private double _EPFVOL_Wage;
        private double _BONUS_EPF_Wage;
        private double _BONUS_EPFVOL_Wage;
        private double _EPF_FIXED_EE;
        private double _EPF_FIXED_ER;
        private double _nCurrentPCB_Wage;
        private double _nCurrentBONUS_PCB_Wage;
        private double _nCurrentEPF_Wage;
        private double _nCurrentEPFVOL_Wage;
        private double _nCurrentBONUS_EPF_Wage;
        private double _nCurrentBONUS_EPFVOL_Wage;
        private double _nCurrentPCB_Relief;
        private double _nCurrentBONUS_PCB_Relief;
        private double _nTaxExemptAmt;
        private double _nCurrentTaxExemptAmt;
        private double _nNormal_EPF_Relief;
        private double _nBonus_EPF_Relief;
        private string _LOCAL_CURR_CODE;
        private string _FCurr_Code;
        private double _NEXRATE;
        private double _NEXRATE_LOCAL = 1.0;
        private string _IS_MULTI_CURRENCY = string.Empty;

        public bool TRIAL_RUN { get { return this._TRIAL_RUN; } set { this._TRIAL_RUN = value; } }
        public double AGEOFEMPLOYEE { get { return this._AGEOFEMPLOYEE; } set { this._AGEOFEMPLOYEE = value; } }
        public string EPF_AGE_CHECK { get { return this._EPF_AGE_CHECK; } set { this._EPF_AGE_CHECK = value; } }
        public string EPF_VOLNTRY_DESC { get { return this._EPF_VOLNTRY_DESC; } set { this._EPF_VOLNTRY_DESC = value; } }
        public string IS_ADJ_BASIC { get { return this._IS_ADJ_BASIC; } set { this._IS_ADJ_BASIC = value; } }
        public string EPF_NO_ROUND { get { return this._EPF_NO_ROUND; } set { this._EPF_NO_ROUND = value; } }
        public string VOL_ROUND_METHOD { get { return this._VOL_ROUND_METHOD; } set { this._VOL_ROUND_METHOD = value; } }
        public double PCB_Wage { get { return this._PCB_Wage; } set { this._PCB_Wage = value; } }
        public double BONUS_PCB_Wage { get { return this._BONUS_PCB_Wage; } set { this._BONUS_PCB_Wage = value; } }
        public double EPF_Wage { get { return this._EPF_Wage; } set { this._EPF_Wage = value; } }
        public double EPFVOL_Wage { get { return this._EPFVOL_Wage; } set { this._EPFVOL_Wage = value; } }
        public double BONUS_EPF_Wage { get { return this._BONUS_EPF_Wage; } set { this._BONUS_EPF_Wage = value; } }
        public double BONUS_EPFVOL_Wage { get { return this._BONUS_EPFVOL_Wage; } set { this._BONUS_EPFVOL_Wage = value; } }
        public double EPF_FIXED_EE { get { return this._EPF_FIXED_EE; } set { this._EPF_FIXED_EE = value; } }
        public double EPF_FIXED_ER { get { return this._EPF_FIXED_ER; } set { this._EPF_FIXED_ER = value; } }
        public double nCurrentPCB_Wage { get { return this._nCurrentPCB_Wage; } set { this._nCurrentPCB_Wage = value; } }
        public double nCurrentBONUS_PCB_Wage { get { return this._nCurrentBONUS_PCB_Wage; } set { this._nCurrentBONUS_PCB_Wage = value; } }
        public double nCurrentEPF_Wage { get { return this._nCurrentEPF_Wage; } set { this._nCurrentEPF_Wage = value; } }
        public double nCurrentEPFVOL_Wage { get { return this._nCurrentEPFVOL_Wage; } set { this._nCurrentEPFVOL_Wage = value; } }
        public double nCurrentBONUS_EPF_Wage { get { return this._nCurrentBONUS_EPF_Wage; } set { this._nCurrentBONUS_EPF_Wage = value; } }
        public double nCurrentBONUS_EPFVOL_Wage { get { return this._nCurrentBONUS_EPFVOL_Wage; } set { this._nCurrentBONUS_EPFVOL_Wage = value; } }
        public double nCurrentPCB_Relief { get { return this._nCurrentPCB_Relief; } set { this._nCurrentPCB_Relief = value; } }
        public double nCurrentBONUS_PCB_Relief { get { return this._nCurrentBONUS_PCB_Relief; } set { this._nCurrentBONUS_PCB_Relief = value; } }
        public double nTaxExemptAmt { get { return this._nTaxExemptAmt; } set { this._nTaxExemptAmt = value; } }
        public double nCurrentTaxExemptAmt { get { return this._nCurrentTaxExemptAmt; } set { this._nCurrentTaxExemptAmt = value; } }
        public double nCPFBonusAmt { get; set; }
        public double nCPFBonusAmt2 { get; set; }
        public string LOCAL_CURR_CODE { get { return this._LOCAL_CURR_CODE; } set { this._LOCAL_CURR_CODE = value; } }
        public string FCurr_Code { get { return this._FCurr_Code; } set { this._FCurr_Code = value; } }
        public double NEXRATE { get { return this._NEXRATE; } set { this._NEXRATE = value; } }
        public double NEXRATE_LOCAL { get { return this._NEXRATE_LOCAL; } set { this._NEXRATE_LOCAL = value; } }
        public string IS_MULTI_CURRENCY { get { return this._IS_MULTI_CURRENCY; } set { this._IS_MULTI_CURRENCY = value; } }
        public double nNormal_EPF_Relief { get { return this._nNormal_EPF_Relief; } set { this._nNormal_EPF_Relief = value; } }
        public double nBonus_EPF_Relief { get { return this._nBonus_EPF_Relief; } set { this._nBonus_EPF_Relief = value; } }

        /// <summary>
        /// Works out this cycle's EPF relief on normal and on additional remuneration. The
        /// period's other cycles (nCurrent*) are counted in the month's share and the relief
        /// they already took is deducted, so the period never gets more than its limit.
        /// </summary>
        public void GeneratePayTransaction()
        {
            // K1: the month's EPF on normal remuneration, a fixed employee amount standing for it.
            double nNormalEE = EPF_FIXED_EE != 0 ? EPF_FIXED_EE : GetEmployeeEPF(EPF_Wage + nCurrentEPF_Wage);
            double nMonthLimit = EPF_RELIEF_YEAR_LIMIT / 12.0;
            double nNormal = Math.Min(nNormalEE, nMonthLimit);
            nNormal_EPF_Relief = Math.Max(_LibObj.FltRound(nNormal - nCurrentPCB_Relief, 2), 0);

            // Kt: EPF on additional remuneration, within what the year of K1 leaves of the limit.
            double nBonusEE = GetEmployeeEPF(BONUS_EPF_Wage + nCurrentBONUS_EPF_Wage);
            double nBonusLimit = Math.Max(EPF_RELIEF_YEAR_LIMIT - (nNormal * 12.0), 0);
            double nBonus = Math.Min(nBonusEE, nBonusLimit);
            nBonus_EPF_Relief = Math.Max(_LibObj.FltRound(nBonus - nCurrentBONUS_PCB_Relief, 2), 0);
        }

        /// <summary>
        /// The employee's statutory EPF share of a wage: the rate by age (the caller zeroes the
        /// age when the age check is on) on the Third Schedule wage band, rounded up to the next
        /// ringgit; from RM20,000 with EPF_NO_ROUND "T" on the actual wage, to the cent.
        /// </summary>
        private double GetEmployeeEPF(double aWage)
        {
            if (aWage <= 0)
                return 0;
            double nRate = (AGEOFEMPLOYEE >= EPF_AGE_LIMIT && EPF_AGE_CHECK != "T") ? EPF_EE_RATE_AGE60 : EPF_EE_RATE;
            if (aWage >= 20000.0 && EPF_NO_ROUND == "T")
                return _LibObj.FltRound((nRate / 100.0) * aWage, 2);
            return _LibObj.RTH(_LibObj.FltRound((nRate / 100.0) * _LibObj.RTS(aWage), 2));
        }
    }
}
