/*
 * Holds one row of CPF rate settings as a serializable data contract. Each row has an age band
 * with its code and description, five salary bounds, rate groups S1 to S4 that share one six-value
 * shape, an S5 group with a different shape, two EMP values, an ID, a row number and a Cycle.
 * Every member is a plain field behind a get/set property marked DataMember, and no property
 * validates, converts or links one value to another. Numbers default to zero, strings to null, and
 * the constructor gives each new instance its own Cycle.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// TABLE CPF
    /// IFACE Additional
    /// </summary>
    /// 
 
     [System.Runtime.Serialization.DataContract()]
    public class Cpf
    {


        #region ----Private vars---
       
        /// <summary>
        /// AGE_FROM and AGE_TO are doubles, so a band edge can hold a fractional age. Nothing here
        /// checks that AGE_FROM is not above AGE_TO, and a new object has both at 0.
        /// </summary>
        private double _AGE_FROM = 0;
        private double _AGE_TO = 0;
        private string _AGE_CODE = null;
        private string _DESCRIPTION = null;


        /// <summary>
        /// There are five salary bounds, matching the five S groups only by count. The class does
        /// not tie SALARY_TO1 to S1 or pair any others, and it does not require the bounds to rise,
        /// so readers must not assume ascending values unless the code that fills them ensures it.
        /// </summary>
        private double _SALARY_TO1 = 0.00;
        private double _SALARY_TO2 = 0.00;
        private double _SALARY_TO3 = 0.00;
        private double _SALARY_TO4 = 0.00;
        private double _SALARY_TO5 = 0.00;

        /// <summary>
        /// S1 through S4 each carry the same six values: an EE and ER pair, a MINUS pair and an ADD
        /// pair. A change to this shape has to be repeated in all four groups and their properties
        /// to keep them aligned.
        /// </summary>
        private double _S1_EE = 0.0;
        private double _S1_ER = 0.0;
        private double _S1_MINUS_EE = 0.0;
        private double _S1_MINUS_ER = 0.0;
        private double _S1_ADD_EE = 0.0;
        private double _S1_ADD_ER = 0.0;

        private double _S2_EE = 0.0;
        private double _S2_ER = 0.0;
        private double _S2_MINUS_EE = 0.0;
        private double _S2_MINUS_ER = 0.0;
        private double _S2_ADD_EE = 0.0;
        private double _S2_ADD_ER = 0.0;

        private double _S3_EE = 0.0;
        private double _S3_ER = 0.0;
        private double _S3_MINUS_EE = 0.0;
        private double _S3_MINUS_ER = 0.0;
        private double _S3_ADD_EE = 0.0;
        private double _S3_ADD_ER = 0.0;

        private double _S4_EE = 0.0;
        private double _S4_ER = 0.0;
        private double _S4_MINUS_EE = 0.0;
        private double _S4_MINUS_ER = 0.0;
        private double _S4_ADD_EE = 0.0;
        private double _S4_ADD_ER = 0.0;

        /// <summary>
        /// S5 has a different shape from S1 to S4, holding AW, OW and MAXWAGE pairs instead of
        /// base, MINUS and ADD values. Code reading the groups must handle S5 separately rather
        /// than treat it like the others.
        /// </summary>
        private double _S5_AW_EE = 0.0;
        private double _S5_AW_ER = 0.0;
        private double _S5_OW_EE = 0.0;
        private double _S5_OW_ER = 0.0;
        private double _S5_MAXWAGE_EE = 0.0;
        private double _S5_MAXWAGE_ER = 0.0;
        private double _EMP_R4 = 0.0;
        private double _EMP_E4 = 0.0;
        /// <summary>
        /// ID stays 0 until a caller sets it, so 0 is what a freshly built instance reports.
        /// </summary>
        private int _ID = 0;

        /// <summary>
        /// The constructor replaces this null. A null only shows through when deserialization skips
        /// the constructor or a caller assigns null.
        /// </summary>
        private Cycle m_Cycle = null;

        /// <summary>
        /// Backs the ROWNO property. The serialized member name comes from the property, not from
        /// this field, so the two names differ on the wire.
        /// </summary>
        private long row_number = 0;
        /// <summary>
        /// Category and age-type codes are free strings that default to null, and no set of allowed
        /// values is enforced here.
        /// </summary>
        private string _CPF_CAT = null;
        private string _CPF_AGE_TYPE = null;
       
       
        #endregion

       


        /// <summary>
        /// Creates a fresh Cycle per instance, so Cycle is non-null right after construction and
        /// two Cpf objects never start out sharing one Cycle. DataContractSerializer does not call
        /// this constructor when it builds an object, so a deserialized Cpf gets its Cycle only
        /// from the payload.
        /// </summary>
        public Cpf()
        {   
           
            this.m_Cycle = new Cycle();
        }

        

        /// <summary>
        /// The setter stores the given reference as is, including null, so callers may share one
        /// Cycle among several Cpf objects or clear it.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public Cycle Cycle
        {
            get { return m_Cycle; }
            set { m_Cycle = value; }
        }

        /// <summary>
        /// Serialized under the name ROWNO, because a DataMember without a Name uses the property
        /// name. Renaming the property changes the contract seen by the other side.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public long ROWNO
        {
            get { return row_number; }

            set { row_number = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string CPF_CAT
        {
            get { return _CPF_CAT; }
            set { _CPF_CAT = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string CPF_AGE_TYPE
        {
            get { return _CPF_AGE_TYPE; }
            set { _CPF_AGE_TYPE = value; }
        }


        [System.Runtime.Serialization.DataMember()]
        public double AGE_FROM
        {
            get { return _AGE_FROM; }
            set { _AGE_FROM = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double AGE_TO
        {
            get { return _AGE_TO; }
            set { _AGE_TO = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string AGE_CODE
        {
            get { return _AGE_CODE; }
            set { _AGE_CODE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string DESCRIPTION
        {
            get { return _DESCRIPTION; }
            set { _DESCRIPTION = value; }
        }

        /// <summary>
        /// None of the DataMember attributes set an Order, so DataContractSerializer writes members
        /// in alphabetical order, not in the order declared here.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double SALARY_TO1
        {
            get { return _SALARY_TO1; }
            set { _SALARY_TO1 = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double SALARY_TO2
        {
            get { return _SALARY_TO2; }
            set { _SALARY_TO2 = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double SALARY_TO3
        {
            get { return _SALARY_TO3; }
            set { _SALARY_TO3 = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double SALARY_TO4
        {
            get { return _SALARY_TO4; }
            set { _SALARY_TO4 = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double SALARY_TO5
        {
            get { return _SALARY_TO5; }
            set { _SALARY_TO5 = value; }
        }

        /// <summary>
        /// Getters and setters in every S group pass values straight through, and no rate
        /// arithmetic, rounding or capping is done in this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double S1_EE
        {
            get { return _S1_EE; }
            set { _S1_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S1_ER
        {
            get { return _S1_ER; }
            set { _S1_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S1_MINUS_EE
        {
            get { return _S1_MINUS_EE; }
            set { _S1_MINUS_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S1_MINUS_ER
        {
            get { return _S1_MINUS_ER; }
            set { _S1_MINUS_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S1_ADD_EE
        {
            get { return _S1_ADD_EE; }
            set { _S1_ADD_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S1_ADD_ER
        {
            get { return _S1_ADD_ER; }
            set { _S1_ADD_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]

        public double S2_EE
        {
            get { return _S2_EE; }
            set { _S2_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S2_ER
        {
            get { return _S2_ER; }
            set { _S2_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S2_MINUS_EE
        {
            get { return _S2_MINUS_EE; }
            set { _S2_MINUS_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S2_MINUS_ER
        {
            get { return _S2_MINUS_ER; }
            set { _S2_MINUS_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S2_ADD_EE
        {
            get { return _S2_ADD_EE; }
            set { _S2_ADD_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S2_ADD_ER
        {
            get { return _S2_ADD_ER; }
            set { _S2_ADD_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S3_EE
        {
            get { return _S3_EE; }
            set { _S3_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S3_ER
        {
            get { return _S3_ER; }
            set { _S3_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S3_MINUS_EE
        {
            get { return _S3_MINUS_EE; }
            set { _S3_MINUS_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S3_MINUS_ER
        {
            get { return _S3_MINUS_ER; }
            set { _S3_MINUS_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S3_ADD_EE
        {
            get { return _S3_ADD_EE; }
            set { _S3_ADD_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S3_ADD_ER
        {
            get { return _S3_ADD_ER; }
            set { _S3_ADD_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S4_EE
        {
            get { return _S4_EE; }
            set { _S4_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S4_ER
        {
            get { return _S4_ER; }
            set { _S4_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S4_MINUS_EE
        {
            get { return _S4_MINUS_EE; }
            set { _S4_MINUS_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S4_MINUS_ER
        {
            get { return _S4_MINUS_ER; }
            set { _S4_MINUS_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S4_ADD_EE
        {
            get { return _S4_ADD_EE; }
            set { _S4_ADD_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S4_ADD_ER
        {
            get { return _S4_ADD_ER; }
            set { _S4_ADD_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S5_AW_EE
        {
            get { return _S5_AW_EE; }
            set { _S5_AW_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S5_AW_ER
        {
            get { return _S5_AW_ER; }
            set { _S5_AW_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S5_OW_EE
        {
            get { return _S5_OW_EE; }
            set { _S5_OW_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S5_OW_ER
        {
            get { return _S5_OW_ER; }
            set { _S5_OW_ER = value; }
        }

        /// <summary>
        /// S5_MAXWAGE_EE and S5_MAXWAGE_ER are stored like every other double here, with no link to
        /// the SALARY_TO bounds, and both start at 0.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public double S5_MAXWAGE_EE
        {
            get { return _S5_MAXWAGE_EE; }
            set { _S5_MAXWAGE_EE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double S5_MAXWAGE_ER
        {
            get { return _S5_MAXWAGE_ER; }
            set { _S5_MAXWAGE_ER = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double EMP_R4
        {
            get { return _EMP_R4; }
            set { _EMP_R4 = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public double EMP_E4
        {
            get { return _EMP_E4; }
            set { _EMP_E4 = value; }
        }

        /// <summary>
        /// ID is an int while ROWNO is a separate long, so the two are independent and can differ
        /// for the same object.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
    }
}
