namespace PELROLIN
{
    /// <summary>What a pipe rack stands on: the floor of a chosen level, or the nearest floor below the pipes.</summary>
    public enum EnumPipeRackInstallBase
    {
        Level,
        Structure,
    }
}
