using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using System.Web;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Render;
using Lorrerex.Solution.Shared.Utils;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class CommonPage : EPayrollBasePage
    {
  
    }
}
