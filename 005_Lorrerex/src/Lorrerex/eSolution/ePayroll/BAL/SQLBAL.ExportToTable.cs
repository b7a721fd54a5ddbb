/*
 * Writes the rows of a DataTable into a named database table one row at a time, and for each row
 * chooses between an insert and a keyed update. Only columns whose ColumnName differs from their
 * Caption are exported, and the Caption supplies the SQL type text. When the table has a FIELD
 * column, its allowance codes are first checked for the period's year, and any failure blocks
 * every write and returns the validation report instead. For some tables, each row fills
 * refitemfld/refitemval with key columns for the update path, and the messages from each SQLDAL
 * call are joined into the returned string. If no connection is passed in, the method opens its
 * own, wraps the work in a transaction, and commits, rolls back and closes it itself.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;
using Lorrerex.DbUtil;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, EpayrollServiceLibrary.ISQLBAL
    {
        /// <summary>
        /// Returns the joined per-row messages from SQLDAL, or the validation report when the
        /// allowance check fails. pheader must have a PERIOD whose first four characters are the
        /// year, and it receives the caller's CUSTOMIZE_COMPANY before any work starts.
        /// </summary>
        public string exporttotable( Lorrerex.eSolution.ePayroll.BO.PHeader pheader , DataTable dt, string tablename, AccessToken accesstoken, bool delete, DbConnect dbconn)
        {
            SQLDAL dal = new SQLDAL();            
            // s is reused three times: first for column definitions, then for the validation
            // report, and last for the per-row results that are returned.
            string s = "";
            // sqlcolumn is built once and shared by all rows, while sqlvalue is rebuilt for each
            // row in the same column order so the two lists stay aligned.
            string sqlcolumn="";
            string sqlvalue="";

            // Paired slots give the key column names and values for the update call. They are not
            // cleared between rows, so a slot filled by an earlier row stays in place unless a
            // later row overwrites it.
            string[] refitemval = new string[5];
            string[] refitemfld = new string[5];

            // These receive the values of the five country columns that the EMPLOYEE export leaves
            // out of the column list, and they are reset for every row.
            string EMP_NO = string.Empty;
            string EMG_CONTACT = string.Empty;
            string SPOUSE_CONTACT = string.Empty;
            string EMG_CONTACT2 = string.Empty;
            string OVERSEAS_COUNTRY = string.Empty;
            // mError selects the action for a row: 1 inserts, 2 updates, 0 reports " No Data".
            int mError = 0;
            // Captured once because the row loop indexes columns by position, which must match the
            // order used to build sqlcolumn.
            int COLUMN_COUNT = dt.Columns.Count;
            bool isnew=false;
            bool isinnertrans = false;
            pheader.CUSTOMIZE_COMPANY = accesstoken.Customize_Company;
            DbToken tDbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            try
            {
                // A caller-supplied connection only gets the encrypt flag, and no transaction is
                // opened here, so commit and rollback stay with the caller.
                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconn == null)
                {
                    // isnew records that this method owns the connection, which decides the
                    // commit, rollback and close steps later on.
                    isnew = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(tDbToken);
                    dbconn.TransBegin();
                }
                EmployeeBAL empBAL = new EmployeeBAL(dbconn);
                ImportModuleDAL importDAL = new ImportModuleDAL();

                foreach (DataColumn col in dt.Columns)
                {
                    // A column is exported only when its Caption differs from its name. For
                    // example, column NAME with Caption "varchar" and MaxLength 50 adds "[NAME]
                    // varchar(50)" to s.
                    if (col.ColumnName != col.Caption)
                    {
                        if (tablename == "EMPLOYEE")
                        {
                            // These five columns are left out here, and the row loop skips them
                            // the same way, so the value positions stay aligned with the column
                            // list.
                            if (col.ColumnName == "ADDR_COUNTRY" || col.ColumnName == "EMG_COUNTRY" || col.ColumnName == "OVERSEA_COUNTRY" || col.ColumnName == "SPOUSE_COUNTRY" || col.ColumnName == "EMG_COUNTRY2")
                            {
                                continue;
                            }
                        }
                        // Names are bracket-quoted with any ']' doubled, so a column named A]B
                        // becomes [A]]B].
                        sqlcolumn += "[" + col.ColumnName.Replace("]", "]]") + "],";

                        if (col.MaxLength > 0)
                        {
                            s += "[" + col.ColumnName.ToString().Replace("]", "]]") + "] " + col.Caption.ToString() + "(" +  col.MaxLength.ToString() + "),";
                        }
                        else
                        {
                            s += "[" + col.ColumnName.ToString().Replace("]", "]]") + "] " + col.Caption.ToString() + ",";
                        }
                    }
                }

                // Drops the trailing comma. If no column qualified, s is empty, Substring gets a
                // length of -1 and throws, and control goes to the catch block.
                s = s.Substring(0, s.Length - 1);
                sqlcolumn = sqlcolumn.Substring(0, sqlcolumn.Length - 1);
                // flag becomes true only when validation finds a problem, and it stops every row
                // from being written.
                bool flag = false;
                
                if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("FIELD"))
                {
                    DataView dv = new DataView(dt);
                    DataTable dtgetdistinctrecord = dv.ToTable(true, "FIELD");
                    // The distinct trimmed codes are joined with "','", so the codes A1 and D2
                    // become A1','D2, ready to be wrapped in outer quotes by the callee.
                    string str = string.Join("','", dtgetdistinctrecord.AsEnumerable().Select(x => x.Field<string>("FIELD").ToString().Trim()).ToArray());

                    AllowanceDAL allowanceDAL = new AllowanceDAL();
                    string year = pheader.PERIOD.Substring(0, 4);

                    DataTable dttemp = allowanceDAL.GetDeductionAllowanceCode(str, year, dbconn);
                    
                        flag = false;
                      
                        // From here the column-definition text in s is discarded and replaced by
                        // the report header.
                        s = "Validation Fail\r\n--------------------\r\n";

                        string Amt_Positive = "";
                        if (dttemp != null && dttemp.Rows.Count > 0)
                        {
                            DataTable AllowDeduct = new DataTable();

                            for (int i = 0; i < dttemp.Rows.Count; i++)
                            {
                                // Only codes whose IS_DEDUCTION is "T" are checked for sign.
                                if (dttemp.Rows[i]["IS_DEDUCTION"].ToString() != "T")
                                {
                                    continue;
                                }

                                // Matches rows of the input to this code by comparing the trimmed
                                // FIELD value with the trimmed ALLOW_CODE.
                                var result = dt.AsEnumerable().Where(x => x["FIELD"].ToString().Trim() == dttemp.Rows[i]["ALLOW_CODE"].ToString().Trim());

                                if (result.Any())
                                {
                                    AllowDeduct = result.CopyToDataTable();
                                    for (int k = 0; k < AllowDeduct.Rows.Count; k++)
                                    {
                                        // Blank amounts are skipped. A VALUE_EE of 12.5 is
                                        // reported as positive, while 0 or -12.5 passes.
                                        if (AllowDeduct.Rows[k]["VALUE_EE"].ToString().Trim() != string.Empty)
                                        {
                                            if (Convert.ToDouble(AllowDeduct.Rows[k]["VALUE_EE"]) > 0)
                                            {
                                                Amt_Positive += "Emp Code [" + AllowDeduct.Rows[k]["EMP_NO"].ToString().Trim() + "] - Allow Code [" + AllowDeduct.Rows[k]["FIELD"].ToString().Trim() + "] cannot be positive amount.\r\n";
                                            }
                                        }
                                    }
                                }
                                if (Amt_Positive != string.Empty)
                                    s += Amt_Positive;
                            }

                            string InActiveCodes = "";
                            // The active check covers every returned code, both allowances and
                            // deductions, and any code whose IS_ACTIVE is not "T" is listed.
                            for (int i = 0; i < dttemp.Rows.Count; i++)
                            {
                                if (dttemp.Rows[i]["IS_ACTIVE"].ToString() != "T")
                                    InActiveCodes += "Allow Code [" + dttemp.Rows[i]["ALLOW_CODE"].ToString().Trim() + "] is deactivated.\r\n";
                            }

                            if (Amt_Positive != string.Empty)
                                flag = true;

                            if (InActiveCodes != string.Empty)
                            {
                                flag = true;
                                // The separator before the deactivated section depends on whether
                                // a positive-amount section was already written.
                                if (Amt_Positive == string.Empty)
                                    s += "Deactivated allowance code found.\r\n--------------------------------------\r\n" + InActiveCodes;
                                else
                                    s += "\r\n=====================\r\n\r\n Deactivated allowance code found.\r\n--------------------------------------\r\n" + InActiveCodes;
                            }
                        }
                }
                
                // Rows are written when validation passed, when there was no FIELD column, or when
                // the lookup returned no codes.
                if (!flag)
                {
                    // Clears any header written during validation so the result holds only the
                    // per-row messages.
                    s = string.Empty;
                    // Holds the EMP_NO last reported as inserted, so consecutive rows for the same
                    // employee produce only one "Inserting row" line.
                    string tempsaveempno = string.Empty;
                    foreach( DataRow dr in dt.Rows )
                    {
                        string empno = string.Empty;
                        string empBankNo = string.Empty;
                        EMPPROS_KEY empprokey = new EMPPROS_KEY();
                        mError= 0;
                        
                        EMP_NO = string.Empty;
                        EMG_CONTACT = string.Empty;
                        OVERSEAS_COUNTRY=string.Empty;
                        SPOUSE_CONTACT = string.Empty;
                        sqlvalue = string.Empty;
                        EMG_CONTACT2 = string.Empty;
                        bool newemp = false;
                        bool empprokeyflag = false;

                        // Applies the same Caption filter as the column-list loop so that each
                        // value lands in its column's position.
                        for (int i = 0; i < COLUMN_COUNT; i++)
                        {
                            if(dt.Columns[i].ColumnName != dt.Columns[i].Caption)
                            {
                                if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                {
                                    // For EMPLOYEE, the five country columns are copied into
                                    // locals and contribute no value, matching their absence from
                                    // sqlcolumn.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "ADDR_COUNTRY")
                                    {
                                        EMP_NO = dr[i].ToString();
                                        continue;
                                    }
                                    else if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMG_COUNTRY")
                                    {
                                        EMG_CONTACT = dr[i].ToString();
                                        continue;
                                    }
                                    else if (dt.Columns[i].ColumnName.Trim().ToUpper() == "OVERSEA_COUNTRY")
                                    {
                                        OVERSEAS_COUNTRY = dr[i].ToString();
                                        continue;
                                    }
                                    else if (dt.Columns[i].ColumnName.Trim().ToUpper() == "SPOUSE_COUNTRY")
                                    {
                                        SPOUSE_CONTACT = dr[i].ToString();
                                        continue;
                                    }
                                    else if(dt.Columns[i].ColumnName.Trim().ToUpper() == "EMG_COUNTRY2")
                                    {
                                        EMG_CONTACT2 = dr[i].ToString();
                                        continue;
                                    }
                                }
                                // A non-blank value is quoted or nulled below, and a blank or
                                // whitespace value becomes null in the else branch.
                                if (dr[i].ToString().Trim() != "")
                                {
                                    if (tablename.Trim().ToUpper() == "EMPLOYEE")
                                    {
                                        if(dt.Columns[i].ColumnName.Trim().ToUpper() == "TERMINATION_DATE")
                                        {
                                            if(!string.IsNullOrEmpty(dr[i].ToString()))
                                            {
                                                // A termination date later than 1900-01-01 sets
                                                // newemp, which sends the row to the update path
                                                // (mError 2).
                                                if(Convert.ToDateTime(dr[i]) > Convert.ToDateTime("1900-01-01"))
                                                {
                                                    newemp = true;
                                                }
                                            }
                                        }
                                        // The EMPLOYEE row's EMP_NO becomes key slot 0 for the
                                        // update call.
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            empno = dr[i].ToString();
                                            refitemfld[0] = "EMP_NO";
                                            refitemval[0] = empno;
                                        }
                                    }
                                    // For EMP_PROS, the row's fields are collected into empprokey,
                                    // which is used for the existing-record lookup and the
                                    // four-part key.
                                    if (tablename.Trim().ToUpper() == "EMP_PROS")
                                    {
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "PROGRESSION_DATE")
                                        {
                                            empprokey.PROGRESSION_DATE = Convert.ToDateTime(dr[i]);
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "PAY_EFFECTIVE_DATE")
                                        {
                                            empprokey.PAY_EFFECTIVE_DATE = Convert.ToDateTime(dr[i]);
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            empprokey.EMP_NO = dr[i].ToString();
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "CODE")
                                        {
                                            empprokey.CODE = dr[i].ToString();
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "COMPANYCODE")
                                        {
                                            empprokey.COMPANYCODE = dr[i].ToString();
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "NEW_SALARY")
                                        {
                                            empprokey.NEW_SALARY = dr[i].ToString() == string.Empty ? 0.0 : Convert.ToDouble(dr[i]);
                                        }
                                        if(dt.Columns[i].ColumnName.Trim().ToUpper() == "OLD_SALARY")
                                        {
                                            empprokey.OLDSALARY = dr[i].ToString() == string.Empty ? 0.0 : Convert.ToDouble(dr[i]);
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "INCREMENT_AMT")
                                        {
                                            empprokey.INCREMENT = dr[i].ToString() == string.Empty ? 0.0 : Convert.ToDouble(dr[i]);
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "PAY_GROUP")
                                        {
                                            empprokey.PAY_GROUP = dr[i].ToString();
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "DEPARTMENT")
                                        {
                                            empprokey.DEPARTMENT = dr[i].ToString();
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "COST_CENTRE")
                                        {
                                            empprokey.COST_CENTRE = dr[i].ToString();
                                        }
                                    }
                                    if(tablename.Trim().ToUpper() == "EMP_PAYITEM_MY")
                                    {
                                        // For EMP_PAYITEM_MY, having an EMP_NO value always sends
                                        // the row to the update path, keyed on EMP_NO.
                                        if(dt.Columns[i].ColumnName.Trim().ToUpper() == "EPF_ACC_NO")
                                        {
                                            empBankNo = dr[i].ToString();
                                            empprokeyflag = true;
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            empno = dr[i].ToString();
                                            newemp = true;
                                            refitemfld[0] = "EMP_NO";
                                            refitemval[0] = empno;
                                        }
                                    }
                                    // For one specific company code, EMP_CLD rows always take the
                                    // update path, keyed on EMP_NO and on DATE formatted as
                                    // yyyy-MM-dd.
                                    if (tablename.Trim().ToUpper() == "EMP_CLD" && accesstoken.Customize_Company == "SYTEREN")
                                    {
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO")
                                        {
                                            empno = dr[i].ToString();
                                            refitemfld[0] = "EMP_NO";
                                            refitemval[0] = empno;
                                        }
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "DATE")
                                        {
                                            refitemfld[1] = "DATE";
                                            refitemval[1] = Convert.ToDateTime(dr[i]).ToString("yyyy-MM-dd");
                                        }
                                        newemp = true;
                                    }
                                    // The literal text "01/01/0001" is written as null. Any other
                                    // value is quoted with its single quotes doubled, so O'Neil
                                    // becomes 'O''Neil'.
                                    if (dr[i].ToString().Trim() == "01/01/0001")
                                        sqlvalue += "null,";
                                    else
                                        sqlvalue += "'" + dr[i].ToString().Trim().Replace("'", "''") + "',";
                                }
                                else
                                {
                                    sqlvalue += "null,";
                                }
                            }
                        }
                        // The EMP_PROS key has four fields, and both dates are formatted as
                        // yyyy-MM-dd so they match the other key values' text form.
                        if (tablename.Trim().ToUpper() == "EMP_PROS")
                        {
                            refitemfld[0] = "EMP_NO";
                            refitemfld[1] = "CODE";
                            refitemfld[2] = "PROGRESSION_DATE";
                            refitemfld[3] = "PAY_EFFECTIVE_DATE";

                            refitemval[0] = empprokey.EMP_NO;
                            refitemval[1] = empprokey.CODE;
                            refitemval[2] = empprokey.PROGRESSION_DATE.ToString("yyyy-MM-dd");
                            refitemval[3] = empprokey.PAY_EFFECTIVE_DATE.ToString("yyyy-MM-dd");

                            DataTable dtemppros = importDAL.LOAD_ALL_EMP_PROS_BY_EMPNO(empprokey, dbconn, pheader.CUSTOMIZE_COMPANY);
                            DataTable dtemprossamedate = new DataTable();

                            // If no existing records are loaded, newemp keeps the value set
                            // earlier in the row, so the row is inserted unless another rule chose
                            // the update path.
                            if (dtemppros != null && dtemppros.Rows.Count > 0)
                            {
                                // Finds existing records that have the same pay effective date,
                                // progression date and code as the incoming row.
                                DataRow[] drempprossamedate = dtemppros.Select("PAY_EFFECTIVE_DATE = '" + empprokey.PAY_EFFECTIVE_DATE + "'" + "AND PROGRESSION_DATE = '" + empprokey.PROGRESSION_DATE
                                    + "'" + "AND CODE = '" + empprokey.CODE + "'");

                                dtemprossamedate = dtemppros.Clone();

                                foreach (var row in drempprossamedate)
                                {
                                    dtemprossamedate.ImportRow(row);
                                }

                                // Both branches send the row to the update path. When no same-date
                                // record exists, the first loaded record is first passed to
                                // InsertEmpProsLastRecord.
                                if (dtemprossamedate != null && dtemprossamedate.Rows.Count > 0)
                                {
                                    newemp = true;
                                }
                                else
                                {
                                    newemp = true;
                                    DataRow drInsertPro = dtemppros.Rows[0];
                                    // Temporarily points the instance connection at this method's
                                    // connection so the helper runs on it. The finally block
                                    // restores it even if the helper throws.
                                    var prevConn = this.dbconn;
                                    this.dbconn = dbconn;
                                    try
                                    {
                                        InsertEmpProsLastRecord(empprokey, drInsertPro, pheader, importDAL);
                                    }
                                    finally
                                    {
                                        this.dbconn = prevConn;
                                    }
                                }
                            }
                        }

                        if (tablename.Trim().ToUpper() == "EMP_CLD" && accesstoken.Customize_Company == "SYTEREN")
                        {
                            // Every comma in the value list, including commas inside quoted
                            // values, is replaced with '^' before the update call.
                            sqlvalue = sqlvalue.Replace(',', '^');
                        }

                        dbconn.Timeout = 0;

                        mError = newemp ? 2 : 1;

                        // When the table has exactly one row and its EMPLID is blank, the earlier
                        // choice is replaced and the row reports " No Data".
                        if (dt.Rows.Count == 1 && dt.Columns.Contains("EMPLID"))
                        {
                            foreach (DataRow dremp in dt.Rows)
                                if (dremp["EMPLID"].ToString().Trim() == string.Empty)
                                    mError = 0;
                        }

                        int effectecdrow=0;
                        if (mError == 1)
                        {
                            // For this company and TABLE_REF, messages starting with "Inserting
                            // row" are reduced to one line per run of the same EMP_NO, and other
                            // messages are appended as returned. This path needs an EMP_NO column.
                            if (pheader.CUSTOMIZE_COMPANY == "BRIDANOR" && tablename== "TABLE_REF")
                            {
                                string returnresult = dal.exporttotable(sqlcolumn, sqlvalue, tablename, dbconn,ref effectecdrow);
                                if (returnresult.StartsWith("Inserting row") && tempsaveempno != dr["EMP_NO"].ToString().Trim())
                                {
                                    s += "Inserting row:" + dr["EMP_NO"].ToString().Trim() + "\r\n";
                                    tempsaveempno = dr["EMP_NO"].ToString().Trim();
                                }
                                else if (returnresult.StartsWith("Inserting row") == false)
                                    s += returnresult;
                                
                            }
                            else
                                s += dal.exporttotable(sqlcolumn, sqlvalue, tablename, dbconn,ref effectecdrow);
                        }
                        if (mError == 2)
                        {
                            // The update receives the key names and values gathered above, with
                            // the trailing argument set to true.
                            s += dal.exporttotableUpdate(refitemval, refitemfld, sqlcolumn, sqlvalue, tablename, dbconn, true);
                        }
                        if (mError == 0)
                        {
                            s += " No Data";
                        }
                        
                    }
                }
                // The transaction is committed only when this method opened it. A caller's
                // transaction is left for the caller to commit.
                if (isnew)
                {
                    dbconn.TransCommit();
                }
                StringBuilder sbData = new StringBuilder(s);
            }
            catch (Exception ex)
            {
                // Only an owned transaction is rolled back, and the error is rethrown as a new
                // Exception that carries just the message.
                if (isnew)
                {
                    dbconn.TransRollback();
                }
                s += " Error:" + ex.Message;
                throw new Exception(ex.Message);
            }
            finally
            {
                // An owned connection is closed whether the work succeeded or failed.
                if (isnew)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            // Reached only when no exception was thrown, and it returns either the validation
            // report or the joined per-row results.
            return s;
        }
    }
}
