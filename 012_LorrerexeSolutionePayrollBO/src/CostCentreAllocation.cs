/*
 * Holds one allocation row linking an employee code and period to a cost centre with a percentage,
 * plus optional organisational codes; the full constructor fills every field except ID.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    public class CostCentreAllocation
    {
        public int ID { get; set; }
        public string EmpCode { get; set; }
        public string Period { get; set; }
        public string CostCentre { get; set; }
        public string Department { get; set; }
        public string Classification { get; set; }
        public string Category { get; set; }
        public string Division { get; set; }
        public string Section { get; set; }
        public string Occupation { get; set; }
        public string Company { get; set; }
        public double Percentage { get; set; }

        public CostCentreAllocation() { }

        /// <summary>
        /// Only the first four arguments are required; each omitted organisational code is stored
        /// as an empty string, whereas the parameterless constructor leaves them all null.
        /// Percentage is a double stored as given, with no range check.
        /// </summary>
        public CostCentreAllocation(string empCode, string period, string costCentre, double percent,
            string department = "", string classification = "", string category = "", string division = "",
            string section = "", string occupation = "", string company = "")
        {
            EmpCode = empCode;
            this.Period = period;
            this.CostCentre = costCentre;
            Percentage = percent;
            Department = department;
            Classification = classification;
            Category = category;
            Division = division;
            Section = section;
            Occupation = occupation;
            Company = company;
        }
    }
}
