using System.Data;

namespace Lorrerex.eSolution
{
    public partial class LeftNew
    {
        /// <summary>
        /// A module's menu file (its MenuItem and Role tables); none ships, so ePayroll builds its own menu.
        /// </summary>
        private string GetMenuFilePath(string sModule)
        {
            return Server.MapPath("~/Menu/" + sModule + ".xml");
        }

        private DataSet GetMenuDataSet(string sModule)
        {
            DataSet dsMenu = new DataSet();
            dsMenu.ReadXml(GetMenuFilePath(sModule));
            return dsMenu;
        }
    }
}
