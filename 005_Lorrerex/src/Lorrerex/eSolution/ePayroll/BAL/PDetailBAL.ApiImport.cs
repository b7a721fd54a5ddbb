/*
 * Imports payroll detail rows received through an API into payroll tables, inside one database
 * transaction on the shared connection zo. ProcessImportFromAPI first validates the request rows
 * for the bonus and timesheet templates. For timesheets it also fills in a missing Period and
 * Cycle. It then hands the rows to RunDynamicLogicApi and SQLBAL.exporttotable_api.
 * CheckIsEmployeeExists runs on zo, so it needs a connection that is already open.
 * GetMultifileName reads a semicolon-separated setup value into a dictionary of file names and
 * cost centre codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EpayrollServiceLibrary;
using Newtonsoft.Json;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class PDetailBAL : BaseBAL, IPDetailBAL
    {
		/// <summary>
		/// Holds the action and status strings and the record-type keys for API imports; Employee
		/// is the key CheckIsEmployeeExists passes to HasRecord_Dt.
		/// </summary>
		public static class PDetailApiAction
		{
			public const string New = "NEW";
			public const string Update = "UPDATE";
			public const string Delete = "DELETE";
			public const string Fail = "Fail";
			public const string Success = "Success";

			public const string Employee = "EMPLOYEE";
			public const string Code = "CODE";
			public const string EmployeeAllowance = "EMP_ALW";
			public const string Career = "EMP_PROS";
			public const string EmpBank = "EMP_BNK";
		}
		/// <summary>
		/// Returns dtReq itself, with the failing row marked, when validation fails. Otherwise it
		/// returns the table from exporttotable_api, or an empty table when RunDynamicLogicApi
		/// yields no rows.
		/// </summary>
		public DataTable ProcessImportFromAPI(DataTable dtReq, string tablename, string templateName, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accessToken);
			OpenDB(token);
			// The transaction is opened before validation, so each early return below must roll
			// back and close the connection itself.
			zo.TransBegin();

			DataTable dt = new DataTable();
			try
			{
				var sqlBal = new SQLBAL();
				var sqlDal = new Lorrerex.eSolution.ePayroll.DAL.SQLDAL();

				// Year plus zero-padded month, e.g. month 3 pads to "03" after the four-digit
				// year.
				var thisPeriod = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
				// Days 1–15 give cycle "M" and days 16 onward give "E", e.g. day 15 is "M" and day
				// 16 is "E".
				var thisCycle = DateTime.Now.Day > 15 ? "E" : "M";

				if (templateName == "API_EmployeeBonuses" && dtReq != null && dtReq.Rows.Count > 0)
                {
					foreach (DataRow dr in dtReq.Rows)
                    {
						string validate_message = string.Empty;

						// The employee check seeds the message, so an empty or unknown EMP_NO
						// alone fails the row.
						validate_message = CheckIsEmployeeExists(dr["EMP_NO"].ToString().Trim());

						if (dr["FIELD"].ToString().Trim() == string.Empty)
							validate_message += "Field must not be empty.";

						var period = dr["Period"].ToString().Trim();
						if (period == string.Empty)
							validate_message += "Field must not be empty.";
						else if (period.Length < 4 || (!int.TryParse(period.Substring(0, 4), out int yearValue)
						|| yearValue < 1000 || yearValue > 9999)
						|| (!int.TryParse(period.Substring(4), out int monthValue)
						|| monthValue < 1 || monthValue > 12)
						)
                        {
							validate_message += period + " is not a valid period format.";
						}

						var cycle = dr["Cycle"].ToString().Trim();
						if (cycle == string.Empty)
							validate_message += "Field must not be empty.";
						// The match is case-insensitive through ToUpper. An empty cycle gets both
						// the empty-field message and this one.
						if (!System.Array.Exists(new string[] { "1", "2", "3", "4", "5", "M", "E", "B", "S" },
							element => cycle.ToUpper() == element))
                        {
							validate_message += cycle + " is not a valid cycle format.";
						}

						// The first invalid row stops the whole import, and only that row gets
						// IMPORT_STATUS and IMPORT_MESSAGE.
						if (validate_message != string.Empty)
						{
							dr["IMPORT_STATUS"] = "Fail";
							dr["IMPORT_MESSAGE"] = validate_message;
							zo.TransRollback();
							CloseDB();
							return dtReq;
						}
					}
                }
                else if (templateName == "API_Timesheets" && dtReq != null && dtReq.Rows.Count > 0)
                {
					// Missing Period or Cycle columns are added and filled for every row from the
					// current date. The caption is set to a SQL type name.
					if (!dtReq.Columns.Contains("Period"))
                    {
						dtReq.Columns.Add(new DataColumn("Period"));
						foreach (DataRow dr in dtReq.Rows)
						{
							dr["Period"] = thisPeriod;
						}
						dtReq.Columns["Period"].Caption = "nvarchar";
					}
					if (!dtReq.Columns.Contains("Cycle"))
					{
						dtReq.Columns.Add(new DataColumn("Cycle"));
						foreach (DataRow dr in dtReq.Rows)
						{
							dr["Cycle"] = thisCycle;
						}
						dtReq.Columns["Cycle"].Caption = "varchar";
					}

					foreach (DataRow dr in dtReq.Rows)
					{
						string validate_message = string.Empty;

						validate_message = CheckIsEmployeeExists(dr["EMP_NO"].ToString().Trim());

						if (dr["FIELD"].ToString().Trim() == string.Empty)
							validate_message += "Field must not be empty.";


						if (validate_message != string.Empty)
						{
							dr["IMPORT_STATUS"] = "Fail";
							dr["IMPORT_MESSAGE"] = validate_message;
							zo.TransRollback();
							CloseDB();
							return dtReq;
						}
					}
				}

				// dtReq is passed by ref, so RunDynamicLogicApi may replace or alter the caller's
				// table.
				var dtData = RunDynamicLogicApi(ref dtReq, thisPeriod, tablename, true, accessToken);
				if (dtData.Rows.Count > 0)
				{
					PHeader ph = new PHeader();
					ph.PERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
					// The same zo is passed on, so the export runs inside the transaction begun
					// above.
					dt = sqlBal.exporttotable_api(ph, dtData, tablename, accessToken, true, zo);
				}
			}
			catch (System.Exception ex)
			{
				// Rolls back and rethrows, skipping the CloseDB call below.
				zo.TransRollback();
				throw ex;
			}

			CloseDB();
			return dt;
		}

		/// <summary>
		/// Returns an empty string when the employee exists. An empty number still runs the lookup,
		/// so it also gets " does not exist."
		/// </summary>
		private string CheckIsEmployeeExists(string EMP_NO)
		{
			var validate_message = string.Empty;

			var sqlDal = new Lorrerex.eSolution.ePayroll.DAL.SQLDAL();
			if (string.IsNullOrEmpty(EMP_NO))
				validate_message += "Employee number must not be empty.";

			List<Lorrerex.eSolution.ePayroll.BO.Search> _lstsearch = new System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Search>();
			var _search = new Lorrerex.eSolution.ePayroll.BO.Search();
			_search.SearchParam = EMP_NO;
			_search.SearchType = "EMP_NO";
			_lstsearch.Add(_search);
			var dtRows = sqlDal.HasRecord_Dt(zo, _lstsearch, PDetailApiAction.Employee);
			if (dtRows == null || dtRows.Rows.Count == 0)
			{
				validate_message += EMP_NO + " does not exist.";
			}
			return validate_message;
		}

		/// <summary>
		/// Opens and closes its own connection only when a token is given; otherwise zo must
		/// already be open. It returns "" on success or when the setting is empty, and an error
		/// text otherwise.
		/// </summary>
		public string GetMultifileName(Dictionary<string, string> columnValues, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = null)
		{
			if (accesstoken != null)
			{
				DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
				OpenDB(token);
			}
			try
			{
				Lorrerex.eSolution.ePayroll.DAL.ESETUP0DAL _eSetupDAL = new Lorrerex.eSolution.ePayroll.DAL.ESETUP0DAL();
				Lorrerex.eSolution.ePayroll.BO.ESetup0 _eSetup = new Lorrerex.eSolution.ePayroll.BO.ESetup0();

				_eSetup.Category = "EPAYROLL";
				_eSetup.Param = "ExportSplitMultiFileValue";

				string value = _eSetupDAL.LoadSetupParam(_eSetup, zo);
				if (string.IsNullOrEmpty(value))
				{
					return string.Empty;
				}

				// "A=100;B=200" adds A→100 and B→200. In "A=1=2" only "1" is kept as the value.
				string[] valueSplited = value.Split(';');


				foreach (string item in valueSplited)
				{
					// An item without '=' returns this message, including the empty item left by a
					// trailing ';'. Pairs added before it stay in columnValues.
					if (!item.Contains('='))
						return "Please set properly the ExportSplitMultiFileValue as the correct format include {Filename}={CostCentreCode}" + Environment.NewLine;
					string[] splitItem = item.Split('=');
					columnValues.Add(splitItem[0], splitItem[1]);

				}
				
			}
			catch (System.Exception ex)
			{
				// Errors such as a duplicate key from Dictionary.Add are returned as text rather
				// than thrown.
				return "Something wrong on getting multifile name : " + ex.Message;
			}
			finally
			{
				if (accesstoken != null)
					CloseDB();
			}
			return "";
		}

		/// <summary>
		/// Only IsValidate is written. It becomes true for an exactly empty value and otherwise
		/// keeps the value passed in.
		/// </summary>
		private void CheckIsMandatoryField(string value, ref bool IsValidate, ref string validate_message, int line, int excelColumnIndex, string columnName)
        {
			if (value == string.Empty)
            {
				IsValidate = true;
			}
		}

	}

}
