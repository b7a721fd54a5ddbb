/*
 * Gathers the data tables an IR8S report for one year and submission batch is filled from, adding
 * each to DbConn.dbDataSet under a fixed name. GetIR8SParameter first reads the requested
 * employees' IR8S periods and refund rows. It then screens the CPF rows returned by
 * PayrollIRAdapter.GenerateIRAS against the capping and variance print flags, and splits the kept
 * employees into those with IR8S rows and those without. Both groups feed the main employee query,
 * the stored procedure or monthly IR8S breakdown, the IR8APARA parameters and, for e-submission,
 * extra IRDX8A fields. The shared sSQL, bResult and sErrMsg fields carry each query, its outcome
 * and the error text back to the caller, while GetPeriodString, GetPeriodStringSP and GetDays
 * build period codes and inclusive day counts.
 */
using ObjectLayer;
using DataAccess;
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Web;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.Pdf;
using ICSharpCode.SharpZipLib.Zip;
using System.IO.Compression;
using System.Collections.Generic;
using Lorrerex.DataUtil;
using Lorrerex.PayrollScript;
using System.Linq;
using System.Data.OleDb;
using Lorrerex.Misc;
using Lorrerex.PayrollCore;
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Returns false with sErrMsg set as soon as a query, the stored procedure or the CPF
        /// screening fails. It returns true either when no employee survives screening, with only
        /// the earlier tables added, or after all tables are loaded. Tables added by earlier steps
        /// stay in the dataset when a later step fails.
        /// </summary>
        public bool GetIR8SParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // strRefundEmpNo and strLYEmployee hold quoted-list bodies joined by ',' (for example
            // E1','E2) for use inside IN ('...'). strRefundEmpCode and strLYEmployeeNlist hold the
            // same codes joined by a plain comma for the stored procedure.
            string strRefundEmpNo = string.Empty;
            string strRefundEmpCode = string.Empty;
            DataTable dt_EmpCode = new DataTable();
            string strLYEmployee = string.Empty;
            string strLYEmployeeNlist = string.Empty;
            // Every query below reads its values from this one dictionary, so each parameter name
            // a query uses must be a key here; null fields of item become empty strings. PERIODS
            // holds the twelve comma-joined YYYYMM codes of sYear.
            Dictionary<string, object> param = new Dictionary<string, object> { { DbConn.ParamSyntax + "YEAR", item.sYear ?? "" }, { DbConn.ParamSyntax + "BATCH", item.sBatchIndicator ?? "" },
                { DbConn.ParamSyntax + "FROMPERIOD", item.sFromPeriod ?? "" }, { DbConn.ParamSyntax + "TOPERIOD", item.sToPeriod ?? "" }, { DbConn.ParamSyntax + "COMPANY", item.sCompanyCode ?? "" },
                { DbConn.ParamSyntax + "RCB", item.sRCBNo ?? "" }, { DbConn.ParamSyntax + "PERIODS", GetPeriodString(item.sYear) } };
            // Finds the requested employees that have IR8S rows in the period range for this
            // batch. Membership in this set later decides whether a kept employee goes to the
            // monthly IR8S breakdown or to the refund list.
            sSQL = " SELECT DISTINCT EMPCODE FROM IR8S,EMPLOYEE WHERE EMPCODE IN ('" + EscapeSqlLiteralList(item.Ir8sEmployee) + "') AND IR8S.EMPCODE = EMPLOYEE.EMP_NO AND PERIOD BETWEEN " + DbConn.ParamSyntax + "FROMPERIOD AND " + DbConn.ParamSyntax + "TOPERIOD AND IR8S.REC_ID = " + DbConn.ParamSyntax + "BATCH";
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR8S_EmpNo", param);
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // dt_EmpCode is the same DataTable object as the dataset's dt_IR8S_EmpNo, so rows
                // removed from it below also disappear from that dataset table.
                dt_EmpCode = DbConn.dbDataSet.Tables["dt_IR8S_EmpNo"];
                // The batch takes IRREFUND rows for each listed employee through a left join, so
                // employees without refunds still appear with NULL amounts. A cursor then replaces
                // the rows of any employee that does not have exactly three with three placeholder
                // rows holding only the employee code and year. The result always has three rows
                // per listed employee found in EMPLOYEE; for example, an employee with one
                // IRREFUND row gets three placeholder rows, so that row's amounts are not carried
                // into dt_Refund.
                sSQL = @"DECLARE @Temp TABLE
( 
 EMP_NO VARCHAR(50),
 EMPCODE VARCHAR(50),
 [YEAR] VARCHAR(10),
 ADD_WAGES FLOAT,
 ER_REFUND FLOAT,
 ER_INT FLOAT,
 EE_REFUND FLOAT,
 EE_INT FLOAT,
 ADD_FROM_DATE DATETIME,
 ADD_TO_DATE DATETIME,
 ADD_PAY_DATE DATETIME,
 REFUND_EE_DATE DATETIME,
 REFUND_ER_DATE DATETIME
)
 DECLARE @RowCountTemp TABLE
