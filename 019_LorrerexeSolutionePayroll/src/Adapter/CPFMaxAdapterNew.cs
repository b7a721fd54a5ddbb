/*
 * Produces the detail data set for the ceiling report through a stored procedure instead of
 * assembled SQL. GetReportDetail passes the employee and period range from a CPFMaxItem and throws
 * on failure. GetCPFMaxReportDetail then turns two columns into running totals per employee and
 * wraps the table in a new DataSet. CPFMaxItem carries the report options between caller and
 * adapter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class CPFMaxAdapterNew
    {
        /// <summary>
        /// The procedure's rows must arrive grouped by EMPCODE, because totals carry on only while
        /// consecutive rows share a code. decimal.Parse throws on a NULL amount.
        /// </summary>
        public DataSet GetCPFMaxReportDetail(DbConnect DbConn, CPFMaxItem CPFMaxItem)
        {
            DataTable dtbl = GetReportDetail(DbConn, CPFMaxItem);
            // null never equals a row's EMPCODE text, since DBNull reads as an empty string, so
            // the first row always takes the opening-balance branch.
            string empCode = null;
            decimal YTDEarnedOrdinaryWages = 0;
            decimal YTDOrdinaryWages = 0;
            

            for (int rowIndex = 0; rowIndex < dtbl.Rows.Count; rowIndex++)
            {
                DataRow rows = dtbl.Rows[rowIndex];

                if (empCode == rows["EMPCODE"].ToString())
                {
                    // For a later row of the same employee, the procedure's YTD value is replaced
                    // by the carried total plus this row's amount. The earned total adds
                    // ActualAdditionalWagesPaid, and YTDOrdinaryWages adds CurrentOrdinaryWages.
                    rows["YTDEarnedOrdinaryWages"] = YTDEarnedOrdinaryWages + decimal.Parse(rows["ActualAdditionalWagesPaid"].ToString());
                    YTDEarnedOrdinaryWages = decimal.Parse(rows["YTDEarnedOrdinaryWages"].ToString());

                    rows["YTDOrdinaryWages"] = YTDOrdinaryWages + decimal.Parse(rows["CurrentOrdinaryWages"].ToString());
                    YTDOrdinaryWages = decimal.Parse(rows["YTDOrdinaryWages"].ToString());
                }
                else
                {
                    // The first row of each employee keeps the procedure's value as an opening
                    // balance. E.g. opening 1000 plus ActualAdditionalWagesPaid 200 gives 1200,
                    // and a next row paying 300 gives 1500.
                    YTDEarnedOrdinaryWages = decimal.Parse(rows["YTDEarnedOrdinaryWages"].ToString());
                    rows["YTDEarnedOrdinaryWages"] = YTDEarnedOrdinaryWages + decimal.Parse(rows["ActualAdditionalWagesPaid"].ToString());

                    YTDOrdinaryWages = decimal.Parse(rows["YTDOrdinaryWages"].ToString());
                    rows["YTDOrdinaryWages"] = YTDOrdinaryWages + decimal.Parse(rows["CurrentOrdinaryWages"].ToString());
                    empCode = rows["EMPCODE"].ToString();
                }

            }

            RemoveZero(ref dtbl);

            DataSet ds = new DataSet();
            ds.Tables.Add(dtbl);

            return ds;

        }
        
        public DataSet GetCPFMaxReportSummary(DbConnect DbConn, CPFMaxItem CPFMaxItem)
        {
            DataTable dtbl = null;

            DataSet ds = new DataSet();
            ds.Tables.Add(dtbl);
            return ds;

        }

        #region Private Method

        private void RemoveZero(ref DataTable dt)
        {
            DataRow[] rows = dt.Select("CurrentOrdinaryWages=0 AND CurrentAdditionalWages=0 AND ActualAdditionalWagesPaid=0 AND EmployeeCPF=0 AND EmployerCPF=0");

            // AcceptChanges marks every row Unchanged, committing the running totals written by
            // GetCPFMaxReportDetail.
            dt.AcceptChanges();
        }

        /// <summary>
        /// Dictionary keys name the stored procedure's parameters. The result arrives through the
        /// ref table, which starts empty and is named Result.
        /// </summary>
        private DataTable GetReportDetail(DbConnect DbConn, CPFMaxItem CPFMaxItem)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("FromEmployee", CPFMaxItem.FromEmployee);
            param.Add("ToEmployee", CPFMaxItem.ToEmployee);
            param.Add("FromPeriod", CPFMaxItem.FromPeriod);
            param.Add("ToPeriod", CPFMaxItem.ToPeriod);


            DataTable dtbl = new DataTable("Result");
           
            // Failure throws an Exception carrying DbConn.ErrMsg, instead of returning false as
            // CPFMaxAdapter does.
            if (!DbConn.ExecuteStoredProcedure("CPFMaxReport_GetCPFMaxReportDetail", ref dtbl, param))
            {
                 throw new Exception(DbConn.ErrMsg);
            }

            return dtbl;
        }

        #endregion
    }

    /// <summary>
    /// Holds report options. GetReportDetail reads FromEmployee, ToEmployee, FromPeriod and
    /// ToPeriod, and the other properties only store what is assigned.
    /// </summary>
    public class CPFMaxItem
    {
        private string _FromEmployee;
        private string _ToEmployee;
        private string _Fromperiod;
        private string _ToPeriod;
        private string _ReportType;
        private bool _IsPageBreak;
        private string _Year;
        private string _Month;
        private string _UserID;
        private string _LoginCycle;
        private string _Country;
        private string _EmpList;
        private string _IsHideWage;
        private string _ISSORTBY;
        private string _ISOnlyCPFVariance;
        public string FromEmployee
        {
            get { return _FromEmployee; }
            set { _FromEmployee = value; }
        }

        public string ToEmployee
        {
            get { return _ToEmployee; }
            set { _ToEmployee = value; }
        }

        public string FromPeriod
        {
            get { return _Fromperiod; }
            set { _Fromperiod = value; }
        }

        public string ToPeriod
        {
            get { return _ToPeriod; }
            set { _ToPeriod = value; }
        }


        public string ReportType
        {
            get { return _ReportType; }
            set { _ReportType = value; }
        }

        public bool IsPageBreak
        {
            get { return _IsPageBreak; }
            set { _IsPageBreak = value; }
        }

        public string Year
        {
            get { return _Year; }
            set { _Year = value; }
        }

        public string Month
        {
            get { return _Month; }
            set { _Month = value; }
        }

        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        public string LoginCycle
        {
            get { return _LoginCycle; }
            set { _LoginCycle = value; }
        }

        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }

        public string EmpList
        {
            get { return _EmpList; }
            set { _EmpList = value; }
        }


        public string IsHideWage
        {
            get { return _IsHideWage; }
            set { _IsHideWage = value; }
        }

        public string IsSortBy
        {
            get { return _ISSORTBY; }
            set { _ISSORTBY = value; }
        }

        public string IsOnlyCPFValriance
        {
            get { return _ISOnlyCPFVariance; }
            set { _ISOnlyCPFVariance = value; }
        }
    }
}
