/*
 * Carries a flat set of payroll profile defaults and parameters as a WCF data contract, with no
 * child objects and no serialization hooks. Every property is a direct read and write of its
 * backing field, with no checks and no conversion. Strings start as string.Empty and numbers as
 * zero when the object is constructed, but a DataContractSerializer read skips those initializers,
 * so members left out of the payload come back null or zero.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ProfileItem
    {
        /// <summary>
        /// IsXMonth through DefaultPayType use the same names as members of Profile, but nothing in
        /// this class copies values to or from a Profile.
        /// </summary>
        [DataMember]
        public bool IsXMonth
        {
            get { return _IsXMonth; }
            set { _IsXMonth = value; }
        }
        [DataMember]
        public string DefaultTenure
        {
            get { return _DefaultTenure; }
            set { _DefaultTenure = value; }
        }
        [DataMember]
        public string DefaultCompany
        {
            get { return _DefaultCompany; }
            set { _DefaultCompany = value; }
        }
        [DataMember]
        public string DefaultSemiMonth
        {
            get { return _DefaultSemiMonth; }
            set { _DefaultSemiMonth = value; }
        }
        [DataMember]
        public string ShiftWorker
        {
            get { return _ShiftWorker; }
            set { _ShiftWorker = value; }
        }
        [DataMember]
        public string DefaultPayType
        {
            get { return _DefaultPayType; }
            set { _DefaultPayType = value; }
        }
        [DataMember]
        public string MvcMethod
        {
            get { return _MvcMethod; }
            set { _MvcMethod = value; }
        }
        [DataMember]
        public string Mvc
        {
            get { return _Mvc; }
            set { _Mvc = value; }
        }
        /// <summary>
        /// BonusFactor, RetiredAge and HiredAge are decimal, so values such as 0.1 are kept
        /// exactly, while ProbationPeriod is held as free text rather than a number.
        /// </summary>
        [DataMember]
        public decimal BonusFactor
        {
            get { return _BonusFactor; }
            set { _BonusFactor = value; }
        }
        [DataMember]
        public decimal RetiredAge
        {
            get { return _RetiredAge; }
            set { _RetiredAge = value; }
        }
        [DataMember]
        public string ProbationPeriod
        {
            get { return _ProbationPeriod; }
            set { _ProbationPeriod = value; }
        }
        [DataMember]
        public decimal HiredAge
        {
            get { return _HiredAge; }
            set { _HiredAge = value; }
        }
        /// <summary>
        /// The three Jamsos values are double, so a value such as 0.1 is stored as the nearest
        /// binary fraction and sums of them can drift slightly from decimal arithmetic.
        /// </summary>
        [DataMember]
        public double JamsosEE
        {
            get { return _JamsosEE; }
            set { _JamsosEE = value; }
        }
        [DataMember]
        public double JamsosER
        {
            get { return _JamsosER; }
            set { _JamsosER = value; }
        }
        [DataMember]
        public double JamsosIT
        {
            get { return _JamsosIT; }
            set { _JamsosIT = value; }
        }

        [DataMember]
        public string CpfReferenceNo
        {
            get { return _CpfReferenceNo; }
            set { _CpfReferenceNo = value; }
        }
        /// <summary>
        /// Each initializer runs only when a constructor runs; under a DataContractSerializer read,
        /// an omitted string member is null rather than empty.
        /// </summary>
        private bool _IsXMonth = false;
        private string _DefaultTenure = string.Empty;
        private string _DefaultCompany = string.Empty;
        private string _DefaultSemiMonth = string.Empty;
        private string _ShiftWorker = string.Empty;
        private string _DefaultPayType = string.Empty;
        private string _MvcMethod = string.Empty;
        private string _Mvc = string.Empty;
        private decimal _BonusFactor = decimal.Zero;
        private decimal _RetiredAge = decimal.Zero;
        private string _ProbationPeriod = string.Empty;
        private decimal _HiredAge = decimal.Zero;
        private double _JamsosEE = 0;
        private double _JamsosER = 0;
        private double _JamsosIT = 0; 
        private string _CpfReferenceNo = string.Empty;          
    }
}
