using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using FlexCel.Core;
using FlexCel.Report;
using ObjectLayer;
using FlexCel.AspNet;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class MessageDialog : System.Web.UI.Page
    {
    } // public partial class MessageDialog : System.Web.UI.Page
} // namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
