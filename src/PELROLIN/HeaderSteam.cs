/*
 * Places a steam main header in the active plan view. A dialog collects branch diameters, spacing
 * and flange tables, heights and piping system types, and the user then picks an insertion point.
 * Execute copies the dialog results into fields and calls HDR_MDRAW, HDR_HHH and LoadFamily in
 * that order, each reading fields the previous one filled. HDR_MDRAW and HDR_HHH only compute
 * lengths, support spacings and sizes in millimetres. LoadFamily makes every model change. It
 * places and sizes the header family, runs a vertical branch pipe with a valve at its middle from
 * each outlet, and adds short 32 mm pipes at three further header connectors.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using PELROLIN.Revit.Tools;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using WELBENO.Utils;
using Autodesk.Revit.DB.Structure;
using System.IO;
using System.Windows.Forms;


namespace PELROLIN
{
    /// <summary>
    /// 증기배관 Main header
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class HeaderSteam : IExternalCommand
    {
        /// <summary>
        /// Spacing table read by SL. Each row pairs two diameters (he, we) with the distance val
        /// between neighbouring branches of those sizes.
        /// </summary>
        public List<HeValue> m_ArrValue = new List<HeValue>();
        /// <summary>
        /// Flange table read by FL, with one row per header diameter HDDIA.
        /// </summary>
        public List<HdValue> m_ArrHdValue = new List<HdValue>();
        public List<string> m_ArrDia = new List<string>();
        
        UIApplication uiapp;
        UIDocument uidoc;
        ExternalCommandData m_revit;
        Document doc;
        Autodesk.Revit.Creation.Application creApp;
        Autodesk.Revit.Creation.Document creDoc;
        Autodesk.Revit.DB.View view;
        /// <summary>
        /// LoadFamily fills this and trapvalveconn from the two header connectors that are not at
        /// the outlet row's height. After sorting, the first becomes trapvalveconn and the second
        /// outvalveconn, and each gets a 150 mm pipe downward.
        /// </summary>
        Autodesk.Revit.DB.Connector outvalveconn = null;
        Autodesk.Revit.DB.Connector trapvalveconn = null;
        LanguageType lang;
        private double maxdist = 0;//최대분기거리
        /// <summary>
        /// Footer diameter in mm chosen in HDR_HHH from hd1 (100, 120 or 150, otherwise 0) and
        /// written to the family's footerdia parameter.
        /// </summary>
        private double footdia = 0;
        /// <summary>
        /// Half of the flange outer diameter FLGOD that FL finds for hd1. It stays 0 when FL finds
        /// no row, since flst starts at zeros.
        /// </summary>
        private double flangedia = 0;
        /// <summary>
        /// Flange length in mm, 0.14 × hd1. For hd1 = 250 this is 35.
        /// </summary>
        private double flangelen = 0;
        private int totalfooter = 0;
        /// <summary>
        /// Support spacings from the HDR_nD method whose layout was accepted: 3 to 6 entries that
        /// add up to hd2. Slots that are not written stay 0.
        /// </summary>
        private double[] gd_List = new double[10];
        /// <summary>
        /// Seven flange values from FL, in the order HDDIA, BLTSIZE, BLTBORE, BLTNO, FLGID,
        /// BLTCENDST, FLGOD. Index 6 feeds flangedia.
        /// </summary>
        private double[] flst = new double[7];
        public double ksv = 7.545932;
        /// <summary>
        /// Support count returned by the last HDR_nD tried, or 0 when that layout's inner span was
        /// too long. HDR_HHH stops trying layouts once it is nonzero.
        /// </summary>
        private int gi_ListEA = 0;
        /// <summary>
        /// Header height in mm from the dialog (preset to 800), written to the family's foot1dist
        /// parameter.
        /// </summary>
        private double m_headHight = 0;
        /// <summary>
        /// Full path of the valve family file. LoadFamily loads it, or falls back to an already
        /// loaded family named after the file.
        /// </summary>
        public string str_Globepath = null;
        public string str_Safepath = null;
        /// <summary>
        /// LoadFamily sets this from SysTypeLst for each branch. The value left by the last branch
        /// is reused for the trap, out valve and trap valve pipes.
        /// </summary>
        public PipingSystemType pSysType = null;
        /// <summary>
        /// Valve height above the level in mm (dialog preset 1300). Each branch pipe is made long
        /// enough that its midpoint, where the valve goes, lies at this height.
        /// </summary>
        public double m_ControlValHgt = 0;
        /// <summary>
        /// System types chosen in the dialog, indexed by branch. LoadFamily reads one per branch,
        /// so it needs at least ListBoxCnt entries.
        /// </summary>
        public List<PipingSystemType> SysTypeLst = new List<PipingSystemType>();
        Autodesk.Revit.Creation.ItemFactoryBase m_CreationBase = null;

        /// <summary>
        /// Main header diameter in mm from the dialog. It selects the flange row in FL and the
        /// footer size and maximum support span in HDR_HHH.
        /// </summary>
        double hd1 = 0;
        /// <summary>
        /// Lengths in mm along the header, written to part_1, part_2 and so on: 250 at each end
        /// with one SL spacing per branch between them. It has ListBoxCnt + 3 slots, but HDR_MDRAW
        /// writes only ListBoxCnt + 2, so the last slot stays 0.
        /// </summary>
        double[] hd_loc_dst;
        /// <summary>
        /// Total header length in mm, the sum of the written hd_loc_dst entries. It drives the
        /// support layout and the Totaldistance parameter.
        /// </summary>
        double hd2 = 0;

        /// <summary>
        /// Insertion point picked in Execute. LoadFamily drops its Z to 0 before placing the
        /// header.
        /// </summary>
        XYZ p1 = new XYZ();
        XYZ p2 = new XYZ();

        /// <summary>
        /// Start offset into regList. It is -1 until LoadFamily sets it to 0 for ai_type 4, the
        /// only type Execute passes.
        /// </summary>
        private int Cntnum = -1;
        
        /// <summary>
        /// ListBoxCnt is the number of branch diameters from the dialog. ListBoxCnt2 is one less,
        /// so loops up to ListBoxCnt2 + 1 cover every branch.
        /// </summary>
        int ListBoxCnt = -1, ListBoxCnt2 = -1;
        /// <summary>
        /// Branch diameters in mm: the dialog's ListBoxCnt values, then 32 added by HDR_MDRAW at
        /// index ListBoxCnt for the trap outlet, and a last slot left at 0. Example: dialog values
        /// 100, 80, 65 give {100, 80, 65, 32, 0}.
        /// </summary>
        double[] borlst;

        public const double PI = 3.14159265358;

        public Result Execute(
          ExternalCommandData revit
          , ref string message
          , ElementSet elements
          )
        {
            // When WorkMain reports the instance as not valid, the command ends as succeeded
            // without opening the dialog or touching the model.
            if (!WorkMain.GetInstance().IsValid)
                return Result.Succeeded;

            uiapp = revit.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            m_revit = revit;
            creApp = uiapp.Application.Create;
            creDoc = doc.Create;
            view = doc.ActiveView;
            lang = revit.Application.Application.Language;

            #region 증기배관 Main header
            try
            {
                // 배관 시스템 타입 가져오기
                List<string> HeaderSysTypeLst = new List<string>();      
                // The names of every piping system type in the document are handed to the dialog
                // as choices.
                IEnumerable<Element> PipingSysTypes
                = from elem in new FilteredElementCollector(doc)
                      .OfClass(typeof(PipingSystemType))
                  select elem;
                foreach (Element elemType in PipingSysTypes)
                {
                    if (elemType is PipingSystemType pt)
                    {
                        HeaderSysTypeLst.Add(pt.Name);
                    }
                }

                Form_Steam form = new Form_Steam();
                form.m_nMode = 4;    //증기 Main Header
                #region 110511
                // These heights are presets in mm. The values read back after OK are the ones the
                // rest of the command uses.
                form.m_HeadHgt = 800;
                form.m_ValHgt = 1300;
                #endregion 110511
                form.HeaderSysTypeLst = HeaderSysTypeLst;
                form.doc = doc;

                // Closing the dialog any way other than OK leaves the model unchanged and returns
                // Succeeded.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    str_Globepath = form.m_Globepath;
                    str_Safepath = form.m_Safepath;
                    m_ControlValHgt = form.m_ValHgt;
                    m_ArrValue = form.m_ArrValue;
                    m_ArrHdValue = form.m_ArrHdValue;
                    m_ArrDia = form.m_ArrDia;
                    SysTypeLst = form.SelectedSysTypeLst;
                    ListBoxCnt2 = form.listboxcnt - 1;
                    hd1 = form.mainHeaderDia;
                    ListBoxCnt = form.listboxcnt;
                    m_headHight = form.m_HeadHgt;

                    Autodesk.Revit.UI.Selection.ObjectSnapTypes snaps;

                    #region - borlst 배열 값 변경
                    // borlst is only allocated here, and HDR_MDRAW writes into it, so the dialog
                    // must return at least one branch diameter. The two extra slots hold the 32 mm
                    // trap size and a trailing 0.
                    if (ListBoxCnt > 0)
                    {
                        borlst = new double[ListBoxCnt + 2];
                        for (int i = 0; i < ListBoxCnt; i++)
                        {
                            borlst[i] = form.dlst[i];
                        }
                    }

                    snaps =
                    Autodesk.Revit.UI.Selection.ObjectSnapTypes.Endpoints |
                    Autodesk.Revit.UI.Selection.ObjectSnapTypes.Midpoints |
                    Autodesk.Revit.UI.Selection.ObjectSnapTypes.Nearest |
                    Autodesk.Revit.UI.Selection.ObjectSnapTypes.WorkPlaneGrid |
                    Autodesk.Revit.UI.Selection.ObjectSnapTypes.Intersections |
                    Autodesk.Revit.UI.Selection.ObjectSnapTypes.Centers |
                    Autodesk.Revit.UI.Selection.ObjectSnapTypes.Tangents |
                    Autodesk.Revit.UI.Selection.ObjectSnapTypes.Quadrants |
                    Autodesk.Revit.UI.Selection.ObjectSnapTypes.Points;

                    // Pressing Esc during PickPoint raises OperationCanceledException, which the
                    // catch below turns into Result.Cancelled.
                    p1 = m_revit.Application.ActiveUIDocument.Selection.PickPoint(snaps, "삽입점");

                    // HDR_HHH needs the hd2 this call computes. LoadFamily reads hd_loc_dst,
                    // flangelen and flangedia from this call, and gd_List, footdia and totalfooter
                    // from HDR_HHH.
                    HDR_MDRAW(p1, 900);

                    HDR_HHH();

                    // 4 enables the valve loading, branch pipe sizing and part{n}_dia steps in
                    // LoadFamily.
                    LoadFamily(4);

                    #endregion

                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                // Any other exception, including one thrown in LoadFamily, ends here and its
                // message goes back to Revit with Result.Failed. LoadFamily's open transaction is
                // then disposed without a commit, so its changes are rolled back.
                message = ex.Message;
                return Result.Failed;
            }

            #endregion 증기배관 Main header
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        private void HDR_MDRAW(XYZ inp, double hg1)
        {
            flangelen = hd1 * 0.14;

            // ListBoxCnt2 + 1 equals ListBoxCnt, the first slot after the dialog's diameters. The
            // last spacing is therefore looked up between the last branch and the 32 mm trap
            // outlet.
            borlst[ListBoxCnt2 + 1] = 32;

            hd_loc_dst = new double[ListBoxCnt2 + 4];

            int i;
            int next = 0;
            int index = 0;

            XYZ lo = inp;

            // A fixed 250 mm end piece comes before the first spacing and after the last.
            hd_loc_dst[index] = 250;
            index++;

            // Example for branches 100, 80, 65: hd_loc_dst becomes {250, SL(100,80), SL(80,65),
            // SL(65,32), 250, 0}, and hd2 is the sum of the first five entries.
            for (i = 0; i < ListBoxCnt2 + 1; i++)
            {
                next++;

                // next runs one ahead of i, so each entry is the spacing between neighbouring
                // diameters. A pair missing from m_ArrValue gives a 0 spacing.
                hd_loc_dst[index] = SL(borlst[i], borlst[next]);
                index++;
            }

            hd_loc_dst[index] = 250;
            index++;

            // FL fills flst only when m_ArrHdValue has a row whose HDDIA equals hd1 exactly.
            FL(hd1);

            flangedia = flst[6] * 0.5;

            hd2 = 0;

            // index is ListBoxCnt + 2 here, so the unwritten last slot of hd_loc_dst is left out
            // of the sum.
            for (i = 0; i < index; i++)
            {
                hd2 = hd2 + hd_loc_dst[i];
            }
        }

        /// <summary>
        /// 헤더 높이 : 헤더 그래픽
        /// </summary>
        private void HDR_HHH()
        {
            double
                hh1;
            double
                hh2;
            double
                hh3;
            double
                hh4;
            double
            hh9 = 0;
            hh1 = hh9;
            hh2 = hh9;
            hh3 = hh9;
            hh4 = hh9;

            bool loopflg = false;

            // hh1 is the footer diameter and hh2 the longest inner support span allowed, both in
            // mm. hd1 is compared exactly, so any size other than 200, 250 or 300 and up keeps
            // both at 0. With hh2 = 0, every layout is rejected for any positive hd2.
            if (hd1 == 200)
            {
                hh1 = 100;
                hh2 = 1250;
            }
            else if (hd1 == 250)
            {
                hh1 = 120;
                hh2 = 1500;
            }
            else if (hd1 >= 300)
            {
                hh1 = 150;
                hh2 = 1750;
            }

            footdia = hh1;

            loopflg = true;

            int i_type = 0;

            // The support layouts are tried from 2 to 5 spacings until one has an inner span no
            // longer than hh2. For example, with hd2 = 5000 and hh2 = 1250, the 2-, 3- and
            // 4-spacing layouts give inner spans of 2200, 1850 and 1350, so the 5-spacing layout
            // with 1050 is taken. If even 5 spacings fail, the default case ends the loop.
            while (loopflg)
            {

                switch (i_type)
                {
                    case 0:
                        gi_ListEA = HDR_2D(hd2, hh2);
                        i_type += 1;

                        break;

                    case 1:

                        gi_ListEA = HDR_3D(hd2, hh2);
                        i_type += 1;

                        break;

                    case 2:

                        gi_ListEA = HDR_4D(hd2, hh2);
                        i_type += 1;

                        break;

                    case 3:
                        gi_ListEA = HDR_5D(hd2, hh2);
                        i_type += 1;

                        break;


                    default: loopflg = false; break;
                }

                // A nonzero gi_ListEA means the layout just tried was accepted and gd_List now
                // holds its spacings.
                if (gi_ListEA != 0)
                    loopflg = false;
            }

            // i_type is one past the last case tried, so totalfooter is one less than the HDR_nD
            // return value (the support count), 1 to 4. The footer loops below write totalfooter
            // + 1 entries of gd_List, one per support; the last entry, the tail past the last
            // support, is no footer.
            totalfooter = i_type;
        }

        /// <summary>
        /// Loads the header family in its own committed transaction, then places and connects
        /// everything in a second one. An exception inside the second transaction skips its commit,
        /// and disposing it rolls back all of its changes.
        /// </summary>
        private void LoadFamily(int ai_type)
        {
            // The version number picks the family subfolder, so the library needs a folder for the
            // running version.
            string version = doc.Application.VersionNumber.ToString();
            List<Connector> regList = new List<Connector>();

            #region - Load Header Family
            FamilySymbol famSymbol = null;
            List<FamilySymbol> famList = new List<FamilySymbol>();
            // Categories are matched by displayed name, so the English or Korean name is chosen
            // from the application language. Other languages leave famList empty.
            if (lang == LanguageType.English_USA || lang == LanguageType.English_GB)
                famList = getFamily("Mechanical Equipment");
            else if (lang == LanguageType.Korean)
                famList = getFamily("기계 장비");

            FamilySymbol valvesymbol = null;

            bool succeeded = false;

            string main_root = Util.GetPELROLINLibraryFolder(@"Libraries\Header");

            // The active view must be a plan view; otherwise vp is null, reading GenLevel throws,
            // and the command ends as failed.
            ViewPlan vp = doc.ActiveView as ViewPlan;
            Level lve = vp.GenLevel;

            string headerRFA = @"\family\" + version + @"\new Steam Header.rfa";
            string desc = "Hot Water Header (Supply)";

            string fileFull = main_root + headerRFA;

            Definition definition;
            #endregion

            using (Transaction trans = new Transaction(doc))
            {
                trans.Start("FamilyLoad");
                succeeded = uidoc.Document.LoadFamilySymbol(fileFull, desc, out famSymbol);
                trans.Commit();
            }
            // When the load reports false, the symbol is searched among those already in the
            // document by symbol name desc and by family name equal to the file name without
            // extension. If that also finds nothing, the else branch below throws.
            if (!succeeded)
            {
                famSymbol = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                    .FirstOrDefault(s => s.Name == desc && s.Family.Name == Path.GetFileNameWithoutExtension(fileFull));
                succeeded = famSymbol != null;
            }

            definition = null;


            if (succeeded)
            {
                Level lev = uidoc.Document.ActiveView.GenLevel;
                FamilyInstance headerInstance = null;
                Parameter p = null;

                using (Transaction trans = new Transaction(doc))
                {
                    trans.Start("symbolActive");
                    // A symbol has to be active before instances of it can be placed.
                    if (!famSymbol.IsActive)
                        famSymbol.Activate();

                    // Z is forced to 0. The elevation from the level is set to 0 after the height
                    // parameter is applied, so the family sits on the level.
                    p1 = new XYZ(p1.X, p1.Y, 0);

                    headerInstance = uidoc.Document.Create.NewFamilyInstance(p1, famSymbol, StructuralType.NonStructural);
                    uidoc.Document.Regenerate();

                    #region Set Family Parameters
                    definition = GetDefinition(headerInstance, "foot1dist");
                    p = headerInstance.get_Parameter(definition);
                    // Each parameter is fetched by name, so every name used here must exist on the
                    // family. GetDefinition returns null for a missing name and the calls that
                    // follow it then fail. Lengths are kept in mm in this class and converted with
                    // Unit.MMToFeet before each Set.
                    succeeded = p.Set(Unit.MMToFeet(m_headHight));

                    uidoc.Document.Regenerate();



                    Parameter rP1 = headerInstance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
                    double oldElevationMM = Unit.FeetToMM(rP1.AsDouble());
                    rP1.Set(0.0);

                    uidoc.Document.Regenerate();




                    definition = GetDefinition(headerInstance, "FSize");
                    p = headerInstance.get_Parameter(definition);
                    succeeded = p.Set(Unit.MMToFeet(flangelen));

                    definition = GetDefinition(headerInstance, "Fdia");
                    p = headerInstance.get_Parameter(definition);
                    succeeded = p.Set(Unit.MMToFeet(flangedia));

                    definition = GetDefinition(headerInstance, "footerdia");
                    p = headerInstance.get_Parameter(definition);
                    succeeded = p.Set(Unit.MMToFeet(footdia));

                    definition = GetDefinition(headerInstance, "HeaderDia");
                    p = headerInstance.get_Parameter(definition);
                    succeeded = p.Set(Unit.MMToFeet(hd1));

                    definition = GetDefinition(headerInstance, "Totaldistance");
                    p = headerInstance.get_Parameter(definition);
                    succeeded = p.Set(Unit.MMToFeet(hd2));

                    // Writes footer_1 to footer_{totalfooter + 1} from gd_List. A three-support
                    // layout (totalfooter 2) writes footer_1 to footer_3.
                    for (int i = 0; i <= totalfooter; i++)
                    {
                        String re = string.Format("footer_{0}", i + 1);
                        definition = GetDefinition(headerInstance, re);
                        p = headerInstance.get_Parameter(definition);
                        succeeded = p.Set(Unit.MMToFeet(gd_List[i]));
                    }

                    // Zeroes those of footer_3 to footer_5 that lie past the written footers. For
                    // totalfooter 1, i - 1 > 1 holds for all three; for totalfooter 3, only
                    // footer_5 is zeroed.
                    if (totalfooter >= 1)
                    {
                        for (int i = 3; i <= 5; i++)
                        {
                            String re = string.Format("footer_{0}", i);
                            definition = GetDefinition(headerInstance, re);
                            p = headerInstance.get_Parameter(definition);

                            if (i - 1 > totalfooter)
                            {
                                p.Set(Unit.MMToFeet(0));
                            }
                        }
                    }

                    for (int i = 0; i <= totalfooter; i++)
                    {
                        String re = string.Format("footer_{0}", i + 1);
                        definition = GetDefinition(headerInstance, re);
                        p = headerInstance.get_Parameter(definition);
                        succeeded = p.Set(Unit.MMToFeet(gd_List[i]));
                    }

                    // FootVisible_i is 1 exactly for the footer_i values written above. For
                    // totalfooter 2, FootVisible_3 shows while FootVisible_4 and FootVisible_5 are
                    // hidden.
                    if (totalfooter >= 1)
                    {
                        for (int i = 3; i <= 5; i++)
                        {
                            String re = string.Format("FootVisible_{0}", i);
                            definition = GetDefinition(headerInstance, re);
                            p = headerInstance.get_Parameter(definition);

                            if (i - 1 > totalfooter)
                                succeeded = p.Set(0);
                            else
                                succeeded = p.Set(1);
                        }
                    }

                    // Writes part_1 to part_{hd_loc_dst.Length}, including the trailing 0. Three
                    // branches give part_1 to part_6.
                    for (int i = 0; i <= hd_loc_dst.Length - 1; i++)
                    {
                        String re = string.Format("part_{0}", i + 1);
                        definition = GetDefinition(headerInstance, re);
                        p = headerInstance.get_Parameter(definition);

                        succeeded = p.Set(Unit.MMToFeet(hd_loc_dst[i]));
                    }
                    #endregion

                    FilteredElementCollector pippC = new FilteredElementCollector(uidoc.Document);

                    pippC.OfClass(typeof(PipeType));

                    // The first pipe type the collector returns is used for every pipe created
                    // here, so the document needs at least one.
                    PipeType typePipe = pippC.FirstElement() as PipeType;

                    doc.Regenerate();

                    Family family = headerInstance.Symbol.Family;
                    ConnectorSetIterator csi = null;
                    if (headerInstance.MEPModel != null)
                    {
                        int l1 = 0;

                        DinoComparer dc = new DinoComparer();
                        List<Connector> list2 = new List<Connector>();

                        // After sorting with DinoComparer, the Z of the last connector becomes the
                        // reference height. Connectors within 1 mm of it stay in regList as
                        // outlets, and the others go to list2.
                        List<Connector> list1 = Util.GetElementConnectors(headerInstance);
                        list1.Sort(dc);
                        double refZ = list1.Last().Origin.Z;

                        foreach (Connector connector2 in list1)
                        {
                            regList.Add(connector2);

                            if (Math.Abs(refZ - connector2.Origin.Z) > Unit.MMToFeet(1))
                            {
                                list2.Add(connector2);
                            }
                        }

                        list2.Sort(dc);
                        foreach (Connector item in list2)
                        {
                            regList.Remove(item);
                        }

                        doc.Regenerate();

                        // list2 must hold at least two connectors. Its first two after sorting
                        // become the trap valve and out valve connectors.
                        trapvalveconn = list2[0];
                        outvalveconn = list2[1];

                        List<FamilySymbol> pipeAccFamList = new List<FamilySymbol>();

                        if (lang == LanguageType.English_USA || lang == LanguageType.English_GB)
                            pipeAccFamList = getFamily("Pipe Accessories");
                        else if (lang == LanguageType.Korean)
                            pipeAccFamList = getFamily("파이프 액세서리");

                        // valvesymbol is the first symbol of the family file at str_Globepath. If
                        // loading gives null, an already loaded symbol whose family name equals
                        // that file name is used instead.
                        if (pipeAccFamList.Count >= 1)
                        {
                            if (ai_type == 4)
                            {
                                valvesymbol = LoadFamilys(str_Globepath);
                            }

                            if (valvesymbol == null)
                            {
                                if (ai_type == 4)
                                {
                                    valvesymbol = getNameByFamily(Path.GetFileNameWithoutExtension(str_Globepath));
                                }
                            }
                        }

                        if(pipeAccFamList.Count == 0)
                        {
                            if (ai_type == 4)
                            {
                                valvesymbol = LoadFamilys(str_Globepath);
                            }

                            if (valvesymbol == null)
                            {
                                if (ai_type == 4)
                                {
                                    valvesymbol = getNameByFamily(Path.GetFileNameWithoutExtension(str_Globepath));
                                }
                            }
                        }

                        List<Autodesk.Revit.DB.Plumbing.Pipe> p1pipe = new List<Autodesk.Revit.DB.Plumbing.Pipe>();

                        List<XYZ> p2pipe = new List<XYZ>();
                        
                        if (ai_type == 4)
                            Cntnum = 0;

                        double LevelOffset = lve.Elevation;

                        // One branch pipe is made per dialog diameter. The loop stops when l1
                        // reaches borlst.Length - 2, which is ListBoxCnt, so regList needs at
                        // least that many outlets.
                        for (int i = Cntnum; i < regList.Count; i++)
                        {
                            #region Pipe Route
                            //=============
                            if (l1 < borlst.Length - 2)
                            {
                                // tempval is the valve height minus the outlet's height above the
                                // level, and the pipe rises twice that. Example: a valve height of
                                // 1300 mm and an outlet at 800 mm give tempval 500, so the pipe
                                // runs from 800 to 1800 mm with its midpoint at 1300.
                                double tempval = Unit.MMToFeet(m_ControlValHgt) - (regList[i].Origin.Z - LevelOffset);//단위변환 했으므로, 길이만큼 늘려서 생각해준다.
                                XYZ stpt1 = new XYZ(regList[i].Origin.X, regList[i].Origin.Y, regList[i].Origin.Z + tempval * 2);


                                Pipe ndpipe = null;

                                // SysTypeLst needs one system type per branch, in the same
                                // order as regList.
                                pSysType = SysTypeLst[l1];


                                ndpipe = Pipe.Create(doc, pSysType.Id, typePipe.Id, lve.Id, regList[i].Origin, stpt1);
                                
                                List<Connector> plis1 = Util.GetElementConnectors(ndpipe);
                                foreach (Connector p31 in plis1)
                                {
                                    // Only the pipe end lying on the outlet, within 0.01 mm, is
                                    // connected; the upper end stays free.
                                    if (p31.Origin.IsAlmostEqualTo(regList[i].Origin, Unit.MMToFeet(0.01)))
                                        p31.ConnectTo(regList[i]);
                                }

                                if (ai_type == 4)
                                    ChangePipeSize(ndpipe, borlst[l1 + Cntnum]);

                                p1pipe.Add(ndpipe);
                                p2pipe.Add(stpt1);
                            }
                            #endregion
                            else
                            {
                                break;
                            }

                            l1++;
                        }

                        l1 = 0;
                        // Each branch pipe gets one valve. Both rotations are made while the
                        // instance still sits at the origin, because their axes pass through the
                        // origin. Rotating after the move would also swing the valve's position.
                        for (int i1 = 0; i1 < p1pipe.Count; i1++)
                        {
                            FamilyInstance familyInstance = null;

                            #region -Set Full Name
                            if (!valvesymbol.IsActive)
                                valvesymbol.Activate();
                            

                            bool isActive = valvesymbol.IsActive;
                            familyInstance = uidoc.Document.Create.NewFamilyInstance(XYZ.Zero, valvesymbol, StructuralType.NonStructural);
                            uidoc.Document.Regenerate();

                            XYZ gcv = XYZ.Zero;
                            XYZ setup = -XYZ.BasisY;
                            Line dfg = Line.CreateUnbound(gcv, setup);
                            familyInstance.Location.Rotate(dfg, Math.PI * 0.5);


                            gcv = XYZ.Zero;
                            setup = -XYZ.BasisZ;
                            dfg = Line.CreateUnbound(gcv, setup);
                            familyInstance.Location.Rotate(dfg, -Math.PI * 0.5);

                            XYZ pp21 = (p2pipe[i1] - regList[i1 + Cntnum].Origin).Normalize();                            
                            XYZ pp3 = Autodesk.Revit.DB.XYZ.Zero;

                            // Util.Polar gets the outlet, the unit direction toward the pipe's
                            // upper end and half the pipe length. The same pp3 is used both to
                            // move the valve and to split the pipe, so the two line up.
                            pp3 = Util.Polar(regList[i1 + Cntnum].Origin, pp21, (p2pipe[i1].DistanceTo(regList[i1 + Cntnum].Origin) / 2));                            

                            // The valve was placed at the origin, so moving it by the vector pp3
                            // puts it at pp3.
                            ElementTransformUtils.MoveElement(uidoc.Document, familyInstance.Id, pp3);

                            Connector uu1 = null;
                            Connector uu2 = null;

                            Util.GetStartEndConnector(p1pipe[i1], ref uu1, ref uu2);

                            // Splitting at pp3 has to yield at least two pieces, because dle[0]
                            // and dle[1] are read below.
                            List<ElementId> dle = Util.DivideElement(doc, p1pipe[i1], pp3);

                            Connector ucp1 = null;
                            Connector ucp2 = null;
                            Connector ucp3 = null;
                            Connector ucp4 = null;

                            Util.GetStartEndConnector(doc.GetElement(dle.First()) as Autodesk.Revit.DB.Plumbing.Pipe, ref ucp1, ref ucp2);
                            Util.GetStartEndConnector(doc.GetElement(dle[1]) as Autodesk.Revit.DB.Plumbing.Pipe, ref ucp3, ref ucp4);
                            
                            List<Connector> conns = Util.GetElementConnectors(familyInstance);

                            // Only the first valve connector's radius is set, to half the branch
                            // pipe diameter.
                            conns.First().Radius = p1pipe[i1].Diameter / 2;

                            doc.Regenerate();

                            // A valve connector nearer ucp1 (an end of the first piece) than ucp4
                            // (an end of the second) is joined to ucp2, otherwise to ucp3. Setting
                            // the pipe connector's Origin first moves that pipe end onto the valve
                            // connector before ConnectTo.
                            foreach (Connector conn in conns)
                            {
                                double ss1 = conn.Origin.DistanceTo(ucp1.Origin);
                                double ss2 = conn.Origin.DistanceTo(ucp4.Origin);

                                if (ss1 < ss2)
                                {
                                    ucp2.Origin = conn.Origin;
                                    ucp2.ConnectTo(conn);
                                }
                                else
                                {
                                    ucp3.Origin = conn.Origin;
                                    ucp3.ConnectTo(conn);
                                }
                            }

                            l1++;
                            #endregion
                        }
                    }

                    // With ai_type 4, co is 1, so the names run part1_dia, part2_dia and so on.
                    int co = -1;
                    // parameter set
                    if (ai_type == 2)
                        co = 2;
                    else
                        co = 1;

                    if (ai_type == 4)
                    {
                        // Writes ListBoxCnt + 1 diameters, including the trailing 32. For {100,
                        // 80, 65, 32, 0}, this sets part1_dia to part4_dia.
                        for (int i = 0; i < borlst.Length - 1; i++)
                        {
                            String re = string.Format("part{0}_dia", i + co);
                            definition = GetDefinition(headerInstance, re);
                            p = headerInstance.get_Parameter(definition);
                            succeeded = p.Set(Unit.MMToFeet(borlst[i]));
                        }
                    }

                    // The family must define part_ parameters up to part_40. The entries from
                    // index hd_loc_dst.Length up to 40 are set to 0, starting with the one already
                    // written from the trailing 0.
                    for (int i = hd_loc_dst.Length; i <= 40; i++)
                    {
                        String re = string.Format("part_{0}", i);
                        definition = GetDefinition(headerInstance, re);
                        p = headerInstance.get_Parameter(definition);
                        succeeded = p.Set(Unit.MMToFeet(0));
                    }

                    for (int i = 1; i <= 40; i++)
                    {
                        String re = string.Format("PartVisible_{0}", i);
                        definition = GetDefinition(headerInstance, re);
                        p = headerInstance.get_Parameter(definition);

                        // PartVisible_i is 1 for i up to hd_loc_dst.Length - 2. Three branches
                        // give a length of 6, so PartVisible_1 to PartVisible_4 show and the rest
                        // are hidden.
                        if (i < hd_loc_dst.Length - 1)
                            succeeded = p.Set(1);
                        else
                            succeeded = p.Set(0);
                    }

                    definition = GetDefinition(headerInstance, "PartVisible_trap");
                    p = headerInstance.get_Parameter(definition);
                    p.Set(1);
                    //===============================
                    //TrapPipe
                    XYZ stpt = new XYZ(regList[borlst.Length - 2 + Cntnum].Origin.X, regList[borlst.Length - 2 + Cntnum].Origin.Y, regList[borlst.Length - 2 + Cntnum].Origin.Z + Unit.MMToFeet(150));
                    // borlst.Length - 2 + Cntnum equals ListBoxCnt, the outlet after the last
                    // branch. It gets a 150 mm pipe upward at the 32 mm size that borlst ends
                    // with, using the last branch's system type.
                    Pipe lst1 = Pipe.Create(doc, pSysType.Id, typePipe.Id, lve.Id, regList[borlst.Length - 2 + Cntnum].Origin, stpt);
                    List<Connector> pps1 = Util.GetElementConnectors(lst1);
                    foreach (Connector pp in pps1)
                    {
                        if (pp.Origin.IsAlmostEqualTo(regList[borlst.Length - 2 + Cntnum].Origin, Unit.MMToFeet(0.01)))
                            pp.ConnectTo(regList[borlst.Length - 2 + Cntnum]);
                    }        

                    ChangePipeSize(lst1, 32);//사이즈조정

                    //===============================

                    //===============================
                    //outvalve
                    XYZ stpt2 = new XYZ(outvalveconn.Origin.X, outvalveconn.Origin.Y, outvalveconn.Origin.Z - Unit.MMToFeet(150));
                    // The out valve connector gets a 150 mm pipe downward, connected at its start
                    // and resized to 32 mm.
                    lst1 = Pipe.Create(doc, pSysType.Id, typePipe.Id, lve.Id, outvalveconn.Origin, stpt2);
                    pps1 = Util.GetElementConnectors(lst1);
                    foreach (Connector pp in pps1)
                    {
                        if (pp.Origin.IsAlmostEqualTo(outvalveconn.Origin, Unit.MMToFeet(0.01)))
                            pp.ConnectTo(outvalveconn);
                    }
                    ChangePipeSize(lst1, 32);//사이즈조정
                    //===============================

                    //===============================
                    //trapvalve
                    XYZ stpt3 = new XYZ(trapvalveconn.Origin.X, trapvalveconn.Origin.Y, trapvalveconn.Origin.Z - Unit.MMToFeet(150));
                    // The trap valve connector gets the same 150 mm downward 32 mm pipe.
                    lst1 = Pipe.Create(doc, pSysType.Id, typePipe.Id, lve.Id, trapvalveconn.Origin, stpt3);
                    pps1 = Util.GetElementConnectors(lst1);
                    foreach (Connector pp in pps1)
                    {
                        if (pp.Origin.IsAlmostEqualTo(trapvalveconn.Origin, Unit.MMToFeet(0.01)))
                            pp.ConnectTo(trapvalveconn);
                    }
                    ChangePipeSize(lst1, 32);//사이즈조정
                    //===============================

                    uidoc.Document.Regenerate();

                    // Nothing made in this transaction is kept unless this commit is reached.
                    trans.Commit();
                }
            }
            else
            {
                // Any exception here ends the command in Execute's catch, which reports it as
                // failed.
                throw new Exception("Couldn't load ");
            }
        }

        /// <summary>
        /// Finds the spacing between two neighbouring diameters. A row matches when its he and we
        /// equal the pair in either order within 0.001, so SL(65, 32) also finds a row stored as he
        /// 32, we 65. Rows with 0 in he or we never match, and no match returns 0.
        /// </summary>
        private double SL(double index1, double index2)
        {
            int i;
            int ee1 = m_ArrValue.Count();
            double val;
            double hv1;
            double wv1;
            HeValue hv;

            for (i = 0; i < ee1; i++)
            {
                hv = m_ArrValue[i];

                hv1 = Convert.ToDouble(hv.he);
                wv1 = Convert.ToDouble(hv.we);
                if (((Math.Abs(hv1 - index1) < 0.001 && Math.Abs(wv1 - index2) < 0.001) || (Math.Abs(hv1 - index2) < 0.001 && Math.Abs(wv1 - index1) < 0.001)) && (hv1 != 0.0 && wv1 != 0.0))
                {
                    val = Convert.ToDouble(hv.val);
                    return val;
                }
            }

            return 0.0;
        }

        /// <summary>
        /// HEAD MAIN 에 맞는 밸브 찬넬치수 가져오기
        /// </summary>
        private void FL(double index)
        {
            HdValue hv;
            double v1;

            // Takes the first row whose HDDIA equals index exactly. With no match, flst keeps
            // whatever it held before.
            for (int i = 0; i < m_ArrHdValue.Count; i++)
            {
                hv = m_ArrHdValue[i];
                v1 = Convert.ToDouble(hv.HDDIA);

                if (v1 == index)
                {
                    flst[0] = v1;
                    flst[1] = Convert.ToDouble(hv.BLTSIZE);
                    flst[2] = Convert.ToDouble(hv.BLTBORE);
                    flst[3] = Convert.ToDouble(hv.BLTNO);
                    flst[4] = Convert.ToDouble(hv.FLGID);
                    flst[5] = Convert.ToDouble(hv.BLTCENDST);
                    flst[6] = Convert.ToDouble(hv.FLGOD);

                    break;
                }
            }
        }

        /// <summary>
        /// 증기 배관 2개
        /// </summary>
        private int HDR_2D(double hd2, double chg2)
        {
            double
                dis1;
            double
                dis2;
            double
            dis3;

            // The fractions add up to 1 (0.28 + 0.44 + 0.28), so the three spacings split hd2
            // exactly. Only the inner span is compared with chg2.
            dis1 = 0.28 * hd2;
            dis2 = 0.44 * hd2;
            dis3 = 0.28 * hd2;

            // On rejection gd_List is left untouched, and the 0 tells HDR_HHH to try the next
            // layout.
            if (dis2 > chg2)
                return 0;

            gd_List[0] = dis1;
            gd_List[1] = dis2;
            gd_List[2] = dis3;

            return 2;
        }


        /// <summary>
        /// 증기 배관 3개
        /// </summary>
        private int HDR_3D(double hd2, double chg2)
        {
            double
                dis1;
            double
                dis2;
            double
                dis3;
            double
            dis4;

            // 0.13 + 0.37 + 0.37 + 0.13 = 1. Both inner spans are equal, so checking dis2 covers
            // them.
            dis1 = 0.13 * hd2;
            dis2 = 0.37 * hd2;
            dis3 = 0.37 * hd2;
            dis4 = 0.13 * hd2;

            if (dis2 > chg2)
                return 0;

            gd_List[0] = dis1;
            gd_List[1] = dis2;
            gd_List[2] = dis3;
            gd_List[3] = dis4;

            return 3;
        }

        /// <summary>
        /// 증기 배관 4개
        /// </summary>
        private int HDR_4D(double hd2, double chg2)
        {
            double
                dis1;
            double
                dis2;
            double
                dis3;
            double
                dis4;
            double
            dis5;

            // 0.095 × 2 + 0.27 × 3 = 1. For example, hd2 = 5000 gives 475, 1350, 1350, 1350, 475.
            dis1 = 0.095 * hd2;
            dis2 = 0.27 * hd2;
            dis3 = 0.27 * hd2;
            dis4 = 0.27 * hd2;
            dis5 = 0.095 * hd2;

            if (dis2 > chg2)
                return 0;

            gd_List[0] = dis1;
            gd_List[1] = dis2;
            gd_List[2] = dis3;
            gd_List[3] = dis4;
            gd_List[4] = dis5;

            return 4;
        }

        /// <summary>
        /// 증기 배관 5개
        /// </summary>
        private int HDR_5D(double hd2, double chg2)
        {
            double
                dis1;
            double
                dis2;
            double
                dis3;
            double
                dis4;
            double
                dis5;
            double
            dis6;

            // 0.08 × 2 + 0.21 × 4 = 1; hd2 = 5000 gives 400, four spans of 1050, and 400. This is
            // the last layout HDR_HHH tries, and a 0 here leaves gd_List as it was.
            dis1 = 0.08 * hd2;
            dis2 = 0.21 * hd2;
            dis3 = 0.21 * hd2;
            dis4 = 0.21 * hd2;
            dis5 = 0.21 * hd2;
            dis6 = 0.08 * hd2;

            if (dis2 > chg2)
                return 0;

            gd_List[0] = dis1;
            gd_List[1] = dis2;
            gd_List[2] = dis3;
            gd_List[3] = dis4;
            gd_List[4] = dis5;
            gd_List[5] = dis6;

            return 5;
        }

        /// <summary>
        /// 해당 카테고리 패밀리 리스트 얻기
        /// </summary>
        /// <param name="categori">영문 및 한글 카테고리명</param>
        private List<FamilySymbol> getFamily(string categori)
        {
            // Compares against the category's displayed name, so callers pass the name in the
            // application's language. Symbols without a category are skipped.
            List<FamilySymbol> fsymbol = new List<FamilySymbol>();
            List<Autodesk.Revit.Creation.FamilyInstanceCreationData> fcdata = new List<Autodesk.Revit.Creation.FamilyInstanceCreationData>();
            ElementSet eset = null;

            FilteredElementCollector collector = new FilteredElementCollector(m_revit.Application.ActiveUIDocument.Document);

            ICollection<Element> families = collector.OfClass(typeof(FamilySymbol)).ToElements();

            foreach (Element element in families)
            {
                FamilySymbol fs = element as FamilySymbol;

                if (fs.Category != null)
                {
                    if (categori == fs.Category.Name)
                    { fsymbol.Add(fs); }
                }
            }

            return fsymbol;
        }

        private FamilySymbol getNameByFamily(string name)
        {
            List<Autodesk.Revit.Creation.FamilyInstanceCreationData> fcdata = new List<Autodesk.Revit.Creation.FamilyInstanceCreationData>();
            ElementSet eset = null;

            FilteredElementCollector collector = new FilteredElementCollector(m_revit.Application.ActiveUIDocument.Document);

            ICollection<Element> families = collector.OfClass(typeof(FamilySymbol)).ToElements();

            FamilySymbol sym;
            FamilySymbol val1 = null;

            // Returns the first symbol, in collector order, whose family is named name, or null
            // when no such family is loaded.
            foreach (Element element in families)
            {
                sym = element as FamilySymbol;

                if (sym.Category != null)
                {
                    if (name == sym.Family.Name)
                    {
                        val1 = sym;
                        break;
                    }
                }
            }

            return val1;
        }

        /// <summary>
        /// 라이브러리 폴더에서 원하는 Family Load
        /// </summary>
        /// <param name="famroot">rfa file</param>
        /// <param name="famname">Full Name</param>
        private FamilySymbol LoadFamilys(string famroot, string famname)
        {
            string main_root = Util.GetPELROLINLibraryFolder(@"Libraries\Header"); ;
            Level currentLevel = (uidoc.Document.GetElement(uidoc.ActiveView.LevelId) as Level);
            FamilySymbol famSymbol = null;
            // famroot is appended to the header library folder as given, so it must begin with a
            // path separator. Returns null when LoadFamily reports false or the family has no
            // symbols; otherwise it returns the symbol for the first id in the set.
            string fileFull = main_root + famroot;
            string desc = famname;
            FamilyInstance newId = null;
            Family family = null;
            ElementType elementtype = null;

            bool loaded = uidoc.Document.LoadFamily(fileFull, out family);

            if (loaded)
            {
                ISet<ElementId> symIds = family.GetFamilySymbolIds();
                List<string> symNames = new List<string>();

                if (symIds.Count() == 0)
                    return null;

                famSymbol = (FamilySymbol)doc.GetElement(symIds.ElementAt(0));
            }

            return famSymbol;
        }

        /// <summary>
        /// 파밀리 명칭 정하여 불러오기
        /// </summary>
        /// <param name="FamilyPath">파밀리 전체 경로</param>
        private FamilySymbol LoadFamilys(string FamilyPath)
        {
            Level currentLevel = (uidoc.Document.GetElement(uidoc.ActiveView.LevelId) as Level);
            FamilySymbol famSymbol = null;
            string fileFull = FamilyPath;
            string desc = Path.GetFileNameWithoutExtension(FamilyPath);
            Family family = null;
            // Returns the first symbol of the family file, or null when LoadFamily reports false,
            // as it does for a family already in the document. LoadFamily above covers that case
            // with getNameByFamily.
            bool loaded = uidoc.Document.LoadFamily(fileFull, out family);
            if (loaded)
            {
                ISet<ElementId> symIds = family.GetFamilySymbolIds();
                List<string> symNames = new List<string>();

                if (symIds.Count() == 0)
                    return null;

                famSymbol = (FamilySymbol)doc.GetElement(symIds.ElementAt(0));
            }

            return famSymbol;
        }

        private static Definition GetDefinition(Element elem, String parameter_name)
        {
            // Returns the definition of the parameter named parameter_name, or null when the
            // element has none. The assert checks only in debug builds that no other parameter
            // shares the name; otherwise the first one is used.
            IList<Parameter> sharedParameters = elem.GetParameters(parameter_name);

            int n = sharedParameters.Count;

            Debug.Assert(1 >= n, "expected maximum one shared parametersnamed " + parameter_name);

            Definition definition = (0 == n) ? null : sharedParameters[0].Definition;

            return definition;
        }

        public void ChangePipeSize(Pipe pipe, double bore)
        {
            // bore is in mm and is converted with Unit.MMToFeet before being set as the pipe's
            // diameter.
            Parameter pipediameterParameter = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
            pipediameterParameter.Set(Unit.MMToFeet(bore));
        }
    }

}
