/*
 * Holds one allowance record as three strings (code, year and description), exposed as DataMember
 * properties so a DataContractSerializer writes them under the property names Allow_Code, Year and
 * DESC.
 */
using System.Data.SqlClient;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer
{
    [DataContract()]
    public class Allowance
    {
       private string allow_code=string.Empty;
        private string year =string.Empty;
        private string desc =string.Empty;
         [DataMember()]
        public string Allow_Code
        {
            get { return allow_code; }
            set { allow_code = value; }
        }	 
         [DataMember()]
        public string Year
        {
            get {return year;}
            set {year=value;}
        }
         [DataMember()]
        public string  DESC
        {
            get { return desc; }
            set { desc = value; }
        }	
    }
}
