/*
 * Generates labour market survey report files and reads or updates a user's document folder. It
 * works through a repository picked by sSystemType and a LabourMarketReportService over that
 * repository. Callers set the public fields and then call a generate method, which first rebuilds
 * _model, _service and _fileGeneratorService from those fields via GetService. It then fetches
 * data, builds a FlexCel workbook, and saves or prints it according to reportType. The folder
 * methods use GetDBService, which builds only the repository and service, and since fields are
 * read at each call, changes take effect on the next call.
 */
using System;
using System.Configuration;
using System.IO;
using Lorrerex.DB.DomainModelLayer.Databases;
using IEpayroll.Repositories;
using IEpayroll.Services;
using IEpayroll.Models;
using IEpayroll.Interface;
using IEpayroll.Report;
using IEpayroll.Factories;
using IEpayroll.Models.Enum;
using IEpayroll.Helpers;

namespace IEpayroll
{
    public class LabourMarket_Interface
    {
        #region Properties

        /// <summary>
        /// Rebuilt by every GetService call; passed to the service for data and to the file
        /// generator for layout and output settings.
        /// </summary>
        LMSInputModel _model;
        DbParamModel _dbModel;
        ILabourMarketReportService _service;
        ILabourMarketFileGenerator _fileGeneratorService;

        public string uQuery = "";
        public string xQuery = "";
        public string loginUser = "";
        public string date1 = "";
        public string date2 = "";
        public string date3 = "";
        public string date4 = "";
        public string exportFilePath = "";
        public string fileName = "";
        public string reportType = "";
        public string cUserID = "";
        public string TemplateAndPath = "";
        public string sServer = "";
        public string sName = "";
        public string sUser = "";
        public string sPassword = "";
        public string sRepoType = "";
        public string sCountry = "";
        public string sCompanyName = "";
        public string sSystemType = "";

        #endregion Properties

        #region LMS Report Format 1

        /// <summary>
        /// Returns the data model's ErrorMsg on success, which can be non-empty even though the
        /// file was still built and written. On an exception it returns the message, plus the inner
        /// exception's text when one exists.
        /// </summary>
        public string GenerateLMSReportFormat1File()
        {
            string errMsg = "";

            try
            {
                GetService();

                LMSFormat1Model model = _service.GetLabourMarketReportFormat1Data(_model);
                // Captured before the workbook is built; a non-empty value does not stop
                // generation.
                errMsg = model.ErrorMsg;

                FlexCel.Core.ExcelFile excelExportDocument = _fileGeneratorService.CreateLMSFormat1ExcelFile(model, _model);

                _fileGeneratorService.GenerateLMSReport(excelExportDocument, _model.rptType, _model.exportFilePath);

                return errMsg;
            }
            catch (Exception ex)
            {
                //Write Logs
                if (ex.StackTrace != null)
                {
                    // The ?? and Trim calls turn a missing or blank key into "", which skips
                    // logging entirely.
                    string DebugFilePath = (ConfigurationManager.AppSettings["DebugFilePath"] ?? "").Trim();

                    if (DebugFilePath != "" && DebugFilePath != null)
                    {
                        // AppendText creates the debug file if it is missing and adds to its end
                        // otherwise.
                        using (StreamWriter sw = File.AppendText(DebugFilePath))
                        {
                            sw.WriteLine("\r\n" + DateTime.Now.ToString() + " >> Survey Report Error: " + ex.StackTrace.ToString());
                        }
                    }
                }

                // The inner exception is appended through its ToString, so the result includes its
                // type and stack trace.
                if (ex.InnerException != null)
                    return ex.Message + " \r\n"+ ex.InnerException;

                return ex.Message;
            }
        }

        #endregion LMS Report Format 1

        #region LMS Report Format 2

