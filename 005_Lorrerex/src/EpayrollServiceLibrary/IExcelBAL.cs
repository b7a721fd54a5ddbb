/*
 * Offers two Excel operations: preparetable turns a DataTable and workbook name into a string, and
 * ConvertToXls takes a prepared string plus a file path and returns a string.
 */
using System.Data;
using System.ServiceModel;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IExcelBAL
    {
        [OperationContract]
        string ConvertToXls(string preparedstring, string filepath);

        [OperationContract]
        string preparetable(DataTable dt, string workbookname);
    }
}
