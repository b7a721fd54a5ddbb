<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="New_Template.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ExportImport.New_Template" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>New_Template</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="hidCallerID" runat="server" />
        <input type="hidden" id="hidLastTab" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:HiddenField ID="hfNewTemplateName" runat="server" />
        <asp:HiddenField ID="hfNewTCName" runat="server" />
        <asp:HiddenField ID="hfNewTCValue" runat="server" />
        <asp:HiddenField ID="hfNewOrExistingTempl" runat="server" />
        <asp:HiddenField ID="hfExistingTemplId" runat="server" />
        <asp:HiddenField ID="hfLatestTHID" runat="server" />
        <asp:HiddenField ID="hfLatestTHName" runat="server" />
        <asp:HiddenField ID="hfDeletedRowIdTemplate" runat="server" />
        <asp:HiddenField ID="hfDontShowAgainTemplate" runat="server" />
        <asp:HiddenField ID="hfTempSelectedIdx" runat="server" />
        <asp:Button ID="btnNew" runat="server" Text="btnNew" OnClick="btnNew_Click" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
        <asp:Button ID="btnCacel" runat="server" Text="btnCacel" OnClick="btnCacel_Click" />
        <asp:Button ID="btnGenerateColumn" runat="server" Text="btnGenerateColumn" OnClick="btnGenerateColumn_Click" />
        <asp:Button ID="btnAddNewRow" runat="server" Text="btnAddNewRow" OnClick="btnAddNewRow_Click" />
        <asp:Button ID="btnRowDelete" runat="server" Text="btnRowDelete" OnClick="btnRowDelete_Click" />
        <asp:Button ID="btnLoadGridviewDetail" runat="server" Text="btnLoadGridviewDetail" OnClick="btnLoadGridviewDetail_Click" />
        <asp:Button ID="btnPopupSchedular1" runat="server" Text="btnPopupSchedular1" />
        txtSchedulerName <asp:TextBox ID="txtSchedulerName" runat="server" />
        ddlSchedulerName <asp:DropDownList ID="ddlSchedulerName" runat="server" DataTextField="PHName" DataValueField="PHID" OnSelectedIndexChanged="ddlSchedulerName_SelectedIndexChanged" AutoPostBack="true" />
        txtFileName <asp:TextBox ID="txtFileName" runat="server" />
        ddlPLogic <asp:DropDownList ID="ddlPLogic" runat="server" DataTextField="PLNAME" DataValueField="PLID" />
        <asp:CheckBox ID="chkRun" runat="server" Text="chkRun" />
        <asp:CheckBox ID="chkAutoMated" runat="server" Text="chkAutoMated" />
        <asp:Button ID="btnAddNewTempl" runat="server" Text="btnAddNewTempl" OnClick="btnAddNewTempl_Click" />
        <asp:HiddenField ID="hfNewChecking" runat="server" />
        <asp:GridView ID="gvPdetail" runat="server" OnRowDeleting="gvPdetail_RowDeleting" OnRowCommand="gvPdetail_RowCommand" />
        <table><tr id="MainTemplateDetailRow" runat="server"><td></td></tr></table>
        ddlTDTableName <asp:DropDownList ID="ddlTDTableName" runat="server" DataTextField="import_name" DataValueField="table_name" OnSelectedIndexChanged="ddlTDTableName_SelectedIndexChanged" AutoPostBack="true" />
        <asp:GridView ID="gvColumns" runat="server" OnRowDataBound="gvColumns_RowDataBound" />
        <asp:GridView ID="gvTDetail" runat="server" />
        <asp:GridView ID="gvColumnPopup" runat="server" OnRowDataBound="gvColumnPopup_RowDataBound" />
        <asp:HiddenField ID="hfTCID" runat="server" />
        <asp:HiddenField ID="hfPHID" runat="server" />
        <asp:HiddenField ID="hfPDID" runat="server" />
        <asp:HiddenField ID="hfPLID" runat="server" />
        <asp:HiddenField ID="hfColumnName" runat="server" />
        <asp:HiddenField ID="hfDataType" runat="server" />
        <asp:HiddenField ID="hfDataLength" runat="server" />
        <input type="hidden" id="hfDeleteRowID" runat="server" />
        <input type="hidden" id="hfDontShowAgain" runat="server" />
        ddlMapping <asp:DropDownList ID="ddlMapping" runat="server" />
        <asp:UpdatePanel ID="updatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <table><tr id="trTName" runat="server"><td></td></tr></table>
        ddlTemplateAndConditionName <asp:DropDownList ID="ddlTemplateAndConditionName" runat="server" DataTextField="THName" DataValueField="THID" OnSelectedIndexChanged="ddlTemplateAndConditionName_SelectedIndexChanged" AutoPostBack="true" />
        <table><tr id="trNewTName" runat="server"><td></td></tr></table>
        txtNewTemplateName <asp:TextBox ID="txtNewTemplateName" runat="server" />
        txtNewTCName <asp:TextBox ID="txtNewTCName" runat="server" />
        txtNewTCValue <asp:TextBox ID="txtNewTCValue" runat="server" />
        txtFormulaPoppup <asp:TextBox ID="txtFormulaPoppup" runat="server" />
    </form>
</body>
</html>
