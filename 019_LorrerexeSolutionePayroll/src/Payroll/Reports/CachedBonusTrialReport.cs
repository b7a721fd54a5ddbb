/*
 * Serves BonusTrialReport to the Crystal Reports cache through ICachedReport. Caching is switched
 * on, logon info is not shared, and the timeout is the library default, all as constants whose
 * setters discard writes. CreateReport returns a new BonusTrialReport on each call rather than a
 * kept instance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace Lorrerex.eSolution.ePayroll.Payroll.Reports
{
    [ToolboxBitmapAttribute(typeof(ExportOptions), "report.bmp")]
    public class CachedBonusTrialReport : Component, CrystalDecisions.ReportSource.ICachedReport
    {
        public CachedBonusTrialReport()
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get { return true; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get { return false; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.TimeSpan CacheTimeOut
        {
            get
            {
                return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set
            {
            }
        }

        public virtual ReportDocument CreateReport()
        {
            BonusTrialReport report = new BonusTrialReport();
            // Giving the report this component's Site connects it to the same container services
            // that host the component.
            report.Site = this.Site;
            return report;
        }

        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;

            // Null for every request, since the request is never read, so nothing custom goes into
            // the cache key.
            return key;
        }

    }

}
