/*
 * Records a task from a session value of the form code#year~datetime, then removes that value so a
 * later call does not insert the same task again.
 */
using EvraNia.CommFunctions;
using System;
using System.Web;

namespace GstReporting
{
    public class GSTMivaTia
    {
        MivaTiaFun TskFun = new MivaTiaFun();
        public void InsertPartyTask()
        {
            string userId = "0";
            int GatewayId = 16;
            try
            {
                if (HttpContext.Current.Session["CodeYearTime"] != null)
                {
                    MivaTiaFun TskFun = new MivaTiaFun();
                    string[] arr = HttpContext.Current.Session["CodeYearTime"].ToString().Split('~');
                    string[] arr2 = arr[0].Split('#');
                    DateTime RecDtTm = Convert.ToDateTime(arr[1]);
                    DateTime EntryDtTm = DateTime.Now;
                    if (HttpContext.Current.Session["UserID"] != null) { userId = HttpContext.Current.Session["UserID"].ToString(); }
                    // GatewayId stays 16 when the session has none, and becomes 0 if the stored
                    // value fails to parse.
                    if (HttpContext.Current.Session["GatewayId"] != null) { int.TryParse(HttpContext.Current.Session["GatewayId"].ToString(), out GatewayId); }

                    // The year segment becomes a range, so "2023" gives "2023-2024"; a non-numeric
                    // year makes Convert.ToInt32 throw, and the catch rethrows it.
                    TskFun.InsertIntoTask(GatewayId, arr2[0], arr2[1].ToString() + "-" + Convert.ToString(Convert.ToInt32(arr2[1]) + 1), "", "", userId, "", "", "", "", "", "", RecDtTm, EntryDtTm, 1);
                    HttpContext.Current.Session.Remove("CodeYearTime");
                }
            }
            catch { throw; }
        }
    }
}
