/*
 * Describes one detail row of a processing step as serializable values. It holds an ID, an
 * activity, a logic value, and old and new employment values as text. Sequence and LogicName share
 * names with the members of ProcessLorrevex, so a caller can match rows to a step. The class
 * itself never checks that match.
 */
using System.Runtime.Serialization;

namespace ObjectLayer.BO
{
    [DataContract]
    public class ProcessLorrevexDetails
    {
        /// <summary>
        /// An ID of 0 is also the default, so an unassigned row looks the same as one whose ID
        /// really is 0.
        /// </summary>
        private int _ID = 0;
        private string _Activity = string.Empty;
        private string _Sequence = string.Empty;
        /// <summary>
        /// Before and after employment values are free text, with no type or format enforced.
        /// </summary>
        private string _OldEmployment = string.Empty;
        private string _NewEmployment = string.Empty;
        private string _LogicName = string.Empty;
        private string _LogicValue = string.Empty;

        [DataMember]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [DataMember]
        public string Activity
        {
            get { return _Activity; }
            set { _Activity = value; }
        }

        [DataMember]
        public string Sequence
        {
            get { return _Sequence; }
            set { _Sequence = value; }
        }

        [DataMember]
        public string OldEmployment
        {
            get { return _OldEmployment; }
            set { _OldEmployment = value; }
        }

        [DataMember]
        public string NewEmployment
        {
            get { return _NewEmployment; }
            set { _NewEmployment = value; }
        }

        [DataMember]
        public string LogicName
        {
            get { return _LogicName; }
            set { _LogicName = value; }
        }

        [DataMember]
        public string LogicValue
        {
            get { return _LogicValue; }
            set { _LogicValue = value; }
        }
    }


}
