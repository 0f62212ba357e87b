namespace EvraNia
{
    /// <summary>
    /// The client master lookups as the reports, imports and pages call them (new
    /// EvraNia.Coffice().GetClientDetailDro("Name", codeNo, 0)["GSTIN"]): the same lookups as
    /// Pridedor, under the name those callers use.
    /// </summary>
    public partial class Coffice : Pridedor
    {
    }
}
