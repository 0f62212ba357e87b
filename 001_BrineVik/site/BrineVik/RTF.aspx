<%@ Page Language="C#" Inherits="BrineVik_RTF" %>
<!DOCTYPE html>
<html>
<head><title>RTF</title></head>
<body>
<form id="frm" runat="server">
    <asp:HiddenField ID="hdnCheckAX" runat="server" />
    <asp:HiddenField ID="HdnValue" runat="server" />
    <asp:Literal ID="LtrJs" runat="server" />
</form>
</body>
</html>
