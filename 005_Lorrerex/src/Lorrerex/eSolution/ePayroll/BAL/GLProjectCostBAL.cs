/*
 * Computes project labour cost lines for one pay period from timesheet hours and pay allowances,
 * then either returns them as a DataSet table (Generate) or posts each line to the DRAMENIX web
 * API (Send). Process opens a DbConnect when zo is null, clears the GL error log, and turns
 * timesheet rows into per-employee hour rows. It then rewrites each employee's cost-centre
 * allocation percentages and prices basic and overtime hours with the employee's hourly rate and
 * the COSTRATE parameter. Allowance amounts are split using cost-centre rows read back for the
 * period. Every GL parameter read first overwrites GlObj.KEY, so GlObj is shared, mutable state
 * across these calls.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;

using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Any number of entry points can run Process, and each run deletes and re-inserts the
    /// cost-centre allocations for every employee it costs.
    /// </summary>
    public class GLProjectCostBAL : BaseBAL, IWebAPI
    {
        /// <summary>
        /// Each parameter lookup sets KEY (PLCALLOW, COSTRATE, GL_RUNID) and GetBatchNo also sets
        /// SEQ, so after a run this object still carries the last key used.
        /// </summary>
        public BO.GL GlObj { get; private set; }
        public ReportUtility RptUtil { get; private set; }
        public Period PayPeriod { get; private set; }
        public Cycle PayCycle { get; private set; }
        public Query AdQuery { get; private set; }
        /// <summary>
        /// StartDate and EndDate are fixed in the constructor as the first and last day of the
        /// month named by PayPeriod.Value, and are never recomputed.
        /// </summary>
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
        private BO.AccessToken Token { get; set; }



        private GLProjectCostDAL ProjectCostDAL { get; set; }
        private CostctrDAL CostCtrDAL { get; set; }

        private GLBAL glBAL { get; set; }

        /// <summary>
        /// PayPeriod.Value must start with a four-digit year followed by a two-digit month;
        /// otherwise the date conversions below throw while the object is being constructed.
        /// </summary>
        public GLProjectCostBAL(GL GLObj, ReportUtility reportUtil, Period period, Cycle cycle, Query query, BO.AccessToken accesstoken)
        {
            this.GlObj = GLObj;
            this.RptUtil = reportUtil;
            this.PayPeriod = period;
            this.PayCycle = cycle;
            this.AdQuery = query;
            this.Token = accesstoken;
            this.ProjectCostDAL = new GLProjectCostDAL();
            this.CostCtrDAL = new CostctrDAL();
            this.StartDate = GetStartDate(this.PayPeriod);
            this.EndDate = GetEndDate(this.PayPeriod);
            this.glBAL = new GLBAL();
        }

        #region IWebAPI

        /// <summary>
        /// Process runs before the switch, so any apiObj value triggers the full costing, including
        /// the allocation rewrite; only GLCOSCO goes on to post anything.
        /// </summary>
        public DataSet Send(BO.WebApiObject apiObj)
        {
            DataSet ds = new DataSet();
            List<ProjectLabourCost> entries = Process();
            // For any value other than GLCOSCO, no case matches and the empty DataSet is returned.
            switch (apiObj)
            {
                case WebApiObject.GLCOSCO:
                    {

                        List<BO.WebApiResponse<BO.GLCOSCO>> lstResponse = new List<BO.WebApiResponse<GLCOSCO>>();
                        bool CurrentConnection = false;
                        DbToken token = BAL.MiscBAL.initsqlserverDbToken(this.Token);
                        // With nothing to post, the run is recorded in the GL error log and an
                        // empty DataSet is returned, so callers cannot tell this case from an
                        // unmatched apiObj by the result alone.
                        if (entries == null || entries.Count == 0)
                        {
                            try
                            {
                                // When zo is null, a DbConnect is created and opened here and then
                                // released in finally; when zo is already set, it is reused and
                                // left open for the caller.
                                if (zo == null)
                                {
                                    CurrentConnection = true;
                                    zo = new DbConnect();
                                    zo.OpenConnection(token);
                                    zo.Timeout = 0;
                                    zo.IsEncrypt = this.Token.IsEncrypt;
                                }

                                zo.Timeout = 0;

                                DAL.GLErrorLogDAL glErrorLogDAL = new DAL.GLErrorLogDAL();
                                glErrorLogDAL.GLErrorLog_Insert("No data being generated.", zo);

                                return ds;
                            }
                            catch (Exception ex)
                            {
                                throw new Exception(ex.Message, ex);
                            }
                            finally
                            {
                                if (CurrentConnection)
                                {
                                    zo.CloseConnection();
                                    zo = null;
                                }
                            }
                            
                        }
                        // The batch number is taken once, so all lines of this send share it;
                        // GetBatchNo also advances the stored GL_RUNID counter, so each call uses
                        // up a number.
                        int runNo = GetBatchNo();
                        int totalLine = entries.Count;
                        int currentLine = 0;

                        DateTime postingDate = Convert.ToDateTime(this.GlObj.POSTING_DATE);
                        // currentLine counts from 1 up to totalLine and is passed with each line,
                        // so every request carries its position within the batch.
                        foreach (ProjectLabourCost entry in entries)
                        {
                            currentLine++;

                            try
                            {
                                BO.GLCOSCO glDRAMENIX = new BO.GLCOSCO(postingDate, entry.JobNo, entry.JobTaskNo, entry.JobPayCategory, entry.JobAmount, runNo, currentLine, totalLine);

                                // A separate WebAPIBAL is built for each entry; each line is
                                // posted as its own POST request to JobPayout.
                                WebAPIBAL webapi = new WebAPIBAL("DRAMENIX", this.Token, this.PayPeriod.Value, this.PayCycle.sCycle, WebApiType.GenericRest);
                                BO.WebApiResponse<BO.GLCOSCO> response = webapi.SendRequest<BO.GLCOSCO>("JobPayout", WebApiRequestMethod.POST, glDRAMENIX, WebApiContentType.JSON, null, null);
                                lstResponse.Add(response);
                            }
                            catch (Exception ex)
                            {
                                // A failure on any entry ends the loop, so later entries are not
                                // sent and the responses gathered so far are not returned.
                                throw new Exception(ex.Message, ex);
                            }

                        }

                        if (lstResponse != null && lstResponse.Count > 0)
                        {
                            // Responses are turned into a table named Response only when at least
                            // one request was made.
                            DataTable dtData = lstResponse.ToTable();
                            dtData.TableName = "Response";

                            ds.Tables.Add(dtData);
                        }
                        break;
                    }
            }

            return ds;
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other string, null or empty does nothing. The
        /// DataSet from Send is not returned.
        /// </summary>
        public void Send(string webApiObj)
        {
            if (!string.IsNullOrEmpty(webApiObj))
            {
                switch (webApiObj)
                {
                    case "GLCOSCO":
                        this.Send(WebApiObject.GLCOSCO);
                        break;
                }
            }
        }

        #endregion

        #region public

        /// <summary>
        /// Process returns either a list, possibly empty, or throws, so the ProjectCosting table is
        /// built even when there are no lines.
        /// </summary>
        public DataSet Generate()
        {
            DataSet ds = new DataSet();

            try
            {
                List<ProjectLabourCost> entries = Process();

                DataTable dtData = entries.ToTable();
                dtData.TableName = "ProjectCosting";

                ds.Tables.Add(dtData);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }



            return ds;
        }

        #endregion

        #region private

        /// <summary>
        /// The steps run in a fixed order: clear the log, read the data, build hour rows, write
        /// allocations, then price hours and split allowances. The allowance split comes after the
        /// allocation write because it reads cost-centre rows for the same period through
        /// CostCtrDAL.
        /// </summary>
        private List<ProjectLabourCost> Process()
        {
            DbToken token = BAL.MiscBAL.initsqlserverDbToken(this.Token);
            bool CurrentConnection = false;

            try
            {
                if (zo == null)
                {
                    CurrentConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                    zo.Timeout = 0;
                    zo.IsEncrypt = this.Token.IsEncrypt;
                }

                zo.Timeout = 0;

                DAL.GLErrorLogDAL glErrorLogDAL = new DAL.GLErrorLogDAL();
                // The error log is emptied at the start, so the messages it holds afterwards come
                // from this run.
                glErrorLogDAL.GLErrorLog_Delete(zo);

                // Allowance data is read in every run, but it is used only when timesheet rows
                // exist.
                DataTable dtTimeSheet = PrepareTimeSheetData();
                DataTable dtAllowance = PrepareLabourAllowanceData();

                List<RPTRX2> glEntriesRaw = new List<RPTRX2>();

                List<ProjectLabourCost> glEntries = new List<ProjectLabourCost>();
                if (dtTimeSheet != null && dtTimeSheet.Rows.Count > 0)
                {
                    glEntriesRaw.AddRange(ProcessTimeSheetData(dtTimeSheet));
                    // PopulateCostCentreAllocation must run before Process(dtAllowance), because
                    // the allowance split reads cost-centre rows per employee for this period.
                    PopulateCostCentreAllocation(glEntriesRaw);
                    glEntries.AddRange(Process(glEntriesRaw));
                    // Basic and overtime lines come first in the result, followed by allowance
                    // lines.
                    glEntries.AddRange(Process(dtAllowance));
                }
                else
                {
                    // Without timesheet rows, no allocation is written and no allowance is costed,
                    // so an empty list is returned after logging.
                    glErrorLogDAL.GLErrorLog_Insert("No timesheet data being generated.", zo);
                }

                return glEntries;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (CurrentConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        private DataTable PrepareTimeSheetData()
        {
            // Both dates are passed as month/day/year strings, not as DateTime values.
            string startDate = this.StartDate.ToString("MM/dd/yyyy");
            string endDate = this.EndDate.ToString("MM/dd/yyyy");
            Dictionary<string, object> fields = new Dictionary<string, object>
            {
                { "StartDate", startDate }, { "EndDate", endDate }
            };
            DataTable dtData = this.ProjectCostDAL.GetTimeSheetData(this.RptUtil, this.PayPeriod, this.PayCycle, this.AdQuery,fields, zo);

            return dtData;
        }

        /// <summary>
        /// Returns a table with no columns or rows unless the GL ID matches, and Process(DataTable)
        /// then produces nothing from it.
        /// </summary>
        private DataTable PrepareLabourAllowanceData() 
        {
            DataTable dtData = new DataTable();


            // Allowances are read only when the GL ID is DRAMENIX, compared without regard to case.
            // Otherwise an empty table is returned and no allowance lines are produced.
            if (this.RptUtil.GLID.ToUpper() == "DRAMENIX")
            {
                // KEY must be set right before GLPara_GetParameter, because the lookup reads
                // whichever key GlObj holds.
                this.GlObj.KEY = "PLCALLOW";
                string plCAllow = glBAL.GLPara_GetParameter(GlObj, Token);

                // The comma-separated parameter is rewritten so that A,B,C becomes A','B','C
                // before it is handed to the DAL as ALLOWANCES.
                string plCAllowFilter = plCAllow.Replace(",", "','");

                Dictionary<string, object> fileds = new Dictionary<string, object>();
                fileds.Add("ALLOWANCES", plCAllowFilter);

                dtData = this.ProjectCostDAL.GetPayAllowanceData(this.RptUtil, this.PayPeriod, this.PayCycle, this.AdQuery, fileds, zo);
            }

            return dtData;
        }

        /// <summary>
        /// Builds one group per distinct employee, job and task. For each group it emits one row
        /// per non-zero hour bucket: BASIC, OT10, OT15, OT20, RD05, RD10 and RD20. The hours go in
        /// FREQ and StartDate in PDATE. Returns an empty list when the layout table has no rows.
        /// </summary>
        private List<RPTRX2> ProcessTimeSheetData(DataTable dtTimeSheet) 
        {
            if (dtTimeSheet == null) return null;

            List<RPTRX2> glEntries = new List<RPTRX2>();
            DataTable dtCFG_LAYOUTS_TABLE = this.ProjectCostDAL.GetCFG_LAYOUT_TABLE(zo);

            if (dtCFG_LAYOUTS_TABLE != null && dtCFG_LAYOUTS_TABLE.Rows.Count > 0)
            {
                string fieldNameOT1 = "_OT1";
                string fieldNameOT2 = "_OT2";
                string fieldNameOT3 = "_OT3";

                string objFieldNameOT1Name = "OT10";
                string objFieldNameOT2Name = "OT15";
                string objFieldNameOT3Name = "OT20";

                // Each of _OT1, _OT2 and _OT3 must appear exactly once in the layout table; more
                // than one match makes SingleOrDefault throw, and no match makes ToString on null
                // throw.
                var result = dtCFG_LAYOUTS_TABLE.AsEnumerable().Where(x => x["FIELD_NAME"].ToString().Trim() == fieldNameOT1.ToString().Trim()).Select(x => x["DISPLAY_NAME"]).SingleOrDefault();
                objFieldNameOT1Name = result.ToString().Trim();

                // The codes OT10, OT15 and OT20 are what Process(List) selects on, while the
                // display names only go into DESCR.
                string descriptionOT10 = "OT10";

                result = dtCFG_LAYOUTS_TABLE.AsEnumerable().Where(x => x["FIELD_NAME"].ToString().Trim() == fieldNameOT2.ToString().Trim()).Select(x => x["DISPLAY_NAME"]).SingleOrDefault();
                objFieldNameOT2Name = result.ToString().Trim();
                string descriptionOT15 = "OT15";

                result = dtCFG_LAYOUTS_TABLE.AsEnumerable().Where(x => x["FIELD_NAME"].ToString().Trim() == fieldNameOT3.ToString().Trim()).Select(x => x["DISPLAY_NAME"]).SingleOrDefault();
                objFieldNameOT3Name = result.ToString().Trim();
                
                string descriptionOT20 = "OT20";

                // The distinct step compares the raw column values, while entry keys and the
                // filter below compare trimmed values.
                DataTable dtData1 = dtTimeSheet.DefaultView.ToTable(true, "EMP_NO", "JOB_NO", "TASK_NO");
                

                foreach (DataRow dr in dtData1.Rows)
                {
                    BO.RPTRX2 entry = new BO.RPTRX2();

                    entry.EMPCODE = dr["EMP_NO"].ToString().Trim();
                    entry.COST_CENTRE = dr["JOB_NO"].ToString().Trim();
                    entry.Classification = dr["TASK_NO"].ToString().Trim();

                    // Every timesheet row for the same trimmed employee, job and task is summed
                    // together.
                    List<DataRow> filterRows = dtTimeSheet.AsEnumerable().Where(x => x["EMP_NO"].ToString().Trim() == entry.EMPCODE.ToString().Trim() && x["JOB_NO"].ToString().Trim() == entry.COST_CENTRE.ToString().Trim() && x["TASK_NO"].ToString().Trim() == entry.Classification.ToString().Trim()).ToList();

                    if (filterRows.Count() > 0)
                    {
                        double normalHours = 0.0;
                        double ot10Hours = 0.0;
                        double ot15Hours = 0.0;
                        double ot20Hours = 0.0;

                        double dr1Hours = 0.0;
                        double dr2Hours = 0.0;
                        double dr3Hours = 0.0;

                        foreach (DataRow row in filterRows)
                        {
                            // Each column is converted from its trimmed string, so an empty or
                            // non-numeric value throws a FormatException and aborts the run.
                            normalHours = normalHours + Convert.ToDouble(row["NM_HRS"].ToString().Trim());
                            ot10Hours = ot10Hours + Convert.ToDouble(row["_OT1"].ToString().Trim());
                            ot15Hours = ot15Hours + Convert.ToDouble(row["_OT2"].ToString().Trim());
                            ot20Hours = ot20Hours + Convert.ToDouble(row["_OT3"].ToString().Trim());

                            // A non-zero _DRn flag adds the whole WK_HRS of the row to that
                            // bucket, and a row flagged in several DR columns counts in each of
                            // them.
                            if (Convert.ToDouble(row["_DR1"].ToString().Trim()) != 0)
                                dr1Hours = dr1Hours + Convert.ToDouble(row["WK_HRS"].ToString().Trim());

                            if (Convert.ToDouble(row["_DR2"].ToString().Trim()) != 0)
                                dr2Hours = dr2Hours + Convert.ToDouble(row["WK_HRS"].ToString().Trim());

                            if (Convert.ToDouble(row["_DR3"].ToString().Trim()) != 0)
                                dr3Hours = dr3Hours + Convert.ToDouble(row["WK_HRS"].ToString().Trim());
                        }
                        // Buckets that sum to zero produce no row.
                        if(normalHours != 0)
                            glEntries.Add(RenderProjectLabourCosting(entry.EMPCODE, entry.COST_CENTRE, entry.Classification, this.PayPeriod, "E", normalHours, "I", this.StartDate, "BASIC", "1000_BASIC")); // Normal Hours

                        if (ot10Hours != 0)
                            glEntries.Add(RenderProjectLabourCosting(entry.EMPCODE, entry.COST_CENTRE, entry.Classification, this.PayPeriod, "E", ot10Hours, "I", this.StartDate, descriptionOT10, objFieldNameOT1Name)); // O/T
                        if (ot15Hours != 0)
                            glEntries.Add(RenderProjectLabourCosting(entry.EMPCODE, entry.COST_CENTRE, entry.Classification, this.PayPeriod, "E", ot15Hours, "I", this.StartDate, descriptionOT15, objFieldNameOT2Name)); // O/T
                        if (ot20Hours != 0)
                            glEntries.Add(RenderProjectLabourCosting(entry.EMPCODE, entry.COST_CENTRE, entry.Classification, this.PayPeriod, "E", ot20Hours, "I", this.StartDate, descriptionOT20, objFieldNameOT3Name)); // O/T

                        // RD rows add to the per-employee totals in PopulateCostCentreAllocation,
                        // but Process(List) never prices them.
                        if (dr1Hours != 0)
                            glEntries.Add(RenderProjectLabourCosting(entry.EMPCODE, entry.COST_CENTRE, entry.Classification, this.PayPeriod, "E", dr1Hours, "I", this.StartDate, "RD05", "RD05"));

                        if (dr2Hours != 0)
                            glEntries.Add(RenderProjectLabourCosting(entry.EMPCODE, entry.COST_CENTRE, entry.Classification, this.PayPeriod, "E", dr2Hours, "I", this.StartDate, "RD10", "RD10"));

                        if (dr3Hours != 0)
                            glEntries.Add(RenderProjectLabourCosting(entry.EMPCODE, entry.COST_CENTRE, entry.Classification, this.PayPeriod, "E", dr3Hours, "I", this.StartDate, "RD20", "RD20"));
                    }
                }
            }

            return glEntries;

        }

        /// <summary>
        /// For each employee, writes one allocation per job and task, giving that pair's share of
        /// the employee's total FREQ across all codes (basic, overtime and RD) as a percentage with
        /// two decimals.
        /// </summary>
        private void PopulateCostCentreAllocation(List<RPTRX2> projectLabourCostRawData) 
        {

            if (projectLabourCostRawData == null) return;

            // The total covers every code row of the employee, so overtime and RD hours also weigh
            // on the percentages.
            var empWorkingHours = projectLabourCostRawData.GroupBy(g => g.EMPCODE)
               .Select(s => new { EMPCODE = s.Key, TotalWorkingHour = s.Sum(sm => sm.FREQ) }).ToList();


            var workingHourPerCostCentre = projectLabourCostRawData
                .GroupBy(g => new { g.EMPCODE, g.COST_CENTRE, g.Classification })
                .Select(s => new { s.Key.EMPCODE, s.Key.COST_CENTRE, s.Key.Classification, WorkingHour = s.Sum(sm => sm.FREQ) }).ToList();

            foreach (var empWorkingHour in empWorkingHours)
            {
                var filterallocationRaw = workingHourPerCostCentre.Where(w => w.EMPCODE == empWorkingHour.EMPCODE).Select(s => s).ToList();
                if(filterallocationRaw != null && filterallocationRaw.Count > 0)
                {
                    int totalCostCentre = filterallocationRaw.Count;
                    int currentCount = 0;
                    double totalWorkingHourPercentage = 0.0;
                    double workingHourPercentage = 0.0;
                    // The employee's existing allocations for the period are deleted before the
                    // new ones are inserted, so a rerun replaces them instead of adding to them.
                    CostCtrDAL.DeleteByEmpAndPeriod(this.PayPeriod.Value, empWorkingHour.EMPCODE, zo);
                    foreach (var newObj in filterallocationRaw)
                    {
                        currentCount++;
                        // The last pair gets the remainder, so the percentages add up to 100.
                        // Example: hours 1, 1 and 1 give 33.33, 33.33, then 100 - 66.66 = 33.34.
                        if (currentCount == totalCostCentre)
                        {
                            workingHourPercentage = Math.Round((100 - totalWorkingHourPercentage), 2, MidpointRounding.AwayFromZero);
                            totalWorkingHourPercentage = 100;
                        }
                        else
                        {
                            workingHourPercentage = Math.Round(((newObj.WorkingHour / empWorkingHour.TotalWorkingHour) * 100), 2, MidpointRounding.AwayFromZero);
                            totalWorkingHourPercentage = totalWorkingHourPercentage + workingHourPercentage;
                        }
                            
                        

                        // Only employee, period, cost centre, percentage and classification are
                        // filled; the remaining arguments are empty strings.
                        BO.CostCentreAllocation allocation = new BO.CostCentreAllocation(empWorkingHour.EMPCODE, this.PayPeriod.Value, newObj.COST_CENTRE, workingHourPercentage, "", newObj.Classification, "", "", "", "", "");

                        CostCtrDAL.Insert(allocation, zo);
                    }
                }
            }
        }

        /// <summary>
        /// Prices the BASIC and overtime rows. Basic lines are merged per job and task under Basic
        /// Cost, and overtime lines are merged per job and task under O/T Cost. All employees'
        /// amounts add into the same lines.
        /// </summary>
        private List<ProjectLabourCost> Process(List<RPTRX2> projectLabourRawCostData)
        {

            List<ProjectLabourCost> projectLabourCostList = new List<ProjectLabourCost>();

            this.GlObj.KEY = "COSTRATE";
            double costRate = 100;
            string result = glBAL.GLPara_GetParameter(GlObj, this.Token);
            if (!string.IsNullOrEmpty(result))
            {
                costRate = Convert.ToDouble(result);
            }

            double empHourlyRate = 0;

            List<string> empNoList = projectLabourRawCostData.Select(x => x.EMPCODE).Distinct().ToList();
            List<ProjectLabourCost> listPayTagInfo = new List<ProjectLabourCost>();

            List<ProjectLabourCost> listOC = new List<ProjectLabourCost>();
            foreach (string empNo in empNoList)
            {
                List<RPTRX2> tableData = projectLabourRawCostData.Where(x => x.EMPCODE == empNo
                                  && x.ALLW_DED_CODE == "BASIC").ToList();

                double workingHour = 0;
                double totalProcpesedWorkingHour = 0;

                int total = 0;
                int currentItem = 0;

                // The rate is looked up for every employee, even one with no BASIC rows, so a
                // missing employee record still throws.
                empHourlyRate = GetEmployeeBasicHourlyRate(empNo);
                workingHour = tableData.Sum(x => x.FREQ);
                // Example: a rate of 20 with COSTRATE 50 and 6 basic hours gives 20 * 0.5 * 6 =
                // 60.
                double costAmount = empHourlyRate * (costRate / 100) * workingHour;

                // Basic hours are grouped per job and task; an employee with no BASIC rows
                // produces no groups and no basic lines.
                var costCenterTaskWorkHour = tableData.GroupBy(g => new { g.COST_CENTRE, g.Classification })
                .Select(s => new { s.Key.COST_CENTRE, s.Key.Classification, PayCategory = "Basic Cost", WorkingHour = s.Sum(sm => sm.FREQ) }).ToList();

                total = costCenterTaskWorkHour.Count();

                foreach (var eblc in costCenterTaskWorkHour)
                {
                    currentItem++;
                    double finalCostAmount = 0;
                    // Despite its name, totalProcpesedWorkingHour holds money already allotted.
                    // The last group takes the remainder: a cost of 10 over 1, 1 and 1 hours gives
                    // 3.33, 3.33 and 3.34.
                    if (currentItem == total)
                    {
                        finalCostAmount = Math.Round((costAmount - totalProcpesedWorkingHour), 2, MidpointRounding.AwayFromZero);
                        totalProcpesedWorkingHour = costAmount;
                    }
                    else
                    {
                        finalCostAmount = Math.Round((eblc.WorkingHour / workingHour * costAmount), 2, MidpointRounding.AwayFromZero);
                        totalProcpesedWorkingHour = totalProcpesedWorkingHour + finalCostAmount;
                    }
                        

                    // Lines are matched on job and task only, so amounts from different employees
                    // for the same pair add into one line.
                    IEnumerable<ProjectLabourCost> list = listPayTagInfo.Where(w => w.JobNo == eblc.COST_CENTRE && w.JobTaskNo == eblc.Classification);

                    if (list != null && list.Count() > 0)
                    {
                        ProjectLabourCost exist = list.FirstOrDefault();
                        exist.JobAmount = exist.JobAmount + Convert.ToDecimal(finalCostAmount);
                    }
                    else
                    {
                        listPayTagInfo.Add(new BO.ProjectLabourCost(Convert.ToDateTime(this.GlObj.POSTING_DATE), eblc.COST_CENTRE, eblc.Classification, eblc.PayCategory, Convert.ToDecimal(finalCostAmount)));
                    }
                   
                }


                var otCodes = new List<string>() { "OT10", "OT15", "OT20" };


                List<RPTRX2> otList = projectLabourRawCostData.AsEnumerable().Where(row => otCodes.Contains(row.ALLW_DED_CODE) && row.EMPCODE == empNo).ToList();


                double totalOT10Amount = 0;
                double totalOT15Amount = 0;
                double totalOT20Amount = 0;

                // These counts are raw rows per code for the employee. The running index for a
                // code reaching its count marks the group that takes the remainder for that code.
                int ot10Count = projectLabourRawCostData.Where(w => w.EMPCODE == empNo && w.ALLW_DED_CODE == "OT10").Count();
                int ot15Count = projectLabourRawCostData.Where(w => w.EMPCODE == empNo && w.ALLW_DED_CODE == "OT15").Count();
                int ot20Count = projectLabourRawCostData.Where(w => w.EMPCODE == empNo && w.ALLW_DED_CODE == "OT20").Count();

                int ot10CountIndex = 0;
                int ot15CountIndex = 0;
                int ot20CountIndex = 0;

                double sumOT10 = otList.Where(w => w.EMPCODE == empNo && w.ALLW_DED_CODE == "OT10").Sum(x => x.FREQ);
                double sumOT15 = otList.Where(w => w.EMPCODE == empNo && w.ALLW_DED_CODE == "OT15").Sum(x => x.FREQ);
                double sumOT20 = otList.Where(w => w.EMPCODE == empNo && w.ALLW_DED_CODE == "OT20").Sum(x => x.FREQ);

                // Overtime multiplies the hourly rate by 1, 1.5 and 2. Example: a rate of 10,
                // COSTRATE 100 and 3 OT15 hours give 10 * 1.5 * 3 = 45.
                double ot10CostAmount = empHourlyRate * (1) * (costRate / 100) * sumOT10;
                double ot15CostAmount = empHourlyRate * (1.5) * (costRate / 100) * sumOT15;
                double ot20CostAmount = empHourlyRate * (2) * (costRate / 100) * sumOT20;

                var costCenterOT = otList.GroupBy(g => new { g.COST_CENTRE, g.Classification, g.ALLW_DED_CODE })
                .Select(s => new { s.Key.COST_CENTRE, s.Key.Classification, PayCategory = s.Key.ALLW_DED_CODE, WorkingHour = s.Sum(sm => sm.FREQ) }).ToList();

                total = costCenterOT.Count();

                // Continuing the example, OT15 hours of 2 and 1 on two jobs give 2 / 3 * 45 = 30,
                // and the last job gets 45 - 30 = 15.
                foreach (var eolc in costCenterOT)
                {

                    double finalCostAmount = 0;

                    if (eolc.PayCategory == "OT10")
                    {
                        ot10CountIndex++;
                        if (ot10CountIndex == ot10Count)
                        {
                            finalCostAmount = Math.Round((ot10CostAmount - totalOT10Amount), 2, MidpointRounding.AwayFromZero);
                            totalOT10Amount = ot10CostAmount;
                        }
                        else
                        {
                            finalCostAmount = Math.Round((eolc.WorkingHour / sumOT10 * ot10CostAmount), 2, MidpointRounding.AwayFromZero);
                            totalOT10Amount = totalOT10Amount + finalCostAmount;
                        }
                        
                    }
                    else if (eolc.PayCategory == "OT15")
                    {
                        ot15CountIndex++;
                        if (ot15CountIndex == ot15Count)
                        {
                            finalCostAmount = Math.Round((ot15CostAmount - totalOT15Amount), 2, MidpointRounding.AwayFromZero);
                            totalOT15Amount = ot15CostAmount;
                        }
                        else
                        {
                            finalCostAmount = Math.Round((eolc.WorkingHour / sumOT15 * ot15CostAmount), 2, MidpointRounding.AwayFromZero);
                            totalOT15Amount = totalOT15Amount + finalCostAmount;
                        }
                        
                    }
                    else if (eolc.PayCategory == "OT20")
                    {
                        ot20CountIndex++;
                        if (ot20CountIndex == ot20Count)
                        {
                            finalCostAmount = Math.Round((ot20CostAmount - totalOT20Amount), 2, MidpointRounding.AwayFromZero);
                            totalOT20Amount = ot20CostAmount;
                        }
                        else
                        {
                            finalCostAmount = Math.Round((eolc.WorkingHour / sumOT20 * ot20CostAmount), 2, MidpointRounding.AwayFromZero);
                            totalOT20Amount = totalOT20Amount + finalCostAmount;
                        }
                        
                    }

                    // The overtime code is not part of the match, so OT10, OT15 and OT20 for the
                    // same job and task are summed into one O/T Cost line.
                    IEnumerable<ProjectLabourCost> list = listOC.Where(w => w.JobNo == eolc.COST_CENTRE && w.JobTaskNo == eolc.Classification);

                    if (list != null && list.Count() > 0)
                    {
                        ProjectLabourCost exist = list.FirstOrDefault();
                        exist.JobAmount = exist.JobAmount + Convert.ToDecimal(finalCostAmount);
                    }
                    else
                    {
                        listOC.Add(new BO.ProjectLabourCost(Convert.ToDateTime(this.GlObj.POSTING_DATE), eolc.COST_CENTRE, eolc.Classification, "O/T Cost", Convert.ToDecimal(finalCostAmount)));
                    }
                }
            }


            // Basic lines are added before overtime lines, so the result keeps that order.
            if (listPayTagInfo != null && listPayTagInfo.Count > 0)
                projectLabourCostList.AddRange(listPayTagInfo);

            if (listOC != null && listOC.Count > 0)
                projectLabourCostList.AddRange(listOC);

            return projectLabourCostList;
        }

        /// <summary>
        /// Splits each allowance amount across the employee's cost-centre rows by their D_PERCENT
        /// values, rounding to two decimals and giving the last row the remainder. An employee with
        /// no rows gets a logged error and that amount is left out of the result.
        /// </summary>
        private List<ProjectLabourCost> Process(DataTable dtAllowance)
        {
            if (dtAllowance == null) return new List<ProjectLabourCost>();

            List<ProjectLabourCost> projectCostList = new List<ProjectLabourCost>();


            foreach (DataRow dr in dtAllowance.Rows) 
            {
                BO.Employee employee = new BO.Employee();
                employee.No = dr["EMPCODE"].ToString().Trim();

                string payCategory = dr["PAYCATEGORY"].ToString().Trim();
                decimal amount = Convert.ToDecimal(dr["AMOUNT"]);

                decimal processedAmount = 0;

                // The rows are read per allowance row, so an employee with several allowances has
                // the same allocation read once for each of them.
                DataTable dtData = this.CostCtrDAL.GetCOSTCTR(employee, PayPeriod, this.zo);

                if (dtData == null || dtData.Rows.Count == 0)
                {
                    DAL.GLErrorLogDAL glErrorLogDAL = new DAL.GLErrorLogDAL();
                    glErrorLogDAL.GLErrorLog_Insert("No cost centre allocation record found for employee :" + employee.No, zo);
                }

                if (dtData != null && dtData.Rows.Count > 0)
                {
                    int totalCostAllocation = dtData.Rows.Count;
                    int currentRow = 0;

                    foreach (DataRow drCost in dtData.Rows)
                    {
                        currentRow++;

                        string costCentre = drCost["COST_CENTRE"].ToString().Trim();
                        string classification = drCost["Classification"].ToString().Trim();
                        decimal allocationPercentage = Convert.ToDecimal(drCost["D_PERCENT"]);
                        decimal displayAmount = 0;

                        // Example: an amount of 100 with percentages 33.33, 33.33 and 33.34 gives
                        // 33.33 and 33.33, then 100 - 66.66 = 33.34 for the last row.
                        if (currentRow == totalCostAllocation)
                        {
                            displayAmount = Math.Round((amount - processedAmount), 2, MidpointRounding.AwayFromZero);
                            processedAmount = amount;
                        }
                        else
                        {
                            displayAmount = Math.Round((allocationPercentage / 100 * amount), 2, MidpointRounding.AwayFromZero);
                            processedAmount = processedAmount + displayAmount;
                        }

                        // Matching is on job and task only, so allowances of different pay
                        // categories merge into one line that keeps the category of the first one
                        // added.
                        IEnumerable<ProjectLabourCost> list = projectCostList.Where(w => w.JobNo == costCentre && w.JobTaskNo == classification);

                        if (list != null && list.Count() > 0)
                        {
                            ProjectLabourCost exist = list.FirstOrDefault();
                            exist.JobAmount = exist.JobAmount + Convert.ToDecimal(displayAmount);
                        }
                        else 
                        {
                            projectCostList.Add(new BO.ProjectLabourCost(Convert.ToDateTime(this.GlObj.POSTING_DATE), costCentre, classification, payCategory, Convert.ToDecimal(displayAmount)));
                        }
                    }
                }
            }

            return projectCostList;
        }



        private RPTRX2 RenderProjectLabourCosting(string empCode, string costCentre, string classification, Period period, string cycle, double frequency, string sourceDoc, DateTime pDate, string allowCode, string desc)
        {
            BO.RPTRX2 generic = new RPTRX2();
            generic.EMPCODE = empCode;
            generic.COST_CENTRE = costCentre;
            generic.Classification = classification;
            generic.Period = period;
            generic.FREQ = frequency;
            generic.Cycle = cycle;
            generic.SOURCE_DOCUMENT = sourceDoc;
            generic.PDATE = pDate;
            generic.ALLW_DED_CODE = allowCode;
            generic.DESCR = desc;

            return generic;
        }

        /// <summary>
        /// Reads the year from the first four characters of Period.Value and the month from the
        /// next two, and returns day 1 of that month.
        /// </summary>
        private DateTime GetStartDate(Period period) 
        {
            return new DateTime(Convert.ToInt32(period.Value.Substring(0,4)), Convert.ToInt32(period.Value.Substring(4, 2)), 1);
        }
        private DateTime GetEndDate(Period period)
        {
            // Starts from day 1 of the same month and passes it to LastDayOfMonth.
            return new DateTime(Convert.ToInt32(period.Value.Substring(0, 4)), Convert.ToInt32(period.Value.Substring(4, 2)), 1).LastDayOfMonth();
        }

        /// <summary>
        /// Reads the first row returned for the employee as of the period end date; if no row comes
        /// back, Rows[0] throws. The rate depends on the first letter of PAY_TYPE, and any other
        /// letter or an empty value gives 0.
        /// </summary>
        public double GetEmployeeBasicHourlyRate(string empNo)
        {
            DataTable dtData = this.ProjectCostDAL.GetEmpInfoForHourlyRateComputation(empNo, GetEndDate(this.PayPeriod), zo);

            double hrsWorkPerYear = Convert.ToDouble(dtData.Rows[0]["HRS_WORK_PERYEAR"]);
            double hrsWorkPerDay = Convert.ToDouble(dtData.Rows[0]["HRS_WORK_PER_DAY"]);
            double newSalary = Convert.ToDouble(dtData.Rows[0]["NEW_SALARY"]);
            string payType = dtData.Rows[0]["PAY_TYPE"].ToString().Trim();
            double CONST = 12;

            int decimals = Convert.ToInt32(dtData.Rows[0]["DECIMALS"]);

            double hrlyRate = 0;

            // For D, the salary is divided by hours per day; when hours per day is zero, the rate
            // stays 0.
            if (payType.Length > 0 && payType.Substring(0, 1) == "D")
            {
                try
                {
                    if (hrsWorkPerDay != 0)
                        hrlyRate = (newSalary / hrsWorkPerDay);


                }
                catch
                {
                    hrlyRate = 0;
                }
            }
            else if (payType.Length > 0 && payType.Substring(0, 1) == "S")
            {
                //MONTHLY PAID EMPLOYEE
                //SALARY X CONST/HRS_WORK_PERYEAR
                try
                {
                    // Example: a salary of 3000, CONST 12 and 2080 hours a year give 36000 / 2080
                    // ≈ 17.3077.
                    hrlyRate = (newSalary * CONST) / hrsWorkPerYear;
                }
                catch
                {
                    hrlyRate = 0;
                }
            }
            else if (payType.Length > 0 && payType.Substring(0, 1) == "H")
            {
                //HOURLY PAID EMPLOYEE
                hrlyRate = newSalary;
            }
            // The rate is rounded to the employee's DECIMALS value using banker's rounding, so
            // with 2 decimals 17.3077 becomes 17.31.
            hrlyRate = Math.Round(hrlyRate, decimals, MidpointRounding.ToEven);

            return hrlyRate;
        }


        /// <summary>
        /// Returns the current date as yyMMdd with the stored GL_RUNID appended, then stores the
        /// next run number. An unreadable stored value counts as 1.
        /// </summary>
        private int GetBatchNo()
        {
            this.GlObj.KEY = "GL_RUNID";

            string prvResult = this.glBAL.GLPara_GetParameter(this.GlObj, this.Token);

            int runNo = 1;
            bool success = Int32.TryParse(prvResult, out runNo);
            if (!success)
                runNo = 1;

            // The run number is appended as plain digits without padding, so run 7 adds one digit
            // and run 12 adds two.
            string tmpResult = DateTime.Now.ToString("yyMMdd") + runNo.ToString();

            int newRunNo = Convert.ToInt32(tmpResult);

            // The stored counter moves up by one, and reaching 999 resets it to 1, so 998 is the
            // highest run number that gets used.
            runNo++;
            if (runNo == 999)
                runNo = 1;

            this.GlObj.SEQ = runNo.ToString();
            // The incremented value is saved through SEQ under the GL_RUNID key set above, so the
            // next call gets the following number.
            this.glBAL.GLPara_UpdateParameter(this.GlObj, this.Token);

            return newRunNo;
        }






        #endregion



    }
}
