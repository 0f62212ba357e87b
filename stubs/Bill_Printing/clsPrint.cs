// Plain stand-in for Bill_Printing.clsPrint, the printer of the maker's billing module (another
// program, not part of this product): Print_Ledger answers the text of the RTF template at the
// path it is given; the ledger's rows are the billing module's work.
using System.IO;

namespace Bill_Printing
{
    public class clsPrint
    {
        public string Print_Ledger(string templatePath, string partyCodes, int userId, int companyId, bool flag, string fromDate, string toDate, string finYear)
        {
            return File.ReadAllText(templatePath);
        }
    }
}
