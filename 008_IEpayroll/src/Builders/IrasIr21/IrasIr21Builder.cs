/*
 * Builds the JSON payload for an IR21 submission from payroll data. Callers run SetCommonItem
 * first, which copies the request parameters and resolved pay-code lists into the shared
 * itemModel. They then run the Set loaders, each of which passes itemModel to a handler and stores
 * the returned table or list in a field. ProcessIr21 walks the loaded employees and matches each
 * one's form, family, income, deduction and appendix rows by employee number. It maps these into
 * an employee model, adds company and contact details from the first row of three setup tables,
 * and serializes the result. A loader that is never called leaves its field empty, so that section
 * is missing from the output.
 */
using IEpayroll.Handlers.IrasIr21;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Models.IrasIr21;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IEpayroll.Interface.IrasIr21.Models.DB;
using IEpayroll.Interface.IrasIr21.Handlers;
using IEpayroll.Interface.IrasIr21.Builders;
using Lorrerex.DB.Helpers.Repository;
using Newtonsoft.Json;

namespace IEpayroll.Builders.IrasIr21
{
    public class IrasIr21Builder : IIrasIr21Builder
    {
        /// <summary>
        /// The three setup tables and itemModel are state shared across calls. itemModel is filled
        /// by SetCommonItem and read by every loader, while the tables are read only by
        /// ProcessIr21, which uses just their first row.
        /// </summary>
        DataTable dtIr8aPara = new DataTable();
        DataTable dtCompanies = new DataTable();
        DataTable dtIr21Param = new DataTable();
        ICommonClassModel itemModel = new CommonClassModel();

        /// <summary>
        /// Each list is replaced wholesale by its loader and then searched per employee in
        /// ProcessIr21. An empty list simply yields no entries for that section.
        /// </summary>
        List<IEmployeesModel> employeesModel = new List<IEmployeesModel>();
        List<IFamilyModel> familyModel = new List<IFamilyModel>();
        List<IFormIr21Model> formIr21Model = new List<IFormIr21Model>();
        List<IIncomeModel> incomeModel = new List<IIncomeModel>();
        List<IDeductionModel> deductionModel = new List<IDeductionModel>();
        List<IIrdx8aModel> irdxModel = new List<IIrdx8aModel>();
        List<IAppd2xModel> appdModel = new List<IAppd2xModel>();

