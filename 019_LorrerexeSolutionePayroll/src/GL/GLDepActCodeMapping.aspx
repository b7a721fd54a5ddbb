<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLDepActCodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLDepActCodeMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLDepActCodeMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="Div1" runat="server"></div>
        <asp:Label ID="Label2" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
        <div id="divCompany" runat="server"></div>
        <asp:Label ID="lblDesc" runat="server" />
        ddlCompany <asp:DropDownList ID="ddlCompany" runat="server" DataTextField="CompanyName" DataValueField="CompanyCode" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
        <div id="Div3" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblErrorMessageCodeSetup" runat="server" />
        <asp:Label ID="lblMessageCodeSetup" runat="server" />
        <div id="divDepActCodeMapping" runat="server"></div>
        <asp:GridView ID="gvDepActCodeMapping" runat="server" />
        <asp:HiddenField ID="hfValue" runat="server" />
        <asp:Button ID="btnAddNew" runat="server" Text="btnAddNew" OnClick="btnAddNew_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <ajaxToolkit:ModalPopupExtender ID="mpePopup" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Button ID="btnPopupOk" runat="server" Text="btnPopupOk" />
        <asp:Button ID="btnPopupCancel" runat="server" Text="btnPopupCancel" />
        <asp:Button ID="btnFakeTargetControl" runat="server" Text="btnFakeTargetControl" />
        <ajaxToolkit:ModalPopupExtender ID="mpeActCode" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlActCodePopup" />
        <asp:Panel ID="pnlActCodePopup" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlSortyBy_actcode <asp:DropDownList ID="ddlSortyBy_actcode" runat="server" OnSelectedIndexChanged="ddlSortyBy_actcode_SelectedIndexChanged" AutoPostBack="true" />
        <div id="Div2" runat="server"></div>
        <asp:Label ID="Label5" runat="server" />
        ddlSearchBy_actcode <asp:DropDownList ID="ddlSearchBy_actcode" runat="server" />
        txtSearch_actcode <asp:TextBox ID="txtSearch_actcode" runat="server" OnTextChanged="txtSearch_actcode_TextChanged" AutoPostBack="true" />
        <div id="divCostCenterSetup" runat="server"></div>
        <asp:GridView ID="gvActCode" runat="server" OnDataBound="gvActCode_DataBound" OnSelectedIndexChanged="gvActCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblFoundRecord_actcode" runat="server" />
        <asp:Label ID="lblPageSize_actcode" runat="server" />
        ddlPageSize_actcode <asp:DropDownList ID="ddlPageSize_actcode" runat="server" OnSelectedIndexChanged="ddlPageSize_actcode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnFirst_actcode" runat="server" Text="btnFirst_actcode" />
        <asp:Button ID="btnPrevious_actcode" runat="server" Text="btnPrevious_actcode" />
        ddlPages_actcode <asp:DropDownList ID="ddlPages_actcode" runat="server" OnSelectedIndexChanged="ddlPages_actcode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount_actcode" runat="server" />
        <asp:Button ID="btnNext_actcode" runat="server" Text="btnNext_actcode" />
        <asp:Button ID="btnLast_actcode" runat="server" Text="btnLast_actcode" />
        <asp:Button ID="btnCancelActCode" runat="server" Text="btnCancelActCode" />
        <asp:Button ID="btnFakeCancelActCode" runat="server" Text="btnFakeCancelActCode" />
        <asp:Button ID="btnFakeTargetActCode" runat="server" Text="btnFakeTargetActCode" />
    </form>
</body>
</html>
