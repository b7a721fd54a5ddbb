/*
 * Carries one free-field value for an employee as a WCF data contract: EmpNo, a FreeFieldID, and a
 * description, indicator, number, date and code. The class only stores these values. Every member
 * is optional and omitted when it holds the default value.
 */
using System;
using System.Runtime.Serialization;
using System.Transactions;
using System.Data.SqlClient;
using Lorrerex.Function;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmpFreeField
    {
        /// <summary>
        /// The string fields start as null, so an unset one is omitted from serialized output. It
        /// reads back as null, not as an empty string.
        /// </summary>
        private string _EmpNo = null;
        private int _FreeFieldID = 0;
        private string _FFDesc = null;
        private string _FFIndicator = null;
        private double _FFNumeric = 0;
        /// <summary>
        /// _FFDate has no initializer and starts as DateTime.MinValue, the DateTime default. An
        /// unset date is therefore never written, and a receiver cannot tell it from an explicit
        /// MinValue.
        /// </summary>
        private DateTime _FFDate;
        private string _FFCode = null;

        /// <summary>
        /// _CtlField also starts as null and is serialized only once a caller sets it to a non-null
        /// value.
        /// </summary>
        private string _CtlField;

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string CtlField
        {
            get { return _CtlField; }
            set { _CtlField = value; }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string EmpNo
        {
            get { return _EmpNo; }
            set { _EmpNo = value; }
        }
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public int FreeFieldID
        {
            get { return _FreeFieldID; }
            set { _FreeFieldID = value; }
        }
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string FFDesc
        {
            get { return _FFDesc; }
            set { _FFDesc = value; }
        }
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string FFIndicator
        {
            get { return _FFIndicator; }
            set { _FFIndicator = value; }
        }
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public double FFNumeric
        {
            get { return _FFNumeric; }
            set { _FFNumeric = value; }
        }
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime FFDate
        {
            get { return _FFDate; }
            set { _FFDate = value; }
        }
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string FFCode
        {
            get { return _FFCode; }
            set { _FFCode = value; }
        }
    }
}
