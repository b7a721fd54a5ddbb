using System.Web.UI.WebControls;
using Lorrerex.Solution.PaySlip;
using Lorrerex.Solution.Web.Misc;
using Lorrerex.Solution.PaySlip.Web.Base;
using Lorrerex.Solution.PaySlip.Web.Base.m;

namespace Lorrerex.Solution.PaySlip.Web.m
{
    public class View : BaseView
    {
        protected HiddenField hidId;
        protected Button btnAction;
        protected Label lblPassword;
        protected TextBox txtPassword;
        protected Label lblPeriod;
        protected DropDownList ddlYear;
        protected DropDownList ddlPeriod;
        protected Label lblType;
        protected DropDownList ddlType;
    }
}
