// 카테고리별 물량산출 (Form_SheetLink): parameters of a category exported to an .xlsx, run from the host's ribbon.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ClosedXML.Excel;
using RevitHost;
using Xunit;

namespace PELROLIN.Tests
{
    public class SheetLinkTests : LicensedTest
    {
        /// <summary>Two pipes (10 ft, 20 ft; 50 mm) and a duct, started the host's way.</summary>
        private static Runner Start() => TestModel.Basic()
            .Pipe(101, new XYZ(0, 0, 10), new XYZ(10, 0, 10), 50 / 304.8)
            .Pipe(102, new XYZ(0, 5, 10), new XYZ(20, 5, 10), 50 / 304.8)
            .DuctTypes()
            .Duct(201, new XYZ(0, 10, 10), new XYZ(10, 10, 10), 1.0, 0.5)
            .Start();

        /// <summary>전체, check the category, then move the named parameters to the chosen list.</summary>
        private static void Choose(Form form, string category, params string[] parameters)
        {
            DialogDriver.Find<RadioButton>(form, "rad_SL_Total").Checked = true;
            var cats = DialogDriver.Find<CheckedListBox>(form, "chkLst_SL_Category");
            int idx = cats.Items.IndexOf(category);
            cats.SetItemChecked(idx, true);
            cats.SelectedIndex = idx;
            foreach (ListViewItem item in DialogDriver.Find<ListView>(form, "listView_SL_Parameter").Items)
                item.Selected = parameters.Contains(item.Text);
            DialogDriver.Click(form, "btn_SL_Add");
        }

        /// <summary>Clicks 저장 and answers the dialog it opens.</summary>
        private static void Export(Form form, Action<Form> answer)
            => DialogDriver.Answer(() => { DialogDriver.Click(form, "btn_SL_Export"); return 0; }, answer);

        [Fact]
        public void ExportWritesOneSheetPerCategoryWithARowPerElementInMillimetres()
        {
            var runner = Start();
            string path = Path.Combine(Path.GetTempPath(), "sheetlink-" + Guid.NewGuid().ToString("N"), "Pipes.xlsx");
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            var run = DialogDriver.Answer(() => runner.Run("카테고리별 물량산출"), form =>
            {
                Choose(form, "Pipes", "Diameter", "Length");
                Export(form, save =>
                {
                    save.Controls.OfType<ComboBox>().First(c => c.Text.EndsWith(".xlsx")).Text = path;
                    save.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                });
                form.DialogResult = DialogResult.Cancel;
            });

            Assert.Equal(Result.Succeeded, run.Result);
            using (var wb = new XLWorkbook(path))
            {
                var ws = Assert.Single(wb.Worksheets);
                Assert.Equal("Pipes", ws.Name);
                Assert.Equal("Element ID\nCustom Parameter", ws.Cell(1, 1).GetString());
                Assert.Equal("Diameter\nDouble\nInstance", ws.Cell(1, 2).GetString());
                Assert.Equal("Length\nDouble\nInstance", ws.Cell(1, 3).GetString());
                Assert.Equal(3, ws.LastRowUsed().RowNumber());
                var rows = Enumerable.Range(2, 2).Select(r => (id: double.Parse(ws.Cell(r, 1).Value.ToString()), d: ws.Cell(r, 2).GetDouble(), l: ws.Cell(r, 3).GetDouble()))
                    .OrderBy(x => x.id).ToList();
                Assert.Equal(101, rows[0].id);
                Assert.Equal(50, rows[0].d, 6);
                Assert.Equal(3048, rows[0].l, 6);
                Assert.Equal(102, rows[1].id);
                Assert.Equal(6096, rows[1].l, 6);
            }
        }

        [Fact]
        public void SavingWithNoParameterChosenGivesTheCodesMessage()
        {
            var runner = Start();
            string shown = null;
            DialogDriver.Answer(() => runner.Run("카테고리별 물량산출"), form =>
            {
                Choose(form, "Pipes");
                Export(form, box =>
                {
                    shown = DialogDriver.Message(box) ?? box.Text;
                    box.DialogResult = DialogResult.OK;
                });
                form.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal("선택된 데이터가 없습니다.", shown);
        }
    }
}
