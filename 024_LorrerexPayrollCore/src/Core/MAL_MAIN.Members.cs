using System;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// Run settings the 019 pages set on the Malaysian engine as they set them on the Singapore
    /// one, and the employee's Malaysian statutory settings (EMP_PAYITEM_MY) the run hands to the
    /// EPF stage. Where MAL_MAIN already holds a setting under its own name (Country, cType,
    /// ReCalc, ReloadBasic, ErrorCount, ErrorMessages, the time totals), the callers' name stands
    /// for it.
    /// </summary>
    public partial class MAL_MAIN
    {
        public string IsTimesSolution = "0";
        public bool IsSkipTransactionInProcess = false;
        public string EmployerCpfRefExisting = string.Empty;

        public string ENCASH_EMP_NO { get; set; }
        public int ENCASH_ID { get; set; }
        public string IS_MULTI_CURRENCY { get; set; }
        public string IsCurrencyPO { get; set; }
        public bool FULL_CASUAL_PAYROLL { get; set; }
        public string IS_SOLREVEL_CUSTOMIZE { get; set; }
        public string SOLREVEL_CUSTOMIZE_CODE { get; set; }
        public bool SET_FUNDS { get; set; }
        public string WEEKLY_PAYROLL_CUSTOM { get; set; }
        public string ISENCRYPT { get; set; }
        public string TransferByPeriodAndCycle { get; set; }

        public string EPF_CLASS { get; set; }
        public double SOCSO_CLASS { get; set; }
        public double EIS_CLASS { get; set; }
        public string IS_MID_DEDUCT_EPF { get; set; }
        public string IS_MID_DEDUCT_SOCSO { get; set; }
        public string IS_MID_DEDUCT_EIS { get; set; }
        public string EPF_VOLNTRY_DESC { get; set; }
        public double EPF_VOLNTRY_EE_PREC { get; set; }
        public double EPF_VOLNTRY_ER_PREC { get; set; }
        public string IS_HRD { get; set; }

        public string COUNTRY { get { return Country; } set { Country = value; } }
        public string CTYPE { get { return cType; } set { cType = value; } }
        public bool RECALC { get { return ReCalc; } set { ReCalc = value; } }
        public bool RELOADBASIC { get { return ReloadBasic; } set { ReloadBasic = value; } }
        public int ERRORCOUNT { get { return ErrorCount; } set { ErrorCount = value; } }
        public List<string> ErrMsg { get { return ErrorMessages; } set { ErrorMessages = value; } }

        public TimeSpan TOTALEXECUTIONTIME { get { return timeTotalExecutionTime; } }
        public TimeSpan TOTALINITIALIZATION { get { return timeTotalInitialization; } }
        public TimeSpan TOTALBASIC { get { return timeTotalBasic; } }
        public TimeSpan TOTALCPF { get { return timeTotalCPF; } }
        public TimeSpan TOTALGRP { get { return timeTotalGRP; } }
        public TimeSpan TOTALLEAVE { get { return timeTotalLeave; } }
        public TimeSpan TOTALALLOW { get { return timeTotalAllow; } }
        public TimeSpan TOTALRESTDAY { get { return timeTotalRestDay; } }
        public TimeSpan TOTALSHIFT { get { return timeTotalShift; } }
        public TimeSpan TOTALCAL_OT { get { return timeTotalOT; } }
        public TimeSpan B4PAYTRX { get { return timeB4PayTrx; } }
        public TimeSpan CALCNPLOTGRP { get { return timeCalc_NPL_OT_GRP; } }
        public TimeSpan TEST { get { return timeTest; } }
        public TimeSpan CLEANUP { get { return timeCleanUp; } }
    }
}
