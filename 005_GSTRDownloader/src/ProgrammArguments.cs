/*
 * Shared static array that Form1_Load scans for /year: and /weburl: options.
 */
using System.Windows.Forms;

namespace GSTRDownloader
{
    public static class ProgrammArguments
    {
        public static string[] Args;
    }
}