        /// <summary>
        /// Must run before the loaders, since they all read the period, year, employee list and
        /// company code it copies into itemModel. Current-year pay codes are looked up in payCode
        /// and last-year ones in payCodeLY, each by the category code passed as the second
        /// argument.
        /// </summary>
        public void SetCommonItem(IDBMS idbms , IParamModel param)
        {
            CommonItemHandler commonItemHandler = new CommonItemHandler();
            // Both allowance tables are fetched before param is copied, so these two queries see
            // itemModel as it stood before this call.
            DataTable payCode = commonItemHandler.GetAllAllownace(idbms , itemModel);
            DataTable payCodeLY = commonItemHandler.GetAllAllownace_LY(idbms, itemModel);
            string sBfield = "";
            string sBfieldLY = "";

            itemModel.IsAddNew = param.IsAddNew;
            itemModel.sEmployeeList = param.sEmployeeList;
            itemModel.sYear = param.sYear;
            itemModel.iLastYear = param.iLastYear;
            itemModel.sFromPeriod = param.sFromPeriod;
            itemModel.sToPeriod = param.sToPeriod;
            itemModel.sFromLastPeriod = param.sFromLastPeriod;
            itemModel.sToLastPeriod = param.sToLastPeriod;
            itemModel.bIsFundRound = false;
            itemModel.bIsRound = true;
            itemModel.sCompanyCode = param.sCompanyCode;

            // Given the flags just assigned, IsRoundDown is set to "FLOOR" and IsCeiling is left
            // as it was.
            if(itemModel.bIsRound) {
                itemModel.IsRoundDown = "FLOOR";
            }
            if(itemModel.bIsFundRound) {
                itemModel.IsCeiling = "CEILING";
            }

            itemModel.sPayCodeGrossWage = commonItemHandler.GetGrossPayCode(idbms, itemModel);
            // sBfield is passed by ref through each lookup in turn, so every call can extend or
            // change the value the next one receives.
            itemModel.sPayCodeBonus = commonItemHandler.GetPayCode(payCode,"2", ref sBfield);
            itemModel.sPayCodeDirectorFees = commonItemHandler.GetPayCode(payCode, "3", ref sBfield);
            itemModel.sPayCodeGrossCommision = commonItemHandler.GetPayCode(payCode, "4", ref sBfield);
            itemModel.sPayCodePension = commonItemHandler.GetPayCode(payCode, "5", ref sBfield);
            itemModel.sPayCodeTransPort = commonItemHandler.GetPayCode(payCode, "61", ref sBfield);
            itemModel.sPayCOdeEntertainment = commonItemHandler.GetPayCode(payCode, "62", ref sBfield);
            itemModel.sPayCodeOther = commonItemHandler.GetPayCode(payCode, "63", ref sBfield);
            itemModel.sPayCodeGratuity = commonItemHandler.GetPayCode(payCode, "71", ref sBfield);
            itemModel.sPayCodeCompensation = commonItemHandler.GetPayCode(payCode, "72", ref sBfield);
            itemModel.sPayCodeNoticePay = commonItemHandler.GetPayCode(payCode, "73", ref sBfield);
            itemModel.sPayCodeExGratia = commonItemHandler.GetPayCode(payCode, "74", ref sBfield);
            itemModel.sPayCodeOtherLumpSum = commonItemHandler.GetPayCode(payCode, "75", ref sBfield);
            itemModel.sPayCodeBenefitInKind = commonItemHandler.GetPayCode(payCode, "12", ref sBfield);
            // Stored before the "99" lookup, so whatever that lookup does to sBfield is not kept
            // here.
            itemModel.sBfield = sBfield;
            itemModel.sPayCodeOtherFundContribution = commonItemHandler.GetPayCode(payCode, "99", ref sBfield);

            itemModel.LY_sPayCodeGrossWage = commonItemHandler.GetGrossPayCode_LY(idbms, itemModel);
            itemModel.LY_sPayCodeBonus = commonItemHandler.GetPayCode_LY(payCodeLY, "2", ref sBfieldLY);
            itemModel.LY_sPayCodeDirectorFees = commonItemHandler.GetPayCode_LY(payCodeLY, "3", ref sBfieldLY);
            itemModel.LY_sPayCodeGrossCommision = commonItemHandler.GetPayCode_LY(payCodeLY, "4", ref sBfieldLY);
            itemModel.LY_sPayCodePension = commonItemHandler.GetPayCode_LY(payCodeLY, "5", ref sBfieldLY);
            itemModel.LY_sPayCodeTransPort = commonItemHandler.GetPayCode_LY(payCodeLY, "61", ref sBfieldLY);
            itemModel.LY_sPayCOdeEntertainment = commonItemHandler.GetPayCode_LY(payCodeLY, "62", ref sBfieldLY);
            itemModel.LY_sPayCodeOther = commonItemHandler.GetPayCode_LY(payCodeLY, "63", ref sBfieldLY);
            itemModel.LY_sPayCodeGratuity = commonItemHandler.GetPayCode_LY(payCodeLY, "71", ref sBfieldLY);
            itemModel.LY_sPayCodeCompensation = commonItemHandler.GetPayCode_LY(payCodeLY, "72", ref sBfieldLY);
            itemModel.LY_sPayCodeNoticePay = commonItemHandler.GetPayCode_LY(payCodeLY, "73", ref sBfieldLY);
            itemModel.LY_sPayCodeExGratia = commonItemHandler.GetPayCode_LY(payCodeLY, "74", ref sBfieldLY);
            itemModel.LY_sPayCodeOtherLumpSum = commonItemHandler.GetPayCode_LY(payCodeLY, "75", ref sBfieldLY);
            itemModel.LY_sPayCodeBenefitInKind = commonItemHandler.GetPayCode_LY(payCodeLY, "12", ref sBfieldLY);
            // itemModel.sBfield now holds the value accumulated through the last-year lookups,
            // again taken before the "99" lookup.
            itemModel.sBfield = sBfieldLY;
            itemModel.LY_sPayCodeOtherFundContribution = commonItemHandler.GetPayCode_LY(payCodeLY, "99", ref sBfieldLY);
        }

