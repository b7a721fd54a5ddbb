/*
 * Carries import rows for payroll and tax records into the database, one record per call. The
 * record types are cost centres, CPF pay items, IR8A-style benefit and adjustment rows, share
 * option rows, codes and exchange rates. Each row is mapped onto a business object and written by
 * a data-access class over the connection held in ioConn. Only the AccessToken overload of
 * ImportShareOption opens a connection itself when ioConn is null, and it closes that connection
 * afterward; the other database methods use ioConn as the instance holds it. Benefit rows pass
 * through ComputeResidentValue, whose warnings stop the whole batch, and share option rows are
 * grouped three to a GRPID, with placeholder rows inserted to fill the groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using Lorrerex;


using Lorrerex.DbUtil;
using FlexCel.Core;

using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Copies the cost-centre code, employee number, department, percentage and period into a
        /// new EmployeeCostCentre and inserts it over ioConn. On success the empty string is
        /// returned; any failure reaches the caller only as the rethrown exception.
        /// </summary>
        public string ImportCostCenter(string EmpNo, string cstCode, decimal Percent, string Period, string Department, AccessTokenDB access)
        {
            string result = "";
            try
            {
                EmployeeCostCentreDAL empcstcentre = new EmployeeCostCentreDAL();
                EmployeeCostCentre ECostCentre = new EmployeeCostCentre();
                ECostCentre.CostCentre.Value = cstCode;
                ECostCentre.Employee.No = EmpNo;
                ECostCentre.department.Value = Department;
                ECostCentre.percent = Percent;
                ECostCentre.Period.Value = Period;
                empcstcentre.Insert(ECostCentre,ioConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// Hands the dictionary unchanged to SaveEmployeeEmpPayItemMy over ioConn; failures reach
        /// the caller only as exceptions, not through the returned value.
        /// </summary>
        public bool UpdateCpfReference(Dictionary<string,object> obj)
        {
            bool result = false;
            try
            {
                EmpPayItemMyDAL empcommdal = new EmpPayItemMyDAL();               
                empcommdal.SaveEmployeeEmpPayItemMy(ioConn, obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// dxojb is used only as the search key for loading every stored benefit row of that
        /// employee and year, and those loaded rows are what get validated and written back.
        /// Validation runs over the whole list before any update, so one bad row stops all of them.
        /// </summary>
        public bool ImportIRDX8A(IRDX8A_OBJ dxojb)
        {
            bool result = false;
            string singlevalue = string.Empty;
            ValueInKindDAL irdx8adal = new ValueInKindDAL();

            List<IRDX8A_OBJ> irdx8lisobj = new List<IRDX8A_OBJ>();
            try
            {
                irdx8lisobj = (List<IRDX8A_OBJ>)(object)CollectionHelper.ConvertTo<IRDX8A_OBJ>(irdx8adal.LoadIrdx8AByEmpNoAndYear(dxojb,ioConn));
                // A non-empty warning string becomes the exception message, so in that case no row
                // is updated.
                singlevalue = ComputeResidentValue(irdx8lisobj);
                if (singlevalue.Trim() != string.Empty)
                {
                  
                    throw new Exception(singlevalue);
                }
                for (int i = 0; i < irdx8lisobj.Count; i++)
                {
                    IRDX8A_OBJ obj = irdx8lisobj[i];
                    // Defaults before saving: an empty REC_ID and a null or empty REVISION both
                    // become 1. When OTHER_CPFER holds a value the record indicator is set to T,
                    // and when OTHER_CPFEE holds a value ID_TYPE is set to T.
                    if (obj.REC_ID == string.Empty) obj.REC_ID = "1";
                    if (string.IsNullOrEmpty(obj.REVISION)) obj.REVISION = "1";
                    if (obj.OTHER_CPFER.HasValue)
                    {
                        obj.RECORD_INDICATOR = "T";                     
                    }
                    if (obj.OTHER_CPFEE.HasValue)
                    {
                        obj.ID_TYPE = "T";
                    }
                    
                    irdx8adal.UpdateIRDX8A(obj, ioConn);
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// Saves one adjustment row after forcing a missing or "0" REVISION to 1; the object passed
        /// in is modified before the save.
        /// </summary>
        public bool ImportIR8AADJ(IR8A_ADJ_OBJ dxojb)
        {
            bool result = false;
            string singlevalue = string.Empty;
            ValueInKindDAL irdx8adal = new ValueInKindDAL();

            try
            {
                if (string.IsNullOrEmpty(dxojb.REVISION) || dxojb.REVISION == "0") dxojb.REVISION = "1";

                irdx8adal.UpdateIR8AADJ(dxojb, ioConn);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
       /// <summary>
       /// Inserts the same object irowcount times over dbconn, so each placeholder row carries
       /// whatever GRPID and TYPE obj holds at the call; a count of zero or less inserts nothing.
       /// </summary>
       protected void InsertDefault(ShareOptions obj, int irowcount, ShareOptionsDAL DAL,DbConnect dbconn, int startCount)
        {
            startCount = 0;
            for (; startCount <irowcount; startCount++)
            {
               DAL.Insert(obj, dbconn);
            }
        }
        /// <summary>
        /// Supplies a connection when the instance has none: it opens one from the access token,
        /// stores it in ioConn for the duration of the call, and in finally closes it and resets
        /// ioConn to null. A connection already present in ioConn is used and left open.
        /// </summary>
        public bool ImportShareOption(ShareOptions obj, bool isA8bNoPaging, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool blnCloseDBAfter = false;
            bool result = false;

            try
            {
                if (ioConn == null)
                {
                    blnCloseDBAfter = true;
                    ioConn = new DbConnect();
                    ioConn.OpenConnection(dbtoken);
                }
                ImportShareOption(obj, isA8bNoPaging,ioConn);
                result = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnCloseDBAfter)
                {
                    ioConn.CloseConnection();
                    ioConn = null;
                }
            }
            return result;
        }
        /// <summary>
        /// Recomputes gross amounts and group ids for one employee, year and company's share option
        /// rows, and pads the groups with placeholder rows. Example with paging: 7 A_ESOP rows get
        /// GRPID 1,1,1,2,2,2,3, and two placeholders with GRPID 3 are inserted; if REM then has no
        /// rows, ceil(7/3) = 3 groups each receive 2 REM placeholders.
        /// </summary>
        public bool ImportShareOption(ShareOptions obj,bool isA8bNoPaging,DbConnect dbconn)
        {
            bool result = false;
            string singlevalue = string.Empty;
            ShareOptionsDAL irdx8adal = new ShareOptionsDAL();
            try
            {
            // At least one row must come back, because Rows[0] is read unconditionally; an empty
            // result throws here and the exception is rethrown.
            DataTable dtResult=irdx8adal.LoadEmpNoAndYearAndCompanyCode(obj.EMP_NO,obj.YEAR,obj.COMPANYCODE, dbconn);
            // objRecID is a template built from the first row; its key and company fields are
            // copied onto every placeholder inserted below, with TYPE and GRPID changed for each
            // insert.
            ShareOptions objRecID = new ShareOptions();
            objRecID.EMP_NO = dtResult.Rows[0]["EMP_NO"].ToString();
            objRecID.YEAR = dtResult.Rows[0]["YEAR"].ToString();
            objRecID.TYPE = dtResult.Rows[0]["TYPE"].ToString();
            objRecID.RCB_NO = dtResult.Rows[0]["RCB_NO"].ToString().Trim();
            objRecID.COMPY_NAME = dtResult.Rows[0]["COMPY_NAME"].ToString().Trim();
            objRecID.COMPANYCODE = dtResult.Rows[0]["COMPANYCODE"].ToString().Trim();
            objRecID.REC_ID = dtResult.Rows[0]["REC_ID"].ToString().Trim();
            objRecID.REVISION = dtResult.Rows[0]["REVISION"].ToString().Trim();
            if (string.IsNullOrEmpty(objRecID.REVISION)) objRecID.REVISION = "1";
            // The revision, defaulted to 1 when blank, is copied onto obj so that obj holds the
            // same revision during the updates below.
            obj.REVISION = objRecID.REVISION;
            string shareType = string.Empty;
            DataTable dtShare = new DataTable();
            int irowcount=0;
            bool Isinscount=false;
            // Two passes, first A_ESOP, then REM. The order matters because irowcount is set from
            // the A_ESOP rows and reused when REM has none.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0) shareType = "A_ESOP";
                if (i == 1) shareType = "REM";
                EnumerableRowCollection<DataRow> shareRows = dtResult.AsEnumerable().Where(myRow => myRow.Field<string>("TYPE") == shareType);
                if (shareRows == null || shareRows.Count() == 0)
	            {
                    // The first pass that finds no rows turns irowcount from a row count into a
                    // group count, rounding up: 7 rows give ceil(7/3.0) = 3. Isinscount stops the
                    // division from happening twice. If A_ESOP itself has no rows, irowcount is
                    // still 0, so the paging loop in this branch inserts nothing.
                    if (!Isinscount)
                    {
                        irowcount =(int)Math.Ceiling((irowcount/3.0));
                        Isinscount=true;
                    }
                        objRecID.TYPE = shareType;
                        // Without paging, a type with no rows gets one placeholder in group 1;
                        // with paging, each group from 1 to irowcount gets 2 REM or 3 A_ESOP
                        // placeholders.
                        if (isA8bNoPaging)
                        {
                            objRecID.GRPID = 1;
                            InsertDefault(objRecID, 1, irdx8adal,dbconn,12);
                        }
                        else {
                              int value1 = 1;
                              for(int j = 0; j < irowcount; j++)
                               {
                                    objRecID.GRPID = value1;
                                    if (shareType == "REM") InsertDefault(objRecID, 2, irdx8adal, dbconn, 12);
                                    else InsertDefault(objRecID, 3, irdx8adal, dbconn, 12);
                                    value1++;
                               } 
                        }
                }
                else
	            {
                    dtShare = shareRows.CopyToDataTable<DataRow>();
                
                    if (dtShare != null && dtShare.Rows.Count > 0)
                    {
                        if (dtShare != null && dtShare.Rows.Count > 0)
                        {
                            int dtrowcount = dtShare.Rows.Count;
                            // Only the A_ESOP row count is kept for a later REM pass that finds no
                            // rows; it is still a raw row count here and becomes a group count
                            // only in the empty branch.
                            if (shareType == "A_ESOP") irowcount = dtShare.Rows.Count;
                            for (int j = 0; j < dtShare.Rows.Count; j++)
                            {
                                obj.INC_NO = Convert.ToInt32(dtShare.Rows[j]["INC_NO"]);
                                // Blank cells in the price and share columns are read as 0 instead
                                // of being converted.
                                decimal mkt_val_eso = dtShare.Rows[j]["MKT_VAL_ESO"].ToString() == string.Empty ? (decimal)0 : Convert.ToDecimal(dtShare.Rows[j]["MKT_VAL_ESO"]);
                                decimal mkt_val_sog = dtShare.Rows[j]["MKT_VAL_SOG"].ToString() == string.Empty ? (decimal)0 : Convert.ToDecimal(dtShare.Rows[j]["MKT_VAL_SOG"]);
                                decimal price_so = dtShare.Rows[j]["PRICE_SO"].ToString() == string.Empty ? (decimal)0 : Convert.ToDecimal(dtShare.Rows[j]["PRICE_SO"]);
                                decimal num_share_acq = dtShare.Rows[j]["NUM_SHARE_ACQ"].ToString() == string.Empty ? (decimal)0 : Convert.ToDecimal(dtShare.Rows[j]["NUM_SHARE_ACQ"]);
                                decimal GROSS_ESOP = 0;

                                // Gross gain is (market value at exercise − exercise price) ×
                                // shares acquired, rounded to 2 places by FltRound, and GROSS_SOG
                                // takes the same amount. For A_ESOP the amount is recomputed and
                                // truncated instead: (1.005 − 1.000) × 999 = 4.995 becomes 4.99.
                                obj.GROSS_NQTE = FltRound(Convert.ToDecimal(mkt_val_eso - price_so) * Convert.ToDecimal(num_share_acq), 2);
                                obj.GROSS_SOG = obj.GROSS_NQTE ;

                                decimal EESOP = 0;
                                decimal CSOP = 0;
                                decimal ERIS = 0;
                                if (shareType == "A_ESOP")
                                {
                                    GROSS_ESOP = (mkt_val_eso - price_so) * num_share_acq;

                                    obj.GROSS_NQTE = Math.Truncate((decimal)100 * GROSS_ESOP) / 100;
                                    
                                    obj.GROSS_SOG = obj.GROSS_NQTE;
                                }
                                // EESOP, CSOP and ERIS are written as zero on every row.
                                obj.EESOP = EESOP;
                                obj.CSOP = CSOP;
                                obj.ERIS = ERIS;
                                obj.TYPE = shareType;
                                // The group number is the 1-based row position divided by 3,
                                // rounded up: j = 0..2 give 1, and j = 3 gives 4/3 = 1 plus 1 for
                                // the remainder, so 2.
                                int grpid = (j + 1) / 3;
                                if ((j + 1) % 3 > 0) grpid++;
                                // With paging the computed group is stored; without paging every
                                // row goes into group 1. obj carries INC_NO from the current row
                                // into the update.
                                if (!isA8bNoPaging)
                                {
                                    obj.GRPID = grpid;
                                    irdx8adal.UpdateGRPIDByID(obj,dbconn);
                                }
                                else
                                {
                               
                                    obj.GRPID = 1;
                                    irdx8adal.UpdateGRPIDByID(obj,dbconn);
                                }
                            }

                            // With paging, an incomplete last group is filled to three rows with
                            // placeholders: 7 rows leave 7 % 3 = 1, so 2 placeholders go into
                            // group ceil(7/3.0) = 3. This applies to REM rows as well.
                            if (dtrowcount % 3 > 0 && !isA8bNoPaging)
                            {
                                int startcount = (int)Math.Ceiling(dtrowcount / 3.0);
                                objRecID.GRPID = startcount;
                                objRecID.TYPE = shareType;
                                InsertDefault(objRecID, ((3 - (dtrowcount % 3))), irdx8adal,dbconn, dtrowcount);
                            }
                        }
                    }
                    else
                    {
                        if (isA8bNoPaging)
                        {
                            objRecID.GRPID = 1;
                            InsertDefault(objRecID, 1, irdx8adal,dbconn,12);
                        }
                        else
                        {
                                objRecID.GRPID = 1;
                                objRecID.TYPE = shareType;
                                if (shareType == "REM")
                                    InsertDefault(objRecID, 2, irdx8adal,dbconn,0);
                                else
                                    InsertDefault(objRecID, 3, irdx8adal,dbconn,0);
                        }
                    }
	            }
        }
            result = true;
            }
            catch (Exception ex)
            {
                result = false;
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// Looks up the category's group code and completion codes and applies them to the code row
        /// keyed by category and code. If the lookup returns no rows, those three fields keep
        /// whatever a new Code starts with. When Isupdate is false, IsActive is set to 1 and
        /// UpdateGroupCodeIsActive is called; when it is true, UpdateGroupCode is called and
        /// IsActive is not set.
        /// </summary>
        public bool ImportCodeUpdate(CODE_OBJ keyobj,bool Isupdate)
        {
            bool result = false;
            DataTable dt = new DataTable();
            CategoryDAL catdal = new CategoryDAL();
            CodeDAL codedal = new CodeDAL();
            Code objcode = new Code();
            try
            {
                Category objcat = new Category();
                objcat.Code = keyobj.CATEGORY;
                
                dt = catdal.LoadGroupCodeCodeComplete1AndCodeComplete2ByCode(objcat,ioConn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    objcode.GroupCode = dt.Rows[0]["GROUPCODE"].ToString();
                    objcode.CodeComplete1 = dt.Rows[0]["CODE_COMPLETE1"].ToString();
                    objcode.CodeComplete2 = dt.Rows[0]["CODE_COMPLETE2"].ToString();
                }

                objcode.Category.Code = keyobj.CATEGORY;
                objcode.CODE = keyobj.CODE;
                if (!Isupdate)
                {
                    objcode.IsActive = 1;
                    codedal.UpdateGroupCodeIsActive(objcode, ioConn);
                }
                else
                {
                    codedal.UpdateGroupCode(objcode, ioConn);
                }
                objcat = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// Maps the import row onto ExRateData, with EXCODE as the contract currency and CURR as
        /// the transaction currency, and saves it for the period through UpdateEXCHANGE.
        /// </summary>
        public bool ImportExRateUpdate(EXRATE_OBJ keyobj, bool Isupdate)
        {
            bool result = false;
            DataTable dt = new DataTable();
            ExchangeRateDAL exdal = new ExchangeRateDAL();
            ExRateData objex = new ExRateData();
            try
            {
                objex.PERIOD = keyobj.PERIOD;
                objex.CONTRACT_CURR = keyobj.EXCODE;
                objex.TRANSACT_CURR = keyobj.CURR;
                objex.EXCHANGE_RATE = keyobj.EX_RATE;
                objex.CustomizeCompany = keyobj.CustomizeCompany;
                objex.BOOK_KEEPING_RATE = keyobj.BOOK_KEEPING_RATE;
                exdal.UpdateEXCHANGE(objex, ioConn);
                objex = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// Validates benefit rows and derives their day counts and residence values, returning
        /// every problem as one string of CRLF-prefixed warnings that is empty when all rows pass.
        /// Values are derived only while RESIDENCE_VALUE is 0, so a row that already has a
        /// residence value keeps it. Warnings do not stop the loop, and computed fields are still
        /// set on a row that produced a warning.
        /// </summary>
        protected string ComputeResidentValue(List<IRDX8A_OBJ> list)
        {
            string varwarning = string.Empty;
            for (int i = 0; i < list.Count; i++)
            {
                IRDX8A_OBJ model = list[i];
                // CALENDAR_DAY is recomputed for the row's year on each call and is the divisor in
                // the annual value proration below.
                model.CALENDAR_DAY = CalendarDays(model.YEAR.ToString());
                if ((model.VALUE_OF_FURNITURE > 0 || model.FURNITURE_RENT > 0) && model.RESIDENCE_VALUE == 0)
                {
                    if (model.NO_OF_DAY ==0&& model.OCCP_FROM!=default(DateTime)&&model.OCCP_TO!=default(DateTime))
                    {
                        // Occupation days are counted inclusively. For example, 1 Jan to 31 Jan
                        // gives 30 + 1 = 31. This only runs when the day count is 0 and both dates
                        // are set. Otherwise, while the day count is still 0, the occupation
                        // period is reported as missing.
                        model.NO_OF_DAY = (model.OCCP_TO - model.OCCP_FROM).TotalDays + 1;
                    }
                    else if (model.NO_OF_DAY == 0)
                    {
                        varwarning += "\r\nPeriod of occupation is required.";
                    }
                }
                // Indicator N uses the rent actually paid: residence value = rent to landlord −
                // rent paid by employee, truncated to 2 places, e.g. 12000 − 3000 = 9000. A zero
                // rent, or a rent below the employee's share, adds a warning and leaves the value
                // at 0.
                if (model.FURNITURE_INDICATOR == "N" && model.RESIDENCE_VALUE == 0)
                {
                    if (model.FURNITURE_RENT == 0)
                        varwarning += "\r\nPlease fill in rent paid to landloard (2c)";
                    else if (Convert.ToDouble(model.FURNITURE_RENT) < model.AV_RENT_EMPLOYEE)
                        varwarning += "\r\nRent paid to landlord must > rent paid by employee";
                    else
                    {
                        model.RESIDENCE_VALUE =EmployeeBAL.Truncate( Convert.ToDouble(model.FURNITURE_RENT) - model.AV_RENT_EMPLOYEE,2);
                    }
                }
                // Indicator P prorates the annual value by share count and days occupied, then
                // adds 40% for furniture. Example: 24000 / 2 × (73 / 365) = 2400, furniture 960,
                // employee rent 1000, so the residence value is 2360. A zero share count sets the
                // employer value to 0 instead of dividing.
                if (model.FURNITURE_INDICATOR == "P" && model.RESIDENCE_VALUE == 0)
                {
                    if (model.VALUE_OF_FURNITURE == 0 && model.FURNITURE_RENT == 0)
                    {
                        varwarning += "\r\nEither Annual Value or Rent paid to landlord including rental of Furniture/ Fittings cannot be zero.";
                    }
                    if (model.NO_OF_EMP_SHARE == 0) model.AV_RENT_EMPLOYER = 0;
                    else model.AV_RENT_EMPLOYER=EmployeeBAL.Truncate(model.VALUE_OF_FURNITURE / model.NO_OF_EMP_SHARE * (model.NO_OF_DAY / model.CALENDAR_DAY),2);
                    model.FURNITURE_VALUE = Convert.ToDecimal(EmployeeBAL.Truncate(model.AV_RENT_EMPLOYER * 0.4, 2));
                    if (model.AV_RENT_EMPLOYER + Convert.ToDouble(model.FURNITURE_VALUE) < model.AV_RENT_EMPLOYEE)
                    {
                        varwarning += "\r\nAnnual Value of Premises must more than Rent paid by Employee.";
                    }
                    model.RESIDENCE_VALUE = model.AV_RENT_EMPLOYER + Convert.ToDouble(model.FURNITURE_VALUE) - model.AV_RENT_EMPLOYEE;
                }
                // Indicator F uses the same calculation with furniture at 50%: 2400 gives 1200, so
                // 2400 + 1200 − 1000 = 2600.
                if (model.FURNITURE_INDICATOR == "F" && model.RESIDENCE_VALUE == 0)
                {
                    if (model.VALUE_OF_FURNITURE == 0 && model.FURNITURE_RENT == 0)
                    {
                        varwarning += "\r\nEither Annual Value or Rent paid to landlord including rental of Furniture/ Fittings cannot be zero.";
                    }
                    if (model.NO_OF_EMP_SHARE == 0) model.AV_RENT_EMPLOYER = 0;
                    else model.AV_RENT_EMPLOYER = EmployeeBAL.Truncate(model.VALUE_OF_FURNITURE / model.NO_OF_EMP_SHARE * (model.NO_OF_DAY / model.CALENDAR_DAY), 2);
                    model.FURNITURE_VALUE =Convert.ToDecimal ( EmployeeBAL.Truncate(model.AV_RENT_EMPLOYER * 0.5, 2));
                    if (model.AV_RENT_EMPLOYER + Convert.ToDouble(model.FURNITURE_VALUE) < model.AV_RENT_EMPLOYEE)
                    {
                        varwarning += "\r\nAnnual Value of Premises must more than Rent paid by Employee.";
                    }
                    model.RESIDENCE_VALUE = model.AV_RENT_EMPLOYER + Convert.ToDouble(model.FURNITURE_VALUE) - model.AV_RENT_EMPLOYEE;
                }
                // Any row that ends with a positive residence value must have an address, a
                // 6-character postal code, a nonzero share count and a nonzero day count.
                if (model.RESIDENCE_VALUE > 0)
                {
                    if (model.ADDR1 == string.Empty) varwarning += "\r\nAddress 1 cannot be blank.";
                    if (model.POSTAL == string.Empty) varwarning += "\r\nPostal code cannot be blank.";
                    else
                    {
                        if (model.POSTAL.Length != 6) varwarning += "\r\nPostal code lenght must be 6";
                    }
                    if (model.NO_OF_EMP_SHARE == 0) varwarning += "\r\nNumber of share employee cannot be zero.";
                    if (model.NO_OF_DAY == 0) varwarning += "\r\nNumber of days cannot be zero.";
                }
            }
            return varwarning;
        }
        /// <summary>
        /// Picks up to two community fund codes from religion, race and nationality and writes them
        /// to the two ref strings; every path assigns both, and NONE means no fund. Nationality,
        /// race and religion are trimmed and upper-cased first, so they must not be null. Muslims
        /// always get MOSQ: it goes in the second slot when a SING or SPR Chinese, Indian or
        /// Eurasian also gets CDAC, SINDA or EUCF; otherwise it goes in the first slot with NONE in
        /// the second.
        /// </summary>
        protected void GetFundCode(string sNalitality, DateTime prApprovedDate, string sRace, string
            sReligion,string FundLevy, ref string sFundCode1, ref string sFundCode2,string CustomizeCompany="")
        {
            sNalitality = sNalitality.Trim().ToUpper();
            sRace = sRace.Trim().ToUpper();
            sReligion = sReligion.Trim().ToUpper();
            // The PR flag holds when the approval date's year is after 1900, so a default DateTime
            // counts as no date, or for company DXE when FundLevy is PR. Only the non-Muslim
            // branch reads it.
            bool lPRgreaterThan2 = (prApprovedDate.Year > 1900) || (CustomizeCompany == "DXE" && FundLevy == "PR");

            switch (sReligion)
            {
                //Muslem
                case "MUSLIM":
                    if ((sNalitality == "SING" || sNalitality == "SPR"))
                    {
                        if (sRace == "MALAY")
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                        else if (sRace == "CHIN")
                        {
                            sFundCode1 = "CDAC";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "INDI")
                        {
                            sFundCode1 = "SINDA";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "EURA")
                        {
                            sFundCode1 = "EUCF";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "NONE")
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                        else
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                    }
                    else if ((sNalitality == "SING" || sNalitality == "SPR"))
                    {
                        if (sRace == "MALAY")
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                        else if (sRace == "CHIN")
                        {
                            sFundCode1 = "CDAC";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "INDI")
                        {
                            sFundCode1 = "SINDA";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "EURA")
                        {
                            sFundCode1 = "EUCF";
                            sFundCode2 = "MOSQ";
                        }
                        else if (sRace == "NONE")
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                        else
                        {
                            sFundCode1 = "MOSQ";
                            sFundCode2 = "NONE";
                        }
                    }
                    else
                    {
                        sFundCode1 = "MOSQ";
                        sFundCode2 = "NONE";
                    }

                    break;

                //'Non Muslem
                default:
                    {
                        // Non-Muslims get at most one fund, chosen by race. Because | binds
                        // tighter than &&, each test reads as race matches AND (citizen, SPR or PR
                        // flag); for INDI, FundLevy NONE or PR_ER also qualifies. Example: CHIN
                        // with nationality FORE and an approval date set gives CDAC.
                        if (sRace == "CHIN" && (sNalitality == "SING" || sNalitality == "SPR" || lPRgreaterThan2))
                        {
                            sFundCode1 = "CDAC";
                        }
                        else if (sRace == "MALA" && (sNalitality == "SING" || sNalitality == "SPR") | lPRgreaterThan2)
                        {
                            sFundCode1 = "MOSQ";
                        }
                        else if (sRace == "INDI" && ((sNalitality == "SING" || sNalitality == "SPR" || FundLevy == "NONE")
                            || FundLevy == "PR_ER") | lPRgreaterThan2)
                        {
                            sFundCode1 = "SINDA";
                        }
                        else if (sRace == "EURA" && (sNalitality == "SING" || sNalitality == "SPR") | lPRgreaterThan2)
                        {
                            sFundCode1 = "EUCF";
                        }
                        else
                            sFundCode1 = "NONE";
                        sFundCode2 = "NONE";
                    }

                    break;
            }
        }

        /// <summary>
        /// Adds the retirement age in whole years to the birth date. Convert.ToInt16 rounds the
        /// decimal to the nearest integer with halves to even, so 62.5 gives 62 and 63.5 gives 64.
        /// A default birth date or an age of 0 returns default(DateTime), which a caller can
        /// compare against to detect that no date was produced.
        /// </summary>
        protected DateTime GetRetirementDate(DateTime dob, decimal Retired_age)
        {
            if (dob != default(DateTime))
            {
                if (Retired_age != 0)
                {
                    return Convert.ToDateTime(dob).AddYears(Convert.ToInt16(Retired_age));
                }
            }
            return new DateTime();
        }
    }
}
