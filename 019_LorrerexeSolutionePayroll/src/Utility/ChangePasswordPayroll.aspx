<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChangePasswordPayroll.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.ChangePasswordPayroll" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>ChangePasswordPayroll</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblHeader" runat="server" />
        <asp:Label ID="lblReqInfo" runat="server" />
        <div id="divReqInfo" runat="server"></div>
        <asp:Label ID="lblMinCharReq" runat="server" />
        <div id="divUpper" runat="server"></div>
        <asp:Label ID="lblupper" runat="server" />
        <div id="divLower" runat="server"></div>
        <asp:Label ID="lblLowerCase" runat="server" />
        <div id="divNum" runat="server"></div>
        <asp:Label ID="lblNumber" runat="server" />
        <div id="divSymbol" runat="server"></div>
        <asp:Label ID="lblSymbol" runat="server" />
        <div id="divMinLetters" runat="server"></div>
        <asp:Label ID="lblMinLetters" runat="server" />
        <asp:HiddenField ID="hfMinLetters" runat="server" />
        <div id="divNormalReq" runat="server"></div>
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Label ID="lblPwd" runat="server" />
        txtPwd <asp:TextBox ID="txtPwd" runat="server" TextMode="Password" />
        <asp:Label ID="lblConfirmPwd" runat="server" />
        txtConfirmPwd <asp:TextBox ID="txtConfirmPwd" runat="server" TextMode="Password" />
        <asp:Button ID="btnChange" runat="server" Text="btnChange" OnClick="btnChange_Click" />
        <asp:Label ID="lblResultMsg" runat="server" />
        <input type="hidden" id="hidNumber" runat="server" />
        <input type="hidden" id="hidUpper" runat="server" />
        <input type="hidden" id="hidLower" runat="server" />
        <input type="hidden" id="hidSpecial" runat="server" />
        <input type="hidden" id="hidReUseCycle" runat="server" />
        <input type="hidden" id="hidPasswordLenght" runat="server" />
        <input type="hidden" id="hidIsComplex" runat="server" />
        <input type="hidden" id="hidCustomizeCompany" runat="server" />
    </form>
</body>
</html>

