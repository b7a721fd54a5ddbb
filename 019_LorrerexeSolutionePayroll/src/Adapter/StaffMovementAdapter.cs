/*
 * Builds staff movement and turnover report tables for payroll reporting. It composes SQL text,
 * runs it through a DbConnect, reshapes the results in memory and adds the finished tables to the
 * connection's dbDataSet. OpenStaffMovement compares a start and an end period for pairs of
 * group-by values, computes a turnover percentage, and adds per-GB1 subtotal, grand total and
 * detail tables. OpenStaffMovementforTORMENEX reads one period and tallies hires and resignations
 * per company, cost centre and section, using GetBeginDate and GetEndDate to bound the month. Both
 * methods read filters from the EPayrollToken in the current HTTP session, so they need a live
 * request with that token set.
 */
using System;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    /// <summary>
    /// Callers should read ErrMsg after a false return from OpenStaffMovement, which is the only
    /// place that sets the message.
    /// </summary>
    public class StaffMovementAdapter
	{
        #region Fields

        /// <summary>
        /// Holds the last error text. No method clears it, so after a later successful call it
        /// still holds any earlier message.
        /// </summary>
        protected string sErrMsg;
        CompanynameAdapter adpCompany = new CompanynameAdapter();

        #endregion

        #region Public Properties


        /// <summary>
        /// The setter lets a caller clear the message before making a call.
        /// </summary>
        public string ErrMsg
		{
			get { return sErrMsg; }
			set { sErrMsg = value; }
		}

        #endregion

        #region Constructor and Destructor


        public StaffMovementAdapter(){}

        #endregion
        #region Public Generic Function Group

        #endregion

        #region Public Function Group
        /// <summary>
        /// Returns false only when either group-by choice is not recognised; otherwise it always
        /// returns true. sOption "S" or "A" combined with sMethod "L" or "C" picks the turnover
        /// formula. With any other combination, detail rows keep the SQL's 0.0 rate and the
        /// subtotal and grand total rates stay empty. Each call adds three tables to
        /// DbConn.dbDataSet, so a second call on the same connection collides with the "SubTotal"
        /// and "GTotal" names already present.
        /// </summary>
        public bool OpenStaffMovement(ref DbConnect DbConn, bool bWithTrans,EmployeeProfileItem itemEmployee, string sTableName,string sOption,string sMethod,bool Exclude0GrossWage)
        {
            // These hold the CODE.CATEGORY value that goes with each group-by column, whatever the
            // column is. For example, Groupby1 "DEPARTMENT" gives "DEP" and Groupby2 "SECTION"
            // gives "SEC"; "COMPANY" gives "CPY", although the company branch of the SQL reads
            // COMPANIES rather than CODE.
            string sCompany = string.Empty;
            string sCostcentre = string.Empty;
            // Matches are exact and case sensitive after trimming, so "department" sets nothing. A
            // null Groupby1 throws at Trim.
            if (itemEmployee.Groupby1.Trim() != "" && itemEmployee.Groupby1.Trim() == "DEPARTMENT")
            {
                sCompany = "DEP";
            }
            if (itemEmployee.Groupby1.Trim() != "" && itemEmployee.Groupby1.Trim() == "COST_CENTRE")
            {
                sCompany = "CST";
            }
            if (itemEmployee.Groupby1.Trim() != "" && itemEmployee.Groupby1.Trim() == "CATEGORY")
            {
                sCompany = "CAT";
            }
            if (itemEmployee.Groupby1.Trim() != "" && itemEmployee.Groupby1.Trim() == "JOB_GRADE")
            {
                sCompany = "JOB";
            }
            if (itemEmployee.Groupby1.Trim() != "" && itemEmployee.Groupby1.Trim() == "SECTION")
            {
                sCompany = "SEC";
            }
            if (itemEmployee.Groupby1.Trim() != "" && itemEmployee.Groupby1.Trim() == "OCCUPATION")
            {
                sCompany = "OCU";
            }
            if (itemEmployee.Groupby1.Trim() != "" && itemEmployee.Groupby1.Trim() == "COMPANY")
            {
                sCompany = "CPY";
            }

            // Uses the same seven-way mapping for the second grouping column.
            if (itemEmployee.Groupby2.Trim() != "" && itemEmployee.Groupby2.Trim() == "DEPARTMENT")
            {
                sCostcentre = "DEP";
            }
            if (itemEmployee.Groupby2.Trim() != "" && itemEmployee.Groupby2.Trim() == "COST_CENTRE")
            {
                sCostcentre = "CST";
            }
            if (itemEmployee.Groupby2.Trim() != "" && itemEmployee.Groupby2.Trim() == "CATEGORY")
            {
                sCostcentre = "CAT";
            }
            if (itemEmployee.Groupby2.Trim() != "" && itemEmployee.Groupby2.Trim() == "JOB_GRADE")
            {
                sCostcentre = "JOB";
            }
            if (itemEmployee.Groupby2.Trim() != "" && itemEmployee.Groupby2.Trim() == "SECTION")
            {
                sCostcentre = "SEC";
            }
            if (itemEmployee.Groupby2.Trim() != "" && itemEmployee.Groupby2.Trim() == "OCCUPATION")
            {
                sCostcentre = "OCU";
            }
            if (itemEmployee.Groupby2.Trim() != "" && itemEmployee.Groupby2.Trim() == "COMPANY")
            {
                sCostcentre = "CPY";
            }

            // Any value other than the seven listed stops here, before any SQL is built. The
            // trimmed Groupby1 and Groupby2 text is spliced below as an EMPSERV column name, so
            // this check keeps those names to the listed set.
            if (sCompany == "" || sCostcentre == "")
            {
                sErrMsg = "Invalid group by selection.";
                return false;
            }

            // Periods are expected as yyyyMM text such as "202403". The SQL appends "01" to form a
            // date and splits the text with left(…,4) and right(…,2). SqlText doubles any single
            // quote so the value can sit inside a quoted literal.
            string sDateFrom = SqlText(itemEmployee.DateFrom);
            string sDateTo = SqlText(itemEmployee.DateTo);

            // The first statement fills the table variable @Temp with one row per employee service
            // row for only the two periods. GB1 is "code (description)" and GB2 is the description
            // alone. The HIRED_DATE bound is the last day of the end month. For "202402",
            // DATEADD(MONTH,1,'20240201') is 2024-03-01, DAY of that is 1, and stepping back one
            // day gives 2024-02-29. Employees hired after that day are left out.
            string sSQL = "Declare @Temp as table (EMP_NO nvarchar(20),HIRED_DATE datetime,TERMINATION_DATE datetime,PERIOD varchar(6),GB1 nvarchar(150),GB2 nvarchar(150))\r\n\r\n"
            + " INSERT INTO @Temp\r\n"
            + " select EMPLOYEE.EMP_NO,EMPLOYEE.HIRED_DATE,EMPLOYEE.TERMINATION_DATE,EMPSERV.PERIOD,"
            + (itemEmployee.Groupby1.Trim() == "COMPANY"
                            ? "\r\n RTRIM(EMPSERV.COMPANY) + ' ('+ (select RTRIM(COMPANYNAME) from COMPANIES where COMPANYCODE=EMPSERV.COMPANY) + ')',"
                            : "\r\n RTRIM(EMPSERV." + itemEmployee.Groupby1.Trim() + ") + ' ('+ (select RTRIM([DESC]) [DESC] FROM CODE WHERE CODE=EMPSERV." + itemEmployee.Groupby1.Trim() + " and CATEGORY='" + sCompany + "') + ')',"
                        )

            + (itemEmployee.Groupby2.Trim() == "COMPANY"
                            ? "\r\n (select RTRIM(COMPANYNAME) from COMPANIES where COMPANYCODE=EMPSERV.COMPANY)"
                            : "\r\n (select RTRIM([DESC]) [DESC] FROM CODE WHERE CODE=EMPSERV." + itemEmployee.Groupby2.Trim() + " and CATEGORY='" + sCostcentre + "')"
                        ) + "\r\n FROM EMPLOYEE,EMPSERV \r\n"
            + " WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and PERIOD in ('" + sDateFrom + "','" + sDateTo + "') \r\n"
            + " AND HIRED_DATE<=DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, '" + sDateTo + "01'))),DATEADD(MONTH, 1, '" + sDateTo + "01')) ";

            // A token company code that is empty or "ALL" applies no company filter. Any other
            // code also requires the employee's company to equal the service row's company. With
            // no token in the session, reading SCompanyCode throws.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sSQL += "\r\n and EMPLOYEE.COMPANYCODE in('" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "') and Employee.COMPANYCODE=Empserv.COMPANY ";
            // Both fragments are appended straight onto the WHERE clause. Each must be empty or
            // valid as a continuation of it, beginning with its own connector.
            sSQL += "\r\n" + EMSGlobal.UserQuery();
            sSQL += "\r\n" + EPayrollSession.XQuery;

            //IF Exclude 0 gross wage
            if (Exclude0GrossWage)
            {
                // Drops employees who have a GROSS_WAGE transaction of zero in either period. The
                // amount expression comes from Query.Decrypt using the session's IsEncrypt flag.
                sSQL += "AND EMPLOYEE.EMP_NO NOT IN (SELECT [EMPCODE]\n";
                sSQL += "FROM [P_HTRX] where ([PAYCODE]='GROSS_WAGE' AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " = 0) AND PERIOD in ('" + sDateFrom + "','" + sDateTo + "')) ";
            }

            // The second statement aggregates @Temp. The inner query groups per employee, group
            // pair, dates and period, and scores each row. Head1 counts start-period rows hired by
            // the first of the start month or within it, and not terminated before it. TransferIn
            // counts rows in the end period whose start-period row sat in another group.
            // TransferOut counts rows for which the end-period row sits in another group. NewHired
            // and Resign2 cover the end month; Resign1 covers the start month. The outer Head2 is
            // inflow minus outflow: Head1 10 + NewHired 2 + TransferIn 1 − Resign1 3 − TransferOut
            // 1 gives 9. It is 0 when the inflow is 0.
            sSQL += "\r\n"
                + " ORDER By EMPLOYEE.EMP_NO,EMPSERV.PERIOD\r\n"

                + " select SUM(B.Head1)Head1,SUM(B.TransferIn)TransferIn,SUM(B.TransferOut)TransferOut,SUM(NewHired)NewHired,\r\n"
                + " SUM(Resign1)Resign1,\r\n"
                + " case when (SUM(B.Head1)+SUM(NewHired)+SUM(B.TransferIn))=0 then 0\r\n"
                + " else ((SUM(B.Head1)+SUM(NewHired)+SUM(B.TransferIn))-SUM(Resign1)- SUM(B.TransferOut)) end Head2,\r\n"
                + " SUM(Resign2)Resign2,\r\n"
                + " 0.0 TurnoverRate,B.GB1,B.GB2\r\n"
                + " FROM(\r\n"
                + " select case\r\n"
                + "   when (A.HIRED_DATE<=convert(date,'" + sDateFrom + "01',103) OR (YEAR(A.HIRED_DATE)=left('" + sDateFrom + "',4) and MONTH(A.HIRED_DATE)=right('" + sDateFrom + "',2)))\r\n"
                + "        and (A.TERMINATION_DATE is null OR A.TERMINATION_DATE>=convert(date,'" + sDateFrom + "01',103))\r\n"
                + "        and A.PERIOD='" + sDateFrom + "'\r\n"
                + "        then count(A.EMP_NO) else 0 end Head1,\r\n"

                + "   case\r\n"
                + "   when ((A.HIRED_DATE<=convert(date,'" + sDateTo + "01',103) OR (YEAR(A.HIRED_DATE)=left('" + sDateTo + "',4) and MONTH(A.HIRED_DATE)=right('" + sDateTo + "',2)))\r\n"
                + "            and (A.TERMINATION_DATE is null\r\n"
                + "            OR A.TERMINATION_DATE > DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, '" + sDateTo + "01'))),DATEADD(MONTH, 1, '" + sDateTo + "01')))\r\n"
                + "            and A.PERIOD='" + sDateTo + "')\r\n"
                + "          OR A.HIRED_DATE<=convert(date,'" + sDateTo + "01',103) \r\n"
                + "             AND (A.TERMINATION_DATE is null OR A.TERMINATION_DATE > DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, '" + sDateTo + "01'))),DATEADD(MONTH, 1, '" + sDateTo + "01')))\r\n"
                + "             AND (select count(T1.period) from @Temp T1 where T1.EMP_NO=A.EMP_NO and T1.GB1=A.GB1 and T1.GB2=A.GB2 group by GB1,GB2)=1\r\n"
                + "             AND (select count(T1.GB2) from @Temp T1 where T1.EMP_NO=A.EMP_NO and T1.PERIOD='" + sDateTo + "' and  (T1.GB1<>A.GB1 OR T1.GB2<>A.GB2))=0\r\n"
                + "        then count(A.EMP_NO) \r\n"
                + "        else 0 end Head2,\r\n"

                + " ISNULL((select count(T1.GB2) from @Temp T1 where T1.EMP_NO=A.EMP_NO and T1.PERIOD='" + sDateFrom + "' and A.PERIOD='" + sDateTo + "' and (T1.GB1<>A.GB1 OR T1.GB2<>A.GB2)),0) TransferIn,\r\n"
                + " ISNULL((select count(T1.GB2) from @Temp T1 where T1.EMP_NO=A.EMP_NO and T1.PERIOD='" + sDateTo + "' and (T1.GB1<>A.GB1  OR T1.GB2<>A.GB2)),0) TransferOut,\r\n"

                + " case when  A.HIRED_DATE>=convert(date,'" + sDateTo + "01',103)\r\n"
                + "      and A.HIRED_DATE <= DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, '" + sDateTo + "01'))),DATEADD(MONTH, 1, '" + sDateTo + "01'))\r\n"
                + "      and A.PERIOD='" + sDateTo + "'\r\n"
                + "      then count(A.EMP_NO)\r\n"
                + "      else 0 end NewHired,\r\n"

                + " case when  A.TERMINATION_DATE is not null and A.TERMINATION_DATE>=convert(date,'" + sDateFrom + "01',103)\r\n"
                + "      and A.TERMINATION_DATE <= DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, '" + sDateFrom + "01'))),DATEADD(MONTH, 1, '" + sDateFrom + "01'))\r\n"
                + "      and A.PERIOD='" + sDateFrom + "'\r\n"
                + "      then count(A.EMP_NO)\r\n"
                + "      else 0 end Resign1,\r\n"

                + " case when  A.TERMINATION_DATE is not null and A.TERMINATION_DATE>=convert(date,'" + sDateTo + "01',103)\r\n"
                + "      and A.TERMINATION_DATE <= DATEADD(DAY, -(DAY(DATEADD(MONTH, 1, '" + sDateTo + "01'))),DATEADD(MONTH, 1, '" + sDateTo + "01'))\r\n"
                + "      and A.PERIOD='" + sDateTo + "'\r\n"
                + "      then count(A.EMP_NO)\r\n"
                + "      else 0 end Resign2,\r\n"
                + " A.GB1,A.GB2\r\n"
                + " from @Temp A\r\n"
                + " group by A.EMP_NO,A.GB1,A.GB2,A.HIRED_DATE,A.TERMINATION_DATE,A.PERIOD)B group by B.GB1,B.GB2";

            // dt receives the aggregate rows, one per distinct GB1/GB2 pair.
            DataTable dt = new DataTable();
            bool bSuccess = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            dt.TableName = sTableName;
            // Removes group pairs whose counts are all zero. TurnoverRate is still the SQL's 0.0
            // at this point, so it does not affect the filter.
            DataRow[] arr = dt.Select("Head1=0 and TransferIn=0 and TransferOut=0 and NewHired=0 and Resign1=0 and Head2=0 and Resign2=0 and TurnoverRate=0");
            if (arr.Length>0)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    dt.Rows.Remove(arr[i]);
                }
                dt.AcceptChanges();
            }

            // Fills TurnoverRate per detail row. With "S", the rate is that row's resignations
            // over its own headcount, times 100. For example, Resign1 3 over Head1 40 gives 7.5. A
            // zero headcount gives 0.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                //--SC Monthly--//
                if(sOption == "S" && sMethod == "L")
                {
                    if (float.Parse(dr["Head1"].ToString()) == 0)
                    {
                        dr["TurnoverRate"] = (double)0;
                    }
                    else
                    {
                        dr["TurnoverRate"] = Convert.ToDecimal((float.Parse(dr["Resign1"].ToString()) / float.Parse(dr["Head1"].ToString()) * 100));
                    }
                }

                if (sOption == "S" && sMethod == "C")
                {
                    if (float.Parse(dr["Head2"].ToString()) == 0)
                    {
                        dr["TurnoverRate"] = (double)0;
                    }
                    else
                    {
                        dr["TurnoverRate"] = Convert.ToDecimal((float.Parse(dr["Resign2"].ToString()) / float.Parse(dr["Head2"].ToString()) * 100));
                    }
                }

                //--SC Annual--//
                if (sOption == "A" && sMethod=="L")
                {
                    // With "A", the denominator is the table-wide average of summed Head1 and
                    // Head2, not the row's own. Integer division truncates it: totals 101 and 98
                    // give 199/2 = 99. A row with Resign1 5 then gets 5/99*100 ≈ 5.05. The sums
                    // are recomputed for each row.
                    if(((Convert.ToInt32(dt.Compute("SUM(Head1)", "")) + Convert.ToInt32(dt.Compute("SUM(Head2)", "")))/2) == 0)
                    {
                        dr["TurnoverRate"] = (double)0;
                    }
                    else
                    {
                        dr["TurnoverRate"] = Convert.ToDecimal((float.Parse(dr["Resign1"].ToString()) /(( Convert.ToInt32(dt.Compute("SUM(Head1)",""))+Convert.ToInt32(dt.Compute("SUM(Head2)", ""))) / 2) * 100));
                    }
                }

                if (sOption == "A" && sMethod == "C")
                {
                    // This is the same table-wide average denominator, applied to the end-period
                    // resignations in Resign2.
                    if (((Convert.ToInt32(dt.Compute("SUM(Head1)", "")) + Convert.ToInt32(dt.Compute("SUM(Head2)", ""))) / 2) == 0)
                    {
                        dr["TurnoverRate"] = (double)0;
                    }
                    else
                    {
                        dr["TurnoverRate"] = Convert.ToDecimal((float.Parse(dr["Resign2"].ToString()) / (( Convert.ToInt32(dt.Compute("SUM(Head1)", "")) + Convert.ToInt32(dt.Compute("SUM(Head2)", ""))) / 2) * 100));
                    }
                }
            }


            //--Sub Total--//
            DataTable dtTemp = dt.Clone();
            // "SubTotal" is an empty copy of dt's schema that gets one row per distinct GB1.
            dtTemp.TableName = "SubTotal";

            DataRow[] drTemp = null;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Single quotes in GB1 are doubled because the value sits inside a DataTable
                // filter expression. The first detail row for a GB1 creates the subtotal and
                // copies its GB2, so the subtotal shows whichever GB2 came first.
                drTemp = dtTemp.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'","''") + "'");
                
                if (drTemp.Length == 0)
                {
                    DataRow drNewRow = dtTemp.NewRow();
                    drNewRow["GB1"] = dt.Rows[i]["GB1"].ToString();
                    drNewRow["GB2"] = dt.Rows[i]["GB2"].ToString();
                    drNewRow["Head1"] = dt.Rows[i]["Head1"].ToString();
                    drNewRow["TransferIn"] = dt.Rows[i]["TransferIn"].ToString();
                    drNewRow["TransferOut"] = dt.Rows[i]["TransferOut"].ToString();
                    drNewRow["NewHired"] = dt.Rows[i]["NewHired"].ToString();
                    drNewRow["Resign1"] = dt.Rows[i]["Resign1"].ToString();
                    drNewRow["Head2"] = dt.Rows[i]["Head2"].ToString();
                    drNewRow["Resign2"] = dt.Rows[i]["Resign2"].ToString();
                    dtTemp.Rows.Add(drNewRow);
                }
                else
                {
                    // Later detail rows with the same GB1 add their counts into the existing
                    // subtotal row. The values are summed as doubles and stored back through the
                    // column's type.
                    drTemp[0]["Head1"] = Convert.ToDouble(drTemp[0]["Head1"]) + Convert.ToDouble(dt.Rows[i]["Head1"]);
                    drTemp[0]["TransferIn"] = Convert.ToDouble(drTemp[0]["TransferIn"]) + Convert.ToDouble(dt.Rows[i]["TransferIn"]);
                    drTemp[0]["TransferOut"] = Convert.ToDouble(drTemp[0]["TransferOut"]) + Convert.ToDouble(dt.Rows[i]["TransferOut"]);
                    drTemp[0]["NewHired"] = Convert.ToDouble(drTemp[0]["NewHired"]) + Convert.ToDouble(dt.Rows[i]["NewHired"]);
                    drTemp[0]["Resign1"] = Convert.ToDouble(drTemp[0]["Resign1"]) + Convert.ToDouble(dt.Rows[i]["Resign1"]);
                    drTemp[0]["Head2"] = Convert.ToDouble(drTemp[0]["Head2"]) + Convert.ToDouble(dt.Rows[i]["Head2"]);
                    drTemp[0]["Resign2"] = Convert.ToDouble(drTemp[0]["Resign2"]) + Convert.ToDouble(dt.Rows[i]["Resign2"]);
                }
            }
            // Subtotal rates use each subtotal row's own counts, including the annual average. The
            // detail annual rates use table-wide totals instead.
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow dr = dtTemp.Rows[i];

                if (sOption == "S" && sMethod == "L")
                {
                    if (float.Parse(dr["Head1"].ToString()) == 0)
                        dr["TurnoverRate"] = 0;
                    else
                        dr["TurnoverRate"] = Convert.ToDecimal((float.Parse(dr["Resign1"].ToString()) / float.Parse(dr["Head1"].ToString()) * 100));
                }
                else if (sOption == "S" && sMethod == "C")
                {
                    if (float.Parse(dr["Head2"].ToString()) == 0)
                        dr["TurnoverRate"] = 0;
                    else
                        dr["TurnoverRate"] = Convert.ToDecimal((float.Parse(dr["Resign2"].ToString()) / float.Parse(dr["Head2"].ToString()) * 100));
                }

                else if (sOption == "A" && sMethod == "L")
                {
                    // For example, Head1 11 and Head2 10 average to 21/2 = 10 by integer division.
                    // Resign1 2 then gives a rate of 20.
                    if ((Convert.ToInt32(dr["Head1"]) + Convert.ToInt32(dr["Head2"])) / 2 == 0)
                        dr["TurnoverRate"] = (double)0;
                    else
                        dr["TurnoverRate"] = Convert.ToDecimal((float.Parse(dr["Resign1"].ToString()) / ((Convert.ToInt32(dr["Head1"]) + Convert.ToInt32(dr["Head2"])) / 2) * 100));
                }
                else if (sOption == "A" && sMethod == "C")
                {
                    if ((Convert.ToInt32(dr["Head1"]) + Convert.ToInt32(dr["Head2"])) / 2 == 0)
                        dr["TurnoverRate"] = (double)0;
                    else
                        dr["TurnoverRate"] = Convert.ToDecimal((float.Parse(dr["Resign2"].ToString()) / ((Convert.ToInt32(dr["Head1"]) + Convert.ToInt32(dr["Head2"])) / 2) * 100));
                }
            }

            // Adding a table whose name already exists in the DataSet throws, so "SubTotal" must
            // not already be there.
            DbConn.dbDataSet.Tables.Add(dtTemp);

            //--Grand Total--//
            DataTable dtTemp1 = dt.Clone();
            // "GTotal" keeps only the count and rate columns, because it has a single row with no
            // grouping.
            dtTemp1.TableName = "GTotal";
            dtTemp1.Columns.Remove("GB1");
            dtTemp1.Columns.Remove("GB2");

            DataRow drNewRow1 = dtTemp1.NewRow();
            // Each column is summed over all detail rows. On an empty dt, Compute returns DBNull.
            drNewRow1["Head1"] = dt.Compute("SUM(Head1)", "");
            drNewRow1["TransferIn"] = dt.Compute("SUM(TransferIn)", "");
            drNewRow1["TransferOut"] = dt.Compute("SUM(TransferOut)", "");
            drNewRow1["NewHired"] = dt.Compute("SUM(NewHired)", "");
            drNewRow1["Resign1"] = dt.Compute("SUM(Resign1)", "");
            drNewRow1["Head2"] = dt.Compute("SUM(Head2)", "");
            drNewRow1["Resign2"] = dt.Compute("SUM(Resign2)", "");

            // The guard skips rate parsing when the sums are DBNull. The grand row is still added,
            // with empty counts and rate.
            if (dt.Rows.Count > 0)
            {

                //-Grand Monthly-//
                if (sOption == "S" && sMethod=="L" )
                {
                    if (float.Parse(drNewRow1["Head1"].ToString()) == 0)
                        drNewRow1["TurnoverRate"] = 0;
                    else
                        drNewRow1["TurnoverRate"] = Convert.ToDecimal((float.Parse(drNewRow1["Resign1"].ToString()) / float.Parse(drNewRow1["Head1"].ToString()) * 100));
                }
                else if(sOption == "S" && sMethod == "C")
                {
                    if (float.Parse(drNewRow1["Head2"].ToString()) == 0)
                        drNewRow1["TurnoverRate"] = 0;
                    else
                        drNewRow1["TurnoverRate"] = Convert.ToDecimal((float.Parse(drNewRow1["Resign2"].ToString()) / float.Parse(drNewRow1["Head2"].ToString()) * 100));
                }
                //-Grand Annual-//
                else if (sOption == "A" && sMethod == "L")
                {
                    // This uses the same denominator as the detail annual rates. So the grand
                    // annual rate equals the sum of the detail annual rates, apart from float
                    // rounding.
                    if ((Convert.ToInt32(drNewRow1["Head1"]) + Convert.ToInt32(drNewRow1["Head2"])) / 2 == 0)
                        drNewRow1["TurnoverRate"] = (double)0;
                    else
                        drNewRow1["TurnoverRate"] = Convert.ToDecimal((float.Parse(drNewRow1["Resign1"].ToString()) / ((Convert.ToInt32(drNewRow1["Head1"]) + Convert.ToInt32(drNewRow1["Head2"])) / 2) * 100));
                }
                else if (sOption == "A" && sMethod == "C")
                {
                    if ((Convert.ToInt32(drNewRow1["Head1"]) + Convert.ToInt32(drNewRow1["Head2"])) / 2 == 0)
                        drNewRow1["TurnoverRate"] = (double)0;
                    else
                        drNewRow1["TurnoverRate"] = Convert.ToDecimal((float.Parse(drNewRow1["Resign2"].ToString()) / ((Convert.ToInt32(drNewRow1["Head1"]) + Convert.ToInt32(drNewRow1["Head2"])) / 2) * 100));
                }
            }

            // The row is added only after its rate is set.
            dtTemp1.Rows.Add(drNewRow1);

            DbConn.dbDataSet.Tables.Add(dtTemp1);

            //--Broad Total--//
            dt.DefaultView.Sort = "GB2";
            // The detail rows are sorted by GB2 and copied into a new table, which is the one
            // added to the DataSet.
            DbConn.dbDataSet.Tables.Add(dt.DefaultView.ToTable());


            // The method reaches this line whatever the query returned, so it returns true even
            // when the result is empty.
            return true;
        }
        /// <summary>
        /// Counts hires and resignations for a single yyyyMM period into a table named sTableName,
        /// keyed by company, cost centre and section. Each movement is split into "NONE" and other
        /// buckets by the sDivision value. The method always returns true. Adding the table throws
        /// if that name already exists in the DataSet.
        /// </summary>
        public bool OpenStaffMovementforTORMENEX(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sPeriod)
        {
            DataTable dtMove = new DataTable(sTableName);

            dtMove.Columns.Add("GB1",typeof(string));
            dtMove.Columns.Add("GB2",typeof(string));
            dtMove.Columns.Add("GB3",typeof(string));
            dtMove.Columns.Add("HireNoMGT",typeof(double));
            dtMove.Columns.Add("HireMGT",typeof(double));
            dtMove.Columns.Add("ResignNoMGT",typeof(double));
            dtMove.Columns.Add("ResignMGT",typeof(double));
            DataColumn[] keyColumns = new DataColumn[3];
            keyColumns[0] = dtMove.Columns["GB1"];
            keyColumns[1] = dtMove.Columns["GB2"];
            keyColumns[2] = dtMove.Columns["GB3"];
            // The three-column key lets Rows.Find locate the tally row for a company, cost centre
            // and section. A new row is added only when Find fails, so each key appears at most
            // once.
            dtMove.PrimaryKey = keyColumns;

            // A null period becomes an empty literal, and quotes in the period are doubled.
            string sSql = "select EMPLOYEE.EMP_NO,EMPLOYEE.HIRED_DATE,EMPLOYEE.TERMINATION_DATE,EMPSERV.PERIOD,EMPSERV.COMPANY,EMPSERV.COST_CENTRE,EMPSERV.SECTION,EMPSERV.DIVISION from EMPLOYEE,EMPSERV where EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and PERIOD='" + (sPeriod ?? "").Replace("'", "''") + "' ";
            // Each session fragment is appended with no separator. Every non-empty fragment must
            // start with its own connector and end with whitespace, so that the following text and
            // the ORDER BY still parse.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sSql += "and EMPLOYEE.COMPANYCODE in('" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "') ";
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "") sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") sSql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            sSql += "order by EMPLOYEE.EMP_NO,EMPSERV.PERIOD";

            // OpenTable loads the rows into dbDataSet under the fixed name "StaffMoveTemp", which
            // the loop below reads back by that name.
            bool bHideData = DbConn.OpenTable(sSql, bWithTrans, "StaffMoveTemp");

            if (DbConn.dbDataSet.Tables["StaffMoveTemp"].Rows.Count > 0)
            {
                for (int index = 0; index < DbConn.dbDataSet.Tables["StaffMoveTemp"].Rows.Count; index++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["StaffMoveTemp"].Rows[index];
                    string sCompany = dr["COMPANY"].ToString().Trim();
                    string sCost_Centre = dr["COST_CENTRE"].ToString().Trim();
                    string sSecction = dr["SECTION"].ToString().Trim();
                    string sEmpHireDate = dr["HIRED_DATE"].ToString();
                    string sEmpLastDate = dr["TERMINATION_DATE"].ToString();
                    string sDivision = dr["COMPANY"].ToString().Trim();
                    

                    int iHireNoManagerial = 0;
                    int iResignNoManagerial = 0;
                    int iHireManagerial = 0;
                    int iResignManagerial = 0;

                    // The hire date goes through a string and is parsed back, so an empty
                    // HIRED_DATE throws a FormatException. The month bounds are midnight at the
                    // start of the first day and midnight at the start of the last day.
                    DateTime dHireDay = DateTime.Parse(sEmpHireDate);
                    DateTime dCurMonthBegin = DateTime.Parse(GetBeginDate(sPeriod));
                    DateTime dCurMonthEnd = DateTime.Parse(GetEndDate(sPeriod));


                    object[] keyValues = new object[3];
                    keyValues[0] = sCompany;
                    keyValues[1] = sCost_Centre;
                    keyValues[2] = sSecction;

                    // Both branches apply the same tests. A found row accumulates the counts;
                    // otherwise a row is created only if some count is non-zero.
                    DataRow drHide = dtMove.Rows.Find(keyValues);
                    if (drHide != null)
                    {
                        // Because && binds before ||, a hire needs a hire date after the month's
                        // first midnight. The employee must also have no termination or a
                        // termination after the end bound. For period 202403, a hire on 2024-03-15
                        // with no termination counts. A hire exactly at 2024-03-01 00:00 does not.
                        if (dHireDay > dCurMonthBegin && sEmpLastDate == "" || dHireDay > dCurMonthBegin && sEmpLastDate != "" && DateTime.Parse(sEmpLastDate) > dCurMonthEnd)
                        {
                            if (sDivision == "NONE")
                                iHireNoManagerial++;
                            else
                                iHireManagerial++;
                        }

                        // Both comparisons are strict. For period 202403, termination dates of
                        // 2024-03-01 or 2024-03-31 at midnight are not counted.
                        if (sEmpLastDate != "" && DateTime.Parse(sEmpLastDate) > dCurMonthBegin && DateTime.Parse(sEmpLastDate) < dCurMonthEnd)
                        {
                            if (sDivision == "NONE")
                                iResignNoManagerial++;
                            else
                                iResignManagerial++;
                        }

                        // The stored totals are read back as text and parsed before the new counts
                        // are added.
                        drHide["HireNoMGT"] = double.Parse(drHide["HireNoMGT"].ToString().Trim()) + iHireNoManagerial;
                        drHide["HireMGT"] = double.Parse(drHide["HireMGT"].ToString().Trim()) + iHireManagerial;
                        drHide["ResignNoMGT"] = double.Parse(drHide["ResignNoMGT"].ToString().Trim()) +iResignNoManagerial;
                        drHide["ResignMGT"] = double.Parse(drHide["ResignMGT"].ToString().Trim()) + iResignManagerial;
                    }
                    else
                    {
                        if (dHireDay > dCurMonthBegin && sEmpLastDate == "" || dHireDay > dCurMonthBegin && sEmpLastDate != "" && DateTime.Parse(sEmpLastDate) > dCurMonthEnd)
                        {
                            if (sDivision == "NONE")
                                iHireNoManagerial++;
                            else
                                iHireManagerial++;
                        }

                        // This resignation test matches the one for an existing row.
                        if (sEmpLastDate != "" && DateTime.Parse(sEmpLastDate) > dCurMonthBegin && DateTime.Parse(sEmpLastDate) < dCurMonthEnd)
                        {
                            if (sDivision == "NONE")
                                iResignNoManagerial++;
                            else
                                iResignManagerial++;
                        }

                        // Keys with no movement never get a row, so the table holds only non-zero
                        // tallies.
                        if (iHireNoManagerial != 0 || iHireManagerial != 0 || iResignNoManagerial != 0 || iResignManagerial != 0)
                        {
                            drHide = dtMove.NewRow();
                            drHide["GB1"] = sCompany;
                            drHide["GB2"] = sCost_Centre;
                            drHide["GB3"] = sSecction;
                            drHide["HireNoMGT"] = iHireNoManagerial;
                            drHide["HireMGT"] = iHireManagerial;
                            drHide["ResignNoMGT"] = iResignNoManagerial;
                            drHide["ResignMGT"] = iResignManagerial;

                            dtMove.Rows.Add(drHide);
                        }
                    }

                }
            }
            // The table is added even when it is empty.
            DbConn.dbDataSet.Tables.Add(dtMove);
            

            return true;
        }

        /// <summary>
        /// Turns a period such as "202403" into "2024-03-01". Text shorter than six characters
        /// throws in Substring, and a non-numeric month throws in int.Parse. A month outside 1–12
        /// leaves the raw two digits, so "202413" comes back as "202413", which DateTime.Parse then
        /// rejects.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {

            string sYear = sPeriod.Substring(0, 4);
            string sMonth = sPeriod.Substring(4, 2);
            int iMonth = int.Parse(sMonth);

            switch (iMonth)
            {
                case 1:
                    sMonth = "-01-01";
                    break;

                case 2:
                    sMonth = "-02-01";
                    break;

                case 3:
                    sMonth = "-03-01";
                    break;

                case 4:
                    sMonth = "-04-01";
                    break;

                case 5:
                    sMonth = "-05-01";
                    break;

                case 6:
                    sMonth = "-06-01";
                    break;

                case 7:
                    sMonth = "-07-01";
                    break;

                case 8:
                    sMonth = "-08-01";
                    break;

                case 9:
                    sMonth = "-09-01";
                    break;

                case 10:
                    sMonth = "-10-01";
                    break;

                case 11:
                    sMonth = "-11-01";
                    break;

                case 12:
                    sMonth = "-12-01";
                    break;
                
            }

            return sYear+sMonth;
        }

        /// <summary>
        /// Returns the last calendar day of the month: "202402" gives "2024-02-29" and "202302"
        /// gives "2023-02-28". Inputs that are too short, non-numeric or out of range behave as in
        /// GetBeginDate.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            string sYear = sPeriod.Substring(0, 4);
            string sMonth = sPeriod.Substring(4, 2);
            int iYear = int.Parse(sYear);
            int iMonth = int.Parse(sMonth);

            switch (iMonth)
            {
                case 1:
                    sMonth = "-01-31";
                    break;

                case 2:
                    // DateTime.IsLeapYear throws for years outside 1–9999.
                    if (DateTime.IsLeapYear(iYear))
                        sMonth = "-02-29";
                    else
                        sMonth = "-02-28";
                    break;

                case 3:
                    sMonth = "-03-31";
                    break;

                case 4:
                    sMonth = "-04-30";
                    break;

                case 5:
                    sMonth = "-05-31";
                    break;

                case 6:
                    sMonth = "-06-30";
                    break;

                case 7:
                    sMonth = "-07-31";
                    break;

                case 8:
                    sMonth = "-08-31";
                    break;

                case 9:
                    sMonth = "-09-30";
                    break;

                case 10:
                    sMonth = "-10-31";
                    break;

                case 11:
                    sMonth = "-11-30";
                    break;

                case 12:
                    sMonth = "-12-31";
                    break;

            }

            return sYear+sMonth;
        }

        /// <summary>
        /// Convert.ToString of null gives an empty string, and the ?? covers any null result.
        /// Single quotes are doubled, so O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return (Convert.ToString(value) ?? "").Replace("'", "''");
        }
        #endregion
    }
}
