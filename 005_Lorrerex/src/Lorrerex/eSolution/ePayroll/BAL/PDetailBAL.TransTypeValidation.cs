/*
 * Validates payroll import rows and prepares them for writing to a payroll table. The two
 * transaction-type methods check the required columns and resolve each pay code through
 * GetTransType against overtime, rest-day, shift and allowance lookups. They then normalise RATE,
 * FREQUENCY and VALUE_EE for each type and record the type in TEMPTYPE.
 * ValidateAndSkipInvalidRecurring compares rows with each employee's recurring allowances, filling
 * some rows and removing others. RunDynamicLogicApi builds an empty table from the target table's
 * schema, flags or drops rows for unknown or terminated employees, and copies matching columns
 * across.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class PDetailBAL : BaseBAL, EpayrollServiceLibrary.IPDetailBAL
    {
        #region Private Class Method

        /// <summary>
        /// Returns accumulated error text, which is empty when every row passed. Column checks run
        /// first and return early. Next, each distinct EMP_NO/FIELD pair must resolve to a
        /// non-empty type. Rows are normalised and typed only if every code resolves, so one bad
        /// pay code leaves all rows untouched. isOverwriteRecurring lets allowance rows that carry
        /// only a frequency pass without an error.
        /// </summary>
        private string ValidateAndSetTransType(ref DataTable dt, string Year, bool IsCsvImport, string customizeCompany, DbConnect db, bool isOverwriteRecurring)
        {
            string sError = string.Empty;
            int i = 0;
            PayparaOverTimeDAL payparaOverTimeDAL = new PayparaOverTimeDAL();
            // Lookup tables are loaded once per call and reused for every GetTransType call below.
            // The rest-day lookup uses the literal profile code, while the other two use their
            // DAL's default-profile loaders.
            DataTable dtOT = payparaOverTimeDAL.LoadPayparaOverTimeByDefaultProfileCode(db);
            PayparaRestDayDAL payparaRestDayDAL = new PayparaRestDayDAL();
            DataTable dtRD = payparaRestDayDAL.LoadRestDayByProflieCode("DEFAULT", db);
            PayparaShiftDAL payparaShiftDAL = new PayparaShiftDAL();
            DataTable dtSH = payparaShiftDAL.LoadPayparaShiftByDefaultProfileCode(db);
            DataTable dt_Paycode = new DataTable();

            // Back-pay settings are loaded only for this customized company. Otherwise dt_Paycode
            // stays an empty table, and the mapping block below is skipped because its row count
            // is zero.
            if (customizeCompany == "NIPPON")
            {
                AllowanceDAL allowanceDAL = new AllowanceDAL();
                dt_Paycode = allowanceDAL.GetAllowanceBackPaySetting(db);
            }

            // For CSV imports these three columns are added before the counting block below, so
            // RATE and FREQUENCY already exist there and are not counted by i.
            if (IsCsvImport)
            {
                if (!dt.Columns.Contains("RATE"))
                {
                    dt.Columns.Add(new DataColumn("RATE", typeof(double)));
                    // Each added column's Caption holds a SQL type name. RunDynamicLogicApi copies
                    // source captions onto its target columns and treats a source column with no
                    // caption as a pay-code column.
                    dt.Columns["RATE"].Caption = "float";
                }

                if (!dt.Columns.Contains("FREQUENCY"))
                {
                    dt.Columns.Add(new DataColumn("FREQUENCY", typeof(double)));
                    dt.Columns["FREQUENCY"].Caption = "float";
                }

                if (!dt.Columns.Contains("TEMPTYPE"))
                {
                    dt.Columns.Add(new DataColumn("TEMPTYPE", typeof(string)));
                    dt.Columns["TEMPTYPE"].Caption = "nvarchar";
                }
            }

            AllowanceDAL threadAllowance = new AllowanceDAL();
            Lorrerex.eSolution.ePayroll.BO.Allowance thread = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            thread.Period.Year = Year;
            DataTable dtAllow = threadAllowance.GetTitleCaseDescByYear(thread, db);
            // Missing EMP_NO or FIELD is recorded, but column setup continues so that all column
            // errors are returned together at once.
            if (!dt.Columns.Contains("EMP_NO")) sError = "Must contain Employee Number (EMP_NO) column in import template.\r\n";
            if (!dt.Columns.Contains("FIELD")) sError += "Must contain Pay Code (FIELD) column in import template.\r\n";

            // i counts how many of VALUE_EE, RATE and FREQUENCY had to be added. An added column
            // starts as DBNull in every row, which the row loop later turns into 0.
            if (!dt.Columns.Contains("VALUE_EE"))
            {
                dt.Columns.Add(new DataColumn("VALUE_EE", typeof(double)));
                dt.Columns["VALUE_EE"].Caption = "float";
                i++;
            }

            if (!dt.Columns.Contains("RATE"))
            {
                dt.Columns.Add(new DataColumn("RATE", typeof(double)));
                dt.Columns["RATE"].Caption = "float";
                i++;
            }

            if (!dt.Columns.Contains("FREQUENCY"))
            {
                dt.Columns.Add(new DataColumn("FREQUENCY", typeof(double)));
                dt.Columns["FREQUENCY"].Caption = "float";
                i++;
            }

            if (!dt.Columns.Contains("TEMPTYPE"))
            {
                dt.Columns.Add(new DataColumn("TEMPTYPE", typeof(string)));
                dt.Columns["TEMPTYPE"].Caption = "nvarchar";
            }

            if (customizeCompany == "NIPPON")
            {
                if (!dt.Columns.Contains("LC"))
                {
                    dt.Columns.Add(new DataColumn("LC", typeof(string)));
                    dt.Columns["LC"].Caption = "nvarchar";
                }
                if (!dt.Columns.Contains("TCMAP"))
                {
                    dt.Columns.Add(new DataColumn("TCMAP", typeof(string)));
                    dt.Columns["TCMAP"].Caption = "nvarchar";
                }
                if (!dt.Columns.Contains("AO"))
                {
                    dt.Columns.Add(new DataColumn("AO", typeof(string)));
                    dt.Columns["AO"].Caption = "nvarchar";
                }
                if (!dt.Columns.Contains("ACTFROM"))
                {
                    dt.Columns.Add(new DataColumn("ACTFROM", typeof(string)));
                    dt.Columns["ACTFROM"].Caption = "nvarchar";
                }
            }

            // A count of three means the template supplied none of the amount columns.
            if (i == 3) sError += "Must contain either one of Rate, Frequency, Amount (Rate / Frequency / Value_EE) column in import template.\r\n";
            if (sError != string.Empty) return sError;

            // Checking distinct EMP_NO/FIELD pairs reports each unknown code once per employee
            // rather than once per row. An empty result from GetTransType marks the code as
            // invalid.
            DataTable dt_distinct = MiscBAL.DistinctColumns(dt, new List<string>() { "EMP_NO", "FIELD" }, null);
            foreach (DataRow dr in dt_distinct.Rows)
            {
                string emp_no = dr["EMP_NO"].ToString().Trim();
                string allowance_code = dr["FIELD"].ToString().Trim();
                string trans_type = GetTransType(allowance_code, dtOT, dtRD, dtSH, dtAllow);
                if (trans_type.Trim() == string.Empty) sError = sError + "Employee No: " + emp_no + " - Invalid Pay Code." + allowance_code + "\r\n";
            }

            //Next, Validate and assign TransType to each row
            if (sError == string.Empty)
            {
                foreach (DataRow thisRow in dt.Rows)
                {
                    string emp_no = thisRow["EMP_NO"].ToString().Trim();
                    string allowance_code = thisRow["FIELD"].ToString().Trim();
                    string trans_type = GetTransType(allowance_code, dtOT, dtRD, dtSH, dtAllow);

                    if (dt.Columns.Contains("VALUE_EE"))
                    {
                        string svalue_ee = thisRow["VALUE_EE"].ToString().Trim();
                        if (svalue_ee == string.Empty) thisRow["VALUE_EE"] = 0;
                    }

                    if (dt.Columns.Contains("RATE"))
                    {
                        string srate = thisRow["RATE"].ToString().Trim();
                        if (srate == string.Empty) thisRow["RATE"] = 0;
                    }


                    if (dt.Columns.Contains("FREQUENCY"))
                    {
                        string sfrequency = thisRow["FREQUENCY"].ToString().Trim();
                        if (sfrequency == string.Empty) thisRow["FREQUENCY"] = 0;
                    }


                    if (trans_type == "ALLOW")
                    {
                        // Codes starting with & or % are counted purely by frequency. Rate and
                        // amount are cleared, and a frequency above zero is required.
                        if (allowance_code.StartsWith("&") || allowance_code.StartsWith("%"))
                        {
                            thisRow["RATE"] = 0;
                            thisRow["VALUE_EE"] = 0;
                            if (Convert.ToDouble(thisRow["FREQUENCY"]) <= 0) sError = sError + "Employee No: " + emp_no + " - must have frequency. Pay Code: " + allowance_code + "\r\n";
                        }
                        else
                        {
                            double dRate = Convert.ToDouble(thisRow["RATE"]);
                            double dValue = Convert.ToDouble(thisRow["VALUE_EE"]);
                            double dFrequency = Convert.ToDouble(thisRow["FREQUENCY"]);

                            // With RATE 50, FREQUENCY 3 and a blank VALUE_EE, the third branch
                            // sets VALUE_EE to 150. A VALUE_EE of 200 wins over everything and
                            // clears rate and frequency. FREQUENCY 3 with no rate or amount is an
                            // error unless isOverwriteRecurring is set; in that case the row
                            // passes unchanged.
                            if (dFrequency > 0 && dRate == 0 && dValue == 0 && !isOverwriteRecurring) sError = sError + "Employee No: " + emp_no + " - must have amount or rate. Pay Code: " + allowance_code + "\r\n";
                            else if (dValue != 0)
                            {
                                thisRow["RATE"] = 0;
                                thisRow["FREQUENCY"] = 0;
                            }
                            else if (dFrequency > 0 && dRate > 0 && dValue == 0)
                            {
                                thisRow["RATE"] = dRate;
                                thisRow["FREQUENCY"] = dFrequency;
                                thisRow["VALUE_EE"] = dFrequency * dRate;
                            }
                        }
                    }
                    //nippon
                    if (trans_type == "ALLOW" && dt_Paycode != null && dt_Paycode.Rows.Count > 0 && customizeCompany == "NIPPON")
                    {
                        // The first setting whose ALLOWCODE matches the trimmed, upper-cased code
                        // supplies ACTFROM, LC, TCMAP and AO. When that setting's TRANSTYPE is
                        // SHIFT, RATE is replaced by its FACTOR. Codes with no setting keep those
                        // columns as they were.
                        DataRow[] dr = dt_Paycode.Select("ALLOWCODE = '" + allowance_code.Trim().ToUpper() + "'");
                        if (dr != null && dr.Length > 0)
                        {
                            thisRow["ACTFROM"] = dr[0]["TRANSTYPE"].ToString();
                            thisRow["LC"] = dr[0]["C_L_TYPE"].ToString();
                            thisRow["TCMAP"] = dr[0]["PAYCODE"].ToString();
                            thisRow["AO"] = dr[0]["ALLOW_DEDUCT"].ToString();

                            if (dr[0]["TRANSTYPE"].ToString() == "SHIFT")
                            {
                                thisRow["RATE"] = dr[0]["FACTOR"];
                            }
                        }
                    }//.end nippon

                    // Time-based types carry a unit count only. In CSV imports the count arrives
                    // in VALUE_EE and is moved to FREQUENCY before rate and value are cleared. For
                    // example, an OVERTIME row with VALUE_EE 4 ends with FREQUENCY 4, RATE 0 and
                    // VALUE_EE 0.
                    if (trans_type == "OVERTIME" || trans_type == "SHIFT" || trans_type == "NPL_DAY" || trans_type == "NPL_HOUR" || trans_type == "ABSENT" || trans_type == "RESTDAY")
                    {
                        if (IsCsvImport)
                        {
                            thisRow["FREQUENCY"] = thisRow["VALUE_EE"];
                        }
                        thisRow["RATE"] = 0;
                        thisRow["VALUE_EE"] = 0;
                        if (Convert.ToDouble(thisRow["FREQUENCY"]) <= 0) sError = sError + "Employee No: " + emp_no + " - must have frequency." + trans_type + " : Pay Code: " + allowance_code + "\r\n";
                    }
                    thisRow["TEMPTYPE"] = trans_type;
                }
                // Commits the edits so rows report Unchanged. It runs whenever the pay-code check
                // passed, even if per-row errors were added in the loop.
                dt.AcceptChanges();
            }
            return sError;
        }

        /// <summary>
        /// Handles CSV files with 'Employee No', 'Pay Item' and 'Unit' headers, renaming them to
        /// EMP_NO, FIELD and VALUE_EE. All three headers must exist, and RATE, FREQUENCY and
        /// TEMPTYPE must not: the indexer returns null for a missing name, and adding a duplicate
        /// name throws. There is no overwrite-recurring option, no customized mapping, and no
        /// frequency check for time-based types.
        /// </summary>
        private string ValidateAndSetTransTypeCsv(ref DataTable dt, string Year, DbConnect db)
        {
            dt.Columns["Employee No"].ColumnName = "EMP_NO";
            dt.Columns["Pay Item"].ColumnName = "FIELD";
            dt.Columns["Unit"].ColumnName = "VALUE_EE";
            dt.Columns.Add(new DataColumn("RATE", typeof(double)));
            dt.Columns["RATE"].Caption = "float";

            dt.Columns.Add(new DataColumn("FREQUENCY", typeof(double)));
            dt.Columns["FREQUENCY"].Caption = "float";
            dt.Columns.Add(new DataColumn("TEMPTYPE", typeof(string)));
            dt.Columns["TEMPTYPE"].Caption = "nvarchar";

            string sError = string.Empty;
            PayparaOverTimeDAL payparaOverTimeDAL = new PayparaOverTimeDAL();
            DataTable dtOT = payparaOverTimeDAL.LoadPayparaOverTimeByDefaultProfileCode(db);
            PayparaRestDayDAL payparaRestDayDAL = new PayparaRestDayDAL();
            DataTable dtRD = payparaRestDayDAL.LoadRestDayByProflieCode("DEFAULT", db);
            PayparaShiftDAL payparaShiftDAL = new PayparaShiftDAL();
            DataTable dtSH = payparaShiftDAL.LoadPayparaShiftByDefaultProfileCode(db);
            AllowanceDAL threadAllowance = new AllowanceDAL();
            Lorrerex.eSolution.ePayroll.BO.Allowance thread = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            thread.Period.Year = Year;
            DataTable dtAllow = threadAllowance.GetTitleCaseDescByYear(thread, db);
            DataTable dt_distinct = MiscBAL.DistinctColumns(dt, new List<string>() { "EMP_NO", "FIELD" }, null);
            foreach (DataRow dr in dt_distinct.Rows)
            {
                string emp_no = dr["EMP_NO"].ToString().Trim();
                string allowance_code = dr["FIELD"].ToString().Trim();
                string trans_type = GetTransType(allowance_code, dtOT, dtRD, dtSH, dtAllow);
                if (trans_type.Trim() == string.Empty) sError = sError + "Employee No: " + emp_no + " - Invalid Pay Code." + allowance_code + "\r\n";
            }

            //Next, Validate and assign TransType to each row
            if (sError == string.Empty)
            {
                foreach (DataRow thisRow in dt.Rows)
                {
                    string emp_no = thisRow["EMP_NO"].ToString().Trim();
                    string allowance_code = thisRow["FIELD"].ToString().Trim();
                    string trans_type = GetTransType(allowance_code, dtOT, dtRD, dtSH, dtAllow);

                    if (dt.Columns.Contains("VALUE_EE"))
                    {
                        string svalue_ee = thisRow["VALUE_EE"].ToString().Trim();
                        if (svalue_ee == string.Empty) thisRow["VALUE_EE"] = 0;
                    }

                    // RATE and FREQUENCY were just added, so here they are always DBNull and
                    // become 0. An allowance row therefore keeps only its Unit value: a Unit of
                    // 120 stays as VALUE_EE 120 with rate and frequency at 0.
                    if (dt.Columns.Contains("RATE"))
                    {
                        string srate = thisRow["RATE"].ToString().Trim();
                        if (srate == string.Empty) thisRow["RATE"] = 0;
                    }

                    if (dt.Columns.Contains("FREQUENCY"))
                    {
                        string sfrequency = thisRow["FREQUENCY"].ToString().Trim();
                        if (sfrequency == string.Empty) thisRow["FREQUENCY"] = 0;
                    }

                    if (trans_type == "ALLOW")
                    {
                        if (allowance_code.StartsWith("&") || allowance_code.StartsWith("%"))
                        {
                            thisRow["RATE"] = 0;
                            thisRow["VALUE_EE"] = 0;
                            if (Convert.ToDouble(thisRow["FREQUENCY"]) <= 0) sError = sError + "Employee No: " + emp_no + " - must have frequency. Pay Code: " + allowance_code + "\r\n";
                        }
                        else
                        {
                            double rate = Convert.ToDouble(thisRow["RATE"]);
                            double value = Convert.ToDouble(thisRow["VALUE_EE"]);
                            double frequency = Convert.ToDouble(thisRow["FREQUENCY"]);

                            if (frequency > 0 && rate == 0 && value == 0) sError = sError + "Employee No: " + emp_no + " - must have amount or rate. Pay Code: " + allowance_code + "\r\n";
                            else if (value != 0)
                            {
                                thisRow["RATE"] = 0;
                                thisRow["FREQUENCY"] = 0;
                            }
                            else if (frequency > 0 && rate > 0 && value == 0)
                            {
                                thisRow["RATE"] = rate;
                                thisRow["FREQUENCY"] = frequency;
                                thisRow["VALUE_EE"] = frequency * rate;
                            }
                        }
                    }
                    if (trans_type == "OVERTIME" || trans_type == "SHIFT" || trans_type == "NPL_DAY" || trans_type == "NPL_HOUR" || trans_type == "ABSENT" || trans_type == "RESTDAY")
                    {
                        // For time-based types the Unit is moved into FREQUENCY without a positive
                        // check, so a zero unit passes here.
                        thisRow["FREQUENCY"] = thisRow["VALUE_EE"];
                        thisRow["RATE"] = 0;
                        thisRow["VALUE_EE"] = 0;
                    }
                    thisRow["TEMPTYPE"] = trans_type;
                }
                dt.AcceptChanges();
            }
            return sError;
        }


        /// <summary>
        /// Applies each employee's recurring allowances from EMP_ALW to already-typed rows, removes
        /// rows that carry nothing usable, and appends a note for each skipped row to message.
        /// RATE, VALUE_EE and FREQUENCY must hold numbers, and dt must not already have a RowID
        /// column. Any exception is caught and returned as text; an empty return means success.
        /// </summary>
        private string ValidateAndSkipInvalidRecurring(ref DataTable dt, ref string message, DbConnect dbconn)
        {
            string errString = string.Empty;
            SQLDAL _sqlDAL = new SQLDAL();
            List<DataRow> skipRows = new List<DataRow>();
            try
            {
                if (!dt.Columns.Contains("MESSAGE"))
                {
                    dt.Columns.Add(new DataColumn("MESSAGE", typeof(string)));

                }
                // The char caption is set even when MESSAGE already existed.
                dt.Columns["MESSAGE"].Caption = "char";

                // RowID records each row's 1-based original position, so skip notes can cite the
                // input line after the rows are reordered.
                dt.Columns.Add("RowID", typeof(int));

                var rowid = 1;
                foreach (DataRow row in dt.Rows)
                {
                    row["RowID"] = rowid++;
                }

                // Ordering by EMP_NO groups each employee's rows together. The recurring query
                // below then runs once per employee instead of once per row.
                var orderedRow = dt.AsEnumerable().OrderBy(r => r.Field<string>("EMP_NO")).ToList();

                var empno = string.Empty;
                var dtRecurring = new DataTable();
                foreach (var row in orderedRow)
                {

                    var amount = Convert.ToDouble(row["RATE"]);
                    var total = Convert.ToDouble(row["VALUE_EE"]);
                    var qty = Convert.ToDouble(row["FREQUENCY"]);

                    // Rows with no rate, amount or quantity are skipped before any lookup is made.
                    if (amount == 0 && total == 0 && qty == 0)
                    {
                        message += "\r\n Skipped empty amount , rate and quantity for employee " + empno + " - line " + row["RowID"].ToString() + " \r\n";
                        skipRows.Add(row);
                        continue;
                    }


                    if (empno != row["EMP_NO"].ToString().Trim())
                    {
                        empno = row["EMP_NO"].ToString().Trim();

                        // Loads the employee's recurring allowances, newest first by ALLOWANCEID.
                        // Doubling quotes keeps the number inside a single SQL string literal.
                        var sqlRecurring = "SELECT IS_PCB, ALLOW_CODE, AMT FROM EMP_ALW WHERE EMP_NO = '" + empno.Replace("'", "''") + "' ORDER BY ALLOWANCEID DESC";

                        dtRecurring = _sqlDAL.GetDataWithSelectedSQLQuery(dbconn, sqlRecurring);

                    }
                    // The first match on the trimmed code is the newest recurring entry for this
                    // pay code.
                    var currentRecurring = dtRecurring.AsEnumerable().FirstOrDefault(r => r["ALLOW_CODE"].ToString().Trim() == row["FIELD"].ToString().Trim());

                    if (currentRecurring != null)
                    {
                        var ispcb = currentRecurring["IS_PCB"].ToString().Trim();
                        var recAmount = String.IsNullOrEmpty(currentRecurring["AMT"].ToString().Trim()) ? 0 : Convert.ToDouble(currentRecurring["AMT"]);

                        // Removing the matched entry means it applies to one import row only. A
                        // second row with the same code matches the next older entry, or falls to
                        // the standard-import rule below if none is left.
                        dtRecurring.Rows.Remove(currentRecurring);
                        dtRecurring.AcceptChanges();

                        // For IS_PCB "A", a row with no total and a missing quantity or amount is
                        // skipped. For "R", a quantity alone takes the recurring amount: an AMT of
                        // 100 with quantity 2 gives RATE 100 and VALUE_EE 200. A blank AMT counts
                        // as 0.
                        if (ispcb == "A" && total == 0 && (qty == 0 || amount == 0))
                        {
                            message += "\r\n Skipped row " + row["RowID"].ToString() + " - employee " + empno + " ";
                            skipRows.Add(row);
                            continue;
                        }
                        else if (ispcb == "R" && total == 0 && amount == 0 && qty > 0)
                        {
                            row["VALUE_EE"] = recAmount * qty;
                            row["RATE"] = recAmount;
                        }
                        // Every row that matched a recurring entry and was kept gets this note.
                        row["MESSAGE"] = "Overwrite recurring allowance";
                    }
                    else
                    {
                        // Without a recurring entry, a quantity alone is not enough. This mirrors
                        // the must-have-amount-or-rate rule of ValidateAndSetTransType.
                        if (qty > 0 && amount == 0 && total == 0)
                        {
                            message += "\r\n Skipped row " + row["RowID"].ToString() + " - employee " + empno + " must have amount or rate for standard import.";
                            skipRows.Add(row);
                            continue;
                        }
                    }

                    
                }
                // Rows are removed only after the loop, so orderedRow is not disturbed while it is
                // walked. Remove drops each row at once instead of marking it deleted.
                if (skipRows.Count > 0)
                {
                    foreach (var removeRow in skipRows)
                    {
                        dt.Rows.Remove(removeRow);
                    }
                }
                // RowID served only the messages and is dropped before committing.
                dt.Columns.Remove("RowID");
                dt.AcceptChanges();
            }
            catch (Exception ex)
            {
                errString = "Error during skip invalid recurring : " + ex.Message;
               
            }
            return errString;
        }


        #endregion

        /// <summary>
        /// Builds an empty table with the schema of the table named tablename, adds IMPORT_STATUS
        /// and IMPORT_MESSAGE, and returns it. Rows of dt are first checked against the period's
        /// employee list, then copied column by column. Rows are appended only for general payroll
        /// imports, so other calls get back the prepared schema with no rows. On an exception the
        /// message joins strErrorMessage, HasError is set, dt is emptied and dtNew is returned as
        /// it stands.
        /// </summary>
        public DataTable RunDynamicLogicApi(ref DataTable dt, string sPeriod, string tablename, bool IsGeneralPayrollImport, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            string strErrorMessage = "";
            DataTable dtNew = new DataTable();
            try
            {
                SQLDAL sqlDAL = new SQLDAL();
                dtNew = sqlDAL.LoadEmptyTable(tablename, dbconn);  
                dtNew.Columns.Add("IMPORT_STATUS", typeof(string));
                dtNew.Columns.Add("IMPORT_MESSAGE", typeof(string));
                dtNew.TableName = dt.TableName;

                DataTable dtTempSource = new DataTable();
                DataTable dtTempDest = new DataTable();
                DataTable dtAllw = new DataTable();
                if (dtNew.Columns.Contains("USERID"))
                {
                    // Expression columns compute the same value for every row. USERID comes from
                    // the token, with quotes doubled so the expression stays one string literal;
                    // TABLE_NAME, DOCNAME and, when not supplied, CURR_CODE come from literals.
                    // Caption holds a SQL type name and MaxLength a width, following the
                    // validation methods' convention.
                    dtNew.Columns["USERID"].Expression = "'" + accesstoken.User.UserID.Replace("'", "''") + "'";
                    dtNew.Columns["USERID"].Caption = "char";
                    dtNew.Columns["USERID"].MaxLength = 12;
                }
                if (dtNew.Columns.Contains("TABLE_NAME"))
                {
                    dtNew.Columns["TABLE_NAME"].Expression = "'P_HTRX'";
                    dtNew.Columns["TABLE_NAME"].Caption = "char";
                    dtNew.Columns["TABLE_NAME"].MaxLength = 30;
                }

                if (dtNew.Columns.Contains("FIELD"))
                {
                    dtNew.Columns["FIELD"].Caption = "char";
                    dtNew.Columns["FIELD"].MaxLength = 20;
                }
                if (dtNew.Columns.Contains("VALUE_EE"))
                {
                    dtNew.Columns["VALUE_EE"].Caption = "float";
                }

                if (dtNew.Columns.Contains("RATE"))
                {
                    // Outside general payroll import, RATE is fixed at '0' by expression.
                    if (!IsGeneralPayrollImport) dtNew.Columns["RATE"].Expression = "'0'";
                    dtNew.Columns["RATE"].Caption = "float";
                }

                if (dtNew.Columns.Contains("FREQUENCY"))
                {
                    dtNew.Columns["FREQUENCY"].Caption = "float";
                }

                // Only the last column of dt is inspected. When it is CURR_CODE the source
                // supplies the currency; otherwise CURR_CODE is computed as 'SGD'.
                if (dt.Columns[dt.Columns.Count - 1].ColumnName.Trim().ToUpper() != "CURR_CODE")
                {
                    if (dtNew.Columns.Contains("CURR_CODE"))
                    {
                        dtNew.Columns["CURR_CODE"].Expression = "'SGD'";
                        dtNew.Columns["CURR_CODE"].Caption = "char";
                        dtNew.Columns["CURR_CODE"].MaxLength = 12;
                    }
                }

                if (dtNew.Columns.Contains("DOCNAME"))
                {
                    dtNew.Columns["DOCNAME"].Expression = "'API'";
                    dtNew.Columns["DOCNAME"].Caption = "char";
                    dtNew.Columns["DOCNAME"].MaxLength = 100;
                }

                if (dtNew.Columns.Contains("RATETYPE"))
                {
                    dtNew.Columns["RATETYPE"].Caption = "nvarchar";
                    dtNew.Columns["RATETYPE"].MaxLength = 5;
                }

                if (dtNew.Columns.Contains("TempType"))
                {
                    dtNew.Columns["TempType"].Caption = "nvarchar";
                    dtNew.Columns["TempType"].MaxLength = 25;
                }

                if (dtNew.Columns.Contains("TCMAP"))
                {
                    dtNew.Columns["TCMAP"].Caption = "nvarchar";
                    dtNew.Columns["TCMAP"].MaxLength = 15;
                }

                if (dtNew.Columns.Contains("Period"))
                {
                    dtNew.Columns["Period"].Caption = "nvarchar";
                    dtNew.Columns["Period"].MaxLength = 6;
                }

                if (dtNew.Columns.Contains("Cycle"))
                {
                    dtNew.Columns["Cycle"].Caption = "varchar";
                    dtNew.Columns["Cycle"].MaxLength = 1;
                }

                if (dtNew.Columns.Contains("LC"))
                {
                    dtNew.Columns["LC"].Caption = "nvarchar";
                    dtNew.Columns["LC"].MaxLength = 1;
                }
                if (dtNew.Columns.Contains("AO"))
                {
                    dtNew.Columns["AO"].Caption = "nvarchar";
                    dtNew.Columns["AO"].MaxLength = 1;
                }
                if (dtNew.Columns.Contains("ACTFROM"))
                {
                    dtNew.Columns["ACTFROM"].Caption = "nvarchar";
                    dtNew.Columns["ACTFROM"].MaxLength = 30;
                }

                CodeBAL temp = new CodeBAL(dbconn);
                //Validate Emp_No if can't found in table range
                List<string> columns = new List<string>();
                // Target column names are trimmed and upper-cased once, so the copy loop can test
                // membership regardless of case.
                for (int i = 0; i < dtNew.Columns.Count; i++)
                {
                    columns.Add(dtNew.Columns[i].ColumnName.ToString().Trim().ToUpper());
                }

                // Employee validation runs for every customized company except the one tested
                // here.
                if (accesstoken.Customize_Company !="MAP")
                {
                    EmployeeDAL empDAL = new EmployeeDAL();
                    Lorrerex.eSolution.ePayroll.BO.Period per = new Lorrerex.eSolution.ePayroll.BO.Period();
                    per.Value = sPeriod;
                    DataTable dtEmpInfo = empDAL.LoadCurrentYearEmpNo(per, dbconn);
                    if (dtEmpInfo != null && dtEmpInfo.Rows.Count > 0)
                    {
                        // Validation reads a copy, so row indexes stay fixed while BRIDANOR rows in
                        // dt are marked deleted.
                        DataTable temp_copy = dt.Copy();
                        string errmsg = string.Empty;
                        // An empty key column name from GetEmpNoColumn stops the loop at once, so
                        // no row is checked.
                        string keyColumn = GetEmpNoColumn(temp_copy);
                        // dpayroll is the last day of the month before sPeriod, which must start
                        // with yyyyMM. For 202403, 1 March 2024 minus one day gives 29 February
                        // 2024.
                        DateTime dpayroll = new DateTime(int.Parse(sPeriod.Substring(0, 4)), int.Parse(sPeriod.Substring(4, 2)), 1).AddDays(-1);

                        for (int i = 0; i < temp_copy.Rows.Count; i++)
                        {
                            if (keyColumn == string.Empty)
                            {
                                break;
                            }
                            // Rows with a blank employee number are neither checked nor flagged.
                            if (temp_copy.Rows[i][keyColumn].ToString().Trim() == string.Empty)
                            {
                            }
                            else
                            {
                                bool rowInvalid = false, rowTerminated = false;
                                // Employee numbers are matched trimmed and case-insensitively
                                // against the period's employee list.
                                DataRow dr = dtEmpInfo.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim().ToUpper() == temp_copy.Rows[i][keyColumn].ToString().Trim().ToUpper());
                                if (dr != null)
                                {
                                    //if terminated
                                    if(dr["LAST_PAYMENT_DATE"] != null && dr["LAST_PAYMENT_DATE"].ToString().Trim() != string.Empty)
                                    {
                                        // A last payment date after 1 January 1900 and on or
                                        // before dpayroll counts as terminated. An employee last
                                        // paid on 29 February 2024 is terminated for period 202403
                                        // but not for 202402, whose dpayroll is 31 January.
                                        if(Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]) > Convert.ToDateTime("01/01/1900"))
                                        {
                                            if (Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]) <= dpayroll)
                                            {
                                                // HasTerminated and bInvalid stay set after this
                                                // call; only the deletion branch below resets them.
                                                HasTerminated = true;
                                                rowTerminated = true;
                                                strErrorMessage += "\r\nEmployee No: " + dr["EMP_NO"].ToString().Trim() + "  Already Terminated! ";

                                                // BRIDANOR drops every row of a terminated employee
                                                // instead of only flagging it.
                                                if(accesstoken.Customize_Company == "BRIDANOR")
                                                {
                                                    // Delete only marks rows, so dt keeps its row count
                                                    // and its indexes still line up with temp_copy until
                                                    // AcceptChanges below.
                                                    DataRow[] dr1 = dt.Select("EMP_NO='" + temp_copy.Rows[i][keyColumn].ToString().Trim() + "'");
                                                    foreach (DataRow dr1IN in dr1) dr1IN.Delete();                                                    
                                                }
                                                

                                            }
                                        }
                                    }
                                      
                                }
                                else//if invalid
                                {
                                    bInvalid = true;
                                    rowInvalid = true;
                                    errmsg = errmsg + "\r\nEmployee No: " + temp_copy.Rows[i][keyColumn].ToString().Trim().ToString().Trim() + "  is Invalid! ";

                                    // BRIDANOR drops every row of an unknown employee as well.
                                    if (accesstoken.Customize_Company == "BRIDANOR")
                                    {
                                        DataRow[] dr2 = dt.Select("EMP_NO='" + temp_copy.Rows[i][keyColumn].ToString().Trim() + "'");
                                        foreach (DataRow dr2IN in dr2) dr2IN.Delete();                                       
                                    }
                                }

                                if (rowInvalid)
                                {
                                    strErrorMessage = strErrorMessage + "\r\n" + errmsg;
                                    errmsg = string.Empty;
                                }
                                if (rowTerminated)
                                {

                                    strErrorMessage += "\r\n\r\n";
                                }

                                if (rowInvalid || rowTerminated)
                                {
                                    if (strErrorMessage != string.Empty)
                                    {
                                        // Rows already marked deleted cannot be written, so only
                                        // surviving rows get the Fail status. dt itself must
                                        // already carry IMPORT_STATUS and IMPORT_MESSAGE, since
                                        // those were added to dtNew.
                                        if (dt.Rows[i].RowState != DataRowState.Deleted)
                                        {
                                            dt.Rows[i]["IMPORT_STATUS"] = "Fail";
                                            dt.Rows[i]["IMPORT_MESSAGE"] = strErrorMessage;
                                        }
                                        // Clearing after each flagged row keeps each row's message
                                        // limited to its own employee.
                                        strErrorMessage = "";
                                    }
                                }
                            }
                        }
                        if (accesstoken.Customize_Company == "BRIDANOR" && (HasTerminated || bInvalid))
                        {
                            HasTerminated = false;
                            bInvalid = false;
                           
                            // AcceptChanges physically drops the deleted rows before the copy
                            // loop, and the flags are reset.
                            dt.AcceptChanges();
                        }

                        dtEmpInfo.Dispose();
                        temp_copy.Dispose();
                       
                        
                    }
                    empDAL = null;
                }
                // dtTempSource is a scratch table with the target schema, holding one row that is
                // reused for each source row.
                dtTempSource = dtNew.Copy();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dtTempSource.Rows.Clear(); dtTempSource.Rows.Add(dtTempSource.NewRow());

                    DataRow rowTemp = dtTempSource.Rows[0];
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (columns.Contains(dt.Columns[j].ColumnName.ToUpper().Trim()))
                        {
                            // TABLE_NAME is skipped because the target computes it by expression.
                            if (dt.Columns[j].ColumnName.ToUpper().Trim() == "TABLE_NAME")
                            {
                                continue;
                            }

                            // A source column with an empty Caption is taken as a pay-code column,
                            // so one whose name matches a target column is rejected. The exception
                            // ends the whole run through the catch below.
                            if (dtNew.Columns[dt.Columns[j].ColumnName].ColumnName == dt.Columns[j].ColumnName && dt.Columns[j].Caption == string.Empty) throw new Exception("Allownace code [" + dt.Columns[j].ColumnName + "] cannot be same with Payroll Import (Table_Ref) column name.");
                            rowTemp[dt.Columns[j].ColumnName] = dt.Rows[i][j];

                            if (i == 0)
                            {
                                // Captions and widths are copied from the source columns once, on
                                // the first row.
                                dtNew.Columns[dt.Columns[j].ColumnName].Caption = dt.Columns[j].Caption;
                                dtNew.Columns[dt.Columns[j].ColumnName].MaxLength = dt.Columns[j].MaxLength;
                            }
                        }
                    }
                    if (IsGeneralPayrollImport)
                    {
                        dtNew.ImportRow(rowTemp);
                        // ImportRow copies the scratch row into dtNew, so rowNew is that new copy.
                        DataRow rowNew = dtNew.Rows[dtNew.Rows.Count - 1];
                        rowNew["Field"] = dt.Rows[i]["Field"];


                        // TempType is set by code: OTALLW gives ALLOWANCE, any other code starting
                        // with OT (for example OT15) gives OT, and everything else gives
                        // ALLOWANCE.
                        if (rowNew["Field"].ToString().ToUpper().Trim() == "OTALLW")
                        {
                            rowNew["TempType"] = "ALLOWANCE";
                        }
                        else if (rowNew["Field"].ToString().ToUpper().StartsWith("OT"))
                        {
                            rowNew["TempType"] = "OT";
                        }
                        else
                        {
                            rowNew["TempType"] = "ALLOWANCE";
                        }

                        // Amount columns that dt lacks are filled with 0.
                        rowNew["Frequency"] = dt.Columns.Contains("Frequency") ? dt.Rows[i]["Frequency"] : 0;
                        rowNew["Rate"] = dt.Columns.Contains("Rate") ? dt.Rows[i]["Rate"] : 0;
                        rowNew["Value_EE"] = dt.Columns.Contains("Value_EE") ? dt.Rows[i]["Value_EE"] : 0;


                        if (accesstoken.Customize_Company == "NIPPON")
                        {
                            // For this customized company dt must contain these four columns;
                            // ValidateAndSetTransType adds them in that mode.
                            rowNew["LC"] = dt.Rows[i]["LC"];
                            rowNew["TCMAP"] = dt.Rows[i]["TCMAP"];
                            rowNew["AO"] = dt.Rows[i]["AO"];
                            rowNew["ACTFROM"] = dt.Rows[i]["ACTFROM"];
                        }

                        double rate = Convert.ToDouble(rowNew["RATE"]);
                        double value = Convert.ToDouble(rowNew["VALUE_EE"]);
                        double frequency = Convert.ToDouble(rowNew["FREQUENCY"]);
                        // Rows whose rate, value and frequency add up to zero are removed, for
                        // example a row with all three at 0.
                        if (rate + value + frequency == 0) dtNew.Rows.Remove(rowNew);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error text only accumulates in strErrorMessage. The caller learns of the
                // failure through HasError and the emptied dt.
                strErrorMessage = strErrorMessage + "\r\n" + ex.Message;
                HasError = true;
                dt.Rows.Clear();
            }
            finally
            {
            }
            return dtNew;
        }

    }

}
