<%@ Page Language="C#" Inherits="BrineVik_MRL_AjaxPage" %>
<!DOCTYPE html>
<html>
<head><title>MRL_AjaxPage</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
