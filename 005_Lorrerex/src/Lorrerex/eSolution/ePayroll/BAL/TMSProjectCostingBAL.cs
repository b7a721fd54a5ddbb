/*
 * Builds a project costing report for one period: each employee's pay items are split across cost
 * centres and departments, and the pieces are written to RPTRX2 through TMSProjectCostingDAL. The
 * result is a DataSet holding the report rows and the period's Information log entries. On the
 * standard path, GenerateProjectCostingReport clears the period, loads timesheet hours per
 * employee, job and activity, and then runs DoCosting. DoCosting prorates pay amounts over those
 * hour rows (UPDATECTR), rebuilds cost-centre percentages (ReCalculateCONSTCTRTABLE) and splits
 * the other amounts by percentage (DoDistribution). The customize flag selects a shorter path
 * without the timesheet load. All steps share the connection in this.zo, and each helper opens and
 * closes a connection only when this.zo is null, so within a run they reuse the caller's open
 * connection.
 */
using ArrayList = System.Collections.ArrayList;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Enums;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Business layer for the project costing report. Every database step follows one rule. If
    /// this.zo is already set, the step works on that connection and leaves it open. Otherwise it
    /// opens its own connection, records that in blnDBOpened, and closes it in finally. A step can
    /// therefore be called on its own. Inside GenerateProjectCostingReport, every step reuses the
    /// single connection opened there.
    /// </summary>
    public class TMSProjectCostingBAL : BaseBAL, ITMSProjectCostingBAL
    {
        #region Constructors
        /// <summary>
        /// Creates the object without a connection; the report entry points assign this.zo
        /// themselves before doing any work.
        /// </summary>
        public TMSProjectCostingBAL()
            : base()
        { }

        /// <summary>
        /// Passes the given DbConnect to BaseBAL; the report entry points below still assign a new
        /// DbConnect to this.zo when they run.
        /// </summary>
        public TMSProjectCostingBAL(DbConnect dbconnect)
            : base(dbconnect)
        { }

        #endregion

        #region TMS Project Costing Generate Costing
        /// <summary>
        /// Standard report entry point. It runs delete, load and costing on one connection opened
        /// here, returns the company name through companyName, and then builds the result with
        /// GenerateXLSX. The param dictionary is passed through to the DAL queries. It must contain
        /// a CustomizeRpt entry, or the indexer throws KeyNotFoundException before any work starts.
        /// </summary>
        public DataSet GenerateProjectCostingReport(Period period, Dictionary<string, object> param, AccessToken accesstoken, ref string companyName)
        {
            // The flag is compared after Trim and ToUpper, so "true" or " True " select the
            // customized path; any other text, including "FALSE", continues with the standard one.
            if (param["CustomizeRpt"].ToString().Trim().ToUpper() == "TRUE") // customize report format
            {
                return Generate_CustomizeProjectCostingReport(period, param, accesstoken, ref companyName);
            }
            else
            {
                // The token built from the access token is what OpenConnection uses to reach the
                // database for the whole standard run.
                DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
                // Assigning this.zo here is what makes every helper below see a non-null
                // connection, reuse it and leave it open instead of opening and closing its own.
                this.zo = new DbConnect();
                this.zo.IsEncrypt = accesstoken.IsEncrypt;
                this.zo.OpenConnection(Token);
                DataSet ds = new DataSet();
                try
                {
                    // Read while the connection is open. An error message recorded on the
                    // connection is turned into an exception, so the run stops before any rows or
                    // log entries are deleted.
                    companyName = GetCompanyNameByCompanyCode(param, "COMPANY");
                    if (!string.IsNullOrEmpty(this.zo.ErrMsg))
                        throw new Exception(this.zo.ErrMsg);

                    //delete before generate
                    this.DeleteRPTRX2byLoginPeriod(period, accesstoken);
                    // Order matters. Old rows and log entries are cleared first, then the hour
                    // rows are inserted. DoCosting's UPDATECTR calls then look for rows described
                    // 1000_BASIC, RD05, RD10, RD20 or an overtime display name, which are the
                    // descriptions this load writes.
                    this.LoadDataToPRPTX2Table(period, param, accesstoken);
                    // Costing runs after the load and uses the same connection; any exception
                    // skips GenerateXLSX because it propagates out of this try block.
                    this.DoCosting(period, param, accesstoken);
                }
                finally
                {
                    // Closes the connection but leaves this.zo pointing at it; GenerateXLSX then
                    // assigns a new DbConnect.
                    if (this.zo != null) this.zo.CloseConnection();
                }

                // GenerateXLSX opens its own connection into this.zo, after the one opened
                // above has been closed.
                ds = GenerateXLSX(period, param, accesstoken);
                return ds;
            }

        }

        /// <summary>
        /// Clears the period before a new run. It calls the DAL delete for the period, then removes
        /// the TMSProjectCostingReport log entries for the same period, so the log returned later
        /// holds only messages from this run.
        /// </summary>
        public void DeleteRPTRX2byLoginPeriod(Period period, AccessToken accesstoken)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            TMSProjectCostingDAL TMSProjectCostingDAL = new TMSProjectCostingDAL();
            Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL LogSystemDAL = new Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL();
            bool blnDBOpened = false;
            try
            {
                // Opens a connection only when none is shared. In that case the finally block
                // closes it and resets this.zo to null, so a later standalone call opens its own
                // again.
                if (this.zo == null)
                {
                    blnDBOpened = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(Token);
                }
                TMSProjectCostingDAL.DeleteRPTRX2byLoginPeriod(period, this.zo);
                // Log entries are removed by category and by the trimmed period value.
                LogSystemDAL.LogSystem_DeleteByCategory("TMSProjectCostingReport", period.Value.ToString().Trim(), this.zo);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                if (blnDBOpened)
                {
                    if (this.zo != null) this.zo.CloseConnection();
                    this.zo = null;
                }
            }

        }

        /// <summary>
        /// Turns timesheet rows into RPTRX2 hour rows. Timesheet rows are grouped by employee, job
        /// and activity. For each group the hour columns are summed, and one row is produced for
        /// every non-zero total, with the job as COST_CENTRE, the activity as DEPARTMENT and the
        /// hours in FREQ. Nothing is inserted when the CFG_LAYOUT table is empty. All rows go to
        /// the database in one InsertRPTRX2 call at the end, so an exception while building them
        /// writes none.
        /// </summary>
        public void LoadDataToPRPTX2Table(Period period, Dictionary<string, object> param, AccessToken accesstoken)
        {
            string MthPeriodFrom = "";
            // Field names looked up in CFG_LAYOUT; the matching DISPLAY_NAME values replace the
            // defaults below and become the DESCR of the overtime rows.
            string c_OT1 = "_OT1";
            string c_OT2 = "_OT2";
            string c_OT3 = "_OT3";
            string c_OT4 = "_OT4";
            // Default overtime descriptions. They are overwritten from CFG_LAYOUT before use, and
            // the fourth is only used when an _OT4 field is configured.
            string _OT10 = "OT10";
            string _OT15 = "OT15";
            string _OT20 = "OT20";
            string _OT40 = "OT40";
            // These hold the fixed ALLW_DED_CODE values OT10, OT15, OT20, and OTDESC holds OT40.
            // DoCosting later finds an overtime row by these codes to learn its display name.
            string _OT2_DESC, _OT1_DESC, _OT10_DESC;
            string OTDESC = string.Empty;
            string Year = period.Year;
            string Month = period.Month;
            // Text for the first day of the period in day/month/year order, with the month padded
            // to two digits, so month "3" gives "01/03/" followed by the year. Convert.ToDateTime
            // parses it with the current culture's date settings.
            string PDATE = "01/" + Month.ToString().PadLeft(2, '0') + "/" + Year;
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            TMSProjectCostingDAL Processdal = new TMSProjectCostingDAL();
            // Reused first as a holder for each group's keys and then for each output row. Every
            // row added to the list is a new instance, so rows already in the list are not
            // changed.
            Lorrerex.eSolution.ePayroll.BO.RPTRX2 RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
            List<Lorrerex.eSolution.ePayroll.BO.RPTRX2> rowsRPTRX2 = new List<Lorrerex.eSolution.ePayroll.BO.RPTRX2>();
            List<Lorrerex.eSolution.ePayroll.BO.RPTRX2> rows = new List<Lorrerex.eSolution.ePayroll.BO.RPTRX2>();

            DataTable dtTRANSTIMESHEET = new DataTable();
            DataTable dtCFG_LAYOUT = new DataTable();
            DataTable drRCPT = new DataTable();

            bool blnDBOpened = false;
            try
            {
                // Same connection rule as the other steps. When the connection is opened here
                // through OpenDB, the finally block closes it and resets this.zo to null.
                if (this.zo == null)
                {
                    blnDBOpened = true;
                    this.OpenDB(Token);
                }

                dtCFG_LAYOUT = Processdal.GetCFG_LAYOUT_TABLE(this.zo);
                // An empty layout table skips the whole load, so no hour rows are written for the
                // period and DoCosting finds none to prorate over.
                if (dtCFG_LAYOUT.Rows.Count > 0)
                {
                    // Each lookup needs exactly one CFG_LAYOUT row per field name. SingleOrDefault
                    // throws when there are two. When there are none it returns null and the
                    // ToString call throws, ending the load.
                    var query1 = dtCFG_LAYOUT.AsEnumerable()
                        .Where(x => x["FIELD_NAME"].ToString().Trim() == c_OT1.ToString().Trim())
                        .Select(x => x["DISPLAY_NAME"])
                        .SingleOrDefault();
                    // The configured display name, trimmed, replaces the default and becomes DESCR
                    // of the group's first overtime row.
                    _OT10 = query1.ToString().Trim();
                    _OT10_DESC = "OT10";

                    var query2 = dtCFG_LAYOUT.AsEnumerable()
                        .Where(x => x["FIELD_NAME"].ToString().Trim() == c_OT2.ToString().Trim())
                        .Select(x => x["DISPLAY_NAME"])
                        .SingleOrDefault();
                    _OT15 = query2.ToString().Trim();
                    _OT1_DESC = "OT15";

                    var query3 = dtCFG_LAYOUT.AsEnumerable()
                        .Where(x => x["FIELD_NAME"].ToString().Trim() == c_OT3.ToString().Trim())
                        .Select(x => x["DISPLAY_NAME"])
                        .SingleOrDefault();
                    _OT20 = query3.ToString().Trim();
                    _OT2_DESC = "OT20";

                    // Set when an _OT4 field is configured. It gates both the fourth description
                    // lookup and the fourth overtime total, so layouts with three fields never
                    // read an _OT4 value.
                    bool InvalidFieldName = false;
                    // Stops at the first _OT4 row; the SingleOrDefault lookup below still throws
                    // if there are two.
                    foreach (DataRow translayout in dtCFG_LAYOUT.Rows)
                    {
                        string FIELD_NAME = translayout["FIELD_NAME"].ToString().Trim();
                        if (FIELD_NAME == c_OT4)
                        {
                            InvalidFieldName = true;
                            break;
                        }
                    }
                    if (InvalidFieldName)
                    {
                        var query4 = dtCFG_LAYOUT.AsEnumerable()
                        .Where(x => x["FIELD_NAME"].ToString().Trim() == c_OT4.ToString().Trim())
                        .Select(x => x["DISPLAY_NAME"])
                        .SingleOrDefault();
                        _OT40 = query4.ToString().Trim();
                        OTDESC = "OT40";
                    }

                    dtTRANSTIMESHEET = Processdal.GetTMSTransJobsData(param, this.zo);
                    // DataView.ToTable with distinct set to true yields one row per unique
                    // employee, job and activity combination, so each combination is processed
                    // exactly once.
                    DataTable jobauditcode = new DataView(dtTRANSTIMESHEET).ToTable(true, new string[] { "EMP_NO", "JOB_NO", "ACTIVITY_NO" });
                    // One iteration per combination. Its timesheet rows are found again below,
                    // because the distinct table keeps only the three key columns.
                    foreach (DataRow jobcode in jobauditcode.Rows)
                    {
                        // Temporary object that only carries the group keys into the filter below;
                        // the rows actually added are created anew.
                        RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                        RPTRX2.EMPCODE = jobcode["EMP_NO"].ToString().Trim();
                        RPTRX2.COST_CENTRE = jobcode["JOB_NO"].ToString().Trim();
                        RPTRX2.DEPARTMENT = jobcode["ACTIVITY_NO"].ToString().Trim();

                        // Collects the group's timesheet rows by comparing trimmed values. For
                        // example, two rows for the same employee, job and activity with NM_HRS 4
                        // and 3.5 give one BASIC row with FREQ 7.5.
                        var rowtransjobs = dtTRANSTIMESHEET.AsEnumerable()
                        .Where(x => x["EMP_NO"].ToString().Trim() == RPTRX2.EMPCODE.ToString().Trim() && x["ACTIVITY_NO"].ToString().Trim() == RPTRX2.DEPARTMENT.ToString().Trim() && x["JOB_NO"].ToString().Trim() == RPTRX2.COST_CENTRE.ToString().Trim())
                        .ToList();

                        // Always true for a combination taken from the same table, unless trimming
                        // makes the filter miss rows whose keys differ only in spaces.
                        if (rowtransjobs.Count() > 0)
                        {
                            //BASIC
                            double dNM_HRS = 0;
                            // Each hour type is summed separately and becomes its own row only
                            // when its total is not zero. A group therefore yields between zero
                            // and eight rows: BASIC, four overtime rows and three restday rows.
                            foreach (DataRow rtj in rowtransjobs)
                            {
                                dNM_HRS += Convert.ToDouble(rtj["NM_HRS"].ToString().Trim());
                            }
                            // A zero total, including positive and negative hours that cancel out,
                            // writes no BASIC row for the group.
                            if (dNM_HRS != 0)
                            {
                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                RPTRX2.EMPCODE = rowtransjobs[0]["EMP_NO"].ToString().Trim();
                                RPTRX2.COST_CENTRE = rowtransjobs[0]["JOB_NO"].ToString().Trim();
                                RPTRX2.DEPARTMENT = rowtransjobs[0]["ACTIVITY_NO"].ToString().Trim();
                                // Every row of a group takes its keys from the group's first
                                // timesheet row, trimmed, so all rows of one combination share the
                                // same cost centre and department text.
                                RPTRX2.Period = period;
                                RPTRX2.FREQ = dNM_HRS;
                                // Rows from the timesheet load carry cycle E and source document
                                // I; rows that DoCosting and DoDistribution write carry source
                                // document P.
                                RPTRX2.Cycle = "E";
                                RPTRX2.SOURCE_DOCUMENT = "I";
                                // Every hour row is dated on the first day of the period, whatever
                                // dates the timesheet rows had.
                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                RPTRX2.ALLW_DED_CODE = "BASIC";
                                // DESCR 1000_BASIC is the value UPDATECTR matches when DoCosting
                                // prorates the employee's BASIC amount over these rows.
                                RPTRX2.DESCR = "1000_BASIC";
                                rows.Add(RPTRX2);
                            }

                            //OT10
                            double dOT1 = 0;
                            // The first overtime column, _OT1, summed per group.
                            foreach (DataRow rtj in rowtransjobs)
                            {
                                dOT1 += Convert.ToDouble(rtj["_OT1"].ToString().Trim());
                            }
                            if (dOT1 != 0)
                            {
                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                RPTRX2.EMPCODE = rowtransjobs[0]["EMP_NO"].ToString().Trim();
                                RPTRX2.COST_CENTRE = rowtransjobs[0]["JOB_NO"].ToString().Trim();
                                RPTRX2.DEPARTMENT = rowtransjobs[0]["ACTIVITY_NO"].ToString().Trim();
                                RPTRX2.Period = period;
                                RPTRX2.FREQ = dOT1;
                                RPTRX2.Cycle = "E";
                                RPTRX2.SOURCE_DOCUMENT = "I";
                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                // ALLW_DED_CODE holds the fixed code OT10 while DESCR holds the
                                // configured display name. DoCosting looks up the row by this code
                                // to learn the description it passes to UPDATECTR.
                                RPTRX2.ALLW_DED_CODE = _OT10_DESC;
                                RPTRX2.DESCR = _OT10;
                                rows.Add(RPTRX2);
                            }

                            //OT15
                            double dOT2 = 0;
                            // The second overtime column, _OT2, summed and coded OT15.
                            foreach (DataRow rtj in rowtransjobs)
                            {
                                dOT2 += Convert.ToDouble(rtj["_OT2"].ToString().Trim());
                            }
                            if (dOT2 != 0)
                            {
                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                RPTRX2.EMPCODE = rowtransjobs[0]["EMP_NO"].ToString().Trim();
                                RPTRX2.COST_CENTRE = rowtransjobs[0]["JOB_NO"].ToString().Trim();
                                RPTRX2.DEPARTMENT = rowtransjobs[0]["ACTIVITY_NO"].ToString().Trim();
                                RPTRX2.Period = period;
                                RPTRX2.FREQ = dOT2;
                                RPTRX2.Cycle = "E";
                                RPTRX2.SOURCE_DOCUMENT = "I";
                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                RPTRX2.ALLW_DED_CODE = _OT1_DESC;
                                RPTRX2.DESCR = _OT15;
                                rows.Add(RPTRX2);
                            }

                            //OT20
                            double dOT3 = 0;
                            // The third overtime column, _OT3, summed and coded OT20.
                            foreach (DataRow rtj in rowtransjobs)
                            {
                                dOT3 += Convert.ToDouble(rtj["_OT3"].ToString().Trim());
                            }
                            if (dOT3 != 0)
                            {
                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                RPTRX2.EMPCODE = rowtransjobs[0]["EMP_NO"].ToString().Trim();
                                RPTRX2.COST_CENTRE = rowtransjobs[0]["JOB_NO"].ToString().Trim();
                                RPTRX2.DEPARTMENT = rowtransjobs[0]["ACTIVITY_NO"].ToString().Trim();
                                RPTRX2.Period = period;
                                RPTRX2.FREQ = dOT3;
                                RPTRX2.Cycle = "E";
                                RPTRX2.SOURCE_DOCUMENT = "I";
                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                RPTRX2.ALLW_DED_CODE = _OT2_DESC;
                                RPTRX2.DESCR = _OT20;
                                rows.Add(RPTRX2);
                            }
                            // The fourth overtime row is only built when the layout lists _OT4; it
                            // is coded OT40 with the configured display name.
                            if (InvalidFieldName)
                            {
                                //OT40
                                double dOT_3 = 0;
                                foreach (DataRow rtj in rowtransjobs)
                                {
                                    // Rows whose table lacks the _OT4 column add nothing, so the
                                    // layout may list the field even when the timesheet query does
                                    // not return it.
                                    if (rtj.Table.Columns.Contains("_OT4"))
                                        dOT_3 += Convert.ToDouble(rtj["_OT4"].ToString().Trim());
                                }
                                if (dOT_3 != 0)
                                {
                                    RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                    RPTRX2.EMPCODE = rowtransjobs[0]["EMP_NO"].ToString().Trim();
                                    RPTRX2.COST_CENTRE = rowtransjobs[0]["JOB_NO"].ToString().Trim();
                                    RPTRX2.DEPARTMENT = rowtransjobs[0]["ACTIVITY_NO"].ToString().Trim();
                                    RPTRX2.Period = period;
                                    RPTRX2.FREQ = dOT_3;
                                    RPTRX2.Cycle = "E";
                                    RPTRX2.SOURCE_DOCUMENT = "I";
                                    RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                    RPTRX2.ALLW_DED_CODE = OTDESC;
                                    RPTRX2.DESCR = _OT40;
                                    rows.Add(RPTRX2);
                                }
                            }

                            //RD05 Hours
                            double dArrPublicHols = 0;
                            // Restday hours have no column of their own: WK_HRS is added for every
                            // timesheet row whose _DR1 value is not zero. For example, rows with
                            // WK_HRS 8 and _DR1 1, and with WK_HRS 4 and _DR1 0, give an RD05 row
                            // with FREQ 8.
                            foreach (DataRow rtj in rowtransjobs)
                            {
                                // A row flagged in more than one _DR column counts its WK_HRS in
                                // each matching restday total.
                                if (Convert.ToDouble(rtj["_DR1"].ToString().Trim()) != 0)
                                {
                                    dArrPublicHols += Convert.ToDouble(rtj["WK_HRS"].ToString().Trim());
                                }
                            }
                            if (dArrPublicHols != 0)
                            {
                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                RPTRX2.EMPCODE = rowtransjobs[0]["EMP_NO"].ToString().Trim();
                                RPTRX2.COST_CENTRE = rowtransjobs[0]["JOB_NO"].ToString().Trim();
                                RPTRX2.DEPARTMENT = rowtransjobs[0]["ACTIVITY_NO"].ToString().Trim();
                                RPTRX2.Period = period;
                                RPTRX2.FREQ = dArrPublicHols;
                                RPTRX2.Cycle = "E";
                                RPTRX2.SOURCE_DOCUMENT = "I";
                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                RPTRX2.ALLW_DED_CODE = "RD05";
                                RPTRX2.DESCR = "RD05";
                                rows.Add(RPTRX2);
                            }

                            //RD10
                            double dArrOffDays = 0;
                            // Same rule with the _DR2 flag, producing the RD10 row.
                            foreach (DataRow rtj in rowtransjobs)
                            {
                                if (Convert.ToDouble(rtj["_DR2"].ToString().Trim()) != 0)
                                {
                                    dArrOffDays += Convert.ToDouble(rtj["WK_HRS"].ToString().Trim());
                                }
                            }
                            if (dArrOffDays != 0)
                            {
                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                RPTRX2.EMPCODE = rowtransjobs[0]["EMP_NO"].ToString().Trim();
                                RPTRX2.COST_CENTRE = rowtransjobs[0]["JOB_NO"].ToString().Trim();
                                RPTRX2.DEPARTMENT = rowtransjobs[0]["ACTIVITY_NO"].ToString().Trim();
                                RPTRX2.Period = period;
                                RPTRX2.FREQ = dArrOffDays;
                                RPTRX2.Cycle = "E";
                                RPTRX2.SOURCE_DOCUMENT = "I";
                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                RPTRX2.ALLW_DED_CODE = "RD10";
                                RPTRX2.DESCR = "RD10";
                                rows.Add(RPTRX2);
                            }

                            //RD20
                            double adArrOffDays = 0;
                            // Same rule with the _DR3 flag, producing the RD20 row.
                            foreach (DataRow rtj in rowtransjobs)
                            {
                                if (Convert.ToDouble(rtj["_DR3"].ToString().Trim()) != 0)
                                {
                                    adArrOffDays += Convert.ToDouble(rtj["WK_HRS"].ToString().Trim());
                                }
                            }
                            if (adArrOffDays != 0)
                            {
                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                RPTRX2.EMPCODE = rowtransjobs[0]["EMP_NO"].ToString().Trim();
                                RPTRX2.COST_CENTRE = rowtransjobs[0]["JOB_NO"].ToString().Trim();
                                RPTRX2.DEPARTMENT = rowtransjobs[0]["ACTIVITY_NO"].ToString().Trim();
                                RPTRX2.Period = period;
                                RPTRX2.FREQ = adArrOffDays;
                                RPTRX2.Cycle = "E";
                                RPTRX2.SOURCE_DOCUMENT = "I";
                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                RPTRX2.ALLW_DED_CODE = "RD20";
                                RPTRX2.DESCR = "RD20";
                                rows.Add(RPTRX2);
                            }

                        }


                    }

                    // Single batch insert of every row built above; it receives an empty list when
                    // no group had a non-zero total.
                    Processdal.InsertRPTRX2(rows, this.zo);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Only a connection opened by this method is closed here; a shared one stays open
                // for DoCosting.
                if (blnDBOpened)
                {
                    if (this.zo != null) this.zo.CloseConnection();
                    this.zo = null;
                }
            }
        }

        /// <summary>
        /// Splits each employee's payroll amounts across cost centres for the period and writes the
        /// pieces to RPTRX2. Employees come from GetPHTRX. An employee with rows from
        /// GetPHTRX2ByPeriod gets overtime, restday and BASIC amounts prorated over those rows by
        /// FREQ, and then has its cost-centre percentages rebuilt. An employee without such rows
        /// gets overtime and BASIC split by the stored D_PERCENT. Both kinds then go through the
        /// payout, fixed pay field, allowance and headcount distributions. Any exception stops the
        /// loop and propagates.
        /// </summary>
        public void DoCosting(Period period, Dictionary<string, object> param, AccessToken accesstoken)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable drCPC = new DataTable();
            DataTable drTRANSCPC = new DataTable();
            DataTable drCOSTCTR = new DataTable();
            DataTable drOT = new DataTable();
            DataTable drOTTRANSPayCode = new DataTable();
            DataTable dtALLW = new DataTable();
            DataTable dtOTRelation = new DataTable();
            DataTable dtincidentaltable = new DataTable();
            dtincidentaltable.Columns.Add("EMPLOYEE", typeof(string));
            dtincidentaltable.Columns.Add("DESCRIPTION", typeof(string));

            string curEMPCode = "";
            double MyPercent;
            double TotalAmt = 0;
            TMSProjectCostingDAL dal = new TMSProjectCostingDAL();
            Lorrerex.eSolution.ePayroll.BO.RPTRX2 RPTRX2; List<Lorrerex.eSolution.ePayroll.BO.RPTRX2> rows = new List<Lorrerex.eSolution.ePayroll.BO.RPTRX2>();
            string Year = period.Year;
            string Month = period.Month;
            string PDATE = "01/" + Month.ToString().PadLeft(2, '0') + "/" + Year;
            // arrayCPC and arrayMCC are parallel lists. Entry j of the first names a payroll
            // column whose amount is distributed, and entry j of the second is the DESCR written
            // for it. Both must keep the same length and order, or the loop below reads past the
            // end or pairs the wrong description.
            ArrayList arrayCPC = new ArrayList();
            ArrayList arrayMCC = new ArrayList();

            arrayCPC.Add("GROSS_WAGE");
            arrayCPC.Add("RESTAMT");
            arrayCPC.Add("SHIFTAMT");
            arrayCPC.Add("TOTAL_CPF");
            arrayCPC.Add("TOTAL_NPL");
            arrayCPC.Add("CPFEMPER");
            arrayCPC.Add("SDF");
            arrayCPC.Add("FWL");
            arrayCPC.Add("CPFEMPEE");
            arrayCPC.Add("NETT_WAGE");
            arrayCPC.Add("NETT_CHEQ");
            arrayCPC.Add("NETT_CASH");

            arrayMCC.Add("6001-GROSSWAGE$");
            arrayMCC.Add("4000-RESTAMT$");
            arrayMCC.Add("4001-SHIFTAMT$");
            arrayMCC.Add("8001-TOTAL CPF");
            arrayMCC.Add("5000-NPL");
            arrayMCC.Add("8002-CPFEMPER");
            arrayMCC.Add("8001-SDF");
            arrayMCC.Add("8002-FWL");
            arrayMCC.Add("6000-CPFEMPEE");
            arrayMCC.Add("7000-NETT_GIRO");
            arrayMCC.Add("7001-NETT_CHEQ");
            arrayMCC.Add("7002-NETT_CASH");


            bool blnDBOpened = false;
            try
            {
                if (this.zo == null)
                {
                    blnDBOpened = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(Token);
                }
                // All source tables are read once for the whole period; the per-employee work
                // below filters in-memory copies of them.
                drTRANSCPC = dal.GetPHTRX2ByPeriod(param, this.zo);
                drCPC = dal.GetPHTRX(period, param, this.zo);
                drCOSTCTR = dal.GetCOSTCTRByPeriod(param, this.zo);
                // drOT lists the overtime rates. Whether it has an OT_DESC column decides which
                // overtime mapping is used below, in both the prorating and the percentage branch.
                drOT = dal.GetOTRate(param, this.zo);
                drOTTRANSPayCode = dal.GetPHTRXALLWAndOTRD(param, this.zo);
                dtALLW = dal.GetALLW(param, this.zo);
                // dtOTRelation supplies the LINK_C text that marks OT40 pay codes when drOT has an
                // OT_DESC column.
                dtOTRelation = dal.GetOTRelation(param, this.zo);
                // One pass per payroll row. curEMPCode keys every filter in the loop body, and the
                // row's own columns supply BASIC, payout and the fixed pay amounts.
                foreach (DataRow row in drCPC.Rows)
                {
                    curEMPCode = row["EMPCODE"].ToString().Trim();
                    // RowFilter builds a filtered view and ToTable copies it. dt1, dt2 and dt
                    // therefore hold only this employee's rows, and changes to them, such as the
                    // allowance grouping below, do not touch the source tables.
                    drCOSTCTR.DefaultView.RowFilter = "EMPCODE='" + curEMPCode + "'";
                    DataTable dt1 = drCOSTCTR.DefaultView.ToTable();
                    List<DataRow> drCOSTCTR1 = dt1.AsEnumerable().ToList();
                    drOTTRANSPayCode.DefaultView.RowFilter = "EMPCODE='" + curEMPCode + "'";
                    DataTable dt2 = drOTTRANSPayCode.DefaultView.ToTable();
                    drTRANSCPC.DefaultView.RowFilter = "EMPCODE='" + curEMPCode + "'";
                    DataTable dt = drTRANSCPC.DefaultView.ToTable();
                    List<DataRow> drTRANSCPC1 = dt.AsEnumerable().ToList();
                    // The branch depends on whether the employee has rows from GetPHTRX2ByPeriod.
                    // With rows, amounts are prorated over them by FREQ; without rows, the stored
                    // D_PERCENT of each cost centre is used.
                    if (drTRANSCPC1.Count() > 0)
                    {
                        // Per-employee state. OTDESC starts empty for every employee, which
                        // restarts the positional overtime codes below.
                        string OTCODE = "";
                        string OTDESC = "";
                        //get OT codes and descr
                        string PAYCODE = "";
                        string DESCR = "";
                        string OTDESCR = "";
                        string ac_code = string.Empty;
                        string ac_desc = string.Empty;
                        string _code = string.Empty;
                        string _desc = string.Empty;
                        string _occode = string.Empty;
                        bool OT_DESC = false;
                        string PayC = string.Empty;
                        // Checks whether the rate table has a column whose name contains OT_DESC;
                        // the loop stops at the first match.
                        foreach (DataColumn dr in drOT.Columns)
                        {
                            if (dr.ColumnName.Contains("OT_DESC")) { OT_DESC = true; break; }
                            else OT_DESC = false;
                        }
                        // Without OT_DESC, codes are assigned by position. Each rate in drOT that
                        // has overtime rows for the employee moves OTDESC one step along OT10,
                        // OT15, OT20, OT30, so the order of drOT rows decides the code.
                        if (!OT_DESC)
                        {
                            foreach (System.Data.DataRow drOT_Rate in drOT.Rows)
                            {
                                OTCODE = drOT_Rate["OT_RATE"].ToString().Trim();
                                //OT Codes Check
                                List<DataRow> drOTTRANSPayCode1 = dt2.AsEnumerable()
                                        .Where(x => x["TRANSTYPE"].ToString().Trim() == "OVERTIME" && x["FACTOR"].ToString().Trim() == drOT_Rate["OT_RATE"].ToString().Trim())
                                        .ToList();
                                // A rate with no overtime rows for the employee leaves OTDESC
                                // unchanged and writes nothing below, because the sum finds no
                                // rows.
                                if (drOTTRANSPayCode1.Count() > 0)
                                {
                                    foreach (DataRow dr in drOTTRANSPayCode1)
                                    {
                                        ac_code = dr["FACTOR"].ToString().Trim();
                                    }
                                    // ac_code is the FACTOR of the last matching row, which equals
                                    // OTCODE because the filter matched on it, so the choice
                                    // depends on OTDESC's current step. Example: with rates 1, 1.5
                                    // and 2 and overtime only at 1 and 2, rate 1 gets OT10, 1.5
                                    // changes nothing, and rate 2 gets OT15.
                                    if (ac_code == OTCODE && OTDESC == "")//match
                                        OTDESC = "OT10";
                                    else if (ac_code == OTCODE && OTDESC == "OT10")
                                        OTDESC = "OT15";
                                    else if (ac_code == OTCODE && OTDESC == "OT15")
                                        OTDESC = "OT20";
                                    else if (ac_code == OTCODE && OTDESC == "OT20")
                                        OTDESC = "OT30";
                                    else if (ac_code == OTCODE && OTDESC == "OT40")
                                        OTDESC = "OT40";
                                }

                                // DESCR is taken from the employee's row whose ALLW_DED_CODE
                                // equals the chosen code, which is the display name the timesheet
                                // load wrote; it stays empty when no such row exists.
                                DESCR = string.Empty;
                                DataRow dr1 = drTRANSCPC.AsEnumerable()
                                        .Where(x => x["EMPCODE"].ToString().Trim() == curEMPCode && x["ALLW_DED_CODE"].ToString().Trim() == OTDESC).ToList().FirstOrDefault();

                                if (dr1 != null)
                                {
                                    DESCR = dr1["DESCR"].ToString().Trim();
                                }
                                // Sums AMT_EE of the employee's overtime rows at this rate. A zero
                                // total is not prorated, so no RPTRX2 row is touched for it.
                                List<DataRow> drOTTRANSPayCode2 = dt2.AsEnumerable()
                                        .Where(x => x["TRANSTYPE"].ToString().Trim() == "OVERTIME" && x["FACTOR"].ToString().Trim() == OTCODE.Trim())
                                        .ToList();
                                if (drOTTRANSPayCode2.Count() > 0)
                                {
                                    double amt = 0;
                                    foreach (DataRow dr in drOTTRANSPayCode2)
                                    {
                                        amt = amt + Convert.ToDouble(dr["AMT_EE"].ToString().Trim());
                                    }
                                    // UPDATECTR spreads the amount over the employee's rows whose
                                    // DESCR equals DESCR, in proportion to their FREQ.
                                    if (amt != 0)
                                        UPDATECTR(curEMPCode, drTRANSCPC1, period.Value.ToString().Trim(), OTDESC, DESCR, amt, period, param, accesstoken);
                                }
                            }
                        }
                        else
                        {
                            // With OT_DESC, rows must match both the rate and the rate's OT_DESC
                            // pay code. OTDESCR keeps this rate's OT_DESC text for the OT40 test
                            // below.
                            foreach (System.Data.DataRow drOT_Rate in drOT.Rows)
                            {
                                OTCODE = drOT_Rate["OT_RATE"].ToString().Trim();
                                OTDESCR = drOT_Rate["OT_DESC"].ToString().Trim();
                                DESCR = string.Empty;
                                // Only the last dtOTRelation row survives this loop. Its LINK_C is
                                // split at ':' and the second piece becomes PAYCODE, or an empty
                                // string when there is no ':'. For instance, LINK_C "A:B" gives
                                // PAYCODE "B".
                                foreach (DataRow dd in dtOTRelation.Rows)
                                {
                                    ac_code = dd["LINK_C"].ToString().Trim();
                                    ac_desc = dd["LINK_L"].ToString().Trim();
                                }
                                string[] c_code = ac_code.Split(':');
                                PAYCODE = c_code.Length > 1 ? c_code[1].Trim() : string.Empty;

                                List<DataRow> drOTTRANSPayCode1 = dt2.AsEnumerable()
                                        .Where(x => x["TRANSTYPE"].ToString().Trim() == "OVERTIME" && x["FACTOR"].ToString().Trim() == drOT_Rate["OT_RATE"].ToString().Trim() && x["PAYCODE"].ToString().Trim() == drOT_Rate["OT_DESC"].ToString().Trim())
                                        .ToList();
                                // When rows exist, an OTDESC of OT40 left by the previous rate is
                                // first reset to empty, so the positional sequence restarts at
                                // OT10 after an OT40 rate. Otherwise OTDESC advances one step, as
                                // in the other branch.
                                if (drOTTRANSPayCode1.Count() > 0)
                                {
                                    //OT Codes Check
                                    OTDESC = OTDESC == "OT40" ? "" : OTDESC;
                                    foreach (DataRow dr in drOTTRANSPayCode1)
                                    {
                                        ac_code = dr["FACTOR"].ToString().Trim();
                                        ac_desc = dr["PAYCODE"].ToString().Trim();
                                    }
                                    if (ac_code == OTCODE && OTDESC == "")//match
                                        OTDESC = "OT10";
                                    else if (ac_code == OTCODE && OTDESC == "OT10")
                                        OTDESC = "OT15";
                                    else if (ac_code == OTCODE && OTDESC == "OT15")
                                        OTDESC = "OT20";
                                    else if (ac_code == OTCODE && OTDESC == "OT20")
                                        OTDESC = "OT30";

                                }
                                // A rate whose OT_DESC text, with spaces removed, contains PAYCODE
                                // is booked as OT40 regardless of its position; other rates use
                                // the positional code. Example: OT_DESC "B X" becomes "BX", which
                                // contains PAYCODE "B".
                                if (OTDESCR.Replace(" ", "").Contains(PAYCODE))
                                {
                                    // Setting OTDESC here also affects the next rate, which then
                                    // restarts the sequence at OT10 through the reset above.
                                    OTDESC = "OT40";
                                    DataRow dr1 = drTRANSCPC.AsEnumerable()
                                       .Where(x => x["EMPCODE"].ToString().Trim() == curEMPCode && x["ALLW_DED_CODE"].ToString().Trim() == OTDESC).ToList().FirstOrDefault();

                                    if (dr1 != null)
                                    {
                                        DESCR = dr1["DESCR"].ToString().Trim();
                                    }
                                    // Same rate and pay code filter as above; only a non-zero
                                    // AMT_EE total is prorated over the OT40 rows.
                                    List<DataRow> drOTTRANSPayCode2 = dt2.AsEnumerable()
                                        .Where(x => x["TRANSTYPE"].ToString().Trim() == "OVERTIME" && x["FACTOR"].ToString().Trim() == OTCODE.Trim() && x["PAYCODE"].ToString().Trim() == drOT_Rate["OT_DESC"].ToString().Trim())
                                        .ToList();
                                    if (drOTTRANSPayCode2.Count() > 0)
                                    {
                                        double amt = 0;
                                        foreach (DataRow dr in drOTTRANSPayCode2)
                                        {
                                            amt = amt + Convert.ToDouble(dr["AMT_EE"].ToString().Trim());
                                        }
                                        if (amt != 0)
                                            UPDATECTR(curEMPCode, drTRANSCPC1, period.Value.ToString().Trim(), OTDESC, DESCR, amt, period, param, accesstoken);
                                    }

                                }
                                else
                                {
                                    // Same lookup and proration with the positional code. If no
                                    // overtime rows matched this rate, OTDESC still holds the
                                    // previous code, but the sum below finds no rows and nothing
                                    // is updated.
                                    DataRow dr1 = drTRANSCPC.AsEnumerable()
                                       .Where(x => x["EMPCODE"].ToString().Trim() == curEMPCode && x["ALLW_DED_CODE"].ToString().Trim() == OTDESC).ToList().FirstOrDefault();

                                    if (dr1 != null)
                                    {
                                        DESCR = dr1["DESCR"].ToString().Trim();
                                    }
                                    List<DataRow> drOTTRANSPayCode2 = dt2.AsEnumerable()
                                        .Where(x => x["TRANSTYPE"].ToString().Trim() == "OVERTIME" && x["FACTOR"].ToString().Trim() == OTCODE.Trim() && x["PAYCODE"].ToString().Trim() == drOT_Rate["OT_DESC"].ToString().Trim())
                                        .ToList();
                                    if (drOTTRANSPayCode2.Count() > 0)
                                    {
                                        double amt = 0;
                                        foreach (DataRow dr in drOTTRANSPayCode2)
                                        {
                                            amt = amt + Convert.ToDouble(dr["AMT_EE"].ToString().Trim());
                                        }
                                        if (amt != 0)
                                            UPDATECTR(curEMPCode, drTRANSCPC1, period.Value.ToString().Trim(), OTDESC, DESCR, amt, period, param, accesstoken);
                                    }
                                }
                            }
                        }

                        //ADDITIONAL RD05 RD10 RD20,Basic


                        //RD05
                        double RD05hrs = 0;
                        // Restday amounts are collected by pay code pair: AMT_EE of both the D and
                        // LDay# variants at 0.5 is added into one amount and prorated over rows
                        // described RD05.
                        var RD05Filter = dt2.AsEnumerable().Where(x => x["TRANSTYPE"].ToString().Trim() == "RESTDAY" && (x["PAYCODE"].ToString().Trim() == "0.5D Day" || x["PAYCODE"].ToString().Trim() == "0.5LDay#"));
                        if (RD05Filter.Count() > 0)
                        {
                            foreach (DataRow RD05 in RD05Filter)
                            {
                                RD05hrs += Convert.ToDouble(RD05["AMT_EE"].ToString().Trim());
                            }
                        }
                        // A zero total, including when no restday rows exist, skips the update.
                        if (RD05hrs != 0)
                        {
                            string _RD05_code = "0.5D Day";
                            string _RD05_desc = "RD05";
                            // The description RD05 makes UPDATECTR prorate over the employee's
                            // RD05 rows from the timesheet load; the code argument only appears in
                            // the zero-frequency log message.
                            UPDATECTR(curEMPCode, drTRANSCPC1, period.Value.ToString().Trim(), _RD05_code, _RD05_desc, RD05hrs, period, param, accesstoken);
                        }


                        //RD10
                        double RD10hrs = 0;
                        // Same pattern for the 1.0 pay codes, prorated over rows described RD10.
                        var RD10Filter = dt2.AsEnumerable().Where(x => x["TRANSTYPE"].ToString().Trim() == "RESTDAY" && (x["PAYCODE"].ToString().Trim() == "1.0D Day" || x["PAYCODE"].ToString().Trim() == "1.0LDay#"));
                        if (RD10Filter.Count() > 0)
                        {
                            foreach (DataRow RD10 in RD10Filter)
                            {
                                RD10hrs += Convert.ToDouble(RD10["AMT_EE"].ToString().Trim());
                            }
                        }
                        if (RD10hrs != 0)
                        {
                            string _RD10_code = "1.0D Day";
                            string _RD10_desc = "RD10";
                            UPDATECTR(curEMPCode, drTRANSCPC1, period.Value.ToString().Trim(), _RD10_code, _RD10_desc, RD10hrs, period, param, accesstoken);
                        }



                        //RD20
                        double RD20hrs = 0;
                        // Same pattern for the 1.5 pay codes, prorated over rows described RD20.
                        var RD20Filter = dt2.AsEnumerable().Where(x => x["TRANSTYPE"].ToString().Trim() == "RESTDAY" && (x["PAYCODE"].ToString().Trim() == "1.5D Day" || x["PAYCODE"].ToString().Trim() == "1.5LDay#"));
                        if (RD20Filter.Count() > 0)
                        {
                            foreach (DataRow RD20 in RD20Filter)
                            {
                                RD20hrs += Convert.ToDouble(RD20["AMT_EE"].ToString().Trim());
                            }
                        }
                        if (RD20hrs != 0)
                        {
                            string _RD20_code = "1.5D Day";
                            string _RD20_desc = "RD20";
                            UPDATECTR(curEMPCode, drTRANSCPC1, period.Value.ToString().Trim(), _RD20_code, _RD20_desc, RD20hrs, period, param, accesstoken);
                        }

                        //RD30
                        double RD30hrs = 0;
                        // Same pattern for the 2.0 pay codes, prorated over rows described RD30.
                        var RD30Filter = dt2.AsEnumerable().Where(x => x["TRANSTYPE"].ToString().Trim() == "RESTDAY" && (x["PAYCODE"].ToString().Trim() == "2.0D Day" || x["PAYCODE"].ToString().Trim() == "2.0LDay#"));
                        if (RD30Filter.Count() > 0)
                        {
                            foreach (DataRow RD30 in RD30Filter)
                            {
                                RD30hrs += Convert.ToDouble(RD30["AMT_EE"].ToString().Trim());
                            }
                        }
                        if (RD30hrs != 0)
                        {
                            string _RD30_code = "2.0D Day";
                            string _RD30_desc = "RD30";
                            UPDATECTR(curEMPCode, drTRANSCPC1, period.Value.ToString().Trim(), _RD30_code, _RD30_desc, RD30hrs, period, param, accesstoken);
                        }

                        //BASIC
                        if (Convert.ToDouble(row["BASIC"].ToString().Trim()) != 0)
                        {
                            // BASIC from the payroll row is prorated over rows described
                            // 1000_BASIC, the description the timesheet load gives its BASIC rows.
                            string _RD30_code = "BASIC";
                            string _RD30_desc = "1000_BASIC";
                            UPDATECTR(curEMPCode, drTRANSCPC1, period.Value.ToString().Trim(), _RD30_code, _RD30_desc, Convert.ToDouble(row["BASIC"].ToString().Trim()), period, param, accesstoken);
                        }
                        // After all prorations, the employee's cost-centre percentages are rebuilt
                        // from the FREQ of the employee's rows.
                        ReCalculateCONSTCTRTABLE(curEMPCode, period.Value.ToString().Trim(), accesstoken);
                        // Re-reads the period's cost-centre table and filters it to the employee,
                        // so the payout, pay fields, allowances and headcount below are split by
                        // the rebuilt percentages instead of those read at the start.
                        DataTable dtRecalc = dal.GetCOSTCTRByPeriod(param, this.zo);
                        dtRecalc.DefaultView.RowFilter = "EMPCODE='" + curEMPCode + "'";
                        drCOSTCTR1 = dtRecalc.DefaultView.ToTable().AsEnumerable().ToList();
                    }
                    else
                    {
                        //Overtime
                        if (drCOSTCTR1.Count() > 0)
                        {
                            // No rows to prorate over. Overtime and BASIC are split directly by
                            // each cost-centre row's D_PERCENT; an employee without cost-centre
                            // rows gets nothing written in this block.
                            string OTCODE = "";
                            string PAYCODE = "";
                            string OTDESC = string.Empty;
                            double TotalOT;
                            string DESCR = string.Empty;
                            bool OT_DESC = false;
                            string B = string.Empty;
                            string BASIC_code, BASIC_desc;
                            double BASIC_amt;

                            foreach (DataColumn dr in drOT.Columns)
                            {
                                if (dr.ColumnName.Contains("OT_DESC")) { OT_DESC = true; break; }
                                else OT_DESC = false;
                            }
                            // Maps the FACTOR of each overtime row to a description. ALLW_DED_CODE
                            // receives the raw FACTOR and DESCR the mapped text. A factor other
                            // than 1, 1.5, 2 or 3 keeps the description set by the previous row or
                            // rate.
                            if (!OT_DESC)
                            {
                                foreach (System.Data.DataRow drOT_Rate in drOT.Rows)
                                {
                                    List<DataRow> drOTTRANSPayCode1 = dt2.AsEnumerable()
                                            .Where(x => x["TRANSTYPE"].ToString().Trim() == "OVERTIME" && x["FACTOR"].ToString().Trim() == drOT_Rate["OT_RATE"].ToString().Trim())
                                            .ToList();
                                    if (drOTTRANSPayCode1.Count() > 0)
                                    {
                                        TotalOT = 0;
                                        foreach (DataRow dr2 in drOTTRANSPayCode1)
                                        {
                                            OTCODE = dr2["FACTOR"].ToString().Trim();
                                            switch (OTCODE)
                                            {
                                                case "1":
                                                    OTDESC = "OT10";
                                                    break;
                                                case "1.5":
                                                    OTDESC = "OT1.5";
                                                    break;
                                                case "2":
                                                    OTDESC = "OT2.0";
                                                    break;
                                                case "3":
                                                    OTDESC = "OT3.0";
                                                    break;
                                                default:
                                                    break;
                                            }
                                            // All rows at this rate are added up, so OTCODE and
                                            // OTDESC end up from the last row.
                                            TotalOT = TotalOT + Convert.ToDouble(dr2["AMT_EE"].ToString().Trim());
                                        }
                                        if (TotalOT != 0)
                                        {
                                            foreach (DataRow r in drCOSTCTR1)
                                            {
                                                string _percent = r["D_PERCENT"].ToString().Trim();
                                                if (_percent == string.Empty) { _percent = "0"; }
                                                MyPercent = Convert.ToDouble(_percent);
                                                // Split without a remainder correction. For example,
                                                // TotalOT 100 over 33.33, 33.33 and 33.33 percent
                                                // gives 33.33 for each row, 99.99 in total; FREQ
                                                // records the percent used.
                                                double PercentAmt = DoCalculateAmt(TotalOT, MyPercent);
                                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                                RPTRX2.EMPCODE = curEMPCode;
                                                RPTRX2.Period = period;
                                                RPTRX2.Cycle = "E";
                                                RPTRX2.ALLW_DED_CODE = OTCODE;
                                                RPTRX2.RATE = 0;
                                                RPTRX2.FREQ = MyPercent;
                                                RPTRX2.AMOUNT = PercentAmt;
                                                RPTRX2.SOURCE_DOCUMENT = "P";
                                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                                RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString();
                                                RPTRX2.DESCR = OTDESC;
                                                RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString();
                                                dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Rows must match both the rate and its OT_DESC pay code. A pay
                                // code containing the text derived from the first dtOTRelation row
                                // is booked as OT40; other rows get a code from their factor.
                                foreach (System.Data.DataRow drOT_Rate in drOT.Rows)
                                {
                                    List<DataRow> drOTTRANSPayCode1 = dt2.AsEnumerable()
                                            .Where(x => x["TRANSTYPE"].ToString().Trim() == "OVERTIME" && x["FACTOR"].ToString().Trim() == drOT_Rate["OT_RATE"].ToString().Trim() && x["PAYCODE"].ToString().Trim() == drOT_Rate["OT_DESC"].ToString().Trim())
                                            .ToList();

                                    if (drOTTRANSPayCode1.Count() > 0)
                                    {
                                        TotalOT = 0;
                                        foreach (DataRow dr2 in drOTTRANSPayCode1)
                                        {
                                            OTCODE = dr2["FACTOR"].ToString().Trim();
                                            PAYCODE = dr2["PAYCODE"].ToString().Trim();
                                            // dtOTRelation must have at least one row, or Rows[0]
                                            // throws. B is LINK_C after the first ':', trimmed,
                                            // with its last character dropped: "K: V;" gives "V;"
                                            // and then "V". A LINK_C without ':' keeps its whole
                                            // text minus the last character.
                                            B = dtOTRelation.Rows[0]["LINK_C"].ToString().Trim();
                                            B = B.Substring(B.IndexOf(":") + 1).Trim();
                                            B = B.Substring(0, B.Length - 1).ToString().Trim();
                                            // The test runs for every row, so the code used for
                                            // the whole rate is the one set by the rate's last
                                            // row.
                                            if (PAYCODE.Contains(B))
                                            {
                                                OTDESC = "OT40";
                                            }
                                            else
                                            {
                                                switch (OTCODE)
                                                {
                                                    case "1":
                                                        OTDESC = "OT10";
                                                        break;
                                                    case "1.5":
                                                        OTDESC = "OT15";
                                                        break;
                                                    case "2":
                                                        OTDESC = "OT20";
                                                        break;
                                                    case "3":
                                                        OTDESC = "OT30";
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                            TotalOT = TotalOT + Convert.ToDouble(dr2["AMT_EE"].ToString().Trim());
                                        }
                                        // DESCR comes from the employee's drTRANSCPC row with this
                                        // code. When none is found, DESCR keeps the value from the
                                        // previous rate, because it is not reset inside this loop.
                                        DataRow dr3 = drTRANSCPC.AsEnumerable()
                                            .Where(x => x["EMPCODE"].ToString().Trim() == curEMPCode && x["ALLW_DED_CODE"].ToString().Trim() == OTDESC).ToList().FirstOrDefault();

                                        if (dr3 != null)
                                        {
                                            DESCR = dr3["DESCR"].ToString().Trim();
                                        }
                                        // Each cost-centre row gets TotalOT times its percent over
                                        // 100, unrounded, with ALLW_DED_CODE set to the mapped
                                        // code and DESCR from the lookup above.
                                        if (TotalOT != 0)
                                        {
                                            foreach (DataRow r in drCOSTCTR1)
                                            {
                                                string _percent = r["D_PERCENT"].ToString().Trim();
                                                if (_percent == string.Empty) _percent = "0";
                                                MyPercent = Convert.ToDouble(_percent);
                                                double PercentAmt = DoCalculateAmt(TotalOT, MyPercent);
                                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                                RPTRX2.EMPCODE = curEMPCode;
                                                RPTRX2.Period = period;
                                                RPTRX2.Cycle = "E";
                                                RPTRX2.ALLW_DED_CODE = OTDESC;
                                                RPTRX2.RATE = 0;
                                                RPTRX2.FREQ = MyPercent;
                                                RPTRX2.AMOUNT = PercentAmt;
                                                RPTRX2.SOURCE_DOCUMENT = "P";
                                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                                RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString();
                                                RPTRX2.DESCR = DESCR;
                                                RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString();
                                                dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                                            }
                                        }
                                    }
                                }
                            }

                            //BASIC
                            BASIC_code = "BASIC";
                            // BASIC is split by D_PERCENT with the same unrounded formula, and
                            // FREQ records the percent used.
                            BASIC_desc = "1000_BASIC";
                            // The payroll row's BASIC must convert to double; a zero value writes
                            // no BASIC rows.
                            BASIC_amt = Convert.ToDouble(row["BASIC"].ToString().Trim());
                            if (BASIC_amt != 0)
                            {
                                foreach (DataRow r in drCOSTCTR1)
                                {
                                    string _percent = r["D_PERCENT"].ToString().Trim();
                                    if (_percent == string.Empty) { _percent = "0"; }
                                    MyPercent = Convert.ToDouble(_percent);
                                    double PercentAmt = DoCalculateAmt(BASIC_amt, MyPercent);
                                    RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                    RPTRX2.EMPCODE = curEMPCode;
                                    RPTRX2.Period = period;
                                    RPTRX2.Cycle = "E";
                                    RPTRX2.ALLW_DED_CODE = BASIC_code;
                                    RPTRX2.RATE = 0;
                                    RPTRX2.FREQ = MyPercent;
                                    RPTRX2.AMOUNT = PercentAmt;
                                    RPTRX2.SOURCE_DOCUMENT = "P";
                                    RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                    RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString();
                                    RPTRX2.DESCR = BASIC_desc;
                                    RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString();
                                    dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                                }
                            }
                        }
                    }


                    string Desc_ALLW2 = "PAYOUT";
                    string Code_AllW2 = "9988-TOTAL PAYOUT";
                    //Total Payout = NETT_WAGE_AMT + TOTAL_CPF + FWL + SDF
                    double dTotalPO = Convert.ToDouble(row["NETT_WAGE_AMT"].ToString().Trim()) + Convert.ToDouble(row["TOTAL_CPF"].ToString().Trim()) + Convert.ToDouble(row["FWL"].ToString().Trim()) + Convert.ToDouble(row["SDF"].ToString().Trim());
                    // The payout is the sum of the four payroll columns named in the comment
                    // above. It is distributed with a remainder correction, so the cost-centre
                    // pieces add up to it.
                    if (dTotalPO != 0)
                    {
                        DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), Desc_ALLW2, Code_AllW2, Convert.ToDateTime(PDATE), dTotalPO, period, accesstoken);
                    }
                    // Each fixed pay column with a non-zero value is distributed under its paired
                    // description. TOTAL_NPL itself is never written. When it is non-zero, it is
                    // replaced by up to three separate distributions for NPL_AMT, ABSENT_AMT and
                    // LATENESS_AMT, each only if that amount is non-zero.
                    for (int j = 0; j < arrayCPC.Count; j++)
                    {
                        string ArrayCPC = arrayCPC[j].ToString();
                        string ArrayMCC = arrayMCC[j].ToString();
                        // Every column named in arrayCPC must exist in the payroll row and convert
                        // to double. NPL_AMT, ABSENT_AMT and LATENESS_AMT are read only when
                        // TOTAL_NPL is non-zero.
                        double amt = Convert.ToDouble(row[ArrayCPC].ToString().Trim());
                        if (ArrayCPC.Trim() == "TOTAL_NPL" && amt != 0)
                        {
                            amt = Convert.ToDouble(row["NPL_AMT"].ToString().Trim());
                            if (amt != 0)
                            {
                                ArrayCPC = "NPL HOUR";
                                ArrayMCC = "5000-NPL$";
                                DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), ArrayCPC, ArrayMCC, Convert.ToDateTime(PDATE), amt, period, accesstoken);
                            }
                            amt = Convert.ToDouble(row["ABSENT_AMT"].ToString().Trim());
                            if (amt != 0)
                            {
                                ArrayCPC = "ABSENT";
                                ArrayMCC = "5001-ABSENT$";
                                DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), ArrayCPC, ArrayMCC, Convert.ToDateTime(PDATE), amt, period, accesstoken);
                            }
                            amt = Convert.ToDouble(row["LATENESS_AMT"].ToString().Trim());
                            if (amt != 0)
                            {
                                ArrayCPC = "LATENESS";
                                ArrayMCC = "5002-NPLHOUR$";
                                DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), ArrayCPC, ArrayMCC, Convert.ToDateTime(PDATE), amt, period, accesstoken);
                            }
                        }
                        else
                        {
                            if (amt != 0)
                            {
                                DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), ArrayCPC, ArrayMCC, Convert.ToDateTime(PDATE), amt, period, accesstoken);
                            }
                        }
                    }
                    // Additional Allowance     
                    string str_ALLW = "";
                    string str_ALLW2 = "";
                    double amt_ALLW = 0;
                    // Collapses the employee's pay-code rows by employee, pay code and type. The
                    // first row of each group receives the group's AMT_EE sum and stands for the
                    // group; for example, two ALLOW rows for one pay code with 30 and 20 become a
                    // single row with 50. Only ALLOW groups are kept. This runs after the overtime
                    // and restday sums have read dt2, so the rewritten AMT_EE does not affect
                    // them. EMPCODE, PAYCODE and TRANSTYPE must be non-null for the Trim calls.
                    List<DataRow> drALLW = dt2.AsEnumerable()
                             .GroupBy(r => new
                             {
                                 EMPCODE = r.Field<string>("EMPCODE").Trim(),
                                 PAYC = r.Field<string>("PAYCODE").Trim(),
                                 TRANSTYPE = r.Field<string>("TRANSTYPE").Trim(),
                             })
                             .Select(g =>
                             {
                                 var firstRow = g.First();
                                 // decimal.Parse needs every AMT_EE in the group to be numeric
                                 // text, or the grouping throws.
                                 firstRow.SetField("AMT_EE", g.Sum(r => decimal.Parse(r["AMT_EE"].ToString().Trim())));
                                 return firstRow;
                             })
                             .Where(x => x["TRANSTYPE"].ToString().Trim() == "ALLOW").ToList();


                    if (drALLW.Count() > 0)
                    {
                        foreach (DataRow drALLW1 in drALLW)
                        {
                            // Every allowance pay code must exist in dtALLW as ALLOW_CODE; a
                            // missing one reaches the throw below.
                            var queryALLW = dtALLW.AsEnumerable().Where(x => x["ALLOW_CODE"].ToString().Trim() == drALLW1["PAYCODE"].ToString().Trim());
                            if (queryALLW.Count() > 0)
                            {
                                str_ALLW = drALLW1["PAYCODE"].ToString().Trim();
                                foreach (DataRow rr in queryALLW)
                                {
                                    // DESCR is the pay code, prefixed by TRNNO as an integer and
                                    // an underscore when TRNNO is set; for example, TRNNO "05" and
                                    // pay code "AB" give "5_AB". When several dtALLW rows match,
                                    // the last one decides.
                                    if (rr["TRNNO"].ToString() == string.Empty)
                                    {
                                        str_ALLW2 = drALLW1["PAYCODE"].ToString().Trim();
                                    }
                                    else
                                    {
                                        str_ALLW2 = Convert.ToInt32(rr["TRNNO"].ToString()).ToString() + "_" + drALLW1["PAYCODE"].ToString().Trim();
                                    }
                                }
                                // The grouped sum written above is read back here and distributed
                                // with ALLW_DED_CODE set to the pay code.
                                amt_ALLW = Convert.ToDouble(drALLW1["AMT_EE"].ToString().Trim());
                                if (amt_ALLW != 0)
                                {
                                    DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), str_ALLW, str_ALLW2, Convert.ToDateTime(PDATE), amt_ALLW, period, accesstoken);
                                }

                            }
                            else
                            {
                                // Ends the whole costing run, not just this employee.
                                throw new Exception("Unable to locate Allowance code in Allowance Table for paycode '" + drALLW1["PAYCODE"].ToString().Trim() + "'.");
                            }
                        }
                    }


                    //Halder Count
                    string Desc_Headcount = "HEADCOUNT";
                    string Code_Headcount = "9000-HEADCOUNT";
                    // Headcount rows hold each cost centre's share of one person. AMOUNT is
                    // D_PERCENT / 100 rounded to two places, so 40 gives 0.4, and an empty percent
                    // gives 0.
                    if (drCOSTCTR1.Count() > 0)
                    {
                        foreach (DataRow r in drCOSTCTR1)
                        {
                            string _percent = r["D_PERCENT"].ToString().Trim();
                            if (_percent == string.Empty) { _percent = "0"; }
                            MyPercent = Convert.ToDouble(_percent);
                            // Math.Round without a mode rounds halves to even, unlike the
                            // away-from-zero rounding used in DoDistribution and UPDATECTR.
                            double PercentAmt = Math.Round((MyPercent / 100), 2);
                            RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                            RPTRX2.EMPCODE = curEMPCode;
                            RPTRX2.Period = period;
                            RPTRX2.Cycle = "E";
                            RPTRX2.ALLW_DED_CODE = Desc_Headcount;
                            RPTRX2.RATE = 0;
                            RPTRX2.FREQ = 0;
                            RPTRX2.AMOUNT = PercentAmt;
                            RPTRX2.SOURCE_DOCUMENT = "P";
                            RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                            RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString();
                            RPTRX2.DESCR = Code_Headcount;
                            RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString();
                            dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnDBOpened)
                {
                    this.CloseDB();
                }
            }
        }

        /// <summary>
        /// Returns the Percent share of TotalAmt without rounding; for example, 250 and 40 give
        /// 100. DoDistribution rounds the result, while the direct splits in DoCosting store it as
        /// it is.
        /// </summary>
        public double DoCalculateAmt(double TotalAmt, double Percent)
        {
            double result = ((TotalAmt * Percent) / 100);
            return result;
        }

        /// <summary>
        /// Writes one RPTRX2 row per cost-centre row, with ALLW_DED_CODE set to code, DESCR to
        /// codedesc, and AMOUNT split by D_PERCENT. Every row except the last gets its rounded
        /// share, and the last gets what is left, so the pieces sum to AMOUNT. Example: 100 over
        /// 33.33, 33.33 and 33.34 gives 33.33, 33.33 and 33.34; over 50 and 30 it gives 50 and 50,
        /// because the last row's own percent is ignored. An empty list writes nothing.
        /// </summary>
        public void DoDistribution(List<DataRow> drCOSTCTR1, string EMPCODE, string PERIOD, string code, string codedesc, DateTime pdate, double AMOUNT, Period period, AccessToken accesstoken)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            TMSProjectCostingDAL dal = new TMSProjectCostingDAL();
            Lorrerex.eSolution.ePayroll.BO.RPTRX2 RPTRX2;
            double MyPercent = 0;
            double PercentAmt = 0;
            double TotalPercent = 0;
            // Shares are rounded to two places, with halves rounded away from zero.
            int DecDigit = 2;
            int RowCnt = 0;
            int TotalCount = 0;
            bool blnDBOpened = false;

            try
            {
                // Reuses the shared connection when one is set; only a connection opened here is
                // closed in finally, through CloseDB.
                if (this.zo == null)
                {
                    blnDBOpened = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(Token);
                }
                if (drCOSTCTR1.Count() > 0)
                {
                    TotalCount = drCOSTCTR1.Count();
                    foreach (DataRow r in drCOSTCTR1)
                    {
                        RowCnt++;
                        string _percent = r["D_PERCENT"].ToString().Trim();
                        if (_percent == string.Empty) { _percent = "0"; }
                        MyPercent = Convert.ToDouble(_percent);
                        // Last row just put in the remaining to make up total
                        if (RowCnt == TotalCount)
                        {
                            // With a single cost-centre row this is the whole AMOUNT, whatever its
                            // percent.
                            PercentAmt = AMOUNT - TotalPercent;
                        }
                        else
                        {
                            // Example: AMOUNT 10 at 33.335 percent gives 3.3335, which is rounded
                            // to 3.33 and added to the running total.
                            PercentAmt = Math.Round(DoCalculateAmt(AMOUNT, MyPercent), DecDigit, System.MidpointRounding.AwayFromZero);
                            TotalPercent += PercentAmt;
                        }

                        RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                        RPTRX2.EMPCODE = EMPCODE;
                        RPTRX2.Period = period;
                        RPTRX2.Cycle = "E";
                        RPTRX2.ALLW_DED_CODE = code;
                        RPTRX2.RATE = 0;
                        RPTRX2.FREQ = 0;
                        RPTRX2.AMOUNT = PercentAmt;
                        RPTRX2.SOURCE_DOCUMENT = "P";
                        RPTRX2.PDATE = pdate;
                        RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString();
                        RPTRX2.DESCR = codedesc;
                        RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString();
                        // Each piece is passed to InsertUpdateToRPTRX2Table with FREQ and RATE set
                        // to zero.
                        dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnDBOpened)
                {
                    this.CloseDB();
                }
            }
        }

        #region UPDATECTR TABLE

        /// <summary>
        /// Prorates AMOUNT over the employee's rows in rowrptrx2 whose DESCR equals DESC, in
        /// proportion to each row's FREQ. Each row is written back through
        /// InsertUpdateToRPTRX2Table with every field copied except AMOUNT. The last row takes the
        /// remainder, so the parts sum to AMOUNT. Example: FREQ 2 and 6 with AMOUNT 100 give 25 and
        /// 75. CODE only appears in the log message.
        /// </summary>
        public void UPDATECTR(string EMPCODE, List<DataRow> rowrptrx2, string PERIOD, string CODE, string DESC, double AMOUNT, Period period, Dictionary<string, object> param, AccessToken accesstoken)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            TMSProjectCostingDAL dal = new TMSProjectCostingDAL();
            bool blnDBOpened = false;
            double FREQ = 0;
            double LINEAMT = 0;
            double TOTAL_LINEAMT = 0;
            int totalrowcnt = 0;
            int rowcnt = 0;
            try
            {
                if (this.zo == null)
                {
                    blnDBOpened = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(Token);
                }
                // Matching uses the trimmed DESCR, so the caller's DESC must equal the description
                // stored on the timesheet rows, such as RD05 or 1000_BASIC.
                List<DataRow> rows = rowrptrx2.AsEnumerable().Where(x => x["EMPCODE"].ToString().Trim() == EMPCODE && x["DESCR"].ToString().Trim() == DESC).ToList();
                if (rows.Count() > 0)
                {
                    foreach (DataRow r in rows)
                    {
                        ++totalrowcnt;
                        FREQ += Convert.ToDouble(r["FREQ"].ToString().Trim());
                    }
                    // When the matched rows' FREQ adds up to zero and AMOUNT is not zero, an
                    // Information entry with code 3000 is logged under TMSProjectCostingReport for
                    // the period, and the rows below are still written.
                    if (FREQ == 0 && AMOUNT != 0)
                    {
                        string Msg = " EMPLOYEE# " + EMPCODE + " CODE " + CODE + "  Error Code# 3000. Timesheet frequency zero value found!'";
                        Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL LogSystemDAL = new Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL();
                        Lorrerex.eSolution.ePayroll.BO.Log_System Log_System = new Lorrerex.eSolution.ePayroll.BO.Log_System();
                        Log_System.USERID = "";
                        Log_System.CATEGORY = "TMSProjectCostingReport";
                        Log_System.SUB_CATEGORY = "";
                        Log_System.ACTION = "GENERATE";
                        Log_System.LOGTYPE = LogType.Information.ToString();
                        Log_System.MESSAGE = Msg;
                        Log_System.STACK_TRACE = "";
                        Log_System.TIMESTAMP = DateTime.Now;
                        Log_System.Period = period.Value.ToString();
                        Log_System.Cycle = "E";
                        // These are the entries GenerateXLSX and GetLogSystemByPeriod return,
                        // since both read this category with log type Information.
                        LogSystemDAL.LogSystem_Insert(Log_System, this.zo);
                    }

                    foreach (DataRow r in rows)
                    {
                        ++rowcnt;
                        // Last row just put in the remaining to make up total
                        if (rowcnt == totalrowcnt)
                        {
                            // The last row's share is AMOUNT minus the rounded shares already
                            // assigned.
                            LINEAMT = AMOUNT - TOTAL_LINEAMT;
                        }
                        else
                        {
                            // Row share is its FREQ divided by the total FREQ, times AMOUNT,
                            // rounded to two places with halves away from zero.
                            LINEAMT = Math.Round(((Convert.ToDouble(r["FREQ"].ToString().Trim()) / FREQ) * AMOUNT), 2, System.MidpointRounding.AwayFromZero);
                            TOTAL_LINEAMT += LINEAMT;
                        }
                        Lorrerex.eSolution.ePayroll.BO.RPTRX2 RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                        RPTRX2.EMPCODE = r["EMPCODE"].ToString().Trim();
                        RPTRX2.Cycle = r["CYCLE"].ToString().Trim();
                        RPTRX2.ALLW_DED_CODE = r["ALLW_DED_CODE"].ToString().Trim();
                        RPTRX2.RATE = Convert.ToDouble(r["RATE"].ToString().Trim());
                        RPTRX2.FREQ = Convert.ToDouble(r["FREQ"].ToString().Trim());
                        RPTRX2.Period = period;
                        // Rounded again, so the remainder on the last row is also stored to two
                        // places.
                        RPTRX2.AMOUNT = Math.Round(LINEAMT, 2, System.MidpointRounding.AwayFromZero);
                        RPTRX2.SOURCE_DOCUMENT = r["SOURCE_DOCUMENT"].ToString().Trim();
                        RPTRX2.PDATE = Convert.ToDateTime(r["PDATE"].ToString().Trim());
                        RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString().Trim();
                        RPTRX2.DESCR = r["DESCR"].ToString().Trim();
                        RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString().Trim();
                        dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                    }
                }
                else
                {
                    // No matching rows. FREQ is still zero here, so any non-zero AMOUNT is logged
                    // with the same message and nothing is written for it.
                    if (FREQ == 0 && AMOUNT != 0)
                    {
                        string Msg = " EMPLOYEE# " + EMPCODE + " CODE " + CODE + "  Error Code# 3000. Timesheet frequency zero value found!'";
                        Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL LogSystemDAL = new Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL();
                        Lorrerex.eSolution.ePayroll.BO.Log_System Log_System = new Lorrerex.eSolution.ePayroll.BO.Log_System();
                        Log_System.USERID = "";
                        Log_System.CATEGORY = "TMSProjectCostingReport";
                        Log_System.SUB_CATEGORY = "";
                        Log_System.ACTION = "GENERATE";
                        Log_System.LOGTYPE = LogType.Information.ToString();
                        Log_System.MESSAGE = Msg;
                        Log_System.STACK_TRACE = "";
                        Log_System.TIMESTAMP = DateTime.Now;
                        Log_System.Period = period.Value.ToString();
                        Log_System.Cycle = "E";
                        LogSystemDAL.LogSystem_Insert(Log_System, this.zo);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnDBOpened)
                {
                    this.CloseDB();
                }
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds an employee's cost-centre percentages for a period from the FREQ of the rows
        /// GetPHTRX2ByPeriodAndEMPCODE returns. The old entries are deleted first. Each row's share
        /// of the total FREQ is then inserted as a percentage rounded to two places, and the last
        /// row receives 100 minus the others. Example: FREQ 1, 1 and 1 give 33.33, 33.33 and 33.34,
        /// and a single row gets 100. With no rows, the employee ends up with no cost-centre
        /// entries.
        /// </summary>
        public void ReCalculateCONSTCTRTABLE(string EMPCODE, string PERIOD, AccessToken accesstoken)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool blnDBOpened = false;
            double TOTAL_Amount = 0;
            double LINEAMT = 0;
            double TOTAL_LINEAMT = 0;
            try
            {
                if (this.zo == null)
                {
                    blnDBOpened = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(Token);
                }
                DataTable transdt = new DataTable();
                TMSProjectCostingDAL Processdal = new TMSProjectCostingDAL();
                Processdal.DeleteCOSTRbyEmpNOAndPeriod(PERIOD, EMPCODE, this.zo);
                transdt = Processdal.GetPHTRX2ByPeriodAndEMPCODE(PERIOD, EMPCODE, this.zo);
                // Only reached with at least one row, so the last-row index below is valid.
                if (transdt.Rows.Count > 0)
                {
                    int totalrowcnt = transdt.Rows.Count;

                    foreach (DataRow drCOSTCTR in transdt.Rows)
                    {
                        TOTAL_Amount += Convert.ToDouble(drCOSTCTR["FREQ"].ToString().Trim());
                    }
                    // The loop stops one short of the last row, which is inserted separately with
                    // the remainder.
                    for (int j = 0; j < transdt.Rows.Count - 1; j++)
                    {
                        LINEAMT = 0;
                        // Example: FREQ 3 out of a total of 8 gives 37.5 percent.
                        LINEAMT = Math.Round(((Convert.ToDouble(transdt.Rows[j]["FREQ"].ToString().Trim()) / TOTAL_Amount) * 100), 2, System.MidpointRounding.AwayFromZero);

                        Processdal.InsertDataCOSTCTRTable(transdt.Rows[j]["EMPCODE"].ToString().Trim(), PERIOD, transdt.Rows[j]["COST_CENTRE"].ToString(), transdt.Rows[j]["DEPARTMENT"].ToString(), LINEAMT, this.zo);
                        TOTAL_LINEAMT += LINEAMT;
                    }
                    LINEAMT = 0;
                    // Rounding keeps the remainder at two places; for example, 100 - 66.66 gives
                    // 33.34.
                    LINEAMT = Math.Round((100 - TOTAL_LINEAMT), 2, System.MidpointRounding.AwayFromZero);


                    Processdal.InsertDataCOSTCTRTable(transdt.Rows[totalrowcnt - 1]["EMPCODE"].ToString().Trim(), PERIOD, transdt.Rows[totalrowcnt - 1]["COST_CENTRE"].ToString(), transdt.Rows[totalrowcnt - 1]["DEPARTMENT"].ToString(), LINEAMT, this.zo);
                }
            }
            finally
            {
                if (blnDBOpened)
                {
                    if (this.zo != null) this.zo.CloseConnection();
                    this.zo = null;
                }
            }
        }

        /// <summary>
        /// Builds the result DataSet on a new connection that it always opens itself, replacing
        /// this.zo. It adds the report rows from the DAL as table RPTRX2, then the period's
        /// Information entries of the TMSProjectCostingReport category as table LOGSYSTEM. An error
        /// message on the connection after the report query becomes an exception, and the
        /// connection is closed on both the success path and the error path.
        /// </summary>
        public DataSet GenerateXLSX(Period period, Dictionary<string, object> param, AccessToken accesstoken)
        {
            try
            {
                DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
                this.zo = new DbConnect();
                this.zo.IsEncrypt = accesstoken.IsEncrypt;
                this.zo.OpenConnection(Token);

                DataSet ds = new DataSet();
                TMSProjectCostingDAL tmsprojectcostingdal = new TMSProjectCostingDAL();
                Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL logsystemdal = new Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL();
                DataTable dt1 = tmsprojectcostingdal.GenerateXLSX(period.Value.ToString(), param, this.zo);
                if (!String.IsNullOrEmpty(this.zo.ErrMsg))
                    throw new Exception(this.zo.ErrMsg);

                dt1.TableName = "RPTRX2";
                // A copy is added to the DataSet; the log table below is added directly.
                ds.Tables.Add(dt1.Copy());
                dt1.Dispose();

                DataTable dt2 = logsystemdal.LogSystemReport_GetAllByCategoryandLogType("TMSProjectCostingReport", "Information", period.Value.ToString(), this.zo);
                dt2.TableName = "LOGSYSTEM";
                ds.Tables.Add(dt2);
                dt2.Dispose();
                this.zo.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                // Closes the connection opened above before rethrowing, because this method always
                // owns its connection.
                this.zo.CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Uses whatever connection is in this.zo, so it must be called after one has been opened.
        /// It returns the trimmed COMPANYNAME of the first row, or an empty string when no row is
        /// found.
        /// </summary>
        public string GetCompanyNameByCompanyCode(Dictionary<string, object> param, string tableName)
        {
            CompanyDAL companydal = new CompanyDAL();
            DataTable CompanyNameDT = companydal.GetCompanyNameByCompanyCode(this.zo, param, tableName);
            string CompanyName = string.Empty;
            if (CompanyNameDT.Rows.Count > 0)
            {
                CompanyName = CompanyNameDT.Rows[0]["COMPANYNAME"].ToString().Trim();
            }
            return CompanyName;
        }

        /// <summary>
        /// Returns the period's Information log entries of the report category, read on a
        /// connection it opens and closes itself.
        /// </summary>
        public DataSet GetLogSystemByPeriod(string period, AccessToken accesstoken)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            this.zo = new DbConnect();
            DataSet ds = new DataSet();
            this.zo.IsEncrypt = accesstoken.IsEncrypt;
            this.zo.OpenConnection(Token);
            Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL logsystemdal = new Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL();
            DataTable dt1 = logsystemdal.LogSystemReport_GetAllByCategoryandLogType("TMSProjectCostingReport", "Information", period, this.zo);
            // This table is named LogSystem, while GenerateXLSX names the same data LOGSYSTEM.
            dt1.TableName = "LogSystem";
            ds.Tables.Add(dt1);
            dt1.Dispose();
            this.zo.CloseConnection();
            return ds;
        }
        #endregion

        #region Customize Project Costing
        /// <summary>
        /// Customized path. It uses the same frame as the standard report, but deletes with
        /// DeleteRPTRX2byLoginPeriodAndDocumentType, runs DoCosting_Customize without the timesheet
        /// load, closes the connection, and then builds the result with GenerateXLSX.
        /// </summary>
        public DataSet Generate_CustomizeProjectCostingReport(Period period, Dictionary<string, object> param, AccessToken accesstoken, ref string companyName)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            this.zo = new DbConnect();
            this.zo.IsEncrypt = accesstoken.IsEncrypt;
            this.zo.OpenConnection(Token);
            DataSet ds = new DataSet();
            try
            {
                companyName = GetCompanyNameByCompanyCode(param, "COMPANY");
                if (!string.IsNullOrEmpty(this.zo.ErrMsg))
                    throw new Exception(this.zo.ErrMsg);

                //delete before generate
                this.DeleteRPTRX2byLoginPeriodAndDocumentType(period, accesstoken);
                // Runs on the connection opened above, so DoCosting_Customize sees this.zo set and
                // leaves it open.
                this.DoCosting_Customize(period, param, accesstoken);
            }
            finally
            {
                if (this.zo != null) this.zo.CloseConnection();
            }

            // Runs after the finally block has closed the connection; GenerateXLSX opens its own.
            ds = GenerateXLSX(period, param, accesstoken);
            return ds;
        }

        /// <summary>
        /// Inserts head count rows per cost centre into RPTRX2
        /// </summary>
        public void UpdateHeadCountFromRPTRX2(Period period, Dictionary<string, object> param, AccessToken accesstoken)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable drTRANSCPC = new DataTable();
            DataTable drCOSTCTR = new DataTable();
            string curEMPCode = "";
            string Year = period.Year;
            string Month = period.Month;
            string PDATE = "01/" + Month.ToString().PadLeft(2, '0') + "/" + Year;
            TMSProjectCostingDAL dal = new TMSProjectCostingDAL();
            Lorrerex.eSolution.ePayroll.BO.RPTRX2 RPTRX2;
            bool blnDBOpened = false;
            try
            {
                if (this.zo == null)
                {
                    blnDBOpened = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(Token);
                }

                // Same period sources as DoCosting: employees come from GetPHTRX2ByPeriod and
                // percentages from the cost-centre table.
                drTRANSCPC = dal.GetPHTRX2ByPeriod(param, this.zo);
                drCOSTCTR = dal.GetCOSTCTRByPeriod(param, this.zo);

                // One pass per distinct EMPCODE value; the codes are compared before trimming, and
                // the trimmed code keys the filter.
                List<string> rows = drTRANSCPC.AsEnumerable().Select(table => table.Field<string>("EMPCODE")).Distinct().ToList();
                foreach (string row in rows)
                {
                    curEMPCode = row.ToString().Trim();
                    drCOSTCTR.DefaultView.RowFilter = "EMPCODE='" + curEMPCode + "'";
                    DataTable dt1 = drCOSTCTR.DefaultView.ToTable();
                    List<DataRow> drCOSTCTR1 = dt1.AsEnumerable().ToList();

                    //Halder Count
                    string Desc_Headcount = "HEADCOUNT";
                    string Code_Headcount = "9000-HEADCOUNT";
                    if (drCOSTCTR1.Count() > 0)
                    {
                        foreach (DataRow r in drCOSTCTR1)
                        {
                            string _percent = r["D_PERCENT"].ToString().Trim();
                            if (_percent == string.Empty) { _percent = "0"; }
                            double MyPercent = Convert.ToDouble(_percent);
                            // For example, D_PERCENT 25 gives AMOUNT 0.25; an empty percent counts
                            // as 0.
                            double PercentAmt = Math.Round((MyPercent / 100), 2);
                            RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                            RPTRX2.EMPCODE = curEMPCode;
                            RPTRX2.Period = period;
                            RPTRX2.Cycle = "E";
                            RPTRX2.ALLW_DED_CODE = Desc_Headcount;
                            RPTRX2.RATE = 0;
                            RPTRX2.FREQ = 0;
                            RPTRX2.AMOUNT = PercentAmt;
                            RPTRX2.SOURCE_DOCUMENT = "P";
                            RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                            RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString();
                            RPTRX2.DESCR = Code_Headcount;
                            RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString();
                            dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnDBOpened)
                {
                    this.CloseDB();
                }
            }
        }
        /// <summary>
        /// Delete according to document type and period value
        /// </summary>
        public void DeleteRPTRX2byLoginPeriodAndDocumentType(Period period, AccessToken accesstoken)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            TMSProjectCostingDAL TMSProjectCostingDAL = new TMSProjectCostingDAL();
            Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL LogSystemDAL = new Lorrerex.eSolution.ePayroll.DAL.LogSystemDAL();
            bool blnDBOpened = false;
            try
            {
                if (this.zo == null)
                {
                    blnDBOpened = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(Token);
                }
                TMSProjectCostingDAL.DeleteRPTRX2byLoginPeriodAndDocumentType(period, this.zo);
                // Also clears the period's log entries in the report category, as the standard
                // delete does.
                LogSystemDAL.LogSystem_DeleteByCategory("TMSProjectCostingReport", period.Value.ToString().Trim(), this.zo);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                if (blnDBOpened)
                {
                    if (this.zo != null) this.zo.CloseConnection();
                    this.zo = null;
                }
            }
        }

        /// <summary>
        /// Customized costing. Employees with no rows from GetPHTRX2ByPeriod are costed from
        /// scratch: overtime and BASIC are split by D_PERCENT, then payout, fixed pay fields,
        /// allowances and headcount go through the same steps as in DoCosting. Employees that
        /// already have rows only get their cost-centre percentages rebuilt by
        /// ReCalculateCONSTCTRTABLE, and no amounts are written for them. No OT relation table is
        /// read here.
        /// </summary>
        public void DoCosting_Customize(Period period, Dictionary<string, object> param, AccessToken accesstoken)
        {
            DbToken Token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable drCPC = new DataTable();
            DataTable drTRANSCPC = new DataTable();
            DataTable drCOSTCTR = new DataTable();
            DataTable drOT = new DataTable();
            DataTable drOTTRANSPayCode = new DataTable();
            DataTable dtALLW = new DataTable();
            DataTable dtincidentaltable = new DataTable();
            dtincidentaltable.Columns.Add("EMPLOYEE", typeof(string));
            dtincidentaltable.Columns.Add("DESCRIPTION", typeof(string));

            string curEMPCode = "";
            double MyPercent;
            double TotalAmt = 0;
            TMSProjectCostingDAL dal = new TMSProjectCostingDAL();
            Lorrerex.eSolution.ePayroll.BO.RPTRX2 RPTRX2; List<Lorrerex.eSolution.ePayroll.BO.RPTRX2> rows = new List<Lorrerex.eSolution.ePayroll.BO.RPTRX2>();
            string Year = period.Year;
            string Month = period.Month;
            string PDATE = "01/" + Month.ToString().PadLeft(2, '0') + "/" + Year;
            // Same parallel column and description lists as DoCosting; both must keep the same
            // length and order.
            ArrayList arrayCPC = new ArrayList();
            ArrayList arrayMCC = new ArrayList();

            arrayCPC.Add("GROSS_WAGE");
            arrayCPC.Add("RESTAMT");
            arrayCPC.Add("SHIFTAMT");
            arrayCPC.Add("TOTAL_CPF");
            arrayCPC.Add("TOTAL_NPL");
            arrayCPC.Add("CPFEMPER");
            arrayCPC.Add("SDF");
            arrayCPC.Add("FWL");
            arrayCPC.Add("CPFEMPEE");
            arrayCPC.Add("NETT_WAGE");
            arrayCPC.Add("NETT_CHEQ");
            arrayCPC.Add("NETT_CASH");

            arrayMCC.Add("6001-GROSSWAGE$");
            arrayMCC.Add("4000-RESTAMT$");
            arrayMCC.Add("4001-SHIFTAMT$");
            arrayMCC.Add("8001-TOTAL CPF");
            arrayMCC.Add("5000-NPL");
            arrayMCC.Add("8002-CPFEMPER");
            arrayMCC.Add("8001-SDF");
            arrayMCC.Add("8002-FWL");
            arrayMCC.Add("6000-CPFEMPEE");
            arrayMCC.Add("7000-NETT_GIRO");
            arrayMCC.Add("7001-NETT_CHEQ");
            arrayMCC.Add("7002-NETT_CASH");


            bool blnDBOpened = false;
            try
            {
                if (this.zo == null)
                {
                    blnDBOpened = true;
                    this.zo = new DbConnect();
                    this.zo.OpenConnection(Token);
                }
                // The same source queries as DoCosting, except that GetOTRelation is not called.
                drTRANSCPC = dal.GetPHTRX2ByPeriod(param, this.zo);
                drCPC = dal.GetPHTRX(period, param, this.zo);
                drCOSTCTR = dal.GetCOSTCTRByPeriod(param, this.zo);
                drOT = dal.GetOTRate(param, this.zo);
                drOTTRANSPayCode = dal.GetPHTRXALLWAndOTRD(param, this.zo);
                dtALLW = dal.GetALLW(param, this.zo);

                foreach (DataRow row in drCPC.Rows)
                {
                    curEMPCode = row["EMPCODE"].ToString().Trim();
                    drCOSTCTR.DefaultView.RowFilter = "EMPCODE='" + curEMPCode + "'";
                    DataTable dt1 = drCOSTCTR.DefaultView.ToTable();
                    List<DataRow> drCOSTCTR1 = dt1.AsEnumerable().ToList();
                    drOTTRANSPayCode.DefaultView.RowFilter = "EMPCODE='" + curEMPCode + "'";
                    DataTable dt2 = drOTTRANSPayCode.DefaultView.ToTable();
                    drTRANSCPC.DefaultView.RowFilter = "EMPCODE='" + curEMPCode + "'";
                    DataTable dt = drTRANSCPC.DefaultView.ToTable();
                    List<DataRow> drTRANSCPC1 = dt.AsEnumerable().ToList();
                    // The test is the reverse of DoCosting's: only employees without rows are
                    // costed.
                    if (drTRANSCPC1.Count() == 0)
                    {//--do not recalculate if user generated the report again and again
                        //get OT codes and descr
                        if (drCOSTCTR1.Count() > 0)
                        {
                            string OTCODE = "";
                            string OTDESC = "";
                            double TotalOT;
                            string BASIC_code, BASIC_desc;
                            double BASIC_amt;
                            // Every factor from 1 to 4 has a code; for example, factor 1.5 gives
                            // OT15 with DESCR 3000-OT15, and ALLW_DED_CODE holds the code rather
                            // than the factor. Other factors keep the previous code. The OT_DESC
                            // column of drOT is not consulted.
                            foreach (System.Data.DataRow drOT_Rate in drOT.Rows)
                            {
                                //OT Codes Check
                                List<DataRow> drOTTRANSPayCode1 = dt2.AsEnumerable()
                                        .Where(x => x["TRANSTYPE"].ToString().Trim() == "OVERTIME" && x["FACTOR"].ToString().Trim() == drOT_Rate["OT_RATE"].ToString().Trim())
                                        .ToList();
                                if (drOTTRANSPayCode1.Count() > 0)
                                {
                                    TotalOT = 0;
                                    foreach (DataRow dr2 in drOTTRANSPayCode1)
                                    {
                                        OTCODE = dr2["FACTOR"].ToString().Trim();
                                        switch (OTCODE)
                                        {
                                            case "1":
                                                OTDESC = "OT10";
                                                break;
                                            case "1.5":
                                                OTDESC = "OT15";
                                                break;
                                            case "2":
                                                OTDESC = "OT20";
                                                break;
                                            case "3":
                                                OTDESC = "OT30";
                                                break;
                                            case "4":
                                                OTDESC = "OT40";
                                                break;
                                            default:
                                                break;
                                        }
                                        TotalOT = TotalOT + Convert.ToDouble(dr2["AMT_EE"].ToString().Trim());
                                    }
                                    // Split by D_PERCENT without a remainder correction, as in
                                    // DoCosting's percentage branch.
                                    if (TotalOT != 0)
                                    {
                                        foreach (DataRow r in drCOSTCTR1)
                                        {
                                            string _percent = r["D_PERCENT"].ToString().Trim();
                                            if (_percent == string.Empty) { _percent = "0"; }
                                            MyPercent = Convert.ToDouble(_percent);
                                            double PercentAmt = DoCalculateAmt(TotalOT, MyPercent);
                                            RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                            RPTRX2.EMPCODE = curEMPCode;
                                            RPTRX2.Period = period;
                                            RPTRX2.Cycle = "E";
                                            RPTRX2.ALLW_DED_CODE = OTDESC;
                                            RPTRX2.RATE = 0;
                                            RPTRX2.FREQ = MyPercent;
                                            RPTRX2.AMOUNT = PercentAmt;
                                            RPTRX2.SOURCE_DOCUMENT = "P";
                                            RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                            RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString();
                                            RPTRX2.DESCR = "3000-" + OTDESC;
                                            RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString();
                                            dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                                        }
                                    }
                                }
                            }

                            //BASIC
                            BASIC_code = "BASIC";
                            // BASIC is split the same way as in DoCosting's percentage branch,
                            // with FREQ recording the percent.
                            BASIC_desc = "1000_BASIC";
                            BASIC_amt = Convert.ToDouble(row["BASIC"].ToString().Trim());
                            if (BASIC_amt != 0)
                            {
                                foreach (DataRow r in drCOSTCTR1)
                                {
                                    string _percent = r["D_PERCENT"].ToString().Trim();
                                    if (_percent == string.Empty) { _percent = "0"; }
                                    MyPercent = Convert.ToDouble(_percent);
                                    double PercentAmt = DoCalculateAmt(BASIC_amt, MyPercent);
                                    RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                    RPTRX2.EMPCODE = curEMPCode;
                                    RPTRX2.Period = period;
                                    RPTRX2.Cycle = "E";
                                    RPTRX2.ALLW_DED_CODE = BASIC_code;
                                    RPTRX2.RATE = 0;
                                    RPTRX2.FREQ = MyPercent;
                                    RPTRX2.AMOUNT = PercentAmt;
                                    RPTRX2.SOURCE_DOCUMENT = "P";
                                    RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                    RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString();
                                    RPTRX2.DESCR = BASIC_desc;
                                    RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString();
                                    dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                                }
                            }
                        }

                        // Payout and fixed pay fields follow DoCosting; DoDistribution writes
                        // nothing when the employee has no cost-centre rows.
                        string Desc_ALLW2 = "PAYOUT";
                        string Code_AllW2 = "9988-TOTAL PAYOUT";
                        //Total Payout = NETT_WAGE_AMT + TOTAL_CPF + FWL + SDF
                        double dTotalPO = Convert.ToDouble(row["NETT_WAGE_AMT"].ToString().Trim()) + Convert.ToDouble(row["TOTAL_CPF"].ToString().Trim()) + Convert.ToDouble(row["FWL"].ToString().Trim()) + Convert.ToDouble(row["SDF"].ToString().Trim());
                        if (dTotalPO != 0)
                        {
                            DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), Desc_ALLW2, Code_AllW2, Convert.ToDateTime(PDATE), dTotalPO, period, accesstoken);
                        }
                        for (int j = 0; j < arrayCPC.Count; j++)
                        {
                            string ArrayCPC = arrayCPC[j].ToString();
                            string ArrayMCC = arrayMCC[j].ToString();
                            double amt = Convert.ToDouble(row[ArrayCPC].ToString().Trim());
                            if (ArrayCPC.Trim() == "TOTAL_NPL" && amt != 0)
                            {
                                amt = Convert.ToDouble(row["NPL_AMT"].ToString().Trim());
                                if (amt != 0)
                                {
                                    ArrayCPC = "NPL HOUR";
                                    ArrayMCC = "5000-NPL$";
                                    DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), ArrayCPC, ArrayMCC, Convert.ToDateTime(PDATE), amt, period, accesstoken);
                                }
                                amt = Convert.ToDouble(row["ABSENT_AMT"].ToString().Trim());
                                if (amt != 0)
                                {
                                    ArrayCPC = "ABSENT";
                                    ArrayMCC = "5001-ABSENT$";
                                    DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), ArrayCPC, ArrayMCC, Convert.ToDateTime(PDATE), amt, period, accesstoken);
                                }
                                amt = Convert.ToDouble(row["LATENESS_AMT"].ToString().Trim());
                                if (amt != 0)
                                {
                                    ArrayCPC = "LATENESS";
                                    ArrayMCC = "5002-NPLHOUR$";
                                    DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), ArrayCPC, ArrayMCC, Convert.ToDateTime(PDATE), amt, period, accesstoken);
                                }
                            }
                            else
                            {
                                if (amt != 0)
                                {
                                    DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), ArrayCPC, ArrayMCC, Convert.ToDateTime(PDATE), amt, period, accesstoken);
                                }
                            }
                        }
                        // Additional Allowance     
                        string str_ALLW = "";
                        string str_ALLW2 = "";
                        double amt_ALLW = 0;
                        // Same grouping of allowance rows as in DoCosting, with the first row of
                        // each group carrying the group's AMT_EE sum.
                        List<DataRow> drALLW = dt2.AsEnumerable()
                                 .GroupBy(r => new
                                 {
                                     EMPCODE = r.Field<string>("EMPCODE").Trim(),
                                     PAYC = r.Field<string>("PAYCODE").Trim(),
                                     TRANSTYPE = r.Field<string>("TRANSTYPE").Trim(),
                                 })
                                 .Select(g =>
                                 {
                                     var firstRow = g.First();
                                     firstRow.SetField("AMT_EE", g.Sum(r => decimal.Parse(r["AMT_EE"].ToString().Trim())));
                                     return firstRow;
                                 })
                                 .Where(x => x["TRANSTYPE"].ToString().Trim() == "ALLOW").ToList();


                        if (drALLW.Count() > 0)
                        {
                            foreach (DataRow drALLW1 in drALLW)
                            {
                                var queryALLW = dtALLW.AsEnumerable().Where(x => x["ALLOW_CODE"].ToString().Trim() == drALLW1["PAYCODE"].ToString().Trim());
                                if (queryALLW.Count() > 0)
                                {
                                    str_ALLW = drALLW1["PAYCODE"].ToString().Trim();
                                    foreach (DataRow rr in queryALLW)
                                    {
                                        if (rr["TRNNO"].ToString() == string.Empty)
                                        {
                                            // Unlike DoCosting, DESCR uses dtALLW's DESC column;
                                            // for example, TRNNO "05" and DESC "XY" give "5_XY".
                                            // The pay code stays in ALLW_DED_CODE.
                                            str_ALLW2 = rr["DESC"].ToString().Trim();
                                        }
                                        else
                                        {
                                            str_ALLW2 = Convert.ToInt32(rr["TRNNO"].ToString()).ToString() + "_" + rr["DESC"].ToString().Trim();
                                        }
                                    }
                                    amt_ALLW = Convert.ToDouble(drALLW1["AMT_EE"].ToString().Trim());
                                    if (amt_ALLW != 0)
                                    {
                                        DoDistribution(drCOSTCTR1, curEMPCode, period.Value.ToString().Trim(), str_ALLW, str_ALLW2, Convert.ToDateTime(PDATE), amt_ALLW, period, accesstoken);
                                    }
                                }
                                else
                                {
                                    // A pay code missing from dtALLW ends the whole customized run
                                    // with this message.
                                    throw new Exception("Unable to locate Allowance code in Allowance Table for paycode '" + drALLW1["PAYCODE"].ToString().Trim() + "'.");
                                }
                            }
                        }


                        //Halder Count
                        string Desc_Headcount = "HEADCOUNT";
                        string Code_Headcount = "9000-HEADCOUNT";
                        if (drCOSTCTR1.Count() > 0)
                        {
                            foreach (DataRow r in drCOSTCTR1)
                            {
                                string _percent = r["D_PERCENT"].ToString().Trim();
                                if (_percent == string.Empty) { _percent = "0"; }
                                MyPercent = Convert.ToDouble(_percent);
                                // Same headcount share as DoCosting: D_PERCENT / 100, rounded to
                                // two places.
                                double PercentAmt = Math.Round((MyPercent / 100), 2);
                                RPTRX2 = new Lorrerex.eSolution.ePayroll.BO.RPTRX2();
                                RPTRX2.EMPCODE = curEMPCode;
                                RPTRX2.Period = period;
                                RPTRX2.Cycle = "E";
                                RPTRX2.ALLW_DED_CODE = Desc_Headcount;
                                RPTRX2.RATE = 0;
                                RPTRX2.FREQ = 0;
                                RPTRX2.AMOUNT = PercentAmt;
                                RPTRX2.SOURCE_DOCUMENT = "P";
                                RPTRX2.PDATE = Convert.ToDateTime(PDATE);
                                RPTRX2.COST_CENTRE = r["COST_CENTRE"].ToString();
                                RPTRX2.DESCR = Code_Headcount;
                                RPTRX2.DEPARTMENT = r["DEPARTMENT"].ToString();
                                dal.InsertUpdateToRPTRX2Table(RPTRX2, this.zo);
                            }
                        }
                    }
                    else
                    {
                        // For an employee that already has rows, only the cost-centre percentages
                        // are rebuilt from those rows' FREQ; no amounts are written in this pass.
                        ReCalculateCONSTCTRTABLE(curEMPCode, period.Value.ToString().Trim(), accesstoken);
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnDBOpened)
                {
                    this.CloseDB();
                }
            }
        }
        #endregion

    }
}
