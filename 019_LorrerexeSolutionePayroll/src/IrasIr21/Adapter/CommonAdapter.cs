/*
 * Runs the database work for the IRAS/IR21 screens through a caller-supplied DbConnect and also
 * offers a few static helpers for rounding, truncating, counting days and filling dropdowns. Most
 * methods build SQL text by joining values from a CommonClass item and from EPayrollSession, keep
 * that text in sSQL, store the outcome in bResult and copy DbConn.ErrMsg into ErrMsg when a call
 * fails. The employee-list builders run one main query, then filter, append and renumber rows in
 * memory, and can merge in rows from GetMultiCompanyEmployee. The pay-code methods depend on call
 * order: GetAllAllownace (or GetAllAllownace_LY) must first load named tables into
 * DbConn.dbDataSet. Each per-category method then filters those cached tables by IS_TAX and joins
 * the codes into a string such as A1','A2, which callers place inside IN ('...'). DistinctColumns
 * groups a DataTable in memory and sums the chosen columns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    /// <summary>
    /// One instance carries the last SQL text, result flag and error message between calls. Every
    /// method overwrites them, so read ErrMsg or sSQL straight after the call that failed. Nested
    /// calls such as GetMultiCompanyEmployee or GetIrasHiredDate write into the same fields, so
    /// their result and SQL replace the outer method's values.
    /// </summary>
    public class CommonAdapter
    {
        /// <summary>
        /// This is the backing field for ErrMsg. Some methods set the field and others set the
        /// property, and both reach the same storage. It is only written on failure, so after a
        /// success it may still hold the message from an earlier call.
        /// </summary>
        protected string sErrMsg;
        /// <summary>
        /// This holds the outcome of the most recent DbConn call made through this instance.
        /// Several methods return it unchanged after a nested call, so a false value set inside a
        /// helper on this same object reaches the caller.
        /// </summary>
        protected bool _bResult;
        /// <summary>
        /// This is the statement text built by the last method. EncryptionField edits it in place,
        /// so it must already hold the prepared INSERT or UPDATE before that method runs.
        /// </summary>
        protected string _sSQL;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        public bool bResult
        {
            get { return _bResult; }
            set { _bResult = value; }
        }
        /// <summary>
        /// EncryptionField reads and writes this property to swap placeholders for encrypted text.
        /// Any caller that inspects it after InsertTable or UpdateTable sees the rewritten
        /// statement, not the one PrepareInsertStatement or PrepareUpdateStatement returned.
        /// </summary>
        public string sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }
        /// <summary>
        /// For each known sensitive key present in param, this replaces the placeholder
        /// DbConn.ParamSyntax + key inside sSQL with the output of Query.Encrypt
        /// (Query.Encrypt_Audit for MAIL_ADDR1), passing EPayrollSession.IsEncrypt through. Those
        /// columns therefore get their value as literal statement text rather than through the
        /// parameter dictionary. Keys missing from param leave their placeholders untouched, and
        /// keys outside this list are never encrypted here. string.Replace swaps every occurrence
        /// of the placeholder text, not only the first.
        /// </summary>
        private void EncryptionField(DbConnect DbConn, Dictionary<string, object> param)
        {
            if (param.ContainsKey("DIRECTOR_FEE"))
            {
                // The value is turned into text with ToString before encrypting, so a null
                // dictionary value would throw NullReferenceException here rather than reach the
                // database.
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "DIRECTOR_FEE", Query.Encrypt(param["DIRECTOR_FEE"].ToString(), EPayrollSession.IsEncrypt));
            }
            if (param.ContainsKey("LAST_SALARY"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "LAST_SALARY", Query.Encrypt(param["LAST_SALARY"].ToString(), EPayrollSession.IsEncrypt));
            }
            if (param.ContainsKey("AMOUNT_TAX_CLEAR"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "AMOUNT_TAX_CLEAR", Query.Encrypt(param["AMOUNT_TAX_CLEAR"].ToString(), EPayrollSession.IsEncrypt));
            }
            if (param.ContainsKey("MAIL_ADDR1"))
            {
                // MAIL_ADDR1 is the only key sent through Encrypt_Audit. All the other keys use
                // Encrypt.
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "MAIL_ADDR1", Query.Encrypt_Audit(param["MAIL_ADDR1"].ToString(), EPayrollSession.IsEncrypt));
            }
            if (param.ContainsKey("CPFOWWAGE"))
            {
                // Commas are removed before encrypting, so a formatted amount such as "1,234.50"
                // is stored encrypted as "1234.50". All six CPF wage and contribution keys get
                // this treatment, while the three fee and salary keys above are encrypted exactly
                // as given.
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "CPFOWWAGE", Query.Encrypt(param["CPFOWWAGE"].ToString().Replace(",", ""), EPayrollSession.IsEncrypt));
            }
            if (param.ContainsKey("OWCPFEMPER"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "OWCPFEMPER", Query.Encrypt(param["OWCPFEMPER"].ToString().Replace(",", ""), EPayrollSession.IsEncrypt));
            }
            if (param.ContainsKey("OWCPFEMPEE"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "OWCPFEMPEE", Query.Encrypt(param["OWCPFEMPEE"].ToString().Replace(",", ""), EPayrollSession.IsEncrypt));
            }
            if (param.ContainsKey("CPFAWWAGE"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "CPFAWWAGE", Query.Encrypt(param["CPFAWWAGE"].ToString().Replace(",", ""), EPayrollSession.IsEncrypt));
            }
            if (param.ContainsKey("AWCPFEMPER"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "AWCPFEMPER", Query.Encrypt(param["AWCPFEMPER"].ToString().Replace(",", ""), EPayrollSession.IsEncrypt));
            }
            if (param.ContainsKey("AWCPFEMPEE"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "AWCPFEMPEE", Query.Encrypt(param["AWCPFEMPEE"].ToString().Replace(",", ""), EPayrollSession.IsEncrypt));
            }
        }
        /// <summary>
        /// This inserts one row into sDbTblName. The steps are: DbConnect builds the INSERT text
        /// from the param keys, EncryptionField rewrites the sensitive placeholders,
        /// GetParamDictionary turns param into bound parameters, and ExecuteNonQuery runs the
        /// statement inside the caller's transaction when bWithTrans is true. It returns false with
        /// ErrMsg filled if execution fails.
        /// </summary>
        public bool InsertTable(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, Dictionary<string, object> param)
        {           
            sSQL = DbConn.PrepareInsertStatement(sDbTblName, param);
            // This must come after the prepare step, because it edits the text that step produced.
            // If it ran earlier, its result would be overwritten and the sensitive fields would
            // reach the database unencrypted.
            EncryptionField(DbConn, param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param);
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This updates sDbTblName, setting the columns in param on rows that match condition. Only
        /// param values go through EncryptionField, while condition values are bound as given.
        /// GetParamDictionary receives both dictionaries plus DbConn.ConditionText, which is read
        /// only after PrepareUpdateStatement has run.
        /// </summary>
        public bool UpdateTable(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, Dictionary<string, object> param,
            Dictionary<string, object> condition)
        {
            sSQL = DbConn.PrepareUpdateStatement(sDbTblName, param, condition);
            EncryptionField(DbConn, param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);

            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This deletes rows matching param, which acts purely as the WHERE condition. There is no
        /// encryption step, so a condition on an encrypted column has to be given in the form the
        /// column stores.
        /// </summary>
        public bool DeleteTable(ref DbConnect DbConn, bool bWithTrans, string sDbTblName,
            Dictionary<string, object> param)
        {
            sSQL = DbConn.PrepareDeleteStatement(sDbTblName, param);   
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This returns 366 for a leap year and 365 otherwise: "2024" gives 366 and "2023" gives
        /// 365. The string is parsed with Convert.ToInt16, so non-numeric text throws
        /// FormatException. A null string parses to 0, and DateTime.IsLeapYear then throws because
        /// it only accepts years 1 to 9999.
        /// </summary>
        public static int CalendarDays(string year)
        {
            int iDays = 0;
            if (DateTime.IsLeapYear((Int16)Convert.ToInt16(year)))
            {
                iDays = 366;
            }
            else
            {
                iDays = 365;
            }

            return iDays;
        }
        /// <summary>
        /// This refills ddlPeriod with the twelve months of iyear as yyyyMM strings, used for both
        /// text and value, and then puts a blank entry first. For iyear 2023 the list becomes "",
        /// "202301", ... "202312", thirteen items in total.
        /// </summary>
        public static void BindOneYearPeriod(int iyear,  DropDownList ddlPeriod)
        {
            ddlPeriod.Items.Clear();
            int i = 12;
            for(i=1;i<=12;i++)
            {
                ListItem ddlPeriodItems = new ListItem();
                // PadLeft keeps every month two digits wide (1 becomes "01"), so the periods sort
                // and compare correctly as strings against PERIOD ranges elsewhere.
                ddlPeriodItems.Value = iyear.ToString() + i.ToString().PadLeft(2, '0');
                ddlPeriodItems.Text = iyear.ToString() + i.ToString().PadLeft(2, '0'); ;
                ddlPeriod.Items.Add(ddlPeriodItems);
            }

            ddlPeriod.DataBind();           
            // The blank entry is inserted after DataBind so it sits at index 0 in the final list.
            ddlPeriod.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// This loads the allowance codes and descriptions for one year, ordered by description,
        /// into the dataset table "tempAllow_IRAS". It then fills both dropdowns with identical
        /// items whose value is the code. Both lists are cleared only on success, so a failed query
        /// leaves their old items in place.
        /// </summary>
        public bool GetAllowanceLookup(ref DbConnect DbConn, bool bWithTrans, string year, DropDownList ddlNsp1, DropDownList ddlNsp2)
        {
            // RTRIM strips the trailing padding of fixed-width columns, so the codes compare and
            // display without trailing spaces.
            sSQL = "SELECT RTRIM(ALLOW_CODE)ALLOW_CODE,RTRIM([DESC])[DESC] FROM ALLOWNCE WHERE [YEAR]='" + year + "' ORDER BY [DESC]";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempAllow_IRAS");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                ddlNsp2.Items.Clear();
                ddlNsp1.Items.Clear();
                List<IrasIr21.Class.ALLOW> list = new List<IrasIr21.Class.ALLOW>();
                foreach (DataRow dr in DbConn.dbDataSet.Tables["tempAllow_IRAS"].Rows)
                {
                    IrasIr21.Class.ALLOW EchLoop = new IrasIr21.Class.ALLOW();
                    EchLoop.CODE = dr["ALLOW_CODE"].ToString();
                    EchLoop.DESCRIPTION = dr["DESC"].ToString();
                    list.Add(EchLoop);
                }
                foreach (IrasIr21.Class.ALLOW p in list)
                {
                    // The code is padded to 12 characters with non-breaking spaces, which HTML
                    // does not collapse, so the "|" separators line up in the rendered list. For
                    // example "AL1" is followed by nine non-breaking spaces before the "|". Codes
                    // longer than 12 characters are not cut, so they push their separator further
                    // right.
                    string sitemText = string.Format("{0}|{1}", p.CODE.PadRight(12, '\u00A0'), p.DESCRIPTION.PadRight(0, '\u00A0'));
                    ddlNsp1.Items.Add(new ListItem(sitemText, p.CODE.ToString()));
                    ddlNsp2.Items.Add(new ListItem(sitemText, p.CODE.ToString()));
                }
                return bResult;
            }
        }
        /// <summary>
        /// This returns every column of the IR8APARA row or rows for the given year. dt is replaced
        /// with a new table before filling, so whatever table the caller passed in is not modified.
        /// </summary>
        public bool GetPreviousParameterSetting(ref DbConnect dbconn, bool bWithTrans, int year, ref DataTable dt)
        {
            dt = new DataTable();
            sSQL = "SELECT * FROM IR8APARA WHERE [YEAR]='" + year.ToString() + "'";
            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This decides whether the IR8APARA settings for a year still need inserting. The scalar
        /// read into iCount is the selected [YEAR] value of a matching row, not a row count. An
        /// existing row therefore leaves a nonzero year there, and IsInsert becomes true only when
        /// the value stays 0.
        /// </summary>
        public bool CheckIR8AParam(ref DbConnect DbConn, bool bWithTrans, string year, ref bool IsInsert)
        {
            int iCount = 0;
            // IsInsert is reset before the query, so a failed query reports false and the caller
            // does not attempt an insert.
            IsInsert = false;
            sSQL = "SELECT [YEAR] FROM IR8APARA WHERE [YEAR]='" + year + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (iCount == 0)
                {
                    //use for insert new record
                    IsInsert = true;
                }
                return bResult;
            }
        }

        //Add on 08/06/2016 to amend the primary key issue (YEAR+CO_REG) and replace old one (YEAR)
        public bool CheckIR8AParam(ref DbConnect DbConn, bool bWithTrans, string year, string UEN, ref bool IsInsert)
        {
            // This runs the same existence check as the year-only overload, narrowed to one CO_REG
            // value. A year already stored under a different CO_REG still yields IsInsert = true
            // for this one.
            int iCount = 0;
            IsInsert = false;
            sSQL = "SELECT [YEAR] FROM IR8APARA WHERE [YEAR]='" + year + "' AND CO_REG='" + UEN + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (iCount == 0)
                {
                    //use for insert new record
                    IsInsert = true;
                }
                return bResult;
            }
        }

        /// <summary>
        /// This is the same check again, with the company code column as the second key instead of
        /// CO_REG. A row for the year under another company code still gives IsInsert = true.
        /// </summary>
        public bool CheckIR8AParamByCompanyCode(ref DbConnect DbConn, bool bWithTrans, string year, string CompanyCode, ref bool IsInsert)
        {
            int iCount = 0;
            IsInsert = false;
            sSQL = "SELECT [YEAR] FROM IR8APARA WHERE [YEAR]='" + year + "' AND COMPANY_CODE='" + CompanyCode + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (iCount == 0)
                {
                    //use for insert new record
                    IsInsert = true;
                }
                return bResult;
            }
        }
        /// <summary>
        /// This reads PAID_1997_1998 from the year's IR8APARA row into Supp. Supp is cleared first,
        /// so callers get "" rather than a stale value when the query fails.
        /// </summary>
        public bool CheckSupplementary(ref DbConnect DbConn, bool bWithTrans, string year, ref string Supp)
        {
            Supp = "";
            sSQL = "SELECT [PAID_1997_1998] FROM IR8APARA WHERE [YEAR]='" + year + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref Supp);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }

        /// <summary>
        /// This reads the same column, but filters only on CO_REG with no year. If several years
        /// are stored for one CO_REG, the value comes from whichever row the query returns first.
        /// </summary>
        public bool CheckSupplementaryByRCB(ref DbConnect DbConn, bool bWithTrans, string Rcb, ref string Supp)
        {
            Supp = "";
            sSQL = "SELECT [PAID_1997_1998] FROM IR8APARA WHERE CO_REG='" + Rcb + "'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref Supp);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This returns the distinct IS_TAX values used by the year's allowances that fall outside
        /// the listed accepted codes. An empty result means every allowance for item.sYear uses an
        /// accepted code. dt is filled as passed, so the caller should hand in an empty table.
        /// </summary>
        public bool CheckValidAllowanceTextLine(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            sSQL = "SELECT DISTINCT IS_TAX FROM ALLOWNCE WHERE [YEAR] = '" + item.sYear + "' AND IS_TAX NOT IN ('0','1','2','3','4','5','12','61','62','63','71','72','73','74','75','98','99')";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        //add on 20/0/2016 to check any employee with future hired date also have payroll this year
        public bool IsFutureHiredDateHavePayrollThisYear(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt, bool IsCheckAmendData = false)
        {
            // This finds employees with YTDEMPL rows in the period range whose HIRED_DATE lies
            // after 31 December of item.sYear. They must also be paid on or after dFromDate (or
            // have a null or 01/01/1900 last payment date) and not be flagged IR21 in EMPMISC.
            // With sYear "2023" the test is HIRED_DATE > '2023-12-31'. sXquery and sUquery are
            // appended as raw SQL, so each must start with its own " AND".
            dt = new DataTable();
            sSQL = @" SELECT EMPLOYEE.EMP_NO,EMP_NAME,HIRED_DATE,TERMINATION_DATE,ORI_HIRED_DATE FROM EMPLOYEE,EMPMISC 
 WHERE EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_CODE FROM YTDEMPL 
 WHERE PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod
                   + "' ) "
                   + " AND HIRED_DATE > '" + item.sYear + "-12-31'"
                   + " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy")
                   + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')) "
                   + " AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '') "
                   + " AND EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery
                   + " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO ";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // In amend mode, employees that have an IRAS_HIRED entry for the year are dropped
                // from the result when that entry's hired and resignation dates both fall in or
                // before item.sYear. Example with sYear 2023: an entry hired 2023-06-01 with no
                // resignation date is removed, while one hired 2024-02-01 stays in the list.
                if (IsCheckAmendData)
                {//for filter need amend employee cases only ( employee whom hired date in current year with doesn't have any contributed in non-Current year)
                    DataTable dt2 = new DataTable();
                    // GetIrasHiredDate also rewrites item.sUquery and item.sWquery for the
                    // multi-company case, so the item leaves this method with those filters
                    // changed.
                    if (!GetIrasHiredDate(ref DbConn, bWithTrans, item, ref dt2))
                    {
                        sErrMsg = DbConn.ErrMsg;
                        // GetIrasHiredDate sets bResult on this same instance, so after its
                        // failure the value returned here is already false.
                        return bResult;
                    }
                    // Matches are collected first and removed after the loop, so the dt2 scan only
                    // reads dt and never changes it mid-way.
                    List<DataRow> delRow = new List<DataRow>();
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        var dr = dt.Select(@"EMP_NO = '" + dt2.Rows[i]["EMP_NO"]
                            .ToString().Trim() + "'");
                        if (dr != null && dr.Length > 0)
                        {
                            var scHireDate = dt2.Rows[i]["HIRED_DATE"];
                            var scTerminationDate = dt2.Rows[i]["RESIGNATION_DATE"];
                            bool isHireDate = true; bool isTerminationDate = true;
                            // A blank date counts as not later than the year, so its flag stays
                            // true. An employee whose override dates are both blank is removed.
                            if (!string.IsNullOrEmpty(scHireDate.ToString()) &&
                                Convert.ToDateTime(scHireDate).Year > Convert.ToInt32(item.sYear)) isHireDate = false;
                            if (!string.IsNullOrEmpty(scTerminationDate.ToString()) &&
                                Convert.ToDateTime(scTerminationDate).Year > Convert.ToInt32(item.sYear)) isTerminationDate = false;
                            if (isHireDate && isTerminationDate)
                            {
                                delRow.Add(dr[0]);
                            }
                        }
                    }
                    if (delRow.Count > 0)
                    {
                        foreach (DataRow dr in delRow)
                        {
                            dt.Rows.Remove(dr);
                        }
                        dt.AcceptChanges();
                    }
                }
                return bResult;
            }
        }
        /// <summary>
        /// This lists employees with P_HTRX transactions for item.sCompanyCode in the period range,
        /// including department and cost-centre descriptions from CODE. It applies the record-type
        /// exclusions and an optional IR21 exclusion in memory, renumbers ROWNO, and registers the
        /// table as "dt_mco_version" in DbConn.dbDataSet. GetAllEmployee and the amendment builders
        /// merge its rows into their own lists.
        /// </summary>
        public bool GetMultiCompanyEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            dt = new DataTable();
            dt.TableName = "dt_mco_version";
            DataTable dt1 = new DataTable();

            // ROW_NUMBER() - 1 makes ROWNO zero-based, so the first employee gets 0. SQL Server
            // returns ROW_NUMBER as bigint, which is why readers convert it with Convert.ToInt64.
            sSQL = @" SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO,RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,DEPARTMENT_CODE,COST_CENTRE_CODE,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY ='DEP')DEPARTMENT_DESC, 
 (SELECT  RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.COST_CENTRE_CODE AND CATEGORY ='CST')COSTCTR_DESC 
  FROM EMPLOYEE WHERE EMP_NO IN ( 
  SELECT DISTINCT EMPCODE 
  FROM P_HTRX 
  WHERE PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod
  + "' AND COMPANY = '" + item.sCompanyCode + "' ) "
   + " AND EMP_NO<>'' " + item.sXquery + item.sUquery;
            // For A8A this removes employees who already have IRDX8A rows for this year, batch and
            // company, except the one being edited. If UDEditEmpNo is "E01" and IRDX8A holds E01
            // and E02, only E02 is excluded, so the edited employee stays selectable.
            if (item.UDRecordType == "A8A")
            {
                sSQL += " AND EMP_NO NOT IN (SELECT EMPCODE FROM IRDX8A WHERE "
                    + " EMPCODE NOT IN ('" + item.UDEditEmpNo
                    + "') AND [YEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator
                    + "' AND COMPANYCODE='" + item.sCompanyCode + "')";
            }
            // For ADJ the same rule applies against IR8A_ADJ, keyed on IRYEAR instead of YEAR.
            if (item.UDRecordType == "ADJ")
            {
                sSQL += " AND EMP_NO NOT IN (SELECT EMPCODE FROM IR8A_ADJ WHERE "
                            + " EMPCODE NOT IN ('" + item.UDEditEmpNo + "') AND [IRYEAR] = '"
                            + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator
                            + "' AND COMPANYCODE='" + item.sCompanyCode + "')";
            }
            // With IsVolOnly set, only employees whose employee or employer voluntary fund is
            // nonzero remain.
            sSQL += (item.IsVolOnly ? "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) " : " ");
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                #region Exclude Employees Who Are Flag As IR21
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The IR21 exclusion here runs in memory. It reads every EMPMISC row flagged
                    // IR21 = '1', not just the listed employees, and removes each matching EMP_NO
                    // from dt.
                    if (item.IsExcludeIr21Emp)
                    {
                        string Sql1 = "SELECT EMP_NO FROM EMPMISC WHERE EMPMISC.IR21 = '1'";
                        bResult = DbConn.FillTable(Sql1, bWithTrans, ref dt1);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            List<DataRow> delRow = new List<DataRow>();
                            for (int i = 0; i < dt1.Rows.Count; i++)
                            {
                                var dr = dt.Select("EMP_NO='" + dt1.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                                if (dr.Length > 0)
                                {
                                    for (int j = 0; j < dr.Length; j++)
                                    {
                                        delRow.Add(dr[j]);
                                    }
                                }
                            }
                            if (delRow.Count > 0)
                            {
                                foreach (DataRow dr in delRow)
                                {
                                    dt.Rows.Remove(dr);
                                }
                                dt.AcceptChanges();
                                // ROWNO is rewritten as 0..n-1 after removal so the numbering
                                // stays contiguous with the zero-based values from SQL.
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    dt.Rows[i]["ROWNO"] = i;
                                }
                            }
                        }

                    }

                }
                #endregion
            if (item.IsMcoVersion)
                {
                    // Table names in a DataSet must be unique, so this check skips adding a second
                    // "dt_mco_version" when an earlier call already registered one. In that case
                    // the table already in the dataset is kept and this dt is not added.
                    if (!DbConn.dbDataSet.Tables.Contains("dt_mco_version"))
                    {
                        DbConn.dbDataSet.Tables.Add(dt);
                    }
                    dt.Merge(dt);
                }
                else
                {
                    // Outside the multi-company case the table is added without a check. No table
                    // named "dt_mco_version" may already be in DbConn.dbDataSet, and DataSet
                    // rejects a duplicate name with DuplicateNameException.
                    DbConn.dbDataSet.Tables.Add(dt);
                }
               
                return bResult;
            }
        }
        /// <summary>
        /// This builds the selectable employee list for a year. First it normalises several item
        /// fields. Then it queries EMPLOYEE/EMPMISC (plus EMPSERV for PAYHIS) with date, IR21,
        /// voluntary-fund and record-type filters into "ucTempEmp", and appends employees whose
        /// IRAS_HIRED entry places their hire in or before the year. Finally, for the multi-company
        /// case, it merges GetMultiCompanyEmployee rows and sorts. item is changed along the way,
        /// since sUquery, sWquery, IsExcludeIr21Emp and SORTBY may all be rewritten.
        /// </summary>
        public bool GetAllEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            //show all employee in compnay
            if (item.IsMcoVersion)
            {
                // In the multi-company case this assignment is overridden by the sIsQuery check
                // just below: sUquery ends up "" when sIsQuery is "N" and the session UQuery
                // otherwise. Outside that case the caller's sUquery is kept.
                item.sUquery = EPayrollSession.UQuery;
            }
            item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                if (EPayrollSession.sIsQuery == "N") { item.sUquery = ""; } else { item.sUquery = EPayrollSession.UQuery; }
            }
            // sWquery is taken from the session only when sIsWageHIde is "Q". It is then used as a
            // NOT IN subquery that hides the employees it matches.
            if (EPayrollSession.sIsWageHIde == "Q") item.sWquery = EPayrollSession.WQuery;
            // Any user-defined record type turns the IR21 exclusion off, so IR21-flagged employees
            // stay listed while such records are edited.
            if (item.UDRecordType != "") item.IsExcludeIr21Emp = false;
            // SORTBY is narrowed to "EMP_NAME" or "EMP_NO". The final sort expression can then
            // only name one of those two columns.
            if (item.SORTBY != "EMP_NAME") item.SORTBY = "EMP_NO";
            string sReplacedUquery = string.Empty;
            // For PAYHIS the user filter is rewritten to compare EMPSERV.COMPANY, because that
            // branch joins EMPSERV and takes the company from each service period rather than from
            // the employee record.
            if (item.sPARAM == "PAYHIS")
            {
                if (!string.IsNullOrEmpty(item.sUquery))
                    sReplacedUquery = item.sUquery
                   .Replace("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY")
                   .Replace("EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY");
            }
            dt = new DataTable();
           // The date is written as MM-dd-yyyy, so a dFromDate of 1 Jan 2023 becomes '01-01-2023'.
           // Rows with a null last payment date or the literal 01/01/1900 are kept as well. In the
           // PAYHIS branch the EMPSERV join restricts rows to the period range and company.
           sSQL = @" SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, EMP_NAME
 FROM EMPLOYEE,EMPMISC " + (item.sPARAM == "PAYHIS" ? ",EMPSERV " : "")
                    + @" WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + (item.sPARAM == "PAYHIS" ? " " + sReplacedUquery : " " + item.sUquery) + @"
 " + (item.sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "")
                    + @"
 AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO" + (item.sPARAM == "PAYHIS" ? " AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "' AND EMPSERV.COMPANY = '" + item.sCompanyCode + "'" : "")
                    + @"
 AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy")
                    + @"'
 OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";
            // Here the IR21 exclusion is done in SQL. GetMultiCompanyEmployee and
            // GetAmendmentEmployeeAppendix do it in memory instead.
            if (item.IsExcludeIr21Emp)
            {
          sSQL +=       @"
 AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')";
            }
            // The hire cut-off is 1 January of the following year, so sYear "2023" gives
            // HIRED_DATE < '2024-01-01' and anyone hired up to 31 December 2023 qualifies.
            // Convert.ToInt32 throws FormatException if sYear is not numeric.
            sSQL = sSQL + @"
 AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + @"-01-01'
 "
+ (item.IsVolOnly ? "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) " : " ")
+ @" "
 + (item.IsMcoVersion && item.sPARAM != "PAYHIS" ? " AND EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM EMPSERV WHERE COMPANY='" + item.sCompanyCode + "' AND PERIOD BETWEEN '"
                + item.sFromPeriod + "' AND '" + item.sToPeriod + "')" : "");
            // The same exclusion rule as in GetMultiCompanyEmployee: employees already holding
            // IRDX8A rows for this year, batch and company are hidden, except the one being
            // edited.
            if (item.UDRecordType == "A8A")
            {
                sSQL = sSQL + (item.UDRecordType == "A8A" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IRDX8A WHERE  " 
                   + "EMPCODE NOT IN ('" + item.UDEditEmpNo + "') AND [YEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator
                   + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : "");
            }
            if (item.UDRecordType == "ADJ")
            {
                // For batch "A" or "O", employees that already have an IR8A_ADJ row for that year
                // and batch are hidden, apart from the edited one. The company filter is added
                // only in the multi-company case.
                if (item.sBatchIndicator == "A" || item.sBatchIndicator == "O")
                {
                    sSQL = sSQL + " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IR8A_ADJ WHERE  "
                        + "EMPCODE NOT IN ('" + item.UDEditEmpNo + "') AND [IRYEAR] = '" + item.sYear
                        + "' AND BATCH_IND = '" + item.sBatchIndicator + "'" 
                        + (item.IsMcoVersion ? " AND COMPANYCODE='" + item.sCompanyCode + "'" : "") + ")";
                }
                else
                {
                    // For any other batch indicator, only employees whose IR8A_ADJ rows for the
                    // year and company carry exactly one distinct BATCH_IND are listed. Example:
                    // E01 with rows in batch O and A counts 2 and is left out, while E02 with only
                    // O counts 1 and stays.
                    sSQL = sSQL + " AND EMPLOYEE.EMP_NO IN (SELECT EMPCODE FROM IR8A_ADJ WHERE "
                        + "[IRYEAR]='" + item.sYear 
                        + "' AND COMPANYCODE='" + item.sCompanyCode 
                        + "' GROUP BY EMPCODE HAVING COUNT(DISTINCT BATCH_IND)=1)";
                }
            }
            // A8S hides employees with IR8S rows in the period. A8B hides those with APPD8B rows
            // for the year, filtered by company only in the multi-company case. Both rules keep
            // the employee being edited.
            sSQL = sSQL + (item.UDRecordType == "A8S" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IR8S WHERE EMPCODE NOT IN  ('" + item.UDEditEmpNo + "') AND PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "')" : "")
                + @"
" + (item.UDRecordType == "A8B" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD8B WHERE EMP_NO NOT IN  ('" + item.UDEditEmpNo + "') AND [YEAR] = '" + item.sYear + "'" + 
                    (item.IsMcoVersion ? " AND COMPANYCODE='" + item.sCompanyCode + "')" : ")") : "");
            // When editing rather than adding, a non-empty UDEditEmpNo narrows the whole list to
            // that single employee.
            if (!item.IsAddNew)
            sSQL = sSQL + (item.UDEditEmpNo != string.Empty ? " AND EMPLOYEE.EMP_NO = '" + item.UDEditEmpNo + "'" : "");
            // GROUP BY collapses duplicate rows from the joins, for example several EMPSERV
            // periods for one employee in the PAYHIS branch.
            sSQL+=@"
 GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME
 ORDER BY EMPLOYEE.EMP_NO";
            // Results go into the dataset table "ucTempEmp". dt is pointed at it only when it has
            // rows, otherwise dt stays the empty table created earlier. While dt refers to the
            // dataset table, rows added below are added to that cached table too.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempEmp");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
       
                if (DbConn.dbDataSet.Tables["ucTempEmp"] != null && DbConn.dbDataSet.Tables["ucTempEmp"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["ucTempEmp"];
                }

                DataTable dt1 = new DataTable();
                // These are IRAS_HIRED entries for the year, limited to the same user filters, the
                // company and the wage-hide exclusion. They let employees not found by the main
                // query be appended when their entry's hire date falls in or before the year.
                sSQL = @" SELECT I.EMP_NO,I.HIRED_DATE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME 
 FROM IRAS_HIRED I,EMPLOYEE  WHERE I.IRYEAR = '" + item.sYear + @"'  AND I.EMP_NO = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO<>''" + item.sXquery + item.sUquery + @"
 AND COMPANY_CODE='" + item.sCompanyCode + @"'
 " + (item.sWquery.ToString() != string.Empty ? " AND I.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "");
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt1);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    int rowCount = dt.Rows.Count;
                    // An empty dt has no schema, so the three columns are created here before any
                    // IRAS_HIRED rows can be appended.
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        DataColumn dcRow = new DataColumn("ROWNO", typeof(Int32));
                        DataColumn dcEmpno = new DataColumn("EMP_NO", typeof(string));
                        DataColumn dcEmpName = new DataColumn("EMP_NAME", typeof(string));
                        dt.Columns.Add(dcRow); dt.Columns.Add(dcEmpno); dt.Columns.Add(dcEmpName);
                    }
                    // An IRAS_HIRED employee is appended only if not already listed and if its
                    // HIRED_DATE is non-blank and its year is no later than item.sYear. Entries
                    // with a blank date are skipped.
                    if (dt1 != null && dt1.Rows.Count > 0)
                    {
                        bool bEmployeeAdded = false;
                        foreach (DataRow dr in dt1.Rows)
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                var empCodeExist = dt.Select(@"EMP_NO = '" + dr["EMP_NO"]
                                           .ToString().Trim() + "'");

                                if (empCodeExist == null || empCodeExist.Length == 0)
                                {
                                    if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()) &&
                                        Convert.ToDateTime(dr["HIRED_DATE"]).Year <= Convert.ToInt32(item.sYear))
                                    {
                                        DataRow drNew = dt.NewRow();									
                                        // The counter is incremented before use. With 5 existing
                                        // rows (ROWNO 0 to 4) the first appended row gets 6, but
                                        // every ROWNO is rewritten after the sort below.
                                        rowCount++;
                                        drNew["ROWNO"] = rowCount;
                                        drNew["EMP_NO"] = dr["EMP_NO"];
                                        drNew["EMP_NAME"] = dr["EMP_NAME"];
                                        dt.Rows.Add(drNew);
                                        bEmployeeAdded = true;									
                                    }
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString()) &&
                                        Convert.ToDateTime(dr["HIRED_DATE"]).Year <= Convert.ToInt32(item.sYear))
                                {
                                    DataRow drNew = dt.NewRow();                                
                                    rowCount++;
                                    drNew["ROWNO"] = rowCount;
                                    drNew["EMP_NO"] = dr["EMP_NO"];
                                    drNew["EMP_NAME"] = dr["EMP_NAME"];
                                    dt.Rows.Add(drNew);
                                    bEmployeeAdded = true;
                                }							 
                            }
                        }
                        // DefaultView.ToTable returns a new table sorted by EMP_NO, so dt is no
                        // longer the cached "ucTempEmp" table. ROWNO is then reset to 0..n-1 in
                        // the new order.
                        if (dt != null && dt.Rows.Count > 0 && bEmployeeAdded)
                        {
                            dt.DefaultView.Sort = "EMP_NO ASC";
                            dt = dt.DefaultView.ToTable();
                            int i = -1; 
                            foreach(DataRow draEmp in dt.Rows)
                            {
                                i++;
                                draEmp["ROWNO"] = i;
							}
                        }
                    }
                }

                //for multi company
                if ((item.IsMcoVersion && item.UDEditEmpNo == string.Empty && item.sBatchIndicator == "O") || (
                    item.IsMcoVersion && item.UDEditEmpNo == string.Empty && item.UDRecordType =="ADJ"))
                {
                    // The multi-company merge runs only when nobody is being edited and either the
                    // batch is "O" or the record type is ADJ. Each employee from
                    // GetMultiCompanyEmployee replaces any row with the same EMP_NO and is
                    // appended, and the table is finally sorted by SORTBY.
                    DataTable dtMultiCompany = new DataTable();
                    // This nested call uses the same item, including its record-type exclusions.
                    // It also registers "dt_mco_version" in DbConn.dbDataSet and overwrites sSQL
                    // and bResult on this instance.
                    if (!GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dtMultiCompany))
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (dtMultiCompany != null && dtMultiCompany.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtMultiCompany.Rows.Count; i++)
                        {
                            //check the employee already exist in dt before takein.
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                var emplist = dt.Select("EMP_NO='"
                                    + dtMultiCompany.Rows[i]["EMP_NO"]?.ToString() + "'");
                                if (emplist.Length > 0)
                                {
                                    // Only the first row with that EMP_NO is deleted.
                                    // AcceptChanges then removes it from the table, so it is not
                                    // counted when the new ROWNO is worked out.
                                    dt.Select("EMP_NO='"
                                   + dtMultiCompany.Rows[i]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                    dt.AcceptChanges();
                                }
                            }
                            // When dt has no rows it takes dtMultiCompany's schema, which includes
                            // the department and cost-centre columns. A non-empty dt keeps its own
                            // columns, and only EMP_NO, EMP_NAME and ROWNO are copied across.
                            if(dt.Rows.Count == 0)
                            {
                                dt = dtMultiCompany.Clone();
                            }
                            DataRow dr = dt.NewRow();
                            dr["EMP_NO"] = dtMultiCompany.Rows[i]["EMP_NO"];
                            dr["EMP_NAME"] = dtMultiCompany.Rows[i]["EMP_NAME"];
                            // An empty table starts at 1. Otherwise the new ROWNO is one more than
                            // the last row's, so a last ROWNO of 7 gives 8. These values are not
                            // renumbered after the sort that follows.
                            if (dt.Rows.Count==0)
                            {
                                dr["ROWNO"] = 1;
                            }
                            else
                            {
                                dr["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                            }
                            dt.Rows.Add(dr);
                        }
                        // The sort follows the normalised SORTBY, and ToTable makes the sorted
                        // order the row order of the returned table.
                        dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";
                        dt = dt.DefaultView.ToTable();
                    }
                }
                return bResult;
            }
        }

        /// <summary>
        /// This lists employees with batch "A" IRDX8A rows for the year whose company matches both
        /// IRDX8A and EMPLOYEE. They must also have YTDEMPL rows in the period and pass the
        /// last-payment filter, and the result is stored as "ucTempAmendEmp". IR21-flagged
        /// employees are then removed in memory, and for the multi-company batch "O" case company
        /// employees are merged in.
        /// </summary>
        public bool GetAmendmentEmployeeAppendix(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            dt = new DataTable();
            // Any user-defined record type turns off the IR21 exclusion that runs in memory
            // further down.
            if (item.UDRecordType != "") item.IsExcludeIr21Emp = false;
            DataTable dt1 = new DataTable();
            //show all amendment employee
            sSQL = @" SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME FROM EMPLOYEE, IRDX8A, EMPMISC 
WHERE IRDX8A.YEAR='" + item.sYear + @"' AND BATCH_IND = 'A' AND EMPLOYEE.EMP_NO = EMPCODE 
 AND EMPLOYEE.EMP_NO<>''  " + item.sXquery + item.sUquery + @"
AND IRDX8A.COMPANYCODE = '" + item.sCompanyCode + @"'
AND EMPLOYEE.COMPANYCODE=IRDX8A.COMPANYCODE 
AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_CODE FROM YTDEMPL WHERE YTDEMPL.PERIOD BETWEEN'" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"')
AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO
AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + @"'
OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";
          sSQL+=@"
GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME 
ORDER BY EMPLOYEE.EMP_NO";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempAmendEmp");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // dt refers to the cached dataset table only when the query found rows, otherwise
                // it stays the empty table from the start of the method.
                if (DbConn.dbDataSet.Tables["ucTempAmendEmp"] != null && DbConn.dbDataSet.Tables["ucTempAmendEmp"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["ucTempAmendEmp"];
                }
                #region Exclude Employees Who Are Flag As IR21
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The IR21 filter runs only when IsExcludeIr21Emp is set, which after the
                    // earlier reset requires an empty UDRecordType.
                    if (item.IsExcludeIr21Emp)
                    {
                        string Sql1 = "SELECT EMP_NO FROM EMPMISC WHERE EMPMISC.IR21 = '1'";
                        bResult = DbConn.FillTable(Sql1, bWithTrans, ref dt1);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            List<DataRow> delRow = new List<DataRow>();
                            for (int i = 0; i < dt1.Rows.Count; i++)
                            {
                                var dr = dt.Select("EMP_NO='" + dt1.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                                  if (dr.Length > 0)
                                {
                                    for (int j = 0; j < dr.Length; j++)
                                    {
                                        delRow.Add(dr[j]);
                                    }
                                }
                            }
                            if (delRow.Count > 0)
                            {
                                foreach (DataRow dr in delRow)
                                {
                                    dt.Rows.Remove(dr);
                                }
                                dt.AcceptChanges();
                                // After removal, ROWNO is rewritten so the remaining rows run
                                // 0..n-1 in their current order.
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    dt.Rows[i]["ROWNO"] = i; 
                                }
                            }
                        }

                    }

                } 
                #endregion
                //for multi company
                if (item.IsMcoVersion &&  item.sBatchIndicator == "O")
                {
                    // Each multi-company employee replaces any row with the same EMP_NO and is
                    // appended with ROWNO one past the last row's, or 1 in an empty table. A dt
                    // with no columns first takes dtMultiCompany's schema.
                    DataTable dtMultiCompany = new DataTable();
                    // Besides returning rows, this nested call registers "dt_mco_version" in
                    // DbConn.dbDataSet and overwrites sSQL and bResult on this instance.
                    if (!GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dtMultiCompany))
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (dtMultiCompany != null && dtMultiCompany.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtMultiCompany.Rows.Count; i++)
                        {
                            //check the employee already exist in dt before takein.
                            if (dt.Columns.Count == 0) dt = dtMultiCompany.Clone();
                            if(dt != null && dt.Rows.Count > 0)
                            {
                                var emplist = dt.Select("EMP_NO='"
                                    + dtMultiCompany.Rows[i]["EMP_NO"]?.ToString() + "'");
                                if (emplist.Length > 0)
                                {
                                    dt.Select("EMP_NO='" 
                                   + dtMultiCompany.Rows[i]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                    dt.AcceptChanges();
                                }
                            }                           
                            DataRow dr = dt.NewRow();
                            dr["EMP_NO"] = dtMultiCompany.Rows[i]["EMP_NO"];
                            dr["EMP_NAME"] = dtMultiCompany.Rows[i]["EMP_NAME"];
                            if (dt.Rows.Count == 0)
                            {
                                dr["ROWNO"] = 1;
                            }
                            else
                            {
                                dr["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                            }
                            dt.Rows.Add(dr);
                        }                        
                    }
                    // Only the DefaultView is sorted, so the rows of dt keep their stored order.
                    // Callers see the sorted order only when they read through dt.DefaultView.
                    dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";
                }
                return bResult;
            }
        }
        /// <summary>
        /// This builds the amendment list for IR8A adjustments: employees with batch "A" IR8A_ADJ
        /// rows for the year and company, YTDEMPL rows in the period and the last-payment filter.
        /// IR21-flagged employees are excluded in SQL. Results are stored as "ucTempAmendEmp", the
        /// same name used by GetAmendmentEmployeeAppendix, and the multi-company batch "O" merge
        /// works as in that method.
        /// </summary>
        public bool GetAmendmentEmployeeIr8AAdjustment(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            //to bind Amendment employee for ir8a Adjustment amendment
            dt = new DataTable();
            if (item.UDRecordType != "") item.IsExcludeIr21Emp = false;
            // In the multi-company case sUquery is replaced on the item itself: "" when sIsQuery
            // is "N", the session UQuery otherwise.
            if (item.IsMcoVersion)
            {
                if (EPayrollSession.sIsQuery == "N") { item.sUquery = ""; } else { item.sUquery = EPayrollSession.UQuery; }
            }

            sSQL = @" SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME FROM EMPLOYEE, IR8A_ADJ, EMPMISC WHERE IR8A_ADJ.IRYEAR='" + item.sYear + @"' 
AND BATCH_IND = 'A' AND EMPLOYEE.EMP_NO = EMPCODE  AND EMPLOYEE.EMP_NO<>''  " + item.sXquery + item.sUquery + @" 
AND IR8A_ADJ.COMPANYCODE = '" + item.sCompanyCode + @"'
AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_CODE FROM YTDEMPL WHERE YTDEMPL.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + @"') 
AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO
AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + @"' 
OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))"; 
          // Unlike the appendix builder, this one applies the IR21 exclusion in SQL, and only
          // while no UDRecordType is set.
          if (item.IsExcludeIr21Emp)
            {
                sSQL = sSQL + @" 
AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')";
            }
            sSQL += @"
GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME 
ORDER BY EMPLOYEE.EMP_NO";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempAmendEmp");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["ucTempAmendEmp"] != null && DbConn.dbDataSet.Tables["ucTempAmendEmp"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["ucTempAmendEmp"];
                }
                //for multi company
                if (item.IsMcoVersion && item.sBatchIndicator == "O")
                {
                    DataTable dtMultiCompany = new DataTable();
                    if (!GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dtMultiCompany))
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (dtMultiCompany != null && dtMultiCompany.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtMultiCompany.Rows.Count; i++)
                        {
                            //check the employee already exist in dt before takein.
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                var emplist = dt.Select("EMP_NO='"
                                    + dtMultiCompany.Rows[i]["EMP_NO"]?.ToString() + "'");
                                if (emplist.Length > 0)
                                {
                                    dt.Select("EMP_NO='"
                                   + dtMultiCompany.Rows[i]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                    dt.AcceptChanges();
                                }
                            }
                            // The schema is copied only when dt has no columns at all, which
                            // happens when the amendment query returned nothing.
                            if (dt.Columns.Count == 0) dt = dtMultiCompany.Clone();
                            DataRow dr = dt.NewRow();
                            dr["EMP_NO"] = dtMultiCompany.Rows[i]["EMP_NO"];
                            dr["EMP_NAME"] = dtMultiCompany.Rows[i]["EMP_NAME"];
                            if (dt.Rows.Count == 0)
                            {
                                dr["ROWNO"] = 1;
                            }
                            else
                            {
                                dr["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                            }
                            dt.Rows.Add(dr);
                        }
                    }
                    // As in the appendix builder, only the DefaultView is sorted, so dt's row
                    // order is unchanged.
                    dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";
                }
                return bResult;
            }
        }
        /// <summary>
        /// This lists employees with P_HTRX rows in the period who were terminated between
        /// dFromDate and dToDate. The NATIONAL_CODE condition as written keeps every code except
        /// 'SING'. ROWNO here starts at 1 because there is no "- 1", unlike the other list
        /// builders.
        /// </summary>
        public bool GetAllEmployee_IR21(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            //show all employee in compnay
            dt = new DataTable();
             sSQL = @"
 SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO) ROWNO, RTRIM(EMP_NO) EMP_NO, EMP_NAME
 FROM EMPLOYEE,P_HTRX 
 WHERE EMP_NO<>'' " + item.sXquery + item.sUquery +
@"
 AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE
 AND (EMPLOYEE.NATIONAL_CODE<>'SING' OR EMPLOYEE.NATIONAL_CODE = 'SPR')
 AND EMPLOYEE.TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy")
 + @"'
 AND '" + item.dToDate.ToString("MM-dd-yyyy")
 + @"'
 AND P_HTRX.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'";
            // When editing rather than adding, a non-empty UDEditEmpNo limits the list to that
            // employee.
            if (!item.IsAddNew)
                sSQL = sSQL + (item.UDEditEmpNo != string.Empty ? @"
 AND EMP_NO='" + item.UDEditEmpNo + "'" : "");
            sSQL += @"
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME ORDER BY EMP_NO";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempEmp21");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // dt refers to the cached "ucTempEmp21" table only when rows came back, otherwise
                // it is the empty table created at the start.
                if (DbConn.dbDataSet.Tables["ucTempEmp21"] != null && DbConn.dbDataSet.Tables["ucTempEmp21"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["ucTempEmp21"];
                }
                return bResult;
            }
        }
        //To perform the round operation
        public static decimal RoundNumber(decimal dNum, int roundType)
        {
            // The value is split into a whole part (Math.Truncate, toward zero) and the absolute
            // fraction. The roundType then picks the result: 0 keeps the whole part, 1 adds one, 2
            // adds one when the fraction is at least 0.5, and 3 returns the input. Examples: 12.3
            // gives 12, 13, 12 and 12.3; 12.5 with type 2 gives 13; -12.3 with type 1 gives -11.
            // Any other roundType with a nonzero fraction returns 0, the initial dRet.
            double dRet = 0;
            double number;
            double integerValue;
            double decimalValue;

            number = Convert.ToDouble(dNum);
            integerValue = Math.Truncate(number);
            decimalValue = number - integerValue;
            decimalValue = Math.Abs(decimalValue);
            // Whole numbers return unchanged for every roundType, including types that would
            // otherwise give 0.
            if (decimalValue == 0)
            {
                dRet = number;
                return Convert.ToDecimal(dRet);
            }
            if (roundType == 0)
            {
                //Round down no matter what
                if (decimalValue > 0)
                    dRet = integerValue;
            }
            if (roundType == 1)
            {
                //Round up no matter what
                if (decimalValue > 0)
                    dRet = integerValue + 1;
            }

            if (roundType == 2)
            {
                //Normal rounding
                if (decimalValue >= 0.5) dRet = integerValue + 1;
                if (decimalValue < 0.5) dRet = integerValue;
            }
            if (roundType == 3)
            {
                //No rounding
                dRet = number;
            }
            return Convert.ToDecimal(dRet);
        }

        //To perform the Truncate operation
        public static double Truncate(double value, int places)
        {
            // This cuts value to the given number of decimal places, toward zero. For 3.14159 with
            // 2 places: 314.159 truncates to 314, and 314 / 100 = 3.14; -3.149 gives -3.14. The
            // arithmetic is in decimal, so Convert.ToDecimal throws OverflowException for NaN,
            // infinity or values outside decimal's range.
            decimal multiplier = Convert.ToDecimal(Math.Pow(10, places));
            decimal val = Convert.ToDecimal(value);
            return Convert.ToDouble(Math.Truncate(val * multiplier) / multiplier);
        }

        #region Get ADD_ONS Amount
        /// <summary>
        /// This collects the pay codes that make up gross salary as a single quoted list, seeded
        /// with BASIC and TOTAL_NPL. It adds, in this order, allowance codes with IS_TAX '1',
        /// overtime descriptions with IS_TAX '1' for the profile, shift descriptions with IS_TAX
        /// '1', and rest-day codes used in the period by item.sEmployeeList. item.sEmployeeList
        /// must already have the form E1','E2 because it is placed inside IN ('...').
        /// </summary>
        public bool GetGrossSalaryPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt1 = new DataTable();
            // The seed ends in "','" like every appended code, so the final trim always has a
            // separator to remove. Example: seed plus "A1','" becomes BASIC','TOTAL_NPL','A1 after
            // trimming.
            sPayCode = "BASIC','TOTAL_NPL','";


            sSQL = @"
 SELECT ALLOW_CODE ALLOWNCE FROM ALLOWNCE A,P_HTRX P 
 WHERE [YEAR]='" + item.sYear + @"' AND A.IS_TAX = '1'
 AND A.ALLOW_CODE = P.PAYCODE
 AND P.TRANSTYPE = 'ALLOW'
 AND P.PERIOD BETWEEN '" + item.sFromPeriod
            + @"' AND '" + item.sToPeriod
            + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList
 + @"')
 GROUP BY ALLOW_CODE";
            // This query is loaded under the name "tempPCAllow", the same dataset table name that
            // GetAllAllownace uses for its own result set.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCAllow");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
                {
                    dt1 = DbConn.dbDataSet.Tables["tempPCAllow"];
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        // Single quotes inside a code are doubled so the code survives being
                        // placed inside the quoted IN list: O'T becomes O''T.
                        sPayCode = sPayCode + dt1.Rows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
                sSQL = @"SELECT OT_DESC FROM PPARA_OT,P_HTRX P 
 WHERE PPARA_OT.OT_DESC = P.PAYCODE 
 AND P.TRANSTYPE = 'OVERTIME'
 AND P.PERIOD BETWEEN '" + item.sFromPeriod
                + @"' AND '" + item.sToPeriod
                + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + "')" +
 @"
 AND PPARA_OT.PROFILECODE ='" + item.sProfileCode + @"'
 AND IS_TAX = '1' 
 GROUP BY PPARA_OT.OT_DESC";
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCOT");
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    dt1 = new DataTable();
                    if (DbConn.dbDataSet.Tables["tempPCOT"] != null && DbConn.dbDataSet.Tables["tempPCOT"].Rows.Count > 0)
                    {
                        dt1 = DbConn.dbDataSet.Tables["tempPCOT"];
                        for (int i = 0; i < dt1.Rows.Count; i++)
                        {
                            sPayCode = sPayCode + dt1.Rows[i]["OT_DESC"].ToString().Trim().Replace("'", "''") + "','";
                        }
                    }
                    sSQL = @"SELECT PPARA_SF.SHIFT_DESC FROM PPARA_SF,P_HTRX P
 WHERE PPARA_SF.SHIFT_DESC = P.PAYCODE 
 AND P.TRANSTYPE = 'SHIFT'
 AND P.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"')
 AND PPARA_SF.PROFILECODE ='" + item.sProfileCode + @"'
 AND IS_TAX = '1' 
 GROUP BY PPARA_SF.SHIFT_DESC";
                    // The shift query reuses the "tempPCOT" table name from the overtime step,
                    // after the overtime codes have already been copied into sPayCode.
                    bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCOT");
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {
                        dt1 = new DataTable();
                        if (DbConn.dbDataSet.Tables["tempPCOT"] != null && DbConn.dbDataSet.Tables["tempPCOT"].Rows.Count > 0)
                        {
                            dt1 = DbConn.dbDataSet.Tables["tempPCOT"];
                            for (int i = 0; i < dt1.Rows.Count; i++)
                            {
                                sPayCode = sPayCode + dt1.Rows[i]["SHIFT_DESC"].ToString().Trim().Replace("'", "''") + "','";
                            }
                        }


                        // The rest-day source depends on whether table PPARA_RD exists. If
                        // sys.tables reports it (count 1), rest-day codes are taken per profile
                        // where RESTDAY_TAX is '1'. Otherwise every RESTDAY code in the period is
                        // included when the DEFAULT profile's RESTDAY_TAX in PAYPARA1 is '1', and
                        // none are included when it isn't.
                        int iMultiRestDay = 0;
                        sSQL = @"SELECT Count(*) FROM sys.tables WHERE [object_id] = OBJECT_ID(N'PPARA_RD')";
                        bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iMultiRestDay);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else
                        {
                            if (iMultiRestDay == 1)
                            {
                                sSQL = @" SELECT PPARA_RD.RESTDAY_TYPE PAYCODE FROM PPARA_RD,P_HTRX P 
 WHERE PPARA_RD.RESTDAY_TYPE = P.PAYCODE 
 AND P.TRANSTYPE = 'RESTDAY' 
 AND P.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"')
 AND PPARA_RD.PROFILECODE ='" + item.sProfileCode + @"'
 AND RESTDAY_TAX = '1' 
 GROUP BY PPARA_RD.RESTDAY_TYPE";
                            }
                            else
                            {
                                sSQL = @"SELECT distinct PAYCODE FROM P_HTRX P
 WHERE P.TRANSTYPE = 'RESTDAY'
 AND P.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
 AND (SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT')= '1' 
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"')";
                            }
                            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCRS");
                            if (!bResult)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                            else
                            {
                                dt1 = new DataTable();
                                if (DbConn.dbDataSet.Tables["tempPCRS"] != null && DbConn.dbDataSet.Tables["tempPCRS"].Rows.Count > 0)
                                {
                                    dt1 = DbConn.dbDataSet.Tables["tempPCRS"];
                                    for (int i = 0; i < dt1.Rows.Count; i++)
                                    {
                                        sPayCode = sPayCode + dt1.Rows[i]["PAYCODE"].ToString().Trim().Replace("'", "''") + "','";
                                    }
                                }
                                // The seed makes sPayCode non-empty, so this always removes the
                                // final three characters "','". With no extra codes the result is
                                // BASIC','TOTAL_NPL.
                                if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
                                return bResult;
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// This loads the four tables the per-category pay-code methods read: "tempPCAllow"
        /// (allowances for the year with their IS_TAX and BFIELD, BONUSP excluded), "tempOtAllow",
        /// "tempSfAllow" and "tempRdAllow". Each is limited to codes paid in the period to
        /// item.sEmployeeList. Nothing is returned besides the result flag, so this must run before
        /// GetBonusPayCode and its siblings.
        /// </summary>
        public bool GetAllAllownace(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            DataTable dt = new DataTable();

          sSQL = @"SELECT ALLOW_CODE ALLOWNCE,IS_TAX,BFIELD FROM ALLOWNCE A,P_HTRX P 
 WHERE [YEAR]='" + item.sYear + @"' AND A.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','98','99')
 AND A.ALLOW_CODE = P.PAYCODE
 AND A.ALLOW_CODE NOT IN ('BONUSP')
 AND P.TRANSTYPE = 'ALLOW'
 AND P.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"')
 GROUP BY ALLOW_CODE,IS_TAX,BFIELD";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCAllow");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                }
                // The overtime and shift lists accept the same IS_TAX codes as the allowance list
                // except '98'. They are not filtered by year or profile.
                sSQL = @"SELECT S.OT_DESC ALLOWNCE,IS_TAX  FROM PPARA_OT S, P_HTRX P 
 WHERE S.OT_DESC = P.PAYCODE 
 AND S.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','99') 
 AND TRANSTYPE = 'OVERTIME' 
 AND P.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"')
 GROUP BY S.OT_DESC,IS_TAX ";
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempOtAllow");
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    sSQL = @"SELECT S.SHIFT_DESC ALLOWNCE,IS_TAX  FROM PPARA_SF S, P_HTRX P 
 WHERE S.SHIFT_DESC = P.PAYCODE 
 AND S.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','99') 
 AND TRANSTYPE = 'SHIFT' 
 AND P.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"')
 GROUP BY S.SHIFT_DESC,IS_TAX";
                    bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempSfAllow");
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {

                        // Every rest-day row gets one IS_TAX value, taken from the DEFAULT profile
                        // in PAYPARA1. If that value is outside the accepted list, the table is
                        // empty and no rest-day code reaches any category.
                        sSQL = @" SELECT distinct PAYCODE ALLOWNCE,(SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT') IS_TAX FROM P_HTRX P 
 WHERE P.TRANSTYPE = 'RESTDAY' 
 AND P.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
 AND (SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT') 
 IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','99') 
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"') ";
                        bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempRdAllow");
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else return bResult;
                    }
                }
            }
        }

        /// <summary>
        /// This reads no database. It selects rows with IS_TAX '2' from the cached tempPCAllow,
        /// tempOtAllow, tempSfAllow and tempRdAllow tables in that order and joins their codes into
        /// one quoted list. Missing or empty tables are skipped and the result is always true. For
        /// codes B1 and B'2 the list becomes B1','B''2, and it is "" when nothing matches.
        /// </summary>
        public bool GetBonusPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                // Select compares IS_TAX as the text '2'. It depends on the cached tables having
                // been loaded by GetAllAllownace for the current item and period.
                selectRows = dt.Select("IS_TAX='2'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='2'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='2'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='2'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            // Each appended code ends in "','", so cutting the last three characters leaves a list
            // ready to wrap in IN ('...').
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        /// <summary>
        /// This has the same structure as GetBonusPayCode but picks IS_TAX '3' from the same four
        /// cached tables. The result is "" when none of them holds such a row.
        /// </summary>
        public bool GetDirectorPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='3'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='3'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='3'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='3'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This picks rows with IS_TAX '4' from tempPCAllow, tempOtAllow, tempSfAllow and
        /// tempRdAllow, in that order, and returns the joined, quote-escaped codes. It always
        /// returns true because it runs no query.
        /// </summary>
        public bool GetCommisionPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='4'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='4'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='4'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='4'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects IS_TAX '5' codes from the four cached tables. Codes appear in table order
        /// first, then in each table's row order.
        /// </summary>
        public bool GetPensionPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='5'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='5'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='5'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='5'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects IS_TAX '61' codes. The filter is on the text '61', so a value such as '6'
        /// does not match.
        /// </summary>
        public bool GetTransportPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='61'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='61'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='61'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='61'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects IS_TAX '62' codes from all four cached tables. A code present in more than
        /// one table is listed once per table.
        /// </summary>
        public bool GetEntertainmentPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='62'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='62'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='62'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='62'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects IS_TAX '63' codes from the four cached tables. The result is empty unless
        /// GetAllAllownace has already loaded them.
        /// </summary>
        public bool GetOtherAllowPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='63'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='63'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='63'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='63'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects IS_TAX '71' codes. Each code is trimmed and has its quotes doubled before
        /// being appended with the "','" separator.
        /// </summary>
        public bool GetGratuityPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='71'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='71'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='71'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='71'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects IS_TAX '72' codes from the four cached tables. With a single match X the
        /// result is just X, because the trailing separator is trimmed.
        /// </summary>
        public bool GetCompensionPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='72'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='72'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='72'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='72'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects IS_TAX '73' codes across the allowance, overtime, shift and rest-day
        /// caches, in that order.
        /// </summary>
        public bool GetNoticePayPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='73'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='73'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='73'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='73'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects IS_TAX '74' codes from the four cached tables. bWithTrans and item are
        /// accepted but not read.
        /// </summary>
        public bool GetExGratiaPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='74'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='74'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='74'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='74'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects IS_TAX '75' codes from the four cached tables and returns "" when none
        /// match.
        /// </summary>
        public bool GetOtherLumpSumPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='75'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='75'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='75'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='75'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This reads only tempPCAllow, selecting IS_TAX '12', and builds two lists in step: the
        /// codes and their BFIELD values. sBField is not cleared first, so the new values are
        /// appended to whatever the caller passes in. Pass "" to get only this call's fields.
        /// </summary>
        public bool GetBenefitInKind(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode, ref string sBField)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='12'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                        // BFIELD values are trimmed but their quotes are not doubled, unlike the
                        // codes.
                        sBField = sBField + selectRows[i]["BFIELD"].ToString().Trim() + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            // A non-empty incoming sBField that matched nothing still has its last three
            // characters removed, so callers should pass "".
            if (sBField != string.Empty) sBField = sBField.Substring(0, sBField.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This reads only tempPCAllow for IS_TAX '99'. The overtime, shift and rest-day caches
        /// also accept '99' but are not consulted here.
        /// </summary>
        public bool GetOtherFundContribution(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='99'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This reads only tempPCAllow for IS_TAX '98', which is the only cached table that can
        /// hold that code.
        /// </summary>
        public bool GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow"];
                selectRows = dt.Select("IS_TAX='98'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        #endregion

        #region Get ADD_ONS Amount(Previous Year),used only for IR8A adjustment and amend
        /// <summary>
        /// This is the previous-year version of GetGrossSalaryPayCode. It uses item.iLastYear and
        /// sFromLastPeriod to sToLastPeriod. The overtime and shift queries here have no IS_TAX =
        /// '1' condition, and every RESTDAY code in the period is included with no tax check or
        /// PPARA_RD lookup.
        /// </summary>
        public bool GetGrossSalaryPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt1 = new DataTable();
            sPayCode = "BASIC','TOTAL_NPL','";


            sSQL = @"
 SELECT ALLOW_CODE ALLOWNCE FROM ALLOWNCE A,P_HTRX P 
 WHERE [YEAR]='" + item.iLastYear.ToString() + @"' AND A.IS_TAX = '1'
 AND A.ALLOW_CODE = P.PAYCODE
 AND P.TRANSTYPE = 'ALLOW'
 AND P.PERIOD BETWEEN '" + item.sFromLastPeriod
            + @"' AND '" + item.sToLastPeriod
            + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList
 + @"')
 GROUP BY ALLOW_CODE";
            // This writes to "tempPCAllow", the same table name the current-year GetAllAllownace
            // uses, not to "tempPCAllow_LastYear".
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCAllow");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0)
                {
                    dt1 = DbConn.dbDataSet.Tables["tempPCAllow"];
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        sPayCode = sPayCode + dt1.Rows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
                sSQL = @"SELECT OT_DESC FROM PPARA_OT,P_HTRX P 
 WHERE PPARA_OT.OT_DESC = P.PAYCODE 
 AND P.TRANSTYPE = 'OVERTIME'
 AND P.PERIOD BETWEEN '" + item.sFromLastPeriod
                + @"' AND '" + item.sToLastPeriod
                + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + "')" +
 @"
 AND PPARA_OT.PROFILECODE ='" + item.sProfileCode + @"'
 GROUP BY PPARA_OT.OT_DESC";
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCOT");
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    dt1 = new DataTable();
                    if (DbConn.dbDataSet.Tables["tempPCOT"] != null && DbConn.dbDataSet.Tables["tempPCOT"].Rows.Count > 0)
                    {
                        dt1 = DbConn.dbDataSet.Tables["tempPCOT"];
                        for (int i = 0; i < dt1.Rows.Count; i++)
                        {
                            sPayCode = sPayCode + dt1.Rows[i]["OT_DESC"].ToString().Trim().Replace("'", "''") + "','";
                        }
                    }
                    sSQL = @"SELECT PPARA_SF.SHIFT_DESC FROM PPARA_SF,P_HTRX P
 WHERE PPARA_SF.SHIFT_DESC = P.PAYCODE 
 AND P.TRANSTYPE = 'SHIFT'
 AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + @"' AND '" + item.sToLastPeriod + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"')
 AND PPARA_SF.PROFILECODE ='" + item.sProfileCode + @"'
 GROUP BY PPARA_SF.SHIFT_DESC";
                    bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCOT");
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {
                        dt1 = new DataTable();
                        if (DbConn.dbDataSet.Tables["tempPCOT"] != null && DbConn.dbDataSet.Tables["tempPCOT"].Rows.Count > 0)
                        {
                            dt1 = DbConn.dbDataSet.Tables["tempPCOT"];
                            for (int i = 0; i < dt1.Rows.Count; i++)
                            {
                                sPayCode = sPayCode + dt1.Rows[i]["SHIFT_DESC"].ToString().Trim().Replace("'", "''") + "','";
                            }
                        }

                        sSQL = @"SELECT distinct PAYCODE FROM P_HTRX P
 WHERE P.TRANSTYPE = 'RESTDAY'
 AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + @"' AND '" + item.sToLastPeriod + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"')";
                        bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCRS");
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else
                        {
                            dt1 = new DataTable();
                            if (DbConn.dbDataSet.Tables["tempPCRS"] != null && DbConn.dbDataSet.Tables["tempPCRS"].Rows.Count > 0)
                            {
                                dt1 = DbConn.dbDataSet.Tables["tempPCRS"];
                                for (int i = 0; i < dt1.Rows.Count; i++)
                                {
                                    sPayCode = sPayCode + dt1.Rows[i]["PAYCODE"].ToString().Trim().Replace("'", "''") + "','";
                                }
                            }
                            // As in the current-year version, the seed keeps the list non-empty,
                            // so trimming always leaves at least BASIC','TOTAL_NPL.
                            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
                            return bResult;
                        }
                    }
                }
            }


        }

        /// <summary>
        /// This loads only previous-year allowance codes, with IS_TAX and BFIELD, into
        /// "tempPCAllow_LastYear". No overtime, shift or rest-day tables are loaded for the
        /// previous year. It must run before the _LY category methods, which read this table.
        /// </summary>
        public bool GetAllAllownace_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            DataTable dt = new DataTable();

            sSQL = @"SELECT ALLOW_CODE ALLOWNCE,IS_TAX,BFIELD FROM ALLOWNCE A,P_HTRX P 
 WHERE [YEAR]='" + item.iLastYear.ToString() + @"' AND A.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','98','99')
 AND A.ALLOW_CODE = P.PAYCODE
 AND P.TRANSTYPE = 'ALLOW'
 AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + @"' AND '" + item.sToLastPeriod + @"'
 AND P.EMPCODE IN ('" + item.sEmployeeList + @"')
 GROUP BY ALLOW_CODE,IS_TAX,BFIELD";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCAllow_LastYear");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }

        /// <summary>
        /// This takes IS_TAX '2' codes from tempPCAllow_LastYear only, and returns "" when that
        /// table is missing or empty.
        /// </summary>
        public bool GetBonusPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='2'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        /// <summary>
        /// This collects previous-year IS_TAX '3' allowance codes from tempPCAllow_LastYear into a
        /// quoted list.
        /// </summary>
        public bool GetDirectorPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='3'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '4' codes. Only the allowance cache for the previous
        /// year is read.
        /// </summary>
        public bool GetCommisionPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='4'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '5' codes from tempPCAllow_LastYear. It always
        /// returns true.
        /// </summary>
        public bool GetPensionPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='5'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '61' codes. The trailing separator is trimmed only
        /// when something matched.
        /// </summary>
        public bool GetTransportPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='61'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '62' codes from tempPCAllow_LastYear.
        /// </summary>
        public bool GetEntertainmentPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='62'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// Besides tempPCAllow_LastYear, this also reads tempOtAllow, tempSfAllow and tempRdAllow,
        /// which the current-year GetAllAllownace fills. If that method ran earlier on the same
        /// DbConnect, its IS_TAX '63' overtime, shift and rest-day codes are included in this list.
        /// </summary>
        public bool GetOtherAllowPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='63'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempOtAllow"];
                selectRows = dt.Select("IS_TAX='63'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempSfAllow"];
                selectRows = dt.Select("IS_TAX='63'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempRdAllow"];
                selectRows = dt.Select("IS_TAX='63'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        /// <summary>
        /// This collects previous-year IS_TAX '71' codes from the last-year allowance cache.
        /// </summary>
        public bool GetGratuityPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='71'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '72' codes into a quote-escaped list.
        /// </summary>
        public bool GetCompensionPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='72'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '73' codes from tempPCAllow_LastYear only.
        /// </summary>
        public bool GetNoticePayPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='73'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '74' codes and returns "" when none exist.
        /// </summary>
        public bool GetExGratiaPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='74'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '75' codes from the last-year allowance cache.
        /// </summary>
        public bool GetOtherLumpSumPayCode_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='75'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This works like GetBenefitInKind, but on tempPCAllow_LastYear. sBField is appended to
        /// rather than reset, so pass "" to avoid mixing in earlier values.
        /// </summary>
        public bool GetBenefitInKind_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode, ref string sBField)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='12'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                        sBField = sBField + selectRows[i]["BFIELD"].ToString().Trim() + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            if (sBField != string.Empty) sBField = sBField.Substring(0, sBField.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '99' codes from tempPCAllow_LastYear only.
        /// </summary>
        public bool GetOtherFundContribution_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='99'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        /// <summary>
        /// This collects previous-year IS_TAX '98' codes from tempPCAllow_LastYear.
        /// </summary>
        public bool GetLifeInsurancePremiumsDeductionFromSalaried_LY(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode)
        {
            DataTable dt = new DataTable();
            DataRow[] selectRows = null;
            bResult = true;
            sPayCode = "";
            if (DbConn.dbDataSet.Tables["tempPCAllow_LastYear"] != null && DbConn.dbDataSet.Tables["tempPCAllow_LastYear"].Rows.Count > 0)
            {
                dt = DbConn.dbDataSet.Tables["tempPCAllow_LastYear"];
                selectRows = dt.Select("IS_TAX='98'");
                if (selectRows != null && selectRows.Length > 0)
                {
                    for (int i = 0; i < selectRows.Length; i++)
                    {
                        sPayCode = sPayCode + selectRows[i]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }
            if (sPayCode != string.Empty) sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
        #endregion
        /// <summary>
        /// This returns the employees that already have stored records of the kind named by
        /// item.UDRecordType, for example IRDX8A batch O for "A8A" or IR8S rows in the period for
        /// "A8S". Dates come back as dd/mm/yyyy text (SQL Server style 103), and the department
        /// description is in the column DEPARTMET_CODE. If UDRecordType matches no branch, no query
        /// runs, dt stays empty and the method returns whatever bResult holds from the previous
        /// call on this instance.
        /// </summary>
        public bool GetUserDefineRecord(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            dt = new DataTable();
            // A null sWquery is replaced with "" because the A8A branch calls ToString on it.
            if (item.sWquery == null)
                item.sWquery = string.Empty;
            if (EPayrollSession.sIsWageHIde == "Q") item.sWquery = EPayrollSession.WQuery;
            if (item.UDRecordType == "A8A")
            {
                // A8A lists employees with batch "O" IRDX8A rows for the year. Only this branch
                // applies the wage-hide NOT IN filter.
                sSQL = @"SELECT EMP_NO,EMP_NAME, 
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, 
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE,IRDX8A 
 WHERE EMP_NO = EMPCODE AND [YEAR]='" + item.sYear + "'" + item.sXquery + item.sUquery + @"
 " + (item.sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "");
                // In the multi-company case the company comes from IRDX8A.COMPANYCODE. Otherwise
                // sUquery is appended again, although it is already in the WHERE, and the
                // employee's own COMPANY_CODE is filtered.
                if (item.IsMcoVersion)
                {
                    sSQL = sSQL + " AND IRDX8A.COMPANYCODE='" + item.sCompanyCode + "'";
                }
                else
                {
                    sSQL = sSQL + item.sUquery + " AND COMPANY_CODE='" + item.sCompanyCode + "'";
                }
                sSQL += @"
 AND BATCH_IND ='O' 
 GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE 
 ORDER BY EMP_NO ";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // A8A_Amend uses the same query with batch "A" and without the wage-hide filter.
            if (item.UDRecordType == "A8A_Amend")
            {
                sSQL = @"SELECT EMP_NO,EMP_NAME, 
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, 
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE,IRDX8A 
 WHERE EMP_NO = EMPCODE AND [YEAR]='" + item.sYear + "'" + item.sXquery + item.sUquery;
                if (item.IsMcoVersion)
                {
                    sSQL = sSQL + " AND IRDX8A.COMPANYCODE='" + item.sCompanyCode + "'";
                }
                else
                {
                    sSQL = sSQL + item.sUquery + " AND COMPANY_CODE='" + item.sCompanyCode + "'";
                }
                sSQL += @"
 AND BATCH_IND ='A' 
 GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE 
 ORDER BY EMP_NO ";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // ADJ_O lists employees with batch "O" rows in IR8A_ADJ for IRYEAR, with the same
            // company handling as the A8A branch.
            if (item.UDRecordType == "ADJ_O")
            {
                sSQL = @" SELECT EMP_NO,EMP_NAME, 
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE,
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE,IR8A_ADJ
 WHERE EMP_NO = EMPCODE AND IRYEAR = '" + item.sYear + "'" + item.sXquery + item.sUquery;
                if (item.IsMcoVersion)
                    sSQL = sSQL + "AND IR8A_ADJ.COMPANYCODE='" + item.sCompanyCode + "'";
                else
                    sSQL = sSQL + item.sUquery + " AND EMPLOYEE.COMPANY_CODE='" + item.sCompanyCode + "'";
                sSQL += @"
 AND BATCH_IND = 'O'
 GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE
 ORDER BY EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // ADJ_A is the batch "A" counterpart of ADJ_O.
            if (item.UDRecordType == "ADJ_A")
            {
                sSQL = @" SELECT EMP_NO,EMP_NAME, 
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE,
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE,IR8A_ADJ
 WHERE EMP_NO = EMPCODE AND IRYEAR = '" + item.sYear + "'" + item.sXquery + item.sUquery;
                if (item.IsMcoVersion)
                    sSQL = sSQL + " AND IR8A_ADJ.COMPANYCODE='" + item.sCompanyCode + "'";
                else
                    sSQL = sSQL + item.sUquery + " AND EMPLOYEE.COMPANY_CODE='" + item.sCompanyCode + "'";
                sSQL += @"
 AND BATCH_IND = 'A'
 GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE
 ORDER BY EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // A8S lists employees with IR8S rows whose PERIOD lies in the period range. The
            // company always comes from EMPLOYEE.COMPANY_CODE, with no multi-company split.
            if (item.UDRecordType == "A8S")
            {
                sSQL = @" SELECT EMP_NO,EMP_NAME, 
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE,
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE,IR8S
 WHERE EMP_NO = EMPCODE AND PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'" + item.sXquery + item.sUquery + " AND COMPANY_CODE='" + item.sCompanyCode + @"'
 GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE
 ORDER BY EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // A8B lists employees with APPD8B rows for the year, taking the company from APPD8B in
            // the multi-company case and from EMPLOYEE otherwise.
            if (item.UDRecordType == "A8B")
            {
                sSQL = @" SELECT EMPLOYEE.EMP_NO,EMP_NAME,
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE,
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE,APPD8B
 WHERE EMPLOYEE.EMP_NO = APPD8B.EMP_NO AND [YEAR] = '" + item.sYear + "'" + item.sXquery + item.sUquery;
                if (item.IsMcoVersion)
                {
                    sSQL = sSQL + " AND APPD8B.COMPANYCODE='" + item.sCompanyCode + "'";
                }
                else
                {
                    sSQL = sSQL + item.sUquery + " AND EMPLOYEE.COMPANY_CODE='" + item.sCompanyCode + "'";
                }
                sSQL += @"
 GROUP BY EMPLOYEE.EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE
 ORDER BY EMPLOYEE.EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // IR8A lists IRDX8A employees for the year whose termination date falls between
            // dFromDate and dToDate.
            if (item.UDRecordType == "IR8A")
            {
                sSQL = @"SELECT EMP_NO,EMP_NAME, 
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, 
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE,IRDX8A 
 WHERE EMP_NO = EMPCODE AND [YEAR]='" + item.sYear + "'" + item.sXquery + item.sUquery + " AND COMPANY_CODE='" + item.sCompanyCode + @"'
 AND TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy")
                 + @"'
 AND '" + item.dToDate.ToString("MM-dd-yyyy")
                 + @"'
 GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE 
 ORDER BY EMP_NO ";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // IR21 lists FORMIR21 employees of the company terminated in the date range. There is
            // no year condition, because the date range alone bounds the result.
            if (item.UDRecordType == "IR21")
            {
                sSQL = @" SELECT EMP_NO,EMP_NAME, 
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE,
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE,FORMIR21
 WHERE EMP_NO = EMPCODE AND EMPLOYEE.COMPANY_CODE='" + item.sCompanyCode + @"'
 AND TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy")
                 + @"'
 AND '" + item.dToDate.ToString("MM-dd-yyyy")
                 + @"'
 GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE
 ORDER BY EMP_NO";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // APPDX2 reads APPD2X for the year, filtering the company on the EMPLOYEE.COMPANYCODE
            // column rather than COMPANY_CODE.
            if (item.UDRecordType == "APPDX2")
            {
                sSQL = @" SELECT A.EMP_NO,EMP_NAME,
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, 
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,
 CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE A,APPD2X B
 WHERE A.EMP_NO = B.EMP_NO AND [YEAR]='" + item.sYear + "'AND A.COMPANYCODE='" + item.sCompanyCode + @"'
 AND TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy")
                 + @"'
 AND '" + item.dToDate.ToString("MM-dd-yyyy")
                 + @"'
 GROUP BY A.EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE 
 ORDER BY EMP_NO ";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            // APPDX3 is the same as APPDX2 but reads APPD3X.
            if (item.UDRecordType == "APPDX3")
            {
                sSQL = @" SELECT A.EMP_NO,EMP_NAME,
 (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, 
 PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,
 CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE 
 FROM EMPLOYEE A,APPD3X B
 WHERE A.EMP_NO = B.EMP_NO AND [YEAR]='" + item.sYear + "'AND A.COMPANYCODE='" + item.sCompanyCode + @"'
 AND TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy")
                 + @"'
 AND '" + item.dToDate.ToString("MM-dd-yyyy")
                 + @"'
 GROUP BY A.EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE 
 ORDER BY EMP_NO ";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }
            return bResult;
        }

        /// <summary>
        /// This deletes the stored rows of item.sTableName for the employees in item.sEmployeeList,
        /// which must already have the form E1','E2. The extra keys depend on the table: period
        /// range for IR8S, year and batch for IR8A_ADJ and IRDX8A, year for APPD8B and the appendix
        /// tables, and none for FORMIR21.
        /// </summary>
        public bool GetDeleteRecord(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            if (item.sTableName == "IR8S")
            {
                sSQL = "DELETE FROM " + item.sTableName + " WHERE EMPCODE IN ('" + item.sEmployeeList
                     + @"') AND PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "';";
                // For IR8S the same batch also clears IRREFUND rows for those employees and year.
                // Both DELETE statements travel together, separated by a semicolon.
                sSQL = sSQL + @"DELETE FROM IRREFUND WHERE EMPCODE IN ('" + item.sEmployeeList
                    + @"') AND YEAR1 ='" + item.sYear + "'";
            }
            else if (item.sTableName == "IR8A_ADJ")
            {
                sSQL = "DELETE FROM " + item.sTableName + " WHERE EMPCODE IN ('" + item.sEmployeeList
                    + "') AND [IRYEAR]='" + item.sYear + "' AND BATCH_IND='" + item.sBatchIndicator + "'";
                if (item.IsMcoVersion)
                    sSQL = sSQL + " AND COMPANYCODE='" + item.sCompanyCode + "'";
            }
            else if (item.sTableName == "APPD8B")
            {
                sSQL = "DELETE FROM " + item.sTableName + " WHERE EMP_NO IN ('" + item.sEmployeeList
                    + "') AND [YEAR]='" + item.sYear + "'";
                if (item.IsMcoVersion)
                    sSQL = sSQL + " AND COMPANYCODE='" + item.sCompanyCode + "'";
            }
            else if (item.sTableName == "IRDX8A")
            {
                // An empty or null batch indicator targets rows whose BATCH_IND is null or blank.
                // ISNULL folds both into '' so one comparison catches them.
                if (item.sBatchIndicator == string.Empty || item.sBatchIndicator == null)
                    sSQL = "DELETE FROM " + item.sTableName + " WHERE EMPCODE IN ('" + item.sEmployeeList
                    + "') AND [YEAR]='" + item.sYear + "' AND ISNULL(BATCH_IND,'')=''";
                else
                    sSQL = "DELETE FROM " + item.sTableName + " WHERE EMPCODE IN ('" + item.sEmployeeList
                  + "') AND [YEAR]='" + item.sYear + "' AND BATCH_IND='" + item.sBatchIndicator + "'";
            }
            else if (item.sTableName == "APPD2X" || item.sTableName == "APPD3X")
            {
                sSQL = "DELETE FROM " + item.sTableName + " WHERE EMP_NO IN ('" + item.sEmployeeList
                + "') AND [YEAR]='" + item.sYear + "'";
            }
            else if (item.sTableName == "FORMIR21")
            {
                sSQL = "DELETE FROM " + item.sTableName + " WHERE EMPCODE IN ('" + item.sEmployeeList + "') ";
            }
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This removes E_IRAS rows for the listed employees, year, user and company whose TYPE is
        /// in item.sPARAM. sPARAM is placed inside IN ('...'), so several types must be given as
        /// A','B.
        /// </summary>
        public bool DeleteERAS(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            sSQL = "DELETE FROM E_IRAS WHERE EMPNO IN ('" + item.sEmployeeList
                + @"') AND TYPE IN ('" + item.sPARAM + @"') AND YEAR = '" + item.sYear + @"' AND USERID='"
                + item.sUserID + "' AND COMPANY_CODE='" + item.sCompanyCode + "'";
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This counts EMPLOYEE rows of the company whose EMP_NO equals sEmpNo or sEmp2, so the
        /// result is 0, 1 or 2 when employee numbers are unique. A failed query also returns 0, so
        /// only ErrMsg tells an error from "none". The local bResult hides the field, so the
        /// bResult property is not updated here.
        /// </summary>
        public int HasEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            int iCount = 0;
            sSQL = "SELECT COUNT(ID) FROM EMPLOYEE WHERE (EMP_NO = '" + item.sEmpNo + "' OR "
     + " EMP_NO = '" + item.sEmp2 + "') AND "
     + " COMPANY_CODE= '" + item.sCompanyCode + "'";
            bool bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iCount);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return 0;
            }
            else return iCount;
        }
        /// <summary>
        /// This returns the BORNED_BY_EMP value of the first CASUALALLOWANCE row, or "" when the
        /// table is empty or the query fails. Like HasEmployee, it leaves the bResult property
        /// unchanged.
        /// </summary>
        public string IsCasualEeBornByEr(ref DbConnect DbConn, bool bWithTrans)
        {
            DataTable dt = new DataTable();
            sSQL = "SELECT BORNED_BY_EMP FROM CASUALALLOWANCE";
            bool bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return "";
            }
            else if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["BORNED_BY_EMP"].ToString();
            }
            else return "";
        }
        public bool GetAPIProcessed(ref DbConnect DbConn, bool bWithTrans, CommonClass item, string BatchInd, ref DataTable dt)
        {
            // In a nested if without braces, else binds to the inner if. The sIsQuery choice
            // therefore applies only in the multi-company case, and the query below does not use
            // sUquery.
            if (item.IsMcoVersion) if (EPayrollSession.sIsQuery == "N") { item.sUquery = ""; } else { item.sUquery = EPayrollSession.UQuery; }
            dt = new DataTable();
            // This returns employee codes and document ids from IRAS API submissions for the
            // company and year whose header SUB_STATUS is 'Y' and whose DOCUMENT_IND equals
            // BatchInd.
            sSQL = "SELECT D.EMPCODE,H.DOCUMENTID FROM IRASAPI H, IRASAPI_DTL D "
            + " WHERE COMPANY_CODE = '" + item.sCompanyCode + "' AND [YEAR]='" + item.sYear + "' "
            + " AND H.RECORDID = D.RECORDID AND H.SUB_STATUS = 'Y' AND H.DOCUMENT_IND='" + BatchInd + "'";
            bool bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return false;
            }
            else return bResult;
        }
        /// <summary>
        /// This counts the employees flagged IR21 = '1' who pass the same base filters as
        /// GetAllEmployee: user filters, last-payment date, hired before next year, and EMPSERV
        /// membership in the multi-company case. The count goes into ir21Count. The item is changed
        /// in the same ways as in GetAllEmployee (IsExcludeIr21Emp, SORTBY, sUquery).
        /// </summary>
        public bool GetIr21CountOnly(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref int ir21Count)
        {
            if (item.UDRecordType != "") item.IsExcludeIr21Emp = false;
            if (item.SORTBY != "EMP_NAME") item.SORTBY = "EMP_NO";
            if (item.IsMcoVersion) {
                if (EPayrollSession.sIsQuery == "N") { item.sUquery = ""; } else { item.sUquery = EPayrollSession.UQuery; }
            }
            DataTable dt = new DataTable();
            sSQL = @" SELECT COUNT(EMPLOYEE.EMP_NO) 
 FROM EMPLOYEE,EMPMISC 
 WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery + @"
 AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO
 AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy")
 + @"'
 OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";
            sSQL = sSQL + @"
 AND EMPMISC.IR21 = '1'";
            // sYear "2023" becomes the cut-off '2024-01-01', matching the hire condition in
            // GetAllEmployee.
            sSQL = sSQL + @"
 AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + @"-01-01'
 "
+ (item.IsMcoVersion ? " AND EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM EMPSERV WHERE COMPANY='" + item.sCompanyCode + "' AND PERIOD BETWEEN '"
                + item.sFromPeriod + "' AND '" + item.sToPeriod + "')" : "");
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref ir21Count);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This deletes one employee's EMPVOL rows with PERIOD between the two bounds, inclusive.
        /// The periods compare as strings, so yyyyMM values such as '202301' to '202312' select the
        /// whole year.
        /// </summary>
        public bool DeleteVolByEmpNoAndPeriodRage(ref DbConnect DbConn, bool bWithTrans, string EmpNo, string FromPeriod, string ToPeriod)
        {
            sSQL = "DELETE FROM EMPVOL WHERE EMP_NO ='" + EmpNo + "' AND PERIOD BETWEEN '" + FromPeriod + "' AND '" + ToPeriod + "'";
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This returns the code and name of every company registered under the UEN, excluding the
        /// ALL and NONE codes. Several companies can share one registration number.
        /// </summary>
        public bool LoadCompanyByUEN(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, string UEN)
        {
            sSQL = @"SELECT RTRIM(C.COMPANYCODE) CODE,RTRIM(COMPANYNAME)COMPANYNAME 
 FROM COMPANIES C 
 WHERE C.RegistrationNumber = '" + UEN + @"' 
 AND C.CompanyCode NOT IN ('ALL','NONE')";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This reads the employee and employer voluntary fund values for one employee into dt,
        /// which is filled as passed rather than replaced.
        /// </summary>
        public bool GetVolByEmpNo(ref DbConnect DbConn, bool bWithTrans, string EmpNo, ref DataTable dt)
        {
            sSQL = "SELECT EE_VOLNTRY_FUND,ER_VOLNTRY_FUND,EMP_NO FROM EMPLOYEE WHERE EMP_NO='" + EmpNo + "'";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This adds two tables to ds. The first holds BONUS_PAID_1999 and INCLUDE2, chosen by
        /// CO_REG in the multi-company case and by year otherwise. The second holds INCLUDE2 from
        /// the IR8APARA row whose YEAR is '9998'. ds must not be null. Both tables are appended
        /// after any tables ds already holds, so their index positions depend on what it contained.
        /// </summary>
        public bool GetBonuspParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataSet ds)
        {
            DataTable dt1 = new DataTable();
            DataTable dt2 = new DataTable();
            if (item.IsMcoVersion)
                sSQL = "SELECT BONUS_PAID_1999,INCLUDE2 FROM IR8APARA WHERE [CO_REG]='" + item.sRCBNo + "'";
            else
                sSQL = "SELECT BONUS_PAID_1999,INCLUDE2 FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt1);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                sSQL = "SELECT INCLUDE2 FROM IR8APARA WHERE [YEAR] = '9998'";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt2);

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    ds.Tables.Add(dt1);
                    ds.Tables.Add(dt2);
                    return bResult;
                }
            }
        }
        /// <summary>
        /// This returns the UEN and code of each company (other than ALL and NONE) that appears in
        /// EMPSERV, within the period, for employees matching Query. Query is appended as raw SQL
        /// right after EMP_NO &lt;&gt; '', so it must begin with " AND".
        /// </summary>
        public bool GetUENNumber(string Query, string FromPeriod, string ToPeriod, ref DbConnect DbConn, bool bWithTrans, ref DataTable dt)
        {
            sSQL = @" SELECT RTRIM(REGISTRATIONNUMBER)UEN,COMPANYCODE FROM COMPANIES 
 WHERE COMPANYCODE NOT IN ('ALL','NONE') 
 AND CompanyCode IN (SELECT DISTINCT COMPANY FROM EMPSERV,EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' "
            + Query + @"
 AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND PERIOD BETWEEN '" + FromPeriod + "' AND '" + ToPeriod + "')"
+ @"
 GROUP BY REGISTRATIONNUMBER,COMPANYCODE ";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This fills Name and Code from the first row linking the employee to a company with the
        /// given registration number. Both are cleared first, so they stay "" when no row matches
        /// or the query fails.
        /// </summary>
        public bool GetCompanyAndNameByEmpNo(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string Name, ref string Code)
        {
            DataTable dt = new DataTable();
            Name = string.Empty; Code = string.Empty;
            sSQL = @"SELECT E.COMPANY_CODE,C.COMPANYNAME FROM EMPLOYEE E, Companies C WHERE EMP_NO = '" + item.sEmpNo + @"' 
 AND E.COMPANY_CODE = C.CompanyCode  
 AND C.RegistrationNumber ='" + item.sRCBNo + "'";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    Name = dt.Rows[0]["COMPANYNAME"].ToString().Trim();
                    Code = dt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                }
                return bResult;
            }
        }
        /// <summary>
        /// This returns the distinct employees from item.EmpAllDropDown that have EMPSERV rows for
        /// the company in the period. EmpAllDropDown is placed inside IN( ) as is, so it must
        /// already be a quoted, comma-separated list.
        /// </summary>
        public bool GetEmpNoByCompanyCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            sSQL = @" SELECT EMP_NO FROM EMPSERV WHERE COMPANY='" + item.sCompanyCode + "' AND PERIOD BETWEEN '"
                + item.sFromPeriod + "' AND '" + item.sToPeriod + "' AND EMP_NO IN( " + item.EmpAllDropDown + ")"
            + @"  GROUP BY EMP_NO";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        public bool GetNricFromCompaniesForAPIsubmission(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string NRIC)
        {
            // The company is resolved from the registration number when item.sRCBNo is set, taking
            // one matching code through TOP 1. Otherwise item.sCompanyCode is used directly. The
            // value read is PAGERNUMBER from that company's ADDRESSTYPE 'C' address.
            sSQL = @" SELECT RTRIM(PAGERNUMBER) AS NRIC FROM ADDRESSES 
 WHERE COMPANYCODE = " + (item.sRCBNo != string.Empty ? @"
 (SELECT TOP 1 COMPANYCODE FROM COMPANIES WHERE REGISTRATIONNUMBER = '" + item.sRCBNo + "') " : "'" + item.sCompanyCode + "'") + @"
 AND ADDRESSTYPE = 'C'";
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref NRIC);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        /// <summary>
        /// This returns the trimmed registration number for one company code into dt.
        /// </summary>
        public bool GetUneByCompany(string scompanyCode, ref DbConnect DbConn, bool bWithTrans, ref DataTable dt)
        {
            sSQL = @" SELECT RTRIM(REGISTRATIONNUMBER)UEN FROM COMPANIES 
 WHERE COMPANYCODE = '" + scompanyCode + "'";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }

        /// <summary>
        /// This returns the IRAS_HIRED entries for item.sYear belonging to employees whose
        /// EMPLOYEE.HIRED_DATE is after dToDate. For these, the employee record puts the hire
        /// outside the range while IRAS_HIRED holds the date used for the year. It rewrites
        /// item.sUquery and item.sWquery the same way GetAllEmployee does.
        /// IsFutureHiredDateHavePayrollThisYear uses it to drop amended employees.
        /// </summary>
        public bool GetIrasHiredDate(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            if (item.IsMcoVersion)
            {
                item.sUquery = EPayrollSession.UQuery;
            }
            item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                if (EPayrollSession.sIsQuery == "N") { item.sUquery = ""; } else { item.sUquery = EPayrollSession.UQuery; }
            }

            if (EPayrollSession.sIsWageHIde == "Q") item.sWquery = EPayrollSession.WQuery;

            // The wage-hide subquery refers to the outer IRAS_HIRED.EMP_NO, so it removes hidden
            // employees from the final result even though it sits inside the EMPLOYEE subquery.
            // dToDate is written as yyyy-MM-dd, so 31 Dec 2023 becomes '2023-12-31'.
            sSQL = @"SELECT * FROM IRAS_HIRED 
 WHERE EMP_NO IN ( 
 SELECT EMP_NO FROM EMPLOYEE WHERE HIRED_DATE > '" + item.dToDate.ToString("yyyy-MM-dd") + @"'
 " + (item.sWquery.ToString() != string.Empty ? " AND IRAS_HIRED.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") + @"
 AND EMPLOYEE.EMP_NO <>''" + item.sXquery + item.sUquery + @" ) 
 AND IRYEAR = '" + item.sYear + @"'";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }

        public bool GetBonusDeclaredDate(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            // The bonus declared value is read by CO_REG in the multi-company case and by year
            // otherwise, the same choice GetBonuspParameter makes.
            if (item.IsMcoVersion)
                sSQL = "SELECT [1998_BONUS_DECLARED] FROM IR8APARA WHERE [CO_REG]='" + item.sRCBNo + "'";
            else
                sSQL = "SELECT [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else return bResult;
        }
        #region DistinctColumns
        /// <summary>
        /// This groups dt by columnNames and sums sumColumnNames per group. When columnNames is
        /// null, it defaults to every column not being summed. Example: rows (A,10), (A,5), (B,1)
        /// with sum column AMT give (A,15) and (B,1). The input dt is changed, because string cells
        /// are right-trimmed in place before grouping.
        /// </summary>
        public DataTable DistinctColumns(DataTable dt, List<string> columnNames = null, List<string> sumColumnNames = null)
        {
            bool isSumColumn = (sumColumnNames != null && sumColumnNames.Count > 0);
            if (columnNames == null)
            {
                columnNames = new List<string>();
                foreach (DataColumn dc in dt.Columns)
                {
                    if (isSumColumn)
                    {
                        if (!sumColumnNames.Contains(dc.ColumnName.Trim()))
                            columnNames.Add(dc.ColumnName.Trim());
                    }
                    else
                    {
                        columnNames.Add(dc.ColumnName.Trim());
                    }
                }
            }
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Trimming first makes "A " and "A" fall into the same group both for
                        // ToTable's distinct step and for the Compute filters built later.
                        if (dt.Columns[j].DataType == System.Type.GetType("System.String"))
                            dt.Rows[i][j] = dt.Rows[i][j].ToString().TrimEnd();
                    }
                }
            }
            // The copy is taken after trimming, so the grouping and the sums work on the trimmed
            // values.
            DataTable workTable = dt.Copy();

            if (isSumColumn)
            {
                List<string> columnnames = new List<string>();
                foreach (string sumColumnName in sumColumnNames)
                {
                    // Sum columns that do not exist in dt are skipped silently rather than raising
                    // an error.
                    if (dt.Columns.Contains(sumColumnName))
                        columnnames.Add(sumColumnName);
                }

                // ToTable with distinct = true keeps one row per unique combination of the key
                // columns and drops every other column, including the ones to be summed.
                DataTable resultTable = new DataView(workTable).ToTable(true, columnNames.ToArray());

                //Add Sum Columns
                foreach (string column in columnnames)
                {
                    // Each summed column is added back with its original data type, so the totals
                    // keep the source column's type.
                    DataColumn dc = new DataColumn(workTable.Columns[column].ColumnName);                    
                    dc.DataType = workTable.Columns[column].DataType;
                    resultTable.Columns.Add(dc);
                }

                foreach (DataRow dr in resultTable.Rows)
                {
                    string strFilterd = string.Empty;
                    foreach (string columnname in columnNames)
                    {
                        string strValue = string.Empty;
                        // The filter clause depends on the key type: strings are quoted with
                        // embedded quotes doubled, dates are written as yyyy-MM-dd, and other
                        // types are written raw, with "is null" when the value is blank. A string
                        // key O'Neil becomes NAME = 'O''Neil'.
                        if (resultTable.Columns[columnname].DataType == typeof(string))
                            strValue = columnname + " = '" + dr[columnname].ToString().Trim().Replace("'", "''") + "' ";
                        else if (resultTable.Columns[columnname].DataType == typeof(DateTime))
                            strValue = columnname + " = '" + Convert.ToDateTime(dr[columnname]).ToString("yyyy-MM-dd") + "' ";
                        else {
                            if (dr[columnname].ToString().Trim() == "")
                                strValue = columnname + " is null ";
                            else
                                strValue = columnname + " = " + dr[columnname].ToString().Trim() + " ";
                        }
                        if (string.IsNullOrEmpty(strFilterd))
                            strFilterd = strValue;
                        else
                            strFilterd = strFilterd + " AND " + strValue;
                    }

                    foreach (string column in columnnames)
                    {
                        // Compute sums the column over all rows of the work copy that match the
                        // group's key filter. For group A in the example, the filter NAME = 'A'
                        // gives 10 + 5 = 15.
                        object sumObject = workTable.Compute("Sum(" + column + ")", strFilterd);
                        dr[column] = sumObject;
                    }
                }
                workTable.Dispose();
                return resultTable;
            }
            else
            {
                DataTable resultTable = new DataView(workTable).ToTable(true, columnNames.ToArray());
                workTable.Dispose();
                return resultTable;
            }
        }
        #endregion
    }    
}
