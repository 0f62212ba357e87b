/*
 * Reads and writes GSTR-9C data. Most methods build a two-column array of name/value pairs that
 * always holds codeno and a query_action string, then pass it with the financial year to
 * FillDataset_Comm (for reads) or ExecNonQry_Comm (for writes) under the name usp_gst_gstr9c.
 * Displayform joins these reads: it takes a general-info table, then fetches parts 1 to 6 through
 * three different methods and merges them into one table. SetAllPreReqData needs _FinYear and
 * _CodeNo, which the two-argument constructor sets, and fills _Version9c, _LiableToAudit, _PartB
 * and _Udin. The remaining helpers reshape a DataSet into a fixed column layout, look up a
 * certificate value by its text, map short codes to display text and strip leading zeros.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO; 
using System.Data;


using NativeExcel;

using GSTExtLib;


namespace GSTREFiling
{
    #region "Entity Classes"
    public partial class GSTR9CComman : ClsComnFunAll
    {
        /// <summary>
        /// Matches five letters, four digits and one letter. It has no ^ or $ anchors, so the shape
        /// can appear anywhere inside a longer string and still match.
        /// </summary>
        string regexPAN = "[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}";
        /// <summary>
        /// Anchored pattern: two digits, the same 5-4-1 shape as regexPAN, then one character from
        /// 1-9 or any letter, one from Z, 1-9 or A-J, and one alphanumeric. The outer + lets this
        /// 15-character group repeat.
        /// </summary>
        string regexGSTIN = "^([0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1})+$";
        string regexPinCode6 = "^[1-9][0-9]{5}$";
        string regexAlphNumDotSpc = "^[a-zA-Z0-9. ]+$";
        /// <summary>
        /// Matches dd/mm/yyyy with day 01-31 and month 01-12. It is unanchored, and the day is not
        /// checked against the month, so 31/02/2020 matches.
        /// </summary>
        string regexDate = @"(0[1-9]|1[0-9]|2[0-9]|3[0-1])\/(0[1-9]|1[0-2])\/([0-9]{4})";
        string regexInt = "^[0-9]+$";
       
        /// <summary>
        /// Starts empty. SetAllPreReqData sets it to "0" only when the stored filing date is before
        /// its cutoff.
        /// </summary>
        public string _Version9c = "";
    
        private string place_9c;
        private string date_9c;
        private DataTable dterr_9c;

       
        /// <summary>
        /// These public fields hold the shared state. The constructor sets _CodeNo and _FinYear,
        /// and SetAllPreReqData fills the other three from database reads.
        /// </summary>
        public string _CodeNo;
        public int _FinYear;
        public string _LiableToAudit;
        public int _PartB;
        public string _Udin;


        public GSTR9CComman()
        {
        }

        /// <summary>
        /// Use this constructor before SetAllPreReqData or GetTblLikeDescripFrom9CJson, because
        /// both read _FinYear (and SetAllPreReqData also reads _CodeNo).
        /// </summary>
        public GSTR9CComman(int finYear, string codeno)
        {
            _FinYear = finYear;
            _CodeNo = codeno;
        }


        #region PartI

        /// <summary>
        /// Sends codeno, part and the part-1 query_action, and returns whatever DataSet comes back.
        /// Any exception is rethrown to the caller.
        /// </summary>
        public DataSet GetGstr9cPart1Data_ex(int finYear, int part, string codeno)
        {
            DataSet dsOut = new DataSet();  string filePath = string.Empty;
            try
            {

                object[,] arrParams = 
                { 
                    { "codeno",codeno }, 

                    {"part", part},

                    { "query_action", "get_gstr9cpart1_data" }    
                }
                ;

                dsOut = FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYear, arrParams);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsOut;
        }

        #endregion


        #region PartVI

        /// <summary>
        /// Same as the part-1 read, but it also sends liable_to_audit and part_b. Displayform calls
        /// the _Rpt variant below for part 6, not this one.
        /// </summary>
        public DataSet Get9cPart6CertificDDLTmplt_ex(int finYear, int part, string codeno, string liable_to_audit, int part_b)
        {
            DataSet ds = new DataSet();
            try
            {

                object[,] arrUpld = 
                { 

                    { "codeno",codeno }, 

                    {"part", part},
                    {"liable_to_audit",liable_to_audit},
                    {"part_b",part_b},

                    { "query_action", "get_g9cp6certificate" }    
                }
                ;

                ds = FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYear, arrUpld);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        #endregion

        #region "Common"

        #region " Directories "



        #endregion

        #region LOAD_DOC

       /// <summary>
       /// Lists the upload-file records for this codeno and part. The next method differs only in
       /// its query_action value.
       /// </summary>
       public DataSet Get9CUploadDocAll_ex(int finYear, string codeno, int part)
        {
            DataSet ds = new DataSet();
            try
            {

                object[,] arrUpld = 
                { 
                    { "codeno",codeno },

                    {"part", part},
                    { "query_action", "get_9cupldfile_all" }    
                }
                ;

                ds = FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYear, arrUpld);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        public DataSet Get9CGSTNUploadedDocAll_ex(int finYear, string codeno, int part)
        {
            DataSet ds = new DataSet();
            try
            {

                object[,] arrUpld = 
                { 
                    { "codeno",codeno }, 

                    {"part", part},
                    { "query_action", "get_gstn9cupldfile_all" }    
                }
                ;

                ds = FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYear, arrUpld);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        #endregion


        #region General


        /// <summary>
        /// Reads parts 2 to 5 for Displayform. Displayform passes its Selcodeno argument here as
        /// codeno, together with codenoall.
        /// </summary>
        public DataSet GetGstr9cDataByPart_Data_ex(int finYear, int part, string codeno, string codenoall)
        {
            DataSet dsOut = new DataSet();
            string filePath = string.Empty;
            
            try
            {

                object[,] arrDispData = 
                { 
                    { "codeno",codeno }, 

                    {"part", part},
                    {"codenoall",codenoall},

                    { "query_action", "get_gstr9cdata_part" }    
                }
                ;

                dsOut = FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYear, arrDispData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsOut;
        }





        public DataSet Get9cPart6CertificDDLTmplt_Rpt_ex(int finYear, int part, string codeno, string liable_to_audit, int part_b)
        {
            DataSet ds = new DataSet();
            try
            {

                object[,] arrUpld = 
                { 
                    { "codeno",codeno }, 

                    {"part", part},
                    {"liable_to_audit",liable_to_audit},
                    {"part_b",part_b},

                    { "query_action", "get_g9cp6certificate_rpt" }    
                }
                ;

                ds = FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYear, arrUpld);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }



        /// <summary>
        /// Projects ds.Tables[0] onto a fixed column list. ToTable(false, ...) keeps duplicate
        /// rows, puts columns in the listed order, and throws if any listed column is missing from
        /// the source table.
        /// </summary>
        public DataTable MakeTableLike9C(DataSet ds, string codeno, string gstin, string source, bool isDelDescrip)
        {
            DataTable dt = new DataTable();
            // These are the columns that are kept, 13 of them. When isDelDescrip is true,
            // "descrip" is appended as a 14th.
            string[] remcol = { "mst_id", "id", "part", "txval", "igst", "cgst", "sgst", "cess", "val", "itcamt", "elgitc_avl", "reason", "source" };
            if (isDelDescrip)
            {
                Array.Resize(ref remcol, remcol.Length + 1);
                remcol[remcol.Length - 1] = "descrip";
            }

            try
            {
                DataTable dtOut = ds.Tables[0].DefaultView.ToTable(false, remcol);


                // Both added columns start as DBNull on every row.
                dtOut.Columns.Add("liable_to_audit", typeof(String));
                dtOut.Columns.Add("act_name", typeof(String));


                // Because DefaultValue is set before the column is added, every existing row gets
                // codeno. The GSTIN column below works the same way. The source parameter is not
                // used in this method.
                DataColumn newCol = new DataColumn("codeno", typeof(System.String));
                newCol.DefaultValue = codeno;
                dtOut.Columns.Add(newCol);
                newCol = new DataColumn("GSTIN", typeof(System.String));
                newCol.DefaultValue = gstin;
                dtOut.Columns.Add(newCol);
            
                return dtOut;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Calls the main overload with false, so the output has no descrip column.
        /// </summary>
        public DataTable MakeTableLike9C(DataSet ds, string codeno, string gstin, string source)
        {
            try
            {
                return MakeTableLike9C(ds, codeno, gstin, source, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public string GetCertificateValueByText(DataSet ds, string txt)
        {
            string strVal = "";
            try
            {
                // Single quotes are doubled so the filter expression stays valid: "it's" becomes
                // txt='it''s'. A null txt is searched as an empty string.
                DataRow[] dr = ds.Tables[0].Select("txt='" + (txt ?? "").Replace("'", "''") + "'");
                // Only the first matching row is read. With no match the result is "", and a
                // DBNull val also converts to "".
                if (dr.Length > 0)
                    strVal = Convert.ToString(dr[0]["val"]);

                return strVal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs the database delete first and then removes the files. If the call throws, no file
        /// is touched.
        /// </summary>
        public void DelDocUpld(int finYear, string codeno, int part, string filepath, DataSet ds)
        {
            try
            {

                object[,] arrUpld = 
                { 
                    { "codeno",codeno }, 

                    {"part", part},
                    { "query_action", "del_9cupldfile_all" }    
                }
                ;

                ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, finYear, arrUpld);

                // Each row's doc_name is joined to filepath with a backslash. Files that are not
                // on disk are skipped. Attributes are reset to Normal before deleting, so a
                // read-only file can still be removed.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    string fileName = Convert.ToString(dr["doc_name"]);
                    string delFile = filepath + "\\" + fileName;
                    if (File.Exists(delFile))
                    {
                        File.SetAttributes(delFile, FileAttributes.Normal);
                        File.Delete(delFile);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void UpdDocUpldPckFrmMstr_ex(int finYear, string codeno, int part, string pck_frm_mstr)
        {
            try
            {
                // The value travels under the key pick_frm_mstr, which is spelled differently from
                // the parameter name.
                object[,] arrUpld = 
                { 
                    { "codeno",codeno }, 

                    {"part", part},
                    {"pick_frm_mstr",pck_frm_mstr},

                    { "query_action", "upd_pkfrmmstr_9cupldfile" }    
                }
                ;
                ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, finYear, arrUpld);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Returns a DataSet with two tables: tblgInfo, the general info, and gstr9cdata, the
        /// merged rows of parts 1-6. Parts 1 and 6 are read with codeno, while parts 2-5 are read
        /// with Selcodeno and codenoall. The udin argument is not used.
        /// </summary>
        public DataSet Displayform(int finYear, string codeno, string Selcodeno, string codenoall, string udin, int part_b, string liable_to_audit)
        {
            DataTable dt = new DataTable();
            DataTable dtout = new DataTable();

            int[] partarr = { 1, 2, 3, 4, 5, 6 };

            // Copy is needed because a DataTable can belong to only one DataSet. The original
            // table still belongs to the DataSet that was returned, and adding it to dsMain would
            // throw.
            dtout = _GetPinfoData_ex2(codeno, finYear).Tables[0].Copy();
            dtout.TableName = "tblgInfo";


            foreach (int part in partarr)
            {
                DataSet ds = null;
                // Part 1 and part 6 each have their own read, and every other part number goes to
                // the shared per-part read.
                if (part == 1)
                {
                    ds = GetGstr9cPart1Data_ex(finYear, part, codeno);
                }
                else if (part == 6)
                {
                    ds = Get9cPart6CertificDDLTmplt_Rpt_ex(finYear, part, codeno,  liable_to_audit, part_b);
                }
                else
                {
                    ds = GetGstr9cDataByPart_Data_ex(finYear, part, Selcodeno, codenoall);
                }
                // A part whose DataSet has no tables adds nothing. For the others, Merge into the
                // empty dt adds any columns it does not have yet, so gstr9cdata carries the union
                // of every part's columns.
                if (ds.Tables.Count > 0)
                {
                    DataTable dt1 = ds.Tables[0];
                    dt.Merge(dt1);
                }
            }
            dt.TableName = "gstr9cdata";

            DataSet dsMain = new DataSet();
            dsMain.Tables.AddRange(new System.Data.DataTable[]
            {
                dtout,
                dt
            });

            return dsMain;
        }

        /// <summary>
        /// Maps a short code to its display text. The dictionary is rebuilt on every call, because
        /// two entries depend on _FinYear.
        /// </summary>
        private String GetTblLikeDescripFrom9CJson(string jsondescrip)
        {
            string descrip = "";
            Dictionary<string, string> dcDescToDesc = new Dictionary<string, string>();
            try
            {
                dcDescToDesc.Add("5", "5%");
                dcDescToDesc.Add("5RC", "5% (RC)");
                // The "6" code only resolves when _FinYear is 2022 or later. With _FinYear 2021,
                // "6" falls through to "".
                if (_FinYear >= 2022)
                {
                    dcDescToDesc.Add("6", "6%");
                }
                dcDescToDesc.Add("12", "12%");
                dcDescToDesc.Add("12RC", "12% (RC)");
                dcDescToDesc.Add("18", "18%");
                dcDescToDesc.Add("18RC", "18% (RC)");
                dcDescToDesc.Add("28", "28%");
                dcDescToDesc.Add("28RC", "28% (RC)");
                dcDescToDesc.Add("3", "3%");
                dcDescToDesc.Add("0.25", "0.25%");
                dcDescToDesc.Add("0.1", "0.10%");
                // Likewise, "Others" only resolves when _FinYear is 2020 or later.
                if (_FinYear >= 2020)
                {
                    dcDescToDesc.Add("Others", "Others");
                }
                dcDescToDesc.Add("PURCHS", "Purchases");
                dcDescToDesc.Add("FRTCAR", "Freight / Carriage");
                dcDescToDesc.Add("POFUEL", "Power and Fuel");
                dcDescToDesc.Add("IMPGDS", "Imported goods (Including received from SEZs)");
                dcDescToDesc.Add("RNTEXP", "Rent and Insurance");
                dcDescToDesc.Add("GDSLST", "Goods lost, stolen, destroyed, written off or disposed of by way of gift or free samples");
                dcDescToDesc.Add("RYLTES", "Royalties");
                dcDescToDesc.Add("EMPCST", "Employees Cost (Salaries, wages,Bonus etc.)");
                dcDescToDesc.Add("CONCHR", "Conveyance charges");
                dcDescToDesc.Add("BNKCHR", "Bank Charges");
                dcDescToDesc.Add("ENTCHR", "Entertainment charges");
                dcDescToDesc.Add("STNEXP", "Stationery Expenses (including postage etc.)");
                dcDescToDesc.Add("RPRMNT", "Repair and Maintenance");
                dcDescToDesc.Add("OTRMIS", "Other Miscellaneous expenses");
                dcDescToDesc.Add("CAPGDS", "Capital goods");
                dcDescToDesc.Add("ANEXP1", "Any other expense 1");
                dcDescToDesc.Add("ANEXP2", "Any other expense 2");
                dcDescToDesc.Add("ANEXP3", "Any other expense 3");
                dcDescToDesc.Add("ANEXP4", "Any other expense 4");
                dcDescToDesc.Add("ANEXP5", "Any other expense 5");

                dcDescToDesc.Add("INP", "Input Tax Credit");
                dcDescToDesc.Add("INT", "Interest");
                dcDescToDesc.Add("LAT", "Late Fee");
                dcDescToDesc.Add("PEN", "Penalty");
                dcDescToDesc.Add("ANO", "Any other amount paid for supplies not included in Annual Return (GSTR 9)");
                dcDescToDesc.Add("ERP", "Erroneous refund to be paid back");
                dcDescToDesc.Add("OUD", "Outstanding demands to be settled");
                dcDescToDesc.Add("OTH", "Other");

                // A null code is treated as "", and the input is trimmed before lookup: " 18RC "
                // gives "18% (RC)".
                jsondescrip = string.IsNullOrEmpty(jsondescrip) ? "" : jsondescrip;
                dcDescToDesc.TryGetValue(jsondescrip.Trim(), out descrip);
                // On a miss TryGetValue leaves descrip null, so this line turns every unknown code
                // into "".
                descrip = string.IsNullOrEmpty(descrip) ? "" : descrip;
                return descrip;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Strips leading zeros unless the value is all zeros: "007" gives "7" (k stops at 2),
        /// while "000" stays "000" because k reaches the length. A one-character value is returned
        /// as is, and a null argument throws at val.Length.
        /// </summary>
        private string RemovePrefixZero(string val)
        {
            try
            {
                if (val.Length > 1 && val.StartsWith("0"))
                {
                    int k = 0;

                    for (; k < val.Length; k++)
                    {
                        if (val[k] != '0')
                            break;
                    }
                    if (val.Length > k)
                        val = val.Substring(k);
                }
                return val;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }




        /// <summary>
        /// Reads the auditor information for codeno. SetAllPreReqData treats an empty first table
        /// here as "no auditor selected".
        /// </summary>
        public DataSet GetSelectedAudtrInfo_ex(int finYear, string codeno)
        {
            try
            {
                object[,] arrsql = 
                { 
                    { "codeno",codeno }, 

                    { "query_action", "get_PGLoadAndAudtrinfo" }    
                }
                ;

                DataSet dsout = FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYear, arrsql);

                return dsout;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The financial year is sent twice: once as the call's year argument and once inside the
        /// parameter array under the key finYear. The return value is whatever ExecNonQry_Comm
        /// returns.
        /// </summary>
        public int InsUpdt_AutoPickVals9C_ex(int finYear, string codeno)
        {
            try
            {
                object[,] arrUpld = 
                { 
                    { "codeno",codeno }, 

                    {"finYear", finYear},
                    { "query_action", "ins_upd_autopickval_g9c" }    
                }
                ;

                int intout = ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, finYear, arrUpld);

                return intout;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the page-load details. SetAllPreReqData reads liable_to_audit, part_b and udin
        /// from the first row of the first table.
        /// </summary>
        public DataSet GetComp9CPageLoad_ex(int finYear, string codeno)
        {
            try
            {
                object[,] arrsql = 
                { 
                    { "codeno",codeno }, 

                    { "query_action", "get_comp9cpageloaddet" }    
                }
                ;

                DataSet dsout = FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYear, arrsql);

                return dsout;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The steps run in a fixed order. First, the auditor check throws "Please select auditor."
        /// when no rows come back. Second, the filing-date check may set _Version9c. Last, the
        /// page-load row fills the three audit fields. If any step throws, the later fields are
        /// left unchanged.
        /// </summary>
        public void SetAllPreReqData()
        {
            try
            {
                DataSet ds = GetSelectedAudtrInfo_ex(_FinYear, _CodeNo);
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("Please select auditor.");
                }

                DataSet dsRetFilled = GetDBRetFiledDet_ex(_FinYear, _CodeNo, "gstr9c");
                if (dsRetFilled.Tables.Count > 0 && dsRetFilled.Tables[0].Rows.Count > 0)
                {
                    DataRowCollection rcRetFilled = dsRetFilled.Tables[0].Rows;
                    // The filing date is compared with a fixed cutoff of 24 December 2019. An empty
                    // or null FilingDate leaves _Version9c unchanged.
                    if (!IsNullOrEmpty_comm(rcRetFilled[0]["FilingDate"]) && Convert.ToDateTime(rcRetFilled[0]["FilingDate"]) < new DateTime(2019, 12, 24))
                    {
                        _Version9c = "0";
                    }
                }

                // Expects at least one row. An empty result throws before any field is assigned,
                // and a DBNull part_b fails in Convert.ToInt32.
                DataRowCollection dr = GetComp9CPageLoad_ex(_FinYear, _CodeNo).Tables[0].Rows;
                _LiableToAudit = dr[0]["liable_to_audit"].ToString();
                _PartB = Convert.ToInt32(dr[0]["part_b"]);
                _Udin = dr[0]["udin"].ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion


        #endregion

    }
    #endregion
}
