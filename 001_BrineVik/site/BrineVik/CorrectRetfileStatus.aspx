<%@ Page Language="C#" Inherits="BrineVik_CorrectRetfileStatus" %>
<!DOCTYPE html>
<html>
<head><title>CorrectRetfileStatus</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
