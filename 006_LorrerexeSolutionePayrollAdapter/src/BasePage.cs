using System.Web.UI;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Base of the ePayroll pages and of the adapters that run inside a page request
    /// (PayrollRunAdapter): a WebForms page.
    /// </summary>
    public partial class BasePage : Page
    {
    }
}
