<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DataItems.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.DataItems" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>DataItems</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        ddlCompanySelect <asp:DropDownList ID="ddlCompanySelect" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" />
        ckbFullMonth <asp:CheckBox ID="ckbFullMonth" runat="server" OnCheckedChanged="ckbFullMonth_CheckedChanged" AutoPostBack="true" />
        ckbCycle1 <asp:CheckBoxList ID="ckbCycle1" runat="server">
            <asp:ListItem Value="M">Mid Month</asp:ListItem>
            <asp:ListItem Value="E">End Month</asp:ListItem>
            <asp:ListItem Value="S">Special</asp:ListItem>
            <asp:ListItem Value="B">Bonus</asp:ListItem>
        </asp:CheckBoxList>
        ckbCycle2 <asp:CheckBoxList ID="ckbCycle2" runat="server">
            <asp:ListItem Value="1">Week 1</asp:ListItem>
            <asp:ListItem Value="2">Week 2</asp:ListItem>
            <asp:ListItem Value="3">Week 3</asp:ListItem>
            <asp:ListItem Value="4">Week 4</asp:ListItem>
            <asp:ListItem Value="5">Week 5</asp:ListItem>
        </asp:CheckBoxList>
        cbxEncryption <asp:CheckBox ID="cbxEncryption" runat="server" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" DataTextField="Desc" DataValueField="Code" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="C">Code</asp:ListItem>
            <asp:ListItem Value="D">Description</asp:ListItem>
        </asp:DropDownList>
        <div id="divMapping" runat="server">
            ddlLorrerexMapping <asp:DropDownList ID="ddlLorrerexMapping" runat="server" DataTextField="Desc" DataValueField="Code" OnSelectedIndexChanged="ddlLorrerexMapping_SelectedIndexChanged" AutoPostBack="true" />
            <asp:Button ID="btnUpdMapCode" runat="server" Text="btnUpdMapCode" OnClick="btnUpdMapCode_Click" />
            <asp:Button ID="btnSaveMapCode" runat="server" Text="btnSaveMapCode" OnClick="btnSaveMapCode_Click" />
            <asp:Button ID="btnCancelMapCode" runat="server" Text="btnCancelMapCode" OnClick="btnCancelMapCode_Click" />
        </div>
        <div id="trCode" runat="server">
            <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false">
                <Columns>
                    <asp:BoundField DataField="CODE" HeaderText="Code" />
                    <asp:BoundField DataField="DESC" HeaderText="Description" />
                    <asp:TemplateField HeaderText="Mapping">
                        <ItemTemplate>
                            <asp:DropDownList ID="linkbtnapydesc" runat="server" DataSource='<%# LoadTable() %>' DataTextField="textvalue" DataValueField="valuevalue"
                                ToolTip='<%# Eval("ID") %>' SelectedValue='<%# Eval("MAPCODE_DATAITEM") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Mapping 2">
                        <ItemTemplate><asp:TextBox ID="txtapydesc" runat="server" Text='<%# Eval("MAPCODE_DATAITEM_2") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Mapping 3">
                        <ItemTemplate><asp:TextBox ID="txtapydesc2" runat="server" Text='<%# Eval("MAPCODE_DATAITEM_3") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Main Duty">
                        <ItemTemplate><asp:TextBox ID="txtMapCode_Extra1" runat="server" Text='<%# Eval("MAPCODE_EXTRA1") %>' /></ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
        <div id="trHR" runat="server">
            <asp:GridView ID="gvHRTable" runat="server" AutoGenerateColumns="false">
                <Columns>
                    <asp:BoundField DataField="EMP_NO" HeaderText="Employee No" />
                    <asp:BoundField DataField="EMP_NAME" HeaderText="Employee Name" />
                    <asp:TemplateField HeaderText="Primary HR">
                        <ItemTemplate>
                            <asp:DropDownList ID="linkbtnapydesc3" runat="server" DataSource='<%# LoadTableHRFunction() %>' DataTextField="textvalue" DataValueField="valuevalue"
                                ToolTip='<%# Eval("EMP_NO") %>' SelectedValue='<%# Eval("PRIMARY_HR") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Secondary HR">
                        <ItemTemplate>
                            <asp:DropDownList ID="linkbtnapydesc4" runat="server" DataSource='<%# LoadTableHRFunction() %>' DataTextField="textvalue" DataValueField="valuevalue"
                                SelectedValue='<%# Eval("SECONDARY_HR") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="HR Held">
                        <ItemTemplate>
                            <asp:DropDownList ID="linkbtnapydesc5" runat="server" DataSource='<%# LoadTableHRHeld() %>' DataTextField="textvalue" DataValueField="valuevalue"
                                SelectedValue='<%# Eval("HR_HELD") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCodeExport" runat="server" Text="btnCodeExport" OnClick="btnCodeExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_Click" />
        <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="btnExportCSV_Click" />
        <asp:Button ID="btnFTP" runat="server" Text="btnFTP" OnClick="btnExportFTP_Click" />
        <asp:HiddenField ID="TokenValue" runat="server" />
    </form>
</body>
</html>
