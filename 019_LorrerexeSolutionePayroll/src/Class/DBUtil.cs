using System.Data;

namespace Lorrerex.eSolution.Class
{
    public static class DBUtil
    {
        /// <summary>The data set in the FlexCel template; the page base's fill is private to it and the bool is untold.</summary>
        public static byte[] ExportExcel(DataSet ds, bool flag, string template, string root, string sheet) => throw WebBlock.Untold("DBUtil.ExportExcel");
    }
}
