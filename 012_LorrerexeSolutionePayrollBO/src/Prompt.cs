using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    #region Prompt


    /// <summary>
    /// Represents the Prompt detail.
    /// </summary>
    [DataContract]
    public class Prompt
    {
        #region private member
        /// <summary>
        /// The contract name and namespace follow the class and its CLR namespace. The property
        /// names, not these field names, are the wire names, so m_Enable travels as Enabled.
        /// </summary>
        private string m_Code = String.Empty;
        private string m_Type = String.Empty;
        private string m_Description = String.Empty;
        private string m_FieldName = String.Empty;
        private string m_TableName = String.Empty;
        private Period m_period;
        private User m_User;
        /// <summary>
        /// Enabled is a string, not a bool, and no set of allowed values is enforced here.
        /// </summary>
        private string m_Enable = String.Empty;
        /// <summary>
        /// PrdMonth, Options, MonthValue and Count default to 0 and accept any int, negatives
        /// included. No month range is checked.
        /// </summary>
        private int m_PrdMonth = 0;
        private int m_Options = 0;
        private int m_MonthValue = 0;
        private string m_RptDescr = String.Empty;
        private int m_Count = 0;
        #endregion

        #region reconstructor
        /// <summary>
        /// Initializes a new instance of the Prompt class.
        /// </summary>
        public Prompt()
        {
            // This gives User and Period non-null values only for objects built in code.
            // Deserialization skips the constructor, so User is null when the payload omits it.
            m_User = new User();
            m_period = new Period();
        }
        #endregion

        #region public properties

        /// <summary>
        /// Get or set the Code.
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
        /// Get or set the Type.
        /// </summary>
        [DataMember]
        public string Type
        {
            get
            {
                return m_Type;
            }

            set
            {
                m_Type = value;
            }
        }

        /// <summary>
        /// Get or set the Description.
        /// </summary>
        [DataMember]
        public string Description
        {
            get
            {
                return m_Description;
            }

            set
            {
                m_Description = value;
            }
        }

        /// <summary>
        /// Get or set the User.
        /// </summary>
        [DataMember]
        public User User
        {
            get
            {
                return m_User;
            }

            // Null is accepted here and replaces the User created by the constructor.
            set
            {
                m_User = value;
            }
        }

        /// <summary>
        /// Get or set the Module.Enabled.
        /// </summary>
        [DataMember]
        public string Enabled
        {
            get
            {
                return m_Enable;
            }

            set
            {
                m_Enable = value;
            }
        }

        /// <summary>
        /// Get or set the Prompt.PrdMonth.
        /// </summary>
        [DataMember]
        public int PrdMonth
        {
            get
            {
                return m_PrdMonth;
            }

            set
            {
                m_PrdMonth = value;
            }
        }

        /// <summary>
        /// Get or set the Prompt.Options.
        /// </summary>
        [DataMember]
        public int Options
        {
            get
            {
                return m_Options;
            }

            set
            {
                m_Options = value;
            }
        }

        /// <summary>
        /// Get or set the Prompt.MonthValue.
        /// </summary>
        [DataMember]
        public int MonthValue
        {
            get
            {
                return m_MonthValue;
            }

            set
            {
                m_MonthValue = value;
            }
        }

        /// <summary>
        /// Get or set the Prompt.RptDescr.
        /// </summary>
        [DataMember]
        public string RptDescr
        {
            get
            {
                return m_RptDescr;
            }

            set
            {
                m_RptDescr = value;
            }
        }

        /// <summary>
        /// Get or set the Prompt.FieldName.
        /// </summary>
        [DataMember]
        public string FieldName
        {
            get
            {
                return m_FieldName;
            }

            set
            {
                m_FieldName = value;
            }
        }

        /// <summary>
        /// Get or set the Prompt.Count.
        /// </summary>
        [DataMember]
        public int Count
        {
            get
            {
                return m_Count;
            }

            set
            {
                m_Count = value;
            }
        }




        #endregion

    }
    #endregion
}
