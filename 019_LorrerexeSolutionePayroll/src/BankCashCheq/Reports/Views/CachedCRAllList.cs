/*
 * Crystal Reports cache entry that creates a fresh CRAllList document on each CreateReport call
 * and gives it this component's Site. It always reports itself as cacheable, never shares database
 * logon info, and uses CachedReportConstants.DEFAULT_TIMEOUT.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Views
{
	[ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
	public class CachedCRAllList : Component, ICachedReport
	{

		public CachedCRAllList()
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
            // The setter ignores the value, so the getter's constant always holds.
            set
            { }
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
            { }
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
            {}
        }

        public virtual ReportDocument CreateReport()
        {
            // A new document is built on every call, so callers never share one instance.
            CRAllList rpt = new CRAllList();
            rpt.Site = this.Site;
            return rpt;
        }

        /// <summary>
        /// Returns null on every call and never reads the request.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;
			return key;
        }
	}
}
