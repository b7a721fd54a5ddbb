/*
 * Holds one exchange-rate record: a period, three currency codes, an exchange rate, a book rate
 * and a company value. Each property only reads or writes its backing field, with no checks or
 * conversion. All of them are DataMember properties, so DataContractSerializer carries every
 * value.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ExRateData
    {
        #region Private Variable
        /// <summary>
        /// Strings start empty and rates start at zero for instances built with new.
        /// DataContractSerializer skips field initializers, so a payload that omits a string member
        /// leaves that string null.
        /// </summary>
        private string _PERIOD = string.Empty;
        private string _CONTRACT_CURR = string.Empty;
        private string _TRANSACT_CURR = string.Empty;
        private string _LOCAL_CURR = string.Empty;
        private double _EXCHANGE_RATE = 0;
        private double _BOOK_RATE = 0;
        private string m_CustomizeCompany = string.Empty;
        #endregion

        #region Public Property
        [DataMember]
        public string PERIOD
        {
            get { return this._PERIOD; }
            set { _PERIOD = value; }
        }
        [DataMember]
        public string CONTRACT_CURR
        {
            get { return this._CONTRACT_CURR; }
            set { _CONTRACT_CURR = value; }
        }
        [DataMember]
        public string TRANSACT_CURR
        {
            get { return this._TRANSACT_CURR; }
            set { _TRANSACT_CURR = value; }
        }
        [DataMember]
        public string LOCAL_CURR
        {
            get { return this._LOCAL_CURR; }
            set { _LOCAL_CURR = value; }
        }
        [DataMember]
        public double EXCHANGE_RATE
        {
            get { return this._EXCHANGE_RATE; }
            set { _EXCHANGE_RATE = value; }
        }
        [DataMember]
        public double BOOK_KEEPING_RATE
        {
            get { return this._BOOK_RATE; }
            set { _BOOK_RATE = value; }
        }
        

        [DataMember]
        public string CustomizeCompany
        {
            get
            {
                return m_CustomizeCompany;
            }
            set
            {
                m_CustomizeCompany = value;
            }
        }
        #endregion
    }
}
