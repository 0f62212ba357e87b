<%@ Page Language="C#" Inherits="BrineVik_OnLineForms_test" %>
<!DOCTYPE html>
<html>
<head><title>OnLineForms_test</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
