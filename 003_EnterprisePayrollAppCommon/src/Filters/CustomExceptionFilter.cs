/*
 * Turns an unhandled MVC action exception into a plain message response and marks it handled.
 * Database errors get 500 with a fixed message, so the exception text is not sent. Other
 * exceptions are matched by exact type, so subclasses fall to the last branch.
 */
using System.Net;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;

namespace Enterprise.PayrollApp.Common.Filters
{
    public class CustomExceptionFilter : IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            // Starts at 500, and only SqlException keeps it.
            var statusCode = HttpStatusCode.InternalServerError;
            string message = string.Empty;
            context.ExceptionHandled = true;
            if (context.Exception is SqlException)
            {
                message = "A database error occurred.";
            }
            else
            {
                var exceptionType = context.Exception.GetType();

                if (exceptionType == typeof(UnauthorizedAccessException))
                {
                    message = "Unauthorized Access";
                    statusCode = System.Net.HttpStatusCode.Unauthorized;
                }
                else if (exceptionType == typeof(NotImplementedException))
                {
                    message = "A server error occurred.";
                    statusCode = System.Net.HttpStatusCode.NotImplemented;
                }
                else
                {
                    message = context.Exception.Message;
                    // Every other exception gets 404, with its own Message text as the body.
                    statusCode = System.Net.HttpStatusCode.NotFound;
                }

                context.ExceptionHandled = true;
            }
            HttpResponse response = context.HttpContext.Response;
            response.StatusCode = (int)statusCode;
            response.ContentType = "application/json";
            var err = message;
            response.WriteAsync(err);
        }
    }
}
