/*
 * On every load, the master page clears the stored assessment-year success flag. It then uses the
 * "IR21.APPENDIX" session value to decide which tabs appear.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASMasterPage : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Returns the session value as text, or empty when it is missing or blank.
        /// </summary>
        private string IsIr21Appendix
        {
            get
            {
                if (this.Session["IR21.APPENDIX"] != null)
                {
                    if (this.Session["IR21.APPENDIX"].ToString() != string.Empty)
                        return this.Session["IR21.APPENDIX"].ToString();
                }

                return string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;

            // Only the exact value "1" shows tab0 and hides tab1, tab5 and tab6; any other value
            // just hides tab0.
            if (IsIr21Appendix == "1")
            {
                //hide ir8s, ir21 and excess report tabs
                tab5.Visible = false;
                tab6.Visible = false;
                //display Appendix8A/B tab
                tab0.Visible = true; 
                //hide update IRAS tab
                tab1.Visible = false;
            }
            else
                tab0.Visible = false;
        }


    }
}
