<%@ Page Language="C#" Inherits="BrineVik_GstLogin" %>
<%-- kept --%>
<!DOCTYPE html>
<html>
<head><title>GST Login</title></head>
<body>
<form id="form1" runat="server">
    <div id="divmain" runat="server">
        <h3>GST portal login</h3>
        <asp:Image ID="imgCaptcha" runat="server" AlternateText="captcha" />
        <asp:TextBox ID="txtCaptcha" runat="server" />
        <input type="button" id="btncancel" runat="server" value="Cancel" />
    </div>
    <div id="diverr" runat="server" visible="false">
        <asp:Label ID="Lblerr" runat="server" />
    </div>
</form>
</body>
</html>
