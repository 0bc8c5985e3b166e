/*
 * Places a hot-water header family in Revit and builds its branch piping around it. Execute fills
 * a list of piping system types and shows a Form_Supply dialog for the header diameter, branch
 * bores, spacing and flange tables, system types and family paths. It then has the user pick an
 * insertion point. HDR_MDRAW turns the bores into section lengths and an overall length. HDR_HHH
 * chooses how many foot supports to use and their spacing. LoadFamily places the header, writes
 * those values into the family's parameters, then draws vertical branch pipes with valves, two 32
 * mm pipes and a pressure gauge. The steps share their state only through instance fields, so they
 * must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Creation;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.ApplicationServices;
using Newtonsoft.Json;
using WELBENO.Utils;
using System.IO;

using System.Diagnostics;

namespace PELROLIN
{
    /// <summary>
    /// 명령 HeaderReturn 외부 명령을 구현
    /// </summary>

    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class HeaderReturn : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private ExternalCommandData m_revit;
        private Autodesk.Revit.DB.Document doc;
        private Autodesk.Revit.Creation.Application creApp;
        private Autodesk.Revit.Creation.Document creDoc;
        private Autodesk.Revit.DB.View view;
        private LanguageType lang;
        private double hd1;
        private double[] hd_loc_dst;
        private double hd2;
        private int gi_ListEA;
        private Autodesk.Revit.Creation.ItemFactoryBase m_CreationBase;
        private double[] borlst;
        public const double PI = 3.14159265358;

        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData revit, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // When the WorkMain singleton is not valid, the command returns Succeeded at once
            // without opening the dialog or changing the model.
            if (PELROLIN.Revit.Tools.WorkMain.GetInstance().IsValid == false)
            {
                return Result.Succeeded;
            }
            //uiapp 정의
            this.uiapp = revit.Application;
            this.uidoc = uiapp.ActiveUIDocument;
            this.doc = uidoc.Document;
            this.m_revit = revit;
            this.creApp = uiapp.Application.Create;
            this.creDoc = doc.Create;
            this.view = doc.ActiveView;
            // The UI language decides which localized category names getFamily looks for later.
            this.lang = revit.Application.Application.Language;            

            try
            {
                List<string> HeaderSysTypeLst = new List<string>();
                // Every piping system type in the document goes into the dialog's list, so the
                // user can assign one system type to each branch.
                ICollection<Element> eleCollector = new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.Plumbing.PipingSystemType)).ToElements();
                foreach (Element ele in eleCollector)
                {
                    if (ele is Autodesk.Revit.DB.Plumbing.PipingSystemType)
                    {
                        Autodesk.Revit.DB.Plumbing.PipingSystemType pipeSysType = ele as Autodesk.Revit.DB.Plumbing.PipingSystemType;
                        HeaderSysTypeLst.Add(pipeSysType.Name);
                    }
                }

                // Mode 3 and the starting header height (800) and valve height (1300), both in mm,
                // go into the dialog. The values read back after OK may differ from these if the
                // user changes them.
                Form_Supply form_return = new Form_Supply();
                form_return.m_nMode = 3;
                form_return.m_HeadHgt = 800;
                form_return.m_ValHgt = 1300;
                form_return.HeaderSysTypeLst = HeaderSysTypeLst;
                form_return.doc = doc;
                if (form_return.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Every later step reads these values from fields, not from the form.
                    // ListBoxCnt and ListBoxCnt2 both take the same branch count.
                    str_BFpath = form_return.m_BFpath;
                    str_Drainpath = form_return.m_Drainpath;
                    str_Safepath = form_return.m_Safepath;
                    str_PGpath = form_return.m_PGpath;
                    m_ControlValHgt = form_return.m_ValHgt;
                    SysTypeLst = form_return.SelectedSysTypeLst;
                    m_ArrValue = form_return.m_ArrValue;
                    m_ArrHdValue = form_return.m_ArrHdValue;
                    m_ArrDia = form_return.m_ArrDia;
                    ListBoxCnt2 = form_return.listboxcnt;
                    hd1 = form_return.mainHeaderDia;
                    ListBoxCnt = form_return.listboxcnt;
                    m_headHight = form_return.m_HeadHgt;

                    if (ListBoxCnt > 0)
                    {
                        // Two extra slots are kept at index 0 and index ListBoxCnt + 1 for the end
                        // bores that HDR_MDRAW writes. When ListBoxCnt is 0, borlst stays null and
                        // HDR_MDRAW throws. The catch in Execute then ends the command as
                        // failed without drawing anything.
                        borlst = new double[ListBoxCnt + 2];
                        for (int i = 0; i < ListBoxCnt; i++)
                        {
                            borlst[i + 1] = form_return.dlst[i];
                        }
                    }
                    // These snap modes let the insertion point lock onto existing geometry while
                    // the user picks it.
                    ObjectSnapTypes snaps = ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints | ObjectSnapTypes.Nearest | ObjectSnapTypes.WorkPlaneGrid | ObjectSnapTypes.Intersections | ObjectSnapTypes.Centers | ObjectSnapTypes.Tangents | ObjectSnapTypes.Quadrants | ObjectSnapTypes.Points;
                    // Pressing Escape here throws OperationCanceledException, and the catch below
                    // turns that into Result.Cancelled.
                    p1 = m_revit.Application.ActiveUIDocument.Selection.PickPoint(snaps, "삽입점");
                    // HDR_MDRAW must run before HDR_HHH, because it sets hd2. Both must finish
                    // before LoadFamily, which reads hd_loc_dst, borlst, gd_List and totalfooter.
                    HDR_MDRAW(p1, 900);
                    HDR_HHH();
                    // Type 3 selects the behaviour used throughout LoadFamily: branches start from
                    // the second header connector, the valve family comes from str_BFpath, and a
                    // pressure gauge is placed on the first connector.
                    LoadFamily(3);
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Builds the header's section lengths in hd_loc_dst and their total in hd2. For example,
        /// with two branches of bores a and b, borlst is [32, a, b, 32] and hd_loc_dst is [150,
        /// SL(32,a), SL(a,b), SL(b,32), 250, 0]. hd2 is then 400 plus the three looked-up spacings,
        /// and the last slot stays 0.
        /// </summary>
        private void HDR_MDRAW(Autodesk.Revit.DB.XYZ inp, double hg1)
        {
            // The flange length is 14% of the header diameter, so a 250 mm header gets a 35 mm
            // flange.
            flangelen = hd1 * 0.14;
            // Both end positions are treated as 32 mm bores, so the spacing to the first and the
            // last branch is looked up against 32.
            borlst[0] = 32;
            borlst[ListBoxCnt2 + 1] = 32;
            hd_loc_dst = new double[ListBoxCnt2 + 4];
            int i;
            int next = 0, index = 0;
            XYZ xYZ = inp;
            // The first section is a fixed 150 mm and the section written after the loop is a
            // fixed 250 mm. Between them are ListBoxCnt2 + 1 spacings.
            hd_loc_dst[index] = 150;
            ++index;
            for (i = 0; i < ListBoxCnt2 + 1; i++)
            {
                ++next;
                // next is always i + 1, so each entry is the spacing between a pair of
                // neighbouring bores.
                hd_loc_dst[index] = SL(borlst[i], borlst[next]);
                ++index;
            }
            hd_loc_dst[index] = 250;
            ++index;
            // FL fills flst from the row whose HDDIA equals hd1. Half of its FLGOD value becomes
            // flangedia. If no row matches, flst keeps its earlier contents.
            FL(hd1);
            flangedia = flst[6] * 0.5;
            hd2 = 0;
            // Only the index entries written above are added up, so the trailing zero slot does
            // not count.
            for (i = 0; i < index; i++)
            {
                hd2 += hd_loc_dst[i];
            }
        }

        /// <summary>
        /// Picks a support layout for a header of length hd2. The header diameter sets a base foot
        /// diameter and a limit (chg2) on the longest span. The 2-, 3-, 4- and 5-span layouts are
        /// then tried in that order until one keeps its middle span within the limit. For example,
        /// hd1 = 250 gives chg2 = 1500. With hd2 = 4000, the 2-span layout has a middle span of
        /// 2000 and fails, while the 3-span layout has 1480 and is used. That leaves totalfooter at
        /// 2.
        /// </summary>
        private void HDR_HHH()
        {
            double footdist = 0, lastdist = 0, val1 = 0, val2 = 0, val3 = 0, chg2 = 0;
            double val4 = 0, Origdia = 0;
            int ListEA = 0;

            // Diameters are compared exactly. A value that matches none of these branches leaves
            // Origdia and chg2 at 0, and then every layout fails for any positive hd2.
            if (hd1 == 200.0)
            {
                Origdia = 100; chg2 = 1250;
            }

            else if (hd1 == 250.0)
            {
                Origdia = 120; chg2 = 1500;
            }

            else if (hd1 >= 300.0)
            {
                Origdia = 150; chg2 = 1750;
            }

            // footdia is later written to the family's footerdia parameter.
            footdia = Origdia;
            bool searching = true;
            int attempts = 0;
            // Each pass tries the next layout and increments attempts. The default case ends the
            // loop once all four have been tried.
            while (searching == true)
            {
                switch (attempts)
                {
                    case 0:
                        ListEA = HDR_2D(hd2, chg2);

                        attempts++;
                        break;

                    case 1:
                        ListEA = HDR_3D(hd2, chg2);

                        attempts++;
                        break;

                    case 2:
                        ListEA = HDR_4D(hd2, chg2);

                        attempts++;
                        break;

                    case 3:
                        ListEA = HDR_5D(hd2, chg2);

                        attempts++;
                        break;

                    default:
                        searching = false;
                        break;
                }
                if (ListEA != 0) { searching = false; }
            }
            // attempts has already been incremented past the case that succeeded, so this is one
            // less than the HDR_nD return value. If all four layouts fail, it ends at 4.
            totalfooter = attempts;
        }

        /// <summary>
        /// Loads and places the header family at p1 inside one transaction, sets its size, support
        /// and section parameters, and then builds the branch pipes, valves and pressure gauge on
        /// its connectors. A second transaction sets the gauge length. ai_type decides which
        /// connector the branches start from and whether valves, bore sizes and the gauge are
        /// applied.
        /// </summary>
        private void LoadFamily(int ai_type)
        {
            versionNumber = doc.Application.VersionNumber.ToString();
            List<Connector> connectorsLst = new List<Connector>();
            FamilySymbol symbol = null;
            List<FamilySymbol> symbolLst = new List<FamilySymbol>();
            Connector fConnect = null; // fconnect : 헤더 좌측하단 connector
            // Category names are localized, so the name searched for depends on the UI language.
            // Other languages leave the list empty.
            if (lang == LanguageType.English_USA || lang == LanguageType.English_GB)// Language Check
                symbolLst = getFamily("Mechanical Equipment");
            else if (lang == LanguageType.Korean)
                symbolLst = getFamily("기계 장비");


            FamilySymbol L_Symbol = null;
            bool succeeded = false;
            // The family file is looked up in a folder named after the Revit version number, under
            // the library's Header folder.
            string libPath = Util.GetPELROLINLibraryFolder(@"Libraries\Header");
            //Active View 가져오기
            ViewPlan plan = doc.ActiveView as ViewPlan;
            Level level1 = plan.GenLevel;

            string root3 = libPath + @"\family\" + versionNumber + @"\new Steam Header.rfa";
            string famName3 = "Hot Water Header (Supply)";
            FamilyInstance Header, Header1;

            //Header 배치
            using (Transaction trans = new Transaction(doc))
            {
                trans.Start("FamilyLoad");
                // LoadFamilySymbol runs in its own transaction, and that transaction is committed
                // before the placement transaction starts.
                succeeded = uidoc.Document.LoadFamilySymbol(root3, famName3, out symbol);
                trans.Commit();
            }
            // When the load reports failure, a symbol with the expected type name whose family
            // name matches the .rfa file name is searched for in the document.
            if (!succeeded)
            {
                symbol = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                    .FirstOrDefault(s => s.Name == famName3 && s.Family.Name == Path.GetFileNameWithoutExtension(root3));
                succeeded = symbol != null;
            }

            Definition definition = null;

            if (succeeded)
            {
                Level level = uidoc.Document.ActiveView.GenLevel;
                FamilyInstance fi1 = null;
                Parameter parameter1 = null;

                using (Transaction trans = new Transaction(doc))
                {
                    // A family symbol has to be active before Revit can place an instance of it.
                    trans.Start("symbolActive");
                    if (!symbol.IsActive)
                        symbol.Activate();

                    // The picked point is flattened to Z = 0. The header's height then comes from
                    // foot1dist, and its elevation parameter is reset below.
                    p1 = new XYZ(p1.X, p1.Y, 0);

                    fi1 = uidoc.Document.Create.NewFamilyInstance(p1, symbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    uidoc.Document.Regenerate();
                    // foot1dist takes the header height from the dialog, converted from mm to feet
                    // like every length written to the family.
                    definition = GetDefinition(fi1, "foot1dist");
                    parameter1 = fi1.get_Parameter(definition);
                    succeeded = parameter1.Set(Unit.MMToFeet(m_headHight));
                    uidoc.Document.Regenerate();

                    // The instance elevation is set to 0, so the header height depends only on
                    // foot1dist.
                    Parameter pr = fi1.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
                    double feetsize = Unit.FeetToMM(pr.AsDouble());
                    pr.Set(0.0);

                    uidoc.Document.Regenerate();
                    // The first connector's axis is kept, and later it orients the pressure gauge.
                    fConnect = Enumerable.First(fi1.MEPModel.ConnectorManager.Connectors.Cast<Connector>());
                    //플랜지
                    definition = GetDefinition(fi1, "FSize");
                    parameter1 = fi1.get_Parameter(definition);
                    succeeded = parameter1.Set(Unit.MMToFeet(flangelen));

                    definition = GetDefinition(fi1, "Fdia");
                    parameter1 = fi1.get_Parameter(definition);
                    succeeded = parameter1.Set(Unit.MMToFeet(flangedia));

                    definition = GetDefinition(fi1, "footerdia");
                    parameter1 = fi1.get_Parameter(definition);
                    succeeded = parameter1.Set(Unit.MMToFeet(footdia));

                    definition = GetDefinition(fi1, "HeaderDia");
                    parameter1 = fi1.get_Parameter(definition);
                    succeeded = parameter1.Set(Unit.MMToFeet(hd1));

                    definition = GetDefinition(fi1, "Totaldistance");
                    parameter1 = fi1.get_Parameter(definition);
                    succeeded = parameter1.Set(Unit.MMToFeet(hd2));

                    //footer setting
                    for (int footerIdx = 0; footerIdx <= totalfooter; footerIdx++)
                    {
                        string footname;
                        footname = string.Format("footer_{0}", footerIdx + 1);
                        definition = GetDefinition(fi1, footname);
                        parameter1 = fi1.get_Parameter(definition);
                        succeeded = parameter1.Set(Unit.MMToFeet(gd_List[footerIdx]));
                    }
                    // footer_3 to footer_5 are set to 0 when footerNo - 1 is greater than
                    // totalfooter. With totalfooter = 2, footer_4 and footer_5 become 0 and
                    // footer_3 keeps its span.
                    if (totalfooter >= 1)
                    {
                        for (int footerNo = 3; footerNo <= 5; footerNo++)
                        {
                            string footname;
                            footname = string.Format("footer_{0}", footerNo);
                            definition = GetDefinition(fi1, footname);
                            parameter1 = fi1.get_Parameter(definition);

                            if ((footerNo - 1) > totalfooter)
                            {
                                parameter1.Set(Unit.MMToFeet(0));
                            }
                        }
                    }
                    // This loop writes the same footer values again after the zeroing above.
                    for (int footerIdx = 0; footerIdx <= totalfooter; footerIdx++)
                    {
                        String footname;
                        footname = String.Format("footer_{0}", footerIdx + 1);
                        definition = GetDefinition(fi1, footname);
                        parameter1 = fi1.get_Parameter(definition);
                        succeeded = parameter1.Set(Unit.MMToFeet(gd_List[footerIdx]));

                    }
                    // FootVisible_n uses the same test as the zeroing. With totalfooter = 2,
                    // FootVisible_3 is set to 1 and FootVisible_4 and FootVisible_5 to 0.
                    if (totalfooter >= 1)
                    {
                        for (int footerNo = 3; footerNo <= 5; footerNo++)
                        {
                            String footname;
                            footname = String.Format("FootVisible_{0}", footerNo);
                            definition = GetDefinition(fi1, footname);
                            parameter1 = fi1.get_Parameter(definition);
                            if ((footerNo - 1) <= totalfooter)
                                succeeded = parameter1.Set(1);
                            else
                                succeeded = parameter1.Set(0);
                        }
                    }

                    // part_1 to part_N get the section lengths from hd_loc_dst in order, where N
                    // is its length.
                    for (int partIdx = 0; partIdx <= hd_loc_dst.Length - 1; partIdx++)
                    {
                        string Partname;
                        Partname = string.Format("part_{0}", partIdx + 1);
                        definition = GetDefinition(fi1, Partname);
                        parameter1 = fi1.get_Parameter(definition);
                        succeeded = parameter1.Set(Unit.MMToFeet(hd_loc_dst[partIdx]));
                    }
                    // Every pipe drawn here uses the first pipe type found in the document.
                    FilteredElementCollector pipeCol = new FilteredElementCollector(uidoc.Document);
                    pipeCol.OfClass(typeof(Autodesk.Revit.DB.Plumbing.PipeType));
                    var pipeType = pipeCol.FirstElement() as Autodesk.Revit.DB.Plumbing.PipeType;

                    doc.Regenerate();

                    Family family1 = fi1.Symbol.Family;
                    ConnectorSetIterator connectors = null;
                    int Cntnum3;
                    Parameter parameter3;

                    if (fi1.MEPModel != null)
                    {
                        int i = 0;

                        DinoComparer comparator = new DinoComparer();
                        List<Connector> tConnectors = new List<Connector>();

                        // The connectors are sorted with DinoComparer, and the Z of the last one
                        // after sorting is the reference height.
                        List<Connector> connectorSet = Util.GetElementConnectors(fi1);
                        connectorSet.Sort(comparator);
                        double lastZ = connectorSet.Last().Origin.Z;

                        foreach (Connector connector in connectorSet)
                        {
                            connectorsLst.Add(connector);
                            // Connectors more than 1 mm above or below that height go to
                            // tConnectors and are taken out of connectorsLst. That leaves
                            // connectorsLst with only the connectors at the reference height, in
                            // sorted order.
                            if (Math.Abs(lastZ - connector.Origin.Z) > Unit.MMToFeet(1))
                            {
                                tConnectors.Add(connector);
                            }
                        }
                        tConnectors.Sort(comparator);
                        foreach (Connector pipeEnd in tConnectors)
                        {
                            connectorsLst.Remove(pipeEnd);
                        }

                        doc.Regenerate();

                        // The code needs at least two off-height connectors. The first two after
                        // sorting become the trap connector and the outlet connector.
                        trapvalveconn = tConnectors[0];
                        outvalveconn = tConnectors[1];

                        List<FamilySymbol> symbolLst3 = new List<FamilySymbol>();
                        if (lang == LanguageType.English_USA || lang == LanguageType.English_GB)
                            symbolLst3 = getFamily("Pipe Accessories");
                        else if (lang == LanguageType.Korean)
                            symbolLst3 = getFamily("파이프 액세서리");

                        // Whatever the count, the same steps run for types 2 and 3: the valve
                        // family at str_BFpath is loaded, or found by its file name if the load
                        // gives nothing.
                        if (symbolLst3.Count >= 1)
                        {
                            if (ai_type == 2 || ai_type == 3)
                            {
                                L_Symbol = LoadFamilys(str_BFpath);
                            }
                            if (L_Symbol is null)
                            {
                                if (ai_type == 2 || ai_type == 3)
                                {
                                    L_Symbol = getNameByFamily(Path.GetFileNameWithoutExtension(str_BFpath));
                                }
                            }
                        }

                        if (symbolLst3.Count == 0)
                        {
                            if (ai_type == 2 || ai_type == 3)
                            {
                                L_Symbol = LoadFamilys(str_BFpath);
                            }
                            if (L_Symbol is null)
                            {
                                if (ai_type == 2 || ai_type == 3)
                                {
                                    L_Symbol = getNameByFamily(Path.GetFileNameWithoutExtension(str_BFpath));
                                }
                            }
                        }
                        List<Autodesk.Revit.DB.Plumbing.Pipe> pipeLst = new List<Autodesk.Revit.DB.Plumbing.Pipe>();
                        List<XYZ> pipeEndLst = new List<XYZ>();
                        // Cntnum is the connectorsLst index where branches begin. Type 3 starts at
                        // 1, leaving connector 0 for the pressure gauge.
                        if (ai_type == 3)
                            Cntnum = 1;
                        else
                            Cntnum = -1;

                        // Connector heights are measured from the elevation of the active plan's
                        // level.
                        double levelHeight = (doc.ActiveView as ViewPlan).GenLevel.Elevation;

                        for (int u = Cntnum; u < connectorsLst.Count; u++)
                        {
                            // i counts branches. borlst.Length - 2 equals the branch count, so the
                            // loop stops once each bore has a pipe.
                            if (i < borlst.Length - 2)
                            {
                                // differ is the valve height minus the connector's height above
                                // the level, and the pipe end rises by twice that. For example, a
                                // connector 800 mm above the level with a 1300 mm valve height
                                // gives differ = 500. The pipe then runs to 1800 mm, and its
                                // midpoint sits at 1300 mm.
                                double differ = Unit.MMToFeet(m_ControlValHgt) - (connectorsLst[u].Origin.Z - levelHeight);

                                XYZ end = new XYZ(connectorsLst[u].Origin.X, connectorsLst[u].Origin.Y, connectorsLst[u].Origin.Z + (differ * 2));
                                Autodesk.Revit.DB.Plumbing.Pipe pipe3 = null;
                                // System types are taken in the same order as the branches, so
                                // SysTypeLst must have at least as many entries as there are
                                // branches.
                                pSysType = SysTypeLst[i];
                                pipe3 = Autodesk.Revit.DB.Plumbing.Pipe.Create(doc, pSysType.Id, pipeType.Id, level1.Id, connectorsLst[u].Origin, end);

                                List<Connector> connectorSet2 = Util.GetElementConnectors(pipe3);
                                foreach (Connector c in connectorSet2)
                                {
                                    // Only the pipe connector lying within 0.01 mm of the header
                                    // connector is joined to it.
                                    if (c.Origin.IsAlmostEqualTo(connectorsLst[u].Origin, Unit.MMToFeet(.01)))
                                        c.ConnectTo(connectorsLst[u]);
                                }

                                // borlst[i + 1] skips the 32 mm end slot at index 0, so branch i
                                // gets the i-th bore from the dialog.
                                if (ai_type == 2 || ai_type == 3)
                                    ChangePipeSize(pipe3, borlst[i + 1]);
                                pipeLst.Add(pipe3);
                                pipeEndLst.Add(end);
                            }
                            else
                            {
                                break;
                            }
                            i++;
                        }

                        i = 0;

                        // A valve is inserted at the midpoint of each branch pipe. pipeLst[k] was
                        // drawn from connectorsLst[k + Cntnum], and that index is used to find the
                        // branch's start.
                        for (int septee = 0; septee < pipeLst.Count; septee++)
                        {
                            // Branches of 50 mm diameter or less get no valve.
                            if (pipeLst[septee].Diameter <= Unit.MMToFeet(50))
                            {
                                continue;
                            }
                            FamilyInstance fiTee = null;
                            if (!L_Symbol.IsActive)
                                L_Symbol.Activate();

                            bool activated = L_Symbol.IsActive;

                            // The valve is created at the origin and turned about axes through the
                            // origin. Moving it by a point's coordinates then places it at that
                            // point.
                            fiTee = uidoc.Document.Create.NewFamilyInstance(XYZ.Zero, L_Symbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                            uidoc.Document.Regenerate();

                            XYZ oXYZ = XYZ.Zero;
                            XYZ bzXYZ = -XYZ.BasisY;
                            Line curve = Line.CreateUnbound(oXYZ, bzXYZ);
                            fiTee.Location.Rotate(curve, Math.PI / 2);

                            oXYZ = XYZ.Zero;
                            bzXYZ = -XYZ.BasisZ;
                            curve = Line.CreateUnbound(oXYZ, bzXYZ);
                            fiTee.Location.Rotate(curve, -Math.PI / 2);

                            //Move Tee To Location
                            XYZ tXYZ = (pipeEndLst[septee] - connectorsLst[septee + Cntnum].Origin).Normalize();
                            XYZ movetee = Util.Polar(connectorsLst[septee + Cntnum].Origin, tXYZ, (pipeEndLst[septee].DistanceTo(connectorsLst[septee + Cntnum].Origin)) / 2);
                            ElementTransformUtils.MoveElement(uidoc.Document, fiTee.Id, movetee);

                            Connector pconn1 = null;
                            Connector pconn2 = null;
                            Util.GetStartEndConnector(pipeLst[septee], ref pconn1, ref pconn2);
                            // DivideElement splits the branch at the valve point. The code reads
                            // the first two returned ids as the lower and upper pieces.
                            List<ElementId> l = Util.DivideElement(doc, pipeLst[septee], movetee);

                            Connector tconn1 = null, tconn2 = null, tconn3 = null, tconn4 = null;
                            Util.GetStartEndConnector(doc.GetElement(Enumerable.First(l)) as Autodesk.Revit.DB.Plumbing.Pipe, ref tconn1, ref tconn2);
                            Util.GetStartEndConnector(doc.GetElement(l[1]) as Autodesk.Revit.DB.Plumbing.Pipe, ref tconn3, ref tconn4);

                            List<Connector> connectorSet2 = Util.GetElementConnectors(fiTee);
                            // The valve's first connector takes half the pipe diameter as its
                            // radius, so it matches the branch before the joins are made.
                            Enumerable.First(connectorSet2).Radius = pipeLst[septee].Diameter / 2;
                            doc.Regenerate();

                            // A valve connector nearer to the lower piece's outer start joins that
                            // piece's inner end (tconn2). Any other valve connector joins the
                            // upper piece's inner start (tconn3). Each pipe end is moved onto its
                            // valve connector before the join.
                            foreach (Connector c in connectorSet2)
                            {
                                double u1 = c.Origin.DistanceTo(tconn1.Origin);
                                double u2 = c.Origin.DistanceTo(tconn4.Origin);
                                if (u1 < u2)
                                {
                                    tconn2.Origin = c.Origin;
                                    tconn2.ConnectTo(c);
                                }
                                else
                                {
                                    tconn3.Origin = c.Origin;
                                    tconn3.ConnectTo(c);
                                }
                            }
                            i++;
                        }
                    }

                    //Size
                    Cntnum3 = -1;
                    if (ai_type == 3)
                        Cntnum3 = 1;

                    if (ai_type == 2 || ai_type == 3)
                    {
                        for (int boreIdx = 0; boreIdx <= borlst.Length - 1; boreIdx++)
                        {
                            string Partname;
                            Partname = string.Format("part{0}_dia", boreIdx + Cntnum3);
                            definition = GetDefinition(fi1, Partname);
                            parameter1 = fi1.get_Parameter(definition);
                            succeeded = parameter1.Set(Unit.MMToFeet(borlst[boreIdx]));
                        }
                    }
                    // Parameters from part_(length) to part_40 are zeroed, which clears the
                    // unused section and any sections left over from the family's defaults. The
                    // family is expected to define at least 40 parts.
                    for (int partNo = hd_loc_dst.Length; partNo <= 40; partNo++)

                    {
                        string Partname;
                        Partname = string.Format("part_{0}", partNo);
                        definition = GetDefinition(fi1, Partname);
                        parameter1 = fi1.get_Parameter(definition);
                        succeeded = parameter1.Set(Unit.MMToFeet(0));
                    }
                    // PartVisible_n is 1 only when n is less than the section count minus 1. With
                    // two branches, hd_loc_dst has 6 entries, so PartVisible_1 to PartVisible_4
                    // are set to 1 and the rest to 0.
                    for (int partNo = 1; partNo <= 40; partNo++)
                    {
                        string Partname;
                        Partname = string.Format("PartVisible_{0}", partNo);
                        definition = GetDefinition(fi1, Partname);
                        parameter1 = fi1.get_Parameter(definition);
                        if (partNo < hd_loc_dst.Length - 1)
                            succeeded = parameter1.Set(1);
                        else
                            succeeded = parameter1.Set(0);
                    }
                    // The trap section of the family is always hidden here.
                    definition = GetDefinition(fi1, "PartVisible_trap");
                    parameter1 = fi1.get_Parameter(definition);
                    parameter1.Set(0);

                    // borlst.Length - 2 + Cntnum is the connector just after the last branch. With
                    // type 3 and two branches, branches use connectors 1 and 2, and this 150 mm
                    // rising pipe starts at connector 3.
                    XYZ elbowXYZ = new XYZ(connectorsLst[borlst.Length - 2 + Cntnum].Origin.X, connectorsLst[borlst.Length - 2 + Cntnum].Origin.Y, connectorsLst[borlst.Length - 2 + Cntnum].Origin.Z + Unit.MMToFeet(150));

                    // This pipe and the one at the outlet connector reuse pSysType, which still
                    // holds the system type of the last branch drawn.
                    Autodesk.Revit.DB.Plumbing.Pipe pipe4 = Autodesk.Revit.DB.Plumbing.Pipe.Create(doc, pSysType.Id, pipeType.Id, level1.Id, connectorsLst[borlst.Length - 2 + Cntnum].Origin, elbowXYZ);

                    List<Connector> connectorSet23 = Util.GetElementConnectors(pipe4);
                    foreach (Connector c in connectorSet23)
                    {
                        if (c.Origin.IsAlmostEqualTo(connectorsLst[borlst.Length - 2 + Cntnum].Origin, Unit.MMToFeet(.01)))
                            c.ConnectTo(connectorsLst[borlst.Length - 2 + Cntnum]);
                    }

                    ChangePipeSize(pipe4, 32);

                    // From the outlet connector found earlier, a 150 mm pipe runs downward. Like
                    // the rising pipe above, it is sized to 32 mm.
                    XYZ outElbowXYZ = new XYZ(outvalveconn.Origin.X, outvalveconn.Origin.Y, outvalveconn.Origin.Z - Unit.MMToFeet(150));

                    pipe4 = Autodesk.Revit.DB.Plumbing.Pipe.Create(doc, pSysType.Id, pipeType.Id, level1.Id, outvalveconn.Origin, outElbowXYZ);


                    List<Connector> connectorOut = Util.GetElementConnectors(pipe4);
                    foreach (Connector c in connectorOut)
                    {
                        if (c.Origin.IsAlmostEqualTo(outvalveconn.Origin, Unit.MMToFeet(.01)))
                            c.ConnectTo(outvalveconn);
                    }

                    ChangePipeSize(pipe4, 32);

                    // For types 2 and 3 a pressure gauge is placed. Its family is loaded from
                    // str_PGpath, or found by its file name if the load gives nothing.
                    if (ai_type == 2 || ai_type == 3)
                    {
                        L_Symbol = LoadFamilys(str_PGpath);
                        if (L_Symbol is null)
                        {
                            L_Symbol = getNameByFamily(Path.GetFileNameWithoutExtension(str_PGpath));
                        }
                        if (!L_Symbol.IsActive)
                            L_Symbol.Activate();

                        /// === 압력계 ==== ///
                        FamilyInstance fi = uidoc.Document.Create.NewFamilyInstance(XYZ.Zero, L_Symbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                        doc.Regenerate();
                        XYZ xYZ1 = null;
                        XYZ xYZ3 = null;
                        Line line4 = null;
                        Connector pressConn = null;
                        pressConn = Enumerable.First(fi.MEPModel.ConnectorManager.Connectors.Cast<Connector>());

                        // The turning axis goes through the gauge's connector and is perpendicular
                        // to both that connector's axis and the header's first connector axis.
                        XYZ pressXYZ = pressConn.CoordinateSystem.BasisZ;
                        XYZ bXYZ = fConnect.CoordinateSystem.BasisZ;
                        XYZ bXYZ2 = pressXYZ.CrossProduct(bXYZ);

                        xYZ1 = pressConn.Origin;
                        xYZ3 = xYZ1 + (bXYZ2 * 2);
                        line4 = Autodesk.Revit.DB.Line.CreateUnbound(xYZ1, xYZ3);
                        fi.Location.Rotate(line4, Util.DTR(-90));

                        XYZ target2 = new XYZ(connectorsLst[0].Origin.X, connectorsLst[0].Origin.Y, connectorsLst[0].Origin.Z);
                        // The gauge is moved by the coordinates of connectorsLst[0], the connector
                        // the branch loop skipped for type 3.
                        ElementTransformUtils.MoveElement(uidoc.Document, fi.Id, target2);

                        ConnectorSet connectors2 = fi.MEPModel.ConnectorManager.Connectors;
                        Connector connector3 = null;
                        double num39 = double.MaxValue;
                        foreach (Connector item5 in connectors2)
                        {
                            connector3 = item5;
                            break;
                        }

                        // When the gauge type has a Nominal Radius parameter, it takes the radius
                        // of the header connector it will join.
                        definition = GetDefinition(fi.Symbol, "Nominal Radius");
                        parameter3 = fi.Symbol.get_Parameter(definition);
                        if (parameter3 != null)
                        {
                            succeeded = parameter3.Set(connectorsLst[0].Radius);
                        }

                        /// ====== 압력계 ==== ///
                        PGfamily = fi;
                        // PGfamily keeps the gauge so the next transaction can set its length.
                        connectorsLst[0].ConnectTo(connector3);
                    }

                    uidoc.Document.Regenerate();
                    trans.Commit();
                }

                // The gauge length is set in a separate transaction, only after everything above
                // has been committed.
                using (Transaction trans = new Transaction(doc))
                {
                    trans.Start("1");
                    definition = GetDefinition(PGfamily, "Pressure Gaug_Length");
                    parameter1 = PGfamily.get_Parameter(definition);
                    if (parameter1 != null)
                    {
                        succeeded = parameter1.Set(Unit.MMToFeet(200));
                    }
                    trans.Commit();
                }
            }
            else
            {
                // Execute's general catch turns this into a failed result with this message.
                throw new Exception("Couldn't load ");
            }
        }

        /// <summary>
        /// Finds the spacing between two bores in m_ArrValue. A row matches when its he and we
        /// equal the pair in either order within 0.001, and neither he nor we is 0. For example,
        /// SL(32, 50) and SL(50, 32) both return the val of a row with he = 50 and we = 32. If no
        /// row matches, 0 is returned and that section has no length.
        /// </summary>
        private double SL(double index1, double index2)
        {
            int number = m_ArrValue.Count();
            for (int i = 0; i < number; i++)
            {
                HeValue HeValue = m_ArrValue[i];
                double heVal = System.Convert.ToDouble(HeValue.he);
                double weVal = System.Convert.ToDouble(HeValue.we);
                if (((Math.Abs(heVal - index1) < 0.001 && Math.Abs(weVal - index2) < 0.001) ||
                    (Math.Abs(heVal - index2) < 0.001 && Math.Abs(weVal - index1) < 0.001)) &&
                    (heVal != 0 && weVal != 0))
                {
                    double fVal = System.Convert.ToDouble(HeValue.val);
                    return fVal;
                }
            }
            return 0;
        }

        /// <summary>
        /// Copies the flange table row whose HDDIA exactly equals the given diameter into flst[0]
        /// to flst[6]. If no row matches, flst is left unchanged.
        /// </summary>
        private void FL(double index)
        {
            HdValue HdValue;
            double num;
            for (int i = 0; i < m_ArrHdValue.Count(); i++)
            {
                HdValue = m_ArrHdValue[i];
                num = System.Convert.ToDouble(HdValue.HDDIA);
                if (num == index)
                {
                    flst[0] = num;
                    flst[1] = System.Convert.ToDouble(HdValue.BLTSIZE);
                    flst[2] = System.Convert.ToDouble(HdValue.BLTBORE);
                    flst[3] = System.Convert.ToDouble(HdValue.BLTNO);
                    flst[4] = System.Convert.ToDouble(HdValue.FLGID);
                    flst[5] = System.Convert.ToDouble(HdValue.BLTCENDST);
                    flst[6] = System.Convert.ToDouble(HdValue.FLGOD);
                    return;
                }
            }
        }

        /// <summary>
        /// Splits hd2 into spans of 25%, 50% and 25%. The layout is rejected when the middle span
        /// is longer than chg2. For example, hd2 = 2400 gives 600/1200/600, which works when chg2
        /// is at least 1200. On success it returns the number of spans and writes them to gd_List.
        /// </summary>
        private int HDR_2D(double hd2, double chg2)
        {
            double val1 = 0.25 * hd2;
            double val2 = 0.50 * hd2;
            double val3 = 0.25 * hd2;

            if(val2 > chg2)
            {
                return 0;
            }
            else
            {
                gd_List[0] = val1;
                gd_List[1] = val2;
                gd_List[2] = val3;

                return 2;
            }
        }
        /// <summary>
        /// Splits hd2 into four spans of 13%, 37%, 37% and 13%, which add up to the full length.
        /// The layout is rejected when an inner span is longer than chg2.
        /// </summary>
        private int HDR_3D(double hd2, double chg2)
        {
            double val1 = 0.13 * hd2;
            double val2 = 0.37 * hd2;
            double val3 = 0.37 * hd2;
            double val4 = 0.13 * hd2;
            if (val2 > chg2)
            {
                return 0;
            }
            else
            {
                gd_List[0] = val1;
                gd_List[1] = val2;
                gd_List[2] = val3;
                gd_List[3] = val4;

                return 3;
            }
        }
        /// <summary>
        /// Splits hd2 into five spans of 9.5%, 27%, 27%, 27% and 9.5%. Only an inner span is
        /// checked against chg2, since the end spans are shorter.
        /// </summary>
        private int HDR_4D(double hd2, double chg2)
        {
            double val1 = 0.095 * hd2;
            double val2 = 0.27 * hd2;
            double val3 = 0.27 * hd2;
            double val4 = 0.27 * hd2;
            double val5 = 0.095 * hd2;
            if (val2 > chg2)
            {
                return 0;
            }
            else
            {
                gd_List[0] = val1;
                gd_List[1] = val2;
                gd_List[2] = val3;
                gd_List[3] = val4;
                gd_List[4] = val5;

                return 4;
            }
        }

        /// <summary>
        /// Splits hd2 into six spans of 8% each at the ends and 21% for each of the four inner
        /// spans. When an inner span is still longer than chg2, 0 is returned and gd_List is not
        /// written.
        /// </summary>
        private int HDR_5D(double hd2, double chg2)
        {
            double val1 = 0.08 * hd2;
            double val2 = 0.21 * hd2;
            double val3 = 0.21 * hd2;
            double val4 = 0.21 * hd2;
            double val5 = 0.21 * hd2;
            double val6 = 0.08 * hd2;
            if (val2 > chg2)
            {
                return 0;
            }
            else
            {
                gd_List[0] = val1;
                gd_List[1] = val2;
                gd_List[2] = val3;
                gd_List[3] = val4;
                gd_List[4] = val5;
                gd_List[5] = val6;

                return 5;
            }
        }

        /// <summary>
        /// Returns every family symbol in the active document whose category name is exactly the
        /// given text. Symbols without a category are skipped, so callers pass the name in the UI
        /// language.
        /// </summary>
        private List<FamilySymbol> getFamily(string categori)
        {
            List<FamilySymbol> lst = new List<FamilySymbol>();
            List<FamilyInstanceCreationData> lstParam = new List<FamilyInstanceCreationData>();
            ElementSet familySet = null;
            FilteredElementCollector collector = new FilteredElementCollector(m_revit.Application.ActiveUIDocument.Document);
            ICollection<Element> eleCollector = collector.OfClass(typeof(FamilySymbol)).ToElements();
            FamilySymbol familySymbol;
            foreach (Element ele in eleCollector)
            {
                familySymbol = ele as FamilySymbol;
                if (familySymbol.Category != null)
                {
                    if (categori == familySymbol.Category.Name)
                    {
                        lst.Add(familySymbol);
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// Returns the first family symbol whose family name matches, or null when there is none.
        /// Callers use it after a load attempt gives nothing.
        /// </summary>
        private FamilySymbol getNameByFamily(string name)
        {
            List<FamilyInstanceCreationData> lstParam = new List<FamilyInstanceCreationData>();
            ElementSet familySet = null;
            FilteredElementCollector collector = new FilteredElementCollector(m_revit.Application.ActiveUIDocument.Document);
            ICollection<Element> eleCollector = collector.OfClass(typeof(FamilySymbol)).ToElements();
            FamilySymbol familySymbol;
            FamilySymbol retVal = null;
            foreach (Element ele in eleCollector)
            {
                familySymbol = ele as FamilySymbol;
                if (familySymbol.Category != null)
                {
                    if (name == familySymbol.Family.Name)
                    {
                        retVal = familySymbol;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the definition of the first parameter with this name, or null when the element
        /// has none. The Debug.Assert warns, in debug builds only, when more than one parameter
        /// shares the name.
        /// </summary>
        static Definition GetDefinition(Element elem, String parameter_name)
        {
            IList<Parameter> p_param = elem.GetParameters(parameter_name);
            int n = p_param.Count;
            Debug.Assert(1 >= n, "expected maximum one shared parametersnamed " + parameter_name);
            Definition returnDef = 0 == n ? null : p_param[0].Definition;
            return returnDef;
        }
        /// <summary>
        /// Loads a family from the Header library folder plus the relative path given and returns
        /// the symbol for the first id its symbol set yields. It returns null when the load reports
        /// failure or the family has no symbols.
        /// </summary>
        private FamilySymbol LoadFamilys(string famroot, string famname)
        {
            string namesummarize = Util.GetPELROLINLibraryFolder(@"\Libraries\Header");
            Level level1 = uidoc.Document.GetElement(uidoc.ActiveView.LevelId) as Level;
            FamilySymbol L_Symbol = null;
            FamilyInstance Header = null;
            Family pipingFamily = null;
            ElementType symbol1 = null;

            string root = namesummarize + famroot;
            string famName = famname;
            bool loaded = uidoc.Document.LoadFamily(root, out pipingFamily);

            //Cut, Tee, Slope와 같이 파이프 Fitting등을 배치하기 위해서 필수적인 라이브러리 입니다.
            if (loaded)
            {
                ISet<ElementId> symbol2 = pipingFamily.GetFamilySymbolIds();
                List<String> nlist = new List<String>();
                if (symbol2.Count() == 0)
                    return null;
                L_Symbol = (FamilySymbol)doc.GetElement(symbol2.ElementAt(0));
            }

            return L_Symbol;
        }

        /// <summary>
        /// Loads the family file at the full path given and returns the symbol for the first id its
        /// symbol set yields. When LoadFamily returns false, or the family has no symbols, null
        /// comes back and callers search the document by file name instead.
        /// </summary>
        private FamilySymbol LoadFamilys(string FamilyPath)
        {

            Level level1 = uidoc.Document.GetElement(uidoc.ActiveView.LevelId) as Level;
            FamilySymbol L_Symbol = null;

            var infoarray = System.IO.Path.GetFileNameWithoutExtension(FamilyPath);
            Family pipingFamily = null;

            string root = FamilyPath;
            bool loaded = uidoc.Document.LoadFamily(root, out pipingFamily);

            //Cut, Tee, Slope와 같이 파이프 Fitting등을 배치하기 위해서 필수적인 라이브러리 입니다.
            if (loaded)
            {
                ISet<ElementId> symbol2 = pipingFamily.GetFamilySymbolIds();
                List<String> nlist = new List<String>();
                if (symbol2.Count() == 0)
                    return null;
                L_Symbol = (FamilySymbol)doc.GetElement(symbol2.ElementAt(0));
            }

            return L_Symbol;
        }


        //Pipe Size를 즉시 바꾸고 싶을 때는 Size변경을 원하는 Pipe와 바꿀 Pipe의 구경을 입력하면 됩니다.
        public void ChangePipeSize(Autodesk.Revit.DB.Plumbing.Pipe pipe, double bore)
        {
            Parameter dnParameter1 = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
            dnParameter1.Set(Unit.MMToFeet(bore));
        }


        /// <summary>
        /// These tables come from the dialog. m_ArrValue holds the spacings between pairs of bores
        /// that SL reads, and m_ArrHdValue holds the flange rows that FL reads.
        /// </summary>
        public List<HeValue> m_ArrValue = new List<HeValue>();
        public List<HdValue> m_ArrHdValue = new List<HdValue>();
        public List<string> m_ArrDia = new List<string>();

        Autodesk.Revit.DB.Connector outvalveconn = null;    // outvalveconn : 헤더 우측상단 Connector
        Autodesk.Revit.DB.Connector trapvalveconn = null;  // trapvalveconn : 헤더 우측하단 Connector

        double maxdist = 0;
        /// <summary>
        /// footdia, flangedia and flangelen are in mm and are converted to feet only when written
        /// to the family.
        /// </summary>
        double footdia = 0;
        double flangedia = 0;
        double flangelen = 0;
        /// <summary>
        /// totalfooter is one less than the chosen span count, or 4 when no layout fits.
        /// </summary>
        int totalfooter = 0;
        /// <summary>
        /// gd_List holds the support spans in mm. HDR_5D writes up to six of its ten slots.
        /// </summary>
        double[] gd_List = new double[10];
        /// <summary>
        /// flst holds one flange row in the column order FL writes, and flangedia uses slot 6.
        /// </summary>
        double[] flst = new double[7];
        double m_headHight = 0;
        /// <summary>
        /// Cntnum is the first connectorsLst index used for branches, and the valve loop also uses
        /// it to pair each pipe with its connector.
        /// </summary>
        int Cntnum = -1;
        XYZ p1 = new XYZ();
        XYZ p2 = new XYZ();
        int ListBoxCnt = -1;
        int ListBoxCnt2 = -1;
        public double ksv = 7.545932;
        public FamilyInstance PGfamily = null;
        public Autodesk.Revit.DB.Plumbing.PipingSystemType pSysType = null;
        /// <summary>
        /// The valve height is in mm above the active plan's level.
        /// </summary>
        public double m_ControlValHgt = 0;
        public List<Autodesk.Revit.DB.Plumbing.PipingSystemType> SysTypeLst = new List<Autodesk.Revit.DB.Plumbing.PipingSystemType>();

        string versionNumber = "";
        /// <summary>
        /// The paths of the valve and pressure gauge families that LoadFamily loads are full file
        /// paths from the dialog, passed straight to LoadFamily.
        /// </summary>
        public string str_BFpath = null;
        public string str_Drainpath = null;
        public string str_Safepath = null;
        public string str_PGpath = null;
        public string str_TGpath = null;
    }
}
