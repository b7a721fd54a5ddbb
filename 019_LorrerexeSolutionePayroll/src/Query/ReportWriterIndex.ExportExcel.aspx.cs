/*
 * Validates the group-by and sort-by choices for the report writer page, then works out the period
 * and cycle criteria. It writes every option into Session, saves the filter layout and sends back
 * a FlexCel-filled workbook as an .xlsx attachment. Data moves from the page controls into Session
 * keys, then back out of Session into page fields such as sGroupby1, sPeriodFrom and sCycle, which
 * the export stage passes on to template selection and report values. The connection opened by
 * OpenDB is closed before the workbook is built; after that, WriteToExcel still reads
 * DbConn.dbDataSet. A group-by or sort-by clash registers a browser alert and returns before
 * anything is written to Session.
 */
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.IO;

using FlexCel.Report;

using Lorrerex.eSolution.ePayroll.Class;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {
        #region "Button clicked event"
        /// <summary>
        /// Runs the whole export in one postback: validation, criteria capture, saving of the
        /// filter layout, and the file download. On success the response is ended right after the
        /// workbook bytes are written, so no page is rendered back. On the failure paths handled
        /// here, the page is rendered again with an alert or message box instead.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            // Both pre-checks always run, because the single & does not short-circuit. When either
            // one returns false, the handler does nothing further.
            if (PreValidationCheck() == true & PreValidationCheckCol() == true)
            {
                #region "Varification Function and save last query sent to session Record"
                //Verify duplication of groupbys and sort by fields
                if (ddlGroupby1.SelectedItem.Value.ToString() != "" && ddlGroupby2.SelectedItem.Value.ToString() != "" && ddlGroupby1.SelectedItem.Value.ToString() == ddlGroupby2.SelectedItem.Value.ToString())
                {
                    // Group-by 1 is compared first with group-bys 2, 3 and 4. An empty selection
                    // on either side never counts as a duplicate. Each failure registers a startup
                    // alert under the key Script and returns at once, so only the first problem
                    // found is reported and Session is left untouched.
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                    return;
                }
                // Same rule for group-by 1 against group-by 3. For example, both set to T.C brings
                // up the alert, while T.C against an empty value passes.
                if (ddlGroupby1.SelectedItem.Value.ToString() != "" && ddlGroupby3.SelectedItem.Value.ToString() != "" && ddlGroupby1.SelectedItem.Value.ToString() == ddlGroupby3.SelectedItem.Value.ToString())
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                    return;
                }
                if (ddlGroupby1.SelectedItem.Value.ToString() != "" && ddlGroupby4.SelectedItem.Value.ToString() != "" && ddlGroupby1.SelectedItem.Value.ToString() == ddlGroupby4.SelectedItem.Value.ToString())
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                    return;
                }
                
                // When group-by 1 holds one of the tokens 1ST to 4TH, the token is matched against
                // a name built from the paired table and column fields: FirstTable and FirstColum
                // for 1ST, and so on. That composed name is compared with the other three
                // group-bys. Example: with FirstTable T and FirstColum C, group-by 1 = 1ST and
                // group-by 3 = T.C are rejected as the same field.
                if (ddlGroupby1.SelectedItem.Value.ToString() == "1ST")
                {
                    if ((FirstTable + "." + FirstColum) == ddlGroupby2.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    if ((FirstTable + "." + FirstColum) == ddlGroupby3.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    if ((FirstTable + "." + FirstColum) == ddlGroupby4.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                }
                else
                    if (ddlGroupby1.SelectedItem.Value.ToString() == "2ND")
                    {
                        // For the 2ND token the composed name is SecondTable.SecondColum. It is
                        // checked against group-bys 2, 3 and 4 in the same way.
                        if ((SecondTable + "." + SecondColum) == ddlGroupby2.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if ((SecondTable + "." + SecondColum) == ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if ((SecondTable + "." + SecondColum) == ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                    }
                    else
                        if (ddlGroupby1.SelectedItem.Value.ToString() == "3RD")
                        {
                            // For the 3RD token the composed name is ThirdTable.ThirdColum. It is
                            // checked against group-bys 2, 3 and 4.
                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby2.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby3.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                        }
                        else
                            if (ddlGroupby1.SelectedItem.Value.ToString() == "4TH")
                            {
                                // For the 4TH token the composed name is ForthTable.ForthColum. It
                                // is checked against group-bys 2, 3 and 4.
                                if ((ForthTable + "." + ForthColum) == ddlGroupby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((ForthTable + "." + ForthColum) == ddlGroupby3.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((ForthTable + "." + ForthColum) == ddlGroupby4.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                            else
                            {
                                // This block is reached only when group-by 1 is not one of the
                                // four tokens. From here on, each deeper block is entered only if
                                // every group-by before it holds an ordinary value or is empty. A
                                // group-by 2 without a group-by 1 is refused, so levels must be
                                // filled from the top down.
                                if (ddlGroupby2.SelectedItem.Value.ToString() != "" && ddlGroupby1.SelectedItem.Value.ToString() == "")
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('You Need To Choose Upper Groupby!Retry!')</script>");
                                    return;
                                }
                                // Group-by 2 is checked against group-bys 3 and 4. Its pair with
                                // group-by 1 was covered at the top, so along this path every pair
                                // of ordinary values gets compared once the group-by 3 block has
                                // run.
                                if (ddlGroupby2.SelectedItem.Value.ToString() != "" && ddlGroupby3.SelectedItem.Value.ToString() != "" && ddlGroupby2.SelectedItem.Value.ToString() == ddlGroupby3.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if (ddlGroupby2.SelectedItem.Value.ToString() != "" && ddlGroupby4.SelectedItem.Value.ToString() != "" && ddlGroupby2.SelectedItem.Value.ToString() == ddlGroupby4.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                // Same token expansion as for group-by 1. Here the composed name
                                // of group-by 2 is compared with group-bys 1, 3 and 4.
                                if (ddlGroupby2.SelectedItem.Value.ToString() == "1ST")
                                {
                                    if ((FirstTable + "." + FirstColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((FirstTable + "." + FirstColum) == ddlGroupby3.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((FirstTable + "." + FirstColum) == ddlGroupby4.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                }
                                else
                                    if (ddlGroupby2.SelectedItem.Value.ToString() == "2ND")
                                    {
                                        if ((SecondTable + "." + SecondColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                        {
                                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                            return;
                                        }
                                        if ((SecondTable + "." + SecondColum) == ddlGroupby3.SelectedItem.Value.ToString())
                                        {
                                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                            return;
                                        }
                                        if ((SecondTable + "." + SecondColum) == ddlGroupby4.SelectedItem.Value.ToString())
                                        {
                                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                            return;
                                        }
                                    }
                                    else
                                        if (ddlGroupby2.SelectedItem.Value.ToString() == "3RD")
                                        {
                                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                            {
                                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                return;
                                            }
                                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby3.SelectedItem.Value.ToString())
                                            {
                                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                return;
                                            }
                                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby4.SelectedItem.Value.ToString())
                                            {
                                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                return;
                                            }
                                        }
                                        else
                                            if (ddlGroupby2.SelectedItem.Value.ToString() == "4TH")
                                            {
                                                if ((ForthTable + "." + ForthColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                                {
                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                    return;
                                                }
                                                if ((ForthTable + "." + ForthColum) == ddlGroupby3.SelectedItem.Value.ToString())
                                                {
                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                    return;
                                                }
                                                if ((ForthTable + "." + ForthColum) == ddlGroupby4.SelectedItem.Value.ToString())
                                                {
                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                // Group-by 3 needs both upper levels filled. For
                                                // example, group-by 1 = A, group-by 2 empty and
                                                // group-by 3 = B is refused here with the
                                                // upper-group-by alert.
                                                if (ddlGroupby3.SelectedItem.Value.ToString() != "" && (ddlGroupby1.SelectedItem.Value.ToString() == "" || ddlGroupby2.SelectedItem.Value.ToString() == ""))
                                                {
                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('You Need To Choose Upper Groupby!Retry!')</script>");
                                                    return;
                                                }
                                                if (ddlGroupby3.SelectedItem.Value.ToString() != "" && ddlGroupby2.SelectedItem.Value.ToString() == "")
                                                {
                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('You Need To Choose 2st Groupby!Retry!')</script>");
                                                    return;
                                                }
                                                // The last plain pair: group-by 3 against group-by
                                                // 4.
                                                if (ddlGroupby3.SelectedItem.Value.ToString() != "" && ddlGroupby4.SelectedItem.Value.ToString() != "" && ddlGroupby3.SelectedItem.Value.ToString() == ddlGroupby4.SelectedItem.Value.ToString())
                                                {
                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                    return;
                                                }
                                                // Token expansion for group-by 3. Its composed name
                                                // is compared with group-bys 1, 2 and 4.
                                                if (ddlGroupby3.SelectedItem.Value.ToString() == "1ST")
                                                {
                                                    if ((FirstTable + "." + FirstColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                                    {
                                                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                        return;
                                                    }
                                                    if ((FirstTable + "." + FirstColum) == ddlGroupby2.SelectedItem.Value.ToString())
                                                    {
                                                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                        return;
                                                    }
                                                    if ((FirstTable + "." + FirstColum) == ddlGroupby4.SelectedItem.Value.ToString())
                                                    {
                                                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                        return;
                                                    }
                                                }
                                                else
                                                    if (ddlGroupby3.SelectedItem.Value.ToString() == "2ND")
                                                    {
                                                        if ((SecondTable + "." + SecondColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                                        {
                                                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                            return;
                                                        }
                                                        if ((SecondTable + "." + SecondColum) == ddlGroupby2.SelectedItem.Value.ToString())
                                                        {
                                                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                            return;
                                                        }
                                                        if ((SecondTable + "." + SecondColum) == ddlGroupby4.SelectedItem.Value.ToString())
                                                        {
                                                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                            return;
                                                        }
                                                    }
                                                    else
                                                        if (ddlGroupby3.SelectedItem.Value.ToString() == "3RD")
                                                        {
                                                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                                            {
                                                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                return;
                                                            }
                                                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby2.SelectedItem.Value.ToString())
                                                            {
                                                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                return;
                                                            }
                                                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby4.SelectedItem.Value.ToString())
                                                            {
                                                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                return;
                                                            }
                                                        }
                                                        else
                                                            if (ddlGroupby3.SelectedItem.Value.ToString() == "4TH")
                                                            {
                                                                if ((ForthTable + "." + ForthColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                                                {
                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                    return;
                                                                }
                                                                if ((ForthTable + "." + ForthColum) == ddlGroupby2.SelectedItem.Value.ToString())
                                                                {
                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                    return;
                                                                }
                                                                if ((ForthTable + "." + ForthColum) == ddlGroupby4.SelectedItem.Value.ToString())
                                                                {
                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                    return;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Group-by 4 needs all three upper levels; if any of
                                                                // them is empty, the export stops here.
                                                                if (ddlGroupby4.SelectedItem.Value.ToString() != "" && (ddlGroupby1.SelectedItem.Value.ToString() == "" || ddlGroupby2.SelectedItem.Value.ToString() == "" || ddlGroupby3.SelectedItem.Value.ToString() == ""))
                                                                {
                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('You Need To Choose Upper Groupby!Retry!')</script>");
                                                                    return;
                                                                }
                                                                // Token expansion for group-by 4. Its composed name
                                                                // is compared with group-bys 1, 2 and 3.
                                                                if (ddlGroupby4.SelectedItem.Value.ToString() == "1ST")
                                                                {
                                                                    if ((FirstTable + "." + FirstColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                                                    {
                                                                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                        return;
                                                                    }
                                                                    if ((FirstTable + "." + FirstColum) == ddlGroupby2.SelectedItem.Value.ToString())
                                                                    {
                                                                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                        return;
                                                                    }
                                                                    if ((FirstTable + "." + FirstColum) == ddlGroupby3.SelectedItem.Value.ToString())
                                                                    {
                                                                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                        return;
                                                                    }
                                                                }
                                                                else
                                                                    if (ddlGroupby4.SelectedItem.Value.ToString() == "2ND")
                                                                    {
                                                                        if ((SecondTable + "." + SecondColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                                                        {
                                                                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                            return;
                                                                        }
                                                                        if ((SecondTable + "." + SecondColum) == ddlGroupby2.SelectedItem.Value.ToString())
                                                                        {
                                                                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                            return;
                                                                        }
                                                                        if ((SecondTable + "." + SecondColum) == ddlGroupby3.SelectedItem.Value.ToString())
                                                                        {
                                                                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                            return;
                                                                        }
                                                                    }
                                                                    else
                                                                        if (ddlGroupby4.SelectedItem.Value.ToString() == "3RD")
                                                                        {
                                                                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                                                            {
                                                                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                                return;
                                                                            }
                                                                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby2.SelectedItem.Value.ToString())
                                                                            {
                                                                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                                return;
                                                                            }
                                                                            if ((ThirdTable + "." + ThirdColum) == ddlGroupby3.SelectedItem.Value.ToString())
                                                                            {
                                                                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                                return;
                                                                            }
                                                                        }
                                                                        else
                                                                            if (ddlGroupby4.SelectedItem.Value.ToString() == "4TH")
                                                                            {
                                                                                if ((ForthTable + "." + ForthColum) == ddlGroupby1.SelectedItem.Value.ToString())
                                                                                {
                                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                                    return;
                                                                                }
                                                                                if ((ForthTable + "." + ForthColum) == ddlGroupby2.SelectedItem.Value.ToString())
                                                                                {
                                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                                    return;
                                                                                }
                                                                                if ((ForthTable + "." + ForthColum) == ddlGroupby3.SelectedItem.Value.ToString())
                                                                                {
                                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                                                                    return;
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                // The six pairwise sort-by comparisons run only on
                                                                                // this innermost path, that is, only when none of
                                                                                // the four group-bys holds a 1ST to 4TH token. With
                                                                                // any token selected, the sort-by fields go on
                                                                                // without these comparisons. Empty sort-bys never
                                                                                // clash: A, empty, empty, empty passes, while A, B,
                                                                                // A, empty fails on the first and third.
                                                                                if (ddlSortby1.SelectedItem.Value.ToString() != "" && ddlSortby2.SelectedItem.Value.ToString() != "" && ddlSortby1.SelectedItem.Value.ToString() == ddlSortby2.SelectedItem.Value.ToString())
                                                                                {
                                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                                                                    return;
                                                                                }
                                                                                if (ddlSortby1.SelectedItem.Value.ToString() != "" && ddlSortby3.SelectedItem.Value.ToString() != "" && ddlSortby1.SelectedItem.Value.ToString() == ddlSortby3.SelectedItem.Value.ToString())
                                                                                {
                                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                                                                    return;
                                                                                }
                                                                                if (ddlSortby1.SelectedItem.Value.ToString() != "" && ddlSortby4.SelectedItem.Value.ToString() != "" && ddlSortby1.SelectedItem.Value.ToString() == ddlSortby4.SelectedItem.Value.ToString())
                                                                                {
                                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                                                                    return;
                                                                                }
                                                                                if (ddlSortby2.SelectedItem.Value.ToString() != "" && ddlSortby3.SelectedItem.Value.ToString() != "" && ddlSortby2.SelectedItem.Value.ToString() == ddlSortby3.SelectedItem.Value.ToString())
                                                                                {
                                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                                                                    return;
                                                                                }
                                                                                if (ddlSortby2.SelectedItem.Value.ToString() != "" && ddlSortby4.SelectedItem.Value.ToString() != "" && ddlSortby2.SelectedItem.Value.ToString() == ddlSortby4.SelectedItem.Value.ToString())
                                                                                {
                                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                                                                    return;
                                                                                }
                                                                                if (ddlSortby3.SelectedItem.Value.ToString() != "" && ddlSortby4.SelectedItem.Value.ToString() != "" && ddlSortby3.SelectedItem.Value.ToString() == ddlSortby4.SelectedItem.Value.ToString())
                                                                                {
                                                                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                                                                    return;
                                                                                }
                                                                            }
                                                            }
                                            }
                            }

                //Keep View
                ReportWriterProfileItem oProfItem = new ReportWriterProfileItem();
                // This profile item identifies the report for the criteria and detail calls below
                // by country code, current user and report id. It is replaced further down by a
                // fresh item used only for saving the layout.
                oProfItem.sCountryCode = sCountryCode;
                oProfItem.UserId = EPayrollSession.sUserId;
                // The report id label must hold an integer. int.Parse throws on blank or
                // non-numeric text, and this part is outside the try block, so such an exception
                // is not handled in this method. The label is cleared further down, once the id
                // has been read.
                oProfItem.ReportId = int.Parse(lblRptID.Text.ToString().Trim());

                //Report Criteria
                bool bfm = ckbFullMonth.Checked;
                // sCycleList becomes the body of a quoted list and sCycleText a readable label.
                // Both are built from the same selected cycle items of the two lists.
                string sCycleList = "";
                string TCycle = "";
                string sCycleText;

                //Checkbox Cycle 1 & Checkbox Cycle 2
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    // Full month (bfm) picks every item of both cycle lists, whatever is ticked.
                    // Each value is followed by the three-character separator quote, comma, quote.
                    if (ckbCycle1.Items[i].Selected || bfm)
                    {
                        TCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                        sCycleList = sCycleList + TCycle;
                    }
                }
                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                {
                    if (ckbCycle2.Items[j].Selected || bfm)
                    {
                        TCycle = ckbCycle2.Items[j].Value.ToString() + "','";
                        sCycleList = sCycleList + TCycle;
                    }
                }
                // Strips the trailing separator. Example: values M1 and M2 give M1','M2',' which
                // becomes M1','M2, ready to sit inside outer quotes as 'M1','M2'. With nothing
                // selected the list stays empty. A single item whose value is empty leaves exactly
                // ',' of length 3, which is kept unchanged.
                if (sCycleList.Length > 3)
                {
                    sCycleList = sCycleList.Substring(0, sCycleList.Length - 3);
                }
                sCycleText = "";

                // The label uses each item's Text rather than its Value, joined by slashes in the
                // same order: first-list items, then second-list items.
                for (int j = 0; j < ckbCycle1.Items.Count; j++)
                {
                    if (ckbCycle1.Items[j].Selected || bfm)
                    {
                        sCycleText = sCycleText + ckbCycle1.Items[j].Text.ToString() + "/";
                    }
                }

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                {
                    if (ckbCycle2.Items[j].Selected || bfm)
                    {
                        sCycleText = sCycleText + ckbCycle2.Items[j].Text.ToString() + "/";
                    }
                }

                // Drops the final slash. For the texts End Month and Mid Month, the label becomes
                // End Month/Mid Month. An empty label is left as it is.
                if (sCycleText.Length > 1)
                {
                    sCycleText = sCycleText.Substring(0, sCycleText.Length - 1);
                }

                // The connection opened here serves the period lookup, the criteria selects, the
                // detail import and delete, and the layout save. It is closed again before the
                // workbook is built.
                OpenDB();
                // Report type defaults to T when the label is blank. Only F takes the branch that
                // reads period and cycle from stored report data instead of from the page
                // controls.
                Session["RPTTYPE"] = (!string.IsNullOrEmpty(lblRptType.Text)) ? lblRptType.Text.Trim() : "T";
                if (Session["RPTTYPE"] != null && Session["RPTTYPE"].ToString() == "F")
                {
                    // The first call's result is replaced by the second's. So the condition below
                    // depends on the period lookup succeeding and on CHECKPRINTOKRPTYPE having at
                    // least one row. When that condition fails, the period and cycle Session keys
                    // keep whatever they held before this request.
                    bool orepFilter = adpReportWriter.OpenReportMainByFilter(ref DbConn, false, oProfItem, "CHECKPRINTOKRPTYPE");
                    orepFilter = adpReportWriter.GetReportDetailPeriodFromTo(ref DbConn, false, oProfItem, "ReportDetail");
                    if (orepFilter && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"] != null && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows.Count > 0)
                    {
                        // The period comes from FPERIODFROM and FPERIODTO of the first stored row
                        // when both are filled. Otherwise it comes from PERIODFROM and PERIODTO of
                        // the first ReportDetail row, so that table needs a row here. If both
                        // sources have a blank end, the user gets a warning and the export stops.
                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString()) && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString()))
                        {
                            Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString();
                            Session["sPeriodTo"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString();
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString()) && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString()))
                            {
                                Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString();
                                Session["sPeriodTo"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString();
                            }
                            else
                            {
                                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Period from and to cannot be blank!", false, null);
                                return;
                            }
                        }

                        // FCYCLE holds cycles separated by commas. Turning each comma into quote,
                        // comma, quote gives the same quoted-list body as sCycleList; for example
                        // M1,M2 becomes M1','M2. A value without commas is used as it is.
                        string sCycleStr = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FCYCLE"].ToString();
                        if (sCycleStr.Contains(","))
                        {
                            Session["sCycle"] = sCycleStr.Replace(",", "','");
                        }
                        else
                            Session["sCycle"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FCYCLE"].ToString();

                        // For this type the label is the quoted body itself. The quotes are
                        // stripped again when the Cycle value is set on the report, so M1','M2
                        // prints as M1,M2.
                        Session["sCycleText"] = Session["sCycle"];
                    }
                }
                else
                {
                    // For other report types, the period range comes from the two period
                    // drop-downs, and the cycle strings come from the lists built above.
                    Session["sPeriodFrom"] = ddlFromPeriod.SelectedItem.Value.ToString();
                    Session["sPeriodTo"] = ddlToPeriod.SelectedItem.Value.ToString();
                    Session["sCycle"] = sCycleList;
                    Session["sCycleText"] = sCycleText;
                }

                // The id has already been copied into oProfItem. The selects below identify the
                // report through Session["sReportId"] instead.
                lblRptID.Text = "";

                // These three lookups read the report's user-defined fields, date range and period
                // range by Session["sReportId"]. That key must be set before this handler runs,
                // because a null value throws on ToString here.
                bool bChkView1 = adpReportWriter.SelectUserDefineField(ref DbConn, false, oProfItem, "dtSQLField", Session["sReportId"].ToString());
                bool bChkView2 = adpReportWriter.SelectDateFromAndDateTo(ref DbConn, false, oProfItem, "dtFromToField", Session["sReportId"].ToString());
                bool bChkView3 = adpReportWriter.SelectPeriodFromTo(ref DbConn, false, oProfItem, "dtFromToPeriod", Session["sReportId"].ToString());

                // A table is copied into Session only when its lookup reports success. On failure
                // the key keeps its earlier value rather than being cleared.
                if (bChkView1) Session["dtSQLField"] = DbConn.dbDataSet.Tables["dtSQLField"];
                if (bChkView2) Session["dtFromToField"] = DbConn.dbDataSet.Tables["dtFromToField"];
                if (bChkView3) Session["dtFromToPeriod"] = DbConn.dbDataSet.Tables["dtFromToPeriod"];
                // Group-by values and their display texts are stored so the export stage can read
                // them back. The values pick the template; the texts build the Groupby headings.
                Session["sGroupby1"] = ddlGroupby1.SelectedItem.Value.ToString();
                Session["sGroupby2"] = ddlGroupby2.SelectedItem.Value.ToString();
                Session["sGroupDesc1"] = ddlGroupby1.SelectedItem.Text.Trim();
                Session["sGroupDesc2"] = ddlGroupby2.SelectedItem.Text.Trim();

                Session["sGroupby3"] = ddlGroupby3.SelectedItem.Value.ToString();
                Session["sGroupby4"] = ddlGroupby4.SelectedItem.Value.ToString();
                Session["sGroupDesc3"] = ddlGroupby3.SelectedItem.Text.Trim();
                Session["sGroupDesc4"] = ddlGroupby4.SelectedItem.Text.Trim();

                // The four sort-by values and the order sequence are stored alongside the
                // group-bys for the export stage.
                Session["sOrderby1"] = ddlSortby1.SelectedItem.Value.ToString();
                Session["sOrderby2"] = ddlSortby2.SelectedItem.Value.ToString();
                Session["sOrderby3"] = ddlSortby3.SelectedItem.Value.ToString();
                Session["sOrderby4"] = ddlSortby4.SelectedItem.Value.ToString();
                Session["sOrderbySeq"] = ddlOrderBy.SelectedValue.ToString().Trim();
                Session["SubTotal"] = (ChkSubTotal.Checked == true) ? "1" : "0";
                // ssUserId is stored here before it is reassigned from the session token further
                // down. So this key holds the value the field had when the handler started.
                Session["sUserId"] = ssUserId;
                // Report type is blanked when neither of the first two group-bys is chosen. An
                // ungrouped report therefore exports with an empty type, whatever the drop-down
                // shows.
                Session["sReportType"] = (Session["sGroupby1"].ToString() == "" && Session["sGroupby2"].ToString() == "") ? "" : ddlReportType.SelectedItem.Value.ToString();
                Session["sGrandTotal"] = (chbGrandTotal.Checked == true) ? "1" : "0";
                // Each option checkbox becomes the string 1 or 0 under its own key. The export
                // stage copies several of these straight into page fields.
                Session["ReportWriterExcludeHeaderTextExport"] = (chkExcludeHeadTextEx.Checked) ? "1" : "0";
                Session["ReportWriterRetrieveLatestRecord"] = (chkRetrieveLatestRecord.Checked) ? "1" : "0";
                Session["IncludeZero"] = (chkIncludeZero.Checked) ? "1" : "0";
                // PrintRemark is written only for one customised company setting. The read-back
                // below uses the same condition. The two conditions must stay in step, because
                // that read calls ToString without a null check.
                if (EPayrollSession.Customize_Company == "TORRIVAN")
                    Session["PrintRemark"] = (chkPrintRemark.Checked) ? "1" : "0";
                Session["ExcludeZeroValue"] = (chkExcludeZeroVal.Checked) ? "1" : "0";
                Session["IncludeDataBeforeHired"] = (chkIncludeDataBeforeHired.Checked) ? "1" : "0";
                Session["PrintAllEmployees"] = (chkPrintAllEmployees.Checked) ? "1" : "0";

                // All four new-page flags are cleared first, so a flag from an earlier export
                // cannot carry over. Then at most one is set from the posted rdo value, with rdo1
                // to rdo4 mapping to NewPage1 to NewPage4. These flags later become the PagingGB1
                // to PagingGB4 report values.
                Session["NewPage1"] = null;
                Session["NewPage2"] = null;
                Session["NewPage3"] = null;
                Session["NewPage4"] = null;
                if (Request.Params["rdo"] == null)
                {
                    Session["NewPage1"] = null;
                    Session["NewPage2"] = null;
                    Session["NewPage3"] = null;
                    Session["NewPage4"] = null;
                }
                else if (Request.Params["rdo"].ToString() == "rdo1") Session["NewPage1"] = "1";
                else if (Request.Params["rdo"].ToString() == "rdo2") Session["NewPage2"] = "1";
                else if (Request.Params["rdo"].ToString() == "rdo3") Session["NewPage3"] = "1";
                else if (Request.Params["rdo"].ToString() == "rdo4") Session["NewPage4"] = "1";

                // The resign filter starts as null and takes the first ticked option in the order
                // CM, CY, PM, PY. The pair and triple chains below then replace it when several
                // options are ticked.
                Session["sIncludeResign"] = null;
                if (rbCurMthResign.Checked) Session["sIncludeResign"] = "CM";
                else if (rbCurYearResign.Checked) Session["sIncludeResign"] = "CY";
                else if (rbPreviousMthResign.Checked) Session["sIncludeResign"] = "PM";
                else if (rbPastYearResign.Checked) Session["sIncludeResign"] = "PY";

                //Having Current Month Resign(CM) & Current Year Resign(CY)
                if (rbCurMthResign.Checked && rbCurYearResign.Checked) Session["sIncludeResign"] = "CY";
                else if (rbCurMthResign.Checked && rbPreviousMthResign.Checked) Session["sIncludeResign"] = "CM,PM";
                else if (rbCurMthResign.Checked && rbPastYearResign.Checked) Session["sIncludeResign"] = "CM,PY";
                else if (rbCurYearResign.Checked && rbPreviousMthResign.Checked) Session["sIncludeResign"] = "CY,PM";
                else if (rbCurYearResign.Checked && rbPastYearResign.Checked) Session["sIncludeResign"] = "CY,PY";
                else if (rbPreviousMthResign.Checked && rbPastYearResign.Checked) Session["sIncludeResign"] = "PM,PY";

                // Three-option combinations override the pair result. Traces: CM and PM ticked
                // gives CM, then CM,PM from the pair chain. CM and CY gives just CY. CM, CY and PY
                // gives CY from the pair chain, then CY,PY here. CM, CY and PM ends as CY,PM.
                if (rbCurMthResign.Checked && rbCurYearResign.Checked && rbPastYearResign.Checked) Session["sIncludeResign"] = "CY,PY";
                else if (rbCurMthResign.Checked && rbCurYearResign.Checked && rbPreviousMthResign.Checked) Session["sIncludeResign"] = "CY,PM";
                else if (rbCurMthResign.Checked && rbPastYearResign.Checked && rbPreviousMthResign.Checked) Session["sIncludeResign"] = "CM,PY,PM";
                else if (rbCurYearResign.Checked && rbPastYearResign.Checked && rbPreviousMthResign.Checked) Session["sIncludeResign"] = "CY,PY,PM";

                // With all four ticked, the triple chain stops at CY,PY through its first branch,
                // and this line widens the value to CY,PY,PM. CM never appears together with CY in
                // any result.
                if (rbCurMthResign.Checked && rbCurYearResign.Checked && rbPastYearResign.Checked && rbPreviousMthResign.Checked)
                    Session["sIncludeResign"] = "CY,PY,PM";

                // Both calls use the first profile item (country code, user and report id) with
                // the IN mode, in this order. They run after every criterion is in Session and
                // before that item is replaced.
                adpReportWriter.ImportToRptDtlTable(ref DbConn, false, oProfItem, "IN");
                adpReportWriter.DeleteReportDetailByFilter(ref DbConn, false, oProfItem, "IN");

                // The fresh item carries only the country code, the selected indexes of the eight
                // group-by and sort-by lists (positions, not values), and the rdo choice. UserId
                // and ReportId are not copied over; the save call identifies the report by
                // Session["sReportId"].
                oProfItem = new ReportWriterProfileItem();
                oProfItem.sCountryCode = sCountryCode;
                oProfItem.GroupbyOne = ddlGroupby1.SelectedIndex;
                oProfItem.GroupbyTwo = ddlGroupby2.SelectedIndex;
                oProfItem.GroupbyThree = ddlGroupby3.SelectedIndex;
                oProfItem.GroupbyFour = ddlGroupby4.SelectedIndex;
                oProfItem.SortbyOne = ddlSortby1.SelectedIndex;
                oProfItem.SortbyTwo = ddlSortby2.SelectedIndex;
                oProfItem.SortbyThree = ddlSortby3.SelectedIndex;
                oProfItem.SortbyFour = ddlSortby4.SelectedIndex;
                // Rdo keeps its default when the posted value is missing or is not one of rdo1 to
                // rdo4.
                if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo1") oProfItem.Rdo = "rdo1";
                if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo2") oProfItem.Rdo = "rdo2";
                if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo3") oProfItem.Rdo = "rdo3";
                if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo4") oProfItem.Rdo = "rdo4";

                bool bSave = adpReportWriter.SaveFilterSetting(ref DbConn, false, oProfItem, Session["sReportId"].ToString());
                // The connection is closed before the export. WriteToExcel later works from
                // DbConn.dbDataSet rather than issuing queries.
                CloseDB();
                #endregion

                CompanynameAdapter adp; //Declaration first
                FlexReportAdapter flex;
                ReportFooterMsgAdapter footerAdapter;
                #region "Variable Set To Default"
                //Other Default
                adp = new CompanynameAdapter();
                flex = new FlexReportAdapter();
                footerAdapter = new ReportFooterMsgAdapter();
                // The export stage reads everything back from Session into page fields. Each
                // string key falls back to an empty string when missing or empty, and values are
                // trimmed. The cycle label (sCycleText) goes into sCycle, and the quoted body
                // (sCycle) goes into sOrigCycle.
                sCycle = (Session["sCycleText"] != null && !string.IsNullOrEmpty(Session["sCycleText"].ToString())) ? Session["sCycleText"].ToString().Trim() : "";
                sOrigCycle = (Session["sCycle"] != null && !string.IsNullOrEmpty(Session["sCycle"].ToString())) ? Session["sCycle"].ToString().Trim() : "";
                // The cast and property read have no null check, so a missing EpayrollToken entry
                // throws here. The user id is upper-cased.
                ssUserId = ((EPayrollToken)Session["EpayrollToken"]).SUserId.ToUpper();
                sReportId = (Session["sReportId"] != null && !string.IsNullOrEmpty(Session["sReportId"].ToString())) ? Session["sReportId"].ToString().Trim() : "";
                sReportType = (Session["sReportType"] != null && !string.IsNullOrEmpty(Session["sReportType"].ToString())) ? Session["sReportType"].ToString().Trim() : "";
                sGroupby1 = (Session["sGroupby1"] != null && !string.IsNullOrEmpty(Session["sGroupby1"].ToString())) ? Session["sGroupby1"].ToString().Trim() : "";
                sGroupby2 = (Session["sGroupby2"] != null && !string.IsNullOrEmpty(Session["sGroupby2"].ToString())) ? Session["sGroupby2"].ToString().Trim() : "";
                sGroupby3 = (Session["sGroupby3"] != null && !string.IsNullOrEmpty(Session["sGroupby3"].ToString())) ? Session["sGroupby3"].ToString().Trim() : "";
                sGroupby4 = (Session["sGroupby4"] != null && !string.IsNullOrEmpty(Session["sGroupby4"].ToString())) ? Session["sGroupby4"].ToString().Trim() : "";
                sGroupby1Desc = (Session["sGroupDesc1"] != null && !string.IsNullOrEmpty(Session["sGroupDesc1"].ToString())) ? Session["sGroupDesc1"].ToString().Trim() : "";
                sGroupby2Desc = (Session["sGroupDesc2"] != null && !string.IsNullOrEmpty(Session["sGroupDesc2"].ToString())) ? Session["sGroupDesc2"].ToString().Trim() : "";
                sGroupby3Desc = (Session["sGroupDesc3"] != null && !string.IsNullOrEmpty(Session["sGroupDesc3"].ToString())) ? Session["sGroupDesc3"].ToString().Trim() : "";
                sGroupby4Desc = (Session["sGroupDesc4"] != null && !string.IsNullOrEmpty(Session["sGroupDesc4"].ToString())) ? Session["sGroupDesc4"].ToString().Trim() : "";
                sOrderbySeq = (Session["sOrderbySeq"] != null && !string.IsNullOrEmpty(Session["sOrderbySeq"].ToString())) ? Session["sOrderbySeq"].ToString().Trim() : "";
                sGrandTotal = (Session["sGrandTotal"] != null && !string.IsNullOrEmpty(Session["sGrandTotal"].ToString())) ? Session["sGrandTotal"].ToString().Trim() : "";
                sIncludeResign = (Session["sIncludeResign"] != null && !string.IsNullOrEmpty(Session["sIncludeResign"].ToString())) ? Session["sIncludeResign"].ToString().Trim() : "";
                sPeriodFrom = (Session["sPeriodFrom"] != null && !string.IsNullOrEmpty(Session["sPeriodFrom"].ToString())) ? Session["sPeriodFrom"].ToString().Trim() : "";
                sPeriodTo = (Session["sPeriodTo"] != null && !string.IsNullOrEmpty(Session["sPeriodTo"].ToString())) ? Session["sPeriodTo"].ToString().Trim() : "";
                sExcludeExportHeader = (Session["ReportWriterExcludeHeaderTextExport"] != null && !string.IsNullOrEmpty(Session["ReportWriterExcludeHeaderTextExport"].ToString())) ? Session["ReportWriterExcludeHeaderTextExport"].ToString().Trim() : "";
                sRetrieveLatestRecord = (Session["ReportWriterRetrieveLatestRecord"] != null && !string.IsNullOrEmpty(Session["ReportWriterRetrieveLatestRecord"].ToString())) ? Session["ReportWriterRetrieveLatestRecord"].ToString().Trim() : "";

                // These keys are read with ToString and no fallback. They rely on the block above
                // having written them in this same request; PrintRemark only under the same
                // company condition.
                IncludeZero = Session["IncludeZero"].ToString();
                if (EPayrollSession.Customize_Company == "TORRIVAN")
                    PrintRemark = Session["PrintRemark"].ToString();
                ExcludeZeroValue = Session["ExcludeZeroValue"].ToString();
                IncludeDataBeforeHired = Session["IncludeDataBeforeHired"].ToString();
                PrintAllEmployees = Session["PrintAllEmployees"].ToString();
                SubTotal = Session["SubTotal"].ToString();
                // Heading text for non-F reports: FOR PERIOD followed by the month and year that
                // GetMonthAndYear derives from the start period. F reports print the raw range
                // instead.
                sPeriod = "FOR PERIOD " + adpReportWriter.GetMonthAndYear(sPeriodFrom);
                // A page flag is the string 1 when set and empty otherwise. Only a non-empty flag
                // adds a PagingGB value later.
                sPageFlag = (Session["NewPage1"] != null && !string.IsNullOrEmpty(Session["NewPage1"].ToString())) ? Session["NewPage1"].ToString() : "";
                sPageFlag2 = (Session["NewPage2"] != null && !string.IsNullOrEmpty(Session["NewPage2"].ToString())) ? Session["NewPage2"].ToString() : "";
                sPageFlag3 = (Session["NewPage3"] != null && !string.IsNullOrEmpty(Session["NewPage3"].ToString())) ? Session["NewPage3"].ToString() : "";
                sPageFlag4 = (Session["NewPage4"] != null && !string.IsNullOrEmpty(Session["NewPage4"].ToString())) ? Session["NewPage4"].ToString() : "";
                #endregion

                try
                {
                    #region "New Method Of Reading Excel By Generate New Temp Excel From Upload Folder And Templates Folder has filter header to change"
                    XlsFile Result = new XlsFile(true);



                    // The template path depends on the four group-bys. An empty result skips the
                    // whole export and shows a message chosen by report type instead.
                    string genittFilename = GetGenerateFilename(sGroupby1, sGroupby2, sGroupby3, sGroupby4);
                    if (!string.IsNullOrEmpty(genittFilename))
                    {
                        using (FlexCelReport flexReport4 = new FlexCelReport())
                        {
                            DataSet ds = new DataSet();
                            ds = LoadData();
                            // With NRIC masking on for this user, every table in the dataset that
                            // has a NEW_IC column gets each value trimmed and replaced by
                            // MaskNRIC's result. This happens before the data reaches FlexCel, so
                            // the workbook only gets the masked values.
                            if (EPayrollSession.IsMaskNricByUserId)
                            {
                                if (ds != null && ds.Tables.Count > 0)
                                {
                                    for (int nIndex = 0; nIndex < ds.Tables.Count; nIndex++)
                                    {
                                        if (ds.Tables[nIndex].Columns.Contains("NEW_IC"))
                                        {
                                            foreach (DataRow drNewIC in ds.Tables[nIndex].Rows)
                                            {
                                                drNewIC["NEW_IC"] = MaskNRIC(drNewIC["NEW_IC"].ToString().Trim());
                                            }
                                        }
                                    }
                                }
                            }
                            // A null dataset gives the no-data message. A dataset whose tables are
                            // empty still goes on to render.
                            if (ds != null)
                            {
                                try
                                {
                                    // genittFilename must contain a slash. Its second
                                    // slash-separated segment is taken as the file name in the
                                    // Upload/Query folder. When that upload exists, the file at
                                    // the template path is deleted first, and the upload is copied
                                    // into the Template folder under the same name. Because
                                    // File.Copy is called without overwrite, this delete lets the
                                    // copy go through when both paths name the same file.
                                    string FilePath = Server.MapPath("../Upload/Query/" + genittFilename.Split('/')[1]);
                                    string savePath = Server.MapPath("Template");

                                    if (File.Exists(FilePath))
                                    {
                                        if (File.Exists(Server.MapPath(genittFilename)))
                                            File.Delete(Server.MapPath(genittFilename));

                                        savePath = Path.Combine(savePath, Path.GetFileName(FilePath));
                                        File.Copy(FilePath, savePath);
                                    }

                                    // WriteToExcel then writes the layout into the template. Any
                                    // error from the copy or from this write is only shown as an
                                    // error prompt, and the export goes on with whatever file is
                                    // at the template path.
                                    WriteToExcel(ref DbConn, sGroupby1, sGroupby2, sReportType);
                                }
                                catch (Exception ex)
                                {
                                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message.ToString());
                                }
                                // The template is opened as the output workbook. Every dataset
                                // table is registered by its name with the report engine, so the
                                // template can refer to the tables by name.
                                Result.Open(MapPath(genittFilename));
                                flexReport4.AddTable(ds);
                                flexReport4.SetValue("CompanyName", GetCompanyName());
                                // QuerySelection shows the trimmed session query code, or ALL when
                                // none is set.
                                flexReport4.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode)) ? EPayrollSession.QueryCode.ToString().Trim() : "ALL");
                                // Date parts are plain numbers without padding, such as 5 rather
                                // than 05. Time uses the server's long time format.
                                flexReport4.SetValue("Days", DateTime.Now.Day.ToString());
                                flexReport4.SetValue("Months", DateTime.Now.Month.ToString());
                                flexReport4.SetValue("Years", DateTime.Now.Year.ToString());
                                flexReport4.SetValue("Time", DateTime.Now.ToLongTimeString());

                                // F reports print the raw period range, the stored from value and
                                // to value joined by the word to. Other types get the upper-cased
                                // title and the FOR PERIOD heading. Report is set again below for
                                // every type, so F reports get the title too.
                                if (Session["RPTTYPE"] != null && !string.IsNullOrEmpty(Session["RPTTYPE"].ToString()) && Session["RPTTYPE"].ToString().Trim() == "F")
                                {
                                    flexReport4.SetValue("Period", sPeriodFrom + " to " + sPeriodTo);
                                }
                                else
                                {
                                    flexReport4.SetValue("Report", (Session["ReportTitle"]).ToString().Trim().ToUpper());
                                    flexReport4.SetValue("Period", sPeriod);
                                }

                                // Quotes are removed so the quoted-list body prints as a plain
                                // comma list, and the slash label passes through unchanged.
                                string sCycleT = sCycle;
                                if (sCycle.Contains("'")) sCycleT = sCycle.Replace("'", string.Empty); else sCycleT = sCycle;
                                // The label is shown as Full Month only when the whole joined text
                                // matches these nine cycles exactly, in this order. Any other
                                // selection prints as listed.
                                if (sCycleT == "End Month/Mid Month/Special Period/Bonus Period/Week 1/Week 2/Week 3/Week 4/Week 5") sCycleT = "Full Month";

                                flexReport4.SetValue("Cycle", sCycleT);
                                // Group-by headings are joined with AND. With Dept and Grade,
                                // Groupby1 is Dept and Groupby2 is AND Grade with a leading space,
                                // so side by side they read Dept AND Grade. Empty levels
                                // contribute an empty string.
                                flexReport4.SetValue("Groupby1", (sGroupby1Desc.Trim() == "") ? "" : sGroupby1Desc);
                                flexReport4.SetValue("Groupby2", (sGroupby2Desc.Trim() == "") ? "" : " AND " + sGroupby2Desc);
                                flexReport4.SetValue("Groupby3", (sGroupby3Desc.Trim() == "") ? "" : " AND " + sGroupby3Desc);
                                flexReport4.SetValue("Groupby4", (sGroupby4Desc.Trim() == "") ? "" : " AND " + sGroupby4Desc);
                                flexReport4.SetValue("Report", (Session["ReportTitle"]).ToString().Trim().ToUpper());
                                // ReportCount is the row count of the EMPTRAX table, which the
                                // dataset must contain. A missing table throws, and the outer
                                // catch handles it.
                                flexReport4.SetValue("ReportCount", ds.Tables["EMPTRAX"].Rows.Count.ToString());
                                flexReport4.SetValue("FooterMessage", footerAdapter.ADDFooterMessage());
                                flexReport4.SetValue("UserId", ssUserId);

                                // A PagingGB value is set only for the level chosen through rdo;
                                // the other levels get no value.
                                if (!string.IsNullOrEmpty(sPageFlag)) flexReport4.SetValue("PagingGB1", "P");
                                if (!string.IsNullOrEmpty(sPageFlag2)) flexReport4.SetValue("PagingGB2", "P");
                                if (!string.IsNullOrEmpty(sPageFlag3)) flexReport4.SetValue("PagingGB3", "P");
                                if (!string.IsNullOrEmpty(sPageFlag4)) flexReport4.SetValue("PagingGB4", "P");

                                // Run fills the opened template from the tables and values
                                // registered above and writes the result into Result.
                                flexReport4.Run(Result);

                                #region "Method of Export to Excel"
                                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                                {
                                    // Row heights are recomputed across the whole workbook after
                                    // filling, so rows fit the content placed in them.
                                    Result.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                                    // The workbook is saved to memory as xlsx and rewound before
                                    // its bytes are copied out. Content-Length comes from the
                                    // stream length. Response.End stops the page from processing
                                    // further after the flush.
                                    Result.Save(memoryStream, TFileFormats.Xlsx);
                                    memoryStream.Position = 0;
                                    Response.Clear();
                                    // The fileDownloadToken cookie sends the posted TokenValue
                                    // back with the file response, and the file is offered as
                                    // Report.xlsx.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "Report.xlsx");
                                    Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(memoryStream.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }
                                #endregion
                            }
                            else
                            {
                                MsgBox.MsgPrompt(this, "No data to Generate!");
                            }
                        }
                    }
                    else
                    {
                        // When no template is found, an F report gets the unsupported-option
                        // message and any other type gets the invalid-path message.
                        string stringRptType = (Session["RPTTYPE"] != null && !string.IsNullOrEmpty(Session["RPTTYPE"].ToString())) ? Session["RPTTYPE"].ToString().Trim() : "T";
                        if (stringRptType == "F")
                            MsgBox.MsgPrompt(this, "Exclude Header and Footer option is not supported for Financial Report");
                        else
                            MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // An exception message containing OutOfMemoryException triggers a garbage
                    // collection and a prompt to shorten the date range. A message about
                    // incomplete EMPSERV data is shown as it is. The final line runs in every
                    // case, showing DbConn.ErrMsg when it is set and the exception message
                    // otherwise.
                    if (!(ex.Message.IndexOf("OutOfMemoryException") < 0))
                    {
                        System.GC.Collect();
                        MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    }
                    else if (ex.Message.Contains("EMPSERV Data having incomplete or missing data"))
                    {
                        MsgBox.MsgPrompt(Page, ex.Message);
                    }

                    if (!string.IsNullOrEmpty(DbConn.ErrMsg)) MsgBox.ErrPrompt(Page, DbConn.ErrMsg); else MsgBox.ErrPrompt(Page, ex.Message);
                }
            }
        }
        /// <summary>
        /// Writes the report's layout into its template (GetGenerateFilename), which the export then fills
        /// (ReportWriterAdapter.WriteEmpTraxTemplate).
        /// </summary>
        private void WriteToExcel(ref DbConnect DbConn, string sGroupby1, string sGroupby2, string sReportType)
        {
            // The template path is computed again from the group-bys, so it names the same file
            // the export opens. The third and fourth levels come from the page fields sGroupby3
            // and sGroupby4, so this must run after those fields are read back from Session.
            Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter.WriteEmpTraxTemplate(DbConn.dbDataSet,
                Server.MapPath(GetGenerateFilename(sGroupby1, sGroupby2, sGroupby3, sGroupby4)));
        }
        #endregion
    }
}
