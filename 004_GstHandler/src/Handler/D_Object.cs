using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Handler
{
    /// <summary>How a step finds its element on the portal page.</summary>
    public enum D_en_searchBy
    {
        None,
        Xpath,
        SingleCSS
    }

    /// <summary>What a step does with its element.</summary>
    public enum D_en_Act
    {
        Click,
        Exists,
        GetText,
        AngularWaitHide,
        Log,
        Back
    }

    /// <summary>
    /// A script of steps that the browser helper plays on the GST portal (menu to open, then
    /// each step in turn); it is sent to the browser as JSON.
    /// </summary>
    public class D_Object
    {
        public bool Logout;
        public bool CloseWindow;
        public string msg;
        public string Menu1;
        public string Menu2;
        public string Menu3;
        public List<D_Bind> bind = new List<D_Bind>();

        /// <summary>A step on the element found by searchBy/path; Name labels what it reads or waits for.</summary>
        public void Add(D_en_searchBy searchBy, string path, D_en_Act act, string Name = null)
        {
            bind.Add(new D_Bind { searchBy = searchBy, path = path, act = act, Name = Name });
        }

        /// <summary>A step needing no element (Log, Back).</summary>
        public void Add(string path, D_en_Act act)
        {
            bind.Add(new D_Bind { searchBy = D_en_searchBy.None, path = path, act = act });
        }

        /// <summary>On the last step: the label of the step to jump to when it fails.</summary>
        public void LastBindAttrC(string value) { bind[bind.Count - 1].C = value; }

        /// <summary>On the last step: how many steps to skip when it fails.</summary>
        public void LastBindAttrI(string value) { bind[bind.Count - 1].I = value; }

        /// <summary>On the last step: the address the collected values are posted to.</summary>
        public void LastBindAttrURL(string value) { bind[bind.Count - 1].URL = value; }
    }

    public class D_Bind
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public D_en_searchBy searchBy;
        public string path;
        [JsonConverter(typeof(StringEnumConverter))]
        public D_en_Act act;
        public string Name;
        public string C;
        public string I;
        public string URL;
    }
}
