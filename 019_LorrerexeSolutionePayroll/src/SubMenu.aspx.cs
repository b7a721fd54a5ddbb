/*
 * Builds a submenu from the left-menu rows whose parent is the node given in the query string, and
 * exposes the default link and theme to the markup. The query string may arrive AES-encrypted. The
 * node ID is whatever follows its last '='.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Managers;
using Lorrerex.WebUtil;
using System.IO;
using System.Data;
using Lorrerex.Misc.Utils;

namespace Lorrerex.eSolution.ePayroll {
  public partial class SubMenu:EPayrollBasePage {
    protected string SHREF {
      get {
        return sHREF;
      }
      set {
        sHREF = value;
      }
    }

    protected string SDefaultMenu {
      get {
        return sDefaultMenu;
      }
      set {
        sDefaultMenu = value;
      }
    }

    public string STheme {
      get { return _sTheme; }
      set { _sTheme = value; }
    }

    protected void Page_Load(object sender, EventArgs e) {
      var que = Request.QueryString.ToString();
      // Only the lowercase escapes are restored before the Base64 test, so that an encrypted value
      // containing '/' or '=' can be recognised and decrypted.
      que = que.Replace("%2f", "/");
      que = que.Replace("%3d", "=");
      if (que.IsBase64String()) que = que.AesDecrypt();
      var n = que.Split('=').Count();
      // For example, "id=15" gives 15. Text with no '=' is used whole, and a non-numeric value
      // makes Convert.ToInt32 throw.
      string nodeID = que.Split('=')[n - 1];
      DataTable dt = EPayrollSession.LeftMenu;
      DataTable dtUserAccess = EPayrollSession.dtUserAccess;
      var parents = dt.AsEnumerable().Where(myRow => myRow.Field<int>("PARENT_ID") == Convert.ToInt32(nodeID));
      DataTable parentMenu = new DataTable();

      // CopyToDataTable throws on an empty sequence, so the menu is built only when child rows
      // exist.
      if (parents != null && parents.Count() > 0) {
        parentMenu = parents.CopyToDataTable();
        PopulateMenu(parentMenu);
      }

      

      STheme = this.Theme;

      // A TimeSolutionTheme cookie overrides the page theme.
      HttpCookie cookie = Request.Cookies["TimeSolutionTheme"];
      if (cookie != null && !string.IsNullOrEmpty(cookie.Value)) {
        STheme = cookie.Value;
      }
    }

    private void PopulateMenu(DataTable dt) {
      MenuItem leftMenu = new MenuItem();
      string fileName = Path.GetFileName(Request.Url.AbsolutePath);
      int r = 0;
      foreach (DataRow dr in dt.Rows) {
        r++;
        MenuItem menitem = new MenuItem {
          Value = dr["Node_Id"].ToString(),
          Text = dr["Word"].ToString(),
          NavigateUrl = "/" + dr["Control"].ToString(),
          Selected = dr["Control"].ToString().EndsWith(fileName, StringComparison.CurrentCultureIgnoreCase)
        };

        Menu1.Items.Add(menitem);

        // On first load, the first row becomes the default target.
        if (!IsPostBack && r == 1) {//default page bring default control 
          SDefaultMenu = "/" + dr["Control"].ToString();
          SHREF = dr["Control"].ToString();
        }
      }
    }


    private string sDefaultMenu = "";

    private string sHREF="";

    private string _sTheme = "";

  }
}
