/*
 * Turns per-paycode payroll history rows into report tables and adds totals to them. In
 * company-grouped mode, each Fill method copies precomputed per-group monthly figures from a
 * class-level table into the matching paycode row of a report table and adds them to its TAMOUNT.
 * Otherwise it passes the work to its three-argument overload. GenerateTransposedTable turns
 * source rows that carry AMOUNT1..AMOUNT12 month columns into one row per key value per period,
 * with one column per paycode and optional YTD running sums. It uses GetColumnNameByPeriod to pick
 * month columns and GetEmpTrxDetail for per-period employee details. JoinTables, ComputeSubTotal
 * and ComputeGrandTotal then merge these tables and append subtotal and grand total rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Writes leave taken into the "Annual Leave" rows of dt2. Printby picks the dt2 key
        /// column: "Y" company, "D" department, "C" cost center, and "E", "DD" or "CD" employee
        /// number plus company. EmployeeCount is not read in the grouped branch.
        /// </summary>
        private void FillAnnualLeaveCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if(!isGrpByCompany)
            {
                FillAnnualLeaveCount(ref dt2, EmployeeCount, itmPayhis);
            }
            else
            {
                // Condition is a class field shared with the other Fill methods, so it is reset
                // here. Condition2 is only assigned for the employee groupings and is only read in
                // their filter.
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D" )
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C" )
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO" ;
                    Condition2 = "COMPANY";
                }

                    string c = string.Empty;
                    DataRow[] foundRows2 = null;
                    // Each dtAnnualLeaveCount row carries GB (group key), GB2 (company, used only
                    // for "E", "DD" and "CD"), AMOUNT (the name of the target month column) and LeaveTaken.
                    foreach (DataRow dr in dtAnnualLeaveCount.Rows)
                    {
                        // For employee groupings a dt2 row must match both the employee number in
                        // GB and the company in GB2. Single quotes are doubled because
                        // DataTable.Select treats them as string delimiters.
                        if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                            foundRows2 = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Annual Leave'");
                        else
                            foundRows2 = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Annual Leave'");
                        // A group with no Annual Leave line in dt2 is skipped, so its value is
                        // dropped.
                        if (foundRows2.Length == 0)
                            continue ;
                        // Only the first matching row is updated. For example, AMOUNT "AMOUNT3"
                        // with LeaveTaken 1.5 sets that month cell to 1.5 and turns a TAMOUNT of 2
                        // into 3.5. Both values must parse as decimal, and a DBNull renders as an
                        // empty string, which decimal.Parse rejects.
                        foundRows2[0][dr["AMOUNT"].ToString()] = dr["LeaveTaken"];
                        foundRows2[0]["TAMOUNT"] = decimal.Parse(foundRows2[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["LeaveTaken"].ToString());
                    }

            }
        }

        /// <summary>
        /// Same pattern for "Average Gross Wage" rows, taken from dtAverageGrossWage. Only Printby
        /// "E" adds the company to the match here.
        /// </summary>
        private void FillAverageGrossWage(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
            {
                FillAverageGrossWage(ref dt2, EmployeeCount, itmPayhis);
            }
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                    DataRow[] foundRows3 = null;
                    foreach (DataRow dr in dtAverageGrossWage.Rows)
                    {
                        if (itmPayhis.Printby.Trim() == "E")
                            foundRows3 = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Average Gross Wage'");
                        else
                            foundRows3 = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Average Gross Wage'");
                        if (foundRows3.Length == 0)
                            continue;
                        // TAMOUNT becomes the sum of the monthly averages written into this row.
                        foundRows3[0][dr["AMOUNT"].ToString()] = dr["AverageGrossWage"];
                        foundRows3[0]["TAMOUNT"] = decimal.Parse(foundRows3[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["AverageGrossWage"].ToString());
                    }

            }
        }

        /// <summary>
        /// Same pattern for "TOTAL OT" rows, taken from dtTotalOT, with the same Printby mapping as
        /// annual leave.
        /// </summary>
        private void FillTotalOT(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
            {
                FillTotalOT(ref dt2, EmployeeCount, itmPayhis);
            }
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }
                //Execute Actual OT
                    DataRow[] foundRows4 = null;
                    foreach (DataRow dr in dtTotalOT.Rows)
                    {
                        if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                            foundRows4 = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='TOTAL OT'");
                        else
                            foundRows4 = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='TOTAL OT'");
                        if (foundRows4.Length == 0)
                            continue;
                        // The month cell gets TOTALOT, and TAMOUNT adds it to the running total.
                        foundRows4[0][dr["AMOUNT"].ToString()] = dr["TOTALOT"];
                        foundRows4[0]["TAMOUNT"] = decimal.Parse(foundRows4[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["TOTALOT"].ToString());
                    }

            }
        }


        /// <summary>
        /// Builds columns in a fixed order: carried source columns, then one double column per
        /// paycode, then optional YTD columns, then PERIOD. It then adds one row for each period in
        /// the range and each distinct uniqueField value, filled from every source row that has
        /// that key.
        /// </summary>
        public DataTable GenerateTransposedTable(DataTable srcTable, string transposedTblName, string uniqueField, List<string> colNotRequired, string periodFrom, string periodTo, bool isYTDIncluded = false, DbConnect dbConn = null)
        {
            DataTable result = new DataTable();
            result.TableName = transposedTblName;

            //exclude all column not required
            foreach (DataColumn col in srcTable.Columns)
            {
                // Columns listed in colNotRequired never reach the output.
                if (colNotRequired.Contains(col.ColumnName)) continue;


				// PAYCODE values become column names, so the PAYCODE column itself is not carried.
				if (col.ColumnName == "PAYCODE")
                {
					continue;
				}

				// AMOUNT1..AMOUNT12 are dropped because their values are spread across period
				// rows. Any other column is added by name with the default string type.
				string monthlyColName = GetPeriodMonthyColumnName(col.ColumnName);
                if (string.IsNullOrEmpty(monthlyColName)) result.Columns.Add(col.ColumnName.ToString());

                
            }

            // Each period string is later mapped to a month column by GetColumnNameByPeriod, which
            // reads the last two of six characters as the month.
            List<string> lstPeriodsRange = ReportEngine.GetPeriods(periodFrom, periodTo);

            DataView viewPay = new DataView(srcTable);
            // Holds distinct paycode and sort pairs. The two-part primary key lets Rows.Contains
            // test whether a decoded column name is a real pair.
            DataTable paycodeTbl = viewPay.ToTable(true, "PAYCODE", "PAYCODE_SORT");
            paycodeTbl.PrimaryKey = new[] { paycodeTbl.Columns["PAYCODE"], paycodeTbl.Columns["PAYCODE_SORT"] };

            /*add one column per paycode*/
            foreach(DataRow dr in paycodeTbl.Rows)
                result.Columns.Add(dr["PAYCODE"].ToString().Trim() + "_(" + dr["PAYCODE_SORT"].ToString().Trim() + ")", typeof(double));

            // YTD columns follow all period paycode columns and reuse the same "_(" sort suffix
            // after a "YTD_" prefix.
            if (isYTDIncluded)
            {
                foreach (DataRow dr in paycodeTbl.Rows)
                    result.Columns.Add("YTD_" + dr["PAYCODE"].ToString().Trim() + "_(" + dr["PAYCODE_SORT"].ToString().Trim() + ")", typeof(double));
            }

            /*add period column*/
            result.Columns.Add("PERIOD");

			// Each distinct key value yields one output row per period.
			DataView viewEmp = new DataView(srcTable);
            DataTable empTbl = viewEmp.ToTable(true, uniqueField);
            DataTable empTblTrx = new DataTable();
            foreach (string period in lstPeriodsRange)
            {
                // Employee details are reloaded per period, so descriptive columns reflect that
                // period's P_HTRX records.
                if (uniqueField == "EMP_NO")
                    empTblTrx = GetEmpTrxDetail(dbConn, period);

                foreach (DataRow drEmp in empTbl.Rows)
                {
                    // A source row is one paycode line for this key. Looping over all of them
                    // fills each paycode column from its own line into the same newRow.
                    DataRow newRow = result.NewRow();
                    DataView view1 = new DataView(srcTable);
                    // Quotes are doubled so keys containing an apostrophe stay valid in RowFilter.
                    view1.RowFilter = uniqueField + " = '" + drEmp[uniqueField].ToString().Trim().Replace("'", "''") + "'";
                    DataTable distinctValues = view1.ToTable();
                    foreach (DataRow drsrc in distinctValues.Rows)
                    {
                        // For every output column, decide what this source row contributes: a YTD
                        // sum, a monthly amount, the period, a descriptive value, or a zero
                        // default.
                        foreach (DataColumn col in result.Columns)
                        {
                            /*get the ytd boolean result*/
                            bool isYTDCol = col.ColumnName.Substring(0, 4).ToUpper() == "YTD_" ? true : false;

                            /*get the col name so that we can retrieve the paycode and paycode_sort*/
                            string periodColName = (col.ColumnName.IndexOf("_(") >= 0 ? col.ColumnName.Substring(0, col.ColumnName.IndexOf("_(")) : "");
                            // For "YTD_BASIC_(001)", the prefix is stripped first, so the
                            // extracted paycode is "BASIC" just as for the monthly column.
                            if (col.ColumnName.Contains("YTD_"))
                            {
                                periodColName = col.ColumnName.Substring(4);
                                periodColName = (periodColName.IndexOf("_(") >= 0 ? periodColName.Substring(0, periodColName.IndexOf("_(")) : "");
                            }

                            /*get the truncated paycode sort from the column name*/
                            string paycodeSortCol = (col.ColumnName.IndexOf("_(") >= 0
                                            && col.ColumnName.LastIndexOf(")") >= 0
                                            && col.ColumnName.LastIndexOf(")") > col.ColumnName.IndexOf("_(")) ? col.ColumnName.Substring(col.ColumnName.IndexOf("_(") + 2, col.ColumnName.LastIndexOf(")") - col.ColumnName.IndexOf("_(") - 2) : "";
                            // Strips the same prefix so the sort code decodes to "001" for YTD
                            // columns as well.
                            if (col.ColumnName.Contains("YTD_"))
                            {
                                paycodeSortCol = col.ColumnName.Substring(4);
                                paycodeSortCol = (paycodeSortCol.IndexOf("_(") >= 0
                                            && paycodeSortCol.LastIndexOf(")") >= 0
                                            && paycodeSortCol.LastIndexOf(")") > paycodeSortCol.IndexOf("_(")) ? paycodeSortCol.Substring(paycodeSortCol.IndexOf("_(") + 2, paycodeSortCol.LastIndexOf(")") - paycodeSortCol.IndexOf("_(") - 2) : "";
                            }    


                            // True for paycode and YTD columns whose decoded pair is a real
                            // paycode. False for carried descriptive columns and PERIOD.
                            var PayCodeExist = paycodeTbl.Rows.Contains(new object[] { periodColName.Trim(), paycodeSortCol.Trim() });

                            // A YTD column takes its value only from the source row with the same
                            // paycode and sort.
                            if (isYTDCol && periodColName.Trim() == drsrc["PAYCODE"].ToString().Trim()
                                        && paycodeSortCol.Trim() == drsrc["PAYCODE_SORT"].ToString().Trim())
                            {
                                // The period's position in the range decides how many month
                                // columns are summed.
                                int ipos = lstPeriodsRange.FindIndex(x => x.Equals(period));
                                if (ipos > -1) {
                                    double doubleAcc = 0;
                                    string sPeriodCol = string.Empty;
                                    // Sums from the current period back to the first period of the
                                    // range. For example, with range 202401..202403 and current
                                    // period 202403, ipos is 2 and the sum is
                                    // AMOUNT3+AMOUNT2+AMOUNT1. DBNull counts as 0, and the sum
                                    // starts at periodFrom, not January.
                                    for (int i = ipos; i >= 0; i--) {
                                        sPeriodCol = GetColumnNameByPeriod(lstPeriodsRange[i]);
                                        doubleAcc += Convert.ToDouble(drsrc[sPeriodCol] is DBNull ? 0 : drsrc[sPeriodCol]);
                                    }
                                    // An earlier value is replaced only when the cell is empty or
                                    // "0", or when the new sum is nonzero. So a later zero sum
                                    // cannot wipe an earlier figure.
                                    if (newRow[col.ColumnName.Trim()].ToString().Trim() == "" || newRow[col.ColumnName.Trim()].ToString().Trim() == "0") {
                                        newRow[col.ColumnName.Trim()] = doubleAcc;
                                    } else if (doubleAcc != 0) {
                                        newRow[col.ColumnName.Trim()] = doubleAcc;
                                    }
                                }
                            }						
                            else if (periodColName.Trim() == drsrc["PAYCODE"].ToString().Trim()
                                        && paycodeSortCol.Trim() == drsrc["PAYCODE_SORT"].ToString().Trim()) {

                                            // Copies this period's AMOUNTn value only into an
                                            // empty or zero cell, so the first nonzero match wins.
                                            if (newRow[col.ColumnName.Trim()].ToString().Trim() == "" || newRow[col.ColumnName.Trim()].ToString().Trim() == "0") {
                                                string colName = GetColumnNameByPeriod(period);
                                                newRow[col.ColumnName.Trim()] = drsrc[colName];
                                            }						
                            }
                            else if (col.ColumnName.Trim() == "PERIOD")
                                newRow[col.ColumnName.Trim()] = period;
                            else if (!PayCodeExist && string.IsNullOrEmpty(newRow[col.ColumnName.Trim()].ToString().Trim()))
							{
								// For EMP_NO keys, descriptive columns prefer the employee's
								// P_HTRX details for this period. They fall back to the source row
								// when there are none, and are only filled while still empty.
								if (uniqueField == "EMP_NO" &&  (empTblTrx != null && empTblTrx.Rows.Count > 0)) {
									DataView viewEmpTrx = new DataView(empTblTrx);
									viewEmpTrx.RowFilter = uniqueField + " = '" + drEmp[uniqueField].ToString().Trim().Replace("'", "''") + "'";
									DataTable distinctValuesTrx = viewEmpTrx.ToTable();

									// Uses the first detail row for the employee when the detail
									// query returns a column of the same name.
									if (distinctValuesTrx != null && distinctValuesTrx.Rows.Count > 0 && distinctValuesTrx.Columns.Contains(col.ColumnName.Trim()))
										newRow[col.ColumnName.Trim()] = distinctValuesTrx.Rows[0][col.ColumnName.Trim()];
									else
										newRow[col.ColumnName.Trim()] = drsrc[col.ColumnName.Trim()];
								}
								else
									newRow[col.ColumnName.Trim()] = drsrc[col.ColumnName.Trim()];
							
							}
							else if (PayCodeExist && col.DataType == typeof(double)) {

                                // Paycode cells that no source line filled are set to 0 here, so
                                // absent paycodes show zero rather than blank.
                                if (newRow[col.ColumnName.Trim()] is DBNull || (double)newRow[col.ColumnName.Trim()] == 0)	
                                    newRow[col.ColumnName.Trim()] = 0;
                                           
                                           
                            }
                        }
                    }
                    // The row is added even when no source line matched, keeping one row per key
                    // per period.
                    result.Rows.Add(newRow);
                }

            }
            return result;
        }

        /// <summary>
        /// Reads employee organisational details. Codes are resolved to descriptions through CODE
        /// rows of categories DEP, COM, CST, CAT and OCU. Inner joins drop any record whose code
        /// has no CODE entry. An empty period adds no period filter to the join.
        /// </summary>
        public DataTable GetEmpTrxDetail(DbConnect DbConn, string period = null)
        {
            string sqlselect = string.Empty;
            sqlselect = @"SELECT DISTINCT RTRIM(P_HTRX.EMPCODE) AS EMP_NO,
				RTRIM(P_HTRX.DEPARTMENT)AS DEPARTMENT, RTRIM(P_HTRX.DEPARTMENT) AS DEPARTMENTCODE, RTRIM(DEPCODE.[DESC]) AS[DEPARTMENT DESC], RTRIM(DEPCODE.[DESC]) AS[DEPARTMENTDESC], 
				RTRIM(P_HTRX.COMPANY) AS COMPANYCODE, RTRIM(COMCODE.[DESC]) AS[COMPANYNAME], RTRIM(COMCODE.[DESC]) AS[COMPANYDESC],
				RTRIM(P_HTRX.COSTCENTER) AS COSTCENTER,  RTRIM(P_HTRX.COSTCENTER) AS COSTCENTERCODE, RTRIM(CSTCODE.[DESC]) AS[COSTCENTER DESC], RTRIM(CSTCODE.[DESC]) AS[COSTCENTERDESC], RTRIM(CSTCODE.[DESC]) AS[COSTCENTER DESC], RTRIM(CSTCODE.[DESC]) AS[COSTCENTERDESC],
				RTRIM(P_HTRX.CATEGORY) AS CATEGORY_CODE, RTRIM(CATCODE.[DESC]) AS[CATEGORY_DESCRIPTION], RTRIM(EMPLOYEE.OCCUPATION_CODE) AS OCCUPATION_CODE, RTRIM(OCCUCODE.[DESC]) AS[OCCUPATION_DESCRIPTION]
				FROM EMPLOYEE  INNER JOIN P_HTRX on EMPLOYEE.EMP_NO = P_HTRX.EMPCODE " + (!string.IsNullOrEmpty(period) ? " AND P_HTRX.PERIOD IN ('" + period.Replace("'", "''") + "')" : "") +
				@"INNER JOIN CODE DEPCODE on P_HTRX.DEPARTMENT = DEPCODE.CODE AND DEPCODE.CATEGORY = 'DEP'
				INNER JOIN CODE COMCODE on P_HTRX.COMPANY = COMCODE.CODE and COMCODE.CATEGORY = 'COM'				
				INNER JOIN CODE CSTCODE on P_HTRX.COSTCENTER = CSTCODE.CODE and CSTCODE.CATEGORY = 'CST'
				INNER JOIN CODE CATCODE on P_HTRX.CATEGORY = CATCODE.CODE and CATCODE.CATEGORY = 'CAT'
				INNER JOIN CODE OCCUCODE on EMPLOYEE.OCCUPATION_CODE = OCCUCODE.CODE and OCCUCODE.CATEGORY = 'OCU' ";
			DataTable dt = new DataTable();
			// FillTable reports failure through ErrMsg, so a non-empty message is raised as an
			// exception instead of returning a partial table.
			DbConn.FillTable(sqlselect, false, ref dt);
			if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
			{
				throw new Exception(DbConn.ErrMsg.Trim());
			}
			return dt;
		}

		/// <summary>
		/// Maps AMOUNT1..AMOUNT12, trimmed and case-insensitive, to "01".."12" and anything else to
		/// empty. GenerateTransposedTable uses it only to tell month columns from others.
		/// </summary>
		public string GetPeriodMonthyColumnName(string colName)
        {
            switch (colName.Trim().ToUpper())
            {
                case "AMOUNT1":
                    return "01";
                case "AMOUNT2":
                    return "02";
                case "AMOUNT3":
                    return "03";
                case "AMOUNT4":
                    return "04";
                case "AMOUNT5":
                    return "05";
                case "AMOUNT6":
                    return "06";
                case "AMOUNT7":
                    return "07";
                case "AMOUNT8":
                    return "08";
                case "AMOUNT9":
                    return "09";
                case "AMOUNT10":
                    return "10";
                case "AMOUNT11":
                    return "11";
                case "AMOUNT12":
                    return "12";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Inverse mapping: "202403" gives "AMOUNT3". Periods that are not six characters or have
        /// an unknown month give an empty string, and callers index a row with that result.
        /// </summary>
        public string GetColumnNameByPeriod(string period)
        {
            if (string.IsNullOrEmpty(period)) return string.Empty;
            if (period.Length != 6) return string.Empty;
            string strMonth = period.Substring(4).Trim();
            switch (strMonth)
            {
                case "01":
                    return "AMOUNT1";
                case "02":
                    return "AMOUNT2";
                case "03":
                    return "AMOUNT3";
                case "04":
                    return "AMOUNT4";
                case "05":
                    return "AMOUNT5";
                case "06":
                    return "AMOUNT6";
                case "07":
                    return "AMOUNT7";
                case "08":
                    return "AMOUNT8";
                case "09":
                    return "AMOUNT9";
                case "10":
                    return "AMOUNT10";
                case "11":
                    return "AMOUNT11";
                case "12":
                    return "AMOUNT12";
                default:
                    return string.Empty;
            }

        }

        /// <summary>
        /// Only tables[0] and tables[1] are joined; later tables are not read. A single table is
        /// returned as the same instance with no renaming or column removal.
        /// </summary>
        public DataTable JoinTables(IList<DataTable> tables, string primaryKeyColumn, List<string> colNotRequired, string outTableName)
        {
            if (!tables.Any()) throw new ArgumentException("Tables must not be empty", "tables");
            if (primaryKeyColumn != null)
            {
                foreach (DataTable t in tables)
                    if (!t.Columns.Contains(primaryKeyColumn))
                        throw new ArgumentException("All tables must have the specified primarykey column " + primaryKeyColumn, "primaryKeyColumn");
            }

            if (tables.Count == 1)
                return tables[0];
            // Clone copies only the schema of the first table, in column order.
            DataTable table = tables[0].Clone(); // first add all columns
            table.TableName = outTableName;
            // then add the columns of the second table
            List<DataColumn> dupCol = tables[1].Columns.OfType<DataColumn>()
                .Select(dc => new DataColumn(dc.ColumnName, dc.DataType, dc.Expression, dc.ColumnMapping)).ToList();
            List<DataColumn> lstBackupColumns = new List<DataColumn>();
            if (dupCol != null && dupCol.Count > 0)
            {
                foreach (DataColumn column in dupCol)
                {
                    bool isFoundInTemplateTable = false;
                    foreach (DataColumn colTemplate in table.Columns)
                    {
                        if (colTemplate.ColumnName == column.ColumnName)
                        {
                            isFoundInTemplateTable = true;
                            break;
                        }
                    }
                    if (!isFoundInTemplateTable)
                        table.Columns.Add(column);
                    else //found dup column so backup it
                    {
                        // A name clash is kept under a "_TBD" suffix so that the concatenated
                        // value arrays line up by position. These columns are removed after the
                        // join, so the first table's value survives. For example, EMP_NO from the
                        // second table becomes EMP_NO_TBD and is then dropped.
                        column.ColumnName = column.ColumnName + "_TBD";
                        table.Columns.Add(column);
                        lstBackupColumns.Add(column);
                    }                    
                }
            }


            // Inner join on the key read as a string. Rows with no partner are dropped, and a key
            // repeated in both tables gives one row per pair.
            var joined = from row1 in tables[0].AsEnumerable()
                         join row2 in tables[1].AsEnumerable()
                         on row1.Field<string>(primaryKeyColumn) equals row2.Field<string>(primaryKeyColumn)
                         select row1.ItemArray.Concat(row2.ItemArray).ToArray();
            foreach (object[] fields in joined)
                table.Rows.Add(fields);
            /*remove extra column we added in the process*/
            if (lstBackupColumns != null && lstBackupColumns.Count > 0)
            {
                foreach (DataColumn col in lstBackupColumns)
                    table.Columns.Remove(col);
            }

            // Unwanted columns are removed last; names that are not present are ignored.
            if (colNotRequired != null && colNotRequired.Count > 0)
            {
                foreach (string strCol in colNotRequired)
                    if (table.Columns.Contains(strCol)) table.Columns.Remove(strCol);
            }

            return table;
        }


        /// <summary>
        /// Rebuilds dtResult group by group in lstCode order. Department is used for "DD" and
        /// COSTCENTER for "CD". Each group's rows are followed, per period, by a subtotal row and
        /// an empty separator row. CopyToDataTable throws when a code matches no rows.
        /// </summary>
        public void ComputeSubTotal(ref DataTable dtResult, PayhisProfileItem itemPayhis, DataTable dtPeriods, List<string> lstCode)
        {
            DataTable dtClone = new DataTable();
            // The copy is taken before Clear, since Clear empties dtResult itself.
            DataTable dtResultClone = dtResult.Copy();
            dtResult.Clear();
            foreach (string code in lstCode)
            {
                if (itemPayhis.Printby.Trim() == "DD")
                    dtClone = dtResultClone.Select("Department='" + code.Replace("'", "''") + "'").CopyToDataTable();
                else if (itemPayhis.Printby.Trim() == "CD")
                    dtClone = dtResultClone.Select("COSTCENTER='" + code.Replace("'", "''") + "'").CopyToDataTable();
                foreach (DataRow dr in dtPeriods.Rows)
                {
                    // iOrd tracks the column index so the label can be placed beside the first
                    // numeric column.
                    int iOrd = 0;
                    bool isPrinted = false;
                    DataRow drSubTot = dtClone.NewRow();
                    DataRow drSubTotLine = dtClone.NewRow();
                    string period = dr["PERIOD"].ToString();

                    double dblSubTot = 0;
                    decimal mAmount = 0;
                    foreach (DataColumn col in dtClone.Columns)
                    {
                        if (col.DataType == typeof(double) || col.DataType == typeof(int) || col.DataType == typeof(decimal))
                        {
                            // Sum over this period's rows. An empty result means no values, so the
                            // cell becomes 0.
                            object total = dtClone.Compute("Sum([" + col.ColumnName + "])", " PERIOD = '" + period + "'");
                            if (!string.IsNullOrEmpty(total.ToString()))
                            {
                                if (col.DataType == typeof(double))
                                {
                                    drSubTot[col.ColumnName] = Convert.ToDouble(total);
                                    // dblSubTot and mAmount only decide whether the subtotal is
                                    // emitted; int columns are summed but not counted here.
                                    dblSubTot = dblSubTot + Convert.ToDouble(total); 
                                }
                                else if (col.DataType == typeof(int))
                                    drSubTot[col.ColumnName] = Convert.ToInt32(total);
                                else if (col.DataType == typeof(decimal))
                                {
                                    drSubTot[col.ColumnName] = Convert.ToDecimal(total);
                                    mAmount = mAmount + Convert.ToDecimal(total);
                                }
                                                
                            }
                            else
                                drSubTot[col.ColumnName] = 0;
                            if (!isPrinted)
                            {
                                isPrinted = true;
                                // The label goes in the column just before the first numeric one.
                                // For example, with columns EMP_NO, NAME, BASIC_(001), NAME gets
                                // "SUB TOTAL(D01):".
                                drSubTot[iOrd - 1] = "SUB TOTAL(" + code + "):";
                            }
                        }
                        else if (col.ColumnName == "PERIOD")
                        {
                            drSubTot[col.ColumnName] = period;
                            drSubTotLine[col.ColumnName] = period;
                        }
                        else
                        {
                            drSubTot[col.ColumnName] = string.Empty;
                            drSubTotLine[col.ColumnName] = string.Empty;
                        }
                        iOrd++;
                    }
                    // A period whose double and decimal totals are all zero or negative gets no
                    // subtotal or separator row.
                    if (dblSubTot > 0 || mAmount > 0) {
                        dtClone.Rows.Add(drSubTot);
                        dtClone.Rows.Add(drSubTotLine);
                    }
                }
                // Merge appends the group's rows and subtotals to dtResult, which shares the same
                // schema.
                dtResult.Merge(dtClone);
            }
        }

        /// <summary>
        /// Appends one grand total row per period to dtResult. For "DD" and "CD", rows with empty
        /// EMP_NO, such as ComputeSubTotal's subtotal and separator rows, are left out of the
        /// working copy so they are not summed twice.
        /// </summary>
        public void ComputeGrandTotal(ref DataTable dtResult, DataTable dtPeriods, PayhisProfileItem itemPayhis)
        {
            DataTable dtClone = new DataTable();
            dtClone = dtResult.Copy();
            if (itemPayhis.Printby.Trim() == "DD" || itemPayhis.Printby.Trim() == "CD")
            {
                // ToList takes a snapshot so rows can be removed without breaking the enumeration.
                foreach (DataRow dr in dtClone.AsEnumerable().ToList()) {
                    if (dr["EMP_NO"].ToString() == string.Empty)
                        dtClone.Rows.Remove(dr);
                }
            }
            foreach (DataRow dr in dtPeriods.Rows)
            {
                int iOrd = 0;
                bool isPrinted = false;
                DataRow drGrandTot = dtResult.NewRow();
                
                string period = dr["PERIOD"].ToString();

                foreach (DataColumn col in dtClone.Columns)
                {
                    if (col.DataType == typeof(double) || col.DataType == typeof(int) || col.DataType == typeof(decimal))
                    {
                        string oColName = col.ColumnName;
                        // Compute's bracketed column reference cannot hold "[" or "]". Such names
                        // are renamed briefly, for example "OT[1.5]" to "OT-1.5-", and restored so
                        // drGrandTot can be indexed by the original name.
                        if (col.ColumnName.Contains("["))
                            col.ColumnName = col.ColumnName.Replace("[", "-").Replace("]", "-");
                        object total = dtClone.Compute("Sum([" + col.ColumnName + "])", "PERIOD = '" + period + "'");
                        if (oColName != col.ColumnName) col.ColumnName = oColName;

                            if (!string.IsNullOrEmpty(total.ToString()))
                        {
                            if (col.DataType == typeof(double))
                                drGrandTot[col.ColumnName] = Convert.ToDouble(total);
                            else if (col.DataType == typeof(int))
                                drGrandTot[col.ColumnName] = Convert.ToInt32(total);
                            else if (col.DataType == typeof(decimal))
                                drGrandTot[col.ColumnName] = Convert.ToDecimal(total);
                        }
                        else
                            drGrandTot[col.ColumnName] = 0;
                        // The label is placed the same way as the subtotal label, in the column
                        // before the first numeric column.
                        if (!isPrinted)
                        {
                            isPrinted = true;
                            drGrandTot[iOrd - 1] = "GRAND TOTAL:";
                        }
                    }
                    else if(col.ColumnName == "PERIOD")
                        drGrandTot[col.ColumnName] = period;
                    else
                        drGrandTot[col.ColumnName] = string.Empty;
                    iOrd++;
                }
                // Unlike subtotals, a grand total row is added for every period, even when all
                // sums are zero.
                dtResult.Rows.Add(drGrandTot);
            }

        }
    }
}
