namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Core;

    public partial class IconMenu_ManagementReport
    {
    }
}
