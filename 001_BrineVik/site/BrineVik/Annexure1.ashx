<%@ WebHandler Language="C#" Class="Annexure1" %>
