<%@ Page Language="C#" Inherits="BrineVik_OnLineForms_AjaxAllFormsGrid" %>
<!DOCTYPE html>
<html>
<head><title>OnLineForms_AjaxAllFormsGrid</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
