/*
 * Describes a report code entry as a WCF data contract: string metadata, an attached Allowance and
 * an ErrMsg text member. The parameterless constructor always creates a fresh Allowance, while the
 * other stores the one it is given, which may be null. No serialization hook touches the
 * Allowance, so its Profile back-reference is left exactly as it was.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ReportCodeMaster
    {
        [DataMember]
        public string CodeType
        {
            get { return m_codetype; }
            set { m_codetype = value; }
        }

        [DataMember]
        public string DataType
        {
            get { return m_datatype; }
            set { m_datatype = value; }
        }

        /// <summary>
        /// IsUsing is a string rather than a bool, so its text is stored as given and is not
        /// checked here.
        /// </summary>
        [DataMember]
        public string IsUsing
        {
            get { return m_isusing; }
            set { m_isusing = value; }
        }

        [DataMember]
        public Allowance Allowance
        {
            get { return m_allowance; }
            set { m_allowance = value; }
        }
        [DataMember]
        public string ID
        {
            get { return m_id; }
            set { m_id = value; }
        }
        [DataMember]
        public string Header
        {
            get { return m_Header; }
            set { m_Header = value; }
        }
        [DataMember]
        public string TableName
        {
            get { return m_TableName; }
            set { m_TableName = value; }
        }
        private Allowance m_allowance;
        /// <summary>
        /// A new Allowance is built with no argument, so it has no profile attached.
        /// </summary>
        public ReportCodeMaster()
        {
            m_allowance = new Allowance();
        }

        /// <summary>
        /// The passed Allowance is shared by reference, not copied, so later changes made through
        /// either holder are seen by both.
        /// </summary>
        public ReportCodeMaster(Allowance allowance)
        {
            m_allowance = allowance;
        }
        /// <summary>
        /// The string defaults apply only when a constructor runs, and the Allowance is created
        /// only in a constructor, so a deserialized entry with no Allowance member holds null.
        /// </summary>
        private string m_codetype = string.Empty;
        private string m_datatype = string.Empty;
        private string m_isusing = string.Empty;
        private string m_id = string.Empty;
        private string m_Header = string.Empty;
        private string m_TableName = string.Empty;
        private string _ErrMsg = string.Empty;
        [DataMember]
        public string ErrMsg
        {
            get { return _ErrMsg; }
            set { _ErrMsg = value; }
        }
    }
  }
