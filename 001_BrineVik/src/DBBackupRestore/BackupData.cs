// DBBackupRestore: the maker's client backup library (not in the first commit), with the members
// that BrineVik's utility page calls to export one client's data: BackupData writes the rows of
// the client (CodeNo) from the database of the software and year into the export zip as XML.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace DBBackupRestore
{
    /// <summary>The softwares whose client data can be exported (their software ids).</summary>
    public enum SoftwareforBackup
    {
        BrineVik = 16,
        RenlarelInvoice = 21
    }

    /// <summary>The financial year the data functions work on.</summary>
    public class commonDataFunctions
    {
        public int Year { get; private set; }

        public void SetYear(string year)
        {
            Year = Convert.ToInt32(year);
        }
    }

    public class BackupData
    {
        private readonly commonDataFunctions data = new commonDataFunctions();

        public int ExportSoftwareId { get; set; }
        public string AddComment { get; set; }
        public bool AddCreationDate { get; set; }

        public BackupData(string year)
        {
            data.SetYear(year);
        }

        /// <summary>Writes BackUp.xml into the zip: the rows of every table of the software's
        /// database of the year that has a CodeNo column, for the given client.</summary>
        public void CreateBackUp(SoftwareforBackup software, string codeNo, ZipOutputStream zip)
        {
            DataSet ds = new DataSet("BackUp");
            string cs = new EvraNia.Function.Function().GetDatabaseString((int)software, data.Year);
            using (SqlConnection cn = new SqlConnection(cs))
            {
                cn.Open();
                List<string> tables = new List<string>();
                using (SqlCommand cmd = new SqlCommand("SELECT TABLE_SCHEMA + '.' + TABLE_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE COLUMN_NAME = 'CodeNo' AND TABLE_NAME IN (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE')", cn))
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        tables.Add(r.GetString(0));
                foreach (string t in tables)
                {
                    string[] p = t.Split('.');
                    using (SqlCommand cmd = new SqlCommand("SELECT * FROM [" + p[0] + "].[" + p[1] + "] WHERE CodeNo = @CodeNo", cn))
                    {
                        cmd.Parameters.AddWithValue("@CodeNo", codeNo);
                        DataTable dt = new DataTable(p[1]);
                        new SqlDataAdapter(cmd).Fill(dt);
                        ds.Tables.Add(dt);
                    }
                }
            }
            MemoryStream xml = new MemoryStream();
            ds.WriteXml(xml, XmlWriteMode.WriteSchema);
            ZipEntry entry = new ZipEntry("BackUp.xml");
            if (AddCreationDate)
                entry.DateTime = DateTime.Now;
            if (!string.IsNullOrEmpty(AddComment))
                entry.Comment = AddComment;
            zip.PutNextEntry(entry);
            xml.Position = 0;
            xml.CopyTo(zip);
            zip.CloseEntry();
            if (!string.IsNullOrEmpty(AddComment))
                zip.SetComment(AddComment);
        }
    }
}
