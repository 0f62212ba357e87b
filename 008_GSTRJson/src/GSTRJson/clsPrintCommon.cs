/*
 * Holds standalone helpers with no shared state. They convert month and quarter numbers to names,
 * reshape date text, and format amounts with 3-then-2 digit grouping. Other helpers close RTF
 * documents, draw a check mark, search string arrays, keep running sums, append to a log, and
 * fetch lookup lists by query type from usp_gst_OnlineAct. One more removes duplicate rows that
 * sit next to each other under the same key.
 */
using System;
using System.Data;
using System.Web;
using System.IO;
using System.Globalization;
using RTFDoc;
using EvraNia.CommFunctions;

namespace GSTRJson
{
    public class clsPrintCommon
    {
        //---------------------------------------------------
        //Function return date like "02/04/2007" to "02-Apr-07"
        //---------------------------------------------------
        public string return_DateFormat(string sdate)
        {
            // Needs at least three slash-separated parts with a numeric month in the middle. The
            // year part is kept exactly as given, and too few parts throws.
            string[] dtArr = sdate.Split('/');
            return (dtArr[0] + "-" + Return_MonName(System.Convert.ToInt16(dtArr[1])) + "-" + dtArr[2]);
        }
       

        public string With_decimal(string val)
        {
            // ".00" is added only when there is no dot. For example, "12" becomes "12.00" while
            // "12.5" is left unchanged.
            if (val.IndexOf('.') == -1)
            {
                val = val + ".00";
            }
            return val;
        }

        public string combinedName(string fname, string mname, string lname)
        {
            // Keeps only the first word of the first name. The middle and last names are appended
            // untrimmed when they are not blank, so "A B", "", "C" gives "A C".
            string fullname = fname.Split(' ')[0].Trim();
            if (mname.Trim() != "")
            {
                fullname = fullname + " " + mname;
            }
            if (lname.Trim() != "")
            {
                fullname = fullname + " " + lname;
            }
            return fullname;
        }
        public void CloseRTF(ref RTFDoc.RTF ObjRtf)
        {
            // The page and copy counts, the cutter flag and the end-page flag are passed by
            // reference with fixed starting values.
            byte p_RtfPage = 0;
            byte p_RtfCopy = 0;
            bool p_PaperCutter = false;
            bool p_EndLastPage = true;
            ObjRtf.closeRTF(ref p_RtfPage, ref p_RtfCopy, ref p_PaperCutter, ref p_EndLastPage);

        }
        public string CloseRTFweb(ref RTFDoc.RTF ObjRtf)
        {
            byte p_RtfPage = 0;
            byte p_RtfCopy = 0;
            bool p_PaperCutter = false;
            bool p_EndLastPage = true;
            // Same as CloseRTF, but returns the text produced by closeRTFWeb.
            return ObjRtf.closeRTFWeb(ref p_RtfPage, ref p_RtfCopy, ref p_PaperCutter, ref p_EndLastPage);
        }


        public string Return_QuarterNameSalesSum(int nm)
        {
            string mName = "";
            // Two codes map to each quarter, for example 6 or 21 to "Ist Quarter"; any other
            // number gives "".
            if (nm == 06 | nm == 21)
            { mName = "Ist Quarter"; }
            if (nm == 09 | nm == 22)
            { mName = "IInd Quarter"; }
            if (nm == 12 | nm == 23)
            { mName = "IIIrd Quarter"; }
            if (nm == 03 | nm == 24)
            { mName = "IVth Quarter"; }
            return mName;
        }

        public string Return_QuarterName(int nm)
        {
            string[] mName = { "", "April-June", "July-September", "October-December", "January-March" };
            // 1 to 4 map to month ranges and 0 or above 4 gives "", while a negative number
            // throws.
            if (nm <= 04)
            {
                return mName[nm];
            }
            else
            {
                return "";
            }
        }

        //---------------------------------------------------
        //Function return month name from month number     MMM=MonthName
        //---------------------------------------------------

