<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="New_WebRptLabourSurvey.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.New_WebRptLabourSurvey" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>New_WebRptLabourSurvey</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        ddlreportFormat <asp:DropDownList ID="ddlreportFormat" runat="server" OnSelectedIndexChanged="ddlreportFormat_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="1">Format 1</asp:ListItem>
            <asp:ListItem Value="2">Format 2</asp:ListItem>
        </asp:DropDownList>
        <div id="General" runat="server">
            WebDateA <asp:TextBox ID="WebDateA" runat="server" />
            WebDateBC1 <asp:TextBox ID="WebDateBC1" runat="server" />
            WebDateBC2 <asp:TextBox ID="WebDateBC2" runat="server" />
            WebDateSickA <asp:TextBox ID="WebDateSickA" runat="server" />
            WebDateSickB <asp:TextBox ID="WebDateSickB" runat="server" />
        </div>
        <div id="General2" runat="server">
            WebDateA_New <asp:TextBox ID="WebDateA_New" runat="server" />
            WebDateB_New <asp:TextBox ID="WebDateB_New" runat="server" />
            WebDateRange_From <asp:TextBox ID="WebDateRange_From" runat="server" />
            WebDateRange_To <asp:TextBox ID="WebDateRange_To" runat="server" />
        </div>
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" DataTextField="Desc" DataValueField="Code" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        ddlSortBy <asp:DropDownList ID="ddlSortBy" runat="server" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="-1"></asp:ListItem>
            <asp:ListItem Value="C">Code</asp:ListItem>
            <asp:ListItem Value="D">Description</asp:ListItem>
        </asp:DropDownList>
        <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="CODE" HeaderText="Code" />
                <asp:BoundField DataField="DESC" HeaderText="Description" />
                <asp:TemplateField HeaderText="Mapping">
                    <ItemTemplate><asp:DropDownList ID="linkbtnapydesc" runat="server" DataSource='<%# LoadTable() %>' DataTextField="textvalue" DataValueField="valuevalue" ToolTip='<%# Eval("ID") %>' SelectedValue='<%# Eval("APY_MSG").ToString().Trim() %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Type">
                    <ItemTemplate><asp:DropDownList ID="linkbtnapydesc2" runat="server" DataSource='<%# LoadTable() %>' DataTextField="textvalue" DataValueField="valuevalue" ToolTip='<%# Eval("ID") %>' SelectedValue='<%# Eval("APYMSG").ToString().Trim() %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Mapping">
                    <ItemTemplate><asp:TextBox ID="txtapydesc" runat="server" ToolTip='<%# Eval("ID") %>' Text='<%# Eval("TXT_APYMSG") %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Redundancy">
                    <ItemTemplate><asp:CheckBox ID="chkRedundancy" runat="server" /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
        <asp:Button ID="btnCodeExport" runat="server" Text="btnCodeExport" OnClick="btnCodeExport_Click" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExport_Click" />
        <asp:Button ID="btnDownloadFileBackend" runat="server" Text="btnDownloadFileBackend" OnClick="btnDownloadFileBackend_Click" />
        lblerrormessage <asp:Label ID="lblerrormessage" runat="server" />
        <asp:HiddenField ID="TokenValue" runat="server" />
    </form>
</body>
</html>
