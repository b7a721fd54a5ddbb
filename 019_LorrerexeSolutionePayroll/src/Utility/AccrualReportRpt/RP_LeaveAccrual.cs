/*
 * Typed wrapper for the embedded report resource RP_LeaveAccrual.rpt inside the AccrualReportRpt
 * namespace. It always reports NewGenerator as true, and its setters discard assignments. Section1
 * to Section5 return ReportDefinition sections 0 to 4, so a report with fewer sections fails on
 * the higher properties.
 */
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;

namespace Lorrerex.eSolution.ePayroll.Utility.AccrualReportRpt
{
	public class RP_LeaveAccrual : ReportClass
	{
		public RP_LeaveAccrual()
		{
		}

		public override string ResourceName
		{
			get
			{
				return "RP_LeaveAccrual.rpt";
			}
			set
			{
			}
		}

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

		public override string FullResourceName
		{
			get
			{
				return "Lorrerex.eSolution.ePayroll.Utility.AccrualReportRpt.RP_LeaveAccrual.rpt";
			}
			set
			{
			}
		}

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
		public Section Section3
		{
			get
			{
				return ReportDefinition.Sections[2];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section4
		{
			get
			{
				return ReportDefinition.Sections[3];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Section Section5
		{
			get
			{
				return ReportDefinition.Sections[4];
			}
		}
	}
}
