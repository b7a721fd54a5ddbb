/*
 * Gathers the string codes that callers select by. Each one is a const whose value matches its own
 * name in every case except one.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Because these are const, their values are copied into each assembly that uses them when that
    /// assembly is built. Changing a value here has no effect on a caller until that caller is
    /// rebuilt.
    /// </summary>
    public static class BankCodes
    {
        /// <summary>
        /// Every value in this class matches its constant's name except JPMORGAN. A stored code can
        /// therefore usually be read straight back as the constant of the same name.
        /// </summary>
        public const string MAYBANK = "MAYBANK";
        /// <summary>
        /// Codes that share a stem, such as MBB, MBBZ, MBBL, MBBS and MBB2S, are separate values.
        /// An exact string comparison against MBB matches none of the longer codes, and because C#
        /// string equality is case-sensitive, "mbb" does not match either.
        /// </summary>
        public const string MBB = "MBB";
        public const string MBBZ = "MBBZ";
        public const string HSBCZ = "HSBCZ";
        public const string MBBL = "MBBL";
        public const string MBBS = "MBBS";
        public const string MBB2S = "MBB2S";
        public const string MBBO = "MBBO";
        public const string PBBI = "PBBI";
        public const string ALIB = "ALIB";
        public const string ALBB = "ALBB";
        public const string PBECPWN = "PBECPWN";
        public const string SKN = "SKN";
        public const string MBBRC = "MBBRC";
        public const string MBBRCS = "MBBRCS";
        public const string MBBRCL = "MBBRCL";
        public const string MBBMAS = "MBBMAS";
        public const string EPF06 = "EPF06";
        /// <summary>
        /// EPF has the same string as GenerateTypes.EPF, and EONS and CP39A likewise repeat values
        /// from that class. They are separate constants, so changing one here does not change the
        /// other.
        /// </summary>
        public const string EPF = "EPF";
        public const string RHB = "RHB";
        public const string LTH = "LTH";
        public const string CP39 = "CP39";
        public const string CP39A = "CP39A";
        public const string EONS = "EONS";
        public const string OCBC = "OCBC";
        public const string ICBC = "ICBC";
        /// <summary>
        /// The underscore is part of the value, so "OCBC_ID" and "OCBC" are distinct codes.
        /// </summary>
        public const string OCBC_ID = "OCBC_ID";
        public const string MBBOLD = "MBBOLD";
        public const string DBSI = "DBSI";
        public const string MBIB = "MBIB";
        public const string UOB = "UOB";
        public const string CIMBL = "CIMBL";
        public const string CIMB2S = "CIMB2S";
        public const string CIMB = "CIMB";
        public const string SMBC = "SMBC";
        public const string RHBSMART = "RHBSMART";
        public const string RHBREFLEX = "RHBREFLEX";
        public const string HSBC = "HSBC";
        public const string RHBS = "RHBS";
        public const string RHBX = "RHBX";
        public const string RHBE = "RHBE";
        public const string CIMB2E = "CIMB2E";
        public const string MBBRCE = "MBBRCE";
        public const string SCB_NIC = "SCB_NIC";
        public const string SCB_PAY = "SCB_PAY";
        public const string CIMB_PNE = "CIMB_PNE";
        public const string CIMBZ = "CIMBZ";
        public const string ALLIANS = "ALLIANS";
        public const string ALLIANSZ = "ALLIANSZ";
        public const string ALLIANE = "ALLIANE";
        public const string ALLIANT = "ALLIANT";
        public const string ALLIANL = "ALLIANL";
        public const string ALLIANBZ = "ALLIANBZ";
        public const string CIMBS = "CIMBS";
        public const string HSBCT = "HSBCT";
        public const string HSBCS = "HSBCS";
        public const string HSBCE = "HSBCE";
        public const string HSBCL = "HSBCL";
        public const string MBBSOLD = "MBBSOLD";
        public const string OCBCS = "OCBCS";
        public const string OCBCT = "OCBCT";
        public const string OCBCL = "OCBCL";
        public const string OCBCE = "OCBCE";
        public const string UOB_UIEI = "UOB_UIEI";
        public const string USOI = "USOI";
        public const string USOIE = "USOIE";
        public const string UEPI = "UEPI";
        public const string RHBB = "RHBB";
        public const string RHBBS = "RHBBS";
        public const string RHBBT = "RHBBT";
        public const string RHBBL = "RHBBL";
        public const string RHBBE = "RHBBE";
        public const string MBBRCZ = "MBBRCZ";
        public const string DEUCSV67 = "DEUCSV67";
        public const string DEUCSV8 = "DEUCSV8";
        public const string DEUCSV8VAL = "DEUCSV8VAL";
        public const string HLBB = "HLBB";
        public const string HLBBECF = "HLBBECF";
        public const string HLBBLCF = "HLBBLCF";
        public const string HLBBSCF = "HLBBSCF";
        public const string HLBBEICF = "HLBBEICF";
        public const string HLBBCF = "HLBBCF";
        public const string AFFINMAX = "AFFINMAX";
        public const string AFFN = "AFFN";
        public const string AFIB = "AFIB";
        public const string AMB = "AMB";
        public const string AMBT = "AMBT";
        public const string AMBE = "AMBE";
        public const string AMBS = "AMBS";
        public const string AMBL = "AMBL";
        public const string AMB_NPS = "AMB_NPS";
        public const string AAB = "AAB";
        public const string AABZ = "AABZ";
        public const string AABS = "AABS";
        public const string AABE = "AABE";
        public const string AABL = "AABL";
        public const string AABT = "AABT";
        public const string BOAE = "BOAE";
        public const string BOT = "BOT";
        public const string CITIBANK = "CITIBANK";
        public const string CITIBNK2 = "CITIBNK2";
        public const string HSBCHUB = "HSBCHUB";
        /// <summary>
        /// This is the only constant whose value differs from its name. Lookups must use
        /// "JPMORGAN_TXT", and a stored "JPMORGAN" matches no constant in this class.
        /// </summary>
        public const string JPMORGAN = "JPMORGAN_TXT";
        public const string JPMS = "JPMS";
        public const string JPME = "JPME";
        public const string PBECPBP = "PBECPBP";
        /// <summary>
        /// No two constants here share a value, so each code maps back to exactly one name.
        /// </summary>
        public const string PBBT = "PBBT";
    }

}