( 
    EMP_NO VARCHAR(50)
)
 INSERT INTO @Temp
 SELECT
    EMPLOYEE.EMP_NO,
    IR.EMPCODE,
    IR.YEAR1,
    IR.ADD_WAGES,
    IR.ER_REFUND,
    IR.ER_INT,
    IR.EE_REFUND,
    IR.EE_INT,
    IR.ADD_FROM_DATE,
    IR.ADD_TO_DATE,
    IR.ADD_PAY_DATE,
    IR.REFUND_EE_DATE,
    IR.REFUND_ER_DATE
 FROM
    EMPLOYEE
    LEFT JOIN (SELECT * FROM IRREFUND WHERE [YEAR1]=" + DbConn.ParamSyntax + @"YEAR AND REC_ID=" + DbConn.ParamSyntax + @"BATCH)IR ON EMPLOYEE.EMP_NO = IR.EMPCODE
 WHERE
    EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.Ir8sEmployee) + @"')
 ORDER BY
    EMPLOYEE.EMP_NO
 INSERT INTO @RowCountTemp SELECT DISTINCT EMP_NO FROM @Temp
 DECLARE
 @EMP_NO VARCHAR(50),
 @RowCount INT
 DECLARE MyCursor CURSOR FORWARD_ONLY STATIC FOR
 SELECT * FROM @RowCountTemp
 OPEN MyCursor
 FETCH NEXT FROM MyCursor
 INTO @EMP_NO
 WHILE @@FETCH_STATUS = 0
 BEGIN
 SELECT @RowCount = COUNT(EMP_NO) FROM @Temp WHERE EMP_NO = @EMP_NO
 IF (@RowCount <> 3)
 BEGIN
    DELETE FROM @Temp WHERE EMP_NO = @EMP_NO
    INSERT INTO @Temp VALUES (@EMP_NO,@EMP_NO," + DbConn.ParamSyntax + @"YEAR,'','','','','',NULL,NULL,NULL,NULL,NULL)
    INSERT INTO @Temp VALUES (@EMP_NO,@EMP_NO," + DbConn.ParamSyntax + @"YEAR,'','','','','',NULL,NULL,NULL,NULL,NULL)
    INSERT INTO @Temp VALUES (@EMP_NO,@EMP_NO," + DbConn.ParamSyntax + @"YEAR,'','','','','',NULL,NULL,NULL,NULL,NULL)
 END
 FETCH NEXT FROM MyCursor
 INTO @EMP_NO
 END
 CLOSE MyCursor
 DEALLOCATE MyCursor
 SELECT * FROM @Temp ORDER BY EMP_NO";
                DataTable dtR1 = new DataTable();
                bResult = DbConn.FillTable(sSQL, true, ref dtR1, param);
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                // dtR1 is filled locally, added by hand as dt_Refund, and also read by hasRefund
                // below. Tables.Add throws if the dataset already holds a table of that name, and
                // this call sits outside the try block.
                dtR1.TableName = "dt_Refund";
                DbConn.dbDataSet.Tables.Add(dtR1);
                DataTable dt_PR = new DataTable();
                // Selects employees with an IRDX8A row of ID_TYPE 'T' for this year and batch in
                // their own company. Membership in this set is what the loop below calls
                // hasCasual.
                sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO FROM IRDX8A,EMPLOYEE WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND"
                    + "[YEAR] = " + DbConn.ParamSyntax + "YEAR AND REC_ID = " + DbConn.ParamSyntax + "BATCH AND IRDX8A.COMPANYCODE = EMPLOYEE.COMPANY_CODE AND IRDX8A.BATCH_IND = " + DbConn.ParamSyntax + "BATCH AND IRDX8A.ID_TYPE ='T' GROUP BY EMPLOYEE.EMP_NO";
                bResult = DbConn.FillTable(sSQL, true, ref dt_PR, param);
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                // These working values are reused across rows in both loops below. Each is
                // reassigned before it is read within an iteration, so nothing carries over from
                // one row to the next.
                double dCPFEE;
                double dCPFER;
                double dVarCPFER;
                double dVarCPFEE;
                double dVarCPF;
                dCPFEE = 0;
                dCPFER = 0;
                dVarCPFER = 0;
                dVarCPFEE = 0;
                dVarCPF = 0;
                System.Data.DataTable dtCPF = new System.Data.DataTable();
                try
                {
                    List<DataRow> RemovedRows = new List<DataRow>();
                    List<DataRow> RemovedRowsWCPF = new List<DataRow>();
                    PayrollIRAdapter objPayroll = new PayrollIRAdapter();
                    // GenerateIRAS supplies the CPF rows, keyed by EMP_NO, whose VOLEMPEE,
                    // VOLEMPER, VARIANCE, CAPPING, PAID and OW limit columns are read below. Any
                    // exception from it or from the row handling lands in the catch and makes the
                    // method return false.
                    dtCPF = objPayroll.GenerateIRAS(true, item.sCountryName, item.sEmployeeList, "", item.sYear, "", item.sCycle, false, item.sRCBNo, "", item.sBatchIndicator, false, false);
                    foreach (DataRow dr in dtCPF.Rows)
                    {
                        bool hasCasual = false;
                        DataRow[] drMain = dt_PR.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
                        if (drMain != null && drMain.Length > 0)
                        {
                            hasCasual = true;
                        }
                        // When CASUAL_EE_BORN_BY_ER is set and the employee has no 'T' row in
                        // dt_PR, CPFEE is copied into VOLEMPER before the zero-contribution test.
                        // Such a row then counts as non-zero whenever CPFEE is non-zero.
                        if (item.CASUAL_EE_BORN_BY_ER == true && hasCasual == false)
                        {
                            dr["VOLEMPER"] = dr["CPFEE"];
                        }
                        #region Voluntary CPF
                        if (dr["VOLEMPEE"].ToString().Trim() == string.Empty)
                            dr["VOLEMPEE"] = 0;
                        if (dr["VOLEMPER"].ToString().Trim() == string.Empty)
                            dr["VOLEMPER"] = 0;
                        dCPFEE = Convert.ToDouble(dr["VOLEMPEE"]);
                        dCPFER = Convert.ToDouble(dr["VOLEMPER"]);
                        if (dCPFEE > 0)
                            dr["VOLEMPEE"] = string.Format("{0:n2}", dCPFEE);
                        if (dCPFER > 0)
                            dr["VOLEMPER"] = string.Format("{0:n2}", dCPFER);
                        #endregion
                        if (dr["VARIANCE_EE"].ToString().Trim() == string.Empty)
                            dr["VARIANCE_EE"] = 0;
                        if (dr["VARIANCE_ER"].ToString().Trim() == string.Empty)
                            dr["VARIANCE_ER"] = 0;
                        if (dr["VARIANCE"].ToString().Trim() == string.Empty)
                            dr["VARIANCE"] = 0;
                        dVarCPF = Convert.ToDouble(dr["VARIANCE"]);
                        dVarCPFEE = Convert.ToDouble(dr["VARIANCE_EE"]);
                        dVarCPFER = Convert.ToDouble(dr["VARIANCE_ER"]);
                        //CPF CAPPING
                        bool hasCappingNFix = (dr["CPFCAPPING"] != DBNull.Value ? Convert.ToDouble(dr["CPFCAPPING"]) : 0) - (dr["PAID"] != DBNull.Value ? Convert.ToDouble(dr["PAID"]) : 0) - (dr["CPFOWLIMIT"] != DBNull.Value ? Convert.ToDouble(dr["CPFOWLIMIT"]) : 0) < 0;
                        // hasCappingNFix, computed just above, is true when CPFCAPPING minus PAID
                        // minus CPFOWLIMIT is negative, with nulls counted as 0; for example
                        // 102000 - 90000 - 20000 = -8000 gives true. hasRefund sums ER_REFUND,
                        // EE_REFUND, ER_INT and EE_INT over every dt_Refund row with the same
                        // trimmed EMP_NO. It is true only for a positive total, so an employee
                        // absent from dt_Refund gets false.
                        bool hasRefund = (from c in dtR1.AsEnumerable()
                                          where dr["EMP_NO"].ToString().Trim() == c["EMP_NO"].ToString().Trim()
                                          select (c["ER_REFUND"] != DBNull.Value ? Convert.ToDecimal(c["ER_REFUND"]) : 0) + (c["EE_REFUND"] != DBNull.Value ? Convert.ToDecimal(c["EE_REFUND"]) : 0) + (c["ER_INT"] != DBNull.Value ? Convert.ToDecimal(c["ER_INT"]) : 0) + (c["EE_INT"] != DBNull.Value ? Convert.ToDecimal(c["EE_INT"]) : 0)).Sum() > 0;


                        bool remRow = false;
                        // isZeroContribution looks only at the voluntary and the EE and ER
                        // variance amounts; the total VARIANCE column is not part of it.
                        bool isZeroContribution = dCPFEE == 0 && dCPFER == 0 && dVarCPFER == 0 && dVarCPFEE == 0;
                        // Checked case by case, the four flag combinations give these net rules.
                        // Both flags set removes only uncapped rows with zero contribution and no
                        // refund. Max-cap only removes every uncapped row. Variance only removes
                        // every row with zero contribution and no refund, whatever the capping.
                        // Neither flag keeps only capped rows with zero contribution and a refund,
                        // and uncapped rows with zero contribution and no refund.
                        if (item.IsPrintMaxCapOnly == true && item.IsPrintVarianceOnly == true)
                        {
                            if (hasCappingNFix == false && isZeroContribution == true && hasRefund == false)
                            {
                                remRow = true;
                            }
                        }
                        else if (item.IsPrintMaxCapOnly == true && item.IsPrintVarianceOnly == false)
                        {
                            if (hasCappingNFix == false && (isZeroContribution == false || hasRefund))
                            {
                                remRow = true;
                            }
                            if (hasCappingNFix == false && isZeroContribution == true && hasRefund == false)
                            {
                                remRow = true;
                            }
                        }
                        else if (item.IsPrintMaxCapOnly == false && item.IsPrintVarianceOnly == true)
                        {
                            if (hasCappingNFix == true && isZeroContribution == true && hasRefund == false)
                            {
                                remRow = true;
                            }
                            if (hasCappingNFix == false && isZeroContribution == true && hasRefund == false)
                            {
                                remRow = true;
                            }
                        }
                        else if (item.IsPrintMaxCapOnly == false && item.IsPrintVarianceOnly == false)
                        {
                            if (hasCappingNFix == true && (isZeroContribution == false || hasRefund == false))
                            {
                                remRow = true;
                            }
                            if (hasCappingNFix == false && (isZeroContribution == false || hasRefund))
                            {
                                remRow = true;
                            }
                            if (hasCappingNFix == true && isZeroContribution == true && hasRefund == false)
                            {
                                remRow = true;
                            }
                        }
                        // Removal is only recorded here, because rows cannot be removed from dtCPF
                        // while the foreach is enumerating it. The matching dt_EmpCode row, if
                        // any, is queued too, so the employee drops out of both the IR8S list and
                        // the CPF table.
                        if (remRow)
                        {
                            DataRow foundRow = dt_EmpCode.Select("EMPCODE = '" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'").FirstOrDefault();
                            if (foundRow != null)
                                RemovedRows.Add(foundRow);
                            RemovedRowsWCPF.Add(dr);
                        }
                        else
                        {
                            // A kept employee with no row in dt_EmpCode, including when dt_EmpCode
                            // is empty and rsEmpNo stays null, has CPF or refund data but no IR8S
                            // rows in range, so it is appended to the refund lists. Kept employees
                            // found in dt_EmpCode are listed later from dt_EmpCode itself.
                            DataRow[] rsEmpNo = null;
                            if (dt_EmpCode != null && dt_EmpCode.Rows.Count > 0)
                            {
                                for (int k = 0; k < dt_EmpCode.Rows.Count; k++)
                                {
                                    rsEmpNo = dt_EmpCode.Select("EMPCODE='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
                                    if (rsEmpNo != null && rsEmpNo.Length != 0)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (rsEmpNo == null || rsEmpNo.Length == 0)
                            {
                                strRefundEmpNo = strRefundEmpNo + dr["EMP_NO"].ToString().Trim() + "','"; //Employee List with CPF/Refund
                                strRefundEmpCode = strRefundEmpCode + dr["EMP_NO"].ToString().Trim() + ",";
                            }
                        }
                    }

                    dt_PR = null;
                    // The queued rows are removed only after enumeration has finished, and
                    // AcceptChanges then commits the removals in both tables.
                    if (RemovedRowsWCPF.Count > 0)
                    {
                        foreach (var row in RemovedRowsWCPF)
                        {
                            dtCPF.Rows.Remove(row);
                        }

                        foreach (DataRow row in RemovedRows)
                            dt_EmpCode.Rows.Remove(row);

                        dt_EmpCode.AcceptChanges();
                        dtCPF.AcceptChanges();
                    }


                    // Trailing separators are cut: three characters for ',' and one for the comma.
                    // For example, E1','E2',' becomes E1','E2, and E1,E2, becomes E1,E2.
                    if (strRefundEmpNo != string.Empty)
                        strRefundEmpNo = strRefundEmpNo.Substring(0, strRefundEmpNo.Length - 3);
                    if (strRefundEmpCode != string.Empty)
                        strRefundEmpCode = strRefundEmpCode.Substring(0, strRefundEmpCode.Length - 1);


                    // The screened table joins the dataset as dtCPF_CPF, and the same object is
                    // still updated by the main-information loop below. If the dataset already
                    // holds dtCPF_CPF, Tables.Add throws, and the catch turns that into a false
                    // return.
                    dtCPF.TableName = "dtCPF_CPF";
                    DbConn.dbDataSet.Tables.Add(dtCPF);
                }
                catch (Exception ex)
                {
                    sErrMsg = ex.ToString();
                    return false;
                }

                // The employees left in dt_EmpCode after screening are those with IR8S rows. They
                // are listed in both formats, and the trailing separators are trimmed the same
                // way.
                if (dt_EmpCode != null && dt_EmpCode.Rows.Count > 0)
                {
                    for (int i = 0; i < dt_EmpCode.Rows.Count; i++)
                    {
                        strLYEmployee = strLYEmployee + dt_EmpCode.Rows[i]["EMPCODE"].ToString().Trim() + "','"; //Employee List with CPF/Refund
                        strLYEmployeeNlist = strLYEmployeeNlist + dt_EmpCode.Rows[i]["EMPCODE"].ToString().Trim() + ",";
                    }
                    if (strLYEmployeeNlist != string.Empty)
                        strLYEmployeeNlist = strLYEmployeeNlist.Substring(0, strLYEmployeeNlist.Length - 1);
                    if (strLYEmployee != string.Empty)
                        strLYEmployee = strLYEmployee.Substring(0, strLYEmployee.Length - 3);
                }

                // empstring joins both groups into one quoted-list body. When neither group has an
                // employee, the method stops with true, leaving only the tables added so far.
                string empstring = strLYEmployee;
                if (strLYEmployee != string.Empty && strRefundEmpNo != string.Empty)
                {
                    empstring = strLYEmployee + "','" + strRefundEmpNo;
                }
                else if (strRefundEmpNo != string.Empty)
                {
                    empstring = strRefundEmpNo;
                }
                if (empstring == string.Empty)
                {
                    return true;
                }
                //Get IR8S Main Information
                sSQL = @"
 SELECT EMP_NO,NEW_IC,PASSPORT_NO,EMPLOYER_CPF_REF,EMP_NAME,DOB,PR_APPROVE_DATE,FUND_LEVY,
    CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))=" + DbConn.ParamSyntax + @"YEAR THEN HIRED_DATE ELSE NULL END HIRED_DATE,
    CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))<" + item.iIrasYear.ToString() + @" THEN TERMINATION_DATE ELSE NULL END TERMINATION_DATE,
    CASE
        WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'
        WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'
        ELSE 'FIN' END IC,
 ISNULL((SELECT ISNULL(PR_CONT_STATUS,'')  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR  AND EMPCODE =  EMPLOYEE.EMP_NO  
 AND REC_ID = " + DbConn.ParamSyntax + @"BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH),'') PR_STATUS,";
                // The main query started above keeps HIRED_DATE only when it falls in YEAR and
                // TERMINATION_DATE only when its year is before iIrasYear. It labels IDs starting
                // with S or T as NRIC and all others as FIN, and reads PR_STATUS from IRDX8A with
                // '' as fallback. For e-submission the extra columns add a nationality code from
                // IR8ACODE, prefixing 'SPR - ' to CITIZEN_CODE for SPR and PR employees, plus
                // gender, pass number and the occupation description for period YEAR + '12'.
                if (item.IsESubmission)
                {
                    sSQL = sSQL + @"
 (SELECT CODE FROM IR8ACODE WHERE 
 IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE 
 WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE 
 ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE,
SEX GENDER,EMP_PASS_AC_NO,
(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = " + DbConn.ParamSyntax + @"YEAR + '12')= CODE.CODE)OCCUPATION,";
                }

                // Both branches above end with a comma, so this tail must always follow them.
                // RENOUNCEMENT_SPR and ID_TYPE come from the IRDX8A row with REC_ID 'O'; as scalar
                // subqueries, each must yield at most one value per employee or SQL Server fails
                // the whole query.
                sSQL = sSQL + @"
 (SELECT DISTINCT RENOUNCEMENT_SPR FROM IRDX8A WHERE EMPCODE = EMPLOYEE.EMP_NO AND [YEAR]=" + DbConn.ParamSyntax + @"YEAR AND REC_ID = 'O' AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH)RENOUNCEMENT_SPR, 
 (SELECT DISTINCT ID_TYPE FROM IRDX8A WHERE EMPCODE = EMPLOYEE.EMP_NO AND [YEAR]=" + DbConn.ParamSyntax + @"YEAR AND REC_ID = 'O' AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH)ID_TYPE ,
