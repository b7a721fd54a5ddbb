/*
 * Declares the IR21 employee model. It covers identity, arrival and cessation dates, notice
 * reasons, withheld monies, last salary, bank, re-employment, tax bearing and cessation periods.
 * It also holds one spouse, a child list, income and deduction lists and the two appendix lists.
 * CreateMap builds a model from an employee record and a form record.
 */
using System.Collections.Generic;
using IEpayroll.Interface.IrasIr21.Models.DB;
using Newtonsoft.Json;
using FlexCel.Core;
namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface IEmployeeModel
    {
        string FormIR21Type { get; set; }
        string EmployeeIdentificationType { get; set; }
        string EmployeeIdentificationNumber { get; set; }
        string EmployeeName { get; set; }
        string DateOfBirth { get; set; }
        string Gender { get; set; }
        string Nationality { get; set; }
        string EmployeeMalaysianIC { get; set; }
        string MaritalStatus { get; set; }
        string Designation { get; set; }
        string DateOfArrival { get; set; }
        string DateOfCommencement { get; set; }
        string DateOfCessation { get; set; }
        /// <summary>
        /// Spelled DateOfDepature, and must be referenced with that spelling.
        /// </summary>
        string DateOfDepature { get; set; }
        string DateOfResignationTerminationNoticeGiven { get; set; }
        string ReasonFor1monthNotice { get; set; }
        string OtherReasonFor1monthNotice { get; set; }
        /// <summary>
        /// The amount is a string, while the separate bool IsMoniesWithheld carries the yes or no
        /// answer.
        /// </summary>
        string AmountOfMoniesWithheld { get; set; }
        bool IsMoniesWithheld { get; set; }
        string ReasonForNoWithheld { get; set; }
        string OtherReasonForNoWithheld { get; set; }
        string DateLastSalaryPaid { get; set; }
        string AmountLastSalaryPaid { get; set; }
        string PeriodLastSalaryPaid { get; set; }
        /// <summary>
        /// IsSalaryCreditToBank sits beside NameOfBank and OtherBankName, which hold the bank name
        /// as text.
        /// </summary>
        bool IsSalaryCreditToBank { get; set; }
        string NameOfBank { get; set; }
        string OtherBankName { get; set; }
        bool IsEmployeeReemployed { get; set; }
        string NewEmployerNameTelephoneNumber { get; set; }
        /// <summary>
        /// A string despite the Is prefix, unlike the bool flags around it.
        /// </summary>
        string IsTaxBorneByEmployer { get; set; }
        string DetailsForPartiallyBorne { get; set; }
        /// <summary>
        /// Both cessation period ranges are start and end strings.
        /// </summary>
        string YearOfCessationPeriodFrom { get; set; }
        string YearOfCessationPeriodTo { get; set; }
        string YearPriorToYearOfCessationPeriodFrom { get; set; }
        string YearPriorToYearOfCessationPeriodTo { get; set; }

        /// <summary>
        /// A single spouse, while children are a list.
        /// </summary>
        IEmployeeSpouseModel EmployeeSpouse { get; set; }

        List<IEmployeeChildModel> EmployeeChild { get; set; }


        /// <summary>
        /// Income, deduction and appendix members are lists, so one employee can carry several
        /// entries of each.
        /// </summary>
        List<IEmploymentIncomeModel> EmploymentIncome { get; set; }

        List<IEmploymentDeductionModel> EmploymentDeduction { get; set; }

        List<IAppendix1Model> Appendix1 { get; set; }

        List<IAppendix2Model> Appendix2 { get; set; }

        /// <summary>
        /// Takes both an IEmployeesModel and an IFormIr21Model, so a caller needs both records for
        /// the same employee before mapping.
        /// </summary>
        IEmployeeModel CreateMap(IEmployeesModel employees, IFormIr21Model formIr21);

    }
}
