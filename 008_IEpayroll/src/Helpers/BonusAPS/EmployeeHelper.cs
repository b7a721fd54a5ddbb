/*
 * Gathers per-employee data for bonus calculations by bonus type and stores the results in
 * TABLE_REF_APS. LoadEmployee picks employees flagged for a type through their CHECKBONUS columns.
 * LoadEmpPro and LoadEmpProAll read one EMP_PROS row dated on or before a given date, and
 * LoadEmpLeave totals approved NPL leave days between two periods. The insert and delete methods
 * write EMP_PROS, TABLE_REF and TABLE_REF_APS rows, and LoadTableRefAPS reads a year's stored rows
 * back. The types MI and PI are expanded by FieldList into two stored FIELD values each, and both
 * reading and deleting use that expansion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interfaces;

namespace IEpayroll.Helpers.BonusAPS
{
    public class EmployeeHelper
    {
        /// <summary>
        /// type picks the extra filter. PB, JUL, DEC and NPA each require one CHECKBONUS column to
        /// be 'Y'. MI and PI accept either of two columns and also select those two flags as
        /// MIP/MIF or PIP/PIF, so each row shows which flag is set. Any other type adds no flag
        /// filter and no extra columns.
        /// </summary>
        public DataTable LoadEmployee(IDBMS idbms, IQueryModel query, string type)
        {
            string q = string.Empty;
            DataTable dt = new DataTable();
            string kondisi = string.Empty;
            string APS = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                if (type == "PB") { kondisi = "AND CHECKBONUS1 = 'Y'"; }
                else if (type == "JUL") { kondisi = "AND CHECKBONUS2 = 'Y'"; }
                else if (type == "DEC") { kondisi = "AND CHECKBONUS3 = 'Y'"; }
                else if (type == "NPA") { kondisi = "AND CHECKBONUS4 = 'Y'"; }
                else if (type == "MI") { kondisi = "AND (CHECKBONUS5 = 'Y' OR CHECKBONUS6 = 'Y')"; APS = ", CHECKBONUS5 MIP, CHECKBONUS6 MIF "; }
                else if (type == "PI") { kondisi = "AND (CHECKBONUS7 = 'Y' OR CHECKBONUS8 = 'Y')"; APS = ", CHECKBONUS7 PIP, CHECKBONUS8 PIF "; }
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        // Keeps employees whose LAST_PAYMENT_DATE is null, or falls in the given
                        // month or later of the given year, or in any later year. With MONTH 6,
                        // month 5 of that year is dropped and month 6 is kept. APS starts with a
                        // comma to extend the select list. cQuery and cOpsQuery are appended raw,
                        // so each must open with a space and its own AND.
                        q = @"SELECT EMPLOYEE.EMP_NO, HIRED_DATE, TERMINATION_DATE, EMPLOYEE.CLASSIFICATION_CODE " + APS + @"FROM EMPLOYEE
                        LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.USERID = :USERID
                        LEFT JOIN EMPMISC ON EMPLOYEE.EMP_NO = EMPMISC.EMP_NO
                        WHERE ((YEAR(LAST_PAYMENT_DATE) = :YEAR AND MONTH(LAST_PAYMENT_DATE) >= :MONTH) OR 
                        YEAR(LAST_PAYMENT_DATE) > :YEAR OR LAST_PAYMENT_DATE IS NULL) " + kondisi + query.cQuery + query.cOpsQuery;
                        // The USERID value limits only which EMPSERV rows are joined. Because it
                        // is a LEFT JOIN, it does not by itself remove employees from the result.
                        parameters.Add(":USERID", query.cUserID ?? string.Empty);
                        parameters.Add(":YEAR", query.Year ?? string.Empty);
                        parameters.Add(":MONTH", query.Month ?? string.Empty);
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                Utilities.WriteToDebugLog("LoadEmployee. Text:" + q, null);
                dt = idbms.OpenTable(q, null, parameters);
            }
            catch (Exception exc)
            {
                Utilities.WriteToDebugLog("LoadEmployee error.", exc);
                throw exc;
            }
            return dt;
        }

        public void LoadEmpProTemp(IDBMS idbms, string emp){
        }

        /// <summary>
        /// Returns the top EMP_PROS row for one employee on or before date. It is an empty table
        /// when no such row exists.
        /// </summary>
        public DataTable LoadEmpPro(IDBMS idbms, IQueryModel query, string emp, string type, string date)
        {
            string q = string.Empty;
            DataTable dt = new DataTable();
            string query2 = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                LoadEmpProTemp(idbms, emp);
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        // For PB, JUL, DEC, NPA, MIP and MIF, only rows with CATEGORY TENURE or
                        // CONTRACT count. PIP, PIF and any other type consider every category.
                        // query2 ends with a space so ORDER BY stays separate.
                        if (type == "PB" || type == "JUL" || type == "DEC" || type == "NPA" || type == "MIP" || type == "MIF") query2 = "AND CATEGORY IN ('TENURE', 'CONTRACT') ";
                        // The ordering picks the latest PROGRESSION_DATE. Ties fall to the latest
                        // PAY_EFFECTIVE_DATE and then the highest ID.
                        q = @"SELECT TOP 1 EMP_CODE, NEW_SALARY, CATEGORY, GRADE, JOBGRADE FROM EMP_PROS WHERE PROGRESSION_DATE <= :PROGRESSION_DATE  " +
                            "AND EMP_CODE = :EMP_CODE " + query2 +
                            "ORDER BY PROGRESSION_DATE DESC, PAY_EFFECTIVE_DATE DESC, ID DESC ";
                        parameters.Add(":PROGRESSION_DATE", date ?? string.Empty);
                        parameters.Add(":EMP_CODE", emp ?? string.Empty);
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                Utilities.WriteToDebugLog("LoadEmpPro. text:"+q, null);
                dt = idbms.OpenTable(q, null, parameters);
            }
            catch (Exception exc)
            {
                Utilities.WriteToDebugLog("LoadEmpPro error.", exc);
                throw exc;
            }
            return dt;
        }

        /// <summary>
        /// Same date and employee filter but with every column, no category filter and ordering by
        /// ID alone. It returns the highest-ID row up to date, not necessarily the one with the
        /// latest progression date.
        /// </summary>
        public DataTable LoadEmpProAll(IDBMS idbms, IQueryModel query, string emp, string date)
        {
            string q = string.Empty;
            DataTable dt = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        q = @"SELECT TOP 1 * FROM EMP_PROS WHERE PROGRESSION_DATE <= :PROGRESSION_DATE 
                        AND EMP_CODE = :EMP_CODE                         
                        ORDER BY ID DESC ";
                        parameters.Add(":PROGRESSION_DATE", date ?? string.Empty);
                        parameters.Add(":EMP_CODE", emp ?? string.Empty);
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                dt = idbms.OpenTable(q, null, parameters);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return dt;
        }
        /// <summary>
        /// Totals the DAY values of approved NPL leave rows for one employee with PERIOD between
        /// from and to, both ends included. ISNULL turns an empty sum into 0, so an employee with
        /// no such rows gets 0.
        /// </summary>
        public Double LoadEmpLeave(IDBMS idbms, IQueryModel query, string emp, string type, string from, string to)
        {
            string q = string.Empty;
            double ret = 0;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        q = @"SELECT ISNULL(SUM(DAY), 0) DAY FROM LEAV_TRX
                            WHERE LEAVE_CODE = 'NPL' AND PERIOD >= :PERIOD_FROM AND PERIOD <= :PERIOD_TO 
                            AND EMPCODE = :EMPCODE AND APPROVED = 'Y' ";
                        parameters.Add(":PERIOD_FROM", from ?? string.Empty);
                        parameters.Add(":PERIOD_TO", to ?? string.Empty);
                        parameters.Add(":EMPCODE", emp ?? string.Empty);
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                Utilities.WriteToDebugLog("LoadEmpLeave. text:"+q, null);
                // The scalar is parsed through its string form, so double.Parse follows the
                // current culture's number format.
                ret = double.Parse(idbms.ExecuteScalar(q, parameters).ToString());
            }
            catch (Exception exc)
            {
                Utilities.WriteToDebugLog("LoadEmpLeave error.", exc);
                throw exc;
            }
            return ret;
        }

        /// <summary>
        /// type chooses the columns. PB adds appraisal grade and classification code. JUL, DEC and
        /// NPA give salary, hire date, quantum and value. MI and PI add job grade and FIELD, MI
        /// also salary max and final value, and PI the promoted flag. QUANTUM is selected twice, as
        /// Q_P and Q_A, so both columns start from the same value.
        /// </summary>
        public DataTable LoadTableRefAPS(IDBMS idbms, IQueryModel query, string type, string action)
        {
            string q = string.Empty;
            string field = string.Empty;
            DataTable dt = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                if (type == "PB")
                {
                    field = "TRIM(TABLE_REF_APS.EMP_NO) EMP_NO, TRIM(EMPLOYEE.EMP_NAME) EMP_NAME, " +
                        "TABLE_REF_APS.SALARY, TABLE_REF_APS.HIRED_DATE, TABLE_REF_APS.APPRAISAL_GRADE, " +
                        "TABLE_REF_APS.CLASSIFICATION_CODE, TABLE_REF_APS.QUANTUM, TABLE_REF_APS.VALUE ";
                }
                else if (type == "JUL" || type == "DEC" || type == "NPA")
                {
                    field = "TRIM(TABLE_REF_APS.EMP_NO) EMP_NO, TRIM(EMPLOYEE.EMP_NAME) EMP_NAME, " +
                        "TABLE_REF_APS.SALARY, TABLE_REF_APS.HIRED_DATE, TABLE_REF_APS.QUANTUM, TABLE_REF_APS.VALUE ";
                }
                else if (type == "MI")
                {
                    field = "TRIM(TABLE_REF_APS.EMP_NO) EMP_NO, TRIM(EMPLOYEE.EMP_NAME) EMP_NAME, " +
                        "TABLE_REF_APS.JOB_GRADE, TABLE_REF_APS.APPRAISAL_GRADE, " +
                        "TABLE_REF_APS.SALARY_MAX, TABLE_REF_APS.SALARY, TABLE_REF_APS.QUANTUM \"Q_P\", TABLE_REF_APS.QUANTUM \"Q_A\", " +
                        "TABLE_REF_APS.VALUE, TABLE_REF_APS.FINAL_VALUE, TABLE_REF_APS.FIELD ";
                }
                else if (type == "PI") {
                    field = "TRIM(TABLE_REF_APS.EMP_NO) EMP_NO, TRIM(EMPLOYEE.EMP_NAME) EMP_NAME, " +
                        "TABLE_REF_APS.JOB_GRADE, TABLE_REF_APS.SALARY, " +
                        "TABLE_REF_APS.QUANTUM \"Q_P\", TABLE_REF_APS.QUANTUM \"Q_A\", " +
                        "TABLE_REF_APS.VALUE, TABLE_REF_APS.FIELD, TABLE_REF_APS.PROMOTED ";
                }

                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        // While the text is built, FieldList adds :FIELD1, :FIELD2 to parameters,
                        // e.g. MI gives 'IN (:FIELD1, :FIELD2)' bound to MIP and MIF. query.Year
                        // is written into the text directly and cQuery follows it at once, so
                        // cQuery must open with a space.
                        q = @"SELECT " + field + @"FROM TABLE_REF_APS LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = TABLE_REF_APS.EMP_NO 
                            LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.USERID = :USERID
                            WHERE TABLE_REF_APS.FIELD IN (" + FieldList(type, parameters) + @")
                            AND TABLE_REF_APS.YEAR = " + query.Year + query.cQuery + query.cOpsQuery;
                        parameters.Add(":USERID", query.cUserID ?? string.Empty);
                        // Only action R looks at isHideWage. Y appends a condition that EMP_NO
                        // equals an empty string. N, any other value, or any other action leaves
                        // the query as built.
                        if (action == "R")
                        {
                            if (query.isHideWage == "N")
                            {
                            }
                            else if (query.isHideWage == "Y")
                            {
                                q += " and TABLE_REF_APS.EMP_NO='' ";
                            }
                        }
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                Utilities.WriteToDebugLog("LoadTableRefAPS. text:"+q, null);
                dt = idbms.OpenTable(q, null, parameters);
            }
            catch (Exception exc)
            {
                Utilities.WriteToDebugLog("LoadTableRefAPS", exc);
                throw exc;
            }
            return dt;
        }

        /// <summary>
        /// Reads the BONUJAV amounts posted for the period formed by query.Year followed by '07',
        /// e.g. a Year of 2020 gives '202007'. The columns are renamed EMP_NO and VALUE, and no
        /// parameters are bound.
        /// </summary>
        public DataTable LoadTableRefAPS_Jul(IDBMS idbms, IQueryModel query)
        {
            string q = string.Empty;
            DataTable dt = new DataTable();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        q = @"SELECT EMPCODE EMP_NO, AMOUNT VALUE FROM P_DTRXAW WHERE ALLW_DED_CODE = 'BONUJAV' AND PERIOD = '" + query.Year + "07'";
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                Utilities.WriteToDebugLog("LoadTableRefAPS_Jul. text:"+q, null);
                dt = idbms.OpenTable(q, null);
            }
            catch (Exception exc)
            {
                Utilities.WriteToDebugLog("LoadTableRefAPS_Jul error.", exc);
                throw exc;
            }
            return dt;
        }

        /// <summary>
        /// param goes to ExecuteNonQuery unchanged, so its keys must already carry the colon, e.g.
        /// ':EMP_CODE'. They must also cover every placeholder in the statement, which pairs
        /// columns and values by position.
        /// </summary>
        public int InsertEmpPro(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            string q = string.Empty;
            int retValue = 0;
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        q = @"INSERT INTO EMP_PROS (EMP_CODE,PAY_EFFECTIVE_DATE,CODE,PROGRESSION_DATE,COST_CENTRE,DEPARTMENT,CATEGORY,OCCUPATION,SECTION,LEAVE_TYPE,OLD_SALARY,INCREMENT_AMT,NEW_SALARY,REASONS,REMARKS,NVC,ANNUALINC,AIPERCENT,NVCPERCENT,NVCACCUM,NVCMAX,NEXT_INCR_DATE,GROSS_PAY,SALARY_SCALE,HOLDER_INDICATOR,CONFIDENTIAL,SCALE_INDICATOR,MVP_INDICATOR,NEXT_INCR_VALUE,MKT_ADJ_INDICATOR,MAA_AMOUNT,INCRE_REVIEW_DATE,COMPANY,MVP,MVP2000,GROSS_WAGE,NEXT_INCR_PAY,MVP2000_INDICATOR,SALTYPE,PERCENT,STEP,REV_NEW_SALARY,JOBGRADE,SVC,SVCTOTAL,GRADE,DIVISION,OLD_DIVISION,OLD_CATEGORY,OLD_DEPARTMENT,OLD_COMPANY,OLD_SECTION,OLD_COST_CENTRE,OLD_PROGRESSION,OLD_SCALE,OLD_OCCUPATION,OLD_GRADE,OLD_JOBGRADE,POINT_AMT,END_DATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,CLASSIFICATION_CODE,STIN,STIN2,STIN3,PAY_GROUP,FCURR_CODE,E_STATUS,LEVEL,JOBLEVEL,FORM_CODE,PERIOD,TRANSFER_BY,REVIEW_TIME,REASONS1,REMARKS1,MODIFY_DATE,M_REC_ID,REC_ID)VALUES (:EMP_CODE,:PAY_EFFECTIVE_DATE,:CODE,:PROGRESSION_DATE,:COST_CENTRE,:DEPARTMENT,:CATEGORY,:OCCUPATION,:SECTION,:LEAVE_TYPE,:OLD_SALARY,:INCREMENT_AMT,:NEW_SALARY,:REASONS,:REMARKS,:NVC,:ANNUALINC,:AIPERCENT,:NVCPERCENT,:NVCACCUM,:NVCMAX,:NEXT_INCR_DATE,:GROSS_PAY,:SALARY_SCALE,:HOLDER_INDICATOR,:CONFIDENTIAL,:SCALE_INDICATOR,:MVP_INDICATOR,:NEXT_INCR_VALUE,:MKT_ADJ_INDICATOR,:MAA_AMOUNT,:INCRE_REVIEW_DATE,:COMPANY,:MVP,:MVP2000,:GROSS_WAGE,:NEXT_INCR_PAY,:MVP2000_INDICATOR,:SALTYPE,:PERCENT,:STEP,:REV_NEW_SALARY,:JOBGRADE,:SVC,:SVCTOTAL,:GRADE,:DIVISION,:OLD_DIVISION,:OLD_CATEGORY,:OLD_DEPARTMENT,:OLD_COMPANY,:OLD_SECTION,:OLD_COST_CENTRE,:OLD_PROGRESSION,:OLD_SCALE,:OLD_OCCUPATION,:OLD_GRADE,:OLD_JOBGRADE,:POINT_AMT,:END_DATE,:SUPERVISOR_CODE,:SUPERVISOR_CODE2,:SUPERVISOR_CODE3,:CLASSIFICATION_CODE,:STIN,:STIN2,:STIN3,:PAY_GROUP,:FCURR_CODE,:E_STATUS,:LEVEL,:JOBLEVEL,:FORM_CODE,:PERIOD,:TRANSFER_BY,:REVIEW_TIME,:REASONS1,:REMARKS1,:MODIFY_DATE,:M_REC_ID,:REC_ID) ";
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                retValue = idbms.ExecuteNonQuery(q, param);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return retValue;
        }

        /// <summary>
        /// Writes one TABLE_REF row. The keys in param carry the colon prefix and cover all seven
        /// placeholders.
        /// </summary>
        public int InsertTableRef(IDBMS idbms, IQueryModel query, Dictionary<string, object> param)
        {
            string q = string.Empty;
            int retValue = 0;
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        q = @"INSERT INTO TABLE_REF (USERID,TABLE_NAME,FIELD,VALUE,EMP_NO,PERIOD,CYCLE)VALUES (:USERID,:TABLE_NAME,:FIELD,:VALUE,:EMP_NO,:PERIOD,:CYCLE) ";
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                retValue = idbms.ExecuteNonQuery(q, param);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return retValue;
        }

        /// <summary>
        /// Here type is a stored FIELD value, so MI and PI must already be split into MIP/MIF and
        /// PIP/PIF. PB uses appraisal, classification and job grade. JUL and NPA use the base set.
        /// DEC adds the old salary, quantum and total. MIP/MIF add grade, salary max and final
        /// value. PIP/PIF use job grade and promoted, with no day counts.
        /// </summary>
        public int InsertTableRefAPS(IDBMS idbms, IQueryModel query, string type, Dictionary<string, object> param)
        {
            string q = string.Empty;
            string qfield = string.Empty;
            string qvalue = string.Empty;
            int retValue = 0;
            try {
                if (type == "PB")
                {
                    qfield = "USERID, TABLE_NAME, FIELD, VALUE, EMP_NO, YEAR, SALARY, HIRED_DATE, APPRAISAL_GRADE, " +
                        "CLASSIFICATION_CODE, QUANTUM, JOB_GRADE, " +
                        "NO_DAYS_WORKED, TOTAL_NPL, TOTAL_DAYS, PERIOD, CYCLE";
                    // Placeholders are lower case, e.g. ':emp_no'. param is passed through
                    // unchanged, so its keys are matched against these names.
                    qvalue = ":userid, :table_name, :field, :value, :emp_no, :year, :salary, :hired_date, :appraisal_grade, " +
                        ":classification_code, :quantum, :job_grade, " +
                        ":no_days_worked, :total_npl, :total_days, :period, :cycle";
                }
                else if (type == "JUL" || type == "NPA")
                {
                    qfield = "USERID, TABLE_NAME, FIELD, VALUE, EMP_NO, YEAR, SALARY, HIRED_DATE, QUANTUM, " +
                        "NO_DAYS_WORKED, TOTAL_NPL, TOTAL_DAYS, PERIOD, CYCLE";
                    qvalue = ":userid, :table_name, :field, :value, :emp_no, :year, :salary, :hired_date, :quantum, " +
                        ":no_days_worked, :total_npl, :total_days, :period, :cycle";
                }
                else if (type == "DEC")
                {
                    qfield = "USERID, TABLE_NAME, FIELD, VALUE, EMP_NO, YEAR, SALARY, HIRED_DATE, QUANTUM, " +
                        "NO_DAYS_WORKED, TOTAL_NPL, TOTAL_DAYS, PERIOD, CYCLE, " +
                        "SALARY_OLD, QUANTUM_OLD, TOTAL_OLD";
                    qvalue = ":userid, :table_name, :field, :value, :emp_no, :year, :salary, :hired_date, :quantum, " +
                        ":no_days_worked, :total_npl, :total_days, :period, :cycle, " +
                        ":salary_old, :quantum_old, :total_old";
                }
                else if (type == "MIP" || type == "MIF")
                {
                    qfield = "USERID, TABLE_NAME, FIELD, VALUE, EMP_NO, YEAR, SALARY, APPRAISAL_GRADE, QUANTUM, " +
                        "JOB_GRADE, SALARY_MAX, FINAL_VALUE, NO_DAYS_WORKED, TOTAL_NPL, TOTAL_DAYS, PERIOD, CYCLE";
                    qvalue = ":userid, :table_name, :field, :value, :emp_no, :year, :salary, :appraisal_grade, :quantum, " +
                        ":job_grade, :salary_max, :final_value, :no_days_worked, :total_npl, :total_days, :period, :cycle";
                }
                else if (type == "PIP" || type == "PIF")
                {
                    qfield = "USERID, TABLE_NAME, FIELD, VALUE, EMP_NO, YEAR, SALARY, QUANTUM, JOB_GRADE, PROMOTED, " +
                        "PERIOD, CYCLE";
                    qvalue = ":userid, :table_name, :field, :value, :emp_no, :year, :salary, :quantum, :job_grade, :promoted, " +
                        ":period, :cycle";
                }
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        q = @"INSERT INTO TABLE_REF_APS(" + qfield + @") VALUES (" + qvalue + @")";
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                Utilities.WriteToDebugLog("InsertTableRefAPS. text:"+q+". Param: "+Utilities.ConvertDictToString(param), null);
                retValue = idbms.ExecuteNonQuery(q, param);
            }
            catch (Exception exc)
            {
                Utilities.WriteToDebugLog("InsertTableRefAPS error.", exc);
                throw exc;
            }
            return retValue;
        }

        /// <summary>
        /// Deletes one year's rows for the FIELD values FieldList gives for type, so MI removes
        /// both the MIP and the MIF rows. year is bound as :YEAR, with null sent as an empty
        /// string.
        /// </summary>
        public int DeleteTableRefAPS(IDBMS idbms, IQueryModel query, string type, string year)
        {
            string q = string.Empty;
            int retValue = 0;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        q = @"DELETE FROM TABLE_REF_APS WHERE FIELD IN (" + FieldList(type, parameters) + @") AND YEAR = :YEAR";
                        parameters.Add(":YEAR", year ?? string.Empty);
                        break;
                    case RepositoryType.SQLServer:
                        q = "";
                        break;
                }
                Utilities.WriteToDebugLog("DeleteTableRefAPS. text:"+q, null);
                retValue = idbms.ExecuteNonQuery(q, parameters);
            }
            catch (Exception exc)
            {
                Utilities.WriteToDebugLog("DeleteTableRefAPS error.", exc);
                throw exc;
            }
            return retValue;
        }

        /// <summary>
        /// Turns a bonus type into numbered placeholders and binds them into the caller's
        /// dictionary. MI binds :FIELD1 to MIP and :FIELD2 to MIF and returns ':FIELD1, :FIELD2'.
        /// Any other type binds itself as :FIELD1, with null bound as an empty string.
        /// Dictionary.Add throws on a duplicate key, so the function can run only once per
        /// dictionary.
        /// </summary>
        private static string FieldList(string type, Dictionary<string, object> parameters)
        {
            string[] fields;
            if (type == "MI") fields = new string[] { "MIP", "MIF" };
            else if (type == "PI") fields = new string[] { "PIP", "PIF" };
            else fields = new string[] { type ?? string.Empty };
            List<string> names = new List<string>();
            for (int i = 0; i < fields.Length; i++)
            {
                string name = ":FIELD" + (i + 1);
                parameters.Add(name, fields[i]);
                names.Add(name);
            }
            return string.Join(", ", names.ToArray());
        }
    }
}
