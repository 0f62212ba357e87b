using System;
using System.IO;
using GSTExtLib.Json;
using GSTExtLib.Utility;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    public class GSTExtLibTests
    {
        // Tally dates come as yyyyMMdd and go to SQL as dd-MMM-yyyy.
        [Fact]
        public void TallyToSqlDate_TakesTallyDates()
        {
            Assert.Equal("01-Apr-2017", Util.TallyToSqlDate("20170401"));
        }

        // Only two-digit months 01..12 have a short name.
        [Fact]
        public void GetMonthShortName_RejectsOneDigitMonths()
        {
            Assert.Equal("Apr", Util.GetMonthShortName("04"));
            Assert.Throws<Exception>(() => Util.GetMonthShortName("4"));
        }

        // Tally ledgers name states in either spelling; an unknown name has no code.
        [Fact]
        public void GetGstStateCodeByStateName_BothSpellings()
        {
            Util u = new Util();
            Assert.Equal("37", u.GetGstStateCodeByStateName(" andhrapradesh "));
            Assert.Equal("37", u.GetGstStateCodeByStateName("Andhra Pradesh"));
            Assert.Equal("", u.GetGstStateCodeByStateName("Atlantis"));
        }

        // A Tally export is a password zip; it is valid when every entry reads, and extracts flat.
        [Fact]
        public void TallyZip_ValidatesAndExtractsFlat()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tallyzip");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            string zip = Path.Combine(dir, "export.zip");
            using (ZipOutputStream zs = new ZipOutputStream(File.Create(zip)))
            {
                zs.Password = Util.ZIP_PASSWORD;
                zs.PutNextEntry(new ZipEntry("DayBook/DayBook.xml"));
                byte[] b = System.Text.Encoding.UTF8.GetBytes("<ENVELOPE/>");
                zs.Write(b, 0, b.Length);
            }
            File.WriteAllBytes(Path.Combine(dir, "empty.zip"), new byte[0]);

            Assert.True(Util.IsvalidZipfile(zip));
            Assert.False(Util.IsvalidZipfile(Path.Combine(dir, "empty.zip")));
            Util.ExtractZip(zip, Path.Combine(dir, "out"));
            Assert.Equal("<ENVELOPE/>", File.ReadAllText(Path.Combine(dir, "out", "DayBook.xml")));
        }

        // A zip written to a stream that cannot seek back (sizes follow each entry's data) is valid.
        [Fact]
        public void TallyZip_StreamedZipIsValid()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tallyzip2");
            Directory.CreateDirectory(dir);
            string zip = Path.Combine(dir, "streamed.zip");
            ForwardOnlyStream ms = new ForwardOnlyStream();
            using (ZipOutputStream zs = new ZipOutputStream(ms))
            {
                zs.IsStreamOwner = false;
                zs.Password = Util.ZIP_PASSWORD;
                zs.PutNextEntry(new ZipEntry("DayBook.xml"));
                byte[] b = System.Text.Encoding.UTF8.GetBytes("<ENVELOPE/>");
                zs.Write(b, 0, b.Length);
            }
            File.WriteAllBytes(zip, ms.ToArray());

            Assert.True(Util.IsvalidZipfile(zip));
        }

        private class ForwardOnlyStream : MemoryStream
        {
            public override bool CanSeek { get { return false; } }
        }

        // The JSON classes read a GSTR-1 return file by its own keys.
        [Fact]
        public void Gstr1Json_ReadsReturnFileKeys()
        {
            string json = "{\"gstin\":\"33AAAAA0000A1Z5\",\"fp\":\"042024\",\"b2b\":[{\"ctin\":\"33BBBBB0000B1Z5\",\"inv\":[{\"inum\":\"S1\",\"val\":118,\"pos\":\"33\",\"itms\":[{\"num\":1,\"itm_det\":{\"txval\":100,\"rt\":18,\"camt\":9,\"samt\":9}}]}]}],\"doc_issue\":{}}";

            gstr1jsonc r = JsonConvert.DeserializeObject<gstr1jsonc>(json);

            Inv inv = r.b2b[0].inv[0];
            Assert.Equal("042024", r.fp);
            Assert.Equal("S1", inv.inum);
            Assert.Equal(9, inv.itms[0].itm_det.samt);
            Assert.NotNull(r.doc_issue);
        }

        // A reduced applicable rate is given as a fraction, as in "diff_percent":0.65.
        [Fact]
        public void Gstr1Json_ReadsFractionalDiffPercent()
        {
            string json = "{\"b2b\":[{\"ctin\":\"33BBBBB0000B1Z5\",\"inv\":[{\"inum\":\"S1\",\"val\":118,\"diff_percent\":0.65}]}],\"cdnra\":[{\"ctin\":\"33BBBBB0000B1Z5\",\"nt\":[{\"nt_num\":\"C1\",\"diff_percent\":0.65}]}]}";

            gstr1jsonc r = JsonConvert.DeserializeObject<gstr1jsonc>(json);

            Assert.Equal(0.65, r.b2b[0].inv[0].diff_percent);
            Assert.Equal(0.65, r.cdnra[0].nt[0].diff_percent);
        }
    }
}
