/*
 * Holds one TP1 line item's code, document date, period, amount and remarks as read-write
 * properties over private backing fields.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class TP1Items
    {
        private string _Code;
        private DateTime _DocDate;
        private string _Period;
        private double _Amount;
        private string _Remarks;
        public string Code { get => _Code; set => _Code = value; }
        public DateTime DocDate { get => _DocDate; set => _DocDate = value; }
        public string Period { get => _Period; set => _Period = value; }
        /// <summary>
        /// The setter stores any double as given, with no check for negative, zero or fractional
        /// values.
        /// </summary>
        public double Amount { get => _Amount; set => _Amount = value; }
        public string Remarks { get => _Remarks; set => _Remarks = value; }
    }
}
