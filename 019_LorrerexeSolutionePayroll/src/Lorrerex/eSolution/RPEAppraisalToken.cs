using System;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// The RPeAppraisal module's token (Session["RPEAppraisalToken"]): "1" where the left menu shows
    /// that form's item (RPAppEmp + its name).
    /// </summary>
    [Serializable]
    public class RPEAppraisalToken
    {
        public string AR2006 { get; set; } = string.Empty;
        public string AR2007 { get; set; } = string.Empty;
        public string WP2008 { get; set; } = string.Empty;
        public string MYR2008 { get; set; } = string.Empty;
        public string AR2008 { get; set; } = string.Empty;
        public string WP2009 { get; set; } = string.Empty;
        public string MYR2009 { get; set; } = string.Empty;
        public string AR2009 { get; set; } = string.Empty;
        public string WP2010 { get; set; } = string.Empty;
        public string MYR2010 { get; set; } = string.Empty;
        public string AR2010 { get; set; } = string.Empty;
        public string WP2011 { get; set; } = string.Empty;
        public string MYR2011 { get; set; } = string.Empty;
        public string AR2011 { get; set; } = string.Empty;
        public string WP2012 { get; set; } = string.Empty;
        public string MYR2012 { get; set; } = string.Empty;
        public string AR2012 { get; set; } = string.Empty;
    }
}
