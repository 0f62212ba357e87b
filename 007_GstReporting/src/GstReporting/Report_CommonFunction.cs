/*
 * Base helper for RTF report pages. It owns one RTFDoc.RTF document and one RTFFunctions instance,
 * and subclasses fill the document through the protected wrappers and table helpers. The expected
 * order is CreateRtfFlie to bind the document to a mapped server path, then text, symbol and table
 * calls, then either GetRtfString or an OpenRtf overload. Closing the document produces the RTF
 * text, which is cached in rtfString so later calls reuse it. The OpenRtf overloads that take
 * bSave close again every time and write the text to FilePath on disk. OpenRtf(Page) then hands
 * the text to the browser, either through a hidden field and a startup script or through session
 * values and a redirect to RTF.aspx.
 */
using System;
using RTFDoc;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvraNia;
using System.IO;

using System.Data.SqlClient;
using System.Security.Cryptography;

namespace GstReporting
{
    public class Report_CommonFunction
    {
        protected RTFDoc.RTF objRtf;
        protected RTFFunctions rtfFunc;
        /// <summary>
        /// Physical path set by CreateRtfFlie. The OpenRtf paths that write the file or redirect
        /// build a FileInfo from it, so CreateRtfFlie must be called before them.
        /// </summary>
        string FilePath;
        /// <summary>
        /// Cached RTF text. Null means the document has not been closed yet, and GetRtfString and
        /// OpenRtf(Page) close it only in that case.
        /// </summary>
        string rtfString;
        string rtfStringForPdf;
        /// <summary>
        /// These flags are passed by reference to closeRTFWeb whenever the document is closed
        /// through the cached path.
        /// </summary>
        byte bOpen = 0;
        byte Appends = 0;
        bool OpenReadOnly = false;
        bool AskForPrint = true;

