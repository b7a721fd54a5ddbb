<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SuspenseSalaryIndex.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.TORMENEX.SuspenseSalaryIndex" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>SuspenseSalaryIndex</title>
</head>
<body>
    <form id="form2" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <div id="divMain" runat="server"></div>
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        <asp:Label ID="lalEmpNoFrom" runat="server" />
        txtEmpNoFrom <asp:TextBox ID="txtEmpNoFrom" runat="server" />
        <asp:Button ID="btnEmpNoFrom" runat="server" Text="btnEmpNoFrom" OnClick="btnEmpNoFrom_Click" />
        <asp:Label ID="lalEmpNoTo" runat="server" />
        txtEmpNoTo <asp:TextBox ID="txtEmpNoTo" runat="server" />
        <asp:Button ID="btnEmpNoTo" runat="server" Text="btnEmpNoTo" OnClick="btnEmpNoTo_Click" />
        <asp:Label ID="lblNewPage" runat="server" />
        <asp:CheckBox ID="chbPage" runat="server" Text="chbPage" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_Click" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderEmployee" runat="server" TargetControlID="btnHidden" PopupControlID="PanelEmployee" />
        <asp:Panel ID="PanelEmployee" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:GridView ID="GridEmployee" runat="server" OnSelectedIndexChanging="GridEmployee_SelectedIndexChanging" />
        txtEmployee <asp:TextBox ID="txtEmployee" runat="server" />
        <asp:Button ID="btnEmpSearch" runat="server" Text="btnEmpSearch" OnClick="btnEmpSearch_Click" />
        <asp:Button ID="btnEmpCancel" runat="server" Text="btnEmpCancel" />
    </form>
</body>
</html>
