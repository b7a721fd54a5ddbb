/*
 * Provides cache settings for the leave accrual report: it is always cacheable, never shares
 * database logon, and uses the default timeout. CreateReport builds a fresh RP_LeaveAccrual bound
 * to this component's Site. The property setters ignore their values, and the custom cache key is
 * always null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;

namespace Lorrerex.eSolution.ePayroll.Utility.AccrualReportRpt
{
	/// <summary>
	/// Summary description for CachedRP_LeaveAccrual.
	/// </summary>
	[ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
	public class CachedRP_LeaveAccrual : Component, ICachedReport
	{
		public CachedRP_LeaveAccrual()
		{
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		public virtual bool IsCacheable
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		public virtual bool ShareDBLogonInfo
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		public virtual TimeSpan CacheTimeOut
		{
			get
			{
				return CachedReportConstants.DEFAULT_TIMEOUT;
			}
			set
			{

			}
		}

		public virtual ReportDocument CreateReport()
		{
			RP_LeaveAccrual rpt = new RP_LeaveAccrual();
			rpt.Site = Site;
			

			return rpt;
		}

		public virtual string GetCustomizedCacheKey(RequestContext request)
		{
			string key = null;

			return key;
		}
	}
}
