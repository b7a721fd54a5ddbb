/*
 * Pushes an employee's imported career (progression) records into the rest of the payroll data,
 * and prepares imported API tables before they are saved. UpdateOthersFromCareer runs in stages.
 * It copies the latest career row onto the employee and spreads each career row across monthly
 * service periods with an update-or-insert into EMPSERV. It then rebuilds single 100 percent
 * cost-centre rows from those service periods and reruns the MVC accumulation and base-wage
 * update. AuditClearRecord bulk-writes audit rows for a cleared import inside the caller's
 * transaction, and the two ProcessApiDataCodeAutoInsert methods hand the distinct values of coded
 * columns to CheckAndCreateCode and normalise some fields in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Net.Mail;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Web.Security;
using System.ServiceModel.Web;
using System.Web.SessionState;
using System.Xml.Schema;
using System.Security.Principal;
using System.Data.SqlTypes;



using ObjectLayer;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;

using Lorrerex.WebUtil;
using Lorrerex.Misc;
using System.ServiceModel.Activation;
using Newtonsoft.Json;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL
    {
        /// <summary>
        /// Runs its stages in a fixed order because each one reads what the one before wrote: the
        /// employee update, then EMPSERV per period, then cost-centre rows built from EMPSERV, then
        /// the MVC recalculation and the base-wage update. Every stage uses DbConn, so all writes
        /// share its connection and whatever transaction it carries.
        /// </summary>
        public void UpdateOthersFromCareer(string EMP_NO, int projectStartYear, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {

            EmployeeBAL employeeBAL = new EmployeeBAL(DbConn);
            string sPayGroup = string.Empty;
            ImportModuleDAL dalImport = new ImportModuleDAL();
            DataTable dtEMPPROS = new DataTable();
            DataTable dtDAT = new DataTable();
            bool bErrorFlag = false;
            string sPeriod = string.Empty;

            DateTime dtDOB = new DateTime();
            EmploymentDAL dalEmployment = new EmploymentDAL();
            // PAY_EFFECTIVE_DATE starts at DateTime's default (year 1). It stays there when there
            // are no career rows, so every later year comparison then picks PROJECT_START_YEAR.
            EMPPROS_KEY eMPPROS_KEY = new EMPPROS_KEY() { EMP_NO = EMP_NO, PROJECT_START_YEAR = projectStartYear, PAY_EFFECTIVE_DATE = new DateTime() };
            // iYear is still 0 when the period list is built below, so that list always ends at
            // the current year.
            int iYear = 0;
            try
            {

                // The code treats the last returned row as the latest career record and the first
                // row as the earliest effective date, so the order the loader returns matters.
                dtEMPPROS = dalImport.LOAD_ALL_EMP_PROS_BY_EMPNO_ASC(eMPPROS_KEY, accesstoken.Customize_Company, DbConn);

                EMPLOYEE_OBJ employeeObj = new EMPLOYEE_OBJ();
                employeeObj.EMP_NO = eMPPROS_KEY.EMP_NO;
                dtDAT = dalImport.LOAD_EMP_BY_EMP_NO(employeeObj, DbConn);
                // Pay group comes from the employee's first row.
                sPayGroup = dtDAT.Rows[0]["PAY_GROUP"].ToString().Trim();
                // A null or missing date of birth becomes DateTime's default; that value then
                // feeds every age computed below.
                dtDOB = dtDAT.Rows.Count > 0 && dtDAT.Rows[0]["DOB"] != DBNull.Value ? Convert.ToDateTime(dtDAT.Rows[0]["DOB"]) : new DateTime();

                // Update Employee From PROS Latest Record
                employeeObj = new EMPLOYEE_OBJ();

                // With no career rows the employee record is left as it is and the key keeps its
                // default effective date.
                if (dtEMPPROS != null && dtEMPPROS.Rows.Count > 0)
                {
                    // Every employee field set in this block comes from the last career row.
                    employeeObj.JOB_GRADE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["JOBGRADE"].ToString().Trim();
                    employeeObj.COST_CENTRE_CODE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["COST_CENTRE"].ToString().Trim();
                    employeeObj.DEPARTMENT_CODE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["DEPARTMENT"].ToString().Trim();
                    employeeObj.CATEGORY_CODE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["CATEGORY"].ToString().Trim();
                    employeeObj.OCCUPATION_CODE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["OCCUPATION"].ToString().Trim();
                    employeeObj.DIVISION_CODE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["DIVISION"].ToString().Trim();
                    employeeObj.SECTION_CODE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["SECTION"].ToString().Trim();
                    employeeObj.GRADE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["GRADE"].ToString().Trim();
                    employeeObj.CLASSIFICATION_CODE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["CLASSIFICATION_CODE"].ToString().Trim();
                    employeeObj.COMPANY_CODE = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["COMPANYCODE"].ToString().Trim();
                    employeeObj.LASTUPDATEDATE = DateTime.Now;
                    employeeObj.JOBLEVEL = dtEMPPROS.Rows[dtEMPPROS.Rows.Count - 1]["JOBLEVEL"].ToString().Trim();
               
                    employeeObj.EMP_NO = eMPPROS_KEY.EMP_NO;
                    employeeObj.HIRED_DATE = dtDAT.Rows.Count > 0 && dtDAT.Rows[0]["HIRED_DATE"] != null ? Convert.ToDateTime(dtDAT.Rows[0]["HIRED_DATE"]) : new DateTime();
                    // The key's effective date comes from the first career row, not the last, so
                    // the period ranges below start at the earliest career change.
                    eMPPROS_KEY.PAY_EFFECTIVE_DATE = dtEMPPROS.Rows[0]["PAY_EFFECTIVE_DATE"] != null ? Convert.ToDateTime(dtEMPPROS.Rows[0]["PAY_EFFECTIVE_DATE"]) : new DateTime();

                    dalImport.UPDATE_EMPLOYEE_FROM_CAREER(employeeObj, DbConn);
                }
                employeeObj = null;

                List<string> sPeriodList = new List<string>();
                EMPLOYEE_OBJ empObj = new EMPLOYEE_OBJ();
                EmpServDAL empServDAL = new EmpServDAL();

                DateTime dtEffectiveFrom;
                dtEffectiveFrom = new DateTime();
                // The range starts at the later of the effective year and PROJECT_START_YEAR. An
                // effective year two before the start year gives a list beginning at the start
                // year; an effective year equal to or after it begins at the effective year.
                if (eMPPROS_KEY.PAY_EFFECTIVE_DATE.Year < eMPPROS_KEY.PROJECT_START_YEAR)
                {

                    sPeriodList = EmployeeBAL.PeriodInYearRange(eMPPROS_KEY.PROJECT_START_YEAR, iYear == 0 ? Convert.ToDateTime(DateTime.Now).Year : iYear);
                }
                else
                {
                    sPeriodList = EmployeeBAL.PeriodInYearRange(eMPPROS_KEY.PAY_EFFECTIVE_DATE.Year, iYear == 0 ? Convert.ToDateTime(DateTime.Now).Year : iYear);
                }

                DataTable dtPros;

                // Each career row is written into every listed period that has a pay-group row and
                // whose end date is on or after that row's effective date. Later rows run
                // afterwards and overwrite the same periods, so a period ends with the values of
                // the last row, in table order, that was effective by the period's end date.
                for (int f = 0; f < dtEMPPROS.Rows.Count; f++)
                {
                    dtEffectiveFrom = Convert.ToDateTime(dtEMPPROS.Rows[f]["PAY_EFFECTIVE_DATE"]);
                    // The period is the year plus a two-digit month; for example, month 3 gives
                    // the year followed by "03".
                    empObj.PERIOD = dtEffectiveFrom.Year.ToString() + dtEffectiveFrom.Month.ToString().PadLeft(2, '0');
                    empObj.EMP_NO = eMPPROS_KEY.EMP_NO;
                    sPeriod = dtEffectiveFrom.Year.ToString() + dtEffectiveFrom.Month.ToString().PadLeft(2, '0');

                    PAYGROUP_OBJ objPay = new PAYGROUP_OBJ();
                    objPay.PAY_GROUP = sPayGroup;
                    objPay.YEAR = Convert.ToInt32(empObj.PERIOD.Substring(0, 4));
                    // Pay-group periods are loaded using the year of this career row's effective
                    // date. List periods without a matching PERIOD row there are skipped by the
                    // continue below.
                    DataTable dtPayGroupPart = dalImport.LOAD_PGRP_TRX_PAY_GROUP(objPay, DbConn);


                    DataRow drDataRow;
                    DataTable dtDataTable;
                    drDataRow = dtEMPPROS.Rows[f];
                    dtDataTable = new DataTable();
                    // Clone copies only the schema, so dtDataTable holds row f alone. The date
                    // filter below therefore tests only this career row, never the others.
                    dtDataTable = dtEMPPROS.Clone();
                    dtDataTable.Rows.Add(drDataRow.ItemArray);

                    DataTable dtSalary1 = new DataTable();

                    DataRow[] drSearch;
                    // The first day of the row's month minus one month gives the previous period.
                    // January rolls back to December of the year before, so year Y month 01 gives
                    // year Y-1 month 12.
                    DateTime dateNow = DateTime.ParseExact(sPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                    var lastMonth = dateNow.AddMonths(-1);

                    string sLastPeriod = lastMonth.Year.ToString() + lastMonth.Month.ToString().PadLeft(2, '0');

                    // The previous period's service row is read once per career row. It supplies
                    // the OLD_* values for every period this career row writes.
                    DataTable dtLast = empServDAL.LoadDataByEmpNoAndPeriod(empObj.EMP_NO, sLastPeriod, DbConn);
                    // All service rows are reloaded for each career row. Periods inserted while
                    // handling an earlier career row are therefore found and updated instead of
                    // inserted again.
                    DataTable dtEmpService = dalImport.LOAD_EMPSERV_EMP_NO(empObj, DbConn);


                    for (int k = 0; k < sPeriodList.Count; k++)
                    {

                        if (dtPayGroupPart != null && dtPayGroupPart.Rows.Count > 0)
                        {

                            // dtSalary1 is reset on every period so values from the previous
                            // period cannot carry over.
                            dtSalary1 = new DataTable();
                            drSearch = dtPayGroupPart.Select("PERIOD = '" + sPeriodList[k] + "'");
                            if (drSearch.Length != 0)
                                dtSalary1 = dtPayGroupPart.Select("PERIOD = '" + sPeriodList[k] + "'").CopyToDataTable<DataRow>();
                            else
                                continue;

                            EMPPROS_OBJ objPros = new EMPPROS_OBJ();
                            objPros.PERIOD = sPeriodList[k];
                            empObj.PERIOD = sPeriodList[k];
                            empObj.DOB = dtDOB;
                            // Age is computed from the date of birth for each period separately,
                            // so it can differ across the periods one career row writes.
                            objPros.AGE = dalImport.GET_AGE_DOB(empObj.DOB, empObj.PERIOD);

                            // END_DATE of the first pay-group row for the period is the cut-off
                            // the career row must be effective by.
                            objPros.END_DATE =Convert.ToDateTime(dtSalary1.Rows[0]["END_DATE"]);

                                DataRow[] drNewRow;
                            // When the single career row is not yet effective by END_DATE, nothing
                            // is written for this period.
                            drNewRow = dtDataTable.Select("PAY_EFFECTIVE_DATE <= '" + objPros.END_DATE + "'");
                            if (drNewRow.Length != 0)
                            {
                                dtPros = dtDataTable.Select("PAY_EFFECTIVE_DATE <= '" + objPros.END_DATE + "'").CopyToDataTable<DataRow>();
                                objPros.EMP_NO = empObj.EMP_NO;
                                objPros.CODE = dtPros.Rows[0]["CODE"].ToString().Trim();
                                // Empty salary, increment and gross values become 0; empty dates
                                // below become DateTime's default.
                                objPros.NEW_SALARY = string.IsNullOrEmpty(dtPros.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dtPros.Rows[0]["NEW_SALARY"]);
                                objPros.OLD_SALARY = string.IsNullOrEmpty(dtPros.Rows[0]["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(dtPros.Rows[0]["OLD_SALARY"]);
                                objPros.INCREMENT_AMT = string.IsNullOrEmpty(dtPros.Rows[0]["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(dtPros.Rows[0]["INCREMENT_AMT"]);
                                objPros.COSTCENTRE = dtPros.Rows[0]["COST_CENTRE"].ToString();
                                objPros.CATEGORY = dtPros.Rows[0]["CATEGORY"].ToString();
                                objPros.COMPANY = dtPros.Rows[0]["COMPANYCODE"].ToString();
                                objPros.DEPARTMENT = dtPros.Rows[0]["DEPARTMENT"].ToString();
                                objPros.OCCUPATION = dtPros.Rows[0]["OCCUPATION"].ToString();
                                objPros.SECTION = dtPros.Rows[0]["SECTION"].ToString();
                                objPros.DIVISION = dtPros.Rows[0]["DIVISION"].ToString();
                                objPros.GRADE = dtPros.Rows[0]["GRADE"].ToString();
                                objPros.JOBLEVEL = dtPros.Rows[0]["JOBLEVEL"].ToString();
                                objPros.JOBGRADE = dtPros.Rows[0]["JOBGRADE"].ToString();
                                objPros.GROSSWAGE = string.IsNullOrEmpty(dtPros.Rows[0]["GROSS_PAY"].ToString()) ? 0 : Convert.ToDouble(dtPros.Rows[0]["GROSS_PAY"]);
                                objPros.PROGRESSION_DATE = !string.IsNullOrEmpty(dtPros.Rows[0]["PROGRESSION_DATE"].ToString()) ? Convert.ToDateTime(dtPros.Rows[0]["PROGRESSION_DATE"]) : new DateTime();
                                objPros.PAY_EFFECTIVE_DATE = !string.IsNullOrEmpty(dtPros.Rows[0]["PAY_EFFECTIVE_DATE"].ToString()) ? Convert.ToDateTime(dtPros.Rows[0]["PAY_EFFECTIVE_DATE"]) : new DateTime();
                                objPros.CREATION_DATE = !string.IsNullOrEmpty(dtPros.Rows[0]["CREATION_DATE"].ToString()) ? Convert.ToDateTime(dtPros.Rows[0]["CREATION_DATE"]) : new DateTime();

                                // EMPSERV.EmploymentType
                                if (accesstoken.Customize_Company == "LORREVEX")
                                {
                                    // EMPLOYMENT_TYPE is copied only for one customised company;
                                    // for any other company EmploymentType keeps the value
                                    // EMPPROS_OBJ starts with.
                                    objPros.EmploymentType = dtPros.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                                }


                                // Without a service row for the previous period, the OLD_* fields
                                // copy the new values, so old and new are equal for every period
                                // this career row writes.
                                if (dtLast != null && dtLast.Rows.Count > 0)
                                {
                                    objPros.OLD_DEPARTMENT = dtLast.Rows[0]["DEPARTMENT"].ToString().Trim();
                                    objPros.OLD_DIVISION = dtLast.Rows[0]["DIVISION"].ToString().Trim();
                                    objPros.OLD_CATEGORY = dtLast.Rows[0]["CATEGORY"].ToString().Trim();
                                    objPros.OLD_COMPANY = dtLast.Rows[0]["COMPANY"].ToString().Trim();
                                    objPros.OLD_SECTION = dtLast.Rows[0]["SECTION"].ToString().Trim();
                                    objPros.OLD_COST_CENTRE = dtLast.Rows[0]["COST_CENTRE"].ToString().Trim();
                                    objPros.OLD_PROGRESSION = dtLast.Rows[0]["CODE"].ToString().Trim();
                                    objPros.OLD_OCCUPATION = dtLast.Rows[0]["OCCUPATION"].ToString().Trim();
                                    objPros.OLD_GRADE = dtLast.Rows[0]["GRADE"].ToString().Trim();
                                    objPros.OLD_JOBGRADE = dtLast.Rows[0]["JOB_GRADE"].ToString().Trim();
                                }
                                else
                                {
                                    objPros.OLD_DEPARTMENT = objPros.DEPARTMENT;
                                    objPros.OLD_DIVISION = objPros.DIVISION;
                                    objPros.OLD_CATEGORY = objPros.CATEGORY;
                                    objPros.OLD_COMPANY = objPros.COMPANY;
                                    objPros.OLD_SECTION = objPros.SECTION;
                                    objPros.OLD_COST_CENTRE = objPros.COSTCENTRE;
                                    objPros.OLD_PROGRESSION = objPros.CODE;
                                    objPros.OLD_OCCUPATION = objPros.OCCUPATION;
                                    objPros.OLD_GRADE = objPros.GRADE;
                                    objPros.OLD_JOBGRADE = objPros.JOBGRADE;
                                }

                                // An existing service row for the period is updated, otherwise one
                                // is inserted, so rerunning the method updates rows rather than
                                // adding duplicates for the same period.
                                drSearch = dtEmpService.Select("PERIOD = '" + sPeriodList[k] + "'");
                                if (drSearch.Length != 0)
                                {
                                    dalImport.UPDATE_EMPSERV(objPros, DbConn);
                                }
                                else
                                {
                                    dalImport.INSERT_EMPSERV(objPros, DbConn);
                                }
                            }
                        }

                    }
                }

                Period latestEmpSer = employeeBAL.GetYearFromEmpServ();


                if (latestEmpSer.sPeriod != string.Empty)
                {
                    iYear = Convert.ToInt32(latestEmpSer.sPeriod.Substring(0, 4));
                }
                string sCostCenter = "";
                string sDepartment = "";
                EMPLOYEE_OBJ novemp = new EMPLOYEE_OBJ();
                COSTCTR_OBJ costobj = new COSTCTR_OBJ();
                costobj.EMPCODE = eMPPROS_KEY.EMP_NO;

                // The start period for rebuilding cost centres is January of PROJECT_START_YEAR
                // for one customised company. Otherwise it follows the same later-of rule as the
                // period list but keeps the month; for example, effective month 7 in or after the
                // start year gives that year followed by "07".
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    costobj.PERIOD = eMPPROS_KEY.PROJECT_START_YEAR.ToString() + "01";
                }
                else
                {
                    if(eMPPROS_KEY.PAY_EFFECTIVE_DATE.Year < eMPPROS_KEY.PROJECT_START_YEAR)
                    {
                        costobj.PERIOD = eMPPROS_KEY.PROJECT_START_YEAR.ToString() + "01";
                    }
                    else
                    {
                        costobj.PERIOD = eMPPROS_KEY.PAY_EFFECTIVE_DATE.Year.ToString() + eMPPROS_KEY.PAY_EFFECTIVE_DATE.Month.ToString().PadLeft(2, '0');
                    }
                }

                novemp.EMP_NO = eMPPROS_KEY.EMP_NO;
                novemp.PERIOD = costobj.PERIOD;
                // Service rows and existing cost-centre rows are both loaded with this same start
                // period.
                DataTable dtCost = dalImport.LoadEmployeeServDataByEmpNO(novemp, DbConn);

                DataTable dtCostCtrByEmpNo = dalImport.LoadCostCenterByEmpNo(costobj, DbConn);
                // Each service period gets one cost-centre row at 100 percent. Periods that
                // already hold more than one cost-centre row are skipped, which keeps an existing
                // split untouched. A single existing row is deleted by ID and replaced, and with
                // none a row is simply inserted.
                for (int i = 0; i < dtCost.Rows.Count; i++)
                {
                    costobj = new COSTCTR_OBJ();
                    sCostCenter = dtCost.Rows[i]["COST_CENTRE"].ToString().Trim();
                    sDepartment = dtCost.Rows[i]["DEPARTMENT"].ToString().Trim();

                    // Periods are matched by their trimmed string, so a service row with period P
                    // only sees cost-centre rows stored with exactly P.
                    DataRow[] drCostCenter = dtCostCtrByEmpNo.Select("PERIOD = '" + dtCost.Rows[i]["PERIOD"].ToString().Trim() + "'");
                    if (drCostCenter.Length > 1)
                    {
                        continue;
                    }

                    costobj.EMPCODE = eMPPROS_KEY.EMP_NO;
                    costobj.PERIOD = dtCost.Rows[i]["PERIOD"].ToString();
                    // A blank cost centre or department is stored as "NONE" rather than an empty
                    // string.
                    costobj.COST_CENTRE = sCostCenter == string.Empty ? "NONE" : sCostCenter;
                    costobj.DEPARTMENT = sDepartment == string.Empty ? "NONE" : sDepartment;
                    costobj.D_PERCENT = 100;

                    if (drCostCenter.Length == 1)
                    {
                        costobj.ID = Convert.ToInt32(drCostCenter[0]["ID"]);
                        dalImport.DeleteCostCtrByID(costobj.ID, DbConn);
                    }

                    dalImport.INSERT_COSTCTR(costobj, DbConn);
                    



                }
                dtCostCtrByEmpNo = null;

                PayPara1DAL dalPara = new PayPara1DAL();
                Profile profile = new Profile();
                profile.Code = "DEFAULT";
                // MVC parameters are read for the "DEFAULT" profile code. Only the first returned
                // row is used, and an empty NVCCAP or DEF_MVCP becomes 0.
                DataTable dtMVC = dalPara.LoadMVCParamByCountryAndCompany(profile, DbConn);
                EmployeeProgression employeeProgression = new EmployeeProgression();
                if (dtMVC != null && dtMVC.Rows.Count > 0)
                {
                    employeeProgression.Mvc.mvcscheme = dtMVC.Rows[0]["MVC"].ToString().Trim();
                    employeeProgression.Mvc.mvcmethod = dtMVC.Rows[0]["CODE9"].ToString().Trim();
                    employeeProgression.Mvc.nvcmax = string.IsNullOrEmpty(dtMVC.Rows[0]["NVCCAP"].ToString().Trim()) ? 0 : Convert.ToDouble(dtMVC.Rows[0]["NVCCAP"]);
                    employeeProgression.Mvc.smvcround = dtMVC.Rows[0]["NVCROUND"].ToString().Trim();
                    employeeProgression.Mvc.mvcdefault = string.IsNullOrEmpty(dtMVC.Rows[0]["DEF_MVCP"].ToString().Trim()) ? 0 : Convert.ToDouble(dtMVC.Rows[0]["DEF_MVCP"]);
                }
                // The accumulation is recalculated unless the scheme is "0". When no parameter row
                // was found, this choice rests on the value EmployeeProgression starts with.
                if (employeeProgression.Mvc.mvcscheme != "0")
                {
                    employeeBAL.ReCalculateMvcAccumulate(EMP_NO, new DateTime(), employeeProgression.Mvc.smvcround, employeeProgression.Mvc.mvcmethod, employeeProgression.Mvc.mvcscheme, employeeProgression.Mvc.nvcmax, employeeProgression.Mvc.mvcdefault, AccessTokenConvert(accesstoken), -1);
                }

                // The base-wage update runs last, after every career, service, cost-centre and MVC
                // write above.
                dalImport.UpdateBaseWageFromEmpProsLatestRecordByEmpNo(EMP_NO, DbConn);
            }
            catch (Exception ex)
            {
                // Rollback and CloseDB both depend on bErrorFlag; the exception is rethrown in
                // every case, so the caller always sees the failure.
                if (bErrorFlag)
                {
                    DbConn.TransRollback();
                }
                throw ex;
            }
            finally
            {

                if (bErrorFlag) {  CloseDB(); }
            }
        }

        /// <summary>
        /// Builds one AUDITMAIN row per column of the cleared import table, each marked as a
        /// DELETE. It bulk-writes them on DbConn's connection and transaction, so they commit or
        /// roll back together with the caller's work.
        /// </summary>
        protected void AuditClearRecord(DataTable dtImportDate, string TableName, string UserID, string Period, string Cycle, DbConnect DbConn)
        {
            AuditDAL auditDAL = new AuditDAL();
            DataTable dtAudit = auditDAL.CreateAuditTable2(DbConn);
            foreach (DataColumn dc in dtImportDate.Columns)
            {
                DataRow drAudit = dtAudit.NewRow();
                drAudit["USERID"] = AuditUser;
                drAudit["TABLENAME"] = TableName;
                drAudit["OP"] = "DELETE";
                drAudit["TRANSTAMP"] = DateTime.Now;
                drAudit["OTHER_DESC"] = "Clear Import Record.";
                drAudit["PERIOD"] = Period;
                drAudit["CYCLE"] = Cycle;
                drAudit["OLD_VALUE"] = "";
                drAudit["EMP_NO"] = string.Empty;
                // This loop assigns the same fields on every pass, so each audit row ends with its
                // column name and the last data row's value and EMP_NO. For example, 3 columns and
                // 5 rows give 3 audit rows, each holding row 5's value. With no data rows,
                // FIELDNAME and NEW_VALUE stay unset and EMP_NO stays empty.
                foreach (DataRow dr in dtImportDate.Rows)
                {
                    drAudit["FIELDNAME"] = dc.ColumnName;
                    drAudit["NEW_VALUE"] = dr[dc.ColumnName].ToString();
                    // EMP_NO is filled only when the import table has that column; otherwise the
                    // empty string set above is kept.
                    if (dtImportDate.Columns.Contains("EMP_NO"))
                    {
                        drAudit["EMP_NO"] = dr["EMP_NO"].ToString();
                    }
                }
                dtAudit.Rows.Add(drAudit);
            }
            // Nothing is written when the import table has no columns, since no audit rows were
            // built.
            if (dtAudit != null && dtAudit.Rows.Count > 0)
            {
                // CheckConstraints and FireTriggers make the bulk insert enforce constraints and
                // run insert triggers. Passing the stored connection and transaction ties the copy
                // to the caller's open transaction.
                System.Data.SqlClient.SqlBulkCopy bulk = new System.Data.SqlClient.SqlBulkCopy((System.Data.SqlClient.SqlConnection)DbConn.dbConn, System.Data.SqlClient.SqlBulkCopyOptions.CheckConstraints | System.Data.SqlClient.SqlBulkCopyOptions.FireTriggers, (System.Data.SqlClient.SqlTransaction)DbConn.dbTrans);
                bulk.DestinationTableName = "AUDITMAIN";
                // Columns are mapped by identical name, so every column CreateAuditTable2 returns
                // must exist in AUDITMAIN under the same name.
                foreach (object c in dtAudit.Columns)
                    bulk.ColumnMappings.Add(c.ToString(), c.ToString());

                bulk.WriteToServer(dtAudit);
                bulk.Close();
            }
        }

        /// <summary>
        /// Changes the passed tables in place. Employment rows get EFFECTIVE_DATE and
        /// EMPLOYMENT_STATUS from the matching employee, and employee rows get a derived
        /// CONFIRM_DUE_DATE and a normalised PAY_GROUP. dtEmployee must contain every column read
        /// below, or the DataRow indexer throws.
        /// </summary>
        public void ProcessApiDataCodeAutoInsert(DataTable dtEmployee, DataTable dtEmployment,DataTable dtBank ,DbConnect DbConn)
        {
            //Auto create code
            CodeDAL dal = new CodeDAL();
            // The category codes travel as one string with quote-comma-quote separators and no
            // outer quotes, which is the exact shape LoadAllCodeByCategory receives.
            string Categories = "PAT','MAS','RAC','FND','NAT','CTY','REL','LOC','BRH','REL','DEP','CST','CAT','OCU','JOB','FEA','EDU','CLS','HOL','SEX','DIV";
            DataTable dtCatCode = dal.LoadAllCodeByCategory(Categories, DbConn);
            // Each DistinctColumns call gives the distinct values of one employee column, which
            // feed the matching CheckAndCreateCode call below.
            DataTable dtNationalCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "NATIONAL_CODE" });
            DataTable dtReligionCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "RELIGION_CODE" });
            DataTable dtDepartmentCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "DEPARTMENT_CODE" });
            DataTable dtCostCenterCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "COST_CENTRE_CODE" });
            DataTable dtCategoryCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "CATEGORY_CODE" });
            DataTable dtOccupationCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "OCCUPATION_CODE" });
            DataTable dtJobGradeCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "JOB_GRADE_CODE" });
            DataTable dtCustomerCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "SEX_TITLE" });
            DataTable dtMaritalCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "MARITAL_STATUS" });
            DataTable dtEducationCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "EDUCATION_CODE" });
            DataTable dtClassCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "CLASSIFICATION_CODE" });
            DataTable dtWPTYPECode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "WP_TYPE" });
            DataTable dtRaceCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "RACE_CODE" });
            DataTable dtDivisionCode = MiscBAL.DistinctColumns(dtEmployee, new List<string> { "DIVISION_CODE" });

            // Each call passes the source table, the codes already loaded, one column's distinct
            // values, a category code and that column's name. The category and column must stay
            // paired as shown.
            CheckAndCreateCode(dtEmployee, dtCatCode, dtNationalCode, "NAT", "NATIONAL_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtReligionCode, "REL", "RELIGION_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtDepartmentCode, "DEP", "DEPARTMENT_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtCategoryCode, "CAT", "CATEGORY_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtOccupationCode, "OCU", "OCCUPATION_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtJobGradeCode, "JOB", "JOB_GRADE_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtCostCenterCode, "CST", "COST_CENTRE_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtMaritalCode, "MAS", "MARITAL_STATUS", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtMaritalCode, "MAS", "MARITAL_STATUS", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtEducationCode, "EDU", "EDUCATION_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtCustomerCode, "SEX", "SEX_TITLE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtClassCode, "CLS", "CLASSIFICATION_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtWPTYPECode, "HOL", "WP_TYPE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtRaceCode, "RAC", "RACE_CODE", DbConn);
            CheckAndCreateCode(dtEmployee, dtCatCode, dtDivisionCode, "DIV", "DIVISION_CODE", DbConn);

            //EMPSERV >>
            if (dtEmployment != null && dtEmployment.Rows.Count > 0) {
                // Festival-advance codes are handled only when employment rows exist.
                DataTable dtFestCode = MiscBAL.DistinctColumns(dtEmployment, new List<string> { "FESTIVAL_ADVANCE" });
                CheckAndCreateCode(dtEmployment, dtCatCode, dtFestCode, "FEA", "FESTIVAL_ADVANCE", DbConn);
                
                foreach(DataRow dr in dtEmployment.Rows)
                {
                    // EMP_NO is placed inside quotes in the filter expression. Employment rows
                    // with no matching employee keep their EFFECTIVE_DATE and EMPLOYMENT_STATUS
                    // unchanged.
                    DataRow[] drEmployee = dtEmployee.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                    if (drEmployee != null && drEmployee.Length > 0)
                    {
                        if (dtEmployee.Columns.Contains("TERMINATION_DATE"))
                        {
                            // A termination date counts only when it is non-blank and its year is
                            // after 1900; such rows get that date and status TD. Any other row
                            // gets HIRED_DATE and AC, as does every row when the employee table
                            // has no TERMINATION_DATE column.
                            if (drEmployee[0]["TERMINATION_DATE"].ToString().Trim() != String.Empty && Convert.ToDateTime(drEmployee[0]["TERMINATION_DATE"]).Year > 1900)
                            {
                                dr["EFFECTIVE_DATE"] = drEmployee[0]["TERMINATION_DATE"];
                                dr["EMPLOYMENT_STATUS"] = "TD";
                            }
                            else
                            {
                                dr["EFFECTIVE_DATE"] = drEmployee[0]["HIRED_DATE"];
                                dr["EMPLOYMENT_STATUS"] = "AC";
                            }
                            
                        }
                        else
                        {
                            dr["EFFECTIVE_DATE"] = drEmployee[0]["HIRED_DATE"];
                            dr["EMPLOYMENT_STATUS"] = "AC";
                        }
                    }
                }
            }
            

             foreach (DataRow dr in dtEmployee.Rows)
             {  
                 if (dr["CONFIRM_ON_DATE"].ToString().Trim() !=  string.Empty)
                 {
                    // The due date is one day before the confirmation date, so a confirmation on
                    // the first of a month gives the last day of the month before. A blank
                    // confirmation date leaves CONFIRM_DUE_DATE unchanged.
                    dr["CONFIRM_DUE_DATE"] = Convert.ToDateTime(dr["CONFIRM_ON_DATE"]).AddDays(-1);
                 }
                 // The pay group is trimmed and upper-cased, so " ab " becomes "AB".
                 dr["PAY_GROUP"] = dr["PAY_GROUP"].ToString().Trim().ToUpper();          
             }


            if (dtBank != null && dtBank.Rows.Count > 0)
            {
                // Bank rows are handed on only when there are any.
                BankIdExtractInParentheses(dtBank, DbConn);
            }


            //EMPSERV <<
        }


        /// <summary>
        /// Follows the same pattern for career rows across seven categories, including COM for
        /// company codes, and changes no fields in place.
        /// </summary>
        public void ProcessApiDataCodeAutoInsertCareer(DataTable dtCareer, DbConnect DbConn)
        {
            //Auto create code
            CodeDAL dal = new CodeDAL();
            string Categories = "CAT','CST','JOB','CLS','DEP','OCU','COM";
            DataTable dtCatCode = dal.LoadAllCodeByCategory(Categories, DbConn);
            // The variable names here differ from the columns they hold, so go by the column
            // string. For example, dtCostCenterCode holds distinct CATEGORY values and is paired
            // with CAT below, and dtCompanyCode holds COST_CENTRE and is paired with CST.
            DataTable dtCompanyCode = MiscBAL.DistinctColumns(dtCareer, new List<string> { "COST_CENTRE" });
            DataTable dtCostCenterCode = MiscBAL.DistinctColumns(dtCareer, new List<string> { "CATEGORY" });
            DataTable dtCategoryCode = MiscBAL.DistinctColumns(dtCareer, new List<string> { "JOBGRADE" });
            DataTable dtOccupationCode = MiscBAL.DistinctColumns(dtCareer, new List<string> { "CLASSIFICATION_CODE" });
            DataTable dtJobGradeCode = MiscBAL.DistinctColumns(dtCareer, new List<string> { "DEPARTMENT" });
            DataTable dtCustomerCode = MiscBAL.DistinctColumns(dtCareer, new List<string> { "OCCUPATION" });
            DataTable dtMaritalCode = MiscBAL.DistinctColumns(dtCareer, new List<string> { "COMPANYCODE" });
            
            CheckAndCreateCode(dtCareer, dtCatCode, dtCostCenterCode, "CAT", "CATEGORY", DbConn);
            CheckAndCreateCode(dtCareer, dtCatCode, dtCompanyCode, "CST", "COST_CENTRE", DbConn);
            CheckAndCreateCode(dtCareer, dtCatCode, dtCategoryCode, "JOB", "JOBGRADE", DbConn);
            CheckAndCreateCode(dtCareer, dtCatCode, dtOccupationCode, "CLS", "CLASSIFICATION_CODE", DbConn);
            CheckAndCreateCode(dtCareer, dtCatCode, dtJobGradeCode, "DEP", "DEPARTMENT", DbConn);
            CheckAndCreateCode(dtCareer, dtCatCode, dtCustomerCode, "OCU", "OCCUPATION", DbConn);
            CheckAndCreateCode(dtCareer, dtCatCode, dtMaritalCode, "COM", "COMPANYCODE", DbConn);
        }
    }
}
