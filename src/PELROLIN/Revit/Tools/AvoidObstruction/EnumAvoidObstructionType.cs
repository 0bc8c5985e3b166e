namespace PELROLIN
{
    /// <summary>
    /// How an avoider passes an obstruction: over and back (UpDn), under and back (DnUp), or up/down
    /// to stay at the new height; the underscore marks the side that keeps the old height.
    /// The numbers are stored in the registry by the form.
    /// </summary>
    public enum EnumAvoidObstructionType
    {
        AvoidUpDn = 1,
        Avoid_Up = 2,
        Avoid_Dn = 3,
        AvoidDnUp = 4,
        AvoidUp_ = 5,
        AvoidDn_ = 6,
    }
}
