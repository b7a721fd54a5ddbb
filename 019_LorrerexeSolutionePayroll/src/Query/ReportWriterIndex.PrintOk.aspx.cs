/*
 * Handles the report writer's print confirmation. It validates the group-by and sort-by selections
 * and collects the chosen period, cycle, grouping, sorting and print options into session entries.
 * It then rebuilds the report detail data and saved filter settings through adpReportWriter, and
 * redirects to ReportWriterReport.aspx. Validation stops at the first problem: it registers a
 * JavaScript alert and returns, so the page renders again with nothing stored. Once validation
 * passes, one connection opened by OpenDB is passed by reference to every adpReportWriter call
 * until CloseDB. Every session entry is written before the redirect, whose query string carries
 * only the filtered date column and its filter.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil.Client;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Query;

using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {       
        #region -----Buttons Action-----              
        
        /// <summary>
        /// Runs when the print OK button posts back. The group-by checks below form one long
        /// if/else chain. Each test that finds a problem registers an alert and then either returns
        /// or ends the chain. The code that gathers settings and redirects runs only when the chain
        /// falls through. Every test reads SelectedItem on the drop-down lists, so each list must
        /// hold at least one item; an empty DropDownList has no SelectedItem.
        /// </summary>
        protected void btnPrintOK_Click(object sender, EventArgs e)
        {            
            // PreValidationCheck and PreValidationCheckCol are both called before their results
            // are combined, so each runs on every click even when the other fails.
            bool blValidation = this.PreValidationCheck();
            bool blValidationCol = this.PreValidationCheckCol();
            // The single & on two bools gives the same truth value as &&; both calls have already
            // run anyway. If either result is false the handler ends here and adds no message of
            // its own.
            if (blValidation & blValidationCol)
            {
                // The first pass compares group by 1 with 2, 3 and 4 in turn. An empty value means
                // the list is unused, so two empty lists never count as a duplicate. Example: with
                // 1 = "A.X", 2 = "" and 3 = "A.X", the first test fails because 2 is empty and the
                // second test matches. These branches do not return, but they sit in the same
                // if/else chain as the rest of the handler, so a match still skips everything
                // after it.
                if (this.ddlGroupby1.SelectedItem.Value.ToString() != "" &&
                    this.ddlGroupby2.SelectedItem.Value.ToString() != "" &&
                    this.ddlGroupby1.SelectedItem.Value.ToString() == this.ddlGroupby2.SelectedItem.Value.ToString())
                {
                    // RegisterStartupScript with this page type and the key "Script" emits the
                    // alert when the page renders. Only one script per type and key is kept, and
                    // each path here registers at most one before leaving.
                    Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                   
                }
                else if (this.ddlGroupby1.SelectedItem.Value.ToString() != "" &&
                         this.ddlGroupby3.SelectedItem.Value.ToString() != "" &&
                    this.ddlGroupby1.SelectedItem.Value.ToString() == this.ddlGroupby3.SelectedItem.Value.ToString())
                {
                    // Reached only when groups 1 and 2 are not an equal non-empty pair; this
                    // branch tests group by 1 against group by 3.
                    Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");

                }
                else if (this.ddlGroupby1.SelectedItem.Value.ToString() != "" &&
                         this.ddlGroupby4.SelectedItem.Value.ToString() != "" &&
                    this.ddlGroupby1.SelectedItem.Value.ToString() == this.ddlGroupby4.SelectedItem.Value.ToString())
                {
                    // Last test of the first pass: group by 1 against group by 4. When none of the
                    // three pairs match, the token checks below run.
                    Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");

                }
                else
                {                 
                    // duplicate groupby validation
                    if(this.ddlGroupby1.SelectedItem.Value.ToString()=="1ST")
                    {
                        // A group-by value of "1ST", "2ND", "3RD" or "4TH" is compared as the
                        // table.column text built from the paired FirstTable/FirstColum,
                        // SecondTable/SecondColum, ThirdTable/ThirdColum or ForthTable/ForthColum
                        // members. Example: with FirstTable "T" and FirstColum "C", group by 1 =
                        // "1ST" and group by 3 = "T.C" stop on the second test below. A token in
                        // one list and the same joined text in another therefore count as a
                        // duplicate.
                        if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            // Unlike the first pass, each token test returns at once, so only the
                            // first duplicate found is reported.
                            return;
                        }
                        if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                    }
                    else if (this.ddlGroupby1.SelectedItem.Value.ToString() == "2ND")
                    {
                        // Same three tests for the "2ND" token, built from SecondTable and
                        // SecondColum.
                        if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                    }
                    else if (this.ddlGroupby1.SelectedItem.Value.ToString() == "3RD")
                    {
                        // Same three tests for the "3RD" token, built from ThirdTable and
                        // ThirdColum.
                        if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                    }
                    else if (this.ddlGroupby1.SelectedItem.Value.ToString() == "4TH")
                    {
                        // Same three tests for the "4TH" token, built from ForthTable and
                        // ForthColum.
                        if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                    }
                    else
                    {
                        // This branch is reached only when group by 1 is empty or holds a plain
                        // value rather than one of the four tokens. When group by 1 holds a token,
                        // nothing in this branch runs, including the sort-by checks further down,
                        // and control goes straight to building the report settings. Here group by
                        // 2 may not be used while group by 1 is empty.
                        if (this.ddlGroupby2.SelectedItem.Value.ToString() != "" &&
                            this.ddlGroupby1.SelectedItem.Value.ToString() == "")
                        {
                            // This alert is for an empty upper level, not a duplicate; the same
                            // rule is applied to group by 3 and group by 4 deeper in the chain.
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('You Need To Choose Upper Groupby!Retry!')</script>");

                            return;
                        }
                        // Group by 2 is compared with 3 and then 4. Its pair with group by 1 was
                        // already tested at the top of the chain.
                        if (this.ddlGroupby2.SelectedItem.Value.ToString() != "" &&
                            this.ddlGroupby3.SelectedItem.Value.ToString() != "" &&
                            this.ddlGroupby2.SelectedItem.Value.ToString() == this.ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");

                            return;
                        }
                        if (this.ddlGroupby2.SelectedItem.Value.ToString() != "" &&
                            this.ddlGroupby4.SelectedItem.Value.ToString() != "" &&
                            this.ddlGroupby2.SelectedItem.Value.ToString() == this.ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(
                              GetType(),
                              "Script",
                              "<script>alert('The two [Group By] fields are same!Retry!')</script>");

                            return;
                        }

                        // Token tests for group by 2, comparing its joined table.column text with
                        // groups 1, 3 and 4. Group by 1 is not a token on this path, so it is
                        // compared directly with that text.
                        if (this.ddlGroupby2.SelectedItem.Value.ToString() == "1ST")
                        {
                            if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                        }
                        else if (this.ddlGroupby2.SelectedItem.Value.ToString() == "2ND")
                        {
                            // "2ND" in group by 2, compared as SecondTable.SecondColum.
                            if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                        }
                        else if (this.ddlGroupby2.SelectedItem.Value.ToString() == "3RD")
                        {
                            // "3RD" in group by 2, compared as ThirdTable.ThirdColum.
                            if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                        }
                        else if (this.ddlGroupby2.SelectedItem.Value.ToString() == "4TH")
                        {
                            // "4TH" in group by 2, compared as ForthTable.ForthColum.
                            if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                        }
                        else
                        {

                            // Reached only when neither group by 1 nor group by 2 holds a token.
                            // Group by 3 needs both upper lists filled. Example: 1 = "A.X", 2 = ""
                            // and 3 = "B.Y" stops here with the upper-level alert.
                            if (this.ddlGroupby3.SelectedItem.Value.ToString() != "" &&
                                (this.ddlGroupby1.SelectedItem.Value.ToString() == "" || this.ddlGroupby2.SelectedItem.Value.ToString() == ""))
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('You Need To Choose Upper Groupby!Retry!')</script>");

                                return;
                            }
                            if (this.ddlGroupby3.SelectedItem.Value.ToString() != "" &&
                                 this.ddlGroupby2.SelectedItem.Value.ToString() == "")
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('You Need To Choose 2st Groupby!Retry!')</script>");

                                return;
                            }
                            // Pair 3–4 is the last pair of plain values. On this path the pairs
                            // 1–2, 1–3, 1–4, 2–3 and 2–4 were tested earlier, so all six pairs
                            // have now been compared.
                            if (this.ddlGroupby3.SelectedItem.Value.ToString() != "" &&
                                this.ddlGroupby4.SelectedItem.Value.ToString() != "" &&
                                this.ddlGroupby3.SelectedItem.Value.ToString() == this.ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(
                                  GetType(),
                                  "Script",
                                  "<script>alert('The two [Group By] fields are same!Retry!')</script>");

                                return;
                            }

                            // Token tests for group by 3 against groups 1, 2 and 4, using the same
                            // joined table.column text as above.
                            if (this.ddlGroupby3.SelectedItem.Value.ToString() == "1ST")
                            {
                                if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                            else if (this.ddlGroupby3.SelectedItem.Value.ToString() == "2ND")
                            {

                                // "2ND" in group by 3, compared as SecondTable.SecondColum.
                                if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                            else if (this.ddlGroupby3.SelectedItem.Value.ToString() == "3RD")
                            {

                                // "3RD" in group by 3, compared as ThirdTable.ThirdColum.
                                if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                            else if (this.ddlGroupby3.SelectedItem.Value.ToString() == "4TH")
                            {
                                // "4TH" in group by 3, compared as ForthTable.ForthColum.
                                if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby4.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                            else
                            {
                                // Reached only when none of groups 1 to 3 holds a token. Group by
                                // 4 needs all three upper lists filled. Example: 1 = "A.X", 2 =
                                // "B.Y", 3 = "" and 4 = "C.Z" stops here.
                                if (this.ddlGroupby4.SelectedItem.Value.ToString() != "" &&
                                          (this.ddlGroupby1.SelectedItem.Value.ToString() == "" || this.ddlGroupby2.SelectedItem.Value.ToString() == ""
                                          || this.ddlGroupby3.SelectedItem.Value.ToString() == ""))
                                {
                                    Page.ClientScript.RegisterStartupScript(
                                      GetType(),
                                      "Script",
                                      "<script>alert('You Need To Choose Upper Groupby!Retry!')</script>");

                                    return;
                                }

                                // Token tests for group by 4 against groups 1, 2 and 3.
                                if (this.ddlGroupby4.SelectedItem.Value.ToString() == "1ST")
                                {
                                    if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((this.FirstTable + "." + this.FirstColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                }
                                else if (this.ddlGroupby4.SelectedItem.Value.ToString() == "2ND")
                                {

                                    // "2ND" in group by 4, compared as SecondTable.SecondColum.
                                    if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((this.SecondTable + "." + this.SecondColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                }
                                else if (this.ddlGroupby4.SelectedItem.Value.ToString() == "3RD")
                                {

                                    // "3RD" in group by 4, compared as ThirdTable.ThirdColum.
                                    if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((this.ThirdTable + "." + this.ThirdColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                }
                                else if (this.ddlGroupby4.SelectedItem.Value.ToString() == "4TH")
                                {
                                    // "4TH" in group by 4, compared as ForthTable.ForthColum.
                                    if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby1.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby2.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if ((this.ForthTable + "." + this.ForthColum) == this.ddlGroupby3.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                          GetType(),
                                          "Script",
                                          "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                }
                                else
                                {
                                    // The sort-by checks run only when none of the four group-by
                                    // lists holds a token. All six pairs of sort lists are
                                    // compared, and again an empty value counts as unused. The
                                    // sort lists are compared only with each other, never with the
                                    // group-by lists, so the same column may be both grouped and
                                    // sorted.
                                    if (this.ddlSortby1.SelectedItem.Value.ToString() != "" &&
                                            this.ddlSortby2.SelectedItem.Value.ToString() != "" &&
                                            this.ddlSortby1.SelectedItem.Value.ToString() == this.ddlSortby2.SelectedItem.Value.ToString())
                                    {
                                        // The alert names [Sort By] rather than [Group By], so the
                                        // two kinds of duplicate give different messages.
                                        Page.ClientScript.RegisterStartupScript(
                                                  GetType(),
                                                  "Script",
                                                  "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if (this.ddlSortby1.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby3.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby1.SelectedItem.Value.ToString() == this.ddlSortby3.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                                 GetType(),
                                                 "Script",
                                                 "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if (this.ddlSortby1.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby4.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby1.SelectedItem.Value.ToString() == this.ddlSortby4.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                                 GetType(),
                                                 "Script",
                                                 "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if (this.ddlSortby2.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby3.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby2.SelectedItem.Value.ToString() == this.ddlSortby3.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                                 GetType(),
                                                 "Script",
                                                 "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if (this.ddlSortby2.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby4.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby2.SelectedItem.Value.ToString() == this.ddlSortby4.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                                 GetType(),
                                                 "Script",
                                                 "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                    if (this.ddlSortby3.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby4.SelectedItem.Value.ToString() != "" &&
                                        this.ddlSortby3.SelectedItem.Value.ToString() == this.ddlSortby4.SelectedItem.Value.ToString())
                                    {
                                        Page.ClientScript.RegisterStartupScript(
                                                 GetType(),
                                                 "Script",
                                                 "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                        return;
                                    }
                                }
                            }
                        }                    
                    }
                    
                    // Settings gathering starts here, after every check on this path has passed.
                    // This item carries only the country, the user and the report id. It is passed
                    // to every database call up to and including the delete by filter; a separate
                    // item is built later for saving the filter.
                    ReportWriterProfileItem selectItem = new ReportWriterProfileItem();
                    
                    selectItem.sCountryCode = this.sCountryCode;
                    selectItem.UserId = EPayrollSession.sUserId;
                    // int.Parse throws if the trimmed label text is empty or not a whole number,
                    // so lblRptID must hold the report id when this button is pressed. The label
                    // is cleared further down, after its value has been copied here.
                    selectItem.ReportId = int.Parse(this.lblRptID.Text.ToString().Trim());
                    // When Full Month is ticked, every cycle item counts as selected in the loops
                    // below, whatever its own check state.
                    bool blFullMonth = ckbFullMonth.Checked;

                    //cycle and text
                    string sCycle = "";
                    // ssCycle holds one value plus its separator, and sCycle collects them in
                    // order.
                    string ssCycle = "";
                    // Cycle values from both check box lists are joined, list 1 first, each
                    // followed by the separator ','.
                    for (int i = 0; i < this.ckbCycle1.Items.Count; i++)
                    {

                        // The single | evaluates both sides; on bools it gives the same truth
                        // value as ||.
                        if (this.ckbCycle1.Items[i].Selected | blFullMonth)
                        {
                            ssCycle = this.ckbCycle1.Items[i].Value.ToString() + "','";
                            sCycle += ssCycle;
                        }
                    }
                    for (int i = 0; i < this.ckbCycle2.Items.Count; i++)
                    {
                        if (this.ckbCycle2.Items[i].Selected | blFullMonth)
                        {
                            ssCycle = this.ckbCycle2.Items[i].Value.ToString() + "','";
                            sCycle += ssCycle;
                        }
                    }
                    // Drops the trailing three-character separator. Example: values "A" and "B"
                    // give "A','B','" and then "A','B", which reads 'A','B' when wrapped in single
                    // quotes. With nothing selected sCycle stays empty. A single empty value
                    // leaves "','" unchanged, because its length is exactly 3.
                    if (sCycle.Length > 3)
                    {
                        sCycle = sCycle.Substring(0, sCycle.Length - 3);
                    }
                    // The display text is built the same way from each item's Text instead of its
                    // Value, with "/" as the separator.
                    String sCycleText = "";
                    for (int i = 0; i < this.ckbCycle1.Items.Count; i++)
                    {
                        if (this.ckbCycle1.Items[i].Selected | blFullMonth)
                        {
                            sCycleText = sCycleText + this.ckbCycle1.Items[i].Text.ToString() + "/";
                        }
                    }
                    for (int i = 0; i < this.ckbCycle2.Items.Count; i++)
                    {
                        if (this.ckbCycle2.Items[i].Selected | blFullMonth)
                        {
                            sCycleText = sCycleText + this.ckbCycle2.Items[i].Text.ToString() + "/";
                        }
                    }
                    // Removes the trailing slash, so "C1/C2/" becomes "C1/C2". A lone "/" from one
                    // item with empty text is kept, since its length is 1.
                    if (sCycleText.Length > 1)
                    {
                        sCycleText = sCycleText.Substring(0, sCycleText.Length - 1);
                    }
                    
                    // The connection opened here is passed by reference to each adpReportWriter
                    // call below. CloseDB is called after the filter setting is saved.
                    this.OpenDB();    
                    // Report type defaults to "T" when the label is empty. Only "F" takes the
                    // stored-filter path below; any other value takes its periods and cycles from
                    // the lists on this page. The value is also kept in the session.
                    Session["RPTTYPE"] = (!string.IsNullOrEmpty(lblRptType.Text) ? lblRptType.Text.Trim() : "T");
                    if (Session["RPTTYPE"] != null && Session["RPTTYPE"].ToString() == "F")
                    {
                    // Both lookups run before either result is checked. The first fills the
                    // CHECKPRINTOKRPTYPE table of DbConn.dbDataSet and the second fills the
                    // ReportDetail table, and both tables are then read by those names.
                    bool blFromCrystalReport = adpReportWriter.OpenReportMainByFilter(ref DbConn, false, selectItem, "CHECKPRINTOKRPTYPE");
                    bool blgetperiodfromperoidto = adpReportWriter.GetReportDetailPeriodFromTo(ref DbConn, false, selectItem, "ReportDetail");
                        // If the lookup fails or returns no rows, the user gets a warning and
                        // nothing further is stored.
                        if (blFromCrystalReport && blgetperiodfromperoidto && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"] != null && DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows.Count > 0)
                        {
                            // Periods come first from FPERIODFROM and FPERIODTO in the stored
                            // filter's first row, and both must be non-empty. Otherwise both come
                            // from PERIODFROM and PERIODTO of the report detail row, so a from and
                            // a to are never taken from different sources.
                            if ((!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString())
                                && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString())))
                            {
                                Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODFROM"].ToString();
                                Session["sPeriodTo"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FPERIODTO"].ToString();
                            }
                            else
                            {
                                // The fallback reads row 0 of ReportDetail. If either value there
                                // is blank, the user is warned and the handler stops before any
                                // cycle or group-by setting is stored.
                                if ((!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString())
                                && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString())))
                                {
                                    Session["sPeriodFrom"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODFROM"].ToString();
                                    Session["sPeriodTo"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["PERIODTO"].ToString();
                                }
                                else
                                {
                                    MsgBoxPayroll(Page, MessageIcon.Warning, "Period from and to cannot be blank!", false, null);
                                    return;
                                }
                            }

                            // The stored cycle is comma-separated and is converted to the same
                            // quoted-list form built from the check boxes. Example: "A,B" becomes
                            // "A','B", while a single value "A" is stored as it is.
                            string cycle = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FCYCLE"].ToString();

                            if (cycle.Contains(","))
                            {
                                Session["sCycle"] = cycle.Replace(",", "','");
                            }
                            else
                                Session["sCycle"] = DbConn.dbDataSet.Tables["CHECKPRINTOKRPTYPE"].Rows[0]["FCYCLE"].ToString();

                            // On this path the cycle text is the same quoted-list string as
                            // sCycle. The slash-joined text built from the check boxes is not used
                            // here.
                            Session["sCycleText"] = Session["sCycle"];
                        }
                        else
                        {
                            // Reached when either lookup returns false or the filter table is
                            // absent or empty. The connection is closed before the warning and
                            // return.
                            this.CloseDB();
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Period from and to cannot be blank!", false, null);
                            return;
                        }
                    }
                    else
                    {
                        // For any report type other than "F", the periods are the values selected
                        // in the two period lists. The cycles are the strings built from the check
                        // boxes above.
                        Session["sPeriodFrom"] = this.ddlFromPeriod.SelectedItem.Value.ToString();
                        Session["sPeriodTo"] = this.ddlToPeriod.SelectedItem.Value.ToString();

                        Session["sCycle"] = sCycle;
                        Session["sCycleText"] = sCycleText;
                    }

                    // import data to report detail table base on filter(groupby,sortby)       
                    this.lblRptID.Text = "";

                    // import column and field
                    bool blSQLField = adpReportWriter.SelectUserDefineField(ref DbConn, false, selectItem, "dtSQLField", Session["sReportId"].ToString());
                    // This lookup, the one above it and the one below all use
                    // Session["sReportId"], not the id parsed from lblRptID, so that session key
                    // must be set by this point or ToString throws. Each table is written to the
                    // session only when its lookup returns true. After a false result the session
                    // keeps whatever value it held before.
                    bool blFromToField = adpReportWriter.SelectDateFromAndDateTo(ref DbConn, false, selectItem, "dtFromToField", Session["sReportId"].ToString());
                    bool blFromToPeriod = adpReportWriter.SelectPeriodFromTo(ref DbConn, false, selectItem, "dtFromToPeriod", Session["sReportId"].ToString());
                    // Each result table is stored under the same name it has in DbConn.dbDataSet.
                    if (blSQLField)
                        Session["dtSQLField"] = DbConn.dbDataSet.Tables["dtSQLField"];
                    if (blFromToField)
                        Session["dtFromToField"] = DbConn.dbDataSet.Tables["dtFromToField"];
                    if (blFromToPeriod)
                        Session["dtFromToPeriod"] = DbConn.dbDataSet.Tables["dtFromToPeriod"];

                    // import groupby1,2            
                    Session["sGroupby1"] = this.ddlGroupby1.SelectedItem.Value.ToString();
                    // Values and display texts of all four group-by lists are stored. An empty
                    // value means that level is unused.
                    Session["sGroupby2"] = this.ddlGroupby2.SelectedItem.Value.ToString();
                    Session["sGroupDesc1"] = this.ddlGroupby1.SelectedItem.Text.Trim();
                    Session["sGroupDesc2"] = this.ddlGroupby2.SelectedItem.Text.Trim();

                    // import groupby3,4
                    Session["sGroupby3"] = this.ddlGroupby3.SelectedItem.Value.ToString();
                    Session["sGroupby4"] = this.ddlGroupby4.SelectedItem.Value.ToString();
                    Session["sGroupDesc3"] = this.ddlGroupby3.SelectedItem.Text.Trim();
                    Session["sGroupDesc4"] = this.ddlGroupby4.SelectedItem.Text.Trim();
                    
                    // import orderby
                    Session["sOrderby1"] = this.ddlSortby1.SelectedItem.Value.ToString();
                    // Sort values are stored as they are, and an empty value means that sort level
                    // is unused. The ascending or descending choice is stored separately from
                    // ddlOrderBy.
                    Session["sOrderby2"] = this.ddlSortby2.SelectedItem.Value.ToString();
                    Session["sOrderby3"] = this.ddlSortby3.SelectedItem.Value.ToString();
                    Session["sOrderby4"] = this.ddlSortby4.SelectedItem.Value.ToString();

                    // import othery             
                    Session["sOrderbySeq"] = this.ddlOrderBy.SelectedValue.ToString().Trim();
                    // Session flags below are the strings "1" and "0", not bools.
                    Session["SubTotal"] = ChkSubTotal.Checked ? "1" : "0";
                    Session["sUserId"] = this.sUserId;
                    // Report type is forced to empty when both of the first two group-by values
                    // are empty. Example: group by 1 = "" and group by 2 = "" give "", while group
                    // by 1 = "A.X" alone keeps the list's value. Group by 3 and 4 are not read
                    // here. When both upper values are empty, the checks above have already
                    // required those two to be empty as well.
                    Session["sReportType"] = (Session["sGroupby1"].ToString() == "" && Session["sGroupby2"].ToString() == "") ? "" : this.ddlReportType.SelectedItem.Value.ToString();
                    
                    Session["sGrandTotal"] = chbGrandTotal.Checked ? "1" : "0";

                    Session["ReportWriterExcludeHeaderTextExport"] = chkExcludeHeadTextEx.Checked ? "1" : "0";
                    Session["ReportWriterRetrieveLatestRecord"] = chkRetrieveLatestRecord.Checked ? "1" : "0";

                    Session["IncludeZero"] = chkIncludeZero.Checked ? "1" : "0";
                    // PrintRemark is written only for the one customized company value tested
                    // here. For any other value the session key keeps whatever it held before.
                    if (EPayrollSession.Customize_Company == "TORRIVAN")
                        Session["PrintRemark"] = chkPrintRemark.Checked ? "1" : "0";

                    // import zero value
                    Session["ExcludeZeroValue"] = chkExcludeZeroVal.Checked ? "1" : "0";

                    // import data before hired checkbox
                    Session["IncludeDataBeforeHired"] = chkIncludeDataBeforeHired.Checked ? "1" : "0";

                    // print all employee checkbox
                    Session["PrintAllEmployees"] = chkPrintAllEmployees.Checked ? "1" : "0";


                    // All four new-page flags are cleared first, so a flag from an earlier print
                    // does not carry over. At most one is then set to "1" from the rdo request
                    // parameter, and any other value leaves all four null.
                    Session["NewPage1"] = null;
                    Session["NewPage2"] = null;
                    Session["NewPage3"] = null;
                    Session["NewPage4"] = null;

                    // Request.Params looks the name up across the query string, form, cookies and
                    // server variables.
                    if (Request.Params["rdo"] == null)
                    {
                        Session["NewPage1"] = null;
                        Session["NewPage2"] = null;
                        Session["NewPage3"] = null;
                        Session["NewPage4"] = null;
                    }
                    else if (Request.Params["rdo"].ToString() == "rdo1")
                        Session["NewPage1"] = "1";
                    else if (Request.Params["rdo"].ToString() == "rdo2")
                        Session["NewPage2"] = "1";
                    else if (Request.Params["rdo"].ToString() == "rdo3")
                        Session["NewPage3"] = "1";
                    else if (Request.Params["rdo"].ToString() == "rdo4")
                        Session["NewPage4"] = "1";

                    // Resign Condition
                    Session["sIncludeResign"] = null;
                    // Resign codes are built in four passes, each overriding the one before. The
                    // first takes a single code from the first ticked option in the order CM, CY,
                    // PM, PY. Then come a pair, a triple and finally all four. With none ticked
                    // the key stays null.
                    if (this.rbCurMthResign.Checked)
                        Session["sIncludeResign"] = "CM";
                    else if (this.rbCurYearResign.Checked)
                        Session["sIncludeResign"] = "CY";
                    else if (this.rbPreviousMthResign.Checked)
                        Session["sIncludeResign"] = "PM";
                    else if (this.rbPastYearResign.Checked)
                        Session["sIncludeResign"] = "PY";

                    // Only the first matching pair in this chain applies, and CM together with CY
                    // gives "CY". Example: with CM and PM ticked, the first pass gives "CM" and
                    // this pass gives "CM,PM". No triple matches, so "CM,PM" is the final value.
                    if (this.rbCurMthResign.Checked && this.rbCurYearResign.Checked)
                        Session["sIncludeResign"] = "CY";
                    else if (this.rbCurMthResign.Checked && this.rbPreviousMthResign.Checked)
                        Session["sIncludeResign"] = "CM,PM";
                    else if (this.rbCurMthResign.Checked && this.rbPastYearResign.Checked)
                        Session["sIncludeResign"] = "CM,PY";
                    else if (this.rbCurYearResign.Checked && this.rbPreviousMthResign.Checked)
                        Session["sIncludeResign"] = "CY,PM";
                    else if (this.rbCurYearResign.Checked && this.rbPastYearResign.Checked)
                        Session["sIncludeResign"] = "CY,PY";
                    else if (this.rbPreviousMthResign.Checked && this.rbPastYearResign.Checked)
                        Session["sIncludeResign"] = "PM,PY";

                    // Example with CM, CY and PY ticked: the first pass gives "CM", the pair pass
                    // gives "CY" (the first pair to match) and this pass gives "CY,PY".
                    if (this.rbCurMthResign.Checked && this.rbCurYearResign.Checked && this.rbPastYearResign.Checked)
                        Session["sIncludeResign"] = "CY,PY";
                    else if (this.rbCurMthResign.Checked && this.rbCurYearResign.Checked && this.rbPreviousMthResign.Checked)
                        Session["sIncludeResign"] = "CY,PM";
                    else if (this.rbCurMthResign.Checked && this.rbPastYearResign.Checked && this.rbPreviousMthResign.Checked)
                        Session["sIncludeResign"] = "CM,PY,PM";
                    else if (this.rbCurYearResign.Checked && this.rbPastYearResign.Checked && this.rbPreviousMthResign.Checked)
                        Session["sIncludeResign"] = "CY,PY,PM";

                    // With all four ticked, the triple pass sets "CY,PY" and this line replaces it
                    // with "CY,PY,PM".
                    if (this.rbCurMthResign.Checked && this.rbCurYearResign.Checked && this.rbPastYearResign.Checked && this.rbPreviousMthResign.Checked)
                        Session["sIncludeResign"] = "CY,PY,PM";

                    // The import runs before the delete by filter. Both use the first selectItem
                    // and the "IN" argument on the same open connection. ReportId was parsed
                    // before the label was cleared, so clearing it did not change this item.
                    bool blOK = adpReportWriter.ImportToRptDtlTable(ref DbConn, false, selectItem, "IN");

                    bool blDelete = adpReportWriter.DeleteReportDetailByFilter(ref DbConn, false, selectItem, "IN");

                    // save filter setting     
                    selectItem = new ReportWriterProfileItem();   
                    // A new item is used for saving, so fields set on the first one, such as
                    // UserId and ReportId, are not carried into SaveFilterSetting.
                    selectItem.sCountryCode = this.sCountryCode;    
                    // Group-by and sort-by choices are saved as list positions, not values.
                    // Restoring them therefore depends on the lists holding the same items in the
                    // same order.
                    selectItem.GroupbyOne = this.ddlGroupby1.SelectedIndex;
                    selectItem.GroupbyTwo = this.ddlGroupby2.SelectedIndex;
                    selectItem.GroupbyThree = this.ddlGroupby3.SelectedIndex;
                    selectItem.GroupbyFour = this.ddlGroupby4.SelectedIndex;
                    selectItem.SortbyOne = this.ddlSortby1.SelectedIndex;
                    selectItem.SortbyTwo = this.ddlSortby2.SelectedIndex;
                    selectItem.SortbyThree = this.ddlSortby3.SelectedIndex;
                    selectItem.SortbyFour = this.ddlSortby4.SelectedIndex;
                    selectItem.OrderbySeq = this.ddlOrderBy.SelectedValue.ToString().Trim();
                    // Rdo is assigned only for "rdo1" to "rdo4". For a missing or other value it
                    // keeps whatever the new item was created with.
                    if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo1")
                        selectItem.Rdo = "rdo1";
                    if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo2")
                        selectItem.Rdo = "rdo2";
                    if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo3")
                        selectItem.Rdo = "rdo3";
                    if (Request.Params["rdo"] != null && Request.Params["rdo"].ToString() == "rdo4")
                        selectItem.Rdo = "rdo4";
                    // Saved under Session["sReportId"], the same key used for the field lookups
                    // above.
                    bool blDone = adpReportWriter.SaveFilterSetting(ref DbConn, false, selectItem, Session["sReportId"].ToString());

                    // All database work ends here; the grid scan and redirect below use no
                    // connection.
                    this.CloseDB();

                    // Only the last row with a filter chosen in column 7 sets the date column. An
                    // empty grid cell renders as "&nbsp;", so that is treated as no filter.
                    // sDdlFilter is set from the same row as the date column.
                    foreach (GridViewRow row in this.GridView3.Rows)
                    {
                        string sRowFilter = row.Cells[7].Text;
                        if (sRowFilter != "" && sRowFilter != string.Empty && sRowFilter != "&nbsp;")
                        {
                            sGVFilteredDateCol = row.Cells[4].Text;
                            sDdlFilter = sRowFilter;
                        }
                    }
                    // The two values go into the query string as they are. If no grid row has a
                    // filter, both keep whatever values the page members held before the loop. The
                    // one-argument Response.Redirect ends the response, so nothing after this line
                    // runs.
                    Response.Redirect("ReportWriterReport.aspx?sGVFilteredDateCol=" + sGVFilteredDateCol + "&sDdlFilter=" + sDdlFilter);
                }
            }
            
        }

        #endregion

    }
}
