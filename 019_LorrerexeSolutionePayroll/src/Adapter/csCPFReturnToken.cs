/*
 * Holds seven string values as a plain property bag, each public property reading and writing one
 * private field with no checks or conversion.
 */
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class csCPFReturnToken
    {
        /// <summary>
        /// Every field starts as string.Empty, so a property that is never set reads back as an
        /// empty string rather than null.
        /// </summary>
        private string sAcctType = string.Empty;
        private string sAccNo = string.Empty;
        private string sTblName = string.Empty;
        private string sWebNumAddFWLValue = string.Empty;
        private string sWebNumCommFactorValue = string.Empty;
        private string sWebNumInterestFWLValue = string.Empty;
        private string sWebNumInterestCPFContValue = string.Empty;

        /// <summary>
        /// Does nothing itself; the field initializers above supply the empty defaults.
        /// </summary>
        public csCPFReturnToken()
        {
        }

        public string ssAcctType
        {
            get { return sAcctType; }
            set { sAcctType = value; }
        }

        public string ssAccNo
        {
            get { return sAccNo; }
            set { sAccNo = value; }
        }

        public string ssTblName
        {
            get { return sTblName; }
            set { sTblName = value; }
        }

        /// <summary>
        /// Like the others, this setter stores any string unchanged, null included, and nothing
        /// here parses it.
        /// </summary>
        public string ssWebNumAddFWLValue
        {
            get { return sWebNumAddFWLValue; }
            set { sWebNumAddFWLValue = value; }
        }

        public string ssWebNumCommFactorValue
        {
            get { return sWebNumCommFactorValue; }
            set { sWebNumCommFactorValue = value; }
        }

        public string ssWebNumInterestFWLValue
        {
            get { return sWebNumInterestFWLValue; }
            set { sWebNumInterestFWLValue = value; }
        }

        public string ssWebNumInterestCPFContValue
        {
            get { return sWebNumInterestCPFContValue; }
            set { sWebNumInterestCPFContValue = value; }
        }

    }
}
