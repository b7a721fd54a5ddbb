/*
 * Holds a single record of ten values: EMP_NO, TYPE, LEAVE_SCHEME, BENEFIT_SCHEME, their OLD_
 * counterparts, two effective dates, the int FK_LV and ACTION_CODE. It is a DataContract type
 * whose public properties read and write private fields without checks. On construction, strings
 * start as string.Empty, dates as DateTime.MinValue and FK_LV as 0.
 */
using System;
using System.Runtime.Serialization;
using Lorrerex.eSolution.Class;
namespace Lorrerex.eSolution.ePayroll.BO
{
    #region "LEV_BEF_SCHEME"
    /// <summary>
    /// Summary description for LEV_BEF_SCHEME.
    /// </summary>
    [DataContract]
    public class LEV_BEF_SCHEME
    {
        #region "Private Member"
        private string _EMP_NO = string.Empty;
        private string _TYPE = string.Empty;
        private string _LEAVE_SCHEME = string.Empty;
        private string _BENEFIT_SCHEME = string.Empty;
        /// <summary>
        /// LV_EFF_DATE and BF_EFF_DATE are set separately, so either can change without the other.
        /// DateTime.MinValue marks a date that was never assigned.
        /// </summary>
        private DateTime _LV_EFF_DATE = DateTime.MinValue;
        private DateTime _BF_EFF_DATE = DateTime.MinValue;
        /// <summary>
        /// OLD_LV_SCHEME and OLD_BF_SCHEME are not filled when LEAVE_SCHEME or BENEFIT_SCHEME
        /// change. The earlier value must be copied in before it is overwritten.
        /// </summary>
        private string _OLD_LV_SCHEME = string.Empty;
        private string _OLD_BF_SCHEME = string.Empty;
        /// <summary>
        /// FK_LV starts at 0 and is not checked against anything in this class.
        /// </summary>
        private int _FK_LV = 0;
        private string _ACTION_CODE = string.Empty;
        #endregion

        #region "Public Property"
        [DataMember]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }
        [DataMember]
        public string TYPE
        {
            get { return _TYPE; }
            set { _TYPE = value; }
        }
        [DataMember]
        public string LEAVE_SCHEME
        {
            get { return _LEAVE_SCHEME; }
            set { _LEAVE_SCHEME = value; }
        }
        [DataMember]
        public string BENEFIT_SCHEME
        {
            get { return _BENEFIT_SCHEME; }
            set { _BENEFIT_SCHEME = value; }
        }
        [DataMember]
        public DateTime LV_EFF_DATE
        {
            get { return _LV_EFF_DATE; }
            set { _LV_EFF_DATE = value; }
        }
        [DataMember]
        public DateTime BF_EFF_DATE
        {
            get { return _BF_EFF_DATE; }
            set { _BF_EFF_DATE = value; }
        }
        [DataMember]
        public string OLD_LV_SCHEME
        {
            get { return _OLD_LV_SCHEME; }
            set { _OLD_LV_SCHEME = value; }
        }
        [DataMember]
        public string OLD_BF_SCHEME
        {
            get { return _OLD_BF_SCHEME; }
            set { _OLD_BF_SCHEME = value; }
        }
        [DataMember]
        public int FK_LV
        {
            get { return _FK_LV; }
            set { _FK_LV = value; }
        }
        [DataMember]
        public string ACTION_CODE
        {
            get { return _ACTION_CODE; }
            set { _ACTION_CODE = value; }
        }
        #endregion
    }
    #endregion
}
