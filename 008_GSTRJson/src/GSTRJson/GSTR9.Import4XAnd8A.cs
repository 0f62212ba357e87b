/*
 * Imports data for GSTR9 into database tables. readGSTR4X parses a 4X JSON document into detail
 * rows plus one summed summary row per section. ImportGSTR9_8AXls maps a spreadsheet DataSet,
 * whose four sheets come in a fixed order, into mst_id 8 detail rows. Both methods build in-memory
 * DataTables named after their database tables and pass them to BulkInsertInDB, along with dcn
 * procedure calls: the raw JSON upload and auto-populate query in one case, the TRUNCATE_MST8A_9
 * query in the other. ExtractZipFile writes an archive's first entry to a folder, or falls back to
 * extracting every entry, and refuses entry names that IsEntryInsideFolder finds resolving outside
 * it; smaller helpers edit rows keyed by mst_id and RowSrNo, map months and state values, and wrap
 * two comparison queries.
 */
using EvraNia.CommFunctions;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Core;
using Formatting = Newtonsoft.Json.Formatting;
using NullValueHandling = Newtonsoft.Json.NullValueHandling;

namespace GSTRJson
{
    // class for FORM READ
    public partial class GSTR9 : GSTR
    {
        /// <summary>
        /// Returns a two-character state code for a place-of-supply value. The value goes through
        /// cNb, is cut to at most two characters, then goes through cNvLI with default 0, and the
        /// text is left-padded with '0', so a one-character result such as "7" comes back as "07".
        /// If any of these steps throws, the catch branch looks the value up by state name instead.
        /// </summary>
        private string getPos(DataTable TblState, string PosValues)
        {
            try
            {
                string sTemp = cNb(PosValues);

                // Only the leading two characters are kept, so a value such as "12-Text" is
                // reduced to "12" before the numeric conversion.
                if (sTemp.Length > 2)
                    sTemp = sTemp.Substring(0, 2);
                sTemp = Convert.ToString(cNvLI(sTemp, 0));
                sTemp = (sTemp == "0" ? "" : sTemp);
                return sTemp.PadLeft(2, '0');
            }
            catch
            {
                // Fallback lookup by LIKE on StateName containing the input text. Single quotes
                // are doubled so they stay inside the filter literal, and a null input is treated
                // as empty text. The first matching row's StateCode_Gst is padded to two
                // characters; no match gives an empty string.
                DataRow[] dr = TblState.Select("StateName like '%" + (PosValues ?? "").Replace("'", "''") + "%'");
                if (dr.Length > 0)
                    return dr[0]["StateCode_Gst"].ToString().PadLeft(2, '0');
                else
                    return "";
            }
        }

        /// <summary>
        /// Removes columns by position, one after another. Each removal shifts later columns left,
        /// so every index refers to the table as it stands after the previous removals: passing 1,
        /// 1 removes the original columns 1 and 2. An index past the current column count throws.
        /// </summary>
        private void removeColumns(ref DataTable Tbl, params int[] Col)
        {
            for (int i = 0; i < Col.Length; i++)
            {
                Tbl.Columns.RemoveAt(Col[i]);
            }
        }

        /// <summary>
        /// Deletes every row whose mst_id and RowSrNo both match. Select returns an array of the
        /// matching rows, so removing them inside the loop does not disturb the iteration.
        /// </summary>
        private void DeleteRowsInDetailTable(ref DataTable Tbl, int mst_id, int RowSrNo)
        {
            foreach (DataRow dr in Tbl.Select("mst_id=" + mst_id +
                                                    " and RowSrNo=" + RowSrNo))
            {
                Tbl.Rows.Remove(dr);
            }
        }

        /// <summary>
        /// Deletes by mst_id only, for several ids given as a '~'-separated list; for example "4~6"
        /// removes all rows with mst_id 4 and then all with mst_id 6. Each piece is placed into the
        /// filter as it is, so it must be a number; an empty piece makes the filter expression
        /// invalid and Select throws.
        /// </summary>
        private void DeleteRowsInDetailTable(ref DataTable Tbl, string smst_id)
        {
            string[] arrMstid = smst_id.Split('~');
            for (int j = 0; j < arrMstid.Length; j++)
            {
                foreach (DataRow dr in Tbl.Select("mst_id=" + arrMstid[j]))
                {
                    Tbl.Rows.Remove(dr);
                }
            }
        }
        // upadate in table
        private DataRow UpdateRowInTable(ref DataTable Tbl, string codeno, int mst_id, int RowSrNo, string rInfo, string pdesc,
                    string eSource, decimal txval, decimal camt, decimal samt, decimal iamt, decimal csamt
                    , string FormType, int isSourceChange)
        {


            // Finds or creates the row for mst_id and RowSrNo. When rInfo is non-empty it is part
            // of the key too; when it is empty, any rInfo matches and the first such row is taken.
            string sWhr = "mst_id=" + mst_id +
                                                " and RowSrNo=" + RowSrNo +
                                                 (rInfo != "" ? " and rInfo='" + rInfo + "'" : "");
            DataRow[] dr = Tbl.Select(sWhr);
            DataRow dr2;
            // No row yet: a new one is created with its key and the descriptive columns codeno,
            // pdesc and FormType. Those columns are written only here, so an existing row keeps
            // its own codeno, pdesc and FormType even when different values are passed.
            if (dr.Length == 0)
            {
                dr2 = Tbl.NewRow();
                dr2["codeno"] = codeno;
                dr2["mst_id"] = mst_id;
                dr2["RowSrNo"] = RowSrNo;
                dr2["rInfo"] = rInfo;
                dr2["pdesc"] = pdesc;
                dr2["FormType"] = FormType;
                Tbl.Rows.Add(dr2);
            }
            else
                dr2 = dr[0];
            // The source columns are written on both paths, for new and existing rows alike.
            dr2["isSourceChange"] = isSourceChange;
            dr2["eSource"] = eSource;
            // For FormType "9" with mst_id 9 only the source columns change. The five amount
            // columns keep what the row already had, which for a newly created row is DBNull
            // unless the table gives those columns a default.
            if (FormType == "9" && mst_id == 9)
                return dr2;
            // All other rows take the five amounts as given, overwriting earlier values rather
            // than adding to them.
            dr2["txval"] = txval;
            dr2["camt"] = camt;
            dr2["samt"] = samt;
            dr2["iamt"] = iamt;
            dr2["csamt"] = csamt;


            // The row is already in the table; it is returned so the caller can set further
            // columns on it.
            return dr2;
        }




