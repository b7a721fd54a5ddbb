/*
 * Holds plain data for tax-form output. eIncomeTaxItem carries output paths, string-typed flags, a
 * batch indicator, a fund name and per-form counts. eIR8AItem carries a few IR8A amounts,
 * IR8STotal keeps decimal IR8S wage and CPF totals, and IR8ATrailer keeps double trailer totals.
 * None of the classes has logic beyond field-backed properties, so every string starts as null and
 * every number as 0 until a caller sets it.
 */
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    /// <summary>
    /// Each public property reads and writes one private field with no checks, so an empty or null
    /// path is stored as given.
    /// </summary>
    public class eIncomeTaxItem
    {
        #region "Local"

        private string _sIR8APATH;
        private string _sIR8SPATH;
        private string _sAPPENDIX8APATH;
        private string _sIR8ASUPPLEMENTPATH;
        private string _SIR8ABPATH;
        /// <summary>
        /// These b-prefixed flags are strings, not bools, so any text including null is accepted
        /// and callers must agree on the values they compare.
        /// </summary>
        private string _bISCPFEXCEED;
        private string _bISGENERATEIR8ASUP;
        private string _bISIRASSUBMISSIONTOZERO;
        private string _sBATCHINDICATOR;
        private string _sNAMEOFCPFFUND;
        /// <summary>
        /// Counts default to 0 and are not derived from the path fields; callers keep them in step.
        /// </summary>
        private int _iTOTALIRASUP;
        private int _iTOTALIR8A;
        private int _iTOTALIR8S;
        private int _iTOTALAP8A;
        private int _iTOTALIR8AB;

        #endregion

        #region "PubLicVariable"

        public string SIR8APATH
        {
            get { return _sIR8APATH; }
            set { _sIR8APATH = value; }
        }

        public string SIR8SPATH
        {
            get { return _sIR8SPATH; }
            set { _sIR8SPATH = value; }
        }

        public string SAPPENDIX8APATH
        {
            get { return _sAPPENDIX8APATH; }
            set { _sAPPENDIX8APATH = value; }
        }

        public string SIR8ASUPPLEMENTPATH
        {
            get { return _sIR8ASUPPLEMENTPATH; }
            set { _sIR8ASUPPLEMENTPATH = value; }
        }

        /// <summary>
        /// Unlike its neighbours, this property starts with a lower-case s and its field with an
        /// upper-case S, so searches by name must allow for both spellings.
        /// </summary>
        public string sIR8ABPATH
        {
            get { return _SIR8ABPATH; }
            set { _SIR8ABPATH = value; }
        }

        public string BISCPFEXCEED
        {
            get { return _bISCPFEXCEED; }
            set { _bISCPFEXCEED = value; }
        }

        public string BISGENERATEIR8ASUP
        {
            get { return _bISGENERATEIR8ASUP; }
            set { _bISGENERATEIR8ASUP = value; }
        }

        public string BISIRASSUBMISSIONTOZERO
        {
            get { return _bISIRASSUBMISSIONTOZERO; }
            set { _bISIRASSUBMISSIONTOZERO = value; }
        }

        public string SBATCHINDICATOR
        {
            get { return _sBATCHINDICATOR; }
            set { _sBATCHINDICATOR = value; }
        }

        public string SNAMEOFCPFFUND
        {
            get { return _sNAMEOFCPFFUND; }
            set { _sNAMEOFCPFFUND = value; }
        }

        public int ITOTALIRASUP
        {
            get { return _iTOTALIRASUP; }
            set { _iTOTALIRASUP = value; }
        }

        public int ITOTALIR8A
        {
            get { return _iTOTALIR8A; }
            set { _iTOTALIR8A = value; }
        }

        public int ITOTALIR8S
        {
            get { return _iTOTALIR8S; }
            set { _iTOTALIR8S = value; }
        }

        public int ITOTALAP8A
        {
            get { return _iTOTALAP8A; }
            set { _iTOTALAP8A = value; }
        }

        public int ITOTALIR8AB
        {
            get { return _iTOTALIR8AB; }
            set { _iTOTALIR8AB = value; }
        }


        #endregion
    }
    /// <summary>
    /// Despite the s prefix, s19Other, s10Amount, s14Cpfee and s42ExcessVol hold decimals; only
    /// sFormIR8S and sBenefitInKind are strings.
    /// </summary>
    public class eIR8AItem
    {
        #region "Local"
        private string _FORMIR8S;
        /// <summary>
        /// Field names start with an underscore before the digit because a C# identifier cannot
        /// begin with a digit. s14Cpfee is backed by _14_CPEE and s42ExcessVol by _42_EXCESVOLEE.
        /// </summary>
        private decimal _19_OTHER;
        private decimal _10_AMOUNT;
        private string _BENEFITINKIND;
        private decimal _14_CPEE;
        private decimal _42_EXCESVOLEE;

        #endregion

        #region "PublicVariable"

        /// <summary>
        /// Each property is a one-line wrapper over its field with no range or sign checks, so
        /// negative amounts pass through.
        /// </summary>
        public string sFormIR8S { get { return _FORMIR8S; } set { _FORMIR8S = value; } }
        public decimal s19Other { get { return _19_OTHER; } set { _19_OTHER = value; } }
        public decimal s10Amount { get { return _10_AMOUNT; } set { _10_AMOUNT = value; } }
        public string sBenefitInKind { get { return _BENEFITINKIND; } set { _BENEFITINKIND = value; } }
        public decimal s14Cpfee { get { return _14_CPEE; } set { _14_CPEE = value; } }
        public decimal s42ExcessVol { get { return _42_EXCESVOLEE; } set { _42_EXCESVOLEE = value; } }

        #endregion

    }
    /// <summary>
    /// Totals are decimal, so sums of currency amounts keep exact cent values without binary
    /// rounding.
    /// </summary>
    public class IR8STotal
    {
        #region "Local"

        private decimal _OWAGETOTAL;
        private decimal _CPFEETOTAL;
        private decimal _CPFERTOTAL;
        private decimal _AWAGETOTAL;
        private decimal _CPFAERTOTAL;
        /// <summary>
        /// Backs dCpfAeeTotal despite the differing spelling.
        /// </summary>
        private decimal _CPAAEETOTAL;

        #endregion

        #region "PublicVariable"

        public decimal dOwageTotal { get { return _OWAGETOTAL; } set { _OWAGETOTAL = value; } }
        public decimal dCpfeeTotal { get { return _CPFEETOTAL; } set { _CPFEETOTAL = value; } }
        public decimal dCpfErTotal { get { return _CPFERTOTAL; } set { _CPFERTOTAL = value; } }
        public decimal dAwageTotal { get { return _AWAGETOTAL; } set { _AWAGETOTAL = value; } }
        public decimal dCpfAerTotal { get { return _CPFAERTOTAL; } set { _CPFAERTOTAL = value; } }
        public decimal dCpfAeeTotal { get { return _CPAAEETOTAL; } set { _CPAAEETOTAL = value; } }

        #endregion
    }
    /// <summary>
    /// Uses double, unlike the decimal IR8STotal, so amounts moved between the two need an explicit
    /// cast in either direction.
    /// </summary>
    public class IR8ATrailer
    {
        #region "Local"

        private double _TOTALAMTPAYMENT;
        private double _TOTALAMTSALARY;
        private double _TOTALAMTBONUS;
        private double _TOTALAMTDIRECTORFEE;
        private double _TOTALAMTOTHER;
        private double _TOTALAMTEXEMPTINCOME;
        /// <summary>
        /// Backs dTotalAmtTaxER, and _TOTALAMTOTHER likewise backs dTotalOther, so property and
        /// field names differ here.
        /// </summary>
        private double _TOTALAMTEMPTTAXER;
        private double _TOTALINCOMETAXEE;
        private double _TOTALAMTDONATION;
        private double _TOTALAMTCPF;
        private double _TOTALAMTINSURANCE;
        private double _TOTALAMTMBF;

        #endregion

        #region "PublicVariable"

        /// <summary>
        /// Each trailer total is set whole by the caller; the class does no summing of its own.
        /// </summary>
        public double dTotalAmtPayment { get { return _TOTALAMTPAYMENT; } set { _TOTALAMTPAYMENT = value; } }
        public double dTotalAmtSalary { get { return _TOTALAMTSALARY; } set { _TOTALAMTSALARY = value; } }
        public double dTotalAmtBonus { get { return _TOTALAMTBONUS; } set { _TOTALAMTBONUS = value; } }
        public double dTotalAmtDirectorFee { get { return _TOTALAMTDIRECTORFEE; } set { _TOTALAMTDIRECTORFEE = value; } }
        public double dTotalOther { get { return _TOTALAMTOTHER; } set { _TOTALAMTOTHER = value; } }
        public double dTotalAmtExemptIncome { get { return _TOTALAMTEXEMPTINCOME; } set { _TOTALAMTEXEMPTINCOME = value; } }
        public double dTotalAmtTaxER { get { return _TOTALAMTEMPTTAXER; } set { _TOTALAMTEMPTTAXER = value; } }
        public double dTotalIncomeTaxEE { get { return _TOTALINCOMETAXEE; } set { _TOTALINCOMETAXEE = value; } }
        public double dTotalAmtDonation { get { return _TOTALAMTDONATION; } set { _TOTALAMTDONATION = value; } }
        public double dTotalAmtCPF { get { return _TOTALAMTCPF; } set { _TOTALAMTCPF = value; } }
        public double dTotalAmtInsurance { get { return _TOTALAMTINSURANCE; } set { _TOTALAMTINSURANCE = value; } }
        public double dTotalAmtMBF { get { return _TOTALAMTMBF; } set { _TOTALAMTMBF = value; } }

        #endregion
    }
}
