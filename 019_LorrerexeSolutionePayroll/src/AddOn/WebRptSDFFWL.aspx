<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebRptSDFFWL.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.AddOn.WebRptSDFFWL" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebRptSDFFWL</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <asp:Button ID="btnGeneratePDF" runat="server" Text="btnGeneratePDF" OnClick="btnGenPFD_Click" />
        <asp:Button ID="btnGenerateExcel" runat="server" Text="btnGenerateExcel" OnClick="btnGenExcel_Click" />
        <asp:Panel ID="Panel2" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ddlCpfAccount <asp:DropDownList ID="ddlCpfAccount" runat="server" DataTextField="Description" DataValueField="Code" />
        <asp:Button ID="btnOpenSelection" runat="server" Text="btnOpenSelection" OnClick="btnOpenSelection_Click" />
        <asp:Label ID="lblSortBy" runat="server" />
        DDLSortBy <asp:DropDownList ID="DDLSortBy" runat="server">
            <asp:ListItem Value="EMP_NO">Employee No</asp:ListItem>
            <asp:ListItem Value="EMP_NAME">Employee Name</asp:ListItem>
            <asp:ListItem Value="EMP_PASS_AC_NO">Work Permit No</asp:ListItem>
        </asp:DropDownList>
        TextBox1 <asp:TextBox ID="TextBox1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlGroupby <asp:DropDownList ID="ddlGroupby" runat="server">
            <asp:ListItem Value="" Text="" />
        </asp:DropDownList>
        <asp:Label ID="lblPrintBy" runat="server" />
        DDLPrintBy <asp:DropDownList ID="DDLPrintBy" runat="server">
            <asp:ListItem Value="SDF_FWL">SDF and FWL</asp:ListItem>
            <asp:ListItem Value="SDF">SDF</asp:ListItem>
            <asp:ListItem Value="FWL">FWL</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="lblFormat" runat="server" />
        ddlFormat <asp:DropDownList ID="ddlFormat" runat="server">
            <asp:ListItem Value="L">Landscape</asp:ListItem>
            <asp:ListItem Value="P">Portrait</asp:ListItem>
        </asp:DropDownList>
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
