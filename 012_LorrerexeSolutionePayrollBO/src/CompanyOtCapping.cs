/*
 * Holds one company's overtime capping record: an ID, a Company_Code, a double Value, and who
 * created and changed it and when. Every member is optional and omitted when it holds the default
 * value. Both timestamps are set from DateTime.Now when the object is constructed.
 */
using System;
using System.Runtime.Serialization; 
 
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CompanyOtCapping
    {
        private int _id = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _company_code = string.Empty;

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Company_Code
        {
            get { return _company_code; }
            set {_company_code = value;}
        }

        /// <summary>
        /// Value is a double. A value of 0 is not serialized, so a receiver reading a message
        /// without Value gets 0.
        /// </summary>
        private double _value = 0;

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public double Value
        {
            get { return _value; }
            set {_value = value;}
        }

        private string _created_by = string.Empty;

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string CreatedBy
        {
            get { return _created_by; }
            set {_created_by = value;}
        }

        /// <summary>
        /// The creation time is taken from the local clock when the object is built, so it is never
        /// the default and is always written. On deserialization the initializer does not run, so a
        /// message without CreatedDate yields DateTime.MinValue rather than the current time.
        /// </summary>
        private DateTime _created_date = DateTime.Now;

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime CreatedDate
        {
            get { return _created_date; }
            set {_created_date = value;}
        }

        private string _changed_by = string.Empty;

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string ChangedBy
        {
            get { return _changed_by; }
            set {_changed_by = value;}
        }

        /// <summary>
        /// ChangedDate is filled the same way at construction. It only reflects an actual change if
        /// a caller overwrites it.
        /// </summary>
        private DateTime _changed_date = DateTime.Now;

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime ChangedDate
        {
            get { return _changed_date; }
            set {_changed_date = value;}
        }
    }
}
