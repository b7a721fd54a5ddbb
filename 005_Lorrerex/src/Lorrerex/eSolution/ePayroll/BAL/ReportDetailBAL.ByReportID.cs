/*
 * Business-layer methods for report detail rows turn the caller's access token into a database
 * token, open a DbConnect, hand the query or write to ReportDetailDAL, and close the connection.
 * Insert and LoadByReportID use the inherited zo connection. They open one only when zo is null
 * and close it only if they opened it, so a caller that already holds zo open can group several
 * calls on one connection. LoadDataListByReportID sets zo from InitConnection and leaves it open.
 * The remaining methods declare a local zo that hides the field, so each one opens and closes its
 * own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
	public partial class ReportDetailBAL : BaseBAL
	{
		/// <summary>
		/// Inserts the items one at a time, in list order, over the same connection. If one insert
		/// throws, the remaining items are skipped and the exception propagates.
		/// </summary>
		public void Insert(List<ReportDetail> listobj,AccessToken accesstoken)
		{
			ReportDetailDAL reportDetailDAL = new ReportDetailDAL();
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			bool isControl = false;
			try
			{
				// isControl records that this call owns the connection, so the finally block
				// closes only a connection opened here and leaves a caller's open zo untouched.
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}

				for (int k = 0; k < listobj.Count; k++)
				{

					reportDetailDAL.Insert(listobj[k], base.zo);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				reportDetailDAL = null;
				listobj = null;

				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}
		}

		public DataTable LoadByReportID(ReportDetail obj,AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DataTable dt = new DataTable();
			ReportDetailDAL reportDetailDAL = new ReportDetailDAL();

			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}

				dt = reportDetailDAL.GetReportDetailByID(obj, base.zo);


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
				reportDetailDAL = null;
				obj = null;

			}
			return dt;
		}


		public List<ReportDetail> LoadDataListByReportID(ReportDetail obj,AccessToken accesstoken)
		{
			bool ControlZo = false;
			// Overwrites the shared zo with whatever InitConnection returns, and nothing in this
			// method closes it.
			zo = InitConnection(accesstoken);
			DataTable dt = new DataTable();
			List<ReportDetail> rs = null;
			ReportDetailDAL reportDetailDAL = new ReportDetailDAL();
			try
			{
				dt = reportDetailDAL.GetReportDetailByID(obj, base.zo);
				// Maps the rows of the DataTable onto ReportDetail objects through
				// CollectionHelper.
				rs = CollectionHelper.ConvertTo<ReportDetail>(dt);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				dt = null;
				reportDetailDAL = null;
				obj = null;

			}
			return rs;
		}



		public DataTable LoadFromSubTableByReportID(ReportDetail obj,AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			// This local hides the inherited zo, so the null check below is always true and the
			// method always opens and then closes its own connection.
			DbConnect zo = null;
			DataTable dt = new DataTable();
			ReportDetailDAL reportDetailDAL = new ReportDetailDAL();

			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}

				dt = reportDetailDAL.GetReportDetailFromSubTableByID(obj, zo);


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
			return dt;
		}

		public int UpdateFromSubTableByID(List<ReportDetail> listobj, ReportDetail obj, AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			DbConnect zo = null;
			DataTable dt = new DataTable();
			ReportDetailDAL reportDetailDAL = new ReportDetailDAL();
			int updatenumber = 0;
			bool isControl = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}

				// The update and the reread by ID run on the same connection. The method returns
				// the count from UpdateByFieldID, not the reloaded rows.
				updatenumber = reportDetailDAL.UpdateByFieldID(listobj, obj, zo);
				dt = reportDetailDAL.GetReportDetailByID(obj, zo);
				listobj = CollectionHelper.ConvertTo<ReportDetail>(dt);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				reportDetailDAL = null;
				obj = null;
				dt = null;

				if (isControl)
				{
					zo.CloseConnection();
					zo = null;
				}

			}

			return updatenumber;
		}



		public bool CheckIsFixedReport(int reportID, AccessToken accesstoken)
		{
			DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
			// Like the other methods with a local zo, this check always runs on a fresh connection
			// that is closed before the boolean is returned.
			DbConnect zo = null;
			ReportDetailDAL dal = new ReportDetailDAL();
			bool isControl = false;
			bool result = false;
			try
			{
				if (zo == null)
				{
					isControl = true;
					zo = new DbConnect();
					zo.OpenConnection(token);
				}
				result = dal.CheckIsFixedReport(reportID, zo);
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
			return result;
		}
	}
}
