<%@ Page Language="C#" Inherits="BrineVik_OnLineForms_GSTR10Ajax" %>
<!DOCTYPE html>
<html>
<head><title>OnLineForms_GSTR10Ajax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
