/*
 * Wraps an embedded Crystal Reports payslip layout as a strongly typed report and pairs it with a
 * cache component. CRPaySlipGARRIVIKDirectPrint names its .rpt resource and exposes its sections
 * and its single parameter field by fixed position in the loaded report definition. Those
 * accessors are only correct while the .rpt keeps that same order.
 * CachedCRPaySlipGARRIVIKDirectPrint implements ICachedReport. Its CreateReport returns a fresh
 * report that carries this component's Site, and its cache settings are constants whose setters
 * discard any value.
 */
namespace Lorrerex.eSolution.ePayroll.Reports
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;

    /// <summary>
    /// Summary description for CRPaySlipGARRIVIKDirectPrint.
    /// </summary>
    public class CRPaySlipGARRIVIKDirectPrint : CrystalDecisions.CrystalReports.Engine.ReportClass
    {
        /// <summary>
        /// The constructor does no work; the report content is found through ResourceName and
        /// FullResourceName rather than being set up here.
        /// </summary>
        public CRPaySlipGARRIVIKDirectPrint()
        {
        }

        /// <summary>
        /// Short file name of the embedded .rpt. The getter always returns this constant and the
        /// empty setter ignores assignments, so renaming the .rpt means changing this string.
        /// </summary>
        public override string ResourceName
        {
            get
            {
                return "CRPaySlipGARRIVIKDirectPrint.rpt";
            }
            set
            {
            }
        }



        /// <summary>
        /// Always true; as with the other overrides in this class, assigning a value has no effect.
        /// </summary>
        public override bool NewGenerator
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
        /// Joins the namespace Lorrerex.eSolution.ePayroll.Reports to the ResourceName value, so
        /// the two strings must change together.
        /// </summary>
        public override string FullResourceName
        {
            get
            {
                return "Lorrerex.eSolution.ePayroll.Reports.CRPaySlipGARRIVIKDirectPrint.rpt";
            }
            set
            {
            }
        }

        /// <summary>
        /// Section accessors read ReportDefinition.Sections by index, not by name, so each property
        /// is correct only while the .rpt keeps its sections in this order. Browsable(false) and
        /// hidden serialization keep these properties out of the designer property grid and out of
        /// designer-serialized code.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section1
        {
            get
            {
                // Index 0 is the first section in the report definition.
                return this.ReportDefinition.Sections[0];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section2
        {
            get
            {
                return this.ReportDefinition.Sections[1];
            }
        }

        /// <summary>
        /// Group headers run from GroupHeaderSection9 at index 2 down to GroupHeaderSection0 at
        /// index 11. The number in the name falls as the index rises: header n is at index 11 - n,
        /// so GroupHeaderSection5 is at index 6.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection9
        {
            get
            {
                return this.ReportDefinition.Sections[2];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection8
        {
            get
            {
                return this.ReportDefinition.Sections[3];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection7
        {
            get
            {
                return this.ReportDefinition.Sections[4];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection6
        {
            get
            {
                return this.ReportDefinition.Sections[5];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection5
        {
            get
            {
                return this.ReportDefinition.Sections[6];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection4
        {
            get
            {
                return this.ReportDefinition.Sections[7];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection3
        {
            get
            {
                // Index 8 holds header 3 (11 - 3 = 8).
                return this.ReportDefinition.Sections[8];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection2
        {
            get
            {
                return this.ReportDefinition.Sections[9];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection1
        {
            get
            {
                return this.ReportDefinition.Sections[10];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection0
        {
            get
            {
                return this.ReportDefinition.Sections[11];
            }
        }

        /// <summary>
        /// Index 12 sits between the last group header and the first group footer.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section3
        {
            get
            {
                return this.ReportDefinition.Sections[12];
            }
        }

        /// <summary>
        /// Group footers run the other way, from GroupFooterSection0 at index 13 up to
        /// GroupFooterSection9 at index 22. Footer n is at index 13 + n, so GroupFooterSection4 is
        /// at index 17.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection0
        {
            get
            {
                return this.ReportDefinition.Sections[13];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection1
        {
            get
            {
                return this.ReportDefinition.Sections[14];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection2
        {
            get
            {
                return this.ReportDefinition.Sections[15];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection3
        {
            get
            {
                return this.ReportDefinition.Sections[16];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection4
        {
            get
            {
                // 13 + 4 gives index 17.
                return this.ReportDefinition.Sections[17];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection5
        {
            get
            {
                return this.ReportDefinition.Sections[18];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection6
        {
            get
            {
                return this.ReportDefinition.Sections[19];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection7
        {
            get
            {
                return this.ReportDefinition.Sections[20];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection8
        {
            get
            {
                return this.ReportDefinition.Sections[21];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection9
        {
            get
            {
                return this.ReportDefinition.Sections[22];
            }
        }

        /// <summary>
        /// Indexes 23 and 24 are the last two positions read. The report must define at least 25
        /// sections for every accessor in this class to resolve.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section4
        {
            get
            {
                return this.ReportDefinition.Sections[23];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section5
        {
            get
            {
                return this.ReportDefinition.Sections[24];
            }
        }

        /// <summary>
        /// Exposes the first entry of DataDefinition.ParameterFields, again by position rather than
        /// by name. It is the only parameter accessor in this class.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_NoOfDtl
        {
            get
            {
                return this.DataDefinition.ParameterFields[0];
            }
        }
    }

    /// <summary>
    /// ToolboxBitmap takes the report.bmp icon resource from the assembly that defines
    /// ExportOptions and uses it for the toolbox entry.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedCRPaySlipGARRIVIKDirectPrint : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport
    {
        /// <summary>
        /// The component holds no state of its own; every cache setting below is a constant.
        /// </summary>
        public CachedCRPaySlipGARRIVIKDirectPrint()
        {
        }

        /// <summary>
        /// Always reports the report as cacheable; the setter ignores the value.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get
            {
                return true;
            }
            set
            {
                // Can not set cache status
            }
        }

        /// <summary>
        /// Always false; assignments are discarded.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get
            {
                return false;
            }
            set
            {
                // Can not set ShareDBLogonInfo
            }
        }

        /// <summary>
        /// Uses the library's default cache timeout constant instead of a value specific to this
        /// report.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.TimeSpan CacheTimeOut
        {
            get
            {
                return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set
            {
                // Can not set cache timeout
            }
        }

        /// <summary>
        /// Builds a new CRPaySlipGARRIVIKDirectPrint on every call and gives it this component's
        /// Site. The Site is null when the component has not been sited in a container.
        /// </summary>
        public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
        {
            CRPaySlipGARRIVIKDirectPrint rpt = new CRPaySlipGARRIVIKDirectPrint();
            rpt.Site = this.Site;
            return rpt;
        }

        /// <summary>
        /// Always returns null and never reads the request, so no customized cache key is supplied
        /// for any request.
        /// </summary>
        public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
        {
            
            string key = null;

            return key;
        }
    }
}
