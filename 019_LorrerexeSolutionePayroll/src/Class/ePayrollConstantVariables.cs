namespace Lorrerex.eSolution.Class
{
    public static class ePayrollConstantVariables
    {
        // Nothing puts a job id in the session, so its key's text is untold: the member's own name.
        public const string jobIdSessionKey = "jobIdSessionKey";
    }
}
