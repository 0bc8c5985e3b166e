/*
 * Lets the user pick a pipe and, in one transaction, places a valve family on it, trims the pipe
 * to meet the valve, and runs a short new pipe out of the valve's free side. Execute sets the
 * shared document fields, resolves the family symbols, then calls insertFamilyAndConnectPipe
 * followed by CreatePipeFromFamily, which depends on the valve already having one connected
 * connector. Family symbols come from loading a file or, when loading yields nothing, from a
 * symbol already in the project whose family name matches the file name.
 */
#region namespace

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Selection;

using WELBENO.Utils;


#endregion

namespace PELROLIN
{
    [Transaction(TransactionMode.Manual)]
    public class AssemTest : IExternalCommand
    {

        #region reference Variable
        /// <summary>
        /// Filled in at the start of Execute; every helper reads these, so the helpers must only
        /// run after Execute has assigned them.
        /// </summary>
        private UIApplication uiapp = null;
        private UIDocument uidoc = null;
        private Autodesk.Revit.DB.Document doc = null;
        private Autodesk.Revit.Creation.Application creApp = null;
        private Autodesk.Revit.Creation.Document creDoc = null;
        private ExternalCommandData m_commandData = null;
        #endregion

        #region main Code

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            m_commandData = commandData;
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            creApp = uiapp.Application.Create;
            creDoc = doc.Create;

            try
            {

                // Picking can throw if the user cancels; the catch below shows that exception, and
                // the command still returns Succeeded.
                Reference _pickRef = commandData.Application.ActiveUIDocument.Selection.PickObject(ObjectType.Element);

                Element MainElement = doc.GetElement(_pickRef);

                LanguageType _languageType = commandData.Application.Application.Language;

                Autodesk.Revit.DB.View CurrentView = doc.ActiveView; // Active View 가져오는 부분

                if (MainElement is Pipe)
                {

                    List<FamilySymbol> EquipFamily = new List<FamilySymbol>();

                    // Category names are localized, so the accessory category is matched by its
                    // English or Korean name; any other UI language leaves the list empty.
                    if (_languageType == LanguageType.English_USA || _languageType == LanguageType.English_GB)
                        EquipFamily = getFamily("Pipe Accessories");
                    else if (_languageType == LanguageType.Korean)
                        EquipFamily = getFamily("파이프 액세서리");

                    FamilySymbol EquipA = null;
                    FamilySymbol EquipB = null;
                    using (Transaction trans = new Transaction(doc))
                    {
                        // Any exception before Commit leaves the transaction uncommitted, and
                        // disposing it rolls back everything done inside.
                        trans.Start("1");

                        EquipA = getFamilySymbol(EquipFamily, Util.GetPELROLINLibraryFolder(@"Libraries\Header") + "\\family\\" + doc.Application.VersionNumber + @"\KS_Butterfly Valve -Lever.rfa");
                        EquipB = getFamilySymbol(EquipFamily, @"C:\ProgramData\Autodesk\RVT 2019\Libraries\Korea\배관\액세서리\M_Y 스트레이너 - 50-500mm - 플랜지.rfa");

                        // Places EquipA and joins the picked pipe to one of its connectors; the
                        // free connector it leaves is what CreatePipeFromFamily extends from.
                        FamilyInstance insertFamily = insertFamilyAndConnectPipe(_pickRef.GlobalPoint, MainElement as Pipe, EquipA);


                        Pipe cutPipe = CreatePipeFromFamily(MainElement as Pipe, insertFamily, Unit.MMToFeet(200));
                        trans.Commit();
                    }


                }


            }

            catch (Exception e)
            {
                MessageBox.Show(e.ToString() ?? "");
            }

            return Result.Succeeded;
        }
        #endregion


