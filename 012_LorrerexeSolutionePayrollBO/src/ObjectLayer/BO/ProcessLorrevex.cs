/*
 * Describes one processing step as three text values: a sequence, a logic name and a description.
 * The DataContract and DataMember attributes expose all three to data-contract serialization.
 */
using System.Runtime.Serialization;

namespace ObjectLayer.BO
{
    [DataContract]
    public class ProcessLorrevex
    {
        /// <summary>
        /// These empty-string defaults apply only when the constructor builds the object.
        /// Deserialization skips initializers, so a member missing from the data stays null.
        /// </summary>
        private string _sequence = string.Empty;
        private string _logicName = string.Empty;
        private string _logicDescription = string.Empty;

        /// <summary>
        /// Stored as text like ProcessLorrevexDetails.Sequence, so numeric ordering needs parsing.
        /// </summary>
        [DataMember]
        public string Sequence
        {
            get { return _sequence; }
            set { _sequence = value; }
        }

        [DataMember]
        public string LogicName
        {
            get { return _logicName; }
            set { _logicName = value; }
        }

        [DataMember]
        public string LogicDescription
        {
            get { return _logicDescription; }
            set { _logicDescription = value; }
        }
    }


}
