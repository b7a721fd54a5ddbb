/*
 * Imports a worker timesheet spreadsheet for one payroll period and cycle, then turns the stored
 * hours into payroll entries. RunDirectImport reads a DataSet whose first table holds day-block
 * columns and checks the header dates and numeric cells. It records a master row per employee, new
 * ones as N and existing ones as U, and bulk-copies per-day detail rows into
 * WorkersPayImportDetails. ProcessWorkerPayroll later sums one employee's details into overtime
 * and basic totals, writes them to TABLE_REF and marks the master T. Each method runs all its
 * writes in one transaction begun at its start, and GetWdDate parses the dd/MM/yyyy header dates
 * for the import.
 */
using System;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using EpayrollServiceLibrary;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class PDetailBAL : BaseBAL, IPDetailBAL
    {
        /// <summary>
        /// Validates and stores one uploaded sheet for Period (yyyyMM) and Cycle, returning a
        /// summary text. It takes three passes over the sheet: header dates, then master rows, then
        /// a validation of every day cell, and finally a write of the detail rows. Any validation
        /// failure rolls back and returns an error text instead of throwing.
        /// </summary>
        public String RunDirectImport(DataSet ds, string QueryAll, string FileName, string Period, string Cycle, AccessToken accesstoken)
        {
            DbToken konek = MiscBAL.initsqlserverDbToken(accesstoken);
            String ErrorMsgdup = "";
            String ErrorMsg = "";
            String ErrorMsg2 = "";
            String ErrorDate = "";
            String ErrorTransfer = "";
            String ErrorNotExist = string.Empty;
            String ErrEmpNo = string.Empty;
            // Rows at indexes 0 to 3 are header rows and row index 3 carries the day dates.
            // Employee rows start at index 4, with the employee number in column F2.
            DataTable dt = ds.Tables[0];
            try
            {

                DataTable dtEm = new DataTable();

                this.zo = new DbConnect();
                this.zo.OpenConnection(konek);
                this.zo.TransBegin();

                // dtEm is filled only when QueryAll is non-blank and the sheet has rows; otherwise
                // it stays an empty table, which also disables the restore rule for U days further
                // down.
                if (QueryAll.Trim() != string.Empty)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        EmployeeDAL dao = new EmployeeDAL();
                        Query q = new Query();
                        q.WageQuery = QueryAll;

                        // The rows returned here form the set of employees this import may touch;
                        // each sheet employee is looked up in it by EMP_NO.
                        dtEm = dao.LoadHideWageEmployee(q, this.zo);
                    }
                }

                WorkerPayrollImportDAL dal = new WorkerPayrollImportDAL();

                // Window example for Period 202403: DSD and OT_SD are 23/02/2024, SD is
                // 01/03/2024, ED is 31/03/2024 and OT_ED is 22/03/2024. A Period that is not six
                // digits in yyyyMM form makes ParseExact throw, which the outer catch rolls back.
                DateTime LastDay = DateTime.ParseExact(Period + "23", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                DateTime DSD = LastDay.AddMonths(-1);//PHDEDUCTION start date
                DateTime SD = DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                LastDay = DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                LastDay = LastDay.AddMonths(1);
                DateTime ED = LastDay.AddDays(-1);
                LastDay = DateTime.ParseExact(Period + "23", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                DateTime OT_SD = LastDay.AddMonths(-1);//PHAUTRX start date
                DateTime OT_ED = LastDay.AddDays(-1);//PHAUTRX END date

                WorkerPayroll wp = new WorkerPayroll();
                wp.FileName = FileName;
                wp.UserID = accesstoken.User.UserID;
                wp.Period.Value = Period;
                wp.Cycle.Code = Cycle;
                wp.UploadDate = DateTime.Now;

                // The upload header is inserted before any validation. Every early return rolls it
                // back, so it persists only when the import commits.
                int id = dal.InsertWorkerPayroll(wp, this.zo);

                WorkerPayrollMaster wpm = new WorkerPayrollMaster();
                wpm.Period.Value = Period;
                wpm.Cycle.Code = Cycle;
                wpm.query = QueryAll;


                // Snapshot of masters already stored for this period and cycle, read before any
                // master is written, so it decides between update (U) and insert (N) below.
                DataTable OldData = dal.GetWokerPayrollMasterByPeriodAndCycle(wpm, this.zo);

                // Each day occupies four columns from F13 on: its date sits in row index 3 of the
                // first column. Employee rows hold normal hours in that same column and three
                // overtime values in the next three. Block h starts at F(13+4h), so 40 blocks span
                // F13 to F172; missing columns are skipped.
                int empWdIdx = 13;
                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime date;
                    // Header check: every day column that exists must carry a parsable date, and
                    // all failures are collected in ErrorMsg2 so they are reported together.
                    for (int h = 0; h < 40; h++)
                    {
                        if (h > 0)
                        {
                            empWdIdx = empWdIdx + 4;
                        }
                        if (!dt.Columns.Contains("F" + empWdIdx))
                        {
                            continue;
                        }

                        String wd = dt.Rows[3]["F" + empWdIdx].ToString();

                        date = new DateTime();
                        try
                        {
                            date = this.GetWdDate(wd);

                            // GetWdDate returns default(DateTime) for blank text, so a blank
                            // header in an existing column counts as an invalid date here.
                            if (date == new DateTime())
                            {
                                ErrorMsg2 += "invalid date found in Column (F" + empWdIdx + ") : " + wd + "\r\n";
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                            // A parse exception is recorded the same way and the loop continues to
                            // the next column.
                            ErrorMsg2 += "invalid date found in Column (F" + empWdIdx + ") : " + wd + "\r\n";
                        }


                    }
                }

                int erow = 0;
                DataTable dtDetail = new DataTable();

                // Employee rows are processed only when all header dates parsed; otherwise no
                // master is written and the date errors cause a rollback further down.
                if (ErrorMsg2.Trim() == string.Empty)
                {


                    foreach (DataRow dr in dt.Rows)
                    {
                        // Skips the four header rows at indexes 0 to 3.
                        if (erow < 4)
                        {
                            erow++;
                            continue;
                        }

                        WorkerPayrollMaster payMaster = new WorkerPayrollMaster();
                        if (dr["F2"].ToString().Trim() == string.Empty)
                        {
                            continue;
                        }

                        empWdIdx = 13;

                        // The date of the first day block is read for every row but only checked
                        // while erow is 4.
                        String wd = dt.Rows[3]["F" + empWdIdx].ToString();

                        // Only the first date column F13 is compared with DSD. erow is incremented
                        // only at the end of the body, so rows skipped by a continue leave it at 4
                        // and the check runs again on the next row.
                        if (erow == 4)
                        {
                            DateTime date = new DateTime();
                            try
                            {
                                date = this.GetWdDate(wd);

                                if (date == new DateTime())
                                {
                                    ErrorMsg2 += "invalid date found in Column (F" + empWdIdx + ") : " + wd + "\r\n";
                                    continue;
                                }
                            }
                            catch (Exception)
                            {
                                ErrorMsg2 += "invalid date found in Column (F" + empWdIdx + ") : " + wd + "\r\n";
                                continue;
                            }
                            // For Period 202403 the sheet must start on 23/02/2024; any other
                            // start rolls back, including the upload header, and returns a
                            // message.
                            if (erow == 4 && date != DSD)
                            {
                                this.zo.TransRollback();
                                return "Invalid start date [ " + date.ToShortDateString() + " ] for payroll period " + Period + ".\r\nPlease re-upload again with the correct value.\r\n-----------------------------------------------------\r\n";
                            }
                        }

                        payMaster.EmpNo = dr["F2"].ToString();

                        if (QueryAll.Trim() != string.Empty)
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {


                                // The filter compares the trimmed employee number with EMP_NO as
                                // text. Unmatched employees are listed in ErrorNotExist and get no
                                // master row, but the import continues and can still commit.
                                DataRow[] ff = dtEm.Select("EMP_NO='" + payMaster.EmpNo.Trim() + "'");

                                if (ff == null || ff.Count() == 0)
                                {
                                    ErrorNotExist += "Employee Number: " + payMaster.EmpNo.Trim() + " not found in selected query or user access query.\r\n";
                                    continue;
                                }

                            }
                        }
                        DataRow[] foundSameRow = OldData.Select("EMP_NO='" + payMaster.EmpNo.Trim() + "'");

                        // An employee who already has a master for this period and cycle is marked
                        // U and updated; otherwise a new master is inserted as N.
                        if (foundSameRow != null && foundSameRow.Length > 0)
                        {
                            payMaster.ImportStatus = "U";
                            payMaster.Period.Value = Period;
                            payMaster.Cycle.Code = Cycle;
                            payMaster.LastUpdateDate = DateTime.Now;
                            dal.UpdateWorkerPayrollMaster(payMaster, this.zo);
                        }
                        else
                        {
                            payMaster.Period.Value = Period;
                            payMaster.Cycle.Code = Cycle;
                            payMaster.PayPeriod = "";
                            payMaster.PayCycle = "";
                            payMaster.LastUpdateDate = DateTime.Now;
                            payMaster.ImportStatus = "N";
                            // Only new masters are linked to this upload's WorkerPayroll id;
                            // updated masters are not given it.
                            payMaster.Worker_Payroll_ID = id;

                            dal.InsertWorkerPayrollMaster(payMaster, this.zo);
                        }




                        erow++;
                    }

                    // Reloaded so the masters inserted above, with their AUTOID and IMPORT_STATUS,
                    // take part in both passes that follow.
                    OldData = dal.GetWokerPayrollMasterByPeriodAndCycle(wpm, this.zo);
                    dtDetail = this.CreateWorkerPayrollDetails();

                    // Validation pass: nothing is written here. It only collects non-numeric cells
                    // in ErrorMsg and date problems in ErrorMsg2, so the whole upload can be
                    // refused before any detail is replaced. Masters with no sheet row are
                    // skipped, which leaves masters from earlier uploads untouched.
                    for (int ii = 0; ii < OldData.Rows.Count; ii++)
                    {
                        dtDetail.Rows.Clear();
                        empWdIdx = 13;

                        int empHrIdx = 13;
                        int empOT1Idx = 14;
                        int empOT2Idx = 15;
                        int empOT3Idx = 16;


                        String EmpNo = OldData.Rows[ii]["EMP_NO"].ToString().Trim();
                        // The sheet row is found by exact text match of F2 with the trimmed stored
                        // employee number; only the first match is read.
                        DataRow[] foundSameRow = dt.Select("F2='" + EmpNo + "'");

                        if (foundSameRow == null || foundSameRow.Length == 0)
                        {
                            continue;
                        }

                        wpm = new WorkerPayrollMaster();

                        wpm.EmpNo = EmpNo;
                        wpm.Period.Value = Period;
                        wpm.Cycle.Code = Cycle;

                        for (int h = 0; h < 40; h++)
                        {
                            if (h > 0)
                            {
                                empWdIdx = empWdIdx + 4;
                                empHrIdx = empHrIdx + 4;
                                // After the first block the hour column moves on by four and the
                                // three overtime columns follow it. For example, h = 1 reads hours
                                // from F17 and overtime from F18, F19 and F20.
                                empOT1Idx = empHrIdx + 1;
                                empOT2Idx = empOT1Idx + 1;
                                empOT3Idx = empOT2Idx + 1;
                            }

                            if (!dt.Columns.Contains("F" + empWdIdx))
                            {
                                continue;
                            }

                            String wd = dt.Rows[3]["F" + empWdIdx].ToString();
                            // Columns with a blank header date are ignored in this pass, unlike
                            // the header check above.
                            if (wd == string.Empty) continue;
                            DateTime d = this.GetWdDate(wd);
                            DateTime d1 = DateTime.ParseExact(d.Year.ToString() + d.Month.ToString().PadLeft(2, '0') + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            d1 = d1.AddMonths(1);
                            DateTime DMD = d1.AddDays(-1);
                            if (DMD.Day < d.Day)
                            {
                                if (!ErrorMsg2.Contains("invalid date found : " + wd + "\r\n")) ErrorMsg2 += "invalid date found : " + wd + "\r\n";
                            }
                            // Only days from OT_SD to ED are checked; for Period 202403 that is
                            // 23/02/2024 to 31/03/2024.
                            if (d < OT_SD || d > ED)
                            {
                                continue;
                            }

                            String hr1, ot1, ot2, ot3;
                            hr1 = foundSameRow[0]["F" + empHrIdx].ToString();
                            ot1 = foundSameRow[0]["F" + empOT1Idx].ToString();
                            ot2 = foundSameRow[0]["F" + empOT2Idx].ToString();
                            ot3 = foundSameRow[0]["F" + empOT3Idx].ToString();

                            decimal mm;
                            // Blank cells are allowed and later count as zero. Any other text that
                            // decimal.TryParse rejects adds a date,employee line, once per bad
                            // cell.
                            if (!decimal.TryParse(hr1, out mm) && hr1.Trim() != string.Empty) ErrorMsg += d.ToShortDateString() + "," + EmpNo + "\r\n";
                            if (!decimal.TryParse(ot1, out mm) && ot1.Trim() != string.Empty) ErrorMsg += d.ToShortDateString() + "," + EmpNo + "\r\n";
                            if (!decimal.TryParse(ot2, out mm) && ot2.Trim() != string.Empty) ErrorMsg += d.ToShortDateString() + "," + EmpNo + "\r\n";
                            if (!decimal.TryParse(ot3, out mm) && ot3.Trim() != string.Empty) ErrorMsg += d.ToShortDateString() + "," + EmpNo + "\r\n";
                        }
                    }

                }
                // Numeric errors are reported ahead of date errors. Either one rolls back the
                // header and master writes and returns the message, so no detail rows change.
                if (ErrorMsg != string.Empty)
                {
                    ErrorDate = "The data content in the file is found with other than ingeter values.\r\nPlease re-upload again with the correct value.\r\n-------------------------------------------\r\n" + ErrorMsg;
                    this.zo.TransRollback();
                    return ErrorDate;
                }

                if (ErrorMsg2 != string.Empty)
                {
                    ErrorDate = "The data content in the is found with Invalid Date.\r\nPlease re-upload again with the correct value.\r\n----------------------------------------------\r\n" + ErrorMsg2;
                    this.zo.TransRollback();
                    return ErrorDate;
                }


                // Write pass: for each master with a sheet row, rebuild its day rows in dtDetail,
                // merge in kept stored rows, replace the stored details and bulk-copy the result.
                for (int ii = 0; ii < OldData.Rows.Count; ii++)
                {
                    dtDetail.Rows.Clear();
                    empWdIdx = 13;

                    int empHrIdx = 13;
                    int empOT1Idx = 14;
                    int empOT2Idx = 15;
                    int empOT3Idx = 16;


                    String ImportStatus = OldData.Rows[ii]["IMPORT_STATUS"].ToString().Trim();
                    // AUTOID is the master key used to read, delete and write this master's
                    // details.
                    int OldAutoid = Convert.ToInt32(OldData.Rows[ii]["AUTOID"]);

                    String EmpNo = OldData.Rows[ii]["EMP_NO"].ToString().Trim();
                    DataRow[] foundSameRow = dt.Select("F2='" + EmpNo + "'");

                    if (foundSameRow == null || foundSameRow.Length == 0)
                    {
                        continue;
                    }

                    wpm = new WorkerPayrollMaster();
                    wpm.EmpNo = EmpNo;
                    wpm.Period.Value = Period;
                    wpm.Cycle.Code = Cycle;

                    // Read before DeleteDetailsByMasterID below, so the stored values for this
                    // master are still available to the keep-old rules.
                    DataTable dtOld = dal.GetDetailsByMasterID(OldAutoid, this.zo);
                    for (int h = 0; h < 40; h++)
                    {
                        decimal hr1 = 0M;
                        decimal ot1 = 0M;
                        decimal ot2 = 0M;
                        decimal ot3 = 0M;



                        if (h > 0)
                        {
                            empWdIdx = empWdIdx + 4;
                            empHrIdx = empHrIdx + 4;
                            empOT1Idx = empHrIdx + 1;
                            empOT2Idx = empOT1Idx + 1;
                            empOT3Idx = empOT2Idx + 1;
                        }

                        if (!dt.Columns.Contains("F" + empWdIdx))
                        {
                            continue;
                        }
                        DataRow newR = dtDetail.NewRow();
                        String wd = dt.Rows[3]["F" + empWdIdx].ToString();
                        // An empty header yields the default DateTime, which falls before OT_SD
                        // and is skipped by the next check.
                        DateTime d = this.GetWdDate(wd);

                        if (d < OT_SD || d > ED)
                        {
                            continue;
                        }

                        if (wd != null || wd.ToString() != string.Empty)
                        {
                            newR["WORK_DATE"] = d;
                        }

                        // A day counts as empty only when all four of its cells are blank.
                        bool empty = true;

                        if (foundSameRow[0]["F" + empHrIdx].ToString().Trim() != string.Empty) empty = false;
                        if (foundSameRow[0]["F" + empOT1Idx].ToString().Trim() != string.Empty) empty = false;
                        if (foundSameRow[0]["F" + empOT2Idx].ToString().Trim() != string.Empty) empty = false;
                        if (foundSameRow[0]["F" + empOT3Idx].ToString().Trim() != string.Empty) empty = false;


                        // For a U master, a blank day keeps the stored values for that WORK_DATE
                        // when one exists and is listed as Skip update; a blank day with no stored
                        // match stays at zero. Every other case, whether the day has data or the
                        // master has no stored details, is listed as a duplicate, because the new
                        // values replace what was stored.
                        if (ImportStatus == "U")
                        {
                            if (empty && dtOld.Rows.Count > 0)
                            {
                                DataRow[] foundDetail = dtOld.Select("WORK_DATE='" + d.ToString("yyyy-MM-dd") + "'");
                                if (foundDetail != null && foundDetail.Count() > 0)
                                {


                                    ErrorMsgdup += "Skip update:" + d.ToShortDateString() + "," + EmpNo + "\r\n";
                                    hr1 = Convert.ToDecimal(foundDetail[0]["NORMAL_HOUR"]);
                                    ot1 = Convert.ToDecimal(foundDetail[0]["OT1_0"]);
                                    ot2 = Convert.ToDecimal(foundDetail[0]["OT1_5"]);
                                    ot3 = Convert.ToDecimal(foundDetail[0]["OT2_0"]);
                                }
                            }
                            else ErrorMsgdup += d.ToShortDateString() + "," + EmpNo + "\r\n";
                        }


                        // A new master (N) gets no row for a blank day, whereas a blank day of a U
                        // master still produces a row.
                        if (ImportStatus == "N" & empty)
                        {
                            continue;
                        }

                        // The cells already passed the TryParse check in the validation pass, so
                        // Convert.ToDecimal works on numeric text here; blank cells become 0.
                        if (!empty)
                        {
                            hr1 = foundSameRow[0]["F" + empHrIdx].ToString().Trim() == string.Empty ? 0M : Convert.ToDecimal(foundSameRow[0]["F" + empHrIdx]);
                            ot1 = foundSameRow[0]["F" + empOT1Idx].ToString().Trim() == string.Empty ? 0M : Convert.ToDecimal(foundSameRow[0]["F" + empOT1Idx]);
                            ot2 = foundSameRow[0]["F" + empOT2Idx].ToString().Trim() == string.Empty ? 0M : Convert.ToDecimal(foundSameRow[0]["F" + empOT2Idx]);
                            ot3 = foundSameRow[0]["F" + empOT3Idx].ToString().Trim() == string.Empty ? 0M : Convert.ToDecimal(foundSameRow[0]["F" + empOT3Idx]);
                        }


                        newR["MASTER_ID"] = Convert.ToInt32(OldData.Rows[ii]["AUTOID"]);

                        // Normal hours count only inside the period month (SD to ED), and overtime
                        // only from OT_SD to OT_ED. For Period 202403, 25/02/2024 keeps overtime
                        // but loses hours, 10/03/2024 keeps both, and 28/03/2024 keeps hours but
                        // loses overtime.
                        if (d < SD || d > ED) hr1 = 0;

                        if (d < OT_SD || d > OT_ED)
                        {
                            ot1 = 0;
                            ot2 = 0;
                            ot3 = 0;
                        }


                        // When a U day had data but every value ended up zero, and dtEm was
                        // loaded, the stored values for that date are put back and the day is
                        // listed as Skip update.
                        if (ImportStatus == "U" && !empty)
                        {
                            if (hr1 == 0 && ot1 == 0 && ot2 == 0 && ot3 == 0 && dtEm.Rows.Count > 0)
                            {
                                DataRow[] foundDetail = dtOld.Select("WORK_DATE='" + d.ToString("yyyy-MM-dd") + "'");
                                if (foundDetail != null && foundDetail.Count() > 0)
                                {


                                    ErrorMsgdup += "Skip update:" + d.ToShortDateString() + "," + EmpNo + "\r\n";
                                    hr1 = Convert.ToDecimal(foundDetail[0]["NORMAL_HOUR"]);
                                    ot1 = Convert.ToDecimal(foundDetail[0]["OT1_0"]);
                                    ot2 = Convert.ToDecimal(foundDetail[0]["OT1_5"]);
                                    ot3 = Convert.ToDecimal(foundDetail[0]["OT2_0"]);
                                }
                            }
                        }

                        newR["NORMAL_HOUR"] = hr1;
                        newR["OT1_0"] = ot1;
                        newR["OT1_5"] = ot2;
                        newR["OT2_0"] = ot3;
                        newR["LAST_UPDATE_DATE"] = DateTime.Now;
                        newR["LAST_UPDATE_BY"] = accesstoken.User.UserID;

                        dtDetail.Rows.Add(newR);

                    }

                    // Stored rows of a U master inside OT_SD to ED for which the sheet produced no
                    // row are copied into dtDetail, so the delete below does not lose them. A row
                    // already built from the sheet for that date takes precedence over the stored
                    // one.
                    if (ImportStatus == "U")
                    {
                        if (dtOld != null && dtOld.Rows.Count > 0)
                        {
                            for (int w = 0; w < dtOld.Rows.Count; w++)
                            {
                                DateTime d = Convert.ToDateTime(dtOld.Rows[w]["WORK_DATE"]);
                                if (d < OT_SD || d > ED)
                                {
                                    continue;
                                }
                                DataRow[] foundDetail = dtDetail.Select("WORK_DATE='" + d.ToString() + "'");
                                if (foundDetail == null || foundDetail.Count() == 0)
                                {
                                    DataRow newR = dtDetail.NewRow();
                                    newR["WORK_DATE"] = dtOld.Rows[w]["WORK_DATE"];
                                    newR["MASTER_ID"] = dtOld.Rows[w]["MASTER_ID"];
                                    newR["NORMAL_HOUR"] = dtOld.Rows[w]["NORMAL_HOUR"];
                                    newR["OT1_0"] = dtOld.Rows[w]["OT1_0"];
                                    newR["OT1_5"] = dtOld.Rows[w]["OT1_5"];
                                    newR["OT2_0"] = dtOld.Rows[w]["OT2_0"];
                                    newR["LAST_UPDATE_DATE"] = DateTime.Now;
                                    newR["LAST_UPDATE_BY"] = accesstoken.User.UserID;

                                    dtDetail.Rows.Add(newR);
                                }
                            }

                        }
                        // Stored details outside OT_SD to ED were not copied above, so this delete
                        // removes them along with the rest before the bulk copy re-inserts
                        // dtDetail.
                        dal.DeleteDetailsByMasterID(OldAutoid, this.zo);
                    }
                    dtOld = null;
                    // Only new (N) masters are named in the returned summary.
                    if (ImportStatus == "N") ErrEmpNo += "Employee Number: " + EmpNo + "\r\n";


                    // When no row was built, for example for a new employee whose days were all
                    // blank, the master is removed through DeleteWorkerPayrollMasterByEmpNo with
                    // the employee, period and cycle set on wpm.
                    if (dtDetail != null && dtDetail.Rows.Count > 0)
                    {
                        // The bulk copy uses the connection and transaction exposed on this.zo, so
                        // a later rollback also discards these rows. Columns are mapped by
                        // identical names, so every dtDetail column must exist in
                        // WorkersPayImportDetails.
                        using (var bulkCopy = new System.Data.SqlClient.SqlBulkCopy((System.Data.SqlClient.SqlConnection)this.zo.dbConn, System.Data.SqlClient.SqlBulkCopyOptions.KeepIdentity | System.Data.SqlClient.SqlBulkCopyOptions.FireTriggers, (System.Data.SqlClient.SqlTransaction)this.zo.dbTrans))
                        {
                            bulkCopy.DestinationTableName = "WorkersPayImportDetails";
                            foreach (DataColumn col in dtDetail.Columns)
                                bulkCopy.ColumnMappings.Add(col.ToString(), col.ToString());

                            bulkCopy.WriteToServer(dtDetail);
                            bulkCopy.Close();
                        }
                    }
                    else
                    {
                        dal.DeleteWorkerPayrollMasterByEmpNo(wpm, this.zo);
                    }
                }

                // Summary order: new employees first, then duplicates and skipped updates, then
                // employees missing from the access query.
                if (ErrEmpNo != string.Empty) ErrEmpNo = "Upload new records:\r\n----------------------------\r\n" + ErrEmpNo + "\r\n==================\r\n";
                if (ErrorMsgdup != string.Empty) ErrorMsgdup = "Duplicate records from last Update:\r\n----------------------------------\r\n" + ErrorMsgdup;
                if (ErrorTransfer != string.Empty) ErrorMsgdup += "Some of employee(s) already transfer to Table Ref. Please check.\r\n" + ErrorTransfer + "\r\n==========================\r\n";
                if (ErrorNotExist != string.Empty) ErrorMsgdup += "Some of employee(s) not exist.Upload not successful.\r\n---------------------------------\r\n" + ErrorNotExist;

                // Commits the header, masters, deletes and bulk-copied details together.
                this.zo.TransCommit();
            }
            catch (Exception ex)
            {
                // Any exception, including a bad Period or an unparsable cell, rolls back every
                // write of this call and is rethrown to the caller.
                this.zo.TransRollback();
                throw ex;
            }

            // An empty string means the import committed with nothing to report.
            return ErrEmpNo+ErrorMsgdup;
        }

        /// <summary>
        /// Parses a header date written as dd/MM/yyyy and returns default(DateTime) for an empty
        /// string, which callers treat as invalid or out of range. If ParseExact fails and the text
        /// is ten characters long, the parts are cut out by position and rebuilt as yyyy-MM-dd, so
        /// 05/03/2024 becomes 2024-03-05; a failure there is rethrown. Text of any other length
        /// that ParseExact rejects also returns the default value.
        /// </summary>
        private DateTime GetWdDate(String wd)
        {
            DateTime d = new DateTime();
            bool t = false;
            if (wd != string.Empty && wd.Length > 0)
            {
                try
                {
                    // The '/' in the format matches the current culture's date separator, and the
                    // result is formatted as yyyy/MM/dd and converted back with
                    // Convert.ToDateTime.
                    d = Convert.ToDateTime(DateTime.ParseExact(wd, "dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy/MM/dd"));
                    t = true;
                }
                catch (Exception)
                {
                    t = false;
                }
            }

            // Fallback for ten-character text that ParseExact rejected; the characters at
            // positions 2 and 5 are not checked.
            if (!t && wd.Length == 10)
            {
                try
                {
                    d = Convert.ToDateTime(wd.Substring(6, 4) + "-" + wd.Substring(3, 2) + "-" + wd.Substring(0, 2));
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return d;
        }

        /// <summary>
        /// Transfers one employee's imported details for a period and cycle into TABLE_REF as
        /// overtime and BASIC entries and marks the master T. Exceptions inside the try are rolled
        /// back and returned as text in the StringBuilder, together with zero-hour warnings and the
        /// success list.
        /// </summary>
        public StringBuilder ProcessWorkerPayroll(string EmpNo, string Period, string Cycle, AccessToken accesstoken)
        {
            DbToken konek = MiscBAL.initsqlserverDbToken(accesstoken);
            StringBuilder sb = new StringBuilder();
            string ErrorMsg = string.Empty;
            string ErrorMsg2 = string.Empty;
            string ErrorMsg3 = string.Empty;
            // Used when the DEFAULT rounding profile gives no CODE6 value.
            int RoundingMethod = 2;

            try
            {
                this.zo = new DbConnect();
                this.zo.OpenConnection(konek);
                this.zo.TransBegin();

                WorkerPayrollImportDAL dal = new WorkerPayrollImportDAL();
                EmployeeDAL e = new EmployeeDAL();
                PayparaDayRateDAL pmdao = new PayparaDayRateDAL();
                PayPara1DAL p = new PayPara1DAL();

                WorkerPayrollMaster pc = new WorkerPayrollMaster();
                pc.Period.Value = Period;
                pc.Cycle.Code = Cycle;
                pc.EmpNo = EmpNo;
                // Window example for Period 202403: sd is 01/03/2024, ED is 31/03/2024, OT_ST is
                // 23/02/2024, OT_ED is 29/02/2024 and CED is 22/03/2024. Overtime is thus split at
                // the month boundary into a prior-month part and a current-month part up to the
                // 22nd.
                DateTime sd = DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                DateTime ED, OT_ST, OT_ED, CED;


                DateTime LastDay = DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                LastDay = LastDay.AddMonths(1);
                ED = LastDay.AddDays(-1);

                LastDay = DateTime.ParseExact(Period + "23", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                OT_ST = LastDay.AddMonths(-1);

                LastDay = DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                OT_ED = LastDay.AddDays(-1);

                LastDay = DateTime.ParseExact(Period + "23", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                CED = LastDay.AddDays(-1);

                DataTable dtInfo = dal.GetWokerPayrollMasterByEmpNoAndPeriodAndCycle(pc, this.zo);

                DataTable dtRu = p.GetRoundingByProfileCode("DEFAULT", this.zo);
                // Existing TABLE_REF rows for this employee, period and cycle are removed first,
                // so running the transfer again replaces entries instead of adding to them; the
                // delete is undone if the transaction rolls back.
                dal.DeleteTableRefByEmpNoAndPeriod(EmpNo, Period, Cycle, this.zo);


                // ef supplies the column layout for the rows built below and is filled and emptied
                // once per master row.
                DataTable ef = dal.GetEmpTyTableRefForMapping(this.zo);
                if (dtRu != null && dtRu.Rows.Count > 0)
                {
                    // A non-blank CODE6 of the DEFAULT profile overrides the default method and is
                    // passed to FltRound.
                    if (dtRu.Rows[0]["CODE6"].ToString().Trim() != string.Empty) RoundingMethod = Convert.ToInt32(dtRu.Rows[0]["CODE6"]);
                }

                if (dtInfo != null && dtInfo.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtInfo.Rows)
                    {
                        // One success line is added per master row; it is discarded if any
                        // exception is caught.
                        ErrorMsg2 += "Employee Number: " + EmpNo + "\r\n";

                        int AutoId = Convert.ToInt32(dr["AUTOID"]);
                        decimal workHour2 = 0;

                        Computation ppdr = new Computation();
                        // The pay type comes from the first master row, and the daily hours come
                        // from the DEFAULT profile's rate for that type; if no rate row is found,
                        // workHour2 stays 0.
                        ppdr.PAY_TYPE = dtInfo.Rows[0]["PAY_TYPE"].ToString().Trim();
                        ppdr.PROFILECODE = "DEFAULT";

                        DataTable ww = pmdao.LoadDataByProfileCodeAndDayDesc(ppdr, this.zo);
                        if (ww != null && ww.Rows.Count > 0)
                        {
                            workHour2 = Convert.ToDecimal(ww.Rows[0]["DAILY_HOUR"]);
                        }

                        // The warning is recorded and processing goes on. Overtime is still
                        // written, but positive normal hours would then be divided by zero, which
                        // throws and rolls back the whole transfer.
                        if (workHour2 == 0) ErrorMsg3 += "Working Hour value is zero. Please check. Pay Type [" + ppdr.PAY_TYPE + ", Employee Number: " + EmpNo + "]";

                        DataTable dtInfo2 = dal.GetDetailsByMasterID(AutoId, this.zo);

                        decimal hr1 = 0;
                        decimal ot1 = 0;
                        decimal ot2 = 0;
                        decimal ot3 = 0;
                        decimal ot4 = 0;
                        decimal ot5 = 0;

                        decimal normalHour = 0;

                        WorkerPayrollMaster newWorkerPayrollMaster;

                        if (dtInfo2 != null && dtInfo2.Rows.Count > 0)
                        {
                            foreach (DataRow dr2 in dtInfo2.Rows)
                            {
                                // Overtime dated OT_ST to OT_ED feeds the L totals (hr1, ot1 and
                                // ot2 from OT1_0, OT1_5 and OT2_0), and overtime dated sd to CED
                                // feeds the C totals (ot3, ot4 and ot5). A date in neither range
                                // adds no overtime.
                                if (Convert.ToDateTime(dr2["WORK_DATE"]) >= OT_ST && Convert.ToDateTime(dr2["WORK_DATE"]) <= OT_ED)
                                {
                                    hr1 += Convert.ToDecimal(dr2["OT1_0"]);
                                    ot1 += Convert.ToDecimal(dr2["OT1_5"]);
                                    ot2 += Convert.ToDecimal(dr2["OT2_0"]);
                                }
                                else if (Convert.ToDateTime(dr2["WORK_DATE"]) >= sd && Convert.ToDateTime(dr2["WORK_DATE"]) <= CED)
                                {
                                    ot3 += Convert.ToDecimal(dr2["OT1_0"]);
                                    ot4 += Convert.ToDecimal(dr2["OT1_5"]);
                                    ot5 += Convert.ToDecimal(dr2["OT2_0"]);
                                }

                                // Normal hours are summed over the whole period month,
                                // independently of the overtime split.
                                if (Convert.ToDateTime(dr2["WORK_DATE"]) >= sd && Convert.ToDateTime(dr2["WORK_DATE"]) <= ED)
                                {
                                    normalHour += Convert.ToDecimal(dr2["NORMAL_HOUR"]);
                                }
                            }

                            if (normalHour > 0)
                            {
                                // Hours are converted to days: 176 hours with an 8-hour day gives
                                // 22. The result is rounded to three decimals with banker's
                                // rounding before FltRound applies the configured method.
                                normalHour = normalHour / workHour2;
                                normalHour = FltRound(Convert.ToDecimal(Math.Round(normalHour, 3, MidpointRounding.ToEven)), RoundingMethod);
                            }
                        }

                        // Builds up to seven TABLE_REF rows: indexes 0 to 5 carry the overtime
                        // totals as frequencies with RATE 0, and index 6 is BASIC with the day
                        // count. A total of zero skips its row, because continue bypasses
                        // Rows.Add.
                        for (int i = 0; i < 7; i++)
                        {
                            DataRow newRow = ef.NewRow();

                            newRow["USERID"] = accesstoken.User.UserID;
                            newRow["TABLE_NAME"] = "P_HTRX";
                            newRow["PERIOD"] = Period;
                            newRow["CYCLE"] = Cycle;
                            newRow["EMP_NO"] = EmpNo;
                            newRow["DOCNAME"] = "Transfer from Worker Payroll Import";
                            newRow["CURR_CODE"] = "SGD";
                            newRow["VALUE_EE"] = 0;
                            newRow["RATETYPE"] = "DR";

                            if (i < 6)
                            {
                                if (i == 0)
                                {
                                    newRow["RATE"] = 0;
                                    newRow["FIELD"] = "OT1.0L";
                                    newRow["FREQUENCY"] = Convert.ToDouble(hr1);
                                    newRow["TEMPTYPE"] = "OT";
                                    if (hr1 == 0) continue;
                                }
                                if (i == 1)
                                {
                                    newRow["RATE"] = 0;
                                    newRow["FIELD"] = "OT1.5L";
                                    newRow["FREQUENCY"] = Convert.ToDouble(ot1);
                                    newRow["TEMPTYPE"] = "OT";
                                    if (ot1 == 0) continue;
                                }
                                if (i == 2)
                                {
                                    newRow["RATE"] = 0;
                                    newRow["FIELD"] = "OT2.0L";
                                    newRow["FREQUENCY"] = Convert.ToDouble(ot2);
                                    newRow["TEMPTYPE"] = "OT";
                                    if (ot2 == 0) continue;
                                }
                                if (i == 3)
                                {
                                    newRow["RATE"] = 0;
                                    newRow["FIELD"] = "OT1.0C";
                                    newRow["FREQUENCY"] = Convert.ToDouble(ot3);
                                    newRow["TEMPTYPE"] = "OT";
                                    if (ot3 == 0) continue;
                                }
                                if (i == 4)
                                {
                                    newRow["RATE"] = 0;
                                    newRow["FIELD"] = "OT1.5C";
                                    newRow["FREQUENCY"] = Convert.ToDouble(ot4);
                                    newRow["TEMPTYPE"] = "OT";
                                    if (ot4 == 0) continue;
                                }
                                if (i == 5)
                                {
                                    newRow["RATE"] = 0;
                                    newRow["FIELD"] = "OT2.0C";
                                    newRow["FREQUENCY"] = Convert.ToDouble(ot5);
                                    newRow["TEMPTYPE"] = "OT";
                                    if (ot5 == 0) continue;
                                }
                            }
                            else
                            {
                                // RATE is not set on the BASIC row, unlike the overtime rows.
                                newRow["FIELD"] = "BASIC";
                                newRow["FREQUENCY"] = Convert.ToDouble(normalHour);
                                newRow["TEMPTYPE"] = "ALLOWANCE";
                                if (normalHour == 0) continue;
                            }

                            ef.Rows.Add(newRow);
                        }

                        // Written in the same transaction as the delete above. ef is cleared
                        // afterwards so a further master row starts from an empty table.
                        if (ef != null && ef.Rows.Count > 0)
                        {
                            using (var bulkCopy = new System.Data.SqlClient.SqlBulkCopy((System.Data.SqlClient.SqlConnection)this.zo.dbConn, System.Data.SqlClient.SqlBulkCopyOptions.KeepIdentity | System.Data.SqlClient.SqlBulkCopyOptions.FireTriggers, (System.Data.SqlClient.SqlTransaction)this.zo.dbTrans))
                            {
                                bulkCopy.DestinationTableName = "TABLE_REF";
                                foreach (DataColumn col in ef.Columns)
                                    bulkCopy.ColumnMappings.Add(col.ToString(), col.ToString());

                                bulkCopy.WriteToServer(ef);
                                bulkCopy.Close();

                                ef.Rows.Clear();
                            }
                        }

                        newWorkerPayrollMaster = new WorkerPayrollMaster();
                        newWorkerPayrollMaster.LastUpdateDate = DateTime.Now;
                        newWorkerPayrollMaster.Period.Value = Period;
                        newWorkerPayrollMaster.Cycle.Code = Cycle;
                        newWorkerPayrollMaster.EmpNo = EmpNo;
                        // T marks the master as transferred; UpdateWorkerPayrollMaster is given
                        // the employee, period and cycle together with this status.
                        newWorkerPayrollMaster.ImportStatus = "T";

                        dal.UpdateWorkerPayrollMaster(newWorkerPayrollMaster, this.zo);
                    }
                }

                this.zo.TransCommit();
            }
            catch (Exception ex)
            {
                // The exception message becomes the error text, and every delete, insert and
                // update of this call is rolled back.
                ErrorMsg += ex.Message;
                this.zo.TransRollback();
            }

            if (ErrorMsg != string.Empty)
            {
                sb.Append("Error found: " + ErrorMsg);
                // The success list is dropped when an error occurred, since nothing was committed.
                ErrorMsg2 = string.Empty;
            }

            if (ErrorMsg3 != string.Empty)
                sb.Append("Working Hour Zero found: " + ErrorMsg3);

            if (ErrorMsg2 != string.Empty)
                sb.Append("Transfer to table ref success: " + ErrorMsg2);

            // The builder holds, in order, any error, any zero-hour warning and, only when there
            // was no error, the employees transferred; it is empty when no master row was found.
            return sb;
        }

    }
}