RTRIM(EMPLOYEE.E_PASS) E_PASS FROM EMPLOYEE
 WHERE EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(empstring) + "')"; 
                bResult = DbConn.OpenTable(sSQL, true, "dt_IR8S_MAIN", param);
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    #region add missing 8A cpf in 8S for the same row
                    // Every main row needs a partner in dtCPF. A missing one gets a new row with
                    // zero voluntary amounts and only EMP_NO set. An existing one has its
                    // variances added to the voluntary amounts unless ID_TYPE is 'T'; for example
                    // VOLEMPEE 100 with VARIANCE_EE 25.5 on a non-T employee becomes 125.50.
                    for (int i = 0; i < DbConn.dbDataSet.Tables["dt_IR8S_MAIN"].Rows.Count; i++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"].Rows[i];
                        DataRow[] rs = dtCPF.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString()) + "'");
                        if (rs == null || rs.Length == 0)
                        {
                            DataRow newRow = dtCPF.NewRow();
                            newRow["VOLEMPEE"] = 0;
                            newRow["VOLEMPER"] = 0;
                            newRow["EMP_NO"] = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"].Rows[i]["EMP_NO"];
                            dtCPF.Rows.Add(newRow);
                        }
                        else
                        {
                            #region 8S Voluntary Cpf
                            if (rs[0]["VARIANCE_EE"].ToString().Trim() == string.Empty)
                                rs[0]["VARIANCE_EE"] = 0;
                            if (rs[0]["VARIANCE_ER"].ToString().Trim() == string.Empty)
                                rs[0]["VARIANCE_ER"] = 0;
                            if (rs[0]["VOLEMPEE"].ToString().Trim() == string.Empty)
                                rs[0]["VOLEMPEE"] = 0;
                            if (rs[0]["VOLEMPER"].ToString().Trim() == string.Empty)
                                rs[0]["VOLEMPER"] = 0;
                            dCPFEE = Convert.ToDouble(rs[0]["VOLEMPEE"]);
                            dCPFER = Convert.ToDouble(rs[0]["VOLEMPER"]);
                            dVarCPFEE = Convert.ToDouble(rs[0]["VARIANCE_EE"]);
                            dVarCPFER = Convert.ToDouble(rs[0]["VARIANCE_ER"]);
                            rs[0]["VOLEMPEE"] = dr["ID_TYPE"].ToString().Trim() == "T" ? dCPFEE : dCPFEE + dVarCPFEE; //if it is T type remains the same
                            rs[0]["VOLEMPER"] = dr["ID_TYPE"].ToString().Trim() == "T" ? dCPFER : dCPFER + dVarCPFER;
                            dCPFEE = Convert.ToDouble(rs[0]["VOLEMPEE"]);
                            dCPFER = Convert.ToDouble(rs[0]["VOLEMPER"]);
                            if (dCPFEE > 0)
                                rs[0]["VOLEMPEE"] = string.Format("{0:n2}", dCPFEE);
                            if (dCPFER > 0)
                                rs[0]["VOLEMPER"] = string.Format("{0:n2}", dCPFER);
                            if (dVarCPFEE > 0)
                                rs[0]["VARIANCE_EE"] = string.Format("{0:n2}", dVarCPFEE);
                            if (dVarCPFER > 0)
                                rs[0]["VARIANCE_ER"] = string.Format("{0:n2}", dVarCPFER);
                            #endregion
                        }
                        // Outside e-submission, a PR approval date more than three years before
                        // iIrasYear is cleared. With iIrasYear 2024, a 2020 date is cleared and a
                        // 2021 date is kept.
                        if (!item.IsESubmission)
                        {
                            if (dr["PR_APPROVE_DATE"].ToString() != string.Empty)
                            {

                                if (Convert.ToDateTime(dr["PR_APPROVE_DATE"]).Year < item.iIrasYear - 3)
                                {
                                    dr["PR_APPROVE_DATE"] = DBNull.Value;
                                }
                            }
                        }
                    }
                    #endregion

                    // Employees with CPF or refund data but no IR8S rows go through the stored
                    // procedure, which loads its result as dt_CPF. The encrypted variant is chosen
                    // when PayrollSession.IsEncrypt is "T", and the lists passed are the plain
                    // comma forms plus the twelve periods of sYear.
                    if (strRefundEmpNo != string.Empty)
                    {
                        var dParam = new Dictionary<string, object>();
                        dParam.Add("@EMPLOYEE_LIST", strRefundEmpCode);
                        dParam.Add("@EMPLOYEE_NLIST", strLYEmployeeNlist);
                        dParam.Add("@PERIOD_LIST", GetPeriodString(item.sYear));

                        if (PayrollSession.IsEncrypt == "T")
                            bResult = DbConn.ExecuteStoredProcedure("SP_CREATE_IR8_EMP_ENCRYPT", "dt_CPF", dParam); //Encrypted
                        else
                            bResult = DbConn.ExecuteStoredProcedure("SP_CREATE_IR8_EMP", "dt_CPF", dParam); //Not Encrypted
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                    }
                    // For employees with IR8S rows, monthly IR8S sums per employee and period are
                    // read with Query.Decrypt around each stored column, following the same
                    // IsEncrypt setting. The right join to the twelve split periods keeps a row
                    // for any month no listed employee has, with NULL EMP_CODE and zero amounts.
                    // PERIODT turns characters 5 and 6 of a period such as 202403 into MAR, and
                    // ABS makes the EE ordinary CPF and both additional-wage CPF columns positive.
                    if (!string.IsNullOrEmpty(strLYEmployee))
                    {
                        //Get Refund from Others Employee(Different Year)                    
                        sSQL = @"SELECT TB1.EMPCODE EMP_CODE,TB1.PERIOD PERIODN, 'PERIODT'  = CASE
 WHEN SUBSTRING(S.VAL,5,2)='01' THEN 'JAN'
 WHEN SUBSTRING(S.VAL,5,2)='02' THEN 'FEB'
 WHEN SUBSTRING(S.VAL,5,2)='03' THEN 'MAR'
 WHEN SUBSTRING(S.VAL,5,2)='04' THEN 'APR'
 WHEN SUBSTRING(S.VAL,5,2)='05' THEN 'MAY'
 WHEN SUBSTRING(S.VAL,5,2)='06' THEN 'JUN'
 WHEN SUBSTRING(S.VAL,5,2)='07' THEN 'JUL'
 WHEN SUBSTRING(S.VAL,5,2)='08' THEN 'AUG'
 WHEN SUBSTRING(S.VAL,5,2)='09' THEN 'SEP'
 WHEN SUBSTRING(S.VAL,5,2)='10' THEN 'OCT'
 WHEN SUBSTRING(S.VAL,5,2)='11' THEN 'NOV'
 WHEN SUBSTRING(S.VAL,5,2)='12' THEN 'DEC' END,
 ISNULL(TB1.CPFOWAGE,0)CPFOWAGE,ISNULL(TB1.ERCPF,0)ERCPF,
 ISNULL(TB1.EECPF,0)EECPF,ISNULL(TB1.CPFAWAGE,0)CPFAWAGE,
 ISNULL(TB1.CPFAER,0)CPFAER,ISNULL(TB1.CPFAEE,0)CPFAEE FROM 
 (SELECT IR8S.PERIOD,IR8S.EMPCODE,
 COALESCE((SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("IR8S.CPFOWWAGE",PayrollSession.IsEncrypt) + @" )),0)CPFOWAGE,
 COALESCE((SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("IR8S.OWCPFEMPER", PayrollSession.IsEncrypt) + @" )),0)ERCPF,
 ABS(COALESCE((SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("IR8S.OWCPFEMPEE", PayrollSession.IsEncrypt) + @" )),0))EECPF,
 COALESCE((SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("IR8S.CPFAWWAGE", PayrollSession.IsEncrypt) + @")),0)CPFAWAGE,
 ABS(COALESCE((SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("IR8S.AWCPFEMPER", PayrollSession.IsEncrypt) + @" )),0))CPFAER,
 ABS(COALESCE((SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("IR8S.AWCPFEMPEE", PayrollSession.IsEncrypt) + @" )),0))CPFAEE
 FROM IR8S,EMPLOYEE
 WHERE IR8S.EMPCODE<> '' AND EMPLOYEE.EMP_NO=IR8S.EMPCODE
 AND IR8S.EMPCODE IN('" + EscapeSqlLiteralList(strLYEmployee) + @"')
 AND IR8S.PERIOD BETWEEN " + DbConn.ParamSyntax + @"FROMPERIOD AND " + DbConn.ParamSyntax + @"TOPERIOD AND IR8S.REC_ID = " + DbConn.ParamSyntax + @"BATCH
 GROUP BY IR8S.PERIOD,IR8S.EMPCODE
 ) 
 AS TB1 RIGHT JOIN SPLIT(" + DbConn.ParamSyntax + @"PERIODS,',') AS S
 ON TB1.PERIOD = S.VAL
 ORDER BY EMPCODE,PERIODN ";
                        bResult = DbConn.OpenTable(sSQL, true, "dt_Modify8S", param);
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        // When dt_CPF already has rows from the stored procedure, the monthly rows
                        // are merged into it and dt_Modify8S keeps its own copy. Otherwise a copy
                        // becomes dt_CPF and dt_Modify8S is emptied, so the monthly rows are found
                        // under dt_CPF only.
                        if (DbConn.dbDataSet.Tables["dt_Modify8S"] != null && DbConn.dbDataSet.Tables["dt_Modify8S"].Rows.Count > 0)
                        {
                            if (DbConn.dbDataSet.Tables["dt_CPF"] != null && DbConn.dbDataSet.Tables["dt_CPF"].Rows.Count > 0)
                            {
                                DbConn.dbDataSet.Tables["dt_CPF"].Merge(DbConn.dbDataSet.Tables["dt_Modify8S"]);
                            }
                            else
                            {
                                DataTable dt_CPF = DbConn.dbDataSet.Tables["dt_Modify8S"].Copy();
                                dt_CPF.TableName = "dt_CPF";
                                DbConn.dbDataSet.Tables.Add(dt_CPF);
                                DbConn.dbDataSet.Tables["dt_Modify8S"].Clear();
                            }
                        }

                    }
                    //Get Parameter Information            
                    sSQL = @" SELECT INCOME_TAX,AUTHORISED_PERSON,DESIGNATION,TELNO  FROM IR8APARA 
 WHERE [YEAR]=" + DbConn.ParamSyntax + "YEAR" + (PayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY" : " AND CO_REG = " + DbConn.ParamSyntax + "RCB") : "");
                    // The IR8APARA query built above is filtered further only when IsMcoVersion is
                    // "1": by COMPANY before 2017, and by CO_REG from the RCB value from 2017 on.
                    // Only in that case is sYear parsed with Convert.ToInt32, which throws on a
                    // non-numeric year outside any try block.
                    bResult = DbConn.OpenTable(sSQL, true, "dt_Param", param);
                    if (bResult == false)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {
                        #region Extra Data for spreadsheet
                        // For e-submission, dt_additional_rec adds per-employee overseas, PR
                        // contribution, capping and renouncement fields from IRDX8A for the same
                        // year and batch. Each field comes from a separate scalar subquery that
                        // must return at most one row.
                        if (item.IsESubmission)
                        {
                            sSQL = @"SELECT E.EMP_NO,
 (SELECT OVERSEA_FROM  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR AND EMPCODE = E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + @"BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH)OVERSEA_FROM,
 (SELECT OVERSEA_TO  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + @"BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH)OVERSEA_TO,
 ISNULL((SELECT OVERSEA_CONT_EE  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + @"BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH),0)OVERSEA_CONT_EE,
 (SELECT OVERSEA_CONTRIBUTE  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + @"BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH)OVERSEA_CONTRIBUTE,
 (SELECT PR_CONT_STATUS  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + @"BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH)PR_CONT_STATUS,
 (SELECT IS_CAPPING  FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + @"BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH)IS_CAPPING,
 (SELECT RENOUNCEMENT_SPR FROM IRDX8A WHERE [YEAR]=" + DbConn.ParamSyntax + @"YEAR  AND EMPCODE =  E.EMP_NO  AND REC_ID = " + DbConn.ParamSyntax + @"BATCH AND COMPANYCODE = COMPANY_CODE AND BATCH_IND =" + DbConn.ParamSyntax + @"BATCH)RENOUNCEMENT_SPR
 FROM EMPLOYEE E 
 WHERE E.EMP_NO IN ('" + EscapeSqlLiteralList(empstring) + "') ORDER BY EMP_NO";
                            bResult = DbConn.OpenTable(sSQL, true, "dt_additional_rec", param);
                            if (bResult == false)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                        }
                        #endregion
                    }
                }
            }
            // Reaching this line means every step succeeded, so bResult is true here.
            return bResult;
        }
        /// <summary>
        /// Returns the twelve YYYYMM codes of syear joined by commas, for example 2024 gives
        /// 202401,202402,...,202412. It also stores the same text in sPeriodAll, and this is the
        /// form passed as PERIODS to SPLIT and as PERIOD_LIST to the stored procedure.
        /// </summary>
        protected string GetPeriodString(string syear)
        {
            return sPeriodAll = syear + @"01," + syear + @"02," + syear + @"03," + syear + @"04," + syear + @"05,"
               + syear + @"06," + syear + @"07," + syear + @"08," + syear + @"09," + syear + @"10,"
               + syear + @"11," + syear + @"12";
        }
        /// <summary>
        /// Builds the same twelve codes joined by ',' without outer quotes, for example
        /// 202401','202402',...,'202412, so a caller must wrap the result in quotes inside IN
        /// (...). It also overwrites sPeriodAll.
        /// </summary>
        protected string GetPeriodStringSP(string syear)
        {
            return sPeriodAll = syear + @"01','" + syear + @"02','" + syear + @"03','" + syear + @"04','" + syear + @"05','"
               + syear + @"06','" + syear + @"07','" + syear + @"08','" + syear + @"09','" + syear + @"10','"
               + syear + @"11','" + syear + @"12";
        }
        /// <summary>
        /// Counts days inclusively, so 1 to 3 January gives 3. Convert.ToInt16 rounds TotalDays
        /// plus one to the nearest whole number with ties to even, so a time of day can shift the
        /// count: 1.5 days plus 1 gives 2. A ToDate before FromDate gives zero or a negative count,
        /// and spans above 32767 days throw OverflowException.
        /// </summary>
        private int GetDays(DateTime FromDate, DateTime ToDate)
        {
            TimeSpan Duration;
            Duration = new TimeSpan();
            Duration = ToDate.Subtract(FromDate);
            return Convert.ToInt16(Duration.TotalDays + 1);
        }
    }
}
