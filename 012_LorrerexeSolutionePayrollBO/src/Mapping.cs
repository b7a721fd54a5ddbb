/*
 * Links a Category to a pair of values, a custom ID and one custom field under an integer MID, as
 * a serializable contract with no logic. The constructor gives each Mapping its own Category
 * object.
 */
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class Mapping
    {

        Category m_Category;
        /// <summary>
        /// MID starts at 0 and is separate from Category.ID; nothing here keeps the two related.
        /// </summary>
        int m_MID = 0;
        string m_FirstValue = string.Empty;
        string m_SecondValue = string.Empty;

        string m_CustomID = string.Empty;
        string m_CustomField1 = string.Empty;

        public Mapping()
        {
            // This keeps Category non-null on a constructed Mapping. Setting it to null, or a
            // payload read by DataContractSerializer without it, can still leave it null.
            m_Category = new Category();
        }

        [DataMember()]
        public int MID
        {

            get { return m_MID; }
            set { m_MID = value; }
        }
        [DataMember()]
        public Category Category
        {

            get { return m_Category; }
            set { m_Category = value; }

        }
        [DataMember()]
        public string FirstValue
        {

            get { return m_FirstValue; }
            set { m_FirstValue = value; }

        }
        [DataMember()]
        public string SecondValue
        {

            get { return m_SecondValue; }
            set { m_SecondValue = value; }

        }


        [DataMember()]
        public string CustomID
        {

            get { return m_CustomID; }
            set { m_CustomID = value; }

        }
        [DataMember()]
        public string CustomField1
        {

            get { return m_CustomField1; }
            set { m_CustomField1 = value; }

        }
    }
}
