<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_AdhocQuery.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.UserControls.N_AdhocQuery" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_AdhocQuery</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="updatepanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divMain" runat="server"></div>
        <asp:Panel ID="pnlForm" runat="server" />
        <div id="divContainer" runat="server"></div>
        <div id="divHeader" runat="server"></div>
        <asp:Label ID="lblTitle" runat="server" />
        ddlSearchCriterier <asp:DropDownList ID="ddlSearchCriterier" runat="server" OnSelectedIndexChanged="ddlSearchCriterier_OnSelectedChanged" AutoPostBack="true"><asp:ListItem Value="NRIC" Text="NRIC" /><asp:ListItem Value="ENO" Text="ENO" /><asp:ListItem Value="COMPANY" Text="COMPANY" /></asp:DropDownList>
        <asp:RadioButton ID="Rdo_ActiveCode" runat="server" Text="Rdo_ActiveCode" OnCheckedChanged="Rdo_ActiveCode_CheckedChanged" AutoPostBack="true" />
        <asp:RadioButton ID="Rdo_All" runat="server" Text="Rdo_All" />
        <asp:Button ID="btnUseQuery" runat="server" Text="btnUseQuery" OnClick="btnUseQuery_Click" />
        <asp:Label ID="lblQuery" runat="server" />
        <div id="col3" runat="server"></div>
        <div id="col1" runat="server"></div>
        <div id="col2" runat="server"></div>
        <asp:CheckBox ID="chkCheckAll" runat="server" Text="chkCheckAll" />
        <asp:Label ID="lblCol1" runat="server" />
        <asp:Label ID="lblCol2" runat="server" />
        <div id="divAdhocQuery" runat="server"></div>
        <asp:GridView ID="gvMain" runat="server" OnRowCreated="gvMain_RowCreated" OnPreRender="gvMain_PreRender">
        <Columns><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelectMain" runat="server" /><asp:Label ID="lblCode" runat="server" Text='<%# Eval("No") %>' /></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:CheckBox ID="chkApplyExclusive" runat="server" Text="chkApplyExclusive" />
        <asp:Label ID="lblCompanySelected" runat="server" />
        <asp:Label ID="lblTotalCount" runat="server" />
    </form>
</body>
</html>
