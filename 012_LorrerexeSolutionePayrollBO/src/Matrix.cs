using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Matrix
    {
        [DataMember]
        public Search AxisX { get; set; } = new Search();

        [DataMember]
        public Search AxisY { get; set; } = new Search();

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public GroupProfileMaster GroupProfileMaster { get; set; } = new GroupProfileMaster();

        [DataMember]
        public string Name { get; set; } = string.Empty;

        [DataMember]
        public char Option { get; set; }

        [DataMember]
        public Search RowA { get; set; } = new Search();

        [DataMember]
        public Search RowB { get; set; } = new Search();
    }
}
