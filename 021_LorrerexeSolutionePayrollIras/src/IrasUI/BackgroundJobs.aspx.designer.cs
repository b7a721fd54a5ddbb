using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class BackgroundJobs
    {
        protected HtmlForm form1;
        protected GridView gvJobs;
        protected Button btnRefresh;
    }
}
