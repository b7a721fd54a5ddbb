/*
 * Gives code a typed handle on one Crystal Reports layout embedded as a resource, so callers can
 * reach its sections and parameters by name instead of by position. Each accessor reads a fixed
 * index from ReportDefinition.Sections or DataDefinition.ParameterFields on every call. The names
 * stay correct only while the order inside the report file matches these numbers. The ReportClass
 * base finds the layout through the resource name properties.
 */
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace Lorrerex.eSolution.ePayroll.Payroll.Reports
{
    public class BonusTrialReport : ReportClass
    { 
        public BonusTrialReport()
        {
        }

        public override string ResourceName
        {
            get
            {
                return "BonusTrialReport.rpt";
            }
            // Writes are ignored, so the same embedded layout is always used whatever a caller
            // assigns.
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Fixed at true for every instance; like the other overrides here, its setter discards any
        /// assignment.
        /// </summary>
        public override bool NewGenerator
        {
            get
            {
                return true;
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Must equal the name under which the .rpt is embedded in the assembly; renaming the
        /// namespace or file without updating this string leaves the layout unfindable.
        /// </summary>
        public override string FullResourceName
        {
            get
            {
                return "Lorrerex.eSolution.ePayroll.Payroll.Reports.BonusTrialReport.rpt";
            }
            set
            {
                // do nothing
            }
        }

		/// <summary>
		/// Browsable(false) and Hidden keep these accessors out of the property grid and out of
		/// designer-generated code. The section accessors cover indexes 0 to 8 in the layout's own
		/// order, so the group 2 footer sits at 5, before the group 1 footer at 6, the reverse of
		/// the headers at 2 and 3. If the report gains, loses or reorders sections, these indexes
		/// return the wrong section or go out of range.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section1
		{
			get
			{
				return ReportDefinition.Sections[0];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section2
		{
			get
			{
				return ReportDefinition.Sections[1];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section GroupHeaderSection1
		{
			get
			{
				return ReportDefinition.Sections[2];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section GroupHeaderSection2
		{
			get
			{
				return ReportDefinition.Sections[3];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section3
		{
			get
			{
				return ReportDefinition.Sections[4];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section GroupFooterSection2
		{
			get
			{
				return ReportDefinition.Sections[5];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section GroupFooterSection1
		{
			get
			{
				return ReportDefinition.Sections[6];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section4
		{
			get
			{
				return ReportDefinition.Sections[7];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section5
		{
			get
			{
				return ReportDefinition.Sections[8];
			}
		}

		/// <summary>
		/// Parameter accessors map positions 0 to 12. For example, setting a value through
		/// Parameter_BONUSCODE writes to whatever parameter the report defines at position 4.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_TITLEPARAM
		{
			get
			{
				return DataDefinition.ParameterFields[0];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_BONUSRUNDATE
		{
			get
			{
				return DataDefinition.ParameterFields[1];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_PAYBONUSBASE
		{
			get
			{
				return DataDefinition.ParameterFields[2];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_BONUSPAYMENTMETHOD
		{
			get
			{
				return DataDefinition.ParameterFields[3];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_BONUSCODE
		{
			get
			{
				return DataDefinition.ParameterFields[4];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_BONUSFACTOR
		{
			get
			{
				return DataDefinition.ParameterFields[5];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_CUTOFFDAY
		{
			get
			{
				return DataDefinition.ParameterFields[6];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_QUERY
		{
			get
			{
				return DataDefinition.ParameterFields[7];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_USERID
		{
			get
			{
				return DataDefinition.ParameterFields[8];
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_PRINTDATETIME
		{
			get
			{
				return DataDefinition.ParameterFields[9];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IParameterField Parameter_MAIN_CODE
		{
			get
			{
				return DataDefinition.ParameterFields[10];
			}
		}

        /// <summary>
        /// These two continue the list at 11 and 12; a new report parameter needs the next free
        /// index, 13.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterField Parameter_VARBONUS_CODE1
        {
            get
            {
                return DataDefinition.ParameterFields[11];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterField Parameter_VARBONUS_CODE2
        {
            get
            {
                return DataDefinition.ParameterFields[12];
            }
        }
    }
}
