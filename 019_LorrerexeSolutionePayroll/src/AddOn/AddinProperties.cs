/*
 * Declares two report enumerations: output formats numbered from 1 and report layouts numbered
 * from 0.
 */
using System.Drawing;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.Solution.Shared.Payroll;
using Lorrerex.eSolution.ePayroll.AddOn;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Web;
using Color = System.Drawing.Color;


namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public enum ReportFormat
    {
        Excel = 1,
        /// <summary>
        /// Takes the implicit value 2 because Excel starts at 1, so Text becomes 3 and no member
        /// equals 0, the default of an unset ReportFormat.
        /// </summary>
        PDF,
        Text
    }
    public enum ReportType
    {
        GetStarted = 0,
        MultipleSheet = 1,
        PivotTable =2,
        ColumnGenerate=3
    }
}
