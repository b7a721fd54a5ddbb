<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BrandAllocation.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.GL.BrandAllocation" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>BrandAllocation</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="update" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnAddNewClose" runat="server" Text="btnAddNewClose" OnClick="btnAddNewClose_Click" />
        <asp:Button ID="btnLoadDropdown" runat="server" Text="btnLoadDropdown" OnClick="btnLoadDropdown_Click" />
        <asp:HiddenField ID="hidFlagShowDropdown" runat="server" />
        <asp:HiddenField ID="hfCodeAdd" runat="server" />
        <asp:HiddenField ID="hfIsDirtyCodeSetup" runat="server" />
        <asp:HiddenField ID="hfCodeType" runat="server" />
        <asp:HiddenField ID="hfNewSelectedValue" runat="server" />
        <asp:HiddenField ID="hfAddNew" runat="server" />
        <div id="css3menu1" runat="server"></div>
        <table id="tblNew" runat="server"><tr><td></td></tr></table>
        <asp:Button ID="btnAddNewRecord" runat="server" Text="btnAddNewRecord" />
        <input type="button" id="btnSave" runat="server" value="btnSave" />
        <asp:Button ID="btnAddNewCancel" runat="server" Text="btnAddNewCancel" OnClick="btnAddNewCancel_Click" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" DataTextField="PERIOD" DataValueField="PERIOD" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
        <div id="divBrandSetup" runat="server"></div>
        <asp:GridView ID="gvBrand" runat="server" DataKeyNames="ID,BRAND_CODE,PERCENT" OnRowDataBound="gvBrand_RowDataBound" OnRowDeleting="gvBrand_RowDeleting">
        <Columns><asp:TemplateField><ItemTemplate><asp:Button ID="imgSelect" runat="server" Text="imgSelect" /><asp:Button ID="imgDelete" runat="server" Text="imgDelete" CommandName="Delete" CommandArgument="delete" OnClick="imgDelete_Click" /><asp:Label ID="lblBrandCode" runat="server" Text='<%# Eval("BRAND_CODE") %>' /><asp:Label ID="lblBrandDesc" runat="server" Text='<%# Eval("DESC") %>' /><asp:TextBox ID="txtPercent" runat="server" Text='<%# Eval("PERCENT") %>' /></ItemTemplate></asp:TemplateField></Columns>
    </asp:GridView>
        <asp:HiddenField ID="hfBrandCode" runat="server" />
        <asp:HiddenField ID="hfPercent" runat="server" />
        ddlBrandCode <asp:DropDownList ID="ddlBrandCode" runat="server" DataTextField="DESC_CODE" DataValueField="CODE" />
        <input type="button" id="CodeSetupBrandCode" runat="server" value="CodeSetupBrandCode" />
        <asp:Button ID="btnAddBrandCode" runat="server" Text="btnAddBrandCode" OnClick="btnAddBrandCode_Click" />
        <asp:Button ID="btnAddCostCtrCancel" runat="server" Text="btnAddCostCtrCancel" />
        <asp:HiddenField ID="hfID" runat="server" />
        <asp:HiddenField ID="hfYear" runat="server" />
        <asp:HiddenField ID="hfCODE" runat="server" />
        <asp:HiddenField ID="isCodeSetupAdded" runat="server" />
        <asp:Button ID="btnSaveData" runat="server" Text="btnSaveData" OnClick="btnSaveData_Click" />
    </form>
</body>
</html>
