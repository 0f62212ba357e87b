/*
 * Writes a single table cell for an unchecked mark or a circle. funcheck writes an empty cell when
 * the static clspcommon.StrNo is non-zero. Otherwise it writes character code 48 in wingdings 2
 * and restores arial afterwards. Both methods leave left alignment set.
 */
using System;
using RTFDoc;
using System.Web;

namespace GstReporting
{
    public class uncheck
    {
        string FontName; string Align; string TypeTableText;
        RTFFunctions RTFFunc = new RTFFunctions();

        public uncheck() { }
        public void funcheck(RTFDoc.RTF mrtf)
        {
            int istrNo=clspcommon.StrNo;
            string Space = "";

            if (istrNo != 0)
            {
                mrtf.TypeTableText(ref Space);
            }
            else
            {
                FontName = "wingdings 2";
                mrtf.FontName(ref FontName);

                TypeTableText = Convert.ToString(Convert.ToChar(48));
                mrtf.TypeTableText(ref TypeTableText);

                FontName = "arial";
                mrtf.FontName(ref FontName);
            }
            Align = "L";
            mrtf.Alignment(Align);
        }
        public void funcheckcircle(RTFDoc.RTF mrtf)
        {
            string TypeTableText = "O";
            mrtf.TypeTableText(ref TypeTableText);

            Align = "L";
            mrtf.Alignment(Align);
        }
    }
}