        #region Pipe 을 분할해서 가젯을 넣어줌.
        /// <summary>
        /// Builds a pipe outward from the valve's unconnected connector, reusing the main pipe's
        /// pipe type, the type id of its MEP system and its reference level, and copies the main
        /// pipe's diameter onto it.
        /// </summary>
        private Pipe CreatePipeFromFamily(Pipe MainPipe, FamilyInstance Family, double PipeDist)
        {
            ElementId PipeTypeId = MainPipe.PipeType.Id;
            ElementId MepSystemId = MainPipe.MEPSystem.GetTypeId();
            ElementId ReferenceLevelId = MainPipe.ReferenceLevel.Id;

            List<Connector> Connectors = Util.GetElementConnectors(Family);
            Connector EmptyConnector = null;
            Connector FullConnector = null;

            // A connector already joined to the trimmed pipe is the full side; if more than one
            // connector falls into a group, the last one seen wins.
            foreach (Connector conn in Connectors)
            {
                if (!conn.IsConnected)
                    EmptyConnector = conn;
                else
                    FullConnector = conn;
            }

            List<XYZ> PipePoints = new List<XYZ>();
            PipePoints.Add(EmptyConnector.Origin);
            // Points from the connected side to the free side, so the new pipe grows away from the
            // valve.
            XYZ PipeDir = (EmptyConnector.Origin - FullConnector.Origin).Normalize();
            // With an empty connector at (0,0,0) and the full one at (-1,0,0), the target is 200
            // mm along +X from the empty connector.
            XYZ TargetPt = Util.Polar(EmptyConnector.Origin, PipeDir, Unit.MMToFeet(200)); // 200 을 더한 포인트 생성
            PipePoints.Add(TargetPt);

            List<Pipe> NewPipes = Util.CreatePipe(uiapp, doc, PipePoints, MepSystemId, PipeTypeId, ReferenceLevelId);
            Pipe retPipe = null;
            // Only the first returned pipe is kept.
            if (NewPipes.Count > 0)
                retPipe = NewPipes.First();

            if (retPipe != null)
            {
                Autodesk.Revit.DB.Parameter diam = retPipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                if (diam != null)
                    diam.Set(MainPipe.Diameter);
            }
            return retPipe;
        }
        #endregion

        #region 픽한 곳에 가젯 배치// 배관 2개로 나눔.
        /// <summary>
        /// Places the symbol on the pipe, then shortens the pipe so its nearer end meets the valve,
        /// and connects them.
        /// </summary>
        private FamilyInstance insertFamilyAndConnectPipe(XYZ PickPt, Pipe InsertPipe, FamilySymbol Symbol)
        {

            Connector oneConnector = null;
            Connector footConnector = null;
            FamilyInstance newFs = null;
            try
            {




                Util.GetStartEndConnector(InsertPipe, ref oneConnector, ref footConnector);

                Line insertPipeLine = (InsertPipe.Location as LocationCurve).Curve as Line;
                IntersectionResult ir = insertPipeLine.Project(PickPt);
                XYZ _OneDir = (footConnector.Origin - oneConnector.Origin).Normalize();


                XYZ _Middle = ir.XYZPoint;
                Connector _BigConnector = null; Connector _SmallConnector = null;
                // The pipe end closer to the projected pick point becomes the big connector; it is
                // the one moved and connected.
                if (_Middle.DistanceTo(oneConnector.Origin) > _Middle.DistanceTo(footConnector.Origin))
                { _BigConnector = footConnector; _SmallConnector = oneConnector; }
                else
                { _BigConnector = oneConnector; _SmallConnector = footConnector; }

                XYZ ToBigCt = ((_BigConnector.Origin - _SmallConnector.Origin).Normalize()); //작은데서 큰데로 방향
                XYZ ToSmallCt = ((_SmallConnector.Origin - _BigConnector.Origin).Normalize()); //큰데서 작은데로




                // The instance is hosted on the pipe at the nearer end's position and oriented
                // along the pipe's start-to-end direction.
                newFs = uidoc.Document.Create.NewFamilyInstance(_BigConnector.Origin, Symbol, _OneDir, InsertPipe, StructuralType.NonStructural);

                // Regenerating makes the new instance's connectors and location available before
                // they are read.
                doc.Regenerate();

                Autodesk.Revit.DB.Parameter diam = newFs.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                if (diam != null) diam.Set(InsertPipe.Diameter);


                List<Connector> FsConnectors = Util.GetElementConnectors(newFs);
                XYZ fsOriPt = (newFs.Location as LocationPoint).Point;
                Connector BigCtOk = null; Connector SmallCtOk = null;

                foreach (Connector ct in FsConnectors)
                {
                    // A connector lying from the instance origin in the direction of the near end
                    // is taken as the small side; every other connector is treated as the big
                    // side, so a family with more than two connectors keeps only the last.
                    XYZ tDir = (ct.Origin - fsOriPt).Normalize();
                    if (tDir.IsAlmostEqualTo(ToBigCt))
                        SmallCtOk = ct;
                    else
                        BigCtOk = ct;
                }


                // Pulls the pipe end back toward the far end by the distance from the small-side
                // connector to the old end; for a valve whose location point sits midway between
                // connectors 50 mm on each side, the end moves 50 mm and lands on the inner
                // connector.
                _BigConnector.Origin = Util.Polar(_BigConnector.Origin, ToSmallCt, SmallCtOk.Origin.DistanceTo(_BigConnector.Origin));
                // Regeneration applies the moved end before connecting.
                doc.Regenerate();
                _BigConnector.ConnectTo(BigCtOk);
            }
            catch (Exception ex)
            {
                // Rethrown so Execute reports it and the transaction rolls back.
                throw;


            }


            return newFs;
        }
        #endregion