        // Read Zip file and Extract in target path.
        public bool ExtractZipFile(string SourceFilePath_File,
                                    string _TargetFilePath,
                                    string FilePWD, string FileSaveName)
        {
            // Only the empty string is refused here; other invalid paths surface as exceptions in
            // the reads below.
            if (SourceFilePath_File == "")
                return false;
            string ZipPath = _TargetFilePath;
            bool ZipBoolean = true;
            try
            {
                // The target folder is created when absent, together with any missing parent
                // folders.
                if (!Directory.Exists(ZipPath))
                {
                    Directory.CreateDirectory(ZipPath);
                }
                // First attempt: read the archive as a stream, with the given password, and take
                // only its first entry. Any exception from here on moves control to the ZipFile
                // fallback in the catch block. This includes the null entry of an archive with no
                // entries, at the point where its name is read.
                using (ZipInputStream s = new ZipInputStream(new FileStream(SourceFilePath_File, FileMode.Open)))
                {
                    s.Password = FilePWD;
                    ZipEntry theEntry = null;
                    theEntry = s.GetNextEntry();

                    // With no save name the entry keeps its own name, but only after
                    // IsEntryInsideFolder confirms that the name does not resolve outside the
                    // target folder.
                    if (FileSaveName == "")
                    {
                        if (!IsEntryInsideFolder(ZipPath, theEntry.FileName))
                            return false;
                        ZipPath = ZipPath + "\\" + theEntry.FileName; // changed name or remain same
                    }
                    else if (ZipPath.ToLower().IndexOf("nsdldefault") > 0 || SourceFilePath_File.IndexOf("DFLT_") > 0)
                    {
                        // This branch applies when the target path contains "nsdldefault" or the
                        // source path contains "DFLT_", in both cases after the first character.
                        // It compares extensions: entry "a.csv" with save name "b.xls" is written
                        // as "b.csv", and a "txt" entry whose save name has another extension is
                        // refused.
                        string[] exts = theEntry.FileName.Split('.');

                        string[] exts2 = FileSaveName.Split('.');

                        if (exts[exts.Length - 1] == "txt" && exts[exts.Length - 1] != exts2[exts2.Length - 1])
                            return false;
                        else if (exts[exts.Length - 1] == "csv" && exts2[exts2.Length - 1] == "xls")
                            ZipPath = ZipPath + "\\" + FileSaveName.Replace(".xls", ".csv"); // changed name or remain same
                        else
                            ZipPath = ZipPath + "\\" + FileSaveName; // changed name or remain same
                    }
                    else
                        ZipPath = ZipPath + "\\" + FileSaveName; // changed name or remain same





                    // The entry is copied fully into memory in 4096-byte chunks, then rewound so
                    // its length can be checked and its bytes read out.
                    MemoryStream memstr = new MemoryStream();
                    byte[] data = new byte[4096];
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(s, memstr, data);
                    memstr.Position = 0;
                    // An empty entry writes nothing and yields false.
                    if (memstr.Length <= 0)
                    {
                        ZipBoolean = false;
                    }
                    else
                    {
                        byte[] fileContents = new byte[memstr.Length];
                        memstr.Read(fileContents, 0, fileContents.Length);
                        // Any existing file at the destination is deleted before the bytes are
                        // written, so the new content replaces it.
                        if (File.Exists(ZipPath))
                        {
                            File.Delete(ZipPath);
                        }
                        File.WriteAllBytes(ZipPath, fileContents);
                        ZipBoolean = true;
                    }
                }
                // Reached only when the first attempt raised no exception; the refusals above
                // leave the method with false directly.
                return ZipBoolean;
            }
            catch (System.Exception)
            {

                // Fallback: the whole archive is loaded into memory and read with ZipFile.
                // Exceptions from reading the file or opening the archive here are not caught and
                // propagate to the caller.
                using (ZipFile zip = ZipFile.Read(new MemoryStream(System.IO.File.ReadAllBytes(SourceFilePath_File))))
                {
                    zip.Password = FilePWD;
                    // here, we extract every entry
                    try
                    {
                        // Each entry is checked before it is extracted. The first one that
                        // resolves outside the target folder returns false, and entries already
                        // extracted stay on disk.
                        foreach (ZipEntry e in zip)
                        {
                            if (!IsEntryInsideFolder(_TargetFilePath, e.FileName))
                                return false;
                            // Extraction keeps each entry's inner path under _TargetFilePath and
                            // overwrites existing files without prompting.
                            e.Extract(_TargetFilePath, ExtractExistingFileAction.OverwriteSilently);
                            // When FileSaveName is given, each extracted entry is renamed to it. With several
                            // entries, each one overwrites the previous, so the last entry wins.
                            if (FileSaveName != "" && System.IO.File.Exists(_TargetFilePath + "//" + e.FileName))
                            {
                                System.IO.FileInfo fi = new FileInfo(_TargetFilePath + "//" + e.FileName);
                                System.IO.FileInfo fi2 = new FileInfo(_TargetFilePath + "//" + FileSaveName);
                                // The destination name is cleared first because File.Move throws
                                // when the destination already exists.
                                if (File.Exists(fi2.FullName))
                                {
                                    File.Delete(fi2.FullName);
                                }
                                try
                                {
                                    // If the move fails, the bytes are copied instead, so the
                                    // extracted file also remains under its own name.
                                    File.Move(fi.FullName, fi2.FullName);
                                }
                                catch
                                {
                                    byte[] fileContents = File.ReadAllBytes(fi.FullName);
                                    File.WriteAllBytes(fi2.FullName, fileContents);
                                }
                            }
                        }
                        // True once every entry has been extracted, including for an archive with
                        // no entries.
                        return true;
                    }
                    catch (System.Exception)
                    {
                        // Any failure in the loop, whether from extraction, the password or
                        // renaming, ends in false.
                        return false;
                    }
                }


            }
        }



