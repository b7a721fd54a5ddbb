/*
 * Carries search criteria across a data contract as three strings, each empty by default, with no
 * logic beyond plain getters and setters.
 */
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Search    
    {
         private string m_SearchType=string.Empty;
         private string m_SearchParam=string.Empty;
         /// <summary>
         /// Kept as text, not a bool, so callers must agree on the string values; an unset value is
         /// the empty string.
         /// </summary>
         private string m_isExcludeResignedStaff = string.Empty;
        public Search()
        {

        }

         [DataMember]
         public string SearchType
         {
             get
             {
                 return m_SearchType;
             }
             set
             {
                 m_SearchType = value;
             }
         }

         [DataMember]
         public string SearchParam
         {
             get
             {
                 return m_SearchParam;
             }
             set
             {
                 m_SearchParam = value;
             }
         }
         /// <summary>
         /// The lowercase first letter is kept as written, and with no Name on DataMember that
         /// exact casing is the serialized member name.
         /// </summary>
         [DataMember]
         public string isExcludeResignedStaff
         {
             get
             {
                 return m_isExcludeResignedStaff;
             }
             set
             {
                 m_isExcludeResignedStaff = value;
             }
         }
    }
}
