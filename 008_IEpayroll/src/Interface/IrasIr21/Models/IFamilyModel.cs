/*
 * Declares the spouse and child models for IR21. Each has a CreateMap that builds it from an
 * IFamilyModel record.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;
using Newtonsoft.Json;
using FlexCel.Core;

namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface IEmployeeSpouseModel
    {
        string NameOfSpouse { get; set; }
        string SpouseDateOfBirth { get; set; }

        string SpouseIdentificationType { get; set; }

        string SpouseIdentificationNumber { get; set; }
        string DateOfMarriage { get; set; }


        string SpouseNationality { get; set; }

        /// <summary>
        /// A bool, while the employer name and address are strings.
        /// </summary>
        bool IsSpouseIncome { get; set; }

        string SpouseEmployerName { get; set; }

        string SpouseEmployerAddress { get; set; }

        IEmployeeSpouseModel CreateMap(IFamilyModel family);
    }

    public interface IEmployeeChildModel
    {
        string ChildOrder { get; set; }

        string NameOfChild { get; set; }

        string ChildGender { get; set; }

        string ChildDateOfBirth { get; set; }

        string NameOfSchool { get; set; }

        /// <summary>
        /// Takes the child order as a separate string argument beside the family record.
        /// </summary>
        IEmployeeChildModel CreateMap(string childOrder, IFamilyModel family);
    }
}