        public string Return_MonName(int nm)
        {
            string[] mName = { "", "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
            // 1 to 12 give the short name and 0 or above 12 gives "", while a negative number
            // throws.
            if (nm <= 12)
            {
                return mName[nm];
            }
            else
            {
                return "";
            }
        }
        public string return_monthFull(int nm)
        {
            string[] mName = { "", "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
            if (nm <= 12)
            {
                return mName[nm];
            }
            else
            {
                return "";
            }
        }
        //----------------------------------
        //to find string is in string array
        //----------------------------------
        // {0} val  {1} array name  
        // find whether this string is in array. 
        public bool find_inarr(string st1, string[] parr)
        {
            int i = 0; bool f = false;
            // Uses exact, case-sensitive equality and stops at the first match.
            for (i = 0; i < parr.Length; i++)
            {
                if (parr[i] == st1)
                {
                    f = true;
                    break;
                }
            }
            return f;
        }
        public string find_inarrstring(string codeno, string comp, string[] parr)
        {
            int i;
            string[] strVArr = new string[4];
            string strVal;
            strVal = "0~0";
            // Entries look like "code~comp~x~y", and the first entry matching both code and comp
            // returns "x~y". Null entries are skipped and "0~0" means no match. Any non-null entry
            // needs two parts to be compared and four once matched, or it throws.
            for (i = 0; i < parr.Length; i++)
            {
                if (parr[i] != null)
                {
                    strVArr = parr[i].Split('~');
                    if ((strVArr[0] == codeno) & (strVArr[1] == comp))
                    {
                        strVal = strVArr[2] + "~" + strVArr[3];
                        break;
                    }

                }
            }
            return strVal;
        }
        //Add to the coulmn and return value
        public object[] DArrwid(params object[] paramVal)
        {
            // Running sum returned as text, with the first element copied as is. For example, (5,
            // 3, 2) gives 5, "8", "10". Every value and total must fit Int16, and an empty call
            // throws at index 0.
            int i = 0; bool f = false;
            int l = 0;
            l = paramVal.Length;
            object[] arrOut = new object[l];
            arrOut[0] = paramVal[0];
            for (int k = 1; k < l; k++)
            {
                i = System.Convert.ToInt16(paramVal[k]);
                arrOut[k] = System.Convert.ToString(System.Convert.ToInt16(arrOut[k - 1]) + i);
            }
            return arrOut;
        }

        //-------------------------------------
        //Function to return tick symbol as per value
        //--------------------------------------
        public void CheckUncheck(RTF mrtf, bool Checked, string FontSizeRTF)
        {
            string sWASYMBOL = "wingdings 2";
            byte bfontsize = 14;
            bool bbold = true;
            bool bnBold = false;
            string sym;
            // Checked text is bold and unchecked text is not, with bold switched off again at the
            // end.
            if (Checked == true) mrtf.FontBold(ref bbold); else mrtf.FontBold(ref bnBold);
            mrtf.FontSize(ref FontSizeRTF, ref bfontsize);
            mrtf.FontName(ref sWASYMBOL);
            mrtf.Alignment("L");
            if (Checked == true)
            {
                // Character codes 82 and 48 are drawn in the Wingdings 2 font set just above.
                sym = System.Convert.ToString((char)82);
            }
            else
            {
                sym = System.Convert.ToString((char)48);
            }
            mrtf.TypeTableText(ref sym);
            mrtf.FontBold(ref bnBold);
        }
        //------------------------------------
        //Function to Write Log if any
        //------------------------------------

        public static void WriteLog(string sLogPath, string sValue, bool ShowTime)
        {
            try
            {
                // A blank path writes nothing, and any error is swallowed. The time uses a 12-hour
                // hh with no AM/PM marker.
                if (sLogPath.Trim() == "") return;
                if (ShowTime == true) sValue = System.DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss") + "   " + sValue;
                System.IO.StreamWriter swLog = new System.IO.StreamWriter(sLogPath, true);
                swLog.WriteLine(sValue);
                swLog.Close();
            }
            catch (Exception ex)
            {
            }
        }
        public DataTable getCommissionarateListAll(int AssYear)
        {
            // Query type 10 with the first table renamed tblComAll. Only this method returns the
            // table alone; the other three return the whole DataSet.
            DataSet mdataset = new dataConnSQL(GSTExtLib.DB.ID, AssYear).FillDataset("usp_gst_OnlineAct", "@QryTyp", 10);
            mdataset.Tables[0].TableName = "tblComAll";
            return mdataset.Tables[0];
        }
        public DataSet getCommissionarateList(int AssYear)
        {
            DataSet mdataset = new dataConnSQL(GSTExtLib.DB.ID, AssYear).FillDataset("usp_gst_OnlineAct", "@QryTyp", 7);
            mdataset.Tables[0].TableName = "tblCom";
            return mdataset;
        }
        public DataSet getDivisionList(string ParentCode, int AssYear)
        {
            // Query types 8 and 9 take a ParentCode to narrow the list.
            DataSet mdataset = new dataConnSQL(GSTExtLib.DB.ID, AssYear).FillDataset("usp_gst_OnlineAct", "@QryTyp~@ParentCode", 8, ParentCode);
            mdataset.Tables[0].TableName = "tblDivision";
            return mdataset;
        }
        public DataSet getRangeList(string ParentCode, int AssYear)
        {
            DataSet mdataset = new dataConnSQL(GSTExtLib.DB.ID, AssYear).FillDataset("usp_gst_OnlineAct", "@QryTyp~@ParentCode", 9, ParentCode);
            mdataset.Tables[0].TableName = "tblRange";
            return mdataset;

        }
        public string FormatAmount(object oValue, bool _DecAmt, string _Zero_replace)
        {
            bool _Replace_nulltonullstr = true;
            string strReturn = "";
            double dbValue = 0.0;
            try
            {
                // Null, DBNull and blank input all fall through to the _Zero_replace result.
                if (oValue == System.DBNull.Value || oValue == null)
                {
                    strReturn = "";
                }
                else if (string.IsNullOrEmpty(oValue.ToString().Trim()))
                    strReturn = "";
                else
                {
                    dbValue = System.Convert.ToDouble(oValue);
                    // Rounds to two decimals first, so a value such as 0.004 becomes "0.00" and is
                    // then treated as zero.
                    strReturn = dbValue.ToString("0.00");
                }
                if (strReturn.ToString().Trim() == "")
                {
                    return _Zero_replace.Trim();
                }
                else
                {
                    NumberFormatInfo MyNFI = new System.Globalization.CultureInfo("en-US", false).NumberFormat;
                    System.Decimal num = System.Convert.ToDecimal(strReturn.ToString());
                     
                    if (num == 0)
                    {
                        return _Zero_replace.Trim();
                    }
                    else
                    {
                        if (_Replace_nulltonullstr)
                        {
                            // Groups of 3 and then 2 repeating, so 1234567.5 gives "12,34,567.50".
                            int[] g3Group = new int[2] { 3, 2 };
                            MyNFI.NumberGroupSizes = g3Group;
                            strReturn = num.ToString("N", MyNFI);
                        }
                        else
                        {
                            MyNFI.NumberGroupSeparator = "";
                            strReturn = num.ToString("N", MyNFI);
                        }
                        if (_DecAmt == false)
                        {
                            // Without decimals, ".00" is removed, so "1,500.00" becomes "1,500"
                            // while "1,500.50" is unchanged.
                            strReturn = strReturn.Replace(".00", "");
                        }
                        return strReturn;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // When conversion fails, the original value is returned as text.
                return System.Convert.ToString(oValue);
            }
        }

        public DataTable RemoveDuplicateRows(DataTable Tbl2Set, string KeyField, string[] _ColumnName)
        {
            DataView dv = Tbl2Set.DefaultView;
            // Distinct keys are taken from the default view, so its filter at call time limits
            // which keys are checked.
            DataTable disTb = dv.ToTable(true, new string[] { KeyField });
            string sOrigFilter = dv.RowFilter;
            foreach (DataRow kRow1 in disTb.Rows)
            {
                // Quotes are doubled so key values containing an apostrophe still form a valid
                // filter.
                dv.RowFilter = KeyField + "='" + kRow1[KeyField].ToString().Replace("'", "''") + "'";
                // Compares each row only with the row before it in view order, ignoring case and
                // spaces in the listed columns. Equal rows that are not adjacent are kept.
                for (int i = 1; i < dv.Count; i++)
                {
                    bool _IsEqual = true;
                    for (int j = 0; j < _ColumnName.Length; j++)
                    {
                        string Val1 = dv[i - 1][_ColumnName[j]].ToString().ToLower().Replace(" ", "").Trim();
                        string Val2 = dv[i][_ColumnName[j]].ToString().ToLower().Replace(" ", "").Trim();
                        if (Val1 != Val2)
                        {
                            _IsEqual = false;
                            break;
                        }
                    }
                    if (_IsEqual)
                    {
                        Tbl2Set.Rows.Remove(dv[i].Row); //duplicate removed.
                        // Removing the row shifts the filtered view, so the index steps back to
                        // test the new row at this position. The passed table itself is changed
                        // and the original filter is restored afterwards.
                        i--;
                    }
                }
            }
            dv.RowFilter = sOrigFilter;
            return Tbl2Set;
        }

    }
}

//End of file ***************** clsPrintCommon.cs    ************* 
