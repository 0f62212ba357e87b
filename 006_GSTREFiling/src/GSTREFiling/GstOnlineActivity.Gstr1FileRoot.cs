using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;

namespace GSTREFiling
{
    public partial class GstOnlineActivity
    {
        partial class FileJson2ProcessGSTR1
        {

            /// <summary>
            /// Root shape of an outward-supply return file; field names match the JSON keys, so
            /// renaming a field breaks deserialization unless it is given a JSON property
            /// attribute.
            /// </summary>
            public class GSTR1JsonFileRoot
            {
                /// <summary>
                /// GSTIN of tp
                /// </summary>
                public string gstin;

                public string fp;
                public string filing_typ;

                /// <summary>
                /// Declared as double so fractional amounts in the file deserialize without loss.
                /// </summary>
                public double gt;

                public double cur_gt;


                /// <summary>
                /// Advances Received in the current tax period (#7.a.ii)
                /// </summary>
                public List<At> at;

                /// <summary>
                /// Kept as a plain list; an absent key in the file leaves this null rather than
                /// empty, as with every other section list here.
                /// </summary>
                public List<Ata> ata;

                /// <summary>
                /// B2B Invoices - amended
                /// </summary>
                public List<B2ba> b2ba;

                /// <summary>
                /// Supplies to Registered Persons (#4A, 4B, 4C, 6B, 6C)
                /// </summary>
                public List<B2b> b2b;

                /// <summary>
                /// Intra-state supplies to Unregistered persons (#5)
                /// </summary>
                public List<B2cs> b2cs;

                public List<B2csa> b2csa;

                /// <summary>
                /// Inter-state supplies more than Rs.2,50,000/- to Unregistered persons (#7.i.ii)
                /// </summary>
                public List<B2cl> b2cl;

                public List<B2cla> b2cla;

                /// <summary>
                /// Debit/Credit Notes (Registered)(#9B)
                /// </summary>
                public List<Cdnr> cdnr;

                /// <summary>
                /// Debit/Credit Notes (Unregistered) (#12)
                /// </summary>
                public List<Cdn> cdn;

                /// <summary>
                /// Details of TDS deducted
                /// </summary>
                public List<Td> tds;

                /// <summary>
                /// Debit/Credit Notes (Registered) - AMENDED
                /// </summary>
                public List<Cdnra> cdnra;

                /// <summary>
                /// Debit/Credit Notes (Unregistered) (#12.i)
                /// </summary>
                public List<Cdnur> cdnur;

                /// <summary>
                /// Debit/Credit Notes (Unregistered) (#12.i) - AMENDED
                /// </summary>
                public List<Cdnura> cdnura;

                /// <summary>
                /// Documents issued (#13)
                /// </summary>
                public DocIssue doc_issue;

                /// <summary>
                /// Exports (#6A)
                /// </summary>
                public List<Exp> exp;

                /// <summary>
                /// Exports - AMENDED
                /// </summary>
                public List<Expa> expa;

                /// <summary>
                /// HSN-wise Summary of Outward Supplies (#12)
                /// </summary>
                public Hsn hsn;

                /// <summary>
                /// Nil Rated, Exempted and Non GST Supplies (#8)
                /// </summary>
                public Nil nil;

                /// <summary>
                /// The amendments related to liability for advance payment for which
                /// invoice has not been issued in a prior period and amendments to
                /// any such transactions in a prior period reported in CAS (#11(B))
                /// </summary>
                public List<Txpda> txpda;

                /// <summary>
                /// Tax on advance received (#11A)
                /// </summary>
                public List<Txpd> txpd;

                /// <summary>
                /// Held as text, so any date format in the file is kept as received and never
                /// parsed here.
                /// </summary>
                public string fil_dt;

                public List<Impg> impg;

                public List<Impgsez> impgsez;

                /// <summary>
                /// Field name is upper case to match its key in the file; the type shares the name.
                /// </summary>
                public SUPECOM SUPECOM;
            }
            /// <summary>
            /// Wrapper holding per-section summaries; null when the file has no such key.
            /// </summary>
            public class SUPECOM
            {
                public List<SubSection> SubSection;
            }

            /// <summary>
            /// One section summary; the record count is int and the amount totals are double, so
            /// fractional amounts deserialize without loss.
            /// </summary>
            public class SubSection
            {
                /// <summary>
                /// Section Code of the Summary
                /// </summary>
                public string sec_nm;

                /// <summary>
                /// MD5 Hash of Summary for the section for validation
                /// </summary>
                public string chksum;

                /// <summary>
                /// Total number of records in the section
                /// </summary>
                public int ttl_rec;

                /// <summary>
                /// Total Taxable Value
                /// </summary>
                public double ttl_tax;

                /// <summary>
                /// Total Integrated Tax Amount (IGSt)
                /// </summary>
                public double ttl_igst;

                /// <summary>
                /// Total State/UT Tax Amount (SGST)
                /// </summary>
                public double ttl_sgst;

                /// <summary>
                /// Total Central Tax Amount (CGST)
                /// </summary>
                public double ttl_cgst;

                /// <summary>
                /// Total Transaction Amount (Taxable value + Tax)
                /// </summary>
                public double ttl_val;

                /// <summary>
                /// Total Cess Amount
                /// </summary>
                public double ttl_cess;
            }



            /// <summary>
            /// Shapes for the file-upload status reply, nested to keep them apart from the return
            /// sections.
            /// </summary>
            public class clsFileUploadInfo
            {
                public class Upload
                {
                    /// <summary>
                    /// Upload Number in the system
                    /// </summary>
                    public int num;
                    /// <summary>
                    /// Date of Upload
                    /// </summary>
                    public string date;
                    /// <summary>
                    /// Time of Upload
                    /// </summary>
                    public string time;
                    /// <summary>
                    /// Reference ID of the file
                    /// </summary>
                    public string ref_id;
                    /// <summary>
                    /// Status of the upload
                    /// (P = In Progress, PE = Processed With Errors, PS = Processed Successfully, and ER = Error)
                    /// </summary>
                    public string status;

                }

                public class Data
                {
                    /// <summary>
                    /// Null when the reply carries no upload entries; check status before reading
                    /// it.
                    /// </summary>
                    public List<Upload> upload;
                }
                public class UploadInfo
                {
                    /// <summary>
                    /// Status of returning the data
                    /// 0 - For Success
                    /// 1 - For Unable to Retrieve 
                    /// 2 - For Unknown Error
                    /// 3 - Invalid GSTIN 
                    /// </summary>
                    public int status;
                    /// <summary>
                    /// Expected to be filled only when status is 0; other status codes may leave it
                    /// null.
                    /// </summary>
                    public Data data;
                }
            }
        }
    }
}
