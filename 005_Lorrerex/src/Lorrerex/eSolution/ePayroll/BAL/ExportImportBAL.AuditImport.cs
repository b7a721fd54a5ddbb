using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.BAL;

using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using EpayrollServiceLibrary;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        protected bool IsImportLevBefScheme(string ColumnName)
        {
            string[] strArray = new string[] { "LEAVE_SCHEME", "BENEFIT_SCHEME", "LV_EFF_DATE", "BF_EFF_DATE" };

            int i = Array.IndexOf(strArray, ColumnName);
            if (i > -1)
            {
                return true;
            }
            else
                return false;
        }

        protected bool IsSalaryFieldContain(string ColumnName)
        {
            string[] strArray = new string[] { "OLD_SALARY", "NEW_SALARY", "INCREMENT_AMT" };

            int i = Array.IndexOf(strArray, ColumnName);
            if (i > -1)
            {
                return true;
            }
            else
                return false;
        }

        protected bool IsImportEmployeeAddress6(string ColumnName)
        {
            string[] strArray = new string[] { "ADDR1", "ADDR2", "ADDR3", "EMAIL_AC_NO", "MOBILE_PHONE", "TEL_EXT", "TEL_NO_HOME", "POSTAL_CODE" };

            int i = Array.IndexOf(strArray, ColumnName);
            if (i > -1)
            {
                return true;
            }
            else
                return false;
        }

        protected void AuditImportByTable(DataTable dtImportDate, DataTable dtExist, string TableName, string UserID, string Period, string Cycle, DbUtil.DbConnect DbConn, string otherDesc)
        {

            DAL.AuditDAL oAuditData = new DAL.AuditDAL();
            DataTable dtAudit = oAuditData.CreateAuditTable2(DbConn);
            BO.Audit oAuditBO = new BO.Audit();

            // A record with no stored row is treated as an INSERT, and every column is audited
            // with an empty OLD_VALUE.
            bool bnew = false;
            if (dtExist != null && dtExist.Rows.Count > 0)
                bnew = false;
            else
                bnew = true;

            foreach (DataColumn dc in dtImportDate.Columns)
            {
                #region audit record for each field

                // Status columns are written by the import itself and are never part of the stored
                // record, so they are left out of the audit.
                if (dc.ColumnName.ToUpper() == "IMPORT_STATUS" || dc.ColumnName.ToUpper() == "IMPORT_MESSAGE")
                {
                    continue;
                }

                // One audit row is built per column, not per data row. If several import rows are
                // passed, FIELDNAME, NEW_VALUE and EMP_NO end up holding the last row's values. A
                // change in any row sets isChange.
                DataRow oRow = dtAudit.NewRow();
                oRow["USERID"] = AuditUser;
                oRow["TABLENAME"] = TableName;
                oRow["OP"] = bnew == true ? "INSERT" : "UPDATE";
                oRow["TRANSTAMP"] = DateTime.Now;
                oRow["OTHER_DESC"] = otherDesc;
                oRow["PERIOD"] = Period;
                oRow["CYCLE"] = Cycle;
                oRow["OLD_VALUE"] = "";
                oRow["EMP_NO"] = string.Empty;

                Boolean isChange = false;

                string _columnTypeName = string.Empty;

                foreach (DataRow dr in dtImportDate.Rows)
                {
                    oRow["FIELDNAME"] = dc.ColumnName;
                    oRow["NEW_VALUE"] = dr[dc.ColumnName].ToString();

                    if (dtImportDate.Columns.Contains("EMP_NO"))
                    {
                        oRow["EMP_NO"] = dr["EMP_NO"].ToString();
                    }

                    // Every comparison is against dtExist.Rows[0], so dtExist is expected to hold
                    // the single stored row for the record being imported.
                    if (bnew == false)
                    {
                        if (dtExist.Columns.Contains(dc.ColumnName))
                        {
                            _columnTypeName = dtExist.Columns[dc.ColumnName].DataType.Name.ToLower();

                            if (_columnTypeName == "double" || _columnTypeName == "float" || _columnTypeName == "decimal")
                            {
                                // Blank values are written back into both tables as 0 before
                                // comparing, so the caller's DataTables are changed. A blank and a
                                // stored 0 then count as equal.
                                if (dr[dc.ColumnName].ToString() == "") dr[dc.ColumnName] = 0;
                                if (dtExist.Rows[0][dc.ColumnName].ToString() == "") dtExist.Rows[0][dc.ColumnName] = 0;

                                if (Convert.ToDecimal(dr[dc.ColumnName]) != Convert.ToDecimal(dtExist.Rows[0][dc.ColumnName]))
                                {
                                    isChange = true;
                                    oRow["OLD_VALUE"] = dtExist.Rows[0][dc.ColumnName].ToString();
                                }
                            }
                            else if (_columnTypeName == "datetime")
                            {
                                // DateTime.MinValue stands in for a blank date on both sides, so
                                // blank against blank is no change. A stored blank audits as the
                                // MinValue text.
                                if (dr[dc.ColumnName].ToString() == "") dr[dc.ColumnName] = DateTime.MinValue;
                                if (dtExist.Rows[0][dc.ColumnName].ToString() == "") dtExist.Rows[0][dc.ColumnName] = DateTime.MinValue;

                                if (Convert.ToDateTime(dr[dc.ColumnName]) != Convert.ToDateTime(dtExist.Rows[0][dc.ColumnName]))
                                {
                                    isChange = true;
                                    oRow["OLD_VALUE"] = dtExist.Rows[0][dc.ColumnName].ToString();
                                }
                            }
                            else if (_columnTypeName == "int" || _columnTypeName == "int64" || _columnTypeName == "int32" || _columnTypeName == "int16" || _columnTypeName == "integer")
                            {
                                // Integer columns are compared as decimal so that, for example, 5
                                // and "5" read from different sources compare equal.
                                if (dr[dc.ColumnName].ToString() == "") dr[dc.ColumnName] = 0;
                                if (dtExist.Rows[0][dc.ColumnName].ToString() == "") dtExist.Rows[0][dc.ColumnName] = 0;

                                if (Convert.ToDecimal(dr[dc.ColumnName]) != Convert.ToDecimal(dtExist.Rows[0][dc.ColumnName]))
                                {
                                    isChange = true;
                                    oRow["OLD_VALUE"] = dtExist.Rows[0][dc.ColumnName].ToString();
                                } 
                            }
                            else if (_columnTypeName == "boolean")
                            {
                                // The stored flag must parse as "True" or "False". A blank is taken
                                // as false; a "1" here makes Convert.ToBoolean throw.
                                bool col1 = dtExist.Rows[0][dc.ColumnName].ToString().Trim() != "" && Convert.ToBoolean(dtExist.Rows[0][dc.ColumnName].ToString().Trim());

                                bool col2 = false;

                                // Only the import text "1" means true. Any other value, including
                                // "true", is taken as false.
                                if (dr[dc.ColumnName].ToString().Trim() == "1") col2 = true;

                                if (Convert.ToBoolean(col1) != Convert.ToBoolean(col2))
                                {
                                    isChange = true;

                                    // Both sides are recorded as booleans here, replacing the raw
                                    // import text set above.
                                    oRow["OLD_VALUE"] = Convert.ToBoolean(col1);
                                    oRow["NEW_VALUE"] = Convert.ToBoolean(col2);
                                }
                            }
                            else
                            {
                                if (dr[dc.ColumnName].ToString().Trim() != dtExist.Rows[0][dc.ColumnName].ToString().Trim())
                                {
                                    isChange = true;
                                    oRow["OLD_VALUE"] = dtExist.Rows[0][dc.ColumnName].ToString().Trim();
                                }
                            }
                        }
                    }
                    else
                    {
                        //new, create a audit, old_value empty.

                        isChange = true;
                    }
                }
                if (isChange) dtAudit.Rows.Add(oRow);
                #endregion
            }

            if (dtAudit != null && dtAudit.Rows.Count > 0)
            {
                // Passing the connection's transaction makes the audit rows commit or roll back
                // together with the import. CheckConstraints and FireTriggers make AUDITMAIN apply
                // its constraints and triggers as a normal insert would.
                SqlBulkCopy sbc = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                sbc.DestinationTableName = "AUDITMAIN";

                foreach (DataColumn c in dtAudit.Columns)
                    sbc.ColumnMappings.Add(c.ToString(), c.ToString());

                // write the data in the "dataTable"
                sbc.WriteToServer(dtAudit);
                sbc.Close();
            }
        }

        /// <summary>
        /// Same field-level audit as AuditImportByTable, with a fixed description for career
        /// imports. This one keeps IMPORT_STATUS and IMPORT_MESSAGE columns and has no boolean
        /// branch, so flags are compared as trimmed text.
        /// </summary>
        protected void AuditImportEmpros(DataTable dtImportDate, DataTable dtExist, string TableName, string UserID, string Period, string Cycle, DbUtil.DbConnect DbConn)
        {
            #region Audit

            DAL.AuditDAL oAuditData = new DAL.AuditDAL();
            DataTable dtAudit = oAuditData.CreateAuditTable2(DbConn);

            BO.Audit oAuditBO = new BO.Audit();

            bool bnew = false;
            if (dtExist != null && dtExist.Rows.Count > 0)
                bnew = false;
            else
                bnew = true;

            foreach (DataColumn dc in dtImportDate.Columns)
            {
                DataRow oRow = dtAudit.NewRow();
                oRow["USERID"] = AuditUser;
                oRow["TABLENAME"] = TableName;
                oRow["OP"] = bnew == true ? "INSERT" : "UPDATE";
                oRow["TRANSTAMP"] = DateTime.Now;
                oRow["OTHER_DESC"] = "Import Career Record.";
                oRow["PERIOD"] = Period;
                oRow["CYCLE"] = Cycle;
                oRow["OLD_VALUE"] = "";
                oRow["EMP_NO"] = string.Empty;

                Boolean isChange = false;

                string _columnTypeName = string.Empty;

                foreach (DataRow dr in dtImportDate.Rows)
                {
                    oRow["FIELDNAME"] = dc.ColumnName;
                    oRow["NEW_VALUE"] = dr[dc.ColumnName].ToString();

                    if (dtImportDate.Columns.Contains("EMP_NO"))
                    {
                        oRow["EMP_NO"] = dr["EMP_NO"].ToString();
                    }


                    if (bnew == false)
                    {
                        if (dtExist.Columns.Contains(dc.ColumnName))
                        {
                            _columnTypeName = dtExist.Columns[dc.ColumnName].DataType.Name.ToLower();

                            if (_columnTypeName == "double" || _columnTypeName == "float" || _columnTypeName == "decimal")
                            {
                                // Blank numbers become 0 in both the caller's tables before
                                // comparing, so blank and stored 0 count as equal.
                                if (dr[dc.ColumnName].ToString() == "") dr[dc.ColumnName] = 0;
                                if (dtExist.Rows[0][dc.ColumnName].ToString() == "") dtExist.Rows[0][dc.ColumnName] = 0;

                                if (Convert.ToDecimal(dr[dc.ColumnName]) != Convert.ToDecimal(dtExist.Rows[0][dc.ColumnName]))
                                {
                                    isChange = true;
                                    oRow["OLD_VALUE"] = dtExist.Rows[0][dc.ColumnName].ToString();
                                }
                            }
                            else if (_columnTypeName == "datetime")
                            {
                                // MinValue stands in for a blank date on both sides.
                                if (dr[dc.ColumnName].ToString() == "") dr[dc.ColumnName] = DateTime.MinValue;
                                if (dtExist.Rows[0][dc.ColumnName].ToString() == "") dtExist.Rows[0][dc.ColumnName] = DateTime.MinValue;

                                if (Convert.ToDateTime(dr[dc.ColumnName]) != Convert.ToDateTime(dtExist.Rows[0][dc.ColumnName]))
                                {
                                    isChange = true;
                                    oRow["OLD_VALUE"] = dtExist.Rows[0][dc.ColumnName].ToString();
                                }
                            }
                            else if (_columnTypeName == "int" || _columnTypeName == "int64" || _columnTypeName == "int32" || _columnTypeName == "int16" || _columnTypeName == "integer")
                            {
                                if (dr[dc.ColumnName].ToString() == "") dr[dc.ColumnName] = 0;
                                if (dtExist.Rows[0][dc.ColumnName].ToString() == "") dtExist.Rows[0][dc.ColumnName] = 0;

                                if (Convert.ToDecimal(dr[dc.ColumnName]) != Convert.ToDecimal(dtExist.Rows[0][dc.ColumnName]))
                                {
                                    isChange = true;
                                    oRow["OLD_VALUE"] = dtExist.Rows[0][dc.ColumnName].ToString();
                                }
                            }
                            else
                            {
                                if (dr[dc.ColumnName].ToString().Trim() != dtExist.Rows[0][dc.ColumnName].ToString().Trim())
                                {
                                    isChange = true;
                                    oRow["OLD_VALUE"] = dtExist.Rows[0][dc.ColumnName].ToString().Trim();
                                }
                            }

                        }
                    }
                    else
                    {
                        //new, create a audit, old_value empty.
                        isChange = true;
                    }

                }
                if (isChange) dtAudit.Rows.Add(oRow);
            }

            if (dtAudit != null && dtAudit.Rows.Count > 0)
            {
                // The bulk copy joins the current transaction, so the audit rows roll back with a
                // failed import.
                SqlBulkCopy sbc = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                sbc.DestinationTableName = "AUDITMAIN";

                foreach (DataColumn c in dtAudit.Columns)
                    sbc.ColumnMappings.Add(c.ToString(), c.ToString());

                // write the data in the "dataTable"
                sbc.WriteToServer(dtAudit);
                sbc.Close();
            }

            #endregion
        }

        /// <summary>
        /// Rebuilds the default cost-centre split for every employee returned by QueryAll in the
        /// given period. It then clears the cost centres of the employees in importData.
        /// </summary>
        private void DefaultValueUpdate(DataTable importData, string EmpCol, string QueryAll, string Period, DbUtil.DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("EMPCODE", typeof(string)));
            dt.Columns.Add(new DataColumn("PERIOD", typeof(string)));
            dt.Columns.Add(new DataColumn("COST_CENTRE", typeof(string)));
            dt.Columns.Add(new DataColumn("DEPARTMENT", typeof(string)));
            dt.Columns.Add(new DataColumn("D_PERCENT", typeof(double)));

            DAL.EmployeeDAL oEmpData = new DAL.EmployeeDAL();

            //to all the employee
            DataTable dtSecCode = oEmpData.GetSectionCodeAll(QueryAll, dbconn);
            string dept = string.Empty;
            string section = string.Empty;
            string empno = string.Empty;

            foreach (DataRow dr in dtSecCode.Rows)
            {
                section = dr["SECTION_CODE"].ToString().Trim();
                dept = dr["DEPARTMENT_CODE"].ToString().Trim();
                empno = dr["EMP_NO"].ToString().Trim();

                bool bSave = false;

                DataRow drCost = dt.NewRow();

                // Rule order matters. Any department except PRODUCT goes to HQ/HQ unless it is in
                // the two IT sections. Those sections go to HQ/IT. A PRODUCT employee in any other
                // section gets no row.
                if ((dept != "PRODUCT") && (section != "102ITY01" && section != "104ITY01"))
                {
                    drCost["COST_CENTRE"] = "HQ";
                    drCost["DEPARTMENT"] = "HQ";
                    // Each employee gets a single row carrying the whole 100 percent.
                    drCost["D_PERCENT"] = 100;
                    bSave = true;
                }
                else if (section == "102ITY01" || section == "104ITY01")
                {
                    drCost["COST_CENTRE"] = "HQ";
                    drCost["DEPARTMENT"] = "IT";
                    drCost["D_PERCENT"] = 100;
                    bSave = true;
                }

                // This check runs after the ones above and overwrites them. The two CHN03 sections
                // go to CHINA/DMHI in any department, including PRODUCT.
                if (section == "102CHN03" || section == "104CHN03")
                {
                    drCost["COST_CENTRE"] = "CHINA";
                    drCost["DEPARTMENT"] = "DMHI";
                    drCost["D_PERCENT"] = 100;
                    bSave = true;
                }

                if (bSave)
                {
                    drCost["PERIOD"] = Period;
                    drCost["EMPCODE"] = empno;
                    dt.Rows.Add(drCost);
                }
            }
            string str = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                // Codes are joined with "','", so for A and B the list reads A','B. Each code is
                // escaped first so a quote inside a code stays inside its literal.
                str = string.Join("','", dt.AsEnumerable().Select(x => EscapeSqlLiteral(x.Field<string>("EMPCODE").ToString().Trim())).ToArray());
                // Existing rows for these employees in this period are deleted before the bulk
                // insert so that each employee keeps only the new default row.
                oEmpData.DeleteAllCostCenter(str, Period, dbconn);

                SqlBulkCopy sbc = new SqlBulkCopy((SqlConnection)dbconn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)dbconn.dbTrans);
                sbc.DestinationTableName = "COSTCTR";

                foreach (DataColumn c in dt.Columns)
                    sbc.ColumnMappings.Add(c.ToString(), c.ToString());
                // write the data in the "dataTable"
                sbc.WriteToServer(dt);
                sbc.Close();
            }

            // This runs after the insert. An imported employee who also got a default row above is
            // left with no cost centre for the period.
            str = string.Join("','", importData.AsEnumerable().Select(x => EscapeSqlLiteral(x.Field<string>(EmpCol).ToString().Trim())).ToArray());
            // An empty import table gives an empty list, and no delete is made.
            if (str != string.Empty)
                oEmpData.DeleteAllCostCenter(str, Period, dbconn);
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubling single quotes keeps a value inside a quoted SQL literal. Null becomes
            // empty.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns an empty string when the number is valid, otherwise the error text.
        /// </summary>
        private string ValidateEmpNo(string code)
        {
            string ErrorMessage = string.Empty;

            // The pattern matches any single character outside letters, digits, underscore and
            // dash, so one such character fails the whole number. An empty number passes.
            string expression = "[^a-zA-Z0-9_-]";

            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(expression, System.Text.RegularExpressions.RegexOptions.Compiled);

            if (r.IsMatch(code))
            {
                return "Employee No " + code + " has invalid characters. Only alphanumeric , dashes(-) or underscores(_) is allowed.";
            }

            return "";
        }

        private string ValidateCode(string code)
        {
            string ErrorMessage = string.Empty;

            // Same rule as ValidateEmpNo, but whitespace is also allowed.
            string expression = "[^a-zA-Z0-9_\\-\\s]";

            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(expression, System.Text.RegularExpressions.RegexOptions.Compiled);

            if (r.IsMatch(code))
            {
                return "Code " + code + " has invalid characters. Only alphanumeric, spaces, dashes(-) or underscores(_) is allowed.";
            }

            return "";
        }

        /// <summary>
        /// Runs one named import inside a single transaction. Results are written into the rows of
        /// ds.Tables[0], and ds is returned to the caller. Unknown import names change nothing and
        /// still commit.
        /// </summary>
        public DataSet ProcessImportFromAPI(DataSet ds, string ImportName, string ClientName, AccessToken access)
        {
            var dbtoken = MiscBAL.initsqlserverDbToken(access);

            OpenDB(dbtoken);
            zo.TransBegin();
            DataTable dtResult = new DataTable();
            try
            {
                DataTable dtAdditionalData = new DataTable();
                if (ds != null && ds.Tables.Count > 0)
                    dtResult = ds.Tables[0];

                // Only the EMPLOYEE import uses a second table. The other imports ignore it.
                if (ImportName == "EMPLOYEE" && ds.Tables.Count > 1)
                    dtAdditionalData = ds.Tables[1];

                // The country is forced on the passed token for every import.
                access.Country = "SINGAPORE";

                if (ImportName == "EMPLOYEE")
                    ApiProcessImportEmployee(ref dtResult , ref dtAdditionalData , access.User.UserID, zo, access);
                else if (ImportName == "CODE")
                    ApiProcessImportCodeMaster(ref dtResult, access.User.UserID);
                else if (ImportName == "EMP_ALW")
                    ApiProcessImportFixAllowance(ref dtResult, access.User.UserID);
                else if (ImportName == "EMP_PROS")
                    ApiProcessImportCareer(ref dtResult, access.User.UserID, zo, access);

                zo.TransCommit();
            }
            catch (Exception ex)
            {
                zo.TransRollback();
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    // Only the first row is marked Fail, and the other rows keep whatever status
                    // they had.
                    dtResult.Rows[0]["IMPORT_STATUS"] = "Fail";
                    dtResult.Rows[0]["IMPORT_MESSAGE"] = ex.Message;
                }
            }
            CloseDB();

            return ds;
        }

        /// <summary>
        /// Validates every row first and writes nothing if any row fails. Only then does it apply
        /// NEW, UPDATE and DELETE row by row. Returns null for a missing or empty table.
        /// </summary>
        private DataTable ApiProcessImportCodeMaster(ref DataTable dt, string UserID)
        {
               if (dt == null || dt.Rows.Count == 0) return null;

               DAL.CodeDAL oCodeData = new DAL.CodeDAL();

            DAL.CategoryDAL _Categorydal = new DAL.CategoryDAL();

            try
            {
                var CountRow = 0;
                bool IsError = false;
                foreach (DataRow erow in dt.Rows)
                {
                    Code oData = new Code();

                    var status = erow["RECORD_STATUS"].ToString().Trim().ToUpper();

                    oData.CODE = erow["CODE"].ToString().Trim();
                    oData.Category.Code = erow["CATEGORY"].ToString().Trim();
                    oData.DESC = erow["DESC"].ToString().Trim();
                    oData.Description = oData.DESC;

                    string result = "";
                    // A blank status also fails the next check, so it gets both messages.
                    if (status == "") result += "Status code cannot blank.\r\n";
                    if (status != "NEW" && status != "UPDATE" && status != "DELETE") result += "Invalid status code.";
                    // Row numbers here start at 0.
                    if (oData.CODE == "") result += "Row number: " + CountRow.ToString() + "- Code cannot blank.";
                    if (oData.Category.Code == "") result += "Row number: " + CountRow.ToString() + "- Categoy cannot blank.";
                    if ((status == "NEW" || status == "UPDATE") && oData.Description == string.Empty) result += "Row number: " + CountRow.ToString() + "- Description cannot blank.";

                    if (result != string.Empty)
                    {
                        erow["IMPORT_STATUS"] = "Fail";
                        erow["IMPORT_MESSAGE"] = result;
                        IsError = true;
                    }
                    CountRow++;
                }

                // Returning here leaves the database untouched, and the caller still commits the
                // empty transaction.
                if (IsError) return dt;

                foreach (DataRow drow in dt.Rows)
                {
                    Code oData = new Code();

                    var status = drow["RECORD_STATUS"].ToString().Trim().ToUpper();

                    oData.CODE = drow["CODE"].ToString().Trim();
                    oData.Category.Code = drow["CATEGORY"].ToString().Trim();
                    oData.DESC = drow["DESC"].ToString().Trim();
                    oData.Description = oData.DESC;

                    List<Search> oSearch = new List<Search>();

                    Search oSrch = new Search();
                    oSrch.SearchType = "CODE";
                    oSrch.SearchParam = oData.CODE;
                    oSearch.Add(oSrch);

                    oSrch = new Search();
                    oSrch.SearchType = "CATEGORY";
                    oSrch.SearchParam = oData.Category.Code;
                    oSearch.Add(oSrch);

                    bool bDataExist = false;

                    // Existence is checked by code and category together, so the same code may
                    // exist under other categories.
                    if (oCodeData.LoadByCodeAndCategory(oData, zo) > 0) bDataExist = true;

                    if (status == "NEW")
                    {
                        if (bDataExist)
                        {
                            drow["IMPORT_STATUS"] = "Fail";
                            drow["IMPORT_MESSAGE"] = "Code already exist:" + oData.CODE;
                        }
                        else
                        {
                            BO.Category oCategory = new BO.Category();
                            oCategory.Code = oData.Category.Code;
                            // A NEW code takes its group and completion codes from its category.
                            // An unknown category fails the row instead of inserting.
                            DataTable dtCategory = _Categorydal.LoadGroupCodeCodeComplete1AndCodeComplete2ByCode(oCategory, zo);

                            if (dtCategory != null && dtCategory.Rows.Count > 0)
                            {
                                oData.GroupCode = dtCategory.Rows[0]["GROUPCODE"].ToString();
                                oData.CodeComplete1 = dtCategory.Rows[0]["CODE_COMPLETE1"].ToString();
                                oData.CodeComplete2 = dtCategory.Rows[0]["CODE_COMPLETE2"].ToString();
                                oData.IsActive = 1;

                                oCodeData.Insert(oData, zo);

                                InserAndDeleteAuditCaputreByLine("API", true, "", "CODE", "CODE", "", "", oData.CODE, "Category:" + oData.Category.Code, zo, UserID);

                                drow["IMPORT_STATUS"] = "Success";
                                drow["IMPORT_MESSAGE"] = status + " - " + oData.CODE + "," + oData.DESC + "," + oData.Category.Code;

                                dtCategory = null;
                            }
                            else
                            {
                                drow["IMPORT_STATUS"] = "Fail";
                                drow["IMPORT_MESSAGE"] = "Category Code not found: " + oData.Category.Code;
                            }
                        }
                    }
                    else if (status == "UPDATE")
                    {
                        if (!bDataExist)
                        {
                            drow["IMPORT_STATUS"] = "Fail";
                            drow["IMPORT_MESSAGE"] = "Code not found:" + oData.CODE;
                        }
                        else
                        {
                            // The audit compares every import column except the three control
                            // columns, matched by the code and category search.
                            string[] columns = dt.Columns.Cast<DataColumn>()
                                .Select(x => x.ColumnName)
                                .ToArray();

                            columns = columns.Where(val => val != "RECORD_STATUS").ToArray();
                            columns = columns.Where(val => val != "IMPORT_STATUS").ToArray();
                            columns = columns.Where(val => val != "IMPORT_MESSAGE").ToArray();
                        
                            // The audit runs before the update so the stored values it compares
                            // against are still the old ones.
                            UpdateAuditCaptureByRow("API", drow, columns, "", oSearch, "CODE", "", "", "Category:" + oData.Category.Code, zo, UserID);


                            oCodeData.UpdateDescByCodeAndCategory(oData, zo);

                            drow["IMPORT_STATUS"] = "Success";
                            drow["IMPORT_MESSAGE"] = "UPDATE" + " - " + oData.CODE + "," + oData.DESC + "," + oData.Category.Code;

                        }
                    }
                    else if (status == "DELETE")
                    {
                        if (!bDataExist)
                        {
                            drow["IMPORT_STATUS"] = "Fail";
                            drow["IMPORT_MESSAGE"] = "Code not found:" + oData.CODE;
                        }
                        else
                        {
                            oCodeData.DeleteByCodeAndCategory(oData, zo);

                            drow["IMPORT_STATUS"] = "Success";
                            drow["IMPORT_MESSAGE"] = status + " - " + oData.CODE + "," + oData.DESC + "," + oData.Category.Code;

                            // The delete audit is written after the delete but in the same
                            // transaction, so a rollback removes both.
                            InserAndDeleteAuditCaputreByLine("API", false, "", "CODE", "CODE", "", "", oData.CODE, "Category:" + oData.Category.Code, zo, UserID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrowing sends the failure to ProcessImportFromAPI, which rolls back the whole
                // import.
                throw ex;
            }
            return dt;
        }
    }
}
