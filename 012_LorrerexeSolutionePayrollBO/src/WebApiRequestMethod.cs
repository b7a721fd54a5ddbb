/*
 * Get and Post are aliases equal to GET and POST.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    public enum WebApiRequestMethod
    {
        GET = 1,
        POST = 2,
        PUT = 3,
        DELETE = 4,
        Get = GET,
        Post = POST
    }
}
