/*
 * Handles bonus-due and sunset-package work in the payroll business layer. It loads, deletes and
 * pays out bonus-due records, builds one bonus-due record's header with its period-by-period pay
 * history, writes audit rows, steps through employee numbers and maintains sunset-package records.
 * Every method works through the shared dbConn field: when it is null, the method opens a
 * connection from the access token, so a caller that already holds a connection can chain several
 * of these calls on it. When FilterBy.IsNextAWSUpdate is "T", reads, writes and audit table names
 * switch from BonusDueDAL and BONUS_DUE to BonusDueAWSDAL and BONUS_AWS. Audit helpers run after
 * the data change, on the same connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using DbToken = Lorrerex.DbUtil.DbToken;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        #region BONUS DUE

        /// <summary>
        /// Returns a DataSet with exactly one table of bonus-due amounts; the Period argument is
        /// not read. The source is the AWS or the regular DAL, chosen by IsNextAWSUpdate, and the
        /// by-department query is used unless Department is "ALL".
        /// </summary>
        public DataSet GetBonusDueAmount(string Period, FilterBy filter, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BonusDueDAL dal = new BonusDueDAL();
            DataSet d = new DataSet();
            var objAWS = new BonusDueAWSDAL();
            // Set only when this call opens the connection, so that finally closes only what this
            // method opened and leaves a caller's shared connection open.
            bool isclosedb = false;
            try
            {
                if (this.dbConn == null)
                {
                    isclosedb = true;
                    OpenDB(dbToken);
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                }
                // Covers the case where the caller supplied the connection, so the encryption flag
                // always follows the current token.
                if (this.dbConn != null)
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                DataTable t = new DataTable();
                if (filter.Department == "ALL")
                {
                    if (filter.IsNextAWSUpdate == "T")
                        t = objAWS.LoadBonusDueAmount(filter, this.dbConn, false);
                    else
                        t = dal.LoadBonusDueAmount(filter, this.dbConn, false);
                    // Only when EmploymentType equals this exact two-code value joined by "','" is
                    // a second load, with the last argument true, merged in. DataTable.Merge
                    // appends the second result's rows, or combines rows that share a primary key
                    // if the table defines one.
                    if (filter.EmploymentType == "HRRT\',\'HRCO")
                    {
                        if (filter.IsNextAWSUpdate == "T")
                            t.Merge(objAWS.LoadBonusDueAmount(filter, this.dbConn, true));
                        else
                            t.Merge(dal.LoadBonusDueAmount(filter, this.dbConn, true));
                    }
                }
                else
                {
                    if (filter.IsNextAWSUpdate == "T")
                        t = objAWS.LoadBonusDueAmountByDepartment(filter, this.dbConn, false);
                    else
                        t = dal.LoadBonusDueAmountByDepartment(filter, this.dbConn, false);
                    if (filter.EmploymentType == "HRRT\',\'HRCO")
                    {
                        if (filter.IsNextAWSUpdate == "T")
                            t.Merge(objAWS.LoadBonusDueAmountByDepartment(filter, this.dbConn, true));
                        else
                            t.Merge(dal.LoadBonusDueAmountByDepartment(filter, this.dbConn, true));
                    }
                }
                // The table is added even when it has no rows, so callers can always read
                // Tables[0].
                d.Tables.Add(t);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isclosedb)
                {
                    CloseDB();
                }
            }
            return d;
        }

        /// <summary>
        /// Deletes every AutoID in the filter through the AWS or the regular DAL. When IsPayment is
        /// "T", it resets AWS dates from the rows each delete returns, then writes one DELETE audit
        /// pair for the whole call.
        /// </summary>
        public void DeleteBonusDue(FilterBy filter, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BonusDueDAL dal = new BonusDueDAL();
            var objAWS = new BonusDueAWSDAL();
            bool isclosedb = false;
            try
            {
                if (this.dbConn == null)
                {
                    isclosedb = true;
                    OpenDB(dbToken);
                }
                // Becomes true only if the loop runs at least once, so an empty AutoID list
                // deletes nothing and writes no audit.
                bool isgenerate = false;
                for (int i = 0; i < filter.AutoID.Count; i++)
                {
                    DataTable dt = new DataTable();
                    isgenerate = true;
                    if (filter.IsNextAWSUpdate == "T")
                        dt = objAWS.DeleteByAutoID(filter.AutoID[i], this.dbConn);
                    else
                        dt = dal.DeleteByAutoID(filter.AutoID[i], this.dbConn);
                    // ResetAwsDate always goes through the regular DAL, whichever DAL did the
                    // delete, and only when the delete returned rows.
                    if (filter.IsPayment == "T")
                    {
                        if (dt != null && dt.Rows.Count > 0)
                            dal.ResetAwsDate(dt, this.dbConn);
                    }
                }
                if (isgenerate)
                {
                    // dbConn is open at this point, so the audit helper reuses it and does not
                    // start or commit a transaction of its own.
                    AuditBonusDueGenerateClear(false, accesstoken, filter, dbToken);
                }
            }
            catch (Exception ex)
            {
                // Only a connection this method opened is rolled back here; a caller-owned
                // connection is left for the caller to handle.
                if (isclosedb)
                {
                    this.dbConn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dal = null;
                if (isclosedb)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Loads one bonus-due record by ID (table 0) and its pay history over a period window
        /// (table 1). Missing period/cycle slots are filled with zero amounts, and for HR the
        /// history is trimmed. It also mutates the passed FilterBy: EmpNo, Period.Value,
        /// FromPeriod, ToPeriod and IsBonusCode are overwritten, and the caller sees those values
        /// afterwards.
        /// </summary>
        public DataSet GetBonusDueDetailsByID(FilterBy obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BonusDueDAL dal = new BonusDueDAL();
            var objAWS = new BonusDueAWSDAL();
            PHtrxDAL empDALCD = new PHtrxDAL();
            DataSet d = new DataSet();
            bool isclosedb = false;
            // Four codes already joined by "','", spliced into the bonus code lists below.
            string strNPLCode = "NPL Day-C\',\'NPL Day-L\',\'NPL Day-N\',\'NPL Day-O";
            try
            {
                if (this.dbConn == null)
                {
                    isclosedb = true;
                    OpenDB(dbToken);
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (this.dbConn != null)
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                DataTable t = new DataTable();
                DataTable tCD = new DataTable();
                DateTime tempPeriod; tempPeriod = new DateTime();
                DataTable dtPBTrx = new DataTable();
                if (obj.IsNextAWSUpdate == "T")
                    t = objAWS.LoadBonusDueDetailByID(obj.ID, this.dbConn);
                else
                    t = dal.LoadBonusDueDetailByID(obj.ID, this.dbConn);
                // The PB column is added with default 0 before any lookup, so every header row
                // carries PB even when no performance bonus is found.
                DataColumn dcPBAmt = new DataColumn("PB", typeof(decimal));
                dcPBAmt.DefaultValue = 0;
                t.Columns.Add(dcPBAmt);
                if (t != null && t.Rows.Count > 0)
                {

                    // Read from the first row only, and must fit in a 16-bit integer. It is passed
                    // to the history load and later compared with 24 in the HR trimming.
                    int iPaidAWSMonth = Convert.ToInt16(t.Rows[0]["WORK_PAID_PERIOD"]);
                    obj.EmpNo = t.Rows[0]["EMP_NO"].ToString();
                    obj.Period.Value = t.Rows[0]["PERIOD"].ToString();

                    // Window start example: Period "202406" gives 2024-06-01; for IC, minus 6
                    // months gives FromPeriod "202312"; for other types, minus 11 months gives
                    // "202307". ToPeriod stays "202406".
                    if (obj.EmploymentType == "IC")
                    {
                        tempPeriod = DateTime.ParseExact((obj.Period.Value + "01"), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)
                        .AddMonths(-6);
                    }
                    else
                    {
                        tempPeriod = DateTime.ParseExact((obj.Period.Value + "01"), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)
                        .AddMonths(-11);
                    }

                    obj.FromPeriod = tempPeriod.Year.ToString() + tempPeriod.Month.ToString().PadLeft(2, '0');
                    obj.ToPeriod = obj.Period.Value;
                    // HR monthly cycles reach one more month back, so "202307" becomes "202306".
                    if (obj.EmploymentType == "HR" && obj.Period.sCycle == "M")
                    {
                        tempPeriod = DateTime.ParseExact((obj.FromPeriod + "01"), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-1);
                        obj.FromPeriod = tempPeriod.Year.ToString() + tempPeriod.Month.ToString().PadLeft(2, '0');
                    }

                    AllowanceDAL aalDAL = new AllowanceDAL();
                    // Allowance codes are looked up by the period's year. ML employees skip
                    // RETBONUS, and the rest are joined with a trailing "','".
                    DataTable dtBonusAllow = aalDAL.GetIsBonusAllowance(obj.Period.Year, this.dbConn);
                    string strBonusAllow = string.Empty;
                    if (dtBonusAllow != null && dtBonusAllow.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtBonusAllow.Rows.Count; i++)
                        {
                            if (!(obj.EmploymentType == "ML" && dtBonusAllow.Rows[i]["ALLOW_CODE"].ToString().Trim() == "RETBONUS"))
                                strBonusAllow = strBonusAllow + dtBonusAllow.Rows[i]["ALLOW_CODE"].ToString().Trim() + "\',\'";
                        }
                        // Removes the final three-character separator; codes A and B give
                        // "A','B','" and then "A','B".
                        if (strBonusAllow.Length > 0)
                            strBonusAllow = strBonusAllow.Substring(0, strBonusAllow.Length - 3);
                    }
                    // ME, SE and ML use the longer code list that includes the NPL codes, and also
                    // get a performance-bonus amount per employee.
                    if ((obj.EmploymentType == "ME" || obj.EmploymentType == "SE") || obj.EmploymentType == "ML")
                    {
                        // With no allowance codes the list ends at $DEDNPL; otherwise one more
                        // separator and the allowance codes are appended.
                        obj.IsBonusCode = strBonusAllow == string.Empty ? "BASIC\',\'LEAVEAMT\',\'20\',\'"+ strNPLCode + "\',\'NPL\',\'55\',\'56\',\'$DEDNPL" : "BASIC\',\'LEAVEAMT\',\'20\',\'" + strNPLCode + "\',\'NPL\',\'55\',\'56\',\'$DEDNPL\',\'" + strBonusAllow;
                        // ML replaces the list just built with one that also has code 14 after 20.
                        if (obj.EmploymentType == "ML")
                            obj.IsBonusCode = strBonusAllow == string.Empty ? "BASIC\',\'LEAVEAMT\',\'20\',\'14\',\'" + strNPLCode + "\',\'NPL\',\'55\',\'56\',\'$DEDNPL" : "BASIC\',\'LEAVEAMT\',\'20\',\'14\',\'" + strNPLCode + "\',\'NPL\',\'55\',\'56\',\'$DEDNPL\',\'" + strBonusAllow;

                        // LoadBonusDueDetailsMs reads obj.IsBonusCode, so the list must be set
                        // before this call; it is overwritten right after.
                        tCD = empDALCD.LoadBonusDueDetailsMs(obj, iPaidAWSMonth, this.dbConn);

                        /*Performance Bonus Amt ADD in Temp Table*/
                        obj.IsBonusCode = "BONU02";
                        // IsBonusCode now holds the single code BONU02, so only the history load
                        // above saw the full list.
                        dtPBTrx = dal.GetPerformanceBonus(obj, this.dbConn);
                        if (t != null && t.Rows.Count > 0)
                        {
                            // Keying on EMP_NO lets Rows.Find look employees up; setting the key
                            // throws if dtPBTrx holds the same EMP_NO twice.
                            dtPBTrx.PrimaryKey = new DataColumn[] { dtPBTrx.Columns["EMP_NO"] };
                            for (int a = 0; a < t.Rows.Count; a++)
                            {

                                // Only the header side is trimmed, so a padded EMP_NO in dtPBTrx
                                // would not match.
                                object[] FindValues = { t.Rows[a]["EMP_NO"].ToString().Trim() };
                                DataRow dr = dtPBTrx.Rows.Find(FindValues);
                                if (dr != null)
                                {
                                    // Header rows with no match keep the PB default of 0.
                                    t.Rows[a]["PB"] = dr["AMT_EE"];
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other employment types use a shorter list; code 14 is added only when
                        // there are no allowance codes.
                        obj.IsBonusCode = strBonusAllow == string.Empty ? "BASIC\',\'20\',\'LEAVEAMT\',\'14" : "BASIC\',\'20\',\'LEAVEAMT\',\'" + strBonusAllow; ;
                        tCD = empDALCD.LoadBonusDueDetails(obj, iPaidAWSMonth, this.dbConn);
                    }

                    if (tCD != null && tCD.Rows.Count > 0)
                    {
                        // Builds the expected PERIOD/CYCLE slots between FromPeriod and ToPeriod,
                        // for example 202307 through 202406, from their integer forms.
                        DataTable dt = PeriodInFromToPeriod(Convert.ToInt32(obj.FromPeriod), Convert.ToInt32(obj.ToPeriod));
                        // Gap filling runs only when the row counts differ; equal counts skip it
                        // even if the slot combinations differ.
                        if (tCD.Rows.Count != dt.Rows.Count)
                        {
                            // Composite key for Find; duplicate PERIOD/CYCLE pairs in tCD would
                            // make this assignment throw.
                            tCD.PrimaryKey = new DataColumn[] { tCD.Columns["PERIOD"], tCD.Columns["CYCLE"] };
                            foreach (DataRow drPeriod in dt.Rows)
                            {
                                string strperiod = drPeriod["PERIOD"].ToString().Trim();
                                string strcycle = drPeriod["CYCLE"].ToString().Trim();
                                object[] FindValues = { strperiod, strcycle };
                                DataRow dr = tCD.Rows.Find(FindValues);
                                if (dr == null)
                                {
                                    DataRow drAdd = tCD.NewRow();
                                    drAdd["PERIOD"] = strperiod;
                                    drAdd["CYCLE"] = strcycle;
                                    // A placeholder slot gets amount 0; its other columns keep
                                    // their defaults.
                                    drAdd["AMT_EE"] = 0;
                                    tCD.Rows.Add(drAdd);
                                }
                            }
                        }
                        // Sorting and copying through ToTable gives a table in period order, which
                        // the HR reverse scan below relies on.
                        tCD.DefaultView.Sort = "PERIOD ASC, CYCLE DESC";
                        tCD = tCD.DefaultView.ToTable();
                    }

                    // For HR, rows are dropped by period and cycle rules and by a cap on how many
                    // rows, counted from the newest, are kept.
                    if (obj.EmploymentType == "HR" && tCD != null && tCD.Rows.Count > 0)
                    {

                        int iMonthRecords = 0;
                        List<System.Data.DataRow> deleteataRow = new List<DataRow>();
                        int irowcount = tCD.Rows.Count;
                        // Walks from the last (newest) row backwards; iMonthRecords counts the
                        // rows visited, so the newest row is 1.
                        while (irowcount-- > 0)
                        {
                            int iPeriod = Convert.ToInt32(tCD.Rows[irowcount]["PERIOD"]);
                            string strCycle = tCD.Rows[irowcount]["CYCLE"].ToString();
                            double dAmt = Convert.ToDouble(tCD.Rows[irowcount]["AMT_EE"]);
                            iMonthRecords++;
                            if (iPeriod > Convert.ToInt32(obj.ToPeriod))
                            {
                                // Rows after ToPeriod are always dropped.
                                deleteataRow.Add(tCD.Rows[irowcount]);
                            }
                            else if (iPeriod == Convert.ToInt32(obj.ToPeriod) && obj.Period.sCycle != strCycle && obj.Period.sCycle == "M")
                            {
                                // At ToPeriod with a monthly cycle, rows whose CYCLE is not "M"
                                // are dropped.
                                deleteataRow.Add(tCD.Rows[irowcount]);
                            }
                            else if (iPeriod == Convert.ToInt32(obj.FromPeriod) && obj.Period.sCycle == strCycle && iPaidAWSMonth > 24)
                            {
                                // At FromPeriod, the row whose cycle matches is dropped when
                                // WORK_PAID_PERIOD exceeds 24.
                                deleteataRow.Add(tCD.Rows[irowcount]);
                            }
                            else if (iMonthRecords > 25)
                            {
                                iMonthRecords++;
                                // Any row beyond the 25th counted from the newest is dropped when
                                // no earlier rule matched.
                                deleteataRow.Add(tCD.Rows[irowcount]);
                            }
                        }

                        // Removal waits until the scan ends so the index-based loop is not
                        // disturbed; AcceptChanges then marks the remaining rows, including added
                        // placeholders, as unchanged.
                        if (deleteataRow.Count > 0)
                        {
                            foreach (DataRow row in deleteataRow)
                            {
                                tCD.Rows.Remove(row);
                            }
                            tCD.AcceptChanges();
                        }



                    }
                }
                // Re-sorts the final history for all types; when no record was found, tCD stays an
                // empty table with no columns.
                if (tCD != null && tCD.Rows.Count > 0)
                {
                    tCD.DefaultView.Sort = "PERIOD, CYCLE DESC";
                    tCD = tCD.DefaultView.ToTable();
                }

                // Fixed order: the header table is at index 0 and the history at index 1.
                d.Tables.Add(t);
                d.Tables.Add(tCD);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isclosedb)
                {
                    CloseDB();
                }
            }
            return d;
        }

 

        /// <summary>
        /// For each item with IS_PAYMENT "N", it creates the payroll entries through
        /// SelectAndInsertEmpPros with type "B", then marks the item paid in the AWS or the regular
        /// table. Other items are updated in place, in regular mode only. Everything runs in one
        /// transaction that is committed at the end or rolled back on any failure. The connection
        /// is not closed here.
        /// </summary>
        public void ProcessBonusDue(List<BonusDue> lstObj, FilterBy obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BonusDueDAL dal = new BonusDueDAL();
            TableRefDAL objRefDAL = new TableRefDAL();
            var objAWS = new BonusDueAWSDAL();
            try
            {
                if (this.dbConn == null)
                {
                    OpenDB(dbToken);
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                    // A transaction starts only when this call opened the connection, but the
                    // commit below runs on whatever connection dbConn holds, including a caller's.
                    this.dbConn.TransBegin();
                }
                if (this.dbConn != null)
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                bool isupdatebonusdue = false;
                for (int i = 0; i < lstObj.Count; i++)
                {
                    // The shared filter carries the current employee into SelectAndInsertEmpPros.
                    obj.EmpNo = lstObj[i].EMP_NO;
                    if (lstObj[i].IS_PAYMENT == "N")
                    {
                        SelectAndInsertEmpPros(obj, accesstoken, "B", this.dbConn, dbToken, lstObj[i].AWS_DATE, lstObj[i].NEXT_AWS_DATE);
                        if (obj.IsNextAWSUpdate == "T")
                        {
                            objAWS.UpdateIsPaymentByID(lstObj[i].AUTOID, this.dbConn);
                            // In AWS mode each paid item gets its own next-AWS-date audit pair.
                            InsertAuditNextAwsDate(lstObj[i], accesstoken, dbToken);
                        }
                        else
                            dal.UpdateIsPaymentByID(lstObj[i].AUTOID, this.dbConn);
                    }
                    else
                    {
                        // In AWS mode, items not marked "N" are skipped entirely.
                        if (obj.IsNextAWSUpdate != "T")
                        {
                            isupdatebonusdue = true;
                            dal.UpdateBonusDueByID(lstObj[i].AUTOID, lstObj[i].IS_PAYMENT, lstObj[i].BONUS_CODE, lstObj[i].BONUS_DUE_AMT, lstObj[i].PERIOD, lstObj[i].CYCLE, this.dbConn);
                        }


                    }

                }
                // One audit pair for the batch, built from the first item, and written only if at
                // least one update ran.
                if (isupdatebonusdue)
                    InsertAuditBonusTranfer(lstObj[0], accesstoken, dbToken);
                this.dbConn.TransCommit();
            }
            catch (Exception ex)
            {
                // A failure in any item rolls back the whole batch.
                this.dbConn.TransRollback();
                throw ex;
            }
            finally
            {
                // Only local references are cleared; the connection stays open in dbConn.
                objRefDAL = null;
                dal = null;
            }
        }

        /// <summary>
        /// Writes two audit rows, DEPARTMENT_CODE and EMPLOYMENT_TYPE, that share an operation of
        /// GENERATE or DELETE. The same Audit object is reused, and only FieldName and NewValue
        /// change between inserts.
        /// </summary>
        public void AuditBonusDueGenerateClear(bool IsGenerate, AccessToken accesstoken, FilterBy obj, DbToken dbToken)
        {
            // True only when this call opened the connection; commit, rollback and close then
            // apply only to that connection and transaction.
            bool IsCloseTransation = false;
            try
            {
                if (this.dbConn == null)
                {
                    IsCloseTransation = true;
                    OpenDB(dbToken);
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                    this.dbConn.TransBegin();
                }
                if (this.dbConn != null)
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL auditDAL = new AuditDAL();
                Audit auditData = new Audit();
                auditData.NewValue = obj.FixedAmount.ToString();
                // GENERATE uses the caller's CustomMessage; DELETE builds its own text, for
                // example Code "B01" gives "DELETE BONUS DUE (B01)".
                if (IsGenerate)
                {
                    auditData.Operation = "GENERATE";
                    auditData.Description = obj.CustomMessage;
                    auditData.TranStamp = DateTime.Now;
                    auditData.User.UserID = accesstoken.User.UserID;
                }
                else
                {
                   
                    auditData.Operation = "DELETE";
                    auditData.Description = "DELETE BONUS DUE" + " (" + obj.Code + ")";
                    auditData.TranStamp = DateTime.Now;
                    auditData.User.UserID = accesstoken.User.UserID;
                }
                auditData.Period.Value = obj.Period.Value;
                auditData.Cycle.Code = obj.Period.sCycle;
                // The audit table name follows the same AWS switch as the data methods.
                if (obj.IsNextAWSUpdate == "T")
                    auditData.TableName = "BONUS_AWS";
                else
                    auditData.TableName = "BONUS_DUE";
                auditData.FieldName = "DEPARTMENT_CODE";
                auditData.NewValue = obj.Department;
                auditDAL.Insert(auditData, this.dbConn);
                auditData.FieldName = "EMPLOYMENT_TYPE";
                auditData.NewValue = obj.EmploymentType;
                auditDAL.Insert(auditData, this.dbConn);
                if (IsCloseTransation)
                {
                    this.dbConn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (IsCloseTransation)
                {
                    this.dbConn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (IsCloseTransation)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes CODE and AMT audit rows for one BONUS_DUE item. If there is no connection it
        /// opens one and begins a transaction, but it commits nothing and leaves commit and close
        /// to the caller.
        /// </summary>
        public void InsertAuditBonusTranfer(BonusDue obj, AccessToken accesstoken, DbToken dbToken)
        {
            try
            {
                if (this.dbConn == null)
                {
                    OpenDB(dbToken);
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                    this.dbConn.TransBegin();
                }
                if (this.dbConn != null)
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL auditDAL = new AuditDAL();
                Audit auditData = new Audit();
                int transid = 0;
                // Only for one customized company value, a header row is created first;
                // UpdateAndReturnID fills transid by reference, linking the first detail row to
                // it.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    AuditMainHeader auditMain = new AuditMainHeader();
                    auditMain.EMP_NO = obj.EMP_NO;
                    auditMain.STATUS = 'P';
                    auditMain.REMARKS = "Create New Bonus Due";
                    auditDAL.UpdateAndReturnID(auditMain, ref transid, this.dbConn);
                    auditData.TransID = transid;
                }

                auditData.Operation = "INSERT";
                auditData.Description = "Bonus Due";
                auditData.TranStamp = DateTime.Now;
                auditData.User.UserID = accesstoken.User.UserID;
                auditData.Empno = obj.EMP_NO;
                auditData.Period.Value = obj.Period.Value;
                auditData.Cycle.Code = obj.Period.sCycle;
                auditData.TableName = "BONUS_DUE";
                auditData.FieldName = "CODE";
                auditData.NewValue = obj.BONUS_CODE;
                auditDAL.InsertWithEmpNo(auditData, this.dbConn);
                // Only the CODE row carries the header id; the AMT row is written with TransID 0.
                auditData.TransID = 0;
                auditData.TableName = "BONUS_DUE";
                auditData.FieldName = "AMT";
                auditData.NewValue = obj.BONUS_DUE_AMT.ToString();
                auditDAL.InsertWithEmpNo(auditData, this.dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same pattern for a next-AWS-date change: CODE and NEXT_AWS_DATE audit rows against
        /// BONUS_AWS, with an optional header row for the customized company.
        /// </summary>
        public void InsertAuditNextAwsDate(BonusDue obj, AccessToken accesstoken, DbToken dbToken)
        {
            try
            {
                if (this.dbConn == null)
                {
                    OpenDB(dbToken);
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                    this.dbConn.TransBegin();
                }
                if (this.dbConn != null)
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                AuditDAL auditDAL = new AuditDAL();
                Audit auditData = new Audit();
                int transid = 0;
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    AuditMainHeader auditMain = new AuditMainHeader();
                    auditMain.EMP_NO = obj.EMP_NO;
                    auditMain.STATUS = 'P';
                    auditMain.REMARKS = "Create Next AWS Bonus Due Date";
                    auditDAL.UpdateAndReturnID(auditMain, ref transid, this.dbConn);
                    auditData.TransID = transid;
                }

                auditData.Operation = "INSERT";
                auditData.Description = "Next AWS Date";
                auditData.TranStamp = DateTime.Now;
                auditData.User.UserID = accesstoken.User.UserID;
                auditData.Empno = obj.EMP_NO;
                auditData.Period.Value = obj.Period.Value;
                auditData.Cycle.Code = obj.Period.sCycle;
                auditData.TableName = "BONUS_AWS";
                auditData.FieldName = "CODE";
                auditData.NewValue = obj.BONUS_CODE;
                auditDAL.InsertWithEmpNo(auditData, this.dbConn);
                // As above, only the first detail row is linked to the header.
                auditData.TransID = 0;
                auditData.TableName = "BONUS_AWS";
                auditData.FieldName = "NEXT_AWS_DATE";
                auditData.NewValue = obj.NEXT_AWS_DATE.ToString();
                auditDAL.InsertWithEmpNo(auditData, this.dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        /// <summary>
        /// Picks a target employee from the navigation rows: N moves to the next and P to the
        /// previous value of the current EmpNo, F takes the first row and L the last. An empty
        /// direction with an empty EmpNo also takes the first row. The result is filled from the
        /// target's row, or returned empty if that row is missing. The connection is opened if
        /// needed but not closed here.
        /// </summary>
        public EmployeeAutoComplete GetNextPreviousEmpNo(EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            EmployeeDAL dal = new EmployeeDAL();
            EmployeeAutoComplete objempCom = new EmployeeAutoComplete();

            try
            {
                if (this.dbConn == null)
                {
                    OpenDB(dbToken);
                }

                dt = dal.GetPreviousAndNextRow(obj, this.dbConn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = null;
                    // Defaults to the current employee, so an unknown direction or a current EmpNo
                    // not found in the table returns the current employee's details.
                    string empno = obj.EmpNo;
                    if (obj.NevigateDirection == "N")
                    {
                        // Only the table side is trimmed before comparing with obj.EmpNo.
                        dr = dt.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == obj.EmpNo);

                        if (dr != null)
                        {
                            empno = dr["NEXTVALUE"].ToString().Trim();
                        }
                    }
                    if (obj.NevigateDirection == "P")
                    {
                        dr = dt.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == obj.EmpNo);

                        if (dr != null)
                        {
                            empno = dr["PREVIOUSVALUE"].ToString().Trim();
                        }
                    }
                    if (obj.NevigateDirection == "F")
                    {
                        dr = dt.Rows[0];

                        if (dr != null)
                        {
                            empno = dr["EMP_NO"].ToString().Trim();
                        }
                    }
                    if (obj.NevigateDirection == "L")
                    {
                        dr = dt.Rows[dt.Rows.Count - 1];

                        if (dr != null)
                        {
                            empno = dr["EMP_NO"].ToString().Trim();
                        }
                    }

                    // The first row is used only when both direction and EmpNo are empty; an empty
                    // direction with an EmpNo set stays on that employee.
                    if (obj.NevigateDirection == string.Empty && obj.EmpNo == string.Empty)
                    {
                        dr = dt.Rows[0];

                        if (dr != null)
                        {
                            empno = dr["EMP_NO"].ToString().Trim();
                        }
                    }

                    // The target's own row supplies every output field, including its
                    // PREVIOUSVALUE.
                    dr = dt.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == empno);
                    if (dr != null)
                    {
                        objempCom.EMP_NO = empno;
                        objempCom.PreviousValue = dr["PREVIOUSVALUE"].ToString().Trim();
                        objempCom.EMP_NAME = dr["EMP_NAME"].ToString().Trim(); ;
                        // SRNO is zero-based: ROWNO 1 gives 0.
                        objempCom.SRNO = Convert.ToInt32(dr["ROWNO"]) - 1;
                        // DBNull and empty text both produce an empty string here, so those rows
                        // get DateTime's default value instead of a parse error.
                        objempCom.TERMINATION_DATE = !string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dr["TERMINATION_DATE"]) : new DateTime();
                        objempCom.HIRED_DATE = !string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()) ? Convert.ToDateTime(dr["HIRED_DATE"]) : new DateTime();
                        objempCom.TERMINATION_STATUS = dr["TERMINATION_STATUS"].ToString().Trim();
                        objempCom.PAY_GROUP = dr["PAY_GROUP"].ToString().Trim();
                        // TotalCount is the number of navigation rows returned, not a database
                        // total.
                        objempCom.TotalCount = dt.Rows.Count;
                    }
                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
            return objempCom;

        }

        /// <summary>
        /// When IsCheck is "T" and a duplicate exists, it returns ERROR_MSG1 "duplicate" and writes
        /// nothing. Otherwise AUTOID 0 inserts and then audits, while any other AUTOID audits first
        /// and then updates by ID. The connection is closed in finally in every case, even one the
        /// caller opened.
        /// </summary>
        public ERROR_OBJ SaveSunSetPackage(Sunset obj, AccessToken accesstoken)
        {
            // Despite its name, this flag becomes true when a duplicate is found, and then it
            // blocks both the insert and the update.
            bool isValid = false;
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            SunsetPackageDAL sDAL = new SunsetPackageDAL();
            ERROR_OBJ objErr = new ERROR_OBJ();
            try
            {
                if (this.dbConn == null)
                {
                    OpenDB(dbToken);
                }
                if (obj.IsCheck == "T")
                {
                    if (sDAL.ChekDuplicate(obj, this.dbConn) > 0)
                    {
                        objErr.ERROR_MSG1 = "duplicate";
                        isValid = true;
                    }

                }
                if (obj.AUTOID == 0)
                {
                    if (!isValid)
                    {
                        sDAL.Insert(obj, this.dbConn);
                        InsertAuditSunset(obj, accesstoken, dbToken);
                    }

                }
                else
                {
                    if (!isValid)
                    {
                        UpdateAuditSunset(obj, accesstoken, dbToken);
                        sDAL.UpdateByID(obj, this.dbConn);
                    }

                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                this.CloseDB();
                sDAL = null;
            }
            return objErr;
        }

        /// <summary>
        /// Returns a single-table DataSet of sunset packages for the filter period's year, closing
        /// the connection only if this call opened it.
        /// </summary>
        public DataSet LoadAllSunSetPackage(FilterBy obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            SunsetPackageDAL dal = new SunsetPackageDAL();
            DataSet d = new DataSet();
            bool isclosedb = false;
            try
            {
                if (this.dbConn == null)
                {
                    isclosedb = true;
                    OpenDB(dbToken);
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (this.dbConn != null)
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                DataTable t = new DataTable();
                d.Tables.Add(dal.LoadWithDesc(obj.Period.Year, this.dbConn));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isclosedb)
                {
                    CloseDB();
                }
            }
            return d;
        }

        /// <summary>
        /// Deletes by AUTOID, then writes the delete audit; the connection is always closed
        /// afterwards.
        /// </summary>
        public void DeleteSunSetPackage(Sunset obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            SunsetPackageDAL sDAL = new SunsetPackageDAL();
            try
            {
                if (this.dbConn == null)
                {
                    OpenDB(dbToken);
                }
                sDAL.DeleteByAutoID(obj.AUTOID, this.dbConn);
                DeleteAuditSunset(obj, accesstoken, dbToken);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                sDAL = null;
                this.CloseDB();
            }

        }

        /// <summary>
        /// Generates sunset rows for a period. Candidate rows come from GenerateSunsetPackageData,
        /// employees already present for the period are removed, and each remaining employee is
        /// inserted with its WKS hours. One generate audit is then written for the batch.
        /// </summary>
        public void GenerateSunsetTransaction(Sunset obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            SunsetPackageTransDAL sDAL = new SunsetPackageTransDAL();
            DataSet d = new DataSet();
            bool isclosedb = false;
            try
            {
                if (this.dbConn == null)
                {
                    isclosedb = true;
                    OpenDB(dbToken);
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (this.dbConn != null)
                    this.dbConn.IsEncrypt = accesstoken.IsEncrypt;
                DataTable t = new DataTable();
                t = sDAL.GenerateSunsetPackageData(obj, this.dbConn);
                // Matches are collected first and removed after the loop, so the index-based scan
                // stays valid.
                List<System.Data.DataRow> deleteataRow = new List<DataRow>();
                DataTable tdraft = sDAL.GetByPeriod(obj, this.dbConn);
                if (t != null && t.Rows.Count > 0)
                {
                    if (tdraft != null && tdraft.Rows.Count > 0)
                    {
                        // Keying the existing period rows on EMP_NO enables Find; duplicate EMP_NO
                        // values would make this assignment throw.
                        tdraft.PrimaryKey = new DataColumn[] { tdraft.Columns["EMP_NO"] };
                        for (int i = 0; i < t.Rows.Count; i++)
                        {
                            string stremployee = t.Rows[i]["EMP_NO"].ToString().Trim();
                            object[] FindValues = { stremployee };
                            DataRow dr = tdraft.Rows.Find(FindValues);
                            if (dr != null)
                                deleteataRow.Add(t.Rows[i]);
                        }

                    }
                }
                if (deleteataRow.Count > 0)
                {
                    foreach (DataRow row in deleteataRow)
                    {
                        t.Rows.Remove(row);
                    }

                }
                tdraft.Dispose();
                // With nothing left to insert, it returns before any audit is written; finally
                // still closes an owned connection.
                if (t == null || t.Rows.Count == 0)
                    return;
                if (t != null && t.Rows.Count > 0)
                {
                    for (int i = 0; i < t.Rows.Count; i++)
                    {
                        Sunset objSet = new Sunset();
                        objSet.EMP_NO = t.Rows[i]["EMP_NO"].ToString();
                        objSet.WORK_HOURS = Convert.ToDecimal(t.Rows[i]["WKS"]);
                        // Rows go straight to the DAL insert, so SaveSunSetPackage's duplicate
                        // check and per-row audit do not apply; the filter above keeps
                        // already-present employees out.
                        objSet.IsCheck = "F";
                        objSet.Period.Value = obj.Period.Value;
                        sDAL.Insert(objSet, this.dbConn);
                    }
                    // One generate audit covers all inserted rows and reuses the open connection.
                    AuditSunsetGenerateClear(true, accesstoken, obj, dbToken);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sDAL = null;
                if (isclosedb)
                {
                    CloseDB();
                }
            }
        }

 


    }
}
