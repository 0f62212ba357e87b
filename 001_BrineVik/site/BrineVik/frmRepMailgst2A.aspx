<%@ Page Language="C#" Inherits="BrineVik_frmRepMailgst2A" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>frmRepMailgst2A</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="LblHeading" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:RadioButton ID="AllRecordsRadio" runat="server" />
    <div id="spntotal" runat="server"></div>
    <asp:RadioButton ID="SelectedRecordsRadio" runat="server" />
    <div id="spntotsel" runat="server"></div>
    <asp:RadioButton ID="UnselectedRecordsRadio" runat="server" />
    <div id="spntotunsel" runat="server"></div>
    <asp:LinkButton ID="lnklastmail" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    <asp:Button ID="BtnStop" runat="server" />
    <asp:HiddenField ID="hdnFunc_id" runat="server" />
    <asp:HiddenField ID="hdnAssYear" runat="server" />
    <asp:HiddenField ID="hdnalpha" runat="server" />
    <asp:HiddenField ID="hdnformtype" runat="server" />
    <asp:HiddenField ID="Hiddenturnoverflag" runat="server" />
    <asp:HiddenField ID="hdnperiodid" runat="server" />
    <asp:HiddenField ID="hdnsort1" runat="server" />
    <asp:HiddenField ID="hdnselectRP" runat="server" />
    <asp:HiddenField ID="hdnGRPNo" runat="server" />
    <asp:HiddenField ID="Hdnmainscren" runat="server" />
    <asp:HiddenField ID="Hdnmailhtm" runat="server" />
    <asp:HiddenField ID="Hdnselid" runat="server" />
    <asp:HiddenField ID="HdnRowNumber" runat="server" />
    <asp:HiddenField ID="HdnTemp" runat="server" />
    <asp:HiddenField ID="HdnAnnex" runat="server" />
    <asp:HiddenField ID="HdnF5" runat="server" />
    <asp:HiddenField ID="HdnStrRTF" runat="server" />
    <asp:HiddenField ID="hdnCheckAX" runat="server" />
    <asp:HiddenField ID="wpath" runat="server" />
</form>
</body>
</html>
