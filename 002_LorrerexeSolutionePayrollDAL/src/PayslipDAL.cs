using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PayslipDAL
    {
        /// <summary>
        /// Parameter dictionary shared by every method of the instance; each statement builds a
        /// fresh one just before it runs, and getLeaveInfo sets it to null when it finishes. Keys
        /// carry the dbconn.ParamSyntax prefix so they match the placeholders produced by the "@"
        /// replacement applied to each SQL string.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "PAYSLIP";

        public PayslipDAL()
        {
        }

        /// <summary>
        /// Stores one generated payslip PDF for an employee, period and cycle as a TPAYSLIP row and
        /// returns the bool that ExecuteNonQuery reports. The employee number comes from
        /// reportUtil.EmpNo, so the caller sets it per employee before each call. Any exception
        /// from the insert is rethrown to the caller.
        /// </summary>
        public bool Save_PDF_TO_SQL(Period period, Cycle cycle, ReportUtility reportUtil, DbConnect dbconn)
        {
            // The PDF data is not passed as a parameter: the text of reportUtil.sPdfData is
            // appended as the last VALUES item, so it must already be in a form the database
            // accepts as a value expression. The user column is always the literal 'USER'.
            string sSQL = "INSERT INTO TPAYSLIP(EMPCODE, PERIOD, CYCLE, USERID, TPAYSLIP) VALUES(@EmpID,@Period,@Cycle,'USER'," + reportUtil.sPdfData + ")";
            // Every "@" in the statement text is replaced with dbconn.ParamSyntax, including any
            // "@" inside the appended PDF text, and the dictionary keys below are built with the
            // same prefix so placeholder and key names line up. The same replace-then-build
            // pattern is used before nearly every statement in this class.
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EmpID", reportUtil.EmpNo},
                {dbconn.ParamSyntax + "Cycle", cycle.sCycle},
                {dbconn.ParamSyntax + "Period", period.Value}
            };
            try
            {
                bool result = dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes stored PDF rows from TPAYSLIP for one period and cycle alias, limited to
        /// employees whose EMPLOYEE.COMPANYCODE equals company.Code. Nothing is returned;
        /// exceptions from the delete are rethrown, and the local DataTable is not used.
        /// </summary>
        public void Delete_Tpayslip(Company company, Cycle cycle, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sSQL = String.Empty;

            try
            {
                sSQL = "DELETE FROM TPAYSLIP WHERE PERIOD = @Period AND CYCLE=@CycleAlias AND EMPCODE in (SELECT EMP_NO from EMPLOYEE WHERE COMPANYCODE= @CompanyCode);";
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                    {
                        {dbconn.ParamSyntax + "Period", period.Value},
                        {dbconn.ParamSyntax + "CycleAlias", cycle.CycleAlias},
                        {dbconn.ParamSyntax + "CompanyCode", company.Code}
                    };
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same delete as Delete_Tpayslip but with an extra employee restriction taken from
        /// query.XQuery. The XQuery text is appended straight after the join condition inside the
        /// subquery, so it must be empty or begin with a conjunction such as " AND ...", and it can
        /// refer to EMPLOYEE and TPAYSLIP columns.
        /// </summary>
        public void Delete_Tpayslip_Xquery(Company company, Cycle cycle, Period period, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sSQL = String.Empty;

            try
            {
                // A row is deleted only if its EMPCODE passes both subqueries: the one filtered by
                // the XQuery fragment and the one limited to the company code.
                sSQL = "DELETE FROM TPAYSLIP WHERE PERIOD = @Period AND CYCLE=@CycleAlias AND EMPCODE in (SELECT EMP_NO from TPAYSLIP,EMPLOYEE WHERE TPAYSLIP.EMPCODE=EMPLOYEE.EMP_NO" + query.XQuery + ") AND EMPCODE in (SELECT EMP_NO from EMPLOYEE WHERE COMPANYCODE= @CompanyCode);";
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                    {
                        {dbconn.ParamSyntax + "Period", period.Value},
                        {dbconn.ParamSyntax + "CycleAlias", cycle.CycleAlias},
                        {dbconn.ParamSyntax + "CompanyCode", company.Code}
                    };
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds all payslip work tables for one period and cycle and returns a DataSet holding
        /// the left and right line tables plus the scratch tables of the last employee processed.
        /// The order is: clear the work tables, fill left and right line items from stored
        /// procedures, merge right items into left rows by employee, then loop over the selected
        /// employees to add MVC text, padding rows, cycle gross lines, summary rows, leave rows and
        /// payment mode. DetailRecordsPerPage is passed by ref and set to the lines-per-page value
        /// used for padding. Any non-empty dbconn.ErrMsg after a checked call is thrown as an
        /// exception, which stops the run part way.
        /// </summary>
        public DataSet PrepareData(Period period, Cycle cycle, Company company, ReportUtility reportUtil, Query query, ref int DetailRecordsPerPage, DbConnect dbconn)
        {
            String sValue, sValue2, sValue3 = String.Empty, sType_ = String.Empty, sPaymentMode;
            double LNewSalary;
            // sSQL starts as a bare column list and is finished later with a FROM/WHERE clause
            // chosen by company. sWageQuery joins the employee range filter from the sSQL helper
            // (which also rewrites reportUtil.OrderBy), the XQuery and UQuery fragments and the
            // hidden-wage filter; it is sent to the stored procedures as GroupQuery and appended
            // to the employee list query.
            String sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.HIRED_DATE, EMPLOYEE.PAY_TYPE ", sWageQuery = this.sSQL(reportUtil) + query.XQuery + query.UQuery + GetWQuery(query);
            int val = 0;

            // Picks the DECIMALPLACES value passed to the procedures. For the one company name
            // that this class special-cases throughout, the value is 2 when EnableRateFreqBasic is
            // "1" and 3 otherwise; every other company gets 2.
            if (reportUtil.EnableRateFreqBasic == "1" && company.Name == "TORMENEX")
                { val = 2; }
            else if (!String.IsNullOrEmpty(company.Name) && company.Name == "TORMENEX")
                { val = 3; }
            else
                { val = 2; }
            // Every run starts from empty work tables. PAYSLIP and PAYSLIP_CYB are also
            // identity-reseeded so their IDs restart; the merge loop below finds PAYSLIP rows by
            // ID, and the report queries sort by ID to keep insertion order. A failure is reported
            // through dbconn.ErrMsg, which is checked after each call and turned into an
            // exception.
            dbconn.ExecuteNonQuery("DELETE FROM PAYSLIP; DBCC CHECKIDENT (PAYSLIP, RESEED, 0)", dbconn.dbTrans);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            dbconn.ExecuteNonQuery("DELETE FROM PAYSLIP_CYB; DBCC CHECKIDENT (PAYSLIP_CYB, RESEED, 0)", dbconn.dbTrans);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            dbconn.ExecuteNonQuery("DELETE FROM TMP_BANK_RPT", dbconn.dbTrans);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            dbconn.ExecuteNonQuery("DELETE FROM PAYSLIP_PAYMENTMODE", dbconn.dbTrans);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            dbconn.ExecuteNonQuery("DELETE FROM PAYSLIP_CYCLEGROSSCPF", dbconn.dbTrans);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            // PAYSLIPDM_MVC is cleared too; one row per employee is written into it later and read
            // back by the SQLDM columns of the report queries.
            dbconn.ExecuteNonQuery("DELETE FROM PAYSLIPDM_MVC", dbconn.dbTrans);

            // The DataSet is both the return value and a holder for per-employee scratch tables;
            // each scratch table is removed by name and re-added after every refill.
            DataSet dsPaySlip = new DataSet();

            DataTable dtLeftData2 = new DataTable("dtLeft");
            DataTable dtRightData2 = new DataTable("dtRight");
            DataTable dtEmp2 = new DataTable("dtEmployee");
            DataTable dtEmpMVC2 = new DataTable("dtDMPaySlipMVC");
            DataTable dtEmpPros2 = new DataTable("dtEmpPros");
            DataTable dtAdjust2 = new DataTable("dtAdjustPaySlip");
            DataTable dtCGC2 = new DataTable("dtCycleGrossCPF");
            DataTable dtYTD2 = new DataTable("dtPaySlipYTD");
            DataTable dtCPFWages2 = new DataTable("dtCPFWages");
            DataTable dt2 = new DataTable("dtSDFFWL");
            DataTable dtEmpTrx2 = new DataTable("dtEmpTrx");
            // One dictionary serves both line-item procedures. Several values are SQL fragments
            // chosen by flag, not data: with PrintZeroPayEmployee true the HAVING and AND
            // fragments keep rows whose AMT_EE sums or values are zero, otherwise non-zero
            // (positive for allowances, negative for deductions). The IsNullOrEmpty test on a
            // bool's text always passes, so each flag alone decides. SUMALLOW and GROUPBY switch
            // together between summed and per-amount allowance rows.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.Value},
                {dbconn.ParamSyntax + "xPERIOD", period.XPeriod},
                {dbconn.ParamSyntax + "GroupQuery", sWageQuery},
                {dbconn.ParamSyntax + "DESC1", (!String.IsNullOrEmpty(company.Name) && company.Name == "TORMENEX" ? "Basic Wage" : "BASIC WAGE")},
                {dbconn.ParamSyntax + "DESC2", (!String.IsNullOrEmpty(company.Name) && company.Name == "TORMENEX" ? "CPF Employee" : "EMPLOYEE CPF")},
                {dbconn.ParamSyntax + "Cycle", cycle.cCycles},
                {dbconn.ParamSyntax + "PrintZeroPayEmployee", (!String.IsNullOrEmpty(reportUtil.PrintZeroPayEmployee.ToString()) && reportUtil.PrintZeroPayEmployee ? "HAVING SUM(P_HTRX.AMT_EE) = 0" : "HAVING SUM(P_HTRX.AMT_EE) <> 0")},
                {dbconn.ParamSyntax + "DECIMALPLACES", val},
                {dbconn.ParamSyntax + "PROFILE", reportUtil.profilecode},
                {dbconn.ParamSyntax + "QUERYZEROPAY", (!String.IsNullOrEmpty(reportUtil.PrintZeroPayEmployee.ToString()) && reportUtil.PrintZeroPayEmployee ? "AND P_HTRX.AMT_EE=0 " : "AND P_HTRX.AMT_EE <> 0")},
                {dbconn.ParamSyntax + "QUERYZEROPAY_ALW", (!String.IsNullOrEmpty(reportUtil.PrintZeroPayEmployee.ToString()) && reportUtil.PrintZeroPayEmployee ? "HAVING SUM(P_HTRX.AMT_EE) = 0" : "AND P_HTRX.AMT_EE > 0")},
                {dbconn.ParamSyntax + "QUERYZEROPAY_DEDU", (!String.IsNullOrEmpty(reportUtil.PrintZeroPayEmployee.ToString()) && reportUtil.PrintZeroPayEmployee ? "HAVING SUM(P_HTRX.AMT_EE) = 0" : "AND P_HTRX.AMT_EE < 0")},
                {dbconn.ParamSyntax + "SUMALLOW", (!String.IsNullOrEmpty(reportUtil.SumAllow.ToString()) && reportUtil.SumAllow ? "SUM(P_HTRX.AMT_EE)" : "P_HTRX.AMT_EE")},
                {dbconn.ParamSyntax + "EXCLUDEBIK", (reportUtil.IncludeBenefitInKind ? "" : "AND (ALLOWNCE.IS_NPITEM IS NULL OR ALLOWNCE.IS_NPITEM NOT IN('T')) ")},
                {dbconn.ParamSyntax + "GROUPBY", (!String.IsNullOrEmpty(reportUtil.SumAllow.ToString()) && reportUtil.SumAllow ? "" : ",P_HTRX.AMT_EE")}
            };

            // Left-side line items come from a separate procedure for the special-cased company;
            // both fill dtLeft with the same shared parameters.
            if (company.Name == "TORMENEX")
            {
                dbconn.ExecuteStoredProcedure("sp_PayslipLeft_TORMENEX", dtLeftData2, param);
            }
            else
            {
                dbconn.ExecuteStoredProcedure("sp_PayslipLeft", dtLeftData2, param);
            }

            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            // Right-side line items always come from one procedure, whatever the company.
            dbconn.ExecuteStoredProcedure("sp_PayslipRight", dtRightData2, param);

            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            // Sorting of Right table data
            DataView dv = new DataView(dtRightData2);
            // Right-side rows are ordered by RATE2 before merging, so the order in which they fill
            // free slots on the left follows RATE2.
            dv.Sort = "RATE2";

            // Add 2 table into the fianl dataset.
            dsPaySlip.Tables.Add(dtLeftData2);
            // The sorted copy keeps the table name dtRight, which the merge loop below looks up by
            // name.
            dsPaySlip.Tables.Add(dv.ToTable());

            // Copy 2nd half of the Right Data into Left table
            int LeftRecordNo = 0;
            // Folds every right-side item into the left layout. For each right row, the first left
            // row of the same employee whose DESC2 is still empty receives the right-side columns;
            // if none is free, a new PAYSLIP row holding only the right-side columns is inserted.
            // Example: an employee with 3 left rows and 5 right items fills DESC2 on those 3 rows
            // and gets 2 new rows.
            for (int i = 0; i < dsPaySlip.Tables["dtRight"].Rows.Count; i++)
            {
                // The in-memory left table serves as the record of which rows already hold a right
                // item; the employee number is placed in quotes inside the Select filter text.
                DataRow[] _drLeftCheck = dsPaySlip.Tables["dtLeft"].Select("EMP_NO='" + dsPaySlip.Tables["dtRight"].Rows[i]["EMP_NO"].ToString() + "' and DESC2 IS NULL");
                if (_drLeftCheck.Length > 0)
                {
                    String sSQL1 = "UPDATE PAYSLIP SET HOURS2=@HOURS2,DAYS2=@DAYS2,DESC2=@DESC2,RATE2=@RATE2,AMT2=@AMT2,TYPE2=@TYPE2,ITEMTYPE2=@ITEMTYPE2 WHERE ID=@ID AND EMP_NO=@EMP_NO";
                    sSQL1 = sSQL1.Replace("@", dbconn.ParamSyntax);
                    // The PAYSLIP ID of the free row is used both for the UPDATE and, minus one,
                    // as the index into dtLeft. Writing DESC2 in memory marks the slot as taken so
                    // the next right item of the same employee moves to the following row. The
                    // indexing assumes dtLeft row n holds the PAYSLIP row with ID n+1, which is
                    // why the table is reseeded before the procedures run.
                    LeftRecordNo = Convert.ToInt32(_drLeftCheck[0]["ID"]);
                        dsPaySlip.Tables["dtLeft"].Rows[LeftRecordNo - 1]["DESC2"] = dsPaySlip.Tables["dtRight"].Rows[i]["DESC2"].ToString().Trim();

                    param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "ID", LeftRecordNo},
						{dbconn.ParamSyntax + "EMP_NO", dsPaySlip.Tables["dtRight"].Rows[i]["EMP_NO"].ToString().Trim()},
						{dbconn.ParamSyntax + "HOURS2", dsPaySlip.Tables["dtRight"].Rows[i]["HOURS2"].ToString().Trim()},
						{dbconn.ParamSyntax + "DAYS2", dsPaySlip.Tables["dtRight"].Rows[i]["DAYS2"].ToString().Trim()},
						{dbconn.ParamSyntax + "DESC2", dsPaySlip.Tables["dtRight"].Rows[i]["DESC2"].ToString().Trim()},
						{dbconn.ParamSyntax + "RATE2", dsPaySlip.Tables["dtRight"].Rows[i]["RATE2"].ToString().Trim()},
						{dbconn.ParamSyntax + "AMT2", dsPaySlip.Tables["dtRight"].Rows[i]["AMT2"].ToString().Trim()},
						{dbconn.ParamSyntax + "TYPE2", dsPaySlip.Tables["dtRight"].Rows[i]["TYPE2"].ToString().Trim()},
						{dbconn.ParamSyntax + "ITEMTYPE2", dsPaySlip.Tables["dtRight"].Rows[i]["ITEMTYPE2"].ToString().Trim()}
					};
                    // The update is keyed on both ID and EMP_NO, so only the row picked above
                    // changes.
                    dbconn.ExecuteNonQuery(sSQL1, dbconn.dbTrans, param);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                else
                {
                    // The new row takes USERID, PERIOD and CYCLE from the right row; its left-side
                    // columns stay empty.
                    String sSQL1 = "INSERT INTO PAYSLIP (USERID,PERIOD,CYCLE,EMP_NO,HOURS2,DAYS2,DESC2,RATE2,AMT2,TYPE2,ITEMTYPE2) VALUES (@USERID,@PERIOD,@CYCLE,@EMP_NO,@HOURS2,@DAYS2,@DESC2,@RATE2,@AMT2,@TYPE2,@ITEMTYPE2)";
                    sSQL1 = sSQL1.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "USERID", dsPaySlip.Tables["dtRight"].Rows[i]["USERID"].ToString().Trim()},
						{dbconn.ParamSyntax + "PERIOD", dsPaySlip.Tables["dtRight"].Rows[i]["PERIOD"].ToString().Trim()},
						{dbconn.ParamSyntax + "CYCLE", dsPaySlip.Tables["dtRight"].Rows[i]["CYCLE"].ToString().Trim()},
						{dbconn.ParamSyntax + "EMP_NO", dsPaySlip.Tables["dtRight"].Rows[i]["EMP_NO"].ToString().Trim()},
						{dbconn.ParamSyntax + "HOURS2", dsPaySlip.Tables["dtRight"].Rows[i]["HOURS2"].ToString().Trim()},
						{dbconn.ParamSyntax + "DAYS2", dsPaySlip.Tables["dtRight"].Rows[i]["DAYS2"].ToString().Trim()},
						{dbconn.ParamSyntax + "DESC2", dsPaySlip.Tables["dtRight"].Rows[i]["DESC2"].ToString().Trim()},
						{dbconn.ParamSyntax + "RATE2", dsPaySlip.Tables["dtRight"].Rows[i]["RATE2"].ToString().Trim()},
						{dbconn.ParamSyntax + "AMT2", dsPaySlip.Tables["dtRight"].Rows[i]["AMT2"].ToString().Trim()},
						{dbconn.ParamSyntax + "TYPE2", dsPaySlip.Tables["dtRight"].Rows[i]["TYPE2"].ToString().Trim()},
						{dbconn.ParamSyntax + "ITEMTYPE2", dsPaySlip.Tables["dtRight"].Rows[i]["ITEMTYPE2"].ToString().Trim()}
					};
                    dbconn.ExecuteNonQuery(sSQL1, dbconn.dbTrans, param);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
            }

            // Continue to the 2 part of the writing of the report
            if (company.Name == "TORMENEX")
            {
                // For the special-cased company the employee list comes from P_HTRX alone,
                // filtered on the transaction period. DISTINCT collapses the many transaction rows
                // per employee into one row each.
                sSQL += "FROM EMPLOYEE EMPLOYEE INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE " +
                    "WHERE PERIOD=@Period " + sWageQuery;
            }
            else
            {
                // Other companies also join EMPSERV, filter on its PERIOD and add its COMPANY
                // column to the employee list.
                sSQL += ", EMPSERV.COMPANY " + 
                "FROM EMPLOYEE EMPLOYEE INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE " +
                    "INNER JOIN EMPSERV EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO " +
                    "WHERE EMPSERV.PERIOD=@Period " + sWageQuery;
            }
            // The replacement runs after sWageQuery is appended, so any "@" in the filter
            // fragments is converted as well.
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "Period", period.Value}
					};
            // dtEmployee drives the per-employee loop; an empty result means the loop is skipped
            // and only the final updates run.
            dbconn.FillTable(sSQL, dbconn.dbTrans, dtEmp2, param);
            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            dsPaySlip.Tables.Add(dtEmp2);

            // Everything inside this loop handles one employee, yet several statements in it (the
            // FACTOR_UNIT reset, zero-pay cleanup and the YTD reset) act on the whole PAYSLIP or
            // PAYSLIP_CYB table and simply run again for each employee.
            foreach (DataRow dr in dsPaySlip.Tables["dtEmployee"].Rows)
            {
                string sType_1 = string.Empty;
                // Reads TENURE_SERV from EMPLOYMT into sType_1, which later chooses between the
                // two cycle mappings of the special-cased company's gross/CPF block.
                sSQL = "SELECT TENURE_SERV FROM  EMPLOYMT WHERE EMP_NO=@EMP_NO AND EFFECTIVE_DATE <= @XPeriod";
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()},
						{dbconn.ParamSyntax + "XPeriod", period.XPeriod}
					};
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref sType_1, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                double LBasicAmt = 0;
                double LMVCAmt = 0;
                double LBasicWage = 0;
                double LMVCRate = 0;
                double LMBasicRate = 0;
                // The Employee object only carries number and name for the queries and bank rows
                // of this iteration.
                Employee employee = new Employee();
                employee.No = dr["EMP_NO"].ToString().Trim();
                employee.EmpName = dr["EMP_NAME"].ToString().Trim();

                // Sums BASIC, NVC and BASICNVC wage transactions of this employee for the period,
                // company and cycle filter, skipping trial-run rows. The HAVING clause keeps only
                // zero sums when PrintZeroPayEmployee is set and only non-zero sums otherwise.
                sSQL = "SELECT P_HTRX.PAYCODE, SUM(P_HTRX.AMT_EE) AS AMT " +
                    "FROM P_HTRX P_HTRX " +
                    "WHERE P_HTRX.PAYCODE IN('BASIC', 'NVC', 'BASICNVC') AND P_HTRX.TRANSTYPE = 'WAGES' " +
                    "AND P_HTRX.PERIOD=@Period " + GetCompanyQuery("P_HTRX", company) +
                    "AND " + cycle.cCycles + " " +
                    "AND P_HTRX.EMPCODE=@EMPCODE " +
                    "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                    "GROUP BY P_HTRX.PAYCODE ";
                if (reportUtil.PrintZeroPayEmployee)
                    sSQL += "HAVING SUM(P_HTRX.AMT_EE) = 0";
                else
                    sSQL += "HAVING SUM(P_HTRX.AMT_EE) <> 0";
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "Period", period.Value},
						{dbconn.ParamSyntax + "EMPCODE", employee.No}
					};
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtEmpMVC2, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // A DataTable cannot be added twice to the same DataSet, so the previous instance
                // is removed by name before the refilled one is added.
                if (dsPaySlip.Tables.Contains("dtDMPaySlipMVC")) dsPaySlip.Tables.Remove("dtDMPaySlipMVC");
                dsPaySlip.Tables.Add(dtEmpMVC2);
                // LBasicAmt takes the summed amount of the BASIC paycode; a DBNull amount counts
                // as 0.
                foreach (DataRow dr1 in dsPaySlip.Tables["dtDMPaySlipMVC"].Rows)
                {
                    if (dr1["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        LBasicAmt = Convert.ToDouble(Convert.IsDBNull(dr1["AMT"]) ? 0 : dr1["AMT"]);
                    }
                }

                LNewSalary = 0;

                // Takes the EMP_PROS row of the latest CAREERID whose PAY_EFFECTIVE_DATE is on or
                // before XPeriod; missing NVCACCUM, NVCMAX and NEW_SALARY values become 0.
                sSQL = "SELECT TOP 1 ISNULL(NVCACCUM, 0) AS NVC, ISNULL(NVCMAX, 0) AS NVCMAX, ISNULL(NEW_SALARY, 0) AS NEW_SALARY " +
                       "FROM EMP_PROS " +
                       "WHERE EMP_PROS.CAREERID = " +
                       "(SELECT TOP 1 X.CAREERID FROM EMP_PROS X " +
                       "WHERE X.PAY_EFFECTIVE_DATE <= @XPeriod " +
                       "AND X.EMP_NO=@EMP_NO " +
                       "ORDER BY X.PAY_EFFECTIVE_DATE DESC)";
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "XPeriod", period.XPeriod},
						{dbconn.ParamSyntax + "EMP_NO", employee.No}
					};
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtEmpPros2, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                if (dsPaySlip.Tables.Contains("dtEmpPros")) dsPaySlip.Tables.Remove("dtEmpPros");
                dsPaySlip.Tables.Add(dtEmpPros2);
                foreach (DataRow dr2 in dsPaySlip.Tables["dtEmpPros"].Rows)
                {
                    // Worked example: NEW_SALARY 3000, NVCMAX 10 and NVC 300 give LMVCRate 10,
                    // LMBasicRate 100 - 10 = 90, LMVCAmt 300 and LBasicWage 3000 - 300 = 2700. If
                    // no row comes back, all stay 0.
                    LNewSalary = Convert.ToDouble(Convert.IsDBNull(dr2["NEW_SALARY"]) ? 0 : dr2["NEW_SALARY"]);
                    LMVCRate = Convert.ToDouble(Convert.IsDBNull(dr2["NVCMAX"]) ? 0 : dr2["NVCMAX"]);
                    LMBasicRate = 100 - LMVCRate;
                    LMVCAmt = Convert.ToDouble(Convert.IsDBNull(dr2["NVC"]) ? 0 : dr2["NVC"]);
                    LBasicWage = LNewSalary - LMVCAmt;
                }

                sValue = String.Empty;
                // With the example figures the texts become "Monthly Basic Salary 3,000.00" and
                // "MVC (10.00%)  300.00  MBS (90.00%)  2,700.00"; the number format follows the
                // current culture.
                sValue = "Monthly Basic Salary " + LNewSalary.ToString("#,##0.00");
                sValue2 = String.Empty;
                sValue2 = "MVC (" + LMVCRate.ToString("#,##0.00") + "%)  " + LMVCAmt.ToString("#,##0.00") + "  MBS (" + LMBasicRate.ToString("#,##0.00") + "%)  " + LBasicWage.ToString("#,##0.00");
                // For the all-'B' and all-'S' cycle filters both texts are blanked, so the report
                // shows no monthly-basic or MVC line for those runs.
                if (cycle.cCycles.Trim() == "CYCLE IN ('B', 'B', 'B', 'B')" || cycle.cCycles.Trim() == "CYCLE IN ('S', 'S', 'S', 'S')")
				{
					sValue = "";
					sValue2 = "";
				}
                // Exactly one PAYSLIPDM_MVC row is written per employee, with blank texts when
                // LMVCAmt is 0; the report queries read it back through SQLDM as MVC_DESC and
                // MTHBASIC_DESC.
                if (LMVCAmt == 0)
                {
                    sSQL = "INSERT INTO PAYSLIPDM_MVC(EMP_NO, [CYCLE], [DESC], ODR, DESC0) VALUES(@EMP_NO,'E','',0, '')";
                }
                else
                {
                    sSQL = "INSERT INTO PAYSLIPDM_MVC(EMP_NO, [CYCLE], [DESC], ODR, DESC0) VALUES(@EMP_NO,'E',@sMVC,0,@sMonthlyBasic)";
                }
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()},
						{dbconn.ParamSyntax + "sMVC", sValue2},
						{dbconn.ParamSyntax + "sMonthlyBasic", sValue}
					};
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // MvcOpt decides how the '  - MVC' and '  - BASE WAGE' lines produced by the
                // procedures appear; values other than "0" to "4" leave them as they are.
                switch (reportUtil.MvcOpt.Trim())
                {
                    // The '  - MVC' row's DESC1 becomes "INCLUDING MVC ( rate )" using its own
                    // RATE1, then that row's RATE1 is blanked and the '  - BASE WAGE' row is
                    // removed. The blanking finds the row by the new 'INCLUDI%' prefix, so it must
                    // run after the first update.
                    case "0":
                        // Include MVC
                        sSQL = "UPDATE PAYSLIP SET DESC1='INCLUDING MVC ( ' + (SELECT RATE1 FROM PAYSLIP WHERE EMP_NO=P.EMP_NO AND TYPE1=@sType AND DESC1='  - MVC') + ' )' " +
                            "FROM PAYSLIP P WHERE TYPE1=@sType AND DESC1='  - MVC' AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "sType", sType_},
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        sSQL = "UPDATE PAYSLIP SET RATE1='' WHERE TYPE1=@sType AND DESC1 LIKE 'INCLUDI%' AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "sType", sType_},
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        sSQL = "DELETE FROM PAYSLIP WHERE DESC1='  - BASE WAGE' AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        break;
                    // The '  - BASE WAGE' row is removed only when this employee has no '  - MVC'
                    // row.
                    case "1":
                        // Not Include MVC
                        sSQL = "DELETE FROM PAYSLIP WHERE DESC1='  - BASE WAGE' AND EMP_NO NOT IN(SELECT EMP_NO FROM PAYSLIP WHERE DESC1='  - MVC') AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        break;
                    // After the same conditional removal, the '  - MVC' label gains a percentage:
                    // RATE1 of the MVC row divided by AMT1 of the 'BASIC WAGE' row, times 100,
                    // rounded to whole units. Example: RATE1 300 and AMT1 3000 give 10, shown as "
                    // - MVC ( 10% ) " apart from how the database renders the rounded money value.
                    case "2":
                        // MVC as Basic Wage
                        sSQL = "DELETE FROM PAYSLIP WHERE DESC1='  - BASE WAGE' AND EMP_NO NOT IN(SELECT EMP_NO FROM PAYSLIP WHERE DESC1='  - MVC') AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        sSQL = "UPDATE PAYSLIP" + Environment.NewLine +
                            "SET DESC1='  - MVC ( ' + CONVERT(varchar, ROUND(((SELECT CONVERT(money, RATE1) FROM PAYSLIP" + Environment.NewLine +
                            "                         WHERE EMP_NO=P.EMP_NO AND TYPE1=@sType AND DESC1='  - MVC') /                         (SELECT CONVERT(money, AMT1) FROM PAYSLIP                          WHERE EMP_NO=P.EMP_NO AND TYPE1=@sType AND DESC1='BASIC WAGE') * 100), 0)) + '% ) ' FROM PAYSLIP P WHERE TYPE1=@sType AND DESC1='  - MVC' AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "sType", sType_},
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        break;
                    case "3":
                        // NO MVC in Payslip
                        sSQL = "DELETE FROM PAYSLIP WHERE DESC1='  - MVC' OR DESC1='  - BASE WAGE' AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        break;
                    // Same percentage as option "2" but written as "INCLUSIVE OF n% MVC"; the
                    // RATE1 of that row is then blanked, found by the new 'INCLUSI%' prefix, and
                    // the '  - BASE WAGE' row is removed.
                    case "4":
                        // Inclusive of MVC % instead of the '  - MVC' %
                        sSQL = "UPDATE PAYSLIP" + Environment.NewLine +
                            "SET DESC1='INCLUSIVE OF ' + CONVERT(varchar, ROUND(((SELECT CONVERT(money, RATE1) FROM PAYSLIP" + Environment.NewLine +
                            "                         WHERE EMP_NO=P.EMP_NO AND TYPE1=@sType AND DESC1='  - MVC') /                         (SELECT CONVERT(money, AMT1) FROM PAYSLIP                          WHERE EMP_NO=P.EMP_NO AND TYPE1=@sType AND DESC1='BASIC WAGE') * 100), 0)) + '% MVC' FROM PAYSLIP P WHERE TYPE1=@sType AND DESC1='  - MVC' AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "sType", sType_},
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        sSQL = "UPDATE PAYSLIP SET RATE1='' WHERE TYPE1=@sType AND DESC1 LIKE 'INCLUSI%' AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "sType", sType_},
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        sSQL = "DELETE FROM PAYSLIP WHERE DESC1='  - BASE WAGE' AND EMP_NO=@EMP_NO ";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
					    {
						    {dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
					    };
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                        break;
                    default:
                        // Other options.
                        break;
                }

                // FACTOR_UNIT is kept only on rows whose TYPE1 is 'B' or 'C'; the update covers
                // the whole table on every pass.
                sSQL = "UPDATE PAYSLIP SET FACTOR_UNIT=NULL WHERE TYPE1 NOT IN('B','C');";
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // In zero-pay mode rows with no left or right amount are removed table-wide,
                // except lines whose DESC1 starts with "BASIC" and 'Z' filler rows; the BASIC
                // lines then lose their hours, days and entire right half so they print as bare
                // zero lines.
                if (reportUtil.PrintZeroPayEmployee)
                {
                    sSQL = "DELETE FROM PAYSLIP" + Environment.NewLine +
                        "WHERE (AMT1 = 0 OR AMT1 IS NULL) AND (AMT2 = 0 OR AMT2 IS NULL) AND UPPER(LEFT(DESC1, 5)) <> 'BASIC' AND TYPE1 <> 'Z'";
                    dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }

                    sSQL = "UPDATE PAYSLIP" + Environment.NewLine +
                        "SET DAYS=0.00, HOURS=0.00, HOURS2=NULL, DAYS2=NULL, DESC2=NULL, " +
                        "    RATE2=NULL, AMT2=NULL, ITEMTYPE2=NULL WHERE UPPER(LEFT(DESC1, 5)) = 'BASIC' AND TYPE1 <> 'Z'";
                    dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }

                if (reportUtil.PrintChecking == false)
                {
                    // Lines per page: 10 for dot-matrix and 15 otherwise for the special-cased
                    // company. For other companies both outcomes of the PrintSize test are 10, so
                    // the value is always 10.
                    if (company.Name == "TORMENEX")
                    {
                        if (reportUtil.PrintDotMatrix)
                            DetailRecordsPerPage = 10;
                        else
                            DetailRecordsPerPage = 15;
                    }
                    else
                        DetailRecordsPerPage = (reportUtil != null && !String.IsNullOrEmpty(reportUtil.PrintSize)) && reportUtil.PrintSize.Trim() == "4.0" ? 10 : 10;

                    // Counts this employee's PAYSLIP rows, grouped by USERID and PERIOD, so the
                    // payslip can be padded to a whole number of pages.
                    sSQL = "SELECT USERID, PERIOD, EMP_NO, COUNT(EMP_NO) AS REC_AMT FROM PAYSLIP" + Environment.NewLine +
                        "WHERE EMP_NO=@EMP_NO GROUP BY USERID, PERIOD, EMP_NO";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "EMP_NO", dr["EMP_NO"].ToString().Trim()}
						};
                    dbconn.FillTable(sSQL, dbconn.dbTrans, dtAdjust2, param);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    if (dsPaySlip.Tables.Contains("dtAdjustPaySlip")) dsPaySlip.Tables.Remove("dtAdjustPaySlip");
                    dsPaySlip.Tables.Add(dtAdjust2);
                    foreach (DataRow dr3 in dsPaySlip.Tables["dtAdjustPaySlip"].Rows)
                    {
                        // Worked example: 23 rows with 10 per page give 23 % 10 = 3, so x = 10 - 3
                        // = 7 filler rows are added and the employee fills exactly 30 lines; a
                        // count that is already a multiple adds none.
                        if (Convert.ToInt32(dr3["REC_AMT"].ToString()) % DetailRecordsPerPage != 0)
                        {
                            int x = DetailRecordsPerPage - (Convert.ToInt32(dr3["REC_AMT"].ToString()) % DetailRecordsPerPage);
                            for (int ix = 0; ix <= x - 1; ix++)
                            {
                                // Filler rows carry TYPE1 'Z' and a blank DESC1, which is what the
                                // zero-pay cleanup above uses to keep them.
                                sSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, EMP_NO, DESC1, TYPE1) VALUES(@USERID,@PERIOD,@EMP_NO,'','Z')";
                                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                                param = new Dictionary<string, object>
								{
									{dbconn.ParamSyntax + "USERID", dr3["USERID"].ToString().Trim()},
									{dbconn.ParamSyntax + "PERIOD", dr3["PERIOD"].ToString().Trim()},
									{dbconn.ParamSyntax + "EMP_NO", dr3["EMP_NO"].ToString().Trim()}
								};
                                dbconn.ExecuteNonQuery(sSQL, false, param);
                                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                                {
                                    throw new Exception(dbconn.ErrMsg.Trim());
                                }
                            }
                        }
                    }
                }

                // Get Distinct Periodfrom DateTime Period
                sValue3 = String.Empty;
                // Comma-separated list of quoted period codes from the first month of the year up
                // to the current month; the non-special YTD subqueries use it in an IN list.
                sValue3 = GetPeriodList(period.Year, period.Month);

                // For the special-cased company only, builds four description rows per employee in
                // PAYSLIP_CYCLEGROSSCPF (ordered S, B, M, then F) that show gross wage and
                // employee CPF per cycle and for the full month.
                if (company.Name == "TORMENEX")
                {
                    string sCompany = string.Empty;
                    string sEMPNO = string.Empty;
                    double AMT1 = 0;
                    double AMT2 = 0;
                    double CYCLE_AMT1 = 0;
                    double CYCLE_AMT2 = 0;
                    string sTempCycle2 = string.Empty;
                    // Both tenure branches map the cycle filter the same way: the full set and the
                    // all-'E' filter become the full set of E, M, B and S; the three listed mixed
                    // sets are kept as they are; any other value becomes a filter on 'X' cycles.
                    if (sType_1.Trim() == "PT")
                    {
                        if (cycle.cCycles.Trim() == "CYCLE IN ('E', 'M', 'B', 'S')" || cycle.cCycles.Trim() == "CYCLE IN ('E', 'E', 'E', 'E')")
                        { sTempCycle2 = "CYCLE IN ('E', 'M', 'B', 'S')"; }
                        else if (cycle.cCycles.Trim() == "CYCLE IN ('E', 'B', 'B', 'B')" || cycle.cCycles.Trim() == "CYCLE IN ('E', 'S', 'S', 'S')" || cycle.cCycles.Trim() == "CYCLE IN ('E', 'B', 'S', 'S')")
                        { sTempCycle2 = cycle.cCycles.Trim(); }
                        else { sTempCycle2 = "CYCLE IN ('X', 'X', 'X', 'X')"; }
                    }
                    else
                    {
                        if (cycle.cCycles.Trim() == "CYCLE IN ('E', 'M', 'B', 'S')" || cycle.cCycles.Trim() == "CYCLE IN ('E', 'E', 'E', 'E')")
                        { sTempCycle2 = "CYCLE IN ('E', 'M', 'B', 'S')"; }
                        else if (cycle.cCycles.Trim() == "CYCLE IN ('E', 'B', 'B', 'B')" || cycle.cCycles.Trim() == "CYCLE IN ('E', 'S', 'S', 'S')" || cycle.cCycles.Trim() == "CYCLE IN ('E', 'B', 'S', 'S')")
                        { sTempCycle2 = cycle.cCycles.Trim(); }
                        else { sTempCycle2 = "CYCLE IN ('X', 'X', 'X', 'X')"; }
                    }
                    // Returns one row per cycle of this employee with that cycle's GROSS_WAGE sum
                    // and the absolute CPFEMP sum, both excluding trial-run rows.
                    sSQL = "SELECT DISTINCT P_HTRX.EMPCODE, P_HTRX.CYCLE, " +
                           "       (SELECT SUM(X.AMT_EE) FROM P_HTRX X" +
                           "        WHERE X.EMPCODE = P_HTRX.EMPCODE AND X.PERIOD=P_HTRX.PERIOD AND X.CYCLE = P_HTRX.CYCLE" +
                           "        AND X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = 'GROSS_WAGE'" +
                           "        AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS GROSS_WAGE," +
                           "       (SELECT Abs(SUM(X.AMT_EE)) FROM P_HTRX X" +
                           "        WHERE X.EMPCODE = P_HTRX.EMPCODE AND X.PERIOD=P_HTRX.PERIOD AND X.CYCLE = P_HTRX.CYCLE" +
                           "        AND X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = 'CPFEMP'" +
                           "        AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS CPFEMP" +
                           " FROM P_HTRX P_HTRX" +
                           " WHERE P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PAYCODE IN('GROSS_WAGE','CPFEMP') " +
                           "AND P_HTRX.PERIOD =@Period  " + GetCompanyQuery("P_HTRX", company) +
                           "AND " + sTempCycle2 + " " +
                           "AND P_HTRX.EMPCODE=@EMPCODE " +
                           "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                           "GROUP BY P_HTRX.EMPCODE, P_HTRX.PERIOD, P_HTRX.CYCLE, P_HTRX.TRANSTYPE";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
								{
									{dbconn.ParamSyntax + "Period", period.Value},
									{dbconn.ParamSyntax + "EMPCODE", employee.No}
								};
                    dbconn.FillTable(sSQL, dbconn.dbTrans, dtCGC2, param);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    if (dsPaySlip.Tables.Contains("dtCycleGrossCPF")) dsPaySlip.Tables.Remove("dtCycleGrossCPF");
                    dsPaySlip.Tables.Add(dtCGC2);
                    foreach (DataRow dr4 in dsPaySlip.Tables["dtCycleGrossCPF"].Rows)
                    {
                        // dr stays the same employee during this loop, so the four blank
                        // placeholder rows are inserted on the first cycle row only; later rows
                        // only update them.
                        if (sEMPNO.Trim() != dr["EMP_NO"].ToString().Trim())
                        {
                            sEMPNO = dr["EMP_NO"].ToString().Trim();
                            sSQL = "INSERT INTO PAYSLIP_CYCLEGROSSCPF(EMP_NO, [CYCLE], [DESC], ODR) VALUES(@sCurrEmp,'S','',1); " +
                                   "INSERT INTO PAYSLIP_CYCLEGROSSCPF(EMP_NO, [CYCLE], [DESC], ODR) VALUES(@sCurrEmp,'B','',2); " +
                                   "INSERT INTO PAYSLIP_CYCLEGROSSCPF(EMP_NO, [CYCLE], [DESC], ODR) VALUES(@sCurrEmp,'M','',3); " +
                                   "INSERT INTO PAYSLIP_CYCLEGROSSCPF(EMP_NO, [CYCLE], [DESC], ODR) VALUES(@sCurrEmp,'F','',4); ";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
								{
									{dbconn.ParamSyntax + "sCurrEmp", sEMPNO.Trim()}
								};
                            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            {
                                throw new Exception(dbconn.ErrMsg.Trim());
                            }
                        }

                        // A blank or missing amount is read as "0"; each cycle's amounts are also
                        // added to the running totals for the full-month line.
                        AMT1 = Convert.ToDouble(string.IsNullOrEmpty(dr4["GROSS_WAGE"].ToString().Trim()) ? "0" : dr4["GROSS_WAGE"].ToString());
                        AMT2 = Convert.ToDouble(string.IsNullOrEmpty(dr4["CPFEMP"].ToString().Trim()) ? "0" : dr4["CPFEMP"].ToString());
                        CYCLE_AMT1 = CYCLE_AMT1 + AMT1;
                        CYCLE_AMT2 = CYCLE_AMT2 + AMT2;
                        sValue = "Gross Wage = " + AMT1.ToString("#,##0.00") + ", CPF Ee = " + AMT2.ToString("#,##0.00") + ")";
                        // Only cycles 'S', 'B' and 'M' have their own line; the description opens
                        // a parenthesis that the closing ")" in sValue ends.
                        if (dr4["CYCLE"].ToString().Trim() == "S")
                        { 
                            sSQL = "UPDATE PAYSLIP_CYCLEGROSSCPF SET [DESC]='(Special: " + sValue + "' WHERE EMP_NO=@sCurrEmp AND CYCLE='S'";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
								{
									{dbconn.ParamSyntax + "sCurrEmp", sEMPNO.Trim()}
								};
                            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            {
                                throw new Exception(dbconn.ErrMsg.Trim());
                            }
                        }
                        else if (dr4["CYCLE"].ToString().Trim() == "B")
                        {
                            sSQL = "UPDATE PAYSLIP_CYCLEGROSSCPF SET [DESC]='(Bonus: " + sValue + "' WHERE EMP_NO=@sCurrEmp AND CYCLE='B'";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
								{
									{dbconn.ParamSyntax + "sCurrEmp", sEMPNO.Trim()}
								};
                            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            {
                                throw new Exception(dbconn.ErrMsg.Trim());
                            }
                        }
                        else if (dr4["CYCLE"].ToString().Trim() == "M")
                        {
                            sSQL = "UPDATE PAYSLIP_CYCLEGROSSCPF SET [DESC]='(Mid Mth: " + sValue + "' WHERE EMP_NO=@sCurrEmp AND CYCLE='M'";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
								{
									{dbconn.ParamSyntax + "sCurrEmp", sEMPNO.Trim()}
								};
                            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            {
                                throw new Exception(dbconn.ErrMsg.Trim());
                            }
                        }
                        // The full-month line is rewritten after each cycle with the running
                        // totals, so the last write holds the whole sum. Example: 'S' with 500 and
                        // 100 followed by 'B' with 1000 and 200 leaves "(Full Mth: Gross Wage =
                        // 1,500.00, CPF Ee = 300.00)".
                        sValue = "Gross Wage = " + CYCLE_AMT1.ToString("#,##0.00") + ", CPF Ee = " + CYCLE_AMT2.ToString("#,##0.00") + ")";
                        sSQL = "UPDATE PAYSLIP_CYCLEGROSSCPF SET [DESC]='(Full Mth: " + sValue + "' WHERE EMP_NO=@sCurrEmp AND CYCLE='F'";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
								{
									{dbconn.ParamSyntax + "sCurrEmp", sEMPNO.Trim()}
								};
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                    }
                }
                
                // Outside checking mode the summary block of PAYSLIP_CYB is built: current and
                // year-to-date amounts for net, gross and CPF wages, CPF contributions and FWL,
                // then leave rows.
                if (reportUtil.PrintChecking == false)
                {
                    // Current amounts are summed per paycode for the cycle filter; each YTD column
                    // is a correlated subquery over the same employee, paycode and transaction
                    // type.
                    sSQL = "SELECT 'USER', P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.PAYCODE, SUM(P_HTRX.AMT_EE) AS AMT_EE, SUM(P_HTRX.AMT_ER) AS AMT_ER, " +
                        "(SELECT SUM(X.AMT_EE) FROM P_HTRX X " +
                        "WHERE X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = P_HTRX.PAYCODE ";
                    // For the special-cased company the YTD subquery covers only the current
                    // period, so its YTD equals the current amount; other companies sum over every
                    // period in sValue3.
                    if (company.Name == "TORMENEX")
                    {
                        sSQL += "AND X.PERIOD = P_HTRX.PERIOD ";
                    }
                    else
                    {
                        sSQL += "AND X.PERIOD IN(" + sValue3 + ") ";
                    }
                    sSQL += "AND X.EMPCODE = P_HTRX.EMPCODE " +
                    "AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS YTD_AMT_EE, " +
                    "(SELECT SUM(X.AMT_ER) FROM P_HTRX X " +
                    "WHERE X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = P_HTRX.PAYCODE ";
                    if (company.Name == "TORMENEX")
                    {
                        sSQL += "AND X.PERIOD = P_HTRX.PERIOD ";
                    }
                    else
                    {
                        sSQL += "AND X.PERIOD IN(" + sValue3 + ") ";
                    }
                    sSQL += "AND X.EMPCODE = P_HTRX.EMPCODE " +
                    "AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS YTD_AMT_ER " +
                    "FROM P_HTRX P_HTRX " +
                    "WHERE P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PAYCODE IN('NETT_WAGE','GROSS_WAGE','CPF_WAGE','CPFEMP','FWL') " +
                    "AND P_HTRX.PERIOD = @Period " + GetCompanyQuery("P_HTRX", company) +
                    "AND " + cycle.cCycles + " " +
                    "AND P_HTRX.EMPCODE=@EMPCODE " +
                    "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
					"GROUP BY P_HTRX.PAYCODE, P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.TRANSTYPE";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "Period", period.Value},
						{dbconn.ParamSyntax + "EMPCODE", employee.No}
					};
                    dbconn.FillTable(sSQL, dbconn.dbTrans, dtYTD2, param);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    if (dsPaySlip.Tables.Contains("dtPaySlipYTD")) dsPaySlip.Tables.Remove("dtPaySlipYTD");
                    dsPaySlip.Tables.Add(dtYTD2);
                    DataTable dtPaySlipYTD = dsPaySlip.Tables["dtPaySlipYTD"].Copy();

                    // Sets the order in which summary rows are inserted; FWL is left out for the
                    // special-cased company, so its FWL rows are dropped by SwapRows.
                    List<string> sFirstRow = new List<string>();
                    sFirstRow.Add("NETT_WAGE");
                    sFirstRow.Add("GROSS_WAGE");
                    sFirstRow.Add("CPF_WAGE");
                    if (company.Name != "TORMENEX") sFirstRow.Add("FWL");
                    sFirstRow.Add("CPFEMP");
                    // SwapRows returns only rows whose PAYCODE is in the list, in list order.
                    // Example: rows GROSS_WAGE, CPFEMP and NETT_WAGE come back as NETT_WAGE,
                    // GROSS_WAGE and CPFEMP.
                    DataTable dt = SwapRows(dtPaySlipYTD, sFirstRow, "PAYCODE").Copy();

                    Decimal LEmployeeCPF, LEmployerCPF, LYTDAmt_EE, LYTDAmt_ER;
                    LEmployeeCPF = 0;
                    LEmployerCPF = 0;
                    LYTDAmt_EE = 0;
                    LYTDAmt_ER = 0;
                    foreach (DataRow dr5 in dt.Rows)
                    {
                        sSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT, YTD_AMT, ODR) VALUES(";
                        sSQL += "'USER', @Period, @EMP_NO, ";
                        // The CPFEMP row's amounts are captured for the combined line below; the
                        // employee amounts are made positive with Math.Abs, employer amounts are
                        // kept as stored, and null or blank values count as 0.
                        if (dr5["PAYCODE"].ToString().Trim() == "CPFEMP")
                        {
                            LEmployeeCPF = dr5["AMT_EE"] == null || String.IsNullOrEmpty(dr5["AMT_EE"].ToString()) ? (decimal) 0 : Math.Abs(Convert.ToDecimal(dr5["AMT_EE"].ToString()));
                            LEmployerCPF = dr5["AMT_ER"] == null || String.IsNullOrEmpty(dr5["AMT_ER"].ToString()) ? (decimal) 0 : Convert.ToDecimal(dr5["AMT_ER"].ToString());
                            LYTDAmt_EE = dr5["YTD_AMT_EE"] == null || String.IsNullOrEmpty(dr5["YTD_AMT_EE"].ToString()) ? (decimal) 0 : Math.Abs(Convert.ToDecimal(dr5["YTD_AMT_EE"].ToString()));
                            LYTDAmt_ER = dr5["YTD_AMT_ER"] == null || String.IsNullOrEmpty(dr5["YTD_AMT_ER"].ToString()) ? (decimal) 0 : Convert.ToDecimal(dr5["YTD_AMT_ER"].ToString());

                            // Only the special-cased company writes the CPFEMP amounts as rows of
                            // their own; for other companies this row inserts nothing and its
                            // values feed the 'CPF/FWL' update after the loop.
                            if (company.Name == "TORMENEX")
                            {
                                string sInnerSQL = string.Empty;
                                sInnerSQL = sSQL;
                                // The stored employee amounts are multiplied by -1 in SQL so they
                                // print with the opposite sign, in display order 2.
                                sSQL += "'" + (!String.IsNullOrEmpty(company.Name) && company.Name == "TORMENEX" ? "CPF Employee" : "EMPLOYEE CPF") + "', (-1) * " + dr5["AMT_EE"].ToString() + ", (-1) * " + dr5["YTD_AMT_EE"].ToString() + ", 2)";
                                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                                param = new Dictionary<string, object>
                                {
                                    {dbconn.ParamSyntax + "Period", period.Value},
                                    {dbconn.ParamSyntax + "EMP_NO", employee.No}
                                };
                                dbconn.ExecuteNonQuery(sSQL, false, param);
                                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                                {
                                    throw new Exception(dbconn.ErrMsg.Trim());
                                }
                                // The saved INSERT prefix is reused to write the employer line,
                                // order 3, with the same parameters.
                                sSQL = sInnerSQL;
                                sSQL += "'CPF Employer', " + dr5["AMT_ER"].ToString() + ", " + dr5["YTD_AMT_ER"].ToString() + ", 3)";
                                dbconn.ExecuteNonQuery(sSQL, false, param);
                                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                                {
                                    throw new Exception(dbconn.ErrMsg.Trim());
                                }
                            }
                        }
                        else
                        {
                            // Labels are upper case when PrintSize is "4.0", otherwise mixed case.
                            // The ODR value sets display order: CPF wage and FWL 1, gross 4, net
                            // 5. A paycode other than these four would leave the VALUES list
                            // unfinished.
                            if (dr5["PAYCODE"].ToString().Trim() == "NETT_WAGE")
                                sSQL += (reportUtil.PrintSize == "4.0" ? "'NETT PAY', " : "'Nett Pay', ") + dr5["AMT_EE"].ToString() + ", " + dr5["YTD_AMT_EE"].ToString() + ", 5)";
                            else if (dr5["PAYCODE"].ToString().Trim() == "GROSS_WAGE")
                                sSQL += (reportUtil.PrintSize == "4.0" ? "'GROSS WAGE', " : "'Gross Wage', ") + dr5["AMT_EE"].ToString() + ", " + dr5["YTD_AMT_EE"].ToString() + ", 4)";
                            else if (dr5["PAYCODE"].ToString().Trim() == "CPF_WAGE")
                                sSQL += (reportUtil.PrintSize == "4.0" ? "'CPF WAGE', " : "'CPF Wage', ") + dr5["AMT_EE"].ToString() + ", " + dr5["YTD_AMT_EE"].ToString() + ", 1)";
                            else if (dr5["PAYCODE"].ToString().Trim() == "FWL")
                                sSQL += (reportUtil.PrintSize == "4.0" ? "'CPF/FWL', " : "'CPF/FWL', ") + dr5["AMT_EE"].ToString() + ", " + dr5["YTD_AMT_EE"].ToString() + ", 1)";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
                            {
                                {dbconn.ParamSyntax + "Period", period.Value},
                                {dbconn.ParamSyntax + "EMP_NO", employee.No}
                            };
                            dbconn.ExecuteNonQuery(sSQL, false, param);
                            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            {
                                throw new Exception(dbconn.ErrMsg.Trim());
                            }
                        }
                    }

                    // When both CPF parts are non-zero, the 'CPF/FWL' row written from the FWL
                    // paycode is overwritten with their sums. Example: employee -200 (taken as
                    // 200) and employer 340 give CUR_AMT 540.
                    if (LEmployeeCPF != 0 && LEmployerCPF != 0)
                    {
                        sSQL = "UPDATE PAYSLIP_CYB SET CUR_AMT=" + Convert.ToString(LEmployeeCPF + LEmployerCPF) + ", YTD_AMT=" + Convert.ToString(LYTDAmt_EE + LYTDAmt_ER) + "" +
                        "WHERE USERID='USER' AND PERIOD=@Period AND EMP_NO=@EMP_NO AND [DESC]='CPF/FWL'";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
                        {
							{dbconn.ParamSyntax + "Period", period.Value},
							{dbconn.ParamSyntax + "EMP_NO", employee.No}
                        };
                        dbconn.ExecuteNonQuery(sSQL, false, param);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                    }

                    // The annual-leave row (order 6) holds three getLeaveInfo results: "C" for the
                    // current month, "Y" for the value at month 12 and "B" for the entitlement
                    // column.
                    if (reportUtil.PrintAnnuLeave == true)
                    {
                        double LANNUCUR_AMT = getLeaveInfo(dsPaySlip, period, employee.No, "ANNU", "C", Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), dbconn);
                        double LANNUYTD_AMT = getLeaveInfo(dsPaySlip, period, employee.No, "ANNU", "Y", Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), dbconn);
                        double LANNUBAL_AMT = getLeaveInfo(dsPaySlip, period, employee.No, "ANNU", "B", Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), dbconn);
                        // The row is written only when the three values add up to more than 0.
                        if ((LANNUCUR_AMT + LANNUYTD_AMT + LANNUBAL_AMT) > 0)
                        {
                            sSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT, YTD_AMT, BAL_AMT, ODR) " +
                                "VALUES(@USER,@Period,@EMP_NO,@DESC," + LANNUCUR_AMT.ToString() + "," + LANNUYTD_AMT.ToString() + "," + LANNUBAL_AMT.ToString() + ", 6)";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
							{
								{dbconn.ParamSyntax + "USER", "USER"},
								{dbconn.ParamSyntax + "Period", period.Value},
								{dbconn.ParamSyntax + "EMP_NO", employee.No},
								{dbconn.ParamSyntax + "DESC", (reportUtil.PrintSize != "4.0" ? "Annual Leave" : "ANNUAL LEAVE")}
							};
                            dbconn.ExecuteNonQuery(sSQL, false, param);
                            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            {
                                throw new Exception(dbconn.ErrMsg.Trim());
                            }
                        }
                    }

                    // Same as the annual-leave block for the SICK leave code, in display order 7
                    // and with the fixed description "SICK".
                    if (reportUtil.PrintSickLeave == true)
                    {
                        double LSICKCUR_AMT = getLeaveInfo(dsPaySlip, period, employee.No, "SICK", "C", Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), dbconn);
                        double LSICKYTD_AMT = getLeaveInfo(dsPaySlip, period, employee.No, "SICK", "Y", Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), dbconn);
                        double LSICKBAL_AMT = getLeaveInfo(dsPaySlip, period, employee.No, "SICK", "B", Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), dbconn);
                        if ((LSICKCUR_AMT + LSICKYTD_AMT + LSICKBAL_AMT) > 0)
                        {
                            sSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT, YTD_AMT, BAL_AMT, ODR) " +
                                "VALUES(@USER,@Period,@EMP_NO,@DESC," + LSICKCUR_AMT.ToString() + "," + LSICKYTD_AMT.ToString() + "," + LSICKBAL_AMT.ToString() + ", 7)";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
							{
								{dbconn.ParamSyntax + "USER", "USER"},
								{dbconn.ParamSyntax + "Period", period.Value},
								{dbconn.ParamSyntax + "EMP_NO", employee.No},
								{dbconn.ParamSyntax + "DESC", "SICK"}
							};
                            dbconn.ExecuteNonQuery(sSQL, false, param);
                            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            {
                                throw new Exception(dbconn.ErrMsg.Trim());
                            }
                        }
                    }
                    // With PrintYTDAmt off, YTD_AMT is zeroed on every PAYSLIP_CYB row, which also
                    // covers rows of employees handled earlier.
                    if (reportUtil.PrintYTDAmt == false)
                    {
                        sSQL = "UPDATE PAYSLIP_CYB SET YTD_AMT=0";
                        dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans);
                        if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }
                    }
                }
                else
                {
                    // Checking mode writes a two-sided summary: USERID 'LEFT' and 'RIGHT' mark the
                    // side a PAYSLIP_CYB row belongs to, and PaySlipCheckSumm later reads the
                    // 'LEFT' rows. This first row totals positive ALLOW transactions, or zero ones
                    // in zero-pay mode, as an absolute sum.
                    sSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) SELECT 'LEFT', P_HTRX.PERIOD, P_HTRX.EMPCODE, 'Total Allowance', ABS(ISNULL(SUM(P_HTRX.AMT_EE), 0)) FROM P_HTRX P_HTRX " +
                        "WHERE P_HTRX.PERIOD = @Period " + GetCompanyQuery("P_HTRX", company) + "" +
                        "AND " + cycle.cCycles + " " +
                        "AND P_HTRX.EMPCODE=@EMPCODE " +
                        "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                        "AND P_HTRX.TRANSTYPE = 'ALLOW' ";
                    if (reportUtil.PrintZeroPayEmployee)
                        sSQL += "AND P_HTRX.AMT_EE=0 ";
                    else
                        sSQL += "AND P_HTRX.AMT_EE > 0 ";
                    sSQL += "GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE ";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "Period", period.Value},
						{dbconn.ParamSyntax + "EMPCODE", employee.No}
					};
                    dbconn.ExecuteNonQuery(sSQL, false, param);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }

                    // Unlike the non-checking query, CYCLE is grouped and the non-special YTD
                    // subqueries also match on cycle, so a row comes back per paycode and cycle.
                    sSQL = "SELECT 'USER', P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.PAYCODE, SUM(P_HTRX.AMT_EE) AS AMT_EE, SUM(P_HTRX.AMT_ER) AS AMT_ER, " +
                           "(SELECT SUM(X.AMT_EE) FROM P_HTRX X " +
                           "WHERE X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = P_HTRX.PAYCODE ";
                    if (company.Name == "TORMENEX")
                    {
                        sSQL += "AND X.PERIOD = P_HTRX.PERIOD ";
                    }
                    else
                    {
                        sSQL += "AND X.PERIOD IN(" + sValue3 + ") " +
                        "AND X.CYCLE = P_HTRX.CYCLE ";
                    }
                    sSQL += "AND X.EMPCODE = P_HTRX.EMPCODE " +
                        "AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS YTD_AMT_EE, " +
                        "(SELECT SUM(X.AMT_ER) FROM P_HTRX X " +
                        "WHERE X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = P_HTRX.PAYCODE ";
                    if (company.Name == "TORMENEX")
                    {
                        sSQL += "AND X.PERIOD = P_HTRX.PERIOD ";
                    }
                    else
                    {
                        sSQL += "AND X.PERIOD IN(" + sValue3 + ") " +
                        "AND X.CYCLE = P_HTRX.CYCLE ";
                    }
                    sSQL += "AND X.EMPCODE = P_HTRX.EMPCODE " +
                        "AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS YTD_AMT_ER " +
                        "FROM P_HTRX P_HTRX " +
                        "WHERE P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PAYCODE IN('NETT_WAGE','GROSS_WAGE','CPFEMP') " +
                        "AND P_HTRX.PERIOD = @Period " + GetCompanyQuery("P_HTRX", company) +
                        "AND " + cycle.cCycles + " " +
                        "AND P_HTRX.EMPCODE=@EMPCODE " +
                        "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                        "GROUP BY P_HTRX.PAYCODE, P_HTRX.PERIOD, P_HTRX.CYCLE, P_HTRX.EMPCODE, P_HTRX.TRANSTYPE";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "Period", period.Value},
						{dbconn.ParamSyntax + "EMPCODE", employee.No}
					};
                    dbconn.FillTable(sSQL, dbconn.dbTrans, dtYTD2, param);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    if (dsPaySlip.Tables.Contains("dtPaySlipYTD")) dsPaySlip.Tables.Remove("dtPaySlipYTD");
                    dsPaySlip.Tables.Add(dtYTD2);
                    foreach (DataRow dr5 in dsPaySlip.Tables["dtPaySlipYTD"].Rows)
                    {
                        sSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT, YTD_AMT) VALUES(";
                        // CPFEMP goes to the right side as "CPF Employer" with the employer
                        // current and YTD amounts.
                        if (dr5["PAYCODE"].ToString().Trim() == "CPFEMP")
                        {
                            sSQL += "@USERID, @Period, @EMPCODE, ";
                                sSQL += "@DESC, " + dr5["AMT_ER"].ToString() + ", " + dr5["YTD_AMT_ER"].ToString() + ")";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
							{
								{dbconn.ParamSyntax + "USERID", "RIGHT"},
								{dbconn.ParamSyntax + "Period", period.Value},
								{dbconn.ParamSyntax + "EMPCODE", employee.No},
								{dbconn.ParamSyntax + "DESC", "CPF Employer"}
							};
                            dbconn.ExecuteNonQuery(sSQL, false, param);
                            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            {
                                throw new Exception(dbconn.ErrMsg.Trim());
                            }
                        }
                        else
                        {
                            // The query only returns NETT_WAGE, GROSS_WAGE and CPFEMP, so this
                            // branch always gets one of the two labels; these rows go to the left
                            // side.
                            sSQL += "@USERID, @Period, @EMPCODE, ";
                            if (dr5["PAYCODE"].ToString().Trim() == "NETT_WAGE")
                                sSQL += "'Nett Pay', ";
                            else if (dr5["PAYCODE"].ToString().Trim() == "GROSS_WAGE")
                                sSQL += "'Gross Wage', ";
                                sSQL += dr5["AMT_EE"].ToString() + ", " + dr5["YTD_AMT_EE"].ToString() + ")";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
							{
								{dbconn.ParamSyntax + "USERID", "LEFT"},
								{dbconn.ParamSyntax + "Period", period.Value},
								{dbconn.ParamSyntax + "EMPCODE", employee.No}
							};
                            dbconn.ExecuteNonQuery(sSQL, false, param);
                            if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                            {
                                throw new Exception(dbconn.ErrMsg.Trim());
                            }
                        }
                    }
                    // Groups this employee's ALLOW transactions by the IS_FUND flag of their
                    // allowance code for the period's year, as absolute sums.
                    sSQL = "SELECT ALLOWNCE.IS_FUND, ABS(ISNULL(SUM(P_HTRX.AMT_EE), 0)) AS AMT_EE " +
                        "FROM P_HTRX P_HTRX, ALLOWNCE ALLOWNCE " +
                        "WHERE ALLOWNCE.ALLOW_CODE=P_HTRX.PAYCODE AND ALLOWNCE.[YEAR] = @Year AND P_HTRX.PERIOD = @Period " + GetCompanyQuery("P_HTRX", company) +
                        "AND " + cycle.cCycles + " " +
                        "AND P_HTRX.EMPCODE=@EMPCODE AND P_HTRX.TRANSTYPE=@Ttype " +
                        "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                        "GROUP BY ALLOWNCE.IS_FUND";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "Year", period.Year},
						{dbconn.ParamSyntax + "Period", period.Value},
						{dbconn.ParamSyntax + "EMPCODE", employee.No},
						{dbconn.ParamSyntax + "Ttype", "ALLOW"}
					};
                    dbconn.FillTable(sSQL, dbconn.dbTrans, dtCPFWages2, param);
                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                    if (dsPaySlip.Tables.Contains("dtCPFWages")) dsPaySlip.Tables.Remove("dtCPFWages");
                    dsPaySlip.Tables.Add(dtCPFWages2);
                    double LTotalCPFWages = 0;
                    foreach (DataRow dr5 in dsPaySlip.Tables["dtCPFWages"].Rows)
                    {
                        sSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) VALUES(@USERID, @Period,@EMP_NO, ";
                        // Sums for IS_FUND 'O' and 'A' are each written as a left row and added to
                        // LTotalCPFWages.
                        if (dr5["IS_FUND"].ToString().Trim() == "O")
                        {
                            LTotalCPFWages += Convert.ToDouble(dr5["AMT_EE"]);
                            sSQL += "@DESC, " + dr5["AMT_EE"].ToString() + ")";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
							{
								{dbconn.ParamSyntax + "USERID", "LEFT"},
								{dbconn.ParamSyntax + "Period", period.Value},
								{dbconn.ParamSyntax + "EMP_NO", employee.No},
								{dbconn.ParamSyntax + "DESC", "Ordinary CPF Wage"}
							};
                            dbconn.ExecuteNonQuery(sSQL, false, param);
                        }
                        else if (dr5["IS_FUND"].ToString().Trim() == "A")
                        {
                            LTotalCPFWages += Convert.ToDouble(dr5["AMT_EE"]);
                            sSQL += "@DESC, " + dr5["AMT_EE"].ToString() + ")";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
							{
								{dbconn.ParamSyntax + "USERID", "LEFT"},
								{dbconn.ParamSyntax + "Period", period.Value},
								{dbconn.ParamSyntax + "EMP_NO", employee.No},
								{dbconn.ParamSyntax + "DESC", "Additional CPF Wage"}
							};
                            dbconn.ExecuteNonQuery(sSQL, false, param);
                        }
                        else if (dr5["IS_FUND"].ToString().Trim() == "N")
                        {
                            // The 'N' sum is written as its own left row but not added to the
                            // total.
                            sSQL += "@DESC, " + dr5["AMT_EE"].ToString() + ")";
                            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                            param = new Dictionary<string, object>
							{
								{dbconn.ParamSyntax + "USERID", "LEFT"},
								{dbconn.ParamSyntax + "Period", period.Value},
								{dbconn.ParamSyntax + "EMP_NO", employee.No},
								{dbconn.ParamSyntax + "DESC", "Non CPF Wage"}
							};
                            dbconn.ExecuteNonQuery(sSQL, false, param);
                        }
                    }

                    sSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) VALUES(@USERID , @Period, @EMP_NO, ";
                    // The total is formatted with one decimal, e.g. 1234.56 becomes "1234.6" and 0
                    // becomes "0.0".
                    sSQL += "@DESC , " + LTotalCPFWages.ToString("##0.0") + ")";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "USERID", "LEFT"},
						{dbconn.ParamSyntax + "Period", period.Value},
						{dbconn.ParamSyntax + "EMP_NO", employee.No},
						{dbconn.ParamSyntax + "DESC", "Total CPF Wage ( O + A )"}
					};
                    dbconn.ExecuteNonQuery(sSQL, false, param);

                    // Total deduction on the right side is the absolute sum of negative ALLOW
                    // amounts, or of zero amounts in zero-pay mode.
                    sSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) SELECT @USERID, P_HTRX.PERIOD, P_HTRX.EMPCODE, @DESC, ABS(ISNULL(SUM(P_HTRX.AMT_EE), 0)) FROM P_HTRX P_HTRX " +
                        "WHERE P_HTRX.PERIOD = @Period " + GetCompanyQuery("P_HTRX", company) +
                        "AND " + cycle.cCycles + " " +
                        "AND P_HTRX.EMPCODE=@EMPCODE " +
                        "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                        "AND P_HTRX.TRANSTYPE=@Ttype ";
                    if (reportUtil.PrintZeroPayEmployee)
                        sSQL += "AND P_HTRX.AMT_EE=0 ";
                    else
                        sSQL += "AND P_HTRX.AMT_EE < 0 ";
                    sSQL += "GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE ";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "USERID", "RIGHT"},
						{dbconn.ParamSyntax + "Period", period.Value},
						{dbconn.ParamSyntax + "EMPCODE", employee.No},
						{dbconn.ParamSyntax + "DESC", "Total Deduction"},
						{dbconn.ParamSyntax + "Ttype", "ALLOW"}
					};
                    dbconn.ExecuteNonQuery(sSQL, false, param);

                    // Each SDF or FWL wage paycode becomes one right-side row whose description is
                    // the paycode itself.
                    sSQL = "SELECT @USERID, P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.PAYCODE, ABS(ISNULL(SUM(P_HTRX.AMT_EE), 0)) AS AMT_EE " +
                        "FROM P_HTRX P_HTRX " +
                        "WHERE P_HTRX.PERIOD = @Period " + GetCompanyQuery("P_HTRX", company) +
                        "AND " + cycle.cCycles + " " +
                        "AND P_HTRX.EMPCODE=@EMPCODE AND P_HTRX.TRANSTYPE=@Ttype " +
                        "AND P_HTRX.PAYCODE IN('SDF', 'FWL') " +
                        "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                        "GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.PAYCODE ";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "USERID", "RIGHT"},
						{dbconn.ParamSyntax + "Period", period.Value},
						{dbconn.ParamSyntax + "EMPCODE", employee.No},
						{dbconn.ParamSyntax + "Ttype", "WAGES"}
					};
                    dbconn.FillTable(sSQL, dbconn.dbTrans, dt2, param);
                    if (dsPaySlip.Tables.Contains("dtSDFFWL")) dsPaySlip.Tables.Remove("dtSDFFWL");
                    dsPaySlip.Tables.Add(dt2);
                    foreach (DataRow dr5 in dsPaySlip.Tables["dtSDFFWL"].Rows)
                    {
                        sSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) VALUES(";
                        sSQL += "@USERID, @Period, @EMP_NO, @DESC, " + dr5["AMT_EE"].ToString() + ")";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "USERID", "RIGHT"},
							{dbconn.ParamSyntax + "Period", period.Value},
							{dbconn.ParamSyntax + "EMP_NO", employee.No},
							{dbconn.ParamSyntax + "DESC", dr5["PAYCODE"].ToString().Trim()}
						};
                        dbconn.ExecuteNonQuery(sSQL, false, param);
                    }
                }

                // Payment mode is decided from the bank rows below with precedence Bank over Cash
                // over Cheque.
                sPaymentMode = String.Empty;

                // Bank transactions of the employee for the period and cycle, summed per account
                // and bank ID.
                sSQL = "SELECT DISTINCT B.BANK_AC_NO, B.BANK_ID, ISNULL(SUM(TRAN_AMT), 0) AS AMT FROM BANKTRX B " +
                    "WHERE B.PERIOD = @Period " +
                    "AND " + cycle.cCycles + " " +
                    "AND B.EMP_NO=@EMP_NO " +
                    "GROUP BY B.BANK_AC_NO, B.BANK_ID";
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax + "Period", period.Value},
						{dbconn.ParamSyntax + "EMP_NO", employee.No}
					};
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtEmpTrx2, param);
                if (dsPaySlip.Tables.Contains("dtEmpTrx")) dsPaySlip.Tables.Remove("dtEmpTrx");
                dsPaySlip.Tables.Add(dtEmpTrx2);
                foreach (DataRow dr6 in dsPaySlip.Tables["dtEmpTrx"].Rows)
                {
                    // Cheque rows only set "Cheque" when nothing higher is set yet; rows with a
                    // zero or negative total are skipped.
                    if (dr6["BANK_ID"].ToString().Trim() == "CHEQ" && Convert.ToDouble(dr6["AMT"]) > 0)
                    {
                        sSQL = "INSERT INTO TMP_BANK_RPT VALUES(@EMP_NO,@EMP_NAME,'',@TYPE,@AMT)";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "EMP_NO", employee.No},
							{dbconn.ParamSyntax + "EMP_NAME", employee.EmpName},
							{dbconn.ParamSyntax + "Type", "CHEQ"},
							{dbconn.ParamSyntax + "AMT", dr6["AMT"]}
						};
                        dbconn.ExecuteNonQuery(sSQL, false, param);
                        if (sPaymentMode != "Bank" && sPaymentMode != "Cash")
                            sPaymentMode = "Cheque";
                    }
                    // Cash replaces Cheque but not Bank. Example: rows CHEQ then CASH end as
                    // "Cash"; CASH then BANK end as "Bank".
                    if (dr6["BANK_ID"].ToString().Trim() == "CASH" && Convert.ToDouble(dr6["AMT"]) > 0)
                    {
                        sSQL = "INSERT INTO TMP_BANK_RPT VALUES(@EMP_NO,@EMP_NAME,'',@TYPE,@AMT)";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "EMP_NO", employee.No},
							{dbconn.ParamSyntax + "EMP_NAME", employee.EmpName},
							{dbconn.ParamSyntax + "Type", "CASH"},
							{dbconn.ParamSyntax + "AMT", dr6["AMT"]}
						};
                        dbconn.ExecuteNonQuery(sSQL, false, param);
                        if (sPaymentMode != "Bank")
                            sPaymentMode = "Cash";
                    }
                    // Any bank ID other than CHEQ or CASH counts as a bank transfer and always
                    // sets "Bank".
                    if ((dr6["BANK_ID"].ToString().Trim() != "CHEQ" && dr6["BANK_ID"].ToString().Trim() != "CASH") && Convert.ToDouble(dr6["AMT"]) > 0)
                    {
                        sSQL = "INSERT INTO TMP_BANK_RPT VALUES(@EMP_NO,@EMP_NAME,@BANK_AC_NO,@BANK_ID,@AMT)";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "EMP_NO", employee.No},
							{dbconn.ParamSyntax + "EMP_NAME", employee.EmpName},
							{dbconn.ParamSyntax + "BANK_AC_NO", dr6["BANK_AC_NO"].ToString().Trim()},
							{dbconn.ParamSyntax + "BANK_ID", dr6["BANK_ID"].ToString().Trim()},
							{dbconn.ParamSyntax + "AMT", dr6["AMT"]}
						};
                        dbconn.ExecuteNonQuery(sSQL, false, param);
                        sPaymentMode = "Bank";
                    }
                }
                // A payment-mode row is written only when at least one positive amount was found;
                // the report queries read it as PAYMENT_MODE.
                if (sPaymentMode.Trim() != "")
                {
                    sSQL = "INSERT INTO PAYSLIP_PAYMENTMODE VALUES(@EMP_NO,@PaymentMode)";
                    sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                    param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "EMP_NO", employee.No},
							{dbconn.ParamSyntax + "PaymentMode", sPaymentMode}
						};
                    dbconn.ExecuteNonQuery(sSQL, false, param);
                }
            }

			// The page size is worked out again after the loop, with the same rules, so it is set
			// even when no employees were processed, and is passed to the paging procedure.
			if (reportUtil.PrintChecking == false)
			{
				if (company.Name == "TORMENEX")
				{
					if (reportUtil.PrintDotMatrix)
					{
						DetailRecordsPerPage = 10;
					}
					else
					{
						DetailRecordsPerPage = 15;
					}
				}
				else
				{
					DetailRecordsPerPage = reportUtil != null && !String.IsNullOrEmpty(reportUtil.PrintSize) && reportUtil.PrintSize.Trim() == "4.0"  ? 10 : 10;
				}

                param = new Dictionary<string, object>
                        {{dbconn.ParamSyntax + "NoOfRecords", DetailRecordsPerPage}};
                dbconn.ExecuteStoredProcedure("PayslipSetPagingRecords",param);
            }

            // Replaces allowance codes in DESC1 with their ALLOWNCE description for the period's
            // year; rows whose DESC1 matches no code keep their text.
            sSQL = "UPDATE PAYSLIP SET DESC1=ALLOWNCE.[DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE=PAYSLIP.DESC1 AND ALLOWNCE.[YEAR]=@Year";
            param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "Year", period.Year}
						};
            dbconn.ExecuteNonQuery(sSQL, false, param);

            // For the special-cased company outside checking mode, the four listed codes on the
            // right side keep their code instead of the description.
            if (reportUtil.PrintChecking == false && company.Name == "TORMENEX")
            {
                sSQL = "UPDATE PAYSLIP SET DESC2=ALLOWNCE.[DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE=PAYSLIP.DESC2 AND ALLOWNCE.[YEAR]=@Year AND PAYSLIP.DESC2 NOT IN('CDAC','MOSQ','EUCF','SINDA')";
            }
            else
            {
                sSQL = "UPDATE PAYSLIP SET DESC2=ALLOWNCE.[DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE=PAYSLIP.DESC2 AND ALLOWNCE.[YEAR]=@Year";
            }
            param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "Year", period.Year}
						};
            dbconn.ExecuteNonQuery(sSQL, false, param);
            
            // Gives AMT2 a 0 on rows with a left description and no right amount.
            sSQL = "UPDATE PAYSLIP SET AMT2=0 WHERE DESC1<>'' AND AMT2 IS NULL";
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans);
            // Bank rows with a zero AMOUNT are dropped from the bank listing.
            sSQL = "DELETE FROM TMP_BANK_RPT WHERE AMOUNT=0;";
            dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans);

            // The returned DataSet holds dtLeft, dtRight, dtEmployee and the scratch tables as
            // they stand after the last employee; the report data itself is in the work tables.
            return dsPaySlip;
        }

        /// <summary>
        /// Reads the prepared PAYSLIP rows joined to EMPLOYEE for the final payslip report, one
        /// result row per payslip line ordered by ID and TYPE1. It depends on PrepareData having
        /// filled PAYSLIP, PAYSLIPDM_MVC and PAYSLIP_PAYMENTMODE, and applies the same range,
        /// XQuery, UQuery and hidden-wage filters.
        /// </summary>
        public DataTable PaySlipReport(Company company, Cycle cycle, Period period, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sSQL = string.Empty;
            string sTempCycle1 = string.Empty;
            string sTempCycle2 = string.Empty;
            // Sets the cycle preference for the header columns: for cycle 'M', transactions of
            // cycle 'M' come first and sCycle2 is empty; for any other cycle, sCycle1 is empty and
            // cycle 'E' is used.
            if (!String.IsNullOrEmpty(cycle.sCycle) && cycle.sCycle.Trim().ToUpper() == "M")
            {
                sTempCycle1 = "M";
                sTempCycle2 = "";
            }
            else
            {
                sTempCycle2 = "E";
            }

            // printEmpRate decides whether RATE1 and RATE2 come from PAYSLIP or are replaced by
            // the constant '0.00'; the two queries are otherwise the same.
            if (reportUtil.printEmpRate)
            {
                // Company, department, cost centre and category, with their descriptions, are
                // taken from the first P_HTRX row of the preferred cycle; if there is none, from
                // the second preference, then from any cycle other than E and M, and only then
                // from the EMPLOYEE master. Addresses use the newest type '6' address, REMARKS the
                // latest EMP_PROS row on or before xPeriod, and LOGO the company of any P_HTRX row
                // for the period.
                sSQL = "SELECT P.EMP_NO, EMPLOYEE.EMP_NAME AS N_EMP_NAME, EMPLOYEE.SUPERVISOR_CODE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BRANCH_CODE, EMPLOYEE.DIVISION_CODE, " +
                "EMPLOYEE.OCCUPATION_CODE, (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='OCU' AND C.CODE=EMPLOYEE.OCCUPATION_CODE) AS OCU_DESC, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E')) " +
                    "ELSE EMPLOYEE.COMPANYCODE END COMPANYCODE, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT COMPANYNAME FROM Companies WHERE COMPANYCODE IN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT COMPANYNAME FROM Companies WHERE COMPANYCODE IN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT COMPANYNAME FROM Companies WHERE COMPANYCODE IN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E'))) " +
                    "ELSE (SELECT COMPANYNAME FROM Companies WHERE COMPANYCODE=EMPLOYEE.COMPANYCODE) END COMPANY_NAME, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E')) " +
                    "ELSE EMPLOYEE.DEPARTMENT_CODE END DEPARTMENT_CODE, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='DEP' AND C.CODE IN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='DEP' AND C.CODE IN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='DEP' AND C.CODE IN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E'))) " +
                    "ELSE (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='DEP' AND C.CODE=EMPLOYEE.DEPARTMENT_CODE) END DEPT_DESC, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT TOP 1 COSTCENTER FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT TOP 1 COSTCENTER FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT TOP 1 COSTCENTER FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E')) " +
                    "ELSE EMPLOYEE.COST_CENTRE_CODE END COST_CENTRE_CODE, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E')) " +
                    "ELSE EMPLOYEE.CATEGORY_CODE END CATEGORY_CODE, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='CAT' AND C.CODE IN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='CAT' AND C.CODE IN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='CAT' AND C.CODE IN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E'))) " +
                    "ELSE (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='CAT' AND C.CODE=EMPLOYEE.CATEGORY_CODE) END CAT_DESC, " +
                "(SELECT DISTINCT TOP 1 V.NEW_SALARY FROM EMPSERV V WHERE V.EMP_NO=EMPLOYEE.EMP_NO) AS NEW_SALARY, " +
                "P.PERIOD, P.HOURS, P.DAYS, P.DESC1, P.RATE1, P.AMT1, P.HOURS2, P.DAYS2, " +
                "P.DESC2, P.RATE2, P.AMT2, (SELECT TOP 1 Address1 FROM Addresses WHERE AddressType='6' AND EMP_NO=P.EMP_NO ORDER BY ADDRESSID DESC) AS ADDR1, " +
                "(SELECT TOP 1 Address2 FROM Addresses WHERE AddressType='6' AND EMP_NO=P.EMP_NO ORDER BY ADDRESSID DESC) AS ADDR2, " +
                "(SELECT TOP 1 (CASE WHEN ISNULL(Address3, '') = '' THEN ''" +
                "ELSE LTRIM(RTRIM(Address3)) + ' ' END) + (CASE WHEN ISNULL(Postal, '') = '' THEN ''" +
                "ELSE LTRIM(RTRIM(Postal)) END) FROM Addresses WHERE AddressType='6' AND EMP_NO=P.EMP_NO ORDER BY ADDRESSID DESC)  AS ADDR3," +
                "(SELECT TOP 1 X.REMARKS FROM EMP_PROS X WHERE X.PAY_EFFECTIVE_DATE <= @xPeriod AND X.EMP_NO=P.EMP_NO ORDER BY X.PAY_EFFECTIVE_DATE DESC) REMARKS, P.ITEMTYPE1, P.ITEMTYPE2, " +
                "EMPLOYEE.MESSAGE1, EMPLOYEE.MESSAGE2, P.PAGE, P.LASTPAGE, P.CYCLE, (SELECT Photograph FROM Companies WHERE CompanyCode=(SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=P.PERIOD AND EMPCODE=P.EMP_NO)) AS LOGO, (SELECT PAYMENT_MODE FROM PAYSLIP_PAYMENTMODE WHERE EMP_NO=P.EMP_NO) AS PAYMENT_MODE "
                + SQLDM(company) + ", P.TYPE1, P.TYPE2, P.FACTOR_UNIT FROM PAYSLIP P INNER JOIN EMPLOYEE ON P.EMP_NO=EMPLOYEE.EMP_NO  WHERE EMPLOYEE.EMP_NO <> '' " +
                this.sSQL(reportUtil) + query.XQuery + query.UQuery + GetWQuery(query) + "ORDER BY  P.[ID], P.TYPE1; ";
            }
            else
            {
                // Rate columns are returned as '0.00' so the report shows no rates.
                sSQL = "SELECT P.EMP_NO, EMPLOYEE.EMP_NAME AS N_EMP_NAME, EMPLOYEE.SUPERVISOR_CODE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BRANCH_CODE, EMPLOYEE.DIVISION_CODE, " +
                "EMPLOYEE.OCCUPATION_CODE, (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='OCU' AND C.CODE=EMPLOYEE.OCCUPATION_CODE) AS OCU_DESC, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E')) " +
                    "ELSE EMPLOYEE.COMPANYCODE END COMPANYCODE, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT COMPANYNAME FROM Companies WHERE COMPANYCODE IN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT COMPANYNAME FROM Companies WHERE COMPANYCODE IN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT COMPANYNAME FROM Companies WHERE COMPANYCODE IN (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E'))) " +
                    "ELSE (SELECT COMPANYNAME FROM Companies WHERE COMPANYCODE=EMPLOYEE.COMPANYCODE) END COMPANY_NAME, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E')) " +
                    "ELSE EMPLOYEE.DEPARTMENT_CODE END DEPARTMENT_CODE, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='DEP' AND C.CODE IN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='DEP' AND C.CODE IN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='DEP' AND C.CODE IN (SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E'))) " +
                    "ELSE (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='DEP' AND C.CODE=EMPLOYEE.DEPARTMENT_CODE) END DEPT_DESC, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT TOP 1 COSTCENTER FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT TOP 1 COSTCENTER FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT TOP 1 COSTCENTER FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E')) " +
                    "ELSE EMPLOYEE.COST_CENTRE_CODE END COST_CENTRE_CODE, " +
                "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E')) " +
                    "ELSE EMPLOYEE.CATEGORY_CODE END CATEGORY_CODE, " +
                    "CASE WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle1) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='CAT' AND C.CODE IN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle1)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE=@sCycle2) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='CAT' AND C.CODE IN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE=@sCycle2)) " +
                    "WHEN (SELECT COUNT(*) FROM P_HTRX WHERE P_HTRX.PERIOD = @Period  AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND P_HTRX.CYCLE NOT IN ('E', 'M')) > 0 " +
                    "THEN (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='CAT' AND C.CODE IN (SELECT TOP 1 CATEGORY FROM P_HTRX WHERE PERIOD=@Period  AND EMPCODE=P.EMP_NO AND CYCLE NOT IN ('M', 'E'))) " +
                    "ELSE (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='CAT' AND C.CODE=EMPLOYEE.CATEGORY_CODE) END CAT_DESC, " +
                "(SELECT DISTINCT TOP 1 V.NEW_SALARY FROM EMPSERV V WHERE V.EMP_NO=EMPLOYEE.EMP_NO) AS NEW_SALARY, " +
                "P.PERIOD, P.HOURS, P.DAYS, P.DESC1, '0.00' RATE1, P.AMT1, P.HOURS2, P.DAYS2, " +
                "P.DESC2, '0.00' RATE2, P.AMT2, (SELECT TOP 1 Address1 FROM Addresses WHERE AddressType='6' AND EMP_NO=P.EMP_NO ORDER BY ADDRESSID DESC) AS ADDR1, " +
                "(SELECT TOP 1 Address2 FROM Addresses WHERE AddressType='6' AND EMP_NO=P.EMP_NO ORDER BY ADDRESSID DESC) AS ADDR2, " +
                "(SELECT TOP 1 (CASE WHEN ISNULL(Address3, '') = '' THEN ''" +
                "ELSE LTRIM(RTRIM(Address3)) + ' ' END) + (CASE WHEN ISNULL(Postal, '') = '' THEN ''" +
                "ELSE LTRIM(RTRIM(Postal)) END) FROM Addresses WHERE AddressType='6' AND EMP_NO=P.EMP_NO ORDER BY ADDRESSID DESC)  AS ADDR3," +
                "(SELECT TOP 1 X.REMARKS FROM EMP_PROS X WHERE X.PAY_EFFECTIVE_DATE <= @xPeriod AND X.EMP_NO=P.EMP_NO ORDER BY X.PAY_EFFECTIVE_DATE DESC) REMARKS, P.ITEMTYPE1, P.ITEMTYPE2, " +
                "EMPLOYEE.MESSAGE1, EMPLOYEE.MESSAGE2, P.PAGE, P.LASTPAGE, P.CYCLE, (SELECT Photograph FROM Companies WHERE CompanyCode=(SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=P.PERIOD AND EMPCODE=P.EMP_NO)) AS LOGO, (SELECT PAYMENT_MODE FROM PAYSLIP_PAYMENTMODE WHERE EMP_NO=P.EMP_NO)  AS PAYMENT_MODE "
                + SQLDM(company) + ", P.TYPE1, P.TYPE2, P.FACTOR_UNIT FROM PAYSLIP P INNER JOIN EMPLOYEE ON P.EMP_NO=EMPLOYEE.EMP_NO  WHERE EMPLOYEE.EMP_NO <> '' " +
                this.sSQL(reportUtil) + query.XQuery + query.UQuery + GetWQuery(query) + "ORDER BY  P.[ID], P.TYPE1; ";
            }
            // The replacement also reaches every "@" of the appended filter fragments.
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "Period", period.Value},
							{dbconn.ParamSyntax + "sCycle1", sTempCycle1},
							{dbconn.ParamSyntax + "sCycle2", sTempCycle2},
							{dbconn.ParamSyntax + "xPeriod", period.XPeriod}
						};
            try
            {
                // Exceptions from the fill are rethrown; an empty PAYSLIP table gives an empty
                // result.
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Reads the payslip lines of one employee for PDF output, ordered first by the column list
        /// in reportUtil.OrderBy and then by ID and TYPE1. Employees without an EMP_PROS row
        /// effective on or before xPeriod get no rows because of the inner join.
        /// </summary>
        public DataTable PaySlipReport_PDF(Company company, Cycle cycle, Period period, ReportUtility reportUtil, Query query, Employee employee, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sSQL = string.Empty;

            // The sSQL helper call sits before reportUtil.OrderBy in this concatenation, and
            // operands are evaluated left to right, so the order key has already been turned into
            // a column list with a trailing comma when it is read. ADDR3 here also requires
            // ISDEFAULT = 'T', unlike ADDR1 and ADDR2.
            sSQL = "SELECT (SELECT CompanyName FROM Companies WHERE CompanyCode=(SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=P.PERIOD AND EMPCODE=P.EMP_NO)) AS COMPANY_NAME, P.EMP_NO, EMPLOYEE.EMP_NAME AS N_EMP_NAME, EMPLOYEE.DEPARTMENT_CODE, " +
                "EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.SUPERVISOR_CODE, EMPLOYEE.CATEGORY_CODE, (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=P.PERIOD AND EMPCODE=P.EMP_NO) AS COMPANYCODE, EMPLOYEE.SECTION_CODE, " +
                "EMPLOYEE.BRANCH_CODE, EMPLOYEE.DIVISION_CODE, EMPLOYEE.OCCUPATION_CODE, (SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='CAT' AND C.CODE=EMPLOYEE.CATEGORY_CODE) AS CAT_DESC, " +
                "(SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='OCU' AND C.CODE=EMPLOYEE.OCCUPATION_CODE) AS OCU_DESC, " +
                "(SELECT C.[DESC] FROM CODE C WHERE C.CATEGORY='DEP' AND C.CODE=(SELECT TOP 1 DEPARTMENT FROM P_HTRX WHERE PERIOD=P.PERIOD AND EMPCODE=P.EMP_NO)) AS DEPT_DESC, " +
                "(SELECT DISTINCT TOP 1 V.NEW_SALARY FROM EMPSERV V WHERE V.EMP_NO=EMPLOYEE.EMP_NO) AS NEW_SALARY, " +
                "P.PERIOD, P.HOURS, P.DAYS, P.DESC1, P.RATE1, P.AMT1, P.HOURS2, P.DAYS2,  " +
                "P.DESC2, P.RATE2, P.AMT2, (SELECT TOP 1 Address1 FROM Addresses WHERE AddressType='6' AND EMP_NO=P.EMP_NO ORDER BY ADDRESSID DESC) AS ADDR1, " +
                "(SELECT TOP 1 Address2 FROM Addresses WHERE AddressType='6' AND EMP_NO=P.EMP_NO ORDER BY ADDRESSID DESC) AS ADDR2, " +
                "(SELECT TOP 1 (CASE WHEN ISNULL(Address3, '') = '' THEN '' " +
                "   ELSE LTRIM(RTRIM(Address3)) + ' ' END) + " +
                "  (CASE WHEN ISNULL(Postal, '') = '' THEN '' " +
                "   ELSE LTRIM(RTRIM(Postal)) END) " +
                "   FROM Addresses WHERE ISDEFAULT = 'T' AND AddressType='6' AND EMP_NO=P.EMP_NO ORDER BY ADDRESSID DESC) AS ADDR3, " +
                "R.REMARKS, P.ITEMTYPE1, P.ITEMTYPE2, EMPLOYEE.MESSAGE1, EMPLOYEE.MESSAGE2, P.PAGE, P.LASTPAGE, P.CYCLE, (SELECT Photograph FROM Companies WHERE CompanyCode=(SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD=P.PERIOD AND EMPCODE=P.EMP_NO)) AS LOGO, (SELECT PAYMENT_MODE FROM PAYSLIP_PAYMENTMODE WHERE EMP_NO=P.EMP_NO)  AS PAYMENT_MODE "
                + SQLDM(company) + " , P.TYPE1, P.TYPE2, P.FACTOR_UNIT FROM PAYSLIP P INNER JOIN EMPLOYEE EMPLOYEE ON P.EMP_NO=EMPLOYEE.EMP_NO INNER JOIN EMP_PROS R ON P.EMP_NO=R.EMP_NO " +
                "WHERE R.CAREERID = (SELECT TOP 1 X.CAREERID FROM EMP_PROS X" +
                "  WHERE X.PAY_EFFECTIVE_DATE <= @xPeriod AND X.EMP_NO=P.EMP_NO ORDER BY X.PAY_EFFECTIVE_DATE DESC) " +
                this.sSQL(reportUtil) + " AND P.EMP_NO=@EMP_NO " + query.XQuery + query.UQuery + GetWQuery(query) + " ORDER BY " + reportUtil.OrderBy + "P.[ID], P.TYPE1";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
						{
							{dbconn.ParamSyntax + "xPeriod", period.XPeriod},
							{dbconn.ParamSyntax + "EMP_NO", employee.No}
						};
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the left-side checking summary rows that PrepareData writes to PAYSLIP_CYB in
        /// checking mode, ordered by employee and ID so each employee's rows keep insertion order.
        /// </summary>
        public DataTable PaySlipCheckSumm(String Type, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sSQL;

            try
            {
                sSQL = "SELECT * FROM PAYSLIP_CYB WHERE USERID='LEFT' ORDER BY EMP_NO, [ID]";

                dbconn.FillTable(sSQL, dbconn.dbTrans, dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
    
        /// <summary>
        /// Returns the bank listing rows written by PrepareData, after its final removal of
        /// zero-amount rows.
        /// </summary>
        public DataTable GetAllFromTMP_Bank_RPT(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sSQL;

            try
            {
                sSQL = "SELECT * FROM TMP_BANK_RPT";
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Runs the bank-split procedure, passing "T" or "F" for the PrintBankPayAmt flag; the
        /// procedure's result fills the returned table.
        /// </summary>
        public DataTable GET_PAYSLIP_BANK_SPLIT(ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>
			{
				{dbconn.ParamSyntax + "SHOW_BANK", reportUtil.PrintBankPayAmt ? "T" : "F"}
			};
            try
            {
				bool result = dbconn.ExecuteStoredProcedure("SP_GET_PAYSLIP_BANK_SPLIT", dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns all PAYSLIP_CYB rows ordered by employee and then by Field, which is appended to
        /// the ORDER BY text as given and so must be a column expression such as ODR.
        /// </summary>
        public DataTable GETPaySlipCYBReport(string Field, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sSQL;

            try
            {
                sSQL = "SELECT * FROM PAYSLIP_CYB ORDER BY EMP_NO, " + Field + "";

                dbconn.FillTable(sSQL, dbconn.dbTrans, dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Returns the cycle gross/CPF description rows, ordered so each employee's S, B, M and
        /// full-month lines follow ODR 1 to 4.
        /// </summary>
        public DataTable GETPaySlipCGCReport(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sSQL;

            try
            {
                sSQL = "SELECT * FROM PAYSLIP_CYCLEGROSSCPF ORDER BY EMP_NO, [ODR]";

                dbconn.FillTable(sSQL, dbconn.dbTrans, dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Lists each employee number that has PAYSLIP rows with USERID 'USER', in ascending order.
        /// </summary>
        public DataTable GET_DistinctEMP(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String sSQL;

            try
            {
                sSQL = "SELECT DISTINCT EMP_NO FROM PAYSLIP WHERE USERID='USER' ORDER BY EMP_NO";

                dbconn.FillTable(sSQL, dbconn.dbTrans, dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the extra select-list columns shared by the report queries, starting with a
        /// comma: the bank account of the employee's largest non-cash, non-cheque transfer in the
        /// period, the bank ID joined with branch from EMP_BNK (highest PERCENT_ first), and empty
        /// placeholder columns for a second and third bank so the result shape stays fixed.
        /// </summary>
        private string SQLDM(Company company)
        {
            string sSQL = string.Empty;

            try
            {
                // Only when company.Code equals the special-cased literal are the MVC_DESC and
                // MTHBASIC_DESC columns from PAYSLIPDM_MVC added; otherwise those columns are
                // absent from the result.
                if (company.Code == "TORMENEX")
                {
                    sSQL = ", (SELECT TOP 1 BANK_AC_NO FROM BANKTRX WHERE BANK_AC_NO NOT IN('CASH', 'CHEQ') AND BANKTRX.PERIOD=P.PERIOD AND EMP_NO=P.EMP_NO ORDER BY TRAN_AMT DESC) AS BANK_AC_NO " +
                        ", (SELECT TOP 1 (BANK_ID + BANK_BRANCH) BANK FROM EMP_BNK WHERE EMP_NO=P.EMP_NO AND BANK_ID NOT IN ('CASH', 'CHEQ') " +
                        "AND BANK_ID IN (SELECT TOP 1 BANK_ID FROM BANKTRX WHERE BANK_AC_NO NOT IN('CASH', 'CHEQ') AND BANKTRX.PERIOD=P.PERIOD AND EMP_NO=P.EMP_NO ORDER BY TRAN_AMT DESC) ORDER BY PERCENT_ DESC) BANK_NUM "+
                        ", '' BANK_AMT1, '' BANK_AC_NO2, '' BANK_NUM2, '' BANK_AMT2, '' BANK_AC_NO3, '' BANK_NUM3, '' BANK_AMT3 ";
                    sSQL += ", (SELECT TOP 1 [DESC] FROM PAYSLIPDM_MVC WHERE EMP_NO=P.EMP_NO) AS MVC_DESC "+
                        ", (SELECT TOP 1 [DESC0] FROM PAYSLIPDM_MVC WHERE EMP_NO=P.EMP_NO) AS MTHBASIC_DESC ";
                }
                else
                {
                    sSQL = ", (SELECT TOP 1 BANK_AC_NO FROM BANKTRX WHERE BANK_AC_NO NOT IN('CASH', 'CHEQ') AND BANKTRX.PERIOD=P.PERIOD AND EMP_NO=P.EMP_NO ORDER BY TRAN_AMT DESC) AS BANK_AC_NO " +
                        ", (SELECT TOP 1 (BANK_ID + BANK_BRANCH) BANK FROM EMP_BNK WHERE EMP_NO=P.EMP_NO AND BANK_ID NOT IN ('CASH', 'CHEQ') " +
                        "AND BANK_ID IN (SELECT TOP 1 BANK_ID FROM BANKTRX WHERE BANK_AC_NO NOT IN('CASH', 'CHEQ') AND BANKTRX.PERIOD=P.PERIOD AND EMP_NO=P.EMP_NO ORDER BY TRAN_AMT DESC) ORDER BY PERCENT_ DESC) BANK_NUM " +
                        ", '' BANK_AMT1, '' BANK_AC_NO2, '' BANK_NUM2, '' BANK_AMT2, '' BANK_AC_NO3, '' BANK_NUM3, '' BANK_AMT3 ";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return sSQL;
        }

        /// <summary>
        /// Returns the employee range filter " AND EMPLOYEE.EMP_NO IN(...)" built from
        /// reportUtil.FromToQuery, which must be a list or subquery that fits inside IN(). As a
        /// side effect it rewrites reportUtil.OrderBy from a sort key to a column list ending in ",
        /// ". A second call leaves a rewritten value unchanged, since no rewritten text matches a
        /// case label; OrderBy must not be null.
        /// </summary>
        private string sSQL(ReportUtility reportUtil)
        {
            string sSQL = string.Empty;
            try
            {
                try
                {
                        sSQL = "AND EMPLOYEE.EMP_NO IN(" + reportUtil.FromToQuery + ") ";
                    // Example: "DEP_CODE" becomes "EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.EMP_NAME, ".
                    // Unknown keys keep their text.
                    switch (reportUtil.OrderBy.Trim())
                    {
                        case "EMP_NO":
                            reportUtil.OrderBy = "P.EMP_NO, ";
                            break;
                        case "EMP_NAME":
                            reportUtil.OrderBy = "EMPLOYEE.EMP_NAME, ";
                            break;
                        case "DEP_CODE":
                            reportUtil.OrderBy = "EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.EMP_NAME, ";
                            break;
                        case "COSTCENTER_CODE":
                            reportUtil.OrderBy = "EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.EMP_NAME, ";
                            break;
                        case "CATEGORY_CODE":
                            reportUtil.OrderBy = "EMPLOYEE.CATEGORY_CODE, EMPLOYEE.EMP_NAME, ";
                            break;
                        case "DCE":
                            reportUtil.OrderBy = "EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.CATEGORY_CODE, P.EMP_NO, ";
                            break;
                        case "CDE":
                            reportUtil.OrderBy = "EMPLOYEE.COMPANYCODE, EMPLOYEE.DEPARTMENT_CODE, P.EMP_NO, ";
                            break;
                        case "DSB":
                            reportUtil.OrderBy = "EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BRANCH_CODE, P.EMP_NO, ";
                            break;
                        case "DE":
                            reportUtil.OrderBy = "EMPLOYEE.DEPARTMENT_CODE, P.EMP_NO, ";
                            break;
                        case "DIV_CODE":
                            reportUtil.OrderBy = "EMPLOYEE.DIVISION_CODE, P.EMP_NO, ";
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            finally
            { }
            return sSQL;
        }

        /// <summary>
        /// Builds the hidden-wage filter from query.WageQuery: "Y" adds a condition on EMP_NO IS
        /// NULL, "Q" excludes employees matching the WQuery fragment by wrapping it in NOT
        /// (EMPLOYEE.EMP_NO &lt;&gt; '' ...), and any other value adds nothing.
        /// </summary>
        private string GetWQuery(Query query)
        {
            string sSQL = string.Empty;
            try
            {
                if (query.WageQuery == "Y")
                    sSQL = " AND EMPLOYEE.EMP_NO IS NULL ";
                else if (query.WageQuery == "Q")
                    sSQL = " AND NOT (EMPLOYEE.EMP_NO <> '' " + query.WQuery + ") ";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return sSQL;
        }

        /// <summary>
        /// Builds the company filter for a table alias; "ALL" in any case or a blank code gives an
        /// empty string, and company.Code must not be null.
        /// </summary>
        private string GetCompanyQuery(String tableAlias, Company company)
        {
            string sSQL = string.Empty;
            try
            {
                // Example: alias "P_HTRX" and code "ab" give "AND P_HTRX.COMPANY='AB' ". The code
                // is upper-cased and any single quote is doubled so it stays inside the literal; a
                // blank alias drops the prefix.
                if (company.Code.ToUpper() == "ALL" || company.Code.Trim() == "")
                    sSQL = "";
                else
                    sSQL = "AND " + (tableAlias.Trim() == "" ? "" : tableAlias.Trim() + ".") + "COMPANY='" + company.Code.ToUpper().Replace("'", "''") + "' ";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return sSQL;
        }

        /// <summary>
        /// Lists the quoted year-month codes from month 1 to the given month. Example: year text Y
        /// and month "03" give 'Y01','Y02','Y03'. A month of 0 gives an empty string; a month that
        /// is not a number throws from Convert.ToInt16.
        /// </summary>
        private string GetPeriodList(string LPeriodYear, string LPeriodMonth)
        {
            string sSQL = string.Empty;
            try
            {
                for (int i = Convert.ToInt16(LPeriodMonth), ix = 0; ix < i; ix++)
                {
                    // Months below 10 get a leading zero so each code is the year followed by two
                    // digits.
                    sSQL = sSQL + "'" + LPeriodYear + ((ix + 1) < 10 ? "0" + (ix + 1).ToString() : (ix + 1).ToString()) + "',";
                }
                if (sSQL.Length > 0)
                {
                    // Removes the trailing comma left by the loop.
                    sSQL = sSQL.Substring(0, sSQL.Length - 1);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return sSQL;
        }

        /// <summary>
        /// Returns a copy of the table schema filled with the rows whose key column matches the
        /// list, grouped in list order and, within one key, in original row order. Rows with a
        /// blank or unlisted key are left out; the input table is not changed.
        /// </summary>
        private DataTable SwapRows(DataTable dt, List<string> lst, string sColumnKey)
        {
            DataTable tmp;
            try
            {
                tmp = dt.Clone();
                for (int i = 0; i < lst.Count; i++)
                {
                    for (int ix = 0; ix < dt.Rows.Count; ix++)
                    {
                        string sKey = dt.Rows[ix][sColumnKey] != null && !String.IsNullOrEmpty(dt.Rows[ix][sColumnKey].ToString()) ? dt.Rows[ix][sColumnKey].ToString().Trim() : string.Empty;
                        if(!String.IsNullOrEmpty(sKey))
                        {
                            if (lst[i].Trim() == sKey)
                            {
                                // ImportRow copies the row's values into the clone, so the result
                                // does not share rows with the input.
                                tmp.ImportRow(dt.Rows[ix]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return tmp;
        }

        /// <summary>
        /// Returns, as text, the year in which the leave year containing the reference month began,
        /// counting from the hire month. With Apply false the reference year and month come from
        /// the first four and next two characters of sLockingPeriod; with Apply true they come from
        /// dtNow.
        /// </summary>
        private string Anniversary(DateTime dtHired_Date, string sLockingPeriod, DateTime dtNow, bool Apply)
        {
            try
            {
                string sYear = dtHired_Date.Year.ToString();
                string sMonth = dtHired_Date.Month.ToString();
                string sNow_Year, sNow_Month;

                if (Apply)
                {
                    sNow_Year = dtNow.Year.ToString();
                    sNow_Month = dtNow.Month.ToString();

                    // With Apply true, a day past the hire day within the hire month moves the
                    // reference to the following month.
                    if (dtNow.Day > dtHired_Date.Day && sNow_Month == sMonth)
                    {
                        dtNow = dtNow.AddMonths(1);
                        sNow_Year = dtNow.Year.ToString();
                        sNow_Month = dtNow.Month.ToString();
                    }
                }
                else
                {
                    // sLockingPeriod must be at least six characters in year-then-month form, or
                    // Substring throws.
                    sNow_Month = sLockingPeriod.Substring(4, 2);
                    sNow_Year = sLockingPeriod.Substring(0, 4);
                }
                // Example: hire month 8 and reference month 03 in a different year return the
                // reference year minus one; hire month 2 returns it unchanged. In the hire year
                // itself the year is returned unchanged.
                if (sYear != sNow_Year)
                {
                    if (Convert.ToInt32(sMonth) > Convert.ToInt32(sNow_Month))
                    {
                        sNow_Year = (Convert.ToInt32(sNow_Year) - 1).ToString();
                    }
                }
                return sNow_Year;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns one leave figure for an employee and leave code, rounded to two decimals, chosen
        /// by doType: "T", "E", "X"/"Y", "Z" and "B" pick a column of the EMP_LVTX row for the
        /// leave year and month, and "C" gives this month's change in TXTAKE. A missing EMP_LVTX
        /// row gives 0, and PrepareData calls it with "C", "Y" and "B".
        /// </summary>
        private double getLeaveInfo(DataSet ds, Period period, string cEmpCode, string cLeaveCode, string doType, DateTime cHiredDate, DbConnect dbconn)
        {
            String sSQL;
            DateTime period1;
            string p, p2, p4, p5, py, pm;
            double ba, bc, bd, be;
            double dr = 0;
            DataTable dtLeaveSet = new DataTable("dtLeaveSet");
            DataTable dtLeaveLVTX = new DataTable("dtEmpLVTX");
            try
            {
                // Finds the leave-set row whose date range holds the first day of the period,
                // passed as year-month-01 text.
                sSQL = "SELECT PERIOD, START_DATE, PRORATE_METHOD FROM LEAVESET WHERE @Period BETWEEN START_DATE AND END_DATE";
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "Period", period.Year + "-" + period.Month + "-01"}
                };
				dbconn.FillTable(sSQL, dbconn.dbTrans, dtLeaveSet, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                if (ds.Tables.Contains("dtLeaveSet")) ds.Tables.Remove("dtLeaveSet");
                ds.Tables.Add(dtLeaveSet);
                // The first leave-set row is used; if none matches, Rows[0] throws and the
                // exception reaches the caller.
                p = ds.Tables["dtLeaveSet"].Rows[0]["PERIOD"].ToString().Trim();
                period1 = Convert.ToDateTime(ds.Tables["dtLeaveSet"].Rows[0]["START_DATE"].ToString().Trim());
                p2 = ds.Tables["dtLeaveSet"].Rows[0]["PRORATE_METHOD"].ToString().Trim();
                py = period1.Year.ToString();
                pm = period1.Month.ToString();

                // For prorate methods A, Z and B the leave year starts in the hire month, and its
                // year comes from Anniversary using the period's year and month; the value also
                // replaces the financial-period key.
                if (p2 == "A" || p2 == "Z" || p2 == "B")
                {
                    pm = cHiredDate.Month.ToString();
                    p = Anniversary(cHiredDate, period.Value, DateTime.Now, false);
                    py = p;
                    p5 = p;
                }

                // Month number within the leave year, counting from 1. Example: period month 5 and
                // a leave year starting in month 1 of the same year give 5 - 1 + 1 = 5, written as
                // "05"; a start in month 8 of the previous year gives 17 - 8 + 1 = 10.
                int num = ((Convert.ToInt16(period.Year) * 12) + Convert.ToInt16(period.Month)) - ((Convert.ToInt16(py) * 12) + Convert.ToInt16(pm)) + 1;
                if (num > 9)
                    p4 = num.ToString().Trim();
                else
                    p4 = "0" + num.ToString().Trim();
                
                // "Y" always reads month 12.
                if (doType == "Y")
                    p4 = "12";

                p5 = p;
                sSQL = "SELECT TXTOTAL, TXENTITLE, TXTAKE, TXBALANCE FROM EMP_LVTX WHERE FIN_PERIOD=@cFinPeriod AND EMPCODE=@cEmpCode " +
                       " AND LEAVE_CODE=@cLeaveCode AND [YEAR]=@cYear AND [MONTH]=@cMonth";
                // The new keys are added to the dictionary built for the leave-set query, which is
                // still assigned to the field at this point.
                param.Add(dbconn.ParamSyntax + "cFinPeriod", p);
                param.Add(dbconn.ParamSyntax + "cEmpCode", cEmpCode);
                param.Add(dbconn.ParamSyntax + "cLeaveCode", cLeaveCode);
                param.Add(dbconn.ParamSyntax + "cYear", p5);
                param.Add(dbconn.ParamSyntax + "cMonth", p4);
				dbconn.FillTable(sSQL, dbconn.dbTrans, dtLeaveLVTX, param);
                
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                if (ds.Tables.Contains("dtEmpLVTX")) ds.Tables.Remove("dtEmpLVTX");
                ds.Tables.Add(dtLeaveLVTX);
                // Blank columns count as 0; only the first matching row is read.
                if (ds.Tables["dtEmpLVTX"].Rows.Count > 0)
                {
                    ba = Convert.ToDouble((string.IsNullOrEmpty(ds.Tables["dtEmpLVTX"].Rows[0]["TXTOTAL"].ToString().Trim()) ? "0" : ds.Tables["dtEmpLVTX"].Rows[0]["TXTOTAL"].ToString().Trim()));
                    bc = Convert.ToDouble((string.IsNullOrEmpty(ds.Tables["dtEmpLVTX"].Rows[0]["TXENTITLE"].ToString().Trim()) ? "0" : ds.Tables["dtEmpLVTX"].Rows[0]["TXENTITLE"].ToString().Trim()));
                    bd = Convert.ToDouble((string.IsNullOrEmpty(ds.Tables["dtEmpLVTX"].Rows[0]["TXTAKE"].ToString().Trim()) ? "0" : ds.Tables["dtEmpLVTX"].Rows[0]["TXTAKE"].ToString().Trim()));
                    be = Convert.ToDouble((string.IsNullOrEmpty(ds.Tables["dtEmpLVTX"].Rows[0]["TXBALANCE"].ToString().Trim()) ? "0" : ds.Tables["dtEmpLVTX"].Rows[0]["TXBALANCE"].ToString().Trim()));
                }
                else
                {
                    ba = 0;
                    bc = 0;
                    bd = 0;
                    be = 0;
                }
                // "B" returns the same column as "E", and "Y" the same as "X" but read at month
                // 12.
                if (doType == "T")
                {
                    dr = ba;
                }
                else if (doType == "E")
                {
                    dr = bc;
                }
                else if (doType == "X")
                {
                    dr = bd;
                }
                else if (doType == "Y")
                {
                    dr = bd;
                }
                else if (doType == "Z")
                {
                    dr = be;
                }
                else if (doType == "B")
                {
                    dr = bc;
                }
                else if (doType == "C")
                {
                    // Example: p4 "05" with TXTAKE 6 and TXTAKE 4 at month "04" gives 2; in month
                    // 1 the whole TXTAKE is returned, and a missing previous row counts as 0.
                    if (Convert.ToInt16(p4) != 1)
                    {
                        int x = Convert.ToInt16(p4) - 1;
                        // The previous month number is padded the same way as p4 and written into
                        // the text as a literal.
                        sSQL = "SELECT TXTAKE FROM EMP_LVTX WHERE FIN_PERIOD=@cFinPeriod AND EMPCODE=@cEmpCode AND LEAVE_CODE=@cLeaveCode AND [YEAR]=@cYear AND [MONTH]='" + (x > 9 ? x.ToString().Trim() : "0" + x.ToString().Trim()) + "'";
                        string sScalarValue = "";
                        sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                        param = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "cLeaveCode", cLeaveCode},
                            {dbconn.ParamSyntax + "cYear", p5},
                            {dbconn.ParamSyntax + "cFinPeriod", p},
                            {dbconn.ParamSyntax + "cEmpCode", cEmpCode}
                        };
                        dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref sScalarValue, param);
                        dr = bd - Convert.ToDouble((string.IsNullOrEmpty(sScalarValue) ? "0" : sScalarValue));
                    }
                    else
                    {
                        dr = bd;
                    }
                }
                // Rounding to two decimals keeps the figures inserted into PAYSLIP_CYB short.
                dr = Math.Round(dr, 2);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The shared dictionary is cleared whether or not an exception was raised; every
                // caller in this class builds a new one before its next statement.
                param = null;
            }
            return dr;
        }

        /// <summary>
        /// Builds the payslip data for an employee range in one call to the PAYSLIP_MULTI
        /// procedure, passing the period, cycle, range, profile, the dbconn.IsEncrypt value, a
        /// fixed "2" for decimals, and the WQuery, XQuery and UQuery fragments as parameter values.
        /// Unlike PrepareData it checks no ErrMsg and writes nothing here.
        /// </summary>
        public DataTable PrepareData_Multi(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable dtPaySlipReport = new DataTable();
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.Value},
                {dbconn.ParamSyntax + "Cycle", cycle.sCycle},
                {dbconn.ParamSyntax + "FromEmployee", reportUtil.EmpFrom},
                {dbconn.ParamSyntax + "ToEmployee", reportUtil.EmpTo},
                {dbconn.ParamSyntax + "Decimal", "2"},
                {dbconn.ParamSyntax + "PROFILE", reportUtil.profilecode},
                {dbconn.ParamSyntax + "Encrypt", dbconn.IsEncrypt},
                {dbconn.ParamSyntax + "HideWage", query.WQuery},
                {dbconn.ParamSyntax + "XQuery", query.XQuery},
                {dbconn.ParamSyntax + "UQuery", query.UQuery}
            };
            dbconn.ExecuteStoredProcedure("PAYSLIP_MULTI", dtPaySlipReport, param);
            return dtPaySlipReport;
        }

        /// <summary>
        /// Fills the first wage table from GET_WAGES1 using the same parameter set as
        /// PrepareData_Multi.
        /// </summary>
        public DataTable GetWage1(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable dtWage1SP = new DataTable();
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.Value},
                {dbconn.ParamSyntax + "Cycle", cycle.sCycle},
                {dbconn.ParamSyntax + "FromEmployee", reportUtil.EmpFrom},
                {dbconn.ParamSyntax + "ToEmployee", reportUtil.EmpTo},
                {dbconn.ParamSyntax + "Decimal", "2"},
                {dbconn.ParamSyntax + "PROFILE", reportUtil.profilecode},
                {dbconn.ParamSyntax + "Encrypt", dbconn.IsEncrypt},
                {dbconn.ParamSyntax + "HideWage", query.WQuery},
                {dbconn.ParamSyntax + "XQuery", query.XQuery},
                {dbconn.ParamSyntax + "UQuery", query.UQuery}
            };
            dbconn.ExecuteStoredProcedure("GET_WAGES1", dtWage1SP, param);
            return dtWage1SP;
        }

        /// <summary>
        /// Fills the second wage table from GET_WAGES2 using the same parameter set as
        /// PrepareData_Multi.
        /// </summary>
        public DataTable GetWage2(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable dtWage2SP = new DataTable();
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.Value},
                {dbconn.ParamSyntax + "Cycle", cycle.sCycle},
                {dbconn.ParamSyntax + "FromEmployee", reportUtil.EmpFrom},
                {dbconn.ParamSyntax + "ToEmployee", reportUtil.EmpTo},
                {dbconn.ParamSyntax + "Decimal", "2"},
                {dbconn.ParamSyntax + "PROFILE", reportUtil.profilecode},
                {dbconn.ParamSyntax + "Encrypt", dbconn.IsEncrypt},
                {dbconn.ParamSyntax + "HideWage", query.WQuery},
                {dbconn.ParamSyntax + "XQuery", query.XQuery},
                {dbconn.ParamSyntax + "UQuery", query.UQuery}
            };
            dbconn.ExecuteStoredProcedure("GET_WAGES2", dtWage2SP, param);
            return dtWage2SP;
        }

        /// <summary>
        /// Fills bank payment details from Get_Bank using the same parameter set as
        /// PrepareData_Multi.
        /// </summary>
        public DataTable GetBank(Period period, Cycle cycle, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable dtBANK = new DataTable();
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.Value},
                {dbconn.ParamSyntax + "Cycle", cycle.sCycle},
                {dbconn.ParamSyntax + "FromEmployee", reportUtil.EmpFrom},
                {dbconn.ParamSyntax + "ToEmployee", reportUtil.EmpTo},
                {dbconn.ParamSyntax + "Decimal", "2"},
                {dbconn.ParamSyntax + "PROFILE", reportUtil.profilecode},
                {dbconn.ParamSyntax + "Encrypt", dbconn.IsEncrypt},
                {dbconn.ParamSyntax + "HideWage", query.WQuery},
                {dbconn.ParamSyntax + "XQuery", query.XQuery},
                {dbconn.ParamSyntax + "UQuery", query.UQuery}
            };
            dbconn.ExecuteStoredProcedure("Get_Bank", dtBANK, param);
            return dtBANK;
        }

        /// <summary>
        /// Reads the two payslip message texts for reportUtil.profilecode from PAYPARA1; TOP 1
        /// keeps one row even if several share the profile code, and no match gives an empty table.
        /// </summary>
        public DataTable GetPayslipMessage(ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dtMessage = new DataTable();
            string sPaySlipMsg = "SELECT TOP 1 P.PAY_MESSAGE1, P.PAY_MESSAGE2 FROM PAYPARA1 P WHERE PROFILECODE = @profilecode";
            sPaySlipMsg = sPaySlipMsg.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "profilecode", reportUtil.profilecode}
            };
            dbconn.OpenTable(sPaySlipMsg, dtMessage, param);
            return dtMessage;
        }

        /// <summary>
        /// Fills leave data from the GetLeave procedure; the annual and sick leave flags are sent
        /// as their bool text, and no cycle or profile is passed.
        /// </summary>
        public DataTable GetLeave(Period period, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            DataTable dtLEAVE = new DataTable();
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.Value},
                {dbconn.ParamSyntax + "FromEmployee", reportUtil.EmpFrom},
                {dbconn.ParamSyntax + "ToEmployee", reportUtil.EmpTo},
                {dbconn.ParamSyntax + "ANNU_LEV", reportUtil.PrintAnnuLeave.ToString()},
                {dbconn.ParamSyntax + "SICK_LEV", reportUtil.PrintSickLeave.ToString()},
                {dbconn.ParamSyntax + "Decimal", "2"},
                {dbconn.ParamSyntax + "HideWage", query.WQuery},
                {dbconn.ParamSyntax + "XQuery", query.XQuery},
                {dbconn.ParamSyntax + "UQuery", query.UQuery}
            };
            dbconn.ExecuteStoredProcedure("GetLeave", dtLEAVE, param);
            return dtLEAVE;
        }
    }
}
