/*
 * Builds leave report tables in the shared DbConnect data set for the web report pages. These are
 * code and department lists, an employee list, a day-by-day leave calendar with per-code counts, a
 * year-to-date leave balance grid and two leave costing grids. Each Open method runs SQL through
 * DbConn.OpenTable into a named table of DbConn.dbDataSet, and most then build a new DataTable in
 * memory from those rows and add it to the same data set under the caller's name. Session tokens
 * supply the login period, year and company filter, so the methods expect a web request that has
 * them set. The first costing method calls GetEmployeeAge, GetLevy and GetEmployerCPF once for
 * each result row.
 */
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using System;
    using System.Data;
    using Lorrerex.WebUtil;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Class;

    /// <summary>
    /// Apart from ErrMsg, the methods keep their working data in DbConn.dbDataSet. Fixed scratch
    /// table names (LeaveTemp, LevTemp, CostTemp, CPFTemp, EmpTable, Temp) sit beside the
    /// caller-named result tables.
    /// </summary>
    public class LeaveBalanceAdapter
    {
		#region Member Variables
		/// <summary>
		/// Holds the last database error, copied from DbConn.ErrMsg by the methods that check the
		/// OpenTable result; a later success does not reset it.
		/// </summary>
		protected string sErrMsg;
		private CompanynameAdapter adpCompany=new CompanynameAdapter();
				
		#endregion

		#region Properties
		public string ErrMsg{
			get
			{ 
				return sErrMsg; 
			}
			set
			{ 
				sErrMsg=value; 
			}
		}

		#endregion

        #region Methods
        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal, so O'Neil
        /// becomes O''Neil. Null passes through, and concatenated into SQL it becomes empty text,
        /// giving ''.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Wraps each dot-separated part of a column name in square brackets and doubles any ]
        /// inside, so EMPLOYEE.DEPARTMENT_CODE becomes [EMPLOYEE].[DEPARTMENT_CODE]. A part already
        /// in brackets is first unwrapped and its ]] turned back to ], so [A]]B] comes out the same
        /// instead of being wrapped twice. Null or empty input is returned as it is.
        /// </summary>
        private static string QuoteColumn(string sColumn)
        {
            if (string.IsNullOrEmpty(sColumn))
                return sColumn;
            string[] parts = sColumn.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                // Spaces around each part are dropped before quoting, so "EMPLOYEE . EMP_NO" gives
                // [EMPLOYEE].[EMP_NO].
                string sPart = parts[i].Trim();
                if (sPart.Length > 1 && sPart.StartsWith("[") && sPart.EndsWith("]"))
                    sPart = sPart.Substring(1, sPart.Length - 2).Replace("]]", "]");
                parts[i] = "[" + sPart.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Loads the leave codes (CATEGORY 'LEA') into DbConn.dbDataSet under sTableName. Returns
        /// OpenTable's result and copies DbConn.ErrMsg into ErrMsg on failure.
        /// </summary>
        public bool OpenLeaveCodeTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sSortType)
        {
            string strSQL="";
            // The report pages bind CodeDesc (code - description) as the drop-down text; CODE has no
            // such column, so the query makes it (here and in OpenDepartmentTable).
            // Any value other than "AZ" sorts descending.
            if (sSortType=="AZ")
                strSQL = "select *, RTRIM(CODE) + ' - ' + RTRIM([DESC]) AS CodeDesc from CODE where CATEGORY ='LEA' order by Code";
            else
                strSQL = "select *, RTRIM(CODE) + ' - ' + RTRIM([DESC]) AS CodeDesc from CODE where CATEGORY ='LEA' order by Code desc";

            bool rc = DbConn.OpenTable(strSQL, bWithTrans, sTableName);
            if (!rc)
                ErrMsg = DbConn.ErrMsg;
            return rc;
        }

        /// <summary>
        /// Same as OpenLeaveCodeTable but for department codes (CATEGORY 'DEP'). An sSortType of
        /// "AZ" sorts ascending by Code; anything else, null included, sorts descending.
        /// </summary>
        public bool OpenDepartmentTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sSortType)
        {
            string strSQL="";
            if (sSortType=="AZ")
                strSQL = "select *, RTRIM(CODE) + ' - ' + RTRIM([DESC]) AS CodeDesc from CODE where CATEGORY ='DEP' order by Code";
            else
                strSQL = "select *, RTRIM(CODE) + ' - ' + RTRIM([DESC]) AS CodeDesc from CODE where CATEGORY ='DEP' order by Code desc";

            bool rc = DbConn.OpenTable(strSQL, bWithTrans, sTableName);
            if (!rc)
                ErrMsg = DbConn.ErrMsg;
            return rc;
        }

		/// <summary>
		/// Lists employees whose number and department code fall in the inclusive BETWEEN ranges,
		/// with department description and hire date, into sEmpTable. HIRED_DATE is converted with
		/// SQL Server style 103, day/month/year text. CODE is left-joined, but the WHERE test on
		/// CODE.CATEGORY still drops employees with no matching department code.
		/// </summary>
		public bool OpenEmployeeTablebyFilter(ref DbConnect DbConn, bool bWithTrans, 
			string sEmpNoFrom, string sEmpNoTo, string sDepFrom, string sDepTo, string sEmpTable)
        {
			string strSQL=
				"select EMP_NO,EMP_NAME,DEPARTMENT_CODE, [DESC],"
				+"Convert(nvarchar(12),HIRED_DATE,103)HIRED_DATE from EMPLOYEE "
				+"left outer join CODE on EMPLOYEE.DEPARTMENT_CODE=CODE.Code "
                +"where CODE.CATEGORY = 'DEP' and EMPLOYEE.EMP_NO between '"+EscapeSql(sEmpNoFrom)+"' and '"+EscapeSql(sEmpNoTo)+"' "
                +"and DEPARTMENT_CODE between '"+EscapeSql(sDepFrom)+"' and '"+EscapeSql(sDepTo)+"' ";
            // The company filter comes from the session's EPayrollToken, which must be present. An
            // empty code or "ALL" leaves the filter off, so every company is listed.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                strSQL = strSQL + " and EMPLOYEE.COMPANYCODE= '" + EscapeSql(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "'"; 

			bool rc = DbConn.OpenTable(strSQL, bWithTrans, sEmpTable);
			if (!rc)
				ErrMsg = DbConn.ErrMsg;
			return rc;
        }

		/// <summary>
		/// Builds a leave calendar with one row per employee per month and day columns D1 to D31,
		/// plus a table of leave totals per employee and leave code. Both are added to
		/// DbConn.dbDataSet under sTableName and sTableName2. Employees come from a table named
		/// EmployeeTable that must already be in the data set, as OpenEmployeeTablebyFilter leaves
		/// it when called with that name. The return value reflects only the LEAV_TRX query.
		/// </summary>
		public bool OpenLeaveBalanceTablebyEmployee(ref DbConnect DbConn, bool bWithTrans, string sEmpNoFrom, string sEmpNoTo, 
			string sCodeFrom, string sCodeTo, string sDepFrom, string sDepTo, string sYear, string sTableName, string sTableName2)
		{
			// Create table schema
			DataTable LeaveBalanceTable	= new DataTable();
			LeaveBalanceTable.TableName = sTableName;
			LeaveBalanceTable.Columns.Add("EMP_No", typeof(string));
			LeaveBalanceTable.Columns.Add("Month_No", typeof(string));
			LeaveBalanceTable.Columns.Add("Month", typeof(string));
			// "-" marks a day with no approved leave. D29 to D31 exist for every month, so short
			// months keep "-" in them.
			for(int x=1;x<=31;x++)
			{
				LeaveBalanceTable.Columns.Add("D"+x.ToString(), typeof(string));
				LeaveBalanceTable.Columns["D"+x.ToString()].DefaultValue="-";
			}

			DataTable LeaveTypeCountTable	= new DataTable();
			LeaveTypeCountTable.TableName = sTableName2;
			LeaveTypeCountTable.Columns.Add("EMP_NO", typeof(string));
			LeaveTypeCountTable.Columns.Add("Code", typeof(string));
			LeaveTypeCountTable.Columns.Add("LevCount", typeof(string));

			// Reads only approved leave of year sYear. The join to EMPSERV on employee and period
			// makes the department range apply to the department held in that period.
			string strSQL = "select EMPCODE, LEAVE_CODE, DATE, MONTH,YEAR,AM_PM,DEPARTMENT,LEAV_TRX.PERIOD from LEAV_TRX,EMPSERV "+
				"where LEAV_TRX.EMPCODE=EMPSERV.EMP_NO and LEAV_TRX.PERIOD=EMPSERV.PERIOD and EMPCODE between '"+EscapeSql(sEmpNoFrom)+"' and '"+EscapeSql(sEmpNoTo)+"' "+
				"and DEPARTMENT between '"+EscapeSql(sDepFrom)+"' and '"+EscapeSql(sDepTo)+"' and LEAVE_CODE between '"+EscapeSql(sCodeFrom)+"' and '"+EscapeSql(sCodeTo)+"' "+
				"and [YEAR]='"+EscapeSql(sYear)+"' and APPROVED='Y' ";

			bool rc = DbConn.OpenTable(strSQL, bWithTrans, "LeaveTemp");
			if (!rc)
				ErrMsg=DbConn.ErrMsg;

			// Twelve rows per employee are made up front, so months with no leave still show a
			// full row of "-". Month_No is stored as text, 1 to 12 with no leading zero.
			for(int y=0;y<DbConn.dbDataSet.Tables["EmployeeTable"].Rows.Count;y++)
			{
				for(int m=1;m<=12;m++)
				{
					DataRow drow = LeaveBalanceTable.NewRow();
					drow["EMP_No"]=DbConn.dbDataSet.Tables["EmployeeTable"].Rows[y]["EMP_NO"].ToString().Trim();
					drow["Month_No"]=m;
					drow["Month"]=GetMonthName(m);
					LeaveBalanceTable.Rows.Add(drow);
				}
			}

			for(int i=0;i<DbConn.dbDataSet.Tables["LeaveTemp"].Rows.Count;i++)
			{ 			
				DataRow Row0 = DbConn.dbDataSet.Tables["LeaveTemp"].Rows[i];
				// Month_No is matched as text against the trimmed MONTH value, so a cell is filled
				// only when MONTH reads like the Month_No written above, for example "3".
				DataRow[] dRows = LeaveBalanceTable.Select("EMP_No='"+Row0["EMPCODE"].ToString().Trim()+"' and Month_No='"+Row0["MONTH"].ToString().Trim()+"'");
				foreach(DataRow Row in dRows)
				{
					// A non-empty AM_PM marks a half day, shown as the first three characters of
					// the leave code in brackets. For example, a code ANNUAL gives (ANN) for a
					// half day and ANN for a full one. Substring(0,3) needs a code of at least
					// three characters. A later transaction on the same day overwrites the cell.
					if (Row0["AM_PM"].ToString().Trim()!="")
						Row["D"+GetDayName(Row0["DATE"].ToString().Trim())]="("+Row0["LEAVE_CODE"].ToString().Trim().Substring(0,3)+")";
					else
						Row["D"+GetDayName(Row0["DATE"].ToString().Trim())]=Row0["LEAVE_CODE"].ToString().Trim().Substring(0,3);
				}
				// Counts are kept as text: each full day adds 1 and each half day 0.5, so two full
				// days and a half day give "1", "2", "2.5". The first transaction for an employee
				// and code creates the row.
				DataRow[] LeaveCount = LeaveTypeCountTable.Select("EMP_NO='"+Row0["EMPCODE"].ToString().Trim()+"' and Code='"+Row0["LEAVE_CODE"].ToString().Trim()+"'");
				if (LeaveCount.Length==0)
				{
					DataRow newrow=LeaveTypeCountTable.NewRow();
					newrow["EMP_NO"]=Row0["EMPCODE"].ToString().Trim();
					newrow["Code"]=Row0["LEAVE_CODE"].ToString().Trim();
					newrow["LevCount"]="1";
					if (Row0["AM_PM"].ToString().Trim()!="")
						newrow["LevCount"]="0.5";
					LeaveTypeCountTable.Rows.Add(newrow);
				}
				else
				{
					foreach(DataRow Row in LeaveCount)
					{
						double value = (Row0["AM_PM"].ToString().Trim()==""?1:0.5);
						Row["LevCount"]=Convert.ToString(double.Parse(Row["LevCount"].ToString().Trim())+value);
					}
				}						
			}

			CompanynameAdapter CodeLookupDB = new CompanynameAdapter();

			// Each Code is replaced by its description from GetDescription with category LEA only
			// after all counting is done, because the Select above matches on the raw code.
			for(int i=0;i<LeaveTypeCountTable.Rows.Count;i++)
			{ 
				LeaveTypeCountTable.Rows[i]["Code"]=CodeLookupDB.GetDescription(ref DbConn, bWithTrans,LeaveTypeCountTable.Rows[i]["Code"].ToString(), "LEA");
			}

			// The tables are added only at the end, and DataSet.Tables.Add throws if a table of
			// the same name is already there. The data set must therefore not hold sTableName or
			// sTableName2 yet.
			DbConn.dbDataSet.Tables.Add(LeaveBalanceTable);
			DbConn.dbDataSet.Tables.Add(LeaveTypeCountTable);

			return rc;
		}

		/// <summary>
		/// Builds a year-to-date leave balance grid with one row per employee and leave code.
		/// Monthly leave taken goes in M01 to M12, and entitlement and balance columns come from
		/// the login period's month. GB1 and GB2 carry the values of the columns named by
		/// itemLeave.Groupby1 and Groupby2. The result table is added to the data set before it is
		/// filled, and the method returns true whatever the query result.
		/// </summary>
		public bool OpenLeaveBalanceTable(ref DbConnect DbConn, bool bWithTrans, 
			LeaveProfileItem itemLeave, string sTableName)
		{
			DataTable LeaveBalanceTable	= new DataTable();
			LeaveBalanceTable.TableName = sTableName;
			LeaveBalanceTable.Columns.Add("EmpNo", typeof(string));
			LeaveBalanceTable.Columns.Add("EmpName", typeof(string));
			LeaveBalanceTable.Columns.Add("GB1", typeof(string));
			LeaveBalanceTable.Columns.Add("GB2", typeof(string));
			LeaveBalanceTable.Columns.Add("LevCode", typeof(string));
			LeaveBalanceTable.Columns.Add("Full", typeof(double));
			LeaveBalanceTable.Columns.Add("Adjust", typeof(double));
			LeaveBalanceTable.Columns.Add("Forfeit", typeof(double));
			LeaveBalanceTable.Columns.Add("BF", typeof(double));
			LeaveBalanceTable.Columns.Add("ActEnt", typeof(double));
			LeaveBalanceTable.Columns.Add("YtdEnt", typeof(double));
			LeaveBalanceTable.Columns.Add("M01", typeof(double));
			LeaveBalanceTable.Columns.Add("M02", typeof(double));
			LeaveBalanceTable.Columns.Add("M03", typeof(double));
			LeaveBalanceTable.Columns.Add("M04", typeof(double));
			LeaveBalanceTable.Columns.Add("M05", typeof(double));
			LeaveBalanceTable.Columns.Add("M06", typeof(double));
			LeaveBalanceTable.Columns.Add("M07", typeof(double));
			LeaveBalanceTable.Columns.Add("M08", typeof(double));
			LeaveBalanceTable.Columns.Add("M09", typeof(double));
			LeaveBalanceTable.Columns.Add("M10", typeof(double));
			LeaveBalanceTable.Columns.Add("M11", typeof(double));
			LeaveBalanceTable.Columns.Add("M12", typeof(double));
			LeaveBalanceTable.Columns.Add("LevTake", typeof(double));
			LeaveBalanceTable.Columns.Add("LevBal", typeof(double));
			LeaveBalanceTable.Columns.Add("EndBal", typeof(double));
			// Columns from index 5 (Full) onward are doubles defaulting to 0. The M01..M12
			// subtraction and the running LevTake maximum depend on this.
			for(int x=5;x<LeaveBalanceTable.Columns.Count;x++)
			{
				LeaveBalanceTable.Columns[x].DefaultValue=0;
			}			
			DbConn.dbDataSet.Tables.Add(LeaveBalanceTable);

			// The login period is text whose characters 4 and 5 are the month, so "202005" gives
			// "05".
			string sCPeriod=((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
			string sMonth=sCPeriod.Substring(4,2);
			// The query has no year or period filter. Every EMP_LVTX row joined to EMPSERV for the
			// same employee and P_PERIOD is read into LevTemp.
			string strSQL="SELECT FIN_PERIOD,LEAVE_CODE,EMPCODE,DEPARTMENT,EMP_NAME,YEAR,MONTH,TXADJU,TXBALANCE,FORFEIT,TXBF,TXENTITLE,TXTOTAL,TXTAKE,P_PERIOD, "
				+QuoteColumn(itemLeave.Groupby1)+" as GB1,"+QuoteColumn(itemLeave.Groupby2)+" as GB2 FROM EMPSERV,EMP_LVTX left outer join EMPLOYEE on EMP_LVTX.EMPCODE=EMPLOYEE.EMP_NO WHERE EMP_LVTX.EMPCODE=EMPSERV.EMP_NO AND EMP_LVTX.P_PERIOD=EMPSERV.PERIOD ";

			bool rc = DbConn.OpenTable(strSQL, bWithTrans, "LevTemp");
			string sEmpNo=string.Empty;
			string sLevCode=string.Empty;
			string sYear=string.Empty;
			string sMonthDB=string.Empty;

			for(int x=0;x<DbConn.dbDataSet.Tables["LevTemp"].Rows.Count;x++)
			{
				DataRow RowDB = DbConn.dbDataSet.Tables["LevTemp"].Rows[x];
				// P_PERIOD holds the year and then the month. Its first four characters are the
				// year, and characters 4 and 5 give the month used to pick the M column.
				sYear = RowDB["P_PERIOD"].ToString().Trim();
				sEmpNo=RowDB["EMPCODE"].ToString().Trim();
				sLevCode=RowDB["LEAVE_CODE"].ToString().Trim();
				sMonthDB=sYear.Substring(4,2);

				

				//get the same empno and levcode with LeaveBalance
				DataRow[] dRowsDB = DbConn.dbDataSet.Tables["LevTemp"].Select("EMPCODE='"+sEmpNo+"' and LEAVE_CODE='"+sLevCode+"' and YEAR='"+sYear.Substring(0,4)
					+"' and MONTH='"+sMonthDB+"'");

				// dRowsDB holds the LevTemp rows for this employee, leave code, YEAR and MONTH.
				// Every value below is taken from its first row, so when several rows share these
				// keys that row's figures are used each time.
				if (dRowsDB.Length!=0)
				{
					// There is one grid row per EmpNo and LevCode. An existing row is updated,
					// otherwise a new one is created, so rows from different periods with the same
					// code merge.
					DataRow[] dRows=LeaveBalanceTable.Select("EmpNo='"+sEmpNo+"' and LevCode='"+sLevCode+"'");
				
					if (dRows.Length!=0)
					{
						foreach(DataRow RowRecord in dRows)
						{
							// Only the login month fills entitlement and balance columns. Other
							// months fill leave taken only. TXTAKE is a running year-to-date
							// figure, so LevTake keeps the largest, the latest month's, not a sum.
							if (sMonthDB==sMonth)
							{
								RowRecord["LevCode"]=dRowsDB[0]["LEAVE_CODE"].ToString().Trim();
								RowRecord["Adjust"]=dRowsDB[0]["TXADJU"].ToString()==""?0:double.Parse(dRowsDB[0]["TXADJU"].ToString());
								RowRecord["BF"]=double.Parse(dRowsDB[0]["TXBF"].ToString());
								RowRecord["ActEnt"]=double.Parse(dRowsDB[0]["TXENTITLE"].ToString());
								RowRecord["YtdEnt"]=double.Parse(dRowsDB[0]["TXTOTAL"].ToString());
								RowRecord["M"+sMonthDB]=double.Parse(dRowsDB[0]["TXTAKE"].ToString());
								// For example, months with TXTAKE 2, 5 and 3 leave LevTake at 5.
								RowRecord["LevTake"]=Math.Max(double.Parse(dRowsDB[0]["TXTAKE"].ToString()),double.Parse(RowRecord["LevTake"].ToString()));
								RowRecord["LevBal"]=double.Parse(dRowsDB[0]["TXBALANCE"].ToString());
								// EndBal is set here only from a December row. The pass after the
								// loop overwrites EndBal and LevBal for every row.
								if (sMonthDB=="12")
								{
									RowRecord["EndBal"]=double.Parse(dRowsDB[0]["TXBALANCE"].ToString());
								}
							}
							else
							{
								RowRecord["M"+sMonthDB]=double.Parse(dRowsDB[0]["TXTAKE"].ToString());
								RowRecord["LevTake"]=Math.Max(double.Parse(dRowsDB[0]["TXTAKE"].ToString()),double.Parse(RowRecord["LevTake"].ToString()));
							}
						}
					}
					else
					{
						// A new row from the login month gets the full set of figures. One from
						// any other month gets only its M column and LevTake, and its other
						// numeric columns stay 0 until a login-month row for the same key updates
						// them.
						if (sMonthDB==sMonth)
						{
							DataRow rowNew = LeaveBalanceTable.NewRow();	
					
							rowNew["EmpNo"]=dRowsDB[0]["EMPCODE"].ToString().Trim() ;	
							rowNew["EmpName"]=dRowsDB[0]["EMP_NAME"].ToString().Trim();	
							rowNew["GB1"]=dRowsDB[0]["GB1"].ToString().Trim();	
							rowNew["GB2"]=dRowsDB[0]["GB2"].ToString().Trim();	
							rowNew["LevCode"]=dRowsDB[0]["LEAVE_CODE"].ToString().Trim();	
							rowNew["Adjust"]=double.Parse(dRowsDB[0]["TXADJU"].ToString()); 
							rowNew["BF"]=double.Parse(dRowsDB[0]["TXBF"].ToString()); 
							rowNew["ActEnt"]=double.Parse(dRowsDB[0]["TXENTITLE"].ToString()); 
							rowNew["YtdEnt"]=double.Parse(dRowsDB[0]["TXTOTAL"].ToString());	
							rowNew["M"+sMonthDB]=double.Parse(dRowsDB[0]["TXTAKE"].ToString()); 
							rowNew["LevTake"]=double.Parse(dRowsDB[0]["TXTAKE"].ToString());	
							rowNew["LevBal"]=double.Parse(dRowsDB[0]["TXBALANCE"].ToString());
							if (sMonthDB=="12")
							{
								rowNew["EndBal"]=double.Parse(dRowsDB[0]["TXBALANCE"].ToString());	
							}
							LeaveBalanceTable.Rows.Add(rowNew);	
						}
						else
						{
							DataRow rowNew = LeaveBalanceTable.NewRow();	
					
							rowNew["EmpNo"]=dRowsDB[0]["EMPCODE"].ToString().Trim() ;	
							rowNew["EmpName"]=dRowsDB[0]["EMP_NAME"].ToString().Trim();	
							rowNew["GB1"]=dRowsDB[0]["GB1"].ToString().Trim();	
							rowNew["GB2"]=dRowsDB[0]["GB2"].ToString().Trim();	
							rowNew["LevCode"]=dRowsDB[0]["LEAVE_CODE"].ToString().Trim();	
							rowNew["M"+sMonthDB]=double.Parse(dRowsDB[0]["TXTAKE"].ToString()); 
							rowNew["LevTake"]=double.Parse(dRowsDB[0]["TXTAKE"].ToString());	
							LeaveBalanceTable.Rows.Add(rowNew);	
						}
					}					
				}

				
			}

			// M01 to M12 hold running TXTAKE totals, and subtracting the previous month turns each
			// into leave taken in that month. The order runs from M12 down to M02 so each
			// subtraction still sees the previous month's running total: M01=2, M02=3, M03=5
			// become 2, 1 and 2.
			for(int x=0;x<LeaveBalanceTable.Rows.Count;x++)
			{
				DataRow drow = LeaveBalanceTable.Rows[x];				
				drow["M12"]=double.Parse(drow["M12"].ToString())-double.Parse(drow["M11"].ToString());
				drow["M11"]=double.Parse(drow["M11"].ToString())-double.Parse(drow["M10"].ToString());
				drow["M10"]=double.Parse(drow["M10"].ToString())-double.Parse(drow["M09"].ToString());
				drow["M09"]=double.Parse(drow["M09"].ToString())-double.Parse(drow["M08"].ToString());
				drow["M08"]=double.Parse(drow["M08"].ToString())-double.Parse(drow["M07"].ToString());
				drow["M07"]=double.Parse(drow["M07"].ToString())-double.Parse(drow["M06"].ToString());
				drow["M06"]=double.Parse(drow["M06"].ToString())-double.Parse(drow["M05"].ToString());
				drow["M05"]=double.Parse(drow["M05"].ToString())-double.Parse(drow["M04"].ToString());
				drow["M04"]=double.Parse(drow["M04"].ToString())-double.Parse(drow["M03"].ToString());
				drow["M03"]=double.Parse(drow["M03"].ToString())-double.Parse(drow["M02"].ToString());
				drow["M02"]=double.Parse(drow["M02"].ToString())-double.Parse(drow["M01"].ToString());
				// Both balances are recomputed as YtdEnt minus LevTake, replacing the TXBALANCE
				// values set in the loop; YtdEnt 14 and LevTake 5 give 9.
				drow["LevBal"]=double.Parse(drow["YtdEnt"].ToString())-double.Parse(drow["LevTake"].ToString());			
				drow["EndBal"]=double.Parse(drow["YtdEnt"].ToString())-double.Parse(drow["LevTake"].ToString());
			}

			
			return true;
		}

		/// <summary>
		/// Costs leave taken and leave still held, one row per employee and leave code, for codes
		/// and departments within the ranges. Rows whose PERIOD equals sPeriod add to CurrentDays
		/// and CurrentAmt, every row adds to YearDays and YearAmt, and TXBALANCE days feed
		/// LeavDays. A second pass adds the employer contribution from CPFNEW rates, a total and an
		/// average. The method returns true whatever the query result.
		/// </summary>
		public bool OpenLeaveCostingTablebyDep(ref DbConnect DbConn, bool bWithTrans, string sTableName, 
			string sPeriod, string sCodeFrom, string sCodeTo, string sDepFrom, string sDepTo, string sTerminationFlag)
		{
            string sYear=((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

			// DESC, DEPARTMENT and CATEGORY are named with their table: EMP_LVTX, EMPSERV and EMPLOYEE
			// have columns of the same names, which left them ambiguous.
			string strSQL="select EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DAY_WORK_PERWEEK, LEAV_TRX.LEAVE_CODE,[DATE],LEAV_TRX.PERIOD,LEAV_TRX.DAY,APPROVED, EMPSERV.NEW_SALARY,"
				+"EMPSERV.DEPARTMENT,TXBALANCE, CODE.[DESC] from CODE, LEAV_TRX left outer join EMP_LVTX on LEAV_TRX.EMPCODE=EMP_LVTX.EMPCODE and "
				+"LEAV_TRX.PERIOD=EMP_LVTX.[YEAR]+EMP_LVTX.[MONTH]and LEAV_TRX.LEAVE_CODE=EMP_LVTX.LEAVE_CODE left outer join EMPSERV on LEAV_TRX.EMPCODE=EMPSERV.EMP_NO "
                +"and LEAV_TRX.PERIOD=EMPSERV.PERIOD left outer join EMPLOYEE on LEAV_TRX.EMPCODE=EMPLOYEE.EMP_NO where CODE.Code=EMPSERV.DEPARTMENT and CODE.CATEGORY = 'DEP' "
				+"and LEAV_TRX.LEAVE_CODE between '"+EscapeSql(sCodeFrom)+"' and '"+EscapeSql(sCodeTo)+"' and EMPSERV.DEPARTMENT between '"+EscapeSql(sDepFrom)+"' and '"+EscapeSql(sDepTo)+"' ";

			// A flag of "0" keeps only employees with no termination date; any other value
			// includes terminated staff.
			if (sTerminationFlag=="0")
				strSQL+="and TERMINATION_DATE is null ";
			
			bool rc = DbConn.OpenTable(strSQL, bWithTrans, "CostTemp");

			DataTable CostAnalysisTable	= new DataTable();
			CostAnalysisTable.TableName = sTableName;
			CostAnalysisTable.Columns.Add("EmpNo", typeof(string));
			CostAnalysisTable.Columns.Add("EmpName", typeof(string));
			CostAnalysisTable.Columns.Add("LeavCode", typeof(string));
			CostAnalysisTable.Columns.Add("CurrentDays", typeof(double));
			CostAnalysisTable.Columns.Add("CurrentAmt", typeof(double));
			CostAnalysisTable.Columns.Add("YearDays", typeof(double));
			CostAnalysisTable.Columns.Add("YearAmt", typeof(double));
			CostAnalysisTable.Columns.Add("LeavDays", typeof(double));
			CostAnalysisTable.Columns.Add("LeavAmt", typeof(double));
			CostAnalysisTable.Columns.Add("EmpCPF", typeof(double));
			CostAnalysisTable.Columns.Add("TotalAmt", typeof(double));
			CostAnalysisTable.Columns.Add("AverageAmt", typeof(double));
			CostAnalysisTable.Columns.Add("Department", typeof(string));
			CostAnalysisTable.Columns.Add("DepDescr", typeof(string));

			DbConn.dbDataSet.Tables.Add(CostAnalysisTable);

			// Columns from CurrentDays (index 3) onward default to 0, which the running sums below
			// rely on when they parse them.
			for(int x=3;x<CostAnalysisTable.Columns.Count;x++)
			{
				CostAnalysisTable.Columns[x].DefaultValue=0;
			}	

			for(int y=0;y<DbConn.dbDataSet.Tables["CostTemp"].Rows.Count;y++)
			{
				DataRow RowTemp = DbConn.dbDataSet.Tables["CostTemp"].Rows[y];

				string sRowPeriod = RowTemp["PERIOD"].ToString().Trim();
				DataRow[] dRows=CostAnalysisTable.Select("EmpNo='"+RowTemp["EMP_NO"].ToString().Trim()
					+"' and LeavCode='"+RowTemp["LEAVE_CODE"].ToString().Trim()+"'");

                // TXBALANCE comes through a left join and may be empty, in which case the held
                // balance counts as 0.
                double dBalance = 0;
                if (RowTemp["TXBALANCE"].ToString().Trim() != "")
                    dBalance = double.Parse(RowTemp["TXBALANCE"].ToString());

                // Each amount is days × NEW_SALARY × 12 / 52 / DAY_WORK_PERWEEK. For example, 2
                // days at NEW_SALARY 5200 with 5 working days a week give 2 × 5200 × 12 / 52 / 5 =
                // 480. Because this is double arithmetic, a DAY_WORK_PERWEEK of 0 gives an
                // infinite or NaN amount instead of an error.
                if (dRows.Length==0)
				{
					if (sRowPeriod==sPeriod)
					{
						DataRow rowNew = CostAnalysisTable.NewRow();	
					
						rowNew["EmpNo"]=RowTemp["EMP_NO"].ToString().Trim() ;	
						rowNew["EmpName"]=RowTemp["EMP_NAME"].ToString().Trim();	
						rowNew["LeavCode"]=RowTemp["LEAVE_CODE"].ToString().Trim();	
						rowNew["CurrentDays"]=double.Parse(RowTemp["DAY"].ToString().Trim()); 
						rowNew["CurrentAmt"]=double.Parse(RowTemp["DAY"].ToString().Trim())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString());	
						rowNew["YearDays"]=double.Parse(RowTemp["DAY"].ToString()); 
						rowNew["YearAmt"]=double.Parse(RowTemp["DAY"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString());	
						rowNew["LeavDays"]=dBalance;	
						rowNew["LeavAmt"]=dBalance*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString());	
						rowNew["Department"]=RowTemp["DEPARTMENT"].ToString().Trim();	
						rowNew["DepDescr"]=RowTemp["DESC"].ToString().Trim();	
						CostAnalysisTable.Rows.Add(rowNew);	
					}
					else
					{
						// A first row outside sPeriod fills only the year columns. Its LeavDays
						// and LeavAmt stay 0 until later rows set them.
						DataRow rowNew = CostAnalysisTable.NewRow();	
					
						rowNew["EmpNo"]=RowTemp["EMP_NO"].ToString().Trim() ;	
						rowNew["EmpName"]=RowTemp["EMP_NAME"].ToString().Trim();	
						rowNew["LeavCode"]=RowTemp["LEAVE_CODE"].ToString().Trim();	
						rowNew["YearDays"]=double.Parse(RowTemp["DAY"].ToString()); 
						rowNew["YearAmt"]=double.Parse(RowTemp["DAY"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString());	
						rowNew["Department"]=RowTemp["DEPARTMENT"].ToString().Trim();	
						rowNew["DepDescr"]=RowTemp["DESC"].ToString().Trim();	
						CostAnalysisTable.Rows.Add(rowNew);	
					}
				}
				else
				{
					// For a row in sPeriod, the held balance replaces LeavDays and LeavAmt. For
					// rows of other periods it is added to them.
					if (sRowPeriod==sPeriod)
					{
						foreach(DataRow Row in dRows)
						{
							Row["EmpNo"]=RowTemp["EMP_NO"].ToString().Trim() ;	
							Row["EmpName"]=RowTemp["EMP_NAME"].ToString().Trim();	
							Row["LeavCode"]=RowTemp["LEAVE_CODE"].ToString().Trim();	
							Row["CurrentDays"]=double.Parse(Row["CurrentDays"].ToString())+double.Parse(RowTemp["DAY"].ToString().Trim()); 
							Row["CurrentAmt"]=double.Parse(Row["CurrentAmt"].ToString())+double.Parse(RowTemp["DAY"].ToString().Trim())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString());	
							Row["YearDays"]=double.Parse(Row["YearDays"].ToString())+double.Parse(RowTemp["DAY"].ToString()); 
							Row["YearAmt"]=double.Parse(Row["YearAmt"].ToString())+double.Parse(RowTemp["DAY"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString());	
							Row["LeavDays"]=dBalance; 
							Row["LeavAmt"]=dBalance*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString());								
						}
					}
					else
					{
						foreach(DataRow Row in dRows)
						{
							Row["EmpNo"]=RowTemp["EMP_NO"].ToString().Trim() ;	
							Row["EmpName"]=RowTemp["EMP_NAME"].ToString().Trim();	
							Row["LeavCode"]=RowTemp["LEAVE_CODE"].ToString().Trim();
							Row["YearDays"]=double.Parse(Row["YearDays"].ToString())+double.Parse(RowTemp["DAY"].ToString()); 
							Row["YearAmt"]=double.Parse(Row["YearAmt"].ToString())+double.Parse(RowTemp["DAY"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString());								
							Row["LeavDays"]=double.Parse(Row["LeavDays"].ToString())+dBalance;
							Row["LeavAmt"]=double.Parse(Row["LeavAmt"].ToString())+dBalance*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString());						
						}
					}
					
				}						
			}
			// Second pass: the employee's age at sPeriod and levy category select the rates, and
			// EmpCPF becomes the employer share of LeavAmt. GetEmployerCPF returns the employer
			// rate with the employee rate added, so the rounded employee amount is taken back off.
			// For example, LeavAmt 480 with employee rate 20 and employer rate 17 gives iOW_EE =
			// -96 and EmpCPF = 480 × 37 / 100 - 96 = 81.6. If no band matches, both rates stay 0
			// and EmpCPF is 0.
			for(int z=0;z<CostAnalysisTable.Rows.Count;z++)
			{
				DataRow Row = CostAnalysisTable.Rows[z];
				string sEmpNo = Row["EmpNo"].ToString().Trim();
                double iOW_EE = 0;
                double OW_ER = 0;
                int iAge = GetEmployeeAge(ref DbConn, bWithTrans, sEmpNo, sPeriod);
				string sCPF_CAT=GetLevy(ref DbConn, bWithTrans, sEmpNo);
				GetEmployerCPF(ref DbConn, bWithTrans, sEmpNo, sCPF_CAT, sYear, iAge, ref iOW_EE, ref OW_ER);
				iOW_EE=Math.Round(double.Parse(Row["LeavAmt"].ToString())*iOW_EE/100*-1);
				OW_ER=double.Parse(Row["LeavAmt"].ToString())*OW_ER/100+iOW_EE;
				Row["EmpCPF"]=OW_ER;
				Row["TotalAmt"]=double.Parse(Row["LeavAmt"].ToString())+double.Parse(Row["EmpCPF"].ToString());
				// The average divides the total by 7, so a TotalAmt of 561.6 gives about 80.23.
				Row["AverageAmt"]=(double.Parse(Row["LeavAmt"].ToString())+double.Parse(Row["EmpCPF"].ToString()))/7;
			}
			return true;
		}

		/// <summary>
		/// Reads the employee into the scratch table EmpTable and returns FUND_LEVY trimmed, with
		/// CLASS1 turned into S; other values pass through unchanged. The first matching row is
		/// used, so the employee must exist.
		/// </summary>
		public string GetLevy(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
		{
			string strSQL="select * from EMPLOYEE where EMP_NO='"+EscapeSql(sEmpNo)+"'";

			bool rc = DbConn.OpenTable(strSQL, bWithTrans, "EmpTable");

        	DataRow Row = DbConn.dbDataSet.Tables["EmpTable"].Rows[0];
        	string sLevyCode = Row["FUND_LEVY"].ToString().Trim();
			if (sLevyCode.Equals("CLASS1"))
				sLevyCode="S";

			return sLevyCode;
		}

		/// <summary>
		/// Loads CPFNEW rows for year sYear and category sCPF_CAT. From the first row whose age
		/// band holds iAge, it sets OW_EE to S5_AW_EE and OW_ER to S5_AW_ER plus S5_AW_EE. The
		/// return value is always 0. Results come only through the ref parameters, which keep their
		/// passed values when no row matches.
		/// </summary>
		public double GetEmployerCPF(ref DbConnect DbConn, bool bWithTrans, string sEmpNo
			, string sCPF_CAT, string sYear, int iAge, ref double OW_EE, ref double OW_ER)
        {
			string strSQL="select * from CPFNEW where [YEAR]='"+EscapeSql(sYear)+"' and CPF_CAT='"+EscapeSql(sCPF_CAT)+"' ";

			bool rc = DbConn.OpenTable(strSQL, bWithTrans, "CPFTemp");
			if (DbConn.dbDataSet.Tables["CPFTemp"].Rows.Count > 0)
			{
				int sAgeFrom=0;
				int sAgeTo=0;
				for (var i = 0; i < DbConn.dbDataSet.Tables["CPFTemp"].Rows.Count; i++)
				{
					DataRow Row = DbConn.dbDataSet.Tables["CPFTemp"].Rows[i];
					sAgeFrom=int.Parse(Row["AGE_FROM"].ToString());
					sAgeTo=int.Parse(Row["AGE_TO"].ToString());
					// Both bounds are exclusive, so a band with AGE_FROM 35 and AGE_TO 50 matches
					// ages 36 to 49 only.
					if (iAge>sAgeFrom && iAge<sAgeTo)//if age meet, break
					{
						OW_EE=double.Parse(Row["S5_AW_EE"].ToString());
						OW_ER= double.Parse(Row["S5_AW_ER"].ToString())+OW_EE;
						break;
					}
				}
			}

			return 0;
        }

		/// <summary>
		/// Get the employees age based on transaction year and month
		/// </summary>
		public int GetEmployeeAge(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sPeriod)
		{
			// DOB is read into the scratch table Temp from the first matching row. It is turned
			// into yyyy-MM-dd text so the year and month can be cut out by position.
			string strSQL="select DOB from EMPLOYEE where EMP_NO='"+EscapeSql(sEmpNo)+"'";

			bool rc = DbConn.OpenTable(strSQL, bWithTrans, "Temp");

			string sDate=Convert.ToDateTime(DbConn.dbDataSet.Tables["Temp"].Rows[0]["DOB"].ToString()).ToString("yyyy-MM-dd") ;
			int iYear1=int.Parse(sDate.Substring(0,4));
			int iMonth1=int.Parse(sDate.Substring(5,2));

			int iYear2=int.Parse(sPeriod.Substring(0,4));
			int iMonth2=int.Parse(sPeriod.Substring(4,2));

			// Age counts whole years from the month difference and ignores the day. Born in month
			// 6 of 2000 with period "203005" gives (24365 - 24006) / 12 = 359 / 12 = 29 by integer
			// division.
			int iAge=(iYear2*12+iMonth2-(iYear1*12+iMonth1))/12;

			return iAge;
		}

		/// <summary>
		/// Builds an annual leave (code ANNU) costing grid for the login year, one row per employee
		/// in the department range. Entitlement comes from the December row, the brought-forward
		/// balance and leave taken from the previous month's row, and earned days and
		/// carried-forward figures from the login month's row. Amounts use the same day rate as
		/// OpenLeaveCostingTablebyDep, rounded to 2 places. The method returns true whatever the
		/// query result.
		/// </summary>
		public bool OpenLeaveCostingTablebyDep2(ref DbConnect DbConn, bool bWithTrans, 
			string sTableName, string sDepFrom, string sDepTo)
		{
			string sYear=((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

			// DESC and DEPARTMENT are named with their table, as in OpenLeaveCostingTablebyDep.
			string strSQL="select EMPCODE,EMP_NAME,LEAVE_CODE,YEAR,MONTH,TXENTITLE,TXBALANCE,ENTITLE_DAY,TXTAKE,"
                +"EMPSERV.PERIOD, EMPSERV.DEPARTMENT,EMPSERV.NEW_SALARY,EMPLOYEE.DAY_WORK_PERWEEK, CODE.[DESC] "
                +"from CODE, EMP_LVTX left outer join EMPLOYEE on EMP_LVTX.EMPCODE=EMPLOYEE.EMP_NO left outer join EMPSERV "
				+"on EMP_LVTX.EMPCODE=EMPSERV.EMP_NO and EMPSERV.PERIOD=EMP_LVTX.YEAR+EMP_LVTX.MONTH "
				+"where LEAVE_CODE='ANNU' and CODE.CODE=EMPSERV.DEPARTMENT and CODE.CATEGORY='DEP' and YEAR='"+EscapeSql(sYear)+"' "
				+"and EMPSERV.DEPARTMENT between '"+EscapeSql(sDepFrom)+"' and '"+EscapeSql(sDepTo)+"' ";
			
			bool rc = DbConn.OpenTable(strSQL, bWithTrans, "CostTemp");

			DataTable CostAnalysisTable	= new DataTable();
			CostAnalysisTable.TableName = sTableName;
			CostAnalysisTable.Columns.Add("EmpNo", typeof(string));
			CostAnalysisTable.Columns.Add("EmpName", typeof(string));
			CostAnalysisTable.Columns.Add("BasicSalary", typeof(double));
			CostAnalysisTable.Columns.Add("EntitledDay", typeof(double));
			CostAnalysisTable.Columns.Add("EntitledAmt", typeof(double));
			CostAnalysisTable.Columns.Add("BFDay", typeof(double));
			CostAnalysisTable.Columns.Add("BFAmt", typeof(double));
			CostAnalysisTable.Columns.Add("EarnedDay", typeof(double));
			CostAnalysisTable.Columns.Add("EarnedAmt", typeof(double));
			CostAnalysisTable.Columns.Add("TakenDay", typeof(double));
			CostAnalysisTable.Columns.Add("TakenAmt", typeof(double));
			CostAnalysisTable.Columns.Add("CFDay", typeof(double));
			CostAnalysisTable.Columns.Add("CFAmt", typeof(double));
			CostAnalysisTable.Columns.Add("Department", typeof(string));
			CostAnalysisTable.Columns.Add("DepDescr", typeof(string));

			DbConn.dbDataSet.Tables.Add(CostAnalysisTable);

			// Columns from BasicSalary (index 2) onward default to 0, so BFDay and TakenDay parse
			// as 0 when their month's row has not been seen yet.
			for(int x=2;x<CostAnalysisTable.Columns.Count;x++)
			{
				CostAnalysisTable.Columns[x].DefaultValue=0;
			}	

			string sCPeriod=((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
			string sMonth=sCPeriod.Substring(4,2);
			// sMonthB is the month before the login month, in two digits, so "05" gives "04".
			// January maps to "01", the same as sMonth, so a January row then fills both the
			// brought-forward and the earned columns.
			int iMonth = (sMonth=="01"?1:int.Parse(sMonth)-1);
			string sMonthB=(iMonth.ToString().Length==1?"0"+iMonth.ToString():iMonth.ToString());

			for(int x=0;x<DbConn.dbDataSet.Tables["CostTemp"].Rows.Count;x++)
			{
				DataRow RowTemp = DbConn.dbDataSet.Tables["CostTemp"].Rows[x];

				DataRow[] dRows=CostAnalysisTable.Select("EmpNo='"+RowTemp["EMPCODE"].ToString().Trim()
					+"'");

				if (dRows.Length==0)
				{
					DataRow rowNew = CostAnalysisTable.NewRow();	
					
					rowNew["EmpNo"]=RowTemp["EMPCODE"].ToString().Trim() ;	
					rowNew["EmpName"]=RowTemp["EMP_NAME"].ToString().Trim();	
					rowNew["BasicSalary"]=double.Parse(RowTemp["NEW_SALARY"].ToString().Trim());	
					
					// For example, 14 entitled days at NEW_SALARY 5200 with 5 working days give 14
					// × 5200 × 12 / 52 / 5 = 3360.
					if (RowTemp["MONTH"].ToString().Trim()=="12")
					{
						rowNew["EntitledDay"]=double.Parse(RowTemp["TXENTITLE"].ToString().Trim());
						rowNew["EntitledAmt"]=Math.Round(double.Parse(rowNew["EntitledDay"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString())	,2);	
					}
					if (RowTemp["MONTH"].ToString().Trim()==sMonthB)
					{
						rowNew["BFDay"]=double.Parse(RowTemp["TXBALANCE"].ToString().Trim()); 
						rowNew["BFAmt"]=Math.Round(double.Parse(rowNew["BFDay"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString())	,2);	
						// Leave taken is stored negated so that CFDay = BFDay + TakenDay subtracts
						// it: BFDay 10 and TXTAKE 3 give TakenDay -3 and CFDay 7.
						rowNew["TakenDay"]=double.Parse(RowTemp["TXTAKE"].ToString())*-1;	
					}
					if (RowTemp["MONTH"].ToString().Trim()==sMonth)
					{
						rowNew["EarnedDay"]=double.Parse(RowTemp["ENTITLE_DAY"].ToString().Trim());
						rowNew["EarnedAmt"]=Math.Round(double.Parse(rowNew["EarnedDay"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString())	,2);	
						// CFAmt takes TXBALANCE as it stands, without the day rate applied to the
						// other amounts.
						rowNew["CFAmt"]=double.Parse(RowTemp["TXBALANCE"].ToString().Trim());		
					}
					// CFDay is recomputed for every CostTemp row, so it reflects whatever BFDay
					// and TakenDay hold so far.
					rowNew["CFDay"]=Math.Round(double.Parse(rowNew["BFDay"].ToString())+double.Parse(rowNew["TakenDay"].ToString())	,2);	
					rowNew["Department"]=RowTemp["DEPARTMENT"].ToString().Trim();	
					rowNew["DepDescr"]=RowTemp["DESC"].ToString().Trim();	
					CostAnalysisTable.Rows.Add(rowNew);	

				}
				else
				{
					DataRow Row = dRows[0];
					Row["EmpNo"]=RowTemp["EMPCODE"].ToString().Trim() ;	
					Row["EmpName"]=RowTemp["EMP_NAME"].ToString().Trim();	
					Row["BasicSalary"]=double.Parse(RowTemp["NEW_SALARY"].ToString().Trim());	
					
					if (RowTemp["MONTH"].ToString().Trim()=="12")
					{
						Row["EntitledDay"]=double.Parse(RowTemp["TXENTITLE"].ToString().Trim());
						Row["EntitledAmt"]=Math.Round(double.Parse(Row["EntitledDay"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString())	,2);	
					}
					if (RowTemp["MONTH"].ToString().Trim()==sMonthB)
					{
						Row["BFDay"]=double.Parse(RowTemp["TXBALANCE"].ToString().Trim()); 
						Row["BFAmt"]=Math.Round(double.Parse(Row["BFDay"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString())	,2);	
						// On an existing row, TakenDay adds up across previous-month rows while
						// BFDay is replaced.
						Row["TakenDay"]=double.Parse(Row["TakenDay"].ToString())+double.Parse(RowTemp["TXTAKE"].ToString())*-1;	
					}
					if (RowTemp["MONTH"].ToString().Trim()==sMonth)
					{
						Row["EarnedDay"]=double.Parse(RowTemp["ENTITLE_DAY"].ToString().Trim());
						Row["EarnedAmt"]=Math.Round(double.Parse(Row["EarnedDay"].ToString())*double.Parse(RowTemp["NEW_SALARY"].ToString())*12/52/double.Parse(RowTemp["DAY_WORK_PERWEEK"].ToString())	,2);	
						Row["CFAmt"]=double.Parse(RowTemp["TXBALANCE"].ToString().Trim());		
					}
					Row["CFDay"]=double.Parse(Row["BFDay"].ToString())+double.Parse(Row["TakenDay"].ToString());	
					Row["Department"]=RowTemp["DEPARTMENT"].ToString().Trim();	
					Row["DepDescr"]=RowTemp["DESC"].ToString().Trim();									
				}																					
			}
			return true;
		}

		/// <summary>
		/// Maps 1 to 12 to a three-letter English month abbreviation; any other number gives an
		/// empty string.
		/// </summary>
		public string GetMonthName(int iMonth)
		{
			string sMonth="";
			switch (iMonth)
			{
				case 1: sMonth="Jan";
					break;
				case 2: sMonth="Feb";
					break;
				case 3: sMonth="Mar";
					break;
				case 4: sMonth="Apr";
					break;
				case 5: sMonth="May";
					break;
				case 6: sMonth="Jun";
					break;
				case 7: sMonth="Jul";
					break;
				case 8: sMonth="Aug";
					break;
				case 9: sMonth="Sep";
					break;
				case 10: sMonth="Oct";
					break;
				case 11: sMonth="Nov";
					break;
				case 12: sMonth="Dec";
					break;
				default: sMonth="";
					break;
			}
			return sMonth;
		}

		/// <summary>
		/// Returns the day number from the text before the first '/' with leading zeros removed,
		/// used to pick a D column, so "05/..." gives "5" and column D5. The text must start with
		/// digits, or int.Parse throws.
		/// </summary>
		public string GetDayName(string sDate)
		{
			string[] sDate1 = sDate.Split('/');
			int iDate = int.Parse(sDate1[0].ToString());
			string sDate2=iDate.ToString();
			return sDate2;
		}
		
		#endregion
    }
}
