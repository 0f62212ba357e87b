<%@ Page Language="C#" Inherits="BrineVik_AjaxSendmailgst" %>
<!DOCTYPE html>
<html>
<head><title>AjaxSendmailgst</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
