using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class CancellationAPI
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected HtmlGenericControl divGrid;
        protected GridView gvSubmitted;
        protected HtmlGenericControl legnedEntry;
        protected Button btnSave;
        protected Button btnFirstNPO;
        protected Button btnPreviousNPO;
        protected DropDownList ddlNextPageNo;
        protected Label lblPageCount;
        protected Button btnNextNPO;
        protected Button btnLastNPO;
        protected TextBox txtSearch;
        protected Button btnSearch;
        protected GridView gvDetails;
    }
}
