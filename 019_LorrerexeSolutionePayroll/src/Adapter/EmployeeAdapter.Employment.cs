/*
 * Data-access methods on the employee adapter read and write an employee's address, employment,
 * leave and benefit scheme, termination and termination-interview records. Each one builds SQL
 * with named parameters prefixed by the connection's parameter syntax and hands it to the shared
 * DbConnect. Write methods pass a column dictionary, plus a condition dictionary for updates, to
 * the connection's statement builders. Read methods load their rows into a named table of
 * DbConn.dbDataSet, where the caller picks them up. Every instance method returns the connection's
 * success flag and copies DbConn.ErrMsg into ErrMsg when a call fails, so callers check the flag
 * and then read ErrMsg.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Web.UI.WebControls;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class EmployeeAdapter
    {
        /// <summary>
        /// Inserts one ADDRESSES row from param and, when IsEaddress is "T", a second row with the
        /// same columns plus STATUS "A" into E_ADDRESSES. The two inserts run one after the other
        /// on the same connection, so a failed second insert leaves the first row in place unless
        /// the caller's transaction is rolled back. Any IsEaddress value other than "T", null
        /// included, skips the second table.
        /// </summary>
        public bool InsertAddress(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param, string IsEaddress)
        {
            string sSQL = DbConn.PrepareInsertStatement("ADDRESSES", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            // On failure the method returns at once, so E_ADDRESSES is never written without its
            // ADDRESSES row.
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            if (IsEaddress == "T")
            {
                //Insert to E_ADDRESSES

                param.Add("STATUS", "A");

                // The statement and parameter dictionary are rebuilt from the enlarged param so
                // that STATUS is part of both. Dictionary.Add throws if the caller's dictionary
                // already holds a STATUS key, and the key stays in the caller's dictionary after
                // the call returns.
                sSQL = DbConn.PrepareInsertStatement("E_ADDRESSES", param);
                dParam = DbConn.GetParamDictionary(param);
                bool bESuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
                if (!bESuccess)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bESuccess;
                }
            }
            return BSuccess;
        }

        /// <summary>
        /// Updates ADDRESSES rows matching condition with the values in param; only the ADDRESSES
        /// table is touched by this overload.
        /// </summary>
        public bool UpdateAddress(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param, Dictionary<string, Object> condition)
        {
            string sSQL = DbConn.PrepareUpdateStatement("ADDRESSES", param, condition);
            // The parameter dictionary is built after PrepareUpdateStatement and is given
            // DbConn.ConditionText, so this order has to be kept.
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }
        /// <summary>
        /// Same update as the four-argument overload, then, when IsEaddress is "T", the same param
        /// and condition are applied to E_ADDRESSES, so both tables receive identical values for
        /// rows that match the same condition.
        /// </summary>
        public bool UpdateAddress(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param, Dictionary<string, Object> condition, string IsEaddress)
        {
            string sSQL = DbConn.PrepareUpdateStatement("ADDRESSES", param, condition);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }


            if (IsEaddress == "T")
            {
                //Update to E_ADDRESSES
                sSQL = DbConn.PrepareUpdateStatement("E_ADDRESSES", param, condition);
                // The dictionary is rebuilt after the second PrepareUpdateStatement so that it
                // goes with the E_ADDRESSES statement, not the earlier one.
                dParam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
                bool bESuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
                if (!bESuccess)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bESuccess;
                }
            }

            return BSuccess;
        }

        /// <summary>
        /// Deletes from ADDRESSES the rows picked by param, which serves as the delete condition.
        /// Unlike the insert and update, this method never touches E_ADDRESSES.
        /// </summary>
        public bool DeleteAddress(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param)
        {
            string sSQL = DbConn.PrepareDeleteStatement("ADDRESSES", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Loads every address of one type for one employee into sTableName, with the highest
        /// ADDRESSID first, so row 0 is the one with the largest id.
        /// </summary>
        public bool OpenTableAdd(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpNo, string sAddType)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            dParam.Add(DbConn.ParamSyntax + "ADDTYPE", sAddType);
            string SQL = "SELECT * FROM ADDRESSES WHERE  ADDRESSTYPE=" + DbConn.ParamSyntax + "ADDTYPE AND EMP_NO=" + DbConn.ParamSyntax + "EMP_NO ORDER BY ADDRESSID DESC";
            bool BSuccess = DbConn.OpenTable(SQL, bWithTrans, sTableName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Loads an employee's addresses of one type into sTableName with no ordering, so when more
        /// than one row matches, their order is left to the database.
        /// </summary>
        public bool getOneAddress(ref DbConnect DbConn, string sTableName, bool bWithTrans, string sAddtype, string sEmpID)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "ADDRESSTYPE", sAddtype);
            dParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpID);
            string SQL = "SELECT * FROM ADDRESSES WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO AND ADDRESSTYPE=" + DbConn.ParamSyntax + "ADDRESSTYPE";
            bool BSuccess = DbConn.OpenTable(SQL, bWithTrans, sTableName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Reads the PHONECODE of the country named by sCountry into sTableName. An unknown country
        /// gives an empty table and still a true result.
        /// </summary>
        public bool GetPhoneCode(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sCountry)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "COUNTRY", sCountry);
            string SQL = "SELECT PHONECODE FROM COUNTRIES WHERE COUNTRY =" + DbConn.ParamSyntax + "COUNTRY";
            bool BSuccess = DbConn.OpenTable(SQL, false, sTableName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Sets bHasRecord from the row count of a lookup into the fixed table tblTempHasAddress. A
        /// query failure returns false and leaves bHasRecord false.
        /// </summary>
        public bool HasAddress(ref DbConnect DbConn, string empno, string addresstype, ref bool bHasRecord)
        {
            bHasRecord = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "EMP_NO", empno);
            dParam.Add(DbConn.ParamSyntax + "ADDRESSTYPE", addresstype);
            string sSQL = "SELECT * FROM ADDRESSES WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO AND ADDRESSTYPE=" + DbConn.ParamSyntax + "ADDRESSTYPE";
            bool BSuccess = DbConn.OpenTable(sSQL, "tblTempHasAddress", dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            // Only exactly one matching row counts as having an address: zero rows give false, and
            // so do two or more. For example, two home addresses for one employee make bHasRecord
            // false.
            if ((BSuccess) && (DbConn.dbDataSet.Tables["tblTempHasAddress"] != null) && (DbConn.dbDataSet.Tables["tblTempHasAddress"].Rows.Count == 1))
            {
                bHasRecord = true;
            }
            else
            {
                bHasRecord = false;
            }
            return BSuccess;
        }

        /// <summary>
        /// Fills ddlParam with CODE/DESC pairs read from sTblName, optionally filtered on one or
        /// two columns and ordered by sOrderBy, and puts a blank first entry ahead of the data
        /// rows. Column and table names are joined into the SQL text as given; only the filter
        /// values travel as parameters.
        /// </summary>
        public static void FillDropDownList2(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText, string sColFilter, string sColFilterVal, string sColFilter2, string sColFilterVal2, string sOrderBy)
        {
            Dictionary<string, object> sParam = new Dictionary<string, object>();
            string sSQL = "select [" + sColVal + "]AS CODE, [" + sColText + "]AS [DESC] from " + sTblName;
            if (!string.IsNullOrEmpty(sColFilter))
            {
                // The filter column name also serves as the parameter name, for example filter
                // column STATUS becomes the parameter named STATUS after the syntax prefix.
                sSQL += " where " + sColFilter + "=" + DbConn.GetParamSyntax() + sColFilter;
                sParam.Add(DbConn.GetParamSyntax() + sColFilter, sColFilterVal);
            }
            if (!string.IsNullOrEmpty(sColFilter2))
            {
                // The second filter is joined with " and ", so it forms a valid clause only when
                // the first filter has already added " where ".
                sSQL += " and " + sColFilter2 + "=" + DbConn.GetParamSyntax() + sColFilter2;
                sParam.Add(DbConn.GetParamSyntax() + sColFilter2, sColFilterVal2);
            }
            if (!string.IsNullOrEmpty(sOrderBy))
                sSQL += " ORDER BY " + sOrderBy;

            bool bSuccess = DbConn.OpenTable(sSQL, "dtDropDownInfo", sParam);
            // On failure the list keeps its old items and nothing is reported, since this static
            // method has no ErrMsg to set.
            if (bSuccess)
            {
                ddlParam.Items.Clear();
                DataTable dbTable = new DataTable();
                dbTable = DbConn.dbDataSet.Tables["dtDropDownInfo"];
                DataRow dbRowAdd = dbTable.NewRow();
                // The empty row is inserted at index 0 of the loaded table itself, so its DBNull
                // cells turn into an empty-text, empty-value first item. The table held in
                // dbDataSet keeps this extra row afterwards.
                dbTable.Rows.InsertAt(dbRowAdd, 0);
                foreach (DataRow drTemp in dbTable.Rows)
                {
                    ddlParam.Items.Add(new ListItem(drTemp["DESC"].ToString().Trim(), drTemp["CODE"].ToString().Trim()));
                }
            }
        }

        /// <summary>
        /// Same query building as FillDropDownList2, but the list gets only the data rows, with no
        /// blank first entry.
        /// </summary>
        public static void FillDropDownList(DbConnect DbConn, DropDownList ddlParam, string sTblName, string sColVal, string sColText, string sColFilter, string sColFilterVal, string sColFilter2, string sColFilterVal2, string sOrderBy)
        {
            Dictionary<string, object> sParam = new Dictionary<string, object>();
            string sSQL = "select [" + sColVal + "]AS CODE, [" + sColText + "]AS [DESC] from " + sTblName;
            if (!string.IsNullOrEmpty(sColFilter))
            {
                sSQL += " where " + sColFilter + "=" + DbConn.GetParamSyntax() + sColFilter;
                sParam.Add(DbConn.GetParamSyntax() + sColFilter, sColFilterVal);
            }
            if (!string.IsNullOrEmpty(sColFilter2))
            {
                sSQL += " and " + sColFilter2 + "=" + DbConn.GetParamSyntax() + sColFilter2;
                sParam.Add(DbConn.GetParamSyntax() + sColFilter2, sColFilterVal2);
            }
            if (!string.IsNullOrEmpty(sOrderBy))
                sSQL += " ORDER BY " + sOrderBy;

            bool bSuccess = DbConn.OpenTable(sSQL, "dtDropDownInfo", sParam);
            if (bSuccess)
            {
                ddlParam.Items.Clear();
                // Text and value are trimmed, so fixed-width codes such as "A  " are stored as
                // "A".
                foreach (DataRow drTemp in DbConn.dbDataSet.Tables["dtDropDownInfo"].Rows)
                {
                    ddlParam.Items.Add(new ListItem(drTemp["DESC"].ToString().Trim(), drTemp["CODE"].ToString().Trim()));
                }
            }
        }

        /// <summary>
        /// Loads number, name, hire date and termination date for every EMPLOYEE row into
        /// sTableName, with no filter and no ordering.
        /// </summary>
        public bool OpenTableEmpCodeName(ref DbConnect DbConn, string sTableName)
        {
            string SQL = "SELECT EMP_NO,EMP_NAME,HIRED_DATE,TERMINATION_DATE FROM EMPLOYEE";
            bool BSuccess = DbConn.OpenTable(SQL, sTableName);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Inserts one EMPLOYMT row built from the column/value pairs in param.
        /// </summary>
        public bool InsertEmployment(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param)
        {
            string sSQL = DbConn.PrepareInsertStatement("EMPLOYMT", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Updates EMPLOYMT rows matching condition; the parameter dictionary merges the set values
        /// with the condition values.
        /// </summary>
        public bool UpdateEmployment(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param, Dictionary<string, Object> condition)
        {
            string sSQL = DbConn.PrepareUpdateStatement("EMPLOYMT", param, condition);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Deletes EMPLOYMT rows picked by param, which serves as the delete condition.
        /// </summary>
        public bool DeleteEmployment(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param)
        {
            string sSQL = DbConn.PrepareDeleteStatement("EMPLOYMT", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Loads an employee's employment history joined to the EMPLOYEE row, newest first. Rows
        /// are ordered by EFFECTIVE_DATE descending, with ties broken by the higher ID, so for two
        /// rows that take effect on the same date with ids 7 and 9, id 9 comes first and row 0 is
        /// the current record. An employee without an EMPLOYEE row gives no rows because of the
        /// inner join.
        /// </summary>
        public bool GetAllEmployment(ref DbConnect DbConn, string sTableName, string sEmpNO)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNO);
            string SQL = "SELECT e.IC_CHECK_NO, e.HIRED_DATE, et.EMPLOYMENT_STATUS, et.FCURR_CODE,e.RETIRE_AGE_DATE,";
            SQL += " e.NOTICE_PRD, et.PROBATION_PRD, et.NS_SERVICE,et.CONFIRM_ON_DATE, et.CONFIRM_DUE_DATE,";
            SQL += " et.ID, et.SUBTOCCP, et.JOBLEVEL, et.SERVICE_GRADE, et.UNIT, et.CURR_CODE, et.TENURE_SERV,";
            SQL += " et.EXPIRY_DATE, et.REAPPOINT_DATE, et.REEMPLOY_DATE, et.FESTIVAL_ADVANCE, et.RESTRAINT,";
            SQL += " et.NSS_STATUS, et.EMP_NO,et.EMPLOYMENT_STATUS, et.EFFECTIVE_DATE,  et.DEMERIT_INDICATOR FROM dbo.EMPLOYMT AS et INNER JOIN dbo.EMPLOYEE AS e ON e.EMP_NO = et.EMP_NO";
            SQL += " WHERE et.EMP_NO =" + DbConn.ParamSyntax + "EMP_NO ORDER BY  EFFECTIVE_DATE DESC, ID DESC";
            bool BSuccess = DbConn.OpenTable(SQL, sTableName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Loads the one employment record with the given ID, together with the employee's hire,
        /// retirement and notice fields from EMPLOYEE.
        /// </summary>
        public bool GetEmploymentByID(ref DbConnect DbConn, string sTbleName, int ID)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "ID", ID);
            string SQL = "SELECT et.IC_CHECK_NO, e.HIRED_DATE,e.RETIRE_AGE,et.EMPLOYMENT_STATUS, et.FCURR_CODE,e.RETIRE_AGE_DATE,";
            SQL += " e.NOTICE_PRD, e.NOTICE_BY, et.PROBATION_PRD, et.NS_SERVICE,et.CONFIRM_ON_DATE, et.CONFIRM_DUE_DATE,";
            SQL += " et.ID, et.SUBTOCCP,et.EFFECTIVE_DATE, et.JOBLEVEL, et.SERVICE_GRADE, et.UNIT, et.CURR_CODE, et.TENURE_SERV,";
            SQL += " et.EXPIRY_DATE, et.REAPPOINT_DATE, et.REEMPLOY_DATE, et.FESTIVAL_ADVANCE, et.RESTRAINT,";
            SQL += " et.NSS_STATUS, et.EMP_NO, et.EMPLOYMENT_STATUS,  et.DEMERIT_INDICATOR FROM dbo.EMPLOYMT AS et INNER JOIN dbo.EMPLOYEE AS e ON e.EMP_NO = et.EMP_NO";
            SQL += " WHERE et.ID =" + DbConn.ParamSyntax + "ID";
            bool BSuccess = DbConn.OpenTable(SQL, sTbleName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Returns the PROBATION_PRD set up in PAYPARA1 for the profile linked to a company and
        /// country pair, trimmed. It gives an empty string when no row matches, and only the first
        /// row is read if several match.
        /// </summary>
        public string GetSystemSettingByCmpanyCode(ref DbConnect DbConn, bool bWithTrans, string companycode, string country)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "COMPANYCODE", companycode);
            dParam.Add(DbConn.ParamSyntax + "COUNTRY", country);
            string SQL = "SELECT p.PROBATION_PRD FROM dbo.PAYPARA1 AS p INNER JOIN dbo.Companies_Countries AS cc ON p.PROFILECODE = cc.PROFILECODE";
            SQL += " WHERE cc.COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE AND cc.Country = " + DbConn.ParamSyntax + "COUNTRY";
            bool BSuccess = DbConn.OpenTable(SQL, bWithTrans, "TEMPEMP", dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["TEMPEMP"].Rows.Count > 0)
            {
                DataRow dtRow = DbConn.dbDataSet.Tables["TEMPEMP"].Rows[0];
                return dtRow[0].ToString().Trim();
            }
            else
                return "";
        }

        /// <summary>
        /// Inserts one LEV_BEF_SCHEME row built from param.
        /// </summary>
        public bool InsertLeaveBenefit(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param)
        {
            string sSQL = DbConn.PrepareInsertStatement("LEV_BEF_SCHEME", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, true, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Updates LEV_BEF_SCHEME rows matching condition with the values in param.
        /// </summary>
        public bool UpdateLeaveBenefit(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param, Dictionary<string, Object> condition)
        {
            string sSQL = DbConn.PrepareUpdateStatement("LEV_BEF_SCHEME", param, condition);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, true, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Deletes LEV_BEF_SCHEME rows picked by param, which serves as the delete condition.
        /// </summary>
        public bool DeleteLeaveBenefit(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param)
        {
            string sSQL = DbConn.PrepareDeleteStatement("LEV_BEF_SCHEME", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, false, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }


        /// <summary>
        /// Loads an employee's leave and benefit scheme rows of one TYPE, highest ID first, each
        /// with the employee's STATE from EMPLOYMT. A 1900-01-01 effective date is returned as NULL
        /// through the CASE expressions, so unset dates show as empty. The left join yields one row
        /// per EMPLOYMT record, and the GROUP BY folds those back together. For example, three
        /// employment rows with the same STATE give one row per scheme, while two different STATE
        /// values give two.
        /// </summary>
        public bool GetAllLeaveBenefit(ref DbConnect DbConn, string sTableName, string sEmpNO, string sType)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNO);
            dParam.Add(DbConn.ParamSyntax + "TYPE", sType);
            string SQL = "SELECT LEV_BEF_SCHEME.ID, LEV_BEF_SCHEME.EMP_NO,[TYPE],LEAVE_SCHEME,BENEFIT_SCHEME,E.[STATE],  CASE WHEN LV_EFF_DATE <> '1900-01-01' THEN LV_EFF_DATE END AS LV_EFF_DATE, CASE WHEN BF_EFF_DATE <> '1900-01-01' THEN BF_EFF_DATE END AS BF_EFF_DATE, OLD_LV_SCHEME,OLD_BF_SCHEME FROM LEV_BEF_SCHEME LEFT JOIN EMPLOYMT E ON LEV_BEF_SCHEME.EMP_NO = E.EMP_NO WHERE LEV_BEF_SCHEME.EMP_NO= " + DbConn.ParamSyntax + "EMP_NO AND TYPE=" + DbConn.ParamSyntax + "TYPE GROUP BY  LEV_BEF_SCHEME.EMP_NO, LEV_BEF_SCHEME.ID, LEV_BEF_SCHEME.EMP_NO,[TYPE],LEAVE_SCHEME,BENEFIT_SCHEME,E.[STATE], LV_EFF_DATE,BF_EFF_DATE ,OLD_LV_SCHEME,OLD_BF_SCHEME ORDER BY ID DESC";
            bool BSuccess = DbConn.OpenTable(SQL, sTableName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Loads one LEV_BEF_SCHEME row by ID with the employee's SHIFT_WORKER and STATE. When the
        /// session country is "SINGAPORE", PR_LEVEL from EMPMISC is added as well, so the columns
        /// in the result depend on session state. The left joins keep the scheme row even when no
        /// employment or misc row exists.
        /// </summary>
        public bool GetLeaveBenefitByID(ref DbConnect DbConn, string sTbleName, int ID)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "ID", ID);
            string SQL = "SELECT LV.*,E.SHIFT_WORKER,E.[STATE]" + (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "SINGAPORE" ? "\r\n ,M.PR_LEVEL " : "") + "\r\n FROM LEV_BEF_SCHEME LV LEFT JOIN EMPLOYMT E ON LV.EMP_NO = E.EMP_NO \r\n LEFT JOIN EMPMISC M ON LV.EMP_NO = M.EMP_NO WHERE LV.ID= " + DbConn.ParamSyntax + "ID";
            bool BSuccess = DbConn.OpenTable(SQL, sTbleName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Loads one summary row for an employee: retirement, career and salary scale from the
        /// EMP_PROS row with the highest CAREERID, and category, department, occupation and section
        /// descriptions looked up in CODE by category key. The inner joins mean an employee with no
        /// EMP_PROS row, or with a company missing from COMPANIES, gives no row.
        /// </summary>
        public bool GetEmployeeRecordByEmpNo(ref DbConnect DbConn, string sTbleName, string sEmpID)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add("EMP_NO", sEmpID);
            string SQL = "SELECT TOP 1 E.EMP_NO,E.RETIRE_AGE,EP.CAREERID,EP.SALARY_SCALE,E.LAST_PAYMENT_DATE,e.TERMINATION_DATE,e.[AGE ],e.RETIRE_AGE_DATE,";
            SQL += "(SELECT DISTINCT [DESC] FROM CODE C WHERE C.CODE = E.CATEGORY_CODE AND C.CATEGORY='CAT') AS CATEGORY,";
            SQL += "(SELECT DISTINCT [DESC] FROM CODE C WHERE C.CODE = E.DEPARTMENT_CODE AND C.CATEGORY='DEP') AS DEPARTMENT,";
            SQL += "(SELECT DISTINCT [DESC] FROM CODE C WHERE C.CODE = E.OCCUPATION_CODE AND C.CATEGORY='OCU') AS OCUPATION,";
            SQL += "(SELECT DISTINCT [DESC] FROM CODE C WHERE C.CODE = E.SECTION_CODE AND C.CATEGORY='SEC') AS SECTION,";
            SQL += " HIRED_DATE,NOTICE_PRD,NOTICE_BY,DOB,CONFIRM_ON_DATE,TERMINATION_STATUS";
            SQL += " FROM EMPLOYEE E INNER JOIN EMP_PROS EP ON EP.EMP_NO=E.EMP_NO INNER JOIN COMPANIES C ON EP.COMPANYCODE = C.COMPANYCODE";
            SQL += " WHERE E.EMP_NO= " + DbConn.ParamSyntax + "EMP_NO ORDER BY EP.CAREERID DESC";
            bool BSuccess = DbConn.OpenTable(SQL, sTbleName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Sets bHasCompanyCode to true when at least one EMP_PROS row for the employee names a
        /// company that exists in COMPANIES. The inner join drops rows whose code has no company,
        /// so a row with an unknown code counts as none. A query failure returns false and leaves
        /// the flag false.
        /// </summary>
        public bool CheckCompanyCode(ref DbConnect DbConn, string sEmpNo, ref bool bHasCompanyCode)
        {
            bool BSuccess = false;
            DataTable dtTemp = new DataTable();
            bHasCompanyCode = false;// TRUE:HAS_COMPANYCODE: FALSE: INVALID_COMPANYCODE
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            // TOP 1 with this ordering picks the latest pay-effective career row, though only
            // whether any row exists is used here.
            string SQL = " SELECT TOP 1 EP.COMPANYCODE FROM EMP_PROS EP INNER JOIN COMPANIES C ON EP.COMPANYCODE = C.COMPANYCODE WHERE EP.EMP_NO= " + DbConn.ParamSyntax + "EMP_NO ORDER BY EP.PAY_EFFECTIVE_DATE DESC, EP.CAREERID DESC";
            BSuccess = DbConn.OpenTable(SQL, "tblTempCompanyCode", dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            dtTemp = DbConn.dbDataSet.Tables["tblTempCompanyCode"];
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                bHasCompanyCode = true;
            }

            return BSuccess;
        }

        /// <summary>
        /// Inserts one TERMINATION row built from param.
        /// </summary>
        public bool InsertTermination(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param)
        {
            string sSQL = DbConn.PrepareInsertStatement("TERMINATION", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Updates TERMINATION rows matching condition with the values in param.
        /// </summary>
        public bool UpdateTermination(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param, Dictionary<string, Object> condition)
        {
            string sSQL = DbConn.PrepareUpdateStatement("TERMINATION", param, condition);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Deletes TERMINATION rows picked by param, which serves as the delete condition.
        /// </summary>
        public bool DeleteTermination(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param)
        {
            string sSQL = DbConn.PrepareDeleteStatement("TERMINATION", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Loads all termination records of an employee, highest ID first, into sTableName.
        /// </summary>
        public bool GetAllTermination(ref DbConnect DbConn, string sTableName, string sEmpNO)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNO);
            string SQL = "SELECT * FROM TERMINATION WHERE EMP_NO= " + DbConn.ParamSyntax + "EMP_NO ORDER BY ID DESC";
            bool BSuccess = DbConn.OpenTable(SQL, true, sTableName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Loads the single termination record with the given ID; a missing ID gives an empty table
        /// and a true result.
        /// </summary>
        public bool GetTerminationByID(ref DbConnect DbConn, string sTbleName, int ID)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "ID", ID);
            string SQL = "SELECT * FROM TERMINATION WHERE ID= " + DbConn.ParamSyntax + "ID";
            bool BSuccess = DbConn.OpenTable(SQL, true, sTbleName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Inserts one INTERVIEW_TERMINATE row built from param.
        /// </summary>
        public bool InsertInterview(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param)
        {
            string sSQL = DbConn.PrepareInsertStatement("INTERVIEW_TERMINATE", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, true, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Updates INTERVIEW_TERMINATE rows matching condition with the values in param.
        /// </summary>
        public bool UpdateInterview(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param, Dictionary<string, Object> condition)
        {
            string sSQL = DbConn.PrepareUpdateStatement("INTERVIEW_TERMINATE", param, condition);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, true, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Deletes INTERVIEW_TERMINATE rows picked by param, which serves as the delete condition.
        /// </summary>
        public bool DeleteInterview(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, Object> param)
        {
            string sSQL = DbConn.PrepareDeleteStatement("INTERVIEW_TERMINATE", param);
            Dictionary<string, object> dParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool BSuccess = DbConn.ExecuteNonQuery(sSQL, false, dParam);
            if (!BSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return BSuccess;
            }
            return BSuccess;
        }

        /// <summary>
        /// Loads all termination-interview records of an employee, highest ID first.
        /// </summary>
        public bool GetAllInterview(ref DbConnect DbConn, string sTableName, string sEmpNO)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNO);
            string SQL = "SELECT * FROM INTERVIEW_TERMINATE WHERE EMP_NO= " + DbConn.ParamSyntax + "EMP_NO ORDER BY ID DESC";
            bool BSuccess = DbConn.OpenTable(SQL, sTableName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

        /// <summary>
        /// Loads the single termination-interview record with the given ID; a missing ID gives an
        /// empty table and a true result.
        /// </summary>
        public bool GetInterivewByID(ref DbConnect DbConn, string sTbleName, int ID)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DbConn.ParamSyntax + "ID", ID);
            string SQL = "SELECT * FROM INTERVIEW_TERMINATE WHERE ID= " + DbConn.ParamSyntax + "ID";
            bool BSuccess = DbConn.OpenTable(SQL, sTbleName, dParam);
            if (!BSuccess)
                ErrMsg = DbConn.ErrMsg;
            return BSuccess;
        }

    }
}
