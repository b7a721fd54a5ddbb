<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLIndex_GardenByBay.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLIndex_GardenByBay" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLIndex_GardenByBay</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        ddlGroupBy <asp:DropDownList ID="ddlGroupBy" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        ddlSortBy1 <asp:DropDownList ID="ddlSortBy1" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        txtFileName <asp:TextBox ID="txtFileName" runat="server" />
        <asp:CheckBox ID="ckbFullMonth" runat="server" Text="ckbFullMonth" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server" />
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server" />
        <asp:Button ID="btnPDF" runat="server" Text="btnPDF" OnClick="btnPDF_Click" />
        <asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" />
        ddlFromEmployee <asp:DropDownList ID="ddlFromEmployee" runat="server" />
        ddlToEmployee <asp:DropDownList ID="ddlToEmployee" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmpSearch" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlEmpSearch" />
        <asp:Panel ID="pnlEmpSearch" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Button ID="btnFakeEmpSearch" runat="server" Text="btnFakeEmpSearch" />
        <ajaxToolkit:ModalPopupExtender ID="mpeEmployee" runat="server" TargetControlID="btnFakeEmpSearch" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" />
        <div id="Div2" runat="server"></div>
        <asp:Label ID="Label4" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
        <asp:Label ID="lblFoundRecord" runat="server" />
        <asp:Label ID="lblPageSize" runat="server" />
        ddlPageSize <asp:DropDownList ID="ddlPageSize" runat="server" />
        <asp:Button ID="btnFirst" runat="server" Text="btnFirst" />
        <asp:Button ID="btnPrevious" runat="server" Text="btnPrevious" />
        ddlPages <asp:DropDownList ID="ddlPages" runat="server" />
        <asp:Label ID="lblPageCount" runat="server" />
        <asp:Button ID="btnNext" runat="server" Text="btnNext" />
        <asp:Button ID="btnLast" runat="server" Text="btnLast" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <asp:Button ID="btnFakeCancel" runat="server" Text="btnFakeCancel" />
        <asp:Button ID="btnFakeTarget" runat="server" Text="btnFakeTarget" />
        <ajaxToolkit:ModalPopupExtender ID="mpeBlockUI" runat="server" TargetControlID="btnFakeTarget" PopupControlID="pnlBlockUI" />
        <asp:Panel ID="pnlBlockUI" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
