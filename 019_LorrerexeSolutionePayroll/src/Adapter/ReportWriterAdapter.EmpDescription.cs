/*
 * Turns stored codes into display text for report-writer fields, and reads report-definition
 * settings, by building SQL text and running it through the caller's DbConnect.
 * GetEmpDescriptionByCode picks a lookup from the field's column name. In its general case it also
 * uses the table name. It then reads the first row of a named table in DbConn.dbDataSet and
 * returns its trimmed description, or an empty string when nothing matches. The other methods do
 * narrower lookups: an employee name, a CODE_SUB column, whether a code category has entries, and
 * a REPORTDETAIL column for a report and field id. Database failures are copied into the class's
 * ErrMsg rather than thrown. Several lookups read the login year, month or period from the web
 * session, so they need a live HTTP request.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
   public partial class ReportWriterAdapter
    {
        #region For Digital Signature
        /// <summary>
        /// Returns the description for one field value of a report row. Branches are tried in order
        /// and the first match returns: company names, employee names, fund levy text, yearly
        /// codes, then the CODE table. Only the last branch looks at TableName. Any exception
        /// inside is caught and rethrown as a plain Exception that carries the original message.
        /// </summary>
        public string GetEmpDescriptionByCode(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            try
            {
                // Writes the trimmed, upper-cased name back into the caller's item, so callers and
                // every test below see the normalised form. The alias checks further down compare
                // ColumnName with exact upper-case literals and depend on this step having run
                // first.
                itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
                // A null or empty FieldValue becomes the empty string, so the queries below search
                // for an empty code instead of failing on null.
                String strFieldValue = (itemReportWriter.FieldValue != null && !string.IsNullOrEmpty(itemReportWriter.FieldValue)) ? itemReportWriter.FieldValue : "";
                String sSQL, sOutput;
                bool bSuccess;
                DataRow dr;
                // COMPANY_CODE goes to the company table only when TableName is neither JOB_HIS
                // nor ACHIEVE. For those two tables it falls through to the CODE-table branch,
                // where JOB_HIS maps it to category CO1 and ACHIEVE to COM. A null TableName is
                // treated as empty here, so it takes the company lookup.
                if (itemReportWriter.ColumnName.Trim().ToUpper() == "COMPANY" || itemReportWriter.ColumnName.Trim().ToUpper() == "COMPANYCODE" || (itemReportWriter.ColumnName.Trim().ToUpper() == "COMPANY_CODE" && !(new[] { "JOB_HIS", "ACHIEVE" }).Contains((itemReportWriter.TableName ?? "").Trim().ToUpper())) || itemReportWriter.ColumnName.Trim().ToUpper() == "OLD_COMPANY")
                {
                    // Single quotes in the value are doubled so that a value such as O'Neil stays
                    // inside the SQL string literal.
                    sSQL = sSQL = "SELECT COMPANYNAME FROM COMPANIES WHERE COMPANYCODE='" + strFieldValue.Replace("'", "''") + "'";
                    // A failed open only records the connection's message in ErrMsg; execution
                    // carries on to the row check below.
                    bSuccess = DbConn.OpenTable(sSQL, false, "Temp2");
                    if (!bSuccess) ErrMsg = DbConn.ErrMsg;
                    // An unknown company code yields an empty string rather than an error.
                    if (DbConn.dbDataSet.Tables["Temp2"].Rows.Count == 0)
                        return "";
                    dr = DbConn.dbDataSet.Tables["Temp2"].Rows[0];
                    // Only the first row is read if several companies share a code.
                    return dr["CompanyName"].ToString().Trim();
                }

                // Employee-code columns are resolved to the employee's name with one scalar query
                // keyed on EMP_NO. These are STIN, STIN2, STIN3, SUPERVISOR_CODE and
                // SUPERVISOR_CODE2 through SUPERVISOR_CODE5.
                if (itemReportWriter.ColumnName.Trim().ToUpper() == "STIN" || itemReportWriter.ColumnName.Trim().ToUpper() == "STIN2" || itemReportWriter.ColumnName.Trim().ToUpper() == "STIN3" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE2" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE3" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE4" || itemReportWriter.ColumnName.Trim().ToUpper() == "SUPERVISOR_CODE5")
                {
                    // RTRIM strips trailing padding on the server, so no Trim is applied in C#. A
                    // null FieldValue is searched as an empty employee number.
                    sSQL = "SELECT RTRIM(EMP_NAME) FROM EMPLOYEE WHERE EMP_NO='" + (itemReportWriter.FieldValue ?? "").Replace("'", "''") + "'";
                    // sOutput starts empty before the call, so the method returns an empty string
                    // if ExecuteScalar writes nothing into it.
                    sOutput = string.Empty;
                    bSuccess = DbConn.ExecuteScalar(sSQL, false, ref sOutput);
                    if (!bSuccess) ErrMsg = DbConn.ErrMsg;
                    return sOutput;
                }

                // Builds the fund-levy text from the employee named by EmpNo, not from FieldValue.
                // The employee's FUND_LEVY value and approval date give a class through
                // GetClassType. That class is replaced by a FW_LEVY description when the column's
                // CodeFlag asks for one and a description exists.
                if (itemReportWriter.ColumnName.Trim().ToUpper() == "FUND_LEVY")
                {

                    string FundLevyDescription = string.Empty;
                    // Loads the employee row into the EMPTABLE_PR table of DbConn.dbDataSet. EmpNo
                    // is trimmed and its quotes doubled before it goes into the query text.
                    bSuccess = DbConn.OpenTable("Select EMP_NO,FUND_LEVY,PR_APPROVE_DATE  FROM EMPLOYEE WHERE EMP_NO='" + itemReportWriter.EmpNo.ToString().Trim().Replace("'", "''") + "'", false, "EMPTABLE_PR");
                    if (!bSuccess) ErrMsg = DbConn.ErrMsg;
                    // rs[0] below assumes the employee exists. An empty result throws inside the
                    // try and reaches the caller as the wrapped exception.
                    DataRow[] rs = DbConn.dbDataSet.Tables["EMPTABLE_PR"].Select();
                    // An empty PR_APPROVE_DATE becomes 1900-01-01 before conversion, so
                    // GetClassType always receives a date. The period comes from the LoginToken
                    // held in the web session, which must be present and of that type or the cast
                    // fails.
                    string Class = GetClassType(rs[0]["FUND_LEVY"].ToString().Trim(), Convert.ToDateTime(string.IsNullOrEmpty(rs[0]["PR_APPROVE_DATE"].ToString()) ? "1900-01-01" : rs[0]["PR_APPROVE_DATE"]), ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString());
                    // The class text is kept as the answer in case no levy description is found
                    // below.
                    FundLevyDescription = Class;
                    // Reads this column's settings from a ColumnTable that must already be present
                    // in DbConn.dbDataSet. dr2[0] assumes a row exists for the column name.
                    DataRow[] dr2 = DbConn.dbDataSet.Tables["ColumnTable"].Select("ColumnName='" + itemReportWriter.ColumnName.Trim() + "'");
                    string value = "";
                    // PERIOD_PART picks the half year from the login month: month 4 gives 4<=6 and
                    // part 1, while month 9 gives part 2. The month must be numeric for
                    // Convert.ToInt32. The class is inserted without quote escaping, and the year
                    // also comes from LoginSession.
                    sSQL = "Select [DESCRIPTION] From FW_LEVY Where CLASS='" + Class + "' AND [YEAR]='" + Lorrerex.WebUtil.LoginSession.Year + "' AND PERIOD_PART= CASE WHEN " + Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Month) + "<=6 THEN 1 ELSE 2 END";
                    // The levy description is fetched only when CodeFlag is 1 or 2. Any other flag
                    // leaves value empty, so the class itself is returned.
                    if (dr2[0]["CodeFlag"].ToString().Trim() == "1" || dr2[0]["CodeFlag"].ToString().Trim() == "2")
                        DbConn.ExecuteScalar(sSQL, false, ref value);
                    // A blank scalar result keeps the class text. So the branch returns the
                    // FW_LEVY description when one exists and the raw class otherwise.
                    if (value != "")
                        FundLevyDescription = value;
                    return FundLevyDescription == null ? "" : FundLevyDescription;
                }
                // The old CP22A column is described from YRCODE, keyed by both the code and the
                // login year. The same code can therefore read differently from one year to the
                // next.
                if (itemReportWriter.ColumnName.Trim().ToUpper() == "IS_CP22A_OLD")
                {
                    sSQL = sSQL = "Select [DESCR] From YRCODE Where CODE='" + strFieldValue.Replace("'", "''") + "'" + " AND [YRCODE]='" + Lorrerex.WebUtil.LoginSession.Year + "'";
                    sOutput = string.Empty;
                    bSuccess = DbConn.ExecuteScalar(sSQL, false, ref sOutput);
                    if (!bSuccess) ErrMsg = DbConn.ErrMsg;
                    // A null left by the scalar call is turned into an empty string, so this
                    // branch never returns null.
                    return sOutput == null ? "" : sOutput;
                }
                else
                {
                    // Quotes are doubled once here for every CODE-table query built below. Those
                    // queries insert strFieldValue directly, so this must happen before any of
                    // them is built and must not be repeated.
                    if (strFieldValue.Contains("'"))
                        strFieldValue = strFieldValue.Replace("'", "''");

                    // columnName is the key used for CODE lookups. Several report columns are
                    // aliases of a shared code column and are mapped here. JOB_HELD and SUBTOCCP
                    // both become OCCUPATION_CODE, and DOBCTRY and COUNTRY both become
                    // COUNTRY_OF_BIRTH. The table cases below test the mapped name.
                    string columnName = itemReportWriter.ColumnName;
                    if (itemReportWriter.ColumnName == ("JOBGRADE") || itemReportWriter.ColumnName == ("JOB_GRADE_CODE")) columnName = "JOB_GRADE";
                    if (itemReportWriter.ColumnName == ("OLD_BF_SCHEME")) columnName = "BENEFIT_SCHEME";
                    if (itemReportWriter.ColumnName == ("OLD_LVSCHEME")) columnName = "LEAVE_SCHEME";
                    if (itemReportWriter.ColumnName == ("DOBCTRY") || itemReportWriter.ColumnName == ("COUNTRY")) columnName = "COUNTRY_OF_BIRTH";
                    if (itemReportWriter.ColumnName == ("JOB_HELD") || itemReportWriter.ColumnName == ("SUBTOCCP")) columnName = "OCCUPATION_CODE";
                     // Default query: find the CODE row whose CODE_COMPLETE1 or CODE_COMPLETE2
                     // names this column and whose Code equals the value. It stands when TableName
                     // is null, when it names a table not listed below, or when the listed table
                     // does not handle this column.
                     sSQL = "SELECT [DESC] FROM CODE WHERE ([CODE_COMPLETE1]='" + columnName.Replace("'", "''") + "' OR [CODE_COMPLETE2]='" + columnName.Replace("'", "''") + "')  and Code='" + strFieldValue + "'";


                    // The switch only replaces sSQL. Each case narrows the lookup to a fixed CODE
                    // category for the columns it recognises, chosen by the table the field comes
                    // from. Other columns of the same table keep the default query.
                    if (itemReportWriter.TableName != null)
                    switch (itemReportWriter.TableName.Trim().ToUpper())
                    {

                        case "EMPSERV":
                            // Columns are matched by substring and tested in this order. A name
                            // containing both COST_CENTRE and SECTION therefore gets category CST,
                            // and COSTCENTRE without the underscore also gets CST. These queries
                            // filter by category only, not by CODE_COMPLETE.
                            if (columnName.Trim().ToUpper().Contains("COST_CENTRE") || columnName.Trim().ToUpper().Contains("COSTCENTRE")) sSQL = "SELECT [DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            else if (columnName.Trim().ToUpper().Contains("SECTION")) sSQL = "SELECT [DESC] FROM CODE WHERE CATEGORY = 'SEC' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            else if (columnName.Trim().ToUpper().Contains("CATEGORY")) sSQL = "SELECT [DESC] FROM CODE WHERE CATEGORY = 'CAT' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            else if (columnName.Trim().ToUpper().Contains("DIVISION")) sSQL = "SELECT [DESC] FROM CODE WHERE CATEGORY = 'DIV' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            else if (columnName.Trim().ToUpper().Contains("DEPARTMENT")) sSQL = "SELECT [DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            else if (columnName.Trim().ToUpper().Contains("OCCUPATION")) sSQL = "SELECT [DESC] FROM CODE WHERE CATEGORY = 'OCU' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            break;
                        case "EMPMISC":
                            // Free-field columns whose name contains CODE have no fixed category.
                            // The column name is matched to FREEFIELD.CTLFIELD, that row's CAPTION
                            // to CATEGORYTABLE.CODEDESC, and the resulting CODE is the category
                            // searched in CODE. The column name is quote-escaped here because it
                            // is embedded as text.
                            if (columnName.Trim().ToUpper().Contains("CODE"))
                            {
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY in (SELECT CODE FROM CATEGORYTABLE WHERE CODEDESC IN (SELECT CAPTION FROM FREEFIELD WHERE CTLFIELD in ('" + columnName.Trim().Replace("'", "''") + "'))) AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "TRAINING":
                            // The outer test admits only the names the inner switch maps, so each
                            // admitted column gets its listed category. For example, SKILL_CODE
                            // searches category SKL, and COURSE_CODE searches ED.
                            if (columnName.Trim().ToUpper() == "COURSE_CODE" || columnName.Trim().ToUpper() == "INST_CODE"
                                || columnName.Trim().ToUpper() == "SKILL_CODE" || columnName.Trim().ToUpper() == "SPONSER" || columnName.Trim().ToUpper() == "CERTIFICATE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "COURSE_CODE":
                                        sCODE = "ED";
                                        break;
                                    case "INST_CODE":
                                        sCODE = "COU";
                                        break;
                                    case "SKILL_CODE":
                                        sCODE = "SKL";
                                        break;
                                    case "SPONSER":
                                        sCODE = "SPO";
                                        break;
                                    case "CERTIFICATE":
                                        sCODE = "EDU";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                // SELECT * loads every CODE column, but only DESC of the first row
                                // is read after the switch.
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "EMPLOYMT":
                            // Only FESTIVAL_ADVANCE is mapped here, to category FEA. Every other
                            // EMPLOYMT column keeps the default CODE_COMPLETE query.
                            if (columnName.Trim().ToUpper() == "FESTIVAL_ADVANCE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "FESTIVAL_ADVANCE":
                                        sCODE = "FEA";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "ACCIDENT":
                            // Each accident detail column has its own category: site, type, cause,
                            // agent and body part map to SIE, TYE, CAU, AGE and BOD.
                            if (columnName.Trim().ToUpper() == "SITE_CODE" || columnName.Trim().ToUpper() == "TYPE_CODE" || columnName.Trim().ToUpper() == "CAUSES_CODE"
                               || columnName.Trim().ToUpper() == "AGENT_CODE" || columnName.Trim().ToUpper() == "BODY_PART_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "SITE_CODE":
                                        sCODE = "SIE";
                                        break;
                                    case "TYPE_CODE":
                                        sCODE = "TYE";
                                        break;
                                    case "CAUSES_CODE":
                                        sCODE = "CAU";
                                        break;
                                    case "AGENT_CODE":
                                        sCODE = "AGE";
                                        break;
                                    case "BODY_PART_CODE":
                                        sCODE = "BOD";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "APPR":
                            // JOB_GRADE is reached from JOBGRADE, JOB_GRADE_CODE or JOB_GRADE
                            // itself because of the alias map above, and searches category CLS.
                            // OVERALL_GRADE uses GR1, the same category EDUCATE uses for GRADE.
                            if (columnName.Trim().ToUpper() == "JOB_GRADE" || columnName.Trim().ToUpper() == "OVERALL_GRADE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "JOB_GRADE":
                                        sCODE = "CLS";
                                        break;
                                    case "OVERALL_GRADE":
                                        sCODE = "GR1";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "ASSETS":
                            // Asset codes search category AST; other ASSETS columns keep the
                            // default query.
                            if (columnName.Trim().ToUpper() == "ASSET_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "ASSET_CODE":
                                        sCODE = "AST";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "BENEFIT":
                            // Benefit codes search category BEF; other BENEFIT columns keep the
                            // default query.
                            if (columnName.Trim().ToUpper() == "BENEFIT_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "BENEFIT_CODE":
                                        sCODE = "BEF";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "DISC":
                            // Offence and action codes search OFN and ACT respectively.
                            if (columnName.Trim().ToUpper() == "OFFENCE_CODE" || columnName.Trim().ToUpper() == "ACTION_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "OFFENCE_CODE":
                                        sCODE = "OFN";
                                        break;
                                    case "ACTION_CODE":
                                        sCODE = "ACT";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "EDUCATE":
                            // COUNTRY_OF_BIRTH here also covers DOBCTRY and COUNTRY through the
                            // alias map, giving category CTY. INSTITUTE shares category COU with
                            // TRAINING's INST_CODE, and EDUCATION shares EDU with TRAINING's
                            // CERTIFICATE.
                            if (columnName.Trim().ToUpper() == "EDUCATION" || columnName.Trim().ToUpper() == "MAJOR"
                                || columnName.Trim().ToUpper() == "INSTITUTE" || columnName.Trim().ToUpper() == "RESULT"
                                               || columnName.Trim().ToUpper() == "GRADE" || columnName.Trim().ToUpper() == "COUNTRY_OF_BIRTH" || columnName.Trim().ToUpper() == "DEGREE_TYPE")

                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "EDUCATION":
                                        sCODE = "EDU";
                                        break;
                                    case "MAJOR":
                                        sCODE = "MAJ";
                                        break;
                                    case "INSTITUTE":
                                        sCODE = "COU";
                                        break;
                                    case "RESULT":
                                        sCODE = "RES";
                                        break;
                                    case "GRADE":
                                        sCODE = "GR1";
                                        break;
                                    case "DEGREE_TYPE":
                                        sCODE = "DEG";
                                        break;
                                     case "COUNTRY_OF_BIRTH":
                                        sCODE = "CTY";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "FAMILY":
                            // OCCUPATION_CODE here also covers JOB_HELD and SUBTOCCP mapped above,
                            // and searches category OCU. SEX is looked up in category GEN, and
                            // BIRTH_COUNTRY in CTY like the other country columns.
                            if (columnName.Trim().ToUpper() == "OCCUPATION_CODE" || columnName.Trim().ToUpper() == "RELATIONSHIP" || columnName.Trim().ToUpper() == "SEX" || columnName.Trim().ToUpper() == "INSTITUTE"
                                || columnName.Trim().ToUpper() == "RACE" || columnName.Trim().ToUpper() == "CITIZENSHIP" || columnName.Trim().ToUpper() == "BIRTH_COUNTRY" || columnName.Trim().ToUpper() == "RELIGION")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "OCCUPATION_CODE":
                                        sCODE = "OCU";
                                        break;
                                    case "RELATIONSHIP":
                                        sCODE = "RE";
                                        break;
                                    case "SEX":
                                        sCODE = "GEN";
                                        break;
                                    case "INSTITUTE":
                                        sCODE = "COU";
                                        break;
                                    case "RACE":
                                        sCODE = "RAC";
                                        break;
                                    case "CITIZENSHIP":
                                        sCODE = "NAT";
                                        break;
                                    case "BIRTH_COUNTRY":
                                        sCODE = "CTY";
                                        break;
                                    case "RELIGION":
                                        sCODE = "REL";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "JOB_HIS":
                            // The JOB_HELD test uses the unmapped ColumnName, because columnName
                            // already holds OCCUPATION_CODE for it. The inner switch then sees
                            // OCCUPATION_CODE and picks OCU. COMPANY_CODE reaches this case
                            // because the company branch at the top of the method excludes
                            // JOB_HIS, and it uses category CO1 here.
                            if (columnName.Trim().ToUpper() == "COMPANY_CODE" || itemReportWriter.ColumnName == "JOB_HELD" || columnName.Trim().ToUpper() == "RESIGN_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "COMPANY_CODE":
                                        sCODE = "CO1";
                                        break;
                                    case "OCCUPATION_CODE":
                                        sCODE = "OCU";
                                        break;
                                    case "RESIGN_CODE":
                                        sCODE = "REA";
                                        break;

                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "MEDICAL":
                            // Medical codes use MED and their sub-codes use SUB.
                            if (columnName.Trim().ToUpper() == "MEDICAL_CODE" || columnName.Trim().ToUpper() == "SUBCODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "MEDICAL_CODE":
                                        sCODE = "MED";
                                        break;
                                    case "SUBCODE":
                                        sCODE = "SUB";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "MEDINFO":
                            // Return codes for medical information search category RET.
                            if (columnName.Trim().ToUpper() == "RETURN_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "RETURN_CODE":
                                        sCODE = "RET";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "MEMBER":
                            // Membership institute, country and status map to COU, CTY and MST.
                            // These are the same institute and country categories used by EDUCATE
                            // and FAMILY.
                            if (columnName.Trim().ToUpper() == "MEM_INSTI_CODE" || columnName.Trim().ToUpper() == "MEM_COUNTRY" || columnName.Trim().ToUpper() == "MEM_STATUS")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "MEM_INSTI_CODE":
                                        sCODE = "COU";
                                        break;
                                    case "MEM_COUNTRY":
                                        sCODE = "CTY";
                                        break;
                                    case "MEM_STATUS":
                                        sCODE = "MST";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "NSMAN":
                            // The RES_ columns share categories with their plain counterparts, for
                            // example RES_STATUS and STATUS both use NST. The exception is
                            // RES_UNIT, which has its own UNI category.
                            if (columnName.Trim().ToUpper() == "STATUS" || columnName.Trim().ToUpper() == "VOCATION" || columnName.Trim().ToUpper() == "TYPE" || columnName.Trim().ToUpper() == "RANK"
                                                          || columnName.Trim().ToUpper() == "RATING" || columnName.Trim().ToUpper() == "RES_STATUS" || columnName.Trim().ToUpper() == "RES_VOCATION" || columnName.Trim().ToUpper() == "RES_RANK" || columnName.Trim().ToUpper() == "RES_UNIT"
                                                          || columnName.Trim().ToUpper() == "RES_TYPE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "STATUS":
                                        sCODE = "NST";
                                        break;
                                    case "VOCATION":
                                        sCODE = "VOC";
                                        break;
                                    case "TYPE":
                                        sCODE = "TPE";
                                        break;
                                    case "RANK":
                                        sCODE = "RNK";
                                        break;
                                    case "RATING":
                                        sCODE = "RAT";
                                        break;
                                    case "RES_STATUS":
                                        sCODE = "NST";
                                        break;
                                    case "RES_VOCATION":
                                        sCODE = "VOC";
                                        break;
                                    case "RES_RANK":
                                        sCODE = "RNK";
                                        break;
                                    case "RES_UNIT":
                                        sCODE = "UNI";
                                        break;
                                    case "RES_TYPE":
                                        sCODE = "TPE";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;

                        case "ACHIEVE":
                            // COMPANY_CODE here searches CODE category COM instead of the
                            // COMPANIES table, because the company branch at the top excludes
                            // ACHIEVE.
                            if (columnName.Trim().ToUpper() == "ACHIEVE_CODE" || columnName.Trim().ToUpper() == "AWARD" || columnName.Trim().ToUpper() == "COMPANY_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "ACHIEVE_CODE":
                                        sCODE = "ACH";
                                        break;
                                    case "AWARD":
                                        sCODE = "AWD";
                                        break;
                                    case "COMPANY_CODE":
                                        sCODE = "COM";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "INSURAN":
                            // Insurance code, workers' compensation type and plan class map to
                            // INS, WCT and PCL.
                            if (columnName.Trim().ToUpper() == "INSURANCE_CODE" || columnName.Trim().ToUpper() == "WC_TYPE" || columnName.Trim().ToUpper() == "PLAN_CLASS")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "INSURANCE_CODE":
                                        sCODE = "INS";
                                        break;
                                    case "WC_TYPE":
                                        sCODE = "WCT";
                                        break;
                                    case "PLAN_CLASS":
                                        sCODE = "PCL";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "LOANS":
                            // Loan allowance codes are described from ALLOWNCE for the login
                            // token's year instead of from CODE. The session must hold a
                            // LoginToken. The result is still read from a column named DESC after
                            // the switch.
                            if (columnName.Trim().ToUpper() == "ALLOW_CODE")
                            {
                                String sCODE = String.Empty;
                                String year = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Year;

                                sSQL = "SELECT * FROM ALLOWNCE WHERE  ALLOW_CODE= '" + strFieldValue.Trim() + "' AND [YEAR]='" + year.Trim() + "'";

                            }
                            break;
                        case "SKILLS":
                            // SKILL_CODE uses SKL as in TRAINING. SKILL_RATING shares category JRA
                            // with JOB_EVAL's JOB_RATING.
                            if (columnName.Trim().ToUpper() == "SKILL_CODE" || columnName.Trim().ToUpper() == "SKILL_RATING")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "SKILL_CODE":
                                        sCODE = "SKL";
                                        break;
                                    case "SKILL_RATING":
                                        sCODE = "JRA";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "ACTIVITY":
                            // Activity organisations are looked up in COM, the same category as
                            // ACHIEVE's COMPANY_CODE, and positions in OCU.
                            if (columnName.Trim().ToUpper() == "ORGANISATION_CODE" || columnName.Trim().ToUpper() == "POSITION_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "ORGANISATION_CODE":
                                        sCODE = "COM";
                                        break;
                                    case "POSITION_CODE":
                                        sCODE = "OCU";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "JOB_EVAL":
                            // Job rating uses JRA and the evaluation control column uses FIL.
                            if (columnName.Trim().ToUpper() == "JOB_RATING" || columnName.Trim().ToUpper() == "JOB_EVAL_CRL")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "JOB_RATING":
                                        sCODE = "JRA";
                                        break;
                                    case "JOB_EVAL_CRL":
                                        sCODE = "FIL";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "PROJECT":
                            // STATUS maps to STA here, while NSMAN's STATUS maps to NST, so the
                            // table decides the category for the same column name.
                            if (columnName.Trim().ToUpper() == "PROJECT_CODE" || columnName.Trim().ToUpper() == "STATUS" || columnName.Trim().ToUpper() == "COUNTRY_OF_BIRTH")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "PROJECT_CODE":
                                        sCODE = "PRJ";
                                        break;
                                    case "STATUS":
                                        sCODE = "STA";
                                        break;
                                    case "COUNTRY_OF_BIRTH":
                                        sCODE = "CTY";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "VACCINATION":
                            // Vaccination codes search category VAC.
                            if (columnName.Trim().ToUpper() == "VAC_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "VAC_CODE":
                                        sCODE = "VAC";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                        case "EMPLEAVE":
                            // Leave codes search category LEA.
                            if (columnName.Trim().ToUpper() == "LEAVE_CODE")
                            {
                                String sCODE = String.Empty;
                                switch (columnName.Trim().ToUpper())
                                {
                                    case "LEAVE_CODE":
                                        sCODE = "LEA";
                                        break;
                                    default:
                                        sCODE = columnName.Trim().ToUpper();
                                        break;
                                }
                                sSQL = "SELECT * FROM CODE WHERE CATEGORY = '" + sCODE + "' AND CODE IN ('" + strFieldValue.Trim() + "')";
                            }
                            break;
                    }


                    // Whichever query was chosen runs into the Temp table. A failure only sets
                    // ErrMsg before the row check.
                    bSuccess = DbConn.OpenTable(sSQL, false, "Temp");
                    if (!bSuccess) ErrMsg = DbConn.ErrMsg;
                    // No matching row gives an empty string, so an unknown code prints blank
                    // rather than raising an error.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
                        return "";

                    DataRow dr4 = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    // Every query this branch can build must therefore return a column named DESC.
                    // The first row's value is trimmed before it is returned.
                    return dr4["DESC"].ToString().Trim();
                }
          
            }
            catch (Exception ex)
            {
                // The doubled backslashes put the literal characters \n and \t into the message,
                // not a line break and tab. Only the original message text is carried into the new
                // exception.
                throw new Exception(ex.Message + "\\n\\t ReportWriterAdapter.cs, (GetEmpDescriptionByCode) ln3111-3225");
            }
        }

            /// <summary>
            /// Returns the employee name for FieldValue without looking at the column name. It runs
            /// the same query as the STIN and supervisor branch above. A failed query sets ErrMsg
            /// and returns whatever is left in sOutput.
            /// </summary>
            public string GetEmpDescriptionByCodeFORCFG(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            try
            {
                String sSQL = "SELECT RTRIM(EMP_NAME) FROM EMPLOYEE WHERE EMP_NO='" + (itemReportWriter.FieldValue ?? "").Replace("'", "''") + "'";
                String sOutput = string.Empty;
                bool bSuccess = DbConn.ExecuteScalar(sSQL, false, ref sOutput);
                if (!bSuccess) ErrMsg = DbConn.ErrMsg;
                return sOutput;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "\\n\\t ReportWriterAdapter.cs, (GetEmpDescriptionByCodeFORCFG) ln3111-3225");
            }
        }
        
        /// <summary>
        /// Reads one named column from CODE_SUB for a mapping type and a sub-code id. It returns
        /// the first row's trimmed text, or an empty string when no row matches. It has no
        /// try/catch, so errors reach the caller unwrapped.
        /// </summary>
        public string GetColumnValueForSubCode(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, String columnName, String mapType)
        {
            // Normalises the caller's item the same way the description lookup does, so the two
            // methods leave it in the same state.
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            // columnName is upper-cased before it is used both as the SQL alias and as the DataRow
            // key, so the two spellings agree.
            columnName = columnName.Trim().ToUpper();
            String strFieldValue = (itemReportWriter.FieldValue != null && !string.IsNullOrEmpty(itemReportWriter.FieldValue)) ? itemReportWriter.FieldValue : "";
            String sSQL;
            // Brackets quote the column name, and any ] inside it is doubled, so a]b becomes
            // [a]]b]. The same text serves as the alias, so the result column keeps the requested
            // name.
            String quotedColumn = "[" + columnName.Replace("]", "]]") + "]";
            // A null mapType is searched as an empty string. Both filter values have their quotes
            // doubled.
            sSQL = sSQL = "SELECT RTRIM(" + quotedColumn + ") AS " + quotedColumn + " FROM CODE_SUB WHERE M_TYPE = '" + (mapType ?? "").Replace("'", "''") + "' AND S_CODE_ID = '" + strFieldValue.Replace("'", "''") + "'";
            String sOutput = string.Empty;
            
            // Uses the same Temp table name as the general description lookup. The row is read
            // straight after the query runs.
            bool bSuccess = DbConn.OpenTable(sSQL, false, "Temp");
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
                return "";

            DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
            return dr[columnName].ToString().Trim();
        }
        /// <summary>
        /// Reports whether the CODE category linked to this column has any entries. It returns "1"
        /// when at least one CODE row exists in that category and an empty string otherwise.
        /// </summary>
        public string CheckCodeByCodeType(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string strCodeType="";
            itemReportWriter.ColumnName = itemReportWriter.ColumnName.Trim().ToUpper();
            // Finds the category whose CODE_COMPLETE1 or CODE_COMPLETE2 names this column. Only
            // the single scalar value is used, so one category stands for the column.
            String sSQL = "SELECT CATEGORY FROM CODE WHERE [CODE_COMPLETE1]='" + itemReportWriter.ColumnName.Replace("'", "''") + "' OR [CODE_COMPLETE2]='" + itemReportWriter.ColumnName.Replace("'", "''") + "' ";
            DbConn.ExecuteScalar(sSQL, false, ref strCodeType);
            // A null category is treated as an empty string when the second query is built.
            sSQL = sSQL = "SELECT CODE, [DESC] FROM CODE WHERE CATEGORY='" + (strCodeType ?? "").Replace("'", "''") + "'";
            // Only the row count matters; the CODE and DESC values loaded into Temp are not
            // returned.
            bool bSuccess = DbConn.OpenTable(sSQL, false, "Temp");
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
                return "";
            return "1";
        }
        #endregion

        /// <summary>
        /// Report Maintenance 
        /// </summary>
        public string GetTableNameByRptIdFieldId(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            
            // ReportId and FieldId are appended with ToString and without quotes, so they must
            // render as values SQL accepts unquoted. The result is the first matching row's
            // TABLENAME, trimmed.
            String sSQL = "SELECT TABLENAME FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " and FieldId=" + itemReportWriter.FieldId.ToString();
            // Unlike the lookups above, this query passes bWithTrans through to OpenTable.
            bool bSuccess = DbConn.OpenTable(sSQL, bWithTrans, "TableNameByID");
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["TableNameByID"].Rows.Count > 0)
            {
                DataRow dr2 = DbConn.dbDataSet.Tables["TableNameByID"].Rows[0];
                return dr2["TableName"].ToString().Trim();
            }
            else
                return "";
        }

        /// <summary>
        /// General form of the table-name lookup. It reads the column named by columnName for the
        /// same report and field and returns the first row's trimmed value, or an empty string when
        /// no row matches.
        /// </summary>
        public string GetColumnValueByRptIdFieldId(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, String columnName)
        {
            // The column name is bracket-quoted with any ] doubled, and ReportId and FieldId are
            // appended unquoted as in the method above.
            String sSQL = "SELECT [" + columnName.Replace("]", "]]") + "] FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " and FieldId=" + itemReportWriter.FieldId.ToString();
            // Reuses the TableNameByID table name for any column. The value is read straight after
            // the query runs.
            bool bSuccess = DbConn.OpenTable(sSQL, bWithTrans, "TableNameByID");
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["TableNameByID"].Rows.Count > 0)
            {
                DataRow dr2 = DbConn.dbDataSet.Tables["TableNameByID"].Rows[0];
                // The row is indexed by the unquoted columnName, which is the name the bracketed
                // column keeps in the result.
                return dr2[columnName].ToString().Trim();
            }
            else
                return "";
        }
    }
}
