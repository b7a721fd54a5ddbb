/*
 * Validates an integer pay type and classifies it by the first letter of its name.
 */
using Enterprise.PayrollApp.Common.Enums;
using Enterprise.PayrollApp.Models;
using Enterprise.PayrollApp.Models.Enum;

namespace Enterprise.PayrollApp.Common.Value_Objects
{
   public class VaPaytype
   {
      public static VaPaytype Set(int Paytype)
      {
         VaPaytype VaPaytype = new();
         // Resolved through the Enumeration helper. A result equal to PayType.None is the only
         // case treated as unknown.
         VaPaytype.EmploymentType = Enumeration.FromValue<PayType>(Paytype);

         if (VaPaytype.EmploymentType.Equals(PayType.None))
            VaPaytype.ValidationResult = new ValidationResult( ResultModel.Failed, "T0001", $"The Paytype is unknown.  Value : {Paytype}" );
         else
           VaPaytype.ValidationResult = new ValidationResult(ResultModel.OK, "OK", "Passed!");

         return VaPaytype;
      }

      private VaPaytype() { }
      private PayType EmploymentType { get; set; }
      public ValidationResult ValidationResult { get; set; }
      /// <summary>
      /// The rate flags compare the first character of Name: "D" means daily, "H" means hourly and
      /// "S" means monthly. Name must be non-empty, or Substring throws.
      /// </summary>
      public bool DailyRated { get { return EmploymentType.Name.Substring(0, 1) == "D"; } }
      public bool HourlyRated { get { return EmploymentType.Name.Substring(0, 1) == "H"; } }
      public bool MonthlyRated { get { return EmploymentType.Name.Substring(0, 1) == "S"; } }
      /// <summary>
      /// These two require an exact match, so "SN" makes both MonthlyRated and MonthlyRatedWhOT
      /// true.
      /// </summary>
      public bool MonthlyRatedWhOT { get { return EmploymentType.Name == "SN"; } }
      public bool MonthlyRatedNoOT { get { return EmploymentType.Name == "SE"; } }
      public PayType PayType { get { return EmploymentType; } }
      public override string ToString()
      {
         return EmploymentType.Name ?? "" ;
      }

   }
}
