/*
 * Holds two public text fields and no behavior; nothing here sets them.
 */
using System.Data.SqlClient;
using GSTExtLib.Utility;

namespace GSTExtLib.GST
{
    public class Voucher
    {
        public string VOUCHERTYPENAME;
        public string PERSISTEDVIEW;

        public Voucher()
        { }
    }
}
