namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Underscores replace the "/" in the MIME names. Converting to a header value needs the
    /// reverse mapping.
    /// </summary>
    public enum WebApiContentType
    {
        application_json = 1,
        application_xml = 2
    }
}
