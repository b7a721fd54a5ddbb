/*
 * Holds two pipeline pieces. The first is an ASP.NET Core middleware, nested in an otherwise empty
 * class, that adds a ComponentName header when the request path contains "/counter" or "/weather".
 * The second is an HttpClient delegating handler that answers 400 Bad Request, without forwarding
 * the request, whenever the Authorization header is absent.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using System;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Threading.Tasks;
using static Lorrerex.Enterprise.AppData.Handlers.GlobalExceptionHandler;

namespace Lorrerex.Enterprise.AppData.Handlers
{
    public class GlobalExceptionHandler
    {

        public GlobalExceptionHandler()
        {
        }

        public class ContentSecurityPolicyMiddleware
        {
            private readonly RequestDelegate _next;

            public ContentSecurityPolicyMiddleware(RequestDelegate next)
            {
                _next = next;
            }

            public async Task InvokeAsync(HttpContext context)
            {
                string path = context.Request.Path.Value!;

                // Contains is case-sensitive and matches anywhere in the path, so "/a/weather/b"
                // also matches. The header is added before _next runs, while the response headers
                // can still be changed.
                if (path.Contains("/counter"))
                {
                    context.Response.Headers.Add("ComponentName", "counter");
                }
                else if (path.Contains("/weather"))
                {
                    context.Response.Headers.Add("ComponentName", "weather");
                }

                await _next.Invoke(context);
            }

        }
    }

    public class ValidateHeaderHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The 400 response is created locally, so neither the inner handler nor the server
            // sees the request.
            if (!request.Headers.Contains("Authorization"))
            {
                return new HttpResponseMessage(HttpStatusCode.BadRequest);
            }

            return await base.SendAsync(request, cancellationToken);
        }
    }

}
