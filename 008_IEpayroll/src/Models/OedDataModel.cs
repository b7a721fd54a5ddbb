/*
 * Describes one employee record with identity, job, HR role, working time, leave, pay, workplace
 * and leaving details. Every member is a string, including dates, hours, day counts and wages, so
 * no format or range is enforced here and callers must parse the values themselves.
 */
namespace IEpayroll.Models
{
    public class OedDataModel
    {
        public string fullName { get; set; }
       
        public string resStatusPassType { get; set; }
        
        public string nric { get; set; }

        public string dateJoined { get; set; }

        public string highestEducation { get; set; }
        
        public string pwJobTitle { get; set; }
        
        public string mainJobTitle { get; set; }
        
        public string mainJobDuties { get; set; }
       
        /// <summary>
        /// This is a string flag rather than a bool, so any text value is accepted.
        /// </summary>
        public string isEmployeeHRRole { get; set; }
       
        public string primaryHRRole { get; set; }
        
        public string secondaryHRRole { get; set; }
        
        public string hrJobLevel { get; set; }
        
        public string occupationGroup { get; set; }
        
        public string typeOfEmployee { get; set; }
        
        public string jobType { get; set; }
        
        public string department { get; set; }

        /// <summary>
        /// Standard and actual hours are kept as separate strings, and no relation between them is
        /// checked.
        /// </summary>
        public string standard_hr_wrk { get; set; }

        public string actual_hr_wrk { get; set; }
        
        public string daysOfUnpaidLeaveTaken { get; set; }
       
        public string daysOfPaidLeaveTaken { get; set; }

        public string totalWorkingDaysofMonth { get; set; }
        
        public string actualWorkingDaysofMonth { get; set; }
        
        public string paymentMode { get; set; }
        
        public string basicWage { get; set; }
        
        public string grossWage { get; set; }
       
        public string annualLeaves { get; set; }
        
        public string premiseType { get; set; }
        
        public string postalCode { get; set; }
       
        public string streetName { get; set; }
        
        /// <summary>
        /// The leaving fields are plain strings, and no ordering against dateJoined is checked.
        /// </summary>
        public string dateLeft { get; set; }
        
        public string modeOfLeaving { get; set; }
    }
}
