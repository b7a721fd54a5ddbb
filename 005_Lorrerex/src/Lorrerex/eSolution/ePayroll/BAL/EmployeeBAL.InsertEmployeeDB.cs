/*
 * Creates a new payroll employee and all of the default records that go with it, inside one
 * database transaction. It reads the login profile and the pay group's dates and settings, and
 * stores derived values on the incoming item. It then inserts the employee and its default career,
 * miscellaneous, bank, employment and cost-centre rows, plus weekly pay-group and daily calendar
 * rows. It then writes service-history rows and keeps the setup entry in step. The shared `zo`
 * connection carries every call; when no caller has opened it, the transaction is both started and
 * committed here.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using EpayrollServiceLibrary;
using System.ServiceModel;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using System.Net.Mail;
using System.Web;
using Lorrerex.WebUtil;
using System.Net.Mime;
using Lorrerex.eSolution.Class;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL
    {
        #region Public Methods
        /// <summary>
        /// Each write below passes `zo`, so all the inserts share one transaction. The item `eobj`
        /// is also changed in place: profile defaults, pass data, retirement and confirmation dates
        /// are stored on it before the employee row is written.
        /// </summary>
        public void InsertEmployeeDB(EmployeeInserItem eobj, AccessTokenDB accesstoken)
        {

            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PayPara1DAL cAbstract = new PayPara1DAL();
            DataTable dt = new DataTable();

            // Records whether this call opened the transaction. If `zo` already exists, the caller
            // owns the transaction and its commit, and this method only joins it.
            bool IsTrxBeginHere = false;
            if (zo != null)
                zo.IsEncrypt = accesstoken.IsEncrypt;
            // When no connection exists yet, `OpenDB` must leave `zo` set, because the next two
            // lines dereference it and begin the transaction that the final commit closes.
            if (zo == null)       /* Begin Transaction */
            {
                IsTrxBeginHere = true;
                OpenDB(token);
                zo.IsEncrypt = accesstoken.IsEncrypt;
                zo.TransBegin();
            }


            ProfileItem pi = new ProfileItem();
            // Only the first profile row is read. If the profile code finds no rows, every profile
            // field keeps whatever default `ProfileItem` gives it.
            dt = cAbstract.LoadAllProfileByProfileCode(accesstoken.LoginProfile, zo);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // A blank text value falls back to false, and the numeric columns below fall back
                // to 0, so null or empty database values do not throw in `Convert`.
                pi.IsXMonth = !string.IsNullOrEmpty(dr["IS_XMONTH"].ToString()) ? Convert.ToBoolean(dr["IS_XMONTH"]) : false;
                pi.DefaultTenure = dr["DEFAULT_TENURE"].ToString().Trim();
                pi.DefaultCompany = dr["DEFAULT_COMPANY"].ToString().Trim();
                pi.DefaultSemiMonth = dr["DEFAULT_SEMI_MONTH"].ToString().Trim();

                pi.ShiftWorker = dr["SHIFT_WORKER"].ToString().Trim();
                pi.DefaultPayType = dr["DEFAULT_PAYTYPE"].ToString().Trim();
                pi.MvcMethod = dr["CODE9"].ToString().Trim();
                pi.Mvc = dr["NVCROUND"].ToString().Trim();
                pi.BonusFactor = dr["DEFAULT_BFACTOR"].ToString() != string.Empty ? Convert.ToDecimal(dr["DEFAULT_BFACTOR"]) : 0;
                pi.RetiredAge = dr["RETIRE_AGE"].ToString() != string.Empty ? Convert.ToDecimal(dr["RETIRE_AGE"]) : 0;
                // The probation period comes from the profile only when a real company code is
                // given. A missing code or the literal "NONE" forces "0", which later clears the
                // IC check and the confirmation dates.
                if (!string.IsNullOrEmpty(eobj.CompanyCode) && eobj.CompanyCode != "NONE")
                {
                    pi.ProbationPeriod = dr["PROBATION_PRD"].ToString();
                }
                else
                {
                    pi.ProbationPeriod = "0";
                }
                pi.HiredAge = dr["HIRED_AGE"].ToString() != string.Empty ? Convert.ToDecimal(dr["HIRED_AGE"]) : 0;

                // The three Jamsos rates are read only for Indonesian logins, and a blank column
                // gives 0.
                if (accesstoken.LoginCountry == "INDONESIA")
                {
                    pi.JamsosEE = dr["JAMSOS_EE"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dr["JAMSOS_EE"]);
                    pi.JamsosER = dr["JAMSOS_ER"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dr["JAMSOS_ER"]);
                    pi.JamsosIT = dr["JAMSOS_IT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDouble(dr["JAMSOS_IT"]);

                }
            }
            // The CPF reference is looked up by the token's default company, not by the company
            // code on the item.
            pi.CpfReferenceNo = GetCpfAccountNoByCompanyCodeDB(accesstoken.DefaultCompany, zo);

            eobj.EPass = GetEpassByEmpNo(eobj.EItem.EmpNo, accesstoken.LoginCountry, zo);
            eobj.BonusFactor = pi.BonusFactor;
            eobj.DefaultSemiMonth = pi.DefaultSemiMonth;
            eobj.ProbationPeriod = pi.ProbationPeriod;
            // A blank profile pay type leaves the pay type already on the item unchanged.
            if (pi.DefaultPayType != string.Empty)
                eobj.PayType = pi.DefaultPayType;

            // The retirement date is the birth date plus the retire age in whole years. The cast
            // truncates any fraction, so a retire age of 62.5 adds 62 years; for example,
            // 1990-05-10 plus 63 gives 2053-05-10. An age of 0 gives the default `DateTime`.
            if(pi.RetiredAge != 0)
                eobj.RetiredAgeDate = eobj.EItem.DateOfBirth.AddYears((int)pi.RetiredAge);
            else
                eobj.RetiredAgeDate = new DateTime();
            //Begin - Get minimum and maximum date for particular paygroup
            dt = new DataTable();
            PayGroupTrxDAL trxDAL = new PayGroupTrxDAL();
            PayGroupMasterDAL masterDAL = new PayGroupMasterDAL();
            EmployeePayGroupItem empPayPeriodItem = new EmployeePayGroupItem();

            //BEGIN PAY GROUP TRANSACTION
            bool IsPass = false;
            // The transaction table's minimum and maximum dates for the pay group and year take
            // priority. `IsPass` becomes true as soon as either date is a real date, and a date
            // that is null or the default value is skipped.
            dt = trxDAL.GetMinMaxDateDB(eobj.PayGroup, eobj.Year, zo);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["START_DATE"]) > new DateTime())
                {
                    empPayPeriodItem.StartDate = Convert.ToDateTime(dt.Rows[0]["START_DATE"]);
                    IsPass = true;
                }
                if (dt.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["END_DATE"]) > new DateTime())
                {
                    empPayPeriodItem.EndDate = Convert.ToDateTime(dt.Rows[0]["END_DATE"]);
                    IsPass = true;
                }
            }
            //END OF PAY GROUP TRANSACTION, Get Value from PAY GROUP MASTER
            dt = new DataTable();
            dt = masterDAL.GetPayGroupMasterDB(eobj.PayGroup, eobj.Year, zo);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow drrr = dt.Rows[0];
                empPayPeriodItem.PayGroup = drrr["PAYGROUP"].ToString();
                empPayPeriodItem.DailyRateFormula = drrr["DAILYRATEFORMULA"].ToString();
                empPayPeriodItem.NplFormula = drrr["NPLFORMULA"].ToString();

                empPayPeriodItem.HourWorkPerYear = drrr["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(drrr["HOURWORKPERYEAR"]) : 0;
                empPayPeriodItem.DayWorkPerWeek = drrr["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(drrr["DAYWORKPERWEEK"]) : 0;
                // `TotalDay` later decides how the calendar loop reads work codes and how many
                // days each pay-group row covers.
                empPayPeriodItem.TotalDay = Convert.ToInt16(drrr["TOTALDAY"]);

                // The master's own start and end dates are used only when neither transaction date
                // was found. If just one was found, the other stays at its default value.
                if (!IsPass)
                {
                    empPayPeriodItem.StartDate = Convert.ToDateTime(drrr["STARTDATE"]);
                    empPayPeriodItem.EndDate = Convert.ToDateTime(drrr["ENDDATE"]);
                }
            }
            trxDAL = null;
            masterDAL = null;
            //End - Get minimum and maximum date for particular paygroup

            EmsDetailCareerItem detailCareerItem = new EmsDetailCareerItem();
            #region DETAIL CAREER
            detailCareerItem.Code = "FSTART";
            if (eobj.EItem.Hireddate != new DateTime())
            {
                // The hire month is built as a YYYYMM integer and compared with `LoginPeriod`,
                // which therefore has to be a numeric year-month string. For example, a hire in
                // 2023-03 gives 202303, which is below 202305, so the code is "FSTART". A hire in
                // 2023-05 is not lower, so it becomes "FJOIN". With no hire date, "FSTART" stays.
                if (Convert.ToInt32(eobj.EItem.Hireddate.Year.ToString() + eobj.EItem.Hireddate.Month.ToString().PadLeft(2, '0')) < Convert.ToInt32(eobj.LoginPeriod))
                {
                    detailCareerItem.Code = "FSTART";
                }

                else { detailCareerItem.Code = "FJOIN"; }
            }

            detailCareerItem.EmpNo = eobj.EItem.EmpNo;
            // The default career row carries 100 percent with every amount zeroed, "NONE" for the
            // range and classification, and the fixed pay group "STD" rather than the item's own
            // pay group.
            detailCareerItem.Percent = 100;
            detailCareerItem.IncrementReviewDate = new DateTime();
            detailCareerItem.NextincrementDate = new DateTime();
            detailCareerItem.PayeffectiveDate = eobj.EItem.Hireddate == new DateTime() ? new DateTime() : Convert.ToDateTime(eobj.EItem.Hireddate);
            detailCareerItem.ProgressionDate = eobj.EItem.Hireddate == new DateTime() ? new DateTime() : Convert.ToDateTime(eobj.EItem.Hireddate);
            detailCareerItem.SalarRange = "NONE";
            detailCareerItem.Isdelete = "0";
            detailCareerItem.CompanyCode = eobj.CompanyCode;
            detailCareerItem.AnnualAmt = 0;
            detailCareerItem.NvcAccum = 0;
            detailCareerItem.AnnualIncPer = 0;
            detailCareerItem.NvcPercent = 0;
            detailCareerItem.Nvc = 0;
            detailCareerItem.NvcMax = 0;
            detailCareerItem.Classification = "NONE";
            detailCareerItem.PayGroup = "STD";
            detailCareerItem.CreationDate = DateTime.Now;
            detailCareerItem.LastupdateDate = DateTime.Now;
            #endregion

            EmsDetailEmpMiscItem detailEmpMiscItem = new EmsDetailEmpMiscItem();
            #region DETAIL MISCELLANIOUS
            detailEmpMiscItem.EmpNo = eobj.EItem.EmpNo;
            detailEmpMiscItem.Ir21 = "0";
            detailEmpMiscItem.DemeritIndicator = "N";
            detailEmpMiscItem.NoSdf = "F";
            detailEmpMiscItem.LastUpdateDate = System.DateTime.Now;
            #endregion

            EmsDetailsEmploymentItem detailsEmploymentItem = new EmsDetailsEmploymentItem();
            #region DETAIL EMPLOYMENT
            // Shift-worker status comes from the profile, and the employee starts with status
            // "AC", effective from the hire date when one is set.
            detailsEmploymentItem.ShiftWorker = pi.ShiftWorker;
            detailsEmploymentItem.EmpNo = eobj.EItem.EmpNo;
            detailsEmploymentItem.IsDelete = "0";
            detailsEmploymentItem.Restraint = "N";
            detailsEmploymentItem.EmploymentStatus = "AC";
            detailsEmploymentItem.EffectiveDate = eobj.EItem.Hireddate != new DateTime() ? eobj.EItem.Hireddate : new DateTime();
            detailsEmploymentItem.NationalService = "N";
            detailsEmploymentItem.NssStatus = "N";
            detailsEmploymentItem.IcCheckNo = "M";
            // The foreign currency code is set only for Indonesian and Singaporean logins; other
            // countries leave it unset. The bank rows below follow the same rule.
            if (accesstoken.LoginCountry == "INDONESIA")
            {
                detailsEmploymentItem.FcurrCode = "IDR";
            }
            if (accesstoken.LoginCountry == "SINGAPORE")
            {
                detailsEmploymentItem.FcurrCode = "SGD";
            }
            detailsEmploymentItem.DemeritIndicator = "N";
            detailsEmploymentItem.LastUpdateDate = DateTime.Now;
            detailsEmploymentItem.TenureServ = "NONE";
            detailsEmploymentItem.ProbationPeriod = pi.ProbationPeriod;
            detailsEmploymentItem.ConfirmOnDate = new DateTime();
            detailsEmploymentItem.ConfirmDueDate = new DateTime();
            //Set iccheck on to "M" only if not probation
            if (pi.ProbationPeriod == "0")
            {
                detailsEmploymentItem.IcCheckNo = "";
            }
            else
            {
                detailsEmploymentItem.IcCheckNo = "M";
                if (eobj.EItem.Hireddate != new DateTime())
                {
                    // `Convert.ToInt32` requires the profile's probation value to be numeric text;
                    // otherwise it throws before anything is inserted.
                    detailsEmploymentItem.ConfirmOnDate = eobj.EItem.Hireddate.AddMonths(Convert.ToInt32(pi.ProbationPeriod)); ; ;
                    detailsEmploymentItem.ConfirmDueDate = detailsEmploymentItem.ConfirmOnDate.AddDays(-1);
                }
            }


            // These values are copied back onto the item because the employee insert below reads
            // them from `eobj`. They must therefore be set before that call.
            eobj.IcCheckNo = detailsEmploymentItem.IcCheckNo;
            eobj.ConfirmOnDate = detailsEmploymentItem.ConfirmOnDate;
            eobj.ConfirmDueDate = detailsEmploymentItem.ConfirmDueDate;
            #endregion




            List<EmsDetailsBankItem> detailsBankItemList = new List<EmsDetailsBankItem>();

            // Exactly two default bank rows are built. The first is "CHEQ", carrying 100 percent
            // and marked as the default account. The second is "CASH" at 0 percent, with no
            // default flag set.
            for (int i = 0; i < 2; i++)
            {

                EmsDetailsBankItem detailsBankItem = new EmsDetailsBankItem();

                detailsBankItem.EmpNo = eobj.EItem.EmpNo;
                detailsBankItem.MultiCurrFlag = "F";

                if (accesstoken.LoginCountry == "INDONESIA")
                {
                    detailsBankItem.CurrencyCode = "IDR";
                }

                if (accesstoken.LoginCountry == "SINGAPORE")
                {
                    detailsBankItem.CurrencyCode = "SGD";
                }
                detailsBankItem.BankAcNo = "";
                detailsBankItem.EmpNo = eobj.EItem.EmpNo;
                detailsBankItem.IsDelete = "0";
                detailsBankItem.Amount = 0;
                if (i == 0)
                {
                    detailsBankItem.BankID = "CHEQ";
                    detailsBankItem.Percent_ = 100;
                    detailsBankItem.BankBranch = "000";
                    detailsBankItem.IsDefault = "T";
                }
                if (i == 1)
                {
                    detailsBankItem.BankID = "CASH";
                    detailsBankItem.Percent_ = 0;
                    detailsBankItem.BankBranch = "000";
                }

                detailsBankItemList.Add(detailsBankItem);
            }



            EmployeeDAL empDAL = new EmployeeDAL();
            // The employee master row is written first. It uses every value placed on `eobj`
            // above, and the detail rows that follow belong to this employee number.
            empDAL.InsertEmployeeDB(eobj, accesstoken.LoginCountry, zo);
            empDAL = null;

            //new emp indonesia - allowance
            if (accesstoken.LoginCountry == "INDONESIA")
            {
                // Indonesian hires also get one zeroed "INCO" allowance for the item's year. Its
                // description is looked up by the allowance code and year before the row is
                // inserted.
                EmsDetailsEmpAllowanceItem objEmpAllw = new EmsDetailsEmpAllowanceItem();
                AllowanceDAL alwDAL = new AllowanceDAL();
                EmployeeAllowanceDAL empAlwDAL = new EmployeeAllowanceDAL();

                objEmpAllw.EmpNo = eobj.EItem.EmpNo;
                objEmpAllw.AllowCode = "INCO";
                objEmpAllw.IsPcb = "A";
                objEmpAllw.CurrCode = "RP";
                objEmpAllw.RepaymentTime = 0;
                objEmpAllw.Amount = 0;
                objEmpAllw.IsPaymonthly = "T";
                objEmpAllw.TotalAmount = 0;
                objEmpAllw.Incremental = 0;
                objEmpAllw.Year = eobj.Year;
                objEmpAllw.StartDate = new DateTime();
                objEmpAllw.EndDate = new DateTime();
                objEmpAllw.EffDate = new DateTime();

                objEmpAllw.AllowDesc = alwDAL.GetAllowanceDescriptionDB(objEmpAllw.AllowCode, objEmpAllw.Year, zo);

                empAlwDAL.InsertEmpAlwDB(objEmpAllw, zo);
                alwDAL = null;
                empAlwDAL = null;
            }

            // The career, miscellaneous, bank and employment records prepared earlier are written
            // here, in that order, all under the same transaction.
            EmployeeProgressionDAL empProDAL = new EmployeeProgressionDAL();
            empProDAL.InsertDefaultCareerDB(detailCareerItem, zo);
            empProDAL = null;

            EmpMiscDAL empMiscDAL = new EmpMiscDAL();
            empMiscDAL.InsertDefaultEmpMiscDB(detailEmpMiscItem, zo);
            empMiscDAL = null;

            EmployeeBankDAL empBankDAL = new EmployeeBankDAL();

            for (int i = 0; i < detailsBankItemList.Count; i++)
            {
                empBankDAL.InsertCashCheqDB(detailsBankItemList[i], zo);
            }

            empBankDAL = null;

            EmploymentDAL empEmploymentDAL = new EmploymentDAL();
            empEmploymentDAL.InsertDefaultEmploymentDB(detailsEmploymentItem, zo);
            empEmploymentDAL = null;

            //import
            ImportModuleDAL importDAL = new ImportModuleDAL();

            //Begin Insert PAY_GROUP_EMP_DETAIL
            dt = new DataTable();
            PAYGROUP_OBJ paygrp_obj = new PAYGROUP_OBJ();

            paygrp_obj.PAY_GROUP = eobj.PayGroup;
            paygrp_obj.EMP_NO = eobj.EItem.EmpNo;
            paygrp_obj.YEAR = Convert.ToInt32(eobj.Year);
            bool IsExists = false;

            // Existence is checked once for this employee, pay group and year. That single answer
            // then decides, for every week row, whether to update or insert.
            IsExists = importDAL.LOAD_EMP_PG_DETIAL(paygrp_obj, zo).Rows.Count > 0 ? true : false;


            // Each weekly row of the pay group's detail, with its week number and DAY1 to DAY10
            // codes, is copied to the employee under the same pay group and year.
            dt = importDAL.LOAD_PG_DETAIL(paygrp_obj, zo);
            for (int x = 0; x < dt.Rows.Count; x++)
            {
                DataRow drrr = dt.Rows[x];
                paygrp_obj = new PAYGROUP_OBJ();
                paygrp_obj.PAY_GROUP = eobj.PayGroup;
                paygrp_obj.EMP_NO = eobj.EItem.EmpNo;
                paygrp_obj.YEAR = Convert.ToInt32(eobj.Year);
                paygrp_obj.WEEKNUMBER = Convert.ToInt16(drrr["WEEKNUMBER"]);
                paygrp_obj.DAY1 = drrr["DAY1"].ToString();
                paygrp_obj.DAY2 = drrr["DAY2"].ToString();
                paygrp_obj.DAY3 = drrr["DAY3"].ToString();
                paygrp_obj.DAY4 = drrr["DAY4"].ToString();
                paygrp_obj.DAY5 = drrr["DAY5"].ToString();
                paygrp_obj.DAY6 = drrr["DAY6"].ToString();
                paygrp_obj.DAY7 = drrr["DAY7"].ToString();
                paygrp_obj.DAY8 = drrr["DAY8"].ToString();
                paygrp_obj.DAY9 = drrr["DAY9"].ToString();
                paygrp_obj.DAY10 = drrr["DAY10"].ToString();

                if (IsExists)
                {
                    importDAL.UPDATE_EMP_PG_DETIAL(paygrp_obj, zo);
                }
                else
                {
                    importDAL.INSERT_EMP_PG_DETIAL(paygrp_obj, zo);
                }

            }
            //End of Insert PAY_GROUP_EMP_DETAIL


            //Begin Insert new Employee CostCenter
            EmployeeCostCentreDAL empCostCentreDAL = new EmployeeCostCentreDAL();
            List<EmsDetailsCostCenter> empCostCenterList = new List<EmsDetailsCostCenter>();

            List<string> periodList = new List<string>();
            // One cost-centre row is written for each period that `PeriodInYearRange` returns,
            // from the year chosen by `ProjectStartYear` up to the current year. Each row defaults
            // to "NONE" for cost centre and department, at 100 percent.
            int startYear = ProjectStartYear(Convert.ToInt32(eobj.Year), eobj.EItem.Hireddate);
            periodList = PeriodInYearRange(startYear, Convert.ToDateTime(DateTime.Now).Year);
            for (int i = 0; i < periodList.Count; i++)
            {
                EmsDetailsCostCenter empCostCenter = new EmsDetailsCostCenter();
                empCostCenter.EmpNo = eobj.EItem.EmpNo;
                empCostCenter.Period = periodList[i].ToString();
                empCostCenter.CostCentre = "NONE";
                empCostCenter.Department = "NONE";
                empCostCenter.Percent = 100;
                empCostCentreDAL.InsertDB(empCostCenter, zo);
            }

            empCostCentreDAL = null;
            //End of Insert new Employee CostCenter

            //Begin Insert  Wda_ems_calendar
            paygrp_obj = new PAYGROUP_OBJ();
            paygrp_obj.PAY_GROUP = eobj.PayGroup;
            paygrp_obj.YEAR = Convert.ToInt32(eobj.Year);
            IsPass = false;

            dt = new DataTable();
            dt = importDAL.LOAD_PG_DETAIL(paygrp_obj, zo);
            CALENDAR_OBJ oc = new CALENDAR_OBJ();


            // The calendar walk starts at the pay period start date worked out earlier. It fills
            // dates up to that period's end date.
            oc.DATE = empPayPeriodItem.StartDate;
            paygrp_obj.EMP_NO = eobj.EItem.EmpNo;
            paygrp_obj.STARTDATE = empPayPeriodItem.StartDate;
            paygrp_obj.ENDDATE = empPayPeriodItem.EndDate;
            paygrp_obj.DAILYRATEFORMULA = empPayPeriodItem.DailyRateFormula;
            paygrp_obj.NPLFORMULA = empPayPeriodItem.NplFormula;
            paygrp_obj.HOURWORKPERYEAR = empPayPeriodItem.HourWorkPerYear;
            paygrp_obj.DAYWORKPERWEEK = empPayPeriodItem.DayWorkPerWeek;
            paygrp_obj.TOTALDAY = empPayPeriodItem.TotalDay;

            // Existing calendar rows for this employee are deleted before the rebuild, using the
            // employee number and the start and end dates on `paygrp_obj`.
            importDAL.DELETE_EMPCLD_BY_DATE_EMPNO(paygrp_obj, zo);

            // The loop needs at least one pay-group detail row and a positive `TOTALDAY`;
            // otherwise the date would never advance. The detail rows are cycled in turn, and each
            // covers `TOTALDAY` consecutive dates. For example, with 7 days and 2 rows, days 1 to
            // 7 use row 0, days 8 to 14 use row 1, and then row 0 repeats.
            while (oc.DATE <= paygrp_obj.ENDDATE && dt.Rows.Count > 0 && paygrp_obj.TOTALDAY > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int y = 0; y < paygrp_obj.TOTALDAY; y++)
                    {
                        //Check if monthly payroll, take the date, else take the day of week 
                        if (paygrp_obj.TOTALDAY != 7)
                        {
                            // When `TOTALDAY` is not 7, the work code is taken from the column at
                            // position `y` of the detail row.
                            oc.WORKCODE = dt.Rows[i][y].ToString();
                        }
                        else
                        {
                            // With a seven-day cycle, the column is chosen by
                            // `oc.DAY_OF_WEEK_START` instead of by the loop position.
                            oc.WORKCODE = dt.Rows[i][oc.DAY_OF_WEEK_START].ToString();
                        }

                        oc.EMP_NO = eobj.EItem.EmpNo;
                        // The date advances only when a row is inserted. This check stops a partly
                        // used detail row from writing past the end date.
                        if (oc.DATE <= paygrp_obj.ENDDATE)
                        {
                            importDAL.INSERT_EMP_CLD(oc, zo);
                            oc.DATE = oc.DATE.AddDays(1);
                        }

                    }
                }
            }
            //End Insert  Wda_ems_calendar


            //Begin Insert  EMPSERV

            periodList = new List<string>();
            // The period list is rebuilt the same way as for the cost centres, so service rows
            // cover the same range of periods.
            startYear = ProjectStartYear(Convert.ToInt32(eobj.Year), eobj.EItem.Hireddate);
            periodList = PeriodInYearRange(startYear, Convert.ToDateTime(DateTime.Now).Year);

            paygrp_obj = new PAYGROUP_OBJ();
            paygrp_obj.PAY_GROUP = eobj.PayGroup;
            paygrp_obj.YEAR = Convert.ToInt32(eobj.Year);

            DataTable dtPayGroup = importDAL.LOAD_PGRP_TRX_PAY_GROUP(paygrp_obj, zo);

            EMPPROS_OBJ obj = new EMPPROS_OBJ();
            obj.EMP_NO = eobj.EItem.EmpNo;

            //can only use emp no here, cannot use date as end date will be updated if hired date is more or equel to the start date
            DataTable dtPayroll = importDAL.LOAD_EMP_PROS_EMP_NO_DATE(obj, accesstoken.Customize_Company, zo);

            string date = string.Empty;
            if (dtPayroll != null && dtPayroll.Rows.Count > 0)
            {
                // The first payroll row's effective date becomes a YYYYMM key; for example,
                // 2024-03-01 gives "202403". With no payroll rows the key stays empty. The
                // existing service rows are loaded with this key.
                DateTime dts = Convert.ToDateTime(dtPayroll.Rows[0]["PAY_EFFECTIVE_DATE"]);
                date = dts.Year.ToString() + dts.Month.ToString().PadLeft(2, '0');
            }


            DataTable dtEmpServ = importDAL.LoadEmpServByEmpNoAndPeriod(eobj.EItem.EmpNo, date, zo);

            for (int x = 0; x < periodList.Count; x++)
            {
                // Periods are skipped entirely when the pay group has no transaction rows for the
                // year.
                if (dtPayGroup != null && dtPayGroup.Rows.Count > 0)
                {
                    DataTable dtt = new DataTable();
                    EMPPROS_OBJ oje = new EMPPROS_OBJ();
                    oje.PERIOD = periodList[x];
                    date = periodList[x];
                    // `date` is reused here to hold the current period. The employee's age is
                    // computed for that period from the birth date.
                    oje.AGE = importDAL.GET_AGE_DOB(eobj.EItem.DateOfBirth, date);

                    DataRow[] foundRow = dtPayGroup.Select("PERIOD = '" + periodList[x] + "'");
                    if (foundRow.Length != 0)
                    {
                        dtt = foundRow.CopyToDataTable();
                    }
                    else
                    {
                        // A period in the list with no matching pay-group transaction aborts the
                        // whole method. The commit at the end is then never reached.
                        throw new Exception("Paygroup Transaction not found.");
                    }

                    oje.END_DATE = Convert.ToDateTime(dtt.Rows[0]["END_DATE"]);
                    oje.PERIOD = periodList[x];
                    // The first payroll row dated on or before the period's end date supplies the
                    // service values. Blank numeric and date columns fall back to 0 or the default
                    // date. A period with no such row writes nothing.
                    foundRow = dtPayroll.Select("PAY_EFFECTIVE_DATE <= '" + oje.END_DATE + "'");
                    if (foundRow.Length != 0)
                    {
                        dtt = foundRow.CopyToDataTable();
                        oje.EMP_NO = eobj.EItem.EmpNo;
                        oje.CODE = dtt.Rows[0]["CODE"].ToString().Trim();
                        oje.NEW_SALARY = string.IsNullOrEmpty(dtt.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dtt.Rows[0]["NEW_SALARY"]);
                        oje.OLD_SALARY = string.IsNullOrEmpty(dtt.Rows[0]["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(dtt.Rows[0]["OLD_SALARY"]);
                        oje.INCREMENT_AMT = string.IsNullOrEmpty(dtt.Rows[0]["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(dtt.Rows[0]["INCREMENT_AMT"]);
                        oje.COSTCENTRE = dtt.Rows[0]["COST_CENTRE"].ToString();
                        oje.CATEGORY = dtt.Rows[0]["CATEGORY"].ToString();
                        oje.COMPANY = dtt.Rows[0]["COMPANYCODE"].ToString();
                        oje.DEPARTMENT = dtt.Rows[0]["DEPARTMENT"].ToString();
                        oje.OCCUPATION = dtt.Rows[0]["OCCUPATION"].ToString();
                        oje.SECTION = dtt.Rows[0]["SECTION"].ToString();
                        oje.DIVISION = dtt.Rows[0]["DIVISION"].ToString();
                        oje.GRADE = dtt.Rows[0]["GRADE"].ToString();
                        oje.JOBGRADE = dtt.Rows[0]["JOBGRADE"].ToString();
                        oje.JOBLEVEL = dtt.Rows[0]["JOBLEVEL"].ToString();
                        oje.GROSSWAGE = string.IsNullOrEmpty(dtt.Rows[0]["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(dtt.Rows[0]["GROSS_WAGE"]);
                        oje.PROGRESSION_DATE = string.IsNullOrEmpty(dtt.Rows[0]["PROGRESSION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dtt.Rows[0]["PROGRESSION_DATE"]);
                        oje.PAY_EFFECTIVE_DATE = string.IsNullOrEmpty(dtt.Rows[0]["PAY_EFFECTIVE_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dtt.Rows[0]["PAY_EFFECTIVE_DATE"]);
                        oje.CREATION_DATE = string.IsNullOrEmpty(dtt.Rows[0]["CREATION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(dtt.Rows[0]["CREATION_DATE"]);

                        // An existing service row for the period is updated; otherwise a new one
                        // is inserted.
                        foundRow = dtEmpServ.Select("PERIOD = '" + periodList[x] + "'");
                        if (foundRow.Length != 0)
                        {
                            importDAL.UPDATE_EMPSERV(oje, zo);
                        }
                        else
                        {
                            importDAL.INSERT_EMPSERV(oje, zo);
                        }
                    }
                }
            }


            //End Insert  EMPSERV

            importDAL = null;

            //Add user to setup screen
            SetupDAL setupDAL = new SetupDAL();
            // When `Is_epf_old` is "T", the employee is added to setup if not yet present. If
            // present, the email is updated when one is given, and otherwise the login database
            // and name are updated. Any other value removes the employee's setup entry.
            if (eobj.EItem.Is_epf_old == "T")
            {
                if (setupDAL.IsEMSInSetupDB(eobj.EItem.EmpNo, zo) <= 0)
                {
                    setupDAL.InsertSetupFromEMSDB(eobj.EItem.EmpNo, eobj.EItem.EmpName, eobj.LOGIN_DB, eobj.Email, zo);
                }
                else
                {
                    if (eobj.Email != string.Empty)
                    {
                        setupDAL.UpdateSetupFromEMSDB(eobj.EItem.EmpNo, eobj.Email, zo);
                    }
                    else
                    {
                        setupDAL.UpdateSetupFromDetailDB(eobj.LOGIN_DB, eobj.EItem.EmpName, eobj.EItem.EmpNo, zo);
                    }
                }
            }
            else
            {
                setupDAL.DeleteSetupFromDetailDB(eobj.EItem.EmpNo, zo);
            }

            //end of add user

            if (IsTrxBeginHere)
            {
                // The commit happens only when this call began the transaction. When the caller's
                // transaction was joined, committing is left to the caller.
                zo.TransCommit();
            }

        }


        #endregion


    }


}
