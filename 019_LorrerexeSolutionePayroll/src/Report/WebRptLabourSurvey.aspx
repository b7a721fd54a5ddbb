<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebRptLabourSurvey.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.WebRptLabourSurvey" %>
<%@ Register Assembly="FlexCel" Namespace="FlexCel.AspNet" TagPrefix="flx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebRptLabourSurvey</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divMain" runat="server"></div>
        <div id="div2" runat="server"></div>
        <igtab:UltraWebTab ID="UltraWebTabLSM" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        WebDateA <igsch:WebDateChooser ID="WebDateA" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        WebDateBC1 <igsch:WebDateChooser ID="WebDateBC1" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        WebDateBC2 <igsch:WebDateChooser ID="WebDateBC2" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        WebDateSickA <igsch:WebDateChooser ID="WebDateSickA" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        WebDateSickB <igsch:WebDateChooser ID="WebDateSickB" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <flx:FlexCelAspViewer ID="FlexCelAspViewer_LMS" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        ddlSortyBy <asp:DropDownList ID="ddlSortyBy" runat="server" OnSelectedIndexChanged="ddlSortyBy_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="C">Code</asp:ListItem>
            <asp:ListItem Value="D">Description</asp:ListItem>
        </asp:DropDownList>
        <div id="Div1" runat="server"></div>
        <asp:Label ID="Label2" runat="server" />
        ddlSearchBy <asp:DropDownList ID="ddlSearchBy" runat="server">
            <asp:ListItem Value="C">Code</asp:ListItem>
            <asp:ListItem Value="D">Description</asp:ListItem>
        </asp:DropDownList>
        txtSearch <asp:TextBox ID="txtSearch" runat="server" OnTextChanged="txtSearch_TextChanged" AutoPostBack="true" />
        <ajaxToolkit:TextBoxWatermarkExtender ID="wmSearch" runat="server" TargetControlID="txtSearch" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblErrorMessageCodeSetup" runat="server" />
        <asp:Label ID="lblMessageCodeSetup" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        ddlCategory <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true">
            <asp:ListItem Value="OCU">OCCUPATION</asp:ListItem>
            <asp:ListItem Value="TER">RESIGNATION CODE</asp:ListItem>
            <asp:ListItem Value="TEN">EMPLOYMENT STATUS</asp:ListItem>
            <asp:ListItem Value="TYPE">EMPLOYEE TYPE</asp:ListItem>
            <asp:ListItem Value="GR#">WEEKLY PATTERN</asp:ListItem>
        </asp:DropDownList>
        <div id="divCodeSetupDetail" runat="server"></div>
        <asp:Panel ID="pnlCodeTable" runat="server" />
        <asp:GridView ID="gvCodeTable" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="CODE" HeaderText="Code" />
                <asp:BoundField DataField="DESC" HeaderText="Description" />
                <asp:TemplateField HeaderText="Mapping">
                    <ItemTemplate><asp:DropDownList ID="linkbtnapydesc" runat="server" DataSource='<%# LoadTable() %>' DataTextField="textvalue" DataValueField="valuevalue" ToolTip='<%# Eval("ID") %>' SelectedValue='<%# Eval("APY_MSG").ToString().Trim() %>' /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblFooter" runat="server" />
        <div id="DivButton" runat="server"></div>
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_onclick" />
        <asp:Button ID="btnSaveAndViewList" runat="server" Text="btnSaveAndViewList" OnClick="btnSaveAndViewList_Click" />
        <asp:Button ID="btnCancelall" runat="server" Text="btnCancelall" />
        <asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExport_Click" />
        lblerrormessage <asp:TextBox ID="lblerrormessage" runat="server" />
        <div id="DivButtonRpt" runat="server"></div>
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_onclick" />
        <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_onclick" />
        <div id="divPreview" runat="server"></div>
    </form>
</body>
</html>
