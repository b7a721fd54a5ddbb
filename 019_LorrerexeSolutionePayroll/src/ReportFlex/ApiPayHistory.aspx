<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ApiPayHistory.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.ReportFlex.ApiPayHistory" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ApiPayHistory</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:UpdatePanel ID="pnlUpdate" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblPeriod" runat="server" />
        ddlPeriod <asp:DropDownList ID="ddlPeriod" runat="server" OnSelectedIndexChanged="ddlPeriod_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnGenerate" runat="server" Text="btnGenerate" OnClientClick="__doPostBack('pbProcessStatus', ''); return false;" />
        <asp:Button ID="btnCallApi" runat="server" Text="btnCallApi" OnClick="btnCallApi_Click" />
        <asp:GridView ID="gvApiData" runat="server" DataKeyNames="ID" />
        <asp:GridView ID="gvApiLog" runat="server" />
        <asp:GridView ID="gvDetails" runat="server" />
        <asp:Label ID="lblMessageError" runat="server" />
        <asp:Label ID="lblSuccessMessage" runat="server" />
        <asp:Button ID="btnHiddenLoadReport" runat="server" Text="btnHiddenLoadReport" OnClick="btnHiddenLoadReport_Click" />
        <asp:HiddenField ID="hfPopup" runat="server" />
        <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="hfPopup" PopupControlID="pnlProgress" />
        <asp:Panel ID="pnlProgress" runat="server" />
        <asp:Label ID="lblProgressBar" runat="server" />
        <eo:ProgressBar ID="pbProcessStatus" runat="server" OnRunTask="pbProcessStatus_RunTask" />
        txtStatus <asp:TextBox ID="txtStatus" runat="server" />
    </form>
</body>
</html>
