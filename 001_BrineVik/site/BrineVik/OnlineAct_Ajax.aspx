<%@ Page Language="C#" Inherits="BrineVik_OnlineAct_Ajax" %>
<!DOCTYPE html>
<html>
<head><title>OnlineAct_Ajax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
