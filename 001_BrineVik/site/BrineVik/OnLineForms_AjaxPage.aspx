<%@ Page Language="C#" Inherits="BrineVik_OnLineForms_AjaxPage" %>
<!DOCTYPE html>
<html>
<head><title>OnLineForms_AjaxPage</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
