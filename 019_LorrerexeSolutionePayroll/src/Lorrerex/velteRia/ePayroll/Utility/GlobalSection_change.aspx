<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GlobalSection_change.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.GlobalSectionCodeChange" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>GlobalSectionCodeChange</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:ValidationSummary ID="vsAlloDeduc" runat="server" />
        ddlProfileCode <asp:DropDownList ID="ddlProfileCode" runat="server" OnSelectedIndexChanged="ddlProfileCode_SelectedIndexChanged" AutoPostBack="true" />
        txtProfileName <asp:TextBox ID="txtProfileName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtProfileName" ErrorMessage="RequiredFieldValidator2" />
        <asp:Label ID="lblSuccessMsg" runat="server" />
        <asp:Label ID="lblErrMsg" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label17" runat="server" />
        ddlDepartment <asp:DropDownList ID="ddlDepartment" runat="server" OnSelectedIndexChanged="ddlDepartment_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /></asp:DropDownList>
        <asp:Button ID="btnPopupCategoryGroup" runat="server" Text="btnPopupCategoryGroup" />
        <asp:Label ID="Label1" runat="server" />
        dtpEffectiveDate <asp:TextBox ID="dtpEffectiveDate" runat="server" />
        <asp:ImageButton ID="imgEffectiveDate" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceEffectiveDate" runat="server" TargetControlID="dtpEffectiveDate" />
        <asp:RequiredFieldValidator ID="rfvEffectiveDate" runat="server" ControlToValidate="dtpEffectiveDate" ErrorMessage="rfvEffectiveDate" />
        <asp:Label ID="lblGlobalGroup" runat="server" />
        rdoGlobalGroupBy <asp:RadioButtonList ID="rdoGlobalGroupBy" runat="server" OnSelectedIndexChanged="rdoGlobalGroupBy_OnSelectedChanged" AutoPostBack="true"><asp:ListItem Value="ALL" Text="ALL" /><asp:ListItem Value="MT" Text="MT" /></asp:RadioButtonList>
        chkHDelete <input type="checkbox" id="chkHDelete" runat="server" />
        <asp:GridView ID="gvDepartmentGroup" runat="server" DataKeyNames="CODE,CATEGORY_GROUP" OnPreRender="gvDepartmentGroup_PreRender" OnRowCreated="gvDepartmentGroup_RowCreated">
        <Columns><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlSectionCode" runat="server" /><asp:DropDownList ID="ddlArea" runat="server" /><asp:Label ID="lblSectionCode" runat="server" /><asp:Label ID="lblArea" runat="server" /><input type="checkbox" id="ChkValidate" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:HiddenField ID="hfSectionCode" runat="server" />
        <asp:HiddenField ID="hfAreaCode" runat="server" />
        <asp:Panel ID="pnlCategoryGrouping" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <div id="divGlobalSectionCode" runat="server"></div>
        <asp:GridView ID="gvCategoryGroup" runat="server" DataKeyNames="CODE">
        <Columns><asp:TemplateField><ItemTemplate><asp:DropDownList ID="ddlGroupCode" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnSaveCategoryGroup" runat="server" Text="btnSaveCategoryGroup" OnClick="btnSaveCategoryGroup_Click" />
        <asp:Button ID="btnCancelCategoryGroup" runat="server" Text="btnCancelCategoryGroup" OnGroup="btnCancelCategoryGroup_Group" />
        <asp:Button ID="btnPopupClose" runat="server" Text="btnPopupClose" />
        <ajaxToolkit:ModalPopupExtender ID="mpeCategoryGroup" runat="server" TargetControlID="btnPopupClose" PopupControlID="pnlCategoryGrouping" />
        <asp:Button ID="fakeCatGp" runat="server" Text="fakeCatGp" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
    </form>
</body>
</html>
