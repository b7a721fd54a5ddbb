/*
 * Reads and writes employee allowance rows in the EMP_ALW table through the shared DbConnect
 * helper, inside whatever transaction dbconn.dbTrans carries. Each method follows the same
 * sequence: build SQL with '@' placeholders, swap '@' for the provider's ParamSyntax, fill the
 * shared param dictionary, call a DbConnect execute method, then turn a non-empty dbconn.ErrMsg
 * into an exception. Amount columns are read through Query.Decrypt and written through
 * Query.Encrypt, both keyed on dbconn.IsEncrypt. Because every method reassigns the single param
 * field and clears it in finally, calls on one instance must not overlap.
 */
#region "BO Classes"

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;

#endregion

#region "Custom Classes"

using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
	/// <summary>
	/// Stateless apart from the param field, so one instance can serve sequential calls on the same
	/// or different connections.
	/// </summary>
	public class EmployeeAllowanceDAL
	{
		#region "Declarations"
		/// <summary>
		/// Holds the parameters for the call in progress only; it is replaced at the start of each
		/// method and set to null in every finally block.
		/// </summary>
		Dictionary<string, object> param;
		/// <summary>
		/// The SQL strings below spell out EMP_ALW directly rather than reading this constant.
		/// </summary>
		public const string tablename = "EMP_ALW";
		#endregion

		#region "Count"

		/// <summary>
		/// Counts EMP_ALW rows across all employees that use the given allowance code; a non-zero
		/// result means at least one employee row still references it.
		/// </summary>
		public int AllowanceCodeCount(Allowance allowance, DbConnect dbconn)
		{
			int res = 0;
			string sql = "SELECT\r\n" +
			"COUNT(*)\r\n" +
			"FROM EMP_ALW\r\n" +
			"WHERE\r\n" +
			"ALLOW_CODE=@AllowCode";

			// Placeholders are written with '@' and rewritten here to the connection's prefix, so
			// the dictionary keys must be built with the same ParamSyntax to match.
			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>() 
			{
				{dbconn.ParamSyntax + "AllowCode",allowance.Code},
			};

			try
			{
				// DbConnect reports failures through ErrMsg rather than by throwing, so the check
				// after each call is what turns a database error into an exception for the caller.
				dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref res,param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

			return res;
		}

		#endregion


		#region "Load"

		/// <summary>
		/// Returns negative-amount (deduction) allowance rows for a set of employees, plus an
		/// outstanding balance for rows that have an end date. Only emplst[0].Value is read, as a
		/// comma-separated list of employee numbers, so an empty emplst fails on the index.
		/// </summary>
		public DataTable LoadData_EmployeeDeductionResignation(Period period, List<Employee> emplst, ReportUtility reportUtil, DbConnect dbconn)
		{
			DataTable dt = new DataTable();

			param = new Dictionary<string, object>();
			// The list is unpacked into separate parameters rather than pasted into the IN clause,
			// so quoted and unquoted numbers are both accepted.
			List<string> empNos = SplitEmpNoList(emplst[0].Value);
			List<string> empNoParams = new List<string>();
			for (int i = 0; i < empNos.Count; i++)
			{
				// Names are built with ParamSyntax directly, which is why this method has no '@'
				// replacement step; for two numbers the IN list becomes EMP_NO0,EMP_NO1 under the
				// connection's prefix.
				string name = dbconn.ParamSyntax + "EMP_NO" + i;
				empNoParams.Add(name);
				param.Add(name, empNos[i]);
			}

			// OUTBALANCE is the decrypted monthly amount times the month count from
			// TERMINATION_DATE to ENDDATE, for example -100 over 3 months gives -300; it is null
			// when ENDDATE is null. The AMT < 0 filter runs on the decrypted value.
			string sql = "select EMPLOYEE.EMP_NO,ALLOW_CODE,[DESCRIPTION]," + Query.Decrypt("AMT", dbconn.IsEncrypt) + " AMT, EFFDATE,ENDDATE, \r\n" + "case when ENDDATE is null then null else " + Query.Decrypt("AMT", dbconn.IsEncrypt) + "*DATEDIFF(MONTH,TERMINATION_DATE,ENDDATE) end OUTBALANCE \r\n" + "from EMP_ALW,EMPLOYEE \r\n" + "where EMPLOYEE.EMP_NO=EMP_ALW.EMP_NO\r\n" + "and " + Query.Decrypt("AMT", dbconn.IsEncrypt) + " <0\r\n" + "AND EMPLOYEE.EMP_NO in (" + string.Join(",", empNoParams) + ")";

			try
			{
				dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

			return dt;
		}

		/// <summary>
		/// Turns a comma-separated list into bare values: trims each piece, strips one pair of
		/// surrounding single quotes, collapses doubled quotes, and drops empty pieces. For "'A01',
		/// 'B''02',,C03" the result is A01, B'02, C03; null or empty input gives an empty list.
		/// </summary>
		private static List<string> SplitEmpNoList(string value)
		{
			List<string> list = new List<string>();
			if (string.IsNullOrEmpty(value))
			{
				return list;
			}
			foreach (string part in value.Split(','))
			{
				string item = part.Trim();
				// The Length >= 2 check keeps a lone quote character from being treated as both
				// the opening and closing quote.
				if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
				{
					item = item.Substring(1, item.Length - 2).Replace("''", "'");
				}
				if (item.Length > 0)
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Loads every allowance row for one employee with its allowance-master flags, category
		/// description and pay-cycle label, newest ALLOWANCEID first. The column set depends on
		/// Customize and on obj.Esetup0.Multicurrency, so callers must not assume SPLIT_PAYMENT or
		/// EMP_TYPE is present.
		/// </summary>
		public DataTable LoadEmployeeAllowanceByEmpNo(Employee obj, string Customize, DbConnect dbconn)
		{
			DataTable dt = new DataTable();

			// Master flags come from correlated subqueries on ALLOWNCE for the period's year, so
			// an allowance code with no master row for that year returns nulls there rather than
			// dropping the row. CYCLE maps IS_PAY_MONTHLY codes T, F, S, W to END, MID, SPE, SEMI
			// and anything else to an empty string. MIN_AMT and MAX_AMT come from ALLOWNCE only
			// when Customize matches its special value and are otherwise the constant 0. Employees
			// without a matching CAT code row are excluded by the inner join on CODE.
			string sql = " SELECT EMP_ALW.ALLOWANCEID, EMP_ALW.ALLOW_CODE,IS_NSP," + (Customize == "LORREVEX" ? "E.EMP_TYPE," : "") + "\r\n" + " (SELECT IS_PRORATE FROM ALLOWNCE WHERE ALLOW_CODE = EMP_ALW.ALLOW_CODE AND [YEAR] = @YEAR)IS_PRORATE,\r\n" + " (SELECT IS_FORMULA FROM ALLOWNCE WHERE ALLOW_CODE = EMP_ALW.ALLOW_CODE AND [YEAR] = @YEAR)IS_FORMULA,\r\n" + " (SELECT [DESC] FROM   ALLOWNCE WHERE  ALLOW_CODE = EMP_ALW.ALLOW_CODE AND [YEAR] = @YEAR)ALLOWDESC, \r\n" + " (SELECT IS_TAX FROM ALLOWNCE WHERE ALLOW_CODE = EMP_ALW.ALLOW_CODE AND [YEAR] = @YEAR)IS_TAX," + (Customize == "LORREVEX" ? "(SELECT [MIN_AMT] FROM   ALLOWNCE WHERE  ALLOW_CODE = EMP_ALW.ALLOW_CODE AND [YEAR] = @YEAR)MIN_AMT, " : "0 MIN_AMT,") + (Customize == "LORREVEX" ? "(SELECT [MAX_AMT] FROM   ALLOWNCE WHERE  ALLOW_CODE = EMP_ALW.ALLOW_CODE AND [YEAR] = @YEAR)MAX_AMT, " : "0 MAX_AMT,") + (obj.Esetup0.Multicurrency == "MULTI" ? "SPLIT_PAYMENT," : "") + "\r\n" + " (SELECT Rtrim([DESC]) + ' [ ' + Rtrim(CODE) + ' ]' \r\n" + "  FROM   CODE \r\n" + "  WHERE  CODE = E.CATEGORY_CODE \r\n" + "  AND CODE.CATEGORY = 'CAT')CATEGORY_CODE, \r\n" + "  CASE \r\n" + " WHEN C.IS_XMONTH = '1' THEN 'YES' \r\n" + " ELSE 'NO' \r\n" + "  END IS_XMONTH, \r\n" + "  IS_PCB, \r\n" + "  CURR_CODE, \r\n" + "  REPAYMENT_TIMES, \r\n" + "  EFFDATE, \r\n" + "  STARTDATE, \r\n" + "  ENDDATE, \r\n" + "  IS_PAY_MONTHLY, \r\n" + "  CASE IS_PAY_MONTHLY \r\n" + "  WHEN 'T' THEN 'END' \r\n" + "  WHEN 'F' THEN 'MID' \r\n" + "  WHEN 'S' THEN 'SPE' \r\n" + "  WHEN 'W' THEN 'SEMI' \r\n" + "  ELSE '' \r\n" + "  END AS CYCLE, \r\n" + Query.Decrypt("AMT", dbconn.IsEncrypt) + " AMT,\r\n" + Query.Decrypt("TAMT", dbconn.IsEncrypt) + " TAMT,\r\n" + Query.Decrypt("INCREMENTAL", dbconn.IsEncrypt) + " INCREMENTAL \r\n" + " FROM   EMPLOYEE E, \r\n" + " EMP_ALW, \r\n" + " CODE C \r\n" + " WHERE  EMP_ALW.EMP_NO = @EMP_NO \r\n" + "  AND C.CATEGORY = 'CAT' \r\n" + "  AND C.CODE = E.CATEGORY_CODE\r\n" + "  AND E.EMP_NO = EMP_ALW.EMP_NO ORDER BY ALLOWANCEID DESC";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			// YEAR appears several times in the SQL but needs only one dictionary entry, since
			// every occurrence binds to the same name.
			param = new Dictionary<string,object>()
			{
				{dbconn.ParamSyntax + "EMP_NO",obj.No},
				{dbconn.ParamSyntax + "YEAR",obj.Period.Year}
			};


			try
			{
				dbconn.FillTable(sql, dbconn.dbTrans, ref dt,param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

			return dt;
		}


		#endregion

		#region "Insert"

		/// <summary>
		/// Inserts one allowance row and returns the new ALLOWANCEID read back with scope_identity
		/// in the same batch.
		/// </summary>
		public int InsertEmpAlw(Employee obj, DbConnect dbconn)
		{
			// MATRIX_ID is listed only when positive and SPLIT_PAYMENT only for MULTI currency
			// setups; the column list and the VALUES list use the same two conditions, so they
			// must be changed together. The three amounts are written into the SQL text via
			// Query.Encrypt rather than passed as parameters.
			string sql = "INSERT INTO EMP_ALW\r\n" + " ([EMP_NO], \r\n" + " [ALLOW_CODE], \r\n" + " [IS_PCB], \r\n" + " [CURR_CODE], \r\n" + " [REPAYMENT_TIMES], \r\n" + " [AMT], \r\n" + " [EFFDATE], \r\n" + " [STARTDATE], \r\n" + " [ENDDATE], \r\n" + " [IS_PAY_MONTHLY], \r\n" + " [TAMT], \r\n" + " [INCREMENTAL], \r\n" + " [IS_NSP]," + ((obj.MATRIX_ID > 0) ? "MATRIX_ID, " : "") + ((obj.Esetup0.Multicurrency == "MULTI") ? "SPLIT_PAYMENT," : "") + "\r\n" + " [DESCRIPTION]) \r\n" + " VALUES      (@EMP_NO, \r\n" + " @ALLOW_CODE, \r\n" + " @IS_PCB, \r\n" + " @CURR_CODE, \r\n" + " @REPAYMENT_TIMES, \r\n" + Query.Encrypt(obj.Amt.ToString(), dbconn.IsEncrypt) + ",\r\n" + " @EFFDATE, \r\n" + " @STARTDATE, \r\n" + " @ENDDATE, \r\n" + " @IS_PAY_MONTHLY, \r\n" + Query.Encrypt(obj.Total_amount.ToString(), dbconn.IsEncrypt) + ",\r\n" + Query.Encrypt(obj.Incremental.ToString(), dbconn.IsEncrypt) + ",\r\n" + " @IsNsp," + ((obj.MATRIX_ID > 0) ? "@MATRIX_ID, " : "") + ((obj.Esetup0.Multicurrency == "MULTI") ? "@SPLIT_PAYMENT," : "") + "\r\n" + " @DESCRIPTION)  SELECT CAST(scope_identity() AS int)";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			// The allowance code is upper-cased and trimmed on insert. MATRIX_ID and SPLIT_PAYMENT
			// are always added even when the SQL does not reference them.
			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "EMP_NO",obj.No},
				{dbconn.ParamSyntax + "ALLOW_CODE",obj.Allow_code.ToUpper().Trim()},
				{dbconn.ParamSyntax + "IS_PCB",obj.Is_pcb},
				{dbconn.ParamSyntax + "CURR_CODE",obj.Curr_code},
				{dbconn.ParamSyntax + "REPAYMENT_TIMES",obj.RepaymentTime},
				{dbconn.ParamSyntax + "IS_PAY_MONTHLY",obj.Is_paymonthly},
				{dbconn.ParamSyntax + "DESCRIPTION",obj.Allow_desc},
				{dbconn.ParamSyntax + "MATRIX_ID",obj.MATRIX_ID},
				{dbconn.ParamSyntax + "SPLIT_PAYMENT",obj.SplitPayment},
				{dbconn.ParamSyntax + "IsNsp",obj.IsNsp}
			};
			// DateTime.MinValue is the unset marker for the three dates and is stored as NULL; the
			// same mapping is repeated for each date here and in the update and the other insert.
			if (obj.EffDate == DateTime.MinValue)
			{
				param.Add(dbconn.ParamSyntax + "EFFDATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax + "EFFDATE",obj.EffDate);
			}
			if (obj.StartDate == DateTime.MinValue)
			{
				param.Add(dbconn.ParamSyntax + "STARTDATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax + "STARTDATE",obj.StartDate);
			}
			if (obj.EndDate == DateTime.MinValue)
			{
				param.Add(dbconn.ParamSyntax + "ENDDATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax + "ENDDATE",obj.EndDate);
			}


			int res = 0;
			try
			{
				dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref res, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}


			return res;
		}

		#endregion

		#region "Update"

		/// <summary>
		/// Overwrites every editable column of one row identified by obj.AutoID; MATRIX_ID and
		/// EMP_NO are left as they are. Unlike InsertEmpAlw, the allowance code is stored exactly
		/// as given, without upper-casing or trimming.
		/// </summary>
		public void UpdateEmpAlw(Employee obj, DbConnect dbconn)
		{
			string sql = " UPDATE EMP_ALW\r\n" + " SET    [ALLOW_CODE] = @ALLOW_CODE,\r\n" + " [DESCRIPTION] = @DESCRIPTION,\r\n" + " [IS_PCB] = @IS_PCB,\r\n" + " [CURR_CODE] = @CURR_CODE,\r\n" + " [REPAYMENT_TIMES] = @REPAYMENT_TIMES,\r\n" + " [AMT] = " + Query.Encrypt(obj.Amt.ToString(), dbconn.IsEncrypt) + "," + ((obj.Esetup0.Multicurrency == "MULTI") ? "SPLIT_PAYMENT=@SPLIT_PAYMENT," : "") + "\r\n" + " [EFFDATE] = @EFFDATE,\r\n" + " [STARTDATE] = @STARTDATE,\r\n" + " [ENDDATE] = @ENDDATE,\r\n" + " [IS_PAY_MONTHLY] = @IS_PAY_MONTHLY,\r\n" + " [IS_NSP] = @IsNsp,\r\n" + " [TAMT] = " + Query.Encrypt(obj.Total_amount.ToString(), dbconn.IsEncrypt) + ",\r\n" + " [INCREMENTAL] = " + Query.Encrypt(obj.Incremental.ToString(), dbconn.IsEncrypt) + "\r\n" + " WHERE  [ALLOWANCEID] = @ALLOWANCEID";


			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "ALLOW_CODE",obj.Allow_code},
				{dbconn.ParamSyntax + "IS_PCB",obj.Is_pcb},
				{dbconn.ParamSyntax + "CURR_CODE",obj.Curr_code},
				{dbconn.ParamSyntax + "REPAYMENT_TIMES",obj.RepaymentTime},
				{dbconn.ParamSyntax + "IS_PAY_MONTHLY",obj.Is_paymonthly},
				{dbconn.ParamSyntax + "DESCRIPTION",obj.Allow_desc},
				{dbconn.ParamSyntax + "ALLOWANCEID",obj.AutoID},
				{dbconn.ParamSyntax + "SPLIT_PAYMENT",obj.SplitPayment},
				{dbconn.ParamSyntax + "IsNsp",obj.IsNsp}
			};
			if (obj.EffDate == DateTime.MinValue)
			{
				param.Add(dbconn.ParamSyntax + "EFFDATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax + "EFFDATE",obj.EffDate);
			}
			if (obj.StartDate == DateTime.MinValue)
			{
				param.Add(dbconn.ParamSyntax + "STARTDATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax + "STARTDATE",obj.StartDate);
			}
			if (obj.EndDate == DateTime.MinValue)
			{
				param.Add(dbconn.ParamSyntax + "ENDDATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax + "ENDDATE",obj.EndDate);
			}

			try
			{
				dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				param = null;
			}

		}

		#endregion

		#region "Delete"

		/// <summary>
		/// Removes the single row whose ALLOWANCEID equals obj.AutoID; an unknown id deletes
		/// nothing and raises no error unless DbConnect reports one.
		/// </summary>
		public void DeleteEmpAlow(Employee obj, DbConnect dbconn)
		{
			string sql = "DELETE FROM EMP_ALW\r\n" +
			"WHERE\r\n" +
			"[ALLOWANCEID] = @ALLOWANCEID";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "ALLOWANCEID",obj.AutoID}
			};

			try
			{
				dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}
		}

		#endregion

		#region "Get Record"

		/// <summary>
		/// Fetches one row by ALLOWANCEID with decrypted amounts; IsMulti adds SPLIT_PAYMENT to the
		/// selected columns. No row yields an empty table.
		/// </summary>
		public DataTable GetEmpAlowByID(int ID, bool IsMulti, DbConnect dbconn)
		{
			DataTable dt = new DataTable();

			string sql = "SELECT ALLOW_CODE,IS_PCB,CURR_CODE,REPAYMENT_TIMES,EFFDATE,STARTDATE,ENDDATE,IS_PAY_MONTHLY,\r\n" +
			Query.Decrypt("AMT",dbconn.IsEncrypt) + " AMT,\r\n" +
			Query.Decrypt("TAMT",dbconn.IsEncrypt) + " TAMT,\r\n" +
			Query.Decrypt("INCREMENTAL",dbconn.IsEncrypt) + " INCREMENTAL " + (IsMulti ? ",SPLIT_PAYMENT" : "") + " FROM EMP_ALW\r\n" +
			"WHERE\r\n" +
			"[ALLOWANCEID] = @ALLOWANCEID";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "ALLOWANCEID",ID}
			};

			try
			{
				dbconn.FillTable(sql, dbconn.dbTrans, ref dt,param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

			return dt;
		}

		#endregion

		#region "Delete Data"

		/// <summary>
		/// Removes every row for the employee with that allowance code, whatever its dates or
		/// matrix link.
		/// </summary>
		public void DeleteEmpAllowByEmpNoAndAllowCode(Employee obj, DbConnect dbconn)
		{
			string sql = "DELETE FROM EMP_ALW\r\n" +
			"WHERE\r\n" +
			"[EMP_NO] = @EMP_NO AND [ALLOW_CODE] = @ALLOW_CODE";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "EMP_NO",obj.No},
				{dbconn.ParamSyntax + "ALLOW_CODE",obj.Allow_code}
			};

			try
			{
				dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

		}
		/// <summary>
		/// Inserts a row from an item object without returning its id and without IS_NSP, MATRIX_ID
		/// or SPLIT_PAYMENT. DESCRIPTION receives obj.AllowCode as given, while ALLOW_CODE gets the
		/// upper-cased, trimmed form.
		/// </summary>
		public void InsertEmpAlwDB(EmsDetailsEmpAllowanceItem obj, DbConnect dbconn)
		{
			string sql = "INSERT INTO EMP_ALW\r\n" +
			" ([EMP_NO], \r\n" +
			" [ALLOW_CODE], \r\n" +
			" [IS_PCB], \r\n" +
			" [CURR_CODE], \r\n" +
			" [REPAYMENT_TIMES], \r\n" +
			" [AMT], \r\n" +
			" [EFFDATE], \r\n" +
			" [STARTDATE], \r\n" +
			" [ENDDATE], \r\n" +
			" [IS_PAY_MONTHLY], \r\n" +
			" [TAMT], \r\n" +
			" [INCREMENTAL], \r\n" +
			" [DESCRIPTION]) \r\n" +
			" VALUES      (@EMP_NO, \r\n" +
			" @ALLOW_CODE, \r\n" +
			" @IS_PCB, \r\n" +
			" @CURR_CODE, \r\n" +
			" @REPAYMENT_TIMES, \r\n" +
			Query.Encrypt(obj.Amount.ToString(), dbconn.IsEncrypt) + ",\r\n" +
			" @EFFDATE, \r\n" +
			" @STARTDATE, \r\n" +
			" @ENDDATE, \r\n" +
			" @IS_PAY_MONTHLY, \r\n" +
			Query.Encrypt(obj.TotalAmount.ToString(), dbconn.IsEncrypt) + ",\r\n" +
			Query.Encrypt(obj.Incremental.ToString(), dbconn.IsEncrypt) + ",\r\n" +
			" @DESCRIPTION) ";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "EMP_NO",obj.EmpNo},
				{dbconn.ParamSyntax + "ALLOW_CODE",obj.AllowCode.ToUpper().Trim()},
				{dbconn.ParamSyntax + "IS_PCB",obj.IsPcb},
				{dbconn.ParamSyntax + "CURR_CODE",obj.CurrCode},
				{dbconn.ParamSyntax + "REPAYMENT_TIMES",obj.RepaymentTime},
				{dbconn.ParamSyntax + "IS_PAY_MONTHLY",obj.IsPaymonthly},
				{dbconn.ParamSyntax + "DESCRIPTION",obj.AllowCode}
			};
			if (obj.EffDate == DateTime.MinValue)
			{
				param.Add(dbconn.ParamSyntax + "EFFDATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax + "EFFDATE",obj.EffDate);
			}
			if (obj.StartDate == DateTime.MinValue)
			{
				param.Add(dbconn.ParamSyntax + "STARTDATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax + "STARTDATE",obj.StartDate);
			}
			if (obj.EndDate == DateTime.MinValue)
			{
				param.Add(dbconn.ParamSyntax + "ENDDATE",DBNull.Value);
			}
			else
			{
				param.Add(dbconn.ParamSyntax + "ENDDATE",obj.EndDate);
			}

			try
			{
				dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

		}
		/// <summary>
		/// Removes the employee's rows created from one allowance matrix entry.
		/// </summary>
		public void DeleteEmpAlowFromAllowanceMatrixByIDAndEmpNo(int MatrixID, string EmpNo, DbConnect dbconn)
		{
			string sql = " DELETE FROM EMP_ALW WHERE MATRIX_ID=@MATRIX_ID AND EMP_NO=@EMP_NO";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "MATRIX_ID",MatrixID},
				{dbconn.ParamSyntax + "EMP_NO",EmpNo}
			};

			try
			{
				dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

		}
		/// <summary>
		/// Runs a SELECT followed by a DELETE in one batch, so the returned table holds the EMP_NO,
		/// ALLOW_CODE and raw AMT of the rows just deleted for that matrix id. AMT is read without
		/// Query.Decrypt.
		/// </summary>
		public DataTable DeleteEmpAlowFromAllowanceMatrixByMatrixID(int MatrixID, DbConnect dbconn)
		{
			DataTable dt = new DataTable();

			string sql = "SELECT EMP_NO,ALLOW_CODE,AMT FROM EMP_ALW WHERE MATRIX_ID =  @MATRIX_ID\r\n" +
		  " DELETE FROM EMP_ALW\r\n" +
		  "WHERE\r\n" +
		  "[MATRIX_ID] = @MATRIX_ID ";
			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "MATRIX_ID",MatrixID}
			};

			try
			{
				dbconn.FillTable(sql, dbconn.dbTrans, ref dt,param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

			return dt;
		}
		/// <summary>
		/// Removes every matrix-linked row (MATRIX_ID &gt; 0) for the employee while keeping rows
		/// entered without a matrix.
		/// </summary>
		public void DeleteEmpAlowFromAllowanceAndEmpNo(string EmpNo, DbConnect dbconn)
		{
			string sql = " DELETE FROM EMP_ALW WHERE MATRIX_ID > 0 AND EMP_NO=@EMP_NO";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "EMP_NO",EmpNo}
			};

			try
			{
				dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

		}
		/// <summary>
		/// Reads EMPLOYEE.EMP_TYPE for one employee; res starts as an empty string before
		/// ExecuteScalar fills it.
		/// </summary>
		public string GetEmpTypeByEmpNo(string EmpNo, DbConnect dbconn)
		{
			string res = string.Empty;

			string sql = " SELECT EMP_TYPE FROM EMPLOYEE\r\n" +
			" WHERE EMP_NO = @EMP_NO";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "EMP_NO",EmpNo}
			};

			try
			{
				dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref res,param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

			return res;
		}
		/// <summary>
		/// Returns the currency codes of the employee's rows for one allowance, highest ALLOWANCEID
		/// first, so row 0 is the most recently inserted.
		/// </summary>
		public DataTable GetEmpAlowByEmpNo(string EmpNo, string AllowCode, DbConnect dbconn)
		{
			DataTable res = new DataTable();

			string sql = "SELECT CURR_CODE FROM EMP_ALW\r\n" +
			"WHERE\r\n" +
			"EMP_NO =@EMP_NO AND ALLOW_CODE=@ALLOW_CODE  ORDER BY ALLOWANCEID DESC";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "EMP_NO",EmpNo},
				{dbconn.ParamSyntax + "ALLOW_CODE",AllowCode}
			};

			try
			{
				dbconn.FillTable(sql, dbconn.dbTrans, ref res,param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

			return res;
		}
		/// <summary>
		/// True when ExecuteScalar yields "1", meaning at least one row with the employee,
		/// pay-cycle code and one of the listed allowance codes exists.
		/// </summary>
		public bool checkPCBERAllowanceExists(Employee obj, DbConnect dbconn)
		{
			string res = "";
			bool existOrNot = false;
			string sql = "SELECT 1 FROM EMP_ALW WHERE EMP_NO=@EMP_NO AND ALLOW_CODE IN ('PCB_BYER','@$PCB_ER') AND IS_PAY_MONTHLY = @ISPAYMONTHLY";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "EMP_NO",obj.No},
				{dbconn.ParamSyntax + "ISPAYMONTHLY",obj.Is_paymonthly}
			};

			try
			{
				dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref res,param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
				if (res == "1")
				{
					existOrNot = true;
				}
			}
			catch (Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

			return existOrNot;
		}
		/// <summary>
		/// Deletes rows matching employee, allowance code, effective date and start date, where a
		/// null date matches a null column. An empty date string is sent as NULL; any other string
		/// is parsed with Convert.ToDateTime using the current culture.
		/// </summary>
		public void DeleteEmpAllowBy4KeyField(string EmpNo, string AllowCode, string effdate, string StartDate, DbConnect dbconn)
		{
			string sql = "DELETE FROM EMP_ALW\r\n" +
					"WHERE\r\n" +
					"[EMP_NO] = @EMP_NO AND [ALLOW_CODE] = @ALLOW_CODE AND ISNULL(EFFDATE,'')= ISNULL(@EFFDATE,'') AND ISNULL(STARTDATE,'') =ISNULL(@STARTDATE,'')";

			sql = sql.Replace("@",dbconn.ParamSyntax);

			param = new Dictionary<string, object>()
			{
				{dbconn.ParamSyntax + "EMP_NO",EmpNo},
				{dbconn.ParamSyntax + "ALLOW_CODE",AllowCode}
			};

			// The date parsing sits inside the try, so a malformed date string leaves the method
			// through the same catch path as a database error.
			try
			{
				if (effdate == string.Empty)
				{
					param.Add(dbconn.ParamSyntax + "EFFDATE",DBNull.Value);
				}
				else
				{
					param.Add(dbconn.ParamSyntax + "EFFDATE",Convert.ToDateTime(effdate));
				}
				if (StartDate == string.Empty)
				{
					param.Add(dbconn.ParamSyntax + "STARTDATE",DBNull.Value);
				}
				else
				{
					param.Add(dbconn.ParamSyntax + "STARTDATE",Convert.ToDateTime(StartDate));
				}

				dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
				if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
				{
					throw new Exception(dbconn.ErrMsg.Trim());
				}
			}
			catch(Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				param = null;
			}

		}
		#endregion
	}
}
