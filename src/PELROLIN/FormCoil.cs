using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace PELROLIN
{
    /// <summary>
    /// Coil settings: pitch, wall clearance (mm), outdoor-air length limit (m), offset and
    /// diameter (mm), pipe type and piping system type chosen by name, and the layout.
    /// </summary>
    public class FormCoil : Form
    {
        private readonly TextBox txtCoilDist = CoilForms.Box("txtCoilDist");
        private readonly TextBox txtCoilDistFromWall = CoilForms.Box("txtCoilDistFromWall");
        private readonly TextBox txtCoilOutAirLenLimit = CoilForms.Box("txtCoilOutAirLenLimit");
        private readonly TextBox txtCoilOffset = CoilForms.Box("txtCoilOffset");
        private readonly TextBox txtCoilDiameter = CoilForms.Box("txtCoilDiameter", "15");
        private readonly ComboBox cmbCoilType = new ComboBox { Name = "cmbCoilType", DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly ComboBox cmbCoilSysType = new ComboBox { Name = "cmbCoilSysType", DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly ListBox lstLayout = new ListBox { Name = "lstLayout", Height = 50, Width = 160 };

        public FormCoil()
        {
            lstLayout.Items.AddRange(new object[] { "원형코일", "코일_2", "코일_3" });
            lstLayout.SelectedIndex = 0;
            CoilForms.Build(this, "코일", () => CoilForms.AllNumbers(txtCoilDist, txtCoilDistFromWall, txtCoilOutAirLenLimit, txtCoilOffset, txtCoilDiameter)
                    && cmbCoilType.SelectedIndex >= 0 && cmbCoilSysType.SelectedIndex >= 0,
                ("코일 간격 (mm)", txtCoilDist), ("벽체로부터 거리 (mm)", txtCoilDistFromWall), ("외기 길이 제한 (m)", txtCoilOutAirLenLimit),
                ("옵셋 (mm)", txtCoilOffset), ("직경 (mm)", txtCoilDiameter), ("배관 유형", cmbCoilType), ("배관 계통", cmbCoilSysType), ("코일 종류", lstLayout));
        }

        public Document doc { get; set; }
        public double CoilDist { get => CoilForms.Number(txtCoilDist); set => txtCoilDist.Text = value.ToString(); }
        public double CoilDistFromWall { get => CoilForms.Number(txtCoilDistFromWall); set => txtCoilDistFromWall.Text = value.ToString(); }
        public double CoilOutAirLenLimit { get => CoilForms.Number(txtCoilOutAirLenLimit); set => txtCoilOutAirLenLimit.Text = value.ToString(); }
        public double CoilOffset { get => CoilForms.Number(txtCoilOffset); set => txtCoilOffset.Text = value.ToString(); }
        public double CoilDiameter => CoilForms.Number(txtCoilDiameter);
        public List<string> CoilTypeLst { set => CoilForms.Fill(cmbCoilType, value); }
        public List<string> CoilSysTypeLst { set => CoilForms.Fill(cmbCoilSysType, value); }
        public PipeType CoilType => ByName<PipeType>(cmbCoilType);
        public PipingSystemType CoilSysType => ByName<PipingSystemType>(cmbCoilSysType);
        public int ListIndex => lstLayout.SelectedIndex;

        private T ByName<T>(ComboBox cmb) where T : Element
            => new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().FirstOrDefault(e => e.Name == (string)cmb.SelectedItem);
    }

    /// <summary>Shows the trial coil length (m) and asks for the number of zones.</summary>
    public class FormCoilZone : Form
    {
        private readonly Label lblCoilLength = new Label { Name = "lblCoilLength", AutoSize = true };
        private readonly TextBox txtZoneCount = CoilForms.Box("txtZoneCount");

        public FormCoilZone()
        {
            CoilForms.Build(this, "코일 구역", () => CoilForms.AllNumbers(txtZoneCount) && int.TryParse(txtZoneCount.Text, out _),
                ("코일 길이 (m)", lblCoilLength), ("구역 수", txtZoneCount));
        }

        public double CoilLength { set => lblCoilLength.Text = System.Math.Round(value, 2).ToString(); }
        public int ZoneCount { get => int.Parse(txtZoneCount.Text); set => txtZoneCount.Text = value.ToString(); }
    }

    /// <summary>Asks how many coil laps run at half pitch along the outdoor-air sides.</summary>
    public class FormCoilOutAir : Form
    {
        private readonly TextBox txtOutAirCoilCnt = CoilForms.Box("txtOutAirCoilCnt");

        public FormCoilOutAir()
        {
            CoilForms.Build(this, "외기 코일", () => int.TryParse(txtOutAirCoilCnt.Text, out _), ("외기 코일 수", txtOutAirCoilCnt));
        }

        public int OutAirCoilCnt { get => int.Parse(txtOutAirCoilCnt.Text); set => txtOutAirCoilCnt.Text = value.ToString(); }
    }

    /// <summary>Asks how many coil runs lie along the outdoor-air side (serpentine layout).</summary>
    public class FormCoilOutAir2 : Form
    {
        private readonly TextBox txtOutAirCoilCnt = CoilForms.Box("txtOutAirCoilCnt");

        public FormCoilOutAir2()
        {
            CoilForms.Build(this, "외기 코일", () => int.TryParse(txtOutAirCoilCnt.Text, out _), ("외기 코일 수", txtOutAirCoilCnt));
        }

        public int OutAirCoilCnt { get => int.Parse(txtOutAirCoilCnt.Text); set => txtOutAirCoilCnt.Text = value.ToString(); }
    }

    /// <summary>The coil dialogs' shared layout: labelled rows, then OK (only when the input is valid) and Cancel.</summary>
    internal static class CoilForms
    {
        internal static TextBox Box(string name, string text = "") => new TextBox { Name = name, Text = text, Width = 160 };

        internal static double Number(TextBox box) => double.Parse(box.Text);

        internal static bool AllNumbers(params TextBox[] boxes) => boxes.All(b => double.TryParse(b.Text, out _));

        internal static void Fill(ComboBox cmb, List<string> names)
        {
            cmb.Items.Clear();
            cmb.Items.AddRange(names.Cast<object>().ToArray());
            if (cmb.Items.Count > 0) cmb.SelectedIndex = 0;
        }

        internal static void Build(Form form, string title, System.Func<bool> valid, params (string label, Control control)[] rows)
        {
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MaximizeBox = form.MinimizeBox = false;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            foreach (var (label, control) in rows)
            {
                table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(control);
            }
            var ok = new Button { Name = "btnOK", Text = "확인" };
            var cancel = new Button { Name = "btnCancel", Text = "취소", DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                if (valid()) form.DialogResult = DialogResult.OK;
                else MessageBox.Show("입력값을 확인하세요.");
            };
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            table.Controls.Add(buttons);
            table.SetColumnSpan(buttons, 2);
            form.Controls.Add(table);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
        }
    }
}