        /// <summary>
        /// Makes the same calls as GenerateLMSReportFormat1File, including the Format1 data and
        /// workbook methods, and handles errors the same way.
        /// </summary>
        public string GenerateLMSReportFormat2File()
        {
            string errMsg = "";

            try
            {
                GetService();

                //1. Get Data
                LMSFormat1Model model = _service.GetLabourMarketReportFormat1Data(_model);
                errMsg = model.ErrorMsg;

                //2. Create Excel File
                FlexCel.Core.ExcelFile excelExportDocument = _fileGeneratorService.CreateLMSFormat1ExcelFile(model, _model);

                //3. Save/Print Excel
                _fileGeneratorService.GenerateLMSReport(excelExportDocument, _model.rptType, _model.exportFilePath);

                return errMsg;
            }
            catch (Exception ex)
            {
                //Write Logs
                if (ex.StackTrace != null)
                {
                    string DebugFilePath = (ConfigurationManager.AppSettings["DebugFilePath"] ?? "").Trim();

                    if (DebugFilePath != "" && DebugFilePath != null)
                    {
                        using (StreamWriter sw = File.AppendText(DebugFilePath))
                        {
                            sw.WriteLine("\r\n" + DateTime.Now.ToString() + " >> Survey Report Error: " + ex.StackTrace.ToString());
                        }
                    }
                }

                if (ex.InnerException != null)
                    return ex.Message + " \r\n"+ ex.InnerException;
                    
                return ex.Message;
            }
        }

        #endregion LMS Report Format 2




        #region User Folder

        /// <summary>
        /// Builds a fresh repository and service, then returns the folder the service reports for
        /// loginUserID. Unlike the generate methods, exceptions propagate to the caller.
        /// </summary>
        public string Get_UserFolder(string loginUserID)
        {
            GetDBService();

            string retVal = _service.GetUserDocumentFolder(loginUserID);

            return retVal;
        }

        /// <summary>
        /// Writes folderPath for loginUserID through a freshly built service; no result or error
        /// text is returned.
        /// </summary>
        public void Update_UserFolder(string loginUserID, string folderPath)
        {
            GetDBService();

            _service.UpdateUserDocumentFolder(loginUserID, folderPath);
        }

        #endregion

        #region Repo, Service
        /// <summary>
        /// Sets only _service and leaves _model and _fileGeneratorService as they were, which is
        /// all the folder calls need.
        /// </summary>
        public void GetDBService()
        {
            ILabourMarketRepository repo = GetRepo();
            _service = new LabourMarketReportService(repo);
        }

        /// <summary>
        /// Copies the connection fields into a new DbParamModel and asks the factory for the
        /// repository that matches the parsed system type.
        /// </summary>
        public ILabourMarketRepository GetRepo()
        {
            _dbModel = new DbParamModel();
            _dbModel.sServer = this.sServer;
            _dbModel.sName = this.sName;
            _dbModel.sUser = this.sUser;
            _dbModel.sPassword = this.sPassword;
            _dbModel.sRepoType = this.sRepoType;

            SystemName sys;
            // The bool result is not checked: an empty or unmatched sSystemType leaves sys as
            // default(SystemName), the value 0, and the match is case-sensitive.
            Enum.TryParse<SystemName>(this.sSystemType, out sys);

            LabourMarketRepositoryFactory repoFactory = new LabourMarketRepositoryFactory();
            ILabourMarketRepository repo = repoFactory.GetLabourMarketRepository(sys, _dbModel);

            return repo;
        }

        private void GetService()
        {
            ILabourMarketRepository repo = GetRepo();

            // Replaced on each call, so a report always uses the field values current at that
            // call.
            _model = new LMSInputModel();
            _model.date1 = this.date1;
            _model.date2 = this.date2;
            _model.date3 = this.date3;
            _model.date4 = this.date4;
            _model.uQuery = this.uQuery;
            _model.xQuery = this.xQuery;
            _model.loginUser = this.loginUser;
            _model.exportFilePath = this.exportFilePath;
            _model.fileName = this.fileName;
            _model.companyName = this.sCompanyName;
            _model.systemType = this.sSystemType;
            _model.rptType = this.reportType;

            _service = new LabourMarketReportService(repo);
            _fileGeneratorService = new LabourMarketFileGenerator();
        }

        #endregion
    }
}
