/*
 * Holds helpers for writing Excel workbooks with NativeExcel: looking up a GST state name by
 * numeric code, fetching a client's display name, rounding values to two decimals, and writing a
 * value into a cell as text, decimal or integer. Fields hold heading colours, a row limit and file
 * paths.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Web.Handlers;
using System.Data.SqlClient;
#region DLL_COMMON_NEW_USING
using EvraNia.CommFunctions;
using NativeExcel;
#endregion
public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	private string invtype = "";
	private string action = "";
	Color ColHeadingGridinner = Color.LightYellow;
	Color ColGridTotal = Color.LightGray;
	string UtilInstal = "1";
	string supply_type = "in";
	int maxitemxls = 30000;
	string xlsxFormatpath = "";
	string tempPath = System.IO.Path.GetTempPath();

	private string gststatenamebygstcode(string statecode)
	{
		DataTable dtSt = GetStateList();
		String gststatename = "";
		DataRow[] dr1 = null;
		// Quotes are doubled so the code fits inside the filter literal; no match returns an empty
		// name, and the state list is rebuilt on every call.
		dr1 = dtSt.Select("statecodenum='" + ("" + statecode).Replace("'", "''") + "'", "");
		if (dr1.Length > 0)
			gststatename = dr1[0]["Statename"].ToString().Trim();
		return gststatename;
	}
	private DataTable GetStateList()
	{
		CultureInfo cInfo = new CultureInfo("en-US", false);
		TextInfo tInfo = cInfo.TextInfo;
		DataTable _dtst = new DataTable();
		_dtst = new GstComFun().GetGstStateList().Tables[0].Copy();
		_dtst.AcceptChanges();
		foreach (DataRow _drStatell in _dtst.Rows)
		{
			// Names are lowered first because ToTitleCase leaves all-caps words as they are, e.g.
			// "TAMIL NADU" becomes "Tamil Nadu".
			_drStatell["StateName"] = tInfo.ToTitleCase(_drStatell["StateName"].ToString().ToLower());
		}
		_dtst.AcceptChanges();
		return _dtst;
	}
	string ctinBulk = "";
	string cnameBulk = "";

	private string getCompname(string codeNo)
	{
		EvraNia.Coffice gstr_gst_code = new EvraNia.Coffice();
		DataRow dr_comp = null;
		string cmpname = "";

		dr_comp = gstr_gst_code.GetClientDetailDro("Name", codeNo, 0);
		// The business name is used when non-empty; otherwise the Name column.
		if (dr_comp["businessnm"].ToString() != "") cmpname = dr_comp["businessnm"].ToString();
		else cmpname = dr_comp["Name"].ToString();

		return cmpname;
	}

	public static decimal CDec(object value)
	{
		decimal _out = 0;
		// Unparseable input gives 0; the format step rounds to two decimals, midpoints away from
		// zero, e.g. "12.345" gives 12.35.
		decimal.TryParse("" + value, out _out);
		return Convert.ToDecimal(_out.ToString("0.00"));
	}

	private void print_excelValueMultiplesheet(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
	{
		string values = printstr;
		decimal number = 0;
		IWorksheet ws = book.Worksheets[sheet];
		// mflag 0 writes the text as-is, 1 a decimal shown with thousands separators and two
		// decimals, any other value an integer; blank text is skipped in the numeric modes.
		if (mflag == 0)
		{
			ws.Cells[s].Value = values;
		}
		else if (values.Trim() != "")
		{
			try
			{
				if (mflag == 1)
				{
					number = Convert.ToDecimal(values);
					ws.Cells[s].Value = number;
					ws.Cells[s].NumberFormat = "#,##0.00";
				}
				else
				{
					number = Convert.ToInt32(values);
					ws.Cells[s].Value = number;
				}
			}
			catch {
				if (s.Trim() != "")
				{
					if (values.Trim() == "-")
						ws.Cells[s].Value = "";
					else
						ws.Cells[s].Value = values;
					ws.Cells[s].NumberFormat = "#,##0.00";
				}
			}
		}
		if (bold) ws.Cells[s].Font.Bold = true;
	}


	private void writeToEnd(string content)
	{
		Response.Clear();
		Response.Write(content);
		Response.End();
	}
}
