<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayrollNoticePeriod.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.PayrollNoticePeriod"  MasterPageFile="~/PayrollSetup/PayItemMasterPage.Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEpayroll" runat="server">
        <asp:UpdatePanel ID="upStopPaymentIndicator" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
        <asp:HiddenField ID="hfXQUERY" runat="server" />
        <asp:HiddenField ID="hfUQuery" runat="server" />
        <asp:HiddenField ID="hfStartDate" runat="server" />
        <asp:HiddenField ID="hfEndDate" runat="server" />
        <asp:HiddenField ID="hfLoginYear" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:HiddenField ID="hfEmpName" runat="server" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        <asp:Label ID="lblHeaderName" runat="server" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
        <asp:Label ID="lbHeaderPayGroup" runat="server" />
        <asp:Label ID="lblEmpPayGroup" runat="server" />
        <asp:Label ID="lblMessageNotice" runat="server" />
        <asp:Label ID="lblErrorMessage" runat="server" />
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        ddlStopPayment <asp:DropDownList ID="ddlStopPayment" runat="server"><asp:ListItem Value="E" Text="E" /></asp:DropDownList>
        dtpStopPayEffDate <asp:TextBox ID="dtpStopPayEffDate" runat="server" />
        <asp:ImageButton ID="imgStopPaymentEffDate" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CEStopPayEffDate" runat="server" TargetControlID="dtpStopPayEffDate" />
        <asp:RegularExpressionValidator ID="revStoppayeff" runat="server" ControlToValidate="dtpStopPayEffDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revStoppayeff" />
        dtpStopPayEndDate <asp:TextBox ID="dtpStopPayEndDate" runat="server" />
        <asp:ImageButton ID="imgStopPayEndDate" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CEStopPayEndDate" runat="server" TargetControlID="dtpStopPayEndDate" />
        <asp:RegularExpressionValidator ID="refStopPayEnd" runat="server" ControlToValidate="dtpStopPayEndDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="refStopPayEnd" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnLast" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <asp:Button ID="Button2" runat="server" Text="Button2" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" OnClick="btnHidden_Click" />
        <asp:HiddenField ID="hfGetEmpNo" runat="server" />
</asp:Content>
