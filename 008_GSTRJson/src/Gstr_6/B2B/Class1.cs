/*
 * Nested data classes for a b2b list. ClsB2B holds B2b groups; each group has a ctin, a cfs and a
 * list of Inv, each Inv has a list of Itm, and each Itm has one ItmDet of amounts. Every member is
 * a plain get/set property, and lists and children stay null until assigned.
 */
namespace Gstr_6.B2B
{
using System.Collections.Generic;

public class ClsB2B
{
    private List<B2b> _b2b;

    public List<B2b> b2b
    {
        get { return this._b2b; }
        set { this._b2b = value; }
    }
}

public class B2b
{
    private List<Inv> _inv;
    private string _cfs;
    private string _ctin;

    public List<Inv> inv
    {
        get { return this._inv; }
        set { this._inv = value; }
    }

    public string cfs
    {
        get { return this._cfs; }
        set { this._cfs = value; }
    }

    public string ctin
    {
        get { return this._ctin; }
        set { this._ctin = value; }
    }
}

/// <summary>
/// decimal? lets null mark an amount that was never set, separate from 0, and decimal keeps base-10
/// values such as 0.10 exact. idt and pos are plain strings with no parsing.
/// </summary>
public class Inv
{
    private decimal? _val;
    private List<Itm> _itms;
    private string _flag;
    private string _updby;
    private string _pos;
    private string _idt;
    private string _inum;
    private string _chksum;

    public decimal? val
    {
        get { return this._val; }
        set { this._val = value; }
    }

    public List<Itm> itms
    {
        get { return this._itms; }
        set { this._itms = value; }
    }

    public string flag
    {
        get { return this._flag; }
        set { this._flag = value; }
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

    public string idt
    {
        get { return this._idt; }
        set { this._idt = value; }
    }

    public string inum
    {
        get { return this._inum; }
        set { this._inum = value; }
    }

    public string chksum
    {
        get { return this._chksum; }
        set { this._chksum = value; }
    }
}

public class Itm
{
    /// <summary>
    /// num is int? and is never assigned automatically; it may be null, and nothing keeps it unique
    /// or consecutive within itms.
    /// </summary>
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
/// Adding two decimal? values gives null if either is null, so camt + samt on an item whose samt is
/// unset is null; use ?? 0 or GetValueOrDefault() when totals are needed.
/// </summary>
public class ItmDet
{
    private decimal? _samt;
    private decimal? _rt;
    private decimal? _txval;
    private decimal? _camt;
    private decimal? _iamt;
    private decimal? _csamt;

    public decimal? samt
    {
        get { return this._samt; }
        set { this._samt = value; }
    }

    public decimal? rt
    {
        get { return this._rt; }
        set { this._rt = value; }
    }

    public decimal? txval
    {
        get { return this._txval; }
        set { this._txval = value; }
    }

    public decimal? camt
    {
        get { return this._camt; }
        set { this._camt = value; }
    }

    public decimal? iamt
    {
        get { return this._iamt; }
        set { this._iamt = value; }
    }

    public decimal? csamt
    {
        get { return this._csamt; }
        set { this._csamt = value; }
    }
}
}
