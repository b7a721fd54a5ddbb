namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The code categories (CODE.CATEGORY) that the test copy of the employee master (PayrollSetup/Test_N_EMSDetails)
    /// loads its lists from; written from its calls, each member standing for the category code that
    /// N_EMSDetails binds the same list from.
    /// </summary>
    public enum CodeType
    {
        TitleCode,
        MaritalStatusCode,
        RaceCode,
        ReligionCode,
        NationalityCode,
        EducationCode,
        BloodtypeCode,
        COBCode,
        CitizenshipCode,
        SpokenCode,
        WrittenCode,
        HobbyCode
    }

    public static class CodeTypeExtensions
    {
        /// <summary>The category code of the code type.</summary>
        public static string GetEnumToString(this CodeType codeType)
        {
            switch (codeType)
            {
                case CodeType.TitleCode: return "SEX";
                case CodeType.MaritalStatusCode: return "MAS";
                case CodeType.RaceCode: return "RAC";
                case CodeType.ReligionCode: return "REL";
                case CodeType.NationalityCode: return "NAT";
                case CodeType.EducationCode: return "EDU";
                case CodeType.BloodtypeCode: return "BLT";
                case CodeType.COBCode: return "COB";
                case CodeType.CitizenshipCode: return "CTY";
                case CodeType.SpokenCode: return "LAN";
                case CodeType.WrittenCode: return "WRI";
                default: return "HOB";
            }
        }
    }

    /// <summary>
    /// The active flag (CODE.IsActive) a code list is loaded with, as Test_N_EMSDetails names it.
    /// </summary>
    public static class eDropDownList
    {
        public enum ActiveStatus
        {
            Inactive = 0,
            Active = 1
        }
    }
}
