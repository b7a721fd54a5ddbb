/*
 * Describes one allowance code for WCF transfer: its descriptions, formula code, amount limits,
 * country, and a long run of IS_ flag properties that decide how the allowance is treated. The
 * class only stores values and has no logic. Every member is optional and is omitted when it holds
 * its type's default. DataContractSerializer builds the object on deserialization without running
 * field initializers. Any string member absent from the message therefore arrives as null rather
 * than string.Empty, so readers should allow for both.
 */
using System.Runtime.Serialization;
using System.Transactions;
using System.Data.SqlClient;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class AllowanceSetup
    {
        /// <summary>
        /// Most string fields here start as string.Empty, so a freshly built instance serializes
        /// them as empty elements rather than dropping them. Only an explicit null is omitted.
        /// </summary>
        private string m_Bmdesc = string.Empty;
        [DataMember(IsRequired=false, EmitDefaultValue=false)]
        public string BMDESC
        {
            get { return m_Bmdesc; }
            set { m_Bmdesc = value; }
        }

        private string m_CUSTOMIZED_INDICATOR = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string CUSTOMIZED_INDICATOR
        {
            get { return m_CUSTOMIZED_INDICATOR; }
            set { m_CUSTOMIZED_INDICATOR = value; }
        }

        

        /// <summary>
        /// ALLOW_CODE and ID are the two members that identify a setup row. Neither setter checks
        /// for empty, duplicate or zero values.
        /// </summary>
        private string _ALLOW_CODE = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string ALLOW_CODE
        {
            get { return _ALLOW_CODE; }
            set { _ALLOW_CODE = value; }
        }

        private string _DESC = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string DESC
        {
            get { return _DESC; }
            set { _DESC = value; }
        }

        private int _ID = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _FORMULA_CODE = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string FORMULA_CODE
        {
            get { return _FORMULA_CODE; }
            set { _FORMULA_CODE = value; }
        }

        /// <summary>
        /// The IS_ flags are plain strings, and the class accepts any text in them. Whatever values
        /// the rest of the program compares against must be kept in step by the callers.
        /// </summary>
        private string _IS_FORMULA = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_FORMULA
        {
            get { return _IS_FORMULA; }
            set { _IS_FORMULA = value; }
        }

        private string _IS_PRORATE = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_PRORATE
        {
            get { return _IS_PRORATE; }
            set { _IS_PRORATE = value; }
        }

        private string _IS_FUND = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_FUND
        {
            get { return _IS_FUND; }
            set { _IS_FUND = value; }
        }

        /// <summary>
        /// IS_TAX is a double, unlike the string flags around it. A value of 0 is not serialized,
        /// so a receiver cannot tell a 0 from an absent value.
        /// </summary>
        private double _IS_TAX = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public double IS_TAX
        {
            get { return _IS_TAX; }
            set { _IS_TAX = value; }
        }

        private string _YEAR = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string YEAR
        {
            get { return _YEAR; }
            set { _YEAR = value; }
        }

        private string _IS_OT = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_OT
        {
            get { return _IS_OT; }
            set { _IS_OT = value; }
        }

        private string _IS_RD = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_RD
        {
            get { return _IS_RD; }
            set { _IS_RD = value; }
        }

        private string _IS_NPL = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_NPL
        {
            get { return _IS_NPL; }
            set { _IS_NPL = value; }
        }

        private string _IS_HRD = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_HRD
        {
            get { return _IS_HRD; }
            set { _IS_HRD = value; }
        }

        private string _IS_ZAKAT = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_ZAKAT
        {
            get { return _IS_ZAKAT; }
            set { _IS_ZAKAT = value; }
        }

        private string _IS_BONUS = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_BONUS
        {
            get { return _IS_BONUS; }
            set { _IS_BONUS = value; }
        }

        private string _IS_GRP = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_GRP
        {
            get { return _IS_GRP; }
            set { _IS_GRP = value; }
        }

        private string _IS_EPF = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_EPF
        {
            get { return _IS_EPF; }
            set { _IS_EPF = value; }
        }

        private string _IS_SOCSO = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_SOCSO
        {
            get { return _IS_SOCSO; }
            set { _IS_SOCSO = value; }
        }

        private string _IS_PCB = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_PCB
        {
            get { return _IS_PCB; }
            set { _IS_PCB = value; }
        }

        private string _CodeDesc = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string CodeDesc
        {
            get { return _CodeDesc; }
            set { _CodeDesc = value; }
        }

        /// <summary>
        /// MAX_AMT and MIN_AMT are stored exactly as given. Nothing here enforces MIN_AMT &lt;=
        /// MAX_AMT or a non-negative range, and a limit of 0 is omitted on the wire.
        /// </summary>
        private decimal _MAX_AMT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal MAX_AMT
        {
            get { return _MAX_AMT; }
            set { _MAX_AMT = value; }
        }

        private decimal _MIN_AMT = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal MIN_AMT
        {
            get { return _MIN_AMT; }
            set { _MIN_AMT = value; }
        }

        private string _IS_DEDUCTION = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_DEDUCTION
        {
            get { return _IS_DEDUCTION; }
            set { _IS_DEDUCTION = value; }
        }

        private string _COUNTRY = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }

		/// <summary>
		/// IS_SYSTEM_CODE is the one field that starts as "0" instead of empty. A new instance
		/// therefore sends "0". After deserializing a message that lacks it, the property is null,
		/// because the initializer is skipped.
		/// </summary>
		private string _IS_SYSTEM_CODE = "0";
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
		public string IS_SYSTEM_CODE
        {
			get { return _IS_SYSTEM_CODE; }
			set { _IS_SYSTEM_CODE = value; }
		}


        private string _IS_EIS = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_EIS
        {
            get { return _IS_EIS; }
            set { _IS_EIS = value; }
        }

        

        private string _IS_ADDEPF = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_ADDEPF
        {
            get { return _IS_ADDEPF; }
            set { _IS_ADDEPF = value; }
        }

        private string _IS_VOL = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_VOL
        {
            get { return _IS_VOL; }
            set { _IS_VOL = value; }
        }

        private string _IS_PCB_FREQ = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_PCB_FREQ
        {
            get { return _IS_PCB_FREQ; }
            set { _IS_PCB_FREQ = value; }
        }

        /// <summary>
        /// IS_ACTIVE is a per-record string flag. IsOnlyActive below is a separate bool and is not
        /// derived from it.
        /// </summary>
        private string _IS_ACTIVE = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IS_ACTIVE
        {
            get { return _IS_ACTIVE; }
            set { _IS_ACTIVE = value; }
        }


        /// <summary>
        /// IsOnlyActive defaults to false, and false is the bool default, so it is only written
        /// when set to true. An absent value reads back as false.
        /// </summary>
        private bool m_IsOnlyActive = false;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public bool IsOnlyActive
        {
            get { return m_IsOnlyActive; }
            set { m_IsOnlyActive = value; }
        }

        


    }
}
