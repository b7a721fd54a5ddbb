<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="QuerySelection.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.QuerySelection" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>QuerySelection</title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidObjId" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:UpdatePanel ID="upReportSelection" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:GridView ID="gvQueryCodes" runat="server" AutoGenerateColumns="false" OnSelectedIndexChanged="gvQueryCodes_SelectedIndexChanged" OnRowDataBound="gvQueryCodes_RowDataBound">
            <Columns>
                <asp:BoundField DataField="REPORTNAME" />
                <asp:BoundField DataField="REPORTDESCR" />
                <asp:BoundField DataField="REPORTID" />
                <asp:CommandField ShowSelectButton="true" />
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblSummaryCodeText" runat="server" />
        txtSummary <asp:TextBox ID="txtSummary" runat="server" />
    </form>
</body>
</html>
