/*
 * Shows the pay item display settings of the session year in a grid with one checkbox per item,
 * and lets the user reload that setup or save the checkbox states. Loading runs through
 * gvPayItemSetup_DataBind, which needs DbConn already opened by its caller. It copies the result
 * into a grid-shaped table kept in view state and binds the grid to that table sorted by pay item.
 * Reload and Save each open the connection, run their adapter call, then rebind the grid from the
 * database.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.OleDb;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.CycleService;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using System.Data.SqlClient;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayItemSetup : EPayrollBasePage
    {
        /// <summary>
        /// A new adapter replaces this one at the start of each load, reload and save.
        /// </summary>
        PayhistoryAdapter adpPayhis = new PayhistoryAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                ViewState["Result"] = null;
                OpenDB();
                gvPayItemSetup_DataBind();
                CloseDB();
            }
        }

        /// <summary>
        /// The grid's source table, kept in view state between postbacks; if it is missing, the
        /// getter reloads it from the database, which also rebinds the grid.
        /// </summary>
        private DataTable TempTable
        {
            get
            {
                if (ViewState["PAYITEM_SETUP_BYYEAR"] == null)
                {
                    OpenDB();
                    gvPayItemSetup_DataBind();
                    CloseDB();
                }
                return (DataTable)ViewState["PAYITEM_SETUP_BYYEAR"];
            }
            set { ViewState["PAYITEM_SETUP_BYYEAR"] = value; }
        }

        /// <summary>
        /// Defaults to false the first time it is read, and stores that default in view state.
        /// </summary>
        private bool IsNewRecord
        {
            get
            {
                if (ViewState["IsNewRecord"] == null)
                    ViewState["IsNewRecord"] = false;
                return (bool)ViewState["IsNewRecord"];
            }
            set
            {
                ViewState["IsNewRecord"] = value;
            }
        }

        private void gvPayItemSetup_DataBind()
        {
            adpPayhis = new PayhistoryAdapter();

            // The year filter is the first four characters of the session period.
            if (!(adpPayhis.PAYITEM_SETUP_BYYEAR_GetAll(ref DbConn, "Result", LoginSession.Period.Substring(0, 4))))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                DataTable rst = DbConn.dbDataSet.Tables["Result"];

                // Stored through TempTable so it survives postbacks; the grid itself is bound to a
                // sorted copy.
                TempTable = CreateTempTableForGridBind(rst);

                // Sort by PAYITEM
                DataView loView = new System.Data.DataView(TempTable);
                // Rows are ordered by PAYITEM, and btnSave reads grid rows and data keys by this
                // same index order.
                loView.Sort = "PAYITEM";
                System.Data.DataTable lo_Table = new DataTable();
                lo_Table = loView.ToTable();

                gvPayItemSetup.DataSource = lo_Table;
                gvPayItemSetup.DataBind();
            }
        }

        private DataTable CreateTempTableForGridBind(DataTable table)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("YEAR", typeof(String));
            dt.Columns.Add("PAYITEM", typeof(String));
            dt.Columns.Add("DESC", typeof(String));
            dt.Columns.Add("DISPLAY", typeof(bool));

            foreach (DataRow dr in table.Rows)
            {
                DataRow drt = dt.NewRow();
                // YEAR comes from the session year, not from the source row.
                drt["YEAR"] = (LoginSession.Year);
                drt["PAYITEM"] = dr["PAYITEM"].ToString();
                drt["DESC"] = dr["DESC"].ToString();
                // DISPLAY is true only when the source text is "true" in any letter case after
                // trimming; any other value, such as "1", gives false.
                drt["DISPLAY"] = (dr["DISPLAY"].ToString().ToUpper().Trim() == "TRUE" ? 1 : 0) == 1;
                dt.Rows.Add(drt);
            }

            return dt;
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            OpenDB();
            DbConn.Timeout = 0;
            adpPayhis = new PayhistoryAdapter();

            bool isValid = true;

            if (isValid)
            {
                if (!(adpPayhis.PAYITEM_SETUP_BYYEAR_Reload(ref DbConn)))
                {
                    MsgBox.ErrPrompt(this.Page, adpPayhis.ErrMsg);
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Reload Successful.");
                    gvPayItemSetup_DataBind();
                }

                CloseDB();
            }
        }

        /// <summary>
        /// Builds an UPDATE on PAYITEM_SETUP_BYYEAR from the column values in parameter and the
        /// match values in condition. On failure it copies the connection's error text to ErrMsg
        /// and returns false.
        /// </summary>
        public Boolean gvPayItemSetup_UpdateTable(ref Lorrerex.DbUtil.DbConnect DbConn,
                                             bool bWithTrans,
                                             Dictionary<string, object> parameter,
                                             Dictionary<string, object> condition)
        {
            string sqlstr = DbConn.PrepareUpdateStatement("PAYITEM_SETUP_BYYEAR", parameter, condition);
            Dictionary<string, object> dicCmdParam = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);
            bool boo = DbConn.ExecuteNonQuery(sqlstr, bWithTrans, dicCmdParam);

            if (!boo)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return boo;
            }

            return boo;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            DbConn.Timeout = 0;
            adpPayhis = new PayhistoryAdapter();

            List<Allowance> list = new List<Allowance>();

            try
            {
                for (int i = 0; i < gvPayItemSetup.Rows.Count; i++)
                {
                    Allowance o = new Allowance();

                    // A checked box becomes Is_Active "1" and an unchecked one "0". Pay code and
                    // description come from the data keys at the same index as the row, so the
                    // grid keys must hold PAYITEM and DESC.
                    CheckBox chkIsActive = (CheckBox)gvPayItemSetup.Rows[i].FindControl("chkIsActive");

                    o.PayCode = gvPayItemSetup.DataKeys[i].Values["PAYITEM"].ToString().Trim();
                    o.Desc = gvPayItemSetup.DataKeys[i].Values["DESC"].ToString().Trim();
                    o.Period.Value = Lorrerex.WebUtil.LoginSession.Period;

                    //check for DISPLAY status assignment Y/N
                    if (chkIsActive.Checked)
                        o.Is_Active = "1";
                    else
                        o.Is_Active = "0";

                    list.Add(o);
                }

                 // Every row is sent at once, checked or not, tagged with the session period; the
                 // grid is then rebound from the database so it shows the saved state.
                 adpPayhis.UpdateWithListObj(ref DbConn, list);

                MsgBox.MsgPrompt(this, "Save Successful.");
                gvPayItemSetup_DataBind();

                CloseDB();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
