/*
 * Holds one detail entry tied to a PHeader and a TCondition. It also carries an integer PDID, an
 * external table name, run and automated flags, a date-input string and three query strings, all
 * serializable. The two constructors differ only in where the PHeader comes from: the
 * parameterless one creates a new PHeader, the other takes one from the caller. Both constructors
 * create a fresh TCondition.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class PDetail
    {
        private PHeader m_PHeader;
        private TCondition m_TCondition;
        int m_PDID = 0;
        string m_PDExternalTableName = string.Empty;
        /// <summary>
        /// PDRun and PDAutomated both start false, and nothing here links one to the other.
        /// </summary>
        Boolean m_PDRun = false;
        Boolean m_PDAutomated = false;
        /// <summary>
        /// The query strings are stored as plain text; nothing in this class builds, checks or runs
        /// them.
        /// </summary>
        string _Xquery = string.Empty;
        string _UQuery = string.Empty;

        string _WageQuery = string.Empty;

        string _DateInput = string.Empty;

        public PDetail()
        {
            m_PHeader = new PHeader();
            m_TCondition = new TCondition();
        }
        /// <summary>
        /// The given PHeader is stored as it is, with no check, in place of a newly created one.
        /// </summary>
        public PDetail(PHeader pheader)
        {
            m_PHeader = pheader;
            m_TCondition = new TCondition();
        }

        [DataMember()]
        public int PDID
        {

            get { return m_PDID; }
            set { m_PDID = value; }

        }

        [DataMember()]
        public string DateInput
        {

            get { return _DateInput; }
            set { _DateInput = value; }

        }

        [DataMember()]
        public string Xquery
        {

            get { return _Xquery; }
            set { _Xquery = value; }

        }
        /// <summary>
        /// Uquery reads and writes _UQuery; the property and the field spell the name differently.
        /// </summary>
        [DataMember()]
        public string Uquery
        {

            get { return _UQuery; }
            set { _UQuery = value; }

        }

        [DataMember()]
        public string Wagequery
        {

            get { return _WageQuery; }
            set { _WageQuery = value; }

        }

        [DataMember()]
        public PHeader PHeader
        {

            get { return m_PHeader; }
            set { m_PHeader = value; }

        }

        [DataMember()]
        public TCondition TCondition
        {

            get { return m_TCondition; }
            set { m_TCondition = value; }

        }

        [DataMember()]
        public string PDExternalTableName
        {
            get { return m_PDExternalTableName; }
            set { m_PDExternalTableName = value; }

        }

        [DataMember()]
        public Boolean PDRun
        {

            get { return m_PDRun; }
            set { m_PDRun = value; }

        }
        [DataMember()]
        public Boolean PDAutomated
        {

            get { return m_PDAutomated; }
            set { m_PDAutomated = value; }

        }

    }
}
