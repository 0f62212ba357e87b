/*
 * Import extends Import_comman, adding only an empty constructor.
 */
using System.Web.UI;
using System.Data.SqlClient;

namespace GSTRJson.GSTR1Import
{
    public partial class Import : Import_comman
    {
        /// <summary>
        /// Implicitly calls the parameterless Import_comman constructor.
        /// </summary>
        public Import()
        {
        }
    }
}
