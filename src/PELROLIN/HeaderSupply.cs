/*
 * Creates a supply header in the active Revit plan view from dialog settings. Execute collects the
 * dialog values and a picked point into fields. HDR_MDRAW then works out the header's part lengths
 * and total length. HDR_HHH picks the support split, and LoadFamily places the family and builds
 * branch pipes, valves, short pipes and gauges. The three calls share state only through instance
 * fields and must run in that order, because each one reads what the earlier ones wrote. Lengths
 * are kept in millimetres and turned into feet only when written to Revit parameters or geometry.
 */
namespace PELROLIN
{
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.Creation;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Plumbing;
    using Autodesk.Revit.DB.Structure;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using WELBENO.Utils;
    using PELROLIN.Revit.Tools;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    // Main
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]

    internal class HeaderSupply : IExternalCommand
    {
        #region // 전역변수

        /// <summary>
        /// Bore-pair spacing table from the dialog; SL searches its he/we columns in either order
        /// and returns the matching val.
        /// </summary>
        public List<HeValue> m_ArrValue = new List<HeValue>();
        /// <summary>
        /// Flange table from the dialog; FL copies the first row whose HDDIA equals the header
        /// diameter into flst.
        /// </summary>
        public List<HdValue> m_ArrHdValue = new List<HdValue>();

        public List<string> m_ArrDia = new List<string>();
        private UIApplication uiapp;
        private UIDocument uidoc;
        private ExternalCommandData m_revit;
        private Autodesk.Revit.DB.Document doc;
        private Autodesk.Revit.Creation.Application creApp;
        private Autodesk.Revit.Creation.Document creDoc;
        private Autodesk.Revit.DB.View view;
        /// <summary>
        /// Both connectors are set in LoadFamily from the two header connectors that are off the
        /// main connector row; outvalveconn later gets a 150 mm downward 32 mm pipe.
        /// </summary>
        private Connector outvalveconn = null;
        private Connector trapvalveconn = null;
        private double maxdist = 0.0;
        /// <summary>
        /// Support diameter chosen in HDR_HHH from hd1 and written to the "footerdia" parameter.
        /// </summary>
        private double footdia = 0.0;
        /// <summary>
        /// Half of the FLGOD column that FL finds, written to "Fdia".
        /// </summary>
        private double flangedia = 0.0;
        /// <summary>
        /// 14 percent of the header diameter, written to "FSize".
        /// </summary>
        private double flangelen = 0.0;
        /// <summary>
        /// Equals the attempt count that HDR_HHH ends on; LoadFamily writes footer_1 to
        /// footer_{totalfooter+1} from gd_List.
        /// </summary>
        private int totalfooter = 0;
        /// <summary>
        /// Support distances written by the HDR_2D to HDR_5D methods; at most six slots are used,
        /// by HDR_5D.
        /// </summary>
        private double[] gd_List = new double[10];
        /// <summary>
        /// Main header diameter in mm from the dialog; it selects the flange row, the support table
        /// row and "HeaderDia".
        /// </summary>
        private double hd1;
        /// <summary>
        /// Header part lengths in mm built by HDR_MDRAW and written to part_1, part_2 and so on.
        /// </summary>
        private double[] hd_loc_dst;
        /// <summary>
        /// Total header length in mm, the sum of the filled hd_loc_dst entries.
        /// </summary>
        private double hd2;
        /// <summary>
        /// The seven columns of the matched flange row; only index 6 is read afterwards.
        /// </summary>
        private double[] flst = new double[7];
        private double m_headHight = 0.0;
        /// <summary>
        /// First index in lsc_conn used for branch pipes; stays -1 until LoadFamily sets it to 2 in
        /// supply mode, leaving indexes 0 and 1 for the gauges.
        /// </summary>
        private int Cntnum = -1;
        private XYZ p1 = new XYZ();
        private XYZ p2 = new XYZ();
        /// <summary>
        /// Number of supports from the last split tried, or 0 when no split fitted.
        /// </summary>
        private int gi_ListEA;
        /// <summary>
        /// Both counters come from the same dialog value; ListBoxCnt sizes borlst and ListBoxCnt2
        /// sizes hd_loc_dst.
        /// </summary>
        private int ListBoxCnt = -1;
        private int ListBoxCnt2 = -1;
        private ItemFactoryBase m_CreationBase;
        public const double PI = 3.14159265358;
        public double ksv = 7.545932;
        //RFA File Family
        public FamilyInstance PGfamily=null;

        /// <summary>
        /// One piping system type per bore, indexed by bore number in LoadFamily, so it needs at
        /// least as many entries as bores.
        /// </summary>
        public List<PipingSystemType> SysTypeLst = new List<PipingSystemType>();
        public string str_BFpath = null;
        public string str_Drainpath = null;
        public string str_Safepath = null;
        public string str_PGpath = null;
        public string str_TGpath = null;
        /// <summary>
        /// Holds the system type of the last branch pipe created, which the two extra 32 mm pipes
        /// reuse.
        /// </summary>
        public PipingSystemType pSysType = null;
        /// <summary>
        /// Control valve height in mm above the level; branch pipes are sized so their midpoint
        /// lands at this height.
        /// </summary>
        public double m_ControlValHgt = 0.0;
        private LanguageType lang;
        /// <summary>
        /// Bore list with ListBoxCnt + 2 slots: dialog bores at 1..ListBoxCnt and 32 mm end bores
        /// at index 0 and at the last index.
        /// </summary>
        private double[] borlst;

        #endregion
        



        /// <summary>
        /// Reads the system type names, shows the dialog and copies its results into fields, then
        /// asks for an insertion point. It runs HDR_MDRAW, HDR_HHH and LoadFamily in that order.
        /// Cancelling the dialog returns Succeeded with nothing created. Cancelling the pick
        /// returns Cancelled, and any other exception is shown in a message box and returns Failed.
        /// </summary>
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            // When WorkMain reports it is not valid, the command ends at once with Succeeded and
            // shows no dialog.
            if (!WorkMain.GetInstance().IsValid) return Result.Succeeded;

            uiapp = revit.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            m_revit = revit;
            creApp = uiapp.Application.Create;
            creDoc = doc.Create;
            view = doc.ActiveView;
            lang = revit.Application.Application.Language;

            try
            {
                // Only the names go to the dialog. The dialog hands back the chosen
                // PipingSystemType objects in SelectedSysTypeLst.
                List<string> sys_lst = new List<string>(); //배관계통유형 List
                // Gathers every piping system type in the document so the dialog can offer their
                // names.
                ICollection<Element> sys_types = new FilteredElementCollector(doc).OfClass(typeof(PipingSystemType)).ToElements();

                //배관계통유형 명을 선택 할 수 있도록 변경
                foreach (Element elem in sys_types)
                {
                    if (elem is PipingSystemType)
                    {
                        PipingSystemType _asPipingSystemType = elem as PipingSystemType;
                        sys_lst.Add(_asPipingSystemType.Name);
                    }
                }

                Form_Supply form = new Form_Supply();
                form.m_nMode = (int)ModelMode.ModelMode_Header_S;
                // Both heights default to 800 mm in the dialog; the values that come back replace
                // them.
                form.m_HeadHgt = 800.0;
                form.m_ValHgt = 800.0;
                form.HeaderSysTypeLst = sys_lst;

                form.doc = doc;
                // Only OK goes on; any other dialog result falls through to Succeeded with nothing
                // modelled.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    str_BFpath = form.BFvalvePath;
                    str_Drainpath = form.m_Drainpath;
                    str_Safepath = form.m_Safepath;
                    str_PGpath = form.m_PGpath;
                    str_TGpath = form.m_TGpath;
                    m_ControlValHgt = form.m_ValHgt;
                    m_ArrValue = form.m_ArrValue;
                    m_ArrHdValue = form.m_ArrHdValue;
                    m_ArrDia = form.m_ArrDia;
                    // Form에서 설정한 System 타입명 반영 되도록.
                    SysTypeLst = form.SelectedSysTypeLst;
                    ListBoxCnt2 = form.listboxcnt;
                    hd1 = form.mainHeaderDia;
                    ListBoxCnt = form.listboxcnt;
                    m_headHight = form.m_HeadHgt;
                    ObjectSnapTypes snaps = ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints | ObjectSnapTypes.Nearest | ObjectSnapTypes.WorkPlaneGrid | ObjectSnapTypes.Intersections | ObjectSnapTypes.Centers | ObjectSnapTypes.Tangents | ObjectSnapTypes.Quadrants | ObjectSnapTypes.Points;
                    // Header 다중 Bore 에서 첫 bore 직경을 참조하여 footer 직경을 산정 하도록 변경.
                    if (ListBoxCnt > 0)
                    {
                        // Example: three bores give a five-slot array with the bores at indexes 1
                        // to 3; HDR_MDRAW fills indexes 0 and 4 with 32. When the count is 0,
                        // borlst stays null, so HDR_MDRAW's first write to it throws and the catch
                        // below returns Failed.
                        borlst = new double[ListBoxCnt + 2];
                        for (int i = 0; i < ListBoxCnt; i++)
                        {
                            borlst[i + 1] = form.dlst[i];
                        }
                    }
                    // The picked point gives the header's plan position only. The header is placed
                    // on the active plan's level.
                    p1 = m_revit.Application.ActiveUIDocument.Selection.PickPoint(snaps, "삽입점");
                    // Must run before HDR_HHH, which splits the hd2 total computed here.
                    HDR_MDRAW(p1, 900);
                    HDR_HHH();
                    // Uses every field filled above: borlst, hd_loc_dst, hd2, gd_List, totalfooter
                    // and the family paths.
                    this.LoadFamily((int)ModelMode.ModelMode_Header_S);
                }

            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return Result.Failed;
            }
            return Result.Succeeded;

        }

        /// <summary>
        /// Builds the header's part lengths in order: two 150 mm lead parts, one SL spacing for
        /// each adjacent pair in borlst, then a closing 250 mm part. Example: two bores of 80 and
        /// 65 give the pairs (32,80), (80,65) and (65,32), seven slots with the last left at 0. If
        /// each SL result were 200, hd2 = 150 + 150 + 600 + 250 = 1150.
        /// </summary>
        private void HDR_MDRAW(XYZ inp, double hg1)
        {
            // Example: a 250 mm header gives a 35 mm flange length.
            flangelen = (hd1 * 0.14) ;
            // The two 32 mm end bores make the first and last SL pairs use 32 mm, and they are
            // also written as part diameters in LoadFamily.
            borlst[0] = 32.0;
            borlst[ListBoxCnt2 + 1] = 32.0;
            // Holds two leads, ListBoxCnt2 + 1 pair spacings and the closing part, which is
            // ListBoxCnt2 + 4 slots, plus one slot that stays 0.
            hd_loc_dst = new double[ListBoxCnt2 + 5];
            int i = 0;
            int next = 0;
            int index = 0;
            XYZ xyz = inp;
            hd_loc_dst[index] = 150.0;
            index++;
            hd_loc_dst[index] = 150.0;
            index++;
            i = 0;
            while (i < ListBoxCnt2 + 1)
            {
                next++;
                // next always runs one ahead of i, so each call pairs a bore with the next one
                // in the list.
                hd_loc_dst[index] = this.SL(borlst[i], borlst[next]);
                index++;
                i++;
            }
            hd_loc_dst[index] = 250.0;
            index++;
            // FL fills flst only when some row's HDDIA equals hd1; otherwise flst keeps its old
            // values, which start as zeros.
            this.FL(hd1);
            flangedia = flst[6] * 0.5;
            hd2 = 0.0;
            // Sums only the slots filled above, so the spare last slot is not counted.
            for (i = 0; i < index; i++)
            {
                hd2 += hd_loc_dst[i];
            }
        }

        /// <summary>
        /// Picks the support diameter and maximum span from hd1. It then tries the two-, three-,
        /// four- and five-support splits in turn and keeps the first whose middle segment fits the
        /// span. The result goes to gd_List, gi_ListEA and totalfooter.
        /// </summary>
        private void HDR_HHH()
        {
            #region "Variables"
            double zero = 0.0;
            double num = zero; double num3 = zero; double num4 = zero; double num6 = zero; double num7 = zero; double num8 = zero;
            double supportDia = zero;
            double maxSpan = zero;
            bool searching = false;
            int attempts = 0;
            #endregion
            // Table: 200 gives 100 mm and 1250 mm, 250 gives 120 mm and 1500 mm, and 300 or more
            // gives 150 mm and 1750 mm. Any other diameter leaves both at 0, so for a positive hd2
            // every split fails, the loop ends in the default case with attempts at 4, and gd_List
            // is left as it was.
            if (hd1 == 200.0)
            {
                supportDia = 100.0;
                maxSpan = 1250.0;
            }
            else if (hd1 == 250.0)
            {
                supportDia = 120.0;
                maxSpan = 1500.0;
            }
            else if (hd1 >= 300.0)
            {
                supportDia = 150.0;
                maxSpan = 1750.0;
            }
            footdia = supportDia;
            searching = true;
            attempts = 0;
            // attempts goes up once per try, so when the loop ends it equals the number of
            // splits returned minus one. Example: hd2 = 2000 and limit 1250. The 2-span middle
            // part is 1000, which fits, so gi_ListEA = 2 and totalfooter = 1.
            while (searching)
            {
                // Example: hd2 = 4000 with a 1500 limit. The two-support middle part of 2000
                // fails. The three-support middle part of 0.37 × 4000 = 1480 fits, so gi_ListEA =
                // 3 and attempts ends at 2.
                switch (attempts)
                {
                    case 0:
                        gi_ListEA = this.HDR_2D(hd2, maxSpan);
                        attempts++;
                        break;

                    case 1:
                        gi_ListEA = this.HDR_3D(hd2, maxSpan);
                        attempts++;
                        break;

                    case 2:
                        gi_ListEA = this.HDR_4D(hd2, maxSpan);
                        attempts++;
                        break;

                    case 3:
                        gi_ListEA = this.HDR_5D(hd2, maxSpan);
                        attempts++;
                        break;

                    default:
                        searching = false;
                        break;
                }
                // A nonzero result means the split fitted and the loop stops before the next
                // attempt.
                if (gi_ListEA != 0)
                {
                    searching = false;
                }
            }
            totalfooter = attempts;
            
        }

        /// <summary>
        /// Loads and places the header family at the picked point, then sets its size, support and
        /// part parameters inside one transaction. It adds a vertical branch pipe for each bore,
        /// and a valve at mid-height on branches over 50 mm. It adds two short 32 mm pipes and a
        /// pressure gauge and temperature gauge on the first two connectors. A second transaction
        /// sets the gauge length. It throws when the header symbol can be neither loaded nor found.
        /// </summary>
        private void LoadFamily(int ai_type)
        {
            // The version number picks the family subfolder, so a header file must exist for the
            // running Revit version.
            string VersionNumber = this.doc.Application.VersionNumber; //버전얻기.

            #region[Declaration]
            List<Connector> lsc_conn = new List<Connector>();
            FamilySymbol familySymbol = null;   //RFA
            List<FamilySymbol> GE_valvelist = new List<FamilySymbol>(); //Valve만 list클래스에 넣는다.
            Connector StartConn = null;
            #endregion

            // Category names in Revit are localized, so the name is chosen by UI language; any
            // other language leaves the list empty. The list is replaced before it is used.
            if (this.lang == LanguageType.English_USA || this.lang == LanguageType.English_GB)
                GE_valvelist = this.getFamily("Mechanical Equipment");
            else if (this.lang == LanguageType.Korean)
                GE_valvelist = this.getFamily("기계 장비");

            // Boiler 110A Control 밸브가 범위 밖에 모델링됨.
            FamilySymbol BFfamilySymbol = null;

            bool succeeded = false;
            //------------Header Loading------------

            string headerFolder = WELBENO.Utils.Util.GetPELROLINLibraryFolder("Libraries\\Header");;
            // The active view must be a plan view; otherwise viewPlan is null, reading GenLevel
            // throws, and Execute reports Failed.
            ViewPlan viewPlan = this.doc.ActiveView as ViewPlan;
            // A도면이 아닌 B도면에 있을 때, 심볼이 A도면에 생성.
            Level level = viewPlan.GenLevel;

            // Path is library folder\family\<version>\new Steam Header.rfa.
            string fileName = headerFolder + "\\family\\" + VersionNumber + "\\new Steam Header.rfa";

            string familyName = "Hot Water Header (Supply)";

            Definition definition = null;
            // Loading runs in its own committed transaction, so the loaded family stays even if
            // placement in the next transaction throws and is rolled back on dispose.
            using (Transaction trans = new Transaction(this.doc))
            {
                trans.Start("FamilyLoad");
                // LoadFamilySymbol returns true on success, so succeeded is true when the header
                // symbol was loaded.
                succeeded = this.uidoc.Document.LoadFamilySymbol(fileName, familyName, out familySymbol);
                trans.Commit();
            }
            if (!succeeded)
            {
                // Falls back to a symbol already in the project, matching the type name and a
                // family name equal to the file name without extension.
                familySymbol = new FilteredElementCollector(this.doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                    .FirstOrDefault(s => s.Name == familyName && s.Family.Name == Path.GetFileNameWithoutExtension(fileName));
                succeeded = familySymbol != null;
            }
            if (succeeded)
            {
                Level level2 = this.uidoc.Document.ActiveView.GenLevel;
                FamilyInstance element = (FamilyInstance)null;
                Parameter param = null;
                using (Transaction trans = new Transaction(this.doc))
                {
                    trans.Start("symbolActive");
                    // A symbol must be active before an instance of it can be created.
                    if (!familySymbol.IsActive)
                        familySymbol.Activate();
                    // Only the plan position is kept. The height is driven by "foot1dist" and the
                    // elevation from the level, which is set to 0 below.
                    this.p1 = new XYZ(p1.X, p1.Y, 0.0);
                    element = this.uidoc.Document.Create.NewFamilyInstance(p1, familySymbol, StructuralType.NonStructural);
                    this.uidoc.Document.Regenerate();

                    // Each named parameter must exist on the placed instance; GetDefinition
                    // returns null when it does not.
                    definition = GetDefinition(element, "foot1dist");
                    param = element.get_Parameter(definition);
                    // Sets the header height in feet; this drives the header height, since
                    // elevation is zeroed next.
                    succeeded = param.Set(Unit.MMToFeet(m_headHight));
                    this.uidoc.Document.Regenerate();
                    Parameter parameter5 = ((Element)element).get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
                    double num = Unit.FeetToMM(parameter5.AsDouble());
                    parameter5.Set(0.0);
                    this.uidoc.Document.Regenerate();
                    // WP69 관 Type 에서 Valve 위치 다름.
                    StartConn = element.MEPModel.ConnectorManager.Connectors.Cast<Connector>().First();

                    definition = GetDefinition(element, "FSize");
                    param = element.get_Parameter(definition);
                    succeeded = param.Set(Unit.MMToFeet(flangelen));

                    definition = GetDefinition(element, "Fdia");
                    param = element.get_Parameter(definition);
                    succeeded = param.Set(Unit.MMToFeet(flangedia));

                    definition = GetDefinition(element, "footerdia");
                    param = element.get_Parameter(definition);
                    succeeded = param.Set(Unit.MMToFeet(footdia));

                    definition = GetDefinition(element, "HeaderDia");
                    param = element.get_Parameter(definition);
                    succeeded = param.Set(Unit.MMToFeet(hd1));

                    definition = GetDefinition(element, "Totaldistance");
                    param = element.get_Parameter(definition);
                    succeeded = param.Set(Unit.MMToFeet(hd2));

                    // Example: totalfooter = 2 writes footer_1 to footer_3 from gd_List[0..2].
                    for (int i = 0; i <= totalfooter; i++)
                    {
                        string paramName = string.Format("footer_{0}", (i + 1));
                        definition = GetDefinition(element, paramName);
                        param = element.get_Parameter(definition);
                        succeeded = param.Set(Unit.MMToFeet(gd_List[i]));
                    }
                    // Zeroes footer_3 to footer_5 where i - 1 > totalfooter. With totalfooter = 1
                    // all three are zeroed; with 2 only footer_4 and footer_5 are.
                    if (totalfooter >= 1)
                    {
                        for (int i = 3; i <= 5; i++)
                        {
                            string paramName = string.Format("footer_{0}", i);
                            definition = GetDefinition(element, paramName);
                            param = element.get_Parameter(definition);
                            if (i - 1 > totalfooter)
                            {
                                param.Set(Unit.MMToFeet(0));
                            }
                        }
                    }
                    // Writes the same footer values again; it covers only footer_1 to
                    // footer_{totalfooter+1}, so the footers zeroed above stay 0.
                    for (int i = 0; i <= totalfooter; i++)
                    {
                        string paramName = string.Format("footer_{0}", (i + 1));
                        definition = GetDefinition(element, paramName);
                        param = element.get_Parameter(definition);
                        succeeded = param.Set(Unit.MMToFeet(gd_List[i]));
                    }
                    if (totalfooter >= 1)
                    {
                        // Shows footer_3 to footer_5 when the index is at most totalfooter + 1 and
                        // hides the rest; footer_1 and footer_2 visibility is not touched.
                        for (int i = 3; i <= 5; i++)
                        {
                            string paramName = string.Format("FootVisible_{0}", i);
                            definition = GetDefinition(element, paramName);
                            param = element.get_Parameter(definition);
                            if (i - 1 > totalfooter)
                                succeeded = param.Set(0);
                            else
                                succeeded = param.Set(1);
                        }
                    }
                    // Writes every hd_loc_dst slot, including the trailing 0 slot, to part_1
                    // onward.
                    for (int i = 0; i <= hd_loc_dst.Length - 1; i++)
                    {
                        string paramName = string.Format("part_{0}", (i + 1));
                        definition = GetDefinition(element, paramName);
                        param = element.get_Parameter(definition);
                        succeeded = param.Set(Unit.MMToFeet(hd_loc_dst[i]));
                    }
                    FilteredElementCollector collector;
                    Autodesk.Revit.DB.Plumbing.PipeType TypeId;
                    collector = new FilteredElementCollector(this.uidoc.Document);
                    collector.OfClass(typeof(Autodesk.Revit.DB.Plumbing.PipeType));
                    // The first pipe type found in the document is used for every pipe created
                    // below.
                    TypeId = collector.FirstElement() as Autodesk.Revit.DB.Plumbing.PipeType;

                    this.doc.Regenerate();
                    Family fa = element.Symbol.Family;

                    ConnectorSetIterator connectorSetIterator = null;

                    // Without an MEP model there are no connectors, so no branch pipes or valves
                    // are made.
                    if (element.MEPModel != null)
                    {
                        //Eye ON의 Control 과 Drain 밸브를 연결한다. 단 System은 따로 생성하지 않는다.
                        int borCntnum = 0;
                        DinoComparer dino = new DinoComparer();

                        List<Connector> lscFamConn = new List<Connector>();
                        List<Connector> _sortcon = element.GetElementConnectors();
                        _sortcon.Sort(dino);
                        // bottomOrg is the Z of the last connector in DinoComparer order.
                        // Connectors more than 1 mm off that height go to lscFamConn, and after
                        // the removals lsc_conn keeps only those at that height.
                        double bottomOrg = _sortcon.Last().Origin.Z;

                        foreach (Connector aCon in _sortcon) {
                            lsc_conn.Add(aCon);
                            if (Math.Abs(bottomOrg - aCon.Origin.Z) > Unit.MMToFeet(1))
                            {
                                lscFamConn.Add(aCon);
                            }
                        }
                        lscFamConn.Sort(dino);
                        foreach (Connector potencon in lscFamConn)
                        {
                            lsc_conn.Remove(potencon);
                        }
                        this.doc.Regenerate();

                        // There must be at least two off-height connectors; the first two in
                        // sorted order become the trap and outlet connectors.
                        trapvalveconn = lscFamConn[0];
                        outvalveconn = lscFamConn[1];

                        // The accessory list is reloaded, but both count branches do the same
                        // thing. In these modes the valve symbol is loaded from str_BFpath, or
                        // found by family name when loading returns none.
                        GE_valvelist = new List<FamilySymbol>();
                        if (this.lang == LanguageType.English_USA || this.lang == LanguageType.English_GB)
                            GE_valvelist = this.getFamily("Pipe Accessories");
                        else if (this.lang == LanguageType.Korean)
                            GE_valvelist = this.getFamily("파이프 액세서리");
                        if (GE_valvelist.Count >= 1)
                        {
                            if (ai_type == (int)ModelMode.ModelMode_Header_S || ai_type == (int)ModelMode.DrainHeader)
                            {
                                BFfamilySymbol = LoadFamilys(str_BFpath);
                            }
                            if (BFfamilySymbol == null)
                            {
                                if (ai_type == (int)ModelMode.ModelMode_Header_S || ai_type == (int)ModelMode.DrainHeader)
                                {
                                    BFfamilySymbol = getNameByFamily(System.IO.Path.GetFileNameWithoutExtension(str_BFpath));
                                }
                            }
                        }
                        if (GE_valvelist.Count == 0)
                        {
                            if (ai_type == (int)ModelMode.ModelMode_Header_S || ai_type == (int)ModelMode.DrainHeader)
                            {
                                BFfamilySymbol = LoadFamilys(str_BFpath);
                            }
                            if (BFfamilySymbol == null)
                            {
                                if (ai_type == (int)ModelMode.ModelMode_Header_S || ai_type == (int)ModelMode.DrainHeader)
                                {
                                    BFfamilySymbol = getNameByFamily(System.IO.Path.GetFileNameWithoutExtension(str_BFpath));
                                }
                            }
                        }

                        List<Pipe> PipeList = new List<Pipe>();
                        List<XYZ> p1ep1 = new List<XYZ>();
                        // Indexes 0 and 1 of lsc_conn are kept for the pressure and temperature
                        // gauges, so branches start at index 2.
                        if (ai_type == (int)ModelMode.ModelMode_Header_S) Cntnum = 2;
                        double genZ = level.Elevation;

                        // Creates at most borlst.Length - 2 branches, one per dialog bore, in
                        // connector order starting at Cntnum.
                        for (int i = Cntnum; i < lsc_conn.Count; i++)
                        {
                            if (borCntnum < borlst.Length - 2) //Total bore -> Header High + distance
                            {
                                // Example: a control height of 800 mm with a connector 500 mm
                                // above the level gives aLen = 300 mm. The pipe then ends 1100 mm
                                // above the level, and its midpoint, where the valve goes, sits at
                                // 800 mm.
                                double aLen = Unit.MMToFeet( m_ControlValHgt) - (lsc_conn[i].Origin.Z - genZ);
                                XYZ p2 = new XYZ(lsc_conn[i].Origin.X, lsc_conn[i].Origin.Y, lsc_conn[i].Origin.Z + (aLen * 2));
                                Pipe newPipe = null;
                                // Bore n uses the nth selected system type.
                                pSysType = SysTypeLst[borCntnum];
                                newPipe = Pipe.Create(doc, pSysType.Id, TypeId.Id, level.Id, lsc_conn[i].Origin, p2);
                                List<Connector> lsc_pipeCons = newPipe.GetElementConnectors();
                                foreach (Connector aCon in lsc_pipeCons)
                                {
                                    // Only the pipe end lying on the header connector, within 0.01
                                    // mm, is connected to it.
                                    if (aCon.Origin.IsAlmostEqualTo(lsc_conn[i].Origin, Unit.MMToFeet(0.01)))
                                        aCon.ConnectTo(lsc_conn[i]);
                                }

                                if (ai_type == (int)ModelMode.ModelMode_Header_S || ai_type == (int)ModelMode.DrainHeader)
                                    ChangePipeSize(newPipe, borlst[borCntnum + 1]);

                                PipeList.Add(newPipe);
                                p1ep1.Add(p2);
                            }
                            else
                            {
                                break;
                            }
                            borCntnum++;
                        }
                        borCntnum = 0;
                        // PipeList, p1ep1 and lsc_conn from Cntnum on are parallel lists, so index
                        // j refers to one branch throughout.
                        for (int j = 0; j < PipeList.Count; j++)
                        {
                            // Branches of 50 mm or smaller get no valve.
                            if (PipeList[j].Diameter <= Unit.MMToFeet(50))
                                continue;
                            FamilyInstance valFam_topEyeOn_Drain = (FamilyInstance)null;
                            if (!BFfamilySymbol.IsActive)
                                BFfamilySymbol.Activate();

                            bool isActive = BFfamilySymbol.IsActive;
                            // The valve is made at the origin and rotated about lines through the
                            // origin, so the rotations turn it without shifting it. The move below
                            // then places it by moving it through the vector move1.
                            valFam_topEyeOn_Drain = this.uidoc.Document.Create.NewFamilyInstance(XYZ.Zero, BFfamilySymbol, StructuralType.NonStructural);
                            this.uidoc.Document.Regenerate();
                            XYZ aXYZ = XYZ.Zero;
                            XYZ xyz3 = -XYZ.BasisY;

                            Line line = Line.CreateUnbound(aXYZ, xyz3);
                            ((Element)valFam_topEyeOn_Drain).Location.Rotate(line, 1.5707963267948966);
                            aXYZ = XYZ.Zero;
                            xyz3 = -XYZ.BasisZ;

                            line = Line.CreateUnbound(aXYZ, xyz3);
                             ((Element)valFam_topEyeOn_Drain).Location.Rotate(line, -1.5707963267948966);


                            XYZ aVec = p1ep1[j] - lsc_conn[j + Cntnum].Origin; aVec = aVec.Normalize();
                            // move1 is computed from the branch start, its direction and half the
                            // branch length, matching the midpoint at control height worked out
                            // above.
                            XYZ move1 = Util.Polar(lsc_conn[j + Cntnum].Origin,aVec, ((p1ep1[j].DistanceTo(lsc_conn[j + Cntnum].Origin)) / 2.0));
                            ElementTransformUtils.MoveElement(this.uidoc.Document,((Element)valFam_topEyeOn_Drain).Id, move1);

                            Connector startConn = null, endConn = null;
                            Util.GetStartEndConnector(PipeList[j], ref startConn, ref endConn);

                            List<ElementId> divElementIdList;
                            Connector newEndConn1 = null, newEndConn2 = null, divEndConn1 = null, divEndConn2 = null;
                            // Splits the branch at move1; the first returned id is taken as the
                            // lower piece and the second as the upper piece.
                            divElementIdList = Util.DivideElement(this.doc, PipeList[j], move1);
                            Util.GetStartEndConnector(this.doc.GetElement(divElementIdList.First()) as Pipe, ref newEndConn1, ref newEndConn2);
                            Util.GetStartEndConnector(this.doc.GetElement(divElementIdList[1]) as Pipe, ref divEndConn1, ref divEndConn2);

                            List<Connector> BFCon_FgAry = ((Element)valFam_topEyeOn_Drain).GetElementConnectors();
                            // Matches the valve's first connector to the branch radius before the
                            // pipe ends are reattached.
                            BFCon_FgAry.First().Radius = PipeList[j].Diameter/2;
                            this.doc.Regenerate();
                            // Each valve connector goes to whichever piece end is nearer. Setting
                            // a connector's Origin moves that pipe end onto the valve connector
                            // before connecting.
                            foreach (Connector con in BFCon_FgAry)
                            {
                                double lenth1= con.Origin.DistanceTo(newEndConn1.Origin);
                                double lenth2 = con.Origin.DistanceTo(divEndConn2.Origin);
                                if (lenth1 < lenth2)
                                {
                                    newEndConn2.Origin = con.Origin;  //XYZ값만 변경한다.
                                    newEndConn2.ConnectTo(con);        //값 변경한 것에 커넥터 Set한다.
                                }
                                else
                                {
                                    divEndConn1.Origin = con.Origin;
                                    divEndConn1.ConnectTo(con);
                                }
                            }
                            borCntnum++;
                        }
                    }
                    // In supply mode the part diameter names start at 2, so borlst[0] goes to
                    // part2_dia. Example: five slots fill part2_dia to part6_dia.
                    int arrcntNo = -1;
                    if (ai_type == (int)ModelMode.ModelMode_Header_S) arrcntNo = 2;

                    if (ai_type == (int)ModelMode.ModelMode_Header_S || ai_type == (int)ModelMode.DrainHeader)
                    {
                        for (int i = 0; i <= borlst.Length - 1; i++)
                        {
                            string paramName = string.Format("part{0}_dia", (i + arrcntNo));
                            definition = GetDefinition(element, paramName);
                            param = element.get_Parameter(definition);
                            succeeded = param.Set(Unit.MMToFeet(borlst[i]));
                        }
                    }
                    // part1_dia is fixed at 32 mm for the supply header.
                    if (ai_type == (int)ModelMode.ModelMode_Header_S)
                    {
                        string paramName = string.Format("part1_dia");
                        definition = GetDefinition(element, paramName);
                        param = element.get_Parameter(definition);
                        succeeded = param.Set(Unit.MMToFeet(32));
                    }
                    // Zeroes part lengths from part_{hd_loc_dst.Length} up to part_40; the family
                    // must define parameters up to that number.
                    for (int i = hd_loc_dst.Length; i <= 40; i++)
                    {
                        string paramName = string.Format("part_{0}", i);
                        definition = GetDefinition(element, paramName);
                        param = element.get_Parameter(definition);
                        succeeded = param.Set(Unit.MMToFeet(0));
                    }
                    // Example: seven slots make PartVisible_1 to PartVisible_5 visible and hide 6
                    // to 40.
                    for (int i = 1; i <= 40; i++)
                    {
                        string paramName = string.Format("PartVisible_{0}", i);
                        definition = GetDefinition(element, paramName);
                        param = element.get_Parameter(definition);
                        if (i < hd_loc_dst.Length - 1)
                            succeeded = param.Set(1);
                        else
                            succeeded = param.Set(0);
                    }
                    // The trap part is always hidden for this header.
                    string valuePerModel = "PartVisible_trap";
                    definition = GetDefinition(element, valuePerModel);
                    param = element.get_Parameter(definition);
                    param.Set(0);

                    // borlst.Length - 2 + Cntnum is the first connector after the branch
                    // connectors. Example: three bores use indexes 2 to 4, so index 5 gets a 150
                    // mm upward pipe.
                    XYZ aptMR = new XYZ(lsc_conn[borlst.Length - 2 + Cntnum].Origin.X, lsc_conn[borlst.Length - 2 + Cntnum].Origin.Y, lsc_conn[borlst.Length - 2 + Cntnum].Origin.Z + Unit.MMToFeet(150.0));

                    Pipe makePipe = Pipe.Create(doc, pSysType.Id, TypeId.Id, level.Id,
                                         lsc_conn[borlst.Length - 2 + Cntnum].Origin, aptMR);
                    List<Connector> lsc_makePipeCons = makePipe.GetElementConnectors();
                    foreach (Connector aCon in lsc_makePipeCons)
                    {
                        if (aCon.Origin.IsAlmostEqualTo(lsc_conn[borlst.Length - 2 + Cntnum].Origin, Unit.MMToFeet(0.01)))
                            aCon.ConnectTo(lsc_conn[borlst.Length - 2 + Cntnum]);
                    }
                    ChangePipeSize(makePipe, 32);

                    // A 150 mm pipe runs down from the outlet connector and is sized to 32 mm like
                    // the one above.
                    XYZ aptDn = new XYZ(outvalveconn.Origin.X, outvalveconn.Origin.Y, outvalveconn.Origin.Z - Unit.MMToFeet(150.0));
                    makePipe = Pipe.Create(doc, pSysType.Id, TypeId.Id, level.Id,
                                     outvalveconn.Origin, aptDn);

                    lsc_makePipeCons = makePipe.GetElementConnectors();
                    foreach (Connector aCon in lsc_makePipeCons)
                    {
                        if (aCon.Origin.IsAlmostEqualTo(outvalveconn.Origin, Unit.MMToFeet(0.01)))
                            aCon.ConnectTo(outvalveconn);
                    }
                    ChangePipeSize(makePipe, 32);

                    // Pressure gauge: loaded from str_PGpath, or found by family name if loading
                    // returns none, then placed on lsc_conn[0].
                    if (ai_type == (int)ModelMode.ModelMode_Header_S || ai_type == (int)ModelMode.DrainHeader)
                    {
                        BFfamilySymbol = LoadFamilys(str_PGpath);
                        if (BFfamilySymbol == null)
                        {
                            BFfamilySymbol = getNameByFamily(System.IO.Path.GetFileNameWithoutExtension(str_PGpath));
                        }
                        if (!BFfamilySymbol.IsActive)
                            BFfamilySymbol.Activate();
                        FamilyInstance valvefi1 = this.uidoc.Document.Create.NewFamilyInstance(XYZ.Zero, BFfamilySymbol, StructuralType.NonStructural);
                        doc.Regenerate();
                        XYZ origin = null;
                        XYZ endpoint = null;
                        Line line = null;
                        Connector connector = null;

                        connector =
                            valvefi1.MEPModel.ConnectorManager.Connectors.Cast<Connector>().First();
                        // The axis is the cross product of the gauge connector's Z and the header
                        // start connector's Z, through the gauge connector. Turning −90° about it
                        // lines the gauge up with the header.
                        XYZ p1 = connector.CoordinateSystem.BasisZ;
                        XYZ p2 = StartConn.CoordinateSystem.BasisZ;
                        XYZ p3 = p1.CrossProduct(p2);
                        origin = connector.Origin;
                        endpoint = origin + (p3 * 2.0);
                        line = Line.CreateUnbound(origin, endpoint);
                        //도형파일 FamilyInstance내부함수로(Rotate) 회전한다.
                        ((Element)valvefi1).Location.Rotate(line, Util.DTR(-90.0));
                        //이동시킨다. (도형)
                        XYZ move = new XYZ(lsc_conn[0].Origin.X, lsc_conn[0].Origin.Y, lsc_conn[0].Origin.Z);
                        //도형파일, 마지막 축 상의 XYZ 
                        ElementTransformUtils.MoveElement(uidoc.Document, valvefi1.Id, move);

                        #region[Connector]
                        ConnectorSet cs = valvefi1.MEPModel.ConnectorManager.Connectors;
                        Connector FConn = null; double ConnZ = double.MaxValue;
                        foreach (Connector value in cs)
                        {
                            FConn = value;
                            break;
                        }
                        //Radius Parameter Setting
                        definition = GetDefinition(valvefi1.Symbol, "Nominal Radius");
                        param = valvefi1.Symbol.get_Parameter(definition);
                        if (param != null)
                            succeeded = param.Set(lsc_conn[0].Radius);
                        // Kept so the second transaction can set the gauge length after this one
                        // commits.
                        PGfamily = valvefi1;  //Pressure Guage Lenght 변경 하기 위함
                        #endregion
                        lsc_conn[0].ConnectTo(FConn);
                    }
                    // Temperature gauge: same steps as the pressure gauge, but on lsc_conn[1],
                    // with a second +90° turn about the cross product of the two connectors' Y
                    // axes.
                    if (ai_type == (int)ModelMode.ModelMode_Header_S)
                    {
                        //Temperature Guage.
                        BFfamilySymbol = LoadFamilys(str_TGpath);
                        if (BFfamilySymbol == null)
                        {
                            BFfamilySymbol = getNameByFamily(System.IO.Path.GetFileNameWithoutExtension(str_TGpath));
                        }
                        if (!BFfamilySymbol.IsActive)
                            BFfamilySymbol.Activate();
                        FamilyInstance valvefi1 = this.uidoc.Document.Create.NewFamilyInstance(XYZ.Zero, BFfamilySymbol, StructuralType.NonStructural);
                        doc.Regenerate();
                        XYZ origin = null;
                        XYZ endpoint = null;
                        Line line = null;
                        Connector connector = null;

                        connector =
                            valvefi1.MEPModel.ConnectorManager.Connectors.Cast<Connector>().First();
                        XYZ p1 = connector.CoordinateSystem.BasisZ;
                        XYZ p2 = StartConn.CoordinateSystem.BasisZ;
                        XYZ p3 = p1.CrossProduct(p2);
                        origin = connector.Origin;
                        endpoint = origin + (p3 * 2.0);
                        line = Line.CreateUnbound(origin, endpoint);
                        ((Element)valvefi1).Location.Rotate(line, Util.DTR(-90.0));
                        p1 = connector.CoordinateSystem.BasisY;
                        p2 = StartConn.CoordinateSystem.BasisY;
                        p3 = p1.CrossProduct(p2);
                        origin = connector.Origin;
                        endpoint = origin + (p3 * 2.0);
                        line = Line.CreateUnbound(origin, endpoint);
                        ((Element)valvefi1).Location.Rotate(line, Util.DTR(90.0));
                        XYZ move = new XYZ(lsc_conn[1].Origin.X, lsc_conn[1].Origin.Y, lsc_conn[1].Origin.Z);
                        ElementTransformUtils.MoveElement(uidoc.Document, valvefi1.Id, move);

                        #region[Connector]
                        ConnectorSet cs = valvefi1.MEPModel.ConnectorManager.Connectors;
                        Connector FConn = null; double ConnZ = double.MaxValue;
                        foreach (Connector value in cs)
                        {
                            FConn = value;
                            break;
                        }
                        //Radius Parameter Setting
                        definition = GetDefinition(valvefi1, "Nominal Radius");
                        param = valvefi1.get_Parameter(definition);

                        definition = GetDefinition(valvefi1.Symbol, "Nominal Radius");
                        param = valvefi1.Symbol.get_Parameter(definition);
                        // This type's Nominal Radius is set without a null check, so the
                        // temperature gauge family must define it.
                        succeeded = param.Set(lsc_conn[1].Radius);
                        #endregion
                        lsc_conn[1].ConnectTo(FConn);
                    }
                    this.uidoc.Document.Regenerate();
                    trans.Commit();
                }

                //Pressure guage Lenght Change
                using (Transaction trans2 = new Transaction(doc))
                {
                    trans2.Start("1");
                    definition = GetDefinition(PGfamily, "Pressure Gaug_Length");
                    param = PGfamily.get_Parameter(definition);
                    if (param != null)
                        succeeded = param.Set(Unit.MMToFeet(200));
                    trans2.Commit();
                }
            }
            else
            {
                // Reached when the header family file could not be loaded for the running Revit
                // version and its symbol is not already in the project.
                throw new Exception("Couldn't load ");
            }
           
        }
        #region[getFamily]
        /// <summary>
        /// Returns every family symbol whose category name equals the given text exactly; symbols
        /// without a category are skipped.
        /// </summary>
        private List<FamilySymbol> getFamily(string categori)
        {
            List<FamilySymbol> templist = new List<FamilySymbol>();
            List<FamilyInstanceCreationData> list2 = new List<FamilyInstanceCreationData>();
            ElementSet set2 = null;
            FilteredElementCollector collector = new FilteredElementCollector(m_revit.Application.ActiveUIDocument.Document);
            ICollection<Element> collection = collector.OfClass(typeof(FamilySymbol)).ToElements();

            foreach (Element element in collection)
            {
                FamilySymbol _fs = element as FamilySymbol;
                if (_fs.Category != null)  //Family에 Category속성이 있다.
                {
                    if (categori == _fs.Category.Name)
                    {
                        templist.Add(_fs);
                    }
                }
            }
            return templist;

        }
        #endregion
        #region[getNameByFamily]
        /// <summary>
        /// Returns the first symbol, in collector order, whose family name equals the given name
        /// and which has a category, or null when none matches.
        /// </summary>
        private FamilySymbol getNameByFamily(string name)
        {
            List<FamilyInstanceCreationData> list2 = new List<FamilyInstanceCreationData>();
            ElementSet set2 = null;
            FilteredElementCollector collector = new FilteredElementCollector(m_revit.Application.ActiveUIDocument.Document);
            ICollection<Element> collection = collector.OfClass(typeof(FamilySymbol)).ToElements();
            FamilySymbol fs = null;
            FamilySymbol returnFS = null;
            foreach (Element element in collection)
            {
                fs = element as FamilySymbol;
                if (fs.Category != null)  //Family에 Category속성이 있다.
                {
                    if (name == fs.Family.Name)
                    {
                        returnFS = fs;
                        break;
                    }
                }
            }
            return returnFS;
        }
        #endregion
        #region [LoadFamilys 이름, 경로입력]
        /// <summary>
        /// The path is the library folder followed directly by famroot, so famroot must supply its
        /// own leading separator. Returns the first symbol of the loaded family, or null when
        /// loading fails or the family has no symbols.
        /// </summary>
        private FamilySymbol LoadFamilys(string famroot, string famname)
        {
            string headerFolder = WELBENO.Utils.Util.GetPELROLINLibraryFolder("Libraries\\Header");
            ;
            Level currentLevel = this.uidoc.Document.GetElement(this.uidoc.ActiveView.LevelId) as Level;
            FamilySymbol BFfamilySymbol = null;
            string CellingFamPath = headerFolder + famroot;
            string FamName1 = famname;

            FamilyInstance CellingFamInstance = null;

            Family loadedFam = null;
            Autodesk.Revit.DB.ElementType PG = null;
            bool loaded = this.uidoc.Document.LoadFamily(CellingFamPath, out loadedFam);
            if (loaded)
            {
                ISet<ElementId> SymbolsInFamily = loadedFam.GetFamilySymbolIds(); //로딩된 fmaily의 종류를 set자료형에 담음.
                List<string> FamilySymbolNames = new List<string>();
                if (SymbolsInFamily.Count == 0) return null;
                BFfamilySymbol = (FamilySymbol)this.doc.GetElement(SymbolsInFamily.ElementAt(0));
            }

            return BFfamilySymbol;
        }
        /// <summary>
        /// Revit's LoadFamily returns false when the family is already in the document, so callers
        /// then look the symbol up by family name. It must run inside an open transaction.
        /// </summary>
        private FamilySymbol LoadFamilys(string FamilyPath)
        {
            Level currentLevel = this.uidoc.Document.GetElement(this.uidoc.ActiveView.LevelId) as Level;
            FamilySymbol BFfamilySymbol = null;
            string CellingFamPath = FamilyPath;
            string FamName1 = Path.GetFileNameWithoutExtension(FamilyPath);

            Family loadedFam = null;
            bool loaded = this.uidoc.Document.LoadFamily(CellingFamPath, out loadedFam);
            if (loaded)
            {
                ISet<ElementId> SymbolsInFamily = loadedFam.GetFamilySymbolIds(); //로딩된 fmaily의 종류를 set자료형에 담음.
                List<string> FamilySymbolNames = new List<string>();
                if (SymbolsInFamily.Count == 0) return null;
                BFfamilySymbol = (FamilySymbol)this.doc.GetElement(SymbolsInFamily.ElementAt(0));
            }

            return BFfamilySymbol;
        }
        #endregion
        #region[Method] get Data from RFA

        /// <summary>
        /// Returns the definition of the only parameter with this name, or null when there is none;
        /// debug builds assert there is no more than one.
        /// </summary>
        private static Definition GetDefinition(Element elem, string parameter_name)
        {
            IList<Parameter> paras1 = elem.GetParameters(parameter_name);
            int n = paras1.Count;
            Debug.Assert(1 >= n, "expected maximum one shared parametersnamed " + parameter_name);
            Definition d = 0 == n ? null : paras1[0].Definition;
            return d;
        }
        #endregion
        /// <summary>
        /// Sets the pipe's diameter parameter from a bore given in mm.
        /// </summary>
        public void ChangePipeSize(Pipe pipe, double bore)
        {
            // SYS 3-1_SUP. Headers 관 Bore 가 maker에 따라 차이남.
            var param = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
            param.Set(Unit.MMToFeet(bore));
        }
        #region[SL function]
        /// <summary>
        /// Finds the row whose he/we pair matches the two bores in either order within 0.001,
        /// ignoring rows with a zero bore, and returns its val. Example: SL(80, 65) matches a row
        /// with he = 65 and we = 80. Returns 0 when no row matches.
        /// </summary>
        private double SL(double index1, double index2)
        {
            int i = 0;
            int count = this.m_ArrValue.Count<HeValue>();
            for (; i < count; ++i)
            {
                HeValue mArrValue = this.m_ArrValue[i];
                double bore1 = Convert.ToDouble(mArrValue.he);
                double bore2 = Convert.ToDouble(mArrValue.we);
                if ((Math.Abs(bore1 - index1) < 0.001 && Math.Abs(bore2 - index2) < 0.001 || Math.Abs(bore1 - index2) < 0.001 && Math.Abs(bore2 - index1) < 0.001) && (bore1 != 0.0 && bore2 != 0.0))
                {
                    return Convert.ToDouble(mArrValue.val);
                }
            }
            return 0.0;
        }
        #endregion


        #region [2,3,4,5 분할 Variable Set]
        /// <summary>
        /// Matches HDDIA exactly against the header diameter and stops at the first match.
        /// </summary>
        private void FL(double index)
        {
            for (int index1 = 0; index1 < this.m_ArrHdValue.Count; ++index1)
            {
                HdValue mArrHdValue = this.m_ArrHdValue[index1];
                double num = Convert.ToDouble(mArrHdValue.HDDIA);
                if (num == index)
                {
                    this.flst[0] = num;
                    this.flst[1] = Convert.ToDouble(mArrHdValue.BLTSIZE);
                    this.flst[2] = Convert.ToDouble(mArrHdValue.BLTBORE);
                    this.flst[3] = Convert.ToDouble(mArrHdValue.BLTNO);
                    this.flst[4] = Convert.ToDouble(mArrHdValue.FLGID);
                    this.flst[5] = Convert.ToDouble(mArrHdValue.BLTCENDST);
                    this.flst[6] = Convert.ToDouble(mArrHdValue.FLGOD);
                    break;
                }
            }
        }
        /// <summary>
        /// Example: hd2 = 2000 gives 500, 1000 and 500. A middle part over the limit returns 0 and
        /// leaves gd_List unchanged.
        /// </summary>
        private int HDR_2D(double hd2, double chg2)
        {
            double num1 = 0.25 * hd2;
            double num2 = 0.5 * hd2;
            double num3 = 0.25 * hd2;
            if (num2 > chg2)
                return 0;
            this.gd_List[0] = num1;
            this.gd_List[1] = num2;
            this.gd_List[2] = num3;
            return 2;
        }
        /// <summary>
        /// Fractions 0.13, 0.37, 0.37 and 0.13 add up to the whole length; only the 0.37 part is
        /// checked against the limit.
        /// </summary>
        private int HDR_3D(double hd2, double chg2)
        {
            double num1 = 0.13 * hd2;
            double num2 = 0.37 * hd2;
            double num3 = 0.37 * hd2;
            double num4 = 0.13 * hd2;
            if (num2 > chg2)
                return 0;
            this.gd_List[0] = num1;
            this.gd_List[1] = num2;
            this.gd_List[2] = num3;
            this.gd_List[3] = num4;
            return 3;

        }
        /// <summary>
        /// Fractions 0.095, three times 0.27, then 0.095 add up to the whole length.
        /// </summary>
        private  int HDR_4D(double hd2, double chg2)
        {
            double num1 = 0.095 * hd2;
            double num2 = 0.27 * hd2;
            double num3 = 0.27 * hd2;
            double num4 = 0.27 * hd2;
            double num5 = 0.095 * hd2;
            if (num2 > chg2)
                return 0;
            this.gd_List[0] = num1;
            this.gd_List[1] = num2;
            this.gd_List[2] = num3;
            this.gd_List[3] = num4;
            this.gd_List[4] = num5;
            return 4;
        }
        /// <summary>
        /// Fractions 0.08, four times 0.21, then 0.08 add up to the whole length; this fills six
        /// gd_List slots.
        /// </summary>
        private int HDR_5D(double hd2, double chg2)
        {
            double num1 = 0.08 * hd2;
            double num2 = 0.21 * hd2;
            double num3 = 0.21 * hd2;
            double num4 = 0.21 * hd2;
            double num5 = 0.21 * hd2;
            double num6 = 0.08 * hd2;
            if (num2 > chg2)
                return 0;
            this.gd_List[0] = num1;
            this.gd_List[1] = num2;
            this.gd_List[2] = num3;
            this.gd_List[3] = num4;
            this.gd_List[4] = num5;
            this.gd_List[5] = num6;
            return 5;
        }
        #endregion
    }
}
