/*
 * Crystal Reports cache entry that creates a fresh CRCashList document on each CreateReport call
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
	public class CachedCRCashList : Component, ICachedReport
	{

		public CachedCRCashList()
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
            // Ignores assigned values, so the getter always returns false.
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
            // A new report instance is created on each call, so no document is reused between
            // calls.
            CRCashList rpt = new CRCashList();
            rpt.Site = this.Site;
            return rpt;
        }

        /// <summary>
        /// Always yields null, whatever request is passed in.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;
			return key;
        }
	}
}
