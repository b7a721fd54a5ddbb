/*
 * Keeps audit records and per-month employee data for several payroll areas: promotion-type
 * changes, bonus salary history queries, employee-service and cost-centre rows built from a
 * progression record, employee photos, employment-type mappings and mid-month payroll department
 * rules. Every database method works on the shared connection field zo. If zo is null on entry,
 * the method opens it. The audit helpers also start, commit or roll back their own transaction and
 * close the connection only in that case. SaveMidMonthDepartment keeps zo open while it calls the
 * mid-month audit helpers, so they write on its connection. It records the update audit before
 * UpdateByID so the old row can still be read.
 */
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BAL;
using System.Reflection;
using FlexCel.Report;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : Lorrerex.eSolution.ePayroll.BAL.BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {


        #region redmetion and promolation
        /// <summary>
        /// Writes one audit row to the EMP_PROS log for a promotion-family change, with the new
        /// value and description chosen by PROMO_TYPE. It either joins the caller's open connection
        /// or runs alone in its own transaction.
        /// </summary>
        public void InsertAuditReDesignationAndPromtion(Lorrerex.eSolution.ePayroll.BO.ReDesignationAndPromo obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, Lorrerex.DbUtil.DbToken dbToken)
        {
            // True only when this call opened zo itself. Commit, rollback and close below are done
            // only in that case, so a caller's transaction is left for the caller to finish.
            bool bIsInDBTransaction = false;
            try
            {
                if (this.zo == null)
                {
                    bIsInDBTransaction = true;
                    this.OpenDB(dbToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                    this.zo.TransBegin();
                }
                // Runs again when zo was already open, so a connection inherited from the caller
                // also gets this token's encryption setting.
                if (this.zo != null) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                Lorrerex.eSolution.ePayroll.DAL.AuditDAL dalAudit = new AuditDAL();
                Audit audit = new Audit();
                // The type codes are checked one by one and at most one branch matches. For a code
                // not listed here, NewValue, Description and Otherdesciption keep whatever the new
                // Audit already holds.
                if (obj.PROMO_TYPE == "S")
                {
                    audit.NewValue = obj.NEW_SAL.ToString();
                    audit.Description = "Salary Adjustment";
                }
                if (obj.PROMO_TYPE == "T")
                {
                    audit.NewValue = obj.DEP;
                    audit.Description = "Transfer";
                }
                if (obj.PROMO_TYPE == "C")
                {
                    // A conversion logs the CPF levy field as the new value and puts the new IC
                    // number into the extra description.
                    audit.NewValue = obj.CPFLEVY;
                    audit.Otherdesciption = "New IC [" + obj.IC + "]";
                    audit.Description = "Conversion";
                }
                if (obj.PROMO_TYPE == "P")
                {
                    audit.NewValue = obj.OCU;
                    audit.Otherdesciption = "Employment Type [" + obj.EMP_TYPE + "]";
                    audit.Description = "Promotion";
                }
                if (obj.PROMO_TYPE == "R")
                {
                    audit.NewValue = obj.OCU;
                    audit.Otherdesciption = "Employment Type [" + obj.EMP_TYPE + "]";
                    audit.Description = "ReDesignation";
                }
                if (obj.PROMO_TYPE == "D")
                {
                    audit.NewValue = obj.OCU;
                    audit.Otherdesciption = "Employment Type [" + obj.EMP_TYPE + "]";
                    audit.Description = "Demotion";
                }
                // Stays 0 unless the LORREVEX branch below asks the audit header table for an ID.
                int transID = 0;
                // Only for this customized company, a pending header (STATUS 'P') is created first
                // and the audit row is linked to it through TransID.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    AuditMainHeader mainHeader = new AuditMainHeader();
                    mainHeader.EMP_NO = obj.EMP_NO;
                    mainHeader.STATUS = 'P';

                    if (obj.PROMO_TYPE == "T") mainHeader.REMARKS = "Create New Transfer";
                    if (obj.PROMO_TYPE == "C") mainHeader.REMARKS = "Create New Conversion";
                    if (obj.PROMO_TYPE == "P") mainHeader.REMARKS = "Create New Promotion";
                    if (obj.PROMO_TYPE == "R") mainHeader.REMARKS = "Create New Re-designation";
                    if (obj.PROMO_TYPE == "D") mainHeader.REMARKS = "Create New Demotion";
                    if (obj.PROMO_TYPE == "S") mainHeader.REMARKS = "Create New Salary Adjustment";

                    // Fills transID by reference with the ID of the saved header. It must run
                    // before audit.TransID is set on the next line.
                    dalAudit.UpdateAndReturnID(mainHeader, ref transID, this.zo);
                    audit.TransID = transID;
                }
                audit.Operation = "INSERT";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User;
                audit.Period.Value = obj.PERIOD.Value;
                audit.Cycle.Code = obj.PERIOD.sCycle;
                audit.Empno = obj.EMP_NO;
                audit.TableName = "EMP_PROS";
                // Salary adjustments are logged against the NEW_SALARY column. Every other type,
                // including unknown ones, is logged against CODE.
                if (obj.PROMO_TYPE == "S")
                    audit.FieldName = "NEW_SALARY";
                else
                    audit.FieldName = "CODE";
                // The false argument is passed through to the DAL unchanged; its effect is decided
                // there.
                dalAudit.InsertWithEmpNo(audit, this.zo, false);
                if (bIsInDBTransaction)
                {
                    this.zo.TransCommit();
                }

            }
            catch (Exception exp)
            {
                if (bIsInDBTransaction)
                {
                    this.zo.TransRollback();
                }
                throw exp;
            }
            finally
            {
                if (bIsInDBTransaction)
                {
                    this.CloseDB();
                }
            }
        }

        #endregion

        #region Salary Slip BAL


        /// <summary>
        /// Returns a DataSet for one employee and a period range. Table 0 holds transaction rows
        /// for the basic, leave, no-pay-leave and bonus-flagged allowance codes. Table 1 holds the
        /// cycle table that the DAL fills by reference.
        /// </summary>
        public DataSet GetBasicSalaryForSixMonth(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            // Already has the inner quote-comma-quote separators, so it can be pasted into a
            // longer quoted code list. It is meant to sit between other codes, not to stand on its
            // own.
            string sDefaultNPLCode = "NPL Day-C','NPL Day-L','NPL Day-N','NPL Day-O"; //CATER FOR NEW NON-PAY CODE, NO PAY LEAVE
            Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.DAL.BonusDueDAL dalBonus = new Lorrerex.eSolution.ePayroll.DAL.BonusDueDAL();
            Lorrerex.eSolution.ePayroll.BO.FilterBy filterBy = new FilterBy();
            filterBy.EmpNo = obj.EmpNo;
            filterBy.Period.Value = obj.PERIOD.Value;
            filterBy.FromPeriod = obj.FromPeriod;
            filterBy.ToPeriod = obj.ToPeriod;
            try
            {
                if (this.zo == null)
                {
                    // The connection is opened when missing, but this method does not close it.
                    this.OpenDB(dbtoken);
                }
                Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL dalAllow = new AllowanceDAL();
                // Allowance codes flagged as bonus for the year of the requested period.
                DataTable AllowCode = dalAllow.GetIsBonusAllowance(obj.PERIOD.Year, this.zo);
                if (AllowCode != null && AllowCode.Rows.Count > 0)
                {
                    string sCode = string.Empty;
                    for (int i = 0; i < AllowCode.Rows.Count; i++)
                    {
                        // Each code is followed by the three-character separator ','. For codes A
                        // and B the loop builds A','B','.
                        sCode = sCode + AllowCode.Rows[i]["ALLOW_CODE"].ToString().Trim() + "','";
                    }
                    if (sCode.Length > 0)
                        filterBy.IsBonusCode = sCode.Substring(0, sCode.Length - 3);
                }
                filterBy.CycleDue = obj.FreeVar;
                filterBy.Period.sCycle = obj.PERIOD.sCycle;
                DataTable dtbatCyle = new DataTable(); //CATER FOR NEW NON-PAY CODE, NO PAY LEAVE
                // Puts the fixed codes first. When bonus codes exist they are appended after one
                // more separator, giving BASIC','LEAVEAMT',...,'$DEDNPL','A','B. When there are
                // none the list ends at $DEDNPL.
                filterBy.IsBonusCode = filterBy.IsBonusCode == string.Empty ? "BASIC','LEAVEAMT','" + sDefaultNPLCode + "','NPL','55','56','$DEDNPL" : "BASIC','LEAVEAMT','" + sDefaultNPLCode + "','NPL','55','56','$DEDNPL','" + filterBy.IsBonusCode;
                // The DAL returns the main table and fills dtbatCyle through the ref parameter.
                // Both are used below.
                DataTable dt = dalBonus.GetTransactionByEligibleMonthlyRateEmployeeDetails(filterBy, ref dtbatCyle, this.zo);  //CATER FOR NEW NON-PAY CODE, NO PAY LEAVE                  
                // The order of these two Add calls sets the table indexes callers read: the main
                // table is 0 and the cycle table is 1.
                ds.Tables.Add(dt);
                ds.Tables.Add(dtbatCyle); //CATER FOR NEW NON-PAY CODE, NO PAY LEAVE 
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return ds;
        }
        #endregion

        #region EmpServ
        /// <summary>
        /// Builds an account string from an NRIC. It keeps the first eight characters, adds a dot,
        /// then the digit mapped from the ninth character. For example S1234567D gives S1234567.4,
        /// and a final Z gives a dash.
        /// </summary>
        protected string GetCpfAccNumber(string nric)
        {
            string letter = string.Empty;
            string letterNumber = string.Empty;
            string nricNumber = string.Empty;
            // The input must be at least nine characters long, or Substring throws
            // ArgumentOutOfRangeException.
            letter = nric.Substring(8, 1);

            if (letter == "A")
            {
                letterNumber = "1";
            }
            else if (letter == "B")
            {
                letterNumber = "2";
            }
            else if (letter == "C")
            {
                letterNumber = "3";
            }
            else if (letter == "D")
            {
                letterNumber = "4";
            }
            else if (letter == "E")
            {
                letterNumber = "5";
            }
            else if (letter == "F")
            {
                letterNumber = "6";
            }
            else if (letter == "G")
            {
                letterNumber = "7";
            }
            else if (letter == "H")
            {
                letterNumber = "8";
            }
            else if (letter == "I")
            {
                letterNumber = "9";
            }
            else if (letter == "Z")
            {
                letterNumber = "-";
            }
            else if (letter == "J")
            {
                letterNumber = "0";
            }
            // A ninth character not in the chain above leaves letterNumber empty, so the result
            // ends with the dot.
            nricNumber = nric.Substring(0, 8) + "." + letterNumber;
            return nricNumber;
        }

        /// <summary>
        /// Turns one progression record into monthly rows. With IsEmpServ it upserts an
        /// employee-service row for each month from the pay-effective month to the end of the last
        /// year covered. With IsCostCenter it upserts a 100 percent cost-centre row for the same
        /// months. All work runs on the given dbconn.
        /// </summary>
        protected void GenerateDefalultTable(Lorrerex.eSolution.ePayroll.BO.EMPPROS_OBJ obj, string CustomizeCompany, bool IsEmpServ, bool IsCostCenter, Lorrerex.DbUtil.DbConnect dbconn)
        {
            DataTable dtEmpServ = new DataTable();
            ESETUP0DAL dalCommon = new ESETUP0DAL();
            EmpServDAL dalEmpServ = new EmpServDAL();
            string sTableYear = string.Empty;
            // Overwrites obj.PERIOD with the pay-effective month as yyyyMM, for example March 2024
            // becomes 202403. All later period comparisons use this value.
            obj.PERIOD = obj.PAY_EFFECTIVE_DATE.Year.ToString() + obj.PAY_EFFECTIVE_DATE.Month.ToString().PadLeft(2, '0');
            dtEmpServ = dalEmpServ.LoadEmpSerbByEmpNo(obj.EMP_NO, obj.PERIOD, dbconn);
            if (dtEmpServ != null && dtEmpServ.Rows.Count > 0)
                sTableYear = dtEmpServ.Rows[dtEmpServ.Rows.Count - 1]["PERIOD"].ToString().Substring(0, 4);
            if (sTableYear == string.Empty)
                sTableYear = obj.PERIOD.Substring(0, 4);
            int iYear = obj.PAY_EFFECTIVE_DATE.Year;
            int iYear2 = Convert.ToInt16(sTableYear);
            // Makes sure the range never ends before the effective year, so PeriodInYear always
            // gets FromYear <= ToYear. For example, effective 2024 with rows up to 2025 covers
            // 202401 to 202512.
            if (iYear > iYear2)
            {
                iYear2 = iYear;
            }
            List<Lorrerex.eSolution.ePayroll.BO.Period> lstPeriod = PeriodInYear(iYear, iYear2);
            if (IsEmpServ)
            {
                for (int i = 0; i <= lstPeriod.Count - 1; i++)
                {
                    // Months before the effective month are skipped. Only the effective month and
                    // later ones are written.
                    if (Convert.ToInt32(lstPeriod[i].Value) < (Convert.ToInt32(obj.PERIOD)))
                    {
                        continue;
                    }
                    else
                    {
                        EmployeeProgression empPros = new EmployeeProgression();
                        int iResult = 0;
                        empPros.EffectivePeriod = lstPeriod[i].Value;
                        EmployeeDAL dalEmp = new EmployeeDAL();
                        // The DOB lookup runs once for every written month. It expects at least
                        // one row, or Rows[0] throws.
                        DataTable dt = dalEmp.GetDOBByEmpNo(obj.EMP_NO, dbconn);
                        // Formatting to dd/MM/yyyy and parsing back drops the time of day and
                        // keeps only the date.
                        string sDate = Convert.ToDateTime(dt.Rows[0]["DOB"]).ToString("dd/MM/yyyy");
                        DateTime dateDOB = DateTime.ParseExact(sDate, "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        // Age in whole years, counted from month numbers (year*12+month). For
                        // period 202403 and a DOB in May 1990 this gives 24291-23885=406. The next
                        // lines add 1 to get 407, and integer division by 12 gives 33.
                        iResult = (Convert.ToInt32(empPros.EffectivePeriod.Substring(4, 2)) + Convert.ToInt32(empPros.EffectivePeriod.Substring(0, 4)) * 12) - ((Convert.ToDateTime(dateDOB).Year * 12) + Convert.ToDateTime(dateDOB).Month);
                        iResult = iResult + 1;
                        iResult = iResult / 12;
                        empPros.Employee.No = obj.EMP_NO;
                        empPros.Employee.Period.Value = lstPeriod[i].Value;
                        empPros.Code = obj.CODE;
                        empPros.Newslary = obj.NEW_SALARY;
                        empPros.Oldsalary = obj.OLD_SALARY;
                        empPros.Incrementsalary = obj.INCREMENT_AMT;
                        // Assumes the employee object already holds at least one cost-centre entry
                        // at index 0.
                        empPros.Employee.EmployeeCostCentre[0].CostCentre.Value = obj.COSTCENTRE;
                        empPros.Employee.Category.Value = obj.CATEGORY;
                        empPros.Employee.Company.Code = obj.COMPANYCODE;
                        empPros.Employee.Department.Value = obj.DEPARTMENT;
                        empPros.Employee.Occupation.Value = obj.OCCUPATION;
                        empPros.Employee.Section.Value = obj.SECTION;
                        empPros.Employee.Division.Value = obj.DIVISION;
                        empPros.Employee.Grade.Value = obj.GRADE;
                        empPros.Employee.JobGrade.Value = obj.JOBGRADE;
                        empPros.GrossWage = obj.GROSSWAGE;
                        empPros.ProgressionDate = obj.PROGRESSION_DATE;
                        empPros.PayeffectiveDate = obj.PAY_EFFECTIVE_DATE;
                        empPros.Employee.Myage = Convert.ToDouble(iResult);
                        empPros.Status_update = obj.CREATION_DATE;
                        // Employment type is carried only for the LORREVEX customization. The same
                        // rule applies to the old value below.
                        if (CustomizeCompany == "LORREVEX")
                        {
                            empPros.EmploymentType = obj.EmploymentType;
                        }

                        // Finds the existing service row for this month, if there is one. The
                        // period value goes straight into the filter expression inside quotes.
                        DataRow[] foundRow = dtEmpServ.Select("PERIOD = '" + lstPeriod[i].Value + "'");
                        if (foundRow.Length != 0)
                        {
                            empPros.OdlDivision = foundRow[0]["DIVISION"].ToString();
                            empPros.OldCategory = foundRow[0]["CATEGORY"].ToString();
                            empPros.OldDepartment = foundRow[0]["DEPARTMENT"].ToString();
                            empPros.OldCompany = foundRow[0]["COMPANY"].ToString();
                            empPros.OldSection = foundRow[0]["SECTION"].ToString();
                            empPros.OldCostCenter = foundRow[0]["COST_CENTRE"].ToString();
                            empPros.OldOccupation = foundRow[0]["OCCUPATION"].ToString();
                            empPros.OldGrade = foundRow[0]["GRADE"].ToString();
                            empPros.OldJobGrade = foundRow[0]["JOB_GRADE"].ToString();
                            if (CustomizeCompany == "LORREVEX")
                            {
                                empPros.Old_EmploymentType = foundRow[0]["EMPLOYMENT_TYPE"].ToString();
                            }
                            dalEmpServ.UpdateEmpServ2(empPros, dbconn);
                        }
                        else
                        {
                            dalEmpServ.InsertEmpServ(empPros, dbconn);
                        }
                    }

                }

            }
            // Cost-centre rows are written on their own, whether or not IsEmpServ was set.
            if (IsCostCenter)
            {
                // One object is reused for every month. Fields set in one pass, including the
                // optional multi-level ones, stay for the next pass.
                EmployeeCostCentre empCost = new EmployeeCostCentre();
                Lorrerex.eSolution.ePayroll.DAL.EmployeeCostCentreDAL dalCost = new Lorrerex.eSolution.ePayroll.DAL.EmployeeCostCentreDAL();
                empCost.Periodstart = obj.PERIOD;
                // The end period falls back to December of the current year, as yyyy12, when it is
                // the empty string.
                empCost.Periodend = empCost.Periodend == string.Empty ? DateTime.Now.Year + "12" : empCost.Periodend;
                for (int i = 0; i <= lstPeriod.Count - 1; i++)
                {
                    // Same month filter as the service rows: only the effective month onward is
                    // written.
                    if (Convert.ToInt32(empCost.Periodstart) > Convert.ToInt32(lstPeriod[i].Value))
                    {
                        continue;
                    }
                    empCost.Period.Value = lstPeriod[i].Value;
                    empCost.Employee.No = obj.EMP_NO;
                    empCost.percent = 100;
                    empCost.CostCentre.Value = obj.COSTCENTRE;
                    empCost.department.Value = obj.DEPARTMENT;
                    // Reads the multi_level_costctr setting on every pass. Only a value that is
                    // neither empty nor -1 adds the extra classification, category, division,
                    // section, occupation and company fields.
                    string sMultiLevelCost = dalCommon.GetValueByParameterAndCategory("ePayroll", "multi_level_costctr", dbconn);
                    if (sMultiLevelCost != "" && sMultiLevelCost != "-1" && sMultiLevelCost != "")
                    {
                        empCost.Classification.Value = obj.CLASSIFICATION_CODE;
                        empCost.Category.Value = obj.CATEGORY;
                        empCost.Division.Value = obj.DIVISION;
                        empCost.Section.Value = obj.SECTION;
                        empCost.Occupation.Value = obj.OCCUPATION;
                        empCost.Company.Value = obj.COMPANYCODE;
                    }
                    DataTable dt = dalCost.LoadCostCentreByEmpNoAndPeriod(empCost, dbconn);
                    // An existing cost-centre row for this employee and month is updated;
                    // otherwise a new one is inserted.
                    if (dt.Rows.Count > 0)
                    {
                        dalCost.UpdateCostCtrl(empCost, dbconn);
                    }
                    else
                    {
                        dalCost.Insert(empCost, dbconn);
                    }

                }
                // Checks allocation using the object as left by the last loop pass.
                DataTable dt1 = dalCost.CheckAllocate(empCost, dbconn);
                if (dt1.Rows.Count > 0)
                {
                    empCost.bIsAllocate = true;
                    for (int i = 0; i <= dt1.Rows.Count - 1; i++)
                    {
                        // Builds a comma list of allocated periods, each followed by a comma and
                        // space, so it ends with a trailing ", ".
                        empCost.periodstring += dt1.Rows[i]["PERIOD"].ToString().Trim() + ", ";
                    }
                }
                else
                {
                    empCost.bIsAllocate = false;
                }
            }
        }

        /// <summary>
        /// Returns every month from January of FromYear to December of ToYear as yyyyMM values.
        /// 2023 to 2024 gives 24 entries, 202301 to 202412. If FromYear is greater than ToYear the
        /// list is empty.
        /// </summary>
        protected List<Lorrerex.eSolution.ePayroll.BO.Period> PeriodInYear(int FromYear, int ToYear)
        {
            List<Lorrerex.eSolution.ePayroll.BO.Period> lstPeriod = new List<Lorrerex.eSolution.ePayroll.BO.Period>();
            for (int i = FromYear; i <= ToYear; i++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    Lorrerex.eSolution.ePayroll.BO.Period periodobj = new Lorrerex.eSolution.ePayroll.BO.Period();
                    // PadLeft keeps months two digits long (1 becomes 01), so the numeric
                    // comparisons done on these values follow calendar order.
                    periodobj.Value = (i.ToString() + (j.ToString().PadLeft(2, '0'))).ToString();
                    lstPeriod.Add(periodobj);
                }
            }
            return lstPeriod;
        }

        #endregion

        #region employee photo
        /// <summary>
        /// Stores the photo bytes only for an employee number that exists. It returns the existence
        /// result from the DAL, so callers can treat 0 as not found and nothing saved.
        /// </summary>
        public int UploadPhoto(string EmpNo, byte[] photo, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            int iResult = 0;
            Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL dal = new EmployeeDAL();
            try
            {
                // Opens the connection when missing; this method does not close it.
                if (this.zo == null)
                {
                    this.OpenDB(dbtoken);
                }
                iResult = dal.ExistEmpNo(EmpNo, this.zo);

                if (iResult > 0)
                {
                    dal.UpdatePhoto(EmpNo, photo, this.zo);
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                dal = null;
            }
            return iResult;
        }

        #endregion
        #region generate global update
        /// <summary>
        /// Maps an employment-type code to a pay-type code: the HR group gives HR1, the MR group
        /// gives SN and the SA group gives SE. Any other code, including null, gives an empty
        /// string. The result depends only on EmpType.
        /// </summary>
        protected string GetPayTypeByEmploymentType(String EmpType, string Occupation)
        {
            if (EmpType == "HRRT" || EmpType == "HRCO" || EmpType == "HRNC" || EmpType == "HRIC" || EmpType == "HRCA" || EmpType == "HRFM" || EmpType == "HRGE")
                return "HR1";
            else if (EmpType == "MRRT" || EmpType == "MRPE" || EmpType == "MRPO" || EmpType == "MRGE")
                return "SN";
            else if (EmpType == "SAGA" || EmpType == "SATM" || EmpType == "SAEE")
                return "SE";
            else
            {
                return "";
            }
        }


        /// <summary>
        /// True for exactly the three codes that GetPayTypeByEmploymentType maps to SE.
        /// </summary>
        protected bool IsSalaryedEmployee(String EmpType)
        {
            if (EmpType == "SAEE" || EmpType == "SATM" || EmpType == "SAGA")
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns a DataSet holding one table of salary limits. The DAL looks these up for the
        /// occupation, employment type, scheme and department in the wage header.
        /// </summary>
        protected DataSet GetMaxAndMinSalary(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.WageHeaderDAL dal = new WageHeaderDAL();
            DataSet ds = new DataSet();
            try
            {
                if (this.zo == null)
                {
                    this.OpenDB(dbtoken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                // Covers the case where zo was already open from a caller, so the encryption flag
                // still comes from this token.
                if (this.zo != null) this.zo.IsEncrypt = accesstoken.IsEncrypt;

                ds.Tables.Add(dal.GetMaxAndMinByOcuupationAndEmploymentAndSchemeAndDepartment(obj, this.zo));
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                // CloseDB runs in every case, even when zo was already open on entry, so a caller
                // sharing zo finds it closed after this returns.
                this.CloseDB();
            }
            return ds;
        }
        #endregion  
        #region MID MONTH
        /// <summary>
        /// Returns a DataSet with one table of mid-month payroll department rules, chosen by the
        /// DAL's GetAll filter for obj.
        /// </summary>
        public DataSet GetAllMidMonthDepartment(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.MidMonthPayrollDAL dal = new MidMonthPayrollDAL();
            DataSet ds = new DataSet();
            try
            {
                if (this.zo == null)
                {
                    this.OpenDB(dbtoken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (this.zo != null) this.zo.IsEncrypt = accesstoken.IsEncrypt;

                ds.Tables.Add(dal.GetAll(obj, this.zo));
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                // As in the other readers here, the connection is closed whether or not this
                // method opened it.
                this.CloseDB();
            }
            return ds;
        }

        /// <summary>
        /// Returns a DataSet with one table holding the rule that matches obj's ID, as read by the
        /// DAL.
        /// </summary>
        public DataSet GetAllMidMonthDepartmentByID(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.MidMonthPayrollDAL dal = new MidMonthPayrollDAL();
            DataSet ds = new DataSet();
            try
            {
                if (this.zo == null)
                {
                    this.OpenDB(dbtoken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (this.zo != null) this.zo.IsEncrypt = accesstoken.IsEncrypt;

                ds.Tables.Add(dal.GetByID(obj, this.zo));
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                this.CloseDB();
            }
            return ds;
        }
        /// <summary>
        /// Saves a mid-month payroll department rule. ID 0 means insert, with BENEFIT "ALL"
        /// expanded into one row for each benefit code. Any other ID means update, with field-level
        /// audit rows written first.
        /// </summary>
        public void SaveMidMonthDepartment(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.MidMonthPayrollDAL dal = new MidMonthPayrollDAL();
            try
            {
                if (this.zo == null)
                {
                    // Opening zo here means the audit helpers called below find it open. They then
                    // run on this connection without their own transaction.
                    this.OpenDB(dbtoken);
                }
                if (obj.ID == 0)
                {
                    // ALL is expanded against the BEN code category rather than stored as a row of
                    // its own.
                    if (obj.BENEFIT == "ALL")
                    {
                        Lorrerex.eSolution.ePayroll.DAL.CodeDAL dalCode = new Lorrerex.eSolution.ePayroll.DAL.CodeDAL();
                        DataTable dtBenefit = dalCode.LoadCodeByCategory("BEN", this.zo);
                        if (dtBenefit != null && dtBenefit.Rows.Count > 0)
                        {
                            for (int i = 0; i <= dtBenefit.Rows.Count - 1; i++)
                            {
                                MidMonthPayroll objMidMonth = new MidMonthPayroll();
                                string sBenefitCode = dtBenefit.Rows[i]["CODE"].ToString();
                                // Skips the ALL and NONE placeholders in any letter case, and
                                // blank codes, so only real benefit codes become rows.
                                if (sBenefitCode.ToUpper() == "ALL" || sBenefitCode.ToUpper() == "ALL" || sBenefitCode == string.Empty || sBenefitCode.ToUpper() == "NONE" || sBenefitCode.ToUpper() == "NONE")
                                {
                                    continue;
                                }
                                else
                                {
                                    // Each generated row copies every setting from obj except
                                    // BENEFIT, which takes this code.
                                    objMidMonth.DEPARTMENT_CODE = obj.DEPARTMENT_CODE;
                                    objMidMonth.BENEFIT = sBenefitCode;
                                    objMidMonth.BS_MIN = obj.BS_MIN;
                                    objMidMonth.BS_MAX = obj.BS_MAX;
                                    objMidMonth.MID_MONTH_AMT = obj.MID_MONTH_AMT;
                                    objMidMonth.CHECKED = obj.CHECKED;
                                    objMidMonth.PERIOD = obj.PERIOD;
                                    objMidMonth.CYCLE = obj.CYCLE;
                                    objMidMonth.USERID = obj.USERID;
                                    // During expansion an existing match is skipped without error.
                                    // Running ALL again therefore adds only the benefit codes that
                                    // are still missing.
                                    if (dal.CheckData(objMidMonth, zo) > 0)
                                        continue;
                                    dal.Insert(objMidMonth, this.zo);
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a single benefit an existing match is an error, and the insert does
                        // not happen.
                        if (dal.CheckData(obj, zo) > 0)
                            throw new Exception("duplicate");
                        dal.Insert(obj, this.zo);
                    }
                    
                    // One insert audit row is written per save, even when ALL created several rows
                    // or all of them were skipped.
                    AuditInsertMidMonthPay(obj, accesstoken, dbtoken);
                }
                else
                {
                    // Must run before UpdateByID, because it reads the stored row as the old
                    // values. Swapping the two calls would compare the new values with themselves
                    // and log nothing.
                    AuditUpdateMidMontPay(obj, accesstoken, dbtoken);
                    dal.UpdateByID(obj, this.zo);
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                dal = null;
                this.CloseDB();
            }
        }
        /// <summary>
        /// Writes one INSERT audit row for a mid-month rule, using the department code as the new
        /// value. Like the promotion audit, it joins an open zo or owns a transaction of its own.
        /// </summary>
        public void AuditInsertMidMonthPay(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, Lorrerex.DbUtil.DbToken dbToken)
        {
            bool bIsInDBTransaction = false;
            try
            {
                if (this.zo == null)
                {
                    bIsInDBTransaction = true;
                    this.OpenDB(dbToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                    this.zo.TransBegin();
                }
                if (this.zo != null) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                Lorrerex.eSolution.ePayroll.DAL.AuditDAL dalAudit = new AuditDAL();
                Lorrerex.eSolution.ePayroll.BO.Audit audit = new Audit();

                audit.NewValue = obj.DEPARTMENT_CODE;
                audit.Operation = "INSERT";
                audit.Description = "INSERT GLOBAL UPDATE MID MONTH";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User;
                // Period and cycle come from obj.Period, not from the PERIOD and CYCLE members
                // that the save copies into new rows.
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Period.sCycle;
                audit.TableName = "MIDMTH_PAYROLL";
                audit.FieldName = "DEPARTMENT_CODE";
                // Plain Insert is used here, not InsertWithEmpNo, because no employee number is
                // recorded for these rows.
                dalAudit.Insert(audit, zo);
                if (bIsInDBTransaction)
                {
                    this.zo.TransCommit();
                }

            }
            catch (Exception exp)
            {
                if (bIsInDBTransaction)
                {
                    this.zo.TransRollback();
                }
                throw exp;
            }
            finally
            {
                if (bIsInDBTransaction)
                {
                    this.CloseDB();
                }
            }
        }
        /// <summary>
        /// Compares the listed fields of the incoming rule with the stored row of the same ID. It
        /// writes one UPDATE audit row for each field whose text value differs, with old and new
        /// values.
        /// </summary>
        public void AuditUpdateMidMontPay(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, Lorrerex.DbUtil.DbToken dbToken)
        {
            List<string> propName = new List<string>();
            propName.Add("DEPARTMENT_CODE");
            propName.Add("BENEFIT");
            propName.Add("BS_MIN");
            // The trailing space does no harm: names are trimmed before they are matched against
            // property names.
            propName.Add("BS_MAX ");
            propName.Add("MID_MONTH_AMT");
            propName.Add("CHECKED");

            bool bIsInDBTransaction = false;
            try
            {
                if (this.zo == null)
                {
                    bIsInDBTransaction = true;
                    this.OpenDB(dbToken);
                    this.zo.IsEncrypt = accesstoken.IsEncrypt;
                    this.zo.TransBegin();
                }
                if (this.zo != null) this.zo.IsEncrypt = accesstoken.IsEncrypt;
                Lorrerex.eSolution.ePayroll.DAL.AuditDAL dalAudit = new AuditDAL();
                Lorrerex.eSolution.ePayroll.BO.Audit audit = new Audit();
                Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll oldObj = new MidMonthPayroll();
                Lorrerex.eSolution.ePayroll.DAL.MidMonthPayrollDAL dal = new MidMonthPayrollDAL();
                // Reads the row before any update, which is why SaveMidMonthDepartment calls this
                // method first.
                DataTable dtOld = dal.GetByID(obj, zo);
                // If no stored row is found, oldObj keeps its freshly constructed values, and any
                // field that differs from those is logged as changed.
                if (dtOld != null && dtOld.Rows.Count > 0)
                {
                    oldObj.DEPARTMENT_CODE = dtOld.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                    oldObj.BENEFIT = dtOld.Rows[0]["BENEFIT"].ToString().Trim();
                    // Convert.ToDecimal throws if one of these columns is DBNull.
                    oldObj.BS_MAX = Convert.ToDecimal(dtOld.Rows[0]["BS_MAX"]);
                    oldObj.BS_MIN = Convert.ToDecimal(dtOld.Rows[0]["BS_MIN"]);
                    oldObj.MID_MONTH_AMT = Convert.ToDecimal(dtOld.Rows[0]["MID_MONTH_AMT"]);
                    oldObj.CHECKED = dtOld.Rows[0]["CHECKED"].ToString();
                }

                if (obj != null)
                {

                    Type objType = obj.GetType();
                    // Each listed name is matched against every public property. Only a matching
                    // property yields values; for all others both sides end up as "" and nothing
                    // is logged.
                    System.Reflection.PropertyInfo[] props = objType.GetProperties();
                    object newVal = null;
                    object oldVal = null;
                    for (int j = 0; j < propName.Count; j++)
                    {
                        for (int i = 0; i < props.Length; i++)
                        {
                            newVal = null;
                            oldVal = null;
                            // A dotted name such as A.B would mean property B of property A. None
                            // of the names in the list above contain a dot, so the plain-name
                            // branch is the one taken.
                            if (propName[j].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (propName[j].ToString().Trim().ToUpper().Split('.')[0] == props[i].Name.Trim().ToUpper())
                                {
                                    if (props[i].GetType().IsClass)
                                    {
                                        Type type = props[i].PropertyType;
                                        System.Reflection.PropertyInfo[] propItem = type.GetProperties();
                                        for (int k = 0; k < propItem.Length; k++)
                                        {
                                            if (propName[j].ToString().Trim().ToUpper().Split('.')[1] == propItem[k].Name.Trim().ToUpper())
                                            {
                                                newVal = propItem[k].GetValue(props[i].GetValue(obj, null), null);
                                                Type typeNew = oldObj.GetType();
                                                System.Reflection.PropertyInfo[] propsNew = typeNew.GetProperties();
                                                // The old side is read with the same indexes i and
                                                // k, which relies on GetProperties giving the same
                                                // order for obj and oldObj.
                                                Type typeitem = propsNew[i].PropertyType;
                                                System.Reflection.PropertyInfo[] propItemNew = typeitem.GetProperties();
                                                oldVal = propItemNew[k].GetValue(propsNew[i].GetValue(oldObj, null), null);
                                                break;
                                            }

                                        }
                                    }
                                    else
                                    {
                                        newVal = props[i].GetValue(obj, null);
                                        Type typeNew = oldObj.GetType();
                                        System.Reflection.PropertyInfo[] propsNew = typeNew.GetProperties();
                                        oldVal = propsNew[i].GetValue(oldObj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (propName[j].ToString().Trim().ToUpper() == props[i].Name.Trim().ToUpper())
                                {
                                    newVal = props[i].GetValue(obj, null);
                                    // Same index i on oldObj's property array. This works when obj
                                    // and oldObj are the same type and therefore list their
                                    // properties in the same order.
                                    oldVal = oldObj.GetType().GetProperties()[i].GetValue(oldObj, null);
                                }
                            }
                            // Nulls become empty strings, so a null new value and an empty old
                            // value count as equal.
                            if (newVal == null) newVal = "";
                            if (oldVal == null) oldVal = "";
                            // The comparison is on text. Decimals are therefore compared as their
                            // ToString forms, not as numbers.
                            if (newVal.ToString().CompareTo(oldVal.ToString()) != 0)
                            {
                                audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                                // DateTime fields are logged as dd/MM/yyyy, and the default
                                // DateTime is logged as an empty string.
                                if (props[i].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newVal != null)
                                    {
                                        if (Convert.ToDateTime(newVal) != default(DateTime))
                                            newVal = Convert.ToDateTime(newVal).ToString("dd/MM/yyyy");
                                        else
                                            newVal = "";
                                    }

                                    if (oldVal != null)
                                    {
                                        if (Convert.ToDateTime(oldVal) != default(DateTime))
                                            oldVal = Convert.ToDateTime(oldVal).ToString("dd/MM/yyyy");
                                        else
                                            oldVal = "";
                                    }
                                }
                                audit.NewValue = newVal.ToString().Trim();
                                audit.OldValue = oldVal.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "GLOBAL UPDATE MID MONTH PAY";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Period.sCycle;
                                audit.TableName = "MIDMTH_PAYROLL";
                                // For a dotted name only the part before the dot is stored as the
                                // field name.
                                if (propName[j].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = propName[j].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = propName[j].ToString().Trim().ToUpper();
                                }
                                // Each changed field gets its own audit row, written on zo inside
                                // whichever transaction is active.
                                dalAudit.Insert(audit, zo);
                            }
                        }
                    }
                }
                if (bIsInDBTransaction)
                {
                    this.zo.TransCommit();
                }

            }
            catch (Exception exp)
            {
                if (bIsInDBTransaction)
                {
                    this.zo.TransRollback();
                }
                throw exp;
            }
            finally
            {
                if (bIsInDBTransaction)
                {
                    this.CloseDB();
                }
            }
        }
        #endregion
    }
}
