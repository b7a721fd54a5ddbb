/*
 * Builds the tables an IR8S report needs and leaves them in the shared DbConn.dbDataSet under
 * fixed names: dtCPF_CPF, dt_IR8S_MAIN, dt_CPF, dt_Refund, dt_Param and, for e-submission,
 * dt_additional_rec. GetIR8SParameter first sorts employees into two groups. One group has IR8S
 * rows in the period range. The other has nonzero voluntary or variance amounts from
 * PayrollIRAdapter.GenerateIRAS but no IR8S rows. Each group is kept as a quote-separated list for
 * SQL IN clauses and a comma list for the stored procedure, and these lists drive every later
 * query. GetPeriodString and GetPeriodStringSP build twelve-month period lists. GetResidentValue
 * computes furniture and residence values from IRDX8A rows and writes them back through
 * UpdateResidentValue. The shared fields sSQL, bResult and sErrMsg hold the current query, the
 * last outcome and the error text; a failing step sets sErrMsg and returns false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.BO;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Returns false with sErrMsg set as soon as a query, the stored procedure or GenerateIRAS
        /// fails; tables loaded before that point stay in DbConn.dbDataSet.
        /// </summary>
        public bool GetIR8SParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Without8S and EmpWith8S collect employee codes joined by "','" so they fit inside IN
            // ('...'). Without8SNotIn and TotalEmpWX8S hold the same codes joined by "," for the
            // stored procedure.
            string Without8S = string.Empty;
            string Without8SNotIn = string.Empty;
            DataTable dt_IR8S_EmpNo = new DataTable();
            string EmpWith8S = string.Empty;
            string TotalEmpWX8S = string.Empty;


            // One parameter set serves every OpenTable call below, keyed with DbConn.ParamSyntax
            // so the names match the placeholders in the SQL. Null item fields become empty
            // strings. PERIODS for year "2023" is "202301,202302,...,202312".
            Dictionary<string, object> sqlParam = new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" }, { DbConn.ParamSyntax + "BATCH", item.sBatchIndicator ?? "" },
                { DbConn.ParamSyntax + "FROMPERIOD", item.sFromPeriod ?? "" }, { DbConn.ParamSyntax + "TOPERIOD", item.sToPeriod ?? "" }, { DbConn.ParamSyntax + "COMPANY", item.sCompanyCode ?? "" },
                { DbConn.ParamSyntax + "RCB", item.sRCBNo ?? "" }, { DbConn.ParamSyntax + "PERIODS", GetPeriodString(item.sYear) } };
            // The employee list is wrapped in a single pair of quotes, so several codes must
            // already be separated by "','", the same form in which EmpWith8S and Without8S are
            // built.
            sSQL = " SELECT DISTINCT EMPCODE FROM IR8S,EMPLOYEE WHERE EMPCODE IN ('" + EscapeSqlValueList(item.sEmployeeList) + "') AND IR8S.EMPCODE = EMPLOYEE.EMP_NO AND PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD";
            // OpenTable stores the result in DbConn.dbDataSet under the given name, which is read
            // back on the next lines.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR8S_EmpNo", sqlParam);


            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            dt_IR8S_EmpNo = DbConn.dbDataSet.Tables["dt_IR8S_EmpNo"];

            if (dt_IR8S_EmpNo != null && dt_IR8S_EmpNo.Rows.Count > 0)
            {
                for (int k = 0; k < dt_IR8S_EmpNo.Rows.Count; k++)
                {
                    // Each code gets a trailing separator that is cut off afterwards. Codes A1 and
                    // B2 give EmpWith8S "A1','B2','", which becomes "A1','B2" after dropping three
                    // characters. TotalEmpWX8S goes from "A1,B2," to "A1,B2".
                    EmpWith8S = EmpWith8S + dt_IR8S_EmpNo.Rows[k]["EMPCODE"].ToString().Trim() + "','";
                    TotalEmpWX8S = TotalEmpWX8S + dt_IR8S_EmpNo.Rows[k]["EMPCODE"].ToString().Trim() + ",";
                }
                if (TotalEmpWX8S != string.Empty)
                    TotalEmpWX8S = TotalEmpWX8S.Substring(0, TotalEmpWX8S.Length - 1);
                if (EmpWith8S != string.Empty)
                    EmpWith8S = EmpWith8S.Substring(0, EmpWith8S.Length - 3);
            }

            // These four amounts are reused by the second pass over dt_IR8S_MAIN further down.
            double dEE = 0;
            double dER = 0;
            double dIREE = 0;
            double dIRER = 0;

            DataTable dtCPF = new DataTable();


            try
            {
                List<DataRow> ListDtRow = new List<DataRow>();
                PayrollIRAdapter Report = new PayrollIRAdapter();
                // The returned table is expected to carry EMP_NO, CPFEE, VOLEMPEE, VOLEMPER,
                // VARIANCE_EE and VARIANCE_ER, as read below. Any exception it throws is caught by
                // the handler at the end of this block.
                dtCPF = Report.GenerateIRAS
                    (true, item.sCountryName, item.sEmployeeList, "", item.sYear, "", item.sCycle, false, item.sRCBNo);

                foreach (DataRow drRow in dtCPF.Rows)
                {
                    if (item.CASUAL_EE_BORN_BY_ER)
                    {
                        drRow["VOLEMPER"] = drRow["CPFEE"];
                    }
                    if (drRow["VOLEMPEE"].ToString().Trim() == string.Empty)
                        drRow["VOLEMPEE"] = 0;
                    if (drRow["VOLEMPER"].ToString().Trim() == string.Empty)
                        drRow["VOLEMPER"] = 0;

                    dEE = Convert.ToDouble(drRow["VOLEMPEE"]);
                    dER = Convert.ToDouble(drRow["VOLEMPER"]);

                    // Only positive amounts are rewritten as formatted text, for example 1234.5
                    // becomes "1,234.50" in a culture using comma grouping. Zero and negative
                    // values stay numeric.
                    if (dEE > 0)
                        drRow["VOLEMPEE"] = string.Format("{0:n2}", dEE);
                    if (dER > 0)
                        drRow["VOLEMPER"] = string.Format("{0:n2}", dER);

                    if (drRow["VARIANCE_EE"].ToString().Trim() == string.Empty)
                        drRow["VARIANCE_EE"] = 0;
                    if (drRow["VARIANCE_ER"].ToString().Trim() == string.Empty)
                        drRow["VARIANCE_ER"] = 0;

                    dIREE = Convert.ToDouble(drRow["VARIANCE_EE"]);
                    dIRER = Convert.ToDouble(drRow["VARIANCE_ER"]);


                    // Rows whose four amounts are all zero are only collected here and removed
                    // after the loop, because removing rows while enumerating dtCPF.Rows would
                    // break the foreach.
                    if (dER == 0 && dEE == 0 && dIREE == 0 && dIRER == 0)
                    {
                        ListDtRow.Add(drRow);
                    }
                    else
                    {

                        // If no employee has IR8S rows, dr stays null and this row's employee is
                        // treated as having no IR8S data.
                        DataRow[] dr = null;
                        if (dt_IR8S_EmpNo != null && dt_IR8S_EmpNo.Rows.Count > 0)
                        {
                            for (int k = 0; k < dt_IR8S_EmpNo.Rows.Count; k++)
                            {
                                dr = dt_IR8S_EmpNo.Select("EMPCODE='" + EscapeSqlValue(drRow["EMP_NO"].ToString().Trim()) + "'");

                                if (dr != null && dr.Length > 0)
                                    break;
                            }
                        }
                        // An employee with nonzero amounts but no IR8S row in the range joins the
                        // without-IR8S lists. If dtCPF holds several such rows for one EMP_NO, the
                        // code is appended once per row.
                        if (dr == null || dr.Length == 0)
                        {
                            Without8S = Without8S + drRow["EMP_NO"].ToString().Trim() + "','";
                            Without8SNotIn = Without8SNotIn + drRow["EMP_NO"].ToString().Trim() + ",";

                        }
                    }
                }

                if (ListDtRow.Count > 0)
                {
                    foreach (DataRow dr1 in ListDtRow)
                    {
                        dtCPF.Rows.Remove(dr1);
                    }
                    // AcceptChanges commits the removals so the deleted rows no longer appear in
                    // later Select calls.
                    dtCPF.AcceptChanges();
                }

                if (Without8S != string.Empty)
                    Without8S = Without8S.Substring(0, Without8S.Length - 3);
                if (Without8SNotIn != string.Empty)
                    Without8SNotIn = Without8SNotIn.Substring(0, Without8SNotIn.Length - 1);

                // The filtered table joins the shared data set as dtCPF_CPF. Adding it throws if a
                // table of that name is already there, and the catch below turns that into a false
                // result.
                dtCPF.TableName = "dtCPF_CPF";
                DbConn.dbDataSet.Tables.Add(dtCPF);
            }
            catch (Exception ex)
            {
                // ex.ToString() keeps the exception type and stack trace in sErrMsg, not just the
                // message.
                sErrMsg = ex.ToString();
                return false;
            }


            // Joins both groups into one IN list. EmpWith8S "A1" and Without8S "C3" give
            // "A1','C3"; when only one group is non-empty, that group is used alone.
            string Empfinal = EmpWith8S;

            if (EmpWith8S != string.Empty && Without8S != string.Empty)
                Empfinal = EmpWith8S + "','" + Without8S;
            else if (Without8S != string.Empty)
                Empfinal = Without8S;






            // With no employee in either group, this returns true before dt_IR8S_MAIN, dt_CPF,
            // dt_Refund and dt_Param are loaded, so callers cannot assume those tables exist.
            if (Empfinal == string.Empty)
                return true;
            // HIRED_DATE is kept only if the hire year equals the YEAR parameter. TERMINATION_DATE
            // is kept only if it falls before item.iIrasYear, which is spliced in as a number. IC
            // is NRIC when NEW_IC starts with S or T, otherwise FIN. In the IRDX8A lookups, both
            // REC_ID and BATCH_IND are compared with the BATCH parameter, and PR_STATUS becomes ''
            // when no row matches.
            sSQL = "\r\n SELECT EMP_NO,NEW_IC,PASSPORT_NO,EMPLOYER_CPF_REF,EMP_NAME,DOB,PR_APPROVE_DATE,FUND_LEVY,\r\n    CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))=" + DbConn.ParamSyntax + "YEAR THEN HIRED_DATE ELSE NULL END HIRED_DATE,\r\n    CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))<" + item.iIrasYear + " THEN TERMINATION_DATE ELSE NULL END TERMINATION_DATE,\r\n    CASE\r\n        WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'\r\n        WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'\r\n        ELSE 'FIN' END IC,\r\n " +
           "ISNULL((SELECT ISNULL(PR_CONT_STATUS,'')  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR  AND EMPCODE =  EMPLOYEE.EMP_NO  \r\n " +
           "AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH),'') PR_STATUS,";
            // E-submission adds nationality, gender, pass and occupation columns. SPR and PR
            // national codes are turned into 'SPR - ' plus the citizen code before the IR8ACODE
            // lookup. Occupation comes from EMPSERV at period YEAR + '12'. Each scalar subquery
            // raises a SQL error if it matches more than one row.
            if (item.IsESubmission)
            {
                sSQL = sSQL + "\r\n (SELECT CODE FROM IR8ACODE WHERE \r\n" +
              " IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
              " WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
              " ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE,\r\n" +
          "SEX GENDER,EMP_PASS_AC_NO,\r\n" +
          "(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = " + DbConn.ParamSyntax + "YEAR + '12')= CODE.CODE)OCCUPATION,";
            }
            // ID_TYPE is read below: a value of "T" decides that variance amounts are not added to
            // the voluntary amounts.
            sSQL = sSQL + "\r\n (SELECT DISTINCT RENOUNCEMENT_SPR FROM IRDX8A WHERE EMPCODE = EMPLOYEE.EMP_NO AND [YEAR]=" + DbConn.ParamSyntax + "YEAR AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH)RENOUNCEMENT_SPR, \r\n " +
              "(SELECT DISTINCT ID_TYPE FROM IRDX8A WHERE EMPCODE = EMPLOYEE.EMP_NO AND [YEAR]=" + DbConn.ParamSyntax + "YEAR AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH)ID_TYPE \r\n " +
                  ",RTRIM(EMPLOYEE.E_PASS) E_PASS \r\n " +
              "FROM EMPLOYEE\r\n " +
              "WHERE EMPLOYEE.EMP_NO IN ('" + EscapeSqlValueList(Empfinal) + "')";


            bResult = DbConn.OpenTable(sSQL, true, "dt_IR8S_MAIN", sqlParam);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // dtCPF is the same object now registered as dtCPF_CPF, so every change made here
            // shows in that table.
            for (int i = 0; i < DbConn.dbDataSet.Tables["dt_IR8S_MAIN"].Rows.Count; i++)
            {
                DataRow dr8A = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"].Rows[i];

                DataRow[] dr = dtCPF.Select("EMP_NO='" + EscapeSqlValue(dr8A["EMP_NO"].ToString()) + "'");

                // Employees in the list with no remaining contribution row get a placeholder row
                // with zero voluntary amounts. This covers rows removed as all-zero and employees
                // that GenerateIRAS did not return.
                if (dr == null || dr.Length == 0)
                {
                    DataRow drNew = dtCPF.NewRow();
                    drNew["VOLEMPEE"] = 0;
                    drNew["VOLEMPER"] = 0;
                    drNew["EMP_NO"] = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"].Rows[i]["EMP_NO"];
                    dtCPF.Rows.Add(drNew);

                }
                else
                {
                    if (dr[0]["VARIANCE_EE"].ToString().Trim() == string.Empty)
                        dr[0]["VARIANCE_EE"] = 0;
                    if (dr[0]["VARIANCE_ER"].ToString().Trim() == string.Empty)
                        dr[0]["VARIANCE_ER"] = 0;
                    if (dr[0]["VOLEMPEE"].ToString().Trim() == string.Empty)
                        dr[0]["VOLEMPEE"] = 0;
                    if (dr[0]["VOLEMPER"].ToString().Trim() == string.Empty)
                        dr[0]["VOLEMPER"] = 0;

                    dEE = Convert.ToDouble(dr[0]["VOLEMPEE"]);
                    dER = Convert.ToDouble(dr[0]["VOLEMPER"]);
                    dIREE = Convert.ToDouble(dr[0]["VARIANCE_EE"]);
                    dIRER = Convert.ToDouble(dr[0]["VARIANCE_ER"]);


                    // Unless ID_TYPE is "T", the variance is added to each voluntary amount.
                    // VOLEMPEE 100 with VARIANCE_EE 20 gives 120 for ID_TYPE "F", but stays 100
                    // for "T".
                    dr[0]["VOLEMPEE"] = (dr8A["ID_TYPE"].ToString().Trim() == "T") ? dEE : dEE + dIREE;
                    dr[0]["VOLEMPER"] = (dr8A["ID_TYPE"].ToString().Trim() == "T") ? dER : dER + dIRER;

                    dEE = Convert.ToDouble(dr[0]["VOLEMPEE"]);
                    dER = Convert.ToDouble(dr[0]["VOLEMPER"]);



                    if (dEE > 0)
                        dr[0]["VOLEMPEE"] = string.Format("{0:n2}", dEE);
                    if (dER > 0)
                        dr[0]["VOLEMPER"] = string.Format("{0:n2}", dER);


                    // Variances are formatted only when positive; zero and negative ones stay
                    // numeric.
                    if (dIREE > 0)
                        dr[0]["VARIANCE_EE"] = string.Format("{0:n2}", dIREE);
                    if (dIRER > 0)
                        dr[0]["VARIANCE_ER"] = string.Format("{0:n2}", dIRER);

                }




                // Outside e-submission, a PR approval date more than three years before iIrasYear
                // is cleared in dt_IR8S_MAIN only. With iIrasYear 2024, an approval in 2020 is
                // cleared (2020 < 2021), while one in 2021 is kept.
                if (!item.IsESubmission)
                {
                    if (dr8A["PR_APPROVE_DATE"].ToString() != string.Empty)
                    {
                        if (Convert.ToDateTime(dr8A["PR_APPROVE_DATE"]).Year < item.iIrasYear - 3)
                        {
                            dr8A["PR_APPROVE_DATE"] = DBNull.Value;
                        }
                    }
                }

            }

            // The stored procedure gets comma lists, not quote lists: the without-IR8S employees,
            // the with-IR8S employees and the twelve periods. Its result is stored as dt_CPF. The
            // parameter names use a literal "@" rather than DbConn.ParamSyntax. The encrypted
            // variant is chosen when EPayrollSession.IsEncrypt is "T".
            if (Without8S != string.Empty)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("@EMPLOYEE_LIST", Without8SNotIn);
                param.Add("@EMPLOYEE_NLIST", TotalEmpWX8S);
                param.Add("@PERIOD_LIST", GetPeriodString(item.sYear));

                if (EPayrollSession.IsEncrypt == "T")
                    bResult = DbConn.ExecuteStoredProcedure("SP_CREATE_IR8_EMP_ENCRYPT", "dt_CPF", param);
                else
                    bResult = DbConn.ExecuteStoredProcedure("SP_CREATE_IR8_EMP", "dt_CPF", param);

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                DataTable dtcpf1 = DbConn.dbDataSet.Tables["dt_CPF"];
            }

            // This query runs only for employees with IR8S rows. Monthly sums per employee come
            // from the inner query, and the RIGHT JOIN to SPLIT over the period list keeps all
            // twelve months. A month with no data gets a null EMP_CODE and zero amounts. PERIODT
            // takes characters 5 and 6 of the period, so "202303" yields "MAR". Query.Decrypt
            // wraps each column according to IsEncrypt. ABS is applied to EECPF, CPFAER and CPFAEE
            // only.
            if (!(string.IsNullOrEmpty(EmpWith8S)))
            {
                sSQL = "SELECT TB1.EMPCODE EMP_CODE,TB1.PERIOD PERIODN, 'PERIODT'  = CASE\r\n" +
                " WHEN SUBSTRING(S.VAL,5,2)='01' THEN 'JAN'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='02' THEN 'FEB'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='03' THEN 'MAR'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='04' THEN 'APR'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='05' THEN 'MAY'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='06' THEN 'JUN'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='07' THEN 'JUL'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='08' THEN 'AUG'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='09' THEN 'SEP'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='10' THEN 'OCT'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='11' THEN 'NOV'\r\n" +
                 " WHEN SUBSTRING(S.VAL,5,2)='12' THEN 'DEC' END,\r\n" +
                 " ISNULL(TB1.CPFOWAGE,0)CPFOWAGE,ISNULL(TB1.ERCPF,0)ERCPF,\r\n" +
                 " ISNULL(TB1.EECPF,0)EECPF,ISNULL(TB1.CPFAWAGE,0)CPFAWAGE,\r\n" +
                 " ISNULL(TB1.CPFAER,0)CPFAER,ISNULL(TB1.CPFAEE,0)CPFAEE FROM \r\n" +
                 " (SELECT IR8S.PERIOD,IR8S.EMPCODE,\r\n" +
                 " COALESCE((SUM(" + Query.Decrypt("IR8S.CPFOWWAGE", EPayrollSession.IsEncrypt) + " )),0)CPFOWAGE,\r\n" +
                 " COALESCE((SUM(" + Query.Decrypt("IR8S.OWCPFEMPER", EPayrollSession.IsEncrypt) + " )),0)ERCPF,\r\n" +
                 " ABS(COALESCE((SUM(" + Query.Decrypt("IR8S.OWCPFEMPEE", EPayrollSession.IsEncrypt) + " )),0))EECPF,\r\n" +
                 " COALESCE((SUM(" + Query.Decrypt("IR8S.CPFAWWAGE", EPayrollSession.IsEncrypt) + ")),0)CPFAWAGE,\r\n" +
                 " ABS(COALESCE((SUM(" + Query.Decrypt("IR8S.AWCPFEMPER", EPayrollSession.IsEncrypt) + " )),0))CPFAER,\r\n" +
                 " ABS(COALESCE((SUM(" + Query.Decrypt("IR8S.AWCPFEMPEE", EPayrollSession.IsEncrypt) + " )),0))CPFAEE\r\n" +
                 " FROM IR8S,EMPLOYEE\r\n" +
                 " WHERE IR8S.EMPCODE<> '' AND EMPLOYEE.EMP_NO=IR8S.EMPCODE\r\n" +
                 " AND IR8S.EMPCODE IN('" + EscapeSqlValueList(EmpWith8S) + "')\r\n" +
                 " AND IR8S.PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD\r\n" +
                 " GROUP BY IR8S.PERIOD,IR8S.EMPCODE\r\n" +
                 " ) \r\n" +
                 " AS TB1 RIGHT JOIN SPLIT(" + DbConn.ParamSyntax + "PERIODS,',') AS S\r\n" +
                 " ON TB1.PERIOD = S.VAL\r\n" +
                 " ORDER BY EMPCODE,PERIODN ";
                bResult = DbConn.OpenTable(sSQL, true, "dt_Modify8S", sqlParam);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                // When the stored procedure produced rows, the monthly rows are merged into
                // dt_CPF. Otherwise a copy named dt_CPF is added, and dt_Modify8S is emptied but
                // left in the data set.
                if (DbConn.dbDataSet.Tables["dt_Modify8S"] != null && DbConn.dbDataSet.Tables["dt_Modify8S"].Rows.Count > 0)
                {
                    if (DbConn.dbDataSet.Tables["dt_CPF"] != null && DbConn.dbDataSet.Tables["dt_CPF"].Rows.Count > 0)
                    {
                        DbConn.dbDataSet.Tables["dt_CPF"].Merge(DbConn.dbDataSet.Tables["dt_Modify8S"]);
                    }
                    else
                    {
                        DataTable dtMerge = DbConn.dbDataSet.Tables["dt_Modify8S"].Copy();
                        dtMerge.TableName = "dt_CPF";
                        DbConn.dbDataSet.Tables.Add(dtMerge);
                        DbConn.dbDataSet.Tables["dt_Modify8S"].Clear();
                    }
                }
            }

            //Insert 3 extra row for those who doesn't have 3 row 
            sSQL = "DECLARE @Temp TABLE\r\n" +
                " (\r\n" +
                " EMP_NO VARCHAR(50),\r\n" +
                " EMPCODE VARCHAR(50),\r\n" +
                " [YEAR] VARCHAR(10),\r\n" +
                " ADD_WAGES FLOAT,\r\n" +
                " ER_REFUND FLOAT,\r\n" +
                " ER_INT FLOAT,\r\n" +
                " EE_REFUND FLOAT,\r\n" +
                " EE_INT FLOAT,\r\n" +
                " ADD_FROM_DATE DATETIME,\r\n" +
                " ADD_TO_DATE DATETIME,\r\n" +
                " ADD_PAY_DATE DATETIME,\r\n" +
                " REFUND_EE_DATE DATETIME,\r\n" +
                " REFUND_ER_DATE DATETIME\r\n" +
                " )\r\n" +
                " DECLARE @RowCountTemp TABLE\r\n" +
                " (\r\n" +
                "    EMP_NO VARCHAR(50)\r\n" +
                " )\r\n" +
                " INSERT INTO @Temp\r\n" +
                " SELECT\r\n" +
                "    EMPLOYEE.EMP_NO,\r\n" +
                "    IR.EMPCODE,\r\n" +
                "    IR.YEAR1,\r\n" +
                "    IR.ADD_WAGES,\r\n" +
                "    IR.ER_REFUND,\r\n" +
                "    IR.ER_INT,\r\n" +
                "    IR.EE_REFUND,\r\n" +
                "    IR.EE_INT,\r\n" +
                "    IR.ADD_FROM_DATE,\r\n" +
                "    IR.ADD_TO_DATE,\r\n" +
                "    IR.ADD_PAY_DATE,\r\n" +
                "    IR.REFUND_EE_DATE,\r\n" +
                "    IR.REFUND_ER_DATE\r\n" +
                " FROM\r\n" +
                "    EMPLOYEE\r\n" +
                "    LEFT JOIN (SELECT * FROM IRREFUND WHERE [YEAR1]=" + DbConn.ParamSyntax + "YEAR)IR ON EMPLOYEE.EMP_NO = IR.EMPCODE\r\n" +
                " WHERE\r\n" +
                "    EMPLOYEE.EMP_NO IN ('" + EscapeSqlValueList(item.sEmployeeList) + "')\r\n" +
                " ORDER BY\r\n" +
                "    EMPLOYEE.EMP_NO\r\n" +
                " INSERT INTO @RowCountTemp SELECT DISTINCT EMP_NO FROM @Temp\r\n" +
                " DECLARE\r\n" +
                " @EMP_NO VARCHAR(50),\r\n" +
                " @RowCount INT\r\n" +
                " DECLARE MyCursor CURSOR FORWARD_ONLY STATIC FOR\r\n" +
                " SELECT * FROM @RowCountTemp\r\n" +
                " OPEN MyCursor\r\n" +
                " FETCH NEXT FROM MyCursor\r\n" +
                " INTO @EMP_NO\r\n" +
                " WHILE @@FETCH_STATUS = 0\r\n" +
                " BEGIN\r\n" +
                " SELECT @RowCount = COUNT(EMP_NO) FROM @Temp WHERE EMP_NO = @EMP_NO\r\n" +
                " IF (@RowCount <> 3)\r\n" +
                " BEGIN\r\n" +
                "    DELETE FROM @Temp WHERE EMP_NO = @EMP_NO\r\n" +
                "    INSERT INTO @Temp VALUES (@EMP_NO,@EMP_NO," + DbConn.ParamSyntax + "YEAR,'','','','','',NULL,NULL,NULL,NULL,NULL)\r\n" +
                "    INSERT INTO @Temp VALUES (@EMP_NO,@EMP_NO," + DbConn.ParamSyntax + "YEAR,'','','','','',NULL,NULL,NULL,NULL,NULL)\r\n" +
                "    INSERT INTO @Temp VALUES (@EMP_NO,@EMP_NO," + DbConn.ParamSyntax + "YEAR,'','','','','',NULL,NULL,NULL,NULL,NULL)\r\n" +
                " END\r\n" +
                " FETCH NEXT FROM MyCursor\r\n" +
                " INTO @EMP_NO\r\n" +
                " END\r\n" +
                " CLOSE MyCursor\r\n" +
                " DEALLOCATE MyCursor\r\n" +
                " SELECT * FROM @Temp ORDER BY EMP_NO";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Refund", sqlParam);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // With IsMcoVersion "1", parameters are filtered by company code for years before 2017
            // and by CO_REG against the RCB number from 2017 on. Convert.ToInt32 throws on a
            // non-numeric sYear, and nothing here catches it.
            sSQL = " SELECT INCOME_TAX,AUTHORISED_PERSON,DESIGNATION,TELNO  FROM IR8APARA  WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR" +
                (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY" : " AND CO_REG = " + DbConn.ParamSyntax + "RCB") : "");
            bResult = DbConn.OpenTable(sSQL, true, "dt_Param", sqlParam);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // This block runs only for e-submission. It loads per-employee overseas and PR fields
            // from IRDX8A for the same employee list. OVERSEA_CONT_EE falls back to 0 when there
            // is no row.
            if (item.IsESubmission)
            {
                sSQL = "SELECT E.EMP_NO,\r\n" +
                 " (SELECT OVERSEA_FROM  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR AND EMPCODE = E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH)OVERSEA_FROM,\r\n" +
                 " (SELECT OVERSEA_TO  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH)OVERSEA_TO,\r\n" +
                 " ISNULL((SELECT OVERSEA_CONT_EE  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH),0)OVERSEA_CONT_EE,\r\n" +
                 " (SELECT OVERSEA_CONTRIBUTE  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH)OVERSEA_CONTRIBUTE,\r\n" +
                 " (SELECT PR_CONT_STATUS  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH)PR_CONT_STATUS,\r\n" +
                 " (SELECT IS_CAPPING  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH)IS_CAPPING,\r\n" +
                 " (SELECT RENOUNCEMENT_SPR FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + "BATCH)RENOUNCEMENT_SPR\r\n" +
                " FROM EMPLOYEE E \r\n" +
                " WHERE E.EMP_NO IN ('" + EscapeSqlValueList(Empfinal) + "') ORDER BY EMP_NO";
                bResult = DbConn.OpenTable(sSQL, true, "dt_additional_rec", sqlParam);

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }

            // Reaching this line means every step succeeded, so bResult is true.
            return bResult;
        }

        /// <summary>
        /// Builds the twelve YYYYMM codes joined by commas, so "2023" gives "202301,...,202312".
        /// The result is also stored in the shared sPeriodAll field. A null year yields
        /// "01,02,...,12" because concatenation treats null as empty.
        /// </summary>
        protected string GetPeriodString(string syear)
        {
            return sPeriodAll = syear + "01," + syear + "02," + syear + "03," + syear + "04,"
                + syear + "05," + syear + "06," + syear + "07," + syear + "08," + syear + "09,"
                + syear + "10," + syear + "11," + syear + "12";
        }

        /// <summary>
        /// Same twelve periods joined by "','" for an IN list whose outer quotes the caller
        /// supplies. This also overwrites sPeriodAll.
        /// </summary>
        protected string GetPeriodStringSP(string syear)
        {
            return sPeriodAll = syear + "01','" + syear + "02','" + syear + "03','" + syear + "04','"
                + syear + "05','" + syear + "06','" + syear + "07','" + syear + "08','" + syear + "09','"
                + syear + "10','" + syear + "11','" + syear + "12";

        }

        /// <summary>
        /// Counts days inclusively: the same date gives 1, and 1 Jan to 31 Jan gives 31.
        /// Convert.ToInt16 rounds a fractional TotalDays and throws OverflowException above 32767.
        /// </summary>
        private int GetDays(DateTime FromDate, DateTime ToDate)
        {
            TimeSpan time;
            time = default(TimeSpan);
            time = ToDate.Subtract(FromDate);
            return Convert.ToInt16(time.TotalDays + 1);
        }

        /// <summary>
        /// Reads IRDX8A rows for the batch, year and company, limited to EmpList minus Ir8AAdj. For
        /// each dtMain employee with matching rows that carry a furniture value or rent, it
        /// computes values and writes them back, but only when IsAutoCompute is true. Returns true
        /// without updates if no rows match. Returns false at the first failed update, and updates
        /// already issued for earlier rows are not undone here.
        /// </summary>
        protected bool GetResidentValue(DbConnect dbconn, bool bWithTrans, DataTable dtMain, string sYear, string EmpList, string Ir8AAdj, string BatchInd, bool IsAutoCompute, string CompanyCode)
        {
            double EE_Contribution = 0;
            int noOfDays = 0;
            double Furniture_Value = 0;
            double Resident_Value = 0;

            DataTable dt_Value = new DataTable();

            sSQL = "SELECT EMPCODE, ISNULL(AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER, ISNULL(VALUE_OF_FURNITURE,0)VALUE_OF_FURNITURE, \r\n " +
                "ISNULL(NO_OF_DAY,0)NO_OF_DAY, \r\n " +
                "ISNULL(NO_OF_EMP_SHARE,0)NO_OF_EMP_SHARE,\r\n " +
                "FURNITURE_INDICATOR,\r\n " +
                "ISNULL(FURNITURE_RENT,0)FURNITURE_RENT,\r\n " +
                "ISNULL(FURNITURE_VALUE,0)FURNITURE_VALUE,\r\n " +
                "ISNULL(AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,REC_ID,OVERWRITE FROM IRDX8A \r\n " +
                "WHERE BATCH_IND =" + dbconn.ParamSyntax + "BATCH AND  [YEAR] = " + dbconn.ParamSyntax + "YEAR AND EMPCODE IN ('" + EscapeSqlValueList(EmpList) + "') AND EMPCODE NOT IN ('" + EscapeSqlValueList(Ir8AAdj) + "')\r\n " +
                "AND COMPANYCODE=" + dbconn.ParamSyntax + "COMPANY";

            // FillTable fills the local dt_Value through the ref argument instead of adding a
            // table to dbConn.dbDataSet.
            bResult = dbconn.FillTable(sSQL, bWithTrans, ref dt_Value, new Dictionary<string, object> { { dbconn.ParamSyntax + "BATCH", BatchInd ?? "" }, { dbconn.ParamSyntax + "YEAR", sYear ?? "" }, { dbconn.ParamSyntax + "COMPANY", CompanyCode ?? "" } });
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
                return false;
            }
            if (dt_Value == null || dt_Value.Rows.Count == 0)
                return true;

            for (int i = 0; i < dtMain.Rows.Count; i++)
            {
                DataRow drMain = dtMain.Rows[i];

                DateTime FYear = Convert.ToDateTime("01/01/" + sYear);
                DateTime TYear = Convert.ToDateTime("31/12/" + sYear);
                noOfDays = CommonAdapter.CalendarDays(sYear);
                // Codes are escaped before going into the DataTable filter expression.
                DataRow[] Ir8aRow = dt_Value.Select("EMPCODE='" + EscapeSqlValue(drMain["EMP_NO"].ToString().Trim()) + "'");
                if (Ir8aRow.Length == 0)
                {

                }
                else
                {
                    // The totals are reset once per employee, not per row. A row that sets neither
                    // value keeps the previous row's figures.
                    EE_Contribution = 0;
                    Resident_Value = 0;
                    Furniture_Value = 0;
                    for (int j = 0; j < Ir8aRow.Length; j++)
                    {
                        DataRow dr = Ir8aRow[j];
                        if (Convert.ToDouble(dr["VALUE_OF_FURNITURE"]) == 0 &&
                            Convert.ToDouble(dr["FURNITURE_RENT"]) == 0)
                        {
                        }
                        else
                        {
                            if (IsAutoCompute)
                            {
                                if (Convert.ToDouble(dr["VALUE_OF_FURNITURE"]) > 0)
                                {
                                    // Value times the share of days in the year, divided by the
                                    // number of sharing employees. For example, 12000 × (183 /
                                    // 366) / 2 = 3000. A share count of 0 yields infinity rather
                                    // than an exception, because the numerator is a double.
                                    EE_Contribution = Convert.ToDouble(dr["VALUE_OF_FURNITURE"]) * (Convert.ToDouble(dr["NO_OF_DAY"]) / noOfDays) / Convert.ToInt16(dr["NO_OF_EMP_SHARE"]);

                                    EE_Contribution = CommonAdapter.Truncate(EE_Contribution, 2);

                                    // Indicator F takes half and P takes 40 percent. From the 3000
                                    // above, F gives 1500 and a residence value of 4500, while P
                                    // gives 1200 and 4200. Any other indicator leaves
                                    // Furniture_Value unchanged.
                                    if (dr["FURNITURE_INDICATOR"].ToString().Trim() == "F")
                                    {
                                        Furniture_Value = 0.5 * EE_Contribution;
                                    }
                                    else if (dr["FURNITURE_INDICATOR"].ToString().Trim() == "P")
                                    {
                                        Furniture_Value = 0.4 * EE_Contribution;
                                    }

                                    Furniture_Value = CommonAdapter.Truncate(Furniture_Value, 2);
                                    Resident_Value = Furniture_Value + EE_Contribution;

                                }
                                else
                                {
                                    // Without a furniture value, the rent becomes the residence
                                    // value and Furniture_Value keeps its earlier value, which is
                                    // 0 for the first row.
                                    if (Convert.ToDouble(dr["FURNITURE_RENT"]) > 0)
                                    {
                                        Resident_Value = Convert.ToDouble(dr["FURNITURE_RENT"]);
                                    }
                                }

                                // The employee's rent share is subtracted, so the stored residence
                                // value can be negative.
                                Resident_Value = Resident_Value - Convert.ToDouble(dr["AV_RENT_EMPLOYEE"]);


                                // Each row is written with OVERWRITE "F", keyed by that row's own
                                // EMPCODE and REC_ID.
                                if (!UpdateResidentValue(dbconn, bWithTrans, "F", Furniture_Value, Resident_Value, sYear, dr["EMPCODE"].ToString(), dr["REC_ID"].ToString()))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;

        }

        /// <summary>
        /// Updates the IRDX8A rows matching EMPCODE, YEAR and REC_ID. It sets RESIDENCE_VALUE,
        /// FURNITURE_VALUE and OVERWRITE, and writes REC_ID back to the same value. On failure, it
        /// copies DbConn.ErrMsg into sErrMsg and returns false.
        /// </summary>
        protected bool UpdateResidentValue(DbConnect DbConn, bool bWithTrans, string OverWrite, double FurnitureValue, double ResidentValue, string Year, string EmpNo, string RecID)
        {
            Dictionary<string, object> dictFieldName = new Dictionary<string, object>();
            Dictionary<string, object> dictFilterKey = new Dictionary<string, object>();
            CommonAdapter Adapter = new CommonAdapter();

            dictFieldName.Add("RESIDENCE_VALUE", ResidentValue);
            dictFieldName.Add("FURNITURE_VALUE", FurnitureValue);
            dictFieldName.Add("OVERWRITE", OverWrite);
            dictFieldName.Add("REC_ID", RecID);


            dictFilterKey.Add("EMPCODE", EmpNo);
            dictFilterKey.Add("YEAR", Year);
            dictFilterKey.Add("REC_ID", RecID);

            bResult = Adapter.UpdateTable(ref DbConn, bWithTrans, "IRDX8A", dictFieldName, dictFilterKey);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
    }
}
