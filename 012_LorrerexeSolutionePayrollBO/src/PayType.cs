using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    #region PayType


    /// <summary>
    /// Represents the PayType detail.
    /// </summary>
    [DataContract]
    public class PayType
    {
        #region private member

        /// <summary>
        /// The empty-string defaults hold only for objects built in code. A deserialized PayType
        /// missing Code or Name gets null, because initializers and the constructor are skipped.
        /// </summary>
        private string m_Code = String.Empty;
        private string m_Name = String.Empty;

        #endregion

        #region reconstructor
        /// <summary>
        /// Initializes a new instance of the Paytype class.
        /// </summary>
        public PayType()
        {

        }
        #endregion

        #region public properties

        /// <summary>
        /// Get or Set PayType Code.
        /// </summary>
        [DataMember]
        public string Code
        {
            get
            {
                return m_Code;
            }
            set
            {
                m_Code = value;
            }
        }

        /// <summary>
        /// Get or set PayType Name.
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        #endregion
    }
    #endregion
}
