/*
 * Bundles five file paths, three text flags, a batch indicator, a fund name and five counts into
 * one object with fifteen get/set properties and no logic. Callers set the values and read them
 * back later. Nothing here checks that a path exists or that a count matches any file.
 */
#region "Namespace"
using Lorrerex.DbUtil;
using System.Data.SqlClient;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class eIncomeTaxItem
    {
        /// <summary>
        /// The five path fields stay null until assigned. Property casing varies: sIR8ABPATH starts
        /// lower-case, while the other path properties start with S.
        /// </summary>
        private string _sIR8APATH;
        private string _sIR8SPATH;
        private string _sAPPENDIX8APATH;
        private string _sIR8ASUPPLEMENTPATH;
        private string _SIR8ABPATH;
        /// <summary>
        /// Despite the b prefix these three fields are strings, not bool. Callers therefore compare
        /// text, and an unset flag is null rather than false.
        /// </summary>
        private string _bISCPFEXCEED;
        private string _bISGENERATEIR8ASUP;
        private string _bISIRASSUBMISSIONTOZERO;
        private string _sBATCHINDICATOR;
        private string _sNAMEOFCPFFUND;
        /// <summary>
        /// The five counts start at 0 and accept any int, including negatives, because the setters
        /// assign without checks.
        /// </summary>
        private int _iTOTALIRASUP;
        private int _iTOTALIR8A;
        private int _iTOTALIR8S;
        private int _iTOTALAP8A;
        private int _iTOTALIR8AB;

        /// <summary>
        /// The constructor is empty, so strings stay null and counts stay 0 until they are set.
        /// </summary>
        public eIncomeTaxItem()
        {

        }

        public string SIR8APATH
        {
            set { _sIR8APATH = value; }
            get { return _sIR8APATH; }
        }

        public string SIR8SPATH
        {
            set { _sIR8SPATH = value; }
            get { return _sIR8SPATH; }
        }

        public string SAPPENDIX8APATH
        {
            set { _sAPPENDIX8APATH = value; }
            get { return _sAPPENDIX8APATH; }
        }

        public string SIR8ASUPPLEMENTPATH
        {
            set { _sIR8ASUPPLEMENTPATH = value; }
            get { return _sIR8ASUPPLEMENTPATH; }
        }

        public string sIR8ABPATH
        {
            set { _SIR8ABPATH = value; }
            get { return _SIR8ABPATH; }
        }


        public string BISCPFEXCEED
        {
            set { _bISCPFEXCEED = value; }
            get { return _bISCPFEXCEED; }
        }


        public string BISGENERATEIR8ASUP
        {
            set { _bISGENERATEIR8ASUP = value; }
            get { return _bISGENERATEIR8ASUP; }
        }


        public string BISIRASSUBMISSIONTOZERO
        {
            set { _bISIRASSUBMISSIONTOZERO = value; }
            get { return _bISIRASSUBMISSIONTOZERO; }
        }

        public string SBATCHINDICATOR
        {
            set { _sBATCHINDICATOR = value; }
            get { return _sBATCHINDICATOR; }
        }

        public string SNAMEOFCPFFUND
        {
            set { _sNAMEOFCPFFUND = value; }
            get { return _sNAMEOFCPFFUND; }
        }


        public int ITOTALIRASUP
        {
            set { _iTOTALIRASUP = value; }
            get { return _iTOTALIRASUP; }
        }

        public int ITOTALIR8A
        {
            set { _iTOTALIR8A = value; }
            get { return _iTOTALIR8A; }
        }

        public int ITOTALIR8S
        {
            set { _iTOTALIR8S = value; }
            get { return _iTOTALIR8S; }
        }


        public int ITOTALAP8A
        {
            set { _iTOTALAP8A = value; }
            get { return _iTOTALAP8A; }
        }

        public int ITOTALIR8AB
        {
            set { _iTOTALIR8AB = value; }
            get { return _iTOTALIR8AB; }
        }
    }
}
