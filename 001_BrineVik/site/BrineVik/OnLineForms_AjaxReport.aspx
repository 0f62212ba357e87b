<%@ Page Language="C#" Inherits="BrineVik_OnLineForms_AjaxReport" %>
<!DOCTYPE html>
<html>
<head><title>OnLineForms_AjaxReport</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
