using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        public void UpdateRecordForDetailedPayrollReport(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn, bool isGrpByCompany)
        {
            // Both branches do the same update. The flag only chooses which overload runs.
            if (!isGrpByCompany)
                UpdateRecordForDetailedPayrollReport(itmPayhisProfile, dts, iColumn);
            else
            {
                string sColumnName = "AMOUNT" + iColumn.ToString();
                string sPaycodeSortChar = string.Empty;
                sPaycodeSortChar = itmPayhisProfile.PAYCODE_SORT.Trim();
                // Rows.Find needs a primary key of exactly two columns, in this order: employee
                // number, then PAYCODE_SORT. Without it Find throws.
                DataRow dr = dts.Rows.Find(new string[] { itmPayhisProfile.EmpNo, sPaycodeSortChar });

                if (dr != null)
                {
                    // A blank cell counts as 0. Otherwise the stored text must parse as a double
                    // under the current culture.
                    double totalAmt = dr[sColumnName].ToString().Trim() == "" ? 0 : double.Parse(dr[sColumnName].ToString().Trim());
                    // Repeated items for the same employee and PAYCODE_SORT add into one AMOUNTn
                    // cell. TRANSTYPE and INTSORT keep the last item's values.
                    dr[sColumnName] = totalAmt + itmPayhisProfile.Amount;
                    dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
                    dr["INTSORT"] = itmPayhisProfile.INTSORT;
                }
                else
                    InsertPaymentTableForDetailedPayrollReport(itmPayhisProfile, dts, iColumn);
            }
        }

        public void UpdateRecordForDetailedPayrollReport(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn)
        {
            string sColumnName = "AMOUNT" + iColumn.ToString();
            string sPaycodeSortChar = string.Empty;
            sPaycodeSortChar = itmPayhisProfile.PAYCODE_SORT.Trim();
            // Same lookup as the grouped branch. The table needs the two-column key (employee
            // number, PAYCODE_SORT).
            DataRow dr = dts.Rows.Find(new string[] { itmPayhisProfile.EmpNo, sPaycodeSortChar });

            if (dr != null)
            {
                double totalAmt = dr[sColumnName].ToString().Trim() == "" ? 0 : double.Parse(dr[sColumnName].ToString().Trim());
                dr[sColumnName] = totalAmt + itmPayhisProfile.Amount;
                dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
                dr["INTSORT"] = itmPayhisProfile.INTSORT;
            }
            else
                InsertPaymentTableForDetailedPayrollReport(itmPayhisProfile, dts, iColumn);
        }

        public void InsertPaymentTableForDetailedPayrollReport(PayhisProfileItem itmPayhisProfile, DataTable dts, int iColumn)
        {
            string sColumnName = "AMOUNT" + iColumn.ToString();

            DataRow dr = dts.NewRow();

            dr["EMP_NO"] = itmPayhisProfile.EmpNo;

            // On PAYTABLE2 these count-type items get a " (Frequency)" suffix. That makes a
            // paycode name different from the amount version, so each becomes its own column after
            // transposing.
            if (dts.TableName == "PAYTABLE2" && (itmPayhisProfile.Transtype == "ABSENT"
                || itmPayhisProfile.Transtype == "NPL_DAY"
                || itmPayhisProfile.Transtype == "NPL_HOUR"
                || itmPayhisProfile.Transtype == "OVERTIME"
                || itmPayhisProfile.Transtype == "RESTDAY"
                || itmPayhisProfile.Transtype == "SHIFT"
                || itmPayhisProfile.Paycode.ToUpper() == "0.5D DAY"
                || itmPayhisProfile.Paycode.ToUpper() == "0.5LDAY#"
                || itmPayhisProfile.Paycode.ToUpper() == "1.0LDAY#"
                || itmPayhisProfile.Paycode.ToUpper() == "1.0D DAY"
                || itmPayhisProfile.Paycode.ToUpper() == "2.0D DAY"
                || itmPayhisProfile.Paycode.ToUpper() == "2.0LDAY#"
                || itmPayhisProfile.Paycode.ToUpper() == "1.5D DAY"
                || itmPayhisProfile.Paycode.ToUpper() == "1.5LDAY#"))
            {
                dr["PAYCODE"] = itmPayhisProfile.Paycode + " (Frequency)";
            }
            else
                dr["PAYCODE"] = itmPayhisProfile.Paycode;

            // TAX and CPF are only filled for PAYTABLE. Other tables leave them at their defaults.
            if (dts.TableName == "PAYTABLE")
            {
                if (itmPayhisProfile.Transtype == "OVERTIME" || itmPayhisProfile.Transtype == "WAGES" || itmPayhisProfile.Transtype == "NPL_DAY" || itmPayhisProfile.Transtype == "NPL_HOUR" || itmPayhisProfile.Transtype == "ABSENT" || (itmPayhisProfile.Paycode == "NIGHT SHIFT" && itmPayhisProfile.Transtype == "SHIFT"))
                {
                    dr["TAX"] = itmPayhisProfile.Tax2;
                }
                else
                {
                    dr["TAX"] = itmPayhisProfile.Tax;
                }
                if (EPayrollSession.Country != "INDONESIA"  && (itmPayhisProfile.Paycode == "BASIC SALARY" || itmPayhisProfile.Paycode == "NPL DAY-N" || itmPayhisProfile.Paycode == "NPL DAY-C" || itmPayhisProfile.Paycode == "NPL HR-C" || itmPayhisProfile.Paycode == "ABSENT-C" || itmPayhisProfile.Paycode == "ABSENT-N" || itmPayhisProfile.Paycode == "NIGHT SHIFT"))
                    dr["CPF"] = itmPayhisProfile.CPF2;
                else
                    dr["CPF"] = itmPayhisProfile.CPF;

                // This runs after the CPF choice above and overrides it. Keep this order, or the
                // Singapore IsPPARA_LV case would get CPF2.
                if (EPayrollSession.Country == "SINGAPORE" && itmPayhisProfile.IsPPARA_LV && (itmPayhisProfile.Transtype == "ABSENT" || itmPayhisProfile.Transtype == "NPL_DAY" || itmPayhisProfile.Transtype == "NPL_HOUR"))
                    dr["CPF"] = itmPayhisProfile.CPF;
            }

            // Only the AMOUNTn column for this iColumn is set. Other amount columns stay unset on
            // a new row.
            dr[sColumnName] = itmPayhisProfile.Amount;
            dr["IDSORT"] = itmPayhisProfile.Sort;
            dr["TRANSTYPE"] = itmPayhisProfile.Transtype;
            dr["PAYCODE_SORT"] = itmPayhisProfile.PAYCODE_SORT;
            dr["INTSORT"] = itmPayhisProfile.INTSORT;

            dts.Rows.Add(dr);
        }

        /// <summary>
        /// Builds one row per distinct uniqueField value per period. It adds one double column per
        /// distinct PAYCODE, plus PERIOD. Columns that GetPeriodMonthyColumnName maps to a name,
        /// and any in colNotRequired, are dropped.
        /// </summary>
        public DataTable GenerateTransposedTableForDetailedPayrollReport(DataTable srcTable, string transposedTblName, string uniqueField, List<string> colNotRequired,
                                                                           string periodFrom, string periodTo, bool isYTDIncluded = false, DbConnect dbConn = null)
        {
            DataTable dtTransposedRecord = new DataTable();
            dtTransposedRecord.TableName = transposedTblName;

            List<string> a_periods = ReportEngine.GetPeriods(periodFrom, periodTo);

            foreach (DataColumn col in srcTable.Columns)
            {
                if (colNotRequired.Contains(col.ColumnName)) continue;
                if (col.ColumnName == "PAYCODE") continue;

                string genColName = GetPeriodMonthyColumnName(col.ColumnName);
                if (string.IsNullOrEmpty(genColName))
                    dtTransposedRecord.Columns.Add(col.ColumnName.ToString());
            }

            DataView dv = new DataView(srcTable);
            DataTable dtTotalPaycode = dv.ToTable(true, new string[] { "PAYCODE", "PAYCODE_SORT" });

            // The key on PAYCODE lets Rows.Contains tell paycode columns apart from descriptive
            // columns below.
            dtTotalPaycode.PrimaryKey = new DataColumn[] { dtTotalPaycode.Columns["PAYCODE"] };

            foreach (DataRow row in dtTotalPaycode.Rows)
                dtTransposedRecord.Columns.Add(row["PAYCODE"].ToString().Trim(), typeof(double));

            //Generate PERIOD record
            dtTransposedRecord.Columns.Add("PERIOD");

            DataView dv1 = new DataView(srcTable);
            DataTable dtRecords = dv1.ToTable(true, new string[] { uniqueField });

            DataTable dtTrxDetailEmp = new DataTable();

            // Saved employee details are reloaded for each period, and only when grouping by
            // EMP_NO.
            foreach (string p in a_periods)
            {
                if (uniqueField == "EMP_NO")
                    dtTrxDetailEmp = GetEmpTrxDetail(dbConn, p);

                foreach (DataRow row in dtRecords.Rows)
                {
                    DataRow dr = dtTransposedRecord.NewRow();

                    DataView dv2 = new DataView(srcTable);
                    // Single quotes are doubled so a value containing an apostrophe still parses
                    // as a RowFilter literal.
                    dv2.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                    DataTable dtResult = dv2.ToTable();

                    foreach (DataRow rw in dtResult.Rows)
                    {
                        foreach (DataColumn column in dtTransposedRecord.Columns)
                        {
                            string colName = column.ColumnName;
                            bool containCol = dtTotalPaycode.Rows.Contains(colName.Trim());

                            if (colName.Trim() == rw["PAYCODE"].ToString().Trim())
                            {
                                // Only the first non-zero AMOUNT1 for a paycode is kept. Later
                                // source rows with the same paycode do not add to it.
                                if (dr[column.ColumnName.Trim()].ToString().Trim() == "" ||
                                    dr[column.ColumnName.Trim()].ToString().Trim() == "0")
                                {
                                    string field = "AMOUNT1";
                                    dr[column.ColumnName.Trim()] = rw[field];
                                }
                            }
                            else if (column.ColumnName.Trim() == "PERIOD")
                                dr[column.ColumnName.Trim()] = p;
                            else if (!containCol && string.IsNullOrEmpty(dr[column.ColumnName.Trim()].ToString().Trim()))
                            {

                                // Descriptive columns prefer the saved per-period employee
                                // details. They fall back to the source row when none exist. A
                                // column is only filled while it is still empty.
                                if (uniqueField == "EMP_NO" && dtTrxDetailEmp != null && dtTrxDetailEmp.Rows.Count > 0)
                                {
                                    DataView dv0 = new DataView(dtTrxDetailEmp);
                                    dv0.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                                    DataTable dtSavedEmpResult = dv0.ToTable();
                                    if (dtSavedEmpResult != null && dtSavedEmpResult.Rows.Count > 0)
                                        dr[column.ColumnName.Trim()] = dtSavedEmpResult.Rows[0][column.ColumnName.Trim()];
                                    else
                                        dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                                }
                                else
                                    dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                            }
                            else if (containCol && column.DataType == typeof(double) && (dr[column.ColumnName.Trim()] is DBNull || (double)dr[column.ColumnName.Trim()] == 0))
                                dr[column.ColumnName.Trim()] = 0;
                        }
                    }
                    dtTransposedRecord.Rows.Add(dr);
                }
            }

            return dtTransposedRecord;
        }
        /// <summary>
        /// Same transposing as above, but with one column per distinct COST_CENTRE holding
        /// D_PERCENT. Only EMP_NO is carried from the source columns, and there is one row per
        /// record, not per period.
        /// </summary>
        public DataTable GenerateTransposedTableForDetailedPayrollReportStaffAllocationPercent(DataTable srcTable, string transposedTblName, string uniqueField, List<string> colNotRequired,
                                                                           string periodFrom, string periodTo, bool isYTDIncluded = false, DbConnect dbConn = null)
        {
            DataTable dtTransposedRecord = new DataTable();
            dtTransposedRecord.TableName = transposedTblName;

            foreach (DataColumn col in srcTable.Columns)
            {
                if (colNotRequired.Contains(col.ColumnName)) continue;
                if (col.ColumnName == "COST_CENTRE") continue;

                if (col.ColumnName == "EMP_NO")
                    dtTransposedRecord.Columns.Add(col.ColumnName.ToString());
            }

            DataView dv = new DataView(srcTable);
            DataTable dtTotalPaycode = dv.ToTable(true, new string[] { "COST_CENTRE" });

            dtTotalPaycode.PrimaryKey = new DataColumn[] { dtTotalPaycode.Columns["COST_CENTRE"] };

            foreach (DataRow row in dtTotalPaycode.Rows)
                dtTransposedRecord.Columns.Add(row["COST_CENTRE"].ToString().Trim(), typeof(double));

            DataView dv1 = new DataView(srcTable);
            DataTable dtRecords = dv1.ToTable(true, new string[] { uniqueField });

            DataTable dtTrxDetailEmp = new DataTable();

            // Saved details are read for periodFrom only; periodTo is not used here.
            if (uniqueField == "EMP_NO")
                dtTrxDetailEmp = GetEmpTrxDetail(dbConn, periodFrom);

            foreach (DataRow row in dtRecords.Rows)
            {
                DataRow dr = dtTransposedRecord.NewRow();

                DataView dv2 = new DataView(srcTable);
                dv2.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                DataTable dtResult = dv2.ToTable();

                foreach (DataRow rw in dtResult.Rows)
                {
                    foreach (DataColumn column in dtTransposedRecord.Columns)
                    {
                        string colName = column.ColumnName;
                        bool containCol = dtTotalPaycode.Rows.Contains(colName.Trim());

                        if (colName.Trim() == rw["COST_CENTRE"].ToString().Trim())
                        {
                            if (dr[column.ColumnName.Trim()].ToString().Trim() == "" ||
                                dr[column.ColumnName.Trim()].ToString().Trim() == "0")
                            {
                                string field = "D_PERCENT";
                                dr[column.ColumnName.Trim()] = rw[field];
                            }
                        }
                        else if (!containCol && string.IsNullOrEmpty(dr[column.ColumnName.Trim()].ToString().Trim()))
                        {

                            if (uniqueField == "EMP_NO" && dtTrxDetailEmp != null && dtTrxDetailEmp.Rows.Count > 0)
                            {
                                DataView dv0 = new DataView(dtTrxDetailEmp);
                                dv0.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                                DataTable dtSavedEmpResult = dv0.ToTable();
                                if (dtSavedEmpResult != null && dtSavedEmpResult.Rows.Count > 0)
                                    dr[column.ColumnName.Trim()] = dtSavedEmpResult.Rows[0][column.ColumnName.Trim()];
                                else
                                    dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                            }
                            else
                                dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                        }
                        else if (containCol && column.DataType == typeof(double) && (dr[column.ColumnName.Trim()] is DBNull || (double)dr[column.ColumnName.Trim()] == 0))
                            dr[column.ColumnName.Trim()] = 0;
                    }
                }
                dtTransposedRecord.Rows.Add(dr);
            }

            return dtTransposedRecord;
        }
        /// <summary>
        /// Same shape as the percentage version, but each cost centre column holds SplitAmount from
        /// SplitTotalAmountByCostCentre.
        /// </summary>
        public DataTable GenerateTransposedTableForDetailedPayrollReportStaffAllocationSplitAmount(DataTable srcTable, string transposedTblName, string uniqueField, List<string> colNotRequired,
                                                                           string periodFrom, string periodTo, bool isYTDIncluded = false, DbConnect dbConn = null)
        {
            DataTable dtTransposedRecord = new DataTable();
            dtTransposedRecord.TableName = transposedTblName;

            foreach (DataColumn col in srcTable.Columns)
            {
                if (colNotRequired.Contains(col.ColumnName)) continue;
                if (col.ColumnName == "COST_CENTRE") continue;

                if (col.ColumnName == "EMP_NO")
                    dtTransposedRecord.Columns.Add(col.ColumnName.ToString());
            }

            DataView dv = new DataView(srcTable);
            DataTable dtTotalPaycode = dv.ToTable(true, new string[] { "COST_CENTRE" });

            dtTotalPaycode.PrimaryKey = new DataColumn[] { dtTotalPaycode.Columns["COST_CENTRE"] };

            foreach (DataRow row in dtTotalPaycode.Rows)
                dtTransposedRecord.Columns.Add(row["COST_CENTRE"].ToString().Trim(), typeof(double));

            DataView dv1 = new DataView(srcTable);
            DataTable dtRecords = dv1.ToTable(true, new string[] { uniqueField });

            DataTable dtTrxDetailEmp = new DataTable();

            if (uniqueField == "EMP_NO")
                dtTrxDetailEmp = GetEmpTrxDetail(dbConn, periodFrom);

            foreach (DataRow row in dtRecords.Rows)
            {
                DataRow dr = dtTransposedRecord.NewRow();

                DataView dv2 = new DataView(srcTable);
                dv2.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                DataTable dtResult = dv2.ToTable();

                foreach (DataRow rw in dtResult.Rows)
                {
                    foreach (DataColumn column in dtTransposedRecord.Columns)
                    {
                        string colName = column.ColumnName;
                        bool containCol = dtTotalPaycode.Rows.Contains(colName.Trim());

                        if (colName.Trim() == rw["COST_CENTRE"].ToString().Trim())
                        {
                            if (dr[column.ColumnName.Trim()].ToString().Trim() == "" ||
                                dr[column.ColumnName.Trim()].ToString().Trim() == "0")
                            {
                                string field = "SplitAmount";
                                dr[column.ColumnName.Trim()] = rw[field];
                            }
                        }
                        else if (!containCol && string.IsNullOrEmpty(dr[column.ColumnName.Trim()].ToString().Trim()))
                        {

                            if (uniqueField == "EMP_NO" && dtTrxDetailEmp != null && dtTrxDetailEmp.Rows.Count > 0)
                            {
                                DataView dv0 = new DataView(dtTrxDetailEmp);
                                dv0.RowFilter = uniqueField + " = '" + row[uniqueField].ToString().Trim().Replace("'", "''") + "'";

                                DataTable dtSavedEmpResult = dv0.ToTable();
                                if (dtSavedEmpResult != null && dtSavedEmpResult.Rows.Count > 0)
                                    dr[column.ColumnName.Trim()] = dtSavedEmpResult.Rows[0][column.ColumnName.Trim()];
                                else
                                    dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                            }
                            else
                                dr[column.ColumnName.Trim()] = rw[column.ColumnName.Trim()];
                        }
                        else if (containCol && column.DataType == typeof(double) && (dr[column.ColumnName.Trim()] is DBNull || (double)dr[column.ColumnName.Trim()] == 0))
                            dr[column.ColumnName.Trim()] = 0;
                    }
                }
                dtTransposedRecord.Rows.Add(dr);
            }

            return dtTransposedRecord;
        }
        /// <summary>
        /// Appends one label row per period to dtResult. Numeric columns stay DBNull on that row.
        /// Non-numeric columns other than PERIOD, DEPARTMENT and OCCUPATION are set to an empty
        /// string.
        /// </summary>
        public void ComputeHeadCountTotal(ref DataTable dtResult, DataTable dtPeriods, PayhisProfileItem itemPayhis)
        {
            DataTable dtCopyResult = new DataTable();
            // Columns are read from a copy, so adding rows to dtResult does not affect the loop.
            dtCopyResult = dtResult.Copy();

            DataRow[] row = dtCopyResult.Select("EMPCODE <> ''");
            int total = row.Count();

            foreach (DataRow rw in dtPeriods.Rows)
            {
                int r1 = 0;

                string period = rw["PERIOD"].ToString();
                DataRow dr = dtResult.NewRow();

                foreach (DataColumn column in dtCopyResult.Columns)
                {
                    // Numeric columns are left empty.
                    if (column.DataType == typeof(double) || column.DataType == typeof(System.Int32) || column.DataType == typeof(decimal))
                        continue;

                    if (column.ColumnName == "PERIOD")
                        dr[column.ColumnName] = period;
                    else if (column.ColumnName == "DEPARTMENT")
                        dr[column.ColumnName] = "Total HeadCount :";
                    else if (column.ColumnName == "OCCUPATION")
                        dr[column.ColumnName] = "Total HeadCount :";
                    else
                        dr[column.ColumnName] = string.Empty;

                    r1 = r1 + 1;
                }
                dtResult.Rows.Add(dr);
            }
        }

        public DataTable GetCostCentre(ref DbConnect DbConn, PayhisProfileItem itemPayhis)
        {
            string empSelectionList = string.Empty;

            empSelectionList = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

            string sqlstr;
            // Percentages are summed per employee and cost centre, so duplicate rows in COSTCTR
            // merge. A NULL D_PERCENT counts as 0. Only PeriodFrom is queried.
            sqlstr = "select distinct EMPCODE,COST_CENTRE,(Select [DESC] from CODE where CATEGORY='CST' and ISACTIVE=1 and CODE=COST_CENTRE) COSTCENTRE_DESC ,SUM(ISNULL(D_PERCENT,0)) D_PERCENT from COSTCTR where Period='" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and EMPCODE in (" + empSelectionList + ")\r\n" +
                     " GROUP BY EMPCODE,COST_CENTRE ORDER BY COST_CENTRE ";

            DataTable dtCostCentre = new DataTable();
            DbConn.FillTable(sqlstr, false, ref dtCostCentre);

            // FillTable reports failure through ErrMsg, not an exception, so the message is
            // checked and rethrown here.
            if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
            {
                throw new Exception(DbConn.ErrMsg.Trim());
            }

            return dtCostCentre;
        }
        /// <summary>
        /// Returns one row per matching cost centre per employee. Employees with no cost centre
        /// rows are left out entirely.
        /// </summary>
        public DataTable SplitTotalAmountByCostCentre(DataTable dtCostCentre, DataTable dtTotalPaymentAmount)
        {
            DataTable dtSource = new DataTable();
            dtSource.Columns.Add("EMP_NO", typeof(string));
            dtSource.Columns.Add("COST_CENTRE", typeof(string));
            dtSource.Columns.Add("D_PERCENT", typeof(decimal));
            dtSource.Columns.Add("SplitAmount", typeof(decimal));

            foreach (DataRow row in dtTotalPaymentAmount.Rows)
            {
                // The order of these rows decides which cost centre gets the remainder.
                // GetCostCentre returns them ordered by COST_CENTRE.
                DataRow[] dr = dtCostCentre.Select("EMPCODE='" + row["EMP_NO"].ToString().Trim() + "'");
                if (dr.Count() > 0)
                {
                    decimal _decTotalPayAmt = 0;
                    _decTotalPayAmt = default(decimal);

                    decimal _decTotalSplit = 0;
                    _decTotalSplit = default(decimal);

                    decimal _decRemainingAmt = 0;
                    _decRemainingAmt = default(decimal);

                    decimal _decDept_Percent = 0;
                    _decDept_Percent = default(decimal);

                    decimal[] _decSplitAmt = new decimal[dr.Count()];

                    for (int i = 0; i < dr.Count(); i++)
                    {
                        DataRow _drTable = dtSource.NewRow();

                        // Amount1 is the same for every cost centre of this employee. It must
                        // parse as a decimal, or Convert throws.
                        _decTotalPayAmt = Convert.ToDecimal(row["Amount1"].ToString().Trim());
                        _decDept_Percent = Convert.ToDecimal(dr[i]["D_PERCENT"].ToString());

                        _drTable["EMP_NO"] = dr[i]["EMPCODE"].ToString().Trim();
                        // COST_CENTRE holds the description, not the code. It comes out empty when
                        // the CODE lookup finds no active row.
                        _drTable["COST_CENTRE"] = dr[i]["COSTCENTRE_DESC"].ToString().Trim();
                        _drTable["D_PERCENT"] = dr[i]["D_PERCENT"].ToString().Trim();

                        if (i != dr.Count() - 1)
                        {
                            // Every cost centre except the last gets its percentage of the total,
                            // rounded to 2 places with midpoints away from zero. For example,
                            // 100.00 at 33.33% gives 33.33.
                            _decSplitAmt[i] = Math.Round((_decDept_Percent / 100) * _decTotalPayAmt, 2, MidpointRounding.AwayFromZero);
                            _decTotalSplit = _decTotalSplit + _decSplitAmt[i];


                            _drTable["SplitAmount"] = _decSplitAmt[i];
                        }
                        else
                        {
                            // The last cost centre takes whatever is left, so the split amounts
                            // always add up to the full total. For example, 100.00 split
                            // 33.33/33.33/33.33 gives 33.33, 33.33 and 34.34 - wait, 100.00 -
                            // 66.66 = 33.34 on the last. The leftover also absorbs any shortfall
                            // when the percentages do not sum to 100.
                            _decRemainingAmt = _decTotalPayAmt - _decTotalSplit;
                            _drTable["SplitAmount"] = _decRemainingAmt;
                        }
                        dtSource.Rows.Add(_drTable);
                    }
                }
            }
            return dtSource;
        }

        public void ValidatePhtrxData(DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhis)
        {
            string _sql = string.Empty;
            bool _blnErrorEncounteredFlag = false;
            DataTable dtDataList = new DataTable();
            string empSelectionList = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

            // Finds employees with more than one TOTAL_ALLOWANCE row in the same period and cycle.
            // Trial runs are excluded, and a NULL TRIAL_RUN counts as a real run.
            _sql = "SELECT EMPCODE,CYCLE,PERIOD,COUNT(1) AS duplicated_count FROM P_HTRX WHERE paycode='TOTAL_ALLOWANCE' " +
                   "AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' " +
                   "AND P_HTRX.CYCLE IN('" + EscapeSqlLiteral(itemPayhis.Cycle) + "') \r\n" +
                   " AND P_HTRX.EMPCODE IN (" + empSelectionList + ") \r\n" +
                   " GROUP BY PERIOD ,EMPCODE,CYCLE HAVING COUNT(1)>1 ORDER BY PERIOD DESC";

            DbConn.FillTable(_sql, bWithTrans, ref dtDataList);

            // All duplicates are listed in one message before throwing, so a single run reports
            // every affected employee, cycle and period.
            if (dtDataList.Rows.Count > 0)
            {
                _blnErrorEncounteredFlag = true;
                ErrMsg = "Duplicated Total Allowance Found \r\n";

                foreach (DataRow r in dtDataList.Rows)
                {
                    ErrMsg = ErrMsg + "[EMP NO] = " + r["EMPCODE"].ToString().Trim() + " [CYCLE] = " + r["CYCLE"].ToString().Trim() + " [PERIOD] = " + r["PERIOD"].ToString().Trim() +  "\r\n";
                }
            }

            if (_blnErrorEncounteredFlag)
            {
                throw new Exception(ErrMsg.Trim());
            }
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal. Null becomes an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        private void assignTempDetail(DataRow dr, ref DbConnect DbConn)
        {
            // The first four characters of PERIOD are used as the year. PERIOD shorter than four
            // characters makes Substring throw.
            DataRow[] allowance = DbConn.dbDataSet.Tables["ALLOWNCE"].Select("YEAR = '" + dr["PERIOD"].ToString().Trim().Substring(0, 4) + "' AND ALLOW_CODE ='" + dr["PAYCODE"].ToString().Trim() + "'");

            if (allowance.Length != 0)
            {
                dr["IS_FUND"] = allowance[0]["IS_FUND"].ToString().Trim();
                dr["IS_TAX"] = allowance[0]["IS_TAX"].ToString().Trim();
                dr["IS_GROSS"] = allowance[0]["IS_GROSS"].ToString().Trim();
                // DESC is only filled from the allowance table when the row has none of its own.
                if (dr["DESC"].ToString().Trim() == "") dr["DESC"] = allowance[0]["DESC"].ToString().Trim();
            }

            DataRow[] empserv = DbConn.dbDataSet.Tables["EMPSERV"].Select("PERIOD = '" + dr["PERIOD"].ToString().Trim() + "' AND EMP_NO ='" + dr["EMPCODE"].ToString().Trim() + "'");

            if (empserv.Length != 0)
            {
                dr["OCCUPATION_CODE"] = empserv[0]["OCCUPATION"].ToString().Trim();
                dr["SECTION"] = empserv[0]["SECTION"].ToString().Trim();
            }
        }

        private void assignIsTax2(DataRow dr, ref DbConnect DbConn)
        {
            DataRow[] dr1 = DbConn.dbDataSet.Tables["PPARA_OT"].Select("OT_DESC ='" + dr["PAYCODE"].ToString().Trim() + "'");
            // IS_TAX2 is only set when an overtime entry with a matching description exists.
            // Otherwise the row is left as is.
            if (dr1.Length != 0) dr["IS_TAX2"] = dr1[0]["IS_TAX"].ToString().Trim();
        }

        /// <summary>
        /// Adjusts CPFEMP rows in TEMP for employees who also have a VOLCPF row in the same period.
        /// </summary>
        private void reprocessCpfEmpLogic(ref DbConnect DbConn)
        {
            DataTable dtPList = DbConn.dbDataSet.Tables["TEMP"];
            var rows = dtPList.AsEnumerable();
            List<DataRow> volCpfRows = rows.Where(row => row["PAYCODE"].ToString().Trim() == "VOLCPF").ToList();

            if (volCpfRows.Count < 0)
            {
                return;
            }

            List<string> volEntitledEmp = volCpfRows.Select(row => row["EMPCODE"].ToString().Trim()).Distinct().ToList();

            List<DataRow> cpfEmpRows = rows.Where(row => row["PAYCODE"].ToString().Trim() == "CPFEMP" && volEntitledEmp.Contains(row["EMPCODE"].ToString().Trim())).ToList();

            Dictionary<string, DataRow> cpfRowLookup = new Dictionary<string, DataRow>();

            foreach (DataRow cpfRow in volCpfRows)
            {
                string cpfEmpCode = cpfRow["EMPCODE"].ToString().Trim();
                string cpfPeriod = cpfRow["PERIOD"].ToString().Trim();
                // Employee and period together pair a CPFEMP row with its VOLCPF row. Only the
                // first VOLCPF row per pair is kept.
                string key = cpfEmpCode + "|" + cpfPeriod;  // Compose a composite key
                if (!cpfRowLookup.ContainsKey(key))
                {
                    cpfRowLookup.Add(key, cpfRow);
                }
            }

            foreach (DataRow cpfEmpRow in cpfEmpRows)
            {
                var empCode = cpfEmpRow["EMPCODE"].ToString().Trim();
                var period = cpfEmpRow["PERIOD"].ToString().Trim();

                string key = empCode + "|" + period;

                if (cpfRowLookup.ContainsKey(key))
                {
                    DataRow volCpfRow = cpfRowLookup[key];  // Retrieve the matching VOLCPF row
                    // Blank amounts count as 0. Non-blank text must parse as decimal under the
                    // current culture.
                    decimal cpfAmountEmp = string.IsNullOrWhiteSpace(cpfEmpRow["AMT_EE"].ToString()) ? decimal.Zero : decimal.Parse(cpfEmpRow["AMT_EE"].ToString());
                    decimal cpfAmountEmpr = string.IsNullOrWhiteSpace(cpfEmpRow["AMT_ER"].ToString()) ? decimal.Zero : decimal.Parse(cpfEmpRow["AMT_ER"].ToString());
                    decimal volAmountEmp = string.IsNullOrWhiteSpace(volCpfRow["AMT_EE"].ToString()) ? decimal.Zero : decimal.Parse(volCpfRow["AMT_EE"].ToString());
                    decimal volAmountEmpr = string.IsNullOrWhiteSpace(volCpfRow["AMT_ER"].ToString()) ? decimal.Zero : decimal.Parse(volCpfRow["AMT_ER"].ToString());
                    //update the cpfAmount.
                    cpfEmpRow["AMT_EE"] = cpfAmountEmp - (volAmountEmp * -1);
                    // The employer side subtracts the voluntary amount. For example, 150 with 30
                    // voluntary gives 120.
                    cpfEmpRow["AMT_ER"] = cpfAmountEmpr - volAmountEmpr;
                }
            }

        }
    }
}
