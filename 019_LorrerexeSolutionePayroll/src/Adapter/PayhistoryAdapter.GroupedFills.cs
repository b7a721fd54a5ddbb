/*
 * Fills report worksheet rows for three CPF amounts when the report is grouped by company, and
 * loads sick and annual leave counts for the same groupings. Each Fill method hands off to its
 * overload without the flag when grouping is off. Otherwise it maps Printby to the dt2 key column
 * or columns, held in the shared fields Condition and Condition2. It then makes two passes over
 * dtOWAWCPFEMPEEER: the first adds each value into an existing row of that paycode, and the second
 * builds or extends one row per group. In both passes a value goes into the month column named by
 * the source row's AMOUNT. The leave methods build T-SQL whose results carry the same AMOUNTn
 * month label and GB/GB2 keys, load it into dtSickLeaveCount or dtAnnualLeaveCount, and copy
 * DbConn.ErrMsg into ErrMsg on failure.
 */
using System;
using System.Data;
using System.Web;

using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	public partial class PayhistoryAdapter
	{
		#region Method of filling in worksheet about CPF Payroll Field's Amount

		/// <summary>
		/// Writes the OWCPFEMPER value of each dtOWAWCPFEMPEEER row into dt2, keyed by the group
		/// columns that Printby selects; dt2 is changed in place.
		/// </summary>
		private void FillOWCPFEMPER(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
		{
			// The flag is not passed on, so the three-argument overload does the ungrouped fill.
			if (!isGrpByCompany)
				FillOWCPFEMPER(ref dt2, EmployeeCount, itmPayhis);
			else
			{
				// Printby is trimmed before every comparison, so trailing spaces do not change the
				// mapping. Y, D and C match on one column, while E, DD and CD match on employee
				// number plus company; Condition2 is set only in that last branch and read only
				// under those same codes.
				Condition = "";
				if (itmPayhis.Printby.Trim() == "Y")
					Condition = "COMPANY";
				else if (itmPayhis.Printby.Trim() == "D")
					Condition = "DEPARTMENT";
				else if (itmPayhis.Printby.Trim() == "C")
					Condition = "COSTCENTER";
				else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" ||
					 itmPayhis.Printby.Trim() == "CD")
				{
					Condition = "EMP_NO";
					Condition2 = "COMPANY";
				}

				// Holds the GB of the group whose row dr currently is, so the second pass can tell
				// when the group changes.
				string OWCPFEMPERLoopHold = string.Empty;
				DataRow[] poopRows = null;
				DataRow dr = null;
				// First pass: only dt2 rows that already carry paycode OWCPFEMPER for the group
				// are touched here.
				foreach (DataRow dr1 in dtOWAWCPFEMPEEER.Rows)
				{
					// Apostrophes in keys are doubled so the DataTable filter stays valid; GB
					// O'Neil with Printby Y gives COMPANY='O''Neil' AND PAYCODE='OWCPFEMPER'.
					poopRows = ((itmPayhis.Printby.Trim() == "E") || (itmPayhis.Printby.Trim() == "DD") || (itmPayhis.Printby.Trim() == "CD")) ? dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='OWCPFEMPER'") : dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='OWCPFEMPER'");
					if (poopRows.Length == 0)
						continue;
					// Only the first match is updated; AMOUNT holds a column name such as AMOUNT3,
					// and the cell is overwritten while TAMOUNT is added to.
					poopRows[0][dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPER"];
					// decimal.Parse works on text in the current culture, so a DBNull TAMOUNT
					// (empty text) throws a FormatException.
					poopRows[0]["TAMOUNT"] = decimal.Parse(poopRows[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["OWCPFEMPER"].ToString());
				}

				// Second pass: builds one OWCPFEMPER row per run of consecutive source rows with
				// the same group.
				for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
				{
					DataRow odr = dtOWAWCPFEMPEEER.Rows[i];
					// No paycode filter here, so any row already in dt2 for the group can serve as
					// the template for a new row.
					poopRows = ((itmPayhis.Printby.Trim() == "E") || (itmPayhis.Printby.Trim() == "DD") || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + odr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + odr["GB2"].ToString().Trim().Replace("'", "''") + "'") : (dt2.Select(Condition + "='" + odr["GB"].ToString().Trim().Replace("'", "''") + "'"));
					// Seeds the hold from the first source row; dr is still null, so the first
					// matched row starts a row anyway.
					if (i == 0)
					{
						OWCPFEMPERLoopHold = odr["GB"].ToString().Trim();
					}
					// Groups with no row in dt2 are skipped without moving the hold, so they
					// neither start nor extend a row.
					if (poopRows.Length == 0)
						continue;
					// A new row is started when none exists yet or whenever GB changes, so this
					// relies on dtOWAWCPFEMPEEER being ordered by GB. For E, DD and CD a change of
					// GB2 also starts a new row, so each company gets its own output row.
					if (dr == null || OWCPFEMPERLoopHold != odr["GB"].ToString().Trim() ||
						((itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") && dr[Condition2].ToString().Trim() != odr["GB2"].ToString().Trim()))
					{
						dr = dt2.NewRow();
						for (int j = 0; j < dt2.Columns.Count; j++)
						{
							// A column is left unset when its name equals AMOUNT plus (j-4), so
							// month columns only stay empty when AMOUNT1 sits at index 5, AMOUNT2
							// at 6, and so on. TAMOUNT and other columns are copied from the
							// template and then overwritten below.
							if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
							{
								dr[j] = poopRows[0][j];
							}
						}
						// Example: source rows (A, AMOUNT1, 10), (A, AMOUNT2, 5), (B, AMOUNT1, 7)
						// give row A with AMOUNT1=10 and AMOUNT2=5 and TAMOUNT 15, then row B with
						// AMOUNT1=7 and TAMOUNT 7.
						dr[odr["AMOUNT"].ToString()] = odr["OWCPFEMPER"];
						dr["PAYCODE"] = "OWCPFEMPER";
						dr["PAYCODE_SORT"] = "OWCPFEMPER";
						// IDSORT takes the caller's EmployeeCount, so every row added by this call
						// shares one sort value.
						dr["IDSORT"] = EmployeeCount;
						// The total restarts from this single value; later rows of the same group
						// add to it in the else branch.
						dr["TAMOUNT"] = decimal.Parse(odr["OWCPFEMPER"].ToString());
						dt2.Rows.Add(dr);
						OWCPFEMPERLoopHold = odr["GB"].ToString().Trim();
					}
					else
					{
						// Same group: the month cell is overwritten, so two source rows for one
						// group and month keep only the later value, while TAMOUNT still adds
						// both.
						dr[odr["AMOUNT"].ToString()] = odr["OWCPFEMPER"];
						dr["TAMOUNT"] = decimal.Parse(dr["TAMOUNT"].ToString()) + decimal.Parse(odr["OWCPFEMPER"].ToString());
					}
				}
			}
		}
		/// <summary>
		/// Follows the same two-pass fill as FillOWCPFEMPER, but reads the AWCPFEMPEE column and
		/// writes paycode AWCPFEMPEE; ungrouped reports go to the three-argument overload.
		/// </summary>
		private void FillAWCPFEMPEE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
		{
			if (!isGrpByCompany)
				FillAWCPFEMPEE(ref dt2, EmployeeCount, itmPayhis);
			else
			{
				// Same Printby mapping as above; Condition2 is only meaningful for E, DD and CD.
				Condition = "";
				if (itmPayhis.Printby.Trim() == "Y")
					Condition = "COMPANY";
				else if (itmPayhis.Printby.Trim() == "D")
					Condition = "DEPARTMENT";
				else if (itmPayhis.Printby.Trim() == "C")
					Condition = "COSTCENTER";
				else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" ||
					 itmPayhis.Printby.Trim() == "CD")
				{
					Condition = "EMP_NO";
					Condition2 = "COMPANY";
				}

				string AWCPFEMPEELoopHold = string.Empty;
				DataRow[] poopRows = null;
				DataRow dr = null;
				// First pass adds into rows that already have paycode AWCPFEMPEE for the group, on
				// the first match only.
				foreach (DataRow dr1 in dtOWAWCPFEMPEEER.Rows)
				{
					poopRows = ((itmPayhis.Printby.Trim() == "E") || (itmPayhis.Printby.Trim() == "DD") || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='AWCPFEMPEE'") : dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='AWCPFEMPEE'");
					if (poopRows.Length == 0)
						continue;
					poopRows[0][dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPEE"];
					poopRows[0]["TAMOUNT"] = decimal.Parse(poopRows[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["AWCPFEMPEE"].ToString());
				}
				// Second pass starts a new row under the same group-change rule as FillOWCPFEMPER,
				// which relies on the source rows being ordered by GB.
				for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
				{
					DataRow odr = dtOWAWCPFEMPEEER.Rows[i];
					poopRows = ((itmPayhis.Printby.Trim() == "E") || (itmPayhis.Printby.Trim() == "DD") || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + odr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + odr["GB2"].ToString().Trim().Replace("'", "''") + "'") : (dt2.Select(Condition + "='" + odr["GB"].ToString().Trim().Replace("'", "''") + "'"));
					if (i == 0)
					{
						AWCPFEMPEELoopHold = odr["GB"].ToString().Trim();
					}
					if (poopRows.Length == 0)
						continue;
					else if (dr == null || AWCPFEMPEELoopHold != odr["GB"].ToString().Trim() ||
						((itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") && dr[Condition2].ToString().Trim() != odr["GB2"].ToString().Trim()))
					{
						dr = dt2.NewRow();
						for (int j = 0; j < dt2.Columns.Count; j++)
						{
							// Month columns aligned as AMOUNT1 at index 5 are not copied from the
							// template, so only this group's months get filled.
							if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
							{
								dr[j] = poopRows[0][j];
							}
						}
						dr[odr["AMOUNT"].ToString()] = odr["AWCPFEMPEE"];
						dr["PAYCODE"] = "AWCPFEMPEE";
						dr["PAYCODE_SORT"] = "AWCPFEMPEE";
						// Rows added here share EmployeeCount as IDSORT, like the other CPF rows.
						dr["IDSORT"] = EmployeeCount;
						dr["TAMOUNT"] = decimal.Parse(odr["AWCPFEMPEE"].ToString());
						dt2.Rows.Add(dr);
						AWCPFEMPEELoopHold = odr["GB"].ToString().Trim();
					}
					else
					{
						dr[odr["AMOUNT"].ToString()] = odr["AWCPFEMPEE"];
						dr["TAMOUNT"] = decimal.Parse(dr["TAMOUNT"].ToString()) + decimal.Parse(odr["AWCPFEMPEE"].ToString());
					}
				}
			}
		}
		/// <summary>
		/// Same two-pass fill, for the AW employer column and paycode AWCPFEMPER. The non-grouped
		/// branch calls the FillAWCPFEMPER overload without the flag.
		/// </summary>
		private void FillAWCPFEMPER(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
		{
			if (!isGrpByCompany)
				FillAWCPFEMPER(ref dt2, EmployeeCount, itmPayhis);
			else
			{
				// Printby codes map to key columns exactly as in the two methods above.
				Condition = "";
				if (itmPayhis.Printby.Trim() == "Y")
					Condition = "COMPANY";
				else if (itmPayhis.Printby.Trim() == "D")
					Condition = "DEPARTMENT";
				else if (itmPayhis.Printby.Trim() == "C")
					Condition = "COSTCENTER";
				else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" ||
					 itmPayhis.Printby.Trim() == "CD")
				{
					Condition = "EMP_NO";
					Condition2 = "COMPANY";
				}

				string AWCPFEMPERLoopHold = string.Empty;

				DataRow[] poopRows = null;
				DataRow dr = null;
				// First pass for paycode AWCPFEMPER: overwrites the month cell and adds the value
				// to TAMOUNT on the first matching row.
				foreach (DataRow dr1 in dtOWAWCPFEMPEEER.Rows)
				{
					poopRows = ((itmPayhis.Printby.Trim() == "E") || (itmPayhis.Printby.Trim() == "DD") || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='AWCPFEMPER'") : dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='AWCPFEMPER'");
					if (poopRows.Length == 0)
						continue;
					poopRows[0][dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPER"];
					poopRows[0]["TAMOUNT"] = decimal.Parse(poopRows[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["AWCPFEMPER"].ToString());
				}
				// Second pass: a new row starts when dr is null, GB changes, or, for E, DD and CD,
				// the company differs from dr's.
				for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
				{
					DataRow odr = dtOWAWCPFEMPEEER.Rows[i];
					poopRows = ((itmPayhis.Printby.Trim() == "E") || (itmPayhis.Printby.Trim() == "DD") || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + odr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + odr["GB2"].ToString().Trim().Replace("'", "''") + "'") : (dt2.Select(Condition + "='" + odr["GB"].ToString().Trim().Replace("'", "''") + "'"));
					if (i == 0)
					{
						AWCPFEMPERLoopHold = odr["GB"].ToString().Trim();
					}
					if (poopRows.Length == 0)
						continue;
					else if (dr == null || AWCPFEMPERLoopHold != odr["GB"].ToString().Trim() ||
						((itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") && dr[Condition2].ToString().Trim() != odr["GB2"].ToString().Trim()))
					{
						dr = dt2.NewRow();
						for (int j = 0; j < dt2.Columns.Count; j++)
						{
							// Skipping month columns at their expected positions keeps the
							// template row's monthly amounts out of the new row.
							if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
							{
								dr[j] = poopRows[0][j];
							}
						}
						dr[odr["AMOUNT"].ToString()] = odr["AWCPFEMPER"];
						dr["PAYCODE"] = "AWCPFEMPER";
						dr["PAYCODE_SORT"] = "AWCPFEMPER";
						dr["IDSORT"] = EmployeeCount;
						// The new row's total starts from this value and grows in the else branch
						// below.
						dr["TAMOUNT"] = decimal.Parse(odr["AWCPFEMPER"].ToString());
						dt2.Rows.Add(dr);
						AWCPFEMPERLoopHold = odr["GB"].ToString().Trim();
					}
					else
					{
						dr[odr["AMOUNT"].ToString()] = odr["AWCPFEMPER"];
						dr["TAMOUNT"] = decimal.Parse(dr["TAMOUNT"].ToString()) + decimal.Parse(odr["AWCPFEMPER"].ToString());
					}
				}
			}
		}
		#endregion

		#region Count Leave Taken
		/// <summary>
		/// Grouped sick-leave count. The optional sqlTempEmp is placed ahead of the query as a
		/// separate statement, and it is not passed on to the ungrouped overload.
		/// </summary>
		private void SickLeaveCountByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany, string sqlTempEmp = null)
		{
			if (!isGrpByCompany)
				SickLeaveCountByPeriod(DbConn, itmPayhis);
			else
			{
				string strSQL = string.Empty;
				// Null periods become empty strings. The code reads characters 0–3 as the year and
				// 4–5 as the month, so "202403" gives year 2024 and month 03; anything shorter
				// than six characters makes Substring throw ArgumentOutOfRangeException.
				string periodFrom = (itmPayhis.PeriodFrom ?? string.Empty).Replace("'", "''");
				string periodTo = (itmPayhis.PeriodTo ?? string.Empty).Replace("'", "''");
				// The CRLF keeps the caller's statement separate from the SELECT appended below.
				if (!string.IsNullOrEmpty(sqlTempEmp))
					strSQL += sqlTempEmp + "\r\n ";
				// The switch uses Printby untrimmed, so "Y " matches no case. An unknown code
				// leaves strSQL holding only the prefix, or nothing.
				switch (itmPayhis.Printby)
				{
					case "Y":
						// SQLForCount is a field that supplies the rest of derived table A after
						// its column list. Each approved SICK transaction in the month range of
						// PeriodFrom's year gets a label such as AMOUNT3 and takes its company
						// from the payroll history for the same employee and period. The WHERE on
						// A.COMPANY drops leave with no matching history row, and the outer query
						// sums days per company and month. ORDER BY AMOUNT sorts as text, so
						// AMOUNT10 comes before AMOUNT2.
						strSQL += "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.COMPANY GB," +
								 " LEAV_TRX.EMPCODE FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE, P_HTRX.PERIOD, P_HTRX.COMPANY " + SQLForCount +
								 ")A ON LEAV_TRX.EMPCODE=A.EMPCODE " +
								 " AND LEAV_TRX.PERIOD=A.PERIOD " +
								 "WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + periodFrom.Substring(4, 2) + "' AND '" + periodTo.Substring(4, 2) + "' " +
								 "AND YEAR(LEAV_TRX.[DATE]) = '" + periodFrom.Substring(0, 4) + "' " +
								 "AND LEAV_TRX.LEAVE_CODE='SICK' " +
								 "AND LEAV_TRX.APPROVED='Y' " +
								 "AND (A.COMPANY IS NOT NULL OR A.COMPANY <> '') " +
								 "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.COMPANY,LEAV_TRX.EMPCODE)X " +
								 "GROUP BY X.GB, X.AMOUNT " +
								 "ORDER BY GB, AMOUNT";
						break;

					case "D":
						// Same query keyed by department; the inner GROUP BY folds identical day,
						// date, department and employee rows into one before summing.
						strSQL += "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM " +
								 "(SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.DEPARTMENT GB FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE, P_HTRX.PERIOD, P_HTRX.DEPARTMENT " + SQLForCount +
								 ")A ON LEAV_TRX.EMPCODE=A.EMPCODE " +
								 "AND LEAV_TRX.PERIOD=A.PERIOD " +
								 "WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + periodFrom.Substring(4, 2) + "' AND '" + periodTo.Substring(4, 2) + "' " +
								 "AND YEAR(LEAV_TRX.[DATE]) = '" + periodFrom.Substring(0, 4) + "' " +
								 "AND LEAV_TRX.LEAVE_CODE='SICK' " +
								 "AND LEAV_TRX.APPROVED='Y' " +
								 "AND (A.DEPARTMENT IS NOT NULL OR A.DEPARTMENT <> '') " +
								 "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.DEPARTMENT,LEAV_TRX.EMPCODE)X " +
								 "GROUP BY X.GB, X.AMOUNT " +
								 "ORDER BY GB, AMOUNT";
						break;

					case "DD":
						// Employee-level key: GB is the employee code and GB2 the company, so one
						// employee appears once per company they were paid under.
						strSQL += "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB, X.GB2 " +
								 "FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, " +
								 "A.EMPCODE GB, A.COMPANY GB2 " +
								 "FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD " + SQLForCount +
								 ")A ON LEAV_TRX.EMPCODE=A.EMPCODE " +
								 "AND LEAV_TRX.PERIOD=A.PERIOD " +
								 "WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + periodFrom.Substring(4, 2) + "' AND '" + periodTo.Substring(4, 2) + "' " +
								 "AND YEAR(LEAV_TRX.[DATE]) = '" + periodFrom.Substring(0, 4) + "' " +
								 "AND LEAV_TRX.LEAVE_CODE='SICK' " +
								 "AND LEAV_TRX.APPROVED='Y' " +
								 "AND (A.EMPCODE IS NOT NULL OR A.EMPCODE <> '') " +
								 "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.EMPCODE, A.COMPANY)X " +
								 "GROUP BY X.GB, X.GB2, X.AMOUNT " +
								 "ORDER BY GB, GB2, AMOUNT";
						break;

					case "C":
						// Same query keyed by cost centre.
						strSQL += "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM " +
								 "(SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.COSTCENTER GB FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE, P_HTRX.PERIOD, P_HTRX.COSTCENTER " + SQLForCount +
								 ")A ON LEAV_TRX.EMPCODE=A.EMPCODE " +
								 "AND LEAV_TRX.PERIOD=A.PERIOD " +
								 "WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + periodFrom.Substring(4, 2) + "' AND '" + periodTo.Substring(4, 2) + "' " +
								 "AND YEAR(LEAV_TRX.[DATE]) = '" + periodFrom.Substring(0, 4) + "' " +
								 "AND LEAV_TRX.LEAVE_CODE='SICK' " +
								 "AND LEAV_TRX.APPROVED='Y' " +
								 "AND (A.COSTCENTER IS NOT NULL OR A.COSTCENTER <> '') " +
								 "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.COSTCENTER,LEAV_TRX.EMPCODE)X " +
								 "GROUP BY X.GB, X.AMOUNT " +
								 "ORDER BY GB, AMOUNT";
						break;

					case "CD":
						// Same text as the DD query: GB is the employee and GB2 the company.
						strSQL += "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB, X.GB2 " +
								 "FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, " +
								 "A.EMPCODE GB, A.COMPANY GB2 " +
								 "FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD " + SQLForCount +
								 ")A ON LEAV_TRX.EMPCODE=A.EMPCODE " +
								 "AND LEAV_TRX.PERIOD=A.PERIOD " +
								 "WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + periodFrom.Substring(4, 2) + "' AND '" + periodTo.Substring(4, 2) + "' " +
								 "AND YEAR(LEAV_TRX.[DATE]) = '" + periodFrom.Substring(0, 4) + "' " +
								 "AND LEAV_TRX.LEAVE_CODE='SICK' " +
								 "AND LEAV_TRX.APPROVED='Y' " +
								 "AND (A.EMPCODE IS NOT NULL OR A.EMPCODE <> '') " +
								 "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.EMPCODE, A.COMPANY)X " +
								 "GROUP BY X.GB, X.GB2, X.AMOUNT " +
								 "ORDER BY GB, GB2, AMOUNT";
						break;
					case "E":
						// Same text as DD and CD; results are ordered by employee, then company,
						// then month label.
						strSQL += "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB, X.GB2 FROM " +
									"(SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, " +
									"A.EMPCODE GB, A.COMPANY GB2 FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD " + SQLForCount +
									")A ON LEAV_TRX.EMPCODE=A.EMPCODE " +
									"AND LEAV_TRX.PERIOD=A.PERIOD " +
									"WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + periodFrom.Substring(4, 2) + "' AND '" + periodTo.Substring(4, 2) + "' " +
									"AND YEAR(LEAV_TRX.[DATE]) = '" + periodFrom.Substring(0, 4) + "' " +
									"AND LEAV_TRX.LEAVE_CODE='SICK' " +
									"AND LEAV_TRX.APPROVED='Y' " +
									"AND (A.EMPCODE IS NOT NULL OR A.EMPCODE <> '') " +
									"GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.EMPCODE, A.COMPANY)X " +
									"GROUP BY X.GB, X.GB2, X.AMOUNT " +
									"ORDER BY GB, GB2, AMOUNT";
						break;
				}
				// OpenTable fills dtSickLeaveCount through the ref; ErrMsg is only written when it
				// reports failure.
				if (!MultiCurrencyHelper.OpenTable(DbConn, strSQL, ref dtSickLeaveCount))
					ErrMsg = DbConn.ErrMsg;
			}
		}

		/// <summary>
		/// Grouped annual-leave count. It builds one batch that first stages approved ANNU leave in
		/// a table variable, then sums it per Printby grouping.
		/// </summary>
		private void AnnualLeaveCountByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany)
		{
			if (!isGrpByCompany)
				AnnualLeaveCountByPeriod(DbConn, itmPayhis);
			else
			{
				// This local hides the field of the same name, so the shared SQLForCount fragment
				// used by SickLeaveCountByPeriod plays no part here.
				string SQLForCount = string.Empty;
				// Unlike the sick-leave method, a null PeriodFrom or PeriodTo throws
				// NullReferenceException here, and the values are trimmed.
				string periodFrom = itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''");
				string periodTo = itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''");

				// Periods are compared as strings. The staging GROUP BY folds duplicate rows but
				// keeps separate AM_PM rows, so a morning and an afternoon half-day on one date
				// both count. The ORDER BY on the INSERT does not fix the order that later SELECTs
				// read @RESULTS in.
				SQLForCount = "DECLARE @RESULTS TABLE\r\n " +
					"(EMPCODE varchar(30), AMOUNT VARCHAR(100), LeaveTaken FLOAT,[DATE] DATE, PERIOD varchar(100),[AM_PM] char(2))\r\n " +
					"INSERT INTO @RESULTS\r\n " +
					"SELECT EMPCODE, 'AMOUNT' + CONVERT(VARCHAR(2), MONTH([DATE])) AS[AMOUNT],DAY,[DATE],\r\n " +
					"PERIOD,[AM_PM]\r\n " +
					"FROM LEAV_TRX WHERE PERIOD BETWEEN '" + periodFrom +
					"' AND '" + periodTo + "' AND LEAV_TRX.LEAVE_CODE='ANNU'\r\n " +
					"AND LEAV_TRX.APPROVED='Y' \r\n group by DAY, EMPCODE,PERIOD, [DATE],[AM_PM] ORDER BY PERIOD, AMOUNT, EMPCODE, [DATE]";
				// The switch uses Printby untrimmed; an unmatched code leaves a batch that only
				// fills @RESULTS and returns no rows.
				switch (itmPayhis.Printby)
				{
					case "Y":
						// For each distinct period, company, month label and employee, the
						// correlated subquery gives that employee's total for the whole period.
						// XQuery and UQUERY from the session's EPayrollToken are spliced in right
						// after the join condition, so a current HTTP context and that token must
						// exist. The outer GROUP BY includes PERIOD, so a company and month can
						// yield one row per period, and there is no ORDER BY.
						SQLForCount += "\r\n " +
						"SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COMPANY AS GB FROM(\r\n " +
						"SELECT DISTINCT(R.PERIOD), COMPANY, R.AMOUNT, R.EMPCODE,\r\n " +
						"(SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken\r\n " +
						"FROM @RESULTS R \r\n " +
						"LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE\r\n " +
						"LEFT JOIN P_HTRX PH  \r\n " +
						"ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE" + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).UQUERY + "\r\n " +
						"GROUP BY COMPANY, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken\r\n " +
						")X\r\n " +
						"WHERE X.PERIOD BETWEEN '" + periodFrom + "' AND '" + periodTo + "'\r\n " +
						"GROUP BY PERIOD,COMPANY,X.AMOUNT";
						break;

					case "D":
						// Same construction keyed by department, with the same session token text
						// appended to the P_HTRX join.
						SQLForCount = SQLForCount + "\r\n " +
						"SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,DEPARTMENT AS GB FROM(\r\n " +
						"SELECT DISTINCT(R.PERIOD), DEPARTMENT, R.AMOUNT, R.EMPCODE,\r\n " +
						"(SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken\r\n " +
						"FROM @RESULTS R  \r\n " +
						"LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE\r\n " +
						"LEFT JOIN P_HTRX PH\r\n " +
						"ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE" + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).UQUERY + "\r\n " +
						"GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X\r\n " +
						"WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + "'\r\n " +
						"GROUP BY PERIOD,AMOUNT,DEPARTMENT";
						break;

					case "C":
						// Same construction keyed by cost centre.
						SQLForCount = SQLForCount + "\r\n " +
						"SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COSTCENTER AS GB FROM(\r\n " +
						"SELECT DISTINCT(R.PERIOD), COSTCENTER, R.AMOUNT, R.EMPCODE,\r\n " +
						"(SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken\r\n " +
						"FROM @RESULTS R  \r\n " +
						"LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE\r\n " +
						"LEFT JOIN P_HTRX PH\r\n " +
						"ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE" + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).UQUERY + "\r\n " +
						"GROUP BY COSTCENTER, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X\r\n " +
						"WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + "'\r\n " +
						"GROUP BY PERIOD,AMOUNT,COSTCENTER";
						break;

					case "DD":
						// Employee-level variant: GB is the employee code and GB2 the company,
						// summed per period, month label, employee and company.
						SQLForCount = SQLForCount + "\r\n " +
						"SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(\r\n " +
						"SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, \r\n " +
						"(SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken\r\n " +
						"FROM @RESULTS R  \r\n " +
						"LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE\r\n " +
						"LEFT JOIN P_HTRX PH\r\n " +
						"ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE" + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).UQUERY + "\r\n " +
						"GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken\r\n " +
						")X\r\n " +
						"WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + "'\r\n " +
						"GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
						break;

					case "CD":
						// Same text as the DD variant.
						SQLForCount = SQLForCount + "\r\n " +
						"SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(\r\n " +
						"SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, \r\n " +
						"(SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken\r\n " +
						"FROM @RESULTS R  \r\n " +
						"LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE\r\n " +
						"LEFT JOIN P_HTRX PH\r\n " +
						"ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE" + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).UQUERY + "\r\n " +
						"GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken\r\n )X\r\n " +
						"WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + "'\r\n " +
						"GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
						break;
					case "E":
						// Same text as DD and CD; like the others, it has no ORDER BY, so row
						// order is left to the server.
						SQLForCount = SQLForCount + "\r\n " +
									"SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB, COMPANY AS GB2 FROM(\r\n " +
									"SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE, COMPANY, \r\n " +
									"(SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken\r\n " +
									"FROM @RESULTS R  \r\n " +
									"LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=R.EMPCODE\r\n " +
									"LEFT JOIN P_HTRX PH\r\n " +
									"ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE" + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery + ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).UQUERY + "\r\n " +
									"GROUP BY R.PERIOD, R.AMOUNT, R.EMPCODE, COMPANY, R.LeaveTaken\r\n " +
									")X\r\n " +
									"WHERE X.PERIOD BETWEEN  '" + periodFrom + "' AND '" + periodTo + "'\r\n " +
									"GROUP BY PERIOD, AMOUNT, EMPCODE, COMPANY";
						break;
				}
				// Loads the batch's final result into dtAnnualLeaveCount; on failure DbConn's
				// message is copied to ErrMsg.
				if (!MultiCurrencyHelper.OpenTable(DbConn, SQLForCount, ref dtAnnualLeaveCount))
					ErrMsg = DbConn.ErrMsg;
			}
		}
		#endregion
	}
}
