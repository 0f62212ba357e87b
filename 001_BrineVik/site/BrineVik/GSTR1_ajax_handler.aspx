<%@ Page Language="C#" Inherits="BrineVik_GSTR1_ajax_handler" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_ajax_handler</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
