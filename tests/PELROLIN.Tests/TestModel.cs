// Test helper: a model written in test code, as the host's JSON model file (feet).
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;
using RevitHost;

namespace PELROLIN.Tests
{
    public class TestModel
    {
        private readonly JArray _elements = new JArray();
        public string ActiveView { get; set; } = "1F plan";
        public string VersionNumber { get; set; } = "2019";
        /// <summary>The model's <c>names</c>: built-in categories and parameters as its Revit shows them.</summary>
        public JObject Names { get; set; }

        /// <summary>Level 1 "1F" at 0, plan view 2 "1F plan", pipe type 3 "Standard", piping system type 4 "Hydronic Supply".</summary>
        public static TestModel Basic() => new TestModel()
            .Add(new JObject { ["id"] = 1, ["class"] = "Level", ["name"] = "1F", ["elevation"] = 0.0 })
            .Add(new JObject { ["id"] = 2, ["class"] = "ViewPlan", ["name"] = "1F plan", ["level"] = 1 })
            .Add(new JObject { ["id"] = 3, ["class"] = "PipeType", ["name"] = "Standard" })
            .Add(new JObject { ["id"] = 4, ["class"] = "PipingSystemType", ["name"] = "Hydronic Supply" });

        public TestModel Add(JObject element) { _elements.Add(element); return this; }

        public TestModel Pipe(int id, XYZ start, XYZ end, double diameter = 0.164, int type = 3, int system = 4, int level = 1, JObject parameters = null)
            => Curve(new JObject { ["id"] = id, ["class"] = "Pipe", ["diameter"] = diameter }, start, end, type, system, level, parameters);

        /// <summary>Duct type <paramref name="type"/> "Rect" (rectangular) and mechanical system type <paramref name="system"/> "Supply Air".</summary>
        public TestModel DuctTypes(int type = 5, int system = 6)
            => Add(new JObject { ["id"] = type, ["class"] = "DuctType", ["name"] = "Rect", ["shape"] = "Rectangular" })
              .Add(new JObject { ["id"] = system, ["class"] = "MechanicalSystemType", ["name"] = "Supply Air" });

        /// <summary>A rectangular duct, width and height in feet.</summary>
        public TestModel Duct(int id, XYZ start, XYZ end, double width, double height, int type = 5, int system = 6, int level = 1)
            => Curve(new JObject { ["id"] = id, ["class"] = "Duct", ["width"] = width, ["height"] = height }, start, end, type, system, level, null);

        private TestModel Curve(JObject e, XYZ start, XYZ end, int type, int system, int level, JObject parameters)
        {
            e["type"] = type; e["system"] = system; e["level"] = level;
            e["curve"] = new JArray(new JArray(start.X, start.Y, start.Z), new JArray(end.X, end.Y, end.Z));
            if (parameters != null) e["parameters"] = parameters;
            return Add(e);
        }

        public string ToJson()
        {
            var model = new JObject { ["versionNumber"] = VersionNumber, ["activeView"] = ActiveView, ["elements"] = _elements };
            if (Names != null) model["names"] = Names;
            return model.ToString();
        }

        /// <summary>Starts the host the program's way (manifest, OnStartup, ribbon) and opens this model in it.</summary>
        public Runner Start()
        {
            var runner = new Runner();
            runner.Start();
            runner.Open(WriteTempFile());
            return runner;
        }

        /// <summary>Writes the model to a temporary file and returns its path.</summary>
        public string WriteTempFile()
        {
            var path = Path.Combine(Path.GetTempPath(), "pelrolin-test-" + System.Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, ToJson());
            return path;
        }
    }
}
