/*
 * Holds one code entry, an integer ID plus code, description, category and message strings, as a
 * serializable data contract. Each property passes straight through to its backing field with no
 * checks.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer
{
    [DataContract()]
    public class Code
    {
        private int id;
        private string code = string.Empty;
        private string desc = string.Empty;
        private string category = string.Empty;
        private string apy_msg = string.Empty;
        
        [DataMember()]
        public int ID
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// This value is serialized under the property name KETCode, not the field name code, so
        /// renaming this property changes the contract that callers see.
        /// </summary>
        [DataMember()]
        public string KETCode
        {
            get { return code; }
            set { code = value; }
        }        
        [DataMember()]
        public string DESC
        {
            get { return desc; }
            set { desc = value; }            
        }
        [DataMember()]
        public string CATEGORY 
        {
            get { return category; }
            set { category = value; }
        }
        [DataMember()]
        public string APY_MSG
        {
            get { return apy_msg; }
            set { apy_msg = value; }
        }
    }
}
