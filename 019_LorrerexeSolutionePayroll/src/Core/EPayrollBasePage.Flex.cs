using System;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The FlexCel report pages' members of the base page.
    /// </summary>
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// A named value the report pages hand to the report (a header text such as the company
        /// name, the period or the user): the report's variable of that name shows it.
        /// </summary>
        public class VariableClass
        {
            public string variableName { get; set; }
            public string variable { get; set; }
        }

        /// <summary>
        /// The names of the tables the report service hands back (ReportBAL names its template
        /// header table Header).
        /// </summary>
        public enum ReportTable
        {
            Header
        }

        /// <summary>
        /// The signed-in user's token (the sign-in leaves it in the session); null without a sign-in.
        /// </summary>
        protected Lorrerex.Solution.Shared.Tokens.SignInToken SignInToken
        {
            get { return Session["SignInToken"] as Lorrerex.Solution.Shared.Tokens.SignInToken; }
        }
    }
}
