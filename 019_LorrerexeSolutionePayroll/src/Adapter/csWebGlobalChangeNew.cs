/*
 * Serves the global change pages of the web payroll. It fills drop-downs and grids from GTABLE,
 * CODE, EMPLOYEE and pay-group tables, and keeps each user's chosen fields and values in a temp
 * table named #TmpFieldSelected_ followed by the trimmed, upper-cased session user ID. Those
 * values are then applied as set-based SQL to EMPLOYEE, EMP_PROS or EMP_CLD. A second path inserts
 * salary changes into EMP_PROS row by row under a generated import ID, re-chains later salary
 * rows, and can remove an import again. Most methods take their token from
 * csReportFlex.GetDataConnToken and read the user, period and extra employee filter (XQuery) from
 * the ASP.NET session, so they need a live HttpContext with EPayrollToken and LoginToken set.
 * CreateTableTempFieldSelected must run before anything reads or writes the selected-fields table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using System.Linq;
using Lorrerex.Solution.Shared.Utility;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	/// <summary>
	/// Summary description for csWebGlobalChange.
	/// </summary>
	public class csWebGlobalChangeNew
	{
		 
		/// <summary>
		/// Fills the table drop-down with each distinct GTABLE.Table_Name, using the display name
		/// as text and the raw table name as value, and returns the full GTABLE select text. When
		/// OpenTable reports nothing for GTABLE, the list is left untouched and the same SQL text
		/// is still returned, so the return value is identical in both cases.
		/// </summary>
		public static string FillInDDLTableName(DropDownList DDLTableName)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			// Display names come from a CASE that renames EMP_PROS to CAREER and EMP_CLD to
			// CALENDAR and passes every other name through. The drop-down query repeats the CASE
			// in its ORDER BY, so the list is sorted by display name, not raw name.
			string SqlSelection = "select GTABLE.* , case when Table_Name = 'EMP_PROS' then 'CAREER'  when Table_Name = 'EMP_CLD' then 'CALENDAR' else Table_Name end as Table_Desc from GTABLE order by Table_Name, Field_Desc  ";
			string SqlDDL =       "select Distinct Table_Name , case when Table_Name = 'EMP_PROS' then 'CAREER'  when Table_Name = 'EMP_CLD' then 'CALENDAR' else Table_Name end as Table_Desc from GTABLE order by case when Table_Name = 'EMP_PROS' then 'CAREER'  when Table_Name = 'EMP_CLD' then 'CALENDAR' else Table_Name end  ";
            string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			string SqlSelection2 = "select Top 1 '" + userText + "' as UserID from Companies Where (IsNull(CompanyName,'') <> '') order by CompanyName asc";

			// OpenTable runs on the full GTABLE query first, and a false result stops the method
			// before the drop-down is cleared.
			bool rsExists = csReportFlex.OpenTable(dbToken, SqlSelection, "GridTable");
			if (rsExists == false) return SqlSelection;

			// Clearing first keeps the running index i equal to the position of the item just
			// added, which the Value assignment on the next lines depends on.
			DDLTableName.Items.Clear();
			int i = 0;
			DataTable dt = new DataTable();
			dt = csReportFlex.FillGrid(dbToken, SqlDDL, "DropDownTable");
			foreach (DataRow r in dt.Rows)
			{
				// Trailing blanks are stripped in the DataRow itself before the text and value are
				// copied into the list item.
				r["TABLE_NAME"] = r["TABLE_NAME"].ToString().TrimEnd();
				r["TABLE_DESC"] = r["TABLE_DESC"].ToString().TrimEnd();
				DDLTableName.Items.Add(Convert.ToString(r["TABLE_DESC"]));
				DDLTableName.Items[i].Value = Convert.ToString(r["TABLE_NAME"]);
				i++;
			}
			return SqlSelection;
		}

		/// <summary>
		/// Writes one AuditMain row per changed column of tablenametoaudit, comparing rows of
		/// tblnameold with rows of tblnamenew joined on keyfldname. Column names come from the
		/// table's syscolumns entries. empnofld is spliced in as a SQL expression, so it is
		/// evaluated per joined row. Returns the result of the last insert run, and false when the
		/// table has no columns or only skipped ones.
		/// </summary>
		public static bool UpdAuditTrail(string tablenametoaudit, string keyfldname, string empnofld, string tblnameold, string tblnamenew, string operation, string operationdesc, string otherdesc)
		{ 
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

            string UserText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			// The period is cut to its first six characters and the cycle is kept whole; both are
			// stamped as text on every audit row, so Period needs at least six characters or
			// Substring throws.
			string CurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().TrimEnd().ToUpper().Substring(0, 6);
			string CurCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().TrimEnd().ToUpper();

			

			// getdate() is spliced in as a SQL expression rather than a quoted value, so each
			// audit row carries the database server's time at insert.
			string TrxDateTime = "getdate()";

			// Columns are read from dbo.syscolumns by the object id found in dbo.sysobjects under
			// that name. A name that matches no object yields no columns, so no audit rows are
			// written.
			string SqlSelection = "Select * from dbo.syscolumns where id in (Select id from dbo.sysobjects where name='" + EscapeSqlText(tablenametoaudit) + "') ";
			
			DataTable TblColumns = csReportFlex.FillDataSetForReport(dbToken, SqlSelection, "TblColumns");
			string fldname, xtype, SqlCol;
			
			bool Succ = false; 

			// The column list fixes the order of the select list built below: table, field, old
			// value, new value, user, timestamp, employee number, operation, its description,
			// other description, period and cycle.
			string SqlInsert = "insert into AuditMain (TableName, FieldName,Old_Value,New_Value,UserID,TransTamp,EMP_NO,OP, OP_DESC, OTHER_DESC, PERIOD, CYCLE) ";

			foreach (DataRow c in TblColumns.Rows)
			{
				fldname = c["name"].ToString().TrimEnd();
				xtype = c["xtype"].ToString().TrimEnd();

                // columns of xtype 34, 35 and 104 are skipped; they are not converted to text.
                if (xtype != "34" && xtype != "35" && xtype != "104")
                {

                    // For any operation other than INSERT, each column gets its own INSERT ...
                    // SELECT over the old/new join, filtered to rows whose first 50 characters
                    // differ, with NULL treated as an empty string on both sides. For example, a
                    // column holding 3000 in the old row and 3200 in the new one produces one
                    // audit row with Old_Value 3000 and New_Value 3200; an unchanged column
                    // produces none.
                    if (operation != "INSERT")
                    {
                        SqlCol = SqlInsert + " Select '" + EscapeSqlText(tablenametoaudit) + "' , '" + fldname + "' , substring ( cast(oldtbl." + fldname + " as varchar(500))  ,1,50)  , substring ( cast(newtbl." + fldname + " as varchar(500))  ,1,50), '" + UserText + "', " + TrxDateTime + ", " + empnofld + ",'" + EscapeSqlText(operation) + "','" + EscapeSqlText(operationdesc) + "','" + EscapeSqlText(otherdesc) + "','" + CurPeriod + "','" + CurCycle + "' from   " + tblnameold + " oldtbl , " + tblnamenew + " newtbl Where oldtbl." + keyfldname + "=newtbl." + keyfldname + " and isnull(substring ( cast(oldtbl." + fldname + " as varchar(500))  ,1,50),space(0))  <> isnull(substring ( cast(newtbl." + fldname + " as varchar(500))  ,1,50) ,space(0)) ";

                    }
                    else
                    {
                        // For INSERT only the new side is read: the old value is written as an
                        // empty string, and each new row yields one audit row per column, changed
                        // or not.
                        SqlCol = SqlInsert + " Select '" + EscapeSqlText(tablenametoaudit) + "' , '" + fldname + "' , space(0)  ,  substring ( cast(newtbl." + fldname + " as varchar(500))  ,1,50), '" + UserText + "', " + TrxDateTime + ", " + empnofld + ",'" + EscapeSqlText(operation) + "','" + EscapeSqlText(operationdesc) + "','" + EscapeSqlText(otherdesc) + "','" + CurPeriod + "','" + CurCycle + "' from   " + tblnameold + "  " + tblnamenew + " newtbl ";

                    }


                    // Succ is overwritten on each column, so it holds only the result of the most
                    // recent column's insert.
                    Succ = csReportFlex.UpdateQuery2(dbToken, SqlCol);
                }
			}
			return Succ;
		}
			

		/// <summary>
		/// Binds the grid to the GTABLE rows of the table chosen in DDLTableName and returns the
		/// same DataTable. The filter uses the selected item's Value, which FillInDDLTableName sets
		/// to the raw table name, so a selection must exist. When OpenTable reports nothing, an
		/// empty DataTable is returned and the grid is not rebound.
		/// </summary>
		public static DataTable FillInGridData(DataGrid grdData, DropDownList DDLTableName)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			// INCREMENT_AMT and INCREMENT_PERCENT are left out of the fields offered for change.
			string SqlSelection = "select GTABLE.* , case when Table_Name = 'EMP_PROS' then 'CAREER'  when Table_Name = 'EMP_CLD' then 'CALENDAR' else Table_Name end as Table_Desc from GTABLE Where Table_Name='" + EscapeSqlText(DDLTableName.Items[DDLTableName.SelectedIndex].Value) + "' and Field_Name not in ('INCREMENT_AMT','INCREMENT_PERCENT') order by case when Table_Name = 'EMP_PROS' then 'CAREER'  when Table_Name = 'EMP_CLD' then 'CALENDAR' else Table_Name end  ";

			bool rsExists = csReportFlex.OpenTable(dbToken, SqlSelection, "GridTableFilter");
            DataTable DDLTable = new DataTable();
			if (rsExists == false) return DDLTable;
			
			DDLTable = csReportFlex.FillGrid(dbToken, SqlSelection, "GridTableFilter");			
			grdData.DataSource = DDLTable;
			grdData.DataBind();
			return DDLTable;
		}
		 /// <summary>
		 /// Recreates the per-user temp table #TmpFieldSelection_&lt;user&gt; from the GTABLE rows
		 /// of one table, adding an empty nvarchar(100) ValueDesc column. Returns OK when the
		 /// create statement succeeds and ERROR otherwise.
		 /// </summary>
		 public static string CreateTableTempFieldSelection(string tablename)
		{ 
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string sRet = "ERROR";
            string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			string SqlSelection = "select GTABLE.* , case when Table_Name = 'EMP_PROS' then 'CAREER'  when Table_Name = 'EMP_CLD' then 'CALENDAR' else Table_Name end as Table_Desc , cast(space(0) as nvarchar(100)) as ValueDesc into #TmpFieldSelection_" + userText + "  from GTABLE Where Table_Name='" + EscapeSqlText(tablename) + "' and Field_Name not in ('INCREMENT_AMT','INCREMENT_PERCENT') order by case when Table_Name = 'EMP_PROS' then 'CAREER'  when Table_Name = '" + EscapeSqlText(tablename) + "' then 'CALENDAR' else Table_Name end  ";

			 
			// The drop runs first so SELECT INTO does not meet a table left by an earlier call;
			// the create's result overwrites the drop's result before it is checked.
			bool rsExists = csReportFlex.UpdateQuery2(dbToken, "Drop table   #TmpFieldSelection_" + userText + " ");
			rsExists = csReportFlex.UpdateQuery2(dbToken, SqlSelection);		
			if (rsExists == false) return sRet;
			
			sRet = "OK";
			return sRet;
		}

		/// <summary>
		/// Recreates the per-user temp table #TmpFieldSelected_&lt;user&gt;, which holds the fields
		/// and values the user has picked. SaveChangeGrid, RemovedFieldFromGrid,
		/// FillInGridDataSelected and the three ProcessChange methods all read or write it, so this
		/// must run before them. Returns OK or ERROR from the create statement.
		/// </summary>
		public static string CreateTableTempFieldSelected(string tablename)
		{ 
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string sRet = "ERROR";
            string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
            // SELECT INTO copies the column layout of GLOCHG_GRID plus a ValueDesc nvarchar(100)
            // column, and copies only the rows whose TABLE_DESC equals the fixed literal in the
            // filter.
            string SqlSelection = "Select GLOCHG_GRID.*, cast(space(0) as nvarchar(100)) as ValueDesc  into #TmpFieldSelected_" + userText + " From GLOCHG_GRID Where TABLE_DESC='$$#$%$$' ";

			// Same drop-then-create order as CreateTableTempFieldSelection; only the create's
			// result decides between OK and ERROR.
			bool rsExists = csReportFlex.UpdateQuery2(dbToken, "Drop table   #TmpFieldSelected_" + userText + " ");
			rsExists = csReportFlex.UpdateQuery2(dbToken, SqlSelection);
			if (rsExists == false) return sRet;
			
			sRet = "OK";
			return sRet;
		}

		/// <summary>
		/// Returns every row of the user's #TmpFieldSelected_ table. The suffix is rebuilt from the
		/// session, trimmed and upper-cased as at creation, so both calls must see the same user
		/// ID.
		/// </summary>
		public static DataTable FillInGridDataSelected()
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();
            string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			string SqlSelection = "Select *  from #TmpFieldSelected_" + userText + "  ";
			
			
			DataTable DDLTable = csReportFlex.FillGrid(dbToken, SqlSelection, "GridTableSelected");			
			return DDLTable;
		}

		/// <summary>
		/// Replaces the items with a fixed list of ten status codes. Each item's text is the code,
		/// a hyphen and a label, and its value is the code alone, e.g. text H-ON HOLD with value H.
		/// Always returns an empty string.
		/// </summary>
		public static string FillTerminationStatus(DropDownList DDLValue)
		{	
			string sRet = "";
			int i = 0;

			DDLValue.Items.Clear();

			DDLValue.Items.Add("C-CONFIRMED");
			DDLValue.Items[i].Value = "C";
			i++;

			DDLValue.Items.Add("D-DECEASE");
			DDLValue.Items[i].Value = "D";
			i++;

			DDLValue.Items.Add("E-RETIRED");
			DDLValue.Items[i].Value = "E";
			i++;

			DDLValue.Items.Add("F-ACTIVE");
			DDLValue.Items[i].Value = "F";
			i++;

			DDLValue.Items.Add("H-ON HOLD");
			DDLValue.Items[i].Value = "H";
			i++;

			DDLValue.Items.Add("L-TRANSFER");
			DDLValue.Items[i].Value = "L";
			i++;

			DDLValue.Items.Add("M-REHIRED");
			DDLValue.Items[i].Value = "M";
			i++;

			DDLValue.Items.Add("P-PROBATION");
			DDLValue.Items[i].Value = "P";
			i++;

			DDLValue.Items.Add("R-RESIGNED");
			DDLValue.Items[i].Value = "R";
			i++;

			DDLValue.Items.Add("T-TERMINATED");
			DDLValue.Items[i].Value = "T";
			i++;
			return sRet;
		}

		/// <summary>
		/// Replaces the items with the five daily-rate formula choices, valued 1 to 5, and returns
		/// an empty string.
		/// </summary>
		public static string FillDailyRateFormula(DropDownList DDLValue)
		{	
			string sRet = "";
			int i = 0;
			DDLValue.Items.Clear();

			DDLValue.Items.Add("1-Working Day / Mths");
			DDLValue.Items[i].Value = "1";
			i++;

			DDLValue.Items.Add("2-Working Day / Week");
			DDLValue.Items[i].Value = "2";
			i++;

			DDLValue.Items.Add("3-Base Pay / 26");
			DDLValue.Items[i].Value = "3";
			i++;

			DDLValue.Items.Add("4-Base Pay / 22");
			DDLValue.Items[i].Value = "4";
			i++;

			DDLValue.Items.Add("5-Base Pay / Calendar Day");
			DDLValue.Items[i].Value = "5";
			i++;
			return sRet;
		}

		/// <summary>
		/// Replaces the items with fifteen pay-type codes (SN, SE, D1 to D8, HR1 to HR5), using the
		/// code before the hyphen as each value, and returns an empty string.
		/// </summary>
		public static string FillPayType(DropDownList DDLValue)
		{	
			string sRet = "";
			int i = 0;
			DDLValue.Items.Clear();

			DDLValue.Items.Add("SN-Mthly Rated-Subj OT");
			DDLValue.Items[i].Value = "SN";
			i++;

			DDLValue.Items.Add("SE-Mthly Rated-Non OT");
			DDLValue.Items[i].Value = "SE";
			i++;

			DDLValue.Items.Add("D1-Daily Rated Type 1");
			DDLValue.Items[i].Value = "D1";
			i++;

			DDLValue.Items.Add("D2-Daily Rated Type 2");
			DDLValue.Items[i].Value = "D2";
			i++;

			DDLValue.Items.Add("D3-Daily Rated Type 3");
			DDLValue.Items[i].Value = "D3";
			i++;

			DDLValue.Items.Add("D4-Daily Rated Type 4");
			DDLValue.Items[i].Value = "D4";
			i++;

			DDLValue.Items.Add("D5-Daily Rated Type 5");
			DDLValue.Items[i].Value = "D5";
			i++;

			DDLValue.Items.Add("D6-Daily Rated Type 6");
			DDLValue.Items[i].Value = "D6";
			i++;

			DDLValue.Items.Add("D7-Daily Rated Type 7");
			DDLValue.Items[i].Value = "D7";
			i++;

			DDLValue.Items.Add("D8-Daily Rated Type 8");
			DDLValue.Items[i].Value = "D8";
			i++;

			DDLValue.Items.Add("HR1-Hourly Rated Type 1");
			DDLValue.Items[i].Value = "HR1";
			i++;

			DDLValue.Items.Add("HR2-Hourly Rated Type 2");
			DDLValue.Items[i].Value = "HR2";
			i++;

			DDLValue.Items.Add("HR3-Hourly Rated Type 3");
			DDLValue.Items[i].Value = "HR3";
			i++;

			DDLValue.Items.Add("HR4-Hourly Rated Type 4");
			DDLValue.Items[i].Value = "HR4";
			i++;

			DDLValue.Items.Add("HR5-Hourly Rated Type 5");
			DDLValue.Items[i].Value = "HR5";
			i++;
			return sRet;
		}

		/// <summary>
		/// Appends one item per EMPLOYEE row in Emp_No order, showing number - name and using the
		/// trimmed number as value. The list is not cleared here and i starts at 0, so the caller
		/// is expected to pass an empty list.
		/// </summary>
		public static DataTable FillInSupervisor(DropDownList DDLValue)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

            string SqlDDL = "Select Emp_No, Emp_Name, EMP_NO + ' - ' + Emp_Name as EmpDesc from Employee  order by Emp_No ";
			
			DataTable DDLTable = new DataTable();
			DDLTable = csReportFlex.FillGrid(dbToken, SqlDDL, "DropDownTable");
			int i = 0;
			foreach (DataRow r in DDLTable.Rows)
			{
				r["EMPDESC"] = r["EMPDESC"].ToString().TrimEnd();
				r["EMP_NO"] = r["EMP_NO"].ToString().TrimEnd();
				DDLValue.Items.Add(Convert.ToString(r["EMPDESC"]));
				DDLValue.Items[i].Value = Convert.ToString(r["EMP_NO"]);
				i++;
			}
			return DDLTable;
		}

		/// <summary>
		/// Appends the FW_LEVY classes for the session year, fetched by FillinGridLevy, as Class -
		/// Description items valued by Class, and returns the fetched table. Like FillInSupervisor,
		/// it does not clear the list and expects it to start empty.
		/// </summary>
		public static DataTable FillInCPFLevy(DropDownList DDLValue)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string CurYear = "2009";
			CurYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().TrimEnd().ToUpper().Substring(0, 4);
 
			DataTable DDLTable = new DataTable();
			DDLTable = FillinGridLevy();
			int i = 0;
			foreach (DataRow r in DDLTable.Rows)
			{
				r["Class"] = r["Class"].ToString().TrimEnd();
				r["Description"] = r["Description"].ToString().TrimEnd();
				DDLValue.Items.Add(Convert.ToString(r["Class"]) + " - " + Convert.ToString(r["Description"]));
				DDLValue.Items[i].Value = Convert.ToString(r["Class"]);
				i++;
			}
			return DDLTable;
		}

		/// <summary>
		/// Appends each distinct PAYGROUP in PayGroupDetails for the session year, as both text and
		/// value, and returns the table; the list is not cleared first.
		/// </summary>
		public static DataTable FillInPayGroup(DropDownList DDLValue)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string CurYear = "2009";
			// The year is the first four characters of the session period.
			CurYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().TrimEnd().ToUpper().Substring(0, 4);
			// The year is spliced in without quotes, so it is compared as a number and must
			// consist of digits for the statement to parse.
			string SqlDDL = "Select distinct PAYGROUP from PayGroupDetails Where Year=" + CurYear + "  order by PAYGROUP ";
			int i = 0;
			DataTable DDLTable = new DataTable();
			DDLTable = csReportFlex.FillGrid(dbToken, SqlDDL, "DropDownTable");
			foreach (DataRow r in DDLTable.Rows)
			{
				r["PAYGROUP"] = r["PAYGROUP"].ToString().TrimEnd();
				DDLValue.Items.Add(Convert.ToString(r["PAYGROUP"]));
				DDLValue.Items[i].Value = Convert.ToString(r["PAYGROUP"]);
				i++;
			}
			return DDLTable;
		}

		/// <summary>
		/// Clears the list and fills it from the CODE table, choosing the CODE category from the
		/// field's description; for example, Branch Code maps to BRH and Job Code to JOB GRADE.
		/// Item text is the description and value is the code. A description not in the chain
		/// leaves the category empty, so the query asks for CATEGORY = '' and the list holds
		/// whatever codes have that category.
		/// </summary>
		public static DataTable FillInDDLCode(DropDownList DDLValue, string fielddesc)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			DDLValue.Items.Clear();

			int sRet = 0;
			string CodeType = "";
			// Matching is an exact, case-sensitive string comparison against each label below.
			if (fielddesc == "Race Code")
			{
				CodeType = "RAC";
			}
			else if (fielddesc == "Nationality Code")
			{
				CodeType = "NAT";
			}
			else if (fielddesc == "Education Code")
			{
				CodeType = "EDU";
			}
			else if (fielddesc == "Religion Code")
			{
				CodeType = "REL";
			}
			else if (fielddesc == "Branch Code")
			{
				CodeType = "BRH";
			}
			else if (fielddesc == "Location Code")
			{
				CodeType = "LOCATION";
			}
			else if (fielddesc == "Classification Code")
			{
				CodeType = "CLS";
			}
			else if (fielddesc == "Termination Code")
			{
				CodeType = "TER";
			}
			else if (fielddesc == "Service Code")
			{
				CodeType = "SERVICE GRADE";
			}
			else if (fielddesc == "Division Code")
			{
				CodeType = "DIV";
			}
			else if (fielddesc == "Job Code")
			{
				CodeType = "JOB GRADE";
			}
			else if (fielddesc == "Department Code")
			{
				CodeType = "DEP";
			}
			else if (fielddesc == "Cost Centre")
			{
				CodeType = "CST";
			}
			else if (fielddesc == "Section Code")
			{
				CodeType = "SEC";
			}
			else if (fielddesc == "Category")
			{
				CodeType = "CAT";
			}
			else if (fielddesc == "Occupation")
			{
				CodeType = "OCU";
			}
			else if (fielddesc == "Company Code")
			{
				CodeType = "COM";
			}
			
			DataTable DDLTable = new DataTable();
			// sRet serves as the item index here, counting from 0 because the list was cleared
			// above.
			DDLTable = FillinGridCode(CodeType);
			foreach (DataRow r in DDLTable.Rows)
			{
				r["CODE"] = r["CODE"].ToString().TrimEnd();
				r["DESC"] = r["DESC"].ToString().TrimEnd();
				DDLValue.Items.Add(Convert.ToString(r["DESC"]));
				DDLValue.Items[sRet].Value = Convert.ToString(r["CODE"]);
				sRet++;
			}
			return DDLTable;
		}

		/// <summary>
		/// Binds the selected-fields grid to the GLOCHG_GRID rows whose TABLE_DESC equals the fixed
		/// literal, and returns them.
		/// </summary>
		public static DataTable FillInGridDataSelection(DataGrid grdDataSelectedField)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string SqlSelection = "Select *  From GLOCHG_GRID Where TABLE_DESC='$$#$%$$' ";
			
			
			DataTable DDLTable = csReportFlex.FillGrid(dbToken, SqlSelection, "GridTableSelection");			
			grdDataSelectedField.DataSource = DDLTable;
			grdDataSelectedField.DataBind();
			return DDLTable;
		}
		 
		/// <summary>
		/// Builds a grid-shaped row for the GTABLE entry whose NO equals selectno, with blank
		/// operation and value and zero MVP_PCT and Quantum. Only OpenTable's result for it is
		/// returned; the row itself is not handed back.
		/// </summary>
		public static bool CheckFillInData(string selectno)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string SqlSelection = "Select NO, ' ' as operation, Field_Name, Table_Name, ' ' as value, 0 as MVP_PCT, 0 as Quantum,  field_desc, case when Table_Name = 'EMP_PROS' then 'CAREER'  when Table_Name = 'EMP_CLD' then 'CALENDAR' else Table_Name end as Table_Desc from GTABLE Where NO='" + EscapeSqlText(selectno) + "'";
			
			
			bool rsExists = csReportFlex.OpenTable(dbToken, SqlSelection, "FillGridTable");
            return rsExists;
		}

		/// <summary>
		/// Returns every employee as number, name and number - name in number order; it is the same
		/// query as FillInSupervisor but does not touch a list.
		/// </summary>
		public static DataTable FillinGrid()
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string SqlDDL = "Select Emp_No, Emp_Name, EMP_NO + ' - ' + Emp_Name as EmpDesc from Employee  order by Emp_No ";
			
			DataTable DDLTable = new DataTable();
			DDLTable = csReportFlex.FillGrid(dbToken, SqlDDL, "DropDownTable");
			return DDLTable;
		}

		/// <summary>
		/// Returns Class, Category and Description from FW_LEVY for the year given by the first
		/// four characters of the session period; here the year is quoted, unlike in the pay-group
		/// queries.
		/// </summary>
		public static DataTable FillinGridLevy()
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();
			string CurYear = "2009";
			CurYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().TrimEnd().ToUpper().Substring(0, 4);
			string SqlDDL = "Select Class, Category, Description from FW_LEVY  Where Year='" + CurYear + "'";
			
			DataTable DDLTable = new DataTable();
			DDLTable = csReportFlex.FillGrid(dbToken, SqlDDL, "DropDownTable");
			return DDLTable;
		}

		/// <summary>
		/// Returns the distinct pay groups in PayGroupDetails for the session year, using the same
		/// query as FillInPayGroup.
		/// </summary>
		public static DataTable FillinGridPayGroup()
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string CurYear = "2009";
			CurYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().TrimEnd().ToUpper().Substring(0, 4);
			string SqlDDL = "Select distinct PAYGROUP from PayGroupDetails Where Year=" + CurYear + "  order by Paygroup ";
			
			DataTable DDLTable = new DataTable();
			DDLTable = csReportFlex.FillGrid(dbToken, SqlDDL, "DropDownTable");
			return DDLTable;
		}

		public static DataTable FillinGridCode(string codetype)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			// DESC is bracketed because it is a reserved word in SQL; the category goes through
			// EscapeSqlText before it is quoted.
			string SqlDDL = " Select Code, [DESC] from CODE Where CATEGORY='" + EscapeSqlText(codetype) + "' ";
			
			DataTable DDLTable = new DataTable();
			DDLTable = csReportFlex.FillGrid(dbToken, SqlDDL, "DropDownTable");
			return DDLTable;
		}

		/// <summary>
		/// Doubles every single quote so a value stays inside a single-quoted SQL literal, e.g.
		/// it's becomes it''s. Null is returned unchanged, and concatenating null in the callers
		/// yields an empty string.
		/// </summary>
		private static string EscapeSqlText(string value)
		{
			if (value == null) return value;
			return value.Replace("'", "''");
		}

	
		/// <summary>
		/// Stores a value, its description and two numbers for one field in the user's
		/// #TmpFieldSelected_ table, matching the row by FIELD_DESC, and then returns the refreshed
		/// table from FillInGridDataSelected. txtvalues is trimmed at the end and quoted; mvpval
		/// and quantumval pass through ConvertUtil.ConvertObjToDouble and are spliced in unquoted.
		/// </summary>
		public static DataTable SaveChangeGrid(string  txtvalues, string strvaluedesc, string flddesc, string mvpval, string quantumval)
		{	 
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

            string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			string SqlSelection = "";
			// For example, flddesc Notice Period, txtvalues 30, an empty strvaluedesc and both
			// numbers 0 give Set Value='30', ValueDesc='', MVP_PCT=0, Quantum=0 on every row whose
			// FIELD_DESC is Notice Period.
			SqlSelection = "Update #TmpFieldSelected_" + userText + " Set Value='" + EscapeSqlText(txtvalues.ToString().TrimEnd()) +"'  , ValueDesc='" + EscapeSqlText(strvaluedesc) + "'  , MVP_PCT=" + ConvertUtil.ConvertObjToDouble(mvpval).ToString() + " , Quantum=" + ConvertUtil.ConvertObjToDouble(quantumval).ToString() + " Where FIELD_DESC='" + EscapeSqlText(flddesc) + "' ";

			csReportFlex.UpdateQuery2(dbToken, SqlSelection);

			DataTable dt =	FillInGridDataSelected();
			return dt;
		}

		/// <summary>
		/// Deletes rows from the user's #TmpFieldSelected_ table by FIELD_DESC. flddesc is placed
		/// inside IN ( ) as it stands, so the caller passes ready-made SQL literals such as 'Race
		/// Code','Branch Code'. The statement's result is ignored and an empty string is returned.
		/// </summary>
		public static string RemovedFieldFromGrid(string flddesc)
		{	 
			string sRet = "";
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

            string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			string SqlSelection = "";
			SqlSelection = " Delete from #TmpFieldSelected_" + userText + "   Where FIELD_DESC in (" + flddesc + ") ";

			csReportFlex.UpdateQuery2(dbToken, SqlSelection);
			return sRet;
		}

		/// <summary>
		/// Returns OpenTable's result for the GLOCHG_GRID rows whose TABLE_DESC equals the fixed
		/// literal.
		/// </summary>
		public static bool CheckGlobalChange()
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string SqlSelection = "Select *  From GLOCHG_GRID Where TABLE_DESC='$$#$%$$' ";
			
			
			bool rsExists = csReportFlex.OpenTable(dbToken, SqlSelection, "GridTableSelection");
            return rsExists;
		}

		/// <summary>
		/// Returns those same GLOCHG_GRID rows as a DataTable.
		/// </summary>
		public static DataTable FillinGlobalChange()
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string SqlSelection = "Select *  From GLOCHG_GRID Where TABLE_DESC='$$#$%$$' ";
			
			DataTable DDLTable = new DataTable();
			DDLTable = csReportFlex.FillGrid(dbToken, SqlSelection, "GridTableSelection");			
	 
			return DDLTable;
		}

		/// <summary>
		/// Instance fields. Every public method is static and creates its own DbConnect or
		/// EmployeeAdapter locally, so those methods cannot reach these fields.
		/// </summary>
		private Lorrerex.DbUtil.DbConnect DbConn = new DbConnect();
		
		private EmployeeAdapter adtEmp = new EmployeeAdapter(); 

		/// <summary>
		/// Returns CODE and DESCRIPTION from QUERYHD in code order, or an empty DataTable when
		/// OpenTable reports nothing.
		/// </summary>
		public static DataTable FillInQueryHD()
		{	
			 
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string SqlQuery = "Select [CODE], [DESCRIPTION] from QUERYHD order by CODE ";
			 
			bool rsExists = csReportFlex.OpenTable(dbToken, SqlQuery, "FillDDLQuery");
			DataTable DDLTable = new DataTable();
			if (rsExists == false) return DDLTable;
			
			DDLTable = csReportFlex.FillGrid(dbToken, SqlQuery, "FillDDLQuery");			
	 
			

			return DDLTable;
		}

		/// <summary>
		/// Returns EMP_NO and EMP_NAME for employees whose number equals a fixed literal, or an
		/// empty DataTable when OpenTable reports nothing.
		/// </summary>
		public static DataTable FillInGridEmp()
		{	
			
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string SqlSelection = "select EMP_NO , EMP_NAME from EMPLOYEE Where (isnull(EMP_NO,'')='$^#%$')  ";

			DataTable DDLTable = new DataTable();
			bool rsExists = csReportFlex.OpenTable(dbToken, SqlSelection, "GridTableEmpQuery");
			if (rsExists == false) return DDLTable;

			DDLTable = csReportFlex.FillGrid(dbToken, SqlSelection, "GridTableEmpQuery");			
	 
			

			return DDLTable;
		}

		
		/// <summary>
		/// Same shape as FillInGridEmp, but returns every employee with a non-empty number.
		/// </summary>
		public static DataTable FillInGridEmp2()
		{	
			
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string SqlSelection = "select EMP_NO , EMP_NAME from EMPLOYEE Where (isnull(EMP_NO,'')<>'')  ";

			DataTable DDLTable = new DataTable();
			bool rsExists = csReportFlex.OpenTable(dbToken, SqlSelection, "GridTableEmpQuery");
			if (rsExists == false) return DDLTable;

			DDLTable = csReportFlex.FillGrid(dbToken, SqlSelection, "GridTableEmpQuery");			
	 
			

			return DDLTable;
		}


        /// <summary>
        /// Fills the progression-code list from CODE rows of category PRO, with text code -
        /// description and value code, and returns PASSED. When OpenTable reports nothing, the list
        /// is left as it was and a message is returned instead, so callers compare the result with
        /// PASSED.
        /// </summary>
        public static string FillDDLProgCode(DropDownList DDLProgCode)
		{	
			string sRet = "PASSED";
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();


            string sSQL = "select CODE , [DESC] , CODE + ' - ' + [DESC] AS FILLDDL from CODE Where (isnull(CODE,'')<>'')  and CATEGORY='PRO' ";

			bool rsExists = csReportFlex.OpenTable(dbToken, sSQL, "DDLCodeTable");
			if (rsExists == false)
            {
                sRet = "No progression code.";
                return sRet;
            }

            DataTable DT = csReportFlex.FillGrid(dbToken, sSQL, "DDLCodeTable");
            DDLProgCode.Items.Clear();

            int i = 0;
            foreach (DataRow r in DT.Rows)
            {
                DDLProgCode.Items.Add(r["FILLDDL"].ToString());
                DDLProgCode.Items[i].Value = r["CODE"].ToString();
                i++;
            }
            return sRet;
		}		
	
		/// <summary>
		/// Returns every EMP_PROS row joined to its employee's name and narrowed by the session's
		/// XQuery. Today's date fills EffectiveDate and ProgressionDate, and ProgCode is added as a
		/// constant column.
		/// </summary>
		public static DataTable FillGridEmployeeSelectionExport(string ProgCode)
        {	
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();

            string CurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();

            string AddCond = "";

			// XQuery is appended straight after the join condition, so it must be empty or begin
			// with a connector such as and.
			AddCond = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
            // Today's date is written as MM/dd/yyyy and cast to DateTime on the server, so the
            // server's date format setting decides how it is read.
            DataTable dtblData = csReportFlex.FillDataSetForReport(dbToken, "Select cast('" + DateTime.Now.Date.ToString("MM/dd/yyyy") + "' as DateTime) as EffectiveDate, cast('" + DateTime.Now.Date.ToString("MM/dd/yyyy") + "' as DateTime) as ProgressionDate, '" + EscapeSqlText(ProgCode) + "' as ProgCode, EMPLOYEE.EMP_NAME, EMP_PROS.* from EMPLOYEE , EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO   " + AddCond, "TblEmpList");

			return dtblData;
        }
		
		/// <summary>
		/// Returns number and name of employees that have a number and no termination date (NULL or
		/// 0), narrowed by XQuery, which must be empty or start with a connector.
		/// </summary>
		public static DataTable FillGridEmployeeSelection()
		{	
            DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();

            string CurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();

			string AddCond = "";

			AddCond = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

			string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			DataTable dtblData = csReportFlex.FillDataSetForReport(dbToken, "Select EMP_NO, EMP_NAME from EMPLOYEE Where (isnull(Termination_Date,0)=0) and EMP_NO is not null " + AddCond, "TblEmpList");		
			

			return dtblData;
		}

		/// <summary>
		/// Returns the PAYGROUPMASTER rows for one pay group and year.
		/// </summary>
		public static DataTable getPayGroupMasterByPayGroupAndYear(string payGroup, string year)
		{
			DbToken dbToken = new DbToken();
            dbToken = csReportFlex.GetDataConnToken();


			// The year goes through ConvertUtil.ConvertObjToInt and is spliced in as a number,
			// while the pay group is quoted.
			string strSQL = "SELECT * FROM PAYGROUPMASTER " + 
				" WHERE PAYGROUP='" + EscapeSqlText(payGroup)  + "' " + 
				" AND YEAR=" + ConvertUtil.ConvertObjToInt(year.ToString().TrimEnd()).ToString();

			DataTable dtblData	= csReportFlex.FillDataSetForReport(dbToken, strSQL, "TablePayGroup");

			return dtblData;
		}

		/// <summary>
		/// Passes straight through to getPayGroupMasterByPayGroupAndYear.
		/// </summary>
		public static DataTable getPayGroupMasterByPayGroup(string sPayGroup, string year)
        {
			DataTable dtbl = getPayGroupMasterByPayGroupAndYear(sPayGroup, year);
			return dtbl;
		}
		
		/// <summary>
		/// Copies the pay group and its daily-rate formula, NPL formula, hours per year and days
		/// per week from the first row of dtPayGroup onto every EMPLOYEE row matched by
		/// sqlcondition. sqlcondition must be a full WHERE clause or empty. Returns UpdateQuery's
		/// result.
		/// </summary>
		public static bool UpdateEmployeePayGroup(DataTable dtPayGroup, string sqlcondition)
		{
			
            string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			// dtPayGroup must hold at least one row; with none, Rows[0] throws
			// IndexOutOfRangeException.
			DataRow drSch = dtPayGroup.Rows[0];
			string dailyRateFormula = drSch["DAILYRATEFORMULA"].ToString().Trim();
			string nplformula = drSch["NPLFORMULA"].ToString().Trim();
			string hourWorkPerYear = drSch["HOURWORKPERYEAR"].ToString().TrimEnd();
			string dayWorkPerWeek = drSch["DAYWORKPERWEEK"].ToString().TrimEnd();


			// The four settings are spliced in unquoted, so each must already be a valid SQL
			// number.
			string sqlupd = "Update Employee Set " +
				"   Pay_Group = '" + EscapeSqlText(drSch["PayGroup"].ToString().TrimEnd()) + "', " +
				"   DAYRATE_FMLR_CODE = " + dailyRateFormula + ", " +
				"   NPLRATE_FMLR_CODE = " + nplformula + ", " +
				"   HRS_WORK_PERYEAR = " + hourWorkPerYear + ", " +
				"   DAY_WORK_PERWEEK = " + dayWorkPerWeek + " " + 
				sqlcondition;

			bool isSuccess	= csReportFlex.UpdateQuery(dbToken, sqlupd);
			return isSuccess;
		}

		/// <summary>
		/// Opens its own DbConnect for the token and passes its connection and transaction to the
		/// PayrollCore EMPLOYEE business object, which calculates one employee's calendar in one
		/// pay group between FromDate and ToDate. The connection is then closed and disposed, and
		/// true is returned whenever no exception escapes.
		/// </summary>
		public static bool GenerateEmployeeCalendar(string yearpg, string sPayGroup, string empID, DateTime FromDate, DateTime ToDate)
		{ 
			DbConnect DbConn = new DbConnect();
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();
			
			DbConn.OpenConnection(dbToken);

			PayrollCore.BusinessLogic.EMPLOYEE objEMPLOYEE = new PayrollCore.BusinessLogic.EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
			objEMPLOYEE.CalculateCalendar(ConvertUtil.ConvertObjToInt(yearpg), sPayGroup, empID, FromDate, ToDate);

			DbConn.CloseConnection();
			DbConn.Dispose();
			
			return true;
		}

		/// <summary>
		/// Applies a pay group's master settings to the employees selected by sqlcond, then
		/// regenerates each one's calendar over the master's STARTDATE to ENDDATE. The employee
		/// update runs before any calendar is generated.
		/// </summary>
		public static bool DefaultSettingCalendar(string paygroup, string year, string sqlcond)
        {
			DataTable dtbl = new DataTable();

			dtbl = getPayGroupMasterByPayGroup(paygroup, year);
			UpdateEmployeePayGroup(dtbl, sqlcond);

			// Both dates come from the first master row, so a pay group without a master row for
			// the year has already thrown in UpdateEmployeePayGroup before reaching here.
			DataRow drSch = dtbl.Rows[0];
			DateTime st = ConvertUtil.ConvertObjToDateTime(drSch["STARTDATE"]);
			DateTime ed = ConvertUtil.ConvertObjToDateTime(drSch["ENDDATE"]);

			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			// sqlcond is reused as the WHERE clause, so calendars are built for the same employees
			// the pay group was written to.
			DataTable TBLEMPPRC = csReportFlex.FillDataSetForReport(dbToken, "select Emp_No from Employee " + sqlcond, "TBLEMPPRC");

			string empid = "";

			foreach (DataRow drc in TBLEMPPRC.Rows)
			{
				empid = drc["EMP_NO"].ToString().TrimEnd();
				// Each call opens and closes a connection for one employee. Its result is not
				// checked, and this method returns true whenever no exception escapes.
				GenerateEmployeeCalendar(year, paygroup, empid, st, ed);
			}

			return true;
		}

        /// <summary>
        /// Applies the user's selected fields from #TmpFieldSelected_ to EMPLOYEE in one UPDATE,
        /// over every employee with a non-empty number that also matches XQuery. When PAY_GROUP is
        /// among the fields, DefaultSettingCalendar then rewrites the pay-group settings and
        /// calendars of the same employees for the current period's year. Returns the UPDATE's
        /// result, turned to false when that follow-up returns false or throws.
        /// </summary>
        public static bool ProcessChangeEmployee()
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string CurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();


			string AddCond = "";

			AddCond = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

			string addPGcond = "";

			string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			// The selected rows, each with Field_Name, Field_Desc and Value, are read in table
			// order to build the SET list, which needs at least one row.
			DataTable dtblData = csReportFlex.FillDataSetForReport(dbToken, "Select * from #TmpFieldSelected_" + userText, "TblUpdate");
			 	
			string SqlQuery = "Update Employee  Set  ";

			if (dtblData != null)
			{
				int i = 0;
				foreach (DataRow r in dtblData.Rows)
				{
					if (dtblData.Rows.Count == i)
						break;
					 
					// Fields with these descriptions are numeric: the value passes through
					// ConvertUtil.ConvertObjToDouble and is written unquoted, so Notice Period
					// with Value 30 becomes <Field_Name> = 30.
					if (r["Field_Desc"].ToString() == "Increment Amount" || r["Field_Desc"].ToString() == "Increment Percentage" || r["Field_Desc"].ToString() == "Probation Period" || r["Field_Desc"].ToString() == "Notice Period" || r["Field_Desc"].ToString() == "Amount Per Point" || r["Field_Desc"].ToString() == "Work Permit Period" || r["Field_Desc"].ToString() == "Hours Worked Per Year" || r["Field_Desc"].ToString() == "Days Worked Per Week" || r["Field_Desc"].ToString() == "Bonus Factor" || r["Field_Desc"].ToString() == "Service Point" || r["Field_Desc"].ToString() == "Vol Employee %" || r["Field_Desc"].ToString() == "Vol Employer %" || r["Field_Desc"].ToString() == "Retire Age" || r["Field_Desc"].ToString() == "Passport Period")
					{
						SqlQuery = SqlQuery + r["Field_name"].ToString() + " = " + ConvertUtil.ConvertObjToDouble(r["Value"]).ToString() + " ";
					}
					else if (r["Field_Desc"].ToString() == "Termination Date")
					{ 
						// Termination Date is reformatted as yyyy-MM-dd before the server-side
						// cast to DateTime.
						SqlQuery = SqlQuery + r["Field_name"].ToString() + " = cast('" +  ConvertUtil.ConvertObjToDateTime(r["Value"]).ToString("yyyy-MM-dd") + "'  as DateTime) ";
					}
					else if (r["Field_name"].ToString().TrimEnd().ToUpper() == "PAY_GROUP")
                    {
						// The new pay group is remembered so the calendar follow-up below runs
						// only when PAY_GROUP was among the changed fields.
						addPGcond = r["Value"].ToString().TrimEnd();
						SqlQuery = SqlQuery + r["Field_name"].ToString() + " = '" + EscapeSqlText(r["Value"].ToString().TrimEnd()) + "' ";
					}
					else
					{
						// Every other field is written as quoted text.
						SqlQuery = SqlQuery + r["Field_name"].ToString() + " = '" + EscapeSqlText(r["Value"].ToString()) + "' ";
					}
					i++;

					// A comma follows every assignment except the last, so three rows give a , b ,
					// c.
					if (dtblData.Rows.Count != i)
						SqlQuery = SqlQuery + " , ";
                    else
                        SqlQuery = SqlQuery + " ";
				}
			}
			SqlQuery = SqlQuery + " Where (isnull(Emp_No,'') <> '') ";

			// The same filter is kept apart as sqlcond so that DefaultSettingCalendar selects
			// exactly the employees this UPDATE touched.
			string sqlcond = " Where (isnull(Emp_No,'') <> '') ";

			if (AddCond != "")
            {
				SqlQuery = SqlQuery + AddCond;
				sqlcond = sqlcond + AddCond;
			}
			

			bool isSuccess	= csReportFlex.UpdateQuery(dbToken, SqlQuery);
			
			if (addPGcond != "")
			{ 
                try
                {
					// The year passed on is the first four characters of the session period.
					bool defsucc = DefaultSettingCalendar(addPGcond, CurPeriod.ToString().ToUpper().Substring(0, 4), sqlcond);
					if (!defsucc)
                    {
						isSuccess = false;
						return isSuccess;
                    } 
				}
				catch (Exception)
                {
					// Any exception from the follow-up is reported only as false; by then the
					// EMPLOYEE update has already run.
					isSuccess = false;
					
                }
            }
			return isSuccess;
		}

   		/// <summary>
   		/// Adds a new EMP_PROS row for each non-terminated employee, based on that employee's
   		/// latest row effective on or before EffDate and limited to rows that satisfy XQuery. The
   		/// latest rows are copied into #TmpEmpProsChg_&lt;user&gt;, overwritten with the selected
   		/// fields and with progcode, EffDate and ProgDate, and inserted back into EMP_PROS; then
   		/// the temp table is dropped. Returns the result of that final drop.
   		/// </summary>
   		public static bool ProcessChangeEMPPROS(string progcode, string EffDate, string ProgDate)
		{	
			 
			
			string sempno = "";
			string sstatus = "";
			string semptype = "";
			double doldsal = 0;
			double dnewsal = 0; 
			double dincamt = 0;
			DateTime dtrxdate = System.DateTime.Now;
			DateTime dtrypdate = System.DateTime.Now;
			string sCostC = "NONE";
			string sCategory = "NONE";
			string sDepartment = "NONE";
			string sCompanyC = "NONE";
			string sOccupation = "NONE";
			string sSection = "NONE";
			string sDivision = "NONE";
			double dgrosswage = 0;
			string sGrade = "NONE";
			string sJobGrade = "NONE"; 
			 
			
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string CurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();


			string AddCond = "";

			AddCond = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

			string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			DataTable dtblData = csReportFlex.FillDataSetForReport(dbToken, "Select * from #TmpFieldSelected_" + userText, "TblUpdate");
			
			// Any table left by an earlier run is dropped so the SELECT INTO below can create it;
			// this result is overwritten before it is used.
			string SqlQuery = "Drop table #TmpEmpProsChg_" + userText;

			bool isSuccess = csReportFlex.UpdateQuery2(dbToken, SqlQuery);

			// Each row is keyed as its PAY_EFFECTIVE_DATE turned into a whole day number, a dash
			// and CAREERID; for example, day 45000 and career 7 give 45000 - 7. Only the row
			// holding the employee's MAX key among rows effective on or before EffDate is copied,
			// and keys are compared as strings.
			SqlQuery = "  Select * into #TmpEmpProsChg_" + userText + " from EMP_Pros " +
					   " Where (isnull(EMP_PROS.Emp_No,'') <> '') " +
					   "   and   (CAST(CAST(PAY_EFFECTIVE_DATE AS Int) AS Varchar(10)) + " +
					   " ' - ' + CAST(CAREERID AS varchar(7))) IN " +
					   "   (SELECT      MAX(CAST(CAST(PAY_EFFECTIVE_DATE AS Int) AS Varchar(10)) " +
					   " + ' - ' + CAST(CAREERID AS varchar(7))) " +
					   "   FROM EMP_PROS A, EMPLOYEE B " +
					   " WHERE (isnull(B.Termination_Date,0)=0) and (A.EMP_NO = EMP_PROS.EMP_NO) and (A.EMP_NO=B.EMP_NO) " +
					   "   and A.PAY_EFFECTIVE_DATE <= cast('" + EscapeSqlText(EffDate) + "' as DateTime)   " +
					   "     GROUP BY A.EMP_NO) " + AddCond;
			isSuccess = csReportFlex.UpdateQuery2(dbToken, SqlQuery);

			// CAREERID is removed from the copy before the copy is written back to EMP_PROS.
			SqlQuery = "Alter table #TmpEmpProsChg_" + userText + " Drop Column Careerid ";
			isSuccess = csReportFlex.UpdateQuery2(dbToken, SqlQuery);

			// Here every selected field is written as quoted text, with none of the numeric or
			// date handling of ProcessChangeEmployee; commas are placed the same way.
			SqlQuery = " Update #TmpEmpProsChg_" + userText + " Set ";

			if (dtblData != null)
			{
				int i = 0;
				foreach (DataRow r in dtblData.Rows)
				{
					if (dtblData.Rows.Count == i)
						break;

					SqlQuery = SqlQuery + r["Field_name"].ToString() + " = '" + EscapeSqlText(r["Value"].ToString()) + "' ";
					i++;

					if (dtblData.Rows.Count != i)
						SqlQuery = SqlQuery + " , ";
					else
						SqlQuery = SqlQuery + " ";
				}
			}

			SqlQuery = SqlQuery + " Where (isnull(Emp_No,'') <> '') ";

			isSuccess = csReportFlex.UpdateQuery2(dbToken, SqlQuery);

			// The code and both dates are then set on every copied row, with EffDate and ProgDate
			// cast to DateTime on the server.
			SqlQuery = " Update #TmpEmpProsChg_" + userText + " Set" +
							"    Code ='" + EscapeSqlText(progcode) + "'," +
							"    Pay_effective_date=cast('" + EscapeSqlText(EffDate.ToString()) + "' as DateTime) ," +
							"    Progression_date=cast('" + EscapeSqlText(ProgDate.ToString()) + "' as DateTime) ";

			isSuccess = csReportFlex.UpdateQuery2(dbToken, SqlQuery);


			// With no column list, the temp table's columns are matched to EMP_PROS's insertable
			// columns by position.
			SqlQuery = " Insert into EMP_PROS Select * from #TmpEmpProsChg_" + userText;


			isSuccess = csReportFlex.UpdateQuery2(dbToken, SqlQuery);

			EmployeeAdapter adtEmp = new EmployeeAdapter();

			// EffDate's first four characters are read as the year and characters five and six as
			// the month, so EffDate needs at least six characters or Substring throws.
			string PayYear = EffDate.Substring(0, 4);
			int PayMonth = ConvertUtil.ConvertObjToInt(EffDate.Substring(4, 2));
			string sPayGroup = "";

			DataTable TBLNAME1 = new DataTable();
			// The copied rows are read back in EMP_NO order, and their values are loaded into the
			// locals declared at the top.
			TBLNAME1 = csReportFlex.FillDataSetForReport(dbToken, "Select * from #TmpEmpProsChg_" + userText + " order by EMP_NO ", "TBLNAME1");
			foreach (DataRow r in TBLNAME1.Rows)
			{
				sempno = r["EMP_NO"].ToString().TrimEnd();
				// The employee's current pay group is looked up one employee at a time with
				// DlookUpStr.
				sPayGroup = csReportFlex.DlookUpStr(dbToken, "PAY_GROUP", "EMPLOYEE", "EMP_NO='" + EscapeSqlText(sempno.ToString().TrimEnd()) + "' ");
				 
				sstatus = CurPeriod;
				semptype = progcode;
				// A NULL salary or increment is taken as 0 before conversion to double.
				if (r["NEW_SALARY"] != DBNull.Value)
				{
					dnewsal = System.Convert.ToDouble(r["NEW_SALARY"]);
				}
				else
				{
					dnewsal = 0;
				}
				
				if (r["OLD_SALARY"] != DBNull.Value)
				{
					doldsal = System.Convert.ToDouble(r["OLD_SALARY"]);
				}
				else
				{
					doldsal = 0;
				}
				
				if (r["INCREMENT_AMT"] != DBNull.Value)
				{
					dincamt = System.Convert.ToDouble(r["INCREMENT_AMT"]);
				}
				else
				{
					dincamt = 0;
				}

				if (r["PAY_EFFECTIVE_DATE"] != null)
				{
					dtrxdate = ConvertUtil.ConvertObjToDateTime(r["PAY_EFFECTIVE_DATE"]);
				}
				else
				{
					return false;
				}
				if (r["PROGRESSION_DATE"] != null)
				{
					dtrypdate = ConvertUtil.ConvertObjToDateTime(r["PAY_EFFECTIVE_DATE"]);
				}
				else
				{
					dtrypdate = dtrxdate;
				}

				sCostC = r["COST_CENTRE"].ToString().TrimEnd();

				sCategory = r["CATEGORY"].ToString().TrimEnd();

				sDepartment = r["DEPARTMENT"].ToString().TrimEnd();

				sCompanyC = r["COMPANYCODE"].ToString().TrimEnd();

				sOccupation = r["OCCUPATION"].ToString().TrimEnd();

				sSection = r["SECTION"].ToString().TrimEnd();

				sDivision = r["DIVISION"].ToString().TrimEnd();
				
				if (r["GROSS_WAGE"].ToString().TrimEnd() != "")
				{
					dgrosswage = System.Convert.ToDouble(r["GROSS_WAGE"]);
				}
				else
				{
					dgrosswage = 0;
				}
				sGrade = r["GRADE"].ToString().TrimEnd();

				sJobGrade = r["JOBGRADE"].ToString().TrimEnd();

            if (!isSuccess)
               continue;

			}

			// The temp table is dropped at the end, and this drop's result is what the method
			// returns.
			SqlQuery = "Drop table #TmpEmpProsChg_" + userText;

			isSuccess = csReportFlex.UpdateQuery2(dbToken, SqlQuery);

			return isSuccess;
		}

        /// <summary>
        /// Applies the user's selected fields, all as quoted text, in one UPDATE to the EMP_CLD
        /// rows dated dt1 of every employee matched by XQuery. Returns UpdateQuery's result.
        /// </summary>
        public static bool ProcessChangeEMPCALENDAR(string dt1)
		{	
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string CurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();

			string AddCond = "";

			AddCond = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

			string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			DataTable dtblData = csReportFlex.FillDataSetForReport(dbToken, "Select * from #TmpFieldSelected_" + userText, "TblUpdate");
			
			string SqlQuery = "Update EMP_CLD Set ";

			if (dtblData != null)
			{
				int i = 0;
				foreach (DataRow r in dtblData.Rows)
				{
					if (dtblData.Rows.Count == i)
						break;

					SqlQuery = SqlQuery + r["Field_name"].ToString() + " = '" + EscapeSqlText(r["Value"].ToString()) + "' ";
					i++;

					if (dtblData.Rows.Count != i)
						SqlQuery = SqlQuery + " , ";
					else
						SqlQuery = SqlQuery + " ";
				}
			}

		// dt1 is cast to DateTime on the server and matched exactly. XQuery sits inside the
		// subquery on EMPLOYEE aliased AA, so its column references resolve against EMPLOYEE
		// there.
		SqlQuery = SqlQuery + " Where (isnull(EMP_CLD.Emp_No,'') <> '') and EMP_CLD.DATE=Cast('" + EscapeSqlText(dt1) + "' as DateTime)  and  EMP_CLD.EMP_NO in (Select AA.EMP_NO from EMPLOYEE AA Where AA.EMP_NO is not null " + AddCond + " ) ";
				 

			bool isSuccess = csReportFlex.UpdateQuery(dbToken, SqlQuery);
			return isSuccess;
		}

		/// <summary>
		/// Inserts one EMP_PROS row built from a DataRow whose columns carry display names such as
		/// Employee No, OLD SALARY and MVC %, tagged with importid and the session user. SELECT TOP
		/// 1 FROM PAYPARA1 supplies the MVC and NVCROUND settings and inserts nothing when the
		/// employee number is not in EMPLOYEE. Returns UpdateQuery's result.
		/// </summary>
		public static bool UpdateQueryGridChange(DataRow processrow, string importid)
		{
			string sCurPeriod = "2009";
			sCurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().TrimEnd().ToUpper().Substring(0, 4);


			// The column list fixes the order of the values built below; ProcGlobalChangeSalary
			// repeats the same list.
			string sqlUpdate = "Insert into EMP_PROS (" +
				"  [PROGRESSION_DATE]  " +
				" ,[PAY_EFFECTIVE_DATE] " +
				" ,[CODE]  " +
				" ,[COST_CENTRE]  " +
				" ,[DEPARTMENT]  " +
				" ,[JOBGRADE]  " +
				" ,[CATEGORY]  " +
				" ,[OCCUPATION]  " +
				" ,[DIVISION]  " +
				" ,[SECTION]  " +
				" ,[OLD_SALARY]  " +
				" ,[INCREMENT_AMT]  " +
				" ,[NEW_SALARY]  " +
				" ,[REMARKS]  " +
				" ,[NVC]  " +
				" ,[ANNUALINC]  " +
				" ,[AIPERCENT]  " +
				" ,[SALTYPE]  " +
				" ,[PERCENTAMT]  " +
				" ,[EMP_NO]  " +
				" ,[COMPANYCODE]  " +
				" ,[IMPORT_DATE]  " +
				" ,[IMPORT_ID]  " +
				" ,[IMPORT_BY] " +
				" ) ";

			string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();

			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();


			// REMARKS reads Increment Quantum : <Quantum> when Quantum is non-zero, else empty.
			// NVC is MVC % / 100 times a salary, rounded by the function NVCROUND picks (1, 3 or
			// 4, else two places via udf_fltroundSTAFF). It uses the old salary when MVC is 2 or
			// 4, or when MVC is 1 or 3 and the percent is negative; the new salary when MVC is 1
			// or 3 and the percent is zero or more; otherwise NVC is 0. For example, MVC 3, 10
			// percent and new salary 2000 give 200 before rounding.
			string sqlValue = "  Select top 1 '" + ConvertUtil.ConvertObjToDateTime(processrow["Progression Date"]).ToString("MM/dd/yyyy") + "' , '" +
				 ConvertUtil.ConvertObjToDateTime(processrow["Effective Date"]).ToString("MM/dd/yyyy") + "' , '" +
				 EscapeSqlText(processrow["Progression Code"].ToString()) + "',  '" +
				 EscapeSqlText(processrow["COST CENTRE"].ToString()) + "' , '" +
				 EscapeSqlText(processrow["DEPARTMENT"].ToString()) + "'  , '" +
				 EscapeSqlText(processrow["JOB GRADE"].ToString()) + "',  '" +
				 EscapeSqlText(processrow["CATEGORY"].ToString()) + "', '" +
				 EscapeSqlText(processrow["OCCUPATION"].ToString()) + "', '" +
				 EscapeSqlText(processrow["DIVISION"].ToString()) + "' ,  '" +
				 EscapeSqlText(processrow["SECTION"].ToString()) + "', " +
				 ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ",  " +
				 ConvertUtil.ConvertObjToDouble(processrow["INCREMENT AMOUNT"].ToString()).ToString() + ",  " +
				 ConvertUtil.ConvertObjToDouble(processrow["NEW SALARY"].ToString()).ToString() + ",  " +
				 "case when (Isnull(" + ConvertUtil.ConvertObjToDouble(processrow["Quantum"].ToString()).ToString() + ",0) <> 0) then " +
				 " 'Increment Quantum : " + EscapeSqlText(processrow["Quantum"].ToString()) +
				 "' else '' end  ,  " +
				 "case   " +
				 " when ((MVC='2') Or (MVC='4')) then  " +
				 "    case when NVCROUND='1' then  dbo.udf_roundhalfMVC(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ")  " +
				 "         when NVCROUND='3' then  dbo.udf_roundhalf(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ")  " +
				 "         when NVCROUND='4' then  dbo.udf_roundwhole(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ")  " +
				 "    else dbo.udf_fltroundSTAFF(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + " , 2) end " +
				 "  when (((MVC='3') Or (MVC='1')) and ( " + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " < 0 )) then  " +
				 "    case when NVCROUND='1' then  dbo.udf_roundhalfMVC(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ")  " +
				 "         when NVCROUND='3' then  dbo.udf_roundhalf(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ")  " +
				 "         when NVCROUND='4' then  dbo.udf_roundwhole(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ")  " +
				 "    else dbo.udf_fltroundSTAFF(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ", 2) " +
				 " end  " +
				 "  when (((MVC='3') Or (MVC='1')) and ( " + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " >= 0 )) then  " +
				 "    case when NVCROUND='1' then  dbo.udf_roundhalfMVC(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["NEW SALARY"].ToString()).ToString() + ")  " +
				 "         when NVCROUND='3' then  dbo.udf_roundhalf(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["NEW SALARY"].ToString()).ToString() + ")  " +
				 "         when NVCROUND='4' then  dbo.udf_roundwhole(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["NEW SALARY"].ToString()).ToString() + ")  " +
				 "    else dbo.udf_fltroundSTAFF(CAST(" + ConvertUtil.ConvertObjToDouble(processrow["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(processrow["NEW SALARY"].ToString()).ToString() + ", 2) end " +
				 "  else 0 end , " +
				 ConvertUtil.ConvertObjToDouble(processrow["INCREMENT AMOUNT"].ToString()).ToString() + ", " +
				 " case when (Isnull(" + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ",0) <> 0) then " +
				 " dbo.udf_fltroundSTAFF((CAST(" + ConvertUtil.ConvertObjToDouble(processrow["INCREMENT AMOUNT"].ToString()).ToString() + " AS FLOAT)/" + ConvertUtil.ConvertObjToDouble(processrow["OLD SALARY"].ToString()).ToString() + ") * 100, 2) " +
				 " else 0 end, " +
				 " 'M' , 100, '" +
				 EscapeSqlText(processrow["Employee No"].ToString()) + "' , case when ((Select Top 1 companycode from companies where companycode='" + EscapeSqlText(processrow["Company"].ToString()) + "') <> '') then " +
				 " '" + EscapeSqlText(processrow["Company"].ToString()) + "' else null end, '" +
				DateTime.Now.Date.ToString("MM/dd/yyyy") + "' ,'" +
				EscapeSqlText(importid) + "'  '" +
				DateTime.Now.Date.ToString("MM/dd/yyyy") + "' ,'" +
				userText + "'  from PAYPARA1 Where " +
				" '" +
				EscapeSqlText(processrow["Employee No"].ToString()) + "' in (Select EMP_NO from Employee) ";
			 

			// AIPERCENT is the increment as a percent of the old salary, rounded to two places:
			// 150 on 3000 gives 5, and an old salary of 0 gives 0. SALTYPE is M and PERCENTAMT is
			// 100. COMPANYCODE is the given company only when it exists in companies, otherwise
			// NULL.
			string sqlexec = sqlUpdate + sqlValue;

			bool isSuccess = csReportFlex.UpdateQuery(dbToken, sqlexec);
			return isSuccess;
		}
		
		/// <summary>
		/// Returns the next import ID for today: the highest IMPORT_ID whose first eight characters
		/// are today's yyyyMMdd, plus one, or today's yyyyMMdd followed by 01 when there is none.
		/// </summary>
		public static string GetImportID()
		{
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();
 
			// With no matching rows Max returns NULL, the <> '01' test is not true, and the ELSE
			// branch builds the first ID. Otherwise the ID is added to 1 as a number, so an ID
			// ending in 01 is followed by one ending in 02.
			string sqlGet = "Select top 1 case when (Max(isNull(IMPORT_ID,'01')) <> '01') then Max(IMPORT_ID) + 1 else  '" +
				DateTime.Now.Date.ToString("yyyyMMdd") + "01'  end as ImportID from EMP_PROS Where substring(IMPORT_ID,1,8)= '" 
				+ DateTime.Now.Date.ToString("yyyyMMdd") + "' ";
			 

			DataTable dtblData = csReportFlex.FillGrid(dbToken, sqlGet, "TblImportID");

			string sret = "";
			// The query yields one row, so the loop just copies its ImportID; an empty result
			// would leave an empty string.
			foreach (DataRow r in dtblData.Rows)
			{
				sret = r["ImportID"].ToString().TrimEnd();
			}

			return sret;
		}

		
		 
		/// <summary>
		/// Returns the EMP_PROS rows of one import with the employee name. MASTER and SUPERMAS see
		/// every user's imports; any other user sees only rows whose Import_By is their own
		/// upper-cased ID.
		/// </summary>
		public static DataTable GetResultData(string importid)
		{
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();

			string sqlGet = "";

            if (userText == "MASTER" || userText == "SUPERMAS")
            {
				sqlGet = "Select distinct EMP_PROS.*, EMP_Name from EMP_PROS, EMPLOYEE Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and IsNull(IMPORT_ID,'') = '" + EscapeSqlText(importid) + "'";

			}
			else
            {
				sqlGet = "Select distinct EMP_PROS.*, EMP_Name from EMP_PROS, EMPLOYEE Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and IsNull(IMPORT_ID,'') = '" + EscapeSqlText(importid) + "' and Isnull(Import_By,'')='" + EscapeSqlText(userText) + "'";

			}

			
			 
			DataTable dtblData = csReportFlex.FillGrid(dbToken, sqlGet, "dtGridResult");
			return dtblData;
		}


		/// <summary>
		/// Refills DDLImportID with every import ID the user may see, under the same MASTER and
		/// SUPERMAS rule as GetResultData, then returns the rows of the import the list now shows.
		/// </summary>
		public static DataTable GetResultData2(DropDownList DDLImportID)
		{
           
            DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

            string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();

			string sqlGet = "";
			string sqlGet2 = "";
			string OldImpdID = "";
			DataTable dtblData = new DataTable();

			if (userText == "MASTER" || userText == "SUPERMAS")
			{
				sqlGet2 = "Select distinct IMPORT_ID from EMP_PROS Where (isnull(Import_ID,'')<>'') ";

			}
			else
			{
				sqlGet2 = "Select distinct IMPORT_ID from  EMP_PROS Where (isnull(Import_ID,'')<>'') and isnull(Import_BY,'')= '" + userText + "'";

			}

			DataTable dtblresult = csReportFlex.FillGrid(dbToken, sqlGet2, "dtImportID");

			int j = 0;
			DDLImportID.Items.Clear();

			foreach (DataRow dr in dtblresult.Rows)
			{
				DDLImportID.Items.Add(dr["IMPORT_ID"].ToString().TrimEnd());
				DDLImportID.Items[j].Value = dr["IMPORT_ID"].ToString().TrimEnd();
				j++;
			}

			OldImpdID = DDLImportID.Text;


			sqlGet = "";

            if (userText == "MASTER" || userText == "SUPERMAS")
            {
				// DDLImportID.Text is the list's selected value after the refill, and the query
				// returns the rows of that import.
				sqlGet = "Select EMP_PROS.*, EMP_Name from EMP_PROS, EMPLOYEE Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and (isnull(Import_ID,'')<>'') and isnull(Import_ID,'')='" + EscapeSqlText(DDLImportID.Text) + "' ";

			}
			else
            {
				sqlGet = "Select EMP_PROS.* , EMP_Name from EMP_PROS, EMPLOYEE Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and (isnull(Import_ID,'')<>'') and Import_By='" + EscapeSqlText(userText) + "' and isnull(Import_ID,'')='" + EscapeSqlText(DDLImportID.Text) + "' ";

			}
			 
			dtblData = csReportFlex.FillGrid(dbToken, sqlGet, "dtGridResult");

			return dtblData;
		}

        /// <summary>
        /// Inserts every row of dtProcess.Tables[0] into EMP_PROS under one new import ID, in the
        /// same shape as UpdateQueryGridChange. After each insert it re-chains that employee's
        /// later rows so each row's Old_Salary is its predecessor's New_Salary. On a failed
        /// statement it returns null at once, and rows inserted before that stay in EMP_PROS.
        /// Otherwise it refills DDLImportID, selects the new ID and returns that import's rows.
        /// </summary>
        public static DataTable ProcGlobalChangeSalary(DataSet dtProcess, DropDownList DDLImportID)
		{
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string sqlUpdate = "Insert into EMP_PROS (" +
				"  [PROGRESSION_DATE]  " +
				" ,[PAY_EFFECTIVE_DATE] " +
				" ,[CODE]  " +
				" ,[COST_CENTRE]  " +
				" ,[DEPARTMENT]  " +
				" ,[JOBGRADE]  " +
				" ,[CATEGORY]  " +
				" ,[OCCUPATION]  " +
				" ,[DIVISION]  " +
				" ,[SECTION]  " +
				" ,[OLD_SALARY]  " +
				" ,[INCREMENT_AMT]  " +
				" ,[NEW_SALARY]  " +
				" ,[REMARKS]  " +
				" ,[NVC]  " +
				" ,[ANNUALINC]  " +
				" ,[AIPERCENT]  " +
				" ,[SALTYPE]  " +
				" ,[PERCENTAMT]  " +
				" ,[EMP_NO]  " +
				" ,[COMPANYCODE]  " +
				" ,[IMPORT_DATE]  " +
				" ,[IMPORT_ID]  " +
				" ,[IMPORT_BY] " +
				" ) ";


			string sqlValue = "";
			string sqlexec = "";
			int i = 0;
			bool isSuccess = true;

			string sCurPeriod = "2009";
			sCurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().TrimEnd().ToUpper().Substring(0, 4);

			string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();

			string dt1NewImpid = "";


			string sqlGet1 = "Select top 1 case when (Max(isNull(IMPORT_ID,'01')) <> '01') then Max(IMPORT_ID) + 1 else  '" +
				DateTime.Now.Date.ToString("yyyyMMdd") + "01'  end as ImportID from EMP_PROS Where substring(IMPORT_ID,1,8)= '"
				+ DateTime.Now.Date.ToString("yyyyMMdd") + "' ";


			DataTable dtblData = csReportFlex.FillGrid(dbToken, sqlGet1, "TblImportID");

			
			foreach (DataRow r in dtblData.Rows)
			{
				dt1NewImpid = r["ImportID"].ToString().TrimEnd();
			}


			// The ID used for every row in this call comes from GetImportID, which runs the same
			// query as above.
			dt1NewImpid = GetImportID();

			// Rows are taken in table order, and each is inserted before its employee's later rows
			// are re-chained, so a second row for the same employee sees the first.
			foreach (DataRow r in dtProcess.Tables[0].Rows)
			{
				if (dtProcess.Tables[0].Rows.Count == i)
					break;

					sqlValue = "  Select top 1 '" + ConvertUtil.ConvertObjToDateTime(r["Progression Date"]).ToString("MM/dd/yyyy") + "' , '" +
					 ConvertUtil.ConvertObjToDateTime(r["Effective Date"]).ToString("MM/dd/yyyy") + "' , '" +
					 EscapeSqlText(r["Progression Code"].ToString()) + "',  '" +
					 EscapeSqlText(r["COST CENTRE"].ToString()) + "' , '" +
					 EscapeSqlText(r["DEPARTMENT"].ToString()) + "'  , '" +
					 EscapeSqlText(r["JOB GRADE"].ToString()) + "',  '" +
					 EscapeSqlText(r["CATEGORY"].ToString()) + "', '" +
					 EscapeSqlText(r["OCCUPATION"].ToString()) + "', '" +
					 EscapeSqlText(r["DIVISION"].ToString()) + "' ,  '" +
					 EscapeSqlText(r["SECTION"].ToString()) + "', " +
					 ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ",  " +
					 ConvertUtil.ConvertObjToDouble(r["INCREMENT AMOUNT"].ToString()).ToString() + ",  " +
					 ConvertUtil.ConvertObjToDouble(r["NEW SALARY"].ToString()).ToString() + ",  " +
					 "case when (Isnull(" + ConvertUtil.ConvertObjToDouble(r["Quantum"].ToString()).ToString() + ",0) <> 0) then " +
					 " 'Increment Quantum : " + EscapeSqlText(r["Quantum"].ToString()) +
					 "' else '' end  ,  " +
					 "case   " +
					 " when ((MVC='2') Or (MVC='4')) then  " +
					 "    case when NVCROUND='1' then  dbo.udf_roundhalfMVC(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() +  " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ")  " +
					 "         when NVCROUND='3' then  dbo.udf_roundhalf(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ")  " +
					 "         when NVCROUND='4' then  dbo.udf_roundwhole(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ")  " +
					 "    else dbo.udf_fltroundSTAFF(CAST(" +  ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + " , 2) end " +
					 "  when (((MVC='3') Or (MVC='1')) and ( " + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " < 0 )) then  " +
					 "    case when NVCROUND='1' then  dbo.udf_roundhalfMVC(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ")  " +
					 "         when NVCROUND='3' then  dbo.udf_roundhalf(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ")  " +
					 "         when NVCROUND='4' then  dbo.udf_roundwhole(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ")  " +
					 "    else dbo.udf_fltroundSTAFF(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ", 2) " +
					 " end  " +
					 "  when (((MVC='3') Or (MVC='1')) and ( " + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " >= 0 )) then  " +
					 "    case when NVCROUND='1' then  dbo.udf_roundhalfMVC(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["NEW SALARY"].ToString()).ToString() + ")  " +
					 "         when NVCROUND='3' then  dbo.udf_roundhalf(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["NEW SALARY"].ToString()).ToString() + ")  " +
					 "         when NVCROUND='4' then  dbo.udf_roundwhole(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["NEW SALARY"].ToString()).ToString() + ")  " +
					 "    else dbo.udf_fltroundSTAFF(CAST(" + ConvertUtil.ConvertObjToDouble(r["MVC %"].ToString()).ToString() + " AS FLOAT) /100* " + ConvertUtil.ConvertObjToDouble(r["NEW SALARY"].ToString()).ToString() + ", 2) end " +
					 "  else 0 end , " +
					 ConvertUtil.ConvertObjToDouble(r["INCREMENT AMOUNT"].ToString()).ToString() + ", " +
					 " case when (Isnull(" + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ",0) <> 0) then " +
					 " dbo.udf_fltroundSTAFF((CAST(" + ConvertUtil.ConvertObjToDouble(r["INCREMENT AMOUNT"].ToString()).ToString() + " AS FLOAT)/" + ConvertUtil.ConvertObjToDouble(r["OLD SALARY"].ToString()).ToString() + ") * 100, 2) " +
					 " else 0 end, " +
					 " 'M' , 100, '" +
					 EscapeSqlText(r["Employee No"].ToString()) + "' , case when ((Select Top 1 companycode from companies where companycode='" + EscapeSqlText(r["Company"].ToString()) + "') <> '') then " +
					 " '" + EscapeSqlText(r["Company"].ToString()) + "' else null end, '" + 
					DateTime.Now.Date.ToString("MM/dd/yyyy") + "' ,'" + 
					dt1NewImpid + "'  '" + 
					DateTime.Now.Date.ToString("MM/dd/yyyy") + "' ,'" + 
					userText + "'  from PAYPARA1 Where " +
					" '" + 
					EscapeSqlText(r["Employee No"].ToString()) + "' in (Select EMP_NO from Employee) ";

				sqlexec = sqlUpdate + sqlValue;

				i++;

				isSuccess = csReportFlex.UpdateQuery(dbToken, sqlexec);

				// Later rows are the same employee's rows effective on or after this row's
				// Effective Date that are not part of this import, read in PAY_EFFECTIVE_DATE and
				// CAREERID order.
				DataTable dtblDataLoop = csReportFlex.FillDataSetForReport(dbToken, "Select * from EMP_PROS Where EMP_NO='" + EscapeSqlText(r["Employee No"].ToString ()) + "' and Pay_Effective_Date>=cast('" + ConvertUtil.ConvertObjToDateTime(r["Effective Date"]).ToString("MM/dd/yyyy") + "' as DATETIME)  and isnull(IMPORT_ID,'$353')<>'" + dt1NewImpid + "' Order By EMP_NO, PAY_EFFECTIVE_DATE, CAREERID ", "TblLoopEmpPros");
				foreach (DataRow drLoopEMPPROS in dtblDataLoop.Rows)
                {
					// A row's predecessor is the latest row, by date then CAREERID, among the
					// employee's rows with a smaller date-and-career string key, an earlier or
					// equal date and a different CAREERID. Old_Salary becomes the predecessor's
					// New_Salary, and New_Salary becomes that plus Increment_Amt; with no
					// predecessor, the row's own Old_Salary is used instead. Predecessor
					// New_Salary 3000 and Increment_Amt 200 give 3000 and 3200. Ascending order
					// lets each row read an already updated predecessor.
					sqlexec = "  Update EMP_PROS Set " +
                        " Old_Salary=isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),Old_Salary), " +
						" New_Salary=isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50)))  and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),Old_Salary) + Isnull(Increment_Amt,0) " +
						" Where isnull(IMPORT_ID,'$%@$')<>'" + dt1NewImpid + "' " +
						"   and CareerID=" + drLoopEMPPROS["CAREERID"].ToString().TrimEnd();

				
				

					isSuccess = csReportFlex.UpdateQuery(dbToken, sqlexec);


					EmployeeAdapter adtEmp = new EmployeeAdapter();

					string empNo = drLoopEMPPROS["EMP_NO"].ToString().TrimEnd();
					string sPayGroup;
					string PayYear = ConvertUtil.ConvertObjToDateTime(drLoopEMPPROS["PAY_EFFECTIVE_DATE"].ToString().TrimEnd()).ToString("yyyy");
					int PayMonth = ConvertUtil.ConvertObjToInt(ConvertUtil.ConvertObjToDateTime(drLoopEMPPROS["PAY_EFFECTIVE_DATE"].ToString().TrimEnd()).ToString("MM"));

					sPayGroup = csReportFlex.DlookUpStr(dbToken, "PAY_GROUP", "EMPLOYEE", "EMP_NO='" + EscapeSqlText(empNo.ToString().TrimEnd()) + "' ");
				}


				// isSuccess holds only the last statement run for this row: the last re-chain
				// update when later rows exist, and the insert otherwise.
				if (!isSuccess)
				{
					isSuccess = false;
					return null;
				}
			}
			
			// The list is first set to hold only the new ID, then rebuilt below from all visible
			// import IDs with the new ID selected.
			DDLImportID.Items.Clear();

			DDLImportID.Items.Add(dt1NewImpid.ToString().TrimEnd());
			DDLImportID.Items[0].Value = dt1NewImpid.ToString().TrimEnd();
		 	DDLImportID.Text = dt1NewImpid.ToString().TrimEnd();


			string sqlGet = "";
			string sqlGet2 = "";
			DataTable dt3 = new DataTable();

			if (isSuccess)
            {
				if (userText == "MASTER" || userText == "SUPERMAS")
				{
					sqlGet2 = "Select distinct IMPORT_ID from EMP_PROS Where (isnull(Import_ID,'')<>'') ";

				}
				else
				{
					sqlGet2 = "Select distinct IMPORT_ID from  EMP_PROS Where (isnull(Import_ID,'')<>'') and isnull(Import_BY,'')= '" + userText + "'";

				}

				DataTable dtblresult = csReportFlex.FillGrid(dbToken, sqlGet2, "dtImportID");

				int j = 0;
				DDLImportID.Items.Clear();

				foreach (DataRow dr in dtblresult.Rows)
				{
					DDLImportID.Items.Add(dr["IMPORT_ID"].ToString().TrimEnd());
					DDLImportID.Items[j].Value = dr["IMPORT_ID"].ToString().TrimEnd();
					j++;
				}

				// Setting Text selects the list item whose value is the new ID.
				DDLImportID.Text = dt1NewImpid;


				sqlGet = "";

                if (userText == "MASTER" || userText == "SUPERMAS")
                {
					sqlGet = "Select EMP_PROS.*, EMP_Name from EMP_PROS, EMPLOYEE Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and (isnull(Import_ID,'')<>'') and isnull(Import_ID,'')='" + EscapeSqlText(DDLImportID.Text) + "' ";

				}
				else
                {
					sqlGet = "Select EMP_PROS.* , EMP_Name from EMP_PROS, EMPLOYEE Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and (isnull(Import_ID,'')<>'') and Import_By='" + EscapeSqlText(userText) + "' and isnull(Import_ID,'')='" + EscapeSqlText(DDLImportID.Text) + "' ";

				}
				 
				// Returns the new import's rows joined to the employee names.
				dt3 = csReportFlex.FillGrid(dbToken, sqlGet, "dtGridResult");

				return dt3;

			}
			else
            {
				return dt3;
            }
			
		}

		 
		/// <summary>
		/// Returns an OLE DB query over the worksheet Sheet1 of an Excel file, skipping rows with
		/// no EMPLOYEE NO and ordering by it; [Sheet1$] is how the Excel OLE DB provider names a
		/// sheet.
		/// </summary>
		public static string GetSQLSheet()
		{	
			 
			string sql = " select  *  from [Sheet1$] ";
			sql = sql + " where ([EMPLOYEE NO] IS NOT NULL)";
			sql = sql + " order by [EMPLOYEE NO]";

			return sql;
		}

		/// <summary>
		/// Uses filenameupload as an OLE DB connection string and runs a SELECT INTO from Sheet1
		/// into the temp table #EmpSalChange_&lt;user&gt; on that connection. Returns false
		/// whenever it returns.
		/// </summary>
		public static bool CreateTableSheet(string filenameupload)
		{
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
			string s = filenameupload;  
			s = s.Replace("#", filenameupload);
			string sqlUpdate = GetSQLSheet();

			System.Data.OleDb.OleDbConnection ExcelConnection = new System.Data.OleDb.OleDbConnection(s);
			System.Data.OleDb.OleDbCommand tmpGC = new System.Data.OleDb.OleDbCommand(" select  *  into #EmpSalChange_" + userText + " from [Sheet1$] " , ExcelConnection);
			tmpGC.ExecuteNonQuery();
 

			bool isSuccess = false;
		 
			return isSuccess;
		}


		/// <summary>
		/// Removes every EMP_PROS row of one import and re-chains the salaries of the affected
		/// employees' later rows, using the same Old_Salary/New_Salary formula as
		/// ProcGlobalChangeSalary. The removed rows are kept in #EMPPRS_GC_&lt;user&gt; until the
		/// end. Returns the result of the DELETE only.
		/// </summary>
		public static bool RemoveImportData(string importid)
		{
		 
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string userText = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();

			// KeyFld joins the day number of PAY_EFFECTIVE_DATE and CAREERID as text, so day 45000
			// and career 12 give 4500012; later rows are found by comparing these strings.
			string sqlGet = "Select EMP_PROS.*, RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) as KeyFld into #EMPPRS_GC_" + userText + " from EMP_PROS Where IsNull(IMPORT_ID,'') = '" + EscapeSqlText(importid) + "'";
			 
			bool isSuccess = csReportFlex.UpdateQuery2(dbToken, sqlGet);

			// The delete runs before the re-chain so that predecessors are looked up among the
			// remaining rows only.
			sqlGet = "Delete from EMP_PROS Where IsNull(IMPORT_ID,'') = '" + EscapeSqlText(importid) + "'";
			 

			bool isDeleted = csReportFlex.UpdateQuery(dbToken, sqlGet);


			// Removed rows are walked per employee from the latest back, and for each one every
			// remaining row with a greater KeyFld is recomputed in ascending order.
			DataTable dtblData = csReportFlex.FillDataSetForReport(dbToken, "Select * from #EMPPRS_GC_" + userText + " order by EMP_NO, Pay_Effective_Date Desc, CareerID Desc ", "tblLoop1");

			foreach (DataRow dr in dtblData.Rows)
            {
				DataTable dtblData2 = csReportFlex.FillDataSetForReport(dbToken, "Select EMP_PROS.*, RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50)))  as KeyFld from EMP_PROS Where EMP_NO = '" + EscapeSqlText(dr["EMP_NO"].ToString().TrimEnd()) + "'  and RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) > '" + EscapeSqlText(dr["KeyFld"].ToString().TrimEnd()) + "'  Order By EMP_NO, PAY_EFFECTIVE_DATE, CAREERID ", "TblLoopEmpPros");
				foreach (DataRow drLoopEMPPROS in dtblData2.Rows)
				{
					sqlGet = "  Update EMP_PROS Set " +
						" Old_Salary=isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50))) and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),Old_Salary), " +
						" New_Salary=isnull((Select top 1 A.New_Salary from EMP_PROS A Where A.EMP_NO=EMP_PROS.EMP_NO and RTRIM(cast(cast(A.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(A.CAREERID as varchar(50))) < RTRIM(cast(cast(EMP_PROS.PAY_EFFECTIVE_DATE as Integer) as varchar(50))) + RTRIM(cast(EMP_PROS.CAREERID as varchar(50)))  and A.CAREERID<>EMP_PROS.CAREERID and A.PAY_EFFECTIVE_DATE<=EMP_PROS.PAY_EFFECTIVE_DATE order By PAY_EFFECTIVE_DATE DESC, CAREERID DESC),Old_Salary) + Isnull(Increment_Amt,0) " +
						"   Where    CareerID=" + drLoopEMPPROS["CAREERID"].ToString().TrimEnd();


					isSuccess = csReportFlex.UpdateQuery(dbToken, sqlGet);
				}
             

			}

			// The drop's result is not returned; the method reports the DELETE's result.
			isSuccess = csReportFlex.UpdateQuery(dbToken, "Drop table #EMPPRS_GC_" + userText);

			return isDeleted;
		}

		/// <summary>
		/// Checks whether a salary import may go ahead and returns PASSED or a refusal message. It
		/// looks for P_HTRX rows whose Period is at or after the period whose pay-group window
		/// (Start_date to End_Date) contains the row's Effective Date. Only the first row of
		/// dtProcess.Tables[0] is checked, because the loop returns after it; an empty table gives
		/// PASSED.
		/// </summary>
		public static string isvalidtoproceed(DataSet dtProcess)
		{
			string sCurPeriod = "2009";
			sCurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().TrimEnd().ToUpper().Substring(0, 6);

			string sCurEmpName = ((LoginToken)HttpContext.Current.Session["LoginToken"]).EmpName.ToString().TrimEnd().ToUpper();

			string sRetResult = "PASSED";

			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			foreach (DataRow r in dtProcess.Tables[0].Rows)
			{
				DataTable dtblData = new DataTable();

				// The inner query ties P_HTRX to PGRP_TRX by period and to the employee's current
				// pay group. When it finds nothing, Period >= NULL matches no rows, and the check
				// passes.
				dtblData = csReportFlex.FillDataSetForReport(dbToken, "Select * from P_HTRX Where Period >=  (Select top 1 A.Period from P_HTRX A, PGRP_TRX BB, EMPLOYEE CC Where CC.EMP_NO=A.EMPCODE and A.PERIOD=BB.Period and A.EMPCODE='" + EscapeSqlText(r["Employee No"].ToString().TrimEnd()) + "' and BB.PAY_GROUP=CC.PAY_GROUP and ( cast('" + ConvertUtil.ConvertObjToDateTime(r["Effective Date"]).ToString("yyyy-MM-dd") + "' as DateTime) between Start_date and End_Date)) ", "DataCheck");

				if (dtblData != null)
				{
					if (dtblData.Rows.Count > 0)
                    {
						sRetResult = "You could not perform global change for salary. There were salary data for this changing period " + 
                            " or above period of changing data ";
					}
                    else
                    {
						sRetResult = "PASSED";
					}
				}
                else
                {
					sRetResult = "PASSED";
				}
				
				return sRetResult;
			}
			return sRetResult;
		}

		/// <summary>
		/// Same check as isvalidtoproceed, run before removing an import. It reads EMP_NO and
		/// PAY_EFFECTIVE_DATE because it receives EMP_PROS rows, and again decides on the first row
		/// alone.
		/// </summary>
		public static string isvalidtoproceedbefremove(DataSet dtProcess)
		{
			string sCurPeriod = "2009";
			sCurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().TrimEnd().ToUpper().Substring(0, 6);

			string sCurEmpName = ((LoginToken)HttpContext.Current.Session["LoginToken"]).EmpName.ToString().TrimEnd().ToUpper();

			string sRetResult = "PASSED";

			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			foreach (DataRow r in dtProcess.Tables[0].Rows)
			{
				DataTable dtblData = new DataTable();

				dtblData = csReportFlex.FillDataSetForReport(dbToken, "Select * from P_HTRX Where Period >=  (Select top 1 A.Period from P_HTRX A, PGRP_TRX BB, EMPLOYEE CC Where CC.EMP_NO=A.EMPCODE and A.PERIOD=BB.Period and A.EMPCODE='" + EscapeSqlText(r["EMP_NO"].ToString().TrimEnd()) + "' and BB.PAY_GROUP=CC.PAY_GROUP and ( cast('" + ConvertUtil.ConvertObjToDateTime(r["PAY_EFFECTIVE_DATE"]).ToString("yyyy-MM-dd") + "' as DateTime) between Start_date and End_Date)) ", "DataCheck");

				if (dtblData != null)
				{
					if (dtblData.Rows.Count > 0)
					{
						sRetResult = "You could not remove global change data for salary. There were salary data for this changing period " +
							" or above period of changing data ";
					}
					else
					{
						sRetResult = "PASSED";
					}
				}
				else
				{
					sRetResult = "PASSED";
				}

				return sRetResult;
			}
			return sRetResult;
		}


		 

		/// <summary>
		/// Builds the data for CreateReport: each employee's latest EMP_PROS row effective on or
		/// before the End_Date of the current period in that employee's pay group, with the name,
		/// today's date in both date columns and ProgCode. Returns null when OpenTable reports
		/// nothing, otherwise a DataSet holding that one table.
		/// </summary>
		protected static DataSet LoadData(string ProgCode)

		{
			DbToken dbToken = new DbToken();
			dbToken = csReportFlex.GetDataConnToken();

			string CurPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();

			string AddCond = "";

			AddCond = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

			string sqlSelection = "";

			sqlSelection = "Select cast('" + DateTime.Now.Date.ToString("MM/dd/yyyy") + "' as DateTime) as EffectiveDate, cast('" + DateTime.Now.Date.ToString("MM/dd/yyyy") + "' as DateTime) as ProgressionDate, '" + EscapeSqlText(ProgCode) + "' as ProgCode, EMPLOYEE.EMP_NAME, EMP_PROS.* from EMPLOYEE, EMP_PROS Where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO   ";
		 

			// The period's first six characters select the PGRP_TRX row. XQuery is placed inside
			// the MAX subquery before GROUP BY, so it filters the rows the latest key is chosen
			// from.
			sqlSelection = sqlSelection + "   and  (isnull(Emp_Pros.Emp_No,'') <> '')    and   (CAST(CAST(PAY_EFFECTIVE_DATE AS Int) AS Varchar(10)) +  ' - ' " + 
				" + CAST(CAREERID AS varchar(7))) IN   (SELECT     MAX(CAST(CAST(PAY_EFFECTIVE_DATE AS Int) AS Varchar(10)) + ' - ' + CAST(CAREERID AS varchar(7)))   " + 
				" FROM EMP_PROS A , EMPLOYEE B  WHERE (A.EMP_NO=B.EMP_NO) and (A.EMP_NO = EMP_PROS.EMP_NO)  " + 
				"  and PAY_EFFECTIVE_DATE <= (Select top 1 End_Date from PGRP_TRX G where PERIOD = '" +
				CurPeriod.Substring(0, 6) + 
				"' and G.PAY_GROUP=B.PAY_GROUP ) " +
				AddCond +
				"  GROUP BY A.EMP_NO) ";


			string tablename = "EMPLOYEE";

			// OpenTable is consulted first, and a false result returns null without filling a
			// table.
			bool rsExists = csReportFlex.OpenTable(dbToken, sqlSelection, tablename);
		if (rsExists == false)
				return null;

			DataTable DTEmployee = csReportFlex.FillGrid(dbToken, sqlSelection, tablename);

			// Trims text columns in place and copies Remarks into a Reasons column, so the result
			// must contain a Reasons column. DEPARTMENT is reassigned untrimmed.
			foreach (DataRow r in DTEmployee.Rows)
			{
				r["EMP_NO"] = r["EMP_NO"].ToString().TrimEnd();
				r["EMP_NAME"] = r["EMP_NAME"].ToString().TrimEnd();
				r["COST_CENTRE"] = r["COST_CENTRE"].ToString().TrimEnd();
				r["DEPARTMENT"] = r["DEPARTMENT"]; 
				r["JOBGRADE"] = r["JOBGRADE"].ToString().TrimEnd();
				r["CATEGORY"] = r["CATEGORY"].ToString().TrimEnd();
				r["OCCUPATION"] = r["OCCUPATION"].ToString().TrimEnd();
				r["DIVISION"] = r["DIVISION"].ToString().TrimEnd();
				r["SECTION"] = r["SECTION"].ToString().TrimEnd();
				r["COMPANYCODE"] = r["COMPANYCODE"].ToString().TrimEnd();
				r["Reasons"] = r["Remarks"].ToString().TrimEnd();
			}
			DataSet DS = new DataSet();
			DS.Tables.Clear();
			DS.Tables.Add(DTEmployee);
			return DS;
		}

		/// <summary>
		/// Opens the template fileName, runs a FlexCelReport over the rows from LoadData and
		/// returns the filled workbook. Returns null when fileName is null or empty, and null on
		/// any exception, calling GC.Collect first when the message mentions OutOfMemoryException.
		/// </summary>
		public static ExcelFile CreateReport(string fileName, string ProgCode)
		{
			try
			{
				XlsFile xls = new XlsFile(true);
				if (!string.IsNullOrEmpty(fileName))
				{
					// load in Excel file
					xls.Open(fileName);
                
					using (FlexCelReport report = new FlexCelReport())
					{  
						DataSet ds = new DataSet();
						ds = LoadData(ProgCode);

						// When LoadData returns null, the report still runs on the template with
						// no table added.
						if (ds != null)
						{
							// add datasource into FlexCelReport

							report.AddTable(ds);
						}
						// run FlexCelReport base on template

						report.Run(xls);

						return xls;
					}
				}
				return null;
			}

			catch (Exception ex)
			{

				if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
				{
					GC.Collect();

					return null;
				}

				return null;
			}
		}

		/// <summary>
		/// Returns A4 for every report type.
		/// </summary>
		private TPaperSize GetTPaperSize(ReportType reportType)
		{
			return TPaperSize.A4;
		}

		/// <summary>
		/// Report kinds, numbered from 0 to 3.
		/// </summary>
		public enum ReportType
		{
			GetStarted = 0,
			MultipleSheet = 1,
			PivotTable = 2,
			ColumnGenerate = 3
		}
		/// <summary>
		/// Output formats, with Excel as 1 and PDF as 2.
		/// </summary>
		public enum ReportFormat
		{
			Excel = 1,
			PDF = 2
		}
	}
}
