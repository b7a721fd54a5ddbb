/*
 * Imports the rows of a DataTable into a named database table and also provides helpers that
 * update from a whole table and read global-table entries. exporttotable_api builds one
 * bracket-quoted column list from the mapped columns. It then walks each row to build a matching
 * value list and gather table-specific search keys, optionally checking allowance codes first. It
 * writes each row's outcome back into the same DataTable, which it returns. For EMP_PROS it may
 * first insert a carried-forward progression record through InsertEmpProsLastRecord, which writes
 * through the instance dbconn field, so that field is swapped in for the call. The remaining
 * methods reuse the instance dbconn when set and otherwise open their own connection and close it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, EpayrollServiceLibrary.ISQLBAL
    {
        /// <summary>
        /// A column whose ColumnName differs from its Caption is a target column, and its Caption
        /// holds the SQL type. The table must also contain IMPORT_STATUS and IMPORT_MESSAGE,
        /// because each processed row's outcome is written into them and the returned table carries
        /// those results.
        /// </summary>
        public DataTable exporttotable_api(PHeader pheader, DataTable dt, String tablename, AccessToken accesstoken, bool delete, DbConnect dbconn)
        {
            SQLDAL dal = new SQLDAL();
            string rtn = "";
            string fields = "";
            string fieldsformat = "";
            string values = "";
            // These are the search keys for update calls. Slot 0 is EMP_NO, slot 1 is DATE for
            // EMP_CLD or CODE for EMP_PROS, and slots 2 and 3 hold the EMP_PROS dates. They are
            // declared outside the row loop and not cleared per row, so a key set by one row stays
            // until a later row overwrites it.
            string[] searchata = new string[5];
            string[] searchfield = new string[5];
            // These hold the five country values of an EMPLOYEE row, which are kept out of the SQL
            // column and value lists; each is reset at the start of every row.
            String COUNTRY_EMERGENCY = String.Empty;
            String COUNTRY_EMERGENCY2 = String.Empty;
            String COUNTRY_ADDRESS = String.Empty;
            String COUNTRY_SPOUSE = String.Empty;
            String COUNTRY_OVERSEA = String.Empty;
            int colval = 0;
            // The column count is fixed up front, and the per-row loop walks indices 0 to
            // colcoun-1 against it.
            int colcoun = dt.Columns.Count;
            bool closedbconn = false, workflow = false;
            // Copies the token's customize-company value into the header; the EMP_PROS lookup
            // below passes it on to the data layer.
            pheader.CUSTOMIZE_COMPANY = accesstoken.Customize_Company;
            // Resetting the parameter means a caller's connection is never used. The method always
            // opens its own connection and transaction below, commits at the end and closes in
            // finally, so each call succeeds or rolls back as a whole.
            dbconn = null;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            try
            {
                if (null != dbconn)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (null == dbconn)
                {
                    closedbconn = true;
                    // Opens the connection and begins the transaction that covers every row
                    // written in this call.
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }

                EmployeeBAL employeebal = new EmployeeBAL(dbconn);
                ImportModuleDAL dal_ImportModule = new ImportModuleDAL();

                // Builds the shared column list once. The value list built per row must follow
                // exactly this column order and filter, because the data layer receives the two
                // lists as parallel comma-separated strings.
                foreach (DataColumn column in dt.Columns)
                {
                    // The status columns record the import result rather than table data, so they
                    // never enter the column list.
                    if (column.ColumnName == "IMPORT_STATUS" || column.ColumnName == "IMPORT_MESSAGE")
                    { }
                    else if (column.ColumnName != column.Caption)
                    {
                        // EMPLOYEE country columns are left out of the column list; the row loop
                        // captures their values separately and adds nothing for them.
                        if (tablename == "EMPLOYEE")
                        {
                            if (column.ColumnName == "ADDR_COUNTRY" || column.ColumnName == "EMG_COUNTRY" || column.ColumnName == "OVERSEA_COUNTRY" || column.ColumnName == "SPOUSE_COUNTRY" || column.ColumnName == "EMG_COUNTRY2")
                            {
                                continue;
                            }
                        }

                        // Each name goes through QuoteIdentifier, so EMP_NO adds [EMP_NO], to the
                        // list.
                        fields += QuoteIdentifier(column.ColumnName) + ",";
                        // Pairs each name with its Caption as the type and adds a length when
                        // MaxLength is set. For example, a column NAME with Caption varchar and
                        // MaxLength 50 gives [NAME] varchar(50).
                        if (column.MaxLength > 0)
                        {
                            fieldsformat += QuoteIdentifier(column.ColumnName.ToString()) + " " + column.Caption.ToString() + "(" + column.MaxLength.ToString() + "),";
                        }
                        else
                        {
                            fieldsformat += QuoteIdentifier(column.ColumnName.ToString()) + " " + column.Caption.ToString() + ",";
                        }
                    }
                }
                // Drops the trailing comma. At least one mapped column is required: with none, the
                // length argument is -1, Substring throws, and the catch rolls back.
                fieldsformat = fieldsformat.Substring(0, fieldsformat.Length - 1);
                fields = fields.Substring(0, fields.Length - 1);

                bool IsDeductAllowValdidation = false;
                // An empty table skips all row work, so the transaction commits with nothing
                // written and dt comes back unchanged.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataTable dtOutput = new DataTable();
                    // Allowance validation runs only when the table has a FIELD column; otherwise
                    // dtOutput stays empty and every row goes straight to the write.
                    if (dt.Columns.Contains("FIELD"))
                    {
                        DataView view = new DataView(dt);
                        // ToTable with distinct set to true keeps one row per FIELD value.
                        DataTable distinctValues = view.ToTable(true, "FIELD");

                        // Distinct trimmed FIELD values are joined with ',' between them, so the
                        // values A01 and B02 give A01','B02 for the code lookup.
                        string fieldT = string.Join("','", distinctValues.AsEnumerable().Select(x => x.Field<string>("FIELD").ToString().Trim()).ToArray());

                        AllowanceDAL DAL = new AllowanceDAL();
                        // The first four characters of PERIOD are the year, so 202403 gives 2024;
                        // a PERIOD shorter than four characters makes Substring throw.
                        string year = pheader.PERIOD.Substring(0, 4);
                        dtOutput = DAL.GetDeductionAllowanceCode(fieldT, year, dbconn);

                        IsDeductAllowValdidation = false;

                        // rtn starts with the failure header so that a failing row's message lists
                        // its reasons beneath it.
                        rtn = "Validation Fail" + "\r\n--------------------\r\n";
                    }

                    foreach (DataRow eachRow in dt.Rows)
                    {

                        // A row whose FIELD has no matching ALLOW_CODE passes validation, because
                        // only matched codes are checked.
                        if (dtOutput != null && dtOutput.Rows.Count > 0)
                        {
                            bool valid = true;
                            DataTable dtError = new DataTable();

                            // Codes are compared after trimming both sides, so a padded code still
                            // matches, and the first matching code row is used.
                            var emprVal = dtOutput.AsEnumerable().Where(row => row["ALLOW_CODE"].ToString().Trim() == eachRow["FIELD"].ToString().Trim()).FirstOrDefault();

                            if (emprVal != null)
                            {
                                if (emprVal["IS_DEDUCTION"].ToString() == "T" && eachRow["VALUE_EE"].ToString().Trim() != string.Empty && Convert.ToDouble(eachRow["VALUE_EE"]) > 0)
                                {
                                    valid = false;

                                    rtn += "Emp Code [" + eachRow["EMP_NO"].ToString().Trim() + "] - " + "Allow Code [" + eachRow["FIELD"].ToString().Trim() + "] cannot be positive amount.\r\n";
                                }
                                // Both checks run, so one row can collect two messages.
                                if (emprVal["IS_ACTIVE"].ToString() != "T")
                                {
                                    valid = false;

                                    rtn += "Allow Code [" + emprVal["ALLOW_CODE"].ToString().Trim() + "] is deactivated.\r\n";
                                }
                            }

                            // A failed row takes the accumulated text as its message and nothing
                            // is written for it. rtn is then reset to the header so the next row's
                            // reasons start fresh.
                            if (!valid)
                            {
                                eachRow["IMPORT_STATUS"] = "Fail";
                                eachRow["IMPORT_MESSAGE"] = rtn;

                                rtn = "Validation Fail" + "\r\n--------------------\r\n";

                                continue;
                            }


                        }

                        // Per-row state is reset here: the EMP_PROS key holder, the
                        // insert-or-update choice and the value list.
                        EMPPROS_KEY emppros_key = new EMPPROS_KEY();
                        colval = 0;

                        bool updateFlag = false;
                        bool EmprosUpdateFlag = false;
                        string comsmart = "";
                        string empno = string.Empty;
                        COUNTRY_EMERGENCY2 = string.Empty;
                        COUNTRY_EMERGENCY = string.Empty;
                        COUNTRY_OVERSEA = string.Empty;
                        COUNTRY_ADDRESS = string.Empty;
                        COUNTRY_SPOUSE = string.Empty;
                        values = "";
                        // Walks every column by index so the values line up with the column list;
                        // a column whose ColumnName equals its Caption adds nothing.
                        while (colval != colcoun)
                        {
                            // Handle country for Employee Table
                            if (dt.Columns[colval].ColumnName != dt.Columns[colval].Caption)
                            {
                                if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                {
                                    // Country values are captured and then skipped with goto so
                                    // that no value is added, matching their absence from the
                                    // column list.
                                    if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "ADDR_COUNTRY")
                                    {
                                        COUNTRY_ADDRESS = eachRow[colval].ToString();
                                        goto nextStep;
                                    }
                                    else if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "EMG_COUNTRY")
                                    {
                                        COUNTRY_EMERGENCY = eachRow[colval].ToString();
                                        goto nextStep;
                                    }
                                    else if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "OVERSEA_COUNTRY")
                                    {
                                        COUNTRY_OVERSEA = eachRow[colval].ToString();
                                        goto nextStep;
                                    }
                                    else if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "SPOUSE_COUNTRY")
                                    {
                                        COUNTRY_SPOUSE = eachRow[colval].ToString();
                                        goto nextStep;
                                    }
                                    else if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "EMG_COUNTRY2")
                                    {
                                        COUNTRY_EMERGENCY2 = eachRow[colval].ToString();
                                        goto nextStep;
                                    }
                                }

                                // Blank or whitespace-only cells become SQL null in the else
                                // branch, so table-specific key capture only sees non-blank cells.
                                if (eachRow[colval].ToString().Trim() != "")
                                {
                                    if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                    {

                                        // A termination date later than 1900-01-01 switches the
                                        // EMPLOYEE row to an update; text that cannot be parsed as
                                        // a date throws.
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "TERMINATION_DATE")
                                        {
                                            if (!String.IsNullOrEmpty(eachRow[colval].ToString()))
                                            {
                                                if (Convert.ToDateTime(eachRow[colval]) > Convert.ToDateTime("1900-01-01"))
                                                {
                                                    updateFlag = true;
                                                }
                                            }
                                        }

                                        // EMP_NO is the update key for EMPLOYEE, but only a
                                        // termination date turns the update path on.
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            empno = eachRow[colval].ToString();
                                            searchfield[0] = "EMP_NO";
                                            searchata[0] = empno;
                                        }
                                    }
                                    // EMP_PROS cells fill the key object, which is used after the
                                    // loop to find existing progression rows and to seed a new
                                    // one.
                                    if (tablename.Trim().ToUpper() == "EMP_PROS")
                                    {
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "PROGRESSION_DATE")
                                        {
                                            emppros_key.PROGRESSION_DATE = Convert.ToDateTime(eachRow[colval]);
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "PAY_EFFECTIVE_DATE")
                                        {
                                            emppros_key.PAY_EFFECTIVE_DATE = Convert.ToDateTime(eachRow[colval]);
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            emppros_key.EMP_NO = eachRow[colval].ToString();
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "CODE")
                                        {
                                            emppros_key.CODE = eachRow[colval].ToString();
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "COMPANYCODE")
                                        {
                                            emppros_key.COMPANYCODE = eachRow[colval].ToString();
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "NEW_SALARY")
                                        {
                                            emppros_key.NEW_SALARY = eachRow[colval].ToString() == string.Empty ? 0.00 : Convert.ToDouble(eachRow[colval]);
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "OLD_SALARY")
                                        {
                                            emppros_key.OLDSALARY = eachRow[colval].ToString() == string.Empty ? 0.00 : Convert.ToDouble(eachRow[colval]);
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "INCREMENT_AMT")
                                        {
                                            emppros_key.INCREMENT = eachRow[colval].ToString() == string.Empty ? 0.00 : Convert.ToDouble(eachRow[colval]);
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "PAY_GROUP")
                                        {
                                            emppros_key.PAY_GROUP = eachRow[colval].ToString();
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "DEPARTMENT")
                                        {
                                            emppros_key.DEPARTMENT = eachRow[colval].ToString();
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "COST_CENTRE")
                                        {
                                            emppros_key.COST_CENTRE = eachRow[colval].ToString();
                                        }
                                    }
                                    // For EMP_PAYITEM_MY, any non-blank EMP_NO makes the row an
                                    // update keyed on EMP_NO.
                                    if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY")
                                    {
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "EPF_ACC_NO")
                                        {
                                            comsmart = eachRow[colval].ToString();
                                            EmprosUpdateFlag = true;
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            empno = eachRow[colval].ToString();
                                            updateFlag = true;
                                            searchfield[0] = "EMP_NO";
                                            searchata[0] = empno;
                                        }
                                    }
                                    // For EMP_CLD under one specific customize-company value,
                                    // EMP_NO and DATE form a two-part key, and every non-blank
                                    // cell forces an update. The DATE key is rewritten in
                                    // yyyy-MM-dd form whatever its input format.
                                    if (tablename.Trim().ToUpper() == "EMP_CLD" && accesstoken.Customize_Company == "SYTEREN")
                                    {
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            empno = eachRow[colval].ToString();
                                            searchfield[0] = "EMP_NO";
                                            searchata[0] = empno;
                                        }
                                        if (dt.Columns[colval].ColumnName.Trim().ToUpper() == "DATE")
                                        {
                                            searchfield[1] = "DATE";
                                            searchata[1] = Convert.ToDateTime(eachRow[colval]).ToString("yyyy-MM-dd");
                                        }
                                        updateFlag = true;
                                    }

                                    // The text 01/01/0001 is written as null. Other values are
                                    // single-quoted with any embedded quotes doubled, so A'B
                                    // becomes 'A''B',.
                                    if (eachRow[colval].ToString().Trim() == "01/01/0001")
                                        values += "null,";
                                    else
                                        values += "'" + eachRow[colval].ToString().Trim().Replace("'", "''") + "',";
                                }
                                else
                                {
                                    values += "null,";
                                }
                            }
                        nextStep:
                            colval++;
                        }

                        // Sets the four EMP_PROS search keys from the collected key; a date column
                        // missing from the import formats as 0001-01-01.
                        if (tablename.Trim().ToUpper() == "EMP_PROS")
                        {
                            searchfield[0] = "EMP_NO";
                            searchfield[1] = "CODE";
                            searchfield[2] = "PROGRESSION_DATE";
                            searchfield[3] = "PAY_EFFECTIVE_DATE";
                            searchata[0] = emppros_key.EMP_NO;
                            searchata[1] = emppros_key.CODE;
                            searchata[2] = emppros_key.PROGRESSION_DATE.ToString("yyyy-MM-dd");
                            searchata[3] = emppros_key.PAY_EFFECTIVE_DATE.ToString("yyyy-MM-dd");

                            // Loads the employee's existing progression rows. If there are none,
                            // updateFlag stays false and the row is inserted.
                            DataTable dtt = dal_ImportModule.LOAD_ALL_EMP_PROS_BY_EMPNO(emppros_key, dbconn, pheader.CUSTOMIZE_COMPANY);
                            DataTable dt1 = new DataTable();
                            if (dtt != null && dtt.Rows.Count > 0)
                            {
                                // Keeps only the rows that match this row's pay effective date,
                                // progression date and CODE, with quotes in CODE doubled for the
                                // filter expression.
                                DataRow[] rows = dtt.Select("PAY_EFFECTIVE_DATE = '" + emppros_key.PAY_EFFECTIVE_DATE + "'" + "AND PROGRESSION_DATE = '" + emppros_key.PROGRESSION_DATE + "'" + "AND CODE = '" + (emppros_key.CODE ?? "").Replace("'", "''") + "'");
                                dt1 = dtt.Clone(); //here clone structure   
                                foreach (DataRow dr1 in rows)
                                {
                                    dt1.ImportRow(dr1);
                                }

                                if (dt1 != null && dt1.Rows.Count > 0)
                                {
                                    updateFlag = true;
                                }// Allow to overwrite the old record
                                else
                                {
                                    // No loaded row has the imported key, so one is inserted under
                                    // that key with its other fields copied from the first loaded
                                    // row. The update below then runs with the same four keys.
                                    updateFlag = true;

                                    DataRow latestInsertRow = dtt.Rows[0];
                                    // InsertEmpProsLastRecord writes through the instance dbconn
                                    // field. The field is pointed at this method's connection for
                                    // the call and restored in finally, even if the insert throws.
                                    var prevConn = this.dbconn;
                                    this.dbconn = dbconn;
                                    try
                                    {
                                        InsertEmpProsLastRecord(emppros_key, latestInsertRow, pheader, dal_ImportModule);
                                    }
                                    finally
                                    {
                                        this.dbconn = prevConn;
                                    }
                                }
                            }
                        }
                        // For that EMP_CLD case, every comma in the value list is replaced by ^,
                        // whether it separates values or sits inside one. For example, 'A','B',
                        // becomes 'A'^'B'^.
                        if (tablename.Trim().ToUpper() == "EMP_CLD" && accesstoken.Customize_Company == "SYTEREN")
                        {
                            values = values.Replace(',', '^');
                        }
                        dbconn.Timeout = 0;

                        // identifier selects the write: 1 inserts, 2 updates and 0 writes nothing.
                        int identifier = 0;
                        if (updateFlag)
                        {
                            identifier = 2;
                        }
                        else
                        {
                            identifier = 1;
                        }

                        // A single-row import whose EMPLID is blank writes nothing, and rtn gets
                        // No Data.
                        if (dt.Rows.Count == 1 && dt.Columns.Contains("EMPLID"))
                        {
                            foreach (DataRow dr2 in dt.Rows)
                            {
                                if (dr2["EMPLID"].ToString().Trim() == string.Empty)
                                    identifier = 0;
                            }
                        }

                        int impoType = 0;
                        if (identifier == 1)
                        {
                            rtn += dal.exporttotable(fields, values, tablename, dbconn, ref impoType);
                        }
                        else if (identifier == 2)
                        {
                            // The update receives both key arrays along with the same column and
                            // value lists that an insert would use.
                            rtn += dal.exporttotableUpdate(searchata, searchfield, fields, values, tablename, dbconn, true);
                        }

                        if (identifier == 0)
                            rtn += " No Data";
                        // Every row that reaches this point is marked Success, and its message
                        // reads Update for identifier 0 as well as 2.
                        eachRow["IMPORT_STATUS"] = "Success";
                        eachRow["IMPORT_MESSAGE"] = identifier == 1 ? "Insert" : "Update";
                    }
                }

                // Commits only a connection opened here. Together with the rollback below, rows
                // written earlier in this call are undone if any later row fails.
                if (closedbconn)
                {
                    dbconn.TransCommit();
                }

            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the original message. Row
                // statuses already set in dt stay set on the caller's table.
                dbconn.TransRollback();
                throw new Exception(ex.Message);
            }
            finally
            {
                if (closedbconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return dt;

        }

        /// <summary>
        /// Unlike exporttotable_api, this method uses the instance dbconn field. When the field is
        /// set, the caller's connection is used and no transaction is begun or committed here.
        /// Otherwise a connection is opened, wrapped in a transaction, committed and closed. The
        /// whole table goes to the data layer in one call, and that call's text is returned.
        /// </summary>
        public string exporttotableIDAM(PHeader pheader, DataTable dt, AccessToken accesstoken)
        {
            SQLDAL dal = new SQLDAL();
            string rtn = "";
            bool closedbconn = false;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            try
            {
                if (null != dbconn)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (null == dbconn)
                {
                    closedbconn = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);

                    dbconn.TransBegin();
                }

                rtn += dal.exporttotableIDAMUpdate(dt, dbconn);


                if (closedbconn)
                {
                    dbconn.TransCommit();
                }

            }
            catch (Exception ex)
            {
                // The rollback runs on whatever connection the field holds, including one the
                // caller supplied, and the error is then rethrown with only its message.
                dbconn.TransRollback();
                rtn = rtn + " Error:" + ex.Message;
                throw new Exception(ex.Message);
            }
            finally
            {
                // Only a connection opened here is closed, and the field is cleared so the next
                // call opens a fresh one.
                if (closedbconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Bracket-quotes an identifier and doubles any ] inside it, so A]B becomes [A]]B]; a null
        /// name gives [].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        ///NEW IMPORT 2021-09-28 - Default the old data in emp_pros as new record during import.
        protected void InsertEmpProsLastRecord(EMPPROS_KEY emppros_key, DataRow row, PHeader pheader, ImportModuleDAL DAL)
        {
            // Builds a progression record keyed by the imported EMP_NO, CODE and two dates,
            // copying the remaining attributes from row. The row must carry every column read here
            // or the indexer throws. The record is inserted through the instance dbconn field, so
            // callers set that field first.
            EMPPROS_OBJ newEmppros_obj = new EMPPROS_OBJ();

            newEmppros_obj.CODE = emppros_key.CODE;
            newEmppros_obj.PROGRESSION_DATE = emppros_key.PROGRESSION_DATE;
            newEmppros_obj.PAY_EFFECTIVE_DATE = emppros_key.PAY_EFFECTIVE_DATE;
            newEmppros_obj.EMP_NO = emppros_key.EMP_NO;
            newEmppros_obj.DEPARTMENT = row["DEPARTMENT"].ToString();
            newEmppros_obj.SALARY_SCALE = row["SALARY_SCALE"].ToString();
            newEmppros_obj.SECTION = row["SECTION"].ToString();
            newEmppros_obj.JOBGRADE = row["JOBGRADE"].ToString();
            newEmppros_obj.CATEGORY = row["CATEGORY"].ToString();
            newEmppros_obj.OCCUPATION = row["OCCUPATION"].ToString();
            newEmppros_obj.GRADE = row["GRADE"].ToString();
            newEmppros_obj.COSTCENTRE = row["COST_CENTRE"].ToString();
            newEmppros_obj.DIVISION = row["DIVISION"].ToString();
            newEmppros_obj.CLASSIFICATION_CODE = row["CLASSIFICATION_CODE"].ToString();
            // Company code and job level are trimmed; the other copied text fields keep any
            // padding they had.
            newEmppros_obj.COMPANYCODE = row["COMPANYCODE"].ToString().Trim();
            newEmppros_obj.JOBLEVEL = row["JOBLEVEL"].ToString().Trim();
            // A DBNull leaves the date at the object's default. An empty value or the text
            // 01/01/1900 becomes new DateTime(), which is 0001-01-01, and anything else is parsed.
            if (row["INCRE_REVIEW_DATE"] != DBNull.Value)
                newEmppros_obj.INCRE_REVIEW_DATE = !string.IsNullOrEmpty(row["INCRE_REVIEW_DATE"].ToString().Trim()) ? (row["INCRE_REVIEW_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(row["INCRE_REVIEW_DATE"])) : new DateTime();
            if (row["NEXT_INCR_DATE"] != DBNull.Value)
                newEmppros_obj.NEXT_INCR_DATE = !string.IsNullOrEmpty(row["NEXT_INCR_DATE"].ToString().Trim()) ? (row["NEXT_INCR_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(row["NEXT_INCR_DATE"])) : new DateTime();
            // The source row's NEW_SALARY seeds both new and old salary, with a zero increment and
            // PERCENTAMT 100. For example, 3000 gives old 3000, new 3000 and increment 0.
            newEmppros_obj.NEW_SALARY = string.IsNullOrEmpty(row["NEW_SALARY"].ToString()) ? 0.00 : Convert.ToDouble(row["NEW_SALARY"]);
            newEmppros_obj.INCREMENT_AMT = 0.00;
            newEmppros_obj.OLD_SALARY = string.IsNullOrEmpty(row["NEW_SALARY"].ToString()) ? 0.00 : Convert.ToDouble(row["NEW_SALARY"]);
            newEmppros_obj.SALTYPE = row["SALTYPE"].ToString();
            newEmppros_obj.PERCENTAMT = 100.00;
            newEmppros_obj.IS_DELETE = "0";
            newEmppros_obj.PAY_GROUP = row["PAY_GROUP"].ToString();
            // Blank numeric cells become 0, while non-blank text that is not a number throws.
            newEmppros_obj.NVC = string.IsNullOrEmpty(row["NVC"].ToString()) ? 0.00 : Convert.ToDouble(row["NVC"]);
            newEmppros_obj.NVCACCUM = string.IsNullOrEmpty(row["NVCACCUM"].ToString()) ? 0.00 : Convert.ToDouble(row["NVCACCUM"]);
            newEmppros_obj.NVCPERCENT = string.IsNullOrEmpty(row["NVCPERCENT"].ToString()) ? 0.00 : Convert.ToDouble(row["NVCPERCENT"]);
            newEmppros_obj.AIPERCENT = string.IsNullOrEmpty(row["AIPERCENT"].ToString()) ? 0.00 : Convert.ToDouble(row["AIPERCENT"]);
            newEmppros_obj.ANNUALINC = string.IsNullOrEmpty(row["ANNUALINC"].ToString()) ? 0.00 : Convert.ToDouble(row["ANNUALINC"]);
            newEmppros_obj.NVCMAX = string.IsNullOrEmpty(row["NVCMAX"].ToString()) ? 0.00 : Convert.ToDouble(row["NVCMAX"]);
            newEmppros_obj.EXTRA_SALARY1 = string.IsNullOrEmpty(row["EXTRA_SALARY1"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY1"]);
            newEmppros_obj.EXTRA_SALARY2 = string.IsNullOrEmpty(row["EXTRA_SALARY2"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY2"]);
            newEmppros_obj.EXTRA_SALARY3 = string.IsNullOrEmpty(row["EXTRA_SALARY3"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY3"]);
            newEmppros_obj.EXTRA_SALARY4 = string.IsNullOrEmpty(row["EXTRA_SALARY4"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY4"]);
            newEmppros_obj.EXTRA_SALARY5 = string.IsNullOrEmpty(row["EXTRA_SALARY5"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY5"]);
            newEmppros_obj.EXTRA_SALARY6 = string.IsNullOrEmpty(row["EXTRA_SALARY6"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY6"]);
            newEmppros_obj.EXTRA_SALARY7 = string.IsNullOrEmpty(row["EXTRA_SALARY7"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY7"]);
            newEmppros_obj.EXTRA_SALARY8 = string.IsNullOrEmpty(row["EXTRA_SALARY8"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY8"]);
            newEmppros_obj.EXTRA_SALARY9 = string.IsNullOrEmpty(row["EXTRA_SALARY9"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY9"]);
            newEmppros_obj.EXTRA_SALARY10 = string.IsNullOrEmpty(row["EXTRA_SALARY10"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY10"]);
            newEmppros_obj.EXTRA_SALARY11 = string.IsNullOrEmpty(row["EXTRA_SALARY11"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY11"]);
            newEmppros_obj.EXTRA_SALARY12 = string.IsNullOrEmpty(row["EXTRA_SALARY12"].ToString()) ? 0.00 : Convert.ToDouble(row["EXTRA_SALARY12"]);
            newEmppros_obj.GROSSWAGE = string.IsNullOrEmpty(row["GROSS_PAY"].ToString()) ? 0.00 : Convert.ToDouble(row["GROSS_PAY"]);
            // The flag is true only when the header's customization value is exactly 1.
            newEmppros_obj.IS_TORMENEX_APPLICATION = newEmppros_obj.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1" ? true : false;
            // CREATION_DATE takes the pay effective date, while LASTUPDATEDATE takes the current
            // time.
            newEmppros_obj.CREATION_DATE = emppros_key.PAY_EFFECTIVE_DATE;
            newEmppros_obj.LASTUPDATEDATE = DateTime.Now;

            DAL.INSERT_EMPPROS_COMPLETE(newEmppros_obj, dbconn);

            newEmppros_obj = null;
        }

        /// <summary>
        /// Reads through the instance dbconn field, opening and later closing its own connection,
        /// without a transaction, when the field is null. Rows for obj.TABLE_NAME are mapped to
        /// GTABLE. A null or empty result yields a one-item list holding a default GTABLE rather
        /// than an empty list.
        /// </summary>
        public List<GTABLE> LoadGlobalTable(AccessTokenDB accesstoken, GTABLE obj)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            GlobalTableDAL GTABLE_DAO = new GlobalTableDAL();
            List<GTABLE> gTableListObj = new List<GTABLE>();

            bool closedbconn = false;

            try
            {
                if (null != dbconn)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (null == dbconn)
                {
                    closedbconn = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);
                }

                DataTable dt = GTABLE_DAO.Load(obj.TABLE_NAME, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // CollectionHelper maps the table's rows onto GTABLE objects.
                    gTableListObj = CollectionHelper.ConvertTo<GTABLE>(dt);
                }
                else
                {
                    gTableListObj.Add(new GTABLE());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                GTABLE_DAO = null;
                // Only a connection opened by this call is closed, and the field is cleared so the
                // next call opens a fresh one.
                if (closedbconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return gTableListObj;
        }
        /// <summary>
        /// Follows the same flow as LoadGlobalTable but selects by the No value through LoadByNo.
        /// It likewise returns a single default GTABLE when nothing is found.
        /// </summary>
        public List<GTABLE> GetGTableByNo(string No, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            GlobalTableDAL GTABLE_DAO = new GlobalTableDAL();
            List<GTABLE> gTableListObj = new List<GTABLE>();

            bool closedbconn = false;

            try
            {
                if (null != dbconn)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (null == dbconn)
                {
                    closedbconn = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);
                }

                DataTable dt = GTABLE_DAO.LoadByNo(No, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    gTableListObj = CollectionHelper.ConvertTo<GTABLE>(dt);
                }
                else
                {
                    gTableListObj.Add(new GTABLE());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                GTABLE_DAO = null;
                // As above, only a connection opened here is closed, and the field is reset to
                // null afterwards.
                if (closedbconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return gTableListObj;
        }
    }
}
