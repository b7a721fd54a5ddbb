<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GLOutputMapping.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.GLOutputMapping" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>GLOutputMapping</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divGLOutputMapping" runat="server"></div>
        <asp:GridView ID="gvGLOutputMapping" runat="server" />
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
        <ajaxToolkit:ModalPopupExtender ID="mpeAllowCode" runat="server" TargetControlID="btnFakeTargetControl" PopupControlID="pnlAllowCodePopup" />
        <asp:Panel ID="pnlAllowCodePopup" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <div id="Div1" runat="server"></div>
        <asp:Label ID="Label7" runat="server" />
        ddlSearchBy_AllowCode <asp:DropDownList ID="ddlSearchBy_AllowCode" runat="server" />
        txtSearch_AllowCode <asp:TextBox ID="txtSearch_AllowCode" runat="server" OnTextChanged="txtSearch_AllowCode_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnHiddenSearchAllowCode" runat="server" Text="btnHiddenSearchAllowCode" />
        <div id="divAllowCodeSetup" runat="server"></div>
        <asp:GridView ID="gvAllowCode" runat="server" OnDataBound="gvAllowCode_DataBound" OnSelectedIndexChanged="gvAllowCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblFoundRecord_allowcode" runat="server" />
        <asp:Label ID="lblPageSize_AllowCode" runat="server" />
        ddlPageSize_AllowCode <asp:DropDownList ID="ddlPageSize_AllowCode" runat="server" OnSelectedIndexChanged="ddlPageSize_AllowCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnFirst_AllowCode" runat="server" Text="btnFirst_AllowCode" />
        <asp:Button ID="btnPrevious_AllowCode" runat="server" Text="btnPrevious_AllowCode" />
        ddlPages_AllowCode <asp:DropDownList ID="ddlPages_AllowCode" runat="server" OnSelectedIndexChanged="ddlPages_AllowCode_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount_AllowCode" runat="server" />
        <asp:Button ID="btnNext_AllowCode" runat="server" Text="btnNext_AllowCode" />
        <asp:Button ID="btnLast_AllowCode" runat="server" Text="btnLast_AllowCode" />
        <asp:Button ID="btnCancelAllowCode" runat="server" Text="btnCancelAllowCode" />
        <asp:Button ID="btnFakeCancelAllowCode" runat="server" Text="btnFakeCancelAllowCode" />
        <asp:Button ID="btnFakeTargetAllowCode" runat="server" Text="btnFakeTargetAllowCode" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCode" runat="server" TargetControlID="btnFakeTargetAllowCode" PopupControlID="pnlCodePopup" />
        <asp:Panel ID="pnlCodePopup" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <div id="Div2" runat="server"></div>
        <asp:Label ID="Label4" runat="server" />
        ddlSearchBy_Code <asp:DropDownList ID="ddlSearchBy_Code" runat="server" />
        txtSearch_Code <asp:TextBox ID="txtSearch_Code" runat="server" OnTextChanged="txtSearch_Code_TextChanged" AutoPostBack="true" />
        <asp:Button ID="btnHiddenSearchCode" runat="server" Text="btnHiddenSearchCode" />
        <div id="divCodeSetup" runat="server"></div>
        <asp:GridView ID="gvCode" runat="server" OnSelectedIndexChanged="gvCode_SelectedIndexChanged" OnDataBound="gvCode_DataBound" AutoPostBack="true" />
        <asp:Label ID="lblFoundRecord_code" runat="server" />
        <asp:Label ID="lblPageSize_Code" runat="server" />
        ddlPageSize_Code <asp:DropDownList ID="ddlPageSize_Code" runat="server" OnSelectedIndexChanged="ddlPageSize_Code_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnFirst_Code" runat="server" Text="btnFirst_Code" />
        <asp:Button ID="btnPrevious_Code" runat="server" Text="btnPrevious_Code" />
        ddlPages_Code <asp:DropDownList ID="ddlPages_Code" runat="server" OnSelectedIndexChanged="ddlPages_Code_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="lblPageCount_Code" runat="server" />
        <asp:Button ID="btnNext_Code" runat="server" Text="btnNext_Code" />
        <asp:Button ID="btnLast_Code" runat="server" Text="btnLast_Code" />
        <asp:Button ID="btnCancelCode" runat="server" Text="btnCancelCode" />
        <asp:Button ID="btnFakeCancelCode" runat="server" Text="btnFakeCancelCode" />
        <asp:Button ID="btnFakeTargetCode" runat="server" Text="btnFakeTargetCode" />
    </form>
</body>
</html>
