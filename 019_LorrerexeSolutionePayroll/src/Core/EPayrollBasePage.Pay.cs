using System;
using System.Data;
using System.Text;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The pay entry pages' members of the base page (paydetail, paydetailbonus, paydetailspecial,
    /// N_ModifyPayrecord).
    /// </summary>
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// Set when an entry field of the page is changed (the pages' TextChanged handlers), kept over
        /// postbacks.
        /// </summary>
        public bool Dirty
        {
            get { return ViewState["Dirty"] != null && (bool)ViewState["Dirty"]; }
            set { ViewState["Dirty"] = value; }
        }

        /// <summary>
        /// The tooltip of the no-pay leave column: the pay codes flagged as no-pay leave (ALLOWNCE.IS_NPL),
        /// one "CODE - description" a line.
        /// </summary>
        protected string GetNoPayLegend()
        {
            return GetPayCodeLegend("IS_NPL");
        }

        /// <summary>
        /// The tooltip of the absence column: the pay codes flagged as absence (ALLOWNCE.IS_ABSENT).
        /// </summary>
        protected string GetAbsentLegend()
        {
            return GetPayCodeLegend("IS_ABSENT");
        }

        private string GetPayCodeLegend(string sFlagColumn)
        {
            StringBuilder sb = new StringBuilder();
            DbConnect db = new DbConnect();
            if (!db.OpenConnection(Session["DbToken"] as DbToken))
                return "";
            DataTable dt = new DataTable();
            if (db.FillTable("SELECT DISTINCT ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE " + sFlagColumn + " = 'Y' ORDER BY ALLOW_CODE", false, ref dt))
            {
                foreach (DataRow dr in dt.Rows)
                    sb.AppendLine(dr["ALLOW_CODE"].ToString().Trim() + " - " + dr["DESC"].ToString().Trim());
            }
            db.CloseConnection();
            return sb.ToString().Trim();
        }
    }
}
