<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LeaveTakenReportTemplate.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.LeaveTakenReportTemplate" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>LeaveTakenReportTemplate</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvReportTemplate" runat="server" />
        <asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <ajaxToolkit:ModalPopupExtender ID="mpeItemTemplate" runat="server" TargetControlID="btnCancel" PopupControlID="pnlFilter" />
        <asp:Panel ID="pnlFilter" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:GridView ID="gvItemTemplate" runat="server" />
        <asp:Button ID="btnItemAdd" runat="server" Text="btnItemAdd" OnClick="btnItemAdd_Click" />
        <asp:Button ID="btnItemSave" runat="server" Text="btnItemSave" OnClick="btnItemSave_Click" />
        <asp:Button ID="btnItemCancel" runat="server" Text="btnItemCancel" OnClick="btnItemCancel_Click" />
        <asp:Button ID="fakeOk" runat="server" Text="fakeOk" />
        <asp:Label ID="lblItemMessage" runat="server" />
        hidTemplateID <input type="text" id="hidTemplateID" runat="server" />
    </form>
</body>
</html>
