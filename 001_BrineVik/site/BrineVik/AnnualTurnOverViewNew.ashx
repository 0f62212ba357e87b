<%@ WebHandler Language="C#" Class="AnnualTurnOverViewNew" %>
