/// <summary>
/// The reconciliation filter codes of the GSTR-2A/2B/4A Excel downloads (the "filter" query
/// value): 1 partly matched, 2 matched, 3 not in GSTR-2A/2B (on the records only), 4 not in the
/// records (on the portal only), 5 unmatched, as the pages label them.
/// </summary>
public enum fransacType
{
    partlymatched = 1,
    match = 2,
    no2a = 3,
    norecords = 4,
    unmatch = 5
}
