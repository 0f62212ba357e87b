/// <summary>A rate key and the change of taxable value at that rate (AnnualTurnOverViewNew's
/// amendment differences).</summary>
public class RateDiffPair<TRate, TDiff>
{
    public TRate Rate { get; private set; }
    public TDiff Diff { get; private set; }

    public RateDiffPair(TRate rate, TDiff diff)
    {
        Rate = rate;
        Diff = diff;
    }
}
