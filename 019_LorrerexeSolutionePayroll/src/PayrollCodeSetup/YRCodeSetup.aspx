<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="YRCodeSetup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.PayrollCodeSetup.YRCodeSetup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>YRCodeSetup</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:ValidationSummary ID="vsDetail" runat="server" />
        <asp:Label ID="lblSuccessMsg" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lblYear" runat="server" />
        <asp:Label ID="lblCode" runat="server" />
        <asp:Label ID="lblDescription" runat="server" />
        <asp:Label ID="lblDays" runat="server" />
        <asp:GridView ID="gvYrCode" runat="server" DataKeyNames="ID,YRCODE,CODE" OnSelectedIndexChanged="gvYrCode_SelectedIndexChanged" AutoGenerateSelectButton="true">
        <Columns><asp:TemplateField><ItemTemplate><asp:Button ID="imgDelete" runat="server" Text="imgDelete" OnClick="imgDelete_Click" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnNew" runat="server" Text="btnNew" />
        <asp:Panel ID="pnlAddNewPopup" runat="server" />
        <asp:Label ID="lblempsearchTitle" runat="server" />
        <asp:Label ID="lblAddNewMsg" runat="server" />
        <asp:Label ID="lblAddNewErrMsg" runat="server" />
        txtYear <asp:TextBox ID="txtYear" runat="server" />
        txtCode <asp:TextBox ID="txtCode" runat="server" />
        txtDescription <asp:TextBox ID="txtDescription" runat="server" />
        txtValue <asp:TextBox ID="txtValue" runat="server" />
        <asp:Button ID="btnAddNewRecord" runat="server" Text="btnAddNewRecord" OnClick="btnAddNewRecord_Click" />
        <asp:Button ID="btnAddNewCancel" runat="server" Text="btnAddNewCancel" OnClick="btnAddNewCancel_Click" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:HiddenField ID="hfYear" runat="server" />
        <asp:HiddenField ID="hfCODE" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeAddNewPopup" runat="server" TargetControlID="fakeTarget" PopupControlID="pnlPopupDelete" />
        <asp:HiddenField ID="fakeOKID" runat="server" />
        <asp:HiddenField ID="fakeCancelID" runat="server" />
        <asp:Button ID="fakeTarget" runat="server" Text="fakeTarget" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="fakeTarget" PopupControlID="pnlPopupDelete" />
        <asp:Panel ID="pnlPopupDelete" runat="server" />
        <asp:Label ID="lblMsg" runat="server" />
        <asp:Label ID="lblConfirmMsg" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnPopupCancel" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
