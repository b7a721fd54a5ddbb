/*
 * Stores one PERCENT for a CATEGORY_CODE and BRAND_CODE in a PERIOD, as a WCF data contract. The
 * members use a plain DataMemberAttribute, so they are always written, including empty strings,
 * nulls and a zero percent.
 */
using System.Runtime.Serialization;
using Lorrerex.eSolution.Common;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CategoryBrandAllocation
    {
        private string m_Category = string.Empty;
        private string m_BrandCode = string.Empty;
        private string m_Period = string.Empty;
        /// <summary>
        /// m_percent has no initializer and starts at 0. Nothing limits it to any range, so values
        /// above 100 or below 0 are kept as given.
        /// </summary>
        private decimal m_percent;

        public CategoryBrandAllocation()
        {
        }

        [DataMemberAttribute]
        public string CATEGORY_CODE
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        [DataMemberAttribute]
        public string BRAND_CODE
        {
            get { return m_BrandCode; }
            set { m_BrandCode = value; }
        }

        [DataMemberAttribute]
        public string PERIOD
        {
            get { return m_Period; }
            set { m_Period = value; }
        }

        [DataMemberAttribute]
        public decimal PERCENT
        {
            get { return m_percent; }
            set { m_percent = value; }
        }
    }
}
