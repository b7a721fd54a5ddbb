namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Underscores replace the "/" in the MIME names. Converting to a header value needs the
    /// reverse mapping.
    /// </summary>
    public enum WebApiContentType
    {
        application_json = 1,
        application_xml = 2,
        // The same content type under the names the callers use.
        JSON = application_json,
        Json = application_json,
        json = application_json
    }
}
