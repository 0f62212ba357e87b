<%@ Page Language="C#" Inherits="BrineVik_Ammedmend_ajax_handler" %>
<!DOCTYPE html>
<html>
<head><title>Ammedmend_ajax_handler</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
