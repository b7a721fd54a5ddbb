<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebRptEmployeeMainInfo.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Report.WebRptEmployeeMainInfo" %>
<%@ Register Src="~/UserControls/MultiSelectDropdownList.ascx" TagPrefix="uc" TagName="MultiSelectDropDownList" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>WebRptEmployeeMainInfo</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="TokenValue" runat="server" />
        <uc:MultiSelectDropDownList ID="mtsddlEmployee" runat="server" TextFieldName="Show" ValueFieldName="EMP_NO" />
        DDLGROUPBy1 <asp:DropDownList ID="DDLGROUPBy1" runat="server"><asp:ListItem Value="NA">NA</asp:ListItem><asp:ListItem Value="DEP">DEP</asp:ListItem><asp:ListItem Value="CST">CST</asp:ListItem><asp:ListItem Value="COM">COM</asp:ListItem></asp:DropDownList>
        DDLGROUPBy2 <asp:DropDownList ID="DDLGROUPBy2" runat="server"><asp:ListItem Value="EMP_NO">EMP_NO</asp:ListItem><asp:ListItem Value="EMP_NAME">EMP_NAME</asp:ListItem></asp:DropDownList>
        <asp:CheckBox ID="cbConfirm" runat="server" Text="cbConfirm" />
        <asp:CheckBox ID="cbContact" runat="server" Text="cbContact" />
        <asp:CheckBox ID="cbMainBank" runat="server" Text="cbMainBank" />
        <asp:CheckBox ID="cbSpouse" runat="server" Text="cbSpouse" />
        <asp:CheckBox ID="cbProgressionData" runat="server" Text="cbProgressionData" />
        <asp:CheckBox ID="cbWorkDays" runat="server" Text="cbWorkDays" />
        <asp:CheckBox ID="cbJobID" runat="server" Text="cbJobID" />
        <asp:CheckBox ID="cbMaskNRIC" runat="server" Text="cbMaskNRIC" />
        <asp:CheckBox ID="cbPrintGenSetting" runat="server" Text="cbPrintGenSetting" />
        <table><tr><td id="tdFreeField" runat="server"><asp:CheckBox ID="cbFreeField" runat="server" Text="cbFreeField" /></td><td id="tdMainBank" runat="server"></td></tr></table>
        <asp:Button ID="btnPreview" runat="server" Text="btnPreview" OnClick="btnPreview_onclick" />
        <asp:Button ID="btnIntelligentExportExcel" runat="server" Text="btnIntelligentExportExcel" OnClick="btnIntelligentExportExcel_onclick" />
        <asp:Button ID="btnExportExcel" runat="server" Text="btnExportExcel" OnClick="btnExportExcel_onclick" />
        <asp:Button ID="btnExportPDF" runat="server" Text="btnExportPDF" OnClick="btnExportPDF_Click" />
    </form>
</body>
</html>
