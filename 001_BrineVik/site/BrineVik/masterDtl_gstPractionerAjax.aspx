<%@ Page Language="C#" Inherits="BrineVik_masterDtl_gstPractionerAjax" %>
<!DOCTYPE html>
<html>
<head><title>masterDtl_gstPractionerAjax</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
