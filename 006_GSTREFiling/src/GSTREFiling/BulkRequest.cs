/*
 * Keeps the integer task identifier passed to its constructor in the private field TaskId.
 */
using System.Windows.Forms;
using System.Data.SqlClient;


using System.Data.Odbc;
using System.Net.Mail;
using System.Security.Authentication;
using System.Data.OleDb;


namespace GSTREFiling
{
    public class BulkRequest
    {
        int TaskId;
        public BulkRequest(int itaskId)
        {
            TaskId = itaskId;
        }
        public void doTask()
        {

        }
         
    }
}
