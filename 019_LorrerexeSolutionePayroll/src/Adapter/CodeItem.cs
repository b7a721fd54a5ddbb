using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// A CODE table row as the code setup control edits it: the code and description of
    /// CodeProfileItem within its category. Written from its callers (CodeSetup, EmployeeAdapter).
    /// </summary>
    public class CodeItem : CodeProfileItem
    {
        protected string sCategory;
        public string Category
        {
            get { return sCategory; }
            set { sCategory = value; }
        }
    }
}
