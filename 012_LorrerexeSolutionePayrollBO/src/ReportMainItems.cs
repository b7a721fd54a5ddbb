/*
 * Holds an int id and a string name as a WCF data contract. DataMember sits on the private fields,
 * so the serialized names are _ReportId and _ReportName rather than the property names.
 */
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
    // Area Custom Rpt
    [DataContract]
    public class ReportMainItems
    {
        [DataMember]
        private int _ReportId;
        [DataMember]
        private string _ReportName;

        public int ReportId
        {
            get
            { return _ReportId; }
            set
            { _ReportId = value; }
        }
        public string ReportName
        {
            get
            { return _ReportName; }
            set
            { _ReportName = value; }
        }
       
    }
}
