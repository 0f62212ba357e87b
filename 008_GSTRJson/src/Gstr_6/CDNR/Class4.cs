/*
 * Data classes for a cdn list. clsCdnr holds Cdn groups; each group has a ctin and a list of Nt,
 * each Nt has a list of Itm, and each Itm has one ItmDet. Each Nt keeps inum and idt as plain
 * strings beside its own nt_num and nt_dt, with no check that they match anything. Members are
 * plain get/set and stay null until assigned.
 */
namespace Gstr_6.CDNR
{
using System.Collections.Generic;

public class clsCdnr
{
    private List<Cdn> _cdn;

    public List<Cdn> cdn
    {
        get { return this._cdn; }
        set { this._cdn = value; }
    }
}

/// <summary>
/// Unlike B2b, Cdn has no cfs member, and its child list is named nt rather than inv.
/// </summary>
public class Cdn
{
    private string _ctin;
    private List<Nt> _nt;

    public string ctin
    {
        get { return this._ctin; }
        set { this._ctin = value; }
    }

    public List<Nt> nt
    {
        get { return this._nt; }
        set { this._nt = value; }
    }
}

/// <summary>
/// ntty is a free string with no restricted set of values; the item amounts are stored as given,
/// whatever it holds.
/// </summary>
public class Nt
{
    private string _flag;
    private string _chksum;
    private string _ntty;
    private string _nt_num;
    private string _nt_dt;
    private string _inum;
    private string _idt;
    private string _updby;
    private string _pos;
    private List<Itm> _itms;

    public string flag
    {
        get { return this._flag; }
        set { this._flag = value; }
    }

    public string chksum
    {
        get { return this._chksum; }
        set { this._chksum = value; }
    }

    public string ntty
    {
        get { return this._ntty; }
        set { this._ntty = value; }
    }

    public string nt_num
    {
        get { return this._nt_num; }
        set { this._nt_num = value; }
    }

    public string nt_dt
    {
        get { return this._nt_dt; }
        set { this._nt_dt = value; }
    }

    public string inum
    {
        get { return this._inum; }
        set { this._inum = value; }
    }

    public string idt
    {
        get { return this._idt; }
        set { this._idt = value; }
    }

    public string updby
    {
        get { return this._updby; }
        set { this._updby = value; }
    }

    public string pos
    {
        get { return this._pos; }
        set { this._pos = value; }
    }

    public List<Itm> itms
    {
        get { return this._itms; }
        set { this._itms = value; }
    }
}

/// <summary>
/// Same shape as the Itm in Gstr_6.B2B, but itm_det is this namespace's ItmDet, whose member types
/// differ.
/// </summary>
public class Itm
{
    private int? _num;
    private ItmDet _itm_det;

    public int? num
    {
        get { return this._num; }
        set { this._num = value; }
    }

    public ItmDet itm_det
    {
        get { return this._itm_det; }
        set { this._itm_det = value; }
    }
}

/// <summary>
/// Mixes double? (txval, camt, samt, csamt) with decimal? (rt, iamt). C# has no implicit conversion
/// between double and decimal, so txval * rt needs an explicit cast such as (decimal?)txval * rt.
/// That cast throws OverflowException for a double that is NaN, infinite or outside decimal's
/// range.
/// </summary>
public class ItmDet
{
    private double? _txval;
    private decimal? _rt;
    private decimal? _iamt;
    private double? _camt;
    private double? _samt;
    private double? _csamt;

    public double? txval
    {
        get { return this._txval; }
        set { this._txval = value; }
    }

    public decimal? rt
    {
        get { return this._rt; }
        set { this._rt = value; }
    }

    public decimal? iamt
    {
        get { return this._iamt; }
        set { this._iamt = value; }
    }

    public double? camt
    {
        get { return this._camt; }
        set { this._camt = value; }
    }

    public double? samt
    {
        get { return this._samt; }
        set { this._samt = value; }
    }

    public double? csamt
    {
        get { return this._csamt; }
        set { this._csamt = value; }
    }
}
}
