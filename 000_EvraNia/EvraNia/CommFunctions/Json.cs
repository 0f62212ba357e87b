using Newtonsoft.Json;

namespace EvraNia.CommFunctions
{
    /// <summary>
    /// The answer a ribbon option sends back to the home page's script: a result (1 done, 0
    /// failed), and optionally an alert, parameters, a script function to run, an RTF to show, a
    /// window to open or an address to go to. The keys are those of the page's RibbonResult
    /// (_result, _alert, _param, _function, _rtf, _win_open, _redirect_url); empty ones are left
    /// out. Each request thread has its own values.
    /// </summary>
    public static class Json
    {
        [System.ThreadStatic] public static byte Result;
        [System.ThreadStatic] public static string Alert;
        [System.ThreadStatic] public static string Params;
        [System.ThreadStatic] public static string JSfun;
        [System.ThreadStatic] public static string RTF;
        [System.ThreadStatic] public static string Win_Open;
        [System.ThreadStatic] public static string Redirect_url;

        /// <summary>Clears the values of the last answer.</summary>
        public static void ClearJson()
        {
            Result = 1;
            Alert = Params = JSfun = RTF = Win_Open = Redirect_url = null;
        }

        /// <summary>The answer as a JSON object.</summary>
        public static string SetJson()
        {
            System.Collections.Generic.Dictionary<string, string> d = new System.Collections.Generic.Dictionary<string, string>();
            d.Add("_result", Result.ToString());
            Add(d, "_alert", Alert);
            Add(d, "_param", Params);
            Add(d, "_function", JSfun);
            Add(d, "_rtf", RTF);
            Add(d, "_win_open", Win_Open);
            Add(d, "_redirect_url", Redirect_url);
            return JsonConvert.SerializeObject(d);
        }

        private static void Add(System.Collections.Generic.Dictionary<string, string> d, string key, string value)
        {
            if (!string.IsNullOrEmpty(value))
                d.Add(key, value);
        }
    }
}
