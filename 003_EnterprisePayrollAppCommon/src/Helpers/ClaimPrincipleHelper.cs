/*
 * Fills a new TEntity from the claims of an authenticated user. Each claim type is matched to a
 * property name, and the value is written through DataSet.SetValue. An unauthenticated user gets a
 * freshly constructed, unfilled instance.
 */
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace Enterprise.PayrollApp.Common.Helpers
{
   public static class ClaimPrincipleHelper
   {
      /// <summary>
      /// Awaits the Blazor authentication state, then delegates to GetClaims with its user.
      /// </summary>
      public static async Task<TEntity> GetClaimsAsync<TEntity>(Task<AuthenticationState> authenticationStateTask) where TEntity : class, new()
      {
         var authState = await authenticationStateTask;
         return GetClaims<TEntity>(authState.User);
      }

      public static TEntity GetClaims<TEntity>(ClaimsPrincipal user) where TEntity : class, new()
      {
         var model = new TEntity();
         if (user.Identity.IsAuthenticated && user.Claims != null && model != null)
         {
            foreach (Claim claim in user.Claims)
            {
               var cField = claim.Type;

               // The standard name claim type is renamed so that it lands on a property called
               // Userid.
               if (cField.Equals("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name"))
                  cField = "Userid";

               var value = claim.Value;

               // Claims whose type matches no property are skipped. A repeated claim type
               // overwrites the earlier value. A value that cannot be converted to the property
               // type makes Convert.ChangeType throw.
               model = DataSet<TEntity>.SetValue(model, cField, value);

            }
         }
         return model;
      }

   }
}
