using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class FreeField
    {
        [DataMember]
        public string Caption { get; set; } = string.Empty;

        [DataMember]
        public string CTlfield { get; set; } = string.Empty;

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public double Line { get; set; }

        /// <summary>
        /// The name of the Caption property, as the free-field audit lists the properties it compares.
        /// </summary>
        public const string PropertyCaption = "Caption";
    }
}
