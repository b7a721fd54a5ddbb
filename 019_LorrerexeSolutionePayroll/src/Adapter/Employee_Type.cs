namespace Lorrerex.eSolution.ePayroll.Class
{
    /// <summary>
    /// The LORREVEX employment types (EMPLOYMT.EMPLOYMENT_TYPE codes) that the employee setup wizard
    /// (PayrollSetup/EmsSetupWizard) groups by name; written from its calls, which use each member's name.
    /// </summary>
    public enum Employee_Type
    {
        HRCA,
        HRCO,
        HRFM,
        HRGE,
        HRIC,
        HRNC,
        HRRT,
        MRGE,
        MRPE,
        MRRT,
        SATM
    }
}
