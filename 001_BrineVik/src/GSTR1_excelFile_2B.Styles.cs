using NativeExcel;

public partial class BrineVik_GSTR1_excelFile_2B
{
    // The alignment, border and line style the sheet code names in short; no piece holds them.
    private const XlHAlign iCenter = XlHAlign.xlHAlignCenter;
    private const XlLineStyle xlContinuous = XlLineStyle.xlContinuous;
    private const XlBordersIndex xlDiagonalDown = XlBordersIndex.xlDiagonalDown;
    private const XlBordersIndex xlDiagonalUp = XlBordersIndex.xlDiagonalUp;
    private const XlBordersIndex xlEdgeLeft = XlBordersIndex.xlEdgeLeft;
    private const XlBordersIndex xlEdgeTop = XlBordersIndex.xlEdgeTop;
}
