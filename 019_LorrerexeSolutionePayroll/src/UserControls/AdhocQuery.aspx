<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdhocQuery.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.AdhocQuery" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>AdhocQuery</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="pnlForm" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        ddlSearchCriterier <asp:DropDownList ID="ddlSearchCriterier" runat="server" OnSelectedIndexChanged="ddlSearchCriterier_OnSelectedChanged" AutoPostBack="true"><asp:ListItem Value="ENO" Text="ENO" /><asp:ListItem Value="CLS" Text="CLS" /><asp:ListItem Value="DEP" Text="DEP" /><asp:ListItem Value="CST" Text="CST" /><asp:ListItem Value="CAT" Text="CAT" /><asp:ListItem Value="DIV" Text="DIV" /><asp:ListItem Value="OCU" Text="OCU" /><asp:ListItem Value="JOB" Text="JOB" /><asp:ListItem Value="SEC" Text="SEC" /><asp:ListItem Value="LSC" Text="LSC" /><asp:ListItem Value="BEN" Text="BEN" /><asp:ListItem Value="FLV" Text="FLV" /><asp:ListItem Value="TEN" Text="TEN" /><asp:ListItem Value="SVS" Text="SVS" /><asp:ListItem Value="PAT" Text="PAT" /></asp:DropDownList>
        <asp:Label ID="lblQuery" runat="server" />
        <div id="col3" runat="server"></div>
        <div id="col1" runat="server"></div>
        <div id="col2" runat="server"></div>
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:Label ID="lblCol1" runat="server" />
        <asp:Label ID="lblCol2" runat="server" />
        <div id="divAdhocQuery" runat="server"></div>
        <asp:GridView ID="gvMain" runat="server" OnRowCreated="gvMain_RowCreated" OnPreRender="gvMain_PreRender">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /><asp:Label ID="lblCode" runat="server" /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:Button ID="btnUseQuery" runat="server" Text="btnUseQuery" OnClick="btnUseQuery_Click" />
        <asp:CheckBox ID="chkApplyExclusive" runat="server" Text="chkApplyExclusive" />
        <asp:Label ID="lblCompanySelected" runat="server" />
        <asp:Label ID="lblTotalCount" runat="server" />
        <asp:Button ID="btnFakePopup" runat="server" Text="btnFakePopup" style="display:none" />
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="btnFakePopup" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
