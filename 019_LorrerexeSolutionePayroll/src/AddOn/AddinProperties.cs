using System.Drawing;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Abstract;

using Lorrerex.eSolution.Classes;
using Lorrerex.Solution.Shared.Payroll;
using Lorrerex.eSolution.ePayroll.AddOn;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Web;
using Color = System.Drawing.Color;
using Lorrerex.eSolution.ePayroll.BO.Helper;

using Lorrerex.eSolution.ePayroll.BO.ProcessControl;
using Lorrerex.eSolution.ePayroll.BO.ENT.ATCAL;
using Lorrerex.eSolution.ePayroll.BO.ENT.Employee;
using Lorrerex.eSolution.ePayroll.BO.ENT.GL;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public enum ReportFormat
    {
        Excel = 1,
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
