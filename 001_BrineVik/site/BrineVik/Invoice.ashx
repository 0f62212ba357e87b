<%@ WebHandler Language="C#" Class="Invoice" %>
