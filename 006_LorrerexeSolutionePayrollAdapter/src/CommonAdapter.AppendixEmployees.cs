/*
 * Builds and runs SQL queries that return employee lists for appendix, amendment, adjustment and
 * IR21 screens. Each method assembles its SQL from the filters on the CommonClass item and from
 * PayrollSession query fragments. The methods share the class fields sSQL, bResult and sErrMsg:
 * when a query fails, the connection's ErrMsg is copied into sErrMsg and false is returned.
 * Several methods first overwrite item.sUquery, item.sWquery and other item flags, so the caller's
 * item is changed. Results are read from DbConn.dbDataSet by a fixed table name, then may be
 * merged with IRAS_HIRED rows or GetMultiCompanyEmployee rows, with ROWNO reassigned.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CommonAdapter
    {
        #region "APPENDIX- GET EMPLOYEE"
        /// <summary>
        /// Returns true with dt holding ROWNO, EMP_NO and EMP_NAME, or false with sErrMsg set. The
        /// main query may be extended by IRAS_HIRED employees and, in multi-company mode, by
        /// GetMultiCompanyEmployee rows. It may overwrite item.sUquery, item.sWquery,
        /// item.IsExcludeIr21Emp and item.SORTBY.
        /// </summary>
        public bool GetAllEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }
            // sWquery is cleared on every call, so no value from an earlier call carries over; it
            // is refilled only when sIsWageHIde is "Q".
            item.sWquery = string.Empty;
            // This second multi-company block overrides the first, so in multi-company mode
            // sUquery ends up empty when sIsQuery is "N" and UQuery otherwise. Outside
            // multi-company mode the caller's sUquery is kept.
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }
            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            if (item.UDRecordType != "")
                item.IsExcludeIr21Emp = false;

            if (item.SORTBY != "EMP_NAME")
                item.SORTBY = "EMP_NO";
            string sUquery12 = string.Empty;
            // When EMPSERV is joined, company conditions in the user filter are redirected to
            // EMPSERV, e.g. " AND EMPLOYEE.COMPANY_CODE='X'" becomes " AND EMPSERV.COMPANY='X'".
            if ((item.sPARAM == "PAYHIS" || item.IsMcoVersion) && !string.IsNullOrEmpty(item.sUquery)) sUquery12 = item.sUquery.Replace("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY").Replace("EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY");
            dt = new DataTable();
            // ROWNO is zero-based, numbered in employee-number order.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, EMP_NAME\r\n" +
                   " FROM EMPLOYEE,EMPMISC ";
            sSQL += (item.UDRecordType == "A8B" && item.sBatchIndicator == "A") ? ",APPD8B" : "";
            sSQL += (item.UDRecordType == "A8S" && item.sBatchIndicator == "A") ? ",IR8S" : "";
            sSQL += (item.sPARAM == "PAYHIS" || item.IsMcoVersion) ? ",EMPSERV " : "";
            // sXquery is appended as given, followed by the rewritten sUquery12 when EMPSERV is
            // joined or by sUquery otherwise. A non-empty sWquery removes employees matching it
            // through a NOT IN subquery. The last payment date must be on or after dFromDate
            // (MM-dd-yyyy), NULL, or '01/01/1900'.
            sSQL += "\r\n WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + ((item.sPARAM == "PAYHIS" || item.IsMcoVersion) ? " " + sUquery12 : " " + item.sUquery) + "\r\n" +
                " " + (item.sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") + "\r\n" +
                " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO" + ((item.sPARAM == "PAYHIS" || item.IsMcoVersion) ? " AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and EMPSERV.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "' AND EMPSERV.COMPANY = '" + item.sCompanyCode + "'" : "") + "\r\n" +
               " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n" +
                " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";
            if (item.IsExcludeIr21Emp)
            {
                sSQL += "\r\n AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')";
            }

            // Hired before 1 January of the following year: sYear "2023" gives '2024-01-01'. sYear
            // must be numeric or Convert.ToInt32 throws. In multi-company mode the employee must
            // also have EMPSERV rows for the company within the period range.
            sSQL +=
                "\r\n AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1) + "-01-01'\r\n" +
                    " " + (item.IsVolOnly ? "  AND (EMPLOYEE.EE_VOLNTRY_FUND!=0 OR ER_VOLNTRY_FUND !=0) " : " ") + "\r\n" +
                    " " + (item.IsMcoVersion ? " AND EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM EMPSERV WHERE COMPANY='" + item.sCompanyCode + "' AND EMPSERV.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "')" : "");
            // For APP8B only, employees with an APPD8B row for the year and batch are kept, also
            // matching the company in multi-company mode.
            if (item.sPARAM == "APP8B")
                sSQL += "\r\n AND EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM APPD8B WHERE [YEAR] = '" + item.sYear + "' AND REC_ID='" + item.sBatchIndicator + "'" + (item.IsMcoVersion ? " AND COMPANYCODE='" + item.sCompanyCode + "')" : ")");
            if (item.UDRecordType == "A8A")
            {
                // Removes employees already holding an IRDX8A record for this year, batch and
                // company. The employee in UDEditEmpNo is spared, so editing an existing record
                // still lists that employee.
                sSQL += (item.UDRecordType == "A8A" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IRDX8A WHERE   EMPCODE NOT IN ('" + SqlLiteral(item.UDEditEmpNo) + "') AND [YEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : "");
            }

            if (item.UDRecordType == "ADJ")
            {
                // Batches "A" and "O" hide employees that already have an IR8A_ADJ row for the
                // year and batch, except the one being edited. Any other batch keeps only
                // employees with at least one IR8A_ADJ row in the year for the company; the HAVING
                // test holds for every grouped employee.
                if (item.sBatchIndicator == "A" || item.sBatchIndicator == "O")
                {
                    sSQL += " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IR8A_ADJ WHERE   EMPCODE NOT IN ('" + SqlLiteral(item.UDEditEmpNo) + "') AND [IRYEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "'" + (item.IsMcoVersion ? " AND COMPANYCODE='" + item.sCompanyCode + "'" : "") + ")";
                }
                else
                {
                    sSQL += " AND EMPLOYEE.EMP_NO IN (SELECT EMPCODE FROM IR8A_ADJ WHERE [IRYEAR]='" + item.sYear + "' AND COMPANYCODE='" + item.sCompanyCode + "' GROUP BY EMPCODE HAVING COUNT(DISTINCT BATCH_IND)>=1)";
                }
            }
            // With no record type and batch "J", only employees with batch J IR8A_ADJ rows in the
            // year remain.
            if (item.UDRecordType == "" && item.sBatchIndicator == "J")
            {
                sSQL += " AND EMPLOYEE.EMP_NO IN (SELECT EMPCODE FROM IR8A_ADJ WHERE [IRYEAR]='" + item.sYear + "' AND COMPANYCODE='" + item.sCompanyCode + "' AND BATCH_IND = '" + item.sBatchIndicator + "')";
            }

            // A8S hides employees with IR8S rows in the period range for the batch, and A8B hides
            // those with APPD8B rows for the year and batch. Both spare UDEditEmpNo.
            sSQL += (item.UDRecordType == "A8S" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IR8S WHERE EMPCODE NOT IN  ('" + SqlLiteral(item.UDEditEmpNo) + "') AND IR8S.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "' AND REC_ID='" + item.sBatchIndicator + "')" : "") + "\r\n" +
                (item.UDRecordType == "A8B" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD8B WHERE EMP_NO NOT IN  ('" + SqlLiteral(item.UDEditEmpNo) + "') AND [YEAR] = '" + item.sYear + "' AND REC_ID='" + item.sBatchIndicator + "'" + (item.IsMcoVersion ? " AND COMPANYCODE='" + item.sCompanyCode + "')" : ")") : "");

            // When editing an existing record and an employee number is given, the list narrows to
            // that one employee.
            if (!item.IsAddNew)
                sSQL += (item.UDEditEmpNo != string.Empty ? " AND EMPLOYEE.EMP_NO = '" + SqlLiteral(item.UDEditEmpNo) + "'" : "");
            sSQL += (item.UDRecordType == "A8B" && item.sBatchIndicator == "A" ? "  AND APPD8B.EMP_NO= EMPLOYEE.EMP_NO AND APPD8B.YEAR=  '" + item.sYear + "' AND (APPD8B.REC_ID = 'O' OR ISNULL(APPD8B.REC_ID,'')='')" : "");
            sSQL += (item.UDRecordType == "A8S" && item.sBatchIndicator == "A" ? "  AND IR8S.EMPCODE= EMPLOYEE.EMP_NO AND IR8S.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "' AND (IR8S.REC_ID = 'O' OR ISNULL(IR8S.REC_ID,'')='')" : "");
            // Grouping collapses the duplicate employee rows produced when EMPSERV, APPD8B or IR8S
            // match several rows.
            sSQL += " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME\r\n ORDER BY EMPLOYEE.EMP_NO";
            // OpenTable stores the result in DbConn.dbDataSet under "ucTempEmp"; dt then points at
            // that same table until it is replaced by ToTable.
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

                DataTable dtIrasEmp = new DataTable();
                // Second source: IRAS_HIRED employees for the year with IR21 unset, filtered by
                // sXquery, sUquery (not the rewritten sUquery12) and sWquery, and matched on
                // COMPANY_CODE.
                sSQL = " SELECT I.EMP_NO,I.HIRED_DATE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME \r\n" +
                        " FROM IRAS_HIRED I,EMPLOYEE,EMPMISC  WHERE I.IRYEAR = '" + item.sYear + "'  AND I.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                        " AND EMPLOYEE.EMP_NO<>''" + item.sXquery + item.sUquery + "\r\n" +
                        " AND COMPANY_CODE='" + item.sCompanyCode + "'\r\n" +
                        " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO \r\n" +
                        " AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')\r\n" +
                        " " + (item.sWquery.ToString() != string.Empty ? " AND I.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "");
                if (item.IsMcoVersion)
                {
                    // Multi-company replacement: the company is matched through EMPSERV within the
                    // period range, and rows are grouped so that several EMPSERV periods don't
                    // repeat an employee.
                    sSQL = " SELECT I.EMP_NO,I.HIRED_DATE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME \r\n" +
                        " FROM IRAS_HIRED I, EMPLOYEE, EMPMISC, EMPSERV  WHERE I.IRYEAR =  '" + item.sYear + "'  AND I.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                        " AND EMPLOYEE.EMP_NO <> ''" + item.sXquery + item.sUquery + "\r\n" +
                        " AND EMPSERV.COMPANY ='" + item.sCompanyCode + "'\r\n" +
                        " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO \r\n" +
                         " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                                      " AND EMPSERV.PERIOD BETWEEN '" + item.sFromPeriod + "' and '" + item.sToPeriod + "' \r\n" +
                        " AND(EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '') \r\n" +
                        " " + (item.sWquery.ToString() != string.Empty ? " AND I.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "") + "\r\n" +
                        " GROUP BY I.EMP_NO,I.HIRED_DATE,EMPLOYEE.EMP_NAME ";
                }
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtIrasEmp);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }


                int rowNo = dt.Rows.Count;
                // An empty query result leaves dt without columns, so the three columns are built
                // here to receive IRAS rows.
                if (dt == null || dt.Rows.Count == 0)
                {
                    DataColumn col1 = new DataColumn("ROWNO", typeof(long));
                    DataColumn col2 = new DataColumn("EMP_NO", typeof(string));
                    DataColumn col3 = new DataColumn("EMP_NAME", typeof(string));
                    dt.Columns.Add(col1);
                    dt.Columns.Add(col2);
                    dt.Columns.Add(col3);
                }


                if (dtIrasEmp != null && dtIrasEmp.Rows.Count > 0)
                {
                    bool isEmpAdded = false;
                    // Each IRAS employee whose trimmed EMP_NO is not already listed is appended if
                    // it has a hire date whose year is not after sYear. With sYear 2023, a hire on
                    // 2023-06-01 is added and one on 2024-01-05 is skipped; a NULL HIRED_DATE
                    // gives an empty string and is skipped. The else branch handles a still-empty
                    // dt, where no duplicate lookup is needed.
                    foreach (DataRow drow in dtIrasEmp.Rows)
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            DataRow[] dr1 = dt.Select("EMP_NO = '" + drow["EMP_NO"].ToString().Trim() + "'");
                            if (dr1 == null || dr1.Length == 0)
                            {
                                if (!string.IsNullOrEmpty(drow["HIRED_DATE"].ToString()) && Convert.ToDateTime(drow["HIRED_DATE"]).Year <= Convert.ToInt32(item.sYear))
                                {
                                    var drNew = dt.NewRow();
                                    rowNo++;
                                    drNew["ROWNO"] = rowNo;
                                    drNew["EMP_NO"] = drow["EMP_NO"];
                                    drNew["EMP_NAME"] = drow["EMP_NAME"];
                                    dt.Rows.Add(drNew);
                                    isEmpAdded = true;
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(drow["HIRED_DATE"].ToString()) && Convert.ToDateTime(drow["HIRED_DATE"]).Year <= Convert.ToInt32(item.sYear))
                            {
                                var drNew = dt.NewRow();
                                rowNo++;
                                drNew["ROWNO"] = rowNo;
                                drNew["EMP_NO"] = drow["EMP_NO"];
                                drNew["EMP_NAME"] = drow["EMP_NAME"];
                                dt.Rows.Add(drNew);
                                isEmpAdded = true;
                            }
                        }
                    }

                    // After any append, rows are sorted by EMP_NO and ROWNO is rewritten 0, 1, 2…
                    // so it matches the zero-based query numbering. ToTable yields a new table
                    // that is no longer the one in DbConn.dbDataSet.
                    if (dt != null && dt.Rows.Count > 0 && isEmpAdded)
                    {
                        dt.DefaultView.Sort = "EMP_NO ASC";
                        dt = dt.DefaultView.ToTable();

                        int cnt = -1;
                        foreach (DataRow drArSort in dt.Rows)
                        {
                            cnt++;
                            drArSort["ROWNO"] = cnt;
                        }

                    }
                }

                // Applies only in multi-company mode with no employee being edited, when the batch
                // is "O" or the record type is ADJ or A8B.
                if ((item.IsMcoVersion && item.UDEditEmpNo == string.Empty && item.sBatchIndicator == "O") || (item.IsMcoVersion && item.UDEditEmpNo == string.Empty && item.UDRecordType == "ADJ") || (item.IsMcoVersion && item.UDEditEmpNo == string.Empty && item.UDRecordType == "A8B"))
                {
                    DataTable dtIrasEmployee = new DataTable();
                    // The rows returned by GetMultiCompanyEmployee replace any row in dt with the
                    // same EMP_NO.
                    bResult = GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dtIrasEmployee);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }

                    if (dtIrasEmployee != null && dtIrasEmployee.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtIrasEmployee.Rows.Count; k++)
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                DataRow[] drEmpNo = dt.Select("EMP_NO='" + dtIrasEmployee.Rows[k]["EMP_NO"]?.ToString() + "'");
                                if (drEmpNo.Length > 0)
                                {
                                    dt.Select("EMP_NO='" + dtIrasEmployee.Rows[k]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                    dt.AcceptChanges();
                                }
                            }
                            // If dt has no rows, it becomes an empty clone of dtIrasEmployee's
                            // schema. That schema must include ROWNO, EMP_NO and EMP_NAME for the
                            // assignments below.
                            if (dt.Rows.Count == 0)
                            {
                                dt = dtIrasEmployee.Clone();
                            }
                            DataRow drIrasEmp = dt.NewRow();
                            drIrasEmp["EMP_NO"] = dtIrasEmployee.Rows[k]["EMP_NO"];
                            drIrasEmp["EMP_NAME"] = dtIrasEmployee.Rows[k]["EMP_NAME"];
                            // A new row gets ROWNO 1 in an empty table, otherwise the last row's
                            // ROWNO plus 1 (last 5 gives 6). These numbers are not renumbered
                            // afterwards.
                            if (dt.Rows.Count == 0)
                            {
                                drIrasEmp["ROWNO"] = 1;
                            }
                            else
                            {
                                drIrasEmp["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                            }
                            dt.Rows.Add(drIrasEmp);

                        }

                        // Sorts by the normalised SORTBY; ToTable returns the sorted copy that
                        // becomes the result.
                        dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";
                        dt = dt.DefaultView.ToTable();
                    }
                }
                return bResult;
            }

        }
        #endregion "APPENDIX - GET EMPLOYEE"
        /// <summary>
        /// Lists employees with batch 'A' IRDX8A records for the year and company that pass the
        /// same last-payment and user filters. When IR21 exclusion is still on, IR21 employees are
        /// removed afterwards in memory. Multi-company batch "O" then merges
        /// GetMultiCompanyEmployee rows.
        /// </summary>
        public bool GetAmendmentEmployeeAppendix(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            dt = new DataTable();

            if (item.UDRecordType != "")
                item.IsExcludeIr21Emp = false;

            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }
            item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }
            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            DataTable dtExcludeEmp = new DataTable();

            // BATCH_IND is fixed to 'A' here, whatever sBatchIndicator holds; ROWNO is zero-based.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME" +
                   " FROM EMPLOYEE, IRDX8A, EMPMISC" +
                   " WHERE IRDX8A.YEAR='" + item.sYear + "' AND BATCH_IND = 'A' AND EMPLOYEE.EMP_NO = EMPCODE " +
                   " AND EMPLOYEE.EMP_NO<>''  " + item.sXquery + item.sUquery + "\r\n" +
                   " AND IRDX8A.COMPANYCODE = '" + item.sCompanyCode + "'\r\n" +
                   " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO\r\n" +
                   " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n" +
                   " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";

            sSQL += "\r\n GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME \r\n" +
                          " ORDER BY EMPLOYEE.EMP_NO";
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

                if (dt != null && dt.Rows.Count > 0)
                {
                    // IR21 exclusion runs in memory: all EMPMISC rows with IR21 = '1' are fetched,
                    // and matching rows are gathered into drList before any removal, so the Select
                    // lookups see the unmodified table. Because dt is the dataset's own table, the
                    // removal also changes "ucTempAmendEmp" in DbConn.dbDataSet.
                    if (item.IsExcludeIr21Emp)
                    {
                        string sEmpIr21 = "SELECT EMP_NO FROM EMPMISC WHERE EMPMISC.IR21 = '1'";
                        bResult = DbConn.FillTable(sEmpIr21, bWithTrans, ref dtExcludeEmp);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }

                        if (dtExcludeEmp != null && dtExcludeEmp.Rows.Count > 0)
                        {
                            List<DataRow> drList = new List<DataRow>();
                            for (int j = 0; j < dtExcludeEmp.Rows.Count; j++)
                            {
                                DataRow[] dr = dt.Select("EMP_NO='" + dtExcludeEmp.Rows[j]["EMP_NO"].ToString().Trim() + "'");
                                if (dr.Length > 0)
                                {
                                    for (int i = 0; i < dr.Length; i++)
                                    {
                                        drList.Add(dr[i]);
                                    }
                                }
                            }
                            if (drList.Count > 0)
                            {
                                foreach (var r in drList)
                                {
                                    dt.Rows.Remove(r);
                                }
                                dt.AcceptChanges();
                                // ROWNO is made contiguous again from 0: rows 0 to 4 with row 2
                                // removed become 0 to 3.
                                for (int k = 0; k < dt.Rows.Count; k++)
                                {
                                    dt.Rows[k]["ROWNO"] = k;
                                }
                            }

                        }
                    }
                }

                if (item.IsMcoVersion && item.sBatchIndicator == "O")
                {
                    DataTable dtIrasEmployee = new DataTable();
                    bResult = GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dtIrasEmployee);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    // An empty query result leaves dt without columns, so it takes
                    // dtIrasEmployee's schema before rows are merged.
                    if (dt.Columns.Count == 0)
                    {
                        dt = dtIrasEmployee.Clone();
                    }

                    if (dtIrasEmployee != null && dtIrasEmployee.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtIrasEmployee.Rows.Count; k++)
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                DataRow[] drEmpNo = dt.Select("EMP_NO='" + dtIrasEmployee.Rows[k]["EMP_NO"]?.ToString() + "'");
                                if (drEmpNo.Length > 0)
                                {
                                    dt.Select("EMP_NO='" + dtIrasEmployee.Rows[k]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                    dt.AcceptChanges();
                                }
                            }

                            DataRow drIrasEmp = dt.NewRow();
                            drIrasEmp["EMP_NO"] = dtIrasEmployee.Rows[k]["EMP_NO"];
                            drIrasEmp["EMP_NAME"] = dtIrasEmployee.Rows[k]["EMP_NAME"];
                            if (dt.Rows.Count == 0)
                            {
                                drIrasEmp["ROWNO"] = 1;
                            }
                            else
                            {
                                drIrasEmp["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                            }
                            dt.Rows.Add(drIrasEmp);

                        }
                    }

                    // Only the DefaultView is sorted; dt is not replaced by ToTable, so dt.Rows
                    // keeps insertion order and only consumers of DefaultView see the sort.
                    dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";
                }

                return bResult;
            }

        }

        /// <summary>
        /// Works like GetAmendmentEmployeeAppendix but reads IR8A_ADJ rows for the requested batch,
        /// and applies IR21 exclusion in the SQL instead of in memory. sUquery is replaced only in
        /// multi-company mode, and sWquery is neither reset nor applied.
        /// </summary>
        public bool GetAmendmentEmployeeIr8AAdjustment(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            dt = new DataTable();
            if (item.UDRecordType != "")
                item.IsExcludeIr21Emp = false;
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }

            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME" +
                   " FROM EMPLOYEE, IR8A_ADJ, EMPMISC" +
                   " WHERE IR8A_ADJ.IRYEAR='" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "' AND EMPLOYEE.EMP_NO = EMPCODE " +
                   " AND EMPLOYEE.EMP_NO<>''  " + item.sXquery + item.sUquery + "\r\n" +
                   " AND IR8A_ADJ.COMPANYCODE = '" + item.sCompanyCode + "'\r\n" +
                   " AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO\r\n" +
                   " AND ((LAST_PAYMENT_DATE >= '" + item.dFromDate.ToString("MM-dd-yyyy") + "'\r\n" +
                   " OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";

            if (item.IsExcludeIr21Emp)
            {
                sSQL += "\r\n AND (EMPMISC.IR21 = '0' OR EMPMISC.IR21 IS NULL OR EMPMISC.IR21 = '')";
            }
            sSQL += "\r\n GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME \r\n" +
                          " ORDER BY EMPLOYEE.EMP_NO";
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

                if (item.IsMcoVersion && item.sBatchIndicator == "O")
                {
                    DataTable dtIrasEmployee = new DataTable();
                    bResult = GetMultiCompanyEmployee(ref DbConn, bWithTrans, item, ref dtIrasEmployee);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (dt.Columns.Count == 0)
                    {
                        dt = dtIrasEmployee.Clone();
                    }

                    if (dtIrasEmployee != null && dtIrasEmployee.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtIrasEmployee.Rows.Count; k++)
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                DataRow[] drEmpNo = dt.Select("EMP_NO='" + dtIrasEmployee.Rows[k]["EMP_NO"]?.ToString() + "'");
                                if (drEmpNo.Length > 0)
                                {
                                    dt.Select("EMP_NO='" + dtIrasEmployee.Rows[k]["EMP_NO"]?.ToString() + "'")[0].Delete();
                                    dt.AcceptChanges();
                                }
                            }

                            DataRow drIrasEmp = dt.NewRow();
                            drIrasEmp["EMP_NO"] = dtIrasEmployee.Rows[k]["EMP_NO"];
                            drIrasEmp["EMP_NAME"] = dtIrasEmployee.Rows[k]["EMP_NAME"];
                            if (dt.Rows.Count == 0)
                            {
                                drIrasEmp["ROWNO"] = 1;
                            }
                            else
                            {
                                drIrasEmp["ROWNO"] = Convert.ToInt64(dt.Rows[dt.Rows.Count - 1]["ROWNO"]) + 1;
                            }
                            dt.Rows.Add(drIrasEmp);

                        }
                    }

                    dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";
                }

                return bResult;
            }

        }

        #region "IR21 - GENERATE FILE/ PRINT EMPLOYEE"
        /// <summary>
        /// Lists employees terminated between dFromDate and dToDate who have P_HTRX rows in the
        /// period range, for the company. Here ROWNO starts at 1, and dates are written as
        /// yyyy-MM-dd.
        /// </summary>
        public bool GetAllEmployee_IR21(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            dt = new DataTable();

            // The nationality test passes whenever NATIONAL_CODE is not 'SING' ('SPR' already
            // satisfies the first comparison); a NULL code fails both comparisons.
            sSQL = "\r\n SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO) ROWNO, RTRIM(EMP_NO) EMP_NO, EMP_NAME\r\n" +
                    " FROM EMPLOYEE,P_HTRX \r\n" +
                    " WHERE EMP_NO<>'' " + item.sXquery + item.sUquery + "\r\n" +
                    " AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE\r\n" +
                    " AND (EMPLOYEE.NATIONAL_CODE<>'SING' OR EMPLOYEE.NATIONAL_CODE = 'SPR')\r\n" +
                    " AND EMPLOYEE.TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("yyyy-MM-dd") + "'\r\n" +
                    " AND '" + item.dToDate.ToString("yyyy-MM-dd") + "'\r\n" +
                    " AND P_HTRX.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                    " AND EMPLOYEE.COMPANY_CODE='" + item.sCompanyCode + "'";

            // When editing an existing record with an employee number given, only that employee is
            // returned.
            if (!item.IsAddNew)
                sSQL += (item.UDEditEmpNo != string.Empty ? "\r\n AND EMP_NO='" + SqlLiteral(item.UDEditEmpNo) + "'" : "");

            // Record types A8A, S2 and S3 hide employees already holding IRDX8A, APPD2X or APPD3X
            // records for the year and company, except the edited employee.
            sSQL += (item.UDRecordType == "A8A" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPCODE FROM IRDX8A WHERE EMPCODE NOT IN ('" + SqlLiteral(item.UDEditEmpNo) + "') AND [YEAR] = '" + item.sYear + "' AND BATCH_IND = '" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : "");


            sSQL += (item.UDRecordType == "S2" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD2X WHERE EMP_NO NOT IN  ('" + SqlLiteral(item.UDEditEmpNo) + "') AND [YEAR] = '" + item.sYear + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : "");
            sSQL += (item.UDRecordType == "S3" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM APPD3X WHERE EMP_NO NOT IN  ('" + SqlLiteral(item.UDEditEmpNo) + "') AND [YEAR] = '" + item.sYear + "' AND COMPANYCODE='" + item.sCompanyCode + "')" : "");

            // Grouping collapses the many P_HTRX rows per employee into one row.
            sSQL += "\r\n GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME ORDER BY EMP_NO";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "ucTempEmp21");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["ucTempEmp21"] != null && DbConn.dbDataSet.Tables["ucTempEmp21"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["ucTempEmp21"];
                }

                return bResult;
            }
        }

        #endregion "IR21 - GENERATE FILE/ PRINT EMPLOYEE"

        /// <summary>
        /// Returns one detail row per IRDX8A employee for the year and batch, showing department
        /// description, pay group and dates in dd/mm/yyyy (style 103). The result is sorted by the
        /// normalised SORTBY.
        /// </summary>
        public bool GetAppendixIr21(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            if (item.IsMcoVersion)
            {
                item.sUquery = PayrollSession.UQuery;
            }
            item.sWquery = string.Empty;
            if (item.IsMcoVersion)
            {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }
            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            if (item.SORTBY != "EMP_NAME")
                item.SORTBY = "EMP_NO";

            // The DEPARTMET_CODE column holds the CODE description for the department, not the
            // code itself.
            sSQL = "SELECT EMP_NO,EMP_NAME, \r\n" +
                 " (SELECT [DESC] FROM CODE WHERE CODE=DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMET_CODE, \r\n" +
                 " PAY_GROUP,CONVERT(VARCHAR,HIRED_DATE,103)HIRED_DATE,CONVERT(VARCHAR,TERMINATION_DATE,103)TERMINATION_DATE,CONVERT(VARCHAR,LAST_PAYMENT_DATE,103)LAST_PAYMENT_DATE \r\n" +
                 " FROM EMPLOYEE,IRDX8A \r\n" +
                 " WHERE EMP_NO = EMPCODE AND [YEAR]='" + item.sYear + "'" + item.sXquery + item.sUquery + "\r\n" +
                  " " + (item.sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "");
            // Multi-company mode matches the company on IRDX8A.COMPANYCODE. Otherwise item.sUquery
            // is appended once more along with EMPLOYEE.COMPANY_CODE.
            if (item.IsMcoVersion)
            {
                sSQL = sSQL + " AND IRDX8A.COMPANYCODE='" + item.sCompanyCode + "'";
            }
            else
            {
                sSQL = sSQL + item.sUquery + " AND COMPANY_CODE='" + item.sCompanyCode + "'";
            }
            sSQL = sSQL + "\r\n AND BATCH_IND ='" + item.sBatchIndicator + "' \r\n" +
                          " GROUP BY EMP_NO,EMP_NAME,PAY_GROUP,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE \r\n" +
                          " ORDER BY EMP_NO ";
            // FillTable writes straight into the caller's dt. On success, ToTable replaces dt with
            // a sorted copy.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                dt.DefaultView.Sort = item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC";
                dt = dt.DefaultView.ToTable();
                return bResult;
            }



        }

    }
}
