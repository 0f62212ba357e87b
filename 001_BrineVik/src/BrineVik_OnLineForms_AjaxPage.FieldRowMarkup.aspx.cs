/*
 * Turns one metadata DataRow that describes a form element into HTML table rows and ASP.NET server
 * controls, and appends them to page-level tables held in fields. GenRow is called once per row,
 * in order, and behaves as a state machine across those calls. divStatus opens and closes a
 * repeating row-data section. ParentTableId groups rows into a nested grid whose row fills up over
 * several items. ParentBlockId splits one label into inline text with embedded controls. Early
 * returns often leave a half-built row in fields (htmlTableRow, htmlCellTableRow,
 * htmlTableCell_Control) that a later call finishes, so reordering the rows or the branches
 * changes the markup that comes out.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using System.Web.Services;

public partial class BrineVik_OnLineForms_AjaxPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    
    /// <summary>
    /// Handles one element row. Depending on state carried in fields, a call may close a pending
    /// grid or section, open one and return, park a grid column for the next row, or build the
    /// caption and control cells and place them. Ids come from the row's ID column, for example
    /// "ID_40", "Hdn_ID_40", "td_40" and "spn_40", so client script can find each control by
    /// element id.
    /// </summary>
    void GenRow(DataRow _dr)
    {
        // sDataIndex becomes the divid attribute of list, radio, text and checkbox controls.
        // Buttons and file uploads use Counter + 1 for divid instead.
        string sDataIndex = "";
        string CaptionStyle = _dr["CaptionStyle"].ToString();
        // Takes the tab number from FormNoTab by dropping "Page", so "Page3" gives "3". An empty
        // tab name falls back to "1".
        sDataIndex = _dr["FormNoTab"].ToString().Replace("Page", "").Trim();
        if (sDataIndex == "") sDataIndex = "1";
        // Each of these numeric columns defaults to 0 when it is empty or does not parse, because
        // TryParse writes 0 on failure. A value of 0 means "not in a grid", "no section marker"
        // and so on in the branches below.
        int ParentTableId_Chld = 0 ; if (_dr["ParentTableId"].ToString() != "") int.TryParse(_dr["ParentTableId"].ToString(), out ParentTableId_Chld);
        int divStatus = 0; if (_dr["divStatus"].ToString() != "") int.TryParse(_dr["divStatus"].ToString(), out divStatus);
        int RowData = 0; if (_dr["RowData"].ToString() != "") int.TryParse(_dr["RowData"].ToString(), out RowData);
        int DataIndex = 0; if (_dr["DataIndex"].ToString() != "") int.TryParse(_dr["DataIndex"].ToString(), out DataIndex);

        // The ParentTableId field holds the ID of the grid header row currently open. The first
        // row whose ParentTableId differs from it closes that grid, and this has to happen before
        // the reset further down clears ColumnsWidth.
        if (ParentTableId > 0 && ParentTableId_Chld != ParentTableId )
        {
            htmlTableRow = new HtmlTableRow();
            int AutoID = 0; if (_dr["AutoID"].ToString() != "") int.TryParse(_dr["AutoID"].ToString(), out AutoID);
            // The wrapper row takes an id one less than the current row's AutoID, so AutoID 57
            // gives "tr_56".
            htmlTableRow.ID = "tr_" + Convert.ToString(AutoID - 1).ToString();
            HtmlTableCell htmlCellTable_Cell = new HtmlTableCell();
            htmlCellTable_Cell.ColSpan = 2;
            // More than 10 columns means the grid was built inside the horizontally scrolling div,
            // so the div is nested instead of the bare table. ColumnsWidth still holds the closed
            // grid's widths at this point.
            if (ColumnsWidth.Length > 10)
            {
                htmlCellDiv.Controls.Add(htmlCellTable);
                htmlCellTable_Cell.Controls.Add(htmlCellDiv);
            }
            else
                htmlCellTable_Cell.Controls.Add(htmlCellTable);
            htmlTableRow.Cells.Add(htmlCellTable_Cell);

            // A grid that closes while a row-data section is open (divStatus 2 or 3) goes into
            // that section's table rather than the main form table.
            if (divStatus == 2 || divStatus == 3)
                htmlRowDataTable.Rows.Add(htmlTableRow);
            else
                htmlTable.Rows.Add(htmlTableRow);

            // Clearing the field stops the rows that follow from trying to close the same grid
            // again.
            ParentTableId = 0;
        }

        // divStatus 1 opens a row-data section. The row only creates the section's table and div,
        // named after CtrlName, and renders no field of its own. The div is attached to the main
        // table only when the closing divStatus 3 row arrives.
        if (divStatus == 1)
        {
            htmlRowDataTable = new HtmlTable();
            htmlRowDataDiv = new HtmlGenericControl("div");
            htmlRowDataDiv.Style.Add("width", "99%");
            htmlRowDataTable.Style.Add("table-layout", "fixed");
            htmlRowDataTable.Style.Add("width", "100%");
            htmlRowDataDiv.Attributes.Add("id", _dr["CtrlName"].ToString());
            htmlRowDataDiv.Attributes.Add("ctrlname", _dr["CtrlName"].ToString());
            // For RowData 1 sections, row_id is "0" until ParentRowDataID has been set by a
            // closing row. After that it is the row's DataIndex when positive. In every other case
            // no row_id attribute is written.
            if (RowData == 1)
            {
                if (ParentRowDataID == 0)
                {
                    htmlRowDataDiv.Attributes.Add("row_id", "0");
                    return;
                }
                if (DataIndex > 0)
                    htmlRowDataDiv.Attributes.Add("row_id", DataIndex.ToString());
            }
            return;
        }
        else if (divStatus == 3)
        {
            // divStatus 3 closes the section. The table goes inside the div, the div goes into a
            // two-column cell, and that cell's row is appended to the main table. The row itself
            // is not rendered.
            htmlTableRow = new HtmlTableRow();
            HtmlTableCell htmlCellRowData_Cell = new HtmlTableCell();
            htmlCellRowData_Cell.ColSpan = 2;
            htmlRowDataDiv.Controls.Add(htmlRowDataTable);
            htmlCellRowData_Cell.Controls.Add(htmlRowDataDiv);
            htmlTableRow.Cells.Add(htmlCellRowData_Cell);
            htmlTable.Rows.Add(htmlTableRow);
            // On the first closing row of a RowData 3 section, a positive ParentRowId is
            // remembered. Sections opened later then take the DataIndex branch for row_id instead
            // of "0".
            if (RowData == 3 && ParentRowDataID == 0)
            {
                int ParentRowId = 0; if (_dr["ParentRowId"].ToString() != "") int.TryParse(_dr["ParentRowId"].ToString(), out ParentRowId);
                if (ParentRowId > 0)
                    ParentRowDataID = ParentRowId;
            }
            
            // Closing a section also ends any grid state, so the next row starts outside a grid.
            if (CellTable == true) CellTable = false;
            ParentTableId = 0;
            return;
        }
        else
        {
            // added for cell table
            if (ParentTableId_Chld == 0)
            {
                // Outside a grid the item arrays hold one element, so the item loop below runs
                // exactly once with j = 0 for a plain row.
                CellTable = false;
                CellTableItems = new string[1];
                ColumnsWidth = new string[1];
                CellTableItemsIndex = 0;
                TotalColumnsWidth = 0;
            }
            else
            {
                // Inside a grid, a new grid row is started only when no column is waiting for its
                // input row (TableInputId is 0).
                CellTable = true;
                if (TableInputId == 0)
                {                    
                    htmlCellTableRow = new HtmlTableRow();
                    htmlCellTableRow.ID = "tr_" + _dr["AutoID"].ToString();
                    string sSeparator = "~";
                    // ElementLabel lists one item per column separated by "~". For example,
                    // "Name~Qty~Rate" gives three cells in this grid row.
                    string[] arrCaptionLabel = _dr["ElementLabel"].ToString().Split(new string[] { sSeparator }, StringSplitOptions.None);
                    CellTableItems = new string[arrCaptionLabel.Length];
                    for (int i = 0; i < arrCaptionLabel.Length; i++)
                        CellTableItems[i] = arrCaptionLabel[i];

                    // Radio rows are excluded because for them ColumnWidth holds RepeatColumns,
                    // not percentages. Widths separated by "~" must be decimals or
                    // Convert.ToDecimal throws. For example, "30~40~30" gives ColumnsWidth
                    // ["30","40","30"] and adds 100 to TotalColumnsWidth, which is reset only when
                    // a row outside any grid arrives.
                    if (_dr["ColumnWidth"].ToString() != "" && _dr["CtrlType"].ToString().ToLower() != "rdo")
                    {
                        string[] arrWidth = _dr["ColumnWidth"].ToString().Split(new string[] { sSeparator }, StringSplitOptions.None);
                        ColumnsWidth = new string[arrWidth.Length];
                        for (int i = 0; i < arrWidth.Length; i++)
                        {
                            TotalColumnsWidth += Convert.ToDecimal(arrWidth[i]);
                            ColumnsWidth[i] = arrWidth[i];
                        }
                    }
                    
                    // ParentTableId -1 marks a grid header row. Its own ID becomes the open grid's
                    // id, and the grid's member rows must carry that id in ParentTableId,
                    // otherwise the check at the top of the method closes the grid.
                    if (ParentTableId_Chld == -1)
                    {
                        int.TryParse(_dr["ID"].ToString(), out ParentTableId);
                        // Heading1 has the form "captions^spans". Captions are separated by "~",
                        // and spans are "~"-separated entries "column-extra" that merge a caption
                        // over the next columns. The value must contain a "^" for arrHead[1] to
                        // exist.
                        if (_dr["Heading1"].ToString() != "")
                        {
                            HtmlTableRow htmlRowTHeading = new HtmlTableRow();
                            htmlCellHTable = new HtmlTable();
                            htmlCellTableHRow = new HtmlTableRow();
                            htmlTableHCell_Caption = new HtmlTableCell();
                            HtmlTableCell htmlTableHCell = new HtmlTableCell();
                                
                            htmlCellHTable.Style.Add("table-layout", "fixed");
                            htmlCellHTable.Style.Add("width", "100%");
                           // this will display table header
                            htmlRowTHeading.Style.Add("background-position", "center -126px");
                            htmlRowTHeading.Style.Add("font-family", "Trebuchet MS, Arial");
                            htmlRowTHeading.Style.Add("font-size", "13px");
                            htmlRowTHeading.Style.Add("font-weight", "bold");
                            htmlRowTHeading.Style.Add("border-bottom", "1px solid #438dc8");
                            htmlRowTHeading.Style.Add("border-top", "1px solid #438dc8");
                            string sHead = _dr["Heading1"].ToString();
                            string sHeading = "";
                            string spanSpec = "";
                            string[] arrHead = sHead.Split('^');
                            // With a "^" present, every pass assigns the same two parts, so
                            // sHeading is the text before the "^" and spanSpec the text after it.
                            for (int h = 0; h < arrHead.Length; h++)
                            {
                                sHeading = arrHead[0];
                                spanSpec = arrHead[1];
                            }
                            string[] arrHeadineOF = sHeading.Split('~');
                            string[] spanEntries = spanSpec.Split('~');


                            // There must be at least as many captions as widths, and each span
                            // entry's first number must parse as Int16, because both are indexed
                            // or converted per column.
                            string[] arrHeadWidth = _dr["ColumnWidth"].ToString().Split(new string[] { sSeparator }, StringSplitOptions.None);
                            // Worked example: widths "20~30~50", captions "A~x~B", spans "0-1". At
                            // q = 0 the span "0-1" matches, so the width becomes 20 + 30 = 50 and
                            // q jumps to 1. The next pass (q = 2) gives caption "B" at 50%. The
                            // merged cell keeps caption "A" but its span id uses the advanced q,
                            // "spn_<ID>_1".
                            for (int q = 0; q < arrHeadWidth.Length; q++)
                            {
                                string spanEntry = "";
                                string HeadingOFColumns = arrHeadineOF[q];
                                string ArrHeadWidths = arrHeadWidth[q];
                                for (int i = 0; i < spanEntries.Length; i++)
                                {
                                    if (Convert.ToInt16(spanEntries[i].Split('-')[0]) == q)
                                    {
                                        spanEntry = spanEntries[i];
                                    }
                                }
                                htmlTableHCell_Caption = new HtmlTableCell();
                                htmlTableHCell_Caption.Align = "Center";
                                htmlTableHCell_Caption.VAlign = "Top";
                                if (spanEntry != "")
                                {
                                    string[] arrCaptionSpan = spanEntry.Split('-');
                                    for (int i10 = 0; i10 < Convert.ToInt16(arrCaptionSpan[1]); i10++)
                                    {
                                     // Merged widths are added as integers here, so header widths
                                     // must be whole numbers even though the column widths above
                                     // accept decimals.
                                     ArrHeadWidths=Convert.ToString(Convert.ToInt32(ArrHeadWidths) + Convert.ToInt32(arrHeadWidth[q + 1 + i10]));
                                    }

                                    q = q + Convert.ToInt16(arrCaptionSpan[1]);
                                }
                                htmlTableHCell_Caption.Width = ArrHeadWidths + "%";
                                htmlTableHCell_Caption.InnerHtml = "<span id='spn_" + this.ID + "_" + q + "' >" + HeadingOFColumns + "</span>";
                                htmlCellTableHRow.Cells.Add(htmlTableHCell_Caption);
                            }

                            htmlCellHTable.Rows.Add(htmlCellTableHRow);

                            htmlTableHCell.ColSpan = 2;
                            htmlTableHCell.Controls.Add(htmlCellHTable);
                            
                            htmlRowTHeading.Cells.Add(htmlTableHCell);

                            // The heading row goes straight into the main table now. The grid's
                            // data table follows later, when the grid is closed, so the heading
                            // renders above it.
                            htmlTable.Rows.Add(htmlRowTHeading);
                        }

                        htmlCellTable = new HtmlTable();
                        // The grid table is named after the header row's ID, for example ID 812
                        // gives "tbl_data_812".
                        htmlCellTable.ID = "tbl_data_" + ParentTableId;
                        htmlCellTable.Attributes.Add("class", "formgrid");
                        htmlCellTable.Style.Add("table-layout", "fixed");
                        htmlCellTable.Style.Add("width", "100%");

                        // Wide grids take 20% per column inside a 99%-wide scrolling div. For
                        // example, 12 columns give a 240% table that scrolls sideways.
                        if (ColumnsWidth.Length > 10)
                        {
                            htmlCellDiv = new HtmlGenericControl("div");
                            htmlCellDiv.Style.Add("overflow-x", "scroll");
                            htmlCellDiv.Style.Add("width", "99%");
                            htmlCellTable.Style.Add("table-layout", "fixed");
                            htmlCellTable.Style.Add("width", Convert.ToString(ColumnsWidth.Length * 20) + "%");
                        }
                        
                    }
                }
            }
        }

        int RowParentBlockId = 0;
        // ParentBlockId -1 opens an inline block, -2 closes it, a positive value marks a member of
        // the open block, and 0 is an ordinary row. Block is true for any nonzero value, but only
        // positive values get past the two early returns below.
        if (_dr["ParentBlockId"].ToString() != "") int.TryParse(_dr["ParentBlockId"].ToString(), out RowParentBlockId);
        if (RowParentBlockId == 0) Block = false; else Block = true;

        // Closing a block appends the shared control cell (the block's text and controls) as the
        // row's only cell. The caption cell is not used.
        if (RowParentBlockId == -2)
        {
            htmlTableRow.Cells.Add(htmlTableCell_Control);
            htmlTable.Rows.Add(htmlTableRow);
            ParentBlockId = 0;
            RowParentBlockId = 0; Block = false;
            return;
        }

        Literal lbl = new Literal();
        // Rows with ParentBlockId 0 or -1 start a fresh row with fresh cells. Block members skip
        // this and keep adding to the cells created by the opening row.
        if (RowParentBlockId <= 0)
        {
            htmlTableRow = new HtmlTableRow();
            htmlTableRow.ID = "tr_" + _dr["AutoID"].ToString();
            htmlTableCell_Caption = new HtmlTableCell();
            htmlTableCell_Control = new HtmlTableCell();

            if (RowParentBlockId == -1)
            {
                // The opening row's ElementLabel, split on "##$$", alternates text and member ids.
                // For example, "Pay##$$501##$$ by cheque ##$$502##$$." gives ["Pay","501"," by
                // cheque ","502","."]. The first text is written now and BlockItemIndex points at
                // the first member id.
                int.TryParse(_dr["ID"].ToString(), out ParentBlockId);
                sHtmlBlock = _dr["ElementLabel"].ToString();
                string sSeparator = "##$$";
                string[] arrItemsCaption = sHtmlBlock.Split(new string[] { sSeparator }, StringSplitOptions.None);
                BlockItems = new string[arrItemsCaption.Length];
                for (int i = 0; i < arrItemsCaption.Length; i++)
                    BlockItems[i] = arrItemsCaption[i];

                htmlTableCell_Control.Style.Add("line-height", "25px");
                htmlTableCell_Control.ColSpan = 2;
                lbl.Text = BlockItems[0];
                htmlTableCell_Control.Align = "Left"; htmlTableCell_Control.VAlign = "Top";
                htmlTableCell_Control.Controls.Add(lbl);
                BlockItemIndex = 1; 
                return;
            }
        }

        // Inside a grid the loop walks the "~" items starting at CellTableItemsIndex. Plain items
        // are rendered with the current row and the walk continues in the same call. Outside a
        // grid it runs once.
        for (int j = CellTableItemsIndex; j < CellTableItems.Length; j++)
        {
            // added for cell table
            if (CellTable)
            {
                htmlTableCell_Caption = new HtmlTableCell();
                htmlTableCell_Control = new HtmlTableCell();

                if (TableInputId == 0)
                {
                    string sSeparator = "##$$";
                    // A grid item "caption##$$id##$$..." reserves its column for a later input
                    // row. This loop body runs at most once, and only when the split has at least
                    // three parts, so "Amount##$$733##$$" sets TableInputId 733 while
                    // "Amount##$$733" is treated as plain text. A non-numeric id makes
                    // Convert.ToInt32 throw.
                    string[] arrCaptionInput = CellTableItems[j].Split(new string[] { sSeparator }, StringSplitOptions.None);
                    for (int i = 1; i < arrCaptionInput.Length - 1; i++)
                    {
                        TableInputId = Convert.ToInt32(arrCaptionInput[i]);
                        break;
                    }
                    if (TableInputId > 0)
                    {
                        if (arrCaptionInput[0].Trim() != "")
                            TableInputCaption = arrCaptionInput[0].Trim();
                        // Returning with CellTableItemsIndex unchanged makes the next call, the
                        // input row, resume at this same column, and its caption is remembered for
                        // display beside the textbox.
                        return;
                    }
                }
            }
            // end added for cell table


            int ParentBlockId_Chld = 0;
            // Despite its name, this is the current row's own ID. It is used for every element id
            // below and for matching block members.
            int.TryParse(_dr["ID"].ToString(), out ParentBlockId_Chld);
            // A block member is rendered only if its ID equals the next id expected in BlockItems.
            // Ids there must fit Int16. A row that arrives out of order renders nothing.
            if (RowParentBlockId <= 0 || ParentBlockId_Chld == Convert.ToInt16(BlockItems[BlockItemIndex]))
            {
                bool IsInput = false; bool.TryParse(_dr["IsInput"].ToString(), out IsInput);
                // mandatory and, further down, isdisabled must hold text Convert.ToBoolean
                // accepts, such as "True" or "false". Other non-empty text throws.
                bool Mandatory = false; if (_dr["mandatory"].ToString() != "" ) Mandatory = Convert.ToBoolean(_dr["mandatory"]);
                string DefaultValOf = "";
                byte DefaultValType = 0;
                // The default value is read only when DefaultValType is present. It must fit a
                // byte (0–255), and 0 disables the defval attributes below.
                if (_dr["DefaultValType"].ToString() != "")
                {
                    DefaultValOf = _dr["DefaultValOf"].ToString();
                    DefaultValType = Convert.ToByte(_dr["DefaultValType"]);
                }

                // CtrlType and DataType are lowercased for matching. The event wiring further down
                // compares the raw CtrlType instead.
                string sInputName = _dr["CtrlType"].ToString().ToLower(); string sInputType = _dr["DataType"].ToString().ToLower();
                int Indent = 0; int.TryParse(_dr["Indent"].ToString(), out Indent);

                // Caption cells are set up only for ordinary rows (ParentBlockId 0). Block members
                // only add controls and text to the shared control cell.
                if (RowParentBlockId == 0)
                {
                    htmlTableRow.ID = "tr_" + _dr["AutoID"].ToString();
                    if (CellTable)
                        htmlTableCell_Caption.Width = ColumnsWidth[j] + "%";
                    else
                    {
                        // Outside a grid an input row splits 50/50 between caption and control. A
                        // non-input row's caption takes the full width across both columns.
                        htmlTableCell_Caption.Width = IsInput ? "50%" : "100%";
                        if (CaptionStyle != "")
                        {
                            string[] CaptionStyle_Arr = null;
                            // CaptionStyle is "property^value" pairs separated by "~", for example
                            // "color^red~font-weight^bold". Each pair needs a "^".
                            foreach (string str in CaptionStyle.ToString().Split('~'))
                            {
                                CaptionStyle_Arr = str.Split('^');
                                htmlTableCell_Caption.Style.Add(CaptionStyle_Arr[0], CaptionStyle_Arr[1]);
                            }
                        }
                            
                        if (!IsInput) htmlTableCell_Caption.ColSpan = 2;
                    }
                    htmlTableCell_Caption.Align = "Left"; htmlTableCell_Caption.VAlign = "Top";
                    if (IsInput)
                    {
                        if (CellTable)
                            htmlTableCell_Control.Width = ColumnsWidth[j] + "%";
                        else
                            htmlTableCell_Control.Width = "50%";
                        htmlTableCell_Control.Align = "Left";
                        htmlTableCell_Caption.InnerHtml = "<span id='spn_" + ParentBlockId_Chld + "' class='clsCaption'>" + _dr["ElementLabel"].ToString() + "</span>";
                        // Indent is applied as 4 px per level, so Indent 3 pads the caption by
                        // 12px.
                        htmlTableCell_Caption.Style.Add("padding-left", Convert.ToString(Indent * 4) + "px");
                    }
                    else
                    {
                        if (CellTable)
                        {
                            // A non-input grid cell shows the grid item text, not ElementLabel. It
                            // is centred when the row defines column widths (as the header row
                            // does) and left-aligned otherwise.
                            if (_dr["ColumnWidth"].ToString() != "")
                                htmlTableCell_Caption.Align = "Center";
                            else
                                htmlTableCell_Caption.Align = "Left";
                            htmlTableCell_Caption.InnerHtml = "<span id='spn_" + ParentBlockId_Chld + "' >" + CellTableItems[j] + "</span>";
                        }
                        else
                        {
                            htmlTableCell_Caption.InnerHtml = "<span id='spn_" + ParentBlockId_Chld + "' >" + _dr["ElementLabel"].ToString() + "</span>";
                            htmlTableCell_Caption.Style.Add("padding-left", Convert.ToString(Indent * 4) + "px");
                        }
                    }
                }

                if (IsInput) htmlTableCell_Control.ID = "td_" + ParentBlockId_Chld;

                if (IsInput)
                {
                    // All candidate controls are created up front and only the ones matching
                    // CtrlType are added to the cell. Attributes set on the others are discarded.
                    // ControlButton serves both the master-page buttons and the file-remove link.
                    LinkButton ButtonCtrl = new LinkButton();
                    LinkButton ControlButton = new LinkButton();
                    LinkButton ControlButton1 = new LinkButton();
                    TextBox InputCtrl = new TextBox();
                    CheckBox CheckCtrl = new CheckBox();
                    HiddenField InputHidCtrl = new HiddenField();
                    DropDownList ListCtrl = new DropDownList();
                    RadioButtonList RadioCtrl = new RadioButtonList();
                    FileUpload BrowseCtrl = new FileUpload();
                    Label LabelCtrl = new Label();

                    bool IsComplexChild = false; bool.TryParse(_dr["IsComplexChild"].ToString(), out IsComplexChild);

                    string sCalculationString = _dr["Calc"].ToString().Trim();
                   
                    int MaaxLength = 0;
                    // A negative maxlength is kept in MaaxLength but not applied to the textbox.
                    // Grid buttons then use its absolute value, so "-15" passes "15" as JVMaxRow
                    // instead of "&MaxRows=".
                    if (_dr["maxlength"].ToString() != "" && int.TryParse(_dr["maxlength"].ToString(), out MaaxLength) && MaaxLength > 0)
                        InputCtrl.MaxLength = MaaxLength;

                    int BtnId = 0; if (_dr["BtnId"].ToString() != "") int.TryParse(_dr["BtnId"].ToString(), out BtnId);

                    // defval and deftype are written only for text, textblock, list, radio and
                    // checkbox controls, where client script can read them.
                    if (DefaultValType > 0)
                    {
                        if (sInputName.Equals("text") || sInputName.Equals("textblock") )
                        {
                            InputCtrl.Attributes.Add("defval", DefaultValOf);
                            InputCtrl.Attributes.Add("deftype", DefaultValType.ToString());
                        }
                        else if (sInputName.Equals("list"))
                        {
                            ListCtrl.Attributes.Add("defval", DefaultValOf);
                            ListCtrl.Attributes.Add("deftype", DefaultValType.ToString());
                        }
                        else if (sInputName.Equals("rdo"))
                        {
                            RadioCtrl.Attributes.Add("defval", DefaultValOf);
                            RadioCtrl.Attributes.Add("deftype", DefaultValType.ToString());
                        }
                        else if (sInputName.Equals("chk"))
                        {
                            CheckCtrl.Attributes.Add("defval", DefaultValOf);
                            CheckCtrl.Attributes.Add("deftype", DefaultValType.ToString());
                        }
                    }

                    if (Mandatory)
                    {
                        if (sInputName.Equals("text") || sInputName.Equals("textblock"))
                        {
                            // The mandatory attribute carries the label without asterisks, so
                            // "Name*" gives "Name". A positive MandatoryBaseID wins over
                            // MandatoryFunction and is written as "<baseid>$<values>".
                            InputCtrl.Attributes.Add("mandatory", _dr["ElementLabel"].ToString().Replace("*", ""));
                            int MandatoryBaseID = 0; if (_dr["MandatoryBaseID"].ToString() != "") int.TryParse(_dr["MandatoryBaseID"].ToString(), out MandatoryBaseID);
                            if (MandatoryBaseID > 0) InputCtrl.Attributes.Add("manbaseval", _dr["MandatoryBaseID"].ToString() + "$" + _dr["MandatoryBaseValues"].ToString());
                            else if (_dr["MandatoryFunction"].ToString() != "") InputCtrl.Attributes.Add("man_fun", _dr["MandatoryFunction"].ToString());
                           
                        }
                        else if (sInputName.Equals("list"))
                            ListCtrl.Attributes.Add("mandatory", _dr["ElementLabel"].ToString().Replace("*", ""));
                        else if (sInputName.Equals("btn"))
                            ButtonCtrl.Attributes.Add("mandatory", _dr["ElementLabel"].ToString().Replace("*", ""));
                        else if (sInputName.Equals("browse"))
                            BrowseCtrl.Attributes.Add("mandatory", _dr["ElementLabel"].ToString().Replace("*", ""));
                    }

                    bool Isdisabled = false; if (_dr["isdisabled"].ToString() != "" && Convert.ToBoolean(_dr["isdisabled"])) Isdisabled = true;
                    if (Isdisabled)
                    {
                        if (sInputName.Equals("text") || sInputName.Equals("textblock"))
                            InputCtrl.Attributes.Add("disabled", "disabled");
                        else if (sInputName.Equals("list"))
                            ListCtrl.Attributes.Add("disabled", "disabled");
                        else if (sInputName.Equals("btn"))
                            ButtonCtrl.Attributes.Add("disabled", "disabled");
                        else if (sInputName.Equals("browse"))
                            BrowseCtrl.Attributes.Add("disabled", "disabled");
                    }
                   
                    // Buttons with the seven master/import DataTypes show ControlButton. The rest
                    // show ButtonCtrl, so text and ids set on the unused button have no effect.
                    if (sInputName.Equals("btn"))
                    {
                        ButtonCtrl.ID = "ID_" + ParentBlockId_Chld.ToString();
                        ButtonCtrl.Attributes.Add("divid", Convert.ToString(Counter + 1));
                        ButtonCtrl.Attributes.Add("EId", "eid_" + ParentBlockId_Chld.ToString());
                        if (sInputType.Equals("btngrid"))
                            ButtonCtrl.Text = "Click Here";
                        else if (sInputType.Equals("btnshow"))
                            ButtonCtrl.Text = "Show Details";
                        else if (sInputType.Equals("btnaddress"))
                            ButtonCtrl.Text = "Import Address";
                        else if (sInputType.Equals("btnclk"))
                            ButtonCtrl.Text = "";
                        else
                            ButtonCtrl.Text = "Click Here";
                        ButtonCtrl.CssClass = "BttnComplexStyle";
                        if (sInputType.Equals("btnmaster_cap") || sInputType.Equals("btnmaster_dir") || sInputType.Equals("btnmaster_mem") || sInputType.Equals("btnmaster_meet") || sInputType.Equals("btn_imp") || sInputType.Equals("btnmaster_chg") || sInputType.Equals("btnmaster_audi"))
                            htmlTableCell_Control.Controls.Add(ControlButton);
                        else
                            htmlTableCell_Control.Controls.Add(ButtonCtrl);

                        if (sInputType.Equals("btngrid"))
                        {
                            // grid open here
                            string MaxRow = "";
                            string JVMaxRow = "";
                            // Example: FormId 12, SrNo 3, Id 40 and maxlength 25 open
                            // "AllFormsGrid.htm?FormId=12&SrNo=3&Id=40&bBack=true&MaxRows=25". The
                            // call's return value is stored in ShowGrid_RetVal.
                            if (MaaxLength > 0)
                                MaxRow = "&MaxRows=" + Convert.ToString(MaaxLength);
                            else if (MaaxLength < 0)
                                JVMaxRow = Convert.ToString(MaaxLength).Replace("-", "");
                            string NameSpace1 = "";
                            ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + "ShowGrid_RetVal=ShowGrid('AllFormsGrid.htm?FormId=" + _dr["FormId"].ToString() + "&SrNo=" + SrNo.ToString() + "&Id=" + _dr["Id"].ToString() + "&bBack=true" + MaxRow + "',this,'" + JVMaxRow + "'); " + NameSpace1 + " return false;";
                        }
                        else if (sInputType.Equals("btnmisc") || sInputType.Equals("btnmisc_di") || sInputType.Equals("btnmisc_tbl"))
                            ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + _dr["NameSpace"].ToString() + "({FormId:" + _dr["FormId"].ToString() + ",SrNo:" + SrNo.ToString() + ",DataIndex:" + _dr["DataIndex"].ToString() + ",Id:" + _dr["Id"].ToString() + "}); return false;";
                        else if (sInputType.Equals("btnattach"))
                        {
                            // AttachNo is a field, so each attach button rendered in the page gets
                            // the next sequence number in its OpenChild call.
                            AttachNo++;
                            ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + "OpenChild('" + ChildFormId.ToString() + "','" + SrNo + "','" + FormId.ToString() + "','" + AttachNo.ToString() + "','" + Convert.ToString(CurTabIndex) + "'); return false;";
                        }
                        else if (sInputType.Equals("btnattach_print"))
                        {
                            // One specific form/element pair gets its own caption for the print
                            // button.
                            if (FormId==142 &&  ParentBlockId_Chld == 926)
                                ButtonCtrl.Text="FORMAT MGT 8";
                            ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + "OpenAttach('" + FormId.ToString() + "','" + SrNo + "'); return false;";
                        }
                        else if (sInputType.Equals("btnaddress"))
                            ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + "ImportMasterAddress('" + this.ClientID + "','" + _dr["ImportCols"].ToString() + "'); return false;";
                        else if (sInputType.Equals("btn_imp"))
                        {
                            if (FormId==142 && ParentBlockId_Chld == 1019)
                            ControlButton.Text = "Import from RenlarelBal";
                            ControlButton.Attributes["onClick"] = ControlButton.Attributes["onClick"] + "ImportData('" + FormId.ToString() + "','" + ParentBlockId_Chld + "'); return false;";
                        }
                        else if (sInputType.Equals("btnmaster_cap"))
                        {
                            ControlButton.Text = "Capital Master";
                            // Each master button stores in Session the URL that leads back to this
                            // form, with a fixed tab for some masters, before OpenPage leaves for
                            // the master page.
                            Session["Exit_Roc_Capital"] = "../Forms_Auto/AllForms.aspx?FormID=" + FormId + "&SrNo=" + SrNo +"&TabIndex=2";
                            ControlButton.Attributes["onClick"] = ControlButton.Attributes["onClick"] + "return OpenPage('../Capital/ShareCapital.aspx');";
                            
                        }
                        else if (sInputType.Equals("btnmaster_dir"))
                        {
                            ControlButton.Text = "Director Master";
                            string tabindex = "";
                            Session["Exit_Roc_Director"] = "../Forms_Auto/AllForms.aspx?FormID=" + FormId + "&SrNo=" + SrNo + tabindex ;
                            ControlButton.Attributes["onClick"] = ControlButton.Attributes["onClick"] + "return OpenPage('../Director/DirectorList.aspx');";
                            
                        }
                        else if (sInputType.Equals("btnmaster_mem"))
                        {
                            ControlButton.Text = "Member Master";
                            string TabIndex = "";
                            // TabIndex 4 is added only when ClsGSTAllForms().IsIntValExist(FormId,
                            // ...) returns true for the listed value. Otherwise the return URL
                            // carries no tab.
                            if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 156 }))
                                TabIndex = "&TabIndex=4";

                            Session["Exit_Roc_Member"] = "../Forms_Auto/AllForms.aspx?FormID=" + FormId + "&SrNo=" + SrNo + TabIndex;
                            ControlButton.Attributes["onClick"] = ControlButton.Attributes["onClick"] + "return OpenPage('../Members/MemberList.aspx');";
                            
                        }
                        else if (sInputType.Equals("btnmaster_meet"))
                        {
                            ControlButton.Text = "Meeting Master";
                            Session["Exit_Meeting"] = "../Forms_Auto/AllForms.aspx?FormID=" + FormId + "&SrNo=" + SrNo + "&TabIndex=5";
                            ControlButton.Attributes["onClick"] = ControlButton.Attributes["onClick"] + "return OpenPage('../Meeting/MeetingMain.aspx');";
                            
                        }
                        else if (sInputType.Equals("btnmaster_chg"))
                        {
                            ControlButton.Text = "Mortgage/Charges";
                            Session["exitUrl_Mortgage"] = "../Forms_Auto/AllForms.aspx?FormID=" + FormId + "&SrNo=" + SrNo;
                            ControlButton.Attributes["onClick"] = ControlButton.Attributes["onClick"] + "return OpenPage('../Mortgage/Mortgages.aspx');";

                        }
                        else if (sInputType.Equals("btnmaster_audi"))
                        {
                            ControlButton.Text = "Auditor Master";
                            string Qrystring = "?LoadType=1&ExitUrl=../Forms_Auto/AllForms.aspx";
                            string TabIndex = "";
                            if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 101 }))
                                TabIndex = "&TabIndex=4";

                            Session["exitUrl_Auditor"] = "../Forms_Auto/AllForms.aspx?FormID=" + FormId + "&SrNo=" + SrNo + TabIndex;
                            // The auditor page also gets LoadType and ExitUrl in its own query
                            // string, in addition to the Session return URL.
                            ControlButton.Attributes["onClick"] = ControlButton.Attributes["onClick"] + "return OpenPage('../Auditors/AuditorsDetail.aspx" + Qrystring + "');";
                        }
                        else if (sInputType.Equals("btndownloadtmp"))
                        {
                            ButtonCtrl.Text = "Download template ";
                            // The template link uses an href attribute in place of a postback
                            // script, with a link style.
                            ButtonCtrl.Attributes.Add("href", "../Format/GST_CMP_03_v1.zip");
                            ButtonCtrl.CssClass = "buttonLink";
                        }
                    }
                    else if (!(_dr["ENum"].ToString().Equals("")))
                    {
                        if (sInputName.Equals("list"))
                        {
                            ListCtrl.ID = "ID_" + ParentBlockId_Chld.ToString();
                            ListCtrl.Attributes.Add("divid", sDataIndex);
                            ListCtrl.Attributes.Add("EId", "eid_" + ParentBlockId_Chld.ToString());
                            ListCtrl.CssClass = "CboEnum_Style";
                            // Width follows maxlength. A value of 2 gives 100px, and block members
                            // use 250/390/650px for up to 50/100/200. The block sizes, checked
                            // afterwards, override the 100px.
                            if (MaaxLength == 2) ListCtrl.Width = Unit.Pixel(100);

                            if (RowParentBlockId > 0)
                            {
                                if (MaaxLength > 0 && MaaxLength <= 50)
                                    ListCtrl.Width = Unit.Pixel(250);
                                else if (MaaxLength > 0 && MaaxLength <= 100)
                                    ListCtrl.Width = Unit.Pixel(390);
                                else if (MaaxLength > 0 && MaaxLength <= 200)
                                    ListCtrl.Width = Unit.Pixel(650);
                            }

                            DataSet oDs = null;
                            if (_dr["ENum"].ToString() == "DynamicCombo")
                                oDs = new ClsGSTAllForms().DynamicCombo(Session["GstCodeNo"].ToString(), sInputName, _dr["DynamicComboFun"].ToString());
                            else
                                oDs = ResolveDataSource(sInputName, _dr["ENum"].ToString());
                            ListCtrl.DataSource = oDs;
                            ListCtrl.DataTextField = "Name";
                            ListCtrl.DataValueField = "Value";
                            ListCtrl.DataBind();
                            // Stored data is preselected only for RowData 0. The hidden field
                            // always keeps the stored value.
                            if (RowData == 0) ListCtrl.SelectedValue = _dr["ElementData"].ToString();
                            InputHidCtrl.ID = "Hdn_ID_" + ParentBlockId_Chld.ToString();
                            InputHidCtrl.Value = _dr["ElementData"].ToString();
                            htmlTableCell_Control.Controls.Add(ListCtrl);
                            htmlTableCell_Control.Controls.Add(InputHidCtrl);
                        }
                        else if (sInputName.Equals("rdo"))
                        {
                            // Radio ids add the DataIndex, for example "ID_40_2". ColumnWidth,
                            // which the width parsing above skips for radios, sets how many items
                            // sit on one line.
                            RadioCtrl.ID = "ID_" + ParentBlockId_Chld.ToString() + "_" + DataIndex.ToString();
                            RadioCtrl.Attributes.Add("divid", sDataIndex);
                            RadioCtrl.Attributes.Add("EId", "eid_" + ParentBlockId_Chld.ToString());
                            RadioCtrl.CssClass = "CboEnum_Style";
                            RadioCtrl.RepeatLayout = RepeatLayout.Flow;
                            if (_dr["ColumnWidth"].ToString() !="")
                                RadioCtrl.RepeatColumns = Convert.ToInt16(_dr["ColumnWidth"]);

                            RadioCtrl.DataSource = ResolveDataSource(sInputName, _dr["ENum"].ToString());
                            RadioCtrl.DataTextField = "Name";
                            RadioCtrl.DataValueField = "Value";
                            RadioCtrl.DataBind();
                            if (RowData == 0) RadioCtrl.SelectedValue = _dr["ElementData"].ToString();
                            InputHidCtrl.ID = "Hdn_ID_" + ParentBlockId_Chld.ToString();
                            htmlTableCell_Control.Controls.Add(RadioCtrl);
                            htmlTableCell_Control.Controls.Add(InputHidCtrl);
                        }
                    }
                    else if (sInputName.Equals("text") || sInputName.Equals("textblock"))
                    {
                        if (BtnId > 0)
                        {
                            // The attached button's definition is looked up in DtNumBtn by ID.
                            // Setting RowFilter on DefaultView leaves that filter in place on the
                            // table's default view after this call.
                            DataView BtndView = DtNumBtn.DefaultView;
                            BtndView.RowFilter = "ID=" + BtnId;
                            if (BtndView.Count > 0)
                            {
                                DataRow _drButton = BtndView[0].Row;
                                string WithButtonInputName = _drButton["CtrlType"].ToString();
                                string WithButtonInputType = _drButton["DataType"].ToString();
                                int WithButtonMaaxLength = 0; if (_drButton["maxlength"].ToString() != "") int.TryParse(_drButton["maxlength"].ToString(), out WithButtonMaaxLength);
                                if (WithButtonInputName.Equals("btn"))
                                {
                                    ButtonCtrl.ID = "ID_" + BtnId.ToString();
                                    ButtonCtrl.Attributes.Add("divid", Convert.ToString(Counter + 1));
                                    ButtonCtrl.Attributes.Add("EId", "eid_" + BtnId.ToString());
                                    if (WithButtonInputType.Equals("btngrid"))
                                        ButtonCtrl.Text = "Click Here";
                                    else if (WithButtonInputType.Equals("btnshow"))
                                        ButtonCtrl.Text = "Show Details";
                                    else if (WithButtonInputType.Equals("btnaddress"))
                                        ButtonCtrl.Text = "Import Address";
                                    else
                                        ButtonCtrl.Text = "Click Here";
                                    ButtonCtrl.CssClass = "BttnComplexStyle";
                                    // The attached button is added before the textbox, so it
                                    // renders to the textbox's left, and it takes the button row's
                                    // id, "ID_<BtnId>".
                                    htmlTableCell_Control.Controls.Add(ButtonCtrl);

                                    if (WithButtonInputType.Equals("btngrid"))
                                    {
                                        // grid open here
                                        string MaxRow = "";
                                        string JVMaxRow = "";
                                        if (WithButtonMaaxLength > 0)
                                            MaxRow = "&MaxRows=" + Convert.ToString(WithButtonMaaxLength);
                                        else if (WithButtonMaaxLength < 0)
                                            JVMaxRow = Convert.ToString(WithButtonMaaxLength).Replace("-", "");
                                        string NameSpace1 = "";
                                        // A NameSpace starting with "fun_" is run after ShowGrid,
                                        // with a ";" added if missing. For example, "fun_Total"
                                        // becomes "fun_Total;".
                                        if (!DBNull.Value.Equals(_drButton["NameSpace"]) && _drButton["NameSpace"] != null && _drButton["NameSpace"].ToString() != "" && _drButton["NameSpace"].ToString().ToLower().StartsWith("fun_"))
                                        {
                                            NameSpace1 = _drButton["NameSpace"].ToString();
                                            if (!NameSpace1.EndsWith(";")) NameSpace1 += ";";
                                        }

                                        // && binds tighter than ||, so this reads as three
                                        // form/button pairs. Those pairs open a separate page with
                                        // a Session return URL instead of the grid popup,
                                        // returning to tab 2 for two forms and tab 4 otherwise.
                                        if (FormId==118 &&  BtnId == 21 || (FormId == 119 && BtnId == 89) ||(FormId==142 &&  BtnId==53))
                                        {
                                            Session["Exit_Roc_Holding"] = "../Forms_Auto/AllForms.aspx?FormID=" + FormId + "&SrNo=" + SrNo + "&TabIndex=" + (FormId==118 || FormId==142 ? "2" : "4");
                                            ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + "return OpenPage('../PermanentInformation/HoldingSubsidiary.aspx');";
                                        }
                                        else
                                        {
                                            ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + "ShowGrid_RetVal=ShowGrid('AllFormsGrid.aspx?FormId=" + _drButton["FormId"].ToString() + "&SrNo=" + SrNo.ToString() + "&Id=" + _drButton["Id"].ToString() + "&bBack=true" + MaxRow + "',this,'" + JVMaxRow + "'); " + NameSpace1 + " return false;";
                                        }
                                    }
                                    else if (WithButtonInputType.Equals("btnmisc") || WithButtonInputType.Equals("btnmisc_di") || WithButtonInputType.Equals("btnmisc_tbl"))
                                        ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + _drButton["NameSpace"].ToString() + "({FormId:" + _drButton["FormId"].ToString() + ",SrNo:" + SrNo.ToString() + ",DataIndex:" + _drButton["DataIndex"].ToString() + ",Id:" + _drButton["Id"].ToString() + "}); return false;";
                                    else if (WithButtonInputType.Equals("btnattach"))
                                    {
                                        AttachNo++;
                                        ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + "OpenChild('" + ChildFormId.ToString() + "','" + SrNo + "','" + FormId.ToString() + "','" + AttachNo.ToString() + "','" + Convert.ToString(CurTabIndex) + "'); return false;";
                                    }
                                    else if (WithButtonInputType.Equals("btnattach_print"))
                                    {
                                        if (FormId==142 && ParentBlockId_Chld == 926)
                                            ButtonCtrl.Text = "MGT 8";
                                        ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + "OpenAttach('" + FormId.ToString() + "','" + SrNo + "'); return false;";
                                    }
                                    else if (WithButtonInputType.Equals("btnaddress"))
                                        ButtonCtrl.Attributes["onClick"] = ButtonCtrl.Attributes["onClick"] + "ImportMasterAddress('" + this.ClientID + "','" + _drButton["ImportCols"].ToString() + "'); return false;";
                                }
                            }
                        }

                        InputCtrl.ID = "ID_" + ParentBlockId_Chld.ToString();
                        InputCtrl.Attributes.Add("divid", sDataIndex);
                        InputCtrl.Attributes.Add("EId", "eid_" + ParentBlockId_Chld.ToString());
                        // Stored data fills the box only for RowData 0. Rows in repeating sections
                        // start empty.
                        if (RowData == 0) InputCtrl.Text = _dr["ElementData"].ToString();

                        if (sInputName.Equals("textblock"))
                        {
                            InputCtrl.Width = Unit.Pixel(450);
                            InputCtrl.CssClass = "TxtString_Style";
                            InputCtrl.TextMode = TextBoxMode.MultiLine;
                            InputCtrl.Rows = 2;
                        }
                        else
                        {
                            InputCtrl.CssClass = "Txt_Style";
                            // Short fields get fixed narrow widths: 30px with a margin when a
                            // button sits beside the box, 90px for DataTypes beginning "date", and
                            // 140px otherwise. The Length > 3 check makes the four-character
                            // Substring safe.
                            if ((MaaxLength > 0 && MaaxLength <= 20) || sInputType.Equals("numeric") || sInputType.Equals("numeric_neg") || sInputType.Equals("percent") || sInputType.Equals("pan") || sInputType.Equals("srn") || sInputType.Equals("cin") || sInputType.Equals("date") || sInputType.Equals("date_upto_toady"))
                            {
                                if (BtnId > 0)
                                {
                                    InputCtrl.Style.Add("margin-left", "5px");
                                    InputCtrl.Width = Unit.Pixel(30);
                                }
                                else if (sInputType.Length > 3 && sInputType.Substring(0, 4).Equals("date"))
                                    InputCtrl.Width = Unit.Pixel(90);
                                else
                                    InputCtrl.Width = Unit.Pixel(140);
                            }
                            else if (RowParentBlockId > 0)
                            {
                                if (MaaxLength > 0 && MaaxLength <= 50)
                                    InputCtrl.Width = Unit.Pixel(250);
                                else if (MaaxLength > 0 && MaaxLength <= 100)
                                    InputCtrl.Width = Unit.Pixel(387);
                                else if (MaaxLength > 0 && MaaxLength <= 200)
                                    InputCtrl.Width = Unit.Pixel(650);
                            }
                            else
                                InputCtrl.Width = Unit.Pixel(450);
                        }
                        // Keystroke and blur handlers are chosen by DataType. "percent" gets both
                        // the decimal key filter and a blur check.
                        if (sInputType.Equals("numeric"))
                            InputCtrl.Attributes.Add("onkeypress", "return IsNumber(this,event);");
                        else if (sInputType.Equals("numeric_neg"))
                            InputCtrl.Attributes.Add("onkeypress", "return IsNumberAllowNeg(this,event);");
                        else if (sInputType.Equals("decimal") || sInputType.Equals("percent"))
                        {
                            InputCtrl.Attributes.Add("onkeypress", "return IsNumberInput(this,event);");
                            if (sInputType.Equals("percent")) InputCtrl.Attributes.Add("onblur", "return checkPercent(this);");
                        }
                        else if (sInputType.Equals("pan"))
                        {
                            InputCtrl.Attributes.Add("onkeyup", "MakeUpperCase(this);");
                            InputCtrl.Attributes.Add("onkeydown", "return IsValidPan(this);");
                            InputCtrl.Attributes.Add("onblur", "return checkPan(this);");
                        }
                        
                        else if (sInputType.Equals("date") || sInputType.Equals("date_upto_toady"))
                        {
                            InputCtrl.Attributes.Add("onkeyup", "enterdata(this);");
                            InputCtrl.Attributes.Add("onkeydown", "beforeenter(this);");
                            if (sInputType.Equals("date"))
                                InputCtrl.Attributes.Add("onblur", "return checkValidDate(this);");
                            else if (sInputType.Equals("date_upto_toady"))
                                InputCtrl.Attributes.Add("onblur", "return check_Upto_ToadyDate(this);");
                        }
                        InputHidCtrl.ID = "Hdn_ID_" + ParentBlockId_Chld.ToString();

                        // added only for cell table caption
                        if (CellTable && TableInputId > 0 && TableInputCaption != "")
                        {
                            Literal LabelCap = new Literal();
                            LabelCap.Text = "&nbsp;<span style=\"font-size: 8pt\">" + TableInputCaption + "</span>";
                            htmlTableCell_Control.Controls.Add(LabelCap);
                            TableInputCaption = "";
                        }
                        // end added only for cell table caption
                        
                        htmlTableCell_Control.Controls.Add(InputCtrl);
                        htmlTableCell_Control.Controls.Add(InputHidCtrl);

                        if (sInputType.Equals("date") || sInputType.Equals("date_upto_toady"))
                        {
                            Literal Lbl = new Literal();
                            Lbl.Text = "&nbsp;<span style=\"font-size: 8pt\">[dd/mm/yyyy]</span>";
                            htmlTableCell_Control.Controls.Add(Lbl);
                        }

                        // Fields longer than 200 characters get a FullScreen button. It passes the
                        // textbox and hidden field to func_Expend_String, with a header built by
                        // PopupHeader from the label.
                        if (MaaxLength > 200)
                        {
                            ControlButton1.ID = "Btn_ID_" + ParentBlockId_Chld.ToString();
                            ControlButton1.Text = "FullScreen";
                            ControlButton1.CssClass = "BttnStyle";
                            ControlButton1.Attributes.Add("onClick", "return func_Expend_String(document.getElementById('" + InputCtrl.ClientID + "'), document.getElementById('" + InputHidCtrl.ClientID + "'), '" + PopupHeader(_dr["ElementLabel"].ToString()) + "', document.getElementById('TxtStringData1'), false);");
                            Literal LbSpace = new Literal();
                            LbSpace.Text = "&nbsp;&nbsp;";
                            htmlTableCell_Control.Controls.Add(LbSpace);
                            htmlTableCell_Control.Controls.Add(ControlButton1);
                        }
                    }
                    else if (sInputName.Equals("chk"))
                    {
                        CheckCtrl.ID = "ID_" + ParentBlockId_Chld.ToString();
                        CheckCtrl.Attributes.Add("divid", sDataIndex);
                        CheckCtrl.Attributes.Add("EId", "eid_" + ParentBlockId_Chld.ToString());
                        CheckCtrl.Attributes.Add("Chk_Val", _dr["Chk_Val"].ToString());
                        // Any non-empty ElementData, for example "0", leaves the box checked.
                        if (RowData == 0 && _dr["ElementData"].ToString() != "") CheckCtrl.Checked = (_dr["ElementData"].ToString() != "" ? 1 : 0) == 1;
                        InputHidCtrl.ID = "Hdn_ID_" + ParentBlockId_Chld.ToString();
                        htmlTableCell_Control.Controls.Add(CheckCtrl);
                        htmlTableCell_Control.Controls.Add(InputHidCtrl);
                    }
                    else if (sInputName.Equals("browse"))
                    {
                        // File_Upload_Count is a field, so upload controls, labels and remove
                        // links are numbered FileUpload1, FileUpload2 and so on across calls. The
                        // name attribute keeps the element id, "ID_<id>".
                        File_Upload_Count = File_Upload_Count + 1;
                        BrowseCtrl.ID = "FileUpload" + File_Upload_Count.ToString();
                        BrowseCtrl.Attributes.Add("name", "ID_" + ParentBlockId_Chld.ToString());
                        BrowseCtrl.Attributes.Add("divid", Convert.ToString(Counter + 1));
                        BrowseCtrl.Attributes.Add("EId", "eid_" + ParentBlockId_Chld.ToString());
                        LabelCtrl.ID = "Lbl_FileUpload" + File_Upload_Count.ToString();
                        LabelCtrl.Attributes.Add("name", "Lbl_ID_" + ParentBlockId_Chld.ToString());
                        ControlButton.ID = "Lnk_FileUpload" + File_Upload_Count.ToString();
                        ControlButton.Attributes.Add("name", "Lbl_ID_" + ParentBlockId_Chld.ToString());
                        ControlButton.Attributes.Add("onclick", "funRemoveFile(" + ParentBlockId_Chld.ToString() + ",0)");
                        if (RowData == 0) LabelCtrl.Text = _dr["ElementData"].ToString();
                        // The remove link gets text only when a file is already stored. Otherwise
                        // it renders empty. It calls funRemoveFile with the element id.
                        if (_dr["ElementData"].ToString() != "")  ControlButton.Text = "(Remove File)";
                        BrowseCtrl.CssClass = "fileUpload";
                        InputHidCtrl.ID = "Hdn_ID_" + ParentBlockId_Chld.ToString();
                        htmlTableCell_Control.Controls.Add(BrowseCtrl);
                        htmlTableCell_Control.Controls.Add(LabelCtrl);
                        htmlTableCell_Control.Controls.Add(ControlButton);
                        htmlTableCell_Control.Controls.Add(InputHidCtrl);
                    }
                    // After a block member's control, the next text fragment is added and the
                    // index moves past it to the next member id. For example, it goes from 1 to 3
                    // in the "Pay..." example.
                    if (RowParentBlockId > 0)
                    {
                        lbl.Text = BlockItems[BlockItemIndex + 1];
                        htmlTableCell_Control.Controls.Add(lbl);
                        BlockItemIndex = BlockItemIndex + 2;
                    }
                    
                    if (!_dr["event"].ToString().Equals(""))
                    {
                        // The event column holds "attribute^script" pairs separated by "~", and
                        // "@" becomes a single quote. For example, "onchange^calc(@a@)" gives
                        // onchange="calc('a')". A pair with an empty attribute name appends its
                        // script to sScript1 instead.
                        foreach (string str in _dr["event"].ToString().Split('~'))
                        {
                            string[] str1 = str.Split('^');
                            if (str1[0] != "")
                            {
                                // These matches use CtrlType as written, not lowercased, so a type
                                // spelled with another case falls through to the textbox branch.
                                if (_dr["CtrlType"].ToString() == "list")
                                    ListCtrl.Attributes.Add(str1[0], str1[1].Replace("@", "'"));
                                else if (_dr["CtrlType"].ToString() == "btn")
                                    ButtonCtrl.Attributes.Add(str1[0], str1[1].Replace("@", "'"));
                                else if (_dr["CtrlType"].ToString() == "rdo")
                                    RadioCtrl.Attributes.Add(str1[0], str1[1].Replace("@", "'"));
                                else if (_dr["CtrlType"].ToString() == "chk")
                                    CheckCtrl.Attributes.Add(str1[0], str1[1].Replace("@", "'"));
                                else if (_dr["CtrlType"].ToString() == "browse")
                                    BrowseCtrl.Attributes.Add(str1[0], str1[1].Replace("@", "'"));
                                else
                                {
                                    string sEvent = str1[1].Replace("@", "'");
                                    if (sInputType.Equals("percent"))
                                    {
                                        // A configured onblur on a validated textbox is wrapped so
                                        // the validator runs first and the configured script runs
                                        // only when it returns true.
                                        if (str1[0] == "onblur") sEvent = " if(checkPercent(this) == true) { " + sEvent + "; return true } else { return false}";
                                    }
                                    else if (sInputType.Equals("pan"))
                                    {
                                        if (str1[0] == "onblur") sEvent = " if(checkPan(this) == true) { " + sEvent + "; return true } else { return false}";
                                    }
                                    else if (sInputType.Equals("date") || sInputType.Equals("date_upto_toady"))
                                        if (sInputType.Equals("date"))
                                        {
                                            if (str1[0] == "onblur") sEvent = " if(checkValidDate(this) == true) { " + sEvent + "; return true } else { return false}";
                                        }
                                        else if (sInputType.Equals("date_upto_toady"))
                                        {
                                            if (str1[0] == "onblur") sEvent = " if(check_Upto_ToadyDate(this) == true) { " + sEvent + "; return true } else { return false}";
                                        }

                                    InputCtrl.Attributes.Add(str1[0], sEvent);
                                }
                            }
                            else
                                sScript1 += str1[1].Replace("@", "'");
                        }
                    }
                }
            
                // Ordinary rows are placed now: caption cell, plus the control cell for inputs.
                // Block members add nothing here, since the block is placed when its -2 row
                // arrives, and grid items go to the grid row instead.
                if (!Block && !CellTable)
                {
                    htmlTableRow.Cells.Add(htmlTableCell_Caption);
                    if (IsInput) htmlTableRow.Cells.Add(htmlTableCell_Control);
                    else if (sInputName == "heading")
                    {
                        // Non-input rows of type "heading" get the banner styling used for grid
                        // headers.
                        htmlTableRow.Style.Add("background", "url(../images/horizontal_repeat_sprite.png) repeat-x");
                        htmlTableRow.Style.Add("background-position", "center -126px");
                        htmlTableRow.Style.Add("font-family", "Trebuchet MS, Arial");
                        htmlTableRow.Style.Add("font-size", "13px");
                        htmlTableRow.Style.Add("font-weight", "bold");
                        htmlTableRow.Style.Add("border-bottom", "1px solid #438dc8");
                        htmlTableRow.Style.Add("border-top", "1px solid #438dc8");
                    }

                    // divStatus 2 rows belong to the open row-data section. Any other status goes
                    // to the main form table.
                    if (divStatus == 2) htmlRowDataTable.Rows.Add(htmlTableRow);
                    else htmlTable.Rows.Add(htmlTableRow);
                }
                else if (CellTable)
                {
                    // The reserved input column has now been placed, so the next grid item is
                    // parsed afresh.
                    if (TableInputId > 0) TableInputId = 0;
                    if (IsInput)
                        htmlCellTableRow.Cells.Add(htmlTableCell_Control);
                    else
                        htmlCellTableRow.Cells.Add(htmlTableCell_Caption);

                    // Example: a header row "Name~Qty~Rate" renders items 0 and 1, incrementing
                    // the index each time. At item 2 (Length - 1) the row is styled, added to the
                    // grid and the index reset, so the next row starts at column 0.
                    if (CellTableItemsIndex == CellTableItems.Length - 1)
                    {
                        if (ParentTableId_Chld == -1)
                        {
                            htmlCellTableRow.Style.Add("background-position", "center -126px");
                            htmlCellTableRow.Style.Add("font-family", "Trebuchet MS, Arial");
                            htmlCellTableRow.Style.Add("font-size", "13px");
                            htmlCellTableRow.Style.Add("font-weight", "bold");
                            htmlCellTableRow.Style.Add("border-bottom", "1px solid #438dc8");
                            htmlCellTableRow.Style.Add("border-top", "1px solid #438dc8");
                        }
                        htmlCellTable.Rows.Add(htmlCellTableRow);
                        CellTableItemsIndex = 0;
                        return;
                    }
                    else
                        CellTableItemsIndex++;
                }
            }
        }
    }
   

}
