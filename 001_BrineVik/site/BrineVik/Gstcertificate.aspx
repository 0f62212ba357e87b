<%@ Page Language="C#" Inherits="BrineVik_Gstcertificate" %>
<!DOCTYPE html>
<html>
<head><title>Gstcertificate</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
