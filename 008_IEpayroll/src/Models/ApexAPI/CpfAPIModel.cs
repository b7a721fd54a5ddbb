/*
 * Carries one submission request for an API as six string properties: csn, submitter NRIC,
 * submission file name, payment mode, deduction date and submission file. Each property is backed
 * by a private field and marked as a data member for serialization. The class holds no logic of
 * its own; callers fill the properties and a serializer reads them.
 */
#region Using Directives
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using IEpayroll.Interface.ApexAPI.Models;
#endregion
namespace IEpayroll.Models.ApexAPI
{
    public class CpfAPIModel : ICpfAPIModel
    {
        #region Constructors
        /// <summary>
        /// Construct an instance of the CpfAPIModel
        /// </summary>
        public CpfAPIModel()
        {
        }
        #endregion
        #region Implementation of IModel
        /// <summary>
        /// Every backing field starts as string.Empty, so a property that was never assigned reads
        /// as an empty string rather than null; the setter still accepts null.
        /// </summary>
        private string _csn = string.Empty;
        /// <summary>
        /// Gets or sets a value of the Model
        /// </summary>
        [DataMember()]
        public string csn
        {
            get { return _csn; }
            set { _csn = value; }
        }

        private string _submitterNric = string.Empty;
        [DataMember()]
        public string submitterNric
        {
            get { return _submitterNric; }
            set { _submitterNric = value; }
        }

        private string _submissionFileName = string.Empty;
        [DataMember()]
        public string submissionFileName
        {
            get { return _submissionFileName; }
            set { _submissionFileName = value; }
        }

        private string _paymentMode = string.Empty;
        [DataMember()]
        public string paymentMode
        {
            get { return _paymentMode; }
            set { _paymentMode = value; }
        }

        private string _deductionDate = string.Empty;
        [DataMember()]
        public string deductionDate
        {
            get { return _deductionDate; }
            set { _deductionDate = value; }
        }

        /// <summary>
        /// Like the other values, the submission file is kept as plain text, with no length or
        /// format check here.
        /// </summary>
        private string _submissionFile = string.Empty;
        [DataMember()]
        public string submissionFile
        {
            get { return _submissionFile; }
            set { _submissionFile = value; }
        }
        #endregion
    }
}
