<%@ Page Language="C#" Inherits="BrineVik_OnlineActivity_GstCaptchaImg" %>
<!DOCTYPE html>
<html>
<head><title>OnlineActivity_GstCaptchaImg</title></head>
<body>
<form id="form1" runat="server">
    <asp:Image ID="img_gstcaptcha" runat="server" />
    <asp:TextBox ID="txt_gstcaptcha" runat="server" />
    <asp:Button ID="btn_continue" runat="server" OnClick="btn_continue_Click" />
</form>
</body>
</html>
