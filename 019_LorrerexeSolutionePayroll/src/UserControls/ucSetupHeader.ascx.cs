/*
 * Declares postback handlers for add, search, show-all, page-size, paging and save or cancel
 * controls. Every one, including Page_Load, has an empty body, so none of them changes state or
 * data on postback.
 */
using System;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using System.Web.UI.HtmlControls;

using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.Engine.Leave;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.ePayroll;


namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public partial class ucSetupHeader : System.Web.UI.UserControl
    {
        
        
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        protected void txtSmartSearch_TextChanged(object sender, EventArgs e)
        {

        }

        protected void btnNormalSearch_Click(object sender, EventArgs e)
        {

        }

        protected void btnShowAll_Click(object sender, EventArgs e)
        {

        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The CommandEventArgs signature lets one method serve as the Command handler for several
        /// buttons, which it could tell apart by CommandName or CommandArgument.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {

        }

        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {

        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {

        }

        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {

        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {

        }

        
    }
}
