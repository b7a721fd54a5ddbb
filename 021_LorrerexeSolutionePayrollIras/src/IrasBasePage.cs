/*
 * Gives pages shared helpers for audit logging, payroll data loading, merging adjustment figures
 * into original figures, and copying records into a revised batch. Many methods share the page's
 * DbConn connection and the basePageItem settings object: GetPayrollData fills basePageItem's
 * filter fields, then fills its pay code fields through the pay code getters, then hands it to the
 * report adapter. GenerateRevisedRecord copies records through a stored procedure and can
 * overwrite the copied IR8A_ADJ row with figures from GetPayrollData. It builds one returned
 * string from bracketed table names and error text. Errors are mostly shown through MsgBoxPayroll
 * and returned as false or as text, but GetPayrollData throws when its report or adjustment
 * adapter fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Report;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras
{
    public class IrasBasePage : EPayrollBasePage
    {
        /// <summary>
        /// Per-page settings object shared by the pay code getters and adapters. GetPayrollData
        /// sets its filter fields, GetBenefitInKind writes sBfield into it, and every getter passes
        /// it to CommonAdapter, so the order in which these methods run changes what the adapters
        /// see.
        /// </summary>
        public CommonClass basePageItem { get; set; } = new CommonClass();
        /// <summary>
        /// Writes one audit row per changed key in parameter. When old_Object is given, unchanged
        /// keys and keys with no matching column are skipped. When old_Object is null, every key is
        /// written with no OldValue. The passed audit only supplies the shared description,
        /// operation, employee and table fields.
        /// </summary>
        protected void InsertAuditTrail(Dictionary<string, object> parameter, Audit audit, AuditAdapter auditAdp, DataRow old_Object = null)
        {
            // The try wraps the whole loop, so an exception part way through leaves the rows
            // already inserted in place and skips the remaining keys. A null value in parameter
            // throws on ToString and ends up in this catch.
            try
            {
                // Sort the dictionary by keys
                var sortedParameter = parameter.OrderBy(kvp => kvp.Key).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                // Keys are visited in sorted order, so audit rows for one save are inserted
                // alphabetically by field name.
                foreach (var param in sortedParameter)
                {
                    Audit currentAudit = new Audit();

                    // Check if Old_Object is provided and contains the field
                    if (old_Object != null && old_Object.Table.Columns.Contains(param.Key))
                    {
                        // Attempt to convert both old and new values to decimal
                        decimal newValueOD = 0;
                        // Numeric path: if the new value parses as decimal, the old value is
                        // parsed too and a DBNull or unparseable old value counts as 0. For
                        // example, new "100.50" against old 100.5 is equal and skipped, and new
                        // "0" against a DBNull old value is also skipped.
                        if (decimal.TryParse(param.Value.ToString(), out newValueOD))
                        {
                            decimal oldValueOD = 0;
                            // A DBNull old value is left as 0, so it compares as zero and is
                            // stored as "0" when it differs.
                            if (old_Object[param.Key] != DBNull.Value)
                                decimal.TryParse(old_Object[param.Key].ToString(), out oldValueOD);

                            // Compare the decimal values
                            if (newValueOD.Equals(oldValueOD))
                            {
                                // No change in value; skip logging
                                continue;
                            }
                            else
                            {
                                // The old value is stored as the parsed decimal's text, not the
                                // raw cell text.
                                currentAudit.OldValue = oldValueOD.ToString();
                            }
                        }
                        else
                        {
                            // Non-numeric values; compare strings
                            if (!string.IsNullOrEmpty(param.Value.ToString().Trim()) &&
                                old_Object[param.Key].ToString().Trim() != param.Value.ToString().Trim())
                            {
                                // Text path: the key is logged only when the trimmed new value is
                                // non-empty and differs from the trimmed old text, so blanking a
                                // field is never logged. The comparison uses the old cell's plain
                                // ToString, so an old DateTime includes its time part and can
                                // differ from a date-only new string even for the same day. The
                                // stored OldValue is then reformatted through TryConvertDateTime.
                                currentAudit.OldValue = TryConvertDateTime(old_Object[param.Key]); // Old value
                            }
                            else
                            {
                                // No change in value; skip logging
                                continue;
                            }
                        }
                    }

                    // This check catches only keys whose column is absent from the old row,
                    // because the compare block above runs only when the column exists.
                    if (old_Object != null && old_Object.Table.Columns.Contains(param.Key) == false)
                    {
                        continue;
                    }

                    // Log the change (or all values if Old_Object is not provided)
                    currentAudit.NewValue = TryConvertDateTime(param.Value); // New value
                    currentAudit.Description = audit.Description;
                    currentAudit.Operation = audit.Operation;
                    currentAudit.Empno = audit.Empno;
                    currentAudit.Otherdesciption = audit.Otherdesciption;
                    currentAudit.TableName = audit.TableName;
                    currentAudit.FieldName = param.Key; // Column name
                    // The value written to NewValue goes through TryConvertDateTime, so DateTime
                    // values and date-like strings are stored as yyyy-MM-dd. Each insert uses the
                    // page's shared DbConn.
                    auditAdp.InsertAudit(currentAudit, DbConn); // Insert the audit record
                }
            }
            catch (Exception ex)
            {
                // Handle errors gracefully
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Something wrong with insert audit : " + ex.Message);
                Log("Iras Audit Trail : " + ex.Message);
            }
        }
        /// <summary>
        /// Inserts a single prepared audit entry as given, with no comparison. It returns true on
        /// success. On an exception it shows a warning, logs the message and returns false, unlike
        /// the dictionary overload, which returns nothing.
        /// </summary>
        protected bool InsertAuditTrail(Audit audit, AuditAdapter auditAdp)
        {
            try
            {
                Audit currentAudit = new Audit();
                currentAudit.OldValue = (audit.OldValue); // Old value
                currentAudit.NewValue = (audit.NewValue); // New value
                currentAudit.Description = audit.Description;
                currentAudit.Operation = audit.Operation;
                currentAudit.Empno = audit.Empno;
                currentAudit.Otherdesciption = audit.Otherdesciption;
                currentAudit.TableName = audit.TableName;
                currentAudit.FieldName = audit.FieldName; // Column name
                auditAdp.InsertAudit(currentAudit, DbConn); // Insert the audit record
            }
            catch (Exception ex)
            {
                // Handle errors gracefully
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Something wrong with insert audit : " + ex.Message);
                Log("Iras Audit Trail : " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps every column name to its raw cell value. DBNull stays DBNull.Value, and the
        /// dictionary uses the default case-sensitive string comparer, so later lookups must match
        /// the column name's casing exactly.
        /// </summary>
        public static Dictionary<string, object> ConvertDataRowToDictionary(DataRow row)
        {
            var dictionary = new Dictionary<string, object>();

            foreach (DataColumn column in row.Table.Columns)
            {
                // Map each column name to its value in the row
                dictionary[column.ColumnName] = row[column];
            }

            return dictionary;
        }

        /// <summary>
        /// Copies each entry into a new dictionary that keeps the original's comparer and capacity.
        /// Keys are reused as they are. Each value is replaced by its own Clone() result, so how
        /// deep the copy goes depends on the value type's Clone. A null value throws.
        /// </summary>
        public static Dictionary<TKey, TValue> CloneDictionary<TKey, TValue>(Dictionary<TKey, TValue> original)
        where TValue : ICloneable
        {
            // Create a new dictionary with the same comparer as the original
            var clone = new Dictionary<TKey, TValue>(original.Count, original.Comparer);

            // Deep copy key-value pairs
            foreach (var kvp in original)
            {
                // The cast is needed because ICloneable.Clone returns object. It throws
                // InvalidCastException if a value's Clone returns a different type.
                clone.Add(kvp.Key, (TValue)kvp.Value.Clone());
            }

            return clone;
        }


        /// <summary>
        /// Normalises audit text. A DateTime is formatted with format. A string that
        /// DateTime.TryParse accepts under the current culture is reparsed and reformatted,
        /// dropping any time part with the default format. Anything else returns its ToString,
        /// which is empty for DBNull. A null argument throws.
        /// </summary>
        private string TryConvertDateTime(object dateTime, string format = "yyyy-MM-dd")
        {
            // If the value is a DateTime, format and return it
            if (dateTime is DateTime dt)
            {
                return dt.ToString(format);
            }

            // If the value is a string, attempt to parse it as a DateTime
            if (dateTime is string asString && DateTime.TryParse(asString, out DateTime parsedDateTime))
            {
                return parsedDateTime.ToString(format);
            }

            // Default case: return the value as text
            return dateTime.ToString();
        }

        /// <summary>
        /// Returns a filtered copy of parameter for auditing, leaving the input untouched. Example:
        /// parameter {A:"x", B:0m, C:"1", D:"y"}, currentPageField ["A","B","C"] and defaultValues
        /// {C:"1"}. Step 1 drops D, step 2 drops B, step 3 drops C, and only A remains. The copy
        /// constructor uses the default comparer, so the input dictionary's comparer is not carried
        /// over.
        /// </summary>
        protected Dictionary<string, object> GetAuditParameter(Dictionary<string, object> parameter, string[] currentPageField, Dictionary<string, string> defaultValues = null)
        {
            // Copy the dictionary
            var clone = new Dictionary<string, object>(parameter);

            // Step 1: Remove keys not present in currentPageField
            var keysToRemove = clone.Keys.Where(k => !Array.Exists(currentPageField, element => element == k)).ToList();
            // Keys must match a page field exactly, including case, because Array.Exists uses
            // plain string equality here.
            foreach (var key in keysToRemove)
            {
                clone.Remove(key);
            }

            // Step 2: Remove keys where the value is null, empty, or zero
            var invalidKeys = clone.Where(kvp => !IsValidValue(kvp.Value)).Select(kvp => kvp.Key).ToList();
            // This step runs after step 1, so only page fields are tested. After it no value is
            // null, which lets step 3 call ToString on every value.
            foreach (var key in invalidKeys)
            {
                clone.Remove(key);
            }

            // Step 3: Remove keys based on default values, if defaultValues is provided
            if (defaultValues != null)
            {
                // Defaults are matched by their string forms, so a decimal 1.50m does not match a
                // default of "1.5". Keys without an entry in defaultValues are kept.
                var keysToRemoveDefault = clone.Where(kvp =>
                                                    defaultValues.ContainsKey(kvp.Key) &&
                                                    defaultValues[kvp.Key].ToString() == kvp.Value.ToString())
                                                    .Select(kvp => kvp.Key)
                                                    .ToList();
                foreach (var key in keysToRemoveDefault)
                {
                    clone.Remove(key);
                }
            }
            return clone;
        }

        /// <summary>
        /// Only null, DBNull, empty strings and zero decimal, double or int values count as
        /// invalid. A whitespace-only string or a zero of another numeric type, such as long or
        /// float, is treated as valid.
        /// </summary>
        private bool IsValidValue(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return false; // Null or DBNull values are invalid
            }

            if (value is string stringValue)
            {
                return !string.IsNullOrEmpty(stringValue); // Remove empty strings
            }

            if (value is decimal decimalValue)
            {
                return decimalValue != 0; // Remove zero decimal values
            }

            if (value is double doubleValue)
            {
                return doubleValue != 0; // Remove zero double values
            }

            if (value is int intValue)
            {
                return intValue != 0; // Remove zero integer values
            }

            return true; // Other types are valid by default
        }

        /// <summary>
        /// Returns 0 for a blank or whitespace string. Otherwise it removes every comma before
        /// Convert.ToDecimal, so " 1,234.50 " becomes 1234.50. A null Value throws, and non-numeric
        /// text throws FormatException.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            if (Value.Trim() == string.Empty)
                return 0;
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }

        /// <summary>
        /// Same parsing as the single-argument overload, then scaled. For example, "1,200" with
        /// multiply 12 gives 14400. A blank string returns 0 whatever the multiplier.
        /// </summary>
        protected decimal ConvertToDecimal(string Value, int multiply)
        {
            if (Value.Trim() == string.Empty)
                return 0;
            return Convert.ToDecimal(Value.Trim().Replace(",", "")) * multiply;
        }

        /// <summary>
        /// Maps a batch indicator to a display label, matching case exactly. Only "A" includes the
        /// revision, so "A" with revision 2 gives "Record Type - Amendment Record 2". Any other
        /// indicator, including lower case, returns an empty string.
        /// </summary>
        public string GetRecordType(string batchIndicator, int revision)
        {
            switch (batchIndicator)
            {
                case "O":
                    return "Record Type - Original Record";
                case "A":
                    return $"Record Type - Amendment Record {revision}";
                case "R":
                    return "Record Type - Revised Record";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Loads one employee's figures into dataRow and returns true. It returns false when the
        /// allowance load fails, after showing a warning, or when no income row exists. It closes
        /// the connection and throws when the report or adjustment adapter fails. If an adjustment
        /// record with batch O exists, dataRow is switched to it and its columns are renamed to the
        /// income table's names, so callers read either source with the same column names.
        /// </summary>
        protected bool GetPayrollData(string EmpNo, ref DataRow dataRow, string irasYear, string revision, string company)
        {
            NewReportAdapter DA = new NewReportAdapter();
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable dt_Inco = new DataTable();
            DataTable dt_temp = new DataTable();
            DataTable dt_Adj = new DataTable();
            eIR8AItem eIR8A = new eIR8AItem();
            eIncomeTaxItem item = new eIncomeTaxItem();
            FormsAdapter formsAdapter = new FormsAdapter();

            bool result = false;

            // These basePageItem fields are set before any adapter call, because the getters and
            // adapters below all receive basePageItem.
            basePageItem.sPARAM = "ADJ";
            basePageItem.sEmployeeList = EmpNo;
            // The employee number sits inside a quoted IN list, so EscapeSqlLiteral doubles any
            // single quote before it is concatenated.
            basePageItem.sSubQuery = " AND EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteral(EmpNo) + "')";
            basePageItem.sAdjIrasYear = irasYear;
            basePageItem.sEmpAll_SP = EmpNo;
            basePageItem.bIsFundRound = true;
            basePageItem.bIsRound = false;
            basePageItem.IsMcoVersion = true;
            basePageItem.sBatchIndicator = "O";
            // An empty revision becomes 0. Otherwise Convert.ToInt16 is used, so "3" gives 3, and
            // non-numeric or out-of-range text throws.
            basePageItem.iRevision = revision == string.Empty ? 0 : Convert.ToInt16(revision);
            basePageItem.IsLoadQuery = true;
            basePageItem.sCompanyCode = company;
            basePageItem.sRCBNo = PayrollSession.CompanyRegistrationNumber;


            basePageItem.sPayCodeGrossWage = GetGrossPayCode();
            result = commonAdapter.GetAllAllownace(ref DbConn, true, basePageItem);
            // This failure returns false without calling CloseDB, unlike the adapter failures
            // further down, which close the connection and throw.
            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                return false;
            }

            // Each getter shows a warning and calls CloseDB on failure but still returns a string,
            // usually empty, so execution continues with whatever codes were found.
            basePageItem.sPayCodeBonus = GetBonusPayCode();
            basePageItem.sPayCodeDirectorFees = GetDirectorPayCode();
            basePageItem.sPayCodeGrossCommision = GetCommissionPayCode();
            basePageItem.sPayCodePension = GetPensionPayCode();
            basePageItem.sPayCodeTransPort = GetTransportPayCode();
            basePageItem.sPayCOdeEntertainment = GetEntertainmentPayCode();
            basePageItem.sPayCodeOther = GetOtherAllowPayCode();
            basePageItem.sPayCodeGratuity = GetGratuityPayCode();
            basePageItem.sPayCodeCompensation = GetCompensationPayCode();
            basePageItem.sPayCodeNoticePay = GetNoticePayPayCode();
            basePageItem.sPayCodeExGratia = GetExGratiaPayCode();
            basePageItem.sPayCodeOtherLumpSum = GetOtherLumpSumPayCode();
            basePageItem.sLifeInsuranceDeduction = GetLifeInsurancePremiumDeduction();
            basePageItem.bShowZeroSalary = true;
            basePageItem.sPayCodeBenefitInKind = GetBenefitInKind();
            basePageItem.sPayCodeOtherFundContribution = GetOtherFundContribution();

            TotalCount bonusCount = new TotalCount();
            string payCodeBonus = string.Empty;
            string payCodeDirectorFees = string.Empty;
            // GetIR8AParameter fills DbConn.dbDataSet. The tables read just below come from that
            // data set by name.
            result = DA.GetIR8AParameter(ref DbConn, false, basePageItem, ref bonusCount, ref payCodeBonus, ref payCodeDirectorFees);
            if (result == false)
            {
                CloseDB();
                throw new Exception(DA.ErrMsg);
            }

            // A table name that is not present yields null, which the check below treats the same
            // as an empty table.
            dt_Inco = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
            dt_temp = DbConn.dbDataSet.Tables["dt_Deduct"];

            if (dt_Inco == null || dt_Inco.Rows.Count == 0)
            {
                return false;
            }
            // Only the first income row is used. The employee filter set above limits the query to
            // the single EmpNo.
            dataRow = dt_Inco.Rows[0];

            // For ADJ
            string d = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            // The year is taken from the first four characters of the session period text. A
            // period shorter than four characters throws ArgumentOutOfRangeException.
            string nYear = d.Substring(0, 4).Trim();
            // Looks up the employee's adjustment record with batch O and the requested revision,
            // loading it into the data set table "Temp".
            if (!formsAdapter.IR8A_ADJ_GetByEMP_NO(ref DbConn, "Temp", EmpNo, nYear, "O", basePageItem.iRevision, irasYear, basePageItem.sCompanyCode, "", ""))
            {
                CloseDB();
                throw new Exception(formsAdapter.ErrMsg);
            }

            // When an adjustment record exists it replaces the income row as the result. If none
            // exists, the income row from above is kept.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                dataRow = null;
                DataTable dt = DbConn.dbDataSet.Tables["Temp"];

                dataRow = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                // Renames change the schema of "Temp" inside DbConn.dbDataSet, so anything reading
                // that table afterwards must use the new names. A missing source column makes the
                // rename throw. GenerateRevisedRecord maps these names back, for example
                // GRATUITY_AMT to GRATUITY1.
                dt.Columns["GRATUITY1"].ColumnName = "GRATUITY_AMT";
                dt.Columns["GRATUITY2"].ColumnName = "COMPENSATION_AMT";
                dt.Columns["GRATUITY3"].ColumnName = "NOTICEPAY_AMT";
                dt.Columns["GRATUITY4"].ColumnName = "EX_GRATIA_AMT";
                dt.Columns["GRATUITY5"].ColumnName = "OTHERS_AMT";
                dt.Columns["VARIANCE"].ColumnName = "EREXCESSVOL";
                dt.Columns["VALUEINKIND"].ColumnName = "AG";
                dt.Columns["CPFEE"].ColumnName = "EECONTRIBUTE";
                dt.Columns["FUNDAMT"].ColumnName = "FUND1";
                dt.Columns["MOSQ"].ColumnName = "FUND2";
                dt.Columns["NSPAMT"].ColumnName = "NSP";
            }

            return true;
        }

        public void Ir8aMergeAmendToOriginal(DataTable dtAdj, DataTable dtAdditional, DataTable dtfund, ref DataTable dtOriginal)
        {
            for (int i = 0; i < dtAdj.Rows.Count; i++)
            {
                string empNo = dtAdj.Rows[i]["EMP_NO"].ToString().Trim();
                
                // Adjustment for Additional Accrued Benefits and Fund (Merging Amend to Original)
                if (dtAdditional != null && dtAdditional.Rows.Count > 0)
                {
                    // All rows for the employee are matched, so several additional records
                    // accumulate into one total.
                    DataRow[] dr = dtAdditional.AsEnumerable()
                        .Where(m => m["EMP_NO"].ToString().Trim() == empNo)
                        .ToArray();
                    if (dr.Length != 0)
                    {
                        double acc2 = 0, acc1 = 0, fund = 0, exempt = 0, incEr = 0, incEe = 0;
                        foreach (DataRow row in dr)
                        {
                            // Some records may not have data, so we set default values to 0
                            if (row["ACCRUED_2"].ToString() == "")
                                row["ACCRUED_2"] = 0;
                            // Blank cells, including DBNull, are written back as 0 into
                            // dtAdditional itself, so the caller's table is changed as well as
                            // read.
                            if (row["ACCRUED_1"].ToString() == "")
                                row["ACCRUED_1"] = 0;
                            if (row["FUND_PAID_EMPLOYER"].ToString() == "")
                                row["FUND_PAID_EMPLOYER"] = 0;
                            if (row["EXEMPT_INCOME"].ToString() == "")
                                row["EXEMPT_INCOME"] = 0;
                            if (row["INC_BORNE_ER"].ToString() == "")
                                row["INC_BORNE_ER"] = 0;
                            if (row["INC_BORNE_EE"].ToString() == "")
                                row["INC_BORNE_EE"] = 0;

                            // Totals run across all matched rows. For example, ACCRUED_1 values of
                            // 100 and 50 give 150.
                            acc2 += Convert.ToDouble(row["ACCRUED_2"]);
                            acc1 += Convert.ToDouble(row["ACCRUED_1"]);
                            fund += Convert.ToDouble(row["FUND_PAID_EMPLOYER"]);
                            exempt += Convert.ToDouble(row["EXEMPT_INCOME"]);
                            incEr += Convert.ToDouble(row["INC_BORNE_ER"]);
                            incEe += Convert.ToDouble(row["INC_BORNE_EE"]);

                            // INCOME_TAX on the adjustment row becomes "YES" when the row's
                            // trimmed value is neither empty nor "N", and "NO" otherwise. Only
                            // rows with BATCH_IND A or S set it, and the last such row wins.
                            if (row["BATCH_IND"].ToString() == "A")
                                dtAdj.Rows[i]["INCOME_TAX"] = row["INCOME_TAX"].ToString().Trim() != "" && row["INCOME_TAX"].ToString().Trim() != "N" ? "YES" : "NO";
                            if (row["BATCH_IND"].ToString() == "S")
                                dtAdj.Rows[i]["INCOME_TAX"] = row["INCOME_TAX"].ToString().Trim() != "" && row["INCOME_TAX"].ToString().Trim() != "N" ? "YES" : "NO";

                        }
                        // These assignments replace the adjustment row's own six values with the
                        // additional-record totals instead of adding to them.
                        dtAdj.Rows[i]["ACCRUED_2"] = acc2;
                        dtAdj.Rows[i]["ACCRUED_1"] = acc1;
                        dtAdj.Rows[i]["FUND_PAID_EMPLOYER"] = fund;
                        dtAdj.Rows[i]["EXEMPT_INCOME"] = exempt;
                        dtAdj.Rows[i]["INC_BORNE_ER"] = incEr;
                        dtAdj.Rows[i]["INC_BORNE_EE"] = incEe;
                    }
                }
                // Merging Amend to Original
                DataRow[] drOrg = dtOriginal.AsEnumerable()
                    .Where(m => m["EMP_NO"].ToString().Trim() == empNo)
                    .ToArray();
                // Only the first original row for the employee is updated. Any further rows with
                // the same EMP_NO are left as they were.
                if (drOrg.Length != 0)
                {
                    // Blank adjustment values for the six additional-record fields are set to 0
                    // here. This covers employees with no additional records, whose fields were
                    // not filled by the block above.
                    if (dtAdj.Rows[i]["ACCRUED_2"].ToString() == string.Empty)
                        dtAdj.Rows[i]["ACCRUED_2"] = 0;
                    if (dtAdj.Rows[i]["ACCRUED_1"].ToString() == string.Empty)
                        dtAdj.Rows[i]["ACCRUED_1"] = 0;
                    if (dtAdj.Rows[i]["FUND_PAID_EMPLOYER"].ToString() == string.Empty)
                        dtAdj.Rows[i]["FUND_PAID_EMPLOYER"] = 0;
                    if (dtAdj.Rows[i]["EXEMPT_INCOME"].ToString() == string.Empty)
                        dtAdj.Rows[i]["EXEMPT_INCOME"] = 0;
                    if (dtAdj.Rows[i]["INC_BORNE_ER"].ToString() == string.Empty)
                        dtAdj.Rows[i]["INC_BORNE_ER"] = 0;
                    if (dtAdj.Rows[i]["INC_BORNE_EE"].ToString() == string.Empty)
                        dtAdj.Rows[i]["INC_BORNE_EE"] = 0;

                    // Each amount is summed into the original row. For example, an original
                    // GROSSWAGE of 5000 and an adjustment of 300 give 5300.
                    drOrg[0]["GROSSWAGE"] = Convert.ToDouble(drOrg[0]["GROSSWAGE"]) + Convert.ToDouble(dtAdj.Rows[i]["GROSSWAGE"]);
                    drOrg[0]["BONUS"] = Convert.ToDouble(drOrg[0]["BONUS"]) + Convert.ToDouble(dtAdj.Rows[i]["BONUS"]);
                    drOrg[0]["DIRECTORFEE"] = Convert.ToDouble(drOrg[0]["DIRECTORFEE"]) + Convert.ToDouble(dtAdj.Rows[i]["DIRECTORFEE"]);
                    drOrg[0]["TRANSAMT"] = Convert.ToDouble(drOrg[0]["TRANSAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["TRANSAMT"]);
                    drOrg[0]["ENTERAMT"] = Convert.ToDouble(drOrg[0]["ENTERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["ENTERAMT"]);
                    drOrg[0]["OTHERAMT"] = Convert.ToDouble(drOrg[0]["OTHERAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["OTHERAMT"]);
                    drOrg[0]["COMMISSIONAMT"] = Convert.ToDouble(drOrg[0]["COMMISSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["COMMISSIONAMT"]);
                    drOrg[0]["PENSIONAMT"] = Convert.ToDouble(drOrg[0]["PENSIONAMT"]) + Convert.ToDouble(dtAdj.Rows[i]["PENSIONAMT"]);
                    drOrg[0]["GRATUITY_AMT"] = Convert.ToDouble(drOrg[0]["GRATUITY_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["GRATUITY_AMT"]);
                    drOrg[0]["NOTICEPAY_AMT"] = Convert.ToDouble(drOrg[0]["NOTICEPAY_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["NOTICEPAY_AMT"]);
                    drOrg[0]["COMPENSATION_AMT"] = Convert.ToDouble(drOrg[0]["COMPENSATION_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["COMPENSATION_AMT"]);
                    drOrg[0]["EX_GRATIA_AMT"] = Convert.ToDouble(drOrg[0]["EX_GRATIA_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["EX_GRATIA_AMT"]);
                    drOrg[0]["OTHERS_AMT"] = Convert.ToDouble(drOrg[0]["OTHERS_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["OTHERS_AMT"]);
                    drOrg[0]["FUND1"] = Convert.ToDouble(drOrg[0]["FUND1"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND1"]);
                    drOrg[0]["FUND2"] = Convert.ToDouble(drOrg[0]["FUND2"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND2"]);
                    drOrg[0]["PROFIT_BEFORE_2003"] = Convert.ToDouble(dtAdj.Rows[i]["PROFIT_BEFORE_2003"]) + Convert.ToDouble(drOrg[0]["PROFIT_BEFORE_2003"]);
                    drOrg[0]["PROFIT_AFTER_2003"] = Convert.ToDouble(dtAdj.Rows[i]["PROFIT_AFTER_2003"]) + Convert.ToDouble(drOrg[0]["PROFIT_AFTER_2003"]);
                    // Only the original side of PROFIT is defaulted when blank. The adjustment
                    // side must already hold a number.
                    if (drOrg[0]["PROFIT"].ToString() == string.Empty)
                        drOrg[0]["PROFIT"] = 0;
                    drOrg[0]["PROFIT"] = Convert.ToDouble(dtAdj.Rows[i]["PROFIT"]) + Convert.ToDouble(drOrg[0]["PROFIT"]);
                    drOrg[0]["AG"] = Convert.ToDouble(drOrg[0]["AG"]) + Convert.ToDouble(dtAdj.Rows[i]["AG"]);
                    drOrg[0]["EREXCESSVOL"] = Convert.ToDouble(drOrg[0]["EREXCESSVOL"]) + Convert.ToDouble(dtAdj.Rows[i]["EREXCESSVOL"]);
                    drOrg[0]["EECONTRIBUTE"] = Convert.ToDouble(drOrg[0]["EECONTRIBUTE"]) + Convert.ToDouble(dtAdj.Rows[i]["EECONTRIBUTE"]);
                    drOrg[0]["LIPD"] = Convert.ToDouble(drOrg[0]["LIPD"]) + Convert.ToDouble(dtAdj.Rows[i]["LIPD"]);
                    drOrg[0]["ACCRUED_2"] = Convert.ToDouble(drOrg[0]["ACCRUED_2"]) + Convert.ToDouble(dtAdj.Rows[i]["ACCRUED_2"]);
                    drOrg[0]["ACCRUED_1"] = Convert.ToDouble(drOrg[0]["ACCRUED_1"]) + Convert.ToDouble(dtAdj.Rows[i]["ACCRUED_1"]);
                    drOrg[0]["FUND_PAID_EMPLOYER"] = Convert.ToDouble(drOrg[0]["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(dtAdj.Rows[i]["FUND_PAID_EMPLOYER"]);
                    // The original column is EXEMPT_AMT while the adjustment column is
                    // EXEMPT_INCOME. The names differ between the two tables.
                    drOrg[0]["EXEMPT_AMT"] = Convert.ToDouble(drOrg[0]["EXEMPT_AMT"]) + Convert.ToDouble(dtAdj.Rows[i]["EXEMPT_INCOME"]);
                    drOrg[0]["TOTAL_D"] = Convert.ToDouble(drOrg[0]["TOTAL_D"]) + Convert.ToDouble(dtAdj.Rows[i]["TOTAL_D"]);
                    drOrg[0]["INC_BORNE_ER"] = Convert.ToDouble(drOrg[0]["INC_BORNE_ER"]) + Convert.ToDouble(dtAdj.Rows[i]["INC_BORNE_ER"]);
                    drOrg[0]["INC_BORNE_EE"] = Convert.ToDouble(drOrg[0]["INC_BORNE_EE"]) + Convert.ToDouble(dtAdj.Rows[i]["INC_BORNE_EE"]);
                    // INCOME_TAX is replaced rather than summed, so the original takes the flag
                    // derived for the adjustment row.
                    drOrg[0]["INCOME_TAX"] = dtAdj.Rows[i]["INCOME_TAX"];
                }

                DataRow[] drFund = dtfund.AsEnumerable()
                    .Where(m => m["EMP_NO"].ToString().Trim() == empNo)
                    .ToArray();
                // The fund row is only updated when an original row also exists, because the
                // values are copied from the merged original.
                if (drFund.Length != 0 && drOrg.Length != 0)
                {
                    drFund[0]["FUND1"] = drOrg[0]["FUND1"];
                    drFund[0]["FUND2"] = drOrg[0]["FUND2"];
                }
            }
        }

        /// <summary>
        /// Returns the benefit-in-kind pay code and, on success, stores the companion field in
        /// basePageItem.sBfield. On failure it shows a warning, closes the connection and returns
        /// the code as the adapter left it, without touching sBfield.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter commonAdp = new CommonAdapter();
            string payCodeBF = string.Empty;
            string bField = string.Empty;
            bool result = commonAdp.GetBenefitInKind(ref DbConn, true, basePageItem, ref payCodeBF, ref bField);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return payCodeBF;
            }
            basePageItem.sBfield = bField;
            return payCodeBF;
        }

        /// <summary>
        /// Follows the same pattern as the other getters, but reports failure through
        /// MsgBox.ErrPrompt rather than MsgBoxPayroll.
        /// </summary>
        protected string GetOtherFundContribution()
        {
            CommonAdapter commonAdp = new CommonAdapter();
            string payCodeOFC = string.Empty;
            bool result = commonAdp.GetOtherFundContribution(ref DbConn, true, basePageItem, ref payCodeOFC);

            if(result == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return payCodeOFC;
            }
            return payCodeOFC;
        }

        /// <summary>
        /// Pattern shared by the pay code getters below. Each creates a CommonAdapter, passes the
        /// shared DbConn and basePageItem, and returns the code from the ref argument. On failure
        /// it shows DbConn.ErrMsg, closes the connection and still returns that string.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetGrossSalaryPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetBonusPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetBonusPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetDirectorPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetDirectorPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetCommissionPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            // The adapter method is named GetCommisionPayCode, spelled as shown.
            bool result = adapter.GetCommisionPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetPensionPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetPensionPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetTransportPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetTransportPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetEntertainmentPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetEntertainmentPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetOtherAllowPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetOtherAllowPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetGratuityPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetGratuityPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetCompensationPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            // The adapter method is named GetCompensionPayCode, spelled as shown.
            bool result = adapter.GetCompensionPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetNoticePayPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetNoticePayPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetExGratiaPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetExGratiaPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetOtherLumpSumPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            bool result = adapter.GetOtherLumpSumPayCode(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        protected string GetLifeInsurancePremiumDeduction()
        {
            CommonAdapter adapter = new CommonAdapter();
            string sPayCode = string.Empty;
            // The result is assigned to basePageItem.sLifeInsuranceDeduction in GetPayrollData,
            // not to a pay code field.
            bool result = adapter.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, basePageItem, ref sPayCode);

            if (result == false)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                CloseDB();
                return sPayCode;
            }
            return sPayCode;
        }

        /// <summary>
        /// Copies the employee's IR8A_ADJ, IRDX8A and APPD8B records through
        /// SP_CopyRecordWithOverride, in that order. The returned string gathers a bracketed name
        /// for each step whose procedure Result is "1", plus any DbConn error text. If the IR8A
        /// step adds nothing, the new IR8A_ADJ row is then overwritten with current payroll figures
        /// and "[IR8A]" is appended. An exception from GetPayrollData is not caught here.
        /// </summary>
        public string GenerateRevisedRecord(string empNo, string companyCode, int revision, string batch, string year)
        {
            string logBuilder = string.Empty;
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            // Quoting is doubled because these values are concatenated into the where clause
            // strings passed to the procedure. For example, AB'1 becomes AB''1.
            string safeEmpNo = EscapeSqlLiteral(empNo);
            string safeCompanyCode = EscapeSqlLiteral(companyCode);
            string safeBatch = EscapeSqlLiteral(batch);

            // Ir8a
            parameter = new Dictionary<string, object>();
            parameter.Add("@TableName", "IR8A_ADJ");
            // The first clause always uses REVISION = 1 with BATCH_IND 'O'. The second uses the
            // requested revision and batch. BATCH_IND with the value R is passed as the override
            // pair. The login year is inserted unquoted as a number, and the year parameter is not
            // used in these clauses.
            parameter.Add("@WhereClause", "EMPCODE = '" + safeEmpNo + "' AND REVISION = 1 AND [IRYEAR] = " + LoginSession.Year + " AND BATCH_IND = 'O' AND COMPANYCODE = '" + safeCompanyCode + "' ");
            parameter.Add("@ExistWhereClause", $"EMPCODE = '{safeEmpNo}' AND REVISION = {revision} AND [IRYEAR] = {LoginSession.Year} AND BATCH_IND = '{safeBatch}' AND COMPANYCODE = '{safeCompanyCode}' ");
            parameter.Add("@OverrideColumn", "BATCH_IND");
            parameter.Add("@NewValue", "R");
            InsertRecord(parameter, ref logBuilder, "Ir8a");

            // Update R record value from Payroll
            if (string.IsNullOrEmpty(logBuilder))
            {
                DataRow dataRow = null;
                // The payroll refresh runs only when the IR8A step left logBuilder empty, which
                // means the procedure call succeeded and its Result was not "1".
                if (GetPayrollData(empNo, ref dataRow, LoginSession.Year, revision.ToString(), companyCode))
                {
                    if (dataRow != null)
                    {
                        // Keys are IR8A_ADJ column names, and the values are read from the renamed
                        // columns of GetPayrollData, reversing those renames. Each value is a
                        // formatted string with two decimals and group separators. For example,
                        // 12345.6 becomes "12,345.60" under a culture that groups with commas.
                        Dictionary<string, object> newVal = new Dictionary<string, object>
                        {
                            { "GROSSWAGE", GetDecimalValueOrDefault(dataRow, "GROSSWAGE") },
                            { "BONUS", GetDecimalValueOrDefault(dataRow, "BONUS") },
                            { "DIRECTORFEE", GetDecimalValueOrDefault(dataRow, "DIRECTORFEE") },
                            { "TRANSAMT", GetDecimalValueOrDefault(dataRow, "TRANSAMT") },
                            { "ENTERAMT", GetDecimalValueOrDefault(dataRow, "ENTERAMT") },
                            { "OTHERAMT", GetDecimalValueOrDefault(dataRow, "OTHERAMT") },
                            { "COMMISSIONAMT", GetDecimalValueOrDefault(dataRow, "COMMISSIONAMT") },
                            { "PENSIONAMT", GetDecimalValueOrDefault(dataRow, "PENSIONAMT") },
                            { "GRATUITY1", GetDecimalValueOrDefault(dataRow, "GRATUITY_AMT") },
                            { "GRATUITY3", GetDecimalValueOrDefault(dataRow, "NOTICEPAY_AMT") },
                            { "GRATUITY2", GetDecimalValueOrDefault(dataRow, "COMPENSATION_AMT") },
                            { "GRATUITY4", GetDecimalValueOrDefault(dataRow, "EX_GRATIA_AMT") },
                            { "GRATUITY5", GetDecimalValueOrDefault(dataRow, "OTHERS_AMT") },
                            { "VARIANCE", GetDecimalValueOrDefault(dataRow, "EREXCESSVOL") },
                            { "PROFIT", GetDecimalValueOrDefault(dataRow, "PROFIT") },
                            { "PROFIT_BEFORE_2003", GetDecimalValueOrDefault(dataRow, "PROFIT_BEFORE_2003") },
                            { "PROFIT_AFTER_2003", GetDecimalValueOrDefault(dataRow, "PROFIT_AFTER_2003") },
                            { "VALUEINKIND", GetDecimalValueOrDefault(dataRow, "AG") },
                            { "CPFEE", GetDecimalValueOrDefault(dataRow, "EECONTRIBUTE") },
                            { "FUNDAMT", GetDecimalValueOrDefault(dataRow, "FUND1") },
                            { "MOSQ", GetDecimalValueOrDefault(dataRow, "FUND2") },
                            { "LIPD", GetDecimalValueOrDefault(dataRow, "LIPD") },
                            { "NSPAMT", GetDecimalValueOrDefault(dataRow, "NSP") }
                        };

                        // Targets the row for the requested batch and revision, not the revision 1
                        // source used by the copy.
                        Dictionary<string, object> whereClause = new Dictionary<string, object>
                        {
                            { "EMPCODE", empNo },
                            { "COMPANYCODE", companyCode },
                            { "BATCH_IND", batch },
                            { "REVISION", revision },
                            { "IRYEAR", LoginSession.Year }
                        };

                        var adapter = new FormsAdapter();
                        // On failure the connection is closed and only the adapter's error text is
                        // returned, replacing anything logged so far.
                        if (!adapter.UpdateTable(ref DbConn, false, "IR8A_ADJ", newVal, whereClause, companyCode, year, empNo, batch, revision))
                        {
                            CloseDB();
                            return adapter.ErrMsg;
                        }
                        logBuilder += "[IR8A]";
                    }

                }
                // Clears every table that GetPayrollData loaded, including the renamed "Temp",
                // whether or not data was found. This only happens when the refresh block runs.
                DbConn.dbDataSet.Tables.Clear();
            }

            // Appendix 8A
            parameter = new Dictionary<string, object>();
            // Same copy pattern as IR8A, but this table's year column is [YEAR].
            parameter.Add("@TableName", "IRDX8A");
            parameter.Add("@WhereClause", "EMPCODE = '" + safeEmpNo + "' AND REVISION = 1 AND [YEAR] = " + LoginSession.Year + " AND BATCH_IND = 'O' AND COMPANYCODE = '" + safeCompanyCode + "' ");
            parameter.Add("@ExistWhereClause", $"EMPCODE = '{safeEmpNo}' AND REVISION = {revision} AND [YEAR] = {LoginSession.Year} AND BATCH_IND = '{safeBatch}' AND COMPANYCODE = '{safeCompanyCode}' ");
            parameter.Add("@OverrideColumn", "BATCH_IND");
            parameter.Add("@NewValue", "R");
            InsertRecord(parameter, ref logBuilder, "Appendix8a");

            // Appendix 8B
            parameter = new Dictionary<string, object>();
            // This table uses EMP_NO for the employee and REC_ID as the batch column, so REC_ID is
            // also the column overridden with R.
            parameter.Add("@TableName", "APPD8B");
            parameter.Add("@WhereClause", "EMP_NO = '" + safeEmpNo + "' AND REVISION = 1 AND [YEAR] = " + LoginSession.Year + " AND REC_ID = 'O' AND COMPANYCODE = '" + safeCompanyCode + "' ");
            parameter.Add("@ExistWhereClause", $"EMP_NO = '{safeEmpNo}' AND REVISION = {revision} AND [YEAR] = {LoginSession.Year} AND REC_ID = '{safeBatch}' AND COMPANYCODE = '{safeCompanyCode}' ");
            parameter.Add("@OverrideColumn", "REC_ID");
            parameter.Add("@NewValue", "R");
            InsertRecord(parameter, ref logBuilder, "Appendix8b");

            return logBuilder;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal. A null input
        /// stays null and adds nothing when concatenated.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
            => value?.Replace("'", "''");

        /// <summary>
        /// Runs the copy procedure with param and reads its "Result" output into resultMessage. A
        /// failed call appends DbConn.ErrMsg, and a Result of exactly "1" appends the bracketed
        /// name. Any other Result adds nothing.
        /// </summary>
        private void InsertRecord(Dictionary<string, object> param, ref string logBuilder, string name)
        {
            string resultMessage = string.Empty;
            bool result = DbConn.ExecuteStoredProcedure(
                "SP_CopyRecordWithOverride", param, "Result", ref resultMessage);

            if (!result)
            {
                logBuilder += DbConn.ErrMsg;
            }

            if (resultMessage == "1")
            {
                logBuilder += "["+ name + "]";
            }
        }

        /// <summary>
        /// Writes a timestamped line and a blank line to AutoGenerateLog.txt in the IrasTemplate
        /// folder, resolved relative to the current request path. The file is overwritten on each
        /// call, so only the latest entry remains. It returns the bare file name, not the full
        /// path.
        /// </summary>
        public string LogAutoGenerateRecord(StringBuilder logBuilder)
        {
            var logFileName = "AutoGenerateLog.txt";
            var path = Server.MapPath("../IrasTemplate/" + logFileName);

            using (var file = new System.IO.StreamWriter(path, false)) // 'false' to overwrite existing file
            {
                file.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + logBuilder.ToString());
                file.WriteLine("");
            }

            return logFileName;
        }

        /// <summary>
        /// Blank cells, including DBNull, give "0.00". Otherwise the text is parsed as double and
        /// formatted with two decimals and group separators, so "1234.5" gives "1,234.50" under a
        /// culture that groups with commas. A missing column throws.
        /// </summary>
        private string GetDecimalValueOrDefault(DataRow dr, string columnName)
            => dr[columnName].ToString() != string.Empty ? $"{Convert.ToDouble(dr[columnName].ToString().Trim()):n2}" : "0.00";

        /// <summary>
        /// Checks whether a new record for the employee may be created. The original (O) must be
        /// submitted, an amendment (A) is refused once a revision (R) is submitted, and revision n
        /// needs revision n-1 of the same batch submitted. The first two lookups stop early with a
        /// warning when DbConn.ErrMsg is non-empty afterwards.
        /// </summary>
        public bool ValidateEmployeeSubmitted(string employeeNo, string year, string batchInd, int revision)
        {
            FormsAdapter formsAdapter = new FormsAdapter();

            bool IsOriginalSubmitted = formsAdapter.GetSubmittedEmployeeByCompanyAndYearAndBatch(year, "O", PayrollSession.CompanyRegistrationNumber ,employeeNo, ref DbConn, false);
            if(!string.IsNullOrEmpty(DbConn.ErrMsg))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                return false;
            }

            bool IsRevisionSubmitted = false;
            if (batchInd == "A")
            {
                // This revision lookup passes no revision number and runs only for amendments.
                IsRevisionSubmitted = formsAdapter.GetSubmittedEmployeeByCompanyAndYearAndBatch(year, "R", PayrollSession.CompanyRegistrationNumber, employeeNo, ref DbConn, false);
                if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, DbConn.ErrMsg);
                    return false;
                }
            }

            bool IsPreviousVersionSubmitted = true;
            // For example, revision 3 is allowed only when revision 2 of the same batch has been
            // submitted. Revisions 0 and 1 skip this lookup.
            if (revision > 1)
            {
                IsPreviousVersionSubmitted = formsAdapter.GetSubmittedEmployeeByCompanyAndYearAndBatch(year, batchInd, PayrollSession.CompanyRegistrationNumber, employeeNo, ref DbConn, false, revision - 1);
            }

            // A message is shown only for batches A and R. Any other batch, such as O, returns
            // false with no message.
            if (!IsOriginalSubmitted)
            {
                if (batchInd == "A")
                    MsgBoxPayroll(Page, MessageIcon.Warning,
                        "Amendment records can only be made after the original has been submitted.\r\nPlease create an Original record."
                    );
                else if (batchInd == "R")
                    MsgBoxPayroll(Page, MessageIcon.Warning,
                        "Revision records can only be made after the original has been submitted.\r\nPlease create an Original record."
                    );
                return false;
            }

            // Checked after the original, so an unsubmitted original is reported first.
            if (IsRevisionSubmitted)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning,
                    "Amendment records cannot be made after submitted revision.\r\nPlease create an Revision record."
                );
                return false;
            }
            if (!IsPreviousVersionSubmitted)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning,
                    "New revision can only be made after previous record has been submitted.\r\nPlease submit previous revision record."
                );
                return false;
            }

            // All checks passed. The original exists, no blocking revision exists, and any earlier
            // revision has been submitted.
            return true;
        }
    }
}
