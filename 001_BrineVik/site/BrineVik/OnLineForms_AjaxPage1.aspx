<%@ Page Language="C#" Inherits="BrineVik_OnLineForms_AjaxPage1" %>
<!DOCTYPE html>
<html>
<head><title>OnLineForms_AjaxPage1</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
