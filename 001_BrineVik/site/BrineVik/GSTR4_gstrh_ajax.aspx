<%@ Page Language="C#" Inherits="BrineVik_GSTR4_gstrh_ajax" %>
<!DOCTYPE html>
<html>
<head><title>GSTR4_gstrh_ajax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
