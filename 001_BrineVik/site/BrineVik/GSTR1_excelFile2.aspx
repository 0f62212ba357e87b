<%@ Page Language="C#" Inherits="BrineVik_GSTR1_excelFile2" %>
<!DOCTYPE html>
<html>
<head><title>GSTR1_excelFile2</title></head>
<body>
<form id="form1" runat="server">
    <input type="hidden" id="hdnCheckAX" runat="server" />
    <asp:HiddenField ID="hdnExcelData" runat="server" />
</form>
</body>
</html>
