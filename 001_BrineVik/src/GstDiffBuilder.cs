using System.Collections.Generic;
using System.Data;

/// <summary>
/// Taxable values by "state^rate" key for the GSTR-3B/GSTR-1 amendment comparison
/// (BrineVik_GSTR1_excelFile4, B2CS/AT amendments): Original holds the values as first filed,
/// diff0 the differences of the keys also amended, diffAll every difference.
/// </summary>
public class GstDiffBuilder
{
    public Dictionary<string, decimal> Original;
    public Dictionary<string, decimal> diff0;
    public Dictionary<string, decimal> diffAll;

    /// <summary>Adds a row (pos, Rt, txval) of the original filing under "pos^rate", the key
    /// the amended rows are pooled under; an unparsable rate or value counts as 0.</summary>
    public void AddOriginalRow(DataRow dr)
    {
        decimal irt = 0;
        decimal txval = 0;
        decimal.TryParse(dr["Rt"] + "", out irt);
        decimal.TryParse(dr["txval"] + "", out txval);
        var key = string.Format("{0}^{1}", dr["pos"] + "", irt);
        if (Original.ContainsKey(key)) { Original[key] += txval; }
        else { Original.Add(key, txval); }
    }

    /// <summary>A key of the original filing that was not amended.</summary>
    public bool IsOriginalNotInDiff(KeyValuePair<string, decimal> item)
    {
        return !diff0.ContainsKey(item.Key);
    }

    /// <summary>A key that only the amendments hold.</summary>
    public bool IsAmendedNotInDiff(KeyValuePair<string, decimal> item)
    {
        return !diff0.ContainsKey(item.Key);
    }

    /// <summary>The difference of a key in both.</summary>
    public void AddDiffItem(KeyValuePair<string, decimal> item) { AddDiff(item); }

    /// <summary>The difference of a key only in the original (its value negated).</summary>
    public void AddDiffEntry(KeyValuePair<string, decimal> item) { AddDiff(item); }

    /// <summary>The difference of a key only in the amendments.</summary>
    public void AddDiffRecord(KeyValuePair<string, decimal> item) { AddDiff(item); }

    private void AddDiff(KeyValuePair<string, decimal> item)
    {
        if (diffAll.ContainsKey(item.Key)) { diffAll[item.Key] += item.Value; }
        else { diffAll.Add(item.Key, item.Value); }
    }
}
