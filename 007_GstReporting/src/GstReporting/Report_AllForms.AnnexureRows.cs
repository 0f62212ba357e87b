/*
 * Writes a data set of form element rows into an RTF document as a series of tables, handling one
 * row of _dt at a time. Each row's CtrlType, DataType and ParentBlockId pick its layout: a centred
 * heading, a composite sentence with inline field values and check boxes, radio options, a
 * labelled table with its child rows, a plain label/value row, or a bordered grid with optional
 * serial numbers, super-header and totals. Nested sets named "rd", "grd" and "grd_head" plus an id
 * are looked up in ds. Repeated blocks and misc grids are handed to SetData, with instance flags
 * (IsParentRowApply, ParentRowLineNo, ParentRowDataID, b_BtnMisc and the border flags) set only
 * for the length of that call. TableRunning, passed by reference, and the local oldColSpan record
 * whether a table is open and what shape it has, so each branch closes the open table before it
 * builds one of a different shape.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using HtmlAgilityPack;
using System.Web.SessionState;
using System.Security.Cryptography;
using System.Xml.XPath;
using RTFDoc;
using System.Data.OleDb;
using NativeExcel;
using System.Runtime.InteropServices;
using System.Net.Mail;
using GSTRJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ImportExportLibrary;
using System.Data.Common;
using System.Data.SqlTypes;

namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        /// <summary>
        /// Walks _dt in order and writes each visible element to objRtf. The repeated-block, table
        /// and grid branches move the loop index themselves because they consume their child rows.
        /// TableRunning works both ways: on entry it says whether the caller left a table open, and
        /// on exit whether one is still open.
        /// </summary>
        private void SetData_AnnexurA(DataSet ds, DataTable _dt
                                , ref bool TableRunning)
        {
            // oldColSpan is the column count of the table now open, and -1 means there is none to
            // reuse. The values 100 and 99 are set after headings, composite rows, radio blocks
            // and grid titles, so the next plain row, whose count is 0 to 4, always builds its own
            // table. saveColspan keeps the last RowIndex seen while b_BtnMisc is set.
            int oldColSpan = -1, oldColSpanNew = -1, saveColspan = -1;
            // Id of the table or grid being printed. Inside a repeated block it carries a
            // _DataIndex suffix.
            string strTableId = "";
            // DataIndex of the current row while IsParentRowApply is set. It is compared with
            // lngOldParentRowID, whose start value of -1 makes the first row always open a
            // numbered block.
            int lngParentRowID = 0;
            int lngOldParentRowID = -1;
            // Moves width from the last label column to the value column in the plain layouts. At
            // 0 the base widths are used unchanged.
            int lngPreviousHSNLen = 0;
            // Scratch buffer for stripping span placeholders out of composite labels of FormId 7.
            string strHSNSAcCd = "";
            // These three values replace the Gstin, Gstin1, LegalName and Address span
            // placeholders in the label of Id 10 of FormId 16.
            string _strGSTIN_TOT_SUP = "";
            string _strGst1_Lgl_Nm = "";
            string _strGst1_Addr = "";
            // The body also moves i forward, in the repeated-block skip and in the table branch's
            // child loop, each followed by continue or a step back. One pass of this loop can
            // therefore cover several rows.
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                // Two empty paragraphs separate rows that are written outside a table. Rows that
                // go into a running table get no spacing.
                if (i > 0 && !TableRunning)
                {
                    objRtf.NewParaGraph();
                    objRtf.NewParaGraph();
                }
                #region Perform on Parent Row , If Apply
                // IsParentRowApply is set by the RowData branch below only for the length of its
                // SetData call. While it is set, each new DataIndex value starts one numbered
                // repetition.
                if (IsParentRowApply)
                {
                    lngParentRowID = Convert.ToInt32(_dt.Rows[i]["DataIndex"]);
                    // Example: DataIndex values 1, 1, 2 give a '1)' header before the first row
                    // and a '2)' header before the third.
                    if (lngParentRowID != lngOldParentRowID)
                    {
                        // The previous repetition's table is closed before the two-column header
                        // table is opened.
                        objRtf.EndTable();

                        // Header widths depend on the page orientation: 6000 and 4000 in portrait,
                        // 7000 and 7000 in landscape.
                        if (pageorientation == (int)PageOrientation.Portrait)
                        {
                            rtfFunc.DefineArray(ref ColWidth, DArrwid(6000, 4000));
                        }
                        else
                        {
                            rtfFunc.DefineArray(ref ColWidth, DArrwid(7000, 7000));
                        }
                        objRtf.AddTable(ref ColWidth, ref LeftlineRemove,
                            ref RightLIneRemove, ref TopLineDisplay,
                            ref Mergecol1,
                            ref Mergecol2, ref TopBorder, ref BottomBorder,
                            ref LeftBorder, ref RightBorder,
                            ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                            ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin,
                            ref CellBottomMargin, ref KeepRowtogether, inncol,
                            ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                            FontRotateOnMergeRow, ref strShowShadow);
                        TableRunning = true;
                        FontSizeRTF = "10";
                        objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        // Prints the running number, such as '1)', left aligned and bold.
                        // ParentRowLineNo starts at 1 when the block begins.
                        rtfFunc.PrintInTable(ref objRtf, "\\L", "\\B", ParentRowLineNo + ")", "");
                        lngOldParentRowID = lngParentRowID;
                        ParentRowLineNo++;
                        // Setting -1 lets the first plain row after the header add its own table
                        // without closing this one first.
                        oldColSpan = -1;
                    }
                }
                #endregion

                #region Exclude Out if Apply
                // A row is skipped when ExcludeForOut holds true. An empty value counts as not
                // excluded, and any other text that is not a boolean makes Convert.ToBoolean
                // throw.
                if (!(_dt.Rows[i]["ExcludeForOut"].ToString() != "" && Convert.ToBoolean(_dt.Rows[i]["ExcludeForOut"])))
                {
                    #region Create New table after End of Main Row
                    // b_BtnMisc is set only during the btnmisc SetData call below. While it is
                    // set, rows are grouped by RowIndex, and each new RowIndex closes the table
                    // and adds a paragraph, so every group prints as its own block.
                    if (b_BtnMisc)
                    {
                        // saveColspan starts at -1, so the first row always breaks. A RowIndex
                        // outside the Int16 range makes Convert.ToInt16 throw.
                        oldColSpanNew = Convert.ToInt16(_dt.Rows[i]["RowIndex"]);
                        if (oldColSpanNew != saveColspan)
                        {
                            objRtf.EndTable();
                            TypeText("");
                            objRtf.NewParaGraph();
                            oldColSpan = -1;
                            saveColspan = oldColSpanNew;
                        }
                    }
                    #endregion

                    // iIsMndCtrlID stays 0 and bMndFound stays true unless MandatoryBaseID names
                    // another control.
                    int iIsMndCtrlID = 0;
                    string strCurCtrlValue = "";
                    bool bMndFound = true;

                    // FormId and Id are read as Int32. Further down they are compared in fixed
                    // pairs to pick special handling for particular elements.
                    string strCtrlType = _dt.Rows[i]["CtrlType"].ToString();
                    string strDataType = _dt.Rows[i]["DataType"].ToString();
                    int iEleFmId = Convert.ToInt32(_dt.Rows[i]["FormId"]);
                    int iT2Id = Convert.ToInt32(_dt.Rows[i]["Id"]);

                    // Value cells of plain rows are always left aligned.
                    string strAlignment = "\\L";

                    #region Check for RowData-1 Concept
                    // A row with RowData '1' and a ParentRowId starts a repeated block, but only
                    // when ParentRowDataID is 0. That value is an instance field that stays
                    // nonzero for the whole SetData call below, and while it is nonzero this
                    // condition is false.
                    if (_dt.Rows[i]["RowData"].ToString() == "1"
                        && _dt.Rows[i]["ParentRowId"].ToString() != ""
                        && ParentRowDataID == 0)
                    {
                        // A ParentRowId that is not a whole number leaves ParentRowDataID at 0,
                        // and the row falls through to normal handling.
                        int.TryParse(_dt.Rows[i]["ParentRowId"].ToString(), out ParentRowDataID);
                        if (ParentRowDataID > 0)
                        {
                            // The block's rows come from the table named "rd" plus the id. If that
                            // table is missing or empty, the row prints nothing and the block
                            // flags are never set.
                            if (ds.Tables["rd" + ParentRowDataID.ToString()] != null
                                && ds.Tables["rd" + ParentRowDataID.ToString()].Rows.Count > 0)
                            {
                                // Flags are set only around the call. IsParentRowApply turns on
                                // one numbered header per DataIndex, and ParentRowLineNo numbers
                                // those headers from 1.
                                IsParentRowApply = true;
                                ParentRowLineNo = 1;
                                SetData(ds, ds.Tables["rd" + _dt.Rows[i]["ParentRowId"].ToString()], ref TableRunning);
                                IsParentRowApply = false;
                                ParentRowLineNo = 0;
                                // After the block, the rows that follow with a positive
                                // ParentRowId are skipped. Example: rows 5 and 6 with ParentRowId
                                // 3 and row 7 without one leave i at 6, and the continue moves on
                                // to row 7.
                                int iNextParentRowId = 0;
                                do
                                {
                                    iNextParentRowId = 0;
                                    if (_dt.Rows.Count > i + 1 && _dt.Rows[i + 1]["ParentRowId"].ToString() != "")
                                        int.TryParse(_dt.Rows[i + 1]["ParentRowId"].ToString(), out iNextParentRowId);
                                    if (iNextParentRowId > 0)
                                        i++;
                                } while (iNextParentRowId > 0);
                                // Reset so that a later RowData row can start its own block.
                                ParentRowDataID = 0;
                                continue;
                            }
                            // When the block has no data, the RowData row itself is still dropped.
                            ParentRowDataID = 0;
                            continue;
                        }
                    }
                    #endregion

                    #region Check for Mandatory Concept
                    // MandatoryBaseID points at another control whose current value decides
                    // whether this row applies.
                    if (_dt.Rows[i]["MandatoryBaseID"].ToString() != "")
                    {
                        int.TryParse(_dt.Rows[i]["MandatoryBaseID"].ToString(), out iIsMndCtrlID);
                    }

                    if (iIsMndCtrlID > 0)
                    {
                        // MandatoryBaseValues is a '~' list of allowed values, compared exactly
                        // with the value Inputval returns. Example: with the list 'Y~Yes', a
                        // controlling value of 'Yes' keeps the row. A value of 'No' clears
                        // bMndFound, which turns the data into 'NA' and suppresses plain
                        // label/value output.
                        strCurCtrlValue = Inputval(ds, iIsMndCtrlID.ToString());
                        string[] str1 = _dt.Rows[i]["MandatoryBaseValues"].ToString().Split('~');
                        bMndFound = false;
                        for (int j = 0; j < str1.Length; j++)
                        {
                            if (strCurCtrlValue == str1[j])
                            {
                                bMndFound = true;
                                break;
                            }
                        }
                    }
                    #endregion

                    #region btnmisc_Grid

                    // A btnmisc row that has its own non-empty "grd" table is handed whole to
                    // SetData. Without such a table, the row is handled like any other.
                    if (strDataType == "btnmisc")
                    {
                        strTableId = _dt.Rows[i]["Id"].ToString();
                        // Inside a repeated block each repetition owns its grid, named with a
                        // _DataIndex suffix, for example grd12_2.
                        if (ParentRowDataID > 0) strTableId = strTableId + "_" + _dt.Rows[i]["DataIndex"].ToString();
                        if (ds.Tables["grd" + strTableId] != null && ds.Tables["grd" + strTableId].Rows.Count > 0)
                        {
                            if (TableRunning)
                            {
                                objRtf.EndTable();
                                TableRunning = false;
                            }
                            // All four border flags are turned on, and TableRunning is passed in
                            // as true, before the call. Tables added while b_BtnMisc is set are
                            // therefore built with borders.
                            TopBorder = true;
                            BottomBorder = true;
                            LeftBorder = true;
                            RightBorder = true;
                            TableRunning = true;

                            b_BtnMisc = true;
                            SetData(ds, ds.Tables["grd" + strTableId], ref TableRunning);
                            b_BtnMisc = false;


                            // Borders are turned off again so that later tables in this pass are
                            // drawn without them.
                            TopBorder = false;
                            BottomBorder = false;
                            LeftBorder = false;
                            RightBorder = false;


                            // Whatever the nested call left open is closed, a paragraph is added
                            // and oldColSpan is reset, so the next row starts fresh.
                            if (TableRunning)
                            {
                                objRtf.EndTable();
                                TableRunning = false;
                            }
                            objRtf.NewParaGraph();
                            oldColSpan = -1;
                            continue;
                        }
                    }

                    #endregion

                    #region start loop to handle multiple labels
                    string strData = "";
                    bool bNoText = false;
                    // When IsInput is false and there is a single label, the row becomes one
                    // full-width label cell with no value cell. An empty IsInput counts as false.
                    if (_dt.Rows[i]["IsInput"].ToString() != "")
                        bNoText = Convert.ToBoolean(_dt.Rows[i]["IsInput"]);
                    #endregion

                    #region Check its pnmaster or not
                    int iParentBlockIdYN = 0;
                    if (_dt.Rows[i]["ParentBlockId"].ToString() != "")
                    {
                        int.TryParse(_dt.Rows[i]["ParentBlockId"].ToString(), out iParentBlockIdYN);
                    }
                    #endregion

                    #region loop to process elements
                    // Only rows with ParentBlockId empty, 0 or negative (other than -2) are
                    // written. -1 marks a composite row. Positive values, -2, and divStatus '1' or
                    // '3' skip the row entirely.
                    if (iParentBlockIdYN <= 0 && iParentBlockIdYN != -2 && _dt.Rows[i]["divStatus"].ToString() != "1" 
                        && _dt.Rows[i]["divStatus"].ToString() != "3")
                    {

                        // ElementLabelOut, when filled, replaces the label. Its '~' parts become
                        // label columns, so 'A~B' gives iTotalColumn 2.
                        string strLabel1 = _dt.Rows[i]["ElementLabel"].ToString();
                        if (_dt.Rows[i]["ElementLabelOut"].ToString() != "")
                            strLabel1 = _dt.Rows[i]["ElementLabelOut"].ToString();
                        string[] strLableArray = strLabel1.Split('~');
                        int iTotalColumn = strLableArray.Length;

                        // For list controls, ElementDataOut replaces the stored value when that
                        // column exists and is filled.
                        strData = _dt.Rows[i]["ElementData"].ToString();

                        if (strCtrlType == "list" && _dt.Columns.Contains("ElementDataOut")
                            && _dt.Rows[i]["ElementDataOut"].ToString() != "")
                            strData = _dt.Rows[i]["ElementDataOut"].ToString();

                        // A row whose controlling value is not allowed shows 'NA', except for
                        // buttons.
                        if (!bMndFound && strCtrlType != "btn")
                        {
                            strData = "NA";
                        }

                        #region Start If RR Casewise
                        // out_Heading closes any table and writes the label as a bold, centred,
                        // 12-point paragraph after an empty line. oldColSpan 100 forces the next
                        // plain row to open a new table.
                        if (strDataType == "out_Heading")
                        {
                            if (TableRunning)
                            {
                                objRtf.EndTable();
                                TableRunning = false;
                            }

                            FontSizeRTF = "12";
                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                            objRtf.Alignment("C");
                            TypeText("");
                            objRtf.NewParaGraph();
                            objRtf.FontBold(ref bTrue);
                            TypeText(strLabel1);
                            objRtf.NewParaGraph();
                            objRtf.FontBold(ref bFalse);
                            oldColSpan = 100;

                        }
                        else if (iParentBlockIdYN == -1)
                        {
                            // Composite row: the label is split on '##$$'. Even parts are text,
                            // and odd parts are Ids of other rows in _dt whose values are
                            // inserted. Example: 'Name##$$12##$$ dated' gives 'Name', a space and
                            // row 12's value, then a space and ' dated'.
                            string strLabel11 = strLabel1;
                            string strSpltVal = "##$$";
                            string[] arrSpltVal;
                            arrSpltVal = strLabel11.Split(new string[] { strSpltVal }, StringSplitOptions.None);
                            string stFnVal = "";

                            for (int k = 0; k < arrSpltVal.Length; k = k + 2)
                            {
                                if (stFnVal != "")
                                    stFnVal += " ";
                                // For FormId 7, three span placeholders are removed before <br>
                                // becomes a line break. Other forms only convert <br>.
                                if (iEleFmId != 7)
                                  stFnVal += arrSpltVal[k].Replace("<br>", System.Environment.NewLine);
                                else if (iEleFmId == 7)
                                {
                                  strHSNSAcCd = arrSpltVal[k].Replace("<span id='AuSignatory'></span>", "");
                                  strHSNSAcCd = strHSNSAcCd.Replace("<span id='Designati'></span>", "");
                                  strHSNSAcCd = strHSNSAcCd.Replace("<span id='LegName'></span>", "");
                                  strHSNSAcCd = strHSNSAcCd.Replace("<br>", System.Environment.NewLine);
                                  stFnVal += strHSNSAcCd;
                                }
                                if (arrSpltVal.Length > k + 1)
                                {
                                    System.Data.DataRow[] drHdr;
                                    // The referenced Id must exist in _dt, otherwise drHdr[0]
                                    // throws. The filter is built from the label text, so that
                                    // part must be a valid number.
                                    drHdr = _dt.Select("id=" + arrSpltVal[k + 1]);
                                    strData = drHdr[0]["ElementData"].ToString();
                                    // ElementDataOut overrides ElementData when dtdirector has
                                    // that column and the referenced row's value is not empty.
                                    if (dtdirector.Columns.Contains("ElementDataOut")
                                        && drHdr[0]["ElementDataOut"].ToString() != "")
                                    {
                                        strData = drHdr[0]["ElementDataOut"].ToString();
                                    }
                                    if (_dt.Columns.Contains("CtrlType"))
                                    {
                                        // A referenced CHK control becomes the marker [CHK] when
                                        // its value is '1', and [UCHK] otherwise. The markers
                                        // later choose which box is drawn.
                                        if (drHdr[0]["CtrlType"].ToString().Trim().ToUpper() == "CHK")
                                        {
                                            if (strData == "1")
                                                strData = "[CHK]";
                                            else
                                                strData = "[UCHK]";
                                        }
                                    }
                                    strData = strData.Replace("<br>", System.Environment.NewLine);
                                    stFnVal += " " + strData;
                                }
                            }
                            // The composite text always goes into a fresh table, and any open
                            // table is closed first.
                            if (TableRunning)
                            {
                                objRtf.EndTable();
                                TableRunning = false;
                            }
                          // When markers are present, each line of the text becomes a row of a
                          // two-cell table. The narrow first cell holds a checked box, an
                          // unchecked box or nothing, and the second holds the line's text with
                          // the markers removed.
                          if (stFnVal.Contains("[CHK]") || stFnVal.Contains("[UCHK]"))
                          {
                            rtfFunc.DefineArray(ref ColWidth, new object[] { 250, TableTotalWidth });
                            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                              ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder,
                              ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                              ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                              ref CellRightMargin, ref CellTopMargin,
                              ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                              ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            TableRunning = true;

                            FontSizeRTF = "10";
                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                            string strSplitRow11 = "\r\n";
                            string[] awordsRow11;
                            // Lines are split on CRLF, which matches Environment.NewLine on
                            // Windows, the value that <br> was replaced with.
                            awordsRow11 = stFnVal.Split(new string[] { strSplitRow11 }, StringSplitOptions.None); 
                            for (int r = 0; r < awordsRow11.Length; r++)
                            {
                              objRtf.Alignment("L");
                              if (awordsRow11[r].Contains("[CHK]"))
                                new check1().fcheck1(objRtf);
                              else if (awordsRow11[r].Contains("[UCHK]"))
                                new uncheck().funcheck(objRtf);
                              else
                                TypeTableText("");
                              awordsRow11[r] = awordsRow11[r].Replace("[CHK]", "");
                              awordsRow11[r] = awordsRow11[r].Replace("[UCHK]", "");
                              TypeTableText(awordsRow11[r]);
                              // Each line ends its own row, so text with three <br>-separated
                              // lines makes three rows.
                              objRtf.MoveNextRow();
                            }
                          }
                          else
                          {
                            // Without markers, the whole text goes into one full-width cell, and
                            // <br/> is converted here as well.
                            rtfFunc.DefineArray(ref ColWidth, new object[] { TableTotalWidth });
                            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                              ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder,
                              ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                              ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                              ref CellRightMargin, ref CellTopMargin,
                              ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                              ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            TableRunning = true;

                            FontSizeRTF = "10";
                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);


                            objRtf.Alignment("L");
                            stFnVal = stFnVal.Replace("<br>", System.Environment.NewLine);
                            stFnVal = stFnVal.Replace("<br/>", System.Environment.NewLine);
                            // For Id 16 of FormId 16, an empty row is printed first as spacing.
                            if (iT2Id == 16 && iEleFmId == 16)
                            {
                              TypeTableText("");
                              objRtf.MoveNextRow();
                            }
                            TypeTableText(stFnVal);
                            objRtf.MoveNextRow();
                          }

                            // Bold and alignment are reset, and oldColSpan is set to 100 so the
                            // next plain row builds its own table.
                            objRtf.FontBold(ref bFalse);
                            objRtf.Alignment("L");
                            oldColSpan = 100;
                        }
                        else if (strCtrlType == "rdo")
                        {
                            // Radio options come from Enum as '~'-separated 'value^text' pairs.
                            // ColumnWidth, when set, is the number of options per row; the layouts
                            // handle 0 and 2, and Convert.ToInt16 throws on text that is not a
                            // number.
                            string[] strEnum1 = _dt.Rows[i]["Enum"].ToString().Split('~');
                            int iEnumCount = strEnum1.Length;
                            int iColWidth = 0;
                            if (_dt.Rows[i]["ColumnWidth"].ToString() != "")
                            {
                                iColWidth = Convert.ToInt16(_dt.Rows[i]["ColumnWidth"]);
                            }

                            if (TableRunning)
                            {
                                objRtf.EndTable();
                                TableRunning = false;
                            }

                            // The layout is chosen by label count (1 to 3), options per row and
                            // page orientation. Each layout has the label cells, then a box cell
                            // and a text cell per option; for example, two labels with two options
                            // per row give six widths.
                            if (iTotalColumn == 1 && iColWidth == 2)
                            {
                                if (pageorientation == (int)PageOrientation.Portrait)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(6000, 500, 1500, 500, 1500));
                                else
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(7000, 500, 1500, 500, 4500));
                            }
                            else if (iTotalColumn == 1)
                            {
                                if (pageorientation == (int)PageOrientation.Portrait)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(6000, 500, 3500));
                                else
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(7000, 500, 6500));
                            }
                            else if (iTotalColumn == 2)
                            {
                                if (pageorientation == (int)PageOrientation.Portrait)
                                {
                                    if (iColWidth == 0)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 5700, 500, 3500));
                                    else if (iColWidth == 2)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 5700, 500, 1500, 500, 1500));
                                }
                                else
                                {
                                    if (iColWidth == 0)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 6700, 500, 6500));
                                    else if (iColWidth == 2)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 6700, 500, 1500, 500, 4500));
                                }
                            }
                            else if (iTotalColumn == 3)
                            {
                                if (pageorientation == (int)PageOrientation.Portrait)
                                {
                                    if (iColWidth == 0)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 400, 5300, 500, 3500));
                                    else if (iColWidth == 2)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 400, 5300, 500, 1500, 500, 1500));
                                }
                                else
                                {
                                    if (iColWidth == 0)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 400, 6300, 500, 6500));
                                    else if (iColWidth == 2)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 400, 6300, 500, 1500, 500, 4500));
                                }
                            }
                            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                              ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder,
                              ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                              ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                              ref CellRightMargin, ref CellTopMargin,
                              ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                              ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            TableRunning = true;

                            // Each outer pass prints one table row. Its label cells are bold and
                            // filled only on the first row, and blank on the rows below it.
                            for (int j = 0; j < iEnumCount; j++)
                            {
                                for (int k = 0; k < iTotalColumn; k++)
                                {
                                    FontSizeRTF = "10";
                                    objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                                    objRtf.Alignment("L");
                                    objRtf.FontBold(ref bTrue);
                                    if (j == 0)
                                        TypeTableText(strLableArray[k]);
                                    else
                                        TypeTableText("");
                                }
                                objRtf.FontBold(ref bFalse);
                                // One option per row: the option whose value equals strData gets a
                                // checked box, the others an unchecked box, followed by the option
                                // text. stEnum2[1] requires every Enum item to contain '^'.
                                if (iColWidth == 0)
                                {
                                    string[] stEnum2 = strEnum1[j].Split('^');
                                    if (strData == stEnum2[0])
                                        fcheck1();
                                    else
                                        fUncheck();

                                    TypeTableText(stEnum2[1]);
                                    objRtf.MoveNextRow();
                                }
                                else
                                {
                                    // Several options per row: the inner loop takes up to
                                    // iColWidth options by advancing j, and the j - 1 after it
                                    // cancels the outer loop's step. Example: five options at two
                                    // per row give rows holding options 0–1, 2–3 and 4, so the
                                    // last row has fewer cells.
                                    for (int l = 0; l < iColWidth && j < iEnumCount; l++)
                                    {
                                        string[] stEnum3 = strEnum1[j].Split('^');
                                        if (strData == stEnum3[0])
                                            fcheck1();
                                        else
                                            fUncheck();
                                        TypeTableText(stEnum3[1]);
                                        j = j + 1;
                                    }
                                    j = j - 1;
                                    objRtf.MoveNextRow();
                                }
                            }

                            // Marks the radio table as not reusable by plain rows.
                            oldColSpan = 100;
                        }
                        else if (strCtrlType == "table")
                        {
                            // ColumnWidth holds '~'-separated relative widths, each of which must
                            // be numeric. They become cumulative positions computed from the
                            // right, so the last column ends exactly at TableTotalWidth. Example:
                            // width 10000 and '1~2~2' (total 5) give 2000, 6000 and 10000.
                            string[] str1 = _dt.Rows[i]["ColumnWidth"].ToString().Split('~');
                            Int32 iTotChars = 0;
                            int iSize = str1.Length;
                            object[] iChars1 = new object[iSize];

                            for (int k = 0; k < iSize; k++)
                            {
                                iTotChars += Convert.ToInt32(str1[k]);
                            }

                            for (int k = iSize - 1; k >= 0; k--)
                            {
                                if (k == iSize - 1)
                                    iChars1[k] = Convert.ToInt32(TableTotalWidth);
                                else
                                    iChars1[k] = Convert.ToInt32(iChars1[k + 1]) - (TableTotalWidth * Convert.ToInt32(str1[k + 1]) / iTotChars);
                            }

                            // An open table is closed unless it has this column count. A new table
                            // is added either way.
                            if (TableRunning && oldColSpan != -1 && oldColSpan != iTotalColumn)
                            {
                                objRtf.EndTable();
                                TableRunning = false;
                            }

                            strTableId = _dt.Rows[i]["Id"].ToString();
                            rtfFunc.DefineArray(ref ColWidth, iChars1);
                            // bfalse holds true, so the four border arguments turn borders on for
                            // this table.
                            bool bfalse = true;
                            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                              ref Mergecol1, ref Mergecol2, ref bfalse, ref bfalse,
                              ref bfalse, ref bfalse, ref ColumnHeight, ref MergeRowNo,
                              ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                              ref CellRightMargin, ref CellTopMargin,
                              ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                              ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            TableRunning = true;

                            FontSizeRTF = "10";
                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                            char[] awords = new char[1];
                            awords[0] = '~';
                            // Builds the header row tokens: the first label cell is left aligned
                            // and bold, and each later one is centred and bold. Example: the label
                            // 'A~B' becomes \L, \B, A, \C, \B, B.
                            object[] arrColValues1 = ("\\L~\\B~" + strLabel1.Replace("~", "~\\C~\\B~")).Split(awords);
                            rtfFunc.PrintInTable(ref objRtf, arrColValues1);


                            // Moves to the first child row. If there is none, or the next row has
                            // ParentTableId -1, i steps back so that row is not consumed.
                            i++;
                            if (i >= _dt.Rows.Count || _dt.Rows[i]["ParentTableId"].ToString() == "-1")
                                i--;
                            bool bTableValues = false;
                            if (_dt.Rows.Count > i)
                            {
                                // Child rows are the rows that directly follow and whose
                                // ParentTableId equals this table's Id. Each one becomes one table
                                // row.
                                while (i < _dt.Rows.Count && _dt.Rows[i]["ParentTableId"].ToString() == strTableId)
                                {
                                    // Ids in dtIds were already printed inline in an earlier
                                    // child's cell through '##$$', so those rows are skipped. When
                                    // the last of a run of such rows is passed, bTableValues is
                                    // set and dtIds is emptied.
                                    if (dtIds.Select("Id = " +_dt.Rows[i]["Id"].ToString()).Length != 0)
                                    {
                                        if (i + 1 < _dt.Rows.Count && dtIds.Select("Id = " + _dt.Rows[i+1]["Id"].ToString()).Length != 0)
                                        {
                                            i++;
                                            continue;
                                        }
                                        else
                                        {
                                            bTableValues = true;
                                            i++;
                                            dtIds.Rows.Clear();
                                            continue;
                                        }
                                    }

                                    strLabel1 = "";

                                    // Each '~' cell of the child's label is handled in turn. Plain
                                    // text gives a bold left cell. 'text##$$Id' gives a left cell
                                    // holding that row's ElementData in place of the text, and
                                    // records the Id in dtIds so the row is not printed again; if
                                    // no row has that Id, the cell is left out.
                                    string[] str2 = _dt.Rows[i]["ElementLabel"].ToString().Split('~');
                                    for (int k = 0; k < str2.Length; k++)
                                    {
                                        string[] strSplitArray = str2[k].Split(new string[] { "##$$" }, StringSplitOptions.None);
                                        if (strSplitArray.Length == 1)
                                        {
                                            strLabel1 = strLabel1 + "\\L~\\B~" + str2[k] + "~";
                                        }
                                        else
                                        {
                                            DataRow[] dRow = _dt.Select("ID = " + strSplitArray[1].ToString());
                                            DataRow dRowN = dtIds.NewRow();
                                            dRowN["Id"] = strSplitArray[1].ToString();
                                            dtIds.Rows.Add(dRowN);
                                            if (dRow.Length != 0)
                                            {
                                                strLabel1 = strLabel1 + "\\L~" + dRow[0]["ElementData"].ToString() + "~";
                                            }
                                        }
                                    }
                                    // The trailing '~' is dropped before the tokens are split and
                                    // printed.
                                    strLabel1 = strLabel1.Substring(0, strLabel1.Length - 1);

                                    arrColValues1 = strLabel1.Split('~');
                                    rtfFunc.PrintInTable(ref objRtf, arrColValues1);
                                    i++;
                                }
                            }

                            // This step back offsets the increment of the for loop whenever i has
                            // moved past the table row, so the row after the children is printed.
                            // dtIds is emptied so that no Ids carry over to the next table.
                            if (bTableValues || i >= _dt.Rows.Count || _dt.Rows[i]["Id"].ToString() != strTableId) i--;
                            dtIds.Rows.Clear();

                            // The table always ends after its children. oldColSpan -1 makes the
                            // next plain row start fresh.
                            objRtf.EndTable();
                            TableRunning = false;
                            oldColSpan = -1;
                        }
                        #endregion
                        else if (strCtrlType != "btn" || strData.Length > 0)
                        {
                            // Plain label/value row. Buttons print here only when they carry data,
                            // and rows that fail the mandatory check print nothing.
                            if (bMndFound)
                            {
                                if (bNoText == false && iTotalColumn == 1)
                                {
                                    iTotalColumn = 0;
                                }

                                // Consecutive rows with the same column count share one table.
                                // Only a change of count closes it and sets new widths.
                                if (oldColSpan != iTotalColumn)
                                {
                                    if (TableRunning && oldColSpan != -1 && oldColSpan != iTotalColumn)
                                    {
                                        objRtf.EndTable();
                                        TableRunning = false;
                                    }

                                    // Id 96 of FormId 14 is always printed as one full-width cell.
                                    if (iT2Id == 96 && iEleFmId == 14)
                                        iTotalColumn = 0;

                                    // Layout 0 is one full-width cell. Layouts 1 to 4 are label
                                    // cells (the leading ones narrow, 300 or 400 wide) followed by
                                    // a value cell 4000 wide in portrait or 7000 in landscape.
                                    // Counts above 4 get no new widths.
                                    if (iTotalColumn == 0)
                                    {
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(TableTotalWidth));
                                    }
                                    else if (iTotalColumn == 1)
                                    {
                                        if (pageorientation == (int)PageOrientation.Portrait)
                                            rtfFunc.DefineArray(ref ColWidth, DArrwid(6000 - lngPreviousHSNLen, 4000 + lngPreviousHSNLen));
                                        else
                                            rtfFunc.DefineArray(ref ColWidth, DArrwid(7000 - lngPreviousHSNLen, 7000 + lngPreviousHSNLen));
                                    }
                                    else if (iTotalColumn == 2)
                                    {
                                        if (pageorientation == (int)PageOrientation.Portrait)
                                            rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 5700 - lngPreviousHSNLen, 4000 + lngPreviousHSNLen));
                                        else
                                            rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 6700 - lngPreviousHSNLen, 7000 + lngPreviousHSNLen));
                                    }
                                    else if (iTotalColumn == 3)
                                    {
                                        if (pageorientation == (int)PageOrientation.Portrait)
                                            rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 400, 5300 - lngPreviousHSNLen, 4000 + lngPreviousHSNLen));
                                        else
                                            rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 400, 6300 - lngPreviousHSNLen, 7000 + lngPreviousHSNLen));
                                    }
                                    else if (iTotalColumn == 4)
                                    {
                                        if (pageorientation == (int)PageOrientation.Portrait)
                                            rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 300, 400, 5000 - lngPreviousHSNLen, 4000 + lngPreviousHSNLen));
                                        else
                                            rtfFunc.DefineArray(ref ColWidth, DArrwid(300, 300, 400, 6000 - lngPreviousHSNLen, 7000 + lngPreviousHSNLen));
                                    }
                                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                                      ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder,
                                      ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                      ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                                      ref CellRightMargin, ref CellTopMargin,
                                      ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                                      ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                                    TableRunning = true;

                                    FontSizeRTF = "10";
                                    objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                                }

                                // Bare line feeds in the value become full newlines.
                                strData = strData.Replace("\n", System.Environment.NewLine);

                                if (iTotalColumn == 0)
                                {
                                    strLableArray[0] = strLableArray[0].Replace("<br>", System.Environment.NewLine);
                                    // Heading rows print bold and left aligned at 12 point, except
                                    // FormId 14 and 15, which keep the current size. Some
                                    // Id/FormId pairs get an empty row before the heading, and for
                                    // Id 97 of FormId 14 the text '13.' is removed from the label.
                                    if (strCtrlType == "heading")
                                    {
                                        if (iEleFmId != 14 && iEleFmId != 15)
                                            FontSizeRTF = "12";
                                        objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                                        if ((iT2Id == 32 && iEleFmId == 15) ||
                                            (iT2Id == 14 && iEleFmId == 7)
                                            || (iT2Id == 17 && iEleFmId == 12)
                                            || (iT2Id == 21 && iEleFmId == 14)
                                            || (iT2Id == 77 && iEleFmId == 14))
                                        {
                                            rtfFunc.PrintInTable(ref objRtf, new object[] { "" });
                                        }
                                        if (iT2Id == 97 && iEleFmId == 14)
                                        {
                                            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "\\B", strLableArray[0].Replace("13.", "") });
                                        }
                                        else
                                        {
                                            rtfFunc.PrintInTable(ref objRtf, new object[] { "\\L", "\\B", strLableArray[0] });
                                        }
                                        // The size goes back to 10 for the rows after the heading.
                                        FontSizeRTF = "10";
                                        objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                                    }
                                    else
                                    {
                                        string strLabelAlign = "\\L";
                                        // For Id 10 of FormId 16 the label is a template. Its span
                                        // placeholders are replaced with the three GSTIN,
                                        // legal-name and address locals and with the current date,
                                        // and a line break is added before and after it.
                                        if (iEleFmId == 16 && iT2Id == 10)
                                        {
                                            strLableArray[0] = strLableArray[0].Replace("<br />", System.Environment.NewLine);
                                            strLableArray[0] = System.Environment.NewLine + strLableArray[0].Replace("<span id='Gstin'></span>", _strGSTIN_TOT_SUP);
                                            strLableArray[0] = strLableArray[0].Replace("<span id='LegalName'></span>", _strGst1_Lgl_Nm);
                                            strLableArray[0] = strLableArray[0].Replace("<span id='Address'></span>", _strGst1_Addr);
                                            strLableArray[0] = strLableArray[0].Replace("<span id='Gstin1'></span>", _strGSTIN_TOT_SUP);
                                            // The date is built from the day number, 'th day of ',
                                            // the month name from Return_MonName, a comma and the
                                            // year. The suffix is 'th' for every day.
                                            string strPreparedDate1 = DateTime.Now.Day.ToString() + "th day of " + new clspcommon().Return_MonName(DateTime.Now.Month) + ", " + DateTime.Now.Year.ToString();
                                            strLableArray[0] = strLableArray[0].Replace("<span id='Currdate'>30th day of July, 2018</span>", strPreparedDate1);
                                            strLableArray[0] = strLableArray[0] + System.Environment.NewLine;
                                        }
                                        rtfFunc.PrintInTable(ref objRtf, strLabelAlign, strLableArray[0]);
                                    }
                                }
                                else if (iTotalColumn == 1)
                                {
                                    // One label: a bold left label cell, then the value in
                                    // strAlignment.
                                    rtfFunc.PrintInTable(ref objRtf, "\\L",
                                      "\\B", strLableArray[0],
                                        strAlignment, strData);
                                }
                                else if (iTotalColumn == 2)
                                {
                                    rtfFunc.PrintInTable(ref objRtf, "\\L",
                                       "\\B", strLableArray[0], "\\L",
                                       "\\B", strLableArray[1],
                                       strAlignment, strData);
                                }
                                else if (iTotalColumn == 3)
                                {
                                    rtfFunc.PrintInTable(ref objRtf, "\\L",
                                       "\\B", strLableArray[0], "\\L",
                                       "\\B", strLableArray[1], "\\L",
                                       "\\B", strLableArray[2],
                                       strAlignment, strData);
                                }
                                else if (iTotalColumn == 4)
                                {
                                    rtfFunc.PrintInTable(ref objRtf, "\\L",
                                       "\\B", strLableArray[0], "\\L",
                                       "\\B", strLableArray[1], "\\L",
                                       "\\B", strLableArray[2], "\\L",
                                       "\\B", strLableArray[3],
                                       strAlignment, strData);
                                }
                                // Remembered so that the next row with the same count reuses this
                                // table.
                                oldColSpan = iTotalColumn;
                            }
                        }

                        #region btngrid
                        // btngrid is checked after the chain above, not as part of it. A btn row
                        // with non-empty data has therefore already passed through the plain
                        // branch.
                        if (strCtrlType == "btn" && strDataType == "btngrid")
                        {
                            // iTotalColumn 0 means an open table is kept only if the last row left
                            // oldColSpan at 0.
                            iTotalColumn = 0;
                            bool btngrdSrNo = false;
                            int iTotsrnocol = 0;
                            if (TableRunning && oldColSpan != iTotalColumn)
                            {
                                objRtf.EndTable();
                                TableRunning = false;
                            }
                            strTableId = _dt.Rows[i]["Id"].ToString();
                            // A serial-number column is added only for these Id/FormId pairs. The
                            // check is made on the bare Id, before the _DataIndex suffix is added.
                            if (strTableId == "2" && iEleFmId == 20) btngrdSrNo = true;
                            if (strTableId == "13" && iEleFmId == 20) btngrdSrNo = true;
                            if (strTableId == "24" && iEleFmId == 20) btngrdSrNo = true;
                            if (strTableId == "2" && iEleFmId == 21) btngrdSrNo = true;
                            if (ParentRowDataID > 0) strTableId = strTableId + "_" + _dt.Rows[i]["DataIndex"].ToString();

                            // The grid's title goes into its own full-width table, which is closed
                            // straight away. oldColSpan 99 marks that no table is reusable.
                            rtfFunc.DefineArray(ref ColWidth, DArrwid(TableTotalWidth));
                            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove,
                                ref TopLineDisplay,
                              ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder,
                              ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                              ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                              ref CellRightMargin, ref CellTopMargin,
                              ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                              ref TopBotBothBorder, ref CellAlignment,
                              FontRotateOnMergeRow, ref strShowShadow);
                            TableRunning = true;

                            FontSizeRTF = "10";
                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                            rtfFunc.PrintInTable(ref objRtf, "\\L",
                                _dt.Rows[i]["ElementLabel"].ToString());
                            objRtf.EndTable();
                            TableRunning = false;
                            oldColSpan = 99;

                            // If "grd_head" has a non-empty first ElementData, it is printed right
                            // aligned and bold in a full-width table that stays open. The check
                            // before the super-header closes that table, because 99 differs from
                            // 0.
                            if (ds.Tables.Contains("grd_head" + strTableId) &&
                                ds.Tables["grd_head" + strTableId] != null
                                && ds.Tables["grd_head" + strTableId].Rows.Count > 0)
                            {
                                strData = ds.Tables["grd_head" + strTableId].Rows[0]["ElementData"].ToString();
                                if (strData != "")
                                {
                                    TableRunning = true;
                                    iTotalColumn = 0;
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(TableTotalWidth));
                                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove,
                                      ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder,
                                      ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                                      ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                                      ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                                      ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                      ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                                    // FormId 11 uses 9 point for this line, and other forms use
                                    // 10.
                                    if (iEleFmId == 11)
                                    {
                                        FontSizeRTF = "9"; //for open, closing blc and itc at strt 
                                    }
                                    else
                                    {
                                        FontSizeRTF = "10";
                                    }

                                    objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                                    rtfFunc.PrintInTable(ref objRtf, "\\R", "\\B", strData);
                                }
                            }


                            #region Left start heading for grid
                            string[] strColNo = new string[1];
                            string[] stGrid_Tot_Cols = new string[1];
                            // Heading1 has the form 'captions^indices'. The captions are
                            // '~'-separated names of the grid columns, and the optional indices
                            // give the grid column at which each super-header cell ends.
                            string[] nLabel = _dt.Rows[i]["Heading1"].ToString().Split('^');
                            string[] strColWidArry;

                            // With a serial column, 'Sr No' is put first so that caption positions
                            // line up with the shifted column indices.
                            if (btngrdSrNo)
                            {
                                nLabel[0] = "Sr No~" + nLabel[0];
                            }
                            strColWidArry = nLabel[0].Split('~');
                            #region total width

                            if (btngrdSrNo)
                            {
                                // A 40-unit serial column is put in front, and its width is taken
                                // from the first column so the total is unchanged. Example:
                                // '200~100~100' becomes '40~160~100~100'.
                                string[] stColWidSrNo = _dt.Rows[i]["ColumnWidth"].ToString().Split('~');
                                string strColWidSrNo = "40";
                                for (int p = 0; p < stColWidSrNo.Length; p++)
                                {
                                    if (p == 0)
                                    {
                                        stColWidSrNo[p] = Convert.ToString(Convert.ToInt16(stColWidSrNo[p]) - Convert.ToInt16(strColWidSrNo));
                                    }
                                    strColWidSrNo = strColWidSrNo + "~" + stColWidSrNo[p];
                                }
                                // The new widths are written back into the _dt row, so ColumnWidth
                                // holds the shifted value from here on.
                                _dt.Rows[i]["ColumnWidth"] = strColWidSrNo;

                                // Totals positions are 1-based column numbers, and each moves one
                                // place right for the new serial column. Example: '3~4' becomes
                                // '4~5', which is also stored back in the row. An empty value is
                                // left as it is.
                                string[] stGrid_Tot_Cols1 = _dt.Rows[i]["Grid_Tot_Cols"].ToString().Split('~');

                                string strtGrid_Tot_Cols1 = "";
                                if (stGrid_Tot_Cols1[0] != "")
                                {
                                    for (int p = 0; p < stGrid_Tot_Cols1.Length; p++)
                                    {
                                        if (p == 0)
                                        {
                                            strtGrid_Tot_Cols1 = Convert.ToString(Convert.ToInt16(stGrid_Tot_Cols1[p]) + 1);
                                        }
                                        else
                                        {
                                            strtGrid_Tot_Cols1 = strtGrid_Tot_Cols1 + "~" + Convert.ToString(Convert.ToInt16(stGrid_Tot_Cols1[p]) + 1);
                                        }
                                    }
                                    _dt.Rows[i]["Grid_Tot_Cols"] = strtGrid_Tot_Cols1;
                                }
                            }

                            stGrid_Tot_Cols = _dt.Rows[i]["Grid_Tot_Cols"].ToString().Split('~');

                            // Each part of ColumnWidth must be numeric, because it is summed as a
                            // whole number.
                            string[] stColWid = _dt.Rows[i]["ColumnWidth"].ToString().Split('~');
                            Int32 iTotChars = 0;
                            Int32 iSize = stColWid.Length;
                            object[] iChars = new object[iSize];
                            //From R to L calculate the TOTAL WIDTH OF EACH GRID COL.
                            for (int k = 0; k < iSize; k++)
                            {
                                iTotChars += Convert.ToInt32(stColWid[k]);
                            }
                            // Relative widths become cumulative positions from left to right, with
                            // the last set to TableTotalWidth. Example: '40~160~100~100' (total
                            // 400) at width 10000 gives 1000, 5000, 7500 and 10000; a single
                            // column gets the full width.
                            for (int k = 0; k < iSize; k++)
                            {
                                if (k == 0)
                                    iChars[k] = (TableTotalWidth * Convert.ToInt32(stColWid[k]) / iTotChars);
                                else if (k == iSize - 1)
                                    iChars[k] = Convert.ToInt32(TableTotalWidth);
                                else
                                    iChars[k] = Convert.ToInt32(iChars[k - 1]) + (TableTotalWidth * Convert.ToInt32(stColWid[k]) / iTotChars);
                            }
                            #endregion


                            // Closes the grd_head table, if one was opened, before the
                            // super-header is added.
                            if (TableRunning && oldColSpan != -1 && oldColSpan != iTotalColumn)
                            {
                                objRtf.EndTable();
                                TableRunning = false;
                            }

                            // bfalse holds true, so both grid tables below are drawn with all four
                            // borders.
                            bool bfalse = true;
                            string strColNames = "";
                            // The super-header row is printed only when Heading1 has an indices
                            // part.
                            if (nLabel.Length > 1)
                            {
                                #region print columns of tab --left

                                // A serial column shifts the indices: '0' is put first and each
                                // index is raised by one. Example: '1~3' becomes '0~2~4'.
                                if (btngrdSrNo)
                                {
                                    string[] stGrid_Tot_Cols1 = nLabel[1].Split('~');

                                    string d_123 = "0";
                                    string strGrid_Tot_Cols1 = "";
                                    for (int p = 0; p < stGrid_Tot_Cols1.Length; p++)
                                    {
                                        strGrid_Tot_Cols1 = strGrid_Tot_Cols1 + "~" + Convert.ToString(Convert.ToInt16(stGrid_Tot_Cols1[p]) + 1);
                                    }
                                    nLabel[1] = d_123 + strGrid_Tot_Cols1;
                                }

                                // Each super-header cell takes the position of the column its
                                // index names, so one cell can span several grid columns. An index
                                // past the last column throws.
                                strColNo = nLabel[1].Split('~');
                                object[] iChars1 = new object[strColNo.Length];

                                for (int k = 0; k < strColNo.Length; k++)
                                {
                                    iChars1[k] = iChars[Convert.ToInt16(strColNo[k])];
                                }
                                rtfFunc.DefineArray(ref ColWidth, iChars1);

                                objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                                  ref Mergecol1, ref Mergecol2, ref bfalse,
                                  ref bfalse, ref bfalse, ref bfalse, ref ColumnHeight, ref MergeRowNo,
                                  ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                                  ref CellRightMargin, ref CellTopMargin,
                                  ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                                  ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                                TableRunning = true;
                                FontSizeRTF = "10";
                                objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                                // A caption is printed only for a cell that spans more than one
                                // column. Index 0, or an index right after the previous one, gets
                                // a blank cell, and the caption is that of the last column
                                // spanned. Example: '0~2~4' gives blank, the caption of column 2,
                                // then the caption of column 4.
                                for (int k = 0; k < strColNo.Length; k++)
                                {
                                    bool b_spcol = true;
                                    int i_curcol = Convert.ToInt16(strColNo[k]);
                                    int i_prevcol = 0;
                                    if (k > 0)
                                    {
                                        i_prevcol = Convert.ToInt16(strColNo[k - 1]);
                                    }
                                    if (i_curcol == 0)
                                    {
                                        b_spcol = false;
                                    }
                                    else if (i_curcol - 1 == i_prevcol)
                                    {
                                        b_spcol = false;
                                    }
                                    strColNames = strColNames + "~\\C~\\B~" + (b_spcol == true ? strColWidArry[Convert.ToInt16(strColNo[k])] : "");
                                }

                                // Removes the leading '~' so the first token is an alignment code
                                // rather than an empty cell.
                                if (strColNames != "")
                                {
                                    strColNames = strColNames.Substring(1);//remove first ~
                                }
                                object[] arrColValues = strColNames.Split('~');

                                rtfFunc.PrintInTable(ref objRtf, arrColValues);
                                #endregion
                            }
                            #endregion

                            // The main grid table uses every column position.
                            rtfFunc.DefineArray(ref ColWidth, iChars);

                            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay,
                              ref Mergecol1, ref Mergecol2, ref bfalse,
                              ref bfalse, ref bfalse, ref bfalse, ref ColumnHeight, ref MergeRowNo,
                              ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                              ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                              ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                              ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            TableRunning = true;

                            FontSizeRTF = "10";
                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                            strColNames = "";
                            #region grid column labels

                            DataTable dtgridcolspn = ds.Tables["grd" + strTableId]
                                .DefaultView.ToTable(true, "ElementLabel", "ElementName", "InputOrder");

                            // Column headings come from the "gridheading" rows whose parentid is
                            // this element's Id, ordered by InputOrder. Their ElementName values
                            // become the columns of dtheaders1, which serves only as an ordered
                            // list of names for the data and totals loops.
                            DataRow[] dtheaders = ds.Tables["gridheading"].Select("parentid=" + iT2Id, "InputOrder");
                            DataTable dtheaders1 = new DataTable();

                            // The serial column is named ID_162SrNo and captioned 'Sr No'.
                            if (btngrdSrNo)
                            {
                                dtheaders1.Columns.Add(new DataColumn("ID_162SrNo"));
                                strColNames += "~\\C~\\B~Sr No";
                            }
                            for (int k = 0; k < dtheaders.Length; k++)
                            {
                                dtheaders1.Columns.Add(new DataColumn(dtheaders[k]["ElementName"].ToString()));
                                string strConname = dtheaders[k]["ElementLabel"].ToString();
                                strColNames = strColNames + "~\\C~\\B~" + strConname;
                            }

                            if (strColNames != "")
                            {
                                strColNames = strColNames.Substring(1);//remove first ~
                            }
                            object[] arrColValues1 = strColNames.Split('~');
                            rtfFunc.PrintInTable(ref objRtf, arrColValues1);

                            #endregion

                            // One printed row per distinct RowIndex in the grid table.
                            DataTable d2 = ds.Tables["grd" + strTableId]
                                .DefaultView.ToTable(true, "RowIndex");

                            for (int j = 0; j < d2.Rows.Count; j++)
                            {
                                strColNames = "";
                                bool bNonEmpty = false;

                                // The filter is set on the grid table's own DefaultView, and that
                                // view is used only to test whether the row holds any data. A row
                                // whose ElementData values are all empty is not printed.
                                DataView _dv = ds.Tables["grd" + strTableId].DefaultView; ;
                                _dv.RowFilter = "RowIndex=" + d2.Rows[j]["RowIndex"].ToString();
                                _dv.Sort = "InputOrder";
                                //checking data found or not 
                                for (int n = 0; n < _dv.Count; n++)
                                {
                                    if (_dv[n]["ElementData"].ToString() != "")
                                    {
                                        bNonEmpty = true;
                                        break;
                                    }
                                }
                                if (bNonEmpty)
                                {
                                    byte bcolmHeadType = 0;
                                    string scolmHeadLable = "";
                                    for (int dic = 0; dic < dtheaders1.Columns.Count; dic++) //header loop
                                    {
                                        // Serial number: looks at the cell of the first real
                                        // column in this row and numbers the row only when that
                                        // cell is filled. Numbers stay consecutive across rows
                                        // with a blank first column, and iTotsrnocol counts across
                                        // the whole grid.
                                        if (btngrdSrNo && dic == 0)
                                        {
                                            string irelNo123 = "";
                                            DataRow[] drgro123 = ds.Tables["grd" + strTableId]
                                                .Select("RowIndex=" + d2.Rows[j]["RowIndex"].ToString() +
                                                " and ElementName = '" + dtheaders1.Columns[dic + 1].ColumnName
                                                .ToString() + "'");

                                            if (drgro123[0]["ElementData"].ToString() != "")
                                            {
                                                iTotsrnocol = iTotsrnocol + 1;
                                                irelNo123 = iTotsrnocol.ToString();
                                            }

                                            strColNames = strColNames + "~\\R~" + irelNo123;
                                        }
                                        else
                                        {
                                            // Every other cell is found by RowIndex and the
                                            // heading's ElementName. A missing cell prints as an
                                            // empty left-aligned cell.
                                            DataRow[] dr1 = ds.Tables["grd" + strTableId]
                                                .Select("RowIndex=" + d2.Rows[j]["RowIndex"].ToString() +
                                                " and ElementName = '" + dtheaders1.Columns[dic].ColumnName
                                                .ToString() + "'");
                                            string strDatatypeDV = "";
                                            string strMasterAlign = "\\L";
                                            string strCtrlTypeDV = "";
                                            string strEnumDV = "";
                                            if (dr1.Length != 0)
                                            {
                                                strDatatypeDV = dr1[0]["DataType"].ToString();
                                                strCtrlTypeDV = dr1[0]["CtrlType"].ToString();
                                                strEnumDV = dr1[0]["ENUM"].ToString();
                                                strMasterAlign = "\\L";
                                            }
                                            // RowType 1 makes the cell bold. bcolmHeadType and
                                            // scolmHeadLable are reset only once per grid row, so
                                            // every later cell in that row is bold as well.
                                            if (ds.Tables["grd" + strTableId].Columns.Contains("RowType")
                                                && dr1.Length != 0 && dr1[0]["RowType"].ToString() != "")
                                            {
                                                bcolmHeadType = Convert.ToByte(dr1[0]["RowType"]);

                                            }
                                            if (bcolmHeadType == 1)
                                            {
                                                scolmHeadLable = "~\\B";
                                            }
                                            // Numeric, percent and decimal values are right
                                            // aligned.
                                            if (strDatatypeDV == "numeric" || strDatatypeDV == "percent" || strDatatypeDV == "decimal")
                                                strMasterAlign = "\\R";

                                            if (dr1.Length != 0)
                                            {
                                                string strGridData = dr1[0]["ElementData"].ToString();
                                                // Non-empty values of list controls that have an
                                                // Enum are passed through getGridListData before
                                                // printing.
                                                if (strGridData.Trim() != "" && strCtrlTypeDV.Trim().ToLower() == "list" && strEnumDV.Trim() != "")
                                                {
                                                    strGridData = getGridListData(strEnumDV, strGridData);
                                                }
                                                strColNames = strColNames + "~" + strMasterAlign + scolmHeadLable + "~" + strGridData;

                                            }
                                            else
                                            {
                                                strColNames = strColNames + "~" + strMasterAlign + "~";

                                            }
                                        }
                                    }

                                    if (strColNames != "")
                                    {
                                        strColNames = strColNames.Substring(1);//remove first ~
                                    }
                                    object[] arrColValues = strColNames.Split('~');
                                    rtfFunc.PrintInTable(ref objRtf, arrColValues);
                                }

                            }


                            // A totals row is added only when Grid_Tot_Cols names at least one
                            // column.
                            if (stGrid_Tot_Cols.Length >= 1 && stGrid_Tot_Cols[0] != "")
                            {
                                int iTempsrno = 1;
                                strColNames = "";
                                // With a serial column, a leading empty token and a start at index
                                // 2 account for the extra column. Without one, the row starts with
                                // 'Total' and the loop starts at index 1.
                                if (btngrdSrNo)
                                {
                                    strColNames = "~\\B~\\L~" + "Total";
                                    iTempsrno = 2;
                                }
                                else
                                {
                                    strColNames = "\\B~\\L~" + "Total";
                                    iTempsrno = 1;
                                }
                                int stgrid1 = 0;
                                // dtheaders1 columns are 0-based and Grid_Tot_Cols is 1-based, so
                                // column iTemp is totalled when iTemp + 1 is in the list. The
                                // search resumes at the last match, so the list is read in
                                // ascending order. Example without a serial column: '3~4' totals
                                // columns 2 and 3 and leaves column 1 empty.
                                for (int iTemp = iTempsrno; iTemp < dtheaders1.Columns.Count; iTemp++)
                                {

                                    bool ctottru = false;
                                    for (int st1 = stgrid1; st1 < stGrid_Tot_Cols.Length; st1++)
                                    {
                                        if (iTemp + 1 == Convert.ToInt16(stGrid_Tot_Cols[st1]))
                                        {
                                            stgrid1 = st1; ctottru = true;
                                            break;
                                        }

                                    }
                                    decimal dclobaltot = 0, dgridcolvalue23;

                                    if (ctottru)
                                    {
                                        // Sums every ElementData with this ElementName over all
                                        // rows of the grid, not just the printed ones, by setting
                                        // a new filter on the same DefaultView. Empty values and
                                        // values that decimal.TryParse rejects under the current
                                        // culture are ignored.
                                        DataView dgridcol = ds.Tables["grd" + strTableId].DefaultView; ;
                                        dgridcol.RowFilter = "ElementName = '" + dtheaders1.Columns[iTemp].ColumnName.ToString() + "'";
                                        for (int df = 0; df < dgridcol.Count; df++)
                                        {
                                            string d12 = dgridcol[df]["ElementData"].ToString();
                                            if (d12 != "" && decimal.TryParse(d12, out dgridcolvalue23))
                                            { dclobaltot += dgridcolvalue23; }


                                        }

                                        // The total is printed bold and right aligned, formatted
                                        // by decimal.ToString.
                                        strColNames = strColNames + "~\\B~" + "\\R~" + dclobaltot.ToString();

                                    }
                                    else
                                    {
                                        // A column without a total gets an empty token.
                                        strColNames = strColNames + "~";
                                    }

                                }
                                object[] arrColValues = strColNames.Split('~');
                                rtfFunc.PrintInTable(ref objRtf, arrColValues);
                            }



                            // The grid table is closed, and oldColSpan -1 lets the next plain row
                            // open a new one.
                            objRtf.EndTable();
                            TableRunning = false;
                            oldColSpan = -1;
                        }
                        #endregion
                    }
                    #endregion loop to process elements
                }
                #endregion

            }
            return;
        }
    }
}
