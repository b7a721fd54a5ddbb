/*
 * Holds one employee's summary figures for WCF transfer: identity fields, a set of decimal
 * amounts, three string fields named IR8S, A8A and IR8B, an active marker, optional hire and
 * termination dates, and a further breakdown of OTHERS_ amounts. Each property only stores and
 * returns its field, with no rounding, sign checks or totals. Every member is optional and omitted
 * when it holds the default value. Zero amounts, null strings and null dates are therefore absent
 * from the serialized form, and a receiver reads them back as 0 or null.
 */
using System;
using System.Runtime.Serialization;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]

    public class ApiSummaryDetail
    {
        /// <summary>
        /// IDTYPE and EMP_NO together identify whose figures these are. Both start as string.Empty,
        /// so they are written even when unset. After deserializing a message without them, they
        /// are null.
        /// </summary>
        private string _IDTYPE = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IDTYPE
        {
            get { return _IDTYPE; }
            set { _IDTYPE = value; }
        }

        private string _EMP_NO = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }

        /// <summary>
        /// SALARY, BONUS, DIRECTORFEE and OTHERS are independent decimals. Setting one never
        /// changes another, and a value of 0 is left out of the output.
        /// </summary>
        private decimal _SALARY = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal SALARY
        {
            get { return _SALARY; }
            set { _SALARY = value; }
        }

        private decimal _BONUS = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal BONUS
        {
            get { return _BONUS; }
            set { _BONUS = value; }
        }

        private decimal _DIRECTORFEE = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal DIRECTORFEE
        {
            get { return _DIRECTORFEE; }
            set { _DIRECTORFEE = value; }
        }

        private decimal _OTHERS = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS
        {
            get { return _OTHERS; }
            set { _OTHERS = value; }
        }

        /// <summary>
        /// CPF, DONATION, MBF and PROFIT are stored as given. Negative values are accepted, since
        /// no setter checks the sign.
        /// </summary>
        private decimal _CPF = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal CPF
        {
            get { return _CPF; }
            set { _CPF = value; }
        }

        private decimal _DONATION = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal DONATION
        {
            get { return _DONATION; }
            set { _DONATION = value; }
        }

        private decimal _MBF = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal MBF
        {
            get { return _MBF; }
            set { _MBF = value; }
        }

        private decimal _PROFIT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal PROFIT
        {
            get { return _PROFIT; }
            set { _PROFIT = value; }
        }

        /// <summary>
        /// IR8S, A8A and IR8B are held as free strings. The class does not limit their content, so
        /// any convention for their values lives with the code that fills them.
        /// </summary>
        private string _IR8S = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IR8S
        {
            get { return _IR8S; }
            set { _IR8S = value; }
        }

        private string _A8A = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string A8A
        {
            get { return _A8A; }
            set { _A8A = value; }
        }

        private string _IR8B = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IR8B
        {
            get { return _IR8B; }
            set { _IR8B = value; }
        }

        /// <summary>
        /// ACTIVE is text, not a bool. An empty string is still serialized, while null is omitted.
        /// </summary>
        private string _ACTIVE = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string ACTIVE
        {
            get { return _ACTIVE; }
            set { _ACTIVE = value; }
        }

        /// <summary>
        /// The nullable type lets a missing hire date stay null, which is the default and so is
        /// never written. A real date is always written.
        /// </summary>
        private DateTime? _HIRED_DATE = null;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime? HIRED_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }

        /// <summary>
        /// TERMINATION_DATE follows the same rule: null means no date, and only a set date appears
        /// in the output.
        /// </summary>
        private DateTime? _TERMINATION_DATE = null;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime? TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }

        /// <summary>
        /// RECORDID of 0 is omitted, so a record that has not been assigned an id travels without
        /// one.
        /// </summary>
        private int _RECORDID = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public int RECORDID
        {
            get { return _RECORDID; }
            set { _RECORDID = value; }
        }
        //extra field
        private decimal _OTHERS_COMMISSIONAMT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_COMMISSIONAMT
        {
            get { return _OTHERS_COMMISSIONAMT; }
            set { _OTHERS_COMMISSIONAMT = value; }
        }

        /// <summary>
        /// The OTHERS_ amounts are separate decimals. The class keeps no link between them and
        /// OTHERS above, so any total of the breakdown must be worked out by the caller.
        /// </summary>
        private decimal _OTHERS_PENSIONAMT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_PENSIONAMT
        {
            get { return _OTHERS_PENSIONAMT; }
            set { _OTHERS_PENSIONAMT = value; }
        }

        private decimal _OTHERS_ALWTRANSAMT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_ALWTRANSAMT
        {
            get { return _OTHERS_ALWTRANSAMT; }
            set { _OTHERS_ALWTRANSAMT = value; }
        }

        private decimal _OTHERS_ALWENTERAMT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_ALWENTERAMT
        {
            get { return _OTHERS_ALWENTERAMT; }
            set { _OTHERS_ALWENTERAMT = value; }
        }

        private decimal _OTHERS_ALWOTHERAMT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_ALWOTHERAMT
        {
            get { return _OTHERS_ALWOTHERAMT; }
            set { _OTHERS_ALWOTHERAMT = value; }
        }

        private decimal _OTHERS_LUMPSUM = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_LUMPSUM
        {
            get { return _OTHERS_LUMPSUM; }
            set { _OTHERS_LUMPSUM = value; }
        }

        /// <summary>
        /// OTHERS_GRATUITY, OTHERS_COMPENSATION and OTHERS_NOTICEPAY each default to 0 and are
        /// dropped from the serialized form until given a non-zero value.
        /// </summary>
        private decimal _OTHERS_GRATUITY = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_GRATUITY
        {
            get { return _OTHERS_GRATUITY; }
            set { _OTHERS_GRATUITY = value; }
        }

        private decimal _OTHERS_COMPENSATION = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_COMPENSATION
        {
            get { return _OTHERS_COMPENSATION; }
            set { _OTHERS_COMPENSATION = value; }
        }

        private decimal _OTHERS_NOTICEPAY = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_NOTICEPAY
        {
            get { return _OTHERS_NOTICEPAY; }
            set { _OTHERS_NOTICEPAY = value; }
        }

        private decimal _OTHERS_EXGRATIAAMT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_EXGRATIAAMT
        {
            get { return _OTHERS_EXGRATIAAMT; }
            set { _OTHERS_EXGRATIAAMT = value; }
        }

        private decimal _OTHERS_OTHERSAMT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_OTHERSAMT
        {
            get { return _OTHERS_OTHERSAMT; }
            set { _OTHERS_OTHERSAMT = value; }
        }

        /// <summary>
        /// OTHERS_ACCRUED2 and OTHERS_FUNDPAIDEMPLOYER are plain stored amounts, with nothing
        /// computed from other members.
        /// </summary>
        private decimal _OTHERS_ACCRUED2 = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_ACCRUED2
        {
            get { return _OTHERS_ACCRUED2; }
            set { _OTHERS_ACCRUED2 = value; }
        }

        private decimal _OTHERS_FUNDPAIDEMPLOYER = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_FUNDPAIDEMPLOYER
        {
            get { return _OTHERS_FUNDPAIDEMPLOYER; }
            set { _OTHERS_FUNDPAIDEMPLOYER = value; }
        }

        /// <summary>
        /// OTHERS_EREXCESSVOL, OTHERS_SHAREOPTION and OTHERS_VALUEINKIND complete the breakdown.
        /// Like every amount here, each is omitted on the wire when it is 0.
        /// </summary>
        private decimal _OTHERS_EREXCESSVOL = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_EREXCESSVOL
        {
            get { return _OTHERS_EREXCESSVOL; }
            set { _OTHERS_EREXCESSVOL = value; }
        }

        private decimal _OTHERS_SHAREOPTION = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_SHAREOPTION
        {
            get { return _OTHERS_SHAREOPTION; }
            set { _OTHERS_SHAREOPTION = value; }
        }

        private decimal _OTHERS_VALUEINKIND = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal OTHERS_VALUEINKIND
        {
            get { return _OTHERS_VALUEINKIND; }
            set { _OTHERS_VALUEINKIND = value; }
        }

    }
}
