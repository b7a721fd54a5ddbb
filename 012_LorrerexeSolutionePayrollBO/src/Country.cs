/*
 * Holds one country's descriptive text and a single boolean as a serializable data contract, with
 * plain get/set properties and no logic. Every string starts empty while IsTransValue starts true,
 * so a newly built Country differs from an all-default one only in that flag.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class Country
    {
        private string m_Code = string.Empty;
        private string m_Name = string.Empty;
        private string m_Nationality = string.Empty;
        private string m_Flag = string.Empty;
        private string m_Regions = string.Empty;
        private string m_PhoneCode = string.Empty;
        private string m_CurrencyCode = string.Empty;
        private string m_Type = string.Empty;
        /// <summary>
        /// CompanySelect is a string, not a bool, so what it means rests on the text callers store
        /// in it.
        /// </summary>
        private string m_CompanySelect = string.Empty;
        /// <summary>
        /// This is the only field here that starts at a non-default value. When
        /// DataContractSerializer reads a Country it skips field initializers, so a payload without
        /// IsTransValue yields false, not true.
        /// </summary>
        Boolean m_IsTransValue = true;

        /// <summary>
        /// A DataMember with no Name uses the property name as the serialized name, so renaming any
        /// property in this class changes the contract.
        /// </summary>
        [DataMember()]
        public string CompanySelect
        {
            get { return m_CompanySelect; }
            set { m_CompanySelect = value; }
        }

        [DataMember()]
        public Boolean IsTransValue
        {
            get { return m_IsTransValue; }
            set { m_IsTransValue = value; }
        }

        [DataMember()]
        public string Type
        {

            get { return m_Type; }
            set { m_Type = value; }

        }
        [DataMember()]
        public string Code
        {

            get { return m_Code; }
            set { m_Code = value; }

        }
        [DataMember()]
        public string Name
        {

            get { return m_Name; }
            set { m_Name = value; }

        }
        [DataMember()]
        public string Nationality
        {

            get { return m_Nationality; }
            set { m_Nationality = value; }

        }
        [DataMember()]
        public string Flag
        {

            get { return m_Flag; }
            set { m_Flag = value; }

        }
        [DataMember()]
        public string Regions
        {

            get { return m_Regions; }
            set { m_Regions = value; }

        }
        [DataMember()]
        public string PhoneCode
        {

            get { return m_PhoneCode; }
            set { m_PhoneCode = value; }

        }

        [DataMember()]
        public string CurrencyCode
        {

            get { return m_CurrencyCode; }
            set { m_CurrencyCode = value; }

        }
    }
}
