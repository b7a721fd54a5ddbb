/*
 * Holds twelve double amounts as plain get/set properties, with no computation or validation of
 * its own. Other code fills and reads the object. Every field starts at 0.0 and keeps whatever is
 * assigned, including negative values.
 */
#region "Namespace"
using Lorrerex.DbUtil;
using System.Data.SqlClient;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class IR8ATrailer
    {
        /// <summary>
        /// Each backing field is a double, so the totals are binary floating point. Unlike the
        /// decimal fields in IR8STotal, a sum such as 0.1 + 0.2 is not held exactly here.
        /// </summary>
        private double _TOTALAMTPAYMENT;
        private double _TOTALAMTSALARY;
        private double _TOTALAMTBONUS;
        private double _TOTALAMTDIRECTORFEE;
        private double _TOTALAMTOTHER;
        private double _TOTALAMTEXEMPTINCOME;
        private double _TOTALAMTEMPTTAXER;
        private double _TOTALINCOMETAXEE;
        private double _TOTALAMTDONATION;
        private double _TOTALAMTCPF;
        private double _TOTALAMTINSURANCE;
        private double _TOTALAMTMBF;

        /// <summary>
        /// The constructor is empty, so every total stays 0.0 until its setter is called.
        /// </summary>
        public IR8ATrailer()
        {

        }

        public double dTotalAmtPayment
        {
            set { _TOTALAMTPAYMENT = value; }
            get { return _TOTALAMTPAYMENT; }
        }

        public double dTotalAmtSalary
        {
            set { _TOTALAMTSALARY = value; }
            get { return _TOTALAMTSALARY; }
        }

        public double dTotalAmtBonus
        {
            set { _TOTALAMTBONUS = value; }
            get { return _TOTALAMTBONUS; }
        }

        public double dTotalAmtDirectorFee
        {
            set { _TOTALAMTDIRECTORFEE = value; }
            get { return _TOTALAMTDIRECTORFEE; }
        }

        /// <summary>
        /// dTotalOther has no "Amt" in its name, but like the other amount properties it is backed
        /// by an AMT field, _TOTALAMTOTHER.
        /// </summary>
        public double dTotalOther
        {
            set { _TOTALAMTOTHER = value; }
            get { return _TOTALAMTOTHER; }
        }

        public double dTotalAmtExemptIncome
        {
            set { _TOTALAMTEXEMPTINCOME = value; }
            get { return _TOTALAMTEXEMPTINCOME; }
        }

        /// <summary>
        /// dTotalAmtTaxER is backed by _TOTALAMTEMPTTAXER, and code inside the class that touches
        /// the field directly must use that name.
        /// </summary>
        public double dTotalAmtTaxER
        {
            set { _TOTALAMTEMPTTAXER = value; }
            get { return _TOTALAMTEMPTTAXER; }
        }

        public double dTotalIncomeTaxEE
        {
            set { _TOTALINCOMETAXEE = value; }
            get { return _TOTALINCOMETAXEE; }
        }

        public double dTotalAmtDonation
        {
            set { _TOTALAMTDONATION = value; }
            get { return _TOTALAMTDONATION; }
        }

        public double dTotalAmtCPF
        {
            set { _TOTALAMTCPF = value; }
            get { return _TOTALAMTCPF; }
        }

        public double dTotalAmtInsurance
        {
            set { _TOTALAMTINSURANCE = value; }
            get { return _TOTALAMTINSURANCE; }
        }

        public double dTotalAmtMBF
        {
            set { _TOTALAMTMBF = value; }
            get { return _TOTALAMTMBF; }
        }
    }
}
