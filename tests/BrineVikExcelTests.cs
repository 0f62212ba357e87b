using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class BrineVikExcelTests
    {
        // Tally export: the master file that goes with every voucher export holds the
        // "Round Off" ledger under Duties & Taxes for the company named in the request.
        [Fact]
        public void TallyMasterXmlHoldsRoundOffLedgerForCompany()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tally_" + Guid.NewGuid().ToString("N"));
            TallyExport export = new TallyExport("C001", 2024);
            MethodInfo make = typeof(TallyExport).GetMethod("makemasterxml", BindingFlags.Instance | BindingFlags.NonPublic);

            string path = (string)make.Invoke(export, new object[] { dir, "C001", "Acme Traders" });

            XDocument xml = XDocument.Parse(File.ReadAllText(path));
            Assert.Equal("Acme Traders", xml.Descendants("SVCURRENTCOMPANY").Single().Value);
            XElement ledger = xml.Descendants("LEDGER").Single();
            Assert.Equal("Round Off", (string)ledger.Attribute("NAME"));
            Assert.Equal("Duties & Taxes", ledger.Element("PARENT").Value);
        }
    }
}
