/*
 * Master page for the mapping screens. It turns away requests that lack login and database tokens,
 * and shows or hides the mapping and cancel buttons based on the user's access rows. It passes its
 * Save and Cancel clicks on to the content page, which subscribes to the two events and may set
 * PageClick before the first load to hide the buttons. After each passed-on click, a startup
 * script clears the browser-side dirty flag.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll {
  public partial class MappingMaster:MasterPage {
    /// <summary>
    /// Raised with this master page as sender, so the content page does the actual save.
    /// </summary>
    public event EventHandler MasterSaveButton_Click;
    public event EventHandler MasterCancelButton_Click;
    public string PageClick = string.Empty;

    protected void Page_Load(object sender, EventArgs e) {
      if (Session["LoginToken"] == null || Session["DbToken"] == null)
        Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
      if (!IsPostBack) {
        UserAccess();
      }
    }

    protected void btnSave_Click(object sender, EventArgs e) {
      if (MasterSaveButton_Click != null)
        MasterSaveButton_Click(this, EventArgs.Empty);

      SetDirtyOff();
    }

    protected void btnCancel_Click(object sender, EventArgs e) {
      if (MasterCancelButton_Click != null)
        MasterCancelButton_Click(this, EventArgs.Empty);

      SetDirtyOff();
    }

    private void UserAccess() {
      DataTable dtUserAccess = null;

      if (Session["EPayrollToken"] != null) {
        dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

        DataView dv = new DataView(dtUserAccess);
        // Only the access row for this node decides edit rights. With no matching row, the buttons
        // keep the visibility set in markup.
        dv.RowFilter = "NODE_ID = '2042'";

        if (dv != null && dv.Count > 0) {
          if (dv[0]["ALLOW_EDIT"].ToString() == "T") {
            btnMapping.Visible = true;
            btnCancel.Visible = true;
          } else {
            btnMapping.Visible = false;
            btnCancel.Visible = false;
          }
        }

        if (PageClick == "D") {
          btnMapping.Visible = false;
          btnCancel.Visible = false;
          divMaster.Visible = false;
        }
      }
    }

    /// <summary>
    /// To set the dirty off
    /// </summary>
    public void SetDirtyOff() {
      string script = "";
      script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
      script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";

      ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", script, true);
    }
  }
}
