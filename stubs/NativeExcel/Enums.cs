// Stand-in for the NativeExcel library: the Xl* enums its callers use (values as in Excel).
namespace NativeExcel
{
    public enum XlFileFormat
    {
        xlAddIn8 = 18,
        xlCSV = 6,
        xlExcel7 = 39,
        xlExcel8 = 56,
        xlExcel97 = 57,
        xlExcel9795 = 43,
        xlExcel2007 = 51,
        xlHtml = 44,
        xlOpenXMLWorkbook = 51,
        xlWorkbookDefault = 51,
        xlWorkbookNormal = -4143,
        exlWorkbookNormal = -4143,
        xlXLS = 56,
        xls = 56,
        xlReport = 58,
        ExcelXmlSpreadsheet = 46
    }

    /// <summary>Excel's constants as plain numbers.</summary>
    public static class Constants
    {
        public const int xlEdgeLeft = 7;
        public const int xlEdgeTop = 8;
        public const int xlEdgeBottom = 9;
        public const int xlEdgeRight = 10;
    }

    public enum XlHAlign
    {
        xlHAlignGeneral = 1,
        xlHAlignLeft = -4131,
        xlHAlignCenter = -4108,
        xlHAlignRight = -4152,
        xlHAlignFill = 5,
        xlHAlignJustify = -4130,
        xlHAlignCenterAcrossSelection = 7,
        xlHAlignDistributed = -4117
    }

    public enum XlVAlign
    {
        xlVAlignTop = -4160,
        xlVAlignCenter = -4108,
        xlVAlignBottom = -4107,
        xlVAlignJustify = -4130,
        xlVAlignDistributed = -4117
    }

    public enum XlBordersIndex
    {
        xlDiagonalDown = 5,
        xlDiagonalUp = 6,
        xlEdgeLeft = 7,
        xlEdgeTop = 8,
        xlEdgeBottom = 9,
        xlEdgeRight = 10,
        xlInsideVertical = 11,
        xlInsideHorizontal = 12,
        EdgeLeft = 7,
        EdgeTop = 8,
        EdgeBottom = 9,
        EdgeRight = 10,
        // The side of every cell of the range, not only the block's edge.
        xlLeft = -4131,
        xlTop = -4160,
        xlRight = -4152,
        xlBottom = -4107
    }

    public enum XlLineStyle
    {
        xlContinuous = 1,
        Continuous = 1,
        xlDash = -4115,
        xlDashDot = 4,
        xlDashDotDot = 5,
        xlDot = -4118,
        xlDouble = -4119,
        xlLineStyleNone = -4142,
        xlSlantDashDot = 13
    }

    public enum XlBorderWeight
    {
        xlHairline = 1,
        xlThin = 2,
        xlMedium = -4138,
        xlThick = 4
    }

    public enum XlInsertShiftDirection
    {
        xlShiftDown = -4121,
        xlShiftToRight = -4161
    }

    public enum XlDeleteShiftDirection
    {
        xlShiftUp = -4162,
        xlShiftToLeft = -4159,
        xlDeleteShiftToLeft = -4159
    }

    public enum XlSheetVisibility
    {
        xlSheetVisible = -1,
        xlSheetHidden = 0,
        xlSheetVeryHidden = 2
    }

    public enum XlPattern
    {
        xlPatternNone = -4142,
        xlPatternSolid = 1,
        xlPatternAutomatic = -4105
    }

    public enum XlUnderlineStyle
    {
        xlUnderlineStyleNone = -4142,
        xlUnderlineStyleSingle = 2,
        xlUnderlineStyleDouble = -4119
    }
}
