// The supply, steam and return header commands run from their ribbon buttons on a model made here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;

namespace PELROLIN.Tests
{
    public class HeaderTests : LicensedTest
    {
        private Document doc;

        /// <summary>Runs a header button: branch bores on a header bore, header 800 / valve 1300 mm; closes with OK, Enter or Cancel.</summary>
        private RunResult Run(string button, string close, string headDia, params string[] bores)
        {
            var runner = TestModel.Basic().Start();
            doc = runner.Document;
            runner.QueuePoint(10, 5, 0);
            return DialogDriver.Answer(() => runner.Run(button), form =>
            {
                DialogDriver.Find<ComboBox>(form, "cmb_headdia").SelectedItem = headDia;
                DialogDriver.Find<TextBox>(form, "txt_headhgt").Text = "800";
                DialogDriver.Find<TextBox>(form, "txt_valveHgt").Text = "1300";
                foreach (var b in bores)
                {
                    DialogDriver.Find<ComboBox>(form, "cmb_pipedia").SelectedItem = b;
                    DialogDriver.Click(form, "btn_add");
                }
                if (close == "Enter")
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(Keys.Return) });
                else
                    DialogDriver.Click(form, close);
            });
        }

        private static double FeetToMM(double feet) => feet * 304.8;
        private List<T> All<T>() where T : Element => new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().ToList();
        private List<FamilyInstance> Instances(string family) => All<FamilyInstance>().Where(f => f.Symbol.Family.Name == family).ToList();
        private double Mm(Element e, string name) => FeetToMM(e.LookupParameter(name).AsDouble());
        private int Pipes(double boreMm) => All<Pipe>().Count(p => Math.Abs(FeetToMM(p.Diameter) - boreMm) < 0.01);

        /// <summary>Every valve sits at the valve height with both ends joined to its branch pieces.</summary>
        private void ValvesAtValveHeight(List<FamilyInstance> valves, int count)
        {
            Assert.Equal(count, valves.Count);
            foreach (var v in valves)
            {
                Assert.Equal(1300, FeetToMM(((LocationPoint)v.Location).Point.Z), 3);
                Assert.All(v.MEPModel.ConnectorManager.Connectors.Cast<Connector>(), c => Assert.True(c.IsConnected));
            }
        }

        [Fact]
        public void SupplyHeaderPlacesHeaderBranchesValvesStubsAndGauges()
        {
            var run = Run("공급헤더", "button5", "200", "50", "65", "80");

            Assert.Equal(Result.Succeeded, run.Result);
            var header = Instances("new Steam Header").Single();
            Assert.Equal("Hot Water Header (Supply)", header.Symbol.Name);
            Assert.Equal(200, Mm(header, "HeaderDia"), 3);
            Assert.Equal(new double[] { 32, 32, 50, 65, 80, 32 }, Enumerable.Range(1, 6).Select(i => Math.Round(Mm(header, "part" + i + "_dia"), 3)));
            Assert.Equal(1, Pipes(50));                    // no valve on a 50 branch: one piece
            Assert.Equal(2, Pipes(65));                    // split around its valve
            Assert.Equal(2, Pipes(80));
            Assert.Equal(2, Pipes(32));                    // riser and outlet stubs
            ValvesAtValveHeight(Instances("KS_Butterfly Valve -Lever"), 2);
            var gauges = Instances("KS_Pressure Gauge").Concat(Instances("KS_Temperature Gauge")).ToList();
            Assert.Equal(2, gauges.Count);
            Assert.All(gauges, g => Assert.True(g.MEPModel.ConnectorManager.Connectors.Cast<Connector>().Single().IsConnected));
            Assert.Equal(200, Mm(Instances("KS_Pressure Gauge")[0], "Pressure Gaug_Length"), 3);
        }

        [Fact]
        public void SupplyHeaderCancelChangesNothing()
        {
            var run = Run("공급헤더", "button6", "200", "50");

            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Empty(run.Added);
            Assert.Empty(run.Changed);
        }

        [Fact]
        public void SteamHeaderOn150PutsGlobeValvesOnEveryBranchAndATrapStub()
        {
            var run = Run("스팀헤더", "button5", "150", "50", "65", "80");

            Assert.Equal(Result.Succeeded, run.Result);
            var header = Instances("new Steam Header").Single();
            Assert.Equal(new double[] { 50, 65, 80, 32 }, Enumerable.Range(1, 4).Select(i => Math.Round(Mm(header, "part" + i + "_dia"), 3)));
            Assert.Equal(1, header.LookupParameter("PartVisible_trap").AsInteger());
            Assert.Equal(2, Pipes(50));
            Assert.Equal(2, Pipes(65));
            Assert.Equal(2, Pipes(80));
            Assert.Equal(3, Pipes(32));                    // riser, outlet and trap stubs
            ValvesAtValveHeight(Instances("PV_Globe Valve - 40-200mm-Flanged"), 3);
            Assert.Empty(Instances("KS_Pressure Gauge"));
        }

        [Fact]
        public void ReturnHeaderClosedWithEnterBuildsBranchesAndPressureGauge()
        {
            var run = Run("환수헤더", "Enter", "200", "50", "65", "80");

            Assert.Equal(Result.Succeeded, run.Result);
            var header = Instances("new Steam Header").Single();
            Assert.Equal(new double[] { 32, 50, 65, 80, 32 }, Enumerable.Range(1, 5).Select(i => Math.Round(Mm(header, "part" + i + "_dia"), 3)));
            Assert.Equal(1, Pipes(50));
            Assert.Equal(2, Pipes(65));
            Assert.Equal(2, Pipes(80));
            Assert.Equal(2, Pipes(32));
            ValvesAtValveHeight(Instances("KS_Butterfly Valve -Lever"), 2);
            Assert.Single(Instances("KS_Pressure Gauge"));
            Assert.Empty(Instances("KS_Temperature Gauge"));
        }
    }
}
