/*
 * Renders a form's saved element rows into an RTF document through objRtf and rtfFunc. SetData
 * walks the rows of one DataTable in order and picks a layout for each row from its control type,
 * its data type and how many '~'-separated label parts it has. Most layouts are label/value
 * tables, but the method also handles radio lists, inline tables, headings and grids. It calls
 * itself for nested row sets taken from the DataSet: "rd" plus an id for repeating parent-row
 * groups, and "grd" plus an id for misc grids. It coordinates those calls through instance fields
 * such as IsParentRowApply, ParentRowLineNo, ParentRowDataID, b_BtnMisc and the border flags. The
 * ref flag TableRunning records whether an RTF table is open, so every branch closes the open
 * table before it starts a different layout.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Xml.XPath;
using System.Data.Common;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Schema;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;

using GstReporting;

namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        /// <summary>
        /// Writes every printable row of _dt into objRtf. ds must hold the side tables looked up by
        /// name: "rd"+id, "grd"+id, "grd_head"+id and "gridheading". The loop index i is also
        /// advanced inside the table and grid branches to consume the child rows they print.
        /// TableRunning is shared by reference with recursive calls, so a table opened or closed in
        /// a nested call is seen by the caller.
        /// </summary>
        private void SetData(DataSet ds, DataTable _dt, ref Boolean TableRunning)
        {
            // Label count of the label/value table that is currently open. It is compared with
            // each row's label count so that rows with the same shape share one table. -1 means no
            // layout is recorded, and 100 or 99 never equal a label count, so the next row always
            // opens a fresh table.
            int iTColumn = -1;
            // In misc-grid mode (b_BtnMisc) this holds the last RowIndex seen and iLIt holds the
            // current one; a change between them starts a new visual row block.
            int iRowIDX = -1;
            int iLIt = -1;
            string strid = "";
            // In parent-row mode, _DataIndex is the current row's group index and _prntDataIdx the
            // last one printed; when they differ, a new numbered group header is written.
            int _DataIndex = 0;
            int _prntDataIdx = -1;
            // Subtracted from the label column width and added to the value column width, so the
            // total width stays the same. Nothing in this method assigns it, so the widths are
            // used as written.
            int _ParentTableId = 0;
            // Values collected while scanning the rows: the legal-heir text used for form 7
            // reference labels, the form 16 GSTIN, legal name and address used to fill the form 16
            // id 10 template, and the form 8 type code that decides which rows and captions
            // appear.
            string _15txtNameOfLegalHeir = "";
            string _5LegalName = "";
            string _5Gstin = "";
            string _5Address = "";
            string _itc18type = "";

            // The loop index is changed inside the body by the table, grid and parent-group
            // branches, which skip over the child rows they have already printed.
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                // Form 16 rows with ids 1, 2 and 4 supply the values substituted into the id 10
                // label at the case 0 branch below. They must come before that row in _dt, or the
                // placeholders are replaced with empty strings.
                if (_dt.Rows[i]["id"].ToString() == "1" && _dt.Rows[i]["FormId"].ToString() == "16")
                {
                    _5Gstin = _dt.Rows[i]["ElementData"].ToString();
                }
                if (_dt.Rows[i]["id"].ToString() == "2" && _dt.Rows[i]["FormId"].ToString() == "16")
                {
                    _5LegalName = _dt.Rows[i]["ElementData"].ToString();
                }
                if (_dt.Rows[i]["id"].ToString() == "4" && _dt.Rows[i]["FormId"].ToString() == "16")
                {
                    _5Address = _dt.Rows[i]["ElementData"].ToString();
                }
                if (_dt.Rows[i]["id"].ToString() == "10")
                {
                    _15txtNameOfLegalHeir = "";
                }
                if (_dt.Rows[i]["id"].ToString() == "14")
                {
                    _DataIndex = 0;
                }

                // Set only during the recursive call for an "rd" table. Each change of DataIndex
                // closes the current table and opens a two-column table whose first cell is a bold
                // running number. For example, DataIndex values 0, 0, 1 print "1)" before the
                // first row and "2)" before the third.
                if (IsParentRowApply)
                {
                    _DataIndex = Convert.ToInt32(_dt.Rows[i]["DataIndex"]);
                    if (_DataIndex != _prntDataIdx)
                    {
                        objRtf.EndTable();

                        // pageorientation 0 selects the narrower pair of widths and any other
                        // value selects the wider pair. The same split is used for every layout
                        // below.
                        if (this.pageorientation == 0)
                            rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 6000, 4000 }));
                        else
                            rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 7000, 7000 }));
                        objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                            ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        // The line number advances after each group header. iTColumn is reset so
                        // the group's first data row is not matched against an earlier layout.
                        TableRunning = true;
                        FontSizeRTF = "10";
                        objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", ParentRowLineNo.ToString() + ")", "" });
                        _prntDataIdx = _DataIndex;
                        ParentRowLineNo++;
                        iTColumn = -1;
                    }
                }

                // Excluded rows are skipped only after the form 16 capture and the parent-group
                // header above, so they can still supply template values and trigger a group
                // number. An empty ExcludeForOut is treated as not excluded.
                if (_dt.Rows[i]["ExcludeForOut"].ToString() != "" && Convert.ToBoolean(_dt.Rows[i]["ExcludeForOut"]))
                {
                    continue;
                }

                // b_BtnMisc is set by the caller while printing a misc grid. Each new RowIndex
                // closes the table, writes an empty line and paragraph, and resets iTColumn so the
                // next element opens its own table.
                if (b_BtnMisc)
                {
                    iLIt = Convert.ToInt16(_dt.Rows[i]["RowIndex"]);
                    if (iLIt != iRowIDX)
                    {
                        objRtf.EndTable();
                        TypeText("");
                        objRtf.NewParaGraph();
                        iTColumn = -1;
                        iRowIDX = iLIt;
                    }
                }

                // Defaults for the conditional-visibility test below: with no MandatoryBaseID the
                // row is always shown.
                int _MandatoryID = 0;
                string _MandatoryVal = "";
                bool _showID = true;

                string v_CtrlType = _dt.Rows[i]["CtrlType"].ToString();
                string v_DataType = _dt.Rows[i]["DataType"].ToString();
                int v_Formid = Convert.ToInt32(_dt.Rows[i]["FormId"]);
                int v_id = Convert.ToInt32(_dt.Rows[i]["Id"]);

                // The form 8 row with id 4 holds the type code. Rows with ids 6, 7 and 22 read it
                // later, so it must precede them in _dt.
                if (v_id == 4 && v_Formid == 8)
                    _itc18type = _dt.Rows[i]["ElementData"].ToString();

                // The type code is compared lower-cased. Rows with id 7 are dropped for types 18c
                // and 18d, and rows with id 22 are dropped for types 18a and 18b, so each type
                // prints only one of the two grids.
                if (v_id == 7 && v_Formid == 8 && (_itc18type.ToLower() == "itc01_18c" || _itc18type.ToLower() == "itc01_18d"))
                {
                    continue;
                }
                if (v_id == 22 && v_Formid == 8 && (_itc18type.ToLower() == "itc01_18a" || _itc18type.ToLower() == "itc01_18b"))
                {
                    continue;
                }
                // Alignment code placed before the value cell in the label/value rows printed by
                // the general branch.
                string BtnTableName = "\\L";

                // The first RowData row with a ParentRowId starts a repeating group. Requiring
                // ParentRowDataID to be 0 stops this branch from running again inside the
                // recursive call, because the field is set before that call. While the field is
                // non-zero, grid ids also get a DataIndex suffix.
                if (_dt.Rows[i]["RowData"].ToString() == "1" && _dt.Rows[i]["ParentRowId"].ToString() != "" && ParentRowDataID == 0)
                {
                    int.TryParse(_dt.Rows[i]["ParentRowId"].ToString(), out ParentRowDataID);
                    if (ParentRowDataID > 0)
                    {
                        // When the group's "rd" table has rows, the group is printed by recursing
                        // over that table in parent-row mode, and the mode and counter are then
                        // restored. The do/while then moves i past every following row with a
                        // positive ParentRowId, because those rows were printed from the "rd"
                        // table. For example, rows 5, 6 and 7 with ParentRowId set and row 8
                        // without leave i at 7, so the loop continues at 8.
                        if (ds.Tables["rd" + ParentRowDataID.ToString()] != null && ds.Tables["rd" + ParentRowDataID.ToString()].Rows.Count > 0)
                        {
                            IsParentRowApply = true;
                            ParentRowLineNo = 1;
                            SetData(ds, ds.Tables["rd" + _dt.Rows[i]["ParentRowId"].ToString()], ref TableRunning);
                            IsParentRowApply = false;
                            ParentRowLineNo = 0;

                            int _paRowId = 0;
                            do
                            {
                                _paRowId = 0;
                                if (_dt.Rows.Count > i + 1 && _dt.Rows[i + 1]["ParentRowId"].ToString() != "")
                                {
                                    int.TryParse(_dt.Rows[i + 1]["ParentRowId"].ToString(), out _paRowId);
                                }
                                if (_paRowId > 0)
                                {
                                    i++;
                                }
                            } while (_paRowId > 0);

                            ParentRowDataID = 0;
                            continue;
                        }
                        else
                        {
                            ParentRowDataID = 0;
                            continue;
                        }
                    }
                }
                // Conditional visibility: the row is shown only if the value of element
                // MandatoryBaseID, read through Inputval, equals one of the '~'-separated
                // MandatoryBaseValues. For example, with "Y~N" and a base value of "N" the row
                // stays visible. A hidden row prints "NA" as its value or is skipped by the
                // general branch.
                if (_dt.Rows[i]["MandatoryBaseID"].ToString() != "")
                    int.TryParse(_dt.Rows[i]["MandatoryBaseID"].ToString(), out _MandatoryID);
                if (_MandatoryID > 0)
                {
                    _MandatoryVal = Inputval(ds, _MandatoryID.ToString());
                    string[] arr = _dt.Rows[i]["MandatoryBaseValues"].ToString().Split('~');
                    _showID = false;
                    for (int j = 0; j < arr.Length; j++)
                    {
                        if (_MandatoryVal == arr[j])
                        {
                            _showID = true;
                            break;
                        }
                    }
                }
                #region << Grid Print>>
                // A misc-grid row prints its nested rows from "grd"+id, with "_"+DataIndex
                // appended inside a parent group. The recursive call runs with all four borders on
                // and b_BtnMisc set. The borders are then set back to false, not to their earlier
                // values. If the grid table is missing or empty, the row falls through to normal
                // printing.
                if (v_DataType == "btnmisc")
                {
                    strid = _dt.Rows[i]["Id"].ToString();
                    if (ParentRowDataID > 0)
                    {
                        strid += "_" + _dt.Rows[i]["DataIndex"].ToString();
                    }
                    if (ds.Tables["grd" + strid] != null && ds.Tables["grd" + strid].Rows.Count > 0)
                    {
                        if (TableRunning)
                        {
                            objRtf.EndTable();
                            TableRunning = false;
                        }
                        TopBorder = BottomBorder = LeftBorder = RightBorder = TableRunning = true;
                        b_BtnMisc = true;
                        SetData(ds, ds.Tables["grd" + strid], ref TableRunning);
                        b_BtnMisc = false;
                        TopBorder = BottomBorder = LeftBorder = RightBorder = false;
                        if (TableRunning)
                        {
                            objRtf.EndTable();
                            TableRunning = false;
                        }
                        objRtf.NewParaGraph();
                        iTColumn = -1;
                        continue;
                    }
                }

                #endregion << Grid Print>>

                // A missing IsInput counts as not an input. A non-input row with a single label
                // part loses its value column further down.
                bool input = false;
                if (_dt.Rows[i]["IsInput"].ToString() != "")
                    input = Convert.ToBoolean(_dt.Rows[i]["IsInput"]);
                int intBlockId = 0;
                if (_dt.Rows[i]["ParentBlockId"].ToString() != "")
                {
                    int.TryParse(_dt.Rows[i]["ParentBlockId"].ToString(), out intBlockId);
                }

                // Only rows that are not inside a positive parent block, not block -2, and whose
                // divStatus is neither 1 nor 3 print a label here. Other rows still reach the grid
                // check at the end of the loop.
                if (intBlockId <= 0 && intBlockId != -2 && _dt.Rows[i]["divStatus"].ToString() != "1" && _dt.Rows[i]["divStatus"].ToString() != "3")
                {
                    string label = _dt.Rows[i]["ElementLabel"].ToString();
                    if (_dt.Rows[i]["ElementLabelOut"].ToString() != "")
                    {
                        label = _dt.Rows[i]["ElementLabelOut"].ToString();
                    }

                    // The label is '~'-separated into indent levels, and the number of parts
                    // decides how many label columns the layout has.
                    string[] lbl = label.Split('~');
                    int navlblcnt = lbl.Length;
                    string data = _dt.Rows[i]["ElementData"].ToString();
                    if (v_CtrlType == "list")
                    {
                        if (_dt.Columns.Contains("ElementDataOut") && _dt.Rows[i]["ElementDataOut"].ToString() != "")
                            data = _dt.Rows[i]["ElementDataOut"].ToString();
                    }
                    if (!_showID && v_CtrlType != "btn")
                    {
                        data = "NA";
                    }
                    // An out_Heading row closes any table and writes its label as a centred, bold,
                    // 12-point paragraph. iTColumn 100 makes the next element open a new table.
                    if (v_DataType == "out_Heading")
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
                        TypeText(label);
                        objRtf.NewParaGraph();
                        objRtf.FontBold(ref bFalse);
                        iTColumn = 100;
                        continue;
                    }
                    // Block -1 labels are templates that alternate text and element ids around
                    // "##$$". For example, "Name ##$$5##$$ and ##$$6" splits into "Name ", "5", "
                    // and ", "6". Even entries are copied as text, and each odd entry is replaced
                    // by the data of the row with that id, giving "Name <data5>  and <data6>".
                    if (intBlockId == -1)
                    {
                        var refLabel = label;
                        string sym = "##$$";
                        var refarr = refLabel.Split(new string[] { sym }, StringSplitOptions.None);
                        var newReflabel = "";
                        for (int j = 0; j < refarr.Length; j = j + 2)
                        {
                            if (newReflabel != "")
                                newReflabel += " ";
                            // Form 7 text has three placeholder spans removed, and the result is
                            // kept in _15txtNameOfLegalHeir before it is appended.
                            if (v_Formid != 7)
                            {
                                newReflabel += refarr[j].Replace("<br>", Environment.NewLine);
                            }
                            else if (v_Formid == 7)
                            {
                                _15txtNameOfLegalHeir = refarr[j].Replace("<span id='AuSignatory'></span>", "");
                                _15txtNameOfLegalHeir = _15txtNameOfLegalHeir.Replace("<span id='Designati'></span>", "");
                                _15txtNameOfLegalHeir = _15txtNameOfLegalHeir.Replace("<span id='LegName'></span>", "");
                                _15txtNameOfLegalHeir = _15txtNameOfLegalHeir.Replace("<br>", Environment.NewLine);
                                newReflabel += _15txtNameOfLegalHeir;
                            }

                            if (refarr.Length > j + 1)
                            {
                                // Each referenced id must match a row in _dt, because the first
                                // match is read without a length check. Data from a CHK control
                                // becomes a [CHK] or [UCHK] marker, using "1" as checked, and the
                                // marker is turned into a tick box when printed.
                                var drRef = _dt.Select("id=" + refarr[j + 1]);
                                data = drRef[0]["ElementData"].ToString();
                                if (dtdirector.Columns.Contains("ElementDataOut") && drRef[0]["ElementDataOut"].ToString() != "")
                                {
                                    data = drRef[0]["ElementDataOut"].ToString();
                                }
                                if (_dt.Columns.Contains("CtrlType") && drRef[0]["CtrlType"].ToString().Trim().ToUpper() == "CHK")
                                {
                                    if (data == "1")
                                        data = "[CHK]";
                                    else
                                        data = "[UCHK]";

                                }
                                data = data.Replace("<br>", Environment.NewLine);
                                newReflabel = newReflabel + " " + data;
                            }
                        }
                        if (TableRunning)
                        {
                            objRtf.EndTable();
                            TableRunning = false;
                        }
                        // With check markers, a two-column table is built. Arrays passed here
                        // without DArrwid hold cumulative right edges ending at TableTotalWidth,
                        // so the first cell is 250 wide. Each text line gets its own row, with a
                        // checked or unchecked box or an empty first cell, followed by the text
                        // with the marker removed.
                        if (newReflabel.Contains("[CHK]") || newReflabel.Contains("[UCHK]"))
                        {
                            rtfFunc.DefineArray(ref ColWidth, new Object[] { 250, TableTotalWidth });
                            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            TableRunning = true;
                            FontSizeRTF = "10";
                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                            string[] s = newReflabel.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                            for (int k = 0; k < s.Length; k++)
                            {
                                objRtf.Alignment("L");
                                if (s[k].Contains("[CHK]"))
                                {
                                    check1 c1 = new check1();
                                    c1.fcheck1(objRtf);
                                }
                                else if (s[k].Contains("[UCHK]"))
                                {
                                    uncheck c1 = new uncheck();
                                    c1.funcheck(objRtf);
                                }
                                else
                                {
                                    TypeTableText("");
                                }
                                s[k] = s[k].Replace("[CHK]", "");
                                s[k] = s[k].Replace("[UCHK]", "");
                                TypeTableText(s[k]);
                                objRtf.MoveNextRow();
                            }
                        }
                        else
                        {
                            // Without markers the whole composed text goes into one full-width
                            // cell. Form 16 id 16 gets an empty row above it.
                            rtfFunc.DefineArray(ref ColWidth, new Object[] { TableTotalWidth });
                            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            TableRunning = true;
                            FontSizeRTF = "10";
                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                            objRtf.Alignment("L");
                            newReflabel = newReflabel.Replace("<br>", Environment.NewLine);
                            newReflabel = newReflabel.Replace("<br/>", Environment.NewLine);
                            if (v_id == 16 && v_Formid == 16)
                            {
                                TypeTableText("");
                                objRtf.MoveNextRow();
                            }
                            TypeTableText(newReflabel);
                            objRtf.MoveNextRow();
                        }
                        objRtf.FontBold(ref bFalse);
                        objRtf.Alignment("L");
                        iTColumn = 100;
                    }
                    /*Printing of Radio-Button*/
                    else if (v_CtrlType == "rdo")
                    {
                        string[] raddata = _dt.Rows[i]["Enum"].ToString().Split('~');
                        int raddatacnt = raddata.Length;
                        int rdcolwidth = 0;
                        if (_dt.Rows[i]["ColumnWidth"].ToString() != "")
                            rdcolwidth = Convert.ToInt16(_dt.Rows[i]["ColumnWidth"]);
                        if (TableRunning)
                        {
                            objRtf.EndTable();
                            TableRunning = false;
                        }
                        if (navlblcnt == 1 && rdcolwidth == 2)
                        {
                            if (this.pageorientation == 0)
                                rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 6000, 500, 1500, 500, 1500 }));
                            else
                                rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 7000, 500, 1500, 500, 4500 }));
                        }
                        else if (navlblcnt == 1)
                        {
                            if (this.pageorientation == 0)
                                rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 6000, 500, 3500 }));
                            else
                                rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 7000, 500, 6500 }));
                        }
                        else if (navlblcnt == 2)
                        {
                            if (this.pageorientation == 0)
                            {
                                if (rdcolwidth == 0)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 5700, 500, 3500 }));
                                else if (rdcolwidth == 2)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 5700, 500, 1500, 500, 1500 }));
                            }
                            else
                            {
                                if (rdcolwidth == 0)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 6700, 500, 6500 }));
                                else if (rdcolwidth == 2)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 6700, 500, 1500, 500, 4500 }));
                            }
                        }
                        else if (navlblcnt == 3)
                        {
                            if (this.pageorientation == 0)
                            {
                                if (rdcolwidth == 0)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 400, 5300, 500, 3500 }));
                                else if (rdcolwidth == 2)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 400, 5300, 500, 1500, 500, 1500 }));
                            }
                            else
                            {
                                if (rdcolwidth == 0)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 400, 6300, 500, 6500 }));
                                else if (rdcolwidth == 2)
                                    rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 400, 6300, 500, 1500, 500, 4500 }));
                            }
                        }
                        objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        TableRunning = true;
                        // Label cells are filled only on the first option row. Later rows get
                        // blank label cells so the option columns stay aligned.
                        for (int rd = 0; rd < raddatacnt; rd++)
                        {
                            for (int k = 0; k < navlblcnt; k++)
                            {
                                FontSizeRTF = "10";
                                objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                                objRtf.Alignment("L");
                                objRtf.FontBold(ref bTrue);
                                if (rd == 0)
                                { TypeTableText(lbl[k]); }
                                else
                                { TypeTableText(""); }
                            }
                            objRtf.FontBold(ref bFalse);
                            if (rdcolwidth == 0)
                            {
                                string[] strdata = raddata[rd].Split('^');
                                if (data == strdata[0])
                                { fcheck1(); }
                                else
                                { 
                                    fUncheck(); }

                                TypeTableText(strdata[1]);
                                objRtf.MoveNextRow();
                            }
                            else
                            {
                                // In two-per-row mode the inner loop uses rd itself and then steps
                                // it back by one to offset the outer increment. With 3 options:
                                // the first row prints options 0 and 1 (rd 2, back to 1, outer ++
                                // gives 2), and the second row prints option 2 alone.
                                for (int col = 0; col < rdcolwidth && rd < raddatacnt; col++)
                                {
                                    string[] strdata = raddata[rd].Split('^');
                                    if (data == strdata[0])
                                    { fcheck1(); }
                                    else
                                    { fUncheck(); }

                                    TypeTableText(strdata[1]);
                                    rd = rd + 1;
                                }
                                rd--;
                                objRtf.MoveNextRow();
                            }
                        }
                        iTColumn = 100;
                        continue;
                    }
                    else if (v_CtrlType == "table")
                    {
                        // Inline tables turn the '~' weights in ColumnWidth into cumulative right
                        // edges, computed from the right so that the last edge is exactly
                        // TableTotalWidth. For weights 1~1~2 and a width of 10000: tot is 4, the
                        // edges are 10000, then 10000-5000=5000, then 5000-2500=2500. Rounding
                        // from integer division therefore falls on the left columns.
                        var colwidth = _dt.Rows[i]["ColumnWidth"].ToString().Split('~');
                        int tot = 0;
                        int c = colwidth.Length;
                        var ColWidth1 = new object[c];
                        for (int tl = 0; tl < c; tl++)
                        {
                            tot += Convert.ToInt32(colwidth[tl]);
                        }
                        for (int j = c - 1; j >= 0; j--)
                        {
                            if (j == (c - 1))
                                ColWidth1[j] = Convert.ToInt32(TableTotalWidth);
                            else
                                ColWidth1[j] = Convert.ToInt32(ColWidth1[j + 1]) - TableTotalWidth * Convert.ToInt32(colwidth[j + 1]) / tot;
                        }
                        if (TableRunning && iTColumn != -1 && iTColumn != navlblcnt)
                        {
                            objRtf.EndTable();
                            TableRunning = false;
                        }

                        strid = _dt.Rows[i]["Id"].ToString();

                        rtfFunc.DefineArray(ref ColWidth, ColWidth1);
                        // This table always has all four borders, whatever the shared border
                        // fields hold.
                        bool bFalse1 = true;
                        objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref bFalse1, ref bFalse1, ref bFalse1, ref bFalse1,
                            ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        TableRunning = true;
                        FontSizeRTF = "10";
                        objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        // Header row: the first label part becomes a left, bold cell and each
                        // later part a centred, bold cell. For example, "A~B" becomes
                        // "\L~\B~A~\C~\B~B", which is split into the codes and texts that
                        // PrintInTable reads.
                        var newReflabel = "\\L~\\B~" + label.Replace("~", "~\\C~\\B~");
                        var arr1 = newReflabel.Split('~');
                        object[] _obj0 = arr1;
                        rtfFunc.PrintInTable(ref objRtf, _obj0);
                        // Moves to the first child row. If that row's ParentTableId is -1, it is
                        // not a table child, so i steps back.
                        i++;
                        if (_dt.Rows.Count > i && _dt.Rows[i]["ParentTableId"].ToString() == "-1")
                        {
                            i--;
                        }
                        bool multirecord = false;
                        if (_dt.Rows.Count > i)
                        {
                            // Every following row whose ParentTableId equals this table's id
                            // becomes one table row. Ids collected in dtIds were already printed
                            // inside an earlier row's cells and are skipped. Once the next row is
                            // not such an id, or the rows run out, dtIds is cleared and
                            // multirecord is set.
                            while (_dt.Rows.Count > i && _dt.Rows[i]["ParentTableId"].ToString() == strid)
                            {

                                if (dtIds.Select("Id = " + _dt.Rows[i]["Id"].ToString()).Length > 0)
                                {
                                    if (_dt.Rows.Count <= i + 1 || dtIds.Select("Id = " + _dt.Rows[i + 1]["Id"].ToString()).Length == 0)
                                    {
                                        multirecord = true;
                                        i++;
                                        dtIds.Rows.Clear();
                                    }
                                    else
                                        i++;
                                    continue;
                                }
                                newReflabel = "";
                                // Each label part becomes one cell. Plain text prints as a left,
                                // bold cell. A part holding "##$$id" prints the referenced row's
                                // data and records that id in dtIds, so the referenced row is not
                                // printed again as its own table row.
                                var arr11 = _dt.Rows[i]["ElementLabel"].ToString().Split('~');
                                for (int k = 0; k < arr11.Length; k++)
                                {

                                    var x = arr11[k].Split(new string[] { "##$$" }, StringSplitOptions.None);
                                    if (x.Length == 1)
                                        newReflabel += "\\L~\\B~" + arr11[k] + "~";
                                    else
                                    {
                                        var dtGr2a = _dt.Select("ID = " + x[1].ToString());
                                        var dtIdsNew = dtIds.NewRow();
                                        dtIdsNew["Id"] = x[1].ToString();
                                        dtIds.Rows.Add(dtIdsNew);
                                        if (dtGr2a.Length > 0)
                                            newReflabel += "\\L~" + dtGr2a[0]["ElementData"].ToString() + "~";
                                    }
                                }
                                // Drops the trailing '~' so the split does not end with an empty
                                // element.
                                newReflabel = newReflabel.Substring(0, (newReflabel.Length - 1));
                                arr1 = newReflabel.Split('~');
                                _obj0 = arr1;
                                rtfFunc.PrintInTable(ref objRtf, _obj0);
                                i++;
                            }
                        }
                        // After the child loop, i usually points at the first row that is not part
                        // of the table. It is stepped back so that the for loop's increment lands
                        // on that row.
                        if (multirecord || _dt.Rows.Count <= i || _dt.Rows[i]["Id"].ToString() != strid)
                        {
                            i--;
                        }
                        dtIds.Rows.Clear();
                        objRtf.EndTable();
                        TableRunning = false;
                        iTColumn = -1;
                        continue;
                    }
                    else if (v_CtrlType != "btn" || (data.Length > 0))
                    {
                        if (_showID)
                        {
                            if (!input && navlblcnt == 1)
                                navlblcnt = 0;
                            // A new table is opened only when the label count differs from the
                            // open layout. Consecutive rows of the same shape, for example two
                            // single-label inputs, share one table.
                            if (iTColumn != navlblcnt)
                            {
                                if (TableRunning && iTColumn != -1 && iTColumn != navlblcnt)
                                {
                                    objRtf.EndTable();
                                    TableRunning = false;
                                }

                                if (v_id == 96 && v_Formid == 14)
                                {
                                    navlblcnt = 0;
                                }
                                // Each extra label level adds a narrow indent column (300, then
                                // 400, then 300 more) ahead of the label column. With more than
                                // four parts ColWidth is left unchanged, and the switch below
                                // prints nothing.
                                if (navlblcnt == 0)
                                { rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { TableTotalWidth })); }
                                else if (navlblcnt == 1)
                                {
                                    if (this.pageorientation == 0)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 6000 - _ParentTableId, 4000 + _ParentTableId }));
                                    else
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 7000 - _ParentTableId, 7000 + _ParentTableId }));
                                }
                                else if (navlblcnt == 2)
                                {
                                    if (this.pageorientation == 0)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 5700 - _ParentTableId, 4000 + _ParentTableId }));
                                    else
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 6700 - _ParentTableId, 7000 + _ParentTableId }));
                                }
                                else if (navlblcnt == 3)
                                {
                                    if (this.pageorientation == 0)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 400, 5300 - _ParentTableId, 4000 + _ParentTableId }));
                                    else
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 400, 6300 - _ParentTableId, 7000 + _ParentTableId }));
                                }
                                else if (navlblcnt == 4)
                                {
                                    if (this.pageorientation == 0)
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 300, 400, 5000 - _ParentTableId, 4000 + _ParentTableId }));
                                    else
                                        rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 300, 300, 400, 6000 - _ParentTableId, 7000 + _ParentTableId }));
                                }
                                objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                                TableRunning = true;
                                FontSizeRTF = "10";
                                objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                            }

                            // A lone "\n" in stored data is expanded to Environment.NewLine before
                            // printing.
                            data = data.Replace("\n", Environment.NewLine);

                            #region <<< PDF >>>

                            switch (navlblcnt)
                            {
                                // Case 0 prints the label alone. Headings use 12 point except on
                                // forms 14 and 15, which keep the current size. The listed form/id
                                // pairs get an empty row first, and form 14 id 97 has "13."
                                // removed from its label. The font goes back to 10 afterwards.
                                case 0:
                                    {
                                        lbl[0] = lbl[0].Replace("<br>", Environment.NewLine);
                                        if (v_CtrlType == "heading")
                                        {
                                            if (v_Formid != 14 && v_Formid != 15)
                                            {
                                                FontSizeRTF = "12";
                                            }
                                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                                            if ((v_id == 32 && v_Formid == 15) || (v_id == 14 && v_Formid == 7)
                                                || (v_id == 17 && v_Formid == 12) || (v_id == 21 && v_Formid == 14) || (v_id == 77 && v_Formid == 14))
                                            {
                                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "" });
                                            }
                                            if (v_id == 97 && v_Formid == 14)
                                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", lbl[0].Replace("13.", "") });
                                            else
                                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", lbl[0] });
                                            FontSizeRTF = "10";
                                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                                        }
                                        else
                                        {
                                            var cellAlign = "\\L";
                                            // The form 16 id 10 label is a template. Its spans are
                                            // filled with the GSTIN, legal name and address
                                            // captured earlier and with today's date, built as day
                                            // + "th day of " + the month name from Return_MonName
                                            // + ", " + year. Extra line breaks are added around
                                            // the result.
                                            if (v_Formid == 16 && v_id == 10)
                                            {
                                                lbl[0] = lbl[0].Replace("<br />", Environment.NewLine);
                                                lbl[0] = Environment.NewLine + lbl[0].Replace("<span id='Gstin'></span>", _5Gstin);
                                                lbl[0] = lbl[0].Replace("<span id='LegalName'></span>", _5LegalName);
                                                lbl[0] = lbl[0].Replace("<span id='Address'></span>", _5Address);
                                                lbl[0] = lbl[0].Replace("<span id='Gstin1'></span>", _5Gstin);

                                                string Datenow = DateTime.Now.Day.ToString() + "th day of " + new clspcommon().Return_MonName(DateTime.Now.Month) + ", " + DateTime.Now.Year.ToString();

                                                lbl[0] = lbl[0].Replace("<span id='Currdate'>30th day of July, 2018</span>", Datenow);
                                                lbl[0] = lbl[0] + Environment.NewLine;
                                            }
                                            rtfFunc.PrintInTable(ref objRtf,
                                                new Object[] { cellAlign, lbl[0] });
                                        }
                                        break;
                                    }
                                // Case 1 prints a bold label and its value. The listed form/id
                                // pairs get an empty two-cell row above them as spacing.
                                case 1:
                                    {
                                        if ((v_id == 1 && v_Formid == 16) || (v_id == 37 && v_Formid == 15) || (v_id == 32 && v_Formid == 15) || (v_id == 1 && v_Formid == 15)
                                            || (v_id == 1 && v_Formid == 8) || (v_id == 22 && v_Formid == 14) || (v_id == 1 && v_Formid == 14) || (v_id == 102 && v_Formid == 14)
                                            || (v_id == 18 && v_Formid == 7) || (v_id == 29 && v_Formid == 5) || (v_id == 41 && v_Formid == 11) || (v_id == 1 && v_Formid == 11)
                                            || (v_id == 1 && v_Formid == 3) || (v_id == 1 && v_Formid == 12) || (v_id == 21 && v_Formid == 12) || (v_id == 37 && v_Formid == 3))
                                        {
                                            rtfFunc.PrintInTable(ref objRtf, new Object[] { "", "" });
                                            rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", lbl[0], BtnTableName, data });
                                        }
                                        else if ((v_id == 12 && v_Formid == 3) || (v_id == 48 && v_Formid == 11))
                                        {
                                            // Attachment rows remove the fixed "Attach .json file
                                            // only" note, and a label or value that still mentions
                                            // ".json" is blanked.
                                            var refLabel12 = lbl[0].Replace("(<b>Attach .json file only</b>)*", "");
                                            if (refLabel12.Contains(".json"))
                                                refLabel12 = "";
                                            if (data.Contains(".json"))
                                                data = "";
                                            rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", refLabel12, BtnTableName, data });
                                        }
                                        else if (v_id == 6 && v_Formid == 8)
                                        {
                                            if (_itc18type.ToLower() == "itc01_18a" || _itc18type.ToLower() == "itc01_18c")
                                            {
                                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", "Date from which liability to pay tax arises under section 9,except section 9 (3) and section 9 (4)" + Environment.NewLine + "[For claim under section 18 (1)(a) and section 18 (1)(c))]", BtnTableName, data });
                                            }
                                            else if (_itc18type.ToLower() == "itc01_18b")
                                            {
                                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", "Date of grant of voluntary registration" + Environment.NewLine + "[For claim under section 18 (1)(b)]", BtnTableName, data });
                                            }
                                            else if (_itc18type.ToLower() == "itc01_18d")
                                            {
                                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", "Date on which goods or services becomes taxable" + Environment.NewLine + "[For claim under section 18 (1)(d)]", BtnTableName, data });
                                            }
                                        }
                                        else
                                        {
                                            rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", lbl[0], BtnTableName, data });
                                        }
                                        break;
                                    }
                                case 2:
                                    {
                                        rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", lbl[0], "\\L", "\\B", lbl[1], BtnTableName, data });
                                        break;
                                    }
                                case 3:
                                    {
                                        rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", lbl[0], "\\L", "\\B", lbl[1], "\\L", "\\B", lbl[2], BtnTableName, data });
                                        break;
                                    }
                                case 4:
                                    {
                                        rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "\\B", lbl[0], "\\L", "\\B", lbl[1], "\\L", "\\B", lbl[2], "\\L", "\\B", lbl[3], BtnTableName, data });
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }

                            #endregion <<PDF print>>
                            // Records the printed layout so the next row can reuse this table if
                            // its label count matches.
                            iTColumn = navlblcnt;
                        }
                    }
                }
                // Reset so the grid block below does not depend on the visibility test above.
                _showID = true;
                #region <<Grid Print>>
                    // Grid rows print, in order: a single-cell title table, an optional
                    // right-aligned header value, an optional grouped header row, the column
                    // header row, one row per filled RowIndex, and an optional total row.
                    if ((v_CtrlType == "btn") && (v_DataType == "btngrid") && _showID)
                    {
                        int navlblcnt = 0; bool b_gr = false; bool b_gstr1EXP = false;
                        int _RNo = 0;
                        if (TableRunning)
                        {
                            if (iTColumn != navlblcnt)
                            {
                                objRtf.EndTable();
                                TableRunning = false;
                            }
                        }
                        strid = _dt.Rows[i]["Id"].ToString();
                        // Form 15 id 7 grids get an extra leading serial-number column; b_gr
                        // drives every adjustment for it below.
                        if (strid == "7" && v_Formid == 15)
                        {
                            b_gr = true;
                        }
                        if (ParentRowDataID > 0)
                        {
                            strid += "_" + _dt.Rows[i]["DataIndex"].ToString();
                        }

                        rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { TableTotalWidth }));
                        objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                            ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        TableRunning = true;
                        if (v_Formid == 11)
                            FontSizeRTF = "9";
                        else FontSizeRTF = "10";
                        objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                        // Form 8 ids 7 and 22 replace their title with the claim caption for the
                        // type code, after an empty row.
                        if (v_Formid == 8 && (v_id == 7 || v_id == 22))
                        {
                            rtfFunc.PrintInTable(ref objRtf, new Object[] { "" });
                            if (_itc18type.ToLower() == "itc01_18a")
                            {
                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "Claim under section 18 (1)(a)" });
                            }
                            else if (_itc18type.ToLower() == "itc01_18b")
                            {
                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "Claim under section 18 (1)(b)" });
                            }
                            else if (_itc18type.ToLower() == "itc01_18c")
                            {
                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "Claim under section 18 (1)(c)" });
                            }
                            else if (_itc18type.ToLower() == "itc01_18d")
                            {
                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", "Claim under section 18 (1)(d)" });
                            }
                        }
                        else if (v_Formid == 15 && v_id == 7)
                        {
                            rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\B", "\\L", _dt.Rows[i]["ElementLabel"].ToString() });
                        }
                        else
                        {
                            rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\L", _dt.Rows[i]["ElementLabel"].ToString() });
                        }

                        // The title table is closed at once, and iTColumn 99 makes sure the next
                        // table check sees a layout change.
                        objRtf.EndTable();
                        TableRunning = false;
                        iTColumn = 99;

                        // If "grd_head"+id has a non-empty first ElementData, it is printed bold
                        // and right-aligned in a full-width table that stays open until the check
                        // before the grid closes it.
                        if (ds.Tables.Contains("grd_head" + strid) && ds.Tables["grd_head" + strid] != null && ds.Tables["grd_head" + strid].Rows.Count > 0)
                        {
                            string data = ds.Tables["grd_head" + strid].Rows[0]["ElementData"].ToString();
                            if (data != "")
                            {
                                TableRunning = true;
                                navlblcnt = 0;
                                rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { TableTotalWidth }));
                                objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                                    ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                                    ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                                if (v_Formid == 11)
                                    FontSizeRTF = "9";
                                else FontSizeRTF = "10";
                                objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\R", "\\B", data });
                            }
                        }

                        // Heading1 is split on '^': part 0 holds the '~' column captions, and part
                        // 1, if present, holds the column indexes that end each grouped header
                        // cell. With a serial column, "Sr No" is added first.
                        string[] arr1 = _dt.Rows[i]["Heading1"].ToString().Split(new Char[] { '^' });
                        if (b_gr)
                        {
                            arr1[0] = "Sr No~" + arr1[0];
                        }
                        string[] arr2 = arr1[0].Split(new Char[] { '~' });

                        if (b_gr)
                        {
                            // With a serial column, 40 is taken off the first width and a width of
                            // 40 is put in front of it. For example, "200~100" becomes
                            // "40~160~100". The new string is written back into the row, so the
                            // change stays in _dt.
                            string[] colwidth = _dt.Rows[i]["ColumnWidth"].ToString().Split(new Char[] { '~' });
                            string gColWidth = "40";
                            for (int j = 0; j < colwidth.Length; j++)
                            {
                                if (j == 0)
                                {
                                    colwidth[j] = Convert.ToString(Convert.ToInt16(colwidth[j]) - Convert.ToInt16(gColWidth));
                                }
                                gColWidth = gColWidth + "~" + colwidth[j];
                            }
                            _dt.Rows[i]["ColumnWidth"] = gColWidth;

                            // The 1-based total-column positions are each shifted by one for the
                            // inserted column. For example, "3~5" becomes "4~6".
                            var arrs = _dt.Rows[i]["Grid_Tot_Cols"].ToString().Split(new Char[] { '~' });
                            if (arrs[0] != "")
                            {
                                string txtTmp = "";
                                for (int j = 0; j < arrs.Length; j++)
                                {
                                    if (j == 0)
                                    {
                                        txtTmp = Convert.ToString(Convert.ToInt16(arrs[j]) + 1);

                                    }
                                    else
                                    {
                                        txtTmp = txtTmp + "~" + Convert.ToString(Convert.ToInt16(arrs[j]) + 1);
                                    }
                                }
                                _dt.Rows[i]["Grid_Tot_Cols"] = txtTmp;
                            }
                        }

                        // Grid widths become cumulative right edges built from the left, with the
                        // last edge forced to TableTotalWidth to absorb rounding. For weights
                        // 40~160~100 and a width of 9000: 1200, 1200+4800=6000, then 9000.
                        var gTotCols = _dt.Rows[i]["Grid_Tot_Cols"].ToString().Split(new Char[] { '~' });
                        var colwidths = _dt.Rows[i]["ColumnWidth"].ToString().Split(new Char[] { '~' });
                        int tot1 = 0;
                        int c1 = colwidths.Length;
                        var ColWidth1 = new object[c1];
                        for (int j = 0; j < c1; j++)
                        {
                            tot1 += Convert.ToInt32(colwidths[j]);
                        }
                        for (int j = 0; j < c1; j++)
                        {
                            if (j == 0)
                                ColWidth1[j] = TableTotalWidth * Convert.ToInt32(colwidths[j]) / tot1;
                            else if (j == c1 - 1)
                                ColWidth1[j] = Convert.ToInt32(TableTotalWidth);
                            else
                                ColWidth1[j] = Convert.ToInt32(ColWidth1[j - 1]) + TableTotalWidth * Convert.ToInt32(colwidths[j]) / tot1;
                        }
                        if (TableRunning && iTColumn != -1 && iTColumn != navlblcnt)
                        {
                            objRtf.EndTable();
                            TableRunning = false;
                        }

                        bool b_t = true;
                        string strCls0 = "";

                        // Grouped header: each index in Heading1 part 1 picks a right edge from
                        // ColWidth1, so each cell spans from the previous index to this one. With
                        // a serial column the indexes shift by one and "0" is added first.
                        if (arr1.Length > 1)
                        {
                            if (b_gr)
                            {
                                var arr11 = arr1[1].Split(new Char[] { '~' });
                                var cnt11 = "0";
                                for (int j = 0; j < arr11.Length; j++)
                                {
                                    cnt11 = cnt11 + "~" + Convert.ToString(Convert.ToInt16(arr11[j]) + 1);
                                }
                                arr1[1] = cnt11;
                            }

                            string[] arrColIdx = arr1[1].Split(new Char[] { '~' });
                            var ColWidth2 = new object[arrColIdx.Length];
                            for (int j = 0; j < arrColIdx.Length; j++)
                            {
                                ColWidth2[j] = ColWidth1[Convert.ToInt16(arrColIdx[j])];
                            }
                            rtfFunc.DefineArray(ref ColWidth, ColWidth2);
                            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref b_t, ref b_t, ref b_t, ref b_t, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                                ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            TableRunning = true;
                            FontSizeRTF = "10";
                            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                            strCls0 = "";
                            // A caption is printed only for a cell that spans more than one
                            // column, taken from the caption at its end index. For indexes 0~3~4:
                            // index 0 is blank, index 3 (previous 0) prints caption 3, and index 4
                            // (previous 3) is blank.
                            for (int j = 0; j < arrColIdx.Length; j++)
                            {
                                bool b_new = true;
                                int iV1 = Convert.ToInt16(arrColIdx[j]);
                                int iV2 = 0;
                                if (j > 0)
                                {
                                    iV2 = Convert.ToInt16(arrColIdx[j - 1]);
                                }
                                if (iV1 == 0 || iV1 - 1 == iV2)
                                {
                                    b_new = false;
                                }
                                strCls0 = strCls0 + "~\\C~\\B~" + (b_new ? arr2[Convert.ToInt16(arrColIdx[j])] : "");
                            }
                            // Removes the leading '~' left by the concatenation so the split
                            // starts with a code.
                            if (strCls0 != "") { strCls0 = strCls0.Substring(1); }
                            var headArr = strCls0.Split('~');
                            object[] headObj = headArr;
                            rtfFunc.PrintInTable(ref objRtf, headObj);
                        }

                        var dtGr = ds.Tables["grd" + strid];
                        // Form 5 ids 6 and 16 add a fixed three-cell header row whose right edges
                        // are columns 3, 8 and 9 of the grid, so these grids need at least ten
                        // columns.
                        if (v_Formid == 5)
                        {
                            if (v_id == 6 || v_id == 16)
                            {
                                rtfFunc.DefineArray(ref ColWidth, new Object[] { ColWidth1[3], ColWidth1[8], ColWidth1[9] });
                                objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref b_t, ref b_t, ref b_t, ref b_t,
                                    ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                                    ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                                rtfFunc.PrintInTable(ref objRtf, new Object[] { "\\C", "\\B", "Opening stock for the tax period (get from Previous month)", "\\B", "\\C", "Outward supply made", "\\B", "\\C", "Closing balance" });
                            }
                        }
                        rtfFunc.DefineArray(ref ColWidth, ColWidth1);
                        objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref b_t, ref b_t, ref b_t, ref b_t,
                            ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        TableRunning = true;
                        if (v_Formid == 11)
                            FontSizeRTF = "9";
                        else FontSizeRTF = "10";
                        objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        strCls0 = "";
                        dtGr.DefaultView.ToTable(true, new string[] { "ElementLabel", "ElementName", "InputOrder" });
                        // The column order comes from the "gridheading" rows whose parentid is
                        // this element's id, sorted by InputOrder. dt2 only records the
                        // ElementName of each column and holds no rows, and the captions form the
                        // bold, centred header row.
                        var dtGr1 = ds.Tables["gridheading"].Select("parentid=" + v_id, "InputOrder");
                        var dt2 = new DataTable();
                        if (b_gr)
                        {
                            dt2.Columns.Add(new DataColumn("ID_162SrNo"));
                            strCls0 = strCls0 + "~\\C~\\B~Sr No";
                        }
                        for (int j = 0; j < dtGr1.Length; j++)
                        {
                            dt2.Columns.Add(new DataColumn(dtGr1[j]["ElementName"].ToString()));
                            string _ElmLbl = dtGr1[j]["ElementLabel"].ToString();
                            strCls0 = strCls0 + "~\\C~\\B~" + _ElmLbl;
                        }
                        if (strCls0 != "") { strCls0 = strCls0.Substring(1); }
                        var arr01 = strCls0.Split('~');
                        object[] _obj0 = arr01;
                        rtfFunc.PrintInTable(ref objRtf, _obj0);

                        // Each distinct RowIndex is one printed row, and a row is printed only
                        // when at least one of its cells has data.
                        DataTable dtGrouping = ds.Tables["grd" + strid].DefaultView.ToTable(true, "RowIndex");
                        DataRow[] dtGrSelRow;
                        bool AllBlank = false;
                        string TotAllrow = "";
                        string TotCapAllrow = "";
                        bool DtgReplece = false;
                        for (int j = 0; j < dtGrouping.Rows.Count; j++)
                        {
                            strCls0 = "";
                            bool BV = false;
                            AllBlank = false;
                            System.Data.DataView dv = ds.Tables["grd" + strid].DefaultView;
                            dv.RowFilter = "RowIndex=" + dtGrouping.Rows[j]["RowIndex"].ToString();
                            dv.Sort = "InputOrder";
                            for (int i5 = 0; i5 < dv.Count; i5++)
                            {
                                if (dv[i5]["ElementData"].ToString() != "")
                                {
                                    BV = true;
                                    break;
                                }
                            }
                            if (BV)
                            {
                                byte rowtype = 0; string boldtype = "";
                                for (int c1g = 0; c1g < dt2.Columns.Count; c1g++)
                                {
                                    // The serial cell is numbered only when the first real column
                                    // of the row has data. The count _RNo runs across the whole
                                    // grid. The lookup expects that column to exist for every
                                    // RowIndex.
                                    if (b_gr && c1g == 0)
                                    {
                                        string strtemp = "";
                                        dtGrSelRow = ds.Tables["grd" + strid].Select("RowIndex=" + dtGrouping.Rows[j]["RowIndex"].ToString() + " and ElementName = '" + dt2.Columns[c1g + 1].ColumnName.ToString() + "'");
                                        if (dtGrSelRow[0]["ElementData"].ToString() != "")
                                        {
                                            _RNo++; strtemp = _RNo.ToString();
                                        }
                                        if (AllBlank)
                                        {
                                            strCls0 += "~";
                                        }
                                        else
                                        {
                                            strCls0 = strCls0 + "~\\R~" + strtemp;
                                        }
                                    }
                                    else
                                    {
                                        // Each cell is found by RowIndex and column ElementName.
                                        // Numeric, percent and decimal values are right-aligned.
                                        // Once a cell with RowType 1 is met, bold applies to the
                                        // rest of that row, because boldtype is not cleared inside
                                        // the column loop.
                                        dtGrSelRow = ds.Tables["grd" + strid].Select("RowIndex=" + dtGrouping.Rows[j]["RowIndex"].ToString() + " and ElementName = '" + dt2.Columns[c1g].ColumnName.ToString() + "'");
                                        string dataType = ""; string ctrlType = "";
                                        string cellAlign = "\\L";
                                        string Enum = "";
                                        if (dtGrSelRow.Length > 0)
                                        {
                                            dataType = dtGrSelRow[0]["DataType"].ToString();
                                            ctrlType = dtGrSelRow[0]["CtrlType"].ToString();
                                            Enum = dtGrSelRow[0]["ENUM"].ToString();
                                            cellAlign = "\\L";
                                        }
                                        if (ds.Tables["grd" + strid].Columns.Contains("RowType"))
                                        {
                                            if (dtGrSelRow.Length > 0)
                                            {
                                                if (dtGrSelRow[0]["RowType"].ToString() != "")
                                                {
                                                    rowtype = Convert.ToByte(dtGrSelRow[0]["RowType"]);
                                                }
                                            }
                                        }
                                        if (rowtype == 1)
                                        {
                                            boldtype = "~\\B";
                                        }
                                        if (AllBlank)
                                        {
                                            cellAlign = "\\C";
                                        }
                                        else
                                        {
                                            if (dataType == "numeric" || dataType == "percent" || dataType == "decimal")
                                            {
                                                cellAlign = "\\R";
                                            }
                                        }
                                        if (dtGrSelRow.Length > 0)
                                        {
                                            string Celldata = dtGrSelRow[0]["ElementData"].ToString();
                                            // Non-empty list cells with an Enum are converted to
                                            // their display text by getGridListData.
                                            if (Celldata.Trim() != "" && ctrlType.Trim().ToLower() == "list" && Enum.Trim() != "")
                                            {
                                                Celldata = getGridListData(Enum, Celldata);
                                            }
                                            if (AllBlank)
                                            {
                                                Celldata = "NIL";
                                            }
                                            strCls0 = strCls0 + "~" + cellAlign + boldtype + "~" + Celldata;
                                        }
                                        else
                                        {
                                            if (AllBlank)
                                            {
                                                strCls0 = strCls0 + "~" + cellAlign + "~NIL";
                                            }
                                            else
                                            {
                                                strCls0 = strCls0 + "~" + cellAlign + "~";
                                            }
                                        }
                                    }
                                }
                                if (strCls0 != "") { strCls0 = strCls0.Substring(1); }
                                arr01 = strCls0.Split('~');
                                _obj0 = arr01;
                                rtfFunc.PrintInTable(ref objRtf, _obj0);

                                if (j == (dtGrouping.Rows.Count - 1))
                                {
                                    if (b_gstr1EXP && TotAllrow != "" && !DtgReplece)
                                    {
                                        string strTT0 = "";
                                        for (int r = 0; r < dt2.Columns.Count; r++)
                                        {
                                            if (r != 0)
                                            {
                                                strTT0 += "~";
                                            }
                                            if (r == 2)
                                            {
                                                strTT0 += "\\L~31-Mar-" + (Convert.ToInt32(System.Web.HttpContext.Current.Session["Roc_FinYear"]) + 1);
                                            }
                                            else if (r == 3 || r == 8)
                                            {
                                                strTT0 += "\\R~" + TotAllrow;
                                            }
                                            else if (r == 4 || r == 9)
                                            {
                                                strTT0 += "\\R~" + TotCapAllrow;
                                            }
                                            else if (r == 6)
                                            {
                                                strTT0 += "-";
                                            }
                                            else
                                            {
                                                strTT0 = strTT0 ?? "";
                                            }
                                        }

                                        arr01 = strTT0.Split('~');
                                        _obj0 = arr01;
                                        rtfFunc.PrintInTable(ref objRtf, _obj0);

                                        TotAllrow = "";
                                    }
                                }

                            }
                        }
                        // Totals row: "Total" goes in the first column, or the second when a
                        // serial column is present; the leading separator then adds an empty first
                        // element. A column is totalled when its 1-based position is in
                        // Grid_Tot_Cols, summing every value in that column that parses as a
                        // decimal. The search resumes from totIdx, so the list must be ascending.
                        // With "3~5", the totals go under positions 3 and 5.
                        if (!AllBlank && gTotCols.Length >= 1 && gTotCols[0] != "")
                        {
                            int startCol = 1;
                            if (b_gr)
                            {
                                strCls0 = "~\\B~\\L~Total";
                                startCol = 2;
                            }
                            else
                            {
                                strCls0 = "\\B~\\L~Total";
                                startCol = 1;
                            }
                            int totIdx = 0;
                            for (int c1g = startCol; c1g < dt2.Columns.Count; c1g++)
                            {
                                bool isTotCol = false;
                                for (int t = totIdx; t < gTotCols.Length; t++)
                                {
                                    if (c1g + 1 == Convert.ToInt16(gTotCols[t]))
                                    {
                                        totIdx = t;
                                        isTotCol = true;
                                        break;
                                    }
                                }
                                decimal dTmp = 0, dTmp1 = 0;
                                if (isTotCol)
                                {
                                    System.Data.DataView dv = ds.Tables["grd" + strid].DefaultView;
                                    dv.RowFilter = "ElementName = '" + dt2.Columns[c1g].ColumnName.ToString() + "'";
                                    for (int i5 = 0; i5 < dv.Count; i5++)
                                    {
                                        if (dv[i5]["ElementData"].ToString() != "" && decimal.TryParse(dv[i5]["ElementData"].ToString(), out dTmp1))
                                            dTmp += dTmp1;
                                    }
                                    strCls0 = strCls0 + "~\\B~\\R~" + dTmp.ToString();
                                }
                                else
                                {
                                    strCls0 = strCls0 + "~";
                                }
                            }
                            arr01 = strCls0.Split('~');
                            _obj0 = arr01;
                            rtfFunc.PrintInTable(ref objRtf, _obj0);
                        }
                        // Closes the grid table, resets the layout marker and starts a new
                        // paragraph before moving on to the next row.
                        objRtf.EndTable();
                        TableRunning = false;
                        iTColumn = -1;
                        objRtf.NewParaGraph();
                        continue;
                    }
                #endregion << Grid Print>>
            }
        }
    }
}
