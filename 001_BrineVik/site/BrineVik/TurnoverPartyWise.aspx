<%@ Page Language="C#" Inherits="BrineVik_TurnoverPartyWise" %>
<!DOCTYPE html>
<html>
<head><title>TurnoverPartyWise</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
