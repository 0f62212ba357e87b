/*
 * Holds the per-request working state of an ASP.NET page that asks for read-write session access
 * through IRequiresSessionState; every field is an instance field, so its value lasts for one
 * request only.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Web.UI.WebControls.WebParts;
using Ionic.Zip;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Runtime.InteropServices.ComTypes;

public partial class BrineVik_OnLineForms_AjaxPage : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Both tables start empty, with no columns or rows.
    /// </summary>
    DataTable tbl_frm_AllFormat = new DataTable();
    DataTable tbl_frm_AllFormatTabs = new DataTable();

    DataTable DtNumBtn = new DataTable();

    bool CellTable = false; 
    int TableInputId;
    string[] CellTableItems;
    private decimal TotalColumnsWidth = 0;
    string[] ColumnsWidth;
    int CellTableItemsIndex;

    bool Block = false;
    string[] BlockItems;

    int ParentTableId;
    int ParentBlockId;
    int ParentRowDataID;

    int File_Upload_Count = 0;
    int Counter = 0;

    int GridParentID = 0;
    int Grid1ParentID = 0;

    int ParentRowDataIndex;

    int TotalTab = 0;
    int CurTabIndex = 0;

    /// <summary>
    /// AttachNo starts at 1 while SrNo starts at 0, so the two stay one apart until either is
    /// changed.
    /// </summary>
    int AttachNo = 1;
    int SrNo = 0;

    int FormId = 0;
    int ChildFormId = 0;

}
