/*
 * Looks up human-readable descriptions for coded fields in report-writer output and reads report
 * metadata for the report writer. Each method builds a SQL string and runs it through the caller's
 * shared DbConnect, using either ExecuteScalar or OpenTable into a named table of
 * DbConn.dbDataSet. On a failed call it copies DbConn.ErrMsg into this.ErrMsg and goes on to read
 * the named table, and it normally takes only the first row. The main description method picks its
 * source table from the column name, then from the report table name: COMPANIES, EMPLOYEE,
 * FW_LEVY, CODE or ALLOWNCE. Its fund-levy path needs an HTTP session holding a LoginToken, and
 * needs a "ColumnTable" already loaded into the same dataset by an earlier call. A separate helper
 * turns a web dropdown on or off depending on whether a column is code-backed.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.PayrollScript;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore;
using System.Web;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Returns the description for the coded value in itemReportWriter.FieldValue, or "" when
        /// no lookup row matches. Company columns are read from COMPANIES and supervisor-type
        /// columns from EMPLOYEE. FUND_LEVY goes through GetClassType and FW_LEVY. Every other
        /// column is read from the CODE table, using either the generic CODE_COMPLETE match or a
        /// category fixed by the report table name. It writes the upper-cased column name back into
        /// the caller's item.
        /// </summary>
        public string GetEmpDescriptionByCode(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            try
            {
                // The caller's item keeps the trimmed upper-case name after this call. The exact
                // comparisons further down, such as == "JOBGRADE", depend on this normalisation
                // having been done first.
                itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
                // Code values are cut to their first 12 characters. For example "ABCDEFGHIJKLMNOP"
                // (16 chars) becomes "ABCDEFGHIJKL", and a null or empty FieldValue becomes "".
                // The STIN/supervisor branch does not use this value and reads the full FieldValue
                // instead.
                var columnValue = (itemReportWriter.FieldValue != null && !string.IsNullOrEmpty(itemReportWriter.FieldValue))
                    ? ((itemReportWriter.FieldValue.Length > 12) ? itemReportWriter.FieldValue.Substring(0, 12) : itemReportWriter.FieldValue)
                    : "";
                // COMPANY_CODE is routed here only when the report table is neither JOB_HIS nor
                // ACHIEVE. Those two tables fall through to the CODE-table branches below, where
                // they get their own categories (CO1 and COM).
                if (itemReportWriter.ColumnName.Trim().ToUpper() == "COMPANY" || itemReportWriter.ColumnName.Trim().ToUpper() == "COMPANYCODE" || (itemReportWriter.ColumnName.Trim().ToUpper() == "COMPANY_CODE" && itemReportWriter.TableName != "JOB_HIS" && itemReportWriter.TableName != "ACHIEVE") || itemReportWriter.ColumnName.Trim().ToUpper() == "OLD_COMPANY")
                {
                    string sSQL;
                    // Single quotes in the code are doubled, so a value such as O'NEIL becomes
                    // O''NEIL inside the SQL literal.
                    sSQL = "SELECT COMPANYNAME FROM COMPANIES WHERE COMPANYCODE='" + columnValue.Replace("'", "''") + "'";
                    // A failed open only records the message. Execution still goes on to read the
                    // "Temp2" table in the next statement.
                    bool blStatus = DbConn.OpenTable(sSQL, false, "Temp2");
                    if (!blStatus)
                        this.ErrMsg = DbConn.ErrMsg;
                    // No matching company gives an empty description rather than an error.
                    if (DbConn.dbDataSet.Tables["Temp2"].Rows.Count == 0)
                        return "";
                    else
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["Temp2"].Rows[0];
                        // The column is read as "CompanyName" while the query selects COMPANYNAME.
                        // DataRow name lookup in ADO.NET is case-insensitive when the name is
                        // unique, so both refer to the same column.
                        return dr["CompanyName"].ToString().Trim();
                    }
                }
                else if (itemReportWriter.ColumnName.Trim().ToUpper() == "STIN" || itemReportWriter.ColumnName.Trim().ToUpper() == "STIN2" || itemReportWriter.ColumnName.Trim().ToUpper() == "STIN3" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE2" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE3" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE4" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE5")
                {
                    string sSQL;
                    // The FieldValue here is treated as an employee number, and the result is that
                    // employee's trimmed name. This branch uses the full FieldValue rather than
                    // the 12-character columnValue.
                    sSQL = "SELECT RTRIM(EMP_NAME) FROM EMPLOYEE WHERE EMP_NO='" + (itemReportWriter.FieldValue ?? "").Replace("'", "''") + "'";
                    string sRtn = String.Empty;
                    // Whatever ExecuteScalar leaves in sRtn is returned as it stands, including
                    // String.Empty when it is left unchanged.
                    bool blstatus = DbConn.ExecuteScalar(sSQL, false, ref sRtn);
                    if (!blstatus)
                        this.ErrMsg = DbConn.ErrMsg;
                    return sRtn;

                }
                else if (itemReportWriter.ColumnName.Trim().ToUpper() == "FUND_LEVY")
                {
                    string pv_FuneLevy = string.Empty;
                    // Loads EMP_NO, FUND_LEVY and PR_APPROVE_DATE for all employees into
                    // "EMPTABLE_PR". The row for one employee is then filtered out in memory by
                    // the next statement.
                    Boolean bResult = DbConn.OpenTable("Select EMP_NO,FUND_LEVY,PR_APPROVE_DATE  FROM EMPLOYEE", false, "EMPTABLE_PR");
                    if (!bResult)
                        this.ErrMsg = DbConn.ErrMsg;
                    // Uses a DataTable.Select filter on the trimmed EmpNo. Indexing foundRows[0]
                    // below assumes a match exists; an employee missing from the table raises an
                    // index error, which the catch block rewraps.
                    DataRow[] foundRows = DbConn.dbDataSet.Tables["EMPTABLE_PR"].Select("EMP_NO='" + itemReportWriter.EmpNo.ToString().Trim() + "'");                    
                    // An empty PR_APPROVE_DATE is replaced by 1900-01-01 before conversion.
                    // GetClassType then gets the fund-levy value, that date and the period from
                    // the session LoginToken, and returns a class string.
                    // HttpContext.Current.Session must hold a "LoginToken".
                    string sFLClass = GetClassType(foundRows[0]["FUND_LEVY"].ToString().Trim(), Convert.ToDateTime(string.IsNullOrEmpty(foundRows[0]["PR_APPROVE_DATE"].ToString()) ? "1900-01-01" : foundRows[0]["PR_APPROVE_DATE"]), ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString());
                    // The class string is the fallback result when no FW_LEVY description is found
                    // below.
                    pv_FuneLevy = sFLClass;
                    // "ColumnTable" is not loaded in this method. It must already be present in
                    // DbConn.dbDataSet with a row for this column name, or foundRows1[0] fails.
                    DataRow[] foundRows1 = DbConn.dbDataSet.Tables["ColumnTable"].Select("ColumnName='" + itemReportWriter.ColumnName.Trim() + "'");                    
                    string strResult = "";
                    // The half-year part is worked out in SQL from LoginSession.Month. For
                    // example, month "4" gives 4<=6, so PERIOD_PART=1, while month "11" gives
                    // PERIOD_PART=2. The year also comes from LoginSession, not from the
                    // LoginToken used above.
                    string strSQL = "Select [DESCRIPTION] From FW_LEVY Where CLASS='" + sFLClass + "' AND [YEAR]='" + LoginSession.Year + "' AND PERIOD_PART= CASE WHEN " + Convert.ToInt32(LoginSession.Month).ToString() + "<=6 THEN 1 ELSE 2 END";

                    // The FW_LEVY description is fetched only when the column's CodeFlag is "1" or
                    // "2". With any other flag the class string from GetClassType is returned as
                    // it stands.
                    if (foundRows1[0]["CodeFlag"].ToString().Trim() == "1" || foundRows1[0]["CodeFlag"].ToString().Trim() == "2")
                        DbConn.ExecuteScalar(strSQL, false, ref strResult);

                    // An empty description result keeps the class string, so the caller gets
                    // either a description or the raw class and never "" when a class was found.
                    if (strResult != "")
                        pv_FuneLevy = strResult;

                    return pv_FuneLevy == null ? "" : pv_FuneLevy;

                }
                else
                {
                    // The quote escaping is applied once here for all the CODE-table branches
                    // below. Those branches put columnValue into SQL without doubling it again.
                    if (columnValue.Contains("'"))
                        columnValue = columnValue.Replace("'", "''");

                    // fieldName is the key used to match the CODE table, and aliases map report
                    // column names onto it. For example, a column "DOBCTRY" is looked up as
                    // "COUNTRY_OF_BIRTH", and "JOB_HELD" as "OCCUPATION_CODE". These comparisons
                    // rely on the column name already being upper-cased.
                    string fieldName = itemReportWriter.ColumnName;
                    if (itemReportWriter.ColumnName == "JOBGRADE" || itemReportWriter.ColumnName == "JOB_GRADE_CODE")
                        fieldName = "JOB_GRADE";
                    if (itemReportWriter.ColumnName == "OLD_BF_SCHEME")
                        fieldName = "BENEFIT_SCHEME";
                    if (itemReportWriter.ColumnName == "OLD_LVSCHEME")
                        fieldName = "LEAVE_SCHEME";
                    if (itemReportWriter.ColumnName == "DOBCTRY" || itemReportWriter.ColumnName == "COUNTRY")
                        fieldName = "COUNTRY_OF_BIRTH";
                    if (itemReportWriter.ColumnName == "JOB_HELD" || itemReportWriter.ColumnName == "SUBTOCCP")
                        fieldName = "OCCUPATION_CODE";

                    // This is the default lookup: a CODE row whose CODE_COMPLETE1 or
                    // CODE_COMPLETE2 equals the field name and whose Code equals the value. The
                    // table-specific branches below replace it with a fixed CATEGORY filter. They
                    // select *, and the final read still needs a DESC column in the result.
                    string sQ = "SELECT [DESC] FROM CODE WHERE ([CODE_COMPLETE1]='" + fieldName.Replace("'", "''") + "' OR [CODE_COMPLETE2]='" + fieldName.Replace("'", "''") + "')  and Code='" + columnValue + "'";
       
                    // For EMPMISC code columns the category is found indirectly.
                    // FREEFIELD.CTLFIELD gives a caption, that caption is matched to
                    // CATEGORYTABLE.CODEDESC, and the matching CATEGORYTABLE.CODE is used as
                    // CODE.CATEGORY.
                    if (itemReportWriter.TableName == "EMPMISC" && fieldName.Trim().ToUpper().Contains("CODE"))
                    {
                        sQ = "SELECT * FROM CODE WHERE CATEGORY in (SELECT CODE FROM CATEGORYTABLE WHERE CODEDESC IN (SELECT CAPTION FROM FREEFIELD WHERE CTLFIELD in ('" + fieldName.Trim().Replace("'", "''") + "'))) AND CODE IN ('" + columnValue.Trim() + "')";
                    }
                    else if (itemReportWriter.TableName == "TRAINING" && (fieldName.Trim().ToUpper() == "COURSE_CODE" || fieldName.Trim().ToUpper() == "INST_CODE" || fieldName.Trim().ToUpper() == "SKILL_CODE" || fieldName.Trim().ToUpper() == "SPONSER" || fieldName.Trim().ToUpper() == "CERTIFICATE"))
                    {
                        // TRAINING columns map to fixed CODE categories. For example, a TRAINING
                        // row with column SKILL_CODE and value "S01" is looked up as CATEGORY
                        // 'SKL' AND CODE IN ('S01').
                        string strCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "COURSE_CODE":
                                strCategory = "ED";
                                break;
                            case "INST_CODE":
                                strCategory = "COU";
                                break;
                            case "SKILL_CODE":
                                strCategory = "SKL";
                                break;
                            case "SPONSER":
                                strCategory = "SPO";
                                break;
                            case "CERTIFICATE":
                                strCategory = "EDU";
                                break;
                            default:
                                strCategory = fieldName.Trim().ToUpper();
                                break;
                        }

                        // IN with a single quoted value behaves the same as an equality test on
                        // CODE.
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + strCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";
                    }
                    else if (itemReportWriter.TableName == "ACCIDENT" && (fieldName.Trim().ToUpper() == "SITE_CODE" || fieldName.Trim().ToUpper() == "TYPE_CODE" || fieldName.Trim().ToUpper() == "CAUSES_CODE" || fieldName.Trim().ToUpper() == "AGENT_CODE" || fieldName.Trim().ToUpper() == "BODY_PART_CODE"))
                    {
                        // ACCIDENT columns follow the same pattern as TRAINING, with one category
                        // per accepted column name.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "SITE_CODE":
                                sCategory = "SIE";
                                break;
                            case "TYPE_CODE":
                                sCategory = "TYE";
                                break;
                            case "CAUSES_CODE":
                                sCategory = "CAU";
                                break;
                            case "AGENT_CODE":
                                sCategory = "AGE";
                                break;
                            case "BODY_PART_CODE":
                                sCategory = "BOD";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        // The CODE query is built from the category chosen in the switch above.
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";
                    }
                    else if (itemReportWriter.TableName == "APPR" && (fieldName.Trim().ToUpper() == "JOB_GRADE" || fieldName.Trim().ToUpper() == "OVERALL_GRADE"))
                    {
                        // In APPR, JOB_GRADE can come from an original column named JOBGRADE,
                        // JOB_GRADE_CODE or JOB_GRADE, because of the alias step above.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "JOB_GRADE":
                                sCategory = "CLS";
                                break;
                            case "OVERALL_GRADE":
                                sCategory = "GR1";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "ASSETS" && fieldName.Trim().ToUpper() == "ASSET_CODE")
                    {
                        // Only ASSET_CODE passes the guard for ASSETS, so the category is always
                        // AST here.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "ASSET_CODE":
                                sCategory = "AST";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";


                    }
                    else if (itemReportWriter.TableName == "BENEFIT" && fieldName.Trim().ToUpper() == "BENEFIT_CODE")
                    {
                        // Only BENEFIT_CODE passes the guard for BENEFIT, so the category is
                        // always BEF here.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "BENEFIT_CODE":
                                sCategory = "BEF";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";


                    }
                    else if (itemReportWriter.TableName == "DISC" && (fieldName.Trim().ToUpper() == "OFFENCE_CODE" || fieldName.Trim().ToUpper() == "ACTION_CODE"))
                    {
                        // DISC offence and action codes each get their own category.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "OFFENCE_CODE":
                                sCategory = "OFN";
                                break;
                            case "ACTION_CODE":
                                sCategory = "ACT";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }

                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "EDUCATE" && (fieldName.Trim().ToUpper() == "EDUCATION" || fieldName.Trim().ToUpper() == "MAJOR" || fieldName.Trim().ToUpper() == "INSTITUTE" || fieldName.Trim().ToUpper() == "RESULT" || fieldName.Trim().ToUpper() == "GRADE" || fieldName.Trim().ToUpper() == "COUNTRY_OF_BIRTH" || fieldName.Trim().ToUpper() == "DEGREE_TYPE"))
                    {
                        // In EDUCATE, COUNTRY_OF_BIRTH is reached when the report column was
                        // COUNTRY, DOBCTRY or COUNTRY_OF_BIRTH itself.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "EDUCATION":
                                sCategory = "EDU";
                                break;
                            case "MAJOR":
                                sCategory = "MAJ";
                                break;
                            case "INSTITUTE":
                                sCategory = "COU";
                                break;
                            case "RESULT":
                                sCategory = "RES";
                                break;
                            case "GRADE":
                                sCategory = "GR1";
                                break;
                            case "DEGREE_TYPE":
                                sCategory = "DEG";
                                break;
                            case "COUNTRY_OF_BIRTH":
                                sCategory = "CTY";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }


                        // The EDUCATE query is built from the category chosen above.
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "FAMILY" && (fieldName.Trim().ToUpper() == "OCCUPATION_CODE" || fieldName.Trim().ToUpper() == "RELATIONSHIP" || fieldName.Trim().ToUpper() == "SEX" || fieldName.Trim().ToUpper() == "INSTITUTE" || fieldName.Trim().ToUpper() == "RACE" || fieldName.Trim().ToUpper() == "CITIZENSHIP" || fieldName.Trim().ToUpper() == "BIRTH_COUNTRY" || fieldName.Trim().ToUpper() == "RELIGION"))
                    {
                        // In FAMILY, OCCUPATION_CODE is reached from the aliases JOB_HELD and
                        // SUBTOCCP as well. INSTITUTE shares category COU with TRAINING's
                        // INST_CODE.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "OCCUPATION_CODE":
                                sCategory = "OCU";
                                break;
                            case "RELATIONSHIP":
                                sCategory = "RE";
                                break;
                            case "SEX":
                                sCategory = "GEN";
                                break;
                            case "INSTITUTE":
                                sCategory = "COU";
                                break;
                            case "RACE":
                                sCategory = "RAC";
                                break;
                            case "CITIZENSHIP":
                                sCategory = "NAT";
                                break;
                            case "BIRTH_COUNTRY":
                                sCategory = "CTY";
                                break;
                            case "RELIGION":
                                sCategory = "REL";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";


                    }
                    else if (itemReportWriter.TableName == "JOB_HIS" && (fieldName.Trim().ToUpper() == "COMPANY_CODE" || itemReportWriter.ColumnName == "JOB_HELD" || fieldName.Trim().ToUpper() == "RESIGN_CODE"))
                    {
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "COMPANY_CODE":
                                sCategory = "CO1";
                                break;
                            case "OCCUPATION_CODE":
                                sCategory = "OCU";
                                break;
                            case "RESIGN_CODE":
                                sCategory = "REA";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }

                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "MEDICAL" && (fieldName.Trim().ToUpper() == "MEDICAL_CODE" || fieldName.Trim().ToUpper() == "SUBCODE"))
                    {
                        // MEDICAL codes and their sub-codes are kept in separate categories.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "MEDICAL_CODE":
                                sCategory = "MED";
                                break;
                            case "SUBCODE":
                                sCategory = "SUB";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "MEDINFO" && fieldName.Trim().ToUpper() == "RETURN_CODE")
                    {
                        // Only RETURN_CODE passes the guard for MEDINFO, so the category is always
                        // RET here.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "RETURN_CODE":
                                sCategory = "RET";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }

                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "MEMBER" && (fieldName.Trim().ToUpper() == "MEM_INSTI_CODE" || fieldName.Trim().ToUpper() == "MEM_COUNTRY" || fieldName.Trim().ToUpper() == "MEM_STATUS"))
                    {
                        // MEMBER reuses the COU and CTY categories that other tables use for
                        // institutes and countries.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "MEM_INSTI_CODE":
                                sCategory = "COU";
                                break;
                            case "MEM_COUNTRY":
                                sCategory = "CTY";
                                break;
                            case "MEM_STATUS":
                                sCategory = "MST";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }

                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "NSMAN" && (fieldName.Trim().ToUpper() == "STATUS" || fieldName.Trim().ToUpper() == "VOCATION" || fieldName.Trim().ToUpper() == "TYPE" || fieldName.Trim().ToUpper() == "RANK" || fieldName.Trim().ToUpper() == "RATING" || fieldName.Trim().ToUpper() == "RES_STATUS" || fieldName.Trim().ToUpper() == "RES_VOCATION" || fieldName.Trim().ToUpper() == "RES_RANK" || fieldName.Trim().ToUpper() == "RES_UNIT" || fieldName.Trim().ToUpper() == "RES_TYPE"))
                    {
                        // Each RES_ column shares its category with the non-RES column of the same
                        // name, for example RES_RANK and RANK both give RNK. RES_UNIT is the only
                        // RES_ column with a category of its own.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "STATUS":
                                sCategory = "NST";
                                break;
                            case "VOCATION":
                                sCategory = "VOC";
                                break;
                            case "TYPE":
                                sCategory = "TPE";
                                break;
                            case "RANK":
                                sCategory = "RNK";
                                break;
                            case "RATING":
                                sCategory = "RAT";
                                break;
                            case "RES_STATUS":
                                sCategory = "NST";
                                break;
                            case "RES_VOCATION":
                                sCategory = "VOC";
                                break;
                            case "RES_RANK":
                                sCategory = "RNK";
                                break;
                            case "RES_UNIT":
                                sCategory = "UNI";
                                break;
                            case "RES_TYPE":
                                sCategory = "TPE";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "ACHIEVE" && (fieldName.Trim().ToUpper() == "ACHIEVE_CODE" || fieldName.Trim().ToUpper() == "AWARD" || fieldName.Trim().ToUpper() == "COMPANY_CODE"))
                    {
                        // COMPANY_CODE for ACHIEVE reaches this point because the company branch
                        // at the top excludes ACHIEVE. Here it is looked up in CODE category COM
                        // instead of the COMPANIES table.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "ACHIEVE_CODE":
                                sCategory = "ACH";
                                break;
                            case "AWARD":
                                sCategory = "AWD";
                                break;
                            case "COMPANY_CODE":
                                sCategory = "COM";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "INSURAN" && (fieldName.Trim().ToUpper() == "INSURANCE_CODE" || fieldName.Trim().ToUpper() == "WC_TYPE" || fieldName.Trim().ToUpper() == "PLAN_CLASS"))
                    {
                        // INSURAN insurance, workers' type and plan-class columns each get their
                        // own category.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "INSURANCE_CODE":
                                sCategory = "INS";
                                break;
                            case "WC_TYPE":
                                sCategory = "WCT";
                                break;
                            case "PLAN_CLASS":
                                sCategory = "PCL";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";


                    }
                    else if (itemReportWriter.TableName == "LOANS" && fieldName.Trim().ToUpper() == "ALLOW_CODE")
                    {
                        string sCategory = string.Empty;
                        // LOANS allowance codes are read from ALLOWNCE for the session year
                        // instead of from CODE. A "LoginToken" must be in the HTTP session.
                        string year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                        // The shared read at the end takes the DESC column from this row as well,
                        // so the ALLOWNCE result must contain a DESC column.
                        sQ = "SELECT * FROM ALLOWNCE WHERE  ALLOW_CODE= '" + columnValue.Trim() + "' AND [YEAR]='" + year.Trim() + "'";

                    }
                    else if (itemReportWriter.TableName == "SKILLS" && (fieldName.Trim().ToUpper() == "SKILL_CODE" || fieldName.Trim().ToUpper() == "SKILL_RATING"))
                    {

                        // SKILL_RATING shares category JRA with JOB_EVAL's JOB_RATING.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "SKILL_CODE":
                                sCategory = "SKL";
                                break;
                            case "SKILL_RATING":
                                sCategory = "JRA";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "ACTIVITY" && (fieldName.Trim().ToUpper() == "ORGANISATION_CODE" || fieldName.Trim().ToUpper() == "POSITION_CODE"))
                    {
                        // ACTIVITY organisations and positions reuse the COM and OCU categories.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "ORGANISATION_CODE":
                                sCategory = "COM";
                                break;
                            case "POSITION_CODE":
                                sCategory = "OCU";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }

                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "JOB_EVAL" && (fieldName.Trim().ToUpper() == "JOB_RATING" || fieldName.Trim().ToUpper() == "JOB_EVAL_CRL"))
                    {
                        // JOB_EVAL ratings and criteria are looked up in two separate categories.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "JOB_RATING":
                                sCategory = "JRA";
                                break;
                            case "JOB_EVAL_CRL":
                                sCategory = "FIL";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }

                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "PROJECT" && (fieldName.Trim().ToUpper() == "PROJECT_CODE" || fieldName.Trim().ToUpper() == "STATUS" || fieldName.Trim().ToUpper() == "COUNTRY_OF_BIRTH"))
                    {
                        // In PROJECT, COUNTRY_OF_BIRTH can come from the COUNTRY or DOBCTRY
                        // aliases, as it does in EDUCATE.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "PROJECT_CODE":
                                sCategory = "PRJ";
                                break;
                            case "STATUS":
                                sCategory = "STA";
                                break;
                            case "COUNTRY_OF_BIRTH":
                                sCategory = "CTY";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }
                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }
                    else if (itemReportWriter.TableName == "VACCINATION" && fieldName.Trim().ToUpper() == "VAC_CODE")
                    {
                        // Only VAC_CODE passes the guard for VACCINATION, so the category is
                        // always VAC here.
                        string sCategory = string.Empty;
                        switch (fieldName.Trim().ToUpper())
                        {
                            case "VAC_CODE":
                                sCategory = "VAC";
                                break;
                            default:
                                sCategory = fieldName.Trim().ToUpper();
                                break;
                        }

                        sQ = "SELECT * FROM CODE WHERE CATEGORY = '" + sCategory + "' AND CODE IN ('" + columnValue.Trim() + "')";

                    }

                    // All CODE and ALLOWNCE branches end here and load into the shared "Temp"
                    // table name. The same name is used by GetColumnValueForSubCode and
                    // CheckCodeByCodeType.
                    bool blStatus = DbConn.OpenTable(sQ, false, "Temp");
                    if (!blStatus)
                        this.ErrMsg = DbConn.ErrMsg;
                    // No matching code gives "". When several rows match, only the first row's
                    // description is used.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
                        return "";
                    else
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                        return dr["DESC"].ToString().Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is rethrown as a plain Exception whose message has location text
                // appended. The original exception is not attached as the inner exception.
                throw new Exception(ex.Message + "\\n\\t ReportWriterAdapter.cs, (GetEmpDescriptionByCode) ln3111-3225");
            }

        }

        /// <summary>
        /// Returns the trimmed employee name for the employee number held in FieldValue. It runs
        /// the same query as the supervisor branch above, without checking the column name. When no
        /// name is read it returns whatever ExecuteScalar leaves in sRtn, starting from
        /// String.Empty.
        /// </summary>
        public string GetEmpDescriptionByCodeFORCFG(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            try
            {
                string sSQL;
                sSQL = "SELECT RTRIM(EMP_NAME) FROM EMPLOYEE WHERE EMP_NO='" + (itemReportWriter.FieldValue ?? "").Replace("'", "''") + "'";
                string sRtn = String.Empty;
                bool blstatus = DbConn.ExecuteScalar(sSQL, false, ref sRtn);
                if (!blstatus)
                    this.ErrMsg = DbConn.ErrMsg;
                return sRtn;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\\n\\t ReportWriterAdapter.cs, (GetEmpDescriptionByCodeFORCFG) ln3111-3225");
            }

        }

        /// <summary>
        /// Returns one named column from the CODE_SUB row that matches mapType and the sub-code id
        /// in FieldValue, or "" when nothing matches. Unlike the main description method, the value
        /// is not cut to 12 characters.
        /// </summary>
        public string GetColumnValueForSubCode(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string columnName, string mapType)
        {
            // Like the other lookups, this writes the upper-cased column name back into the
            // caller's item.
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            // The upper-cased columnName is used both in the query and to read the result, so the
            // two always agree.
            columnName = columnName.Trim().ToUpper();
            var columnValue = (itemReportWriter.FieldValue != null && !string.IsNullOrEmpty(itemReportWriter.FieldValue)) ? itemReportWriter.FieldValue : "";
            
            string sSQL;
            // RTRIM produces an expression column that has no name of its own. The AS alias gives
            // it the bracketed requested name so that dr[columnName] can find it. For example,
            // columnName " desc " becomes RTRIM([DESC]) AS [DESC].
            sSQL = "SELECT RTRIM(" + QuoteIdentifier(columnName) + ") AS " + QuoteIdentifier(columnName) + " FROM CODE_SUB WHERE M_TYPE = '" + (mapType ?? "").Replace("'", "''") + "' AND S_CODE_ID = '" + columnValue.Replace("'", "''") + "'";
            string sRtn = string.Empty;
            bool bResult = DbConn.OpenTable(sSQL, false, "Temp");
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;
            // No matching sub-code gives an empty string.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
                return "";
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                return dr[columnName].ToString().Trim();
            }


        }

        /// <summary>
        /// Reports whether the CODE table holds any entries for the category tied to this column:
        /// "1" if at least one row exists, otherwise "". The category is found by matching the
        /// column name against CODE_COMPLETE1 or CODE_COMPLETE2.
        /// </summary>
        public string CheckCodeByCodeType(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string tableName = "";
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            
            string sQuery = "SELECT CATEGORY FROM CODE WHERE [CODE_COMPLETE1]='" + itemReportWriter.ColumnName.Replace("'", "''") + "' OR [CODE_COMPLETE2]='" + itemReportWriter.ColumnName.Replace("'", "''") + "' ";
            // Despite its name, tableName receives a CODE category value here. The next query
            // filters CODE rows by that category.
            DbConn.ExecuteScalar(sQuery, false, ref tableName);
            string sSQL;
            sSQL = "SELECT CODE, [DESC] FROM CODE WHERE CATEGORY='" + (tableName ?? "").Replace("'", "''") + "'";
            bool blStatus = DbConn.OpenTable(sSQL, false, "Temp");
            if (!blStatus)
                this.ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
                return "";
            else
            {
                // "1" only signals that codes exist. The loaded "Temp" rows stay in the dataset
                // for callers that read them.
                return "1";
            }

        }

        /// <summary>
        /// Returns the trimmed TABLENAME stored in REPORTDETAIL for the item's ReportId and
        /// FieldId, or "" when there is no such row. The numeric ids are put into the SQL unquoted.
        /// </summary>
        public string GetTableNameByRptIdFieldId(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = "SELECT TABLENAME FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " and FieldId=" + itemReportWriter.FieldId.ToString();
            // Unlike the description lookups, which always pass false, this passes the caller's
            // bWithTrans through to OpenTable.
            bool blResult = DbConn.OpenTable(sSql, bWithTrans, "TableNameByID");
            if (!blResult)
                this.ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["TableNameByID"].Rows.Count > 0)
            {
                DataRow drReport = DbConn.dbDataSet.Tables["TableNameByID"].Rows[0];
                return drReport["TableName"].ToString().Trim();
            }
            else
                return "";
        }

        /// <summary>
        /// Same lookup as GetTableNameByRptIdFieldId, but it returns any column named by the
        /// caller. Both methods load into "TableNameByID". The column name is bracket-quoted in SQL
        /// and read back by the unquoted name.
        /// </summary>
        public string GetColumnValueByRptIdFieldId(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string columnName)
        {
            string sSql = "SELECT " + QuoteIdentifier(columnName) + " FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " and FieldId=" + itemReportWriter.FieldId.ToString();
            bool blResult = DbConn.OpenTable(sSql, bWithTrans, "TableNameByID");
            if (!blResult)
                this.ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["TableNameByID"].Rows.Count > 0)
            {
                DataRow drReport = DbConn.dbDataSet.Tables["TableNameByID"].Rows[0];
                // The value is read back with the caller's columnName as given; DataRow name
                // lookup is case-insensitive.
                return drReport[columnName].ToString().Trim();
            }
            else
                return "";
        }

        /// <summary>
        /// Loads the ReportMain header for a report id and returns a new item holding only
        /// ReportDescr, ReportId, ReportName and IsShared, or null when no row matches. An XQUERY
        /// selection also filters on SELECTION='XQUERY'.
        /// </summary>
        public ReportWriterProfileItem GetReportMainProfileByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSql;
            if (itemReportWriter.Selection == "XQUERY")
                sSql = "select * from ReportMain where ReportId= " + itemReportWriter.ReportId.ToString() + " and SELECTION='" + itemReportWriter.Selection + "';";
            else
                sSql = "select * from ReportMain where ReportId= " + itemReportWriter.ReportId.ToString() + ";";

            // The query ends with a semicolon, and only the first returned row is used.
            bool blResult = DbConn.OpenTable(sSql, bWithTrans, "ReportMainDesc");
            if (!blResult)
                this.ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["ReportMainDesc"].Rows.Count > 0)
            {
                DataRow drReport = DbConn.dbDataSet.Tables["ReportMainDesc"].Rows[0];
                ReportWriterProfileItem itemReportWriterProfile = new ReportWriterProfileItem();
                itemReportWriterProfile.ReportDescr = drReport["ReportDescr"].ToString();
                // ReportId and IsShared are parsed from their string form. A null column turns
                // into "", and int.Parse then throws a FormatException.
                itemReportWriterProfile.ReportId = int.Parse(drReport["ReportId"].ToString());
                itemReportWriterProfile.ReportName = drReport["ReportName"].ToString();
                itemReportWriterProfile.IsShared = int.Parse(drReport["IsShared"].ToString());
                return itemReportWriterProfile;
            }
            else
                return null;
        }

        /// <summary>
        /// Enables the dropdown when either column name is a known code-backed field or one of
        /// CODE1 to CODE20, and disables it otherwise. Matching is exact and case-sensitive, so
        /// "CODE7" enables it but "code7" or "CODE21" does not.
        /// </summary>
        public void SetCodeFlagStatus(string sColumnName, string sColumnName2, DropDownList ddl)
        {
            // REASON_TERMINATE_CODE appears twice; for a Contains test the repeat has no effect.
            string[] sCodeFiledName = new string[] {"BLOOD_TYPE", "SEX", "OCCUPATION_CODE", "MARITAL_STATUS", "CATEGORY_CODE",
        "DEPARTMENT_CODE", "COST_CENTRE_CODE", "DIVISION_CODE", "EDUCATION_CODE", "JOB_GRADE_CODE",
        "FUND_LEVY", "NATIONAL_CODE", "RACE_CODE", "EP_TYPE", "SECTION_CODE", "RELIGION_CODE",
        "PAY_TYPE", "SPOKEN_1", "SPOKEN_2", "SPOKEN_3", "WRITTEN_1", "WRITTEN_2", "WRITTEN_3",
        "HOBBY_1", "HOBBY_2", "HOBBY_3", "REASON_TERMINATE_CODE", "COMPANY_CODE", "STIN", "STIN2",
        "STIN3", "SUPERVISOR_CODE", "SUPERVISOR_CODE2", "SUPERVISOR_CODE3", "SUPERVISOR_CODE4",
        "SUPERVISOR_CODE5", "REASON_TERMINATE_CODE", "BENEFIT_SCHEME", "BRANCH_CODE", "CITIZEN_CODE",
        "CLASSIFICATION_CODE", "COUNTRY", "DOBCTRY", "GRADE", "LEAVE_SCHEME", "LOCATION_CODE",
        "OLD_BF_SCHEME", "OLD_LVSCHEME", "SEX_TITLE", "JOB_HELD", "RESIGN_CODE", "LEAVE_CODE", "SUB_REASON_TERMINATE_CODE" };

            // Builds the names CODE1 through CODE20, because i runs from 0 to 19 and each name
            // uses i + 1.
            string[] sSubtableDDL = new string[20];
            for (int i = 0; i < 20; i++)
                sSubtableDDL[i] = "CODE" + (i + 1).ToString();


            // The first column name is checked first and the second is the fallback. Either match
            // gives the same result, Enabled = true.
            if (sCodeFiledName.Contains(sColumnName) || sSubtableDDL.Contains(sColumnName))
                ddl.Enabled = true;
            else if (sCodeFiledName.Contains(sColumnName2) || sSubtableDDL.Contains(sColumnName2))
                ddl.Enabled = true;
            else
                ddl.Enabled = false;

        }

        /// <summary>
        /// Wraps a SQL identifier in square brackets and doubles any closing bracket inside it, so
        /// "a]b" becomes "[a]]b]". Null becomes "[]", and surrounding spaces are trimmed first.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + (name ?? "").Trim().Replace("]", "]]") + "]";
        }

    }
}
