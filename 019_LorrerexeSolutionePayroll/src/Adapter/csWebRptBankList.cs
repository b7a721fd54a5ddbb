/*
 * Declares a class with no fields or methods beyond an empty parameterless constructor, so its
 * instances carry no state.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class csWebRptBankList
    {
        public csWebRptBankList()
        {
        }
    }
}
