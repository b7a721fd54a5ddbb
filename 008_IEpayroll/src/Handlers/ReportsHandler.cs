using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Helpers;
using IEpayroll.Interface;
using IEpayroll.Interfaces;
using IEpayroll.Models;
using IEpayroll.Handlers.ApexAPI;
using IEpayroll.Interface.ApexAPI.Handlers;
using Newtonsoft.Json;

namespace IEpayroll.Handlers
{
    /// <summary>
    /// Data of the annual data (ADT) / OED report and of the access control report (ACR), read
    /// through ADTReportHelper and ACRHelper.
    /// </summary>
    public class ReportsHandler : IReportsHandler
    {
        /// <summary>
        /// Employees per OED batch stored for the API submission.
        /// </summary>
        private const int OedBatchSize = 1000;

        #region IReportsHandler Members

        /// <summary>
        /// One table per source, named EMPLOYEE, EMPLOYMT, EMPSERV, PHTRX and EMPENT, each keyed by
        /// EMP_NO.
        /// </summary>
        public DataSet LoadADTData(IDBMS idbms, IQueryModel query)
        {
            ADTReportHelper helper = new ADTReportHelper();
            DataSet ds = new DataSet();
            AddTable(ds, helper.LoadEmployee(idbms, query), "EMPLOYEE");
            AddTable(ds, helper.LoadEmploymt(idbms, query), "EMPLOYMT");
            AddTable(ds, helper.LoadEmpserv(idbms, query), "EMPSERV");
            AddTable(ds, helper.LoadPhtrx(idbms, query), "PHTRX");
            AddTable(ds, helper.LoadEmpent(idbms, query), "EMPENT");
            return ds;
        }

        /// <summary>
        /// The tables ReportFlexGenerator.GenerateACR reads: PASS, PASSTBL, PASSDEF and AUDITDET.
        /// </summary>
        public DataSet LoadACRData(IDBMS idbms)
        {
            ACRHelper helper = new ACRHelper();
            DataSet ds = new DataSet();
            AddTable(ds, helper.LoadPass(idbms), "PASS");
            AddTable(ds, helper.LoadPassTBL(idbms), "PASSTBL");
            AddTable(ds, helper.LoadPassDEF(idbms), "PASSDEF");
            AddTable(ds, helper.LoadAuditDET(idbms), "AUDITDET");
            return ds;
        }

        /// <summary>
        /// One OED record per employee of the EMPLOYEE table, completed from the employee's rows in
        /// the other tables (a missing row leaves those fields empty).
        /// </summary>
        public List<OedDataModel> GetOEDDataModel(IDBMS idbms, IQueryModel query)
        {
            DataSet ds = LoadADTData(idbms, query);
            List<OedDataModel> list = new List<OedDataModel>();

            foreach (DataRow emp in ds.Tables["EMPLOYEE"].Rows)
            {
                string empNo = emp["EMP_NO"].ToString().Trim();
                DataRow employmt = FindRow(ds.Tables["EMPLOYMT"], empNo);
                DataRow empserv = FindRow(ds.Tables["EMPSERV"], empNo);
                DataRow phtrx = FindRow(ds.Tables["PHTRX"], empNo);
                DataRow empent = FindRow(ds.Tables["EMPENT"], empNo);

                OedDataModel oed = new OedDataModel();
                oed.fullName = Text(emp, "EMP_NAME");
                oed.resStatusPassType = Text(emp, "ID_TYPE");
                oed.nric = Text(emp, "NEW_IC");
                oed.dateJoined = Text(emp, "HIRED_DATE");
                oed.highestEducation = Text(emp, "EDU");
                oed.pwJobTitle = Text(empserv, "PWM");
                oed.mainJobTitle = Text(empserv, "OCU");
                oed.mainJobDuties = Text(emp, "MAIN_JOB_DUTY");
                oed.isEmployeeHRRole = Text(emp, "PERFORMING_HR");
                oed.primaryHRRole = Text(emp, "PRIMARY_HR");
                oed.secondaryHRRole = Text(emp, "SECONDARY_HR");
                oed.hrJobLevel = Text(emp, "HR_HELD");
                oed.occupationGroup = Text(empserv, "OCUGROUP");
                oed.typeOfEmployee = Text(employmt, "TYPE_EMP");
                oed.jobType = Text(employmt, "TEN");
                oed.department = Text(empserv, "DEP");
                oed.standard_hr_wrk = Text(emp, "WORK_HOUR");
                oed.actual_hr_wrk = Text(phtrx, "OT");
                oed.daysOfUnpaidLeaveTaken = Text(emp, "UNPAID_LEAVE");
                oed.daysOfPaidLeaveTaken = Text(emp, "PAID_LEAVE");
                oed.totalWorkingDaysofMonth = Text(emp, "WORK_MONTH");
                oed.actualWorkingDaysofMonth = Text(emp, "ACTUAL_WORK");
                oed.paymentMode = Text(emp, "PAY_TYPE");
                oed.basicWage = Text(empserv, "NEW_SALARY");
                oed.grossWage = phtrx == null ? string.Empty
                    : (Utilities.ConvertToDouble(phtrx["GROSS_WAGE"]) + Utilities.ConvertToDouble(phtrx["GROSS_WAGE_NEW"])).ToString();
                oed.annualLeaves = Text(empent, "FULL");
                // The premise's code keeps its type, postal code and street joined by ":;;:" (Report/DataItems' save).
                string[] premise = (Text(empserv, "CST") + ":;;::;;:").Split(new string[] { ":;;:" }, StringSplitOptions.None);
                oed.premiseType = premise[0].Trim();
                oed.postalCode = premise[1].Trim();
                oed.streetName = premise[2].Trim();
                oed.dateLeft = Text(emp, "TERMINATION_DATE");
                oed.modeOfLeaving = Text(emp, "LEAVING");
                list.Add(oed);
            }
            return list;
        }

