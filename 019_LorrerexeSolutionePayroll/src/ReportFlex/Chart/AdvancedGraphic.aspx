<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdvancedGraphic.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.Chart.AdvancedGraphic" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>AdvancedGraphic</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnHidden" runat="server" Text="btnHidden" />
        <asp:Panel ID="PanelDetail" runat="server" />
        <asp:GridView ID="GridDetail" runat="server" OnRowCommand="GridDetail_RowCommand" OnRowDataBound="GridDetail_RowDataBound" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSaveProfile" runat="server" Text="btnSaveProfile" OnClick="btnSaveProfile_Click" />
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupProfile" runat="server" TargetControlID="btnPreview" PopupControlID="PanelProfile" />
        <asp:Panel ID="PanelProfile" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lblGroup" runat="server" />
        ddlGroup <asp:DropDownList ID="ddlGroup" runat="server" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Label ID="Label1" runat="server" />
        ddlAxisX <asp:DropDownList ID="ddlAxisX" runat="server" OnSelectedIndexChanged="ddlAxisX_SelectedIndexChanged" AutoPostBack="true" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="PanelProfileParameter" runat="server" />
        <asp:GridView ID="GridAxisX" runat="server" />
        <asp:RadioButton ID="rbCol" runat="server" Text="rbCol" />
        <asp:RadioButton ID="rbLine" runat="server" Text="rbLine" />
        <asp:RadioButton ID="rbPie" runat="server" Text="rbPie" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnClose" runat="server" Text="btnClose" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupRange" runat="server" TargetControlID="btnClose" PopupControlID="PanelRange" />
        <asp:Panel ID="PanelRange" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="GridViewRange" runat="server" />
        <asp:HiddenField ID="HFGridIndex" runat="server" />
        <asp:Button ID="btnRange" runat="server" Text="btnRange" OnClick="btnRange_Click" />
        <asp:Button ID="btnOK" runat="server" Text="btnOK" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtenderProfile" runat="server" TargetControlID="btnCancel" PopupControlID="PanelProfileEdit" />
        <asp:Panel ID="PanelProfileEdit" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Panel ID="PanelVertial" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="GridAxisXProfile" runat="server" OnDataBound="GridAxisXProfile_DataBound" />
        <asp:RadioButton ID="RadioButton1" runat="server" Text="RadioButton1" />
        <asp:RadioButton ID="RadioButton2" runat="server" Text="RadioButton2" />
        <asp:RadioButton ID="RadioButton3" runat="server" Text="RadioButton3" />
        <asp:Button ID="btnProfileOk" runat="server" Text="btnProfileOk" />
        <asp:Button ID="btnProfileCancel" runat="server" Text="btnProfileCancel" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupPreview" runat="server" TargetControlID="btnProfileCancel" PopupControlID="PanelPreview" />
        <asp:Panel ID="PanelPreview" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="lblselect" runat="server" />
        <asp:Label ID="lblX" runat="server" />
        ddlColumn <asp:DropDownList ID="ddlColumn" runat="server" />
        <asp:Label ID="lblWidth" runat="server" />
        ddlWidth <asp:DropDownList ID="ddlWidth" runat="server" />
        <asp:Label ID="lblHeight" runat="server" />
        ddlHeight <asp:DropDownList ID="ddlHeight" runat="server" />
        <asp:Button ID="btnPreviewOK" runat="server" OnClick="btnPreviewOk_Click" Text="btnPreviewOK" />
        <asp:Button ID="btnPreviewCancel" runat="server" Text="btnPreviewCancel" />
    </form>
</body>
</html>
