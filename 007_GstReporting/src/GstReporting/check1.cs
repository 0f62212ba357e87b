/*
 * Writes single symbols into RTF table cells and formats dates as text. Each symbol method sets a
 * 9-point size, types one character code in the Wingdings 2 font, switches back to Arial and
 * left-aligns.
 */
using System;
using System.Data.OleDb;
using RTFDoc;

namespace GstReporting
{
    public class check1
    {
        private string FontName, Align, TypeTableText;
        private RTFFunctions RTFFunc = new RTFFunctions();
        public check1()
        {
        }

        /// <summary>
        /// C_ is fixed at 0, so the Wingdings branch runs and "_/" is not typed; resetting the font
        /// to Arial keeps later text out of the symbol font.
        /// </summary>
        public void fcheck1(RTF mrtf)
        {
            Int16 C_ = 0;
            string CheckMark;
            mrtf.FontSize(RTFFunc.FontSeg(9));
            if (C_ != 0)
            {
                CheckMark = "_/"; mrtf.TypeTableText(ref CheckMark);
            }
            else
            {
                FontName = "wingdings 2"; mrtf.FontName(ref FontName);
                TypeTableText = Convert.ToString(Convert.ToChar(82));
                mrtf.TypeTableText(ref TypeTableText); FontName = "arial"; mrtf.FontName(ref FontName);
            }
            Align = "L";
            mrtf.Alignment(Align);
        }

        /// <summary>
        /// Same sequence as fcheck1 but types character code 116, with "*" in the branch not taken.
        /// </summary>
        public void fcheckcircle(RTF mrtf)
        {
            Int16 C_ = 0;
            string CheckCirle;
            mrtf.FontSize(RTFFunc.FontSeg(9));
            if (C_ != 0)
            {
                CheckCirle = "*"; mrtf.TypeTableText(ref CheckCirle);
            }
            else
            {
                FontName = "wingdings 2"; mrtf.FontName(ref FontName);
                TypeTableText = Convert.ToString(Convert.ToChar(116));
                mrtf.TypeTableText(ref TypeTableText); FontName = "arial"; mrtf.FontName(ref FontName);
            }
            Align = "L";
            mrtf.Alignment(Align);
        }


        /// <summary>
        /// Null or blank input gives ""; otherwise the value is converted with Convert.ToDateTime,
        /// which throws on unparseable text, and printed with two-digit day and month and
        /// four-digit year separated by slashes.
        /// </summary>
        public static string GetDateValue(object dateData)
        {
            if (dateData == null || dateData.ToString().Trim() == "")
                return "";

            return Convert.ToDateTime(dateData).ToString("dd/MM/yyyy");
        }
    }

}
