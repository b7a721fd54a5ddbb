/*
 * Code-behind for the IRAS API report page, declaring its labels, radio list and form controls. On
 * each load it clears one session value so later reads of that key start empty.
 */
using Aspose.Cells;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.IrasApiService;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public class IRAS_API_REPORT : EPayrollBasePage
    {
        protected HtmlForm form1;
        protected Label lblIrasYear;
        protected Label Label3;
        protected Label lblAssementYear;
        protected Label Label4;
        protected Label lblCompanyName;
        protected Label lableUserID;
        protected Label lblUserID;
        protected Label lblCompany_Select;
        protected Label lblCompany;
        protected Label lblQuery_Selection;
        protected Label lblQuerySelection;
        protected HtmlGenericControl legnedEntry;
        protected RadioButtonList rdoControlType;
        protected Label lblTotalCount;

        protected void Page_Load(object sender, EventArgs e)
        {
            // There is no postback check, so this runs on every request, including postbacks. Any
            // read of this key after a load returns null until other code sets it again.
            this.Session["success_year_off_assessment"] = null;
        }
    }
}
