using CrystalDecisions.CrystalReports.Engine;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    /// <summary>
    /// What a report page hands the Crystal viewer page (rptCrystalViewer) through the session
    /// ("crViewerParam"): the filled report, the viewer's title and the page the viewer frame maps to.
    /// </summary>
    public class CrystalViewerParam
    {
        public ReportDocument rptData;
        public string rptViewerTitle;
        public string rptMapPath;
    }
}
