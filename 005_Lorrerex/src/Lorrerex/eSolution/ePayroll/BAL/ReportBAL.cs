/*
 * Builds the DataSets behind payroll reports and the code/description lists their pick lists bind
 * to. The list methods build fixed tables in memory. The report loaders share one pattern. If no
 * connection is held, they open `this.dbconnect` from a token derived from the access token. They
 * then call DAL methods on that connection and give each returned table a fixed name. Finally they
 * derive group totals, counts and averages in memory with `DataTable.Compute` and
 * `DataView.ToTable` over distinct values. Once a loader has opened a connection, it stays in the
 * field and every later call on the same instance reuses it.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc2;
using System.Threading;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        /// <summary>
        /// Leaves the connection field unset, so the first report call opens one from its access
        /// token.
        /// </summary>
        public ReportBAL()
        {

        }

        /// <summary>
        /// Hands an existing connection to BaseBAL; report methods only open their own when
        /// `this.dbconnect` is still null.
        /// </summary>
        public ReportBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }
        /// <summary>
        /// The first row's value lists every single cycle code separated by commas, so choosing
        /// "Full Month" selects all cycles at once. Each later row selects one code.
        /// </summary>
        public DataSet Cycle()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Value");
            dt.Columns.Add("Desc");
            dt.Rows.Add("E,M,S,B,1,2,3,4,5", "Full Month");
            dt.Rows.Add("E", "End Month");
            dt.Rows.Add("M", "Mid Month");
            dt.Rows.Add("S", "Special Period");
            dt.Rows.Add("B", "Bonus Period");
            dt.Rows.Add("1", "Week 1");
            dt.Rows.Add("2", "Week 2");
            dt.Rows.Add("3", "Week 3");
            dt.Rows.Add("4", "Week 4");
            dt.Rows.Add("5", "Week 5");

            DataSet ds = new DataSet();
            ds.Tables.Add(dt);

            return ds;
        }
        /// <summary>
        /// The Value column holds the grouping key sent on to the report, and Desc is the text
        /// shown. The rows are fixed and do not depend on the token built below.
        /// </summary>
        public DataSet LoadGroupby(AccessToken accesstoken)
        {
            DataTable dt;
            DataSet ds = new DataSet();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            try
            {
                dt = new DataTable();
                dt.Columns.Add("Value");
                dt.Columns.Add("Desc");
                dt.Rows.Add("DEPARTMENT", "DEPARTMENT");
                dt.Rows.Add("COSTCENTER", "COST CENTER");
                dt.Rows.Add("COMPANY", "COMPANY");
                dt.Rows.Add("EMPLOYMENT_TYPE", "EMPLOYMENT TYPE");
                dt.Rows.Add("SECTION", "SECTION");
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }
            return ds;
        }
        /// <summary>
        /// Uses "COMPANY" as the company code, while LoadGroupType_ESVR uses "CPY". A consumer must
        /// compare against the code set it was given.
        /// </summary>
        public DataSet LoadGroupType(AccessToken accesstoken)
        {
            DataTable dt;
            DataSet ds = new DataSet();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            try
            {
                dt = new DataTable();
                dt.Columns.Add("Value");
                dt.Columns.Add("Desc");
                dt.Rows.Add("DEP", "DEPARTMENT");
                dt.Rows.Add("CST", "COST CENTRE");
                dt.Rows.Add("CAT", "CATEGORY");
                dt.Rows.Add("SEC", "SECTION");
                dt.Rows.Add("COMPANY", "COMPANY");
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }
            return ds;
        }
        /// <summary>
        /// Same shape as LoadGroupType, but with three-letter codes throughout and two extra rows,
        /// JOB and OCU.
        /// </summary>
        public DataSet LoadGroupType_ESVR(AccessToken accesstoken)
        {
            DataTable dt;
            DataSet ds = new DataSet();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            try
            {
                dt = new DataTable();
                dt.Columns.Add("Value");
                dt.Columns.Add("Desc");
                dt.Rows.Add("DEP", "DEPARTMENT");
                dt.Rows.Add("CST", "COST CENTRE");
                dt.Rows.Add("CPY", "COMPANY");
                dt.Rows.Add("CAT", "CATEGORY");
                dt.Rows.Add("JOB", "JOB GRADE");
                dt.Rows.Add("SEC", "SECTION");
                dt.Rows.Add("OCU", "OCCUPATION");
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }
            return ds;
        }
        /// <summary>
        /// Desc is added before Value here, the reverse of the group lists above, so bindings must
        /// select columns by name rather than position.
        /// </summary>
        public DataSet GroupType(AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add("Desc");
                dt.Columns.Add("Value");
                dt.Rows.Add("EMPLOYEE NO", "EMP_NO");
                dt.Rows.Add("EMPLOYEE NAME", "EMP_NAME");
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        /// <summary>
        /// The "D" value is what LoadTMSPayrollReport tests in `reportUtil.ReportFormat` to count
        /// employees directly from its Result rows.
        /// </summary>
        public DataSet ReportType(AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add("Desc");
                dt.Columns.Add("Value");
                dt.Rows.Add("DETAIL", "D");
                dt.Rows.Add("SUMMARY", "S");

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        /// <summary>
        /// The first row, with its label text "Employee Sort By:", carries the value "E" and acts
        /// as the employee choice alongside the department, company, salary and allowance options.
        /// </summary>
        public DataSet FilterType(AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            try
            {
                dt.Columns.Add("Desc");
                dt.Columns.Add("Value");
                dt.Rows.Add("Employee Sort By:", "E");
                dt.Rows.Add("Department", "D");
                dt.Rows.Add("Company", "C");
                dt.Rows.Add("Salary", "S");
                dt.Rows.Add("Fixed Allowance", "A");

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        /// <summary>
        /// Returns three named tables: Result (one row per DAL result row), SubCount, and
        /// GrandTotal, a single row of hour sums over Result.
        /// </summary>
        public DataSet Load_MenPowerReport(Period period, ReportUtility reportUtil, Profile profile, Query query, AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            EmployeeDAL eDAL = new EmployeeDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isdbClosed = false;
            try
            {
                // Opens a connection only when none is held. The new one is stored in the field
                // and reused by later calls on this instance.
                if (this.dbconnect == null)
                {
                    isdbClosed = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }
                DataTable dtResult = eDAL.LoadManPowerReport(period, reportUtil, profile, query, this.dbconnect);
                dtResult.TableName = "Result";
                ds.Tables.Add(dtResult);

                // Runs on the same connection and the same filters as Result, so both tables
                // describe the same selection.
                DataTable dtSubCount = eDAL.GetManPowerSubCount(period, reportUtil, profile, query, this.dbconnect);
                dtSubCount.TableName = "SubCount";

                ds.Tables.Add(dtSubCount);

                // The columns are typed double, so the object returned by Compute is converted as
                // it is stored in the row.
                DataTable dtGTotal = new DataTable("GrandTotal");
                dtGTotal.Columns.Add("Earn_H", typeof(double));
                dtGTotal.Columns.Add("OT_HOUR", typeof(double));
                dtGTotal.Columns.Add("ANLV_H", typeof(double));
                dtGTotal.Columns.Add("SICKL_H", typeof(double));
                dtGTotal.Columns.Add("HolidayL_H", typeof(double));
                dtGTotal.Columns.Add("OTHERL_H", typeof(double));
                dtGTotal.Columns.Add("UNPAIDL_H", typeof(double));
                dtGTotal.Columns.Add("TOTALL_H", typeof(double));

                //---Grand Total
                dtGTotal.Rows.Add();
                // Each named column must exist in Result or Compute throws. When Result has no
                // rows, SUM yields DBNull, so every grand-total cell is left null.
                dtGTotal.Rows[0]["Earn_H"] = dtResult.Compute("SUM(Earn_H)", "");
                dtGTotal.Rows[0]["OT_HOUR"] = dtResult.Compute("SUM(OT_HOUR)", "");
                dtGTotal.Rows[0]["ANLV_H"] = dtResult.Compute("SUM(ANLV_H)", "");
                dtGTotal.Rows[0]["SICKL_H"] = dtResult.Compute("SUM(SICKL_H)", "");
                dtGTotal.Rows[0]["HolidayL_H"] = dtResult.Compute("SUM(HolidayL_H)", "");
                dtGTotal.Rows[0]["OTHERL_H"] = dtResult.Compute("SUM(OTHERL_H)", "");
                dtGTotal.Rows[0]["UNPAIDL_H"] = dtResult.Compute("SUM(UNPAIDL_H)", "");
                dtGTotal.Rows[0]["TOTALL_H"] = dtResult.Compute("SUM(TOTALL_H)", "");

                ds.Tables.Add(dtGTotal);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Returns TRXTABLE from the DAL and, only when neither GroupBy1 nor GroupBy2 is set, an
        /// AVGTABLE row of per-row averages.
        /// </summary>
        public DataSet LoadTotalPayout(Cycle cycle, Period period, Department department, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            EmployeeDAL eDAL = new EmployeeDAL();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isdbClosed = false;
            DataSet ds = new DataSet();
            try
            {
                if (this.dbconnect == null)
                {
                    isdbClosed = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }
                DataTable dtTRXTABLE = eDAL.LoadTotalPayoutReport(cycle, period, department, reportUtil, query, this.dbconnect);
                dtTRXTABLE.TableName = "TRXTABLE";

                // Averages are only built for the ungrouped report, since a single overall average
                // is what a one-row table can hold.
                if (String.IsNullOrEmpty(reportUtil.GroupBy1) && String.IsNullOrEmpty(reportUtil.GroupBy2))
                {
                    DataTable AVG_DT = new DataTable("AVGTABLE"); AVG_DT.TableName = "AVGTABLE";

                    AVG_DT.Columns.Add("GRSWAGE", typeof(double));
                    AVG_DT.Columns.Add("ERCPF", typeof(double));
                    AVG_DT.Columns.Add("FWL", typeof(double));
                    AVG_DT.Columns.Add("SDF", typeof(double));
                    AVG_DT.Columns.Add("TPAIDOUT", typeof(double));
                    DataRow dr1 = AVG_DT.NewRow();
                    dr1["GRSWAGE"] = dtTRXTABLE.Rows.Count == 0 ? 0 : Math.Round(Convert.ToDouble(dtTRXTABLE.Compute("SUM(GRSWAGE)", "")) / dtTRXTABLE.Rows.Count);
                    dr1["ERCPF"] = dtTRXTABLE.Rows.Count == 0 ? 0 : Math.Round(Convert.ToDouble(dtTRXTABLE.Compute("SUM(ERCPF)", "")) / dtTRXTABLE.Rows.Count);
                    dr1["FWL"] = dtTRXTABLE.Rows.Count == 0 ? 0 : Math.Round(Convert.ToDouble(dtTRXTABLE.Compute("SUM(FWL)", "")) / dtTRXTABLE.Rows.Count);
                    dr1["SDF"] = dtTRXTABLE.Rows.Count == 0 ? 0 : Math.Round(Convert.ToDouble(dtTRXTABLE.Compute("SUM(SDF)", "")) / dtTRXTABLE.Rows.Count);
                    dr1["TPAIDOUT"] = dtTRXTABLE.Rows.Count == 0 ? 0 : Math.Round(Convert.ToDouble(dtTRXTABLE.Compute("SUM(TPAIDOUT)", "")) / dtTRXTABLE.Rows.Count);
                    // Math.Round with no mode rounds halves to even, so an average of 2.5 becomes
                    // 2.
                    AVG_DT.Rows.Add(dr1);
                    ds.Tables.Add(AVG_DT);

                }

                // TRXTABLE is added after AVGTABLE, so its index depends on whether averages were
                // built; callers should look tables up by name.
                ds.Tables.Add(dtTRXTABLE);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        /// <summary>
        /// Returns one table, Result, from CompanyDAL for the given period, company and query.
        /// </summary>
        public DataSet LoadCommonLawReport(Period periodObj, Company companyObj, Query queryObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isdbClosed = false;
            DataSet ds = new DataSet();
            try
            {
                if (this.dbconnect == null)
                {
                    isdbClosed = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }
                // Copies the token's encryption flag onto the shared connection before the DAL
                // call reads from it. The flag stays set for later calls.
                dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                CompanyDAL eDAL = new CompanyDAL();
                DataTable dtResult = eDAL.LoadCommonLawReport(periodObj, companyObj, queryObj, this.dbconnect);
                dtResult.TableName = "Result";
                ds.Tables.Add(dtResult);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns Result, GB1Total with one AMT_EE sum per distinct GB1 value, and GTotal with the
        /// overall AMT_EE sum.
        /// </summary>
        public DataSet LoadUnionListingReport(Period period, Cycle cycle, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isdbClosed = false;
            DataSet ds = new DataSet();
            try
            {
                if (this.dbconnect == null)
                {
                    isdbClosed = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }
                // Sets the encryption flag from this call's token on the shared connection, as the
                // other loaders do.
                dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                EmployeeDAL eDAL = new EmployeeDAL();
                DataTable dtResult = eDAL.LoadUnionListingReport(period, cycle, reportUtil, query, this.dbconnect);
                dtResult.TableName = "Result";

                DataTable dtType = new DataTable();
                DataView dtTypeDv = new DataView(dtResult);
                // Passing true makes ToTable keep one row per distinct GB1 value, in the order
                // each first appears in Result.
                dtType = dtTypeDv.ToTable(true, new string[] { "GB1" });
                DataTable dtGB1Total = new DataTable(); dtGB1Total.TableName = "GB1Total";
                dtGB1Total.Columns.Add("Total", typeof(decimal));
                dtGB1Total.Columns.Add("GB1");

                for (int i = 0; i < dtType.Rows.Count; i++)
                {
                    DataRow dr = dtGB1Total.NewRow();
                    // Single quotes are doubled so the value can sit inside a quoted filter
                    // literal; a GB1 of A'B becomes the filter GB1='A''B'. A group whose AMT_EE
                    // values are all null gets a DBNull total.
                    dr["Total"] = dtResult.Compute("SUM(AMT_EE)", "GB1='" + dtType.Rows[i]["GB1"].ToString().Replace("'", "''") + "'");
                    dr["GB1"] = dtType.Rows[i]["GB1"];
                    dtGB1Total.Rows.Add(dr);
                }

                //Grand Total
                DataTable dtGTotal = new DataTable(); dtGTotal.TableName = "GTotal";
                dtGTotal.Columns.Add("Total", typeof(decimal));
                DataRow drGrand = dtGTotal.NewRow();
                // An empty filter sums AMT_EE over every row. With no rows the total is DBNull.
                drGrand["Total"] = dtResult.Compute("SUM(AMT_EE)", "");
                dtGTotal.Rows.Add(drGrand);

                ds.Tables.Add(dtResult);
                ds.Tables.Add(dtGB1Total);
                ds.Tables.Add(dtGTotal);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns a one-row Header table, Result from EmployeeDAL, and EmpCount, which holds the
        /// number of employees per distinct EMP_TYPE.
        /// </summary>
        public DataSet LoadFixedAllowance(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isdbClosed = false;
            DataSet ds = new DataSet();
            try
            {
                if (this.dbconnect == null)
                {
                    isdbClosed = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }
                dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                // ReportDetailDAL and EmployeeDAL are used below. EmpServDAL is constructed but
                // not called in this method.
                ReportDetailDAL rptDAL = new ReportDetailDAL();
                EmployeeDAL eDAL = new EmployeeDAL();
                EmpServDAL esDAL = new EmpServDAL();


                //Header Name
                DataTable dtHeader = rptDAL.LoadTMSPayrollDistHeader(reportUtil, this.dbconnect);
                // The single row is added before any columns exist; each column added in the loop
                // extends that row. Three header rows from the DAL give columns H0, H1 and H2
                // holding the trimmed header texts.
                DataTable dtDynaHeader = new DataTable();
                dtDynaHeader.TableName = "Header"; dtDynaHeader.Rows.Add();
                for (int i = 0; i < dtHeader.Rows.Count; i++)
                {
                    dtDynaHeader.Columns.Add("H" + i.ToString(), typeof(string));
                    dtDynaHeader.Rows[0]["H" + i.ToString()] = dtHeader.Rows[i]["Header"].ToString().Trim();
                }
                DataTable dtResult = eDAL.LoadFixedAllowanceReport(period, reportUtil, query, this.dbconnect);
                dtResult.TableName = "Result";
                DataTable dtType = new DataTable();
                DataView dtTypeDv = new DataView(dtResult);
                // Collects the distinct EMP_TYPE values so that one count row can be built per
                // type.
                dtType = dtTypeDv.ToTable(true, new string[] { "EMP_TYPE" });

                DataTable dtEmpCount = new DataTable(); dtEmpCount.TableName = "EmpCount";
                dtEmpCount.Columns.Add("Count", typeof(decimal));
                dtEmpCount.Columns.Add("EMP_TYPE", typeof(string));


                for (int j = 0; j < dtType.Rows.Count; j++)
                {

                    DataRow dr = dtEmpCount.NewRow();
                    // COUNT(EMP_NO) counts the Result rows of this type whose EMP_NO is not null.
                    dr["Count"] = dtResult.Compute("COUNT(EMP_NO)", "EMP_TYPE='" + dtType.Rows[j]["EMP_TYPE"].ToString()+"'");
                    dr["EMP_TYPE"] = dtType.Rows[j]["EMP_TYPE"];
                    dtEmpCount.Rows.Add(dr);
                }


                // Tables are added in the order Header, Result, EmpCount.
                ds.Tables.Add(dtDynaHeader);
                ds.Tables.Add(dtResult);
                ds.Tables.Add(dtEmpCount);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Assembles ten named tables for the payroll report. Header holds the column captions,
        /// Result the detail or summary rows, and GB1Total and GTotal the sums. GB1Count, GB2Count,
        /// TotalEmp, GB1ALW, GTotalALW and Bank hold the counts, allowances and bank data.
        /// </summary>
        public DataSet LoadTMSPayrollReport(Period period, Cycle cycle, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isdbClosed = false;
            DataSet ds = new DataSet();
            string pc = string.Empty;
            string hearderJoin = string.Empty;
            try
            {
                if (this.dbconnect == null)
                {
                    isdbClosed = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }
                // The timeout is set on the shared connection before the series of DAL queries
                // below. Because the connection is kept in the field, the setting carries over to
                // later calls on this instance.
                this.dbconnect.Timeout = 0;
                dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                EmployeeDAL eDAL = new EmployeeDAL();
                ReportDetailDAL rptDAL = new ReportDetailDAL();
                //Header Name
                DataTable dtH = rptDAL.LoadTMSPayrollDistHeader(reportUtil, this.dbconnect);
                // Joins every header text into one comma-separated string, which the next lines
                // split back into an array. A header containing a comma would split into extra
                // parts.
                hearderJoin = string.Join(",", dtH.AsEnumerable()
                   .Select(x => x.Field<string>("Header").ToString())
                   .ToArray());

                string[] arrayPc = pc.Split(',');
                string[] arrHeader = hearderJoin.Split(',');

                DataTable dtHeader = new DataTable();
                dtHeader.TableName = "Header"; dtHeader.Rows.Add();
                // Builds the same H0..Hn one-row caption table as LoadFixedAllowance, from the
                // same DAL header query.
                for (int i = 0; i < dtH.Rows.Count; i++)
                {
                    dtHeader.Columns.Add("H" + i.ToString(), typeof(string));
                    dtHeader.Rows[0]["H" + i.ToString()] = dtH.Rows[i]["Header"].ToString().Trim();
                }

                DataTable dtResult = eDAL.LoadTMSPayrollSummary(period, cycle, reportUtil, query, this.dbconnect);
                dtResult.TableName = "Result";
                DataTable dtGB1Allownace = new DataTable();
                dtGB1Allownace = eDAL.LoadTMSPayrollGB1ALW(period, cycle, reportUtil, query, this.dbconnect);
                dtGB1Allownace.TableName = "GB1ALW";
                DataTable dtGTotalAllownace = new DataTable();
                dtGTotalAllownace = eDAL.LoadTMSPayrollGtoalALW(period, cycle, reportUtil, query, this.dbconnect);
                dtGTotalAllownace.TableName = "GTotalALW";



                //GB1Total
                DataTable dtGB1Total = new DataTable();
                // Clone copies Result's columns but no rows, so GB1Total and GTotal share Result's
                // schema and can take its sums column by column.
                dtGB1Total = dtResult.Clone(); dtGB1Total.TableName = "GB1Total";
                //GTotal
                DataTable dtGTotalTemp = new DataTable();
                dtGTotalTemp = dtResult.Clone(); dtGTotalTemp.TableName = "GTotal";
                //GB1Count
                DataTable dtGB1Count = new DataTable();
                dtGB1Count = eDAL.TMSPayrollSummaryGB1Count(period, cycle, reportUtil, query, this.dbconnect);
                dtGB1Count.TableName = "GB1Count";
                //GB2Count
                DataTable dtGB2Count = new DataTable();
                dtGB2Count = eDAL.TMSPayrollSummaryGB2Count(period, cycle, reportUtil, query, this.dbconnect);
                dtGB2Count.TableName = "GB2Count";
                // GTotal gets its single row now; the grand-total loop further down fills it in
                // place.
                dtGTotalTemp.Rows.Add();
                //Total Employee in All
                DataTable dtTotalEmp = new DataTable();
                dtTotalEmp.TableName = "TotalEmp";
                dtTotalEmp.Columns.Add("Total");
                dtTotalEmp.Rows.Add();
                // For the detail format ("D") the count is the number of Result rows with a
                // non-null EMP_NO. For any other format it comes from a separate EmployeeDAL count
                // query.
                dtTotalEmp.Rows[0]["Total"] = reportUtil.ReportFormat == "D" ? dtResult.Compute("COUNT(EMP_NO)", "") : eDAL.TMSPayrollSummaryCount(period, cycle, reportUtil, query, this.dbconnect);

                DataTable dtType = new DataTable();
                DataView dtTypeDv = new DataView(dtResult);
                dtType = dtTypeDv.ToTable(true, new string[] { "GB1" });
                // Row i of GB1Total belongs to distinct GB1 value i, because exactly one row is
                // appended on each pass before its cells are filled.
                for (int i = 0; i < dtType.Rows.Count; i++)
                {

                    dtGB1Total.Rows.Add();
                    for (int j = 0; j < dtResult.Columns.Count; j++)
                    {

                        // Any column other than the six key and text columns listed is summed for
                        // this group. If Compute cannot SUM a column (for instance a string
                        // column), the exception is caught, that cell stays null, and the loop
                        // moves on to the next column.
                        try
                        {
                            if (!(dtResult.Columns[j].ToString() == "GB1" || dtResult.Columns[j].ToString() == "GB2"
                                 || dtResult.Columns[j].ToString() == "EMP_NO" || dtResult.Columns[j].ToString() == "EMP_NAME"
                                || dtResult.Columns[j].ToString() == "TRANSTYPE" || dtResult.Columns[j].ToString() == "PAYCODE"))
                            {

                                // The filter restricts the sum to rows of the current GB1 value,
                                // with quotes doubled as in the union listing.
                                dtGB1Total.Rows[i][dtResult.Columns[j].ToString().Trim()] = dtResult.Compute("SUM(" + dtResult.Columns[j].ToString().Trim() + ")",
                                    "GB1='" + dtType.Rows[i]["GB1"].ToString().Replace("'", "''") + "'");
                                // The group key is written on every summed column, so it is
                                // present once at least one column was summed without an
                                // exception.
                                dtGB1Total.Rows[i]["GB1"] = dtType.Rows[i]["GB1"];
                            }
                        }
                        catch (Exception exc)
                        {
                            j.ToString();
                        }

                    }
                }

                // Sums every non-key column over all rows into GTotal's single row. Unlike the
                // per-group loop, no catch surrounds this Compute, so a column SUM cannot evaluate
                // ends the whole call with an exception.
                for (int i = 0; i < dtResult.Columns.Count; i++)
                {

                    if (dtResult.Columns[i].ToString() == "GB1" || dtResult.Columns[i].ToString() == "GB2" || dtResult.Columns[i].ToString() == "EMP_NO"
                        || dtResult.Columns[i].ToString() == "EMP_NAME" || dtResult.Columns[i].ToString() == "TRANSTYPE" || dtResult.Columns[i].ToString() == "PAYCODE") { continue; }
                    dtGTotalTemp.Rows[0][dtResult.Columns[i].ToString().Trim()] = dtResult.Compute("SUM(" + dtResult.Columns[i].ToString().Trim() + ")", "");

                }

                DataTable dtBank = new DataTable();
                {
                    dtBank = eDAL.TMSPayrollBank(period, cycle, reportUtil, query, this.dbconnect);
                    dtBank.TableName = "Bank";
                }


                // Tables are added in the order Header, Result, GB1Count, GB2Count, TotalEmp,
                // GB1Total, GB1ALW, GTotalALW, Bank, GTotal; consumers may rely on these names.
                ds.Tables.Add(dtHeader);
                ds.Tables.Add(dtResult);
                ds.Tables.Add(dtGB1Count);
                ds.Tables.Add(dtGB2Count);
                ds.Tables.Add(dtTotalEmp);
                ds.Tables.Add(dtGB1Total);
                ds.Tables.Add(dtGB1Allownace);
                ds.Tables.Add(dtGTotalAllownace);
                ds.Tables.Add(dtBank);
                ds.Tables.Add(dtGTotalTemp);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns Result from EmployeeDAL, GB1Total with per-GB1 sums and GTotal with overall
        /// sums. Both totals share Result's schema through Clone.
        /// </summary>
        public DataSet LoadTMSThriftLoan(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isdbClosed = false;
            DataSet ds = new DataSet();
            try
            {
                if (this.dbconnect == null)
                {
                    isdbClosed = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }
                dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                EmployeeDAL eDAL = new EmployeeDAL();
                DataTable dtResult = eDAL.TMSThriftLoan(period, reportUtil, query, this.dbconnect);
                dtResult.TableName = "Result";
                //GB1Total
                DataTable dtGB1Total = new DataTable();
                dtGB1Total = dtResult.Clone(); dtGB1Total.TableName = "GB1Total";
                //GTotal
                DataTable dtGTotal = new DataTable();
                dtGTotal = dtResult.Clone(); dtGTotal.TableName = "GTotal";

                DataTable dtType = new DataTable();
                DataView dtTypeDv = new DataView(dtResult);
                dtType = dtTypeDv.ToTable(true, new string[] { "GB1" });
                for (int i = 0; i < dtType.Rows.Count; i++)
                {
                    DataRow dr = dtGB1Total.NewRow();
                    // Walks GB1Total's columns, which match Result's. Only EMP_NO, EMP_NAME, GB1
                    // and GB2 are skipped, so every other column must be summable or Compute
                    // throws out of the method.
                    for (int j = 0; j < dtGB1Total.Columns.Count; j++)
                    {

                        if (dtGB1Total.Columns[j].ToString() == "EMP_NO" || dtGB1Total.Columns[j].ToString() == "EMP_NAME"
                            || dtGB1Total.Columns[j].ToString() == "GB1" || dtGB1Total.Columns[j].ToString() == "GB2") { continue; }
                        dr[dtGB1Total.Columns[j].ToString().Trim()] = dtResult.Compute("SUM(" + dtGB1Total.Columns[j].ToString().Trim() + ")",
                                "GB1='" + dtType.Rows[i]["GB1"].ToString().Replace("'", "''") + "'");
                        // The group key is set inside the column loop. The row is appended only
                        // after all its sums are filled.
                        dr["GB1"] = dtType.Rows[i]["GB1"];
                    }
                    dtGB1Total.Rows.Add(dr);
                }
                // Grand Total

                DataRow dr1 = dtGTotal.NewRow();
                // Same skip list as the group loop, with no filter, so each cell is the column
                // total over all Result rows.
                for (int j = 0; j < dtGB1Total.Columns.Count; j++)
                {
                    if (dtGB1Total.Columns[j].ToString() == "EMP_NO" || dtGB1Total.Columns[j].ToString() == "EMP_NAME"
                        || dtGB1Total.Columns[j].ToString() == "GB1" || dtGB1Total.Columns[j].ToString() == "GB2") { continue; }

                    dr1[dtGB1Total.Columns[j].ToString().Trim()] = dtResult.Compute("SUM(" + dtGB1Total.Columns[j].ToString().Trim() + ")", "");
                }

                dtGTotal.Rows.Add(dr1);

                ds.Tables.Add(dtResult);
                ds.Tables.Add(dtGB1Total);
                ds.Tables.Add(dtGTotal);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Values are qualified column names such as "EMPLOYEE.EMP_NO", for use as a sort field.
        /// Unlike the other lists, this returns the DataTable itself rather than a DataSet.
        /// </summary>
        public DataTable LoadSortBy(AccessTokenDB accesstoken)
        {
            DataTable dt;
            DataSet ds = new DataSet();
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            try
            {
                dt = new DataTable();
                dt.Columns.Add("Value");
                dt.Columns.Add("Desc");
                dt.Rows.Add("EMPLOYEE.DEPARTMENT_CODE", "DEPARTMENT");
                dt.Rows.Add("EMPLOYEE.COST_CENTRE_CODE", "COST CENTER");
                dt.Rows.Add("EMPLOYEE.CATEGORY_CODE", "CATEGORY");
                dt.Rows.Add("EMPLOYEE.SECTION_CODE", "SECTION");
                dt.Rows.Add("EMPLOYEE.COMPANYCODE", "COMPANY");
                dt.Rows.Add("EMPLOYEE.EMP_NO", "EMPLOYEE NO");
                dt.Rows.Add("EMPLOYEE.EMP_NAME", "EMPLOYEE NAME");
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }
            return dt;
        }
        /// <summary>
        /// Appends `reportUtil.noOfLine` blank rows to dtRight with only EMPCODE filled. For
        /// example, noOfLine "3" with empcode "E1" adds three rows whose other columns are DBNull.
        /// dtRight must already have an EMPCODE column. A count that converts to 0 or less adds
        /// nothing, and a value Convert.ToInt32 cannot parse throws.
        /// </summary>
        public void dtEmptyRowAdd(ref DataTable dtRight, string empcode, ReportUtility reportUtil)
        {
            for (int item = 1; item <= Convert.ToInt32(reportUtil.noOfLine); item++)
            {
                DataRow emRow = dtRight.NewRow();
                emRow["EMPCODE"] = empcode;
                dtRight.Rows.Add(emRow);
            }

        }
    }
}
