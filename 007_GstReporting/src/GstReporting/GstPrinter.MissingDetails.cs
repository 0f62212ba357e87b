/*
 * Builds an RTF report that lists, section by section, which mandatory registration fields are
 * still empty for one taxpayer, reading them from named tables in a DataSet. Print_MissingDetails
 * deletes any file at the target path and opens a new document there. It prints a title and a
 * column header, then walks taxpayer, bank, principal-address and additional-address data, adding
 * a lettered heading per section and a numbered row per missing field. Three helper methods share
 * the section counter by reference before a closing "Other" section. Layout lives in instance
 * fields that are reassigned before each table is opened.
 */
namespace GstReporting
{
    using System;
    using RTFDoc;
    using System.Data;
    using System.IO;

    public partial class GstPrinter
    {
        /// <summary>
        /// Writes the report to filepath and returns what CloseRTFweb gives back for the finished
        /// document. The DataSet's string indexer yields null for a table name it lacks, so each
        /// table this method touches must be present. tblgst must also have at least one row,
        /// because its row 0 is read with no count check; pmnam and AddressDetail are guarded and
        /// fall back to empty strings. Numbering has two levels: sectionNo picks the heading label
        /// through GetSnoLetter, and itemNo counts the missing fields inside that section.
        /// </summary>
        public string Print_MissingDetails(string filepath, DataSet ds, string extra)
        {
            // pmnam supplies the taxpayer's status code and display name. Only row 0 is read, and
            // an empty table leaves both values as empty strings.
            DataTable nameTable = ds.Tables["pmnam"];
            string status = "";
            if (nameTable.Rows.Count > 0)
            {
                // status controls the signatory checks further down: the codes 1, 01, 3 and 03
                // bypass them, and any other value, including an empty one, sends tblpr through
                // check_primary and check_prAuthorised.
                status = nameTable.Rows[0]["statu"].ToString();
            }
            // tblgst row 0 holds the constitution, proof, proof-document and ward fields checked
            // in the Taxpayer Details section. It is also passed whole to check_ExistingReg and
            // Print_ExistingRegistrationDetails.
            DataTable gstTable = ds.Tables["tblgst"];
            // AddressDetail row 0 describes the principal place of business: its Addressid key
            // into pmadd, its activity flags, and its premises and document fields.
            // AddressDetailAdd holds one row of the same shape for each additional place.
            DataTable addressTable = ds.Tables["AddressDetail"];
            DataTable additionalAddressTable = ds.Tables["AddressDetailAdd"];
            // bankdetail rows link the taxpayer to pmbank records by bankid and carry their own
            // SupportDocs and BankDocPath values. pmbank is read directly only when bankdetail is
            // empty.
            DataTable bankDetailTable = ds.Tables["bankdetail"];
            DataTable goodsTable = ds.Tables["tblgoods"];
            DataTable servicesTable = ds.Tables["tblservices"];
            // tblpr feeds the two signatory checks and, together with propdata, the proprietor
            // section added by a helper. tblgoods and tblservices are only handed to the
            // goods/services helper.
            DataTable partnerTable = ds.Tables["tblpr"];
            DataTable proprietorTable = ds.Tables["propdata"];
            DataTable bankMasterTable = ds.Tables["pmbank"];
            // pmbank and pmadd are master tables keyed by bankid and id. They are joined to the
            // linking tables with DataTable.Select, and only the first matching row is used.
            DataTable addressMasterTable = ds.Tables["pmadd"];
            // Any earlier file at the path is removed before the new document is bound to it, so
            // the report starts from no file at that location.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            // The new RtfDocument goes into the instance field that every layout call below uses.
            // Add binds it to filepath, which is passed by ref, so the call is able to change the
            // local path value.
            this.rtfDocument = new RtfDocument();
            this.rtfDocument.Add(ref filepath);
            // strname holds the taxpayer name for the title. It is cleared again later but not
            // read after the title is built.
            string strname = "";
            // Margins are strings passed by ref together with the other page fields. They must be
            // assigned before PageSettings, because the call receives the values held at that
            // moment.
            this.LeftMargin = "0.6";
            this.RightMargin = "0.6";
            this.TopMargin = "0.4";
            this.BotMargin = "0.4";
            this.rtfDocument.PageSettings(ref this.pageorientation, ref this.LeftMargin, ref this.RightMargin, ref this.TopMargin, ref this.BotMargin, ref this.FirstPage, ref this.col136printer, ref this.samefontforwhole, ref this.shirnk);
            // The title table has a single column of 0x2a30, which is 10800. That equals the sum
            // of the header widths given to DArrwid below: 600 + 4000 + 1000 + 5200 = 10800.
            RTFFunc.DefineArray(ref this.Colwidth, new object[] { 0x2a30 });
            // All four border flags are on for the title and for the column header. Inside the
            // sections, top and bottom are switched off.
            this.LeftBorder = this.RightBorder = this.BottomBorder = this.TopBorder = true;
            // Font size is set before AddTable so the title table opens at size 10. FontSizeDOS is
            // passed along unchanged.
            this.FontSizeRTF = "10";
            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            // AddTable receives every layout field by ref at call time, so a field changed
            // afterwards does not reach this table. Every later table repeats this same call after
            // reassigning only the fields it needs, so any field left untouched carries over from
            // the previous table.
            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // The font name is set after the table is opened and is not set again in this method.
            this.FontName = "Arial";
            this.rtfDocument.FontName(ref this.FontName);
            // With an empty pmnam the name is an empty string, so the second title line reads "of
            // (" followed by codeno and ")".
            strname = (nameTable.Rows.Count > 0) ? nameTable.Rows[0]["name"].ToString() : "";
            // The title is one cell holding three lines: the heading, "of <name> (<codeno>)", and
            // a trailing newline. The number of cell texts matches the one defined column.
            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\B", @"\C", "Report of Missing Mandatory Fields" + Environment.NewLine + "of " + strname + " (" + gstTable.Rows[0]["codeno"].ToString() + ")" + Environment.NewLine });
            // MoveNextRow finishes the title row, and EndTable closes the table so that the header
            // can be opened with four columns.
            this.rtfDocument.MoveNextRow();
            this.rtfDocument.EndTable();
            string activityFlags = "";
            // Activity flags come from the principal address row. With no AddressDetail row the
            // string stays empty, hasActivity stays false, and a "Nature of Business Activity" row
            // is printed later.
            if (addressTable.Rows.Count > 0)
            {
                activityFlags = addressTable.Rows[0]["NatureBusActivity"].ToString();
            }
            // The flags are treated as one character per activity. hasActivity becomes true at the
            // first character equal to Y after upper-casing, and the loop stops there. For
            // example, "NNYN" sets it at index 2, while "NNNN" or an empty string leaves it false.
            char[] activityChars = activityFlags.ToCharArray();
            int index = 0;
            bool hasActivity = false;
            for (index = 0; index < activityChars.Length; index++)
            {
                // Each character is upper-cased as a one-character string, so both y and Y count
                // as set.
                if (activityChars[index].ToString().ToUpper() == "Y")
                {
                    hasActivity = true;
                    break;
                }
            }
            // Widths for the four header columns, in order: 600 for the serial number, then 4000,
            // 1000 and 5200 for Particular, Action and Description. DArrwid receives these raw
            // values, and DefineArray stores its result in Colwidth.
            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1450 }));
            // Border flags are restated here even though the title already set them, so this table
            // does not depend on what AddTable did with them.
            this.LeftBorder = this.RightBorder = this.BottomBorder = this.TopBorder = true;
            this.FontSizeRTF = "10";
            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            this.FontName = "Arial";
            this.rtfDocument.FontName(ref this.FontName);
            // Four cell texts for four columns, each preceded by the same pair of format codes.
            // Every PrintInTable11 call in this method gives as many texts as the current Colwidth
            // has columns.
            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\B", @"\C", "S.No.", @"\B", @"\C", "Particular", @"\B", @"\C", "Action", @"\B", @"\C", "Description" });
            this.rtfDocument.MoveNextRow();
            this.rtfDocument.EndTable();
            // The font is reset to 10 after the header. The Taxpayer Details heading lowers it to
            // 9, and the bank and address sections raise it back after their headings.
            this.FontSizeRTF = "10";
            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            // sectionNo starts at 0, and every section increments it before calling GetSnoLetter,
            // so the first printed heading uses GetSnoLetter(1). The label and text built here
            // from 0 are always replaced before any row prints them.
            int itemNo = 0;
            int sectionNo = 0;
            string sectionLabel = this.GetSnoLetter(sectionNo);
            string text = sectionLabel + " " + itemNo.ToString();
            // Both signatory flags default to true. For status 1, 01, 3 or 03 they stay true, so
            // no signatory row appears in the "Other" section.
            bool hasPrimarySignatory = true;
            // These are exact string comparisons, so a padded value such as " 1" does not match
            // and falls through to the tblpr checks.
            if ((((status == "1") || (status == "01")) || (status == "03")) || (status == "3"))
            {
                hasPrimarySignatory = true;
            }
            else
            {
                // check_primary decides from tblpr whether a primary authorised signatory exists;
                // a false result adds a row to the final section.
                hasPrimarySignatory = this.check_primary(partnerTable);
            }
            bool hasAuthorisedSignatory = true;
            if ((((status == "1") || (status == "01")) || (status == "03")) || (status == "3"))
            {
                hasAuthorisedSignatory = true;
            }
            else
            {
                // check_prAuthorised decides from tblpr whether any authorised signatory exists; a
                // false result adds the second row of the final section.
                hasAuthorisedSignatory = this.check_prAuthorised(partnerTable);
            }
            bool hasExistingReg = true;
            // check_ExistingReg is called for every status. A false result adds an "Existing
            // Registrations selection" row at the end.
            hasExistingReg = this.check_ExistingReg(gstTable);
            // This condition is the OR of the four checks that follow: constitution, proof type,
            // proof document name and ward. The Taxpayer Details heading therefore appears only
            // when at least one row will print under it. The branch also sets the five-column
            // widths that those four checks reuse without redefining Colwidth. If one of the four
            // conditions changes, this condition and its copy at the end of the section must
            // change with it.
            if (((((gstTable.Rows[0]["GstStatus"].ToString() == "") || (gstTable.Rows[0]["GstStatus"].ToString() == "0")) || (gstTable.Rows[0]["GstStatusProof"].ToString() == "0")) || (gstTable.Rows[0]["GstStatusProof"].ToString().Trim() == "")) || (((gstTable.Rows[0]["GstStatusProof"].ToString().Trim() != "") && (gstTable.Rows[0]["ProofConstDocsName"].ToString() == "")) || (gstTable.Rows[0]["RegSectorWard"].ToString() == "")))
            {
                // This five-column layout is used for every item row. It keeps the header's first
                // three widths (600, 4000, 1000) and splits the 5200 Description width into 0x1324
                // and 0x12c, which are 4900 and 300.
                RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                // Inside sections only the left and right border flags are on. Top and bottom stay
                // off for every table until the closing table turns all four off.
                this.LeftBorder = this.RightBorder = true;
                this.BottomBorder = this.TopBorder = false;
                // The heading row lists all five columns in TopLineDisplay. Item rows narrow it to
                // column 5 alone.
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 1, 2, 3, 4, 5 });
                this.FontSizeRTF = "10";
                this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                // Size 9 is set for the heading and is not raised again before the taxpayer item
                // rows, so those rows also print at 9.
                this.FontSizeRTF = "9";
                this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                // The counter advances before GetSnoLetter, so this heading takes index 1. itemNo
                // is still 0, so the first missing taxpayer field is numbered 1.
                sectionNo++;
                sectionLabel = this.GetSnoLetter(sectionNo);
                // Heading rows here carry five texts: the label, the section title and three empty
                // cells.
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\B", @"\C", sectionLabel.ToString(), @"\B", @"\L", "Taxpayer Details", @"\B", @"\C", "", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // An empty or "0" GstStatus means no constitution of business was chosen. Each item
            // row follows the same steps: end the current table, set TopLineDisplay to column 5,
            // open a table with the current widths, and print one row. As a result, every missing
            // field becomes its own single-row table.
            if ((gstTable.Rows[0]["GstStatus"].ToString() == "") || (gstTable.Rows[0]["GstStatus"].ToString() == "0"))
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                // If the heading label is L and this is the first missing field, text becomes "L
                // 1"; the next match in this section gives "L 2".
                text = sectionLabel + " " + itemNo.ToString();
                // Item rows have five texts: the number, the field name, the action the user must
                // take (Select, Enter or Attach), and two empty cells.
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Constitution of Business", @"\C", "Select", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // A proof value of "0" or a blank one, after trimming, means no proof-of-constitution
            // type is chosen.
            if ((gstTable.Rows[0]["GstStatusProof"].ToString() == "0") || (gstTable.Rows[0]["GstStatusProof"].ToString().Trim() == ""))
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Proof of Constitution ", @"\C", "Select", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // This fires when a proof type is present but no document name is recorded. A proof
            // value of "0" passes the non-blank test, so when the document name is also empty,
            // both this row and the previous one are printed.
            if ((gstTable.Rows[0]["GstStatusProof"].ToString().Trim() != "") && (gstTable.Rows[0]["ProofConstDocsName"].ToString() == ""))
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Proof of Constitution: Supporting File", @"\C", "Attach", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // The ward value is compared without trimming, so a value made only of spaces counts
            // as filled.
            if (gstTable.Rows[0]["RegSectorWard"].ToString() == "")
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Ward/Circle/Sector No.", @"\C", "Select", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // This is the same composite condition as the heading. When the section was opened, a
            // blank five-cell row is added under its items.
            if (((((gstTable.Rows[0]["GstStatus"].ToString() == "") || (gstTable.Rows[0]["GstStatus"].ToString() == "0")) || (gstTable.Rows[0]["GstStatusProof"].ToString() == "0")) || (gstTable.Rows[0]["GstStatusProof"].ToString().Trim() == "")) || (((gstTable.Rows[0]["GstStatusProof"].ToString().Trim() != "") && (gstTable.Rows[0]["ProofConstDocsName"].ToString() == "")) || (gstTable.Rows[0]["RegSectorWard"].ToString() == "")))
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { "", "", "", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // itemNo restarts for the bank part; each bank record resets it again before its own
            // checks.
            itemNo = 0;
            // These six strings hold one bank record at a time and are cleared at the start of
            // each iteration.
            string bankId = "";
            string bankName = "";
            string branchAddress = "";
            string accountNo = "";
            string accountType = "";
            string ifscCode = "";
            int rowIndex = 0;
            DataRow[] bankRows = null;
            // Linked bankdetail rows take precedence. Only when there are none are all pmbank rows
            // listed instead, and when both tables are empty no bank section is printed.
            if (bankDetailTable.Rows.Count > 0)
            {
                for (rowIndex = 0; rowIndex < bankDetailTable.Rows.Count; rowIndex++)
                {
                    // Each bank record starts by closing the previous table, so its heading gets
                    // the three-column layout.
                    this.rtfDocument.EndTable();
                    // Three-column heading layout: 600 and 300 match the first and last widths of
                    // the item layout, and 0x26dc is the wide middle column that holds the heading
                    // text.
                    RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x26dc, 0x012c }));
                    this.LeftBorder = this.RightBorder = true;
                    this.BottomBorder = this.TopBorder = false;
                    RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 1, 2, 3 });
                    this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                    // The bankid text is concatenated directly into the Select filter expression,
                    // and only row 0 of the matches is read.
                    bankId = bankDetailTable.Rows[rowIndex]["bankid"].ToString();
                    bankRows = bankMasterTable.Select("bankid=" + bankId, "");
                    // All five fields are cleared before the lookup. An unmatched bankid therefore
                    // leaves them empty, and every bank field check below fires for that record.
                    ifscCode = accountType = accountNo = branchAddress = bankName = "";
                    if (bankRows.Length != 0)
                    {
                        bankName = bankRows[0]["bank"].ToString();
                        // The branch address is "bankad, bankcity" unless both parts are blank
                        // after trimming. For example, bankad "A" with an empty bankcity gives "A,
                        // ", which is not blank, so no Branch Address row prints. Both empty gives
                        // an empty string, and the row prints.
                        branchAddress = ((bankRows[0]["bankad"].ToString() + bankRows[0]["bankcity"].ToString()).Trim() == "") ? "" : bankRows[0]["bankad"].ToString() + ", " + bankRows[0]["bankcity"].ToString();
                        accountNo = bankRows[0]["bankno"].ToString();
                        accountType = bankRows[0]["banktype"].ToString();
                        ifscCode = bankRows[0]["IFSCCode"].ToString();
                    }
                    // Each linked bank is its own lettered section.
                    sectionNo++;
                    sectionLabel = this.GetSnoLetter(sectionNo);
                    this.FontSizeRTF = "9";
                    this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                    // The heading embeds the name, account number and branch. With an unmatched
                    // bankid it reads "Details of Bank , Account No: , ".
                    RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\B", @"\C", sectionLabel, @"\B", @"\L", "Details of Bank " + bankName + ", Account No: " + accountNo + ", " + branchAddress, @"\B", @"\C", "" });
                    this.rtfDocument.MoveNextRow();
                    this.rtfDocument.EndTable();
                    // Switch back to the five-column item layout for this bank's rows, at font 10.
                    RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                    this.LeftBorder = this.RightBorder = true;
                    this.BottomBorder = this.TopBorder = false;
                    // This table is opened with TopLineDisplay set to 0, before any field is known
                    // to be missing. Each item row below closes it and opens its own table with
                    // column 5 instead.
                    RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 0 });
                    this.FontSizeRTF = "10";
                    this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                    this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                    // Item numbers restart within each bank section, so the first missing bank
                    // field is always numbered 1.
                    itemNo = 0;
                    // The bank checks trim their values, so a field holding only spaces counts as
                    // missing. The pmadd address checks further down do not trim.
                    if (accountNo.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        // "Enter" marks a free-text field, while "Select" rows refer to a choice
                        // from a list; the wording is taken from the action column.
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Account Number", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // The account type comes from pmbank banktype. It is empty whenever the bankid
                    // had no match.
                    if (accountType.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Type of Account", @"\C", "Select", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // IFSC is checked after account type, so when both are missing, account type
                    // is item 2 and IFSC item 3, provided the account number is also missing.
                    if (ifscCode.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "IFSC", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // The bank name is checked even though it also appears in the heading, so an
                    // unmatched record shows an empty name in both places.
                    if (bankName.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Bank Name", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (branchAddress.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Branch Address", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // Supporting documents are checked in two stages. A blank or "0" SupportDocs
                    // asks for the document type; only when a type is present is an empty
                    // BankDocPath reported as a missing attachment. At most one of the two rows
                    // prints per record.
                    if ((bankDetailTable.Rows[rowIndex]["SupportDocs"].ToString().Trim() == "") || (bankDetailTable.Rows[rowIndex]["SupportDocs"].ToString().Trim() == "0"))
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Supporting Documents Type", @"\C", "Select", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    else if (bankDetailTable.Rows[rowIndex]["BankDocPath"].ToString().Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Supporting Documents File", @"\C", "Attach", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // A blank closing row ends each linked bank section, whether or not any field
                    // was missing. The border flags and TopLineDisplay are restated before the
                    // table is added.
                    this.LeftBorder = this.RightBorder = true;
                    this.TopBorder = this.BottomBorder = false;
                    RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                    this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                    RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { "", "", "", "", "" });
                    this.rtfDocument.MoveNextRow();
                }
            }
            else if (bankMasterTable.Rows.Count > 0)
            {
                // This branch runs when there are no bankdetail rows. Every pmbank row is checked
                // as a bank, and its fields are read directly rather than through a bankid lookup.
                for (rowIndex = 0; rowIndex < bankMasterTable.Rows.Count; rowIndex++)
                {
                    this.rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x26dc, 0x012c }));
                    this.LeftBorder = this.RightBorder = true;
                    this.BottomBorder = this.TopBorder = false;
                    RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 1, 2, 3 });
                    this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                    // The fields are cleared and then filled straight from the master row, so no
                    // value carries over from the previous master row.
                    ifscCode = accountType = accountNo = branchAddress = bankName = "";
                    bankName = bankMasterTable.Rows[rowIndex]["bank"].ToString();
                    // Same branch-address rule as the linked case: "bankad, bankcity", or an empty
                    // string when both parts are blank after trimming.
                    branchAddress = ((bankMasterTable.Rows[rowIndex]["bankad"].ToString() + bankMasterTable.Rows[rowIndex]["bankcity"].ToString()).Trim() == "") ? "" : bankMasterTable.Rows[rowIndex]["bankad"].ToString() + ", " + bankMasterTable.Rows[rowIndex]["bankcity"].ToString();
                    accountNo = bankMasterTable.Rows[rowIndex]["bankno"].ToString();
                    accountType = bankMasterTable.Rows[rowIndex]["banktype"].ToString();
                    ifscCode = bankMasterTable.Rows[rowIndex]["IFSCCode"].ToString();
                    sectionNo++;
                    sectionLabel = this.GetSnoLetter(sectionNo);
                    this.FontSizeRTF = "9";
                    this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                    // The heading layout and text are the same as in the linked case, so both
                    // sources produce identically shaped sections.
                    RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\B", @"\C", sectionLabel, @"\B", @"\L", "Details of Bank " + bankName + ", Account No: " + accountNo + ", " + branchAddress, @"\B", @"\C", "" });
                    this.rtfDocument.MoveNextRow();
                    this.rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                    this.LeftBorder = this.RightBorder = true;
                    this.BottomBorder = this.TopBorder = false;
                    RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 0 });
                    this.FontSizeRTF = "10";
                    this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                    this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                    // Numbering restarts for each master bank, as it does for linked banks.
                    itemNo = 0;
                    // These checks match the linked branch field for field and in the same order.
                    if (accountNo.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Account Number", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (accountType.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Type of Account", @"\C", "Select", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (ifscCode.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "IFSC", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (bankName.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Bank Name", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (branchAddress.Trim() == "")
                    {
                        itemNo++;
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Branch Address", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // pmbank provides no supporting-document data here, so the "Supporting
                    // Documents Type" row prints for every master bank, numbered after any
                    // missing-field rows. For example, if only IFSC is missing, IFSC is 1 and the
                    // supporting-documents row is 2. No blank closing row follows in this branch.
                    itemNo++;
                    this.rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                    this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                    text = sectionLabel + " " + itemNo.ToString();
                    RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Supporting Documents Type", @"\C", "Select", "", "" });
                    this.rtfDocument.MoveNextRow();
                }
            }
            // The Principal Place of Business heading is printed unconditionally, so it appears in
            // every report even when nothing under it is missing.
            this.rtfDocument.EndTable();
            itemNo = 0;
            // itemNo resets and the section counter advances past any bank sections, so the
            // address label follows the last bank letter.
            sectionNo++;
            sectionLabel = this.GetSnoLetter(sectionNo);
            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x26dc, 0x012c }));
            this.LeftBorder = this.RightBorder = true;
            this.BottomBorder = this.TopBorder = false;
            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 1, 2, 3 });
            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            this.FontSizeRTF = "9";
            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\B", @"\C", sectionLabel, @"\B", @"\L", "Principal Place of Business", @"\B", @"\C", "" });
            this.rtfDocument.MoveNextRow();
            // The font is raised to 10 after the size-9 heading. Each item row below sets 10 again
            // before opening its table.
            this.FontSizeRTF = "10";
            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            // The principal address is found by looking up AddressDetail row 0's Addressid in
            // pmadd. When AddressDetail is empty, or no pmadd row matches, none of the
            // address-field checks run.
            string addressId = "";
            DataRow[] addressRows = null;
            if (addressTable.Rows.Count > 0)
            {
                addressId = addressTable.Rows[0]["Addressid"].ToString();
                // The id is concatenated directly into the filter expression, and only row 0 of
                // the matches is read.
                addressRows = addressMasterTable.Select("id=" + addressId, "");
                if (addressRows.Length != 0)
                {
                    // Address fields are compared to the empty string without trimming, so any
                    // content, even spaces, counts as present. Each missing field redefines both
                    // the widths and the font size before opening its row table.
                    if (addressRows[0]["Flat No."].ToString() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        // The field labels here are printed exactly as written in the strings,
                        // including their spelling.
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Buliding/Flat No", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // The checks run in a fixed order (building, street, area, city, PIN, state,
                    // STD, mobile, email), and that order sets the item numbers.
                    if (addressRows[0]["Street"].ToString() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Road/Street/Len", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (addressRows[0]["Area"].ToString() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Village/Area/Lane", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (addressRows[0]["City"].ToString() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "City/District", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // The PIN column is read under the lowercase name pin, and state likewise,
                    // unlike the capitalised names of the other columns.
                    if (addressRows[0]["pin"].ToString() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "PIN Code", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (addressRows[0]["state"].ToString() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "State/Union Territory", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // An STD code is required only when a telephone number is present. Telephone
                    // "123" with an empty std prints this row; an empty Telephone prints nothing,
                    // whatever std holds.
                    if ((addressRows[0]["Telephone"].ToString() != "") && (addressRows[0]["std"].ToString() == ""))
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "STD Code", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // Mobile and email are required whatever the telephone fields hold.
                    if (addressRows[0]["Mobile"].ToString() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Mobile No.", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (addressRows[0]["Email"].ToString() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Email Address", @"\C", "Enter", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                }
            }
            // These three checks sit outside the pmadd lookup. They fall back to an empty string
            // when AddressDetail has no rows, so an empty AddressDetail adds the premises,
            // document-type and proof-attachment rows under the principal heading. Unlike the
            // pmadd field checks, they trim their values.
            if (((addressTable.Rows.Count > 0) ? addressTable.Rows[0]["NaturePremises"].ToString() : "").Trim() == "")
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                this.FontSizeRTF = "10";
                this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Nature of premises possession", @"\C", "Select", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // DocumentType and Docname are checked independently, so a type with no file name
            // prints only the attachment row, and both blank print both rows.
            if (((addressTable.Rows.Count > 0) ? addressTable.Rows[0]["DocumentType"].ToString() : "").Trim() == "")
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                this.FontSizeRTF = "10";
                this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Supporting Document Type", @"\C", "Select", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // Docname is reported here as "Address proof attachment" with the Attach action.
            if (((addressTable.Rows.Count > 0) ? addressTable.Rows[0]["Docname"].ToString() : "").Trim() == "")
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                this.FontSizeRTF = "10";
                this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Address proof attachment", @"\C", "Attach", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // hasActivity still holds the result of the scan of the principal address flags made
            // at the start, because nothing has changed it since.
            if (!hasActivity)
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                this.FontSizeRTF = "10";
                this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Nature of Business Activity", @"\C", "Select", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // Each AddressDetailAdd row is an additional place of business. Its activity flags are
            // scanned the same way as the principal ones, reusing activityFlags, activityChars and
            // hasActivity.
            if (additionalAddressTable.Rows.Count > 0)
            {
                for (rowIndex = 0; rowIndex < additionalAddressTable.Rows.Count; rowIndex++)
                {
                    activityFlags = additionalAddressTable.Rows[rowIndex]["NatureBusActivity"].ToString();
                    activityChars = activityFlags.ToCharArray();
                    // hasActivity is reset for each row, so a Y in one address's flags does not
                    // carry over to the next.
                    hasActivity = false;
                    for (index = 0; index < activityChars.Length; index++)
                    {
                        if (activityChars[index].ToString().ToUpper() == "Y")
                        {
                            hasActivity = true;
                            break;
                        }
                    }
                    // Only a matched pmadd row opens a new lettered section with itemNo reset to
                    // 0. When there is no match, the premises, document and activity checks below
                    // still run, and their rows continue the previous section's label and
                    // numbering.
                    addressId = additionalAddressTable.Rows[rowIndex]["Addressid"].ToString();
                    addressRows = addressMasterTable.Select("id=" + addressId, "");
                    if (addressRows.Length != 0)
                    {
                        strname = "";
                        this.rtfDocument.EndTable();
                        itemNo = 0;
                        sectionNo++;
                        sectionLabel = this.GetSnoLetter(sectionNo);
                        // The heading uses the three-column layout and all three columns in
                        // TopLineDisplay, like the principal heading. The border flags are not
                        // reassigned and keep their section values.
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 1, 2, 3 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x26dc, 0x012c }));
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        this.FontSizeRTF = "9";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        // The heading text appends the result of get_printAdd for the matched
                        // pmadd rows after "Additional Place of Business ".
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\B", @"\C", sectionLabel, @"\B", @"\L", "Additional Place of Business " + this.get_printAdd(addressRows), @"\B", @"\C", "" });
                        this.rtfDocument.MoveNextRow();
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        // These are the same untrimmed field checks as for the principal address,
                        // except that there is no STD Code check for additional places.
                        if (addressRows[0]["Flat No."].ToString() == "")
                        {
                            this.rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                            this.FontSizeRTF = "10";
                            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                            itemNo++;
                            text = sectionLabel + " " + itemNo.ToString();
                            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Buliding/Flat No", @"\C", "Enter", "", "" });
                            this.rtfDocument.MoveNextRow();
                        }
                        if (addressRows[0]["Street"].ToString() == "")
                        {
                            this.rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                            this.FontSizeRTF = "10";
                            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                            itemNo++;
                            text = sectionLabel + " " + itemNo.ToString();
                            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Road/Street/Len", @"\C", "Enter", "", "" });
                            this.rtfDocument.MoveNextRow();
                        }
                        if (addressRows[0]["Area"].ToString() == "")
                        {
                            this.rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                            this.FontSizeRTF = "10";
                            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                            itemNo++;
                            text = sectionLabel + " " + itemNo.ToString();
                            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Village/Area/Lane", @"\C", "Enter", "", "" });
                            this.rtfDocument.MoveNextRow();
                        }
                        if (addressRows[0]["City"].ToString() == "")
                        {
                            this.rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                            this.FontSizeRTF = "10";
                            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                            itemNo++;
                            text = sectionLabel + " " + itemNo.ToString();
                            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "City/District", @"\C", "Enter", "", "" });
                            this.rtfDocument.MoveNextRow();
                        }
                        if (addressRows[0]["pin"].ToString() == "")
                        {
                            this.rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                            this.FontSizeRTF = "10";
                            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                            itemNo++;
                            text = sectionLabel + " " + itemNo.ToString();
                            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "PIN Code", @"\C", "Enter", "", "" });
                            this.rtfDocument.MoveNextRow();
                        }
                        if (addressRows[0]["state"].ToString() == "")
                        {
                            this.rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                            this.FontSizeRTF = "10";
                            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                            itemNo++;
                            text = sectionLabel + " " + itemNo.ToString();
                            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "State/Union Territory", @"\C", "Enter", "", "" });
                            this.rtfDocument.MoveNextRow();
                        }
                        // Mobile is checked right after state here, because there is no STD check
                        // between them.
                        if (addressRows[0]["Mobile"].ToString() == "")
                        {
                            this.rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                            this.FontSizeRTF = "10";
                            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                            itemNo++;
                            text = sectionLabel + " " + itemNo.ToString();
                            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Mobile No.", @"\C", "Enter", "", "" });
                            this.rtfDocument.MoveNextRow();
                        }
                        if (addressRows[0]["Email"].ToString() == "")
                        {
                            this.rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                            this.FontSizeRTF = "10";
                            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                            itemNo++;
                            text = sectionLabel + " " + itemNo.ToString();
                            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Email Address", @"\C", "Enter", "", "" });
                            this.rtfDocument.MoveNextRow();
                        }
                    }
                    // Inside this loop Rows.Count is always above 0, so the guard always takes the
                    // current row's own value; rowIndex, not row 0, selects it.
                    if (((additionalAddressTable.Rows.Count > 0) ? additionalAddressTable.Rows[rowIndex]["NaturePremises"].ToString() : "").Trim() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Nature of premises possession", @"\C", "Select", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    if (((additionalAddressTable.Rows.Count > 0) ? additionalAddressTable.Rows[rowIndex]["DocumentType"].ToString() : "").Trim() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Supporting Document Type", @"\C", "Select", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // The same Docname column is labelled "Supporting Document File" here, whereas
                    // the principal address uses "Address proof attachment".
                    if (((additionalAddressTable.Rows.Count > 0) ? additionalAddressTable.Rows[rowIndex]["Docname"].ToString() : "").Trim() == "")
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Supporting Document File", @"\C", "Attach", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                    // Uses the hasActivity value computed for this row at the top of the
                    // iteration.
                    if (!hasActivity)
                    {
                        this.rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                        RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                        this.FontSizeRTF = "10";
                        this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                        this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                        itemNo++;
                        text = sectionLabel + " " + itemNo.ToString();
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Nature of Business Activity", @"\C", "Select", "", "" });
                        this.rtfDocument.MoveNextRow();
                    }
                }
            }
            // The three helpers receive sectionNo by reference, so any sections they add advance
            // the shared counter, and the "Other" section below continues the lettering after
            // them. They are called in a fixed order: proprietor, goods and services, then
            // existing registrations.
            this.Print_DetailsofProprietorMissingDetail(partnerTable, proprietorTable, status, ref sectionNo);
            this.Print_Details_of_Good_Services_suppliedMissingDetail(goodsTable, servicesTable, ref sectionNo);
            this.Print_ExistingRegistrationDetails(gstTable, ref sectionNo);
            // The table is ended before the "Other" heading is defined.
            this.rtfDocument.EndTable();
            strname = "";
            this.rtfDocument.EndTable();
            itemNo = 0;
            // "Other (If Any):" is its own lettered section and is printed in every report, even
            // when all three checks below pass.
            sectionNo++;
            sectionLabel = this.GetSnoLetter(sectionNo);
            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 1, 2, 3 });
            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x26dc, 0x012c }));
            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            this.FontSizeRTF = "9";
            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            // This heading uses the same three-column layout as every other section heading.
            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\B", @"\C", sectionLabel, @"\B", @"\L", "Other (If Any):", @"\B", @"\C", "" });
            this.rtfDocument.MoveNextRow();
            this.FontSizeRTF = "10";
            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            // These rows depend on the flags computed near the start. For status 1, 01, 3 or 03
            // both signatory flags are always true, so for those statuses only the
            // existing-registration row can appear here.
            if (!hasPrimarySignatory)
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                this.FontSizeRTF = "10";
                this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                // This row and the next can both print, numbered 1 and 2, when tblpr has neither a
                // primary nor any other authorised signatory.
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "At least one person should be Primary Authorized Signatory", @"\C", "Select", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            if (!hasAuthorisedSignatory)
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                this.FontSizeRTF = "10";
                this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "At least one person should be Authorized Signatory", @"\C", "Select", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // This row does not set the font size itself; it relies on the 10 set after the
            // "Other" heading or by a row above it.
            if (!hasExistingReg)
            {
                this.rtfDocument.EndTable();
                RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
                RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 5 });
                this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                itemNo++;
                text = sectionLabel + " " + itemNo.ToString();
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { @"\C", text, @"\L", "Existing Registrations selection", @"\C", "Select", "", "" });
                this.rtfDocument.MoveNextRow();
            }
            // The closing table has all borders off and all five columns listed in LeftLineRemove,
            // RightLineRemove and TopLineDisplay, holding one empty row after the last section.
            // LeftLineRemove and RightLineRemove are assigned only here in this method, so they
            // stay set on the instance after it returns and are what the next AddTable on this
            // instance receives until they are reassigned.
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = false;
            RTFFunc.DefineArray(ref this.LeftLineRemove, new object[] { 1, 2, 3, 4, 5 });
            RTFFunc.DefineArray(ref this.RightLineRemove, new object[] { 1, 2, 3, 4, 5 });
            RTFFunc.DefineArray(ref this.TopLineDisplay, new object[] { 1, 2, 3, 4, 5 });
            RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[] { 600, 0x0fa0, 0x03e8, 0x1324, 0x12c }));
            this.FontSizeRTF = "10";
            this.rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // Five empty texts fill the five columns of the closing row.
            RTFFunc.PrintInTable11(ref this.rtfDocument, new object[] { "", "", "", "", "" });
            this.rtfDocument.MoveNextRow();
            this.rtfDocument.EndTable();
            // CloseRTFweb receives the document by ref, and its result is what this method
            // returns.
            return comanFunc.CloseRTFweb(ref this.rtfDocument);
        }
    }
}
