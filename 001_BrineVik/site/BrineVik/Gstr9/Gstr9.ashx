<%@ WebHandler Language="C#" Class="BrineVik_Gstr9_Gstr9" %>
