/*
 * Employee choice for pickers; Label joins EmpNo and Name with " - ", and a null part shows as
 * empty text.
 */
namespace Enterprise.PayrollApp.Models
{
    public class EmployeeSelectionModel
    {
        public int ID { get; set; }
        public string EmpNo { get; set; }
        public string Name { get; set; }
        public string Label => $"{EmpNo} - {Name}";
    }
}
