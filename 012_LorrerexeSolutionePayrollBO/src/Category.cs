/*
 * Three serializable data holders with no logic. Category and CATEGORY_OBJ each pair an integer ID
 * with several code strings, and CATEGORY_OBJ adds an active marker and a group code. CategoryItem
 * wraps a single string. Every property reads and writes its backing field directly. Every string
 * field starts empty and every ID starts at 0, so no member of a newly built object is null.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class Category
    {
        int m_ID = 0;
        string m_Description = string.Empty;
        string m_Code = string.Empty;
        string m_CodeComplete1 = string.Empty;
        string m_CodeComplete2 = string.Empty;
        

        /// <summary>
        /// The setters accept any value, null included, with no trimming or check. The empty-string
        /// default lasts only until something assigns over it.
        /// </summary>
        [DataMember()]
        public string CodeComplete1
        {
            get { return m_CodeComplete1; }
            set { m_CodeComplete1 = value; }

        }

        [DataMember()]
        public string CodeComplete2
        {
            get { return m_CodeComplete2; }
            set { m_CodeComplete2 = value; }

        }
        [DataMember()]
        public string Code
        {
            get { return m_Code; }
            set { m_Code = value; }

        }

        [DataMember()]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        
        [DataMember()]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
    }

    /// <summary>
    /// CATEGORY_OBJ holds much the same data as Category under upper-case names, with the
    /// description kept as CODEDESC. The two types share no base class, and nothing here converts
    /// one into the other.
    /// </summary>
    [DataContract()]
    public class CATEGORY_OBJ
    {
        private string _CODE = string.Empty;
        private string _CODEDESC = string.Empty;
        private int _ID = 0 ;
        /// <summary>
        /// ISACTIVE is a string, not a bool, so it holds whatever text the caller stores; it starts
        /// empty.
        /// </summary>
        private string _ISACTIVE = string.Empty;
        private string _CODE_COMPLETE1 = string.Empty;
        private string _CODE_COMPLETE2 = string.Empty;
        private string _GROUPCODE = string.Empty;

        [DataMember()]
        public string CODE
        {
            get { return _CODE; }
            set { _CODE = value; }
        }

        [DataMember()]
        public string CODEDESC
        {
            get { return _CODEDESC; }
            set { _CODEDESC = value; }
        }
        [DataMember()]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        [DataMember()]
        public string ISACTIVE
        {
            get { return _ISACTIVE; }
            set { _ISACTIVE = value; }
        }
        [DataMember()]
        public string CODE_COMPLETE1
        {
            get { return _CODE_COMPLETE1; }
            set { _CODE_COMPLETE1 = value; }
        }
        [DataMember()]
        public string CODE_COMPLETE2
        {
            get { return _CODE_COMPLETE2; }
            set { _CODE_COMPLETE2 = value; }
        }
        [DataMember()]
        public string GROUPCODE
        {
            get { return _GROUPCODE; }
            set { _GROUPCODE = value; }
        }

    }

    /// <summary>
    /// CategoryItem serializes one string under the member name Category.
    /// </summary>
    [DataContract()]
    public class CategoryItem
    {

        string _Category = string.Empty;

        [DataMember()]
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }            

        }
    }
}
