// Plain stand-in for the Revit API (Revit is a CAD host program that cannot run here): the exceptions the host program throws.
namespace Autodesk.Revit.Exceptions
{
    public partial class ApplicationException : System.ApplicationException
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
    }
    /// <summary>Thrown by picks when the user presses Esc.</summary>
    public partial class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException() : base("The user aborted the pick operation.") { }
    }
    public partial class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException() { }
        public InvalidOperationException(string message) : base(message) { }
    }
    public partial class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }
    public partial class ArgumentException : ApplicationException
    {
        public ArgumentException() { }
        public ArgumentException(string message) : base(message) { }
    }
    public partial class ArgumentNullException : ArgumentException
    {
        public ArgumentNullException(string paramName) : base("Value cannot be null: " + paramName) { }
    }
    public partial class ArgumentOutOfRangeException : ArgumentException
    {
        public ArgumentOutOfRangeException(string paramName) : base("Value out of range: " + paramName) { }
    }
    public partial class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }
    public partial class FileArgumentNotFoundException : ArgumentException
    {
        public FileArgumentNotFoundException(string message) : base(message) { }
    }
    public partial class ExternalApplicationException : ApplicationException
    {
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic = 0, Manual = 1, ReadOnly = 2 }
    public enum RegenerationOption { Automatic = 0, Manual = 1 }
    public enum JournalingMode { UsingCommandData = 0, NoCommandData = 1 }

    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public partial class TransactionAttribute : System.Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public partial class RegenerationAttribute : System.Attribute
    {
        /// <summary>
        /// This stub drops the option given here, and JournalingAttribute below drops its mode the
        /// same way. Revit's attributes keep these values in their Option and Mode properties.
        /// </summary>
        public RegenerationAttribute(RegenerationOption option) { }
    }
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public partial class JournalingAttribute : System.Attribute
    {
        public JournalingAttribute(JournalingMode mode) { }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType { Unknown = -1, English_USA = 0, German = 1, Spanish = 2, French = 3, Italian = 4, Dutch = 5, Chinese_Simplified = 6, Chinese_Traditional = 7, Japanese = 8, Korean = 9, Russian = 10, Czech = 11, Polish = 12, Hungarian = 13, Brazilian_Portuguese = 14, English_GB = 15 }

    /// <summary>The host program itself: version and language.</summary>
    public partial class Application
    {
        public Application() { Create = new Autodesk.Revit.Creation.Application(); }
        public Autodesk.Revit.Creation.Application Create { get; }
        /// <summary>
        /// This stub starts with fixed values, version "2019" and Korean. Revit reports the version
        /// and interface language of the program that is running.
        /// </summary>
        public string VersionNumber { get; set; } = "2019";
        public LanguageType Language { get; set; } = LanguageType.Korean;
    }
}
