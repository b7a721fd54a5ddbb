/*
 * Carries one record pairing an AllowCode with a PayCode, plus a decimal Factor, three string
 * flags and an integer ID, as a WCF data contract. Each property only reads or writes its backing
 * field. Every member is optional and is left out of the serialized form when it holds its type's
 * default. The strings start as string.Empty, which is not the default for string, so empty
 * strings are still written and only null ones are dropped.
 */
using System.Runtime.Serialization;
using System.Transactions;
using System.Data.SqlClient;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class AllowBackPay
    {
        private string m_AllowCode = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string AllowCode
        {
            get { return m_AllowCode; }
            set { m_AllowCode = value; }
        }

        private string m_PayCode = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string PayCode
        {
            get { return m_PayCode; }
            set { m_PayCode = value; }
        }

        /// <summary>
        /// With EmitDefaultValue false, a Factor of 0 is not written, and a receiver that finds no
        /// Factor also reads 0, so the two cases cannot be told apart.
        /// </summary>
        private decimal m_Factor = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal Factor
        {
            get { return m_Factor; }
            set { m_Factor = value; }
        }

        private string m_CL_Type = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string CLType
        {
            get { return m_CL_Type; }
            set { m_CL_Type = value; }
        }

        private string m_TransType = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string TransType
        {
            get { return m_TransType; }
            set { m_TransType = value; }
        }

        private string m_AllowDeduct = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string IsAllowDeduct
        {
            get { return m_AllowDeduct; }
            set { m_AllowDeduct = value; }
        }

        /// <summary>
        /// An ID of 0 is omitted in the same way. A receiver sees 0 whether the sender set 0 or
        /// never set it.
        /// </summary>
        private int m_ID = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }


    }
}
