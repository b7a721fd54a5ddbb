/*
 * Gathers what a pay record edit needs: employee choices, pay lines, the pay codes to pick from,
 * and amounts for CPF wage, CPF_EE, CPF_ER, SDF, FWL and MSO; the lists stay null until they are
 * set.
 */
using Enterprise.PayrollApp.Models.ValueObject;

namespace Enterprise.PayrollApp.Models
{
    public class ModifyPayRecordModal
    {
        public List<EmployeeSelectionModel> Employees { get; set; }
        public List<ModifyPayItem> PayItems { get; set;}
        public List<VAPayCode> PayCodes { get; set; }
        public double CPFWage { get; set; }
        public double CPF_EE { get; set; }
        public double CPF_ER { get; set; }
        public double SDF { get; set; }
        public double FWL { get; set; }
        public double MSO { get; set; }
    }
}
