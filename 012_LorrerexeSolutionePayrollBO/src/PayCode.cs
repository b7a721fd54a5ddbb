using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO 
{
    #region PayCode
    /// <summary>
    /// Represents the EE Pay Code.
    /// </summary>
    [DataContract]
    public class PayCode
    {
        #region Private Member

        /// <summary>
        /// The contract name and namespace come from the class name and its CLR namespace, so
        /// renaming or moving the class breaks the service contract. Each amount starts at 0. A
        /// deserialized object skips these initializers, but an omitted double still reads as 0
        /// because that is its default.
        /// </summary>
        private double _CPFEE = 0;
        private double _CPFER = 0;
        private double _SDF = 0;
        private double _CDAC = 0;
        private double _MOSQ = 0;
        private double _SINDA = 0;
        private double _EUCF = 0;
        private double _CASH = 0;
        private double _BANK = 0;
        private double _CHEQ = 0;
        private double _OHTER = 0;

        #endregion

        #region Public Properties

        /// <summary>
        /// Get or Set the CPF EE Amount.
        /// </summary>
        [DataMember]
        public double CPFEE
        {
            // The amounts are binary doubles, so a value such as 0.1 is held approximately and
            // sums can differ in the last digits.
            get { return _CPFEE; }
            set { _CPFEE = value; }
        }

        /// <summary>
        /// Get or Set the CPF ER Amount.
        /// </summary>
        [DataMember]
        public double CPFER
        {
            get { return _CPFER; }
            set { _CPFER = value; }
        }

        /// <summary>
        /// Get or Set the SDF Amount.
        /// </summary>
        [DataMember]
        public double SDF
        {
            get { return _SDF; }
            set { _SDF = value; }
        }

        /// <summary>
        /// Get or Set the CDAC Amount.
        /// </summary>
        [DataMember]
        public double CDAC
        {
            get { return _CDAC; }
            set { _CDAC = value; }
        }

        /// <summary>
        /// Get or Set the MOSQ Amount.
        /// </summary>
        [DataMember]
        public double MOSQ
        {
            get { return _MOSQ; }
            set { _MOSQ = value; }
        }

        /// <summary>
        /// Get or Set the SINDA Amount.
        /// </summary>
        [DataMember]
        public double SINDA
        {
            get { return _SINDA; }
            set { _SINDA = value; }
        }

        /// <summary>
        /// Get or Set the EUCF Amount.
        /// </summary>
        [DataMember]
        public double EUCF
        {
            get { return _EUCF; }
            set { _EUCF = value; }
        }

        /// <summary>
        /// Get or Set the CASH Amount.
        /// </summary>
        [DataMember]
        public double CASH
        {
            // CASH, BANK and CHEQ are kept apart from the statutory amounts above. Nothing here
            // checks that they add up to any total.
            get { return _CASH; }
            set { _CASH = value; }
        }

        /// <summary>
        /// Get or Set the BANK Amount.
        /// </summary>
        [DataMember]
        public double BANK
        {
            get { return _BANK; }
            set { _BANK = value; }
        }

        /// <summary>
        /// Get or Set the Cheq Amount.
        /// </summary>
        [DataMember]
        public double CHEQ
        {
            get { return _CHEQ; }
            set { _CHEQ = value; }
        }

        /// <summary>
        /// Get or Set the Others Amount.
        /// </summary>
        [DataMember]
        public double OHTER
        {
            // The property name is the wire name. Renaming OHTER stops existing clients from
            // matching this member.
            get { return _OHTER; }
            set { _OHTER = value; }
        }

        #endregion
    }
    #endregion
}