        /// <summary>
        /// Unlike the other Set methods, this one returns the table to the caller instead of
        /// storing it in a field.
        /// </summary>
        public DataTable SetSetup(IDBMS idbms)
        {
            ISetupHandler setupHandler = new SetupHandler();
            return setupHandler.LoadESetup(idbms);
        }

        public void SetIr8aPara(IDBMS idbms)
        {
            ISetupHandler setupHandler = new SetupHandler();
            dtIr8aPara = setupHandler.LoadIr8aPara(idbms , itemModel);
        }
        public void SetCompanies(IDBMS idbms)
        {
            ISetupHandler setupHandler = new SetupHandler();
            dtCompanies = setupHandler.LoadCompanies(idbms , itemModel);
        }
        public void SetIr21Param(IDBMS idbms)
        {
            ISetupHandler setupHandler = new SetupHandler();
            dtIr21Param = setupHandler.LoadIr21Param(idbms);
        }
        public void SetEmployee(IDBMS idbms)
        {
            IEmployeeHandler employeeHandler = new EmployeeHandler();
            employeesModel = employeeHandler.Load(idbms, itemModel);
        }
        public void SetFamily(IDBMS idbms)
        {
            IFamilyHandler familyHandler = new FamilyHandler();
            familyModel = familyHandler.Load(idbms, itemModel);
        }
        public void SetFormIr21(IDBMS idbms)
        {
            IFormIr21Handler formIr21Handler = new FormIr21Handler();
            formIr21Model = formIr21Handler.Load(idbms, itemModel);
        }
        public void SetIncome(IDBMS idbms)
        {
            IIncomeHandler incomeHandler = new IncomeHandler();
            incomeModel = incomeHandler.Load(idbms, itemModel);
        }
        public void SetDeduction(IDBMS idbms)
        {
            IDeductionHandler deductionHandler = new DeductionHandler();
            deductionModel = deductionHandler.Load(idbms, itemModel);
        }
        public void SetIrdx(IDBMS idbms)
        {
            IIrdx8aHandler irdxHandler = new Irdx8aHandler();
            irdxModel = irdxHandler.Load(idbms, itemModel);
        }
        public void SetAppd(IDBMS idbms)
        {
            IAppd2xHandler appdHandler = new Appd2xHandler();
            appdModel = appdHandler.Load(idbms, itemModel);
        }

