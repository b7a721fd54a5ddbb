/*
 * Builds general-ledger posting lines for one payroll period and employee range. It clears the GL
 * error log, then loads payroll transaction totals, timecard hours, TABLE_REFPERM allowance splits
 * and the category/paycode account mapping into DataTables, and walks each employee's transactions
 * in turn. Each transaction amount is first spread into dtMain rows by cost centre (by timecard
 * hours, by TABLE_REFPERM values, or left whole). It is then posted as a debit row and a credit
 * row against the mapped accounts, merged or summed according to the Method and GroupBy
 * parameters, and a paycode lacking either account is written to the error log instead. The sorted
 * result is returned in a DataSet, the unsorted table is kept in the web session, and the shared
 * BONU and PAYCODE fields are updated along the CPFER bonus path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using System.Web;



namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        /// <summary>
        /// Parameter must hold Method and SortBy, and GroupBy when Method is "excel". ParamEmployee
        /// must hold PERIOD, CYCLE, FROMEMPCODE and TOEMPCODE, and ParamTransaction must hold
        /// PERIOD and CYCLE; a missing key throws from the dictionary indexer. A failed query
        /// throws with the connection's ErrMsg, while a failed error-log insert sets ErrMsg and
        /// returns null instead of a DataSet.
        /// </summary>
        public DataSet GL(DbConnect DbConn, Dictionary<string, object> Parameter, Dictionary<string, object> ParamEmployee, Dictionary<string, object> ParamTransaction)
        {
            // The log is emptied first, so the entries written during the loop below start from an
            // empty log.
            GLErrorLog_Delete(ref DbConn);
            DataTable dtResult = CreateTable();
            DataTable dtMain = CREATE_DATATABLE_MAIN();

            // When true, CPFER rows are posted to the category's BONUCPF accounts instead of their
            // own mapping.
            Boolean flag = CHECK_BONU_STATUS(ParamEmployee);

            string payLocation = string.Empty;

            // Stores the method in the shared field; the posting code further down re-reads
            // Parameter["Method"] itself.
            method = Parameter["Method"].ToString();

            string sql = string.Empty;
            // Employee list: one row per employee, company and category with payroll history in
            // the period. The WHERE test on P_HTRX.CYCLE rejects the NULLs of the left join, so
            // employees with no P_HTRX row in the chosen cycles drop out, and an employee with two
            // categories appears once per category.
            sql = "SELECT\r\n";
            sql += "    RTRIM(EMPLOYEE.EMP_NO) EMPCODE, RTRIM(P_HTRX.COMPANY) COMPANY, RTRIM(P_HTRX.CATEGORY) CATEGORY\r\n";
            sql += "FROM\r\n";
            sql += "    EMPLOYEE\r\n";
            sql += "    LEFT JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.PERIOD = '" + ParamEmployee["PERIOD"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "    LEFT JOIN EMPSERV ON P_HTRX.EMPCODE = EMPSERV.EMP_NO AND EMPSERV.PERIOD = '" + ParamEmployee["PERIOD"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "WHERE\r\n";
            sql += "    P_HTRX.CYCLE IN ('" + CycleListLiteral(ParamEmployee["CYCLE"]) + "')\r\n";
            sql += "    AND EMPLOYEE.EMP_NO BETWEEN '" + ParamEmployee["FROMEMPCODE"]?.ToString().Replace("'", "''") + "' AND '" + ParamEmployee["TOEMPCODE"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "GROUP BY\r\n";
            sql += "      EMPLOYEE.EMP_NO, P_HTRX.COMPANY, P_HTRX.CATEGORY\r\n";
            sql += "ORDER BY\r\n";
            sql += "      EMPLOYEE.EMP_NO";
            DataTable dtEMP = new DataTable();
            // OpenTable fills the ref table and returns false on failure, and its message is then
            // thrown.
            if (!DbConn.OpenTable(sql, ref dtEMP)) { throw new Exception(DbConn.ErrMsg); }

            // Transaction totals per employee, paycode, transaction type and cost centre, leaving
            // out the listed summary and rate paycodes, all-zero rows and trial runs. The CASE
            // takes the employee amount for every paycode except SDF, which takes the employer
            // amount; the CDAC branch is reached only for SDF.
            sql = "SELECT\r\n";
            sql += "\tRTRIM(EMPCODE) EMPCODE, RTRIM(PAYCODE) PAYCODE, SUM(ISNULL(AMT_EE,0)) AMT_EE, SUM(ISNULL(AMT_ER,0)) AMT_ER,\r\n";
            sql += "\t'TRANSACTIONAMOUNT' = CASE\r\n";
            sql += "\tWHEN PAYCODE <> 'SDF' THEN SUM(ISNULL(AMT_EE,0))\r\n";
            sql += "\tWHEN PAYCODE <> 'CDAC' THEN SUM(ISNULL(AMT_ER,0))\r\n";
            sql += "\tEND,\r\n";
            sql += "\tRTRIM(TRANSTYPE) TRANSTYPE, RTRIM(COSTCENTER) COSTCENTRE\r\n";
            sql += "FROM\r\n";
            sql += "\tP_HTRX\r\n";
            sql += "WHERE\r\n";
            sql += "\tPERIOD = '" + ParamTransaction["PERIOD"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "\tAND CYCLE IN ('" + CycleListLiteral(ParamTransaction["CYCLE"]) + "')\r\n";
            sql += "\tAND EMPCODE BETWEEN '" + ParamEmployee["FROMEMPCODE"]?.ToString().Replace("'", "''") + "' AND '" + ParamEmployee["TOEMPCODE"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "\tAND PAYCODE NOT IN ('CPFEMP','BASICNVC', 'CPF_WAGE', 'DAILY_RATE', 'GROSS_WAGE', 'HOURLY_RATE', 'NETT_WAGE', 'TOTAL_ALLOWANCE', 'TOTAL_BONUS', 'TOTAL_CPF', 'TOTAL_DEDUCTION', 'NVC', 'NPL Day-C', 'NPL Day-L', 'NPL Day-N', 'NPL Day-O', 'NPL Hr-C', 'NPL Hr-L', 'OTAMT', 'ANLV_YTD', 'TOTAL_NPL', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL','TOTAL_GROSS_WAGE')\r\n";
            sql += "\tAND (AMT_EE <> 0 OR AMT_ER <> 0)\r\n";
            sql += "\tAND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)\r\n";
            sql += "GROUP BY\r\n";
            sql += "\tEMPCODE, PAYCODE, TRANSTYPE, COSTCENTER\r\n\r\n";

            // CPFEMP is excluded above and added back twice below: as CPFEE carrying the employee
            // sum and as CPFER carrying the employer sum. Both have an empty TRANSTYPE, so the
            // loop posts them whole through its final else branch. UNION drops rows that are
            // identical in every column.
            sql += "UNION\r\n\r\n";

            sql += "SELECT\r\n";
            sql += "\tRTRIM(EMPCODE) EMPCODE, 'CPFEE' PAYCODE, 0 AMT_EE, 0 AMT_ER,\r\n";
            sql += "\tSUM(ISNULL(AMT_EE,0)) TRANSACTIONAMOUNT,\r\n";
            sql += "\t'' TRANSTYPE, RTRIM(COSTCENTER) COSTCENTRE\r\n";
            sql += "FROM\r\n";
            sql += "\tP_HTRX\r\n";
            sql += "WHERE\r\n";
            sql += "\tPERIOD = '" + ParamTransaction["PERIOD"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "\tAND CYCLE IN ('" + CycleListLiteral(ParamTransaction["CYCLE"]) + "')\r\n";
            sql += "\tAND EMPCODE BETWEEN '" + ParamEmployee["FROMEMPCODE"]?.ToString().Replace("'", "''") + "' AND '" + ParamEmployee["TOEMPCODE"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "\tAND PAYCODE = 'CPFEMP'\r\n";
            sql += "\tAND (AMT_EE <> 0 OR AMT_ER <> 0)\r\n";
            sql += "\tAND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)\r\n";
            sql += "GROUP BY\r\n";
            sql += "\tEMPCODE, PAYCODE, TRANSTYPE, COSTCENTER\r\n\r\n";

            sql += "UNION\r\n\r\n";

            sql += "SELECT\r\n";
            sql += "\tRTRIM(EMPCODE) EMPCODE, 'CPFER' PAYCODE, 0 AMT_EE, 0 AMT_ER,\r\n";
            sql += "\tSUM(ISNULL(AMT_ER,0)) TRANSACTIONAMOUNT,\r\n";
            sql += "\t'' TRANSTYPE, RTRIM(COSTCENTER) COSTCENTRE\r\n";
            sql += "FROM\r\n";
            sql += "\tP_HTRX\r\n";
            sql += "WHERE\r\n";
            sql += "\tPERIOD = '" + ParamTransaction["PERIOD"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "\tAND CYCLE IN ('" + CycleListLiteral(ParamTransaction["CYCLE"]) + "')\r\n";
            sql += "\tAND EMPCODE BETWEEN '" + ParamEmployee["FROMEMPCODE"]?.ToString().Replace("'", "''") + "' AND '" + ParamEmployee["TOEMPCODE"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "\tAND PAYCODE = 'CPFEMP'\r\n";
            sql += "\tAND (AMT_EE <> 0 OR AMT_ER <> 0)\r\n";
            sql += "\tAND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)\r\n";
            sql += "GROUP BY\r\n";
            sql += "\tEMPCODE, PAYCODE, TRANSTYPE, COSTCENTER\r\n";

            sql += "ORDER BY\r\n";
            sql += "    EMPCODE, PAYCODE";
            DataTable dtTRX = new DataTable();
            if (!DbConn.OpenTable(sql, ref dtTRX)) { throw new Exception(DbConn.ErrMsg); }

            // Hours per employee and working store. The loop reads these columns by using a
            // transaction's PAYCODE as the column name, so a paycode split by timecard must equal
            // one of the aliases BASIC, OT1.5C, OT1.0C or OT2.0C.
            sql = "SELECT\r\n";
            sql += "    RTRIM(EMP_NO) EMPCODE, RTRIM(TC.WORKING_STORE) COSTCENTRE, SUM(ISNULL(TOT_HR,0)) TOT_HR, SUM(ISNULL(T10_HR,0)) [BASIC],\r\n";
            sql += "    SUM(ISNULL(T15_HR,0)) [OT1.5C], SUM(ISNULL(TPH_HR,0)) [OT1.0C], SUM(ISNULL(T20_HR,0)) [OT2.0C]\r\n";
            sql += "FROM\r\n";
            sql += "    TIMECARD TC\r\n";
            sql += "WHERE\r\n";
            sql += "    TC.PERIOD = '" + ParamTransaction["PERIOD"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "    AND TC.CYCLE IN ('" + CycleListLiteral(ParamTransaction["CYCLE"]) + "')\r\n";
            sql += "    AND TC.EMP_NO BETWEEN '" + ParamEmployee["FROMEMPCODE"]?.ToString().Replace("'", "''") + "' AND '" + ParamEmployee["TOEMPCODE"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "GROUP BY\r\n";
            sql += "    EMP_NO, TC.WORKING_STORE\r\n";
            sql += "ORDER BY EMP_NO";
            DataTable dtTimecard = new DataTable();
            if (!DbConn.OpenTable(sql, ref dtTimecard)) { throw new Exception(DbConn.ErrMsg); }

            // Summed nonzero VALUE_EE per employee, allowance field and working store; the loop
            // matches FIELD against a transaction's PAYCODE to spread an ALLOW amount over stores.
            sql = "SELECT\r\n";
            sql += "    RTRIM(EMP_NO) EMPCODE, RTRIM(FIELD) FIELD, RTRIM(Working_Store) COSTCENTRE, SUM(ISNULL(VALUE_EE,0)) VALUE_EE, SUM(ISNULL(FREQUENCY,0)) FREQUENCY\r\n";
            sql += "FROM\r\n";
            sql += "    TABLE_REFPERM\r\n";
            sql += "WHERE\r\n";
            sql += "    PERIOD = '" + ParamTransaction["PERIOD"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "    AND CYCLE IN ('" + CycleListLiteral(ParamTransaction["CYCLE"]) + "')\r\n";
            sql += "    AND EMP_NO BETWEEN '" + ParamEmployee["FROMEMPCODE"]?.ToString().Replace("'", "''") + "' AND '" + ParamEmployee["TOEMPCODE"]?.ToString().Replace("'", "''") + "'\r\n";
            sql += "    AND VALUE_EE <> 0\r\n";
            sql += "GROUP BY\r\n";
            sql += "    EMP_NO, FIELD, Working_Store";
            DataTable dtTableRefPerm = new DataTable();
            if (!DbConn.OpenTable(sql, ref dtTableRefPerm)) { throw new Exception(DbConn.ErrMsg); }

            // Account mapping per category and allowance code, with the description and GL type of
            // the debit and credit accounts joined from GLCODE.
            sql = "SELECT\r\n";
            sql += "    RTRIM(CATEGORY) CATEGORY,\r\n";
            sql += "    RTRIM(ALLOW_CODE) ALLOW_CODE,\r\n";
            sql += "    RTRIM(DR_ACCOUNT) GLCODE_DR,\r\n";
            sql += "    RTRIM(GC1.[DESC]) GLCODE_DR_DESC,\r\n";
            sql += "    RTRIM(GC1.GLTYPE) GLCODE_DR_GLTYPE,\r\n";
            sql += "    RTRIM(CR_ACCOUNT) GLCODE_CR, RTRIM(GC2.[DESC]) GLCODE_CR_DESC, RTRIM(GC2.GLTYPE) GLCODE_CR_GLTYPE,\r\n";
            sql += "    '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc\r\n";
            sql += "FROM\r\n";
            sql += "    GLHEADER_NEW GHN\r\n";
            sql += "    LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE\r\n";
            sql += "    LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE";
            DataTable dtGLHeaderNew = new DataTable();
            if (!DbConn.OpenTable(sql, ref dtGLHeaderNew)) { throw new Exception(DbConn.ErrMsg); }
            // The two-column key lets Rows.Find look up a mapping by category and paycode;
            // assigning it throws if the query returned a duplicate category/allowance pair.
            DataColumn[] PrimaryKeyColumns = new DataColumn[2];
            PrimaryKeyColumns[0] = dtGLHeaderNew.Columns["CATEGORY"];
            PrimaryKeyColumns[1] = dtGLHeaderNew.Columns["ALLOW_CODE"];
            dtGLHeaderNew.PrimaryKey = PrimaryKeyColumns;

            // Holds the candidate debit and credit lines for the current paycode; it is refilled
            // per transaction and must end with exactly two rows for posting to happen.
            DataTable dtGeneralLedger = new DataTable();
            dtGeneralLedger.Columns.Add("CATEGORY", typeof(String));
            dtGeneralLedger.Columns.Add("GLCODE", typeof(String));
            dtGeneralLedger.Columns.Add("GLCodeDesc", typeof(String));
            dtGeneralLedger.Columns.Add("LineDesc", typeof(String));
            dtGeneralLedger.Columns.Add("GLTYPE", typeof(String));
            dtGeneralLedger.Columns.Add("DEBIT_CREDIT", typeof(String));

            DataRow drow_TRX = null, drow_TransType = null;
            DataView Row_TIMECARD = null, Row_TABLEREFPERM = null;

            DataRow drowDR = null, drowCR = null;
            Decimal SUMTIMECARD, SUMdtTABLEREFPERM;
            string Col = string.Empty, GLCODEHEADER = string.Empty;
            object[] Key = new object[2];
            Dictionary<string, object> Param = new Dictionary<string, object>();

            // One view over dtTRX is reused, and resetting RowFilter per employee selects that
            // employee's transactions in the query's EMPCODE, PAYCODE order.
            DataView DGV_152 = dtTRX.DefaultView;
            for (int i = 0; i < dtEMP.Rows.Count; i++)
            {
                drow_TRX = dtEMP.Rows[i];

                DGV_152.RowFilter = "EMPCODE='" + drow_TRX["EMPCODE"].ToString().Trim() + "'";
                for (int j = 0; j < DGV_152.Count; j++)
                {
                    // dtMain is cleared per transaction so that it holds only the cost-centre
                    // split of the current paycode.
                    drow_TransType = DGV_152[j].Row; dtMain.Clear();
                    // Timecard split for typed, non-allowance paycodes other than CDAC and SDF:
                    // the hours in the column named by PAYCODE are summed over the employee's
                    // stores.
                    if (drow_TransType["TRANSTYPE"].ToString() != "" && drow_TransType["TRANSTYPE"].ToString() != "ALLOW" && drow_TransType["PAYCODE"].ToString() != "CDAC" && drow_TransType["PAYCODE"].ToString() != "SDF")
                    {
                        Row_TIMECARD = dtTimecard.DefaultView;
                        Row_TIMECARD.RowFilter = "EMPCODE = '" + drow_TRX["EMPCODE"]?.ToString() + "'";
                        SUMTIMECARD = decimal.Zero;
                        foreach (DataRowView drv in Row_TIMECARD) { SUMTIMECARD = SUMTIMECARD + decimal.Parse(drv[drow_TransType["PAYCODE"].ToString()].ToString()); }
                        // If the hours and the amount differ, the amount stays whole on the
                        // transaction's own cost centre; only an exact match spreads it over the
                        // stores.
                        if (SUMTIMECARD != decimal.Parse(drow_TransType["TRANSACTIONAMOUNT"].ToString()))
                        {
                            PREPARE_MAIN(drow_TRX["EMPCODE"].ToString(), drow_TransType["PAYCODE"].ToString(), decimal.Parse(drow_TransType["TRANSACTIONAMOUNT"].ToString()), drow_TransType["COSTCENTRE"].ToString(), ref dtMain);
                        }
                        else
                        {
                            foreach (DataRowView drv in Row_TIMECARD)
                            {
                                if (decimal.Parse(drv[drow_TransType["PAYCODE"].ToString()].ToString()) != decimal.Zero && SUMTIMECARD != decimal.Zero)
                                {
                                    // Share = store hours / total hours × amount, rounded to cents
                                    // away from zero. Since the total equals the amount here, each
                                    // share comes out as that store's hours: 3 and 4 hours of a
                                    // 7.00 amount give values just off 3 and 4 that round to 3.00
                                    // and 4.00. The SUMTIMECARD test avoids division by zero.
                                    Decimal TRANSACTIONAMOUNT = Decimal.Round((decimal.Parse(drv[drow_TransType["PAYCODE"].ToString()].ToString()) / SUMTIMECARD * decimal.Parse(drow_TransType["TRANSACTIONAMOUNT"].ToString())), 2, MidpointRounding.AwayFromZero); PREPARE_MAIN(drow_TRX["EMPCODE"].ToString(), drow_TransType["PAYCODE"].ToString(), TRANSACTIONAMOUNT, drv["COSTCENTRE"].ToString(), ref dtMain);
                                }
                                else { PREPARE_MAIN(drow_TRX["EMPCODE"].ToString(), drow_TransType["PAYCODE"].ToString(), decimal.Zero, drv["COSTCENTRE"].ToString(), ref dtMain); }

                                // Called after every added row on the whole of dtMain, so it sees
                                // the rows accumulated so far, not only the newest.
                                CALCULATION_BY_RAYMOND(ref dtMain);
                            }
                        }
                    }
                    else if (drow_TransType["TRANSTYPE"].ToString() == "ALLOW" && drow_TransType["PAYCODE"].ToString() != "CDAC" && drow_TransType["PAYCODE"].ToString() != "SDF" && drow_TransType["PAYCODE"].ToString() != "CPFEE" && drow_TransType["PAYCODE"].ToString() != "CPFER" && drow_TransType["PAYCODE"].ToString() != "SINDA" && drow_TransType["PAYCODE"].ToString() != "EUCF" && drow_TransType["PAYCODE"].ToString() != "LOCATION" && drow_TransType["PAYCODE"].ToString() != "MOSQ")
                    {
                        Row_TABLEREFPERM = dtTableRefPerm.DefaultView;

                        Row_TABLEREFPERM.RowFilter = "EMPCODE = '" + drow_TransType["EMPCODE"]?.ToString() + "' AND FIELD = '" + drow_TransType["PAYCODE"]?.ToString() + "'";

                        // With no matching TABLE_REFPERM row the amount is posted whole on the
                        // transaction's cost centre.
                        if (Row_TABLEREFPERM.Count == 0)
                        {
                            PREPARE_MAIN(drow_TRX["EMPCODE"].ToString(), drow_TransType["PAYCODE"].ToString(), decimal.Parse(drow_TransType["TRANSACTIONAMOUNT"].ToString()), drow_TransType["COSTCENTRE"].ToString(), ref dtMain);
                        }
                        else
                        {
                            SUMdtTABLEREFPERM = decimal.Zero;
                            foreach (DataRowView DRV_TABLEREFPERM in Row_TABLEREFPERM) { SUMdtTABLEREFPERM = SUMdtTABLEREFPERM + decimal.Parse(DRV_TABLEREFPERM["VALUE_EE"].ToString()); }
                            // A mismatch between the TABLE_REFPERM total and the transaction
                            // amount is only logged, and the split below still posts the
                            // TABLE_REFPERM values. If the log insert fails, the whole run stops
                            // with ErrMsg set and null returned.
                            if (SUMdtTABLEREFPERM != decimal.Parse(drow_TransType["TRANSACTIONAMOUNT"].ToString()))
                            {
                                string SQL = "INSERT INTO GLErrorLog VALUES ('EMPCODE = " + drow_TRX["EMPCODE"].ToString().Replace("'", "''") + ".  PAYCODE = " + drow_TransType["PAYCODE"].ToString().Replace("'", "''") + ".  P_HTRX and TABLEREFPERM is different.')";
                                if (!DbConn.ExecuteNonQuery(SQL, false))
                                {
                                    this.ErrMsg = "ERROR: 1.  " + DbConn.ErrMsg;
                                    return null;
                                }
                            }
                            foreach (DataRowView DRV_TABLEREFPERM in Row_TABLEREFPERM)
                            {
                                // A blank working store falls back to the transaction's cost
                                // centre.
                                if (string.IsNullOrEmpty(DRV_TABLEREFPERM["COSTCENTRE"].ToString()))
                                    PREPARE_MAIN(drow_TRX["EMPCODE"].ToString(), drow_TransType["PAYCODE"].ToString(), decimal.Parse(DRV_TABLEREFPERM["VALUE_EE"].ToString()), drow_TransType["COSTCENTRE"].ToString(), ref dtMain);
                                else
                                    PREPARE_MAIN(drow_TRX["EMPCODE"].ToString(), drow_TransType["PAYCODE"].ToString(), decimal.Parse(DRV_TABLEREFPERM["VALUE_EE"].ToString()), DRV_TABLEREFPERM["COSTCENTRE"].ToString(), ref dtMain);
                            }
                        }
                    }
                    else
                    {
                        // Everything else is posted whole on its own cost centre: the CPFEE and
                        // CPFER rows, CDAC, SDF and the excluded ALLOW codes.
                        PREPARE_MAIN(drow_TRX["EMPCODE"].ToString(), drow_TransType["PAYCODE"].ToString(), decimal.Parse(drow_TransType["TRANSACTIONAMOUNT"].ToString()), drow_TransType["COSTCENTRE"].ToString(), ref dtMain);

                    }

                    // The mapping is found by the category from dtEMP and the paycode of the
                    // transaction; Key is reused across iterations.
                    Key[0] = drow_TRX["CATEGORY"]; Key[1] = drow_TransType["PAYCODE"];
                    dtGeneralLedger.Clear();
                    drowDR = dtGLHeaderNew.Rows.Find(Key);

                    if (drowDR != null)
                    {
                        // The candidate ledger lines are added only when a mapping is found for
                        // this category and paycode. Otherwise the table stays empty from the
                        // Clear above.
                        if (drowDR["GLCODE_DR"].ToString().Trim() != "")
                        {
                            drowCR = dtGeneralLedger.NewRow();
                            drowCR["CATEGORY"] = drowDR["CATEGORY"].ToString().Trim(); drowCR["GLCODE"] = drowDR["GLCODE_DR"].ToString().Trim(); drowCR["GLCodeDesc"] = drowDR["GLCODE_DR_DESC"].ToString().Trim(); drowCR["LineDesc"] = drowDR["GLCODE_DR_DESC"].ToString().Trim(); drowCR["GLTYPE"] = drowDR["GLCODE_DR_GLTYPE"].ToString().Trim(); drowCR["DEBIT_CREDIT"] = "D"; dtGeneralLedger.Rows.Add(drowCR);
                        }

                        if (drowDR["GLCODE_CR"].ToString().Trim() != "")
                        {
                            drowCR = dtGeneralLedger.NewRow();
                            drowCR["CATEGORY"] = drowDR["CATEGORY"].ToString().Trim(); drowCR["GLCODE"] = drowDR["GLCODE_CR"].ToString().Trim(); drowCR["GLCodeDesc"] = drowDR["GLCODE_CR_DESC"].ToString().Trim(); drowCR["LineDesc"] = drowDR["GLCODE_CR_DESC"].ToString().Trim(); drowCR["GLTYPE"] = drowDR["GLCODE_CR_GLTYPE"].ToString().Trim(); drowCR["DEBIT_CREDIT"] = "C"; dtGeneralLedger.Rows.Add(drowCR);
                        }
                    }


                    // Posting needs both a debit and a credit account; each dtMain row is then
                    // posted once per side, giving a pair of rows.
                    if (dtGeneralLedger.Rows.Count == 2)
                    {
                        foreach (DataRow drowGLHeaderNew in dtGeneralLedger.Rows)
                        {
                            // Col, GLCODEHEADER and payLocation are reset for each side.
                            Col = drowGLHeaderNew["DEBIT_CREDIT"].ToString().Trim(); GLCODEHEADER = string.Empty; payLocation = string.Empty;
                            // With the bonus status set, CPFER is redirected to the category's
                            // BONUCPF mapping, which is read into the Temp table of the
                            // connection's DataSet; the lookup repeats for both sides. A blank
                            // BONUCPF account sets the shared PAYCODE field and logs the missing
                            // side, and if no BONUCPF row exists both codes stay empty.
                            if (drow_TransType["PAYCODE"].ToString() == "CPFER" && flag == true)
                            {
                                Param.Clear(); Param.Add("Allow_Code", "BONUCPF"); Param.Add("Category", drow_TRX["CATEGORY"].ToString());
                                GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, Param, "Temp");

                                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count != 0)
                                {
                                    GLCODEHEADER = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim(); payLocation = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                    if (DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim() == string.Empty && DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim() == string.Empty) { PAYCODE = "BONUCPF"; GLErrorLog_Insert(ref DbConn, drow_TRX["CATEGORY"].ToString().Trim(), "C"); GLErrorLog_Insert(ref DbConn, drow_TRX["CATEGORY"].ToString().Trim(), "D"); }
                                    else if (DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString() == string.Empty) { PAYCODE = "BONUCPF"; GLErrorLog_Insert(ref DbConn, drow_TRX["CATEGORY"].ToString().Trim(), "D"); }
                                    else if (DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString() == string.Empty) { PAYCODE = "BONUCPF"; GLErrorLog_Insert(ref DbConn, drow_TRX["CATEGORY"].ToString().Trim(), "C"); }
                                }
                            }
                            foreach (DataRow dr in dtMain.Rows)
                            {
                                // Zero-amount split rows are skipped, so a split made only of zero
                                // rows posts nothing.
                                if (decimal.Parse(dr["TRANSACTIONAMOUNT"].ToString()) != decimal.Zero)
                                {
                                    DataRow drow = dtResult.NewRow();

                                    drow["Debit_Credit"] = Col;
                                    drow["EMPCODE"] = drow_TRX["EMPCODE"].ToString().Trim();
                                    drow["PayCode"] = drow_TransType["PAYCODE"].ToString().Trim();
                                    drow["Category"] = drow_TRX["Category"].ToString().Trim();
                                    drow["Amount1"] = dr["TRANSACTIONAMOUNT"].ToString();
                                    drow["GLType"] = drowGLHeaderNew["GLType"].ToString().Trim();

                                    if (drow_TransType["PAYCODE"].ToString() == "CPFER" && flag == true)
                                    {
                                        // A debit-side row takes the BONUCPF debit account and
                                        // BONU is then raised. A credit-side row takes the
                                        // BONUCPF credit account.
                                        if (Col == "D")
                                        {
                                            // The account code also serves as the description in
                                            // this path.
                                            drow["GLCode"] = GLCODEHEADER;
                                            drow["GLCodeDesc"] = GLCODEHEADER;
                                            drow["LineDesc"] = drowGLHeaderNew["LineDesc"].ToString().Trim();
                                            BONU++;
                                        }
                                        else
                                        {
                                            drow["GLCode"] = payLocation;
                                            drow["GLCodeDesc"] = payLocation;
                                            drow["LineDesc"] = drowGLHeaderNew["LineDesc"].ToString().Trim();
                                        }

                                    }
                                    else
                                    {
                                        drow["GLCode"] = drowGLHeaderNew["GLCODE"].ToString().Trim();
                                        drow["GLCodeDesc"] = drowGLHeaderNew["GLCodeDesc"].ToString().Trim();
                                        drow["LineDesc"] = drowGLHeaderNew["LineDesc"].ToString().Trim();
                                    }

                                    // Runs before the cost-centre step and before the merge below,
                                    // which reads ShowDebit and ShowCredit from this row.
                                    CheckDebitCredit(ref drow);

                                    // Rows of GL type B get their cost centre from
                                    // InsertCostCentreAccordingGLPARA, which receives the row
                                    // itself; other types take the split row's cost centre.
                                    if (drow["GLType"].ToString().Trim() == "B")
                                        InsertCostCentreAccordingGLPARA(ref DbConn, drow);
                                    else
                                        drow["Cost_Centre"] = dr["COSTCENTRE"].ToString();

                                    // Profit-and-loss lines from a multi-cost-centre split are
                                    // merged when a row for the same employee, cost centre,
                                    // paycode and side already exists. The amount is added to the
                                    // matched row, on the debit side when its credit column reads
                                    // "0".
                                    if (dtMain.Rows.Count > 1 && drowGLHeaderNew["GLTYPE"].ToString().Trim() == "P")
                                    {
                                        // A matched row absorbs the amount and the new row is
                                        // never added, so it stays detached. For example, two
                                        // TABLE_REFPERM rows of 50.00 and 20.00 with blank stores
                                        // both fall back to the transaction's cost centre, and the
                                        // second is folded into the first.
                                        DataRow[] drows = dtResult.Select("EMPCODE='" + drow["EMPCODE"].ToString().Trim() + "' AND Cost_Centre='" + drow["Cost_Centre"].ToString().Trim() + "' AND PayCode='" + drow["PayCode"].ToString() + "' AND Debit_Credit='" + drow["Debit_Credit"].ToString() + "'");
                                        if (drows.Length != 0)
                                        {
                                            if (drows[0]["ShowCredit"].ToString() == "0")
                                                drows[0]["ShowDebit"] = Convert.ToString(Convert.ToDecimal(drow["ShowDebit"].ToString()) + Convert.ToDecimal(drows[0]["ShowDebit"].ToString()));
                                            else
                                                drows[0]["ShowCredit"] = Convert.ToString(Convert.ToDecimal(drow["ShowCredit"].ToString()) + Convert.ToDecimal(drows[0]["ShowCredit"].ToString()));
                                        }
                                        else
                                        {
                                            // Excel output grouped by Cost_Centre and all
                                            // non-excel output go through SumAndInsert; other
                                            // Excel groupings add each row as it is.
                                            if (Parameter["Method"].ToString() == "excel")
                                                if (Parameter["GroupBy"].ToString() == "Cost_Centre") SumAndInsert(drow, dtResult); else dtResult.Rows.Add(drow);
                                            else
                                                SumAndInsert(drow, dtResult);
                                        }
                                    }
                                    else
                                    {
                                        if (Parameter["Method"].ToString() == "excel")
                                            if (Parameter["GroupBy"].ToString() == "Cost_Centre") SumAndInsert(drow, dtResult); else dtResult.Rows.Add(drow);
                                        else
                                            SumAndInsert(drow, dtResult);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a complete mapping nothing is posted for this paycode, and when
                        // no mapping line exists at all both sides are logged for the category.
                        if (dtGeneralLedger.Rows.Count == 0) { GLErrorLog_Insert(ref DbConn, drow_TRX["CATEGORY"].ToString().Trim(), "C"); GLErrorLog_Insert(ref DbConn, drow_TRX["CATEGORY"].ToString().Trim(), "D"); }
                        else if (Col == "D") GLErrorLog_Insert(ref DbConn, drow_TRX["CATEGORY"].ToString().Trim(), "C"); else GLErrorLog_Insert(ref DbConn, drow_TRX["CATEGORY"].ToString().Trim(), "D");
                    }
                }
            }
            // SortBy is used as a DataView sort expression, and ToTable copies the rows in that
            // order into the returned DataSet.
            DataView dv = new DataView(dtResult);
            dv.Sort = Parameter["SortBy"].ToString();
            DataSet dsGL = new DataSet();
            dsGL.Tables.Add((dv.ToTable()));

            // The session keeps the unsorted table. HttpContext.Current is null outside a web
            // request, so this line needs one.
            HttpContext.Current.Session["dtResult"] = dtResult;

            return dsGL;
        }

        /// <summary>
        /// Turns a cycle list whose values are separated by ',' into the inside of a quoted SQL IN
        /// list: each piece has its quotes doubled and the pieces are joined again with ','. For
        /// example, A','B stays A','B and the query gets IN ('A','B'), while O'X becomes O''X. A
        /// null value returns null, which concatenates as empty and yields IN ('').
        /// </summary>
        private static string CycleListLiteral(object value)
        {
            string text = value?.ToString();
            if (text == null) return null;
            return string.Join("','", text.Split(new[] { "','" }, StringSplitOptions.None).Select(s => s.Replace("'", "''")));
        }
    }
}
