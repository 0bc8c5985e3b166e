/*
 * Runs a Revit command that asks the user for coil layout values and passes them to one of three
 * coil-drawing routines. Execute checks a shared validity flag and collects the names of every
 * pipe type and piping system type for the dialog's lists. It opens FormCoil with default values,
 * copies the user's entries into the class fields, and uses the selected list index to choose the
 * drawing class. With TransactionMode.Manual, Revit opens no transaction around the command
 * itself. A separate helper, test, shows each pipe segment's name, roughness and nominal sizes in
 * a dialog.
 */
namespace PELROLIN
{
    #region References
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Plumbing;
    using Autodesk.Revit.UI;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using PELROLIN.Revit.Tools;
    #endregion
    //Revit Method for OPen Transaction Mode 
    [TransactionAttribute(TransactionMode.Manual)]
    public class CoilMain : IExternalCommand
    {
        #region   Field
        /// <summary>
        /// These fields are filled from the dialog in Execute, then passed in a fixed order to
        /// whichever drawing method is chosen.
        /// </summary>
        double cdst = 0;       //코일간 거리
        double wdst = 0;       // 벽체로 부터의 거리
        double wdst2 = 0;       //옆쪽 벽체로 부터의 거리
        double tdst = 0;       // 동파밸브로 부터의 거리  
        double xdst = 0;       // 코일 후 굴곡거리
        double cdia = 0;       // 코일의 직경  
        double coffset = 0;    // 코일의 옵셋
        PipeType cType = null; // 코일의 관경
        PipingSystemType CsysType = null; // 코일의 계통
        #endregion

        /// <summary>
        /// Any index other than 0, 1 or 2 matches no branch in Execute, so nothing is drawn.
        /// </summary>
        private int m_Mode = 0;  // 코일모드 0: 원형코일, 1: 코일_2, 2: 코일_3
        //////////////////////////////////////////////////////////////////////////
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //Revit API main
            if (!WorkMain.GetInstance().IsValid)
                return Result.Succeeded;

            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;
            Document doc = uidoc.Document;
            Autodesk.Revit.Creation.Application creApp = uiapp.Application.Create;
            Autodesk.Revit.Creation.Document creDoc = doc.Create;
            List<string> CoilTypeLst = new List<string>();
            ICollection<Element> pipeindicollector = new FilteredElementCollector(doc).OfClass(typeof(PipeType)).ToElements();
            foreach (Element e in pipeindicollector)
                if (e is PipeType)
                {
                    PipeType pt = e as PipeType;
                    CoilTypeLst.Add(pt.Name);
                }

            List<string> CoilSysTypeLst = new List<string>();
            ICollection<Element> pipingcollector = new FilteredElementCollector(doc).OfClass(typeof(PipingSystemType)).ToElements();
            foreach (Element e in pipingcollector)
                if (e is PipingSystemType)
                {
                    PipingSystemType ps = e as PipingSystemType;
                    CoilSysTypeLst.Add(ps.Name);
                }

            //param Check
            FormCoil Fc = new FormCoil();
            Fc.doc = doc;
            Fc.CoilDist = 200;
            Fc.CoilDistFromWall = 80;
            Fc.CoilOutAirLenLimit = 8.0;
            Fc.CoilOffset = 0;
            Fc.CoilTypeLst = CoilTypeLst;
            Fc.CoilSysTypeLst = CoilSysTypeLst;
            // If the user cancels, the command ends with Succeeded and leaves the model untouched.
            if (Fc.ShowDialog() != DialogResult.OK)
                return Result.Succeeded;

            cdst = Fc.CoilDist;
            wdst = Fc.CoilDistFromWall;
            xdst = Fc.CoilOutAirLenLimit;
            cdia = Fc.CoilDiameter;
            coffset = Fc.CoilOffset;
            cType = Fc.CoilType;
            CsysType = Fc.CoilSysType;
            m_Mode = Fc.ListIndex;

            // All three branches take the same argument list and order, so a new mode only needs
            // another branch here.
            if (m_Mode == 0)
            { //1. 원형코일
                var cmTorCoil1 = new  CM_TORCOIL1();
                bool bRet = cmTorCoil1.DrawTorCoil1(uiapp, cdst,wdst,wdst2,tdst,xdst, coffset, cdia, cType, CsysType);
            }
            else if (m_Mode == 1)
            { //코일_2
                var cmTorCoil2 = new CM_TORCOIL2();
                bool bRet= cmTorCoil2.DrawTorCoil2(uiapp, cdst, wdst, wdst2,tdst,xdst, coffset, cdia, cType, CsysType);
            }
            else if (m_Mode == 2)
            { //코일_3
                var cmOutCoil = new CM_OUTCOIL();
                bool bRet= cmOutCoil.DrawOutCoil(uiapp,cdst,wdst,wdst2,tdst,xdst,coffset,cdia,cType,CsysType);
            }
            // The command returns Succeeded whatever the drawing call returned.
            return Result.Succeeded;
        }
        ///////////////////////////////////////////////////////////////////////
        /// 
        //세그멘트계산
        public void test(Document doc)
        {
            // These built-in parameters are addressed by casting raw integer ids to the enum.
            BuiltInParameter pBop_1140277 = (BuiltInParameter)(-1140277);  //계통
            BuiltInParameter pBop_1001375 = (BuiltInParameter)(-1001375);  //파트소비량            

            FilteredElementCollector fec_pipe = new FilteredElementCollector(doc);
                fec_pipe.OfClass(typeof(Pipe));
            // Every pipe in the document is collected once and scanned again for each size of each
            // segment.
            IEnumerable<Pipe> pipes = fec_pipe.ToElements().Cast<Pipe>();

            FilteredElementCollector fec_segment = new FilteredElementCollector(doc);
            fec_segment.OfClass(typeof(Segment));
            IEnumerable<Segment> segments = fec_segment.ToElements().Cast<Segment>();

            foreach (Segment seg in segments)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Segment: " + seg.Name);
                sb.AppendLine("Roughness: " + seg.Roughness);
                sb.AppendLine("Pipe Sizes:");

                foreach (MEPSize size in seg.GetSizes())
                {
                    // The sum for one size adds up the pipes whose parameter string matches the
                    // segment name and whose diameter exactly equals that nominal diameter.
                    double consumptionSum = 0;
                    foreach (Pipe p in pipes)
                    {
                        Parameter para_1140277 = p.get_Parameter(pBop_1140277);
                        double NominalSize = p.Diameter;
                        if (para_1140277.AsString() == seg.Name.ToString())
                        {
                            if (NominalSize == size.NominalDiameter)
                            {
                                consumptionSum= consumptionSum + p.get_Parameter(pBop_1001375).AsDouble();
                            }
                        }
                    }
                    // Revit stores lengths in feet, so the size is converted to millimetres before
                    // it is printed with three decimals.
                    sb.AppendLine(string.Format("Nominal: {0:F3}", WELBENO.Utils.Unit.FeetToMM(size.NominalDiameter)));                    
                }
                // One dialog opens per segment, so a document with many segments shows that many
                // dialogs in a row.
                TaskDialog.Show("PipeSetting Data", sb.ToString());
            }
        }
    }
}
