/*
 * Exposes the members of one PayrollToken object, kept in ASP.NET session state under the key
 * "PayrollToken", as static properties, so any page can read or change them without touching
 * Session itself. Every accessor runs the same guard first: the session entry must be non-null and
 * its ToString() must not return an empty string, and only then is it cast to PayrollToken. When
 * the guard fails, getters return a fixed fallback for their type (an empty string, null, false,
 * -1 or 0) and setters drop the value without error. Nothing here creates or stores the token, so
 * it must already be in session before any write takes effect. Every call also needs a live
 * HttpContext.Current with session state enabled.
 */
using System.Data;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Holds no state of its own apart from the key constant; every value lives on the PayrollToken
    /// in the current user's session, so all members are static and go through HttpContext.Current
    /// on each call. Requests from the same session share one token, while another session sees its
    /// own token or none at all.
    /// </summary>
    public class PayrollSession
    {
        /// <summary>
        /// The one session key every accessor uses. Whatever code puts the token into Session must
        /// use this exact string; under any other key every getter here returns its fallback and
        /// every setter drops its value.
        /// </summary>
        private const string SessionName = "PayrollToken";

        /// <summary>
        /// Menu table held on the token. Null comes back both when no token is in session and when
        /// the token's Menu is itself null, so callers must null-check before reading rows.
        /// </summary>
        public static DataTable Menu
        {
            // Looks up the session entry on every access instead of caching it, so a token
            // replaced earlier in the same request is seen at once.
            get
            {
                // The && runs left to right and stops early, so ToString() is called only on a
                // non-null entry; with the two tests swapped, a missing entry would throw
                // NullReferenceException. An entry whose ToString() returns an empty string is
                // treated as absent as well.
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    // The cast requires the entry to be a PayrollToken; any other non-null object
                    // whose ToString() is non-empty makes this line throw InvalidCastException
                    // rather than return null.
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Menu;
                }
                else
                    return null;
            }
            // Writes into the token already held in session instead of storing a new session
            // entry. The setters only compile because PayrollToken is a reference type, so the
            // change is seen by every later read in the same session.
            set
            {
                // With no token the assignment is skipped and nothing is thrown. Example: set Menu
                // to a table before the token is stored, then read Menu, and the result is null,
                // not that table.
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Menu = value;
                }
            }
        }

        /// <summary>
        /// The token itself; null with no token.
        /// </summary>
        public static PayrollToken PayrollToken
        {
            // Returns the session token object itself, so callers can reach members that have no
            // wrapper here; any change made through that reference affects what every other
            // property in this class reads.
            get
            {
                // Uses the same presence test as every other accessor, so a non-null result here
                // means every setter's guard will also pass, as long as the session entry is not
                // changed in between.
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    // The class has no setter for the token, so putting it under the SessionName
                    // key, or removing it, has to go through Session directly.
                    return (PayrollToken)HttpContext.Current.Session[SessionName];
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Wraps the token's EnableRateFreqBasic member under an s-prefixed public name; the member
        /// itself has no prefix, so a search for all uses should try both spellings.
        /// </summary>
        public static string sEnableRateFreqBasic
        {
            // An empty result means either no token or a token whose member is empty; nothing in
            // this getter lets a caller tell those two cases apart.
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).EnableRateFreqBasic;
                }
                else
                    return "";
            }
            // A value written while no token is in session is lost, not held back for later, so
            // this assignment only has an effect after the token is stored.
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).EnableRateFreqBasic = value;
                }
            }
        }

        /// <summary>
        /// Passes text straight through to the token's sProjectYear member. No parsing or checking
        /// happens here; the value is stored as given and callers convert it themselves.
        /// </summary>
        public static string sProjectYear
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    // The empty-string fallback covers only the no-token case. With a token
                    // present, whatever the member yields is returned with no conversion, which
                    // can be null if null was assigned.
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sProjectYear;
                }
                else
                    return "";
            }
            set
            {
                // Example: with a token present, sProjectYear = "x" followed by a read returns
                // "x"; with no token the same two steps return "".
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sProjectYear = value;
                }
            }
        }

        /// <summary>
        /// Binds to the token member with the same name, sImport_2; like the other text settings it
        /// reads as an empty string whenever the session holds no token.
        /// </summary>
        public static string sImport_2
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sImport_2;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sImport_2 = value;
                }
            }
        }

        /// <summary>
        /// DataTable carried on the token. Assigning null through this setter also makes later
        /// reads return null, which looks the same as having no token at all.
        /// </summary>
        public static DataTable dtEmpUserControl
        {
            get
            {
                // Same guard as the other getters; a caller that needs to know whether a token
                // exists, and not just whether this table is null, should test
                // PayrollSession.PayrollToken for null instead.
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).dtEmpUserControl;
                }
                else
                    return null;
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).dtEmpUserControl = value;
                }
            }
        }

        /// <summary>
        /// Mirrors sChangeCategryDisabled on the token, spelled the same on both sides. The value
        /// is text, so callers decide which text means disabled; this wrapper makes no comparison
        /// of its own.
        /// </summary>
        public static string sChangeCategryDisabled
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sChangeCategryDisabled;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sChangeCategryDisabled = value;
                }
            }
        }

        /// <summary>
        /// Mirrors sChangedDepCostAutoDisabled with an empty-string fallback. Because it is a
        /// string and not a bool, an absent token and an unset value both read as the same empty
        /// text.
        /// </summary>
        public static string sChangedDepCostAutoDisabled
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sChangedDepCostAutoDisabled;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sChangedDepCostAutoDisabled = value;
                }
            }
        }
        /// <summary>
        /// Mirrors sCareerPayGroupEnabled. A write made before the token is in session is
        /// discarded, so reading it back afterwards gives an empty string.
        /// </summary>
        public static string sCareerPayGroupEnabled {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sCareerPayGroupEnabled;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sCareerPayGroupEnabled = value;
                }
            }
        }
        /// <summary>
        /// Integer member of the token whose no-token fallback is -1, not 0, so a negative result
        /// can serve as a sign that no token was found, provided the token itself never holds -1.
        /// </summary>
        public static int iHeadCountNotify {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).iHeadCountNotify;
                } else
                    return -1;
            }
            // A write here only changes this one member; iHeadCount and iHeadCountSubscribed are
            // separate members and are not adjusted to match.
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).iHeadCountNotify = value;
                }
            }
        }
        /// <summary>
        /// Same -1 fallback as iHeadCountNotify. Example: with no token, iHeadCount and
        /// iHeadCountSubscribed both read -1, so iHeadCount &gt;= iHeadCountSubscribed evaluates to
        /// true.
        /// </summary>
        public static int iHeadCount {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).iHeadCount;
                } else
                    return -1;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).iHeadCount = value;
                }
            }
        }
        /// <summary>
        /// Third integer with a -1 fallback. QueryID and ReportPageIndex further down fall back to
        /// 0 instead, so the meaning of a missing token differs between these integer properties.
        /// </summary>
        public static int iHeadCountSubscribed {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).iHeadCountSubscribed;
                } else
                    return -1;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).iHeadCountSubscribed = value;
                }
            }
        }
        /// <summary>
        /// Text member sPayslipExpire returned without parsing; an empty result can mean no token,
        /// an empty value, or that nothing was ever assigned.
        /// </summary>
        public static string sPayslipExpire {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sPayslipExpire;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sPayslipExpire = value;
                }
            }
        }

        /// <summary>
        /// Mirrors sImportSet. The write changes the token in place, so the next read in this
        /// session sees the new text without the session entry being stored again.
        /// </summary>
        public static string sImportSet
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sImportSet;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sImportSet = value;
                }
            }
        }

        /// <summary>
        /// Mirrors sGLCatMap with an empty-string fallback. Each getter call makes up to three
        /// Session lookups with the same key: two in the guard and one for the cast.
        /// </summary>
        public static string sGLCatMap {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sGLCatMap;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sGLCatMap = value;
                }
            }
        }
        /// <summary>
        /// Mirrors sGLPayroll. Writes are silently ignored while no token is present, the same as
        /// in every other setter of this class.
        /// </summary>
        public static string sGLPayroll {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sGLPayroll;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sGLPayroll = value;
                }
            }
        }
        /// <summary>
        /// The public name IsEAddress maps to the token member IsEAddres, which has one trailing s;
        /// search for both spellings when tracing readers and writers of this value.
        /// </summary>
        public static string IsEAddress {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEAddres;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEAddres = value;
                }
            }
        }
        /// <summary>
        /// Mirrors IsLeaveAdmin as a string, not a bool, so callers compare text. LeaveModule
        /// further down is a separate bool member and is not linked to this one.
        /// </summary>
        public static string IsLeaveAdmin {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsLeaveAdmin;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsLeaveAdmin = value;
                }
            }
        }

        /// <summary>
        /// Untyped slot on the token, so callers cast the result to whatever type was stored. With
        /// no token it returns null; a cast of that null to a reference type gives null, while
        /// unboxing it to a non-nullable value type throws.
        /// </summary>
        public static object Run_Obj
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Run_Obj;
                }
                else
                    return null;
            }
            // Accepts any object, including value types, which are boxed on the way in; the getter
            // hands back that boxed object as object.
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Run_Obj = value;
                }
            }
        }
        /// <summary>
        /// DataTable of allowance codes on the token; null without a token, so check for null
        /// before touching Rows or Columns.
        /// </summary>
        public static DataTable dtAllowanceCodes {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).dtAllowanceCodes;
                } else
                    return null;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).dtAllowanceCodes = value;
                }
            }
        }
        /// <summary>
        /// Employee table held on the token. Whatever table is assigned stays referenced by the
        /// token for as long as the token remains in session, across requests.
        /// </summary>
        public static DataTable dtEmployees {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).dtEmployees;
                } else
                    return null;
            }
            // Assigning null here clears the token's table; later reads then return null just as
            // they would with no token.
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).dtEmployees = value;
                }
            }
        }
        /// <summary>
        /// DataTable member dtEmployeeTrials, with null as the no-token fallback like every other
        /// DataTable property in this class.
        /// </summary>
        public static DataTable dtEmployeeTrials
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).dtEmployeeTrials;
                }
                else
                    return null;
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).dtEmployeeTrials = value;
                }
            }
        }
        /// <summary>
        /// Customer-specific text setting bound to the token member of the same name; it falls back
        /// to an empty string like the other text settings.
        /// </summary>
        public static string Payroll_Custom_TORMENEX
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Payroll_Custom_TORMENEX;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Payroll_Custom_TORMENEX = value;
                }
            }
        }
        /// <summary>
        /// DataTable member EmployeeFilter, read and written in place on the token. No copy of the
        /// table is made by this wrapper.
        /// </summary>
        public static DataTable EmployeeFilter
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).EmployeeFilter;
                }
                else
                    return null;
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).EmployeeFilter = value;
                }
            }
        }
        /// <summary>
        /// Country text on the token. CountryCode further down is a separate member, so setting one
        /// never updates the other; keep them in step when changing either.
        /// </summary>
        public static string Country
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Country;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Country = value;
                }
            }
        }
        /// <summary>
        /// The public name starts with lower-case dt, while the token member is DtUserAccess with a
        /// capital D. Null comes back when no token is present.
        /// </summary>
        public static DataTable dtUserAccess {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).DtUserAccess;
                } else
                    return null;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).DtUserAccess = value;
                }
            }
        }
        /// <summary>
        /// Public sProfileID maps to the token's SProfileID, which has a capital S. ProfileEmpNo
        /// further down is stored in a separate member.
        /// </summary>
        public static string sProfileID {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SProfileID;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SProfileID = value;
                }
            }
        }

        /// <summary>
        /// Empno on the token. ProfileEmpNo and SelectedEmpNo are separate members, so a write to
        /// one of the three leaves the other two unchanged.
        /// </summary>
        public static string Empno
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Empno;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Empno = value;
                }
            }
        }

        /// <summary>
        /// Public sIsQuery maps to the token's SIsQuery. The value is text, so a caller testing it
        /// must compare strings; the no-token result is "".
        /// </summary>
        public static string sIsQuery
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SIsQuery;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SIsQuery = value;
                }
            }
        }

        /// <summary>
        /// Public sIsWageHIde maps to the token's SIsWageHIde, both with the same capital H in the
        /// middle. The bool IsEnabledEntryInModifyPageWithHideWage further down is stored
        /// separately.
        /// </summary>
        public static string sIsWageHIde
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SIsWageHIde;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SIsWageHIde = value;
                }
            }
        }

        /// <summary>
        /// Public UQuery maps to the token's UQUERY in all capitals. WQuery, PQuery, CQuery and
        /// XQuery are each separate members, so none of them changes when this one is set.
        /// </summary>
        public static string UQuery {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).UQUERY;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).UQUERY = value;
                }
            }
        }
        /// <summary>
        /// Public sIsResUser maps to the token's SIsResUser; text, with "" when there is no token.
        /// </summary>
        public static string sIsResUser {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SIsResUser;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SIsResUser = value;
                }
            }
        }
        /// <summary>
        /// Public sUserId maps to the token's SUserId. With no token it reads as "", so code that
        /// treats an empty id as meaning no user gets that result in both cases.
        /// </summary>
        public static string sUserId {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SUserId;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SUserId = value;
                }
            }
        }
        /// <summary>
        /// Public sGroupId maps to SGroupId; the matching description sits in its own member,
        /// sGroupDesc, which this setter does not update.
        /// </summary>
        public static string sGroupId {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SGroupId;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SGroupId = value;
                }
            }
        }
        /// <summary>
        /// Public sGroupDesc maps to SGroupDesc. Assign it together with sGroupId when both change,
        /// since nothing here keeps the pair in step.
        /// </summary>
        public static string sGroupDesc {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SGroupDesc;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SGroupDesc = value;
                }
            }
        }
        /// <summary>
        /// First bool property in the class: no token reads as false, the same as an unset flag, so
        /// a missing token can never make this read as true.
        /// </summary>
        public static bool IsLockBasicSalary {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsLockBasicSalary;
                } else
                    return false;
            }
            // The write goes to the token's bool member directly; with no token it is dropped, and
            // the next read returns false whatever value was passed.
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsLockBasicSalary = value;
                }
            }
        }
        /// <summary>
        /// IsAutoPromRpt is held as text despite its Is prefix, so callers compare strings rather
        /// than test a bool; "" with no token.
        /// </summary>
        public static string IsAutoPromRpt {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsAutoPromRpt;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsAutoPromRpt = value;
                }
            }
        }
        /// <summary>
        /// Held as a string, unlike IsLockBasicSalary above, which is a bool; code reading both has
        /// to handle the two types differently.
        /// </summary>
        public static string IsDisableUpdateSalary {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsDisableUpdateSalary;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsDisableUpdateSalary = value;
                }
            }
        }
        /// <summary>
        /// Public sCompanyCode maps to the token's SCompanyCode. sEmpCompanyCode and
        /// sCompanyProfileCode are separate members and are not derived from this one.
        /// </summary>
        public static string sCompanyCode {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SCompanyCode;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SCompanyCode = value;
                }
            }
        }
        /// <summary>
        /// Public sCompanyDesc maps to SCompanyDesc; it is not looked up from sCompanyCode, so both
        /// have to be set when the company changes.
        /// </summary>
        public static string sCompanyDesc {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SCompanyDesc;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SCompanyDesc = value;
                }
            }
        }
        /// <summary>
        /// Public WQuery maps to the token's WQUERY in all capitals; text pass-through with an
        /// empty-string fallback.
        /// </summary>
        public static string WQuery {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).WQUERY;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).WQUERY = value;
                }
            }
        }

        /// <summary>
        /// Held as text, not a bool, so a caller checking it must compare strings. With no token
        /// the result is "", the same as a token whose value is empty.
        /// </summary>
        public static string IsUserLogin
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsUserLogin;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsUserLogin = value;
                }
            }
        }

        /// <summary>
        /// CountryCode is its own member on the token; it is not derived from Country, and a write
        /// here leaves Country unchanged.
        /// </summary>
        public static string CountryCode
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).CountryCode;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).CountryCode = value;
                }
            }
        }

        /// <summary>
        /// Text member ShowAutoPromtBy, spelled the same on both sides; "" with no token.
        /// </summary>
        public static string ShowAutoPromtBy
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowAutoPromtBy;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowAutoPromtBy = value;
                }
            }
        }

        /// <summary>
        /// IsAuditTrail as text. Since the setter drops writes while there is no token, a value
        /// assigned before the token exists reads back as "".
        /// </summary>
        public static string IsAuditTrail
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsAuditTrail;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsAuditTrail = value;
                }
            }
        }

        /// <summary>
        /// Public sIsShowAgain maps to the token's SIsShowAgain, which has a capital S.
        /// </summary>
        public static string sIsShowAgain
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SIsShowAgain;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SIsShowAgain = value;
                }
            }
        }

        /// <summary>
        /// Public sEmpCompanyCode maps to SEmpCompanyCode. It is stored apart from sCompanyCode, so
        /// the two can hold different values at the same time.
        /// </summary>
        public static string sEmpCompanyCode
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SEmpCompanyCode;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SEmpCompanyCode = value;
                }
            }
        }

        /// <summary>
        /// Public sCompanyProfileCode maps to SCompanyProfileCode; text with an empty-string
        /// fallback.
        /// </summary>
        public static string sCompanyProfileCode
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SCompanyProfileCode;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SCompanyProfileCode = value;
                }
            }
        }

        /// <summary>
        /// PQuery binds to the token member with the same name and casing, unlike UQuery and
        /// WQuery, whose token members are in all capitals.
        /// </summary>
        public static string PQuery
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).PQuery;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).PQuery = value;
                }
            }
        }

        /// <summary>
        /// CQuery, same name on both sides; one of several separate query strings the token
        /// carries.
        /// </summary>
        public static string CQuery {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).CQuery;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).CQuery = value;
                }
            }
        }
        /// <summary>
        /// XQuery, same name on both sides; writes are lost while no token is stored.
        /// </summary>
        public static string XQuery {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).XQuery;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).XQuery = value;
                }
            }
        }
        /// <summary>
        /// Integer with a fallback of 0, not -1; a token holding QueryID 0 and a missing token
        /// therefore read the same, unlike the head-count properties above.
        /// </summary>
        public static int QueryID {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryID;
                } else
                    return 0;
            }
            // Setting QueryID does not touch QueryCode, QueryDescr or the QueryParam members; each
            // of these is a separate field on the token.
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryID = value;
                }
            }
        }
        /// <summary>
        /// QueryCode text on the token; "" when no token is present.
        /// </summary>
        public static string QueryCode {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryCode;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryCode = value;
                }
            }
        }
        /// <summary>
        /// QueryDescr text on the token, stored apart from QueryCode, so nothing here keeps the two
        /// consistent.
        /// </summary>
        public static string QueryDescr {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryDescr;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryDescr = value;
                }
            }
        }
        /// <summary>
        /// QueryParam text. The EMP, TRX and SRV variants below are separate members, so writing
        /// this one leaves them unchanged.
        /// </summary>
        public static string QueryParam {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryParam;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryParam = value;
                }
            }
        }
        /// <summary>
        /// QueryType text with an empty-string fallback; no check here restricts which values can
        /// be stored.
        /// </summary>
        public static string QueryType {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryType;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryType = value;
                }
            }
        }
        /// <summary>
        /// QueryParamEMP, same name on both sides; text pass-through.
        /// </summary>
        public static string QueryParamEMP {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryParamEMP;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryParamEMP = value;
                }
            }
        }
        /// <summary>
        /// QueryParamTRX, same name on both sides; text pass-through.
        /// </summary>
        public static string QueryParamTRX {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryParamTRX;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryParamTRX = value;
                }
            }
        }
        /// <summary>
        /// QueryParamSRV, same name on both sides; writes are dropped while no token is stored.
        /// </summary>
        public static string QueryParamSRV {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryParamSRV;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).QueryParamSRV = value;
                }
            }
        }
        /// <summary>
        /// DataTable ReportPaging on the token; null both with no token and after null has been
        /// assigned.
        /// </summary>
        public static DataTable ReportPaging {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ReportPaging;
                } else
                    return null;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ReportPaging = value;
                }
            }
        }
        /// <summary>
        /// Integer with a fallback of 0. With no token, ReportPaging above is null too, so a caller
        /// using this as a row index has to check the table for null before indexing.
        /// </summary>
        public static int ReportPageIndex {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ReportPageIndex;
                } else
                    return 0;
            }
            // No range check is made; negative numbers or numbers past the table's row count are
            // stored as given.
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ReportPageIndex = value;
                }
            }
        }
        /// <summary>
        /// ShowAllCompany held as text; callers compare strings, and "" means either no token or an
        /// empty value.
        /// </summary>
        public static string ShowAllCompany {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowAllCompany;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowAllCompany = value;
                }
            }
        }
        /// <summary>
        /// ShowDropdownList held as text with the same empty-string fallback.
        /// </summary>
        public static string ShowDropdownList {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowDropdownList;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowDropdownList = value;
                }
            }
        }
        /// <summary>
        /// Public sCusParamGroup maps to the token's SCusParamGroup with a capital S.
        /// </summary>
        public static string sCusParamGroup {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SCusParamGroup;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SCusParamGroup = value;
                }
            }
        }
        /// <summary>
        /// sPrinterName, same name on both sides; text with "" as the no-token result.
        /// </summary>
        public static string sPrinterName {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sPrinterName;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sPrinterName = value;
                }
            }
        }
        /// <summary>
        /// sMultiCurrency held as text; IsCurrencyPO further down is a separate member and is not
        /// linked to it.
        /// </summary>
        public static string sMultiCurrency {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).sMultiCurrency;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).sMultiCurrency = value;
                }
            }
        }
        /// <summary>
        /// BackupCompression held as text with an empty-string fallback.
        /// </summary>
        public static string BackupCompression {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).BackupCompression;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).BackupCompression = value;
                }
            }
        }
        /// <summary>
        /// Payhist_dyn_col, same name on both sides; plain text pass-through.
        /// </summary>
        public static string Payhist_dyn_col
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Payhist_dyn_col;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Payhist_dyn_col = value;
                }
            }
        }
        /// <summary>
        /// Import_style_ver_ii_enable held as text; the setter only takes effect once a token is in
        /// session.
        /// </summary>
        public static string Import_style_ver_ii_enable
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Import_style_ver_ii_enable;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Import_style_ver_ii_enable = value;
                }
            }
        }
        /// <summary>
        /// Text member of the same name on the token; "" with no token.
        /// </summary>
        public static string galnotix_gl_int {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).galnotix_gl_int;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).galnotix_gl_int = value;
                }
            }
        }
        /// <summary>
        /// Kept as text, so a caller needing a number must parse it. The no-token value "" makes
        /// int.Parse throw FormatException, while int.TryParse returns false and yields 0.
        /// </summary>
        public static string max_upload_size {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).max_upload_size;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).max_upload_size = value;
                }
            }
        }
        /// <summary>
        /// First of a group of SMTP text settings (Auth, AuthID, AuthName, AuthPwd, Port, SSL,
        /// Type). Each one is a separate token member, and nothing here checks that they agree with
        /// one another.
        /// </summary>
        public static string SMTPAuth {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPAuth;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPAuth = value;
                }
            }
        }
        /// <summary>
        /// SMTPAuthID text; set independently of SMTPAuth, with "" when there is no token.
        /// </summary>
        public static string SMTPAuthID {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPAuthID;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPAuthID = value;
                }
            }
        }
        /// <summary>
        /// SMTPAuthName text; set independently of the other SMTP members.
        /// </summary>
        public static string SMTPAuthName {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPAuthName;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPAuthName = value;
                }
            }
        }
        /// <summary>
        /// SMTPAuthPwd text, stored on the token as given; "" with no token.
        /// </summary>
        public static string SMTPAuthPwd {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPAuthPwd;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPAuthPwd = value;
                }
            }
        }
        /// <summary>
        /// Port held as text. "" fails int.TryParse, and text such as "25" parses to 25; this
        /// wrapper does no parsing itself.
        /// </summary>
        public static string SMTPPort {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPPort;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPPort = value;
                }
            }
        }
        /// <summary>
        /// SMTPSSL held as text, so a caller decides which strings mean on; "" with no token.
        /// </summary>
        public static string SMTPSSL {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPSSL;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPSSL = value;
                }
            }
        }
        /// <summary>
        /// SMTPType text, last of the SMTP group; writes are dropped while no token is stored.
        /// </summary>
        public static string SMTPType {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPType;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SMTPType = value;
                }
            }
        }
        /// <summary>
        /// IsSmartSearch held as text, not a bool, with an empty-string fallback.
        /// </summary>
        public static string IsSmartSearch {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsSmartSearch;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsSmartSearch = value;
                }
            }
        }
        /// <summary>
        /// ProfileEmpNo on the token, separate from Empno and SelectedEmpNo; a write to this one
        /// changes neither of them.
        /// </summary>
        public static string ProfileEmpNo {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ProfileEmpNo;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ProfileEmpNo = value;
                }
            }
        }
        /// <summary>
        /// MailSender text; stored apart from the SMTP settings above.
        /// </summary>
        public static string MailSender {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).MailSender;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).MailSender = value;
                }
            }
        }
        /// <summary>
        /// SelectedEmpNo is paired with SelectedEmpName below, but the two are separate members, so
        /// both must be set when the selection changes.
        /// </summary>
        public static string SelectedEmpNo {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SelectedEmpNo;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SelectedEmpNo = value;
                }
            }
        }
        /// <summary>
        /// SelectedEmpName text; nothing here looks it up from SelectedEmpNo.
        /// </summary>
        public static string SelectedEmpName {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SelectedEmpName;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SelectedEmpName = value;
                }
            }
        }
        /// <summary>
        /// Public name CasualLabourSystem maps to the token member IsCasualSystem. The bool
        /// IsNewCasualModule further down uses yet another member, IsNewCasual.
        /// </summary>
        public static string CasualLabourSystem {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsCasualSystem;
                } else
                    return "";
            }
            // With no token the write is dropped, so the next read returns "" even straight after
            // an assignment.
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsCasualSystem = value;
                }
            }
        }
        /// <summary>
        /// Iras_negative_amend, same name on both sides; text with "" fallback.
        /// </summary>
        public static string Iras_negative_amend {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Iras_negative_amend;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Iras_negative_amend = value;
                }
            }
        }
        /// <summary>
        /// IsEncrypt held as text; EncryptEPayslip further down is a bool stored apart from it.
        /// </summary>
        public static string IsEncrypt {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEncrypt;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEncrypt = value;
                }
            }
        }
        /// <summary>
        /// NoDecimal held as text with an empty-string fallback; no numeric check is made.
        /// </summary>
        public static string NoDecimal {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).NoDecimal;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).NoDecimal = value;
                }
            }
        }
        /// <summary>
        /// show_payroll_ocu, same name on both sides; text pass-through.
        /// </summary>
        public static string show_payroll_ocu
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).show_payroll_ocu;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).show_payroll_ocu = value;
                }
            }
        }
        /// <summary>
        /// IsEmailPayslip held as text; IsEmailIras further down is a different member.
        /// </summary>
        public static string IsEmailPayslip {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEmailPayslip;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEmailPayslip = value;
                }
            }
        }
        /// <summary>
        /// Customer-specific text setting with the same member name on the token; "" with no token.
        /// </summary>
        public static string Payroll_Custom_Solrevel {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Payroll_Custom_Solrevel;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Payroll_Custom_Solrevel = value;
                }
            }
        }
        /// <summary>
        /// SqlServerName text, stored as given and not checked here; "" with no token.
        /// </summary>
        public static string SqlServerName {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SqlServerName;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SqlServerName = value;
                }
            }
        }
        /// <summary>
        /// IsOneEntityDB held as text, not a bool; callers compare strings.
        /// </summary>
        public static string IsOneEntityDB {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsOneEntityDB;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsOneEntityDB = value;
                }
            }
        }
        /// <summary>
        /// svr_bank_export, same name on both sides; text with an empty-string fallback.
        /// </summary>
        public static string svr_bank_export {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).svr_bank_export;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).svr_bank_export = value;
                }
            }
        }
        /// <summary>
        /// Commission code text bound to the token member of the same name; "" with no token.
        /// </summary>
        public static string Solrevel_Commission_Code {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Solrevel_Commission_Code;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Solrevel_Commission_Code = value;
                }
            }
        }
        /// <summary>
        /// The public name differs from the token member Npl_hourlyRate_follow_workcode, so search
        /// for both names when tracing uses of this value.
        /// </summary>
        public static string IsNPLHourlyRateFollowWorkCodeFormula {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Npl_hourlyRate_follow_workcode;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Npl_hourlyRate_follow_workcode = value;
                }
            }
        }
        /// <summary>
        /// Public Customize_Company maps to Customize_company, which ends in a lower-case word;
        /// text pass-through.
        /// </summary>
        public static string Customize_Company {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Customize_company;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Customize_company = value;
                }
            }
        }
        /// <summary>
        /// FTP_Upload is stored apart from SFTP_Upload below; nothing here stops both from holding
        /// non-empty values at once.
        /// </summary>
        public static string FTP_Upload {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).FTP_Upload;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).FTP_Upload = value;
                }
            }
        }
        /// <summary>
        /// SFTP_Upload text, set independently of FTP_Upload.
        /// </summary>
        public static string SFTP_Upload {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SFTP_Upload;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SFTP_Upload = value;
                }
            }
        }
        /// <summary>
        /// Custom_Bank_FileName text, stored as given; "" with no token.
        /// </summary>
        public static string Custom_Bank_FileName {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Custom_Bank_FileName;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Custom_Bank_FileName = value;
                }
            }
        }
        /// <summary>
        /// Bank setting held as text under the same member name on the token; "" with no token.
        /// </summary>
        public static string GARVILIO_Bank_Encrypt {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).GARVILIO_Bank_Encrypt;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).GARVILIO_Bank_Encrypt = value;
                }
            }
        }
        /// <summary>
        /// GLID held as text, with no numeric parsing here.
        /// </summary>
        public static string GLID {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).GLID;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).GLID = value;
                }
            }
        }
        /// <summary>
        /// Sql_Limit_Access text, same name on both sides; writes are dropped while no token
        /// exists.
        /// </summary>
        public static string Sql_Limit_Access {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Sql_Limit_Access;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Sql_Limit_Access = value;
                }
            }
        }
        /// <summary>
        /// ShowFileBackUpRestore held as text with an empty-string fallback.
        /// </summary>
        public static string ShowFileBackUpRestore {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowFileBackUpRestore;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowFileBackUpRestore = value;
                }
            }
        }
        /// <summary>
        /// Skip_CpfRef_Validation held as text; callers decide which strings count as set.
        /// </summary>
        public static string Skip_CpfRef_Validation {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Skip_CpfRef_Validation;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Skip_CpfRef_Validation = value;
                }
            }
        }
        /// <summary>
        /// FontSize held as text, so a caller needing a number must parse it; "" fails
        /// int.TryParse.
        /// </summary>
        public static string FontSize {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).FontSize;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).FontSize = value;
                }
            }
        }
        /// <summary>
        /// Public disPayslip_ComSelec maps to the token member disComSelect; the two names differ.
        /// </summary>
        public static string disPayslip_ComSelec
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).disComSelect;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).disComSelect = value;
                }
            }
        }
        /// <summary>
        /// Weekly_Payroll_Custom, same name on both sides; text pass-through.
        /// </summary>
        public static string Weekly_Payroll_Custom {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Weekly_Payroll_Custom;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Weekly_Payroll_Custom = value;
                }
            }
        }
        /// <summary>
        /// Public EmsOnly maps to EMS_ONLY on the token; text with "" fallback.
        /// </summary>
        public static string EmsOnly {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).EMS_ONLY;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).EMS_ONLY = value;
                }
            }
        }
        /// <summary>
        /// E_IRAS, same name on both sides. IsEmailIras and CurrentIrasYear are separate members.
        /// </summary>
        public static string E_IRAS {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).E_IRAS;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).E_IRAS = value;
                }
            }
        }
        /// <summary>
        /// Public SaasHeadCount maps to SAAS_HEADCOUNT. It is text with a "" fallback, unlike the
        /// int iHeadCount, whose fallback is -1.
        /// </summary>
        public static string SaasHeadCount {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SAAS_HEADCOUNT;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SAAS_HEADCOUNT = value;
                }
            }
        }
        /// <summary>
        /// Public IsNotAutoUpperCase maps to IS_NO_AUTO_UPPERCASE; note the Not and NO wordings
        /// when searching.
        /// </summary>
        public static string IsNotAutoUpperCase
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IS_NO_AUTO_UPPERCASE;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IS_NO_AUTO_UPPERCASE = value;
                }
            }
        }

        /// <summary>
        /// Public SkipTrialRunValidation maps to SKIP_TRIAL_RUN_VALIDATE on the token.
        /// </summary>
        public static string SkipTrialRunValidation
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SKIP_TRIAL_RUN_VALIDATE;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SKIP_TRIAL_RUN_VALIDATE = value;
                }
            }
        }
        /// <summary>
        /// Public IsMcoVersion maps to IS_MCO_VERSION; held as text, not a bool.
        /// </summary>
        public static string IsMcoVersion
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IS_MCO_VERSION;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IS_MCO_VERSION = value;
                }
            }
        }
        /// <summary>
        /// IsLargeEmpCount held as text, same name on both sides.
        /// </summary>
        public static string IsLargeEmpCount {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsLargeEmpCount;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsLargeEmpCount = value;
                }
            }
        }
        /// <summary>
        /// DoNotAutoFillFullName held as text; "" with no token.
        /// </summary>
        public static string DoNotAutoFillFullName {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).DoNotAutoFillFullName;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).DoNotAutoFillFullName = value;
                }
            }
        }
        /// <summary>
        /// Public DoNotAutoFillConfirmationOn maps to DoNotAutoFillConfirmationOnDate, which has
        /// Date at the end.
        /// </summary>
        public static string DoNotAutoFillConfirmationOn {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).DoNotAutoFillConfirmationOnDate;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).DoNotAutoFillConfirmationOnDate = value;
                }
            }
        }
        /// <summary>
        /// MultiLevelAccess held as text with an empty-string fallback.
        /// </summary>
        public static string MultiLevelAccess {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).MultiLevelAccess;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).MultiLevelAccess = value;
                }
            }
        }
        /// <summary>
        /// Public TPayslip maps to Tpayslip, with a lower-case p on the token side.
        /// </summary>
        public static string TPayslip {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Tpayslip;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Tpayslip = value;
                }
            }
        }
        /// <summary>
        /// Bool read straight from the token; false means either no token or the flag unset, and
        /// IsEncrypt above is stored separately as text.
        /// </summary>
        public static bool EncryptEPayslip
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).EncryptEPayslip;
                }
                else
                    return false;
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).EncryptEPayslip = value;
                }
            }
        }
        /// <summary>
        /// Bool ShowCPFEntity; a missing token reads as false, so it can never read as true before
        /// the token is in session.
        /// </summary>
        public static bool ShowCPFEntity {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowCPFEntity;
                } else
                    return false;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowCPFEntity = value;
                }
            }
        }
        /// <summary>
        /// CreateDatabase held as text despite reading like a switch; "" with no token.
        /// </summary>
        public static string CreateDatabase {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).CreateDatabase;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).CreateDatabase = value;
                }
            }
        }
        /// <summary>
        /// IsCurrencyPO held as text; sMultiCurrency above is a separate member.
        /// </summary>
        public static string IsCurrencyPO {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsCurrencyPO;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsCurrencyPO = value;
                }
            }
        }
        /// <summary>
        /// Bool IsDirectPrint; false both when the token holds false and when no token is present.
        /// </summary>
        public static bool IsDirectPrint {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsDirectPrint;
                } else
                    return false;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsDirectPrint = value;
                }
            }
        }
        /// <summary>
        /// Bool with a false fallback. Example: with no token this reads false, while iHeadCount
        /// reads -1, so a caller that tests both needs to handle the no-token case itself.
        /// </summary>
        public static bool SkipHeadCountChecking {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SkipHeadCountChecking;
                } else
                    return false;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SkipHeadCountChecking = value;
                }
            }
        }
        /// <summary>
        /// Public IsNewCasualModule maps to the bool member IsNewCasual, separate from the text
        /// member behind CasualLabourSystem.
        /// </summary>
        public static bool IsNewCasualModule
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsNewCasual;
                }
                else
                    return false;
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsNewCasual = value;
                }
            }
        }
        /// <summary>
        /// EmployeeDisplaySequence held as text, stored as given with no format check.
        /// </summary>
        public static string EmployeeDisplaySequence {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).EmployeeDisplaySequence;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).EmployeeDisplaySequence = value;
                }
            }
        }
        /// <summary>
        /// HeadCountByNewIC held as text; it is not combined here with iHeadCount or SaasHeadCount.
        /// </summary>
        public static string HeadCountByNewIC {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).HeadCountByNewIC;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).HeadCountByNewIC = value;
                }
            }
        }
        /// <summary>
        /// Public IsTimesSolution maps to the bool member TimeSolution; the names differ.
        /// </summary>
        public static bool IsTimesSolution
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).TimeSolution;
                }
                else
                    return false;
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).TimeSolution = value;
                }
            }
        }
        /// <summary>
        /// SaasTransferDB held as text; "" with no token.
        /// </summary>
        public static string SaasTransferDB {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SaasTransferDB;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SaasTransferDB = value;
                }
            }
        }
        /// <summary>
        /// The public name says ModifyPage while the token member says ModifyPay; bool with a false
        /// fallback.
        /// </summary>
        public static bool IsEnabledEntryInModifyPageWithHideWage
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEnabledEntryInModifyPayWithHideWage;
                }
                else
                    return false;
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEnabledEntryInModifyPayWithHideWage = value;
                }
            }
        }
        /// <summary>
        /// Public IsAllowApiSubmission maps to the bool IsEnabledAPISubmission; false with no
        /// token.
        /// </summary>
        public static bool IsAllowApiSubmission
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEnabledAPISubmission;
                }
                else
                    return false;
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsEnabledAPISubmission = value;
                }
            }
        }
        /// <summary>
        /// Bool spelled IsTranferEmployeeFollowUserQuery on both sides; a missing token reads as
        /// false.
        /// </summary>
        public static bool IsTranferEmployeeFollowUserQuery
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsTranferEmployeeFollowUserQuery;
                }
                else
                    return false;
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsTranferEmployeeFollowUserQuery = value;
                }
            }
        }
        /// <summary>
        /// Public IsEmailIras maps to the token member EmailIras, which has no Is prefix; held as
        /// text.
        /// </summary>
        public static string IsEmailIras {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).EmailIras;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).EmailIras = value;
                }
            }
        }
        /// <summary>
        /// Bool LeaveModule with a false fallback; it is stored apart from the text member
        /// IsLeaveAdmin.
        /// </summary>
        public static bool LeaveModule {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).LeaveModule;
                } else
                    return false;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).LeaveModule = value;
                }
            }
        }
        /// <summary>
        /// Bool IsRound5Cent; false when there is no token, so with no token the value cannot read
        /// as true.
        /// </summary>
        public static bool IsRound5Cent {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsRound5Cent;
                } else
                    return false;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsRound5Cent = value;
                }
            }
        }
        /// <summary>
        /// Public payslip_ffleave maps to the token member Payslip_Leave; the two names differ.
        /// </summary>
        public static string payslip_ffleave {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Payslip_Leave;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Payslip_Leave = value;
                }
            }
        }
        /// <summary>
        /// audit_exp_excel held as text; IsAuditTrail is a separate member.
        /// </summary>
        public static string audit_exp_excel {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).audit_exp_excel;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).audit_exp_excel = value;
                }
            }
        }
        /// <summary>
        /// G3_nonencrypt, same name on both sides; text with "" fallback.
        /// </summary>
        public static string G3_nonencrypt {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).G3_nonencrypt;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).G3_nonencrypt = value;
                }
            }
        }
        /// <summary>
        /// manual_input_payperiod held as text; "" with no token.
        /// </summary>
        public static string manual_input_payperiod {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).manual_input_payperiod;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).manual_input_payperiod = value;
                }
            }
        }
        /// <summary>
        /// Public bankfile_formattype maps to bankFile_FormatType, whose casing differs.
        /// </summary>
        public static string bankfile_formattype {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).bankFile_FormatType;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).bankFile_FormatType = value;
                }
            }
        }
        /// <summary>
        /// CasualImportByAccessRight held as text; writes are dropped while no token is in session.
        /// </summary>
        public static string CasualImportByAccessRight
        {
            get
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).CasualImportByAccessRight;
                }
                else
                    return "";
            }
            set
            {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "")
                {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).CasualImportByAccessRight = value;
                }
            }
        }
        /// <summary>
        /// FindAddressByPostalCode held as text with an empty-string fallback.
        /// </summary>
        public static string FindAddressByPostalCode {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).FindAddressByPostalCode;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).FindAddressByPostalCode = value;
                }
            }
        }
        /// <summary>
        /// CompanyRegistrationNumber text, stored as given; not checked against sCompanyCode.
        /// </summary>
        public static string CompanyRegistrationNumber {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).CompanyRegistrationNumber;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).CompanyRegistrationNumber = value;
                }
            }
        }
        /// <summary>
        /// SkipNricAlphabet held as text; callers compare strings.
        /// </summary>
        public static string SkipNricAlphabet {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).SkipNricAlphabet;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).SkipNricAlphabet = value;
                }
            }
        }
        /// <summary>
        /// ImportBreakdownByCycle held as text; "" with no token.
        /// </summary>
        public static string ImportBreakdownByCycle {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ImportBreakdownByCycle;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ImportBreakdownByCycle = value;
                }
            }
        }
        /// <summary>
        /// ShowTimer held as text, same name on both sides.
        /// </summary>
        public static string ShowTimer {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowTimer;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).ShowTimer = value;
                }
            }
        }
        /// <summary>
        /// Payslip_ShowBankName held as text; "" with no token.
        /// </summary>
        public static string Payslip_ShowBankName {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).Payslip_ShowBankName;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).Payslip_ShowBankName = value;
                }
            }
        }
        /// <summary>
        /// IsUseProcessedData held as text despite its Is prefix.
        /// </summary>
        public static string IsUseProcessedData {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IsUseProcessedData;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IsUseProcessedData = value;
                }
            }
        }
        /// <summary>
        /// Public CurrentIrasYear maps to IrasYear on the token. It is text with a "" fallback and
        /// separate from sProjectYear.
        /// </summary>
        public static string CurrentIrasYear {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).IrasYear;
                } else
                    return "";
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).IrasYear = value;
                }
            }
        }
        /// <summary>
        /// Last bool in the class: false with no token. Example: a write of true before the token
        /// is stored is dropped, and the next read returns false.
        /// </summary>
        public static bool MaskNricByUserId {
            get {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    return ((PayrollToken)HttpContext.Current.Session[SessionName]).MaskNricByUserId;
                } else
                    return false;
            }
            set {
                if (HttpContext.Current.Session[SessionName] != null && HttpContext.Current.Session[SessionName].ToString() != "") {
                    ((PayrollToken)HttpContext.Current.Session[SessionName]).MaskNricByUserId = value;
                }
            }
        }
    }
}
