/*
 * Registers a handler whose Load does nothing, so the response is left untouched.
 */
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GstHandler;
using GstHandler.Repository;
using EvraNia;

namespace GstHandler.Controller
{
    public class onlineactivity: CtrlComman,ICTRLHandler
    {
        #region ICTRLHandler Members
        public void Load()
        {
           
        }
        #endregion

    }
}
