<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChangePassword.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.Utility.ChangePassword" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Change Password</title>
    <link rel="stylesheet" href="/javascript/jquery-ui/themes/base/all.css" />
    <script src="/javascript/jquery/jquery.min.js"></script>
    <script src="/javascript/jquery-ui/jquery-ui.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlChangePwd" runat="server"></asp:Panel>
        <asp:Label ID="lblTitle" runat="server" />
        <asp:ValidationSummary ID="vsChangePwd" runat="server" />
        <asp:Label ID="lblIsCapOn" runat="server" />
        <asp:Label ID="lblInfo" runat="server" />
        <asp:Label ID="lblUserID" runat="server" />
        <asp:TextBox ID="txtUserID" runat="server" />
        <asp:Label ID="lblReqInfo" runat="server" />
        <asp:Label ID="lblOldPwd" runat="server" />
        <div id="silverlightControlHost1" runat="server"></div>
        <input type="hidden" id="hidOldPassword" runat="server" />
        <asp:TextBox ID="txtOldPwd" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="revtxtOldPwd" runat="server" ControlToValidate="txtOldPwd" Display="Dynamic" />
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
        <asp:Button ID="Button1" runat="server" Text="OK" CausesValidation="false" />
        <asp:Label ID="lblNewPwd" runat="server" />
        <div id="silverlightControlHost2" runat="server"></div>
        <input type="hidden" id="hidNewPassword" runat="server" />
        <asp:TextBox ID="txtNewPwd" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="rfvNewPwd" runat="server" ControlToValidate="txtNewPwd" Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revtxtNewPwd" runat="server" ControlToValidate="txtNewPwd" Display="Dynamic" />
        <asp:Label ID="lblconfirmPwd" runat="server" />
        <div id="silverlightControlHost3" runat="server"></div>
        <input type="hidden" id="hidConfirmPassword" runat="server" />
        <asp:TextBox ID="txtConfirmPwd" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="revConfirmPwd" runat="server" ControlToValidate="txtConfirmPwd" Display="Dynamic" />
        <asp:CompareValidator ID="cvChangePwd" runat="server" ControlToCompare="txtNewPwd" ControlToValidate="txtConfirmPwd" Display="Dynamic" />
        <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
        <asp:Button ID="btnSumitNormalPassword" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
        <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" CausesValidation="false" />
        <input type="hidden" id="hidRelogin" runat="server" />
        <input type="hidden" id="hidOldLogin" runat="server" />
        <input type="hidden" id="hidStyle" runat="server" />
        <asp:HiddenField ID="fakeID" runat="server" />
        <asp:HiddenField ID="fakeCancel" runat="server" />
    </form>
</body>
</html>
