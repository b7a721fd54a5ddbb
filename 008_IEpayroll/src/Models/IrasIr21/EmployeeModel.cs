using System;
using System.Collections.Generic;
using IEpayroll.Common;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;
using IEpayroll.Models.IrasIr21.DB;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Models.IrasIr21
{
    /// <summary>
    /// One employee of the IR21 filing, mapped from the employee and IR21 form records.
    /// </summary>
    public class EmployeeModel : IEmployeeModel
    {
        public string FormIR21Type { get; set; }
        public string EmployeeIdentificationType { get; set; }
        public string EmployeeIdentificationNumber { get; set; }
        public string EmployeeName { get; set; }
        public string DateOfBirth { get; set; }
        public string Gender { get; set; }
        public string Nationality { get; set; }
        public string EmployeeMalaysianIC { get; set; }
        public string MaritalStatus { get; set; }
        public string Designation { get; set; }
        public string DateOfArrival { get; set; }
        public string DateOfCommencement { get; set; }
        public string DateOfCessation { get; set; }
        public string DateOfDepature { get; set; }
        public string DateOfResignationTerminationNoticeGiven { get; set; }
        public string ReasonFor1monthNotice { get; set; }
        public string OtherReasonFor1monthNotice { get; set; }
        public string AmountOfMoniesWithheld { get; set; }
        public bool IsMoniesWithheld { get; set; }
        public string ReasonForNoWithheld { get; set; }
        public string OtherReasonForNoWithheld { get; set; }
        public string DateLastSalaryPaid { get; set; }
        public string AmountLastSalaryPaid { get; set; }
        public string PeriodLastSalaryPaid { get; set; }
        public bool IsSalaryCreditToBank { get; set; }
        public string NameOfBank { get; set; }
        public string OtherBankName { get; set; }
        public bool IsEmployeeReemployed { get; set; }
        public string NewEmployerNameTelephoneNumber { get; set; }
        public string IsTaxBorneByEmployer { get; set; }
        public string DetailsForPartiallyBorne { get; set; }
        public string YearOfCessationPeriodFrom { get; set; }
        public string YearOfCessationPeriodTo { get; set; }
        public string YearPriorToYearOfCessationPeriodFrom { get; set; }
        public string YearPriorToYearOfCessationPeriodTo { get; set; }
        public IEmployeeSpouseModel EmployeeSpouse { get; set; }
        public List<IEmployeeChildModel> EmployeeChild { get; set; }
        public List<IEmploymentIncomeModel> EmploymentIncome { get; set; }
        public List<IEmploymentDeductionModel> EmploymentDeduction { get; set; }
        public List<IAppendix1Model> Appendix1 { get; set; }
        public List<IAppendix2Model> Appendix2 { get; set; }

        /// <summary>
        /// A null or foreign record is read as an empty one. The bank code "CHEQ" or "CASH" means
        /// no bank credit; code "4" is a bank outside the list, named by its bank name. The periods
        /// run from 1 January (or the hire date if later) of the cessation year to the cessation
        /// date, and over the whole year before it.
        /// </summary>
        public IEmployeeModel CreateMap(IEmployeesModel employees, IFormIr21Model formIr21)
        {
            EmployeesModel _emp = employees as EmployeesModel ?? new EmployeesModel();
            FormIr21Model _form = formIr21 as FormIr21Model ?? new FormIr21Model();

            string bankId = Text(_emp.Emp_Bank_Id);
            string newEmployer = (Text(_form.FormIr21_Name_Newemyer) + " " + Text(_form.FormIr21_Tel_Newemyer)).Trim();

            EmployeeModel model = new EmployeeModel
            {
                EmployeeIdentificationType = Function.GetIDType(Text(_emp.Emp_New_IC)),
                EmployeeIdentificationNumber = Text(_emp.Emp_New_IC),
                EmployeeName = Text(_emp.Emp_Name),
                DateOfBirth = Converter.strDateFormat(_emp.Emp_DOB, "yyyy-MM-dd"),
                Gender = Text(_emp.Emp_Sex),
                Nationality = Text(_emp.Emp_National_Code),
                EmployeeMalaysianIC = "",
                MaritalStatus = Text(_emp.Emp_Marital_Status),
                DateOfArrival = Converter.strDateFormat(_form.FormIr21_Date_Arrival, "yyyy-MM-dd"),
                DateOfCommencement = Converter.strDateFormat(_emp.Emp_Hired_Date, "yyyy-MM-dd"),
                DateOfCessation = Converter.strDateFormat(_emp.Emp_Termination_Date, "yyyy-MM-dd"),
                DateOfDepature = Converter.strDateFormat(_form.FormIr21_Date_Departure, "yyyy-MM-dd"),
                DateOfResignationTerminationNoticeGiven = Converter.strDateFormat(_emp.Emp_Tender_Date, "yyyy-MM-dd"),
                ReasonFor1monthNotice = Text(_form.FormIr21_Reason_Indicator),
                OtherReasonFor1monthNotice = Text(_form.FormIr21_Reason_One_Month),
                AmountOfMoniesWithheld = Text(_form.FormIr21_Amount_Tax_Clear),
                IsMoniesWithheld = Text(_form.FormIr21_Money_Withheld).ToUpper() == "Y",
                ReasonForNoWithheld = Text(_form.FormIr21_Reason_No_Money),
                OtherReasonForNoWithheld = Text(_form.FormIr21_Reason_Money_No_With_Held),
                DateLastSalaryPaid = Converter.strDateFormat(_form.FormIr21_Last_Date_Payment, "yyyy-MM-dd"),
                AmountLastSalaryPaid = Text(_form.FormIr21_New_Salary),
                PeriodLastSalaryPaid = Text(_form.FormIr21_Last_Period),
                IsSalaryCreditToBank = bankId != "" && bankId != "CHEQ" && bankId != "CASH",
                NameOfBank = bankId == "CHEQ" || bankId == "CASH" ? "" : bankId,
                OtherBankName = bankId == "4" ? Text(_emp.Emp_Bank_Name) : "",
                IsEmployeeReemployed = newEmployer != "",
                NewEmployerNameTelephoneNumber = newEmployer,
                IsTaxBorneByEmployer = Text(_form.FormIr21_Fully_Borne),
                DetailsForPartiallyBorne = Text(_form.FormIr21_Reason_Partially_Borne)
            };

            if (!string.IsNullOrEmpty(Text(_emp.Emp_Termination_Date)))
            {
                DateTime cessation = Convert.ToDateTime(_emp.Emp_Termination_Date);
                DateTime hired = string.IsNullOrEmpty(Text(_emp.Emp_Hired_Date)) ? DateTime.MinValue : Convert.ToDateTime(_emp.Emp_Hired_Date);
                DateTime yearStart = new DateTime(cessation.Year, 1, 1);
                DateTime priorStart = yearStart.AddYears(-1);

                model.YearOfCessationPeriodFrom = (hired > yearStart ? hired : yearStart).ToString("yyyy-MM-dd");
                model.YearOfCessationPeriodTo = cessation.ToString("yyyy-MM-dd");
                if (hired < yearStart)
                {
                    model.YearPriorToYearOfCessationPeriodFrom = (hired > priorStart ? hired : priorStart).ToString("yyyy-MM-dd");
                    model.YearPriorToYearOfCessationPeriodTo = yearStart.AddDays(-1).ToString("yyyy-MM-dd");
                }
            }
            return model;
        }

        internal static string Text(string value)
        {
            return value == null ? "" : value.Trim();
        }
    }

    /// <summary>
    /// The employee's spouse, mapped from the family record.
    /// </summary>
    public class EmployeeSpouseModel : IEmployeeSpouseModel
    {
        public string NameOfSpouse { get; set; }
        public string SpouseDateOfBirth { get; set; }
        public string SpouseIdentificationType { get; set; }
        public string SpouseIdentificationNumber { get; set; }
        public string DateOfMarriage { get; set; }
        public string SpouseNationality { get; set; }
        public bool IsSpouseIncome { get; set; }
        public string SpouseEmployerName { get; set; }
        public string SpouseEmployerAddress { get; set; }

        public IEmployeeSpouseModel CreateMap(IFamilyModel family)
        {
            FamilyModel _family = family as FamilyModel ?? new FamilyModel();
            return new EmployeeSpouseModel
            {
                NameOfSpouse = EmployeeModel.Text(_family.Family_Name),
                SpouseDateOfBirth = Converter.strDateFormat(_family.Family_Birth_Date, "yyyy-MM-dd"),
                SpouseIdentificationType = Function.GetIDType(EmployeeModel.Text(_family.Family_Ic_Passport_Num)),
                SpouseIdentificationNumber = EmployeeModel.Text(_family.Family_Ic_Passport_Num),
                DateOfMarriage = Converter.strDateFormat(_family.Family_Married_Date, "yyyy-MM-dd"),
                SpouseNationality = EmployeeModel.Text(_family.Family_Citizenship),
                SpouseEmployerName = EmployeeModel.Text(_family.Family_Employer_Name),
                SpouseEmployerAddress = EmployeeModel.Text(_family.Family_Address)
            };
        }
    }

    /// <summary>
    /// One child of the employee, numbered in the order of the family records.
    /// </summary>
    public class EmployeeChildModel : IEmployeeChildModel
    {
        public string ChildOrder { get; set; }
        public string NameOfChild { get; set; }
        public string ChildGender { get; set; }
        public string ChildDateOfBirth { get; set; }
        public string NameOfSchool { get; set; }

        public IEmployeeChildModel CreateMap(string childOrder, IFamilyModel family)
        {
            FamilyModel _family = family as FamilyModel ?? new FamilyModel();
            return new EmployeeChildModel
            {
                ChildOrder = childOrder,
                NameOfChild = EmployeeModel.Text(_family.Family_Name),
                ChildGender = EmployeeModel.Text(_family.Family_Sex),
                ChildDateOfBirth = Converter.strDateFormat(_family.Family_Birth_Date, "yyyy-MM-dd"),
                NameOfSchool = EmployeeModel.Text(_family.Family_Institute)
            };
        }
    }
}
