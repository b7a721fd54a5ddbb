/*
 * Wraps an embedded Crystal Reports payslip layout as a strongly typed report and pairs it with a
 * cache component. CRPaySlipGARRIVIKNoLine names its .rpt resource and exposes its sections and
 * nine parameter fields by fixed position in the loaded report definition. The group section names
 * here do not follow index order, so a property's name alone does not give its position.
 * CachedCRPaySlipGARRIVIKNoLine implements ICachedReport. Its CreateReport hands out a new report
 * that carries this component's Site, and its cache settings are constants whose setters discard
 * any value.
 */
namespace Lorrerex.eSolution.ePayroll.Reports
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;

    /// <summary>
    /// Summary description for CRPaySlipGARRIVIKNoLine.
    /// </summary>
    public class CRPaySlipGARRIVIKNoLine : CrystalDecisions.CrystalReports.Engine.ReportClass
    {
        /// <summary>
        /// The constructor does no work; the report content is found through the resource name
        /// overrides below.
        /// </summary>
        public CRPaySlipGARRIVIKNoLine()
        {
        }

        /// <summary>
        /// Short file name of the embedded .rpt. The getter returns a constant and the empty setter
        /// discards assignments, so a renamed .rpt needs this string changed.
        /// </summary>
        public override string ResourceName
        {
            get
            {
                return "CRPaySlipGARRIVIKNoLine.rpt";
            }
            set
            {
            }
        }



        /// <summary>
        /// Always true; the setter has no effect.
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
        /// The namespace joined to the ResourceName value; keep both strings in step when either
        /// one changes.
        /// </summary>
        public override string FullResourceName
        {
            get
            {
                return "Lorrerex.eSolution.ePayroll.Reports.CRPaySlipGARRIVIKNoLine.rpt";
            }
            set
            {
            }
        }

        /// <summary>
        /// Every accessor in this class indexes ReportDefinition.Sections or
        /// DataDefinition.ParameterFields by position. Reordering sections or parameters in the
        /// .rpt therefore silently remaps these properties. The attributes hide the properties from
        /// the designer property grid and from designer serialization.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section1
        {
            get
            {
                // Index 0 is the first section of the report definition.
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
        /// Headers 9 through 3 take indexes 2 to 8 in descending order, so header n is at index 11
        /// - n for those seven. The run then breaks, and the last three headers do not follow that
        /// rule.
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
                // Index 8 holds GroupHeaderSection3, the end of the descending run (11 - 3 = 8).
                return this.ReportDefinition.Sections[8];
            }
        }

        /// <summary>
        /// Index 9 holds GroupHeaderSection0, not header 2. The rule 11 - n would predict index 11
        /// for it, so here the name is no guide to position.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection0
        {
            get
            {
                return this.ReportDefinition.Sections[9];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection2
        {
            // Index 10 holds header 2 and index 11 holds header 1, both placed after header 0.
            get
            {
                return this.ReportDefinition.Sections[10];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection1
        {
            get
            {
                return this.ReportDefinition.Sections[11];
            }
        }

        /// <summary>
        /// Index 12 sits between the header run and the footer run.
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
        /// Footers also start out of sequence: GroupFooterSection1 is at index 13,
        /// GroupFooterSection2 at 14 and GroupFooterSection0 at 15.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection1
        {
            get
            {
                return this.ReportDefinition.Sections[13];
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection2
        {
            get
            {
                return this.ReportDefinition.Sections[14];
            }
        }

        /// <summary>
        /// Index 15 holds footer 0, after footers 1 and 2.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection0
        {
            get
            {
                return this.ReportDefinition.Sections[15];
            }
        }

        /// <summary>
        /// From GroupFooterSection3 on, footer n is at index 13 + n, so GroupFooterSection7 is at
        /// index 20 and GroupFooterSection9 is at index 22.
        /// </summary>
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
        /// Indexes 23 and 24 are the last two positions read. The .rpt needs at least 25 sections
        /// for every section accessor to resolve.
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
        /// Parameter accessors begin here. Each one reads a fixed position in
        /// DataDefinition.ParameterFields, so the property is bound to that slot in the .rpt rather
        /// than to the name in the property.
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

        /// <summary>
        /// Index 1, directly after Parameter_NoOfDtl.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_PrintBank
        {
            get
            {
                return this.DataDefinition.ParameterFields[1];
            }
        }

        /// <summary>
        /// Index 2 in the parameter list.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_Country
        {
            get
            {
                return this.DataDefinition.ParameterFields[2];
            }
        }

        /// <summary>
        /// Index 3 in the parameter list.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_OTHIDE
        {
            get
            {
                return this.DataDefinition.ParameterFields[3];
            }
        }

        /// <summary>
        /// Index 4 closes the consecutive run of parameters 0 to 4.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_PrintMidMth
        {
            get
            {
                return this.DataDefinition.ParameterFields[4];
            }
        }

        /// <summary>
        /// Index 6. Indexes 5, 7 and 9 are not exposed by any property in this class, so from here
        /// on the property order does not match consecutive indexes.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_CRPaySlipBankrpt_Country
        {
            get
            {
                return this.DataDefinition.ParameterFields[6];
            }
        }

        /// <summary>
        /// Index 8, stepping past index 7.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_CRPaySlipCYBrpt_Country
        {
            get
            {
                return this.DataDefinition.ParameterFields[8];
            }
        }

        /// <summary>
        /// Index 10, stepping past index 9.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_CRPayslipBankSplitrpt_Company
        {
            get
            {
                return this.DataDefinition.ParameterFields[10];
            }
        }

        /// <summary>
        /// Index 11 is the highest parameter position read, so the report needs at least 12
        /// parameter fields for every accessor to resolve.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_CRPayslipBankSplitrpt_Country
        {
            get
            {
                return this.DataDefinition.ParameterFields[11];
            }
        }
    }

    /// <summary>
    /// ToolboxBitmap takes the report.bmp icon resource from the assembly that defines
    /// ExportOptions and uses it for the toolbox entry.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedCRPaySlipGARRIVIKNoLine : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport
    {
        /// <summary>
        /// The component holds no state of its own; every setting below returns a constant.
        /// </summary>
        public CachedCRPaySlipGARRIVIKNoLine()
        {
        }

        /// <summary>
        /// Always true; the setter drops the value.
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
        /// Returns the library's default timeout constant; assignments have no effect.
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
        /// Builds a new CRPaySlipGARRIVIKNoLine on every call, so callers never share one instance
        /// through this method. It also copies this component's Site, which is null when the
        /// component is unsited.
        /// </summary>
        public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
        {
            CRPaySlipGARRIVIKNoLine rpt = new CRPaySlipGARRIVIKNoLine();
            rpt.Site = this.Site;
            return rpt;
        }

        /// <summary>
        /// Always returns null and never reads the request, so no customized cache key is produced
        /// for any request.
        /// </summary>
        public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
        {
            
            string key = null;

            return key;
        }
    }
}
