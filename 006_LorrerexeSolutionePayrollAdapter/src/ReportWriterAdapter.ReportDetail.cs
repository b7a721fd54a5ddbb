/*
 * Reads and writes report definitions kept in REPORTMAIN, REPORTDETAIL and REPORTDTL, always
 * through a DbConnect passed by reference. Queries go through OpenTable, which loads each result
 * into a named table of DbConn.dbDataSet; callers, and some methods here, then read that table
 * back by name. Updates go through ExecuteNonQuery, mostly with a parameter dictionary whose keys
 * are DbConn.ParamSyntax plus a name matching the @ placeholder. Most methods copy DbConn.ErrMsg
 * into the class's ErrMsg when a call fails and return the DbConnect result. Private helpers at
 * the end escape text spliced into SQL literals and derive period bounds and cycle lists from a
 * loaded table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters {
	public partial class ReportWriterAdapter {
		/// <summary>
		/// Sets the delete flag on REPORTDETAIL rows chosen by the item's DelFlag, and returns the
		/// result of the last DbConnect call.
		/// </summary>
		public bool UpdateReportDetailFlagByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter) {
			string sSQL = string.Empty;
			bool bResult;

			// Loads the report's row for this field into the data set table "dtResetTable"; sSQL
			// is then reused for the update text.
			sSQL = "Select ReportId,TableName,ColumnName,ColumnMFlag FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND FIELDID= " + itemReportWriter.FieldId.ToString();
			bResult = DbConn.OpenTable(sSQL, "dtResetTable");

			// DelFlag "1" marks only the row for this ReportId and FieldId.
			if (itemReportWriter.DelFlag == "1") {
				sSQL = "update REPORTDETAIL set DELFLAG='1' where REPORTID=" + itemReportWriter.ReportId.ToString() + " and FIELDID=" + itemReportWriter.FieldId.ToString();
			}

			//Un Check All Column
			if (itemReportWriter.DelFlag == "0") {
				// DelFlag "0" clears DELFLAG on every field of the report, not just FieldId. For
				// any other DelFlag value sSQL still holds the SELECT text above, and that text is
				// what gets executed.
				sSQL = "update REPORTDETAIL set DELFLAG='0' where REPORTID=" + itemReportWriter.ReportId.ToString();
			}

			bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Moves one field to a new FieldId in the table named by reportDetailTableName. The row
		/// must match ReportId, the current FieldId and the item's UserId. The table name and the
		/// ids are spliced into the text, and only the user id is bound; a null UserId is bound as
		/// "" and so matches only rows whose USERID is empty.
		/// </summary>
		public bool UpdateReportDetailFieldId(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, int updatedFieldId, string reportDetailTableName) {
			string sSQL = "UPDATE " + reportDetailTableName + " set FIELDID=" + updatedFieldId.ToString() + " WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND FIELDID=" + itemReportWriter.FieldId.ToString() +
				" AND USERID=@UserId";

			Dictionary<string, object> sqlParams = new Dictionary<string, object> {
				{ DbConn.ParamSyntax + "UserId", itemReportWriter.UserId ?? "" }
			};

			bool bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, sqlParams);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Counts leave-date rows, meaning EMPLEAVE START_DATE/END_DATE or LEAV_TRX DATE rows with
		/// both DateFrom and DateTo set. The first count covers this field only, the second the
		/// whole report. The result is false when the report-wide count is above zero and true when
		/// it is zero. Because the report-wide count includes this field, a report whose only dated
		/// row is on field 3 gives false even when FieldId is 3.
		/// </summary>
		public bool CheckDateFromToColumn(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter) {
			bool result = false;

			string sSQL = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and FieldID='" + itemReportWriter.FieldId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) " +
				"OR (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))) ";
			// The two counts land in separate data set tables, "ColumnCount" and "ColumnCount1",
			// so both can be read after the second query runs.
			bool bOK = DbConn.OpenTable(sSQL, bWithTrans, "ColumnCount");

			string sSQL1 = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) " +
				"OR (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))) ";
			bool bOK1 = DbConn.OpenTable(sSQL1, bWithTrans, "ColumnCount1");

			if (!bOK) ErrMsg = DbConn.ErrMsg;

			if (!bOK1) ErrMsg = DbConn.ErrMsg;

			int _count = 0;
			int _count1 = 0;



			// Count(*) returns a single row, and its first cell is parsed as an integer.
			if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0) {
				DataRow myRow = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
				if (myRow[0].ToString() == "") {
					_count = 0;
				}
				_count = int.Parse((myRow[0].ToString()));
			}

			if (DbConn.dbDataSet.Tables["ColumnCount1"].Rows.Count > 0) {
				DataRow myRow1 = DbConn.dbDataSet.Tables["ColumnCount1"].Rows[0];
				if (myRow1[0].ToString() == "") {
					_count1 = 0;
				}
				_count1 = int.Parse((myRow1[0].ToString()));
			}

			// Only the report-wide count decides the result. A count can't be negative, so when
			// _count1 is zero the second branch returns true.
			if (_count1 > 0) {
				result = false;
			} else if (_count >= 0) {
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Same flow as the three-argument CheckDateFromToColumn, limited to EMPLEAVE rows. The
		/// field query matches START_DATE only, while the report-wide query matches START_DATE or
		/// END_DATE. The result is false when any dated EMPLEAVE row exists in the report, and true
		/// otherwise.
		/// </summary>
		public bool CheckDateFromToLEAVTRX(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter) {
			bool result = false;

			string sSQL = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and FieldID='" + itemReportWriter.FieldId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) ) ";
			bool bOK = DbConn.OpenTable(sSQL, bWithTrans, "ColumnCount");

			string sSQL1 = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) ) ";
			bool bOK1 = DbConn.OpenTable(sSQL1, bWithTrans, "ColumnCount1");



			if (!bOK) ErrMsg = DbConn.ErrMsg;

			if (!bOK1) ErrMsg = DbConn.ErrMsg;

			int _count = 0;
			int _count1 = 0;



			if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0) {
				DataRow myRow = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
				if (myRow[0].ToString() == "") {
					_count = 0;
				}
				_count = int.Parse((myRow[0].ToString()));
			}

			if (DbConn.dbDataSet.Tables["ColumnCount1"].Rows.Count > 0) {
				DataRow myRow1 = DbConn.dbDataSet.Tables["ColumnCount1"].Rows[0];
				if (myRow1[0].ToString() == "") {
					_count1 = 0;
				}
				_count1 = int.Parse((myRow1[0].ToString()));
			}

			if (_count1 > 0) {
				result = false;
			} else if (_count >= 0) {
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Returns how many leave-date rows (EMPLEAVE START_DATE/END_DATE or LEAV_TRX DATE, both
		/// dates set) belong to this field. It returns 0 when the result table has no row or its
		/// cell is empty.
		/// </summary>
		public int CheckCurrColumnData(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter) {
			string sSQL = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and FieldID='" + itemReportWriter.FieldId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) " +
				"OR (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))) ";
			bool bOK = DbConn.OpenTable(sSQL, bWithTrans, "ColumnCount");

			if (!bOK) ErrMsg = DbConn.ErrMsg;

			// The count is read back from the data set table "ColumnCount", the name used by every
			// counting method in this class.
			if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0) {
				DataRow myRow = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
				if (myRow[0].ToString() == "") {
					return 0;
				} else {
					return int.Parse((myRow[0].ToString()));
				}
			} else
				return 0;
		}

		/// <summary>
		/// Report-wide count of LEAV_TRX DATE rows that have both DateFrom and DateTo set; FieldId
		/// is ignored.
		/// </summary>
		public int CheckCurrColumnDataStartEnd(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter) {
			string sSQL = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) ";
			bool bOK = DbConn.OpenTable(sSQL, bWithTrans, "ColumnCount");

			if (!bOK) ErrMsg = DbConn.ErrMsg;

			if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0) {
				DataRow myRow = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
				if (myRow[0].ToString() == "") {
					return 0;
				} else {
					return int.Parse((myRow[0].ToString()));
				}
			} else
				return 0;
		}

		/// <summary>
		/// Report-wide count of EMPLEAVE START_DATE/END_DATE rows that have both DateFrom and
		/// DateTo set; FieldId is ignored.
		/// </summary>
		public int CheckCurrColumnDataDate(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter) {
			string sSQL = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and (TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))  ";
			bool bOK = DbConn.OpenTable(sSQL, bWithTrans, "ColumnCount");

			if (!bOK) ErrMsg = DbConn.ErrMsg;

			if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0) {
				DataRow myRow = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
				if (myRow[0].ToString() == "") {
					return 0;
				} else {
					return int.Parse((myRow[0].ToString()));
				}
			} else
				return 0;
		}

		/// <summary>
		/// Report-wide count of both kinds of leave-date rows. It is the same query as the second
		/// count in the three-argument CheckDateFromToColumn.
		/// </summary>
		public int CheckColumnData(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter) {
			string sSQL = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) " +
				"OR (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))) ";
			bool bOK = DbConn.OpenTable(sSQL, bWithTrans, "ColumnCount");

			if (!bOK) ErrMsg = DbConn.ErrMsg;

			if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0) {
				DataRow myRow = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
				if (myRow[0].ToString() == "") {
					return 0;
				} else {
					return int.Parse((myRow[0].ToString()));
				}
			} else
				return 0;
		}

		/// <summary>
		/// Leave-date columns are touched only when DateFrom and DateTo are both non-null. When
		/// both are empty strings they are set to NULL. When both are non-empty they are bound as
		/// parameters. When either one is null, or only one is empty, the stored range stays as it was.
		/// </summary>
		public bool UpdateReportDetailTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter) {
			bool bResult;
			Dictionary<string, object> sqlParams;

			string sDateRange = String.Empty;
			// Width is spliced in as numeric text. Every text column is bound as a parameter, and
			// a null property is bound as "".
			string sSQL = "UPDATE REPORTDETAIL set COLUMNNAME=@ColumnName,COLUMNDESCR=@ColumnDescr,HEADER=@Header" +
				",CODEFLAG=@CodeFlag,WIDTH=" + itemReportWriter.Width.ToString() + ", UserSQL=@UserSQL, Cycle=@Cycle,PeriodFrom=@PeriodFrom,PeriodTo=@PeriodTo" + ",ALLOWAMT_TYPE=@AllowAmtType";
			if ((itemReportWriter.DateFrom != null && itemReportWriter.DateTo != null)) {
				if (itemReportWriter.DateFrom == "" && itemReportWriter.DateTo == "") {
					sDateRange = ",DateFrom=NULL,DateTo=NULL";
				} else if (itemReportWriter.DateFrom != "" && itemReportWriter.DateTo != "") {
					sDateRange = ",DateFrom=@DateFrom,DateTo=@DateTo";
				}
			}
			// sDateRange is empty when the date columns should keep their stored values, so the
			// SET list then ends at ALLOWAMT_TYPE.
			sSQL = sSQL +sDateRange+ " where FIELDID=" + itemReportWriter.FieldId.ToString() + " and REPORTID=" + itemReportWriter.ReportId.ToString();

			sqlParams = new Dictionary<string, object> {
				{ DbConn.ParamSyntax + "ColumnName", itemReportWriter.ColumnName ?? "" },
				{ DbConn.ParamSyntax + "ColumnDescr", itemReportWriter.ColumnDescr ?? "" },
				{ DbConn.ParamSyntax + "Header", itemReportWriter.Header ?? "" },
				{ DbConn.ParamSyntax + "CodeFlag", itemReportWriter.CodeFlag ?? "" },
				{ DbConn.ParamSyntax + "UserSQL", Convert.ToString(itemReportWriter.UserDefineField) ?? "" },
				{ DbConn.ParamSyntax + "Cycle", itemReportWriter.Cycle ?? "" },
				{ DbConn.ParamSyntax + "PeriodFrom", itemReportWriter.PeriodFrom ?? "" },
				{ DbConn.ParamSyntax + "PeriodTo", itemReportWriter.PeriodTo ?? "" },
				{ DbConn.ParamSyntax + "AllowAmtType", Convert.ToString(itemReportWriter.AllowAmtType) ?? "" }
			};

			// This condition holds exactly when sDateRange above added the @DateFrom/@DateTo
			// placeholders, so the placeholders and the bound parameters stay in step.
			if ((itemReportWriter.DateFrom != null && itemReportWriter.DateTo != null) && (itemReportWriter.DateFrom != "" && itemReportWriter.DateTo != "")) {
				// Convert.ToDateTime parses the text with the current culture and throws
				// FormatException on unparseable text before any SQL runs. The value is then bound
				// as MM-dd-yyyy text.
				sqlParams.Add(DbConn.ParamSyntax + "DateFrom", Convert.ToDateTime(itemReportWriter.DateFrom).ToString("MM-dd-yyyy"));
				sqlParams.Add(DbConn.ParamSyntax + "DateTo", Convert.ToDateTime(itemReportWriter.DateTo).ToString("MM-dd-yyyy"));
			}

			bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, sqlParams);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Stores one field's filter condition (left/right flags, operator, value, relation type)
		/// and its cycle and period. All values are bound as parameters, with null mapped to "";
		/// only FieldId and ReportId are spliced in.
		/// </summary>
		public bool UpdateReportDetailByQueryFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter) {
			string sSQL =
				"update REPORTDETAIL set LeftFlag=@LeftFlag" +
					",OperateFlag=@OperateFlag" +
					",FieldValue=@FieldValue" +
					",RightFlag=@RightFlag" +
					",CodeFlag=@CodeFlag" +
					",Cycle=@Cycle" +
					",PeriodFrom=@PeriodFrom" +
					",PeriodTo=@PeriodTo" +
					",RelType=@RelType" +
					"  where FIELDID=" + itemReportWriter.FieldId.ToString() +
					" and REPORTID=" + itemReportWriter.ReportId.ToString();

			Dictionary<string, object> sqlParams = new Dictionary<string, object> {
				{ DbConn.ParamSyntax + "LeftFlag", Convert.ToString(itemReportWriter.LeftFlag) ?? "" },
				{ DbConn.ParamSyntax + "OperateFlag", itemReportWriter.OperateFlag ?? "" },
				{ DbConn.ParamSyntax + "FieldValue", itemReportWriter.FieldValue ?? "" },
				{ DbConn.ParamSyntax + "RightFlag", Convert.ToString(itemReportWriter.RightFlag) ?? "" },
				{ DbConn.ParamSyntax + "CodeFlag", itemReportWriter.CodeFlag ?? "" },
				{ DbConn.ParamSyntax + "Cycle", itemReportWriter.Cycle ?? "" },
				{ DbConn.ParamSyntax + "PeriodFrom", itemReportWriter.PeriodFrom ?? "" },
				{ DbConn.ParamSyntax + "PeriodTo", itemReportWriter.PeriodTo ?? "" },
				{ DbConn.ParamSyntax + "RelType", Convert.ToString(itemReportWriter.RelType) ?? "" }
			};

			bool bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, sqlParams);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Lists REPORTMAIN rows for the report types in ReportType. For XQUERY it returns XQUERY
		/// reports with REPORTID &gt;= 0. Otherwise it returns non-XQUERY reports, limited to the
		/// item's user or shared reports unless the session user is SUPPORT. Both branches sort by
		/// report name.
		/// </summary>
		public bool OpenReportMainTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable) {
			string sSQL;

			// ReportType can hold several codes joined by ','. SqlTextList escapes each code on
			// its own, so "T','F" yields IN('T','F').
			if (itemReportWriter.Selection == "XQUERY") sSQL = "SELECT * FROM REPORTMAIN WHERE REPORTTYPE IN('" + SqlTextList(itemReportWriter.ReportType) + "') AND SELECTION='" + SqlText(itemReportWriter.Selection) + "' AND REPORTID >= 0 ORDER BY REPORTNAME ";
			else {
				sSQL = string.Empty;
				sSQL = "SELECT * FROM REPORTMAIN WHERE REPORTTYPE IN('" + SqlTextList(itemReportWriter.ReportType) + "') ";

				if (PayrollSession.sUserId != "SUPPORT") {
					sSQL = sSQL + "AND (USERID='" + SqlText(itemReportWriter.UserId) + "' OR ISSHARED='1') ";
				} 

				sSQL += "AND SELECTION<>'XQUERY' ORDER BY ReportName ";
			}

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Same split as OpenReportMainTable, but the result is ordered by REPORTID. In the
		/// non-SUPPORT filter, AND binds tighter than OR inside the outer parentheses. The filter
		/// keeps the listed types owned by the user, plus shared reports of type T or F whatever
		/// the listed types. SELECTION&lt;&gt;'XQUERY' then applies to both groups.
		/// </summary>
		public bool OpenReportListTableForPrint(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable) {
			string sSQL;

			if (itemReportWriter.Selection == "XQUERY") sSQL = "select * from REPORTMAIN where REPORTTYPE in('" + SqlTextList(itemReportWriter.ReportType) + "') and SELECTION='" + SqlText(itemReportWriter.Selection) + "' and REPORTID >= 0 order by ReportName;";
			else {
				sSQL = string.Empty;
			sSQL = "select * from REPORTMAIN where (REPORTTYPE in('" + SqlTextList(itemReportWriter.ReportType) + "') ";
			if (PayrollSession.sUserId != "SUPPORT") {
				sSQL = sSQL + " and USERID = '" + SqlText(itemReportWriter.UserId) + "'  or REPORTTYPE in('T','F') and IsShared='1' ";
			}
			sSQL += " ) and SELECTION<>'XQUERY' order by REPORTID;";
			}

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Loads one REPORTMAIN row by id. For XQUERY the SELECTION must match as well; the other
		/// branch compares REPORTID with a quoted literal.
		/// </summary>
		public bool OpenReportMainByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable) {
			string sSQL;

			if (itemReportWriter.Selection == "XQUERY")
				sSQL = "select * from REPORTMAIN where REPORTID=" + itemReportWriter.ReportId.ToString() + " and SELECTION='" + SqlText(itemReportWriter.Selection) + "';";
			else
				sSQL = "select * from REPORTMAIN where REPORTID = '" + itemReportWriter.ReportId.ToString() + "';";

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Lists shared reports of the given types. The XQUERY branch keeps only XQUERY reports,
		/// and the other branch applies no SELECTION filter at all.
		/// </summary>
		public bool OpenSharedReportTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable) {
			string sSQL;

			if (itemReportWriter.Selection == "XQUERY") sSQL = "select * from REPORTMAIN WHERE SELECTION='" + SqlText(itemReportWriter.Selection) + "' and ISSHARED=1 and REPORTTYPE in('" + SqlTextList(itemReportWriter.ReportType) + "') order by REPORTID";
			else sSQL = "select * from REPORTMAIN WHERE ISSHARED=1 and REPORTTYPE in('" + SqlTextList(itemReportWriter.ReportType) + "') order by REPORTID";

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Joins REPORTMAIN with its non-deleted REPORTDETAIL rows for one report, ordered by
		/// FIELDID.
		/// </summary>
		public bool OpenReportDetailTempTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable, string sDataTableNullCheck) {
			string sSQL;
			if (itemReportWriter.Selection == "XQUERY") sSQL = "select b.ID, a.ReportId,b.FieldId,b.TableName,b.ColumnName,b.ColumnDescr,b.Header,b.Width,b.UserSQL,b.UserSQL2,b.CodeFlag,ColumnMFlag,Cycle,PeriodFrom,PeriodTo,ReportType,FieldType,b.ALLOWAMT_TYPE,b.DateFrom,b.DateTo,b.DisplayHeader from ReportMain a,ReportDetail b where a.ReportId=b.ReportId " +
				" and a.REPORTID=" + itemReportWriter.ReportId.ToString() + " and a.SELECTION='" + SqlText(itemReportWriter.Selection) + "' and b.DELFLAG='0' order by FIELDID";

			else sSQL = "select b.ID, a.ReportId,b.FieldId,b.TableName,b.ColumnName,b.ColumnDescr,b.Header,b.Width,b.UserSQL,b.UserSQL2,b.CodeFlag,ColumnMFlag,Cycle,PERIODFROM,PERIODTO,ReportType,FieldType,b.ALLOWAMT_TYPE,b.DateFrom,b.DateTo,b.DisplayHeader from ReportMain a,ReportDetail b where a.ReportId=b.ReportId " +
				" and a.REPORTID=" + itemReportWriter.ReportId.ToString() + " and b.DELFLAG='0' order by FIELDID";

			// The same query fills two named tables. Only the second load's result is kept and
			// checked for ErrMsg.
			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTableNullCheck);
			bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult)
				ErrMsg = DbConn.ErrMsg;
			return bResult;
		}

		/// <summary>
		/// Returns one row holding the lowest PeriodFrom and highest PeriodTo over the report's
		/// non-deleted P_HTRX detail rows. This query always passes false for the transaction
		/// argument, not bWithTrans. With no matching rows the aggregates come back as NULL in a
		/// single row.
		/// </summary>
		public bool GetReportDetailPeriodFromTo(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable) {
			string sSQL;
			sSQL = "SELECT MIN(PeriodFrom) periodFrom,max(PeriodTo)periodTo \r\n" +
				"from ReportMain a,ReportDetail b \r\n" +
				"where a.ReportId=b.ReportId and b.TableName='P_HTRX' and a.REPORTID=" + itemReportWriter.ReportId.ToString() + " and b.DELFLAG='0' ";

			bool bResult = DbConn.OpenTable(sSQL, false, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		public bool SelectUserDefineField(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable, string ReportId) {
			// Selects only the detail rows whose UserSQL is neither NULL nor empty. The id comes
			// from the ReportId string argument, with quotes escaped.
			string sSQL = "select TableName,ColumnName,UserSQL from ReportDetail where ReportId='" + SqlText(ReportId) + "' and UserSQL IS NOT NULL AND UserSQL<>''";

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		public bool SelectDateFromAndDateTo(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable, string ReportId) {
			// Selects only the detail rows whose DateFrom and DateTo are both non-null and
			// non-empty.
			string sSQL = "select TableName,ColumnName,DateFrom,DateTo from ReportDetail where ReportId='" + SqlText(ReportId) + "' and DateFrom IS NOT NULL AND DateTo IS NOT NULL AND DateFrom <>'' AND DateTo <>''";

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		public bool SelectPeriodFromTo(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable, string ReportId) {
			// Selects only the detail rows whose PeriodFrom and PeriodTo are both non-null and
			// non-empty.
			string sSQL = "select TableName,ColumnName,PeriodFrom,PeriodTo from ReportDetail where ReportId='" + SqlText(ReportId) + "' AND PeriodFrom IS NOT NULL AND PeriodFrom <> '' AND PeriodTo Is NOT NULL AND PeriodTo <> '' ";

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Checks the schema rather than the data. It counts non-identity DateFrom/DateTo columns
		/// in REPORTDETAIL and in REPORTDTL and returns true when either table has at least one.
		/// For example, REPORTDETAIL with both columns gives Count 2, so the result is true. The
		/// ExecuteScalar results are not consulted and ErrMsg is not set here.
		/// </summary>
		public bool CheckDateFromToColumn(ref DbConnect DbConn, bool bWithTrans) {
			string sql = "SELECT Count(distinct UPPER(COLUMN_NAME)) \r\n" +
				"FROM INFORMATION_SCHEMA.COLUMNS \r\n" +
				"WHERE TABLE_NAME = 'REPORTDETAIL' AND COLUMN_NAME IN('DateFrom', 'DateTo')\r\n" +
				"AND columnproperty(object_id(TABLE_SCHEMA + '.' + TABLE_NAME), COLUMN_NAME, 'IsIdentity') <> 1 \r\n" +
				"";
			string sql1 = "SELECT Count(distinct UPPER(COLUMN_NAME)) \r\n" +
				"FROM INFORMATION_SCHEMA.COLUMNS \r\n" +
				"WHERE TABLE_NAME = 'REPORTDTL' AND COLUMN_NAME IN('DateFrom', 'DateTo')\r\n" +
				"AND columnproperty(object_id(TABLE_SCHEMA + '.' + TABLE_NAME), COLUMN_NAME, 'IsIdentity') <> 1 \r\n" +
				"";
			int Count = 0;
			int Count1 = 0;
			bool bOK = DbConn.ExecuteScalar(sql, bWithTrans, ref Count);
			bOK = DbConn.ExecuteScalar(sql1, bWithTrans, ref Count1);

			if (Count == 0 && Count1 == 0) return false;
			else return true;
		}

		/// <summary>
		/// Saves the four group-by and four sort-by choices and the rdo value on one REPORTMAIN
		/// row. The ReportId is bound as a parameter, and a null ReportId is bound as "".
		/// </summary>
		public bool SaveFilterSetting(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string ReportId) {
			string sSQL = "Update ReportMain SET FirstGroupBy=@FirstGroupBy"
				+ ",SecondGroupBy =@SecondGroupBy,ThirdGroupBy  =@ThirdGroupBy"
				+ ",ForthGroupBy  =@ForthGroupBy,FirstSortBy   =@FirstSortBy"
				+ ",SecondSortBy  =@SecondSortBy,ThirdSortBy   =@ThirdSortBy"
				+ ",ForthSortBy   =@ForthSortBy,rdo           =@Rdo" +
				" Where ReportId=@ReportId";

			Dictionary<string, object> sqlParams = new Dictionary<string, object> {
				{ DbConn.ParamSyntax + "FirstGroupBy", itemReportWriter.GroupbyOne.ToString() },
				{ DbConn.ParamSyntax + "SecondGroupBy", itemReportWriter.GroupbyTwo.ToString() },
				{ DbConn.ParamSyntax + "ThirdGroupBy", itemReportWriter.GroupbyThree.ToString() },
				{ DbConn.ParamSyntax + "ForthGroupBy", itemReportWriter.GroupbyFour.ToString() },
				{ DbConn.ParamSyntax + "FirstSortBy", itemReportWriter.SortbyOne.ToString() },
				{ DbConn.ParamSyntax + "SecondSortBy", itemReportWriter.SortbyTwo.ToString() },
				{ DbConn.ParamSyntax + "ThirdSortBy", itemReportWriter.SortbyThree.ToString() },
				{ DbConn.ParamSyntax + "ForthSortBy", itemReportWriter.SortbyFour.ToString() },
				{ DbConn.ParamSyntax + "Rdo", Convert.ToString(itemReportWriter.Rdo) ?? "" },
				{ DbConn.ParamSyntax + "ReportId", ReportId ?? "" }
			};

			bool bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, sqlParams);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		public bool SelectFilterSetting(ref DbConnect DbConn, bool bWithTrans, string sDataTable, string ReportId) {
			// Reads back the nine columns written by SaveFilterSetting for one report.
			string sSQL = "Select FirstGroupBy,SecondGroupBy,ThirdGroupBy,ForthGroupBy,FirstSortBy,SecondSortBy,ThirdSortBy,ForthSortBy,rdo FROM ReportMain Where ReportId='" + SqlText(ReportId) + "'";

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Loads the non-deleted fields of a report from REPORTDTL. If that gives no rows, it
		/// reloads the same named table from REPORTDETAIL.
		/// </summary>
		public bool OpenReportDetailTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable) {
			string sSQL = "select * from REPORTDTL where REPORTID=" + itemReportWriter.ReportId.ToString() + " and DELFLAG='0' order by FIELDID";
			string sSQL1 = "select * from REPORTDETAIL where REPORTID=" + itemReportWriter.ReportId.ToString() + " and DELFLAG='0' order by FIELDID";

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			//'open the REPORTDETAIL table if REPORTDTL return 0 rows
			if (DbConn.dbDataSet.Tables[sDataTable].Rows.Count == 0) {
				bResult = DbConn.OpenTable(sSQL1, bWithTrans, sDataTable);
			}

			return bResult;
		}

		public bool OpenReportDtlTempTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable) {
			// Loads every non-deleted REPORTDETAIL row of the report, ordered by FIELDID.
			string sSQL = "SELECT * FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " and DELFLAG='0' order by FIELDID";

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		public bool OpenReportDetailTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable) {
			string sSQL;

			// Loads every REPORTDTL row of the report, deleted rows included, in no set order.
			sSQL = "SELECT * FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();

			bool bResult = DbConn.OpenTable(sSQL, bWithTrans, sDataTable);

			if (!bResult) ErrMsg = DbConn.ErrMsg;

			return bResult;
		}

		/// <summary>
		/// Builds a profile item for one report id. It returns null when
		/// GetReportMainProfileByFilter returns null. Otherwise it fills the item from row 0 of the
		/// "ReportMainDesc" table, which must already be present in dbConn's data set with at least
		/// one row.
		/// </summary>
		public ReportWriterProfileItem GetReportMainInfo(int reportId, ref DbConnect dbConn) {
			ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
			itemReportWriter.ReportId = reportId;

			itemReportWriter = GetReportMainProfileByFilter(ref dbConn, false, itemReportWriter);

			if (itemReportWriter == null)
				return null;

			DataTable dtReportMainDesc;
			DataRow drReportMainDesc;

			dtReportMainDesc = dbConn.dbDataSet.Tables["ReportMainDesc"];
			drReportMainDesc = dtReportMainDesc.Rows[0];

			itemReportWriter.UserId = drReportMainDesc["UserId"].ToString().Trim();
			itemReportWriter.ReportName = drReportMainDesc["ReportName"].ToString().Trim();
			itemReportWriter.ReportDescr = drReportMainDesc["ReportDescr"].ToString().Trim();
			itemReportWriter.ReportType = drReportMainDesc["ReportType"].ToString().Trim();
			// IsShared is unboxed straight to int, so a DBNull or non-int value in the column
			// throws InvalidCastException.
			itemReportWriter.IsShared = (int)drReportMainDesc["IsShared"];
			itemReportWriter.Selection = drReportMainDesc["Selection"].ToString().Trim();
			// The F-prefixed period and cycle values become null for DBNull and trimmed text
			// otherwise.
			itemReportWriter.FPeriodFrom = drReportMainDesc["FPERIODFROM"] is DBNull ? null : drReportMainDesc["FPERIODFROM"].ToString().Trim();
			itemReportWriter.FPeriodTo = drReportMainDesc["FPERIODTO"] is DBNull ? null : drReportMainDesc["FPERIODTO"].ToString().Trim();
			itemReportWriter.FCycle = drReportMainDesc["FCYCLE"] is DBNull ? null : drReportMainDesc["FCYCLE"].ToString().Trim();

			return itemReportWriter;
		}

		/// <summary>
		/// Copies one detail row into the caller's item. Columns read with plain ToString() become
		/// "" when DBNull, because DBNull.ToString() returns an empty string. CodeFlag, Cycle,
		/// PeriodFrom and PeriodTo become null instead, and Width falls back to 10. FieldId is
		/// unboxed as int and throws on DBNull.
		/// </summary>
		public void GetReportDetailInfo(int reportId, DataRow drReportDetail, ref ReportWriterProfileItem itemReportWriter) {
			itemReportWriter.ReportId = reportId;
			itemReportWriter.FieldId = (int)drReportDetail["FieldId"];

			itemReportWriter.UserId = drReportDetail["UserId"].ToString().Trim();
			itemReportWriter.TableName = drReportDetail["TableName"].ToString().Trim();
			itemReportWriter.ColumnName = drReportDetail["ColumnName"].ToString().Trim();
			itemReportWriter.ColumnMFlag = drReportDetail["ColumnMFlag"].ToString().Trim();
			itemReportWriter.ColumnDescr = drReportDetail["ColumnDescr"].ToString().Trim();
			itemReportWriter.Header = drReportDetail["Header"].ToString().Trim();
			itemReportWriter.OperateFlag = drReportDetail["OperateFlag"].ToString().Trim();
			itemReportWriter.FieldType = drReportDetail["FieldType"].ToString().Trim();
			itemReportWriter.FieldValue = drReportDetail["FieldValue"].ToString().Trim();
			itemReportWriter.CodeFlag = drReportDetail["CodeFlag"] is DBNull ? null : drReportDetail["CodeFlag"].ToString().Trim();
			itemReportWriter.Cycle = drReportDetail["Cycle"] is DBNull ? null : drReportDetail["Cycle"].ToString().Trim();
			itemReportWriter.PeriodFrom = drReportDetail["PeriodFrom"] is DBNull ? null : drReportDetail["PeriodFrom"].ToString().Trim();
			itemReportWriter.PeriodTo = drReportDetail["PeriodTo"] is DBNull ? null : drReportDetail["PeriodTo"].ToString().Trim();
			itemReportWriter.Width = drReportDetail["Width"] is DBNull ? 10 : Convert.ToSingle(drReportDetail["Width"]);
			itemReportWriter.DelFlag = drReportDetail["DelFlag"].ToString().Trim();
		}
		// ePayroll Report Writer

		private static string SqlText(string value) {
			// Doubles each single quote so the value can sit inside a '...' SQL literal, and turns
			// null into "". For example, a'b becomes a''b.
			return (value ?? "").Replace("'", "''");
		}

		private static string SqlTextList(string value) {
			// Splits on the three-character separator ',' (quote, comma, quote), escapes each part
			// and rejoins with the same separator. For example, T','O'K becomes T','O''K, ready to
			// sit inside IN('...').
			string[] parts = (value ?? "").Split(new string[] { "','" }, StringSplitOptions.None);
			return string.Join("','", Array.ConvertAll(parts, SqlText));
		}

		private bool PaycodeCheck(DataTable dt, string sColumnName) {
			bool result = false;

			// A null table gives false without looping. Names are compared trimmed and
			// upper-cased, so " paycode" matches "PAYCODE".
			for (int i = 0; (dt != null) && (i < dt.Columns.Count); i++) {
				if (!string.IsNullOrEmpty(dt.Columns[i].ToString()) && dt.Columns[i].ToString().Trim().ToUpper() == sColumnName.Trim().ToUpper()) {
					result = true;
					break;
				}
			}

			return result;
		}

		// GetPeriodStart
		private string PeriodStart(DataTable dt, string sDefaultPeriod) {
			string result = string.Empty;
			string sPeriodStart = "999999";

			for (int i = 0; i < dt.Rows.Count; i++) {
				if ((dt.Rows[i]["PeriodFrom"] != null) && (!(string.IsNullOrEmpty(dt.Rows[i]["PeriodFrom"].ToString()))) && (Convert.ToDouble(dt.Rows[i]["PeriodFrom"].ToString()) <= Convert.ToDouble(sPeriodStart))) sPeriodStart = dt.Rows[i]["PeriodFrom"].ToString();
			}

			// The result is the lower of the scanned minimum and sDefaultPeriod. For example, rows
			// 100500 and 100200 with default 100300 give "100200". With no usable rows the
			// sentinel 999999 is compared, so the default is returned.
			if (string.IsNullOrEmpty(sPeriodStart)) result = sDefaultPeriod;
			else if (Convert.ToDouble(sPeriodStart) > Convert.ToDouble(sDefaultPeriod)) result = sDefaultPeriod;
			else result = sPeriodStart;

			return result;
		}

		// GetPeriodEnd
		private string PeriodEnd(DataTable dt, string sDefaultPeriod) {
			string result = string.Empty;
			// Mirrors PeriodStart. It starts from "100000" and keeps the largest PeriodTo that is
			// at least that value, so values below 100000 never replace it.
			string sPeriodEnd = "100000";

			for (int i = 0; i < dt.Rows.Count; i++) {
				if ((dt.Rows[i]["PeriodTo"] != null) && !(string.IsNullOrEmpty(dt.Rows[i]["PeriodTo"].ToString())) && (Convert.ToDouble(dt.Rows[i]["PeriodTo"].ToString()) >= Convert.ToDouble(sPeriodEnd))) sPeriodEnd = dt.Rows[i]["PeriodTo"].ToString();
			}

			// The result is the higher of the scanned maximum and sDefaultPeriod. For example,
			// rows 100200 and 100500 with default 100300 give "100500".
			if (string.IsNullOrEmpty(sPeriodEnd)) result = sDefaultPeriod;
			else if (Convert.ToDouble(sPeriodEnd) < Convert.ToDouble(sDefaultPeriod)) result = sDefaultPeriod;
			else result = sPeriodEnd;

			return result;
		}

		// GetCycleIn
		private string GetCycleIn(DataTable dt, string sDefaultCycleIn) {
			// Starts from the default and appends each comma-separated cycle code not yet present,
			// using ',' between codes so the result fits inside IN('...'). For example, default A
			// with rows "B,A" and "C" gives A','B','C. Items are not trimmed, so "B, C" adds " C"
			// as a code distinct from "C".
			string sCycle = sDefaultCycleIn;
			string[] arrCycle = null;

			foreach (DataRow dr in dt.Rows) {
				if ((dr["Cycle"] != null) && !(string.IsNullOrEmpty(dr["Cycle"].ToString()))) {
					arrCycle = dr["Cycle"].ToString().Trim().Split(',');

					if ((arrCycle != null) && (arrCycle.Length > 0)) {
						foreach (string sItem in arrCycle) {
							// The membership test splits the growing sCycle each time, so codes
							// added from earlier rows are also treated as duplicates.
							if (sItem != "" && Array.IndexOf(sCycle.Split(new string[] { "','" }, StringSplitOptions.None), sItem) < 0) sCycle = sCycle + "','" + sItem;
						}
					}
				}
			}

			return sCycle;
		}
	}
}
