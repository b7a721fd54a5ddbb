/*
 * Row shape returned by fnEMPS, carrying both a personal id and a contract id along with personal
 * details, contract dates, pay group setup, organisation codes, salary and scheme ids. The GENDER,
 * SALUTATION, CITIZENSHIP and RESIDENT columns are enumeration types that must be mapped from
 * their stored values, and nullable columns may be absent for a given employee.
 */
using Enterprise.PayrollApp.Models.Enum;

namespace Enterprise.PayrollApp.Models.UDFResultModal
{
    public class fnEMPS_RESULT
    {
        public int PERSONAL_ID { get; set; }
        public int CONTRACT_ID { get; set; }
        public string EMP_NO { get; set; }
        public string NAME { get; set; }
        public string ALIAS { get; set; }
        public Gender GENDER { get; set; }
        public Salutation SALUTATION { get; set; }
        /// <summary>
        /// Religion, education and race, like the organisation fields further down, are nullable
        /// integers rather than text.
        /// </summary>
        public int? RELIGION { get; set; }
        public int? EDUCATION { get; set; }
        public string MARITAL { get; set; }
        public byte? BLOOD_TYPE { get; set; }
        public int? RACE { get; set; }
        public Country CITIZENSHIP { get; set; }
        public Resident RESIDENT { get; set; }
        /// <summary>
        /// DOB is non-nullable, while the passport dates below are nullable.
        /// </summary>
        public DateTime DOB { get; set; }
        public string IC_NO { get; set; }
        public string PASSPORT_NO { get; set; }
        public DateTime? PASSPORT_EFF_DATE { get; set; }
        public DateTime? PASSPORT_EXPIRY_DATE { get; set; }
        public string PERSONAL_EMAIL { get; set; }
        public string COMPANY_EMAIL { get; set; }
        public string MOBILE_NO { get; set; }
        public string OFFICE_NO { get; set; }
        public string OFFICE_NO_EXT { get; set; }
        /// <summary>
        /// HIRED_DATE is always set; the confirmation, resignation and last payment dates that
        /// follow may be null.
        /// </summary>
        public DateTime HIRED_DATE { get; set; }
        public DateTime? CONFIRM_ON_DATE { get; set; }
        public DateTime? CONFIRM_DUE_DATE { get; set; }
        public DateTime? RESIGNATION_DATE { get; set; }
        public DateTime? LAST_PAYMENT_DATE { get; set; }
        /// <summary>
        /// PAY_CONFIG and the pay group start and end dates are non-nullable, unlike the formula
        /// and mid-month fields that follow.
        /// </summary>
        public int PAY_CONFIG { get; set; }
        public DateTime PAYGROUP_START_DATE { get; set; }
        public DateTime PAYGROUP_END_DATE { get; set; }
        public string PAY_TYPE { get; set; }
        public int? DAY_FORMULA { get; set; }
        public int? NPD_FORMULA { get; set; }
        public bool? MID_MONTH { get; set; }
        public decimal? MID_AMT { get; set; }
        public decimal? MID_RATIO { get; set; }
        public int? DEPARTMENT { get; set; }
        public int? SECTION { get; set; }
        public int? DIVISION { get; set; }
        public int? BRANCH { get; set; }
        public int? COST_CENTRE { get; set; }
        public int? CLASSIFICATION { get; set; }
        public int? JOB_GRADE { get; set; }
        public int? CATEGORY { get; set; }
        public int? OCCUPATION { get; set; }
        public int? LOCATION { get; set; }
        public int? WORK_GROUP { get; set; }
        public int? PATTERN_CODE { get; set; }
        public int? CBM_SCHEME { get; set; }
        public string PROVIDENT_FUND_NO { get; set; }
        public string INCOME_TAX_NO { get; set; }
        /// <summary>
        /// Old and new salary are non-nullable decimals, while BONUS_FACTOR may be null.
        /// </summary>
        public decimal OLD_SALARY { get; set; }
        public decimal NEW_SALARY { get; set; }
        public decimal? BONUS_FACTOR { get; set; }
        /// <summary>
        /// Leave and claim schemes are strings, while the CPF, levy and community schemes are
        /// nullable integers.
        /// </summary>
        public string LEAVE_SCHEME { get; set; }
        public string CLAIM_SCHEME { get; set; }
        public int? CPF_SCHEME { get; set; }
        public int? LEVY_SCHEME { get; set; }
        /// <summary>
        /// COMM_SCHEME1 and COMM_SCHEME2 give two separate nullable scheme slots.
        /// </summary>
        public int? COMM_SCHEME1 { get; set; }
        public int? COMM_SCHEME2 { get; set; }
    }
}
