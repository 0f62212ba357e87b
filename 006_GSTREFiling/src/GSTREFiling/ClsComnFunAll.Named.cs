using System.Collections.Generic;

namespace GSTREFiling
{
    public partial class ClsComnFunAll
    {
        /// <summary>
        /// Runs the procedure with parameters given by name (the web pages gather a posted JSON
        /// row this way): each name/value pair is one parameter, in the order added; a JSON value
        /// goes as the plain value it holds.
        /// </summary>
        public int ExecNonQry_Comm(string procName, int softId, int year, Dictionary<string, object> namedParams)
        {
            return ExecNonQry_Comm(procName, softId, year, NamedToArray(namedParams));
        }

        /// <summary>The procedure's tables, its parameters given by name as for ExecNonQry_Comm.</summary>
        public System.Data.DataSet FillDataset_Comm(string procName, int softId, int year, Dictionary<string, object> namedParams)
        {
            return FillDataset_Comm(procName, softId, year, NamedToArray(namedParams));
        }

        private static object[,] NamedToArray(Dictionary<string, object> namedParams)
        {
            object[,] arrParams = new object[namedParams.Count, 2];
            int i = 0;
            foreach (KeyValuePair<string, object> p in namedParams)
            {
                arrParams[i, 0] = p.Key;
                Newtonsoft.Json.Linq.JValue jv = p.Value as Newtonsoft.Json.Linq.JValue;
                arrParams[i, 1] = jv != null ? jv.Value : p.Value;
                i++;
            }
            return arrParams;
        }
    }
}
