using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// The report writer's data for Query/ReportWriterReportNew, built as 005's ReportWriterBAL.OpenTempTransTable
    /// builds it for ReportWriterReport_NTL (002's ReportWriterDAL.SelectResult), on the page's connection.
    /// </summary>
    public class ReportWriterAdapterNew
    {
        /// <summary>
        /// The report's rows (named sTableName, one per employee of the period with the report's columns), the group
        /// sums (EMPTRAXSUM), the grand total (GTotal), the report's columns in FieldId order (ReportDTL) and the
        /// columns that could not be reported (dtErrorLog), for the report, periods, cycles, groups and sorts of
        /// itemReportWriter and the user's queries of the session.
        /// </summary>
        public DataSet OpenTempTransTable(DbConnect DbConn, ReportWriterProfileItem itemReportWriter, string sTableName)
        {
            ReportMain reportMain = new ReportMain();
            reportMain.ID = itemReportWriter.ReportId;
            DataTable dtReportDtl = new ReportDetailDAL().LoadByReportMainID(reportMain, DbConn);
            dtReportDtl.TableName = "ReportDTL";
            dtReportDtl.DefaultView.Sort = "FieldId";
            ReportCodeMaster codeMaster = new ReportCodeMaster();
            codeMaster.IsUsing = "1";
            DataTable dtReportCodeMaster = new ReportCodeMasterDAL().LoadbyIsUsing(codeMaster, DbConn);
            DataTable dtDistinctTableNames = new ReportDetailDAL().LoadDistinctTableNamebyReportId(reportMain, DbConn);
            DataTable dtGroupExcludeFrom = new BackPayDAL().GetGroupExcludeFrom(DbConn);

            ReportWriter reportWriter = new ReportWriter();
            reportWriter.ReportId = itemReportWriter.ReportId;
            reportWriter.PeriodFrom = itemReportWriter.PeriodFrom;
            reportWriter.Cycle = (itemReportWriter.Cycle ?? string.Empty).Replace("','", ",");
            reportWriter.Groupby1 = itemReportWriter.Groupby1;
            reportWriter.Groupby2 = itemReportWriter.Groupby2;
            reportWriter.Groupby3 = itemReportWriter.Groupby3;
            reportWriter.Groupby4 = itemReportWriter.Groupby4;
            reportWriter.Orderby1 = itemReportWriter.Orderby1;
            reportWriter.Orderby2 = itemReportWriter.Orderby2;
            reportWriter.Orderby3 = itemReportWriter.Orderby3;
            reportWriter.Orderby4 = itemReportWriter.Orderby4;
            reportWriter.IncludeResign = itemReportWriter.IncludeResign;
            reportWriter.IncludeZero = itemReportWriter.IncludeZero;

            Period period = new Period();
            period.Value = !string.IsNullOrEmpty(itemReportWriter.PeriodTo) ? itemReportWriter.PeriodTo : itemReportWriter.Period;
            Query query = new Query();
            query.WQuery = ReportEngine.HideWage();
            query.XQuery = ReportEngine.XQuery();
            query.UQuery = ReportEngine.UQuery();
            EPayrollToken token = System.Web.HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            query.WageQuery = token != null && !string.IsNullOrEmpty(token.SIsWageHIde) ? token.SIsWageHIde : "";

            ReportWriterDAL rwDAL = new ReportWriterDAL();
            DataTable dtResult = rwDAL.SelectResult(period, reportWriter, query, dtReportDtl, dtReportCodeMaster, dtDistinctTableNames, dtGroupExcludeFrom, DbConn);
            dtResult.TableName = sTableName;
            rwDAL.dtErrorLog.TableName = "dtErrorLog";

            DataSet ds = new DataSet();
            ds.Tables.Add(dtResult);
            ds.Tables.Add(rwDAL.dtEMPTRAXSUM);
            ds.Tables.Add(rwDAL.dtGTotal);
            ds.Tables.Add(dtReportDtl);
            ds.Tables.Add(rwDAL.dtErrorLog);
            return ds;
        }
    }
}
