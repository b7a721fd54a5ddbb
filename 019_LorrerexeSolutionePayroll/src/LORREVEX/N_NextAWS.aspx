<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_NextAWS.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.LORREVEX.N_NextAWS" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>N_NextAWS</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClick="btnGenerate_Click" />
        <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
        <asp:Button ID="btnProcess" runat="server" Text="btnProcess" OnClick="btnProcess_Click" />
        <asp:Button ID="btnGenerateReport" runat="server" Text="btnGenerateReport" OnClick="btnGenerateReport_Click" />
        <asp:Button ID="btnLoadBonuCodeByEmpType" runat="server" Text="btnLoadBonuCodeByEmpType" OnClick="btnLoadBonuCodeByEmpType_Click" />
        ddlViewRecordFrom <asp:DropDownList ID="ddlViewRecordFrom" runat="server" OnSelectedIndexChanged="ddlViewRecordFrom_SelectedIndexChanged" AutoPostBack="true" />
        ddlDepartment <cdd:ePayrollDropDown ID="ddlDepartment" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true" />
        ddlEmploymentType <asp:DropDownList ID="ddlEmploymentType" runat="server" OnSelectedIndexChanged="ddlEmploymentType_SelectedIndexChanged" AutoPostBack="true" />
        txtAllowanceCode <asp:TextBox ID="txtAllowanceCode" runat="server" />
        <asp:CheckBox ID="chkHiredAfter" runat="server" Text="chkHiredAfter" />
        txtHiredAfter <asp:TextBox ID="txtHiredAfter" runat="server" />
        <asp:CheckBox ID="chkResignedAfter" runat="server" Text="chkResignedAfter" />
        txtResignedAfter <asp:TextBox ID="txtResignedAfter" runat="server" />
        <asp:CheckBox ID="chkUnconfirmedStaff" runat="server" Text="chkUnconfirmedStaff" />
        <div id="tdCheckWdith" runat="server"></div>
        <table><tr><td id="tdCheckPay" runat="server"></td></tr></table>
        <asp:CheckBox ID="chkPaymentAll" runat="server" Text="chkPaymentAll" />
        <asp:GridView ID="gvWageSetup" runat="server" DataKeyNames="AUTOID,EMP_NO,AWS_DATE,NEXT_AWS_DATE,CAREERID,IS_PAYMENT">
            <Columns>
            <asp:TemplateField HeaderText="PAYMENT"><ItemTemplate><asp:CheckBox ID="chkIsPayment" runat="server" /><asp:HiddenField ID="hfBonusDueAmt" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        txtBonusAmount <asp:TextBox ID="txtBonusAmount" runat="server" />
        txtTotalWage <asp:TextBox ID="txtTotalWage" runat="server" />
        txtEmploymentType <asp:TextBox ID="txtEmploymentType" runat="server" />
        txtNationality <asp:TextBox ID="txtNationality" runat="server" />
        txtWorkPayPeriod <asp:TextBox ID="txtWorkPayPeriod" runat="server" />
        txtHiredDate <asp:TextBox ID="txtHiredDate" runat="server" />
        txtBonusDue <asp:TextBox ID="txtBonusDue" runat="server" />
        txtConfirmation <asp:TextBox ID="txtConfirmation" runat="server" />
        txtOccupation <asp:TextBox ID="txtOccupation" runat="server" />
        txtEducation <asp:TextBox ID="txtEducation" runat="server" />
        txtJobGrade <asp:TextBox ID="txtJobGrade" runat="server" />
        txtDepartment <asp:TextBox ID="txtDepartment" runat="server" />
    </form>
</body>
</html>
