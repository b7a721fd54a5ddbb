/*
 * Serves external callers, which set public instance fields and static TBS fields and then call
 * one of the DispId-tagged methods. Those methods produce a bonus workbook, IRA JSON, an ADT
 * report file, or OED data. Each copies the relevant fields into a QueryModel, often with an
 * InputModel or ParamModel. It opens a connection whose database name is the static Path when set
 * and sName otherwise, and hands it to a creator whose builder is chosen by sCountry or fixed to
 * the IRAS one. The static fields are shared by every instance in the process, and error handling
 * differs per method: some throw, some return a fallback value, and BindADTReport only records the
 * message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FlexCel.Core;
using Lorrerex.DB.DomainModelLayer.Databases;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Creators;
using IEpayroll.Models;
using IEpayroll.Interfaces;
using IEpayroll.Report;
using IEpayroll.Factories;
using IEpayroll.Models.IrasIr21;
using IEpayroll.Creators.IrasIr21;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Builders.IrasIr21;
using Newtonsoft.Json;

namespace IEpayroll
{
    public class EpayrollInterface
    {
        #region propeties
        //entry points/variables to be use by 3rd party vendors
        public string cUserID = "";
        /// <summary>
        /// Copied into InputModel.TEMPLATE_FILENAME_AND_PATH by every method here except
        /// GetIraJson.
        /// </summary>
        public string TemplateAndPath = "";
        public string CompanyName = "";
        public string sServer = "";
        public string sName = "";
        public string sUser = "";
        public string sPassword = "";
        public string sRepoType = "";
        public string sCountry = "";
        public string sPath = "";
        /// <summary>
        /// When true, BindADTReport calls EncryptADT on sPath after the report has been written
        /// there.
        /// </summary>
        public bool bEncrypt = false;
        /// <summary>
        /// Passed as the string model.isDBEncrypt by BindADTReport, GenerateOEDDataForAPI and
        /// GetOEDData; defaults to "F".
        /// </summary>
        public string sDBEncrypt = "F";
        public string sDBEncryptPhraseLevel = "";
        public string MultiCurrencyCode = "";
        public string sEmployeeList = "";
        public string sYear = "";
        /// <summary>
        /// Used only by GetIraJson, which copies it and the period fields below into the IRA
        /// parameter model.
        /// </summary>
        public int iLastYear = 0;
        public string sFromPeriod = "";
        public string sToPeriod = "";
        public string sFromLastPeriod = "";
        public string sToLastPeriod = "";
        public bool IsAddNew = false;
        public string sCompanyCode = "";
        IDatabase db;
        private IDBMS idbms = null;
        /// <summary>
        /// Holds the last caught message and persists between calls on the same instance;
        /// GetIraJson returns it as its result on failure.
        /// </summary>
        private string errMsg = string.Empty;

        //TBS or DLL PROPERTIES
        #region TBS
        public static string Path = "";
        public static string cQuery = "";
        public static string uQuery = "";
        public static string xQuery = "";
        public static string wQuery = "";
        public static string cOpsQuery = "";
        public static string isHideWage = "";
        public static string Year = "";
        public static string Month = "";
        public static string Cycle = "";
        #endregion


        #endregion

        /// <summary>
        /// Returns the FlexCel workbook built from the bonus payout rows. Database.Create and
        /// DbFactory.Get run before the try, so an exception there reaches the caller without the
        /// finally. From OpenConnection on, every exit closes and disposes the connection,
        /// including a normal return.
        /// </summary>
        [DispId(1)]
        public FlexCel.Core.ExcelFile BindBonusReport()
        {
            // This method has no catch block, so exceptions reach the caller directly.
            IQueryModel model = new QueryModel();
            IInputModel Input = new InputModel();

            model.Path = Path;
            model.cQuery = cQuery;
            model.cOpsQuery = cOpsQuery;
            model.isHideWage = isHideWage;
            model.Year = Year;
            model.Month = Month;
            model.cUserID = cUserID;

            Input.TEMPLATE_FILENAME_AND_PATH = TemplateAndPath;
            Input.COMPANYNAME = CompanyName;

            #region connect db
            // Chooses the database name: with Path "" and sName "PAY" this connects to "PAY",
            // while Path "X" connects to "X" whatever sName holds.
            db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword);

            // One retry with the same arguments when the first Create returns null.
            if (db == null)
            {
                db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword);
            }
            idbms = DbFactory.Get(db);
            try
            {
                this.idbms.OpenConnection();
            #endregion

                // sCountry picks the builder through BuilderFactory.GetBuilder; the creator
                // returns the bonus payout list that GenerateReport lays into the template named
                // in Input.
                IReportCreator ritc = new IReportCreator(BuilderFactory.GetBuilder(sCountry));
                List<IBonusPayoutModel> ds = ritc.Create(idbms, model);

                ReportFlexGenerator sr = new ReportFlexGenerator();
                sr.UserID = cUserID;

                return sr.GenerateReport(ds, Input);
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }
        }

        #region IRA

        /// <summary>
        /// Returns the JSON string from IrasCreator on success and the exception message on
        /// failure, so both outcomes arrive as a plain string. The QueryModel is filled but only
        /// its Path is read here, to pick the database name.
        /// </summary>
        [DispId(3)]
        public string GetIraJson()
        {
            try
            {
                #region TLP properties
                IQueryModel model = new QueryModel();
                model.Path = Path;
                model.cQuery = cQuery;
                model.cOpsQuery = cOpsQuery;
                model.isHideWage = isHideWage;
                model.Year = Year;
                model.Month = Month;
                model.cUserID = cUserID;
                #endregion

                IParamModel iParamModel = new ParamModel();

                // All nine caller-set fields are copied as they are, without checks; empty values
                // reach CreateIr21 unchanged.
                iParamModel.sEmployeeList = sEmployeeList; //List of employees which user selects
                iParamModel.sYear = sYear; //Year User selects
                iParamModel.iLastYear = iLastYear;
                iParamModel.sFromPeriod = sFromPeriod;
                iParamModel.sToPeriod = sToPeriod;
                iParamModel.sFromLastPeriod = sFromLastPeriod;
                iParamModel.sToLastPeriod = sToLastPeriod;
                iParamModel.IsAddNew = IsAddNew;
                iParamModel.sCompanyCode = sCompanyCode;

                #region connect db
                db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword);

                if (db == null)
                {
                    db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                IrasCreator iras = new IrasCreator(new IrasIr21Builder());
                // CreateIr21 runs first with the connection and parameters; ProcessData, which
                // takes no arguments, then produces the returned string.
                iras.CreateIr21(idbms, iParamModel);
                string result = iras.ProcessData();

                return result;
            }
            catch (Exception ex)
            {
                // The message is kept and returned after the finally has closed and disposed the
                // connection.
                errMsg = ex.Message;
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }
            return errMsg;
        }

        #endregion

        #region ADT
        /// <summary>
        /// Writes the ADT report to sPath and, when bEncrypt is set, encrypts it there afterwards.
        /// Returns nothing and catches every exception, leaving only the private errMsg set, so
        /// callers get no sign of failure from this method.
        /// </summary>
        [DispId(4)]
        public void BindADTReport()
        {
            try
            {
                IQueryModel model = new QueryModel();
                IInputModel Input = new InputModel();

                model.Path = Path;
                model.cQuery = cQuery;
                model.uQuery = uQuery;
                model.xQuery = xQuery;
                model.wQuery = wQuery;
                model.cOpsQuery = cOpsQuery;
                model.isHideWage = isHideWage;
                model.Year = Year;
                model.Month = Month;
                model.cUserID = cUserID;
                model.Cycle = Cycle;
                model.isDBEncrypt = sDBEncrypt;
                model.EncryptPhraseLevel = sDBEncryptPhraseLevel;
                model.MultiCurrencyCode = MultiCurrencyCode;

                Input.TEMPLATE_FILENAME_AND_PATH = TemplateAndPath;
                Input.COMPANYNAME = CompanyName;

                #region connect db
                // The OED and ADT methods pass an extra 0 to Database.Create, which the bonus and
                // IRA methods do not.
                db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword, 0);

                if (db == null)
                {
                    db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword, 0);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                // GetBuilderADT(sCountry) selects the builder; CreateOedDataModel returns the rows
                // that GenerateADTReport writes using the template in Input.
                IReportCreator ritc = new IReportCreator(BuilderFactory.GetBuilderADT(sCountry));
                List<OedDataModel> ds = ritc.CreateOedDataModel(idbms, model);

                ReportFlexGenerator sr = new ReportFlexGenerator();
                sr.UserID = cUserID;

                sr.GenerateADTReport(ds, Input, sPath);
                // Encryption runs only after generation succeeds, since an exception in
                // GenerateADTReport jumps straight to the catch.
                if (bEncrypt)
                {
                    sr.EncryptADT(sPath);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns CreateOed's bool, or false after logging the exception when any step throws.
        /// Unlike BindADTReport and GetOEDData, it does not copy MultiCurrencyCode into the model.
        /// </summary>
        [DispId(5)]
        public bool GenerateOEDDataForAPI()
        {
            bool result = false;

            try
            {
                IQueryModel model = new QueryModel();
                IInputModel Input = new InputModel();

                model.Path = Path;
                model.cQuery = cQuery;
                model.uQuery = uQuery;
                model.xQuery = xQuery;
                model.wQuery = wQuery;
                model.cOpsQuery = cOpsQuery;
                model.isHideWage = isHideWage;
                model.Year = Year;
                model.Month = Month;
                model.cUserID = cUserID;
                model.Cycle = Cycle;
                model.isDBEncrypt = sDBEncrypt;
                model.EncryptPhraseLevel = sDBEncryptPhraseLevel;

                Input.TEMPLATE_FILENAME_AND_PATH = TemplateAndPath;
                Input.COMPANYNAME = CompanyName;

                #region connect db
                db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword, 0);

                if (db == null)
                {
                    db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword, 0);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                IReportCreator ritc = new IReportCreator(BuilderFactory.GetBuilderADT(sCountry));
                // The return inside try still passes through the finally, so the connection is
                // closed before the caller sees the result.
                result = ritc.CreateOed(idbms, model, Input);

                return result;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                Utilities.WriteToDebugLog(errMsg, ex);
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Sends caller-supplied OED rows to CreateOed through model.lstOed. Unlike
        /// GenerateOEDDataForAPI, it copies neither sDBEncrypt, sDBEncryptPhraseLevel nor
        /// MultiCurrencyCode into the model. A false return covers both a false from CreateOed and
        /// any exception.
        /// </summary>
        [DispId(5)]
        public bool GenerateOEDDataForAPI_MELRARA(List<OedDataModel> lstOed)
        {
            bool result = false;

            try
            {
                IQueryModel model = new QueryModel();
                IInputModel Input = new InputModel();

                model.Path = Path;
                model.cQuery = cQuery;
                model.uQuery = uQuery;
                model.xQuery = xQuery;
                model.wQuery = wQuery;
                model.cOpsQuery = cOpsQuery;
                model.isHideWage = isHideWage;
                model.Year = Year;
                model.Month = Month;
                model.cUserID = cUserID;
                model.Cycle = Cycle;

                model.lstOed = lstOed;

                Input.TEMPLATE_FILENAME_AND_PATH = TemplateAndPath;
                Input.COMPANYNAME = CompanyName;

                #region connect db
                db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword, 0);

                if (db == null)
                {
                    db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword, 0);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                IReportCreator ritc = new IReportCreator(BuilderFactory.GetBuilderADT(sCountry));
                result = ritc.CreateOed(idbms, model, Input);

                return result;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                Utilities.WriteToDebugLog(errMsg, ex);
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }
            return result;
        }



        #endregion

        /// <summary>
        /// Builds the same model as BindADTReport and returns the OED rows without writing any
        /// file. Exceptions are logged and then rethrown, after the finally has closed the
        /// connection.
        /// </summary>
        [DispId(6)]
        public List<OedDataModel> GetOEDData()
        {
            List<OedDataModel> retVal = new List<OedDataModel>();

            try
            {
                IQueryModel model = new QueryModel();
                IInputModel Input = new InputModel();

                model.Path = Path;
                model.cQuery = cQuery;
                model.uQuery = uQuery;
                model.xQuery = xQuery;
                model.wQuery = wQuery;
                model.cOpsQuery = cOpsQuery;
                model.isHideWage = isHideWage;
                model.Year = Year;
                model.Month = Month;
                model.cUserID = cUserID;
                model.Cycle = Cycle;
                model.isDBEncrypt = sDBEncrypt;
                model.EncryptPhraseLevel = sDBEncryptPhraseLevel;
                model.MultiCurrencyCode = MultiCurrencyCode;

                Input.TEMPLATE_FILENAME_AND_PATH = TemplateAndPath;
                Input.COMPANYNAME = CompanyName;

                #region connect db
                db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword, 0);

                if (db == null)
                {
                    db = Database.Create(this.sServer, !String.IsNullOrEmpty(model.Path) ? model.Path : this.sName, this.sRepoType, this.sUser, this.sPassword, 0);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                IReportCreator ritc = new IReportCreator(BuilderFactory.GetBuilderADT(sCountry));
                // Replaces the empty starting list; on success the returned list is exactly what
                // CreateOedDataModel produced.
                retVal = ritc.CreateOedDataModel(idbms, model);
            }
            catch (Exception ex)
            {
                Utilities.WriteToDebugLog(errMsg, ex);
                throw ex;
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }

            return retVal;
        }
    }
}
