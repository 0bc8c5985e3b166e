// Test base: the add-in's licence on for each test of the class (or as the class asks), off after it.
using System;
using System.Reflection;
using PELROLIN.Revit.Tools;

namespace PELROLIN.Tests
{
    /// <summary>
    /// Most commands end at <c>WorkMain.GetInstance().IsValid</c>, and the licence service's stand-in always
    /// refuses. Tests get behind the check only here: by setting WorkMain's private field in test code.
    /// </summary>
    public abstract class LicensedTest : IDisposable
    {
        private static readonly FieldInfo Valid = typeof(WorkMain).GetField("m_bValid", BindingFlags.NonPublic | BindingFlags.Instance);

        protected LicensedTest(bool licensed = true) => Licence(licensed);

        public virtual void Dispose() => Licence(false);

        protected static void Licence(bool valid) => Valid.SetValue(WorkMain.GetInstance(), valid);
    }
}