        /// <summary>
        /// Replaces the period's unsent OED data (APEXAPI rows in status "G") with the records of
        /// query.lstOed, or of GetOEDDataModel when none were handed in, as JSON batches of
        /// OedDataMainModel for the company of UEN input.COMPANYNAME and the user query.cUserID.
        /// </summary>
        public bool GenerateOedJsonData(IDBMS idbms, IQueryModel query, IInputModel input)
        {
            ADTReportHelper helper = new ADTReportHelper();
            helper.DeleteUncompletedOed(idbms, query, input);

            List<OedDataModel> oedData = query.lstOed ?? GetOEDDataModel(idbms, query);

            DataTable momParam = helper.LoadMOMParam(idbms, query);
            // The OED page hands the company's UEN in as its name (ApiSubmissionOED: CompanyName = UEN).
            string uen = (input.COMPANYNAME ?? string.Empty).Trim();

            int totalBatches = (oedData.Count + OedBatchSize - 1) / OedBatchSize;
            string batchId = Guid.NewGuid().ToString();
            IApexAPIHandler apexHandler = new ApexAPIHandler();

            for (int batch = 1; batch <= totalBatches; batch++)
            {
                OedDataMainModel main = new OedDataMainModel();
                main.dateSent = DateTime.Now.ToString("yyyy-MM-dd");
                main.uen = uen;
                main.requestorName = SetupValue(momParam, "APEX_MOM_REQ_NAME");
                main.requestorEmail = SetupValue(momParam, "APEX_MOM_REQ_EMAIL");
                main.batchID = batchId;
                main.currentBatch = batch;
                main.totalBatches = totalBatches;
                main.oedData = oedData.Skip((batch - 1) * OedBatchSize).Take(OedBatchSize).ToList();

                Dictionary<string, object> record = new Dictionary<string, object>();
                record.Add("COMPANY_CODE", input.COMPANYNAME);
                record.Add("PERIOD", query.Year + query.Month);
                record.Add("BATCH", batch.ToString("0000"));
                record.Add("DOCUMENTID", batchId);
                record.Add("DOCUMENTDATA", JsonConvert.SerializeObject(main));
                record.Add("SUB_STATUS", "G");
                record.Add("STATUSCODE", string.Empty);
                record.Add("MESSAGE", string.Empty);
                record.Add("USERID", query.cUserID);
                record.Add("SUB_DATE", DateTime.Now);
                apexHandler.InsertApexApi(idbms, record);
            }
            return totalBatches > 0;
        }

        #endregion

        private static void AddTable(DataSet ds, DataTable table, string name)
        {
            table.TableName = name;
            // OpenTable hands back a table of the DataSet it filled; a table joins one DataSet only.
            if (table.DataSet != null) table.DataSet.Tables.Remove(table);
            ds.Tables.Add(table);
        }

        private static DataRow FindRow(DataTable table, string empNo)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row["EMP_NO"].ToString().Trim() == empNo)
                    return row;
            }
            return null;
        }

        private static string Text(DataRow row, string column)
        {
            if (row == null || !row.Table.Columns.Contains(column))
                return string.Empty;
            return row[column].ToString().Trim();
        }

        private static string SetupValue(DataTable setup, string code)
        {
            foreach (DataRow row in setup.Rows)
            {
                if (row["CODE"].ToString().Trim() == code)
                    return row["PARAMETER"].ToString().Trim();
            }
            return string.Empty;
        }
    }
}