        #region  가젯이 있는지 확인후,,, 있으면 있는 가젯을 return,,, 없으면 로드 후 따옴.
        /// <summary>
        /// Loads the family from symbolPath; if loading returns no symbol, looks up an existing
        /// symbol whose family name equals the file name without extension, and activates the
        /// result so it can be placed.
        /// </summary>
        private FamilySymbol getFamilySymbol(List<FamilySymbol> FamSymbolLst, string symbolPath)
        {
            FamilySymbol famSymbol = null;
            if (FamSymbolLst.Count == 0)
            {
                string findPath = symbolPath;
                famSymbol = LoadFamilys(findPath);
                if (famSymbol == null)
                    famSymbol = getNameByFamily(System.IO.Path.GetFileNameWithoutExtension(findPath));
                else
                {
                    if (!famSymbol.IsActive)
                        famSymbol.Activate();
                }

            }
            else if (FamSymbolLst.Count > 0)
            {

                string findPath = symbolPath;
                famSymbol = LoadFamilys(findPath);
                if (famSymbol == null)
                    famSymbol = getNameByFamily(System.IO.Path.GetFileNameWithoutExtension(findPath));
                else
                {
                    if (!famSymbol.IsActive)
                        famSymbol.Activate();
                }

            }
            if (famSymbol != null && !famSymbol.IsActive)
                famSymbol.Activate();
            return famSymbol;
        }

        /// <summary>
        /// Collects every family symbol in the active document whose category name equals the given
        /// text; symbols without a category are skipped.
        /// </summary>
        private List<FamilySymbol> getFamily(string categori)
        {
            List<FamilySymbol> retFamSymbolLst = new List<FamilySymbol>();
            List<FamilyInstanceCreationData> creationDatalst = new List<FamilyInstanceCreationData>();

            ElementSet eleSet = null;

            FilteredElementCollector col = new FilteredElementCollector(m_commandData.Application.ActiveUIDocument.Document);
            ICollection<Element> eleLst = col.OfClass(typeof(FamilySymbol)).ToElements();
            foreach (Element ee in eleLst)
            {
                FamilySymbol re = ee as FamilySymbol;
                if (re.Category != null)
                {
                    if (categori == re.Category.Name)
                    {

                        retFamSymbolLst.Add(re);
                    }
                }
            }

            return retFamSymbolLst;
        }


        /// <summary>
        /// Returns the first symbol id of the loaded family as enumerated by the set, or null when
        /// LoadFamily returns false, for example when the family is already in the project.
        /// </summary>
        private FamilySymbol LoadFamilys(string FamilyPath)
        {

            Autodesk.Revit.DB.Level _level = uidoc.Document.GetElement(uidoc.ActiveView.LevelId) as Autodesk.Revit.DB.Level;
            FamilySymbol retSymbol = null;
            string path = FamilyPath;
            Family outFamily = null;

            bool isLoaded = uidoc.Document.LoadFamily(path, out outFamily);
            if (isLoaded == true)
            {

                ISet<ElementId> symboIds = outFamily.GetFamilySymbolIds();
                List<string> familyNames = new List<string>();
                if (symboIds.Count() == 0)
                    return null;

                retSymbol = doc.GetElement(symboIds.ElementAt(0)) as FamilySymbol;

            }

            return retSymbol;
        }

        /// <summary>
        /// Returns the first symbol found whose family name matches exactly, or null if none
        /// matches.
        /// </summary>
        private FamilySymbol getNameByFamily(string name)
        {
            List<FamilyInstanceCreationData> creationDatalst = new List<FamilyInstanceCreationData>();
            ElementSet eleSet = null;
            FilteredElementCollector col = new FilteredElementCollector(m_commandData.Application.ActiveUIDocument.Document);
            ICollection<Element> eleLst = col.OfClass(typeof(FamilySymbol)).ToElements();
            FamilySymbol returnForDrawSymbol = null;
            foreach (Element ee in eleLst)
            {
                FamilySymbol symbl = ee as FamilySymbol;
                if (symbl.Category != null)
                {
                    if (name == symbl.Family.Name)
                    {
                        returnForDrawSymbol = symbl;
                        break;
                    }
                }
            }
            return returnForDrawSymbol;
        }
        #endregion

    }


}
