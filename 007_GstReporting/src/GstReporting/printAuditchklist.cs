/*
 * Writes a blank audit checklist as an RTF file: a heading block, then a bordered table listing
 * each checklist with its points to be checked and empty answer columns, then a place, date and
 * approval line. print_AuditCheckListBlank drives the whole document. For every checklist row in
 * the second table of the given data set, it calls GetData_AuditCheckListDetail, which runs one
 * stored-procedure query for that checklist's points. Table layout is held in fields that AddTable
 * reads by reference, so these are set before each table.
 */
using System;
using RTFDoc;
using System.Collections.Generic;
using System.Data;
using EvraNia.CommFunctions;

namespace GstReporting
{
    public class printAuditchklist
    {
        #region Declearations
        RTFFunctions RTFFunc = new RTFFunctions();
        private string LeftMargin = "0.6", RightMargin = "0.6", TopMargin = "0.6", BotMargin = "0.6";
        private bool FirstPage = true, col136printer;
        private short pageorientation, samefontforwhole = 12;
        private byte FontSizeDOS = 12, shirnk;
        private string FontSizeRTF, FontName,
                       TableAlignment = "C",
                       ColDataAlignment = "T";
        private bool TopBorder, BottomBorder, LeftBorder, RightBorder,
                      KeepRowtogether = true;
        private short ColumnHeight = 100;
        /// <summary>
        /// Table settings passed to AddTable by reference. Every table gets the one-element arrays
        /// unless DefineArray replaces them, and only Colwidth is replaced here.
        /// </summary>
        short[] Colwidth = new short[1], LeftLineRemove = new short[1], RightLineRemove = new short[1], TopLineDisplay = new short[1];
        short MergeRowNo, CellLeftMargin, CellRightMargin, CellTopMargin, CellBottomMargin;
        bool inncol;
        short[] MergeCols1 = new short[1], MergeCols2 = new short[1];
        byte TopBotBothBorder;
        String MergeValue = "", CellAlignment = "";
        bool FontRotateOnMergeRow;
        string strShowShadow = "";
        clspcommon comanFunc = new clspcommon();
        EvraNia.CommFunctions.frontEndFunctions fns = new EvraNia.CommFunctions.frontEndFunctions();
        private EvraNia.Function.GF Func;
        private RTFDoc.RTF mrtf;
        #endregion

        /// <summary>
        /// Runs usp_gst_AuditCheckList with QryType 4. The tilde-separated parameter names pair by
        /// position with the object array, so both must change together.
        /// </summary>
        private DataSet GetData_AuditCheckListDetail(int checklistid, string GstCodeNo, int AssYear, int templateid)
        {
            return new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, AssYear).FillDataset("usp_gst_AuditCheckList", "@QryType~@codeno~@templateid~@checklistid",
                                                                                      new object[] { 4, GstCodeNo, templateid, checklistid });
        }

        /// <summary>
        /// ds must have at least two tables. Only Tables[1], with checklistid and checklistname
        /// columns, is read. Returns the string from CloseRTFweb once the document is built.
        /// </summary>
        public string print_AuditCheckListBlank(string filepath, DataSet ds, string GstCodeNo, int AssYear, int templateid)
        {
            int j = 0;

            //---------------------------------------------------------
            mrtf = new RTFDoc.RTF();
            mrtf.Add(ref filepath);  //------- Connect with RTF
            LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
            //----- Set Page Orientation ------//
            pageorientation = 0;
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin,
                               ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);        //---- Set Entire Page Setting
            //--------------------------------------------------
            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);                                      //---- Change font name as well
            mrtf.Alignment("C");                                              //---- Alignment center
            //=======Heading=================================
            RTFFunc.DefineArray(ref Colwidth, 10800);
            TopBorder = BottomBorder = LeftBorder = RightBorder = false;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                          ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                          ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Formatting codes come before the text they apply to. Each call fills one row, and
            // MoveNextRow follows it.
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\L", "Client’s Name");
            mrtf.MoveNextRow();
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\L", "Financial / Accounting Year");
            mrtf.MoveNextRow();
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Audit Check List");
            mrtf.MoveNextRow();
            mrtf.EndTable();
            //==========Text=====================
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(700, 2600, 1500, 1000, 1000, 1000, 3000));
            TopBorder = BottomBorder = LeftBorder = RightBorder = true;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                          ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                          ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\L", "S.NO.", "\\B", "\\L", "Points To be Checked", "\\B", "\\L", "Checked By", "\\B", "\\L", "Yes", "\\B", "\\L", "No", "\\B", "\\L", "NA", "\\B", "\\L", "Remark");
            mrtf.MoveNextRow();


            // index counts only checklists that have points, so numbering stays consecutive. If
            // the second of three checklists has none, the others print as 1 and 2.
            int index = 0;
            foreach (DataRow dr in ds.Tables[1].Rows)
            {

                // One database query per checklist row. Convert.ToInt16 throws for a checklistid
                // that is not numeric or lies outside the short range.
                DataSet ds1 = GetData_AuditCheckListDetail(Convert.ToInt16(dr["checklistid"].ToString()), GstCodeNo, AssYear, templateid);
                if (ds1.Tables[0].Rows.Count > 0)
                {
                    index++;

                    RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\L", index.ToString(), "\\B", "\\L", dr["checklistname"].ToString(), "\\B", "\\L", "", "\\B", "\\L", "", "\\B", "\\L", "", "\\B", "\\L", "", "\\B", "\\L", "");
                    mrtf.MoveNextRow();
                    j = 0;
                    // j restarts for each checklist, giving point numbers such as 2.1 and 2.2.
                    foreach (DataRow dr1 in ds1.Tables[0].Rows)
                    {
                        j++;
                        RTFFunc.PrintInTable11(ref mrtf, "\\L", (index.ToString() + "." + j.ToString()), "\\L", dr1["PointToBeChecked"].ToString(), "\\B", "\\L", "", "\\B", "\\L", "", "\\B", "\\L", "", "\\B", "\\L", "", "\\B", "\\L", "");
                        mrtf.MoveNextRow();
                    }
                }
            }
            mrtf.EndTable();

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            //==========Text=====================
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(1200, 2000, 1200, 2000, 4400));
            TopBorder = BottomBorder = LeftBorder = RightBorder = false;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                           ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                           ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                           ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\L", "Place : ", "", "\\B", "\\L", "Date : ", "", "\\B", "\\C", "Checked/Approved By");
            mrtf.MoveNextRow();

            mrtf.EndTable();



            // The RTF object created at the start is passed to CloseRTFweb, and its result is
            // returned.
            return comanFunc.CloseRTFweb(ref mrtf);
        }
    }
} //---------------------ENd of namespace-------------
