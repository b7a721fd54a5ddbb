/*
 * Carries one file and its context as a serializable object: the raw bytes with name, extension
 * and size, the owning employee and company, a Period, an upload date and an error-message slot.
 * The constructor creates the Period. The auto-properties start null, and the other fields start
 * at their initial values.
 */
using System;
using System.Runtime.Serialization;


namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class EDocument
    {

        private Period _period;
        Boolean _isSolutionPro;

        /// <summary>
        /// new DateTime() is DateTime.MinValue, so UPLOAD_DATE reads as that value until it is set.
        /// </summary>
        private DateTime _UPLOAD_DATE = new DateTime();

        private int _FK_DOC = 0;

        private string _MailMerge = string.Empty;

        public EDocument()
        {
            // This keeps Period from being null on a constructed object. DataContractSerializer
            // skips constructors, though, so a payload that lacks Period leaves it null.
            _period = new Period();
        }

        [DataMember()]
        public Boolean IsSolutionPro
        {
            get { return _isSolutionPro; }
            set { _isSolutionPro = value; }
        }

        [DataMember()]
        public Period Period
        {
            get { return _period; }
            set { _period = value; }
        }

        [DataMember()]
        public string FileName { get; set; }

        [DataMember()]
        public string FileExtension { get; set; }

        /// <summary>
        /// The whole file is held in memory and serialized with the object. filesize is set
        /// separately, and nothing here keeps it equal to FileContent.Length.
        /// </summary>
        [DataMember()]
        public byte[] FileContent { get; set; }

        [DataMember()]
        public string EmpNo { get; set; }

        [DataMember()]
        public string CompanyCode { get; set; }

		[DataMember()]
        public string ErrMsg { get; set; }

        [DataMember()]
        public long filesize { get; set; }

        [DataMember()]
        public int FieldID { get; set; }

        [DataMember()]
        public string DocType { get; set; }

        [DataMember()]
        public DateTime UPLOAD_DATE
        {
            get { return _UPLOAD_DATE; }
            set { _UPLOAD_DATE = value; }
        }

        [DataMember()]
        public string ZipFileName { get; set; }

        [DataMember()]
        public int FK_DOC
        {
            get { return _FK_DOC; }
            set { _FK_DOC = value; }
        }

        [DataMember()]
        public string MailMerge
        {
            get { return _MailMerge; }
            set { _MailMerge = value; }
        }

    }
}
