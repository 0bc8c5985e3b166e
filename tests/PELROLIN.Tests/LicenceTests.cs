// Licence (인증), settings (설정) and calculation pad (계산), run from the host's ribbon.
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using PELROLIN.Revit.Tools;
using RevitHost;
using Xunit;

namespace PELROLIN.Tests
{
    public class LicenceTests : LicensedTest
    {
        /// <summary>
        /// Passing licensed: false starts each test unlicensed, and Dispose still turns the licence
        /// off after it.
        /// </summary>
        public LicenceTests() : base(licensed: false) { }

        private static Runner Start() => TestModel.Basic().Start();

        /// <summary>Runs 인증, enters an id and password, presses 인증 once and closes; returns the dialog's message.</summary>
        private static string AuthWithRefusal(Runner runner, out RunResult run)
        {
            string msg = null;
            // Answer blocks in Run while the modal dialog is open, and the answer runs on a timer
            // tick during that time.
            run = DialogDriver.Answer(() => runner.Run("인증"), form =>
            {
                DialogDriver.Find<TextBox>(form, "txtID").Text = "user01";
                DialogDriver.Find<TextBox>(form, "txtPass").Text = "secret";
                DialogDriver.Click(form, "btnOK");
                // The label is read after OK, so it holds the message that this press produced;
                // Cancel then closes the dialog.
                msg = DialogDriver.Find<Label>(form, "lblMsg").Text;
                DialogDriver.Click(form, "btnCancel");
            });
            return msg;
        }

        [Fact]
        public void AuthShowsTheRefusalLeavesTheRibbonAloneAndRevokesAnEarlierLicence()
        {
            var runner = Start();
            // The Name and Enabled of every ribbon item, as strings, so the ribbon can be compared
            // before and after the refusal.
            var before = runner.RibbonItems().Select(x => x.Item.Name + "=" + x.Item.Enabled).ToList();

            string msg = AuthWithRefusal(runner, out var run);

            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Equal("라이선스를 확인할 수 없습니다.", msg);
            // A refused authentication leaves validity off.
            Assert.False(WorkMain.GetInstance().IsValid);
            Assert.Equal(before, runner.RibbonItems().Select(x => x.Item.Name + "=" + x.Item.Enabled).ToList());

            // licensed before: the refusal flips validity, and the guarded buttons are disabled
            Licence(true);
            AuthWithRefusal(runner, out run);

            Assert.Equal(Result.Succeeded, run.Result);
            Assert.False(WorkMain.GetInstance().IsValid);
            // Only the guarded button is disabled; 계산, 인증 and 신축 stay usable without a licence.
            Assert.False(runner.FindButton("설정").Enabled);
            Assert.True(runner.FindButton("계산").Enabled && runner.FindButton("인증").Enabled && runner.FindButton("신축").Enabled);
        }

        [Fact]
        public void SettingsEndsAtTheLicenceCheckAndBehindItCancelGivesCancelled()
        {
            var runner = Start();
            bool shown = false;
            // Unlicensed, the command returns Succeeded without opening a dialog; the 1000 ms
            // timeout lets Answer's timer give up, and shown stays false.
            var locked = DialogDriver.Answer(() => runner.Run("설정"), form => { shown = true; form.DialogResult = DialogResult.Cancel; }, 1000);
            Assert.Equal(Result.Succeeded, locked.Result);
            Assert.False(shown);

            Licence(true);
            // Once licensed, the settings dialog opens, and its Cancel button makes the command
            // return Cancelled.
            var run = DialogDriver.Answer(() => runner.Run("설정"), form => DialogDriver.Click(form, "btnCancel"));
            Assert.Equal(Result.Cancelled, run.Result);
        }

        [Fact]
        public void CalculationPadEvaluatesAnExpression()
        {
            var runner = Start();
            string value = null;
            var run = DialogDriver.Answer(() => runner.Run("계산"), form =>
            {
                // (1+2)*3.5 = 10.5, and 10.5 - 10/4 = 8.
                DialogDriver.Find<TextBox>(form, "txtExpr").Text = "(1+2)*3.5 - 10/4";
                DialogDriver.Click(form, "btnCalc");
                value = DialogDriver.Find<TextBox>(form, "txtResult").Text;
                DialogDriver.Click(form, "btnClose");
            });
            Assert.Equal(Result.Succeeded, run.Result);
            // Parsed with the invariant culture so the check does not depend on the machine's
            // decimal separator.
            Assert.Equal(8.0, double.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
