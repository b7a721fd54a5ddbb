/*
 * Describes one family-member row, tied to an employee through Family_Emp_Code. Its name, dates,
 * identity, citizenship, relationship and other details are all stored as strings.
 */
namespace IEpayroll.Interface.IrasIr21.Models.DB
{
    public interface IFamilyModel
    {
        string Family_Emp_Code { get; set; }
        string Family_Name { get; set; }
        string Family_Birth_Date { get; set; }
        string Family_Ic_Passport_Num { get; set; }
        string Family_Married_Date { get; set; }
        string Family_Citizenship { get; set; }
        string Family_Employer_Name { get; set; }
        string Family_Address { get; set; }
        string Family_Sex { get; set; }
        string Family_Institute { get; set; }
        string Family_Relationship { get; set; }
    }
}
