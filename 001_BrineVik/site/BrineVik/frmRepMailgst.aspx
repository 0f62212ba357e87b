<%@ Page Language="C#" Inherits="BrineVik_frmRepMailgst" %>
<!DOCTYPE html>
<html>
<head><title>frmRepMailgst</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hdnfiledgstr1" runat="server" />
    <asp:HiddenField ID="hdnfiled3B" runat="server" />
    <asp:HiddenField ID="Hiddenturnoverflag" runat="server" />
    <asp:HiddenField ID="hdnFunc_id" runat="server" />
    <asp:HiddenField ID="hdnAssYear" runat="server" />
    <asp:HiddenField ID="hdnalpha" runat="server" />
    <asp:HiddenField ID="hdnformtype" runat="server" />
    <asp:HiddenField ID="hdnperiodid" runat="server" />
    <asp:HiddenField ID="hdnsort1" runat="server" />
    <asp:HiddenField ID="hdnselectRP" runat="server" />
    <asp:HiddenField ID="hdnGRPNo" runat="server" />
    <asp:HiddenField ID="Hdnmailhtm" runat="server" />
    <asp:HiddenField ID="Hdnmainscren" runat="server" />
    <asp:Label ID="LblHeading" runat="server" />
    <asp:DropDownList ID="ddltemplete" runat="server" />
    <asp:DropDownList ID="ddlmsg" runat="server" />
    <asp:TextBox ID="txtsubject" runat="server" />
    <asp:TextBox ID="txtmsg" runat="server" />
</form>
</body>
</html>
