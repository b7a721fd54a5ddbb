/*
 * Strongly typed Crystal Reports wrapper for the embedded report CRPaySlip_STAD.rpt, plus a
 * cacheable component that creates it. CRPaySlip_STAD exposes the report's sections and parameter
 * fields as properties. Each property reads a fixed position in ReportDefinition.Sections or
 * DataDefinition.ParameterFields, so it stays correct only while the .rpt keeps that order.
 * CachedCRPaySlip_STAD implements ICachedReport, so a report source can ask it for new
 * CRPaySlip_STAD instances and cache them under the library's default timeout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.ReportSource;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    /// <summary>
    /// Derived from our document object model template ReportClass class 
    /// <see cref="CrystalDecisions.CrystalReports.Engine.ReportClass" />.
    /// </summary>
    public class CRPaySlip_STAD : CrystalDecisions.CrystalReports.Engine.ReportClass
    {
        /// <summary>
        /// No setup happens here; the report definition is loaded by ReportClass from the resource
        /// names given below.
        /// </summary>
        public CRPaySlip_STAD() : base() {}

        #region Overridden Properties
        /// <summary>
        /// The setters on these overrides discard any value, so the resource a report loads cannot
        /// be changed at run time.
        /// </summary>
        public override string ResourceName
        {
            get { return "CRPaySlip_STAD.rpt"; }
            set { /* Do Nothing*/ }
        }
        public override bool NewGenerator
        {
            get { return (bool) true; }
            set { /* Do Nothing*/ }
        }
        /// <summary>
        /// This string must match the manifest name under which the .rpt is embedded in the
        /// assembly; if the file is moved or the namespace is renamed without updating it, the
        /// report cannot be found.
        /// </summary>
        public override string FullResourceName
        {
            get { return "Lorrerex.eSolution.ePayroll.Reports.CRPaySlip_STAD.rpt"; }
            set { /* Do Nothing*/ }
        }
        #endregion

        #region Section Properties
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section1                                          
        {
            // Sections are read by index 0 to 6 in the order the report defines them; adding or
            // removing a section in the report designer shifts every property that comes after it.
            get { return ReportDefinition.Sections[0]; } 
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section2                                          
        {
            get { return ReportDefinition.Sections[1]; } 
        }
        
        /// <summary>
        /// Section3 at index 3 sits between this group header at index 2 and the group footer at
        /// index 4.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection1                               
        {
            get { return ReportDefinition.Sections[2]; } 
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section3                                          
        {
            get { return ReportDefinition.Sections[3]; } 
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection1                               
        {
            get { return ReportDefinition.Sections[4]; } 
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section4                                          
        {
            get { return ReportDefinition.Sections[5]; } 
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.CrystalReports.Engine.Section Section5                                          
        {
            get { return ReportDefinition.Sections[6]; } 
        }

        #endregion

        #region Parameter Field Properties
        /// <summary>
        /// Parameters 0 to 5 map one to one onto the first six properties, while the last two
        /// properties read indexes 7 and 9; indexes 6 and 8 have no property here.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_Country                   
        {
            get { return DataDefinition.ParameterFields[0]; }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_PrintBank                 
        {
            get { return DataDefinition.ParameterFields[1]; }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_OTHIDE                    
        {
            get { return DataDefinition.ParameterFields[2]; }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_C_SDF                     
        {
            get { return DataDefinition.ParameterFields[3]; }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_RATE1                     
        {
            get { return DataDefinition.ParameterFields[4]; }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_RATE                      
        {
            get { return DataDefinition.ParameterFields[5]; }
        }
        
        /// <summary>
        /// Both country parameters past index 5 depend on the positions stored in the .rpt, so
        /// reordering parameters there changes which field these return.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_CRPaySlipBankrpt_Country  
        {
            get { return DataDefinition.ParameterFields[7]; }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CrystalDecisions.Shared.IParameterField Parameter_CRPaySlipCYBrpt_Country   
        {
            get { return DataDefinition.ParameterFields[9]; }
        }

        #endregion
    }

    /// <summary>
    /// This is a generated component class.  To use this component, simply 
    /// instantiate a new component class and assign a
    /// strongly typed report document object to its ReportSource property. 
    /// </summary>
    [ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedCRPaySlip_STAD : System.ComponentModel.Component, ICachedReport
    {
        /// <summary>
        /// The component holds no state; every report it hands out comes from CreateReport.
        /// </summary>
        public CachedCRPaySlip_STAD()
	    {
	    }

        #region ICachedReport Implementations
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            // Always reports itself as cacheable, whatever is assigned to the setter.
            get { return true; }
            set { /* Do Nothing*/ }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            // Always returns false, and assignments to the setter are ignored.
            get { return  false; }
            set { /* Do Nothing*/ }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
            // Uses the library's default cache timeout rather than a value of its own.
            get { return CachedReportConstants.DEFAULT_TIMEOUT; }
            set { /* Do Nothing*/ }
        }
        
        /// <summary>
        /// Each call creates a new report instance, so cached or concurrent users never share one
        /// document through this method.
        /// </summary>
        public virtual ReportDocument CreateReport()
        {
            ReportDocument document = new CRPaySlip_STAD();
            // The component's Site is passed to the document, so a designer container that hosts
            // the component also hosts the report.
            document.Site = this.Site;        
            return document;
        }
        
        /// <summary>
        /// No customized cache key is built; a null is returned for every request.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            String key = null;
            return key;
        }
        #endregion
    }
}
