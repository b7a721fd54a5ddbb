<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLIndex_COND.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLIndex_COND" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLIndex_COND</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblPosting" runat="server" />
        ddlOrderby1 <asp:DropDownList ID="ddlOrderby1" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        ddlOrderby2 <asp:DropDownList ID="ddlOrderby2" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        ddlOrderby3 <asp:DropDownList ID="ddlOrderby3" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="lblQuerySelect" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <asp:Button ID="btnFakeBlockUI" runat="server" Text="btnFakeBlockUI" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeBlockUI" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
