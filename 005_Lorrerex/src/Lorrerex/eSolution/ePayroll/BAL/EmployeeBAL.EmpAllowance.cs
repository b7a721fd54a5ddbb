/*
 * Validates, saves and deletes an employee's allowance rows, writes field-by-field audit rows for
 * those changes, and reads or saves an employee's stop-payment settings, with two lookups for a
 * pay group end date and an employee-type period. Each public method follows the same pattern with
 * zo: when zo is null it calls OpenDB, begins a transaction on zo and sets TransBegin, so only
 * that call commits and closes; when zo is already set, the work joins it. SaveEmpAllowance calls
 * InsertEmpAllowance or AuditUpdateEmpAllowance inside its own transaction. DeleteEmpAllowance
 * calls DeleteAuditEmpAllow the same way. The audit helpers therefore never commit when called
 * from the save and delete methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Data;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Runs the range, tier, sign and code checks first and throws on the first failure, before
        /// anything is written. It then inserts the row when AutoID is 0 or updates it otherwise,
        /// and finally runs EMS approval processing when that setting is "Y".
        /// </summary>
        public void SaveEmpAllowance(Employee obj, AccessToken accesstoken)
        {
            DbToken objToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeAllowanceDAL objAllow = new EmployeeAllowanceDAL();
            AllowanceDAL objAllowanceDAL = new AllowanceDAL();
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            // TransBegin is true only when this call opened zo. It decides whether the commit and
            // CloseDB below belong to this call or to an outer caller.
            bool TransBegin = false;
            string sIsTax = string.Empty;
            string sIsDeduction = string.Empty;

            DataTable dtTemp = new DataTable();

            try
            {
                // Only the owning call opens and begins a transaction here. A caller that already
                // set zo keeps control of its transaction.
                if (zo == null)
                {
                    TransBegin = true;
                    OpenDB(objToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                // IsEncrypt is applied again so a zo supplied by a caller also picks up this
                // token's encryption flag.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                string isEmsApproval = accesstoken.EmsApproval;
                DataSet dsAllowanceExistingData = new DataSet();
                SearchBy objSearchBy = new SearchBy();
                List<SearchBy> lstAllowanceSearchBy = new List<SearchBy>();
                DataTable dtEmpAllowance = new DataTable();
                bool IsAuditConfigExist = false;
                int iTransID = 0;

                // For an existing row under EMS approval, the current EMP_ALW row (ALLOWANCEID =
                // AutoID) is captured before any change so approval can compare it later. New rows
                // have no row to capture at this point, so the search list stays empty for them.
                if (isEmsApproval == "Y" && obj.AutoID > 0)
                {
                    objSearchBy.ColumnName = "ALLOWANCEID";
                    objSearchBy.ColumnValue = obj.AutoID.ToString();
                    objSearchBy.TableName = "EMP_ALW";
                    lstAllowanceSearchBy.Add(objSearchBy);
                    dsAllowanceExistingData = GetExistingDataByAuditSetting(obj.No, "Allowances/Deductions", accesstoken.User.Role,
                       lstAllowanceSearchBy, ref dtEmpAllowance, ref IsAuditConfigExist, zo);
                }

                // Checks the amount against the code's MIN_AMT/MAX_AMT for the period year, with a
                // blank bound read as 0. Example: MIN blank, MAX 500 gives 0..500, so 600 throws
                // and -10 throws. When both bounds are blank, only an amount of exactly 0 passes.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    dtTemp = objAllowanceDAL.LoadMaxMinAmountByCode(obj.Allow_code, obj.Period.Year, zo);
                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                    {
                        decimal minAmt = (dtTemp.Rows[0]["MIN_AMT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dtTemp.Rows[0]["MIN_AMT"]));
                        decimal maxAmt = (dtTemp.Rows[0]["MAX_AMT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dtTemp.Rows[0]["MAX_AMT"]));

                        if (Convert.ToDecimal(obj.Amt) > maxAmt || Convert.ToDecimal(obj.Amt) < minAmt)
                        {
                            throw new Exception("Amount should be range between Max and Min.");
                        }

                        // to check the tier
                        string sPopulate = dtTemp.Rows[0]["POPULATE"].ToString();
                        // Only POPULATE values "1" to "6" trigger the department tier check. Any
                        // other value, including blank, skips it.
                        if (sPopulate == "1" || sPopulate == "2" || sPopulate == "3" || sPopulate == "4" || sPopulate == "5" || sPopulate == "6")
                        {
                            dtTemp = objEmployeeDAL.GetTierByEmpNoAndDepartment(obj.No, zo);

                            if (dtTemp != null && dtTemp.Rows.Count > 0)
                            {
                                string sOccu = dtTemp.Rows[0]["OCCU"].ToString().Trim().ToUpper();
                                string sTier = dtTemp.Rows[0]["TIER"].ToString().Trim();
                                // For POPULATE "5"/"6" with occupation GEL, M-GEL or M-PRCGEL, the
                                // value is first mapped to tier "3"/"4" and must then equal TIER
                                // even when TIER is blank. Example: POPULATE "6", OCCU "M-GEL",
                                // TIER "4" passes.
                                if ((sPopulate == "5" || sPopulate == "6") && (sOccu == "GEL" || sOccu == "M-GEL" || sOccu == "M-PRCGEL"))
                                {
                                    if (sPopulate == "5") sPopulate = "3";
                                    if (sPopulate == "6") sPopulate = "4";
                                    if (sTier != sPopulate)
                                    {
                                        throw new Exception("Allowance code tier not match with Employee's department tier.");
                                    }
                                }
                                else
                                {
                                    // In every other case, a blank TIER skips the check; otherwise
                                    // TIER must equal POPULATE unchanged. So POPULATE "5" for a
                                    // non-listed occupation needs TIER "5".
                                    if (sTier != string.Empty)
                                    {
                                        if (sTier != sPopulate)
                                        {
                                            throw new Exception("Allowance code tier not match with Employee's department tier.");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Looks up the code's description and its IS_TAX and IS_DEDUCTION flags for the
                // period year. Allow_desc is overwritten only when a row comes back.
                Allowance newObj = new Allowance();
                newObj.Code = obj.Allow_code;
                newObj.Period.Year = obj.Period.Year;
                dtTemp = objAllowanceDAL.GetDescriptionByAllowCodeAndYear(newObj, zo);

                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    obj.Allow_desc = dtTemp.Rows[0]["DESC"].ToString().Trim();
                    sIsTax = dtTemp.Rows[0]["IS_TAX"].ToString().Trim();
                    sIsDeduction = dtTemp.Rows[0]["IS_DEDUCTION"].ToString().Trim();
                }

                // A deduction code ("T") rejects any positive amount. Zero and negative amounts
                // pass.
                if (sIsDeduction == "T" && obj.Amt > 0)
                    throw new Exception("Code [" + obj.Allow_code + "] is a deduction code. Please key in negative amount.");

                // When the lookup returns no row, Allow_desc keeps the caller's value, so this
                // throws only if that value was blank on entry.
                if (obj.Allow_desc.Trim() == string.Empty)
                    throw new Exception("Allowance code not found. (" + obj.Allow_code + ")");

                // For Malaysia, an EA number of "99" must likewise be zero or negative.
                if (accesstoken.Country == "MALAYSIA" && sIsTax == "99" && obj.Amt > 0)
                    throw new Exception("EA# 99 must be input as negative value. (" + obj.Allow_code + ")");


                // Applies only to new Malaysian rows: adding PCB_BYER or @$PCB_ER throws when
                // CheckPCBERAllowanceExists returns true.
                if (accesstoken.Country == "MALAYSIA" && obj.AutoID == 0)
                {
                    if (obj.Allow_code.ToString() == "PCB_BYER" || obj.Allow_code.ToString() == "@$PCB_ER")
                    {
                        if (CheckPCBERAllowanceExists(obj, accesstoken))
                        {
                            throw new Exception("Please use either @$PCB_ER or PCB_BYER at a time.");
                        }
                    }
                }

                // On insert, the id returned by InsertEmpAlw is kept in iTransID for the approval
                // search below, and the audit rows are written afterwards. On update, the audit
                // runs before UpdateEmpAlw on purpose. AuditUpdateEmpAllowance reads the stored
                // row as the old values, so updating first would make old and new match and log
                // nothing.
                if (obj.AutoID == 0)
                {
                    iTransID = objAllow.InsertEmpAlw(obj, zo);
                    // zo is already set here, so InsertEmpAllowance joins this transaction and
                    // neither commits nor closes it.
                    InsertEmpAllowance(obj, accesstoken, objToken);
                }
                else
                {
                    AuditUpdateEmpAllowance(obj, accesstoken, objToken);
                    objAllow.UpdateEmpAlw(obj, zo);
                }

                // For a new row, the approval snapshot is taken only now, with a null search list,
                // because the row did not exist earlier. For an update, the snapshot captured
                // before the change is passed on.
                if (isEmsApproval == "Y")
                {
                    if (iTransID > 0)
                    {
                        dtEmpAllowance = new DataTable();
                        dsAllowanceExistingData = GetExistingDataByAuditSetting(obj.No, "Allowances/Deductions", accesstoken.User.Role,
                            null, ref dtEmpAllowance, ref IsAuditConfigExist, zo);
                        // objSearchBy is reused and added to a list that is still empty on this
                        // path, because the earlier capture needs AutoID > 0. The list ends up
                        // with one entry holding the new id.
                        objSearchBy.ColumnName = "ALLOWANCEID";
                        objSearchBy.ColumnValue = iTransID.ToString();
                        objSearchBy.TableName = "EMP_ALW";
                        lstAllowanceSearchBy.Add(objSearchBy);
                    }

                    ProcessAuditForApprovalStandard(dsAllowanceExistingData, dtEmpAllowance, lstAllowanceSearchBy, obj.No, "Allowances/Deductions",
                       false, accesstoken.User.UserID, IsAuditConfigExist, accesstoken.IsEmsApprovalAdmin, zo);
                }

                // Only the owning call commits. Under an outer transaction, the outer caller
                // decides the outcome.
                if (TransBegin)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CloseDB runs only for the owner, on both success and failure, so an outer
                // caller's zo stays open.
                if (TransBegin)
                {
                    CloseDB();
                }
                objAllow = null;
            }
        }

        /// <summary>
        /// Deletes the allowance row and then writes its delete audit row in the same transaction.
        /// When this call owns the transaction, any failure rolls both back before the exception is
        /// rethrown.
        /// </summary>
        public void DeleteEmpAllowance(Employee obj, AccessToken accesstoken)
        {
            DbToken objToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeAllowanceDAL objAllow = new EmployeeAllowanceDAL();
            bool TransBegin = false;
            try
            {
                if (zo == null)
                {
                    TransBegin = true;
                    OpenDB(objToken);
                    zo.TransBegin();
                }
                objAllow.DeleteEmpAlow(obj, zo);
                // zo is set at this point, so DeleteAuditEmpAllow joins the transaction instead of
                // opening its own.
                DeleteAuditEmpAllow(obj, accesstoken, objToken);
                if (TransBegin)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (TransBegin)
                {
                    zo.TransRollback();
                }
                throw ex;
            }

            finally
            {
                objAllow = null;
                if (TransBegin)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Reads the end date for the employee's pay group code and period value from
        /// PayGroupTrxDAL. It writes nothing, and it opens and closes its own zo only when none was
        /// supplied.
        /// </summary>
        public DateTime GetPayGroupEndDate(Employee obj, AccessToken accesstoken)
        {
            // Holds default(DateTime) until GetEndDate returns; the value returned is whatever
            // GetEndDate produced.
            DateTime dtPGEndDate = new DateTime();

            DbToken objToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayGroupTrxDAL objPayGroupTrxDAL = new PayGroupTrxDAL();
            bool TransBegin = false;
            try
            {
                if (zo == null)
                {
                    TransBegin = true;
                    OpenDB(objToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;


                dtPGEndDate = objPayGroupTrxDAL.GetEndDate(obj.PayGroup.Code, obj.Period.Value, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objPayGroupTrxDAL = null;
                if (TransBegin)
                {
                    CloseDB();
                }
            }

            return dtPGEndDate;
        }

        /// <summary>
        /// Resolves the period in two lookups: the employee number gives an employee type, and that
        /// type gives a PERIOD/CYCLE row. Only the first row is used.
        /// </summary>
        public Period GetLorrevexPeriod(string EmpNo, AccessToken accesstoken)
        {
            DbToken objToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeAllowanceDAL objAllowanceDAL = new EmployeeAllowanceDAL();
            Period pObj = new Period();
            bool TransBegin = false;
            try
            {
                if (zo == null)
                {
                    TransBegin = true;
                    OpenDB(objToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                string sEmpType = objAllowanceDAL.GetEmpTypeByEmpNo(EmpNo, zo);
                PeriodLorrevexDAL objPeriodLorrevexDAL = new PeriodLorrevexDAL();
                DataTable dtPeriod = objPeriodLorrevexDAL.GetPeriodLorrevexByEmpType(sEmpType, zo);
                // With no matching row, the returned Period is the freshly constructed one, with
                // Value and sCycle left unset here.
                if (dtPeriod != null && dtPeriod.Rows.Count > 0)
                {
                    pObj.Value = dtPeriod.Rows[0]["PERIOD"].ToString();
                    pObj.sCycle = dtPeriod.Rows[0]["CYCLE"].ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (TransBegin)
                {
                    CloseDB();
                }
            }
            return pObj;
        }

        /// <summary>
        /// Writes one audit row per field for a newly inserted allowance. The same Audit object is
        /// reused, and only FieldName and NewValue change between inserts, so every row shares the
        /// employee, user, period, cycle, timestamp and TransID.
        /// </summary>
        public void InsertEmpAllowance(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            bool TransBegin = false;
            try
            {
                if (zo == null)
                {
                    TransBegin = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL objAuditDAL = new AuditDAL();

                Audit audit = new Audit();
                int TransID = 0;

                // For the customised company, a pending ('P') header row is created first. Its id
                // comes back through TransID and is stamped on every audit row of this insert; for
                // other companies TransID stays 0.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    AuditMainHeader auditMain = new AuditMainHeader();
                    auditMain.EMP_NO = obj.No;
                    auditMain.STATUS = 'P';
                    auditMain.REMARKS = "Create New Allowance";
                    objAuditDAL.UpdateAndReturnID(auditMain, ref TransID, zo);
                    audit.TransID = TransID;
                }

                audit.NewValue = obj.Allow_code;
                audit.Operation = "INSERT";
                audit.Description = "Allowance";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = obj.No;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.TableName = "EMP_ALW";
                audit.FieldName = "ALLOW_CODE(" + obj.Allow_code + ")";
                // For Indonesian logins, codes INCO and RFUND get a fixed extra description. Other
                // codes leave it unset.
                if (obj.Esetup0.LoginCountry == "INDONESIA")
                {
                    if (obj.Allow_code == "INCO")
                    {
                        audit.Otherdesciption = "AUTO INSERT FROM EMPLOYEE NEW CREATE (INDONESIA VERSION)";
                    }
                    if (obj.Allow_code == "RFUND")
                    {
                        audit.Otherdesciption = "AUTO INSERT FROM EXIT RECORD RESIGN CREATE (INDONESIA VERSION)";
                    }
                }
                objAuditDAL.InsertWithEmpNo(audit, zo, false);


                // A date counts as entered only when its year is above 1900, so a default DateTime
                // (year 1) produces no row. EndDate below follows the same rule.
                if (obj.EffDate.Year > 1900)
                {
                    audit.FieldName = "EFFDATE";
                    audit.NewValue = obj.EffDate.ToShortDateString();
                    objAuditDAL.InsertWithEmpNo(audit, zo, false);
                }

                if (obj.StartDate.Year > 1900)
                {
                    audit.FieldName = "STARTDATE";
                    audit.NewValue = obj.StartDate.ToShortDateString();
                    objAuditDAL.InsertWithEmpNo(audit, zo, false);
                }

                if (obj.EndDate.Year > 1900)
                {
                    audit.FieldName = "ENDDATE";
                    audit.NewValue = obj.EndDate.ToShortDateString();
                    objAuditDAL.InsertWithEmpNo(audit, zo, false);
                }

                // A repayment count of 0 or less writes no row.
                if (obj.RepaymentTime > 0)
                {
                    audit.FieldName = "REPAYMENT_TIMES";
                    audit.NewValue = obj.RepaymentTime.ToString();
                    objAuditDAL.InsertWithEmpNo(audit, zo, false);
                }

                // IS_PAY_MONTHLY and AMT are always audited, even when blank or zero.
                audit.FieldName = "IS_PAY_MONTHLY";
                audit.NewValue = obj.Is_paymonthly;
                objAuditDAL.InsertWithEmpNo(audit, zo, false);

                audit.FieldName = "AMT";
                audit.NewValue = obj.Amt.ToString();
                objAuditDAL.InsertWithEmpNo(audit, zo, false);

                if (TransBegin)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (TransBegin)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (TransBegin)
                {
                    CloseDB();
                    // After closing, the owner resets zo to null so the next call on this instance
                    // sees null and opens again.
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Compares the caller's Employee against the stored row for AutoID and writes one UPDATE
        /// audit row for each listed property whose string value changed. Nothing is written when
        /// all listed values match.
        /// </summary>
        public void AuditUpdateEmpAllowance(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            // Property names are trimmed and upper-cased before matching, so the trailing spaces
            // in some entries do not matter. A name with a dot would select a property of a child
            // object, but none of these entries contains one.
            List<string> varHeaderPropertyList = new List<string>();
            varHeaderPropertyList.Add("Allow_code");
            varHeaderPropertyList.Add("Is_pcb");
            varHeaderPropertyList.Add("Curr_code ");
            varHeaderPropertyList.Add("RepaymentTime");
            varHeaderPropertyList.Add("Amt");
            varHeaderPropertyList.Add("Is_paymonthly ");
            varHeaderPropertyList.Add("Total_amount ");
            varHeaderPropertyList.Add("Incremental ");
            varHeaderPropertyList.Add("EffDate");
            varHeaderPropertyList.Add("StartDate");
            varHeaderPropertyList.Add("EndDate");
            varHeaderPropertyList.Add("SplitPayment");
            varHeaderPropertyList.Add("IsNsp");


            bool TransBegin = false;
            try
            {
                if (zo == null)
                {
                    TransBegin = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL objAuditDAL = new AuditDAL();
                Audit audit = new Audit();
                EmployeeAllowanceDAL objAllow = new EmployeeAllowanceDAL();
                Employee sObj = new Employee();
                // The stored row becomes sObj. Blank columns become 0 or a default DateTime, and
                // SPLIT_PAYMENT is read only under MULTI currency. IsNsp is not read from the row,
                // so sObj keeps its initial value for it.
                DataTable dtEmpAlw = objAllow.GetEmpAlowByID(obj.AutoID, (obj.Esetup0.Multicurrency == "MULTI" ? true : false), zo);
                if (dtEmpAlw != null && dtEmpAlw.Rows.Count > 0)
                {
                    DataRow drAllow = dtEmpAlw.Rows[0];
                    sObj.Allow_code = drAllow["ALLOW_CODE"].ToString().Trim();
                    sObj.Is_pcb = drAllow["IS_PCB"].ToString().Trim();
                    sObj.Curr_code = drAllow["CURR_CODE"].ToString().Trim();
                    sObj.RepaymentTime = (drAllow["REPAYMENT_TIMES"].ToString() != string.Empty ? Convert.ToInt32(drAllow["REPAYMENT_TIMES"]) : 0);
                    sObj.EffDate = (drAllow["EFFDATE"].ToString() != string.Empty ? Convert.ToDateTime(drAllow["EFFDATE"]) : new DateTime());
                    sObj.StartDate = (drAllow["STARTDATE"].ToString() != string.Empty ? Convert.ToDateTime(drAllow["STARTDATE"]) : new DateTime());
                    sObj.EndDate = (drAllow["ENDDATE"].ToString() != string.Empty ? Convert.ToDateTime(drAllow["ENDDATE"]) : new DateTime());
                    sObj.Is_paymonthly = drAllow["IS_PAY_MONTHLY"].ToString().Trim();
                    sObj.Amt = drAllow["AMT"].ToString() != string.Empty ? Convert.ToDouble(drAllow["AMT"]) : 0;
                    sObj.Total_amount = drAllow["TAMT"].ToString() != string.Empty ? Convert.ToDouble(drAllow["TAMT"]) : 0;
                    sObj.Incremental = drAllow["INCREMENTAL"].ToString() != string.Empty ? Convert.ToDouble(drAllow["INCREMENTAL"]) : 0;
                    if (obj.Esetup0.Multicurrency == "MULTI")
                        sObj.SplitPayment = drAllow["SPLIT_PAYMENT"].ToString().Trim();
                }
                int TransID = 0;
                // The outer loop walks the names and the inner loop walks obj's properties. sObj's
                // property is fetched by the same index j, which relies on both property arrays
                // listing the same properties in the same order.
                if (obj != null)
                {
                    Type oType = obj.GetType();
                    System.Reflection.PropertyInfo[] propertyCollectionHeader = oType.GetProperties();
                    object newValue, oldValue;
                    newValue = null;
                    oldValue = null;
                    for (int i = 0; i < varHeaderPropertyList.Count; i++)
                    {
                        for (int j = 0; j < propertyCollectionHeader.Length; j++)
                        {
                            newValue = null;
                            oldValue = null;
                            // Dotted-name branch: the first part selects obj's property and the
                            // second part selects a property of that child object, read from both
                            // obj and sObj.
                            if (varHeaderPropertyList[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (varHeaderPropertyList[i].ToString().Trim().ToUpper().Split('.')[0] == propertyCollectionHeader[j].Name.Trim().ToUpper())
                                {
                                    if (propertyCollectionHeader[j].GetType().IsClass)
                                    {
                                        Type oChildType = propertyCollectionHeader[j].PropertyType;
                                        System.Reflection.PropertyInfo[] propertyCollectionHeaderChild = oChildType.GetProperties();
                                        for (int k = 0; k < propertyCollectionHeaderChild.Length; k++)
                                        {
                                            if (varHeaderPropertyList[i].ToString().Trim().ToUpper().Split('.')[1] == propertyCollectionHeaderChild[k].Name.Trim().ToUpper())
                                            {
                                                newValue = propertyCollectionHeaderChild[k].GetValue(propertyCollectionHeader[j].GetValue(obj, null), null);
                                                Type oTypeTemp = sObj.GetType();
                                                System.Reflection.PropertyInfo[] propertyCollectionHeaderTemp = oTypeTemp.GetProperties();
                                                Type oChildTypeTemp = propertyCollectionHeaderTemp[j].PropertyType;
                                                System.Reflection.PropertyInfo[] propertyCollectionHeaderChildTemp = oChildTypeTemp.GetProperties();
                                                oldValue = propertyCollectionHeaderChildTemp[k].GetValue(propertyCollectionHeaderTemp[j].GetValue(sObj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newValue = propertyCollectionHeader[j].GetValue(obj, null);
                                        Type oTypeTemp = sObj.GetType();
                                        System.Reflection.PropertyInfo[] propertyCollectionHeaderTemp = oTypeTemp.GetProperties();
                                        oldValue = propertyCollectionHeaderTemp[j].GetValue(sObj, null);

                                    }
                                }
                            }
                            else
                            {
                                if (varHeaderPropertyList[i].ToString().Trim().ToUpper() == propertyCollectionHeader[j].Name.Trim().ToUpper())
                                {
                                    newValue = propertyCollectionHeader[j].GetValue(obj, null);
                                    oldValue = sObj.GetType().GetProperties()[j].GetValue(sObj, null);
                                }
                            }
                            // Null becomes "" so the string comparison below cannot fail. For each
                            // property j that does not match the name, both values stay null,
                            // compare equal as "", and write nothing.
                            if (newValue == null) newValue = "";
                            if (oldValue == null) oldValue = "";


                            // Example: stored AMT 100 and new Amt 150 compare as "150" and "100",
                            // which differ, so one row is written with OldValue "100" and NewValue
                            // "150".
                            if (newValue.ToString().CompareTo(oldValue.ToString()) != 0)
                            {
                                // For the customised company, a pending header is created on the
                                // first difference only. Every later difference in this call
                                // reuses its TransID, and a call with no differences creates no
                                // header.
                                if (accesstoken.Customize_Company == "LORREVEX" && TransID == 0)
                                {
                                    AuditMainHeader auditMain = new AuditMainHeader();
                                    auditMain.EMP_NO = obj.No;
                                    auditMain.STATUS = 'P';
                                    objAuditDAL.UpdateAndReturnID(auditMain, ref TransID, zo);
                                }

                                audit = new Audit();
                                // DateTime values are logged as dd/MM/yyyy, and a default DateTime
                                // is logged as blank. Clearing a date is therefore recorded as the
                                // formatted old date against an empty new value.
                                if (propertyCollectionHeader[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newValue != null)
                                    {
                                        if (Convert.ToDateTime(newValue) != new DateTime())
                                        {
                                            newValue = Convert.ToDateTime(newValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            newValue = "";
                                        }
                                    }
                                    if (oldValue != null)
                                    {
                                        if (Convert.ToDateTime(oldValue) != new DateTime())
                                        {
                                            oldValue = Convert.ToDateTime(oldValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            oldValue = "";
                                        }
                                    }
                                }
                                audit.Empno = obj.No;
                                audit.NewValue = newValue.ToString().Trim();
                                audit.OldValue = oldValue.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "Allowance";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;
                                audit.TransID = TransID;
                                audit.TableName = "EMP_ALW";
                                if (varHeaderPropertyList[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    // FieldName is the upper-cased property name, or its first
                                    // segment when dotted, suffixed with sObj's code and AutoID in
                                    // parentheses.
                                    audit.FieldName = varHeaderPropertyList[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = varHeaderPropertyList[i].ToString().Trim().ToUpper();
                                }
                                audit.FieldName += "(" + sObj.Allow_code + "," + sObj.AutoID.ToString() + ")";
                                objAuditDAL.InsertWithEmpNo(audit, zo, false);
                            }
                        }
                    }
                }

                if (TransBegin)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (TransBegin)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (TransBegin)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes a single DELETE audit row for the allowance, with the removed code in NewValue.
        /// Under an outer transaction it only joins; when it owns the transaction, it commits, or
        /// rolls back and rethrows.
        /// </summary>
        public void DeleteAuditEmpAllow(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            bool TransBegin = false;
            try
            {
                if (zo == null)
                {
                    TransBegin = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL objAuditDAL = new AuditDAL();

                Audit audit = new Audit();
                audit.NewValue = obj.Allow_code;
                audit.Operation = "DELETE";
                audit.Description = "DELETE EMP ALLOWNACE";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Empno = obj.No;
                audit.FieldName = "ALLOW_CODE";
                audit.TableName = "EMP_ALW";
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;

                objAuditDAL.InsertWithEmpNo(audit, zo, false);


                if (TransBegin)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (TransBegin)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (TransBegin)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Saves the stop-payment fields of an employee. AuditUpdateStopPayment compares obj
        /// against the caller-supplied oldobj before UpdateStopPayment writes the change.
        /// </summary>
        public void SaveStopPayment(Employee obj, Employee oldobj, AccessToken accesstoken)
        {
            DbToken objToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL objEmpDAL = new EmployeeDAL();
            bool TransBegin = false;
            try
            {
                if (zo == null)
                {
                    TransBegin = true;
                    OpenDB(objToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                string isEmsApproval = accesstoken.EmsApproval;
                DataSet dsExistingData = new DataSet();
                SearchBy objSearchBy = new SearchBy();
                List<SearchBy> lstSearchBy = new List<SearchBy>();
                DataTable dtEmp = new DataTable();
                bool IsAuditConfigExist = false;

                // Under EMS approval, the EMPLOYEE row for this employee number is captured before
                // the update and handed to approval processing afterwards.
                if (isEmsApproval == "Y")
                {
                    objSearchBy.ColumnName = "EMP_NO";
                    objSearchBy.ColumnValue = obj.No.ToString();
                    objSearchBy.TableName = "EMPLOYEE";
                    lstSearchBy.Add(objSearchBy);
                    dsExistingData = GetExistingDataByAuditSetting(obj.No, "Stop Payment", accesstoken.User.Role,
                        lstSearchBy, ref dtEmp, ref IsAuditConfigExist, zo);
                }

                // zo is set by now, so this audit call shares the transaction with the update that
                // follows.
                AuditUpdateStopPayment(obj, oldobj, accesstoken, objToken);
                objEmpDAL.UpdateStopPayment(obj, zo);

                if (isEmsApproval == "Y")
                {
                    ProcessAuditForApprovalStandard(dsExistingData, dtEmp, lstSearchBy, obj.No, "Stop Payment",
                        false, accesstoken.User.UserID, IsAuditConfigExist, accesstoken.IsEmsApprovalAdmin, zo);
                }

                if (TransBegin)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (TransBegin)
                {
                    CloseDB();
                }
                objEmpDAL = null;
            }
        }

        /// <summary>
        /// Reads the stop indicator and stop start and end dates. When GetStopPayment returns a
        /// row, a new Employee holding only these three fields is returned; when it returns null,
        /// the caller's obj comes back unchanged.
        /// </summary>
        public Employee LoadStopPayment(Employee obj, AccessToken accesstoken)
        {
            DbToken objToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL objEmp = new EmployeeDAL();
            bool TransBegin = false;
            try
            {
                if (zo == null)
                {
                    TransBegin = true;
                    OpenDB(objToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }

                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                DataRow dr = objEmp.GetStopPayment(obj, zo);
                if (dr != null)
                {
                    obj = new Employee();
                    obj.Stop_indicator = dr["STOP_IND"].ToString().Trim();
                    // A blank date, or one with year 1900 or earlier, becomes a default DateTime
                    // so callers can treat it as not set. STOP_ENDDATE below follows the same
                    // rule.
                    obj.StartDate = (!string.IsNullOrEmpty(dr["STOP_STDATE"].ToString().Trim()) ? (Convert.ToDateTime(dr["STOP_STDATE"]).Year > 1900 ? Convert.ToDateTime(dr["STOP_STDATE"]) : new DateTime()) : new DateTime());
                    obj.EndDate = (!string.IsNullOrEmpty(dr["STOP_ENDDATE"].ToString().Trim()) ? (Convert.ToDateTime(dr["STOP_ENDDATE"]).Year > 1900 ? Convert.ToDateTime(dr["STOP_ENDDATE"]) : new DateTime()) : new DateTime());
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                objEmp = null;
                if (TransBegin)
                {
                    CloseDB();
                }
            }
            return obj;
        }
    }
}
