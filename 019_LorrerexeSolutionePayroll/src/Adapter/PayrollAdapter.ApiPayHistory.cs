/*
 * Reads and writes the pay-history API tables and shapes payroll data for sending to an external
 * API. ApiInsertPayHistoryHeader replaces the header for a period and returns its new identity
 * through Jid. Detail rows (ApiInsertPayHistoryDetail) and send-log rows (ApiInsertLog) are keyed
 * to that header id through JSON_ID, and ApiGetPayLog and GetPayHistoryApiMessage read them back.
 * GenerateJsonData merges per-employee master columns into salary rows, maps them to Salary
 * objects with pay-code lines attached, and serializes the result under a "salary" root.
 * ProcessSalary sums one employee's pay items into totals on a caller-supplied row. Most database
 * methods report failure by copying db.ErrMsg into the shared this.ErrMsg instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Returns every API_PAYHIS_HEADER row stored for the given period. On a failed query,
        /// ErrMsg is set and the still-empty table is returned, so callers must check ErrMsg rather
        /// than rely on an exception.
        /// </summary>
        public DataTable ApiGetPayHistoryJsonData(string Period, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            // The key has no db.ParamSyntax prefix and the SQL keeps "@", unlike GetApiKey, which
            // prefixes keys and rewrites the SQL.
            parms.Add("PERIOD", Period);

            string sql = @"SELECT * FROM API_PAYHIS_HEADER WHERE PERIOD=@PERIOD";
            DataTable dt = new DataTable();
            if (!db.FillTable(sql, false, ref dt, parms))
                this.ErrMsg = db.ErrMsg;
            return dt;
        }

        /// <summary>
        /// Returns the key of the active WEBAPIKEY row for the client, or an empty string when no
        /// active row matches. Unlike the other readers here, it detects a database error through a
        /// non-blank db.ErrMsg and throws it instead of only recording it in ErrMsg.
        /// </summary>
        public string GetApiKey(string ClientId, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();
            try
            {
                string ApiKey = string.Empty;

                string sql = "SELECT ApiKey FROM WEBAPIKEY WHERE ClientId = @ClientId AND IsActive = 1;";

                // Replaces the empty dictionary from above. The key carries db.ParamSyntax, so it
                // matches the SQL after the "@" markers are rewritten on the next line.
                parms = new Dictionary<string, object>() { { db.ParamSyntax + "ClientId", ClientId } };
                sql = sql.Replace("@", db.ParamSyntax);

                DataTable dt = new DataTable();

                db.FillTable(sql, false, ref dt, parms);

                if (!string.IsNullOrEmpty(db.ErrMsg.Trim()))
                {
                    throw new Exception(db.ErrMsg.Trim());
                }

                // With several active keys for one client, the first row returned wins.
                if (dt.Rows.Count > 0)
                    ApiKey = dt.Rows[0].Field<string>("ApiKey").ToString();

                return ApiKey;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parms = null;
            }
        }

        /// <summary>
        /// Joins each send-log row to its header through JSON_ID. This returns the log entries for
        /// one header id, along with the USER_ID of the header that was sent. On failure, ErrMsg is
        /// set and an empty table is returned.
        /// </summary>
        public DataTable ApiGetPayLog(int JsonID, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add("JSON_ID", JsonID);

            string sql = @"SELECT API_PAYHISTORY_LOG.ID,API_SEND_DATE,API_STATUS, API_RETURN_MESSAGE, STATUS_CODE,API_PAYHIS_HEADER.[USER_ID]
 FROM API_PAYHISTORY_LOG, API_PAYHIS_HEADER 
 WHERE API_PAYHISTORY_LOG.JSON_ID = API_PAYHIS_HEADER.ID AND API_PAYHIS_HEADER.ID =@JSON_ID";
            DataTable dt = new DataTable();
            if (!db.FillTable(sql, false, ref dt, parms))
                this.ErrMsg = db.ErrMsg;
            return dt;
        }

        /// <summary>
        /// Adds one API_PAYHIS_DETAIL row that links an employee and cycle to a header id, normally
        /// the Jid produced by ApiInsertPayHistoryHeader. Failure is reported only through ErrMsg.
        /// </summary>
        public void ApiInsertPayHistoryDetail(string EmpNo, string Cycle, int Jid, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add("EMP_NO", EmpNo);
            parms.Add("CYCLE", Cycle);
            parms.Add("JSON_ID", Jid);

            string sql = "INSERT INTO API_PAYHIS_DETAIL(EMP_NO,CYCLE,JSON_ID)VALUES(@EMP_NO,@CYCLE,@JSON_ID)";

            if (!db.ExecuteNonQuery(sql, false, parms))
                this.ErrMsg = db.ErrMsg;
        }

        /// <summary>
        /// Keeps at most one header per period: any header already stored for the period is
        /// deleted, and the new JSON is inserted. The identity of the new row is written into Jid
        /// for use by the detail and log inserts.
        /// </summary>
        public void ApiInsertPayHistoryHeader(string UserID, string JsonData, string Period, ref int Jid, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add("USERID", UserID);
            parms.Add("JSONDATA", JsonData);
            parms.Add("PERIOD", Period);
            // LAST_UPDATE is stamped with the local server time when the call is made.
            parms.Add("LASTUPDATEDATE", DateTime.Now);

            string sql = "DELETE FROM API_PAYHIS_HEADER WHERE PERIOD=@PERIOD";


            // A failed delete only records ErrMsg; the insert below still runs, and a later
            // failure overwrites that message.
            if (!db.ExecuteNonQuery(sql, false, parms))
                this.ErrMsg = db.ErrMsg;

            // SCOPE_IDENTITY() is the SQL Server function that returns the identity of the row
            // just inserted in this scope. ExecuteScalar reads that single value back into Jid.
            sql = "INSERT INTO API_PAYHIS_HEADER(USER_ID,JSON_DATA,PERIOD,LAST_UPDATE)VALUES(@USERID,@JSONDATA,@PERIOD,@LASTUPDATEDATE) Select SCOPE_IDENTITY();";
            if (!db.ExecuteScalar(sql, false, ref Jid, parms))
                this.ErrMsg = db.ErrMsg;
        }

        /// <summary>
        /// Writes one API send result for a header id, stamped with the current local time. Returns
        /// false and sets ErrMsg when the insert fails, and true otherwise.
        /// </summary>
        public bool ApiInsertLog(int JsonID, string ApiStatus, string ApiReturnMessage, string StatusCode, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add("API_SEND_DATE", DateTime.Now);
            parms.Add("API_STATUS", ApiStatus);
            parms.Add("API_RETURN_MESSAGE", ApiReturnMessage);
            parms.Add("STATUS_CODE", StatusCode);
            parms.Add("JSON_ID", JsonID);

            string sql = @"INSERT INTO API_PAYHISTORY_LOG(API_SEND_DATE,API_STATUS,API_RETURN_MESSAGE,STATUS_CODE,JSON_ID) VALUES(@API_SEND_DATE,@API_STATUS,@API_RETURN_MESSAGE,@STATUS_CODE,@JSON_ID)";

            if (!db.ExecuteNonQuery(sql, false, parms))
            {
                this.ErrMsg = db.ErrMsg;
                return false;
            }
            return true;

        }

        /// <summary>
        /// Reads the stored return message of one log row by its own ID, not by JSON_ID. Returns an
        /// empty string and sets ErrMsg when the query fails.
        /// </summary>
        public string GetPayHistoryApiMessage(int ID, DbConnect db)
        {
            string ApiMessage = string.Empty;
            Dictionary<string, object> parms = new Dictionary<string, object>() { { "ID", ID } };

            string sql = "SELECT API_RETURN_MESSAGE FROM API_PAYHISTORY_LOG WHERE ID=@ID";


            if (!db.ExecuteScalar(sql, false, ref ApiMessage, parms))
            {
                this.ErrMsg = db.ErrMsg;
                return "";
            }
            return ApiMessage;
        }

        //==========================================START API CODE========================================================
        public void ProcessSalary(string Period, DataTable dtMain, DataTable dtAllow, DataTable dtSalaryAllow, DataTable dtSalaryWages, DataRow ytdDataRow, DataTable dtSalaryBank, DataTable dtNpl, DataTable dtRD, DataTable dtOT, ref DataRow drFinal, DbConnect db)
        {
            ProcessPHtrxTable(dtMain, dtAllow, dtSalaryAllow, dtSalaryWages, ytdDataRow, dtSalaryBank, dtNpl, dtRD, dtOT, ref drFinal);
        }

        /// <summary>
        /// Builds the API JSON. For each salary row it pulls in the employee's dtMain columns,
        /// copies the values into a table shaped like Salary, and converts that table to Salary
        /// objects. Each object then gets a list of pay-code lines from five sources, and the list
        /// is serialized as {"salary":[...]}.
        /// </summary>
        public string GenerateJsonData(DataTable dtSalary, DataTable dtSalaryAllow, DataTable dtAllow, DataTable dtOT, DataTable dtNpl, DataTable dtRd, DataTable dtSf, DataTable dtMain)
        {
            string EmpNo = "";
            try
            {
                DataTable dt = new DataTable();

                this.ErrorLog += "\r\nGenerate Json Data Start->";

                //clone row
                this.ErrorLog += "\r\nSalary Loop Start";
                // For each salary row, finds the dtMain row with the same trimmed EMP_NO and
                // copies every dtMain column into the salary row by name. dtSalary must already
                // contain each dtMain column. CopyToDataTable throws when no dtMain row matches,
                // and that exception ends the whole conversion.
                for (int i = 0; i < dtSalary.Rows.Count; i++)
                {

                    string EmpNumber = dtSalary.Rows[i]["EMP_NO"].ToString();

                    DataRow[] foundRow = dtMain.Select(@"EMP_NO='" + EmpNumber?.Trim() + "'");
                    DataTable dt1 = foundRow.CopyToDataTable<DataRow>();

                    for (int z = 0; z < dt1.Columns.Count; z++)
                    {
                        // Only the first match is used when dtMain holds several rows for one
                        // employee.
                        dtSalary.Rows[i][dt1.Columns[z].ColumnName] = dt1.Rows[0][z];
                    }

                }
                this.ErrorLog += "\r\nSalary Loop Done";

                // The columns of dtSalaryCopy follow the order of Salary's public properties, with
                // Allowances left out. That list is filled separately after conversion.
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(Salary));

                DataTable dtSalaryCopy = new DataTable();

                //add column
                foreach (PropertyDescriptor prop in props)
                {
                    if (prop.Name == "Allowances")
                    {
                        continue;
                    }
                    dtSalaryCopy.Columns.Add(prop.Name, prop.PropertyType);
                }
                this.ErrorLog += "\r\nAllowance Loop Done";

                foreach (DataRow dr in dtSalary.Rows)
                {
                    DataRow drSalaryCOpy = dtSalaryCopy.NewRow();

                    if (drSalaryCOpy.Table.Rows.Count != dtSalary.Columns.Count)
                    {
                        EmpNo = "";
                    }

                    // Values are copied by position, not by name. Column i of dtSalary must
                    // therefore hold the value for the i-th non-Allowances property of Salary, and
                    // dtSalary needs at least as many columns as dtSalaryCopy.
                    for (int i = 0; i < dtSalaryCopy.Columns.Count; i++)
                        drSalaryCOpy[i] = dr[i];
                    dtSalaryCopy.Rows.Add(drSalaryCOpy);
                }

                this.ErrorLog += "\r\nSalary2 Loop Done";

                // Properties are matched to columns by name regardless of case, through
                // ConvertToList.
                List<Salary> Main = ConvertToList<Salary>(dtSalaryCopy);

                if (Main != null && Main.Count > 0)
                {
                    for (int i = 0; i < Main.Count; i++)
                    {
                        string Emp_No = Main[i].EmployeeCode;
                        string Period = Main[i].Period;
                        string Cycle = Main[i].Cycle;
                        // Each employee's lines are collected in order: salary allowances first,
                        // then NPL, OT, RD and SF rows. The lines are matched on the employee's
                        // EMP_NO, PERIOD and CYCLE exactly as they appear on the Salary object.
                        Main[i].allowances = new List<Allowances>();

                        List<Allowances> Dtal = new List<Allowances>();

                        DataRow[] rows = dtSalaryAllow.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");

                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();

                                data.code = dr["PAYCODE"].ToString().Trim();

                                // FIXEDOT1.5 and SNP lines are left out of the JSON, compared
                                // without regard to case.
                                if (data.code.ToUpper() == "FIXEDOT1.5" || data.code.ToUpper().Trim() == "SNP")
                                    continue;

                                // Name and CPF flag come from the allowance master. When the code
                                // is absent there, both stay at their defaults while amount, rate
                                // and frequency are still filled.
                                DataRow[] rowsAllow = dtAllow.Select(@"ALLOW_CODE='" + data.code + "'");

                                if (rowsAllow != null && rowsAllow.Length > 0)
                                {
                                    data.name = rowsAllow[0]["DESC"].ToString().Trim();
                                    // A blank IS_FUND gives a space. Any other value must convert
                                    // to a single char.
                                    data.CPF = rowsAllow[0]["IS_FUND"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(rowsAllow[0]["IS_FUND"]);
                                }

                                // A blank AMT_EE, RATE or FREQUENCY becomes 0.00.
                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                // The sign decides the label. For example, 120 gives "Allowance",
                                // -35 gives "Deduction", and 0 also counts as "Allowance".
                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";

                                Dtal.Add(data);
                            }

                        }
                        rows = dtNpl.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();

                                data.code = dr["PAYCODE"].ToString().Trim();
                                // NPL lines have no description column, so the pay code doubles as
                                // the name. OT and SF lines below do the same.
                                data.name = dr["PAYCODE"].ToString().Trim();

                                data.CPF = dr["CPFTYPE"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(dr["CPFTYPE"]);


                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";

                                Dtal.Add(data);
                            }
                        }
                        rows = dtOT.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();

                                data.code = dr["PAYCODE"].ToString().Trim();
                                data.name = dr["PAYCODE"].ToString().Trim();

                                data.CPF = dr["CPFTYPE"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(dr["CPFTYPE"]);


                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";

                                Dtal.Add(data);
                            }
                        }
                        rows = dtRd.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();

                                data.code = dr["PAYCODE"].ToString().Trim();
                                // RD lines are the only source besides the allowance master that
                                // carries a separate description, taken from PAYCODEDESC.
                                data.name = dr["PAYCODEDESC"].ToString().Trim();

                                data.CPF = dr["CPFTYPE"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(dr["CPFTYPE"]);


                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";

                                Dtal.Add(data);
                            }
                        }
                        rows = dtSf.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD = '" + Period + "' AND CYCLE='" + Cycle + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            DataTable dtAlow = rows.CopyToDataTable<DataRow>();

                            foreach (DataRow dr in dtAlow.Rows)
                            {
                                Allowances data = new Allowances();
                                data.code = dr["PAYCODE"].ToString().Trim();
                                data.name = dr["PAYCODE"].ToString().Trim();

                                data.CPF = dr["CPFTYPE"].ToString().Trim() == string.Empty ? ' ' : Convert.ToChar(dr["CPFTYPE"]);

                                data.amount = dr["AMT_EE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["AMT_EE"]);
                                data.rate = dr["RATE"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["RATE"]);
                                data.frequency = dr["FREQUENCY"].ToString().Trim() == "" ? 0.00 : Convert.ToDouble(dr["FREQUENCY"]);

                                data.type = data.amount >= 0 ? "Allowance" : "Deduction";
                                Dtal.Add(data);
                            }
                        }


                        Main[i].allowances = Dtal;
                    }
                }

                this.ErrorLog += "\r\nAll Loop Done. Convert Json";

                JObject rootObject = new JObject();

                // The serialize, deserialize and re-serialize round trip turns the Salary list
                // into a JToken. That token can be added to rootObject under the "salary" key,
                // giving {"salary":[{...},{...}]}.
                string json = JsonConvert.SerializeObject(Main);

                var Data = JsonConvert.DeserializeObject(json);

                JToken token = (JToken)Data;

                rootObject.Add("salary", token);



                json = JsonConvert.SerializeObject(rootObject);

                return json;
            }
            catch (Exception ex)
            {
                throw new Exception(EmpNo + "\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Creates one T per row and sets each public property whose name matches a column,
        /// ignoring case. A property whose value cannot be assigned, such as DBNull going into a
        /// typed property, is skipped and keeps its default value, so conversion never stops on a
        /// bad cell.
        /// </summary>
        private List<T> ConvertToList<T>(DataTable dt)
        {
            var columnNames = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName.ToLower()).ToList();
            var properties = typeof(T).GetProperties();
            return dt.AsEnumerable().Select(row =>
            {
                var objT = Activator.CreateInstance<T>();
                foreach (var pro in properties)
                {
                    if (columnNames.Contains(pro.Name.ToLower()))
                    {
                        try
                        {
                            pro.SetValue(objT, row[pro.Name]);
                        }
                        catch (Exception) { }
                    }
                }
                return objT;
            }).ToList();
        }

        /// <summary>
        /// Summarizes one employee's pay items for the EMP_NO, PERIOD and CYCLE in row into
        /// drFinal. Allowance rows and NPL rows feed the CPF and non-CPF totals. Wage rows fill
        /// fixed fields by pay code, RD rows add to OT_AMT, and bank rows split payment by method.
        /// drFinal's table must have every column written here.
        /// </summary>
        private void ProcessPHtrxTable(DataTable Main, DataTable dtAllow, DataTable dtSalaryAllow, DataTable dtSalaryWages, DataRow row, DataTable dtSalaryBank, DataTable dtNpl, DataTable dtRD, DataTable dtOT, ref DataRow drFinal)
        {
            // Holds a description of the wage row being read, so a failure message names the
            // employee, pay code and amount involved.
            string TP = "";

            try
            {
                string Emp_No = row["EMP_NO"].ToString();
                string Period = row["PERIOD"].ToString();
                string Cycle = row["CYCLE"].ToString();

                DataRow[] rows = null;
                DataRow[] rowsWages = null;
                DataRow[] rowsBank = null;
                DataRow[] rowsNPl = null;
                DataRow[] rowsRd = null;
                DataRow[] rowsOt = null;

                // A source table that is null or empty leaves its row array null, and the matching
                // section below is then skipped.
                if (dtSalaryAllow != null && dtSalaryAllow.Rows.Count > 0)
                    rows = dtSalaryAllow.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtSalaryWages != null && dtSalaryWages.Rows.Count > 0)
                    rowsWages = dtSalaryWages.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtSalaryBank != null && dtSalaryBank.Rows.Count > 0)
                    rowsBank = dtSalaryBank.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtNpl != null && dtNpl.Rows.Count > 0)
                    rowsNPl = dtNpl.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtRD != null && dtRD.Rows.Count > 0)
                    rowsRd = dtRD.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtOT != null && dtOT.Rows.Count > 0)
                    rowsOt = dtOT.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                drFinal["EMP_NO"] = Emp_No;
                drFinal["PERIOD"] = Period;
                drFinal["CYCLE"] = Cycle;
                decimal dAlw_CPF = 0;
                decimal dDed_CPF = 0;
                decimal dAlw_nCPF = 0;
                decimal dDed_nCPF = 0;
                decimal FixedOT = 0;
                decimal NSP = 0;
                decimal dLevy = 0;

                DataRow[] foundRows;
                if (rows != null && rows.Length > 0)
                {
                    DataTable dt1 = rows.CopyToDataTable<DataRow>();
                    foreach (DataRow pr in dt1.Rows)
                    {
                        string cpfType = string.Empty;
                        // FIXEDOT1.5 and NSP are totalled into their own fields and kept out of
                        // the CPF and non-CPF buckets.
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "FIXEDOT1.5"))
                        {
                            FixedOT = FixedOT + Convert.ToDecimal(pr["AMT_EE"]);
                        }
                        else if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "NSP"))
                        {
                            NSP = NSP + Convert.ToDecimal(pr["AMT_EE"]);
                        }
                        else
                        {
                            // Other codes are classed by IS_FUND in the allowance master. A code
                            // missing from dtAllow adds to no total.
                            foundRows = dtAllow.Select(@"ALLOW_CODE='" + pr["PAYCODE"].ToString().Trim() + "'");
                            if (foundRows != null && foundRows.Length > 0)
                            {
                                cpfType = foundRows[0]["IS_FUND"].ToString().Trim();

                                // IS_FUND "N" is non-CPF, while "O" and "A" are CPF. A positive
                                // AMT_EE counts as an allowance, and zero or negative counts as a
                                // deduction. For example, "N" with -40 adds -40 to dDed_nCPF.
                                if (cpfType != string.Empty && cpfType == "N")
                                {
                                    if (Convert.ToDecimal(pr["AMT_EE"]) > 0)
                                        dAlw_nCPF = dAlw_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                                    else
                                        dDed_nCPF = dDed_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                                }
                                if (cpfType != string.Empty && (cpfType == "O" || cpfType == "A"))
                                {
                                    if (Convert.ToDecimal(pr["AMT_EE"]) > 0)
                                        dAlw_CPF = dAlw_CPF + Convert.ToDecimal(pr["AMT_EE"]);
                                    else
                                        dDed_CPF = dDed_CPF + Convert.ToDecimal(pr["AMT_EE"]);
                                }
                                if ((Convert.ToDecimal(pr["AMT_EE"]) < 0 && pr["PAYCODE"].ToString().Trim() == "CDAC") || pr["PAYCODE"].ToString().Trim() == "SINDA" || pr["PAYCODE"].ToString().Trim() == "EUCF" || pr["PAYCODE"].ToString().Trim() == "MOSQ" || pr["PAYCODE"].ToString().Trim() == "COMC")
                                    dLevy = dLevy + Convert.ToDecimal(pr["AMT_EE"]);
                            }
                        }
                    }
                }
                if (rowsNPl != null && rowsNPl.Length > 0)
                {
                    DataTable dt1 = rowsNPl.CopyToDataTable<DataRow>();
                    foreach (DataRow pr in dt1.Rows)
                    {
                        // NPL rows carry their own CPFTYPE instead of a master lookup.
                        if (pr["CPFTYPE"].ToString().Trim() == "N")
                        {
                            if (Convert.ToDecimal(pr["AMT_EE"]) > 0)
                                dAlw_nCPF = dAlw_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                            else
                                dDed_nCPF = dDed_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                        }
                        // For "A" and "O", positive amounts go to the CPF allowance total. A
                        // negative "A" amount goes to the non-CPF deduction total. Anything else
                        // goes to the CPF deduction total. For example, "A" with -50 adds to
                        // DED_NCPF, "O" with -50 adds to DED_CPF, and "A" with 0 adds 0 to
                        // DED_CPF.
                        if (pr["CPFTYPE"].ToString().Trim() == "A" || pr["CPFTYPE"].ToString().Trim() == "O")
                        {
                            if (Convert.ToDecimal(pr["AMT_EE"]) > 0)
                                dAlw_CPF = dAlw_CPF + Convert.ToDecimal(pr["AMT_EE"]);
                            else if (pr["CPFTYPE"].ToString().Trim() == "A" && Convert.ToDecimal(pr["AMT_EE"]) < 0)
                                dDed_nCPF = dDed_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                            else
                                dDed_CPF = dDed_CPF + Convert.ToDecimal(pr["AMT_EE"]);
                        }
                    }
                }
                // These six totals are always written, even as 0 when no rows matched.
                drFinal["ALW_CPF"] = dAlw_CPF;
                drFinal["DED_CPF"] = dDed_CPF;
                drFinal["ALW_NCPF"] = dAlw_nCPF;
                drFinal["DED_NCPF"] = dDed_nCPF;
                drFinal["FIXEDOT1_5"] = FixedOT;
                drFinal["NSP"] = NSP;
                // Each wage row fills the field tied to its pay code, and a later row with the
                // same code overwrites the earlier one. Fields whose code never appears keep
                // whatever drFinal already held.
                if (rowsWages != null && rowsWages.Length > 0)
                {
                    DataTable dt1 = rowsWages.CopyToDataTable<DataRow>();
                    foreach (DataRow pr in dt1.Rows)
                    {
                        TP = pr["EMP_NO"].ToString().Trim() + " - " + pr["PAYCODE"].ToString().Trim() + " - Amount " + pr["AMT_EE"].ToString().Trim();
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "BASIC"))
                        {
                            // The BASIC row also supplies WORK_DAY, taken from its FREQUENCY.
                            drFinal["BASICSALARY"] = pr["AMT_EE"];
                            drFinal["WORK_DAY"] = pr["FREQUENCY"];
                        }
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString().Trim(), "NETT_WAGE"))
                        {
                            // NEG_AMT repeats a negative net pay and is 0 otherwise. For example,
                            // a net wage of -120 sets NETPAY and NEG_AMT to -120, while 2500 sets
                            // NEG_AMT to 0.
                            drFinal["NETPAY"] = pr["AMT_EE"];
                            if (Convert.ToDecimal(pr["AMT_EE"]) < 0)
                                drFinal["NEG_AMT"] = pr["AMT_EE"];
                            else
                                drFinal["NEG_AMT"] = 0;
                        }
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "OTAMT"))
                            drFinal["OT_AMT"] = pr["AMT_EE"];
                        // The CPFEMP row supplies both CPF fields: the employee share from AMT_EE
                        // and the employer share from AMT_ER.
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "CPFEMP"))
                            drFinal["CPFEE"] = pr["AMT_EE"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "CPFEMP"))
                            drFinal["CPFER"] = pr["AMT_ER"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "SDF"))
                            drFinal["SDF"] = pr["AMT_ER"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "FWL"))
                            drFinal["FAW"] = pr["AMT_EE"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "ANLV_BAL"))
                            drFinal["MSO"] = pr["AMT_EE"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "GROSS_WAGE"))
                            drFinal["GROSS"] = pr["AMT_EE"];
                    }

                }
                if (rowsRd != null && rowsRd.Length > 0)
                {
                    DataTable dt1 = rowsRd.CopyToDataTable<DataRow>();
                    // RD amounts are added on top of OTAMT. When no OTAMT wage row was set,
                    // a DBNull drFinal["OT_AMT"] counts as 0.
                    decimal Amt = drFinal["OT_AMT"] == System.DBNull.Value ? 0 : Convert.ToDecimal(drFinal["OT_AMT"]); ;
                    decimal RdAmt = 0;
                    foreach (DataRow pr in dt1.Rows)
                    {
                        RdAmt = RdAmt + Convert.ToDecimal(pr["AMT_EE"]);
                    }
                    // For example, an OTAMT of 100 and RD rows of 20 and 30 leave OT_AMT at 150.
                    drFinal["OT_AMT"] = RdAmt + Amt;
                }

                if (rowsBank != null && rowsBank.Length > 0)
                {
                    DataTable dt1 = rowsBank.CopyToDataTable<DataRow>();
                    decimal CashAmt = 0;
                    decimal ChqAmt = 0;
                    decimal BankAmt = 0;
                    foreach (DataRow pr in dt1.Rows)
                    {
                        // Rows are classed by payment method in order: BANK_ID CASH first, then
                        // CHEQ, then an account number longer than four characters. A row matching
                        // none of these is not counted. Without bank rows, the three amount fields
                        // are left untouched.
                        if (pr != null && this.IsPayCodeFound(pr["BANK_ID"].ToString(), "CASH"))
                            CashAmt = CashAmt + Convert.ToDecimal(pr["TRAN_AMT"]);
                        else if (pr != null && this.IsPayCodeFound(pr["BANK_ID"].ToString(), "CHEQ"))
                            ChqAmt = ChqAmt + Convert.ToDecimal(pr["TRAN_AMT"]);
                        else if (pr != null && this.IsLenght(pr["BANK_AC_NO"].ToString(), 4))
                            BankAmt = BankAmt + Convert.ToDecimal(pr["TRAN_AMT"]);
                    }
                    drFinal["CASH_AMT"] = CashAmt;
                    drFinal["CHEQ_AMT"] = ChqAmt;
                    drFinal["BNK_AMT"] = BankAmt;
                }

                // These four CPF fields are copied as-is from the employee row.
                drFinal["AWCPFEMPER"] = row["AWCPFEMPER"];
                drFinal["OWCPFEMPER"] = row["OWCPFEMPER"];
                drFinal["AWCPFEMPEE"] = row["AWCPFEMPEE"];
                drFinal["OWCPFEMPEE"] = row["OWCPFEMPEE"];

                // Fields still DBNull become 0 here, because Convert.ToDecimal throws on DBNull in
                // the two totals below.
                if (drFinal["CPFEE"] == System.DBNull.Value)
                    drFinal["CPFEE"] = 0;
                if (drFinal["CPFER"] == System.DBNull.Value)
                    drFinal["CPFER"] = 0;
                if (drFinal["BASICSALARY"] == System.DBNull.Value)
                    drFinal["BASICSALARY"] = 0;
                if (drFinal["FIXEDOT1_5"] == System.DBNull.Value)
                    drFinal["FIXEDOT1_5"] = 0;



                // For example, CPFEE -200 and CPFER 170 give TOTALCPF = 200 + 170 = 370.
                drFinal["TOTALCPF"] = Convert.ToDecimal(drFinal["CPFEE"]) * -1 + Convert.ToDecimal(drFinal["CPFER"]);
                // For example, BASICSALARY 3000 and FIXEDOT1_5 150 give BASIC 3150.
                drFinal["BASIC"] = Convert.ToDecimal(drFinal["BASICSALARY"]) + Convert.ToDecimal(drFinal["FIXEDOT1_5"]);
            }
            catch (Exception ex)
            {
                // The new exception's message starts with the last wage row reached, such as "E001
                // - BASIC - Amount 3000". It is empty when the failure came before the wage rows.
                throw new Exception(TP + "\r\n" + ex.Message);
            }

        }

        /// <summary>
        /// Compares the trimmed pay code with code, ignoring case. For example, " basic " matches
        /// "BASIC". A null pay code never matches. Only Paycode is trimmed, so code must be given
        /// without padding.
        /// </summary>
        private bool IsPayCodeFound(string Paycode, string code)
        {
            if (Paycode == null)
            {
                return false;
            }
            else if (code.Equals(Paycode.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the value is strictly longer than the limit. With 4, "12345" passes and
        /// "1234" does not. Null gives false.
        /// </summary>
        private bool IsLenght(string Value, int ValidateLenght)
        {
            if (Value == null)
            {
                return false;
            }
            else if (Value.Length > ValidateLenght)
            {
                return true;
            }
            return false;
        }

        //================================================END API CODE==================================================

        public bool InsertApiTotalSalary(string company,string department, 
            double freq, double totalSalary,
            string period, string timestamp,
            DbConnect db)
        {
            // Keys carry db.ParamSyntax while the SQL below keeps "@" unchanged.
            Dictionary<string, object> parms = new Dictionary<string, object>() { { db.ParamSyntax + "COMPANY", company }, { db.ParamSyntax + "FREQ", freq }, { db.ParamSyntax + "TOTAL_SALARY", totalSalary }, { db.ParamSyntax + "PERIOD", period }, { db.ParamSyntax + "DEPARTMENT", department }, { db.ParamSyntax + "TIMESTAMP", timestamp } };

            // Returns false and sets ErrMsg when the insert fails, and true otherwise.
            string sql = "INSERT INTO API_TOTAL_SALARY(COMPANY,DEPARTMENT,FREQ,TOTAL_SALARY,PERIOD,TIMESTAMP)" +
                "VALUES(@COMPANY,@DEPARTMENT,@FREQ,@TOTAL_SALARY,@PERIOD,@TIMESTAMP)";

            if (!db.ExecuteNonQuery(sql, false, parms))
            {
                this.ErrMsg = db.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the API_TOTAL_SALARY rows for a period whose department is in a comma-separated
        /// list. Each department is bound as its own parameter. The result is a DataSet holding a
        /// single table, which is empty when the query fails.
        /// </summary>
        public DataSet LoadApiTotalSalaryByPeriod(string period, string departmentList,DbConnect db)
        {
            // A null list becomes one empty department, so the IN clause always has at least one
            // parameter.
            string[] departments = (departmentList ?? string.Empty).Split(',');
            List<string> departmentParams = new List<string>();
            for (int i = 0; i < departments.Length; i++)
                departmentParams.Add("@DEPARTMENT" + i);

            string sql = "SELECT * FROM API_TOTAL_SALARY WHERE PERIOD=@PERIOD AND DEPARTMENT IN (" + string.Join(",", departmentParams) + ")";

            // Every "@" is rewritten after the placeholders are added, so the department markers
            // get the provider's syntax as well.
            sql = sql.Replace("@", db.ParamSyntax);

            Dictionary<string, object> parms = new Dictionary<string, object>() { { db.ParamSyntax + "PERIOD", period } };
            for (int i = 0; i < departments.Length; i++)
                parms.Add(db.ParamSyntax + "DEPARTMENT" + i, departments[i].Trim().Trim('\''));

            DataTable dt = new DataTable();
            if (!db.FillTable(sql, false, ref dt, parms))
                this.ErrMsg = db.ErrMsg;

            DataSet ds = new DataSet();
            ds.Tables.Add(dt);

            return ds;            
        }

    }

}
