/*
 * Business-layer operations for saved payroll reports and queries. Each public method builds a
 * DbToken from the access token and runs one or more data-access calls through the DbConnect held
 * in zo. It then returns the resulting tables as a DataSet, maps them into ReportCodeM or
 * QueryList lists, or assembles a query string. The methods share one connection rule: when zo is
 * null on entry, the method opens a DbConnect into zo and sets isControl, and in finally it closes
 * it and sets zo back to null. When zo is already set, it is used and left open; LoadQueryResult
 * does the same through OpenDB and CloseDB. Only InsertHeaderReport begins and commits a
 * transaction. The query-string methods combine stored query text, text from ReportDetailBAL's
 * builders, and date clauses derived from a PERIOD string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
	public class ReportMainBAL : BaseBAL, EpayrollServiceLibrary.IReportMainBAL
	{
		public ReportMainBAL()
		{

		}

		public ReportMainBAL(DbConnect dbconnect) : base(dbconnect)
		{

		}

		/// <summary>
		/// Replaces the stored header reports selected by reportUtilObj. All matching rows are
		/// deleted first. Each entry of listobj is then inserted and its report detail updated,
		/// inside one transaction that is committed at the end or rolled back on any exception
		/// before it is rethrown.
		/// </summary>
		public void InsertHeaderReport(List<ReportCodeM> listobj, AccessToken accesstoken,ReportUtility reportUtilObj)
		{
			ReportCodeM reportCodeM = new ReportCodeM();
			ReportMainDAL dal = new ReportMainDAL();
			
			List<ReportCodeM> l = new List<ReportCodeM>();
			int count = 0;
			bool isControl = false;
			try
			{
				// The encryption flag from the token is copied onto an existing connection as well
				// as onto a new one, so both paths carry the same IsEncrypt setting.
				DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

				if (zo != null)
				{
					zo.IsEncrypt = accesstoken.IsEncrypt;
				}

				// With no connection yet, one is opened and a transaction is begun on it, and
				// isControl records that this call must close it again.
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.IsEncrypt = accesstoken.IsEncrypt;
					zo.OpenConnection(token);
					zo.TransBegin();
				}

				// The delete runs before the loop, so an empty listobj leaves no header rows for
				// this report filter once the commit goes through.
				dal.DeleteByReportType(base.zo, reportUtilObj);
				for (int k = 0; k < listobj.Count; k++)
				{
					ReportMain ReportObj = new ReportMain();
					ReportObj.Name = listobj[k].REPORTNAME;
					ReportObj.Type = listobj[k].REPORTYTPE;
					ReportObj.User.UserID = listobj[k].USERID;
					

					reportCodeM = new ReportCodeM();
					// A REPORTID of 0 marks a new entry: an item with REPORTID 0 is given the ID
					// returned by GetNewReportID, while an item with REPORTID 12 is inserted again
					// as 12.
					if (listobj[k].REPORTID != 0)
					{
						reportCodeM.REPORTID = listobj[k].REPORTID;
					}
					else
						reportCodeM.REPORTID = dal.GetNewReportID(zo);
					reportCodeM.REPORTNAME = listobj[k].REPORTNAME;
					reportCodeM.REPORTDESCR = listobj[k].REPORTDESCR;
					reportCodeM.REPORTYTPE = listobj[k].REPORTYTPE;
					reportCodeM.USERID = listobj[k].USERID;
					reportCodeM.SEQUENCE = listobj[k].SEQUENCE;
					reportCodeM.QUERYSTRING = listobj[k].QUERYSTRING;
					
					// The detail update follows the insert for the same reportCodeM, and both go
					// through zo, so they belong to the transaction begun above.
					dal.InsertReportMainFromFixedAll(reportCodeM, zo);
					
					dal.UpdateReportDetail(reportCodeM, zo);
				
					
					
				}

				base.zo.TransCommit();
				
			}
			catch (Exception ex)
			{
				// Any failure in the delete or in the loop rolls back the whole batch, the initial
				// delete included.
				base.zo.TransRollback();
				throw ex;
			}
			finally
			{
				// Only a connection this call opened is closed and cleared; a connection that was
				// already in zo stays open for its owner.
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
			}


		}

		/// <summary>
		/// Returns a DataSet whose single table is the heading table from LoadHeadingTable for the
		/// given report filter, with no conversion.
		/// </summary>
		public DataSet LoadHeadingData(AccessToken accesstoken,ReportUtility reportUtil)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			ReportCodeM obj = new ReportCodeM();
			ReportMainDAL dal = new ReportMainDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				ds.Tables.Add(dal.LoadHeadingTable(reportUtil, accesstoken, zo));
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
				dal = null;
			}

			return ds;
		}

		/// <summary>
		/// Reads the same heading table as LoadHeadingData but maps each row to a ReportCodeM. The
		/// SEQUENCE column is stored in FIELDID and QUERYSTRING in HEADER. A null or empty table
		/// yields an empty list, never null.
		/// </summary>
		public List<ReportCodeM> LoadHeading(AccessToken accesstoken, ReportUtility reportUtil)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportMainDAL dal = new ReportMainDAL();
			DataTable dt = new DataTable();
			List<ReportCodeM> l = new List<ReportCodeM>();
			ReportCodeM rcm;
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				dt = dal.LoadHeadingTable(reportUtil, accesstoken, zo);
				if (dt != null && dt.Rows.Count > 0)
				{
					for (int k = 0; k < dt.Rows.Count; k++)
					{
						rcm = new ReportCodeM();

						// Convert.ToInt32 throws on a DBNull ReportID, and that exception reaches
						// the caller through the rethrow below.
						rcm.REPORTID = Convert.ToInt32(dt.Rows[k]["ReportID"]);
						rcm.FIELDID = dt.Rows[k]["SEQUENCE"].ToString().Trim();
						rcm.USERID = dt.Rows[k]["UserId"].ToString().Trim();
						rcm.HEADER = dt.Rows[k]["QUERYSTRING"].ToString().Trim();
						
						rcm.REPORTYTPE = dt.Rows[k]["ReportType"].ToString().Trim();
						l.Add(rcm);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
			}
			return l;
		}

		
		/// <summary>
		/// Inserts one ReportMain through the data layer. No transaction is begun here.
		/// </summary>
		public void Insert(ReportMain ReportObj,AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportMainDAL dal = new ReportMainDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				dal.Insert(ReportObj, zo);

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Clearing the parameter only drops the local reference; the caller's object is
				// unchanged.
				ReportObj = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}





		}

		/// <summary>
		/// Wraps the ReportCodeMasterDAL table for iExpertId in a new DataSet with exactly one
		/// table.
		/// </summary>
		public DataSet GetQueryExpertReportCodeM(string iExpertId,AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			ReportCodeMasterDAL dal = new ReportCodeMasterDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				ds.Tables.Add(dal.GetQueryExpertReportCodeM(iExpertId, zo));

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{

				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
				dal = null;
			}

			return ds;
		}


		/// <summary>
		/// Returns whatever string GetBQueryString yields for the report's user ID, report ID and
		/// period. The variable companyName only carries that value through, and it starts empty
		/// but is replaced on success.
		/// </summary>
		public string GetBQueryString(ReportMain ReportObj,Period PeriodObj,AccessToken accesstoken)
		{
			string user = ReportObj.User.UserID;
			int reportID = ReportObj.ID;
			string companyName = string.Empty;
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			ReportMainDAL dal = new ReportMainDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				companyName = dal.GetBQueryString(user, reportID, PeriodObj, zo);

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{

				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
			}

			return companyName;
		}

		
	
		/// <summary>
		/// Returns the table that LoadIDandNameandDescriptionByUserID gives for the token's user,
		/// as the only table of a new DataSet.
		/// </summary>
		public DataSet LoadIDandNameandDescriptionbyUserID(AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			ReportMainDAL dal = new ReportMainDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				ds.Tables.Add(dal.LoadIDandNameandDescriptionByUserID(accesstoken.User, zo));

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{

				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
				dal = null;
			}

			return ds;
		}
		/// <summary>
		/// SearchType selects the lookup: "REPORTNAME" matches on Name and "REPORTDESCR" on
		/// Description, both limited to the token's user. The comparison is exact, so any other
		/// value, including "ReportName", adds no table and the caller gets a DataSet with zero
		/// tables.
		/// </summary>
		public DataSet LoadbyUserIDandSearch(Search search, AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			ReportMainDAL dal = new ReportMainDAL();
			ReportMain reportmain = new ReportMain();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				if (search.SearchType == "REPORTNAME")
				{
					reportmain.Name = search.SearchParam;
					reportmain.User = accesstoken.User;
					ds.Tables.Add(dal.LoadByNameandUserID(reportmain, zo));
				}
				else if (search.SearchType == "REPORTDESCR")
				{
					reportmain.Description = search.SearchParam;
					reportmain.User = accesstoken.User;
					ds.Tables.Add(dal.LoadByDescriptionandUserID(reportmain, zo));
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{

				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
				dal = null;
			}

			return ds;
		}
		/// <summary>
		/// Selection "XQUERY", compared exactly, uses the selection-and-type lookup. Every other
		/// Selection, including null, uses the lookup by type, user and sharing that excludes
		/// XQUERY.
		/// </summary>
		public DataSet LoadIDandNamebyTypeandSelectionOrUser(ReportMain reportmain, AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			ReportMainDAL dal = new ReportMainDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}

				if (reportmain.Selection == "XQUERY")
				{
					ds.Tables.Add(dal.LoadIDandNamebySelectionandTypeandIDmorethan0(reportmain, zo));
					
				}
				else
				{
					ds.Tables.Add(dal.LoadIDandNamebyTypeandUserIDandIsSharedandSelectionNotEqualXquery(reportmain, zo));
					
				}
				
				

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{

				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
				dal = null;
			}

			return ds;
		}

		/// <summary>
		/// Applies the same per-item choice as LoadIDandNamebyTypeandSelectionOrUser to each
		/// ReportMain and folds the results into one table. The first result becomes table 0 and
		/// each later one is merged into it with DataTable.Merge. For three items the DataSet ends
		/// with one table fed by three lookups; for an empty list it has no tables.
		/// </summary>
		public DataSet LoadIDandNamebyListTypeandSelectionOrUser(List<ReportMain> reportmains, AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			DataTable dtemp;
			ReportMainDAL dal = new ReportMainDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				
				for (int k = 0; k < reportmains.Count; k++)
				{
					if (reportmains[k].Selection == "XQUERY")
					{
						dtemp = dal.LoadIDandNamebySelectionandTypeandIDmorethan0(reportmains[k], zo);
					}
					else
					{
						dtemp = dal.LoadIDandNamebyTypeandUserIDandIsSharedandSelectionNotEqualXquery(reportmains[k], zo);
					}
					if (ds.Tables.Count > 0)
					{
						ds.Tables[0].Merge(dtemp);
					}
					else
					{
						ds.Tables.Add(dtemp);
					}
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{

				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
				dal = null;
			}

			return ds;
		}


		/// <summary>
		/// Deletes the report through ReportMainDAL.Delete, with no transaction begun here.
		/// </summary>
		public void Delete(ReportMain ReportObj,AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportMainDAL dal = new ReportMainDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				dal.Delete(ReportObj, zo);

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
		}

		/// <summary>
		/// Passes the ReportCodeM and the reportUtilObj filter to ReportMainDAL.DeleteTitle.
		/// </summary>
		public void DeleteTitle(ReportCodeM obj, AccessToken accesstoken,ReportUtility reportUtilObj)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportMainDAL dal = new ReportMainDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				dal.DeleteTitle(obj, zo,reportUtilObj);

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
		}


		/// <summary>
		/// Builds the column list for the grid from the code-master rows of obj's table. Each row
		/// becomes a ReportCodeM, and rows whose header names a bank field are left out of the
		/// result.
		/// </summary>
		public List<ReportCodeM> LoadColumnGridView(ReportCodeM obj, AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

			ReportCodeMasterDAL dal = new ReportCodeMasterDAL();
			DataTable dt = new DataTable();
			List<ReportCodeM> l = new List<ReportCodeM>();
			ReportCodeM rcm;
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				dt = dal.GetQueryExpertReportCodeMbyTable(obj, zo);
				if (dt != null && dt.Rows.Count > 0)
				{
					for (int k = 0; k < dt.Rows.Count; k++)
					{
						rcm = new ReportCodeM();
						rcm.ID = Convert.ToInt32(dt.Rows[k]["ID"]);
						rcm.CODE = dt.Rows[k]["CODE"].ToString().Trim();
						rcm.HEADER = dt.Rows[k]["HEADER"].ToString().Trim();
						rcm.TABLENAME = dt.Rows[k]["TABLENAME"].ToString().Trim();
						rcm.DATATYPE = dt.Rows[k]["DATATYPE"].ToString().Trim();
						// CODETYPE starts as the DATATYPE text and keeps it only for "DATETIME"
						// columns; every other column gets its code type from
						// GetCodeTypeByColumnName.
						rcm.CODETYPE = dt.Rows[k]["DATATYPE"].ToString().Trim();
						if (rcm.CODETYPE != "DATETIME")
						{
							// obj is reused as the lookup key, so after the loop its COLUMNNAME
							// and TABLENAME hold the values of the last non-DATETIME row, which
							// the caller will see.
							obj.COLUMNNAME = rcm.CODE;
							obj.TABLENAME = rcm.TABLENAME;
							rcm.CODETYPE = dal.GetCodeTypeByColumnName(obj, zo);
						}
						
						rcm.DisplayTable = dt.Rows[k]["DISPLAY"].ToString().Trim();
						// Headers are compared trimmed and upper-cased, so " bank name " and "Bank
						// Name" are both skipped. The empty branch drops these five headers, and
						// every other row is added.
						if (rcm.HEADER.Trim().ToUpper() == "BANK ID" 
							|| rcm.HEADER.Trim().ToUpper() == "BANK ACCOUNT NO"
							|| rcm.HEADER.Trim().ToUpper() == "BANK BRANCH"
							|| rcm.HEADER.Trim().ToUpper() == "DEFAULT BANK NAME"
							|| rcm.HEADER.Trim().ToUpper() == "BANK NAME")
						{ 
						}
						else
							l.Add(rcm);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
			return l;
		}

		/// <summary>
		/// For REPORTYTPE "Q", returns one ReportCodeM per row of the user's query list. Any other
		/// type returns at most one generated entry, built from the first user-access row.
		/// </summary>
		public List<ReportCodeM> LoadQueryListByTypeAndUser(ReportCodeM obj, AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

			ReportCodeMasterDAL dal = new ReportCodeMasterDAL();
			DataTable dt = new DataTable();
			List<ReportCodeM> l = new List<ReportCodeM>();
			UserAccessDAL userAccessDAL = new UserAccessDAL();
			ReportCodeM rcm;
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				// This lookup runs for every type, but for types other than "Q" its table is
				// replaced by the user-access table just below.
				dt = dal.GetQueryListByUserID(obj, zo);
				if (obj.REPORTYTPE != "Q")
				{
					dt = userAccessDAL.GetUserAccessQuery(obj, zo);
					if (dt != null && dt.Rows.Count > 0)
					{
						// Only row 0 is read. "W" takes WAGE_QUERY_TEXT and "U" takes
						// ACCESS_QUERY_TEXT, each with ISSHARED "0" and the caller's REPORTID. For
						// another non-Q type, neither block runs, and the blank ReportCodeM is
						// still added when rows exist.
						rcm = new ReportCodeM();
						if (obj.REPORTYTPE == "W")
						{
							rcm.REPORTNAME = "WQUERY";
							rcm.REPORTDESCR = "HIDE WAGE QUERY";
							rcm.REPORTID = obj.REPORTID;
							rcm.ISSHARED = "0";
							rcm.QUERYSTRING = dt.Rows[0]["WAGE_QUERY_TEXT"].ToString().Trim();
						}
						if (obj.REPORTYTPE == "U")
						{
							rcm.REPORTNAME = "UQUERY";
							rcm.REPORTDESCR = "USER ACCESS QUERY";
							rcm.REPORTID = obj.REPORTID;
							rcm.ISSHARED = "0";
							rcm.QUERYSTRING = dt.Rows[0]["ACCESS_QUERY_TEXT"].ToString().Trim();
						}

						l.Add(rcm);
					}
				}
				else
				{
					if (dt != null && dt.Rows.Count > 0)
					{
						for (int k = 0; k < dt.Rows.Count; k++)
						{
							rcm = new ReportCodeM();
							rcm.REPORTNAME = dt.Rows[k]["REPORTNAME"].ToString().Trim();
							rcm.REPORTDESCR = dt.Rows[k]["REPORTDESCR"].ToString().Trim();
							rcm.REPORTID = Convert.ToInt32(dt.Rows[k]["REPORTID"]);
							rcm.ISSHARED = dt.Rows[k]["ISSHARED"].ToString().Trim();
							rcm.QUERYSTRING = dt.Rows[k]["QUERYSTRING"].ToString().Trim();
							rcm.CUSERID = dt.Rows[k]["USERID"].ToString().Trim();
							l.Add(rcm);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
			return l;
		}

		/// <summary>
		/// Maps each detail row of the report into a ReportCodeM for the query builder, keeping the
		/// order in which the data layer returns the rows.
		/// </summary>
		public List<ReportCodeM> LoadQuerBuilderByReportID(ReportCodeM obj,AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

			ReportCodeMasterDAL dal = new ReportCodeMasterDAL();
			DataTable dt = new DataTable();
			List<ReportCodeM> l = new List<ReportCodeM>();
			ReportCodeM rcm;
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				dt = dal.GetReportDetailByReportID(obj, zo);
				if (dt != null && dt.Rows.Count > 0)
				{
					for (int k = 0; k < dt.Rows.Count; k++)
					{
						rcm = new ReportCodeM();
						rcm.REPORTID = Convert.ToInt32(dt.Rows[k]["REPORTID"]);
						// FIELDID, TABLENAME and OPERATEFLAG keep their surrounding spaces, unlike
						// the trimmed fields around them.
						rcm.FIELDID = dt.Rows[k]["FIELDID"].ToString();
						rcm.TABLENAME = dt.Rows[k]["TABLENAME"].ToString();
						rcm.LEFTFLAG = dt.Rows[k]["LEFTFLAG"].ToString().Trim();
						rcm.COLUMNNAME = dt.Rows[k]["COLUMNNAME"].ToString().Trim();
						rcm.HEADER = dt.Rows[k]["HEADER"].ToString().Trim();
						rcm.OPERATEFLAG = dt.Rows[k]["OPERATEFLAG"].ToString();
						rcm.FIELDTYPE = dt.Rows[k]["FIELDTYPE"].ToString().Trim();
						rcm.FIELDVALUE = dt.Rows[k]["FIELDVALUE"].ToString().Trim();
						rcm.RIGHTFLAG = dt.Rows[k]["RIGHTFLAG"].ToString().Trim();
						rcm.CODEFLAG = dt.Rows[k]["CODEFLAG"].ToString().Trim();
						// Only the last row turns a blank RELTYPE into "---". For rows with "AND",
						// "", "", the middle row stays blank and the last becomes "---".
						if (k == dt.Rows.Count - 1)
						{
							if (dt.Rows[k]["RELTYPE"].ToString().Trim() == "")
								rcm.RELTYPE = "---";
							else
								rcm.RELTYPE = dt.Rows[k]["RELTYPE"].ToString().Trim();
						}
						else
							rcm.RELTYPE = dt.Rows[k]["RELTYPE"].ToString().Trim();
						rcm.WIDTH = dt.Rows[k]["WIDTH"].ToString().Trim();
						// DATATYPE is filled from the FIELDTYPE column, so both properties carry
						// the same text.
						rcm.DATATYPE = dt.Rows[k]["FIELDTYPE"].ToString().Trim();
						rcm.ID = Convert.ToInt32(dt.Rows[k]["ID"]);
						rcm.CODETYPE = dt.Rows[k]["CODETYPE"].ToString().Trim();
						rcm.COLUMNDESCR = dt.Rows[k]["COLUMNDESCR"].ToString().Trim();
						rcm.USERSQL = dt.Rows[k]["USERSQL"].ToString().Trim();
						l.Add(rcm);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
			return l;
		}

		/// <summary>
		/// Runs a report query for one year. Missing query text is first built by QueryBuilder. A
		/// LAST_PAYMENT_DATE clause for the year in PERIOD is then appended, and the rows come back
		/// through EmployeeDAL.GetQueryResult.
		/// </summary>
		public DataSet LoadQueryResult(ReportCodeM obj,AccessToken accesstoken)
		{
			
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			EmployeeDAL dal = new EmployeeDAL();
			bool Payperd = false;
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					OpenDB(token);
				}
				// The builder is constructed after the connection step above, so it receives the
				// zo in use for this call.
				ReportDetailBAL bal = new ReportDetailBAL(zo);
				if (obj.QUERYSTRING == string.Empty)
				{
					obj.QUERYSTRING = bal.QueryBuilder(obj, ref Payperd, accesstoken);
				}

				// Only the first four characters of PERIOD are read, so it must begin with a
				// four-digit year. "202403" gives 2024-01-01 to 2024-12-31 and year 2024, and a
				// shorter string makes Substring throw.
				DateTime pfrom = Convert.ToDateTime(obj.PERIOD.Substring(0, 4) + "-01-01");
				DateTime pto = Convert.ToDateTime(obj.PERIOD.Substring(0, 4) + "-12-31");
				
				Int16 year = Convert.ToInt16(obj.PERIOD.Substring(0, 4));
				// The clause starts with AND, so the query text is expected to already contain a
				// WHERE clause. A row passes when its last payment falls in that year, is NULL,
				// equals 1900-01-01, or lies in a later year.
				obj.QUERYSTRING = obj.QUERYSTRING
									+ "\r\n AND (LAST_PAYMENT_DATE BETWEEN '" + pfrom.ToString("yyyy-MM-dd") + "' AND '" + pto.ToString("yyyy-MM-dd")
									+ "' OR LAST_PAYMENT_DATE IS NULL "
									+ "\r\n OR LAST_PAYMENT_DATE = '1900-01-01' OR " + year.ToString() + " <YEAR(LAST_PAYMENT_DATE))";
				ds.Tables.Add(dal.GetQueryResult(obj, zo));

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					CloseDB();
				}
			}
			return ds;
		}

		/// <summary>
		/// Produces the filter text for a report. It reads the stored text, clears it for query
		/// types "W" and "U", and builds it with QueryBuilder whenever it is empty. For type "W" it
		/// also appends the text built from the report linked to obj.USERID's access record.
		/// </summary>
		public string QueryString(ReportCodeM obj, AccessToken accesstoken)
		{
			
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			
			ReportMainDAL dal = new ReportMainDAL();			
			ReportDetailBAL bal = new ReportDetailBAL(zo);

			bool Payperd = false;
			string queryString = "";
			string wuserAccess = "";
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				// With Customize_Company "LORREVEX", the stored text is never read, so the string
				// always comes from QueryBuilder.
				if (accesstoken.Customize_Company != "LORREVEX")
					queryString = dal.GetQueryStringByReportID(obj, zo);

				if (obj.QUERY_TYPE == "W" || obj.QUERY_TYPE == "U")
					queryString = "";
				
				if (obj.QUERY_TYPE == "W")
				{
					UserAccessDAL useraccessdal = new UserAccessDAL();
					DataTable dtt = useraccessdal.LoadReportIDbyUser(obj.USERID, zo);
					if (dtt != null && dtt.Rows.Count > 0)
					{
						ReportCodeM obj2 = new ReportCodeM();
						// A blank REPORTID, which includes DBNull since its ToString is empty,
						// becomes 0 instead of reaching Convert.ToInt32.
						obj2.REPORTID = dtt.Rows[0]["REPORTID"].ToString().Trim() == string.Empty ? 0 : Convert.ToInt32(dtt.Rows[0]["REPORTID"]);
						wuserAccess = bal.QueryBuilder(obj2, ref Payperd, accesstoken);
					}
				}

				
				if (queryString == string.Empty)
				{
					queryString = bal.QueryBuilder(obj, ref Payperd, accesstoken);
				}

				// The access text is added after the report's own text, so for type "W" the result
				// is the built report filter followed by the access filter.
				queryString += wuserAccess;


			}
			catch (Exception ex)
			{
				// Errors are not rethrown here: the exception message is returned in place of the
				// query string, and finally still closes a connection opened by this call.
				return ex.Message;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}

			return queryString;
		}

		/// <summary>
		/// True only when GetReportByReportName returns a value above 0 for the name; 0 or a
		/// negative value gives false.
		/// </summary>
		public bool HasRecord(string ReportName, AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportMainDAL dal = new ReportMainDAL();
			DataTable dt = new DataTable();
			int i = 0;
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				i = dal.GetReportByReportName(ReportName, zo);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}

			if (i > 0)
				return true;
			else
				return false;

		}

		/// <summary>
		/// Converts the user's query rows into QueryList items and puts a placeholder with ReportId
		/// -999 and description "-" first. With no rows, the list stays empty and carries no
		/// placeholder.
		/// </summary>
		public List<QueryList> GetQueryListByUserID(AccessTokenDB accesstoken)
		{

			
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

			ReportMainDAL dal = new ReportMainDAL();
			DataTable dt = new DataTable();
			List<QueryList> l = new List<QueryList>();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				dt = dal.GetQueryList(accesstoken.User, zo);
				QueryList l1 = new QueryList();


				l1.ReportId = -999;
				l1.ReportDescription = "-";


				if (dt != null && dt.Rows.Count > 0)
				{
					l = (List<QueryList>)CollectionHelper.ConvertTo<QueryList>(dt);
					// Reverse, add, reverse puts the placeholder at index 0 and keeps the other
					// order: [A, B] becomes [B, A], then [B, A, P], then [P, A, B].
					l.Reverse();
					l.Add(l1);
					l.Reverse();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
			return l;
		}

		/// <summary>
		/// Same task as QueryString for AccessTokenDB callers. It has built-in employee filters for
		/// report IDs below -1 and falls back to QueryBuilderDB when no text is found.
		/// </summary>
		public string QueryStringDB(ReportCodeM obj, AccessTokenDB accesstoken)
		{

			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportMainDAL dal = new ReportMainDAL();

			bool Payperd = false;
			string queryString = "";
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}

				// IDs below -1 choose a fixed filter by the report name read from the database,
				// and PERIOD is read as yyyyMM. "202402" gives dt 2024-02-01 and dt2 2024-02-29,
				// because one month is added and one day taken away.
				if (obj.REPORTID < -1)
				{
					string queryKey = dal.GetReportNameByID(obj.REPORTID, zo);
					DateTime dt = new DateTime(Int32.Parse(obj.PERIOD.Substring(0, 4)), Int32.Parse(obj.PERIOD.Substring(4, 2)), 1);
					DateTime dt2 = dt.AddMonths(1).AddDays(-1);
					// ACTIVE keeps employees hired by month end who were terminated on or after
					// the first of the month or who have no termination date.
					if (queryKey == "ACTIVE")
						queryString = " AND ((EMPLOYEE.HIRED_DATE <= '" + dt2.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE >= '"
							+ dt.ToString("yyyy-MM-dd") + "') OR (EMPLOYEE.HIRED_DATE <= '" + dt2.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE IS NULL )) ";
					else
					{
						// ALL returns an empty string at once, skipping the QueryBuilderDB
						// fallback below.
						if (queryKey == "ALL")
							return "";
						// CONF, HIRE and TERM keep employees whose confirm-due, hire or
						// termination date falls within the month. Any other name leaves
						// queryString empty, so the builder below runs.
						if (queryKey == "CONF")
							queryString = " AND ((EMPLOYEE.CONFIRM_DUE_DATE >= '" + dt.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.CONFIRM_DUE_DATE <= '" + dt2.ToString("yyyy-MM-dd") + "')) ";
						else if (queryKey == "HIRE")
							queryString = " AND ((EMPLOYEE.HIRED_DATE >= '" + dt.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.HIRED_DATE <= '" + dt2.ToString("yyyy-MM-dd") + "' )) ";
						else if (queryKey == "TERM")
							queryString = " AND ((EMPLOYEE.TERMINATION_DATE >= '" + dt.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.TERMINATION_DATE <= '" + dt2.ToString("yyyy-MM-dd") + "' )) ";
					}

				}
				else
				{
					// IDs of -1 and above read the stored query text for the report.
					queryString = dal.GetQueryStringByReportID(obj, zo);
				}

				// An empty result from either branch falls back to QueryBuilderDB, whose builder
				// is created here with the opened zo.
				if (queryString == string.Empty)
				{
					ReportDetailBAL bal = new ReportDetailBAL(zo);
					queryString = bal.QueryBuilderDB(obj, ref Payperd, accesstoken);
				}



			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}

			return queryString;
		}

		/// <summary>
		/// Returns two tables by position: the report-writer list at index 0 and the periods from
		/// GetPeriodByYear at index 1.
		/// </summary>
		public DataSet GetReportWriterList(ReportCodeM obj, AccessTokenDB accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportMainDAL dal = new ReportMainDAL();
			DataSet ds = new DataSet();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				ds.Tables.Add(dal.LoadReportWriterList(obj, zo));
				ds.Tables.Add(dal.GetPeriodByYear(obj, zo));
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
			return ds;
		}

		/// <summary>
		/// Table 0 holds the report's main row from ReportMainDAL and table 1 its detail rows from
		/// ReportDetailDAL, both looked up with the same ReportMain.
		/// </summary>
		public DataSet GetReportDetailsByID(ReportMain obj, AccessTokenDB accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

			ReportMainDAL mainDal = new ReportMainDAL();
			ReportDetailDAL reportDetailDal = new ReportDetailDAL();
			ReportCodeMasterDAL reportCodeMasterDAL = new ReportCodeMasterDAL();
			DataSet ds = new DataSet();
			bool isControl = false;

			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}

				ds.Tables.Add(mainDal.GetReportMainByID(obj, zo));
				DataTable dt = reportDetailDal.GetReportDetailByID(obj, zo);
				ds.Tables.Add(dt);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				mainDal = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}

			return ds;
		}

		/// <summary>
		/// Passes the old report ID, the new report's name, description, type, sharing flag, period
		/// range and cycles, and sUserId to ReportDetailDAL.SaveAsNewRpt, and returns its result;
		/// exceptions are rethrown rather than turned into false.
		/// </summary>
		public bool SaveAsNewRpt(string oldReportId, string neweportName, string newReportDesc, string newReportType, string newIsShared,
			string newPFrom, string newPTo, string cycles, string sUserId, AccessTokenDB accesstoken)
		{
			bool result = false;
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportDetailDAL dal = new ReportDetailDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				result = dal.SaveAsNewRpt(oldReportId, neweportName, newReportDesc, newReportType, newIsShared, newPFrom, newPTo, cycles, sUserId, zo);

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}
			}
			return result;
		}

		/// <summary>
		/// Updates one report detail through ReportDetailDAL.UpdateByID; clearing obj afterwards
		/// does not affect the caller's reference.
		/// </summary>
		public void UpateByID(ReportDetail obj, AccessTokenDB accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportDetailDAL dal = new ReportDetailDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				dal.UpdateByID(obj, zo);

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				obj = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
		}

		/// <summary>
		/// Writes a new field ID for each auto ID in sortorder, where the key is the auto ID and
		/// the value the new field ID. Each write runs on its own, and no transaction is begun
		/// here.
		/// </summary>
		public void UpdateFieldIDByAutoID(Dictionary<int, int> sortorder, AccessTokenDB accesstoken)
		{

			
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportDetailDAL dal = new ReportDetailDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				if (sortorder != null && sortorder.Count > 0)
				{
					// Keys are visited as 1 to Count, so only keys in that range are written. For
					// {1:5, 2:3, 7:9}, Count is 3, keys 1 and 2 are updated, and key 7 is never
					// reached.
					for (int k = 1; k <= sortorder.Count; k++)
					{
						int n = 0;
						if (sortorder.TryGetValue(k, out n))
						{
							dal.UpdateFieldIDByID(k, n, zo);
						}
					}
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				sortorder = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}



		}

		/// <summary>
		/// Saves the ReportMain's preview filter through
		/// ReportMainDAL.UpdateReportWriterPreviewFilter.
		/// </summary>
		public void UpdateReportWriterPreviewFilter(ReportMain obj, AccessTokenDB accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			ReportMainDAL dal = new ReportMainDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				dal.UpdateReportWriterPreviewFilter(obj, zo);

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				obj = null;
				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
		}

		/// <summary>
		/// Rebuilds the stored query text for each row that GetQueryMainByChangeEmpID returns for
		/// EmpNo. Non-Q types are written into the user-access profile, and "Q" queries are saved
		/// back through UpdateQueryString.
		/// </summary>
		public void GenerateQueryForAll(string EmpNo, AccessToken accesstoken)
		{
			ReportMainDAL dal = new ReportMainDAL();
			ReportDetailDAL rddal = new ReportDetailDAL();
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					// The database token is built only when this call has to open the connection
					// itself.
					DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				

				// The builder is created after the connection step, so it receives the connection
				// opened above when this call opened one.
				ReportDetailBAL bal = new ReportDetailBAL(zo);
				DataTable dt = dal.GetQueryMainByChangeEmpID(EmpNo, zo);
				if (dt != null && dt.Rows.Count > 0)
				{
					for (int k = 0; k < dt.Rows.Count; k++)
					{
					
						ReportCodeM reportCodeM = new ReportCodeM();
						int reportID = Convert.ToInt32(dt.Rows[k]["REPORTID"]);
						string user = dt.Rows[k]["USERID"].ToString();
						string rptType = dt.Rows[k]["REPORTTYPE"].ToString();
						bool Payperd = false;
						UserAccessDAL UserAccessDAL = new UserAccessDAL();
						EmployeeDAL empdal = new EmployeeDAL();
						reportCodeM.REPORTID = reportID;
						reportCodeM.REPORTYTPE = rptType;
						string queryString = bal.QueryBuilder(reportCodeM, ref Payperd, accesstoken);
						// The built text is trimmed before it is stored in either place.
						queryString = queryString.Trim();

						if (rptType != "Q")
						{
							reportCodeM.QUERYSTRING = queryString;
							// "W" is stored with QUERY_TYPE "Q" and "U" with "Y"; any other non-Q
							// type leaves QUERY_TYPE unset.
							if (rptType == "W")
								reportCodeM.QUERY_TYPE = "Q";
							if (rptType == "U")
								reportCodeM.QUERY_TYPE = "Y";
							reportCodeM.USERID = user;
							
							UserAccessDAL.UpdateUserAccessProfileFromQueryExpert(reportCodeM,zo);
						}
						else
						{
							// Payperd is declared per row, so a true value set by QueryBuilder for
							// one row cannot carry into the next; when it is true, the update is
							// flagged with IsUpdateEmptyString.
							if (Payperd)
								reportCodeM.IsUpdateEmptyString = true;
								
							dal.UpdateQueryString(reportCodeM, zo);
						}
						
					}
				}
			}
			catch (Exception ex)
			{
				// No transaction is begun in this method, so rows updated before a failure stay
				// updated when the exception propagates.
				throw ex;
			}
			finally
			{
				if (isControl)
				{
					// A connection this call opened is closed and cleared; one supplied through zo
					// stays open.
					zo.CloseConnection();
					zo = null;
				}
			}

		}
	}


}
