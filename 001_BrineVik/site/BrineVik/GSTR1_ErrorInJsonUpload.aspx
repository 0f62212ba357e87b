<%@ Page Language="C#" Inherits="BrineVik_GSTR1_ErrorInJsonUpload" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_ErrorInJsonUpload</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