        /// <summary>
        /// Rejects archive entry names that would land outside baseFolder. Both paths are made
        /// absolute so that '..' segments collapse, and the base gets a trailing separator so that
        /// "C:\out" does not accept "C:\out2\x". For example, base "C:\out" with entry "..\x.txt"
        /// resolves to "C:\x.txt", which lacks the prefix "C:\out\", so the result is false.
        /// </summary>
        private static bool IsEntryInsideFolder(string baseFolder, string entryName)
        {
            try
            {
                // An empty or null base means the current directory. A null entry name is treated
                // as empty and resolves to the base itself, which passes the check.
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    basePath += Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(basePath + (entryName ?? ""));
                // The prefix comparison ignores case.
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // Any exception from path resolution counts as outside the folder.
                return false;
            }
        }

        #region Newly Added Class For Form 9 & 9A
        //Class get Data From Excel/Json
        public class cls9_8A
        {
            /// <summary>
            /// One document line of an 8A record. It holds invoice fields (inum, idt, pos, rchrg,
            /// inv_typ), note fields (ntty, nt_num, nt_dt) and their o-prefixed counterparts, with
            /// amounts as double and dates kept as strings.
            /// </summary>
            public class Document
            {
                public string inum;
                public string idt;
                public double val;
                public string pos;
                public string rchrg;
                public double txval;
                public double iamt;
                public double camt;
                public double samt;
                public double csamt;
                public string inv_typ;
                public string iseligible;
                public string reason;
                public string oinum;
                public string oidt;
                public string ntty;
                public string nt_num;
                public string nt_dt;
                public string ont_num;
                public string ont_dt;
                public string ontty;
            }



            /// <summary>
            /// B2b, B2ba, Cdn and Cdna share one shape: a counterparty stin, rtnPrd and filingdt,
            /// plus that party's documents. Inside cls9_8A these names refer to these nested types,
            /// not to the B2b declared directly in GSTR9 further down.
            /// </summary>
            public class B2b
            {
                public string stin;
                public string rtnPrd;
                public string filingdt;

                public List<Document> documents;
            }

            public class B2ba
            {
                public string stin;
                public string rtnPrd;
                public string filingdt;

                public List<Document> documents;
            }

            public class Cdn
            {
                public string stin;
                public string rtnPrd;
                public string filingdt;

                public List<Document> documents;
            }

            public class Cdna
            {
                public string stin;
                public string rtnPrd;
                public string filingdt;

                public List<Document> documents;
            }

            /// <summary>
            /// Root of an 8A dataset: gstin, fy and docid, with one list per section. Any list that
            /// is never set stays null.
            /// </summary>
            public class GSTR9_8A
            {
                public string gstin;
                public string fy;
                public int docid;
                public List<B2b> b2b;
                public List<B2ba> b2ba;
                public List<Cdn> cdn;
                public List<Cdna> cdna;
            }
        }



        #region "Auto Read GSTR4X(4B,4B2,4B3,5B,4C2,4C3,4D,6B,6E)"
        /// <summary>
        /// Loads a 4X JSON document. The raw text is first stored through dcn with query type
        /// UPJSON and period "-1". Each section present in the JSON then becomes detail rows plus
        /// one summary row with their summed amounts, and both tables are bulk inserted, summary
        /// first.
        /// </summary>
        public void readGSTR4X(string JsonGSTR4X)
        {

            // The upload runs before deserializing, so the raw JSON is stored even when parsing or
            // a later step throws.
            dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson",
                                      "UPJSON", sCodeNo, "-1", "4X", "GSTR9A", JsonGSTR4X);

            // Both table names match the names passed to BulkInsertInDB at the end of the method.
            DataTable TblGSTR9Summary = new DataTable("tbl_gst_AnnualGSTR9_json");
            TblGSTR9Summary.Columns.Add("codeno");
            TblGSTR9Summary.Columns.Add("mst_id", typeof(int));
            TblGSTR9Summary.Columns.Add("RowSrNo", typeof(int));
            TblGSTR9Summary.Columns.Add("rInfo");
            TblGSTR9Summary.Columns.Add("pdesc");
            TblGSTR9Summary.Columns.Add("eSource");
            TblGSTR9Summary.Columns.Add("txval", typeof(decimal));
            TblGSTR9Summary.Columns.Add("camt", typeof(decimal));
            TblGSTR9Summary.Columns.Add("samt", typeof(decimal));
            TblGSTR9Summary.Columns.Add("iamt", typeof(decimal));
            TblGSTR9Summary.Columns.Add("csamt", typeof(decimal));
            TblGSTR9Summary.Columns.Add("TaxPayble", typeof(decimal));
            TblGSTR9Summary.Columns.Add("PayCash", typeof(decimal));
            TblGSTR9Summary.Columns.Add("Interest", typeof(decimal));
            TblGSTR9Summary.Columns.Add("Penalty", typeof(decimal));
            TblGSTR9Summary.Columns.Add("LateFees", typeof(decimal));
            TblGSTR9Summary.Columns.Add("trnovr", typeof(decimal));
            TblGSTR9Summary.Columns.Add("FormType");
            TblGSTR9Summary.Columns.Add("cSource");
            TblGSTR9Summary.Columns.Add("DateFrom");
            TblGSTR9Summary.Columns.Add("DateTo");



