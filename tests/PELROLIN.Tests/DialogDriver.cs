// Test helper: answers a modal WinForms dialog that a command opens.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PELROLIN.Tests
{
    /// <summary>
    /// A modal dialog blocks the command until it closes. Start a WinForms timer first; when it
    /// finds the dialog open it hands it to <c>answer</c>, which fills controls and clicks OK
    /// (or sets DialogResult). If no dialog shows, the timer gives up after the timeout. A dialog already
    /// answered (closing) is left alone, so nested calls can answer dialogs that follow one another.
    /// </summary>
    public static class DialogDriver
    {
        /// <param name="then">answers the next dialog, which opens after the first one closes (a message after a file dialog)</param>
        public static T Answer<T>(Func<T> openingAction, Action<Form> answer, int timeoutMs = 15000, Action<Form> then = null)
        {
            Exception failure = null;
            var started = DateTime.UtcNow;
            var timer = new Timer { Interval = 100 };
            Form answered = null;
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && f != answered && f.DialogResult == DialogResult.None);
                if (form == null)
                {
                    if ((DateTime.UtcNow - started).TotalMilliseconds > timeoutMs) timer.Stop();
                    return;
                }
                if (then == null) timer.Stop();
                var current = answer;
                (answered, answer, then) = (form, then, null);
                try { current(form); }
                catch (Exception ex) { failure = ex; }
                // a dialog the answer left open is closed, so the test never hangs
                if (form.Visible && failure != null) form.DialogResult = DialogResult.Cancel;
            };
            timer.Start();
            try { return openingAction(); }
            finally
            {
                timer.Stop();
                timer.Dispose();
                if (failure != null) throw new Exception("answering the dialog failed", failure);
            }
        }

        /// <summary>The control of that name anywhere in the form.</summary>
        public static T Find<T>(Control root, string name) where T : Control
            => root.Controls.Find(name, true).OfType<T>().FirstOrDefault() ?? throw new Exception("no " + typeof(T).Name + " named " + name + " in " + root.Name);

        public static void Click(Control root, string buttonName) => Find<Button>(root, buttonName).PerformClick();

        /// <summary>A user's click on the grid row showing that text.</summary>
        public static void ClickCell(Control form, string grid, string text)
        {
            var g = Find<DataGridView>(form, grid);
            var row = g.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == text);
            g.CurrentCell = row.Cells[0];
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, new object[] { new DataGridViewCellEventArgs(0, row.Index) });
        }

        /// <summary>The text of a message box (Mono's message box form keeps it in a private field).</summary>
        public static string Message(Form box) => box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box) as string;
    }
}
