/*
 * Gives this project's namespace a SolutionProcess adding nothing to its inherited base.
 */
using System.Web;
using Lorrerex.Solution.Web.Misc;
using System.Web.UI.WebControls;
using System.Web.UI;
using Lorrerex.Solution.PaySlip;

namespace Lorrerex.Solution.PaySlip.Web.Core
{
    public class SolutionProcess : Lorrerex.Solution.PaySlip.Web.Base.Core.SolutionProcess
    {
    }
}
