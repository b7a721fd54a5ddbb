using System.Web.UI.WebControls;
using Lorrerex.Solution.PaySlip;
using Lorrerex.Solution.Web.Misc;
using Lorrerex.Solution.PaySlip.Web.Base;
using Lorrerex.Solution.PaySlip.Web.Base.m;

namespace Lorrerex.Solution.PaySlip.Web.m
{
    /// <summary>
    /// The page's controls are BaseView's fields, which its code fills and reads (a second declaration
    /// here would hide them and leave BaseView's null).
    /// </summary>
    public class View : BaseView
    {
    }
}
