/*
 * Makes the CRUOBY2K report available for caching by implementing ICachedReport on a component.
 * Its cache settings are fixed values with no-op setters. CreateReport constructs a new CRUOBY2K
 * every time it is called.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;
using System;
using System.ComponentModel;
using System.Drawing;


namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Views
{
    [ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
    public class CachedCRUOBY2K : Component, ICachedReport
    {
        public CachedCRUOBY2K()
        {
        }

        /// <summary>
        /// True regardless of what is assigned.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

        /// <summary>
        /// False, so database logon info is not shared among cached reports.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

        /// <summary>
        /// Always CachedReportConstants.DEFAULT_TIMEOUT; assigned values are dropped.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
            CRUOBY2K rpt = new CRUOBY2K();
            // Copies this component's Site onto the new report.
            rpt.Site = Site;
            return rpt;
        }

        /// <summary>
        /// Gives null, meaning no custom cache key is supplied.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;
            return key;
        }
    }
}