            DataTable TblGSTR9Details = new DataTable("tbl_gst_AnnualGSTR9Details_json");
            TblGSTR9Details.Columns.Add("codeno");
            TblGSTR9Details.Columns.Add("mst_id", typeof(int));
            TblGSTR9Details.Columns.Add("RowSrNo", typeof(int));
            TblGSTR9Details.Columns.Add("rInfo");
            TblGSTR9Details.Columns.Add("supply_type");
            TblGSTR9Details.Columns.Add("hsn_sc");
            TblGSTR9Details.Columns.Add("desc");
            TblGSTR9Details.Columns.Add("uqc");
            TblGSTR9Details.Columns.Add("qty", typeof(decimal));
            TblGSTR9Details.Columns.Add("isconcesstional");
            TblGSTR9Details.Columns.Add("txval", typeof(decimal));
            TblGSTR9Details.Columns.Add("rt", typeof(decimal));
            TblGSTR9Details.Columns.Add("iamt", typeof(decimal));
            TblGSTR9Details.Columns.Add("camt", typeof(decimal));
            TblGSTR9Details.Columns.Add("samt", typeof(decimal));
            TblGSTR9Details.Columns.Add("csamt", typeof(decimal));
            TblGSTR9Details.Columns.Add("FormType");
            TblGSTR9Details.Columns.Add("cSource");
            TblGSTR9Details.Columns.Add("trnovr", typeof(decimal));
            TblGSTR9Details.Columns.Add("pos");
            TblGSTR9Details.Columns.Add("ctin");
            TblGSTR9Details.Columns.Add("rchrg");
            TblGSTR9Details.Columns.Add("invtype");


            // NullValueHandling.Ignore makes JSON nulls leave fields at their defaults, so a null
            // amount reads as 0.
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;
            var v4x = Newtonsoft.Json.JsonConvert.DeserializeObject<GSTR9.GSTR4X.Root4X>(JsonGSTR4X, settings);
            // The five running totals are shared by all sections and reset to 0 after each one.
            // They are double while the summary columns are decimal, so each total is converted
            // when it is stored.
            DataRow dr;
            double txval = 0;
            double iamt = 0;
            double camt = 0;
            double samt = 0;
            double csamt = 0;
            // Section b2bor gives one detail row per item under mst_id 4, RowSrNo 1, invtype B2B,
            // with pos and ctin taken from the parent entry. A section that is present but empty
            // still gets a summary row with zero totals; a missing section gets none.
            if (v4x.b2bor != null)
            {

                for (int I = 0; I < v4x.b2bor.Count; I++)
                {
                    for (int J = 0; J < v4x.b2bor[I].itms.Count; J++)
                    {
                        dr = TblGSTR9Details.NewRow();
                        // The column is declared as "txval"; DataRow lookup by name ignores case
                        // when only one column matches, so "TxVal" writes to it.
                        dr["TxVal"] = v4x.b2bor[I].itms[J].txval;
                        txval += v4x.b2bor[I].itms[J].txval;
                        dr["rt"] = v4x.b2bor[I].itms[J].rt;
                        dr["iamt"] = v4x.b2bor[I].itms[J].iamt;
                        iamt += v4x.b2bor[I].itms[J].iamt;
                        dr["camt"] = v4x.b2bor[I].itms[J].camt;
                        camt += v4x.b2bor[I].itms[J].camt;
                        dr["samt"] = v4x.b2bor[I].itms[J].samt;
                        samt += v4x.b2bor[I].itms[J].samt;
                        dr["csamt"] = v4x.b2bor[I].itms[J].csamt;
                        csamt += v4x.b2bor[I].itms[J].csamt;
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 4;
                        dr["RowSrNo"] = 1;
                        dr["supply_type"] = "in";
                        dr["invtype"] = "B2B";
                        dr["FormType"] = "4X";
                        dr["cSource"] = "G";
                        dr["pos"] = v4x.b2bor[I].pos;
                        dr["ctin"] = v4x.b2bor[I].ctin;
                        TblGSTR9Details.Rows.Add(dr);
                    }
                }

                // The summary row uses the same mst_id and RowSrNo as its detail rows, with pdesc
                // "4A" and empty rInfo. For example, two items with txval 100 and 250 give a
                // summary txval of 350.
                DataRow dr2;
                dr2 = TblGSTR9Summary.NewRow();
                dr2["codeno"] = sCodeNo;
                dr2["mst_id"] = 4;
                dr2["RowSrNo"] = 1;
                dr2["rInfo"] = "";
                dr2["pdesc"] = "4A";
                dr2["cSource"] = "G";
                dr2["txval"] = txval;
                dr2["camt"] = camt;
                dr2["samt"] = samt;
                dr2["iamt"] = iamt;
                dr2["csamt"] = csamt;
                dr2["FormType"] = "4X";
                TblGSTR9Summary.Rows.Add(dr2);
            }

