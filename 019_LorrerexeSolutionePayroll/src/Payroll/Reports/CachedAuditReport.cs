/*
 * Supplies AuditReport instances to the Crystal Reports cache via ICachedReport. Caching is always
 * allowed, database logon info is never shared, and the timeout is the library default;
 * assignments to any of these are dropped. Every CreateReport call returns a freshly built report
 * rather than a stored one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace Lorrerex.eSolution.ePayroll.Payroll.Reports
{
    [ToolboxBitmapAttribute(typeof(ExportOptions), "report.bmp")]
    public class CachedAuditReport : Component, CrystalDecisions.ReportSource.ICachedReport
    {
        public CachedAuditReport()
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
            AuditReport report = new AuditReport();
            // Copying the Site lets the created report use the services of the container that
            // hosts this component.
            report.Site = this.Site;
            return report;
        }

        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;

            // Null is returned for every request, which leaves the cache key entirely to the
            // caching layer.
            return key;
        }

    }

}
