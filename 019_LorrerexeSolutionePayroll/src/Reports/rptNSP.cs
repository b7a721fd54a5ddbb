#pragma warning disable 1591

namespace Lorrerex.eSolution.ePayroll.Reports
{
    using System;
    using System.ComponentModel;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.ReportSource;
    using CrystalDecisions.Shared;
    
    /// <summary>
    /// rptNSP 的摘要说明。
    ///</summary>
    public class rptNSP : ReportClass
    {
        /// <summary>
        /// Adds no setup of its own beyond the ReportClass constructor.
        /// </summary>
        public rptNSP() : base() {}
        
        public override string ResourceName
        { 
            // Short name of the embedded .rpt resource; the empty setter discards any assigned
            // value, so the name cannot change.
            get { return "rptNSP.rpt"; }
            set { }
        } 
        
        public override bool NewGenerator
        { 
            // Returns true whatever is assigned, because the setter is empty.
            get { return true; }
            set { }
        } 
        
        public override string FullResourceName
        { 
            // Namespace-qualified resource name of the report; it has to match the manifest name
            // the .rpt is embedded under for the report to be found.
            get { return "Lorrerex.eSolution.ePayroll.Reports.rptNSP.rpt"; }
            set { }
        } 
        
        // BEGIN Designer Generated Code
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section1
        {
            get
            {
                // Section properties map to ReportDefinition.Sections by position: Section1 is
                // index 0 and Section5 is index 6, with the group header at 2 and the group footer
                // at 4 between the numbered sections.
                return this.ReportDefinition.Sections[0];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section2
        {
            get
            {
                return this.ReportDefinition.Sections[1];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section GroupHeaderSection1
        {
            get
            {
                // Index 2 sits between Section2 (index 1) and Section3 (index 3), so the group
                // header lies between those two in report order.
                return this.ReportDefinition.Sections[2];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section3
        {
            get
            {
                return this.ReportDefinition.Sections[3];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section GroupFooterSection1
        {
            get
            {
                // Index 4 places the group footer after Section3 and before Section4 (index 5).
                return this.ReportDefinition.Sections[4];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section4
        {
            get
            {
                return this.ReportDefinition.Sections[5];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section5
        {
            get
            {
                return this.ReportDefinition.Sections[6];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_PERIOD
        {
            get
            {
                // Parameter properties read DataDefinition.ParameterFields by position, from
                // PERIOD at 0 through VARIABLEMONTH at 8; reordering the parameters in the .rpt
                // shifts every property onto a different field.
                return this.DataDefinition.ParameterFields[0];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_PRINTDATE
        {
            get
            {
                return this.DataDefinition.ParameterFields[1];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_MONTH1
        {
            get
            {
                // MONTH1 to MONTH6 occupy the consecutive indexes 2 through 7; for example, MONTH4
                // is index 5.
                return this.DataDefinition.ParameterFields[2];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_MONTH2
        {
            get
            {
                return this.DataDefinition.ParameterFields[3];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_MONTH3
        {
            get
            {
                return this.DataDefinition.ParameterFields[4];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_MONTH4
        {
            get
            {
                return this.DataDefinition.ParameterFields[5];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_MONTH5
        {
            get
            {
                return this.DataDefinition.ParameterFields[6];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_MONTH6
        {
            get
            {
                return this.DataDefinition.ParameterFields[7];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_VARIABLEMONTH
        {
            get
            {
                // Index 8 is the last of the nine parameter fields named in this class.
                return this.DataDefinition.ParameterFields[8];
            }
        }
        
        // END Designer Generated Code
    }


    /// <summary>
    /// Sets the designer toolbox icon from the report.bmp resource located through the
    /// ExportOptions type; it has no effect at run time.
    /// </summary>
    [System.Drawing.ToolboxBitmapAttribute(typeof(ExportOptions), "report.bmp")]
    public class CachedrptNSP : Component, ICachedReport
    {
        public CachedrptNSP()
        {
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        { 
            // Marks reports from this factory as cacheable; the setter ignores any assignment.
            get { return true; } 
            set { } 
        } 
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        { 
            // Returns false whatever is assigned, because the setter is empty.
            get { return false; } 
            set { } 
        } 
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {  
            // Uses the library's default timeout constant instead of a value of its own;
            // assignments are ignored.
            get { return CachedReportConstants.DEFAULT_TIMEOUT; } 
            set { } 
        } 

        public virtual ReportDocument CreateReport()
        {
            // Each call builds a new rptNSP, so callers never share one report instance through
            // this method.
            rptNSP rptH = new rptNSP();
            // Passes this component's Site on to the report; Site is null when the component is
            // not sited.
            rptH.Site = this.Site;
            return rptH;
        }

        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            // Returns null for every request, so no request-specific cache key is built here.
            string key = null;
            return key;
        }

    }


    /// <summary>
    /// Every field is static, so values set while preparing one report stay visible to any later
    /// request or user in the same application domain until they are overwritten.
    /// </summary>
    public static class RptParam
    {
        #region  ..Params..

        /// <summary>
        /// The report currently being prepared, shared by all callers like the rest of this class.
        /// </summary>
        public static ReportType currReport;

        // CRPrompt Display Report Description
        public static string SelectionPeriod = "";

        // For ICL Report

        public static string ApprovedBy = "";
        /// <summary>
        /// Approval details start as empty strings and stay empty until a caller assigns them.
        /// </summary>
        public static string ApprovedPos = "";
        public static string ApprovedDate = "";
        public static string ApprovedMonth = "";
        public static string ApprovedYear = "";

        /// <summary>
        /// The ICL person count and its income and tax totals start at zero; the RDA, termination,
        /// Thai and non-Thai groups below follow the same pattern of count, income total and tax
        /// total.
        /// </summary>
        public static int ICL_PERSON = 0;
        public static double ICL_TOT_INC = 0.00;
        public static double ICL_TOT_TAX = 0.00;

        //value to hold period display as month
        public static string PeriodMonth = "";

        // For RDA Report

        public static int RDA_PERSON = 0;
        public static double RDA_TOT_INC = 0.00;
        public static double RDA_TOT_TAX = 0.00;

        // For Termination Report

        public static int TERM_PERSON = 0;
        public static double TERM_TOT_INC = 0.00;
        public static double TERM_TOT_TAX = 0.00;

        // For Thai Report

        public static int THAI_PERSON = 0;
        public static double THAI_TOT_INC = 0.00;
        public static double THAI_TOT_TAX = 0.00;

        // For Non-Thai Report

        public static int NON_THAI_PERSON = 0;
        public static double NON_THAI_TOT_INC = 0.00;
        public static double NON_THAI_TOT_TAX = 0.00;

        // For Surcharge PT Report

        public static double SURCHARGE = 0.00;

        /// <summary>
        /// Stays empty until a caller assigns a payment date.
        /// </summary>
        public static string PaymentDate = "";

        public static string Condition = "";

        //value to hold selected cycles for tax report
        public static string SelectionCycles = "";
        
        /// <summary>
        /// Starts false; because the field is static, once it is set to true it stays true for all
        /// later requests until it is reset.
        /// </summary>
        public static bool GeneratePaySlip = false;
        
        public static string CycleAlias = "";
        #endregion
    }
}
#pragma warning restore 1591
