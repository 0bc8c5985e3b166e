namespace PELROLIN
{
    /// <summary>
    /// Which header a command builds; the value is the mode the header dialogs and LoadFamily
    /// read (4 = steam, 3 = return, 2 = drain).
    /// </summary>
    public enum ModelMode
    {
        ModelMode_Header_S = 1,
        DrainHeader = 2,
    }
}
