using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The label printing wizard's (WebLabelWizard) template list, written from its call: the page looks each
    /// chosen template up in LBLWIZSETUP by TEMP_NAME, so the list holds the TEMP_NAMEs as text and value.
    /// </summary>
    public class csWebLabelWizard
    {
        public static void FillInDropDown(DropDownList ddl)
        {
            DbToken token = csReportFlex.GetDataConnToken();
            DataTable dt = csReportFlex.FillDataSetForReport(token, "SELECT DISTINCT RTRIM(TEMP_NAME) TEMP_NAME FROM LBLWIZSETUP ORDER BY RTRIM(TEMP_NAME)", "DDLTemplate");
            ddl.Items.Clear();
            if (dt == null)
                return;
            foreach (DataRow dr in dt.Rows)
            {
                string name = dr["TEMP_NAME"].ToString();
                ddl.Items.Add(new ListItem(name, name));
            }
        }
    }
}
