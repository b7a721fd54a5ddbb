/*
 * Lets the Crystal Reports caching layer create SocsoFrm3 report instances through the
 * ICachedReport interface. Its properties return fixed values and ignore assignments. CreateReport
 * builds a new report on each call and gives it this component's Site.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.Shared;
using CrystalDecisions.ReportSource;
using CrystalDecisions.CrystalReports.Engine;


namespace Lorrerex.eSolution.ePayroll.Payroll.Reports
{
    [ToolboxBitmap(typeof(ExportOptions),"report.bmp")]
    public class CachedSocsoFrm3 : Component , ICachedReport
    {
        public CachedSocsoFrm3()
        {}

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
          get { return true; }
          // The empty setter ignores assignment, so caching always stays on.
          set {}
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
          // Always false, so the report's database logon information is not shared.
          get { return false; }
          set {}
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
          // Timeout always comes from CachedReportConstants.DEFAULT_TIMEOUT; setting it has no
          // effect.
          get { return CachedReportConstants.DEFAULT_TIMEOUT; }
          set {}
        }

        public virtual ReportDocument CreateReport()
        {
            SocsoFrm3 rpt = new SocsoFrm3();
            rpt.Site = Site;
            return rpt;
        }
        
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            // Returns null, so no request-specific key is supplied.
            string key = null;
            return key;
        }
    }
}
