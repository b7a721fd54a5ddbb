<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="N_ChangePeriodLORREVEX.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Query.N_ChangePeriodLORREVEX" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>N_ChangePeriodLORREVEX</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        ddlYear <asp:DropDownList ID="ddlYear" runat="server" />
        ddlMonth <asp:DropDownList ID="ddlMonth" runat="server" />
        ddlChangeCycle <asp:DropDownList ID="ddlChangeCycle" runat="server" />
        <asp:Button ID="btnChange" runat="server" Text="btnChange" OnClick="btnChange_Click" />
        <asp:Panel ID="pnlLorrevex" runat="server" />
        ddlEmployment <asp:DropDownList ID="ddlEmployment" runat="server" OnSelectedIndexChanged="ddlEmployment_SelectedIndexChanged" AutoPostBack="true" />
        ddlYearLORREVEX <asp:DropDownList ID="ddlYearLORREVEX" runat="server" />
        ddlMonthLORREVEX <asp:DropDownList ID="ddlMonthLORREVEX" runat="server" />
        ddlCyleLORREVEX <asp:DropDownList ID="ddlCyleLORREVEX" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
    </form>
</body>
</html>
