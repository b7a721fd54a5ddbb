using System.Data;
using System.IO;
using FlexCel.Report;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.Class
{
    public static class DBUtil
    {
        /// <summary>The data set filled into the FlexCel template (its path under root); the bool and the sheet's name are untold.</summary>
        public static byte[] ExportExcel(DataSet ds, bool flag, string template, string root, string sheet)
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(Path.Combine(root, template.TrimStart('/')));
            using (FlexCelReport fr = new FlexCelReport())
            {
                fr.AddTable(ds);
                fr.Run(xls);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                xls.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
