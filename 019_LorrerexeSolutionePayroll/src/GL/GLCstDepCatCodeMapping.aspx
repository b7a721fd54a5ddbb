<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLCstDepCatCodeMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLCstDepCatCodeMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLCstDepCatCodeMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="Div1" runat="server"></div>
        <asp:Label ID="Label2" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server" />
        txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
        <div id="divCompany" runat="server"></div>
        <div id="Div3" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblErrorMessageCodeSetup" runat="server" />
        <asp:Label ID="lblMessageCodeSetup" runat="server" />
        <div id="divCstDepCatMapping" runat="server"></div>
        <asp:GridView ID="gvCstDepCatMapping" runat="server" />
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
        <ajaxToolkit:ModalPopupExtender ID="mpeDepCode" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlDepCodePopup" />
        <asp:Panel ID="pnlDepCodePopup" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        ddlSortyBy_depcode <asp:DropDownList ID="ddlSortyBy_depcode" runat="server" OnSelectedIndexChanged="ddlSortyBy_depcode_SelectedIndexChanged" AutoPostBack="true" />
        <div id="Div2" runat="server"></div>
        <asp:Label ID="Label5" runat="server" />
        ddlSearchBy_depcode <asp:DropDownList ID="ddlSearchBy_depcode" runat="server" />
        txtSearch_depcode <asp:TextBox ID="txtSearch_depcode" runat="server" OnTextChanged="txtSearch_depcode_TextChanged" AutoPostBack="true" />
        <div id="divCostCenterSetup" runat="server"></div>
        <asp:GridView ID="gvDepCode" runat="server" OnDataBound="gvDepCode_DataBound" OnSelectedIndexChanged="gvDepCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblFoundRecord_depcode" runat="server" />
        <asp:Label ID="lblPageSize_depcode" runat="server" />
        ddlPageSize_depcode <asp:DropDownList ID="ddlPageSize_depcode" runat="server" OnSelectedIndexChanged="ddlPageSize_depcode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnFirst_depcode" runat="server" Text="btnFirst_depcode" />
        <asp:Button ID="btnPrevious_depcode" runat="server" Text="btnPrevious_depcode" />
        ddlPages_depcode <asp:DropDownList ID="ddlPages_depcode" runat="server" OnSelectedIndexChanged="ddlPages_depcode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount_depcode" runat="server" />
        <asp:Button ID="btnNext_depcode" runat="server" Text="btnNext_depcode" />
        <asp:Button ID="btnLast_depcode" runat="server" Text="btnLast_depcode" />
        <asp:Button ID="btnCancelDepCode" runat="server" Text="btnCancelDepCode" />
        <asp:Button ID="btnFakeCancelDepCode" runat="server" Text="btnFakeCancelDepCode" />
        <asp:Button ID="btnFakeTargetDepCode" runat="server" Text="btnFakeTargetDepCode" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCatCode" runat="server" TargetControlID="btnFakeTargetDepCode" PopupControlID="pnlCatCodePopup" />
        <asp:Panel ID="pnlCatCodePopup" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        ddlSortyBy_catcode <asp:DropDownList ID="ddlSortyBy_catcode" runat="server" OnSelectedIndexChanged="ddlSortyBy_catcode_SelectedIndexChanged" AutoPostBack="true" />
        <div id="Div4" runat="server"></div>
        <asp:Label ID="Label9" runat="server" />
        ddlSearchBy_catcode <asp:DropDownList ID="ddlSearchBy_catcode" runat="server" />
        txtSearch_catcode <asp:TextBox ID="txtSearch_catcode" runat="server" OnTextChanged="txtSearch_catcode_TextChanged" AutoPostBack="true" />
        <div id="div5" runat="server"></div>
        <asp:GridView ID="gvCatCode" runat="server" OnDataBound="gvCatCode_DataBound" OnSelectedIndexChanged="gvCatCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblFoundRecord_catcode" runat="server" />
        <asp:Label ID="lblPageSize_catcode" runat="server" />
        ddlPageSize_catcode <asp:DropDownList ID="ddlPageSize_catcode" runat="server" OnSelectedIndexChanged="ddlPageSize_catcode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnFirst_catcode" runat="server" Text="btnFirst_catcode" />
        <asp:Button ID="btnPrevious_catcode" runat="server" Text="btnPrevious_catcode" />
        ddlPages_catcode <asp:DropDownList ID="ddlPages_catcode" runat="server" OnSelectedIndexChanged="ddlPages_catcode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount_catcode" runat="server" />
        <asp:Button ID="btnNext_catcode" runat="server" Text="btnNext_catcode" />
        <asp:Button ID="btnLast_catcode" runat="server" Text="btnLast_catcode" />
        <asp:Button ID="btnCancelCatCode" runat="server" Text="btnCancelCatCode" />
        <asp:Button ID="btnFakeCancelCatCode" runat="server" Text="btnFakeCancelCatCode" />
        <asp:Button ID="btnFakeTargetCatCode" runat="server" Text="btnFakeTargetCatCode" />
    </form>
</body>
</html>
