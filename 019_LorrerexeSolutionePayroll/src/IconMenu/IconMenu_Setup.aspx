<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IconMenu_Setup.aspx.cs" Inherits="Lorrerex.eSolution.ePayroll.IconMenu.IconMenu_Setup" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>IconMenu_Setup</title>
</head>
<body>
    <form id="formElem" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="menuAll" runat="server"></div>
        <div id="menuCompanySetup" runat="server"></div>
        <div id="menuPayrollSetup" runat="server"></div>
        <div id="menuStatutorySetup" runat="server"></div>
        <div id="menuUtilitySetup" runat="server"></div>
        <div id="libatchgroup" runat="server"></div>
        <div id="licompaniessetup" runat="server"></div>
        <div id="liglobalsetup" runat="server"></div>
        <div id="liuserprofilesetup" runat="server"></div>
        <div id="liallowdeduc" runat="server"></div>
        <div id="libankmaster" runat="server"></div>
        <div id="licodesetup" runat="server"></div>
        <div id="licostcentre" runat="server"></div>
        <div id="liformulasetup" runat="server"></div>
        <div id="lipaygroupsetup" runat="server"></div>
        <div id="liworkcodesetup" runat="server"></div>
        <div id="licommunityfund" runat="server"></div>
        <div id="licpfsetup" runat="server"></div>
        <div id="liforeignlevy" runat="server"></div>
        <div id="liuglobalchange" runat="server"></div>
        <div id="liuininewyear" runat="server"></div>
        <div id="liufilebackup" runat="server"></div>
        <div id="liufilerestore" runat="server"></div>
        <div id="liuterinactivestaff" runat="server"></div>
        <div id="liuchangesectioncode" runat="server"></div>
        <div id="liuimportmodule" runat="server"></div>
        <div id="liuleavetakenrpt" runat="server"></div>
        <ajaxToolkit:ModalPopupExtender ID="mdlPopup" runat="server" TargetControlID="" PopupControlID="pnlPopup" />
        <asp:Panel ID="pnlPopup" runat="server" />
        <asp:Label ID="lblPleaseWait" runat="server" />
    </form>
</body>
</html>
