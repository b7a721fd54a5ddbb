/*
 * Applies imported employee data to related records and turns an uploaded spreadsheet into a
 * dataset that carries column rules. One method updates or inserts an employee's latest leave and
 * benefit scheme records from an import row. Another expands the employee's stored address columns
 * into five typed address records and writes each one. The third loads the import template for a
 * process and calls ExcellToDataTable, then reshapes the result according to the interface
 * company. Every data-access call receives the shared objLogin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using System.Data.OleDb;
using System.Web.Script.Serialization;
using FlexCel.XlsAdapter;
using System.Text.RegularExpressions;
using FlexCel.Render;
using System.Xml.Linq;
using System.Net.Mail;
using FlexCel.Core;
using Lorrerex.PayrollCore;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Handles the leave part and the benefit part separately, and only when the import row has
        /// at least one column for that part. Each part either updates the employee's latest
        /// existing record of that type or inserts a new one.
        /// </summary>
        public void UpdateLevBefSchemeFromEmployee(DataRow row)
        {
            LeaveBenefitSchemeDAL levBefSchemeDal = new LeaveBenefitSchemeDAL();
            LeavePromoteDAL levPromoteDal = new LeavePromoteDAL();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            ImportModuleDAL importDAL = new ImportModuleDAL();
            // The trimmed employee number is used both to load the existing schemes and as the key
            // of any record inserted below.
            string empNo = row["EMP_NO"].ToString().Trim();
            // Holds the employee's existing scheme rows of both types, told apart by the TYPE
            // column ("L" for leave, "B" for benefit). Both sections below filter this one table.
            DataTable dtOld = levBefSchemeDal.LoadTopOneLeaveBenefit(empNo, objLogin);

            if (row.Table.Columns.Contains("LEAVE_SCHEME") || row.Table.Columns.Contains("LV_EFF_DATE"))
            {
                // Among the leave rows, the one with the latest LV_EFF_DATE is the one updated. If
                // the employee has no leave row, a new one is inserted instead.
                DataRow oldLeaveScheme = dtOld.AsEnumerable().Where(r => r["TYPE"].ToString().Trim() == "L").OrderByDescending(r => r["LV_EFF_DATE"]).FirstOrDefault();
                if (oldLeaveScheme != null)
                {
                    var lvScheme = new LeaveBenefitScheme();
                    lvScheme.ID = Convert.ToInt32(oldLeaveScheme["ID"]);


                    // A new scheme value from the import becomes the current scheme, and the
                    // scheme stored until now becomes the old scheme. A blank cell stores an empty
                    // string here, while the insert path below stores "NONE".
                    if (row.Table.Columns.Contains("LEAVE_SCHEME"))
                    {
                        lvScheme.LEAVE_SCHEME = row["LEAVE_SCHEME"].ToString().Trim();
                        lvScheme.OLD_LV_SCHEME = oldLeaveScheme["LEAVE_SCHEME"].ToString().Trim();
                        lvScheme.ActionCode = oldLeaveScheme["ACTION_CODE"].ToString().Trim();
                    }
                    else
                    {
                        // When only the date column was imported, the current and old scheme
                        // values are copied unchanged from the existing row, so only the date
                        // changes.
                        lvScheme.LEAVE_SCHEME = oldLeaveScheme["LEAVE_SCHEME"].ToString().Trim();
                        lvScheme.OLD_LV_SCHEME = oldLeaveScheme["OLD_LV_SCHEME"].ToString().Trim();
                        lvScheme.ActionCode = oldLeaveScheme["ACTION_CODE"].ToString().Trim();
                    }

                    // An empty date cell stores default(DateTime) rather than keeping the existing
                    // date. The existing date is used only when the column is missing altogether.
                    if (row.Table.Columns.Contains("LV_EFF_DATE"))
                        lvScheme.LV_EFF_DATE = !string.IsNullOrEmpty(row["LV_EFF_DATE"].ToString()) ? Convert.ToDateTime(row["LV_EFF_DATE"]) : new DateTime();
                    else
                        lvScheme.LV_EFF_DATE = !string.IsNullOrEmpty(oldLeaveScheme["LV_EFF_DATE"].ToString().Trim()) ? Convert.ToDateTime(oldLeaveScheme["LV_EFF_DATE"]) : new DateTime();

                    // The existing ID is copied into FK_LV after the scheme update so that the
                    // promote record linked to the same leave row is updated with the same values.
                    levBefSchemeDal.UpdateLeaveScheme(lvScheme, objLogin);
                    lvScheme.FK_LV = lvScheme.ID;
                    levPromoteDal.UpdateByFK_LV(lvScheme, objLogin);
                }
                else
                {
                    // The new leave record starts with action code "N" and old scheme "NONE". A
                    // missing or blank scheme cell also becomes "NONE".
                    var LevBefScheme = new LEV_BEF_SCHEME();
                    LevBefScheme.EMP_NO = empNo;
                    LevBefScheme.LEAVE_SCHEME = row.Table.Columns.Contains("LEAVE_SCHEME") && !string.IsNullOrEmpty(row["LEAVE_SCHEME"].ToString())
                        ? row["LEAVE_SCHEME"].ToString().Trim() : "NONE";
                    LevBefScheme.OLD_LV_SCHEME = "NONE";
                    LevBefScheme.ACTION_CODE = "N";
                    LevBefScheme.TYPE = "L";
                    LevBefScheme.LV_EFF_DATE = row.Table.Columns.Contains("LV_EFF_DATE") && !string.IsNullOrEmpty(row["LV_EFF_DATE"].ToString()) ? Convert.ToDateTime(row["LV_EFF_DATE"]) : new DateTime();


                    // The leave scheme must be inserted first because its returned key becomes
                    // FK_LV, which links the promote row inserted next.
                    LevBefScheme.FK_LV = importDAL.INSERT_LEAVE_SCHEME(LevBefScheme, objLogin);
                    importDAL.INSERT_LEAVE_PROMOTE(LevBefScheme, objLogin);

                }
            }


            // Follows the same pattern as the leave section, using the "B" rows ordered by
            // BF_EFF_DATE. Unlike the leave path, the update copies no action code and touches no
            // promote record.
            if (row.Table.Columns.Contains("BENEFIT_SCHEME") || row.Table.Columns.Contains("BF_EFF_DATE"))
            {
                DataRow oldBenefitScheme = dtOld.AsEnumerable().Where(r => r["TYPE"].ToString().Trim() == "B").OrderByDescending(r => r["BF_EFF_DATE"]).FirstOrDefault();
                if (oldBenefitScheme != null)
                {
                    var bfScheme = new LeaveBenefitScheme();
                    bfScheme.ID = Convert.ToInt32(oldBenefitScheme["ID"]);
                    // For example, if the stored scheme is X and the import supplies Y, the row is
                    // saved with BENEFIT_SCHEME Y and OLD_BF_SCHEME X.
                    if (row.Table.Columns.Contains("BENEFIT_SCHEME"))
                    {
                        bfScheme.BENEFIT_SCHEME = row["BENEFIT_SCHEME"].ToString().Trim();
                        bfScheme.OLD_BF_SCHEME = oldBenefitScheme["BENEFIT_SCHEME"].ToString().Trim();
                    }
                    else
                    {
                        bfScheme.BENEFIT_SCHEME = oldBenefitScheme["BENEFIT_SCHEME"].ToString().Trim();
                        bfScheme.OLD_BF_SCHEME = oldBenefitScheme["OLD_BF_SCHEME"].ToString().Trim();
                    }


                    if (row.Table.Columns.Contains("BF_EFF_DATE"))
                        bfScheme.BF_EFF_DATE = !string.IsNullOrEmpty(row["BF_EFF_DATE"].ToString()) ? Convert.ToDateTime(row["BF_EFF_DATE"]) : new DateTime();
                    else
                        bfScheme.BF_EFF_DATE = !string.IsNullOrEmpty(oldBenefitScheme["BF_EFF_DATE"].ToString().Trim()) ? Convert.ToDateTime(oldBenefitScheme["BF_EFF_DATE"]) : new DateTime();

                    levBefSchemeDal.UpdateBenefitScheme(bfScheme, objLogin);
                }
                else
                {
                    // Only the benefit scheme row is inserted here, with no linked second insert
                    // as in the leave path.
                    var bfBefScheme = new LEV_BEF_SCHEME();
                    bfBefScheme.EMP_NO = empNo;
                    bfBefScheme.BENEFIT_SCHEME = row.Table.Columns.Contains("BENEFIT_SCHEME") && !string.IsNullOrEmpty(row["BENEFIT_SCHEME"].ToString())
                        ? row["BENEFIT_SCHEME"].ToString().Trim() : "NONE";
                    bfBefScheme.OLD_BF_SCHEME = "NONE";

                    bfBefScheme.ACTION_CODE = "N";
                    bfBefScheme.TYPE = "B";
                    bfBefScheme.BF_EFF_DATE = row.Table.Columns.Contains("BF_EFF_DATE") && !string.IsNullOrEmpty(row["BF_EFF_DATE"].ToString()) ? Convert.ToDateTime(row["BF_EFF_DATE"]) : new DateTime();

                    importDAL.INSERT_BENEFIT_SCHEME(bfBefScheme, objLogin);
                }

            }
        }

        /// <summary>
        /// Builds address objects of types 6, 2, 3, 4 and 5 from each row of the employee's stored
        /// address data. Each object is updated when the employee already has an address of that
        /// type, and inserted otherwise. A country argument, when not empty, overrides the country
        /// for its type.
        /// </summary>
        public bool UpdateAddressFromEmployee(string EmpNo, string AddCountry, string EmgCountry, string EmGCountry2, string OverSeaCountry, string SpouseCountry, bool IsAddress6Update, int isEmailLowerCase, string customizeCompany = "", bool isApiImport = false)
        {
            //  1) Address
            //  2) Overseas Address
            //  3) Spouse Address
            //  4) Emergency Contact Address 1
            //  5) Emergency Contact Address 2
            //  6) My Address
            bool status = false;
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            AddressDAL objAddressDAL = new AddressDAL();

            // The address columns are read from this employee query. If it returns no rows,
            // nothing is written.
            DataTable dtEmployeeAddress = objEmployeeDAL.GetEmployeeAddressByEmpNo(EmpNo, objLogin);

            if (dtEmployeeAddress != null && dtEmployeeAddress.Rows.Count > 0)
            {
                List<ADDRESS_OBJ> objADDRESS_OBJ = new List<ADDRESS_OBJ>();
                // Each employee row adds five more objects to the list. Several rows would
                // therefore give repeated address types, and these are written in turn against the
                // same employee number.
                for (int i = 0; i < dtEmployeeAddress.Rows.Count; i++)
                {
                    ADDRESS_OBJ oneADDRESS_OBJ = new ADDRESS_OBJ();
                    DataRow dr = dtEmployeeAddress.Rows[i];


                    oneADDRESS_OBJ.EMP_NO = EmpNo;
                    oneADDRESS_OBJ.ADDRESS1 = dr["ADDR1"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS2 = dr["ADDR2"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS3 = dr["ADDR3"].ToString().Trim();
                    oneADDRESS_OBJ.HOMENO = dr["TEL_NO_HOME"].ToString().Trim();
                    oneADDRESS_OBJ.POSTAL = dr["POSTAL_CODE"].ToString().Trim();
                    // An isEmailLowerCase value of 0 makes the email lower case. Any other value
                    // keeps the email as stored.
                    oneADDRESS_OBJ.EMAIL = isEmailLowerCase == 0 ? dr["EMAIL_AC_NO"].ToString().Trim().ToLower() : dr["EMAIL_AC_NO"].ToString().Trim();
                    // The mobile number is left blank only when the named customize company
                    // matches and the call is an API import. In every other case it is copied.
                    oneADDRESS_OBJ.MOBILENO = customizeCompany == "RALDEVAN" & isApiImport ? "" : dr["MOBILE_PHONE"].ToString().Trim();
                    oneADDRESS_OBJ.OFFICEEX = dr["TEL_EXT"].ToString().Trim();
                    oneADDRESS_OBJ.OFFICEPHONE = dr["TEL_NO"].ToString().Trim();
                    // This is the only object marked as default ("T"). Its country starts empty
                    // and is filled from AddCountry further down.
                    oneADDRESS_OBJ.ADDRESSTYPE = "6";
                    oneADDRESS_OBJ.COMPANY = dr["COMPANY_CODE"].ToString().Trim();
                    oneADDRESS_OBJ.ISDEFAULT = "T";
                    oneADDRESS_OBJ.COUNTRY = "";
                    oneADDRESS_OBJ.SPOUSE_NAME = "";
                    objADDRESS_OBJ.Add(oneADDRESS_OBJ);




                    // The same variable is reused for each new object. Every object is created
                    // fresh before it is filled, so no field carries over from the previous
                    // address.
                    oneADDRESS_OBJ = new ADDRESS_OBJ();
                    oneADDRESS_OBJ.EMP_NO = EmpNo;
                    oneADDRESS_OBJ.ADDRESS1 = dr["ADDRO1"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS2 = dr["ADDRO2"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS3 = dr["ADDRO3"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESSTYPE = "2";
                    oneADDRESS_OBJ.COMPANY = dr["COMPANY_CODE"].ToString().Trim();
                    oneADDRESS_OBJ.ISDEFAULT = "F";
                    oneADDRESS_OBJ.COUNTRY = string.Empty;
                    oneADDRESS_OBJ.SPOUSE_NAME = "";
                    oneADDRESS_OBJ.POSTAL = dr["OPOSTAL_CODE"].ToString().Trim();
                    objADDRESS_OBJ.Add(oneADDRESS_OBJ);

                    oneADDRESS_OBJ = new ADDRESS_OBJ();
                    oneADDRESS_OBJ.EMP_NO = EmpNo;
                    oneADDRESS_OBJ.ADDRESS1 = dr["SPOUSE_ADDRESS1"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS2 = dr["SPOUSE_ADDRESS2"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS3 = dr["SPOUSE_ADDRESS3"].ToString().Trim();
                    oneADDRESS_OBJ.EMAIL = dr["SPOUSE_EMAIL"].ToString().Trim();
                    oneADDRESS_OBJ.FAXNUMBER = dr["SPOUSE_FAX"].ToString().Trim();
                    oneADDRESS_OBJ.MOBILENO = dr["SPOUSE_MPHONE"].ToString().Trim();
                    oneADDRESS_OBJ.HOMENO = dr["SPOUSE_PHONE"].ToString().Trim();
                    oneADDRESS_OBJ.POSTAL = dr["SPOUSE_POSTAL"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESSTYPE = "3";
                    oneADDRESS_OBJ.COMPANY = dr["COMPANY_CODE"].ToString().Trim();
                    oneADDRESS_OBJ.ISDEFAULT = "F";
                    oneADDRESS_OBJ.COUNTRY = string.Empty;
                    oneADDRESS_OBJ.SPOUSE_NAME = dr["SPOUSE_NAME"].ToString().Trim();
                    objADDRESS_OBJ.Add(oneADDRESS_OBJ);

                    oneADDRESS_OBJ = new ADDRESS_OBJ();
                    oneADDRESS_OBJ.EMP_NO = EmpNo;
                    oneADDRESS_OBJ.ADDRESS1 = dr["EMG_ADDRESS1"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS2 = dr["EMG_ADDRESS2"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS3 = dr["EMG_ADDRESS3"].ToString().Trim();
                    oneADDRESS_OBJ.POSTAL = dr["EMG_POSTAL"].ToString().Trim();
                    oneADDRESS_OBJ.RELATIONSHIP = dr["EMG_CONTACT_RELATION"].ToString().Trim();
                    oneADDRESS_OBJ.PERSON_NAME = dr["EMERGENCY_CONTACT"].ToString().Trim();
                    oneADDRESS_OBJ.HOMENO = dr["EMG_TEL"].ToString().Trim();
                    oneADDRESS_OBJ.MOBILENO = dr["EMG_MOBILE1"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESSTYPE = "4";
                    oneADDRESS_OBJ.COMPANY = dr["COMPANY_CODE"].ToString().Trim();
                    oneADDRESS_OBJ.ISDEFAULT = "F";
                    oneADDRESS_OBJ.COUNTRY = "";
                    oneADDRESS_OBJ.PERSONALEMAIL = dr["EMG_EMAIL1"].ToString().Trim();
                    objADDRESS_OBJ.Add(oneADDRESS_OBJ);

                    oneADDRESS_OBJ = new ADDRESS_OBJ();
                    oneADDRESS_OBJ.EMP_NO = EmpNo;
                    oneADDRESS_OBJ.ADDRESS1 = dr["EMG_ADDR21"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS2 = dr["EMG_ADDR22"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESS3 = dr["EMG_ADDR23"].ToString().Trim();
                    oneADDRESS_OBJ.POSTAL = dr["EMG_POSTAL2"].ToString().Trim();
                    oneADDRESS_OBJ.RELATIONSHIP = dr["EMG_ALIAS"].ToString().Trim();
                    oneADDRESS_OBJ.PERSON_NAME = dr["EMERGENCY_CONTACT2"].ToString().Trim();
                    oneADDRESS_OBJ.HOMENO = dr["EMG_TEL2"].ToString().Trim();
                    oneADDRESS_OBJ.MOBILENO = dr["EMG_MOBILE2"].ToString().Trim();
                    oneADDRESS_OBJ.ADDRESSTYPE = "5";
                    oneADDRESS_OBJ.COMPANY = dr["COMPANY_CODE"].ToString().Trim();
                    oneADDRESS_OBJ.ISDEFAULT = "F";
                    oneADDRESS_OBJ.COUNTRY = string.Empty;
                    oneADDRESS_OBJ.PERSONALEMAIL = dr["EMG_EMAIL2"].ToString().Trim();
                    objADDRESS_OBJ.Add(oneADDRESS_OBJ);


                }

                if (objADDRESS_OBJ.Count > 0)
                {
                    // The delete call runs before the per-type ID lookups, so those lookups see
                    // what remains after it.
                    if (IsAddress6Update)
                        objAddressDAL.DeleteNewAddressByEmpNoAndAddressType(objADDRESS_OBJ[0].EMP_NO, objLogin);

                    for (int j = 0; j < objADDRESS_OBJ.Count; j++)
                    {
                        // The first matching address row supplies the ID that the update uses, and
                        // it also supplies the fallback country.
                        DataTable dtEmpAddress = objAddressDAL.GetIDByEmpNoAndAddressType(EmpNo, objADDRESS_OBJ[j].ADDRESSTYPE, objLogin);

                        if (dtEmpAddress != null && dtEmpAddress.Rows.Count > 0)
                        {
                            objADDRESS_OBJ[j].ID = Convert.ToInt32(dtEmpAddress.Rows[0]["ADDRESSID"]);
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "2")
                            {
                                // A supplied country is upper-cased, for example "japan" becomes
                                // "JAPAN". An empty argument keeps the stored country.
                                if (OverSeaCountry != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = OverSeaCountry.ToUpper();
                                else
                                    objADDRESS_OBJ[j].COUNTRY = dtEmpAddress.Rows[0]["COUNTRY"].ToString();
                            }
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "3")
                            {
                                if (SpouseCountry != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = SpouseCountry.ToUpper();
                                else
                                    objADDRESS_OBJ[j].COUNTRY = dtEmpAddress.Rows[0]["COUNTRY"].ToString();
                            }
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "4")
                            {
                                if (EmgCountry != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = EmgCountry.ToUpper();
                                else
                                    objADDRESS_OBJ[j].COUNTRY = dtEmpAddress.Rows[0]["COUNTRY"].ToString();
                            }
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "5")
                            {
                                if (EmGCountry2 != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = EmGCountry2.ToUpper();
                                else
                                    objADDRESS_OBJ[j].COUNTRY = dtEmpAddress.Rows[0]["COUNTRY"].ToString();
                            }
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "6")
                            {
                                if (AddCountry != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = AddCountry.ToUpper();
                                else
                                    objADDRESS_OBJ[j].COUNTRY = dtEmpAddress.Rows[0]["COUNTRY"].ToString();

                                // For the named customize company, a main address still left
                                // without a country gets a fixed default country name.
                                if (customizeCompany == "PELBENOR" && objADDRESS_OBJ[j].COUNTRY == string.Empty)
                                {
                                    objADDRESS_OBJ[j].COUNTRY = "SINGAPORE";
                                }
                            }

                            // This check runs for every existing address type, not only type 6.
                            // When AddCountry is blank for this customize company, it replaces the
                            // country chosen above for each of these types.
                            if (customizeCompany == "PELBENOR" && string.IsNullOrEmpty(AddCountry.Trim()))
                            {
                                objADDRESS_OBJ[j].COUNTRY = "SINGAPORE";
                            }

                            objAddressDAL.UpdateNewAddressByEmpNoAndAddressType(objADDRESS_OBJ[j], objLogin);
                        }

                        else
                        {
                            // A new address gets only the supplied country. The COUNTRY value set
                            // while building the object stays empty when the argument is empty.
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "2")
                            {
                                if (OverSeaCountry != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = OverSeaCountry.ToUpper();
                            }
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "3")
                            {
                                if (SpouseCountry != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = SpouseCountry.ToUpper();
                            }
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "4")
                            {
                                if (EmgCountry != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = EmgCountry.ToUpper();
                            }
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "5")
                            {
                                if (EmGCountry2 != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = EmGCountry2.ToUpper();
                            }
                            if (objADDRESS_OBJ[j].ADDRESSTYPE == "6")
                            {
                                if (AddCountry != string.Empty)
                                    objADDRESS_OBJ[j].COUNTRY = AddCountry.ToUpper();
                            }
                            objAddressDAL.InsertNewAddressFromImportEmployee(objADDRESS_OBJ[j], objLogin);
                        }
                    }
                }
            }
            return status;
        }

        #region Return Error COunt W/o Header created

        /// <summary>
        /// Rebuilds the dataset only when the process header ID differs from tempthid. The caller
        /// keeps tempthid across calls, so a repeat call with the same header returns 0 and leaves
        /// ds and dtExcelHeader untouched. The column list comes from the template details, and the
        /// spreadsheet is read through ExcellToDataTable.
        /// </summary>
        private int ProcessExcelFileTable(PDetail pdetail, ref DataSet ds, ref string Message, ref string exporttablename, ref int tempthid, ref DataTable dtExcelHeader)
        {
            var errCount = 0;
            bool header = false;
            int nos = 1;
            char FormatText = ',';
            try
            {
            // Recording the new header ID before any work is done means a later call with the same
            // ID skips the whole rebuild.
            if (tempthid != pdetail.PHeader.PHID)
            {
                tempthid = pdetail.PHeader.PHID;
                THeader THeader = pdetail.TCondition.THeader;
                THeaderDAL THeaderDal = new THeaderDAL();
                TDetailDAL TDetailDal = new TDetailDAL();
                DataTable dtTHeader = THeaderDal.LoadbyID(THeader, objLogin);
                // The name is written onto the THeader object held by pdetail, so callers that
                // share pdetail see it as well.
                if (dtTHeader.Rows.Count > 0)
                    THeader.THName = dtTHeader.Rows[0]["THName"].ToString();
                DataTable dtTDetail = TDetailDal.Load(THeader, objLogin);
                List<TDetail> lstTDetail = new List<TDetail>();

                if (dtTDetail != null && dtTDetail.Rows.Count > 0)
                {
                    dtExcelHeader = new DataTable("dt_excel_header");
                    DataView view = new System.Data.DataView(dtTDetail);
                    // dtExcelHeader keeps one column of expected header names. For the two named
                    // company values it comes from the internal column names, and otherwise from
                    // the external column names.
                    if (pdetail.PHeader.InterfaceCompanies == "SOLROTO" || pdetail.PHeader.CUSTOMIZE_COMPANY == "GARLEMEX")
                        dtExcelHeader = view.ToTable("EXCEL_HEADER", false, new[] { "TDColumnName" });
                    else
                        dtExcelHeader = view.ToTable("EXCEL_HEADER", false, new[] { "TDExternalColumnName" });
                }

                // For this customize company, blank expected header names are dropped so that they
                // are not treated as headers.
                if (pdetail.PHeader.CUSTOMIZE_COMPANY == "GARLEMEX")
                {
                    List<DataRow> rowsToRemove = dtExcelHeader.AsEnumerable().Where(r => string.IsNullOrWhiteSpace(r[0].ToString())).ToList();
                    foreach (DataRow rowToRemove in rowsToRemove)
                    {
                        dtExcelHeader.Rows.Remove(rowToRemove);
                    }
                }


                Regex rgx = new Regex("[^A-Za-z0-9]");

                Mapping EmpOCnt = new Mapping();

                // The delimiter is the first character after the first double quote in the
                // condition text, or a space when there is no quote. For example, the text A","B
                // gives ','.
                if (pdetail.TCondition.Value.ToString().Contains('"'))
                    FormatText = pdetail.TCondition.Value.ToString().Split('"')[1].Substring(0, 1).ToCharArray()[0];
                else
                    FormatText = ' ';

                // When splitting on double quotes gives more than four parts, the fourth part is
                // the number of header lines. For example, x"a"y"2"z splits into five parts and
                // gives 2.
                if (pdetail.TCondition.Value.ToString().Split('"').Length > 4)
                {
                    nos = Convert.ToInt16(pdetail.TCondition.Value.ToString().Split('"')[3]);
                }

                for (int i = 0; i < dtTDetail.Rows.Count; i++)
                {
                    // One TDetail is added for every detail row, even a blank one, so list
                    // positions match the template order. The column-mapping loop below depends on
                    // that alignment.
                    lstTDetail.Add(new TDetail());
                    if (dtTDetail.Rows[i]["TDTableName"].ToString().Trim() != "")
                    {
                        lstTDetail[lstTDetail.Count - 1].TDTableName = dtTDetail.Rows[i]["TDTableName"].ToString().ToUpper();
                    }
                    //Column Name Could "be duplicated" hence we must not skip out
                    if (dtTDetail.Rows[i]["TDColumnName"].ToString().Trim() != "")
                    {
                        lstTDetail[lstTDetail.Count - 1].TDColumnName = dtTDetail.Rows[i]["TDColumnName"].ToString().ToUpper();
                        lstTDetail[lstTDetail.Count - 1].TDLength = int.Parse(dtTDetail.Rows[i]["TDLength"].ToString());
                        lstTDetail[lstTDetail.Count - 1].TDColumnType = dtTDetail.Rows[i]["TDColumnType"].ToString().ToUpper();
                        lstTDetail[lstTDetail.Count - 1].Category.ID = int.Parse(dtTDetail.Rows[i]["TDMappingType"].ToString());
                        lstTDetail[lstTDetail.Count - 1].TDFormat = dtTDetail.Rows[i]["TDFormat"].ToString();
                        lstTDetail[lstTDetail.Count - 1].TDExternalColumnName = dtTDetail.Rows[i]["TDExternalColumnName"].ToString();
                    }
                    else
                    {

                        // A detail with no internal column name keeps only its external name and
                        // type. A detail with neither name keeps a null TDExternalColumnName,
                        // which the mapping loop below skips.
                        if (dtTDetail.Rows[i]["TDExternalColumnName"].ToString().Trim() != "")
                        {
                            lstTDetail[lstTDetail.Count - 1].TDExternalColumnName = dtTDetail.Rows[i]["TDExternalColumnName"].ToString();
                            lstTDetail[lstTDetail.Count - 1].TDColumnType = dtTDetail.Rows[i]["TDColumnType"].ToString().ToUpper();
                            // Only for this interface value does a row without an internal name
                            // still keep its mapping category, which the split step can then read.
                            if (pdetail.PHeader.InterfaceCompanies == "Oracle")
                                lstTDetail[lstTDetail.Count - 1].Category.ID = int.Parse(dtTDetail.Rows[i]["TDMappingType"].ToString());
                        }
                    }

                }
                // The export table name comes from the first detail only. It stays null if that
                // detail has no table name.
                exporttablename = lstTDetail[0].TDTableName;
                // The header flag needs "HEADER" in the condition text and also a header line
                // count of exactly 1. Any other count turns it off.
                header = pdetail.TCondition.Value.ToUpper().Contains("HEADER");
                if (nos != 1) header = false;
                // Turning ToUpper off for this table means its per-table rules are loaded just
                // below and handed to the reader.
                if (exporttablename == "P_HTRX_REMARK") pdetail.PHeader.ToUpper = false;
                ImportModuleDAL importDAL = new ImportModuleDAL();
                DataTable ToUpperTable = new DataTable();
                if (!pdetail.PHeader.ToUpper)
                {
                    ToUpperTable = importDAL.LoadToUpperTable(exporttablename, objLogin);
                }

                //*****************************//
                var badHeaderList = new List<string>();
                //*****************************//
                if (pdetail.PHeader.InterfaceCompanies == string.Empty) pdetail.PHeader.InterfaceCompanies = pdetail.PHeader.CUSTOMIZE_COMPANY;
                // A blank interface company has just been replaced by the customize company code,
                // so the branches below also match customize company values. The reader fills
                // badHeaderList, which the default branch uses at the end.
                ds = ExcellToDataTable(ref Message, ref badHeaderList, pdetail, header, nos, FormatText, lstTDetail, ToUpperTable, exporttablename);

                    // This branch and the next replace the single read table with a split set of
                    // tables built from the template details.
                    if (pdetail.PHeader.InterfaceCompanies == "Oracle")
                    {
                        ds = SplitToMultipleTableFromSingleTable(ds.Tables[0], dtTDetail);
                        errCount = 1;//dummy to show an error
                    }
                    else if (pdetail.PHeader.InterfaceCompanies == "SOLROTO")
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            // On each row, the row's code decides which date is copied into
                            // PAY_EFFECTIVE_DATE. Rows with other codes and an employee number get
                            // a fixed marker string in HIRED_DATE instead.
                            if (dr["CODE"].ToString().Trim().ToUpper() == "FSTART")
                            {
                                dr["PAY_EFFECTIVE_DATE"] = dr["HIRED_DATE"];
                            }
                            else if (dr["CODE"].ToString().Trim().ToUpper() == "RESIGNED")
                            {
                                dr["PAY_EFFECTIVE_DATE"] = dr["TERMINATION_DATE"];
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(dr["EMP_NO"].ToString()))
                                    dr["HIRED_DATE"] = "!HDQ!"; ;

                            }

                        }
                        ds = SplitToMultipleTableFromSingleTable_Cust(ds.Tables[0], dtTDetail);
                        errCount = 1; //dummy to show an error
                    }
                    else if (pdetail.PHeader.InterfaceCompanies == "GARLEMEX")
                    {
                        // Here the dataset keeps its table, and each column that matches an
                        // internal column name gets that detail's column type as its caption.
                        for (int j = 0; j < lstTDetail.Count; j++)
                        {
                            if (ds.Tables[0].Columns.Contains(lstTDetail[j].TDColumnName))
                            {
                                int index = ds.Tables[0].Columns.IndexOf(lstTDetail[j].TDColumnName);
                                ds.Tables[0].Columns[index].Caption = lstTDetail[j].TDColumnType;
                            }
                        }
                    }
                    else
                    {
                        // col counts how many skipped details come before the current position.
                        // Column col+i of the table is paired with detail col+i, so both indexes
                        // move forward together.
                        int col = 0;
                        if (ds != null)
                        {
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                errCount = 1;
                                // errCount is set to 1 as soon as the read table has any rows,
                                // whatever the mapping finds.
                                for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                                {
                                    //ext column name get changed from database
                                    //then skip to next now
                                    while (col + i < ds.Tables[0].Columns.Count && lstTDetail[col + i].TDExternalColumnName == null)
                                    {
                                        col++;
                                    }
                                    // When the skip reaches the end of the column count, no detail
                                    // is left to map, so that position is left alone.
                                    if (col + i != ds.Tables[0].Columns.Count)
                                    {
                                        if (lstTDetail[col + i].TDExternalColumnName != null)
                                        {
                                            // A positive template length becomes the column's
                                            // MaxLength. A length of zero or less leaves the
                                            // column without that limit.
                                            if (Convert.ToInt32(lstTDetail[col + i].TDLength) > 0)
                                            {
                                                ds.Tables[0].Columns[col + i].MaxLength = Convert.ToInt32(lstTDetail[col + i].TDLength);
                                            }

                                            // Types "DR" and "AT", and category IDs above 100000,
                                            // get a caption that joins the column type and a
                                            // category code with the separator "!@!::!@!".
                                            if (lstTDetail[col + i].TDColumnType.Trim().ToUpper() == "DR" || lstTDetail[col + i].TDColumnType.Trim().ToUpper() == "AT" || lstTDetail[col + i].Category.ID > 100000)
                                            {
                                                Category category = lstTDetail[col + i].Category;
                                                // For example, type "DR" with ID 100002 gives the
                                                // caption "DR!@!::!@!T15_HR". An ID with no case
                                                // here gives an empty code after the separator.
                                                switch (category.ID)
                                                {
                                                    case 100001:
                                                        category.Code = "T10_HR";
                                                        break;
                                                    case 100002:
                                                        category.Code = "T15_HR";
                                                        break;
                                                    case 100003:
                                                        category.Code = "T20_HR";
                                                        break;
                                                    case 100004:
                                                        category.Code = "TPH_HR";
                                                        break;
                                                    default: category.Code = "";
                                                        break;
                                                }
                                                ds.Tables[0].Columns[col + i].Caption = lstTDetail[col + i].TDColumnType + "!@!::!@!" + category.Code;
                                            }
                                            else
                                                ds.Tables[0].Columns[col + i].Caption = lstTDetail[col + i].TDColumnType;
                                        }
                                    }
                                }

                                // The column count is taken before any removal, so each index from
                                // 0 to the original count is checked for a column named
                                // "deletethis" plus that index.
                                int columnCount = ds.Tables[0].Columns.Count;
                                for (int k = 0; k < columnCount; k++)
                                {
                                    if (ds.Tables[0].Columns["deletethis" + k.ToString()] != null)
                                    {
                                        ds.Tables[0].Columns.Remove("deletethis" + k.ToString());
                                    }
                                }
                            }
                        }

                        if (ds != null)
                        {
                            // Columns named in badHeaderList are removed. The index is decremented
                            // after each removal so that the column which moves into that position
                            // is still checked.
                            for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                            {
                                if (badHeaderList.Contains(ds.Tables[0].Columns[i].ToString()))
                                {
                                    ds.Tables[0].Columns.RemoveAt(i);
                                    i--;
                                }
                            }

                        }

                    }
               
            }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return errCount;
        }

        #endregion
    }
}