        /// <summary>
        /// Produces one employee entry per row in employeesModel, including employees with no
        /// matching form, family, income or appendix rows. Those employees simply get empty or null
        /// sections.
        /// </summary>
        public string ProcessIr21()
        {
            IIr21Model ir21Model = new Ir21Model();
            List<IEmployeeModel> sEmp = new List<IEmployeeModel>();
            int cnt = 1;

            foreach (IEmployeesModel emp in employeesModel)
            {
                IEmployeeModel item = new EmployeeModel();
                // Only the first form row per employee is used. Unlike the other lookups, the
                // employee codes here are compared without trimming.
                IFormIr21Model i = formIr21Model.Where(s => s.FormIr21_Emp_Code == emp.Emp_No).FirstOrDefault();

                IEmployeeSpouseModel sp = new EmployeeSpouseModel();
                // Only the first family row whose trimmed relationship is exactly SPOUSE, WIFE or
                // HUSBAND is used, so the comparison is case-sensitive.
                IFamilyModel f = familyModel.Where(s => s.Family_Emp_Code.Trim() == emp.Emp_No.Trim() 
                                                        && (s.Family_Relationship.Trim() == "SPOUSE" 
                                                        || s.Family_Relationship.Trim() == "WIFE" 
                                                        || s.Family_Relationship.Trim() == "HUSBAND")).FirstOrDefault();
                List<IEmployeeChildModel> lsterChild = new List<IEmployeeChildModel>();
                List<IFamilyModel> lstChild = familyModel.Where(s => s.Family_Emp_Code.Trim() == emp.Emp_No.Trim()
                                                        && (s.Family_Relationship.Trim() == "DAUGHTER" 
                                                        || s.Family_Relationship.Trim() == "SON")).ToList();
                List<IEmploymentIncomeModel> lstEmpInc = new List<IEmploymentIncomeModel>();
                IIncomeModel incomeModel = this.incomeModel.Where(s => s.Income_EMP_NO.Trim() == emp.Emp_No.Trim()).FirstOrDefault();
                List<IEmploymentDeductionModel> lstEmpDec = new List<IEmploymentDeductionModel>();
                List<IDeductionModel> lstDeduction = deductionModel.Where(s => s.Deduction_Emp_Code.Trim() == emp.Emp_No.Trim()).ToList();
                List<IAppendix1Model> lstApd1 = new List<IAppendix1Model>();
                // Appendix 1 rows are limited to the report year as well as to the employee.
                List<IIrdx8aModel> lstIrdx = irdxModel.Where(s => s.Irdx_Emp_No.Trim() == emp.Emp_No.Trim() && s.Irdx_Year.Trim() == itemModel.sYear).ToList();
                List<IAppendix2Model> lstApd2 = new List<IAppendix2Model>();
                List<ISOGModel> lstSog = new List<ISOGModel>();
                List<IAppd2xModel> lstAppd = appdModel.Where(s => s.Appd_EMP_NO.Trim() == emp.Emp_No.Trim()).ToList();

                item = item.CreateMap(emp, i);
                // Set to "1" for a new submission and "3" otherwise.
                item.FormIR21Type = itemModel.IsAddNew ? "1" : "3";
                item.Designation = "";

                if (f != null) sp = sp.CreateMap(f);
                // A "Y" indicator in any case marks spouse income, and a blank indicator drops the
                // spouse entirely even when a family row matched. With no form row or any other
                // value, the spouse object is kept with IsSpouseIncome false; it is an empty
                // object when no family row matched.
                if (i != null && i.FormIr21_Spouse_Income_Indecator.Trim().ToUpper() == "Y") sp.IsSpouseIncome = true;
                else if (i != null && i.FormIr21_Spouse_Income_Indecator.Trim() == "") sp = null;
                else sp.IsSpouseIncome = false;

                if (lstChild != null && lstChild.Count > 0)
                {
                    // Numbering restarts for each employee, so children get "1", "2" and so on in
                    // family-row order.
                    cnt = 1;
                    foreach (var c in lstChild)
                    {
                        IEmployeeChildModel child = new EmployeeChildModel();
                        child = child.CreateMap(cnt.ToString(), c);
                        lsterChild.Add(child);
                        cnt += 1;
                    }
                }

                // Only the first income row is used. When there is none, EmploymentIncome stays an
                // empty list.
                if (incomeModel != null)
                {
                    IEmploymentIncomeModel empInc = new EmploymentIncomeModel();
                    empInc = empInc.CreateMap(incomeModel, true, i);
                    empInc.ExcessContribution = "0";
                    lstEmpInc.Add(empInc);

                    DateTime dtHrdDate = Convert.ToDateTime(emp.Emp_Hired_Date);
                    DateTime dtTermDate = Convert.ToDateTime(emp.Emp_Termination_Date);
                    // A second entry, mapped with the false flag, is added when employment spans
                    // at least two calendar years. Hired 2022 and terminated 2023 gives 2022 <=
                    // 2022, so two entries; hired and terminated in 2023 gives 2023 <= 2022, so
                    // one entry.
                    if (dtHrdDate.Year <= (dtTermDate.AddYears(-1)).Year)
                    {
                        empInc = new EmploymentIncomeModel();
                        empInc = empInc.CreateMap(incomeModel, false , i);
                        empInc.ExcessContribution = "0";
                        lstEmpInc.Add(empInc);
                    }
                }

                if (lstDeduction != null && lstDeduction.Count > 0)
                {
                    // One deduction entry is added per matching row, in list order.
                    foreach(var d in lstDeduction)
                    {
                        IEmploymentDeductionModel emp_dec = new EmploymentDeductionModel();
                        emp_dec = emp_dec.CreateMap(d);
                        lstEmpDec.Add(emp_dec);
                    }
                }

                if (lstIrdx != null && lstIrdx.Count > 0)
                {
                    // Each Appendix 1 row becomes its own entry, tagged with the row's period type
                    // and carrying the four benefit categories mapped from that same row.
                    foreach(var x in lstIrdx)
                    {
                        IAppendix1Model apd1 = new Appendix1Model();
                        IEmploymentResidenceModel empRe = new EmploymentResidenceModel();
                        IEmploymentUtilitiesHouseKeepingModel empUt = new EmploymentUtilitiesHouseKeepingModel();
                        IEmploymentHotelAccommodationModel empHo = new EmploymentHotelAccommodationModel();
                        IEmploymentOthersModel empOt = new EmploymentOthersModel();

                        empRe = empRe.CreateMap(x);
                        empUt = empUt.CreateMap(x);
                        empHo = empHo.CreateMap(x);
                        empOt = empOt.CreateMap(x);

                        apd1.IncomeYearIndicator = x.Irdx_Period_Type;
                        // Each appendix entry gets its own lists, which hold only the items
                        // mapped from this row.
                        apd1.EmploymentResidence = new List<IEmploymentResidenceModel> { empRe };
                        apd1.EmploymentUtilitiesHouseKeeping = new List<IEmploymentUtilitiesHouseKeepingModel> { empUt };
                        apd1.EmploymentHotelAccommodation = new List<IEmploymentHotelAccommodationModel> { empHo };
                        apd1.EmploymentOthers = new List<IEmploymentOthersModel> { empOt };
                        lstApd1.Add(apd1);
                    }
                }

                // With no appendix rows at all, Appendix2 is set to null rather than to an empty
                // list. Rows that match neither period leave it as an empty list.
                if (lstAppd != null && lstAppd.Count > 0)
                {
                    // Groups appendix rows by period type "1" and "2", so rows with any other
                    // period type are left out. A period gets an entry only if at least one row
                    // matches; an employee whose rows are all type 2 gets a single entry tagged
                    // "2".
                    for (int j=1; j <= 2; j++)
                    {
                        IAppendix2Model lstAppExOne = new Appendix2Model();
                        ISOGModel lstSogExOne = new SOGModel();
                        // Reset for each period so that SOG rows from period 1 do not carry into
                        // period 2.
                        lstSog = new List<ISOGModel>();

                        foreach (var a in lstAppd)
                        {
                            if (a.Appd_Period_Type.Trim() == j.ToString())
                            {
                                lstSogExOne = lstSogExOne.CreateMap(a);
                                lstSog.Add(lstSogExOne);
                            }
                        }

                        if (lstSog.Count > 0)
                        {
                            lstAppExOne.IncomeYearIndicator = j.ToString();
                            lstAppExOne.SOG = lstSog;
                            lstApd2.Add(lstAppExOne);
                        }
                    }
                }
                else lstApd2 = null;

                item.EmployeeSpouse = sp;
                item.EmployeeChild = lsterChild;
                item.EmploymentIncome = lstEmpInc;
                item.EmploymentDeduction = lstEmpDec;
                item.Appendix1 = lstApd1;
                item.Appendix2 = lstApd2;

                sEmp.Add(item);
            }

            // Header fields come from the first row of each table, and an empty table leaves the
            // matching properties unset. The tax reference type is read from the first column by
            // position; the other fields are read by column name.
            if (dtIr8aPara.Rows.Count > 0) ir21Model.CompanyTaxRefType = dtIr8aPara.Rows[0][0].ToString().Trim();
            if (dtCompanies.Rows.Count > 0)
            {
                ir21Model.CompanyTaxRefNumber = dtCompanies.Rows[0]["RegistrationNumber"].ToString().Trim();
                ir21Model.CompanyName = dtCompanies.Rows[0]["CompanyName"].ToString().Trim();
            }
            if (dtIr21Param.Rows.Count > 0)
            {
                ir21Model.ContactNumber = dtIr21Param.Rows[0]["TELEPHONE"].ToString().Trim();
                ir21Model.NameOfContactPerson = dtIr21Param.Rows[0]["AUTHORISED_PERSON"].ToString().Trim();
                ir21Model.EmailAddress = dtIr21Param.Rows[0]["EMAIL"].ToString().Trim();
            }
            ir21Model.Employee = sEmp;

            // Serialized with default Json.NET settings, so unset or null properties appear in the
            // JSON as null.
            var jsonData = JsonConvert.SerializeObject(ir21Model);

            return jsonData;
        }
    }
}
