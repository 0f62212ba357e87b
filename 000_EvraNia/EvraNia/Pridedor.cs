namespace EvraNia
{
    /// <summary>
    /// The client master under its earlier name (as PrideDorExt is COfficeExt's): the same
    /// calls as Coffice.
    /// </summary>
    public class Pridedor : Coffice
    {
    }
}
