/*
 * Holds one claim record as a plain data class: its properties carry data-contract markers for
 * serialization and Field attributes naming columns of the MEDICAL table. Each property only reads
 * or writes its private field, with no checks, so any value set, including null, comes back
 * unchanged.
 */
using System.Runtime.Serialization;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BO
{
    #region Claim
    [DataContract]
    [Table("MEDICAL")]
    public class Claim
    {
        /// <summary>
        /// String fields start as empty strings, so a new Claim returns "" rather than null;
        /// DataContractSerializer skips constructors and initializers, so a deserialized instance
        /// lacking a member holds null instead.
        /// </summary>
        private string _empCode = string.Empty;
        
        private string _allowDedCode = string.Empty;
        
        private string _costCentre = string.Empty;
        
        /// <summary>
        /// Backs EmployeeAmount and starts at zero, as _empERAmount does for EmployerAmount.
        /// </summary>
        private decimal _empEEAmount;

        private decimal _empERAmount;

        private string _accountCode = string.Empty;

        private string _periodToTransfer = string.Empty;

        #region Constructors
        public Claim()
        {
        }
        #endregion

        #region Properties
        [DataMember]
        [Field("EMPCODE", "DEFAULT")]
        public string EmpCode
        {
            get { return _empCode; }
            set
            {
                _empCode = value;
            }
        }

        [DataMember]
        [Field("ALLW_DED_CODE", "DEFAULT")]
        public string AllowDedCode
        {
            get { return _allowDedCode; }
            set
            {
                _allowDedCode = value;
            }
        }

        [DataMember]
        [Field("COST_CENTRE", "DEFAULT")]
        public string CostCentre
        {
            get { return _costCentre; }
            set
            {
                _costCentre = value;
            }
        }

        [DataMember]
        [Field("EMPLOYEE_AMOUNT", "DEFAULT")]
        public decimal EmployeeAmount
        {
            get { return _empEEAmount; }
            set
            {
                _empEEAmount = value;
            }
        }

        [DataMember]
        [Field("EMPLOYER_AMOUNT", "DEFAULT")]
        public decimal EmployerAmount
        {
            get { return _empERAmount; }
            set
            {
                _empERAmount = value;
            }
        }

        /// <summary>
        /// Kept as free text; nothing here parses or checks its format.
        /// </summary>
        [DataMember]
        [Field("PERIOD_TO_TRANSFER", "DEFAULT")]
        public string PeriodToTransfer
        {
            get { return _periodToTransfer; }
            set
            {
                _periodToTransfer = value;
            }
        }
        #endregion
    }
    #endregion
}
