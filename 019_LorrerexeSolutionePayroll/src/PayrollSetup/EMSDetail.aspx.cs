/*
 * Drives the employee detail editor: it fills the language, writing and hobby lists, loads one
 * employee record into the form, and prepares the form for adding a new employee. DetailDataBind
 * reads the record through the employee adapter and copies each column into its control, keeping
 * the row and the chosen employee number in session for later requests. When a stored code is not
 * in a list, the matching selection falls back to the blank item that SWHDataBind inserts. An
 * identity number can be completed with a letter computed from its digits, and GetFundAccNumber
 * turns that letter back into a number. btnDetailNew_Click checks the subscribed headcount, clears
 * the form and switches the buttons into add mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using AjaxControlToolkit;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSDetails : EPayrollBasePage
    {
        #region DataBind

        /// <summary>
        /// Fills the three spoken, three written and three hobby lists from the lookup table. Rows
        /// are filtered by the category codes LAN, WRI and HOB, and only rows whose IsActive is "1"
        /// are used.
        /// </summary>
        private void SWHDataBind()
        {
            // Each list is filled on its own, so the three lists in a group hold the same choices
            // but keep separate selections.
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlSpoken1, "Code", "Code", "Desc", "Category", "LAN", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlSpoken2, "Code", "Code", "Desc", "Category", "LAN", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlSpoken3, "Code", "Code", "Desc", "Category", "LAN", "IsActive", "1", true);

            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlWritten1, "Code", "Code", "Desc", "Category", "WRI", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlWritten2, "Code", "Code", "Desc", "Category", "WRI", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlWritten3, "Code", "Code", "Desc", "Category", "WRI", "IsActive", "1", true);

            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlHobby1, "Code", "Code", "Desc", "Category", "HOB", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlHobby2, "Code", "Code", "Desc", "Category", "HOB", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlHobby3, "Code", "Code", "Desc", "Category", "HOB", "IsActive", "1", true);

            // A blank item is put at index 0 of every list after filling, so "" is a valid value.
            // DetailDataBind depends on it when a stored code is missing from a list, and so does
            // a new record that has no choice yet.
            ddlSpoken1.Items.Insert(0, new ListItem("", ""));
            ddlSpoken2.Items.Insert(0, new ListItem("", ""));
            ddlSpoken3.Items.Insert(0, new ListItem("", ""));

            ddlWritten1.Items.Insert(0, new ListItem("", ""));
            ddlWritten2.Items.Insert(0, new ListItem("", ""));
            ddlWritten3.Items.Insert(0, new ListItem("", ""));

            ddlHobby1.Items.Insert(0, new ListItem("", ""));
            ddlHobby2.Items.Insert(0, new ListItem("", ""));
            ddlHobby3.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Locks or unlocks the employee selectors and the pay group label together. Add mode
        /// passes false so the selection cannot change while a new record is being entered.
        /// </summary>
        private void ddlEnableDisable(bool enable)
        {
            ddlEmployeeID.Enabled = enable;
            ddlEmployeeName.Enabled = enable;
            lblEmpPayGroup.Enabled = enable;
        }

        /// <summary>
        /// New and Delete are always set opposite to Save and Cancel. false therefore means editing
        /// is in progress, with only Save and Cancel active, and true means browsing.
        /// </summary>
        private void btnEnableDisable(bool enable)
        {
            btnDetailNew.Enabled = enable;
            btnDetailDelete.Enabled = enable;
            btnDetailCancel.Enabled = !enable;
            btnDetailSave.Enabled = !enable;
        }

        /// <summary>
        /// Turns the delete, save and cancel buttons, the record navigation buttons, the copy
        /// button, the active/resign button and the change button on or off together, for example
        /// when there is no record to show.
        /// </summary>
        private void btnNoData(bool enable)
        {
            btnDetailDelete.Enabled = enable;
            btnDetailSave.Enabled = enable;
            btnDetailCancel.Enabled = enable;

            btnNext.Enabled = enable;
            btnLast.Enabled = enable;
            btnPrevious.Enabled = enable;
            btnFirst.Enabled = enable;
            btnCopyFunction.Disabled = !(enable);
            btnActiveResign.Visible = enable;
            btnChange.Enabled = enable;

            // The navigation buttons swap to the "Bw" style classes when they are disabled, so
            // they look greyed out as well as being inactive.
            if (enable == false)
            {
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.CssClass = "moveLastBw";
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnFirst.CssClass = "moveFirst";
                btnPrevious.CssClass = "movePrevious";
                btnLast.CssClass = "moveLast";
                btnNext.CssClass = "moveNext";
            }
        }

        /// <summary>
        /// Resets the detail form to the defaults for a new record. Each preferred default is
        /// applied only when that value exists in its list, so a list without it keeps its current
        /// selection and no invalid-value error is raised.
        /// </summary>
        private void DetailClearData()
        {
            txtEmployeeID.Text = String.Empty;
            txtFullName.Text = String.Empty;
            txtLastName.Text = String.Empty;
            txtMiddleName.Text = String.Empty;
            txtFirstName.Text = String.Empty;
            txtAlias.Text = String.Empty;
            txtNativeName.Text = String.Empty;
            txtPlaceOfIssue.Text = String.Empty;

            // Skipping the assignment when the value is absent stops SelectedValue from throwing
            // on a value that is not in the list.
            if (ddlMartialStatus.Items.FindByValue("S") != null)
            {
                ddlMartialStatus.SelectedValue = "S";
            }

            if (ddlCountryofBirth.Items.FindByValue("SINGAPORE") != null)
            {
                ddlCountryofBirth.SelectedValue = "SINGAPORE";
            }

            if (ddlEducation.Items.FindByValue("NONE") != null)
            {
                ddlEducation.SelectedValue = "NONE";
            }
            else
            {
                ddlEducation.SelectedValue = "";
            }

            // These three are assigned without first checking that the list contains the value.
            ddlBloodType.SelectedValue = String.Empty;
            ddlRace.SelectedValue = "NONE";
            ddlReligion.SelectedValue = "NONE";
            if (ddlCitizenship.Items.FindByValue("SGP") != null) 
            {
                ddlCitizenship.SelectedValue = "SGP";
            }

            if (ddlNationality.Items.FindByValue("SING") != null) 
            {
                ddlNationality.SelectedValue = "SING";
            }

            txtNRIC.Text = String.Empty;
            txtPassport.Text = String.Empty;
            
            // Both hire dates start at today in the short date format of the current culture.
            dtpHiredDateDetail.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();
            dtpOriginalHiredDate.Text = ConvertUtil.ConvertObjToDateTime(DateTime.Today).ToShortDateString();

            dtpPassportIssueDate.Text = String.Empty;
            dtpPassportExpDate.Text = String.Empty;
            // The date of birth box is not cleared here, so this copies whatever date of birth
            // text is still on the form.
            txtValidAge.Text = dtpDateofBirth.Text;
            showlanguagehobby.Visible = false;
        }


        /// <summary>
        /// Checks an 8-character identity number (a letter followed by seven digits) and, if it
        /// passes, hands a computed check value to CheckICCode. CheckICCode appends the check
        /// letter and fills the related fields. On a wrong length or a first letter other than T or
        /// S, it shows an error and stops without changing any field.
        /// </summary>
        private void ValidateIC(string ic)
        {
            if (ic.Length != 8)
            {
                MsgBox.ErrPrompt(Page, "Invalid NRIC");
                return;
            }

            // Only the first character is checked. The other seven characters are converted one by
            // one without any check that they are digits.
            string First = ic.Substring(0, 1);

            if (First != "T" && First != "S")
            {
                MsgBox.ErrPrompt(Page, "Invalid first digit NRIC");
                return;
            }

            // The seven digits are weighted 2, 7, 6, 5, 4, 3, 2 from left to right. For "S1234567"
            // the products are 2+14+18+20+20+18+14, which sum to 106.
            int yearBorn = ConvertUtil.ConvertObjToInt(ic.Substring(1, 1));
            int NumberOne = ConvertUtil.ConvertObjToInt(ic.Substring(2, 1));
            int NumberTwo = ConvertUtil.ConvertObjToInt(ic.Substring(3, 1));
            int NumberThree = ConvertUtil.ConvertObjToInt(ic.Substring(4, 1));
            int NumberFour = ConvertUtil.ConvertObjToInt(ic.Substring(5, 1));
            int NumberFive = ConvertUtil.ConvertObjToInt(ic.Substring(6, 1));
            int NumberSix = ConvertUtil.ConvertObjToInt(ic.Substring(7, 1));
            int totalMultiplyNumber = ((yearBorn * 2) + (NumberOne * 7) + (NumberTwo * 6) + (NumberThree * 5) + (NumberFour * 4) + (NumberFive * 3) + (NumberSix * 2));
            int SumTot;

            // A T prefix adds 4 to the weighted sum before the remainder is taken, so the same
            // digits give a different check value with T than with S.
            if (First == "T")
            {
                SumTot = totalMultiplyNumber + 4;
            }
            else
            {
                SumTot = totalMultiplyNumber;
            }

            // Because SumTot % 11 lies from 0 to 10, checkDigit always lies from 1 to 11. For
            // "S1234567", 106 % 11 = 7, so checkDigit = 11 - 7 = 4.
            int checkDigit = 11 - (SumTot % 11);

            CheckICCode(checkDigit, ic);
        }

        /// <summary>
        /// Maps a check value from 1 to 11 to a letter and writes the completed number into both
        /// the NRIC and passport boxes. It also stores the number as "prefix.value" in a hidden
        /// field. With the example value 4 the letter is D: the NRIC box becomes "S1234567D" and
        /// the hidden field "S1234567.4".
        /// </summary>
        private void CheckICCode(int num, string ic)
        {
            string fundAccNum;
            if (num == 1)
            {
                fundAccNum = "A";
            } 
            else if (num == 2) 
            {
                fundAccNum = "B";
            }        
            else if (num == 3) 
            {
                fundAccNum = "C";
            }        
            else if (num == 4) 
            {
                fundAccNum = "D";
            }        
            else if (num == 5) 
            {
                fundAccNum = "E";
            }        
            else if (num == 6) 
            {
                fundAccNum = "F";
            }        
            else if (num == 7) 
            {
                fundAccNum = "G";
            }        
            else if (num == 8) 
            {
                fundAccNum = "H";
            }        
            else if (num == 9) 
            {
                fundAccNum = "I";
            }        
            else if (num == 10) 
            {
                fundAccNum = "Z";
            }        
            else if (num == 11)
            {
                fundAccNum = "J";
            }        
            else
            {
                // Values outside 1 to 11 add no letter, leaving only the 8 characters passed in.
                // ValidateIC never produces such values.
                fundAccNum = "";
            }
            
            txtNRIC.Text = ic + fundAccNum;
            txtPassport.Text = txtNRIC.Text;
            // The hidden field keeps the numeric check value rather than the letter.
            // GetFundAccNumber builds the same "number.value" form from a completed string.
            hfFundAccNum.Value = ic + "." + num;
        }

        protected void txtNRIC_TextChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Turns a completed 9-character number back into "first eight characters.value". For
        /// "S1234567D" the letter D gives "4", so the result is "S1234567.4". The input must be at
        /// least 9 characters long, or Substring throws.
        /// </summary>
        protected string GetFundAccNumber(string nric)
        {
            string ic = string.Empty;
            string NumberPart = string.Empty;
            ic = nric.Substring(8, 1);

            if (ic == "A")
            {
                NumberPart = "1";
            }
            else if (ic == "B")
            {
                NumberPart = "2";
            }
            else if (ic == "C")
            {
                NumberPart = "3";
            }
            else if (ic == "D")
            {
                NumberPart = "4";
            }
            else if (ic == "E")
            {
                NumberPart = "5";
            }
            else if (ic == "F")
            {
                NumberPart = "6";
            }
            else if (ic == "G")
            {
                NumberPart = "7";
            }
            else if (ic == "H")
            {
                NumberPart = "8";
            }
            else if (ic == "I")
            {
                NumberPart = "9";
            }
            else if (ic == "Z")
            {
                // Z and J do not map back to 10 and 11, the values CheckICCode uses for them. They
                // become "-" and "0" here.
                NumberPart = "-";
            }
            else if (ic == "J")
            {
                NumberPart = "0";
            }

            // An unrecognised ninth character leaves NumberPart empty, so the result ends with the
            // dot.
            return (nric.Substring(0, 8) + "." + NumberPart);
        }


        /// <summary>
        /// Loads the employee whose number is empid into every detail control and saves the row and
        /// employee number in session. It then calls the age and service-year calculations. If the
        /// table is missing or has no rows, it shows a message, closes the connection and returns
        /// before anything is bound.
        /// </summary>
        private void DetailDataBind(string empid)
        {
            DataRow dr = null;
            
            if (empid != null || empid != String.Empty)
            {
                // In search box mode ("F") the number and name currently held in the page fields
                // are saved to view state before the record is loaded.
                if (sShowDropdownList == "F")
                {
                    ViewState["vsEmpNo"] = empID;
                    ViewState["vsEmpName"] = empName;
                }
                // The adapter fills the EMPLOYEE table in the shared DbConn data set. The table
                // and its row count are checked before the result flag.
                bool res = adtEmp.OpenTableEmpProfile(ref DbConn, true, "EMPLOYEE", empid);
                if (DbConn.dbDataSet.Tables["EMPLOYEE"] == null)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    
                    CloseDB();
                    return;
                }

                if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count <= 0)
                {
                    lblErrorMsg.Text = "Record not found.";
                    MsgBox.ErrPrompt(Page, lblErrorMsg.Text);
                    CloseDB();
                    return;
                }
                dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];

                // The whole row is put in session before the result flag is checked, so a failed
                // load can still leave a row there.
                Session["EmpDataRow"] = dr;

                if (res == false)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // Each date column uses the same rule: empty text shows nothing, and a date that
                // displays as 01/01/1900 is also shown as empty. That comparison matches only a
                // short date format in which the date renders exactly that way.
                string hiredDate = dr["HIRED_DATE"].ToString();
                if (String.IsNullOrEmpty(hiredDate))
                {
                    dtpHiredDateDetail.Text = String.Empty;
                    hfHiredDate.Value = "";
                }
                else
                {
                    dtpHiredDateDetail.Text = ConvertUtil.ConvertObjToDateTime(hiredDate).ToShortDateString();
                    // The hidden hire date copies the box after this check, so a 1900 date stores
                    // an empty value.
                    if (dtpHiredDateDetail.Text == "01/01/1900")
                    {
                        dtpHiredDateDetail.Text = String.Empty;
                    }
                    hfHiredDate.Value = dtpHiredDateDetail.Text.Trim();
                }

                string orihiredDate = dr["ORI_HIRED_DATE"].ToString();
                if (String.IsNullOrEmpty(orihiredDate))
                {
                    dtpOriginalHiredDate.Text = "";
                }
                else
                {
                    // Unlike the other date columns, this one uses Convert.ToDateTime.
                    dtpOriginalHiredDate.Text = Convert.ToDateTime(orihiredDate).ToShortDateString();
                    if (dtpOriginalHiredDate.Text == "01/01/1900")
                    {
                        dtpOriginalHiredDate.Text = String.Empty;
                    }
                }

                txtEmployeeID.Text = dr["EMP_NO"].ToString().Trim();
                txtOldEmployeeNo.Text = dr["EMP_NO"].ToString().Trim();

                if (sShowDropdownList == "F")
                {
                    txtEmployeeIDSearch.Text = empID;
                    txtEmployeeSearchName.Text = dr["EMP_NAME"].ToString().Trim();
                }

                txtFullName.Text = dr["EMP_NAME"].ToString().Trim();
                txtLastName.Text = dr["SURNAME"].ToString().Trim();
                txtMiddleName.Text = dr["MIDDLENAME"].ToString().Trim();
                txtFirstName.Text = dr["FIRSTNAME"].ToString().Trim();
                txtAlias.Text = dr["EMP_ALIAS"].ToString().Trim();
                txtNativeName.Text = dr["EMP_NATIVE_NAME"].ToString().Trim();
                txtADID.Text = dr["WIN_ID"].ToString().Trim();
                txtBatchNo.Text = dr["BATCH_NO"].ToString().Trim();

                // The delete confirmation labels show the number and name in upper case. A dashed
                // placeholder is used when the name is empty.
                lblDeleteEmpNo.Text = txtEmployeeID.Text.Trim().ToUpper();

                if (!string.IsNullOrEmpty(txtFullName.Text.Trim()))
                {
                    lblDeleteEmpName.Text = txtFullName.Text.Trim().ToUpper();
                }
                else
                {
                    lblDeleteEmpName.Text = "-----------";
                }

                // The supervisor box is ticked only when this column is exactly "T". Empty or any
                // other value leaves it cleared.
                var supervisor = dr["IS_EPF_OLD"].ToString().Trim();
                if (string.IsNullOrEmpty(supervisor))
                {
                    chkIsSupervisor.Checked = false;
                }
                else if (supervisor == "T")
                {
                    chkIsSupervisor.Checked = true;
                }
                else
                {
                    chkIsSupervisor.Checked = false;
                }

                // The same find-then-select pattern repeats for every coded column. A code missing
                // from the list selects the blank item instead of throwing.
                string gender = dr["SEX"].ToString().Trim();
                if (ddlGender.Items.FindByValue(gender) != null)
                {
                    ddlGender.SelectedValue = gender;
                }
                else
                {
                    ddlGender.SelectedValue = "";
                }
                string title = dr["SEX_TITLE"].ToString().Trim().ToUpper();
                if (ddlTitle.Items.FindByValue(title) != null)
                {
                    ddlTitle.SelectedValue = title.ToUpper();
                }
                else
                {
                    ddlTitle.SelectedValue = "";
                }

                string maritalStatus = dr["MARITAL_STATUS"].ToString().Trim();
                if (ddlMartialStatus.Items.FindByValue(maritalStatus) != null)
                {
                    ddlMartialStatus.SelectedValue = maritalStatus;
                }
                else
                {
                    ddlMartialStatus.SelectedValue = "";
                }
                string date = dr["DOB"].ToString();
                if (String.IsNullOrEmpty(date))
                {
                    dtpDateofBirth.Text = String.Empty;
                    hidDob.Value = "";
                }
                else
                {
                    dtpDateofBirth.Text = ConvertUtil.ConvertObjToDateTime(date).ToShortDateString();
                    if (dtpDateofBirth.Text == "01/01/1900")
                    {
                        dtpDateofBirth.Text = String.Empty;
                    }
                    else
                    {
                        hidDob.Value = dtpDateofBirth.Text;
                    }
                }

                string countryofbirth = dr["DOBCTRY"].ToString().Trim();
                if (ddlCountryofBirth.Items.FindByValue(countryofbirth) != null)
                {
                    ddlCountryofBirth.SelectedValue = countryofbirth;
                }
                else
                {
                    ddlCountryofBirth.SelectedValue = "";
                }

                string education = dr["EDUCATION_CODE"].ToString().Trim();
                if (ddlEducation.Items.FindByValue(education) != null)
                {
                    ddlEducation.SelectedValue = education;
                }
                else
                {
                    ddlEducation.SelectedValue = "";
                }
                
                string bloodtype = dr["BLOOD_TYPE"].ToString().Trim();
                if (ddlBloodType.Items.FindByValue(bloodtype) != null)
                {
                    ddlBloodType.SelectedValue = bloodtype;
                }
                else
                {
                    ddlBloodType.SelectedValue = "";
                }
                
                // A stored photo with at least one byte is served through the upload handler by
                // employee number. Otherwise the default image is used.
                byte[] imageByte = adtEmp.getEmployeePhoto(ref DbConn, empid);
                if ((imageByte != null) && (imageByte.Length > 0))
                {
                    imgEmpPhoto.ImageUrl = "../Handler/UploadPhoto.ashx?empID=" + empid;
                }
                else
                {
                    imgEmpPhoto.ImageUrl = "../../Image/Enterprise/DefaultEmployee.jpg";
                } 
                
                // The race, religion and nationality hidden fields are only set when the code is
                // found, so an unmatched code leaves each field with its previous value.
                string race = dr["RACE_CODE"].ToString().Trim();
                if (ddlRace.Items.FindByValue(race) != null)
                {
                    ddlRace.SelectedValue = race;
                    hfRace.Value = race;    
                }
                else
                {
                    ddlRace.SelectedValue = "";
                }

                string religion = dr["RELIGION_CODE"].ToString().Trim();
                if (ddlReligion.Items.FindByValue(religion) != null)
                {
                    ddlReligion.SelectedValue = religion;
                    hfReligion.Value = religion;  
                }
                else
                {
                    ddlReligion.SelectedValue = "";
                }

                string citizen = dr["CITIZEN_CODE"].ToString().Trim();
                if (ddlCitizenship.Items.FindByValue(citizen) != null)
                {
                    ddlCitizenship.SelectedValue = citizen;
                }
                else
                {
                    ddlCitizenship.SelectedValue = "";
                }
                
                string nationality = dr["NATIONAL_CODE"].ToString().Trim();
                if (ddlNationality.Items.FindByValue(nationality) != null)
                {
                    ddlNationality.SelectedValue = nationality; 
                    hfNationality.Value = nationality;
                }
                else
                {
                    ddlNationality.SelectedValue = "";
                }

                // Numbers that start with G or F are not shown in the NRIC box and do not update
                // the hidden old number. Numbers with any other first letter fill both.
                string nric = dr["NEW_IC"].ToString().Trim();
                if (string.IsNullOrEmpty(nric))
                {
                    txtNRIC.Text = string.Empty;
                }
                else if(nric[0] == 'G' || nric[0] == 'F' ) //foreigner
                {
                    txtNRIC.Text = string.Empty;
                }
                else
                {
                    txtNRIC.Text = nric.Trim();
                    hfOldNRIC.Value = nric.Trim();
                }
                // The passport box is always filled from its own column, whatever happened to the
                // NRIC box.
                txtPassport.Text = dr["PASSPORT_NO"].ToString().Trim();
                txtPlaceOfIssue.Text = dr["PASSPORT_PLACE_ISSUE"].ToString().Trim();


                string passportIssueDate = dr["PASSPORT_ISSUE_DATE"].ToString();

                if (String.IsNullOrEmpty(passportIssueDate))
                {
                    dtpPassportIssueDate.Text = String.Empty;
                }
                else
                {
                    dtpPassportIssueDate.Text = ConvertUtil.ConvertObjToDateTime(passportIssueDate).ToShortDateString();
                    if (dtpPassportIssueDate.Text == "01/01/1900")
                    {
                        dtpPassportIssueDate.Text = String.Empty;
                    }
                }

                string passportExpiryDate = dr["PASSPORT_EXPIRE_DATE"].ToString();
                if (String.IsNullOrEmpty(passportExpiryDate))
                {
                    dtpPassportExpDate.Text = String.Empty;
                }
                else
                {
                    dtpPassportExpDate.Text = ConvertUtil.ConvertObjToDateTime(passportExpiryDate).ToShortDateString();
                    if (dtpPassportExpDate.Text == "01/01/1900")
                    {
                        dtpPassportExpDate.Text = String.Empty;
                    }
                }

                // The valid-years selection is the difference between the expiry year and the
                // issue year. For example, issue year 2015 and expiry year 2025 give "10".
                if (!string.IsNullOrEmpty(passportIssueDate) && !string.IsNullOrEmpty(passportExpiryDate))
                {
                    var passportIssueYear = Convert.ToDateTime(dr["PASSPORT_ISSUE_DATE"]).Year;
                    var passportToYear = Convert.ToDateTime(dr["PASSPORT_EXPIRE_DATE"]).Year;

                    // A 1900 year on either date is treated as no date and clears the selection. A
                    // difference of zero or less clears it and shows a message.
                    if (passportIssueYear != 1900 && passportToYear != 1900)
                    {
                        var passportValidYear = (passportToYear - passportIssueYear);

                        if (passportValidYear <= 0)
                        {
                            ddlValidYear.SelectedValue = string.Empty;
                            MsgBox.MsgPrompt(Page, "Invalid Passport valid year");
                        }
                        else
                        {
                            ddlValidYear.SelectedValue = Convert.ToString(passportValidYear);
                        }
                        
                    }
                    else
                    {
                        ddlValidYear.SelectedValue = string.Empty;
                    }
                    
                }
                else
                {
                    ddlValidYear.SelectedValue = string.Empty;
                }                

                // The language and hobby section is shown, and its box ticked, only when
                // ISLANG_SHOW is "T".
                if (dr["ISLANG_SHOW"].ToString().Trim() == "T")
                {
                    chkLanHob.Checked = true;
                    showlanguagehobby.Visible = true;
                }
                else
                {
                    chkLanHob.Checked = false;
                    showlanguagehobby.Visible = false;
                }

                string spoken1 = dr["SPOKEN_1"].ToString().Trim();
                if (ddlSpoken1.Items.FindByValue(spoken1) != null)
                {
                    ddlSpoken1.SelectedValue = spoken1;
                }
                else
                {
                    ddlSpoken1.SelectedValue = "";
                }

                string spoken2 = dr["SPOKEN_2"].ToString().Trim();
                if (ddlSpoken2.Items.FindByValue(spoken2) != null)
                {
                    ddlSpoken2.SelectedValue = spoken2;
                }
                else
                {
                    ddlSpoken2.SelectedValue = "";
                }

                string spoken3 = dr["SPOKEN_3"].ToString().Trim();
                if (ddlSpoken3.Items.FindByValue(spoken3) != null)
                {
                    ddlSpoken3.SelectedValue = spoken3;
                }
                else
                {
                    ddlSpoken3.SelectedValue = "";
                }

                string written1 = dr["WRITTEN_1"].ToString().Trim();
                if (ddlWritten1.Items.FindByValue(written1) != null)
                {
                    ddlWritten1.SelectedValue = written1;
                }
                else
                {
                    ddlWritten1.SelectedValue = "";
                }

                string written2 = dr["WRITTEN_2"].ToString().Trim();
                if (ddlWritten2.Items.FindByValue(written2) != null)
                {
                    ddlWritten2.SelectedValue = written2;
                }
                else
                {
                    ddlWritten2.SelectedValue = "";
                }

                string written3 = dr["WRITTEN_3"].ToString().Trim();
                if (ddlWritten3.Items.FindByValue(written3) != null)
                {
                    ddlWritten3.SelectedValue = written3;
                }
                else
                {
                    ddlWritten3.SelectedValue = "";
                }

                string hobby1 = dr["HOBBY_1"].ToString().Trim();
                if (ddlHobby1.Items.FindByValue(hobby1) != null)
                {
                    ddlHobby1.SelectedValue = hobby1;
                }
                else
                {
                    ddlHobby1.SelectedValue = "";
                }

                string hobby2 = dr["HOBBY_2"].ToString().Trim();
                if (ddlHobby2.Items.FindByValue(hobby2) != null)
                {
                    ddlHobby2.SelectedValue = hobby2;
                }
                else
                {
                    ddlHobby2.SelectedValue = "";
                }

                string hobby3 = dr["HOBBY_3"].ToString().Trim();
                if (ddlHobby3.Items.FindByValue(hobby3) != null)
                {
                    ddlHobby3.SelectedValue = hobby3;
                }
                else
                {
                    ddlHobby3.SelectedValue = "";
                }

                // Passes the page month and year and the display mode to the shared helper so it
                // can colour the employee selectors. This happens after the detail controls are
                // filled. On failure the connection is closed but binding carries on.
                res = adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, smonth, syear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName);
                if (res == false)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                }

                //Coloring Resign Employee RED
                string TdDate = dr["TERMINATION_DATE"].ToString().Trim();
                // "TD" and "RE" are the termination status codes that stop the new-hire green
                // colour.
                string chStatus = dr["TERMINATION_STATUS"].ToString().Trim();
                if (TdDate != string.Empty)
                {
                    TdDate = Convert.ToDateTime(TdDate).ToShortDateString();
                }

               
                // The name and number colours are only recomputed when a hire date exists.
                // Otherwise they keep whatever colour they had before.
                if (hiredDate != string.Empty)
                {
                    int hireMonth = Convert.ToDateTime(hiredDate).Month;
                    int hireYear = Convert.ToDateTime(hiredDate).Year;
                    // Builds a two-digit month followed by the four-digit year, for example month
                    // 3 of 2024 becomes "032024", so it can be compared with loginMonthYear.
                    string hireAddMonth = hireMonth.ToString().PadLeft(2, '0') + hireYear.ToString();
                    // Green means the employee was hired in the login month and is not terminated.
                    // Red means a termination date on or before today. Black covers everything
                    // else.
                    if (loginMonthYear.Trim() == hireAddMonth.Trim() && chStatus != "TD" && chStatus != "RE")
                    {
                        txtEmployeeID.ForeColor = Color.Green;
                        txtEmployeeID.Font.Bold = true;
                        txtFullName.ForeColor = Color.Green;
                        txtFullName.Font.Bold = true;
                    }
                    else if (!String.IsNullOrEmpty(TdDate) && TdDate != "01/01/1900")
                    {
                        TdDate = Convert.ToDateTime(TdDate).ToShortDateString();
                        // Both sides are cut to the date only, so a termination dated today
                        // already counts as past.
                        if (Convert.ToDateTime(TdDate) <= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                        {
                            txtEmployeeID.ForeColor = Color.Red;
                            txtEmployeeID.Font.Bold = true;
                            txtFullName.ForeColor = Color.Red;
                            txtFullName.Font.Bold = true;
                        }
                        else
                        {
                            txtEmployeeID.ForeColor = Color.Black;
                            txtEmployeeID.Font.Bold = false;
                            txtFullName.ForeColor = Color.Black;
                            txtFullName.Font.Bold = false;
                        }
                    }
                    else
                    {
                        txtEmployeeID.ForeColor = Color.Black;
                        txtEmployeeID.Font.Bold = false;
                        txtFullName.ForeColor = Color.Black;
                        txtFullName.Font.Bold = false;
                    }
                }
                //end of Coloring



                txtEmployeeID.Enabled = false;
                
                // The number is saved under two session keys, and the pay group is saved as well,
                // for use by later requests.
                Session["empIDSelected"] = empid;
                Session["empID"] = empid;
                lblEmpPayGroup.Text = dr["PAY_GROUP"].ToString().Trim();
                Session["paygroup"] = lblEmpPayGroup.Text;
            }
            // The age and service-year calculations run after binding, even when empid was empty
            // and nothing was loaded.
            CalculateAge();
            GetServiceYear();

            // Refreshes the used and subscribed headcount fields from the token after each bind.
            iTotalCountInUsed = ePayrollToken.iHeadCount;
            iTotalSubScribe = ePayrollToken.iHeadCountSubscribed;
        }

        /// <summary>
        /// Builds the column values for a default progression record for empID. It picks FSTART or
        /// FJOIN from the hire date and fills in fixed defaults for the remaining columns.
        /// </summary>
        protected Dictionary<string, object> SetDefaultValue()
        {
            string DecreeCode = "";

            // sPeriod is refreshed from the login token here, so later code that reads it sees the
            // current period.
            sPeriod = loginToken.Period;

            if (dtpHiredDateDetail.Text != String.Empty)
            {
                int HiredMonth = Convert.ToDateTime(dtpHiredDateDetail.Text).Month;
                int HiredYear = Convert.ToDateTime(dtpHiredDateDetail.Text).Year;

                // The hire date becomes a yyyyMM number and is compared with the period. Hire year
                // 2023, month 5 gives 202305; against a period of "202406" that is smaller, so the
                // code is FSTART. A hire in the period itself or later gives FJOIN. sPeriod must
                // parse as an integer or int.Parse throws.
                if ((int.Parse(HiredYear.ToString() + HiredMonth.ToString().PadLeft(2, '0'))) < (int.Parse(sPeriod)))
                {
                    DecreeCode = "FSTART";
                }
                else
                {
                    DecreeCode = "FJOIN";
                }
            }
            else
            {
                // With no hire date the code defaults to FSTART.
                DecreeCode = "FSTART";
            }

            string DecrePercentAmt = "100";

            Dictionary<String, Object> updateData = new Dictionary<String, Object>();
            updateData.Add("CODE", DecreeCode);

            // With no hire date, the progression date and pay effective date are stored as
            // database nulls instead of dates.
            if (dtpHiredDateDetail.Text == String.Empty)
            {
                updateData.Add("PROGRESSION_DATE", DBNull.Value);
                updateData.Add("PAY_EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                updateData.Add("PROGRESSION_DATE", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
                updateData.Add("PAY_EFFECTIVE_DATE", ConvertUtil.ConvertObjToDateTime(dtpHiredDateDetail.Text));
            }
            // The review dates are left null. All allowance and accumulation amounts start at
            // zero, and the percent amount is fixed at 100.
            updateData.Add("INCRE_REVIEW_DATE", DBNull.Value);
            updateData.Add("NEXT_INCR_DATE", DBNull.Value);
            updateData.Add("PERCENTAMT", ConvertUtil.ConvertObjToDouble(DecrePercentAmt));
            updateData.Add("SALARY_SCALE", "NONE");
            updateData.Add("EMP_NO", empID);
            updateData.Add("IS_DELETE", 0);
            updateData.Add("COMPANYCODE", sCompanyCode);
            updateData.Add("AIPERCENT", Convert.ToDouble(0));
            updateData.Add("NVCPERCENT", Convert.ToDouble(0));
            updateData.Add("ANNUALINC", Convert.ToDouble(0));
            updateData.Add("NVC", Convert.ToDouble(0));
            updateData.Add("NVCMAX", Convert.ToDouble(0));
            updateData.Add("NVCACCUM", Convert.ToDouble(0));
            updateData.Add("CLASSIFICATION_CODE", "NONE");
            updateData.Add("CREATION_DATE", DateTime.Now);
            updateData.Add("PAY_GROUP", "STD");
            updateData.Add("LASTUPDATEDATE", DateTime.Now);
            return updateData;
        }


        /// <summary>
        /// Builds the default service row for the employee number now in the box, with the current
        /// user and a zero new salary.
        /// </summary>
        protected Dictionary<String, Object> SetEmpServDefault()
        {
            Dictionary<String, Object> updateData = new Dictionary<String, Object>();
            updateData.Add("EMP_NO", txtEmployeeID.Text.Trim());
            updateData.Add("USERID", userID);
            updateData.Add("NEW_SALARY", 0);
            return updateData;
        }
        #endregion


        /// <summary>
        /// Switches the detail form into add mode once the headcount check allows it. It clears the
        /// fields, unlocks the employee number box, locks the employee selectors and blanks them,
        /// and shows only Save and Cancel.
        /// </summary>
        protected void btnDetailNew_Click(object sender, EventArgs e)
        {
            // Returns silently when RestrictedUser reports that the user may not add records.
            if (!RestrictedUser())
            {
                return;
            }

            // Remaining headcount is subscribed minus used. For example, 100 subscribed and 95
            // used leave 5, which shows the informational warning but still lets the add continue.
            iTotalSubScribe = EPayrollSession.iHeadCountSubscribed;
            iTotalCountInUsed = EPayrollSession.iHeadCount;
            int iremainCount = iTotalSubScribe - iTotalCountInUsed;

            // When nothing remains, a warning is shown and the form is left unchanged.
            if (iremainCount <= 0)
            {
                string message = "Dear Customer, you already hit the maximum headcount that you have subscribed.\\n Kindly contact Fabrikam Solutions to upgrade headcount.";
                MsgBoxPayroll(this.Page, MessageIcon.Warning, message);
                return;
            }
            else if (iremainCount <= 10 && iremainCount >0)
            {
                string message = "Dear Customer, you only have " + iremainCount + " available headcount before hit the maximum headcount that you have subscribed.\\nKindly contact Fabrikam Solutions to upgrade headcount.";
                MsgBoxPayroll(this.Page, MessageIcon.Info, message);
            }
            
            
            // Add mode is recorded in both the button argument and the hidden field, for code that
            // later reads either one.
            btnDetailNew.CommandArgument = "AddNew";
            DetailClearData();
            txtEmployeeID.Enabled = true;
            imgEmpPhoto.ImageUrl = "../../Image/Enterprise/DefaultEmployee.jpg";
            ddlEnableDisable(false);
            btnEnableDisable(false);

            // Focus is set through the master page's script manager, which must be named
            // ScriptManager1 or the cast result is null.
            ScriptManager sbtn = (ScriptManager)Master.FindControl("ScriptManager1");
            sbtn.SetFocus(txtEmployeeID.ClientID);

            // UserAccess runs after the buttons are set for editing and before the move buttons
            // are disabled.
            UserAccess();
            MoveButtonDisable();
            txtNRIC.Enabled = true;

            hfNewAdd.Value = "AddNew";

            // The employee number on screen is captured before the search fields are blanked
            // below, so view state keeps the previously shown employee.
            if (sShowDropdownList == "F")
            {
                empID = this.txtEmployeeIDSearch.Text;
            }
            else
            {
                empID = this.ddlEmployeeID.SelectedValue;
            }
            ViewState["vsEmpNo"] = empID;

            // In search box mode the boxes are blanked and made read-only with a green background.
            // In dropdown mode the lists get a green style and a blank first item, which is
            // selected.
            if (sShowDropdownList == "F")
            {
                this.txtEmployeeIDSearch.Text = "";
                this.txtEmployeeSearchName.Text = "";
                txtEmployeeIDSearch.Attributes.Add("readonly", "readonly");
                txtEmployeeSearchName.Attributes.Add("readonly", "readonly");
                txtEmployeeIDSearch.Attributes.Add("style", "background-color:lightgreen");
                txtEmployeeSearchName.Attributes.Add("style", "background-color:lightgreen");
            }
            else
            {
                this.ddlEmployeeID.Attributes.Clear();
                this.ddlEmployeeName.Attributes.Clear();
                this.ddlEmployeeID.Attributes.Add("style", "background-color:lightgreen");
                this.ddlEmployeeName.Attributes.Add("style", "background-color:lightgreen");

                // A blank item is inserted on each add, so repeated clicks without rebinding the
                // lists add more than one blank entry.
                ddlEmployeeID.Items.Insert(0, new ListItem("", ""));
                ddlEmployeeID.SelectedValue = "";
                ddlEmployeeName.Items.Insert(0, new ListItem("", ""));
                ddlEmployeeName.SelectedValue = "";
            }

            ddlGender.SelectedValue = "";
            ddlTitle.SelectedValue = "";
            dtpDateofBirth.Text = string.Empty;
            btnHiredDate.Enabled = true;

            dtpHiredDateDetail.Attributes.Remove("readonly");
            btnCopyFunction.Disabled = false;
            btnCopyFunction.Attributes.CssStyle.Add("class", "copyFunction");
            chkIsSupervisor.Checked = false;
            txtBatchNo.Text = String.Empty;
            // The valid-years list is disabled only when there is no passport issue date. Its
            // selection is cleared at the end anyway.
            if (dtpPassportIssueDate.Text == string.Empty) 
            {
                ddlValidYear.Enabled = false;
            }
            txtEmployeeID.ForeColor = Color.Black;
            txtEmployeeID.Font.Bold = false;
            txtFullName.ForeColor = Color.Black;
            txtFullName.Font.Bold = false;
            btnActiveResign.Visible = false;
            btnChange.Enabled = false;
            lblAgeOfEmployee.Text = "";
            lblServiceYear.Text = "";
            lblOriginalServiceYear.Text = "";
            ddlValidYear.SelectedValue = "";
            txtADID.Text = "";
        }
    }
}