            txval = 0;
            iamt = 0;
            camt = 0;
            samt = 0;
            csamt = 0;
            // Section b2br follows the same pattern under RowSrNo 2 and sets rchrg to "Y" on every
            // detail row.
            if (v4x.b2br != null)
            {
                for (int I = 0; I < v4x.b2br.Count; I++)
                {
                    for (int J = 0; J < v4x.b2br[I].itms.Count; J++)
                    {
                        dr = TblGSTR9Details.NewRow();
                        dr["TxVal"] = v4x.b2br[I].itms[J].txval;
                        txval += v4x.b2br[I].itms[J].txval;
                        dr["rt"] = v4x.b2br[I].itms[J].rt;
                        dr["iamt"] = v4x.b2br[I].itms[J].iamt;
                        iamt += v4x.b2br[I].itms[J].iamt;
                        dr["camt"] = v4x.b2br[I].itms[J].camt;
                        camt += v4x.b2br[I].itms[J].camt;
                        dr["samt"] = v4x.b2br[I].itms[J].samt;
                        samt += v4x.b2br[I].itms[J].samt;
                        dr["csamt"] = v4x.b2br[I].itms[J].csamt;
                        csamt += v4x.b2br[I].itms[J].csamt;
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 4;
                        dr["RowSrNo"] = 2;
                        dr["supply_type"] = "in";
                        dr["invtype"] = "B2B";
                        dr["FormType"] = "4X";
                        dr["cSource"] = "G";
                        dr["pos"] = v4x.b2br[I].pos;
                        dr["ctin"] = v4x.b2br[I].ctin;
                        dr["rchrg"] = "Y";
                        TblGSTR9Details.Rows.Add(dr);
                    }
                }
                DataRow dr2;
                dr2 = TblGSTR9Summary.NewRow();
                dr2["codeno"] = sCodeNo;
                dr2["mst_id"] = 4;
                dr2["RowSrNo"] = 2;
                dr2["rInfo"] = "";
                dr2["pdesc"] = "4A";
                dr2["cSource"] = "G";
                dr2["txval"] = txval;
                dr2["camt"] = camt;
                dr2["samt"] = samt;
                dr2["iamt"] = iamt;
                dr2["csamt"] = csamt;
                dr2["FormType"] = "4X";
                TblGSTR9Summary.Rows.Add(dr2);
            }
            txval = 0;
            iamt = 0;
            camt = 0;
            samt = 0;
            csamt = 0;
            // Section b2bur uses RowSrNo 3 and takes rchrg from the parent entry; its rows get no
            // ctin or invtype.
            if (v4x.b2bur != null)
            {
                for (int I = 0; I < v4x.b2bur.Count; I++)
                {
                    for (int J = 0; J < v4x.b2bur[I].itms.Count; J++)
                    {
                        dr = TblGSTR9Details.NewRow();
                        dr["TxVal"] = v4x.b2bur[I].itms[J].txval;
                        txval += v4x.b2bur[I].itms[J].txval;
                        dr["rt"] = v4x.b2bur[I].itms[J].rt;
                        dr["iamt"] = v4x.b2bur[I].itms[J].iamt;
                        iamt += v4x.b2bur[I].itms[J].iamt;
                        dr["camt"] = v4x.b2bur[I].itms[J].camt;
                        camt += v4x.b2bur[I].itms[J].camt;
                        dr["samt"] = v4x.b2bur[I].itms[J].samt;
                        samt += v4x.b2bur[I].itms[J].samt;
                        dr["csamt"] = v4x.b2bur[I].itms[J].csamt;
                        csamt += v4x.b2bur[I].itms[J].csamt;
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 4;
                        dr["RowSrNo"] = 3;
                        dr["cSource"] = "G";
                        dr["supply_type"] = "in";
                        dr["rchrg"] = v4x.b2bur[I].rchrg;
                        dr["FormType"] = "4X";
                        dr["pos"] = v4x.b2bur[I].pos;
                        TblGSTR9Details.Rows.Add(dr);
                    }
                }
                DataRow dr2;
                dr2 = TblGSTR9Summary.NewRow();
                dr2["codeno"] = sCodeNo;
                dr2["mst_id"] = 4;
                dr2["RowSrNo"] = 3;
                dr2["rInfo"] = "";
                dr2["pdesc"] = "4A";
                dr2["cSource"] = "G";
                dr2["txval"] = txval;
                dr2["camt"] = camt;
                dr2["samt"] = samt;
                dr2["iamt"] = iamt;
                dr2["csamt"] = csamt;
                dr2["FormType"] = "4X";
                TblGSTR9Summary.Rows.Add(dr2);
            }
            txval = 0;
            iamt = 0;
            camt = 0;
            samt = 0;
            csamt = 0;
            // Section imps uses RowSrNo 4, again with no ctin, invtype or rchrg.
            if (v4x.imps != null)
            {

                for (int I = 0; I < v4x.imps.Count; I++)
                {
                    for (int J = 0; J < v4x.imps[I].itms.Count; J++)
                    {
                        dr = TblGSTR9Details.NewRow();
                        dr["TxVal"] = v4x.imps[I].itms[J].txval;
                        txval += v4x.imps[I].itms[J].txval;
                        dr["rt"] = v4x.imps[I].itms[J].rt;
                        dr["iamt"] = v4x.imps[I].itms[J].iamt;
                        iamt += v4x.imps[I].itms[J].iamt;
                        dr["camt"] = v4x.imps[I].itms[J].camt;
                        camt += v4x.imps[I].itms[J].camt;
                        dr["samt"] = v4x.imps[I].itms[J].samt;
                        samt += v4x.imps[I].itms[J].samt;
                        dr["csamt"] = v4x.imps[I].itms[J].csamt;
                        csamt += v4x.imps[I].itms[J].csamt;
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 4;
                        dr["cSource"] = "G";
                        dr["RowSrNo"] = 4;
                        dr["supply_type"] = "in";
                        dr["FormType"] = "4X";
                        dr["pos"] = v4x.imps[I].pos;
                        TblGSTR9Details.Rows.Add(dr);
                    }
                }
                DataRow dr2;
                dr2 = TblGSTR9Summary.NewRow();
                dr2["codeno"] = sCodeNo;
                dr2["mst_id"] = 4;
                dr2["RowSrNo"] = 4;
                dr2["rInfo"] = "";
                dr2["pdesc"] = "4A";
                dr2["cSource"] = "G";
                dr2["txval"] = txval;
                dr2["camt"] = camt;
                dr2["samt"] = samt;
                dr2["iamt"] = iamt;
                dr2["csamt"] = csamt;
                dr2["FormType"] = "4X";
                TblGSTR9Summary.Rows.Add(dr2);
            }
            txval = 0;
            iamt = 0;
            camt = 0;
            samt = 0;
            csamt = 0;
            // Section outsupply is read entry by entry, with no itms level, and lands under mst_id
            // 6, RowSrNo 1.
            if (v4x.outsupply != null)
            {

                for (int I = 0; I < v4x.outsupply.Count; I++)
                {
                    DataView dv = TblGSTR9Details.DefaultView;
                    // This filter runs on the shared DefaultView of the detail table, limited to
                    // mst_id 6 rows. An outsupply item is added only when no outsupply row has the
                    // same rt and TxVal. Skipped items are also left out of the mst_id 6 summary totals.
                    dv.RowFilter = "mst_id=6 and rt=" + v4x.outsupply[I].rt + " and TxVal=" + v4x.outsupply[I].txval;
                    // For example, two entries that both have rt 5 and txval 1000 add one detail
                    // row and contribute 1000, not 2000, to the summary.
                    if (dv.Count <= 0)
                    {
                        dr = TblGSTR9Details.NewRow();
                        dr["TxVal"] = v4x.outsupply[I].txval;
                        txval += v4x.outsupply[I].txval;
                        dr["rt"] = v4x.outsupply[I].rt;
                        dr["iamt"] = v4x.outsupply[I].iamt;
                        iamt += v4x.outsupply[I].iamt;
                        dr["camt"] = v4x.outsupply[I].camt;
                        camt += v4x.outsupply[I].camt;
                        dr["samt"] = v4x.outsupply[I].samt;
                        samt += v4x.outsupply[I].samt;
                        dr["csamt"] = v4x.outsupply[I].csamt;
                        csamt += v4x.outsupply[I].csamt;
                        dr["cSource"] = "G";
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 6;
                        dr["RowSrNo"] = 1;
                        dr["supply_type"] = "in";
                        dr["FormType"] = "4X";
                        TblGSTR9Details.Rows.Add(dr);
                    }
                }
                DataRow dr2;
                dr2 = TblGSTR9Summary.NewRow();
                dr2["codeno"] = sCodeNo;
                dr2["mst_id"] = 6;
                dr2["RowSrNo"] = 1;
                dr2["rInfo"] = "";
                dr2["pdesc"] = "4A";
                dr2["cSource"] = "G";
                dr2["txval"] = txval;
                dr2["camt"] = camt;
                dr2["samt"] = samt;
                dr2["iamt"] = iamt;
                dr2["csamt"] = csamt;
                dr2["FormType"] = "4X";
                TblGSTR9Summary.Rows.Add(dr2);
            }
            txval = 0;
            iamt = 0;
            camt = 0;
            samt = 0;
            csamt = 0;

