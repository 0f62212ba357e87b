/*
 * Prints the auditor's signature and verification block into the current RTF report for one client
 * code. The auditor ID is first read from the GST year database, and the auditor's details are
 * then fetched from the office database. Those details are laid out in one of two table formats,
 * standard or appendix. The layout relies on table-setting fields shared across the partial class,
 * so changes made to them here stay in effect afterwards. If either lookup finds nothing, the
 * block is still printed, with blank values.
 */
using System;
using System.Data;
using RTFDoc;
using EvraNia.CommFunctions;
using Newtonsoft.Json;


namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        /// <summary>
        /// The string defaults are kept if no auditor is found, so the printed labels appear with
        /// empty values.
        /// </summary>
        public void printVerification(string codeno,string forappendix = "N")
        {
            int auditorid = 0;
            string sql = "";
            DataSet rsQry;
            string sFirmName="", sICAIReg="", sPracCert="", sPlace="", sSignName="", sCapacity = "", sMemNo="";

            // Single quotes in the code are doubled so the value stays inside the SQL literal, and
            // a null code becomes an empty string. isnull turns a missing AuditorID into 0.
            sql = "select isnull(AuditorID,0) as AuditorID from tbl_gst_ginfo where codeno='" + (codeno ?? "").Replace("'", "''") + "'";

            rsQry = new dataConnSQL(sSoftwares.SOFT_GST, Year).FillDataset(sql, CommandType.Text);

            if (rsQry.Tables.Count > 0 && rsQry.Tables[0].Rows.Count > 0)
            {

                // If the value does not parse, auditorid stays 0 and the office lookup is skipped.
                int.TryParse(rsQry.Tables[0].Rows[0][0].ToString(), out auditorid);

                if (auditorid > 0)
                {

                    dataConnSQL objDbConnSQL = new dataConnSQL(sSoftwares.OfficeDB, 0);
                    // Parameter names are passed as one tilde-separated string, with values in the
                    // same order: Qtype "1" and the auditor ID.
                    DataSet objDs = objDbConnSQL.FillDataset("usp_Mst_AuditorInfo", "@Qtype~@AuditorId", "1", auditorid);

                    if (objDs.Tables.Count > 0 && objDs.Tables[0].Rows.Count > 0)
                    {
                        sFirmName = objDs.Tables[0].Rows[0]["name"].ToString();
                        sICAIReg = objDs.Tables[0].Rows[0]["Registration"].ToString();
                        sPracCert = objDs.Tables[0].Rows[0]["MembershipNo"].ToString();
                        // The same column fills both the practice certificate and membership
                        // fields.
                        sMemNo = objDs.Tables[0].Rows[0]["MembershipNo"].ToString();
                        sPlace = objDs.Tables[0].Rows[0]["city"].ToString();
                        sSignName = objDs.Tables[0].Rows[0]["SigningName"].ToString();

                        // The signing name is built from its three parts, adding a space only when
                        // a part came before. Trimming after each step drops the gap left by an
                        // empty part. For example, first "First", middle "" and last "Last" give
                        // "First " after the middle step, "First" after trimming, and then "First
                        // Last".
                        if (sSignName.Length > 0)
                        {
                            sSignName = sSignName + " " + objDs.Tables[0].Rows[0]["SigningMiddleName"].ToString();
                        }
                        else
                        {
                            sSignName = objDs.Tables[0].Rows[0]["SigningMiddleName"].ToString();
                        }

                        sSignName = sSignName.Trim();

                        if (sSignName.Length > 0)
                        {
                            sSignName = sSignName + " " + objDs.Tables[0].Rows[0]["SigningLastName"].ToString();
                        }
                        else
                        {
                            sSignName = objDs.Tables[0].Rows[0]["SigningLastName"].ToString();
                        }

                        sSignName = sSignName.Trim();
                        sCapacity = objDs.Tables[0].Rows[0]["Capacity"].ToString();
                    }
                }
            
            }
            
            //----------------------------------------------
            if (forappendix == "N")
            {

                // Three column widths for the standard signature table.
                rtfFunc.DefineArray(ref ColWidth, 2000, 5000, 10000);
                // The table takes all of its layout settings by reference from the shared class
                // fields.
                objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove,
                                ref TopLineDisplay, ref Mergecol1, ref Mergecol2,
                                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                                FontRotateOnMergeRow, ref strShowShadow);

                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", "For " + sFirmName);
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", "Chartered Accountants");
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", sICAIReg);
                rtfFunc.PrintInTable(ref objRtf, "\\L", "Place of Signature:", "\\B", sPlace, "");
                // The date printed is the current system date at the moment of printing, not a
                // date stored with the return.
                rtfFunc.PrintInTable(ref objRtf, "\\L", "Date:", "\\B", System.DateTime.Now.ToString("dd-MMM-yyyy"),"Signature");
            
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", sSignName);
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", sCapacity);
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", "Membership Number:" + sPracCert);
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", "UDIN:" + sMemNo);
                // Closes the table opened by AddTable above; each AddTable needs a matching
                // EndTable.
                objRtf.EndTable();
            
            
            }
            else {


               // All four border flags are turned off on the shared fields, so the appendix block
               // prints without borders. Later tables keep these values unless they are reset.
               BottomBorder = LeftBorder = RightBorder = TopBorder = false;


                rtfFunc.DefineArray(ref ColWidth, DArrwid(1000, 9000, 5000));
                objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove,
                                ref TopLineDisplay, ref Mergecol1, ref Mergecol2,
                                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                                FontRotateOnMergeRow, ref strShowShadow);

                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", "As per our Certificate of even date");
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", "For " + sFirmName);
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", "Chartered Accountants");
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "\\B", "_________________________");
                rtfFunc.PrintInTable(ref objRtf, "\\L", "", "", "Partner");

                // Here the membership number goes in the third column, beside the place.
                rtfFunc.PrintInTable(ref objRtf, "\\L", "Place", "\\B", sPlace, "\\B", "Membership Number:" + sPracCert);
                rtfFunc.PrintInTable(ref objRtf, "\\L", "Date:", "\\B", System.DateTime.Now.ToString("dd-MMM-yyyy"), "\\B", "Firm Registration No.:" + sICAIReg);
                // The firm registration number shares the date row in this layout, instead of
                // having a row of its own.
                objRtf.EndTable();
            
            }
            //----------------------
        
        }
    }
}
