<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EMSMisc.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollSetup.EMSMisc"  MasterPageFile="~/PayrollSetup/EMSMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpEMS" runat="server">
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfIsShowDropdown" runat="server" />
        <asp:HiddenField ID="hfXQUERY" runat="server" />
        <asp:HiddenField ID="hfUQuery" runat="server" />
        <asp:HiddenField ID="hfStartDate" runat="server" />
        <asp:HiddenField ID="hfEndDate" runat="server" />
        <asp:HiddenField ID="hfLoginYear" runat="server" />
        <asp:Button ID="btnEmploeeLoadData" runat="server" Text="btnEmploeeLoadData" OnClick="btnEmploeeLoadData_Click" />
        <asp:HiddenField ID="hfEmpName" runat="server" />
        <asp:ValidationSummary ID="vsEmpt" runat="server" />
        <asp:Label ID="lblHeaderEmpId" runat="server" />
        ddlEmployeeID <asp:DropDownList ID="ddlEmployeeID" runat="server" OnSelectedIndexChanged="ddlEmployeeID_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /></asp:DropDownList>
        txtEmployeeIDSearch <asp:TextBox ID="txtEmployeeIDSearch" runat="server" />
        <input type="button" id="btnEmployeeSearch" runat="server" value="btnEmployeeSearch" />
        <asp:Label ID="lblHeaderName" runat="server" />
        ddlEmployeeName <asp:DropDownList ID="ddlEmployeeName" runat="server" OnSelectedIndexChanged="ddlEmployeeName_SelectedIndexChanged" AutoPostBack="true" />
        txtEmployeeSearchName <asp:TextBox ID="txtEmployeeSearchName" runat="server" />
        <asp:Label ID="lbHeaderPayGroup" runat="server" />
        <asp:Label ID="lblEmpPayGroup" runat="server" />
        <asp:Label ID="lblMisc" runat="server" />
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Label ID="lblMessageError" runat="server" />
        <asp:Panel ID="pnlVFSDF" runat="server" />
        <asp:Label ID="lblVoluntaryFund" runat="server" />
        txtVoluntaryFund <asp:TextBox ID="txtVoluntaryFund" runat="server" />
        <asp:Label ID="lblEmployer" runat="server" />
        txtEmployer <asp:TextBox ID="txtEmployer" runat="server" />
        <asp:Label ID="lblEmployee" runat="server" />
        txtEmployee <asp:TextBox ID="txtEmployee" runat="server" />
        <asp:Label ID="lblActualCpfLevy" runat="server" />
        ddlActualCPFLevy <asp:DropDownList ID="ddlActualCPFLevy" runat="server" />
        <asp:Label ID="lblExludeSDFFund" runat="server" />
        ddlExcudeSDFFundContribute <asp:DropDownList ID="ddlExcudeSDFFundContribute" runat="server" />
        <asp:Panel ID="pnlOtherClass" runat="server" />
        <asp:Label ID="lblMediSaveScheme" runat="server" />
        ddlMediSaveScheme <asp:DropDownList ID="ddlMediSaveScheme" runat="server" />
        <asp:Label ID="lblCPFIndicator" runat="server" />
        ddlCPFIndicator <asp:DropDownList ID="ddlCPFIndicator" runat="server" />
        <asp:Label ID="lblEffectiveDate" runat="server" />
        dtpEffectiveDate <asp:TextBox ID="dtpEffectiveDate" runat="server" />
        <asp:ImageButton ID="imgEffDate" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="dtpEffectiveDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="dtpEffectiveDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator2" />
        <asp:Label ID="lblUniWorker" runat="server" />
        ddlUnionWorker <asp:DropDownList ID="ddlUnionWorker" runat="server" />
        <asp:Label ID="lblUnionJoinDate" runat="server" />
        dtpUnionJoinDate <asp:TextBox ID="dtpUnionJoinDate" runat="server" />
        <asp:ImageButton ID="imgUniJoinDate" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceUnionJoinDate" runat="server" TargetControlID="dtpUnionJoinDate" />
        <asp:RegularExpressionValidator ID="revUnionJoinDate" runat="server" ControlToValidate="dtpUnionJoinDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="revUnionJoinDate" />
        <asp:Label ID="lblUnionLeftDate" runat="server" />
        dtpUnionLeftDate <asp:TextBox ID="dtpUnionLeftDate" runat="server" />
        <asp:ImageButton ID="imgUnionLeftDate" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceUnionLeftDate" runat="server" TargetControlID="dtpUnionLeftDate" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="dtpUnionLeftDate" ValidationExpression="\d{1,2}/\d{1,2}/\d{4}( .*)?" ErrorMessage="RegularExpressionValidator1" />
        <asp:Panel ID="pnlServicePoint" runat="server" />
        <asp:Label ID="lblServicePoints" runat="server" />
        txtServicePoint <input type="text" id="txtServicePoint" runat="server" />
        <asp:Label ID="lblAllowCode" runat="server" />
        ddlAllowCode <asp:DropDownList ID="ddlAllowCode" runat="server" />
        <input type="button" id="btnPopupAllowanceDeduction" runat="server" value="btnPopupAllowanceDeduction" />
        <asp:Label ID="lblCvpScheme" runat="server" />
        ddlCVPScheme <asp:DropDownList ID="ddlCVPScheme" runat="server" />
        <asp:Label ID="lblAmtPoint" runat="server" />
        txtAmtPoint <input type="text" id="txtAmtPoint" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="lblTotal" runat="server" />
        txtTotal <input type="text" id="txtTotal" runat="server" />
        <asp:Label ID="lblFirstHlafPercent" runat="server" />
        txtFirstHalfPercent <asp:TextBox ID="txtFirstHalfPercent" runat="server" />
        <asp:Panel ID="pnlCropId" runat="server" />
        <asp:Label ID="lblCropId" runat="server" />
        txtCropID <asp:TextBox ID="txtCropID" runat="server" />
        <asp:Button ID="btnEmpMisc" runat="server" Text="btnEmpMisc" OnClick="btnEmpMisc_Click" />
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
        <ajaxToolkit:ModalPopupExtender ID="mepFwl" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlCPFLevy" />
        <asp:Panel ID="pnlCPFLevy" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Button ID="Button4" runat="server" Text="Button4" />
        <asp:HiddenField ID="fakeID" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeAllowDeduct" runat="server" TargetControlID="Button4" PopupControlID="plnAllowDeduct" />
        <asp:Panel ID="plnAllowDeduct" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Button ID="Button6" runat="server" Text="Button6" />
</asp:Content>
