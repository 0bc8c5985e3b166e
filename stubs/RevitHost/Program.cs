// Stand-in for the Revit host program (Revit is a CAD host program that cannot run here): the command line.
using System;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;

namespace RevitHost
{
    public static class Program
    {
        private const string Usage =
            "usage: RevitHost.exe --model M.json [--save OUT.json] [--pick ID[,ID...][@x,y,z]] [--point x,y,z] [--select ID[,ID...]] [--activate VIEW] [--run BUTTON] ...\n" +
            "  Starts the add-ins listed in the .addin files beside this program, prints the ribbon, opens the model,\n" +
            "  then takes the steps in order: --pick/--point queue an answer for the next pick prompt, --run runs a\n" +
            "  ribbon button (by name) or a command class (by full name), --activate switches the active view,\n" +
            "  --select sets the elements selected in the model before the next command.\n" +
            "  --save writes the model at the end. Lengths are in feet.";

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0 || args.Contains("--help") || args.Contains("-h")) { Console.WriteLine(Usage); return args.Length == 0 ? 2 : 0; }
            string model = null, save = null;
            var steps = new System.Collections.Generic.List<(string opt, string val)>();
            for (int i = 0; i < args.Length; i++)
            {
                var a = args[i];
                if (i + 1 >= args.Length) { Console.Error.WriteLine("missing value after " + a + "\n" + Usage); return 2; }
                var v = args[++i];
                switch (a)
                {
                    case "--model": model = v; break;
                    case "--save": save = v; break;
                    case "--pick": case "--point": case "--run": case "--activate": case "--select": steps.Add((a, v)); break;
                    default: Console.Error.WriteLine("unknown option " + a + "\n" + Usage); return 2;
                }
            }
            if (model == null) { Console.Error.WriteLine("--model is required\n" + Usage); return 2; }

            var runner = new Runner();
            runner.Start();
            runner.Open(model);
            var failed = false;
            // Steps run in the order given on the command line, and pick answers are queued ahead;
            // in Revit, the user makes picks, switches views and starts commands by hand.
            foreach (var (opt, val) in steps)
            {
                switch (opt)
                {
                    case "--pick":
                        var parts = val.Split('@');
                        var ids = parts[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => new ElementId(int.Parse(s.Trim(), CultureInfo.InvariantCulture)));
                        runner.QueuePick(ids, parts.Length > 1 ? ParsePoint(parts[1]) : null);
                        break;
                    case "--point": runner.QueuePoint(ParsePoint(val)); break;
                    case "--activate": runner.Activate(val); break;
                    case "--select": runner.UIDocument.Selection.SetElementIds(val.Split(',').Select(s => new ElementId(int.Parse(s.Trim(), CultureInfo.InvariantCulture))).ToList()); break;
                    case "--run":
                        var r = runner.Run(val);
                        if (r.Result == Autodesk.Revit.UI.Result.Failed) failed = true;
                        break;
                }
            }
            if (save != null) runner.Save(save);
            return failed ? 1 : 0;
        }

        private static XYZ ParsePoint(string s)
        {
            var p = s.Split(',').Select(x => double.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
            if (p.Length != 3) throw new FormatException("a point is x,y,z: " + s);
            return new XYZ(p[0], p[1], p[2]);
        }
    }
}
