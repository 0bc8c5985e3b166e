namespace WELBENO.UtilsGe
{
    /// <summary>Whether an element runs upright or lies flat.</summary>
    public enum Orientation { Horizontal, Vertical }
}