        public Report_CommonFunction()
        {
            objRtf = new RTFDoc.RTF();
            rtfFunc = new RTFFunctions();
        }
        /// <summary>
        /// Appends one timestamped line to the log file. A blank path skips logging. Any exception
        /// is swallowed, including a null path failing on Trim or an unwritable file, so logging
        /// cannot stop the report.
        /// </summary>
        public void WriteLog(string sLogPath, string sValue)
        {
            try
            {
                if (sLogPath.Trim() == "")
                {
                    return;
                }
                sValue = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss") + " : " + sValue;
                StreamWriter SW;

                // The true argument opens the file in append mode and creates it if it does not
                // exist.
                SW = new StreamWriter(sLogPath, true);

                SW.WriteLine(sValue);

                SW.Close();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Writes character code 82 as a table cell in the wingdings 2 font. It then switches back
        /// to Times New Roman and sets left alignment, both only after the symbol is written.
        /// </summary>
        public void fcheck1()
        {
            string fontname = "wingdings 2";
            objRtf.FontName(ref fontname);
            string txt = Convert.ToString(Convert.ToChar(82));
            objRtf.TypeTableText(ref txt);
            fontname = "Times New Roman";
            objRtf.FontName(ref fontname);
            string alignment = "L";
            objRtf.Alignment(alignment);
        }
        /// <summary>
        /// Same sequence as fcheck1, but with character code 48.
        /// </summary>
        public void fUncheck()
        {
            string fontname = "wingdings 2";
            objRtf.FontName(ref fontname);
            string txt = Convert.ToString(Convert.ToChar(48));
            objRtf.TypeTableText(ref txt);
            fontname = "Times New Roman";
            objRtf.FontName(ref fontname);
            string alignment = "L";
            objRtf.Alignment(alignment);
        }
        /// <summary>
        /// Maps the virtual path to a physical one and stores it in FilePath for the OpenRtf
        /// overloads. It then starts the document there with Times New Roman as the base font.
        /// </summary>
        protected void CreateRtfFlie(string FilePath)
        {
            string FontName = "Times New Roman";
            this.FilePath = HttpContext.Current.Server.MapPath(FilePath);
            objRtf.Add(ref this.FilePath);
            objRtf.FontName(ref FontName);
        }
        protected void TypeText(string Text)
        {
            objRtf.TypeText(ref Text);
        }

        protected void TypeTableText(string Text)
        {
            objRtf.TypeTableText(ref Text);
        }
        
        /// <summary>
        /// Closes the document unconditionally, overwriting any cached text, then writes the text
        /// to FilePath and shows it.
        /// </summary>
        protected void OpenRtf(Page PageInstance, bool bSave, bool sdFlag)
        {
            string fileName = new FileInfo(FilePath).Name;
            string directoryName = new FileInfo(FilePath).DirectoryName;

            rtfString = objRtf.closeRTFWeb(ref bOpen, ref Appends, ref OpenReadOnly, ref AskForPrint);

            // With sdFlag, the <<<SD>>> placeholder becomes Sd/- in rtfStringForPdf but is removed
            // from the text that is saved and shown. Without sdFlag, the placeholder stays in the
            // text.
            if (sdFlag == true)
            {
                rtfStringForPdf = rtfString.Replace("<<<SD>>>", "Sd/-");
                rtfString = rtfString.Replace("<<<SD>>>", "");
            }
            {
                // Clearing the attributes first lets a read-only leftover file be deleted before
                // the new text is written.
                if (System.IO.File.Exists(directoryName + "\\" + fileName))
                {
                    System.IO.File.SetAttributes(directoryName + "\\" + fileName, System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(directoryName + "\\" + fileName);
                }
                System.IO.File.WriteAllText(directoryName + "\\" + fileName, rtfString);



                string directoryPdf = System.IO.Directory.GetParent(directoryName).FullName + @"\" + @"Pdf";
                string fileN = fileName.Split('.')[0];
            }
            // rtfString is now set, so this call skips closing and only delivers the text.
            OpenRtf(PageInstance);

        }

        /// <summary>
        /// Same as the three-argument overload without the placeholder handling: close, replace the
        /// file at FilePath, then deliver.
        /// </summary>
        protected void OpenRtf(Page PageInstance, bool bSave)
        {
            string fileName = new FileInfo(FilePath).Name;
            string directoryName = new FileInfo(FilePath).DirectoryName;

            rtfString = objRtf.closeRTFWeb(ref bOpen, ref Appends, ref OpenReadOnly, ref AskForPrint);

            {
                if (System.IO.File.Exists(directoryName + "\\" + fileName))
                {
                    System.IO.File.SetAttributes(directoryName + "\\" + fileName, System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(directoryName + "\\" + fileName);
                }

                System.IO.File.WriteAllText(directoryName + "\\" + fileName, rtfString);
            }
            OpenRtf(PageInstance);
        }

        /// <summary>
        /// Writes a centred 14-point wingdings 2 cell whose character code is 82 when Checked and
        /// 48 otherwise. It then leaves the document in left-aligned 10-point Verdana for the text
        /// that follows.
        /// </summary>
        protected void CheckUncheck(RTFDoc.RTF mrtf, bool Checked)
        {
            string strValue;
            string strfontName = "wingdings 2";
            string strFs = "14";
            byte bfs = 14;
            mrtf.FontSize(ref strFs, ref bfs);
            mrtf.FontName(ref strfontName);
            mrtf.Alignment("C");
            if (Checked)
                strValue = Convert.ToString(Convert.ToChar(82));
            else
                strValue = Convert.ToString(Convert.ToChar(48));
            mrtf.TypeTableText(ref strValue);
            mrtf.Alignment("L");
            string f = "Verdana";
            mrtf.FontName(ref f);
            strFs = "10";
            bfs = 10;
            mrtf.FontSize(ref strFs, ref bfs);
        }

        /// <summary>
        /// Turns widths into running totals. The first value is kept as given, and each later entry
        /// is the previous total plus its own value, stored as a string. For 500, 3000, 12300 it
        /// returns 500, "3500", "15800". At least one value is required, and a value or total
        /// beyond the Int16 range makes Convert.ToInt16 throw.
        /// </summary>
        protected object[] DArrwid(params object[] paramVal)
        {
            int pv;

            int pr = paramVal.Length;

            object[] xc = new object[pr];

            xc[0] = paramVal[0];

            for (int i = 1; i < pr; i++)
            {
                pv = Convert.ToInt16(paramVal[i]);

                xc[i] = Convert.ToString(Convert.ToInt16(xc[i - 1]) + pv);
            }
            return xc;

        }

        /// <summary>
        /// Closes the document on the first call only and returns the cached text afterwards, so
        /// content added to objRtf after the first call is not in the returned string.
        /// </summary>
        protected string GetRtfString()
        {
            if (rtfString == null)
            {
                rtfString = objRtf.closeRTFWeb(ref bOpen, ref Appends, ref OpenReadOnly, ref AskForPrint);
            }
            return rtfString;
        }

        /// <summary>
        /// Shows RTF text supplied by the caller instead of closing objRtf.
        /// </summary>
        public void OpenRtf(Page PageInstance, string RtfContents)
        {
            rtfString = RtfContents;
            OpenRtf(PageInstance);
        }

        /// <summary>
        /// Chooses how the browser receives the text. On a page without a master, a hidden field
        /// hdnCheckAX with value true sends the text into HdnStrRTF, and a startup script passes it
        /// to objCOUtil.PreviewRTF. Otherwise the file name and text are stored in session and the
        /// request is redirected to RTF.aspx.
        /// </summary>
        protected void OpenRtf(Page PageInstance)
        {
            if (rtfString == null)
            {
                rtfString = objRtf.closeRTFWeb(ref bOpen, ref Appends, ref OpenReadOnly, ref AskForPrint);
            }
            if (PageInstance.Master == null)
            {
                if (PageInstance.FindControl("hdnCheckAX") != null && (((HiddenField)PageInstance.FindControl("hdnCheckAX")).Value == "true"))
                {
                    HiddenField hdnstrRTF = (HiddenField)PageInstance.FindControl("HdnStrRTF");
                    hdnstrRTF.Value = rtfString;
                    // The script runs only when the client-side err variable is falsy, and it
                    // empties the hidden field after the preview call.
                    string stResult = "if(!err){objCOUtil.PreviewRTF(document.getElementById('" + hdnstrRTF.ClientID + "').value);" +
                                "document.getElementById('" + hdnstrRTF.ClientID + "').value = '';}";
                    PageInstance.ClientScript.RegisterStartupScript(PageInstance.GetType(), "Script1", stResult, true);
                }
                else
                {
                    HttpContext.Current.Session["RtfFileName"] = new FileInfo(FilePath).Name;
                    HttpContext.Current.Session["RtfString"] = rtfString;
                    // Redirect(string) ends the current response, so nothing after it runs for
                    // this request.
                    HttpContext.Current.Response.Redirect("~/RenlarelRoc/WordReports/RTF.aspx");
                }
            }
            else if (PageInstance.Master != null)
            {
                // With a master page the controls are looked up on the master. When hdnCheckAX is
                // true but the page has a ScriptManager, the session-and-redirect route is used
                // instead of the script.
                if (PageInstance.Master.FindControl("hdnCheckAX") != null && (((HiddenField)PageInstance.Master.FindControl("hdnCheckAX")).Value == "true"))
                {
                    HiddenField hdnstrRTF = (HiddenField)PageInstance.Master.FindControl("HdnStrRTF");
                    HiddenField hdnCheckAX = (HiddenField)PageInstance.Master.FindControl("hdnCheckAX");

                    hdnstrRTF.Value = rtfString;

                    // Unlike the script used without a master, this one has no err check and does
                    // not clear the field afterwards.
                    string strReplace = "objCOUtil.PreviewRTF(document.getElementById('" + hdnstrRTF.ClientID + "').value);";


                    if (ScriptManager.GetCurrent(PageInstance) != null)
                    {
                        HttpContext.Current.Session["RtfFileName"] = new FileInfo(FilePath).Name;
                        HttpContext.Current.Session["RtfString"] = rtfString;
                        HttpContext.Current.Response.Redirect("~/RenlarelRoc/WordReports/RTF.aspx");
                    }
                    else
                        PageInstance.ClientScript.RegisterStartupScript(PageInstance.GetType(), "Script1", strReplace, true);


                }
                else
                {
                    HttpContext.Current.Session["RtfFileName"] = new FileInfo(FilePath).Name;
                    HttpContext.Current.Session["RtfString"] = rtfString;
                    HttpContext.Current.Response.Redirect("~/RenlarelRoc/WordReports/RTF.aspx");
                }
            }
            else
            {
                HttpContext.Current.Session["RtfFileName"] = new FileInfo(FilePath).Name;
                HttpContext.Current.Session["RtfString"] = rtfString;
                HttpContext.Current.Response.Redirect("~/RenlarelRoc/WordReports/RTF.aspx");
            }
        }

        /// <summary>
        /// Writes one table row from a token list, then moves to the next row. \C, \L, \R and \J
        /// set alignment from their second character. \B, \I, \U and \S switch on bold, italic,
        /// underline and strike, and \+N sets font size N. Any other non-empty value is written as
        /// a cell, after which the switched-on styles are turned off and an enlarged size goes back
        /// to 8; alignment is not reset. For "\R", "\B", "\+12", "Total", the cell Total is
        /// right-aligned, bold and 12 point, and the next cell is plain 8 point.
        /// </summary>
        protected void PrintInTable(ref RTFDoc.RTF mRtf, params object[] paramVal)
        {
            string p;
            string fonsiz = "8";
            byte bfonsiz = 0;
            Int16 ctr;
            bool bBold = false, bItalic = false, bUline = false, bLine = false, bfs = false;
            int pr = Convert.ToInt16(paramVal.Length);

            for (ctr = 0; ctr < pr; ctr++)
            {
                p = Convert.ToString(paramVal[ctr]);
                // An empty value clears bold only and writes an empty cell. Italic, underline,
                // strike and size flags carry over to the next non-empty cell.
                if (p == "")
                {
                    bBold = false;
                    mRtf.FontBold(ref bBold);
                    mRtf.TypeTableText(ref p);
                }
                else
                {
                    switch (Convert.ToString(paramVal[ctr]))
                    {
                        case @"\C":
                        case @"\L":
                        case @"\R":
                        case @"\J":
                            string al = Convert.ToString(paramVal[ctr]).Substring(1, 1);
                            mRtf.Alignment(al);
                            break;
                        case @"\B":
                            bBold = true;
                            mRtf.FontBold(ref bBold);
                            break;
                        case @"\I":
                            bItalic = true;
                            mRtf.FontItalic(ref bItalic);
                            break;
                        case @"\U":
                            bUline = true;
                            mRtf.FontUnderline(ref bUline);
                            break;
                        case @"\S":
                            bLine = true;
                            mRtf.FontStrike(ref bLine);
                            break;
                        default:
                            // A bare \+ of length 2 fails this test and is written as text.
                            if (p.Length > 2 && p.Substring(0, 2) == @"\+") //bigger fonts (addition)
                            {
                                bfs = true;
                                fonsiz = p.Substring(2);
                                mRtf.FontSize(ref fonsiz, ref bfonsiz);
                            }
                            else
                            {
                                mRtf.TypeTableText(ref p);
                                if (bBold)
                                {
                                    bBold = false;
                                    mRtf.FontBold(ref bBold);
                                }
                                if (bItalic)
                                {
                                    bItalic = false;
                                    mRtf.FontItalic(ref bItalic);
                                }
                                if (bUline)
                                {
                                    bUline = false;
                                    mRtf.FontUnderline(ref bUline);
                                }
                                if (bLine)
                                {
                                    bLine = false;
                                    mRtf.FontStrike(ref bLine);
                                }
                                if (bfs)
                                {
                                    bfs = false;
                                    fonsiz = "8";
                                    mRtf.FontSize(ref fonsiz, ref bfonsiz);
                                }
                            }
                            break;
                    }
                }
            }
            mRtf.MoveNextRow();
        }

        /// <summary>
        /// Closes objRtf with fresh local flags rather than the fields, and leaves the rtfString
        /// cache untouched.
        /// </summary>
        public string CloseRTFweb()
        {
            byte bOpen = 0;
            byte Appends = 0;
            bool OpenReadOnly = false;
            bool AskForPrint = true;

            return objRtf.closeRTFWeb(ref bOpen, ref Appends, ref OpenReadOnly, ref AskForPrint);
        }
    }
}
