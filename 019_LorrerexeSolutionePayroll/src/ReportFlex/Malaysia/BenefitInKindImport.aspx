<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BenefitInKindImport.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.BenefitInKindImport" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BenefitInKindImport</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        ddlImportType <asp:DropDownList ID="ddlImportType" runat="server" />
        uploadTemplate <asp:FileUpload ID="uploadTemplate" runat="server" />
        <asp:Button ID="btnImport" runat="server" Text="btnImport" OnClick="btnImport_Click" />
        <input type="hidden" id="hdnAccessRight" runat="server" />
        <input type="hidden" id="hdnYear" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
    </form>
</body>
</html>
