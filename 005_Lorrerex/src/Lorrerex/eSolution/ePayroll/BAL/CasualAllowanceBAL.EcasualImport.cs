/*
 * Imports casual-labour transaction rows into casual pay records for one period and cycle, and
 * returns a text log of which employees were skipped or imported. Both methods follow the same
 * path: join the shared dbConn or open their own transaction, delete the period's existing casual
 * records, stamp and reload transaction rows through a status-dependent pair of DAL calls, then
 * build one obj.CASUAL record per eligible row, register its batch code, insert it, and write the
 * pay period back to the source row. ImportDataFromEcasual reads through OT_TransDAL and logs each
 * skip as it goes. ImportDataFromEcasualNewTable reads through CL_TransDAL, can switch to
 * query-based DAL variants, splits hours above a configured daily limit into overtime, and groups
 * its log by outcome. The request object is both input and scratch space: obj.CASUAL, obj.ID,
 * obj.EMP_NO and the pay fields are overwritten for each row.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using DataAccess;
using ObjectLayer;

using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class CasualAllowanceBAL : BaseBAL, ICasualAllowanceBAL
    {
        #region Implementation of ICasualAllowanceBAL
        /// <summary>
        /// Returns obj.STRINGBUILDER with one line appended per skipped employee, in row order;
        /// imported rows add nothing to this log. The caller must supply obj.STRINGBUILDER,
        /// obj.ESETUP0 and obj.CASUAL, since all three are dereferenced without null checks.
        /// </summary>
        public StringBuilder ImportDataFromEcasual(OverTimeTrx obj, AccessToken accesstoken)
        {
            // dbToken is used only when this method opens its own connection below.
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL casualdal = new CasualDAL();
            OT_TransDAL transdal = new OT_TransDAL();
            ESETUP0DAL eSetup0DAL = new ESETUP0DAL();
            EmployeeDAL empdal = new EmployeeDAL();
            CasualAllowanceDAL casualallowancedal = new CasualAllowanceDAL();

            DataTable dt = new DataTable();
            DataTable dtemp = new DataTable();
            DataTable ds = new DataTable();
            string sStatusHR = "";
            string sWorkType = "";
            string sSemiMonth = "";
            string sPayType = "";
            Employee otentry = new Employee();
            CasualAllowance casualallowance = new CasualAllowance();
            Lorrerex.eSolution.ePayroll.DAL.CodeDAL codedal = new Lorrerex.eSolution.ePayroll.DAL.CodeDAL();

            bool bTransNewConnection = false;

            try
            {
                // When dbConn already holds a connection, the method joins it and leaves commit,
                // rollback and closing to whoever opened it. bTransNewConnection records that this
                // call opened the connection, and only then does it commit, roll back and close.
                if (dbConn == null)
                {
                    bTransNewConnection = true;
                    dbConn = new DbConnect();
                    dbConn.OpenConnection(dbToken);
                    dbConn.TransBegin();
                }

                // The trimmed value of the setting selected by obj.ESETUP0 picks the DAL pair
                // below: "2" chooses the HR-status update and load, and any other value, including
                // empty, chooses the plain status pair.
                sStatusHR = eSetup0DAL.LoadSetupParam(obj.ESETUP0, dbConn);
                // Existing casual records for the period and cycle are deleted before any are
                // inserted, so rerunning the import replaces them rather than duplicating them.
                // When this method owns the transaction, a failure later in the run rolls the
                // deletion back as well.
                casualdal.DeleteByPeriodAndCycle(obj, dbConn);

                if (sStatusHR.Trim() == "2")
                {
                    // The update runs before the load on the same connection and transaction, so
                    // the loaded table sees whatever the update just changed.
                    transdal.UpdateByStatusHR(obj, dbConn);
                    dt = transdal.LoadDataForStatusHR(obj, dbConn);
                }
                else
                {
                    transdal.UpdateByStatus(obj, dbConn);
                    dt = transdal.LoadDataForStatus(obj, dbConn);
                }

                // Only the first row of the allowance table is used; it supplies the five
                // allowance codes that are attached to nonzero amounts below. With a null table or
                // no rows, the codes keep the values a new CasualAllowance starts with.
                dtemp = casualallowancedal.LoadData(dbConn);
                if (dtemp != null)
                {
                    if (dtemp.Rows.Count > 0)
                    {
                        casualallowance.Allow1 = dtemp.Rows[0]["ALLOW1"].ToString();
                        casualallowance.Allow2 = dtemp.Rows[0]["ALLOW2"].ToString();
                        casualallowance.Allow3 = dtemp.Rows[0]["ALLOW3"].ToString();
                        casualallowance.Allow4 = dtemp.Rows[0]["ALLOW4"].ToString();
                        casualallowance.Allow5 = dtemp.Rows[0]["ALLOW5"].ToString();
                    }
                }

                // otentry is a single Employee reused for every row, and only its No is reset, so
                // the employee lookup is keyed solely on the trimmed EMP_NO. A DBNull EMP_NO
                // becomes an empty string through ToString.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    otentry.No = dt.Rows[i]["EMP_NO"].ToString().Trim();
                    // Each row gets a fresh OverTimeTrx, so a DBNull column leaves its property at
                    // the new object's initial value instead of carrying over the previous row's
                    // value.
                    OverTimeTrx objOTTrans = new OverTimeTrx();
                    if (dt.Rows[i]["CDATE"] != DBNull.Value)
                    {
                        objOTTrans.CDATE = dt.Rows[i]["CDATE"].ToString().Trim();
                    }
                    if (dt.Rows[i]["OT1_RATE"] != DBNull.Value)
                    {
                        objOTTrans.OT1_RATE = Convert.ToDouble(dt.Rows[i]["OT1_RATE"]);
                    }
                    if (dt.Rows[i]["DEPT"] != DBNull.Value)
                    {
                        objOTTrans.DEPT = dt.Rows[i]["DEPT"].ToString().Trim();
                    }
                    if (dt.Rows[i]["EMP_NO"] != DBNull.Value)
                    {
                        objOTTrans.EMP_NO = dt.Rows[i]["EMP_NO"].ToString().Trim();
                    }
                    if (dt.Rows[i]["NORMAL_AMT"] != DBNull.Value)
                    {
                        objOTTrans.NORMAL_AMT = Convert.ToDouble(dt.Rows[i]["NORMAL_AMT"]);
                    }
                    if (dt.Rows[i]["NORMAL_HRS"] != DBNull.Value)
                    {
                        objOTTrans.NORMAL_HRS = Convert.ToDouble(dt.Rows[i]["NORMAL_HRS"]);
                    }
                    if (dt.Rows[i]["MEAL_ALLW"] != DBNull.Value)
                    {
                        objOTTrans.MEAL_ALLW = Convert.ToDouble(dt.Rows[i]["MEAL_ALLW"]);
                    }
                    if (dt.Rows[i]["SHIFT_ALW"] != DBNull.Value)
                    {
                        objOTTrans.SHIFT_ALW = Convert.ToDouble(dt.Rows[i]["SHIFT_ALW"]);
                    }
                    if (dt.Rows[i]["TPT_ALW"] != DBNull.Value)
                    {
                        objOTTrans.TPT_ALW = Convert.ToDouble(dt.Rows[i]["TPT_ALW"]);
                    }
                    if (dt.Rows[i]["MISC_ALW"] != DBNull.Value)
                    {
                        objOTTrans.MISC_ALW = Convert.ToDouble(dt.Rows[i]["MISC_ALW"]);
                    }
                    if (dt.Rows[i]["OTHER_ALW"] != DBNull.Value)
                    {
                        objOTTrans.OTHER_ALW = Convert.ToDouble(dt.Rows[i]["OTHER_ALW"]);
                    }
                    if (dt.Rows[i]["DEDUCT_HRS"] != DBNull.Value)
                    {
                        objOTTrans.DEDUCT_HRS = Convert.ToDouble(dt.Rows[i]["DEDUCT_HRS"]);
                    }
                    // ID is converted without a DBNull check. A null ID makes Convert.ToInt32
                    // throw, which ends the loop and, when this method owns the transaction, rolls
                    // back every insert and update made so far.
                    objOTTrans.ID = Convert.ToInt32(dt.Rows[i]["ID"]);

                    // The employee's first matching row supplies the semi-month flag, pay type and
                    // worker type, each trimmed and upper-cased before comparison. A null table or
                    // no matching row logs a plain skip message instead.
                    ds = empdal.LoadDataForCasualPay(otentry, dbConn);
                    if (ds != null)
                    {
                        if (ds.Rows.Count > 0)
                        {
                            sSemiMonth = ds.Rows[0]["IS_SEMI_MTH"].ToString().Trim().ToUpper();
                            sPayType = ds.Rows[0]["PAY_TYPE"].ToString().Trim().ToUpper();
                            sWorkType = ds.Rows[0]["WORKER_TYPE"].ToString().Trim().ToUpper();
                            // The checks run in order and the first match wins. Cycle M requires
                            // IS_SEMI_MTH to equal T; after that, pay types D1W and HRW are
                            // skipped in cycles E and M. An employee who fails both checks is
                            // logged only under the semi-month rule.
                            if ((obj.CYCLE == "M") && (sSemiMonth != "T"))
                            {
                                obj.STRINGBUILDER.Append("Employee# " + otentry.No + " skipped ! IS_SEMI_MTH <> 'T'");
                                obj.STRINGBUILDER.Append("\r\n");
                            }
                            else if (((sPayType == "D1W") || (sPayType == "HRW")) && ((obj.CYCLE == "E") || (obj.CYCLE == "M")))
                            {
                                obj.STRINGBUILDER.Append("Employee# " + otentry.No + " skipped! PAY_TYPE=D1W OR PAY_TYPE=HRW");
                                obj.STRINGBUILDER.Append("\r\n");
                            }
                            else
                            {
                                // Worker type A is skipped only when the request sets
                                // EXCLUDE_CONTRACT_STAFF to 'T'; every other worker type goes on
                                // to the insert.
                                if (sWorkType == "A" && obj.EXCLUDE_CONTRACT_STAFF == 'T')
                                {
                                    obj.STRINGBUILDER.Append("Employee# " + objOTTrans.EMP_NO + " contract staff skipped!.");
                                    obj.STRINGBUILDER.Append("\r\n");
                                }
                                else
                                {

                                // obj.CASUAL is one shared record rewritten for each row. Every
                                // field the insert depends on must therefore be assigned on each
                                // pass, because a field not assigned here keeps whatever an
                                // earlier row or the caller left in it.
                                obj.CASUAL.DEPARTMENT_CODE = objOTTrans.DEPT;

                                // Worker type maps to section code as follows: C gives E, N gives
                                // I, and anything else, including A or an empty value, gives A.
                                if (sWorkType == "C")
                                {
                                    obj.CASUAL.SECTION_CODE = "E";
                                }
                                else if (sWorkType == "N")
                                {
                                    obj.CASUAL.SECTION_CODE = "I";
                                }
                                else
                                {
                                    obj.CASUAL.SECTION_CODE = "A";
                                }

                                obj.CASUAL.EMPCODE = objOTTrans.EMP_NO;
                                obj.CASUAL.PERIOD = obj.PERIOD;
                                obj.CASUAL.CYCLE = obj.CYCLE;
                                obj.CASUAL.VOUCHER = "EVOUCHER";

                                string batchdesc = string.Empty;
                                // With BATCHTYPE W, the batch number is period, cycle and worker
                                // type joined by hyphens. For example, period P07, cycle E and
                                // worker type C give P07-E-C, described as P07-E-Casual Worker.
                                // Any worker type other than N or C is described as Contracted
                                // Worker.
                                if (obj.BATCHTYPE == "W")
                                {
                                    obj.CASUAL.BATCHNO = obj.PERIOD + "-" + obj.CYCLE + "-" + sWorkType;
                                    if (sWorkType == "N")
                                        batchdesc = obj.PERIOD + "-" + obj.CYCLE + "-Staff Worker";
                                    else if (sWorkType == "C")
                                        batchdesc = obj.PERIOD + "-" + obj.CYCLE + "-Casual Worker";
                                    else
                                        batchdesc = obj.PERIOD + "-" + obj.CYCLE + "-Contracted Worker";
                                }
                                else
                                {
                                    // Any other batch type uses the row's date formatted
                                    // yyyy-MM-dd, followed directly by cycle and worker type with
                                    // no separators, and the code also serves as its own
                                    // description. Convert.ToDateTime parses CDATE with the
                                    // current culture, so an unparsable date throws and aborts the
                                    // import.
                                    obj.CASUAL.BATCHNO = Convert.ToDateTime(objOTTrans.CDATE).ToString("yyyy-MM-dd") + obj.CYCLE + sWorkType;
                                }

                                // The batch number is inserted under category BAT only when
                                // LoadByCodeAndCategory returns 0, so an existing code is not
                                // inserted again. Both calls are passed the same dbConn inside the
                                // same transaction as the casual inserts.
                                Code objcode = new Code();
                                objcode.CODE = obj.CASUAL.BATCHNO;
                                objcode.DESC = obj.BATCHTYPE == "W" ? batchdesc : obj.CASUAL.BATCHNO;
                                objcode.Category.Code = "BAT";
                                if (codedal.LoadByCodeAndCategory(objcode, dbConn) == 0)
                                {
                                    objcode.IsActive = 1;
                                    objcode.GroupCode = "MANAGEMENT";
                                    objcode.CodeComplete1 = "";
                                    objcode.CodeComplete2 = "";
                                    codedal.Insert(objcode, dbConn);
                                }

                                // PDATE goes through the same culture-dependent date conversion as
                                // the date-based batch number.
                                obj.CASUAL.PDATE = Convert.ToDateTime(objOTTrans.CDATE);
                                obj.CASUAL.ID = objOTTrans.ID;
                                obj.CASUAL.RATE = objOTTrans.OT1_RATE;
                                // Paid hours are normal hours minus deducted hours; for example, 8
                                // minus 0.5 gives 7.5. The result is not clamped, so deductions
                                // larger than normal hours produce a negative HOUR.
                                obj.CASUAL.HOUR = objOTTrans.NORMAL_HRS - objOTTrans.DEDUCT_HRS;
                                obj.CASUAL.AMOUNT = objOTTrans.NORMAL_AMT;
                                obj.CASUAL.AMOUNT1 = objOTTrans.MEAL_ALLW;
                                obj.CASUAL.AMOUNT2 = objOTTrans.SHIFT_ALW;
                                obj.CASUAL.AMOUNT3 = objOTTrans.TPT_ALW;
                                obj.CASUAL.AMOUNT4 = objOTTrans.MISC_ALW;
                                // AMOUNT5 and all five allowance codes are reset before being
                                // filled conditionally, because obj.CASUAL still holds the
                                // previous row's values.
                                obj.CASUAL.AMOUNT5 = 0.0;
                                obj.CASUAL.ALLOW_CODE1 = string.Empty;
                                obj.CASUAL.ALLOW_CODE2 = string.Empty;
                                obj.CASUAL.ALLOW_CODE3 = string.Empty;
                                obj.CASUAL.ALLOW_CODE4 = string.Empty;
                                obj.CASUAL.ALLOW_CODE5 = string.Empty;

                                // Each allowance code is attached only when its amount is nonzero,
                                // so a zero meal allowance leaves ALLOW_CODE1 empty even when
                                // Allow1 is configured. AMOUNT1 to AMOUNT4 pair with Allow1 to
                                // Allow4 in that order.
                                if (obj.CASUAL.AMOUNT1 != 0.0)
                                {
                                    obj.CASUAL.ALLOW_CODE1 = casualallowance.Allow1;
                                }
                                if (obj.CASUAL.AMOUNT2 != 0.0)
                                {
                                    obj.CASUAL.ALLOW_CODE2 = casualallowance.Allow2;
                                }
                                if (obj.CASUAL.AMOUNT3 != 0.0)
                                {
                                    obj.CASUAL.ALLOW_CODE3 = casualallowance.Allow3;
                                }
                                if (obj.CASUAL.AMOUNT4 != 0.0)
                                {
                                    obj.CASUAL.ALLOW_CODE4 = casualallowance.Allow4;
                                }
                                // OTHER_ALW fills the fifth amount and its code only when it is
                                // nonzero; otherwise AMOUNT5 stays 0.0 from the reset above.
                                if (objOTTrans.OTHER_ALW != 0.0)
                                {
                                    obj.CASUAL.AMOUNT5 = objOTTrans.OTHER_ALW;
                                    if (obj.CASUAL.AMOUNT5 != 0.0)
                                        obj.CASUAL.ALLOW_CODE5 = casualallowance.Allow5;
                                }

                                // The total is the normal amount plus all five allowance amounts;
                                // for example, 50 + 5 + 0 + 3 + 0 + 2 gives 60.
                                obj.CASUAL.TOTAL_AMOUNT = (((obj.CASUAL.AMOUNT + obj.CASUAL.AMOUNT1) + obj.CASUAL.AMOUNT2) + obj.CASUAL.AMOUNT3) + obj.CASUAL.AMOUNT4 + obj.CASUAL.AMOUNT5;
                                obj.CASUAL.VOUCHER = "EVOUCHER";                                              

                                // COMPANYCODE is assigned only when the request carries a
                                // non-empty company code; otherwise obj.CASUAL keeps the value it
                                // already held.
                                if ((obj.COMPANY_CODE != null) && (obj.COMPANY_CODE != string.Empty))
                                {
                                    obj.CASUAL.COMPANYCODE = obj.COMPANY_CODE;
                                }

                                casualdal.Insert(obj.CASUAL, dbConn);

                                // After the insert, period, cycle, employee number and the source
                                // row's ID are copied onto obj and passed to UpdatePayByID. The
                                // source row is therefore stamped only for employees that were
                                // actually inserted.
                                obj.PAYPERIOD = obj.PERIOD;
                                obj.PAYCYCLE = obj.CYCLE;
                                obj.EMP_NO = otentry.No;
                                obj.ID = obj.CASUAL.ID;
                                transdal.UpdatePayByID(obj, dbConn);
                                }
                            }
                        }
                        else
                        {
                            obj.STRINGBUILDER.Append("Employee# " + otentry.No + " skipped!");
                            obj.STRINGBUILDER.Append("\r\n");
                        }
                    }
                    else
                    {
                        obj.STRINGBUILDER.Append("Employee# " + otentry.No + " skipped!");
                        obj.STRINGBUILDER.Append("\r\n");
                    }
                }

                // The commit comes only after every row is processed, so when this method opened
                // the connection, the whole import either succeeds or is rolled back.
                if (bTransNewConnection)
                {
                    dbConn.TransCommit();
                }

                return obj.STRINGBUILDER;
            }
            catch (Exception ex)
            {
                // The rollback undoes this run's deletion, batch codes, inserts and updates. The
                // rethrow wraps only the message, so callers see a plain Exception without the
                // original exception type or stack trace.
                if (bTransNewConnection)
                {
                    dbConn.TransRollback();
                }
                throw new Exception(ex.Message);
            }
            finally
            {
                casualdal = null;

                // Resetting dbConn to null lets the next call on this instance open a fresh
                // connection. A connection supplied from outside is left open.
                if (bTransNewConnection)
                {
                    dbConn.CloseConnection();
                    dbConn = null;
                }
            }
        }

        /// <summary>
        /// Returns obj.STRINGBUILDER with the run's messages appended as titled sections after all
        /// rows are processed, including a list of imported employees. Besides the status setting,
        /// it reads obj.ESETUP0.CustomParameter, obj.CASUAL.CostCenterCode and three exclusion
        /// flags from the request.
        /// </summary>
        public StringBuilder ImportDataFromEcasualNewTable(OverTimeTrx obj, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL casualdal = new CasualDAL();
            CL_TransDAL transdal = new CL_TransDAL();
            ESETUP0DAL eSetup0DAL = new ESETUP0DAL();
            EmployeeDAL empdal = new EmployeeDAL();
            CasualAllowanceDAL casualallowancedal = new CasualAllowanceDAL();

            DataTable dt = new DataTable();
            DataTable dtemp = new DataTable();
            DataTable ds = new DataTable();
            string sStatusHR = "";
            string sWorkType = "";
            string sSemiMonth = "";
            string sPayType = "";
            Employee otentry = new Employee();
            CasualAllowance casualallowance = new CasualAllowance();
            Lorrerex.eSolution.ePayroll.DAL.CodeDAL codedal = new Lorrerex.eSolution.ePayroll.DAL.CodeDAL();

            // During the loop, messages are gathered per outcome in these strings and appended as
            // sections at the end. The log is therefore grouped by reason rather than following
            // row order.
            string strskippedsemimonth = string.Empty;
            string strskippededsemimonth1 = string.Empty;
            string strskipped = string.Empty;
            string strskippedcontract = string.Empty;
            string strskippednormal = string.Empty;
            string strskippedcasual = string.Empty;
            string strimported = string.Empty;

            bool bTransNewConnection = false;

            try
            {
                if (dbConn == null)
                {
                    bTransNewConnection = true;
                    dbConn = new DbConnect();
                    dbConn.OpenConnection(dbToken);
                    dbConn.TransBegin();
                }

                // IsNewCLTrans is stored on obj before any row is read. It later decides whether
                // the department comes from COST_CENTRE_CODE and whether deducted hours are
                // subtracted.
                obj.IsNewCLTrans = transdal.IsNewCLTrans(dbConn);

                sStatusHR = eSetup0DAL.LoadSetupParam(obj.ESETUP0, dbConn);
                // CustomParameter "1" switches the delete, update and load to their ByQuery
                // variants; any other value keeps the period-and-cycle variants. This choice is
                // made before ESETUP0's Category and Param are overwritten below.
                if (obj.ESETUP0.CustomParameter == "1")
                {
                    casualdal.DeleteByQuery(obj, dbConn);
                }
                else
                {
                    casualdal.DeleteByPeriodAndCycle(obj, dbConn);
                }

                if (sStatusHR.Trim() == "2")
                {
                    if (obj.ESETUP0.CustomParameter == "1")
                    {
                        transdal.UpdateByStatusHRByQuery(obj, dbConn);
                        dt = transdal.LoadDataForStatusHRByQuery(obj, dbConn);
                    }
                    else
                    {
                        transdal.UpdateByStatusHR(obj, dbConn);
                        dt = transdal.LoadDataForStatusHR(obj, dbConn);
                    }
                }
                else
                {
                    if (obj.ESETUP0.CustomParameter == "1")
                    {
                        transdal.UpdateByStatusByQuery(obj, dbConn);
                        dt = transdal.LoadDataForStatusByQuery(obj, dbConn);
                    }
                    else
                    {
                        transdal.UpdateByStatus(obj, dbConn);
                        dt = transdal.LoadDataForStatus(obj, dbConn);
                    }
                }

                // The same ESETUP0 object is repointed at the casual_hours_per_day setting. After
                // the call, obj.ESETUP0 therefore names that parameter rather than the one the
                // caller set.
                obj.ESETUP0.Category = "ePayroll";
                obj.ESETUP0.Param = "casual_hours_per_day";
                string sCasualHrsPerDay = eSetup0DAL.LoadSetupParam(obj.ESETUP0, dbConn);
                double dbCasualHrsPerDay = 0;
                double dbCasualHrsPerDay2;
                // An empty or unparsable setting leaves the daily limit at 0, which turns off the
                // overtime split below. TryParse uses the current culture, so the decimal
                // separator follows the server's locale.
                if (sCasualHrsPerDay.Trim() != string.Empty)
                {
                    if (double.TryParse(sCasualHrsPerDay, out dbCasualHrsPerDay2))
                        dbCasualHrsPerDay = dbCasualHrsPerDay2;
                }

                dtemp = casualallowancedal.LoadData(dbConn);
                if (dtemp != null)
                {
                    if (dtemp.Rows.Count > 0)
                    {
                        casualallowance.Allow1 = dtemp.Rows[0]["ALLOW1"].ToString();
                        casualallowance.Allow2 = dtemp.Rows[0]["ALLOW2"].ToString();
                        casualallowance.Allow3 = dtemp.Rows[0]["ALLOW3"].ToString();
                        casualallowance.Allow4 = dtemp.Rows[0]["ALLOW4"].ToString();
                        casualallowance.Allow5 = dtemp.Rows[0]["ALLOW5"].ToString();
                    }
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    otentry.No = dt.Rows[i]["EMP_NO"].ToString().Trim();
                    OverTimeTrx objOTTrans = new OverTimeTrx();
                    if (dt.Rows[i]["DATE"] != DBNull.Value)
                    {
                        objOTTrans.CDATE = dt.Rows[i]["DATE"].ToString().Trim();
                    }
                    if (dt.Rows[i]["RATE"] != DBNull.Value)
                    {
                        objOTTrans.OT1_RATE = Convert.ToDouble(dt.Rows[i]["RATE"]);
                    }
                    // The department comes from COST_CENTRE_CODE only when CostCenterCode is "1"
                    // and IsNewCLTrans is true; otherwise DEPARTMENT is read. A DBNull in the
                    // chosen column leaves DEPT at its initial value.
                    if (obj.CASUAL.CostCenterCode == "1" && obj.IsNewCLTrans)
                    {
                        if (dt.Rows[i]["COST_CENTRE_CODE"] != DBNull.Value)
                        {
                            objOTTrans.DEPT = dt.Rows[i]["COST_CENTRE_CODE"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (dt.Rows[i]["DEPARTMENT"] != DBNull.Value)
                        {
                            objOTTrans.DEPT = dt.Rows[i]["DEPARTMENT"].ToString().Trim();
                        }
                    }
                    if (dt.Rows[i]["EMP_NO"] != DBNull.Value)
                    {
                        objOTTrans.EMP_NO = dt.Rows[i]["EMP_NO"].ToString().Trim();
                    }
                    if (dt.Rows[i]["NORMAL_AMT"] != DBNull.Value)
                    {
                        objOTTrans.NORMAL_AMT = Convert.ToDouble(dt.Rows[i]["NORMAL_AMT"]);
                    }
                    if (dt.Rows[i]["NORMAL_HRS"] != DBNull.Value)
                    {
                        objOTTrans.NORMAL_HRS = Convert.ToDouble(dt.Rows[i]["NORMAL_HRS"]);
                    }
                    if (dt.Rows[i]["MEAL_ALW"] != DBNull.Value)
                    {
                        objOTTrans.MEAL_ALW = Convert.ToDouble(dt.Rows[i]["MEAL_ALW"]);
                    }
                    if (dt.Rows[i]["SHIFT_ALW"] != DBNull.Value)
                    {
                        objOTTrans.SHIFT_ALW = Convert.ToDouble(dt.Rows[i]["SHIFT_ALW"]);
                    }
                    if (dt.Rows[i]["TPT_ALW"] != DBNull.Value)
                    {
                        objOTTrans.TPT_ALW = Convert.ToDouble(dt.Rows[i]["TPT_ALW"]);
                    }
                    if (dt.Rows[i]["MISC_ALW"] != DBNull.Value)
                    {
                        objOTTrans.MISC_ALW = Convert.ToDouble(dt.Rows[i]["MISC_ALW"]);
                    }
                    if (dt.Rows[i]["OTHER_ALW"] != DBNull.Value)
                    {
                        objOTTrans.OTHER_ALW = Convert.ToDouble(dt.Rows[i]["OTHER_ALW"]);
                    }
                    if (dt.Rows[i]["DEDUCT_HRS"] != DBNull.Value)
                    {
                        objOTTrans.DEDUCT_HRS = Convert.ToDouble(dt.Rows[i]["DEDUCT_HRS"]);
                    }
                    objOTTrans.ID = Convert.ToInt32(dt.Rows[i]["ID"]);

                    // COMPANY_CODE is read without a DBNull check. DBNull.ToString returns an
                    // empty string, which later leaves COMPANYCODE untouched.
                    string sCompCode = dt.Rows[i]["COMPANY_CODE"].ToString().Trim();

                    ds = empdal.LoadDataForCasualPay(otentry, dbConn);
                    if (ds != null)
                    {
                        if (ds.Rows.Count > 0)
                        {
                            sSemiMonth = ds.Rows[0]["IS_SEMI_MTH"].ToString().Trim().ToUpper();
                            sPayType = ds.Rows[0]["PAY_TYPE"].ToString().Trim().ToUpper();
                            sWorkType = ds.Rows[0]["WORKER_TYPE"].ToString().Trim().ToUpper();
                            if ((obj.CYCLE == "M") && (sSemiMonth != "T"))
                            {
                                strskippedsemimonth += "Employee# " + otentry.No + " skipped ! IS_SEMI_MTH <> 'T'\r\n";
                            }
                            else if (((sPayType == "D1W") || (sPayType == "HRW")) && ((obj.CYCLE == "E") || (obj.CYCLE == "M")))
                            {
                                strskippededsemimonth1 += "Employee# " + otentry.No + " skipped! PAY_TYPE=D1W OR PAY_TYPE=HRW\r\n";
                            }
                            else
                            {
                                // Each worker type has its own exclusion flag, checked in an
                                // else-if chain: A against EXCLUDE_CONTRACT_STAFF, N against
                                // EXCLUDE_NORMAL_STAFF and C against EXCLUDE_CASUAL_STAFF, each
                                // applying only when the flag is 'T'. Any other worker type is
                                // never excluded here.
                                if (sWorkType == "A" && obj.EXCLUDE_CONTRACT_STAFF == 'T')
                                {
                                    strskippedcontract += "Employee# " + objOTTrans.EMP_NO + " contract staff skipped!.\r\n";
                                }
                                else if (sWorkType == "N" && obj.EXCLUDE_NORMAL_STAFF == 'T')
                                {
                                    strskippednormal += "Employee# " + objOTTrans.EMP_NO + " normal staff skipped!.\r\n";
                                }
                                else if (sWorkType == "C" && obj.EXCLUDE_CASUAL_STAFF == 'T')
                                {
                                    strskippedcasual += "Employee# " + objOTTrans.EMP_NO + " casual staff skipped!.\r\n";
                                }
                                else
                                {

                                obj.CASUAL.DEPARTMENT_CODE = objOTTrans.DEPT;

                                if (sWorkType == "C")
                                {
                                    obj.CASUAL.SECTION_CODE = "E";
                                }
                                else if (sWorkType == "N")
                                {
                                    obj.CASUAL.SECTION_CODE = "I";
                                }
                                else
                                {
                                    obj.CASUAL.SECTION_CODE = "A";
                                }

                                obj.CASUAL.EMPCODE = objOTTrans.EMP_NO;
                                obj.CASUAL.PERIOD = obj.PERIOD;
                                obj.CASUAL.CYCLE = obj.CYCLE;

                                string batchdesc = string.Empty;
                                if (obj.BATCHTYPE == "W")
                                {
                                    obj.CASUAL.BATCHNO = obj.PERIOD + "-" + obj.CYCLE + "-" + sWorkType;
                                    if (sWorkType == "N")
                                        batchdesc = obj.PERIOD + "-" + obj.CYCLE + "-Staff Worker";
                                    else if (sWorkType == "C")
                                        batchdesc = obj.PERIOD + "-" + obj.CYCLE + "-Casual Worker";
                                    else
                                        batchdesc = obj.PERIOD + "-" + obj.CYCLE + "-Contracted Worker";
                                }
                                else
                                {
                                    obj.CASUAL.BATCHNO = Convert.ToDateTime(objOTTrans.CDATE).ToString("yyyy-MM-dd") + obj.CYCLE + sWorkType;
                                }

                                Code objcode = new Code();
                                objcode.CODE = obj.CASUAL.BATCHNO;
                                objcode.DESC = obj.BATCHTYPE == "W" ? batchdesc : obj.CASUAL.BATCHNO;
                                objcode.Category.Code = "BAT";
                                if (codedal.LoadByCodeAndCategory(objcode, dbConn) == 0)
                                {
                                    objcode.IsActive = 1;
                                    objcode.GroupCode = "MANAGEMENT";
                                    objcode.CodeComplete1 = "";
                                    objcode.CodeComplete2 = "";
                                    codedal.Insert(objcode, dbConn);
                                }

                                obj.CASUAL.PDATE = Convert.ToDateTime(objOTTrans.CDATE);
                                obj.CASUAL.ID = objOTTrans.ID;
                                obj.CASUAL.RATE = objOTTrans.OT1_RATE;
                                // Deducted hours are subtracted only when IsNewCLTrans is false;
                                // when it is true, HOUR is the row's NORMAL_HRS exactly as read.
                                if (!obj.IsNewCLTrans)
                                    obj.CASUAL.HOUR = objOTTrans.NORMAL_HRS - objOTTrans.DEDUCT_HRS;
                                else
                                    obj.CASUAL.HOUR = objOTTrans.NORMAL_HRS;
                                // OTAMOUNT and OTHOURS are zeroed on every row because obj.CASUAL
                                // is shared, and only a positive daily limit can set them.
                                obj.CASUAL.OTAMOUNT = 0;
                                obj.CASUAL.OTHOURS = 0;
                                // Hours above the daily limit move into overtime at 1.5 times the
                                // rate. With a limit of 8, HOUR 10 and RATE 12, OTHOURS becomes 2,
                                // HOUR becomes 8 and OTAMOUNT becomes 2 times 12 times 1.5, which
                                // is 36. Hours at or below the limit are left alone, and AMOUNT
                                // still comes from NORMAL_AMT unchanged.
                                if (dbCasualHrsPerDay > 0)
                                {
                                    if (obj.CASUAL.HOUR > dbCasualHrsPerDay)
                                    {
                                        obj.CASUAL.OTHOURS = obj.CASUAL.HOUR - dbCasualHrsPerDay;
                                        obj.CASUAL.HOUR = dbCasualHrsPerDay;
                                        obj.CASUAL.OTAMOUNT = obj.CASUAL.OTHOURS * obj.CASUAL.RATE * 1.5;
                                    }
                                }
                                obj.CASUAL.AMOUNT = objOTTrans.NORMAL_AMT;
                                obj.CASUAL.AMOUNT1 = objOTTrans.MEAL_ALW;
                                obj.CASUAL.AMOUNT2 = objOTTrans.SHIFT_ALW;
                                obj.CASUAL.AMOUNT3 = objOTTrans.TPT_ALW;
                                obj.CASUAL.AMOUNT4 = objOTTrans.MISC_ALW;
                                obj.CASUAL.AMOUNT5 = 0.0;
                                obj.CASUAL.ALLOW_CODE1 = string.Empty;
                                obj.CASUAL.ALLOW_CODE2 = string.Empty;
                                obj.CASUAL.ALLOW_CODE3 = string.Empty;
                                obj.CASUAL.ALLOW_CODE4 = string.Empty;
                                obj.CASUAL.ALLOW_CODE5 = string.Empty;

                                if (obj.CASUAL.AMOUNT1 != 0.0)
                                {
                                    obj.CASUAL.ALLOW_CODE1 = casualallowance.Allow1;
                                }
                                if (obj.CASUAL.AMOUNT2 != 0.0)
                                {
                                    obj.CASUAL.ALLOW_CODE2 = casualallowance.Allow2;
                                }
                                if (obj.CASUAL.AMOUNT3 != 0.0)
                                {
                                    obj.CASUAL.ALLOW_CODE3 = casualallowance.Allow3;
                                }
                                if (obj.CASUAL.AMOUNT4 != 0.0)
                                {
                                    obj.CASUAL.ALLOW_CODE4 = casualallowance.Allow4;
                                }
                                if (objOTTrans.OTHER_ALW != 0.0)
                                {
                                    obj.CASUAL.AMOUNT5 = objOTTrans.OTHER_ALW;
                                    if (obj.CASUAL.AMOUNT5 != 0.0)
                                        obj.CASUAL.ALLOW_CODE5 = casualallowance.Allow5;
                                }

                                // The total also adds OTAMOUNT. Continuing the overtime example,
                                // NORMAL_AMT 96 with no allowances gives 96 + 36 = 132.
                                obj.CASUAL.TOTAL_AMOUNT = (((obj.CASUAL.AMOUNT + obj.CASUAL.AMOUNT1) + obj.CASUAL.AMOUNT2) + obj.CASUAL.AMOUNT3) + obj.CASUAL.AMOUNT4 + obj.CASUAL.AMOUNT5 + obj.CASUAL.OTAMOUNT;
                                obj.CASUAL.VOUCHER = "EVOUCHER";

                                // Here the company code comes from each source row rather than
                                // from the request. A blank value leaves COMPANYCODE as set by an
                                // earlier row or by the caller.
                                if (sCompCode != string.Empty)
                                {
                                    obj.CASUAL.COMPANYCODE = sCompCode;
                                }

                                casualdal.Insert(obj.CASUAL, dbConn);

                                // The imported message is added only after the insert returns, so
                                // a row whose insert throws is never listed as imported.
                                strimported += "Employee# " + otentry.No + " imported!\r\n";

                                obj.PAYPERIOD = obj.PERIOD;
                                obj.PAYCYCLE = obj.CYCLE;
                                obj.EMP_NO = otentry.No;
                                obj.ID = obj.CASUAL.ID;
                                transdal.UpdatePayByID(obj, dbConn);
                            }
                            }
                        }
                        else
                        {
                            // This section collects employees with no matching employee row, as
                            // well as those whose lookup returned null.
                            strskipped += "Employee# " + otentry.No + " skipped!\r\n";
                        }
                    }
                    else
                    {
                        strskipped += "Employee# " + otentry.No + " skipped!\r\n";
                    }
                }

                // Sections are appended in a fixed order, each with its header only when it has
                // entries: semi-month, pay type, employees not found, contract, normal, casual,
                // then imported.
                if (strskippedsemimonth != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped semimonth\r\n============\r\n");
                    obj.STRINGBUILDER.Append(strskippedsemimonth);
                }

                if (strskippededsemimonth1 != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped PAY_TYPE=D1W OR PAY_TYPE=HRW\r\n===============================\r\n");
                    obj.STRINGBUILDER.Append(strskippededsemimonth1);
                }

                if (strskipped != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strskipped);
                }

                if (strskippedcontract != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped contract employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strskippedcontract);
                }
                if (strskippednormal != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped normal employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strskippednormal);
                }
                if (strskippedcasual != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nSkipped casual employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strskippedcasual);
                }

                if (strimported != string.Empty)
                {
                    obj.STRINGBUILDER.Append("\r\nImported employee(s)\r\n====================\r\n");
                    obj.STRINGBUILDER.Append(strimported);
                }

                // This commit also makes the deleted records and any new BAT codes permanent. A
                // caller-owned transaction is left open for the caller to commit.
                if (bTransNewConnection)
                {
                    dbConn.TransCommit();
                }

                return obj.STRINGBUILDER;
            }
            catch (Exception ex)
            {
                // Rolling back here discards the grouped log's effects in the database. The text
                // already appended to obj.STRINGBUILDER stays with the caller's object, and only
                // the exception message is passed on.
                if (bTransNewConnection)
                {
                    dbConn.TransRollback();
                }
                throw new Exception(ex.Message);
            }
            finally
            {
                casualdal = null;

                if (bTransNewConnection)
                {
                    dbConn.CloseConnection();
                    dbConn = null;
                }
            }
        }

        #endregion
    }
}
