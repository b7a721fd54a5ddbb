/*
 * Names four string keys, and each const value is spelled exactly like its name.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    public static class ConstantVariables
    {
        public const string IncomeTaxReferenceNumber = "IncomeTaxReferenceNumber";
        public const string FORM_E = "FORM_E";
        public const string OldIC = "OldIC";
        public const string EForm = "EForm";
    }
}
