/*
 * Defines an employee master row with identity, personal, employment-date and bank fields, all as
 * strings.
 */
namespace IEpayroll.Interface.IrasIr21.Models.DB
{
    public interface IEmployeesModel
    {
        string Emp_No { get; set; }
        string Emp_New_IC { get; set; }
        string Emp_Name { get; set; }
        /// <summary>
        /// The date fields are plain strings, so their format is whatever the data source supplies.
        /// </summary>
        string Emp_DOB { get; set; }
        string Emp_Sex { get; set; }
        string Emp_National_Code { get; set; }
        string Emp_Marital_Status { get; set; }
        string Emp_Hired_Date { get; set; }
        string Emp_Termination_Date { get; set; }
        string Emp_Tender_Date { get; set; }
        string Emp_Bank_Id { get; set; }
        string Emp_Bank_Name { get; set; }
    }
}