            // The auto-populate query for form 4X and source G runs after the JSON upload and
            // before the tables are inserted.
            DataSet ds = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo~@cSource"
                                   , (int)Query_Types.auto_populate_1_EM4, sCodeNo
                                   , "4X", "G");

            {
                // The summary table is inserted before the detail table.
                BulkInsertInDB("tbl_gst_AnnualGSTR9_json", TblGSTR9Summary);
                BulkInsertInDB("tbl_gst_AnnualGSTR9Details_json", TblGSTR9Details);
            }

        }

        #endregion




        /// <summary>
        /// Imports an 8A spreadsheet, already read into resultSet, as mst_id 8 detail rows. Sheets
        /// are cleaned, matched to B2B, B2BA, CDNR and CDNRA by position, trimmed of their header
        /// rows and mapped cell by cell. Then the TRUNCATE_MST8A_9 query runs for mst_id 8, RowSrNo
        /// 1, FormType 9, and the new rows are bulk inserted.
        /// </summary>
        public void ImportGSTR9_8AXls(DataSet resultSet)
        {


            for (int i = 0; i < resultSet.Tables.Count; i++)
            {
                resultSet.Tables[i].TableName = resultSet.Tables[i].TableName.Trim();
                // A sheet named "read me", in any case and with surrounding spaces, is dropped. i
                // is stepped back so the sheet that moves into its slot is still checked.
                if (resultSet.Tables[i].TableName.ToLower() == "read me")
                {
                    resultSet.Tables.Remove(resultSet.Tables[i]);
                    i--;
                }
            }

            for (int i = 0; i < resultSet.Tables.Count; i++)
            {
                // Walks each sheet from the last row upward, deleting rows whose every cell is
                // blank after trimming. It stops at the first row with any content, so blank rows
                // in the middle stay. The flag isempty is set when a non-blank cell is found, and
                // that is what ends the walk.
                for (int j = resultSet.Tables[i].Rows.Count - 1; j >= 0; j--)
                {
                    bool isempty = false;
                    for (int k = 0; k < resultSet.Tables[i].Columns.Count; k++)
                    {
                        if (!string.IsNullOrEmpty(resultSet.Tables[i].Rows[j][k].ToString().Trim()))
                        {
                            isempty = true;
                            break;
                        }
                    }
                    if (isempty) break;
                    resultSet.Tables[i].Rows.RemoveAt(j);
                }

            }



            DataTable DetailTable;
            DetailTable = new DataTable("tbl_gst_AnnualGSTR9Details_json");
            DetailTable = SetDataTableCols(DetailTable,
                   new string[] { "codeno", "mst_id~I", "RowSrNo~I", "rInfo", "supply_type", "hsn_sc",
                                   "desc", "uqc", "qty~N", "isconcesstional", "txval~N", "rt~N", "iamt~N", "camt~N", "samt~N",
                                   "csamt~N", "FormType", "cSource", "trnovr~N",
                                   "period~I", "state_cd~I", "invtype", "irt~N", "crt~N", "srt~N", "csrt~N", "inum", "idt~D", "ntty",
        "nt_num", "nt_dt~D", "ctin", "oTxVal~N", "oiamt~N", "ocamt~N", "osamt~N", "oCessAmt~N", "pos", "PayCash~N", "TaxPayble~N"
                                    , "entryYear~I", "Interest~N", "Fees~N", "Penalty~N", "rchrg", "Pan", "cntprtyFilingDt", "itcavailable", "oinum", "oidt~D"
				, "ont_num", "ont_dt~D"
});

            // Each pair holds a sheet kind and a header count; the loop below removes one row
            // fewer than the count. So B2B and CDNR lose their first 5 rows, and B2BA and CDNRA
            // their first 6. Sheets are taken by index, so after the cleaning above they must
            // appear in exactly this order.
            string[,] Tbls = new string[,] {{ "B2B", "6" }, { "B2BA", "7" },  {"CDNR", "6"}, {"CDNRA", "7"}
                            };


            // Tbls.Length counts all 8 cells of the 4-by-2 array, so halving it gives the 4 pairs.
            for (int i = 0; i < (Tbls.Length / 2); i++)
            {
                string tbl = Tbls[i, 0];
                DataTable dt5A;
                dt5A = resultSet.Tables[i];
                // For B2BA the count is 7, so j runs from 7 down to 2 and RemoveAt(0) executes 6
                // times. A sheet with fewer rows than that makes RemoveAt throw.
                for (int j = Convert.ToInt32(Tbls[i, 1]); j > 1; j--)
                {
                    dt5A.Rows.RemoveAt(0);
                }
                resultSet.AcceptChanges();
                for (int j = 0; j < dt5A.Rows.Count; j++)
                {
                    // Every sheet row becomes one detail row with the same fixed key: mst_id 8,
                    // RowSrNo 1, rInfo "A", FormType "9" and cSource "AUTO". invtype records which
                    // sheet the row came from.
                    DataRow ddr = DetailTable.NewRow();
                    DataRow dr = dt5A.Rows[j];
                    ddr["codeno"] = sCodeNo;
                    ddr["mst_id"] = 8;
                    ddr["RowSrNo"] = 1;
                    ddr["rInfo"] = "A";
                    ddr["FormType"] = "9";
                    ddr["cSource"] = "AUTO";
                    ddr["invtype"] = tbl;
                    // The period is the month in the first cell's text before its first '-'.
                    // "Apr-xx" gives 4, and text GetMonthNo does not know gives 0.
                    ddr["Period"] = GetMonthNo(dr[0].ToString().Split('-')[0]);
                    // Cell positions differ per sheet. Values are assigned as read and the typed
                    // columns convert them, so a cell that cannot become the column's int, double
                    // or DateTime makes the assignment throw.
                    switch (tbl)
                    {
                        case "B2B":
                            ddr["ctin"] = dr[1];
                            ddr["inum"] = dr[3];
                            ddr["idt"] = dr[5];
                            ddr["txval"] = dr[10];
                            ddr["pos"] = dr[7];
                            ddr["rchrg"] = dr[8];
                            ddr["rt"] = dr[9];
                            ddr["iamt"] = dr[11];
                            ddr["camt"] = dr[12];
                            ddr["samt"] = dr[13];
                            ddr["csamt"] = dr[14];
                            ddr["cntprtyFilingDt"] = dr[15];
                            ddr["itcavailable"] = dr[16];
                            break;
                        // B2BA and CDNRA start with extra columns (oinum and oidt, or ntty,
                        // ont_num and ont_dt), which shifts their later cells right compared with
                        // B2B and CDNR.
                        case "B2BA":
                            ddr["oinum"] = dr[1];
                            ddr["oidt"] = dr[2];
                            ddr["ctin"] = dr[3];
                            ddr["inum"] = dr[6];
                            ddr["idt"] = dr[7];
                            ddr["txval"] = dr[12];
                            ddr["pos"] = dr[9];
                            ddr["rchrg"] = dr[10];
                            ddr["rt"] = dr[11];
                            ddr["iamt"] = dr[13];
                            ddr["camt"] = dr[14];
                            ddr["samt"] = dr[15];
                            ddr["csamt"] = dr[16];
                            ddr["cntprtyFilingDt"] = dr[17];
                            ddr["itcavailable"] = dr[18];

                            break;
                        // CDNR and CDNRA have no pos or rchrg cells, so those columns stay empty
                        // for note rows.
                        case "CDNR":
                            ddr["ntty"] = dr[3];
                            ddr["ctin"] = dr[1];
                            ddr["nt_num"] = dr[4];
                            ddr["nt_dt"] = dr[5];
                            ddr["txval"] = dr[8];
                            ddr["rt"] = dr[7];
                            ddr["iamt"] = dr[9];
                            ddr["camt"] = dr[10];
                            ddr["samt"] = dr[11];
                            ddr["csamt"] = dr[12];
                            ddr["cntprtyFilingDt"] = dr[13];
                            ddr["itcavailable"] = dr[14];

                            break;
                        case "CDNRA":
                            ddr["ntty"] = dr[1];
                            ddr["ont_num"] = dr[2];
                            ddr["ont_dt"] = dr[3];
                            ddr["ctin"] = dr[4];
                            ddr["nt_num"] = dr[7];
                            ddr["nt_dt"] = dr[8];
                            ddr["txval"] = dr[11];
                            ddr["rt"] = dr[10];
                            ddr["iamt"] = dr[12];
                            ddr["camt"] = dr[13];
                            ddr["samt"] = dr[14];
                            ddr["csamt"] = dr[15];
                            ddr["cntprtyFilingDt"] = dr[16];
                            ddr["itcavailable"] = dr[17];

                            break;
                    }
                    DetailTable.Rows.Add(ddr);
                }
            }
            // This query runs only after all four sheets have been mapped, so an exception during
            // mapping stops the import before it.
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@CodeNoNew~@mst_id~@RowSrNo~@FormType"
                                                , (int)Query_Types.TRUNCATE_MST8A_9, sCodeNo
                                               , 8, 1, "9");
            BulkInsertInDB("tbl_gst_AnnualGSTR9Details_json", DetailTable);
        }

        private DataTable SetDataTableCols(DataTable Tbl, string[] ColNames)
        {
            for (int i = 0; i < ColNames.Length; i++)
            {
                DataColumn dc = new DataColumn();
                string[] sNameType = ColNames[i].Split('~');
                switch (sNameType.Length == 1 ? "A"
                    : sNameType[1])
                {
                    case "I":
                        dc = new DataColumn(sNameType[0], typeof(int));
                        break;
                    case "D":
                        dc = new DataColumn(sNameType[0], typeof(DateTime));
                        break;
                    case "N":
                        dc = new DataColumn(sNameType[0], typeof(double));
                        break;
                    case "A":
                        dc = new DataColumn(sNameType[0]);
                        break;
                }
                Tbl.Columns.Add(dc);
            }

            return Tbl;
        }
        /// <summary>
        /// Maps a three-letter English month abbreviation, in any case, to its month number, for
        /// example "Sep" to 9. Any other text, including full month names, returns 0.
        /// </summary>
        private int GetMonthNo(string strPeriod)
        {
            int iMonth = 0;
            strPeriod = strPeriod.ToLower();
            switch (strPeriod)
            {
                case "apr":
                    iMonth = 4;
                    break;
                case "may":
                    iMonth = 5;
                    break;
                case "jun":
                    iMonth = 6;
                    break;
                case "jul":
                    iMonth = 7;
                    break;
                case "aug":
                    iMonth = 8;
                    break;
                case "sep":
                    iMonth = 9;
                    break;
                case "oct":
                    iMonth = 10;
                    break;
                case "nov":
                    iMonth = 11;
                    break;
                case "dec":
                    iMonth = 12;
                    break;
                case "jan":
                    iMonth = 1;
                    break;
                case "feb":
                    iMonth = 2;
                    break;
                case "mar":
                    iMonth = 3;
                    break;
            }
            return iMonth;
        }

        // Get Comarison data 8A
        public DataSet getComparison8AData(string FormType)
        {

            // Expects the query to return at least three result sets, which are renamed Matched,
            // PartlyMatched and UnMatched in that order. With fewer, the renaming throws before
            // anything is returned.
            DataSet ds = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo",
                                     (int)Query_Types.get4X_9_8A, sCodeNo, FormType);
            ds.Tables[0].TableName = "Matched";
            ds.Tables[1].TableName = "PartlyMatched";
            ds.Tables[2].TableName = "UnMatched";
            return ds;
        }

        // Get 4X comparison PointWise
        public DataSet getComparision4XPointWise(string FormType, int mst_id, int RowSrNo)
        {
            // Uses the same three-way naming as getComparison8AData, narrowed to one form type and
            // one mst_id and RowSrNo point.
            DataSet ds = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType~@mst_id~@RowSrNo",
                                     (int)Query_Types.point_wise_4X_9, sCodeNo, FormType,
                                     mst_id, RowSrNo);
            ds.Tables[0].TableName = "Matched";
            ds.Tables[1].TableName = "PartlyMatched";
            ds.Tables[2].TableName = "UnMatched";
            return ds;
        }

        #endregion



        /// <summary>
        /// Holds the five amounts txval, iamt, camt, samt and csamt as doubles. Every class from
        /// here through SubTotalAG has exactly these fields, each kept as a separate type.
        /// </summary>
        public class B2c
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;
        }
        /// <summary>
        /// This is GSTR9.B2b, distinct from cls9_8A.B2b, which holds documents rather than amounts.
        /// </summary>
        public class B2b
        {
            public double txval;
            public double iamt;
            public double camt;

            public double samt;
            public double csamt;


        }
        public class Exp
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;

        }
        public class Sez
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;


        }
        public class Deemed
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;

        }

        public class At
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;

        }

        public class Rchrg
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;

        }

        public class CrNt
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;


        }

        public class DrNt
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;

        }

        public class AmdPos
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;

        }

        public class AmdNeg
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;
        }

        public class DbNt
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;

        }

        public class SubTotalAG
        {
            public double txval;
            public double iamt;
            public double camt;

            public double samt;
            public double csamt;

        }
    }
}
