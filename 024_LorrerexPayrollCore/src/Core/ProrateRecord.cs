/*
 * Plain value struct with no logic that groups one employee's proration inputs and its
 * ProratedAmount result. The inputs include codes, days, wages, a formula name, and period,
 * effective, hire and resignation dates.
 */
using System;

namespace Lorrerex.PayrollCore.Core
{
    public struct ProrateRecord
    {
        public string cUSEIRD;
        public string cEmpcode;
        public string Code;
        public Decimal Days;
        public Decimal nWages;
        public string WorkFormula;
        public DateTime PeriodStartDate;
        public DateTime PeriodEndDate;
        public DateTime STARTDATE;
        public DateTime EFFDATE;
        public DateTime ENDDATE;
        public DateTime EffectiveDate;
        public DateTime EffectiveEndDate;
        public DateTime HiredDate;
        public DateTime ResignationDate;
        public Decimal ProratedAmount;
        public Int32 AllownaceID;
        public string IsPcb;
    };
}
