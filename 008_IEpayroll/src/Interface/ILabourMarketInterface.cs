/*
 * Declares three labour market contracts. The input model carries query strings, four date
 * strings, the export path, file name, company, user and report type. The file generator builds
 * Excel files in two formats and writes a report to a path. The service fetches format-one data
 * and reads or updates a user's document folder.
 */
using IEpayroll.Models;
using FlexCel.Core;
using IEpayroll.Repositories;

namespace IEpayroll.Interface
{
    public interface ILMSInputModel
    {
        string uQuery { get; set; }    
        string xQuery { get; set; }
        string date1 { get; set; }
        string date2 { get; set; }
        string date3 { get; set; }
        string date4 { get; set; }
        string exportFilePath { get; set; }
        string fileName { get; set; }

        string companyName { get; set; }

        string loginUser { get; set; }

        string rptType { get; set; }
    }

    public interface ILabourMarketFileGenerator
    {
        /// <summary>
        /// Takes the concrete report output model for format two but only the input interface.
        /// </summary>
        ExcelFile CreateLMSFormat2ExcelFile(LMSReportOutputModel data, ILMSInputModel model);
        void GenerateLMSReport(ExcelFile xls, string reportType, string exportFilePath);
        ExcelFile CreateLMSFormat1ExcelFile(LMSFormat1Model data, ILMSInputModel model);

    }

    public interface ILabourMarketReportService
    {
        /// <summary>
        /// Takes the concrete LMSInputModel, not the ILMSInputModel interface.
        /// </summary>
        LMSFormat1Model GetLabourMarketReportFormat1Data(LMSInputModel inputModel);
        string GetUserDocumentFolder(string loginUserID);
        void UpdateUserDocumentFolder(string loginUserID, string folderPath);

    }
}
