/*
 * Picks the pay-group row for a profile and period from a supplied list and records whether a
 * usable match was found.
 */
using Enterprise.PayrollApp.Common.Enums;
using Enterprise.PayrollApp.Models.Entity;

namespace Enterprise.PayrollApp.Common.Value_Objects
{
   public class VaPay_Group
   {
      /// <summary>
      /// The list must not be null, because Where is called on it. Period is compared as an exact
      /// string. When several rows match, FirstOrDefault keeps the first one in list order.
      /// </summary>
      public static VaPay_Group Set(int PROFILE_ID , string Period, List<VIEW_PAY_GROUP> VIEW_PAY_GROUPs )
      {
       // PAY_CONFIG_ID is profile

         VaPay_Group VaPay_Group = new() 
         { PAY_GROUP = VIEW_PAY_GROUPs.
                          Where(p => p.PAY_CONFIG_ID == PROFILE_ID && p.PERIOD == Period).FirstOrDefault() 
         } ;

         // When no row matches, an empty VIEW_PAY_GROUP is put in place so that PAY_GROUP is not
         // left null. The Failed T0002 result marks the object as unusable.
         if (VaPay_Group.PAY_GROUP == null)
         {
            VaPay_Group.PAY_GROUP = new();
            VaPay_Group.ValidationResult = new ValidationResult
               (ResultModel.Failed, "T0002", $"The pay_Group is unable to locate at PayPeriod Table.  PROFILE_ID Value : {PROFILE_ID }");
         }
         else if ( ( VaPay_Group.PAY_GROUP.PAY_CONFIG_ID == 0) )
            VaPay_Group.ValidationResult = new ValidationResult
               (ResultModel.Failed, "T0002", $"The pay_Group is unable to locate at PayPeriod Table.  PROFILE_ID Value : {PROFILE_ID }");
         else
            VaPay_Group.ValidationResult = new ValidationResult(ResultModel.OK, "", "");

         return VaPay_Group;
      }

      private VaPay_Group() { }
      public ValidationResult ValidationResult { get; set; }
      public VIEW_PAY_GROUP PAY_GROUP { get; private set; }
      public override  string ToString() 
      {
          return PAY_GROUP.NAME.ToString();
      }

      public int Value() 
      {
         return PAY_GROUP.PAY_CONFIG_ID;
      }

   }
}
