namespace Lorrerex.eSolution.ePayroll.EDocument
{
    /// <summary>
    /// The state of an e-document upload the upload frame (UploadEngine) leaves in the session ("UploadDetail")
    /// for the e-document page's progress poll.
    /// </summary>
    public class UploadDetail
    {
        public bool IsReady { get; set; }
        public int ContentLength { get; set; }
        public int UploadedLength { get; set; }
        public string FileName { get; set; }
    }
}
